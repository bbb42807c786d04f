/*
 * Appends lines of bold colored text to a RichTextBox log. Calls from any thread go through
 * UpdateOtherTask, which re-invokes itself on the UI thread through a delegate. The line count is
 * capped by clearing the whole log.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace CalraNor.Views.Panels.Tools
{
    /// <summary>
    /// PanelSearch.xaml 的交互逻辑
    /// </summary>
    public partial class PanelSearch : UserControl
    {
        public const int FONT_LOG_SIZE = 16;

        /// <summary>
        /// When the count reaches this cap, the whole document is cleared and counting restarts;
        /// older lines are not trimmed one by one.
        /// </summary>
        private const int MAX_LOG_LINE = 100000;

        private int logLineCount = 0;

        private DelUpdateOtherTask task = null;
        public PanelSearch()
        {
            InitializeComponent();

            task = new DelUpdateOtherTask(UpdateOtherTask);
        }

        private void DoShowMessage(RichTextBox richTxtBox, string info, Brush color)
        {
            if (logLineCount >= MAX_LOG_LINE)
            {
                richTxtBox.Document.Blocks.Clear();
                logLineCount = 0;
            }
            logLineCount++;
            Run run = new Run(info);
            if (color == null)
            {
                // A null brush falls back to navy.
                color = Brushes.Navy;
            }
            run.Foreground = color;

            run.FontSize = FONT_LOG_SIZE;
            run.FontWeight = FontWeights.Bold;

            Paragraph para = new Paragraph();
            para.Inlines.Add(run);
            richTxtBox.Document.Blocks.Add(para);
            richTxtBox.ScrollToEnd();
        }


        public void UpdateOtherTask(UIElement ui, string key, string value, Brush color)
        {
            // Only null is rejected; the key is not otherwise used, and SetResultValue passes an
            // empty one.
            if (key == null) return;

            if (!this.CheckAccess())
            {

                // Invoke blocks the calling thread until the UI thread has run this method again
                // with the same arguments.
                this.Dispatcher.Invoke(task, ui, key, value, color);
            }
            else
            {
                // The element must be a RichTextBox, or the cast throws.
                DoShowMessage((RichTextBox)ui, value, color);
            }

        }

        public void SetResultValue(string value)
        {
            UpdateOtherTask(RichTxtSearchMessage, "", value, Brushes.Navy);
        }

        public void SetResultValue(string value, Brush color)
        {
            UpdateOtherTask(RichTxtSearchMessage, "", value, color);
        }

        //清空
        private void ClearRichText_Click(object sender, RoutedEventArgs e)
        {
            // The line counter is not reset, so after a manual clear the automatic clear comes
            // before 100000 visible lines.
            RichTxtSearchMessage.Document.Blocks.Clear();
        }

        //定义委托
        private delegate void DelUpdateOtherTask(UIElement ui, string key, string value, Brush color);
    }
}
