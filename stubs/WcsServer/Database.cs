// Stands in for the WCS server's database: one in-memory table per table name the CalraNor DAO
// classes send, with the columns, unique keys, lookups (joined columns) and first rows that
// data.json gives.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;

namespace WcsServer
{
    /// <summary>
    /// 业务错误：以 successful=false 和 message 回复客户端
    /// </summary>
    internal sealed class WcsException : Exception
    {
        public WcsException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// 全部数据表、设置与登录会话
    /// </summary>
    internal sealed class Database
    {
        /// <summary>
        /// 数据文件中的设置（版本、消息状态值）
        /// </summary>
        public JsonObject Settings { get; private set; }

        /// <summary>
        /// 已登录用户的行 id
        /// </summary>
        public HashSet<string> Sessions { get; } = new HashSet<string>();

        private readonly Dictionary<string, Table> tables = new Dictionary<string, Table>();

        public static Database Load(string path)
        {
            JsonObject root = JsonNode.Parse(File.ReadAllText(path)).AsObject();
            Database db = new Database();
            db.Settings = root["settings"].AsObject();
            foreach (KeyValuePair<string, JsonNode> one in root["tables"].AsObject())
            {
                db.tables.Add(one.Key, new Table(db, one.Key, one.Value.AsObject()));
            }
            return db;
        }

        public Table Get(string name)
        {
            if (name == null || !tables.TryGetValue(name, out Table table))
            {
                throw new WcsException("数据表不存在：" + name);
            }
            return table;
        }

        public string Setting(string key)
        {
            return Text(Settings[key]);
        }

        /// <summary>
        /// 单元格的文本值：字符串原样，数字与布尔为 JSON 文本，null 为 null
        /// </summary>
        public static string Text(JsonNode node)
        {
            if (node == null)
            {
                return null;
            }
            if (node is JsonValue value && value.TryGetValue(out string s))
            {
                return s;
            }
            return node.ToJsonString();
        }

        public static string Now()
        {
            return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        }

        /// <summary>
        /// 日期文本统一为 yyyy-MM-dd HH:mm:ss，如同数据库的日期列
        /// </summary>
        public static string NormalizeDate(string text)
        {
            return TryDate(text) ?? throw new WcsException("日期格式错误：" + text);
        }

