/*
 * Describes the LoginLog table to DaoBase with column names for the user, login IP, browser
 * details and login time, reached through one shared instance.
 */
using CalraNor.Common.Utils;
using CalraNor.Views.Common.Beans;
using CalraNor.Views.Common.Types;
using CalraNor.Views.Tables.Dao.Base;

namespace CalraNor.Views.Tables.Dao
{
    class DaoLoginLog : DaoBase
    {
        private const string TABLE_NAME = "LoginLog";

        public const string COLUMN_USER_ID = "user_id";
        public const string COLUMN_USERNAME = "username";
        public const string COLUMN_LOGIN_IP = "login_ip";
        public const string COLUMN_BROWSER_INFO = "browser_info";
        public const string COLUMN_LOGIN_TIME = "login_time";

        static DaoLoginLog instance;
        /// <summary>
        /// Created on first access, and every later access returns that same object.
        /// </summary>
        public static DaoLoginLog Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new DaoLoginLog();
                }
                return instance;
            }
        }


        /// <summary>
        /// Supplies "LoginLog" as the table-name override.
        /// </summary>
        public override string GetTableName()
        {
            return TABLE_NAME;
        }

    }
}
