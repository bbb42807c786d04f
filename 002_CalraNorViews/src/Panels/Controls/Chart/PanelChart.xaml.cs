/*
 * A WPF control that draws a DataTable on the chart ChartAttMed, using one of three layouts chosen
 * at construction. Init checks and stores the table, the column lists and the series name, then
 * calls CreatePoint. CreatePoint sends the work to the one-column, two-column or multi-column
 * builder. Each builder creates a point dictionary and passes it to DoUpdateSeries, which clears,
 * creates, fills and styles a named series. The builder then sets the X axis scale and the shared
 * Y axis style. The Y range fields are written by SetXYValue and read by SetChartData and
 * SetGlobalChartStyle. Radio buttons made on the first draw let the user change the X or Y column;
 * their handlers run CreatePoint again using the state Init stored, so Init must be called first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using CalraNor.Common.Log;
using CalraNor.Common.Utils;
using CalraNor.Views.Items;
using CalraNor.Views.Dialog;
using CalraNor.Views.Panels.Controls.Chart.ChartUtil;
using CalraNor.Views.Panels.Controls.Table.Bean;
using System.Windows.Forms.DataVisualization.Charting;

namespace CalraNor.Views.Panels.Controls.Chart
{

    /// <summary>
    /// PanelChart.xaml 的交互逻辑
    /// </summary>
    public partial class PanelChart : UserControl
    {
        public const String PANEL_NAME = "PanelChart";

        /// <summary>
        /// Applied to each new series by SetDefaultChartStyle and replaced when the user picks
        /// another chart type, so series drawn later use the new type as well.
        /// </summary>
        private SeriesChartType ChartType;

        /// <summary>
        /// Chooses the CreatePoint path. It is set only in the constructor.
        /// </summary>
        private ChartDataType DataType;

        /// <summary>
        /// Number of steps the Y range is split into. For a range of 0 to 100 with YInterval 5, the
        /// axis interval is 20.
        /// </summary>
        private Int32 YInterval;

        /// <summary>
        /// Divisor for the X axis interval. It is used with integer division in SetChartXFormatText
        /// and with double division in SetChartXFormatDate.
        /// </summary>
        private Int32 XInterval;

        private String XTitle;

        private String YTitle;

        private String YLabelFormat;

        /// <summary>
        /// Y range of the last data set passed to SetChartData for a series on the primary Y axis.
        /// Series on the secondary axis leave it alone.
        /// </summary>
        private decimal miny = 0;

        /// <summary>
        /// Upper end of the range described for miny. SetGlobalChartStyle raises it to miny + 1
        /// when the range is narrower than 1.
        /// </summary>
        private decimal maxy = 0;

        /// <summary>
        /// Date range of the X keys that parse as dates. Both ends start at the time the control is
        /// created and change only in SetXYValue for primary-axis data.
        /// </summary>
        private DateTime minx = DateTime.Now;

        private DateTime maxx = DateTime.Now;

        /// <summary>
        /// 当前选择的x轴字段
        /// </summary>
        private String currentXColumn;
        /// <summary>
        /// 当前选择的y轴字段
        /// </summary>
        private String currentYColumn;

        /// <summary>
        /// Kept so the column click handlers can redraw under the same name, which makes
        /// DoUpdateSeries replace that series instead of adding one.
        /// </summary>
        private String currentSeriesName;
        /// <summary>
        /// The table, the display-name map and the column lists below are stored by Init and read
        /// again on every redraw.
        /// </summary>
        private DataTable data;
        private Dictionary<String, TableParams> field;
        private String[] xColumn;
        private String[] yColumn;

        /// <summary>
        /// x轴前缀过滤器
        /// </summary>
        private String[] filter;

        /// <summary>
        /// digit sets the decimal places of the Y labels. filter lists the legends that the
        /// multi-column layout skips.
        /// </summary>
        public PanelChart(SeriesChartType type, ChartDataType dataType,Int32 xInterval,Int32 yInterval,Int32 digit,String[] filter)
        {
            InitializeComponent();
            ChartType = type;
            DataType = dataType;
            XInterval = xInterval;
            YInterval = yInterval;
            // Builds a .NET numeric format string. A digit of 2 gives "N2", which shows 1234.5
            // with two decimals and group separators.
            YLabelFormat = "N"+digit;
            this.filter = filter;
        }

        /// <summary>
        /// Returns without drawing when the series name, the table or the X columns are missing.
        /// Failures are logged, not rethrown.
        /// </summary>
        public void Init(String seriesName, DataTable data,String[] xColumn, String[] yColumn, Dictionary<String, TableParams> field)
        {
            try
            {
                if (Util.IsNull(seriesName) || data == null || xColumn == null || xColumn.Length < 1)
                {
                    return;
                }
                currentXColumn = xColumn[0];
                if (yColumn == null || yColumn.Length < 1)
                {
                    currentYColumn = null;
                }
                else
                {
                    // Only the first Y column is checked against the table. If it is absent,
                    // nothing is stored, and any earlier state stays as it was.
                    if (!data.Columns.Contains(yColumn[0]))
                    {
                        return;
                    }
                    currentYColumn = yColumn[0];
                }
              
                // State is stored only after the checks, so the click handlers never work with
                // half-validated input.
                this.currentSeriesName = seriesName;
                this.data = data;
                this.field = field;
                this.xColumn = xColumn;
                this.yColumn = yColumn;
                // The series name given here is the name every later redraw uses.
                CreatePoint(seriesName);
            }
            catch (Exception e)
            {
                Logger.LogError("InitChart", "初始化图表出错：" + e.Message);
            }
        }

        /// <summary>
        /// Counts the rows for each X value, so the X values A, B, A give {A: 2, B: 1}. The Y
        /// column is not read.
        /// </summary>
        private void CreatePointOneColumn(String seriesName)
        {
            // Column buttons are built only while the chart has no series, so a redraw of a series
            // that already exists does not add buttons again.
            if (ChartAttMed.Series.Count == 0)
            {
                CreateYRadioButton(yColumn, field);
                CreateXRadioButton(xColumn, field);
            }
            // Keys are the raw cell values, compared with Equals. Equal values from different rows
            // therefore share one count.
            Dictionary<Object, int> Points = new Dictionary<Object, int>();
            Object firstKey = null;
            foreach (DataRow row in data.Rows)
            {
                Object currentKey = row[currentXColumn];
                if (firstKey == null)
                {
                    firstKey = currentKey;
                }
                if (Points.ContainsKey(currentKey))
                {
                    Points[currentKey] += 1;
                }
                else
                {
                    Points.Add(currentKey, 1);
                }
            }
            YTitle = "数值";
            DoUpdateSeries(Points, seriesName);
            // The item-count X scale is applied only when the first key is not a DateTime or a
            // date-like string; for date keys the X axis range is left unchanged here.
            if (firstKey == null || !(firstKey is DateTime || Util.IsDateSimple(firstKey.ToString())))
            {
                SetChartXFormatText(Points.Count);
            }
            SetGlobalChartStyle(true, YLabelFormat);
        }

        /// <summary>
        /// Makes one point per row, with the X value as text and the Y column value as an integer.
        /// A repeated X value gets a suffix from a counter shared by all repeats, so the X values
        /// a, a, b, a give the keys "a", "a-1", "b", "a-2".
        /// </summary>
        private void CreatePointTwoColumn(String seriesName)
        {
            if (Util.IsNull(currentYColumn))
            {
                DialogTools.ShowConfirmDialog("y轴不能为空", CalraNor.Views.Dialog.Type.DialogTypes.OK_CACEL);
                return;
            }
            if (ChartAttMed.Series.Count == 0)
            {
                CreateYRadioButton(yColumn, field);
                CreateXRadioButton(xColumn, field);
            }
            Dictionary<Object, int> Points = new Dictionary<Object, int>();
            Object firstKey = null;
            int successive = 1;
            foreach (DataRow row in data.Rows)
            {
                // The first non-numeric Y cell ends the method with a dialog before DoUpdateSeries
                // runs, so the chart keeps what it showed before.
                String value = row[currentYColumn].ToString();
                if (!Util.IsNumber(value))
                {
                    DialogTools.ShowConfirmDialog("y轴必须是数值型", CalraNor.Views.Dialog.Type.DialogTypes.OK_CACEL);
                    return;
                }
                Object currentKey = row[currentXColumn];
                if (firstKey == null)
                {
                    firstKey = currentKey;
                }
                // Int32.Parse throws for decimals or out-of-range numbers that pass IsNumber. The
                // exception is caught by Init's handler or by the column click handlers.
                int v = Int32.Parse(value);
                // Unlike the one-column path, keys here are strings, so a DateTime X value becomes
                // its text form.
                if (!Points.ContainsKey(currentKey.ToString()))
                {
                    Points.Add(currentKey.ToString(), v);
                }
                else
                {
                    Points.Add(currentKey.ToString() + "-" + successive, v);
                    successive++;
                }
            }
            DoUpdateSeries(Points, seriesName);
            if (firstKey == null || !(firstKey is DateTime || Util.IsDateSimple(firstKey.ToString())))
            {
                SetChartXFormatText(Points.Count);
            }
            SetGlobalChartStyle(true, YLabelFormat);
        }

        /// <summary>
        /// Makes one series per row. The first X column gives the legend "display name:value", and
        /// each later X column gives a point keyed by its display name. For X columns [Region, Q1,
        /// Q2] and the row (North, 3, 5), the result is the series "Region:North" with the points
        /// Q1 = 3 and Q2 = 5.
        /// </summary>
        private void CreatePointMoreColumn(String seriesName)
        {
            if (Util.IsNull(currentXColumn))
            {
                DialogTools.ShowConfirmDialog("y轴不能为空", CalraNor.Views.Dialog.Type.DialogTypes.OK_CACEL);
                return;
            }
            YTitle = "数值";
            XTitle = seriesName;
            // Ends as the point count of the last series drawn, or 0 if none was drawn, and sizes
            // the X axis.
            int xcout = 0;
            foreach (DataRow row in data.Rows)
            {
                String legend = null;
                Dictionary<Object, int> Points = new Dictionary<Object, int>();
                foreach (String key in xColumn)
                {
                    if (legend == null)
                    {
                        legend = GetValueByName(key, field);
                        legend = legend + ":" + row[key];
                    }
                    else
                    {
                        // Keys are display names, so a second column with the same display name
                        // is skipped.
                        if (!Points.ContainsKey(GetValueByName(key, field)))
                        {
                            Object cellValue = row[key];
                            // A non-numeric cell stops the whole method. Series already drawn for
                            // earlier rows stay, and the X axis is not rescaled.
                            if (!Util.IsNumber(cellValue.ToString()))
                            {
                                DialogTools.ShowConfirmDialog("值必须为数值类型", CalraNor.Views.Dialog.Type.DialogTypes.OK_CACEL);
                                return;
                            }
                            if (cellValue == null)
                            {
                                cellValue = "0";
                            }
                            if (Util.IsNull(key))
                            {
                                continue;
                            }
                          Points.Add(GetValueByName(key, field),int.Parse(cellValue.ToString()));
                        }
                    }
                }
                if (legend != null)
                {
                    if (filter != null)
                    {
                        // The array is searched through IList.Contains, so a row is skipped only
                        // when its full "name:value" legend equals a filter entry.
                        if (((IList)filter).Contains(legend))
                        {
                            continue;
                        }
                    }
                    // Each row is its own series, and every series after the first goes on the
                    // secondary Y axis. Rows with the same legend reuse one series, and the later
                    // row replaces its points.
                    DoUpdateSeries(Points, legend);
                    xcout = Points.Count;
                }
            }
            SetChartXFormatText(xcout);
            SetGlobalChartStyle(true, YLabelFormat);
        }
      
        /// <summary>
        /// Returns when the current X column is not in the table. A DataType outside the three
        /// handled values draws nothing.
        /// </summary>
        private void CreatePoint(String seriesName)
        {
            if (!data.Columns.Contains(currentXColumn))
            {
                return;
            }
            if (DataType== ChartDataType.COLUMN_ONE)
            {
                CreatePointOneColumn(seriesName);
            }
            else if (DataType== ChartDataType.COLUMN_TWO)
            {
                CreatePointTwoColumn(seriesName);
            }
            else if (DataType== ChartDataType.COLUMN_MORE)
            {
                CreatePointMoreColumn(seriesName);
            }
        }
      
        /// <summary>
        /// Skips empty data sets and data sets whose values are all zero, so no series is created
        /// for them; an existing series of that name is emptied instead.
        /// </summary>
        private void DoUpdateSeries(Dictionary<Object,int> points,String name)
        {
            if (this.ChartAttMed.Series.FindByName(name) != null)
            {
                ClearChart(name);
            }
            if (points.Count <= 0)
            {
                return;
            }
            if (!CheckData(points))
            {
                return;
            }
            // Data must be added before styling, because SetDefaultChartStyle reads the first and
            // last points.
            CreateSeries(name);
            SetChartData(name, points);
            SetDefaultChartStyle(name, points.Count);
        }
        /// <summary>
        /// 构建曲线，主要设置曲线名称、标签
        /// </summary>
        /// <param name="strKey"></param>
        private void CreateSeries(string strKey)
        {
            try
            {
                // The first series uses the primary Y axis and every later one the secondary axis.
                // Only the primary axis range is set by SetChartData.
                if (this.ChartAttMed.Series.FindByName(strKey) == null)
                {
                    Series series = new Series(strKey);
                    if (this.ChartAttMed.Series.Count != 0)
                    {
                        series.YAxisType = AxisType.Secondary;
                    }
                    series.Label = "";
                    this.ChartAttMed.Series.Add(series);
                }
            }
            catch (Exception ex)
            {
                Logger.LogError("CreateChart", "创建图表发生异常：" + ex.Message);
            }
        }

        /// <summary>
        /// 返回当前图表序列
        /// </summary>
        /// <returns></returns>
        public SeriesCollection GetChart()
        {
            // Returns the chart's own collection, so changes callers make to it show on the chart.
            return this.ChartAttMed.Series;
        }

        /// <summary>
        /// 设置图表数据
        /// </summary>
        /// <param name="seriesName"></param>
        /// <param name="data"></param>
        public void SetChartData(String seriesName, Dictionary<Object, int> data)
        {
            try
            {
                ClearChart(seriesName);
                if (data == null || data.Count <1)
                {
                    return;
                }
                foreach (KeyValuePair<Object, int> item in data)
                {
                    // Each dictionary key becomes the X value and each count or value becomes the
                    // Y value.
                    ChartAttMed.Series[seriesName].Points.AddXY(item.Key, item.Value);
                }
                // Only a series on the primary axis sizes it; later series use the secondary axis.
                if (ChartAttMed.Series[seriesName].YAxisType == AxisType.Primary)
                {
                    // The Y axis is fitted to this data set alone. For values 10 to 60 with
                    // YInterval 5, the interval is 10.
                    SetXYValue(data);
                    ChartAttMed.ChartAreas["ChartArea1"].AxisY.Maximum = Convert.ToDouble(maxy);
                    ChartAttMed.ChartAreas["ChartArea1"].AxisY.Minimum = Convert.ToDouble(miny);
                    ChartAttMed.ChartAreas["ChartArea1"].AxisY.Interval = Convert.ToDouble((maxy - miny) / YInterval);
                }
            }
            catch (Exception ex)
            {
                Logger.LogError("SetChartData", "设置图表数据时发生异常：" + ex.Message);
            }
        }

        /// <summary>
        /// 清除图表数据
        /// </summary>
        /// <param name="seriesName">数据序列值，如果为null则清除所有序列</param>
        public void ClearChart(String seriesName)
        {
            // With no name, the points of every series are removed, but the series stay.
            if (Util.IsNull(seriesName))
            {
                foreach (Series item in ChartAttMed.Series)
                {
                    item.Points.Clear();
                }
            }
            else
            {
                // The named series keeps its settings and axis; only its points are removed.
                ChartAttMed.Series[seriesName].Points.Clear();
            }

        }

        /// <summary>
        /// 切换图表类型，如果名字为null则重置所有图表类型
        /// </summary>
        /// <param name="seriesName"></param>
        /// <param name="type"></param>
        public void SetChartType(String seriesName, SeriesChartType type)
        {
            try
            {
                // With no name, every series gets the type; otherwise only the named one does.
                if (Util.IsNull(seriesName))
                {
                    foreach (Series item in ChartAttMed.Series)
                    {
                        item.ChartType = type;
                    }
                }
                else
                {
                    if (ChartAttMed.Series[seriesName] != null)
                    {
                        ChartAttMed.Series[seriesName].ChartType = type;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogError("SetChartType", "设置图表类型时发生异常：" + ex.Message);
            }
        }

        /// <summary>
        /// 设置图表X轴时间类型刻度
        /// </summary>
        public void SetChartXFormatDate()
        {
            // Picks the largest unit that still fits one step of the range. A 10-day span with
            // XInterval 5 gives 172800 seconds per step, which falls in the Days band with an
            // interval of 2. Months count as 30 days and years as 365. If minx equals maxx, the
            // interval is 0.
            TimeSpan span = maxx - minx;
            double secondsPerInterval = span.TotalSeconds / XInterval;
            double interval = 0;
            DateTimeIntervalType type;
            if (secondsPerInterval <= 60)
            {
                type = DateTimeIntervalType.Seconds;
                interval = secondsPerInterval;
            }
            else if (secondsPerInterval <= 3600)
            {
                type = DateTimeIntervalType.Minutes;
                interval = secondsPerInterval / 60;
            }
            else if (secondsPerInterval <= 3600 * 24)
            {
                type = DateTimeIntervalType.Hours;
                interval = secondsPerInterval / 3600;
            }
            else if (secondsPerInterval <= 3600 * 24 * 7)
            {
                type = DateTimeIntervalType.Days;
                interval = secondsPerInterval / (3600 * 24);
            }
            else if (secondsPerInterval <= 3600 * 24 * 30)
            {
                type = DateTimeIntervalType.Weeks;
                interval = secondsPerInterval / (3600 * 24 * 7);
            }
            else if (secondsPerInterval <= 3600 * 24 * 365)
            {
                type = DateTimeIntervalType.Months;
                interval = secondsPerInterval / (3600 * 24 * 30);
            }
            else
            {
                type = DateTimeIntervalType.Years;
                interval = secondsPerInterval / (3600 * 24 * 365);
            }

            ChartAttMed.ChartAreas["ChartArea1"].AxisX.LabelStyle.IntervalType = type;
            ChartAttMed.ChartAreas["ChartArea1"].AxisX.MajorGrid.IntervalType = type;
            // Shows the date and the time on two lines under each tick.
            ChartAttMed.ChartAreas["ChartArea1"].AxisX.LabelStyle.Format = "yyyy-MM-dd\nHH:mm:ss";
            // The chart stores DateTime X values as OLE Automation dates, so the limits must use
            // the same doubles.
            ChartAttMed.ChartAreas["ChartArea1"].AxisX.Maximum = maxx.ToOADate();
            ChartAttMed.ChartAreas["ChartArea1"].AxisX.Minimum = minx.ToOADate();
            ChartAttMed.ChartAreas["ChartArea1"].AxisX.Interval = interval;
        }
        /// <summary>
        /// 设置X轴文本刻度
        /// </summary>
        /// <param name="dataCount"></param>
        public void SetChartXFormatText(int dataCount)
        {
            // Leaves one unit of margin on each side of text points, which the chart places at
            // positions 1 to the item count.
            ChartAttMed.ChartAreas["ChartArea1"].AxisX.Maximum = Convert.ToDouble(dataCount + 1);
            ChartAttMed.ChartAreas["ChartArea1"].AxisX.Minimum = Convert.ToDouble(0);
            // Uses integer division: 9 items with XInterval 5 give 10 / 5 = 2, while 3 items give
            // 4 / 5 = 0.
            ChartAttMed.ChartAreas["ChartArea1"].AxisX.Interval = Convert.ToDouble((dataCount + 1) / XInterval);
        }

        /// <summary>
        /// Reads the Y range left by the last primary-axis SetChartData. Every call in this file
        /// passes true.
        /// </summary>
        private void SetGlobalChartStyle(bool isFirst, String labelFormat)
        {
            if (isFirst)
            {
                // Keeps the range at least 1 wide so the interval is never 0. If all values are 5,
                // the axis runs from 5 to 6, and with YInterval 5 the step is 0.2.
                if ((maxy - miny) < 1)
                {
                    maxy = miny + 1;
                }
                ChartAttMed.ChartAreas["ChartArea1"].AxisY.Maximum = Convert.ToDouble(maxy);
                ChartAttMed.ChartAreas["ChartArea1"].AxisY.Minimum = Convert.ToDouble(miny);
                ChartAttMed.ChartAreas["ChartArea1"].AxisY.Interval = Convert.ToDouble((maxy - miny) / YInterval);
                ChartAttMed.ChartAreas["ChartArea1"].AxisY.LabelStyle.Format = labelFormat;
                ChartAttMed.ChartAreas["ChartArea1"].AxisY.TextOrientation = TextOrientation.Auto;
                ChartAttMed.ChartAreas["ChartArea1"].AxisX.ScrollBar.Enabled = true;
                // The titles come from the first column buttons, from a click, or from the layout
                // path, whichever set them last.
                ChartAttMed.ChartAreas["ChartArea1"].AxisX.Title = XTitle;
                ChartAttMed.ChartAreas["ChartArea1"].AxisY.Title = YTitle;
                ChartAttMed.ChartAreas["ChartArea1"].AxisX.MajorGrid.Enabled = false;
                ChartAttMed.ChartAreas["ChartArea1"].AxisX.MinorGrid.Enabled = false;
                ChartAttMed.ChartAreas["ChartArea1"].AxisY.MajorGrid.Enabled = false;
                ChartAttMed.ChartAreas["ChartArea1"].AxisY.MinorGrid.Enabled = false;
            }
        }

        /// <summary>
        /// 设置图表默认样式
        /// </summary>
        /// <param name="seriesName"></param>
        /// <param name="dataCount"></param>
        private void SetDefaultChartStyle(String seriesName, int dataCount)
        {
            // dataCount must equal the series' point count; DoUpdateSeries passes the size of the
            // dictionary it just plotted.
            if (ChartAttMed.Series[seriesName] == null)
            {
                return;
            }
            try
            {
                ChartAttMed.Series[seriesName].MarkerStyle = System.Windows.Forms.DataVisualization.Charting.MarkerStyle.Circle;
                ChartAttMed.Series[seriesName].IsValueShownAsLabel = false;
                ChartAttMed.Series[seriesName].MarkerSize = 1;
                // #VALX and #VALY are chart keywords that the chart replaces with the X and Y of
                // the point under the cursor.
                ChartAttMed.Series[seriesName].ToolTip = XTitle + "：#VALX" + "\n" + YTitle + "：#VALY";
                // The first and last points get large red markers, while all other points keep the
                // size-1 marker.
                ChartAttMed.Series[seriesName].Points[0].MarkerSize = 8;
                ChartAttMed.Series[seriesName].Points[0].MarkerStyle = System.Windows.Forms.DataVisualization.Charting.MarkerStyle.Circle;
                ChartAttMed.Series[seriesName].Points[0].MarkerColor = System.Drawing.Color.Red;
                ChartAttMed.Series[seriesName].Points[dataCount - 1].MarkerSize = 8;
                ChartAttMed.Series[seriesName].Points[dataCount - 1].MarkerStyle = System.Windows.Forms.DataVisualization.Charting.MarkerStyle.Circle;
                ChartAttMed.Series[seriesName].Points[dataCount - 1].MarkerColor = System.Drawing.Color.Red;
                ChartAttMed.Series[seriesName].Points[0].ResetIsValueShownAsLabel();
                ChartAttMed.Series[seriesName].ChartType = ChartType;
                ChartAttMed.Series[seriesName].BorderWidth = 2;
                ChartAttMed.Series[seriesName].ShadowColor = System.Drawing.Color.Black;
            }
            catch (Exception ex)
            {
                Logger.LogError("SetDefaultChartStyle", "设置图表样式时发生异常：" + ex.Message);
            }
        }

        /// <summary>
        /// 设置当前图表最大值和最小值
        /// </summary>
        /// <param name="points"></param>
        private void SetXYValue(Dictionary<Object, int> points)
        {
            // Works in one pass: the first entry sets both ends, and later entries widen them. For
            // {a: 3, b: 9, c: -2} the result is miny -2 and maxy 9. Keys that are not date-like
            // leave minx and maxx unchanged.
            try
            {
                bool isFrist = true;
                foreach (KeyValuePair<Object, int> item in points)
                {
                    if (isFrist)
                    {
                        if (Util.IsDateSimple(item.Key.ToString()))
                        {
                            minx = DateTime.Parse(item.Key.ToString());
                            maxx = DateTime.Parse(item.Key.ToString());
                        }
                        miny = item.Value;
                        maxy = item.Value;
                        isFrist = false;
                    }
                    else
                    {
                        if (Util.IsDateSimple(item.Key.ToString()))
                        {
                            DateTime ntime = DateTime.Parse(item.Key.ToString());
                            if (DateTime.Compare(minx, ntime) > 0)
                            {
                                minx = ntime;
                            }
                            if (DateTime.Compare(maxx, ntime) < 0)
                            {
                                maxx = ntime;
                            }
                        }
                        if (miny > item.Value)
                        {
                            miny = item.Value;
                        }
                        if (maxy < item.Value)
                        {
                            maxy = item.Value;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogError("SetYMaxMinValue", "设置图表X轴最大最小值发生异常：" + ex.Message);
            }
        }

        /// <summary>
        /// 检验图表数据合法性
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public bool CheckData(Dictionary<object, int> data)
        {
            // Returns true if any value is non-zero, and false for an empty or all-zero set. A
            // value of Int32.MinValue makes Math.Abs throw OverflowException, which the callers'
            // handlers catch.
            bool flag = false;
            foreach (KeyValuePair<Object, int> item in data)
            {
                if (Math.Abs(item.Value) > 0)
                {
                    flag = true;
                }
            }
            return flag;
        }

        /// <summary>
        /// 设置图表样式
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ChartType_Click(Object sender, RoutedEventArgs e)
        {
            try
            {
                if (sender is RadioButton)
                {
                    RadioButton btn = sender as RadioButton;
                    // The button name must be a key in ChartTypesUtil's table; any other name
                    // gives Line.
                    ChartType = ChartTypesUtil.GetTypeByName(btn.Name);
                    // The type is stored as well as applied, so series created later use it too.
                    SetChartType("", ChartType);
                }
            }
            catch (Exception)
            {
                DialogTools.ShowConfirmDialog("切换图表类型失败", CalraNor.Views.Dialog.Type.DialogTypes.OK_CACEL);
            }
        }

        /// <summary>
        /// 创建Y列按钮
        /// </summary>
        /// <param name="yColumn"></param>
        private void CreateYRadioButton(String[] yColumn, Dictionary<String, TableParams> fields)
        {
            // Without Y columns, the Y title is fixed and no buttons are made.
            if (yColumn == null)
            {
                YTitle = "数值";
                return;
            }
            RoutedEventHandler click_handler = new RoutedEventHandler(SelectYColumn_Click);
            foreach (String item in yColumn)
            {
                if (Util.IsNull(item))
                {
                    continue;
                }
                string text = GetValueByName(item, fields);
                // Only the first non-empty column sets the title, and only while no title is set
                // yet.
                if (Util.IsNull(YTitle))
                {
                    YTitle = text;
                }
                RadioButton btn = CreateRadioButton(item, text, click_handler);
                SpYColumn.Children.Add(btn);
            }
            // With one button or none there is nothing to choose from, so the panel is hidden;
            // Hidden still keeps its layout space.
            if (SpYColumn.Children.Count <= 1)
            {
                SpYColumn.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// 创建X列按钮
        /// </summary>
        /// <param name="xColumn"></param>
        /// <param name="fields"></param>
        private void CreateXRadioButton(String[] xColumn, Dictionary<String, TableParams> fields)
        {
            // Builds the buttons the same way as for Y, but a missing list leaves the X title
            // unchanged.
            if (xColumn == null)
            {
                return;
            }
            RoutedEventHandler click_handler = new RoutedEventHandler(SelectXColumn_Click);
            foreach (String item in xColumn)
            {
                if (Util.IsNull(item))
                {
                    continue;
                }
                string text = GetValueByName(item, fields);
                if (Util.IsNull(XTitle))
                {
                    XTitle = text;
                }
                RadioButton btn = CreateRadioButton(item, text, click_handler);
                SpXColumn.Children.Add(btn);
            }
            if (SpXColumn.Children.Count <= 1)
            {
                SpXColumn.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// 根据字段名返回显示名称
        /// </summary>
        /// <param name="column"></param>
        /// <param name="fields"></param>
        /// <returns></returns>
        private String GetValueByName(String column, Dictionary<String, TableParams> fields)
        {
            // Falls back to the raw column name when there is no map or no entry. A map entry
            // whose ColumnName is "Amount" shows the column as Amount.
            if (fields == null)
            {
                return column;
            }
            String name;
            if (fields.ContainsKey(column))
            {
                name = fields[column].ColumnName;
            }
            else
            {
                name = column;
            }
            return name;
        }

        /// <summary>
        ///  创建RadioButton
        /// </summary>
        /// <param name="name"></param>
        /// <param name="text"></param>
        /// <param name="handler"></param>
        /// <returns></returns>
        private RadioButton CreateRadioButton(String name, String text, RoutedEventHandler handler)
        {
            RadioButton btn = new RadioButton();
            // The raw column name is stored as the WPF Name, and the click handlers read it back
            // as the column key. WPF rejects names that are not valid identifiers, such as names
            // with spaces.
            btn.Name = name;
            btn.Content = text;
            btn.Margin = new Thickness(5);
            btn.Padding = new Thickness(10,5,10,5);
            // FindResource throws if the "NoneRadioButton" style cannot be found.
            btn.Style = this.FindResource("NoneRadioButton") as Style;
            btn.SnapsToDevicePixels = true;
            btn.Click += handler;
            return btn;
        }

        private void SelectYColumn_Click(Object sender, RoutedEventArgs e)
        {
            if (sender is RadioButton)
            {
                RadioButton button = sender as RadioButton;
                // Name holds the column key and Content holds the display text, which becomes the
                // axis title.
                currentYColumn = button.Name;
                YTitle = button.Content.ToString();
                try
                {
                    CreatePoint(currentSeriesName);
                }
                catch (Exception ex)
                {
                    Logger.LogError("SelectYColumn", "切换Y轴字段出错：" + ex.Message);
                }
            }
        }

        private void SelectXColumn_Click(Object sender, RoutedEventArgs e)
        {
            if (sender is RadioButton)
            {
                RadioButton button = sender as RadioButton;
                // In the one-column path, choosing another X column regroups the counts by that
                // column.
                currentXColumn = button.Name; 
                XTitle = button.Content.ToString();
                try
                {
                    CreatePoint(currentSeriesName);
                }
                catch (Exception ex)
                {
                    Logger.LogError("SelectXColumn", "切换X轴字段出错：" + ex.Message);
                }
            }
        }
    }
}
