/*
 * Describes the Link table to DaoBase, naming columns for a network endpoint (IP, port, key) with
 * flags for server role, validity and whether to stay connected, and exposes one shared instance.
 */
using CalraNor.Common.Utils;
using CalraNor.Views.Common.Beans;
using CalraNor.Views.Common.Types;
using CalraNor.Views.Tables.Dao.Base;

namespace CalraNor.Views.Tables.Dao
{
    class DaoLink : DaoBase
    {
        private const string TABLE_NAME = "Link";

        public const string COLUMN_LINK_IP = "link_ip";
        public const string COLUMN_LINK_PORT = "link_port";
        public const string COLUMN_LINK_KEY = "link_key";
        public const string COLUMN_IS_SERVER = "is_server";
        public const string COLUMN_IS_VALID = "is_valid";
        public const string COLUMN_CONN_ALWAYS = "conn_always";
        public const string COLUMN_DESCRIPTION = "description";


        static DaoLink instance;
        /// <summary>
        /// Created on the first call and reused, so all callers work through the same object.
        /// </summary>
        public static DaoLink Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new DaoLink();
                }
                return instance;
            }
        }


        public override string GetTableName()
        {
            return TABLE_NAME;
        }
    }
}
