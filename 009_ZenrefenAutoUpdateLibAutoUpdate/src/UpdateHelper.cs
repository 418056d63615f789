/*
 * Loads an update description from an XML file in a subfolder of the application base directory
 * into a ConfigInfo, then decides from it whether the running program or its updater is out of
 * date. GetServerVersion returns null when the optional ConfigHelper upload step fails or the file
 * is absent, and its result feeds VersionCompare and IsUpdateAppNew. VersionCompare also sets
 * LocalMainVersion and LocalViceVersion, so those properties hold values only after it has run.
 */
using System;
using System.Configuration;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml.Linq;
using System.Xml.XPath;
using Strings = fWa9LFangj5WstmvYp.cNpGbTWiJaWPI9twSK;

namespace Zenrefen.AutoUpdateLib.AutoUpdate
{
    public class UpdateHelper
    {
        private static string baseDirectory;

        static UpdateHelper()
        {
            baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
        }

        public static ConfigInfo GetServerVersion(string fileName, bool isServer = true)
        {
            ConfigInfo configInfo = new ConfigInfo();
            // With isServer false, short-circuiting skips the ConfigHelper call and reads whatever
            // file is already on disk.
            if (isServer && !ConfigHelper.UploadUpdateXML())
            {
                return null;
            }

            string path = Path.Combine(baseDirectory, Strings.AYLPWUATj(516), fileName);
            if (!File.Exists(path))
            {
                return null;
            }

            using (StreamReader reader = new StreamReader(path, Encoding.UTF8))
            {
                XElement root = XElement.Load(reader);
                // Each of these elements must exist: a missing one makes .Value throw
                // NullReferenceException, and text that isn't a boolean or integer makes the
                // Convert calls throw FormatException.
                configInfo.UpdateAppVersion = root.Element(Strings.AYLPWUATj(628)).Value;
                configInfo.UpdateAppUrl = root.Element(Strings.AYLPWUATj(890)).Value;
                configInfo.MainVersion = root.Element(Strings.AYLPWUATj(918)).Value;
                configInfo.IsHaveTo = Convert.ToBoolean(root.Element(Strings.AYLPWUATj(944)).Value);
                configInfo.ViceVersion = Convert.ToInt32(root.Element(Strings.AYLPWUATj(964)).Value);
                configInfo.UpdateInfo = root.Element(Strings.AYLPWUATj(990)).Value;

                string updateAppName = ConfigHelper.GetUpdateAppName();
                string libName = "";
                if (!string.IsNullOrEmpty(updateAppName) && updateAppName.Contains(Strings.AYLPWUATj(90)))
                {
                    // Only the text before the first dot is kept, so "My.App.exe" gives "My" plus
                    // the fixed suffix.
                    libName = updateAppName.Split('.')[0] + Strings.AYLPWUATj(96);
                    XElement libElement = root.XPathSelectElement(Strings.AYLPWUATj(1014) + libName + Strings.AYLPWUATj(1046));
                    // If no element matches, or the match lacks the attribute, UpdateLibHash stays
                    // unset.
                    if (libElement != null && libElement.Attribute(Strings.AYLPWUATj(1054)) != null)
                    {
                        configInfo.UpdateLibHash = libElement.Attribute(Strings.AYLPWUATj(1054)).Value;
                    }
                }
            }
            return configInfo;
        }

        public static Version LocalMainVersion { get; private set; }

        public static int LocalViceVersion { get; private set; }

        public static bool VersionCompare(ConfigInfo configInfo)
        {
            Assembly entryAssembly = Assembly.GetEntryAssembly();
            if (entryAssembly != null)
            {
                LocalMainVersion = entryAssembly.GetName().Version;
            }
            else
            {
                LocalMainVersion = new Version(Assembly.GetExecutingAssembly().GetName().Version.ToString());
            }

            int viceVersion;
            // A missing or non-numeric setting becomes -1, so when the main versions are equal,
            // any server vice version of 0 or more counts as newer.
            if (!int.TryParse(ConfigurationManager.AppSettings[Strings.AYLPWUATj(1066)], out viceVersion))
            {
                viceVersion = -1;
            }
            LocalViceVersion = viceVersion;

            Version serverVersion = new Version(configInfo.MainVersion);
            if (LocalMainVersion < serverVersion || (LocalMainVersion == serverVersion && LocalViceVersion < configInfo.ViceVersion))
            {
                return true;
            }
            return false;
        }

        public static bool IsUpdateAppNew(ConfigInfo configInfo)
        {
            Version localVersion = new Version(ConfigHelper.GetUpdateAppVersion());
            Version serverVersion = new Version(configInfo.UpdateAppVersion);
            return localVersion < serverVersion;
        }
    }
}
