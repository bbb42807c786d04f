/*
 * Checks that Logger raises exactly one OnLogMessageEvent per entry, with the level name as the
 * key and the caller's key prefixed to the text. It also checks that entries reach
 * Logs/CalraNor.log under the test base directory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CalraNor.Common.Log;
using CalraNor.Common.Log.Eargs;
using Xunit;

namespace Tests.CalraNor.Common
{
    public class LoggerTests
    {
        [Theory]
        [InlineData("Error", "TableRoles")]
        [InlineData("Warn", "JsonContentClient")]
        [InlineData("Debug", null)]
        public void EachEntryRaisesOneEventKeyedByLevel(string level, string key)
        {
            // A fresh GUID in the text lets the handler ignore entries that other tests write
            // through the shared Logger.Instance. The lock keeps the list consistent if events
            // arrive on several threads.
            string message = "消息 " + Guid.NewGuid();
            List<EargsLogMessage> seen = new List<EargsLogMessage>();
            EventHandler<EargsLogMessage> handler = (sender, e) =>
            {
                if (e.Message.Contains(message))
                {
                    lock (seen)
                    {
                        seen.Add(e);
                    }
                }
            };
            Logger.Instance.OnLogMessageEvent += handler;
            try
            {
                // The cast gives the conditional a delegate type so that it can choose between the
                // three method groups.
                Action<string, string> log = level == "Error" ? Logger.LogError : level == "Warn" ? (Action<string, string>)Logger.LogWarn : Logger.LogDebug;
                log(key, message);
            }
            finally
            {
                // Unsubscribing in finally keeps this handler off the singleton for later tests.
                Logger.Instance.OnLogMessageEvent -= handler;
            }

            // This runs after unsubscribing, so the event is expected to be raised before log
            // returns; Single fails on none as well as on duplicates.
            EargsLogMessage entry = Assert.Single(seen);
            Assert.Equal(level, entry.Key);
            // With a key the text is "key : message", for example "TableRoles : 消息 …"; with a null
            // key the message stays as it is.
            Assert.Equal(key == null ? message : key + " : " + message, entry.Message);
        }

        [Fact]
        public void EntriesGoToTheLogFileWithoutConfiguration()
        {
            string message = "file " + Guid.NewGuid();
            Logger.LogError("LoggerTests", message);

            // FileShare.ReadWrite lets the test open the log while the logger may still hold it
            // open for writing.
            string file = Path.Combine(AppContext.BaseDirectory, "Logs", "CalraNor.log");
            using (StreamReader reader = new StreamReader(new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                // The file line is expected to carry the level in upper case, then " - ", then the
                // key and message as in the event.
                Assert.Contains("ERROR - LoggerTests : " + message, reader.ReadToEnd());
            }
        }
    }
}
