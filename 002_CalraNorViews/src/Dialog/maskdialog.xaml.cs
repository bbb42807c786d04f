/*
 * Code-behind for a mask user control; its constructor only loads the control's markup.
 */
using System.Windows.Controls;

namespace CalraNor.Views.Dialog
{
    /// <summary>
    /// MaskDialog.xaml 的交互逻辑
    /// </summary>
    public partial class MaskDialog : UserControl
    {
        public MaskDialog()
        {
            InitializeComponent();
        }
    }
}
