/*
 * Builds, opens, reloads, saves and backs up project files, and keeps one BidderFileInfo as the
 * shared current file in a static property. Creating a file reads a template config, copies
 * template files into the project, fills the version fields, loads the entity lists through
 * ReadTenderData and then writes them with the write service. Opening unzips a file into a fresh
 * base directory and loads that file's own config and data XML. It then compares the file's stored
 * config versions with the installed template's versions to pick an update type. Data services are
 * resolved once per instance in the constructor, and one static lock serializes saves.
 */
using FileVerification.Business.CustomTemplate;
using FileVerification.Common;
using FileVerification.IDataService;
using FileVerification.Model;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using System.Xml.XPath;

namespace FileVerification.Business.DataManager
{
    /// <summary>
    /// 项目文件管理器
    /// </summary>
    public class ProjectFileManager
    {
        /// <summary>
        /// Reads config and data into the entity lists. All the read, reload and open paths below
        /// use it.
        /// </summary>
        private readonly IBaseDataReadService _baseDataReadService;

        /// <summary>
        /// Writes the data XML and the project file. Where both are called, SaveDataToXml runs
        /// before SaveProjectFile.
        /// </summary>
        private readonly IBaseDataWriteService _baseDataWriteService;

        /// <summary>
        /// Supplies the evaluation lists. Only ReadTenderData uses it, so bidder reads and reloads
        /// do not rebuild those lists.
        /// </summary>
        private readonly IEvaluateDataService _evaluateDataService;

        /// <summary>
        /// Resolves the attachment table id from the config and reads attachment lists for
        /// LoadAttachmentFileData.
        /// </summary>
        private readonly IAttachmentFileService _attachmentFileService;

        /// <summary>
        /// Static, so saves from every instance are serialized together, including instances built
        /// through the public constructor.
        /// </summary>
        private static object lockObj = new object();
        /// <summary>
        /// 构造
        /// </summary>
        public ProjectFileManager() 
        {
            // Services are resolved from the container once per instance. The singleton holds the
            // one set that callers of Instance share.
            _baseDataReadService = DataServiceIoc.GetDataService<IBaseDataReadService>();
            _baseDataWriteService = DataServiceIoc.GetDataService<IBaseDataWriteService>();
            _evaluateDataService = DataServiceIoc.GetDataService<IEvaluateDataService>();
            _attachmentFileService = DataServiceIoc.GetDataService<IAttachmentFileService>();
        }

        /// <summary>
        /// 单例
        /// </summary>
        public static ProjectFileManager Instance
        {
            get
            {
                // A Lazy with default settings runs the constructor once, on first access, even
                // when threads race. Every later read returns that same instance.
                return _instance.Value;
            }
        }

        #region 属性
        /// <summary>
        /// Starts as an empty BidderFileInfo, so reading CurrentBidderFileInfo before any file is
        /// created or opened gives an entity rather than null, unless a caller assigns null.
        /// </summary>
        private static BidderFileInfo _currentBidderFileInfo = new BidderFileInfo();

        /// <summary>
        /// 当前投标文件信息 暂时只考虑开启一个项目
        /// </summary>
        public static BidderFileInfo CurrentBidderFileInfo
        {
            get
            {
                return ProjectFileManager._currentBidderFileInfo;
            }
            set
            {
                ProjectFileManager._currentBidderFileInfo = value;
            }
        }


        /// <summary>
        /// 页签数据集合 key==gkrdjw
        /// </summary>
        public static ConcurrentDictionary<string, ThreadSafeObservableCollection<ProjectTable>> _vmProjectInfo 
            = new ConcurrentDictionary<string, ThreadSafeObservableCollection<ProjectTable>>();

        /// <summary>
        /// 单例实现,线程安全
        /// </summary>
        private static readonly Lazy<ProjectFileManager> _instance = new Lazy<ProjectFileManager>(() => new ProjectFileManager());


        /// <summary>
        /// Static and shared by all instances. It holds the tab currently being filled, and nothing
        /// here checks its value.
        /// </summary>
        private static string _projectTableItemName;
        /// <summary>
        /// 当前填写的页签
        /// </summary>
        public static string ProjectTableItemName
        {
            get
            {
                return ProjectFileManager._projectTableItemName;
            }
            set
            {
                ProjectFileManager._projectTableItemName = value;
            }
        }

        #endregion

        #region 方法

        /// <summary>
        /// 保存项目文件基础信息以及项目文件
        /// </summary>
        /// <param name="bidderFile"></param>
        /// <param name="filePath">另存为文件名</param>
        public bool SaveBidderFileInfo(BidderFileInfo bidderFile, string filePath = null)
        {
            // Set to true only when the lock body finishes. An exception from either write
            // propagates to the caller instead of producing false.
            bool succ;
            lock (lockObj)
            {
                // For a save-as, OpenFilePath is swapped to the target so both writes go there,
                // then restored so the entity keeps pointing at the opened file. Example: open
                // file A, save as B; B is written and OpenFilePath is A again afterwards.
                var beforeFilePath = bidderFile.OpenFilePath;
                if (!string.IsNullOrEmpty(filePath))
                {
                    bidderFile.OpenFilePath = filePath;
                }
                // The data XML is written before the project file, the same order used when files
                // are created.
                _baseDataWriteService.SaveDataToXml(bidderFile);
                _baseDataWriteService.SaveProjectFile(bidderFile);
                if (!string.IsNullOrEmpty(filePath))
                {
                    bidderFile.OpenFilePath = beforeFilePath;
                }
                // Change flags are cleared only after both writes have returned.
                bidderFile.SetValueIsChangeToFalse();
                succ = true;
            }

            return succ;
        }


