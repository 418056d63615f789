/*
 * Loads a zipped bid package, finds its main XML and PDF, reads the key project fields from the
 * XML body, and builds one Project for each tender file or each tender company. Every Project
 * shares the bid's PDF reader, bookmarks and check parameters. Init must run before CheckBidFile,
 * because it fills RootPath, BidMainBody, CheckParams and GCheckItemProvider, which the later
 * calls read. CheckBidFile runs the provider's global check first, then each Project's tender
 * check, and gathers the results into a fresh ProjectInfoDto. On first use the check-parameter
 * template is copied from an embedded resource into RootPath, so enable flags saved later persist.
 * Dispose releases the Projects and the bid PDF reader.
 */
using Common;
using Common.Interface;
using RENLAVIK.ModelsDto;
using PDFOperate;
using Newtonsoft.Json;
using System.Data;
using System.Reflection;
using System.Xml.Linq;
using BidVerificationCore.Base;

namespace BidVerificationCore.ProjectManage
{
    /// <summary>
    /// 项目管理，包括标书检查
    /// </summary>
    public class ProjectManage : IDisposable
    {
        /// <summary>
        /// 全局检查项工厂
        /// </summary>
        public GlobalCheckItemProvider GCheckItemProvider { get; set; } = new GlobalCheckItemProvider();

        /// <summary>
        /// 项目信息dto，项目信息的存储
        /// </summary>
        private ProjectInfoDto _projectInfo = new ProjectInfoDto();

        /// <summary>
        /// Suffix of the embedded resource name; Init puts the executing assembly's name and a dot
        /// in front of it to load the parameter templates.
        /// </summary>
        public string TenderParamsPath { get; } = "Config.TenderParams.xml";

        /// <summary>
        /// 唯一标识ID
        /// </summary>
        public string ID { get; set; } = string.Empty;

        /// <summary>
        /// 招标文件路径
        /// </summary>
        public string BidFilePath { get; set; } = string.Empty;

        /// <summary>
        /// 招标文件解压后保存路径
        /// </summary>
        public string BidSavePath { get; set; } = string.Empty;

        /// <summary>
        /// 招标参数产生文件路径
        /// </summary>
        public string CheckParamPath { get; set; } = string.Empty;

        /// <summary>
        /// 评标办法，是否抽取两可
        /// 据此判断对方响应文件环节是否细化
        /// </summary>
        public string EvaluationMethod { get; set; } = string.Empty;

        /// <summary>
        /// 标段名称
        /// </summary>
        public string ProjectName { get; set; } = string.Empty;

        /// <summary>
        /// 建设单位
        /// </summary>
        public string Bidder { get; set; } = string.Empty;

        /// <summary>
        /// 报建编号
        /// </summary>
        public string ProjectCode { get; set; } = string.Empty;

        /// <summary>
        /// 标段号
        /// </summary>
        public string ProjectChildCode { get; set; } = string.Empty;

        /// <summary>
        /// 招标代理机构
        /// </summary>
        public string ProxyBidder { get; set; } = string.Empty;

        /// <summary>
        /// 投标文件路径
        /// </summary>
        public IList<string> TenderFilePath { get; set; } = new List<string>();

        /// <summary>
        /// 单项工程
        /// </summary>
        public IList<Project> Projects { get; set; } = new List<Project>();

        /// <summary>
        /// 认证后获取的Token并写入
        /// </summary>
        [JsonIgnore]
        public string Token { get; set; } = string.Empty;

        /// <summary>
        /// 根目录
        /// </summary>
        public string RootPath { get; set; } = string.Empty;

        /// <summary>
        /// 无参构造的空参数
        /// </summary>
        public ProjectManage() : base() { }

