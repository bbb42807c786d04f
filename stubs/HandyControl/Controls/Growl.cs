// Stand-in for HandyControl's HandyControl.Controls.Growl (HandyControl is not served by the package
// registry). Loads no WPF type, so it can be called from any thread and from tests; GrowlPanel
// shows the messages.
using System;

namespace HandyControl.Controls
{
    /// <summary>
    /// 消息通知
    /// </summary>
    public static class Growl
    {
        /// <summary>
        /// Message and whether it is an error.
        /// </summary>
        internal static event Action<string, bool> Received;

        public static void Success(string message)
        {
            Received?.Invoke(message, false);
        }

        public static void Error(string message)
        {
            Received?.Invoke(message, true);
        }
    }
}
