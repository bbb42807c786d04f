using System;
using System.Windows.Controls;
using System.Windows.Documents;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CalraNor.Views.Common;

namespace CalraNorHost
{
    /// <summary>
    /// 宿主服务信息：一个tab显示收到的全部Json消息
    /// </summary>
    public class HostServerInfoManage : BaseServerInfoManage
    {
        public override void InitTabItem()
        {
            CreateItem("All", "TabAll", "全部消息");
        }

        public override bool DoMessageShow(string itemName, RichTextBox rich, JObject jsonObj)
        {
            string text = DateTime.Now.ToString("HH:mm:ss") + "  " + jsonObj.ToString(Formatting.None);
            rich.Document.Blocks.Add(new Paragraph(new Run(text)));
            return true;
        }
    }
}
