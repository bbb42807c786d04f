/*
 * Sends login, version and licence requests to the WCS server through the fixture's helpers and
 * HttpRequest, and turns a login reply into a SessionUser to check its roles, menu order and
 * action permissions. Replies are dictionaries whose "successful" value is parsed from its string
 * form. HttpRequest gives null both when the service reports an error and when no server answers.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using CalraNor;
using CalraNor.Common.Http;
using CalraNor.Views.Common;
using CalraNor.Views.Common.Http;
using CalraNor.Views.Common.Session;
using Xunit;

namespace Tests.CalraNor.Wcs
{
    /// <summary>
    /// Login, version and licence requests as PanelLogin, PanelLoading and PanelRegister send them,
    /// and HttpRequest's failure paths.
    /// </summary>
    [Collection("WcsServer")]
    public class WcsLoginTests
    {
        private readonly WcsServerFixture wcs;

        public WcsLoginTests(WcsServerFixture wcs)
        {
            this.wcs = wcs;
        }

        [Fact]
        public void Login_GivesSessionUserWithRoleMenusAndActions()
        {
            Dictionary<string, object> res = WcsServerFixture.Login(WcsServerFixture.WorkerNumber, WcsServerFixture.Password);
            Assert.True(bool.Parse(res["successful"].ToString()));
            SessionUser user = WcsServerFixture.ToSessionUser(res);
            // CheckPermission is given no user, so this login is stored as the shared current user
            // first.
            RenbeviaParams.Instance.User = user;

            Assert.Equal(WcsServerFixture.WorkerNumber, user.GetLoginUserNumber());
            Assert.Equal("管理员", user.RoleList[0]["role_name"]);
            // BaseMenuManage needs each parent menu listed before its children.
            List<string> menus = user.GetMenuIdList();
            // System must sit at index 0 or later and before Users; if Users were missing, IndexOf
            // would give -1, the range would become 0 to -2, and the check would fail.
            Assert.InRange(menus.IndexOf("System"), 0, menus.IndexOf("Users") - 1);
            Assert.True(ActionManage.CheckPermission("Roles", "A301"));
            Assert.False(ActionManage.CheckPermission("Roles", "A999"));
        }

        [Fact]
        public void Login_WrongPassword_Refused()
        {
            Dictionary<string, object> res = WcsServerFixture.Login(WcsServerFixture.WorkerNumber, "wrong");
            Assert.False(bool.Parse(res["successful"].ToString()));
            Assert.Equal("工号或密码错误！", res["message"]);
        }

        [Theory]
        [InlineData(null, true)]
        [InlineData("V0.9.9", false)]
        public void CheckVersion_ComparesWithServerVersion(string version, bool expected)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            // Null sends the client's own version, which the server accepts; V0.9.9 differs and is
            // refused.
            param.Add("version", version ?? RenbeviaParams.Version);
            Dictionary<string, object> res = HttpRequest.Request(HttpUrl.CHECK_VERSION_URL, param);
            Assert.Equal(expected, bool.Parse(res["successful"].ToString()));
        }

        [Fact]
        public void LicenceEndpoints_AlwaysRefuse()
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("licenseInfo", "any");
            Dictionary<string, object> res = HttpRequest.Request(HttpUrl.CHECK_LICENSE_URL, param);
            Assert.False(bool.Parse(res["successful"].ToString()));
            Assert.True(bool.Parse(res["isNeedLicense"].ToString()));

            Dictionary<string, object> data = new Dictionary<string, object>();
            data.Add("userName", "张三");
            data.Add("registerCode", "any");
            data.Add("license", "any");
            Assert.False(bool.Parse(HttpRequest.Request(HttpUrl.REGISTER_URL, data)["successful"].ToString()));
        }

        [Fact]
        public void HttpRequest_ServiceErrorAndNoServer_GiveNull()
        {
            // pageSize "abc" is not a number, so the service fails; the raw reply carries an
            // errorHttpService key, which HttpRequest turns into null.
            Dictionary<string, object> bad = new Dictionary<string, object>
            {
                { "pageSize", "abc" }, { "userId", wcs.User.GetLoginUserId() }, { "tableName", "Role" }
            };
            Assert.True(HttpClientHelper.PostResponse<Dictionary<string, object>>(HttpUrl.GET_DATA_BY_PAGE, bad).ContainsKey("errorHttpService"));
            Assert.Null(HttpRequest.Request(HttpUrl.GET_DATA_BY_PAGE, bad));

            // Binding port 0 and stopping at once yields a port with nothing listening, so the
            // request finds no server.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            Assert.Null(HttpRequest.Request("http://127.0.0.1:" + port + "/login/login_in", new Dictionary<string, object>()));
        }
    }
}
