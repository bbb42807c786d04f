/*
 * Builds a left-hand menu panel out of ExpanderItem controls and keeps a map from item names to
 * those controls. CreateItem adds each control to ItemList and registers it under a
 * "Menu"-prefixed name. GetExpander and HiddenItem then look items up by that name. Clear resets
 * only the map.
 */
using CalraNor.Common.Utils;
using CalraNor.Views.Items;
using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace CalraNor.Views.Panels
{
    public partial class PanelListLeft : UserControl
    {
        /// <summary>
        /// Keyed by the "Menu"-prefixed name; when a name repeats, only the first item created
        /// under it is kept.
        /// </summary>
        private Dictionary<string, ExpanderItem> expanders;

        public PanelListLeft()
        {
            InitializeComponent();
            this.expanders = new Dictionary<string, ExpanderItem>();
        }

        /// <summary>
        /// Returns null, and adds nothing, when itemText fails Util.IsNull. The prefix check is
        /// case-sensitive: "Pay" becomes "MenuPay", "MenuPay" stays as it is, and "menuPay" becomes
        /// "MenumenuPay". A repeated name still puts a new control on the panel.
        /// </summary>
        public ExpanderItem CreateItem(string itemName, string itemText,bool isOpen)
        {
            if (Util.IsNull(itemText))
            {
                return null;
            }
            if (!itemName.StartsWith("Menu")) itemName = "Menu" + itemName;
            ExpanderItem item = new ExpanderItem(isOpen);
            item.ItemTitle.Text = itemText;
            this.ItemList.Children.Add(item);
            if (item != null)
            {
                //密码更新那个菜单还是后来添加的
                if (!this.expanders.ContainsKey(itemName))
                    this.expanders.Add(itemName, item);
            }
            return item;
        }

        /// <summary>
        /// A key naming a top-level expander collapses it. Otherwise each expander is asked for a
        /// child DockPanel with that key, and only the first match is collapsed. A key that matches
        /// nothing changes nothing.
        /// </summary>
        public void HiddenItem(string key)
        {
            ExpanderItem expandItem = this.GetExpander(key);
            if (expandItem != null)
            {
                expandItem.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                //不是expander是 dockpanel (子功能)
                foreach (ExpanderItem item in this.expanders.Values)
                {
                    DockPanel sonDockPanel = item.GetExpanderItem(key);
                    if (sonDockPanel != null)
                    {
                        sonDockPanel.Visibility = System.Windows.Visibility.Collapsed;
                        break;
                    }
                }
            }
        }

        public ExpanderItem GetExpander(string key)
        {
            // Keys are normalised to a "Menu" prefix, so "X" and "MenuX" find the same entry.
            // CreateItem stores its names with that prefix too.
            if (!key.StartsWith("Menu")) key = "Menu" + key;
            if (!this.expanders.ContainsKey(key))
            {
                return null;
            }
            return this.expanders[key];
        }

        /// <summary>
        /// Controls already in ItemList stay on screen; only name lookups are reset.
        /// </summary>
        public void Clear()
        {
            this.expanders.Clear();
        }
    }
}
