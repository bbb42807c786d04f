// Stands in for the WCS server's /message_user/ endpoints that CalraNor's PanelMessageUser calls:
// one user's delivered messages (MessageUser rows joined with Message and MessageType), the unread
// count, marking read, deleting and clearing.
using System.Linq;
using System.Text.Json.Nodes;

namespace WcsServer
{
    /// <summary>
    /// 用户消息接口
    /// </summary>
    internal static class MessageUserApi
    {
        public static void Register(Routes routes, Database db)
        {
            Table table = db.Get("MessageUser");
            routes.Add("/message_user/get_user_message", r =>
            {
                Filter filter = new Filter
                {
                    Maps = new JsonObject { ["user_id"] = new JsonObject { ["value"] = Reply.Need(r, "userId"), ["type"] = 0 } },
                    OrderDesc = true
                };
                return Reply.Ok("查询成功", TableApi.Page(table.Find(filter).Select(p => p.View).ToList(),
                    Reply.Int(r, "pageSize", 10), Reply.Int(r, "currentPage", 1)));
            });
            routes.Add("/message_user/get_no_read_count", r =>
            {
                string noRead = db.Setting("messageStatusNoRead");
                JsonObject reply = Reply.Ok("查询成功");
                reply["noRead"] = table.Where("user_id", Reply.Need(r, "userId")).Count(m => Database.Text(m["mes_status"]) == noRead);
                return reply;
            });
            routes.Add("/message_user/update_message_status", r =>
            {
                int count = table.Update(Message(table, r), new JsonObject { ["mes_status"] = db.Setting("messageStatusRead") });
                return Reply.Ok("更新成功", count);
            });
            routes.Add("/message_user/delete_message_by_id", r => Reply.Ok("删除成功", table.Delete(Message(table, r))));
            routes.Add("/message_user/truncation", r => Reply.Ok("清空成功", table.Delete(table.Where("user_id", Reply.Need(r, "userId")))));
        }

        /// <summary>
        /// 请求 messageId 所指的投递行，须存在
        /// </summary>
        private static JsonObject[] Message(Table table, JsonObject request)
        {
            string id = Reply.Need(request, "messageId");
            JsonObject[] rows = table.Where("id", id).ToArray();
            if (rows.Length == 0)
            {
                throw new WcsException("消息不存在：" + id);
            }
            return rows;
        }
    }
}
