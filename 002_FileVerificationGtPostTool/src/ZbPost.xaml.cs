/*
 * Runs a WPF window that takes one bid file, chosen by dialog, by WPF drag-drop or through an
 * elevated drop hook, and submits it to remote services. SelectedFile checks the extension, stores
 * the path in _filePath and shows one of two step bars, picked by whether the name ends in
 * .gxtbiao. btnPost_Click sends .gxtzb files to ProcessZbPost, which opens the project, renders it
 * to PDF and posts it through TorreTecManager. It sends every other file to ProcessSzbPost, which
 * unzips the archive, reads its .szbinfo XML, fetches package JSON from GtPostApi and posts it to
 * the PostBidding endpoint. Both paths report progress through SetCicle and end by switching the
 * result panel and buttons.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Xml.Linq;
using System.Xml.XPath;
using Caliburn.Micro;
using FileVerification.Business.DataManager;
using FileVerification.Business.TorreTec;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.EnvironmentUtil.BaseEnv;
using FileVerification.GtPostTool.Common;
using FileVerification.GtPostTool.UserControl;
using FileVerification.Model;
using FileVerification.WPF.ViewModel.Buss;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;
using FileVerification.WPFBase;
using FileVerification.WPFBase.Core;
using FileVerification.WPFBase.UserControls;
using FileVerification.WPFBase.Word;
using Zenrefen.BaseInfoCheck;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TXTextControl;
using Application = System.Windows.Application;
using Binding = System.Windows.Data.Binding;
using FlowDirection = System.Windows.FlowDirection;
using MessageBox = System.Windows.MessageBox;
using TextAlignment = System.Windows.TextAlignment;
using UserControl = System.Windows.Controls.UserControl;
using Window = System.Windows.Window;

namespace FileVerification.GtPostTool
{
    public partial class ZbPost
    {
        #region --------------- 变量 ---------------

        /// <summary>
        /// Set in the constructor from the ServiceUrl setting. ProcessSzbPost uses it for its
        /// single "i=getdata" request, which fetches the package JSON for the selected archive.
        /// </summary>
        private string GtPostApi;
        /// <summary>
        /// Base address taken from the GzptServerUrl setting. "/ExternalTableInfo/PostBidding" is
        /// appended to it for both POSTs in ProcessSzbPost, so the setting should not end with a
        /// slash.
        /// </summary>
        private string SzbGzptName;
        /// <summary>
        /// Base address from the VerifyApi setting. btnSign_Click adds "?msgPath=" and the encoded
        /// file path, and passes the result as the command-line argument of FileVerification.exe.
        /// </summary>
        private string VerifyApi;
        /// <summary>
        /// Path of the selected file. An empty string means nothing is selected, and btnPost_Click
        /// stops on it. SelectedFile sets it; a cancelled dialog, a rejected extension or
        /// btnReSelect_Click1 clears it. Its extension decides the submit path and, through IsYczb,
        /// which step bar is shown.
        /// </summary>
        private string _filePath = "";
        /// <summary>
        /// Set to true only when ProcessSzbPost or ProcessZbPost reaches its end without returning
        /// early on an error.
        /// </summary>
        private bool _isSuccess = false;
        /// <summary>
        /// Filter pairs in "label|pattern" form for the open dialog. The last pair lets any file
        /// through the dialog, so SelectedFile's extension check is what actually accepts or
        /// rejects a file.
        /// </summary>
        private string _fileFilter = "投标文件 (*.gxtzb)|*.gxtzb|投标文件 (*.gxtbiao)|*.gxtbiao|All Files (*.*)|*.*";
        /// <summary>
        /// Entries are upper-case with a leading dot, matching how SelectedFile upper-cases
        /// Path.GetExtension. For example, "bid.GxtZb" gives ".GXTZB" and is accepted. Every
        /// accepted extension except .GXTZB is sent to ProcessSzbPost, which treats the file as a
        /// zip archive.
        /// </summary>
        private string[] _allowedExts = {".PDF", ".TXT", ".DOC", ".DOCX", ".RTF", ".PNG", ".JPG", ".JPEG", ".GXTZB", ".GXTBIAO"};

        #endregion

        #region --------------- 构造函数 ---------------

        /// <summary>
        /// Reads the endpoint settings, then wires an ElevatedFileDroper so files can be dropped
        /// even when normal WPF drag-drop does not reach the window.
        /// </summary>
        public ZbPost()
        {
            InitializeComponent();
            this.txtTip.Text = "点击按钮选择文件，或将文件拖动到指定区域";
            // The setting is concatenated as it is, so it must already end with "/" for the result
            // to be a valid path to JsonHelper.ashx.
            GtPostApi = ConfigurationManager.AppSettings["ServiceUrl"] + "API/Common/JsonHelper.ashx";
            SzbGzptName = ConfigurationManager.AppSettings["GzptServerUrl"];
            VerifyApi = ConfigurationManager.AppSettings["VerifyApi"];
            // This droper is kept alive only by the three lambdas below. It must be hooked after
            // the window handle exists and unhooked when the window closes.
            ElevatedFileDroper droper = new ElevatedFileDroper();
            SourceInitialized += (sender, e) =>
            {
                // A window's HwndSource exists only once SourceInitialized has fired, so the hook
                // cannot be attached earlier in the constructor. fileSelector is used only to find
                // the window's source.
                droper.HwndSource =
                    (HwndSource) PresentationSource.FromVisual(fileSelector);
                // After AddHook, dropped files arrive through droper.DragDrop below, not through
                // the WPF Drop event.
                droper.AddHook();
            };

            // Removes the message hook while the window closes, so that it does not outlive the
            // HwndSource it was attached to.
            this.Closing += (sender, e) => droper.RemoveHook();
            droper.DragDrop += (sender, e) =>
            {
                // Only the first dropped path is used. An empty DropFilePaths array gives "", and
                // the drop is then ignored instead of reaching SelectedFile.
                var path = droper.DropFilePaths.Length != 0 ? droper.DropFilePaths[0] : "";
                if (!string.IsNullOrEmpty(path))
                {
                    this.SelectedFile(path);
                }
            };
        }

        #endregion

        #region --------------- 窗体加载 ---------------

        /// <summary>
        /// Runs once when the window is first laid out.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Turning Topmost on and straight off brings the window in front of others once,
            // without keeping it pinned above them.
            this.Topmost = true;
            Topmost = false;
        }

        #endregion

        #region --------------- 绑定 ---------------

        /// <summary>
        /// 绑定图片
        /// </summary>
        private void BindImage()
        {
            // Builds the icon resource name from the lower-cased extension without its dot. For
            // example, "Bid.PDF" gives "pdf", and the image loaded is
            // "/Resources/Imgs/changetobase64/pdf.jpg". An image must exist for each extension in
            // _allowedExts.
            string extName = Path.GetExtension(_filePath).ToLower().TrimStart('.');
            imgFileIco.Source = new BitmapImage(new Uri("/Resources/Imgs/changetobase64/" + extName + ".jpg", UriKind.RelativeOrAbsolute));
        }

        #endregion

        #region --------------- 事件 ---------------

        /// <summary>
        /// 打开选择文件对话框
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void fileSelector_Click(object sender, RoutedEventArgs e)
        {
            // A WinForms dialog, so its result is compared with System.Windows.Forms.DialogResult
            // and not with a bool.
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = this._fileFilter;
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // Uses the same path as a drop, so the extension check and the UI updates are
                // identical however the file arrives.
                this.SelectedFile(dialog.FileName);
            }
            else
            {
                // On cancel, the selection and both step bars go back to step 0. txtFileSize and
                // the panel visibility are left as they were.
                this._filePath = "";
                this.txtFileName.Text = "";
                this.stepBarTaskCZB.StepIndex = 0;
                this.stepBarTaskYCZB.StepIndex = 0;
            }
        }

        /// <summary>
        /// 选择文件
        /// </summary>
        /// <param name="fileName"></param>
        private void SelectedFile(string fileName)
        {
            // Path.GetExtension can return null, and the "?? """ turns that into an empty string.
            // A name with no extension gives "", which is not in the list, so the file is rejected
            // with the warning below.
            if ((this._allowedExts).Contains((Path.GetExtension(fileName) ?? "").ToUpper()))
            {
                this._filePath = fileName;
                this.txtFileName.Text = Path.GetFileName(this._filePath);
                // Shows the size in megabytes with two decimals. For example, 1,572,864 bytes /
                // 1024 / 1024 = 1.5, shown as "1.50 MB". FileInfo.Length throws if the file has
                // gone away since it was chosen.
                this.txtFileSize.Text = (new FileInfo(this._filePath).Length / 1024.0 / 1024.0).ToString("0.00") + " MB";
                // IsYczb reads _filePath, so this check must come after the assignment above. A
                // .gxtbiao file shows the YCZB step bar; every other accepted file shows the CZB
                // bar, each at step 1.
                if (IsYczb())
                {
                    stepBarTaskCZB.Visibility = System.Windows.Visibility.Collapsed;
                    stepBarTaskYCZB.Visibility = System.Windows.Visibility.Visible;
                    stepBarTaskYCZB.StepIndex = 1;
                }
                else
                {
                    stepBarTaskCZB.Visibility = System.Windows.Visibility.Visible;
                    stepBarTaskYCZB.Visibility = System.Windows.Visibility.Collapsed;
                    stepBarTaskCZB.StepIndex = 1;
                }


                this.BindImage();
                // Resets the progress ring to 0% before any submission. Like every SetCicle call,
                // this also pauses the UI thread for 200 ms.
                this.SetCicle(0);
                // Swaps the drop area for the selected-file panel and hides any result left from
                // an earlier submission.
                this.fileSelected.Visibility = System.Windows.Visibility.Visible;
                fileSelector.Visibility = System.Windows.Visibility.Collapsed;
                pnlResult.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                // On a rejected extension, the selection, the size text and both step bars are
                // cleared, and both file-selection steps are marked unfinished.
                CustMessageBox.Warning("不支持此文件类型，请确认文件格式是否有效！");
                this._filePath = "";
                this.txtFileName.Text = "";
                this.txtFileSize.Text = "";
                this.stepBarTaskCZB.StepIndex = 0;
                this.stepBarTaskYCZB.StepIndex = 0;
                this.stepFileSelect.IsFinish = false;
                this.stepYczbFileSelect.IsFinish = false;
            }
        }

        /// <summary>
        /// 进度条控制
        /// </summary>
        /// <param name="value"></param>
        private void SetCicle(double value)
        {
            // Dispatcher.CurrentDispatcher belongs to the calling thread, which is the UI thread
            // for every caller here. The ring and its "n%" label are updated synchronously at
            // Background priority, and then EnvironmentTool.DoEvents runs before the pause.
            Dispatcher.CurrentDispatcher.Invoke(() =>
            {
                this.hcProgress.Value = value;
                this.hcProgressValue.Text = value.ToString() + "%";
            }, DispatcherPriority.Background);
            EnvironmentTool.DoEvents();

            // Pauses 500 ms at 100% so the final value stays visible, and 200 ms otherwise. Each
            // submit path calls SetCicle about ten times, so these pauses add up to roughly two
            // seconds of blocked UI.
            Thread.Sleep(value == 100 ? 500 : 200);
        }

        /// <summary>
        /// 提交政府采购平台
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPost_Click(object sender, RoutedEventArgs e)
        {
            // Nothing is submitted until SelectedFile has stored a path.
            if (String.IsNullOrEmpty(this._filePath))
            {
                CustMessageBox.Warning("请先选择文件！");
                return;
            }

            // Only a name ending in ".gxtzb", in any case, goes to ProcessZbPost. .gxtbiao files
            // and every other accepted extension go to ProcessSzbPost.
            if (_filePath.ToLower().EndsWith(".gxtzb"))
            {
                ProcessZbPost();
            }
            else
            {
                ProcessSzbPost();
            }
        }

        /// <summary>
        /// 生成电子投标保证金回执
        /// </summary>
        private void ProcessSzbPost()
        {
            // Stays true on every early-return path. It is updated from the package's classifyFlag
            // and read only by the success UI at the end, where it picks between the CZB and YCZB
            // layouts.
            bool isNotSzb = true;
            // Progress values are random within a band for each stage. Random.Next's upper bound
            // is exclusive, so Next(1, 10) gives 1 to 9. A new Random is seeded from the current
            // millisecond on each call.
            this.SetCicle(new Random(DateTime.Now.Millisecond).Next(1, 10));
            // A fresh temp folder named after a random file name without its extension, so each
            // run unpacks into its own directory.
            var zipTempSzbDir = Path.Combine(Path.GetTempPath(), Path.GetFileNameWithoutExtension(Path.GetRandomFileName()));
            // Treats the selected file as a zip archive. A non-zip file fails here, before any try
            // block in this method.
            ZipHelper.UnZipFiles(_filePath, zipTempSzbDir);

            // Looks for the first .szbinfo file, in any subfolder, whose parent folder name ends
            // with "模板文件". That folder also supplies the seal image later, at packageDir.
            var szbInfoFile = Directory.EnumerateFiles(zipTempSzbDir, "*.szbinfo", SearchOption.AllDirectories).Where(x => Path.GetDirectoryName(x).EndsWith("模板文件")).FirstOrDefault();
            if (string.IsNullOrEmpty(szbInfoFile))
            {
                // Every failure branch in this method follows the same pattern: a message box,
                // then a queued UI switch to the error panel that keeps btnPost visible for a
                // retry, then return. Nothing after the failure point runs.
                CustMessageBox.Error("标书中不包含保证金（单位标识✓）信息！");
                Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                {
                    this.txtError.Text = "标书中不包含保证金信息！";
                    pnlError.Visibility = System.Windows.Visibility.Visible;
                    pnlSucess.Visibility = System.Windows.Visibility.Collapsed;

                    this.fileSelected.Visibility = System.Windows.Visibility.Collapsed;
                    this.fileSelector.Visibility = System.Windows.Visibility.Collapsed;
                    pnlResult.Visibility = System.Windows.Visibility.Visible;
                    this.btnClose.Visibility = System.Windows.Visibility.Visible;
                    this.btnSign.Visibility = System.Windows.Visibility.Collapsed;
                    this.btnPost.Visibility = System.Windows.Visibility.Visible;
                    this.btnFinish.Visibility = System.Windows.Visibility.Collapsed;
                }));

                return;
            }

            // The root element of the .szbinfo XML. Its child config_info and its code and id
            // attributes supply the request fields below.
            var szbInfo = XElement.Load(szbInfoFile);

            // The Token sent to GtPostApi is project_name followed by item_id, passed through
            // ToValidFileName. A missing element adds "". For example, project "P" with item "7"
            // gives "P7".
            var bidderName = FileHelper.ToValidFileName((szbInfo.XPathSelectElement("config_info/project_name")?.Value ?? "") +
                              (szbInfo.XPathSelectElement("config_info/item_id")?.Value ??
                               ""));

            var projectCode = XmlHelper.GetXmlAttributeValue(szbInfo, "code");
            var packageId = XmlHelper.GetXmlAttributeValue(szbInfo, "id");

            this.SetCicle(new Random(DateTime.Now.Millisecond).Next(11, 20));
            // A form-style body with i=getdata. A null result means the call itself failed; a
            // non-null result with Success false carries the server's reason in Msg.
            var result = HttpHelper.GetJsonWithPostData(GtPostApi,
                "Token=" + bidderName + "&projectCode=" + projectCode + "&id=" + packageId + "&i=getdata");
            if (result == null)
            {
                CustMessageBox.Error("获取接口数据异常！");
                Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                {
                    this.txtError.Text = "获取接口数据失败！";
                    pnlError.Visibility = System.Windows.Visibility.Visible;
                    pnlSucess.Visibility = System.Windows.Visibility.Collapsed;

                    this.fileSelected.Visibility = System.Windows.Visibility.Collapsed;
                    this.fileSelector.Visibility = System.Windows.Visibility.Collapsed;
                    pnlResult.Visibility = System.Windows.Visibility.Visible;
                    this.btnClose.Visibility = System.Windows.Visibility.Visible;
                    this.btnSign.Visibility = System.Windows.Visibility.Collapsed;
                    this.btnPost.Visibility = System.Windows.Visibility.Visible;
                    this.btnFinish.Visibility = System.Windows.Visibility.Collapsed;
                }));

                return;
            }

            if (!result.Success)
            {
                CustMessageBox.Error("投标确认失败，错误原因：" + result.Msg);
                Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                {
                    this.txtError.Text = "投标确认失败：" + result.Msg;
                    pnlError.Visibility = System.Windows.Visibility.Visible;
                    pnlSucess.Visibility = System.Windows.Visibility.Collapsed;

                    this.fileSelected.Visibility = System.Windows.Visibility.Collapsed;
                    this.fileSelector.Visibility = System.Windows.Visibility.Collapsed;
                    pnlResult.Visibility = System.Windows.Visibility.Visible;
                    this.btnClose.Visibility = System.Windows.Visibility.Visible;
                    this.btnSign.Visibility = System.Windows.Visibility.Collapsed;
                    this.btnPost.Visibility = System.Windows.Visibility.Visible;
                    this.btnFinish.Visibility = System.Windows.Visibility.Collapsed;
                }));

                return;
            }

            // Parsed before the try block below, so an exception from this parse is not handled by
            // the "数据处理失败" branch.
            JObject data = JObject.Parse(result.Data.ToString());
            try
            {
                this.SetCicle(new Random(DateTime.Now.Millisecond).Next(21, 40));
                // packageJson and the packageInfo inside it are JSON strings nested in JSON, so
                // each level is parsed again from its string form.
                JObject packageObj = JObject.Parse(data["packageJson"].ToString());
                JObject packageInfo = JObject.Parse(packageObj["packageInfo"].ToString());

                // The check runs only when Env.CurrentPackageId is set and the server sent a
                // packageId. Only the local id is lower-cased, so local "ABC" matches server
                // "abc", but local "abc" does not match server "ABC".
                if (!string.IsNullOrEmpty(Env.CurrentPackageId)
                    && packageInfo["packageId"] != null)
                {
                    var packageId2 = packageInfo["packageId"].ToSafeString();

                    if (Env.CurrentPackageId.ToLower() != packageId2)
                    {
                        MessageBoxX.Error("标段信息不一致，请确认使用的标书是此采购项目的文件！", null);
                        Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                        {
                            this.txtError.Text = "标段信息不一致，请确认使用的标书是此采购项目的文件！";
                            pnlError.Visibility = System.Windows.Visibility.Visible;
                            pnlSucess.Visibility = System.Windows.Visibility.Collapsed;

                            this.fileSelected.Visibility = System.Windows.Visibility.Collapsed;
                            this.fileSelector.Visibility = System.Windows.Visibility.Collapsed;
                            pnlResult.Visibility = System.Windows.Visibility.Visible;
                            this.btnClose.Visibility = System.Windows.Visibility.Visible;
                            this.btnSign.Visibility = System.Windows.Visibility.Collapsed;
                            this.btnPost.Visibility = System.Windows.Visibility.Visible;
                            this.btnFinish.Visibility = System.Windows.Visibility.Collapsed;
                        }));

                        return;
                    }
                }

                // Reads classifyFlag from a packageInfo object nested inside packageInfo. The
                // value is true only when the flag exists and is not "szb", so a missing flag
                // keeps the CZB layout. If the nested object is absent, the indexer throws and the
                // outer catch handles it.
                isNotSzb = packageInfo["packageInfo"]["classifyFlag"] != null
                           && packageInfo["packageInfo"]["classifyFlag"].ToSafeString() != "szb";
                if (isNotSzb)
                {
                    // Queued to the dispatcher so that the step bar switch happens between the
                    // blocking stages.
                    Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                    {
                        stepBarTaskCZB.Visibility = System.Windows.Visibility.Collapsed;
                        stepBarTaskYCZB.Visibility = System.Windows.Visibility.Visible;
                        stepBarTaskYCZB.StepIndex = 1;
                    }));
                }

                // 下载投标函
                this.SetCicle(new Random(DateTime.Now.Millisecond).Next(41, 50));
                // The letter payload comes from a separate field, packageToJson. If it is empty,
                // the whole letter upload is skipped and only the main package is posted. If the
                // key is missing, ToString throws into the outer catch.
                var packageHt = data["packageToJson"].ToString();
                if (!string.IsNullOrEmpty(packageHt))
                {
                    try
                    {
                        // Errors in this block land in the inner catch below, which reports them
                        // and returns before the main package is posted.
                        JObject packageObjHt = JObject.Parse(packageHt);
                        JToken packageInfoHt = JToken.Parse(packageObjHt["packageInfo"].ToString());
                        // Both productFlag and baseType are overwritten when present, or inserted
                        // otherwise. Insertion uses AddBeforeSelf on the first property, which
                        // throws if packageInfo has no properties at all.
                        if (packageInfoHt["productFlag"] != null)
                        {
                            packageInfoHt["productFlag"] = Env.UserId;
                        }
                        else
                        {
                            packageInfoHt.First.AddBeforeSelf(new JProperty("productFlag", Env.UserId));
                        }

                        if (packageInfoHt["baseType"] != null)
                        {
                            packageInfoHt["baseType"] = "template";
                        }
                        else
                        {
                            packageInfoHt.First.AddBeforeSelf(new JProperty("baseType", "template"));
                        }

                        // docxContent holds a base64 Word document. When it is present, it is
                        // cleaned with ServerTextControl and replaced, and htmlContent is added.
                        // Without it, only the two flags above change.
                        var htFile = packageInfoHt["docxContent"]?.ToString();
                        if (!string.IsNullOrEmpty(htFile))
                        {
                            var data0 = Convert.FromBase64String(htFile);
                            // Both temporary outputs are written inside the unzip folder with GUID
                            // names. The ".html" file is the one saved as Adobe PDF below and sent
                            // as htmlContent.
                            var tmpFile = Path.Combine(zipTempSzbDir, Guid.NewGuid().ToString() + ".tx");
                            var tmpHtmlFile = Path.Combine(zipTempSzbDir, Guid.NewGuid().ToString() + ".html");

                            this.SetCicle(new Random(DateTime.Now.Millisecond).Next(51, 60));
                            using (var db = new TXTextControl.ServerTextControl())
                            {
                                // Create must come before Load on a ServerTextControl. The bytes
                                // are read as MS Word binary content.
                                db.Create();
                                db.Load(data0, TXTextControl.BinaryStreamType.MSWord);

                                this.SetCicle(new Random(DateTime.Now.Millisecond).Next(61, 70));
                                db.SelectAll();
                                // Every character gets a transparent highlight and black text
                                // colour before the links are processed.
                                db.Selection.TextBackColor = System.Drawing.Color.Transparent;
                                db.Selection.ForeColor = System.Drawing.Color.Black;
                                // ToArray takes a snapshot because links are removed inside the
                                // loop. For each document link, the text and the font of its first
                                // character are saved, the link is removed, and the text is
                                // written back at the input position one before the link's Start
                                // with the saved font, size and bold.
                                foreach (TXTextControl.DocumentLink docLink in db.DocumentLinks.Cast<TXTextControl.DocumentLink>().ToArray())
                                {
                                    var st = docLink.Start;
                                    var ot = docLink.Text;
                                    db.Select(docLink.Start, 1);
                                    var fontName = db.Selection.FontName;
                                    var fontSize = db.Selection.FontSize;
                                    var bold = db.Selection.Bold;

                                    db.DocumentLinks.Remove(docLink);
                                    // The position and text come from st and ot, which were
                                    // captured before Remove, because docLink is no longer part of
                                    // the document after that.
                                    db.InputPosition = new TXTextControl.InputPosition(st - 1);
                                    db.Selection.Text = ot;
                                    db.Selection.FontName = fontName;
                                    db.Selection.FontSize = fontSize;
                                    db.Selection.Bold = bold;
                                    db.Selection.Length = 0;
                                }

                                // Removes all headers and footers, and then all hypertext links,
                                // again from a snapshot array so that the collection can change
                                // during the loop.
                                db.HeadersAndFooters.Remove(TXTextControl.HeaderFooterType.All);
                                foreach (HypertextLink hypertextLink in db.HypertextLinks.Cast<TXTextControl.HypertextLink>().ToArray())
                                {
                                    db.HypertextLinks.Remove(hypertextLink,
                                        true);
                                }

                                this.SetCicle(new Random(DateTime.Now.Millisecond).Next(71, 77));
                                // Save order matters only for progress reporting. Both files are
                                // read back after the using block disposes the control.
                                db.Save(tmpFile, StreamType.WordprocessingML);

                                this.SetCicle(new Random(DateTime.Now.Millisecond).Next(78, 80));
                                db.Save(tmpHtmlFile, TXTextControl.StreamType.AdobePDF);
                            }

                            // Replaces docxContent with the cleaned document and adds the rendered
                            // copy as htmlContent, both base64-encoded.
                            packageInfoHt["docxContent"] = Convert.ToBase64String(File.ReadAllBytes(tmpFile));
                            packageInfoHt["htmlContent"] = Convert.ToBase64String(File.ReadAllBytes(tmpHtmlFile));
                        }

                        // packageInfo is written back as a compact JSON string, matching the
                        // nested-string shape it was parsed from.
                        packageObjHt["packageInfo"] = packageInfoHt.ToString(Formatting.None);

                        this.SetCicle(new Random(DateTime.Now.Millisecond).Next(81, 90));
                        // The first PostBidding call, carrying the bid letter package. A reply
                        // whose Code is anything other than "1" is treated as a failure, and its
                        // Msg text is shown.
                        String strPost1 = HttpHelper.PostData(SzbGzptName + "/ExternalTableInfo/PostBidding",
                            packageObjHt.ToString(Formatting.None));
                        var returnObjHt = JObject.Parse(strPost1);
                        if (returnObjHt["Code"].ToSafeString() != "1")
                        {
                            MessageBoxX.Error("接口传输投标函数据异常,错误原因：" + returnObjHt["Msg"].ToString(), null);
                            Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                            {
                                this.txtError.Text = "接口传输投标函数据异常,错误原因：" + returnObjHt["Msg"].ToString();
                                pnlError.Visibility = System.Windows.Visibility.Visible;
                                pnlSucess.Visibility = System.Windows.Visibility.Collapsed;

                                this.fileSelected.Visibility = System.Windows.Visibility.Collapsed;
                                this.fileSelector.Visibility = System.Windows.Visibility.Collapsed;
                                pnlResult.Visibility = System.Windows.Visibility.Visible;
                                this.btnClose.Visibility = System.Windows.Visibility.Visible;
                                this.btnSign.Visibility = System.Windows.Visibility.Collapsed;
                                this.btnPost.Visibility = System.Windows.Visibility.Visible;
                                this.btnFinish.Visibility = System.Windows.Visibility.Collapsed;
                            }));

                            return;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Reached for any exception in the letter stage: JSON shape, base64
                        // decoding, TX Text Control or the HTTP post.
                        CustMessageBox.Error("数据处理失败，错误原因：" + ex.Message);
                        Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                        {
                            this.txtError.Text = "数据处理失败，错误原因：" + ex.Message;
                            pnlError.Visibility = System.Windows.Visibility.Visible;
                            pnlSucess.Visibility = System.Windows.Visibility.Collapsed;

                            this.fileSelected.Visibility = System.Windows.Visibility.Collapsed;
                            this.fileSelector.Visibility = System.Windows.Visibility.Collapsed;
                            pnlResult.Visibility = System.Windows.Visibility.Visible;
                            this.btnClose.Visibility = System.Windows.Visibility.Visible;
                            this.btnSign.Visibility = System.Windows.Visibility.Collapsed;
                            this.btnPost.Visibility = System.Windows.Visibility.Visible;
                            this.btnFinish.Visibility = System.Windows.Visibility.Collapsed;
                        }));

                        return;
                    }
                }

                // 打包单位标识提交
                if (packageInfo["productFlag"] == null)
                {
                    // productFlag on the main package is set to the current user, inserted before
                    // the first property when missing, as was done for the letter.
                    packageInfo.First.AddBeforeSelf(new JProperty("productFlag", Env.UserId));
                }
                else
                {
                    packageInfo["productFlag"] = Env.UserId;
                }

                // The seal image is the first PDF under the .szbinfo folder, or the first JPG if
                // there is no PDF. If neither exists, packageSzbFile stays null and ReadAllBytes
                // below throws into the outer catch.
                var packageDir = Path.GetDirectoryName(szbInfoFile);
                var packageSzbFile = Directory.EnumerateFiles(packageDir, "*.pdf", SearchOption.AllDirectories).FirstOrDefault();
                if (string.IsNullOrEmpty(packageSzbFile))
                {
                    packageSzbFile = Directory.EnumerateFiles(packageDir, "*.jpg", SearchOption.AllDirectories).FirstOrDefault();
                }
                // Every PDF under the "投标单位" folder at the unzip root is base64-encoded into
                // confirmFile. If the folder is missing, an empty array is sent.
                var szbDir = Path.Combine(zipTempSzbDir, "投标单位");
                List<string> uploadFiles = new List<string>();
                if (Directory.Exists(szbDir))
                {
                    foreach (var file in Directory.EnumerateFiles(szbDir, "*.pdf",
                        SearchOption.AllDirectories))
                    {
                        uploadFiles.Add(Convert.ToBase64String(File.ReadAllBytes(file)));
                    }
                }


                // Each AddAfterSelf on First puts the new property directly after the first one.
                // Adding sealJson, then sealThumb, then confirmFile therefore leaves the order
                // first, confirmFile, sealThumb, sealJson.
                if (packageInfo["sealJson"] == null)
                {
                    packageInfo.First.AddAfterSelf(new JProperty("sealJson", "[]"));
                    packageInfo.First.AddAfterSelf(new JProperty("sealThumb",
                    Convert.ToBase64String(File.ReadAllBytes(packageSzbFile))));
                    packageInfo.First.AddAfterSelf(new JProperty("confirmFile",
                        new JArray(uploadFiles)));
                }
                else
                {
                    packageInfo["sealJson"] = "[]";
                    packageInfo["sealThumb"] = Convert.ToBase64String(File.ReadAllBytes(packageSzbFile));
                    packageInfo["confirmFile"] = new JArray(uploadFiles);
                }

                // The second PostBidding call sends the main package, with packageInfo again
                // stored as a compact JSON string.
                packageObj["packageInfo"] = packageInfo.ToString(Formatting.None);
                this.SetCicle(new Random(DateTime.Now.Millisecond).Next(91, 98));
                string strPost = HttpHelper.PostData(SzbGzptName + "/ExternalTableInfo/PostBidding",
                    packageObj.ToString(Formatting.None));
                // Code "1" means success. Only then does the method write the local record, using
                // the XML root name as packageId, the server packageId as projectCode and today's
                // date in yyyy-MM-dd form.
                var returnObj = JObject.Parse(strPost);
                if (returnObj["Code"].ToSafeString() != "1")
                {
                    MessageBoxX.Error("接口传输异常,错误原因：" + returnObj["Msg"].ToString(), null);
                    Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                    {
                        this.txtError.Text = "接口传输异常,错误原因：" + returnObj["Msg"].ToString();
                        pnlError.Visibility = System.Windows.Visibility.Visible;
                        pnlSucess.Visibility = System.Windows.Visibility.Collapsed;

                        this.fileSelected.Visibility = System.Windows.Visibility.Collapsed;
                        this.fileSelector.Visibility = System.Windows.Visibility.Collapsed;
                        pnlResult.Visibility = System.Windows.Visibility.Visible;
                        this.btnClose.Visibility = System.Windows.Visibility.Visible;
                        this.btnSign.Visibility = System.Windows.Visibility.Collapsed;
                        this.btnPost.Visibility = System.Windows.Visibility.Visible;
                        this.btnFinish.Visibility = System.Windows.Visibility.Collapsed;
                    }));

                    return;
                }

                // 生成本地记录以便在客户端查看
                BaseInfoCheck.SaveTorreTec(JsonHelper.Serialize(new
                {
                    projectName = packageInfo["packageInfo"]["transbidder_name"]?.ToString(),
                    packageId = szbInfo.Name.LocalName,
                    projectCode = packageInfo["packageId"]?.ToString(),
                    Token = bidderName,
                    EffectiveTime = DateTime.Now.ToString("yyyy-MM-dd"),
                    DataType = "SzbResult"
                }), false);
            }
            catch (Exception ex)
            {
                // Catches anything from the package parsing onwards, including the seal file
                // lookup and the local record write.
                CustMessageBox.Error("数据处理失败，错误原因：" + ex.Message);
                Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                {
                    this.txtError.Text = "数据处理失败，错误原因：" + ex.Message;
                    pnlError.Visibility = System.Windows.Visibility.Visible;
                    pnlSucess.Visibility = System.Windows.Visibility.Collapsed;

                    this.fileSelected.Visibility = System.Windows.Visibility.Collapsed;
                    this.fileSelector.Visibility = System.Windows.Visibility.Collapsed;
                    pnlResult.Visibility = System.Windows.Visibility.Visible;
                    this.btnClose.Visibility = System.Windows.Visibility.Visible;
                    this.btnSign.Visibility = System.Windows.Visibility.Collapsed;
                    this.btnPost.Visibility = System.Windows.Visibility.Visible;
                    this.btnFinish.Visibility = System.Windows.Visibility.Collapsed;
                }));

                return;
            }

            // Reached only after both posts, or only the main post when packageToJson was empty,
            // have returned Code "1".
            this._isSuccess = true;
            if (this._isSuccess)
            {
                this.SetCicle(100);
                Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                {
                    fileSelected.Visibility = Visibility.Collapsed;
                    fileSelector.Visibility = Visibility.Collapsed;
                    pnlResult.Visibility = Visibility.Visible;
                    pnlError.Visibility = Visibility.Collapsed;
                    pnlSucess.Visibility = Visibility.Visible;
                    // .gxtzb files never reach this method, so the CZB layout applies to
                    // non-.gxtbiao archives whose classifyFlag was missing or "szb". It offers
                    // btnSign and moves to step 2. Every other case goes straight to the finished
                    // YCZB layout.
                    if (!this._filePath.ToUpper().EndsWith(".GXTBIAO") && !isNotSzb)
                    {
                        btnPost.Visibility = Visibility.Collapsed;
                        btnClose.Visibility = Visibility.Visible;
                        btnSign.Visibility = Visibility.Visible;
                        stepBarTaskCZB.StepIndex = 2;
                        this.stepFileSelect.IsFinish = true;
                        btnFinish.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        btnClose.Visibility = Visibility.Collapsed;
                        btnPost.Visibility = Visibility.Collapsed;
                        btnFinish.Visibility = Visibility.Visible;
                        btnSign.Visibility = Visibility.Collapsed;
                        this.stepBarTaskYCZB.StepIndex = 1;
                        this.stepYczbFileSelect.IsFinish = true;
                        this.stepYczbPost.IsFinish = true;
                    }
                }));
            }
        }

        /// <summary>
        /// 生成电子投标保证金回执
        /// </summary>
        private void ProcessZbPost()
        {
            // Loads the .gxtzb project, renders it to a new PDF, optionally exports and posts the
            // bid letter, then posts the PDF through PostZbResultData and stores a local record.
            // Exceptions raised before the try block, from opening the project to generating the
            // PDF, are not handled here.
            this.SetCicle(new Random(DateTime.Now.Millisecond).Next(1, 10));
            var document = ProjectFileManager.Instance.OpenTenderProject(this._filePath);
            // Called with the document's template type before the business objects for that type
            // are created.
            BaseEnv.GetEnv(document.TemplateFileType);
            var wm = new WindowManager();
            MessageBoxService ms = new MessageBoxService();
            var vmBuss =
                VmBussFactory.CreateTenderMainBuss(document.TemplateFileType, wm, ms);
            // The industry name is converted to an int and cast to IndustryEdition to choose the
            // unusual-business handler.
            var vmUnBuss = VmBussFactory.CreateUnusualBussBase((IndustryEdition) document.IndustryName.ToInt());
            this.SetCicle(new Random(DateTime.Now.Millisecond).Next(11, 20));

            bool filterSyncToPrerequisiteDoc = false;
            // Order matters: BeforeLoadData, then LoadData, then ReloadWordTemplateList. The
            // template list is then flattened for PDF generation.
            vmUnBuss.BeforeLoadData(document, false, out filterSyncToPrerequisiteDoc);
            vmBuss.LoadData(document, false);
            ProjectFileManager.Instance.ReloadWordTemplateList(document);
            PdfOperate pdfBuss = new PdfOperate();
            List<WordTemplateConfigInfo> data = new List<WordTemplateConfigInfo>();
            // Fills data from the template config tree, starting at level 0. The list passed by
            // ref is what GenerateProjectToPdf renders.
            ConfigInfoManager.GetWordTemplateTreeData(document.WordTemplateConfigList, 0, ref data);
            // The PDF is written to a new GUID file under the temp path and the same file is
            // passed to PostZbResultData.
            var zbPdf = Path.GetTempPath() + @"\" + Guid.NewGuid().ToString() + @".pdf";

            pdfBuss.GenerateProjectToPdf(document, data, zbPdf, false, false, false);

            try
            {
                WordOperate dun = new WordOperate();
                // && binds tighter than ||, so this is ZBItemized, or ShangWu with no validation
                // item marked IsHtField. ShangWu with such an item skips the export.
                if (document.TemplateFileType == TemplateFileType.ZBItemized
                    || document.TemplateFileType == TemplateFileType.ShangWu
                    && !document.ValidateList.Any(x => x.IsHtField))
                {
                    // Takes the first template's DocumentUrl under BaseDir and looks for the file
                    // of the same name with an "_old.docx" ending. Only when that file exists is
                    // it exported to the 模板文件 folder under the name "投标函".
                    var ht = document.BaseDir + document.WordTemplateConfigList.Select(x => x.DocumentUrl)
                        .FirstOrDefault();
                    var htFileName = ht.ChangeFileName(Path.GetFileNameWithoutExtension(ht) +
                                                       @"_old.docx");
                    if (File.Exists(htFileName))
                    {
                        var zbPdfDir = document.BaseDir + @"模板文件\";
                        dun.ExportDoc(htFileName, zbPdfDir, "投标函",
                            DocType.Word, true);
                    }
                }

                // This is broader than the check above: any chapter with IsHtChapter set also
                // qualifies. Even then, the letter is processed only when
                // TorreTecManager.HasImportHt returns true.
                if (document.TemplateFileType == TemplateFileType.ZBItemized
                    || document.TemplateFileType == TemplateFileType.ShangWu
                    || document.WordTemplateConfigList.Any(x => x.IsHtChapter == true))
                {
                    if (TorreTecManager.HasImportHt(document))
                    {
                        this.SetCicle(new Random(DateTime.Now.Millisecond).Next(41, 61));
                        var wordEditBuss = VmBussFactory.CreateWordEditBuss(document.TemplateFileType, wm, ms);
                        // PrepareWordFieldText runs first, and UpdateAllWord then writes the
                        // StaticObj caches into every Word file under the 模板文件 folder.
                        wordEditBuss.PrepareWordFieldText(document);
                        var zgDir = document.BaseDir +
                                    @"模板文件\";
                        dun.UpdateAllWord(zgDir, document.ValidateList, StaticObj.WordTextFieldValueCache,
                            StaticObj.WordCheckBoxValueCache, StaticObj.WordTextFieldEmptyValueCache,
                            StaticObj.WordTableCache, StaticObj.DiabledWordFields,

                            StaticObj.SyncCanEditWordFieldDict);

                        try
                        {
                            this.SetCicle(new Random(DateTime.Now.Millisecond).Next(62, 80));
                            var msg = "";
                            // A failure in this post gets its own error branch and return, so the
                            // PDF is never posted by PostZbResultData.
                            TorreTecManager.PostHtResultData(document, out msg);
                        }
                        catch (Exception ex)
                        {
                            MessageBoxX.Error("数据处理失败，错误原因：" + ex.Message.ToString(), null);
                            Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                            {
                                this.txtError.Text = "数据处理失败，错误原因：" + ex.Message.ToString();
                                this.pnlError.Visibility = Visibility.Visible;
                                this.pnlSucess.Visibility = Visibility.Collapsed;

                                this.fileSelected.Visibility = System.Windows.Visibility.Collapsed;
                                this.fileSelector.Visibility = System.Windows.Visibility.Collapsed;
                                pnlResult.Visibility = System.Windows.Visibility.Visible;
                                this.btnClose.Visibility = System.Windows.Visibility.Visible;
                                this.btnSign.Visibility = System.Windows.Visibility.Collapsed;
                                this.btnPost.Visibility = System.Windows.Visibility.Visible;
                                this.btnFinish.Visibility = System.Windows.Visibility.Collapsed;
                            }));

                            // 退出流程
                            return;
                        }

                        this.SetCicle(new Random(DateTime.Now.Millisecond).Next(81, 90));
                    }
                }
            }
            catch (Exception ex)
            {
                // Reached for exceptions from the letter export, the Word updates or the letter
                // setup. It also returns before the PDF is posted.
                MessageBoxX.Error("数据处理失败，错误原因：" + ex.Message.ToString(), null);
                Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                {
                    this.txtError.Text = "数据处理失败，错误原因：" + ex.Message.ToString();
                    this.pnlError.Visibility = Visibility.Visible;
                    this.pnlSucess.Visibility = Visibility.Collapsed;

                    this.fileSelected.Visibility = System.Windows.Visibility.Collapsed;
                    this.fileSelector.Visibility = System.Windows.Visibility.Collapsed;
                    pnlResult.Visibility = System.Windows.Visibility.Visible;
                    this.btnClose.Visibility = System.Windows.Visibility.Visible;
                    this.btnSign.Visibility = System.Windows.Visibility.Collapsed;
                    this.btnPost.Visibility = System.Windows.Visibility.Visible;
                    this.btnFinish.Visibility = System.Windows.Visibility.Collapsed;
                }));

                // 退出流程
                return;
            }

            var msg1 = "";
            // Posts the PDF generated earlier. This call and everything after it sit outside any
            // try block.
            TorreTecManager.PostZbResultData(document, zbPdf, out msg1);

            // Falls back to the assignCode attribute when projectCode is missing or empty.
            var projectCodeZb = XmlHelper.GetXmlAttributeValue(document.XElementConfig, "projectCode");
            if (string.IsNullOrEmpty(projectCodeZb))
            {
                projectCodeZb = XmlHelper.GetXmlAttributeValue(document.XElementConfig, "assignCode");
            }

            // ---------------- 录入记录 ---------------
            var initialCfgFile = document.BaseDir +
                @"投标文件电子签章数据\initialConfig";
            // Stays "" unless the initialConfig file under 投标文件电子签章数据 exists. When it does, unitId
            // is read from its JSON, and a missing key gives null.
            var unitIdVal = "";
            if (File.Exists(initialCfgFile))
            {
                var jo = JObject.Parse(File.ReadAllText(initialCfgFile));
                unitIdVal = jo["unitId"]?.ToString();
            }

            // Stores a local ZbResult record: projectCode holds the unitId and packageId holds the
            // project or assign code chosen above.
            BaseInfoCheck.SaveTorreTec(JsonHelper.Serialize(new
            {
                projectName = document.ProjectName,
                packageId = projectCodeZb,
                projectCode = unitIdVal,
                Token = document.ProjectCode,
                EffectiveTime = DateTime.Now.ToString("yyyy-MM-dd"),
                DataType = "ZbResult"
            }), false);

            this.SetCicle(new Random(DateTime.Now.Millisecond).Next(91, 99));


            this._isSuccess = true;
            if (this._isSuccess)
            {
                // Every successful .gxtzb submission ends on the finished YCZB layout, with no
                // sign step.
                this.SetCicle(100);
                Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                {
                    this.fileSelected.Visibility = Visibility.Collapsed;
                    this.fileSelector.Visibility = Visibility.Collapsed;
                    this.pnlResult.Visibility = Visibility.Visible;
                    this.pnlError.Visibility = Visibility.Collapsed;
                    this.pnlSucess.Visibility = Visibility.Visible;
                    this.btnClose.Visibility = Visibility.Collapsed;
                    this.btnPost.Visibility = Visibility.Collapsed;
                    this.btnSign.Visibility = Visibility.Collapsed;
                    this.btnFinish.Visibility = Visibility.Visible;
                    this.stepBarTaskYCZB.StepIndex = 1;
                    this.stepYczbFileSelect.IsFinish = true;
                    this.stepYczbPost.IsFinish = true;
                }));
            }
        }

        /// <summary>
        /// A case-insensitive ".gxtbiao" ending check on the current _filePath. It returns false
        /// when no file is selected.
        /// </summary>
        private bool IsYczb()
        {
            return this._filePath.ToUpper().EndsWith(".GXTBIAO");
        }

        private void btnSign_Click(object sender, RoutedEventArgs e)
        {
            // Does nothing for .gxtbiao files. Otherwise it launches FileVerification.exe by
            // relative name, and so from the working directory or PATH, without waiting for it,
            // and marks the post and sign steps done.
            if (!IsYczb())
            {
                var file1 = _filePath;
                // encodeURI escapes the path's spaces and non-ASCII characters, but it leaves
                // reserved characters such as "&" and "#" as they are.
                var url = VerifyApi + "?msgPath=" + Microsoft.JScript.GlobalObject.encodeURI(file1);


                Process properssStarting = new Process();
                properssStarting.StartInfo.FileName = "FileVerification.exe";
                properssStarting.StartInfo.Arguments = url;
                properssStarting.Start();

                Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                {
                    this.stepPost.IsFinish = true;
                    btnClose.Visibility = Visibility.Collapsed;
                    btnPost.Visibility = Visibility.Collapsed;
                    btnSign.Visibility = Visibility.Visible;
                    btnFinish.Visibility = Visibility.Visible;
                    this.stepSign.IsFinish = true;
                }));
            }
        }

        /// <summary>
        /// 重新选择文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnReSelect_Click1(object sender, RoutedEventArgs e)
        {
            // Returns the window to its opening state: no file, CZB bar at step 0, the drop area
            // visible and only btnClose and btnPost offered.
            this.fileSelected.Visibility = Visibility.Collapsed;
            this._filePath = "";
            this.txtFileName.Text = "";
            this.txtFileSize.Text = "";
            this.stepFileSelect.IsFinish = false;
            this.stepYczbFileSelect.IsFinish = false;
            this.stepBarTaskCZB.Visibility = Visibility.Visible;
            this.stepBarTaskCZB.StepIndex = 0;
            this.stepBarTaskYCZB.Visibility = Visibility.Collapsed;
            this.stepBarTaskYCZB.StepIndex = 0;
            fileSelector.Visibility = Visibility.Visible;
            this.btnClose.Visibility = Visibility.Visible;
            this.btnPost.Visibility = Visibility.Visible;
            this.btnSign.Visibility = System.Windows.Visibility.Collapsed;
            this.btnFinish.Visibility = System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// 关闭窗体
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// 拖放文件 释放鼠标
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void fileSelector_Drop(object sender, System.Windows.DragEventArgs e)
        {
            // Uses only the first file of the FileDrop array and sends it through the same
            // SelectedFile checks as the dialog.
            var filename = ((System.Array) e.Data.GetData(System.Windows.DataFormats.FileDrop)).GetValue(0).ToString();
            if (!string.IsNullOrEmpty(filename))
            {
                this.SelectedFile(filename);
            }
        }

        /// <summary>
        /// 拖放文件 移动鼠标
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void fileSelector_DragOver(object sender, System.Windows.DragEventArgs e)
        {
            // The Link effect is shown only for file drops. Any other data gets None, so the
            // cursor shows that it cannot be dropped.
            if (e.Data.GetDataPresent(System.Windows.DataFormats.FileDrop))
            {
                e.Effects = System.Windows.DragDropEffects.Link;
            }
            else
            {
                e.Effects = System.Windows.DragDropEffects.None;
            }
        }

        #endregion
    }
}
