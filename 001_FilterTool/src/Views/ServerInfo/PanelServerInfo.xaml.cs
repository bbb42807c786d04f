/*
 * Shows the filtered lines for a single rule key. Each tab subscribes to ServerInfoBroadcast in
 * its constructor and appends lines whose MethodName equals its key. It unsubscribes in Dispose,
 * which PanelMain calls when the tab closes.
 */
using CalraNor.Common.Utils;
using FilterTool.ViewModels;
using FilterTool.Views.Common;
using Prism.Ioc;
using SimbaClient.Core.Constant;
using System;
using System.Windows.Controls;

namespace FilterTool.Views.ServerInfo
{
    /// <summary>
    /// 规则页签: 显示过滤广播中属于本规则键值的行
    /// </summary>
    public partial class PanelServerInfo : UserControl, IDisposable
    {
        private readonly string _key;

        /// <param name="key">规则键值 "RuleName:Index", 也是页签标题</param>
        public PanelServerInfo (string key)
        {
            InitializeComponent();
            _key = key;

            // App registers the view model as transient, so each tab gets its own instance and its
            // own Title.
            PanelServerInfoViewModel viewModel = ContainerLocator.Container.Resolve<PanelServerInfoViewModel>();
            viewModel.Title = key;
            DataContext = viewModel;

            Broadcast.AddListener<BroadcastEntity<string>>(BroadcastDefine.ServerInfoBroadcast, OnBroadcast);
        }

        /// <summary>
        /// 页签关闭后不再接收
        /// </summary>
        public void Dispose ()
        {
            Broadcast.RemoveListener<BroadcastEntity<string>>(BroadcastDefine.ServerInfoBroadcast, OnBroadcast);
        }

        private void OnBroadcast (BroadcastEntity<string> entity)
        {
            // The handler is given broadcasts for every key and keeps only its own. A tab keyed
            // "err:2" ignores a line sent as "warn:0".
            if (entity.MethodName == _key)
            {
                // Broadcasts arrive on the filter's worker thread.
                Dispatcher.BeginInvoke(new Action(() => LineBox.AppendText(entity.MethodParams + Environment.NewLine)));
            }
        }
    }
}
