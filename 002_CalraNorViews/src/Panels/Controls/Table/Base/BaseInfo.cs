/*
 * Base for info panels that lay out labels, links, buttons and loading masks in a PanelControlInfo
 * grid and refresh them by name. The constructor calls the subclass's Init, CreateView and
 * CreateData in that order. If Init does not call Init(columnCount), info stays null, and every
 * helper returns null or does nothing. Named controls go into a map, where the Update methods
 * later find them and write values taken from a data object through GetValue. DoOtherThreadTask
 * moves refresh work onto the grid's dispatcher thread.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Controls;

using CalraNor.Common.Utils;
using CalraNor.Views.Dialog;
using CalraNor.Views.Panels.Tools;
using CalraNor.Views.Panels.Controls.Table.Bean;

namespace CalraNor.Views.Panels.Controls.Table.Base {
    public abstract class BaseInfo {

        /// <summary>
        /// The signature matches DoOtherThreadTask, so that method can be passed to
        /// Dispatcher.Invoke with its four arguments.
        /// </summary>
        private delegate void DelDoOtherThreadTask(UIElement element, string key, object param, object value);

        PanelControlInfo info = null;
        DelDoOtherThreadTask delDoOtherThreadTask = null;
        Dictionary<string, UIElement> elements = null;
       
        /// <summary>
        /// These abstract calls run from the base constructor, before the subclass constructor
        /// body, so subclass fields assigned only in that body are still unset here.
        /// </summary>
        public BaseInfo() {
            Init();
            CreateView();
            CreateData();
        }

        /// <summary>
        /// Does nothing until Init(columnCount) has created the grid. Otherwise it names the grid
        /// with key and hands it to the main window's ShowAuto under the name the grid reports
        /// back.
        /// </summary>
        public void ShowInfo(string key, string panelControl) {
            if (info == null) {
                return;
            }
            info.SetName(key);
            RenbeviaParams.Instance.AppMainWindow.ShowAuto(info, info.GetName(), panelControl, false);
        }

        public abstract void Init();
        public abstract void CreateView();
        public abstract void CreateData();
        public abstract void DoRefresh(UIElement element, string key, Object param, Object value);

        /// <summary>
        /// Must run before any Create, Update or lookup helper. Calling it again starts a new grid
        /// and an empty name map.
        /// </summary>
        public void Init(int columnCount) {
            delDoOtherThreadTask = new DelDoOtherThreadTask(DoOtherThreadTask);
            elements = new Dictionary<string, UIElement>();
            info = new PanelControlInfo();
            info.SetColumnCount(columnCount);
        }

        /// <summary>
        /// Returns null for an unknown name, or before Init(columnCount), rather than throwing.
        /// </summary>
        public UIElement GetElement(string name) {
            if (Util.IsNull(name) || elements == null) {
                return null;
            }
            if (!elements.ContainsKey(name)) {
                return null;
            }
            return elements[name];
        }

        /// <summary>
        /// Unlike the Create helpers, whose map Add throws on a duplicate name, this replaces an
        /// existing entry. A null element is ignored.
        /// </summary>
        public void SetElement(string name, UIElement element) {
            if (Util.IsNull(name) || element == null || elements == null) {
                return;
            }
            if (elements.ContainsKey(name)) {
                elements.Remove(name);
            }
            elements.Add(name, element);
        }


        /// <summary>
        /// Returns null when the name is unknown or the element is not a Label; otherwise it
        /// returns the content's string form.
        /// </summary>
        public string GetTextElementValue(string name) {
            Label label = GetElement(name) as Label;
            if (label == null) {
                return null;
            }
            return label.Content.ToString();
        }

        /// <summary>
        /// For hyperlink content, the text comes from the link's first inline, read as a Run. Any
        /// other content is returned through ToString.
        /// </summary>
        public string GetLinkElementValue(string name) {
            Label label = GetElement(name) as Label;
            if (label == null) {
                return null;
            }
            if (label.Content is Hyperlink) {
                Hyperlink link = label.Content as Hyperlink;
                Run run = link.Inlines.FirstInline as Run;
                return run.Text;
            } else {
                return label.Content.ToString();
            }
        }

        /// <summary>
        /// May be called from any thread. Off the grid's thread, it synchronously invokes itself on
        /// the dispatcher, and the caller blocks until that finishes. On the grid's thread it calls
        /// DoRefresh, so DoRefresh only runs on that thread.
        /// </summary>
        public void DoOtherThreadTask(UIElement element, string key, Object param, Object value) {
            if (info == null) {
                return;
            }
            if (!info.CheckAccess()) {
                info.Dispatcher.Invoke(delDoOtherThreadTask, element, key, param, value);
            } else {
                DoRefresh(element, key, param, value);
            }
        }

        public Label CreateLabel(Object text, double height, int rowIndex, int rowSpan, int columnIndex, int columnSpan, int fontSize = 20) {
            if (info == null) {
                return null;
            }
            return info.CreateLabel(text, height, rowIndex, rowSpan, columnIndex, columnSpan, fontSize);
        }

        public Label CreateHeader(string text, double height, int rowIndex, int rowSpan, int columnIndex, int columnSpan, Brush color, int fontSize = 14) {
            if (info == null) {
                return null;
            }
            return info.CreateHeader(text, height, rowIndex, rowSpan, columnIndex, columnSpan, color, fontSize);
        }

        /// <summary>
        /// The label starts empty and is named so UpdateTextElementContent can fill it later. The
        /// map's Add throws if the name is already registered.
        /// </summary>
        public Label CreateTextContent(string name, double height, int rowIndex, int rowSpan, int columnIndex, int columnSpan, Brush color, int fontSize = 14) {
            if (info == null) {
                return null;
            }
            Label label = info.CreateTextContent("", height, rowIndex, rowSpan, columnIndex, columnSpan, color, fontSize);
            label.Name = name;
            elements.Add(name, label);
            return label;
        }

        /// <summary>
        /// Works like CreateTextContent for a link label. UpdateLinkElementContent later rewrites
        /// only the link's text, so the handler and tag given here stay attached.
        /// </summary>
        public Label CreateLinkContent(string name, RoutedEventHandler handler, Object tag, double height, int rowIndex, int rowSpan, int columnIndex, int columnSpan, int fontSize = 14) {
            if (info == null) {
                return null;
            }
            Label label = info.CreateLinkContent("", handler, tag, height, rowIndex, rowSpan, columnIndex, columnSpan, fontSize);
            label.Name = name;
            elements.Add(name, label);
            return label;
        }

        public System.Windows.Controls.Button CreateButtonContent(string name, string text, RoutedEventHandler handler, double height, int rowIndex, int rowSpan, int columnIndex, int columnSpan, int fontSize = 14) {
            if (info == null) {
                return null;
            }
            Button button = info.CreateButtonContent(text, handler, height, rowIndex, rowSpan, columnIndex, columnSpan, fontSize);
            button.Name = name;
            elements.Add(name, button);
            return button;
        }

        public Label CreateListContent(string text, double height, int rowIndex, int columnIndex, int fontSize = 14) {
            if (info == null) {
                return null;
            }
            return info.CreateListContent(text, height, rowIndex, columnIndex, fontSize);
        }

        public TextBlock CreateTitle(string text) {
            if (info == null) {
                return null;
            }
            return info.CreateTitle(text);
        }

        public TextBlock CreateSubtitle(string text, int rowIndex) {
            if (info == null) {
                return null;
            }
            return info.CreateSubtitle(text, rowIndex);
        }

        public void UpdateListContent(List<Dictionary<string, object>> result, int rowIndex, List<ColumnBean> columns, int fontSize) {
            if (info == null) {
                return;
            }
            info.UpdateListContent(result, rowIndex, columns, fontSize);
        }

        public void UpdateTextElementContent(Object data, string elementName, string columnName, string defaultData) {
            if (info == null) {
                return;
            }
            Label label = GetElement(elementName) as Label;
            if (label == null) {
                return;
            }
            label.Content = GetValue(data, columnName, defaultData);
        }

        /// <summary>
        /// Same as UpdateTextElementContent, except the value passes through StringUtil.FormatTime
        /// before it is shown.
        /// </summary>
        public void UpdateTimeElementContent(Object data, string elementName, string columnName, string defaultData) {
            if (info == null) {
                return;
            }
            Label label = GetElement(elementName) as Label;
            if (label == null) {
                return;
            }
            label.Content = StringUtil.FormatTime(GetValue(data, columnName, defaultData));
        }


        /// <summary>
        /// If the label holds a Hyperlink, only its first Run's text changes and the link stays
        /// clickable. Otherwise the whole content is replaced by the string.
        /// </summary>
        public void UpdateLinkElementContent(Object data, string elementName, string columnName, string defaultData) {
            if (info == null) {
                return;
            }
            Label label = GetElement(elementName) as Label;
            if (label == null) {
                return;
            }
            if (label.Content is Hyperlink) {
                Hyperlink link = label.Content as Hyperlink;
                Run run = link.Inlines.FirstInline as Run;
                run.Text = GetValue(data, columnName, defaultData);
            } else {
                label.Content = GetValue(data, columnName, defaultData);
            }
        }

        /// <summary>
        /// The mask is registered by name like the content controls, so it can be found later with
        /// GetElement; a duplicate name throws.
        /// </summary>
        public MaskDialog CreateLoading(string name, int rowIndex, int rowSpan, int columnIndex, int columnSpan) {
            if (info == null) {
                return null;
            }
            MaskDialog mask = info.CreateLoading(rowIndex, rowSpan, columnIndex, columnSpan);
            mask.Name = name;
            elements.Add(name, mask);
            return mask;
        }

        /// <summary>
        /// Returns null before Init(columnCount); the actual lookup and the defaulting are done by
        /// the grid.
        /// </summary>
        public string GetValue(Object data, string key, string defaultValue) {
            if (info == null) {
                return null;
            }
            return info.GetValue(data, key, defaultValue);
        }


    }
}
