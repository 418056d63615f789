/*
 * Keeps one bill-of-quantities project in memory as a header object (ProjectQdInfo) plus six typed
 * row lists. It moves that project between a per-instance working folder, a zipped project file,
 * an imported XML or pkg source, and an exported package XML that the Ciac.EbidFile validator
 * checks. CreateProject and OpenProject build instances: the constructor makes the working folder
 * and the two root rows, ImportQdNormalXml or QdInfoInit fill the header and rows, and
 * QdTablsSplit sorts the rows into the lists by EqdFileType. CalcProjectTotals and SumProject roll
 * row totals up into parent rows and into the header; SumProject also runs at the start of every
 * save. SaveProjectInfo writes Data.xml through CreateQdDataXml and zips the folder, while
 * OnExportQdProjectInfo builds the package through CreateQdPkgInfoXml, SumAllListSpecial and
 * SpecialTableDispose, with rows linked throughout by Id and Pid.
 */
using FileVerification.BillOfQuantities.Tools;
using FileVerification.Common;
using FileVerification.Fenreno.Enums;
using FileVerification.Quantities.Tools.Spreadsheets;
using GalaSoft.MvvmLight;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;

namespace FileVerification.Fenreno.Model.ZcbGclqd
{
    /// <summary>
    /// 总承包工程量清单EZcbFileInfo
    /// </summary>
    public class EZcbFileInfo : ObservableObject
    {
        /// <summary>
        /// Id of the 工程量清单 root row created in the constructor; ImportQdNormalXml gives it as Pid
        /// to imported 工程量清单 rows that arrive without one.
        /// </summary>
        private string topNodeGcl_Id;
        /// <summary>
        /// Id of the 计日工汇总表 root row in OtherList; imported 暂估价 rows, the 劳务, 材料 and 施工机械 top rows,
        /// and the 计日工汇总表 rows made during import all take it as their Pid.
        /// </summary>
        private string topNodeJrgTotal_Id;
        /// <summary>
        /// Cached working folder path, filled on the first read of BaseDir from ProjectId, so
        /// changing ProjectId afterwards does not move the folder.
        /// </summary>
        private string baseDir;
        private string openFileName;
        private string projectId;
        /// <summary>
        /// Cleared by SaveProjectInfo (unless told not to) and by OpenProject; nothing in this
        /// class sets it to true.
        /// </summary>
        private bool isNeedSave;
        /// <summary>
        /// Writing this field directly skips the change notification that the ProjectQdInfo setter
        /// raises.
        /// </summary>
        public ZcbqdEditorInfo _projectQdInfo;
        private List<ZcbqdProjectTable> qdList;
        //进度款分析_子目
        private List<ZcbqdProjectTable> qddjfxList;
        //进度款分析_人工费
        private List<ZcbqdProjectTable> qddjfxrgList;
        //进度款分析_材料费_主材费
        private List<ZcbqdProjectTable> qddjfxclList;
        //其他表格
        private List<ZcbqdProjectTable> otherList;
        //招投标专用_暂估价表
        private List<ZcbqdProjectTable> zgjList;

        /// <summary>
        /// Only the values 1 and 2 are tested here: 1 switches on the 进度款 export rules and the
        /// "GclqdDj" label, and 2 fills empty header totals with 0 and skips the default 计日工表 rows
        /// on import; any other value follows the non-1, non-2 branches.
        /// </summary>
        public int FileType { get; }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="fileType"></param>
        public EZcbFileInfo(int fileType)
        {
            this.FileType = fileType;
            // ProjectId must be set before BaseDir is first read, because BaseDir builds its path
            // from it; the fresh GUID gives each instance its own folder named by that GUID under
            // TmpFile in the application base directory.
            ProjectId = Guid.NewGuid().ToString();
            //临时文件目录创建
            if (!System.IO.Directory.Exists(BaseDir))
            {
                // Directory.CreateDirectory also creates the TmpFile parent if it does not exist
                // yet.
                System.IO.Directory.CreateDirectory(BaseDir);
            }
            // The two root Ids are generated per instance and become the Ids of the roots placed
            // in QdList and OtherList just below.
            topNodeGcl_Id = Guid.NewGuid().ToString();
            topNodeJrgTotal_Id = Guid.NewGuid().ToString();
            // Only FileType 1 marks the 工程量清单 root as IsProvisional; any other value leaves it
            // false.
            var isZB = fileType == 1 ? true : false;
            // QdList starts with just its root; rows added later by QdTablsSplit are appended
            // after it.
            QdList = new List<ZcbqdProjectTable>()
            {
                new ZcbqdProjectTable(){ Id= topNodeGcl_Id,IsTopNode =true, SubName="工程量清单",EqdFileType=ZcbqdFileType.工程量清单,IsProvisional=isZB}
            };
            // The three 单价分析 lists start empty and are filled only by QdTablsSplit.
            QddjfxList = new List<ZcbqdProjectTable>();
            QddjfxrgList = new List<ZcbqdProjectTable>();
            QddjfxclList = new List<ZcbqdProjectTable>();
            // OtherList starts with the 计日工汇总表 root; CreateProject and ImportQdNormalXml then add
            // the 劳务, 材料 and 施工机械 top rows under it.
            OtherList = new List<ZcbqdProjectTable>()
            {
                new ZcbqdProjectTable(){Id=topNodeJrgTotal_Id,IsTopNode=true,SubName="计日工汇总表",EqdFileType=ZcbqdFileType.计日工汇总表},
            };
            ZgjList = new List<ZcbqdProjectTable>();
        }


