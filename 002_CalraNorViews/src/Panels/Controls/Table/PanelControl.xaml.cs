/*
 * A table panel that shows a paged data grid with top and bottom toolbars, query condition panels,
 * a message line, and an optional chart view that can be swapped in for the list. Init has to run
 * first: it stores the header and table and builds the TableDataManager and TableViewManager,
 * which both receive this control and the same field map. It then registers both toolbars with the
 * data manager and loads data, either by a query or by a full refresh. Most later calls forward to
 * those managers, and the getters hand the grid, text blocks, time pickers and chart to callers.
 * CreateChart adds a toolbar button and builds the chart, and two click handlers toggle between
 * the list and the chart.
 */
using CalraNor.Common.Utils;
using CalraNor.Views.Common.Types;
using CalraNor.Views.Dialog.Type;
using CalraNor.Views.Items;
using CalraNor.Views.Panels.Controls.Chart;
using CalraNor.Views.Panels.Controls.Chart.ChartUtil;
using CalraNor.Views.Panels.Controls.Table.Bean;
using CalraNor.Views.Panels.Controls.Table.Item;
using CalraNor.Views.Panels.Controls.Table.Manager;
using CalraNor.Views.Panels.ControlTool;
using CalraNor.Views.Panels.Tools;
using CalraNor.Views.Tables.Dao.Base;
using CalraNor.Views.Tables.Table.Base;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.DataVisualization.Charting;
using System.Windows.Media;
using Util = CalraNor.Common.Utils.Util;

namespace CalraNor.Views.Panels.Controls.Table
{
    /// <summary>
    /// Interaction logic for PanelControl.xaml
    /// </summary>
    public partial class PanelControl : UserControl, ITableControl
    {
        /// <summary>
        /// Assigned only by Init and used only by GetPanelName, so GetPanelName throws a
        /// NullReferenceException before Init.
        /// </summary>
        public ITable table;
        private PanelChart chart;
        /// <summary>
        /// Null until Init stores the menu header, and GetHeader returns it unchanged.
        /// </summary>
        string header = null;
        /// <summary>
        /// Both managers stay null until Init runs, so SetDateTimePicket, SetGroup,
        /// CreateConditionField, the print handlers and the search button all need Init first.
        /// </summary>
        public TableDataManager dataManager = null;
        public TableViewManager viewManager = null;
        public PanelControl()
        {
            InitializeComponent();
        }
        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="header"></param>
        /// <param name="table"></param>
        /// <param name="dao"></param>
        /// <param name="fields"></param>
        /// <param name="pageSize"></param>
        /// <param name="toolTopStyle"></param>
        /// <param name="toolButtomStyle"></param>
        /// <param name="openKeywordSearch"></param>
        /// <param name="loadDefaultCondition"></param>
        public void Init(string header, BaseTable table, DaoBase dao, Dictionary<string, TableParams> fields, int pageSize, int toolTopStyle, int toolButtomStyle, bool openKeywordSearch, bool loadDefaultCondition)
        {
            this.header = header;
            this.table = table;

            // The data and view managers are given the same fields dictionary, so they share one
            // field map.
            dataManager = new TableDataManager(this, fields, dao, pageSize);
            viewManager = new TableViewManager(this, fields);
            // The style numbers go to the toolbars unchanged. The toolbars are registered before
            // the first load below.
            ToolsTop.Register(dataManager, toolTopStyle);
            ToolButtom.Register(dataManager, toolButtomStyle);

            // When loadDefaultCondition is true, the first load uses the query path, the same one
            // the search button takes. When it is false, RefreshAll is called instead.
            if (loadDefaultCondition)
            {
                dataManager.DoQueryItem();
            }
            else
            {
                dataManager.RefreshAll();
            }
            //加载分页内容条数
            ToolButtom.SetCurrentPageSize(pageSize);
            // This runs last, so its choice of panel depends on whether DateTimePanel is visible
            // at the end of Init.
            CreateSearchButton(openKeywordSearch);
        }