        /// <summary>
        /// 招标文件处理类
        /// </summary>
        /// <param name="bidFilePath">招标文件路径</param>
        /// <param name="tenderFilePaths">投标文件路径</param>
        /// <param name="projectInfo">项目信息</param>
        public ProjectManage(string bidFilePath, IList<string> tenderFilePaths, ProjectInfoDto? projectInfo = null) : base()
        {
            // A new GUID per instance, so RootPath (the temp path joined with ID) gives each
            // instance its own working folder.
            ID = Guid.NewGuid().ToString();
            BidFilePath = bidFilePath;
            TenderFilePath = tenderFilePaths;
            // A null projectInfo becomes an empty DTO, so Init can read
            // _projectInfo.TenderCompanyInfos without a null check.
            _projectInfo = projectInfo ?? new ProjectInfoDto();
        }

        /// <summary>
        /// Rebuilds a manager from a stored DTO. Reusing its GId as ID points RootPath at the same
        /// working folder, and Init runs at once with isZipped true, so nothing is extracted and
        /// the Projects come from the DTO's tender company list.
        /// </summary>
        public ProjectManage(ProjectInfoDto projectInfo)
        {
            ID = projectInfo.GId;
            _projectInfo = projectInfo;
            Init(isZipped: true);
        }

        /// <summary>
        /// 是否初始化
        /// </summary>
        public bool IsInit { get; set; } = false;

        /// <summary>
        /// 是否检查完成
        /// </summary>
        public bool IsCheckFinished { get; set; } = false;

        /// <summary>
        /// 检查项参数
        /// TenderParams.xml中的一项包含属性ProjectType,招标文件中的下列元素值有是否包含ProjectType值进行检索，含有则获取此节点下的CheckItemContainers到本XElement下
        /// 当招标作出修改时，需要重新解析
        /// </summary>
        public XElement? CheckParams { get; set; } = null;

        /// <summary>
        /// 招标文件标正内容节点
        /// </summary>
        public XElement? BidMainBody { get; set; } = null;

        /// <summary>
        /// 招标文件PDF文件文本操作
        /// </summary>
        [JsonIgnore]
        public IPDFOperate? BidMainTextPdfOperate { get; set; } = null;

        /// <summary>
        /// 招标文件章节定位信息
        /// </summary>
        [JsonIgnore]
        public BookmarkInfoDto? BidMainTextBookmark { get; set; } = null;