        /// <summary>
        /// 创建新的结构文件
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="configTypeName"></param>
        /// <param name="isCusTemplate"></param>
        /// <param name="industryName"></param>
        /// <param name="isCustEditTemplate"></param>
        /// <param name="templateShowName"></param>
        public void CreateTenderFile(string filePath, string configTypeName,
            bool isCusTemplate = false, string industryName = "", bool isCustEditTemplate = false, string templateShowName= "")
        {
            // Stays empty for built-in templates, so PrepareFileTemplateFile gets an empty custom
            // path.
            string configPath = "";
            if (isCusTemplate)
            {
                configPath = TemplateManager.CustTemplateBaseDir + configTypeName + Consts.FILE_EXTENSION;
            }
            ConfigInfoManager.PrepareFileTemplateFile(configTypeName, configPath);
            // All later file paths in this method are built on this new entity's BaseDir.
            BidderFileInfo info = new BidderFileInfo(true);
            if (isCusTemplate)
            {
                // Stores the custom template's source inside the project under the
                // FILE_SRC_USERED_DIR name. OpenTenderProject falls back to this copy when the
                // installed custom template file is gone.
                FileHelper.FileCopy(TemplateManager.CustTemplateBaseDir + configTypeName + Consts.FILE_EXTENSION, info.BaseDir + Consts.FILE_SRC_USERED_DIR + Consts.FILE_EXTENSION);
            }
            // The created and current software versions both start as the entry assembly's
            // version.
            info.CreateSoftVersion = Assembly.GetEntryAssembly().GetName().Version.ToString();
            info.CurrentSoftVersion = info.CreateSoftVersion;
            info.OpenFilePath = filePath;
            info.XElementConfig = ConfigInfoManager.GetConfigXml(configTypeName);
            //修改模板显示的名称
            if (isCustEditTemplate && !string.IsNullOrEmpty(templateShowName))
            {
                // The renamed config is also saved as the base directory's config XML, which is
                // the file OpenTenderProject loads, so the shown name persists after reopening.
                info.XElementConfig.SetAttributeValue(Consts.XML_ATRRIBUTE_TEMPLATENAME, templateShowName);
                info.XElementConfig.Save(info.BaseDir + Consts.FILE_SRC_XML);
            }
            info.BaseInfoConfig = ConfigInfoManager.HistoryBaseInfoData();
            info.IndustryName = industryName;
            info.IsCustEditTemplate = isCustEditTemplate;
            // The type attribute doubles as TemplateFileName when the config-name attribute is
            // empty or missing.
            info.TemplateTypeStr = XmlHelper.GetXmlAttributeValue(info.XElementConfig, Consts.XML_ATRRIBUTE_TYPE);
            if (!string.IsNullOrEmpty(XmlHelper.GetXmlAttributeValue(info.XElementConfig, Consts.XML_ATRRIBUTE_CONFIGNAME)))
            {
                info.TemplateFileName = info.XElementConfig.Attribute(Consts.XML_ATRRIBUTE_CONFIGNAME).Value;
            }
            else
            {
                info.TemplateFileName = info.TemplateTypeStr;
            }
            // Filled from config here. ReadTenderData clears it and rebuilds it from
            // GetProjectSelectList.
            info.SelectList.ResetList(ConfigInfoManager.GetSelectInfo(info.XElementConfig));
            // Template-side files are copied into the project by ProjectID before any data is
            // read.
            ConfigInfoManager.CopyFilesFormTemplate(info.ProjectID, configTypeName);
            info.TemplateFileType = (TemplateFileType)Helper.ToInt(XmlHelper.GetXmlAttributeValue(info.XElementConfig, Consts.XML_ATRRIBUTE_TEMPLATETYPE));
            decimal configV, configRichV, configMustV;
            // The main version is kept as the raw string, while rich and must versions are parsed
            // as decimals that fall back to 0 when missing or unparsable. Config and Current
            // values start equal, so a new file matches its template until the installed template
            // changes.
            var configVStr = XmlHelper.GetXmlAttributeValue(info.XElementConfig, Consts.XML_ATRRIBUTE_VERSION);
            decimal.TryParse(XmlHelper.GetXmlAttributeValue(info.XElementConfig, Consts.XML_ATRRIBUTE_VERSION), out configV);
            decimal.TryParse(XmlHelper.GetXmlAttributeValue(info.XElementConfig, Consts.XML_ATRRIBUTE_RICHVERSION), out configRichV);
            decimal.TryParse(XmlHelper.GetXmlAttributeValue(info.XElementConfig, Consts.XML_ATRRIBUTE_MUSTVERSION), out configMustV);
            info.UpdateVersionInfo.ConfigUpdateVersion = configVStr;
            info.UpdateVersionInfo.ConfigRichUpdateVersion = configRichV;
            info.UpdateVersionInfo.ConfigMustUpdateVersion = configMustV;
            info.UpdateVersionInfo.CurrentUpdateVersion = configVStr;
            info.UpdateVersionInfo.CurrentRichUpdateVersion = configRichV;
            info.UpdateVersionInfo.CurrentMustUpdateVersion = configMustV;
            // All entity lists are loaded before the two writes, so the saved data XML and project
            // file contain them.
            ReadTenderData(info);
            _baseDataWriteService.SaveDataToXml(info);
            _baseDataWriteService.SaveProjectFile(info);
            // Path of the base-info table document, taken from the url attribute of the node at
            // XML_NODEPATH_BASEINFOTABLE. When that file exists, a copy with the FILE_SRC_BACK
            // suffix is made beside it.
            string templatePath = info.BaseDir + XmlHelper.GetXmlAttributeValue(info.XElementConfig.XPathSelectElement(Consts.XML_NODEPATH_BASEINFOTABLE), Consts.XML_ATRRIBUTE_URL);
            if (File.Exists(templatePath))
            {
                FileHelper.FileCopy(templatePath, FileHelper.ChangeFileName(templatePath, Path.GetFileNameWithoutExtension(templatePath) + Consts.FILE_SRC_BACK));
            }
            // The entity becomes current only after it has been written.
            CurrentBidderFileInfo=info;
        }


