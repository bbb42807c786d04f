/*
 * Checks, once per DAO singleton, that the table name and the date-column list read through a
 * DaoBase reference match the expected ones. MemberData feeds one row per DAO: the instance, its
 * table name, and its date columns, or null where it reports none.
 */
using System.Collections.Generic;
using CalraNor.Views.Tables.Dao;
using CalraNor.Views.Tables.Dao.Base;
using Xunit;

namespace Tests.Tables
{
    public class DaoTests
    {
        /// <summary>
        /// Date columns are compared element by element, so their order in each array matters as
        /// much as their names.
        /// </summary>
        public static IEnumerable<object[]> Daos => new List<object[]>
        {
            new object[] { DaoAction.Instance, "Action", null },
            new object[] { DaoAnnex.Instance, "Annex", null },
            new object[] { DaoConst.Instance, "Const", null },
            new object[] { DaoLicense.Instance, "License", null },
            new object[] { DaoLink.Instance, "Link", null },
            new object[] { DaoLoginLog.Instance, "LoginLog", null },
            new object[] { DaoMenu.Instance, "Menu", null },
            new object[] { DaoMessage.Instance, "Message", null },
            new object[] { DaoMessageType.Instance, "MessageType", null },
            new object[] { DaoMessageUser.Instance, "MessageUser", null },
            new object[] { DaoMonitor.Instance, "Monitor", new[] { "recordDate" } },
            new object[] { DaoOperateHis.Instance, "OperateHis", null },
            new object[] { DaoRole.Instance, "Role", null },
            new object[] { DaoRoleAction.Instance, "RoleAction", null },
            new object[] { DaoRoleMenu.Instance, "RoleMenu", null },
            new object[] { DaoRoleMessageType.Instance, "RoleMessageType", null },
            new object[] { DaoRoleUser.Instance, "RoleUser", null },
            new object[] { DaoUser.Instance, "User", new[] { "create_time", "last_login_time" } },
        };

        // Callers see the DAOs only as DaoBase, so the date columns must come through the override.
        [Theory]
        [MemberData(nameof(Daos))]
        public void TableNameAndDateColumnsThroughDaoBase(DaoBase dao, string tableName, string[] dateColumns)
        {
            Assert.Equal(tableName, dao.GetTableName());
            // A null expectation passes only when GetDateColumn returns null, not an empty array.
            Assert.Equal(dateColumns, dao.GetDateColumn());
        }
    }
}
