namespace SimbaClient.Core.Models
{
    /// <summary>
    /// 页签模型
    /// </summary>
    public interface ITabItemModel
    {
    }
}