        /// <summary>
        /// 初始化招标文件
        /// </summary>
        /// <param name="SetWaitFormCaption"></param>
        public void Init(Action<string>? SetWaitFormCaption = null, bool isZipped = false)
        {
            LogHelper.WriteLog("开始解析招标文件" + BidFilePath + "，ID:" + ID);

            // If the TempPath setting is missing, Path.Combine gets an empty first part and the
            // working folder becomes just ID, relative to the current directory.
            RootPath = Path.Combine(ConfigurationHelper.Configuration["RENLAVIKConsole:TempPath"] ?? "", ID);

            this.BidSavePath = Path.Combine(RootPath, "Bid");
            this.CheckParamPath = Path.Combine(RootPath, "CheckParam.xml");
            if (!isZipped)//在线版传入的文件目录就是压缩包解压后的结果
            {
                // The Tools setting picks the extractor: ZipFileHandle when it converts to true,
                // ZipHelper otherwise. The same setting chooses how GetPdfOperate builds its
                // reader.
                if (ObjectConvert.ToBool(ConfigurationHelper.Configuration["RENLAVIKConsole:Tools"]))
                {
                    ZipFileHandle.UnZip(BidFilePath, BidSavePath);
                }
                else
                {
                    ZipHelper.ExtractZip(BidFilePath, BidSavePath);
                }
            }
            // GetBidXmlFilePath throws when the body folder is missing and returns an empty string
            // when no matching XML exists; that empty result is rejected here.
            var bidPath = GetBidXmlFilePath();
            if (string.IsNullOrEmpty(bidPath))
            {
                throw new Exception("招标文件路径不存在" + bidPath);
            }
            // Two root element names are accepted. The file is loaded a second time only when the
            // first name is not the root.
            BidMainBody = XDocument.Load(bidPath).Element(XName.Get("上海市建设工程招标投标文件"));
            if (BidMainBody == null)
            {
                BidMainBody = XDocument.Load(bidPath).Element(XName.Get("施工电子招标投标文件"));
            }
            if (BidMainBody == null)
            {
                throw new Exception("招标文件格式不正确");
            }
            var bidPdfPath = GetBidPDFFilePath();
            if (string.IsNullOrEmpty(bidPdfPath))
            {
                throw new Exception("招标PDF文件路径不存在" + bidPdfPath);
            }
            BidMainTextPdfOperate = GetPdfOperate(bidPdfPath);
            // The ?? keeps BidMainTextBookmark non-null, so Projects that look up chapter pages
            // always get an object.
            BidMainTextBookmark = BidMainTextPdfOperate?.GetBookmarks() ?? new BookmarkInfoDto();
            var standardVersion = BidMainBody.Attribute(XName.Get("标准文本版本号"))?.Value;
            // The bid type selects the parameter template below and is passed to every Project. A
            // missing attribute gives an empty string, which matches only a template whose
            // ProjectType attribute is present and empty.
            var projectType = BidMainBody.Attribute(XName.Get("招标类型"))?.Value ?? "";
            // From here on BidMainBody is the body element, not the root; the field lookups and
            // GetEvaluationMethod search beneath it, and each Project receives this element.
            BidMainBody = BidMainBody.Element(XName.Get("正文"));
            if (BidMainBody == null)
            {
                throw new Exception("招标文件格式正文不正确");
            }

            // Each value is the text of the first data item anywhere under the body whose name
            // attribute matches, or an empty string when none matches.
            this.ProjectName = GetBidDataByItemName("标段名称");
            this.ProjectCode = GetBidDataByItemName("报建编号");
            this.ProjectChildCode = GetBidDataByItemName("标段号");
            this.Bidder = GetBidDataByItemName("招标人");
            this.ProxyBidder = GetBidDataByItemName("招标代理机构");
            this.EvaluationMethod = GetEvaluationMethod();

            // 如果不存在检查文件则创建，存在则读取
            if (!File.Exists(this.CheckParamPath))
            {
                Assembly executingAssembly = Assembly.GetExecutingAssembly();
                string resourceName = executingAssembly.GetName().Name + "." + this.TenderParamsPath;
                Stream? stream = executingAssembly?.GetManifestResourceStream(resourceName);
                // If several templates share the project type, LastOrDefault takes the last one in
                // the resource.
                var checkParams = XDocument.Load(stream!).Element(XName.Get("TenderParams"))?.Elements(XName.Get("TenderParam"))
                    .LastOrDefault(c => c.Attribute(XName.Get("ProjectType"))?.Value == projectType);
                this.CheckParams = checkParams;
                if (this.CheckParams == null)
                {
                    throw new Exception("没有找到对应的评标方法");
                }
                // Saving the chosen template means a later Init for the same ID reads this file
                // instead of the resource, so flags written by SaveCheckParamConfigDB are kept.
                this.CheckParams.Save(this.CheckParamPath);
            }
            else
            {
                this.CheckParams = XElement.Load(this.CheckParamPath);
            }

            // The provider is initialised before any Project is built, because each Project's Init
            // receives the provider's NotifyCheckItems.
            this.GCheckItemProvider.Init(this, this.BidFilePath, this.TenderFilePath.ToList());

            // Projects are filled in one of three ways: one per tender file path when the package
            // was extracted here; one per tender company in the DTO, keyed by its GId; otherwise
            // the Projects already held are re-initialised. For example, isZipped false with two
            // paths adds two Projects.
            if (!isZipped)
            {
                foreach (var filePath in this.TenderFilePath)
                {
                    if (SetWaitFormCaption != null)
                    {
                        SetWaitFormCaption.Invoke("正在解析文件" + filePath + "...");
                    }
                    // Here the file path is given and the last argument is empty; in the DTO
                    // branch it is the other way round: an empty path and the company GId.
                    var project = new Project(RootPath, BidSavePath, filePath, BidMainBody!, "")
                    {
                        ProjType = projectType,
                        BidMainTextPdfOperate = BidMainTextPdfOperate,
                        BidMainTextBookmark = BidMainTextBookmark,
                        EvaluationMethod = EvaluationMethod,
                    };
                    project.Init(CheckParams, GCheckItemProvider.NotifyCheckItems, _projectInfo, isZipped);
                    Projects.Add(project);
                }
            }
            else if (_projectInfo.TenderCompanyInfos.Count > 0)
            {
                foreach (var tenderCompanyInfo in _projectInfo.TenderCompanyInfos)
                {
                    if (SetWaitFormCaption != null)
                    {
                        SetWaitFormCaption.Invoke($"正在解析文件{tenderCompanyInfo}...");
                    }
                    var project = new Project(RootPath, BidSavePath, "", BidMainBody!, tenderCompanyInfo.GId)
                    {
                        BidMainTextPdfOperate = BidMainTextPdfOperate,
                        BidMainTextBookmark = BidMainTextBookmark,
                        ProjType = projectType,
                        EvaluationMethod = EvaluationMethod,
                    };
                    project.Init(CheckParams, GCheckItemProvider.NotifyCheckItems, _projectInfo, isZipped);
                    Projects.Add(project);
                }
            }
            else
            {
                // This branch runs when extraction was skipped and the DTO lists no tender
                // companies. The existing Projects get the fresh bid reader, bookmarks, type and
                // method before their Init.
                foreach (var project in this.Projects)
                {
                    project.BidMainTextPdfOperate = BidMainTextPdfOperate;
                    project.BidMainTextBookmark = BidMainTextBookmark;
                    project.ProjType = projectType;
                    project.EvaluationMethod = EvaluationMethod;
                    project.Init(CheckParams, GCheckItemProvider.NotifyCheckItems, _projectInfo, isZipped);
                }
            }

            // The provider's CheckParams is replaced, not appended, with all Projects'
            // TenderCompany entries flattened into one list. IsInit becomes true only if nothing
            // above threw.
            this.GCheckItemProvider.CheckParams = this.Projects.SelectMany(c => c.TenderCompany).ToList();
            this.IsInit = true;
        }

