using System;
using System.Collections.Generic;
using CalraNor.Common.Utils;
using CalraNor.Views.Common.Beans;
using CalraNor.Views.Common.Constants;
using CalraNor.Views.Common.Factory;
using CalraNor.Views.Common.Http;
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

        private int NoRead()
        {
            return int.Parse(Request(HttpUrl.GET_NO_READ_COUNT, "userId", wcs.User.GetLoginUserId())["noRead"].ToString());
        }

        [Fact]
        public void FactoryMessage_ListedCountedMarkedDeletedCleared()
        {
            string title = "标题" + Guid.NewGuid().ToString("N");
            int before = NoRead();
            // Type 3 (报警消息) is routed to the seeded administrator role.
            MessageFactory.createDefaultMessage(title, "内容", "3", "", WcsServerFixture.WorkerNumber);
            Assert.Equal(before + 1, NoRead());

            Dictionary<string, object> param = new Dictionary<string, object>
            {
                { "pageSize", 10 }, { "currentPage", 1 }, { "userId", wcs.User.GetLoginUserId() }
            };
            PageBean page = JsonUtil.CovertDataByObejct<PageBean>(HttpRequest.Request(HttpUrl.GET_USER_MESSAGE, param)["data"]);
            Dictionary<string, object> row = page.pageData[0];
            Assert.Equal(title, row["mes_title"]);
            Assert.Equal("报警消息", row["type_name"]);
            Assert.Equal(TypeConstants.CONST_VALUE_MESSAGE_STATUS_NOREAD, row["mes_status"]);

            Assert.True(bool.Parse(Request(HttpUrl.UPDATE_MESSAGE_STATUS, "messageId", row["id"].ToString())["successful"].ToString()));
            Assert.Equal(before, NoRead());
            Assert.True(bool.Parse(Request(HttpUrl.DELETE_MESSAGE_BY_ID, "messageId", row["id"].ToString())["successful"].ToString()));
            Assert.False(bool.Parse(Request(HttpUrl.DELETE_MESSAGE_BY_ID, "messageId", row["id"].ToString())["successful"].ToString()));

            Assert.True(bool.Parse(Request(HttpUrl.TRUNCATION_ALL_MESSAGE, "userId", wcs.User.GetLoginUserId())["successful"].ToString()));
            Assert.Equal(0, NoRead());
            Assert.Empty(JsonUtil.CovertDataByObejct<PageBean>(HttpRequest.Request(HttpUrl.GET_USER_MESSAGE, param)["data"]).pageData);
        }
    }
}
