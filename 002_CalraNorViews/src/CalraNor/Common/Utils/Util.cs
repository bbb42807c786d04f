using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Text.RegularExpressions;

namespace CalraNor.Common.Utils
{
    /// <summary>
    /// 常用判断与转换
    /// </summary>
    public class Util
    {
        private static readonly Regex NumberRegex = new Regex(@"^[+-]?\d+(\.\d+)?$");

        // yyyy-MM-dd 或 yyyy/MM/dd，可带 HH:mm 或 HH:mm:ss
        private static readonly Regex DateRegex = new Regex(@"^\d{4}[-/]\d{1,2}[-/]\d{1,2}( \d{1,2}:\d{1,2}(:\d{1,2})?)?$");

        private static readonly string[] WeekNames = { "星期日", "星期一", "星期二", "星期三", "星期四", "星期五", "星期六" };

        /// <summary>
        /// 是否为空（null、空串或只有空白）
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool IsNull(string value)
        {
            return string.IsNullOrWhiteSpace(value);
        }

        /// <summary>
        /// 是否不为空
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool NotNull(string value)
        {
            return !IsNull(value);
        }

        /// <summary>
        /// 是否为数字（整数或小数，可带符号）
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool IsNumber(string value)
        {
            return value != null && NumberRegex.IsMatch(value);
        }

        /// <summary>
        /// 是否为简单日期格式（yyyy-MM-dd [HH:mm[:ss]]）且是有效日期
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool IsDateSimple(string value)
        {
            return value != null && DateRegex.IsMatch(value.Trim()) && DateTime.TryParse(value, out _);
        }

        /// <summary>
        /// 左侧补零到指定长度，例如 ("1", 3) 得到 "001"
        /// </summary>
        /// <param name="value"></param>
        /// <param name="width"></param>
        /// <returns></returns>
        public static string formatZero(string value, int width)
        {
            return value.PadLeft(width, '0');
        }

        /// <summary>
        /// 取出密码框中的明文
        /// </summary>
        /// <param name="password"></param>
        /// <returns></returns>
        public static string GetPasswordString(SecureString password)
        {
            IntPtr ptr = Marshal.SecureStringToBSTR(password);
            try
            {
                return Marshal.PtrToStringBSTR(ptr);
            }
            finally
            {
                Marshal.ZeroFreeBSTR(ptr);
            }
        }

        /// <summary>
        /// 日期对应的星期，例如 星期一
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        public static string DateToWeek(DateTime date)
        {
            return WeekNames[(int)date.DayOfWeek];
        }

        /// <summary>
        /// 加解密模式：密码
        /// </summary>
        private const int MODE_PASSWORD = 1;

        /// <summary>
        /// 加密，mode 选择密钥：MODE_PASSWORD(1) 为密码
        /// </summary>
        /// <param name="value"></param>
        /// <param name="mode"></param>
        /// <returns></returns>
        public static string Encrypt(string value, int mode)
        {
            return Encryption.EncryptString(value, GetKey(mode));
        }

        /// <summary>
        /// 解密，mode 与加密时相同
        /// </summary>
        /// <param name="value"></param>
        /// <param name="mode"></param>
        /// <returns></returns>
        public static string Decrypt(string value, int mode)
        {
            return Encryption.DecryptString(value, GetKey(mode));
        }

        private static string GetKey(int mode)
        {
            if (mode != MODE_PASSWORD)
            {
                throw new ArgumentOutOfRangeException(nameof(mode));
            }
            return RenbeviaParams.PASSWORD_KEY;
        }
    }
}
