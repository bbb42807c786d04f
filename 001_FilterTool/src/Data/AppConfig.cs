/*
 * Holds the user's theme and language settings, saved as AppConfig.json in the application's base
 * directory.
 */
using System;
using HandyControl.Themes;

namespace FilterTool.Data
{
    class AppConfig
    {
        public static readonly string SavePath = AppDomain.CurrentDomain.BaseDirectory + "AppConfig.json";

        public ApplicationTheme Theme { get; set; }

        public string Lang { get; set; } = "zh-cn";
    }
}
