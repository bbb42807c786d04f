// Stands in for the WCS server's /login/ and /check/ endpoints that CalraNor's PanelLogin,
// PanelLoading and PanelRegister call. The licence endpoints always refuse.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace WcsServer
{
    /// <summary>
    /// 登录、版本检查与授权接口
    /// </summary>
    internal static class LoginApi
    {
        public static void Register(Routes routes, Database db)
        {
            routes.Add("/login/login_in", r => Login(db, r));
            routes.Add("/check/check_version", r =>
            {
                string version = Reply.Need(r, "version");
                string required = db.Setting("version");
                return CompareVersion(version, required) >= 0
                    ? Reply.Ok("版本检查通过")
                    : Reply.Fail("版本过低，需要 " + required);
            });
            routes.Add("/check/check_license", r =>
            {
                JsonObject reply = Reply.Fail("设备未经授权");
                reply["isNeedLicense"] = true;
                return reply;
            });
            routes.Add("/check/register", r => Reply.Fail("注册码验证失败"));
        }

        /// <summary>
        /// 校验工号与密码，记录登录，回复用户、角色、菜单与功能列表
        /// </summary>
        private static JsonObject Login(Database db, JsonObject request)
        {
            string number = Reply.Need(request, "workerNumber");
            string password = Reply.Need(request, "password");
            JsonObject user = db.Get("User").Where("user_id", number)
                .FirstOrDefault(u => Database.Text(u["user_password"]) == password);
            if (user == null)
            {
                return Reply.Fail("工号或密码错误！");
            }
            string id = Database.Text(user["id"]);
            string now = Database.Now();
            user["last_login_time"] = now;
            db.Get("LoginLog").Insert(new[]
            {
                new JsonObject
                {
                    ["user_id"] = id,
                    ["username"] = Database.Text(user["user_name"]),
                    ["login_ip"] = Reply.Str(request, "ip"),
                    ["browser_info"] = Reply.Str(request, "browser"),
                    ["login_time"] = now
                }
            }, false);
            db.Sessions.Add(id);

            HashSet<string> roleIds = new HashSet<string>(db.Get("RoleUser").Where("user_id", id).Select(l => Database.Text(l["role_id"])));
            HashSet<string> menuIds = Linked(db, "RoleMenu", roleIds, "menu_id");
            HashSet<string> actionCodes = Linked(db, "RoleAction", roleIds, "action_code");
            Table menus = db.Get("Menu");
            JsonObject reply = Reply.Ok("登录成功");
            reply["userInfo"] = new JsonArray(db.Get("User").View(user));
            reply["roleList"] = Views(db.Get("Role"), db.Get("Role").Rows.Where(r => roleIds.Contains(Database.Text(r["id"]))));
            reply["menuList"] = Views(menus, Tree.Ordered(menus.Rows.Where(m => menuIds.Contains(Database.Text(m["menu_id"]))), "menu_id", "parent_menu_id"));
            reply["actionCodeList"] = Views(db.Get("Action"), db.Get("Action").Rows.Where(a => actionCodes.Contains(Database.Text(a["action_code"]))));
            return reply;
        }

        /// <summary>
        /// 角色关联表中给定角色的关联值
        /// </summary>
        private static HashSet<string> Linked(Database db, string table, HashSet<string> roleIds, string column)
        {
            return new HashSet<string>(db.Get(table).Rows
                .Where(l => roleIds.Contains(Database.Text(l["role_id"])))
                .Select(l => Database.Text(l[column])));
        }

        private static JsonArray Views(Table table, IEnumerable<JsonObject> rows)
        {
            return new JsonArray(rows.Select(r => (JsonNode)table.View(r)).ToArray());
        }

        /// <summary>
        /// 比较 "V1.2.3" 形式的版本，无法解析时按文本比较
        /// </summary>
        private static int CompareVersion(string a, string b)
        {
            if (Version.TryParse(a.TrimStart('V', 'v'), out Version va) && Version.TryParse(b.TrimStart('V', 'v'), out Version vb))
            {
                return va.CompareTo(vb);
            }
            return string.CompareOrdinal(a, b);
        }
    }
}
