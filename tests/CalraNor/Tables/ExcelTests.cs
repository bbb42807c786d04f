/*
 * Round-trips link rows through ExportExcel into .xlsx and .xls files and back through
 * ImportExcel, with a DaoBase subclass recording each batch insert instead of writing to a
 * database. Fields() gives the column descriptions both directions use, including a list column
 * whose codes map to display text. Each test gets its own temporary directory, deleted in Dispose,
 * since xUnit builds and disposes a new instance for every test. Failure cases check the
 * ImportState result together with how many batches and truncations the import caused.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CalraNor.Common.Excel;
using CalraNor.Views.Common.Beans;
using CalraNor.Views.Common.Types;
using CalraNor.Views.Panels.Controls.Table.Bean;
using CalraNor.Views.Tables.Dao.Base;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Xunit;

namespace Tests.Tables
{
    public class ExcelTests : IDisposable
    {
        /// <summary>
        /// Creates a uniquely named directory under the system temp path, prefixed "excel", when
        /// the instance is built.
        /// </summary>
        private readonly string dir = Directory.CreateTempSubdirectory("excel").FullName;

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        /// <summary>Records the rows handed to the batch insert and counts truncations; answers 0 when told to fail.</summary>
        private class RecordingDao : DaoBase
        {
            public readonly List<List<Dictionary<string, ParamBean>>> Batches = new List<List<Dictionary<string, ParamBean>>>();
            public bool Fail;
            public int Truncations;

            public override bool TruncationData()
            {
                Truncations++;
                return true;
            }

            public override string GetTableName()
            {
                return "Link";
            }

            /// <summary>
            /// Answering 0 here is what the import reports as DATABASE_ERROR in the third
            /// InlineData case.
            /// </summary>
            public override int BatchAddData(List<Dictionary<string, ParamBean>> list, int batchSize = 500, int commitSize = 1000)
            {
                Batches.Add(list);
                return Fail ? 0 : list.Count;
            }
        }

        /// <summary>
        /// Per the assertions below, memo and Actions are not written to the sheet, and id is
        /// written but not read back into a batch.
        /// </summary>
        private static Dictionary<string, TableParams> Fields()
        {
            // Maps is_server codes to display text: export writes 服务端 for "1", and import turns
            // that text back into "1".
            Dictionary<string, ComboxItemBean> server = new Dictionary<string, ComboxItemBean>
            {
                { "", new ComboxItemBean("", "全部") },
                { "0", new ComboxItemBean("0", "客户端") },
                { "1", new ComboxItemBean("1", "服务端") },
            };
            return new Dictionary<string, TableParams>
            {
                { "id", new TableParams("id", "ID", false, true, false, false, true, 1, ColumnType.TYPE_TEXT_BOX) },
                { "link_ip", new TableParams("link_ip", "IP", true, true, true, true, false, 2, ColumnType.TYPE_TEXT_BOX) },
                { "link_port", new TableParams("link_port", "端口", true, true, true, true, false, 1, ColumnType.TYPE_TEXT_BOX) },
                { "is_server", new TableParams("is_server", "是否服务端", true, true, true, true, false, 1, ColumnType.TYPE_LIST, server) },
                { "memo", new TableParams("memo", "备注", true, false, true, true, false, 1, ColumnType.TYPE_TEXT_BOX) },
                { "create_time", new TableParams("create_time", "创建时间", false, true, false, false, true, 2, ColumnType.TYPE_TIME) },
                { "Actions", new TableParams("Actions", "操作", new Dictionary<string, ActionBean>(), true, 1, ColumnType.TYPE_ACTIONS) },
            };
        }

        [Theory]
        [InlineData("links.xlsx")]
        [InlineData("links.xls")]
        public void ExportedFileImportsBackThroughDao(string name)
        {
            string file = Path.Combine(dir, name);
            // The second row has no memo and a null create_time, which decides the keys of its
            // imported batch entry below.
            List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>
            {
                new Dictionary<string, object> { { "id", 7L }, { "link_ip", "127.0.0.1" }, { "link_port", 8080L }, { "is_server", "1" }, { "memo", "x" }, { "create_time", new DateTime(2024, 3, 5, 6, 7, 8) } },
                new Dictionary<string, object> { { "id", 8L }, { "link_ip", "127.0.0.1" }, { "link_port", 9680L }, { "is_server", "0" }, { "create_time", null } },
            };
            Assert.True(ExportExcel.WriteFile(file, rows, null, Fields()));

            // Shown columns only, by their column names; list codes written as their display text.
            using (FileStream stream = File.OpenRead(file))
            {
                ISheet sheet = WorkbookFactory.Create(stream).GetSheetAt(0);
                Assert.Equal(new[] { "ID", "IP", "端口", "是否服务端", "创建时间" }, ReadRow(sheet.GetRow(0)));
                // The date is written as text in yyyy-MM-dd HH:mm:ss form, and whatever their cell
                // type, ReadRow turns 7 and 8080 into "7" and "8080".
                Assert.Equal(new[] { "7", "127.0.0.1", "8080", "服务端", "2024-03-05 06:07:08" }, ReadRow(sheet.GetRow(1)));
                // LastRowNum is zero-based, so 2 means the header plus both data rows.
                Assert.Equal(2, sheet.LastRowNum);
            }

            RecordingDao dao = new RecordingDao();
            Assert.Equal(ImportExcel.ImportState.SUCCESS, ImportExcel.Instance.ImportFile(file, null, Fields(), dao));
            List<Dictionary<string, ParamBean>> batch = Assert.Single(dao.Batches);
            Assert.Equal(2, batch.Count);
            // The key column is left to the database; list text goes back to its code; times go as dates.
            Assert.Equal(new[] { "link_ip", "link_port", "is_server", "create_time" }, batch[0].Keys);
            Assert.Equal("8080", batch[0]["link_port"].value);
            Assert.Equal("1", batch[0]["is_server"].value);
            Assert.Equal("2024-03-05 06:07:08", batch[0]["create_time"].value);
            Assert.Equal(ParamTypes.TYPE_DATE, batch[0]["create_time"].type);
            Assert.Equal(new[] { "link_ip", "link_port", "is_server" }, batch[1].Keys);
            Assert.Equal("0", batch[1]["is_server"].value);
        }

        private static string[] ReadRow(IRow row)
        {
            List<string> cells = new List<string>();
            foreach (ICell cell in row.Cells)
            {
                // row.Cells holds only cells that exist, so a position never written is skipped; a
                // whole double such as 8080 prints without decimals.
                cells.Add(cell.CellType == CellType.Numeric ? cell.NumericCellValue.ToString() : cell.StringCellValue);
            }
            return cells.ToArray();
        }

        /// <summary>
        /// COLUMN_ERROR: no header matches a column. NO_DATA: known headers but only empty or
        /// whitespace cells, so whitespace counts as empty. DATABASE_ERROR: the field key "link_ip"
        /// and the display name "端口" are both accepted as headers, the row reaches the insert, and
        /// Fail makes it answer 0.
        /// </summary>
        [Theory]
        [InlineData(new[] { "名称", "地址" }, new[] { "a", "b" }, false, "COLUMN_ERROR")]
        [InlineData(new[] { "IP", "端口" }, new[] { "", " " }, false, "NO_DATA")]
        [InlineData(new[] { "link_ip", "端口" }, new[] { "127.0.0.1", "1" }, true, "DATABASE_ERROR")]
        public void ImportReportsHeaderDataAndInsertFailures(string[] header, string[] values, bool fail, string expected)
        {
            IWorkbook workbook = new XSSFWorkbook();
            ISheet sheet = workbook.CreateSheet("Sheet1");
            IRow top = sheet.CreateRow(0);
            for (int i = 0; i < header.Length; i++)
            {
                top.CreateCell(i).SetCellValue(header[i]);
            }
            IRow row = sheet.CreateRow(1);
            for (int i = 0; i < values.Length; i++)
            {
                row.CreateCell(i).SetCellValue(values[i]);
            }
            RecordingDao dao = new RecordingDao { Fail = fail };

            // ToString on the enum gives its member name, which is what the expected strings hold.
            Assert.Equal(expected, ImportExcel.Instance.ImportWorkbook(workbook, null, Fields(), dao, true).ToString());
            // Only a readable sheet with rows reaches the insert, and the table is emptied only then.
            Assert.Equal(expected == "SUCCESS" || expected == "DATABASE_ERROR", dao.Batches.Count == 1);
            Assert.Equal(dao.Batches.Count, dao.Truncations);
        }

        [Fact]
        public void UnreadableFileIsAFileError()
        {
            // Text saved under a .xlsx name cannot be parsed as a workbook, so the import stops
            // with FILE_ERROR before touching the table.
            string file = Path.Combine(dir, "bad.xlsx");
            File.WriteAllText(file, "not a workbook");
            RecordingDao dao = new RecordingDao();

            Assert.Equal(ImportExcel.ImportState.FILE_ERROR, ImportExcel.Instance.ImportFile(file, null, Fields(), dao, true));
            Assert.Empty(dao.Batches);
            Assert.Equal(0, dao.Truncations);
        }
    }
}
