/*
 * Describes the RoleAction table to DaoBase, whose columns link an action code to a role id, with
 * who created the link and when, through one shared instance.
 */
using CalraNor.Common.Utils;
using CalraNor.Views.Common.Beans;
using CalraNor.Views.Common.Types;
using CalraNor.Views.Tables.Dao.Base;

namespace CalraNor.Views.Tables.Dao
{
    class DaoRoleAction : DaoBase
    {
        private const string TABLE_NAME = "RoleAction";

        public const string COLUMN_ACTION_CODE = "action_code";
        public const string COLUMN_ROLE_ID = "role_id";
        public const string COLUMN_CREATOR = "creator";
        public const string COLUMN_CREATE_TIME = "create_time";

        static DaoRoleAction instance;
        /// <summary>
        /// Created on the first read and reused.
        /// </summary>
        public static DaoRoleAction Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new DaoRoleAction();
                }
                return instance;
            }
        }


        /// <summary>
        /// Supplies "RoleAction" as the table name.
        /// </summary>
        public override string GetTableName()
        {
            return TABLE_NAME;
        }
    }
}
