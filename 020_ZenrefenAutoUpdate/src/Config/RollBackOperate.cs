/*
 * Restores files after an update from backups kept under the update folder. GetRollBackFiles reads
 * Backup.xml into UpdateFileInfo objects. FileRePlace puts one file back from the File.Old folder
 * into the application directory, or only removes it when it is marked as new. Paths are built
 * from ConfigHelper._baseDirectory, and ResolveInside keeps every resolved path within its base
 * directory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace Zenrefen.AutoUpdate.Config
{
    public class RollBackOperate
    {
        /// <summary>
        /// 获取回滚文件集合
        /// </summary>
        /// <returns></returns>
        public static List<UpdateFileInfo> GetRollBackFiles()
        {
            List<UpdateFileInfo> fi_list = new List<UpdateFileInfo>();

            string filePath = Path.Combine(ConfigHelper._baseDirectory, ConstClass.UPDATE_FOLDER, ConstClass.BACK_OLDFILELOG);

            XmlDocument xmldoc = new XmlDocument();

            // Load throws if Backup.xml is missing or malformed. If there is no UpdateConfig root,
            // SelectSingleNode returns null and the SelectNodes call throws.
            xmldoc.Load(filePath);
            XmlNodeList nodes = xmldoc.SelectSingleNode("UpdateConfig").SelectNodes("File");
            foreach (XmlNode node in nodes)
            {
                XmlElement ele = (XmlElement)node;

                // Every File element needs all five attributes, because a missing one gives a null
                // attribute and .Value throws. IsNewFile, Hash and the other flags are not read
                // here and keep their defaults.
                fi_list.Add(new UpdateFileInfo()
                {
                    Name = ele.Attributes["Name"].Value,
                    Url = ele.Attributes["Url"].Value,
                    LastVersion = ele.Attributes["LastVersion"].Value,
                    Size = ele.Attributes["Size"].Value,
                    LocalPath = ele.Attributes["LocalPath"].Value
                });

            }
            return fi_list;
        }

        /// <summary>
        /// 回滚文件
        /// </summary>
        public static void FileRePlace(UpdateFileInfo fileInfo)
        {
            string sour = ResolveInside(Path.Combine(ConfigHelper._baseDirectory, ConstClass.BACK_OLDFILES), fileInfo.Name);
            string desta = ResolveInside(ConfigHelper._baseDirectory, fileInfo.Name);
            // A new file has no backup, so it passes this check; it is deleted from the
            // application directory and nothing is copied back. An existing file whose backup is
            // missing raises an exception.
            if (File.Exists(sour) || fileInfo.IsNewFile)
            {
                if (File.Exists(desta))
                {
                    // The delete is needed because File.Copy without overwrite throws when desta
                    // already exists.
                    File.Delete(desta);
                }

                if (!fileInfo.IsNewFile)
                {
                    File.Copy(sour, desta);
                }
            }
            else
            {
                throw new Exception("没有需要回滚的文件");
            }
        }

        /// <summary>
        /// 将相对文件名解析为指定目录下的完整路径
        /// </summary>
        private static string ResolveInside(string baseDirectory, string relativePath)
        {
            // For example, base C:\App with "sub\a.dll" resolves to C:\App\sub\a.dll, while
            // "..\x.dll" resolves to C:\x.dll, fails the prefix check and throws. The added
            // trailing separator stops C:\AppX from passing as inside C:\App.
            string root = Path.GetFullPath(string.IsNullOrEmpty(baseDirectory) ? "." : baseDirectory);
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                root += Path.DirectorySeparatorChar;
            }
            string fullPath = Path.GetFullPath(Path.Combine(root, relativePath));
            if (!fullPath.StartsWith(root, StringComparison.OrdinalIgnoreCase))
            {
                throw new IOException("文件路径超出了应用程序目录: " + relativePath);
            }
            return fullPath;
        }
    }
}