        /// <summary>
        /// 创建新的结构文件
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="configTypeName"></param>
        /// <param name="custTemplateFilePath"></param>
        public void CreateTenderFileWithFile(string filePath, string configTypeName, string custTemplateFilePath)
        {
            // Throws before anything is created when the given custom template file is missing.
            if (!File.Exists(custTemplateFilePath))
            {
                throw new CustomError("自定义模板文件不存在");
            }
            // The caller's file is passed as the custom path, but the copy below reads from the
            // custom template directory under configTypeName.
            ConfigInfoManager.PrepareFileTemplateFile(configTypeName, custTemplateFilePath);
            BidderFileInfo info = new BidderFileInfo(true);
            FileHelper.FileCopy(TemplateManager.CustTemplateBaseDir + configTypeName + Consts.FILE_EXTENSION, info.BaseDir + Consts.FILE_SRC_USERED_DIR + Consts.FILE_EXTENSION);
            info.CreateSoftVersion = Assembly.GetEntryAssembly().GetName().Version.ToString();
            info.CurrentSoftVersion = info.CreateSoftVersion;
            info.OpenFilePath = filePath;
            // No industry name, custom-edit flag or shown name is set on this path, so those keep
            // the entity's defaults.
            info.XElementConfig = ConfigInfoManager.GetConfigXml(configTypeName);
            info.BaseInfoConfig = ConfigInfoManager.HistoryBaseInfoData();
            info.TemplateTypeStr = XmlHelper.GetXmlAttributeValue(info.XElementConfig, Consts.XML_ATRRIBUTE_TYPE);
            if (!string.IsNullOrEmpty(XmlHelper.GetXmlAttributeValue(info.XElementConfig, Consts.XML_ATRRIBUTE_CONFIGNAME)))
            {
                info.TemplateFileName = info.XElementConfig.Attribute(Consts.XML_ATRRIBUTE_CONFIGNAME).Value;
            }
            else
            {
                info.TemplateFileName = info.TemplateTypeStr;
            }
            info.SelectList.ResetList(ConfigInfoManager.GetSelectInfo(info.XElementConfig));
            ConfigInfoManager.CopyFilesFormTemplate(info.ProjectID, configTypeName);
            info.TemplateFileType = (TemplateFileType)Helper.ToInt(XmlHelper.GetXmlAttributeValue(info.XElementConfig, Consts.XML_ATRRIBUTE_TEMPLATETYPE));
            decimal configV, configRichV, configMustV;
            var configVStr = XmlHelper.GetXmlAttributeValue(info.XElementConfig, Consts.XML_ATRRIBUTE_VERSION);
            decimal.TryParse(XmlHelper.GetXmlAttributeValue(info.XElementConfig, Consts.XML_ATRRIBUTE_VERSION), out configV);
            decimal.TryParse(XmlHelper.GetXmlAttributeValue(info.XElementConfig, Consts.XML_ATRRIBUTE_RICHVERSION), out configRichV);
            decimal.TryParse(XmlHelper.GetXmlAttributeValue(info.XElementConfig, Consts.XML_ATRRIBUTE_MUSTVERSION), out configMustV);
            info.UpdateVersionInfo.ConfigUpdateVersion = configVStr;
            info.UpdateVersionInfo.ConfigRichUpdateVersion = configRichV;
            info.UpdateVersionInfo.ConfigMustUpdateVersion = configMustV;
            info.UpdateVersionInfo.CurrentUpdateVersion = configVStr;
            info.UpdateVersionInfo.CurrentRichUpdateVersion = configRichV;
            info.UpdateVersionInfo.CurrentMustUpdateVersion = configMustV;
            // From here the sequence matches CreateTenderFile: load the lists, write the data XML
            // and project file, back up the base-info document, then become current.
            ReadTenderData(info);
            _baseDataWriteService.SaveDataToXml(info);
            _baseDataWriteService.SaveProjectFile(info);
            string templatePath = info.BaseDir + XmlHelper.GetXmlAttributeValue(info.XElementConfig.XPathSelectElement(Consts.XML_NODEPATH_BASEINFOTABLE), Consts.XML_ATRRIBUTE_URL);
            if (File.Exists(templatePath))
            {
                FileHelper.FileCopy(templatePath, FileHelper.ChangeFileName(templatePath, Path.GetFileNameWithoutExtension(templatePath) + Consts.FILE_SRC_BACK));
            }
            CurrentBidderFileInfo = info;
        }


