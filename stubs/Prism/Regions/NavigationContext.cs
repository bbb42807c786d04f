// Stand-in for Prism's Prism.Regions.NavigationContext (Prism is not served by the package registry).
namespace Prism.Regions
{
    /// <summary>
    /// Passed to navigation targets; nothing in this application navigates by URI, so it carries
    /// no data here.
    /// </summary>
    public class NavigationContext
    {
    }
}
