namespace FilterTool.Views.Ui
{
    /// <summary>
    /// 过滤条件
    /// </summary>
    public class FilterBuilderArgs
    {
        /// <summary>
        /// 规则名称
        /// </summary>
        public string RuleName { get; set; }

        /// <summary>
        /// 条件内容
        /// </summary>
        public string Condition { get; set; }

        /// <summary>
        /// 字段序号: 空或0为整行, n为以空白分隔的第n个字段
        /// </summary>
        public string Index { get; set; }

        /// <summary>
        /// 规则类型, 见 FilterTools
        /// </summary>
        public string Rule { get; set; }
    }
}