        private string GetVersion(string version)
        {
            version = version.Replace("C-Ver", "");
            string[] strings = version.Split('-');
            if (strings.Length != 2)
            {
                throw new Exception("版本号格式不正确");
            }
            return strings[1] + "." + strings[0];
        }


        private bool CompareVersion(string version1, string version2)
        {
            version1 = GetVersion(version1);
            version2 = GetVersion(version2);

            string[] v1Segments = version1.Split('.');
            string[] v2Segments = version2.Split('.');

            for (int i = 0; i < Math.Min(v1Segments.Length, v2Segments.Length); i++)
            {
                int v1Segment;
                int v2Segment;

                if (int.TryParse(v1Segments[i], out v1Segment) && int.TryParse(v2Segments[i], out v2Segment))
                {
                    if (v1Segment != v2Segment)
                    {
                        return v1Segment < v2Segment;
                    }
                }
            }

            return v1Segments.Length == v2Segments.Length;
        }

        /// <summary>
        /// GlobalCheckItem.CheckParams会不断添加CheckParams，因此将它清空
        /// </summary>
        public void ResetProjects()
        {
            // The provider is re-initialised with false as its last argument. Each Project then
            // gets the current body and parameters and rebuilds its check containers. No Project
            // is recreated, so call this after BidMainBody or CheckParams change.
            this.GCheckItemProvider.Init(this, this.BidFilePath, this.TenderFilePath.ToList(), false);
            foreach (var project in this.Projects)
            {
                project.BidMainBody = this.BidMainBody;
                project.CheckParams = this.CheckParams;
                project.SetupCheckContainers(this.GCheckItemProvider.NotifyCheckItems, null, false);
            }
        }

