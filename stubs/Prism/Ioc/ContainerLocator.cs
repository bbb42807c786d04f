// Stand-in for Prism's Prism.Ioc.ContainerLocator (Prism is not served by the package registry).
namespace Prism.Ioc
{
    /// <summary>
    /// The application's container, for views that XAML creates.
    /// </summary>
    public static class ContainerLocator
    {
        /// <summary>
        /// Null until PrismApplication starts.
        /// </summary>
        public static IContainerProvider Container { get; private set; }

        internal static void SetContainerExtension(IContainerExtension container)
        {
            Container = container;
        }
    }
}
