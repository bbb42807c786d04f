/*
 * Shows a startup splash screen that runs a version check and then a license check on a
 * BackgroundWorker, and afterwards replaces the main panel with the Login control. Worker code
 * reaches the UI through DoOtherThreadTask, which re-sends itself through the Dispatcher when
 * needed. It then acts on a string key: close the main window, set the message text, or open the
 * registration dialog. The version check repeats until the server answers or the user chooses to
 * exit. The license check compares a decrypted license file with the CPU info. When no file
 * exists, it sends an encrypted form of the CPU info to the server and saves it on acceptance.
 */
using CalraNor.Common.Types;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using CalraNor.Common.Utils;
using CalraNor.Views.Common;
using CalraNor.Views.Common.Http;
using CalraNor.Views.Items;
using CalraNor.Views.Panels.Tools;

namespace CalraNor.Views.Panels.Controls
{
    /// <summary>
    /// PanelLoading.xaml 的交互逻辑
    /// </summary>
    public partial class PanelLoading : UserControl
    {
        /// <summary>
        /// This signature matches DoOtherThreadTask so the method can be handed to
        /// Dispatcher.Invoke.
        /// </summary>
        private delegate void DelDoOtherThreadTask(UIElement element, string key, string value);
        private DelDoOtherThreadTask delDoOtherThreadTask;
        private BackgroundWorker worker;

        /// <summary>
        /// Read from RenbeviaParams when the control is built. It is used both to close the main
        /// window and to swap the panel container's content.
        /// </summary>
        private MainControl main;

        public PanelLoading()
        {
            InitializeComponent();
            main = RenbeviaParams.Instance.AppMainWindow;

            delDoOtherThreadTask = new DelDoOtherThreadTask(DoOtherThreadTask);
            // A single worker per control. Loaded starts it only when it is idle, so reloading the
            // control during a check does not start a second run.
            worker = new BackgroundWorker();
            worker.DoWork += new DoWorkEventHandler(DoCheck);
            worker.RunWorkerCompleted += Worker_RunWorkerCompleted;         
        }

        /// <summary>
        /// 处理非主线程任务
        /// </summary>
        /// <param name="element">控件</param>
        /// <param name="key">任务Key</param>
        /// <param name="value">任务值</param>
        private void DoOtherThreadTask(UIElement element, string key, string value)
        {
            if (!this.CheckAccess())
            {
                // Invoke blocks until the UI thread has run the call, so the worker sees the
                // effect before it continues.
                this.Dispatcher.Invoke(delDoOtherThreadTask, new Object[] { element, key, value });
            }
            else
            {
                switch (key)
                {
                    case "Closed":
                        if(main != null)
                        {
                            main.mainWindow.Close();
                        }
                        break;
                    case "SetMessage":
                        SetMessage(value);
                        break;
                    case "Register":
                        // The registration panel receives the encrypted license string.
                        DialogTools.ShowCustomDialog(new PanelRegister(value), 400, 220);
                        break;
                }
            }
        }

