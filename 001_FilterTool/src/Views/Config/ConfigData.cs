/*
 * Keeps the saved filter conditions in a static list that is backed by a JSON file next to the
 * executable. Load replaces the list with the file's contents, or empties it. AddConfig inserts a
 * condition, or replaces one in place, using the same key as FilterBuilder.GetKey, so saved and
 * live rules line up. Nothing is written automatically: Save must be called after changes to
 * persist the whole list.
 */
using FilterTool.Views.Ui;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;

namespace FilterTool.Views.Config
{
    /// <summary>
    /// 保存的过滤条件
    /// </summary>
    public class ConfigData
    {
        /// <summary>
        /// Stored next to the executable, like AppConfig.
        /// </summary>
        public static readonly string SavePath = AppDomain.CurrentDomain.BaseDirectory + "FilterConfig.json";

        /// <summary>
        /// 条件列表, 按添加顺序
        /// </summary>
        public static List<FilterBuilderArgs> Configs { get; } = new List<FilterBuilderArgs>();

        /// <summary>
        /// 读取保存的条件; 文件不存在或无法读取时为空
        /// </summary>
        public static void Load ()
        {
            List<FilterBuilderArgs> configs = Read();
            // The list is cleared even when Read returns null, so a missing or damaged file leaves
            // it empty rather than keeping earlier entries.
            Configs.Clear();
            if (configs != null)
            {
                Configs.AddRange(configs);
            }
        }

        /// <summary>
        /// 添加条件, 替换同一键值 ("RuleName:Index") 的条件
        /// </summary>
        public static void AddConfig (FilterBuilderArgs args)
        {
            string key = FilterBuilder.GetKey(args);
            // Keys normalise an empty index, so RuleName "err" with Index "" and with Index "0"
            // both give "err:0". The second call then overwrites the first at the same position.
            int index = Configs.FindIndex(config => FilterBuilder.GetKey(config) == key);
            if (index >= 0)
            {
                Configs[index] = args;
            }
            else
            {
                Configs.Add(args);
            }
        }

        public static void Save ()
        {
            // Writes the whole list and overwrites the file; exceptions from the write are not
            // caught here and reach the caller.
            File.WriteAllText(SavePath, JsonConvert.SerializeObject(Configs));
        }

        private static List<FilterBuilderArgs> Read ()
        {
            if (!File.Exists(SavePath))
            {
                return null;
            }

            try
            {
                return JsonConvert.DeserializeObject<List<FilterBuilderArgs>>(File.ReadAllText(SavePath));
            }
            catch (Exception)
            {
                // A damaged file starts the tool without saved rules.
                return null;
            }
        }
    }
}
