namespace SimbaClient.Core.Constant
{
    /// <summary>
    /// 区域名称
    /// </summary>
    public static class RegionNames
    {
        /// <summary>
        /// 主界面的规则页签区域
        /// </summary>
        public const string MainTabRegion = "MainTabRegion";
    }
}
