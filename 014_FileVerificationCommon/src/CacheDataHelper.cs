using System;
using System.IO;

namespace FileVerification.Common
{
    /// <summary>
    /// 本地缓存数据的存放位置
    /// </summary>
    public static class CacheDataHelper
    {
        /// <summary>
        /// 投标方服务器数据备份目录（相对程序目录，以分隔符结尾）；目录不存在时建立
        /// </summary>
        public static string GetServerDataBackupPath_Bidder()
        {
            // The returned path is relative. It names the created directory only when resolved
            // against the program directory.
            string path = "ServerDataBackup\\Bidder\\";
            Directory.CreateDirectory(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path));
            return path;
        }
    }
}
