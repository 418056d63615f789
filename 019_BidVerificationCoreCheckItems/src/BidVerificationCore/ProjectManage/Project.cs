/*
 * Builds one tender project for bid verification: the constructor records paths and the bid XML
 * body, and Init then extracts the tender archive into RootPath/ID. It locates the tender PDF, the
 * tender XML and the bill-of-quantities XML, reads the tender body and key fields, copies the PDF
 * and builds check containers from the configured XML. SetupCheckContainers creates each CheckItem
 * by reflection or from a JSON file saved beside the extracted tender. It registers some items in
 * the caller's notify dictionary or in GlobalCheckItems. CheckTenderFile later runs every
 * container and saves the PDF once per setup, while the other methods look up values by code or
 * name in the tender or bid XML and turn qualification tables into tuples.
 */
using BidVerificationCore.Base;
using BidVerificationCore.CheckItems;
using RENLAVIK.ModelsDto;
using System.Xml.Linq;
using Common;
using Newtonsoft.Json;
using System.IO;

namespace BidVerificationCore.ProjectManage
{
    /// <summary>
    /// Init must be called after construction and before CheckTenderFile, because TenderCompany,
    /// TenderPDFSavePath and the check containers are only filled by InitProject.
    /// </summary>
    public class Project : ProjectBase
    {
        #region 属性
        /// <summary>
        /// 投标PDF文件路径
        /// </summary>
        public string TenderPDF { get; set; } = string.Empty;
        /// <summary>
        /// 投标Xml文件路径
        /// </summary>
        public string TenderXml { get; set; } = string.Empty;
        
        #endregion

        #region 构造函数
        /// <summary>
        /// Only stores values and reads no file. A null or empty Id yields a new GUID, which later
        /// names the extraction folder under rootPath, so passing the same Id again points at the
        /// same folder.
        /// </summary>
        public Project(string rootPath, string bidSavePath, string tenderFilePath, XElement bidMainBody, string Id = "")
        {
            //如果ID为空则生成一个新的ID
            ID = string.IsNullOrEmpty(Id) ? Guid.NewGuid().ToString() : Id;
            //投标文件路径
            TenderFilePath = tenderFilePath;
            //投标文件保存路径
            BidSavePath = bidSavePath;
            //根路径
            RootPath = rootPath;
            //标书主体
            BidMainBody = bidMainBody;
        }
        #endregion

        /// <summary>
        /// 检查投标文件
        /// </summary>
        /// <param name="projectLeaders"></param>
        /// <returns></returns>
        public override TenderCompanyInfoDto CheckTenderFile(List<(string, string, string)> projectLeaders)
        {
            // TenderCompany must hold at least one name or reading element 0 throws.
            // TenderCompanys joins all names with commas, e.g. two names A and B become "A,B".
            TenderCompanyInfoDto tenderCompanyInfoDto = new TenderCompanyInfoDto();
            tenderCompanyInfoDto.TenderCompany = TenderCompany[0];
            tenderCompanyInfoDto.TenderCompanys = string.Join(",", TenderCompany);
            tenderCompanyInfoDto.VerificationItems = new List<VerificationItemDto>();
            tenderCompanyInfoDto.GId = ID;
            tenderCompanyInfoDto.LocalPDFPath = TenderPDFSavePath;
            // Dwdm is the code of the first ProjectInfo company whose name equals the first tender
            // company, or an empty string when the list is empty or nothing matches.
            tenderCompanyInfoDto.Dwdm = ProjectInfo.TenderCompanyInfos.Count > 0 ? (ProjectInfo.TenderCompanyInfos.FirstOrDefault(c => c.TenderCompany == TenderCompany[0])?.Dwdm ?? string.Empty) : string.Empty;
            // Containers run in the order SetupCheckContainers added them, and each contributes
            // one VerificationItemDto.
            foreach (CheckContainer checkContainer in CheckContainers)
            {
                tenderCompanyInfoDto.VerificationItems.Add(checkContainer.Check(projectLeaders));
            }
            // The PDF is saved only on the first call after SetupCheckContainers resets IsChecked;
            // later calls still return fresh results without saving. If the PDF operator is null,
            // for example after Dispose, nothing is saved but the flag is still set.
            if (!IsChecked)
            {
                //保存文件
                TenderMainTextPdfOperate?.Save();
                IsChecked = true;
            }
            return tenderCompanyInfoDto;
        }

