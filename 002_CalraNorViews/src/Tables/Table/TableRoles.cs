/*
 * Shows the role table and lets a user choose which menus, back-end functions and messages each
 * role may use. Init builds the column definitions, adds three image buttons to the operations
 * column, passes everything to a PanelControl and binds each button to an open handler. An open
 * handler checks a permission code, reads the role id from the clicked row, fetches a tree of
 * checked items from the server and shows it in a TreeDialog whose commit button is bound to a
 * matching save handler. The open handler stores the role id and the dialog in fields, and the
 * save handler reads both, so a save handler only works after its open handler has run.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using CalraNor.Common.Http;
using CalraNor.Common.Log;
using CalraNor.Common.Utils;
using CalraNor.Views.Common;
using CalraNor.Views.Common.Beans;
using CalraNor.Views.Common.Http;
using CalraNor.Views.Common.Types;
using CalraNor.Views.Dialog;
using CalraNor.Views.Dialog.Type;
using CalraNor.Views.Items;
using CalraNor.Views.Panels.ControlTool;
using CalraNor.Views.Panels.Controls.Table;
using CalraNor.Views.Panels.Controls.Table.Bean;
using CalraNor.Views.Panels.Controls.Table.Item;
using CalraNor.Views.Tables.Dao;
using CalraNor.Views.Tables.Table.Base;

namespace CalraNor.Views.Tables.Table
{
    /// <summary>
    ///  用户角色面板
    /// </summary>
    class TableRoles : BaseTable, ITable
    {
        #region 变量参数_Variable_Params
        /// <summary>
        /// 面板名
        /// </summary>
        public const String PANEL_NAME = "Roles";
        /// <summary>
        /// 表格控件
        /// </summary>
        private PanelControl control;
        /// <summary>
        ///  设置表格参数
        /// </summary>
        private Dictionary<String, TableParams> fields;
        /// <summary>
        /// 当前角色的ID
        /// </summary>
        private String currentRoleId;
        /// <summary>
        ///角色菜单
        /// </summary>
        TreeDialog menus;
        /// <summary>
        /// 角色权限
        /// </summary>
        TreeDialog actions;
        /// <summary>
        /// 角色消息
        /// </summary>
        TreeDialog messages;
        /// <summary>
        ///  单例
        /// </summary>
        private static TableRoles instance = null;
        /// <summary>
        ///  单例
        /// </summary>
        public static TableRoles Instance
        {
            // The instance is created on first access and then reused, so Init runs once for it
            // through the constructor.
            get
            {
                if (instance == null)
                {
                    instance = new TableRoles();
                }
                return instance;
            }
        }
        #endregion

        #region 面板初始化_Panel_Initialization
        /// <summary>
        ///  默认构造方法
        /// </summary>
        public TableRoles()
        {
            // Init runs in the constructor, so fields and control are set before GetUserControl
            // can be called.
            Init();
        }

        /// <summary>
        ///   初始化方法
        /// </summary>
        public override void Init()
        {
            // The column map is rebuilt on every call, so calling Init again replaces the control
            // and its button registrations with new ones.
            fields = new Dictionary<string, TableParams>();
            fields.Add("id", new TableParams("id", "ID", false, true, false, false, true, 1, ColumnType.TYPE_TEXT_BOX));
            fields.Add("role_name", new TableParams("role_name", LanguagesHelper.GetString("TableRoleName", "角色名称"), true, true, true, true, false, 2, ColumnType.TYPE_TEXT_BOX));
            fields.Add("role_memo", new TableParams("role_memo", LanguagesHelper.GetString("TableRoleDesc", "角色描述"), true, true, true, true, false, 2, ColumnType.TYPE_TEXT_BOX));
            fields.Add("create_time", new TableParams("create_time", LanguagesHelper.GetString("TableRoleCreateTime", "创建时间"), false, true, false, false, true, 1, ColumnType.TYPE_TIME));
            // The shared update and delete buttons come first and the three role buttons are added
            // after them. Their keys are the same strings passed to ResiterImageClickEvent below,
            // so renaming one means renaming the other.
            Dictionary<string, ActionBean> actions = GetUpdateAndDeleteButton();
            actions.Add("BtnOpenSetMenu", new ActionBean("script.png", LanguagesHelper.GetString("TableRoleSetMenu", "设置菜单")));
            actions.Add("BtnOpenSetAction", new ActionBean("key.png", LanguagesHelper.GetString("TableRoleSetAction", "设置功能")));
            actions.Add("BtnOpenSetMessage", new ActionBean("comments.png", LanguagesHelper.GetString("TableRoleSetMessage", "消息权限")));
            // The operations column is added last and carries the whole button map built above.
            fields.Add("Actions", new TableParams("Actions", LanguagesHelper.GetString("TableRoleOpera", "操作"), actions, true, 1, ColumnType.TYPE_ACTIONS));
            control = new PanelControl();
            // The control gets this panel, DaoRole.Instance and the column map. The handlers below
            // reach the grid and the row data through this control.
            control.Init(LanguagesHelper.GetString("TableRoleTitle", "角色信息"), this, DaoRole.Instance, fields, 25, PanelToolTop.QUERY_ADD_REFRESH, PanelToolButtom.NONE, false, false);
            // The buttons are registered after control.Init because the data grid is taken from
            // the control built there.
            control.GetDataGrid().ResiterImageClickEvent("BtnOpenSetMenu", OpenSetMenu_Click);
            control.GetDataGrid().ResiterImageClickEvent("BtnOpenSetAction", OpenSetAction_Click);
            control.GetDataGrid().ResiterImageClickEvent("BtnOpenSetMessage", OpenSetMessage_Click);
        }

        /// <summary>
        ///   获取面板
        /// </summary>
        /// <returns></returns>
        public override UserControl GetUserControl()
        {
            // Returns the PanelControl built in Init.
            return control;
        }

        /// <summary>
        ///   获取面板名
        /// </summary>
        /// <returns></returns>
        public override string GetPanelName()
        {
            return PANEL_NAME;
        }

        /// <summary>
        /// 执行刷新数据
        /// </summary>
        public override void DoRefresh()
        {

        }
        #endregion

        #region 按钮的点击事件_Button_Click_Event
        /// <summary>
        ///  打开设置菜单的方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OpenSetMenu_Click(object sender, RoutedEventArgs e)
        {
            // The permission is checked before any row or server access. On denial only the dialog
            // is shown, and currentRoleId keeps its earlier value.
            if (!ActionManage.CheckPermission(PANEL_NAME, "A301"))
            {
                DialogTools.ShowNoPermissionDialog();
                return;
            }
            // After the permission check, a sender that is not an Image makes the method return
            // without any message.
            if (!(sender is Image))
            {
                return;
            }
            // The row is found through the control's data manager, and its id column is the "id"
            // field defined in Init.
            DataRowView row = control.dataManager.GetDataRowView(sender, control);
            String roleId = row.Row["id"].ToString();
            // SetMenu_Click sends this field, not the row, so the role saved is the one whose
            // dialog was opened last.
            currentRoleId = roleId;

            Dictionary<String, object> param = new Dictionary<String, object>();
            param.Add("roleId", roleId);
            // A null response and a response with successful set to false both end with the same
            // "no data" dialog, and no tree is shown.
            Dictionary<String, object> response = HttpClientHelper.PostResponse<Dictionary<String, object>>(HttpUrl.GET_MENU_ROLE_URL, param);
            if (response == null)
            {
                DialogTools.ShowConfirmDialog(LanguagesHelper.GetString("TableRoleCantGetData", "未获取到数据"), DialogTypes.OK_CACEL);
                return;
            }
            // The flag is turned into text and parsed, so it must read true or false in any letter
            // case, otherwise Boolean.Parse throws.
            Boolean success = Boolean.Parse(response["successful"].ToString());
            if (!success)
            {
                DialogTools.ShowConfirmDialog(LanguagesHelper.GetString("TableRoleCantGetData", "未获取到数据"), DialogTypes.OK_CACEL);
                return;
            }
            // Each tree node is a dictionary read through the keys passed to SetData: menu_id as
            // the node id, text as the label, children for sub-nodes and checked for the first
            // tick state.
            List<Dictionary<String, object>> menuList = JsonUtil.CovertDataByObejct<List<Dictionary<String, object>>>(response["menuList"]);
            // A new dialog is built for each open and kept in the field, so SetMenu_Click reads
            // the checks of the newest dialog. The handler goes on a fresh button, so each dialog
            // has one subscription.
            menus = new TreeDialog();
            menus.SetData("menu_id", "text", "children", "checked", menuList);
            menus.BtnCommit.Click += SetMenu_Click;
            DialogTools.ShowCustomDialog(menus, 400, 500);
        }

        /// <summary>
        ///  打开设置后台功能的方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OpenSetAction_Click(object sender, RoutedEventArgs e)
        {
            if (!ActionManage.CheckPermission(PANEL_NAME, "A302"))
            {
                DialogTools.ShowNoPermissionDialog();
                return;
            }
            // Unlike the menu handler, the row comes straight from the image's DataContext, with
            // no type check on the sender.
            DataRowView row = (sender as Image).DataContext as DataRowView;
            String roleId = row.Row["id"].ToString();
            // SetAction_Click reads this field later, in the same way as the menu flow.
            currentRoleId = roleId;

            Dictionary<String, object> param = new Dictionary<String, object>();
            param.Add("roleId", roleId);
            Dictionary<String, object> response = HttpClientHelper.PostResponse<Dictionary<String, object>>(HttpUrl.GET_ACTION_ROLE_URL, param);
            if (response == null)
            {
                DialogTools.ShowConfirmDialog(LanguagesHelper.GetString("TableRoleCantGetData", "未获取到数据"), DialogTypes.OK_CACEL);
                return;
            }
            Boolean success = Boolean.Parse(response["successful"].ToString());
            if (!success)
            {
                DialogTools.ShowConfirmDialog(LanguagesHelper.GetString("TableRoleCantGetData", "未获取到数据"), DialogTypes.OK_CACEL);
                return;
            }
            List<Dictionary<String, object>> actionList = JsonUtil.CovertDataByObejct<List<Dictionary<String, object>>>(response["actionList"]);
            actions = new TreeDialog();
            // Action nodes use "id" as the id key, where the menu tree uses "menu_id".
            actions.SetData("id", "text", "children", "checked", actionList);
            actions.BtnCommit.Click += SetAction_Click;
            DialogTools.ShowCustomDialog(actions, 400, 500);
        }

        /// <summary>
        ///  打开消息权限的方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OpenSetMessage_Click(object sender, RoutedEventArgs e)
        {
            if (!ActionManage.CheckPermission(PANEL_NAME, "A303"))
            {
                DialogTools.ShowNoPermissionDialog();
                return;
            }
            // Same row lookup as the action handler: the clicked image's DataContext gives the
            // role row.
            DataRowView row = (sender as Image).DataContext as DataRowView;
            String roleId = row.Row["id"].ToString();
            currentRoleId = roleId;

            Dictionary<String, object> param = new Dictionary<String, object>();
            param.Add("roleId", roleId);
            Dictionary<String, object> response = HttpClientHelper.PostResponse<Dictionary<String, object>>(HttpUrl.GET_MESSAGE_ROLE_URL, param);
            if (response == null)
            {
                DialogTools.ShowConfirmDialog(LanguagesHelper.GetString("TableRoleCantGetData", "未获取到数据"), DialogTypes.OK_CACEL);
                return;
            }
            Boolean success = Boolean.Parse(response["successful"].ToString());
            if (!success)
            {
                DialogTools.ShowConfirmDialog(LanguagesHelper.GetString("TableRoleCantGetData", "未获取到数据"), DialogTypes.OK_CACEL);
                return;
            }
            List<Dictionary<String, object>> messageList = JsonUtil.CovertDataByObejct<List<Dictionary<String, object>>>(response["messageList"]);
            messages = new TreeDialog();
            // Message nodes also use "id" as their id key. The ids checked here become
            // messageIdArray when saved.
            messages.SetData("id", "text", "children", "checked", messageList);
            messages.BtnCommit.Click += SetMessage_Click;
            DialogTools.ShowCustomDialog(messages, 400, 500);
        }

        /// <summary>
        ///  设置角色菜单权限
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SetMenu_Click(object sender, RoutedEventArgs e)
        {
            // The checked ids are read before the try block, from the dialog that
            // OpenSetMenu_Click stored.
            String[] checkIds = menus.GetAllCheckIds();
            try
            {
                Dictionary<String, object> param = new Dictionary<String, object>();
                // The request holds the role id stored when the dialog opened, all checked menu
                // ids, and the number of the user who is logged in.
                param.Add("currentRoleId", currentRoleId);
                param.Add("menuNameArray", checkIds);
                param.Add("userId", RenbeviaParams.Instance.User.GetLoginUserNumber());
                Dictionary<String, object> responseLocal = HttpClientHelper.PostResponse<Dictionary<String, object>>(HttpUrl.SET_MENU_ROLE_URL, param);
                // An early return here, or after an unsuccessful response, skips the close step
                // below, so the tree dialog stays open.
                if (responseLocal == null)
                {
                    DialogTools.ShowConfirmDialog(LanguagesHelper.GetString("", "未获取到数据"), DialogTypes.OK_CACEL);
                    return;
                }
                Boolean successLocal = Boolean.Parse(responseLocal["successful"].ToString());
                if (!successLocal)
                {
                    // On failure the server's own "message" text is shown in place of a local
                    // string.
                    DialogTools.ShowConfirmDialog(responseLocal["message"].ToString(), DialogTypes.OK_CACEL);
                    return;
                }
                control.SetMessage(LanguagesHelper.GetString("TableRoleSetMenuSuccess", "设置角色菜单权限成功！"), MessageLevel.LEVEL_NORMAL);
                
            }
            catch (Exception ex)
            {
                // Any exception in the try block, such as a missing response key or a flag that
                // cannot be parsed, shows an error line and is logged. Execution then goes on to
                // close the dialog.
                control.SetMessage(LanguagesHelper.GetString("TableRoleSetMenuFailure", "设置角色菜单权限发生异常！"), MessageLevel.LEVEL_ERROR);
                Logger.LogError("SetMenu", "An exception occurred when setting the role menu permissions" + ex.Message);
            }
            // This is reached after a success or a caught exception, and it closes the topmost
            // dialog through the main window's dialog stack.
            if (RenbeviaParams.Instance.AppMainWindow != null)
            {
                RenbeviaParams.Instance.AppMainWindow.CloseDialogByStack();
            }
        }

        /// <summary>
        ///  设置角色权限
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SetAction_Click(object sender, RoutedEventArgs e)
        {
            // The ids come from the dialog that OpenSetAction_Click stored, and they are sent as
            // actionCodeArray.
            String[] checkIds = actions.GetAllCheckIds();
            try
            {
                Dictionary<String, object> param = new Dictionary<String, object>();
                param.Add("currentRoleId", currentRoleId);
                param.Add("actionCodeArray", checkIds);
                param.Add("userId", RenbeviaParams.Instance.User.GetLoginUserNumber());
                Dictionary<String, object> responseLocal = HttpClientHelper.PostResponse<Dictionary<String, object>>(HttpUrl.SET_ACTION_ROLE_URL, param);
                // As in the menu save, a null or unsuccessful response returns before the close
                // step, so the dialog stays open.
                if (responseLocal == null)
                {
                    DialogTools.ShowConfirmDialog(LanguagesHelper.GetString("", "未获取到数据"), DialogTypes.OK_CACEL);
                    return;
                }
                Boolean successLocal = Boolean.Parse(responseLocal["successful"].ToString());
                if (!successLocal)
                {
                    DialogTools.ShowConfirmDialog(responseLocal["message"].ToString(), DialogTypes.OK_CACEL);
                    return;
                }
                control.SetMessage(LanguagesHelper.GetString("TableRoleSetActionSuccess", "设置角色功能权限成功！"), MessageLevel.LEVEL_NORMAL);
            }
            catch (Exception ex)
            {
                control.SetMessage(LanguagesHelper.GetString("TableRoleSetActionFailure", "设置角色功能权限发生异常！"), MessageLevel.LEVEL_ERROR);
                Logger.LogError("SetAction", "An exception occurs when setting role function permissions" + ex.Message);
            }
            // The dialog is closed only after a success or a caught exception.
            if (RenbeviaParams.Instance.AppMainWindow != null)
            {
                RenbeviaParams.Instance.AppMainWindow.CloseDialogByStack();
            }
        }

        /// <summary>
        ///  设置角色消息权限
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SetMessage_Click(object sender, RoutedEventArgs e)
        {
            // The ids come from the dialog that OpenSetMessage_Click stored, and they are sent as
            // messageIdArray.
            String[] checkIds = messages.GetAllCheckIds();
            try
            {
                Dictionary<String, object> param = new Dictionary<String, object>();
                param.Add("currentRoleId", currentRoleId);
                param.Add("messageIdArray", checkIds);
                param.Add("userId", RenbeviaParams.Instance.User.GetLoginUserNumber());
                Dictionary<String, object> responseLocal = HttpClientHelper.PostResponse<Dictionary<String, object>>(HttpUrl.SET_MESSAGE_ROLE_URL, param);
                // A null or unsuccessful response leaves the message dialog open, because the
                // method returns before the close step.
                if (responseLocal == null)
                {
                    DialogTools.ShowConfirmDialog(LanguagesHelper.GetString("", "未获取到数据"), DialogTypes.OK_CACEL);
                    return;
                }
                Boolean successLocal = Boolean.Parse(responseLocal["successful"].ToString());
                if (!successLocal)
                {
                    DialogTools.ShowConfirmDialog(responseLocal["message"].ToString(), DialogTypes.OK_CACEL);
                    return;
                }
                control.SetMessage(LanguagesHelper.GetString("TableRoleSetMessageSuccess", "设置角色消息权限成功！"), MessageLevel.LEVEL_NORMAL);

            }
            catch (Exception ex)
            {
                control.SetMessage(LanguagesHelper.GetString("TableRoleSetMessageFailure", "设置角色消息权限发生异常！"), MessageLevel.LEVEL_ERROR);
                Logger.LogError("SetMessage", "An exception occurred when setting role message permissions" + ex.Message);
            }
            // The same close step as the other save handlers: it runs after a success or a caught
            // exception.
            if (RenbeviaParams.Instance.AppMainWindow != null)
            {
                RenbeviaParams.Instance.AppMainWindow.CloseDialogByStack();
            }
        }
        #endregion
    }
}
