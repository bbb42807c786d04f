/*
 * Builds the link list panel: Init fills an ordered map of column definitions, then hands it with
 * DaoLink.Instance to a new PanelControl, which GetUserControl returns. The columns are id, IP,
 * port, key, three drop-down columns and an actions column. Three private helpers build the option
 * maps for the drop-down columns, and each map starts with an all-option. One shared object is
 * reached through Instance, and the constructor runs Init, so the panel exists as soon as the
 * object does.
 */
using System.Collections.Generic;
using CalraNor.Views.Common.Beans;
using CalraNor.Views.Common.Constants;
using CalraNor.Views.Panels.ControlTool;
using CalraNor.Views.Panels.Controls.Table;
using CalraNor.Views.Panels.Controls.Table.Bean;
using CalraNor.Views.Panels.Controls.Table.Item;
using CalraNor.Views.Tables.Dao;
using CalraNor.Views.Tables.Table.Base;
using System.Windows.Controls;
using CalraNor.Common.Utils;

namespace CalraNor.Views.Tables.Table
{
    /// <summary>
    /// 连接列表
    /// </summary>
    public class TableLink : BaseTable, ITable
    {
        public const string PANEL_NAME = "LinkList";
        private PanelControl control;

        //显示列表
        private Dictionary<string, TableParams> fields;

        /// <summary>
        /// Backing field for Instance; stays null until Instance is first read.
        /// </summary>
        private static TableLink instance;

        public static TableLink Instance
        {
            get
            {
                // Created on first access; later reads return the same object, whose panel was
                // built once by its constructor.
                if (instance == null)
                {
                    instance = new TableLink();
                }
                return instance;
            }
        }

        /// <summary>
        /// Runs Init so fields and control are ready before GetUserControl is used. The constructor
        /// is public, so calling it directly builds a second panel apart from Instance.
        /// </summary>
        public TableLink()
        {
            this.Init();
        }

        /// <summary>
        /// Keys are the values to filter on, and each value pairs its key with a localized label.
        /// Dictionary.Add throws on a repeated key, so the two TypeConstants values must differ
        /// from each other and from the empty key.
        /// </summary>
        private Dictionary<string, ComboxItemBean> GetLinkTypeList()
        {
            Dictionary<string, ComboxItemBean> select = new Dictionary<string, ComboxItemBean>();
            // The empty-string entry is added first and carries the TypeAll label.
            select.Add("", new ComboxItemBean("", LanguagesHelper.GetString("TypeAll", "全部")));
            select.Add(TypeConstants.CONST_VALUE_LINK_TYPE_CLIENT, new ComboxItemBean(TypeConstants.CONST_VALUE_LINK_TYPE_CLIENT, LanguagesHelper.GetString("TypeClient", "客户端")));
            select.Add(TypeConstants.CONST_VALUE_LINK_TYPE_SERVER, new ComboxItemBean(TypeConstants.CONST_VALUE_LINK_TYPE_SERVER, LanguagesHelper.GetString("TypeServer", "服务端")));
            return select;
        }

        private Dictionary<string, ComboxItemBean> GetConnTypeList()
        {
            Dictionary<string, ComboxItemBean> select = new Dictionary<string, ComboxItemBean>();
            select.Add("", new ComboxItemBean("", LanguagesHelper.GetString("TypeAll", "全部")));
            select.Add(TypeConstants.CONST_VALUE_CONN_ALWAYS_NO, new ComboxItemBean(TypeConstants.CONST_VALUE_CONN_ALWAYS_NO, LanguagesHelper.GetString("TypeConnManual", "手动连接")));
            select.Add(TypeConstants.CONST_VALUE_CONN_ALWAYS_YES, new ComboxItemBean(TypeConstants.CONST_VALUE_CONN_ALWAYS_YES, LanguagesHelper.GetString("TypeConnAuto", "自动连接")));
            return select;
        }

