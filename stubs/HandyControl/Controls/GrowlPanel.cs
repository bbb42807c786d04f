// Stand-in for HandyControl's Growl container panel (HandyControl is not served by the package
// registry).
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace HandyControl.Controls
{
    /// <summary>
    /// Shows each Growl message while it is loaded, newest on top, for a few seconds.
    /// </summary>
    public class GrowlPanel : StackPanel
    {
        private static readonly TimeSpan ShowTime = TimeSpan.FromSeconds(4);

        public GrowlPanel()
        {
            Loaded += (sender, e) => Growl.Received += OnReceived;
            Unloaded += (sender, e) => Growl.Received -= OnReceived;
        }

        private void OnReceived(string message, bool isError)
        {
            // Growl may be called from a worker thread.
            Dispatcher.BeginInvoke(new Action(() => Show(message, isError)));
        }

        private void Show(string message, bool isError)
        {
            Border item = new Border
            {
                Background = isError ? Brushes.IndianRed : Brushes.SeaGreen,
                CornerRadius = new CornerRadius(4),
                Margin = new Thickness(0, 0, 0, 6),
                Padding = new Thickness(12, 8, 12, 8),
                MaxWidth = 360,
                Child = new TextBlock { Text = message, Foreground = Brushes.White, TextWrapping = TextWrapping.Wrap },
            };
            Children.Insert(0, item);

            DispatcherTimer timer = new DispatcherTimer { Interval = ShowTime };
            timer.Tick += (sender, e) =>
            {
                timer.Stop();
                Children.Remove(item);
            };
            timer.Start();
        }
    }
}
