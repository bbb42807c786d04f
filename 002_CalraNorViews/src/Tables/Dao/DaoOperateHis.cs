/*
 * Describes the OperateHis table to DaoBase, with columns recording who acted (id, username,
 * pname), when, in which system module, on what object, with which action and with what result,
 * through one shared instance.
 */
using CalraNor.Common.Utils;
using CalraNor.Views.Common.Beans;
using CalraNor.Views.Common.Types;
using CalraNor.Views.Tables.Dao.Base;

namespace CalraNor.Views.Tables.Dao
{
    class DaoOperateHis : DaoBase
    {
        private const string TABLE_NAME = "OperateHis";

        /// <summary>
        /// These are public so callers can key parameter maps by the column names.
        /// </summary>
        public const string COLUMN_OPERATE_ID = "operate_id";
        public const string COLUMN_OPERATE_USERNAME = "operate_username";
        public const string COLUMN_OPERATE_PNAME = "operate_pname";
        public const string COLUMN_OPERATE_TIME = "operate_time";
        public const string COLUMN_SYSTEM_MODULE = "system_module";
        public const string COLUMN_OBJECT_ID = "object_id";//请求的内容
        public const string COLUMN_OPERATE_ACTION = "operate_action";//行为
        public const string COLUMN_OPERATE_RESULT = "operate_result";//执行结果

        static DaoOperateHis instance;
        /// <summary>
        /// Constructed on first read and reused after that.
        /// </summary>
        public static DaoOperateHis Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new DaoOperateHis();
                }
                return instance;
            }
        }

        /// <summary>
        /// Returns "OperateHis" as the table-name override.
        /// </summary>
        public override string GetTableName()
        {
            return TABLE_NAME;
        }
    }
}
