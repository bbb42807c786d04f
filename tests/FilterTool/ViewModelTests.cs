/*
 * Drives PanelMainViewModel without its UI. Each test gets its own temporary folder, deleted in
 * Dispose, and CreateViewModel writes the log there and injects the path and rules through private
 * fields. Filter results are observed on Broadcast's ServerInfoBroadcast, where each matching line
 * arrives with its rule key as MethodName. Export results are read from files beside the log. The
 * class joins the "ConfigData" collection because one test clears ConfigData and deletes its save
 * file.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Reflection;
using System.Threading;
using CalraNor.Common.Utils;
using FilterTool.ViewModels;
using FilterTool.Views.Common;
using FilterTool.Views.Config;
using FilterTool.Views.Ui;
using Prism.Regions;
using SimbaClient.Core.Constant;
using Xunit;

namespace Tests.Filters
{
    [Collection("ConfigData")]
    public class ViewModelTests : IDisposable
    {
        /// <summary>
        /// The initializer runs for each test instance, so every test gets a separate folder.
        /// </summary>
        private readonly string dir = Directory.CreateTempSubdirectory("filter").FullName;

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// The log path is only set through the file dialog, and an accepted rule opens a WPF tab, so
        /// both are put in through the private fields.
        /// </summary>
        private PanelMainViewModel CreateViewModel(string[] lines, params FilterBuilderArgs[] rules)
        {
            string logPath = Path.Combine(Directory.CreateDirectory(Path.Combine(dir, "logs")).FullName, "app.log");
            File.WriteAllLines(logPath, lines);

            PanelMainViewModel viewModel = new PanelMainViewModel(new RegionManager(), null, null);
            BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Instance;
            typeof(PanelMainViewModel).GetField("_logPath", flags).SetValue(viewModel, logPath);
            FilterBuilder filter = (FilterBuilder)typeof(PanelMainViewModel).GetField("_filter", flags).GetValue(viewModel);
            foreach (FilterBuilderArgs rule in rules)
            {
                // Each sample rule passes the view model's own FilterBuilder validation, so a rule
                // that was refused fails here rather than later.
                Assert.True(filter.DoAddConditionClick(rule));
            }
            return viewModel;
        }

        private static readonly string[] Lines = { "1 INFO start", "2 ERROR disk", "3 INFO ERROR later", "4 WARN x", "END" };

        private static readonly FilterBuilderArgs[] Rules =
        {
            new FilterBuilderArgs { RuleName = "err", Condition = "ERROR", Index = "2", Rule = "@=:" },
            new FilterBuilderArgs { RuleName = "info", Condition = "INFO", Index = "", Rule = "@=:" },
            new FilterBuilderArgs { RuleName = "none", Condition = "FATAL", Index = "0", Rule = "@=:" },
            new FilterBuilderArgs { RuleName = "end", Condition = "^END$", Index = "0", Rule = "@r:" },
        };

        [Fact]
        public void RejectedRuleGetsNoSavedConfig()
        {
            ConfigData.Configs.Clear();
            File.Delete(ConfigData.SavePath);
            // The condition "(" is not a valid regex, so the rule is refused; the asserts show
            // nothing reached ConfigData or its save file.
            PanelMainViewModel viewModel = new PanelMainViewModel(new RegionManager(), null, null)
            {
                RuleName = "bad", Condition = "(", Index = "1", SelectRule = "@r:",
            };

            viewModel.AddConditionCommand.Execute();

            Assert.Empty(ConfigData.Configs);
            Assert.False(File.Exists(ConfigData.SavePath));
        }

        [Fact]
        public void FilterBroadcastsEachMatchingLineWithItsRuleKey()
        {
            PanelMainViewModel viewModel = CreateViewModel(Lines, Rules);
            ConcurrentQueue<string> received = new ConcurrentQueue<string>();
            ManualResetEventSlim done = new ManualResetEventSlim();
            // Records "key|line" for each broadcast. "END" is the last log line and only "end:0"
            // matches it, so its arrival marks the end of the run.
            Action<BroadcastEntity<string>> listener = entity =>
            {
                received.Enqueue(entity.MethodName + "|" + entity.MethodParams);
                if (entity.MethodName == "end:0")
                {
                    done.Set();
                }
            };
            Broadcast.AddListener(BroadcastDefine.ServerInfoBroadcast, listener);
            try
            {
                viewModel.DoCommand.Execute();
                Assert.True(done.Wait(TimeSpan.FromSeconds(10)));
            }
            finally
            {
                Broadcast.RemoveListener(BroadcastDefine.ServerInfoBroadcast, listener);
            }

            // Lines arrive in file order with the key of the rule that matched them; "4 WARN x"
            // and the "none" rule produce nothing.
            Assert.Equal(new[] { "info:0|1 INFO start", "err:2|2 ERROR disk", "info:0|3 INFO ERROR later", "end:0|END" }, received);
        }

        [Fact]
        public void UnreadableLogIsReportedAndTheNextFilterRuns()
        {
            PanelMainViewModel viewModel = CreateViewModel(Lines, Rules);
            FieldInfo logPath = typeof(PanelMainViewModel).GetField("_logPath", BindingFlags.NonPublic | BindingFlags.Instance);
            string path = (string)logPath.GetValue(viewModel);
            // Adding ".missing" points at a file that does not exist, so the run must report an
            // error through Growl whose message contains that path.
            logPath.SetValue(viewModel, path + ".missing");
            ManualResetEventSlim reported = new ManualResetEventSlim();
            ManualResetEventSlim done = new ManualResetEventSlim();
            Action<string, bool> growl = (message, isError) =>
            {
                if (isError && message.Contains(".missing"))
                {
                    reported.Set();
                }
            };
            Action<BroadcastEntity<string>> listener = entity =>
            {
                if (entity.MethodName == "end:0")
                {
                    done.Set();
                }
            };
            // The message bar hears Growl through an internal event of the stand-in.
            EventInfo received = typeof(HandyControl.Controls.Growl).GetEvent("Received", BindingFlags.NonPublic | BindingFlags.Static);
            // GetAddMethod(true) returns the non-public add accessor; the matching remove in
            // finally detaches the handler so later tests do not receive it.
            received.GetAddMethod(true).Invoke(null, new object[] { growl });
            Broadcast.AddListener(BroadcastDefine.ServerInfoBroadcast, listener);
            try
            {
                viewModel.DoCommand.Execute();
                Assert.True(reported.Wait(TimeSpan.FromSeconds(10)));

                // The failed run frees the filter again: a later run reads the log.
                logPath.SetValue(viewModel, path);
                DateTime until = DateTime.Now.AddSeconds(10);
                // DoCommand is retried every 200 ms for up to 10 seconds, so the test does not
                // depend on exactly when the failed run lets go of the filter.
                while (!done.IsSet && DateTime.Now < until)
                {
                    viewModel.DoCommand.Execute();
                    done.Wait(TimeSpan.FromMilliseconds(200));
                }
                Assert.True(done.IsSet);
            }
            finally
            {
                Broadcast.RemoveListener(BroadcastDefine.ServerInfoBroadcast, listener);
                received.GetRemoveMethod(true).Invoke(null, new object[] { growl });
            }
        }

        [Fact]
        public void ExportWritesMatchingLinesPerRuleBesideLog()
        {
            PanelMainViewModel viewModel = CreateViewModel(Lines, Rules);

            viewModel.ExportCommand.Execute();

            // The code joins the folder with "\\Result\\": a Result folder on Windows, part of the
            // names on Linux; the same string names the file on both.
            string toDir = Path.Combine(dir, "logs") + "\\Result\\";
            // Each file is named after the rule name plus index and holds that rule's matching
            // lines, each ending in "\n"; the "none" rule, with no matches, gets no file.
            Assert.Equal("2 ERROR disk\n", File.ReadAllText(toDir + "err2.txt"));
            Assert.Equal("1 INFO start\n3 INFO ERROR later\n", File.ReadAllText(toDir + "info0.txt"));
            Assert.False(File.Exists(toDir + "none0.txt"));
        }

        [Fact]
        public void MainWindowShowsAssemblyVersion()
        {
            // VersionInfo must equal the assembly version as a string.
            Assert.Equal(typeof(MainWindowViewModel).Assembly.GetName().Version.ToString(), new MainWindowViewModel().VersionInfo);
        }
    }
}
