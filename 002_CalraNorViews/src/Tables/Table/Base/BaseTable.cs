/*
 * Gives table panels a common base: import and export hooks that accept, a helper that reaches a
 * control inside a DataGrid cell, and ready-made action-button maps. Subclasses supply refresh,
 * init, the panel name and the user control.
 */
using CalraNor.Views.Panels.Controls.Table;
using CalraNor.Views.Panels.Controls.Table.Bean;
using CalraNor.Views.Panels.ControlTool;
using CalraNor.Views.Tables.Dao.Base;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using CalraNor.Common.Utils;

namespace CalraNor.Views.Tables.Table.Base
{
    public abstract class BaseTable : ITable
    {
        /// <summary>
        /// These three hooks return true without reading their arguments, so import checks, import
        /// override and per-row export always report success here.
        /// </summary>
        public bool DoImportChecked(DataSet ds)
        {
            return true;
        }

        public bool DoOverrideImport()
        {
            return true;
        }

        public bool DoExport(List<Dictionary<string, object>> dt, NPOI.SS.UserModel.IRow iRow, NPOI.SS.UserModel.ISheet sheet, long rowIndex)
        {
            return true;
        }

        public abstract void DoRefresh();

        /// <summary>
        /// Takes the row at rowIndex as a DataRowView and gets its content in column columnIndex. A
        /// text column returns that content, and a template column returns the element called name
        /// in its cell template, cast to Button, so a non-Button gives null. Any other column type
        /// gives null.
        /// </summary>
        public UIElement GetElementByColumn(DataGrid grid, string name, int rowIndex, int columnIndex)
        {
            DataRowView dataRow = grid.Items[rowIndex] as DataRowView;
            var column = grid.Columns[columnIndex];
            var temp = column.GetCellContent(dataRow);
            // The content is null when no cell has been generated for that row, and then null is
            // returned.
            if (temp != null)
            {
                if (column is DataGridTextColumn)
                {
                    return temp;
                }
                else if (column is DataGridTemplateColumn)
                {
                    return (column as DataGridTemplateColumn).CellTemplate.FindName(name, temp) as Button;
                }
            }
            return null;
        }

        /// <summary>
        /// Each call builds a new dictionary keyed "edit" and "delete", pairing an icon file with a
        /// label from LanguagesHelper, so callers may change it freely.
        /// </summary>
        public Dictionary<string, ActionBean> GetUpdateAndDeleteButton()
        {
            Dictionary<string, ActionBean> maps = new Dictionary<string, ActionBean>();
            maps.Add("edit", new ActionBean("edit.gif", LanguagesHelper.GetString("Update", "修改")));
            maps.Add("delete", new ActionBean("delete.png", LanguagesHelper.GetString("Delete", "删除")));
            return maps;
        }

        public Dictionary<string, ActionBean> GetDeleteButton()
        {
            Dictionary<string, ActionBean> maps = new Dictionary<string, ActionBean>();
            maps.Add("delete", new ActionBean("delete.png", LanguagesHelper.GetString("Delete", "删除")));
            return maps;
        }

        public Dictionary<string, ActionBean> GetUpdateButton()
        {
            Dictionary<string, ActionBean> maps = new Dictionary<string, ActionBean>();
            maps.Add("edit", new ActionBean("edit.gif", LanguagesHelper.GetString("Update", "修改")));
            return maps;
        }

        public abstract string GetPanelName();

        public abstract void Init();

        public abstract UserControl GetUserControl();
    }

}
