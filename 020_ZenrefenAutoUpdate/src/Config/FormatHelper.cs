/*
 * Static path and file helpers. They convert forward slashes to backslashes and take the last
 * backslash segment of a path. They read a four-part version from .exe and .dll files, hash file
 * contents as Base64, and delete a directory tree. The methods share no state, so they can be
 * called in any order.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Security.Cryptography;

namespace Zenrefen.AutoUpdate.Config
{
    public class FormatHelper
    {
        /// <summary>
        /// 格式化路径转换反斜杠
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static String PathCovert(String name)
        {
            // Replace runs only when a slash exists. For example, "bin/a.dll" becomes "bin\a.dll".
            if (name.LastIndexOf('/') != -1)
            {
               return name.Replace('/', '\\');
            }
            return name;
        }

        /// <summary>
        /// 获得文件名称
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static String GetFileName(String name)
        {
            // With no backslash, LastIndexOf gives -1, so index is 0 and the whole name comes
            // back. "bin\a.dll" gives index 4 and returns "a.dll". Forward slashes are not split,
            // so run PathCovert first.
            int index = name.LastIndexOf('\\') + 1;
            string path = name.Substring(index, name.Length - index);
            return path;
        }

        /// <summary>
        /// 获得文件的版本号
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static string GetVersion(string filePath)
        {
            string strVersion = "";
            FileInfo fi = new FileInfo(filePath);
            string extName = fi.Extension.ToLower();
            if (extName == ".exe" || extName == ".dll")
            {
                FileVersionInfo MyFileVersion = System.Diagnostics.FileVersionInfo.GetVersionInfo(filePath);

                strVersion = String.Format("{0}.{1}.{2}.{3}", MyFileVersion.FileMajorPart, MyFileVersion.FileMinorPart, MyFileVersion.FileBuildPart, MyFileVersion.FilePrivatePart);
            }

            if (strVersion != "0.0.0.0" && !string.IsNullOrEmpty(strVersion))
            {
                return strVersion;
            }
            return new Version().ToString();
        }

        /// <summary>
        /// Despite the variable name, the digest is SHA-1: 20 bytes, giving a 28-character Base64
        /// string. A missing file throws from OpenRead.
        /// </summary>
        public static string GetHashCode(string filePath)
        {
            string md5=string.Empty;
            FileInfo fi = new FileInfo(filePath);
            using (Stream fs = fi.OpenRead())
            {
                SHA1Managed sha1 = new SHA1Managed();
                md5 = System.Convert.ToBase64String(sha1.ComputeHash(fs));
            }
            return md5;
        }

        /// <summary>
        /// 删除文件夹及其子文件夹
        /// </summary>
        /// <param name="path"></param>
        public static void DeleteFolder(string path)
        {
           // Files are deleted before the method recurses into each subfolder. The final recursive
           // Directory.Delete then removes the now-empty tree.
           string[] files= Directory.GetFiles(path);
            foreach (var item in files)
            {
                File.Delete(item);
            }

            string[] folders = Directory.GetDirectories(path);

            foreach (var item in folders)
            {
                DeleteFolder(item);
            }

            Directory.Delete(path,true);
        }

    }
}
