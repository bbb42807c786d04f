/*
 * Layout sides; LEFT_AND_RIGHT is 3, numerically equal to LEFT | RIGHT.
 */
namespace CalraNor.Views.Common.Types
{
    /// <summary>
    /// 布局模式
    /// </summary>
    public enum LayoutMode
    {
        NONE = 0, LEFT = 1, RIGHT = 2, LEFT_AND_RIGHT = 3
    }
}
