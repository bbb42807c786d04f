/*
 * Exercises FtpUtil against a live FTP server whose root holds readme.txt and an images folder
 * containing one text file. It covers listing with and without details, downloading, the login
 * check, and parsing Unix and DOS style LIST lines.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CalraNor.Common.Bean;
using CalraNor.Common.Utils;
using Xunit;

namespace Tests.CalraNor.Net
{
    /// <summary>
    /// FtpUtil against pyftpdlib on 127.0.0.1:2121 (user calra / calra123), serving tests/CalraNor/Net/FtpRoot;
    /// started by .ci/run.
    /// </summary>
    public class FtpUtilTests
    {
        private const string HOST = "127.0.0.1:2121";
        private const string PICTURE = "Box_20240101_L_A010101_BC0001.txt";

        private static FtpUtil Ftp(string password = "calra123")
        {
            return new FtpUtil(HOST, "calra", password);
        }

        /// <summary>
        /// Sorting by name makes the comparison independent of listing order, and any type other
        /// than "file" is shown as folder.
        /// </summary>
        private static string Describe(List<FileBean> list)
        {
            return string.Join(",", list.OrderBy(f => f.Name).Select(f => f.Name + ":" + (f.Type == "file" ? "file" : "folder")));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void Lists_GiveFilesAndFolders(bool detail)
        {
            FtpUtil ftp = Ftp();

            List<FileBean> root = detail ? ftp.GetFilesDetailList() : ftp.GetFileList();
            // The detailed listing is given a backslash path and the plain listing a forward-slash
            // path, so each is expected to accept that form.
            List<FileBean> images = detail ? ftp.GetFilesDetailList(@"\images") : ftp.GetFileList("/images");

            Assert.Equal("images:folder,readme.txt:file", Describe(root));
            Assert.Equal(PICTURE + ":file", Describe(images));
        }

        [Fact]
        public void Download_WritesFile_AndReportsMissingOne()
        {
            // The folder does not exist yet, so Download is expected to create it before writing
            // the file there.
            string dir = Path.Combine(Path.GetTempPath(), "ftp-" + Path.GetRandomFileName());
            FtpUtil ftp = Ftp();

            Assert.True(ftp.Download(dir, "/images/" + PICTURE, out string msg));
            // Success leaves the message empty. The failed download below must fill it and leave
            // no file behind.
            Assert.Equal("", msg);
            Assert.Equal("picture BC0001\n", File.ReadAllText(Path.Combine(dir, PICTURE)));

            Assert.False(ftp.Download(dir, "/images/missing.txt", out msg));
            Assert.NotEmpty(msg);
            Assert.False(File.Exists(Path.Combine(dir, "missing.txt")));
            // This cleanup runs only if every assertion before it passed.
            Directory.Delete(dir, true);
        }

        [Theory]
        [InlineData("calra123", true)]
        [InlineData("wrong", false)]
        public void CheckFtp_FollowsLogin(string password, bool expected)
        {
            // A wrong password must make CheckFtp false and make the detailed listing null rather
            // than throw.
            Assert.Equal(expected, Ftp(password).CheckFtp());
            Assert.Equal(expected, Ftp(password).GetFilesDetailList() != null);
        }

        [Theory]
        [InlineData("drwxr-xr-x   2 ftp ftp      4096 Jan 05 12:00 my photos", "my photos", "folder")]
        [InlineData("-rw-r--r--   1 ftp ftp       123 Mar 17  2023 a_b.jpg", "a_b.jpg", "file")]
        [InlineData("lrwxrwxrwx   1 ftp ftp         9 Jan 05 12:00 cur -> pics/a.jpg", "cur", "file")]
        [InlineData("01-05-24  12:00PM       <DIR>          Old Pics", "Old Pics", "folder")]
        [InlineData("01-05-2024  09:30AM              2048 x y.png", "x y.png", "file")]
        [InlineData("total 8", null, null)]
        public void ParseDetailLine_UnixAndDos(string line, string name, string type)
        {
            // The Unix cases keep names with spaces, accept a year in place of a time, and cut a
            // symlink's " -> target" so only "cur" remains, typed as a file. DOS lines with <DIR>
            // are folders, and both two- and four-digit years are read. A "total" line gives null.
            FileBean bean = FtpUtil.ParseDetailLine(line);

            Assert.Equal(name, bean?.Name);
            Assert.Equal(type, bean == null ? null : bean.Type == "file" ? "file" : "folder");
        }
    }
}
