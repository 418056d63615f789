/*
 * Turns the update server's XML manifest into a list of files to fetch, and also reads the
 * manifest's version header and rewrites a version value in a local client config file. AnalyseXml
 * reads the manifest into UpdateFileInfo records, either silent-filtered or restricted to a
 * comma-separated name list. GetServerFilesInfo then compares each record in parallel against the
 * installed copy and against any copy already in the temp download folder, and keeps the entries
 * whose local copy is absent or differs. Targets that resolve outside the base directory are
 * dropped. Static path fields are shared with the launcher, which also resolves download targets
 * against _baseDirectory.
 */
namespace Zenrefen.AutoUpdate.Config
{
    using Zenrefen.AutoUpdate.Common;
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Configuration;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Forms;
    using System.Xml;
    using System.Xml.Linq;

    public class ConfigHelper
    {
        /// <summary>
        /// Root against which every manifest Name is resolved, both here and in
        /// Program.GetTargetPath; it is public and mutable, so it must be set before any lookup.
        /// </summary>
        public static string _baseDirectory = Application.StartupPath;
        /// <summary>
        /// Static fields initialize in textual order, so this reads _baseDirectory's startup value;
        /// later assignments to _baseDirectory do not move this folder.
        /// </summary>
        private static string _downLoadDirectory = Path.Combine(_baseDirectory, ConstClass.TEMP_FOLDERNAME);
        /// <summary>
        /// Null when the config file has no connection string by that name, because of the
        /// null-conditional access.
        /// </summary>
        public static string SQL_CONTEXT = ConfigurationManager.ConnectionStrings["SQL_CONTEXT"]?.ConnectionString;
        public static string _appPath = "";

        /// <summary>
        /// Returns only the entries whose local copy is missing or differs; files that already
        /// match are left out, and an unreadable manifest gives an empty list.
        /// </summary>
        public static List<UpdateFileInfo> GetServerFilesInfo(XDocument doc, bool isSilence = false)
        {
            // The parallel loop body adds from many threads, so a thread-safe bag is used; as a
            // result the returned order does not follow the manifest.
            ConcurrentBag<UpdateFileInfo> result = new ConcurrentBag<UpdateFileInfo>();
            List<UpdateFileInfo> list = AnalyseXml(doc, isSilence);
            if (list != null && list.Count != 0)
            {
                Parallel.ForEach<UpdateFileInfo>(list, delegate (UpdateFileInfo info) {
                    // Entries whose name resolves outside the base directory are dropped entirely
                    // and never reach the result.
                    if (!IsUnderBaseDirectory(Path.Combine(_baseDirectory, FormatHelper.PathCovert(info.Name))))
                    {
                        return;
                    }
                    string path = Path.Combine(_downLoadDirectory, FormatHelper.PathCovert(info.Name));
                    // Marks a file already fetched into the temp folder with a matching hash; the
                    // entry is still classified and returned below.
                    if (File.Exists(path) && info.Hash.Equals(FormatHelper.GetHashCode(path)))
                    {
                        info.HasDownLoaded = true;
                    }
                    string str = Path.Combine(_baseDirectory, FormatHelper.PathCovert(info.Name));
                    if (File.Exists(str))
                    {
                        Version version = new Version(FormatHelper.GetVersion(str));
                        // SQL entries carry no LastVersion, so the target is 0.0 and any local
                        // file counts as equal or newer.
                        Version version2 = new Version(string.IsNullOrEmpty(info.LastVersion) ? new Version().ToString() : info.LastVersion);
                        // Version treats missing parts as lower than zero, so a local "1.2" is
                        // older than a manifest "1.2.0" and the file is included.
                        if (version < version2)
                        {
                            info.IsNewFile = false;
                            info.LocalPath = str;
                        }
                        else if (version.Equals(version2))
                        {
                            // With equal versions the file is skipped when only versions matter or
                            // the hashes agree; otherwise it is queued as a replacement.
                            if (info.IsOnlyCompareVersion || info.Hash.Equals(FormatHelper.GetHashCode(str)))
                            {
                                return;
                            }
                            info.IsNewFile = false;
                            info.LocalPath = str;
                        }
                        else
                        {
                            // A local file newer than the manifest version is also queued as a
                            // replacement.
                            info.IsNewFile = false;
                            info.LocalPath = str;
                        }
                    }
                    else
                    {
                        // No installed copy, so the entry is flagged as new.
                        info.IsNewFile = true;
                        info.LocalPath = str;
                    }
                    result.Add(info);
                });
            }
            // A null or empty parse result skips the loop and yields an empty list.
            return result.ToList<UpdateFileInfo>();
        }

