/*
 * Configures one field for TableViewManager. It says whether the field shows as a grid column, a
 * filter control, or both, and gives its title, width and ColumnType. List fields also carry combo
 * values and a selected index; action columns carry an action map.
 */
using System.Collections.Generic;
using CalraNor.Views.Common.Beans;

namespace CalraNor.Views.Panels.Controls.Table.Bean
{
    public class TableParams
    {
        public string FieldName { get; set; }
        public string ColumnName { get; set; }
        public bool IsAdd { get; set; }
        public bool IsEdit { get; set; }
        public bool EditColumnReadOnly { get; set; }
        public bool ConditionShow { get; set; }
        public bool ColumnShow { get; set; }
        public int ColumnLength { get; set; }
        public ColumnType ColumnType { get; set; }
        public Dictionary<string, ActionBean> Actions { get; set; }
        public Dictionary<string, ComboxItemBean> Values { get; set; }
        public int SelectedValue { get; set; }

        /// <summary>
        /// For ordinary fields. Actions stays null, so this constructor cannot describe the Actions
        /// column, whose action keys TableViewManager enumerates.
        /// </summary>
        public TableParams(string fieldName, string columnName, bool conditionShow, bool columnShow, bool IsAdd, bool IsEdit, bool editColumnReadOnly, int columnLength, ColumnType columnType, Dictionary<string, ComboxItemBean> beans = null, int selectedValue = 0)
        {
            this.FieldName = fieldName;
            this.ColumnName = columnName;
            this.EditColumnReadOnly = editColumnReadOnly;
            this.ConditionShow = conditionShow;
            this.IsAdd = IsAdd;
            this.IsEdit = IsEdit;
            this.ColumnShow = columnShow;
            this.ColumnLength = columnLength;
            this.ColumnType = columnType;
            this.Values = beans;
            this.SelectedValue = selectedValue;
        }

        /// <summary>
        /// For action columns. ConditionShow, IsAdd and IsEdit keep their false defaults, so such a
        /// field never gets a filter control, and Values stays null.
        /// </summary>
        public TableParams(string fieldName, string columnName, Dictionary<string, ActionBean> actions, bool columnShow, int columnLength, ColumnType columnType)
        {
            this.FieldName = fieldName;
            this.ColumnName = columnName;
            this.Actions = actions;
            this.ColumnShow = columnShow;
            this.ColumnLength = columnLength;
            this.ColumnType = columnType;
        }

    }
}
