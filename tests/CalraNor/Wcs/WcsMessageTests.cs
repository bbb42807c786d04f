/*
 * Creates messages with MessageFactory and follows them through the server's per-user message
 * requests: unread count, paged list, mark as read, delete and clear all. The constructor signs
 * in, and Guid-based titles pick out each test's message. The second test builds a user with the
 * seeded administrator role plus a new role, both receiving type 3, and checks that the message
 * reaches that user's list.
 */
using System;
using System.Collections.Generic;
using CalraNor.Common.Utils;
using CalraNor.Views.Common.Beans;
using CalraNor.Views.Common.Constants;
using CalraNor.Views.Common.Factory;
using CalraNor.Views.Common.Http;
using CalraNor.Views.Tables.Dao;
using Xunit;

namespace Tests.CalraNor.Wcs
{
    /// <summary>
    /// A message made by MessageFactory reaches the user's list, and PanelMessageUser's requests
    /// count, mark, delete and clear it.
    /// </summary>
    [Collection("WcsServer")]
    public class WcsMessageTests
    {
        private readonly WcsServerFixture wcs;

        public WcsMessageTests(WcsServerFixture wcs)
        {
            this.wcs = wcs;
            wcs.SignIn();
        }

        private Dictionary<string, object> Request(string url, string key, object value)
        {
            return HttpRequest.Request(url, new Dictionary<string, object> { { key, value } });
        }

        private static Dictionary<string, ParamBean> Maps(string key, string value, string key2 = null, string value2 = null)
        {
            Dictionary<string, ParamBean> maps = new Dictionary<string, ParamBean> { { key, new ParamBean(value) } };
            if (key2 != null)
            {
                maps.Add(key2, new ParamBean(value2));
            }
            return maps;
        }

        /// <summary>
        /// Asks for the first page of ten; the reply's data field is converted into a PageBean.
        /// </summary>
        private static PageBean UserMessages(string userId)
        {
            Dictionary<string, object> param = new Dictionary<string, object>
            {
                { "pageSize", 10 }, { "currentPage", 1 }, { "userId", userId }
            };
            return JsonUtil.CovertDataByObejct<PageBean>(HttpRequest.Request(HttpUrl.GET_USER_MESSAGE, param)["data"]);
        }

        private int NoRead()
        {
            // The unread count comes back under noRead and is parsed from its string form.
            return int.Parse(Request(HttpUrl.GET_NO_READ_COUNT, "userId", wcs.User.GetLoginUserId())["noRead"].ToString());
        }

        [Fact]
        public void FactoryMessage_ListedCountedMarkedDeletedCleared()
        {
            string title = "标题" + Guid.NewGuid().ToString("N");
            // Counting first lets other unread messages exist; the message made below must add
            // exactly one.
            int before = NoRead();
            // Type 3 (报警消息) is routed to the seeded administrator role.
            MessageFactory.createDefaultMessage(title, "内容", "3", "", WcsServerFixture.WorkerNumber);
            Assert.Equal(before + 1, NoRead());

            PageBean page = UserMessages(wcs.User.GetLoginUserId());
            // Index 0 is taken as the message just made, which the title check confirms.
            Dictionary<string, object> row = page.pageData[0];
            Assert.Equal(title, row["mes_title"]);
            Assert.Equal("报警消息", row["type_name"]);
            Assert.Equal(TypeConstants.CONST_VALUE_MESSAGE_STATUS_NOREAD, row["mes_status"]);

            Assert.True(bool.Parse(Request(HttpUrl.UPDATE_MESSAGE_STATUS, "messageId", row["id"].ToString())["successful"].ToString()));
            // Marking it read takes the count back to its starting value.
            Assert.Equal(before, NoRead());
            Assert.True(bool.Parse(Request(HttpUrl.DELETE_MESSAGE_BY_ID, "messageId", row["id"].ToString())["successful"].ToString()));
            // A second delete of the same id is refused.
            Assert.False(bool.Parse(Request(HttpUrl.DELETE_MESSAGE_BY_ID, "messageId", row["id"].ToString())["successful"].ToString()));

            // Clearing removes every message of the user, so the count falls to 0 whatever was
            // there before.
            Assert.True(bool.Parse(Request(HttpUrl.TRUNCATION_ALL_MESSAGE, "userId", wcs.User.GetLoginUserId())["successful"].ToString()));
            Assert.Equal(0, NoRead());
            Assert.Empty(UserMessages(wcs.User.GetLoginUserId()).pageData);
        }

        [Fact]
        public void FactoryMessage_ReachesUserHoldingTwoReceivingRoles()
        {
            // A new user holds the seeded administrator role and a new role, both receiving type 3.
            string name = Guid.NewGuid().ToString("N");
            // Insert results go unchecked; the lookups below fail if a row was not added.
            DaoUser.Instance.AddNewDataInfo(Maps("user_id", name));
            DaoRole.Instance.AddNewDataInfo(Maps("role_name", name));
            string userId = DaoUser.Instance.GetAllData(Maps("user_id", name), null, null, null, null)[0]["id"].ToString();
            string roleId = DaoRole.Instance.GetAllData(Maps("role_name", name), null, null, null, null)[0]["id"].ToString();
            DaoRoleMessageType.Instance.AddNewDataInfo(Maps("role_id", roleId, "type_id", "3"));
            foreach (string role in new[] { "1", roleId })
            {
                DaoRoleUser.Instance.AddNewDataInfo(Maps("role_id", role, "user_id", userId));
            }

            string title = "标题" + name;
            MessageFactory.createDefaultMessage(title, "内容", "3", "", WcsServerFixture.WorkerNumber);

            // Contains needs only one row with the title among the user's first ten messages.
            Assert.Contains(UserMessages(userId).pageData, row => title.Equals(row["mes_title"]));
        }
    }
}
