/*
 * Builds a message list panel with a read-status column: Init defines title, type, status and time
 * columns plus two button columns, and binds them with DaoMessageUser.Instance to a new
 * PanelControl. It then registers Open_Click on that panel's data grid for the BtnOpen column.
 * GetStatusList supplies the status options, and Instance holds one shared object made on first
 * access.
 */
using CalraNor.Views.Common.Beans;
using CalraNor.Views.Common.Constants;
using CalraNor.Views.Panels.ControlTool;
using CalraNor.Views.Panels.Controls.Table;
using CalraNor.Views.Panels.Controls.Table.Bean;
using CalraNor.Views.Panels.Controls.Table.Item;
using CalraNor.Views.Tables.Dao;
using CalraNor.Views.Tables.Table.Base;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using CalraNor.Common.Utils;
using System.Data;

namespace CalraNor.Views.Tables.Table
{
    public class TableMessageUser : BaseTable, ITable
    {
        public const string PANEL_NAME = "MessageUser";
        private PanelControl control;

        //显示列表
        private Dictionary<string, TableParams> fields;

        /// <summary>
        /// Stays null until Instance is first read.
        /// </summary>
        private static TableMessageUser instance;

        public static TableMessageUser Instance
        {
            get
            {
                // Created on first access; later reads return the same object, whose grid already
                // has its BtnOpen handler registered.
                if (instance == null)
                {
                    instance = new TableMessageUser();
                }
                return instance;
            }
        }

        public TableMessageUser()
        {
            this.Init();
        }

        /// <summary>
        /// Options for mes_status. Add throws on a duplicate key, so the read and unread constants
        /// must differ from each other and from the empty key.
        /// </summary>
        private Dictionary<string, ComboxItemBean> GetStatusList()
        {
            Dictionary<string, ComboxItemBean> select = new Dictionary<string, ComboxItemBean>();
            select.Add("", new ComboxItemBean("", LanguagesHelper.GetString("TypeAll", "全部")));
            select.Add(TypeConstants.CONST_VALUE_MESSAGE_STATUS_NOREAD, new ComboxItemBean(TypeConstants.CONST_VALUE_MESSAGE_STATUS_NOREAD, LanguagesHelper.GetString("TypeNoRead", "未读")));
            select.Add(TypeConstants.CONST_VALUE_MESSAGE_STATUS_READ, new ComboxItemBean(TypeConstants.CONST_VALUE_MESSAGE_STATUS_READ, LanguagesHelper.GetString("TypeRead", "已读")));
            return select;
        }

        public override void Init()
        {
            fields = new Dictionary<string, TableParams>();
            fields.Add("id", new TableParams("id", "ID", false, true, false, false, true, 1, ColumnType.TYPE_TEXT_BOX));
            // Every data column here passes true for the fifth flag, and mes_title also passes
            // true for the third and fourth. Only id uses that fifth flag in the other tables.
            fields.Add("mes_title", new TableParams("mes_title", LanguagesHelper.GetString("TableMessageUserMesTitle", "消息名"), true, true, true, true, true, 2, ColumnType.TYPE_TEXT_BOX));
            // type_name, mes_status and create_time pass false for the third and fourth flags,
            // unlike mes_title.
            fields.Add("type_name", new TableParams("type_name", LanguagesHelper.GetString("TableMessageUserMesType", "类型"), true, true, false, false, true,  1, ColumnType.TYPE_TEXT_BOX));
            fields.Add("mes_status", new TableParams("mes_status", LanguagesHelper.GetString("TableMessageUserMesStatus", "状态"), true, true, false, false, true, 1, ColumnType.TYPE_LIST, GetStatusList()));
            fields.Add("create_time", new TableParams("create_time", LanguagesHelper.GetString("TableMessageUserMesCreateTime", "创建时间"), true, true, false, false, true, 1, ColumnType.TYPE_TIME));
            // The two button columns use the ordinary TableParams form with TYPE_BUTTON instead of
            // the Actions overload, so each is its own column keyed BtnOpen and delete.
            fields.Add("BtnOpen", new TableParams("BtnOpen", LanguagesHelper.GetString("TableMessageUserDetails", "详情"), true, true, false, false, false, 1, ColumnType.TYPE_BUTTON));
            fields.Add("delete", new TableParams("delete", LanguagesHelper.GetString("TableMessageUserDelete", "删除"), true, true, false, false, false, 1, ColumnType.TYPE_BUTTON));
            control = new PanelControl();
            control.Init(LanguagesHelper.GetString("TableMessageUserTitle", "信息管理"), this, DaoMessageUser.Instance, fields, 25, PanelToolTop.QUERY_REFRESH, PanelToolButtom.NONE, false, false);
            // The registration key must match the BtnOpen field key above. The call follows
            // control.Init because it targets the grid of the control just built, so each later
            // Init call registers the handler again on the new grid.
            control.GetDataGrid().ResiterButtonClickEvent("BtnOpen", Open_Click);
        }

        private void Open_Click(object sender, RoutedEventArgs e)
        {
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
