/*
 * Holds one dropdown entry: a key, the text shown for it, and a Selected flag. The constructor
 * does not set Selected, so it starts false.
 */
using System;

namespace CalraNor.Views.Common.Beans
{
    public class ComboxItemBean
    {      
        /// <summary>
        /// 唯一键值
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// 显示值
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// 是否选择
        /// </summary>
        public Boolean Selected { get; set; }
        public ComboxItemBean(string key, string value)
        {
            this.Key = key;
            this.Value = value;
        }

    }
}
