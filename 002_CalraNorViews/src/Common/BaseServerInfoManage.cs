/*
 * Lets a subclass fill the server-info panel. The constructor finds the registered "ServerInfo"
 * PanelServerInfo, registers itself with it and calls InitTabItem. Subclasses then add tabs
 * through CreateItem, which returns each tab's RichTextBox.
 */
using CalraNor.Common.Log;
using CalraNor.Common.Utils;
using CalraNor.Services.NetClient.Tools;
using CalraNor.Views.Panels.Controls;

using System.Windows.Controls;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using CalraNor.Common;
using CalraNor.Views.Panels;

using System.Windows;

namespace CalraNor.Views.Common
{
    /// <summary>
    /// BaseServerInfoManage
    /// </summary>
    public abstract class BaseServerInfoManage
    {
        MainControl main;
        public PanelServerInfo serverInfo;
        
        /// <summary>
        /// 初始化
        /// </summary>
        public BaseServerInfoManage()
        {
            main = RenbeviaParams.Instance.AppMainWindow;
            // The "ServerInfo" entry must be a PanelServerInfo, or the as-cast gives null and the
            // next call throws.
            serverInfo = main.GetWindowManage().GetControlByName("ServerInfo") as PanelServerInfo;
            serverInfo.SetServerInfoMenage(this);
            // InitTabItem runs inside the base constructor, before a subclass constructor body, so
            // it must not rely on fields that body sets.
            InitTabItem();
        }

        /// <summary>
        /// 初始化默认tabItem
        /// </summary>
        public abstract void InitTabItem();

        /// <summary>
        /// 消息处理
        /// </summary>
        /// <param name="itemName"></param>
        /// <param name="rich"></param>
        /// <param name="jsonObj"></param>
        /// <returns></returns>
        public abstract bool DoMessageShow(string itemName, RichTextBox rich, JObject jsonObj);
        
        /// <summary>
        /// 创建TabItem
        /// </summary>
        /// <param name="key"></param>
        /// <param name="name"></param>
        /// <param name="header"></param>
        /// <param name="isShowTop"></param>
        /// <returns></returns>
        public RichTextBox CreateItem(string key,string name,string header,bool isShowTop = true)
        {
            return serverInfo.CreateTabItem(key, name, header, isShowTop);
        }

        private void SendMessage()
        {
            string message = "{\"ServiceName\":\"Echo\"}";
            Services.NetClient.Tools.JsonContentTools.Instance.SendMessage(message);
        }
    }
}
