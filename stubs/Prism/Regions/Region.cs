// Stand-in for Prism's Prism.Regions.SingleActiveRegion (Prism is not served by the package registry).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Prism.Regions
{
    /// <summary>
    /// Region with one active view at a time, as Prism uses for a TabControl.
    /// </summary>
    public class Region : IRegion
    {
        private readonly ObservableCollection<object> _views = new ObservableCollection<object>();
        private readonly ObservableCollection<object> _activeViews = new ObservableCollection<object>();
        private readonly Dictionary<string, object> _namedViews = new Dictionary<string, object>();

        public Region(string name)
        {
            Name = name;
            Views = new ReadOnlyObservableCollection<object>(_views);
            ActiveViews = new ReadOnlyObservableCollection<object>(_activeViews);
        }

        public string Name { get; }

        public ReadOnlyObservableCollection<object> Views { get; }

        public ReadOnlyObservableCollection<object> ActiveViews { get; }

        public object GetView(string viewName)
        {
            return _namedViews.TryGetValue(viewName, out object view) ? view : null;
        }

        public void Add(object view, string viewName)
        {
            if (view == null)
            {
                throw new ArgumentNullException(nameof(view));
            }
            if (_namedViews.ContainsKey(viewName))
            {
                throw new InvalidOperationException($"Region {Name} already contains a view named {viewName}.");
            }
            _namedViews.Add(viewName, view);
            _views.Add(view);
        }

        public void Remove(object view)
        {
            CheckMember(view);
            _activeViews.Remove(view);
            _views.Remove(view);
            _namedViews.Remove(_namedViews.First(pair => pair.Value == view).Key);
        }

        /// <summary>
        /// Activates the view and deactivates the one active before.
        /// </summary>
        public void Activate(object view)
        {
            CheckMember(view);
            if (_activeViews.Contains(view))
            {
                return;
            }
            foreach (object active in _activeViews.ToList())
            {
                Deactivate(active);
            }
            _activeViews.Add(view);
        }

        /// <summary>
        /// A deactivated view whose KeepAlive (on the view or its DataContext) is false leaves the
        /// region.
        /// </summary>
        public void Deactivate(object view)
        {
            CheckMember(view);
            if (_activeViews.Remove(view) && !KeepAlive(view))
            {
                Remove(view);
            }
        }

        private void CheckMember(object view)
        {
            if (view == null || !_views.Contains(view))
            {
                throw new ArgumentException("The region does not contain the specified view.", nameof(view));
            }
        }

        private static bool KeepAlive(object view)
        {
            // DataContext is read by name so that this class loads no WPF type.
            object model = view.GetType().GetProperty("DataContext")?.GetValue(view);
            IRegionMemberLifetime lifetime = view as IRegionMemberLifetime ?? model as IRegionMemberLifetime;
            return lifetime?.KeepAlive ?? true;
        }
    }
}
