/*
 * Two dialog button layouts: OK with cancel, or retry with exit.
 */
namespace CalraNor.Views.Dialog.Type
{
    /// <summary>
    /// 对话框类型
    /// </summary>
    public enum DialogTypes
    {
        OK_CACEL=0,
        RETRY_EXIT = 1
    }
}
