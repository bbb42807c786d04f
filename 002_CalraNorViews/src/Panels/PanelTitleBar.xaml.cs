/*
 * Code-behind for a title bar control that only loads its XAML layout when constructed.
 */
using System.Windows;
using System.Windows.Controls;

namespace CalraNor.Views.Panels
{
    /// <summary>
    /// PanelTitleBar.xaml 的交互逻辑
    /// </summary>
    public partial class PanelTitleBar : UserControl
    {
        public PanelTitleBar()
        {
            InitializeComponent();
        }
    }
}
