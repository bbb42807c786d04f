// Stand-in for Prism's RegionManager.RegionName attached property with its TabControl (Selector)
// adapter (Prism is not served by the package registry). Kept apart from RegionManager so that
// the region classes load no WPF type.
using Prism.Ioc;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Prism.Regions
{
    /// <summary>
    /// RegionName on a TabControl creates a region of that name in the container's region
    /// manager; the tabs show its views, and the selected tab is its active view.
    /// </summary>
    public static class TabControlRegion
    {
        public static readonly DependencyProperty RegionNameProperty = DependencyProperty.RegisterAttached(
            "RegionName", typeof(string), typeof(TabControlRegion), new PropertyMetadata(null, OnRegionNameChanged));

        public static string GetRegionName(DependencyObject element)
        {
            return (string)element.GetValue(RegionNameProperty);
        }

        public static void SetRegionName(DependencyObject element, string value)
        {
            element.SetValue(RegionNameProperty, value);
        }

        private static void OnRegionNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The designer has no container.
            if (!(d is TabControl tabControl) || !(e.NewValue is string name) || ContainerLocator.Container == null)
            {
                return;
            }

            Region region = new Region(name);
            ContainerLocator.Container.Resolve<IRegionManager>().Regions.Add(region);
            tabControl.ItemsSource = region.Views;

            ((INotifyCollectionChanged)region.ActiveViews).CollectionChanged += (sender, args) =>
            {
                object active = region.ActiveViews.FirstOrDefault();
                if (active != null)
                {
                    tabControl.SelectedItem = active;
                }
            };

            tabControl.SelectionChanged += (sender, args) =>
            {
                // SelectionChanged also bubbles up from selectors inside the tabs.
                object selected = tabControl.SelectedItem;
                if (args.OriginalSource == tabControl && selected != null && !region.ActiveViews.Contains(selected))
                {
                    region.Activate(selected);
                }
            };
        }
    }
}
