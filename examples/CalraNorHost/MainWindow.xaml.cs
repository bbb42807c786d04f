using System.Windows;
using CalraNor;

namespace CalraNorHost
{
    /// <summary>
    /// 主窗口：内容由 MainControl 接管
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            MainControl main = new MainControl();
            main.SetMainWindows(this, "示例 WCS 控制系统", RenbeviaParams.Version);
            // Both managers need the MainControl above; each registers itself with its menu or its
            // server-info panel, which keep it.
            new HostMenuManage();
            new HostServerInfoManage();
        }
    }
}
