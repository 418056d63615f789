using System;
using System.Configuration;
using System.IO;

namespace AppPaths
{
    /// <summary>
    /// Where the client keeps its files, and the licence server settings it reads from the host
    /// program's App.config (appSettings "ServerUrl", "ProbeUrl", "RequestTimeout").
    /// </summary>
    internal static class FilePaths
    {
        private static string serverUrl = ConfigurationManager.AppSettings["ServerUrl"];

        /// <summary>Folder of the client's data files, beside the program.</summary>
        public static string DataDirectory
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ClientData"); }
        }

        /// <summary>
        /// The remembered login record (user, password, flags) that ActivationStore.AppendLogEntry
        /// writes and both GetCookUserInfo read.
        /// </summary>
        public static string StatusFilePath
        {
            get { return Path.Combine(DataDirectory, "login.dat"); }
        }

        public static string UserConfigPath
        {
            get { return StatusFilePath; }
        }

        public static string LoginCacheFile
        {
            get { return StatusFilePath; }
        }

        /// <summary>The token cache written after a successful login.</summary>
        public static string LoginCachePath
        {
            get { return Path.Combine(DataDirectory, "token.dat"); }
        }

        public static string InterfaceConfigPath
        {
            get { return Path.Combine(DataDirectory, "interface.dat"); }
        }

        public static string PendingActivationPath
        {
            get { return ActivationFilePath; }
        }

        /// <summary>Activation records waiting to be sent to the server.</summary>
        public static string ActivationFilePath
        {
            get { return Path.Combine(DataDirectory, "activation.dat"); }
        }

        public static string SyncDataPath
        {
            get { return Path.Combine(DataDirectory, "sync.dat"); }
        }

        public static string LoginStatusFile
        {
            get { return Path.Combine(DataDirectory, "loginstatus.dat"); }
        }

        public static string SessionStatusFile
        {
            get { return Path.Combine(DataDirectory, "session.dat"); }
        }

        public static string SoftNameFile
        {
            get { return Path.Combine(DataDirectory, "softname.dat"); }
        }

        /// <summary>
        /// The licence server's address, from the "ServerUrl" setting; null when none is set.
        /// </summary>
        public static string ServerUrl
        {
            get { return serverUrl; }
            set { serverUrl = value; }
        }

        /// <summary>
        /// The licence server's address. Without the setting this throws rather than give null:
        /// the callers' "no server" message is a hidden string (null), and a null message reads
        /// as success to their callers.
        /// </summary>
        public static string GetServerUrl()
        {
            if (string.IsNullOrEmpty(ServerUrl))
            {
                throw new InvalidOperationException("未配置授权服务器地址 (appSettings ServerUrl)");
            }
            return ServerUrl;
        }

        /// <summary>The address probed to tell whether the network is up ("ProbeUrl", else the server).</summary>
        public static string GetProbeUrl()
        {
            string probeUrl = ConfigurationManager.AppSettings["ProbeUrl"];
            return string.IsNullOrEmpty(probeUrl) ? ServerUrl : probeUrl;
        }

        /// <summary>Request timeout in milliseconds ("RequestTimeout", 10000 when unset).</summary>
        public static int GetRequestTimeout()
        {
            int timeout;
            return int.TryParse(ConfigurationManager.AppSettings["RequestTimeout"], out timeout) ? timeout : 10000;
        }
    }
}
