/*
 * Gives each table-specific data access class the same set of remote operations on one table,
 * which GetTableName identifies. Each operation packs its arguments into a dictionary and adds the
 * logged-in user id and the table name. It posts that dictionary through HttpRequest.Request to a
 * fixed HttpUrl endpoint, then reads a reply with "successful", "message" and "data" entries. A
 * null, empty or unsuccessful reply becomes null, 0 or false rather than an exception, so callers
 * see failure only through those values. The virtual methods at the end are per-table hooks for
 * the key column, date columns, statistics and chart axes.
 */
using CalraNor.Views.Common.Beans;
using CalraNor.Views.Common.Http;
using System.Collections.Generic;

namespace CalraNor.Views.Tables.Dao.Base
{
    /// <summary>
    /// Holds no fields. Each call reads the login user id when it runs, so a request always carries
    /// whoever is logged in at that moment.
    /// </summary>
    public abstract class DaoBase
    {
        /// <summary>
        /// Default primary key column name, returned by GetIdColumn unless a subclass overrides it.
        /// </summary>
        public const string COLUMN_ID = "id";

        /// <summary>
        /// Sent as "tableName" with every request, so each subclass decides which server table all
        /// the inherited operations act on.
        /// </summary>
        public abstract string GetTableName();

        /** 获取表全部数据 */
        public virtual List<Dictionary<string, object>> GetAllData(Dictionary<string, ParamBean> maps, string condition, string group, string having, string[] ignoreKeys, bool isOrderDesc = false)
        {
            // Returns null when the reply is null or empty, or when successful is false. Otherwise
            // it returns the data entry converted by HttpTools.GetListMap.
            Dictionary<string, object> extraParams = new Dictionary<string, object>();
            extraParams.Add("maps", maps);
            extraParams.Add("condition", condition);
            extraParams.Add("group", group);
            extraParams.Add("having", having);
            extraParams.Add("ignoreKeys", ignoreKeys);
            extraParams.Add("isOrderDesc", isOrderDesc); //按创建时间倒序
            extraParams.Add("userId", RenbeviaParams.Instance.User.GetLoginUserId());
            extraParams.Add("tableName", GetTableName());

            Dictionary<string, object> resultMap = HttpRequest.Request(
                HttpUrl.GET_ALL_DATA,
                extraParams
            );
            // A null reply, or one with no entries at all, counts as failure.
            if (resultMap == null || resultMap.Count < 1)
            {
                return null;
            }
            // A non-empty reply that lacks the successful or message key throws
            // KeyNotFoundException from the indexer instead of returning null.
            bool successful = HttpTools.GetBool(resultMap["successful"]);
            string message = HttpTools.GetString(resultMap["message"]);
            if (!successful)
            {
                return null;
            }
            List<Dictionary<string, object>> resultData = HttpTools.GetListMap(resultMap["data"]);
            return resultData;
        }

        /** 根据条件查询分页数据 */
        public virtual PageBean GetDataByPage(int pageSize, int currentPage, int count, Dictionary<string, ParamBean> maps, string keywords, string[] ignoreKeys, string group = null, string having = null, bool isOrderDesc = false)
        {
            // Paged form of GetAllData. It sends the paging values and a keywords string in place
            // of condition, and converts data with HttpTools.GetPageBean. Because group and having
            // default to null, a call that passes only the paging arguments sends null for both.
            Dictionary<string, object> extraParams = new Dictionary<string, object>();
            extraParams.Add("pageSize", pageSize);
            extraParams.Add("currentPage", currentPage);
            extraParams.Add("count", count);
            extraParams.Add("maps", maps);
            extraParams.Add("keywords", keywords);
            extraParams.Add("group", group);
            extraParams.Add("having", having);
            extraParams.Add("ignoreKeys", ignoreKeys);
            extraParams.Add("isOrderDesc", isOrderDesc); //按创建时间倒序
            extraParams.Add("userId", RenbeviaParams.Instance.User.GetLoginUserId());
            extraParams.Add("tableName", GetTableName());

            Dictionary<string, object> resultMap = HttpRequest.Request(
                HttpUrl.GET_DATA_BY_PAGE,
                extraParams
            );
            if (resultMap == null || resultMap.Count < 1)
            {
                return null;
            }
            bool successful = HttpTools.GetBool(resultMap["successful"]);
            string message = HttpTools.GetString(resultMap["message"]);
            if (!successful)
            {
                return null;
            }
            PageBean resultData = HttpTools.GetPageBean(resultMap["data"]);
            return resultData;
        }

        /** 根据id删除表数据 */
        public virtual int DeleteDataInfoById(string value)
        {
            // Sends the row id as "value". The result is whatever integer the server puts in data,
            // so 0 stands both for a failed request and for a reply of zero.
            Dictionary<string, object> extraParams = new Dictionary<string, object>();
            extraParams.Add("value", value);
            extraParams.Add("userId", RenbeviaParams.Instance.User.GetLoginUserId());
            extraParams.Add("tableName", GetTableName());
            Dictionary<string, object> resultMap = HttpRequest.Request(
                 HttpUrl.DELETE_DATA_INFO_BY_ID,
                 extraParams
            );
            if (resultMap == null || resultMap.Count < 1)
            {
                return 0;
            }
            bool successful = HttpTools.GetBool(resultMap["successful"]);
            string message = HttpTools.GetString(resultMap["message"]);
            if (!successful)
            {
                return 0;
            }
            int resultData = HttpTools.GetInt(resultMap["data"]);
            return resultData;
        }

