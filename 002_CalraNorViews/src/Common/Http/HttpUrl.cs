using CalraNor.Services.NetClient.Tools;

namespace CalraNor.Views.Common.Http
{
    /// <summary>
    /// Every address is a static field built from the base URL, which is read once when the class
    /// is first used. A later change to the base URL is not seen. Static initializers run in
    /// textual order, so BASE_URL must stay declared above the fields that use it.
    /// </summary>
    public class HttpUrl
    {
        public HttpUrl() { }

        // === 对外接口 ===
        private static string BASE_URL = JsonSocketFactory.Instance.GetHttpBaseUrl();

        /// <summary>
        /// 登录接口
        /// </summary>
        public static string LOGIN_URL = BASE_URL + "/login/login_in";

        /// <summary>
        /// 版本接口
        /// </summary>
        public static string CHECK_VERSION_URL = BASE_URL + "/check/check_version";

        /// <summary>
        /// 授权码接口
        /// </summary>
        public static string CHECK_LICENSE_URL = BASE_URL + "/check/check_license";

        /// <summary>
        /// 注册接口
        /// </summary>
        public static string REGISTER_URL = BASE_URL + "/check/register";

        /// <summary>
        /// 查询用户角色接口
        /// </summary>
        public static string GET_ROLE_URL = BASE_URL + "/user_sys/get_role";

        /// <summary>
        /// 修改用户角色接口
        /// </summary>
        public static string SET_ROLE_URL = BASE_URL + "/user_sys/set_role";

        /// <summary>
        /// 修改用户密码接口
        /// </summary>
        public static string SET_PASSWORD_URL = BASE_URL + "/user_sys/set_password";

        /// <summary>
        /// 修改用户信息接口
        /// </summary>
        public static string SET_USER_INFO_URL = BASE_URL + "/user_sys/set_user_info";

        /// <summary>
        /// 获取用户信息接口
        /// </summary>
        public static string GET_USER_INFO_URL = BASE_URL + "/user_sys/get_user_info";

        /// <summary>
        /// 查询菜单权限接口
        /// </summary>
        public static string GET_MENU_ROLE_URL = BASE_URL + "/role_sys/sys_menu_role_info";
        
        /// <summary>
        /// 修改菜单权限接口
        /// </summary>
        public static string SET_MENU_ROLE_URL = BASE_URL + "/role_sys/set_role_menu";

        /// <summary>
        /// 查询操作权限接口
        /// </summary>
        public static string GET_ACTION_ROLE_URL = BASE_URL + "/role_sys/sys_action_role_info";

        /// <summary>
        /// 修改操作权限接口
        /// </summary>
        public static string SET_ACTION_ROLE_URL = BASE_URL + "/role_sys/set_role_action";


        /// <summary>
        /// 查询消息权限接口
        /// </summary>
        public static string GET_MESSAGE_ROLE_URL = BASE_URL + "/role_sys/sys_message_role_info";

        /// <summary>
        /// 修改消息权限接口
        /// </summary>
        public static string SET_MESSAGE_ROLE_URL = BASE_URL + "/role_sys/set_role_message";



        /// <summary>
        /// 获取消息
        /// </summary>
        public static string GET_USER_MESSAGE = BASE_URL + "/message_user/get_user_message";

        /// <summary>
        /// 更新消息状态
        /// </summary>
        public static string UPDATE_MESSAGE_STATUS = BASE_URL + "/message_user/update_message_status";

        /// <summary>
        /// 获取未读消息
        /// </summary>
        public static string GET_NO_READ_COUNT = BASE_URL + "/message_user/get_no_read_count";

        /// <summary>
        /// 清空所有消息
        /// </summary>
        public static string TRUNCATION_ALL_MESSAGE = BASE_URL + "/message_user/truncation";

        /// <summary>
        /// 删除消息
        /// </summary>
        public static string DELETE_MESSAGE_BY_ID = BASE_URL + "/message_user/delete_message_by_id";


        /// <summary>
        /// 基础表操作，查询所有数据
        /// </summary>
        public static string GET_ALL_DATA = BASE_URL + "/table/get_all_data";

        /// <summary>
        /// 基础表操作，分页查询
        /// </summary>
        public static string GET_DATA_BY_PAGE = BASE_URL + "/table/get_data_by_page";

        /// <summary>
        /// 基础表操作，删除数据
        /// </summary>
        public static string DELETE_DATA_INFO_BY_ID = BASE_URL + "/table/delete_data_info_by_id";

        /// <summary>
        /// 基础表操作，根据条件删除数据
        /// </summary>
        public static string DELETE_DATA_INFO_BY_CONDITION = BASE_URL + "/table/delete_data_info_by_Condition";

        /// <summary>
        /// 基础表操作，根据条件查询数据数量
        /// </summary>
        public static string GET_COUNT_BY_CONDITION = BASE_URL + "/table/get_count_by_condition";

        /// <summary>
        /// 基础表操作，新增数据
        /// </summary>
        public static string ADD_NEW_DATA_INFO = BASE_URL + "/table/add_new_data_info";

        /// <summary>
        /// 基础表操作，新增数据，遇重忽略
        /// </summary>
        public static string ADD_IGNORE_DATA_INFO = BASE_URL + "/table/add_ignore_data_info";

        /// <summary>
        /// 基础表操作，批量新增数据
        /// </summary>
        public static string BATCH_ADD_DATA = BASE_URL + "/table/batch_add_data";

        /// <summary>
        ///  清空表数据
        /// </summary>
        public static string TRUNCATION_DATA = BASE_URL + "/table/truncation_data";

        /// <summary>
        /// 根据ID更新数据
        /// </summary>
        public static string UPDATE_DATA_BY_ID = BASE_URL + "/table/update_data_by_id";

        /// <summary>
        /// 根据条件更新数据，条件仅仅支持 =
        /// </summary>
        public static string UPDATE_DATA_BY_CONDITION = BASE_URL + "/table/update_data_by_condition";
    }
}
