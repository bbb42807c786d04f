/*
 * Code-behind for a WPF user control whose constructor loads the layout defined in its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace CalraNor.Views.Panels
{
    /// <summary>
    /// PanelListRight.xaml 的交互逻辑
    /// </summary>
    public partial class PanelListRight : UserControl
    {
        public PanelListRight()
        {
            // This must run before any named XAML element is used, because those fields stay null
            // until it runs.
            InitializeComponent();
        }

        private void List_Loaded(object sender, RoutedEventArgs e)
        {

        }
    }
}
