/*
 * Builds the message management panel: Init defines the columns and passes them with
 * DaoMessage.Instance to a new PanelControl, which GetUserControl returns. One shared object is
 * exposed through Instance, created on first access, and its constructor runs Init.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using CalraNor.Common.Utils;
using CalraNor.Views.Common.Beans;
using CalraNor.Views.Panels.ControlTool;
using CalraNor.Views.Panels.Controls.Table;
using CalraNor.Views.Panels.Controls.Table.Bean;
using CalraNor.Views.Panels.Controls.Table.Item;
using CalraNor.Views.Tables.Dao;
using CalraNor.Views.Tables.Table.Base;

namespace CalraNor.Views.Tables.Table
{
    /// <summary>
    /// Declared without an access modifier, so it is internal to its assembly, unlike TableLink.
    /// </summary>
    class TableMessage : BaseTable, ITable
    {
        public const string PANEL_NAME = "Message";
        private PanelControl control;

        //显示列表
        private Dictionary<string, TableParams> fields;

        /// <summary>
        /// Stays null until Instance is first read.
        /// </summary>
        private static TableMessage instance;

        public static TableMessage Instance
        {
            get
            {
                // Created on first access; later reads return the same object and panel.
                if (instance == null)
                {
                    instance = new TableMessage();
                }
                return instance;
            }
        }

        public TableMessage()
        {
            this.Init();
        }

        public override void Init()
        {
            // No option lists here: every column is a text box, a time column or the actions
            // column, so no TYPE_LIST helper is needed.
            fields = new Dictionary<string, TableParams>();
            fields.Add("id", new TableParams("id", "ID", false, true, false, false, true, 1, ColumnType.TYPE_TEXT_BOX));
            fields.Add("mes_number", new TableParams("mes_number", LanguagesHelper.GetString("TableMessageMesNo", "编号"), true, true, true, true, false, 1, ColumnType.TYPE_TEXT_BOX));
            fields.Add("mes_title", new TableParams("mes_title", LanguagesHelper.GetString("TableMessageMesTitle", "标题"), true, true, true, true, false, 2, ColumnType.TYPE_TEXT_BOX));
            // mes_type, mes_url, creator and create_time pass false for the second, third and
            // fourth flags, where mes_number and mes_title pass true, so PanelControl gets
            // different settings for them on those flags.
            fields.Add("mes_type", new TableParams("mes_type", LanguagesHelper.GetString("TableMessageMesType", "类型"), true, false, false, false, false, 1, ColumnType.TYPE_TEXT_BOX));
            fields.Add("mes_url", new TableParams("mes_url", LanguagesHelper.GetString("TableMessageMesUrl", "链接"), true, false, false, false, false, 1, ColumnType.TYPE_TEXT_BOX));
            fields.Add("creator", new TableParams("creator", LanguagesHelper.GetString("TableMessageMesCreator", "创建人"), true, false, false, false, false, 1, ColumnType.TYPE_TEXT_BOX));
            // create_time is the only TYPE_TIME column in this table.
            fields.Add("create_time", new TableParams("create_time", LanguagesHelper.GetString("TableMessageMesCreateTime", "创建时间"), true, false, false, false, false, 1, ColumnType.TYPE_TIME));
            fields.Add("Actions", new TableParams("Actions", LanguagesHelper.GetString("TableMessageOpera", "操作"), GetUpdateAndDeleteButton(), true, 1, ColumnType.TYPE_ACTIONS));
            control = new PanelControl();
            // Passes PanelToolTop.QUERY_REFRESH where TableLink passes QUERY_ADD_REFRESH; the data
            // source is DaoMessage.Instance and the other arguments match.
            control.Init(LanguagesHelper.GetString("TableMessageTitle", "信息管理"), this, DaoMessage.Instance, fields, 25, PanelToolTop.QUERY_REFRESH, PanelToolButtom.NONE, false, false);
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
