using System;

namespace CalraNor.Views.Common.Types
{
    /// <summary>
    /// 参数类型 0：String 1：Array 2:date 3:list
    /// </summary>
    public enum ParamTypes
    {
        /// <summary>
        /// Explicit values keep each type's number stable if entries are reordered.
        /// </summary>
        TYPE_STRING = 0, TYPE_ARRAY = 1, TYPE_DATE = 2, TYPE_LIST = 3
    }
}