        /// <summary>
        /// 读取项目/投标文件的数据到实体
        /// </summary>
        /// <param name="prjFileInfo"></param>
        public void ReadTenderData(BidderFileInfo prjFileInfo)
        {
            // Clears first so a reread of the same entity does not keep older entries.
            // ValidateList and TableValidateList are appended to below, so they depend on this
            // clear.
            prjFileInfo.ClearData();
            // Base info comes from the config alone, not from the project lists.
            prjFileInfo.ProjectBaseInfoList.ResetList(_baseDataReadService.GetProjectBaseInfos(prjFileInfo.XElementConfig));
            List<ValidateInfo> validates;
            // Project number infos are read from the whole entity, and their validations start
            // ValidateList.
            prjFileInfo.ProjectInfoList.ResetList(_baseDataReadService.GetProjectInfos(prjFileInfo, out validates));
            prjFileInfo.ValidateList.AddRange(validates);
            List<TableValidate> tableVs; //一定要先去读取表，后面才能读取到子表的关系，不要调换位置
            // Tables need ProjectInfoList, so project infos must already be loaded. The same
            // validates variable is reused to collect the table validations.
            prjFileInfo.ProjectTableList.ResetList(_baseDataReadService.GetProjectTables(prjFileInfo.XElementConfig, prjFileInfo.ProjectInfoList, out tableVs, out validates));
            prjFileInfo.ValidateList.AddRange(validates);
            prjFileInfo.TableValidateList.AddRange(tableVs);
            // The select list is rebuilt from the entity once tables are loaded. The tech-article
            // read below takes it as input.
            prjFileInfo.SelectList.ResetList(_baseDataReadService.GetProjectSelectList(prjFileInfo));
            //获取配置设定的当前包名判断是不是补正文件
            var currPackProjectNumberInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.Name == "当前包");
            // The supplement flag is only set when a '当前包' entry exists. Otherwise this method
            // leaves it alone.
            if (currPackProjectNumberInfo != null)
            {
                prjFileInfo.IsSupplementTender = currPackProjectNumberInfo.Value == "补正文件";
            }
            // Evaluation lists are built only in this method. They depend on ProjectInfoList, and
            // the tech articles also depend on the select list loaded above.
            prjFileInfo.PrimaryEvaluateInfoList.ResetList(_evaluateDataService.GetPrimaryEvaluateInfos(prjFileInfo.XElementConfig, prjFileInfo.ProjectInfoList));
            prjFileInfo.SwbPrimaryEvaluateInfoList.ResetList(_evaluateDataService.GetSwbPrimaryEvaluateInfos(prjFileInfo.XElementConfig, prjFileInfo.ProjectInfoList));
            prjFileInfo.TechArticlesList.ResetList(_evaluateDataService.GetTechReviewArticles(prjFileInfo.XElementConfig, prjFileInfo.SelectList, prjFileInfo.ProjectInfoList));
            prjFileInfo.TechArticlesListSwb.ResetList(_evaluateDataService.GetSwbTechReviewArticles(prjFileInfo.XElementConfig));
            prjFileInfo.EvaluationMethodOfItemInfoList.ResetList(_evaluateDataService.GetDefaultEvaluationMethodOfItemList(prjFileInfo.XElementConfig));
            prjFileInfo.AttachmentFileTableId = _attachmentFileService.GetAttachmentFileTableId(prjFileInfo.XElementConfig);
            prjFileInfo.WordTemplateConfigList.ResetList(_baseDataReadService.GetWordTemplateConfigList(prjFileInfo));
        }

        /// <summary>
        /// 创建投标文件
        /// </summary>
        /// <param name="filePath"></param>
        public void CreateBidderFile(string filePath)
        {
            // Works on the current entity, which must already hold XElementConfig, such as one
            // created or opened earlier. No new entity is created.
            CurrentBidderFileInfo.OpenFilePath = filePath;
            CurrentBidderFileInfo.CreateSoftVersion = Assembly.GetEntryAssembly().GetName().Version.ToString();
            CurrentBidderFileInfo.CurrentSoftVersion = CurrentBidderFileInfo.CreateSoftVersion;
            CurrentBidderFileInfo.TemplateFileType = (TemplateFileType)Helper.ToInt(XmlHelper.GetXmlAttributeValue(CurrentBidderFileInfo.XElementConfig, Consts.XML_ATRRIBUTE_TEMPLATETYPE));
            CurrentBidderFileInfo.TemplateTypeStr = XmlHelper.GetXmlAttributeValue(CurrentBidderFileInfo.XElementConfig, Consts.XML_ATRRIBUTE_TYPE);
            // Only the raw version string is copied. Rich and must versions are not touched here.
            CurrentBidderFileInfo.UpdateVersionInfo.ConfigUpdateVersion = XmlHelper.GetXmlAttributeValue(CurrentBidderFileInfo.XElementConfig, Consts.XML_ATRRIBUTE_VERSION);
            CurrentBidderFileInfo.UpdateVersionInfo.CurrentUpdateVersion = XmlHelper.GetXmlAttributeValue(CurrentBidderFileInfo.XElementConfig, Consts.XML_ATRRIBUTE_VERSION);
            if (!string.IsNullOrEmpty(XmlHelper.GetXmlAttributeValue(CurrentBidderFileInfo.XElementConfig, Consts.XML_ATRRIBUTE_CONFIGNAME)))
            {
                CurrentBidderFileInfo.TemplateFileName = CurrentBidderFileInfo.XElementConfig.Attribute(Consts.XML_ATRRIBUTE_CONFIGNAME).Value;
            }
            else
            {
                // This fallback carries the relative template folder prefix, unlike the other
                // paths. That prefix ends up in the default DocumentUrl below.
                CurrentBidderFileInfo.TemplateFileName = "Business\\Word\\Template\\" + CurrentBidderFileInfo.TemplateTypeStr;
            }
            // Order: entity lists, then project number and table data from their managers, then
            // the data XML is written, then bookmarks are set in it, then table values are read
            // back from it.
            ReadBidderData(CurrentBidderFileInfo);
            ProjectInfoManager.LoadProjectNumberData(CurrentBidderFileInfo);
            ProjectTableManager.LoadProjectTableData(CurrentBidderFileInfo);
            _baseDataWriteService.SaveDataToXml(CurrentBidderFileInfo);
            // The data XML that SetAffirmMembersBidToXml edits and
            // LoadProjectTableValueFormDataXml then reads.
            string dataXmlUrl = CurrentBidderFileInfo.BaseDir + Consts.FILE_SRC_XML_DATA;
            //设置封面已确认的机构
            BidderMemberManager.SetAffirmMembersBidToXml(AppDomain.CurrentDomain.BaseDirectory + "Business\\Word\\formbookmarks.config", dataXmlUrl, ((int)CurrentBidderFileInfo.TemplateFileType).ToString());
            _baseDataReadService.LoadProjectTableValueFormDataXml(CurrentBidderFileInfo);
            // When no Word configs were read, one editable default entry with Idx 1 is added for
            // the template's .docx, and the config list is written back. Example: a
            // TemplateFileName of Business\Word\Template\X gives a DocumentUrl of
            // Business\Word\Template\X.docx.
            if (CurrentBidderFileInfo.WordTemplateConfigList.Count == 0)
            {
                var wordConfigInfo = new WordTemplateConfigInfo();
                wordConfigInfo.Idx = 1;
                wordConfigInfo.Name = "offcic";
                wordConfigInfo.DocumentUrl = CurrentBidderFileInfo.TemplateFileName + ".docx";
                wordConfigInfo.BookMark = "";
                wordConfigInfo.IsWordCanEdit = true;
                wordConfigInfo.IsCusAddFile = true;
                CurrentBidderFileInfo.WordTemplateConfigList.Add(wordConfigInfo);
                ConfigInfoManager.UpdateTemplateConfigList(CurrentBidderFileInfo);
            }
        }


