using System;

namespace CalraNor.Services.NetClient.Eargs
{
    /// <summary>
    /// 连接已建立
    /// </summary>
    public class EargsChannelActive : EventArgs
    {
    }
}
