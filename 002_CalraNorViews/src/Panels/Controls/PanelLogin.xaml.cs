/*
 * Runs the login form and the switch between the logged-out and logged-in layouts of the main
 * window. On a click, the form is checked, the worker number and password are sent to the login
 * URL, and on success a SessionUser is built and stored in RenbeviaParams.Instance.User.
 * LoginAction then reveals the work panels and loads the home page, while LogOutAction reverses
 * this and puts this panel back. Every message and layout change goes through DoOtherThreadTask,
 * which hands the call to the Dispatcher when it is not on the UI thread. The main field is only
 * set in Login_Loaded, so both actions need the control to have loaded first.
 */
using System;
using System.Collections.Generic;
using System.Security;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using CalraNor.Common.Log;
using CalraNor.Common.Types;
using CalraNor.Common.Utils;
using CalraNor.Views.Common;
using CalraNor.Views.Common.Beans;
using CalraNor.Views.Common.Http;
using CalraNor.Views.Common.Session;

namespace CalraNor.Views.Panels.Controls {
    public partial class PanelLogin : UserControl {
        public const string PANEL_NAME = "Login";
        private MainControl main;
        /// <summary>
        /// Signature matches DoOtherThreadTask so Dispatcher.Invoke can call it again on the UI
        /// thread.
        /// </summary>
        private delegate void DelLoginAction(string key, object value);
        private DelLoginAction delLoginAction = null;


        public PanelLogin() {
            InitializeComponent();
            // A call handed over from a worker thread comes back into this same method, where
            // CheckAccess is then true and the key is acted on.
            delLoginAction = DoOtherThreadTask;
            // Passing null makes SetLoginBackground load the default InitImage.jpg from
            // StyleManage.
            SetLoginBackground(null);
        }

        private void Login_Loaded(object sender, RoutedEventArgs e) {
            // LoginAction and LogOutAction use main without a null check, so they fail if called
            // before this handler has run.
            main = RenbeviaParams.Instance.AppMainWindow;
            Title.Text = RenbeviaParams.Title;
        }

        private void BtnLogin_Click(object sender, RoutedEventArgs e) {
            DoLoginHandle();
        }

        private void DoLoginHandle() {
            try {
                // With no license, the form is not read and no request is sent.
                if (Util.IsNull(RenbeviaParams.License)) {
                    DoOtherThreadTask("SetMessage", LanguagesHelper.GetString("LoginNoAuth", "设备未经授权！"));
                    return;
                }
                ParamBean parambean = new ParamBean("");
                // The same ParamBean is reused for both reads, so the worker number must be copied
                // out before the second call overwrites value.
                ThreadUtil.Instance.DoOtherThreadTask(this, TxtBoxWorkerNumberContent, TypeOpera.KEY_GET_VALUE, parambean);
                string workerNumber = parambean.value.ToString();
                ThreadUtil.Instance.DoOtherThreadTask(this, PasswordBoxContent, TypeOpera.KEY_GET_VALUE, parambean);
                // The password box value is cast to SecureString and turned into a plain string,
                // which is what the request sends.
                string password = Util.GetPasswordString((System.Security.SecureString)parambean.value);
                // If either field is empty, the method stops before any request is made.
                if (workerNumber.Equals("") || password.Equals("")) {
                    DoOtherThreadTask("SetMessage", LanguagesHelper.GetString("LoginNameAndPassCantBeNull", "用户名和密码不能为空！"));
                    return;
                }

                Dictionary<string, object> param = new Dictionary<string, object>();
                param.Add("workerNumber", workerNumber);
                param.Add("password", password);
                param.Add("ip", NetWorkUtil.GetAddressIP());
                param.Add("browser", "Wcs client by Windows 10");
                // A null or empty reply counts as a failed request, the same as the catch block
                // below.
                Dictionary<string, object> res = HttpRequest.Request(HttpUrl.LOGIN_URL, param);
                if (res == null || res.Count < 1) {
                    DoOtherThreadTask("SetMessage", LanguagesHelper.GetString("LoginRequestError", "登陆请求失败！"));
                    return;
                }
                // A missing "successful" key or text that bool.Parse rejects throws here and ends
                // in the generic failure message.
                bool successful = bool.Parse(res["successful"].ToString());
                string message = res["message"].ToString();
                if (successful == true) {
                    List<Dictionary<string, object>> userInfo = JsonUtil.CovertDataByObejct<List<Dictionary<string, object>>>(res["userInfo"]);
                    List<Dictionary<string, object>> roleList = JsonUtil.CovertDataByObejct<List<Dictionary<string, object>>>(res["roleList"]);
                    List<Dictionary<string, object>> menuList = JsonUtil.CovertDataByObejct<List<Dictionary<string, object>>>(res["menuList"]);
                    List<Dictionary<string, object>> actionCodeList = JsonUtil.CovertDataByObejct<List<Dictionary<string, object>>>(res["actionCodeList"]);
                    SessionUser user = new SessionUser();
                    // Only the first userInfo entry is used; an empty list throws and lands in the
                    // catch.
                    user.SetUserInfo(userInfo[0]);
                    user.RoleList = roleList;
                    user.MenuList = menuList;
                    user.ActionCodeList = actionCodeList;
                    // The session must be stored before LoginAction, which reads the user name
                    // from it.
                    RenbeviaParams.Instance.User = user;
                    DoOtherThreadTask("SetMessage", message);

                } else {
                    DoOtherThreadTask("SetMessage", message);
                    return;
                }
                // Reached only on success, because the failure branch returns first.
                DoOtherThreadTask("LoginAction", null);
            } catch (Exception err) {
                Logger.LogError(PANEL_NAME, err.Message);
                DoOtherThreadTask("SetMessage", LanguagesHelper.GetString("LoginRequestError", "登陆请求失败！"));
            }
        }

