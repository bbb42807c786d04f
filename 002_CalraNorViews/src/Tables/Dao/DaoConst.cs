/*
 * Describes the Const table to DaoBase: constant entries grouped by a type code, each with its own
 * code, name, display order, memo and validity flag, reached through one shared instance.
 */
using CalraNor.Common.Utils;
using CalraNor.Views.Common.Beans;
using CalraNor.Views.Common.Types;
using CalraNor.Views.Tables.Dao.Base;

namespace CalraNor.Views.Tables.Dao
{
    class DaoConst : DaoBase
    {
        const string TABLE_NAME = "Const";

        public const string COLUMN_TYPE_CODE = "type_code";
        public const string COLUMN_TYPE_DESC = "type_desc";
        public const string COLUMN_CONST_CODE = "const_code";
        public const string COLUMN_CONST_NAME = "const_name";
        public const string COLUMN_SHOW_ORDER = "show_order";
        public const string COLUMN_CONST_MEMO = "const_memo";
        public const string COLUMN_IS_VALID = "is_valid";


        static DaoConst instance;
        /// <summary>
        /// The first read creates the object, and later reads return that same object.
        /// </summary>
        public static DaoConst Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new DaoConst();
                }
                return instance;
            }
        }


        /// <summary>
        /// Returns the fixed name "Const" as DaoBase's table-name override.
        /// </summary>
        public override string GetTableName()
        {
            return TABLE_NAME;
        }
    }
}
