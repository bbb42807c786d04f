// Stand-in for HandyControl's HandyControl.Data.CancelRoutedEventArgs (HandyControl is not served by
// the package registry).
using System.Windows;

namespace HandyControl.Data
{
    /// <summary>
    /// Routed event arguments whose handlers may cancel the action.
    /// </summary>
    public class CancelRoutedEventArgs : RoutedEventArgs
    {
        public CancelRoutedEventArgs(RoutedEvent routedEvent, object source)
            : base(routedEvent, source)
        {
        }

        public bool Cancel { get; set; }
    }
}
