using System.Windows.Controls;

namespace CalraNor.Views.Dialog
{
    /// <summary>
    /// RingProgress.xaml 的交互逻辑
    /// </summary>
    public partial class RingProgress : UserControl
    {
        /// <summary>
        /// The XAML spins the ring one full turn per second from Loaded on.
        /// </summary>
        public RingProgress()
        {
            InitializeComponent();
        }
    }
}
