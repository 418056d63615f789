/*
 * Holds one bill-of-quantities project in memory and moves it between a working folder, a zipped
 * project file and an exchange XML package. The project is a GlyhqdEditorInfo header plus several
 * lists of GlyhqdProjectTable rows linked by Pid. CreateProject and OpenProject build instances;
 * ImportQdNormalXml parses a BCXX package into rows, sorts them with QdTablsSplit, attaches them
 * to the fixed top nodes made in the constructor and rolls totals upward. SaveProjectInfo
 * recomputes header totals, writes QdDataFile.xml into BaseDir and zips the folder, and QdInfoInit
 * reads that file back. OnExportQdProjectInfo writes a package through ProjectDataCreateToXmlFile
 * and passes it to business validation, branching on FileType (1 or 2) and the static
 * ConverterUtils.templateFileType.
 */
using Ciac.EbidFile;
using Ciac.EbidFile.Config;
using Ciac.EbidFile.EnumClass;
using FileVerification.Common;
using FileVerification.Fenreno.Enums;
using FileVerification.BillOfQuantities.Tools;
using GalaSoft.MvvmLight;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;

namespace FileVerification.Fenreno.Model
{
    /// <summary>
    /// Derives from ObservableObject, but only the ProjectQdInfo setter raises a change
    /// notification; every other property is a plain get/set with no notification.
    /// </summary>
    public class EQdFileInfo : ObservableObject
    {
        /// <summary>
        /// Set only in the constructor. The code compares it with 1 and 2: with 1 the export is a
        /// 招标包 package, and with 2 it is a 清标工程量清单 package, in which several header totals are also
        /// forced from null to 0 by SumProject.
        /// </summary>
        public int FileType { get; }

        /// <summary>
        /// Constructing an instance has disk side effects: a fresh ProjectId fixes BaseDir, and
        /// that folder is created at once. It then builds the seven 工程量清单表 top nodes and the 计日工汇总表
        /// and 暂列金额 top nodes, each with a new GUID held in a tabGUID field so that imported rows
        /// can later be attached to them by Pid.
        /// </summary>
        public EQdFileInfo(int fileType)
        {
            this.FileType = 2;
            this.FileType = fileType;
            // ProjectId must be assigned before BaseDir is first read, because the BaseDir getter
            // caches a path built from it.
            this.ProjectId = Guid.NewGuid().ToString();
            if (!System.IO.Directory.Exists(this.BaseDir))
            {
                System.IO.Directory.CreateDirectory(this.BaseDir);
            }
            // One GUID per top node; the same value is used as the node's Id below and kept in the
            // field for Pid linking during import.
            this.tabGUID1 = Guid.NewGuid().ToString();
            this.tabGUID2 = Guid.NewGuid().ToString();
            this.tabGUID3 = Guid.NewGuid().ToString();
            this.tabGUID4 = Guid.NewGuid().ToString();
            this.tabGUID5 = Guid.NewGuid().ToString();
            this.tabGUID6 = Guid.NewGuid().ToString();
            this.tabGUID7 = Guid.NewGuid().ToString();
            this.tabGUID_Jrg = Guid.NewGuid().ToString();
            this.tabGUID_Zl = Guid.NewGuid().ToString();
            // Only the seven bill top nodes get IsZb, and only when FileType is 1; the two
            // OtherList top nodes leave IsZb at its default.
            bool Zb_Enable = this.FileType == 1;
            // The order of this list is the order the bill tables appear in AllTabList, and
            // therefore in the TABJEKTBPIZHU section of QdDataFile.xml.
            this.QdList = new List<GlyhqdProjectTable>()
            {
                new GlyhqdProjectTable(){Id = tabGUID1,IsTopNode=true,SubName="分部分项工程和单价措施项目清单与计价表",EqdFileType =GlyhqdFileType.工程量清单表_001,IsZb=Zb_Enable},
                new GlyhqdProjectTable(){Id = tabGUID2,IsTopNode=true,SubName="国有投资概（预）算编制规定   1  水利水电设备安装工程计价表  合计50",EqdFileType =GlyhqdFileType.工程量清单表_002,IsZb=Zb_Enable},
                new GlyhqdProjectTable(){Id = tabGUID3,IsTopNode=true,SubName="国有投资概（预）算编制规定   1  水利水电工程临时工程计价表    合计30",EqdFileType =GlyhqdFileType.工程量清单表_003,IsZb=Zb_Enable},
                new GlyhqdProjectTable(){Id = tabGUID4,IsTopNode=true,SubName="国有投资概（预）算编制规定   1  水利水电工程独立费用估价表      合计50",EqdFileType =GlyhqdFileType.工程量清单表_004,IsZb=Zb_Enable},
                new GlyhqdProjectTable(){Id = tabGUID5,IsTopNode=true,SubName="国有投资概（预）算编制规定   1  其他税费计价表            合计25",EqdFileType =GlyhqdFileType.工程量清单表_005,IsZb=Zb_Enable},
                new GlyhqdProjectTable(){Id = tabGUID6,IsTopNode=true,SubName="专业工程暂估价表                                   合计10",EqdFileType =GlyhqdFileType.工程量清单表_006,IsZb=Zb_Enable},
                new GlyhqdProjectTable(){Id = tabGUID7,IsTopNode=true,SubName="辽宁省会同河流域综合治理项目（一期）工程 枢纽工程1 混凝土辽宁省会同迎水坝工程      合计30",EqdFileType =GlyhqdFileType.工程量清单表_007,IsZb=Zb_Enable},
            };
            // The three 单价分析 lists and ZgjList start empty; in this class rows reach them only
            // through QdTablsSplit.
            this.QddjfxList = new List<GlyhqdProjectTable>();
            this.QddjfxrgList = new List<GlyhqdProjectTable>();
            this.QddjfxclList = new List<GlyhqdProjectTable>();
            // OtherList starts with only the 计日工汇总表 and 暂列金额 top nodes. CreateProject and
            // ImportQdNormalXml add the three 计日工 sub-table top nodes under tabGUID_Jrg.
            this.OtherList = new List<GlyhqdProjectTable>()
            {
                new GlyhqdProjectTable(){Id = tabGUID_Jrg,IsTopNode =true,SubName="计日工表",EqdFileType =GlyhqdFileType.计日工汇总表},
                new GlyhqdProjectTable(){Id = tabGUID_Zl,IsTopNode =true,SubName="暂列金额",EqdFileType =GlyhqdFileType.暂列金额},
            };
            this.ZgjList = new List<GlyhqdProjectTable>();
        }

        /// <summary>
        /// Ids of the nine constructor top nodes. ImportQdNormalXml uses them as the Pid of
        /// imported rows that carry no Pid. ProjectTabConvertToQdView replaces the lists with
        /// loaded rows but leaves these fields holding the constructor's GUIDs.
        /// </summary>
        private string tabGUID1;
        private string tabGUID2;
        private string tabGUID3;
        private string tabGUID4;
        private string tabGUID5;
        private string tabGUID6;
        private string tabGUID7;
        private string tabGUID_Jrg;
        private string tabGUID_Zl;
        /// <summary>
        /// Built on first read while the backing field is null or empty, as the application base
        /// directory plus ProjectData\&lt;ProjectId&gt;\. The trailing backslash matters, because
        /// callers append names such as ExportQdFile.xml directly.
        /// </summary>
        public string BaseDir
        {
            get
            {
                if (string.IsNullOrEmpty(_baseDir))
                {
                    // Setting BaseDir to null or empty makes the next read rebuild it from the
                    // current ProjectId. Changing ProjectId after a read does not move an already
                    // cached BaseDir.
                    _baseDir = AppDomain.CurrentDomain.BaseDirectory + @"ProjectData\" + ProjectId + @"\";
                }
                return _baseDir;
            }
            set
            {
                _baseDir = value;
            }
        }
        private string _baseDir;
        /// <summary>
        /// Target path of the zipped project; SaveProjectInfo zips BaseDir into it only when this
        /// is non-empty and no other file name is given.
        /// </summary>
        public string OpenFileName
        {
            get
            {
                return _openFileName;
            }
            set
            {
                _openFileName = value;
            }
        }
        private string _openFileName;
        public string ProjectId
        {
            get
            {
                return _projectId;
            }
            set
            {
                _projectId = value;
            }
        }
        private string _projectId;

