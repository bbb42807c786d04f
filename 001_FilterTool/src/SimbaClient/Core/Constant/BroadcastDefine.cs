namespace SimbaClient.Core.Constant
{
    /// <summary>
    /// 广播键值
    /// </summary>
    public static class BroadcastDefine
    {
        /// <summary>
        /// 过滤结果: 每条匹配的行, 名称为规则键值
        /// </summary>
        public const string ServerInfoBroadcast = "ServerInfoBroadcast";
    }
}
