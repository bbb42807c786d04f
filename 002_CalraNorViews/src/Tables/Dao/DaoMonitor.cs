/*
 * Describes the Monitor table to DaoBase, naming its source, id, content and record-date columns,
 * exposing one shared instance and reporting which column holds dates.
 */
using CalraNor.Common.Utils;
using CalraNor.Views.Common.Beans;
using CalraNor.Views.Common.Types;
using CalraNor.Views.Tables.Dao.Base;

namespace CalraNor.Views.Tables.Dao
{
    class DaoMonitor : DaoBase
    {
        private const string TABLE_NAME = "Monitor";

        public const string COLUMN_MONITOR_SOURCE = "monitorSource";
        public const string COLUMN_MONITOR_ID = "monitorID";
        public const string COLUMN_CONTENT = "content";
        public const string COLUMN_RECORD_DATE = "recordDate";

        static DaoMonitor instance;
        public static DaoMonitor Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new DaoMonitor();
                }
                return instance;
            }
        }

        /// <summary>
        /// Declares recordDate as this table's only date column. Each call returns a new array, so
        /// callers may change it freely.
        /// </summary>
        public override string[] GetDateColumn()
        {
            return new string[] { COLUMN_RECORD_DATE };
        }

        public override string GetTableName()
        {
            return TABLE_NAME;
        }

    }
}
