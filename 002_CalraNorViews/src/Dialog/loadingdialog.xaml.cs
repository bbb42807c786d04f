/*
 * Shows a message while a background job runs. The job's work is not attached here, so callers add
 * it to the public worker before the control loads. Loaded starts the worker, and completion
 * closes the current dialog through DialogTools.
 */
using CalraNor.Common.Types;
using CalraNor.Common.Utils;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace CalraNor.Views.Dialog
{
    /// <summary>
    /// LoadingDialog.xaml 的交互逻辑
    /// </summary>
    public partial class LoadingDialog : UserControl
    {
        public BackgroundWorker worker;

        public LoadingDialog()
        {
            InitializeComponent();
            worker = new BackgroundWorker();
            worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
        }

        private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Items.DialogTools.CloseCurrentDialog();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // RunWorkerAsync throws while the worker is busy, so a second Loaded event during the
            // job is ignored.
            if (!worker.IsBusy)
            {
                worker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// 设置提示文本
        /// </summary>
        /// <param name="message">提示文本</param>
        public void SetMessage(String message)
        {
            TbMessages.Text = message;
        }

        public void SetCurrentMessage(string message)
        {
            // Unlike SetMessage, the text change goes through ThreadUtil, and DoEvents then
            // processes pending events.
            ThreadUtil.Instance.DoOtherThreadTask(this, TbMessages, TypeOpera.KEY_SET_VALUE, message);
            ThreadUtil.DoEvents();
        }
    }
}
