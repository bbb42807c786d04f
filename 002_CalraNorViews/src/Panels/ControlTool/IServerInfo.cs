namespace CalraNor.Views.Panels.ControlTool
{
    /// <summary>
    /// 服务信息筛选控件接口
    /// </summary>
    public interface IServerInfo
    {
    }
}
