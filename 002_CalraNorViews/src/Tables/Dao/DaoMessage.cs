/*
 * Describes the Message table to DaoBase, with columns for number, title, content, type, URL,
 * creator and create and modify times, and hands out one shared instance on demand.
 */
using CalraNor.Common.Utils;
using CalraNor.Views.Common.Beans;
using CalraNor.Views.Common.Types;
using CalraNor.Views.Tables.Dao.Base;

namespace CalraNor.Views.Tables.Dao
{
    public class DaoMessage : DaoBase
    {
        private const string TABLE_NAME = "Message";

        public const string COLUMN_MES_NUMBER = "mes_number";
        public const string COLUMN_MES_TITLE = "mes_title";
        public const string COLUMN_MES_CONTENT = "mes_content";
        public const string COLUMN_MES_TYPE = "mes_type";
        /// <summary>
        /// The constant is named COLUMN_URL, but the column it names is "mes_url", so use the
        /// constant rather than a guessed literal.
        /// </summary>
        public const string COLUMN_URL = "mes_url";
        public const string COLUMN_CREATOR = "creator";
        public const string COLUMN_CREATE_TIME = "create_time";
        public const string COLUMN_MODIFY_TIME = "modify_time";


        static DaoMessage instance;
        /// <summary>
        /// Created the first time it is read and reused afterwards.
        /// </summary>
        public static DaoMessage Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new DaoMessage();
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
