/*
 * Pairs a name with a typed payload; the filter panel sends a filter name and its matching line
 * together.
 */
namespace FilterTool.Views.Common
{
    /// <summary>
    /// 作为消息组
    /// </summary>
    public class BroadcastEntity<T>
    {
        public BroadcastEntity (string name, T param)
        {
            MethodName = name;
            MethodParams = param;
        }
        public string MethodName { get; set; }
        public T MethodParams { get; set; }

    }
}
