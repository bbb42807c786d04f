using CalraNor.Common.Bean;
using CalraNor.Common.Log;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Media.Imaging;

namespace CalraNor.Common.Utils
{
    /// <summary>
    /// Ftp工具类：文件列表、详细列表、下载。路径可用“/”或“\”分隔，相对Ftp根目录。
    /// </summary>
    public class FtpUtil
    {
        /// <summary>
        /// 文件类型
        /// </summary>
        private const string TYPE_FILE = "file";

        /// <summary>
        /// 文件夹类型
        /// </summary>
        private const string TYPE_DIR = "dir";

        /// <summary>
        /// 请求超时（毫秒）
        /// </summary>
        private const int TIMEOUT = 10000;

        // Unix格式：drwxr-xr-x 2 user group 4096 Jan 01 12:00 name
        private static readonly Regex unixLine = new Regex(
            @"^([\-dlbcps])\S{9}\S*\s+\d+\s+\S+\s+\S+\s+\d+\s+\w{3}\s+\d{1,2}\s+(?:\d{1,2}:\d{2}|\d{4})\s+(.+)$");

        // DOS格式：01-01-24  12:00PM  <DIR>  name 或 01-01-24  12:00PM  1234 name
        private static readonly Regex dosLine = new Regex(
            @"^\d{2}-\d{2}-\d{2,4}\s+\d{1,2}:\d{2}(?:AM|PM)?\s+(<DIR>|\d+)\s+(.+)$", RegexOptions.IgnoreCase);

        private readonly string host;
        private readonly string user;
        private readonly string password;

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="host">地址，格式 host:port</param>
        /// <param name="user">用户名</param>
        /// <param name="password">密码</param>
        public FtpUtil(string host, string user, string password)
        {
            this.host = host;
            this.user = user;
            this.password = password;
        }

        /// <summary>
        /// 根目录文件名列表
        /// </summary>
        public List<FileBean> GetFileList()
        {
            return GetFileList("");
        }

        /// <summary>
        /// 文件名列表（NLST），类型由MDTM命令判断：能取到修改时间的是文件，其余为文件夹。出错返回null
        /// </summary>
        public List<FileBean> GetFileList(string path)
        {
            try
            {
                List<FileBean> list = new List<FileBean>();
                foreach (string line in ReadLines(path, WebRequestMethods.Ftp.ListDirectory))
                {
                    string name = line.Substring(line.LastIndexOf('/') + 1);
                    if (name.Length == 0 || name == "." || name == "..")
                    {
                        continue;
                    }
                    string type = IsFile(Combine(path, name)) ? TYPE_FILE : TYPE_DIR;
                    list.Add(new FileBean { Name = name, Type = type });
                }
                return list;
            }
            catch (Exception e)
            {
                Logger.LogError("FtpUtil.GetFileList", "获取Ftp文件列表失败：" + path + " " + e.Message);
                return null;
            }
        }

        /// <summary>
        /// 根目录详细列表
        /// </summary>
        public List<FileBean> GetFilesDetailList()
        {
            return GetFilesDetailList("");
        }

        /// <summary>
        /// 详细列表（LIST），支持Unix和DOS格式。出错返回null
        /// </summary>
        public List<FileBean> GetFilesDetailList(string path)
        {
            try
            {
                List<FileBean> list = new List<FileBean>();
                foreach (string line in ReadLines(path, WebRequestMethods.Ftp.ListDirectoryDetails))
                {
                    FileBean bean = ParseDetailLine(line);
                    if (bean != null && bean.Name != "." && bean.Name != "..")
                    {
                        list.Add(bean);
                    }
                }
                return list;
            }
            catch (Exception e)
            {
                Logger.LogError("FtpUtil.GetFilesDetailList", "获取Ftp文件详细列表失败：" + path + " " + e.Message);
                return null;
            }
        }

        /// <summary>
        /// 下载文件到本地文件夹（文件名不变）
        /// </summary>
        /// <param name="localDir">本地文件夹</param>
        /// <param name="remotePath">Ftp文件路径</param>
        /// <param name="msg">失败原因，成功时为空</param>
        /// <returns>是否成功</returns>
        public bool Download(string localDir, string remotePath, out string msg)
        {
            string remote = Normalize(remotePath);
            string localFile = Path.Combine(localDir, remote.Substring(remote.LastIndexOf('/') + 1));
            try
            {
                Directory.CreateDirectory(localDir);
                using (FileStream file = File.Create(localFile))
                {
                    DownloadTo(remote, file);
                }
                msg = "";
                return true;
            }
            catch (Exception e)
            {
                msg = "下载失败：" + remotePath + " " + e.Message;
                Logger.LogError("FtpUtil.Download", msg);
                if (File.Exists(localFile))
                {
                    File.Delete(localFile);
                }
                return false;
            }
        }

