using System.Windows.Controls;
using CalraNor;
using CalraNor.Views.Common;
using CalraNor.Views.Panels.Controls;
using CalraNor.Views.Panels.Controls.Operater;

namespace CalraNorHost
{
    /// <summary>
    /// 宿主菜单：“工具”菜单打开服务信息和Telnet面板，其余菜单按名称打开已注册的界面
    /// </summary>
    public class HostMenuManage : BaseMenuManage
    {
        private const string TOOLS = "HostTools";

        public override void InitWCSControls()
        {
            // The library registers the server-info panel itself; the host gives it a menu.
            MenuItem tools = CreateItem(TOOLS, "工具", null, null, false, false, false);
            CreateItem(PanelServerInfo.PANEL_NAME, "服务信息", "", tools, true, true, false);
        }

        public override void InitControls()
        {
            AddControl(PanelTelnetControl.PANEL_NAME, PanelTelnetControl.Instance.GetUserControl());
            CreateItem(PanelTelnetControl.PANEL_NAME, "Telnet", "", GetMenuItem(TOOLS), true, true, false);
        }

        public override void DoMenuItemClick(string selectItemName, string header)
        {
            RenbeviaParams.Instance.AppMainWindow.LoadNewPanelControl(selectItemName, header, true, false, true);
        }
    }
}
