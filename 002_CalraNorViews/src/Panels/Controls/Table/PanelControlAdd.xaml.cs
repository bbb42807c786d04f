/*
 * A panel for entering one new record. The constructor builds input controls from the data
 * manager's field map and forms the panel name and title from the owning table control. On OK,
 * DoAddNewItem checks the "A102" permission, collects every non-empty needed field into maps and
 * calls the dao insert only if none was empty. It then shows the resulting message, and the table
 * is refreshed. Cancel closes the task bar item whose name matches GetName.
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
    /// 信息添加控件
    /// </summary>
    public partial class PanelControlAdd : UserControl
    {
        /// <summary>
        /// 面板名字
        /// </summary>
        string name = "Add";
        /// <summary>
        /// 标题
        /// </summary>
        string header = LanguagesHelper.GetString("TableAddHeader", "添加-");
        /// <summary>
        /// 数据控制者
        /// </summary>
        readonly TableDataManager manage = null;
        /// <summary>
        /// 添加信息的参数集合
        /// </summary>
        readonly Dictionary<string, ParamBean> maps = null;
        /// <summary>
        /// 项目管理
        /// </summary>
        readonly ItemViewManager itemManager = null;
        /// <summary>
        /// 添加信息构造方法
        /// </summary>
        /// <param name="manage"></param>
        public PanelControlAdd(TableDataManager manage)
        {
            InitializeComponent();
            this.manage = manage;
			// The panel name becomes "Add" plus the table's panel name, for example "AddUser" for
			// a panel named "User". BtnNo_Click closes the task bar item by this name.
			name += manage.GetControl().GetPanelName();
            header += manage.GetControl().GetHeader();
            maps = new Dictionary<string, ParamBean>();
            // The input controls go into ItemLists, built from the data manager's field map. The
            // Edit panel passes false here.
            itemManager = new ItemViewManager(ItemLists, manage.GetFields(), true);
        }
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

        #region functions
        /// <summary>
        /// 添加信息项
        /// </summary>
        /// <param name="key"></param>
        /// <param name="box"></param>
        /// <returns></returns>
        private bool DoAddItem(string key, UIElement box)
        {
            // Only an empty string counts as missing. DoAddNewItem clears maps before its loop,
            // and the keys come from one dictionary, so maps.Add never sees a duplicate key.
            string value = manage.CheckAndGetTxtBoxValue(box);
            if (!value.Equals(""))
            {
                maps.Add(key, new ParamBean(value));
                return true;
            }
            return false;
        }

        /// <summary>
        /// 添加信息
        /// </summary>
        /// <returns>提示信息，无权限时为null</returns>
        public string DoAddNewItem(Dictionary<string, UIElement> items)
        {
            // Without the "A102" permission a dialog is shown and null is returned, so BtnOk_Click
            // puts null into the notice text.
            if (!ActionManage.CheckPermission(manage.GetControl().GetPanelName(), "A102")) {
                DialogTools.ShowNoPermissionDialog();
                return null;
            }
            try
            {
                // tag turns false when any needed field is empty. The loop still runs to the end,
                // but nothing is inserted.
                bool tag = true;
                // build param
                maps.Clear();
                foreach (string key in manage.GetFields().Keys)
                {
                    if (!manage.IsNeedField(key))
                    {
                        // 过滤不需要的字段内容 id/link_id...
                        continue;
                    }
                    // A needed field with no input control is skipped and does not count as empty.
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
                // insert data
                if (tag)
                {
                    manage.ResetDataCount();
                    // A positive result means success, zero means nothing was added, and a
                    // negative value means a database error. ResetDataCount runs before the insert
                    // whatever the outcome.
                    int state = manage.GetDao().AddNewDataInfo(maps);
                    if (state > 0)
                    {
                        return LanguagesHelper.GetString("TableAddSuccess", "添加成功");
                    }
                    else if (state == 0)
                    {
                        return LanguagesHelper.GetString("TableAddError", "添加失败!");
                    }
                    else
                    {
                        return LanguagesHelper.GetString("TableOperationDatabaseError", "执行数据库操作发生错误!");
                    }
                }
                return LanguagesHelper.GetString("TableFieldCantBeNull", "字段全部不能为空!");
            }
            catch (Exception e)
            {
                // An exception is logged, and control falls through to the general error message
                // below.
                CalraNor.Common.Log.Logger.LogError("AddNewItem", "【ServerView】： Catch an exception : " + e.Message);
            }

            return LanguagesHelper.GetString("TableAddMethodError", "添加方法发生错误！");
        }

        /// <summary>
        /// 检查并获取确定的值
        /// </summary>
        /// <param name="selectedItem"></param>
        /// <returns></returns>
        public string CheckAndGetItemValue(DataRowView selectedItem, string colunmName)
        {
            // "NONE" is returned for a null row view or row, and also when reading the column
            // throws, for example for a column name the row lacks.
            string res = "NONE";
            if (selectedItem == null || selectedItem.Row == null)
            {
                return res;
            }
            else
            {
                DataRow rows = selectedItem.Row;
                try
                {
                    res = rows[colunmName].ToString();
                }
                catch (Exception e)
                {
                    CalraNor.Common.Log.Logger.LogError("CheckAndGetColumnValue", "【ServerView】： Catch an exception : " + e.Message);
                    res = "NONE";
                }
            }
            return res;
        }

        /// <summary>
        /// 确定按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            if (manage != null)
            {
                // The table is refreshed after every attempt, including a refused permission or a
                // failed insert.
                TbNotice.Text = DoAddNewItem(itemManager.GetItems());
                manage.Refresh();
            }
        }

        /// <summary>
        /// 取消添加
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
