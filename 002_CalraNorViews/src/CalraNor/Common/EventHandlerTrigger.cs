using System;

namespace CalraNor.Common
{
    /// <summary>
    /// 触发事件
    /// </summary>
    public class EventHandlerTrigger
    {
        /// <summary>
        /// 有订阅者时触发事件
        /// </summary>
        /// <param name="handler">事件</param>
        /// <param name="sender">事件源</param>
        /// <param name="e">事件参数</param>
        public static void TriggerEvent<T>(EventHandler<T> handler, object sender, T e)
        {
            handler?.Invoke(sender, e);
        }
    }
}