        /** 根据条件删除表数据 */
        public virtual int DeleteDataInfoByCondition(Dictionary<string, ParamBean> maps, string condition, string group, string having, string[] ignoreKeys)
        {
            // Sends the same filter parameters as GetAllData, without ordering, and reads the
            // result as DeleteDataInfoById does.
            Dictionary<string, object> extraParams = new Dictionary<string, object>();
            extraParams.Add("maps", maps);
            extraParams.Add("condition", condition);
            extraParams.Add("group", group);
            extraParams.Add("having", having);
            extraParams.Add("ignoreKeys", ignoreKeys);
            extraParams.Add("userId", RenbeviaParams.Instance.User.GetLoginUserId());
            extraParams.Add("tableName", GetTableName());
            Dictionary<string, object> resultMap = HttpRequest.Request(
                 HttpUrl.DELETE_DATA_INFO_BY_CONDITION,
                 extraParams
            );
            if (resultMap == null || resultMap.Count < 1)
            {
                return 0;
            }
            bool successful = HttpTools.GetBool(resultMap["successful"]);
            string message = HttpTools.GetString(resultMap["message"]);
            if (!successful)
            {
                return 0;
            }
            int resultData = HttpTools.GetInt(resultMap["data"]);
            return resultData;
        }

        /** 根据条件查询数量 */
        public virtual int GetCountByCondition(Dictionary<string, ParamBean> maps, string keywords, string condition, string[] ignoreKeys)
        {
            // Counts rows matching maps, keywords and condition. A failed request returns 0, which
            // reads the same as an empty match.
            Dictionary<string, object> extraParams = new Dictionary<string, object>();
            extraParams.Add("maps", maps);
            extraParams.Add("keywords", keywords);
            extraParams.Add("condition", condition);
            extraParams.Add("ignoreKeys", ignoreKeys);
            extraParams.Add("userId", RenbeviaParams.Instance.User.GetLoginUserId());
            extraParams.Add("tableName", GetTableName());
            Dictionary<string, object> resultMap = HttpRequest.Request(
                 HttpUrl.GET_COUNT_BY_CONDITION,
                 extraParams
            );
            if (resultMap == null || resultMap.Count < 1)
            {
                return 0;
            }
            bool successful = HttpTools.GetBool(resultMap["successful"]);
            string message = HttpTools.GetString(resultMap["message"]);
            if (!successful)
            {
                return 0;
            }
            int resultData = HttpTools.GetInt(resultMap["data"]);
            return resultData;
        }

        /** 新增数据库一行数据 */
        public virtual int AddNewDataInfo(Dictionary<string, ParamBean> maps)
        {
            // Sends one row as the maps dictionary and returns the integer data from the server,
            // or 0 on failure.
            Dictionary<string, object> extraParams = new Dictionary<string, object>();
            extraParams.Add("maps", maps);
            extraParams.Add("userId", RenbeviaParams.Instance.User.GetLoginUserId());
            extraParams.Add("tableName", GetTableName());
            Dictionary<string, object> resultMap = HttpRequest.Request(
                HttpUrl.ADD_NEW_DATA_INFO,
                extraParams
            );
            if (resultMap == null || resultMap.Count < 1)
            {
                return 0;
            }
            bool successful = HttpTools.GetBool(resultMap["successful"]);
            string message = HttpTools.GetString(resultMap["message"]);
            if (!successful)
            {
                return 0;
            }
            int resultData = HttpTools.GetInt(resultMap["data"]);
            return resultData;
        }

        /** 新增数据库一行数据 */
        public virtual int AddIgnoreDataInfo(Dictionary<string, ParamBean> maps, bool isIgnore)
        {
            // Same request as AddNewDataInfo plus the isIgnore flag, posted to a separate
            // endpoint.
            Dictionary<string, object> extraParams = new Dictionary<string, object>();
            extraParams.Add("maps", maps);
            extraParams.Add("isIgnore", isIgnore);
            extraParams.Add("userId", RenbeviaParams.Instance.User.GetLoginUserId());
            extraParams.Add("tableName", GetTableName());
            Dictionary<string, object> resultMap = HttpRequest.Request(
                HttpUrl.ADD_IGNORE_DATA_INFO,
                extraParams
            );
            if (resultMap == null || resultMap.Count < 1)
            {
                return 0;
            }
            bool successful = HttpTools.GetBool(resultMap["successful"]);
            string message = HttpTools.GetString(resultMap["message"]);
            if (!successful)
            {
                return 0;
            }
            int resultData = HttpTools.GetInt(resultMap["data"]);
            return resultData;
        }