        /// <summary>
        /// 初始化项目
        /// </summary>
        /// <param name="xlCheckParams"></param>
        public void Init(XElement xlCheckParams, IDictionary<string, List<CheckItem>> notifyCheckItems, ProjectInfoDto projectInfo, bool isZipped = false)
        {
            // CheckParams and ProjectInfo must be assigned before InitProject runs, because
            // SetupCheckContainers reads both while building containers.
            CheckParams = xlCheckParams;
            ProjectInfo = projectInfo;
            InitProject(notifyCheckItems, projectInfo, isZipped);
        }
        /// <summary>
        /// 获取投标文件中指定列代码的数据
        /// </summary>
        /// <param name="columnCode"></param>
        /// <returns></returns>
        public override IEnumerable<XElement>? GetTenderDatasByColumn(string columnCode)
        {
            // Returns null when the tender body was never loaded, so callers must handle null as
            // well as an empty sequence.
            if (TenderMainBody == null)
                return null;
            var xeColumns = TenderMainBody.Descendants("数据列子目");
            if (xeColumns == null)
                return null;
            // The query is deferred and runs against TenderMainBody each time the result is
            // enumerated; an element without the code attribute never matches a non-null code.
            return xeColumns.Where(c => c.Attribute("数据列代码")?.Value == columnCode);
        }

        /// <summary>
        /// 获取投标文件中指定列名称的数据
        /// </summary>
        /// <param name="columnName"></param>
        /// <returns></returns>
        public override IEnumerable<XElement>? GetTenderDatasByColumnName(string columnName)
        {
            if (TenderMainBody == null)
                return null;
            var xeColumns = TenderMainBody.Descendants("数据列子目");
            if (xeColumns == null)
                return null;
            // Same as the code lookup but matched on the column name attribute; InitProject uses
            // it to collect every 单位名称 value into TenderCompany.
            return xeColumns.Where(c => c.Attribute("数据列名称")?.Value == columnName);
        }

        /// <summary>
        /// 获取投标文件中指定列代码的数据
        /// </summary>
        /// <param name="columnCode"></param>
        /// <returns></returns>
        public override string GetTenderDataByColumn(string columnCode)
        {
            // Returns an empty string both when the body is missing and when no column matches, so
            // an empty value and an absent column look the same.
            if (TenderMainBody == null)
                return "";
            var xeColumns = TenderMainBody.Descendants("数据列子目");

            // Only the first matching column in document order is used, and Value joins all text
            // beneath that element.
            var xeColumn=xeColumns?.Where(c => c.Attribute("数据列代码")?.Value == columnCode).FirstOrDefault();
            if (xeColumn == null)
                return "";
            return xeColumn.Value.ToString();
        }

        /// <summary>
        /// 获取投标文件中指定列名称的数据
        /// </summary>
        /// <param name="columnName"></param>
        /// <returns></returns>
        public override string GetTenderDataByColumnName(string columnName)
        {
            // InitProject uses this to read the legal representative name from the first matching
            // column.
            if (TenderMainBody == null)
                return "";
            var xeColumns = TenderMainBody.Descendants("数据列子目");

            var xeColumn = xeColumns?.Where(c => c.Attribute("数据列名称")?.Value == columnName).FirstOrDefault();
            if (xeColumn == null)
                return "";
            return xeColumn.Value.ToString();
        }

        /// <summary>
        /// Searches 数据项子目 elements instead of data columns and matches on the 数据项代码 attribute;
        /// returns an empty string when nothing matches.
        /// </summary>
        public override string GetTenderDataByItem(string columnCode)
        {
            if (TenderMainBody == null)
                return "";
            var xeColumns = TenderMainBody.Descendants("数据项子目");

            var xeColumn = xeColumns?.Where(c => c.Attribute("数据项代码")?.Value == columnCode).FirstOrDefault();
            if (xeColumn == null)
                return "";
            return xeColumn.Value.ToString();
        }

        /// <summary>
        /// Item lookup by the 数据项名称 attribute, using the first match only.
        /// </summary>
        public override string GetTenderDataByItemName(string columnName)
        {
            if (TenderMainBody == null)
                return "";
            var xeColumns = TenderMainBody.Descendants("数据项子目");

            var xeColumn = xeColumns?.Where(c => c.Attribute("数据项名称")?.Value == columnName).FirstOrDefault();
            if (xeColumn == null)
                return "";
            return xeColumn.Value.ToString();
        }