        /// <summary>
        /// 读取投标文件的数据到实体
        /// </summary>
        /// <param name="prjFileInfo"></param>
        public void ReadBidderData(BidderFileInfo prjFileInfo)
        {
            // Performs the same reads as ReadTenderData but without the evaluation lists and the
            // supplement flag.
            prjFileInfo.ClearData();
            prjFileInfo.ProjectBaseInfoList.ResetList(_baseDataReadService.GetProjectBaseInfos(prjFileInfo.XElementConfig));
            List<ValidateInfo> validates;
            prjFileInfo.ProjectInfoList.ResetList(_baseDataReadService.GetProjectInfos(prjFileInfo, out validates));
            prjFileInfo.ValidateList.AddRange(validates);
            List<TableValidate> tableVs;
            prjFileInfo.ProjectTableList.ResetList(_baseDataReadService.GetProjectTables(prjFileInfo.XElementConfig, prjFileInfo.ProjectInfoList, out tableVs, out validates));
            prjFileInfo.ValidateList.AddRange(validates);
            prjFileInfo.TableValidateList.AddRange(tableVs);
            prjFileInfo.SelectList.ResetList(_baseDataReadService.GetProjectSelectList(prjFileInfo));
            prjFileInfo.AttachmentFileTableId = _attachmentFileService.GetAttachmentFileTableId(prjFileInfo.XElementConfig);
            prjFileInfo.WordTemplateConfigList.ResetList(_baseDataReadService.GetWordTemplateConfigList(prjFileInfo));
        }


        /// <summary>
        /// 重新读取project数据
        /// </summary>
        /// <param name="prjFileInfo"></param>
        public void ReloadBaseData(BidderFileInfo prjFileInfo)
        {
            // Repeats ReadBidderData step for step, so a change to one usually needs the same
            // change in the other.
            prjFileInfo.ClearData();
            prjFileInfo.ProjectBaseInfoList.ResetList(_baseDataReadService.GetProjectBaseInfos(prjFileInfo.XElementConfig));
            List<ValidateInfo> validates;
            prjFileInfo.ProjectInfoList.ResetList(_baseDataReadService.GetProjectInfos(prjFileInfo, out validates));
            prjFileInfo.ValidateList.AddRange(validates);
            List<TableValidate> tableVs;
            prjFileInfo.ProjectTableList.ResetList(_baseDataReadService.GetProjectTables(prjFileInfo.XElementConfig, prjFileInfo.ProjectInfoList, out tableVs, out validates));
            prjFileInfo.ValidateList.AddRange(validates);
            prjFileInfo.TableValidateList.AddRange(tableVs);
            prjFileInfo.SelectList.ResetList(_baseDataReadService.GetProjectSelectList(prjFileInfo));
            prjFileInfo.AttachmentFileTableId = _attachmentFileService.GetAttachmentFileTableId(prjFileInfo.XElementConfig);
            prjFileInfo.WordTemplateConfigList.ResetList(_baseDataReadService.GetWordTemplateConfigList(prjFileInfo));
        }

        /// <summary>
        /// 读取Projectr基本信息配置
        /// </summary>
        /// <param name="elementConfig"></param>
        /// <param name="projectInfos"></param>
        public List<ProjectInfoTabParam> GetProjectInfoTabParamsData(XElement elementConfig, IList<ProjectNumberInfo> projectInfos)
        {
            // Passes straight through to the read service.
            return _baseDataReadService.GetProjectInfoTabParam(elementConfig, projectInfos);
        }

