using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Documents;
using Newtonsoft.Json.Linq;
using CalraNor.Common.Log;
using CalraNor.Services.NetClient.Eargs;
using CalraNor.Services.NetClient.Tools;
using CalraNor.Views.Common;

namespace CalraNor.Views.Panels.Controls
{
    /// <summary>
    /// 服务信息面板：每个tab一个消息框，收到的JSON消息交给 BaseServerInfoManage.DoMessageShow 显示
    /// </summary>
    public partial class PanelServerInfo : UserControl
    {
        public const string PANEL_NAME = "ServerInfo";

        /// <summary>
        /// Each box keeps only its latest MAXLINES blocks; older ones are dropped first.
        /// </summary>
        private const int MAXLINES = 200;

        private BaseServerInfoManage manage;
        private bool isHandlerAdded = false;

        /// <summary>
        /// key → 消息框
        /// </summary>
        private Dictionary<string, RichTextBox> tabs;

        private delegate void DelDoMessageShow(JObject jsonObj);
        private DelDoMessageShow delDoMessageShow;

        public PanelServerInfo()
        {
            InitializeComponent();
            tabs = new Dictionary<string, RichTextBox>();
            delDoMessageShow = DoMessageShow;
        }

        /// <summary>
        /// 设置消息处理类，并接收Json客户端的消息。
        /// JsonSocketFactory.Init must have run first: AddHandler only reaches clients that exist.
        /// </summary>
        /// <param name="manage"></param>
        public void SetServerInfoMenage(BaseServerInfoManage manage)
        {
            this.manage = manage;
            // A later manager replaces the earlier one without a second subscription.
            if (!isHandlerAdded)
            {
                JsonSocketFactory.Instance.AddHandler(JsonMessageHandler);
                isHandlerAdded = true;
            }
        }

        /// <summary>
        /// 创建TabItem，返回其消息框；key 已存在时返回原有的消息框
        /// </summary>
        /// <param name="key">消息处理时的项名称</param>
        /// <param name="name">TabItem 控件名</param>
        /// <param name="header">标题</param>
        /// <param name="isShowTop">是否切换到该tab</param>
        /// <returns></returns>
        public RichTextBox CreateTabItem(string key, string name, string header, bool isShowTop)
        {
            if (!tabs.ContainsKey(key))
            {
                RichTextBox rich = new RichTextBox();
                rich.IsReadOnly = true;
                rich.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
                // A new box starts with one empty paragraph; messages start at the top without it.
                rich.Document.Blocks.Clear();

                TabItem item = new TabItem();
                if (!string.IsNullOrEmpty(name))
                {
                    item.Name = name;
                }
                item.Header = header;
                item.Content = rich;
                TabServerInfo.Items.Add(item);

                tabs.Add(key, rich);
            }

            RichTextBox box = tabs[key];
            if (isShowTop)
            {
                TabServerInfo.SelectedItem = box.Parent;
            }
            return box;
        }

        /// <summary>
        /// Json消息（网络线程）
        /// </summary>
        private void JsonMessageHandler(object sender, EargsChannelRecv e)
        {
            JObject jsonObj;
            try
            {
                jsonObj = JObject.Parse(e.Message);
            }
            catch (Exception exp)
            {
                Logger.LogError("PanelServerInfo.JsonMessageHandler", "Not a json message : " + exp.Message);
                return;
            }
            try
            {
                Dispatcher.Invoke(delDoMessageShow, jsonObj);
            }
            catch (Exception exp)
            {
                Logger.LogError("PanelServerInfo.JsonMessageHandler", "Catch an exception : " + exp.Message);
            }
        }

        /// <summary>
        /// 每个tab都交给管理类判断是否显示该消息（界面线程）
        /// </summary>
        private void DoMessageShow(JObject jsonObj)
        {
            if (manage == null)
            {
                return;
            }
            foreach (KeyValuePair<string, RichTextBox> tab in tabs)
            {
                if (!manage.DoMessageShow(tab.Key, tab.Value, jsonObj))
                {
                    continue;
                }
                BlockCollection blocks = tab.Value.Document.Blocks;
                while (blocks.Count > MAXLINES)
                {
                    blocks.Remove(blocks.FirstBlock);
                }
                tab.Value.ScrollToEnd();
            }
        }
    }
}
