// Stands in for the WCS server's /role_sys/ endpoints that CalraNor's TableRoles calls: a role's
// menu, action and message-type permissions as TreeDialog trees ("text", "checked", "children"),
// and their replacement from the ids the dialog sends back.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace WcsServer
{
    /// <summary>
    /// 角色权限接口
    /// </summary>
    internal static class RoleSysApi
    {
        public static void Register(Routes routes, Database db)
        {
            routes.Add("/role_sys/sys_menu_role_info", r =>
            {
                HashSet<string> granted = Granted(db, "RoleMenu", RoleId(db, r, "roleId"), "menu_id");
                JsonObject reply = Reply.Ok("查询成功");
                reply["menuList"] = Tree.Build(db.Get("Menu").Rows, "menu_id", "parent_menu_id",
                    m => Node(m, Database.Text(m["menu_name"]), granted.Contains(Database.Text(m["menu_id"]))));
                return reply;
            });
            routes.Add("/role_sys/sys_action_role_info", r =>
            {
                HashSet<string> granted = Granted(db, "RoleAction", RoleId(db, r, "roleId"), "action_code");
                JsonArray modules = new JsonArray();
                foreach (IGrouping<string, JsonObject> module in db.Get("Action").Rows.GroupBy(a => Database.Text(a["system_module"])))
                {
                    JsonObject root = new JsonObject { ["id"] = module.Key, ["text"] = module.Key };
                    root["children"] = new JsonArray(module.Select(a => (JsonNode)Node(a, Database.Text(a["action_name"]),
                        granted.Contains(Database.Text(a["action_code"])), Database.Text(a["action_code"]))).ToArray());
                    modules.Add(root);
                }
                JsonObject reply = Reply.Ok("查询成功");
                reply["actionList"] = modules;
                return reply;
            });
            routes.Add("/role_sys/sys_message_role_info", r =>
            {
                HashSet<string> granted = Granted(db, "RoleMessageType", RoleId(db, r, "roleId"), "type_id");
                JsonObject reply = Reply.Ok("查询成功");
                reply["messageList"] = Tree.Build(db.Get("MessageType").Rows, "id", "parent_id",
                    t => Node(t, Database.Text(t["type_name"]), granted.Contains(Database.Text(t["id"]))));
                return reply;
            });
            routes.Add("/role_sys/set_role_menu", r => Replace(db, r, "RoleMenu", "menu_id", "menuNameArray", "Menu", "menu_id"));
            routes.Add("/role_sys/set_role_action", r => Replace(db, r, "RoleAction", "action_code", "actionCodeArray", "Action", "action_code"));
            routes.Add("/role_sys/set_role_message", r => Replace(db, r, "RoleMessageType", "type_id", "messageIdArray", "MessageType", "id"));
        }

        /// <summary>
        /// 请求中的角色 id，角色须存在
        /// </summary>
        private static string RoleId(Database db, JsonObject request, string key)
        {
            string roleId = Reply.Need(request, key);
            if (db.Get("Role").Where("id", roleId).Count == 0)
            {
                throw new WcsException("角色不存在：" + roleId);
            }
            return roleId;
        }

        private static HashSet<string> Granted(Database db, string table, string roleId, string column)
        {
            return new HashSet<string>(db.Get(table).Where("role_id", roleId).Select(l => Database.Text(l[column])));
        }

        private static JsonObject Node(JsonObject row, string text, bool isChecked, string id = null)
        {
            JsonObject node = row.DeepClone().AsObject();
            if (id != null)
            {
                node["id"] = id;
            }
            node["text"] = text;
            node["checked"] = isChecked;
            return node;
        }

        /// <summary>
        /// 以勾选的 id 替换角色的关联行；不存在于目标表的 id（如分组根节点）被忽略
        /// </summary>
        private static JsonObject Replace(Database db, JsonObject request, string table, string column, string arrayKey, string target, string targetColumn)
        {
            string roleId = RoleId(db, request, "currentRoleId");
            string creator = Reply.Str(request, "userId");
            HashSet<string> known = new HashSet<string>(db.Get(target).Rows.Select(t => Database.Text(t[targetColumn])));
            Table links = db.Get(table);
            links.Delete(links.Where("role_id", roleId));
            int count = links.Insert(Reply.List(request, arrayKey).Where(known.Contains).Distinct().Select(id => new JsonObject
            {
                ["role_id"] = roleId,
                [column] = id,
                ["creator"] = creator
            }).ToList(), false);
            return Reply.Ok("设置成功", count);
        }
    }

    /// <summary>
    /// 由 id 列与父 id 列组成的树；父 id 不在集合中的行为根
    /// </summary>
    internal static class Tree
    {
        /// <summary>
        /// 先序排列：父节点在子节点之前，同级按 show_order、id 排序
        /// </summary>
        public static List<JsonObject> Ordered(IEnumerable<JsonObject> rows, string idColumn, string parentColumn)
        {
            List<JsonObject> all = rows.ToList();
            List<JsonObject> ordered = new List<JsonObject>();
            Flatten(all, Roots(all, idColumn, parentColumn), idColumn, parentColumn, ordered);
            return ordered;
        }

        /// <summary>
        /// 嵌套树：每个节点的子节点放在 "children"
        /// </summary>
        public static JsonArray Build(IEnumerable<JsonObject> rows, string idColumn, string parentColumn, Func<JsonObject, JsonObject> node)
        {
            List<JsonObject> all = rows.ToList();
            return Nest(all, Roots(all, idColumn, parentColumn), idColumn, parentColumn, node);
        }

        private static void Flatten(List<JsonObject> all, List<JsonObject> level, string idColumn, string parentColumn, List<JsonObject> ordered)
        {
            foreach (JsonObject row in Sort(level))
            {
                ordered.Add(row);
                Flatten(all, ChildrenOf(all, row, idColumn, parentColumn), idColumn, parentColumn, ordered);
            }
        }

        private static JsonArray Nest(List<JsonObject> all, List<JsonObject> level, string idColumn, string parentColumn, Func<JsonObject, JsonObject> node)
        {
            JsonArray array = new JsonArray();
            foreach (JsonObject row in Sort(level))
            {
                JsonObject one = node(row);
                List<JsonObject> children = ChildrenOf(all, row, idColumn, parentColumn);
                if (children.Count > 0)
                {
                    one["children"] = Nest(all, children, idColumn, parentColumn, node);
                }
                array.Add(one);
            }
            return array;
        }

        private static List<JsonObject> Roots(List<JsonObject> all, string idColumn, string parentColumn)
        {
            HashSet<string> ids = new HashSet<string>(all.Select(r => Database.Text(r[idColumn])));
            return all.Where(r => !ids.Contains(Database.Text(r[parentColumn]))).ToList();
        }

        private static List<JsonObject> ChildrenOf(List<JsonObject> all, JsonObject row, string idColumn, string parentColumn)
        {
            string id = Database.Text(row[idColumn]);
            return all.Where(r => r != row && Database.Text(r[parentColumn]) == id).ToList();
        }

        private static IEnumerable<JsonObject> Sort(IEnumerable<JsonObject> rows)
        {
            return rows.OrderBy(r => long.TryParse(Database.Text(r["show_order"]), out long order) ? order : 0)
                .ThenBy(r => (long)r["id"]);
        }
    }
}
