/*
 * Describes the Role table to DaoBase and, on insert, fills in the audit columns before handing
 * the row to the base class.
 */
using CalraNor.Common.Utils;
using CalraNor.Views.Common.Beans;
using CalraNor.Views.Common.Types;
using CalraNor.Views.Tables.Dao.Base;
using System;
using System.Collections.Generic;

namespace CalraNor.Views.Tables.Dao
{
    public class DaoRole : DaoBase
    {
        private const string TABLE_NAME = "Role";

        public const string COLUMN_ROLE_NAME = "role_name";
        public const string COLUMN_ROLE_MEMO = "role_memo";
        public const string COLUMN_CREATE_TIME = "create_time";
        public const string COLUMN_CREATOR = "creator";
        public const string COLUMN_MODIFY_TIME = "modify_time";
        public const string COLUMN_MODIFIER = "modifier";


        static DaoRole instance;
        public static DaoRole Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new DaoRole();
                }
                return instance;
            }
        }


        public override string GetTableName()
        {
            return TABLE_NAME;
        }

        /// <summary>
        /// Stamps the creation and modification times with the same current-time string and puts
        /// the logged-in user's number in both creator and modifier. It then returns
        /// base.AddNewDataInfo's result. The caller's dictionary is modified in place.
        /// </summary>
        public override int AddNewDataInfo(Dictionary<string, ParamBean> maps)
        {
            string now = DateTime.Now.ToString();
            // Dictionary.Add throws if the key already exists, so callers must not put any of
            // these four columns into maps themselves.
            maps.Add(COLUMN_CREATE_TIME, new ParamBean(now, ParamTypes.TYPE_DATE));
            maps.Add(COLUMN_MODIFY_TIME, new ParamBean(now, ParamTypes.TYPE_DATE));

            string userNumber = RenbeviaParams.Instance.User.GetLoginUserNumber();
            maps.Add(COLUMN_CREATOR, new ParamBean(userNumber));
            maps.Add(COLUMN_MODIFIER, new ParamBean(userNumber));

            return base.AddNewDataInfo(maps);
        }
    }
}