        /// <summary>
        /// 重新读取模板配置
        /// </summary>
        /// <param name="prjFileInfo"></param>
        public void ReloadWordTemplateList(BidderFileInfo prjFileInfo)
        {
            // Replaces only the Word config list and leaves every other list as it is.
            prjFileInfo.WordTemplateConfigList.ResetList(_baseDataReadService.GetWordTemplateConfigList(prjFileInfo));
        }

        /// <summary>
        /// 打开指定的文件
        /// </summary>
        /// <param name="filePath"></param>
        public  BidderFileInfo OpenTenderProject(string filePath)
        {
            // Each open builds a new entity whose BaseDir receives the unzipped files.
            // CurrentBidderFileInfo is neither read nor set here, so the caller decides whether to
            // make the result current.
            BidderFileInfo info = new BidderFileInfo(true);
            string dir = info.BaseDir;
            //必须解压到指定目录
            if (ZipHelper.UnZipFiles(filePath, dir, false))
            {
                info.OpenFilePath = filePath;
                // The file's own config, not the installed template's, becomes XElementConfig. Its
                // version attributes are the versions stored with the file.
                XElement templateXml = XElement.Load(dir + Consts.FILE_SRC_XML);
                info.XElementConfig = templateXml;
                info.BaseInfoConfig = ConfigInfoManager.HistoryBaseInfoData();
                info.TemplateFileType = (TemplateFileType)Helper.ToInt(XmlHelper.GetXmlAttributeValue(templateXml, Consts.XML_ATRRIBUTE_TEMPLATETYPE));
                info.TemplateTypeStr = XmlHelper.GetXmlAttributeValue(templateXml, Consts.XML_ATRRIBUTE_TYPE);
                //获取文件数据
                XElement extraTemplateXml = XElement.Load(dir + Consts.FILE_SRC_XML_DATA);
                // The custom-edit flag, creator version, edit-type flags and industry all come
                // from attributes of the data XML.
                info.IsCustEditTemplate = Helper.ToBool(XmlHelper.GetXmlAttributeValue(extraTemplateXml, Consts.XML_ATRRIBUTE_ISCUSTEDIT));
                string createSoftVersion = XmlHelper.GetXmlAttributeValue(extraTemplateXml, Consts.XML_ATRRIBUTE_CREATESOFTVERSION);
                // An empty stored creator version leaves the entity's default. The current version
                // is always set to the running assembly's version.
                if (!string.IsNullOrEmpty(createSoftVersion))
                {
                    info.CreateSoftVersion = createSoftVersion;
                }
                info.CurrentSoftVersion = Assembly.GetEntryAssembly().GetName().Version.ToString();
                info.IsNormalEditType = Helper.ToBool(XmlHelper.GetXmlAttributeValue(extraTemplateXml, Consts.XML_ATRRIBUTE_ISNORMALTYPE));
                info.IsEditTypeVisible = Helper.ToBool(XmlHelper.GetXmlAttributeValue(extraTemplateXml, Consts.XML_ATRRIBUTE_ISEDITVISIBLE));
                info.IndustryName = XmlHelper.GetXmlAttributeValue(extraTemplateXml, Consts.XML_ATRRIBUTE_INSUTRY);
                // Industry falls back first to the config's new-industry attribute, then, for
                // self-defined templates only, to a fixed name.
                if (string.IsNullOrEmpty(info.IndustryName) && templateXml.Attribute(Consts.XML_ATRRIBUTE_NEWINSUTRY) != null)
                {
                    info.IndustryName = XmlHelper.GetXmlAttributeValue(templateXml, Consts.XML_ATRRIBUTE_NEWINSUTRY);
                }
                //兼容以前
                if (string.IsNullOrEmpty(info.IndustryName) && info.TemplateFileType == TemplateFileType.SELFDEFINEDTEMPLATE)
                {
                    info.IndustryName = "装配式建筑";
                }
                if (!string.IsNullOrEmpty(XmlHelper.GetXmlAttributeValue(templateXml, Consts.XML_ATRRIBUTE_CONFIGNAME)))
                {
                    info.TemplateFileName = XmlHelper.GetXmlAttributeValue(templateXml, Consts.XML_ATRRIBUTE_CONFIGNAME);
                }
                else
                {
                    info.TemplateFileName = info.TemplateTypeStr;
                }
                //自定义配置文件检查是否存在 如果不存在在从保存的文件里还原
                string cusTemplatePath = "";
                // Self-defined templates use the installed custom template when its file exists,
                // and otherwise the copy stored inside the project. Built-in templates pass an
                // empty path.
                if (info.TemplateFileType == TemplateFileType.SELFDEFINEDTEMPLATE)
                {
                    // Throws CustomError when the template name would resolve outside the custom
                    // template directory.
                    CheckPathInDir(TemplateManager.CustTemplateBaseDir, TemplateManager.CustTemplateBaseDir + info.TemplateFileName);
                    cusTemplatePath = TemplateManager.CustTemplateBaseDir + info.TemplateFileName + Consts.FILE_EXTENSION;
                    if (!File.Exists(cusTemplatePath))
                    {
                        cusTemplatePath = dir + Consts.FILE_SRC_USERED_DIR + Consts.FILE_EXTENSION;
                    }
                }
                // These parsed values are the file's stored versions and go into the Current
                // fields. PrepareTemplateFile then loads the installed template and fills the
                // Config fields for the comparison below.
                decimal configV, configRichV, configMustV;
                var configVStr = XmlHelper.GetXmlAttributeValue(templateXml, Consts.XML_ATRRIBUTE_VERSION);
                decimal.TryParse(configVStr, out configV);
                decimal.TryParse(XmlHelper.GetXmlAttributeValue(templateXml, Consts.XML_ATRRIBUTE_RICHVERSION), out configRichV);
                decimal.TryParse(XmlHelper.GetXmlAttributeValue(templateXml, Consts.XML_ATRRIBUTE_MUSTVERSION), out configMustV);
                info.UpdateVersionInfo.CurrentUpdateVersion = configVStr;
                info.UpdateVersionInfo.CurrentRichUpdateVersion = configRichV;
                info.UpdateVersionInfo.CurrentMustUpdateVersion = configMustV;
                // Passes an empty version to PrepareFileTemplateFile.
                PrepareTemplateFile(info, cusTemplatePath, "");



                //检查是否有新配置
                bool isConfUpdated = FormatHelper.SortIdxCompare(info.UpdateVersionInfo.ConfigUpdateVersion, configVStr) ||
                    (info.UpdateVersionInfo.ConfigUpdateVersion == configVStr && info.UpdateVersionInfo.ConfigRichUpdateVersion > configRichV);
                // A must-change requires equal installed and stored version strings plus a higher
                // installed must version. Example: both strings '3', installed must 2 and stored
                // must 1; this gives BehindUpdate even if the rich version is also higher. When
                // SortIdxCompare alone is true, the result is VersionUpdate.
                bool isConfMustChange = info.UpdateVersionInfo.ConfigUpdateVersion == info.UpdateVersionInfo.CurrentUpdateVersion &&
                    info.UpdateVersionInfo.ConfigMustUpdateVersion > configMustV;
                // Custom-edited templates always end in the else branch, so they get NoUpdate.
                if (!info.IsCustEditTemplate && ( isConfUpdated || isConfMustChange))
                {
                    // Project infos and Word configs are read first, then ReadTenderData clears
                    // and reloads every list. UpdateType stays set on the returned entity so the
                    // caller can run the upgrade.
                    info.ClearData();
                    info.ProjectInfoList.ResetList(_baseDataReadService.GetProjectInfos(info, out _));
                    info.WordTemplateConfigList.ResetList(_baseDataReadService.GetWordTemplateConfigList(info));
                    info.UpdateType = isConfMustChange ? UpdateType.BehindUpdate : UpdateType.VersionUpdate;
                    ReadTenderData(info);
                    //返回给前端处理升级逻辑
                    return info;
                }
                else
                {
                    ReadTenderData(info);
                    info.UpdateType = UpdateType.NoUpdate;
                    return info;
                }
            }
            // Reached only when unzipping fails, so callers must check for null.
            return null;
        }

