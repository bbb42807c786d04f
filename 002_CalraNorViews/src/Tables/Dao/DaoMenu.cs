/*
 * Describes the Menu table to DaoBase, naming the columns for a menu entry, its parent id, display
 * order, target, URL, icon and three click or expander flags, with one shared instance.
 */
using CalraNor.Common.Utils;
using CalraNor.Views.Common.Beans;
using CalraNor.Views.Common.Types;
using CalraNor.Views.Tables.Dao.Base;

namespace CalraNor.Views.Tables.Dao
{
    class DaoMenu : DaoBase
    {
        private const string TABLE_NAME = "Menu";

        /// <summary>
        /// Use these constants rather than literals so that column keys stay consistent with the
        /// table.
        /// </summary>
        public const string COLUMN_MENU_ID = "menu_id";
        public const string COLUMN_MENU_NAME = "menu_name";
        public const string COLUMN_PARENT_MENU_ID = "parent_menu_id";
        public const string COLUMN_SHOW_ORDER = "show_order";
        public const string COLUMN_TARGET = "target";
        public const string COLUMN_URL = "url";
        public const string COLUMN_DESCRIPTION = "description";
        public const string COLUMN_ICON = "icon";
        public const string COLUMN_IS_CLICK = "is_click";
        public const string COLUMN_IS_AUTO_CREATE_CLICK = "is_auto_create_click";
        public const string COLUMN_IS_ADD_EXPANDER = "is_add_expander";

        static DaoMenu instance;
        /// <summary>
        /// Made on first read and reused afterwards.
        /// </summary>
        public static DaoMenu Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new DaoMenu();
                }
                return instance;
            }
        }


        /// <summary>
        /// Returns the constant "Menu" table name.
        /// </summary>
        public override string GetTableName()
        {
            return TABLE_NAME;
        }
    }
}