        public void LoginAction() {
            main.MenuTop.menuManager.Init();
            main.PanelMenu.Visibility = Visibility.Visible;
            main.PanelTools.Visibility = Visibility.Visible;
            main.PanelMesssage.Visibility = Visibility.Visible;
            main.PanelShortcuts.Visibility = Visibility.Visible;
            main.BdContentTitleBorder.Visibility = Visibility.Visible;
            main.ToolsTop.SetDefaultLayout();
            main.MenuTop.MenuUser.Header = RenbeviaParams.Instance.User.GetLoginUserName();
            // Clearing the container removes the login panel before the home page is loaded.
            main.PanelContainer.Children.Clear();
            PanelMessageUser userControl = main.GetWindowManage().GetControlByName("MessageUser") as PanelMessageUser;
            if (null != userControl) {
                userControl.Refresh();
            };

            // If no control is registered under HomePage, the container stays empty after login.
            UserControl control = main.GetWindowManage().GetControlByName(RenbeviaParams.Instance.HomePage);
            if (null == control) {
                return;
            }
            main.LoadNewPanelControlByPanel(control, RenbeviaParams.Instance.HomePage, LanguagesHelper.GetString("HomePage", "主页"), true, true, true);
        }

        public void LogOutAction() {
            TbLoginMessage.Text = "";
            PasswordBoxContent.Password = "";
            RenbeviaParams.Instance.User = null;
            main.PanelMenu.Visibility = Visibility.Hidden;
            main.PanelShortcuts.Visibility = Visibility.Hidden;
            main.PanelTools.Visibility = Visibility.Hidden;
            main.PanelList.Visibility = Visibility.Hidden;
            main.PanelNaviga.Visibility = Visibility.Hidden;
            main.PanelMesssage.Visibility = Visibility.Hidden;
            main.BdContentTitleBorder.Visibility = Visibility.Hidden;
            main.MenuTop.MenuUser.Header = LanguagesHelper.GetString("LoginIn", "登陆");
            main.TaskBar.CloseAllItem();
            main.PanelContainer.Children.Clear();
            // The login panel is fetched and added before WindowManage.Instance.ShutDown is
            // called.
            main.PanelContainer.Children.Add(WindowManage.Instance.GetControlByName(PanelLogin.PANEL_NAME));
            WindowManage.Instance.ShutDown();
            main.MenuTop.menuManager.ShutDown();
        }
   
     

        /// <summary>
        /// 在界面线程上执行任务
        /// </summary>
        /// <param name="key">任务关键字</param>
        /// <param name="value">参数</param>
        private void DoOtherThreadTask(string key, object value) {
            // If the key is neither "SetMessage" nor "LoginAction", nothing happens.
            // Dispatcher.Invoke blocks the worker thread until the UI work has finished.
            if (this.CheckAccess()) {
                if (key.Equals("SetMessage")) {
                    // "LoginAction" is the only key that is passed a null value, and only that key
                    // ignores it.
                    SetMessage(value.ToString(), true);
                }
                else if (key.Equals("LoginAction")) {
                    LoginAction();
                }
            }
            else {
                this.Dispatcher.Invoke(delLoginAction, key, value);
            }
        }

        public void SetMessage(string message, bool load) {
            // A null or empty message leaves the old text in place.
            if (Util.IsNull(message)) {
                return;
            }
            if (load) {}
            TbLoginMessage.Text = message;
        }

        public void SetLoginBackground(BitmapImage image) {
            if (null == image) {
                image = StyleManage.Instance.GetIconByName("InitImage.jpg");
            }
            ImageBrush ib = new ImageBrush(image);
            LoginBackground.Background = ib;
        }
    }
}