        /// <summary>
        /// Same classification as the overload above, but the candidates come from the named-file
        /// parse.
        /// </summary>
        public static List<UpdateFileInfo> GetServerFilesInfo(XDocument doc, string fileNames)
        {
            ConcurrentBag<UpdateFileInfo> result = new ConcurrentBag<UpdateFileInfo>();
            List<UpdateFileInfo> list = AnalyseXml(doc, fileNames);
            if (list != null && list.Count != 0)
            {
                Parallel.ForEach<UpdateFileInfo>(list, delegate (UpdateFileInfo info) {
                    if (!IsUnderBaseDirectory(Path.Combine(_baseDirectory, FormatHelper.PathCovert(info.Name))))
                    {
                        return;
                    }
                    string path = Path.Combine(_downLoadDirectory, FormatHelper.PathCovert(info.Name));
                    if (File.Exists(path) && info.Hash.Equals(FormatHelper.GetHashCode(path)))
                    {
                        info.HasDownLoaded = true;
                    }
                    string str = Path.Combine(_baseDirectory, FormatHelper.PathCovert(info.Name));
                    if (File.Exists(str))
                    {
                        Version version = new Version(FormatHelper.GetVersion(str));
                        Version version2 = new Version(string.IsNullOrEmpty(info.LastVersion) ? new Version().ToString() : info.LastVersion);
                        if (version < version2)
                        {
                            info.IsNewFile = false;
                            info.LocalPath = str;
                        }
                        else if (version.Equals(version2))
                        {
                            if (info.IsOnlyCompareVersion || info.Hash.Equals(FormatHelper.GetHashCode(str)))
                            {
                                return;
                            }
                            info.IsNewFile = false;
                            info.LocalPath = str;
                        }
                        else
                        {
                            info.IsNewFile = false;
                            info.LocalPath = str;
                        }
                    }
                    else
                    {
                        info.IsNewFile = true;
                        info.LocalPath = str;
                    }
                    result.Add(info);
                });
            }
            return result.ToList<UpdateFileInfo>();
        }

