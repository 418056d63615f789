/*
 * Extracts a package file into a new temporary folder and, by its upper-cased extension, chooses
 * the main document to show and fills the attachment list beside it. Init clears the shared paths
 * and lists, unzips the package, then runs one handler or inline case per extension. Each case
 * sets the headers and save name, mostly takes the first PDF (else DOCX) in a fixed subfolder,
 * records a data file and adds attachments. AddAttach numbers entries by list position and reads
 * _isCanPreviewZbqd, so a TouBiaoQingDan file's type is parsed before that file is added.
 * SaveMainPdf and DownLoadFile copy the main file or an attachment to a path the user picks.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Xml.Linq;
using System.Xml.XPath;
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Interface;
using ClientDLL;
using FileVerification.EnvironmentUtil;


namespace FileVerification.WPF.ViewModelBase
{
    /// <summary>
    /// Base view model for a preview tab: it holds the main document path, the optional list of
    /// Word files and the attachment list that the view binds to. Init and ShowPreview are virtual
    /// so derived classes can extend loading and supply the actual previewing.
    /// </summary>
    public class OutputFilePreviewBaseViewModel : BaseViewModel, ITabItem
    {

        /// <summary>
        /// True when the last parsed TouBiaoQingDan file had one of the accepted type values;
        /// AddAttach reads it to decide whether XML, JSON and DAT entries are previewable. Only the
        /// constructor and the branches that parse such a file assign it.
        /// </summary>
        protected bool _isCanPreviewZbqd;
        /// <summary>
        /// Set true by the CZB, CZY, FZB, AZB, UZB, BZB, RZB, QZB, QZY and YCZB handlers and false
        /// by the GDZB, GGSEZB, WSGH, YJCJZB, RTB, TBWJZB and YLJJTZ paths; it is protected so
        /// derived classes can read it.
        /// </summary>
        protected bool _isZb;
        /// <summary>
        /// Path of the data file found beside the main document: the first XML, else the first
        /// JSON, in the same folder. Init empties it, it becomes null when neither kind exists
        /// because FirstOrDefault returns null on an empty search, and the CZY and QZY handlers
        /// leave it empty.
        /// </summary>
        protected string _dataXmlPath;
        /// <summary>
        /// Path of the TouBiaoQingDan XML or JSON file; only the GDZB and TBWJZB branches of Init
        /// assign it, and it stays empty for every other extension.
        /// </summary>
        protected string _tbqdXmlPath;
        /// <summary>
        /// File recorded as the TouBiaoQingDan source for derived classes: the XML or JSON file in
        /// the GDZB and TBWJZB branches, or the Word file found in the GDZB fallback.
        /// </summary>
        protected string _tbgclqdFilePath;

        /// <summary>
        /// Starts with the standard labels and with the Word file column collapsed to width 0. Both
        /// collections are created here and this class never replaces them, so Init clears them in
        /// place and bindings to them stay valid.
        /// </summary>
        public OutputFilePreviewBaseViewModel(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(
            windowManager, messageBoxService)
        {
            TabHeaderVisibility = Visibility.Visible;
            this.ContentHeader = "标段内容";
            this.AttachmentHeader = "附件内容";
            this.SavePdfFileName = "招标文件";
            // Created once here; Init refills it with ResetList instead of assigning a new
            // instance.
            FileList = new ThreadSafeObservableCollection<WordTemplateConfigInfo>();
            FileColWidth = 0;
            _isCanPreviewZbqd = false;
            // Both flags start in the standard state; every matched extension overwrites _isZb on
            // each load, while _isCanPreviewZbqd changes only where a TouBiaoQingDan XML or JSON
            // file is parsed.
            _isZb = true;
            AttachList = new ThreadSafeObservableCollection<AttachmentFileInfo>();
        }

        /// <summary>
        /// Extraction folder of the package last passed to Init; each call assigns a new GUID-named
        /// folder under OutPut/Temp in the application base directory.
        /// </summary>
        private string _ProjectPath;
        /// <summary>
        /// Read-only to callers; only Init changes it, and it is null until Init first runs.
        /// </summary>
        public string ProjectPath
        {
            get { return _ProjectPath; }
        }

        private System.Windows.Visibility _TabHeaderVisibility;

        /// <summary>
        /// Made visible by the constructor; this class never changes it afterwards, so derived
        /// classes decide when to hide the tab headers.
        /// </summary>
        public System.Windows.Visibility TabHeaderVisibility
        {
            get { return _TabHeaderVisibility; }
            set
            {
                // Like the other setters here, it returns early on an unchanged value so
                // NotifyOfPropertyChange fires only on real changes.
                if (_TabHeaderVisibility == value) return;
                _TabHeaderVisibility = value;
                NotifyOfPropertyChange(() => TabHeaderVisibility);
            }
        }


        private string _ContentHeader;

        /// <summary>
        /// Header text for the main content area; handlers set one label for most packages and a
        /// different pair for CZY and QZY.
        /// </summary>
        public string ContentHeader
        {
            get { return this._ContentHeader; }
            set
            {
                // Ordinal comparison treats null and empty as different, so assigning an empty
                // string after null still raises a change notification.
                if (string.Equals(this._ContentHeader, value, StringComparison.Ordinal))
                    return;
                this._ContentHeader = value;
                NotifyOfPropertyChange(() => this.ContentHeader);
            }
        }

        private string _AttachmentHeader;

        /// <summary>
        /// Header text for the attachment area, set alongside ContentHeader by every handler and
        /// inline case.
        /// </summary>
        public string AttachmentHeader
        {
            get { return this._AttachmentHeader; }
            set
            {
                if (string.Equals(this._AttachmentHeader, value, StringComparison.Ordinal))
                    return;
                this._AttachmentHeader = value;
                NotifyOfPropertyChange(() => this.AttachmentHeader);
            }
        }

        private string _SavePdfFileName;

        /// <summary>
        /// Default file name offered by SaveMainPdf; the dialog receives it with .pdf appended, and
        /// it is also the starting value of the chosen path.
        /// </summary>
        public string SavePdfFileName
        {
            get { return this._SavePdfFileName; }
            set
            {
                if (string.Equals(this._SavePdfFileName, value, StringComparison.Ordinal))
                    return;
                this._SavePdfFileName = value;
                NotifyOfPropertyChange(() => this.SavePdfFileName);
            }
        }

        private bool _IsCanExportPdf;

        /// <summary>
        /// True only after a GDZB or TBWJZB package whose TouBiaoQingDan type is ccgd.new,
        /// ccgd.new_v0 or ccgd.new_v4; Init resets it to false before each load and nothing else in
        /// this class sets it.
        /// </summary>
        public bool IsCanExportPdf
        {
            get { return this._IsCanExportPdf; }
            set
            {
                if (_IsCanExportPdf == value) return;
                this._IsCanExportPdf = value;
                NotifyOfPropertyChange(() => IsCanExportPdf);
            }
        }


        /// <summary>
        /// Word files listed beside the preview when a YLJJTZ package holds several; Init empties
        /// it with ResetList rather than assigning a new collection.
        /// </summary>
        private ThreadSafeObservableCollection<WordTemplateConfigInfo> _FileList;

        /// <summary>
        /// 文件列表
        /// </summary>
        public ThreadSafeObservableCollection<WordTemplateConfigInfo> FileList
        {
            get { return this._FileList; }
            set
            {
                if (Equals(_FileList, value)) return;
                _FileList = value;
                NotifyOfPropertyChange(() => FileList);
            }
        }

        /// <summary>
        /// Current entry of FileList; setting it does not change the preview by itself,
        /// FileSelectedItemChanged does that.
        /// </summary>
        private WordTemplateConfigInfo _FileSelectedItem;

        /// <summary>
        /// 文件选择项
        /// </summary>
        public WordTemplateConfigInfo FileSelectedItem
        {
            get { return this._FileSelectedItem; }
            set
            {
                if (Equals(_FileSelectedItem, value)) return;
                _FileSelectedItem = value;
                NotifyOfPropertyChange(() => FileSelectedItem);
            }
        }

        /// <summary>
        /// Width of the Word file column: 0 keeps it collapsed, and the YLJJTZ case sets 200 when
        /// it fills FileList with more than one file.
        /// </summary>
        private int _FileColWidth;

        /// <summary>
        /// 文件列表宽度
        /// </summary>
        public int FileColWidth
        {
            get { return this._FileColWidth; }
            set
            {
                if (_FileColWidth == value) return;
                _FileColWidth = value;
                NotifyOfPropertyChange(() => FileColWidth);
            }
        }

        /// <summary>
        /// Switches the main preview to the chosen Word file only when the item is non-null and its
        /// DocumentUrl exists on disk; otherwise MainPdfPath keeps its previous value. The YLJJTZ
        /// case calls it for the first entry of the list it builds.
        /// </summary>
        public void FileSelectedItemChanged(WordTemplateConfigInfo selectedItem)
        {
            if (selectedItem != null && File.Exists(selectedItem.DocumentUrl))
            {
                MainPdfPath = selectedItem.DocumentUrl;
            }
        }

        /// <summary>
        /// Identifier for this tab, part of the ITabItem contract; this class stores it but never
        /// assigns it.
        /// </summary>
        private string _TabId;

        /// <summary>
        /// tab id
        /// </summary>
        public string TabId
        {
            get { return this._TabId; }
            set
            {
                if (String.Equals(this._TabId, value, StringComparison.Ordinal))
                    return;
                this._TabId = value;
                NotifyOfPropertyChange(() => this.TabId);
            }
        }

        /// <summary>
        /// The package extensions (upper case) that Init has a layout for; the main view opens these
        /// as previews.
        /// </summary>
        public static readonly string[] PreviewExtensions = { ".CZB", ".CZY", ".FZB", ".AZB", ".BZB", ".UZB", ".RZB", ".QZB", ".QZY", ".YCZB", ".GDZB", ".GGSEZB", ".WSGH", ".YJCJZB", ".RTB", ".TBWJZB", ".YLJJTZ" };

        /// <summary>
        /// Loads one package: resets state, extracts the archive, then dispatches on the extension.
        /// Every entry in PreviewExtensions has a matching case, and any other extension leaves the
        /// preview and attachment list empty. Most cases search fixed folders under OutPut with
        /// Directory.EnumerateFiles, which throws when the folder is missing, so each package type
        /// must contain its expected main folder.
        /// </summary>
        public virtual void Init(string bidderFilePath)
        {
            // The reset comes first so that a failed extraction or an unknown extension leaves an
            // empty preview rather than the previous package's content.
            this.MainPdfPath = "";
            _dataXmlPath = "";
            _tbqdXmlPath = "";
            _tbgclqdFilePath = "";
            IsCanExportPdf = false;
            // Cleared in place, so the view keeps its binding to the same collection and the Idx
            // numbering in AddAttach restarts at 0.
            AttachList.Clear();
            FileList.ResetList(new List<WordTemplateConfigInfo>());
            // Collapses the Word file column again; only the YLJJTZ multi-file case reopens it.
            FileColWidth = 0;
            // A fresh GUID gives every call its own extraction folder, so files from an earlier
            // package cannot mix with this one.
            var guid = Guid.NewGuid().ToString();

            // The base path is joined with forward slashes and later segments with backslashes;
            // Windows accepts both separators.
            _ProjectPath = AppDomain.CurrentDomain.BaseDirectory + "OutPut/Temp/" + guid;
            // On failure only an error message is shown; the lists stay empty and MainPdfPath
            // stays empty from the reset above.
            if (!ZipHelper.UnZipFiles(bidderFilePath, _ProjectPath, false, ""))
            {
                this.MessageBoxService.Error("读取文件内容出错");
                return;
            }

            // Stays empty unless a case finds a main document; only an existing file is shown at
            // the end.
            var mainPdfPath = string.Empty;

            //识别工程类型
            var carLevelName = Path.GetExtension(bidderFilePath).ToUpper();

            // ToUpper makes the match case-insensitive, so a file ending in .czb takes the .CZB
            // case.
            switch (carLevelName)
            {
                case ".CZB":
                    mainPdfPath = HandleCZB(_ProjectPath);
                    break;
                case ".CZY":
                    mainPdfPath = HandleCZY(_ProjectPath);
                    break;
                case ".FZB":
                    mainPdfPath = HandleFZB(_ProjectPath);
                    break;
                case ".AZB":
                    mainPdfPath = HandleAZB(_ProjectPath);
                    break;
                case ".BZB":
                    mainPdfPath = HandleBZB(_ProjectPath);
                    break;
                case ".UZB":
                    mainPdfPath = HandleUZB(_ProjectPath);
                    break;
                case ".RZB":
                    mainPdfPath = HandleRZB(_ProjectPath);
                    break;
                case ".QZB":
                    mainPdfPath = HandleQZB(_ProjectPath);
                    break;
                case ".QZY":
                    mainPdfPath = HandleQZY(_ProjectPath);
                    break;
                case ".YCZB":
                    mainPdfPath = HandleYCZB(_ProjectPath);
                    break;
                case ".GDZB":
                    // GDZB is handled inline: the main document comes from GongChengLiangQingDan,
                    // the TouBiaoQingDan file from its own folder, and PDFs from Attach. Both
                    // GongChengLiangQingDan and TouBiaoQingDan must exist, as EnumerateFiles is
                    // called on them without a check.
                    _isZb = false;
                    ContentHeader = "标段内容";
                    AttachmentHeader = "附件内容";
                    this.DisplayName = "公共资源电子化定稿";
                    this.SavePdfFileName = "招标文件";
                    // The first PDF wins; a DOCX is used only when the folder has no PDF, and with
                    // neither the path is null and nothing is shown.
                    mainPdfPath = Directory.EnumerateFiles(_ProjectPath + "\\OutPut\\GongChengLiangQingDan",
                        "*.pdf").FirstOrDefault();
                    if (string.IsNullOrEmpty(mainPdfPath))
                        mainPdfPath = Directory.EnumerateFiles(_ProjectPath + "\\OutPut\\GongChengLiangQingDan",
                            "*.docx").FirstOrDefault();

                    // The data file is the first XML, else the first JSON, in the same folder.
                    _dataXmlPath = Directory.EnumerateFiles(_ProjectPath + "\\OutPut\\GongChengLiangQingDan",
                        "*.xml").FirstOrDefault();

                    if (string.IsNullOrEmpty(_dataXmlPath))
                        _dataXmlPath = Directory.EnumerateFiles(_ProjectPath + "\\OutPut\\GongChengLiangQingDan",
                            "*.json").FirstOrDefault();

                    // XML is preferred over JSON; if both exist the JSON file is ignored.
                    _tbqdXmlPath = Directory.EnumerateFiles(_ProjectPath + "\\OutPut\\TouBiaoQingDan",
                        "*.xml").FirstOrDefault();

                    if (string.IsNullOrEmpty(_tbqdXmlPath))
                        _tbqdXmlPath = Directory.EnumerateFiles(_ProjectPath + "\\OutPut\\TouBiaoQingDan",
                            "*.json").FirstOrDefault();


                    // File.Exists returns false for a null path, so when the folder holds neither
                    // XML nor JSON the Word fallback below runs.
                    if (File.Exists(_tbqdXmlPath))
                    {
                        // A JSON file is converted to an XML tree under an element named root, so
                        // the same attribute lookups work for both formats.
                        var doc = _tbqdXmlPath.ToLower().EndsWith(".json") ? JsonHelper.DeserializeXNode(File.ReadAllText(_tbqdXmlPath), "root").Root : XElement.Load(_tbqdXmlPath);
                        // The type is the first non-empty value among the fmzb, appversion and
                        // filetype lookups, tried in that order.
                        var _tbqdType = XmlHelper.GetXmlAttributeValue(doc, "fmzb");
                        if (string.IsNullOrEmpty(_tbqdType))
                            _tbqdType = XmlHelper.GetXmlAttributeValue(doc, "appversion");
                        if (string.IsNullOrEmpty(_tbqdType))
                            _tbqdType = XmlHelper.GetXmlAttributeValue(doc, "filetype");
                        // Seven type values allow previewing this file and its XML-like
                        // attachments. For example, appversion ccgd.new_v3 with an empty fmzb
                        // gives preview allowed, export not allowed, and not an older type.
                        _isCanPreviewZbqd = _tbqdType == "ccgd.new" ||
                                            _tbqdType == "ccgd.new_v0" ||
                                            _tbqdType == "ccgd.new_v1" ||
                                            _tbqdType == "ccgd.new_v2" ||
                                            _tbqdType == "cjzb_lsh" ||
                                            _tbqdType == "ccgd.new_v3" ||
                                            _tbqdType == "ccgd.new_v4";
                        // Only three of the seven preview types also allow exporting PDF.
                        IsCanExportPdf = _tbqdType == "ccgd.new" ||
                                         _tbqdType == "ccgd.new_v0" || _tbqdType == "ccgd.new_v4";
                        var extension = Path.GetExtension(_tbqdXmlPath);
                        // Older types are always listed as XML with a .xml name even when the file
                        // is JSON; other types keep the real extension, so ccgd.new_v3 in a .json
                        // file is listed as 投标清单.json with format JSON.
                        var isOldVerTBQD = _tbqdType == "ccgd.new" || //旧1232标准
                                           _tbqdType == "ccgd.new_v0" ||
                                           _tbqdType == "ccgd.new_v1" ||
                                           _tbqdType == "ccgd.new_v2" ||
                                           _tbqdType == "ccgd.new_v4";
                        // Added after _isCanPreviewZbqd is set, because AddAttach reads that flag
                        // to decide whether an XML or JSON entry can be previewed.
                        AddAttach(AttachmentType.XmlFile.ToString(),
                            _tbqdXmlPath,
                            "投标清单" + (isOldVerTBQD ? ".xml" : extension),
                            isOldVerTBQD ? "XML" : extension.ToUpper().TrimStart('.')
                        );
                        _tbgclqdFilePath = _tbqdXmlPath;
                    }
                    else
                    {
                        // Reached only when no XML or JSON TouBiaoQingDan file was found; a DOCX
                        // is tried first, then a DOC.
                        if (Directory.Exists(_ProjectPath + "\\OutPut\\TouBiaoQingDan"))
                        {
                            var filePath = Directory.EnumerateFiles(_ProjectPath + "\\OutPut\\TouBiaoQingDan",
                                "*.docx").FirstOrDefault();
                            if (!string.IsNullOrEmpty(filePath))
                            {
                                AddAttach(AttachmentType.XmlFile.ToString(),
                                    filePath,
                                    "投标清单.docx",
                                    "DOCX"
                                );
                            }
                            else
                            {

                                filePath = Directory.EnumerateFiles(_ProjectPath + "\\OutPut\\TouBiaoQingDan",
                                    "*.doc").FirstOrDefault();
                                AddAttach(AttachmentType.XmlFile.ToString(),
                                    filePath,
                                    "投标清单.doc",
                                    "DOC"
                                );
                            }

                            // Records whichever Word file was chosen as the TouBiaoQingDan source.
                            _tbgclqdFilePath = filePath;
                        }
                    }


                    //附件
                    if (Directory.Exists(_ProjectPath + "\\OutPut\\Attach"))
                    {
                        // Attach is optional; every file whose name ends in pdf, in any letter
                        // case, is added in the order GetFiles returns, each as a PDF 附件 entry.
                        DirectoryInfo folder = new DirectoryInfo(_ProjectPath + "\\OutPut\\Attach");
                        FileInfo[] files = folder.GetFiles();
                        foreach (FileInfo s in files.Where(x => x.Name.ToLower().EndsWith("pdf")))
                        {
                            AddAttach(AttachmentType.附件.ToString(), s.FullName, s.Name, "PDF");
                        }
                    }

                    break;
                // GGSEZB reads its main document and data file from ZhaoBiaoWenJian and PDFs from
                // Attach; it adds no TouBiaoQingDan entry, so no XML or JSON attachment appears.
                case ".GGSEZB":
                    _isZb = false;
                    ContentHeader = "标段内容";
                    AttachmentHeader = "附件内容";
                    this.DisplayName = "公共资源电子化定稿";
                    this.SavePdfFileName = "招标文件";
                    mainPdfPath = Directory.EnumerateFiles(_ProjectPath + "\\OutPut\\ZhaoBiaoWenJian",
                        "*.pdf").FirstOrDefault();
                    if (string.IsNullOrEmpty(mainPdfPath))
                        mainPdfPath = Directory.EnumerateFiles(_ProjectPath + "\\OutPut\\ZhaoBiaoWenJian",
                            "*.docx").FirstOrDefault();

                    _dataXmlPath = Directory.EnumerateFiles(_ProjectPath + "\\OutPut\\ZhaoBiaoWenJian",
                        "*.xml").FirstOrDefault();

                    if (string.IsNullOrEmpty(_dataXmlPath))
                        _dataXmlPath = Directory.EnumerateFiles(_ProjectPath + "\\OutPut\\ZhaoBiaoWenJian",
                            "*.json").FirstOrDefault();

                    if (Directory.Exists(_ProjectPath + "\\OutPut\\Attach"))
                    {
                        DirectoryInfo folder = new DirectoryInfo(_ProjectPath + "\\OutPut\\Attach");
                        FileInfo[] files = folder.GetFiles();
                        foreach (FileInfo s in files.Where(x => x.Name.ToLower().EndsWith("pdf")))
                        {
                            AddAttach(AttachmentType.附件.ToString(), s.FullName, s.Name, "PDF");
                        }
                    }

                    break;
                // WSGH follows exactly the same steps and folders as GGSEZB.
                case ".WSGH":
                    _isZb = false;
                    ContentHeader = "标段内容";
                    AttachmentHeader = "附件内容";
                    this.DisplayName = "公共资源电子化定稿";
                    this.SavePdfFileName = "招标文件";
                    mainPdfPath = Directory.EnumerateFiles(_ProjectPath + "\\OutPut\\ZhaoBiaoWenJian",
                        "*.pdf").FirstOrDefault();
                    if (string.IsNullOrEmpty(mainPdfPath))
                        mainPdfPath = Directory.EnumerateFiles(_ProjectPath + "\\OutPut\\ZhaoBiaoWenJian",
                            "*.docx").FirstOrDefault();

                    _dataXmlPath = Directory.EnumerateFiles(_ProjectPath + "\\OutPut\\ZhaoBiaoWenJian",
                        "*.xml").FirstOrDefault();

                    if (string.IsNullOrEmpty(_dataXmlPath))
                        _dataXmlPath = Directory.EnumerateFiles(_ProjectPath + "\\OutPut\\ZhaoBiaoWenJian",
                            "*.json").FirstOrDefault();

                    if (Directory.Exists(_ProjectPath + "\\OutPut\\Attach"))
                    {
                        DirectoryInfo folder = new DirectoryInfo(_ProjectPath + "\\OutPut\\Attach");
                        FileInfo[] files = folder.GetFiles();
                        foreach (FileInfo s in files.Where(x => x.Name.ToLower().EndsWith("pdf")))
                        {
                            AddAttach(AttachmentType.附件.ToString(), s.FullName, s.Name, "PDF");
                        }
                    }

                    break;
                // YJCJZB uses the WSYJCJBG folder for its main document and data file, otherwise
                // matching GGSEZB.
                case ".YJCJZB":
                    _isZb = false;
                    ContentHeader = "标段内容";
                    AttachmentHeader = "附件内容";
                    this.DisplayName = "公共资源电子化定稿";
                    this.SavePdfFileName = "招标文件";
                    mainPdfPath = Directory.EnumerateFiles(_ProjectPath + "\\OutPut\\WSYJCJBG",
                        "*.pdf").FirstOrDefault();
                    if (string.IsNullOrEmpty(mainPdfPath))
                        mainPdfPath = Directory.EnumerateFiles(_ProjectPath + "\\OutPut\\WSYJCJBG",
                            "*.docx").FirstOrDefault();

                    _dataXmlPath = Directory.EnumerateFiles(_ProjectPath + "\\OutPut\\WSYJCJBG",
                        "*.xml").FirstOrDefault();

                    if (string.IsNullOrEmpty(_dataXmlPath))
                        _dataXmlPath = Directory.EnumerateFiles(_ProjectPath + "\\OutPut\\WSYJCJBG",
                            "*.json").FirstOrDefault();

                    if (Directory.Exists(_ProjectPath + "\\OutPut\\Attach"))
                    {
                        DirectoryInfo folder = new DirectoryInfo(_ProjectPath + "\\OutPut\\Attach");
                        FileInfo[] files = folder.GetFiles();
                        foreach (FileInfo s in files.Where(x => x.Name.ToLower().EndsWith("pdf")))
                        {
                            AddAttach(AttachmentType.附件.ToString(), s.FullName, s.Name, "PDF");
                        }
                    }

                    break;
                // RTB is delegated to HandleRTB, like the standard cases above.
                case ".RTB":
                    mainPdfPath = HandleRTB(_ProjectPath);
                    break;
                // TBWJZB takes its main document from the TBWJZB folder and parses TouBiaoQingDan
                // like GDZB, but has no Word fallback: with no XML or JSON there, no
                // TouBiaoQingDan entry is added. The TouBiaoQingDan folder must still exist for
                // the search not to throw.
                case ".TBWJZB":
                    _isZb = false;
                    ContentHeader = "标段内容";
                    AttachmentHeader = "附件内容";
                    this.DisplayName = "公共资源电子化定稿";
                    this.SavePdfFileName = "招标文件";
                    mainPdfPath = Directory.EnumerateFiles(_ProjectPath + "\\OutPut\\TBWJZB",
                        "*.pdf").FirstOrDefault();
                    if (string.IsNullOrEmpty(mainPdfPath))
                        mainPdfPath = Directory.EnumerateFiles(_ProjectPath + "\\OutPut\\TBWJZB",
                            "*.docx").FirstOrDefault();

                    _dataXmlPath = Directory.EnumerateFiles(_ProjectPath + "\\OutPut\\TBWJZB",
                        "*.xml").FirstOrDefault();

                    if (string.IsNullOrEmpty(_dataXmlPath))
                        _dataXmlPath = Directory.EnumerateFiles(_ProjectPath + "\\OutPut\\TBWJZB",
                            "*.json").FirstOrDefault();

                    _tbqdXmlPath = Directory.EnumerateFiles(_ProjectPath + "\\OutPut\\TouBiaoQingDan",
                        "*.xml").FirstOrDefault();

                    if (string.IsNullOrEmpty(_tbqdXmlPath))
                        _tbqdXmlPath = Directory.EnumerateFiles(_ProjectPath + "\\OutPut\\TouBiaoQingDan",
                            "*.json").FirstOrDefault();

                    if (File.Exists(_tbqdXmlPath))
                    {
                        var doc = _tbqdXmlPath.ToLower().EndsWith(".json") ? JsonHelper.DeserializeXNode(File.ReadAllText(_tbqdXmlPath), "root").Root : XElement.Load(_tbqdXmlPath);
                        var _tbqdType = XmlHelper.GetXmlAttributeValue(doc, "fmzb");
                        if (string.IsNullOrEmpty(_tbqdType))
                            _tbqdType = XmlHelper.GetXmlAttributeValue(doc, "appversion");
                        if (string.IsNullOrEmpty(_tbqdType))
                            _tbqdType = XmlHelper.GetXmlAttributeValue(doc, "filetype");
                        _isCanPreviewZbqd = _tbqdType == "ccgd.new" ||
                                            _tbqdType == "ccgd.new_v0" ||
                                            _tbqdType == "ccgd.new_v1" ||
                                            _tbqdType == "ccgd.new_v2" ||
                                            _tbqdType == "cjzb_lsh" ||
                                            _tbqdType == "ccgd.new_v3" ||
                                            _tbqdType == "ccgd.new_v4";
                        // Same export rule as GDZB: only ccgd.new, ccgd.new_v0 and ccgd.new_v4.
                        IsCanExportPdf = _tbqdType == "ccgd.new" ||
                                         _tbqdType == "ccgd.new_v0" ||
                                         _tbqdType == "ccgd.new_v4";
                    
                        var extension = Path.GetExtension(_tbqdXmlPath);

                        var isOldVerTBQD = _tbqdType == "ccgd.new" ||
                                           _tbqdType == "ccgd.new_v0" ||
                                           _tbqdType == "ccgd.new_v1" ||
                                           _tbqdType == "ccgd.new_v2" ||
                                           _tbqdType == "ccgd.new_v4";
                        // Name and format follow the same older-type rule as in the GDZB branch.
                        AddAttach(AttachmentType.XmlFile.ToString(),
                            _tbqdXmlPath,
                            "投标清单" + (isOldVerTBQD ? ".xml" : extension),
                            isOldVerTBQD ? "XML" : extension.ToUpper().TrimStart('.')
                        );
                        _tbgclqdFilePath = _tbqdXmlPath;
                    }

                    if (Directory.Exists(_ProjectPath + "\\OutPut\\Attach"))
                    {
                        DirectoryInfo folder = new DirectoryInfo(_ProjectPath + "\\OutPut\\Attach");
                        FileInfo[] files = folder.GetFiles();
                        foreach (FileInfo s in files.Where(x => x.Name.ToLower().EndsWith("pdf")))
                        {
                            AddAttach(AttachmentType.附件.ToString(), s.FullName, s.Name, "PDF");
                        }
                    }

                    break;
                // YLJJTZ looks for top-level folders whose names start with 附件 and reads Word
                // files only, never PDFs. Only the first such folder is used, because the loop
                // ends with an unconditional break.
                case ".YLJJTZ":
                    _isZb = false;
                    ContentHeader = "标段内容";
                    AttachmentHeader = "附件内容";
                    this.DisplayName = "公共资源电子化定稿";
                    this.SavePdfFileName = "招标文件";
                    List<string> lstDir = Directory.GetDirectories(_ProjectPath, "附件*").ToList();
                    foreach (var dir in lstDir)
                    {
                        // Exactly one DOCX becomes the main document; two or more fill FileList;
                        // none leaves mainPdfPath empty.
                        var files = Directory.EnumerateFiles(dir, "*.docx").ToList();
                        if (files.Count() == 1)
                        {
                            mainPdfPath = files[0];
                        }
                        else if (files.Count() > 1)
                        {
                            // Entries are numbered from 1 in EnumerateFiles order and named
                            // without extension, e.g. files a.docx and b.docx give entries 1 a and
                            // 2 b.
                            var lstFiles = new List<WordTemplateConfigInfo>();
                            var idx = 1;
                            foreach (var file in files)
                            {
                                lstFiles.Add(new WordTemplateConfigInfo()
                                {
                                    Idx = idx++,
                                    Name = Path.GetFileNameWithoutExtension(file),
                                    DocumentUrl = file,
                                });
                            }

                            FileList.ResetList(lstFiles);
                            FileSelectedItem = this.FileList[0];
                            // Selecting the first entry sets MainPdfPath immediately; assigning
                            // the same path again at the end raises no second notification because
                            // the setter ignores equal values.
                            FileSelectedItemChanged(FileSelectedItem); //选择第一个
                            // Widening the column to 200 makes the Word file list visible only in
                            // this multi-file case.
                            FileColWidth = 200;
                            mainPdfPath = FileSelectedItem.DocumentUrl;
                        }

                        // Only XML is searched here; unlike the other cases there is no JSON
                        // fallback.
                        _dataXmlPath = Directory.EnumerateFiles(dir,
                            "*.xml").FirstOrDefault();

                        // Attachments are read only when both the main document and the data XML
                        // exist.
                        if (File.Exists(mainPdfPath) && File.Exists(_dataXmlPath))
                        {
                            var doc = XDocument.Load(_dataXmlPath);
                            // Each /RowData/FileList/File element must contain AnnexName and
                            // FileName children, since their Value is read without a null check.
                            var fileArr = doc.XPathSelectElements("/RowData/FileList/File");
                            if (fileArr != null && fileArr.Count() > 0)
                            {
                                //根据annexId查找对应文件
                                foreach (var item in fileArr)
                                {
                                    var idx = item.XPathSelectElement("AnnexName").Value;
                                    var fileName = item.XPathSelectElement("FileName").Value;
                                    // fullName holds the upper-case extension without the dot,
                                    // e.g. FileName report.pdf gives PDF, which AddAttach uses as
                                    // the format.
                                    var fullName = Path.GetExtension(fileName).TrimStart('.').ToUpper();

                                    // The attachment is expected at the extraction folder plus
                                    // AnnexName plus FileName; with AnnexName 附件1 and FileName
                                    // a.pdf that is ...\附件1\a.pdf.
                                    var filePath1 = _ProjectPath + "\\" + idx + "\\" + fileName;
                                    // Entries whose combined path resolves outside the extraction
                                    // folder, e.g. a FileName of ..\..\x.pdf, are skipped rather
                                    // than added.
                                    if (!IsPathInsideFolder(_ProjectPath, filePath1))
                                        continue;
                                    // The AnnexName text is passed as the type string, not an
                                    // AttachmentType name.
                                    AddAttach(idx, filePath1, fileName, fullName);
                                }
                            }
                        }
                        break;
                    }

                    break;
            }

            // A null, empty or missing path leaves MainPdfPath empty from the reset, so the view
            // shows no main document.
            if (File.Exists(mainPdfPath))
            {
                this.MainPdfPath = mainPdfPath;
            }
         
        }

        /// <summary>
        /// Standard CZB layout: main document and data file from ZhaoBiaoWenjian, then the
        /// TouBiaoQingDan file, then PDFs from YuanJianSaoMiao, Attach and BuYiFuJian, added in
        /// that order so their Idx values follow it. ZhaoBiaoWenjian must exist; the other folders
        /// are checked first. It never changes IsCanExportPdf.
        /// </summary>
        protected string HandleCZB(string projectPath)
        {
            _isZb = true;
            ContentHeader = "标段内容";
            AttachmentHeader = "附件内容";
            this.DisplayName = "公共资源交易标准";
            this.SavePdfFileName = "招标文件";
            //主文件
            var mainPdfPath = Directory.EnumerateFiles(projectPath + "\\OutPut\\ZhaoBiaoWenjian",
                "*.pdf").FirstOrDefault();
            if (string.IsNullOrEmpty(mainPdfPath))
                mainPdfPath = Directory.EnumerateFiles(projectPath + "\\OutPut\\ZhaoBiaoWenjian",
                    "*.docx").FirstOrDefault();
            //xml解析
            _dataXmlPath = Directory.EnumerateFiles(projectPath + "\\OutPut\\ZhaoBiaoWenjian",
                "*.xml").FirstOrDefault();
            if (string.IsNullOrEmpty(_dataXmlPath))
                _dataXmlPath = Directory.EnumerateFiles(projectPath + "\\OutPut\\ZhaoBiaoWenjian",
                    "*.json").FirstOrDefault();

            //投标清单
            var filePath = "";
            // The search order for the TouBiaoQingDan file is XML, JSON, DOCX, DOC; the folder is
            // optional here, unlike in the GDZB branch of Init.
            if (Directory.Exists(projectPath + "\\OutPut\\TouBiaoQingDan"))
            {
                filePath = Directory.EnumerateFiles(projectPath + "\\OutPut\\TouBiaoQingDan",
                    "*.xml").FirstOrDefault();
                if (string.IsNullOrEmpty(filePath))
                    filePath = Directory.EnumerateFiles(projectPath + "\\OutPut\\TouBiaoQingDan",
                        "*.json").FirstOrDefault();
            }

            if (string.IsNullOrEmpty(filePath))
            {
                if (Directory.Exists(projectPath + "\\OutPut\\TouBiaoQingDan"))
                {
                    filePath = Directory.EnumerateFiles(projectPath + "\\OutPut\\TouBiaoQingDan",
                        "*.docx").FirstOrDefault();
                    if (string.IsNullOrEmpty(filePath))
                        filePath = Directory.EnumerateFiles(projectPath + "\\OutPut\\TouBiaoQingDan",
                            "*.doc").FirstOrDefault();
                }
            }

            // The lowercased extension picks the branch; a JSON file is read through its XML form,
            // anything else that isn't a Word file is loaded as XML.
            if (File.Exists(filePath))
            {
                var lowFileName = filePath.ToLower();
                if (lowFileName.EndsWith(".docx"))
                {
                    AddAttach(AttachmentType.XmlFile.ToString(),
                        filePath,
                        "投标清单.docx",
                        "DOCX"
                    );
                }
                else if (lowFileName.EndsWith(".doc"))
                {
                    AddAttach(AttachmentType.XmlFile.ToString(),
                        filePath,
                        "投标清单.doc",
                        "DOC"
                    );
                }
                else
                {
                    var doc = lowFileName.EndsWith(".json") ? JsonHelper.DeserializeXNode(File.ReadAllText(filePath), "root").Root : XElement.Load(filePath);
                    var _tbqdType = XmlHelper.GetXmlAttributeValue(doc, "fmzb");
                    if (string.IsNullOrEmpty(_tbqdType))
                        _tbqdType = XmlHelper.GetXmlAttributeValue(doc, "appversion");
                    if (string.IsNullOrEmpty(_tbqdType))
                        _tbqdType = XmlHelper.GetXmlAttributeValue(doc, "filetype");
                    // Only the XML or JSON branch assigns _isCanPreviewZbqd; a Word file or no
                    // file leaves the flag as it was. The seven values match the GDZB list, so
                    // ccgd.new_v3 and cjzb_lsh are previewable here.
                    _isCanPreviewZbqd = _tbqdType == "ccgd.new" ||
                                        _tbqdType == "ccgd.new_v0" ||
                                        _tbqdType == "ccgd.new_v1" ||
                                        _tbqdType == "ccgd.new_v2" ||
                                        _tbqdType == "cjzb_lsh" ||
                                        _tbqdType == "ccgd.new_v3" ||
                                        _tbqdType == "ccgd.new_v4";

                    var isOldVerTBQD = _tbqdType == "ccgd.new" ||
                                       _tbqdType == "ccgd.new_v0" ||
                                       _tbqdType == "ccgd.new_v1" ||
                                       _tbqdType == "ccgd.new_v2" ||
                                       _tbqdType == "ccgd.new_v4";
                    var extension = Path.GetExtension(filePath);
                    // Labelling follows the older-type rule: e.g. ccgd.new_v1 in a .json file is
                    // listed as 投标清单.xml with format XML, and is previewable since that type is in
                    // the preview set.
                    AddAttach(AttachmentType.XmlFile.ToString(),
                        filePath,
                        "投标清单" + (isOldVerTBQD ? ".xml" : extension),
                        isOldVerTBQD ? "XML" : extension.ToUpper().TrimStart('.')
                    );
                }
            }

            //原件扫描
            if (Directory.Exists(projectPath + "\\OutPut\\YuanJianSaoMiao"))
            {
                // Scanned originals: every name ending in pdf, any case, becomes a YuanJianSaoMiao
                // entry.
                DirectoryInfo folder = new DirectoryInfo(projectPath + "\\OutPut\\YuanJianSaoMiao");
                FileInfo[] files = folder.GetFiles();
                foreach (FileInfo s in files.Where(x => x.Name.ToLower().EndsWith("pdf")))
                {
                    AddAttach(AttachmentType.YuanJianSaoMiao.ToString(), s.FullName, s.Name, "PDF");
                }
            }

            //附件
            if (Directory.Exists(projectPath + "\\OutPut\\Attach"))
            {
                DirectoryInfo folder = new DirectoryInfo(projectPath + "\\OutPut\\Attach");
                FileInfo[] files = folder.GetFiles();
                foreach (FileInfo s in files.Where(x => x.Name.ToLower().EndsWith("pdf")))
                {
                    AddAttach(AttachmentType.附件.ToString(), s.FullName, s.Name, "PDF");
                }
            }

            //补遗附件
            if (Directory.Exists(projectPath + "\\OutPut\\BuYiFuJian"))
            {
                // BuYiFuJian PDFs come last; only this handler reads that folder.
                DirectoryInfo folder = new DirectoryInfo(projectPath + "\\OutPut\\BuYiFuJian");
                FileInfo[] files = folder.GetFiles();
                foreach (FileInfo s in files.Where(x => x.Name.ToLower().EndsWith("pdf")))
                {
                    AddAttach(AttachmentType.BuYiFuJian.ToString(), s.FullName, s.Name, "PDF");
                }
            }

            return mainPdfPath;
        }

        /// <summary>
        /// CZY uses the alternate pair of headers and save name, takes its main document from
        /// ZiLiaoMuLu, and adds PDFs from YuanJianSaoMiao and Attach. It searches no data file, so
        /// _dataXmlPath stays empty after Init, and it adds no TouBiaoQingDan entry.
        /// </summary>
        protected string HandleCZY(string projectPath)
        {
            _isZb = true;
            ContentHeader = "项目部上传";
            AttachmentHeader = "业主上传";
            this.DisplayName = "公共资源监理标准";
            this.SavePdfFileName = "监理资料";
            //主文件
            var mainPdfPath = Directory.EnumerateFiles(projectPath + "\\OutPut\\ZiLiaoMuLu",
                "*.pdf").FirstOrDefault();
            if (string.IsNullOrEmpty(mainPdfPath))
                mainPdfPath = Directory.EnumerateFiles(projectPath + "\\OutPut\\ZiLiaoMuLu",
                    "*.docx").FirstOrDefault();

            //原件扫描
            if (Directory.Exists(projectPath + "\\OutPut\\YuanJianSaoMiao"))
            {
                DirectoryInfo folder = new DirectoryInfo(projectPath + "\\OutPut\\YuanJianSaoMiao");
                FileInfo[] files = folder.GetFiles();
                foreach (FileInfo s in files.Where(x => x.Name.ToLower().EndsWith("pdf")))
                {
                    AddAttach(AttachmentType.YuanJianSaoMiao.ToString(), s.FullName, s.Name, "PDF");
                }
            }

            //附件
            if (Directory.Exists(projectPath + "\\OutPut\\Attach"))
            {
                DirectoryInfo folder = new DirectoryInfo(projectPath + "\\OutPut\\Attach");
                FileInfo[] files = folder.GetFiles();
                foreach (FileInfo s in files.Where(x => x.Name.ToLower().EndsWith("pdf")))
                {
                    AddAttach(AttachmentType.附件.ToString(), s.FullName, s.Name, "PDF");
                }
            }

            return mainPdfPath;
        }

        /// <summary>
        /// FZB reads its main document and data file from ZhaoBiaoWenJian0, then adds PDFs from
        /// YuanJianSaoMiao and Attach; ZhaoBiaoWenJian0 must exist while the other two folders are
        /// optional.
        /// </summary>
        protected string HandleFZB(string projectPath)
        {
            _isZb = true;
            ContentHeader = "标段内容";
            AttachmentHeader = "附件内容";
            this.DisplayName = "公共资源交易标准";
            this.SavePdfFileName = "招标文件";
            //主文件 定稿0
            var mainPdfPath = Directory.EnumerateFiles(projectPath + "\\OutPut\\ZhaoBiaoWenJian0",
                "*.pdf").FirstOrDefault();
            if (string.IsNullOrEmpty(mainPdfPath))
                mainPdfPath = Directory.EnumerateFiles(projectPath + "\\OutPut\\ZhaoBiaoWenJian0",
                    "*.docx").FirstOrDefault();
            //xml解析
            _dataXmlPath = Directory.EnumerateFiles(projectPath + "\\OutPut\\ZhaoBiaoWenJian0",
                "*.xml").FirstOrDefault();
            if (string.IsNullOrEmpty(_dataXmlPath))
                _dataXmlPath = Directory.EnumerateFiles(projectPath + "\\OutPut\\ZhaoBiaoWenJian0",
                    "*.json").FirstOrDefault();

            //原件扫描
            if (Directory.Exists(projectPath + "\\OutPut\\YuanJianSaoMiao"))
            {
                DirectoryInfo folder = new DirectoryInfo(projectPath + "\\OutPut\\YuanJianSaoMiao");
                FileInfo[] files = folder.GetFiles();
                foreach (FileInfo s in files.Where(x => x.Name.ToLower().EndsWith("pdf")))
                {
                    AddAttach(AttachmentType.YuanJianSaoMiao.ToString(), s.FullName, s.Name, "PDF");
                }
            }

            //附件
            if (Directory.Exists(projectPath + "\\OutPut\\Attach"))
            {
                DirectoryInfo folder = new DirectoryInfo(projectPath + "\\OutPut\\Attach");
                FileInfo[] files = folder.GetFiles();
                foreach (FileInfo s in files.Where(x => x.Name.ToLower().EndsWith("pdf")))
                {
                    AddAttach(AttachmentType.附件.ToString(), s.FullName, s.Name, "PDF");
                }
            }

            return mainPdfPath;
        }

        /// <summary>
        /// AZB follows the FZB steps with ZhengShiBanZhaoBiao as the main folder.
        /// </summary>
        protected string HandleAZB(string projectPath)
        {
            _isZb = true;
            ContentHeader = "标段内容";
            AttachmentHeader = "附件内容";
            this.DisplayName = "公共资源交易标准";
            this.SavePdfFileName = "招标文件";
            //主文件 正式版
            var mainPdfPath = Directory.EnumerateFiles(projectPath + "\\OutPut\\ZhengShiBanZhaoBiao",
                "*.pdf").FirstOrDefault();
            if (string.IsNullOrEmpty(mainPdfPath))
                mainPdfPath = Directory.EnumerateFiles(projectPath + "\\OutPut\\ZhengShiBanZhaoBiao",
                    "*.docx").FirstOrDefault();
            //xml解析
            _dataXmlPath = Directory.EnumerateFiles(projectPath + "\\OutPut\\ZhengShiBanZhaoBiao",
                "*.xml").FirstOrDefault();
            if (string.IsNullOrEmpty(_dataXmlPath))
                _dataXmlPath = Directory.EnumerateFiles(projectPath + "\\OutPut\\ZhengShiBanZhaoBiao",
                    "*.json").FirstOrDefault();

            //原件扫描
            if (Directory.Exists(projectPath + "\\OutPut\\YuanJianSaoMiao"))
            {
                DirectoryInfo folder = new DirectoryInfo(projectPath + "\\OutPut\\YuanJianSaoMiao");
                FileInfo[] files = folder.GetFiles();
                foreach (FileInfo s in files.Where(x => x.Name.ToLower().EndsWith("pdf")))
                {
                    AddAttach(AttachmentType.YuanJianSaoMiao.ToString(), s.FullName, s.Name, "PDF");
                }
            }

            //附件
            if (Directory.Exists(projectPath + "\\OutPut\\Attach"))
            {
                DirectoryInfo folder = new DirectoryInfo(projectPath + "\\OutPut\\Attach");
                FileInfo[] files = folder.GetFiles();
                foreach (FileInfo s in files.Where(x => x.Name.ToLower().EndsWith("pdf")))
                {
                    AddAttach(AttachmentType.附件.ToString(), s.FullName, s.Name, "PDF");
                }
            }

            return mainPdfPath;
        }

        /// <summary>
        /// UZB repeats AZB; its folder name differs from AZB's only in letter case.
        /// </summary>
        protected string HandleUZB(string projectPath)
        {
            _isZb = true;
            ContentHeader = "标段内容";
            AttachmentHeader = "附件内容";
            this.DisplayName = "公共资源交易标准";
            this.SavePdfFileName = "招标文件";
            //主文件 正式版
            var mainPdfPath = Directory.EnumerateFiles(projectPath + "\\OutPut\\ZhengShiBanZhaobiao",
                "*.pdf").FirstOrDefault();
            if (string.IsNullOrEmpty(mainPdfPath))
                mainPdfPath = Directory.EnumerateFiles(projectPath + "\\OutPut\\ZhengShiBanZhaobiao",
                    "*.docx").FirstOrDefault();
            //xml解析
            _dataXmlPath = Directory.EnumerateFiles(projectPath + "\\OutPut\\ZhengShiBanZhaobiao",
                "*.xml").FirstOrDefault();
            if (string.IsNullOrEmpty(_dataXmlPath))
                _dataXmlPath = Directory.EnumerateFiles(projectPath + "\\OutPut\\ZhengShiBanZhaobiao",
                    "*.json").FirstOrDefault();

            //原件扫描
            if (Directory.Exists(projectPath + "\\OutPut\\YuanJianSaoMiao"))
            {
                DirectoryInfo folder = new DirectoryInfo(projectPath + "\\OutPut\\YuanJianSaoMiao");
                FileInfo[] files = folder.GetFiles();
                foreach (FileInfo s in files.Where(x => x.Name.ToLower().EndsWith("pdf")))
                {
                    AddAttach(AttachmentType.YuanJianSaoMiao.ToString(), s.FullName, s.Name, "PDF");
                }
            }

            //附件
            if (Directory.Exists(projectPath + "\\OutPut\\Attach"))
            {
                DirectoryInfo folder = new DirectoryInfo(projectPath + "\\OutPut\\Attach");
                FileInfo[] files = folder.GetFiles();
                foreach (FileInfo s in files.Where(x => x.Name.ToLower().EndsWith("pdf")))
                {
                    AddAttach(AttachmentType.附件.ToString(), s.FullName, s.Name, "PDF");
                }
            }

            return mainPdfPath;
        }

        /// <summary>
        /// BZB follows the FZB steps with DianZiHuaDingGao as the main folder.
        /// </summary>
        protected string HandleBZB(string projectPath)
        {
            _isZb = true;
            ContentHeader = "标段内容";
            AttachmentHeader = "附件内容";
            this.DisplayName = "公共资源交易标准";
            this.SavePdfFileName = "招标文件";
            //主文件 电子化定稿
            var mainPdfPath = Directory.EnumerateFiles(projectPath + "\\OutPut\\DianZiHuaDingGao",
                "*.pdf").FirstOrDefault();
            if (string.IsNullOrEmpty(mainPdfPath))
                mainPdfPath = Directory.EnumerateFiles(projectPath + "\\OutPut\\DianZiHuaDingGao",
                    "*.docx").FirstOrDefault();
            //xml解析
            _dataXmlPath = Directory.EnumerateFiles(projectPath + "\\OutPut\\DianZiHuaDingGao",
                "*.xml").FirstOrDefault();
            if (string.IsNullOrEmpty(_dataXmlPath))
                _dataXmlPath = Directory.EnumerateFiles(projectPath + "\\OutPut\\DianZiHuaDingGao",
                    "*.json").FirstOrDefault();

            //原件扫描
            if (Directory.Exists(projectPath + "\\OutPut\\YuanJianSaoMiao"))
            {
                DirectoryInfo folder = new DirectoryInfo(projectPath + "\\OutPut\\YuanJianSaoMiao");
                FileInfo[] files = folder.GetFiles();
                foreach (FileInfo s in files.Where(x => x.Name.ToLower().EndsWith("pdf")))
                {
                    AddAttach(AttachmentType.YuanJianSaoMiao.ToString(), s.FullName, s.Name, "PDF");
                }
            }

            //附件
            if (Directory.Exists(projectPath + "\\OutPut\\Attach"))
            {
                DirectoryInfo folder = new DirectoryInfo(projectPath + "\\OutPut\\Attach");
                FileInfo[] files = folder.GetFiles();
                foreach (FileInfo s in files.Where(x => x.Name.ToLower().EndsWith("pdf")))
                {
                    AddAttach(AttachmentType.附件.ToString(), s.FullName, s.Name, "PDF");
                }
            }

            return mainPdfPath;
        }

        /// <summary>
        /// RZB repeats BZB with the folder written DianziHuaDingGao.
        /// </summary>
        protected string HandleRZB(string projectPath)
        {
            _isZb = true;
            ContentHeader = "标段内容";
            AttachmentHeader = "附件内容";
            this.DisplayName = "公共资源交易标准";
            this.SavePdfFileName = "招标文件";
            //主文件 电子化定稿
            var mainPdfPath = Directory.EnumerateFiles(projectPath + "\\OutPut\\DianziHuaDingGao",
                "*.pdf").FirstOrDefault();
            if (string.IsNullOrEmpty(mainPdfPath))
                mainPdfPath = Directory.EnumerateFiles(projectPath + "\\OutPut\\DianziHuaDingGao",
                    "*.docx").FirstOrDefault();
            //xml解析
            _dataXmlPath = Directory.EnumerateFiles(projectPath + "\\OutPut\\DianziHuaDingGao",
                "*.xml").FirstOrDefault();
            if (string.IsNullOrEmpty(_dataXmlPath))
                _dataXmlPath = Directory.EnumerateFiles(projectPath + "\\OutPut\\DianziHuaDingGao",
                    "*.json").FirstOrDefault();

            //原件扫描
            if (Directory.Exists(projectPath + "\\OutPut\\YuanJianSaoMiao"))
            {
                DirectoryInfo folder = new DirectoryInfo(projectPath + "\\OutPut\\YuanJianSaoMiao");
                FileInfo[] files = folder.GetFiles();
                foreach (FileInfo s in files.Where(x => x.Name.ToLower().EndsWith("pdf")))
                {
                    AddAttach(AttachmentType.YuanJianSaoMiao.ToString(), s.FullName, s.Name, "PDF");
                }
            }

            //附件
            if (Directory.Exists(projectPath + "\\OutPut\\Attach"))
            {
                DirectoryInfo folder = new DirectoryInfo(projectPath + "\\OutPut\\Attach");
                FileInfo[] files = folder.GetFiles();
                foreach (FileInfo s in files.Where(x => x.Name.ToLower().EndsWith("pdf")))
                {
                    AddAttach(AttachmentType.附件.ToString(), s.FullName, s.Name, "PDF");
                }
            }

            return mainPdfPath;
        }

        /// <summary>
        /// QZB follows the CZB order without BuYiFuJian and without a Word fallback for
        /// TouBiaoQingDan: only XML or JSON is accepted there, and that folder is optional.
        /// </summary>
        protected string HandleQZB(string projectPath)
        {
            _isZb = true;
            ContentHeader = "标段内容";
            AttachmentHeader = "附件内容";
            this.DisplayName = "公共资源交易标准";
            this.SavePdfFileName = "招标文件";
            //主文件
            var mainPdfPath = Directory.EnumerateFiles(projectPath + "\\OutPut\\ZhaoBiaoWenJian",
                "*.pdf").FirstOrDefault();
            if (string.IsNullOrEmpty(mainPdfPath))
                mainPdfPath = Directory.EnumerateFiles(projectPath + "\\OutPut\\ZhaoBiaoWenJian",
                    "*.docx").FirstOrDefault();
            //xml解析
            _dataXmlPath = Directory.EnumerateFiles(projectPath + "\\OutPut\\ZhaoBiaoWenJian",
                "*.xml").FirstOrDefault();
            if (string.IsNullOrEmpty(_dataXmlPath))
                _dataXmlPath = Directory.EnumerateFiles(projectPath + "\\OutPut\\ZhaoBiaoWenJian",
                    "*.json").FirstOrDefault();

            //投标清单
            var filePath = "";
            if (Directory.Exists(projectPath + "\\OutPut\\TouBiaoQingDan"))
            {
                filePath = Directory.EnumerateFiles(projectPath + "\\OutPut\\TouBiaoQingDan",
                    "*.xml").FirstOrDefault();
                if (string.IsNullOrEmpty(filePath))
                    filePath = Directory.EnumerateFiles(projectPath + "\\OutPut\\TouBiaoQingDan",
                        "*.json").FirstOrDefault();
            }

            // A folder with neither XML nor JSON leaves filePath null here, and File.Exists(null)
            // is false, so nothing is added.
            if (File.Exists(filePath))
            {
                // Same conversion as in Init: JSON is read through an XML tree rooted at root, XML
                // is loaded directly.
                var doc = filePath.ToLower().EndsWith(".json") ? JsonHelper.DeserializeXNode(File.ReadAllText(filePath), "root").Root : XElement.Load(filePath);
                var _tbqdType = XmlHelper.GetXmlAttributeValue(doc, "fmzb");
                if (string.IsNullOrEmpty(_tbqdType))
                    _tbqdType = XmlHelper.GetXmlAttributeValue(doc, "appversion");
                if (string.IsNullOrEmpty(_tbqdType))
                    _tbqdType = XmlHelper.GetXmlAttributeValue(doc, "filetype");
                // This list has six values, leaving out ccgd.new_v3, so a ccgd.new_v3 file is
                // previewable under CZB but not under QZB: its format is its own extension and the
                // flag is false.
                _isCanPreviewZbqd = _tbqdType == "ccgd.new" ||
                                    _tbqdType == "ccgd.new_v0" ||
                                    _tbqdType == "ccgd.new_v1" ||
                                    _tbqdType == "ccgd.new_v2" ||
                                    _tbqdType == "cjzb_lsh" ||
                                    _tbqdType == "ccgd.new_v4";
                var extension = Path.GetExtension(filePath);
                var isOldVerTBQD = _tbqdType == "ccgd.new" ||
                                   _tbqdType == "ccgd.new_v0" ||
                                   _tbqdType == "ccgd.new_v1" ||
                                   _tbqdType == "ccgd.new_v2" ||
                                   _tbqdType == "ccgd.new_v4";
                AddAttach(AttachmentType.XmlFile.ToString(),
                    filePath,
                    "投标清单" + (isOldVerTBQD ? ".xml" : extension),
                    isOldVerTBQD ? "XML" : extension.ToUpper().TrimStart('.')
                );
            }

            //原件扫描
            if (Directory.Exists(projectPath + "\\OutPut\\YuanJianSaoMiao"))
            {
                DirectoryInfo folder = new DirectoryInfo(projectPath + "\\OutPut\\YuanJianSaoMiao");
                FileInfo[] files = folder.GetFiles();
                foreach (FileInfo s in files.Where(x => x.Name.ToLower().EndsWith("pdf")))
                {
                    AddAttach(AttachmentType.YuanJianSaoMiao.ToString(), s.FullName, s.Name, "PDF");
                }
            }

            //附件
            if (Directory.Exists(projectPath + "\\OutPut\\Attach"))
            {
                DirectoryInfo folder = new DirectoryInfo(projectPath + "\\OutPut\\Attach");
                FileInfo[] files = folder.GetFiles();
                foreach (FileInfo s in files.Where(x => x.Name.ToLower().EndsWith("pdf")))
                {
                    AddAttach(AttachmentType.附件.ToString(), s.FullName, s.Name, "PDF");
                }
            }

            return mainPdfPath;
        }

        /// <summary>
        /// QZY repeats CZY: the same headers, a ZiLiaoMuLu main document, and PDFs from
        /// YuanJianSaoMiao and Attach.
        /// </summary>
        protected string HandleQZY(string projectPath)
        {
            _isZb = true;
            ContentHeader = "项目部上传";
            AttachmentHeader = "业主上传";
            this.DisplayName = "公共资源监理标准";
            this.SavePdfFileName = "监理资料";
            //主文件
            var mainPdfPath = Directory.EnumerateFiles(projectPath + "\\OutPut\\ZiLiaoMuLu",
                "*.pdf").FirstOrDefault();
            if (string.IsNullOrEmpty(mainPdfPath))
                mainPdfPath = Directory.EnumerateFiles(projectPath + "\\OutPut\\ZiLiaoMuLu",
                    "*.docx").FirstOrDefault();

            //原件扫描
            if (Directory.Exists(projectPath + "\\OutPut\\YuanJianSaoMiao"))
            {
                DirectoryInfo folder = new DirectoryInfo(projectPath + "\\OutPut\\YuanJianSaoMiao");
                FileInfo[] files = folder.GetFiles();
                foreach (FileInfo s in files.Where(x => x.Name.ToLower().EndsWith("pdf")))
                {
                    AddAttach(AttachmentType.YuanJianSaoMiao.ToString(), s.FullName, s.Name, "PDF");
                }
            }

            //附件
            if (Directory.Exists(projectPath + "\\OutPut\\Attach"))
            {
                DirectoryInfo folder = new DirectoryInfo(projectPath + "\\OutPut\\Attach");
                FileInfo[] files = folder.GetFiles();
                foreach (FileInfo s in files.Where(x => x.Name.ToLower().EndsWith("pdf")))
                {
                    AddAttach(AttachmentType.附件.ToString(), s.FullName, s.Name, "PDF");
                }
            }

            return mainPdfPath;
        }

        /// <summary>
        /// YCZB takes the first folder whose name starts with 附件 at the top of the extraction
        /// folder and picks its first PDF, else DOCX, and its first XML, else JSON. With no such
        /// folder the result is empty.
        /// </summary>
        protected string HandleYCZB(string projectPath)
        {
            _isZb = true;
            ContentHeader = "标段内容";
            AttachmentHeader = "附件内容";
            this.DisplayName = "公共资源交易标准";
            this.SavePdfFileName = "招标文件";
            //主文件
            List<string> lstDir = Directory.GetDirectories(projectPath, "附件*").ToList

                ();
            string mainPdfPath = "";
            foreach (var dir in lstDir)
            {
                // mainPdfPath is reassigned inside the loop, but the break below means it is set
                // at most once.
                mainPdfPath = Directory.EnumerateFiles(dir,
                    "*.pdf").FirstOrDefault();
                if (string.IsNullOrEmpty(mainPdfPath))
                    mainPdfPath = Directory.EnumerateFiles(dir,
                        "*.docx").FirstOrDefault();
                //xml解析
                _dataXmlPath = Directory.EnumerateFiles(dir,
                    "*.xml").FirstOrDefault();
                if (string.IsNullOrEmpty(_dataXmlPath))
                    _dataXmlPath = Directory.EnumerateFiles(dir,
                        "*.json").FirstOrDefault();

                // Attachments are listed from the data file only when both files exist; the data
                // file is loaded with XDocument, as XML.
                if (File.Exists(mainPdfPath) && File.Exists(_dataXmlPath))
                {
                    var doc = XDocument.Load(_dataXmlPath);

                    var fileArr = doc.XPathSelectElements("/RowData/FileList/File");
                    if (fileArr != null && fileArr.Count() > 0)
                    {
                        //根据annexId查找对应文件
                        foreach (var item in fileArr)
                        {
                            var idx = item.XPathSelectElement("AnnexName").Value;
                            var fileName = item.XPathSelectElement("FileName").Value;
                            // fullName is the upper-case extension without its dot and becomes the
                            // attachment format.
                            var fullName = Path.GetExtension(fileName).TrimStart('.').ToUpper();

                            // Each File element maps to the extraction folder plus AnnexName plus
                            // FileName; paths leaving the folder are skipped and the AnnexName
                            // text becomes the type string.
                            var filePath = projectPath + "\\" + idx + "\\" + fileName;
                            if (!IsPathInsideFolder(projectPath, filePath))
                                continue;
                            AddAttach(idx, filePath, fileName, fullName);
                        }
                    }
                }

                // The unconditional break limits the search to the first matching folder.
                break;
            }


            return mainPdfPath;
        }

        /// <summary>
        /// RTB takes its main document and data file from TouBiaoWenJian and PDFs from Attach, with
        /// no scans and no TouBiaoQingDan entry.
        /// </summary>
        protected string HandleRTB(string projectPath)
        {
            _isZb = false;
            ContentHeader = "标段内容";
            AttachmentHeader = "附件内容";
            this.DisplayName = "公共资源电子化定稿";
            this.SavePdfFileName = "招标文件";
            //主文件
            var mainPdfPath = Directory.EnumerateFiles(projectPath + "\\OutPut\\TouBiaoWenJian",
                "*.pdf").FirstOrDefault();
            if (string.IsNullOrEmpty(mainPdfPath))
                mainPdfPath = Directory.EnumerateFiles(projectPath + "\\OutPut\\TouBiaoWenJian",
                    "*.docx").FirstOrDefault();
            //xml解析
            _dataXmlPath = Directory.EnumerateFiles(projectPath + "\\OutPut\\TouBiaoWenJian",
                "*.xml").FirstOrDefault();
            if (string.IsNullOrEmpty(_dataXmlPath))
                _dataXmlPath = Directory.EnumerateFiles(projectPath + "\\OutPut\\TouBiaoWenJian",
                    "*.json").FirstOrDefault();
            //附件
            if (Directory.Exists(projectPath + "\\OutPut\\Attach"))
            {
                DirectoryInfo folder = new DirectoryInfo(projectPath + "\\OutPut\\Attach");
                FileInfo[] files = folder.GetFiles();
                foreach (FileInfo s in files.Where(x => x.Name.ToLower().EndsWith("pdf")))
                {
                    AddAttach(AttachmentType.附件.ToString(), s.FullName, s.Name, "PDF");
                }
            }

            return mainPdfPath;
        }

        /// <summary>
        /// Path shown in the main preview; set by Init and FileSelectedItemChanged, and copied out
        /// by SaveMainPdf. It may point to a DOCX when a folder has no PDF.
        /// </summary>
        private string _mainPdfPath;

        public string MainPdfPath
        {
            get { return this._mainPdfPath; }
            set
            {
                if (String.Equals(this._mainPdfPath, value, StringComparison.Ordinal))
                    return;
                this._mainPdfPath = value;
                NotifyOfPropertyChange(() => this.MainPdfPath);
            }
        }

        /// <summary>
        /// Attachment entries in insertion order; AddAttach relies on its count for each Idx, so
        /// entries are only appended, and Init clears it before a load.
        /// </summary>
        private ThreadSafeObservableCollection<AttachmentFileInfo> _attachList;

        public ThreadSafeObservableCollection<AttachmentFileInfo> AttachList
        {
            get { return this._attachList; }
            set
            {
                if (Equals(_attachList, value)) return;
                _attachList = value;
                NotifyOfPropertyChange(() => AttachList);
            }
        }

        /// <summary>
        /// Appends one entry whose Idx is the list count before adding, so entries get 0, 1, 2 and
        /// so on, the key DownLoadFile searches by. PDF, DOCX and DOC are always previewable; XML,
        /// JSON and DAT take the current _isCanPreviewZbqd; any other or null format is not. Format
        /// matching is case-insensitive, e.g. json with the flag false is not previewable.
        /// </summary>
        protected void AddAttach(string fileTypeStr, string fullName, string fileName, string fileFormat)
        {
            var attachmentInfo = new AttachmentFileInfo
            {
                Idx = AttachList.Count.ToString(),
                FileTypeStr = fileTypeStr,
                FullFilePath = fullName,
                FileName = fileName,
                FileFormat = fileFormat,
                CanChangeFileType = false,
                IsCanPreview =
                    (fileFormat?.ToUpper() == "PDF") || fileFormat?.ToUpper() == "DOCX" ||
                    fileFormat?.ToUpper() == "DOC" ||
                    ((fileFormat?.ToUpper() == "XML" || fileFormat?.ToUpper() == "JSON" ||
                      fileFormat?.ToUpper() == "DAT")
                        ? _isCanPreviewZbqd
                        : false),
            };

            // The entry is appended after its Idx is computed, so the count always equals the next
            // index.
            AttachList.Add(attachmentInfo);
        }

        private static bool IsPathInsideFolder(string baseFolder, string path)
        {
            try
            {
                // Both paths are normalised with GetFullPath, and the base gets exactly one
                // trailing separator so that C:\a\b does not accept C:\a\bc\x. The comparison
                // ignores case.
                var basePath = Path.GetFullPath(baseFolder).TrimEnd('\\', '/') + Path.DirectorySeparatorChar;
                var fullPath = Path.GetFullPath(path);
                // Example: base C:\t\g and path C:\t\g\附件1\..\..\x.pdf normalise to C:\t\g\ and
                // C:\t\x.pdf, so the result is false.
                return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                // Any exception from path normalisation, such as invalid characters, counts as
                // outside.
                return false;
            }
        }

        /// <summary>
        /// Offers SavePdfFileName plus .pdf in a save dialog, which writes the chosen path back
        /// through ref. MainPdfPath is then copied there, overwriting an existing file, and the
        /// user may open the target folder.
        /// </summary>
        public void SaveMainPdf()
        {
            string targetFile = SavePdfFileName;

            if (this.MessageBoxService.ShowSaveFileDialog(SavePdfFileName + ".pdf", ref targetFile, ""))
            {
                File.Copy(MainPdfPath, targetFile, true);
                // The answer decides whether the shell opens the folder containing the saved copy.
                if (this.MessageBoxService.YesNo("是否打开保存文件夹?"))
                    Process.Start(Path.GetDirectoryName(targetFile));
            }
        }

        /// <summary>
        /// Empty here; derived classes override it to preview the entry for the given idx.
        /// </summary>
        public virtual void ShowPreview(string idx)
        {
        }

        /// <summary>
        /// Finds the attachment by the Idx that AddAttach assigned and returns silently if none
        /// matches.
        /// </summary>
        public void DownLoadFile(string idx)
        {
            var fileInfo = AttachList.FirstOrDefault(f => f.Idx == idx);
            if (fileInfo == null)
                return;
            var extension = Path.GetExtension(fileInfo.FileName);

            var fileFormat = string.Empty;
            // A non-Default FileType gives its enum name plus 文件 plus the extension, e.g.
            // YuanJianSaoMiao and a.pdf give YuanJianSaoMiao文件.pdf; Default gives 附件.pdf.
            if (fileInfo.FileType != AttachmentType.Default)
            {
                fileFormat = fileInfo.FileType + $"文件{extension}";
            }
            else
            {
                fileFormat = $"附件{extension}";
            }

            // The entry's own file name is the starting value and receives the chosen path.
            var fileName = fileInfo.FileName;

            if (this.MessageBoxService.ShowSaveFileDialog(fileFormat, ref fileName, ""))
            {
                // Copying runs on a new thread after the dialog closes, and the missing-file
                // warning and the folder prompt are raised from that thread.
                var th = new Thread(() =>
                {
                    var file_type = fileInfo.FileType.ToString();
                    var filepath = fileInfo.FullFilePath;
                    // The source is checked again at copy time; if it has gone, a warning is shown
                    // and nothing is copied.
                    if (File.Exists(filepath))
                    {
                        // The copy overwrites an existing target file.
                        File.Copy(filepath, fileName, true);
                    }
                    else
                    {
                        this.MessageBoxService.Warning("文件不存在");
                        return;
                    }

                    if (this.MessageBoxService.YesNo("是否打开保存文件夹?"))
                        Process.Start(Path.GetDirectoryName(fileName));
                });
                th.Start();
            }
        }
    }
}
