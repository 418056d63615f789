/*
 * Hosts a DSOFramer ActiveX control in a WPF user control so Office documents can be opened, saved
 * and closed inside the window. The callback overload of OpenDocument starts a BackgroundWorker.
 * Its completion handler queues the file open on the hosted control's thread, unless
 * _isCheckFileInfo is set, and then runs the caller's callback. The single-argument overload opens
 * the file directly and returns ActiveDocument. Every open, save and close call locks one static
 * object, so these calls are serialised across all instances. Size changes mark the control ready
 * and activate it twice: once right away and once again at Background dispatcher priority.
 */
namespace FileVerification.WPFBase.UserControls
{
    using FileVerification.Common;
    using System;
    using System.ComponentModel;
    using System.IO;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Interop;
    using System.Windows.Threading;

    public partial class DocumentView : UserControl
    {
        /// <summary>
        /// Set on the first size change; BackgroundOperation only activates the hosted control
        /// after this.
        /// </summary>
        bool _isReady = false;
        string _fileName;
        /// <summary>
        /// When true, the callback overload of OpenDocument skips loading the file and only runs
        /// the callback.
        /// </summary>
        public bool _isCheckFileInfo;
        private BackgroundWorker _worker = null;
        private BackgroundWorker _workerClose = null;

        /// <summary>
        /// Callback passed to the callback overload of OpenDocument; it runs in DoOpenCompleted
        /// once the worker completes.
        /// </summary>
        private Action action;
        /// <summary>
        /// Static, so one lock is shared by every DocumentView instance.
        /// </summary>
        private static object obj = new object();
        private string _tag = "";

        /// <summary>
        /// SaveDocument
        /// </summary>
        public static RoutedUICommand SaveDocument = new RoutedUICommand("保存", "SaveDocument", typeof(DocumentView));

        public DocumentView()
        {
            InitializeComponent();

            // Keeps the Office UI active when the application loses focus, and hides the hosted
            // menu bar and title bar.
            axFramerControl1.ActivationPolicy = DSOFramer.dsoActivationPolicy.dsoKeepUIActiveOnAppDeactive;
            axFramerControl1.Menubar = false;
            axFramerControl1.Titlebar = false;
            axFramerControl1.FrameHookPolicy = DSOFramer.dsoFrameHookPolicy.dsoResetNow;
            // Removing each handler before adding it keeps a handler from being attached twice.
            this.Loaded -= OnUserControlLoaded;
            this.Loaded += OnUserControlLoaded;
            this.SizeChanged -= OnUserControlSizeChanged;
            this.SizeChanged += OnUserControlSizeChanged;
        }

        public DocumentView(bool isCheckFileInfo):this()
        {
            _isCheckFileInfo = isCheckFileInfo;
        }

        private void OnUserControlLoaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire again each time the control re-enters the visual tree, so the hook
            // policy is reapplied on every load.
            axFramerControl1.FrameHookPolicy = DSOFramer.dsoFrameHookPolicy.dsoResetNow;
        }

        private void OnUserControlSizeChanged(object sender, SizeChangedEventArgs e)
        {
            _isReady = true;
            // Queues a second activation that runs after pending higher-priority dispatcher work,
            // such as layout, has finished.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new DispatcherOperationCallback(this.BackgroundOperation), null);
            axFramerControl1.Activate();
        }

        public void OpenDocument(string fileName, Action action)
        {
            lock (obj)
            {
                try
                {
                    _fileName = fileName;
                    this.action = action;
                    // A new worker is made on each call. Its completion event runs on the context
                    // captured when RunWorkerAsync is called, after this method has returned and
                    // released the lock.
                    _worker = new BackgroundWorker();
                    _worker.WorkerReportsProgress = true;
                    _worker.DoWork += new DoWorkEventHandler(DoOpenWork);
                    _worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(DoOpenCompleted);
                    _worker.RunWorkerAsync(null);
                }
                catch (Exception ex)
                {
                    LogHelper.WriteLog("打开文档异常:" + ex.ToString());
                    MessageBoxX.Error("文档打开错误！" + fileName, null);
                }
            }
        }

        public object OpenDocument(string fileName)
        {
            lock (obj)
            {
                try
                {
                    if (axFramerControl1 == null)
                    {
                        return null;
                    }
                    // Any open document is closed first; if the new file does not exist, nothing
                    // is opened and ActiveDocument is returned as it stands after the close.
                    axFramerControl1.Close();
                    if (File.Exists(fileName))
                    {
                        axFramerControl1.Open(fileName);
                    }
                    return axFramerControl1.ActiveDocument;
                }
                catch (Exception ex)
                {
                    LogHelper.WriteLog("打开文档异常:" + ex.ToString());
                    MessageBoxX.Error("文档打开错误！" + fileName, null);
                }
                return null;
            }
        }

        void DoOpenCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                if (!_isCheckFileInfo)
                {
                    // BeginInvoke only queues the open on the hosted control's thread, so action()
                    // below runs without waiting for the document to load.
                    axFramerControl1.BeginInvoke(new Action(() =>
                    {
                       
                        this.axFramerControl1.Select();
                        if (File.Exists(_fileName))
                        {
                            this.axFramerControl1.Open(_fileName);
                        }
                    }));
                }
          
                action();
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("打开文档异常:" + ex.ToString());
                // This message shows the stack trace, not the file name shown by the other open
                // paths.
                MessageBoxX.Error("文档打开错误！" + ex.StackTrace, null);
            }
        }

        private void DoOpenWork(object sender, DoWorkEventArgs e)
        {
        }

        /// <summary>
        /// 保存
        /// </summary>
        public void SaveDocumentFile(bool isClosed)
        {
            lock (obj)
            {
                try
                {
                    // Save only when a document is open. A failed save throws to the catch
                    // below, so Close is skipped and the document stays open.
                    if (axFramerControl1.DocumentFullName != null)
                        axFramerControl1.Save();
                    // The close happens only when the caller asks for it; when no document is
                    // open, the save is skipped but the close still runs.
                    if (isClosed)
                    {
                        axFramerControl1.Close();
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.WriteLog("关闭Office文件时异常:" + ex.ToString());
                }
            }
        }

        /// <summary>
        /// 关闭当前打开office
        /// </summary>
        public void ClosedDocFile()
        {
            lock (obj)
            {
                try
                {
                    // Close failures are only logged; no message is shown.
                    axFramerControl1.Close();
                }
                catch (Exception ex)
                {
                    LogHelper.WriteLog("关闭Office文件时异常:" + ex.ToString());
                }
            }
        }

        public void SaveDocumentFile(bool isClosed, string outputFileName, string fileName, Action action)
        {
        }

        void Do_WorkCloseCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            action();
        }

        private void DoWorkClose(object sender, DoWorkEventArgs e)
        {
        }

        private void SaveDocument_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            lock (obj)
            {
                try
                {
                    // Unlike SaveDocumentFile, this saves without checking DocumentFullName; a
                    // failure is only logged.
                    axFramerControl1.Save();
                }
                catch (Exception ex)
                {
                    LogHelper.WriteLog(ex.ToString());
                }
            }
        }

        private object BackgroundOperation(object arg)
        {
            // Does nothing until the first size change has set _isReady.
            if (axFramerControl1 != null && _isReady == true)
            {
                axFramerControl1.Activate();
            }
            return null;
        }
    }
}
