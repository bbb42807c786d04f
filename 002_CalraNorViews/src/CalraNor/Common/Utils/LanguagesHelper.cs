/*
 * Looks up a WPF application resource by key and returns defaultValue when the lookup throws, the
 * resource is not a string, or Util.IsNull accepts the found value.
 */
using System;
using System.Windows;

namespace CalraNor.Common.Utils
{
    public class LanguagesHelper
    {
        public static string GetString(string key,string defaultValue)
        {
            try
            {
                string value = (string)Application.Current.FindResource(key);
                if (!Util.IsNull(value))
                {
                    return value;
                }
                return defaultValue;
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }
    }
}
