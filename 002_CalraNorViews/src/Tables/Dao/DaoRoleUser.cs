/*
 * Binds the inherited remote table operations to the RoleUser table and names its columns as
 * constants. All callers reach it through one shared instance that is created lazily.
 */
using CalraNor.Views.Common.Beans;
using CalraNor.Views.Tables.Dao.Base;

namespace CalraNor.Views.Tables.Dao
{
    public class DaoRoleUser : DaoBase
    {
        private const string TABLE_NAME = "RoleUser";
        public const string COLUMN_ROLE_ID = "role_id";
        public const string COLUMN_USER_ID = "user_id";
        public const string COLUMN_CREATE_TIME = "create_time";
        public const string COLUMN_CREATOR = "creator";

        private static DaoRoleUser instance;

        /// <summary>
        /// Created on the first read of Instance and returned unchanged on every later read.
        /// </summary>
        public static DaoRoleUser Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new DaoRoleUser();
                }
                return instance;
            }
        }

        public override string GetTableName()
        {
            return TABLE_NAME;
        }

    }
}