        /** 批量插入数据 */
        public virtual int BatchAddData(List<Dictionary<string, ParamBean>> list, int batchSize = 500, int commitSize = 1000)
        {
            // The whole list goes out in a single request; batchSize and commitSize are only
            // forwarded, and nothing is split on this side. For example, 2000 rows with the
            // defaults make one request carrying batchSize 500 and commitSize 1000.
            Dictionary<string, object> extraParams = new Dictionary<string, object>();
            extraParams.Add("list", list);
            extraParams.Add("batchSize", batchSize);
            extraParams.Add("commitSize", commitSize);
            extraParams.Add("userId", RenbeviaParams.Instance.User.GetLoginUserId());
            extraParams.Add("tableName", GetTableName());
            Dictionary<string, object> resultMap = HttpRequest.Request(
                HttpUrl.BATCH_ADD_DATA,
                extraParams
            );
            if (resultMap == null || resultMap.Count < 1)
            {
                return 0;
            }
            bool successful = HttpTools.GetBool(resultMap["successful"]);
            string message = HttpTools.GetString(resultMap["message"]);
            if (!successful)
            {
                return 0;
            }
            int resultData = HttpTools.GetInt(resultMap["data"]);
            return resultData;
        }

        /** 清空表数据 */
        public virtual bool TruncationData()
        {
            // Sends only the user id and table name. It returns the boolean data entry, so false
            // means either a failed request or a server reply of false.
            Dictionary<string, object> extraParams = new Dictionary<string, object>();
            extraParams.Add("userId", RenbeviaParams.Instance.User.GetLoginUserId());
            extraParams.Add("tableName", GetTableName());
            Dictionary<string, object> resultMap = HttpRequest.Request(
                HttpUrl.TRUNCATION_DATA,
                extraParams
            );
            if (resultMap == null || resultMap.Count < 1)
            {
                return false;
            }
            bool successful = HttpTools.GetBool(resultMap["successful"]);
            string message = HttpTools.GetString(resultMap["message"]);
            if (!successful)
            {
                return false;
            }
            bool resultData = HttpTools.GetBool(resultMap["data"]);
            return resultData;
        }

        /** 根据id更新表数据 */
        public virtual int UpdateDataById(Dictionary<string, ParamBean> maps, string value)
        {
            // maps carries the column values to write and value the id of the target row. The
            // result is read as in the other write operations.
            Dictionary<string, object> extraParams = new Dictionary<string, object>();
            extraParams.Add("maps", maps);
            extraParams.Add("value", value);
            extraParams.Add("userId", RenbeviaParams.Instance.User.GetLoginUserId());
            extraParams.Add("tableName", GetTableName());
            Dictionary<string, object> resultMap = HttpRequest.Request(
                 HttpUrl.UPDATE_DATA_BY_ID,
                 extraParams
            );
            if (resultMap == null || resultMap.Count < 1)
            {
                return 0;
            }
            bool successful = HttpTools.GetBool(resultMap["successful"]);
            string message = HttpTools.GetString(resultMap["message"]);
            if (!successful)
            {
                return 0;
            }
            int resultData = HttpTools.GetInt(resultMap["data"]);
            return resultData;
        }

        /** 根据条件更新数据 */
        public virtual int UpdateDataByCondition(Dictionary<string, ParamBean> maps, string key, string value)
        {
            // key and value are sent as separate strings alongside maps. The count in data, or 0
            // on failure, comes back as in the other writes.
            Dictionary<string, object> extraParams = new Dictionary<string, object>();
            extraParams.Add("maps", maps);
            extraParams.Add("key", key);
            extraParams.Add("value", value);
            extraParams.Add("userId", RenbeviaParams.Instance.User.GetLoginUserId());
            extraParams.Add("tableName", GetTableName());
            Dictionary<string, object> resultMap = HttpRequest.Request(
                 HttpUrl.UPDATE_DATA_BY_CONDITION,
                 extraParams
            );
            if (resultMap == null || resultMap.Count < 1)
            {
                return 0;
            }
            bool successful = HttpTools.GetBool(resultMap["successful"]);
            string message = HttpTools.GetString(resultMap["message"]);
            if (!successful)
            {
                return 0;
            }
            int resultData = HttpTools.GetInt(resultMap["data"]);
            return resultData;
        }

        // 获取表格主键名
        public virtual string GetIdColumn()
        {
            // Subclasses whose key column is not "id" override this.
            return COLUMN_ID;
        }

        // 获取表格时间类列
        public virtual string[] GetDateColumn()
        {
            // Null means the table declares no date columns; DaoUser overrides this.
            return null;
        }

        // 获取统计数据,用于折线图等
        public virtual string GetStatisticsData(Dictionary<string, ParamBean> maps, string keywords)
        {
            // Both arguments are ignored and null is returned unless a subclass overrides this.
            return null;
        }

        /// <summary>
        /// Chart axis column hooks; this one and GetChartYColumn return null unless a subclass
        /// supplies column names.
        /// </summary>
        public virtual string[] GetChartXColumn()
        {
            return null;
        }

        public virtual string[] GetChartYColumn()
        {
            return null;
        }
    }
}
