/*
 * Runs DaoBase requests against the tables of the shared WCS server fixture: add, page, count,
 * update and delete of roles, batch and keyword work on links, error cases and truncation. The
 * "WcsServer" collection gives these classes one fixture and runs them one at a time, and the
 * constructor signs in before each test. Guid-based names keep each run's rows apart from anything
 * already stored. The error cases show DaoBase answering 0, null or false instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalraNor.Views.Common.Beans;
using CalraNor.Views.Common.Types;
using CalraNor.Views.Tables.Dao;
using CalraNor.Views.Tables.Dao.Base;
using Xunit;

namespace Tests.CalraNor.Wcs
{
    /// <summary>
    /// DaoBase requests against the WCS stand-in's tables, as the logged-in user.
    /// </summary>
    [Collection("WcsServer")]
    public class WcsDaoTests
    {
        /// <summary>
        /// Names a table the server does not have, to reach the error paths.
        /// </summary>
        private class DaoMissing : DaoBase
        {
            public override string GetTableName()
            {
                return "Missing";
            }
        }

        public WcsDaoTests(WcsServerFixture wcs)
        {
            wcs.SignIn();
        }

        private static Dictionary<string, ParamBean> Maps(string key, object value, ParamTypes type = ParamTypes.TYPE_STRING)
        {
            return new Dictionary<string, ParamBean> { { key, new ParamBean(value, type) } };
        }

        [Fact]
        public void DaoRole_AddQueryCountUpdateDelete()
        {
            // "N" formats the Guid as 32 hex digits without dashes.
            string name = "角色" + Guid.NewGuid().ToString("N");
            Assert.Equal(1, DaoRole.Instance.AddNewDataInfo(Maps("role_name", name)));

            // DaoRole stamps the creator from the session user and the times in the current culture.
            PageBean page = DaoRole.Instance.GetDataByPage(10, 1, 0, Maps("role_name", name), null, null);
            Assert.Equal(1, page.rowCount);
            Dictionary<string, object> row = page.pageData[0];
            Assert.Equal(WcsServerFixture.WorkerNumber, row["creator"]);
            Assert.Matches(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d$", row["create_time"].ToString());
            string id = row["id"].ToString();

            // The third argument is a raw SQL condition, here with the unique name quoted inline.
            Assert.Equal(1, DaoRole.Instance.GetCountByCondition(null, null, "role_name = '" + name + "' and creator = 'admin'", null));
            // days = 1 gives the window from yesterday to tomorrow, which holds a row made today,
            // so the count is 1; days = -9000 puts the window some 24 years back, so the count is
            // 0.
            foreach (int days in new[] { 1, -9000 })
            {
                DateBean range = new DateBean(DateTime.Today.AddDays(days - 2).ToString("yyyy-MM-dd HH:mm:ss"), DateTime.Today.AddDays(days).ToString("yyyy-MM-dd HH:mm:ss"));
                Dictionary<string, ParamBean> maps = Maps("create_time", range, ParamTypes.TYPE_DATE);
                maps.Add("role_name", new ParamBean(name));
                Assert.Equal(days > 0 ? 1 : 0, DaoRole.Instance.GetCountByCondition(maps, null, null, null));
            }
            Assert.Equal(1, DaoRole.Instance.UpdateDataById(Maps("role_memo", "改"), id));
            // An array-typed value matches the row whose id is in the list.
            Assert.Equal("改", DaoRole.Instance.GetAllData(Maps("id", new[] { id, "0" }, ParamTypes.TYPE_ARRAY), null, null, null, null)[0]["role_memo"]);
            Assert.Equal(1, DaoRole.Instance.DeleteDataInfoById(id));
            Assert.Equal(0, DaoRole.Instance.GetCountByCondition(Maps("role_name", name), null, null, null));
        }

        [Fact]
        public void DaoLink_BatchPageKeywordsAndConditionUpdates()
        {
            string tag = Guid.NewGuid().ToString("N");
            // Three rows keyed tag1 to tag3, with ports 9001 to 9003.
            List<Dictionary<string, ParamBean>> rows = Enumerable.Range(1, 3)
                .Select(i => new Dictionary<string, ParamBean> { { "link_key", new ParamBean(tag + i) }, { "link_port", new ParamBean(9000 + i) } })
                .ToList();
            Assert.Equal(3, DaoLink.Instance.BatchAddData(rows));

            // Newest first; page 2 of size 2 holds the first row added.
            PageBean page = DaoLink.Instance.GetDataByPage(2, 2, 3, null, tag.ToUpperInvariant(), null, null, null, true);
            Assert.Equal(new[] { 3, 2 }, new[] { page.rowCount, page.pageCount });
            Assert.Equal(tag + "1", Assert.Single(page.pageData)["link_key"]);
            // The tag appears only in link_key, yet naming that column in the last argument makes
            // the count 0.
            Assert.Equal(0, DaoLink.Instance.GetCountByCondition(null, tag, null, new[] { "link_key" }));

            // Sets description on the rows whose link_key equals tag2, which is exactly one.
            Assert.Equal(1, DaoLink.Instance.UpdateDataByCondition(Maps("description", "改"), "link_key", tag + "2"));
            Assert.Equal(1, DaoLink.Instance.GetCountByCondition(null, tag, "description = '改'", null));
            // A list-typed value deletes all three keys in one call.
            Assert.Equal(3, DaoLink.Instance.DeleteDataInfoByCondition(Maps("link_key", new List<string> { tag + "1", tag + "2", tag + "3" }, ParamTypes.TYPE_LIST), null, null, null, null));
            Assert.Equal(0, DaoLink.Instance.GetCountByCondition(null, tag, null, null));
        }

        [Fact]
        public void DaoBase_FailuresGiveNeutralResults()
        {
            // The signed-in user's id already exists, so both inserts add nothing; the updates
            // below name a column or id that does not exist.
            Assert.Equal(0, DaoUser.Instance.AddNewDataInfo(Maps("user_id", WcsServerFixture.WorkerNumber)));
            Assert.Equal(0, DaoUser.Instance.AddIgnoreDataInfo(Maps("user_id", WcsServerFixture.WorkerNumber), true));
            Assert.Equal(0, DaoUser.Instance.UpdateDataById(Maps("no_such_column", "x"), "1"));
            Assert.Equal(0, DaoUser.Instance.UpdateDataById(Maps("user_name", "x"), "999999"));
            Assert.Equal(0, DaoUser.Instance.DeleteDataInfoById("999999"));
            Assert.Null(DaoUser.Instance.GetAllData(null, "user_id like 'a%'", null, null, null));

            DaoMissing missing = new DaoMissing();
            Assert.Null(missing.GetDataByPage(10, 1, 0, null, null, null));
            Assert.Equal(0, missing.GetCountByCondition(null, null, null, null));
            Assert.False(missing.TruncationData());
        }

        [Fact]
        public void DaoBase_TruncationEmptiesTable()
        {
            // A fresh login adds a login-log row, so the table has something to empty.
            Assert.True(WcsServerFixture.Login(WcsServerFixture.WorkerNumber, WcsServerFixture.Password) != null);
            Assert.NotEqual(0, DaoLoginLog.Instance.GetCountByCondition(null, null, "username = '管理员'", null));

            Assert.True(DaoLoginLog.Instance.TruncationData());
            // An existing empty table gives an empty list, where the failed request above gave
            // null.
            Assert.Empty(DaoLoginLog.Instance.GetAllData(null, null, null, null, null));
        }
    }
}
