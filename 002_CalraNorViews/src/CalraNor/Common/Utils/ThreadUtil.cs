/*
 * Runs reads and writes on WPF controls from any thread. DoOtherThreadTask checks whether the
 * caller owns the control's dispatcher; if not, it calls itself again through Dispatcher.Invoke on
 * the UI thread. The TypeOpera key picks a handler, and the read handlers hand results back by
 * writing into a ParamBean passed as value. DoEvents separately pumps pending dispatcher work on
 * the current thread.
 */
using CalraNor.Common.Types;
using CalraNor.Views.Common.Beans;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using CalraNor.Views.Items;

namespace CalraNor.Common.Utils
{
    public class ThreadUtil
    {

        private static ThreadUtil instance;

        public static ThreadUtil Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ThreadUtil();
                }
                return instance;
            }
        }
        private delegate void DelDoValue(UserControl control,UIElement element, TypeOpera key, object value);

        private DelDoValue delAction = null;

        public ThreadUtil()
        {
            // Delegate pointing back at DoOtherThreadTask, built once so each cross-thread call
            // reuses it.
            delAction = new DelDoValue(DoOtherThreadTask);
        }

        /// <summary>
        /// 执行线程
        /// </summary>
        /// <param name="control"></param>
        /// <param name="element"></param>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void DoOtherThreadTask(UserControl control, UIElement element, TypeOpera key, object value)
        {
            // CheckAccess is true only on the thread that owns the control's dispatcher, the only
            // thread allowed to touch element.
            if (control.CheckAccess())
            {
                switch (key)
                {
                    case TypeOpera.KEY_SET_VALUE:
                        HandleSetValue(element, value);
                        break;

                    case TypeOpera.KEY_GET_VALUE:
                        HandleGetValue(element, value);
                        break;

                    case TypeOpera.KEY_GET_NAME:
                        HandleGetName(element, value);
                        break;

                    case TypeOpera.KEY_SHOW_DIALOG:
                        HandleShowDialog(element, value);
                        break;
                }
            }
            else
            {
                // Invoke blocks until the UI thread has run the call, so a get operation's
                // ParamBean is filled before this returns.
                control.Dispatcher.Invoke(delAction, control, element, key, value);
            }
        }

        /// <summary>
        /// 展示Dialog
        ///     value:string:提示内容
        /// </summary>
        /// <param name="element"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        private void HandleShowDialog(UIElement element, object value)
        {
            // A value that is not a string is ignored and no dialog appears.
            if (value is string)
            {
                DialogTools.ShowPromptDialog(value.ToString());
            }
        }

        /// <summary>
        /// 获取Name
        /// </summary>
        /// <param name="element"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        private void HandleGetName(UIElement element, object value)
        {
            // value must be a ParamBean and element a FrameworkElement; otherwise the casts throw
            // InvalidCastException.
            ParamBean param = (ParamBean)value;
            param.value=((FrameworkElement)element).Name;
        }

        /// <summary>
        ///  获取Value
        /// </summary>
        /// <param name="element"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        private void HandleGetValue(UIElement element, object value)
        {
            ParamBean param = (ParamBean)value;
            // Types are tested in order, and an element matching none leaves param.value
            // unchanged. A PasswordBox yields a SecureString rather than plain text.
            if (element is TextBox)
            {
                param.value =((TextBox)element).Text;
            }
            else if (element is PasswordBox)
            {
                param.value = ((PasswordBox)element).SecurePassword;
            }
            else if (element is Label)
            {
                param.value = ((Label)element).Content;
            }
            else if (element is TextBlock)
            {
                param.value = ((TextBlock)element).Text;
            }
            else if (element is Image)
            {
                param.value = ((Image)element).Source;
            }
        }

        /// <summary>
        ///  设置
        /// </summary>
        /// <param name="element"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        private void HandleSetValue(UIElement element, object value)
        {
            // Text controls take value.ToString(), so value must be non-null; an Image needs value
            // to be a BitmapImage.
            if (element is TextBox)
            {
                ((TextBox)element).Text = value.ToString();
            }
            else if (element is Label)
            {
                ((Label)element).Content = value.ToString();
            }
            else if (element is TextBlock)
            {
                ((TextBlock)element).Text = value.ToString();
            }
            else if (element is Image)
            {
                ((Image)element).Source = (BitmapImage)value;
            }
        }

        /// <summary>
        /// 延迟
        /// </summary>
        public static void DoEvents()
        {
            // Queues ExitFrames at Background priority, below input and rendering. PushFrame then
            // runs a nested loop that processes higher-priority pending work until ExitFrames ends
            // it.
            var frame = new DispatcherFrame();
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background,
                 new DispatcherOperationCallback(ExitFrames), frame);

            try
            {
                // PushFrame throws InvalidOperationException when, for example, the dispatcher has
                // shut down; DoEvents then simply returns.
                Dispatcher.PushFrame(frame);
            }
            catch (InvalidOperationException) { }
        }

        /// <summary>
        /// Setting Continue to false stops the nested loop started by PushFrame.
        /// </summary>
        private static object ExitFrames(object frame)
        {
            ((DispatcherFrame)frame).Continue = false;
            return null;
        }
    }
}
