using System;
using System.Configuration;
using System.IO;
using System.Net;
using System.Reflection;
using Strings = fWa9LFangj5WstmvYp.cNpGbTWiJaWPI9twSK;

namespace Zenrefen.AutoUpdateLib.AutoUpdate
{
    /// <summary>
    /// Where the update manifest and the updater program are. The manifest's address comes from
    /// the host program's appSettings key UpdateUrl (the update server, e.g.
    /// http://127.0.0.1:8765/AutoUpdater.xml).
    /// </summary>
    public class ConfigHelper
    {
        public static string UpdateUrl
        {
            get { return ConfigurationManager.AppSettings["UpdateUrl"]; }
        }

        /// <summary>The manifest's file name, as GetServerVersion is given it.</summary>
        public static string UpdateXmlName
        {
            get { return string.IsNullOrEmpty(UpdateUrl) ? null : Path.GetFileName(new Uri(UpdateUrl).LocalPath); }
        }

        /// <summary>Local folder the manifest is fetched into; UpdateHelper reads it from there.</summary>
        public static string UpdateDirectory
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Strings.AYLPWUATj(516)); }
        }

        /// <summary>
        /// Fetches the manifest from the update server into UpdateDirectory; false when that fails.
        /// </summary>
        public static bool UploadUpdateXML()
        {
            try
            {
                Directory.CreateDirectory(UpdateDirectory);
                using (WebClient client = new WebClient())
                {
                    client.DownloadFile(UpdateUrl, Path.Combine(UpdateDirectory, UpdateXmlName));
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>File name of the updater program beside the host program.</summary>
        public static string GetUpdateAppName()
        {
            return "Zenrefen.AutoUpdate.exe";
        }

        /// <summary>Version of the local updater program; 0.0.0.0 when it is missing.</summary>
        public static string GetUpdateAppVersion()
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, GetUpdateAppName());
            return File.Exists(path) ? AssemblyName.GetAssemblyName(path).Version.ToString() : "0.0.0.0";
        }
    }
}
