// Stand-in for Prism's Prism.Regions.IRegionMemberLifetime (Prism is not served by the package registry).
namespace Prism.Regions
{
    /// <summary>
    /// Implemented by a view or its view model: false removes the view from its region when it
    /// is deactivated.
    /// </summary>
    public interface IRegionMemberLifetime
    {
        bool KeepAlive { get; }
    }
}
