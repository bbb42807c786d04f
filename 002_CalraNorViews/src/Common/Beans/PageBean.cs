using CalraNor.Common.Log;
using CalraNor.Common.Utils;
using System;
using System.Collections.Generic;

namespace CalraNor.Views.Common.Beans
{
    /// <summary>
    /// The public field names must match the server's JSON keys so that Newtonsoft.Json can fill
    /// them when converting.
    /// </summary>
    public class PageBean
    {
        /// <summary>
        /// 当前页码
        /// </summary>
        public int currentPage;

        /// <summary>
        /// 数据行数
        /// </summary>
        public int rowCount;

        /// <summary>
        /// 总页数
        /// </summary>
        public int pageCount;

        /// <summary>
        /// 每页数据
        /// </summary>
        public int pageSize;

        /// <summary>
        /// 查询数据列表
        /// </summary>
        public List<Dictionary<string, Object>> pageData;
    }
}