        /// <summary>
        /// 获取招标文件的元素路径
        /// </summary>
        /// <returns></returns>
        private string GetBidXmlFilePath()
        {
            // Searches the body folder and all its subfolders. The first file, in the order
            // Directory.GetFiles returns them, whose name without extension ends in ZB and whose
            // extension is .xml in any case is returned. For example, fooZB.XML matches and
            // ZB_foo.xml does not.
            string filePath = Path.Combine(BidSavePath, "施工电子招标正文");
            if (Directory.Exists(filePath))
            {
                var files = Directory.GetFiles(filePath, "*", SearchOption.AllDirectories);
                foreach (var file in files)
                {
                    if (Path.GetFileNameWithoutExtension(file).EndsWith("ZB") && Path.GetExtension(file).ToLower() == ".xml")
                    {
                        filePath = file;
                        return filePath;
                    }
                }
            }
            else
            {
                throw new Exception("招标文件路径不存在" + filePath);
            }
            return "";
        }

        /// <summary>
        /// 获取招标文件PDF元素路径
        /// </summary>
        /// <returns></returns>
        private string GetBidPDFFilePath()
        {
            // Same search as GetBidXmlFilePath but for .pdf. A missing folder throws; no match
            // returns an empty string, which Init rejects.
            string filePath = Path.Combine(BidSavePath, "施工电子招标正文");
            if (Directory.Exists(filePath))
            {
                var files = Directory.GetFiles(filePath, "*", SearchOption.AllDirectories);
                foreach (var file in files)
                {
                    if (Path.GetFileNameWithoutExtension(file).EndsWith("ZB") && Path.GetExtension(file).ToLower() == ".pdf")
                    {
                        filePath = file;
                        return filePath;
                    }
                }
            }
            else
            {
                throw new Exception("投标PDF文件路径不存在");
            }
            return "";
        }

        /// <summary>
        /// 检查项目
        /// </summary>
        /// <param name="SetWaitFormCaption"></param>
        /// <returns></returns>
        public ProjectInfoDto CheckBidFile(Action<string>? SetWaitFormCaption = null)
        {
            if (SetWaitFormCaption != null)
            {
                SetWaitFormCaption.Invoke("统一性检查...");
            }
            // Global checks across all tenders run before any per-Project check.
            this.GCheckItemProvider?.Check();
            // Each tuple is (first tender company name, or empty, then leader name and leader ID).
            // Every Project's check receives the whole list, its own entry included.
            var projectLeaders = this.Projects.Select(c => (c.TenderCompany.FirstOrDefault() ?? "", c.ProjectLeader, c.ProjectLeaderID)).ToList();
            // _projectInfo is rebuilt from the manager's fields, so the DTO passed in, with its
            // tender company list, is replaced here.
            _projectInfo = new ProjectInfoDto()
            {
                GId = this.ID,
                ProjectName = this.ProjectName,
                ProjectCode = this.ProjectCode,
                ProjectChildCode = ProjectChildCode,
                Bidder = this.Bidder,
                ProxyBidder = this.ProxyBidder,
                EvaluationMethod = this.EvaluationMethod,
                ProjectsCount = this.Projects.Count,
            };
            var tenderCompanyInfoDtos = new List<TenderCompanyInfoDto>();
            foreach (Project project in this.Projects)
            {
                // Token is copied just before each check, so a value set after Init still reaches
                // the Projects.
                project.Token = this.Token;
                if (SetWaitFormCaption != null)
                {
                    SetWaitFormCaption.Invoke(project.TenderCompany[0] + "检查中...");
                }
                try
                {
                    tenderCompanyInfoDtos.Add(project.CheckTenderFile(projectLeaders));
                }
                catch (Exception ex)
                {
                    // Any failure stops the whole run. The new message is the company names joined
                    // by 、, followed by the original message, the inner exception text and the
                    // stack trace; the original exception is not attached as inner.
                    throw new Exception(string.Join("、", project.TenderCompany) + ex.Message + ex.InnerException + ex.StackTrace);
                }
            }
            _projectInfo.TenderCompanyInfos = tenderCompanyInfoDtos;

            // IsCheckFinished is set only when every tender has non-null VerificationItems and all
            // of them have status 是. With no Projects, All is true. This method never sets it back
            // to false.
            if (tenderCompanyInfoDtos.All(c => c.VerificationItems != null && c.VerificationItems.All(o => o.Status == CheckStatus.是)))
            {
                this.IsCheckFinished = true;
            }
            return _projectInfo;
        }

