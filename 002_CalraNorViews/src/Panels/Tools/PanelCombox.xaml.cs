/*
 * Wraps a single combo box whose items are ComboxItemBean objects, showing each item's Value
 * property and exchanging its Key property through SetValue and GetValue. Callers fill it with
 * InitComBoBox, pick an entry by key, index or text, and hook selection changes with
 * RegisterSelectedHandler.
 */
using CalraNor.Views.Common.Beans;
using System.Collections.Generic;
using System.Windows.Controls;

namespace CalraNor.Views.Panels.Tools
{
    /// <summary>
    /// PanelCombox.xaml 的交互逻辑
    /// </summary>
    public partial class PanelCombox : UserControl
    {
        public PanelCombox()
        {
            InitializeComponent();
            // Selection reads the Key property of the chosen item, and the list displays its Value
            // property.
            ComBoxList.SelectedValuePath = "Key";
            ComBoxList.DisplayMemberPath = "Value";
        }

        public void RegisterSelectedHandler(SelectionChangedEventHandler handler)
        {
            if (handler == null) return;

            ComBoxList.SelectionChanged += handler;
        }

        public void InitComBoBox(Dictionary<string, ComboxItemBean> list, int selectedIndex = 0)
        {
            if (list == null) return;

            // Only the dictionary's values become items, in the dictionary's enumeration order;
            // the dictionary keys are not used.
            ComBoxList.ItemsSource = list.Values;
            ComBoxList.SelectedIndex = selectedIndex;
        }

        public void SetText(string text)
        {
            if (text == null) return;

            ComBoxList.Text = text;
        }

        public void SetValue(string value)
        {
            if (value == null) return;

            ComBoxList.SelectedValue = value;
        }

        public string GetValue()
        {
            if (ComBoxList.SelectedValue == null)
            {
                // With nothing selected, the typed or SetText text is returned instead of a key.
                return ComBoxList.Text;
            }
            else
            {
                return ComBoxList.SelectedValue.ToString();
            }
        }

        public void SetValue(int index)
        {
            // Negative indexes are ignored, so this overload cannot clear the selection with -1.
            if (index < 0) return;

            ComBoxList.SelectedIndex = index;
        }
    }
}
