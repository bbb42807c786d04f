/*
 * Reads the first sheet of an .xls or .xlsx file and bulk-inserts its rows through a dao.
 * ExcelImport shows the open dialog and turns the ImportState from ImportFile into a localized
 * message. ImportFile only opens the workbook, and ImportWorkbook does the rest. ReadSheet maps
 * header cells to field names in a string DataTable, then the table's DoImportChecked may reject
 * the data. Optional truncation runs next, and each row becomes a ParamBean dictionary for
 * BatchAddData. GetCellText normalizes cells so dates match ExportExcel.DATE_FORMAT.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using CalraNor.Common.Log;
using CalraNor.Common.Utils;
using CalraNor.Views.Common.Beans;
using CalraNor.Views.Common.Types;
using CalraNor.Views.Panels.Controls.Table.Bean;
using ITable = CalraNor.Views.Panels.ControlTool.ITable;
using CalraNor.Views.Tables.Dao.Base;
using Microsoft.Win32;
using NPOI.SS.UserModel;

namespace CalraNor.Common.Excel
{
    /// <summary>
    /// 导入Excel: 按表头匹配字段(列名或字段名), 全部行通过dao批量插入
    /// </summary>
    public class ImportExcel
    {
        /// <summary>
        /// 导入结果
        /// </summary>
        internal enum ImportState
        {
            /// <summary>
            /// Each state maps to a message in ExcelImport, where FILE_ERROR is reached through the
            /// default branch.
            /// </summary>
            SUCCESS, FILE_ERROR, COLUMN_ERROR, NO_DATA, CHECK_ERROR, DATABASE_ERROR
        }

        private static ImportExcel instance;

        public static ImportExcel Instance
        {
            get
            {
                // The instance is created on first access and reused afterwards.
                if (instance == null)
                {
                    instance = new ImportExcel();
                }
                return instance;
            }
        }

        /// <summary>
        /// 选择文件并导入, 成功或取消时返回空字符串, 否则返回错误提示; truncate 时插入前先清空表
        /// </summary>
        public string ExcelImport(OpenFileDialog dialog, ITable table, Dictionary<string, TableParams> fields, DaoBase dao, bool truncate = false)
        {
            dialog.Filter = "Excel(*.xlsx;*.xls)|*.xlsx;*.xls";
            dialog.Multiselect = false;
            if (dialog.ShowDialog() != true)
            {
                // Cancelling returns the same empty string as success, so the result alone does
                // not tell them apart.
                return string.Empty;
            }
            switch (ImportFile(dialog.FileName, table, fields, dao, truncate))
            {
                case ImportState.SUCCESS:
                    return string.Empty;
                case ImportState.COLUMN_ERROR:
                    return LanguagesHelper.GetString("TableImportColumnError", "Excel表头与表格列不匹配！");
                case ImportState.NO_DATA:
                    return LanguagesHelper.GetString("TableImportNoData", "Excel中没有可导入的数据！");
                case ImportState.CHECK_ERROR:
                    return LanguagesHelper.GetString("TableImportCheckError", "导入数据校验未通过！");
                case ImportState.DATABASE_ERROR:
                    return LanguagesHelper.GetString("TableOperationDatabaseError", "执行数据库操作发生错误!");
                default:
                    return LanguagesHelper.GetString("TableImportFileError", "读取Excel文件失败！");
            }
        }

        /// <summary>
        /// 读取Excel文件(xls或xlsx)并导入
        /// </summary>
        internal ImportState ImportFile(string fileName, ITable table, Dictionary<string, TableParams> fields, DaoBase dao, bool truncate = false)
        {
            IWorkbook workbook;
            try
            {
                // FileShare.ReadWrite lets the file be read while another program still has it
                // open for writing.
                using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    // WorkbookFactory.Create detects the format from the content, so the extension
                    // does not matter here.
                    workbook = WorkbookFactory.Create(stream);
                }
            }
            catch (Exception ex)
            {
                Logger.LogError("ExcelImport", "Read " + fileName + " error: " + ex.Message);
                return ImportState.FILE_ERROR;
            }
            return ImportWorkbook(workbook, table, fields, dao, truncate);
        }

        /// <summary>
        /// 导入第一个工作表: 表格的DoImportChecked检查后(truncate 时清空表)批量插入, 主键列和空单元格不插入
        /// </summary>
        internal ImportState ImportWorkbook(IWorkbook workbook, ITable table, Dictionary<string, TableParams> fields, DaoBase dao, bool truncate = false)
        {
            // Only sheet 0 is read. A workbook without sheets passes null, which ReadSheet turns
            // into COLUMN_ERROR, the same as a header with no matching fields.
            DataTable data = ReadSheet(workbook.NumberOfSheets > 0 ? workbook.GetSheetAt(0) : null, fields, dao.GetIdColumn());
            if (data == null)
            {
                return ImportState.COLUMN_ERROR;
            }
            if (data.Rows.Count == 0)
            {
                return ImportState.NO_DATA;
            }
            DataSet ds = new DataSet();
            ds.Tables.Add(data);
            // The checker sees columns named by field name, holding raw string values.
            if (table != null && !table.DoImportChecked(ds))
            {
                return ImportState.CHECK_ERROR;
            }

            List<Dictionary<string, ParamBean>> list = new List<Dictionary<string, ParamBean>>();
            foreach (DataRow row in data.Rows)
            {
                Dictionary<string, ParamBean> maps = new Dictionary<string, ParamBean>();
                foreach (DataColumn column in data.Columns)
                {
                    string value = row[column].ToString();
                    // Empty cells are left out of the row's dictionary rather than sent as empty
                    // strings.
                    if (value.Length == 0)
                    {
                        continue;
                    }
                    // The column was named after param.FieldName, so fields must be keyed by
                    // FieldName; otherwise this indexer throws.
                    TableParams param = fields[column.ColumnName];
                    if (param.ColumnType == ColumnType.TYPE_TIME)
                    {
                        // Time columns pass their DATE_FORMAT text with TYPE_DATE; other columns
                        // pass plain text, with list display text turned back into keys.
                        maps.Add(column.ColumnName, new ParamBean(value, ParamTypes.TYPE_DATE));
                    }
                    else
                    {
                        maps.Add(column.ColumnName, new ParamBean(GetListKey(param, value)));
                    }
                }
                list.Add(maps);
            }
            // Truncation happens only after the header, data and check have passed, so those
            // failures leave the table as it was.
            if (truncate && !dao.TruncationData())
            {
                return ImportState.DATABASE_ERROR;
            }
            // Any BatchAddData result above zero counts as success; zero or less is
            // DATABASE_ERROR.
            return dao.BatchAddData(list) > 0 ? ImportState.SUCCESS : ImportState.DATABASE_ERROR;
        }

        /// <summary>
        /// 读取工作表为以字段名为列的表, 跳过空行; 没有表头或表头无匹配字段时返回null
        /// </summary>
        private static DataTable ReadSheet(ISheet sheet, Dictionary<string, TableParams> fields, string idColumn)
        {
            // The header is the first physical row (FirstRowNum), which need not be row 0; a null
            // sheet or header yields null.
            IRow header = sheet?.GetRow(sheet.FirstRowNum);
            if (header == null)
            {
                return null;
            }
            DataTable data = new DataTable(sheet.SheetName);
            Dictionary<int, string> columns = new Dictionary<int, string>();
            // LastCellNum is one past the last cell, and FirstCellNum is -1 for a row without
            // cells, so the i >= 0 guard skips such a row.
            for (int i = header.FirstCellNum; i >= 0 && i < header.LastCellNum; i++)
            {
                string title = GetCellText(header.GetCell(i));
                foreach (TableParams param in fields.Values)
                {
                    // Each header cell takes the first unused field whose ColumnName or FieldName
                    // equals its text; id, action and button fields never match. With two "Name"
                    // headers, the second finds that field already used and is ignored unless
                    // another field has the same title.
                    if (param.FieldName == idColumn || param.ColumnType == ColumnType.TYPE_ACTIONS || param.ColumnType == ColumnType.TYPE_BUTTON
                        || data.Columns.Contains(param.FieldName) || (title != param.ColumnName && title != param.FieldName))
                    {
                        continue;
                    }
                    data.Columns.Add(param.FieldName, typeof(string));
                    columns.Add(i, param.FieldName);
                    break;
                }
            }
            if (columns.Count == 0)
            {
                return null;
            }

            // LastRowNum is inclusive, and rows never created return null and are skipped.
            for (int r = sheet.FirstRowNum + 1; r <= sheet.LastRowNum; r++)
            {
                IRow row = sheet.GetRow(r);
                if (row == null)
                {
                    continue;
                }
                DataRow dataRow = data.NewRow();
                bool isEmpty = true;
                foreach (KeyValuePair<int, string> column in columns)
                {
                    string text = GetCellText(row.GetCell(column.Key));
                    dataRow[column.Value] = text;
                    // A row is kept if any mapped cell has text; cells under unmatched headers
                    // don't count, so a row filled only there is dropped.
                    isEmpty = isEmpty && text.Length == 0;
                }
                if (!isEmpty)
                {
                    data.Rows.Add(dataRow);
                }
            }
            return data;
        }

        /// <summary>
        /// 列表列的显示值换回键值, 找不到时原样返回
        /// </summary>
        private static string GetListKey(TableParams param, string value)
        {
            if (param.ColumnType != ColumnType.TYPE_LIST || param.Values == null)
            {
                return value;
            }
            // Reverses ExportExcel's mapping: "Enabled" becomes the key "1". The first entry with
            // equal display text wins.
            foreach (ComboxItemBean bean in param.Values.Values)
            {
                if (bean.Value == value)
                {
                    return bean.Key;
                }
            }
            return value;
        }

        /// <summary>
        /// 单元格文本: 日期按ExportExcel.DATE_FORMAT, 公式取计算结果
        /// </summary>
        private static string GetCellText(ICell cell)
        {
            if (cell == null)
            {
                return string.Empty;
            }
            // Formula cells use their cached result, so values are what the file last stored, not
            // recalculated here.
            CellType type = cell.CellType == CellType.Formula ? cell.CachedFormulaResultType : cell.CellType;
            switch (type)
            {
                case CellType.Numeric:
                    // Date-formatted numbers become DATE_FORMAT text, while other numbers use the
                    // invariant culture: 3.5 gives "3.5" and 12 gives "12".
                    if (DateUtil.IsCellDateFormatted(cell))
                    {
                        DateTime? date = cell.DateCellValue;
                        return date.HasValue ? date.Value.ToString(ExportExcel.DATE_FORMAT) : string.Empty;
                    }
                    return cell.NumericCellValue.ToString(CultureInfo.InvariantCulture);
                case CellType.Boolean:
                    // Boolean.ToString gives "True" or "False".
                    return cell.BooleanCellValue.ToString();
                case CellType.String:
                    // Only string cells are trimmed.
                    return cell.StringCellValue.Trim();
                default:
                    // Blank, error and other cell types read as empty, so they count as empty both
                    // for row skipping and for insertion.
                    return string.Empty;
            }
        }
    }
}