        /// <summary>
        /// 检查Ftp连接：能登录并列出根目录时为true
        /// </summary>
        public bool CheckFtp()
        {
            try
            {
                ReadLines("", WebRequestMethods.Ftp.ListDirectory);
                return true;
            }
            catch (Exception e)
            {
                Logger.LogError("FtpUtil.CheckFtp", "Ftp连接失败：" + host + " " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// 读取Ftp图片，出错返回null
        /// </summary>
        public BitmapImage GetFileIcon(string path)
        {
            try
            {
                using (MemoryStream memory = new MemoryStream())
                {
                    DownloadTo(Normalize(path), memory);
                    memory.Position = 0;
                    return ImageUtil.ReadStreamToBitmapImage(memory);
                }
            }
            catch (Exception e)
            {
                Logger.LogError("FtpUtil.GetFileIcon", "读取Ftp图片失败：" + path + " " + e.Message);
                return null;
            }
        }

        /// <summary>
        /// 解析一行LIST结果，无法识别返回null
        /// </summary>
        internal static FileBean ParseDetailLine(string line)
        {
            Match match = unixLine.Match(line);
            if (match.Success)
            {
                string name = match.Groups[2].Value;
                string type = match.Groups[1].Value == "d" ? TYPE_DIR : TYPE_FILE;
                if (match.Groups[1].Value == "l" && name.Contains(" -> "))
                {
                    name = name.Substring(0, name.IndexOf(" -> "));
                }
                return new FileBean { Name = name, Type = type };
            }
            match = dosLine.Match(line);
            if (match.Success)
            {
                string type = match.Groups[1].Value.ToUpper() == "<DIR>" ? TYPE_DIR : TYPE_FILE;
                return new FileBean { Name = match.Groups[2].Value, Type = type };
            }
            return null;
        }

        /// <summary>
        /// MDTM成功即为文件（SIZE在ASCII模式下会被部分服务端拒绝）
        /// </summary>
        private bool IsFile(string path)
        {
            try
            {
                using (CreateRequest(path, WebRequestMethods.Ftp.GetDateTimestamp).GetResponse())
                {
                    return true;
                }
            }
            catch (WebException)
            {
                return false;
            }
        }

        /// <summary>
        /// 下载Ftp文件写入目标流
        /// </summary>
        private void DownloadTo(string remote, Stream target)
        {
            using (FtpWebResponse response = (FtpWebResponse)CreateRequest(remote, WebRequestMethods.Ftp.DownloadFile).GetResponse())
            using (Stream stream = response.GetResponseStream())
            {
                stream.CopyTo(target);
            }
        }

        private List<string> ReadLines(string path, string method)
        {
            // 列目录时地址以“/”结尾，服务端先进入该目录再列出
            string dir = Normalize(path);
            if (dir.Length > 0)
            {
                dir += "/";
            }
            List<string> lines = new List<string>();
            using (FtpWebResponse response = (FtpWebResponse)CreateRequest(dir, method).GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    if (line.Length > 0)
                    {
                        lines.Add(line);
                    }
                }
            }
            return lines;
        }

        private FtpWebRequest CreateRequest(string path, string method)
        {
            FtpWebRequest request = (FtpWebRequest)WebRequest.Create(new Uri("ftp://" + host + "/" + path));
            request.Method = method;
            request.Credentials = new NetworkCredential(user, password);
            request.UseBinary = true;
            request.UsePassive = true;
            request.KeepAlive = false;
            request.Timeout = TIMEOUT;
            request.ReadWriteTimeout = TIMEOUT;
            return request;
        }

        private static string Combine(string path, string name)
        {
            string dir = Normalize(path);
            return dir.Length == 0 ? name : dir + "/" + name;
        }

        /// <summary>
        /// 统一为“/”分隔，去掉首尾分隔符
        /// </summary>
        private static string Normalize(string path)
        {
            return (path ?? "").Replace('\\', '/').Trim('/');
        }
    }
}