        /// <summary>
        /// 备份文件
        /// </summary>
        /// <param name="backupDir"></param>
        public void BuckupFile(string backupDir)
        {
            // The backup folder is created if it is missing.
            if (!Directory.Exists(backupDir))
            {
                Directory.CreateDirectory(backupDir);
            }
            // The backup name is the local time as yyyyMMddHHmmss, then '备份_', then the project
            // code made valid as a file name, then the open file's extension.
            string fileName = FileHelper.ToValidFileName(CurrentBidderFileInfo.ProjectCode);
            string extension =  Path.GetExtension(CurrentBidderFileInfo.OpenFilePath);
            string newPath = Path.Combine(backupDir, DateTime.Now.ToString("yyyyMMddHHmmss") + "备份_" + fileName + extension);
            // A random folder under the system temp path receives a copy of BaseDir, so deleting
            // Word files there leaves the working directory untouched.
            string backupTempDir = Path.GetTempPath() + Path.GetFileNameWithoutExtension(Path.GetRandomFileName());
            FileHelper.CopyDirectory(CurrentBidderFileInfo.BaseDir, backupTempDir, false);
            // Tender files drop FILE_SRC_BID_WORD and all other files drop FILE_SRC_TEMPLATE1
            // before zipping. Either step is skipped when the file is absent.
            if (CurrentBidderFileInfo.IsZb)//说明是招标文件
            {
                //删除模板文件
                string wordUrl = Path.Combine(backupTempDir, Consts.FILE_SRC_BID_WORD);
                if (File.Exists(wordUrl))
                {
                    FileHelper.DeleteFile(wordUrl);
                }
            }
            else
            {
                string wordUrl = Path.Combine(backupTempDir, Consts.FILE_SRC_TEMPLATE1);
                if (File.Exists(wordUrl))
                {
                    FileHelper.DeleteFile(wordUrl);
                }
            }
            // Zips the temp copy to the backup path, then removes the temp folder.
            ZipHelper.ZipFiles(backupTempDir, newPath, true, true);
            FileHelper.DeleteFileByDirectory(new DirectoryInfo(backupTempDir));
        }

