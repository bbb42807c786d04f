using System;

namespace CalraNor.Common.Utils
{
    /// <summary>
    /// 时间处理
    /// </summary>
    public class TimeUtil
    {
        /// <summary>
        /// 补足两位，例如 "5" 得到 "05"
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string doGetTimeForTwo(string value)
        {
            return Util.formatZero(value, 2);
        }

        /// <summary>
        /// 由日期（DateTime.ToString() 的文本，只取日期部分）和时、分、秒生成查询用时间：yyyy-MM-dd HH:mm:ss
        /// </summary>
        /// <param name="date"></param>
        /// <param name="hour"></param>
        /// <param name="minute"></param>
        /// <param name="second"></param>
        /// <returns></returns>
        public static string createQueryTimeStamp(string date, string hour, string minute, string second)
        {
            DateTime time = DateTime.Parse(date).Date
                .AddHours(int.Parse(hour))
                .AddMinutes(int.Parse(minute))
                .AddSeconds(int.Parse(second));
            return time.ToString("yyyy-MM-dd HH:mm:ss");
        }
    }
}
