/*
 * Checks that ConfigHelper reads typed values from the test host's appSettings and that
 * SetConfigString writes to the exe's .config file so that later reads see the change. The second
 * test saves that file's bytes first and restores them in finally, so its writes do not outlast
 * it.
 */
using System;
using System.Configuration;
using System.IO;
using CalraNor.Common;
using Xunit;

namespace Tests.CalraNor.Common
{
    public class ConfigHelperTests
    {
        [Fact]
        public void ReadsTheProgramsAppSettings()
        {
            // These expected values are the ones the test project's own config file supplies.
            Assert.Equal("127.0.0.1", ConfigHelper.GetConfigString("ServerRemoteIp"));
            Assert.Equal(1000, ConfigHelper.GetConfigInt("TimeTick"));
            Assert.False(ConfigHelper.GetConfigBool("JsonServerAutoConnect"));
            // A missing key reads as null for text. The typed reads are expected to throw instead:
            // any ArgumentException for an int, and FormatException for text that is not a
            // boolean.
            Assert.Null(ConfigHelper.GetConfigString("NoSuchKey"));
            // Callers catch these and keep their defaults.
            Assert.ThrowsAny<ArgumentException>(() => ConfigHelper.GetConfigInt("NoSuchKey"));
            Assert.Throws<FormatException>(() => ConfigHelper.GetConfigBool("ServerRemoteIp"));
        }

        [Fact]
        public void SetConfigStringAddsOrReplacesAndIsReadBack()
        {
            // This is the running host's config file; its raw bytes are kept so that finally can
            // put them back whatever the assertions do.
            string file = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).FilePath;
            byte[] original = File.ReadAllBytes(file);
            try
            {
                // Writing the same key twice checks replacement, so the later "false" must win.
                // The FtpName write checks adding a key and keeping non-ASCII text.
                ConfigHelper.SetConfigString("IsOpenByWindow", "true");
                ConfigHelper.SetConfigString("IsOpenByWindow", "false");
                ConfigHelper.SetConfigString("FtpName", "用户");

                Assert.False(ConfigHelper.GetConfigBool("IsOpenByWindow"));
                Assert.Equal("用户", ConfigHelper.GetConfigString("FtpName"));
                Assert.Contains("key=\"FtpName\"", File.ReadAllText(file));
                Assert.Equal("127.0.0.1", ConfigHelper.GetConfigString("ServerRemoteIp"));
            }
            finally
            {
                File.WriteAllBytes(file, original);
                // ConfigurationManager caches appSettings; refreshing after the restore makes
                // later reads in this process see the original values again.
                ConfigurationManager.RefreshSection("appSettings");
            }
        }
    }
}
