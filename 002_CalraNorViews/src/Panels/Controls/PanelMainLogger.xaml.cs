/*
 * Shows Logger messages in a rich text box, one bold, colour-coded paragraph per message. The
 * constructor subscribes to Logger.Instance.OnLogMessageEvent, and the handler passes each message
 * to DisplayLogs. When called off the UI thread, DisplayLogs sends itself to the Dispatcher and
 * returns. RichCount counts the paragraphs added since the last automatic clear, which happens
 * once it reaches MAXLINES. The clear button empties the box but leaves RichCount as it is, so the
 * next automatic clear still follows the existing count.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using CalraNor.Common.Log;
using CalraNor.Common.Log.Eargs;

namespace CalraNor.Views.Panels.Controls {
    /// <summary>
    /// PanelMainLogger.xaml 的交互逻辑
    /// </summary>
    public partial class PanelMainLogger : UserControl {
        public const string PANEL_NAME = "MainLog";
        private const int LOG_FONT_SIZE = 12;
        private const int MAXLINES = 100;
        /// <summary>
        /// Goes from 0 up to MAXLINES, then resets when the box is cleared automatically.
        /// </summary>
        private int RichCount = 0;

        private delegate void DelDisplayLogs(string key, string msg);
        private DelDisplayLogs delDisplayLogs = null;
        public PanelMainLogger() {
            InitializeComponent();
            // Lets Dispatcher.Invoke call DisplayLogs again on the UI thread.
            delDisplayLogs = DisplayLogs;
            // The event may be raised on any thread, which is why DisplayLogs checks thread access
            // itself.
            Logger.Instance.OnLogMessageEvent += LogMessageEventHandler;
        }


        private void ClearLogText_Click_1(object sender, RoutedEventArgs e) {
            ClsDefaultRtBox();
        }

        private void LogMessageEventHandler(object sender, EargsLogMessage args) {
            string key = args.Key;
            string msg = args.Message;

            DisplayLogs(key, msg);
        }

        private void DisplayLogs(string key, string msg) {
            // The Invoke call is synchronous, and any failure in it is only written to the
            // console.
            if (!this.CheckAccess()) {
                try {
                    object[] args = { key, msg };
                    this.Dispatcher.Invoke(delDisplayLogs, args);
                } catch (Exception err) {
                    System.Console.WriteLine("输出日志时捕获未知异常：【" + err.Message + "】");
                }

                return;
            }

            try {
                if (null == msg || msg.Equals("")) {
                    return;
                }
                // Only "\r\n" pairs are removed, so a message made of several lines becomes one
                // paragraph.
                string text = msg.Replace("\r\n", "");
                // An unknown key keeps Navy, the same colour as "Info".
                SolidColorBrush color = Brushes.Navy;
                switch (key) {
                    case "Info":
                        color = Brushes.Navy;
                        break;
                    case "Debug":
                        color = Brushes.OrangeRed;
                        break;
                    case "Warn":
                        color = Brushes.YellowGreen;
                        break;
                    case "Error":
                        color = Brushes.Firebrick;
                        break;
                    case "Fatal":
                        color = Brushes.DarkRed;
                        break;
                    default:
                        break;
                }
                // The check runs before the append, so the 101st message clears the box and is
                // then shown as its first line. The counter restarts at 1 with it.
                if (RichCount >= MAXLINES) {
                    RichTxtLogMessage.Document.Blocks.Clear();
                    RichCount = 0;
                }
                AppendTextColorful(text, color);
                RichCount++;
            } catch (Exception err) {
                Logger.LogError("AddColorLogMessage", "【MainLog】： Catch an exception : " + err.Message);
            }
        }

        /// <summary>
        /// 向日志框添加彩色文本信息
        /// </summary>
        private void AppendTextColorful(string text, SolidColorBrush brush, bool addNewLine = true) {
            if (addNewLine) { }
            // Each message gets its own Run in a new Paragraph. ScrollToEnd keeps the newest
            // message in view.
            Run run = new Run(text);
            run.Foreground = brush;
            run.FontSize = LOG_FONT_SIZE;
            run.FontWeight = FontWeights.Bold;
            Paragraph paragraph = new Paragraph();
            paragraph.Inlines.Add(run);
            RichTxtLogMessage.Document.Blocks.Add(paragraph);
            RichTxtLogMessage.ScrollToEnd();
        }

        /// <summary>
        /// 清空日志框
        /// </summary>
        private void ClsDefaultRtBox() {
            RichTxtLogMessage.Document.Blocks.Clear();
        }
    }
}
