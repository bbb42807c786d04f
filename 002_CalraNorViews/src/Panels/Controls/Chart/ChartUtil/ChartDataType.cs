/*
 * Chart data shapes by parameter count: one, two, or several.
 */
namespace CalraNor.Views.Panels.Controls.Chart.ChartUtil
{
    public enum ChartDataType
    {
        COLUMN_ONE=0,//一个参数
        COLUMN_TWO=1,//两个参数
        COLUMN_MORE=2//多个参数
    }
}