        private Dictionary<string, ComboxItemBean> GetValidTypeList()
        {
            Dictionary<string, ComboxItemBean> select = new Dictionary<string, ComboxItemBean>();
            select.Add("", new ComboxItemBean("", LanguagesHelper.GetString("TypeAll", "全部")));
            select.Add(TypeConstants.CONST_VALUE_STATUS_VALID, new ComboxItemBean(TypeConstants.CONST_VALUE_STATUS_VALID, LanguagesHelper.GetString("TypeValid", "有效")));
            select.Add(TypeConstants.CONST_VALUE_STATUS_INVALID, new ComboxItemBean(TypeConstants.CONST_VALUE_STATUS_INVALID, LanguagesHelper.GetString("TypeInValid", "无效")));
            return select;
        }

        public override void Init()
        {
            // Each run makes a fresh map and a fresh PanelControl, so calling Init again replaces
            // what GetUserControl returns. The map is fully filled before control.Init receives
            // it.
            fields = new Dictionary<string, TableParams>();
            // The id column passes a different flag pattern from the data columns below, and its
            // header is the literal ID rather than a localized string.
            fields.Add("id", new TableParams("id", "ID", false, true, false, false, true, 1, ColumnType.TYPE_TEXT_BOX));
            fields.Add("link_ip", new TableParams("link_ip", LanguagesHelper.GetString("TableLinkIp", "IP"), true, true, true, true, false, 2, ColumnType.TYPE_TEXT_BOX));
            fields.Add("link_port", new TableParams("link_port", LanguagesHelper.GetString("TableLinkPort", "端口"), true, true, true, true, false, 1, ColumnType.TYPE_TEXT_BOX));
            fields.Add("link_key", new TableParams("link_key", LanguagesHelper.GetString("TableLinkKey", "Key"), true, true, true, true, false, 1, ColumnType.TYPE_TEXT_BOX));
            // TYPE_LIST columns take one more argument: the option map from the matching helper,
            // which supplies the choices for is_server, conn_always and is_valid.
            fields.Add("is_server", new TableParams("is_server", LanguagesHelper.GetString("TableLinkIsServer", "是否服务端"), true, true, true, true, false, 1, ColumnType.TYPE_LIST, GetLinkTypeList()));
            fields.Add("conn_always", new TableParams("conn_always", LanguagesHelper.GetString("TableLinkConnAlways", "是否重连"), true, true, true, true, false, 1, ColumnType.TYPE_LIST, GetConnTypeList()));
            fields.Add("is_valid", new TableParams("is_valid", LanguagesHelper.GetString("TableLinkValid", "是否有效"), true, true, true, true, false, 1, ColumnType.TYPE_LIST, GetValidTypeList()));
            fields.Add("description", new TableParams("description", LanguagesHelper.GetString("TableLinkDesc", "备注"), true, true, true, true, false, 1, ColumnType.TYPE_TEXT_BOX));
            // The Actions column uses a different TableParams overload, which takes the buttons
            // supplied by the base class's GetUpdateAndDeleteButton.
            fields.Add("Actions", new TableParams("Actions", LanguagesHelper.GetString("TableLinkOpera", "操作"), GetUpdateAndDeleteButton(), true, 1, ColumnType.TYPE_ACTIONS));
            control = new PanelControl();
            // Binds the title, this table, the link data source and the column map into the panel,
            // with QUERY_ADD_REFRESH for the top toolbar and NONE for the bottom one.
            control.Init(LanguagesHelper.GetString("TableLinkTitle", "连接列表"), this, DaoLink.Instance, fields, 25, PanelToolTop.QUERY_ADD_REFRESH, PanelToolButtom.NONE, false, false);
        }

        /// <summary>
        /// Returns the control created by the latest Init call.
        /// </summary>
        public override UserControl GetUserControl()
        {
            return control;
        }

        public override string GetPanelName()
        {
            return PANEL_NAME;
        }

        public override void DoRefresh()
        {
        }
    }
}
