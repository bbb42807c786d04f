/*
 * Lists the operations that ThreadUtil.DoOtherThreadTask switches on to run on the UI thread.
 */
namespace CalraNor.Common.Types
{
    /// <summary>
    /// 显示类型
    /// </summary>
    public enum TypeOpera
    {
        KEY_SET_VALUE=1,
        KEY_GET_VALUE=2,
        KEY_GET_NAME=3,
        KEY_SHOW_DIALOG=4
    }
}
