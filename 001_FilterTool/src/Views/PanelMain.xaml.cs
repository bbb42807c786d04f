/*
 * The main panel resolves its view model from the Prism container. It routes the tab control's
 * closing and closed events to the view model's ClosingCmd and ClosedCmd.
 */
using FilterTool.ViewModels;
using HandyControl.Data;
using Prism.Ioc;
using System;
using System.Windows;
using System.Windows.Controls;

namespace FilterTool.Views
{
    /// <summary>
    /// 主面板: 条件输入, 操作按钮和规则页签
    /// </summary>
    public partial class PanelMain : UserControl
    {
        public PanelMain ()
        {
            InitializeComponent();

            PanelMainViewModel viewModel = ContainerLocator.Container.Resolve<PanelMainViewModel>();
            DataContext = viewModel;

            // The tab's closing and closed events carry its view as OriginalSource.
            MainTab.AddHandler(HandyControl.Controls.TabItem.ClosingEvent,
                new EventHandler<CancelRoutedEventArgs>((sender, e) => viewModel.ClosingCmd.Execute(e)));
            MainTab.AddHandler(HandyControl.Controls.TabItem.ClosedEvent, new RoutedEventHandler((sender, e) =>
            {
                // The command runs first, and then the closed tab's view is disposed if it
                // implements IDisposable; for example, PanelServerInfo removes its broadcast
                // listener there.
                viewModel.ClosedCmd.Execute(e);
                (e.OriginalSource as IDisposable)?.Dispose();
            }));
        }
    }
}
