/*
 * Wraps a value to be passed as a table query or insert parameter, together with its data type and
 * an optional prefix.
 */
using CalraNor.Views.Common.Types;

namespace CalraNor.Views.Common.Beans
{
    public class ParamBean
    {
        public const string DEPUTY = "deputy";

        public const string MASTER = "master";

        // 参数值
        public object value;

        // 参数数据类型
        public ParamTypes type;

        // 值前缀
        public string prefix;

        /// <summary>
        /// With no type argument the value is treated as a string. The prefix stays null in both
        /// shorter constructors.
        /// </summary>
        public ParamBean(object value)
        {
            this.value = value;
            this.type = ParamTypes.TYPE_STRING;
        }
        public ParamBean(object value, ParamTypes type)
        {
            this.value = value;
            this.type = type;
        }

        public ParamBean(object value, ParamTypes type,string prefix)
        {
            this.value = value;
            this.type = type;
            this.prefix = prefix;
        }      
    }
}
