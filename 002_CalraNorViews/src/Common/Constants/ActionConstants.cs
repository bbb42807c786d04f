namespace CalraNor.Views.Common.Constants
{
    /// <summary>
    /// Codes are "A", an area digit and a two-digit sequence. For example, A301 is the first code
    /// in role configuration.
    /// </summary>
    class ActionConstants
    {
        /// <summary>
        /// 查询面板操作
        /// </summary>
        public const string ACTION_PANEL_CONTROL_QUERY = "A101";

        /// <summary>
        /// 新增面板操作
        /// </summary>
        public const string ACTION_PANEL_CONTROL_ADD = "A102";

        /// <summary>
        /// 重置面板操作
        /// </summary>
        public const string ACTION_PANEL_CONTROL_CLEAR = "A103";

        /// <summary>
        /// 删除面板操作
        /// </summary>
        public const string ACTION_PANEL_CONTROL_DELETE = "A104";

        /// <summary>
        /// 修改面板操作
        /// </summary>
        public const string ACTION_PANEL_CONTROL_UPDATE = "A105";  

        /// <summary>
        /// 导入面板操作
        /// </summary>
        public const string ACTION_PANEL_CONTROL_IMPORT = "A106";

        /// <summary>
        /// 导出面板操作
        /// </summary>
        public const string ACTION_PANEL_CONTROL_EXPORT = "A107";

        /// <summary>
        /// 用户修改信息
        /// </summary>
        public const string ACTION_USER_INFO_UPDATE_INFO = "A201";

        /// <summary>
        /// 用户修改密码
        /// </summary>
        public const string ACTION_USER_INFO_UPDATE_PASSWORD = "A202";
        
        /// <summary>
        /// 角色配置，菜单操作设置菜单
        /// </summary>
        public const string ACTION_ROLES_SET_MENU = "A301";

        /// <summary>
        /// 角色配置，菜单操作设置操作
        /// </summary>
        public const string ACTION_ROLES_SET_ACTION = "A302";

        /// <summary>
        /// 角色配置，设置消息路由
        /// </summary>
        public const string ACTION_ROLES_SET_MESSAGE = "A303";

        /// <summary>
        /// 用户配置角色
        /// </summary>
        public const string ACTION_USERS_SET_ROLE = "A401";
        
        /// <summary>
        /// 发送网络操作
        /// </summary>
        public const string ACTION_NETWORK_SEND = "A501";
    }
}
