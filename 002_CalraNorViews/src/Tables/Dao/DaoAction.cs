/*
 * Maps the Action table for DaoBase: string constants name its columns, one shared instance is
 * handed out, and the table name is supplied through an override.
 */
using CalraNor.Common.Utils;
using CalraNor.Views.Common.Beans;
using CalraNor.Views.Common.Types;
using CalraNor.Views.Tables.Dao.Base;

namespace CalraNor.Views.Tables.Dao
{
    class DaoAction : DaoBase
    {
        private const string TABLE_NAME = "Action";

        public const string COLUMN_ACTION_CODE = "action_code";
        public const string COLUMN_ACTION_NAME = "action_name";
        public const string COLUMN_ACTION_URL = "action_url";
        public const string COLUMN_SYSTEM_MODULE = "system_module";
        public const string COLUMN_DESCRIPTION = "description";

        static DaoAction instance;
        /// <summary>
        /// Created on the first read and reused afterwards, so every caller shares one object.
        /// </summary>
        public static DaoAction Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new DaoAction();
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
