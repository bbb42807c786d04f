/*
 * Holds shared strings. Some are prefixes joined to a field key to name generated controls, as
 * "Btn" plus "delete". Others are reserved field keys that TableViewManager handles specially,
 * such as the read-only id column.
 */
namespace CalraNor.Views.Panels.Controls.Table.Bean
{
    public class TableContants
    {
        public const string TEXTBOX_NAME_PREFIX = "TxtBox";
        public const string TIME_NAME_PREFIX = "Time";
        public const string BUTTON_NAME_PREFIX = "Btn";
        public const string IMAGE_NAME_PREFIX = "Img";
        public const string COMBOX_NAME_PREFIX = "Combox";
        public const string TEXTBLOCK_NAME_PREFIX = "TextBlock";
        public const string NAME_PREFIX = "Name";

        public const string PRIMARY_KEY = "id";
        public const string DELETE_KEY = "delete";
        public const string EDIT_KEY = "edit";
        public const string OPEN_KEY = "BtnOpen";

        public const string ACTION_KEY = "Actions";

    }
}
