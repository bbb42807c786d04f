/*
 * Passes one canned server reply through JsonUtil.CovertDataByObejct and HttpTools to fix the
 * shapes callers receive. Lists become dictionaries whose nested arrays stay JArray, integers come
 * through as long, and a page becomes a PageBean. JSON text and plain CLR objects convert as well.
 */
using System.Collections.Generic;
using CalraNor.Common.Utils;
using CalraNor.Views.Common.Beans;
using CalraNor.Views.Common.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests.CalraNor.Common
{
    public class JsonUtilTests
    {
        /// <summary>
        /// A menu tree whose second node has null children, a role list with a numeric count, a
        /// user map, and the second page of an 11-row result holding 2 rows.
        /// </summary>
        private const string Reply = @"{
            ""successful"": true,
            ""menuList"": [
                { ""menu_id"": ""M1"", ""text"": ""系统"", ""children"": [ { ""menu_id"": ""M11"", ""text"": ""用户"", ""checked"": true } ] },
                { ""menu_id"": ""M2"", ""text"": ""消息"", ""children"": null }
            ],
            ""roleList"": [ { ""role_id"": ""R1"", ""user_count"": 3 } ],
            ""userInfo"": { ""name"": ""张三"", ""discription"": ""备注"" },
            ""page"": { ""currentPage"": 2, ""rowCount"": 11, ""pageCount"": 3, ""pageSize"": 5,
                        ""pageData"": [ { ""id"": 6 }, { ""id"": 7 } ] }
        }";

        // Replies reach the callers as a Dictionary<string, object> read by Newtonsoft, as HttpClientHelper does.
        private static Dictionary<string, object> Read()
        {
            return JsonConvert.DeserializeObject<Dictionary<string, object>>(Reply);
        }

        [Fact]
        public void ListKeepsNestedChildrenAsJArrayForTheTreeDialog()
        {
            // menuList sits in the dictionary as a JArray. Converting it gives dictionaries whose
            // "children" are left as JArray, which the test converts a second time itself.
            List<Dictionary<string, object>> menus = JsonUtil.CovertDataByObejct<List<Dictionary<string, object>>>(Read()["menuList"]);

            Assert.Equal(2, menus.Count);
            Assert.Equal("系统", menus[0]["text"]);
            JArray children = Assert.IsType<JArray>(menus[0]["children"]);
            Assert.Equal("M11", children.ToObject<List<Dictionary<string, object>>>()[0]["menu_id"]);
            // A JSON null for children comes through as null, not as an empty array.
            Assert.Null(menus[1]["children"]);
        }

        [Fact]
        public void HttpToolsAndUserInfoReadListsPagesAndMaps()
        {
            Dictionary<string, object> reply = Read();

            List<Dictionary<string, object>> roles = HttpTools.GetListMap(reply["roleList"]);
            // TableUsers unboxes user_count as long.
            Assert.Equal(3L, (long)roles[0]["user_count"]);

            PageBean page = HttpTools.GetPageBean(reply["page"]);
            // The page counts 2, 11, 3 and 5 land in PageBean's int fields, while the rows stay
            // dictionaries, so the second row's id 7 is 7L.
            Assert.Equal(new[] { 2, 11, 3, 5 }, new[] { page.currentPage, page.rowCount, page.pageCount, page.pageSize });
            Assert.Equal(7L, page.pageData[1]["id"]);

            Dictionary<string, object> user = JsonUtil.CovertDataByObejct<Dictionary<string, object>>(reply["userInfo"]);
            Assert.Equal("备注", user["discription"]);
        }

        [Fact]
        public void JsonTextAndPlainObjectsConvertToo()
        {
            // A string argument is parsed as JSON text rather than taken as a value.
            Assert.Equal("b", JsonUtil.CovertDataByObejct<List<Dictionary<string, object>>>("[{\"a\":\"b\"}]")[0]["a"]);
            Dictionary<string, object> map = new Dictionary<string, object> { { "rowCount", 4 } };
            // A plain dictionary holding an int maps onto PageBean by member name.
            Assert.Equal(4, JsonUtil.CovertDataByObejct<PageBean>(map).rowCount);
        }
    }
}
