using Prism.Events;

namespace SimbaClient.Core.Events
{
    /// <summary>
    /// 全局事件
    /// </summary>
    public class GlobalEvent : PubSubEvent<object>
    {
    }
}
