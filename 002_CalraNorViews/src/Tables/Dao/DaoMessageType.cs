/*
 * Describes the MessageType table to DaoBase with columns for a type name, a parent id and an edit
 * flag, and exposes one shared instance.
 */
using CalraNor.Common.Utils;
using CalraNor.Views.Common.Beans;
using CalraNor.Views.Common.Types;
using CalraNor.Views.Tables.Dao.Base;

namespace CalraNor.Views.Tables.Dao
{
    public class DaoMessageType : DaoBase
    {
        private const string TABLE_NAME = "MessageType";

        public const string COLUMN_TYPE_NAME = "type_name";
        public const string COLUMN_PARENT_ID = "parent_id";
        public const string COLUMN_IS_EDIT = "is_edit";

        static DaoMessageType instance;
        /// <summary>
        /// The first access constructs it, and each later access returns that same object.
        /// </summary>
        public static DaoMessageType Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new DaoMessageType();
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
