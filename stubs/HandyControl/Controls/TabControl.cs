// Stand-in for HandyControl's HandyControl.Controls.TabControl (HandyControl is not served by the
// package registry).
using System.Windows;

namespace HandyControl.Controls
{
    /// <summary>
    /// TabControl whose tabs have a close button (see TabItem).
    /// </summary>
    public class TabControl : System.Windows.Controls.TabControl
    {
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new TabItem();
        }
    }
}
