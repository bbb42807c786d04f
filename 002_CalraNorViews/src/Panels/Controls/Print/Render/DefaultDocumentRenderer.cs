/*
 * Prints a title and a table of row dictionaries, with its columns described by TableParams.
 * Create adds a centred title block and a block named "Table", then one header cell per printable
 * column, scaled so the columns share the set width. Render later looks up that same "Table"
 * block, so Create must run first on the same template, and adds one row per dictionary. Both skip
 * hidden, button and action columns while walking the same dictionary, so each data cell lines up
 * under its header.
 */
using System;
using System.Collections.Generic;
using CalraNor.Views.Panels.Controls.Print.Template;
using CalraNor.Views.Panels.Controls.Table.Bean;
using System.Windows.Documents;
using System.Windows;


namespace CalraNor.Views.Panels.Controls.Print.Render
{
    public class DefaultDocumentRenderer : IDocumentRenderer
    {
        String _title;
        Dictionary<String, TableParams> _fields;
        /// <summary>
        /// Total print width shared among the columns; it stays 700 unless SetWidth changes it
        /// before Create runs.
        /// </summary>
        double _width = 700;

        public DefaultDocumentRenderer(String title, Dictionary<String, TableParams> fields)
        {
            this._title = title;
            this._fields = fields;
        }

        public void SetWidth(double width)
        {
            this._width = width;
        }

        /// <summary>
        /// Create
        /// </summary>
        /// <param name="template"></param>
        public void Create(PrintTemplate template)
        {
            Paragraph paragraph = new Paragraph(new Run(this._title));
            paragraph.FontSize = 24;
            paragraph.TextAlignment = TextAlignment.Center;

            template.CreateBlock("Title", paragraph);

            TableTemplate tableTemplate = template.CreateTable("Table");

            if (this._fields == null)
            {
                //缺少参数
                return;
            }

            int totalLength = 0;
            foreach (TableParams param in this._fields.Values)
            {
                // Only shown columns of other types count toward the total, since button and
                // action columns are never printed.
                if (!param.ColumnShow || param.ColumnType == ColumnType.TYPE_BUTTON || param.ColumnType == ColumnType.TYPE_ACTIONS)
                {
                    continue;
                }
                totalLength += param.ColumnLength;
            }

            // Scale from column length units to print width. For example, a width of 700 with
            // lengths 100, 200 and 400 gives 1.0, so the columns are 100, 200 and 400 wide; with
            // lengths 50 and 50 the scale is 7.0 and each column is 350 wide.
            double multiple = this._width / totalLength;

            //头部
            foreach (TableParams param in this._fields.Values)
            {
                if (!param.ColumnShow || param.ColumnType == ColumnType.TYPE_BUTTON || param.ColumnType == ColumnType.TYPE_ACTIONS)
                {
                    continue;
                }

                tableTemplate.DefineTableColumn(multiple * param.ColumnLength);
                // Row 0 holds the headers.
                tableTemplate.CreateTitleCell(0, param.ColumnName);
            }
        }

        /// <summary>
        /// 渲染
        /// </summary>
        /// <param name="template"></param>
        /// <param name="data"></param>
        public void Render(PrintTemplate template, object data)
        {
            if (data == null)
            {
                //数据为空
                return;
            }

            if (this._fields == null)
            {
                //缺少参数
                return;
            }

            //解析数据到模板
            TableTemplate tableTemplate = template.GetBlock("Table") as TableTemplate;

            // Data starts at row 1, below the header row that Create wrote at row 0.
            int row = 1;

            // data must be a List of Dictionary<string, object>; each dictionary becomes one
            // printed row, and each value prints through ToString.
            foreach (Dictionary<string,object> rowData in data as List<Dictionary<string, object>>)
            {
                foreach (TableParams param in this._fields.Values)
                {
                    if (!param.ColumnShow || param.ColumnType == ColumnType.TYPE_BUTTON || param.ColumnType == ColumnType.TYPE_ACTIONS)
                    {
                        continue;
                    }

                    // A missing key or a null value gives an empty cell, so later cells in that row
                    // stay under their headers.
                    if (rowData.ContainsKey(param.FieldName) && rowData[param.FieldName] != null)
                    {
                        tableTemplate.CreateCell(row, rowData[param.FieldName].ToString());
                    }
                    else
                    {
                        tableTemplate.CreateCell(row, "");
                    }
                }

                row++;
            }
        }
    }
}