        /// <summary>
        /// 创建图表
        /// </summary>
        /// <param name="type">图表类型</param>
        /// <param name="dataType">数据类型</param>
        /// <param name="xInterval">x轴间歇部分</param>
        /// <param name="yInterval">y轴间歇部分</param>
        /// <param name="digit">数据模式</param>
        /// <param name="filter">数据过滤</param>
        public void CreateChart(SeriesChartType type, ChartDataType dataType, int xInterval, int yInterval, int digit, string[] filter)
        {
            // The outer lookup gets an empty key and takes the result of the "TableChart" lookup
            // as its default.
            ToolsTop.CreateButton("chart_pie.png", LanguagesHelper.GetString("", LanguagesHelper.GetString("TableChart", "图表")), BtnOpenChart_Click);
            // InitChart builds the chart only while chart is null. A second CreateChart call adds
            // another button but keeps the first chart and its settings.
            InitChart(type, dataType, xInterval, yInterval, digit, filter);
        }

        /// <summary>
        /// 创建打印预览按钮
        /// </summary>
        public void CreatePrintPreview(RoutedEventHandler handler = null)
        {
            // A null handler falls back to the built-in click handler, which forwards to the data
            // manager.
            if (handler == null)
            {
                handler = BtnPrintPreviewItems_Click;
            }
            ToolsTop.CreateButton("button_print_preview.png", LanguagesHelper.GetString("TablePrintPreview", "预览"), handler);
        }

        /// <summary>
        /// 创建打印机设置按钮
        /// </summary>
        public void CreatePrinter(RoutedEventHandler handler = null)
        {
            if (handler == null)
            {
                handler = BtnPrinterItems_Click;
            }
            ToolsTop.CreateButton("button_print_empty.png", LanguagesHelper.GetString("TablePrintEmpty", "打印"), handler);
        }

        /// <summary>
        /// 创建打印选项
        /// </summary>
        public void CreatePrint(RoutedEventHandler handler = null)
        {
            if (handler == null)
            {
                handler = BtnPrintItems_Click;
            }
            ToolsTop.CreateButton("button_print.png", LanguagesHelper.GetString("TablePrint", "直接打印"), handler);
        }

        /// <summary>
        /// 添加自定义按钮
        /// </summary>
        /// <param name="name"></param>
        /// <param name="text"></param>
        /// <param name="handler"></param>
        public void CreateButton(string name, string text, RoutedEventHandler handler)
        {
            ToolsTop.CreateButton(name, text, handler);
        }

        /// <summary>
        /// 加载默认打印按钮
        /// </summary>
        public void CreateDefaultPrintButtons()
        {
            CreatePrintPreview();
            CreatePrinter();
            CreatePrint();
        }

        /// <summary>
        /// These three default handlers only forward to dataManager, so they rely on Init having
        /// run.
        /// </summary>
        private void BtnPrintPreviewItems_Click(object sender, RoutedEventArgs e)
        {
            dataManager.DoPrintPreview();
        }

        private void BtnPrinterItems_Click(object sender, RoutedEventArgs e)
        {
            dataManager.DoPrinter();
        }

        private void BtnPrintItems_Click(object sender, RoutedEventArgs e)
        {
            dataManager.DoPrint();
        }

        /// <summary>
        /// 创建图表控件
        /// </summary>
        /// <param name="type">图表类型</param>
        /// <param name="dataType">数据类型</param>
        /// <param name="xInterval">x轴间隔</param>
        /// <param name="yInterval">y轴间隔</param>
        /// <param name="digit">数据模式</param>
        /// <param name="filter">数据过滤</param>
        private void InitChart(SeriesChartType type, ChartDataType dataType, int xInterval, int yInterval, int digit, string[] filter)
        {
            // The chart is built once. Later calls do nothing unless an earlier attempt failed and
            // left chart null.
            if (chart == null)
            {
                try
                {
                    chart = new PanelChart(type, dataType, xInterval, yInterval, digit, filter);
                    // The chart's own Back button is wired here so it can switch the view back to
                    // the list.
                    chart.Back.Click += Back_Click;
                    BorderDataChart.Child = chart;
                }
                catch (Exception ex)
                {
                    // On failure chart stays null, so GetChart returns null and a later
                    // CreateChart tries to build it again.
                    DialogTools.ShowConfirmDialog(LanguagesHelper.GetString("TableCreateChartError", "创建图表异常"), DialogTypes.OK_CACEL);
                    CalraNor.Common.Log.Logger.LogError("InitChart", "Abnormal chart creation:" + ex.Message);
                }
            }
        }

