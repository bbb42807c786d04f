using System;

namespace CalraNor.Services.NetClient.Eargs
{
    /// <summary>
    /// 连接已断开
    /// </summary>
    public class EargsChannelInActive : EventArgs
    {
    }
}
