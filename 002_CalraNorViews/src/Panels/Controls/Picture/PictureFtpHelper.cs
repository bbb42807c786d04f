/*
 * Holds one static FTP client shared by the picture panels it creates, together with the
 * connection settings behind that client and helpers for the common temp folder. ChangeFtpConfig
 * saves new settings and drops the client. The next CreatePicturePanel call rebuilds the client
 * from the cached fields and the stored configuration, then creates a panel and starts a
 * non-global search with it. CheckFtpConnect tests settings with a separate client, while the
 * cache helpers work on PanelPicture.BASE_TEMP_DIR, the parent of each panel's own folder.
 */
using CalraNor.Common;
using CalraNor.Common.Log;
using CalraNor.Common.Utils;
using CalraNor.Views.Items;
using System;
using System.Collections.Generic;
using System.Text;

namespace CalraNor.Views.Panels.Controls.Picture
{
    /// <summary>
    /// Ftp帮助类,实现Ftp的相关操作
    /// </summary>
    public class PictureFtpHelper
    {
        /// <summary>
        /// Built lazily in CreatePicturePanel and set to null by ChangeFtpConfig; each panel keeps
        /// the client reference it was given at creation.
        /// </summary>
        public static FtpUtil ftp;

        private static string ftpHost;
        private static string ftpUser;
        private static string ftpPass;

        /// <summary>
        /// 修改Ftp连接参数
        /// </summary>
        /// <param name="host">IP地址</param>
        /// <param name="port">端口</param>
        /// <param name="username">用户名</param>
        /// <param name="passwd">密码</param>
        public static void ChangeFtpConfig(string host, string port, string username, string passwd)
        {
            // Host and port are saved joined, so "host" and "21" give "host:21". The password is
            // stored through Util.Encrypt with 1 and read back through Util.Decrypt with the same
            // 1, while the static fields keep the plain text.
            ConfigHelper.SetConfigString("FtpHost", host + ":" + port);
            ConfigHelper.SetConfigString("FtpName", username);
            ConfigHelper.SetConfigString("FtpPass", Util.Encrypt(passwd, 1));

            ftpHost = host + ":" + port;
            ftpUser = username;
            ftpPass = passwd;

            // Nulling the client makes the next CreatePicturePanel build a new one from these
            // values; panels that are already open keep their old client.
            ftp = null;
        }

        /// <summary>
        /// 清除本地缓存文件
        /// </summary>
        public static void ClearLocalCache()
        {
            try
            {
                FileUtil.DeleteDir(PanelPicture.BASE_TEMP_DIR);
            }
            catch (Exception e)
            {
                Logger.LogError("ClearLocalCache", "An exception occurred while deleting the cache directory");
            }
        }

        /// <summary>
        /// Check current local cache
        /// </summary>
        /// <returns>Return size, -1 represents a problem</returns>
        public static double CheckLocalCache()
        {
            try
            {
                return FileUtil.GetDirSize(PanelPicture.BASE_TEMP_DIR);
            }
            catch (Exception e)
            {
                Logger.LogError("CheckLocalCache", "An exception occurred while checking the cache directory");
                // -1 signals that the size could not be read, since a real size is never negative.
                return -1;
            }
        }

        /// <summary>
        /// 检查Ftp连接
        /// </summary>
        /// <param name="host"></param>
        /// <param name="port"></param>
        /// <param name="username"></param>
        /// <param name="passwd"></param>
        /// <returns></returns>
        public static bool CheckFtpConnect(string host, string port, string username, string passwd)
        {
            try
            {
                // A throwaway client, so testing settings never replaces the shared one.
                FtpUtil checkFtp = new FtpUtil(host + ":" + port, username, passwd);

                return checkFtp.CheckFtp();
            }
            catch (Exception e)
            {
                return false;
            }
        }


        /// <summary>
        /// 创建图片面板
        /// </summary>
        /// <param name="name"></param>
        /// <param name="conditions"></param>
        /// <param name="path"></param>
        /// <returns></returns>
        public static PanelPicture CreatePicturePanel(string name, List<string> conditions, string path)
        {
            //如果Ftp对象为空则初始化
            if (ftp == null)
            {
                try
                {
                    // Each cached field is combined with its stored configuration value through
                    // StringUtil.DoNullData before the client is built.
                    ftpHost = StringUtil.DoNullData(ftpHost, ConfigHelper.GetConfigString("FtpHost"));
                    ftpUser = StringUtil.DoNullData(ftpUser, ConfigHelper.GetConfigString("FtpName"));
                    ftpPass = StringUtil.DoNullData(ftpPass, Util.Decrypt(ConfigHelper.GetConfigString("FtpPass"), 1));

                    ftp = new FtpUtil(ftpHost, ftpUser, ftpPass);
                }
                catch (Exception e)
                {
                    //初始化Ftp参数失败
                    DialogTools.ShowPromptDialog(LanguagesHelper.GetString("InitFtpError", "初始化Ftp参数失败！"));
                    // The caller gets null and no panel when reading the settings or building the
                    // client throws.
                    return null;
                }
            }

            //创建图片检索文版
            PanelPicture panel = new PanelPicture(name);
            
            //检索图片
            panel.SearchPacture(ftp, conditions, path, false);

            // The panel is returned as soon as its search has been queued, and the download
            // carries on on a pool thread. Empty conditions give a panel with no search running.
            return panel;
        }

        /// <summary>
        /// Create base temp dir
        /// </summary>
        public static void CreateBaseDir()
        {
            FileUtil.CreateDir(PanelPicture.BASE_TEMP_DIR);
        }
    }
}
