using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace Zenrefen.AutoUpdate.Config
{
    /// <summary>
    /// 备份操作: copies each file an update will replace into BACK_OLDFILES and lists it in
    /// UPDATE_FOLDER\BACK_OLDFILELOG, which RollBackOperate reads back.
    /// </summary>
    public class BackupOperate
    {
        /// <summary>
        /// 备份文件; false when a copy or the list cannot be written.
        /// </summary>
        public static bool BackUpFile(List<UpdateFileInfo> fileInfo)
        {
            try
            {
                // Backups mirror each file's relative Name under BACK_OLDFILES.
                string backupRoot = Path.Combine(ConfigHelper._baseDirectory, ConstClass.BACK_OLDFILES);
                XmlDocument doc = new XmlDocument();
                // The list is rebuilt each run and, once saved, names only this update's backups.
                doc.AppendChild(doc.CreateXmlDeclaration(ConstClass.XMLVERSION, ConstClass.XMLENCODING, null));
                XmlElement root = doc.CreateElement(ConstClass.XML_MAINELEMENT);
                doc.AppendChild(root);
                foreach (var item in fileInfo)
                {
                    string current = Path.Combine(ConfigHelper._baseDirectory, item.Name);
                    // SQL files, new files and files absent on disk have nothing to restore and
                    // are neither copied nor listed.
                    if (item.IsSQLFile || item.IsNewFile || !File.Exists(current))
                    {
                        continue;
                    }
                    string backup = Path.Combine(backupRoot, item.Name);
                    // Creates subfolders for a Name like lib\a.dll. The copy overwrites an earlier
                    // backup.
                    Directory.CreateDirectory(Path.GetDirectoryName(backup));
                    File.Copy(current, backup, true);

                    XmlElement file = doc.CreateElement(ConstClass.XML_NODE_FILE);
                    file.SetAttribute(ConstClass.XML_ATTR_NAME, item.Name);
                    file.SetAttribute(ConstClass.XML_ATTR_URL, item.Url ?? "");
                    file.SetAttribute(ConstClass.XML_ATTR_LASTVERSION, item.LastVersion ?? "");
                    file.SetAttribute(ConstClass.XML_ATTR_SIZE, item.Size ?? "");
                    // Records the absolute path of the current file alongside the relative Name.
                    file.SetAttribute(ConstClass.LOCALPATH, current);
                    root.AppendChild(file);
                }
                Directory.CreateDirectory(Path.Combine(ConfigHelper._baseDirectory, ConstClass.UPDATE_FOLDER));
                // Saved only after every copy succeeded. An exception returns false, keeps the
                // previous list file, and leaves copies already made.
                doc.Save(Path.Combine(ConfigHelper._baseDirectory, ConstClass.UPDATE_FOLDER, ConstClass.BACK_OLDFILELOG));
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("备份文件异常", ex);
                return false;
            }
        }
    }
}
