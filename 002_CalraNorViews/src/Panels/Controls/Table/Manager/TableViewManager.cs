/*
 * Builds a searchable table view from a field map. For each field, it adds a DataGrid column of
 * the matching kind and, where asked, a filter control in one of two condition rows. Delete and
 * edit clicks are then wired to the control's data manager. Filter controls are registered under
 * prefixed names in the hosting UserControl's name scope, so FindName can find them later. The
 * constructor creates the grid columns and filters first and only then presets the time-range
 * pickers.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using CalraNor.Common;
using CalraNor.Common.Utils;
using CalraNor.Views.Common.Beans;
using CalraNor.Views.Dialog.Type;
using CalraNor.Views.Items;
using CalraNor.Views.Panels.ControlTool;
using CalraNor.Views.Panels.Controls.Table.Bean;
using CalraNor.Views.Panels.Tools;

namespace CalraNor.Views.Panels.Controls.Table.Manager
{
    public class TableViewManager
    {
        ITableControl control = null;
        /// <summary>
        /// Keyed by field name; each key is also the base of the generated control names.
        /// </summary>
        private Dictionary<string, TableParams> fields = null;

        public TableViewManager(ITableControl control, Dictionary<string, TableParams> fields)
        {
            this.control = control;
            this.fields = fields;
            InitDataGripModule(fields);
            InitDateTimePicker();
        }

        /// <summary>
        /// Must run after the filter pickers exist. For each time field whose End picker is found,
        /// it calls SetDate(0, 0, 0) on the Begin picker and SetTime(23, 59, 59) on the End picker.
        /// </summary>
        private void InitDateTimePicker()
        {
            foreach (string key in this.fields.Keys)
            {
                if (fields[key].ColumnType == ColumnType.TYPE_TIME)
                {
                    if (control.GetDataTimeEnd(key) != null)
                    {
                        control.GetDataTimeBegin(key).SetDate(0, 0, 0);
                        control.GetDataTimeEnd(key).SetTime(23, 59, 59);
                    }
                }
            }
        }

        /// <summary>
        /// A shown field gets a grid column. The button, actions and unknown branches, and the id
        /// column, continue past the filter part. Filters therefore come only from non-id text,
        /// time, list or link columns, or from fields with ColumnShow false.
        /// </summary>
        private void InitDataGripModule(Dictionary<string, TableParams> fields)
        {
            foreach (string key in fields.Keys)
            {
                if (fields[key].ColumnShow)
                {
                    if (fields[key].ColumnType == ColumnType.TYPE_TEXT_BOX || fields[key].ColumnType == ColumnType.TYPE_TIME || fields[key].ColumnType == ColumnType.TYPE_LIST)
                    {
                        DataGridTextColumn col = control.GetDataGrid().CreateTextByTemplate(key, fields[key]);
                        // The primary key column is read-only and gets no filter control.
                        if (key == TableContants.PRIMARY_KEY)
                        {
                            col.IsReadOnly = true;
                            continue;
                        }
                    }
                    else if (fields[key].ColumnType == ColumnType.TYPE_LINK)
                    {
                        string title = fields[key].ColumnName;
                        DataGridTemplateColumn col = control.GetDataGrid().CreateLinkByTemplate(key, title, fields[key]);
                        if (key == TableContants.PRIMARY_KEY)
                        {
                            col.IsReadOnly = true;
                            continue;
                        }
                    }
                    else if (fields[key].ColumnType == ColumnType.TYPE_BUTTON)
                    {
                        // Only the delete and edit keys get localized text and a click handler.
                        // The handler goes on the element named BUTTON_NAME_PREFIX plus key, for
                        // example "Btndelete". Other button columns use ColumnName as their text
                        // and get no handler here.
                        string btnText = "";
                        if (key == TableContants.DELETE_KEY)
                        {
                            btnText = LanguagesHelper.GetString("TableDelete", "删除");
                            control.GetDataGrid().CreateButtonByTemplate(key, btnText, fields[key]);
                            control.GetDataGrid().GetElement(TableContants.BUTTON_NAME_PREFIX + key).AddHandler(Button.ClickEvent, new RoutedEventHandler(Delete_Click));
                        }
                        else if (key == TableContants.EDIT_KEY)
                        {
                            btnText = LanguagesHelper.GetString("TableEdit", "编辑");
                            control.GetDataGrid().CreateButtonByTemplate(key, btnText, fields[key]);
                            control.GetDataGrid().GetElement(TableContants.BUTTON_NAME_PREFIX + key).AddHandler(Button.ClickEvent, new RoutedEventHandler(Edit_Click));
                        }
                        else
                        {
                            btnText = fields[key].ColumnName;
                            control.GetDataGrid().CreateButtonByTemplate(key, btnText, fields[key]);
                        }
                        continue;
                    }
                    else if (fields[key].ColumnType == ColumnType.TYPE_ACTIONS)
                    {
                        string btnText = "";
                        // Only the field keyed Actions is built, so a TYPE_ACTIONS field under any
                        // other key adds nothing.
                        if (key == TableContants.ACTION_KEY)
                        {
                            btnText = LanguagesHelper.GetString("TableOperator", "操作");
                            control.GetDataGrid().CreateActionsByTemplate(fields[key], key, btnText);
                            foreach (string action in fields[key].Actions.Keys)
                            {
                                if (action == TableContants.DELETE_KEY)
                                {
                                    // Passing true also receives events already marked handled, so
                                    // the click still arrives if the image's MouseLeftButtonDown
                                    // was handled first. Delete_Click fits MouseButtonEventHandler
                                    // because MouseButtonEventArgs derives from RoutedEventArgs.
                                    control.GetDataGrid().GetElement(TableContants.IMAGE_NAME_PREFIX + action).AddHandler(Image.MouseLeftButtonDownEvent, new System.Windows.Input.MouseButtonEventHandler(Delete_Click), true);
                                }
                                else if (action == TableContants.EDIT_KEY)
                                {
                                    control.GetDataGrid().GetElement(TableContants.IMAGE_NAME_PREFIX + action).AddHandler(Image.MouseLeftButtonDownEvent, new System.Windows.Input.MouseButtonEventHandler(Edit_Click), true);
                                }
                            }
                        }
                        continue;
                    }
                    else
                    {
                        continue;
                    }
                }

                // Layer 0 holds text, link and list filters. Layer 1 holds time ranges, laid out
                // as a Begin picker, a "--" separator and an End picker.
                if (fields[key].ConditionShow)
                {
                    // Link fields filter through a plain text box 120 units wide, named
                    // TEXTBOX_NAME_PREFIX plus key.
                    if (fields[key].ColumnType == ColumnType.TYPE_TEXT_BOX || fields[key].ColumnType == ColumnType.TYPE_LINK)
                    {
                        control.GetConditionModule(0).Children.Add(new TextBlock()
                        {
                            Text = fields[key].ColumnName + " : ",
                            Margin = new Thickness(1),
                            HorizontalAlignment = HorizontalAlignment.Center,
                            VerticalAlignment = VerticalAlignment.Center,
                        });
                        CreateTextBox(TableContants.TEXTBOX_NAME_PREFIX + key, 120, 0);
                    }
                    else if (fields[key].ColumnType == ColumnType.TYPE_TIME)
                    {
                        control.GetConditionModule(1).Children.Add(new TextBlock()
                        {
                            Text = fields[key].ColumnName + " : ",
                            Margin = new Thickness(1),
                            HorizontalAlignment = HorizontalAlignment.Center,
                            VerticalAlignment = VerticalAlignment.Center,
                        });
                        // A picker is named TIME_NAME_PREFIX + key + "Begin" or "End", which
                        // for key "date" gives "TimedateBegin".
                        CreateDataTimePicker(TableContants.TIME_NAME_PREFIX + key + "Begin", 1);
                        control.GetConditionModule(1).Children.Add(new TextBlock()
                        {
                            Text = "--",
                            Margin = new Thickness(1),
                            HorizontalAlignment = HorizontalAlignment.Center,
                            VerticalAlignment = VerticalAlignment.Center,
                        });
                        CreateDataTimePicker(TableContants.TIME_NAME_PREFIX + key + "End", 1);
                    }
                    else if (fields[key].ColumnType == ColumnType.TYPE_LIST)
                    {
                        control.GetConditionModule(0).Children.Add(new TextBlock()
                        {
                            Text = fields[key].ColumnName + " : ",
                            Margin = new Thickness(1),
                            HorizontalAlignment = HorizontalAlignment.Center,
                            VerticalAlignment = VerticalAlignment.Center,
                        });
                        // The combo is named COMBOX_NAME_PREFIX plus key and is seeded with the
                        // field's Values and its SelectedValue index.
                        CreateCombox(TableContants.COMBOX_NAME_PREFIX + key, fields[key].Values, fields[key].SelectedValue, 0);
                    }
                }
            }
        }

        /// <summary>
        /// Adds the element to the given condition layer and registers it by name in the control's
        /// name scope. RegisterName throws on a name already in use, so an existing registration is
        /// removed first and the new element takes the name. The control must be a UserControl, and
        /// a null element is ignored.
        /// </summary>
        public void CreateUserControl(string name, UIElement element, int layer)
        {
            if (element == null)
            {
                return;
            }
            control.GetConditionModule(layer).Children.Add(element);
            if ((control as UserControl).FindName(name) != null)
            {
                (control as UserControl).UnregisterName(name);
            }
            (control as UserControl).RegisterName(name, element);
        }

        /// <summary>
        /// length sets the width, and the 5-unit right margin keeps a gap before the next filter in
        /// the row.
        /// </summary>
        private void CreateTextBox(string name, int length, int layer)
        {
            TextBox tx = new TextBox()
            {
                Name = name,
                Width = length,
                Margin = new Thickness(0f, 0f, 5f, 0f),
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
            };
            CreateUserControl(name, tx, layer);
        }

        private void CreateDataTimePicker(string name, int layer)
        {
            PanelDataTime create = new PanelDataTime()
            {
                Name = name,
            };
            CreateUserControl(name, create, layer);
        }

        /// <summary>
        /// The PanelCombox is filled through InitComBoBox before it is added and registered.
        /// </summary>
        private void CreateCombox(string name, Dictionary<string, ComboxItemBean> list, int selectIndex, int layer)
        {
            PanelCombox create = new PanelCombox()
            {
                Name = name,
                MinWidth = 80,
            };
            create.InitComBoBox(list, selectIndex);
            CreateUserControl(name, create, layer);
        }

        /// <summary>
        /// Shared by delete buttons and delete action images. The item is removed only when the
        /// user confirms with OK, and the clicked element is passed on as sender.
        /// </summary>
        private void Delete_Click(object sender, RoutedEventArgs e)
        {
            DialogResult result = DialogTools.ShowConfirmDialog(LanguagesHelper.GetString("TableDeleteItemPrompt", "确定要删除数据? 此操作不可恢复"), DialogTypes.OK_CACEL);
            if (result == DialogResult.OK)
            {
                control.GetDataManager().DoDeleteItem(sender);
            }
        }

        /// <summary>
        /// Unlike delete, edit shows no confirmation; it hands the clicked element straight to
        /// DoUpdateByIdItem.
        /// </summary>
        private void Edit_Click(object sender, RoutedEventArgs e)
        {
            control.GetDataManager().DoUpdateByIdItem(sender);
        }
    }
}
