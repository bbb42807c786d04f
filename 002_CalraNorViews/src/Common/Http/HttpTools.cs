/*
 * Converts loosely typed response values into a list of maps, a PageBean, an int, a bool or a
 * string. The two JSON conversions return null for a null argument. The three scalar conversions
 * call ToString on the argument, so a null argument throws.
 */
using CalraNor.Common.Utils;
using CalraNor.Views.Common.Beans;
using System;
using System.Collections.Generic;

namespace CalraNor.Views.Common.Http
{
    public class HttpTools
    {
        /// <summary>
        /// 基础返回map或列表对象
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public static List<Dictionary<string, object>> GetListMap(object param)
        {
            if (param == null)
                return null;
            return JsonUtil.CovertDataByObejct<List<Dictionary<string, Object>>>(param);
        }

        /// <summary>
        /// 基础返回map或列表对象
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public static PageBean GetPageBean(object param)
        {
            if (param == null)
                return null;
            return JsonUtil.CovertDataByObejct<PageBean>(param);
        }

        /// <summary>
        /// int值类型转换
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public static int GetInt(object param)
        {
            // A boxed 12 and the string "12" both give 12. Empty or non-numeric text throws
            // FormatException.
            return int.Parse(param.ToString());
        }

        /// <summary>
        /// bool值类型转换
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public static bool GetBool(object param)
        {
            // bool.Parse ignores case, so "True" from a boxed bool and "false" from JSON text both
            // parse.
            return bool.Parse(param.ToString());
        }

        public static string GetString(object param)
        {
            return param.ToString();
        }
    }
}
