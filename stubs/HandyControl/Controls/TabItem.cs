// Stand-in for HandyControl's HandyControl.Controls.TabItem (HandyControl is not served by the
// package registry).
using HandyControl.Data;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace HandyControl.Controls
{
    /// <summary>
    /// Tab with a close button in its header. The button raises Closing and then Closed, both
    /// with the tab's content as source; removing the tab is left to the handlers.
    /// </summary>
    public class TabItem : System.Windows.Controls.TabItem
    {
        public static readonly RoutedEvent ClosingEvent = EventManager.RegisterRoutedEvent(
            "Closing", RoutingStrategy.Bubble, typeof(EventHandler<CancelRoutedEventArgs>), typeof(TabItem));

        public static readonly RoutedEvent ClosedEvent = EventManager.RegisterRoutedEvent(
            "Closed", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(TabItem));

        private static readonly RoutedCommand CloseCommand = new RoutedCommand("Close", typeof(TabItem));

        private static readonly DataTemplate CloseHeaderTemplate = CreateHeaderTemplate();

        public TabItem()
        {
            // In HandyControl the close button appears only when ShowCloseButton is set; this
            // header template always shows it.
            HeaderTemplate = CloseHeaderTemplate;
            CommandBindings.Add(new CommandBinding(CloseCommand, (sender, e) => Close()));
        }

        private void Close()
        {
            // Closed always follows Closing here, because this stub's CancelRoutedEventArgs has no
            // Cancel flag to check. In HandyControl, a Closing handler that sets Cancel stops the
            // close.
            RaiseEvent(new CancelRoutedEventArgs(ClosingEvent, Content));
            RaiseEvent(new RoutedEventArgs(ClosedEvent, Content));
        }

        private static DataTemplate CreateHeaderTemplate()
        {
            FrameworkElementFactory header = new FrameworkElementFactory(typeof(ContentPresenter));
            header.SetBinding(ContentPresenter.ContentProperty, new Binding());
            header.SetValue(VerticalAlignmentProperty, VerticalAlignment.Center);

            FrameworkElementFactory close = new FrameworkElementFactory(typeof(Button));
            close.SetValue(ContentProperty, "×");
            close.SetValue(ButtonBase.CommandProperty, CloseCommand);
            close.SetValue(MarginProperty, new Thickness(6, 0, 0, 0));
            close.SetValue(PaddingProperty, new Thickness(4, 0, 4, 0));
            close.SetValue(BackgroundProperty, Brushes.Transparent);
            close.SetValue(BorderThicknessProperty, new Thickness(0));

            FrameworkElementFactory panel = new FrameworkElementFactory(typeof(StackPanel));
            panel.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            panel.AppendChild(header);
            panel.AppendChild(close);

            DataTemplate template = new DataTemplate { VisualTree = panel };
            template.Seal();
            return template;
        }
    }
}
