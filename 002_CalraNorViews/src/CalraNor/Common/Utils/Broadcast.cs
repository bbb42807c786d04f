using System;
using System.Collections.Generic;

namespace CalraNor.Common.Utils
{
    /// <summary>
    /// 广播: 按键值分发消息, 可在任意线程推送, 监听者在推送线程上收到
    /// </summary>
    public class Broadcast
    {
        private static readonly object Locker = new object();

        private static readonly Dictionary<string, List<Delegate>> Listeners = new Dictionary<string, List<Delegate>>();

        /// <summary>
        /// 注册监听
        /// </summary>
        /// <param name="key">广播键值</param>
        /// <param name="listener">收到广播时执行</param>
        public static void AddListener<T>(string key, Action<T> listener)
        {
            lock (Locker)
            {
                if (!Listeners.TryGetValue(key, out List<Delegate> list))
                {
                    list = new List<Delegate>();
                    Listeners.Add(key, list);
                }
                list.Add(listener);
            }
        }

        /// <summary>
        /// 移除监听
        /// </summary>
        /// <param name="key">广播键值</param>
        /// <param name="listener">注册时的监听</param>
        public static void RemoveListener<T>(string key, Action<T> listener)
        {
            lock (Locker)
            {
                if (Listeners.TryGetValue(key, out List<Delegate> list) && list.Remove(listener) && list.Count == 0)
                {
                    Listeners.Remove(key);
                }
            }
        }

        /// <summary>
        /// 推送广播, 只有同一类型的监听者收到
        /// </summary>
        /// <param name="key">广播键值</param>
        /// <param name="value">广播内容</param>
        public static void PushBroadcast<T>(string key, T value)
        {
            Delegate[] listeners;
            lock (Locker)
            {
                if (!Listeners.TryGetValue(key, out List<Delegate> list))
                {
                    return;
                }
                listeners = list.ToArray();
            }

            foreach (Delegate listener in listeners)
            {
                if (listener is Action<T> action)
                {
                    action(value);
                }
            }
        }
    }
}