        /// <summary>
        /// 是否需要保存
        /// </summary>
        public bool IsNeedSave
        {
            get
            {
                return _isNeedSave;
            }
            set
            {
                _isNeedSave = value;
            }
        }
        /// <summary>
        /// This class only ever sets the flag to false, in SaveProjectInfo and OpenProject.
        /// </summary>
        private bool _isNeedSave;
        /// <summary>
        /// Public field next to the property; assigning the field directly skips the
        /// RaisePropertyChanged call made by the setter below.
        /// </summary>
        public GlyhqdEditorInfo _projectQdInfo;
        public GlyhqdEditorInfo ProjectQdInfo
        {
            get
            {
                return _projectQdInfo;
            }
            set
            {
                _projectQdInfo = value;
                base.RaisePropertyChanged(() => this.ProjectQdInfo);
            }
        }
        /// <summary>
        /// Rows of the seven 工程量清单表 tables: each table's top node and its descendants, linked
        /// through Pid. QdTablsSplit fills it and derives each row's SourcePath.
        /// </summary>
        public List<GlyhqdProjectTable> QdList
        {
            get
            {
                return _qdList;
            }
            set
            {
                _qdList = value;
            }
        }
        private List<GlyhqdProjectTable> _qdList;
        /// <summary>
        /// Rows of 工程量清单单价分析表. Their Qdid ties each one to a bill row, and detail rows point back
        /// to them through Fxid.
        /// </summary>
        public List<GlyhqdProjectTable> QddjfxList
        {
            get
            {
                return _qddjfxList;
            }
            set
            {
                _qddjfxList = value;
            }
        }
        private List<GlyhqdProjectTable> _qddjfxList;
        /// <summary>
        /// 人工费明细 detail rows of the unit-price analysis; ImportQdNormalXml copies Qdid onto them
        /// from the analysis row whose Id equals their Fxid.
        /// </summary>
        public List<GlyhqdProjectTable> QddjfxrgList
        {
            get
            {
                return _qddjfxrgList;
            }
            set
            {
                _qddjfxrgList = value;
            }
        }
        private List<GlyhqdProjectTable> _qddjfxrgList;
        /// <summary>
        /// 材料_主材费明细 detail rows, linked the same way as QddjfxrgList through Fxid and Qdid.
        /// </summary>
        public List<GlyhqdProjectTable> QddjfxclList
        {
            get
            {
                return _qddjfxclList;
            }
            set
            {
                _qddjfxclList = value;
            }
        }
        private List<GlyhqdProjectTable> _qddjfxclList;
        /// <summary>
        /// 计日工汇总表, the three 计日工 sub-tables and 暂列金额 rows.
        /// </summary>
        public List<GlyhqdProjectTable> OtherList
        {
            get
            {
                return _otherList;
            }
            set
            {
                _otherList = value;
            }
        }
        private List<GlyhqdProjectTable> _otherList;
        /// <summary>
        /// Rows of the three 暂估价 tables. A bill row counts as tied to a 暂估价 entry when some row
        /// here has Qdid equal to that bill row's Id.
        /// </summary>
        public List<GlyhqdProjectTable> ZgjList
        {
            get
            {
                return _zgjList;
            }
            set
            {
                _zgjList = value;
            }
        }
        private List<GlyhqdProjectTable> _zgjList;
        /// <summary>
        /// A new list is built on every read, so callers that read it repeatedly, as
        /// SpecialTableDispose does once per exported row, copy all six lists each time. The items
        /// are the same objects, so editing them edits the project; adding to or removing from the
        /// result does not change the project's lists.
        /// </summary>
        public List<GlyhqdProjectTable> AllTabList
        {
            get
            {
                List<GlyhqdProjectTable> listTabAll = new List<GlyhqdProjectTable>();
                foreach (GlyhqdProjectTable item in this.QdList)
                {
                    listTabAll.Add(item);
                }
                foreach (GlyhqdProjectTable item in this.QddjfxList)
                {
                    listTabAll.Add(item);
                }
                foreach (GlyhqdProjectTable item in this.QddjfxrgList)
                {
                    listTabAll.Add(item);
                }
                foreach (GlyhqdProjectTable item in this.QddjfxclList)
                {
                    listTabAll.Add(item);
                }
                foreach (GlyhqdProjectTable item in this.OtherList)
                {
                    listTabAll.Add(item);
                }
                foreach (GlyhqdProjectTable item in this.ZgjList)
                {
                    listTabAll.Add(item);
                }
                return listTabAll;
            }
        }

        /// <summary>
        /// 工程信息
        /// </summary>
        /// <param name="file"></param>
        public void QdInfoInit(string file)
        {
            // Loads a saved QdDataFile.xml as CreateQdDataXml writes it. The header fields are
            // filled only when TD rows exist, and the tables are always rebuilt from the same
            // document.
            XDocument config = XDocument.Load(file);
            // The path is relative to the document, so DATA2 must be the root element, as
            // CreateQdDataXml writes it.
            List<XElement> xElements = config.XPathSelectElements("DATA2/PROJECTQDINFO/TD").ToList();
            if (xElements != null && xElements.Count > 0)
            {
                ProjectQdInfo = new GlyhqdEditorInfo();
                // Only writable properties that carry GlyhqdInfoAttribute are filled. A property
                // with no matching TD keeps the default from new GlyhqdEditorInfo.
                foreach (PropertyInfo fi in ProjectQdInfo.GetType().GetProperties())
                {
                    if (fi.CanWrite)
                    {
                        // The attribute is looked up on GlyhqdEditorInfo by the property's name,
                        // so the same attribute read by CreateQdDataXml decides which TD maps back
                        // to which property.
                        GlyhqdInfoAttribute fieldIfno = typeof(GlyhqdEditorInfo).GetProperty(fi.Name).GetCustomAttribute<GlyhqdInfoAttribute>();
                        if (fieldIfno != null)
                        {
                            // FieldCode is a comma-separated list of codes, and a TD matches when
                            // its dataCode equals any one of them.
                            XElement nodeAttribute = xElements.FirstOrDefault(x => fieldIfno.FieldCode.Split(',').Contains(XmlHelper.GetXmlAttributeValue(x, "dataCode")));
                            if (nodeAttribute != null)
                            {
                                // A missing value attribute passes null. For bool, int and decimal
                                // properties TryParse then fails and the property stays unset; a
                                // string property receives null.
                                AttributeValueHandle(ProjectQdInfo, fi, nodeAttribute.Attribute("value")?.Value);
                            }
                        }
                    }
                }
            }
            // This runs even when there are no TD rows, so the tables load without a header;
            // ProjectQdInfo then keeps its previous value, which for OpenProject is null.
            ProjectTabConvertToQdView(config);
        }

        // 索引 属性 值
        private static void AttributeValueHandle(object x, PropertyInfo aa, string bb)
        {
            // Converts the text to the property's type and writes it by reflection. bool, int/int?
            // and decimal/decimal? are set only when parsing succeeds, so "" or "abc" leaves the
            // old value in place. Decimal.TryParse uses the current culture, so "12.50" becomes
            // 12.50m under a culture whose decimal separator is a period.
            if (aa.PropertyType == typeof(Boolean))
            {
                if (Boolean.TryParse(bb, out bool setValue))
                {
                    aa.SetValue(x, setValue, null);
                }
            }
            else if (aa.PropertyType == typeof(int) || aa.PropertyType == typeof(int?))
            {
                if (Int32.TryParse(bb, out int setValue))
                {
                    aa.SetValue(x, setValue, null);
                }
            }
            else if (aa.PropertyType == typeof(decimal) || aa.PropertyType == typeof(decimal?))
            {
                if (Decimal.TryParse(bb, out decimal setValue))
                {
                    aa.SetValue(x, setValue, null);
                }
            }
            else
            {
                // Every other property type receives the raw string, so properties mapped this way
                // must be string-typed for SetValue to succeed.
                aa.SetValue(x, bb, null);
            }
        }

