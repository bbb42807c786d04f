/*
 * Shows a registration form and sends the entered name and code, together with the license passed
 * in, to the register URL. On success it writes the license file, sets RenbeviaParams.License,
 * closes the dialog and shows a prompt. Failures are reported in TbMessage, while empty fields
 * raise a prompt dialog. Pressing Enter anywhere in the control or clicking the button both run
 * the same Register method.
 */
using CalraNor.Common.Utils;
using CalraNor.Views.Common.Http;
using CalraNor.Views.Items;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CalraNor.Views.Panels.Tools
{
    /// <summary>
    /// PanelRegister.xaml 的交互逻辑
    /// </summary>
    public partial class PanelRegister : UserControl
    {

        private string License;
        public PanelRegister(string license)
        {
            InitializeComponent();

            License = license;
        }

        private void Register()
        {
            string name = TbName.Text;
            string register = TbRegister.Text;
            // Name is checked before code, so only the first missing field is reported.
            if(Util.IsNull(name))
            {
                DialogTools.ShowPromptDialog(LanguagesHelper.GetString("RegisterNameCantBeNull", "姓名不能为空！"));
            }
            else if(Util.IsNull(register))
            {
                DialogTools.ShowPromptDialog(LanguagesHelper.GetString("RegisterCodeCantBeNull", "注册码不能为空!"));
            }
            else
            {
                Dictionary<string, object> data = new Dictionary<string, object>();
                data.Add("userName", name);
                data.Add("registerCode", register);
                data.Add("license", License);
                // The result is used directly, so Register waits for the request to return before
                // updating the form.
                Dictionary<string, object> result = HttpRequest.Request(HttpUrl.REGISTER_URL, data);

                // A null or empty result is treated as a network failure, not as a rejected code.
                if (result != null && result.Count > 0)
                {

                    // Requires a "successful" entry whose text parses as a boolean; a missing key
                    // or other text throws here, and this method does not catch it.
                    bool success = bool.Parse(result["successful"].ToString());
                    if (success)
                    {
                        // The license is saved and stored before the dialog closes, so later code
                        // sees it as registered.
                        FileUtil.WriteLicenseFile(License);
                        RenbeviaParams.License = License;
                        DialogTools.CloseCurrentDialog();
                        DialogTools.ShowPromptDialog(LanguagesHelper.GetString("ResisterSuccess", "注册成功"));
                    }
                    else
                    {
                        TbMessage.Text = LanguagesHelper.GetString("ResisterCodeVerificationFailed", "注册码验证失败");
                    }
                }
                else
                {
                    TbMessage.Text = LanguagesHelper.GetString("ResisterNetworkError", "网络连接失败！");
                }
            }
            
        }
        private void UserControl_KeyDown(object sender, KeyEventArgs e)
        {
            if(e.Key == Key.Enter)
            {
                Register();
            }
        }

        private void BtnRegister_Click(object sender, RoutedEventArgs e)
        {
            Register();
        }
    }
}
