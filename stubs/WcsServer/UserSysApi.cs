// Stands in for the WCS server's /user_sys/ endpoints that CalraNor's TableUsers, PanelUserInfo and
// PanelUserPassword call: a user's roles, their replacement, the user's information and password.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace WcsServer
{
    /// <summary>
    /// 用户信息与用户角色接口
    /// </summary>
    internal static class UserSysApi
    {
        public static void Register(Routes routes, Database db)
        {
            Table users = db.Get("User");
            routes.Add("/user_sys/get_role", r =>
            {
                JsonObject user = FindUser(users, Reply.Need(r, "id"), false);
                string id = Database.Text(user["id"]);
                Table links = db.Get("RoleUser");
                JsonObject reply = Reply.Ok("查询成功");
                reply["user"] = new JsonArray(users.View(user));
                reply["roleList"] = new JsonArray(db.Get("Role").Rows.Select(role => (JsonNode)new JsonObject
                {
                    ["role_id"] = role["id"].DeepClone(),
                    ["role_name"] = role["role_name"]?.DeepClone(),
                    ["user_count"] = (long)links.Where("user_id", id).Count(l => Database.Text(l["role_id"]) == Database.Text(role["id"]))
                }).ToArray());
                return reply;
            });
            routes.Add("/user_sys/set_role", r =>
            {
                // TableUsers reads the failure text from "des".
                try
                {
                    string id = Database.Text(FindUser(users, Reply.Need(r, "userId"), false)["id"]);
                    Table roles = db.Get("Role");
                    List<string> roleIds = Reply.List(r, "roleIdArray").Distinct().ToList();
                    string missing = roleIds.FirstOrDefault(roleId => roles.Where("id", roleId).Count == 0);
                    if (missing != null)
                    {
                        throw new WcsException("角色不存在：" + missing);
                    }
                    Table links = db.Get("RoleUser");
                    links.Delete(links.Where("user_id", id));
                    int count = links.Insert(roleIds.Select(roleId => new JsonObject
                    {
                        ["role_id"] = roleId,
                        ["user_id"] = id,
                        ["creator"] = Reply.Str(r, "creator")
                    }).ToList(), false);
                    return Reply.Ok("设置用户角色成功", count);
                }
                catch (WcsException e)
                {
                    JsonObject reply = Reply.Fail(e.Message);
                    reply["des"] = e.Message;
                    return reply;
                }
            });
            routes.Add("/user_sys/set_password", r =>
            {
                JsonObject user = FindUser(users, Reply.Need(r, "workerNumber"), true);
                users.Update(new[] { user }, new JsonObject { ["user_password"] = Reply.Need(r, "password") });
                return Reply.Ok("修改密码成功");
            });
            routes.Add("/user_sys/set_user_info", r =>
            {
                JsonObject user = FindUser(users, Reply.Need(r, "workerNumber"), true);
                JsonObject info = r["userInfo"]?.AsObject() ?? new JsonObject();
                if (info.Any(c => c.Key == "id" || c.Key == "user_id" || c.Key == "user_password"))
                {
                    throw new WcsException("不能修改工号或密码");
                }
                users.Update(new[] { user }, info);
                return Reply.Ok("修改成功");
            });
            routes.Add("/user_sys/get_user_info", r =>
            {
                JsonObject reply = Reply.Ok("查询成功");
                reply["userInfo"] = users.View(FindUser(users, Reply.Need(r, "workerNumber"), true));
                return reply;
            });
        }

        /// <summary>
        /// 按行 id 查找用户；byNumber 时按工号（user_id）：用户信息与密码的接口都在 workerNumber 中发送工号
        /// </summary>
        private static JsonObject FindUser(Table users, string key, bool byNumber)
        {
            JsonObject user = users.Where(byNumber ? "user_id" : "id", key).FirstOrDefault();
            if (user == null)
            {
                throw new WcsException("用户不存在：" + key);
            }
            return user;
        }
    }
}
