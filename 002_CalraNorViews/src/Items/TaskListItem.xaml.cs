using CalraNor.Views.Panels;
using CalraNor.Views.Common;
using System.Windows.Controls;
using System.Windows.Input;

namespace CalraNor.Views.Items
{
    /// <summary>
    /// Interaction logic for TaskListItem.xaml
    /// </summary>
    public partial class TaskListItem : UserControl
    {
        /// <summary>
        /// Values for ShowType. Any other value makes closing and clicking do nothing.
        /// </summary>
        public const string SHOW_TYPE_WINDOW = "window";
        public const string SHOW_TYPE_PANEL = "panel";

        public string ShowType
        {
            get;
            set;
        }
        /// <summary>
        /// 是否Cache
        /// </summary>
        public bool IsCache
        {
            get;
            set;
        }
        private UserControl control;
        /// <summary>
        /// program main
        /// </summary>
        public MainControl main;

        public TaskListItem()
        {
            InitializeComponent();
            main = RenbeviaParams.Instance.AppMainWindow;
        }
        /// <summary>
        /// Loaded fires each time the item enters the visual tree; the handlers are removed before
        /// they are added, so each stays subscribed once.
        /// </summary>
        private void TaskListItem_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            this.MouseLeftButtonUp -= Item_MouseLeftButtonUp;
            this.MouseDoubleClick -= Item_MouseDoubleClick;
            this.MouseLeftButtonUp += Item_MouseLeftButtonUp;
            //绑定双击事件
            this.MouseDoubleClick += Item_MouseDoubleClick;
        }

        private void Item_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            OpenContent();
        }
        public UserControl GetControl()
        {
            return control;
        }
        /// <summary>
        /// 设置任务栏Item控件内容
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
        /// <param name="_control"></param>
        /// <param name="isCache"></param>
        public void SetItemContent(string name, string value, UserControl _control, bool isCache)
        {
            // The label's Name is the key used for main.FindName, the task bar lookup and
            // WindowManage removal. It must be a valid element name.
            this.ItemName.Name = name;
            this.ItemName.Content = value;
            this.control = _control;//控件
            this.IsCache = isCache;
        }

        public void CloseItem()
        {
            //窗口的处理
            if (ShowType == SHOW_TYPE_WINDOW)
            {
                DoWindowCloseByName();
            }
            else if (ShowType == SHOW_TYPE_PANEL)
            {
                DoPanelCloseByName();
            }
        }


        private void ItemDelete_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            CloseItem();
        }
        private void Item_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            DoTaskListItemClick();
        }
        /// <summary>
        /// Acts only while the task bar still holds an item with this name. Windows are brought to
        /// the top; panels are reloaded into the panel area.
        /// </summary>
        public void DoTaskListItemClick()
        {
            UserControl _control = GetControl();
            string name = this.ItemName.Name;
            //Item存在情况下!
            if (main.TaskBar.IsItemExit(name))
            {
                if (ShowType == SHOW_TYPE_WINDOW)
                {
                    WindowControl window = main.FindName(this.ItemName.Name) as WindowControl;
                    main.SetWindowTop(window);
                }
                else if (ShowType == SHOW_TYPE_PANEL)
                {
                    //LoadControl
                    main.LoadNewPanelControlByPanel(_control, this.ItemName.Name, this.ItemName.Content.ToString(), true, false, IsCache);
                    //设置是不是最小化！
                    main.SetWindowHidden();
                }
            }

        }
        public void DoRemoveItemByName()
        {
            // Uncached controls are dropped from WindowManage. Cached ones stay registered for
            // reuse.
            if (!IsCache)
            {
                WindowManage.Instance.RemoveControl(this.ItemName.Name);
            }
            main.TaskBar.RemoveItemByName(this.ItemName.Name);
            //存在Item情况下，触发一个！
            if (main.TaskBar.GetItemCount() > 0)
            {
                int itemCount = main.TaskBar.GetItemCount();
                //获得最后item
                TaskListItem task = main.TaskBar.GetItemById(itemCount - 1) as TaskListItem;
                //选中外部其它！
                main.TaskBar.SetSelectIndex(task);
                task.DoTaskListItemClick();
            }
        }

        /// <summary>
        /// Window 关闭
        /// </summary>
        private void DoWindowCloseByName()
        {
            // The window may already be gone. The task bar entry is removed either way.
            //关闭新弹出的窗口
            WindowControl window = main.FindName(this.ItemName.Name) as WindowControl;
            if (window != null)
            {
                window.DoClose();
            }
            DoRemoveItemByName();
        }
        /// <summary>
        /// Panel 关闭
        /// </summary>
        private void DoPanelCloseByName()
        {
            //清空绑定控件的内容
            if (main.PanelContainer != null && main.PanelContainer.Children != null)
            {
                // Panels share one container, so closing clears all of its children, not only this
                // item's control.
                main.PanelContainer.Children.Clear();
            }
            DoRemoveItemByName();
        }
        /// <summary>
        /// 打开Panl或者Window
        /// </summary>
        private void OpenContent()
        {
            // window is null when no element with this name is registered on the main window.
            WindowControl window = main.FindName(this.ItemName.Name) as WindowControl;
            if (this.ShowType.Equals(SHOW_TYPE_WINDOW))
            {
                //存在控件直接显示位置
                main.ReLoadByPanel(control, this.ItemName.Name, this.ItemName.Content.ToString(), window, true);
            }
            else
            {
                //存在控件直接显示位置
                main.ReLoadByWindow(control, this.ItemName.Name, this.ItemName.Content.ToString(), window, true);
            }
        }
        /// <summary>
        /// 打开菜单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ItemOpen_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            OpenContent();
        }

        /// <summary>
        /// 菜单离开
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DockPanel_MouseLeave(object sender, MouseEventArgs e)
        {
            ImageClose.Visibility = System.Windows.Visibility.Collapsed;
        }
        /// <summary>
        /// 菜单进入
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DockPanel_MouseEnter(object sender, MouseEventArgs e)
        {
            ImageClose.Visibility = System.Windows.Visibility.Visible;
        }
    }
}
