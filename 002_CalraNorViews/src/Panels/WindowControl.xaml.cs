/*
 * Runs a borderless window from its own title bar, handling minimize, maximize, close,
 * double-click and drag. When mainControl is set, minimize, maximize and close, including the
 * double-click toggle, are handed to it with this window. Otherwise the window changes its own
 * state.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace CalraNor.Views.Panels
{
    /// <summary>
    /// WindowControl.xaml 的交互逻辑
    /// </summary>
    public partial class WindowControl : Window
    {
        private int clickCount = 0;

        /// <summary>
        /// Set by the owner after construction; while it is null the window manages itself.
        /// </summary>
        public MainControl mainControl = null;

        public WindowControl()
        {
            InitializeComponent();

            TitleBar.MinSize.Click += MinSize_Click;
            TitleBar.MaxSize.Click += MaxSize_Click;
            TitleBar.Cloase.Click += Cloase_Click;
            TitleBar.WindowName.MouseDown += TitleBar_MouseDown;
            TitleBar.WindowName.MouseMove += TitleBar_MouseMove;
        }

        private void MinSize_Click(object sender, RoutedEventArgs e)
        {
            if (mainControl == null)
            {
                WindowState = WindowState.Minimized;
            }
            else
            {
                mainControl.DoMinSizeClick(this);
            }
        }

        private void MaxSize_Click(object sender, RoutedEventArgs e)
        {
            if (mainControl == null)
            {
                if (WindowState == WindowState.Maximized)
                {
                    WindowState = WindowState.Normal;
                }
                else
                {
                    WindowState = WindowState.Maximized;
                }
            }
            else
            {
                mainControl.DoMaxSizeClick(this);
            }
        }

        private void Cloase_Click(object sender, RoutedEventArgs e)
        {
            if (mainControl == null)
            {
                Close();
            }
            else
            {
                DoClose();
            }
        }

        public void DoClose()
        {
            // Requires mainControl to be set; it is told about the window before the window
            // closes.
            mainControl.DoClose(this);
            Close();
        }

        private void TitleBar_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Each press adds to the count and starts a 300 ms timer that resets it. A second
            // press inside that time makes the count 2, which is even, so the window toggles. A
            // press after the timer has fired starts again from 1.
            clickCount++;
            DispatcherTimer timer = new DispatcherTimer();
            timer.Interval = new TimeSpan(0, 0, 0, 0, 300);
            timer.Tick += (s, args) =>
            {
                timer.IsEnabled = false;
                clickCount = 0;
            };
            timer.IsEnabled = true;
            if (clickCount % 2 == 0)
            {
                timer.IsEnabled = false;
                clickCount = 0;
                if (mainControl == null)
                {
                    WindowState = WindowState == WindowState.Maximized ? WindowState.Normal : WindowState.Maximized;
                }
                else
                {
                    mainControl.DoMaxSizeClick(this);
                }
            }
        }

        private void TitleBar_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // DragMove only runs while the left button is down, since WPF throws otherwise.
                DragMove();
            }
        }
    }
}
