/*
 * Gives each subclass one named operator panel. The constructor builds a single PanelOperater
 * titled with the subclass's GetName, and every other member forwards its arguments unchanged to
 * that panel. A subclass can therefore add buttons, text boxes, combo boxes and date pickers, read
 * and set their values, and write log messages without handling the control itself.
 */
using CalraNor.Views.Common.Beans;
using CalraNor.Views.Panels.Tools;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace CalraNor.Views.Panels.Controls.Operater {
    public abstract class BaseOperater {
        private PanelOperater operater;
        /// <summary>
        /// This is called from the base constructor, before any subclass constructor body has run,
        /// so its result must not depend on fields the subclass sets there.
        /// </summary>
        public abstract string GetName();

        public BaseOperater() {
            // The panel is created once per instance and kept for the object's lifetime, so every
            // forwarding call below reaches the same control.
            operater = new PanelOperater(GetName());
        }

        /// <summary>
        /// Returns the control made in the constructor; repeated calls give the same instance for
        /// the window to host.
        /// </summary>
        public UserControl GetUserControl() {
            return operater;
        }

        public void MessageShow(string message) {
            operater.MessageShow(message);
        }

        public void MessageShow(string message, Brush color) {
            operater.MessageShow(message, color);
        }

        public  Button CreateButton(string name, string value, RoutedEventHandler handler, string groupName) {
            return operater.CreateButton(name, value, handler, groupName);
        }

        public  TextBox CreateTextBox(string name, string value, double width, string groupName) {
            return operater.CreateTextBox(name, value, width, groupName);
        }

        public  PanelCombox CreateCombobox(string name, string value, string groupName, Dictionary<string, ComboxItemBean> list, int selected, SelectionChangedEventHandler handler) {
            return operater.CreateCombobox(name, value, groupName, list, selected, handler);
        }

        public  PanelDataTime[] CreateDataTime(string name, string value, double width, string groupName) {
            return operater.CreateDataTime(name, value, width, groupName);
        }

        /// <summary>
        /// The setters and getters from here on pass their key unchanged to the panel, which hands
        /// it on to its group manager.
        /// </summary>
        public void SetTextBoxValue(string key, string value) {
            operater.SetTextBoxValue(key, value);
        }

        public string GetTextBoxValue(string key) {
            return operater.GetTextBoxValue(key);
        }

        public void SetDateTime(string key, string beginTime, string endTime) {
            operater.SetDateTime(key, beginTime, endTime);
        }

        public string[] GetDateTime(string key) {
            return operater.GetDateTime(key);
        }

        public void SetComboboxSelected(string key, string selectId) {
            operater.SetComboboxSelected(key, selectId);
        }

        public string GetComboboxSelected(string key) {
            return operater.GetComboboxSelected(key);
        }
        public void RefreshCombox(string key, Dictionary<string, ComboxItemBean> list) {
            operater.RefreshCombox(key, list);
        }
    }
}
