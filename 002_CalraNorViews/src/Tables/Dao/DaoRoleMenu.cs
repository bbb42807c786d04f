/*
 * Describes the RoleMenu table to DaoBase, linking a role id to a menu id together with the
 * granting user and time, through one shared instance.
 */
using CalraNor.Common.Utils;
using CalraNor.Views.Common.Beans;
using CalraNor.Views.Common.Types;
using CalraNor.Views.Tables.Dao.Base;

namespace CalraNor.Views.Tables.Dao
{
    class DaoRoleMenu : DaoBase
    {
        private const string TABLE_NAME = "RoleMenu";

        public const string COLUMN_ROLE_ID = "role_id";
        public const string COLUMN_MENU_ID = "menu_id";
        public const string COLUMN_CREATE_TIME = "create_time";//授予时间
        public const string COLUMN_CREATOR = "creator";//授予人账号

        static DaoRoleMenu instance;
        /// <summary>
        /// The first access builds it, and every later access returns the same object.
        /// </summary>
        public static DaoRoleMenu Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new DaoRoleMenu();
                }
                return instance;
            }
        }


        /// <summary>
        /// Supplies "RoleMenu" as the table name.
        /// </summary>
        public override string GetTableName()
        {
            return TABLE_NAME;
        }
    }
}
