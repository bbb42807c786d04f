/*
 * Builds the top menu from the logged-in user's menu rows and keeps each created MenuItem in a
 * dictionary keyed by "Menu" plus its id, so later lookups, check marks and hiding can find it.
 * Init must run InitRootMenu, InitSetting and InitDefaultControls in that order, because the
 * open-mode check marks can only be set on items that already exist. DoAutoMenuItemClick handles
 * the built-in clicks; subclasses supply the rest through DoMenuItemClick and their two init
 * hooks. The open-mode flags are mirrored into WindowManage and, on user clicks, into the config.
 */
using CalraNor.Common;
using CalraNor.Common.Log;
using CalraNor.Views.Common.Session;
using CalraNor.Common.Utils;
using CalraNor.Views.Common.Beans;
using CalraNor.Views.Items;
using CalraNor.Views.Panels;
using CalraNor.Views.Panels.Controls;
using CalraNor.Views.Panels.ControlTool;
using CalraNor.Views.Tables.Table;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace CalraNor.Views.Common
{
    /// <summary>
    /// 菜单管理
	/// </summary>
    public abstract class BaseMenuManage
    {
        /// <summary>
        /// Prefix added to every dictionary key, so "OpenWindow" and "MenuOpenWindow" name the same
        /// item.
        /// </summary>
        public const string MENU = "Menu";

        MainControl main;
        public PanelMenuTop menu;
        /// <summary>
        /// Created items keyed by prefixed name; only CreateItem adds to it, and a second item
        /// under the same key replaces the stored reference.
        /// </summary>
        Dictionary<string, MenuItem> items;
        
        /// <summary>
        /// 初始化WCS相关界面
        /// </summary>
        public abstract void InitWCSControls();

        /// <summary>
        /// 初始化界面
        /// </summary>
        public abstract void InitControls();

        /// <summary>
        /// 菜单点击处理
        /// </summary>
        /// <param name="selectItemName"></param>
        /// <param name="header"></param>
        public abstract void DoMenuItemClick(string selectItemName, string header);
        
        /// <summary>
        /// WindowManage
        /// </summary>
        public bool isOpenByWindow = WindowManage.Instance.IsOpenByWindow;
        /// <summary>
        /// 父类表格的打开位置
        /// </summary>
        public bool isOpenCenter = WindowManage.Instance.IsOpenCenter;


        /// <summary>
        /// 初始化
        /// </summary>
        public BaseMenuManage()
        {
            // The field initializers have already read WindowManage.Instance, so that singleton
            // and its config values exist before this body runs.
            main = RenbeviaParams.Instance.AppMainWindow;
            menu = main.MenuTop;
            items = new Dictionary<string, MenuItem>();
            menu.SetMenuManage(this);
        }

        /// <summary>
        /// Looks up by prefixed key and returns null when absent; the key must not be null because
        /// StartsWith is called on it. Example: "Users" is looked up as "MenuUsers".
        /// </summary>
        public MenuItem GetMenuItem(string key)
        {
            if (!key.StartsWith(MENU)) {
                key = MENU + key;
            }
            if (items.ContainsKey(key))
            {
                return items[key];
            }
            return null;
        }
        /// <summary>
        /// 判断是否存在
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public bool IsMenuItemExit(string key)
        {
            if (!key.StartsWith(MENU))
            {
                key = MENU + key;
            }
            if (items.ContainsKey(key))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public void Init()
        {
            InitRootMenu();
            InitSetting();
            InitDefaultControls();
        }

        /// <summary>
        /// Empties both the visible menu and the lookup dictionary; calling Init again rebuilds
        /// them from the current session user.
        /// </summary>
        public void ShutDown()
        {
            menu.ClearItems();
            items.Clear();
        }

        /// <summary>
        /// 默认隐藏菜单,如果菜单没有任何可显示的数据，则在初始化之后主动执行此方法
        /// </summary>
        /// <param name="key"></param>
        public void SetMenuHidden(string key)
        {
            MenuItem menuItem = GetMenuItem(key);
            if (menuItem != null)
            {
                menuItem.Visibility = Visibility.Collapsed;
            }
            // The left list gets the key as passed, without the prefix, while the menu lookup
            // above adds it.
            main.ListLeft.HiddenItem(key);
        }

        /// <summary>
        /// 初始化菜单
        /// </summary>
        private void InitRootMenu()
        {
            SessionUser user = RenbeviaParams.Instance.User;
            
            // With no user or no menu rows, the layout is switched off and the default toolbar is
            // shown, and no menu items are created.
            if (user == null || user.MenuList == null || user.MenuList.Count < 1)
            {
                main.SetLayoutMode(Types.LayoutMode.NONE);
                main.ToolsTop.SetDefaultLayout();
                return;
            }

            //create root menu
            foreach (Dictionary<string, object> menu in user.MenuList)
            {
                // Inside this loop "menu" is the row dictionary, hiding the PanelMenuTop field of
                // the same name. Each row must hold all seven keys or the indexer throws
                // KeyNotFoundException, and the three flags must parse as "true" or "false" or
                // bool.Parse throws.
                string menuId = menu["menu_id"].ToString();
                string menuName = menu["menu_name"].ToString();
                string icon = menu["icon"].ToString();
                string parentId = menu["parent_menu_id"].ToString();
                bool isClick = bool.Parse(menu["is_click"].ToString());
                bool isAutoCreateClick = bool.Parse(menu["is_auto_create_click"].ToString());
                bool isAddExpander = bool.Parse(menu["is_add_expander"].ToString());

                // Top-level rows get no icon, because a null iconPath skips the icon path building
                // in CreateItem.
                if (parentId.Equals("root"))
                {
                    icon = null;
                }

                // The parent is looked up among the items created so far, so a parent row must
                // come earlier in MenuList than its children; an unknown parent id gives a null
                // parent.
                CreateItem(menuId, menuName, icon, GetMenuItem(parentId), isClick, isAutoCreateClick, isAddExpander);

            }
        }

        /// <summary>
        /// 初始化设置
        /// </summary>
        private void InitSetting()
        {
            //打开窗体方式
            if (isOpenByWindow)
            {
                // Passing false applies the saved mode to the check marks without writing the same
                // value back to the config.
                BtnChangeOpenType("OpenWindow",false);
            }
            else
            {
                BtnChangeOpenType("OpenPanel", false);

            }
            //打开位置
            if (isOpenCenter)
            {
                BtnChangeOpenPosition("CenterRank",false);
            }
            else
            {
                BtnChangeOpenPosition("OrderRank", false);
            }
        }

        /// <summary>
        /// 修改打开方式按钮
        /// </summary>
        /// <param name="openType"></param>
        /// <param name="isWriteConfig">是否修改配置</param>
        public void BtnChangeOpenType(string openType, bool isWriteConfig)
        {
            // Any other string leaves isOpenByWindow unchanged but still copies it to
            // WindowManage. The check mark is shown through InputGestureText, so only the chosen
            // one of the two items carries "√".
            if (openType.Equals("OpenWindow"))
            {
                isOpenByWindow = true;
                if(IsMenuItemExit("OpenWindow")) GetMenuItem("OpenWindow").InputGestureText = "√" ;
                if (IsMenuItemExit("OpenPanel")) GetMenuItem("OpenPanel").InputGestureText = "";
                if (isWriteConfig)
                {
                    // Stored as the string "true" or "false", which WindowManage.ReadConfiguration
                    // reads back with GetConfigBool on startup.
                    ConfigHelper.SetConfigString("IsOpenByWindow", "true");
                }
            }
            else if (openType.Equals("OpenPanel"))
            {
                isOpenByWindow = false;
                if (IsMenuItemExit("OpenWindow")) GetMenuItem("OpenWindow").InputGestureText = "";
                if (IsMenuItemExit("OpenPanel")) GetMenuItem("OpenPanel").InputGestureText = "√";
                if (isWriteConfig)
                {
                    ConfigHelper.SetConfigString("IsOpenByWindow", "false");
                }
            }
            // Mirrors the flag into the WindowManage singleton, which holds the same setting
            // loaded from config.
            WindowManage.Instance.IsOpenByWindow = isOpenByWindow;
        }

        /// <summary>
        /// 修改打开位置按钮
        /// </summary>
        /// <param name="openPosition"></param>
        /// <param name="isWriteConfig">是否修改配置</param>
        public void BtnChangeOpenPosition(string openPosition, bool isWriteConfig)
        {
            // Same pattern as BtnChangeOpenType: "OrderRank" clears the centre flag, "CenterRank"
            // sets it, and any other string only copies the current value to WindowManage again.
            if (openPosition.Equals("OrderRank"))
            {
                isOpenCenter = false;
                if (IsMenuItemExit("OrderRank")) GetMenuItem("OrderRank").InputGestureText = "√";
                if (IsMenuItemExit("CenterRank")) GetMenuItem("CenterRank").InputGestureText = "";
                if (isWriteConfig)
                {
                    ConfigHelper.SetConfigString("IsOpenCenter", "false");
                }
            }
            else if (openPosition.Equals("CenterRank"))
            {
                isOpenCenter = true;
                if (IsMenuItemExit("OrderRank")) GetMenuItem("OrderRank").InputGestureText = "";
                if (IsMenuItemExit("CenterRank")) GetMenuItem("CenterRank").InputGestureText = "√";
                if (isWriteConfig)
                {
                    ConfigHelper.SetConfigString("IsOpenCenter", "true");
                }
            }
            WindowManage.Instance.IsOpenCenter = isOpenCenter;
        }

        /// <summary>
        /// 创建分组线
        /// </summary>
        /// <param name="item"></param>
        public void CreateSeparator(MenuItem item)
        {
            // The separator is created under the item's parent MenuItem; if that parent is not a
            // MenuItem, null is passed on.
            menu.CreateSeparator(item.Parent as MenuItem);
        }

        /// <summary>
        /// 创建MenuItem
        /// </summary>
        /// <param name="name"></param>
        /// <param name="header"></param>
        /// <param name="iconPath"></param>
        /// <param name="parent"></param>
        /// <param name="isClick"></param>
        /// <param name="isAutoCreateClick"></param>
        /// <param name="isAddExpander"></param>
        /// <returns></returns>
        public MenuItem CreateItem(string name, string header, string iconPath, MenuItem parent, bool isClick, bool isAutoCreateClick, bool isAddExpander)
        {
            // Name and header are required; if Util.IsNull rejects either, an ArgumentException is
            // thrown before any item is made.
            if (Util.IsNull(name) || Util.IsNull(header))
            {
                throw new ArgumentException("There are parameters that must be entered");
            }
            if (iconPath != null)
            {
                if (iconPath.Equals(""))
                {
                    iconPath = "ServerInfo.png";
                }
                iconPath = "pack://SiteOfOrigin:,,,/Resources/" + iconPath;
            }
            string keyName = name;
            if (!name.StartsWith(MENU))
            {
                keyName = MENU + name;
            }

            // The prefixed key is also passed on as the item's name, so one string identifies it
            // both in the menu and in items.
            MenuItem item = menu.CreateMenuItem(keyName, header, iconPath, parent, isClick, isAutoCreateClick, isAddExpander);
            // Creating an id again overwrites the stored reference, so lookups return the newest
            // item.
            if (!items.ContainsKey(keyName))
            {
                items.Add(keyName, item);
            }
            else
            {
                items[keyName] = item;
            }
            return item;
        }


        /// <summary>
        /// 保持expander展开
        /// </summary>
        /// <param name="key"></param>
        public void ExpanderShow(string key)
        {
            // Does nothing when the left list has no expander for the key.
            ExpanderItem item = main.ListLeft.GetExpander(key);
            if (item != null)
            {
                item.IsExpanded = true;
            }
        }

        /// <summary>
        /// 返回true代表动作不存在
        /// </summary>
        /// <returns></returns>
        public bool DoAutoMenuItemClick(string selectItemName, string header)
        {
            // Names are matched exactly and without the prefix. The open-mode items pass true, so
            // a user's choice is saved to config. The method returns false once a built-in action
            // has run, and true when the name matched none of them, which leaves it to the caller.
            bool isReturn = false;
            if (selectItemName.Equals("OpenWindow"))
            {
                BtnChangeOpenType(selectItemName,true);
            }
            else if (selectItemName.Equals("OpenPanel"))
            {
                BtnChangeOpenType(selectItemName, true);
            }
            else if (selectItemName.Equals("OrderRank"))
            {
                BtnChangeOpenPosition(selectItemName, true);
            }
            else if (selectItemName.Equals("CenterRank"))
            {
                BtnChangeOpenPosition(selectItemName, true);
            }
            else if (selectItemName.Equals("Logout"))
            {
                (WindowManage.Instance.GetControlByName("Login") as Views.Panels.Controls.PanelLogin).LogOutAction();
            }
            else if (selectItemName.Equals("UserInfo"))
            {
                // Init is called on the registered PanelUserInfo instance only after that panel
                // has been loaded.
                main.LoadNewPanelControl("UserInfo", LanguagesHelper.GetString("JobNoInfo", "工号信息"), true, false, true);
                (WindowManage.Instance.GetControlByName("UserInfo") as Views.Panels.Controls.PanelUserInfo).Init();
            }
            else if (selectItemName.Equals("Password"))
            {
                main.LoadNewPanelControl("UserPassword", LanguagesHelper.GetString("ChangePassword", "修改密码"), true, false, true);
            }
            else if (selectItemName.Equals("Close"))
            {
                main.mainWindow.Close();
            }
            else if (selectItemName.Equals("MessageUser"))
            {
                main.LoadNewPanelControl("MessageUser", LanguagesHelper.GetString("UserMessage", "用户消息"), true, false, true);
            }else
            {
                isReturn = true;
            }
            return isReturn;  //无点击动作
        }

        /// <summary>
        /// 添加一些默认菜单栏
        /// </summary>
        private void InitDefaultControls()
        {
            // Instance panels go to WindowManage, which keeps an existing entry, so a later
            // AddControl(name, control) under these names has no effect. "MessageUser" is
            // registered both here as a panel and below as a table type, in separate registries.
            AddControl("MessageUser", new PanelMessageUser());
            AddControl("UserInfo", new PanelUserInfo());
            AddControl("UserPassword", new PanelUserPassword());
            AddControl("Users", typeof(TableUsers));
            AddControl("Roles", typeof(TableRoles));
            AddControl("MessageType", typeof(TableMessageType));
            AddControl("MessageUser",typeof(TableMessageUser));
            AddControl("Message", typeof(TableMessage));
            AddControl("LinkList",typeof(TableLink));
            // Subclass hooks run last, after the built-in panels and table types are registered.
            InitWCSControls();
            
            InitControls();
        }

        /// <summary>
        /// 添加界面到WindowManage
        /// </summary>
        /// <param name="name"></param>
        /// <param name="control"></param>
        public void AddControl(string name, UserControl control)
        {
            // Blank names and null controls are ignored without an error.
            if (Util.IsNull(name))
            {
                return;
            }
            if (control != null)
            {
                WindowManage.Instance.AddControl(name, control);
            }
        }

        /// <summary>
        /// 添加带表格的tabitem界面
        /// </summary>
        /// <param name="name"></param>
        /// <param name="type"></param>
        public void AddControl(string name, Type type)
        {
            if (Util.IsNull(name))
            {
                return;
            }
            if (type != null)
            {
                // Table types are handed to the top menu rather than to WindowManage.
                menu.AddTableType(name, type);
            }
        }

        /// <summary>
        /// 添加带表格的tabitem界面
        /// </summary>
        /// <param name="table"></param>
        public void AddControl(ITable table)
        {
            if (table == null)
            {
                return;
            }
            // The table supplies its own panel name, and an existing entry under that name is
            // kept.
            WindowManage.Instance.AddControl(table.GetPanelName(), table.GetUserControl(), false);
        }
    }
}
