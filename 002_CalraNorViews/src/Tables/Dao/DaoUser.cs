/*
 * Binds the inherited remote operations to the User table, names its columns, and reports
 * create_time and last_login_time as its date columns. It has no access modifier, so it is
 * internal to its assembly and is reached through one lazily created instance.
 */
using CalraNor.Views.Common.Http;
using CalraNor.Views.Tables.Dao.Base;
using CalraNor.Views.Common.Beans;

namespace CalraNor.Views.Tables.Dao
{
    class DaoUser : DaoBase
    {
        private const string TABLE_NAME = "User";
        public const string COLUMN_USER_ID = "user_id";
        public const string COLUMN_USER_NAME = "user_name";
        public const string COLUMN_USER_PASSWORD = "user_password";
        public const string COLUMN_USER_GROUP = "user_group";
        public const string COLUMN_CREATE_TIME = "create_time";
        public const string COLUMN_LAST_LOGIN_TIME = "last_login_time";
        public const string COLUMN_DISCRIPTION = "discription";
        public const string COLUMN_USER_PHONE = "user_phone";
        public const string COLUMN_USER_SEX = "user_sex";
        public const string COLUMN_USER_POSITION = "user_position";
        public const string COLUMN_STATUS = "user_status";

        private static DaoUser instance;

        /// <summary>
        /// Created on the first read of Instance and returned unchanged on every later read.
        /// </summary>
        public static DaoUser Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new DaoUser();
                }
                return instance;
            }
        }

        /// <summary>
        /// Builds a new array on each call, so a caller may change the returned array without
        /// affecting later calls.
        /// </summary>
        public override string[] GetDateColumn()
        {
            return new string[] {
                COLUMN_CREATE_TIME,
                COLUMN_LAST_LOGIN_TIME
            };
        }

        public override string GetTableName()
        {
            return TABLE_NAME;
        }

    }
}
