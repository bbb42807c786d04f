/*
 * Loads and saves one shared AppConfig as JSON at AppConfig.SavePath. Init must run before Config
 * is read, because Config stays null until then.
 */
using Newtonsoft.Json;
using System.IO;

namespace FilterTool.Data
{
    class GlobalData
    {
        public static void Init ()
        {
            if (File.Exists(AppConfig.SavePath))
            {
                // An unreadable or corrupt file is not fatal: the catch replaces it with default
                // settings.
                try
                {
                    var json = File.ReadAllText(AppConfig.SavePath);
                    var appConfig = string.IsNullOrEmpty(json) ? new AppConfig() : JsonConvert.DeserializeObject<AppConfig>(json);

                    // DeserializeObject gives null for the JSON text null, and this line turns
                    // that into defaults too.
                    appConfig ??= new AppConfig();

                    Config = appConfig;
                }
                catch
                {
                    Config = new AppConfig();
                }
            }
            else
            {
                Config = new AppConfig();
            }
        }

        public static void Save ()
        {
            var json = JsonConvert.SerializeObject(Config);
            File.WriteAllText(AppConfig.SavePath, json);
        }

        public static AppConfig Config { get; set; }
    }
}