        /// <summary>
        /// 临时目录
        /// </summary>
        public string BaseDir
        {
            get
            {
                // A null or empty cache triggers a rebuild from the current ProjectId; a value
                // given through the setter is kept as is, so it must end with a backslash, since
                // callers append names such as "Data.xml" directly.
                if (string.IsNullOrEmpty(this.baseDir))
                {
                    this.baseDir = AppDomain.CurrentDomain.BaseDirectory + "TmpFile\\" + ProjectId + "\\";
                }
                return this.baseDir;
            }
            set
            {
                this.baseDir = value;
            }
        }
        /// <summary>
        /// 打开项目路径
        /// </summary>
        public string OpenFileName
        {
            get
            {
                return openFileName;
            }
            set
            {
                this.openFileName = value;
            }
        }
        /// <summary>
        /// 项目Id
        /// </summary>
        public string ProjectId
        {
            get
            {
                return this.projectId;
            }
            set
            {
                this.projectId = value;
            }
        }
        /// <summary>
        /// 是否执行过保存操作
        /// </summary>
        public bool IsNeedSave
        {
            get
            {
                return this.isNeedSave;
            }
            set
            {
                this.isNeedSave = value;
            }
        }
        /// <summary>
        /// 基本信息
        /// </summary>
        public ZcbqdEditorInfo ProjectQdInfo
        {
            get
            {
                return this._projectQdInfo;
            }
            set
            {
                this._projectQdInfo = value;
                // This is the only property here that raises PropertyChanged, so listeners learn
                // about a new header object but not about changes inside the lists.
                RaisePropertyChanged(() => this.ProjectQdInfo);
            }
        }
        /// <summary>
        /// 清单分析_工程量清单
        /// </summary>
        public List<ZcbqdProjectTable> QdList
        {
            get
            {
                return this.qdList;
            }
            set
            {
                this.qdList = value;
            }
        }
        /// <summary>
        /// 清单分析_进度款分析_子目
        /// </summary>
        public List<ZcbqdProjectTable> QddjfxList
        {
            get
            {
                return this.qddjfxList;
            }
            set
            {
                this.qddjfxList = value;
            }
        }
        /// <summary>
        /// 清单分析_进度款分析_人工费
        /// </summary>
        public List<ZcbqdProjectTable> QddjfxrgList
        {
            get
            {
                return this.qddjfxrgList;
            }
            set
            {
                this.qddjfxrgList = value;
            }
        }
        /// <summary>
        /// 清单分析_进度款分析_材料费_主材费
        /// </summary>
        public List<ZcbqdProjectTable> QddjfxclList
        {
            get
            {
                return this.qddjfxclList;
            }
            set
            {
                this.qddjfxclList = value;
            }
        }
        /// <summary>
        /// 其他表格
        /// </summary>
        public List<ZcbqdProjectTable> OtherList
        {
            get
            {
                return this.otherList;
            }
            set
            {
                this.otherList = value;
            }
        }
        /// <summary>
        /// 招投标专用_暂估价表
        /// </summary>
        public List<ZcbqdProjectTable> ZgjList
        {
            get
            {
                return this.zgjList;
            }
            set
            {
                this.zgjList = value;
            }
        }
        /// <summary>
        /// 所有明细表格
        /// </summary>
        public List<ZcbqdProjectTable> AllZcbTabList
        {
            get
            {
                // Builds a new list on every read, in the fixed order QdList, QddjfxList,
                // QddjfxrgList, QddjfxclList, OtherList, ZgjList; the rows are the same objects as
                // in those lists, so edits to a row reach the project, but adding to or removing
                // from the returned list does not.
                var listAll = new List<ZcbqdProjectTable>();
                foreach (var item in this.QdList)
                {
                    listAll.Add(item);
                }
                foreach (var item in this.QddjfxList)
                {
                    listAll.Add(item);
                }
                foreach (var item in this.QddjfxrgList)
                {
                    listAll.Add(item);
                }
                foreach (var item in this.QddjfxclList)
                {
                    listAll.Add(item);
                }
                foreach (var item in this.OtherList)
                {
                    listAll.Add(item);
                }
                foreach (var item in this.ZgjList)
                {
                    listAll.Add(item);
                }
                return listAll;
            }
        }
        /// <summary>
        /// 项目初始化，工作区开始使用前加载编辑数据（先加载基本信息，再加载明细表）
        /// </summary>
        public void QdInfoInit(string file)
        {
            // Expects the layout CreateQdDataXml writes: header values in
            // /PackageInfo/ListQdInfo/Data and rows in /PackageInfo/ListTabs.
            XDocument xmlDoc = XDocument.Load(file);
            var listInfo = xmlDoc.XPathSelectElements("/PackageInfo/ListQdInfo/Data").ToList();
            // With no header Data elements the current ProjectQdInfo is kept, which after the
            // constructor is null; rows are still loaded below.
            if (listInfo != null && listInfo.Count > 0)
            {
                ProjectQdInfo = new ZcbqdEditorInfo();
                foreach (var propertyInfo in this.ProjectQdInfo.GetType().GetProperties())
                {
                    if (propertyInfo.CanWrite)
                    {
                        // Only properties carrying ZcbqdInfoAttribute are read; all others keep
                        // their defaults.
                        var fieldIfno = typeof(ZcbqdEditorInfo).GetProperty(propertyInfo.Name).GetCustomAttribute<ZcbqdInfoAttribute>();
                        if (fieldIfno != null)
                        {
                            // The attribute's FieldCode may hold several codes separated by
                            // commas, and any of them matches, so for "A,B" the first element
                            // whose FieldCode is "B" is taken; CreateQdDataXml stores the first
                            // part, which is among the split parts.
                            var node = listInfo.FirstOrDefault(x => fieldIfno.FieldCode.Split(',').Contains(x.GetXmlAttributeValue("FieldCode")));
                            if (node != null)
                            {
                                // The value is the FieldValue attribute; when it is missing null
                                // is passed, which leaves number and boolean properties unchanged
                                // and writes null into string properties.
                                ConvertValue(this.ProjectQdInfo, propertyInfo, node.Attribute("FieldValue")?.Value);
                            }
                        }
                    }
                }
            }
            // Rows are rebuilt from the same parsed document, so the file is read only once.
            ProjectTabConvertToQdView(xmlDoc);
        }
        /// <summary>
        /// 反射赋值
        /// </summary>
        /// <param name="o"></param>
        /// <param name="p"></param>
        /// <param name="s"></param>
        private static void ConvertValue(Object o, PropertyInfo p, String s)
        {
            // Booleans, Int32 or Int32?, and decimal or decimal? go through TryParse; a failed
            // parse, including null or empty s, leaves the property untouched so any previous
            // value survives, and numbers parse with the current culture's format.
            if (p.PropertyType == typeof(Boolean))
            {
                bool result;
                if (Boolean.TryParse(s, out result))
                {
                    p.SetValue(o, result, null);
                }
            }
            else if (p.PropertyType == typeof(Int32) || p.PropertyType == typeof(Int32?))
            {
                Int32 result;
                if (Int32.TryParse(s, out result))
                {
                    p.SetValue(o, result, null);
                }
            }
            else if (p.PropertyType == typeof(decimal) || p.PropertyType == typeof(decimal?))
            {
                decimal result;
                if (decimal.TryParse(s, out result))
                {
                    p.SetValue(o, result, null);
                }
            }
            else
            {
                // Every other property type receives the raw string, so the property must accept a
                // string value or PropertyInfo.SetValue throws ArgumentException.
                p.SetValue(o, s, null);
            }
        }
        /// <summary>
        /// 项目存储方法
        /// </summary>
        /// <param name="fileName">另存为路径，为空时保存到打开的项目路径</param>
        /// <param name="isSetNeedSave">是否重置保存标记</param>
        public void SaveProjectInfo(string fileName = "", bool isSetNeedSave = true)
        {
            //合计行特殊处理;
            SumProject();

            // The header attributes come from the shared template in the TmpFile folder of the
            // application base directory, not from the project's own folder; CreateQdDataXml reads
            // Flag, ModeVersion and XMType from its root.
            string configFileName = "PackageConfig.xml";
            XElement xElementConfig = XElement.Load(AppDomain.CurrentDomain.BaseDirectory + @"TmpFile\" + configFileName);
            // Data.xml is rewritten in the working folder on every save, even when no project path
            // is set.
            string pkgInfoFile = BaseDir + "Data.xml";
            CreateQdDataXml(pkgInfoFile, xElementConfig);

            // Without an OpenFileName nothing is zipped; a non-empty fileName sends the archive
            // there instead, and OpenFileName itself is not changed.
            if (!string.IsNullOrEmpty(this.OpenFileName))
            {
                ZipHelper.ZipFiles(this.BaseDir, string.IsNullOrEmpty(fileName) ? this.OpenFileName : fileName, true, true);
            }
            // Passing false keeps IsNeedSave as it was.
            if (isSetNeedSave)
            {
                this.IsNeedSave = false;
            }
        }
        /// <summary>
        /// 导出项目计算pkg
        /// </summary>
        /// <param name="fileName"></param>
        public bool OnExportQdProjectInfo(string fileName,out string errMsgStr)
        {
            // For FileType 1 the package is written to the working Data.xml path, xmlFile stays
            // empty and the flag stays XmClass.Flag_1; for any other type the flag is read from
            // the working Data.xml root and the package is written beside it as PackageConfig.xml.
            string pkgConfigPath = "";
            string xmlFile = "";
            string flagXml = XmClass.Flag_1;
            if (this.FileType == 1)
            {
                pkgConfigPath = this.BaseDir + @"Data.xml";
            }
            else
            {
                xmlFile = this.BaseDir + @"Data.xml";
                flagXml = XmlHelper.GetXmlAttributeValue(XElement.Load(xmlFile), "Flag");
                pkgConfigPath = this.BaseDir + @"PackageConfig.xml";
            }
            // The package is written to disk before validation, which then reads it back from that
            // path.
            CreateQdPkgInfoXml(pkgConfigPath, this.ProjectQdInfo, this.AllZcbTabList, flagXml);
            Ciac.EbidFile.Config.VerInfo ver = new Ciac.EbidFile.Config.VerInfo();
            ver.dataVersion = "20210601";
            ver.fileVersion = "1.1";
            ver.qdVersion = "1.3";
            ver.xsdVersion = "";
            // The qdVersion just set is used as a key into GetAllQdXSDVersion and replaced by the
            // value found there.
            ver.qdVersion = new Ciac.EbidFile.Config.VerConfigSg().GetAllQdXSDVersion()[ver.qdVersion];
            var result = "";
            string errMsg = "";
            bool isValid = false;
            // The using block disposes the stream before the copy below, so the file is no longer
            // held open at that point.
            using (var fileStream = new System.IO.FileStream(pkgConfigPath, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.Read))
            {
                Ciac.EbidFile.PackageInfo package = new Ciac.EbidFile.PackageInfo()
                {
                    PackageType = this.FileType == 1 ? Ciac.EbidFile.WjType.GclqdDj : Ciac.EbidFile.WjType.GclqdDsj,
                    Xmlb = Ciac.EbidFile.EnumClass.XmType.工程量清单,
                    verInfo = ver,
                };
                // The validator reports through its ref arguments, and an empty result string
                // counts as success.
                Ciac.EbidFile.XmlValidtion.BussinessValidationForGclqd(fileStream, package, xmlFile, errMsg, ref isValid, ref result);
            }
            // On success the package is copied to fileName, replacing any file there, and
            // errMsgStr is empty; on failure nothing is copied and errMsgStr carries the
            // validator's text.
            if (string.IsNullOrEmpty(result))
            {
                System.IO.File.Copy(pkgConfigPath, fileName, true);
                errMsgStr = result;
                return true;
            }
            else
            {
                errMsgStr = result;
                return false;
            }
        }
        /// <summary>
        /// 项目计算指标package.xml生成
        /// </summary>
        /// <param name="pkgConfigPath">指定目录</param>
        /// <param name="qdEditorInfo">清单基本属性值</param>
        /// <param name="allTableList">清单子表属性值</param>
        private void CreateQdPkgInfoXml(string pkgConfigPath, ZcbqdEditorInfo qdEditorInfo, List<ZcbqdProjectTable> allTableList, string flagXml)
        {
            // Builds the whole document in memory and saves it once at the end: the PackageConfig
            // root carries flag, company, machine details, creation time and project type, Info
            // holds the header values, and one Table follows per configured sub-table.
            XmlDocument newDoc = new XmlDocument();

            XmlElement pkgConfigNode = newDoc.CreateElement("PackageConfig");
            string sCompany = "";
            //System.Reflection 所依赖的程序应该是从指定的文件加载
            Assembly assem = Assembly.GetEntryAssembly();
            // GetEntryAssembly can return null when there is no managed entry point, and then, as
            // with a missing company attribute, Company is written empty.
            if (assem != null)
            {
                object[] objArrayCompany = assem.GetCustomAttributes(typeof(AssemblyCompanyAttribute), false);
                if (objArrayCompany != null && objArrayCompany.Length > 0)
                {
                    AssemblyCompanyAttribute assemblyCompanyAttribute = (AssemblyCompanyAttribute)objArrayCompany[0];
                    sCompany = assemblyCompanyAttribute.Company;
                }
            }
            // "GclqdDj" only for FileType 1; every other value is labelled "GclqdSj".
            string vWjType = FileType == 1 ? "GclqdDj" : "GclqdSj";
            pkgConfigNode.SetAttribute("Flag", flagXml);
            pkgConfigNode.SetAttribute("Company", sCompany);
            pkgConfigNode.SetAttribute("HardwareCPU", XmlHelper.FormartXmlSpecString(HardwareHelper.GetCpu()));
            pkgConfigNode.SetAttribute("HardwareMAC", XmlHelper.FormartXmlSpecString(HardwareHelper.GetNetworkCard()));
            pkgConfigNode.SetAttribute("HardwareDisk", XmlHelper.FormartXmlSpecString(HardwareHelper.GetDisk()));
            pkgConfigNode.SetAttribute("CreateTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            pkgConfigNode.SetAttribute("XMType", vWjType);
            
            newDoc.AppendChild(pkgConfigNode);

            var vInfoNode = newDoc.CreateElement("Info");
            if (qdEditorInfo != null)
            {
                foreach (var propertyInfo in qdEditorInfo.GetType().GetProperties())
                {
                    // Header properties without ZcbqdInfoAttribute, or with an empty FieldCode,
                    // are left out of Info.
                    var fieldIfno = typeof(ZcbqdEditorInfo).GetProperty(propertyInfo.Name).GetCustomAttribute<ZcbqdInfoAttribute>();
                    if (fieldIfno != null && !string.IsNullOrEmpty(fieldIfno.FieldCode))
                    {
                        var vNode = newDoc.CreateElement("Data");
                        // With a 中标价 template the first comma-separated code is written, otherwise
                        // the second, so "A,B" gives "A" or "B"; under any other template each
                        // exported FieldCode needs at least two parts or the index throws
                        // IndexOutOfRangeException.
                        vNode.SetAttribute("FieldCode", ConverterUtils.templateFileType == TemplateFileType.中标价 ? fieldIfno.FieldCode.Split(',')[0] : fieldIfno.FieldCode.Split(',')[1]);
                        vNode.SetAttribute("ColName", fieldIfno.ColName);
                        // Types other than 1 write every value; FileType 1 writes values only for
                        // the four listed codes and emits the other Data elements with ColName but
                        // no value. Contains is a substring test on the whole comma-joined
                        // FieldCode.
                        if (FileType != 1 ||
                            fieldIfno.FieldCode.Contains(ZcbqdInfoFieldCode.Cjfxtbyc) ||
                            fieldIfno.FieldCode.Contains(ZcbqdInfoFieldCode.Cjfxbcr) ||
                            fieldIfno.FieldCode.Contains(ZcbqdInfoFieldCode.Cjfxksrq) ||
                            fieldIfno.FieldCode.Contains(ZcbqdInfoFieldCode.Cjfxjsrq))
                        {
                            XmlHelper.WriteNodeValue(vNode, propertyInfo.GetValue(qdEditorInfo)?.ToString());
                        }

                        vInfoNode.AppendChild(vNode);
                    }
                }
            }

            // Tables are produced only when there is at least one row, then one Table per
            // SubEqdInfo in the template's /工程量清单/汇总表数据 section, in template order.
            if (allTableList != null && allTableList.Count > 0)
            {
                string configFileName = "PackageConfig.xml";
                var tabConfigList = XElement.Load(AppDomain.CurrentDomain.BaseDirectory + @"TmpFile\" + configFileName).XPathSelectElements("/工程量清单/汇总表数据/SubEqdInfo").ToList();
                // A copy, so the summary rows SumAllListSpecial appends reach this export but not
                // the project's own lists.
                var tableList = new List<ZcbqdProjectTable>(allTableList);
                SumAllListSpecial(tableList);
                foreach (var tabConfig in tabConfigList)
                {
                    var vTable = newDoc.CreateElement("Table");
                    var tabFieldCode = XmlHelper.GetXmlAttributeValue(tabConfig, "FieldCode");
                    vTable.SetAttribute("Flag", tabFieldCode);
                    vTable.SetAttribute("TabName", XmlHelper.GetXmlAttributeValue(tabConfig, "ColName"));
                    // rowIdx counts only rows actually written, so skipped rows leave no gap: of
                    // rows a (skipped), b and c without RowIdx, b gets Index 1 and c gets 2.
                    var rowIdx = 1;
                    // The table's FieldCode is mapped to an EqdFileType, and only rows of that
                    // type go into this Table.
                    var tabType = TenderBillTools.GetEqdFileType(tabFieldCode);
                    foreach (var qdrow in tableList.Where(x => x.EqdFileType == tabType))
                    {
                        //无分项工程明细表
                        if (!SpecialTableDispose(qdrow))
                        {
                            // SpecialTableDispose decides which top rows and 计日工 rows to drop; for
                            // 计日工汇总表 rows it can also copy SubName and Total into ColumnName and
                            // Money before the cells below are read.
                            continue;
                        }
                        var vRowList = newDoc.CreateElement("RowList");
                        // A stored RowIdx or RowCode wins; otherwise the running counter is used,
                        // with TenderBillTools.GetJGCode building the code from it.
                        vRowList.SetAttribute("Index", qdrow.RowIdx == null ? rowIdx.ToString() : qdrow.RowIdx);
                        vRowList.SetAttribute("Code", qdrow.RowCode == null ? TenderBillTools.GetJGCode(rowIdx) : qdrow.RowCode);
                        // isJdjfx is true only for FileType 1 rows outside the three 暂估价 tables;
                        // for those, rows of the three 单价分析 types are skipped entirely (no
                        // RowList, counter unchanged), while for other FileTypes every row
                        // reaching this point is written.
                        var colIdx = 1;
                        //非暂估价表类型的子项
                        bool isJdjfx = this.FileType == 1 && qdrow.EqdFileType != ZcbqdFileType.价格清单三专业工程暂估价表 && qdrow.EqdFileType != ZcbqdFileType.价格清单三工程设备暂估价表 && qdrow.EqdFileType != ZcbqdFileType.价格清单三材料暂估价表;
                        //进度款分析需要过滤掉单价分析表
                        if (!isJdjfx || (qdrow.EqdFileType != ZcbqdFileType.工程量清单单价分析表 && qdrow.EqdFileType != ZcbqdFileType.工程量清单单价分析表_人工费 && qdrow.EqdFileType != ZcbqdFileType.工程量清单单价分析表_材料费_主材费))
                        {
                            foreach (var field in tabConfig.Elements("Data"))
                            {
                                var vRow = newDoc.CreateElement("Row");
                                var vFieldCode = XmlHelper.GetXmlAttributeValue(field, "ColName");
                                var vFieldIdx = XmlHelper.GetXmlAttributeValue(field, "Idx");
                                vRow.SetAttribute("Index", colIdx.ToString());
                                vRow.SetAttribute("Col", vFieldIdx);
                                vRow.SetAttribute("FieldCode", vFieldCode);

                                bool writeValue = true;
                                // Under isJdjfx the Price, Total and ZgjPrice cells keep their Row
                                // element but get a value only for 工程量清单 rows that some ZgjList
                                // row points to through BillItemId.
                                if (isJdjfx && (vFieldCode == "Price" || vFieldCode == "Total" || vFieldCode == "ZgjPrice"))
                                {
                                    //暂估价相关列仅在工程量清单且存在对应暂估价时输出
                                    writeValue = qdrow.EqdFileType == ZcbqdFileType.工程量清单 && ZgjList.Any(x => x.BillItemId == qdrow.Id);
                                }
                                if (writeValue)
                                {
                                    // SerialNo stays empty for rows whose parent is a top row of
                                    // any type other than the three 计日工表 types, such as rows
                                    // directly under the 工程量清单 root; rows under a 计日工表 top row or
                                    // under a non-top parent get it. The parent is looked up in
                                    // the copied list.
                                    if (vFieldCode == "SerialNo")
                                    {
                                        if (!tableList.Any(x => x.Id == qdrow.Pid && x.IsTopNode && x.EqdFileType != ZcbqdFileType.计日工表_劳务 && x.EqdFileType != ZcbqdFileType.计日工表_材料 && x.EqdFileType != ZcbqdFileType.计日工表_施工机械))
                                        {
                                            XmlHelper.WriteNodeValue(vRow, TenderBillTools.GetQdTableColumnValue(vFieldCode, qdrow, this).Value);
                                        }
                                    }
                                    else
                                    {
                                        XmlHelper.WriteNodeValue(vRow, TenderBillTools.GetQdTableColumnValue(vFieldCode, qdrow, this).Value);
                                    }
                                }

                                // colIdx advances for every configured column, written or not, so
                                // Index follows the template's column order.
                                colIdx++;
                                vRowList.AppendChild(vRow);
                            }
                            rowIdx++;
                            vTable.AppendChild(vRowList);
                        }
                    }
                    // A Table element is added even when none of its rows survive.
                    vInfoNode.AppendChild(vTable);
                }
            }
            pkgConfigNode.AppendChild(vInfoNode);

            newDoc.Save(pkgConfigPath);
        }
        /// <summary>
        /// 工作区数据初始化（逆向生成工作区显示数据）
        /// </summary>
        /// <param name="configDoc"></param>
        public void ProjectTabConvertToQdView(XDocument configDoc)
        {
            // Rebuilds the row lists from the ListTabs section written by CreateQdDataXml.
            List<ZcbqdProjectTable> projectZcbqdTabList = new List<ZcbqdProjectTable>();
            var lists = configDoc.XPathSelectElements("/PackageInfo/ListTabs/SubEqdInfo").ToList();
            foreach (var table in lists)
            {
                // SerializeXmlNode wraps the element's content under its own name, so the
                // "SubEqdInfo" property is taken out before JsonHelper turns it into a
                // ZcbqdProjectTable.
                var subTable = JsonHelper.Deserialize<ZcbqdProjectTable>(JObject.Parse(JsonConvert.SerializeXmlNode(table.GetXmlNode()))["SubEqdInfo"].ToString());
                projectZcbqdTabList.Add(subTable);
            }
            //ZcbqdTabView数据初始化
            this.QdList.Clear();
            this.QddjfxrgList.Clear();
            QddjfxclList.Clear();
            OtherList.Clear();
            ZgjList.Clear();
            // QdList and OtherList were cleared above, so the constructor's roots are gone and the
            // roots stored in the file, with their own Ids, come back through QdTablsSplit; rows
            // of types QdTablsSplit does not handle are dropped.
            QdTablsSplit(projectZcbqdTabList);
        }
        /// <summary>
        /// 项目数据文件生成
        /// </summary>
        /// <param name="xmlPath"></param>
        /// <param name="xElementConfig"></param>
        public void CreateQdDataXml(string xmlPath, XElement xElementConfig)
        {
            var newDoc = new XmlDocument();
            XmlNode docNode = newDoc.CreateXmlDeclaration("1.0", "utf-8", "");
            newDoc.AppendChild(docNode);
            XmlElement gclqdNode = newDoc.CreateElement("PackageInfo");
            // The template root must carry Flag, ModeVersion and XMType; a missing one makes
            // .Value throw NullReferenceException.
            string flagStr = xElementConfig.Attribute("Flag").Value;
            string modeStr = xElementConfig.Attribute("ModeVersion").Value;
            string xmTypeStr = xElementConfig.Attribute("XMType").Value;
            gclqdNode.SetAttribute("Flag", flagStr);
            gclqdNode.SetAttribute("XMType", xmTypeStr);
            gclqdNode.SetAttribute("ModeVersion", modeStr);
            newDoc.AppendChild(gclqdNode);

            var vInfoNode = newDoc.CreateElement("ListQdInfo");
            // Without ProjectQdInfo the ListQdInfo element is still written, but empty.
            if (ProjectQdInfo != null)
            {
                foreach (var propertyInfo in this.ProjectQdInfo.GetType().GetProperties())
                {
                    var fieldIfno = typeof(ZcbqdEditorInfo).GetProperty(propertyInfo.Name).GetCustomAttribute<ZcbqdInfoAttribute>();
                    if (fieldIfno != null)
                    {
                        var vNode = newDoc.CreateElement("Data");
                        vNode.SetAttribute("TabId", fieldIfno.TabId);
                        vNode.SetAttribute("ColName", fieldIfno.ColName);
                        vNode.SetAttribute("FieldValue", propertyInfo.GetValue(ProjectQdInfo)?.ToString());
                        // Only the first comma-separated code is stored; QdInfoInit matches it
                        // against every part on reading, so the header round-trips.
                        vNode.SetAttribute("FieldCode", fieldIfno.FieldCode.Split(',')[0]);

                        vInfoNode.AppendChild(vNode);
                    }
                }
            }
            gclqdNode.AppendChild(vInfoNode);
            var gclqdNode2 = newDoc.CreateElement("ListTabs");
            gclqdNode.AppendChild(gclqdNode2);
            // AllZcbTabList is rebuilt on each access, so the null check, the Count and the loop
            // each get a new list holding the same rows.
            if (AllZcbTabList != null && AllZcbTabList.Count > 0)
            {
                foreach (var item in AllZcbTabList)
                {
                    // Each row goes object to JSON (keeping decimal formatting) to an XmlDocument
                    // rooted at SubEqdInfo; ImportNode copies it into newDoc because a node owned
                    // by another XmlDocument cannot be appended directly.
                    var json = JsonHelper.SerializeKeepDecimalFormat(item);
                    var xmlDoc = JsonConvert.DeserializeXmlNode(json, "SubEqdInfo");
                    XmlNode xn = newDoc.ImportNode(xmlDoc.SelectSingleNode("SubEqdInfo"), true);
                    gclqdNode2.AppendChild(xn);
                }
            }
            newDoc.Save(xmlPath);
        }
        /// <summary>
        /// 导入电子标书数据文件生成项目专用数据
        /// </summary>
        /// <param name="xmlPath"></param>
        /// <param name="fileType"></param>
        public static EZcbFileInfo ImportQdNormalXml(string xmlPath, int fileType)
        {
            // Fixed quantity given to every 专业工程暂估价 row below.
            decimal QdTotal = 1;
            // Builds a project from an exported bid XML: the root Flag must fit
            // ConverterUtils.templateFileType, header Data elements and SubTab rows are mapped
            // onto properties by attribute, and defaults, links and totals are filled in
            // afterwards.
            var project = new EZcbFileInfo(fileType);
            XElement xElement = XElement.Load(xmlPath);
            var flagStr = xElement.GetXmlAttributeValue("Flag");
            // Accepted Flag values per template: 工程量清单 takes XmClass.Flag_1 or Flag_2, 中标价 takes
            // Flag_1 or "Flag-04", any other template Flag_3 or "Flag-04"; anything else throws.
            if (ConverterUtils.templateFileType == TemplateFileType.工程量清单)
            {
                if (flagStr != XmClass.Flag_1 && flagStr != XmClass.Flag_2)
                {
                    throw new Exception("工程模式不匹配，请检查计算书模板设置");
                }
            }
            else if (ConverterUtils.templateFileType == TemplateFileType.中标价)
            {
                flagStr = xElement.GetXmlAttributeValue("Flag");
                if (flagStr != XmClass.Flag_1 && flagStr != "Flag-04")
                {
                    throw new Exception("工程模式不匹配，请检查计算书模板设置");
                }
            }
            else
            {
                if (flagStr != XmClass.Flag_3 && flagStr != "Flag-04")
                {
                    throw new Exception("工程模式不匹配，请检查计算书模板设置");
                }
            }
            // The source file itself becomes the working Data.xml, keeping the imported layout
            // until the first save rewrites it.
            System.IO.File.Copy(xmlPath, project.BaseDir + "Data.xml");
            //项目基本信息数据

            var xElemInfoNodeList = xElement.XPathSelectElements("/PackageInfo/ListQdInfo/Data").ToList();
            // Unlike QdInfoInit, a fresh header is always created here, so CreateProject can set
            // ProjectName right after the import.
            project.ProjectQdInfo = new ZcbqdEditorInfo();
            foreach (var propertyInfo in typeof(ZcbqdEditorInfo).GetProperties())
            {
                if (propertyInfo.CanWrite)
                {
                    var fieldIfno = typeof(ZcbqdEditorInfo).GetProperty(propertyInfo.Name).GetCustomAttribute<ZcbqdInfoAttribute>();
                    if (fieldIfno != null)
                    {
                        // Matches either the whole FieldCode or any of its comma-separated parts;
                        // every Data element needs a FieldCode attribute or .Value throws
                        // NullReferenceException.
                        var node = xElemInfoNodeList.FirstOrDefault(x => x.Attribute("FieldCode").Value == fieldIfno.FieldCode || fieldIfno.FieldCode.Split(',').Contains(x.Attribute("FieldCode").Value));
                        if (node != null)
                        {
                            // Here the value is the element's text, not a FieldValue attribute as
                            // in QdInfoInit.
                            ConvertValue(project.ProjectQdInfo, propertyInfo, node.Value);
                        }
                    }
                }
            }

            //明细表数据
            var projectZcbqdTabList = new List<ZcbqdProjectTable>();
            var xElemSubNodeList = xElement.XPathSelectElements("/PackageInfo/ListTabs/SubTab").ToList();

            // 计日工汇总表 rows are held back until the 计日工表 top rows exist, so rows matching those can
            // be recognised later.
            List<XElement> xSgfHzbNode = null;

            foreach (var table in xElemSubNodeList)
            {
                var type = TenderBillTools.GetEqdFileType(table.Attribute("Flag").Value);
                // The 计日工汇总表 table is stored and not read as rows here; if several exist, only the
                // last one's rows are kept.
                if (type == ZcbqdFileType.计日工汇总表)
                {
                    xSgfHzbNode = table.Elements("RowList").ToList();
                    continue;
                }
                foreach (var row in table.Elements("RowList"))
                {
                    var item = new ZcbqdProjectTable();
                    // Every imported row is IsProvisional, and RowIdx and RowCode are kept so the
                    // export can reuse the file's numbering.
                    item.IsProvisional = true;
                    item.EqdFileType = type;
                    item.RowIdx = row.GetXmlAttributeValue("Index");
                    item.RowCode = row.GetXmlAttributeValue("Code");
                    System.Reflection.PropertyInfo[] properties = item.GetType().GetProperties();
                    var colList = row.Elements("Row");
                    foreach (var propertyInfo in properties)
                    {
                        if (propertyInfo.CanWrite)
                        {
                            var fieldIfno = typeof(ZcbqdProjectTable).GetProperty(propertyInfo.Name).GetCustomAttribute<ZcbqdInfoAttribute>();
                            if (fieldIfno != null)
                            {
                                // Cells are matched by the Row's FieldCode attribute against the
                                // property attribute's ColName, not its FieldCode; the first
                                // matching cell wins.
                                var node = colList.FirstOrDefault(x => x.Attribute("FieldCode").Value == fieldIfno.ColName);
                                if (node != null)
                                {
                                    var value = node.Value;
                                    ConvertValue(item, propertyInfo, value);
                                }
                            }
                        }
                    }
                    // Only rows without a stored Pid are attached to a root; rows of other types,
                    // such as the 单价分析 tables, keep an empty Pid.
                    if (string.IsNullOrEmpty(item.Pid))
                    {
                        switch (item.EqdFileType)
                        {
                            //工程量清单
                            case ZcbqdFileType.工程量清单:
                                item.Pid = project.topNodeGcl_Id;
                                break;
                            //计日工汇总表、价格清单三
                            case ZcbqdFileType.价格清单三专业工程暂估价表:
                            case ZcbqdFileType.价格清单三工程设备暂估价表:
                            case ZcbqdFileType.价格清单三材料暂估价表:
                                // 暂估价 rows without a Pid become top rows under the 计日工汇总表 root.
                                item.IsTopNode = true;
                                item.Pid = project.topNodeJrgTotal_Id;
                                break;
                            case ZcbqdFileType.计日工汇总表:
                                item.Pid = project.topNodeJrgTotal_Id;
                                break;
                            default: break;
                        }
                    }

                    projectZcbqdTabList.Add(item);
                }

            }

            //按照生成项目的顺序产生顶层数据
            project.QdTablsSplit(projectZcbqdTabList);
            //计日工汇总表顶层数据初始化：劳务、材料、施工机械
            if (!project.OtherList.Any(x => x.EqdFileType == ZcbqdFileType.计日工表_劳务) && project.FileType != 2)
            {
                // Each of the three 计日工表 top rows is added only if the file had none of that type
                // and FileType is not 2, with codes "03", "04" and "05" and no Total yet.
                project.OtherList.Add(new ZcbqdProjectTable() { Id = Guid.NewGuid().ToString(), IsTopNode = true, Pid = project.topNodeJrgTotal_Id, Code = "03", SubName = "劳务报价", IsProvisional = true, EqdFileType = ZcbqdFileType.计日工表_劳务 });
            }
            if (!project.OtherList.Any(x => x.EqdFileType == ZcbqdFileType.计日工表_材料) && project.FileType != 2)
            {
                project.OtherList.Add(new ZcbqdProjectTable() { Id = Guid.NewGuid().ToString(), IsTopNode = true, Pid = project.topNodeJrgTotal_Id, Code = "04", SubName = "材料", IsProvisional = true, EqdFileType = ZcbqdFileType.计日工表_材料 });
            }
            if (!project.OtherList.Any(x => x.EqdFileType == ZcbqdFileType.计日工表_施工机械) && project.FileType != 2)
            {
                project.OtherList.Add(new ZcbqdProjectTable() { Id = Guid.NewGuid().ToString(), IsTopNode = true, Pid = project.topNodeJrgTotal_Id, Code = "05", SubName = "施工机械", IsProvisional = true, EqdFileType = ZcbqdFileType.计日工表_施工机械 });
            }
            // Held-back 计日工汇总表 rows become children of the 计日工汇总表 root, mapped cell by cell as
            // above.
            if (xSgfHzbNode != null && xSgfHzbNode.Count > 0)
            {
                foreach (var item in xSgfHzbNode)
                {
                    var qdTable = new ZcbqdProjectTable();
                    qdTable.IsProvisional = true;
                    qdTable.EqdFileType = ZcbqdFileType.计日工汇总表;
                    System.Reflection.PropertyInfo[] properties = qdTable.GetType().GetProperties();
                    var colList = item.Elements("Row");
                    foreach (var propertyInfo in properties)
                    {
                        if (propertyInfo.CanWrite)
                        {
                            var fieldIfno = typeof(ZcbqdProjectTable).GetProperty(propertyInfo.Name).GetCustomAttribute<ZcbqdInfoAttribute>();
                            if (fieldIfno != null)
                            {
                                var node = colList.FirstOrDefault(x => x.Attribute("FieldCode").Value == fieldIfno.ColName);
                                if (node != null)
                                {
                                    var value = node.Value;
                                    ConvertValue(qdTable, propertyInfo, value);
                                }
                            }
                        }
                    }
                    //计日工汇总表已创建节点不做处理
                    var hasNode = project.OtherList.Any(x => x.SubName == qdTable.ColumnName && x.Total == qdTable.Money);
                    // A row is skipped if OtherList already has one whose SubName equals its
                    // ColumnName and whose Total equals its Money; two nulls count as equal, so a
                    // "材料" row with no Money matches the "材料" top row added above and is dropped,
                    // while one with Money 100 is added.
                    if (hasNode)
                    {
                        continue;
                    }
                    // ColumnName and Money are copied to SubName and Total, the fields the roll-up
                    // and SumProject read.
                    qdTable.SubName = qdTable.ColumnName;
                    qdTable.Total = qdTable.Money;
                    qdTable.Id = Guid.NewGuid().ToString();
                    qdTable.Pid = project.topNodeJrgTotal_Id;
                    qdTable.IsProvisional = true;
                    project.OtherList.Add(qdTable);
                }
            }

            foreach (var item in project.QddjfxrgList)
            {
                // 人工费 and 材料费 analysis rows take BillItemId from the 单价分析 row whose Id equals
                // their Fxid, or null when none matches.
                item.BillItemId = project.QddjfxList.Where(x => x.Id == item.Fxid).Select(x => x.BillItemId).FirstOrDefault();
            }
            foreach (var item in project.QddjfxclList)
            {
                item.BillItemId = project.QddjfxList.Where(x => x.Id == item.Fxid).Select(x => x.BillItemId).FirstOrDefault();
            }
            foreach (var item in project.ZgjList.Where(x => x.EqdFileType == ZcbqdFileType.价格清单三专业工程暂估价表))
            {
                // For 专业工程暂估价 rows the amount in Money becomes both Total and Price with quantity
                // 1, so Price times Number equals Total.
                item.ColumnName = item.ZyPrjName;
                item.Total = item.Money;
                item.Number = QdTotal;
                item.Price = item.Money;
                // A ZyType or FbType that does not parse leaves the enum's default value instead
                // of throwing.
                Enum.TryParse<SpecTypes>(item.ZyType, out var specValue);
                item.SpecTypeValue = specValue;
                Enum.TryParse<FbztTypes>(item.FbType, out var fbValue);
                item.ContractingPartyValue = fbValue;
            }
            // For FileType 2, 工程量清单 rows that some ZgjList row points to through BillItemId copy
            // their Price into ProvisionalEstimatePrice.
            if (fileType == 2)
            {
                foreach (var item in project.QdList)
                {
                    if (project.ZgjList.Any(x => x.BillItemId == item.Id))
                    {
                        item.ProvisionalEstimatePrice = item.Price;
                    }
                }
            }
            // Totals are rolled up only after all rows, links and defaults above are in place.
            project.CalcProjectTotals();
            return project;
        }
        /// <summary>
        /// 计日工(劳务/材料/施工机械)表内数据转换特殊处理
        /// 方式：若总价为空并且在工程量清单中不存在该子项则排除
        /// 返回 :true-则生成计日工子表  false-不生成
        /// </summary>
        public bool SpecialTableDispose(ZcbqdProjectTable table)
        {
            // Returns false for rows the export omits. For 计日工汇总表 rows, a non-top row whose parent
            // is not the project's 计日工汇总表 root is dropped, and a direct child of the root gets
            // SubName and Total copied into ColumnName and Money on the project row itself.
            if (table.EqdFileType == ZcbqdFileType.计日工汇总表)
            {
                // The root is looked up in the project's lists, not in the export copy. The
                // summary rows from SumAllListSpecial are top rows without Pid, so they pass the
                // first test and survive when Money has a value: a 劳务 top row with Total 500 gives
                // a kept row of 500, one with no Total gives a dropped row.
                var sdjfzXzbtjType = this.AllZcbTabList.FirstOrDefault(x => x.IsTopNode == true && x.EqdFileType == ZcbqdFileType.计日工汇总表);
                if (table.Pid != sdjfzXzbtjType.Id && !table.IsTopNode)
                {
                    return false;
                }
                else
                {
                    //当节点父级是计日工汇总表时 则名称、金额赋值到独立工程量清单的显示字段（招标自用）
                    if (table.Pid == sdjfzXzbtjType.Id)
                    {
                        table.ColumnName = table.SubName;
                        table.Money = table.Total;
                    }
                }
                //汇总表顶级节点或金额为空时不生成任何项
                if (table.Id == sdjfzXzbtjType.Id || !table.Money.HasValue)
                {
                    // The root itself, and any row with no Money, are left out.
                    return false;
                }

            }
            else if (table.EqdFileType == ZcbqdFileType.计日工表_劳务 || table.EqdFileType == ZcbqdFileType.计日工表_材料 || table.EqdFileType == ZcbqdFileType.计日工表_施工机械)
            {
                // For 计日工表 rows this counts the project's rows of the same type, including the top
                // row.
                var tableList = this.AllZcbTabList.Where(x => x.EqdFileType == table.EqdFileType).ToList();
                if (!table.Total.HasValue)
                {
                    //顶级节点且没有子项时排除
                    if (table.IsTopNode && tableList.Count == 1)
                    {
                        // A top 计日工表 row is dropped only when its Total is empty and it is the
                        // only row of its type; once it has a Total or a child it is written.
                        return false;
                    }
                }
            }
            else
            {
                // Any other type drops its top rows, such as the 工程量清单 root, and keeps the rest.
                if (table.IsTopNode)
                {
                    //排除除计日工外的顶级节点
                    return false;
                }
            }
            // Rows that reach this point are exported.
            return true;
        }
        /// <summary>
        /// 计日工顶端数据迁移到计日工汇总表
        /// </summary>
        /// <param name="tableList"></param>
        public void SumAllListSpecial(List<ZcbqdProjectTable> tableList)
        {
            // Appends up to three 计日工汇总表 rows to the given list, one per 计日工表 type that has a top
            // row, using the first such row; each copies SubName into ColumnName, Total into Money
            // and Remark, is marked top, and gets a new Id but no Pid. CreateQdPkgInfoXml passes a
            // copy, so the project lists do not receive them.
            var totalPrice_serv = tableList.FirstOrDefault(x => x.IsTopNode && x.EqdFileType == ZcbqdFileType.计日工表_劳务);
            var totalPrice_material = tableList.FirstOrDefault(x => x.IsTopNode && x.EqdFileType == ZcbqdFileType.计日工表_材料);
            var totalPrice_mechanical = tableList.FirstOrDefault(x => x.IsTopNode && x.EqdFileType == ZcbqdFileType.计日工表_施工机械);
            //劳务
            if (totalPrice_serv != null)
            {
                tableList.Add(new ZcbqdProjectTable()
                { Id = Guid.NewGuid().ToString(), ColumnName = totalPrice_serv.SubName, Money = totalPrice_serv.Total, Remark = totalPrice_serv.Remark, EqdFileType = ZcbqdFileType.计日工汇总表, IsTopNode = true });
            }
            //材料
            if (totalPrice_material != null)
            {
                tableList.Add(new ZcbqdProjectTable()
                { Id = Guid.NewGuid().ToString(), ColumnName = totalPrice_material.SubName, Money = totalPrice_material.Total, Remark = totalPrice_material.Remark, EqdFileType = ZcbqdFileType.计日工汇总表, IsTopNode = true });
            }
            //施工机械
            if (totalPrice_mechanical != null)
            {
                tableList.Add(new ZcbqdProjectTable()
                { Id = Guid.NewGuid().ToString(), ColumnName = totalPrice_mechanical.SubName, Money = totalPrice_mechanical.Total, Remark = totalPrice_mechanical.Remark, EqdFileType = ZcbqdFileType.计日工汇总表, IsTopNode = true });
            }

        }
        /// <summary>
        /// 新建工程文件项目
        /// </summary>
        /// <param name="fileType">1招标 2投标</param>
        /// <param name="projectName"></param>
        /// <param name="filePath"></param>
        /// <param name="sourceFile"></param>
        /// <returns></returns>
        public static EZcbFileInfo CreateProject(int fileType, string projectName, string filePath, string sourceFile = "")
        {
            if (string.IsNullOrEmpty(sourceFile))
            {
                // An empty sourceFile gives a blank project with the given name and the three 计日工表
                // top rows, which unlike imported ones are not IsProvisional.
                var project = new EZcbFileInfo(fileType);
                project.OpenFileName = filePath;
                project.ProjectQdInfo = new ZcbqdEditorInfo();
                project.ProjectQdInfo.ProjectName = projectName;
                //默认添加计日工表_XX（劳务、材料、施工机械）
                project.OtherList.Add(new ZcbqdProjectTable() { Id = Guid.NewGuid().ToString(), IsTopNode = true, Pid = project.topNodeJrgTotal_Id, Code = "03", SubName = "劳务报价", EqdFileType = ZcbqdFileType.计日工表_劳务 });
                project.OtherList.Add(new ZcbqdProjectTable() { Id = Guid.NewGuid().ToString(), IsTopNode = true, Pid = project.topNodeJrgTotal_Id, Code = "04", SubName = "材料", EqdFileType = ZcbqdFileType.计日工表_材料 });
                project.OtherList.Add(new ZcbqdProjectTable() { Id = Guid.NewGuid().ToString(), IsTopNode = true, Pid = project.topNodeJrgTotal_Id, Code = "05", SubName = "施工机械", EqdFileType = ZcbqdFileType.计日工表_施工机械 });
                // Saving right away writes Data.xml and, since OpenFileName is now set, the
                // archive at filePath.
                project.SaveProjectInfo();
                return project;
            }
            else if (sourceFile.ToLower().EndsWith(".xml"))
            {
                // The extension test is case-insensitive through ToLower; an imported project is
                // renamed and saved to filePath like a new one.
                var project = ImportQdNormalXml(sourceFile, fileType);
                project.ProjectQdInfo.ProjectName = projectName;
                project.OpenFileName = filePath;
                project.SaveProjectInfo();
                return project;
            }
            else if (sourceFile.ToLower().EndsWith(".pkg"))
            {
                // A pkg is unzipped into a new GUID-named folder under PkgInfo in the application
                // base directory, and its Data subfolder is searched first for Data.xml and then
                // for Data.Sheet.xml.
                string pathNomal = AppDomain.CurrentDomain.BaseDirectory + "PkgInfo\\" + Guid.NewGuid().ToString();
                if (ZipHelper.UnZipFiles(sourceFile, pathNomal, false, "") == false)
                {
                    throw new Exception("pkg文件内容损坏不能打开");
                }
                else
                {
                    var xmlFile = System.IO.Directory.EnumerateFiles(pathNomal + "\\Data", "Data.xml").FirstOrDefault();
                    if (string.IsNullOrEmpty(xmlFile))
                    {
                        xmlFile = System.IO.Directory.EnumerateFiles(pathNomal + "\\Data", "Data.Sheet.xml").FirstOrDefault();
                    }
                    var project = ImportQdNormalXml(xmlFile, fileType);
                    project.ProjectQdInfo.ProjectName = projectName;
                    project.OpenFileName = filePath;
                    project.SaveProjectInfo();
                    return project;
                }
            }
            else
            {
                // Any other extension throws.
                throw new Exception("不支持的文件格式，仅支持pkg或xml");
            }
        }
        /// <summary>
        /// 项目打开
        /// </summary>
        /// <param name="filePath"></param>
        public static EZcbFileInfo OpenProject(int fileType, string filePath)
        {
            // Opening uses a fresh instance, so the archive is unpacked into a new working folder
            // named by a new ProjectId.
            var project = new EZcbFileInfo(fileType);
            project.OpenFileName = filePath;
            // If unzipping fails, the project is returned with only the constructor's roots and a
            // null ProjectQdInfo.
            if (ZipHelper.UnZipFiles(filePath.ToString(), project.BaseDir, false, ""))
            {
                string dataPath = project.BaseDir + "Data.xml";
                project.QdInfoInit(dataPath);
            }
            // A freshly opened project counts as saved.
            project.IsNeedSave = false;
            return project;
        }
        /// <summary>
        /// 主工作区显示数据分类
        /// </summary>
        /// <param name="projectZcbqdTabList"></param>
        public void QdTablsSplit(List<ZcbqdProjectTable> projectZcbqdTabList)
        {
            // Appends rather than replaces, so callers clear the lists first or start from a new
            // instance; rows whose type is not named in this method reach no list.
            this.QdList.AddRange(projectZcbqdTabList.Where(x => x.EqdFileType == ZcbqdFileType.工程量清单));
            foreach (var item in this.QdList)
            {
                // SourcePath joins SubIds from the top down: a row with SubId "B" under a parent
                // whose path is "A" gets "A,B", and its child "C" gets "A,B,C"; a row whose parent
                // is missing or has no path starts with its own SubId. Each parent's path is read
                // as the loop reaches the child, so it depends on parents coming first in the
                // list.
                var it = this.QdList.FirstOrDefault(x => x.Id == item.Pid);
                if (it == null || string.IsNullOrEmpty(it.SourcePath))
                {
                    item.SourcePath = item.SubId;
                }
                else
                {
                    item.SourcePath = it.SourcePath + "," + item.SubId;
                }
            }
            this.QddjfxList.AddRange(projectZcbqdTabList.Where(x => x.EqdFileType == ZcbqdFileType.工程量清单单价分析表));
            this.QddjfxrgList.AddRange(projectZcbqdTabList.Where(x => x.EqdFileType == ZcbqdFileType.工程量清单单价分析表_人工费));
            this.QddjfxclList.AddRange(projectZcbqdTabList.Where(x => x.EqdFileType == ZcbqdFileType.工程量清单单价分析表_材料费_主材费));
            // OtherList takes the 计日工汇总表 rows and the three 计日工表 types; ZgjList takes the three
            // 暂估价 tables.
            this.OtherList.AddRange(projectZcbqdTabList.Where(x => x.EqdFileType == ZcbqdFileType.计日工汇总表 || x.EqdFileType == ZcbqdFileType.计日工表_劳务 || x.EqdFileType == ZcbqdFileType.计日工表_材料 || x.EqdFileType == ZcbqdFileType.计日工表_施工机械));
            this.ZgjList.AddRange(projectZcbqdTabList.Where(x => x.EqdFileType == ZcbqdFileType.价格清单三专业工程暂估价表 || x.EqdFileType == ZcbqdFileType.价格清单三工程设备暂估价表 || x.EqdFileType == ZcbqdFileType.价格清单三材料暂估价表));
        }
        /// <summary>
        /// 计算项目指标初始化（下至上刷新）
        /// </summary>
        private void CalcProjectTotals()
        {
            //从叶子节点向上赋值
            foreach (var item in this.QdList.Where(x => x.Total.HasValue && TenderBillTools.IsLastLevelQd(x, this.QdList)))
            {
                // Rolls up from every row with a Total that TenderBillTools.IsLastLevelQd accepts;
                // a parent shared by several such rows is recomputed each time, always from all of
                // its children.
                CalcParentTotal(item);
            }
            // The 工程量清单 root's Total is then reset to the plain sum of its direct children, but
            // only when some non-root row has a Total, so a list without amounts keeps an empty
            // root.
            var qd100Node = this.QdList.FirstOrDefault(x => x.EqdFileType == ZcbqdFileType.工程量清单 && x.IsTopNode);
            if (qd100Node != null)
            {
                if (this.QdList.Any(x => x.EqdFileType == ZcbqdFileType.工程量清单 && !x.IsTopNode && x.Total.HasValue))
                {
                    qd100Node.Total = this.QdList.Where(x => x.EqdFileType == ZcbqdFileType.工程量清单 && x.Pid == qd100Node.Id).Sum(x => x.Total.GetValueOrDefault());
                }
            }
            var jrgHzNodde = this.OtherList.FirstOrDefault(x => x.EqdFileType == ZcbqdFileType.计日工汇总表 && x.IsTopNode);
            // Same for the 计日工汇总表 root in OtherList, with children lacking a Total counted as 0:
            // 劳务 300, 材料 empty and 施工机械 200 give 500.
            if (jrgHzNodde != null && this.OtherList.Any(x => x.Pid == jrgHzNodde.Id && x.Total.HasValue))
            {
                jrgHzNodde.Total = this.OtherList.Where(x => x.Pid == jrgHzNodde.Id).Sum(x => x.Total.GetValueOrDefault());
            }
            //施工费合计 = 各章节金额合计 + 计日工合计 + 暂列金额
            SumProject();
        }
        /// <summary>
        /// 清单节点及父级节点Total计算 
        /// </summary>
        /// <param name="vnode"></param>
        private void CalcParentTotal(ZcbqdProjectTable vnode)
        {
            // Climbs one level per call and stops at a row whose Pid matches nothing in QdList, so
            // the Pid chain must not form a cycle.
            var parent = this.QdList.FirstOrDefault(x => x.Id == vnode.Pid);
            if (parent != null)
            {
                // The parent's Total is the sum of all its children's Totals with empty ones as 0,
                // passed through CalcHlp.Det2; children 120.50 and 79.50 give 200.00.
                var total = FileVerification.Common.CalcHlp.Det2(this.QdList.Where(x => x.Pid == parent.Id).Sum(x => x.Total.GetValueOrDefault()));
                var num = parent.Number.GetValueOrDefault();
                parent.Total = total;
                // Price is Total divided by the parent's Number, again through Det2: Total 200
                // with Number 4 gives 50, while an empty or zero Number clears Price instead of
                // dividing.
                if (num != 0)
                {
                    parent.Price = FileVerification.Common.CalcHlp.Det2(total / num);
                }
                else
                {
                    parent.Price = null;
                }
                CalcParentTotal(parent);
            }
        }
        /// <summary>
        /// 施工费合计 = 各章节金额合计 + 计日工合计 + 暂列金额
        /// </summary>
        public void SumProject()
        {
            //各章节金额合计
            if (this.QdList.FirstOrDefault(x => x.EqdFileType == ZcbqdFileType.工程量清单 && x.IsTopNode) != null)
            {
                // ProjectQdInfo must be set before this runs, since the 暂估价 total below is written
                // into it without a check. QdTotal_All sums the Totals of non-root 工程量清单 rows that
                // TenderBillTools.HasChild reports as childless, so subtotals are not counted
                // twice; Sum over nullable decimals skips nulls and gives 0 for no rows.
                ProjectQdInfo.QdTotal_All = this.QdList.Where(x => x.EqdFileType == ZcbqdFileType.工程量清单 && !x.IsTopNode && x.Total.HasValue && !TenderBillTools.HasChild(x, this.QdList)).Sum(x => x.Total);
                if (FileType == 2 && !ProjectQdInfo.QdTotal_All.HasValue)
                {
                    ProjectQdInfo.QdTotal_All = 0;
                }
            }
            //计日工合计
            if (this.OtherList.FirstOrDefault(x => x.EqdFileType == ZcbqdFileType.计日工汇总表 && x.IsTopNode) != null)
            {
                // JrgTotal sums the Totals of top 计日工汇总表 rows in OtherList, so it relies on the
                // root's Total already being current.
                ProjectQdInfo.JrgTotal = this.OtherList.Where(x => x.EqdFileType == ZcbqdFileType.计日工汇总表 && x.IsTopNode && x.Total.HasValue).Sum(x => x.Total);
                if (FileType == 2 && !ProjectQdInfo.JrgTotal.HasValue)
                {
                    ProjectQdInfo.JrgTotal = 0;
                }
            }
            //暂列金额
            var zlNode = this.OtherList.FirstOrDefault(x => x.EqdFileType == ZcbqdFileType.暂列金额 && x.IsTopNode);
            if (zlNode != null)
            {
                // 暂列金额 is copied as is from the first top row of that type in OtherList.
                ProjectQdInfo.ZlTotal_LostJrgTotal = zlNode.Total;
                if (FileType == 2 && !ProjectQdInfo.ZlTotal_LostJrgTotal.HasValue)
                {
                    ProjectQdInfo.ZlTotal_LostJrgTotal = 0;
                }
            }
            //如需方材料费（计入总价中）
            ProjectQdInfo.ZyzgjTotal_ContailQdAll = this.ZgjList.Where(x => !x.IsTopNode).Sum(x => x.Total.GetValueOrDefault());
            // The 暂估价 sum counts only non-top ZgjList rows and treats empty Totals as 0.
            if (FileType == 2 && !ProjectQdInfo.ZyzgjTotal_ContailQdAll.HasValue)
            {
                ProjectQdInfo.ZyzgjTotal_ContailQdAll = 0;
            }
            //如需方材料费（计入清单费中）
            if (ProjectQdInfo.QdTotal_All != null && ProjectQdInfo.ZyzgjTotal_ContailQdAll != null)
            {
                // Set only when both values exist: QdTotal_All 1000 and 暂估价 150 give 850.
                ProjectQdInfo.ZyzgjTotal_LostQdAll = ProjectQdInfo.QdTotal_All - ProjectQdInfo.ZyzgjTotal_ContailQdAll;
            }

            if (ProjectQdInfo.QdTotal_All != null || ProjectQdInfo.JrgTotal != null || ProjectQdInfo.ZlTotal_LostJrgTotal != null)
            {
                // SgfTotal adds the three parts with empty ones as 0 and is set only if at least
                // one exists: 1000 plus 200 plus nothing gives 1200, and with all three empty it
                // keeps its previous value.
                ProjectQdInfo.SgfTotal = ProjectQdInfo.QdTotal_All.GetValueOrDefault() + ProjectQdInfo.JrgTotal.GetValueOrDefault() + ProjectQdInfo.ZlTotal_LostJrgTotal.GetValueOrDefault();
            }
        }


    }
}
