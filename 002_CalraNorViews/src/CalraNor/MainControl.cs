/*
 * Hosts the application's work area inside a custom title bar and shows each named control from
 * WindowManage either in the central PanelContainer or in its own owned WindowControl. Requests
 * from ShowPanel, ShowWindow, ShowAuto, the public LoadNewPanelControl and F12 with a user set
 * reach the private LoadNewPanelControl, which adds a task bar item on first use and otherwise
 * reloads the existing item. Opened windows are registered under their control name, so later
 * requests find them with FindName, and they are placed with a shared cascade offset that grows on
 * open and shrinks in DoClose. Most window methods rely on mainWindow, which SetMainWindows sets.
 * Modal dialogs are pushed on dialogStack so that CloseDialogByStack closes the newest one.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using CalraNor.Common.Log;
using CalraNor.Common.Model;
using CalraNor.Common.Utils;
using CalraNor.Views.Common;
using CalraNor.Views.Common.Types;
using CalraNor.Views.Items;
using CalraNor.Views.Panels;
using CalraNor.Views.Panels.Controls;
using CalraNor.Views.Panels.Controls.Table;
using System.Windows.Threading;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Windows.Input;

namespace CalraNor
{
    /// <summary>
    /// MainControl.xaml 的交互逻辑
    /// </summary>
    public partial class MainControl : UserControl
    {
        /// <summary>
        /// Singletons cached at construction; GetWindowManage and GetStyleManage hand them out.
        /// </summary>
        private WindowManage winManage;
        private StyleManage styleManage;

        /// <summary>
        /// True in normal operation; ReLoadByPanel clears it only while closing a window whose
        /// control is moving into the panel, and DoClose removes the task bar item only while it is
        /// true.
        /// </summary>
        public bool isAllClosed = true;//是否完全关闭了窗口

        /// <summary>
        /// Host window set by SetMainWindows; its OwnedWindows are the control windows opened by
        /// LoadNewPanelControlByNewWindow, and its content becomes the custom title bar.
        /// </summary>
        public Window mainWindow;

        /// <summary>
        /// 列表项拖动时要移动的范围，目前设置为整个MAINCONTROL窗口内
        /// </summary>
        private FrameworkElement _dragScope;

        /// <summary>
        /// 列表项拖动时的移动提示工具
        /// </summary>
        private MoveListItemTool _adorner;

        /// <summary>
        /// The effect control
        /// </summary>
        private AdornerLayer _layer;

        /// <summary>
        /// Created in UserControl_Loaded; DoOtherThreadTask passes it to the dispatcher.
        /// </summary>
        private DelDoOtherThreadTask delDoOtherThreadTask;

        /// <summary>
        /// Written in DragScope_PreviewDragOver with the cursor's Y position inside the drag scope,
        /// so it holds the latest vertical position of a task bar item drag.
        /// </summary>
        public double list_item_position_top = 0;//列表项拖动时的现在与移动前的差距

        public MainControl()
        {
            // Published before InitializeComponent, so the instance is reachable through
            // RenbeviaParams while the XAML content is built.
            RenbeviaParams.Instance.AppMainWindow = this;
            InitializeComponent();

            winManage = WindowManage.Instance;
            styleManage = StyleManage.Instance;
            // Holds the dialogs made by CreateCurrentWindow, CreateCenterWindow and CreateDialog;
            // CloseDialogByStack pops them last in, first out.
            this.dialogStack = new Stack<WindowControl>();
        }

        public void SetMainWindows(Window window, string title, string version)
        {
            // The title is stored and shown only when present; spaces are removed from the window
            // caption and the version is appended, so "Sales Desk" with version v becomes
            // "SalesDesk v".
            if (!Util.IsNull(title))
            {
                RenbeviaParams.Title = title;
                window.Title = title.Replace(" ", "") + " " + version;
            }

            if (!Util.IsNull(version))
            {
                RenbeviaParams.Version = version;
            }

            this.mainWindow = window;

            // F12 handling in MainWindow_KeyDown depends on this subscription.
            this.mainWindow.KeyDown += MainWindow_KeyDown;

            // Must follow the caption assignment, because InitTitleBar copies mainWindow.Title and
            // Icon into the title bar.
            InitTitleBar();

            // The loading panel is the container's content until a control replaces it.
            this.PanelContainer.Children.Add(new PanelLoading());
        }

        public void SetLoginBackground(string name)
        {
            try
            {
                PanelLogin panelLogin = winManage.GetControlByName("Login") as PanelLogin;
                if (panelLogin != null)
                {
                    // The file name is resolved against the current working directory; any
                    // exception while building the image is logged and the background stays
                    // unchanged.
                    panelLogin.SetLoginBackground(new BitmapImage(new Uri(System.IO.Path.GetFullPath("./Resources/" + name))));
                }
            }
            catch (Exception exp)
            {
                Logger.LogError("SetLoginBackground", "Error setting background image:" + exp.Message);
            }
        }

        /// <summary>
        /// These setters forward to ModelManage; the three that change visible bars also pass this
        /// control along.
        /// </summary>
        public void SetShowSql(bool flag)
        {
            ModelManage.Instance.SetShowSql(flag);
        }

        public void SetCatchError(bool flag)
        {
            ModelManage.Instance.SetCatchError(flag);
        }

        public void SetLayoutMode(LayoutMode mode)
        {
            ModelManage.Instance.SetLayoutMode(mode);
        }

        public void SetToolsBarShow(bool flag)
        {
            ModelManage.Instance.SetToolsBarShow(this, flag);
        }

        public void SetShortcutShow(bool flag)
        {
            ModelManage.Instance.SetShortcutShow(this, flag);
        }

        public void SetMenuShow(bool flag)
        {
            ModelManage.Instance.SetMenuShow(this, flag);
        }

        public void SetHomePage(string name)
        {
            RenbeviaParams.Instance.HomePage = name;       
        }

        private void InitTitleBar()
        {
            // With the system chrome removed, the PanelTitleBar wired below supplies minimize,
            // maximize, close and dragging.
            mainWindow.WindowStyle = WindowStyle.None;

            PanelTitleBar titleBar = new PanelTitleBar();
            titleBar.Background = styleManage.GetTitleBackground();

            titleBar.MinSize.Click += MinSize_Click;
            titleBar.MaxSize.Click += MaxSize_Click;
            titleBar.Cloase.Click += Cloase_Click;

            titleBar.WindowName.MouseDown += TitleBar_MouseDown;
            titleBar.WindowName.MouseMove += TitleBar_MouseMove;

            titleBar.WindowIcon.Source = mainWindow.Icon;

            titleBar.WindowName.Text = mainWindow.Title;

            // This control becomes the title bar's content and the title bar becomes the window's
            // content, so the window shows the title bar above the work area.
            titleBar.PanelContent.Children.Add(this);

            mainWindow.Content = titleBar;
        }

        private void MinSize_Click(object sender, RoutedEventArgs e)
        {
            this.mainWindow.WindowState = WindowState.Minimized;
        }

        private void MaxSize_Click(object sender, RoutedEventArgs e)
        {
            if (this.mainWindow.WindowState == WindowState.Maximized)
            {
                this.mainWindow.WindowState = WindowState.Normal;
            }
            else
            {
                this.mainWindow.WindowState = WindowState.Maximized;
            }
        }

        private void Cloase_Click(object sender, RoutedEventArgs e)
        {
            this.mainWindow.Close();
        }
        /// <summary>
        /// Counts title presses within the current 300 ms span; cleared by a timer tick or by a
        /// detected double press.
        /// </summary>
        int titleClickCount = 0;
        private void TitleBar_MouseDown(object sender, MouseButtonEventArgs e)
        {
            titleClickCount++;
            // Each press starts its own timer; when a timer ticks it stops itself and clears the
            // count, so a press after 300 ms starts again at 1.
            DispatcherTimer timer = new DispatcherTimer();
            timer.Interval = new TimeSpan(0, 0, 0, 0, 300);
            timer.Tick += (s, e1) =>
            {
                timer.IsEnabled = false;
                titleClickCount = 0;

            };
            timer.IsEnabled = true;

            // Example: the first press sets the count to 1; a second press within 300 ms makes it
            // 2, which is even, so the window toggles between maximized and normal and the count
            // returns to 0. The first press's timer still ticks later and clears an already zero
            // count.
            if (titleClickCount % 2 == 0)
            {
                timer.IsEnabled = false;
                titleClickCount = 0;
                this.mainWindow.WindowState = this.mainWindow.WindowState == WindowState.Maximized ? WindowState.Normal : WindowState.Maximized;
            }
    }

        private void TitleBar_MouseMove(object sender, MouseEventArgs e)
        {
            // DragMove is only valid while the left button is down, hence the check.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                mainWindow.DragMove();
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            delDoOtherThreadTask = new DelDoOtherThreadTask(DoOtherThreadTask);
        }

        public WindowManage GetWindowManage()
        {
            return winManage;
        }

        public StyleManage GetStyleManage()
        {
            return styleManage;
        }

        public PanelShortcut GetShortcut()
        {
            return PanelShortcut;
        }

        /// <summary>
        /// Cascade offset in pixels added to each placed window; SetWindowPosition raises both by
        /// 10, DoClose lowers both by 10 and clamps at 0, SetOpenOrder and SetOpenCenter reset
        /// them.
        /// </summary>
        int cascadeTop = 0;
        int cascadeLeft = 0;

        private void SetWindowPosition(WindowControl w)
        {   
            w.WindowStartupLocation = WindowStartupLocation.Manual;
            // The window sits right of the navigation panel and below the stacked menu, shortcut
            // and tool bars plus a fixed 25. Example: navigation 200 wide, bars 30, 40 and 35
            // high, offsets 0 gives Left 200 and Top 130; the next window gets 210 and 140.
            w.Left = this.PanelNaviga.ActualWidth + cascadeLeft;
            w.Top = this.PanelMenu.ActualHeight + this.PanelShortcuts.ActualHeight + this.PanelTools.ActualHeight + 25 + cascadeTop;
            cascadeLeft += 10 ;
            cascadeTop += 10;
        }

        private void DoOtherThreadTask(UIElement element, string key, string value)
        {
            // Off the UI thread the method calls itself again through the dispatcher with the same
            // arguments; Invoke waits until that call has run.
            if (!this.CheckAccess())
            {
                this.Dispatcher.Invoke(this.delDoOtherThreadTask, element, key, value);
            }
        }

        private delegate void DelDoOtherThreadTask(UIElement element, string key, string value);

        /// <summary>
        /// 将指定窗口放置到最上层
        /// </summary>
        /// <param name="window">窗口</param>
        public void SetWindowTop(WindowControl window)
        {
            //窗口列表
            WindowCollection windowList = this.mainWindow.OwnedWindows;

            // Clears Topmost on every owned window first, so no earlier window stays pinned above
            // the others.
            foreach (WindowControl w in windowList)
            {
                w.Topmost = false;
            }

            //窗口不为空 直接设置到最前 而不需置顶
            if (window != null)
            {
                // Minimizing sets Hidden, so any window that is not visible is shown again.
                if (window.Visibility != Visibility.Visible)
                {
                    window.Visibility = Visibility.Visible;
                }

                // Setting Topmost true and then false raises the window above its siblings without
                // leaving it pinned; with a null window only the clearing loop runs.
                window.Topmost = true;
                window.Topmost = false;
            }
        }

        public void SetWindowHidden()
        {
            WindowCollection windowList = this.mainWindow.OwnedWindows;

            // Hides every owned window without closing it; SetWindowTop makes a hidden one visible
            // again.
            foreach (WindowControl w in windowList)
            {
                w.Visibility = Visibility.Hidden;
            }

        }

        public void ReLoadByWindow(UserControl _control, string controlName, string controlContent, WindowControl ownWindow, bool cleanForwardQueue)
        {
            // A null ownWindow means the control is not in a window yet, so the container is
            // cleared and the control moves into a new window with onlyPanel false and isCache
            // true. SetWindowTop then raises an existing window, or with null only clears Topmost
            // on the owned windows.
            if (ownWindow == null)
            {
                TaskBar.SetItemShowType(controlName, "window");
                this.PanelContainer.Children.Clear();
                this.LoadNewPanelControlByNewWindow(_control, controlName, controlContent, cleanForwardQueue, false, true);
            }

            SetWindowTop(ownWindow);
        }

        public void ReLoadByPanel(UserControl _control, string controlName, string controlContent, WindowControl ownWindow, bool cleanForwardQueue)
        {
            // isAllClosed is false while the window closes, so DoClose in this class, if reached,
            // keeps the task bar item that now points to the panel.
            if (ownWindow != null)
            {
                this.isAllClosed = false;
                ownWindow.DoClose();
                this.isAllClosed = true;
            }

            TaskBar.SetItemShowType(controlName, "panel");
                // Afterwards the control always sits in the container, loaded with onlyPanel false
                // and isCache true.
                this.LoadNewPanelControlByPanel(_control, controlName, controlContent, cleanForwardQueue, false,true);
        }

        public void ShowPanel(UserControl _control, string controlName, string controlContent,bool isCache)
        {
            this.Show(_control, controlName, controlContent, false,isCache);
        }

        public void ShowWindow(UserControl _control, string controlName, string controlContent, bool isCache)
        {
            this.Show(_control, controlName, controlContent, true, isCache);
        }

        public void ShowAuto(UserControl _control, string controlName, string controlContent,bool isCache)
        {
            // ShowAuto takes the window-or-panel choice from WindowManage.IsOpenByWindow.
            this.Show(_control, controlName, controlContent, WindowManage.Instance.IsOpenByWindow, isCache);
        }

        private void Show(UserControl _control, string controlName, string controlContent, bool isOpenWindow, bool isCache)
        {
             // Registers the control under its name on first use so LoadNewPanelControl can look
             // it up; for a name already registered the passed control is not added.
             if (!WindowManage.Instance.IsControlExist(controlName))
            {
                WindowManage.Instance.AddControl(controlName, _control, false);
            }

            // Always passes cleanForwardQueue true and onlyPanel false, so a task bar item is
            // created or reused.
            LoadNewPanelControl(controlName, controlContent, isOpenWindow,true, false, isCache);
        }

        public void SetOpenOrder()
        {
            // Starting again from offset 0 lays the owned windows out in collection order, each 10
            // pixels right of and below the previous one.
            cascadeLeft = cascadeTop = 0;

            foreach (WindowControl w in this.mainWindow.OwnedWindows)
            {
                SetWindowPosition(w);
                w.Topmost = false;
                w.Show();
            }            
        }

        public void SetOpenCenter()
        {
            // Offsets are reset so the next cascaded window starts at the first position again.
            cascadeLeft = cascadeTop = 0;
            foreach (WindowControl w in this.mainWindow.OwnedWindows)
            {
                w.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                w.Show();
            }
        }

        /// <summary>
        /// 找到一层层嵌套的控件的最外层控件的控件其控件属性正好是WindowControl
        /// </summary>
        /// <param name="ui">嵌套最近的一个窗口内的控件</param>
        public WindowControl GetWindow(FrameworkElement ui)
        {
            // Walks the logical Parent chain upward; reaching an element with no parent before any
            // WindowControl gives null.
            if (ui.Parent == null)
            {
                return null;
            }
            else if (ui.Parent is WindowControl)
            {
                return ui.Parent as WindowControl;
            }
            else
            {
                return GetWindow(ui.Parent as FrameworkElement);
            }
        }

        public Stack<WindowControl> dialogStack;

        public void CreateCurrentWindow(UIElement element, UserControl control, UIElement button, int width, int height)
        {
            WindowControl win = new WindowControl();

            // 单纯new 一个控件 创建出来无法显示。
            win.TitleBar.PanelContent.Children.Add(element);

            win.Background = CalraNor.Views.Common.StyleManage.Instance.GetBackgroundImage();

            win.Width = width;
            win.Height = height;
            win.WindowStartupLocation = WindowStartupLocation.Manual;

            // The button's top-left corner in the control's coordinates places the window next to
            // the button. Example: button at (120, 40) in a control whose window sits at Left 300,
            // Top 200 gives Left 420 and Top 290 (40 + 200 + 50).
            Point relativePoint = button.TransformToAncestor(control).Transform(new Point(0, 0));

            //控制窗口左边
            win.Left = relativePoint.X + GetWindow(control).Left;
            //控制窗口顶部
            win.Top = relativePoint.Y + GetWindow(control).Top + 50;

            // Pushed before ShowDialog, which blocks until the dialog closes.
            dialogStack.Push(win);
            win.ShowDialog();
        }

        public void CreateCenterWindow(UIElement element, int width, int height)
        {
            WindowControl win = new WindowControl();

            win.TitleBar.PanelContent.Children.Add(element);

            try
            {
                // A failure loading the icon is logged and the window still opens without it.
                win.TitleBar.WindowIcon.Width = 12;
                win.TitleBar.WindowIcon.Source = new BitmapImage(new Uri(@"pack://SiteOfOrigin:,,,/Resources/ico_menu.ico", UriKind.RelativeOrAbsolute));
            }
            catch (Exception exp)
            {
                Logger.LogError("CreateCenterWindow", "Error for init icon " + exp.Message);
            }

            // Caption from the language resources, with the given fallback text.
            win.TitleBar.WindowName.Text = LanguagesHelper.GetString("TitleWindow", "操作");

            win.Background = CalraNor.Views.Common.StyleManage.Instance.GetBackgroundImage();

            win.Width = width;
            win.Height = height;
            win.WindowStartupLocation = WindowStartupLocation.CenterScreen;

            dialogStack.Push(win);
            win.ShowDialog();
        }

        public WindowControl CreateDialog(UIElement dialog, int width, int height)
        {
            WindowControl win = new WindowControl();
            // Fixed-size dialog; minimize and maximize are hidden below, leaving only close.
            win.ResizeMode = ResizeMode.NoResize;
            win.TitleBar.PanelContent.Children.Add(dialog);

            win.TitleBar.WindowName.Text = LanguagesHelper.GetString("TitleDialog", "提示");

            win.TitleBar.MinSize.Visibility = Visibility.Collapsed;
            win.TitleBar.MaxSize.Visibility = Visibility.Collapsed;

            try
            {
                win.TitleBar.WindowIcon.Source = new BitmapImage(new Uri(@"pack://SiteOfOrigin:,,,/Resources/ico_warning.png", UriKind.RelativeOrAbsolute)); 
            }
            catch (Exception exp)
            {
                Logger.LogError("CreateDialog", "Error for init icon " + exp.Message);
            }

            win.Background = CalraNor.Views.Common.StyleManage.Instance.GetBackgroundImage();

            win.Width = width;
            win.Height = height;
            win.WindowStartupLocation = WindowStartupLocation.CenterScreen;

            // Unlike the other two creators, the window is pushed but not shown; the caller shows
            // the returned window.
            dialogStack.Push(win);

            return win;
        }

        public void CloseDialogByStack()
        {
            // A null or empty stack does nothing; otherwise only the most recently pushed dialog
            // is closed.
            if (dialogStack != null && dialogStack.Count > 0)
            {
                WindowControl item = dialogStack.Pop();
                item.Close();
            }
        }

        public void LoadNewPanelControlByNewWindow(UserControl _control, string controlName, string controlContent, bool cleanForwardQueue, bool onlyPanel,bool isCache)
        {
            // A null control changes nothing: no window, task bar or record entry.
            if (_control == null)
            {
                return;
            }

            //如果控件有父控件 将其从父控件中删除
            DependencyObject parent = _control.Parent;

            // A WPF element can have only one logical parent, so the old DockPanel is cleared
            // before the control is added to the window; every child of that panel is removed, not
            // just this control.
            if (parent != null)
            {
                (parent as DockPanel).Children.Clear();
            }

            WindowControl win = new WindowControl();

            //以窗口方式显示控件
            win.TitleBar.PanelContent.Children.Add(_control);

            // Owner places the window in mainWindow.OwnedWindows, which SetWindowTop,
            // SetWindowHidden, SetOpenOrder and SetOpenCenter iterate.
            win.Owner = mainWindow;
            win.mainControl = this;
            win.TitleBar.WindowName.Text = controlContent;
            win.TitleBar.Background = CalraNor.Views.Common.StyleManage.Instance.GetDialogTitleBackground();
            // The window's Name equals the control name, which DoClose uses to find the task bar
            // item and the registered name.
            win.Name = controlName;

            win.KeyUp += Win_KeyUp;

            // The window is either centered on the owner or placed at the next cascade position.
            if (WindowManage.Instance.IsOpenCenter)
            {
                win.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
            else
            {
                SetWindowPosition(win);
            }

            try
            {
                // The background is set before the menu icon lookup, so a missing menu item or
                // icon loses only the icon and the exception is logged.
                Brush brush = styleManage.GetBackgroundImage();
                if (brush != null)
                {
                    win.Background = brush;
                }


                Image Icons = this.MenuTop.menuManager.GetMenuItem(controlName).Icon as Image;
                win.TitleBar.WindowIcon.Source = Icons.Source;
            }
            catch (Exception exp)
            {
                Logger.LogError("MainWindow.LoadNewPanelControlByNewWindow", _control.Name + " Catch an exception : " + exp.Message);
            }

            // Show followed by SetWindowTop brings the new window above the existing owned ones.
            win.Show();

            SetWindowTop(win);

            // RegisterName throws on a name already in use, so an older registration is removed
            // first; afterwards FindName(controlName) yields this window for
            // LoadExistPanelControl.
            if (FindName(controlName) != null)
            {
                UnregisterName(controlName);
            }

            RegisterName(controlName, win);
            // Records the step with WindowRecord, passing the flags through unchanged.
            WindowRecord.Instance.Action(controlName, controlContent, cleanForwardQueue, onlyPanel, isCache);
        }

        public void DoMinSizeClick(WindowControl item)
        {
            if (item == null)
            {
                return;
            }

            // The window is hidden rather than minimized; SetWindowTop shows it again.
            item.Visibility = Visibility.Hidden;
        }

        public void DoMaxSizeClick(WindowControl item)
        {
            if (item == null)
            {
                return;
            }
            // The first child of the window's content panel is the hosted control; it moves back
            // into the main container and the window closes, with cleanForwardQueue true.
            UserControl _control = item.TitleBar.PanelContent.Children[0] as UserControl;
            string controlContent = item.TitleBar.WindowName.Text;
            this.ReLoadByPanel(_control, item.Name, controlContent, item, true);
        }

        private void Win_KeyUp(object sender, KeyEventArgs e)
        {
            WindowControl win = sender as WindowControl;
            if (win.Content is PanelTitleBar)
            {
                PanelTitleBar titleBar = win.Content as PanelTitleBar;

                if (titleBar == null)
                {
                    return;
                }

                if (titleBar.PanelContent.Children.Count < 1)
                {
                    return;
                }
            }
        }

        public void LoadNewPanelControlByPanel(UserControl _control, string controlName, string controlContent, bool cleanForwardQueue, bool onlyPanel, bool isCache)
        {
            if (this.PanelContainer == null || this.PanelContainer.Children == null)
            {
                return;
            }

            //如果控件有父控件 将其从父控件中删除
            DependencyObject parent = _control.Parent;

            if (parent != null)
            {
                (parent as DockPanel).Children.Clear();
            }

            // Removing before adding keeps exactly one subscription when the same control is
            // loaded again.
            _control.KeyUp -= Control_KeyUp;
            _control.KeyUp += Control_KeyUp;
            // The container holds one control at a time.
            this.PanelContainer.Children.Clear();

            //重新添加
            this.PanelContainer.Children.Add(_control);

            WindowRecord.Instance.Action(controlName, controlContent, cleanForwardQueue,onlyPanel, isCache);
        }

        private void Control_KeyUp(object sender, KeyEventArgs e)
        {
            // Only PanelControl instances react: Left goes to the previous page, Right to the next
            // page and Return runs the query through the panel's dataManager.
            if (!(sender is PanelControl))
            {
                return;
            }

            PanelControl panel = sender as PanelControl;
            if (e.Key == Key.Left)
            {
                panel.dataManager.DoLastPage();
            }
            else if (e.Key == Key.Right)
            {
                panel.dataManager.DoNextPage();
            }
            else if (e.Key == Key.Return)
            {
                panel.dataManager.DoQueryItem();
            }
        }

        public void DoClose(WindowControl item)
        {
            // While isAllClosed is false the control is moving into the panel, so its task bar
            // item stays.
            if (this.isAllClosed)
            {
                TaskListItem taskItem = TaskBar.GetItemByName(item.Name);
                if (taskItem != null)
                {
                    taskItem.DoRemoveItemByName();
                }
            }

            if (this.FindName(item.Name) != null)
            {
                this.UnregisterName(item.Name);
            }


            // Undoes one cascade step; example: after three windows the offsets are 30, and
            // closing one brings them to 20. A value below 0 resets both to 0.
            cascadeLeft -= 10;
            cascadeTop -= 10;
            if (cascadeLeft < 0 || cascadeTop < 0)
            {
                cascadeLeft = cascadeTop = 0;
            }
        }

        private void MainWindow_KeyDown(object sender, KeyEventArgs e)
        {
            // With a user set, F12 opens the system information log like any other control;
            // without one it swaps the container between the login panel and the log panel.
            if (e.Key == Key.F12)
            {
                if (RenbeviaParams.Instance.User != null )
                {
                    this.LoadNewPanelControl("MainLog", LanguagesHelper.GetString("PanelTitleSystemInfo", "系统信息"), WindowManage.Instance.IsOpenByWindow, true, false, true);
                }
                else
                {
                    // An empty container has nothing to swap.
                    if (this.PanelContainer.Children.Count < 1)
                    {
                        return;
                    }

                    UserControl _control = this.PanelContainer.Children[0] as UserControl;
                    if (_control != null)
                    {
                        if (_control is PanelLogin)
                        {
                            this.AddControlToPanel("MainLog");
                        }
                        else if (_control is PanelMainLogger)
                        {
                            this.AddControlToPanel("Login");
                        }
                    }
                }
            }
        }

        private void AddControlToPanel(string controlName)
        {
            // Unlike LoadNewPanelControlByPanel, this swaps the container directly, with no task
            // bar item, key handler or WindowRecord entry.
            UserControl _control = winManage.GetControlByName(controlName);

            //如果控件有父控件 将其从父控件中删除
            DependencyObject parent = _control.Parent;
            if (parent != null)
            {
                (parent as DockPanel).Children.Clear();
            }

            this.PanelContainer.Children.Clear();

            //重新添加
            this.PanelContainer.Children.Add(_control);
        }

        public void LoadNewPanelControl(string controlName, string controlContent, bool cleanForwardQueue, bool onlyPanel, bool isCache)
        {
            // Public entry that takes the window-or-panel choice from WindowManage.IsOpenByWindow.
            this.LoadNewPanelControl(controlName, controlContent, WindowManage.Instance.IsOpenByWindow, cleanForwardQueue, onlyPanel, isCache);
        }

        private void LoadNewPanelControl(string controlName, string controlContent, bool isOpenWindow, bool cleanForwardQueue, bool onlyPanel, bool isCache)
        {
            // Names not registered in WindowManage are ignored.
            UserControl _control = WindowManage.Instance.GetControlByName(controlName);
            if (_control == null)
            {
                return;
            }

            // onlyPanel bypasses the task bar and swaps the container directly.
            if (onlyPanel)
            {
                    LoadNewPanelControlByPanel(_control, controlName,controlContent, cleanForwardQueue, onlyPanel, isCache);
            }
            else
            {
                    // An existing task bar item goes to LoadExistPanelControl, which chooses
                    // window or panel from WindowManage.IsOpenByWindow instead of isOpenWindow and
                    // does not take isCache.
                    if (TaskBar.IsItemExit(controlName))
                    {
                        LoadExistPanelControl(_control, controlName,controlContent, cleanForwardQueue);
                    }
                    else
                    {
                        // On first use a task bar item is created and made draggable, then added
                        // to the task bar and to the style map, and finally marked and shown as a
                        // window or a panel.
                        TaskListItem item = new TaskListItem();
                        item.SetItemContent(controlName, controlContent, _control, isCache);
                        item.PreviewMouseMove += Item_PreviewMouseMove;

                        this.TaskBar.AddItem(controlName, item);
                        this.GetStyleManage().AddPanelToStyleManageMap(controlName, _control);

                        if (isOpenWindow)
                        {
                            this.TaskBar.SetItemShowType(controlName, "window");
                            LoadNewPanelControlByNewWindow(_control, controlName, controlContent, cleanForwardQueue, onlyPanel, isCache);
                        }
                        else
                        {
                            this.TaskBar.SetItemShowType(controlName, "panel");
                            LoadNewPanelControlByPanel(_control, controlName, controlContent, cleanForwardQueue, onlyPanel, isCache);
                        }
                    }
            }
        }

        private void Item_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                try
                {
                    TaskListItem item = sender as TaskListItem;
                    //在拖动之前声明变量及创建icon
                    _dragScope = Application.Current.MainWindow.Content as FrameworkElement;
                    _dragScope.AllowDrop = true;
                    DragEventHandler previewDragOver = new DragEventHandler(this.DragScope_PreviewDragOver);
                    _dragScope.PreviewDragOver += previewDragOver;
                    _adorner = new MoveListItemTool(_dragScope, item, 0.5);
                    _layer = AdornerLayer.GetAdornerLayer(_dragScope);
                    _layer.Add(_adorner);

                    DataObject data = new DataObject(typeof(TaskListItem), item);
                    // DoDragDrop blocks until the drop ends, so the cleanup below runs after the
                    // drag.
                    DragDrop.DoDragDrop(item, data, DragDropEffects.Move);

                    AdornerLayer.GetAdornerLayer(_dragScope).Remove(_adorner);
                    //拖动结束后删除icon
                    _adorner = null;
                    _dragScope.PreviewDragOver -= previewDragOver;
                }
                catch (Exception)
                {
                }
            }
        }

        //在列表项拖动的过程中实时移动提示icon的位置
        private void DragScope_PreviewDragOver(object sender, DragEventArgs args)
        {
            // The adorner is null outside a drag, so other drag-over events change nothing.
            if (_adorner != null)
            {
                //在拖动过程中实时设置相关值以更新列表项位置
                _adorner.LeftOffset = args.GetPosition(_dragScope).X;
                list_item_position_top = _adorner.TopOffset = args.GetPosition(_dragScope).Y;
            }
        }

        private void LoadExistPanelControl(UserControl _control, string controlName, string controlContent, bool cleanForwardQueue)
        {
            // FindName yields the item's window while it is shown as a window and null otherwise,
            // which ReLoadByWindow and ReLoadByPanel treat as the control being in the panel.
            WindowControl window = this.FindName(controlName) as WindowControl;

            if (WindowManage.Instance.IsOpenByWindow)
            {
                this.ReLoadByWindow(_control, controlName, controlContent, window, cleanForwardQueue);
            }
            else
            {
                this.ReLoadByPanel(_control, controlName, controlContent, window, cleanForwardQueue);
            }
        }
    }
}
