/*
 * Shows pictures from an FTP server whose file names match a list of search conditions. A search,
 * started by the helper or by one of the buttons, first stores the FTP client, the conditions and
 * the path. It then sets the lock, shows the progress mask and hands the work to a thread-pool
 * task. That task walks the remote folders through GetFile and collects matching remote paths in
 * downloadList. It then empties this panel's temp folder and downloads every match into it. When
 * the task ends, it returns to the UI thread through DoOtherThreadTask, which either lists the
 * downloaded files and shows the first one, or only unlocks; while isLock is set, each button
 * refuses to start and shows an "operation in progress" prompt.
 */
using Microsoft.Win32;
using CalraNor.Common.Bean;
using CalraNor.Common.Log;
using CalraNor.Common.Utils;
using CalraNor.Views.Dialog;
using CalraNor.Views.Items;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace CalraNor.Views.Panels.Controls.Picture
{
    /// <summary>
    /// Interaction logic for PanelPicture.xaml 图片面板
    /// </summary>
    public partial class PanelPicture : UserControl
    {
        //面板名称
        private const string PANEL_NAME_BASE = "SortPicture";
        /// <summary>
        /// PANEL_NAME is "SortPicture" plus the constructor's panelName when that is not null; for
        /// example, "A" gives "SortPictureA".
        /// </summary>
        public string PANEL_NAME = PANEL_NAME_BASE;

        //临时图片保存文件夹
        public const string BASE_TEMP_DIR = "temp/";
        /// <summary>
        /// Per-instance download folder, built in the constructor as "temp/" plus a code from
        /// StringUtil.GenerateCheckCode(20) plus "/". It is emptied before each download, read to
        /// build the file list, and deleted when the control unloads.
        /// </summary>
        private string TEMP_DIR;

        private FtpUtil ftp = null;                             //ftp客户端
        /// <summary>
        /// Filled by GetFile on the worker thread with the remote paths of matching files. Clear
        /// empties it at the start of each search, so a "no picture found" result refers to the
        /// latest search only.
        /// </summary>
        private List<string> downloadList;                      //需要下载到本地的图片ftp路径
        /// <summary>
        /// Set by SearchPacture and passed back in by the rigorous, global and change-path
        /// searches, so they repeat the same conditions.
        /// </summary>
        private List<string> conditions;                        //检索字符

        /// <summary>
        /// Remote folder of the last search; the change-path dialog also shows it as its starting
        /// text.
        /// </summary>
        private string path;
        public string Path
        {
            get
            {
                return path;
            }
        }

        /// <summary>
        /// Chooses where the next search starts: false searches below path, true searches from the
        /// FTP root. It is kept so that SearchPactureByPath repeats the same mode.
        /// </summary>
        private bool isGlobal;
        /// <summary>
        /// Set by Lock and cleared only by UnLock. Every button handler checks it first, so a
        /// second operation cannot start while a search or a copy is running.
        /// </summary>
        private bool isLock;

        public PanelPicture(string panelName)
        {
            InitializeComponent();

            if (!Util.IsNull(panelName))
            {
                PANEL_NAME = PANEL_NAME_BASE + panelName;
            }

            // The delegate must exist before any search starts, since DoOtherThreadTask re-invokes
            // itself through it when it is called from the worker thread.
            delDoOtherThreadTask = new DelDoOtherThreadTask(DoOtherThreadTask);
            TEMP_DIR = BASE_TEMP_DIR + StringUtil.GenerateCheckCode(20) + "/";
            Init();
        }

        /// <summary>
        /// Signature that lets Dispatcher.Invoke call DoOtherThreadTask; element is passed along
        /// but never read.
        /// </summary>
        delegate void DelDoOtherThreadTask(UIElement element, string key, string value);
        DelDoOtherThreadTask delDoOtherThreadTask;
        /// <summary>
        /// 执行线程操作
        /// </summary>
        /// <param name="element"></param>
        /// <param name="key"></param>
        private void DoOtherThreadTask(UIElement element, String key, string value)
        {
            // When the thread-pool task calls this, CheckAccess is false, so the same key is sent
            // synchronously to the UI thread and handled on that second pass; only that pass
            // touches the controls.
            if (!this.CheckAccess())
            {
                //如果调用是从不是创建控件的线程访问它，需用Invoke方法
                this.Dispatcher.Invoke(delDoOtherThreadTask, element, key, value);
            }
            else
            {
                // "ShowImage" builds the file list and then unlocks, while "UnLock" only unlocks;
                // any other key does nothing.
                switch (key)
                {
                    case "ShowImage":
                        //显示图片
                        ReadImageByLocal();
                        break;

                    case "UnLock":
                        //解锁
                        UnLock();
                        break;
                }
            }
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public void Init()
        {
            downloadList = new List<string>();
            
        }

        /// <summary>
        /// 查找并获取图片
        /// </summary>
        /// <param name="remotePath"></param>
        /// <param name="localPath"></param>
        private void GetImage(string remotePath, string localPath)
        {
            // Runs the search and the download off the UI thread. Both paths travel as one string
            // array, with index 0 the remote folder and index 1 the local folder.
            ThreadPool.QueueUserWorkItem(new WaitCallback(DoSearchFileTask), new string[] { remotePath, localPath });
        }

        /// <summary>
        /// INJECT - SEARCH FILE TASK
        /// </summary>
        /// <param name="command"></param>
        private void DoSearchFileTask(object command)
        {
            string[] param = command as string[];

            // Always a strict search here, so a file name must contain every condition; matches
            // are appended to downloadList.
            GetFile(param[0].ToString(), false);

            if (downloadList.Count < 1)
            {
                DialogTools.ShowPromptDialog(LanguagesHelper.GetString("NoFoundPicture", "未找到相关图片"));
                //显示 未找到相关图片
                DoOtherThreadTask(null, "UnLock", null);
            }
            else
            {
                try
                {
                    // The temp folder is emptied first, so the list built afterwards shows only
                    // this search's downloads.
                    bool result = ClearImageDir();

                    if (!result)
                    {
                        DialogTools.ShowPromptDialog(LanguagesHelper.GetString("InitFolderError", "初始化环境失败， 无法清空temp文件夹， 请检查后重试"));
                        //初始化环境失败， 无法清空temp文件夹， 请检查后重试
                        DoOtherThreadTask(null, "UnLock", null);
                        return;
                    }

                    string err = "error";

                    foreach (string item in downloadList)
                    {
                        // Each remote path is downloaded into the local folder and the err output
                        // is not checked. An exception stops the remaining downloads, but control
                        // still reaches ShowImage below.
                        ftp.Download(param[1], item, out err);
                    }
                }
                catch (Exception e)
                {
                    Logger.LogError("DoDownloadTask", "An exception occurred during the download image task：" + e.Message);
                }

                // Runs even after a download exception, so whatever did arrive is listed and the
                // panel is unlocked.
                DoOtherThreadTask(null, "ShowImage", null);
            }
        }

        /// <summary>
        /// 锁定
        /// </summary>
        /// <param name="showLoading"></param>
        private void Lock(bool showLoading, bool isClear)
        {
            // showLoading swaps the picture for the progress mask, and isClear also empties the
            // picture and the file list. Callers that pass false for both still block the other
            // buttons through isLock.
            isLock = true;

            if (showLoading)
            {
                MaskProgress.Visibility = Visibility.Visible;
                ImgShow.Visibility = Visibility.Hidden;
            }

            if (isClear)
            {
                ImgShow.Clear();
                FileList.Children.Clear();
                FileList.Visibility = Visibility.Hidden;
            }
            
        }

        /// <summary>
        /// 解锁
        /// </summary>
        private void UnLock()
        {
            isLock = false;
            MaskProgress.Visibility = Visibility.Hidden;
            ImgShow.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// 读取本地图片
        /// </summary>
        private void ReadImageByLocal()
        {
            try
            {
                //检索文件
                DirectoryInfo di = new DirectoryInfo(TEMP_DIR);

                // A missing folder leaves nothing to list, but the panel is still unlocked.
                if (!di.Exists)
                {
                    UnLock();
                    return;
                }

                foreach (FileInfo fi in di.GetFiles())
                {
                    Border border = new Border()
                    {
                        BorderThickness = new Thickness(0, 0, 0, 1),
                        BorderBrush = Brushes.Gray
                    };

                    TextBlock block = new TextBlock();
                    block.Text = fi.Name;
                    block.Padding = new Thickness(5);
                    // Tag keeps the full local path, which Image_MouseDown hands to the viewer,
                    // while Text holds only the file name.
                    block.Tag = fi.FullName;
                    block.Margin = new Thickness(5);
                    block.Cursor = Cursors.Hand;
                    block.MouseDown += Image_MouseDown;

                    border.Child = block;

                    FileList.Children.Add(border);

                    // Only the first file is shown automatically; the later files appear only as
                    // list entries.
                    if (ImgShow.GetImageSource() == null)
                    {
                        ImgShow.SetImageSource(fi.Name, fi.FullName);
                    }
                }

                // A single file needs no list to pick from, so the list stays hidden below two
                // files; three files, for example, make it visible.
                if (di.GetFiles().Length < 2)
                {
                    FileList.Visibility = Visibility.Hidden;
                }
                else
                {
                    FileList.Visibility = Visibility.Visible;
                }
            }
            catch (Exception e)
            {
                Logger.LogError("ReadImageByLocal", "An exception occurred while reading the cache directory");
            }

            // Runs after success and after a logged exception alike, so this method never leaves
            // the panel locked.
            UnLock();
        }

        /// <summary>
        /// 点击图片
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Image_MouseDown(object sender, MouseButtonEventArgs e)
        {
            TextBlock tag = sender as TextBlock;

            if (tag == null) return;

            ImgShow.SetImageSource(tag.Text, tag.Tag.ToString());
        }

        /// <summary>
        /// 清除缓存文件夹数据
        /// </summary>
        private bool ClearImageDir()
        {
            try
            {
                // Only files are removed and subfolders stay; a missing folder is created so the
                // downloads have a target. Any exception is logged and returns false, which makes
                // DoSearchFileTask stop and unlock.
                DirectoryInfo di = new DirectoryInfo(TEMP_DIR);
                if (di.Exists)
                {
                    foreach (FileInfo fi in di.GetFiles())
                    {
                        fi.Delete();
                    }
                }
                else
                {
                    di.Create();
                }

                return true;
            }
            catch (Exception e)
            {
                Logger.LogError("RemoveImageByLocal", "An exception occurred when deleting the cache directory file");
                return false;
            }
        }

        /// <summary>
        /// 检索文件
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="vague"></param>
        private void GetFile(string filePath, bool vague)
        {
            List<FileBean> files;

            // A null or empty path lists the FTP root, which is how a global search starts.
            if (Util.IsNull(filePath))
            {
                files = ftp.GetFilesDetailList();
            }
            else
            {
                files = ftp.GetFilesDetailList(filePath);
            }

            // A null listing ends this folder without adding anything, and the caller goes on with
            // the sibling entries.
            if (files == null) return;

            foreach (FileBean item in files)
            {
                // Entries whose Type does not contain "file" are treated as folders and searched
                // recursively.
                if (item.Type.Contains("file"))
                {
                    //如果是文件
                    bool contains = false;

                    try
                    {
                        // In vague mode the loop stops at the first condition found, leaving
                        // contains true. In strict mode it stops at the first condition missing,
                        // leaving contains false, so contains stays true only when all conditions
                        // match. For example, with conditions "A" and "B" and the name "A_1.jpg",
                        // vague stops at "A" with true, while strict stops at "B" with false.
                        foreach (string value in conditions)
                        {
                            contains = item.Name.Contains(value);

                            if (vague)
                            {
                                //模糊检索
                                if (contains) break;
                            }
                            else
                            {
                                //严格检索
                                if (!contains) break;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        Logger.LogError("GetFile", "Download Ftp file error：" + e.Message);
                    }

                    if ((vague && contains) || (!vague && contains))
                    {
                        // The folder and name are joined with "/", so folder "img" and "x.jpg"
                        // give "img/x.jpg". In a global search the root folder is "", so the same
                        // file at the top level gives "/x.jpg".
                        downloadList.Add(filePath + "/" + item.Name);
                    }
                }
                else
                {
                    //如果是文件夹
                    GetFile(filePath + "/" + item.Name, vague);
                }
            }
        }

        /// <summary>
        /// Clear
        /// </summary>
        private void Clear()
        {
            // Runs before each search and on unload, and resets the viewer as well as the list.
            downloadList.Clear();
            FileList.Children.Clear();

            FileList.Visibility = Visibility.Hidden;
            ImgShow.Reset();
        }

        /// <summary>
        /// 设置测试图片
        /// </summary>
        /// <param name="path"></param>
        public void SetTestImage(string path)
        {
            // Shows a local image file directly, bypassing FTP and the temp folder, and leaves
            // isLock untouched.
            MaskProgress.Visibility = Visibility.Hidden;
            ImgShow.Visibility = Visibility.Visible;
            ImgShow.SetImageSource("Test", path);
        }

        /// <summary>
        /// 重新搜索
        /// </summary>
        /// <param name="newPath"></param>
        public void SearchPactureByPath(string newPath)
        {
            // Called by the change-path dialog: repeats the last search with its client,
            // conditions and mode, but with newPath, which then becomes the stored path.
            SearchPacture(ftp, conditions, newPath, isGlobal);
        }

        /// <summary>
        /// 检索图片
        /// </summary>
        /// <param name="ftp"></param>
        /// <param name="conditions"></param>
        /// <param name="path"></param>
        /// <param name="isGlobal"></param>
        public void SearchPacture(FtpUtil ftp, List<string> conditions, string path, bool isGlobal)
        {
            // Empty conditions are refused before anything is locked or cleared, so the previous
            // results stay on screen.
            if (conditions == null || conditions.Count < 1)
            {
                DialogTools.ShowPromptDialog(LanguagesHelper.GetString("ConditionCantBeNull", "搜索条件不能为空！"));
                return;
            }

            //搜索前准备
            Lock(true, false);
            // Empties downloadList before the worker thread starts appending to it.
            Clear();
            
            //对象赋值
            this.path = path;
            this.conditions = conditions;
            this.ftp = ftp;

            if (!isGlobal)
            {
                // The local target is always this panel's own temp folder.
                GetImage(path, TEMP_DIR);
            }
            else
            {
                GetImage("", TEMP_DIR);
            }
        }

        /// <summary>
        /// 下载图片
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnDownLoad_Click(object sender, RoutedEventArgs e)
        {
            if (isLock)
            {
                DialogTools.ShowPromptDialog(LanguagesHelper.GetString("OtherOperations", "其他操作正在进行"));
                return;
            }

            // Only isLock is set here; the mask stays hidden while the folder dialog is open.
            Lock(false, false);

            try
            {
                System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog();

                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    if (Util.IsNull(dialog.SelectedPath))
                    {
                        DialogTools.ShowPromptDialog(LanguagesHelper.GetString("PathCantBeNull", "选择路径不能为空!"));
                        UnLock();
                        return;
                    }

                    string savePath = dialog.SelectedPath;

                    DirectoryInfo fileDir = new DirectoryInfo(TEMP_DIR);

                    if (fileDir.Exists)
                    {
                        // Nothing is copied when the temp folder is missing or empty. Files
                        // already in the chosen folder with the same names are overwritten,
                        // because Copy is called with overwrite true.
                        if (fileDir.GetFiles().Length != 0)
                        {
                            DirectoryInfo userDir = new DirectoryInfo(savePath);

                            if (!userDir.Exists) userDir.Create();

                            foreach (FileInfo fileinfo in fileDir.GetFiles())
                            {
                                File.Copy(fileinfo.FullName, savePath + "\\" + fileinfo.Name, true);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogError("BtnDownLoad_Click", "An exception occurred when dumping pictures:" + ex.Message);
            }

            UnLock();
        }

        /// <summary>
        /// 精准检索
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnRigour_Click(object sender, RoutedEventArgs e)
        {
            if (isLock)
            {
                DialogTools.ShowPromptDialog(LanguagesHelper.GetString("OtherOperations", "其他操作正在进行"));
                return;
            }

            // Repeats the search below the stored path instead of from the root.
            isGlobal = false;
            SearchPacture(ftp, conditions, path, isGlobal);
        }

        /// <summary>
        /// 全局检索
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnGlobal_Click(object sender, RoutedEventArgs e)
        {
            if (isLock)
            {
                DialogTools.ShowPromptDialog(LanguagesHelper.GetString("OtherOperations", "其他操作正在进行"));
                return;
            }

            // A global search runs only after the user confirms with OK; any other answer leaves
            // isGlobal unchanged.
            Dialog.Type.DialogResult result = DialogTools.ShowConfirmDialog(LanguagesHelper.GetString("GlobalFindPrompt", "全局查找可能会非常慢，不推荐使用， 是否继续?"), Dialog.Type.DialogTypes.OK_CACEL);

            if (result == Dialog.Type.DialogResult.OK)
            {
                isGlobal = true;
                SearchPacture(ftp, conditions, path, isGlobal);
            }
        }

        /// <summary>
        /// 重置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnReset_Click(object sender, RoutedEventArgs e)
        {
            if (isLock)
            {
                DialogTools.ShowPromptDialog(LanguagesHelper.GetString("OtherOperations", "其他操作正在进行"));
                return;
            }

            // Rebuilds the view from the files already in the temp folder, without downloading
            // again. The list and picture are cleared first so that no entry is added twice.
            Lock(true, true);
            ImgShow.Reset();
            ReadImageByLocal();
            UnLock();
        }
        
        /// <summary>
        /// 翻转图片
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnTurn_Click(object sender, RoutedEventArgs e)
        {
            if (isLock)
            {
                DialogTools.ShowPromptDialog(LanguagesHelper.GetString("OtherOperations", "其他操作正在进行"));
                return;
            }

            Lock(false, false);
            ImgShow.Turn();
            UnLock();
        }

        /// <summary>
        /// 关闭面板
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            //清除图片
            ClearImageDir();

            //关闭面板
            try
            {
                // ClearImageDir above has already removed the files, so this Delete works on an
                // empty folder. If subfolders remain, Delete throws, and the exception is logged.
                DirectoryInfo di = new DirectoryInfo(TEMP_DIR);
                if (di.Exists)
                {
                    di.Delete();
                }
            }
            catch (Exception ex)
            {
                Logger.LogError("Unloaded", "An exception occurred while deleting the cache directory");
            }

            Clear();
        }

        /// <summary>
        /// 修改检索路径
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnChangePath_Click(object sender, RoutedEventArgs e)
        {
            if (isLock)
            {
                DialogTools.ShowPromptDialog(LanguagesHelper.GetString("OtherOperations", "其他操作正在进行"));
                return;
            }

            // Because SearchPactureByPath reuses isGlobal, resetting it makes the new path from
            // the dialog be searched below that path, not from the root.
            isGlobal = false;

            DialogPicturePath dialogPicturePath = new DialogPicturePath(this);
            DialogTools.ShowCustomDialog(dialogPicturePath, 300, 200);
        }
    }
}