        /// <summary>
        /// Same item-code lookup, but against the BidMainBody given to the constructor rather than
        /// the tender body.
        /// </summary>
        public override string GetBidDataByItem(string columnCode)
        {
            if (BidMainBody == null)
                return "";
            var xeColumns = BidMainBody.Descendants("数据项子目");

            var xeColumn = xeColumns?.Where(c => c.Attribute("数据项代码")?.Value == columnCode).FirstOrDefault();
            if (xeColumn == null)
                return "";
            return xeColumn.Value.ToString();
        }

        /// <summary>
        /// Item-name lookup on BidMainBody; first match, or an empty string.
        /// </summary>
        public override string GetBidDataByItemName(string columnName)
        {
            if (BidMainBody == null)
                return "";
            var xeColumns = BidMainBody.Descendants("数据项子目");

            var xeColumn = xeColumns?.Where(c => c.Attribute("数据项名称")?.Value == columnName).FirstOrDefault();
            if (xeColumn == null)
                return "";
            return xeColumn.Value.ToString();
        }

        /// <summary>
        /// Column-code lookup on BidMainBody, returning the first match's text or an empty string.
        /// </summary>
        public override string GetBidDataByColumn(string columnCode)
        {
            if (BidMainBody == null)
                return "";
            var xeColumns = BidMainBody.Descendants("数据列子目");

            var xeColumn = xeColumns?.Where(c => c.Attribute("数据列代码")?.Value == columnCode).FirstOrDefault();
            if (xeColumn == null)
                return "";
            return xeColumn.Value.ToString();
        }

        /// <summary>
        /// 获取投标文件中的PDF文件路径
        /// </summary>
        /// <returns></returns>
        private string GetTenderPDFFilePath()
        {
            // Searches the extracted 施工电子投标正文 folder and all subfolders. The first file, in the
            // order Directory.GetFiles returns, whose name without extension ends in TB in any
            // case and whose extension is .pdf is used; e.g. abc_tb.PDF matches.
            string path = Path.Combine(TenderSavePath, "施工电子投标正文/");
            if (Directory.Exists(path))
            {
                var files = Directory.GetFiles(path, "*", SearchOption.AllDirectories);
                foreach (var item in files)
                {
                    if (Path.GetFileNameWithoutExtension(item).ToUpper().EndsWith("TB") && Path.GetExtension(item).ToLower() == ".pdf")
                    {
                        path = item;
                        return path;
                    }
                }
            }
            else
            {
                // A missing folder throws, and InitProject rewraps it; a folder with no matching
                // file instead returns an empty string.
                throw new Exception("投标PDF文件路径不存在");
            }
            return "";
        }

        /// <summary>
        /// 获取投标文件中的Xml文件路径
        /// </summary>
        /// <returns></returns>
        private string GetTenderXmlFilePath()
        {
            // Same search as the PDF lookup but for the .xml file, so both TB files must sit in
            // the same folder tree.
            string path = Path.Combine(TenderSavePath, "施工电子投标正文/");
            if (Directory.Exists(path))
            {
                var files = Directory.GetFiles(path, "*", SearchOption.AllDirectories);
                foreach (var item in files)
                {
                    if (Path.GetFileNameWithoutExtension(item).ToUpper().EndsWith("TB") && Path.GetExtension(item).ToLower() == ".xml")
                    {
                        path = item;
                        return path;
                    }
                }
            }
            else
            {
                throw new Exception("投标文件路径不存在");
            }
            return "";
        }

        /// <summary>
        /// 获取投标文件中的工料清单
        /// </summary>
        /// <returns></returns>
        private string GetTenderBudgetXmlFilePath()
        {
            // Takes the first .xml file of any name under 工程量清单, in GetFiles order.
            string path = Path.Combine(TenderSavePath, "工程量清单/");
            if (Directory.Exists(path))
            {
                var files = Directory.GetFiles(path, "*", SearchOption.AllDirectories);
                foreach (var item in files)
                {
                    if (Path.GetExtension(item).ToLower() == ".xml")
                    {
                        return item;
                    }
                }
            }
            else
            {
                throw new Exception("投标清单文件路径不存在");
            }
            return "";
        }

