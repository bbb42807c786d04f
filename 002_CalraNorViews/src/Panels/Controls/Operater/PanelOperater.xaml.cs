/*
 * Hosts the operator panel: a rich-text message log, plus a ButtonGroupManager built on
 * OperaterList that creates and looks up input controls. Log writes and clears may come from any
 * thread. Both go through UpdateOtherTask, which re-dispatches itself onto the UI thread and then
 * acts on a string key. The log keeps at most MAX_LOG_LINE messages, counted in logLineCount, and
 * every path that empties the document resets that count. The creation methods and value accessors
 * only forward to the group manager.
 */
using CalraNor.Views.Common.Beans;
using CalraNor.Views.Common.View;
using CalraNor.Views.Panels.Tools;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace CalraNor.Views.Panels.Controls.Operater {
    /// <summary>
    /// PanelOperater.xaml 的交互逻辑
    /// </summary>
    public partial class PanelOperater : UserControl {
        public static string PANEL_NAME = "Operater";

        private delegate void DelUpdateOtherTask(System.Windows.UIElement ui, string key, string value, Brush color);
        /// <summary>
        /// This points back at UpdateOtherTask, so Dispatcher.Invoke can run that same method again
        /// on the UI thread.
        /// </summary>
        private DelUpdateOtherTask task = null;

        public const int FONT_LOG_SIZE = 14;
        private const int MAX_LOG_LINE = 1000;
        private ButtonGroupManager groupManager;
        /// <summary>
        /// This counts the message paragraphs now in the log, and it is set back to zero wherever
        /// the blocks are cleared.
        /// </summary>
        private int logLineCount = 0;

        public PanelOperater(string name) {
            InitializeComponent();

            PANEL_NAME += name;
            task = UpdateOtherTask;
            // The log starts empty, so a logLineCount of zero matches what is shown.
            this.RichTxtBoxControlMessage.Document.Blocks.Clear();
            groupManager = new ButtonGroupManager(OperaterList);
        }


        public void MessageShow(string message) {
            // Messages sent without a colour are shown in navy.
            this.UpdateOtherTask(this.RichTxtBoxControlMessage, "MessageShow", message, Brushes.Navy);
        }

        public void MessageShow(string message, Brush color) {
            this.UpdateOtherTask(this.RichTxtBoxControlMessage, "MessageShow", message, color);
        }

        private void DoLogSortInfo(RichTextBox richTxtBox, string info, Brush color) {
            // Once MAX_LOG_LINE messages are shown, the whole log is wiped rather than trimmed.
            // With 1000 messages present, the 1001st clears the document and then appears alone,
            // with the count back at 1.
            if (logLineCount >= MAX_LOG_LINE) {
                richTxtBox.Document.Blocks.Clear();
                logLineCount = 0;
            }
            logLineCount++;


            Run run = new Run(info);
            run.Foreground = color;
            run.FontSize = FONT_LOG_SIZE;
            run.FontWeight = System.Windows.FontWeights.Bold;

            // Each message gets its own paragraph, so the count tracks the number of blocks in the
            // document.
            Paragraph para = new Paragraph();

            para.Inlines.Add(run);
            richTxtBox.Document.Blocks.Add(para);
            //滚动条自动滚动到最后
            richTxtBox.ScrollToEnd();

        }

        public void UpdateOtherTask(System.Windows.UIElement ui, string key, string value, Brush color) {
            // A null key is ignored, and any key other than the two cases below falls through the
            // switch and does nothing.
            if (key == null) {
                return;
            }
            // Dispatcher.Invoke is synchronous, so a caller on a worker thread waits until the UI
            // thread has applied the update. The delegate re-enters this method, and there
            // CheckAccess succeeds.
            if (!this.CheckAccess()) {
                //否则获取UI权限，并把任务交给UI线程             
                this.Dispatcher.Invoke(task, ui, key, value, color);
            } else {
                switch (key) {
                    case "MessageShow":
                        // The cast relies on the caller passing a RichTextBox, as both MessageShow
                        // overloads do.
                        DoLogSortInfo((RichTextBox)ui, value, color);
                        break;
                    case "Clear":
                        // This case does not use ui, value or color, which is why Clear passes
                        // nulls for them.
                        this.RichTxtBoxControlMessage.Document.Blocks.Clear();
                        logLineCount = 0;
                        break;
                }
            }
        }

        /// <summary>
        /// Routes through Clear, so a click and a clear from code share the same thread-marshalled
        /// path.
        /// </summary>
        private void ClearLogText_Click(object sender, System.Windows.RoutedEventArgs e) {
            Clear();
        }

        public void Clear() {
            this.UpdateOtherTask(this.RichTxtBoxControlMessage, "Clear", null, null);
        }


        /// <summary>
        /// The creation methods and value accessors from here down pass their arguments to
        /// groupManager unchanged.
        /// </summary>
        public Button CreateButton(string name, string value, System.Windows.RoutedEventHandler handler, string groupName) {
            return groupManager.CreateButton(name, value, handler, groupName);
        }

        public TextBox CreateTextBox(string name, string value, double width, string groupName) {
            return groupManager.CreateTextBox(name, value, width, groupName);
        }
        public PanelCombox CreateCombobox(string name, string value, string groupName, Dictionary<string, ComboxItemBean> list, int selected, System.Windows.Controls.SelectionChangedEventHandler handler) {
            return groupManager.CreateCombobox(name, value, groupName, list, selected, handler);
        }
        public PanelDataTime[] CreateDataTime(string name, string value, double width, string groupName) {
            return groupManager.CreateDataTime(name, value, width, groupName);
        }

        public void SetTextBoxValue(string key, string value) {
            groupManager.SetTextBoxValue(key, value);
        }

        public string GetTextBoxValue(string key) {
            return groupManager.GetTextBoxValue(key);
        }

        public void SetDateTime(string key, string beginTime, string endTime) {
            groupManager.SetDateTime(key, beginTime, endTime);
        }

        public string[] GetDateTime(string key) {
            return groupManager.GetDateTime(key);
        }

        public void SetComboboxSelected(string key, string selectId) {
            groupManager.SetComboboxSelected(key, selectId);
        }

        public string GetComboboxSelected(string key) {
            return groupManager.GetComboboxSelected(key);
        }
        public void RefreshCombox(string key, Dictionary<string, ComboxItemBean> list) {
            groupManager.RefreshCombox(key, list);
        }

    }
}
