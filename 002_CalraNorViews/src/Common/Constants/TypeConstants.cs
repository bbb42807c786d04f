using CalraNor.Common.Utils;
using System;

namespace CalraNor.Views.Common.Constants
{
    /// <summary>
    /// Each value code is its type code followed by Util.formatZero of an index at width 3. These
    /// fields are static rather than const because they are built by a method call, so they cannot
    /// be used as switch labels.
    /// </summary>
    public class TypeConstants
    {
       /// <summary>
       /// 性别格类型
       /// </summary>
        public const string CONST_SEX = "1002";

        /// <summary>
        /// 状态类型
        /// </summary>
        public const string CONST_STATUS = "1003";

        /// <summary>
        /// 消息状态类型
        /// </summary>
        public const string CONST_MESSAGE_STATUS = "1004";

        /// <summary>
        /// 是否类型
        /// </summary>
        public const string CONST_IS_EDIT = "1005";

        /// <summary>
        /// 连接类型
        /// </summary>
        public const string CONST_LINK_TYPE = "1006";

        /// <summary>
        /// 角色状态类型
        /// </summary>
        public const string CONST_USER_STATUS = "1007";

        /// <summary>
        /// 持续连接状态类型
        /// </summary>
        public const string CONST_CONN_ALWAYS = "1008";

        /// <summary>
        /// 性别-男
        /// </summary>
        public static String CONST_VALUE_SEX_MAN = CONST_SEX + Util.formatZero("0", 3);

        /// <summary>
        /// 性别-女
        /// </summary>
        public static String CONST_VALUE_SEX_WOMAN = CONST_SEX + Util.formatZero("1", 3);

        /// <summary>
        /// 状态-无效
        /// </summary>
        public static String CONST_VALUE_STATUS_INVALID = CONST_STATUS + Util.formatZero("0", 3);

        /// <summary>
        /// 状态-有效
        /// </summary>
        public static String CONST_VALUE_STATUS_VALID = CONST_STATUS + Util.formatZero("1", 3);

        /// <summary>
        /// 消息状态-未读
        /// </summary>
        public static String CONST_VALUE_MESSAGE_STATUS_NOREAD = CONST_MESSAGE_STATUS + Util.formatZero("0", 3);

        /// <summary>
        /// 消息状态-已读
        /// </summary>
        public static String CONST_VALUE_MESSAGE_STATUS_READ = CONST_MESSAGE_STATUS + Util.formatZero("1", 3);

        /// <summary>
        /// 可编辑状态-否
        /// </summary>
        public static String CONST_VALUE_IS_EDIT_NO = CONST_IS_EDIT + Util.formatZero("0", 3);

        /// <summary>
        /// 可编辑状态-是
        /// </summary>
        public static String CONST_VALUE_IS_EDIT_YES = CONST_IS_EDIT + Util.formatZero("1", 3);

        /// <summary>
        /// 连接类型-客户端
        /// </summary>
        public static String CONST_VALUE_LINK_TYPE_CLIENT = CONST_LINK_TYPE + Util.formatZero("0", 3);

        /// <summary>
        /// 连接类型-服务端
        /// </summary>
        public static String CONST_VALUE_LINK_TYPE_SERVER = CONST_LINK_TYPE + Util.formatZero("1", 3);

        /// <summary>
        /// 用户状态-无效
        /// </summary>
        public static String CONST_VALUE_USER_STATUS_INVALID = CONST_USER_STATUS + Util.formatZero("0", 3);

        /// <summary>
        /// 用户状态-有效
        /// </summary>
        public static String CONST_VALUE_USER_STATUS_VALID = CONST_USER_STATUS + Util.formatZero("1", 3);

        /// <summary>
        /// 持续连接状态-否
        /// </summary>
        public static String CONST_VALUE_CONN_ALWAYS_NO = CONST_CONN_ALWAYS + Util.formatZero("0", 3);

        /// <summary>
        /// 持续连接状态-是
        /// </summary>
        public static String CONST_VALUE_CONN_ALWAYS_YES = CONST_CONN_ALWAYS + Util.formatZero("1", 3);
    }
}
