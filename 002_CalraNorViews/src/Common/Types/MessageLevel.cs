/*
 * Two message levels, normal 0 and error 1, taken by ITableControl.SetMessage.
 */
namespace CalraNor.Views.Common.Types
{
    /// <summary>
    /// 显示类型
    /// </summary>
    public enum MessageLevel
    {
        LEVEL_NORMAL = 0,
        LEVEL_ERROR = 1
    }
}
