// Stand-in for Prism's Prism.Ioc container interfaces (Prism is not served by the package registry).
namespace Prism.Ioc
{
    /// <summary>
    /// Builds the registered types.
    /// </summary>
    public interface IContainerProvider
    {
        T Resolve<T>();
    }

    /// <summary>
    /// Registers types to the container.
    /// </summary>
    public interface IContainerRegistry
    {
        /// <summary>
        /// A new instance on each resolve.
        /// </summary>
        void Register<T>();
    }

    public interface IContainerExtension : IContainerProvider, IContainerRegistry
    {
    }
}
