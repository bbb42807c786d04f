/*
 * Builds DataGrid columns in code from TableParams: read-only text columns, plus template columns
 * holding a hyperlink, a button or a row of action icons. Each template's FrameworkElementFactory
 * is kept in a map under a prefixed key ("TextBlock", "Btn" or "Img" plus the column or action
 * key). The Resiter methods and UpdateButtonContent look factories up in that map to attach
 * handlers or set values. Columns must therefore be created before those calls, or the lookup
 * finds nothing and the call does nothing. BindData supplies the row items, and each column binds
 * to a property of those items by its key.
 */
using CalraNor.Views.Common;
using CalraNor.Views.Panels.Controls.Table.Bean;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace CalraNor.Views.Panels.Tools
{
    /// <summary>
    /// PanelDataGrid.xaml 的交互逻辑
    /// </summary>
    public partial class PanelDataGrid : UserControl
    {

        /// <summary>
        /// Prefixed key to factory; the first factory stored for a key is kept and later duplicates
        /// are dropped.
        /// </summary>
        private Dictionary<string, FrameworkElementFactory> elements;
        public PanelDataGrid()
        {
            InitializeComponent();

            elements = new Dictionary<string, FrameworkElementFactory>();
        }

        public void AddElement(string key,FrameworkElementFactory factory)
        {
            if (!elements.ContainsKey(key))
            {
                elements.Add(key, factory);
            }
        }

        /// <summary>
        /// Returns null for an unknown key, which callers take as a signal to skip.
        /// </summary>
        public FrameworkElementFactory GetElement(string key)
        {
            if (elements.ContainsKey(key))
            {
                return elements[key];
            }
            else { return null; }
        }
        public void BindData(IEnumerable itemsSource)
        {
            TableDataGrid.ItemsSource = itemsSource;
        }
        

        public object GetSelectedItem()
        {
            return TableDataGrid.SelectedItem;
        }

        public DataGridTextColumn CreateTextByTemplate(string key, TableParams param)
        {
          
            // The binding path is the key, so each cell shows that property of its row item.
            var binding = new Binding(key);
            if(param.ColumnType == ColumnType.TYPE_TIME)
            {
                // Time columns format the bound value with this year-to-second pattern.
                binding.StringFormat = "yyyy-MM-dd HH:mm:ss";
            }



            var textColumn = new DataGridTextColumn()
            {
                Header = param.ColumnName,
                Binding = binding,
                IsReadOnly = true,
                Width = new DataGridLength(param.ColumnLength, DataGridLengthUnitType.Star)
            };
            TableDataGrid.Columns.Add(textColumn);
            return textColumn;
        }

        public DataGridTemplateColumn CreateLinkByTemplate(string key,string header, TableParams param)
        {
            
            FrameworkElementFactory linkTextBlock = new FrameworkElementFactory(typeof(TextBlock));
            linkTextBlock.Name = "NameTextBlock" + key;
            // The cell is a TextBlock holding a Hyperlink whose Run text binds to the row's key
            // property; a null TextDecorations removes the underline.
            linkTextBlock.SetValue(TextBlock.NameProperty, "TextBlock" + key);
            linkTextBlock.SetValue(TextBlock.VerticalAlignmentProperty, VerticalAlignment.Center);
            linkTextBlock.SetValue(TextBlock.HorizontalAlignmentProperty, HorizontalAlignment.Center);
            FrameworkElementFactory run = new FrameworkElementFactory(typeof(Run));
            run.SetBinding(Run.TextProperty, new Binding(key));
            FrameworkElementFactory link = new FrameworkElementFactory(typeof(Hyperlink));
            link.SetValue(TextBlock.TextDecorationsProperty, null);
            link.AppendChild(run);
            linkTextBlock.AppendChild(link);

            // Stored so ResiterLinkClickEvent can find this factory by "TextBlock" plus key.
            AddElement("TextBlock" + key, linkTextBlock);

            var linkColumn = new DataGridTemplateColumn()
            {
                Header = header,
                Width = new DataGridLength(param.ColumnLength, DataGridLengthUnitType.Star)
            };
            DataTemplate template = new DataTemplate();
            template.VisualTree = linkTextBlock;
            linkColumn.CellTemplate = template;

            TableDataGrid.Columns.Add(linkColumn);

            return linkColumn;
        }

        public DataGridTemplateColumn CreateButtonByTemplate(string key,string header, TableParams param)
        {

            FrameworkElementFactory button = new FrameworkElementFactory(typeof(Button));
            button.Name = "NameBtn" + key;
            button.SetValue(Button.NameProperty, "Btn" + key);
            button.SetValue(Button.WidthProperty, 100.0);
            // Keys "delete", "edit" or any key containing "BtnOpen" get the fixed ColumnName as
            // their label on every row.
            if (key == "delete")
            {
                button.SetValue(Button.ContentProperty, param.ColumnName);
            }
            else if (key == "edit")
            {
                button.SetValue(Button.ContentProperty, param.ColumnName);
            }
            else if (key.Contains("BtnOpen"))
            {
                button.SetValue(Button.ContentProperty, param.ColumnName);
            }
            else
            {
                // Any other key gets a Binding on the row's key property as the content, instead
                // of fixed text.
                button.SetValue(Button.ContentProperty, new Binding(key));
            }

            // The "Btn" prefix is the lookup key shared with ResiterButtonClickEvent and
            // UpdateButtonContent.
            AddElement("Btn" + key, button);

            var buttonColumn = new DataGridTemplateColumn()
            {
                Header = header,
                Width = new DataGridLength(param.ColumnLength, DataGridLengthUnitType.Star)
            };
            DataTemplate template = new DataTemplate();
            template.VisualTree = button;
            buttonColumn.CellTemplate = template;

            TableDataGrid.Columns.Add(buttonColumn);

            return buttonColumn;
        }

        public DataGridTemplateColumn CreateActionsByTemplate(TableParams param,string cKey,string header)
        {
            FrameworkElementFactory panel = new FrameworkElementFactory(typeof(StackPanel));
            panel.SetValue(StackPanel.HorizontalAlignmentProperty, HorizontalAlignment.Center);
            panel.SetValue(StackPanel.VerticalAlignmentProperty, VerticalAlignment.Center);
            panel.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
          
            // Adds one 16 by 16 icon per entry in param.Actions, in the dictionary's enumeration
            // order, all in one horizontal panel.
            foreach (var key in param.Actions.Keys)
            {
                ActionBean bean = param.Actions[key];

                FrameworkElementFactory image = new FrameworkElementFactory(typeof(Image));
                image.SetValue(Image.NameProperty, "Img" + key);
                if (bean.Name != null)
                {
                    // The tooltip is set only when the action has a name.
                    image.SetValue(Image.ToolTipProperty, bean.Name);
                }
                image.SetValue(Image.MarginProperty, new Thickness(3));
                // GetFullPath resolves the icon against the process's current directory, so
                // "./Resources/" depends on where the program was started.
                image.SetValue(Image.SourceProperty, new BitmapImage(new Uri(System.IO.Path.GetFullPath("./Resources/" + bean.Icon))));
                image.SetValue(Image.StretchProperty, Stretch.Fill);
                image.SetValue(Image.WidthProperty, 16.0);
                image.SetValue(Image.HeightProperty, 16.0);
                // Image keys share the map, so an action key already used in another action column
                // keeps the first image factory.
                AddElement("Img" + key, image);
                panel.AppendChild(image);
            }
          

            var actionColumn = new DataGridTemplateColumn()
            {
                Header = header,
                Width = new DataGridLength(param.ColumnLength, DataGridLengthUnitType.Star)
            };
            DataTemplate template = new DataTemplate();
            template.VisualTree = panel;
            actionColumn.CellTemplate = template;
            TableDataGrid.Columns.Add(actionColumn);
            return actionColumn;
        }

        /// <summary>
        /// "delete" and "edit" keys are rejected here, so those columns cannot get handlers through
        /// this method.
        /// </summary>
        public void ResiterLinkClickEvent(string key,MouseButtonEventHandler handler)
        {
            if(key == "delete" || key == "edit") return;
            FrameworkElementFactory element = GetElement("TextBlock"+key);
            if(element == null) return;
            // Passing true makes the handler run even after the Hyperlink has marked the mouse
            // press as handled.
            element.AddHandler(TextBlock.MouseLeftButtonDownEvent, handler, true);
        }

        public void ResiterButtonClickEvent(string key,RoutedEventHandler handler)
        {
            if (key == "delete" || key == "edit") return;
            FrameworkElementFactory element = GetElement("Btn" + key);
            if (element == null) return;
            // Unlike the link and image handlers, this one is added without handled events, so it
            // runs only if Click is not marked handled first.
            element.AddHandler(Button.ClickEvent, handler);
        }

        public void ResiterImageClickEvent(string key, MouseButtonEventHandler handler)
        {
            if (key == "delete" || key == "edit") return;
            FrameworkElementFactory element = GetElement("Img" + key);
            if (element == null) return;
            element.AddHandler(Image.MouseLeftButtonDownEvent, handler, true);
        }

        /// <summary>
        /// The change is made on the shared factory, so it affects every button built from this
        /// template, not the button in one row.
        /// </summary>
        public void UpdateButtonContent(string key,string text,Brush color)
        {
            if (key == "delete" || key == "edit") return;
            FrameworkElementFactory element = GetElement("Btn" + key);
            if (element == null) return;
            element.SetValue(Button.ContentProperty, text);
            element.SetValue(Button.BackgroundProperty, color);
        }
    }
}
