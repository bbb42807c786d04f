// Stand-in for Prism's PrismApplication (Prism is not served by the package registry).
using Prism.Events;
using Prism.Ioc;
using Prism.Regions;
using System.Windows;

namespace Prism
{
    /// <summary>
    /// Application base: builds the container with the region manager and event aggregator,
    /// lets the application register its types, then shows the shell.
    /// </summary>
    public abstract class PrismApplication : Application
    {
        protected IContainerProvider Container { get; private set; }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            ContainerExtension container = new ContainerExtension();
            container.RegisterInstance<IContainerExtension>(container);
            container.RegisterInstance<IContainerProvider>(container);
            container.RegisterSingleton<IRegionManager, RegionManager>();
            container.RegisterSingleton<IEventAggregator, EventAggregator>();
            ContainerLocator.SetContainerExtension(container);
            Container = container;

            RegisterTypes(container);

            Window shell = CreateShell();
            MainWindow = shell;
            shell.Show();
        }

        protected abstract Window CreateShell();

        protected abstract void RegisterTypes(IContainerRegistry containerRegistry);
    }
}
