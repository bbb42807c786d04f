/*
 * Builds the employee table panel: Init describes each column, adds a set-role action to the row
 * buttons, and hands everything to a PanelControl backed by DaoUser. Clicking the set-role button
 * in a row checks permission, posts the row id to the role endpoint, and opens a SetRoleDialog
 * preloaded with the returned roles. The dialog is stored in the roles field, which the confirm
 * handler and UserSetRole read later, so the dialog must be opened before a role update can run.
 * The outcome of the update is shown as a panel message.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using CalraNor.Views.Common;
using CalraNor.Views.Common.Beans;
using CalraNor.Views.Common.Constants;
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
using CalraNor.Common.Http;
using CalraNor.Common.Log;
using CalraNor.Common.Utils;

namespace CalraNor.Views.Tables.Table {
    /// <summary>
    /// 员工信息表
    /// </summary>
    class TableUsers : BaseTable, ITable {

        public const string PANEL_NAME = "Users";

        /// <summary>
        /// 布局工具
        /// </summary>
        private PanelControl control;

        /// <summary>
        /// 设置字段
        /// </summary>
        private Dictionary<string, TableParams> fields;
        
        /// <summary>
        /// 设置角色
        /// </summary>
        private SetRoleDialog roles;

        /// <summary>
        /// 实例
        /// </summary>
        private static TableUsers instance;

        /// <summary>
        /// Creates the table on first access and returns that same object on every later read; the
        /// public constructor can still make more instances.
        /// </summary>
        public static TableUsers Instance {
            get {
                if (instance == null) {
                    instance = new TableUsers();
                }
                return instance;
            }
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public TableUsers() {
            // Each new instance runs Init, which rebuilds the field map and the panel control.
            this.Init();
        }
                
        private Dictionary<string, ComboxItemBean> GetSexList() {
            Dictionary<string, ComboxItemBean> st_items = new Dictionary<string, ComboxItemBean>();
            // The empty key stands for the "all" choice, which is listed ahead of the real values.
            st_items.Add("", new ComboxItemBean("", LanguagesHelper.GetString("TypeAll", "全部")));
            st_items.Add(TypeConstants.CONST_VALUE_SEX_MAN, new ComboxItemBean(TypeConstants.CONST_VALUE_SEX_MAN, LanguagesHelper.GetString("TypeMan", "男")));
            st_items.Add(TypeConstants.CONST_VALUE_SEX_WOMAN, new ComboxItemBean(TypeConstants.CONST_VALUE_SEX_WOMAN, LanguagesHelper.GetString("TypeWoman", "女")));

            return st_items;
        }

        private Dictionary<string, ComboxItemBean> GetStatusList()
        {
            Dictionary<string, ComboxItemBean> st_items = new Dictionary<string, ComboxItemBean>();
            // As with the sex list, the empty key gives an "all" entry alongside the valid and
            // invalid status values.
            st_items.Add("", new ComboxItemBean("", LanguagesHelper.GetString("TypeAll", "全部")));
            st_items.Add(TypeConstants.CONST_VALUE_USER_STATUS_VALID, new ComboxItemBean(TypeConstants.CONST_VALUE_USER_STATUS_VALID, LanguagesHelper.GetString("TypeValid", "有效")));
            st_items.Add(TypeConstants.CONST_VALUE_USER_STATUS_INVALID, new ComboxItemBean(TypeConstants.CONST_VALUE_USER_STATUS_INVALID, LanguagesHelper.GetString("TypeInValid", "无效")));

            return st_items;
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public override void Init() {
            this.fields = new Dictionary<string, TableParams>();
            // Every key added here must be unique, because Dictionary.Add throws when a key
            // repeats.
            this.fields.Add("id", new TableParams("id", "ID", false, true, false, false, true, 1, ColumnType.TYPE_TEXT_BOX));
            this.fields.Add("user_id", new TableParams("user_id", LanguagesHelper.GetString("TableUserNo", "工号"), true, true, true, true, false, 1, ColumnType.TYPE_LINK));
            this.fields.Add("user_name", new TableParams("user_name", LanguagesHelper.GetString("TableUserName", "姓名"), true, true, true, true, false, 1, ColumnType.TYPE_TEXT_BOX));
            this.fields.Add("user_phone", new TableParams("user_phone", LanguagesHelper.GetString("TableUserPhone", "电话"), true, true, true, true, false, 1, ColumnType.TYPE_TEXT_BOX));
            // The sex and status columns show drop-down lists built by the helpers above.
            this.fields.Add("user_sex", new TableParams("user_sex", LanguagesHelper.GetString("TableUserSex", "性别"), false, true, true, true, false, 1, ColumnType.TYPE_LIST, this.GetSexList()));
            this.fields.Add("user_position", new TableParams("user_position", LanguagesHelper.GetString("TableUserPost", "职位"), false, true, true, true, false, 1, ColumnType.TYPE_TEXT_BOX));
            this.fields.Add("user_status", new TableParams("user_status", LanguagesHelper.GetString("TableUserStatus", "状态"), true, true, true, true, false, 1, ColumnType.TYPE_LIST,this.GetStatusList()));
            
            this.fields.Add("last_login_time", new TableParams("last_login_time", LanguagesHelper.GetString("TableUserLoginTime", "最后登录时间"), false, true, false, false, false, 2, ColumnType.TYPE_TIME));
            this.fields.Add("create_time", new TableParams("create_time", LanguagesHelper.GetString("TableUserCreateTime", "创建时间"), false, true, false, false, false, 2, ColumnType.TYPE_TIME));

            // The set-role action is added to the base update and delete buttons; its key must
            // match the key registered on the grid below.
            Dictionary<string, ActionBean> st_action_list = base.GetUpdateAndDeleteButton();
            st_action_list.Add("BtnOpenSetRole", new ActionBean("user_suit.png", LanguagesHelper.GetString("TableUserSetRole", "设置角色"))); //角色跳转
            
            this.fields.Add("Actions", new TableParams("Actions", LanguagesHelper.GetString("TableUserOpera", "操作"), st_action_list, true, 1, ColumnType.TYPE_ACTIONS));

            control = new PanelControl();
            // The table, the DaoUser singleton and the field map are passed in here, so the panel
            // reads and writes user rows through that DAO.
            control.Init(LanguagesHelper.GetString("TableUserTitle", "员工信息"), this, DaoUser.Instance, fields, 25, PanelToolTop.QUERY_ADD_REFRESH, PanelToolButtom.NONE, false, false);
            // Links image clicks on the BtnOpenSetRole action to OpenSetRole_Click.
            control.GetDataGrid().ResiterImageClickEvent("BtnOpenSetRole", OpenSetRole_Click);
        }

        public override System.Windows.Controls.UserControl GetUserControl() {
            return control;
        }

        public override string GetPanelName() {
            return PANEL_NAME;
        }

        public override void DoRefresh() {

        }

        /// <summary>
        /// 显示设置角色
        /// </summary>
        private void OpenSetRole_Click(object sender, RoutedEventArgs e) {
            
            // Without permission A401 on this panel, a dialog is shown and the method returns
            // before any request is sent.
            if (!ActionManage.CheckPermission(PANEL_NAME, "A401")) {
                DialogTools.ShowNoPermissionDialog();
                return;
            }

            // The clicked row is found from the sender, and its "id" column becomes the request
            // parameter.
            DataRowView st_row = this.control.dataManager.GetDataRowView(sender,this.control);
            string id = st_row.Row["id"].ToString();

            //首先从服务端获取用户信息以及，登录账户对应下的可以设置的角色权限
            Dictionary<string, object> send_params = new Dictionary<string, object> {
                { "id", id }
            };

            // A null response shows an error dialog. Otherwise "successful" must hold text that
            // bool.Parse accepts, and when it is false, the dialog shows the "message" entry.
            Dictionary<string, object> json = HttpClientHelper.PostResponse<Dictionary<string, object>>(HttpUrl.GET_ROLE_URL, send_params);

            if (json == null) {
                //返回为空，提示错误
                DialogTools.ShowConfirmDialog(LanguagesHelper.GetString("TableUserCantGetData", "未获取到数据"), DialogTypes.OK_CACEL);
                return;
            }

            bool successful = bool.Parse(json["successful"].ToString());

            if (!successful) {
                DialogTools.ShowConfirmDialog(json["message"].ToString(), DialogTypes.OK_CACEL);
                return;
            }

            //显示角色窗体
            List<Dictionary<string, object>> users = JsonUtil.CovertDataByObejct<List<Dictionary<string, object>>>(json["user"]);
            List<Dictionary<string, object>> roleMaps = JsonUtil.CovertDataByObejct<List<Dictionary<string, object>>>(json["roleList"]);

            List<ComboxItemBean> list = new List<ComboxItemBean>();

            // A null or empty role list leaves the dialog with no choices.
            if (roleMaps != null && roleMaps.Count > 0) {
                foreach (var roleMap in roleMaps) {
                    ComboxItemBean itemBean = new ComboxItemBean(roleMap["role_id"].ToString(), roleMap["role_name"].ToString());
                    // This is an unboxing cast, so the value must be boxed as a long or it throws
                    // InvalidCastException. A count of 1 preselects the role, while 0 leaves it
                    // unselected.
                    long user_count = (long)roleMap["user_count"];
                    if (user_count > 0) {
                        itemBean.Selected = true;
                    } else {
                        itemBean.Selected = false;
                    }
                    list.Add(itemBean);
                }
            }

            // A new dialog is created on each click and replaces the one kept in roles, which
            // BtnConfirm_Click and UserSetRole use.
            this.roles = new SetRoleDialog();
            // The server's user id and id are stored in labels, and the confirm handler later
            // reads the id back from LblUserId.
            this.roles.LblWorkingNumber.Content = users[0]["user_id"];
            this.roles.LblUserId.Content = users[0]["id"];
            this.roles.SetData(list);
            this.roles.BtnConfirm.Click += BtnConfirm_Click;
            DialogTools.ShowCustomDialog(roles, 300, 200);
        }

        /// <summary>
        /// 响应窗体中的确定按钮点击，利用利用和gride中的id参数
        /// </summary>
        private void BtnConfirm_Click(object sender, RoutedEventArgs e) {
            // The id comes from the dialog label filled from the server response, not from the
            // grid row.
            this.UserSetRole(this.roles.LblUserId.Content.ToString());
        }
        
        /**
         * 用户设置角色
         */
        public void UserSetRole(string userId) {
            
            // This call sits outside the try block and reads the dialog kept by OpenSetRole_Click.
            string[] roleIds = roles.GetSelectIds();

            try {
                // The request sends the selected role ids, the target user id and the logged-in
                // user name as creator.
                Dictionary<string, object> send_params = new Dictionary<string, object> {
                    { "roleIdArray", roleIds },
                    { "userId", userId },
                    { "creator", RenbeviaParams.Instance.User.GetLoginUserName() }
                };

                Dictionary<string, object> json = HttpClientHelper.PostResponse<Dictionary<string, object>>(HttpUrl.SET_ROLE_URL, send_params);

                if (json == null) {
                    //返回为空，提示错误
                    DialogTools.ShowConfirmDialog(LanguagesHelper.GetString("TableUserCantGetData", "未获取到数据"), DialogTypes.OK_CACEL);
                    return;
                }

                // A failed update shows the "des" entry, while the role lookup uses "message"
                // instead.
                bool successful = bool.Parse(json["successful"].ToString());
                if (!successful) {
                    DialogTools.ShowConfirmDialog(json["des"].ToString(), DialogTypes.OK_CACEL);
                    return;
                }

                //提示成功
                this.control.SetMessage(LanguagesHelper.GetString("TableUserSetRoleSuccess", "设置用户角色成功！"), MessageLevel.LEVEL_NORMAL);

            } catch (Exception e) {
                this.control.SetMessage(LanguagesHelper.GetString("TableUserSetRoleFailure", "设置用户角色发生异常！"), MessageLevel.LEVEL_ERROR);
                Logger.LogError("UserSetRole", "An exception occurs when setting user roles " + e.Message);
            }

            //关闭窗体
            if (RenbeviaParams.Instance.AppMainWindow != null) {
                RenbeviaParams.Instance.AppMainWindow.CloseDialogByStack();
            }
        }
    }
}
