using System.Windows.Controls;
using CalraNor.Views.Panels.Controls.Chart;
using CalraNor.Views.Panels.Controls.Table.Manager;
using CalraNor.Views.Common.Types;
using CalraNor.Views.Panels.Tools;

namespace CalraNor.Views.Panels.ControlTool
{
    /// <summary>
    /// 表格接口控制
    /// </summary>
    public interface ITableControl
    {
        /// <summary>
        /// 抬头
        /// </summary>
        /// <returns></returns>
        string GetHeader();

        /// <summary>
        /// 获取面板名称
        /// </summary>
        /// <returns></returns>
        string GetPanelName();

        /// <summary>
        /// 获取表格
        /// </summary>
        /// <returns></returns>
        PanelDataGrid GetDataGrid();

        /// <summary>
        /// 统计信息
        /// </summary>
        /// <returns></returns>
        TextBlock GetStatisticsTextBlock();

        /// <summary>
        /// 展示数量
        /// </summary>
        /// <returns></returns>
        TextBlock GetCurrentCountTextBlock();

        /// <summary>
        /// 当前页面
        /// </summary>
        /// <returns></returns>
        TextBlock GetCurrentPageTextBox();

        /// <summary>
        /// 总页数
        /// </summary>
        /// <returns></returns>
        TextBlock GetTotalPageTextBox();

        /// <summary>
        /// 开始时间
        /// </summary>
        /// <returns></returns>
        PanelDataTime GetDataTimeBegin(string fieldName);

        /// <summary>
        /// 结束时间
        /// </summary>
        /// <returns></returns>
        PanelDataTime GetDataTimeEnd(string fieldName);

        /// <summary>
        /// 获取图表
        /// </summary>
        /// <returns></returns>
        PanelChart GetChart();

        /// <summary>
        /// 查询条件
        /// </summary>
        /// <returns></returns>
        StackPanel GetConditionModule(int layer);

        /// <summary>
        /// 查询条件
        /// </summary>
        /// <returns></returns>
        TableDataManager GetDataManager();

        /// <summary>
        /// 查询条件ViewManager
        /// </summary>
        /// <returns></returns>
        TableViewManager GetViewManager();

        /// <summary>
        /// 关键字
        /// </summary>
        /// <returns></returns>
        string GetKeyword();

        /// <summary>
        /// 设置显示信息
        /// </summary>
        /// <param name="message"></param>
        /// <param name="level"></param>
        void SetMessage(string message, MessageLevel level);
    }
}
