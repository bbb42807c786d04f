/*
 * Drives the main panel: the user picks a log file and adds filter conditions to one
 * FilterBuilder, then either broadcasts each matching line or writes matches to one file per
 * condition. Each accepted condition opens or activates a tab in MainTabRegion keyed
 * "RuleName:Index", and ConfigData keeps the condition list so LoadFilterCommand can replay it.
 * Import must set _logPath before Do or Export can run, and both read the log line by line and
 * test every line against every key from GetComboKeyList. DoTask runs on a pool thread, while
 * Export runs inside the command itself.
 */
using CalraNor.Views.Common.Beans;
using FilterTool.Views;
using FilterTool.Views.Common;
using FilterTool.Views.Config;
using FilterTool.Views.ServerInfo;
using HandyControl.Controls;
using HandyControl.Data;
using Microsoft.Win32;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Events;
using Prism.Ioc;
using Prism.Mvvm;
using Prism.Regions;
using SimbaClient.Core.Constant;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows;
using FilterTool.Views.Ui;

namespace FilterTool.ViewModels
{
    public class PanelMainViewModel : BindableBase
    {
        private readonly IRegionManager _region;
        private readonly IContainerProvider _provider;
        private readonly IContainerExtension _container;
        private readonly FilterBuilder _filter;

        public List<ComboxItemBean> RuleList { get; set; } = FilterTools.GetTypes();

        /// <summary>
        /// Passed as FilterBuilderArgs.Rule each time a condition is added.
        /// </summary>
        public string SelectRule { get; set; } = "@=:";


        /// <summary>
        /// 日志文件路径
        /// </summary>
        private string _logPath;

        /// <summary>
        /// Guards DoTask against a second run; it is checked and set on a pool thread under
        /// _doLock, so two quick runs cannot both pass.
        /// </summary>
        private bool _isActionDo = false;

        private readonly object _doLock = new object();

        public PanelMainViewModel (IRegionManager regionManager, IContainerProvider provider,
            IContainerExtension container)
        {
            _region = regionManager;
            _provider = provider;
            _container = container;

            // This single builder holds the conditions for the panel's lifetime, and Add, Clear,
            // Load, Do and Export all share it.
            _filter = new FilterBuilder();
        }

        public string RuleName { get; set; }

        public string Condition { get; set; }

        public string Index { get; set; }

        private DelegateCommand _addConditionCommand;

        public DelegateCommand AddConditionCommand =>
            _addConditionCommand ?? (_addConditionCommand = new DelegateCommand(OnAddConditionCommand));

        private void OnAddConditionCommand ()
        {
            FilterBuilderArgs args = new FilterBuilderArgs
            {
                RuleName = RuleName,
                Condition = Condition,
                Index = Index,
                Rule = SelectRule,
            };
            // Only a condition the builder accepts gets a tab and is persisted.
            bool isSuccess = _filter.DoAddConditionClick(args);

            if (isSuccess)
            {
                // Index is set to "0" after args was built, so the tab key uses "0" while the
                // saved args keeps the empty or null value; e.g. RuleName "err" with an empty
                // Index opens tab "err:0".
                if (Index == null || Index.Equals(""))
                {
                    Index = "0";
                }

                // Navigate reuses a tab that already has this key, so adding the same name and
                // index again only activates it.
                Navigate($"{RuleName}:{Index}");

                ConfigData.AddConfig(args);
                // Saved after every successful add, so the list is on disk before the next command
                // runs.
                ConfigData.Save();
            }
        }

        private DelegateCommand _clearConditionCommand;

        public DelegateCommand ClearConditionCommand =>
            _clearConditionCommand ?? (_clearConditionCommand = new DelegateCommand(OnClearConditionCommand));

        void OnClearConditionCommand ()
        {
            // Empties the builder and then the persisted list, saving the empty list straight
            // away.
            _filter.BtnClearConditionClick();

            ConfigData.Configs.Clear();
            ConfigData.Save();
        }


        #region Command

        DelegateCommand<CancelRoutedEventArgs> _closingCmd;

        public DelegateCommand<CancelRoutedEventArgs> ClosingCmd =>
            _closingCmd ?? (_closingCmd = new DelegateCommand<CancelRoutedEventArgs>(Closing));


        DelegateCommand<RoutedEventArgs> _closedCmd;

        public DelegateCommand<RoutedEventArgs> ClosedCmd =>
            _closedCmd ?? (_closedCmd = new DelegateCommand<RoutedEventArgs>(Closed));

        #endregion

