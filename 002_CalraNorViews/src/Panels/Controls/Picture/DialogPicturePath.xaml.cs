using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using CalraNor.Views.Items;

namespace CalraNor.Views.Panels.Controls.Picture
{
    /// <summary>
    /// Interaction logic for DialogPicturePath.xaml 修改检索路径
    /// </summary>
    public partial class DialogPicturePath : UserControl
    {
        private PanelPicture panel;

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="panel"></param>
        public DialogPicturePath(PanelPicture panel)
        {
            InitializeComponent();
            this.panel = panel;
            this.TbFilePath.Text = panel.Path;
        }

        /// <summary>
        /// 取消
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogTools.CloseCurrentDialog();
        }

        /// <summary>
        /// 提交
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnSubmit_Click(object sender, RoutedEventArgs e)
        {
            // Execution continues after the prompt, so a null panel still reaches the search call
            // below.
            if (panel == null)
            {
                DialogTools.ShowPromptDialog(CalraNor.Common.Utils.LanguagesHelper.GetString("EmptyForm", "窗体对象为空"));
                //窗体对象为空
            }

            // The text is passed as typed; an empty path makes GetFile list the FTP root.
            string path = TbFilePath.Text;

            //重新搜索
            panel.SearchPactureByPath(path);
            DialogTools.CloseCurrentDialog();
        }
    }
}
