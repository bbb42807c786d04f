/*
 * Builds a report-style layout in the GridInfo grid at runtime: callers first fix the column
 * count, then place titles, labels, links, buttons, loading masks and record lists at explicit row
 * and column positions. Every placement goes through CreateRow, which grows the grid's row
 * definitions on demand, while columns are created through CreateColumn by SetColumnCount.
 * rowCount and columnCount hold the highest index created so far, starting at -1, and CreateTitle
 * and CreateSubtitle derive their spans from columnCount. The name built by SetName identifies the
 * task bar item that BtnNo_Click closes.
 */
using CalraNor.Common.Utils;
using CalraNor.Views.Dialog;
using CalraNor.Views.Panels.Controls.Table.Bean;
using CalraNor.Views.Panels.Controls.Table.Item;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace CalraNor.Views.Panels.Controls.Table
{
    /// <summary>
    /// PanelControlInfo.xaml 的交互逻辑
    /// </summary>
    public partial class PanelControlInfo : UserControl
    {
        /// <summary>
        /// Base of the task bar name; SetName appends to it, so calls with "A" and then "B" give
        /// "InfoAB".
        /// </summary>
        private string name = "Info";
        public PanelControlInfo()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 设置名字
        /// </summary>
        /// <param name="key"></param>
        public void SetName(string key)
        {
            if (!Util.IsNull(key))
            {
                name += key;
            }
        }

        public string GetName()
        {
            return name;
        }

        /// <summary>
        /// Highest row and column index created so far; -1 means none, so a first call with index 0
        /// adds one definition.
        /// </summary>
        private int rowCount = -1;
        private int columnCount = -1;
        private void CreateRow(int rowIndex, double heigth)
        {
            // Indexes below rowCount already exist, and an index equal to rowCount adds nothing
            // because newRow is 0. From -1, CreateRow(2) adds rows 0 to 2, and a later
            // CreateRow(4) adds 2 more.
            if (rowIndex < rowCount)
            {
                return;
            }
            int newRow = rowIndex - rowCount;
            for (int i = 0; i < newRow; i++)
            {
                RowDefinition rd = new RowDefinition();
                // A negative height keeps the default row height; the height only affects rows
                // created in this call, never rows that already exist.
                if (heigth >= 0)
                {
                    rd.Height = new GridLength(heigth);
                }
                GridInfo.RowDefinitions.Add(rd);
            }
            // Stores the index itself, as CreateColumn does.
            rowCount = rowIndex;
        }

        /// <summary>
        /// Adds columns until columnIndex is covered; a negative width keeps the default width.
        /// Starting from -1 with index 3, it adds 4 columns and stores 3.
        /// </summary>
        private void CreateColumn(int columnIndex, double width)
        {
            if (columnIndex < columnCount)
            {
                return;
            }
            int newColumn = columnIndex - columnCount;
            for (int i = 0; i < newColumn; i++)
            {
                ColumnDefinition columnDefinition = new ColumnDefinition();
                if (width >= 0)
                {
                    columnDefinition.Width = new GridLength(width);
                }
                GridInfo.ColumnDefinitions.Add(columnDefinition);
            }
            columnCount = columnIndex;
        }

        public void SetColumnCount(int columnCount)
        {
            // The argument is a count turned into a last index: SetColumnCount(4) creates columns
            // 0 to 3 at 150 wide and stores 3.
            CreateColumn(columnCount - 1, 150);
        }

        /// <summary>
        /// Places a label in GridInfo and makes sure its row exists. Only the row is created here;
        /// columns must already have been set up by SetColumnCount.
        /// </summary>
        public Label CreateLabel(object text, double height, int rowIndex, int rowSpan, int columnIndex, int columnSpan, int fontSize = 20)
        {
            Label label = new Label();
            label.Content = text;
            label.FontSize = fontSize;
            Grid.SetRow(label, rowIndex);
            Grid.SetRowSpan(label, rowSpan);
            Grid.SetColumn(label, columnIndex);
            Grid.SetColumnSpan(label, columnSpan);
            // Only rowIndex is ensured here, not the later rows that a rowSpan above 1 reaches.
            CreateRow(rowIndex, height);
            GridInfo.Children.Add(label);
            return label;
        }

        public Label CreateHeader(string text, double height, int rowIndex, int rowSpan, int columnIndex, int columnSpan, Brush color, int fontSize = 14)
        {
            Label label = CreateLabel(text, height, rowIndex, rowSpan, columnIndex, columnSpan, fontSize);
            // FindResource searches this control's resources and then upward through the tree, and
            // throws if no "LabelTitle" template is found.
            label.Template = FindResource("LabelTitle") as ControlTemplate;
            if (color != null)
            {
                label.Foreground = color;
            }
            return label;
        }

        public Label CreateTextContent(string text, double height, int rowIndex, int rowSpan, int columnIndex, int columnSpan, Brush color, int fontSize = 14)
        {
            Label label = CreateLabel(text, height, rowIndex, rowSpan, columnIndex, columnSpan, fontSize);
            label.Template = FindResource("LabelContent") as ControlTemplate;
            if (color != null)
            {
                label.Foreground = color;
            }
            return label;
        }

        public Label CreateLinkContent(string text, RoutedEventHandler handler, object tag, double height, int rowIndex, int rowSpan, int columnIndex, int columnSpan, int fontSize = 14)
        {
            Label label = CreateLabel(text, height, rowIndex, rowSpan, columnIndex, columnSpan, fontSize);
            label.Template = FindResource("LinkContent") as ControlTemplate;
            // Create the Hyperlink.
            Run run = new Run(text);
            run.FontSize = fontSize;
            // The Run carries the visible text, because the label's plain content is replaced by
            // this Hyperlink.
            Hyperlink link = new Hyperlink(run);
            // Setting TextDecorations to null removes the hyperlink's default underline.
            link.TextDecorations = null;
            if (handler != null)
            {
                link.Click += handler;
            }
            // The handler is attached to the Hyperlink, so it receives the Hyperlink as sender and
            // can read this tag to tell which record was clicked.
            link.Tag = tag;
            // Add the Hyperlink to the Label.
            label.Content = link;
            return label;
        }

        public System.Windows.Controls.Button CreateButtonContent(string text, RoutedEventHandler handler, double height, int rowIndex, int rowSpan, int columnIndex, int columnSpan, int fontSize = 14)
        {
            System.Windows.Controls.Button button = new System.Windows.Controls.Button();
            button.Content = text;
            button.FontSize = fontSize;
            button.Margin = new Thickness(5);
            if (handler != null)
            {
                button.Click += handler;
            }
            Grid.SetRow(button, rowIndex);
            Grid.SetRowSpan(button, rowSpan);
            Grid.SetColumn(button, columnIndex);
            Grid.SetColumnSpan(button, columnSpan);
            // Placement works as in CreateLabel, but the button gets no template, and only its
            // starting row is ensured.
            CreateRow(rowIndex, height);
            GridInfo.Children.Add(button);
            return button;
        }

        public Label CreateListContent(string text, double height, int rowIndex, int columnIndex, int fontSize = 14)
        {
            // List cells span one row and one column and use the auto-size template.
            Label label = CreateLabel(text, height, rowIndex, 1, columnIndex, 1, fontSize);
            label.Template = FindResource("LabelContentByAutoSize") as ControlTemplate;
            return label;
        }

        /// <summary>
        /// Spans columnCount - 1 columns, so SetColumnCount must run first; before that,
        /// columnCount is -1 and the span is not a valid value.
        /// </summary>
        public TextBlock CreateTitle(string text)
        {
            TextBlock textBlock = new TextBlock();
            textBlock.FontSize = 40;
            textBlock.FontWeight = FontWeights.Bold;
            textBlock.Text = text;
            textBlock.VerticalAlignment = VerticalAlignment.Center;
            textBlock.HorizontalAlignment = HorizontalAlignment.Center;
            Grid.SetRow(textBlock, 0);
            Grid.SetColumn(textBlock, 0);
            // After SetColumnCount(4), columnCount holds 3, so the title spans columns 0 and 1.
            Grid.SetColumnSpan(textBlock, columnCount - 1);
            // Height -1 leaves row 0 at the default height.
            CreateRow(0, -1);
            GridInfo.Children.Add(textBlock);
            return textBlock;
        }

        public TextBlock CreateSubtitle(string text, int rowIndex)
        {
            TextBlock textBlock = new TextBlock();
            textBlock.Text = text;
            textBlock.Margin = new Thickness(5, 20, 0, 10);
            textBlock.FontSize = 26;
            textBlock.FontWeight = FontWeights.Bold;
            textBlock.Foreground = Brushes.Red;
            textBlock.VerticalAlignment = VerticalAlignment.Center;
            textBlock.HorizontalAlignment = HorizontalAlignment.Left;
            Grid.SetRow(textBlock, rowIndex);
            Grid.SetColumn(textBlock, 0);
            // With four columns set up this is a span of 1, column 0 only.
            Grid.SetColumnSpan(textBlock, columnCount - 2);
            CreateRow(rowIndex, -1);
            GridInfo.Children.Add(textBlock);
            return textBlock;
        }
        /// <summary>
        /// 更新数据，主要适用于列表显示
        /// </summary>
        /// <param name="result"></param>
        /// <param name="rowIndex">需要在第几行开始</param>
        /// <param name="columns"></param>
        /// <param name="fontSize"></param>
        public void UpdateListContent(List<Dictionary<string, object>> result, int rowIndex, List<ColumnBean> columns, int fontSize)
        {
            // A null result or column list leaves the grid unchanged.
            if (result == null || columns == null)
            {
                return;
            }
            // Each record fills one grid row starting at rowIndex, with entry i of the column list
            // going to grid column i; rows keep the default height.
            foreach (Dictionary<string, object> data in result)
            {
                for (int i = 0; i < columns.Count; i++)
                {
                    ColumnBean bean = columns[i];
                    if (bean.Type == ColumnType.TYPE_TEXT_BOX)
                    {
                        CreateListContent(GetValue(data, bean.Name, "未知"), -1, rowIndex, i, fontSize);
                    }
                    else if (bean.Type == ColumnType.TYPE_LINK)
                    {
                        // The whole record dictionary is passed as the link's tag, so the column's
                        // handler can read any field of that row.
                        CreateLinkContent(GetValue(data, bean.Name, "未知"), bean.Handler, data, -1, rowIndex, 1, i, 1, fontSize);
                    }
                    else if (bean.Type == ColumnType.TYPE_TIME)
                    {
                        // Time cells are formatted by StringUtil.FormatTime and drawn one
                        // font-size unit smaller than the other cells.
                        CreateListContent(StringUtil.FormatTime(GetValue(data, bean.Name, "未知")), -1, rowIndex, i, fontSize - 1);
                    }
                    else
                    {
                        // Any other column type is shown as plain text, the same as TYPE_TEXT_BOX.
                        CreateListContent(GetValue(data, bean.Name, "未知"), -1, rowIndex, i, fontSize);
                    }
                }
                rowIndex = rowIndex + 1;
            }
        }

        public MaskDialog CreateLoading(int rowIndex, int rowSpan, int columnIndex, int columnSpan)
        {
            MaskDialog loading = new MaskDialog();
            Grid.SetRow(loading, rowIndex);
            Grid.SetRowSpan(loading, rowSpan);
            Grid.SetColumn(loading, columnIndex);
            Grid.SetColumnSpan(loading, columnSpan);
            // Only the starting row is ensured; rows covered by rowSpan have to be created by
            // other calls.
            CreateRow(rowIndex, -1);
            GridInfo.Children.Add(loading);
            return loading;
        }

        /// <summary>
        /// 这个方法不适用Page页面
        /// </summary>
        /// <param name="data"></param>
        /// <param name="key"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public string GetValue(object data, string key, string defaultValue)
        {
            // A DataRowView is read by column name and a Dictionary by key. For a dictionary the
            // indexer requires the key to be present, and a null value reaches
            // StringUtil.DoNullData as null. Any other object type returns defaultValue unread.
            if (data is System.Data.DataRowView)
            {
                return StringUtil.DoNullData((data as System.Data.DataRowView)[key].ToString(), defaultValue);
            }
            else if (data is Dictionary<string, object>)
            {
                return StringUtil.DoNullData((data as Dictionary<string, object>)[key]?.ToString(), defaultValue);
            }
            else
            {
                return defaultValue;
            }
        }

        private void BtnNo_Click(object sender, RoutedEventArgs e)
        {
            // Closes this panel's task bar entry by the name SetName built; nothing happens when
            // the main window is not set.
            MainControl main = RenbeviaParams.Instance.AppMainWindow;
            if (main == null) return;
            main.TaskBar.CloseItemByName(GetName());
        }
    }
}