		/// <summary>
        /// 返回表格
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
		private void Back_Click(object sender, RoutedEventArgs e)
        {
            // This acts only while the list is hidden, so repeated clicks change nothing.
            if (DpDataList.Visibility == Visibility.Collapsed)
            {
                DpDataList.Visibility = Visibility.Visible;
                DpDataChart.Visibility = Visibility.Collapsed;
            }
        }
		
        /// <summary>
        /// 打开图表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnOpenChart_Click(object sender, RoutedEventArgs e)
        {
            // This mirrors Back_Click: it switches to the chart only while the list is showing.
            if (DpDataList.Visibility == Visibility.Visible)
            {
                DpDataList.Visibility = Visibility.Collapsed;
                DpDataChart.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// 关键字搜索
        /// </summary>
        private void CreateSearchButton(bool openKeywordSearch)
        {
            // With keyword search off, OtherPanel is emptied and BtnSearch, with its click
            // handler, is added to DateTimePanel if that is visible, otherwise to TopLeftPanel.
            // GetConditionModule(1) is what makes DateTimePanel visible.
            if (!openKeywordSearch)
            {
                // The button reference is taken before OtherPanel is cleared.
                Button sbBtn = BtnSearch;
                OtherPanel.Children.Clear();
                if (DateTimePanel.Visibility == Visibility.Visible)
                {
                    DateTimePanel.Children.Add(sbBtn);
                }
                else
                {
                    TopLeftPanel.Children.Add(sbBtn);
                }
            }
        }

        /// <summary>
        /// 设置时间选择控件
        /// </summary>
        /// <param name="by"></param>
        /// <param name="bM"></param>
        /// <param name="bd"></param>
        /// <param name="bh"></param>
        /// <param name="bm"></param>
        /// <param name="bs"></param>
        /// <param name="ey"></param>
        /// <param name="eM"></param>
        /// <param name="ed"></param>
        /// <param name="eh"></param>
        /// <param name="em"></param>
        /// <param name="es"></param>
        public void SetDateTimePicket(int by, int bM, int bd, int bh, int bm, int bs,
                                      int ey, int eM, int ed, int eh, int em, int es)
        {
            // The first six values are the begin year, month, day, hour, minute and second, and
            // the last six are the same parts of the end time.
            dataManager.SetDateTimePicket(by, bM, bd, bh, bm, bs, ey, eM, ed, eh, em, es);
        }

        /// <summary>
        /// 设置统计
        /// </summary>
        /// <param name="group">分组</param>
        /// <param name="having">分组过滤</param>
        public void SetGroup(string group, string having = null)
        {
            dataManager.SetGroup(group, having);
        }

        /// <summary>
        /// 获取父容器
        /// </summary>
        /// <param name="ui"></param>
        /// <returns></returns>
        public WindowControl GetWindow(FrameworkElement ui)
        {
            // This walks up the logical Parent chain one level per call and returns the first
            // WindowControl it finds. It returns null once it reaches an element with no parent.
            if (ui.Parent == null)
            {
                return null;
            }
            if (ui.Parent is WindowControl)
            {
                return ui.Parent as WindowControl;
            }
            else
            {
                return GetWindow(ui.Parent as FrameworkElement);
            }
        }

        #region rights management

        /// <summary>
        /// 获取菜单标题
        /// </summary>
        /// <returns></returns>
        public string GetHeader()
        {
            return header;
        }

        #endregion

        /// <summary>
        /// 获取表格引用
        /// </summary>
        /// <returns></returns>
        public PanelDataGrid GetDataGrid()
        {
            return DGTable;
        }

        /// <summary>
        /// 获取统计文本引用
        /// </summary>
        /// <returns></returns>
        public TextBlock GetStatisticsTextBlock()
        {
            return TxtBlockStatistics;
        }

        /// <summary>
        /// 获取当前条数
        /// </summary>
        /// <returns></returns>
        public TextBlock GetCurrentCountTextBlock()
        {
            return TxtBlockCurrentCount;
        }

        /// <summary>
        /// 当前页文本框
        /// </summary>
        /// <returns></returns>
        public TextBlock GetCurrentPageTextBox()
        {
            return TxtBoxCurrentPage;
        }

        /// <summary>
        /// 总页数文本框
        /// </summary>
        /// <returns></returns>
        public TextBlock GetTotalPageTextBox()
        {
            return TxtBoxTotalPage;
        }

        /// <summary>
        /// 获取时间控件的开始时间
        /// </summary>
        /// <param name="fieldName">字段名</param>
        /// <returns></returns>
        public PanelDataTime GetDataTimeBegin(string fieldName)
        {
            try
            {
                // The name is built as "Time" + fieldName + "Begin" and looked up in this
                // control's name scope; for fieldName "add_time" that is "Timeadd_timeBegin". The
                // result is null when no element has that name or it is not a PanelDataTime.
                return FindName("Time" + fieldName + "Begin") as PanelDataTime;
            }
            catch (Exception e)
            {
                CalraNor.Common.Log.Logger.LogError("GetDataTimeBegin", "Error getting time control：" + e.Message);
                return null;
            }
        }

        /// <summary>
        /// 获取时间控件的结束时间
        /// </summary>
        /// <param name="fieldName">字段名</param>
        /// <returns></returns>
        public PanelDataTime GetDataTimeEnd(string fieldName)
        {
            try
            {
                // The same lookup with the suffix "End", for example "Timeadd_timeEnd".
                return FindName("Time" + fieldName + "End") as PanelDataTime;
            }
            catch (Exception e)
            {
                CalraNor.Common.Log.Logger.LogError("GetDataTimeEnd", "Error getting time control：" + e.Message);
                return null;
            }
        }

        /// <summary>
        /// 获取Chart容器
        /// </summary>
        /// <returns></returns>
        public PanelChart GetChart()
        {
            return chart;
        }

        /// <summary>
        /// 添加条件
        /// </summary>
        /// <param name="layer"></param>
        /// <returns></returns>
        public StackPanel GetConditionModule(int layer)
        {
            // Layer 1 selects DateTimePanel. Layer 0 and any other value select TopLeftPanel. The
            // chosen panel is made visible before it is returned.
            if (layer == 0)
            {
                TopLeftPanel.Visibility = Visibility.Visible;
                return TopLeftPanel;
            }
            else if (layer == 1)
            {
                DateTimePanel.Visibility = Visibility.Visible;
                return DateTimePanel;
            }
            else
            {
                TopLeftPanel.Visibility = Visibility.Visible;
                return TopLeftPanel;
            }
        }

        /// <summary>
        /// 设置提示信息
        /// </summary>
        /// <param name="message"></param>
        /// <param name="level"></param>
        public void SetMessage(string message, MessageLevel level)
        {
            // When Util.IsNull reports the message as null, the previous text and color stay as
            // they were.
            if (Util.IsNull(message))
            {
                return;
            }
            TxtBlockMessange.Text = message;
            // Normal messages are blue, errors are red, and every other level is green.
            if (level == MessageLevel.LEVEL_NORMAL)
            {
                TxtBlockMessange.Foreground = Brushes.Blue;
            }
            else if (level == MessageLevel.LEVEL_ERROR)
            {
                TxtBlockMessange.Foreground = Brushes.Red;
            }
            else
            {
                TxtBlockMessange.Foreground = Brushes.Green;
            }
        }

        /// <summary>
        /// 创建控件
        /// </summary>
        /// <param name="name"></param>
        /// <param name="text"></param>
        /// <param name="element"></param>
        public void CreateConditionField(string name, string text, UIElement element)
        {
            // The label is named "UserTextBox" plus the field name and is registered just before
            // the element itself. Both use layer 0, the value GetConditionModule maps to
            // TopLeftPanel.
            TextBlock txtBlock = new TextBlock()
            {
                Name = "UserTextBox" + name,
                Text = text,
                Margin = new Thickness(1),
                Background = Brushes.Transparent,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center
            };
            viewManager.CreateUserControl("UserTextBox" + name, txtBlock, 0);
            viewManager.CreateUserControl(name, element, 0);
        }

        /// <summary>
        /// 获取面板的名字
        /// </summary>
        public string GetPanelName()
        {
            return table.GetPanelName();
        }

        /// <summary>
        /// 搜索事件
        /// </summary>
        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            dataManager.DoQueryItem();
        }

        public string GetKeyword()
        {
            // This returns the keyword box text even when keyword search is turned off.
            return TbKeyWord.Text;
        }

        public TableDataManager GetDataManager()
        {
            return dataManager;
        }

        public TableViewManager GetViewManager()
        {
            return viewManager;
        }
    }
}