        /// <summary>
        /// Recomputes the header totals, rewrites QdDataFile.xml in BaseDir, then zips the whole
        /// BaseDir into fileName, or into OpenFileName when fileName is empty. When OpenFileName is
        /// empty nothing is zipped, even if fileName is given, and only the folder is updated.
        /// </summary>
        public void SaveProjectInfo(string fileName = "", bool isSetNeedSave = true)
        {
            // SumProject runs first so that the TD values written by CreateQdDataXml carry current
            // totals.
            SumProject();
            // The template comes from templateFileType, and only its root attributes TABLENAME,
            // CONFIG and TEMPLATEDATA are used; CreateQdDataXml throws if one of them is missing.
            string tempPath = ConverterUtils.templateFileType == Common.TemplateFileType.国网表格 ? @"Gwgclqd/Template/Gw_DataStemp.xml" : @"Fenreno/Template/Glyh_DataStemp.xml";
            XElement xElementConfig = XElement.Load(AppDomain.CurrentDomain.BaseDirectory + @"\Template\configTable\" + tempPath);
            string dataPath = this.BaseDir + @"\QdDataFile.xml";
            CreateQdDataXml(dataPath, xElementConfig);
            if (!string.IsNullOrEmpty(OpenFileName))
            {
                ZipHelper.ZipFiles(BaseDir, (string.IsNullOrEmpty(fileName) ? OpenFileName : fileName), true, true);
            }
            // Passing false leaves IsNeedSave as it was.
            if (isSetNeedSave)
                IsNeedSave = false;
        }

        /// <summary>
        /// 导出xml文件
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public bool OnExportQdProjectInfo(string fileName, out string errMsgStr)
        {
            // The method returns true and copies the generated XML to fileName only when
            // validation leaves msgStr empty. Otherwise errMsgStr carries the messages and nothing
            // is copied.
            string msgStr = null;
            bool CheckFlag = false;

            // For FileType 1 this template name becomes the package's VER attribute and selects
            // the version block below.
            string TempPath = ConverterUtils.templateFileType == TemplateFileType.国网表格 ? @"Template\ExportXj_GwStemp.xml" : @"Template\ExportQd_Stemp.xml";

            string xmlPath = "";
            string bussinessFilePath = "";
            // FileType 1 writes ExportQdFile.xml. For any other FileType, VER is taken from the
            // ExportQdFile.xml that ImportQdNormalXml copied into BaseDir, and the output goes to
            // ExportXjFile.xml. That source file must exist in BaseDir, or XElement.Load throws.
            if (FileType == 1)
            {
                xmlPath = BaseDir + @"ExportQdFile.xml";
            }
            else
            {
                bussinessFilePath = BaseDir + @"ExportQdFile.xml";
                TempPath = XmlHelper.GetXmlAttributeValue(XElement.Load(bussinessFilePath), "VER");
                xmlPath = BaseDir + @"ExportXjFile.xml";
            }

            // The package is written before the price check, so the file in BaseDir is replaced
            // even when the check below returns false.
            ProjectDataCreateToXmlFile(xmlPath, ProjectQdInfo, AllTabList, TempPath);

            if (FileType == 2)
            {
                string priceNo = "";
                // For FileType 2, ZbZgjPrice holds the Price captured at import for bill rows tied
                // to a ZgjList entry. Any such row whose Price has changed since then stops the
                // export with one message line per row. For example, a row imported at 120.00 and
                // edited to 125.00 makes the method return false.
                foreach (var item in QdList.Where(x => x.ZbZgjPrice != null))
                {
                    if (item.Price != item.ZbZgjPrice)
                    {
                        priceNo += string.Format("所在清单表 {0}，子项名称 {1}，暂估价单价{2}发生变化！请返回到暂估价功能重新匹配体现！", item.SourcePath, item.SubName, item.ZbZgjPrice) + Environment.NewLine;
                    }
                }
                if (!string.IsNullOrEmpty(priceNo))
                {
                    errMsgStr = priceNo;
                    return false;
                }
            }
            Ciac.EbidFile.Config.VerInfo VERINFO = new Ciac.EbidFile.Config.VerInfo();
            //版本号
            switch (TempPath)
            {
                case (@"Template\ExportQd_GwStemp.xml"):
                    VERINFO.dataVersion = "3.0.23.0823";
                    VERINFO.fileVersion = "3.0.23.0823";
                    VERINFO.qdVersion = "3.0.23.0823";
                    break;
                case @"Template\ExportQd_Stemp.xml":
                    VERINFO.dataVersion = "3.0.27.0218";
                    VERINFO.fileVersion = "3.0.27.0218";
                    VERINFO.qdVersion = "3.0.27.0218";
                    break;
                default:
                    VERINFO.dataVersion = "H3.0.23.0823";
                    VERINFO.fileVersion = "3.0.23.0823";
                    VERINFO.qdVersion = "3.0.24.0218";
                    break;
            }
            string xmlVer = "";

            // The file was written just above, so OpenOrCreate opens it read-only. Validation
            // reports through CheckFlag and msgStr.
            using (FileStream fileXml = new FileStream(xmlPath, FileMode.OpenOrCreate, FileAccess.Read))
            {
                PackageInfo message = new PackageInfo();
                // The package type depends on FileType and the discipline type depends on
                // templateFileType; the project type is always 工程量工单.
                message.PackageType = FileType == 1 ? WjType.招标包 : WjType.清标工程量清单;
                message.zyType = ConverterUtils.templateFileType == TemplateFileType.国网表格 ? ZyType.国网Lg : ZyType.省定综合;
                message.Xmlb = XmType.工程量工单;
                message.verInfo = VERINFO;
                // bussinessFilePath is empty for FileType 1 and points to the imported
                // ExportQdFile.xml otherwise; xmlVer is always passed as an empty string.
                XmlValidtion.BussinessValidationForGclqd(fileXml, message, bussinessFilePath, xmlVer, ref CheckFlag, ref msgStr);
            }
            if (string.IsNullOrEmpty(msgStr))
            {
                // Overwrites any existing file at fileName.
                File.Copy(xmlPath, fileName, true);
                errMsgStr = msgStr;
                return true;
            }
            else
            {
                errMsgStr = msgStr;
                return false;
            }
        }


        /// <summary>
        /// 项目数据生成xml文件
        /// </summary>
        /// <param name="xmlPath"></param>
        /// <param name="Qdinfo"></param>
        /// <param name="allList"></param>
        /// <param name="xElementConfig"></param>
        private void ProjectDataCreateToXmlFile(string xmlPath, GlyhqdEditorInfo Qdinfo, List<GlyhqdProjectTable> allList, string xElementConfig)
        {
            // Builds the exchange package. The root is PACKAGE3 for 国网表格 and PACKAGE otherwise,
            // with identifying attributes. Under it sits one BCXX node holding a BCXXROW per
            // attributed header property, followed by one nested BCXX per qdTable entry of the
            // data template, each with BCROW rows and BCROWDATA cells. The xElementConfig
            // parameter is the VER string, not an element.
            XmlDocument doc = new XmlDocument();
            XmlElement root;
            if (ConverterUtils.templateFileType == TemplateFileType.国网表格)
            {
                root = doc.CreateElement("PACKAGE3");
            }
            else
            {
                root = doc.CreateElement("PACKAGE");
            }

            string ver = xElementConfig;
            string canshangYhType = "";
            // GetEntryAssembly can return null, for example when the code is not started from a
            // managed entry point; CANSHANGHTYPE is then written empty.
            var defmModel = Assembly.GetEntryAssembly();
            if (defmModel != null)
            {
                var attriList = defmModel.GetCustomAttributes(typeof(AssemblyCompanyAttribute), false);
                if (attriList != null && attriList.Length > 0)
                {
                    canshangYhType = ((AssemblyCompanyAttribute)attriList[0]).Company;
                }
            }
            // The JGLTLX code depends only on whether FileType is 1.
            string jgltlx = FileType == 1 ? "F80016" : "F10016";

            root.SetAttribute("VER", ver);
            root.SetAttribute("CANSHANGHTYPE", canshangYhType);
            // CPU, network-card and disk descriptions from HardwareHelper are passed through
            // FormartXmlSpecString and stamped on the root, together with today's date in
            // yyyy-MM-dd format.
            root.SetAttribute("CPU", XmlHelper.FormartXmlSpecString(HardwareHelper.GetCpu()));
            root.SetAttribute("NETWORKCARD", XmlHelper.FormartXmlSpecString(HardwareHelper.GetNetworkCard()));
            root.SetAttribute("DISK", XmlHelper.FormartXmlSpecString(HardwareHelper.GetDisk()));
            root.SetAttribute("DATETIME", DateTime.Now.ToString("yyyy-MM-dd"));
            root.SetAttribute("JGLTLX", jgltlx);
            doc.AppendChild(root);

            //补充信息
            XmlElement xmlBcxxNode = doc.CreateElement("BCXX");

            // When Qdinfo is null the BCXX node has no BCXXROW rows, but the tables are still
            // written.
            if (Qdinfo != null)
            {
                foreach (PropertyInfo fi in Qdinfo.GetType().GetProperties())
                {
                    GlyhqdInfoAttribute attrField = typeof(GlyhqdEditorInfo).GetProperty(fi.Name).GetCustomAttribute<GlyhqdInfoAttribute>();
                    if (attrField != null && !string.IsNullOrEmpty(attrField.FieldCode))
                    {
                        XmlElement xmlBcxxRow = doc.CreateElement("BCXXROW");
                        // FieldCode must hold at least two comma-separated codes: the first is
                        // used for 国网表格 and the second otherwise, so a single-code FieldCode
                        // throws on the non-国网 path.
                        xmlBcxxRow.SetAttribute("BCXXCODE", ConverterUtils.templateFileType == TemplateFileType.国网表格 ? attrField.FieldCode.Split(',')[0] : attrField.FieldCode.Split(',')[1]);
                        xmlBcxxRow.SetAttribute("COLNAME", attrField.ColName);

                        // For FileType 1 only fields whose FieldCode contains JSDW_ZTMC or
                        // JSDW_LXR (国网) or ZBR_ZB or SHR_SH (otherwise) get a value. The other
                        // rows are still written, with code and name but no value. For any
                        // FileType other than 1 every value is written.
                        if (ConverterUtils.templateFileType == TemplateFileType.国网表格)
                        {
                            if (FileType != 1 || attrField.FieldCode.Contains("JSDW_ZTMC") || attrField.FieldCode.Contains("JSDW_LXR"))
                            {
                                XmlHelper.WriteNodeValue(xmlBcxxRow, fi.GetValue(Qdinfo)?.ToString());
                            }
                        }
                        else
                        {
                            if (FileType != 1 || attrField.FieldCode.Contains("ZBR_ZB") || attrField.FieldCode.Contains("SHR_SH"))
                            {
                                XmlHelper.WriteNodeValue(xmlBcxxRow, fi.GetValue(Qdinfo)?.ToString());
                            }
                        }
                        xmlBcxxNode.AppendChild(xmlBcxxRow);
                    }
                }
            }
            //清单表格
            if (allList != null && allList.Count > 0)
            {
                // Table and column layout comes from the same data template that SaveProjectInfo
                // uses; one BCXX table is emitted per data/qdTable element, in template order.
                string pathXml = ConverterUtils.templateFileType == TemplateFileType.国网表格 ? @"Gwgclqd/Template/Gw_DataStemp.xml" : @"Fenreno/Template/Glyh_DataStemp.xml";
                List<XElement> tableRowNodeList = XElement.Load(AppDomain.CurrentDomain.BaseDirectory + @"\Template\configTable\" + pathXml).XPathSelectElements("data/qdTable").ToList();
                //复制数据行
                var qdtempAll = new List<GlyhqdProjectTable>(allList);
                //计日工汇总表的信息单独处理
                SumAllListSpecial(qdtempAll);

                // qdtempAll is a shallow copy of allList with extra 计日工汇总表 rows appended by
                // SumAllListSpecial, so the project's lists are not extended. SpecialTableDispose
                // may still write ColumnName and Money onto shared row objects.
                foreach (XElement tableNode in tableRowNodeList)
                {
                    var qdTableXml = doc.CreateElement("BCXX");
                    // The template's code becomes QDBH and its tableName becomes QDMC;
                    // ImportQdNormalXml maps QDBH back to a table type.
                    string tableCode = XmlHelper.GetXmlAttributeValue(tableNode, "code");
                    qdTableXml.SetAttribute("QDBH", tableCode);
                    qdTableXml.SetAttribute("QDMC", XmlHelper.GetXmlAttributeValue(tableNode, "tableName"));

                    // Rows are picked by comparing their EqdFileType with the type BillTools maps
                    // from the table code. A template table with no matching rows still produces
                    // an empty BCXX carrying QDBH and QDMC.
                    var type = BillTools.GetEqdFileType(tableCode);
                    var qdList = qdtempAll.Where(x => x.EqdFileType == type).ToList();
                    // bcRowNum counts only the rows actually written, starting at 1. It fills XH
                    // when RowIdx is null and SJBH, through BillTools.GetJGCode, when RowCode is
                    // null.
                    var bcRowNum = 1;

                    foreach (var qdrow in qdList)
                    {
                        //处理计日工汇总表特殊信息
                        if (SpecialTableDispose(qdrow))
                        {
                            var xmlBcRow = doc.CreateElement("BCROW");
                            xmlBcRow.SetAttribute("XH", qdrow.RowIdx == null ? bcRowNum.ToString() : qdrow.RowIdx);
                            xmlBcRow.SetAttribute("SJBH", qdrow.RowCode == null ? BillTools.GetJGCode(bcRowNum) : qdrow.RowCode);

                            var colNum = 1;
                            // showColSpeaial is true only for FileType 1 and rows outside the
                            // three 暂估价 tables. For such rows the three 单价分析 tables are skipped
                            // entirely, without advancing bcRowNum, and so export as empty tables.
                            bool showColSpeaial = (FileType == 1) && qdrow.EqdFileType != GlyhqdFileType.专业工程暂估价表 && qdrow.EqdFileType != GlyhqdFileType.工程设备暂估价表 && qdrow.EqdFileType != GlyhqdFileType.材料暂估价表;
                            if (showColSpeaial && (qdrow.EqdFileType == GlyhqdFileType.工程量清单单价分析表 || qdrow.EqdFileType == GlyhqdFileType.工程量清单单价分析表_人工费明细 || qdrow.EqdFileType == GlyhqdFileType.工程量清单单价分析表_材料_主材费明细))
                                continue;
                            foreach (XElement columnNode in tableNode.Elements("column"))
                            {
                                var xmlRowColumn = doc.CreateElement("BCROWDATA");
                                // The column's value attribute becomes COLNAME and its code
                                // attribute becomes COLINCODE. The value attribute is also what
                                // GetQdTableColumnValue receives.
                                string colCode = XmlHelper.GetXmlAttributeValue(columnNode, "value");
                                string dataName = XmlHelper.GetXmlAttributeValue(columnNode, "code");
                                xmlRowColumn.SetAttribute("COLINDEX", colNum.ToString());
                                xmlRowColumn.SetAttribute("COLINCODE", dataName);
                                xmlRowColumn.SetAttribute("COLNAME", colCode);
                                bool writeValue = true;
                                if (showColSpeaial)
                                {
                                    // For FileType 1, JS, DJJS and ZBZG_JS are filled only for
                                    // 工程量清单表 rows that some ZgjList entry references through Qdid.
                                    // Every other row gets an empty cell.
                                    if (colCode == "JS" || colCode == "DJJS" || colCode == "ZBZG_JS")
                                    {
                                        //只有匹配了暂估价的清单行才列出这些列
                                        bool isQdTable = qdrow.EqdFileType == GlyhqdFileType.工程量清单表_001 || qdrow.EqdFileType == GlyhqdFileType.工程量清单表_002 || qdrow.EqdFileType == GlyhqdFileType.工程量清单表_003 || qdrow.EqdFileType == GlyhqdFileType.工程量清单表_004 || qdrow.EqdFileType == GlyhqdFileType.工程量清单表_005 || qdrow.EqdFileType == GlyhqdFileType.工程量清单表_006 || qdrow.EqdFileType == GlyhqdFileType.工程量清单表_007;
                                        writeValue = isQdTable && ZgjList.Any(x => x.Qdid == qdrow.Id);
                                    }
                                }
                                // Cells with writeValue false are still appended, so every BCROW
                                // has one BCROWDATA per template column, with COLINDEX running
                                // from 1 to n.
                                if (writeValue)
                                {
                                    //父项为顶层表格（计日工分表除外）时不列出
                                    if (colCode == "ZBZG_JS")
                                    {
                                        // ZBZG_JS stays empty when the row's parent is a top node
                                        // other than one of the three 计日工 sub-tables, which covers
                                        // first-level rows directly under a bill table header.
                                        if (!qdtempAll.Any(x => x.Id == qdrow.Pid && x.IsTopNode && x.EqdFileType != GlyhqdFileType.计日工表_劳务 && x.EqdFileType != GlyhqdFileType.计日工表_材料 && x.EqdFileType != GlyhqdFileType.计日工表_施工机械))
                                            XmlHelper.WriteNodeValue(xmlRowColumn, BillTools.GetQdTableColumnValue(colCode, qdrow, this).Value);
                                    }
                                    else
                                    {
                                        XmlHelper.WriteNodeValue(xmlRowColumn, BillTools.GetQdTableColumnValue(colCode, qdrow, this).Value);
                                    }
                                }
                                colNum++;
                                xmlBcRow.AppendChild(xmlRowColumn);
                            }
                            bcRowNum++;
                            qdTableXml.AppendChild(xmlBcRow);
                        }
                    }

                    xmlBcxxNode.AppendChild(qdTableXml);
                }
            }

            root.AppendChild(xmlBcxxNode);
            // Overwrites xmlPath.
            doc.Save(xmlPath);


        }

        public void ProjectTabConvertToQdView(XDocument configDoc)
        {
            // Rebuilds every table from the DATA2/TABJEKTBPIZHU/qdTable elements that
            // CreateQdDataXml writes, going from XML to JSON to object. It then empties all six
            // lists and redistributes the loaded rows with QdTablsSplit, so the constructor's
            // default top nodes are discarded and only saved ones remain.
            List<GlyhqdProjectTable> projectGlyhqdTabList = new List<GlyhqdProjectTable>();
            //表格行
            var configTableList = configDoc.XPathSelectElements("DATA2/TABJEKTBPIZHU/qdTable").ToList();
            foreach (var item in configTableList)
            {
                // SerializeXmlNode wraps the element's content under its own name, which is why
                // the qdTable property is taken out before deserializing; child element text
                // arrives as JSON strings.
                var json = Newtonsoft.Json.JsonConvert.SerializeXmlNode(XmlHelper.GetXmlNode(item));
                JObject obj = JObject.Parse(json);
                var jsonData = obj["qdTable"].ToString();
                GlyhqdProjectTable tableObj = JsonHelper.Deserialize<GlyhqdProjectTable>(jsonData);
                projectGlyhqdTabList.Add(tableObj);
            }

            // Clearing keeps the same List instances, so anything already holding a reference to
            // QdList and the other lists sees the reloaded rows.
            QdList.Clear();
            QddjfxList.Clear();
            QddjfxrgList.Clear();
            QddjfxclList.Clear();
            OtherList.Clear();
            ZgjList.Clear();

            QdTablsSplit(projectGlyhqdTabList);
        }

        /// <summary>
        /// 生成工程信息xml文件
        /// </summary>
        /// <param name="xmlPath"></param>
        /// <param name="xElementConfig"></param>
        public void CreateQdDataXml(string xmlPath, XElement xElementConfig)
        {
            //新建doc  
            XmlDocument doc = new XmlDocument();
            //新建xml声明  
            XmlNode node = doc.CreateXmlDeclaration("1.0", "UTF-8", "");
            doc.AppendChild(node);
            //事项文件信息
            XmlElement root = doc.CreateElement("DATA2");
            // Writes the working file. The DATA2 root carries three attributes copied from the
            // template root. PROJECTQDINFO holds one TD per attributed header property, and
            // TABJEKTBPIZHU holds every row of AllTabList, serialized to JSON and turned into a
            // qdTable element. A missing TABLENAME, CONFIG or TEMPLATEDATA attribute makes .Value
            // throw.
            string tableName = xElementConfig.Attribute("TABLENAME").Value;
            string config = xElementConfig.Attribute("CONFIG").Value;
            string templateData = xElementConfig.Attribute("TEMPLATEDATA").Value;
            root.SetAttribute("TABLENAME", tableName);
            root.SetAttribute("TEMPLATEDATA", templateData);
            root.SetAttribute("CONFIG", config);
            doc.AppendChild(root);

            //基本信息
            XmlNode xmlJbxxNode = doc.CreateElement("PROJECTQDINFO");
            // With no header, PROJECTQDINFO is written empty, and QdInfoInit then skips the header
            // when reading the file back.
            if (ProjectQdInfo != null)
            {
                foreach (PropertyInfo fi in ProjectQdInfo.GetType().GetProperties())
                {
                    GlyhqdInfoAttribute attrField = typeof(GlyhqdEditorInfo).GetProperty(fi.Name).GetCustomAttribute<GlyhqdInfoAttribute>();
                    if (attrField != null)
                    {
                        XmlElement xmlJbxxNodeData = doc.CreateElement("TD");
                        xmlJbxxNodeData.SetAttribute("TDID", attrField.TabId);
                        xmlJbxxNodeData.SetAttribute("colCode", attrField.ColName);
                        xmlJbxxNodeData.SetAttribute("value", fi.GetValue(ProjectQdInfo)?.ToString());
                        // Only one code is stored here, but QdInfoInit matches dataCode against
                        // any part of FieldCode, so either template's code reads back into the
                        // same property.
                        xmlJbxxNodeData.SetAttribute("dataCode", ConverterUtils.templateFileType == TemplateFileType.国网表格 ? attrField.FieldCode.Split(',')[0] : attrField.FieldCode.Split(',')[1]);
                        xmlJbxxNode.AppendChild(xmlJbxxNodeData);
                    }
                }
            }
            root.AppendChild(xmlJbxxNode);

            // The TABJEKTBPIZHU node is added even when there are no rows, so
            // ProjectTabConvertToQdView finds it and simply loads nothing.
            XmlNode xmlTabjektbPizhuNode = doc.CreateElement("TABJEKTBPIZHU");
            root.AppendChild(xmlTabjektbPizhuNode);

            //清单表格
            if (AllTabList != null && AllTabList.Count > 0)
            {
                // The Count check above and this loop each build a fresh AllTabList copy; rows are
                // written in AllTabList order.
                foreach (GlyhqdProjectTable item in AllTabList)
                {
                    // SerializeKeepDecimalFormat produces the row's JSON. DeserializeXmlNode wraps
                    // it in a qdTable root, and that element is imported into this document with
                    // all its children.
                    var json = JsonHelper.SerializeKeepDecimalFormat(item);
                    var jsonData = Newtonsoft.Json.JsonConvert.DeserializeXmlNode(json, "qdTable");
                    var qdTabPizhu = doc.ImportNode(jsonData.SelectSingleNode("qdTable"), true);
                    xmlTabjektbPizhuNode.AppendChild(qdTabPizhu);
                }
            }

            doc.Save(xmlPath);
        }

        /// <summary>
        /// 导入清单xml文件
        /// </summary>
        /// <param name="xmlPath"></param>
        /// <returns></returns>
        public static EQdFileInfo ImportQdNormalXml(string xmlPath, int fileType)
        {
            int SHORTNUM = 1;//计量数量：暂时默认1
            // Creating the instance makes a new project folder, and the source XML is copied into
            // it as ExportQdFile.xml, which OnExportQdProjectInfo reads again for FileType 2.
            EQdFileInfo projectInfo = new EQdFileInfo(fileType);
            XElement doc = XElement.Load(xmlPath);
            string tempPath = XmlHelper.GetXmlAttributeValue(doc, "VER");

            // The root VER must name one of the two export templates of the active
            // templateFileType: ExportQd_GwStemp or ExportXj_GwStemp for 国网表格, and ExportQd_Stemp
            // or ExportXj_Stemp otherwise. Any other value throws before anything is copied,
            // leaving only the empty project folder behind.
            if (ConverterUtils.templateFileType == Common.TemplateFileType.国网表格)
            {
                if (tempPath != @"Template\ExportQd_GwStemp.xml" && tempPath != @"Template\ExportXj_GwStemp.xml")
                    throw new Exception("初始化工程失败，工程文件类型错误，需要国网模板工程！！！");
            }
            else
            {
                if (tempPath != @"Template\ExportQd_Stemp.xml" && tempPath != @"Template\ExportXj_Stemp.xml")
                    throw new Exception("初始化工程失败，工程文件类型错误，需要省定综合模板工程！！！");
            }
            // File.Copy does not overwrite here; the target folder was created with a fresh
            // ProjectId just above.
            File.Copy(xmlPath, projectInfo.BaseDir + @"ExportQdFile.xml");

            //项目属性信息
            var qdJbxxsNode = doc.XPathSelectElements("BCXX/BCXXROW").ToList();
            // The header is always created, so callers such as CreateProject can set ProjectName
            // on the result without a null check.
            projectInfo.ProjectQdInfo = new GlyhqdEditorInfo();
            foreach (PropertyInfo fi in typeof(GlyhqdEditorInfo).GetProperties())
            {
                if (fi.CanWrite)
                {
                    GlyhqdInfoAttribute fieldIfno = typeof(GlyhqdEditorInfo).GetProperty(fi.Name).GetCustomAttribute<GlyhqdInfoAttribute>();
                    if (fieldIfno != null)
                    {
                        // A BCXXROW matches when its BCXXCODE equals the whole FieldCode or any
                        // one of its comma-separated codes; the element's text becomes the value.
                        // A BCXXROW without a BCXXCODE attribute makes .Value throw.
                        var findNode = qdJbxxsNode.FirstOrDefault(x => x.Attribute("BCXXCODE").Value == fieldIfno.FieldCode || fieldIfno.FieldCode.Split(',').Contains(x.Attribute("BCXXCODE").Value));
                        if (findNode != null)
                        {
                            AttributeValueHandle(projectInfo.ProjectQdInfo, fi, findNode.Value);
                        }
                    }
                }
            }

            #region 加载数据重构数据表关系

            //清单表格数据
            List<GlyhqdProjectTable> projectGlyhqdTabList = new List<GlyhqdProjectTable>();
            // Only BCXX elements nested in the root BCXX are tables, typed from QDBH by
            // BillTools.GetEqdFileType. Tables mapped to 无 are skipped, and the 计日工汇总表 table is
            // held back until the sub-tables exist. If several 计日工汇总表 tables are present, only the
            // last one is kept.
            var qdBcxxsNode = doc.XPathSelectElements("BCXX/BCXX").ToList();
            XElement qdJrgHzBcxx = null;
            foreach (var item in qdBcxxsNode)
            {
                GlyhqdFileType eqdFileType = BillTools.GetEqdFileType(item.Attribute("QDBH").Value);
                if (eqdFileType == GlyhqdFileType.无)
                    continue;
                if (eqdFileType == GlyhqdFileType.计日工汇总表)
                {
                    qdJrgHzBcxx = item;
                    continue;
                }
                foreach (var lisRow in item.Elements("BCROW"))
                {
                    GlyhqdProjectTable qdTable = new GlyhqdProjectTable();
                    // Every imported row is marked IsZb, whatever fileType is.
                    qdTable.IsZb = true;
                    qdTable.EqdFileType = eqdFileType;
                    // XH and SJBH are copied as they stand, so ProjectDataCreateToXmlFile writes
                    // the same row numbers and codes back out instead of generating new ones.
                    qdTable.RowIdx = XmlHelper.GetXmlAttributeValue(lisRow, "XH");
                    qdTable.RowCode = XmlHelper.GetXmlAttributeValue(lisRow, "SJBH");

                    System.Reflection.PropertyInfo[] tablePropertyInfos = typeof(GlyhqdProjectTable).GetProperties();
                    var bcrowColumnNode = lisRow.Elements("BCROWDATA");
                    foreach (PropertyInfo fi in tablePropertyInfos)
                    {
                        if (fi.CanWrite)
                        {
                            GlyhqdInfoAttribute fieldIfno = typeof(GlyhqdProjectTable).GetProperty(fi.Name).GetCustomAttribute<GlyhqdInfoAttribute>();
                            if (fieldIfno != null)
                            {
                                // Cells are matched to properties by COLNAME equal to
                                // GlyhqdInfoAttribute.ColName; a cell without a COLNAME attribute
                                // makes .Value throw.
                                var findNode = bcrowColumnNode.FirstOrDefault(x => x.Attribute("COLNAME").Value == fieldIfno.ColName);
                                if (findNode != null)
                                {
                                    string strValue = findNode.Value;
                                    AttributeValueHandle(qdTable, fi, strValue);
                                }
                            }
                        }
                    }

                    // A row whose cells gave no Pid is attached to the top node of its table. 计日工
                    // sub-table rows without a Pid become top nodes themselves under tabGUID_Jrg.
                    // Types without a case, such as the 单价分析 and 暂估价 tables, keep an empty Pid.
                    if (string.IsNullOrEmpty(qdTable.Pid))
                    {
                        switch (qdTable.EqdFileType)
                        {
                            case GlyhqdFileType.工程量清单表_001:
                                qdTable.Pid = projectInfo.tabGUID1;
                                break;
                            case GlyhqdFileType.工程量清单表_002:
                                qdTable.Pid = projectInfo.tabGUID2;
                                break;
                            case GlyhqdFileType.工程量清单表_003:
                                qdTable.Pid = projectInfo.tabGUID3;
                                break;
                            case GlyhqdFileType.工程量清单表_004:
                                qdTable.Pid = projectInfo.tabGUID4;
                                break;
                            case GlyhqdFileType.工程量清单表_005:
                                qdTable.Pid = projectInfo.tabGUID5;
                                break;
                            case GlyhqdFileType.工程量清单表_006:
                                qdTable.Pid = projectInfo.tabGUID6;
                                break;
                            case GlyhqdFileType.工程量清单表_007:
                                qdTable.Pid = projectInfo.tabGUID7;
                                break;
                            case GlyhqdFileType.计日工汇总表:
                                qdTable.Pid = projectInfo.tabGUID_Jrg;
                                break;
                            case GlyhqdFileType.计日工表_劳务:
                            case GlyhqdFileType.计日工表_材料:
                            case GlyhqdFileType.计日工表_施工机械:
                                qdTable.IsTopNode = true;
                                qdTable.Pid = projectInfo.tabGUID_Jrg;
                                break;
                        }
                    }
                    projectGlyhqdTabList.Add(qdTable);
                }
            }
            // QdTablsSplit appends to the lists, so the constructor's top nodes stay in QdList and
            // OtherList next to the imported rows.
            projectInfo.QdTablsSplit(projectGlyhqdTabList);

            //其他费用表格数据
            if (!projectInfo.OtherList.Any(x => x.EqdFileType == GlyhqdFileType.计日工表_劳务) && projectInfo.FileType != 2)
            {
                projectInfo.OtherList.Add(new GlyhqdProjectTable
                {
                    Id = Guid.NewGuid().ToString(),
                    IsTopNode = true,
                    Pid = projectInfo.tabGUID_Jrg,
                    Code = "F7",
                    SubName = "计日工_人工表",
                    IsZb = true,
                    EqdFileType = GlyhqdFileType.计日工表_劳务
                });
            }
            if (!projectInfo.OtherList.Any(x => x.EqdFileType == GlyhqdFileType.计日工表_材料) && projectInfo.FileType != 2)
            {
                projectInfo.OtherList.Add(new GlyhqdProjectTable
                {
                    Id = Guid.NewGuid().ToString(),
                    IsTopNode = true,
                    Pid = projectInfo.tabGUID_Jrg,
                    Code = "F8",
                    SubName = "计日工_材料表",
                    IsZb = true,
                    EqdFileType = GlyhqdFileType.计日工表_材料
                });
            }
            if (!projectInfo.OtherList.Any(x => x.EqdFileType == GlyhqdFileType.计日工表_施工机械) && projectInfo.FileType != 2)
            {
                projectInfo.OtherList.Add(new GlyhqdProjectTable
                {
                    Id = Guid.NewGuid().ToString(),
                    IsTopNode = true,
                    Pid = projectInfo.tabGUID_Jrg,
                    Code = "F9",
                    SubName = "计日工_施工机械表",
                    IsZb = true,
                    EqdFileType = GlyhqdFileType.计日工表_施工机械
                });
            }
            // Each summary row joins OtherList as a child of the 计日工 summary node, with SubName
            // and Total copied from ColumnName and Money. It is skipped when OtherList already has
            // a row with that SubName and Total; because null equals null, a summary row named
            // 计日工_人工表 with no Money is dropped when the empty default node of that name exists.
            if (qdJrgHzBcxx != null)
            {
                foreach (var lisRow in qdJrgHzBcxx.Elements("BCROW"))
                {
                    GlyhqdFileType eqdFileType = GlyhqdFileType.计日工汇总表;
                    GlyhqdProjectTable qdTable = new GlyhqdProjectTable();
                    qdTable.IsZb = true;
                    qdTable.EqdFileType = eqdFileType;

                    System.Reflection.PropertyInfo[] tablePropertyInfos = typeof(GlyhqdProjectTable).GetProperties();
                    var bcrowColumnNode = lisRow.Elements("BCROWDATA");
                    foreach (PropertyInfo fi in tablePropertyInfos)
                    {
                        if (fi.CanWrite)
                        {
                            GlyhqdInfoAttribute fieldIfno = typeof(GlyhqdProjectTable).GetProperty(fi.Name).GetCustomAttribute<GlyhqdInfoAttribute>();
                            if (fieldIfno != null)
                            {
                                var findNode = bcrowColumnNode.FirstOrDefault(x => x.Attribute("COLNAME").Value == fieldIfno.ColName);
                                if (findNode != null)
                                {
                                    string strValue = findNode.Value;
                                    AttributeValueHandle(qdTable, fi, strValue);
                                }
                            }
                        }
                    }
                    if (!projectInfo.OtherList.Any(x => x.SubName == qdTable.ColumnName && x.Total == qdTable.Money))
                    {
                        qdTable.SubName = qdTable.ColumnName;
                        qdTable.Total = qdTable.Money;
                        qdTable.Id = Guid.NewGuid().ToString();
                        qdTable.Pid = projectInfo.tabGUID_Jrg;
                        qdTable.IsZb = true;
                        projectInfo.OtherList.Add(qdTable);
                    }
                }
            }

            // 暂列金额 takes no row data of its own: its Total comes from the header's
            // ZlTotal_LostJrgTotal. When that Total is non-null, ShortNum becomes 1 and Price
            // equals Total, so 50000 gives ShortNum 1 and Price 50000.
            var zlObj = projectInfo.OtherList.FirstOrDefault(x => x.EqdFileType == GlyhqdFileType.暂列金额);
            if (zlObj != null)
            {
                zlObj.Total = projectInfo.ProjectQdInfo.ZlTotal_LostJrgTotal;
                if (zlObj.Total != null)
                {
                    zlObj.ShortNum = SHORTNUM;//计量数量：暂时默认1
                    zlObj.Price = zlObj.Total;
                }
            }

            //匹配单价分析明细所属清单
            foreach (var pipeiZgjItem in projectInfo.QddjfxrgList)
            {
                // Detail rows inherit Qdid from the analysis row whose Id equals their Fxid; with
                // no match, Qdid becomes null.
                pipeiZgjItem.Qdid = projectInfo.QddjfxList.Where(x => x.Id == pipeiZgjItem.Fxid).Select(x => x.Qdid).FirstOrDefault();
            }
            foreach (var pipeiZgjItem in projectInfo.QddjfxclList)
            {
                pipeiZgjItem.Qdid = projectInfo.QddjfxList.Where(x => x.Id == pipeiZgjItem.Fxid).Select(x => x.Qdid).FirstOrDefault();
            }

            // 专业工程暂估价表 rows take ColumnName from ZyPrjName and Total and Price from Money, with
            // Number 1. ZyType and FbType strings are parsed into enums by name, and a failed
            // parse leaves the enum's default value.
            foreach (var pipeiTabItem in projectInfo.ZgjList.Where(x => x.EqdFileType == GlyhqdFileType.专业工程暂估价表))
            {
                pipeiTabItem.ColumnName = pipeiTabItem.ZyPrjName;
                pipeiTabItem.Total = pipeiTabItem.Money;
                pipeiTabItem.Number = SHORTNUM;
                pipeiTabItem.Price = pipeiTabItem.Money;
                Enum.TryParse(pipeiTabItem.ZyType, out SpecTypes specType);
                pipeiTabItem.SpecTypeValue = specType;
                Enum.TryParse(pipeiTabItem.FbType, out FbztTypes fbztTypes);
                pipeiTabItem.FbztValue = fbztTypes;
            }

            // For FileType 2, each bill row that some ZgjList entry references keeps its imported
            // Price in ZbZgjPrice; OnExportQdProjectInfo compares against it before exporting.
            if (fileType == 2)
            {
                foreach (var item in projectInfo.QdList)
                {
                    if (projectInfo.ZgjList.Any(x => x.Qdid == item.Id))
                        item.ZbZgjPrice = item.Price;
                }
            }

            #endregion

            // Totals are rolled up only after all Pid and Qdid links are set, ending with
            // SumProject for the header.
            projectInfo.SumAllQdRows();

            return projectInfo;
        }

        /// <summary>
        /// 对计日工汇总表及计日工分表判断是否导出该行
        /// </summary>
        /// <returns></returns>
        public bool SpecialTableDispose(GlyhqdProjectTable table)
        {
            // Decides whether a row is written as a BCROW, and may write ColumnName and Money onto
            // the row. Top nodes are dropped in general, but 计日工 sub-table top nodes are kept
            // unless they have no Total and are the only row of their type.
            if (table.EqdFileType == GlyhqdFileType.计日工汇总表)
            {
                // The summary node is the first 计日工汇总表 top node in the project's own lists. The
                // rows SumAllListSpecial adds are also top nodes of that type but have fresh Ids,
                // so they pass here and are written when the sub-table's Total was non-null.
                var sumRow = this.AllTabList.FirstOrDefault(x => x.IsTopNode && x.EqdFileType == GlyhqdFileType.计日工汇总表);
                // A 计日工汇总表 row that is neither a top node nor a child of the summary node is
                // dropped.
                if (table.Pid != sumRow.Id && !table.IsTopNode)
                    return false;
                // Children of the summary node are shown through ColumnName and Money, which are
                // filled here from SubName and Total before the null check below.
                if (table.Pid == sumRow.Id)
                {
                    table.ColumnName = table.SubName;
                    table.Money = table.Total;
                }
                // The summary node itself is never exported as a row.
                if (table.Id == sumRow.Id)
                {
                    return false;
                }
                if (table.Money == null)
                {
                    return false;
                }
            }
            else if (table.EqdFileType == GlyhqdFileType.计日工表_劳务 || table.EqdFileType == GlyhqdFileType.计日工表_材料 || table.EqdFileType == GlyhqdFileType.计日工表_施工机械)
            {
                // hzList comes from AllTabList, so only the project's rows count towards the
                // single-row check, not the copies appended for export.
                var hzList = this.AllTabList.Where(x => x.EqdFileType == table.EqdFileType).ToList();
                if (table.Total == null && table.IsTopNode && hzList.Count == 1)
                {
                    return false;
                }
            }
            else if (table.IsTopNode)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 给计日工汇总表汇总子项数据
        /// </summary>
        /// <returns></returns>
        public void SumAllListSpecial(List<GlyhqdProjectTable> tableList)
        {
            // Adds one 计日工汇总表 top-node row for the first top node of each 计日工 sub-table type,
            // carrying its SubName as ColumnName, its Total as Money and its Remark. The list
            // passed in is modified, which is why the exporter passes a copy.
            var jrgHzTopNode = tableList.FirstOrDefault(x => x.IsTopNode && x.EqdFileType == GlyhqdFileType.计日工表_劳务);
            var jrgjxTopNode = tableList.FirstOrDefault(x => x.IsTopNode && x.EqdFileType == GlyhqdFileType.计日工表_材料);
            var jrgclTopNode = tableList.FirstOrDefault(x => x.IsTopNode && x.EqdFileType == GlyhqdFileType.计日工表_施工机械);

            if (jrgHzTopNode != null)
            {
                tableList.Add(new GlyhqdProjectTable { Id = Guid.NewGuid().ToString(), ColumnName = jrgHzTopNode.SubName, Money = jrgHzTopNode.Total, Remark = jrgHzTopNode.Remark, EqdFileType = GlyhqdFileType.计日工汇总表, IsTopNode = true });
            }
            if (jrgjxTopNode != null)
            {
                tableList.Add(new GlyhqdProjectTable { Id = Guid.NewGuid().ToString(), ColumnName = jrgjxTopNode.SubName, Money = jrgjxTopNode.Total, Remark = jrgjxTopNode.Remark, EqdFileType = GlyhqdFileType.计日工汇总表, IsTopNode = true });
            }
            if (jrgclTopNode != null)
            {
                tableList.Add(new GlyhqdProjectTable { Id = Guid.NewGuid().ToString(), ColumnName = jrgclTopNode.SubName, Money = jrgclTopNode.Total, Remark = jrgclTopNode.Remark, EqdFileType = GlyhqdFileType.计日工汇总表, IsTopNode = true });
            }
        }

        /// <summary>
        /// 创建工程
        /// </summary>
        /// <param name="fileType"></param>
        /// <param name="projectName"></param>
        /// <param name="filePath"></param>
        /// <param name="sourceFile"></param>
        /// <returns></returns>
        public static EQdFileInfo CreateProject(int fileType, string projectName, string filePath, string sourceFile = "")
        {
            // 全新添加
            if (string.IsNullOrEmpty(sourceFile))
            {
                // A new project gets the default top nodes, the caller's ProjectName and the three
                // 计日工 sub-table top nodes, and is saved at once so that the zip at filePath
                // exists.
                EQdFileInfo item = new EQdFileInfo(fileType);
                item.OpenFileName = filePath;
                item.ProjectQdInfo = new GlyhqdEditorInfo();
                item.ProjectQdInfo.ProjectName = projectName;
                item.OtherList.Add(new GlyhqdProjectTable
                {
                    Id = Guid.NewGuid().ToString(),
                    IsTopNode = true,
                    Pid = item.tabGUID_Jrg,
                    Code = "F7",
                    SubName = "计日工_人工表",
                    EqdFileType = GlyhqdFileType.计日工表_劳务
                });
                item.OtherList.Add(new GlyhqdProjectTable
                {
                    Id = Guid.NewGuid().ToString(),
                    IsTopNode = true,
                    Pid = item.tabGUID_Jrg,
                    Code = "F8",
                    SubName = "计日工_材料表",
                    EqdFileType = GlyhqdFileType.计日工表_材料
                });
                item.OtherList.Add(new GlyhqdProjectTable
                {
                    Id = Guid.NewGuid().ToString(),
                    IsTopNode = true,
                    Pid = item.tabGUID_Jrg,
                    Code = "F9",
                    SubName = "计日工_施工机械表",
                    EqdFileType = GlyhqdFileType.计日工表_施工机械
                });
                // The saved file is then the one OpenProject later unzips and reloads through
                // QdInfoInit.
                item.SaveProjectInfo("", true);
                return item;
            }
            else  // 导入
            {
                // Files ending in ConstStr.ProjectExtNameSql are parsed directly as an exchange
                // package. Files ending in ConstStr.ProjectExtNameXml are unzipped into a fresh
                // TempPath folder, and QdDataFile.xml, or else ExportXjFile.xml, is parsed by the
                // same importer. The comparison lowercases only the source file name.
                if (sourceFile.ToLower().EndsWith(ConstStr.ProjectExtNameSql))
                {
                    //项目信息基本
                    EQdFileInfo item = ImportQdNormalXml(sourceFile, fileType);
                    // The caller's ProjectName replaces the imported one, and the project is saved
                    // to filePath straight away.
                    item.ProjectQdInfo.ProjectName = projectName;
                    item.OpenFileName = filePath;
                    item.SaveProjectInfo("", true);
                    return item;
                }
                else if (sourceFile.ToLower().EndsWith(ConstStr.ProjectExtNameXml))
                {
                    string tempOpenPath = AppDomain.CurrentDomain.BaseDirectory + @"\TempPath\" + Guid.NewGuid().ToString();
                    if (!ZipHelper.UnZipFiles(sourceFile, tempOpenPath, false, ""))
                        throw new Exception("工程文件解压有误！");
                    // EnumerateFiles searches only the top level of the unzipped folder; when
                    // neither file exists, filePathSource is null and the import fails when it
                    // tries to load it.
                    string filePathSource = Directory.EnumerateFiles(tempOpenPath + @"\", "QdDataFile.xml").FirstOrDefault();
                    if (string.IsNullOrEmpty(filePathSource))
                    {
                        filePathSource = Directory.EnumerateFiles(tempOpenPath + @"\", "ExportXjFile.xml").FirstOrDefault();
                    }
                    EQdFileInfo item = ImportQdNormalXml(filePathSource, fileType);
                    item.ProjectQdInfo.ProjectName = projectName;
                    item.OpenFileName = filePath;
                    item.SaveProjectInfo("", true);
                    return item;
                }
                else
                {
                    // Any other extension throws.
                    throw new Exception("没有导入工程信息失败！");
                }
            }
        }

        /// <summary>
        /// 读取工程
        /// </summary>
        /// <param name="fileType"></param>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static EQdFileInfo OpenProject(int fileType, string filePath)
        {
            // Unzips the project into the new instance's BaseDir and reloads it through
            // QdInfoInit.
            EQdFileInfo item = new EQdFileInfo(fileType);
            item.OpenFileName = filePath;
            // If unzipping fails, no error is raised: the instance keeps its constructor defaults
            // and a null ProjectQdInfo. It is still marked clean below.
            if (ZipHelper.UnZipFiles(filePath.ToString(), item.BaseDir, false, ""))
            {
                //需要重新初始化相关数据
                string projectDataFilePath = item.BaseDir + @"\QdDataFile.xml";
                item.QdInfoInit(projectDataFilePath);
            }
            item.IsNeedSave = false;
            return item;
        }

        /// <summary>
        /// 汇总项目结果
        /// </summary>
        public void SumProject()
        {
            //当费用表中有子项，那么汇总到单位工程中
            if (ProjectQdInfo != null)
            {
                #region 汇总单位工程

                // Each category total is set only when that table's top node exists, and only leaf
                // rows are summed, so parent totals filled by SumToParent are not counted twice.
                // For example, leaves of 100 and 250 under one parent give 350. Summing nullable
                // decimals skips nulls and yields 0, not null, when no leaf has a Total.
                if (this.QdList.FirstOrDefault(x => x.EqdFileType == GlyhqdFileType.工程量清单表_001 && x.IsTopNode) != null)
                {
                    ProjectQdInfo.GeneralProvisionsTotal = this.QdList.Where(x => IsQd001Leaf(x)).Sum(x => x.Total);
                    //当是决算文件科式时不允许为空
                    if (FileType == 2 && ProjectQdInfo.GeneralProvisionsTotal == null)
                        ProjectQdInfo.GeneralProvisionsTotal = 0;
                }
                if (this.QdList.FirstOrDefault(x => x.EqdFileType == GlyhqdFileType.工程量清单表_002 && x.IsTopNode) != null)
                {
                    ProjectQdInfo.RoadbedTotal = this.QdList.Where(x => IsQd002Leaf(x)).Sum(x => x.Total);
                    //当是决算文件科式时不允许为空
                    if (FileType == 2 && ProjectQdInfo.RoadbedTotal == null)
                        ProjectQdInfo.RoadbedTotal = 0;
                }
                if (this.QdList.FirstOrDefault(x => x.EqdFileType == GlyhqdFileType.工程量清单表_003 && x.IsTopNode) != null)
                {
                    ProjectQdInfo.PavementTotal = this.QdList.Where(x => IsQd003Leaf(x)).Sum(x => x.Total);
                    //当是决算文件科式时不允许为空
                    if (FileType == 2 && ProjectQdInfo.PavementTotal == null)
                        ProjectQdInfo.PavementTotal = 0;
                }
                if (this.QdList.FirstOrDefault(x => x.EqdFileType == GlyhqdFileType.工程量清单表_004 && x.IsTopNode) != null)
                {
                    ProjectQdInfo.BridgeAndCulvertTotal = this.QdList.Where(x => IsQd004Leaf(x)).Sum(x => x.Total);
                    //当是决算文件科式时不允许为空
                    if (FileType == 2 && ProjectQdInfo.BridgeAndCulvertTotal == null)
                        ProjectQdInfo.BridgeAndCulvertTotal = 0;
                }
                if (this.QdList.FirstOrDefault(x => x.EqdFileType == GlyhqdFileType.工程量清单表_005 && x.IsTopNode) != null)
                {
                    ProjectQdInfo.TunnelTotal = this.QdList.Where(x => IsQd005Leaf(x)).Sum(x => x.Total);
                    //当是决算文件科式时不允许为空
                    if (FileType == 2 && ProjectQdInfo.TunnelTotal == null)
                        ProjectQdInfo.TunnelTotal = 0;
                }
                if (this.QdList.FirstOrDefault(x => x.EqdFileType == GlyhqdFileType.工程量清单表_006 && x.IsTopNode) != null)
                {
                    ProjectQdInfo.SafetyFacilitiesTotal = this.QdList.Where(x => IsQd006Leaf(x)).Sum(x => x.Total);
                    //当是决算文件科式时不允许为空
                    if (FileType == 2 && ProjectQdInfo.SafetyFacilitiesTotal == null)
                        ProjectQdInfo.SafetyFacilitiesTotal = 0;
                }
                if (this.QdList.FirstOrDefault(x => x.EqdFileType == GlyhqdFileType.工程量清单表_007 && x.IsTopNode) != null)
                {
                    ProjectQdInfo.GreeningAndEnvironmentTotal = this.QdList.Where(x => IsQd007Leaf(x)).Sum(x => x.Total);
                    //当是决算文件科式时不允许为空
                    if (FileType == 2 && ProjectQdInfo.GreeningAndEnvironmentTotal == null)
                        ProjectQdInfo.GreeningAndEnvironmentTotal = 0;
                }
                //工程清单总价
                if (ProjectQdInfo.GeneralProvisionsTotal != null || ProjectQdInfo.RoadbedTotal != null || ProjectQdInfo.PavementTotal != null || ProjectQdInfo.BridgeAndCulvertTotal != null || ProjectQdInfo.TunnelTotal != null || ProjectQdInfo.SafetyFacilitiesTotal != null || ProjectQdInfo.GreeningAndEnvironmentTotal != null)
                {
                    // QdTotal_All adds the seven totals, treating null as 0; it is left unchanged
                    // when all seven are null.
                    ProjectQdInfo.QdTotal_All = ProjectQdInfo.GeneralProvisionsTotal.GetValueOrDefault() +
                        ProjectQdInfo.RoadbedTotal.GetValueOrDefault() +
                        ProjectQdInfo.PavementTotal.GetValueOrDefault() +
                        ProjectQdInfo.BridgeAndCulvertTotal.GetValueOrDefault() +
                        ProjectQdInfo.TunnelTotal.GetValueOrDefault() +
                        ProjectQdInfo.SafetyFacilitiesTotal.GetValueOrDefault() +
                        ProjectQdInfo.GreeningAndEnvironmentTotal.GetValueOrDefault();
                }


                #endregion

                #region 汇总其他费用

                //计日工
                if (this.OtherList.FirstOrDefault(x => x.EqdFileType == GlyhqdFileType.计日工汇总表 && x.IsTopNode) != null)
                {
                    // JrgTotal sums every 计日工汇总表 top node that has a Total; the child rows are not
                    // summed here, since SumAllQdRows has already rolled them into the node.
                    ProjectQdInfo.JrgTotal = this.OtherList.Where(x => x.EqdFileType == GlyhqdFileType.计日工汇总表 && x.IsTopNode && x.Total != null).Sum(x => x.Total);
                    //当是决算文件科式时不允许为空
                    if (FileType == 2 && ProjectQdInfo.JrgTotal == null)
                        ProjectQdInfo.JrgTotal = 0;
                }
                //暂列金额
                var zlObj = this.OtherList.FirstOrDefault(x => x.EqdFileType == GlyhqdFileType.暂列金额 && x.IsTopNode);
                if (zlObj != null)
                {
                    // The header mirrors the 暂列金额 row's Total, which is the reverse of the import,
                    // where the row was filled from the header.
                    ProjectQdInfo.ZlTotal_LostJrgTotal = zlObj.Total;
                    //当是决算文件科式时不允许为空
                    if (FileType == 2 && ProjectQdInfo.ZlTotal_LostJrgTotal == null)
                        ProjectQdInfo.ZlTotal_LostJrgTotal = 0;
                }

                #endregion

                #region 汇总专业暂估价金额

                // Null Totals count as 0 here, so ZyzgjTotal_ContailQdAll is never null.
                // ZyzgjTotal_LostQdAll is QdTotal_All minus it, so 1,000,000 and 80,000 give
                // 920,000; it stays unchanged while QdTotal_All is null.
                ProjectQdInfo.ZyzgjTotal_ContailQdAll = this.ZgjList.Where(x => !x.IsTopNode).Sum(x => x.Total.GetValueOrDefault());
                //当是决算文件科式时不允许为空
                if (FileType == 2 && ProjectQdInfo.ZyzgjTotal_ContailQdAll == null)
                    ProjectQdInfo.ZyzgjTotal_ContailQdAll = 0;
                if (ProjectQdInfo.QdTotal_All != null && ProjectQdInfo.ZyzgjTotal_ContailQdAll != null)
                {
                    ProjectQdInfo.ZyzgjTotal_LostQdAll = ProjectQdInfo.QdTotal_All - ProjectQdInfo.ZyzgjTotal_ContailQdAll;
                }

                #endregion

                #region 汇总填表部分总金额

                if (ProjectQdInfo.QdTotal_All != null || ProjectQdInfo.JrgTotal != null || ProjectQdInfo.ZlTotal_LostJrgTotal != null)
                {
                    // TbbjTotal adds QdTotal_All, JrgTotal and ZlTotal_LostJrgTotal with nulls as
                    // 0, so 1,000,000 plus 30,000 plus 50,000 gives 1,080,000. It is computed when
                    // at least one of them is non-null.
                    ProjectQdInfo.TbbjTotal = ProjectQdInfo.QdTotal_All.GetValueOrDefault() +
                        ProjectQdInfo.JrgTotal.GetValueOrDefault() +
                        ProjectQdInfo.ZlTotal_LostJrgTotal.GetValueOrDefault();
                }

                #endregion

            }
        }

        /// <summary>
        /// 表格分割
        /// </summary>
        /// <param name="projectGlyhqdTabList">所有表格的数据</param>
        public void QdTablsSplit(List<GlyhqdProjectTable> projectGlyhqdTabList)
        {
            //清单数据
            QdList.AddRange(projectGlyhqdTabList.Where(x => x.EqdFileType == GlyhqdFileType.工程量清单表_001 || x.EqdFileType == GlyhqdFileType.工程量清单表_002 || x.EqdFileType == GlyhqdFileType.工程量清单表_003 || x.EqdFileType == GlyhqdFileType.工程量清单表_004 || x.EqdFileType == GlyhqdFileType.工程量清单表_005 || x.EqdFileType == GlyhqdFileType.工程量清单表_006 || x.EqdFileType == GlyhqdFileType.工程量清单表_007));
            // SourcePath joins SubId values with →, built in list order. A row whose parent is
            // missing or has an empty SourcePath starts a new chain, so parents must come before
            // their children in QdList. A header with no SubId makes its children start fresh,
            // giving 101, then 101→1 one level down. Rows of any type outside the groups below are
            // not kept in any list.
            foreach (var item in QdList)
            {
                var pnode = QdList.FirstOrDefault(x => x.Id == item.Pid);
                if (pnode == null || string.IsNullOrEmpty(pnode.SourcePath))
                {
                    item.SourcePath = item.SubId;
                }
                else
                {
                    item.SourcePath = pnode.SourcePath + @"→" + item.SubId;
                }
            }

            //单价分析
            QddjfxList.AddRange(projectGlyhqdTabList.Where(x => x.EqdFileType == GlyhqdFileType.工程量清单单价分析表));
            QddjfxrgList.AddRange(projectGlyhqdTabList.Where(x => x.EqdFileType == GlyhqdFileType.工程量清单单价分析表_人工费明细));
            QddjfxclList.AddRange(projectGlyhqdTabList.Where(x => x.EqdFileType == GlyhqdFileType.工程量清单单价分析表_材料_主材费明细));

            //其他工程数据
            OtherList.AddRange(projectGlyhqdTabList.Where(x => x.EqdFileType == GlyhqdFileType.计日工汇总表 || x.EqdFileType == GlyhqdFileType.计日工表_劳务 || x.EqdFileType == GlyhqdFileType.计日工表_材料 || x.EqdFileType == GlyhqdFileType.计日工表_施工机械 || x.EqdFileType == GlyhqdFileType.暂列金额));

            //暂估价数据
            ZgjList.AddRange(projectGlyhqdTabList.Where(x => x.EqdFileType == GlyhqdFileType.专业工程暂估价表 || x.EqdFileType == GlyhqdFileType.工程设备暂估价表 || x.EqdFileType == GlyhqdFileType.材料暂估价表));
        }

        /// <summary>
        /// 汇总所有清单行
        /// </summary>
        void SumAllQdRows()
        {
            //汇总清单
            foreach (GlyhqdProjectTable item in this.QdList.Where(x => x.Total != null && BillTools.IsLastLevelQd(x, this.QdList)))
            {
                // Walks upward from every leaf bill row that has a Total, so a parent with several
                // leaves is recomputed once per leaf. Each pass sums all the children again, so
                // the final value does not depend on which leaf came last.
                SumToParent(item);
            }
            //汇总101-107的列
            var qd100Node = QdList.FirstOrDefault(x => x.EqdFileType == GlyhqdFileType.工程量清单表_001 && x.IsTopNode);
            // Each table's top node then gets the sum of its direct children, but only when the
            // table has at least one non-top row with a Total; otherwise the top node keeps its
            // old Total.
            if (qd100Node != null)
            {
                if (QdList.Any(x => x.EqdFileType == GlyhqdFileType.工程量清单表_001 && !x.IsTopNode && x.Total != null))
                {
                    qd100Node.Total = QdList.Where(x => x.EqdFileType == GlyhqdFileType.工程量清单表_001 && x.Pid == qd100Node.Id).Sum(x => x.Total.GetValueOrDefault());
                }
            }
            var qd200Node = QdList.FirstOrDefault(x => x.EqdFileType == GlyhqdFileType.工程量清单表_002 && x.IsTopNode);
            if (qd200Node != null)
            {
                if (QdList.Any(x => x.EqdFileType == GlyhqdFileType.工程量清单表_002 && !x.IsTopNode && x.Total != null))
                {
                    qd200Node.Total = QdList.Where(x => x.EqdFileType == GlyhqdFileType.工程量清单表_002 && x.Pid == qd200Node.Id).Sum(x => x.Total.GetValueOrDefault());
                }
            }
            var qd300Node = QdList.FirstOrDefault(x => x.EqdFileType == GlyhqdFileType.工程量清单表_003 && x.IsTopNode);
            if (qd300Node != null)
            {
                if (QdList.Any(x => x.EqdFileType == GlyhqdFileType.工程量清单表_003 && !x.IsTopNode && x.Total != null))
                {
                    qd300Node.Total = QdList.Where(x => x.EqdFileType == GlyhqdFileType.工程量清单表_003 && x.Pid == qd300Node.Id).Sum(x => x.Total.GetValueOrDefault());
                }
            }
            var qd400Node = QdList.FirstOrDefault(x => x.EqdFileType == GlyhqdFileType.工程量清单表_004 && x.IsTopNode);
            if (qd400Node != null)
            {
                if (QdList.Any(x => x.EqdFileType == GlyhqdFileType.工程量清单表_004 && !x.IsTopNode && x.Total != null))
                {
                    qd400Node.Total = QdList.Where(x => x.EqdFileType == GlyhqdFileType.工程量清单表_004 && x.Pid == qd400Node.Id).Sum(x => x.Total.GetValueOrDefault());
                }
            }
            var qd500Node = QdList.FirstOrDefault(x => x.EqdFileType == GlyhqdFileType.工程量清单表_005 && x.IsTopNode);
            if (qd500Node != null)
            {
                if (QdList.Any(x => x.EqdFileType == GlyhqdFileType.工程量清单表_005 && !x.IsTopNode && x.Total != null))
                {
                    qd500Node.Total = QdList.Where(x => x.EqdFileType == GlyhqdFileType.工程量清单表_005 && x.Pid == qd500Node.Id).Sum(x => x.Total.GetValueOrDefault());
                }
            }
            var qd600Node = QdList.FirstOrDefault(x => x.EqdFileType == GlyhqdFileType.工程量清单表_006 && x.IsTopNode);
            if (qd600Node != null)
            {
                if (QdList.Any(x => x.EqdFileType == GlyhqdFileType.工程量清单表_006 && !x.IsTopNode && x.Total != null))
                {
                    qd600Node.Total = QdList.Where(x => x.EqdFileType == GlyhqdFileType.工程量清单表_006 && x.Pid == qd600Node.Id).Sum(x => x.Total.GetValueOrDefault());
                }
            }
            var qd700Node = QdList.FirstOrDefault(x => x.EqdFileType == GlyhqdFileType.工程量清单表_007 && x.IsTopNode);
            if (qd700Node != null)
            {
                if (QdList.Any(x => x.EqdFileType == GlyhqdFileType.工程量清单表_007 && !x.IsTopNode && x.Total != null))
                {
                    qd700Node.Total = QdList.Where(x => x.EqdFileType == GlyhqdFileType.工程量清单表_007 && x.Pid == qd700Node.Id).Sum(x => x.Total.GetValueOrDefault());
                }
            }
            var jrgHzNodde = OtherList.FirstOrDefault(x => x.EqdFileType == GlyhqdFileType.计日工汇总表 && x.IsTopNode);
            if (jrgHzNodde != null)
            {
                // The 计日工 summary node likewise becomes the sum of its direct OtherList children
                // when any of them has a Total; SumProject then recomputes the header totals.
                if (OtherList.Any(x => x.Pid == jrgHzNodde.Id && x.Total != null))
                {
                    jrgHzNodde.Total = OtherList.Where(x => x.Pid == jrgHzNodde.Id).Sum(x => x.Total.GetValueOrDefault());
                }
            }

            //计算项目总价
            SumProject();
        }

        /// <summary>
        /// 向上汇总
        /// </summary>
        void SumToParent(GlyhqdProjectTable qd)
        {
            // Recursive roll-up. It sets the parent's Total to CalcHlp.Det2 of the sum of all its
            // children (null as 0) and continues with the grandparent until a Pid matches no
            // QdList row. Pid links must not form a cycle, or the recursion never ends.
            var parent = QdList.FirstOrDefault(x => x.Id == qd.Pid);
            if (parent != null)
            {
                var sum = CalcHlp.Det2(QdList.Where(x => x.Pid == parent.Id).Sum(x => x.Total.GetValueOrDefault()));
                var number = parent.Number.GetValueOrDefault();
                parent.Total = sum;
                // Price is Total divided by Number, passed through Det2, or null when Number is
                // null or 0. Children of 120.50 and 79.50 under a parent with Number 4 give
                // Det2(200.00 / 4) from a Total of 200.00.
                parent.Price = number == 0 ? (decimal?)null : CalcHlp.Det2(sum / number);
                SumToParent(parent);
            }
        }

        /// <summary>
        /// Leaf test used by SumProject for table 001: a non-top row of that table with a Total and
        /// no children according to BillTools.HasChild. The six helpers below differ only in the
        /// table type they check.
        /// </summary>
        private bool IsQd001Leaf(GlyhqdProjectTable x)
        {
            return x.EqdFileType == GlyhqdFileType.工程量清单表_001 && !x.IsTopNode && x.Total != null && !BillTools.HasChild(x, this.QdList);
        }
        private bool IsQd002Leaf(GlyhqdProjectTable x)
        {
            return x.EqdFileType == GlyhqdFileType.工程量清单表_002 && !x.IsTopNode && x.Total != null && !BillTools.HasChild(x, this.QdList);
        }
        private bool IsQd003Leaf(GlyhqdProjectTable x)
        {
            return x.EqdFileType == GlyhqdFileType.工程量清单表_003 && !x.IsTopNode && x.Total != null && !BillTools.HasChild(x, this.QdList);
        }
        private bool IsQd004Leaf(GlyhqdProjectTable x)
        {
            return x.EqdFileType == GlyhqdFileType.工程量清单表_004 && !x.IsTopNode && x.Total != null && !BillTools.HasChild(x, this.QdList);
        }
        private bool IsQd005Leaf(GlyhqdProjectTable x)
        {
            return x.EqdFileType == GlyhqdFileType.工程量清单表_005 && !x.IsTopNode && x.Total != null && !BillTools.HasChild(x, this.QdList);
        }
        private bool IsQd006Leaf(GlyhqdProjectTable x)
        {
            return x.EqdFileType == GlyhqdFileType.工程量清单表_006 && !x.IsTopNode && x.Total != null && !BillTools.HasChild(x, this.QdList);
        }
        private bool IsQd007Leaf(GlyhqdProjectTable x)
        {
            return x.EqdFileType == GlyhqdFileType.工程量清单表_007 && !x.IsTopNode && x.Total != null && !BillTools.HasChild(x, this.QdList);
        }
    }
}
