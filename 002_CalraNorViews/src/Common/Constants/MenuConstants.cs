namespace CalraNor.Views.Common.Constants
{
    /// <summary>
    /// Values are plain strings, so renaming one changes every comparison that uses it.
    /// </summary>
    class MenuConstants
    {
        /// <summary>
        /// 打开窗口菜单编码
        /// </summary>
        public const string MENU_OPEN_WINDOW_MENU = "OpenWindow";

        /// <summary>
        /// 打开面板菜单编码
        /// </summary>
        public const string MENU_OPEN_PANEL_MENU = "OpenPanel";

        /// <summary>
        /// 规则菜单编码
        /// </summary>
        public const string MENU_RANK_ORDER_MENU = "OrderRank";

        /// <summary>
        /// 规则中心菜单编码
        /// </summary>
        public const string MENU_RANK_CENTER_MENU = "CenterRank";

        /// <summary>
        /// 关闭菜单编码
        /// </summary>
        public const string MENU_CLOSE_MENU = "Close";

        /// <summary>
        /// 退出登录菜单编码
        /// </summary>
        public const string MENU_USER_LOGOUT_MENU = "Logout";

        /// <summary>
        /// 用户信息菜单编码
        /// </summary>
        public const string MENU_USER_INFO_MENU = "UserInfo";

        /// <summary>
        /// 修改密码菜单编码
        /// </summary>
        public const string MENU_USER_PASSWORD = "Password";

        /// <summary>
        /// 消息中心菜单编码
        /// </summary>
        public const string MENU_MESSAGE_USER = "MessageUser";     
    }
}
