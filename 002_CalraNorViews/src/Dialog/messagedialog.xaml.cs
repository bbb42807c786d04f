using System.Windows.Controls;

namespace CalraNor.Views.Dialog
{
    /// <summary>
    /// MessageDialog.xaml 的交互逻辑
    /// </summary>
    public partial class MessageDialog : UserControl
    {
        /// <summary>
        /// The buttons have no handlers here. Callers wire Click through the getters below.
        /// </summary>
        public MessageDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 获取确认按钮
        /// </summary>
        /// <returns></returns>
        public Button GetConfirmButton()
        {
            // BtnLeft is the confirm button and BtnRight the close button.
            return BtnLeft;
        }

        /// <summary>
        /// 获取关闭按钮
        /// </summary>
        /// <returns></returns>
        public Button GetCloseButton()
        {
            return BtnRight;
        }
    }
}
