/*
 * Browses an FTP server as a grid of clickable items and collects files to download by matching
 * parts of their names against PLC IDs and barcodes. Init creates the FtpUtil and lists the root.
 * Double-clicking a folder item replaces the grid with that folder's listing, and double-clicking
 * a file item shows it as an image. Both download methods first reset the shared plcIds, barcodes
 * and downloadList fields and fill the match lists. They then call GetFile, which walks the server
 * recursively and appends matching paths to downloadList, and finally download each path. Init
 * must run first, because every FTP call goes through the ftp field.
 */
using CalraNor.Common.Bean;
using CalraNor.Common.Utils;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CalraNor.Views.Common;
using CalraNor.Views.Items;
using CalraNor.Common.Log;

namespace CalraNor.Views.Panels.Controls
{
    /// <summary>
    /// PanelFtpControl.xaml 的交互逻辑
    /// </summary>
    public partial class PanelFtpControl : UserControl
    {
        /// <summary>
        /// Created on first read using an unlocked null check. The constructor builds WPF content,
        /// so that first read has to happen on a UI (STA) thread.
        /// </summary>
        private static PanelFtpControl instance;
        public static PanelFtpControl Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new PanelFtpControl();
                }
                return instance;
            }
        }

        /// <summary>
        /// Slot values with their last two characters removed. GetFile compares them with the
        /// fourth underscore-separated part of each file name, after trimming that part the same
        /// way.
        /// </summary>
        private List<string> plcIds = new List<string>();

        /// <summary>
        /// Compared with the fifth name part after its extension is dropped.
        /// </summary>
        private List<string> barcodes = new List<string>();

        /// <summary>
        /// Paths gathered by GetFile and read by the download loops.
        /// </summary>
        private List<string> downloadList = new List<string>();

        // Ftp工具类
        FtpUtil ftp = null;

        private PanelFtpControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="ip"></param>
        /// <param name="username"></param>
        /// <param name="password"></param>
        public void Init(string ip, string username, string password)
        {
            // Calling Init again adds the new root listing to whatever FileList already holds,
            // because nothing is cleared on this path.
            ftp = new FtpUtil(ip, username, password);
            LoadFiles("");
        }

        /// <summary>
        /// 加载文件列表
        /// </summary>
        /// <param name="path"></param>
        private void LoadFiles(string path)
        {
            List<FileBean> list = ftp.GetFilesDetailList(path);
            if (list == null) return;
            foreach (FileBean fb in list)
            {
                // Browse paths use backslashes. For example, folder A under the root "" becomes
                // "\A", and file B inside it becomes "\A\B". These are the paths the double-click
                // handlers pass back to FtpUtil.
                string newPath = path + @"\" + fb.Name;
                // Only a Type of exactly "file" gets a picture icon, and every other entry is
                // shown as a folder. GetFile instead tests Type with Contains("file").
                if (fb.Type == "file")
                {
                    string name = fb.Name;
                    CreateFileIcon(name, newPath);
                }
                else
                {
                    CreateDirIcon(fb.Name, newPath);
                }
            }
        }
        
        /// <summary>
        /// 创建文件夹图标
        /// </summary>
        /// <param name="name"></param>
        /// <param name="path"></param>
        private void CreateDirIcon(string name, string path)
        {
            FtpFileItem item = new FtpFileItem(name, path, StyleManage.Instance.GetIconByName("Folder.png"));
            item.MouseDoubleClick += new MouseButtonEventHandler(Dir_MouseDoubleClick);
            FileList.Children.Add(item);
        }

        /// <summary>
        /// 创建文件图标
        /// </summary>
        /// <param name="name"></param>
        /// <param name="path"></param>
        private void CreateFileIcon(string name, string path)
        {
            FtpFileItem item = new FtpFileItem(name, path, StyleManage.Instance.GetIconByName("Picture.png"));
            item.MouseDoubleClick += new MouseButtonEventHandler(File_MouseDoubleClick);
            FileList.Children.Add(item);
        }

        private void File_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (sender is FtpFileItem)
            {
                FtpFileItem item = sender as FtpFileItem;
                Image image = new Image();
                // The item's backslash path is passed unchanged to FtpUtil, and the result is
                // shown in a 1500×1000 dialog.
                image.Source = ftp.GetFileIcon(item.GetPath());
                DialogTools.ShowCustomDialog(image, 1500, 1000);
            }
        }

        /// <summary>
        /// 文件夹双击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Dir_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (sender is FtpFileItem)
            {
                FtpFileItem item = sender as FtpFileItem;
                // The grid is emptied first so the old listing does not mix with the folder's
                // contents.
                FileList.Children.Clear();
                LoadFiles(item.GetPath());
            }
        }

        private void Clear()
        {
            plcIds.Clear();
            barcodes.Clear();
            // A new list, so a download still running keeps the list it walks.
            downloadList = new List<string>();
        }

        /// <summary>
        /// 下载图片根据条码
        /// </summary>
        /// <param name="barcode"></param>
        /// <param name="localPath"></param>
        public void DownloadImageByBarcode(string barcode, string localPath)
        {
            // Previous matches are reset before the new barcode is added. plcIds stays empty, so
            // only the barcode can produce a match.
            Clear();
            barcodes.Add(barcode);
            // Vague (OR) matching is needed here: with AND matching and an empty plcIds list, no
            // file could ever match.
            GetFile("", true);
            string msg = "error";
            // The downloads run one after another on the calling thread.
            foreach (string filePath in downloadList)
            {
                ftp.Download(localPath, filePath, out msg);
            }
        }

        /// <summary>
        /// 下载图片根据料位
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="plcIdName"></param>
        /// <param name="barcodeName"></param>
        /// <param name="localPath"></param>
        public void DownloadImageBySlot(DataTable dt, string plcIdName, string barcodeName, string localPath)
        {
            try
            {
                Clear();
                if (dt == null || dt.Rows.Count < 1)
                {
                    return;
                }
                foreach (DataRow row in dt.Rows)
                {
                    string plcId = row[plcIdName].ToString();
                    // This is the same two-character trim GetFile applies to the name part, so
                    // both sides compare alike. A value shorter than two characters throws and is
                    // caught below.
                    plcId = plcId.Substring(0, plcId.Length - 2);
                    plcIds.Add(plcId);
                    barcodes.Add(row[barcodeName].ToString());
                }
                // Matching uses OR, so a file is queued when its slot or its barcode appears in
                // any row, not only when both come from the same row.
                GetFile("", true);
                // The FTP scan happens on the caller's thread, and only the downloads move to the
                // thread pool, with localPath passed as the callback state.
                ThreadPool.QueueUserWorkItem(new WaitCallback(DoDownloadTask), localPath);
            }
            catch (Exception e)
            {
                Logger.LogError("DownloadImageBySlot", "下载图片发生异常：" + e.Message);
            }
        }

        /// <summary>
        /// 执行文件下载
        /// </summary>
        /// <param name="command"></param>
        private void DoDownloadTask(object command)
        {
            try
            {
                string msg = "error";
                foreach (string filePath in downloadList)
                {
                    // command is the localPath that DownloadImageBySlot queued.
                    ftp.Download(command.ToString(), filePath, out msg);
                }
            }
            catch (Exception e)
            {
                // The first failure stops the remaining downloads and is only logged.
                Logger.LogError("DoDownloadTask", "下载图片任务中发生异常：" + e.Message);
            }
        }

        /// <summary>
        /// Walks the tree from filePath, where an empty value means the root. Each file that
        /// matches is appended to downloadList. With vague set, either the PLC ID or the barcode
        /// may match; without it, both must match.
        /// </summary>
        public void GetFile(string filePath, bool vague)
        {
            List<FileBean> list;
            if(Util.IsNull(filePath))
            {
                list = ftp.GetFileList();
            }
            else
            {
                list = ftp.GetFileList(filePath);
            }
            
            if (list == null) return;
            foreach (FileBean fb in list)
            {
                if (fb.Type.Contains("file"))
                {
                    // Example: "X_T_S_A0101_BC123.jpg" gives the PLC ID "A0101", trimmed to "A01",
                    // and the barcode "BC123". A name with fewer than five parts throws out of
                    // this method.
                    string[] nameParts = fb.Name.Split('_');  //资产描述_时间_侧面_料位_条码
                    string plcId = nameParts[3];
                    plcId = plcId.Substring(0, plcId.Length - 2);
                    string barcode = nameParts[4].Split('.')[0];
                    bool isDownload = false;
                    if (vague)
                    {
                        isDownload = plcIds.Contains(plcId) || barcodes.Contains(barcode);
                    }
                    else
                    {
                        isDownload = plcIds.Contains(plcId) && barcodes.Contains(barcode);
                    }
                    if (isDownload)
                    {
                        // Scan paths use forward slashes, so a root file becomes "/name" and a
                        // file in folder D becomes "/D/name".
                        downloadList.Add(filePath + @"/" + fb.Name);
                    }
                }
                else
                {
                    // Every entry that is not a file is treated as a folder and scanned with the
                    // same mode.
                    GetFile(filePath + @"/" + fb.Name, vague);
                }
            }
        }

        private void BtnConfirm_Click(object sender, RoutedEventArgs e)
        {

        }

        private void BtnDownLoad_Click(object sender, RoutedEventArgs e)
        {
            
        }

        private void BtnRefresh_Click(object sender, RoutedEventArgs e)
        {
            
        }
    }
}
