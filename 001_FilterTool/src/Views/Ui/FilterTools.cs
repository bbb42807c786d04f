using CalraNor.Views.Common.Beans;
using System.Collections.Generic;

namespace FilterTool.Views.Ui
{
    /// <summary>
    /// 过滤规则类型
    /// </summary>
    public static class FilterTools
    {
        /// <summary>
        /// 包含条件
        /// </summary>
        public const string RuleContains = "@=:";

        /// <summary>
        /// 不包含条件
        /// </summary>
        public const string RuleNotContains = "@!:";

        /// <summary>
        /// 匹配正则表达式
        /// </summary>
        public const string RuleRegex = "@r:";

        /// <summary>
        /// 规则类型列表, Key 为规则标记, Value 为显示名称
        /// </summary>
        public static List<ComboxItemBean> GetTypes ()
        {
            return new List<ComboxItemBean>
            {
                new ComboxItemBean(RuleContains, "包含"),
                new ComboxItemBean(RuleNotContains, "不包含"),
                new ComboxItemBean(RuleRegex, "正则"),
            };
        }
    }
}
