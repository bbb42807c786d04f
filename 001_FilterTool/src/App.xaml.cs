/*
 * Starts the Prism application. It loads shared data and the saved filter conditions, then lets
 * Prism register the main window and view models and resolve the main window as the shell.
 */
using FilterTool.Data;
using FilterTool.ViewModels;
using FilterTool.Views;
using FilterTool.Views.Config;
using Prism;
using Prism.Ioc;
using System.Windows;

namespace FilterTool
{
    /// <summary>
    /// 程序入口: 读取设置和保存的过滤条件, 注册视图和视图模型, 显示主窗口
    /// </summary>
    public partial class App : PrismApplication
    {
        protected override void OnStartup (StartupEventArgs e)
        {
            GlobalData.Init();
            ConfigData.Load();
            // Both loads run before this call because base.OnStartup registers the types and
            // creates the shell, so the data exists before any view model is resolved.
            base.OnStartup(e);
        }

        protected override Window CreateShell ()
        {
            return Container.Resolve<MainWindow>();
        }

        protected override void RegisterTypes (IContainerRegistry containerRegistry)
        {
            // Register is transient, so each Resolve builds a new instance; every PanelServerInfo
            // tab gets its own view model.
            containerRegistry.Register<MainWindow>();
            containerRegistry.Register<MainWindowViewModel>();
            containerRegistry.Register<PanelMainViewModel>();
            containerRegistry.Register<PanelServerInfoViewModel>();
        }
    }
}
