/*
 * Backs a WPF dialog that gathers, previews and submits the data held in one ZbjgggInfo object.
 * Init must run first: it loads one or two XML data files and fills a new ZbjgggInfo from them,
 * including prices, people and cost totals read from a separate XML file. It sets row heights and
 * visibilities for the view, and then lets a ZbjgggInfo.json saved in the project's postData
 * folder replace the whole object. The attachment commands copy files the user picks into that
 * postData folder and keep only their names on ZbjgggInfo. SaveZbjg checks the data, builds a PDF
 * through GenerateExcel, adds further PDFs and passes everything to TorreTecManager and
 * BaseInfoCheck. Closing the dialog writes the JSON back when IsZb is true.
 */
using Caliburn.Micro;
using FileVerification.Business;
using FileVerification.Business.DataManager;
using FileVerification.Business.TorreTec;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using Zenrefen.BaseInfoCheck;
using Helper = FileVerification.Common.Helper;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Xml.Linq;
using System.Xml.XPath;

namespace FileVerification.WPF.ViewModel
{
    /// <summary>
    /// Most commands here dereference ZbjgggInfo, tempDir or currentZbztbFilePath, and all three
    /// stay null until Init runs, so Init has to be called before the view's commands are used.
    /// </summary>
    public class ZbjgggDetailViewModel : BaseViewModel
    {
        /// <summary>
        /// Both drop-down sources start with an empty string, so the view can show no selection.
        /// Init later sets ZbjgggInfo.Zblx to one of the two middle entries of ZblxList.
        /// </summary>
        public ZbjgggDetailViewModel(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(windowManager, messageBoxService)
        {
            // The save button caption depends on which post version TorreTecManager reports.
            BtnSaveText = TorreTecManager.IsNewPostVersion ? "保存" : "SaveText";
            ZbfsList.ResetList(new List<string>() { "", "Zbfs1", "Zbfs2", "Zbfs3" });
            ZblxList.ResetList(new List<string>() { "", "电子招标", "线下招标", "Zblx3" });
        }
        private int _BjbhHeight = 30;
        /// <summary>
        /// Each property setter in this class returns early when the new value equals the stored
        /// one. OnPropertyChanged is therefore raised only on a real change, and the repeated
        /// assignments Init makes on every call notify the view only when something differs.
        /// </summary>
        public int BjbhHeight
        {
            get { return this._BjbhHeight; }
            set
            {
                if (_BjbhHeight == value)
                {
                    return;
                }
                this._BjbhHeight = value; this.OnPropertyChanged("BjbhHeight");
            }
        }
        private int _BdhHeight = 30;
        public int BdhHeight
        {
            get { return this._BdhHeight; }
            set
            {
                if (_BdhHeight == value)
                {
                    return;
                }
                this._BdhHeight = value; this.OnPropertyChanged("BdhHeight");
            }
        }
        private int _ZbrHeight = 30;
        public int ZbrHeight
        {
            get { return this._ZbrHeight; }
            set
            {
                if (_ZbrHeight == value)
                {
                    return;
                }
                this._ZbrHeight = value;
                this.OnPropertyChanged("ZbrHeight");
            }
        }
        private int _XmfzrHeight = 30;
        public int XmfzrHeight
        {
            get { return this._XmfzrHeight; }
            set
            {
                if (_XmfzrHeight == value)
                {
                    return;
                }
                this._XmfzrHeight = value; this.OnPropertyChanged("XmfzrHeight");
            }
        }
        private int _XflHeight = 30;
        public int XflHeight
        {
            get { return this._XflHeight; }
            set
            {
                if (_XflHeight == value)
                {
                    return;
                }
                this._XflHeight = value; this.OnPropertyChanged("XflHeight");
            }
        }
        private int _ZhongbjHeight = 30;
        public int ZhongbjHeight
        {
            get { return this._ZhongbjHeight; }
            set
            {
                if (_ZhongbjHeight == value)
                {
                    return;
                }
                this._ZhongbjHeight = value; this.OnPropertyChanged("ZhongbjHeight");
            }
        }
        /// <summary>
        /// Init switches this label to a longer one, and sets ZhongbjHeight to 80, when IsZb is
        /// true and the root element of the first XML file is QLZFYWBid.
        /// </summary>
        private string _ZhongbjTitle = "中标价：";
        public string ZhongbjTitle
        {
            get { return this._ZhongbjTitle; }
            set
            {
                if (_ZhongbjTitle == value)
                {
                    return;
                }
                this._ZhongbjTitle = value; this.OnPropertyChanged("ZhongbjTitle");
            }
        }

        /// <summary>
        /// Apart from labelling the row, this text with its trailing full-width colon trimmed is
        /// used in SaveZbjg's warning and as the initial directory string passed to the open-file
        /// dialog in SelectQdFile. Init resets it on every call, and only some MasterVersion
        /// prefixes replace it.
        /// </summary>
        private string _QdFileTitle = "电子合同：";
        public string QdFileTitle
        {
            get { return this._QdFileTitle; }
            set
            {
                if (_QdFileTitle == value)
                {
                    return;
                }
                this._QdFileTitle = value; this.OnPropertyChanged("QdFileTitle");
            }
        }

        /// <summary>
        /// Turned off in Init in the same case that changes ZhongbjTitle, and left on otherwise.
        /// </summary>
        private bool _ZhongbjNumberTextVisible = true;
        public bool ZhongbjNumberTextVisible
        {
            get { return this._ZhongbjNumberTextVisible; }
            set
            {
                if (_ZhongbjNumberTextVisible == value)
                {
                    return;
                }
                this._ZhongbjNumberTextVisible = value; this.OnPropertyChanged("ZhongbjNumberTextVisible");
            }
        }
        private ThreadSafeObservableCollection<string> zbfsLst = new ThreadSafeObservableCollection<string>();
        public ThreadSafeObservableCollection<string> ZbfsList
        {
            get { return zbfsLst; }
            set
            {
                if (Object.Equals(zbfsLst, value))
                {
                    return;
                }
                zbfsLst = value;
                OnPropertyChanged("ZbfsList");
            }
        }
        private ThreadSafeObservableCollection<string> ZbLxLst = new ThreadSafeObservableCollection<string>();
        public ThreadSafeObservableCollection<string> ZblxList
        {
            get { return ZbLxLst; }
            set
            {
                if (Object.Equals(ZbLxLst, value))
                {
                    return;
                }
                ZbLxLst = value;
                OnPropertyChanged("ZblxList");
            }
        }
        /// <summary>
        /// Init shows the GenerateZbtzs command only when IsZb is true and collapses it otherwise.
        /// </summary>
        private Visibility _GenerateZbtzsVisible = Visibility.Visible;
        public Visibility GenerateZbtzsVisible
        {
            get { return _GenerateZbtzsVisible; }
            set
            {
                if (_GenerateZbtzsVisible == value)
                {
                    return;
                }
                _GenerateZbtzsVisible = value;
                this.OnPropertyChanged("GenerateZbtzsVisible");
            }
        }
        private string btnSaveText = "保存";
        public string BtnSaveText
        {
            get { return btnSaveText; }
            set
            {
                if (string.Equals(btnSaveText, value, StringComparison.Ordinal))
                {
                    return;
                }
                btnSaveText = value;
                this.OnPropertyChanged("BtnSaveText");
            }
        }

        /// <summary>
        /// Full path of the PDF returned by TorreTecManager.GetDzHt. Init clears it. SaveZbjg
        /// fetches it only while it is empty, and PreviewDzht fetches it also when the file no
        /// longer exists, so one fetch is reused by later calls in the same dialog.
        /// </summary>
        private string _DzHtFileName;
        public string DzHtFileName
        {
            get { return this._DzHtFileName; }
            set
            {
                if (_DzHtFileName == value)
                {
                    return;
                }
                this._DzHtFileName = value; this.OnPropertyChanged("DzHtFileName");
            }
        }
        /// <summary>
        /// Visible only when IsZb is false and ZbjgggInfo.TemplateType is "3.2", checked after the
        /// saved JSON may have replaced ZbjgggInfo.
        /// </summary>
        private Visibility _DzHtFileNameVisible = Visibility.Collapsed;
        public Visibility DzHtFileNameVisible
        {
            get { return _DzHtFileNameVisible; }
            set
            {
                if (_DzHtFileNameVisible == value)
                {
                    return;
                }
                this._DzHtFileNameVisible = value; this.OnPropertyChanged("DzHtFileNameVisible");
            }
        }
        /// <summary>
        /// Visible only when TemplateType is one of SgTemplateProjectFileListType. Only the
        /// IsZb-false path of Init assigns TemplateType, unless the loaded JSON carries it.
        /// </summary>
        private Visibility _IsShowGclqdReportPreview = Visibility.Collapsed;
        public Visibility IsShowGclqdReportPreview
        {
            get { return _IsShowGclqdReportPreview; }
            set
            {
                if (_IsShowGclqdReportPreview == value)
                {
                    return;
                }
                this._IsShowGclqdReportPreview = value; this.OnPropertyChanged("IsShowGclqdReportPreview");
            }
        }
        /// <summary>
        /// Root element names compared with ZbjgggInfo.TemplateName when Init chooses Zblx.
        /// QLZFYWBid and CWKJYWBid in this list are also checked by name later in Init.
        /// </summary>
        private string[] DzZbTemplateNames = new string[] { "TemplateName01", "TemplateName02", "TemplateName03", "TemplateName04", "TemplateName05", "TemplateName06", "TemplateName07", "QLZFYWBid", "TemplateName09", "TemplateName10", "CWKJYWBid" };
        /// <summary>
        /// zbDataXdoc is reloaded on every Init. tbDataDoc is loaded only when IsZb is false, and
        /// otherwise keeps whatever an earlier Init left, or null. It is still passed to GetDzHt
        /// from PreviewDzht in either case.
        /// </summary>
        private XDocument zbDataXdoc;
        private XDocument tbDataDoc;
        private string gclqd_tbztb_filepath = "";
        /// <summary>
        /// The TemplateType values for which the process-report preview is offered and for which
        /// SaveZbjg renders that report itself instead of using an uploaded file.
        /// </summary>
        private string[] SgTemplateProjectFileListType = new string[] { "4.2", "4.7" };
        /// <summary>
        /// zbztb_currentFileName is the target name handed to ZipHelper when IsZb is true and one
        /// of the two files checked by BaseInfoCheck.CheckFileData. currentZbztbFilePath is the
        /// folder that holds postData.
        /// </summary>
        private string zbztb_currentFileName;
        private string tbztb_currentfilePath;
        private string currentZbztbFilePath;
        /// <summary>
        /// True only when IsZb is true and the root element is CWKJYWBid. It shows the YgjjQd row
        /// and gates sending that file's content in SaveZbjg.
        /// </summary>
        private bool isCqHt;
        private bool IsZb;
        /// <summary>
        /// A fresh GUID folder per Init under the application's zbjggg folder. Every PDF and
        /// spreadsheet this class generates goes here, so files from one dialog never collide with
        /// another's.
        /// </summary>
        private string tempDir;
        private string gclqdDataFilePath;
        private string gclqd_zbztb_filepath;
        private int jlHeight;
        private int sgHeight;
        /// <summary>
        /// The order matters. Fields are reset, the XML is loaded, a new ZbjgggInfo is filled from
        /// the XML (and, when IsZb is false, from the second and cost XML files), the layout is
        /// sized, and then LoadZbjggInfo may swap in a saved object. The last block sizes rows
        /// again from the root element name and from whatever Zhongbj the final object holds.
        /// </summary>
        public void Init(bool isZb, string zbDataXmlPath, string tbdataXmlPath, string tbgclqdXmlPath, string zbgclqdXmlPath, string currentFileName, string currentFilePath, string tbFilePath)
        {
            this.DzHtFileName = "";
            this.QdFileTitle = "电子合同：";
            QdFileTemplateDownloadVisible = Visibility.Collapsed;
            isCqHt = false;
            zbztb_currentFileName = currentFileName;
            tbztb_currentfilePath = tbFilePath;
            currentZbztbFilePath = currentFilePath;
            // XDocument.Load throws on a missing or malformed file. Init then stops part-way, with
            // the fields above already reset and the new paths stored.
            zbDataXdoc = XDocument.Load(zbDataXmlPath);
            gclqd_tbztb_filepath = tbgclqdXmlPath;
            gclqd_zbztb_filepath = zbgclqdXmlPath;
            IsZb = isZb;
            if (!IsZb)
            {
                tbDataDoc = XDocument.Load(tbdataXmlPath);
            }
            // For IsZb false this 0 for QdFileHeight is provisional, because the MasterVersion
            // check further down sets QdFileHeight again.
            YCZBHeight = isZb ? 30 : 0;
            QdFileHeight = isZb ? 30 : 0;
            this.GenerateZbtzsVisible = isZb ? Visibility.Visible : Visibility.Collapsed;
            // Directory.CreateDirectory also creates the intermediate zbjggg folder when it is
            // missing, so the first Init on a machine works without setup.
            string tmpDir = Guid.NewGuid().ToString();
            tempDir = AppDomain.CurrentDomain.BaseDirectory + @"zbjggg\" + tmpDir;
            if (!Directory.Exists(tempDir))
            {
                Directory.CreateDirectory(tempDir);
            }
            gclqdDataFilePath = tbgclqdXmlPath;
            // Every lookup below ends in ?.Value, so a missing element leaves the field null
            // instead of throwing. XPathSelectElement returns the first match in document order,
            // so with several EnterpriseInfo elements of Type 3 only the first name is used.
            ZbjgggInfo = new ZbjgggInfo();
            ZbjgggInfo.Bjbh = zbDataXdoc.XPathSelectElement(@"//TenderInfo/BulletinCode")?.Value;
            ZbjgggInfo.Bdh = zbDataXdoc.XPathSelectElement(@"//TenderInfo/ANBAConstructionCode")?.Value;
            ZbjgggInfo.Xmmc = zbDataXdoc.XPathSelectElement("//ProjectInfo/ProjectName")?.Value;
            ZbjgggInfo.Zbfs = zbDataXdoc.XPathSelectElement(@"//TenderInfo/TenderScope/TenderType")?.Value;
            // A second location for the name is tried only when the first gives null or an empty
            // string.
            if (string.IsNullOrEmpty(ZbjgggInfo.Xmmc))
            {
                ZbjgggInfo.Xmmc = zbDataXdoc.XPathSelectElement(@"//TenderBidInfo/TENDERPROP/PROJNAME")?.Value;
            }
            ZbjgggInfo.Zbr = zbDataXdoc.XPathSelectElement(@"//ProjectInfo/EnterpriseInfo[@Type='3']/Name")?.Value;
            ZbjgggInfo.Zbdl = zbDataXdoc.XPathSelectElement("//RemindVerifyInfo/TendererInfo/EnterpriseInfo/Name")?.Value;
            // MasterVersion is read once and drives Zblx, the Wjlx choice, the price scaling and
            // the QdFile row below.
            string templateType = XmlHelper.GetXmlAttributeValue(zbDataXdoc.Root, "MasterVersion");
            // Only bid mode records TemplateType, as the first three characters of MasterVersion
            // (for example "4.2"), and only when it is longer than four characters. In tender
            // mode it stays unset, so the later TemplateType checks are all false.
            if (!IsZb && templateType != null && templateType.Length > 4)
            {
                ZbjgggInfo.TemplateType = templateType.Substring(0, 3);
            }
            // The root element's name is what the DzZbTemplateNames check and the later QLZFYWBid
            // and CWKJYWBid tests compare against.
            ZbjgggInfo.TemplateName = zbDataXdoc.Root.Name.ToSafeString();
            // Example: a root named QLZFYWBid with MasterVersion "4.2.x" gets the first non-empty
            // ZblxList entry. Any MasterVersion starting "4.1" gets the second entry, whatever the
            // root name is.
            ZbjgggInfo.Zblx = !templateType.StartsWith("4.1") && DzZbTemplateNames.Contains(ZbjgggInfo.TemplateName) ? "电子招标" : "线下招标";
            IsShowGclqdReportPreview = this.SgTemplateProjectFileListType.Contains(ZbjgggInfo.TemplateType) ? Visibility.Visible : Visibility.Collapsed;
            if (!IsZb)
            {
                // The winning party's name is taken from the first BidderInfo. When that gives
                // nothing, the RemindVerifyInfo/BidderInfo element is used instead.
                string zhongbr = System.Xml.XPath.Extensions.XPathSelectElement(tbDataDoc, @"//BiddingInfo/BidderInfo[1]/EnterpriseInfo/Name")?.Value;
                if (string.IsNullOrEmpty(zhongbr))
                {
                    XElement xElement = tbDataDoc.XPathSelectElement(@"//RemindVerifyInfo/BidderInfo");
                    if (xElement != null)
                    {
                        // With exactly one child element, the single EnterpriseInfo/Name is taken.
                        // Otherwise all such names are joined with a full-width semicolon, so
                        // children for A and B give "A；B". With no matching elements the result is
                        // an empty string.
                        if (xElement.HasElements && xElement.Elements().Count() == 1)
                        {
                            zhongbr = xElement.XPathSelectElement("./EnterpriseInfo/Name").Value;
                        }
                        else
                        {
                            zhongbr = string.Join("；", xElement.XPathSelectElements("./EnterpriseInfo/Name").Select(x => x.Value));
                        }
                    }
                }
                ZbjgggInfo.Zhongbr = zhongbr;
                // The first bidder's FinalOffer drives Zhongbj. Which Wjlx value is set, and
                // whether the amount is scaled, depends only on the MasterVersion prefix.
                decimal tbPrice = Helper.ToDecimal(tbDataDoc.XPathSelectElement(@"//BiddingInfo/BidderInfo[1]/FinalOffer")?.Value);
                if (templateType.StartsWith("4.1"))
                {
                    ZbjgggInfo.Wjlx = "施工";
                    // For the "4.1" prefix the offer is multiplied by 10000 before formatting. A
                    // FinalOffer of 12.5 becomes 125000 and is shown as "125,000.00", using the
                    // current culture's group and decimal separators.
                    ZbjgggInfo.Zhongbj = (tbPrice * 10000).ToString("#,##0.00");
                }
                else if (templateType.StartsWith("4.5") || templateType.StartsWith("6.1") || templateType.StartsWith("6.2") || templateType.StartsWith("6.5") || templateType.StartsWith("6.9") || templateType.StartsWith("6.3") || templateType.StartsWith("6.4"))
                {
                    ZbjgggInfo.Wjlx = "监理";
                    ZbjgggInfo.Zhongbj = tbPrice.ToString("#,##0.00");
                }
                else
                {
                    // Prefixes matched by neither branch leave Wjlx unassigned, which sends the
                    // layout block at the end of this path to its default sizes.
                    ZbjgggInfo.Zhongbj = tbPrice.ToString("#,##0.00");
                }
                // For these three prefixes the QdFile row is shown with a different title and a
                // template download button. Every other prefix hides the row when IsZb is false.
                if (templateType.StartsWith("4.5") || templateType.StartsWith("6.2") || templateType.StartsWith("6.5"))
                {
                    QdFileTitle = "电子流程档案和监管协议：";
                    QdFileHeight = 30;
                    QdFileTemplateDownloadVisible = Visibility.Visible;
                }
                else
                {
                    QdFileHeight = 0;
                    QdFileTemplateDownloadVisible = Visibility.Collapsed;
                }
                if (File.Exists(gclqdDataFilePath))
                {
                    // The cost file is packed by ZipHelper into a ".le" file in the system temp
                    // folder, named after the source file, and the packed bytes are stored on
                    // ZbjgggInfo as Base64.
                    string tempFile = Path.Combine(Path.GetTempPath(), Path.GetFileNameWithoutExtension(gclqdDataFilePath) + ".le");
                    ZipHelper.ZipFiles(new[] { gclqdDataFilePath }, tempFile, "");
                    ZbjgggInfo.GclqdFile = Convert.ToBase64String(File.ReadAllBytes(tempFile));
                }
                // decimal.TryParse uses NumberStyles.Number, which accepts group separators, so
                // the formatted "125,000.00" still parses under a culture whose group separator is
                // a comma. The original string, not the parsed number, is what MoneyToChinese
                // receives.
                if (decimal.TryParse(ZbjgggInfo.Zhongbj, out decimal dszbj))
                {
                    ZbjgggInfo.ZhongbjDx = Helper.MoneyToChinese(ZbjgggInfo.Zhongbj);
                }
                string xmfzr = System.Xml.XPath.Extensions.XPathSelectElement(tbDataDoc, @"//BiddingInfo/BidderInfo[1]/PM/Name")?.Value;
                ZbjgggInfo.Xmfzr = xmfzr;
                string xmfzrIdNo = null;
                // The ID number is copied only when IDNType is exactly "1". For any other type
                // XmfzrIdNo keeps the value the new ZbjgggInfo started with.
                if (tbDataDoc.XPathSelectElement("//BiddingInfo/BidderInfo[1]/PM/IDNType")?.Value == "1")
                {
                    xmfzrIdNo = tbDataDoc.XPathSelectElement("//BiddingInfo/BidderInfo[1]/PM/IDNO")?.Value;
                    ZbjgggInfo.XmfzrIdNo = xmfzrIdNo;
                }
                string xmfzrzch = System.Xml.XPath.Extensions.XPathSelectElement(tbDataDoc, @"//BiddingInfo/BidderInfo[1]/PM/CertificateCode")?.Value;
                ZbjgggInfo.XmfzrZch = xmfzrzch;

                // Each Staff's parent is its Staffs element, so the name read is the
                // EnterpriseInfo/Name under Staffs. The HashSet keeps one entry per distinct name,
                // and the names are joined with commas in the set's enumeration order. With no
                // Staff elements the result is an empty string.
                var jsfzrs = tbDataDoc.XPathSelectElements(@"//BiddingInfo/BidderInfo[1]/Staffs/Staff");
                if (jsfzrs != null)
                {
                    var jsfzrset = new HashSet<string>();
                    foreach (var jsfzr in jsfzrs)
                    {
                        var ename = jsfzr.Parent.XPathSelectElement("./EnterpriseInfo/Name").Value;
                        jsfzrset.Add(ename);
                    }
                    ZbjgggInfo.Jsfzr = string.Join(",", jsfzrset);
                }

                var aqfzr = tbDataDoc.XPathSelectElements(@"//BiddingInfo/BidderInfo[1]/SafeRegimes/SafeRegime");
                if (aqfzr != null)
                {
                    var aqfzrset = new HashSet<string>();
                    foreach (var f in aqfzr)
                    {
                        var ename = f.Parent.XPathSelectElement("./EnterpriseInfo/Name").Value;
                        aqfzrset.Add(ename);
                    }
                    ZbjgggInfo.Aqfzr = string.Join(",", aqfzrset);
                }
                // The cost file has two layouts. With a CPCSInfo element, totals are summed from
                // its children. Without one, they are read from the first matching elements
                // anywhere in the file.
                if (!string.IsNullOrEmpty(gclqdDataFilePath))
                {
                    var doc = XDocument.Load(gclqdDataFilePath);
                    var cpcsEle = doc.XPathSelectElement(@"//CPCSInfo");
                    if (cpcsEle != null)
                    {
                        // The upper-case attribute name is tried before the mixed-case one. When
                        // neither is present the field gets a literal placeholder, so the
                        // ProSafetyFee fallback further down does not apply in this layout.
                        var tandard = cpcsEle.Attribute("STANDARD");
                        if (tandard == null)
                        {
                            tandard = cpcsEle.Attribute("Standard");
                        }
                        if (tandard != null)
                        {
                            var v = tandard.Value;
                            ZbjgggInfo.Aqfhwmsgf = v;
                        }
                        else
                        {
                            ZbjgggInfo.Aqfhwmsgf = "无";
                        }
                        var powerValue = cpcsEle.Attribute("POWER");
                        if (powerValue == null)
                        {
                            powerValue = cpcsEle.Attribute("Power");
                        }
                        if (powerValue != null)
                        {
                            var v = powerValue.Value;
                            ZbjgggInfo.Zzs = v;
                        }
                        else
                        {
                            ZbjgggInfo.Zzs = "无";
                        }

                        var periods = doc.XPathSelectElements(@"//CPCSInfo/Period/PERIODQUANTITY/VAL");
                        decimal sum = 0;
                        foreach (var element in periods)
                        {
                            sum += Helper.ToDecimal(element.Value);
                        }
                        // RgfZe uses plain ToString with no grouping, so values 1.5 and 2 give
                        // "3.5", while the other totals use the "#,##0.00" pattern.
                        ZbjgggInfo.RgfZe = sum.ToString();

                        var periodsCount = doc.XPathSelectElements(@"//CPCSInfo/Period/PERIODCOUNT/COUNT1");
                        decimal se = 0;
                        foreach (var element in periodsCount)
                        {
                            se += Helper.ToDecimal(element.Value);
                        }
                        ZbjgggInfo.Zlje = se.ToString("#,##0.00");

                        decimal count = 0;
                        if (true)
                        {
                            // Each CPTOTALYWFYLYSLE value is multiplied by its own Factor/VAL and
                            // rounded to two places. Math.Round defaults to banker's rounding, so
                            // 0.125 becomes 0.12. The CPTOTALYWFYLYSLE1 values are summed
                            // unrounded.
                            var cptotalywfylysle = doc.XPathSelectElements(@"//CPCSInfo/CPTOTALYWFYLYSLE").Select(x => Math.Round(Helper.ToDecimal(x.Value) * Helper.ToDecimal(x.XPathSelectElement("./Factor").Element("VAL").Value), 2)).Sum();
                            var cptotalywfylysle1 = doc.XPathSelectElements(@"//CPCSInfo/CPTOTALYWFYLYSLE1").Select(x => Helper.ToDecimal(x.Value)).Sum();
                            var abs = 0.0001M * (Math.Abs(cptotalywfylysle) + Math.Abs(cptotalywfylysle1));
                            // The two totals count as equal when they differ by no more than 0.01%
                            // of their combined size. Example: 1000.00 and 1000.05 give a limit of
                            // 0.0001 × 2000.05 = 0.200005, and the gap of 0.05 is within it, so
                            // the CPTOTALYWFYLYSLE1 sum is used. A gap above the limit keeps the
                            // computed sum.
                            if (Math.Abs(cptotalywfylysle - cptotalywfylysle1) <= abs)
                            {
                                count = cptotalywfylysle1;
                            }
                            else
                            {
                                count = cptotalywfylysle;
                            }
                        }
                        var periodsCount1 = doc.XPathSelectElements(@"//CPCSInfo/PERIODCOUNT/COUNT1");
                        decimal count1 = 0;
                        foreach (var element in periodsCount1)
                        {
                            count1 += Helper.ToDecimal(element.Value);
                        }
                        // Only COUNT1 elements directly under CPCSInfo/PERIODCOUNT are added here.
                        // The ones under Period went into Zlje. Zgj is the chosen total plus this
                        // sum, and Zygczgj is this sum alone.
                        count += count1;
                        ZbjgggInfo.Zgj = count.ToString("#,##0.00");
                        ZbjgggInfo.Zygczgj = count1.ToString("#,##0.00");
                    }
                    else
                    {
                        var cptotalywfylysleEle = doc.XPathSelectElement(@"//CPTOTALYWFYLYSLE");
                        if (cptotalywfylysleEle != null)
                        {
                            ZbjgggInfo.Zlje = Helper.ToDecimal(cptotalywfylysleEle.Value).ToString("#,##0.00");
                        }
                        var cptotalywfylysle1Ele = doc.XPathSelectElement(@"//CPTOTALYWFYLYSLE1");
                        if (cptotalywfylysle1Ele != null)
                        {
                            ZbjgggInfo.Zgj = Helper.ToDecimal(cptotalywfylysle1Ele.Value).ToString("#,##0.00");
                        }
                        // An element's Value joins the text of all its descendants, and ToList
                        // never returns null, so only the Count check matters. Helper.ToDecimal
                        // decides what a PERIODCOUNT with several children sums to.
                        var periodcounts = doc.XPathSelectElements(@"//PERIODCOUNT").ToList();
                        if (periodcounts != null && periodcounts.Count > 0)
                        {
                            ZbjgggInfo.Zygczgj = periodcounts.Select(x => Helper.ToDecimal(x.Value)).Sum().ToString("#,##0.00");
                        }
                    }
                }
                // These fallbacks apply only to fields still null or empty after the cost file.
                // They copy the raw text from the first bidder without the "#,##0.00" formatting
                // used above.
                if (string.IsNullOrEmpty(ZbjgggInfo.Zlje))
                {
                    string totalValue = System.Xml.XPath.Extensions.XPathSelectElement(tbDataDoc, @"//BiddingInfo/BidderInfo[1]/ConstructionCost/TotalValue")?.Value;
                    ZbjgggInfo.Zlje = totalValue;
                }
                if (string.IsNullOrEmpty(ZbjgggInfo.Zgj))
                {
                    string totalPriceValue = System.Xml.XPath.Extensions.XPathSelectElement(tbDataDoc, @"//BiddingInfo/BidderInfo[1]/ConstructionCost/TotalPriceValue")?.Value;
                    ZbjgggInfo.Zgj = totalPriceValue;
                }
                if (string.IsNullOrEmpty(ZbjgggInfo.Aqfhwmsgf))
                {
                    string proSafetyFee = System.Xml.XPath.Extensions.XPathSelectElement(tbDataDoc, @"//BiddingInfo/BidderInfo[1]/ConstructionCost/ProSafetyFee")?.Value;
                    ZbjgggInfo.Aqfhwmsgf = proSafetyFee;
                }
                // FormHeight is set here from a base value. The root-name and multi-line checks
                // after LoadZbjggInfo only add to it. JlHeight and SgHeight are the only two rows
                // toggled by Wjlx.
                if (ZbjgggInfo.Wjlx == "施工")
                {
                    this.JlHeight = 30;
                    this.SgHeight = 0;
                    this.FormHeight = 530;
                }
                else if (ZbjgggInfo.Wjlx == "监理")
                {
                    this.JlHeight = 0;
                    this.SgHeight = 30;
                    this.FormHeight = 700;
                }
                else
                {
                    this.JlHeight = 0;
                    this.SgHeight = 0;
                    this.FormHeight = 550;
                }
            }
            else
            {
                // When IsZb is true, none of the second-file fields are filled, and the form
                // starts at the default 550.
                this.JlHeight = 0;
                this.SgHeight = 0;
                this.FormHeight = 550;
            }
            // When postData holds ZbjgggInfo.json, the whole object read from the XML above is
            // discarded in favour of the saved one. Only SaveZbjgggInfo writes that file, and only
            // when IsZb is true, but it is read in both cases.
            LoadZbjggInfo();
            DzHtFileNameVisible = !IsZb && ZbjgggInfo.TemplateType == "3.2" ? Visibility.Visible : Visibility.Collapsed;
            // Example: IsZb true with root QLZFYWBid shows the XflHeight row, sets ZhongbjHeight
            // to 80 and raises FormHeight from 550 to 600.
            var isShowZyergj = isZb && zbDataXdoc.Root.Name.ToSafeString() == "QLZFYWBid";
            XflHeight = isShowZyergj ? 30 : 0;
            ZhongbjTitle = isShowZyergj ? "主要分部分项工程单价合同中标价：" : "中标价：";
            ZhongbjNumberTextVisible = !isShowZyergj;
            if (isShowZyergj)
            {
                this.ZhongbjHeight = 80;
                this.FormHeight += 50;
            }
            // isCqHt is recomputed on every Init after the reset at the top, so a later Init for a
            // different root clears it again.
            isCqHt = isZb && zbDataXdoc.Root.Name.ToSafeString() == "CWKJYWBid";
            if (isCqHt)
            {
                YGJJQDHeight = isCqHt ? 30 : 0;
                this.FormHeight += 50;
            }
            // Each line of a multi-line Zhongbj gets a 30-pixel row. For "a\nb" the split gives 2
            // parts, so ZhongbjHeight becomes 60 and FormHeight grows by 90. A single-line value
            // leaves both heights as set above.
            int count2 = string.IsNullOrEmpty(ZbjgggInfo.Zhongbj) ? 0 : ZbjgggInfo.Zhongbj.Split(new string[] { Environment.NewLine, "\r", "\n", "\r\n" }, StringSplitOptions.None).Length;
            if (count2 > 1)
            {
                this.ZhongbjHeight = count2 * 30;
                this.FormHeight += ZhongbjHeight + 30;
            }
        }
        /// <summary>
        /// Closing goes through the overridden TryCloseAsync, so cancelling also saves
        /// ZbjgggInfo.json when IsZb is true.
        /// </summary>
        public void Cancel()
        {
            this.TryCloseAsync(false);
        }
        /// <summary>
        /// Init always overwrites this default with 530, 550 or 700 plus any increments.
        /// </summary>
        private int _FormHeight = 600;
        public int FormHeight
        {
            get { return this._FormHeight; }
            set
            {
                if (_FormHeight == value)
                {
                    return;
                }
                this._FormHeight = value;
                this.OnPropertyChanged("FormHeight");
            }
        }
        private int _YCZBHeight = 0;
        public int YCZBHeight
        {
            get { return this._YCZBHeight; }
            set
            {
                if (_YCZBHeight == value)
                {
                    return;
                }
                this._YCZBHeight = value;
                this.OnPropertyChanged("YCZBHeight");
            }
        }
        private int _YGJJQDHeight = 0;
        public int YGJJQDHeight
        {
            get { return this._YGJJQDHeight; }
            set
            {
                if (_YGJJQDHeight == value)
                {
                    return;
                }
                this._YGJJQDHeight = value;
                this.OnPropertyChanged("YGJJQDHeight");
            }
        }
        private int _QdFileHeight = 0;
        public int QdFileHeight
        {
            get { return this._QdFileHeight; }
            set
            {
                if (_QdFileHeight == value)
                {
                    return;
                }
                this._QdFileHeight = value;
                this.OnPropertyChanged("QdFileHeight");
            }
        }
        /// <summary>
        /// Init and LoadZbjggInfo replace the whole object through this setter. The commands below
        /// only assign its fields, which does not pass through this setter.
        /// </summary>
        private ZbjgggInfo _ZbjgggInfo;
        public ZbjgggInfo ZbjgggInfo
        {
            get { return _ZbjgggInfo; }
            set
            {
                if (object.Equals(_ZbjgggInfo, value))
                {
                    return;
                }
                _ZbjgggInfo = value;
                OnPropertyChanged("ZbjgggInfo");
            }
        }
        public int JlHeight
        {
            get
            {
                return jlHeight;
            }
            set
            {
                if (jlHeight == value)
                {
                    return;
                }
                jlHeight = value;
                this.OnPropertyChanged("JlHeight");
            }
        }

        public int SgHeight
        {
            get
            {
                return sgHeight;
            }
            set
            {
                if (sgHeight == value)
                {
                    return;
                }
                sgHeight = value;
                this.OnPropertyChanged("SgHeight");
            }
        }
        private string title = "成交通知书";
        public string Title
        {
            get { return title; }
            set
            {
                if (String.Equals(title, value, StringComparison.Ordinal))
                {
                    return;
                }
                title = value;
                OnPropertyChanged("Title");
            }
        }
        /// <summary>
        /// The three checks and their messages match GenerateExcel's own checks, so a failure is
        /// reported here before GenerateExcel is reached. The summary PDF from GenerateExcel is
        /// required before any submission work starts.
        /// </summary>
        public void SaveZbjg()
        {
            if (string.IsNullOrEmpty(ZbjgggInfo.Zhongbr))
            {
                MessageBoxService.Warning("中标单位为空，不能发布公示！");
                return;
            }
            if (string.IsNullOrEmpty(ZbjgggInfo.Zhongbj))
            {
                MessageBoxService.Warning("中标价为空，不能发布公示！");
                return;
            }
            if (string.IsNullOrEmpty(ZbjgggInfo.Zhongbrq))
            {
                MessageBoxService.Warning("中标日期为空，不能发布公示！");
                return;
            }
            if (!IsZb)
            {
                // When IsZb is false, an attached QdFile is required only for TemplateType 3.2,
                // 4.5 or 6.2. The warning reuses the row's current title without its full-width
                // colon.
                if (string.IsNullOrEmpty(ZbjgggInfo.QdFileName))
                {
                    if (ZbjgggInfo.TemplateType == "3.2" || ZbjgggInfo.TemplateType == "4.5" || ZbjgggInfo.TemplateType == "6.2")
                    {
                        MessageBoxService.Warning($"{QdFileTitle.Trim('：')}为空，不能整体提交招标文件数据！");
                        return;
                    }
                }
            }
            string pdfFileName = "";
            if (!string.IsNullOrEmpty(ZbjgggInfo.Zhongbrq))
            {
                pdfFileName = GenerateExcel(false);
                if (string.IsNullOrEmpty(pdfFileName))
                {
                    MessageBoxService.Warning("生成公示录入信息Excel报表失败，不能发布公示！");
                    return;
                }
            }
            string errorMsg = "";
            
            // All file assembly and posting run inside the delegate passed to ShowSubBaseForm,
            // along with the progress text. Failures inside it are reported through
            // MessageBoxService, and nothing is returned to the caller.
            ShowSubBaseForm(() =>
            {
                try
                {
                    string pdfQdFilePath = "";
                    string pdfZbtzsFilePath = "";
                    if (!string.IsNullOrEmpty(ZbjgggInfo.ZbtzsFileName))
                    {
                        // Attachments are addressed under GtPostData because the Select commands
                        // copied them there, and ZbjgggInfo keeps only the file names.
                        pdfZbtzsFilePath = System.IO.Path.Combine(this.GtPostData, ZbjgggInfo.ZbtzsFileName);
                    }
                    string cqFilePath = "";
                    if (!IsZb)
                    {
                        if (ZbjgggInfo.TemplateType == "3.2" || ZbjgggInfo.TemplateType == "4.5" || ZbjgggInfo.TemplateType == "6.2")
                        {
                            pdfQdFilePath = System.IO.Path.Combine(this.GtPostData, ZbjgggInfo.QdFileName);
                        }
                        else if (ZbjgggInfo.TemplateType == "4.2" || ZbjgggInfo.TemplateType == "4.7")
                        {
                            // For 4.2 and 4.7 the QdFile PDF is rendered now from the cost file
                            // into tempDir instead of being uploaded. A null report list ends the
                            // delegate here, so nothing is posted.
                            pdfQdFilePath = Path.Combine(tempDir, "施工过程重要数据报表（试用）.pdf");
                            var tipFilePath = AppDomain.CurrentDomain.BaseDirectory + @"Template\施工过程重要数据报表（试用）.xml";
                            var reportInfos = TorreTecManager.GetSgGclqdReportInfo(this.gclqdDataFilePath, ZbjgggInfo.TemplateType);
                            if (reportInfos == null)
                            {
                                this.MessageBoxService.Warning("【施工过程重要数据报表（试用）】获取数据失败！");
                                return;
                            }
                            reportInfos[0].ProjectName = ZbjgggInfo.Xmmc;
                            ReportHelper.ExportPdf<SgGclqdReportInfo>(tipFilePath, pdfQdFilePath, reportInfos);
                        }
                        // For 3.2 the contract PDF is obtained once, copied to a new GUID path
                        // under the Temp folder, and passed to MergePdf ahead of the uploaded
                        // QdFile. The copy is what is sent as cqFilePath, and the file named by
                        // DzHtFileName is not given to MergePdf.
                        if (ZbjgggInfo.TemplateType == "3.2")
                        {
                            if (string.IsNullOrEmpty(DzHtFileName))
                            {
                                DzHtFileName = TorreTecManager.GetDzHt(ZbjgggInfo, this.currentZbztbFilePath, this.zbDataXdoc, this.tbDataDoc, this.gclqd_tbztb_filepath, this.gclqd_zbztb_filepath);
                            }
                            var earlyWarningFile = AppDomain.CurrentDomain.BaseDirectory + @"Temp\" + Guid.NewGuid().ToString() + @"\" + Path.GetFileName(DzHtFileName);
                            FileHelper.FileCopy(DzHtFileName, earlyWarningFile);
                            PdfHelper.MergePdf(new[] { earlyWarningFile, pdfQdFilePath });
                            cqFilePath = earlyWarningFile;
                        }
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(ZbjgggInfo.QdFileName))
                        {
                            pdfQdFilePath = System.IO.Path.Combine(this.GtPostData, ZbjgggInfo.QdFileName);
                        }
                    }
                    string ZhongbiaoFilePath = "";
                    if (!string.IsNullOrEmpty(ZbjgggInfo.ZhongbiaoFileName))
                    {
                        ZhongbiaoFilePath = System.IO.Path.Combine(this.GtPostData, ZbjgggInfo.ZhongbiaoFileName);
                    }

                    // The YgjjQd file's bytes are sent as Base64 only when isCqHt is set, even if
                    // a file name is present.
                    if (!string.IsNullOrEmpty(ZbjgggInfo.YgjjQdFileName) && isCqHt)
                    {
                        ZbjgggInfo.YgjjQdFileStr = Convert.ToBase64String(File.ReadAllBytes(Path.Combine(this.GtPostData, ZbjgggInfo.YgjjQdFileName)));
                    }

                    string ggfbxxId = "";
                    if (IsZb)
                    {
                        // When IsZb is true, the root's ID attribute is sent both as ggfbxxId and
                        // on ZbjgggInfo.
                        ggfbxxId = XmlHelper.GetXmlAttributeValue(zbDataXdoc.Root, "ID");
                        ZbjgggInfo.ProjectPackageItemguid = ggfbxxId;
                    }
                    var resultData = TorreTecManager.GetZbtzsResultData(this.ZbjgggInfo, pdfFileName, pdfQdFilePath, pdfZbtzsFilePath, ZhongbiaoFilePath, cqFilePath, ggfbxxId, "");
                    var isInGtNetwork = TorreTecManager.IsInGtNetwork();
                    // One timestamp is shared by the JSON and the file-post data, so both carry
                    // the same generation time.
                    var generateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    var json = TorreTecManager.GetGtZbxxJson(ZbjgggInfo, resultData, isInGtNetwork, !IsZb, generateTime);
                    if (isInGtNetwork)
                    {
                        // The file check runs on a separate task while the data is posted and
                        // saved on this thread. Wait joins them before success is reported. An
                        // exception from the task comes back from Wait as an AggregateException,
                        // and the catch below shows that wrapper's message.
                        var filePostTask = Task.Factory.StartNew(() =>
                        {
                            var filePost = TorreTecManager.GetFilePostInfo(ZbjgggInfo, isInGtNetwork, true, generateTime);
                            BaseInfoCheck.CheckFileData(new[] { zbztb_currentFileName, tbztb_currentfilePath }, filePost);
                        });
                        TorreTecManager.PostZhongbDataInGt(ZbjgggInfo, resultData);
                        BaseInfoCheck.SaveTorreTec(json, false);
                        filePostTask.Wait();
                        MessageBoxService.Info("发布公示成功！");
                    }
                    else
                    {
                        // Outside that network, success is signalled only by SaveTorreTec
                        // returning null or an empty string. Any other text is shown as the
                        // failure reason.
                        errorMsg = BaseInfoCheck.SaveTorreTec(json, true);

                        if (string.IsNullOrEmpty(errorMsg))
                        {
                            MessageBoxService.Info("发布公示成功！");
                        }
                        else
                        {
                            MessageBoxService.Warning($"发布公示失败：{errorMsg}");
                        }
                    }
                }
                catch (Exception ex)
                {
                    MessageBoxService.Warning($"发布公示失败：{ex.Message}");
                }
            }, "正在发布公示信息描述，请耐心等待…");
        }
        /// <summary>
        /// Returns the path of the generated PDF, or an empty string after showing a message on any
        /// failure. SaveZbjg treats the empty string as failure. The openFile flag only decides
        /// whether a preview dialog opens after a successful run.
        /// </summary>
        public string GenerateExcel(bool openFile)
        {
            if (string.IsNullOrEmpty(ZbjgggInfo.Zhongbr))
            {
                MessageBoxService.Warning("中标单位为空，不能发布公示！");
                return "";
            }
            if (string.IsNullOrEmpty(ZbjgggInfo.Zhongbj))
            {
                MessageBoxService.Warning("中标价为空，不能发布公示！");
                return "";
            }
            if (string.IsNullOrEmpty(ZbjgggInfo.Zhongbrq))
            {
                MessageBoxService.Warning("中标日期为空，不能发布公示！");
                return "";
            }
            var dic = ZbjgggInfo.ToDic();
            string errorMsg = null;
            try
            {
                // The fixed number names both files. A new GUID folder under tempDir on every call
                // keeps the outputs of repeated calls apart.
                string creatorNo = "1001579060";
                string id = Guid.NewGuid().ToString();
                string guidDir = this.tempDir + @"\" + id;
                if (!Directory.Exists(guidDir))
                {
                    Directory.CreateDirectory(guidDir);
                }
                string excelFilePath = $@"{guidDir}\{creatorNo}.xls";
                string pdfFilePath = $@"{guidDir}\{creatorNo}.pdf";
                if (FileManager.GenBidNoticeExcel(dic, excelFilePath, out errorMsg))
                {
                    PdfHelper.ExcelToPdf(excelFilePath, pdfFilePath, true);
                    // ZbjgScSj is stamped only after the Excel file was generated and the PDF
                    // conversion was requested, and before any preview opens.
                    this.ZbjgggInfo.ZbjgScSj = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    if (openFile)
                    {
                        var pdfPreviewViewModel1 = this.GetVM<ZbtzsPreviewViewModel>();
                        pdfPreviewViewModel1.SetPdfPath(creatorNo, pdfFilePath, true, true, true);
                        WindowManager.ShowDialog(pdfPreviewViewModel1, null);
                    }
                }
                else
                {
                    this.MessageBoxService.Error("生成失败：" + errorMsg);
                    return "";
                }
                return pdfFilePath;
            }
            catch (Exception ex)
            {
                this.MessageBoxService.Error("生成失败：" + ex.Message);
                return "";
            }
        }
        /// <summary>
        /// Both supported branches write the same file name in tempDir, so each preview overwrites
        /// the last one. They differ in the report template used and in whether the project name is
        /// put on the first report row. Any other TemplateType gets a warning, and exceptions are
        /// shown as an error.
        /// </summary>
        public void GclqdReportPreview()
        {
            try
            {
                var createFilePath = "";
                if (ZbjgggInfo.TemplateType == "3.2" || ZbjgggInfo.TemplateType == "4.5" || ZbjgggInfo.TemplateType == "6.2")
                {
                    createFilePath = System.IO.Path.Combine(this.tempDir, "施工过程重要数据报表（试用）.pdf");
                    var tipFilePath = AppDomain.CurrentDomain.BaseDirectory + @"Template\整体提交招标文件数据报表.xml";
                    var reportInfos = TorreTecManager.GetSgGclqdReportInfo(this.gclqdDataFilePath, ZbjgggInfo.TemplateType);
                    if (reportInfos == null)
                    {
                        this.MessageBoxService.Warning("【施工过程重要数据报表（试用）】获取数据失败！");
                        return;
                    }
                    ReportHelper.ExportPdf<SgGclqdReportInfo>(tipFilePath, createFilePath, reportInfos);
                    if (File.Exists(createFilePath))
                    {
                        var pdfPreviewViewModel = this.GetVM<PDFPreviewViewModel>();
                        pdfPreviewViewModel.SetPdfPath("施工过程重要数据报表（试用）", createFilePath);
                        WindowManager.ShowDialog(pdfPreviewViewModel, null);
                    }
                    else
                    {
                        this.MessageBoxService.Warning("【施工过程重要数据报表（试用）】获取数据失败！");
                        return;
                    }
                }
                else if (ZbjgggInfo.TemplateType == "4.2" || ZbjgggInfo.TemplateType == "4.7")
                {
                    createFilePath = System.IO.Path.Combine(this.tempDir, "施工过程重要数据报表（试用）.pdf");
                    var tipFilePath = AppDomain.CurrentDomain.BaseDirectory + @"Template\施工过程重要数据报表（试用）.xml";
                    var reportInfos = TorreTecManager.GetSgGclqdReportInfo(this.gclqdDataFilePath, ZbjgggInfo.TemplateType);
                    if (reportInfos == null)
                    {
                        this.MessageBoxService.Warning("【施工过程重要数据报表（试用）】获取数据失败！");
                        return;
                    }
                    reportInfos[0].ProjectName = ZbjgggInfo.Xmmc;
                    ReportHelper.ExportPdf<SgGclqdReportInfo>(tipFilePath, createFilePath, reportInfos);
                    if (File.Exists(createFilePath))
                    {
                        var pdfPreviewViewModel = this.GetVM<PDFPreviewViewModel>();
                        pdfPreviewViewModel.SetPdfPath("施工过程重要数据报表（试用）", createFilePath);
                        WindowManager.ShowDialog(pdfPreviewViewModel, null);
                    }
                    else
                    {
                        this.MessageBoxService.Warning("【施工过程重要数据报表（试用）】获取数据失败！");
                        return;
                    }
                }
                else
                {
                    this.MessageBoxService.Warning("不支持当前招标模板生成模板");
                }
            }
            catch (Exception ex)
            {
                this.MessageBoxService.Error("生成报表获取数据失败：" + ex.Message);
            }
        }
        /// <summary>
        /// The chosen file is copied into GtPostData under its own file name, and only that name is
        /// kept on ZbjgggInfo. A cancelled dialog changes nothing. The same pattern is used by the
        /// QdFile, Zhongbiao and YgjjQd selectors.
        /// </summary>
        public void SelectZbtzs()
        {
            string initDir = string.Format("");
            string path = this.MessageBoxService.ShowOpenFileDialog(initDir);
            if (!string.IsNullOrEmpty(path))
            {
                ZbjgggInfo.ZbtzsFileName = System.IO.Path.GetFileName(path);
                var gtfile = System.IO.Path.Combine(GtPostData, ZbjgggInfo.ZbtzsFileName);
                FileHelper.FileCopy(path, gtfile);
            }
        }
        public void PreviewZbtzs()
        {
            if (string.IsNullOrEmpty(ZbjgggInfo.ZbtzsFileName))
            {
                return;
            }
            var gtfile = System.IO.Path.Combine(GtPostData, ZbjgggInfo.ZbtzsFileName);
            if (File.Exists(gtfile))
            {
                var pdfPreviewViewModel = this.GetVM<PDFPreviewViewModel>();
                pdfPreviewViewModel.SetPdfPath(System.IO.Path.GetFileNameWithoutExtension(gtfile), gtfile);
                WindowManager.ShowDialog(pdfPreviewViewModel, null);
            }
            else
            {
                MessageBoxService.Error("文件不存在");
            }
        }
        /// <summary>
        /// The name is cleared first, then only the copy inside postData is deleted. The file the
        /// user originally picked is left where it was.
        /// </summary>
        public void RemoveZbtzs()
        {
            var fileName = ZbjgggInfo.ZbtzsFileName;
            ZbjgggInfo.ZbtzsFileName = "";
            if (!string.IsNullOrEmpty(fileName))
            {
                FileHelper.DeleteFile(System.IO.Path.Combine(GtPostData, fileName));
            }
        }
        public void SelectQdFile()
        {
            // The row title, without its full-width colon, is what the open-file dialog receives
            // as its initial directory string.
            string initDir = string.Format($"{QdFileTitle.Trim('：')}");
            string path = this.MessageBoxService.ShowOpenFileDialog(initDir);
            if (!string.IsNullOrEmpty(path))
            {
                ZbjgggInfo.QdFileName = System.IO.Path.GetFileName(path);
                var gtfile = System.IO.Path.Combine(GtPostData, ZbjgggInfo.QdFileName);
                FileHelper.FileCopy(path, gtfile);
            }
        }
        public void PreviewQdFile()
        {
            if (string.IsNullOrEmpty(ZbjgggInfo.QdFileName))
            {
                return;
            }
            var gtfile = System.IO.Path.Combine(GtPostData, ZbjgggInfo.QdFileName);
            if (File.Exists(gtfile))
            {
                // The extension test is case-insensitive through ToUpper. PDFs open in the
                // built-in viewer, and any other type is handed to Process.Start, with a start
                // failure shown as an error.
                if (System.IO.Path.GetExtension(gtfile).ToUpper() == ".PDF")
                {
                    var pdfPreviewViewModel = this.GetVM<PDFPreviewViewModel>();
                    pdfPreviewViewModel.SetPdfPath(System.IO.Path.GetFileNameWithoutExtension(gtfile), gtfile);
                    WindowManager.ShowDialog(pdfPreviewViewModel, null);
                }
                else
                {
                    System.Diagnostics.ProcessStartInfo startInfo = new System.Diagnostics.ProcessStartInfo();
                    startInfo.FileName = gtfile;
                    try
                    {
                        System.Diagnostics.Process.Start(startInfo);
                    }
                    catch (Exception ex)
                    {
                        this.MessageBoxService.Error("打开文件失败：" + ex.Message);
                    }
                }
            }
            else
            {
                MessageBoxService.Error("文件不存在");
            }
        }
        public void RemoveQdFile()
        {
            var fileName = ZbjgggInfo.QdFileName;
            ZbjgggInfo.QdFileName = "";
            if (!string.IsNullOrEmpty(fileName))
            {
                FileHelper.DeleteFile(System.IO.Path.Combine(GtPostData, fileName));
            }
        }
        public void SelectZhongbiaoFile()
        {
            string initDir = string.Format("");
            string path = this.MessageBoxService.ShowOpenFileDialog(initDir);
            if (!string.IsNullOrEmpty(path))
            {
                ZbjgggInfo.ZhongbiaoFileName = System.IO.Path.GetFileName(path);
                var gtfile = System.IO.Path.Combine(GtPostData, ZbjgggInfo.ZhongbiaoFileName);
                FileHelper.FileCopy(path, gtfile);
            }
        }
        public void RemoveZhongbiaoFile()
        {
            var fileName = ZbjgggInfo.ZhongbiaoFileName;
            ZbjgggInfo.ZhongbiaoFileName = "";
            if (!string.IsNullOrEmpty(fileName))
            {
                FileHelper.DeleteFile(System.IO.Path.Combine(GtPostData, fileName));
            }
        }
        public void PreviewZhongbiaoFile()
        {
            if (string.IsNullOrEmpty(ZbjgggInfo.ZhongbiaoFileName))
            {
                return;
            }
            var gtfile = System.IO.Path.Combine(GtPostData, ZbjgggInfo.ZhongbiaoFileName);
            if (File.Exists(gtfile))
            {
                var pdfPreviewViewModel = this.GetVM<PDFPreviewViewModel>();
                pdfPreviewViewModel.SetPdfPath(System.IO.Path.GetFileNameWithoutExtension(gtfile), gtfile);
                WindowManager.ShowDialog(pdfPreviewViewModel, null);
            }
            else
            {
                MessageBoxService.Error("文件不存在");
            }
        }

