// Stand-in for Prism's Prism.Regions.IRegion (Prism is not served by the package registry).
namespace Prism.Regions
{
    /// <summary>
    /// A named place that holds views, at most one of them active.
    /// </summary>
    public interface IRegion
    {
        string Name { get; }

        /// <summary>
        /// The view added under that name, or null.
        /// </summary>
        object GetView(string viewName);

        void Add(object view, string viewName);

        void Remove(object view);

        void Activate(object view);

        void Deactivate(object view);
    }
}
