namespace SimbaClient.Core.Models
{
    /// <summary>
    /// 页签模型
    /// </summary>
    public interface ITabItemModel
    {
        /// <summary>
        /// 页签标题
        /// </summary>
        string Title { get; set; }

        /// <summary>
        /// 是否启动时打开
        /// </summary>
        bool IsStartupTab { get; }

        /// <summary>
        /// 页签排序
        /// </summary>
        int TabItemIndex { get; }
    }
}
