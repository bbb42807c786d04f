/*
 * Describes the MessageUser table to DaoBase, whose columns pair a message id with a user id plus
 * a status and creation time, through one shared instance.
 */
using CalraNor.Common.Utils;
using CalraNor.Views.Common;
using CalraNor.Views.Common.Beans;
using CalraNor.Views.Common.Types;
using CalraNor.Views.Tables.Dao.Base;

namespace CalraNor.Views.Tables.Dao
{
    public class DaoMessageUser : DaoBase
    {
        private const string TABLE_NAME = "MessageUser";

        public const string COLUMN_MES_ID = "mes_id";
        public const string COLUMN_USER_ID = "user_id";
        public const string COLUMN_MES_STATUS = "mes_status";
        public const string COLUMN_CREATE_TIME = "create_time";


        static DaoMessageUser instance;
        /// <summary>
        /// Built on first access, then reused by every caller.
        /// </summary>
        public static DaoMessageUser Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new DaoMessageUser();
                }
                return instance;
            }
        }


        /// <summary>
        /// Supplies "MessageUser" as the table-name override.
        /// </summary>
        public override string GetTableName()
        {
            return TABLE_NAME;
        }
    }
}
