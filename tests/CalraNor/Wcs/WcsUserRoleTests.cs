/*
 * Exercises the server's user and role endpoints through the shared fixture. Each test signs in,
 * creates a role row with a unique name through DaoRole, and drives the endpoints with
 * HttpClientHelper or HttpRequest. Results are read back through the matching get endpoints or
 * through the DAOs, and the test deletes the rows it added. Requests naming id 999999 check that
 * unknown ids are refused.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalraNor.Common.Http;
using CalraNor.Common.Utils;
using CalraNor.Views.Common.Beans;
using CalraNor.Views.Common.Http;
using CalraNor.Views.Tables.Dao;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests.CalraNor.Wcs
{
    /// <summary>
    /// user_sys and role_sys requests with the maps TableUsers, TableRoles, PanelUserInfo and
    /// PanelUserPassword build, and their replies read as those classes read them.
    /// </summary>
    [Collection("WcsServer")]
    public class WcsUserRoleTests
    {
        private readonly WcsServerFixture wcs;

        public WcsUserRoleTests(WcsServerFixture wcs)
        {
            this.wcs = wcs;
            // xUnit builds a new instance for every test, so each test puts the shared user into
            // RenbeviaParams before its requests.
            wcs.SignIn();
        }

        private static Dictionary<string, object> Post(string url, Dictionary<string, object> param)
        {
            return HttpClientHelper.PostResponse<Dictionary<string, object>>(url, param);
        }

        private static List<Dictionary<string, object>> List(object value)
        {
            return JsonUtil.CovertDataByObejct<List<Dictionary<string, object>>>(value);
        }

        /// <summary>
        /// The GUID in "N" form (32 hex digits, no hyphens) makes the name unique, so the lookup by
        /// name returns just the new row, and that row's id is what the caller gets.
        /// </summary>
        private static string NewRole()
        {
            string name = "角色" + Guid.NewGuid().ToString("N");
            DaoRole.Instance.AddNewDataInfo(new Dictionary<string, ParamBean> { { "role_name", new ParamBean(name) } });
            return DaoRole.Instance.GetAllData(new Dictionary<string, ParamBean> { { "role_name", new ParamBean(name) } }, null, null, null, null)[0]["id"].ToString();
        }

        [Fact]
        public void SetRole_ChangesUserCountsOfGetRole()
        {
            string roleId = NewRole();
            string userId = wcs.User.GetLoginUserId();
            // Asks GET_ROLE for the user's role list and picks the new role's user_count. Single
            // throws if that role is absent or listed twice, and the unboxing cast needs the
            // number to arrive as a boxed long.
            Func<long> count = () => List(Post(HttpUrl.GET_ROLE_URL, new Dictionary<string, object> { { "id", userId } })["roleList"])
                .Where(r => r["role_id"].ToString() == roleId).Select(r => (long)r["user_count"]).Single();
            Assert.Equal(0L, count());

            // The ids sent are the user's roles from login plus the new one, so existing
            // assignments are kept; for example, login roles {"1"} and new role "7" give
            // {"1","7"}.
            string[] roleIds = wcs.User.RoleList.Select(r => r["id"].ToString()).Append(roleId).ToArray();
            Dictionary<string, object> set = new Dictionary<string, object> { { "roleIdArray", roleIds }, { "userId", userId }, { "creator", "管理员" } };
            Assert.True(bool.Parse(Post(HttpUrl.SET_ROLE_URL, set)["successful"].ToString()));
            Assert.Equal(1L, count());

            // A list holding only an unknown id must fail, name the id in "des", and leave the new
            // role's count at 1.
            set["roleIdArray"] = new[] { "999999" };
            Dictionary<string, object> refused = Post(HttpUrl.SET_ROLE_URL, set);
            Assert.False(bool.Parse(refused["successful"].ToString()));
            Assert.Contains("999999", refused["des"].ToString());
            Assert.Equal(1L, count());

            // Dropping the last element sends back just the login roles, which unassigns the new
            // role and brings its count back to 0.
            set["roleIdArray"] = roleIds.Take(roleIds.Length - 1).ToArray();
            Assert.True(bool.Parse(Post(HttpUrl.SET_ROLE_URL, set)["successful"].ToString()));
            Assert.Equal(0L, count());
            DaoRole.Instance.DeleteDataInfoById(roleId);
        }

        // TreeDialog reads nested "children" as JArray and "checked" as bool; it sends back the checked ids.
        [Theory]
        [InlineData("menu", "menuList", "menuNameArray", "menu_id", "System", "Users", "Roles")]
        [InlineData("action", "actionList", "actionCodeArray", "id", "Roles", "RolesA301", "RolesA302")]
        [InlineData("message", "messageList", "messageIdArray", "id", "1", "3", "2")]
        public void RolePermissionTree_RoundTrip(string kind, string listKey, string arrayKey, string idKey, string root, string leaf, string other)
        {
            // Any kind other than "menu" or "action" falls through to the message URLs.
            string getUrl = kind == "menu" ? HttpUrl.GET_MENU_ROLE_URL : kind == "action" ? HttpUrl.GET_ACTION_ROLE_URL : HttpUrl.GET_MESSAGE_ROLE_URL;
            string setUrl = kind == "menu" ? HttpUrl.SET_MENU_ROLE_URL : kind == "action" ? HttpUrl.SET_ACTION_ROLE_URL : HttpUrl.SET_MESSAGE_ROLE_URL;
            string roleId = NewRole();
            Func<Dictionary<string, bool>> tree = () =>
            {
                Dictionary<string, object> res = Post(getUrl, new Dictionary<string, object> { { "roleId", roleId } });
                Dictionary<string, object> node = List(res[listKey]).Single(n => n[idKey].ToString() == root);
                // Fetches the role's tree, finds the single top-level node whose id equals root,
                // and maps each direct child's id to its checked flag; deeper levels are not read.
                return ((JArray)node["children"]).ToObject<List<Dictionary<string, object>>>().ToDictionary(n => n[idKey].ToString(), n => (bool)n["checked"]);
            };
            // A freshly created role starts with the leaf unchecked.
            Assert.False(tree()[leaf]);

            // Only the root and one leaf are sent. Afterwards the leaf is checked while its
            // sibling "other" is not, so sending a root does not check all of its children.
            Dictionary<string, object> set = new Dictionary<string, object>
            {
                { "currentRoleId", roleId }, { arrayKey, new[] { root, leaf } }, { "userId", wcs.User.GetLoginUserNumber() }
            };
            Assert.True(bool.Parse(Post(setUrl, set)["successful"].ToString()));
            Assert.True(tree()[leaf]);
            Assert.False(tree()[other]);

            // The same arrays with unknown role id 999999 must be reported as failed.
            set["currentRoleId"] = "999999";
            Assert.False(bool.Parse(Post(setUrl, set)["successful"].ToString()));
            DaoRole.Instance.DeleteDataInfoById(roleId);
        }

        [Fact]
        public void UserInfoAndPassword_AsTheirPanelsSend()
        {
            // Both panels send the worker number, as loading does; another user whose worker number
            // equals the row id stays untouched.
            string rowId = wcs.User.GetLoginUserId().ToString();
            Dictionary<string, ParamBean> other = new Dictionary<string, ParamBean> { { "user_id", new ParamBean(rowId) } };
            // The dictionary is copied so that "other" stays a filter holding only user_id, which
            // later finds this extra row.
            DaoUser.Instance.AddNewDataInfo(new Dictionary<string, ParamBean>(other) { { "user_password", new ParamBean("abc") } });
            Func<Dictionary<string, object>> info = () => JsonUtil.CovertDataByObejct<Dictionary<string, object>>(
                HttpRequest.Request(HttpUrl.GET_USER_INFO_URL, new Dictionary<string, object> { { "workerNumber", wcs.User.GetLoginUserNumber() } })["userInfo"]);
            // Ticks give a phone value that is unlikely to already be stored, so the equality
            // after the update shows the write took effect.
            string phone = DateTime.Now.Ticks.ToString();
            Dictionary<string, object> update = new Dictionary<string, object>
            {
                { "workerNumber", wcs.User.GetLoginUserNumber() },
                { "userInfo", new Dictionary<string, object> { { "user_phone", phone }, { "discription", "说明" } } }
            };
            Assert.True(bool.Parse(HttpRequest.Request(HttpUrl.SET_USER_INFO_URL, update)["successful"].ToString()));
            Assert.Equal(phone, info()["user_phone"]);

            // Returns the parsed "successful" flag; the finally block reuses it to put the
            // fixture's password back.
            Func<string, bool> setPassword = password => bool.Parse(HttpRequest.Request(HttpUrl.SET_PASSWORD_URL,
                new Dictionary<string, object> { { "workerNumber", wcs.User.GetLoginUserNumber() }, { "password", password } })["successful"].ToString());
            try
            {
                Assert.True(setPassword("654321"));
                Assert.Equal("abc", DaoUser.Instance.GetAllData(other, null, null, null, null)[0]["user_password"]);
                // The new password must log in and the old one must not, showing the change landed
                // on the fixture's own user.
                Assert.True(bool.Parse(WcsServerFixture.Login(WcsServerFixture.WorkerNumber, "654321")["successful"].ToString()));
                Assert.False(bool.Parse(WcsServerFixture.Login(WcsServerFixture.WorkerNumber, WcsServerFixture.Password)["successful"].ToString()));
            }
            finally
            {
                // Restoring the password keeps the fixture's credentials valid for later tests in
                // the collection; the extra user row is then found by the same user_id filter and
                // deleted.
                setPassword(WcsServerFixture.Password);
                DaoUser.Instance.DeleteDataInfoById(DaoUser.Instance.GetAllData(other, null, null, null, null)[0]["id"].ToString());
            }
        }
    }
}
