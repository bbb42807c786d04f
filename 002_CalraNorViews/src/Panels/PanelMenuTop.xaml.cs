/*
 * Builds the top menu bar, mirrors its entries into the main window's left list, and sends clicks
 * from either place to a view. CreateMenuItem adds root items to MenuRoot or children under a
 * parent. It can also add matching left-list entries, and it wires both the menu Click and the
 * left entry's MouseLeftButtonUp to the same pair of handlers. Auto handlers strip "Menu" from the
 * item name, look up a type registered through AddTableType, register its panel with WindowManage
 * and ask the main window to load it. The other handlers pass the key to the BaseMenuManage set
 * through SetMenuManage. ClearItems resets the menu, the left list and the type registry together.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using CalraNor.Common.Log;
using CalraNor.Common.Types;
using CalraNor.Common.Utils;
using CalraNor.Views.Common;
using CalraNor.Views.Items;
using CalraNor.Views.Panels.ControlTool;
using static CalraNor.Common.Utils.ThreadUtil;

namespace CalraNor.Views.Panels
{
    /// <summary>
    /// PanelMenuTop.xaml 的交互逻辑
    /// </summary>
    public partial class PanelMenuTop : UserControl
    {
        //主窗口
        public MainControl main = null;

        //菜单管理器
        public BaseMenuManage menuManager = null;


        /// <summary>
        /// 自动加载部分的数据
        /// 实例化类型
        /// </summary>
        private Dictionary<string, Type> tables;

        /// <summary>
        /// Signature used to re-enter DoOtherThreadTask on the UI thread through the Dispatcher.
        /// </summary>
        private delegate void DelDoOtherThreadTask(UIElement element, string key, object value);
        private DelDoOtherThreadTask delDoOtherThreadTask;

        public PanelMenuTop()
        {
            InitializeComponent();

            tables = new Dictionary<string, Type>();
            // Cached delegate, so Dispatcher.Invoke in DoOtherThreadTask can call back into the
            // same method with the same three arguments.
            delDoOtherThreadTask = new DelDoOtherThreadTask(DoOtherThreadTask);
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // main is assigned here rather than in the constructor. CreateMenuItem with
            // isAddExpander, the auto click path and ClearItems all dereference it, so they need
            // the control to have loaded first.
            main = RenbeviaParams.Instance.AppMainWindow;
        }

        public void DoOtherThreadTask(UIElement element, string key, object value)
        {
            // When called off the UI thread, the call is marshalled synchronously through
            // Dispatcher.Invoke and runs again on the UI thread, where CheckAccess is true and the
            // key switch is reached.
            if (!CheckAccess())
            {
                Dispatcher.Invoke(delDoOtherThreadTask, element, key, value);
            }
            else
            {
                switch (key)
                {
                    case "CreateTmpMenuItem":
                        break;
                }
            }
        }

        public Type GetTableType(string key)
        {
            // An unknown key gives null, which CreateAutoItemClick treats as having no custom view
            // to register.
            if (!tables.ContainsKey(key))
            {
                return null;
            }
            return tables[key];
        }

        public void AddTableType(string key, Type type)
        {
            // The first registration for a key wins; later ones are ignored rather than throwing
            // or replacing it.
            if (tables.ContainsKey(key))
            {
                return;
            }
            tables.Add(key, type);
        }

        /// <summary>
        /// 设置菜单处理类
        /// </summary>
        /// <param name="menu"></param>
        public void SetMenuManage(BaseMenuManage menu)
        {
            this.menuManager = menu;
        }

        public void CreateSeparator(MenuItem parent)
        {
            if (parent != null)
            {
                parent.Items.Add(new Separator());
            }
        }

        /// <summary>
        /// Builds a bare MenuItem with no icon, click wiring or parent; the caller decides where it
        /// goes.
        /// </summary>
        public MenuItem CreateTmpItem(string name, string hearder)
        {
            MenuItem item = new MenuItem();
            item.Name = name;
            item.Header = hearder;
            
            return item;
        }

        /// <summary>
        /// 创建菜单项 --- 暂时只实现二级菜单
        /// </summary>
        /// <param name="header">菜单名</param>
        /// <param name="parent">父节点，为null则放在根节目上</param>
        public MenuItem CreateMenuItem(string name, string header, string iconPath, MenuItem parent,
            bool isClick, bool isAutoCreateClick, bool isAddExpander)
        {
            MenuItem item = new MenuItem();
            item.Name = name;
            item.Header = header;

            //设置图标
            if (!Util.IsNull(iconPath))
            {
                // A bad path or unreadable image is only logged; the item is still created, just
                // without an icon.
                try
                {
                    Image image = new Image();
                    BitmapImage img = new BitmapImage(new Uri(iconPath, UriKind.RelativeOrAbsolute));
                    image.Source = img;
                    image.Stretch = System.Windows.Media.Stretch.Uniform;

                    item.Icon = image;
                }catch (Exception e)
                {
                    Logger.LogError("CreateMenuItem", "Error for init icon " + e.Message);
                }
            }
            

            // A null parent makes a top-level entry directly in MenuRoot; otherwise the item
            // becomes a child of that menu item.
            if (parent == null)
            {
                item.Margin = new Thickness(8, 0, 8, 2);//菜单项之间的间隔
                MenuRoot.Items.Add(item);

                if (isAddExpander)
                {
                    // Registers the top-level entry in the left list under the same name; child
                    // items later call GetExpander with parent.Name to find where their own entry
                    // goes.
                    main.ListLeft.CreateItem(name, header, false);
                }
            }
            else
            {
                //不要玩得太过分，菜单多会导致界面打开进去之后占据太小空间
                item.Height = 25;
                parent.Items.Add(item);
                if (isAddExpander)
                {
                    // If the left list has no expander under the parent's Name, the child gets no
                    // left-list entry and only the menu item is created.
                    ExpanderItem expander = main.ListLeft.GetExpander(parent.Name);
                    if (expander != null)
                    {

                        //添加左边弹窗，方便切换
                        UIElement listItem = expander.CreateItem(name, header);

                        //添加点击事件
                        if (isClick)
                        {
                            // The left entry gets the same auto or manual choice as the menu item
                            // below, so both routes resolve the same name and header to the same
                            // view.
                            if (isAutoCreateClick)
                            {
                                listItem.MouseLeftButtonUp += AutoItem_MouseLeftButtonUp;
                            }
                            else
                            {
                                //非自动的click
                                listItem.MouseLeftButtonUp += MenuItem_MouseLeftButtonUp;
                            }
                        }
                    }
                }
            }
            // Click wiring applies to root and child items alike; with isClick false the item gets
            // no click handler.
            if (isClick)
            {
                if (isAutoCreateClick)
                {
                    item.Click += AutoItem_Click;
                }
                else
                {
                    //非自动的click
                    item.Click += MenuItem_Click;
                }
            }
            
            return item;

        }

        private void AutoItem_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                //加载当前选择界面
                TextBlock item = sender as TextBlock;
                // Reads the Name and Text that the left entry carries, matching the menu item's
                // name and header so both routes give the same key. A sender that is not a
                // TextBlock gives null, and the resulting exception is only logged.
                string name = item.Name;
                string header = item.Text;
                
                //自动生成视图
                CreateAutoItemClick(name, header);
            }
            catch (Exception ex)
            {
                Logger.LogError("AutoItem_Click", "Catch Exception:" + ex.Message);
            }
        }

        private void MenuItem_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                //加载当前选择界面
                TextBlock item = sender as TextBlock;
                string name = item.Name;
                string header = item.Text;

                // Same lookup as the auto handler, but routed to the menu manager instead of the
                // auto view path.
                CreateMenuItemClick(name, header);
            }
            catch (Exception ex)
            {
                Logger.LogError("AutoItem_Click", "Catch Exception:" + ex.Message);
            }
        }

        private void AutoItem_Click(object sender, RoutedEventArgs e)
        {
            //加载导航
            try
            {
                //加载当前选择界面
                MenuItem item = sender as MenuItem;
                //加载菜单联动
                string name = item.Name;
                // A sender that is not a MenuItem, or a null Header, throws here and is only
                // logged.
                string header = item.Header.ToString();
                
                //自动生成视图
                CreateAutoItemClick(name, header);
            }
            catch (Exception ex)
            {
                Logger.LogError("AutoItem_Click", "Catch Exception:" + ex.Message);
            }
        }

        //菜单栏的点击事件
        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            //加载导航
            try
            {
                //加载当前选择界面
                MenuItem item = sender as MenuItem;
                //加载菜单联动
                string name = item.Name;
                string header = item.Header.ToString();
                CreateMenuItemClick(name, header);
            }
            catch (Exception ex)
            {
                Logger.LogError("AutoItem_Click", "Catch Exception:" + ex.Message);
            }
        }

        //自动的菜单栏的点击事件
        private void CreateAutoItemClick(string name, string header)
        {
            try
            {
                // Replace removes every occurrence, so "MenuOrders" becomes "Orders". This
                // stripped name is both the registry key and the panel name passed to
                // LoadNewPanelControl.
                name = name.Replace("Menu", "");
                //如果有定制的视图时
                Type tableType = GetTableType(name);
                if (tableType != null)
                {
                    // The registered type must expose a public static Instance property that
                    // returns an ITable. If it does not, property or table is null, the exception
                    // is logged, and LoadNewPanelControl below is skipped as well.
                    PropertyInfo property = tableType.GetProperty("Instance", BindingFlags.Static | BindingFlags.Public);
                    ITable table = property.GetValue(null, null) as ITable;
                    
                    //加载视图
                    WindowManage.Instance.AddControl(table.GetPanelName(), table.GetUserControl(), false);
                }

                //加载视图
                main.LoadNewPanelControl(name, header, true, false, true);

           }
            catch (Exception e)
            {
                Logger.LogError("DoAutoItemClick", "Catch Exception:" + e.Message);
            }
        }

        //非自动的菜单栏的点击事件
        private void CreateMenuItemClick(string name, string header)
        {
            //加载导航
            string key = name.Replace("Menu", "");
            // DoAutoMenuItemClick is evaluated first, and DoMenuItemClick runs only when it
            // returns true; with no manager set, these clicks do nothing.
            if (menuManager != null && menuManager.DoAutoMenuItemClick(key, header))
            {
                menuManager.DoMenuItemClick(key, header);
            }
        }

        public void ClearItems()
        {
            // Clears the menu, the left list contents and the registered types together, so types
            // must be registered again with AddTableType before auto items are rebuilt.
            MenuRoot.Items.Clear();
            main.ListLeft.ItemList.Children.Clear();
            tables.Clear();

            main.ListLeft.Clear();
         }

        public void UpdateNoReadMessageCount(int noRead)
        {
            // The count is converted to text and handed to ThreadUtil as a set-value operation on
            // TbNoRead instead of assigning it directly.
            ThreadUtil.Instance.DoOtherThreadTask(this, TbNoRead, TypeOpera.KEY_SET_VALUE, noRead.ToString());
        }
    }
}