        /// <summary>
        /// 获取招标文件评标办法
        /// </summary>
        /// <returns></returns>
        private string GetEvaluationMethod()
        {
            // Only direct children of the body are searched for the detail-parameters item. That
            // item's text is itself XML, so it is parsed, and the first nested item whose name
            // contains the method label gives the result.
            var evaluationMethodsNode = BidMainBody?.Elements(XName.Get("数据项子目"))
                                            .Where(c => c.Attribute(XName.Get("数据项名称"))?.Value == "评标办法详细参数")
                                            .FirstOrDefault();
            if (evaluationMethodsNode == null)
            {
                throw new Exception("评标办法格式不正确");
            }
            var evaluationMethod = XElement.Parse(evaluationMethodsNode.Value)
                                            .Descendants(XName.Get("数据项子目"))
                                            ?.Where(c => c.Attribute(XName.Get("数据项名称"))!.Value.Contains("拟采用评标办法"))
                                            .FirstOrDefault();
            // Returns empty when the nested item is absent; a missing outer item throws instead.
            return evaluationMethod?.Value ?? "";
        }

        /// <summary>
        /// 获取配置文件中的参数配置表
        /// 只显示第一招标文件中的检查项
        /// 所有检查项目都可以通过配置文件进行修改设置
        /// </summary>
        /// <returns></returns>
        public DataTable GetCheckParamConfigDB()
        {
            // Gives one row per CheckContainer at any depth under CheckParams, in document order.
            // Init must have set CheckParams first.
            var table = new DataTable();
            table.Columns.Add("Xh", typeof(string));
            table.Columns.Add("Title", typeof(string));
            table.Columns.Add("Method", typeof(string));
            table.Columns.Add("Factor", typeof(string));
            table.Columns.Add("Feature", typeof(string));
            table.Columns.Add("IsEnable", typeof(bool));
            var checkContainers = CheckParams?.Descendants(XName.Get("CheckContainer"));
            foreach (var checkContainer in checkContainers!)
            {
                var xh = checkContainer.Attribute(XName.Get("Number"))?.Value;
                var title = checkContainer.Attribute(XName.Get("Title"))?.Value;
                var method = checkContainer.Attribute(XName.Get("Method"))?.Value;
                var factor = checkContainer.Attribute(XName.Get("Factor"))?.Value;
                var feature = checkContainer.Attribute(XName.Get("Feature"))?.Value;
                // IsEnable is null when the attribute is missing; otherwise it is converted with
                // ObjectConvert.ToBool.
                var IsEnable = checkContainer.Attribute(XName.Get("IsEnable"))?.Value == null ? null : (bool?)ObjectConvert.ToBool(checkContainer.Attribute(XName.Get("IsEnable"))!.Value);
                table.Rows.Add(xh, title, method, factor, feature, IsEnable);
            }
            return table;
        }

        /// <summary>
        /// 存储配置文件中的检查项状态
        /// </summary>
        /// <param name="dt"></param>
        public void SaveCheckParamConfigDB(DataTable dt)
        {
            // Rows are matched to containers by Xh against the Number attribute, and only the
            // first container with that number is updated; rows with no match are ignored. For
            // example, a row with Xh 3 and IsEnable true sets IsEnable="true" on the first
            // container with Number="3". The whole CheckParams is then written to CheckParamPath,
            // which Init reads next time.
            var checkContainers = CheckParams?.Descendants(XName.Get("CheckContainer"));
            foreach (DataRow row in dt.Rows)
            {
                var number = row["Xh"].ToString()!;
                var isEnable = ObjectConvert.ToBool(row["IsEnable"]);
                var checkContainer = checkContainers?.Where(c => c.Attribute(XName.Get("Number"))?.Value == number).FirstOrDefault();
                if (checkContainer != null)
                {
                    checkContainer.SetAttributeValue(XName.Get("IsEnable"), isEnable);
                }
            }
            CheckParams?.Save(this.CheckParamPath);
        }