        /// <summary>
        /// Every read creates the postData folder under currentZbztbFilePath when it is missing, so
        /// callers can copy or write into it without checking first.
        /// </summary>
        private string GtPostData
        {
            get
            {
                var tempPath = System.IO.Path.Combine(currentZbztbFilePath, "postData");
                if (!System.IO.Directory.Exists(tempPath))
                {
                    System.IO.Directory.CreateDirectory(tempPath);
                }
                return tempPath;
            }
        }
        /// <summary>
        /// Runs only when IsZb is true. It writes the current ZbjgggInfo as JSON into postData and
        /// then passes the project folder and zbztb_currentFileName to ZipHelper.ZipFiles. Both
        /// Cancel and any other close reach it through TryCloseAsync.
        /// </summary>
        public void SaveZbjgggInfo()
        {
            if (IsZb)
            {
                var json = JsonHelper.Serialize(ZbjgggInfo);
                File.WriteAllText(Path.Combine(GtPostData, "ZbjgggInfo.json"), json);
                ZipHelper.ZipFiles(this.currentZbztbFilePath, this.zbztb_currentFileName, false, true);
            }
        }
        private void LoadZbjggInfo()
        {
            // The path is built directly rather than through GtPostData, so loading never creates
            // the postData folder. A missing file leaves the object Init built in place.
            var jsonFilePath = Path.Combine(this.currentZbztbFilePath, "postData", "ZbjgggInfo.json");
            if (File.Exists(jsonFilePath))
            {
                var zbjgggInfo = JsonHelper.Deserialize<ZbjgggInfo>(File.ReadAllText(jsonFilePath));
                this.ZbjgggInfo = zbjgggInfo;
            }
        }
        /// <summary>
        /// Checks six fields in order and stops at the first empty one. Success is judged by
        /// whether the PDF exists afterwards rather than by the generator's result. The fixed name
        /// in tempDir means each run overwrites the previous notice.
        /// </summary>
        public void GenerateZbtzs()
        {
            if (string.IsNullOrEmpty(ZbjgggInfo.Zbfs))
            {
                this.MessageBoxService.Warning("招标方式为空，不能生成招标通知书！");
                return;
            }
            if (string.IsNullOrEmpty(ZbjgggInfo.Xmmc))
            {
                this.MessageBoxService.Warning("项目名称为空，不能生成招标通知书！");
                return;
            }
            if (string.IsNullOrEmpty(ZbjgggInfo.Zbr))
            {
                this.MessageBoxService.Warning("招标人为空，不能生成招标通知书！");
                return;
            }
            if (string.IsNullOrEmpty(ZbjgggInfo.Zhongbr))
            {
                this.MessageBoxService.Warning("中标单位为空，不能发布公示！");
                return;
            }
            if (string.IsNullOrEmpty(ZbjgggInfo.Zhongbj))
            {
                this.MessageBoxService.Warning("中标价为空，不能发布公示！");
                return;
            }
            if (string.IsNullOrEmpty(ZbjgggInfo.Zhongbrq))
            {
                this.MessageBoxService.Warning("中标日期为空，不能发布公示！");
                return;
            }
            string pdfFilePath = System.IO.Path.Combine(this.tempDir, "招标通知书.pdf");
            string errorMsg = null;
            try
            {
                FileManager.GenZhongbiaoTzdPdf(ZbjgggInfo.ToZhongbiaoTzsDic(), pdfFilePath, out errorMsg);
                if (File.Exists(pdfFilePath))
                {
                    var pdfPreviewViewModel1 = this.GetVM<ZbtzsPreviewViewModel>();
                    pdfPreviewViewModel1.SetPdfPath(System.IO.Path.GetFileNameWithoutExtension(pdfFilePath), pdfFilePath, true, true, false);
                    WindowManager.ShowDialog(pdfPreviewViewModel1, null);
                }
                else
                {
                    this.MessageBoxService.Error("生成失败：" + errorMsg);
                }
            }
            catch (Exception ex)
            {
                this.MessageBoxService.Error("生成失败：" + ex.Message);
            }
        }
        /// <summary>
        /// Returns false unless exactly one parameter is given, and always false when IsZb is true.
        /// Otherwise the result depends on a string field of ZbjgggInfo being non-empty. Keys
        /// without a case of their own are looked up by name through GetPropertyIncludePrivate.
        /// </summary>
        public override bool IsEnabled(List<object> paras)
        {
            if (paras == null || paras.Count != 1)
            {
                return false;
            }
            switch (paras[0].ToSafeString())
            {
                case "Xmmc":
                    return !IsZb && !string.IsNullOrEmpty(ZbjgggInfo.Xmmc);
                case "Zbr":
                    return !IsZb && !string.IsNullOrEmpty(ZbjgggInfo.Zbr);
                case "Zhongbr":
                    return !IsZb && !string.IsNullOrEmpty(ZbjgggInfo.Zhongbr);
                case "Zhongbj":
                    return !IsZb && !string.IsNullOrEmpty(ZbjgggInfo.Zhongbr);
                default:
                    return !IsZb && !string.IsNullOrEmpty(ZbjgggInfo.GetPropertyIncludePrivate<string>(paras[0].ToSafeString()));
            }
        }
        /// <summary>
        /// The JSON and archive are written before the base class closes the dialog, so a failure
        /// inside SaveZbjgggInfo keeps the close from being reached.
        /// </summary>
        public override Task TryCloseAsync(bool? dialogResult = null)
        {
            SaveZbjgggInfo();
            return base.TryCloseAsync(dialogResult);
        }
        /// <summary>
        /// Only these seven fields are copied from the spreadsheet onto the current object, and the
        /// rest of ZbjgggInfo is kept. The error text from the reader is added to the message when
        /// there is one.
        /// </summary>
        public void ImportExcel()
        {
            string initDir = string.Format("");
            string path = this.MessageBoxService.ShowOpenFileDialog(initDir);
            string error = null;
            if (!string.IsNullOrEmpty(path))
            {
                var info = TorreTecManager.GetZbjgggInfoFormXls(path, out error);
                if (info != null)
                {
                    ZbjgggInfo.Zbfs = info.Zbfs;
                    ZbjgggInfo.Xmmc = info.Xmmc;
                    ZbjgggInfo.Zbr = info.Zbr;
                    ZbjgggInfo.Zhongbr = info.Zhongbr;
                    ZbjgggInfo.Zhongbj = info.Zhongbj;
                    ZbjgggInfo.Zhongbrq = info.Zhongbrq;
                    ZbjgggInfo.ZhongbiaoXfl = info.ZhongbiaoXfl;
                    // The same sizing rule as at the end of Init: a two-line price gives
                    // ZhongbjHeight 60 and adds 90 to the current FormHeight.
                    int count = string.IsNullOrEmpty(info.Zhongbj) ? 0 : info.Zhongbj.Split(new string[] { Environment.NewLine, "\r", "\n", "\r\n" }, StringSplitOptions.None).Length;
                    if (count > 1)
                    {
                        this.ZhongbjHeight = count * 30;
                        this.FormHeight += ZhongbjHeight + 30;
                    }
                }
                else
                {
                    string msg = string.IsNullOrEmpty(error) ? "读取项目报告Excel文件失败，无法获取项目报告！" : "读取项目报告Excel文件失败：" + error;
                    this.MessageBoxService.Warning(msg);
                    return;
                }
            }
        }
        /// <summary>
        /// Copies the bundled spreadsheet template to the path chosen in the save dialog. The path
        /// is returned through the ref parameter, and the folder is opened only if the user agrees.
        /// </summary>
        public void DownloadZhongbiaojgExcel()
        {
            string initfileName = "中标价公示报告.xlsx";
            if (this.MessageBoxService.ShowSaveFileDialog("请选择中标价公示报告文件路径", ref initfileName))
            {
                FileHelper.FileCopy(System.AppDomain.CurrentDomain.BaseDirectory + @"Template\相关文件模板\中标价公示报告.xlsx", initfileName);
                if (MessageBoxService.YesNo("文件下载完成，是否打开文件所在的位置？"))
                {
                    System.Diagnostics.Process.Start(Path.GetDirectoryName(initfileName));
                }
            }
        }
        /// <summary>
        /// Runs the same checks and generation as SaveZbjg's first step, but opens the preview and
        /// never submits anything.
        /// </summary>
        public void ZhongbiaoGgPreview()
        {
            GenerateExcel(true);
        }
        public void SelectYgjjQdFile()
        {
            string initDir = string.Format($"预工价合同");
            string path = this.MessageBoxService.ShowOpenFileDialog(initDir);
            if (!string.IsNullOrEmpty(path))
            {
                ZbjgggInfo.YgjjQdFileName = System.IO.Path.GetFileName(path);
                var gtfile = System.IO.Path.Combine(GtPostData, ZbjgggInfo.YgjjQdFileName);
                FileHelper.FileCopy(path, gtfile);
            }
        }
        public void PreviewYgjjQdFile()
        {
            if (string.IsNullOrEmpty(ZbjgggInfo.YgjjQdFileName))
            {
                return;
            }
            var gtfile = System.IO.Path.Combine(GtPostData, ZbjgggInfo.YgjjQdFileName);
            if (File.Exists(gtfile))
            {
                if (System.IO.Path.GetExtension(gtfile).ToUpper() == ".PDF")
                {
                    var pdfPreviewViewModel = this.GetVM<PDFPreviewViewModel>();
                    pdfPreviewViewModel.SetPdfPath(System.IO.Path.GetFileNameWithoutExtension(gtfile), gtfile);
                    WindowManager.ShowDialog(pdfPreviewViewModel, null);
                }
                else
                {
                    System.Diagnostics.ProcessStartInfo startInfo = new System.Diagnostics.ProcessStartInfo();
                    startInfo.FileName = gtfile;
                    try
                    {
                        System.Diagnostics.Process.Start(startInfo);
                    }
                    catch (Exception ex)
                    {
                        this.MessageBoxService.Error("打开文件失败：" + ex.Message);
                    }
                }
            }
            else
            {
                MessageBoxService.Error("文件不存在");
            }
        }
        public void RemoveYgjjQdFile()
        {
            var fileName = ZbjgggInfo.YgjjQdFileName;
            ZbjgggInfo.YgjjQdFileName = "";
            if (!string.IsNullOrEmpty(fileName))
            {
                FileHelper.DeleteFile(System.IO.Path.Combine(GtPostData, fileName));
            }
        }
        /// <summary>
        /// Copies the bundled sample PDF to the chosen path, in the same way as
        /// DownloadZhongbiaojgExcel.
        /// </summary>
        public void DownloadYgjjQdDemoFile()
        {
            string initFileName = @"预工价合同.pdf";
            string filename = "预工价合同.pdf";
            if (this.MessageBoxService.ShowSaveFileDialog(initFileName, ref filename))
            {
                FileHelper.FileCopy(System.AppDomain.CurrentDomain.BaseDirectory + @"Template\相关文件模板\预工价合同.pdf", filename);
                if (MessageBoxService.YesNo("文件下载完成，是否打开文件所在的位置？"))
                {
                    System.Diagnostics.Process.Start(Path.GetDirectoryName(filename));
                }
            }
        }
        /// <summary>
        /// Needs an attached QdFile. The contract PDF is fetched only when DzHtFileName is empty or
        /// its file is gone. The file is then copied to a new GUID-named PDF under Temp, which is
        /// passed to MergePdf with the QdFile and is the file shown in the preview.
        /// </summary>
        public void PreviewDzht()
        {
            if (string.IsNullOrEmpty(ZbjgggInfo.QdFileName))
            {
                MessageBoxService.Warning($"{QdFileTitle.Trim(':')}为空，不能预览电子合同！");
                return;
            }
            if (string.IsNullOrEmpty(DzHtFileName) || !File.Exists(DzHtFileName))
            {
                ShowSubBaseForm(() =>
                {
                    try
                    {
                        DzHtFileName = TorreTecManager.GetDzHt(ZbjgggInfo, this.currentZbztbFilePath, this.zbDataXdoc, this.tbDataDoc, this.gclqd_tbztb_filepath, this.gclqd_zbztb_filepath);
                    }
                    catch (Exception ex)
                    {
                        MessageBoxService.Error(ex.Message);
                    }
                }, "正在获取电子合同进度登记表对应的电子合同…");
            }

            if (File.Exists(DzHtFileName))
            {
                var earlyWarningFile = AppDomain.CurrentDomain.BaseDirectory + @"Temp\" + Guid.NewGuid().ToString() + ".pdf";
                FileHelper.FileCopy(DzHtFileName, earlyWarningFile);
                var pdfFilePath = System.IO.Path.Combine(this.GtPostData, ZbjgggInfo.QdFileName);
                PdfHelper.MergePdf(new[] { earlyWarningFile, pdfFilePath });
                PDFPreviewViewModel pdfPreviewViewModel = this.GetVM<PDFPreviewViewModel>();
                pdfPreviewViewModel.SetPdfPath("电子合同", earlyWarningFile);
                WindowManager.ShowDialog(pdfPreviewViewModel, null);
            }
            else
            {
                MessageBoxService.Error("文件不存在");
            }
        }
        private Visibility _QdFileTemplateDownloadVisible = Visibility.Collapsed;
        public Visibility QdFileTemplateDownloadVisible
        {
            get { return _QdFileTemplateDownloadVisible; }
            set
            {
                if (_QdFileTemplateDownloadVisible == value)
                {
                    return;
                }
                this._QdFileTemplateDownloadVisible = value; this.OnPropertyChanged("QdFileTemplateDownloadVisible");
            }
        }
        /// <summary>
        /// Builds the process-report spreadsheet from the cost file into tempDir before asking
        /// where to save it. The report is therefore generated even when the save dialog is
        /// cancelled, and only the copy depends on the user's choice.
        /// </summary>
        public void QdFileTemplateDownload()
        {
            string ConvertFile = System.IO.Path.Combine(this.tempDir, "施工过程重要数据报表（试用）.xlsx");
            var tipFilePath = AppDomain.CurrentDomain.BaseDirectory + @"Template\整体提交招标文件数据报表.xml";
            var reportInfos = TorreTecManager.GetSgGclqdReportInfo(this.gclqdDataFilePath, ZbjgggInfo.TemplateType);
            if (reportInfos == null)
            {
                this.MessageBoxService.Warning("【施工过程重要数据报表（试用）】获取数据失败！");
                return;
            }
            ReportHelper.ExportXls<SgGclqdReportInfo>(tipFilePath, ConvertFile, reportInfos);
            var initFileName = "施工过程重要数据报表（试用）";
            if (this.MessageBoxService.ShowSaveFileDialog("请选择要保存的施工过程重要数据模板路径", ref initFileName))
            {
                FileHelper.FileCopy(ConvertFile, initFileName);
                if (MessageBoxService.YesNo("文件下载完成，是否打开文件所在的位置？"))
                {
                    System.Diagnostics.Process.Start(Path.GetDirectoryName(initFileName));
                }
            }
        }
    }
}
