using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Reflection;
using System.Windows.Forms;

namespace Zenrefen.AutoUpdateLib.AutoUpdate
{
    /// <summary>
    /// Update check run by the programs at start: when the server's manifest names a newer
    /// version, asks the user (VersionConfirm), starts the updater program with the manifest and
    /// this program's name, and ends this program so its files can be replaced.
    /// </summary>
    public class ApplicationUpdater : IApplicationUpdater
    {
        public void Update(params string[] args)
        {
            try
            {
                ConfigInfo info = UpdateHelper.GetServerVersion(ConfigHelper.UpdateXmlName);
                if (info == null || !UpdateHelper.VersionCompare(info))
                {
                    return;
                }

                string baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
                string updateApp = Path.Combine(baseDirectory, ConfigHelper.GetUpdateAppName());
                if (UpdateHelper.IsUpdateAppNew(info))
                {
                    using (WebClient client = new WebClient())
                    {
                        client.DownloadFile(info.UpdateAppUrl, updateApp);
                    }
                }

                using (VersionConfirm confirm = new VersionConfirm(info.IsHaveTo, info.UpdateInfo))
                {
                    if (confirm.ShowDialog() != DialogResult.OK)
                    {
                        // A mandatory update cannot be declined: the program closes instead.
                        if (info.IsHaveTo)
                        {
                            Environment.Exit(0);
                        }
                        return;
                    }
                }

                // Updater arguments: manifest, program to restart, the versions it will then have,
                // and this program's own start arguments.
                string xml = Path.Combine(ConfigHelper.UpdateDirectory, ConfigHelper.UpdateXmlName);
                string module = Path.GetFileName(Assembly.GetEntryAssembly().Location);
                string arguments = string.Format("\"{0}\" \"{1}\" \"{2}\" \"{3}\" \"{4}\"", xml, module, info.MainVersion, info.ViceVersion, string.Join(" ", args));
                Process.Start(new ProcessStartInfo(updateApp, arguments) { WorkingDirectory = baseDirectory });
                Environment.Exit(0);
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Update check failed: " + ex);
            }
        }
    }
}
