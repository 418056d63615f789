/*
 * Holds the settings and fixed names that the bid-file checking code shares, and picks a
 * region-specific environment object for a template type. Static properties keep the logged-in
 * user, the start parameter, a framework version string and three UI/PDF flags. Constants give
 * table and column identifiers, result texts, and file and directory names. GetEnv returns a
 * subclass instance whose virtual members (bill file names, backup directories, replace options,
 * table clearing) take the place of the defaults here. GetProjectCode reads a project code out of
 * a tender XML document, and the protected SplitText cuts long text into size-limited pieces
 * paired with the images each piece names.
 */
using FileVerification.Common;
using FileVerification.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace FileVerification.EnvironmentUtil.BaseEnv
{
    /// <summary>
    /// Each instance carries region behaviour through virtual members, while the static members are
    /// shared by every instance and subclass, so setting CurrentUser or a flag through any path
    /// changes it for all readers.
    /// </summary>
    public class BaseEnv
    {
        /// <summary>
        /// 当前登录用户
        /// </summary>
        private static FileVerification.Common.LoginUserInfo currentUser;
        /// <summary>
        /// 当前登录用户
        /// </summary>
        public static FileVerification.Common.LoginUserInfo CurrentUser { get => currentUser; set => currentUser = value; }

        /// <summary>
        /// Static and unset by default, so it reads as null until some caller assigns it; the same
        /// holds for FramworkVersionStr below.
        /// </summary>
        private static FileVerification.Model.StartParameter startParameter;
        public static FileVerification.Model.StartParameter StartParameter { get => startParameter; set => startParameter = value; }

        private static string framworkVersionStr;
        public static string FramworkVersionStr { get => framworkVersionStr; set => framworkVersionStr = value; }

        /// <summary>
        /// Each block below pairs one table identifier with the identifiers of that table's
        /// columns. Being const, these values are compiled into any assembly that uses them, so
        /// changing one means rebuilding those callers too.
        /// </summary>
        public const string BidderTableId = "201609081413";//投标人情况
        public const string BidderTableIdxId = "20160913141201";
        public const string BidderTableIsSelectedId = "20190221102609";
        public const string BidderTableBidNameId = "20160913141202";
        public const string BidderTableZzjgCodeId = "20160913141203";
        public const string BidderTableShortBidNameId = "20160913141204";
        public const string BidderTableFddbrId = "20160913141205";
        public const string BidderTableFddbrzjlxId = "20160913141206";
        public const string BidderTableFddbrzjhmId = "20160913141207";
        public const string BidderTableBidderAddressId = "20160913141208";
        public const string BidderTableIsLeadId = "20160913141209";
        public const string BidderTableIsZxqyId = "20230713000001";

        public const string BidderZzInfoTableId = "201609081414";//投标人资质情况
        public const string BidderZzInfoTableIdxId = "20160914141201";
        public const string BidderZzInfoTableIsSelectedId = "20160908141400";
        public const string BidderZzInfoTableBidderNameId = "20160914141202";
        public const string BidderZzInfoTableZzjgCodeId = "20171017172301";
        public const string BidderZzInfoTableZzNameId = "20160914141203";
        public const string BidderZzInfoTableZzdjId = "20160914141204";
        public const string BidderZzInfoTableZzyxrqId = "20160914141205";
        public const string BidderZzInfoTableZzzsbhId = "20160914141206";

        public const string BidderZyjxhryTableId = "201609081415";//投标人主要管理人员情况
        public const string BidderZyjxhryTableIdxId = "20160914141207";
        public const string BidderZyjxhryTableIsSelectedId = "20160908141500";
        public const string BidderZyjxhryTableBidderNameId = "20160914141208";
        public const string BidderZyjxhryTableZzjgCodeId = "20171017172302";
        public const string BidderZyjxhryTableQdrqId = "20160914141209";
        public const string BidderZyjxhryTableJxhryNameId = "20160914141210";
        public const string BidderZyjxhryTableHjxmId = "20160914141211";
        public const string BidderZyjxhryTableBjbmId = "20160914141212";

        public const string BidderXmyjTableId = "201609081416";//投标人近3年已完成工程项目情况
        public const string BidderXmyjTableIdxId = "20160914141213";
        public const string BidderXmyjTableIsSelectedId = "20160908141600";
        public const string BidderXmyjTableBidderNameId = "20160914141214";
        public const string BidderXmyjTableZzjgCodeId = "20171017172303";
        public const string BidderXmyjTableProjectCodeId = "20160914141215";
        public const string BidderXmyjTableProjectNameId = "20160914141216";
        public const string BidderXmyjTableProjectTypeId = "20160914141217";
        public const string BidderXmyjTableScaleId = "20160914141218";
        public const string BidderXmyjTableHtqdrqId = "20160914141219";
        public const string BidderXmyjTableTotalId = "20160914141220";
        public const string BidderXmyjTableKjgrqId = "20160914141221";
        public const string BidderXmyjTableLocationId = "20160914141222";
        public const string BidderXmyjTableProjectManagerId = "20160914141223";
        public const string BidderXmyjTableFbrNameId = "20160914141224";

        public const string BidderZyzjxmqkTableId = "201609081417";//投标人正在进行项目情况
        public const string BidderZyzjxmqkTableIdxId = "20160908141723";
        public const string BidderZyzjxmqkTableIsSelectedId = "20160908141700";
        public const string BidderZyzjxmqkTableBidderNameId = "20160908141724";
        public const string BidderZyzjxmqkTableZzjgCodeId = "20171017172304";
        public const string BidderZyzjxmqkTableProjectCodeId = "20160908141725";
        public const string BidderZyzjxmqkTableProjectNameId = "20160908141726";
        public const string BidderZyzjxmqkTableScaleId = "20160908141728";
        public const string BidderZyzjxmqkTableHtqdrqId = "20160908141729";
        public const string BidderZyzjxmqkTableTotalId = "20160908141732";
        public const string BidderZyzjxmqkTableKjgrqId = "20160908141733";
        public const string BidderZyzjxmqkTableFbrNameId = "20160908141727";
        public const string BidderZyzjxmqkTableLocationId = "20160908141730";
        public const string BidderZyzjxmqkTableProjectManagerId = "20160908141731";

        public const string BidderInfoMarkId = "201609081599";
        public const string TbhMarkId = "2021101220001";

        public const string OutputImageNeedBak = "OutputImageNeedBak";

        /// <summary>
        /// 核对结果文字：未通过（不影响是否通过）、不通过、警告；核对项名称
        /// </summary>
        public const string UnCheckCodeCText = "×";
        /// <summary>
        /// FailCheckCodeCText and FailStr hold the same text but are separate constants, so editing
        /// one does not change the other.
        /// </summary>
        public const string FailCheckCodeCText = "不通过";
        public const string FailStr = "不通过";
        public const string WarningStr = "警告";
        public const string CheckAndVerifyFile = "核对投标文件";

        /// <summary>
        /// 工作目录中导出的文件名，以及打包到日志目录时使用的文件名
        /// </summary>
        public const string TenderExportFileXml = "TenderExport.xml";
        public const string BidderExportFileXml = "BidderExport.xml";
        public const string QuavoVel_TemplateExportFileXml = "TemplateExport.xml";
        public const string QuavoVel_BidderTemplateExportFileXml = "BidderTemplateExport.xml";
        public const string QuavoVel_TmplConfigExportFileXml = "TmplConfigExport.xml";

        /// <summary>
        /// 模板目录、工程工作目录（相对程序目录），工程配置中模板版本的属性名
        /// </summary>
        public const string TemplateDir = @"Template\";
        public const string ProjectIdDir = @"ProjectFile\";
        public const string VersionCode = "VersionCode";

        /// <summary>
        /// 工程工作目录中的文件：招标清单（接在目录后）、投标工程保存文件
        /// </summary>
        public const string BidderTableBuildFileZbqdXml = @"\BillZbqd.xml";
        public const string BidderProjectSave = "BidderProject.xml";
        public const string QuavoVel_BidderProjectXmlSave = "QuavoVel_BidderProject.xml";

        /// <summary>
        /// 生成投标文件时的压缩目录及其子目录
        /// </summary>
        public const string BidderExportDirName = "BidderExport";
        public const string ProjectLogInfoSaveDir = "Log";
        public const string ProjectTmpZipSaveDir = "Tmp";
        public const string BidderTenderInPortalXmlSaveDir = "Portal";

        /// <summary>
        /// 项目经理身份证件接在项目编码后的文件名
        /// </summary>
        public const string FileProjectManagerDoc = "_项目经理身份证件";

        /// <summary>
        /// 生成结果提示：MD5、模板名、身份校验、包标识、归属
        /// </summary>
        public const string GenerateFileHint = "MD5：{0}\r\n模板：{1}\r\n身份校验：{2}\r\n包标识：{3}\r\n归属：{4}";
        public static string[] ORGANIZATIONCODENAMES = new string[] { "王小明", "赵大伟" };

        /// <summary>
        /// Eight field keys, in a fixed order, for the bidder's own information.
        /// </summary>
        public static string[] BidderInfoFields = new string[] { "tendererTableId",
            "tendererName",
            "tendererCreditCode",
            "frzhrxm",
            "frzhrzjlx",
            "frzhrzjhm",
            "tendererAddrProvince",
            "tendererAddrCity" };

        /// <summary>
        /// Seven field keys for a consortium member.
        /// </summary>
        public static string[] LhtInfoFields = new string[] { "bidSubCompanyName",
            "bidSubCompanyCode",
            "bidSubCompanyAddrProvince",
            "bidSubCompanyAddrCity",
            "bidSubManager",
            "bidSubManagerCardType",
            "bidSubManagerCardNum" };

        /// <summary>
        /// Every entry here also appears in LhtInfoFields; these are the member fields named for
        /// leaving out of the PDF when their value is empty.
        /// </summary>
        public static string[] NoShowInPDFWithEmptyValueFields = new string[] { "bidSubCompanyAddrCity",
            "bidSubManagerCardType",
            "bidSubManagerCardNum" };

        /// <summary>
        /// Defaults: quick-edit popup on, PDF footer on, field colour kept off; any caller can
        /// change them for the whole process.
        /// </summary>
        private static bool isQuickEditFormPopup = true;
        public static bool IsQuickEditFormPopup { get => isQuickEditFormPopup; set => isQuickEditFormPopup = value; }

        private static bool isGenPDFFooter = true;
        public static bool IsGenPDFFooter { get => isGenPDFFooter; set => isGenPDFFooter = value; }

        private static bool isKeepFieldColor = false;
        public static bool IsKeepFieldColor { get => isKeepFieldColor; set => isKeepFieldColor = value; }

        /// <summary>
        /// Unlike the settings above, this is an instance field, so each environment object
        /// returned by GetEnv starts with its own empty value.
        /// </summary>
        public string SaveBtnFocused = "";

        /// <summary>
        /// 账单文件名称
        /// </summary>
        public virtual string BillFileName
        {
            // Subclasses may override this, so callers should read it from the object GetEnv
            // returns rather than assume this name.
            get
            {
                return "BillBaseInfo.xml";
            }
        }

        /// <summary>
        /// 账单文件名称
        /// </summary>
        public virtual string BillFileNameImportedDesc
        {
            get
            {
                // The imported and unimported descriptions differ only in their bracketed hint,
                // which tells the user whether the bill must be decompressed before a file browser
                // opens it.
                return "账单(未被文件浏览器占用无需解压缩)";
            }
        }

        /// <summary>
        /// 账单文件名称
        /// </summary>
        public virtual string BillFileNameUnImportedDesc
        {
            get
            {
                return "账单(文件浏览器打开请先解压缩)";
            }
        }

        public virtual string TenderBackUpDir
        {
            get
            {
                // Built on the roaming application-data folder on every read; the trailing
                // backslash lets callers append a file name directly. BidderBackUpDir follows the
                // same pattern with a different last folder.
                return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\FileVerification\tender\";
            }
        }

        public virtual string BidderBackUpDir
        {
            get
            {
                return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\FileVerification\bidder\";
            }
        }

        /// <summary>
        /// 招标书基础信息填报文件路径
        /// </summary>
        public virtual string TenderBaseInfoConfigXmlPath
        {
            get
            {
                // No separator is added before the relative part, which relies on the application
                // base directory ending with a backslash.
                return AppDomain.CurrentDomain.BaseDirectory + @"TenderDocument\招标书基础信息.xml";
            }
        }

        /// <summary>
        /// 标准替换逻辑替换选项
        /// </summary>
        public virtual List<SelectInfo> NormalReplaceSelectInfos
        {
            get
            {
                // A fresh list and fresh option objects are built on every read, so a caller can
                // change what it gets without affecting any other caller.
                List<SelectInfo> selectInfos = new List<SelectInfo>();
                selectInfos.Add(new SelectInfo
                {
                    Name = "投标人账单",
                    OptionList = new ThreadSafeObservableCollection<OptionInfo>() {
                        new OptionInfo{Value="社会统一信用代码",Idx=1},
                        new OptionInfo{Value="公司名称",Idx=2},
                        new OptionInfo{Value="机构代码",Idx=3},
                        new OptionInfo{Value="投标人名称",Idx=4},
                        new OptionInfo{Value="联合体成员名称",Idx=5},
                        new OptionInfo{Value="项目负责人",Idx=6},
                        new OptionInfo{Value="联合体成员项目负责人",Idx=7},
                        new OptionInfo{Value="法定代表人",Idx=8},
                        new OptionInfo{Value="授权委托人",Idx=9},
                        new OptionInfo{Value="集团名称",Idx=10},
                        new OptionInfo{Value="地址-身份证",Idx=11},
                        new OptionInfo{Value="证件号码",Idx=12},
                        new OptionInfo{Value="邮政编码",Idx=13},
                        new OptionInfo{Value="手机",Idx=14},
                        new OptionInfo{Value="办公电话",Idx=15}
                    }
                });
                // The second group repeats the same fifteen options with the same Idx values 1 to
                // 15; only the group name differs.
                selectInfos.Add(new SelectInfo
                {
                    Name = "联合体待组成负责人",
                    OptionList = new ThreadSafeObservableCollection<OptionInfo>() {
                        new OptionInfo{Value="社会统一信用代码",Idx=1},
                        new OptionInfo{Value="公司名称",Idx=2},
                        new OptionInfo{Value="机构代码",Idx=3},
                        new OptionInfo{Value="投标人名称",Idx=4},
                        new OptionInfo{Value="联合体成员名称",Idx=5},
                        new OptionInfo{Value="项目负责人",Idx=6},
                        new OptionInfo{Value="联合体成员项目负责人",Idx=7},
                        new OptionInfo{Value="法定代表人",Idx=8},
                        new OptionInfo{Value="授权委托人",Idx=9},
                        new OptionInfo{Value="集团名称",Idx=10},
                        new OptionInfo{Value="地址-身份证",Idx=11},
                        new OptionInfo{Value="证件号码",Idx=12},
                        new OptionInfo{Value="邮政编码",Idx=13},
                        new OptionInfo{Value="手机",Idx=14},
                        new OptionInfo{Value="办公电话",Idx=15}
                    }
                });
                return selectInfos;
            }
        }

        /// <summary>
        /// 取得工程编号
        /// </summary>
        /// <param name="tenderXml"></param>
        /// <returns></returns>
        public static string GetProjectCode(XmlDocument tenderXml)
        {
            // The XPath starts at Sheet1, so it only matches when that element is the document
            // root; if nothing matches, column1 is null and both lookups below give null.
            var column1 = tenderXml.SelectSingleNode("Sheet1/Table1/Row1/投标人基本情况表/Column1");
            // Children are matched by their exact element name, including the long explanatory
            // text, so any change to that name in the tender XML makes the lookup return null.
            var projCodeBefore = column1?.ChildNodes.Cast<XmlNode>().FirstOrDefault(x => x.Name == "工程编号前缀(为方便填报输入(如xxxx/xxxx/TB)工程资料交易中心有)")?.InnerText;
            var projCode = column1?.ChildNodes.Cast<XmlNode>().FirstOrDefault(x => x.Name == "工程编号或工程融资纸质表(文件)编号(填招标文件上写的工程编号,下面两个框能填则填根据资料交易中心表格输入编号如:RT/RT/TB/2015552,仅第一行框能填不用填很难判断自身编号是哪个则填招标文件写的编号)")?.InnerText;
            // Both parts must be present: a prefix such as "AB/TB/" and a code "123" return
            // "AB/TB/123", while a prefix with no code falls through to the next lookup.
            if (!string.IsNullOrEmpty(projCodeBefore) && !string.IsNullOrEmpty(projCode))
            {
                return projCodeBefore + projCode;
            }
            // The fallback reads a separate element under the same Column1 by full path and is
            // used only when the two-part code is incomplete.
            var projCode2 = tenderXml.SelectSingleNode("Sheet1/Table1/Row1/投标人基本情况表/Column1/工程编号（为方便、可选择按国家规定标准进行编号或再按法规要求在框1较为详细填写工程编号。情况较复杂时选填框1）")?.InnerText;
            if (!string.IsNullOrEmpty(projCode2))
            {
                return projCode2;
            }
            // An empty string rather than null comes back when no code is found, so callers can
            // test it with string.IsNullOrEmpty.
            return "";
        }

        /// <summary>
        /// 对于文本过长的内容超出图片长度，截取片段
        /// </summary>
        /// <param name="list"></param>
        /// <param name="imagePathList"></param>
        /// <param name="contentText"></param>
        /// <param name="maxLength"></param>
        protected static void SplitText(List<KeyValueItem> list, string contentText, List<string> imagePathList, int maxLength)
        {
            // splitStr is shrunk step by step until its measured length fits maxLength, and
            // splitStrLength tracks the cut position for the last-resort cut by size.
            var splitStr = contentText;
            var splitStrLength = splitStr.Length;
            // Each line break is counted as three characters ("111") when measuring, so text with
            // many breaks is cut sooner than its raw length suggests.
            while (Helper.GetTextLength(splitStr.Replace(System.Environment.NewLine, "111").Replace("\n", "111")) > maxLength)
            {
                //先截取一段，避免页图片太多，调用方法又占用大量内存
                var length = maxLength + 100;
                // The first cut keeps only maxLength + 100 characters (600 when maxLength is 500),
                // so the finer searches below work on a short string instead of the whole text.
                if (splitStr.Length > length)
                {
                    splitStr = splitStr.Substring(0, length).TrimStart(System.Environment.NewLine.ToArray());
                    splitStrLength = length;
                }
                bool isContinue = false;

                // The preferred cut is just before the last line break; if that break is at
                // position 0 the prefix is empty, and isContinue then skips the full-stop and "\n"
                // rules but still allows the "；" rule.
                if (splitStr.IndexOf(Environment.NewLine) > -1)
                {
                    var t = splitStr.Substring(0, splitStr.LastIndexOf(Environment.NewLine));
                    if (!string.IsNullOrEmpty(t))
                    {
                        splitStr = t;
                        continue;
                    }
                    isContinue = true;
                }
                if (!isContinue && splitStr.IndexOf("。") > -1)
                {
                    // Cutting at the last "。" drops that character from this piece, so it is left
                    // at the start of the text that the next recursive call handles.
                    var t = splitStr.Substring(0, splitStr.LastIndexOf("。"));
                    if (!string.IsNullOrEmpty(t))
                    {
                        if (t == splitStr)
                        {
                            t = splitStr.Substring(0, splitStr.LastIndexOf("。") - 20);
                        }
                        splitStr = t;
                        continue;
                    }
                }
                if (!isContinue && splitStr.IndexOf("\n") > -1)
                {
                    var t = splitStr.Substring(0, splitStr.LastIndexOf("\n"));
                    if (!string.IsNullOrEmpty(t))
                    {
                        if (t == splitStr)
                        {
                            t = splitStr.Substring(0, splitStr.LastIndexOf("\n") - 20);
                        }
                        splitStr = t;
                        continue;
                    }
                }
                // Unlike the rules above, this cut keeps the "；" in the piece; when the "；" is the
                // last character, the piece would not shrink, so the cut moves 20 characters
                // before it.
                if (splitStr.IndexOf("；") > -1)
                {
                    var t = splitStr.Substring(0, splitStr.LastIndexOf("；") + 1);
                    if (!string.IsNullOrEmpty(t))
                    {
                        if (t == splitStr)
                        {
                            t = splitStr.Substring(0, splitStr.LastIndexOf("；") - 20);
                        }
                        splitStr = t;
                        continue;
                    }
                }
                // Last resort when no separator helps: the cut position drops by 100 until it is
                // below the current length, e.g. length 250 with splitStrLength 300 gives 200, and
                // the string is cut to 200 characters.
                while (splitStrLength >= splitStr.Length)
                {
                    splitStrLength -= 100;
                }
                splitStr = splitStr.Substring(0, splitStrLength);
            }
            // An empty piece ends the recursion; that also happens when contentText itself is
            // empty.
            if (!string.IsNullOrEmpty(splitStr))
            {
                // An image belongs to a piece when its file name appears in the piece's text;
                // several matches are joined with "|", and none gives an empty Value.
                var images = imagePathList.Where(x => splitStr.Contains(System.IO.Path.GetFileName(x))).ToArray();
                list.Add(new KeyValueItem
                {
                    Key = splitStr,
                    Value = string.Join("|", images)
                });
                // The piece is stripped from contentText by ReplaceFirst, leading line-break
                // characters are trimmed, and the rest is split by the recursive call, so pieces
                // are added to list in text order.
                contentText = contentText.ReplaceFirst(splitStr, "").TrimStart(System.Environment.NewLine.ToArray());
                SplitText(list, contentText, imagePathList, maxLength);
            }
        }

        public virtual bool IsTableCanClearData(string code)
        {
            // The base answer is false for every code; an environment subclass can override this
            // to allow clearing particular tables.
            return false;
        }

        /// <summary>
        /// Maps each template type to its environment subclass; the subclasses override the virtual
        /// members here. Types not listed fall back to Env_Normal, so a new enum value gets default
        /// behaviour until a case is added. Each case also names the tender and bid types that the
        /// VmBussFactory of 011 and 022 sends to the same region.
        /// </summary>
        public static BaseEnv GetEnv(TemplateFileType templateFileType)
        {
            // Each subclass is reached from three enum values: a short code name, a
            // qualification-document type and a tender or bid type.
            switch (templateFileType)
            {
                case TemplateFileType.FjJl:
                case TemplateFileType.监理:
                case TemplateFileType.监理投标资格预审文件:
                    return new FileVerification.EnvironmentUtil.BaseEnv.Areas.FjJl.Env_FjJl();
                case TemplateFileType.RalvaDex:
                case TemplateFileType.招标:
                case TemplateFileType.资格预审公告条件_广西_最高投标限价预审查:
                    return new FileVerification.EnvironmentUtil.BaseEnv.Areas.RalvaDex.Env_RalvaDex();
                case TemplateFileType.JaltaLin:
                case TemplateFileType.资格预审文件及附录附件有评分因素:
                case TemplateFileType.合同_材料设备采购合同模板_广西_非监督招标_最高投标限价预审查:
                    return new FileVerification.EnvironmentUtil.BaseEnv.Areas.JaltaLin.Env_JaltaLin();
                case TemplateFileType.RalvaDexNormal:
                case TemplateFileType.标准资格预审文件及附录附件:
                case TemplateFileType.标段_最高投标限价预审查_非监督_施工:
                    return new FileVerification.EnvironmentUtil.BaseEnv.Areas.RalvaDexNormal.Env_RalvaDexNormal();
                case TemplateFileType.RalvaDexNormalZgys:
                case TemplateFileType.标准资格预审文件及附录附件有评分因素:
                case TemplateFileType.标段最高投标限价预审查_非监督_总包:
                    return new FileVerification.EnvironmentUtil.BaseEnv.Areas.RalvaDexNormalZgys.Env_RalvaDexNormalZgys();
                case TemplateFileType.Jalnolix:
                case TemplateFileType.救助类营设项目资格预审文件及附录附件有退出机制:
                case TemplateFileType.工程量清单_广西_省本级_政府采购_钢结构:
                    return new FileVerification.EnvironmentUtil.BaseEnv.Areas.Jalnolix.Env_Jalnolix();
                case TemplateFileType.KcSj:
                case TemplateFileType.科创器材资格预审文件及附录附件及器材清单:
                case TemplateFileType.招标文件_广西_康采尔设计施工合并:
                    return new FileVerification.EnvironmentUtil.BaseEnv.Areas.KcSj.Env_KcSj();
                case TemplateFileType.Kc:
                case TemplateFileType.交通机电资格预审文件及附录附件:
                case TemplateFileType.招标文件_广西_normelia:
                    return new FileVerification.EnvironmentUtil.BaseEnv.Areas.Kc.Env_Kc();
                case TemplateFileType.Sj:
                case TemplateFileType.室内装饰资格预审文件及附录附件:
                case TemplateFileType.设计文件:
                    return new FileVerification.EnvironmentUtil.BaseEnv.Areas.Sj.Env_Sj();//勘察设计
                case TemplateFileType.JzsfzhRalvaDexZz:
                case TemplateFileType.室内装饰建筑师及结构工程师执业文书:
                case TemplateFileType.建筑师负责制设计文件:
                    return new FileVerification.EnvironmentUtil.BaseEnv.Areas.IxreRa.Env_IxreRa();
                case TemplateFileType.QuavoVel:
                case TemplateFileType.银离类项目资格预审文件及附录附件:
                case TemplateFileType.标段_勘设_材料_全过程跟踪审计:
                    return new FileVerification.EnvironmentUtil.BaseEnv.Areas.QuavoVel.Env_QuavoVel();
                case TemplateFileType.TalnoVia:
                case TemplateFileType.银离类项目资格预审文件及附录附件有评分因素:
                case TemplateFileType.标段_总包_勘设_材料_全过程跟踪审计:
                    return new FileVerification.EnvironmentUtil.BaseEnv.Areas.TalnoVia.Env_TalnoVia();
                case TemplateFileType.Sl:
                case TemplateFileType.市设一级建造师执业文书:
                case TemplateFileType.监理中标服务费广西_标段:
                    return new FileVerification.EnvironmentUtil.BaseEnv.Areas.Sl.Env_Sl();
                case TemplateFileType.ValnoVo:
                case TemplateFileType.市设一级建造师执业文书有评分因素:
                case TemplateFileType.监理中标服务费广西_标段_总包:
                    return new FileVerification.EnvironmentUtil.BaseEnv.Areas.ValnoVo.Env_ValnoVo();
                case TemplateFileType.Glyh:
                case TemplateFileType.救助类营设项目资格预审文件及附录附件:
                case TemplateFileType.招标文件_广西_钢筋连接:
                    return new FileVerification.EnvironmentUtil.BaseEnv.Areas.Glyh.Env_Glyh();
                case TemplateFileType.Welvovio:
                case TemplateFileType.非招标普通施工招标资格预审文件及附录附件:
                case TemplateFileType.标段_设备材料采购_广西_全过程咨询:
                    return new FileVerification.EnvironmentUtil.BaseEnv.Areas.Welvovio.Env_Welvovio();
                case TemplateFileType.Pelterix:
                case TemplateFileType.勘察费用招标资格预审文件及附录附件:
                case TemplateFileType.工程咨询标段采购监理_广西_南宁市:
                    return new FileVerification.EnvironmentUtil.BaseEnv.Areas.Pelterix.Env_Pelterix();
                case TemplateFileType.PelterixZgys:
                case TemplateFileType.勘察费用招标资格预审文件及附录附件有评分因素:
                case TemplateFileType.工程咨询总包采购监理_广西_南宁市:
                    return new FileVerification.EnvironmentUtil.BaseEnv.Areas.PelterixZgys.Env_PelterixZgys();
                // The fallback Env_Normal lives in the Areas.Sj namespace, beside Env_Sj, and is a
                // different class from it.
                default:
                    return new FileVerification.EnvironmentUtil.BaseEnv.Areas.Sj.Env_Normal();
            }
        }

        /// <summary>Word field names of the bid templates the check services look for.</summary>
        public static class Template
        {
            /// <summary>Field telling whether the project is located by its code (its value "是" turns on the extra period checks).</summary>
            public const string LocationCodeProjectId = "LocationCodeProjectId";
        }

        /// <summary>Settings of the program's appSettings the bid tables print.</summary>
        public static class AppConfigSetting
        {
            /// <summary>Content version printed with the bid file (appSettings "BiddingFileContentVersion").</summary>
            public static string BiddingFileContentVersion => System.Configuration.ConfigurationManager.AppSettings["BiddingFileContentVersion"];
        }
    }
}
