/*
 * Code-behind for a progress user control; its constructor only loads the control's markup.
 */
using System.Windows.Controls;

namespace CalraNor.Views.Dialog
{
    /// <summary>
    /// CircleProgress.xaml 的交互逻辑
    /// </summary>
    public partial class CircleProgress : UserControl
    {
        public CircleProgress()
        {
            InitializeComponent();
        }
    }
}
