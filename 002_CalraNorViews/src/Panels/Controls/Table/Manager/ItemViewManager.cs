/*
 * Builds the add or edit form inside a caller-supplied two-column Grid, one row per field, with
 * the column caption in column 0 and an editor in column 1. The constructor filters the field list
 * by the add or edit flag and hands each remaining field to CreateItem. CreateItem picks a text
 * box, date picker or combo box from the field's ColumnType, wraps both cells in bordered cells on
 * the current row, and records the editor under its FieldName. Callers read the entered values
 * back through the dictionary that GetItems returns.
 */
using CalraNor.Common.Utils;
using CalraNor.Views.Common.Beans;
using CalraNor.Views.Items;
using CalraNor.Views.Panels.Controls.Table.Bean;
using CalraNor.Views.Panels.Tools;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace CalraNor.Views.Panels.Controls.Table.Manager
{
    /// <summary>
    /// item_edit 布局管理，主要用来管理编辑页布局的各个控件
    /// </summary>
    class ItemViewManager
    {
        /// <summary>
        /// Only text boxes get this prefix on their Name; date and list editors use the bare field
        /// name.
        /// </summary>
        public static string PREFIX = "TbAdd";
        /// <summary>
        /// Editors keyed by FieldName; GetItems hands out this same dictionary, not a copy.
        /// </summary>
        private Dictionary<string, UIElement> items;

        /// <summary>
        /// 数值文字控件
        /// </summary>
        private Grid itemLists;
        /// <summary>
        /// Starts at 1, so the first field lands in grid row 1 and row 0 is left to whatever the
        /// grid already holds.
        /// </summary>
        private int rowIndex = 1;

        public ItemViewManager(Grid grid, Dictionary<string, TableParams> fields, bool isAdd)
        {
            items = new Dictionary<string, UIElement>();
            itemLists = grid;
            Init(fields, isAdd);
        }

        public Dictionary<string, UIElement> GetItems()
        {
            return items;
        }
        private void Init(Dictionary<string, TableParams> fields, bool isAdd)
        {
            if (fields == null)
            {
                DialogTools.ShowPromptDialog(LanguagesHelper.GetString("TableNoFields", "未发现字段列表"));
                return;
            }
            foreach (TableParams field in fields.Values)
            {
                // Add mode picks fields flagged IsAdd, edit mode picks fields flagged IsEdit; a
                // field named exactly "id" is never shown in either mode.
                if (isAdd?field.IsAdd:field.IsEdit )
                {
                    //如果字段是id，不开放添加编辑
                    if (field.FieldName != "id")
                    {
                        CreateItem(field);
                    }
                }
            }
        }

        private TextBox CreateTextBox(string name)
        {
            TextBox textBox = new TextBox();
            textBox.Name = PREFIX + name;
            textBox.Width = 180;
            textBox.HorizontalAlignment = HorizontalAlignment.Left;
            textBox.VerticalAlignment = VerticalAlignment.Center;
            return textBox;
        }

        private PanelDataTime CreateDataTimePicker(string name)
        {
            PanelDataTime timePicker = new PanelDataTime();
            timePicker.Name = name;
            timePicker.HorizontalAlignment = HorizontalAlignment.Left;
            return timePicker;
        }

        private PanelCombox CreateCombox(string name, Dictionary<string, ComboxItemBean> list)
        {
            PanelCombox combox = new PanelCombox();
            combox.Name = name;
            combox.MinWidth = 80;
            combox.HorizontalAlignment = HorizontalAlignment.Left;
            combox.InitComBoBox(list, 0);
            return combox;
        }

        private TextBlock CreateTextBlock(string text)
        {
            TextBlock textBlock = new TextBlock();
            textBlock.Text = text;
            textBlock.VerticalAlignment = VerticalAlignment.Center;
            return textBlock;
        }

        private void CreateFieldName(string text)
        {
            Border border = new Border();
            border.BorderBrush = Brushes.Gray;
            // The name cell's right edge and the value cell's left edge are each 0.50 wide, so
            // where they meet the line reads as 1, matching the outer edges.
            border.BorderThickness = new Thickness(1, 0.50, 0.50, 1);
            border.Padding = new Thickness(10, 5, 10, 5);
            border.Background = convert.ConvertFromString("#DDDDDD") as Brush;
            border.Child = CreateTextBlock(text);
            Grid.SetRow(border, rowIndex);
            Grid.SetColumn(border, 0);
            itemLists.Children.Add(border);
        }

        private void CreateFieldValue(UIElement element)
        {
            Border border = new Border();
            border.BorderBrush = Brushes.Gray;
            border.BorderThickness = new Thickness(0.50, 0.50, 1, 1);
            border.Padding = new Thickness(5, 5, 5, 5);
            border.Child = element;
            Grid.SetRow(border, rowIndex);
            Grid.SetColumn(border, 1);
            itemLists.Children.Add(border);
        }
        /// <summary>
        /// Shared converter that turns the "#DDDDDD" string into the background brush of the name
        /// cells.
        /// </summary>
        BrushConverter convert = new BrushConverter();
        public void CreateItem(TableParams field)
        {
            itemLists.RowDefinitions.Add(new RowDefinition());
            string name = field.FieldName;
            string text = field.ColumnName;
            if (Util.IsNull(name))
            {
                return;
            }
            // An empty or repeated field name is skipped, so the first field with a given name
            // keeps its editor.
            if (items.ContainsKey(name))
            {
                return;
            }
            CreateFieldName(text);

            UIElement element = null;
            // Link columns are edited as plain text boxes.
            if (field.ColumnType == ColumnType.TYPE_TEXT_BOX|| field.ColumnType == ColumnType.TYPE_LINK)
            {
                element = CreateTextBox(name);
            }
            else if (field.ColumnType == ColumnType.TYPE_TIME)
            {
                element = CreateDataTimePicker(name);
            }
            else if (field.ColumnType == ColumnType.TYPE_LIST)
            {
                element = CreateCombox(name, field.Values);
            }
            CreateFieldValue(element);
            // rowIndex advances only after both cells are placed, keeping a field's name and value
            // on the same row.
            rowIndex++;
            items.Add(name, element);
        }
    }
}
