/*
 * Sets up a button's icon, label and click handler from its constructor. Each part is applied only
 * when given: a missing name or icon keeps the XAML image, a missing value keeps the XAML text,
 * and a null handler leaves the button without a click action.
 */
using CalraNor.Common.Utils;
using CalraNor.Views.Common;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace CalraNor.Views.Panels.Tools
{
    /// <summary>
    /// PanelImageButton.xaml 的交互逻辑
    /// </summary>
    public partial class PanelImageButton : UserControl
    {
        public PanelImageButton(string imageName,string value, RoutedEventHandler handler)
        {
            InitializeComponent();
            Init(imageName, value, handler);
        }

        private void Init(string imageName,string value,RoutedEventHandler handler)
        {
            if (!Util.IsNull(imageName))
            {
                // A name with no matching icon returns null and leaves the current image
                // unchanged.
                BitmapImage icon = StyleManage.Instance.GetIconByName(imageName);
                if (icon != null)
                {
                    BtnImage.Source = icon;
                }
            }
           
            if (!Util.IsNull(value))
            {
                BtnText.Text = value;
            }

            if (handler != null)
            {
                BtnItem.Click += handler;
            }
        }
    }
}
