/*
 * A panel for changing one existing record. The constructor stores the data manager and the record
 * id and builds non-add input controls from the field map. InitValue fills those controls from a
 * selected row and may replace the id with the row's own key. On OK, DoUpdateItem collects every
 * non-empty needed field, marking the dao's date columns as dates, and calls UpdateDataById only
 * if none was empty. The table is then refreshed. Cancel closes the task bar item by name.
 */
using CalraNor.Common.Utils;
using CalraNor.Views.Common;
using CalraNor.Views.Common.Beans;
using CalraNor.Views.Common.Types;
using CalraNor.Views.Dialog.Type;
using CalraNor.Views.Items;
using CalraNor.Views.Panels.Controls.Table.Bean;
using CalraNor.Views.Panels.Controls.Table.Manager;
using CalraNor.Views.Panels.Tools;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using Util = CalraNor.Common.Utils.Util;

namespace CalraNor.Views.Panels.Controls.Table
{
    /// <summary>
    /// 信息修改控件
    /// </summary>
    public partial class PanelControlEdit : UserControl
    {
        /// <summary>
        /// 面板名字
        /// </summary>
        string name = "Edit";
        /// <summary>
        /// 标题
        /// </summary>
        string header = LanguagesHelper.GetString("TableEditHeader", "修改-");

        /// <summary>
        /// 数据控制者
        /// </summary>
        readonly TableDataManager manage = null;
        /// <summary>
        /// 记录Id
        /// </summary>
        string id;

        /// <summary>
        /// 项目管理
        /// </summary>
        readonly ItemViewManager itemManager = null;
        /// <summary>
        /// 修改信息的参数集合
        /// </summary>
        readonly Dictionary<string, ParamBean> maps = null;

        /// <summary>
        /// 修改信息构造方法
        /// </summary>
        /// <param name="manage"></param>
        /// <param name="id"></param>
        public PanelControlEdit(TableDataManager manage, string id)
        {
            InitializeComponent();
            this.manage = manage;
            this.id = id;
			// The panel name becomes "Edit" plus the table's panel name, for example "EditUser".
			// BtnNo_Click closes the task bar item by this name.
			name += manage.GetControl().GetPanelName();
            header += manage.GetControl().GetHeader();
            maps = new Dictionary<string, ParamBean>();
            // Unlike the Add panel, the controls here are built with false.
            itemManager = new ItemViewManager(ItemLists, manage.GetFields(), false);
        }

        #region functions

        /// <summary>
        /// 重载名字方法
        /// </summary>
        /// <returns></returns>
        public string GetName()
        {
            return name;
        }

        /// <summary>
        /// 重载标题方法
        /// </summary>
        /// <returns></returns>
        public string GetHeader()
        {
            return header;
        }

        /// <summary>
        /// 初始化控件
        /// </summary>
        /// <param name="row"></param>
        public void InitValue(DataRowView row)
        {
            // The record key is read from an "id" column first, then from "ID". If the fields have
            // neither, id keeps the one given to the constructor.
            if (manage.GetFields().ContainsKey("id"))
            {
                id = row["id"].ToString();
            }
            else if (manage.GetFields().ContainsKey("ID"))
            {
                id = row["ID"].ToString();
            }
            // Every control key must also be a key in the field map and a column of the row.
            // Otherwise the indexer throws.
            foreach (string key in itemManager.GetItems().Keys)
            {
                UIElement element = itemManager.GetItems()[key];
                TableParams param = manage.GetFields()[key];
                if (param.EditColumnReadOnly)
                {
                    // A disabled control keeps the value filled in below, and DoUpdateItem still
                    // reads it like any other control.
                    element.IsEnabled = false;
                }
                // Text box and link columns are expected to be TextBoxes, and list columns
                // PanelCombox controls. Other column types are not filled.
                if (param.ColumnType == ColumnType.TYPE_TEXT_BOX || param.ColumnType == ColumnType.TYPE_LINK)
                {
                    TextBox box = element as TextBox;
                    box.Text = row[key].ToString();
                }
                else if (param.ColumnType == ColumnType.TYPE_LIST)
                {
                    PanelCombox combox = element as PanelCombox;
                    combox.SetText(row[key].ToString());
                }
            }
        }

