/*
 * Backs a paged data-table panel. It turns the user's filter inputs into query conditions and runs
 * the count and page queries on a thread-pool worker. It converts the returned rows into a
 * DataTable, then, back on the UI thread, binds that table to the grid and refreshes the chart,
 * counters, page numbers and statistics. Refresh is the hub: querying, grouping, deleting,
 * clearing, importing and page moves set the shared state (currentPage, maps, keyword, group,
 * having, dataCount) and then call it. The isActionNow flag lets only one background refresh run
 * at a time, and dataCount doubles as a cache, so the count query runs only after something resets
 * it to zero. Export and print reuse the current conditions, so they act on whatever the last
 * query selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Controls;
using System.Data;
using CalraNor.Common.Utils;
using CalraNor.Common.Excel;
using CalraNor.Views.Common.Beans;
using CalraNor.Views.Common.Types;
using CalraNor.Common.Log;
using CalraNor.Views.Panels.Controls.Table.Bean;
using CalraNor.Views.Tables.Dao.Base;
using System.Threading;
using CalraNor.Views.Panels.ControlTool;
using CalraNor.Views.Panels.Tools;
using CalraNor.Views.Dialog.Type;
using CalraNor.Views.Panels.Controls.Chart;
using System.Windows;
using Microsoft.Win32;
using CalraNor.Views.Items;
using CalraNor.Views.Common;
using System.Windows.Controls.Primitives;
using CalraNor.Views.Panels.Controls.Print;
using CalraNor.Views.Panels.Controls.Print.Render;
using System.Windows.Documents;
using System.Windows.Threading;
using System.Windows.Markup;
using System.Printing;
using System.Windows.Xps;
using Newtonsoft.Json;

namespace CalraNor.Views.Panels.Controls.Table.Manager
{
    /// <summary>
    /// One instance per table panel; all its state is instance fields, so each panel's paging and
    /// filters are independent.
    /// </summary>
    public class TableDataManager
    {
        /// <summary>
        /// The signature matches DoOtherThreadTask, so Dispatcher.Invoke can call that same method
        /// again on the UI thread.
        /// </summary>
        private delegate void DelDoOtherThreadTask(UIElement element, string key, object param, object value);
        /// <summary>
        /// Created in Init; DoOtherThreadTask hands it to Dispatcher.Invoke, so it must exist
        /// before any worker finishes.
        /// </summary>
        DelDoOtherThreadTask delDoOtherThreadTask;

        /// <summary>
        /// The panel this manager drives; the code also casts it to UserControl and PanelControl,
        /// so the object must be both.
        /// </summary>
        private ITableControl control;
        //setting params
        private int currentPage = 1;                  //当前页码
        /// <summary>
        /// Rows fetched per page query; the setter only stores the value, which takes effect at the
        /// next Refresh.
        /// </summary>
        private int pageSize = 25;                      //page size
        /// <summary>
        /// Grouping and having clauses are passed unchanged to GetDataByPage, but the count query
        /// gets null for both; SetGroup sets them and RefreshAll clears them.
        /// </summary>
        private String group = null;
        private String having = null;

        /// <summary>
        /// Result of the last page query, written by the worker; null when the count was zero.
        /// DoRefresh, the chart, the page buttons and GetPrintData all read it.
        /// </summary>
        private PageBean page = null;  //保存查询结果
        /// <summary>
        /// Rebuilt only when a page has rows, so after an empty result it still holds the previous
        /// table, which is then not bound.
        /// </summary>
        private DataTable data = null;  //查询结果转为table 
        /// <summary>
        /// Set from control.GetKeyword by DoQueryItem and passed to every count, page and
        /// statistics query.
        /// </summary>
        private String keyword = null;                //search word

        /// <summary>
        /// Null means no filter, as after RefreshAll or before the first query; DoQueryItem
        /// replaces it with a fresh dictionary, and DoExport treats non-null as a sign that a
        /// filter is active.
        /// </summary>
        public Dictionary<string, ParamBean> maps = null;         //保存条件及对象
        /// <summary>
        /// Column definitions keyed by column name; they decide the DataTable column types, which
        /// inputs become conditions, and how list codes map to display text.
        /// </summary>
        private Dictionary<string, TableParams> fields = null;
        /// <summary>
        /// Keys whose ColumnType is TYPE_LIST; DoRefreshTask looks up their cell values as codes in
        /// fields[key].Values.
        /// </summary>
        private List<string> listFields = null;

        // dao
        private DaoBase dao = null;                    //dao
        /// <summary>
        /// Zero or less means unknown, and DoRefreshTask then runs the count query; page moves
        /// leave it alone, so only the page query reruns.
        /// </summary>
        private int dataCount = 0;                            //count of all data,current count
        /// <summary>
        /// When true, DoImport asks whether to empty the table first; when false it never asks, and
        /// the import appends.
        /// </summary>
        private bool isImportTrunction = true;                //truncate data before import


        //Lock Method
        private bool isActionNow = false;                    //Lock Method
        /// <summary>
        /// Set by the print actions and cleared as soon as the preview dialog returns or the print
        /// job has been queued.
        /// </summary>
        private bool isPrinting = false;

        /// <summary>
        /// Structure method:DataManager
        /// </summary>
        /// <param name="control">建立初始化的Panel</param>
        public TableDataManager(ITableControl control, Dictionary<string, TableParams> fields, DaoBase dao, int pageSize)
        {
            this.control = control;
            this.dao = dao;
            this.pageSize = pageSize;
            this.fields = fields;

            // Init creates the delegate DoOtherThreadTask needs, and InitListFields fills
            // listFields, which DoRefreshTask reads for every cell; both must run before the first
            // Refresh.
            Init();
            InitListFields();
        }

        public List<string> InitListFields()
        {
            // Only a non-empty list counts as cached, so when there are no list columns each call
            // scans fields again.
            if (listFields != null && listFields.Count > 0)
            {
                return listFields;
            }
            listFields = new List<string>();
            foreach (string key in fields.Keys)
            {
                if (fields[key].ColumnType.Equals(ColumnType.TYPE_LIST))
                {
                    listFields.Add(key);
                }
            }
            return listFields;
        }

        public Dictionary<string, TableParams> GetFields()
        {
            return fields;
        }

        public DaoBase GetDao()
        {
            return dao;
        }
        public void ResetDataCount()
        {
            dataCount = 0;
        }
        public ITableControl GetControl()
        {
            return control;
        }
        public int PageSize
        {
            get { return pageSize; }
            set { pageSize = value; }
        }
        /// <summary>
        /// 初始化
        /// </summary>
        private void Init()
        {
            delDoOtherThreadTask = new DelDoOtherThreadTask(DoOtherThreadTask);
        }

        ///<summary>
        ///如果多线程访问界面，则以此委托方式访问界面
        ///</summary>
        public void DoOtherThreadTask(UIElement element, string key, object param, Object value)
        {
            // On a worker thread CheckAccess is false, and the delegate is invoked synchronously
            // on the panel's dispatcher; that re-enters this method on the UI thread and reaches
            // the switch. Invoke blocks the caller until the UI work has finished.
            if (!(control as System.Windows.Controls.UserControl).CheckAccess())
            {
                (control as System.Windows.Controls.UserControl).Dispatcher.Invoke(delDoOtherThreadTask, element, key, param, value);
            }
            else
            {
                // Only the keys "DoRefresh" and "GetDateByCondition" do anything; any other key is
                // ignored.
                switch (key)
                {
                    case "DoRefresh":
                        // Here param is the elapsed-seconds text built by DoRefreshTask.
                        this.DoRefresh(param.ToString());
                        break;
                    case "GetDateByCondition":
                        // The value must be the ParamBean to fill, because GetDateByCondition
                        // writes into it; its return value is dropped here.
                        GetDateByCondition(param.ToString(), value as ParamBean);
                        break;
                    default:
                        break;
                }
            }
        }
        /// <summary>
        /// Method:SetDateTimePicket
        /// Description:初始化时间控件
        /// </summary>
        public void SetDateTimePicket(int by, int bM, int bd, int bh, int bm, int bs,
                         int ey, int eM, int ed, int eh, int em, int es)
        {
            foreach (string key in fields.Keys)
            {
                // For every TYPE_TIME column that has an end picker, begin gets (by, bM, bd) as
                // its date and (bh, bm, bs) as its time, and end gets the last six arguments the
                // same way. Columns without an end picker are skipped.
                if (fields[key].ColumnType == ColumnType.TYPE_TIME)
                {
                    if (control.GetDataTimeEnd(key) != null)
                    {
                        control.GetDataTimeBegin(key).SetDate(by, bM, bd);
                        control.GetDataTimeBegin(key).SetTime(bh, bm, bs);
                        control.GetDataTimeEnd(key).SetDate(ey, eM, ed);
                        control.GetDataTimeEnd(key).SetTime(eh, em, es);
                    }
                }
            }
        }

        /// <summary>
        /// 刷新数据
        /// </summary>
        private void DoRefresh(string value)
        {
            // 设数据条数
            this.CurrentCount();

            // Runs on the UI thread once the worker is done; data is bound only when the worker
            // got at least one row.
            if (page != null && page.pageData != null && page.pageData.Count > 0)
            {
                control.GetDataGrid().BindData(data.DefaultView);
                // The elapsed value follows the success text, so "0.42" shows as the message
                // followed by 0.42s.
                control.SetMessage(LanguagesHelper.GetString("TableUpdateDataSuccessful", "更新数据成功: 耗时") + value + "s", MessageLevel.LEVEL_NORMAL);

                //load chart data
                this.LoadChartData();
                (control as PanelControl).table.DoRefresh();
            }
            else
            {
                // Binding null empties the grid; the stale DataTable in data is left unbound.
                control.GetDataGrid().BindData(null);
                control.SetMessage(LanguagesHelper.GetString("TableNoData", "当前无数据！或者未连接数据库"), MessageLevel.LEVEL_ERROR);

                //clear chart
                this.ClearChartData();
            }


            // set page info
            this.SetPageInfo();

            //set statistics
            this.Statistics();
        }

        /// <summary>
        /// Thread-pool body queued by Refresh. It does the database work off the UI thread, builds
        /// data, hands off to DoRefresh through DoOtherThreadTask, and then releases isActionNow.
        /// </summary>
        private void DoRefreshTask(object command)
        {
            // Start time for the elapsed seconds shown in the success message.
            DateTime b = DateTime.Now;

            if (dataCount <= 0)
            {
                // The count uses maps and keyword but no group or having, and the result is cached
                // in dataCount.
                dataCount = dao.GetCountByCondition(maps, keyword, null, null);
            }

            // 查询新数据
            if (dataCount > 0)
            {
                // The cached total is passed along with the page size, page number, conditions,
                // group and having.
                page = dao.GetDataByPage(pageSize, currentPage, dataCount, maps, keyword, null, group, having);
            }
            else
            {
                // With zero matches the page query is skipped, and DoRefresh shows the no-data
                // state.
                page = null;
            }

            // 加载新数据
            if (page != null && page.pageData != null && page.pageData.Count > 0)
            {
                // A new table is built on every refresh, with its columns taken from the first
                // row's keys. Every later row must use only those keys, because assigning to an
                // unknown column throws.
                data = new DataTable();
                foreach (string key in page.pageData[0].Keys)
                {
                    if (!fields.ContainsKey(key))
                    { //额外字段, id和total都在里面

                        data.Columns.Add(key, typeof(string));
                        continue;
                    }

                    // TYPE_TIME columns are typed DateTime; every other column is a string column.
                    switch (fields[key].ColumnType)
                    {
                        case ColumnType.TYPE_TEXT_BOX:
                            data.Columns.Add(key, typeof(string));
                            break;
                        case ColumnType.TYPE_TIME:
                            data.Columns.Add(key, typeof(DateTime));
                            break;
                        default:
                            data.Columns.Add(key, typeof(string));
                            break;
                    }
                }

                foreach (Dictionary<String, object> d in page.pageData)
                {
                    // One DataRow per dictionary in the page, filled key by key.
                    DataRow r = data.NewRow();
                    foreach (KeyValuePair<string, object> kv in d)
                    {
                        // List columns hold codes, which are replaced by the display value from
                        // that field's Values map.
                        if (listFields.Contains(kv.Key))
                        {
                            try
                            {
                                // A null code becomes the empty string, so the lookup uses the key
                                // "" instead of calling ToString on null.
                                object code = "";
                                if (kv.Value != null)
                                {
                                    code = kv.Value;
                                }
                                // For example, a stored code 2 is looked up as "2" in Values, and
                                // that entry's Value goes into the cell.
                                r[kv.Key] = fields[kv.Key].Values[code.ToString()].Value;
                            }
                            catch (Exception ex)
                            {
                                // An unknown code lands here; it is logged and the raw code is
                                // stored, so one bad code does not stop the whole refresh.
                                Logger.LogError("DoRefreshTask", "Failed when adding type filter：" + ex.Message);
                                r[kv.Key] = kv.Value;
                            }
                        }
                        else
                        {
                            r[kv.Key] = kv.Value;
                        }
                    }
                    data.Rows.Add(r);
                }
            }

            DateTime e = DateTime.Now;
            // Invoke blocks until DoRefresh has updated the grid, chart, counters and statistics
            // on the UI thread.
            this.DoOtherThreadTask(null, "DoRefresh", e.Subtract(b).TotalSeconds.ToString(), null);
            // Released only after the UI update, so a new Refresh cannot start while DoRefresh is
            // still binding.
            isActionNow = false;
        }

        /// <summary>
        ///  刷新页面:查询更新database中的数据并刷新界面显示  doRefresh
        ///  1、依据Maps查询
        ///  2、查询info,current count;
        /// </summary>
        public void Refresh()
        {
            // The updating message is shown even when the call is then rejected.
            control.SetMessage(LanguagesHelper.GetString("TableUpdating", "正在更新。。。"), MessageLevel.LEVEL_NORMAL);
            // Only one worker runs at a time. A second call shows a prompt and queues nothing, and
            // any state the caller changed before calling stays changed for the next refresh.
            if (isActionNow)
            {
                DialogTools.ShowPromptDialog(CalraNor.Common.Utils.LanguagesHelper.GetString("TableQueryingAndWait", "正在查询， 请稍后再试！"));
                return;
            }
            // Set on the UI thread before queueing, so a second click sees it at once.
            isActionNow = true;
            ThreadPool.QueueUserWorkItem(new WaitCallback(DoRefreshTask));
        }

        /// <summary>
        /// Method:RefreshAll
        /// 清空筛选并刷新
        /// </summary>
        public void RefreshAll()
        {
            // The group, having and keyword are cleared before Refresh queues its work, so the
            // background query sees none of the old filters.
            currentPage = 1;
            // With maps null the dao gets no conditions at all.
            maps = null;
            dataCount = 0;
            group = null;
            having = null;
            keyword = null;
            Refresh();
            // This runs right after the worker is queued and dataCount was just reset, so it shows
            // 0 until DoRefresh writes the real count.
            CurrentCount();
        }

        public void LoadDateCondition()
        {
            //实现date的条件
            if (dao.GetDateColumn() == null)
            {
                // Tables with no date columns add no date conditions.
                return;
            }
            // Requires maps to be non-null, which DoQueryItem ensures by creating it first; each
            // date column reported by the dao gets a ParamBean.
            foreach (string col in dao.GetDateColumn())
            {
                ParamBean map = GetDateByConditionName(col);
                if (map != null)
                {
                    maps.Add(col, map);
                }
            }
        }
        public void LoadChartData()
        {
            PanelChart chart = control.GetChart();
            if (chart == null)
            {
                return;
            }
            if (page != null && page.pageData != null)
            {
                chart.ClearChart(null);
                // The chart is rebuilt from the whole DataTable, using the header and the X and Y
                // columns the dao names.
                chart.Init(control.GetHeader(), data, dao.GetChartXColumn(), dao.GetChartYColumn(), this.fields);
            }
        }
        public void ClearChartData()
        {
            PanelChart chart = control.GetChart();
            if (chart == null)
            {
                return;
            }
            // Panels without a chart return early from both chart methods.
            chart.ClearChart(null);
        }

        /// <summary>
        /// Method:GetDateByConditionName
        /// Description:时间查询,展示数据库中某时间属性区间范围的数据
        /// </summary>
        public ParamBean GetDateByConditionName(string dateColumn)
        {
            ParamBean bean = new ParamBean(null);
            // Picker values are read on the UI thread through DoOtherThreadTask, so this also
            // works from a worker; the bean is filled in place.
            this.DoOtherThreadTask(null, "GetDateByCondition", dateColumn, bean);
            return bean;
        }
        private ParamBean GetDateByCondition(string dateColumn, ParamBean bean)
        {
            // When the column has no begin picker, the bean is left as created and null is
            // returned.
            if (control.GetDataTimeBegin(dateColumn) != null)
            {
                PanelDataTime begin = control.GetDataTimeBegin(dateColumn);
                PanelDataTime end = control.GetDataTimeEnd(dateColumn);
                // The day offset is 0, so the picked dates are used as they are; hour, minute and
                // second come from the combo box texts.
                String begindate = this.GetBeginDate(dateColumn,
                    0,
                    begin.ComboBoxHour.Text, begin.ComboBoxMinute.Text, begin.ComboBoxSecond.Text);
                String enddate = this.GetEndDate(dateColumn,
                   0,
                   end.ComboBoxHour.Text, end.ComboBoxMinute.Text, end.ComboBoxSecond.Text);
                // The bean becomes a date-range condition holding both timestamps.
                bean.value = new DateBean(begindate, enddate);
                bean.type = ParamTypes.TYPE_DATE;
                return bean;
            }
            else
            {
                return null;
            }
        }

        private String GetBeginDate(String key, int dayOffset, String hour, String minute, string second)
        {
            String today;
            // SelectedDate.Value throws InvalidOperationException when no date is picked; called
            // from DoQueryItem, that ends in its catch block.
            DateTime getdate = control.GetDataTimeBegin(key).PickerDateTime.SelectedDate.Value;
            getdate = getdate.AddDays(dayOffset);
            // DateTime.ToString uses the current culture's format, and that text is passed to
            // TimeUtil together with the time parts.
            today = getdate.ToString();
            return TimeUtil.createQueryTimeStamp(today, hour, minute, second);
        }

        private String GetEndDate(String key, int dayOffset, String hour, String minute, string second)
        {
            String today;
            // Same as GetBeginDate, but reads the end picker of the column.
            DateTime getdate = control.GetDataTimeEnd(key).PickerDateTime.SelectedDate.Value;
            getdate = getdate.AddDays(dayOffset);
            today = getdate.ToString();
            return TimeUtil.createQueryTimeStamp(today, hour, minute, second);
        }

        private void Statistics()
        {
            // Panels without a statistics block skip the dao call.
            if (control.GetStatisticsTextBlock() == null)
            {
                return;
            }
            // Runs on the UI thread after each refresh, with the same maps and keyword as the page
            // query.
            string value = dao.GetStatisticsData(maps, keyword);
            // A result that Util.IsNull rejects clears the text.
            if (Util.IsNull(value))
            {
                control.GetStatisticsTextBlock().Text = "";
            }
            else
            {
                // 设置统计结果
                control.GetStatisticsTextBlock().Text = value;
            }
        }

        /// <summary>
        /// Method:CurrentCount
        /// Description:计算数据库中的数量
        /// </summary>
        private void CurrentCount()
        {
            try
            {
                // Shows dataCount as it is at call time; from DoRefresh that is the worker's fresh
                // count.
                control.GetCurrentCountTextBlock().Text = dataCount + "";
            }
            catch (Exception)
            {
                control.GetCurrentCountTextBlock().Text = "0";
            }
        }

        /// <summary>
        /// 设置页的信息
        /// </summary>
        private void SetPageInfo()
        {
            try
            {
                control.GetCurrentPageTextBox().Text = currentPage + "";
                // With no page loaded, the total page count shows 0.
                control.GetTotalPageTextBox().Text = (page != null ? page.pageCount : 0) + "";
            }
            catch (Exception)
            {
                control.GetCurrentPageTextBox().Text = "0";
                control.GetTotalPageTextBox().Text = "0";
            }
        }

        /// <summary>
        /// Method:SetGroup
        /// Description:分组查询,必须为总的数据
        /// </summary>
        public void SetGroup(String group, String having = null)
        {
            // Both page and count are reset so they are recomputed under the new grouping; maps
            // and keyword are kept.
            currentPage = 1;
            dataCount = 0;
            this.group = group;
            this.having = having;
            Refresh();
        }


        public String CheckAndGetTxtBoxValue(System.Windows.UIElement ui)
        {
            // Returns "" when ui is null, of an unhandled type, blank per Util.IsNull, or throws
            // while being read. Otherwise it returns the TextBox text, PanelDataTime.GetDateTime,
            // or PanelCombox.GetValue.
            string text = "";
            if (ui == null)
            {
                return text;
            }
            try
            {
                if (ui is System.Windows.Controls.TextBox)
                {
                    System.Windows.Controls.TextBox box_ = ui as System.Windows.Controls.TextBox;
                    if (Util.IsNull(box_.Text))
                    {
                        return text;
                    }
                    text = box_.Text;
                }
                else if (ui is PanelDataTime)
                {
                    PanelDataTime data_ = ui as PanelDataTime;
                    if (Util.IsNull(data_.GetDateTime()))
                    {
                        return text;
                    }
                    text = data_.GetDateTime();
                }
                else if (ui is PanelCombox)
                {
                    PanelCombox data_ = ui as PanelCombox;
                    if (Util.IsNull(data_.GetValue()))
                    {
                        return text;
                    }
                    text = data_.GetValue();
                }
                else
                {
                    return text;
                }
            }
            catch (Exception ex)
            {
                Logger.LogError("CheckAndGetColumnValue", "【ServerView】： Catch an exception : " + ex.Message);
                text = "";
            }
            return text;
        }

        /// <summary>
        /// add maps items
        /// </summary>
        private void AddMapsItem(string columnName)
        {
            String value = "";
            // Text-box and link columns read the element named "TxtBox" plus the column name, so
            // column "name" uses "TxtBoxname"; the cast to TextBox turns any other element type
            // into null, which yields "".
            if (fields[columnName].ColumnType == ColumnType.TYPE_TEXT_BOX || fields[columnName].ColumnType == ColumnType.TYPE_LINK)
            {
                value = this.CheckAndGetTxtBoxValue((control as UserControl).FindName("TxtBox" + columnName) as System.Windows.Controls.TextBox);
            }
            else if (fields[columnName].ColumnType == ColumnType.TYPE_LIST)
            {
                //1、查询combo box的信息
                PanelCombox pcTemp = (control as UserControl).FindName("Combox" + columnName) as PanelCombox;
                // List columns read the element named "Combox" plus the column name; a missing
                // combo box leaves the value empty.
                if (pcTemp != null)
                {
                    value = pcTemp.GetValue();
                }
            }
            // Empty input adds no condition; maps.Add throws if the column already has one.
            if (!value.Equals(""))
            {
                maps.Add(columnName, new ParamBean(value));
            }
        }

        public bool IsNeedField(string key)
        {
            // The id column is never a condition, and only text-box, link and list columns
            // qualify; the key must exist in fields, or the indexer throws KeyNotFoundException.
            if (key == "id")
            {
                return false;
            }
            if (fields[key].ColumnType != ColumnType.TYPE_TEXT_BOX && fields[key].ColumnType != ColumnType.TYPE_LINK
                 && fields[key].ColumnType != ColumnType.TYPE_LIST)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Method:QueryItem
        /// </summary>
        public void DoQueryItem()
        {
            // Permission code "A101" gates querying for this panel.
            if (!ActionManage.CheckPermission(control.GetPanelName(), "A101"))
            {
                DialogTools.ShowNoPermissionDialog();
                return;
            }
            // The running worker still reads the conditions, so they are left alone until it ends.
            if (isActionNow)
            {
                DialogTools.ShowPromptDialog(CalraNor.Common.Utils.LanguagesHelper.GetString("TableQueryingAndWait", "正在查询， 请稍后再试！"));
                return;
            }
            try
            {
                control.SetMessage(LanguagesHelper.GetString("TableQuerying", "正在查询。。。"), MessageLevel.LEVEL_NORMAL);
                currentPage = 1;
                // A fresh dictionary drops all earlier conditions; date ranges are added first,
                // then text, link and list inputs.
                maps = new Dictionary<string, ParamBean>();

                //实现search类型的
                LoadDateCondition();

                //实现combox list的条件
                foreach (string key in fields.Keys)
                {
                    if (!IsNeedField(key))
                    {
                        continue;
                    }
                    AddMapsItem(key);


                }
                keyword = control.GetKeyword();
                // Resetting the count makes the worker recount under the new conditions.
                dataCount = 0;
                Refresh();
                // This is set right after the worker is queued, not when it finishes, and
                // DoRefresh later overwrites it with its own message.
                control.SetMessage(LanguagesHelper.GetString("TableQuerySuccess", "查询成功"), MessageLevel.LEVEL_NORMAL);
            }
            catch (Exception ex)
            {
                // Input errors such as an unpicked date end here; Refresh is not called, and the
                // partly filled maps stays in place.
                control.SetMessage(LanguagesHelper.GetString("TableQueryError", "查询方法出现错误！"), MessageLevel.LEVEL_ERROR);
                Logger.LogError("QueryItem", "【ServerView】： Catch an exception : " + ex.Message);
            }
        }

        /// <summary>
        /// 删除数据
        /// </summary>
        public void DoDeleteItem(object sender)
        {
            try
            {
                // Permission code "A104" gates deletion.
                if (!ActionManage.CheckPermission(control.GetPanelName(), "A104"))
                {   //添加删除操作权限
                    DialogTools.ShowNoPermissionDialog();
                    return;
                }

                control.SetMessage(LanguagesHelper.GetString("TableDeleting", "正在删除。。。"), MessageLevel.LEVEL_NORMAL);

                // The row comes from the clicked element or the grid selection; if there is
                // neither, drv is null and the next line throws into the catch below.
                DataRowView drv = GetDataRowView(sender, control as PanelControl);
                string id = drv.Row[dao.GetIdColumn()].ToString();
                // Greater than zero means deleted, zero means nothing was deleted, and negative
                // means a database error, as the branches below show.
                int deletedCount = dao.DeleteDataInfoById(id);
                dataCount = 0;
                // The refresh is queued before the result message, and the worker's DoRefresh
                // message replaces it once the query finishes.
                Refresh();
                if (deletedCount > 0)
                {
                    control.SetMessage(LanguagesHelper.GetString("TableDeleteSuccess", "删除成功"), MessageLevel.LEVEL_NORMAL);
                    Logger.LogDebug("DeleteItem", "【ServerView】： Successfully deleted item with id 【" + id + "】");
                }
                else if (deletedCount == 0)
                {
                    control.SetMessage(LanguagesHelper.GetString("TableDeleteError", "删除失败"), MessageLevel.LEVEL_ERROR);
                }
                else
                {
                    control.SetMessage(LanguagesHelper.GetString("TableOperationDatabaseError", "执行数据库操作发生错误"), MessageLevel.LEVEL_ERROR);
                    Logger.LogDebug("DeleteItem", "【ServerView】： Failed to delete item with id 【" + id + "】");
                }
            }
            catch (Exception ex)
            {
                control.SetMessage(LanguagesHelper.GetString("TableDeleteMethodError", "删除方法发生错误"), MessageLevel.LEVEL_ERROR);
                Logger.LogError("DeleteNewItem", "【ServerView】： Catch an exception : " + ex.Message);
            }
        }

        /// <summary>
        /// 实现修改功能
        /// </summary>
        public void DoUpdateByIdItem(object sender)
        {
            if (!ActionManage.CheckPermission(control.GetPanelName(), "A105"))
            {
                DialogTools.ShowNoPermissionDialog();
                return;
            }
            // With no row found, the method returns without any message.
            DataRowView drv = GetDataRowView(sender, control as PanelControl);
            if (drv == null)
            {   //没有选择数据时的操作
                return;
            }

            MainControl main = RenbeviaParams.Instance.AppMainWindow;
            if (main == null)
            {
                return;
            }

            // The edit panel is keyed by the "id" column of the row and starts with that row's
            // values.
            PanelControlEdit panel = new PanelControlEdit(this, drv["id"].ToString());
            panel.InitValue(drv);
            WindowManage.Instance.AddControl(panel.GetName(), panel, true);
            // The panel is registered with WindowManage under its name, and then the main window
            // loads it by that name and header.
            main.LoadNewPanelControl(panel.GetName(), panel.GetHeader(), true, false, false);
        }

        /// <summary>
        ///清空数据操作
        /// </summary>
        public void DoClearItems()
        {
            // Permission code "A103" gates clearing.
            if (!ActionManage.CheckPermission(control.GetPanelName(), "A103"))
            {   //添加操作权限
                DialogTools.ShowNoPermissionDialog();
                return;
            }

            control.SetMessage(LanguagesHelper.GetString("TableCleaning", "正在清理。。。"), MessageLevel.LEVEL_NORMAL);
            // Only OK truncates; Cancel leaves the table and the view unchanged.
            DialogResult result = DialogTools.ShowConfirmDialog(LanguagesHelper.GetString("TableDeletePrompt", "提示:此操作将删除所有数据,确定清空?"), DialogTypes.OK_CACEL);
            if (result == DialogResult.OK)
            {
                try
                {
                    bool flag = dao.TruncationData();
                    if (flag)
                    {
                        // The view refreshes only when TruncationData reports success.
                        dataCount = 0;
                        Refresh();
                        control.SetMessage(LanguagesHelper.GetString("TableCleanSuccess", "清空数据成功！"), MessageLevel.LEVEL_NORMAL);
                    }
                    else
                    {
                        control.SetMessage(LanguagesHelper.GetString("TableOperationDatabaseError", "执行数据库操作发生错误"), MessageLevel.LEVEL_ERROR);
                    }
                }
                catch (Exception ex)
                {
                    control.SetMessage(LanguagesHelper.GetString("TableCleanError", "清空数据时发生错误。。。！"), MessageLevel.LEVEL_ERROR);
                    Logger.LogError(null, "Catch an exception : " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Method:ExportData
        /// </summary>
        public void DoExport()
        {
            if (!ActionManage.CheckPermission(control.GetPanelName(), "A107"))
            {   //添加操作权限
                DialogTools.ShowNoPermissionDialog();
                return;
            }

            control.SetMessage(LanguagesHelper.GetString("TableExporting", "正在导出。。。"), MessageLevel.LEVEL_NORMAL);
            // maps is non-null after DoQueryItem, so the prompt warns that only the filtered rows
            // are exported; after RefreshAll it is null and no prompt appears.
            if (maps != null)
            {
                DialogTools.ShowPromptDialog(CalraNor.Common.Utils.LanguagesHelper.GetString("TableExportPrompt", "此操作将会导出指定数据，如需导出全部数据，请点击刷新后重试"));
            }

            try
            {
                // This is a fresh count, not the cached dataCount.
                int totalCount = dao.GetCountByCondition(maps, keyword, null, null);
                // For example, 200001 matches stop the export, while exactly 200000 proceeds.
                if (totalCount > 200000)
                {
                    DialogTools.ShowPromptDialog(CalraNor.Common.Utils.LanguagesHelper.GetString("TableExportMaxPrompt", "一次最多导出20万数据！"));
                    return;
                }
                // Same call as GetPrintData: page size 0, page 1, the cached dataCount, and the
                // current conditions.
                List<Dictionary<string, object>> mapList = dao.GetDataByPage(0, 1, dataCount, maps, keyword, null).pageData;
                PanelControl panel = control as PanelControl;
                SaveFileDialog dialog = new SaveFileDialog();
                ExportExcel export = new ExportExcel();
                // The file name is the panel header, then "Data", then today's date in yyyy-MM-dd
                // form; ExportExcel reports success as a bool.
                bool result = export.ExcelExport(dialog, mapList, control.GetHeader() + "Data" + DateTime.Now.ToString("yyyy-MM-dd"), panel.table, this.fields);
                if (!result)
                {
                    control.SetMessage(LanguagesHelper.GetString("TableExportError", "导出失败。。。！"), MessageLevel.LEVEL_ERROR);
                    return;
                }
                control.SetMessage(LanguagesHelper.GetString("TableExportSuccess", "导出成功。。。！"), MessageLevel.LEVEL_NORMAL);
            }
            catch (Exception ex)
            {
                control.SetMessage(LanguagesHelper.GetString("TableExportingError", "导出数据时发生错误。。。！"), MessageLevel.LEVEL_ERROR);
                Logger.LogError("ExportData", "Catch an exception:" + ex.Message);
            }
        }

        /// <summary>
        /// Method:ImportData
        /// Description:导入excel数据
        /// </summary>
        public void DoImport()
        {
            // Permission code "A106" gates importing.
            if (!ActionManage.CheckPermission(control.GetPanelName(), "A106"))
            {   //添加操作权限
                DialogTools.ShowNoPermissionDialog();
                return;
            }
            try
            {
                control.SetMessage(LanguagesHelper.GetString("TableImporting", "正在导入。。。"), MessageLevel.LEVEL_NORMAL);
                OpenFileDialog dialog_ = new OpenFileDialog();
                ImportExcel excel = ImportExcel.Instance;
                // The table is emptied only once a file is chosen, read and checked, right before
                // its rows go in; a failed truncation stops the import. If the user declines the
                // confirmation, the import appends to the existing data.
                bool truncate = false;
                if (isImportTrunction)
                {
                    DialogResult result = DialogTools.ShowConfirmDialog(CalraNor.Common.Utils.LanguagesHelper.GetString("TableImportPrompt", "是否清空数据！为了您的数据安全，建议先导出备份"), DialogTypes.OK_CACEL);
                    truncate = result == DialogResult.OK;
                }
                PanelControl panel = control as PanelControl;
                // The importer gets the truncate choice and the dao, and returns the text to show.
                string resultMsg = excel.ExcelImport(dialog_, panel.table, this.fields, dao, truncate);
                // Filters are cleared so the imported data shows unfiltered from page 1.
                this.RefreshAll();
                control.SetMessage(resultMsg, MessageLevel.LEVEL_NORMAL);
                // A non-empty result is also shown in a prompt dialog.
                if (!Util.IsNull(resultMsg))
                {
                    DialogTools.ShowPromptDialog(resultMsg);
                }

            }
            catch (Exception ex)
            {
                control.SetMessage(LanguagesHelper.GetString("TableImportingError", "导出数据时发生错误。。。！"), MessageLevel.LEVEL_ERROR);
                DialogTools.ShowPromptDialog(LanguagesHelper.GetString("TableImportingError", "导出数据时发生错误。。。！"));
                Logger.LogError("importData", "Catch an exception:" + ex.Message);
            }
        }


        private List<Dictionary<string, object>> GetPrintData()
        {
            List<Dictionary<string, object>> mapList;
            // OK prints only the rows of the current page, none when no page is loaded; Cancel
            // fetches every row that matches the current filters.
            DialogResult result = DialogTools.ShowConfirmDialog(LanguagesHelper.GetString("TableExportOnlyCurrent", "仅导出当前页数据？"), DialogTypes.OK_CACEL);
            if (result == DialogResult.OK)
            {
                // With OK, the current page is printed; if none is loaded, the list is null.
                mapList = page == null ? null : page.pageData;
            }
            else
            {
                mapList = dao.GetDataByPage(0, 1, dataCount, maps, keyword, null).pageData;
            }
            return mapList;
        }

        private DefaultDocumentRenderer GetDefaultRender()
        {
            // The title is today's date in yyyy-MM-dd form, a space, the panel header and a fixed
            // suffix.
            return new DefaultDocumentRenderer(DateTime.Now.ToString("yyyy-MM-dd") + " " + control.GetHeader() + "数据", this.fields);
        }

        public void DoPrintPreview(DefaultDocumentRenderer render = null)
        {
            if (isPrinting)
            {
                DialogTools.ShowPromptDialog(LanguagesHelper.GetString("TableOtherPrint", "其他打印操作正在进行！"));
            }
            isPrinting = true;
            // The row-choice question comes before anything else; a renderer passed by the caller
            // replaces the default one.
            List<Dictionary<string, object>> mapList = GetPrintData();
            if (render == null)
            {
                render = GetDefaultRender();
            }
            // The viewer opens in an 800 by 800 custom dialog, and isPrinting is cleared once that
            // call returns.
            PanelPrintViewer controlPrint = new PanelPrintViewer(mapList, render);
            DialogTools.ShowCustomDialog(controlPrint, 800, 800);
            isPrinting = false;
        }

        public void DoPrinter(DefaultDocumentRenderer render = null)
        {
            if (isPrinting)
            {
                DialogTools.ShowPromptDialog(LanguagesHelper.GetString("TableOtherPrint", "其他打印操作正在进行！"));
            }
            isPrinting = true;
            List<Dictionary<string, object>> mapList = GetPrintData();
            // Rows are fetched before the print dialog opens, and printing happens only when the
            // user confirms the dialog.
            PrintDialog pdlg = new PrintDialog();
            if (pdlg.ShowDialog() == true)
            {
                if (render == null)
                {
                    render = GetDefaultRender();
                }
                // The document is built here, but printing is queued at ApplicationIdle priority
                // and runs once the dispatcher is idle; isPrinting is cleared before that queued
                // job runs.
                FlowDocument doc = PrintHelper.LoadDocumentAndRender(mapList, render);
                (control as UserControl).Dispatcher.BeginInvoke(new DoPrintMethod(DoPrintDocument), DispatcherPriority.ApplicationIdle, pdlg, ((IDocumentPaginatorSource)doc).DocumentPaginator);

            }
            isPrinting = false;

        }

        public void DoPrint(DefaultDocumentRenderer render = null)
        {
            if (isPrinting)
            {
                DialogTools.ShowPromptDialog(LanguagesHelper.GetString("TableOtherPrint", "其他打印操作正在进行！"));
            }
            isPrinting = true;
            List<Dictionary<string, object>> mapList = GetPrintData();
            // This dialog is never shown, so the job uses the settings of a new PrintDialog.
            PrintDialog pdlg = new PrintDialog();
            if (render == null)
            {
                render = GetDefaultRender();
            }
            FlowDocument doc = PrintHelper.LoadDocumentAndRender(mapList, render);
            (control as UserControl).Dispatcher.BeginInvoke(new DoPrintMethod(DoPrintDocument), DispatcherPriority.ApplicationIdle, pdlg, ((IDocumentPaginatorSource)doc).DocumentPaginator);
            isPrinting = false;
        }

        /// <summary>
        /// Lets BeginInvoke pass the dialog and the paginator to DoPrintDocument.
        /// </summary>
        private delegate void DoPrintMethod(PrintDialog pdlg, DocumentPaginator paginator);

        private void DoPrintDocument(PrintDialog pdlg, DocumentPaginator paginator)
        {
            // The print job description is the panel header followed by "Data".
            pdlg.PrintDocument(paginator, control.GetHeader() + "Data");
        }


        /// <summary>
        /// Method: SetImportTrunction
        /// 设置中importData是否清空数据
        /// </summary>
        /// <param name="isImportTrunction"></param>
        public void SetImportTrunction(bool isImportTrunction)
        {
            // Takes effect at the next DoImport.
            this.isImportTrunction = isImportTrunction;
        }
        #region 页操作
        /// <summary>
        /// 第一页
        /// </summary>
        public void DoFirstPage()
        {
            // Before the first refresh or after an empty result there is no page, and nothing
            // happens.
            if (page == null)
            {
                return;
            }
            // When the page holds no rows, the method does not refresh; page moves keep dataCount,
            // so only the page query reruns.
            if (page.rowCount != 0)
            {
                currentPage = 1;
                Refresh();
            }
        }

        /// <summary>
        /// 上一页
        /// </summary>
        public void DoLastPage()
        {
            // Steps back one page, and stops at page 1 with a message.
            if (currentPage > 1)
            {
                currentPage--;
                Refresh();
            }
            else
            {
                control.SetMessage(LanguagesHelper.GetString("TableAlreadyFirstPage", "已经是第一页了"), MessageLevel.LEVEL_NORMAL);
            }
        }

        /// <summary>
        /// 下一页
        /// </summary>
        public void DoNextPage()
        {
            if (page == null)
            {
                return;
            }
            // For example, with pageCount 4 and currentPage 4 the message is shown and no query
            // runs.
            if (currentPage < page.pageCount)
            {
                currentPage++;
                Refresh();
            }
            else
            {
                control.SetMessage(LanguagesHelper.GetString("TableAlreadyEndPage", "已经是最后一页了"), MessageLevel.LEVEL_NORMAL);
            }
        }

        /// <summary>
        /// 最后一页
        /// </summary>
        public void DoFinalPage()
        {
            if (page == null)
            {
                return;
            }
            if (page.rowCount != 0)
            {
                // Jumps straight to the last page number reported by the page result.
                currentPage = page.pageCount;
                Refresh();
            }
        }
        #endregion


        /// <summary>
        /// Finds the row a command acts on, either from the clicked element or from the grid
        /// selection of con.
        /// </summary>
        public DataRowView GetDataRowView(object sender, PanelControl con)
        {
            // With no sender, as with toolbar commands, the grid's selected item is used.
            if (sender == null)
            {
                return (DataRowView)con.GetDataGrid().GetSelectedItem();
            }
            else
            {
                DataRowView drv;
                if (sender is System.Windows.Controls.Button)
                {
                    // Buttons and images inside a row template carry that row's DataRowView as
                    // their DataContext.
                    drv = (sender as Button).DataContext as DataRowView;
                }
                else if (sender is System.Windows.Controls.Image)
                {
                    drv = (sender as Image).DataContext as DataRowView;
                }
                else
                {
                    drv = (sender as FrameworkElement).DataContext as DataRowView;
                }
                // When the DataContext is not a row, the grid selection is used; the result is
                // null when nothing is selected either.
                if (drv == null && control != null)
                {
                    drv = (DataRowView)con.GetDataGrid().GetSelectedItem();
                }
                return drv;
            }
        }
    }

}
