/*
 * Lets the user tick several roles in a combo box and reads back their keys. Selection state lives
 * on each ComboxItemBean's Selected flag, not on the combo's SelectedItem. SetData binds the list
 * and writes the selected items' Value strings into the combo text. The text is rebuilt each time
 * the drop-down closes.
 */
using Newtonsoft.Json.Linq;
using CalraNor.Views.Common;
using CalraNor.Views.Common.Beans;
using CalraNor.Views.Items;
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Documents;

namespace CalraNor.Views.Dialog
{
    /// <summary>
    /// SetRoleDialog.xaml 的交互逻辑
    /// </summary>
    public partial class SetRoleDialog : UserControl
    {
        List<ComboxItemBean> items;

        public SetRoleDialog()
        {
            InitializeComponent();
            this.Background = StyleManage.Instance.GetBackgroundImage();
        }

        public void SetData(List<ComboxItemBean> items)
        {
            this.items = items;
            this.ComBoxRoleNames.ItemsSource = items;

            SetComboText();
        }

        /// <summary>
        /// Returns keys of items whose Selected is true, in list order; the array is empty before
        /// SetData or when nothing is ticked.
        /// </summary>
        public String[] GetSelectIds()
        {
            List<String> ids = new List<string>();
            if (items != null)
            {
                foreach (ComboxItemBean item in items)
                {
                    if (item.Selected)
                    {
                        ids.Add(item.Key);
                    }
                }
            }
            return ids.ToArray();
        }

        public void SetComboText()
        {
            string value = "";

            if (items != null)
            {
                foreach (ComboxItemBean item in items)
                {
                    if (item.Selected)
                    {
                        // With roles A and B selected the text becomes "A;B;", trailing separator
                        // included; with none selected it is empty.
                        value = value + item.Value + ";";
                    }
                }
            }
            ComBoxRoleNames.Text = value;
        }

        private void ComBoxRoleNames_DropDownClosed(object sender, EventArgs e)
        {
            SetComboText();
        }

        private void BtnClose_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (RenbeviaParams.Instance.AppMainWindow != null)
            {
                RenbeviaParams.Instance.AppMainWindow.CloseDialogByStack();
            }
        }

        private void ComBoxRoleNames_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Reopens the drop-down after each change so several roles can be ticked in one visit.
            ComBoxRoleNames.IsDropDownOpen = true;
        }
    }
}
