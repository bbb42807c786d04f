using System;

namespace CalraNor.Common.Eargs
{
    /// <summary>
    /// 定时器节拍事件参数
    /// </summary>
    public class EargsTimeTick : EventArgs
    {
    }
}
