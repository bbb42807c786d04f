using System;
using System.Text;

namespace CalraNor.Common.Utils
{
    /// <summary>
    /// 字符串处理
    /// </summary>
    public class StringUtil
    {
        private const string CHECK_CODE_CHARS = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";

        private static readonly Random random = new Random();

        /// <summary>
        /// 值为空时返回默认值
        /// </summary>
        /// <param name="value"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static string DoNullData(string value, string defaultValue)
        {
            return Util.IsNull(value) ? defaultValue : value;
        }

        /// <summary>
        /// 时间文本统一为 yyyy-MM-dd HH:mm:ss，不是时间的文本原样返回
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string FormatTime(string value)
        {
            DateTime time;
            if (DateTime.TryParse(value, out time))
            {
                return time.ToString("yyyy-MM-dd HH:mm:ss");
            }
            return value;
        }

        /// <summary>
        /// 生成指定长度的随机字母数字串
        /// </summary>
        /// <param name="length"></param>
        /// <returns></returns>
        public static string GenerateCheckCode(int length)
        {
            StringBuilder code = new StringBuilder(length);
            lock (random)
            {
                for (int i = 0; i < length; i++)
                {
                    code.Append(CHECK_CODE_CHARS[random.Next(CHECK_CODE_CHARS.Length)]);
                }
            }
            return code.ToString();
        }
    }
}
