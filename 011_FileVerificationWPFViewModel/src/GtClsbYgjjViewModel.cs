/*
 * Backs a dialog that collects award-result data for one bid and submits it. Init must run first:
 * it loads the tender and bid XML documents and fills the shared ZbjgggInfo object that every
 * other action reads and the view binds to. SelectZbtzs and SelectQdFile copy the user's chosen
 * files into a POSTGT folder under the current file's directory. The preview and remove actions
 * find those copies by the stored file name. SaveZbjg then hands ZbjgggInfo, the bid XML path and
 * those copied files to TorreTecManager, and takes one of two submission paths depending on
 * whether IsInGtNetwork reports true.
 */
using Ciac.EbidFile;
using System;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Threading.Tasks;
using Caliburn.Micro;
using FileVerification.Business.TorreTec;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using System.IO;
using System.Diagnostics;
using System.Collections.Generic;

namespace FileVerification.WPF.ViewModel
{
    public class GtClsbYgjjViewModel : BaseViewModel
    {
        /// <summary>
        /// 电子签章Ciac.FileCoreClient客户端调用目录
        /// </summary>
        private string QianZhangWorkDir;

        /// <summary>
        /// 工程量清单数据文件地址
        /// </summary>
        private string GclqdXmlPath;

        private const string _valueNull = "";        //控件显示没有指定值

        /// <summary>
        /// 招标数据 Xml Document
        /// </summary>
        private XDocument _zbDataXmlDoc;

        /// <summary>
        /// 投标数据 XmlDocument
        /// </summary>
        private XDocument _tbDataXmlDoc;

        /// <summary>
        /// 投标工程量清单数据文件地址
        /// </summary>
        private string _tbGclqdXmlPath = "";

        /// <summary>
        /// 当前文件名
        /// </summary>
        private string CurrentFileName;

        /// <summary>
        /// 当前文件所在目录
        /// </summary>
        private string CurrentFilePath;

        /// <summary>
        /// 投标数据文件路径
        /// </summary>
        private string _tbDataXmlPath;

        private string _BtnSaveText = "";
        public string BtnSaveText
        {
            get { return _BtnSaveText; }
            set
            {
                // Raises the change event only when the text really changes, so setting the same
                // value again does not refresh the bindings.
                if (String.Equals(_BtnSaveText, value)) return;
                _BtnSaveText = value;
                NotifyOfPropertyChange(() => BtnSaveText);
            }
        }