        /// <summary>
        /// 添加信息项
        /// </summary>
        /// <param name="key"></param>
        /// <param name="box"></param>
        /// <returns></returns>
        private bool DoAddItem(string key, UIElement box)
        {
            string value = manage.CheckAndGetTxtBoxValue(box);
            if (!value.Equals(""))
            {
                // Keys listed by the dao's GetDateColumn are sent as TYPE_DATE, and all others as
                // plain values. If that list is null, every value is plain; with the list
                // {"add_time"}, only "add_time" is marked as a date.
                if (manage.GetDao().GetDateColumn() == null || Array.IndexOf(manage.GetDao().GetDateColumn(), key) == -1)
                {
                    maps.Add(key, new ParamBean(value));
                }
                else
                {
                    maps.Add(key, new ParamBean(value, ParamTypes.TYPE_DATE));
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// 修改项目内容
        /// </summary>
        /// <param name="id">项目id</param>
        /// <returns></returns>
        public string DoUpdateItem(Dictionary<string, UIElement> items, string id)
        {
            // An empty id stops the update before any control is read.
            if (Util.IsNull(id))
            {
                return LanguagesHelper.GetString("TableEditIdPrompt", "id为空，未能成功修改");
            }
            // As in the Add panel, one empty needed field blocks the update, though the loop still
            // visits every field.
            bool tag = true;
            // build param
            maps.Clear();
            foreach (string key in manage.GetFields().Keys)
            {
                if (!manage.IsNeedField(key))
                {
                    // 过滤不需要的字段内容 id/link_id...（主键不需要处理...）
                    continue;
                }
                if (!items.ContainsKey(key))
                {
                    continue;
                }
                bool flag = DoAddItem(key, items[key]);
                if (!flag)
                {
                    tag = flag;
                }
            }
            // update data
            if (tag)
            {
                // A positive result means success, zero means no row changed, and a negative value
                // means a database error. Only the first two outcomes are written to the debug
                // log.
                int state = manage.GetDao().UpdateDataById(maps, id);
                if (state > 0)
                {
                    CalraNor.Common.Log.Logger.LogDebug("UpdateNewItem", "【ServerView】： " + LanguagesHelper.GetString("TableEditSuccess", "修改成功"));
                    return LanguagesHelper.GetString("TableEditSuccess", "修改成功");
                }
                else if (state == 0)
                {
                    CalraNor.Common.Log.Logger.LogDebug("UpdateNewItem", "【ServerView】： " + LanguagesHelper.GetString("TableEditError", "修改失败"));
                    return LanguagesHelper.GetString("TableEditError", "修改失败");
                }
                else
                {
                    return LanguagesHelper.GetString("TableOperationDatabaseError", "执行数据库操作发生错误!");
                }
            }
            return LanguagesHelper.GetString("TableFieldCantBeNull", "字段全部不能为空!");
        }

        /// <summary>
        /// 确定修改按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            if (manage != null)
            {
                // Uses the id from the constructor, or the one InitValue read from the row.
                TbNotice.Text = DoUpdateItem(itemManager.GetItems(), id);
                // The table is refreshed whatever message came back.
                manage.Refresh();
            }
        }

        /// <summary>
        /// 取消修改
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnNo_Click(object sender, RoutedEventArgs e)
        {
            // If there is no main window, nothing is closed.
            MainControl tbp = RenbeviaParams.Instance.AppMainWindow;
            if (tbp == null)
            {
                return;
            }
            tbp.TaskBar.CloseItemByName(GetName());
        }

        
        #endregion
    }
}
