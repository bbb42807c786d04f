// Stand-in for Prism's Prism.Regions.IRegionManager (Prism is not served by the package registry).
namespace Prism.Regions
{
    /// <summary>
    /// Holds the regions of the application by name.
    /// </summary>
    public interface IRegionManager
    {
        IRegionCollection Regions { get; }
    }

    /// <summary>
    /// Regions by name.
    /// </summary>
    public interface IRegionCollection
    {
        /// <summary>
        /// Throws KeyNotFoundException when no region has that name.
        /// </summary>
        IRegion this[string regionName] { get; }

        void Add(IRegion region);
    }
}
