// Stand-in for HandyControl's HandyControl.Data.CancelRoutedEventArgs (HandyControl is not served by
// the package registry).
using System.Windows;

namespace HandyControl.Data
{
    /// <summary>
    /// Routed event arguments of an action that is about to happen.
    /// </summary>
    public class CancelRoutedEventArgs : RoutedEventArgs
    {
        public CancelRoutedEventArgs(RoutedEvent routedEvent, object source)
            : base(routedEvent, source)
        {
        }
    }
}
