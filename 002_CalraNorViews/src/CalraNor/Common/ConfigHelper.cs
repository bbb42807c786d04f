/*
 * Static helpers over the executable's appSettings. Reads go through
 * ConfigurationManager.AppSettings. A write opens the exe configuration, adds or updates the key,
 * saves it, and refreshes the section so later reads see the new value.
 */
using System.Configuration;

namespace CalraNor.Common
{
    /// <summary>
    /// 读写程序配置文件（App.config）中的 appSettings
    /// </summary>
    public class ConfigHelper
    {
        /// <summary>
        /// 读取字符串配置，不存在时返回 null
        /// </summary>
        /// <param name="key">配置键</param>
        /// <returns></returns>
        public static string GetConfigString(string key)
        {
            return ConfigurationManager.AppSettings[key];
        }

        /// <summary>
        /// 读取整数配置，不存在或不是整数时抛出异常
        /// </summary>
        /// <param name="key">配置键</param>
        /// <returns></returns>
        public static int GetConfigInt(string key)
        {
            // A missing key passes null to int.Parse, which throws ArgumentNullException. Text
            // such as "12" gives 12; "12.5" throws FormatException.
            return int.Parse(GetConfigString(key));
        }

        /// <summary>
        /// 读取布尔配置（true/false），不存在或无法解析时抛出异常
        /// </summary>
        /// <param name="key">配置键</param>
        /// <returns></returns>
        public static bool GetConfigBool(string key)
        {
            // bool.Parse accepts "true" or "false" in any case with surrounding whitespace; "1"
            // throws FormatException.
            return bool.Parse(GetConfigString(key));
        }

        /// <summary>
        /// 写入配置：键存在则修改，不存在则新增，保存后刷新 appSettings
        /// </summary>
        /// <param name="key">配置键</param>
        /// <param name="value">配置值</param>
        public static void SetConfigString(string key, string value)
        {
            Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            KeyValueConfigurationCollection settings = config.AppSettings.Settings;
            // The indexer returns null for an absent key, which chooses between adding and
            // updating.
            if (settings[key] == null)
            {
                settings.Add(key, value);
            }
            else
            {
                settings[key].Value = value;
            }
            // Modified saves only changed settings. Without the refresh on the next line, the
            // cached AppSettings would keep returning the old value.
            config.Save(ConfigurationSaveMode.Modified);
            ConfigurationManager.RefreshSection("appSettings");
        }
    }
}
