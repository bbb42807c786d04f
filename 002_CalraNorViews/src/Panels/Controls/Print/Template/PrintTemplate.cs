/*
 * Builds a FlowDocument from keyed blocks and tables. PrintTemplate owns the document and a
 * name-to-block map. Each CreateBlock or CreateTable call records the block under its key and
 * appends it to the document, so call order is page order. TableTemplate wraps a bordered Table
 * with one row group and creates rows by index on demand as cells are added.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace CalraNor.Views.Panels.Controls.Print.Template
{
    public class PrintTemplate
    {
        Dictionary<string, Block> blocks;
        public FlowDocument Document { get; set; }

        public PrintTemplate()
        {
            this.blocks = new Dictionary<string, Block>();

            FlowDocument doc = new FlowDocument();
            // Base styling for the whole document is 400-unit columns, display-mode text
            // formatting and Georgia at size 14; blocks and cells set their own font family over
            // it.
            doc.ColumnWidth = 400;
            TextOptions.SetTextFormattingMode(doc, TextFormattingMode.Display);
            doc.FontSize = 14;
            doc.FontFamily = new System.Windows.Media.FontFamily("Georgia");
            this.Document = doc;
        }

        public Block GetBlock(string key)
        {
            if(blocks.ContainsKey(key))
            {
                return blocks[key];
            }
            return null;
        }

        /// <summary>
        /// A key already present is ignored, so the first block under a key wins and is never added
        /// to the document twice. The font string is a fallback list, with SimSun used for
        /// characters Arial lacks.
        /// </summary>
        public void CreateBlock(string key, Block block)
        {
            if(blocks.ContainsKey(key))
            {
                return;
            }
            block.FontFamily = new System.Windows.Media.FontFamily("Arial,SimSun");
            blocks.Add(key, block);
            this.Document.Blocks.Add(block);
        }

        /// <summary>
        /// Returns the live dictionary rather than a copy, so a caller's changes affect later
        /// GetBlock lookups.
        /// </summary>
        public Dictionary<string, Block> GetBlocks()
        {
            return blocks;
        }

        /// <summary>
        /// Unlike CreateBlock, a duplicate name throws from Dictionary.Add. The map stores the
        /// TableTemplate wrapper while the document gets its inner Table, so GetBlock(tableName)
        /// returns the wrapper.
        /// </summary>
        public TableTemplate CreateTable(string tableName)
        {
            TableTemplate table = new TableTemplate();
            blocks.Add(tableName, table);
            this.Document.Blocks.Add(table.Table);
            return table;
        }
    }

    public class TableTemplate : Block
    {
        Dictionary<int, TableRow> rows;
        public System.Windows.Documents.Table Table { get; set; }
        public TableRowGroup Group { get; set; }

        public TableTemplate()
        {
            this.rows = new Dictionary<int, TableRow>();

            System.Windows.Documents.Table table = new System.Windows.Documents.Table();
            table.CellSpacing = 0;
            table.BorderThickness = new Thickness(1);
            table.BorderBrush = Brushes.Black;
            TableRowGroup group = new TableRowGroup();
            table.RowGroups.Add(group);
            this.Table = table;
            this.Group = group;
        }

        public void DefineTableColumn(double columnWidth)
        {
            this.Table.Columns.Add(new TableColumn()
            {
                Width = new GridLength(columnWidth),
            });
        }

        public TableRow GetRow(int rowIndex)
        {
            if(rows.ContainsKey(rowIndex))
            {
                return rows[rowIndex];
            }
            return null;
        }

        /// <summary>
        /// Rows join the group in creation order, not index order. Adding cells to row 2 and then
        /// to row 0 places row 2 above row 0.
        /// </summary>
        private TableRow CreateOrGetRow(int rowIndex)
        {
            TableRow row;
            if (!rows.ContainsKey(rowIndex))
            {
                row = new TableRow();
                this.Group.Rows.Add(row);
                rows.Add(rowIndex, row);
            }
            else
            {
                row = rows[rowIndex];
            }
            return row;
        }

        /// <summary>
        /// Bold is set on the whole row, so every cell in it inherits bold text, including cells
        /// added later.
        /// </summary>
        public TableCell CreateTitleCell(int rowIndex, string text)
        {
            TableCell cell = CreateCell(rowIndex, text);
            rows[rowIndex].FontWeight = FontWeights.Bold;
            return cell;
        }

        public TableCell CreateCell(int rowIndex, string text)
        {
            TableRow row = CreateOrGetRow(rowIndex);
            TableCell cell = new TableCell(new Paragraph(new Run(text)));
            cell.BorderThickness = new Thickness(0.5);
            cell.BorderBrush = Brushes.Black;
            cell.Padding = new Thickness(3);
            cell.FontFamily = new System.Windows.Media.FontFamily("Arial,SimSun");
            row.Cells.Add(cell);
            return cell;
        }
    }
}
