/*
 * Lays out a row of shortcut buttons in GridShortcut, each an image above a caption in its own
 * fixed-width column. CreateShortcutItem appends a column, builds the button, hooks the optional
 * mouse handler and returns the image. Callers later pass that image to UpdateStatusImage, which
 * swaps its bitmap through ThreadUtil.
 */
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using CalraNor.Common.Types;
using CalraNor.Common.Utils;
using static CalraNor.Common.Utils.ThreadUtil;
using System.Windows;
using System.Windows.Threading;

namespace CalraNor.Views.Panels
{
    /// <summary>
    /// PanelShortcut.xaml 的交互逻辑
    /// </summary>
    public partial class PanelShortcut : UserControl
    {
        public PanelShortcut()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 设置快捷按钮的状态
        /// </summary>
        /// <param name="image"></param>
        /// <param name="bitmap"></param>
        public void UpdateStatusImage(Image image, BitmapImage bitmap)
        {
            // The bitmap goes through ThreadUtil as a set-value operation instead of assigning
            // image.Source here.
            ThreadUtil.Instance.DoOtherThreadTask(this, image, TypeOpera.KEY_SET_VALUE, bitmap);
        }

        public Image CreateShortcutItem(string name, string text, int column, BitmapImage bitmap, MouseButtonEventHandler handler)
        {
            //控件行列定义 
            GridShortcut.ColumnDefinitions.Add(new ColumnDefinition()
            {
                Width = new GridLength(80)
            });

            //防止控件遮盖
            Border border = new Border();
            // Each call appends one 80-pixel column, but the item is placed in the column passed
            // in. Callers therefore pass 0, 1, 2 and so on in call order for the items to line up
            // with the columns added.
            Grid.SetColumn(border, column);
            Grid.SetRow(border, 0);

            //控件内容
            DockPanel panel = new DockPanel();
            if (handler != null)
            {

                // The handler sits on the DockPanel, so a press on either the image or the caption
                // triggers it.
                panel.MouseLeftButtonDown += handler;
            }
            
            //图片
            Image img = new Image()
            {
                Name = name,
                Source = bitmap,
                Stretch = Stretch.Fill,
                Width = 50,
                Height = 50
            };
            // Docking the 50x50 image at the top leaves the rest of the panel to the caption,
            // which is centred below it.
            DockPanel.SetDock(img, Dock.Top);
            
            //文本
            TextBlock textBlock = new TextBlock()
            {
                Text = text,
                FontSize = 12,
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Center
            };

            //添加控件 
            panel.Children.Add(img);
            panel.Children.Add(textBlock);
            border.Child = panel;

            //添加到表格
            GridShortcut.Children.Add(border);

            // Returned so the caller can keep it for later UpdateStatusImage calls.
            return img;
        }
    }
}
