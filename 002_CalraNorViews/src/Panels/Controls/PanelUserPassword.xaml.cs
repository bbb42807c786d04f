/*
 * Changes the logged-in user's password and then logs the user out. The click handler checks
 * permission "A202", then validates three password boxes in order. The old entry must equal the
 * "user_password" held in the session user's UserInfo, the new one must differ from it, and the
 * confirmation must match the new one. The first check that fails writes a red message and stops.
 * Only after all three pass is the new password posted with the worker number. On success the
 * boxes are cleared and logout is handed to the panel registered as "Login".
 */
using CalraNor.Common.Utils;
using CalraNor.Views.Common;
using CalraNor.Views.Common.Http;
using CalraNor.Views.Common.Session;
using CalraNor.Views.Items;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Controls.Primitives;

namespace CalraNor.Views.Panels.Controls
{
    /// <summary>
    /// PanelUserPassword.xaml 的交互逻辑
    /// </summary>
    public partial class PanelUserPassword : UserControl
    {
        /*************************************************************************/
        #region Constance for this class.

        /// <summary>
        /// Constance
        /// </summary>
        public const string PANEL_NAME = "UserPassword";

        #endregion

        /*************************************************************************/
        #region Fields

        private SessionUser user;

        #endregion

        /*************************************************************************/
        #region Construct methods.

        public PanelUserPassword()
        {
            InitializeComponent();
        }

        #endregion

        /*************************************************************************/
        #region Events.

        /// <summary>
        /// ButtonClick
        /// UpdatePassword Button Clicked.
        /// </summary>
        private void BtnUpdatePassword_Click(object sender, RoutedEventArgs e)
        {
            if (!ActionManage.CheckPermission(PANEL_NAME, "A202"))
            {
                DialogTools.ShowNoPermissionDialog();
                return;
            }

            // The session user is read again on every click, so the checks use whoever is logged
            // in at that moment.
            user = RenbeviaParams.Instance.User;
            // SecurePassword is turned into a plain string so it can be compared with Equals.
            string oldPassword = Util.GetPasswordString(this.TbOldPassword.SecurePassword);
            // The old password is checked against the value cached in the session, with no server
            // call. On a mismatch, nothing further is read.
            if (!user.UserInfo["user_password"].Equals(oldPassword))
            {
                SetMessage(this.TbPasswordMessange, LanguagesHelper.GetString("PasswordOldFault", "原密码错误！"), Brushes.Red);
                return;
            }
            string newPassword = Util.GetPasswordString(this.TbNewPassword.SecurePassword);
            // This runs only after the old password matched. Old "abc" with new "abc" shows the
            // "same" message and sends nothing.
            if (oldPassword.Equals(newPassword))
            {
                SetMessage(this.TbPasswordMessange, LanguagesHelper.GetString("PasswordSame", "新密码与原密码相同！"), Brushes.Red);
                return;
            }
            string confirmPassword = Util.GetPasswordString(this.TbAgainPassword.SecurePassword);
            if (!newPassword.Equals(confirmPassword))
            {
                SetMessage(this.TbPasswordMessange, LanguagesHelper.GetString("PasswordAgainFault", "确认密码失败！"), Brushes.Red);
                return;
            }

            Dictionary<string, object> maps = new Dictionary<string, object>();
            maps.Add("workerNumber", user.GetLoginUserNumber());
            maps.Add("password", newPassword);
            // Only the new password is sent. The old one is checked purely on the client side.
            Dictionary<string, object> result = HttpRequest.Request(HttpUrl.SET_PASSWORD_URL, maps);

            if (result == null || result.Count < 1)
            {
                SetMessage(this.TbPasswordMessange, LanguagesHelper.GetString("PasswordRequestFailure", "修改密码请求失败！"), Brushes.Red);
                return;
            }
            // Same reply handling as the profile panel: a missing key or text other than "True" or
            // "False" throws.
            bool success = bool.Parse(result["successful"].ToString());
            string message = result["message"].ToString();
            if (success)
            {
                SetMessage(this.TbPasswordMessange, LanguagesHelper.GetString("PasswordUpdateSuccess", "修改密码成功！"), Brushes.Blue);
                // The prompt comes before the fields are cleared and the logout runs.
                DialogTools.ShowPromptDialog(LanguagesHelper.GetString("PasswordLoginAgain", "修改成功， 请重新登录 "));

                // Clearing the boxes keeps the typed passwords from remaining in this panel once
                // logout takes over.
                this.TbOldPassword.Clear();
                this.TbNewPassword.Clear();
                this.TbAgainPassword.Clear();
                // Logout is carried out by the login panel that WindowManage holds under the name
                // "Login".
                PanelLogin login = WindowManage.Instance.GetControlByName("Login") as PanelLogin;
                login.LogOutAction();
            }
            else
            {
                SetMessage(this.TbPasswordMessange, LanguagesHelper.GetString("PasswordUpdateFailure", "修改密码失败！"), Brushes.Red);
            }
            return;
        }

        #endregion

        /*************************************************************************/
        #region Other Methods.

        private void SetMessage(TextBlock tb, string message, Brush color)
        {
            // A null TextBlock is ignored, the same as in the profile panel's copy of this method.
            if (tb == null)
            {
                return;
            }
            tb.Text = message;
            tb.Foreground = color;
        }

        #endregion
    }
}
