/*
 * Loads the logged-in user's profile from the server into this panel's fields and sends edited
 * values back. Init sends the session's worker number, treats a null or empty reply as a request
 * failure, checks the "successful" flag, and fills the text boxes from the "userInfo" entry. The
 * update handler first checks permission "A201". It then gathers the non-empty text boxes and the
 * rich-text description into a nested map and posts it. Both paths report the outcome in
 * TbUserInfoMessage through SetMessage, red for failure and blue for success.
 */
using CalraNor.Common.Utils;
using CalraNor.Views.Common;
using CalraNor.Views.Common.Http;
using CalraNor.Views.Items;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Controls.Primitives;

namespace CalraNor.Views.Panels.Controls
{
    /// <summary>
    /// PanelUserInfo.xaml 的交互逻辑
    /// </summary>
    public partial class PanelUserInfo : UserControl
    {
        /*************************************************************************/
        #region Constance for this class.

        /// <summary>
        /// Constance
        /// </summary>
        public const string PANEL_NAME = "UserInfo";

        #endregion

        /*************************************************************************/

        #region Other Methods.

        public PanelUserInfo()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 初始化界面, 展示界面数据
        /// </summary>
        public void Init()
        {
            // The request carries only the login worker number taken from the session user held by
            // RenbeviaParams.
            Dictionary<string, object> maps = new Dictionary<string, object>();
            maps.Add("workerNumber", RenbeviaParams.Instance.User.GetLoginUserNumber());
            Dictionary<string, object> result = HttpRequest.Request(HttpUrl.GET_USER_INFO_URL, maps);

            // A null or empty reply means the request itself failed, as opposed to a reply with
            // "successful" set to false, which is handled further down.
            if (result == null || result.Count < 1)
            {
                SetMessage(this.TbUserInfoMessage, LanguagesHelper.GetString("UserInfoRequestFailure", "请求用户信息失败！"), Brushes.Red);
                return;
            }
            // Reading through the Dictionary indexer throws KeyNotFoundException if "successful"
            // is absent. bool.Parse throws unless the value's text is "True" or "False", ignoring
            // case.
            bool success = bool.Parse(result["successful"].ToString());
            string message = result["message"].ToString();
            if (!success)
            {
                SetMessage(this.TbUserInfoMessage, LanguagesHelper.GetString("UserInfoCantGet", "未获取到用户信息"), Brushes.Red);
                return;
            }
            // Each field is read by key, so a missing key throws partway through, and the boxes
            // after it keep their previous text.
            Dictionary<string, object> userInfo = JsonUtil.CovertDataByObejct<Dictionary<string, object>>(result["userInfo"]);
            this.TbUserId.Text = userInfo["user_id"].ToString();
            this.TbUserName.Text = userInfo["user_name"].ToString();
            this.TbPhone.Text = userInfo["user_phone"].ToString();
            this.TbSex.Text = userInfo["user_sex"].ToString();
            this.TbPosition.Text = userInfo["user_position"].ToString();
            // Clearing the blocks first keeps repeated Init calls from piling up description text,
            // because AppendText adds to what is already there.
            this.TbDescription.Document.Blocks.Clear();
            this.TbDescription.AppendText(userInfo["discription"].ToString());
        }

        /// <summary>
        /// ButtonClick
        /// UpdateUserInfo Button Clicked.
        /// </summary>
        private void BtnUpdateUserInfo_Click(object sender, RoutedEventArgs e)
        {
            // The permission check runs before any field is read, so a denied user sends no
            // request.
            if (!ActionManage.CheckPermission(PANEL_NAME, "A201"))
            {
                DialogTools.ShowNoPermissionDialog();
                return;
            }
            Dictionary<string, object> userMaps = new Dictionary<string, object>();
            // Only boxes with text are added, so a cleared field is left out of the map instead of
            // being sent as an empty value.
            AddMapsItem("user_name", TbUserName, userMaps);
            AddMapsItem("user_phone", TbPhone, userMaps);
            AddMapsItem("user_sex", TbSex, userMaps);
            AddMapsItem("user_position", TbPosition, userMaps);

            // The range spans the whole document, so its Text includes paragraph breaks. The
            // Replace removes every "\r\n", so "a\r\nb" is sent as "ab".
            TextRange textRange = new TextRange(this.TbDescription.Document.ContentStart, this.TbDescription.Document.ContentEnd);
            userMaps.Add("discription", textRange.Text.Replace("\r\n", ""));

            // The edited fields are nested under "userInfo", next to the worker number that
            // identifies the user.
            Dictionary<string, object> maps = new Dictionary<string, object>();
            maps.Add("workerNumber", RenbeviaParams.Instance.User.GetLoginUserNumber());
            maps.Add("userInfo", userMaps);
            Dictionary<string, object> result = HttpRequest.Request(HttpUrl.SET_USER_INFO_URL, maps);

            if (result == null || result.Count < 1)
            {
                SetMessage(this.TbUserInfoMessage, LanguagesHelper.GetString("UserInfoUpdateFailure", "修改用户信息失败！"), Brushes.Red);
                return;
            }
            bool success = bool.Parse(result["successful"].ToString());
            string message = result["message"].ToString();
            if (success)
            {
                SetMessage(this.TbUserInfoMessage, LanguagesHelper.GetString("UserInfoUpdateSuccess", "修改成功！"), Brushes.Blue);
            }
            else
            {
                SetMessage(this.TbUserInfoMessage, LanguagesHelper.GetString("UserInfoUpdateError", "修改失败！"), Brushes.Red);
            }
            return;
        }

        /// <summary>
        /// A null TextBlock is ignored, so callers need no check of their own.
        /// </summary>
        private void SetMessage(TextBlock tb, string message, Brush color)
        {
            if (tb == null)
            {
                return;
            }
            tb.Text = message;
            tb.Foreground = color;
        }

        /// <summary>
        /// Dictionary.Add throws on a duplicate key, so each column name may be added only once per
        /// map.
        /// </summary>
        private void AddMapsItem(string columnName, TextBox txtBox, Dictionary<string, object> maps)
        {
            string txtValue = CheckAndGetTxtBoxValue(txtBox);
            if (!Util.IsNull(txtValue))
            {
                maps.Add(columnName, txtValue);
            }
        }

        /// <summary>
        /// Returns "" for a null box or empty text, and otherwise the box's text. If reading fails,
        /// it logs the error and returns "".
        /// </summary>
        public string CheckAndGetTxtBoxValue(TextBox textBox)
        {
            string result = "";
            if (textBox == null || textBox.Text.Equals(""))
            {
                return result;
            }
            try
            {
                result = textBox.Text;
            }
            catch (Exception e)
            {
                CalraNor.Common.Log.Logger.LogError("CheckAndGetColumnValue", "【ServerView】： Catch an exception : " + e.Message);
                result = "";
            }
            return result;
        }


        #endregion
    }
}
