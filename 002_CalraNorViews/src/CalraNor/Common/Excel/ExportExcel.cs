/*
 * Writes table rows to an Excel file using NPOI. ExcelExport gets a path from the save dialog and
 * calls WriteFile. WriteFile picks .xls or .xlsx by extension, builds the workbook with
 * CreateWorkbook and writes it, logging any failure and returning false. CreateWorkbook puts
 * visible column names in row 0 and then one sheet row per dictionary. It lets the table's
 * DoExport handle each row and drops the workbook if DoExport refuses. DATE_FORMAT is shared with
 * ImportExcel, so exported times are read back as the same text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CalraNor.Common.Log;
using CalraNor.Views.Panels.Controls.Table.Bean;
using ITable = CalraNor.Views.Panels.ControlTool.ITable;
using Microsoft.Win32;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using NPOI.XSSF.UserModel;

namespace CalraNor.Common.Excel
{
    /// <summary>
    /// 导出Excel: 表头为显示列的列名, 每行写入各字段的值
    /// </summary>
    public class ExportExcel
    {
        internal const string DATE_FORMAT = "yyyy-MM-dd HH:mm:ss";

        /// <summary>
        /// 选择保存路径并导出, 取消或失败时返回false
        /// </summary>
        public bool ExcelExport(SaveFileDialog dialog, List<Dictionary<string, object>> rows, string defaultFileName, ITable table, Dictionary<string, TableParams> fields)
        {
            dialog.FileName = defaultFileName;
            dialog.DefaultExt = ".xlsx";
            dialog.Filter = "Excel(*.xlsx)|*.xlsx|Excel 97-2003(*.xls)|*.xls";
            // ShowDialog returns bool?; both false (cancel) and null count as not exporting.
            if (dialog.ShowDialog() != true)
            {
                return false;
            }
            return WriteFile(dialog.FileName, rows, table, fields);
        }

        /// <summary>
        /// 写入Excel文件, 扩展名为.xls时写97-2003格式
        /// </summary>
        internal static bool WriteFile(string fileName, List<Dictionary<string, object>> rows, ITable table, Dictionary<string, TableParams> fields)
        {
            try
            {
                // The comparison ignores case, so ".XLS" also selects 97-2003; ".xlsx", other
                // extensions or none give XSSF.
                bool isXls = ".xls".Equals(Path.GetExtension(fileName), StringComparison.OrdinalIgnoreCase);
                IWorkbook workbook = CreateWorkbook(rows, table, fields, Path.GetFileNameWithoutExtension(fileName), isXls);
                if (workbook == null)
                {
                    return false;
                }
                // The workbook is fully built before the file is opened, so a refused DoExport
                // leaves an existing file untouched; FileMode.Create overwrites otherwise.
                using (FileStream stream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
                {
                    workbook.Write(stream);
                }
                return true;
            }
            catch (Exception ex)
            {
                Logger.LogError("ExcelExport", "Export " + fileName + " error: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// 生成工作簿; 表格的DoExport对某行返回false时导出失败, 返回null
        /// </summary>
        internal static IWorkbook CreateWorkbook(List<Dictionary<string, object>> rows, ITable table, Dictionary<string, TableParams> fields, string sheetName, bool isXls)
        {
            IWorkbook workbook = isXls ? (IWorkbook)new HSSFWorkbook() : new XSSFWorkbook();
            // An empty name falls back to "Sheet1"; CreateSafeSheetName replaces characters Excel
            // forbids in sheet names and shortens long names.
            ISheet sheet = workbook.CreateSheet(WorkbookUtil.CreateSafeSheetName(string.IsNullOrEmpty(sheetName) ? "Sheet1" : sheetName));
            List<TableParams> columns = GetExportColumns(fields);

            IRow header = sheet.CreateRow(0);
            for (int i = 0; i < columns.Count; i++)
            {
                header.CreateCell(i).SetCellValue(columns[i].ColumnName);
                // Width is in 1/256 of a character. ColumnLength 5 gives 5*16*256 = 20480, or 80
                // characters, and zero or negative lengths clamp to 1, giving 16 characters.
                sheet.SetColumnWidth(i, Math.Max(1, columns[i].ColumnLength) * 16 * 256);
            }

            if (rows == null)
            {
                return workbook;
            }
            // Data rows start below the header; the index is long for DoExport and cast to int for
            // NPOI.
            long rowIndex = 1;
            foreach (Dictionary<string, object> data in rows)
            {
                IRow row = sheet.CreateRow((int)rowIndex);
                for (int i = 0; i < columns.Count; i++)
                {
                    object value;
                    // A field missing from the dictionary leaves value null, which SetCellValue
                    // writes as an empty cell.
                    data.TryGetValue(columns[i].FieldName, out value);
                    SetCellValue(row.CreateCell(i), columns[i], value);
                }
                // DoExport gets the full list, the row just filled and its index, so it can adjust
                // cells; false abandons the whole export.
                if (table != null && !table.DoExport(rows, row, sheet, rowIndex))
                {
                    return null;
                }
                rowIndex++;
            }
            return workbook;
        }

        /// <summary>
        /// 显示的列, 操作列和按钮列不导出
        /// </summary>
        internal static List<TableParams> GetExportColumns(Dictionary<string, TableParams> fields)
        {
            List<TableParams> columns = new List<TableParams>();
            foreach (TableParams param in fields.Values)
            {
                // Column order follows the enumeration of fields.Values.
                if (param.ColumnShow && param.ColumnType != ColumnType.TYPE_ACTIONS && param.ColumnType != ColumnType.TYPE_BUTTON)
                {
                    columns.Add(param);
                }
            }
            return columns;
        }

        /// <summary>
        /// 列表列写显示值, 数字写数值, 时间按DATE_FORMAT写文本
        /// </summary>
        private static void SetCellValue(ICell cell, TableParams param, object value)
        {
            if (value == null)
            {
                cell.SetCellValue(string.Empty);
                return;
            }
            // List columns show the display text: a stored value "1" whose Values["1"].Value is
            // "Enabled" is written as "Enabled". Unknown keys fall through to the type checks.
            if (param.ColumnType == ColumnType.TYPE_LIST && param.Values != null && param.Values.ContainsKey(value.ToString()))
            {
                cell.SetCellValue(param.Values[value.ToString()].Value);
            }
            else if (value is DateTime)
            {
                // Dates are written as text in DATE_FORMAT, not as Excel date cells.
                cell.SetCellValue(((DateTime)value).ToString(DATE_FORMAT));
            }
            else if (value is int || value is long || value is short || value is double || value is float || value is decimal)
            {
                // Numeric types become double cells so Excel treats them as numbers.
                cell.SetCellValue(Convert.ToDouble(value));
            }
            else
            {
                cell.SetCellValue(value.ToString());
            }
        }
    }
}
