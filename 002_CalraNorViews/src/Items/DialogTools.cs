/*
 * Shows modal prompt, confirm, progress, loading and mask dialogs, plus custom windows, through
 * the application's main control. Prompt and confirm requests go through DoOtherThreadTask, which
 * either runs on the UI thread or calls itself again there with Dispatcher.Invoke, so a
 * worker-thread caller waits until the dialog is done. Confirm results travel through the static
 * flag: ShowConfirmDialog resets it, a button handler sets it and closes the top dialog via
 * CloseCurrentDialog, and ShowConfirmDialog then returns it. The other Show methods touch WPF
 * objects without a dispatcher hop, so they must be called on the UI thread.
 */
using CalraNor.Common.Log;
using CalraNor.Common.Utils;
using CalraNor.Views.Common;
using CalraNor.Views.Common.Constants;
using CalraNor.Views.Dialog;
using CalraNor.Views.Dialog.Type;
using CalraNor.Views.Panels;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace CalraNor.Views.Items
{
    /// <summary>
    /// Static facade over one lazily created instance. Every dialog is hosted by the main window
    /// from RenbeviaParams, which is cached in control on first success.
    /// </summary>
    public class DialogTools
    {

        /// <summary>
        /// OtherThread, NoReturn Actions define
        /// 定义一种线程中代理无返回值的方法类型
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        private delegate void DelDoValue(string key, object value);
        /// <summary>
        /// Bound once in the constructor to DoOtherThreadTask, so that Dispatcher.Invoke can call
        /// back into the same method on the UI thread.
        /// </summary>
        DelDoValue delAction;
        private static MainControl control;
        /// <summary>
        /// 当前弹出框消息返回值
        /// </summary>
        private static DialogResult flag;

        //这是Dialog返回值的KEY值
        public const string KEY_PROMPT = "prompt";
        public const string KEY_CONFIRM = "confirm";

        /// <summary>
        /// Only ShowPromptDialog and ShowConfirmDialog go through the instance; every other Show
        /// method is static and never creates it.
        /// </summary>
        private static DialogTools instance;

        private static DialogTools Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new DialogTools();
                }
                return instance;
            }
        }

        private DialogTools()
        {
            delAction = new DelDoValue(DoOtherThreadTask);
        }

        /// <summary>
        /// Routes a request by key. KEY_PROMPT expects the message as value, KEY_CONFIRM expects an
        /// object[] holding the message and then a DialogTypes, and any other key is ignored. When
        /// the main control cannot be found, the error is logged and no dialog appears.
        /// </summary>
        private void DoOtherThreadTask(string key, object value)
        {
            if (control == null)
            {
                control = RenbeviaParams.Instance.AppMainWindow;
                if (control == null)
                {
                    Logger.LogError("CreateDialog", "Failed to create dialog, object form is empty");
                    return;
                }
            }
            // CheckAccess is true only on the thread that owns the main control; any other thread
            // goes to the Invoke branch below.
            if (control.CheckAccess())
            {
                //弹出提示框
                if (key.Equals(KEY_PROMPT))
                {
                    // value must be non-null here, because ToString is called on it.
                    CreatePromptDialog(value.ToString());
                }
                //弹出确认框
                else if (key.Equals(KEY_CONFIRM))
                {
                    object[] confirmArgs = value as object[];
                    if (confirmArgs == null)
                    {
                        // A payload that is not an object[] shows nothing, so ShowConfirmDialog
                        // returns its preset CACEL.
                        return;
                    }
                    // Index 0 is the message and index 1 the button set, the order
                    // ShowConfirmDialog packs them in; a shorter array or a second item that is
                    // not a DialogTypes throws.
                    CreateConfirmDialog(confirmArgs[0].ToString(), (DialogTypes)confirmArgs[1]);
                }
            }
            else
            {
                // Invoke is synchronous: the calling thread waits while this method runs again on
                // the UI thread, including the dialog's ShowDialog, so a button handler has set
                // flag before ShowConfirmDialog reads it.
                control.Dispatcher.Invoke(delAction, key, value);
            }
        }
        /// <summary>
        /// CreatePromptDialog
        /// </summary>
        /// <param name="message"></param>
		private void CreatePromptDialog(string message)
        {
            if (control == null)
            {
                control = RenbeviaParams.Instance.AppMainWindow;
            }
            if (control == null)
            {
                return;
            }
            MessageDialog view = new MessageDialog();
            view.LblMassage.Text = message;
            view.LblMassage.Foreground = Brushes.Red;
            //隐藏右侧按钮
            view.BtnRight.Visibility = Visibility.Collapsed;
            // The only visible button closes through BtnClose_Click, which also sets flag to
            // CACEL; prompt callers never read flag.
            view.BtnLeft.Click += BtnClose_Click;
            //当前提示播出框指定宽度和高度
            WindowControl windowControl = control.CreateDialog(view, 260, 180);
            windowControl.ResizeMode = ResizeMode.NoResize;
            windowControl.ShowDialog();
        }
        /// <summary>
        /// CreateConfirmDialog
        /// </summary>
        /// <param name="message"></param>
        public void CreateConfirmDialog(string message, DialogTypes type)
        {
            // Public, so it can be reached without DoOtherThreadTask; it therefore resolves
            // control itself, must already run on the UI thread, and does not reset flag first.
            if (control == null)
            {
                control = RenbeviaParams.Instance.AppMainWindow;
            }
            if (control == null)
            {
                return;
            }
            MessageDialog view = new MessageDialog();
            view.LblMassage.Text = message;
            view.LblMassage.Foreground = Brushes.Red;
            //设置按钮类型
            if (type == DialogTypes.OK_CACEL)
            {
                view.BtnLeft.Content = LanguagesHelper.GetString("Ok", "确定");
                view.BtnRight.Content = LanguagesHelper.GetString("Cancel", "取消");
                view.BtnLeft.Click += BtnConfirm_Click;
                view.BtnRight.Click += BtnClose_Click;
            }
            else if (type == DialogTypes.RETRY_EXIT)
            {
                // Retry and Exit map to DialogResult.RETRY and EXIT; this branch is the only one
                // that binds those two handlers.
                view.BtnLeft.Content = LanguagesHelper.GetString("Retry", "重试");
                view.BtnRight.Content = LanguagesHelper.GetString("Exit", "退出");
                view.BtnLeft.Click += BtnRetry_Click;
                view.BtnRight.Click += BtnExit_Click;
            }
            else
            {
                // Any other DialogTypes value gets the same Ok/Cancel pair as OK_CACEL, mapping to
                // DialogResult.OK and CACEL.
                view.BtnLeft.Content = LanguagesHelper.GetString("Ok", "确定");
                view.BtnRight.Content = LanguagesHelper.GetString("Cancel", "取消");
                view.BtnLeft.Click += BtnConfirm_Click;
                view.BtnRight.Click += BtnClose_Click;
            }

            WindowControl windowControl = control.CreateDialog(view, 260, 180);
            windowControl.ResizeMode = ResizeMode.NoResize;
            windowControl.ShowDialog();
        }

        #region call with the statement: DialogTools.ShowPromptDialog("");
        /// <summary>
        /// ShowPromptDialog
        /// </summary>
        /// <param name="message"></param>
		public static void ShowPromptDialog(string message)
        {
            Instance.DoOtherThreadTask(KEY_PROMPT, message);
        }
        /// <summary>
        /// ShowConfirmDialog
        /// </summary>
        /// <param name="message"></param>
		public static DialogResult ShowConfirmDialog(string message, DialogTypes type = DialogTypes.OK_CACEL)
        {
            // flag is read after the modal call returns. It starts as CACEL, so a dialog closed
            // without a button, or none shown (no main window, bad payload), counts as cancelled.
            flag = DialogResult.CACEL;
            Instance.DoOtherThreadTask(KEY_CONFIRM, new object[] { message, type });
            return flag;
        }
        /// <summary>
        /// ShowProgressDialog
        /// </summary>
        /// <param name="dialog"></param>
		public static void ShowProgressDialog(ProgressDialog dialog)
        {
            // No thread check is made here, unlike prompt and confirm; the title bar content is
            // centred for the progress view.
            if (control == null)
            {
                control = RenbeviaParams.Instance.AppMainWindow;
            }
            if (control == null)
            {
                return;
            }
            WindowControl window = control.CreateDialog(dialog, 260, 180);
            window.TitleBar.PanelContent.VerticalAlignment = VerticalAlignment.Center;
            window.TitleBar.PanelContent.HorizontalAlignment = HorizontalAlignment.Center;
            window.ResizeMode = ResizeMode.NoResize;
            window.ShowDialog();
        }

        /// <summary>
        /// 显示自定义弹出框（弹出框简单的增删改查操作处理）
        /// </summary>
        /// <param name="element"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
		public static void ShowCustomDialog(UIElement element, int width, int height)
        {
            if (control == null)
            {
                control = RenbeviaParams.Instance.AppMainWindow;
            }
            if (control == null)
            {
                return;
            }
            // This method calls no ShowDialog itself; sizing and showing are left to the main
            // control's CreateCenterWindow.
            control.CreateCenterWindow(element, width, height);
        }


        /// <summary>
        /// ShowCustomDialog
        /// </summary>
        /// <param name="element"></param>
        /// <param name="panel"></param>
        /// <param name="button"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
		public static void ShowCustomDialog(UIElement element, System.Windows.Controls.UserControl panel, UIElement button, int width, int height)
        {
            if (control == null)
            {
                control = RenbeviaParams.Instance.AppMainWindow;
            }
            if (control == null)
            {
                return;
            }
            control.CreateCurrentWindow(element, panel, button, width, height);
        }


        #endregion

        /// <summary>
        /// CloseCurrentDialog
        /// </summary>
		public static void CloseCurrentDialog()
        {
            // Does nothing while control is still unresolved, that is, before any dialog path has
            // found the main window.
            if (control != null)
            {
                control.CloseDialogByStack();
            }
        }
        #region Dialog Button btn_event

        /// <summary>
        /// BtnConfirm_Click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void BtnConfirm_Click(object sender, RoutedEventArgs e)
        {
            // flag is written before the dialog closes, so ShowConfirmDialog returns this choice
            // once the modal call ends; the other three handlers follow the same order.
            flag = DialogResult.OK;
            CloseCurrentDialog();
        }
        /// <summary>
        /// BtnClose_Click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            flag = DialogResult.CACEL;
            CloseCurrentDialog();
        }
        /// <summary>
        /// BtnRetry_Click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void BtnRetry_Click(object sender, RoutedEventArgs e)
        {
            flag = DialogResult.RETRY;
            CloseCurrentDialog();
        }
        /// <summary>
        /// BtnExit_Click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void BtnExit_Click(object sender, RoutedEventArgs e)
        {
            flag = DialogResult.EXIT;
            CloseCurrentDialog();
        }
        #endregion

        /// <summary>
        /// 没有权限的时候提示！
        /// </summary>
        public static void ShowNoPermissionDialog()
        {
            // Goes through ShowPromptDialog, so it may be called from any thread.
            DialogTools.ShowPromptDialog(LanguagesHelper.GetString("NoPermission", "对不起， 您无权操作！"));
        }

        public static void ShowMaskDialog(string message, DoWorkEventHandler handler)
        {
            // Default mask colour; BrushConverter parses the string only when the mask is shown,
            // so any form it accepts works and an unparseable one throws there.
            ShowMaskDialog(message, handler, "#55000000");
        }

        public static void ShowMaskDialog(string message, DoWorkEventHandler handler, string maskColor)
        {
            if (control == null)
            {
                control = RenbeviaParams.Instance.AppMainWindow;
            }
            if (control == null)
            {
                return;
            }
            LoadingDialog loadingDialog = new LoadingDialog();
            loadingDialog.SetMessage(message);
            // The handler is only attached to the worker; this method does not start the worker
            // itself.
            loadingDialog.worker.DoWork += handler;
            // Created at 500x500 but maximised below; the close button, title and icon are cleared
            // and the window is disabled, so the user cannot dismiss it from its own title bar.
            WindowControl WindowControl = control.CreateDialog(loadingDialog, 500, 500);
            WindowControl.TitleBar.Cloase.Visibility = Visibility.Collapsed;
            WindowControl.TitleBar.WindowName.Text = "";
            WindowControl.TitleBar.WindowIcon.Source = null;
            WindowControl.Background = (Brush)new BrushConverter().ConvertFromString(maskColor);
            WindowControl.BorderThickness = new Thickness(0);
            WindowControl.WindowState = WindowState.Maximized;
            WindowControl.IsEnabled = false;
            WindowControl.Margin = new Thickness(0);
            WindowControl.ResizeMode = ResizeMode.NoResize;
            WindowControl.ShowDialog();
        }

        public static LoadingDialog ShowMaskDialog(UIElement ui, string message, DoWorkEventHandler handler)
        {
            // ui must sit under an AdornerLayer, because GetAdornerLayer returns null otherwise
            // and Add would then throw. The overlay covers ui only, not a window; nothing here
            // removes it, and the returned LoadingDialog gives the caller its worker.
            AdornerLayer layer = AdornerLayer.GetAdornerLayer(ui);
            ProgressAdorner adorner = new ProgressAdorner(ui, message);
            LoadingDialog loadingDialog = adorner.GetDialog();
            loadingDialog.worker.DoWork += handler;
            layer.Add(adorner);
            return loadingDialog;
        }

        /// <summary>
        /// ShowLoadingDialog
        /// </summary>
        /// <param name="message"></param>
        /// <param name="handler"></param>
		public static void ShowLoadingDialog(string message, DoWorkEventHandler handler)
        {

            if (control == null)
            {
                control = RenbeviaParams.Instance.AppMainWindow;
            }
            if (control == null)
            {
                return;
            }
            LoadingDialog loadingDialog = new LoadingDialog();
            loadingDialog.worker.DoWork += handler;
            //设置message参数
            loadingDialog.SetMessage(message);
            // A smaller 300x200 box with no mask colour; like ShowMaskDialog it hides the close
            // button and clears the title and icon.
            WindowControl WindowControl = control.CreateDialog(loadingDialog, 300, 200);
            WindowControl.TitleBar.Cloase.Visibility = Visibility.Collapsed;
            WindowControl.TitleBar.WindowName.Text = "";
            WindowControl.TitleBar.WindowIcon.Source = null;
            WindowControl.ResizeMode = ResizeMode.NoResize;
            WindowControl.ShowDialog();
        }

    }
}
