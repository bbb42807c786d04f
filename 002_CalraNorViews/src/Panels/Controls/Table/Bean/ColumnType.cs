/*
 * Table column kinds, numbered 0 to 5: text box, button, time, actions, list, link.
 */
namespace CalraNor.Views.Panels.Controls.Table.Bean
{
    public enum ColumnType
    {
        TYPE_TEXT_BOX = 0,
        TYPE_BUTTON = 1,
        TYPE_TIME = 2,
        TYPE_ACTIONS = 3,
        TYPE_LIST = 4,
        TYPE_LINK = 5
    }
}
