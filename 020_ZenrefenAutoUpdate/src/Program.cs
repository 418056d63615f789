/*
 * Launcher for the updater. It reads the manifest path and the main program's name from the
 * command line and picks one of three modes. A comma-separated file list forces those files to
 * download. A silent flag downloads only silent entries not yet fetched. Otherwise the progress
 * form takes over. In the first two modes the main program's processes are killed and awaited
 * before any file is replaced, and the program is restarted in a finally block even if a download
 * throws. Downloads resolve targets through GetTargetPath and write via a temp file in
 * DownloadToFile.
 */
namespace Zenrefen.AutoUpdate
{
    using Zenrefen.AutoUpdate.Common;
    using Zenrefen.AutoUpdate.Config;
    using Zenrefen.WinForm.AutoUpdate;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Windows.Forms;
    using System.Xml.Linq;

    internal static class Program
    {
        [STAThread]
        private static void Main(string[] arg)
        {
            System.Windows.Forms.Application.EnableVisualStyles();
            System.Windows.Forms.Application.SetCompatibleTextRenderingDefault(false);
            // With fewer than two arguments, nothing is updated and the application exits.
            if (arg.Count<string>() >= 2)
            {
                try
                {
                    // Positional arguments: manifest, program name, update URL, local version,
                    // program arguments, silent flag, file list; missing trailing ones keep their
                    // defaults.
                    string xml = arg[0];
                    string moduleName = arg[1];
                    bool result = false;
                    string fileNames = "";
                    string updateUrl = "";
                    if (arg.Length > 2)
                    {
                        updateUrl = arg[2];
                    }
                    string localVersion = "";
                    if (arg.Length > 3)
                    {
                        localVersion = arg[3];
                    }
                    string appArgs = "";
                    if (arg.Length > 4)
                    {
                        appArgs = arg[4];
                    }
                    if (arg.Length > 5)
                    {
                        // An unparsable flag leaves result false, falling through to the
                        // interactive path.
                        bool.TryParse(arg[5], out result);
                    }
                    if (arg.Length > 6)
                    {
                        fileNames = arg[6];
                    }
                    // The file list takes priority over the silent flag when both are given.
                    if (!string.IsNullOrEmpty(fileNames))
                    {
                        // An empty match means no process is killed and the program is not
                        // restarted.
                        List<UpdateFileInfo> source = ConfigHelper.GetServerFilesInfo(XDocument.Load(xml), fileNames).ToList<UpdateFileInfo>();
                        if (source.Count > 0)
                        {
                            // Process names lack the extension, so "App.exe" matches processes
                            // named "App"; waiting ensures files are unlocked before overwrite.
                            foreach (Process process in Process.GetProcessesByName(Path.GetFileNameWithoutExtension(moduleName)))
                            {
                                process.Kill();
                                process.WaitForExit();
                            }
                            try
                            {
                            foreach (UpdateFileInfo info in source)
                            {
                                WebDownload download = new WebDownload();
                                download.Proxy = WebRequest.DefaultWebProxy;
                                download.Proxy.Credentials = CredentialCache.DefaultCredentials;
                                download.Credentials = CredentialCache.DefaultCredentials;
                                // Entries escaping the base directory come back null and are
                                // skipped.
                                string address = GetTargetPath(info.Name);
                                if (address == null)
                                {
                                    continue;
                                }
                                string directoryName = Path.GetDirectoryName(address);
                                if (!Directory.Exists(directoryName))
                                {
                                    Directory.CreateDirectory(directoryName);
                                }
                                // Every matched entry, SQL ones included, is downloaded regardless
                                // of HasDownLoaded.
                                DownloadToFile(download, info.Url, address);
                            }
                            }
                            finally
                            {
                                // Runs even when a download throws; the exception then reaches the
                                // outer catch and is logged.
                                StartMainApp(moduleName, appArgs);
                            }
                        }
                    }
                    else if (result)
                    {
                        // SQL entries have IsSilence false, so silent mode never downloads them.
                        List<UpdateFileInfo> list2 = ConfigHelper.GetServerFilesInfo(XDocument.Load(xml), true).Where<UpdateFileInfo>(x => x.IsSilence && !x.HasDownLoaded).ToList<UpdateFileInfo>();
                        if (list2.Count > 0)
                        {
                            foreach (Process process2 in Process.GetProcessesByName(Path.GetFileNameWithoutExtension(moduleName)))
                            {
                                process2.Kill();
                                process2.WaitForExit();
                            }
                            try
                            {
                            foreach (UpdateFileInfo info2 in list2)
                            {
                                WebDownload download2 = new WebDownload();
                                download2.Proxy = WebRequest.DefaultWebProxy;
                                download2.Proxy.Credentials = CredentialCache.DefaultCredentials;
                                download2.Credentials = CredentialCache.DefaultCredentials;
                                string str5 = GetTargetPath(info2.Name);
                                if (str5 == null)
                                {
                                    continue;
                                }
                                string str6 = Path.GetDirectoryName(str5);
                                if (!Directory.Exists(str6))
                                {
                                    Directory.CreateDirectory(str6);
                                }
                                DownloadToFile(download2, info2.Url, str5);
                            }
                            }
                            finally
                            {
                                StartMainApp(moduleName, appArgs);
                            }
                        }
                    }
                    else
                    {
                        // Processes are killed without waiting here; the form handles the
                        // download.
                        foreach (Process process3 in Process.GetProcessesByName(Path.GetFileNameWithoutExtension(moduleName)))
                        {
                            LogHelper.WriteLog("need close" + process3.ProcessName);
                            process3.Kill();
                        }
                        System.Windows.Forms.Application.Run(new FrmDownloadProgress(xml, moduleName, updateUrl, localVersion, appArgs));
                    }
                }
                catch (Exception exception)
                {
                    LogHelper.WriteLog(exception.ToString());
                }
            }
            else
            {
                // Reached only when fewer than two arguments were passed.
                System.Windows.Forms.Application.Exit();
            }
        }

        /// <summary>
        /// Returns the full target path, or null when Name resolves outside the base directory; for
        /// example "..\x.dll" gives null.
        /// </summary>
        private static string GetTargetPath(string name)
        {
            string root = Path.GetFullPath(string.IsNullOrEmpty(ConfigHelper._baseDirectory) ? "." : ConfigHelper._baseDirectory).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string path = Path.GetFullPath(Path.Combine(root, name));
            return path.StartsWith(root, StringComparison.OrdinalIgnoreCase) ? path : null;
        }

        /// <summary>
        /// Downloads beside the target and then overwrites it, so a failed transfer leaves the
        /// existing file untouched.
        /// </summary>
        private static void DownloadToFile(WebDownload download, string url, string address)
        {
            string temp = address + ".tmp";
            try
            {
                // A failure throws out of this method after the finally block below runs, ending
                // the caller's loop.
                download.DownloadFile(new Uri(url), temp);
                File.Copy(temp, address, true);
            }
            finally
            {
                // The temp file is removed after both success and failure.
                if (File.Exists(temp))
                {
                    File.Delete(temp);
                }
            }
        }

        /// <summary>
        /// Starts the program with the base directory as working directory, passing the original
        /// arguments string through.
        /// </summary>
        private static void StartMainApp(string appName, string args)
        {
            new Process { StartInfo = { WorkingDirectory = ConfigHelper._baseDirectory, FileName = appName, Arguments = args } }.Start();
        }
    }
}