        /// <summary>
        /// Nothing is set on args, so this handler never cancels a close.
        /// </summary>
        private void Closing (CancelRoutedEventArgs args)
        {
        }

        private void Closed (RoutedEventArgs args)
        {
            var tabRegion = _region.Regions[RegionNames.MainTabRegion];

            // Removal relies on OriginalSource being the tab's view.
            if (args.OriginalSource != null)
            {
                tabRegion.Deactivate(args.OriginalSource);
                tabRegion.Remove(args.OriginalSource);
            }
        }

        /// <summary>
        /// The path is both the region key and the PanelServerInfo constructor argument, so each
        /// distinct "RuleName:Index" gets one view, created on first use and only activated
        /// afterwards; a null path does nothing.
        /// </summary>
        void Navigate (string navigatePath)
        {
            if (navigatePath != null)
            {
                var tabRegion = _region.Regions[RegionNames.MainTabRegion];
                object view = tabRegion.GetView(navigatePath);
                if (view == null)
                {
                    view = new PanelServerInfo(navigatePath);
                    tabRegion.Add(view, navigatePath);
                }

                tabRegion.Activate(view);
            }
        }

        private DelegateCommand _importCommand;

        public DelegateCommand ImportCommand =>
            _importCommand ?? (_importCommand = new DelegateCommand(OnImportCommand));

        void OnImportCommand ()
        {
            string logPath = OpenFile();

            // OpenFile returns "" on cancel, an empty selection, a missing file or an exception,
            // so all of those end here and the previous _logPath stays in place.
            if (logPath == null || logPath.Equals(""))
            {
                Growl.Error("元文件打开失败!");
                return;
            }

            _logPath = logPath;
            Growl.Success("元文件:" + _logPath);
        }


        private DelegateCommand _loadFilterCommand;
        public DelegateCommand LoadFilterCommand =>
            _loadFilterCommand ?? (_loadFilterCommand = new DelegateCommand(OnLoadFilterCommand));

        void OnLoadFilterCommand ()
        {
            InitFilters();
        }

        /// <summary>
        /// 初始化缓存的过滤条件
        /// </summary>
        private void InitFilters ()
        {
            // Replays every saved condition through the builder without saving again; entries the
            // builder rejects are skipped.
            foreach (var args in ConfigData.Configs)
            {
                bool isSuccess = _filter.DoAddConditionClick(args);

                if (isSuccess)
                {
                    if (args.Index == null || args.Index.Equals(""))
                    {
                        // args is the object held in ConfigData.Configs, so the "0" stays on that
                        // cached entry.
                        args.Index = "0";
                    }

                    Navigate($"{args.RuleName}:{args.Index}");
                }
            }
        }


        private DelegateCommand _doCommand;

        public DelegateCommand DoCommand =>
            _doCommand ?? (_doCommand = new DelegateCommand(OnDoCommand));

        void OnDoCommand ()
        {
            // The command returns at once and the whole scan, checks included, runs on a pool
            // thread.
            ThreadPool.QueueUserWorkItem(DoTask);
        }


        /// <summary>
        /// 过滤
        /// </summary>
        void DoTask (object command)
        {
            lock (_doLock)
            {
                if (_isActionDo)
                {
                    Growl.Error("操作正在进行");
                    return;
                }

                _isActionDo = true;
            }

            DateTime start = DateTime.Now;

            // Each early return clears _isActionDo itself, because the reset at the end is reached
            // only after the try block.
            if (_logPath == null || _logPath.Equals(""))
            {
                Growl.Error("文件路径为空!");
                _isActionDo = false;
                return;
            }

            // Every line is tested against every key, so a line matching two conditions is
            // broadcast twice, once per filter name.
            ICollection<string> keyList = _filter.GetComboKeyList();
            if (keyList.Count < 1)
            {
                Growl.Error("无筛选条件");
                _isActionDo = false;
                return;
            }

            // A log that cannot be read is reported, and _isActionDo is reset below all the same.
            try
            {
                StreamReader file = new StreamReader(_logPath, Encoding.UTF8);
                string text = null;
                while ((text = file.ReadLine()) != null)
                {
                    foreach (var filterName in keyList)
                    {
                        if (_filter.CheckReceive(filterName, text))
                        {
                            // Each message carries the filter name and the raw line and is sent
                            // from this pool thread.
                            CalraNor.Common.Utils.Broadcast.PushBroadcast<BroadcastEntity<string>>(
                                BroadcastDefine.ServerInfoBroadcast, new BroadcastEntity<string>(filterName, text));
                        }
                    }
                }

                file.Close();

                DateTime end = DateTime.Now;
                // Invariant culture keeps a dot as the decimal separator in the elapsed seconds.
                Growl.Success("解析已完成! 耗时：" + end.Subtract(start).TotalSeconds.ToString(CultureInfo.InvariantCulture));
            }
            catch (Exception e)
            {
                Growl.Error("执行错误发生异常:" + e.Message);
            }

            _isActionDo = false;
        }