        private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Runs once DoCheck ends, whatever the checks decided, including when DoCheck threw.
            main.PanelContainer.Children.Clear();
            main.PanelContainer.Children.Add(WindowManage.Instance.GetControlByName("Login"));
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            BitmapImage background = StyleManage.Instance.GetIconByName("Renbevia.png");
            // The image is optional; if StyleManage returns null, the existing background stays.
            if (background != null)
                LoadingRoot.Background = new ImageBrush(background);
            if (!worker.IsBusy)
            {
                worker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// 设置提示信息
        /// </summary>
        /// <param name="message"></param>
        public void SetMessage(string message)
        {
            // Sets TbMessages directly, so it needs the UI thread. Worker code reaches it through
            // DoOtherThreadTask.
            TbMessages.Text = message;
        }

        /// <summary>
        /// 设置提示信息
        /// </summary>
        /// <param name="message"></param>
        public void SetCurrentMessage(string message)
        {
            // Routes the update through ThreadUtil with the set-value key, then calls
            // ThreadUtil.DoEvents.
            ThreadUtil.Instance.DoOtherThreadTask(this, TbMessages, TypeOpera.KEY_SET_VALUE, message);
            ThreadUtil.DoEvents();
        }

        private void DoCheck(object sender, DoWorkEventArgs args)
        {
            // Runs on the worker thread. Each message comes from LanguagesHelper, with the Chinese
            // text used as the fallback.
            DoOtherThreadTask(this, "SetMessage", LanguagesHelper.GetString("CheckingVersion", "正在检查版本更新......"));
            CheckVersion();
            DoOtherThreadTask(this, "SetMessage", LanguagesHelper.GetString("CheckingLicense", "正在检查授权信息......"));
            CheckLicense();
        }

        /// <summary>
        /// 检查版本
        /// </summary>
        private void CheckVersion()
        {
            Dictionary<string, Object> param = new Dictionary<string, Object>();
            param.Add("version", RenbeviaParams.Version);
            // A null or empty response asks the user to retry or exit. Any non-empty response ends
            // the loop one way or the other.
            while (true)
            {
                Dictionary<string, object> res = HttpRequest.Request(HttpUrl.CHECK_VERSION_URL, param);
                if (res != null && res.Count > 0)
                {
                    // A missing "successful" key or an unparseable value throws out of DoCheck.
                    // BackgroundWorker then reports the exception to RunWorkerCompleted as
                    // e.Error.
                    bool successful = Boolean.Parse(res["successful"].ToString());
                    // 版本验证失败
                    if (!successful)
                    {
                        DialogTools.ShowPromptDialog(LanguagesHelper.GetString("VersionPrompt", "版本过低！请升级后使用"));
                        DoOtherThreadTask(this, "Closed", null);
                        return;
                    }
                    else
                    {
                        break;
                    }
                }
                // 无法连接服务器
                else
                {
                    // Choosing retry sends the request again. Any other choice closes the main
                    // window.
                    Views.Dialog.Type.DialogResult dr = DialogTools.ShowConfirmDialog(LanguagesHelper.GetString("CantConnServer ", "无法连接服务器！"), Dialog.Type.DialogTypes.RETRY_EXIT);
                    if (dr == Dialog.Type.DialogResult.RETRY)
                    {
                        continue;
                    }
                    DoOtherThreadTask(this, "Closed", null); 
                    return;
                }
            }
        }

        /// <summary>
        /// 检查授权
        /// </summary>
        private void CheckLicense()
        {
            try
            {
                // The CPU info is both the value a stored license must decrypt to and the source a
                // new license is built from.
                string cpuInfo = NetWorkUtil.GetCupInfo();
                //判断是否存在授权文件
                if (FileUtil.ExistLicenseFile())
                {
                    string license = FileUtil.ReadLicenseFile();
                    string info = "";
                    try
                    {
#pragma warning disable CS0618 // 类型或成员已过时
                        info = Encryption.DecryptString(license, "");
#pragma warning restore CS0618 // 类型或成员已过时
                    }
                    catch (Exception)
                    {
                        // A decryption failure gets a placeholder value, so it is handled by the
                        // comparison below instead of the outer catch.
                        info = "00000000ERROR";
                    }
                    if (!info.Equals(cpuInfo))
                    {
                        DialogTools.ShowPromptDialog(LanguagesHelper.GetString("IllegalAuthorization", "非法授权！"));
                        DoOtherThreadTask(this, "Closed", null);
                    }
                    else
                    {
                        // On a match, the stored encrypted string, not the decrypted text, becomes
                        // the app's license.
                        RenbeviaParams.License = license;
                    }
                }
                // 授权文件不存在
                else
                {
#pragma warning disable CS0618 // 类型或成员已过时
                    // Without a license file, the encrypted CPU info is sent to the server. It is
                    // written to the file only if the server accepts it.
                    string license = Encryption.EncryptString(cpuInfo, "?P?#\x001DT6?");
#pragma warning restore CS0618 // 类型或成员已过时
                    Dictionary<string, Object> param = new Dictionary<string, Object>();
                    param.Add("licenseInfo", license);
                    Dictionary<string, object> res = HttpRequest.Request(HttpUrl.CHECK_LICENSE_URL, param);
                    if (res != null && res.Count > 0)
                    {
                        bool successful = Boolean.Parse(res["successful"].ToString());
                        // 未通过授权验证
                        if (!successful)
                        {
                            // A rejected response must also carry "isNeedLicense". True opens
                            // registration with the encrypted string; false reports a server fault
                            // and closes.
                            bool isNeedLicense = Boolean.Parse(res["isNeedLicense"].ToString());
                            // 需要授权
                            if (isNeedLicense)
                            {
                                // License is not set on this path.
                                DoOtherThreadTask(this, "Register", license);
                            }
                            // 服务器故障
                            else
                            {
                                DialogTools.ShowPromptDialog(LanguagesHelper.GetString("ServerFailure", "服务器故障！"));
                                DoOtherThreadTask(this, "Closed", null);
                            }
                        }
                        // 授权验证通过
                        else
                        {
                            FileUtil.WriteLicenseFile(license);
                            RenbeviaParams.License = license;
                        }
                    }
                    // 无法请求授权信息
                    else
                    {
                        DialogTools.ShowPromptDialog(LanguagesHelper.GetString("CantRequestAuthInfo", "无法请求授权信息！"));
                        DoOtherThreadTask(this, "Closed", null);
                    }
                }
            }
            catch (Exception)
            {
                // Any other exception, such as a missing response key, ends in the same prompt
                // followed by a close.
                DialogTools.ShowPromptDialog(LanguagesHelper.GetString("CantGetAuthInfo", "无法获得授权信息！"));
                DoOtherThreadTask(this, "Closed", null);
            }
        }
    }
}
