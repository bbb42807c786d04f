using System;

namespace CalraNor.Common.Log.Eargs
{
    /// <summary>
    /// 日志消息事件参数：Key 为日志级别（Error、Warn、Debug），Message 为日志内容
    /// </summary>
    public class EargsLogMessage : EventArgs
    {
        /// <summary>
        /// 日志级别
        /// </summary>
        public string Key { get; }

        /// <summary>
        /// 日志内容
        /// </summary>
        public string Message { get; }

        public EargsLogMessage(string key, string message)
        {
            this.Key = key;
            this.Message = message;
        }
    }
}
