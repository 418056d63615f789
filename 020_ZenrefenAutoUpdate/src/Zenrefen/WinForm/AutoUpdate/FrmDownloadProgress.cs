/*
 * Runs an updater behind a progress dialog: the constructor kills running copies of the main
 * program, then on load a thread-pool worker reads the server XML and downloads each pending file
 * into TempUpdate one at a time. For each file the worker blocks on a per-file ManualResetEvent,
 * which the WebDownload completion handler or the retry dialog signals. When no files remain, the
 * worker backs up and replaces files, rolls back on failure, writes the client config and calls
 * Exit, which restarts the main program and ends the process. Worker-side UI changes go through
 * Invoke, and the form refuses to close until Exit marks it finished.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using Zenrefen.AutoUpdate.Common;
using Zenrefen.AutoUpdate.Config;
using Zenrefen.AutoUpdate.Properties;

namespace Zenrefen.WinForm.AutoUpdate
{
    public class FrmDownloadProgress : Form
    {
        string _xmlPath;// xml配置数据
        string _ApplicationName;// 主程序

        bool _isFinished;// 完成标识
        List<UpdateFileInfo> _downloadFileList;// 需要下载的文件集合
        List<UpdateFileInfo> _allFileList;// 所有需更新的文件集合
        /// <summary>
        /// Holds the items the server list already marks HasDownLoaded, plus each file as soon as
        /// its download starts. Its count is the numerator of the overall progress bar, so it can
        /// exceed _total.
        /// </summary>
        List<UpdateFileInfo> _downFileList;// 已下载文件结合
        string _downFileName;// 下载文件名

        ConfigInfo _info;

        #region 下载相关变量
        WebDownload _clientDownload; // 下载实例
        /// <summary>
        /// Set to the number of pending downloads in ProcDownload, then reused by RollBack as a
        /// countdown of files still to restore.
        /// </summary>
        long _total = 0; // 需要下载文件总个数
        long _nDownloadedTotal = 0; // 已下载文件总字节数
        long _totalBackup = 0; // 备份文件数量
        #endregion

        #region 测试
        bool _isSleep = false;// 控制是否需要暂停，演示程序用。
        #endregion

        bool _isDownLoadSucess;// 下载成功标志

        /// <summary>
        /// Counts failed rollback attempts. Once it is at least 1, the confirmation dialog is
        /// skipped, and at 3 the program exits.
        /// </summary>
        int _rollBackCount = 0; // 回滚计数

        string _localMainVersion;
        string _localViceVersion;
        string _startArgs;

        // 消息框置顶显示（MB_TOPMOST）
        private const MessageBoxOptions MessageBoxTopMost = (MessageBoxOptions)0x40000;

        /// <summary>
        /// 下载线程控制器
        /// </summary>
        private ManualResetEvent _evtDownload; // 此变量成为线程之间互相访问的成员

        /// <summary>
        /// 单个文件下载控制器
        /// </summary>
        private ManualResetEvent _evtPerDonwload; // 此变量成为线程之间互相访问的成员

        private System.ComponentModel.IContainer components = null;

        public FrmDownloadProgress(string xmlPath, string appName,string localMainVersion,string localViceVersion,string startArgs)
        {
            InitializeComponent();
            this.ActiveControl = pic_download;//初始不变焦点
            _xmlPath = xmlPath;
            _ApplicationName = appName;

            this._localMainVersion = localMainVersion;
            this._localViceVersion = localViceVersion;
            _startArgs = startArgs;

            //先杀掉进程，否则部分文件夹无法更新。
            LogHelper.WriteLog(appName);
            // The process name is the file name without extension, so "Main.exe" matches processes
            // named "Main". Files the program holds open could not be replaced otherwise.
            foreach (Process p in Process.GetProcessesByName(Path.GetFileNameWithoutExtension(appName)))
            {
                LogHelper.WriteLog("Kill："+p.ProcessName);
                p.Kill();
            }
        }

        /// <summary>
        /// 窗体关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnFormClosing(object sender, FormClosingEventArgs e)
        {
            // Closing is refused until Exit sets _isFinished, so the user cannot close the dialog
            // mid-update.
            if (!_isFinished)
            {
                e.Cancel = true;
                return;
            }
            if (null != _clientDownload)
            {
                _clientDownload.CancelAsync();
            }
            //处理线程运行完的情况
            _evtDownload.Set();
            _evtPerDonwload.Set();
        }
        /// <summary>
        /// 窗体加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnFormLoad(object sender, EventArgs e)
        {
            // Created signalled and then reset, so it starts unsignalled. ProcDownload keeps
            // looping only while it stays unsignalled, and BeginUpdate or OnFormClosing sets it to
            // stop.
            _evtDownload = new ManualResetEvent(true);
            _evtDownload.Reset(); //非终止状态

            ThreadPool.QueueUserWorkItem(ProcDownload);

        }

        /// <summary>
        /// 下载操作
        /// </summary>
        /// <param name="o"></param>
        private void ProcDownload(object o)
        {
            XDocument xml = XDocument.Load(_xmlPath);
            ShowMessage("正在检索需要更新的文件...");
            List<UpdateFileInfo> serverFileList = ConfigHelper.GetServerFilesInfo(xml, false);
            if (null == serverFileList) serverFileList = new List<UpdateFileInfo>();
            ConfigInfo info = ConfigHelper.GetServerConfig(xml);
            // Only files not yet marked HasDownLoaded are fetched. Already-downloaded ones go
            // straight into _downFileList, so a restarted run keeps them.
            _downloadFileList = serverFileList.Where(x => !x.HasDownLoaded).ToList();
            _downFileList = serverFileList.Where(x => x.HasDownLoaded).ToList();//修复：下载中断一次后，再重试会出现一些已下载的文件丢失。
            _allFileList = serverFileList;
            _info = info;

            // Downloads land under TempUpdate in the base directory, and DeleteTempDir removes the
            // folder after the update attempt.
            string dir = Path.Combine(ConfigHelper._baseDirectory, @"TempUpdate");
            if (!Directory.Exists(dir))
            {
                DirectoryInfo directory = Directory.CreateDirectory(dir);
                directory.Attributes = default(FileAttributes);
            }
            _evtPerDonwload = new ManualResetEvent(false);
            _total = _downloadFileList.Count;
            if (_total < _downloadFileList.Count) _isSleep = true;
            ShowMessage("更新文件下载中...");
            System.Threading.Thread.Sleep(2000);
            try
            {
                // WaitOne(0) only polls the stop signal and does not block.
                while (!_evtDownload.WaitOne(0, false))
                {
                    if (_downloadFileList.Count == 0)
                    {
                        break;
                    }
                    // The loop always takes the first pending item. A failed item stays at the
                    // front, so it is downloaded again on the next pass.
                    UpdateFileInfo item = _downloadFileList[0];
                    _downFileName = FormatHelper.GetFileName(item.Name);
                    _downFileList.Add(item);
                    _isDownLoadSucess = false;
                    ShowMessage(item.Name);
                    _clientDownload = new WebDownload()
                    {
                        Proxy = WebRequest.DefaultWebProxy
                    };
                    // Default credentials are given to both the proxy and the server request.
                    _clientDownload.Proxy.Credentials = CredentialCache.DefaultCredentials;
                    _clientDownload.Credentials = CredentialCache.DefaultCredentials;
                    _clientDownload.DownloadProgressChanged += new DownloadProgressChangedEventHandler(clientDownload_DownloadProgressChanged);
                    _clientDownload.DownloadFileCompleted += new AsyncCompletedEventHandler(clientDownload_DownloadFileCompleted);
                    // Reset before starting the transfer, so a Set left over from the previous
                    // file cannot let the WaitOne below pass early.
                    _evtPerDonwload.Reset(); //非中断状态

                    // GetTempUpdatePath throws for names that resolve outside TempUpdate. The
                    // catch below then shows the retry dialog.
                    dir = GetTempUpdatePath(item.Name);
                    string dirParent = Path.GetDirectoryName(dir);
                    if (!Directory.Exists(dirParent))
                    {
                        DirectoryInfo directory = Directory.CreateDirectory(dirParent);
                        directory.Attributes = default(FileAttributes);
                    }
                    // The item is passed as the user state, which
                    // clientDownload_DownloadFileCompleted reads back as e.UserState.
                    _clientDownload.DownloadFileAsyncWithTimeout(new Uri(item.Url), dir, item);
                    // Blocks this worker until the completion handler reports success or the user
                    // picks Retry in the error dialog.
                    _evtPerDonwload.WaitOne();
                    _clientDownload.Dispose();
                    // Nulled so OnFormClosing does not cancel a disposed instance.
                    _clientDownload = null;
                    if (_isDownLoadSucess)
                    {
                        _downloadFileList.Remove(item);
                    }
                    else
                    {
                        _downFileList.Remove(item); //下载失败的文件移除已下载文件
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("主线程完成下载异常", ex);
                DownLoadExptionHandle(_downFileName);
                // A retry here queues ProcDownload again from the start, reloading the XML and
                // rebuilding all lists on a new worker.
                ThreadPool.QueueUserWorkItem(ProcDownload);
                return;
            }
            // Remaining items mean the loop stopped on the stop signal rather than by finishing,
            // so no install happens.
            if (_downloadFileList.Count > 0) return;
            BeginUpdate();
        }

        /// <summary>
        /// Builds the temp path for a server file name and rejects names that resolve outside
        /// TempUpdate. The root keeps a trailing separator so a sibling such as "TempUpdateX" fails
        /// the prefix check. For example, "a\b.dll" maps to TempUpdate\a\b.dll, while "..\b.dll"
        /// throws InvalidOperationException.
        /// </summary>
        private static string GetTempUpdatePath(string name)
        {
            string root = Path.GetFullPath(Path.Combine(ConfigHelper._baseDirectory, @"TempUpdate"))
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string path = Path.GetFullPath(Path.Combine(root, name));
            if (!path.StartsWith(root, StringComparison.OrdinalIgnoreCase))
            {
                throw new InvalidOperationException("文件路径无效：" + name);
            }
            return path;
        }

        /// <summary>
        /// Starts the given program from the base directory with the arguments the updater itself
        /// received.
        /// </summary>
        private void StartMainApp(string appName)
        {
            Process p = new Process();
            p.StartInfo.WorkingDirectory = ConfigHelper._baseDirectory;
            p.StartInfo.FileName = appName;
            p.StartInfo.Arguments = _startArgs;
            p.Start();
        }

        /// <summary>
        /// 开始更新操作
        /// </summary>
        private void BeginUpdate()
        {
            // These relative paths resolve against the process's current directory, not against
            // ConfigHelper._baseDirectory as TempUpdate does.
            if (!Directory.Exists(@"UpdateBackUp"))
            {
                DirectoryInfo directory = Directory.CreateDirectory(@"UpdateBackUp");
                directory.Attributes = default(FileAttributes);
            }
            if (!Directory.Exists(@"RollBackUp"))
            {
                DirectoryInfo directory = Directory.CreateDirectory(@"RollBackUp");
                directory.Attributes = default(FileAttributes);
            }
            // Backup and replacement happen only when something was downloaded or already marked
            // downloaded. Otherwise only the client config is written.
            if (_downFileList.Count > 0)
            {
                ShowMessage("正在备份原文件...");
                System.Threading.Thread.Sleep(2000);
                try
                {
                    try
                    {
                        // The client config is written only after both the backup and the file
                        // update report success. Either failing triggers RollBack.
                        if (!BackupOperate.BackUpFile(_allFileList))
                        {
                            RollBack();
                        }
                        else
                        {
                            if (!UpdateOperate.UpdateFile(_allFileList))
                            {
                                RollBack();
                            }
                            else
                            {
                                ConfigHelper.UpdateClientConfig(_info, _ApplicationName);
                            }
                        }
                    }
                    catch (Exception ee)
                    {
                        // The inner handler shows the stack trace and rethrows. The outer one then
                        // shows the full exception and rolls back.
                        MessageBox.Show(ee.StackTrace, "温馨提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxTopMost);
                        throw;
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show("更新异常：" + ex, "温馨提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxTopMost);
                    RollBack();
                }
                // The temp folder is removed whether the update succeeded or was rolled back.
                DeleteTempDir();
            }
            else
            {
                ConfigHelper.UpdateClientConfig(_info, _ApplicationName);
            }
            LogHelper.WriteLog(ConfigHelper._appPath);
            // The list is cleared just before Exit, so Exit is called with true and the success
            // path runs, including after a rollback.
            _downloadFileList.Clear();
            // Sets the stop signal checked by the download loop in ProcDownload.
            _evtDownload.Set();//通知线程终止
            System.Threading.Thread.Sleep(1000);
            Exit(_downloadFileList.Count == 0);
        }

        /// <summary>
        /// 回滚替换
        /// </summary>
        public void RollBack()
        {
            // The OR short-circuits, so on the recursive retries (count 1 or more) the dialog is
            // skipped. The dialog has only an OK button, so the first call proceeds once it is
            // dismissed.
            if (_rollBackCount >= 1 || DialogResult.OK ==
                    MessageBox.Show("更新失败，即将还原原有的文件", "温馨提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxTopMost))
            {
                try
                {
                    List<UpdateFileInfo> fileList = RollBackOperate.GetRollBackFiles();
                    _total = fileList.Count;
                    _totalBackup = _total;
                    ShowMessage("开始还原原有的文件...");
                    System.Threading.Thread.Sleep(1000);
                    foreach (UpdateFileInfo item in fileList)
                    {
                        RollBackOperate.FileRePlace(item);
                        this._total--;
                        // Shows the share of files still to restore. For 4 files, it reads 75, 50,
                        // 25, then 0. The loop body never runs for an empty list, so _totalBackup
                        // is never zero here.
                        SetProcessBar(0, Convert.ToInt32((this._total * 100) / this._totalBackup));
                        if (_isSleep) System.Threading.Thread.Sleep(500);
                    }
                }
                catch (Exception ex)
                {
                    _rollBackCount++;
                    // Attempts run at counts 0, 1 and 2. The third failure logs the error and
                    // exits the application without finishing the restore.
                    if (_rollBackCount < 3)
                    {
                        RollBack();
                    }
                    else
                    {
                        LogHelper.WriteLog("RollBack回滚异常", ex);
                        MessageBox.Show("更新程序发生异常，无法还原，马上退出更新程序", "温馨提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxTopMost);
                        Application.Exit();
                    }

                }

            }
        }
        /// <summary>
        /// 下载异常处理
        /// </summary>
        private void DownLoadExptionHandle(string downFileName)
        {
            delegate_DownLoadExption();

            // Re-enters itself on the UI thread through Invoke. The calling thread stays blocked
            // until the user answers the dialog.
            void delegate_DownLoadExption()
            {
                if (lbl_CurrentItem.InvokeRequired)
                {
                    DownLoadExption callback = new DownLoadExption(delegate_DownLoadExption);
                    this.Invoke(callback, new object[] { });
                }
                else
                {
                    lbl_leftMsgContent.Text = "下载异常，您可以重试或取消";
                    if (DialogResult.Retry ==
                       MessageBox.Show("下载异常，请重试", "温馨提示", MessageBoxButtons.RetryCancel, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxTopMost))
                    {
                        // _isDownLoadSucess stays false, so the released loop drops the item from
                        // _downFileList and downloads it again.
                        _evtPerDonwload.Set();//此时单个文件下载终止
                    }
                    else
                    {
                        //出现异常，丢弃已下载的文件后退出更新程序
                        File.Delete(Path.Combine(ConfigHelper._baseDirectory, "TempUpdate", downFileName));//删除已下载文件
                        // Exit(false) ends the process without restarting the main program.
                        Exit(false);
                    }
                }
            }
        }

        /// <summary>
        /// 显示文本
        /// </summary>
        private void ShowMessage(string name)
        {
            // All controls share the form's thread, so one control's InvokeRequired decides for
            // both labels.
            if (this.lbl_CurrentItem.InvokeRequired)
            {
                ShowMessageCallBack call = new ShowMessageCallBack(ShowMessage);
                this.Invoke(call, new object[] { name });
            }
            else
            {
                this.lbl_fileName.Text = name;
                this.lbl_CurrentItem.Text = name;
            }
        }

        /// <summary>
        /// 设置进度条
        /// </summary>
        /// <param name="current">当前值</param>
        /// <param name="total">总值</param>
        private void SetProcessBar(int current, int total)
        {
            if (this.progressBarCurrent.InvokeRequired)
            {
                SetProcessBarCallBack call = new SetProcessBarCallBack(SetProcessBar);
                this.Invoke(call, new object[] { current, total });
            }
            else
            {
                this.progressBarCurrent.Value = current;
                // Only the overall bar is clamped. With 2 files already marked downloaded and 4
                // pending (_total 4), the last file gives 6*100/4 = 150, which is shown as 100.
                this.progressBarTotal.Value = total > 100 ? 100 : total;
            }
        }

        void clientDownload_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            try
            {
                this._nDownloadedTotal += e.BytesReceived;
                // _total is nonzero whenever a download is running, because downloads start only
                // when the pending list is non-empty.
                SetProcessBar(e.ProgressPercentage, (int)((_downFileList.Count * 100) / this._total));
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(string.Format("文件：{0}单个件下载过程异常：{1}", _downFileName, ex));
                DownLoadExptionHandle(_downFileName);
            }
        }

        void clientDownload_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            try
            {
                if (e.Error != null)
                {
                    // An error is turned into an exception so it reaches the retry dialog. The
                    // per-file event is not set here, because the dialog's Retry sets it.
                    throw new Exception("下载完成出现异常");
                }
                UpdateFileInfo file = e.UserState as UpdateFileInfo;
                this._nDownloadedTotal += Convert.ToInt64(file.Size);
                SetProcessBar(100, (int)((_downFileList.Count * 100) / this._total));
                this._isDownLoadSucess = true;
                this._evtPerDonwload.Set();
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(string.Format("文件：{0}单个件下载完成事件异常：{1}", _downFileName, ex));
                DownLoadExptionHandle(_downFileName);
            }
        }

        private void Exit(bool success)
        {
            if (this.InvokeRequired)
            {
                ExitCallBack callBack = new ExitCallBack(Exit);
                this.Invoke(callBack, new object[] { success });
            }
            else
            {
                // Setting _isFinished is what lets OnFormClosing allow the form to close.
                _isFinished = success;
                if (_isFinished)
                {
                    // If this library exists, its static UpdateUpgradeInfo is called by reflection
                    // with the application name, both local versions and this process id.
                    var dll = ConfigHelper._baseDirectory + "Common.Upgrade.dll";
                    if (File.Exists(dll))
                    {
                        var asm = Assembly.LoadFrom(dll);
                        var type = asm.GetType("Mimemex.Common.Upgrade.LocalInfo");
                        type.InvokeMember("UpdateUpgradeInfo", BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.Static | BindingFlags.InvokeMethod, null, null, new object[] { _ApplicationName,_localMainVersion,_localViceVersion, Process.GetCurrentProcess().Id });
                    } 
                    MessageBox.Show("更新完成，系统即将自动重启", "温馨提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxTopMost);
                    // The first file flagged NeedRestart is launched instead of the main program
                    // when one exists.
                    UpdateFileInfo item = _allFileList.FirstOrDefault(x => x.NeedRestart);
                    if(item!=null)
                    {
                        StartMainApp(item.Name);
                    }
                    else
                    {
                        StartMainApp(_ApplicationName);
                    }
                }
                // Reached on both success and failure, so the process always ends here.
                Environment.Exit(0);
            }
        }

        /// <summary>
        /// 删除临时文件夹
        /// </summary>
        private void DeleteTempDir()
        {
            try
            {
                string dir = Path.Combine(ConfigHelper._baseDirectory, "TempUpdate");
                if (Directory.Exists(dir))
                {
                    // Failures are only logged, so a locked file cannot stop the updater from
                    // exiting.
                    FormatHelper.DeleteFolder(dir);
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("异常" + ex.ToString());
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmDownloadProgress));
            this.lbl_CurrentItem = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.pic_download = new System.Windows.Forms.PictureBox();
            this.label4 = new System.Windows.Forms.Label();
            this.lbl_leftMsgContent = new System.Windows.Forms.Label();
            this.lbl_leftMsgTitle = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.progressBarTotal = new System.Windows.Forms.ProgressBar();
            this.progressBarCurrent = new System.Windows.Forms.ProgressBar();
            this.lbl_updateProgress = new System.Windows.Forms.Label();
            this.lbl_Current = new System.Windows.Forms.Label();
            this.lbl_fileName = new System.Windows.Forms.Label();
            this.panel3 = new System.Windows.Forms.Panel();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.splitter2 = new System.Windows.Forms.Splitter();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pic_download)).BeginInit();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // lbl_CurrentItem
            // 
            this.lbl_CurrentItem.AutoSize = true;
            this.lbl_CurrentItem.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lbl_CurrentItem.Location = new System.Drawing.Point(112, 106);
            this.lbl_CurrentItem.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbl_CurrentItem.Name = "lbl_CurrentItem";
            this.lbl_CurrentItem.Size = new System.Drawing.Size(0, 20);
            this.lbl_CurrentItem.TabIndex = 0;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.panel1.Controls.Add(this.pic_download);
            this.panel1.Controls.Add(this.label4);
            this.panel1.Controls.Add(this.lbl_leftMsgContent);
            this.panel1.Controls.Add(this.lbl_leftMsgTitle);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(732, 77);
            this.panel1.TabIndex = 3;
            // 
            // pic_download
            // 
            this.pic_download.Image = global::Zenrefen.AutoUpdate.Properties.Resources.logo;
            this.pic_download.Location = new System.Drawing.Point(557, -10);
            this.pic_download.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.pic_download.Name = "pic_download";
            this.pic_download.Size = new System.Drawing.Size(170, 83);
            this.pic_download.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pic_download.TabIndex = 5;
            this.pic_download.TabStop = false;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(44, 54);
            this.label4.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(0, 15);
            this.label4.TabIndex = 0;
            // 
            // lbl_leftMsgContent
            // 
            this.lbl_leftMsgContent.AutoSize = true;
            this.lbl_leftMsgContent.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lbl_leftMsgContent.Location = new System.Drawing.Point(43, 39);
            this.lbl_leftMsgContent.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbl_leftMsgContent.Name = "lbl_leftMsgContent";
            this.lbl_leftMsgContent.Size = new System.Drawing.Size(183, 20);
            this.lbl_leftMsgContent.TabIndex = 0;
            this.lbl_leftMsgContent.Text = "正在努力为您读取更新文件";
            // 
            // lbl_leftMsgTitle
            // 
            this.lbl_leftMsgTitle.AutoSize = true;
            this.lbl_leftMsgTitle.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbl_leftMsgTitle.Location = new System.Drawing.Point(15, 10);
            this.lbl_leftMsgTitle.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbl_leftMsgTitle.Name = "lbl_leftMsgTitle";
            this.lbl_leftMsgTitle.Size = new System.Drawing.Size(69, 19);
            this.lbl_leftMsgTitle.TabIndex = 0;
            this.lbl_leftMsgTitle.Text = "更新信息：";
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.progressBarTotal);
            this.panel2.Controls.Add(this.progressBarCurrent);
            this.panel2.Controls.Add(this.lbl_updateProgress);
            this.panel2.Controls.Add(this.lbl_Current);
            this.panel2.Controls.Add(this.lbl_fileName);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.panel2.Location = new System.Drawing.Point(0, 77);
            this.panel2.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(732, 204);
            this.panel2.TabIndex = 4;
            // 
            // progressBarTotal
            // 
            this.progressBarTotal.Location = new System.Drawing.Point(37, 120);
            this.progressBarTotal.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.progressBarTotal.Name = "progressBarTotal";
            this.progressBarTotal.Size = new System.Drawing.Size(681, 25);
            this.progressBarTotal.Step = 1;
            this.progressBarTotal.TabIndex = 4;
            // 
            // progressBarCurrent
            // 
            this.progressBarCurrent.Location = new System.Drawing.Point(36, 62);
            this.progressBarCurrent.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.progressBarCurrent.Name = "progressBarCurrent";
            this.progressBarCurrent.Size = new System.Drawing.Size(683, 25);
            this.progressBarCurrent.Step = 1;
            this.progressBarCurrent.TabIndex = 5;
            // 
            // lbl_updateProgress
            // 
            this.lbl_updateProgress.AutoSize = true;
            this.lbl_updateProgress.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lbl_updateProgress.Location = new System.Drawing.Point(34, 94);
            this.lbl_updateProgress.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbl_updateProgress.Name = "lbl_updateProgress";
            this.lbl_updateProgress.Size = new System.Drawing.Size(69, 20);
            this.lbl_updateProgress.TabIndex = 2;
            this.lbl_updateProgress.Text = "更新进度：";
            // 
            // lbl_Current
            // 
            this.lbl_Current.AutoSize = true;
            this.lbl_Current.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lbl_Current.Location = new System.Drawing.Point(34, 40);
            this.lbl_Current.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbl_Current.Name = "lbl_Current";
            this.lbl_Current.Size = new System.Drawing.Size(73, 20);
            this.lbl_Current.TabIndex = 3;
            this.lbl_Current.Text = "当前处理：";
            // 
            // lbl_fileName
            // 
            this.lbl_fileName.AutoSize = true;
            this.lbl_fileName.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lbl_fileName.Location = new System.Drawing.Point(36, 11);
            this.lbl_fileName.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbl_fileName.Name = "lbl_fileName";
            this.lbl_fileName.Size = new System.Drawing.Size(0, 20);
            this.lbl_fileName.TabIndex = 0;
            // 
            // panel3
            // 
            this.panel3.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel3.Location = new System.Drawing.Point(0, 269);
            this.panel3.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(732, 12);
            this.panel3.TabIndex = 4;
            // 
            // splitter1
            // 
            this.splitter1.BackColor = System.Drawing.SystemColors.InactiveBorder;
            this.splitter1.Dock = System.Windows.Forms.DockStyle.Top;
            this.splitter1.Location = new System.Drawing.Point(0, 77);
            this.splitter1.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(732, 2);
            this.splitter1.TabIndex = 5;
            this.splitter1.TabStop = false;
            // 
            // splitter2
            // 
            this.splitter2.BackColor = System.Drawing.SystemColors.InactiveBorder;
            this.splitter2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.splitter2.Location = new System.Drawing.Point(0, 267);
            this.splitter2.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.splitter2.Name = "splitter2";
            this.splitter2.Size = new System.Drawing.Size(732, 2);
            this.splitter2.TabIndex = 6;
            this.splitter2.TabStop = false;
            // 
            // FrmDownloadProgress
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(732, 281);
            this.ControlBox = false;
            this.Controls.Add(this.splitter2);
            this.Controls.Add(this.splitter1);
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.lbl_CurrentItem);
            this.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmDownloadProgress";
            this.ShowInTaskbar = true;
            this.TopMost = true;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "汉王软件补丁更新";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OnFormClosing);
            this.Load += new System.EventHandler(this.OnFormLoad);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pic_download)).EndInit();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        Label lbl_CurrentItem;

        Panel panel1;
        Label lbl_leftMsgContent;
        Label lbl_leftMsgTitle;
        Label label4;
        Panel panel2;
        ProgressBar progressBarTotal;
        ProgressBar progressBarCurrent;
        Label lbl_updateProgress;
        Label lbl_Current;
        Label lbl_fileName;
        Panel panel3;
        Splitter splitter1;
        Splitter splitter2;
        PictureBox pic_download;
        #region delegate
        /// <summary>
        /// These delegate signatures match the methods they wrap, so Invoke can call those methods
        /// back on the UI thread.
        /// </summary>
        private delegate void DownLoadExption();
        private delegate void ShowMessageCallBack(string name);
        private delegate void SetProcessBarCallBack(int current, int total);
        private delegate void ExitCallBack(bool success);
        #endregion
    }
}
