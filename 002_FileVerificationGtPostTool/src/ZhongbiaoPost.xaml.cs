/*
 * Takes a zip package from a file dialog, a WPF drop or an elevated drop hook, and validates only
 * its extension. On post it extracts the zip to a temp folder and reads ZBJG.json into zbjgData.
 * It then renders a spreadsheet of that data to an image, posts the result data, and only if that
 * returns true posts the image and records the project. The fields fileName, extractCacheFolder
 * and zbjgData are shared by selection, preview and post. Preview and post load the package
 * lazily; selecting a new file clears the cache so the next action re-extracts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Shell;
using System.Threading;
using System.Windows.Threading;
using HandyControl.Controls;
using System.IO;
using FileVerification.WPFBase.Core;
using FileVerification.Common;
using FileVerification.Model;
using Newtonsoft.Json.Bson;
using FileVerification.Business.TorreTec;
using FileVerification.GtPostTool.Common;
using FileVerification.GtPostTool.UserControl;
using Zenrefen.BaseInfoCheck;
using System.Data;

namespace FileVerification.GtPostTool
{
    /// <summary>
    /// ZhongbiaoPost.xaml 的交互逻辑
    /// </summary>
    public partial class ZhongbiaoPost : GlowWindow
    {
        /// <summary>
        /// Full path of the chosen zip; empty means nothing is selected, and both Post and Preview
        /// refuse to run.
        /// </summary>
        string fileName = "";
        string fileFilter = "压缩文件|*.zip";

        /// <summary>
        /// Compared with the upper-cased extension, so "a.zip" and "a.Zip" both pass.
        /// </summary>
        string[] allowFileExt = new string[] { ".ZIP" };
        /// <summary>
        /// Temp folder holding the current package's extraction; it stays empty until Post or
        /// Preview first loads the file.
        /// </summary>
        string extractCacheFolder = "";

        /// <summary>
        /// Null means the package has not been read yet; a non-null value lets repeated Post or
        /// Preview calls skip extraction.
        /// </summary>
        ZbjgggInfo zbjgData = null;

        public ZhongbiaoPost()
        {
            InitializeComponent();
            // A second drop path beside Window_Drop; only the first dropped path is used, and an
            // empty drop does nothing.
            ElevatedFileDroper droper = new ElevatedFileDroper();
            this.SourceInitialized += (sender, e) =>
            {
                // The window's HwndSource exists only once SourceInitialized fires, so the hook
                // cannot be attached in the constructor; it is removed again on Closing.
                droper.HwndSource = (HwndSource)PresentationSource.FromVisual(fileSelector);
                droper.AddHook();
            };
            this.Closing += (sender, e) =>
            {
                droper.RemoveHook();
            };
            droper.DragDrop += (sender, e) =>
            {
                String filePath = droper.DropFilePaths.Length > 0 ? droper.DropFilePaths[0] : "";
                if (!string.IsNullOrEmpty(filePath))
                {
                    selectFile(filePath);
                }
            };
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Toggling Topmost brings the window to the front without leaving it always on top.
            this.Topmost = true;
            this.Topmost = false;
        }

        private void FileSelector_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog();
            dialog.Filter = fileFilter;
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string fileName = dialog.FileName;
                selectFile(fileName);
            }
            else
            {
                // Cancelling the dialog clears the current selection and resets the step bar.
                this.fileName = "";
                txtFileName.Text = "";
                txtFileSize.Text = "";
                this.stepBarTask.StepIndex = 0;
            }
            btnPost.Visibility = Visibility.Visible;
            btnPost.Visibility= Visibility.Visible;
            btnClose.Visibility = Visibility.Visible;
            btnFinish.Visibility = Visibility.Hidden;
        }

        void selectFile(string filePath)
        {
            // GetExtension can return null, hence the fallback to "". Only the extension is
            // checked, not the content; anything else shows a warning and clears the selection.
            if (allowFileExt.Contains((Path.GetExtension(filePath) ?? "").ToUpper()))
            {
                fileName = filePath;
                txtFileName.Text = Path.GetFileName(fileName);
                FileInfo info = new FileInfo(fileName);
                // For example, 3,145,728 bytes / 1024 / 1024 = 3.00, shown as "3.00 MB".
                txtFileSize.Text = (info.Length / 1024.0 / 1024.0).ToString("f2") + " MB";
                this.stepBarTask.StepIndex = 1;
                ProcessValue(0);

                fileSelector.Visibility = Visibility.Hidden;
                fileSelected.Visibility = Visibility.Visible;
                pnlResult.Visibility = Visibility.Hidden;

                // Clearing the cache forces the next Post or Preview to extract this new file
                // instead of reusing the previous one.
                extractCacheFolder = "";
                zbjgData = null;
            }
            else
            {
                CustMessageBox.Warning("请选择终端生成的中标公告压缩文件（*.zip）", null);
                extractCacheFolder = "";
                zbjgData = null;

                this.fileName = "";
                txtFileName.Text = "";
                txtFileSize.Text = "";
                this.stepBarTask.StepIndex = 0;
            }
        }

        /// <summary>
        /// Sets the bar and label, pumps pending messages with DoEvents so the UI repaints while
        /// the click handler still runs on the UI thread, then pauses 200 ms, or 500 ms at 100.
        /// </summary>
        void ProcessValue(double value)
        {
            Dispatcher.CurrentDispatcher.Invoke(new Action(() =>
            {
                hcProgress.Value = value;
                hcProgressValue.Text = value.ToString() + " %";
            }), DispatcherPriority.Background);

            FileVerification.Common.EnvironmentTool.DoEvents();
            Thread.Sleep(value == 100 ? 500 : 200);
        }

        private void PostButton_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                CustMessageBox.Warning("请选择*.zip格式的中标公告文件。", null);
                return;
            }
            // The progress values are random within rising bands: Next's upper bound is exclusive,
            // so the ranges are 1–14, 16–29, 31–49, 51–74 and 76–89, ending at 100. The bar climbs
            // through one post; the 16–29 step is skipped when the data is already cached.
            ProcessValue(new Random(DateTime.Now.Millisecond).Next(1, 15));
            if (zbjgData == null)
            {
                // GetRandomFileName gives a name such as "k3x9ab2q.r4t"; with its extension
                // stripped, this yields a fresh folder under the temp path for each load.
                extractCacheFolder = Path.Combine(Path.GetTempPath(), Path.GetFileNameWithoutExtension(Path.GetRandomFileName()));
                try
                {
                    ZipHelper.UnZipFiles(fileName, extractCacheFolder, false, "");
                    // The package must contain ZBJG.json at its root; if it is missing or the zip
                    // cannot be read, an error is shown and the post stops.
                    zbjgData = JsonHelper.Deserialize<ZbjgggInfo>(File.ReadAllText(extractCacheFolder + "\\ZBJG.json"));
                }
                catch (Exception ex)
                {
                    CustMessageBox.Error("读取中标公告文件发生错误:" + ex.Message, null);
                    return;
                }
                ProcessValue(new Random(DateTime.Now.Millisecond).Next(16, 30));
            }
            // Returns the rendered image path, or "" when generation failed; GenerateExcel has
            // already shown its own error box in that case.
            var tableheaders = GenerateExcel();
            ProcessValue(new Random(DateTime.Now.Millisecond).Next(31, 50));

            if (string.IsNullOrEmpty(tableheaders))
            {
                // On failure the result panel shows the error text, and Post stays visible for a
                // retry that reuses the cached zbjgData.
                fileSelected.Visibility = Visibility.Hidden;
                fileSelector.Visibility = Visibility.Hidden;
                pnlResult.Visibility = Visibility.Visible;

                btnPost.Visibility = Visibility.Visible;
                btnClose.Visibility = Visibility.Visible;
                btnFinish.Visibility = Visibility.Hidden;

                txtError.Text = "推送终端发布的中标公告。";
                pnlError.Visibility = Visibility.Visible;
                pnlSucess.Visibility = Visibility.Hidden;

                return;
            }
           
            try
            {
                ProcessValue(new Random(DateTime.Now.Millisecond).Next(51, 75));
                // The image is posted only after the result data call returns true. If either call
                // returns false, the panels and buttons are left as they were.
                bool post = TorreTecManager.PostZbtzsResultData(zbjgData, Common.Env.UserId);
                if (post)
                {
                    ProcessValue(new Random(DateTime.Now.Millisecond).Next(76, 90));
                    bool fileOk = TorreTecManager.PostZbtzsFile(zbjgData, tableheaders, Env.UserId);
                    if (fileOk)
                    {
                        // 保存到基本信息
                        BaseInfoCheck.SaveTorreTec(JsonHelper.Serialize(new
                        {
                            ProjectName = zbjgData.Xmmc,
                            ProjectCode = zbjgData.Bjbh + zbjgData.Bdh,
                            PostDate = DateTime.Now.ToString("yyyy-MM-dd"),
                            Operator = "投标人"
                        }), false);

                        ProcessValue(100);

                        fileSelected.Visibility = Visibility.Hidden;
                        fileSelector.Visibility = Visibility.Hidden;
                        pnlResult.Visibility = Visibility.Visible;

                        // After success only Finish remains, and the file-selection step is marked
                        // finished.
                        btnPost.Visibility = Visibility.Hidden;
                        btnClose.Visibility = Visibility.Hidden;
                        btnFinish.Visibility = Visibility.Visible;

                        pnlError.Visibility = Visibility.Hidden;
                        pnlSucess.Visibility = Visibility.Visible;
                        this.stepYczbFileSelect.IsFinish = true;
                    }
                }

            }
            catch (Exception ex)
            {
                // Any exception from the posts or the save lands here, and its message is shown
                // with Post still available for a retry.
                fileSelected.Visibility = Visibility.Hidden;
                fileSelector.Visibility = Visibility.Hidden;
                pnlResult.Visibility = Visibility.Visible;

                btnPost.Visibility = Visibility.Visible;
                btnClose.Visibility = Visibility.Visible;
                btnFinish.Visibility = Visibility.Hidden;

                txtError.Text = "发生错误。" + ex.Message;
                pnlError.Visibility = Visibility.Visible;
                pnlSucess.Visibility = Visibility.Hidden;
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {

        }

        private void BtnDeleteFile_Click(object sender, RoutedEventArgs e)
        {
            // Clears the selection but keeps zbjgData; since Post and Preview require a file name,
            // the cache is only reused after selectFile, which clears it.
            fileSelected.Visibility = Visibility.Hidden;
            fileName = "";
            txtFileName.Text = "";
            txtFileSize.Text = "";
            this.stepBarTask.StepIndex = 0;
            fileSelector.Visibility = Visibility.Visible;
            btnPost.Visibility = Visibility.Visible;
            btnClose.Visibility = Visibility.Visible;
            btnFinish.Visibility = Visibility.Hidden;
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Window_Drop(object sender, DragEventArgs e)
        {
            // Takes only the first dropped item and sends it through the same extension check as
            // the dialog.
            var fileNames = e.Data.GetData(DataFormats.FileDrop) as Array;
            string filePath = fileNames.GetValue(0).ToString();
            if (!string.IsNullOrEmpty(filePath))
            {
                selectFile(filePath);
            }
        }

        private void Window_DragOver(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                // Link is allowed only when files are dragged; None refuses every other drop.
                e.Effects = DragDropEffects.Link;
            }
            else
            {
                e.Effects = DragDropEffects.None;
            }
        }

        /// <summary>
        /// Loads the package the same way as Post, but without progress updates, then opens a modal
        /// detail view over the extracted folder and the parsed data.
        /// </summary>
        private void BtnPreviewResult_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                CustMessageBox.Warning("请选择*.zip格式的中标公告文件。", null);
                return;
            }
            if (zbjgData == null)
            {
                extractCacheFolder = Path.Combine(Path.GetTempPath(), Path.GetFileNameWithoutExtension(Path.GetRandomFileName()));
                try
                {
                    ZipHelper.UnZipFiles(fileName, extractCacheFolder, false, "");
                    zbjgData = JsonHelper.Deserialize<ZbjgggInfo>(File.ReadAllText(extractCacheFolder + "\\ZBJG.json"));
                }
                catch (Exception ex)
                {
                    CustMessageBox.Error("读取中标公告文件发生错误:" + ex.Message, null);
                    return;
                }
            }
            ZbjgggDetailView view = new ZbjgggDetailView();
            view.Init(extractCacheFolder, zbjgData);
            view.ShowDialog();
        }

        /// <summary>
        /// Needs zbjgData and extractCacheFolder to be set, which PostButton_Click ensures before
        /// calling. The returned PNG path is passed on as the file argument of the file post.
        /// </summary>
        public string GenerateExcel()
        {
            Dictionary<string, string> dicInfo = zbjgData.ToDic();
            string tableHeaderString = null;
            try
            {
                string ExcelFilePrefix = "中标数据";
                string guid = Guid.NewGuid().ToString();
                // A new GUID subfolder per call keeps retried posts from writing over earlier
                // output.
                string tmpBaseDir = extractCacheFolder + @"\" + guid;
                string _ExcelFilePath = tmpBaseDir + @"\" + ExcelFilePrefix + ".xlsx";
                string _ExcelTojpgFilePath = tmpBaseDir + @"\" + ExcelFilePrefix + ".png";

                if (!System.IO.Directory.Exists(tmpBaseDir))
                    System.IO.Directory.CreateDirectory(tmpBaseDir);

                // On failure the out value carries the text shown in the error box.
                if (Business.DataManager.FileManager.GenBidNoticeExcel(dicInfo, _ExcelFilePath, out tableHeaderString))
                {
                    // file generated 中标数据.xlsx
                    PdfHelper.ExcelToPdf(_ExcelFilePath, _ExcelTojpgFilePath, true);
                    // Stamps the generation date as yyyy-MM-dd on the cached data, so each retry
                    // updates it before posting.
                    zbjgData.ZbjgScSj = DateTime.Now.ToString("yyyy-MM-dd");
                    return _ExcelTojpgFilePath;
                }
                else
                {
                    CustMessageBox.Error("生成Excel发生错误\r\n" + tableHeaderString, null);
                    return "";
                }
            }
            catch (Exception ex)
            {
                CustMessageBox.Error("生成Excel发生错误:" + ex.Message, null);
                return "";
            }
        }
    }
    
}
