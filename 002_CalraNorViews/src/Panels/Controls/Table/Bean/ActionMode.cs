/*
 * Table action mode: 0 for adding or querying, 1 for updating.
 */
namespace CalraNor.Views.Panels.Controls.Table.Bean
{
    /// <summary>
    /// 行为模式
    /// </summary>
    public enum ActionMode
    {
        MODE_ADD_QUERY = 0,
        MODE_UPDATE = 1
    }
}