        /// <summary>
        /// Resolves both paths to full form and compares prefixes case-insensitively; an empty base
        /// directory falls back to the current directory.
        /// </summary>
        private static bool IsUnderBaseDirectory(string path)
        {
            // The trailing separator stops a sibling such as C:\AppOld from matching a root of
            // C:\App.
            string root = Path.GetFullPath(string.IsNullOrEmpty(_baseDirectory) ? "." : _baseDirectory).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Collects Windows entries and every SQL entry; any exception, such as a missing
        /// AppUpdater root, yields null instead of a partial list.
        /// </summary>
        private static List<UpdateFileInfo> AnalyseXml(XDocument doc, bool isSilence = false)
        {
            try
            {
                List<UpdateFileInfo> collection = new List<UpdateFileInfo>();
                foreach (XElement x in doc.Element("AppUpdater").Elements("Windows").Elements())
                {
                    // Case-insensitive, so "True" counts; a missing attribute counts as false.
                    bool flag = XmlHelper.GetAttributeValue(x, "IsSilence")?.ToLower() == "true";
                    // In silent mode only entries flagged IsSilence are kept, otherwise all are
                    // kept.
                    if (!isSilence || flag)
                    {
                        collection.Add(new UpdateFileInfo { Name = XmlHelper.GetAttributeValue(x, "Name"), Url = XmlHelper.GetAttributeValue(x, "Url"), Hash = XmlHelper.GetAttributeValue(x, "Hash"), IsOnlyCompareVersion = XmlHelper.GetAttributeValue<bool>(x, "IsOnlyCompareVersion"), IsSQLFile = false, LastVersion = XmlHelper.GetAttributeValue(x, "LastVersion"), LocalPath = AppDomain.CurrentDomain.BaseDirectory, Size = XmlHelper.GetAttributeValue(x, "Size"), NeedRestart = XmlHelper.GetAttributeValue<bool>(x, "NeedRestart"), IsSilence = flag });
                    }
                }
                // SQL entries are added regardless of the silent filter.
                foreach (XElement x2 in doc.Element("AppUpdater").Elements("SQL").Elements())
                {
                    collection.Add(new UpdateFileInfo { Name = XmlHelper.GetAttributeValue(x2, "Name"), Url = XmlHelper.GetAttributeValue(x2, "Url"), Hash = XmlHelper.GetAttributeValue(x2, "Hash"), IsOnlyCompareVersion = XmlHelper.GetAttributeValue<bool>(x2, "IsOnlyCompareVersion"), IsSQLFile = true, LocalPath = AppDomain.CurrentDomain.BaseDirectory, Size = XmlHelper.GetAttributeValue(x2, "Size") });
                }
                return collection;
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static List<UpdateFileInfo> AnalyseXml(XDocument doc, string fileNames)
        {
            try
            {
                List<UpdateFileInfo> collection = new List<UpdateFileInfo>();
                // Empty pieces are removed but names are not trimmed, so in "a.dll, b.dll" the
                // second name carries a leading space and matches nothing.
                List<string> fileNameList = fileNames.Split(',').Where<string>(x => (!string.IsNullOrEmpty(x))).ToList<string>();
                // The match is exact and case-sensitive against the Name attribute.
                foreach (XElement x in doc.Element("AppUpdater").Elements("Windows").Elements().Where<XElement>(x => fileNameList.Contains(XmlHelper.GetAttributeValue(x, "Name"))))
                {
                    collection.Add(new UpdateFileInfo { Name = XmlHelper.GetAttributeValue(x, "Name"), Url = XmlHelper.GetAttributeValue(x, "Url"), Hash = XmlHelper.GetAttributeValue(x, "Hash"), IsOnlyCompareVersion = XmlHelper.GetAttributeValue<bool>(x, "IsOnlyCompareVersion"), IsSQLFile = false, LastVersion = XmlHelper.GetAttributeValue(x, "LastVersion"), LocalPath = AppDomain.CurrentDomain.BaseDirectory, Size = XmlHelper.GetAttributeValue(x, "Size"), NeedRestart = XmlHelper.GetAttributeValue<bool>(x, "NeedRestart") });
                }
                foreach (XElement x2 in doc.Element("AppUpdater").Elements("SQL").Elements())
                {
                    collection.Add(new UpdateFileInfo { Name = XmlHelper.GetAttributeValue(x2, "Name"), Url = XmlHelper.GetAttributeValue(x2, "Url"), Hash = XmlHelper.GetAttributeValue(x2, "Hash"), IsOnlyCompareVersion = XmlHelper.GetAttributeValue<bool>(x2, "IsOnlyCompareVersion"), IsSQLFile = true, LocalPath = AppDomain.CurrentDomain.BaseDirectory, Size = XmlHelper.GetAttributeValue(x2, "Size") });
                }
                return collection;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Missing elements fall back to empty, 0 or false.
        /// </summary>
        public static ConfigInfo GetServerConfig(XDocument doc)
        {
            ConfigInfo info = new ConfigInfo();
            XElement xElement = doc.Element("AppUpdater");
            XElement xElement2 = xElement.Element("MainVersion");
            XElement xElement3 = xElement.Element("ViceVersion");
            XElement xElement4 = xElement.Element("IsHaveTo");
            XElement xElement5 = xElement.Element("UpdateInfo");
            info.MainVersion = (xElement2 == null) ? string.Empty : xElement2.Value;
            // int.Parse and bool.Parse throw on a malformed value present in the document, and
            // nothing here catches that.
            info.ViceVersion = (xElement3 == null) ? 0 : int.Parse(xElement3.Value);
            info.IsHaveTo = (xElement4 != null) && bool.Parse(xElement4.Value);
            info.UpdateInfo = (xElement5 == null) ? string.Empty : xElement5.Value;
            return info;
        }

        /// <summary>
        /// Writes the manifest's ViceVersion into the local settings node, and saves only when the
        /// value actually changes.
        /// </summary>
        public static void UpdateClientConfig(ConfigInfo info, string fileName)
        {
            XmlDocument document = new XmlDocument();
            // The path is joined with a backslash, so fileName is relative to the base directory.
            string filename = string.Format(@"{0}\{1}", _baseDirectory, fileName);
            document.Load(filename);
            // The node and its value attribute must exist, or the cast result is null and the
            // access below throws.
            XmlElement documentElement = (XmlElement) document.SelectSingleNode("Configuration/applicationSettings/Zenrefen.WinForm.AutoUpdate.Properties.Settings");
            // Comparison is on the string form, so a stored "05" differs from 5 and triggers a
            // rewrite.
            if (!documentElement.Attributes["value"].Value.Equals(info.ViceVersion.ToString()))
            {
                documentElement.SetAttribute("value", info.ViceVersion.ToString());
                document.Save(filename);
            }
            else
            {
                document = null;
            }
        }
    }
}