        public GtClsbYgjjViewModel(IWindowManager windowManager,
            IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        {
            BtnSaveText = _valueNull;
        }

        /// <summary>
        /// 初始化数据
        /// </summary>
        /// <param name="zbDataXmlPath"></param>
        /// <param name="tbdataXmlPath"></param>
        /// <param name="tbgclqdXmlPath"></param>
        /// <param name="currentFileName"></param>
        /// <param name="currentFilePath"></param>
        public void Init(string zbDataXmlPath, string tbdataXmlPath, string tbgclqdXmlPath, string currentFileName, string currentFilePath)
        {
            CurrentFileName = currentFileName;
            CurrentFilePath = currentFilePath;

            // XDocument.Load throws on a missing file or malformed XML and nothing here catches
            // it, so a bad path stops Init before any field below is set.
            _zbDataXmlDoc = XDocument.Load(zbDataXmlPath);
            _tbGclqdXmlPath = tbgclqdXmlPath;

            _tbDataXmlPath = tbdataXmlPath;
            _tbDataXmlDoc = XDocument.Load(tbdataXmlPath);
            // A new GUID per call gives every Init its own folder under the application's
            // QianZhangTemp directory, so two dialogs never share one working directory.
            string guid = Guid.NewGuid().ToString();
            QianZhangWorkDir = AppDomain.CurrentDomain.BaseDirectory + "QianZhangTemp\\" + guid;
            if (!Directory.Exists(QianZhangWorkDir)) Directory.CreateDirectory(QianZhangWorkDir);

            // GclqdXmlPath ends up holding the same path as _tbGclqdXmlPath.
            GclqdXmlPath = tbgclqdXmlPath;

            // A fresh ZbjgggInfo replaces any earlier one, so calling Init again drops file names
            // chosen before.
            ZbjgggInfo = new ZbjgggInfo();

            // The null-conditional Value leaves a field null when its element is missing from the
            // tender XML.
            ZbjgggInfo.Bjbh = _zbDataXmlDoc.XPathSelectElement("/Company/BJBH")?.Value;
            ZbjgggInfo.Bdh = _zbDataXmlDoc.XPathSelectElement("/Company/BSTGG/BDH")?.Value;
            ZbjgggInfo.Xmmc = _zbDataXmlDoc.XPathSelectElement("/Company/BSTGG/XMMC")?.Value;
            // The project name comes from the BSTGG section first and falls back to ZBGG/BASE_INFO
            // only when the first is missing or empty.
            if (string.IsNullOrEmpty(ZbjgggInfo.Xmmc))
            {
                ZbjgggInfo.Xmmc = _zbDataXmlDoc.XPathSelectElement("/Company/ZBGG/BASE_INFO/XMMC")?.Value;
            }
            ZbjgggInfo.Zbr = _zbDataXmlDoc.XPathSelectElement("/Company/BSTGG/ZBR")?.Value;
            ZbjgggInfo.Zbdl = _zbDataXmlDoc.XPathSelectElement("/Company/ZBDLDW")?.Value;
            string templateId = XmlHelper.GetXmlAttributeValue(_zbDataXmlDoc.Root, "templateId");
            // Only ids longer than four characters give a template type, taken as their first four
            // characters. For example, "ABCDEFG" gives "ABCD", while an id of exactly four
            // characters leaves TemplateType unset.
            if (templateId != null && templateId.Length > 4) ZbjgggInfo.TemplateType = templateId.Substring(0, 4);
            ZbjgggInfo.TemplateName = _zbDataXmlDoc.Root.Name.ToSafeString();

            // An element's Value joins the text of all its descendants without a separator. The
            // fallback below runs when the node is missing, its text is empty, or it holds more
            // than one Item.
            string zbr = _tbDataXmlDoc.XPathSelectElement("/Company/ZBBHZBCBSSCLRXZDJKYRY")?.Value;
            // 兼容多种中标人节点的写法，有的单位令其用唯一的节点存放中标人或中标人们，有的单位则为下属的每个中标人元素生成单个的中标人节点（离散）
            if (string.IsNullOrEmpty(zbr) || _tbDataXmlDoc.XPathSelectElements("/Company/ZBBHZBCBSSCLRXZDJKYRY/Item").Count() > 1)
            {
                var zbrNode = _tbDataXmlDoc.XPathSelectElement("/Company/ZBBHZBCBSSCLRXZDJKYRY");
                if (zbrNode != null)
                {
                    if (zbrNode.HasElements && zbrNode.Elements().Count() == 1)
                    {
                        // With exactly one child element, its Item text is used directly, with no
                        // separator added.
                        zbr = zbrNode.XPathSelectElement("Item").Value;
                    }
                    else
                    {
                        // With several Item children the texts are joined with '|'. For example,
                        // items "A" and "B" give "A|B". With no children the join gives an empty
                        // result.
                        zbr = string.Join("|", zbrNode.XPathSelectElements("Item").Select(x => x.Value));
                    }
                }
            }
            ZbjgggInfo.Zhongbr = zbr;
            // Init shrinks the dialog from the field's default of 500 to 400.
            FormHeight = 400;
        }

        public void Cancel()
        {
            // Closes with a false dialog result.
            TryCloseAsync(false);
        }

        private int _height = 500;
        public int FormHeight
        {
            get { return _height; }
            set
            {
                if (_height == value) return;
                _height = value;
                NotifyOfPropertyChange(() => FormHeight);
            }
        }

        private ZbjgggInfo _zbjgggInfo;
        public ZbjgggInfo ZbjgggInfo
        {
            get { return _zbjgggInfo; }
            set
            {
                // Uses Equals(object, object), so assigning an instance the type considers equal
                // raises no notification.
                if (Equals(_zbjgggInfo, value)) return;
                _zbjgggInfo = value;
                NotifyOfPropertyChange(() => ZbjgggInfo);
            }
        }

        private string _title = _valueNull;

        public string Title
        {
            get { return _title; }
            set
            {
                if (String.Equals(_title, value)) return;
                _title = value;
                NotifyOfPropertyChange(() => Title);
            }
        }

        /// <summary>
        /// 保存招标结果
        /// </summary>
        public void SaveZbjg()
        {

            // The award notice is required before anything is sent. The bill-of-quantities file is
            // optional and, when absent, its path stays empty.
            if (string.IsNullOrEmpty(ZbjgggInfo.ZbtzsFileName))
            {
                MessageBoxService.Warning("请先选择中标通知书！");
                return;
            }

            string errorMsg = "";
            // errorMsg is declared outside the delegate so the out-of-network branch can set it
            // and test it.
            ShowSubBaseForm(() =>
            {
                try
                {
                    //临时文件存放目录（PostData）为工程数据表格所在目录下的同名目录
                    string zbtzsFile = "", qdFilePath = "";

                    // Both paths point at the copies that SelectZbtzs and SelectQdFile placed in
                    // GtPostData, not at the files the user originally picked.
                    if (!string.IsNullOrEmpty(ZbjgggInfo.ZbtzsFileName))
                        zbtzsFile = Path.Combine(GtPostData, ZbjgggInfo.ZbtzsFileName);
                    if (!string.IsNullOrEmpty(ZbjgggInfo.QdFileName))
                        qdFilePath = Path.Combine(GtPostData, ZbjgggInfo.QdFileName);

                    bool isInGtNetwork = TorreTecManager.IsInGtNetwork();

                    // The network check is done once and the same flag is passed to every builder,
                    // so all payloads agree on which path is taken.
                    string clsbYgjjData = TorreTecManager.GetClsbYgjjData(ZbjgggInfo, _tbDataXmlPath, zbtzsFile, qdFilePath, isInGtNetwork);

                    // One timestamp is shared by the result JSON and the archive JSON, so both
                    // records carry the same generation time.
                    string generateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    string gtZbxxJson = TorreTecManager.GetGtZbxxJson(ZbjgggInfo, clsbYgjjData, isInGtNetwork, true, generateTime);

                    //提交观通行政监督平台
                    if (isInGtNetwork)
                    {

                        //处理文档归档
                        Task taskHandleFile = Task.Factory.StartNew(() =>
                        {
                            // Archiving runs on a separate task at the same time as the data post
                            // and the save call below.
                            string filePostJson = TorreTecManager.GetFilePostInfo(ZbjgggInfo, isInGtNetwork, true, generateTime);

                            //归档观通
                            Zenrefen.BaseInfoCheck.BaseInfoCheck.CheckFileData(new[] { CurrentFileName }, filePostJson);
                        });

                        //发送基础业绩  
                        TorreTecManager.PostClsbYgjjDataInGt(ZbjgggInfo, _tbDataXmlPath, zbtzsFile, qdFilePath);

                        // Passing false here means the returned text is ignored on this path.
                        Zenrefen.BaseInfoCheck.BaseInfoCheck.SaveTorreTec(gtZbxxJson, false);

                        //等待归档任务完成 
                        taskHandleFile.Wait();
                        // The success message appears only after the archive task has finished. If
                        // that task failed, Wait throws an AggregateException, which the catch
                        // below reports instead.
                        MessageBoxService.Info("招标结果导出成功！");
                    }
                    else
                    {
                        // The true flag makes SaveTorreTec return an error text; an empty or null
                        // result counts as success.
                        errorMsg = Zenrefen.BaseInfoCheck.BaseInfoCheck.SaveTorreTec(gtZbxxJson, true);
                        if (string.IsNullOrEmpty(errorMsg))
                        {
                            MessageBoxService.Info("招标结果导出成功！");
                        }
                        else
                        {
                            MessageBoxService.Warning($"流量平台数据交换结果：{errorMsg}");
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception from the builders, posts or archive task ends up here as a
                    // warning, and no success message is shown.
                    MessageBoxService.Warning($"招标结果导出失败：{ex.Message}");
                }
            }, "");
        }

        //返回工名临时文件下的临时副本xml数据项目目录,如果不存在则创建
        private string GtPostData
        {
            get
            {
                // Reading this property creates the POSTGT folder if it is missing, so callers can
                // copy into it or combine paths without checking first.
                string result = Path.Combine(CurrentFilePath, "POSTGT");
                if (!Directory.Exists(result))
                    Directory.CreateDirectory(result);
                return result;
            }
        }

        /// <summary>
        /// 选择 中标通知书
        /// </summary>
        public void SelectZbtzs()
        {
            string filter = string.Format(@"中标通知书文件（支持扩展类型：Word、PDF、图片文件）""| |图片文件|*.jpg;*.png|PDF文件|*.pdf|Word文件|*.doc;*.docx|所有支持文件|*");

            // An empty or null result leaves ZbjgggInfo and the folder unchanged.
            string selectFile = MessageBoxService.ShowOpenFileDialog(filter);
            if (!string.IsNullOrEmpty(selectFile))
            {
                // Only the bare file name is kept. The full path is rebuilt from GtPostData
                // whenever the file is needed. Picking another file does not delete the previous
                // copy.
                ZbjgggInfo.ZbtzsFileName = Path.GetFileName(selectFile);

                string targetFile = Path.Combine(GtPostData, ZbjgggInfo.ZbtzsFileName);
                FileHelper.FileCopy(selectFile, targetFile);
            }
        }

        /// <summary>
        /// 预览 中标通知书文件
        /// </summary>
        public void PreviewZbtzs()
        {
            if (string.IsNullOrEmpty(ZbjgggInfo.ZbtzsFileName))
                return;

            // The preview reads the copy in POSTGT, so it fails with an error message if that copy
            // has been removed, even when the user's original file still exists.
            string targetFile = Path.Combine(GtPostData, ZbjgggInfo.ZbtzsFileName);
            if (File.Exists(targetFile))
            {
                var pdfViewModel = GetVM<PDFPreviewViewModel>();
                pdfViewModel.SetPdfPath(Path.GetFileNameWithoutExtension(targetFile), targetFile, true, true);
                WindowManager.ShowDialog(pdfViewModel);
            }
            else
            {
                MessageBoxService.Error("预览 中标通知书文件 失败！\n文件已不存在！");
            }
        }

        /// <summary>
        /// 移除中标通知书
        /// </summary>
        public void RemoveZbtzs()
        {
            // The name is cleared before the delete, so the field is empty afterwards even if the
            // delete fails.
            string fileName = ZbjgggInfo.ZbtzsFileName;
            ZbjgggInfo.ZbtzsFileName = "";
            // Path.Combine throws on a null argument, so a null name is replaced with an empty
            // string first.
            FileHelper.DeleteFile(Path.Combine(GtPostData, fileName ?? ""));
        }

        /// <summary>
        /// 选择工程量清单文件
        /// </summary>
        public void SelectQdFile()
        {
            string filter = string.Format(@"清单文件（支持扩展类型：PDF）""| |PDF文件|*.pdf|所有支持文件|*");
            string selectFile = MessageBoxService.ShowOpenFileDialog(filter);
            if (!string.IsNullOrEmpty(selectFile))
            {
                // Only the name is stored, as with the award notice, and the copy goes into the
                // same POSTGT folder.
                ZbjgggInfo.QdFileName = Path.GetFileName(selectFile);

                string targetFile = Path.Combine(GtPostData, ZbjgggInfo.QdFileName);
                FileHelper.FileCopy(selectFile, targetFile);
            }
        }

        /// <summary>
        /// 预览 工程量清单文件
        /// </summary>
        public void PreviewQdFile()
        {
            if (string.IsNullOrEmpty(ZbjgggInfo.QdFileName))
                return;
            string targetFile = Path.Combine(GtPostData, ZbjgggInfo.QdFileName);
            if (File.Exists(targetFile))
            {
                // Upper-casing makes the check ignore case, so ".pdf" and ".Pdf" both open in the
                // built-in PDF viewer.
                if (Path.GetExtension(targetFile).ToUpper() == ".PDF")
                {
                    PDFPreviewViewModel pdfViewModel = GetVM<PDFPreviewViewModel>();
                    pdfViewModel.SetPdfPath(Path.GetFileNameWithoutExtension(targetFile), targetFile, true, true);
                    WindowManager.ShowDialog(pdfViewModel);
                }
                else
                {
                    // Other extensions are handed to the operating system by file name so an
                    // external program opens them. A failure is reported rather than thrown.
                    ProcessStartInfo startInfo = new ProcessStartInfo();
                    startInfo.FileName = targetFile;
                    try
                    {
                        Process.Start(startInfo);
                    }
                    catch (Exception ex)
                    {
                        MessageBoxService.Error("打开工程量清单失败：请安装带有PDF打印组件的应用程序!" + ex.Message);
                    }
                }
            }
            else
            {
                MessageBoxService.Error("预览工程量清单文件 失败！\n文件已不存在！");
            }
        }

        /// <summary>
        /// 移除工程量清单
        /// </summary>
        public void RemoveQdFile()
        {
            string fileName = ZbjgggInfo.QdFileName;
            ZbjgggInfo.QdFileName = "";
            // The same null guard as RemoveZbtzs keeps Path.Combine from throwing when no file was
            // chosen.
            FileHelper.DeleteFile(Path.Combine(GtPostData, fileName ?? ""));
        }


        /// <summary>
        /// 设置是否禁用
        /// </summary>
        /// <param name="paras"></param>
        public override bool IsEnabled(List<object> paras)
        {
            // Exactly one key is expected. A null list, an empty list or more than one key
            // disables the control.
            if (paras == null || paras.Count != 1) return false;

            switch (paras[0].ToSafeString())
            {
                // Each key enables its control only when the matching ZbjgggInfo value is
                // non-empty. "ZBRS" and "JSZGBJSZRYZZZBS" both depend on the winning-bidder text
                // built in Init.
                case "ProjectName":
                    return !string.IsNullOrEmpty(ZbjgggInfo.Xmmc);
                case "ZBR":
                    return !string.IsNullOrEmpty(ZbjgggInfo.Zbr);
                case "ZBRS":
                case "JSZGBJSZRYZZZBS":
                    return !string.IsNullOrEmpty(ZbjgggInfo.Zhongbr);
                default:
                    // Any other key is treated as the name of a ZbjgggInfo property and looked up
                    // by that name.
                    return !string.IsNullOrEmpty(ZbjgggInfo.GetPropertyIncludePrivate<string>(paras[0].ToSafeString()));
            }
        }

        /// <summary>
        /// 关闭
        /// </summary>
        /// <param name="dialogResult"></param>
        public override Task TryCloseAsync(bool? dialogResult = null)
        {

            // Adds no behaviour of its own. Cancel reaches the base close through this override.
            return base.TryCloseAsync(dialogResult);
        }
    }
}
