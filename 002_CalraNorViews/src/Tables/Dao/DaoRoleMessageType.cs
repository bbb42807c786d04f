/*
 * Binds the inherited remote table operations to the RoleMessageType table and names its columns
 * as constants. All callers reach it through one shared instance that is created lazily.
 */
using CalraNor.Views.Common.Beans;
using CalraNor.Views.Tables.Dao.Base;

namespace CalraNor.Views.Tables.Dao
{
    public class DaoRoleMessageType : DaoBase
    {
        private const string TABLE_NAME = "RoleMessageType";
        public const string COLUMN_ROLE_ID = "role_id";
        public const string COLUMN_TYPE_ID = "type_id";
        public const string COLUMN_CREATOR = "creator";
        public const string COLUMN_CREATE_TIME = "create_time";

        private static DaoRoleMessageType instance;

        /// <summary>
        /// Created on the first read of Instance and returned unchanged on every later read.
        /// </summary>
        public static DaoRoleMessageType Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new DaoRoleMessageType();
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