        /// <summary>
        /// 解压模板压缩包
        /// </summary>
        /// <param name="prjFileInfo"></param>
        /// <param name="fileVersion"></param>
        public string UnZipZbTemplateFile(BidderFileInfo prjFileInfo, string fileVersion)
        {

            // The chosen base path, without extension, names both the archive and the folder it
            // unpacks into.
            string projectTemplatePath = AppDomain.CurrentDomain.BaseDirectory + @"Business\Word\Template\" + prjFileInfo.TemplateFileName;
            // Self-defined templates ignore fileVersion and use the custom template directory.
            if (prjFileInfo.TemplateFileType == TemplateFileType.SELFDEFINEDTEMPLATE)
            {
                projectTemplatePath = TemplateManager.CustTemplateBaseDir + prjFileInfo.TemplateFileName;
            }
            else if (File.Exists(projectTemplatePath + fileVersion + Consts.FILE_EXTENSION))
            {
                // An exact name-plus-version archive is tried first.
                projectTemplatePath += fileVersion;
            }
            else
            {
                // Otherwise each file in the template folder whose full path starts with the base
                // has its suffix parsed as a decimal. Example: T1, T3 and T5 with fileVersion 2
                // give 1, 3 and 5; since one is at least 2, the highest, 5, is appended. With only
                // T1 present, no suffix is appended.
                var versionV = Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory + @"Business\Word\Template\").Where(x => x.StartsWith(projectTemplatePath))
                    .Select(x => Helper.ToDecimal(x.Replace(projectTemplatePath, "").Replace(Consts.FILE_EXTENSION, "")))
                    .ToList();
                if (versionV.Any(x => x >= Helper.ToDecimal(fileVersion)))
                {
                    var ver = versionV.Max().ToString();
                    if (File.Exists(projectTemplatePath + ver + Consts.FILE_EXTENSION))
                    {
                        projectTemplatePath += ver;
                    }
                }
            }
            // Throws CustomError when the final path resolves outside its template directory,
            // before the existence check runs.
            CheckPathInDir(prjFileInfo.TemplateFileType == TemplateFileType.SELFDEFINEDTEMPLATE
                    ? TemplateManager.CustTemplateBaseDir
                    : AppDomain.CurrentDomain.BaseDirectory + @"Business\Word\Template\",
                projectTemplatePath);
            // Throws when no archive exists for the chosen name.
            if (!File.Exists(projectTemplatePath + Consts.FILE_EXTENSION))
            {
                throw new CustomError("程序异常，找不到模板文件:" + prjFileInfo.TemplateFileName);
            }
            // Unpacks into a folder named like the archive without its extension, and returns that
            // folder's path.
            ZipHelper.UnZipFiles(projectTemplatePath + Consts.FILE_EXTENSION, projectTemplatePath, true);
            return projectTemplatePath;
        }

        /// <summary>
        /// 创建数据Xml文件
        /// </summary>
        /// <param name="prjFile"></param>
        public void CreateDataXml(BidderFileInfo prjFile)
        {
            // Writes only the data XML, not the project file.
            _baseDataWriteService.SaveDataToXml(prjFile);
        }

        /// <summary>
        /// 读取附件数据
        /// </summary>
        /// <param name="prjFileInfo"></param>
        public void LoadAttachmentFileData(BidderFileInfo prjFileInfo)
        {
            // Passes the entity to the attachment service, which reads the attachment list into
            // it.
            _attachmentFileService.ReadAttachmentFileList(prjFileInfo);
        }

        /// <summary>
        /// 加载表单配置数据
        /// </summary>
        /// <param name="configEle"></param>
        /// <param name="prjInfos"></param>
        /// <param name="table"></param>
        public void ReloadTableDefaultData(XElement configEle, IList<ProjectNumberInfo> prjInfos, ProjectTable table)
        {
            // Passes straight through to the read service for one table.
            _baseDataReadService.ReloadTableDefaultData(configEle, prjInfos, table);
        }

        /// <summary>
        /// 准备文件配置文件
        /// </summary>
        /// <param name="projectInfo"></param>
        /// <param name="custTemplateFilePath"></param>
        /// <param name="version"></param>
        public static void PrepareTemplateFile(BidderFileInfo projectInfo, string custTemplateFilePath, string version)
        {
            // Fills only the Config version fields and leaves the Current fields as the caller set
            // them.
            string templateDir = AppDomain.CurrentDomain.BaseDirectory + @"Business\Word\Template\";
            // Throws when the template name would resolve outside the application's template
            // folder.
            CheckPathInDir(templateDir, templateDir + projectInfo.TemplateFileName);
            ConfigInfoManager.PrepareFileTemplateFile(projectInfo.TemplateFileName, custTemplateFilePath, version);
            var configEle = ConfigInfoManager.GetConfigXml(projectInfo.TemplateFileName);
            decimal configV, configRichV, configMustV;
            // Parsed the same way as at creation: the raw version string, plus decimals that fall
            // back to 0 when missing or unparsable.
            var configVStr = XmlHelper.GetXmlAttributeValue(configEle, Consts.XML_ATRRIBUTE_VERSION);
            decimal.TryParse(XmlHelper.GetXmlAttributeValue(configEle, Consts.XML_ATRRIBUTE_VERSION), out configV);
            decimal.TryParse(XmlHelper.GetXmlAttributeValue(configEle, Consts.XML_ATRRIBUTE_RICHVERSION), out configRichV);
            decimal.TryParse(XmlHelper.GetXmlAttributeValue(configEle, Consts.XML_ATRRIBUTE_MUSTVERSION), out configMustV);
            projectInfo.UpdateVersionInfo.ConfigUpdateVersion = configVStr;
            projectInfo.UpdateVersionInfo.ConfigRichUpdateVersion = configRichV;
            projectInfo.UpdateVersionInfo.ConfigMustUpdateVersion = configMustV;
        }

        /// <summary>
        /// Resolves both paths to full form and requires the target to start with the base plus a
        /// trailing separator, ignoring case. An empty base means the current directory. Example:
        /// base C:\T and path C:\T\..\X resolve to C:\T\ and C:\X, so it throws. The added
        /// separator also rejects C:\T2 as being inside C:\T.
        /// </summary>
        private static void CheckPathInDir(string baseDir, string path)
        {
            string basePath = Path.GetFullPath(string.IsNullOrEmpty(baseDir) ? "." : baseDir)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            if (!Path.GetFullPath(path).StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
            {
                throw new CustomError("模板文件路径无效:" + path);
            }
        }

        #endregion
    }
}
