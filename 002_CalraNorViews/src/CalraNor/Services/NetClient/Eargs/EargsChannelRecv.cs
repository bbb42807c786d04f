using System;

namespace CalraNor.Services.NetClient.Eargs
{
    /// <summary>
    /// 收到一条报文（UTF-8 JSON文本）
    /// </summary>
    public class EargsChannelRecv : EventArgs
    {
        /// <summary>
        /// 报文内容
        /// </summary>
        public string Message { get; }

        public EargsChannelRecv(string message)
        {
            Message = message;
        }
    }
}
