/*
 * Code-behind for a horizontal progress user control; its constructor only loads the control's
 * markup.
 */
using System.Windows.Controls;

namespace CalraNor.Views.Dialog
{
    /// <summary>
    /// HorizontalProgress.xaml 的交互逻辑
    /// </summary>
    public partial class HorizontalProgress : UserControl
    {
        public HorizontalProgress()
        {
            InitializeComponent();
        }
    }
}