        private DelegateCommand _exportCommand;

        public DelegateCommand ExportCommand =>
            _exportCommand ?? (_exportCommand = new DelegateCommand(OnExportCommand));

        void OnExportCommand ()
        {

            DateTime start = DateTime.Now;



            if (_logPath == null || _logPath.Equals(""))
            {
                Growl.Error("文件路径为空!");
                return;
            }

            // Results go to a Result folder next to the log; e.g. C:\logs\a.log writes into
            // C:\logs\Result\.
            string toDir = Path.GetDirectoryName(_logPath) + "\\Result\\";
            if (!Directory.Exists(toDir))
            {
                Directory.CreateDirectory(toDir);
            }


            try
            {
                // There is no busy flag here, and the whole log is processed before the command
                // returns.
                ICollection<string> keyList = _filter.GetComboKeyList();
                if (keyList.Count < 1)
                {
                    Growl.Error("无筛选条件");
                    return;
                }

                StreamReader file = new StreamReader(_logPath, Encoding.UTF8);




                //每个条件的文件流
                Dictionary<string, FileStream> fileStreamMap = new Dictionary<string, FileStream>();
                //每个条件的写入流
                Dictionary<string, StreamWriter> streamWriters = new Dictionary<string, StreamWriter>();


                string text = null;
                while ((text = file.ReadLine()) != null)
                {
                    foreach (var filterName in keyList)
                    {
                        if (_filter.CheckReceive(filterName, text))
                        {
                            // Output files are opened on a condition's first match, so a condition
                            // with no matches makes no file, and FileMode.Create overwrites a file
                            // from an earlier export.
                            if (!fileStreamMap.ContainsKey(filterName))
                            {
                                // Colons are removed from the key for the file name; a key like
                                // "err:0" becomes err0.txt.
                                fileStreamMap.Add(filterName, new FileStream(toDir + filterName.Replace(":", "") + ".txt", FileMode.Create));
                            }
                            FileStream outputFile = fileStreamMap[filterName];

                            if (!streamWriters.ContainsKey(filterName))
                            {
                                streamWriters.Add(filterName, new StreamWriter(outputFile, Encoding.GetEncoding("UTF-8")));
                            }
                            StreamWriter streamWriter = streamWriters[filterName];
                            // ReadLine strips line endings, so every line is written back with a
                            // plain \n.
                            streamWriter.Write(text + "\n");

                        }
                    }
                }

                // Writers are flushed and closed first so buffered text reaches each FileStream
                // before the streams are closed.
                foreach (var streamWriter in streamWriters.Values)
                {
                    streamWriter.Flush();
                    streamWriter.Close();
                }
                foreach (var outputFile in fileStreamMap.Values)
                {
                    outputFile.Close();
                }
                file.Close();
                Growl.Success("操作已完成");
            }
            catch (Exception e)
            {
                Growl.Error("执行错误发生异常:" + e.Message);
            }

            // The elapsed time is shown even after a caught exception, but not after the early
            // returns above.
            DateTime end = DateTime.Now;
            Growl.Success("解析已完成! 耗时：" + end.Subtract(start).TotalSeconds.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Returns the full path of an existing file picked in a dialog that opens on the desktop,
        /// or "" for cancel, an empty path, a missing file or an exception; it never returns null.
        /// </summary>
        string OpenFile ()
        {

            try
            {//定义打开文件类型变量

                OpenFileDialog openFileDialog = new OpenFileDialog();
                openFileDialog.RestoreDirectory = true;
                openFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                // ShowDialog returns bool?, and false or null both fall through to the final empty
                // return.
                bool? result = openFileDialog.ShowDialog();
                if (result == true)        //注意判断值是true而不是“确定”
                {
                    string filepath = openFileDialog.FileName;
                    if (filepath.Equals(""))
                    {
                        Growl.Error("选择路径不能为空!");
                        return "";
                    }

                    FileInfo fileInfo = new FileInfo(filepath);
                    if (fileInfo.Exists)
                    {
                        return fileInfo.FullName;
                    }
                }
            }
            catch (Exception e)
            {
                Growl.Error("文件发生异常:" + e.Message);
            }

            return "";


        }
    }
}