        /// <summary>
        /// 初始化项目
        /// </summary>
        /// <exception cref="Exception"></exception>
        private void InitProject(IDictionary<string, List<CheckItem>> notifyCheckItems, ProjectInfoDto projectInfo, bool isZipped = false)
        {
            //根据项目的压缩文件路径解压缩，并保存到根路径文件夹下
            TenderSavePath = Path.Combine(RootPath, ID) + "/";
            // Every failure below is rethrown by the catch as a plain Exception whose message
            // holds the archive path, the error text, the inner exception text and the stack
            // trace. That covers extraction, the file lookups, XML loading and
            // SetupCheckContainers.
            try
            {
                // When isZipped is true the archive is taken as already extracted into
                // TenderSavePath, so extraction is skipped and the existing files are reused.
                if (!isZipped)
                {
                    // A configuration flag picks which of two extractors unpacks TenderFilePath
                    // into the folder named by ID.
                    if (ConfigurationHelper.Configuration["RENLAVIKConsole:Tools"].ToBool())
                    {
                        ZipFileHandle.UnZip(TenderFilePath, TenderSavePath);
                    }
                    else
                    {
                        ZipHelper.ExtractZip(TenderFilePath, TenderSavePath);
                    }
                }
                //获取投标文件中的主要文件，如投标PDF文件、投标Xml文件、投标清单Xml文件
                TenderPDF = GetTenderPDFFilePath();
                // When no TB file was found the empty path makes a later XDocument.Load throw,
                // which ends initialisation through the catch.
                TenderXml = GetTenderXmlFilePath();
                // BudgetAmount is the first 投标-投标总价 value under the 上海市工程量清单电子文件 root, converted
                // to decimal, or null when that root or element is absent.
                BudgetAmount = XDocument.Load(GetTenderBudgetXmlFilePath()).Element("上海市工程量清单电子文件")?.Descendants("投标-投标总价")?.FirstOrDefault()?.Value.ToDecimal();
                // Two root element names are tried in turn. TenderMainBody is the 正文 element of
                // whichever root is present and stays null if neither is.
                TenderMainBody = XDocument.Load(TenderXml).Element("上海市建设工程招标投标文件")?.Element("正文");
                if (TenderMainBody == null)
                {
                    TenderMainBody = XDocument.Load(TenderXml).Element("施工电子招标投标文件")?.Element("正文");
                }
                // If neither root matched, the name lookup returns null and Select throws, so a
                // tender without a recognised body fails here.
                TenderCompany = GetTenderDatasByColumnName("单位名称").Select(c => c.Value).ToList();
                ProjectLeader = GetTenderDataByColumnName("法定代表人姓名");
                // The column code is passed through Utils.TranslateCode with ProjType before the
                // lookup.
                ProjectLeaderID = GetTenderDataByColumn(Utils.TranslateCode("CT0102001809", ProjType));
                // The working copy takes the TB PDF's file name plus .pdf and sits directly in
                // TenderSavePath, e.g. RootPath/ID/xyzTB.pdf. An existing copy is kept, so
                // re-initialising with isZipped does not overwrite a PDF already saved through the
                // operator.
                TenderPDFSavePath = TenderSavePath + Path.GetFileNameWithoutExtension(TenderPDF) + ".pdf";
                if (!File.Exists(TenderPDFSavePath))
                {
                    File.Copy(TenderPDF, TenderPDFSavePath);
                }
                //初始化检查项
                SetupCheckContainers(notifyCheckItems);
            }
            catch (Exception ex)
            {
                // The original exception is not attached as InnerException; only its text survives
                // in the message.
                throw new Exception("解析投标文件" + TenderFilePath + "出错：" + ex.Message + ex.InnerException?.ToString() + ex.StackTrace);
            }
        }

