using System.Windows;
using CalraNor.Bussiness;
using CalraNor.Services.NetClient.Tools;

namespace CalraNorHost
{
    /// <summary>
    /// 示例宿主：读取配置，启动定时器和Json客户端，再打开主窗口
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            // The settings are read before any view: HttpUrl takes the server address once, on
            // first use, and the server-info panel subscribes to the clients Init creates.
            JsonSocketFactory.Instance.ReadConfiguration();
            ServerTimeTickManager.Instance.ReadConfiguration();
            ServerTimeTickManager.Instance.Init();
            JsonSocketFactory.Instance.Init();

            new MainWindow().Show();
        }

        protected override void OnExit(ExitEventArgs e)
        {
            JsonSocketFactory.Instance.ShutDown();
            ServerTimeTickManager.Instance.ShutDown();
            base.OnExit(e);
        }
    }
}