        /// <summary>
        /// 统一格式的日期文本，无法解析时为 null
        /// </summary>
        public static string TryDate(string text)
        {
            if (DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime time)
                || DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.None, out time))
            {
                return time.ToString("yyyy-MM-dd HH:mm:ss");
            }
            return null;
        }
    }

    /// <summary>
    /// 查询条件：ParamBean 映射、关键字、条件文本、忽略列、排序
    /// </summary>
    internal sealed class Filter
    {
        public JsonObject Maps;
        public string Keywords;
        public string Condition;
        public HashSet<string> IgnoreKeys = new HashSet<string>();
        public bool OrderDesc;
    }

    /// <summary>
    /// 一张内存表
    /// </summary>
    internal sealed class Table
    {
        private const string ID = "id";

        public string Name { get; }

        public List<JsonObject> Rows { get; } = new List<JsonObject>();

        private readonly Database db;
        private readonly List<string> columns;
        private readonly List<string[]> uniques;
        private readonly JsonArray lookups;
        private long nextId = 1;

        public Table(Database db, string name, JsonObject definition)
        {
            this.db = db;
            Name = name;
            columns = definition["columns"].AsArray().Select(c => (string)c).ToList();
            columns.Insert(0, ID);
            uniques = (definition["unique"]?.AsArray() ?? new JsonArray())
                .Select(u => u.AsArray().Select(c => (string)c).ToArray()).ToList();
            uniques.Add(new[] { ID });
            lookups = definition["lookups"]?.AsArray() ?? new JsonArray();
            Insert((definition["rows"]?.AsArray() ?? new JsonArray()).Select(r => r.AsObject()), false);
        }

        /// <summary>
        /// 查询视图的全部列：本表列加上查找列
        /// </summary>
        public IEnumerable<string> ViewColumns
        {
            get
            {
                return columns.Concat(lookups.SelectMany(l => l["columns"].AsArray().Select(c => (string)c)));
            }
        }

        /// <summary>
        /// 行的视图：行的副本，加上查找表中按外键找到的行的列
        /// </summary>
        public JsonObject View(JsonObject row)
        {
            JsonObject view = row.DeepClone().AsObject();
            foreach (JsonNode lookup in lookups)
            {
                Table target = db.Get((string)lookup["table"]);
                string key = Database.Text(row[(string)lookup["key"]]);
                JsonObject source = target.Rows.FirstOrDefault(r => Database.Text(r[ID]) == key);
                JsonObject sourceView = source == null ? null : target.View(source);
                foreach (JsonNode column in lookup["columns"].AsArray())
                {
                    string name = (string)column;
                    if (!view.ContainsKey(name))
                    {
                        view[name] = sourceView?[name]?.DeepClone();
                    }
                }
            }
            return view;
        }

        /// <summary>
        /// 按条件查找行，返回原始行和视图
        /// </summary>
        public List<(JsonObject Row, JsonObject View)> Find(Filter filter)
        {
            HashSet<string> known = new HashSet<string>(ViewColumns);
            List<(string Column, string Op, string Value)> conditions = Conditions.Parse(filter.Condition);
            foreach (string column in conditions.Select(c => c.Column).Concat(MapColumns(filter)))
            {
                if (!known.Contains(column))
                {
                    throw new WcsException("未知字段：" + column);
                }
            }
            List<(JsonObject Row, JsonObject View)> found = Rows
                .Select(r => (Row: r, View: View(r)))
                .Where(p => MatchMaps(p.View, filter) && Conditions.Match(p.View, conditions) && MatchKeywords(p.View, filter))
                .ToList();
            string order = filter.OrderDesc && columns.Contains("create_time") ? "create_time" : ID;
            IOrderedEnumerable<(JsonObject Row, JsonObject View)> sorted = filter.OrderDesc
                ? found.OrderByDescending(p => SortKey(p.Row, order), StringComparer.Ordinal)
                : found.OrderBy(p => SortKey(p.Row, order), StringComparer.Ordinal);
            return sorted.ThenBy(p => (long)p.Row[ID] * (filter.OrderDesc ? -1 : 1)).ToList();
        }

        /// <summary>
        /// 插入行（列名到值），违反唯一键时全部不插入；ignore 为 true 时跳过重复行
        /// </summary>
        public int Insert(IEnumerable<JsonObject> values, bool ignore)
        {
            List<JsonObject> added = new List<JsonObject>();
            long id = nextId;
            foreach (JsonObject one in values)
            {
                JsonObject row = new JsonObject();
                foreach (string column in columns)
                {
                    row[column] = null;
                }
                Assign(row, one);
                if (row[ID] == null)
                {
                    row[ID] = id;
                }
                if (columns.Contains("create_time") && row["create_time"] == null)
                {
                    row["create_time"] = Database.Now();
                }
                if (Duplicates(row, Rows.Concat(added)))
                {
                    if (ignore)
                    {
                        continue;
                    }
                    throw new WcsException("数据重复：" + Name);
                }
                id = Math.Max(id, (long)row[ID]) + 1;
                added.Add(row);
            }
            Rows.AddRange(added);
            nextId = id;
            return added.Count;
        }

        /// <summary>
        /// 用列名到值更新给定的行，返回更新行数
        /// </summary>
        public int Update(IEnumerable<JsonObject> rows, JsonObject values)
        {
            List<JsonObject> targets = rows.ToList();
            foreach (JsonObject row in targets)
            {
                JsonObject changed = row.DeepClone().AsObject();
                Assign(changed, values);
                if (Duplicates(changed, Rows.Where(r => r != row)))
                {
                    throw new WcsException("数据重复：" + Name);
                }
            }
            foreach (JsonObject row in targets)
            {
                Assign(row, values);
            }
            return targets.Count;
        }

        public int Delete(IEnumerable<JsonObject> rows)
        {
            HashSet<JsonObject> targets = new HashSet<JsonObject>(rows);
            return Rows.RemoveAll(targets.Contains);
        }

        public void Truncate()
        {
            Rows.Clear();
            nextId = 1;
        }

        /// <summary>
        /// 某列文本等于 value 的行
        /// </summary>
        public List<JsonObject> Where(string column, string value)
        {
            return Rows.Where(r => Database.Text(r[column]) == value).ToList();
        }

        public void CheckColumn(string column)
        {
            if (!columns.Contains(column))
            {
                throw new WcsException("未知字段：" + column);
            }
        }

        private void Assign(JsonObject row, JsonObject values)
        {
            foreach (KeyValuePair<string, JsonNode> one in values)
            {
                CheckColumn(one.Key);
                row[one.Key] = one.Value?.DeepClone();
            }
            if (row[ID] != null)
            {
                row[ID] = long.Parse(Database.Text(row[ID]));
            }
        }

        private bool Duplicates(JsonObject row, IEnumerable<JsonObject> others)
        {
            return uniques.Any(key => key.All(c => row[c] != null)
                && others.Any(o => key.All(c => Database.Text(o[c]) == Database.Text(row[c]))));
        }

        private static string SortKey(JsonObject row, string column)
        {
            return column == ID ? Database.Text(row[ID]).PadLeft(20, '0') : Database.Text(row[column]) ?? "";
        }

        private static IEnumerable<string> MapColumns(Filter filter)
        {
            return filter.Maps == null ? Enumerable.Empty<string>() : filter.Maps.Select(m => m.Key).Where(k => !filter.IgnoreKeys.Contains(k));
        }

        /// <summary>
        /// ParamBean 映射：type 0 等于，1/3 属于列表，2 日期（DateBean 区间或日期相等）；值为 null 不作条件
        /// </summary>
        private static bool MatchMaps(JsonObject view, Filter filter)
        {
            foreach (string column in MapColumns(filter))
            {
                JsonObject bean = filter.Maps[column].AsObject();
                string prefix = Database.Text(bean["prefix"]);
                if (!string.IsNullOrEmpty(prefix) && prefix != "master")
                {
                    throw new WcsException("不支持的表前缀：" + prefix);
                }
                JsonNode value = bean["value"];
                if (value == null)
                {
                    continue;
                }
                string cell = Database.Text(view[column]);
                int type = (int)bean["type"];
                if (type == 1 || type == 3)
                {
                    if (!value.AsArray().Any(v => Database.Text(v) == cell))
                    {
                        return false;
                    }
                }
                else if (type == 2)
                {
                    if (!MatchDate(cell, value))
                    {
                        return false;
                    }
                }
                else if (Database.Text(value) != cell)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 单元格为空或不是日期时不匹配
        /// </summary>
        private static bool MatchDate(string cell, JsonNode value)
        {
            string date = Database.TryDate(cell);
            if (date == null)
            {
                return false;
            }
            if (value is JsonObject range)
            {
                string begin = Database.Text(range["beginDate"]);
                string end = Database.Text(range["endDate"]);
                return (string.IsNullOrEmpty(begin) || string.CompareOrdinal(date, Database.NormalizeDate(begin)) >= 0)
                    && (string.IsNullOrEmpty(end) || string.CompareOrdinal(date, Database.NormalizeDate(end)) <= 0);
            }
            return date == Database.NormalizeDate(Database.Text(value));
        }

        /// <summary>
        /// 关键字：任一未忽略列的文本包含关键字（不区分大小写）
        /// </summary>
        private static bool MatchKeywords(JsonObject view, Filter filter)
        {
            if (string.IsNullOrEmpty(filter.Keywords))
            {
                return true;
            }
            return view.Any(c => !filter.IgnoreKeys.Contains(c.Key)
                && (Database.Text(c.Value) ?? "").Contains(filter.Keywords, StringComparison.OrdinalIgnoreCase));
        }
    }
}
