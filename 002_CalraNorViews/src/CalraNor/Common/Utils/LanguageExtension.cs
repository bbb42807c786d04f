using System;
using System.Windows.Markup;

namespace CalraNor.Common.Utils
{
    /// <summary>
    /// XAML 多语言文本：{utils:Language Key=..., Default=...}
    /// </summary>
    [MarkupExtensionReturnType(typeof(string))]
    public class LanguageExtension : MarkupExtension
    {
        /// <summary>
        /// 语言资源键
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// 资源不存在时的默认文本
        /// </summary>
        public string Default { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return LanguagesHelper.GetString(Key, Default);
        }
    }
}
