using System.Windows;

namespace CalraNor.Views.Panels.ControlTool
{
    /// <summary>
    /// 服务信息筛选控件接口
    /// </summary>
    public interface IServerInfo
    {
        /// <summary>
        /// 在界面线程上更新或读取控件
        /// </summary>
        /// <param name="ui">控件</param>
        /// <param name="key">任务关键字</param>
        /// <param name="value">参数</param>
        void UpdateOtherTask(UIElement ui, string key, string value);

        /// <summary>
        /// 获取筛选的小车编号条件
        /// </summary>
        /// <returns></returns>
        string GetCarIdByCondition();

        /// <summary>
        /// 获取筛选的小车状态条件
        /// </summary>
        /// <returns></returns>
        string GetCarTypeByCondition();

        /// <summary>
        /// 判断小车是否符合筛选条件
        /// </summary>
        /// <param name="currentCarId">小车编号</param>
        /// <param name="currentCarStatus">小车状态</param>
        /// <returns></returns>
        bool GetFilter(string currentCarId, string currentCarStatus);
    }
}