        /// <summary>
        /// 初始化检查项
        /// </summary>
        /// <param name="notifyCheckItems"></param>
        /// <param name="parentContainers"></param>
        public override void SetupCheckContainers(IDictionary<string, List<CheckItem>>? notifyCheckItems, CheckContainer? parentContainers = null, bool? isInit = null)
        {
            // The tender body is reloaded from TenderXml when missing, trying the same two roots
            // as InitProject, so this method can rebuild containers on its own.
            if (TenderMainBody == null)
            {
                TenderMainBody = XDocument.Load(TenderXml).Element("上海市建设工程招标投标文件")?.Element("正文");
            }
            if(TenderMainBody==null)
            {
                TenderMainBody = XDocument.Load(TenderXml).Element("施工电子招标投标文件")?.Element("正文");
            }
            // The PDF operator reads and writes the same working copy. Bookmarks fall back to an
            // empty BookmarkInfoDto when no operator is returned.
            TenderMainTextPdfOperate = GetPdfOperate(TenderPDFSavePath, TenderPDFSavePath);
            TenderMainTextBookmark = TenderMainTextPdfOperate?.GetBookmarks() ?? new BookmarkInfoDto();
            // Resets IsChecked so the next CheckTenderFile saves the PDF again. The top-level list
            // is cleared even when the new containers go into parentContainers.
            IsChecked = false;
            CheckContainers.Clear();
            if(CheckParams!=null)
            {
                var containers = CheckParams.Elements("CheckContainer");
                if (containers != null)
                {
                    foreach (var container in containers)
                    {
                        // A container is used only when IsEnable parses to true; a missing
                        // attribute skips it.
                        if (container.Attribute("IsEnable")?.Value.ToBool() != true)
                            continue;
                        // For a batch project that is not the main project, only containers with
                        // IsBatchCheck set to true are kept.
                        if (ProjectInfo.IsBatchProject && !ProjectInfo.IsMainProject && container.Attribute("IsBatchCheck")?.Value.ToBool() != true)
                            continue;
                        // Each new container goes into the top-level list, or into the child list
                        // of parentContainers when a parent is given.
                        var containerN = new CheckContainer(container, ProjectInfo.IsMainProject);
                        if (parentContainers == null)
                        {
                            CheckContainers.Add(containerN);
                        }
                        else
                        {
                            parentContainers.containers.Add(containerN);
                        }
                        var checkItems = container.Elements("CheckItem");
                        if (checkItems != null)
                        {
                            foreach (var checkItem in checkItems)
                            {
                                //创建检查项CheckItem实例
                                var checkItemInstance = CreateCheckItem(checkItem, notifyCheckItems);
                                if (checkItemInstance != null)
                                {
                                    // A non-null isInit overrides every created item's Init flag.
                                    // Null leaves each item's own value, including one restored
                                    // from a saved JSON file.
                                    if (isInit != null)
                                        checkItemInstance.Init = Convert.ToBoolean(isInit);
                                    containerN.checkItems.Add(checkItemInstance);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 创建检查项实例
        /// </summary>
        /// <param name="checkItem">配置文件文件中Content元素下面子元素CheckItem</param>
        /// <param name="notifyCheckItems">已经存在的检查项实例</param>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        private CheckItem? CreateCheckItem(XElement checkItem, IDictionary<string, List<CheckItem>> notifyCheckItems)
        {
            // Item parameters are copied from the CheckItem element. ClassName must resolve
            // through Type.GetType, which needs an assembly-qualified name for types outside this
            // assembly and the core library; otherwise the method throws.
            CheckItemParamsDto checkItemParams = DataToModel.CopyModel<CheckItemParamsDto>(checkItem);
            object? obj = null;
            Type? type = Type.GetType(checkItemParams.ClassName);
            if (type != null)
            {
                //尝试读取序列化文件
                string checkItemSavePath = TenderSavePath + checkItemParams.Guid;
                // A file named by the item's Guid inside TenderSavePath holds a saved item, and
                // when present it is deserialised instead of building a new one, so saved state
                // outlives re-initialisation. A parse failure becomes an exception naming the
                // Guid, and the original error is dropped.
                if (File.Exists(checkItemSavePath))
                {
                    try
                    {
                        obj = JsonConvert.DeserializeObject(Utils.LoadFile(checkItemSavePath), type);
                    }
                    catch { throw new Exception("反序列化对象" + checkItemParams.Guid + "失败"); }
                }
                else
                {
                    // A new item is built through a constructor that takes the parameters DTO and
                    // this project; a type without such a constructor makes Activator throw.
                    obj = Activator.CreateInstance(type, checkItemParams, this);
                }
            }
            else
            {
                throw new Exception("无法找到类:" + checkItemParams.ClassName);
            }
            if (obj != null)
            {
                // Global and business recheck items are appended to the caller's notifyCheckItems
                // list under their CheckContent key, and the list is created on first use. Items
                // with the same content from several projects therefore end up in one list.
                if (obj is GlobalRecCheckItem)
                {
                    GlobalRecCheckItem globalrecCheckItem = (GlobalRecCheckItem)obj;
                    if (notifyCheckItems.ContainsKey(checkItemParams.CheckContent))
                    {
                        notifyCheckItems[checkItemParams.CheckContent].Add(globalrecCheckItem);
                    }
                    else
                    {
                        notifyCheckItems.Add(checkItemParams.CheckContent, new List<CheckItem>() { globalrecCheckItem });
                    }
                }
                else if (obj is BussinessBidsRecCheckItem)
                {
                    BussinessBidsRecCheckItem bussinessBidsRecCheckItem = (BussinessBidsRecCheckItem)obj;
                    if (notifyCheckItems.ContainsKey(checkItemParams.CheckContent))
                    {
                        notifyCheckItems[checkItemParams.CheckContent].Add(bussinessBidsRecCheckItem);
                    }
                    else
                    {
                        notifyCheckItems.Add(checkItemParams.CheckContent, new List<CheckItem>() { bussinessBidsRecCheckItem });
                    }
                }
                else if (obj is SafeProductionLicenseUrlCheckItem)
                {
                    // License-URL items are kept once per type name in GlobalCheckItems: the first
                    // instance is stored, and every later request gets that stored instance in
                    // place of the new one.
                    string name = typeof(SafeProductionLicenseUrlCheckItem).Name;
                    if (GlobalCheckItems.ContainsKey(name))
                    {
                        obj = GlobalCheckItems[name];
                    }
                    else
                    {
                        GlobalCheckItems.Add(name, (CheckItem)obj);
                    }
                }
                else if (obj is BussinessLicenseUrlCheckItem)
                {
                    string name = typeof(BussinessLicenseUrlCheckItem).Name;
                    if (GlobalCheckItems.ContainsKey(name))
                    {
                        obj = GlobalCheckItems[name];
                    }
                    else
                    {
                        GlobalCheckItems.Add(name, (CheckItem)obj);
                    }
                }
                // The type check runs after the special cases, so any resolved object that is not
                // a CheckItem is rejected. The returned item's Project is then set to this
                // project, and for a shared license item that repoints it to the project that
                // asked for it last.
                if (obj is not CheckItem)
                {
                    throw new Exception(obj + "非CheckItem类");
                }
                ((CheckItem)obj).Project = this;
                return (CheckItem)obj;
            }
            else
            {
                throw new Exception("无法创建类实例:" + checkItemParams.ClassName);
            }
        }

        #region 资质资格
        /// <summary>
        /// 获取投标文件中的企业资质等级
        /// </summary>
        /// <returns></returns>
        public override IList<(string, string, string)> GetBidCertificateLevel(XElement bidMainBody, string projType)
        {
            // Reads the first data table named by the translated 投标企业资质要求-资质要求 and maps each row
            // to (类别, 等级, 逻辑分组序号), with empty strings for missing columns. The 类别 column is taken
            // only from the row's direct children, the other two from any depth.
            var dataTable = bidMainBody.Descendants("数据表子目")?.FirstOrDefault(c => c.Attribute("数据表名称")?.Value == Utils.TranslateCode("投标企业资质要求-资质要求", projType));
            var result = dataTable?.Descendants("数据行子目")?.Select(c => (c.Elements("数据列子目")?.FirstOrDefault(o => o.Attribute("数据列名称")?.Value == Utils.TranslateCode("类别", projType))?.Value ?? string.Empty, c.Descendants("数据列子目")?.FirstOrDefault(o => o.Attribute("数据列名称")?.Value == Utils.TranslateCode("等级", projType))?.Value ?? string.Empty, c.Descendants("数据列子目")?.FirstOrDefault(o => o.Attribute("数据列名称")?.Value == Utils.TranslateCode("逻辑分组序号", projType))?.Value ?? string.Empty)).ToList();
            // A missing table yields an empty list, not null.
            return result ?? new List<(string, string, string)>();
        }

        /// <summary>
        /// 获取投标文件中的投标人将投标文件中的项目负责人或拟任项目负责人的专业和专业等级
        /// </summary>
        /// <returns></returns>
        public override IList<(string, string)> GetBidLeaderCertificateLevel(XElement bidMainBody, string projType)
        {
            // Reads the translated 项目负责人资格条件-资格条件 table, taking (类别, 专业, 等级) from each row with
            // empty strings for missing columns.
            var dataTable= bidMainBody.Descendants("数据表子目")?.FirstOrDefault(c => c.Attribute("数据表名称")?.Value == Utils.TranslateCode("项目负责人资格条件-资格条件", projType)); 
            var result = dataTable?.Descendants("数据行子目")?.Select(c => (c.Elements("数据列子目")?.FirstOrDefault(o => o.Attribute("数据列名称")?.Value == Utils.TranslateCode("类别", projType))?.Value ?? string.Empty, c.Descendants("数据列子目")?.FirstOrDefault(o => o.Attribute("数据列名称")?.Value == Utils.TranslateCode("专业", projType))?.Value ?? string.Empty, c.Descendants("数据列子目")?.FirstOrDefault(o => o.Attribute("数据列名称")?.Value ==Utils.TranslateCode( "等级", projType))?.Value ?? string.Empty)).ToList();
            if (result == null)
            {
                result = new List<(string, string, string)>();
            }
            // Each row becomes (专业, level), where level is the DictCertificateLevel entry for the
            // row's 类别 when one exists and otherwise the row's own 等级. E.g. a category absent from
            // the dictionary with 等级 一级 gives (专业, 一级).
            return result.Select(c => (c.Item2, Constant.DictCertificateLevel.ContainsKey(c.Item1) ? Constant.DictCertificateLevel[c.Item1] : c.Item3)).ToList();
        }

        /// <summary>
        /// 获取投标文件中的项目负责人或拟任项目负责人的资质等级
        /// </summary>
        /// <returns></returns>
        public override IList<(string, string)> GetTenderLeaderCertificateLevel(XElement bidMainBody, string projType)
        {
            // Always returns an empty list, whatever the arguments.
            return new List<(string, string)>();
        }
        /// <summary>
        /// 获取标准等级
        /// </summary>
        /// <param name="tenderMainBody"></param>
        /// <param name="projType"></param>
        /// <returns></returns>
        public override IList<(string, string, string, string)> GetTenderCertificateLevel(XElement tenderMainBody, string projType)
        {
            // Turns each row of the translated 投标人资质信息 table into (name, level, valid date,
            // certificate number), with empty strings for missing columns and an empty list when
            // the table is absent.
            var dataTable = tenderMainBody.Descendants("数据表子目")?.FirstOrDefault(c => c.Attribute("数据表名称")?.Value == Utils.TranslateCode("投标人资质信息", projType));
            var result = dataTable?.Descendants("数据行子目")?.Select(c => (
                        c.Elements("数据列子目")?.FirstOrDefault(o => o.Attribute("数据列名称")?.Value == Utils.TranslateCode("资质名称", projType))?.Value ?? string.Empty,
                        c.Descendants("数据列子目")?.FirstOrDefault(o => o.Attribute("数据列名称")?.Value == Utils.TranslateCode("资质等级", projType))?.Value ?? string.Empty,
                        c.Descendants("数据列子目")?.FirstOrDefault(o => o.Attribute("数据列名称")?.Value == Utils.TranslateCode("资质有效日期", projType))?.Value ?? string.Empty,
                        c.Descendants("数据列子目")?.FirstOrDefault(o => o.Attribute("数据列名称")?.Value == Utils.TranslateCode("资质证书编号", projType))?.Value ?? string.Empty
                ))?.ToList();
            if (result == null)
            {
                result = new List<(string, string, string, string)>();
            }
            return result;
        }

        /// <summary>
        /// 获取标准等级和实际等级的对应关系
        /// </summary>
        /// <param name="enterpriseCertificateLevel"></param>
        /// <returns></returns>
        public override IDictionary<(string, string, string), (string, string)> GetCertificateLevel(IList<(string, string)> enterpriseCertificateLevel)
        {
            // Keys are (standard name, standard level, actual name), and each value is the matched
            // dictionary entry's pair.
            Dictionary<(string, string, string), (string, string)> dictCertificateLevels = new Dictionary<(string, string, string), (string, string)>(); ;
            foreach (var item1 in enterpriseCertificateLevel)
            {
                foreach (var item2 in Constant.DictEnterpriseCertificateLevel)
                {
                    // A pair matches when its name contains the standard name and its normalised
                    // level equals the standard level; e.g. level 总承包一级 is reduced by GetLevel to
                    // 一级, or to its mapped form, before the comparison.
                    if (item1.Item1.Contains(item2.Key.Item1) && GetLevel(item1.Item2) == item2.Key.Item2)
                    {
                        // Only a newly added match stops the scan for that pair. If the key
                        // already exists the scan goes on, so a later standard entry can still
                        // match the same pair.
                        if (!dictCertificateLevels.ContainsKey((item2.Key.Item1, item2.Key.Item2, item1.Item1)))
                        {
                            dictCertificateLevels.Add((item2.Key.Item1, item2.Key.Item2, item1.Item1), (item2.Value.Item1, item2.Value.Item2));
                            break;
                        }
                    }
                }
            }
            return dictCertificateLevels;
        }

        /// <summary>
        /// 将“一级”、“二级”、“三级”转换为“甲级”、“乙级”、“丙级”
        /// 或“壹级”、“贰级”、“叁级”转换为“甲级”、“乙级”、“丙级”
        /// </summary>
        /// <param name="level"></param>
        /// <returns></returns>
        public override string GetLevel(string level)
        {
            // Removes 总承包, 专业承包 and 施工劳务 and trims whitespace, then maps through
            // DictTraditionToSimplified when an entry exists. E.g. " 专业承包二级 " becomes 二级 before
            // the lookup, and an unmapped value is returned as it is.
            level=level.Replace("总承包", "").Replace("专业承包", "").Replace("施工劳务", "").Trim();
            if (Constant.DictTraditionToSimplified.ContainsKey(level))
            {
                return Constant.DictTraditionToSimplified[level];
            }
            return level;
        }
        /// <summary>
        /// 获取投标文件中的投标人情况表的投标人基本信息
        /// </summary>
        /// <param name="tenderMainBody"></param>
        /// <returns></returns>
        public override IList<(string, string, string, string, bool,bool)> GetTenderInfos(XElement tenderMainBody, string projType)
        {
            // Each row of the translated 投标人情况表 table becomes name, credit code, legal
            // representative, ID number and two flags. The flags are true only when the cell is
            // exactly 是, and a missing column gives false.
            var dataTable = tenderMainBody.Descendants("数据表子目")?.FirstOrDefault(c => c.Attribute("数据表名称")?.Value == Utils.TranslateCode("投标人情况表", projType));
            var result = dataTable?.Descendants("数据行子目")?.Select(c => (
                        c.Elements("数据列子目")?.FirstOrDefault(o => o.Attribute("数据列名称")?.Value == Utils.TranslateCode("单位名称", projType))?.Value ?? string.Empty, 
                        c.Descendants("数据列子目")?.FirstOrDefault(o => o.Attribute("数据列名称")?.Value == Utils.TranslateCode("统一社会信用代码", projType))?.Value ?? string.Empty,
                        c.Descendants("数据列子目")?.FirstOrDefault(o => o.Attribute("数据列名称")?.Value == Utils.TranslateCode("法定代表人姓名", projType))?.Value ?? string.Empty,
                        c.Descendants("数据列子目")?.FirstOrDefault(o => o.Attribute("数据列名称")?.Value == Utils.TranslateCode("证件号码", projType))?.Value ?? string.Empty,
                        c.Descendants("数据列子目")?.FirstOrDefault(o => o.Attribute("数据列名称")?.Value == Utils.TranslateCode("是否牵头单位", projType))?.Value=="是",
                        c.Descendants("数据列子目")?.FirstOrDefault(o => o.Attribute("数据列名称")?.Value == Utils.TranslateCode("是否为中小企业", projType))?.Value == "是"
                )).ToList();
            if (result == null)
            {
                result = new List<(string, string, string, string, bool, bool)>();
            }
            return result;
        }

        #endregion

        /// <summary>
        /// Releases only the PDF operator and sets it to null, so a second Dispose does nothing and
        /// a later CheckTenderFile skips saving.
        /// </summary>
        public override void Dispose()
        {
            if(TenderMainTextPdfOperate != null)
            {
                TenderMainTextPdfOperate.Dispose();
                TenderMainTextPdfOperate = null;
            }
        }
    }
}
