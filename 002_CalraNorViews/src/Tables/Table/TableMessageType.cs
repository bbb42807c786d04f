/*
 * Builds the panel for message types: Init defines an id column, type name, parent id, an is_edit
 * drop-down and an actions column. It binds them with DaoMessageType.Instance to a new
 * PanelControl, which GetUserControl returns. GetEditList supplies the drop-down's options, and
 * Instance holds one shared object created on first access.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using CalraNor.Common.Utils;
using CalraNor.Views.Common.Beans;
using CalraNor.Views.Common.Constants;
using CalraNor.Views.Panels.ControlTool;
using CalraNor.Views.Panels.Controls.Table;
using CalraNor.Views.Panels.Controls.Table.Bean;
using CalraNor.Views.Panels.Controls.Table.Item;
using CalraNor.Views.Tables.Dao;
using CalraNor.Views.Tables.Table.Base;

namespace CalraNor.Views.Tables.Table
{
    class TableMessageType : BaseTable, ITable
    {
        public const string PANEL_NAME = "MessageType";
        private PanelControl control;

        //显示列表
        private Dictionary<string, TableParams> fields;

        /// <summary>
        /// Stays null until Instance is first read.
        /// </summary>
        private static TableMessageType instance;

        public static TableMessageType Instance
        {
            get
            {
                // Created on first access; later reads return the same object, so Init runs once
                // through this path.
                if (instance == null)
                {
                    instance = new TableMessageType();
                }
                return instance;
            }
        }

        public TableMessageType()
        {
            // Builds fields and control at construction so GetUserControl has something to return.
            this.Init();
        }

        /// <summary>
        /// Options for the is_edit column. Add throws on a duplicate key, so the two TypeConstants
        /// values must differ from each other and from the empty key.
        /// </summary>
        private Dictionary<string, ComboxItemBean> GetEditList()
        {
            Dictionary<string, ComboxItemBean> select = new Dictionary<string, ComboxItemBean>();
            // The empty-string entry comes first and carries the TypeAll label.
            select.Add("", new ComboxItemBean("", LanguagesHelper.GetString("TypeAll", "全部")));
            select.Add(TypeConstants.CONST_VALUE_IS_EDIT_NO, new ComboxItemBean(TypeConstants.CONST_VALUE_IS_EDIT_NO, LanguagesHelper.GetString("TypeNoEdit", "不可编辑")));
            select.Add(TypeConstants.CONST_VALUE_IS_EDIT_YES, new ComboxItemBean(TypeConstants.CONST_VALUE_IS_EDIT_YES, LanguagesHelper.GetString("TypeEdit", "可编辑")));
            return select;
        }

        public override void Init()
        {
            fields = new Dictionary<string, TableParams>();
            fields.Add("id", new TableParams("id", "ID", false, true, false, false, true, 1, ColumnType.TYPE_TEXT_BOX));
            fields.Add("type_name", new TableParams("type_name", LanguagesHelper.GetString("TableMessageTypeName", "类型名"), true, true, true, true, false, 1, ColumnType.TYPE_TEXT_BOX));
            // parent_id is a plain text box holding an id value and passes 2 in the slot where the
            // other data columns pass 1.
            fields.Add("parent_id", new TableParams("parent_id", LanguagesHelper.GetString("TableMessageTypeParent", "父级ID"), true, true, true, true, false, 2, ColumnType.TYPE_TEXT_BOX));
            // The only TYPE_LIST column here; its extra argument is the map from GetEditList.
            fields.Add("is_edit", new TableParams("is_edit", LanguagesHelper.GetString("TableMessageTypeEdit", "是否编辑"), true, true, true, true, false, 1, ColumnType.TYPE_LIST, GetEditList()));
            fields.Add("Actions", new TableParams("Actions", LanguagesHelper.GetString("TableMessageTypeOpera", "操作"), GetUpdateAndDeleteButton(), true, 1, ColumnType.TYPE_ACTIONS));
            control = new PanelControl();
            // Uses the same top toolbar value as TableLink, QUERY_ADD_REFRESH, with
            // DaoMessageType.Instance as the data source.
            control.Init(LanguagesHelper.GetString("TableMessageTypeTitle", "信息管理"), this, DaoMessageType.Instance, fields, 25, PanelToolTop.QUERY_ADD_REFRESH, PanelToolButtom.NONE, false, false);
        }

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
