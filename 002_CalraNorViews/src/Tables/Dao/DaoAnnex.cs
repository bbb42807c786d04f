/*
 * Describes the Annex table to DaoBase, with column names for stored file records, the object each
 * belongs to, its category, creation time and creator, plus one shared instance and the table
 * name.
 */
using CalraNor.Common.Utils;
using CalraNor.Views.Common;
using CalraNor.Views.Common.Beans;
using CalraNor.Views.Common.Types;
using CalraNor.Views.Tables.Dao.Base;

namespace CalraNor.Views.Tables.Dao
{
    class DaoAnnex : DaoBase
    {
        private const string TABLE_NAME = "Annex";

        /// <summary>
        /// The column names are public constants so callers can use them as keys when building or
        /// reading rows.
        /// </summary>
        public const string COLUMN_OBJ_ID = "obj_id";//同一个记录为一个ID
        public const string COLUMN_ANNEX_CATEGORY = "annex_category";//附件类型

        public const string COLUMN_FILE_PATH = "file_path";
        public const string COLUMN_FILE_NAME = "file_name";
        public const string COLUMN_FILE_SIZE = "file_size";
        public const string COLUMN_FILE_TYPE = "file_type";

        public const string COLUMN_CREATE_TIME = "create_time";
        public const string COLUMN_CREATOR = "creator";

        static DaoAnnex instance;
        /// <summary>
        /// Built on first access and kept for the rest of the process.
        /// </summary>
        public static DaoAnnex Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new DaoAnnex();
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
