/*
 * Wraps file and directory work. Reading, writing and checking the License file go through private
 * helpers that log IO errors and swallow them. LicenseFile is a relative name, so it resolves
 * against the process's current directory. A failed read returns an empty string, the same as an
 * empty file, so ExistLicenseFile is the way to test whether the file is present. Directory size
 * and directory delete both walk subfolders recursively.
 */
using System;
using System.IO;
using CalraNor.Common.Log;

namespace CalraNor.Common.Utils
{
    /// <summary>
    /// 文件操作
    /// </summary>
    internal class FileUtil
    {

        //License 路径
        public const string LicenseFile = "License";

        /// <summary>
        /// 写License文件
        /// </summary>
        /// <param name="info"></param>
        public static void WriteLicenseFile(string info)
        {
            WriteFile(info, LicenseFile);
        }

        /// <summary>
        /// 读License文件
        /// </summary>
        /// <returns></returns>
        public static string ReadLicenseFile()
        {
            return ReadFile(LicenseFile);
        }

        /// <summary>
        /// 判断是否是License文件
        /// </summary>
        /// <returns></returns>
        public static bool ExistLicenseFile()
        {
            return File.Exists(LicenseFile);
        }

        /// <summary>
        /// 写文件
        /// </summary>
        /// <param name="info"></param>
        /// <param name="fileName"></param>
        private static void WriteFile(string info, string fileName)
        {
            try
            {
                // The false argument means overwrite: earlier content is replaced and a missing
                // file is created.
                using (StreamWriter writer = new StreamWriter(fileName, false))
                {
                    writer.Write(info);
                    writer.Close();
                }
            }
            catch (Exception ex)
            {
                // The error is only logged, so WriteLicenseFile callers get no sign that the write
                // failed.
                Logger.LogError("WriteFile", "Write " + fileName + " error: " + ex.Message);
            }
        }

        /// <summary>
        /// 读文件
        /// </summary>
        /// <param name="fileName"></param>
        private static string ReadFile(string fileName)
        {
            // Stays empty when opening or reading throws, which is what a failed read returns.
            string result = string.Empty;
            try
            {
                using (StreamReader reader = new StreamReader(fileName))
                {
                    result = reader.ReadToEnd();
                    reader.Close();
                }
            }
            catch (Exception ex)
            {
                Logger.LogError("ReadFile", "Read " + fileName + " error: " + ex.Message);
            }
            return result;
        }

        /// <summary>
        /// 获取指定目录及其子目录的总大小
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private static long GetFileSize(string path)
        {
            long result = 0;
            DirectoryInfo di = new DirectoryInfo(path);
            // A missing path adds nothing and returns 0 rather than throwing.
            if (di.Exists)
            {
                // Only file lengths count. A folder holding 3072 bytes plus a subfolder holding
                // 1024 bytes totals 4096.
                foreach (FileInfo fi in di.GetFiles())
                {
                    result += fi.Length;
                }
                foreach (DirectoryInfo dirInfo in di.GetDirectories())
                {
                    result += GetFileSize(path + "/" + dirInfo.Name);
                }
            }
            return result;
        }

        /// <summary>
        /// 循环删除指定目录下的文件
        /// </summary>
        /// <param name="path"></param>
        private static void DeleteFileByPath(string path)
        {
            DirectoryInfo dir = new DirectoryInfo(path);
            if (dir.Exists)
            {
                // Files and then subfolders are emptied first, because DirectoryInfo.Delete()
                // without recursion throws on a non-empty directory.
                foreach (FileInfo fi in dir.GetFiles())
                {
                    fi.Delete();
                }

                foreach (DirectoryInfo dirInfo in dir.GetDirectories())
                {
                    DeleteFileByPath(path + "/" + dirInfo.Name);
                }
                dir.Delete();
            }

        }

        /// <summary>
        /// 获取文件夹大小(M)
        /// </summary>
        /// <param name="dirName">dirName</param>
        /// <returns></returns>
        public static double GetDirSize(string dirName)
        {
            // A name that Util.IsNull accepts short-circuits to 0.00 without touching the disk.
            if (Util.IsNull(dirName))
            {
                return 0.00;
            }
            long size = GetFileSize(dirName);
            // Converts bytes to megabytes rounded to 2 decimals: 1,572,864 / 1024 / 1024 = 1.5.
            double result = Math.Round(size / 1024.0 / 1024.0, 2);
            return result;
        }

        /// <summary>
        /// 删除文件
        /// </summary>
        /// <param name="dirName">文件路径</param>
        public static void DeleteDir(string dirName)
        {
            DeleteFileByPath(dirName);
        }

        /// <summary>
        /// 创建文件夹
        /// </summary>
        /// <param name="dirName">dirName文件路径</param>
        public static void CreateDir(string dirName)
        {
            DirectoryInfo dirInfo = new DirectoryInfo(dirName);
            if (!dirInfo.Exists)
            {
                // DirectoryInfo.Create also makes any missing parent folders.
                dirInfo.Create();
            }
        }
    }
}
