/*
 * Holds the icon and name of one row action. TableParams keeps these in a map keyed by action,
 * such as delete or edit.
 */
using System.Windows;
using System.Windows.Controls;
using CalraNor.Common.Utils;
using CalraNor.Views.Common.Beans;

namespace CalraNor.Views.Panels.Controls.Table.Bean
{
    public class ActionBean
    {
        public string Icon { get; set; }
        public string Name { get; set; }

        public ActionBean(string icon, string name)
        {
            this.Icon = icon;
            this.Name = name;
        }
    }
}