        /// <summary>
        /// 根据栏目名称获取栏目信息 如下
        /// <数据项子目 数据项名称="报建编号" 数据项类型="非数值型">C001</数据项子目>
        /// </summary>
        /// <param name="columnCode"></param>
        /// <returns></returns>
        public string GetBidDataByItemName(string columnCode)
        {
            // Returns empty before Init has loaded the body or when no item matches. Descendants
            // searches at every depth, unlike GetEvaluationMethod, and the first match in document
            // order wins.
            if (this.BidMainBody == null)
            {
                return "";
            }
            var item = this.BidMainBody.Descendants(XName.Get("数据项子目"))
                .Where(c => c.Attribute(XName.Get("数据项名称"))?.Value == columnCode)
                .FirstOrDefault();
            if (item == null)
            {
                return "";
            }
            return item.Value.ToString();
        }

        /// <summary>
        /// 读取PDFOperate.dll方法，构造PDF文本匹配文件，如果不存在则创建在当前目录中，创建的文件夹一般为temp（根据配置文件确认）
        /// </summary>
        ///<filePath>文件路径</filePath>
        ///<return>
        /// Common.Interface.IPDFOperate
        /// </return>
        public static IPDFOperate GetPdfOperate(string filePath, string saveFilePath = "")
        {
            // With Tools off, the PdfOperate from the referenced library is built directly. With
            // it on, the assembly at the configured path under the app base directory is loaded,
            // and its PDFOperate.PdfOperate type is created by reflection with (filePath,
            // saveFilePath).
            if (!ObjectConvert.ToBool(ConfigurationHelper.Configuration["RENLAVIKConsole:Tools"]))
            {
                return new PdfOperate(filePath, saveFilePath);
            }
            var path = Path.Combine(AppContext.BaseDirectory, ConfigurationHelper.Configuration["RENLAVIKConsole:PDFOperate"] ?? "");
            try
            {
                Type? type = Assembly.LoadFrom(path).GetType("PDFOperate.PdfOperate");

                if (type != null)
                {
                    object[] args = new object[] { filePath, saveFilePath }; // 设置构造函数的参数值
                    // Activator picks the constructor that accepts the two string arguments.
                    object o = Activator.CreateInstance(type, args);
                    if (o != null)
                    {
                        var instance = o as IPDFOperate;
                        if (o is not IPDFOperate)
                        {
                            throw new Exception(o.ToString() + "非PDFOperate类");
                        }
                        return instance!;
                    }
                    else
                    {
                        throw new Exception("无法创建类实例: PDFOperate.PdfOperate");
                    }
                }
                else
                {
                    throw new Exception("无法找到类: PDFOperate.PdfOperate");
                }
            }
            catch (Exception ex)
            {
                // Every failure on the reflection path, including the exceptions thrown just
                // above, is wrapped again with the message, stack trace and inner exception text.
                throw new Exception("创建PDFOperate失败：" + ex.Message + ex.StackTrace + ex.InnerException);
            }
        }

        /// <summary>
        /// 清理数据
        /// </summary>
        public void Dispose()
        {
            // Projects are disposed and the list cleared before the bid PDF reader, which each
            // Project also holds. The reader is then set to null so a second Dispose skips it.
            foreach (var project in this.Projects)
            {
                project.Dispose();
            }
            this.Projects.Clear();
            if (this.BidMainTextPdfOperate != null)
            {
                this.BidMainTextPdfOperate.Dispose();
                this.BidMainTextPdfOperate = null;
            }
        }
    }
}
