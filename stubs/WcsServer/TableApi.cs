// Stands in for the WCS server's /table/ endpoints that CalraNor's DaoBase calls: query, page,
// count, insert, batch insert, update, delete and truncate on the table named by "tableName".
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace WcsServer
{
    /// <summary>
    /// 基础表操作接口
    /// </summary>
    internal static class TableApi
    {
        public static void Register(Routes routes, Database db)
        {
            routes.Add("/table/get_all_data", r =>
            {
                Filter filter = ReadFilter(r);
                filter.OrderDesc = Reply.Bool(r, "isOrderDesc");
                return Reply.Ok("查询成功", new JsonArray(Open(db, r).Find(filter).Select(p => (JsonNode)Answer(p.View)).ToArray()));
            });
            routes.Add("/table/get_data_by_page", r =>
            {
                Filter filter = ReadFilter(r);
                filter.OrderDesc = Reply.Bool(r, "isOrderDesc");
                List<JsonObject> views = Open(db, r).Find(filter).Select(p => Answer(p.View)).ToList();
                return Reply.Ok("查询成功", Page(views, Reply.Int(r, "pageSize", 0), Reply.Int(r, "currentPage", 1)));
            });
            routes.Add("/table/get_count_by_condition", r => Reply.Ok("查询成功", Open(db, r).Find(ReadFilter(r)).Count));
            routes.Add("/table/add_new_data_info", r => Reply.Ok("新增成功", Open(db, r).Insert(new[] { Values(r["maps"]) }, false)));
            routes.Add("/table/add_ignore_data_info", r =>
                Reply.Ok("新增成功", Open(db, r).Insert(new[] { Values(r["maps"]) }, Reply.Bool(r, "isIgnore"))));
            routes.Add("/table/batch_add_data", r =>
                Reply.Ok("新增成功", Open(db, r).Insert((r["list"]?.AsArray() ?? new JsonArray()).Select(Values).ToList(), false)));
            routes.Add("/table/update_data_by_id", r =>
            {
                Table table = Open(db, r);
                return Reply.Ok("更新成功", table.Update(table.Where("id", Reply.Need(r, "value")), Values(r["maps"])));
            });
            routes.Add("/table/update_data_by_condition", r =>
            {
                Table table = Open(db, r);
                string key = Reply.Need(r, "key");
                table.CheckColumn(key);
                return Reply.Ok("更新成功", table.Update(table.Where(key, Reply.Str(r, "value")), Values(r["maps"])));
            });
            routes.Add("/table/delete_data_info_by_id", r =>
            {
                Table table = Open(db, r);
                return Reply.Ok("删除成功", table.Delete(table.Where("id", Reply.Need(r, "value"))));
            });
            routes.Add("/table/delete_data_info_by_Condition", r =>
            {
                Table table = Open(db, r);
                return Reply.Ok("删除成功", table.Delete(table.Find(ReadFilter(r)).Select(p => p.Row)));
            });
            routes.Add("/table/truncation_data", r =>
            {
                Open(db, r).Truncate();
                return Reply.Ok("清空成功", true);
            });
        }

        /// <summary>
        /// 分页：pageSize 小于 1 时一页返回全部
        /// </summary>
        public static JsonObject Page(List<JsonObject> views, int pageSize, int currentPage)
        {
            currentPage = Math.Max(currentPage, 1);
            int pageCount = pageSize < 1 ? (views.Count > 0 ? 1 : 0) : (views.Count + pageSize - 1) / pageSize;
            IEnumerable<JsonObject> rows = pageSize < 1 ? views : views.Skip((currentPage - 1) * pageSize).Take(pageSize);
            return new JsonObject
            {
                ["currentPage"] = currentPage,
                ["rowCount"] = views.Count,
                ["pageCount"] = pageCount,
                ["pageSize"] = pageSize,
                ["pageData"] = new JsonArray(rows.Select(v => (JsonNode)v).ToArray())
            };
        }

        /// <summary>
        /// 回复的行不含 null 单元格：调用方把收到的每个键写入 DataTable，日期列不接受 null
        /// </summary>
        private static JsonObject Answer(JsonObject view)
        {
            foreach (string column in view.Where(c => c.Value == null).Select(c => c.Key).ToList())
            {
                view.Remove(column);
            }
            return view;
        }

        /// <summary>
        /// 请求的数据表；请求须带已登录用户的 userId
        /// </summary>
        private static Table Open(Database db, JsonObject request)
        {
            string userId = Reply.Str(request, "userId");
            if (userId == null || !db.Sessions.Contains(userId))
            {
                throw new WcsException("用户未登录");
            }
            if (!string.IsNullOrEmpty(Reply.Str(request, "group")) || !string.IsNullOrEmpty(Reply.Str(request, "having")))
            {
                throw new WcsException("不支持分组查询");
            }
            return db.Get(Reply.Str(request, "tableName"));
        }

        private static Filter ReadFilter(JsonObject request)
        {
            return new Filter
            {
                Maps = request["maps"] as JsonObject,
                Keywords = Reply.Str(request, "keywords"),
                Condition = Reply.Str(request, "condition"),
                IgnoreKeys = new HashSet<string>(Reply.List(request, "ignoreKeys"))
            };
        }

        /// <summary>
        /// ParamBean 映射转为列值；日期类型（type 2）的文本统一格式
        /// </summary>
        private static JsonObject Values(JsonNode maps)
        {
            JsonObject values = new JsonObject();
            foreach (KeyValuePair<string, JsonNode> one in maps?.AsObject() ?? new JsonObject())
            {
                JsonNode value = one.Value?["value"];
                if (value != null && (int)one.Value["type"] == 2)
                {
                    value = Database.NormalizeDate(Database.Text(value));
                }
                values[one.Key] = value?.DeepClone();
            }
            return values;
        }
    }
}
