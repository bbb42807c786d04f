/*
 * Declares the data-access object for the "License" table, exposing its column names as public
 * constants and handing the table name to DaoBase through the GetTableName override. A single
 * shared instance is reached through Instance.
 */
using CalraNor.Common.Log;
using CalraNor.Common.Utils;
using CalraNor.Views.Panels.Controls.Table.Bean;
using CalraNor.Views.Tables.Dao.Base;

namespace CalraNor.Views.Tables.Dao {
    class DaoLicense : DaoBase {

        /// <summary>
        /// 表名
        /// </summary>
        private const string TABLE_NAME = "License";
        
        /// <summary>
        /// 字段
        /// </summary> 
        public const string COLUMN_USER_NAME = "user_name";
        public const string COLUMN_MACHINE_CODE = "machine_code";        
        public const string COLUMN_LICENSE_CODE = "license_code";
        public const string COLUMN_CREATE_TIME = "create_time";
        public const string COLUMN_OUT_TIME = "out_time";
        public const string COLUMN_IS_VALID = "is_valid";

        /// <summary>
        /// Holds the shared instance; it stays null until Instance is first read.
        /// </summary>
        private static DaoLicense instance;

        public static DaoLicense Instance {
            get {
                // The instance is created on first access, and every later read returns that same
                // object.
                if (instance == null) {
                    instance = new DaoLicense();
                }
                return instance;
            }
        }

        public override string GetTableName() {
            return TABLE_NAME;
        }

    }
}
