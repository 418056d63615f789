/*
 * Specializes the shared main view-model business base for one bid area: it upgrades old project
 * files, loads a BidderFileInfo's fields, tables and attachments, reuses values from a saved bid
 * archive, saves edits and imports tender data. ReadProjectDataFormFile asks the user for an
 * archive and unzips it to a new temp folder. It builds fields and tables from the current
 * version's BidderData.xml template, then fills them from a same-name template.xml or from the
 * archive's own BidderData.xml. ImportTenderData copies tender values onto fields by name and
 * adjusts the consortium, evaluation-mode and YZD tables. It then refreshes every linked Word
 * document and writes the data XML. Most work is delegated to manager singletons and static
 * helpers, which share ProjectFileManager.CurrentBidderFileInfo and the StaticObj Word caches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Newtonsoft.Json;
using System.Windows.Forms;
using FileVerification.WPF.ViewModelBase.Common;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.Business.DataManager;
using FileVerification.Business.ProjectReuse;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.Business.Interface;
using Caliburn.Micro;
using FileVerification.Business;
using FileVerification.WPF.ViewModelBase;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Xml;

namespace FileVerification.WPF.Bid.ViewModel.Areas.IxreRa.VmBuss
{
    /// <summary>
    /// Holds no state of its own; every override works on the BidderFileInfo passed in or on the
    /// manager singletons.
    /// </summary>
    public class MainVmBuss_IxreRa : MainVmBussBase
    {
        public MainVmBuss_IxreRa(IWindowManager windowManager, IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        {
        }

        /// <summary>
        /// Only UpdateType.VersionUpdate is handled, by upgrading the old archive and then
        /// rereading the bidder data so the in-memory values match the file again. It returns true
        /// only then; any other update type returns false and changes nothing.
        /// </summary>
        public override bool UpdateFile(BidderFileInfo prjFileInfo)
        {
            if (prjFileInfo.UpdateType == UpdateType.VersionUpdate)
            {
                UpgradeOldArchives(prjFileInfo, false);
                // 模板升级由不识别的标签信息写入，导致原始信息丢失，所有需要重新读一次文件
                ProjectFileManager.Instance.ReadBidderData(prjFileInfo);
                return true;
            }
            return false;
        }

        /// <summary>
        /// SetSupplementTenderValue must run last, because it reads ProjectInfoList, which the
        /// first step loads. It also saves the config XML and resets change flags after all loading
        /// is done.
        /// </summary>
        public override void LoadData(BidderFileInfo bidderFile, bool isNewFile)
        {
            // 加载工程数据集合
            ProjectInfoManager.LoadProjectNumberData(bidderFile);
            // 加载一览表集合
            ProjectTableManager.LoadProjectTableData(bidderFile);
            // 设置当前显示的数据集合 & 显示的列
            ProjectTableManager.SetProjectTableColShowInEdit(bidderFile);
            // 加载附件 按表分类
            ProjectFileManager.Instance.LoadAttachmentFileData(bidderFile);
            // 判断 是否为补遗文件
            this.SetSupplementTenderValue(bidderFile);
        }

        /// <summary>
        /// IsSupplementTender becomes true only when the field's value is exactly "是", and false
        /// for any other value. If the field is missing, the flag keeps whatever value it had
        /// before.
        /// </summary>
        private void SetSupplementTenderValue(BidderFileInfo bidderFile)
        {
            var pValue = bidderFile.ProjectInfoList.FirstOrDefault(p => p.Name == ProjectNumberNames.IsSupplementTender);

            if (pValue != null)
            {
                bidderFile.IsSupplementTender = pValue.Value == "是";
            }

            // XElementConfig is written to BaseDir plus a backslash plus BidderDataXmlName, so the
            // file on disk reflects the config as just loaded.
            bidderFile.XElementConfig.Save(bidderFile.BaseDir + "\\" + StaticObj.BidderDataXmlName);
            // Clearing IsValueChange on every field marks the loaded values as unedited, so later
            // saves do not count them as changes.
            foreach (var item in bidderFile.ProjectInfoList)
            {
                item.IsValueChange = false;
            }
        }

        /// <summary>
        /// 从已有文件中读取数据
        /// </summary>
        /// <returns></returns>
        public override bool ReadProjectDataFormFile(out ThreadSafeObservableCollection<ProjectNumberInfo> prjInfos, out ThreadSafeObservableCollection<ProjectTable> tables,out string unzipDir, out string errorMsg)
        {
            // All out values are assigned first, so every return path, including a cancelled
            // dialog or a failed unzip, hands back empty values.
            unzipDir = string.Empty;
            errorMsg = string.Empty;
            prjInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>();
            tables = new ThreadSafeObservableCollection<ProjectTable>();

            // Working collections that the reuse builders fill; the caller only receives filtered
            // subsets of allPrjInfo and allTable.
            var allPrjInfo = new ThreadSafeObservableCollection<ProjectNumberInfo>();
            var allTable = new ThreadSafeObservableCollection<ProjectTable>();
            var allFieldName = new ThreadSafeObservableCollection<ValidateInfo>();
            var allDefaultChecked = new ThreadSafeObservableCollection<SelectInfo>();

            OpenFileDialog op = new OpenFileDialog();
            op.Filter = StaticObj.bidfile + "|*.bffc;*.bfjz";//定义类型; 
            if (op.ShowDialog() == DialogResult.OK)
            {
                var newTables = new List<TableValidate>();
                var file1 = op.FileName;
                if (File.Exists(file1))
                {
                    var extension = Path.GetExtension(file1).ToLower();
                    string sameAsFilePath = string.Empty;
                    string xbfDataFile = string.Empty;
                    string xbfFilePath = string.Empty;
                    // Each call extracts into a new GUID-named folder under the application's Temp
                    // directory. The path is returned through unzipDir, and this method does not
                    // delete the folder.
                    string tempDir = AppDomain.CurrentDomain.BaseDirectory + "Temp\\" + Guid.NewGuid().ToString() + "\\";

                    // If unzipping fails, control falls through to return false with unzipDir
                    // still empty.
                    if (ZipHelper.UnZipFiles(file1, tempDir, false))
                    {
                        unzipDir = tempDir;
                        bool isBidFile = false;
                        // For .bffc and .bfjz archives, the root of BidFile.xbf must have a
                        // FileType equal to the 投标文件 enum name. The archive's BidderData.xml is
                        // kept as the value source for older formats.
                        if (extension == ".bffc" || extension == ".bfjz")
                        {
                            xbfFilePath = tempDir + "BidFile.xbf";
                            isBidFile = XmlHelper.GetXmlAttributeValue(XDocument.Load(xbfFilePath).Root, "FileType") == TemplateFileType.投标文件.ToString();

                            xbfDataFile = tempDir + "BidderData.xml";
                        }
                        else if (extension == ".bfzb")
                        {
                            // A .bfzb archive is accepted without a FileType check.
                            isBidFile = true;

                             // Its value source is the first file under BidderDatas whose
                             // lower-cased name ends in template.xml, or null if there is none.
                             sameAsFilePath = Directory.GetFiles(tempDir + "\\BidderDatas").Where(x => x.ToLower().EndsWith("template.xml")).FirstOrDefault();
                        }

                        if (!isBidFile)
                        {
                            errorMsg = "该文件不允许复用";
                            return false;
                        }

                        if (isBidFile)
                        {
                            // Whatever the archive holds, the structure is rebuilt from the
                            // BidderData.xml template for the current file's update version.
                            // Reused values are therefore mapped onto the current field and table
                            // layout.
                            xbfFilePath = Path.Combine(ConfigInfoManager.PrepareFileTemplateFile("BidderDatas", "", ProjectFileManager.CurrentBidderFileInfo.UpdateVersionInfo.CurrentUpdateVersion), "BidderData.xml");
                        }

                        // 建设项目信息复用
                        if (!string.IsNullOrEmpty(xbfFilePath))
                        {
                            // ProjectInfosBuild fills allPrjInfo and allFieldName and returns an
                            // XML node. The table build and the SelectedData lookup below both
                            // work from that node.
                            var newInfoForPccName = ProjectReuseManager.ProjectInfosBuild(allPrjInfo, allFieldName, xbfFilePath);

                            // 一览表信息复用
                            ProjectReuseManager.ProjectTablesBuild(allTable, allFieldName, newTables, newInfoForPccName);

                            // A same-name template.xml, set only in the .bfzb branch, takes
                            // priority. Otherwise values are read from the archive's
                            // BidderData.xml as older versions did.
                            if (!string.IsNullOrEmpty(sameAsFilePath))
                            {
                                var asFileObj = XDocument.Load(sameAsFilePath);

                                // 建设项目信息 同名复用
                                ProjectReuseManager.ProjectInfoCmpt(allPrjInfo, allFieldName, asFileObj);

                                // 一览表信息 同名复用
                                ProjectReuseManager.ProjectTableFieldCmpt(allTable, asFileObj, true);
                            }
                            else if (!string.IsNullOrEmpty(xbfDataFile))
                            {
                                // 兼容以前版本
                                ProjectInfoManager.GetAllModel(xbfDataFile, allPrjInfo);
                                ProjectInfoManager.GetProjectTableList(xbfDataFile, allTable);
                            }

                            // Matches Data elements that have any attribute whose local name is Id
                            // and whose value is SelectedData, whatever namespace the attribute is
                            // in.
                            var selectElements = newInfoForPccName.XPathSelectElements("//Data[@*[local-name()='Id' and .='SelectedData']]").ToList();
                            if (selectElements != null && selectElements.Count > 0)
                            {
                                ProjectReuseManager.SelectListUpdate(allDefaultChecked, selectElements);
                            }

                            // Only fields with a non-empty value are offered, and the
                            // IsAcceptConsortium field is always left out.
                            if (isBidFile)
                            {
                                //查表选择
                                prjInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>(allPrjInfo.Where(x => !string.IsNullOrEmpty(x.Value) && x.Name != ProjectNumberNames.IsAcceptConsortium).ToList());
                                foreach (ProjectNumberInfo p in prjInfos)
                                {
                                    ProjectReuseManager.FormatProjectInfoValue(p);
                                }
                                // Tables with null or empty TabRows are dropped. Each row of a
                                // kept table starts selected, gets PrjTable pointing to its table,
                                // and has its cell values formatted.
                                tables = new ThreadSafeObservableCollection<ProjectTable>(allTable.Where(x => x.TabRows != null && x.TabRows.Count > 0).ToList());

                                foreach (var t in tables)
                                {
                                    t.IsShowSelect = true;
                                    foreach (var row in t.TabRows)
                                    {
                                        row.IsSelected = true;
                                        row.PrjTable = t;
                                        foreach (var f in row.TabRows.Values)
                                        {
                                            ProjectReuseManager.FormatProjectSpecializedInfoValue(f);
                                        }

                                    }
                                }
                            }
                            else
                            {
                                var wordFilePath = AppDomain.CurrentDomain.BaseDirectory + "WordData\\风草-等额招标法定代表人委托书.docx";
                                if (File.Exists(wordFilePath))
                                {
                                    // 读取word模板内的码值
                                    var wordGuidCache = ProjectReuseManager.GetSameWordFieldName(prjInfos, allPrjInfo, wordFilePath);
                                    // The JSON round trip produces new table objects, so clearing
                                    // their rows below leaves the open file's ProjectTableList
                                    // untouched.
                                    var wordTableList = JsonHelper.Deserialize<List<ProjectTable>>(JsonHelper.Serialize(ProjectFileManager.CurrentBidderFileInfo.ProjectTableList.ToList()));
                                    foreach (var item in wordTableList)
                                    {
                                        // Every copied table ends with an empty, non-null row
                                        // collection, which serves as the mapping target.
                                        if (item.TabRows != null)
                                        {
                                            item.TabRows.Clear();
                                        }
                                        else
                                        {
                                            item.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                                        }
                                    }
                                    ProjectReuseManager.ProjectTableMapperDic(tables, allTable, wordGuidCache, new ThreadSafeObservableCollection<ProjectTable>(wordTableList));
                                }
                            }
                        }

                        // Visibility is applied against the current file even when prjInfos ends
                        // up empty.
                        ProjectInfoManager.SetProjectInfoVisible(ProjectFileManager.CurrentBidderFileInfo, prjInfos);
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Saves specTables when given, otherwise every table in the edit info. The returned list
        /// is dirtyFields, which nothing here adds to, so it comes back empty.
        /// </summary>
        public override List<string> SaveProjectTable(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo, IList<ProjectTable> specTables = null)
        {
            IList<ProjectTable> tableList = specTables != null ? specTables : projectEditInfo.AllProjectTableList;

            var dirtyFields = new List<string>();

            prjFileInfo.SaveEditProjectTable(tableList);

            return dirtyFields;
        }

        /// <summary>
        /// Saves field values first, then reloads the Word templates if any catalog ids need it,
        /// then saves the tables.
        /// </summary>
        public override void SaveProjectInfo(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo, out List<string> editPrjInfoIds, out List<string> editTableIds)
        {
            editPrjInfoIds = new List<string>();
            editTableIds = new List<string>();

            // 保存更改项目编辑框中的值(也可以验证数据合法性)
            var ids = prjFileInfo.SaveEditProjectNumberInfo(projectEditInfo.AllProjectNumberList);
            editPrjInfoIds.AddRange(ids);
            // The template reload happens before LoadWordTemplateList, so the Word editor's list
            // is built from the reloaded templates.
            if (projectEditInfo.NeedReloadWordCatalogIds.Count > 0)
            {
                ProjectFileManager.Instance.ReloadWordTemplateList(prjFileInfo);
                WordEditViewModel wordEditViewModel = ViewModelExtensions.GetVM<WordEditViewModel>();
                wordEditViewModel.LoadWordTemplateList(projectEditInfo.NeedReloadWordCatalogIds);
            }
            var editIds = SaveProjectTable(prjFileInfo, projectEditInfo);
            editPrjInfoIds.AddRange(editIds);

            // Lists each distinct Id of tables still flagged IsValueChange after the save.
            editTableIds.AddRange(projectEditInfo.AllProjectTableList.Where(x => x.IsValueChange).Select(x => x.Id).Distinct());
        }
        /// <summary>
        /// 保存复用信息
        /// </summary>
        public override void SaveProjectReuseInfo(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo)
        {
            // 保存更改项目编辑框中的值(也可以验证数据合法性)
            prjFileInfo.SaveEditProjectNumberInfo(projectEditInfo.AllProjectNumberList);
            // Follows the same steps as SaveProjectInfo, but discards the ids of changed fields
            // and tables.
            if (projectEditInfo.NeedReloadWordCatalogIds.Count > 0)
            {
                ProjectFileManager.Instance.ReloadWordTemplateList(prjFileInfo);
                WordEditViewModel wordEditViewModel = ViewModelExtensions.GetVM<WordEditViewModel>();
                wordEditViewModel.LoadWordTemplateList(projectEditInfo.NeedReloadWordCatalogIds);
            }
            SaveProjectTable(prjFileInfo, projectEditInfo);
        }

        /// <summary>
        /// Looks only in the fbj subfolder. It first returns any file, of any extension, whose
        /// upper-cased full path contains "ZB" after position 0. For example, C:\x\fbj\a_zb.xml
        /// matches. Otherwise it returns the first .xml file, or null if there is none.
        /// </summary>
        public static string GetZbXmlFile(string fileFolder)
        {
            // 存在分包件招标文件
            if (Directory.Exists(fileFolder + "\\fbj"))
            {
                foreach (var fbjfileFolder in Directory.EnumerateFiles(fileFolder + "\\fbj"))
                {
                    if (fbjfileFolder.ToUpper().LastIndexOf("ZB") > 0)
                    {
                        return fbjfileFolder;
                    }
                }
                // 如果没有带“zb”的xml则用第一份xml获取开标信息
                return Directory.EnumerateFiles(fileFolder + "\\fbj", "*.xml").FirstOrDefault();
            }
            // A missing fbj folder is treated as an invalid tender package and raises CustomError.
            throw new CustomError("招标文件解压文件内未查找到xml开标数据文件");
        }

        /// <summary>
        /// 根据招标文件集合初始化工程数据集合
        /// </summary>
        /// <returns></returns>
        public override void ImportTenderData(XmlDocument zbXml, BidderFileInfo currentPrjFile)
        {
            // Tender values are matched to fields by Name, and the first tender entry with that
            // name wins. Fields without a match keep their value, and tender entries without a
            // matching field are ignored.
            var tenderPrjInfos = ProjectInfoManager.GetTenderFileInfo(zbXml, currentPrjFile.ValidateList);
            // 所有编辑框集合
            if (currentPrjFile.ProjectInfoList == null) currentPrjFile.ProjectInfoList = new ThreadSafeObservableCollection<ProjectNumberInfo>();

            #region 导入值类型的变量
            foreach (var bidInfo in currentPrjFile.ProjectInfoList)
            {
                var zbMod = tenderPrjInfos.FirstOrDefault(p => p.Name == bidInfo.Name); ;
                if (zbMod != null)
                {
                    bidInfo.Value = zbMod.Value;
                }
            }
            #endregion

            #region 特殊值的变量处理
            // If consortiums are not accepted, the field is hidden and its value is cleared.
            // Otherwise it is shown and its value is derived from the ZBHL_DWDRJSG table rather
            // than from the tender.
            var acceptConsortiumModel = currentPrjFile.ProjectInfoList.FirstOrDefault(p => p.Name == ProjectNumberNames.IsAcceptConsortium);
            if (acceptConsortiumModel != null && !currentPrjFile.IsAcceptConsortium)
            {
                acceptConsortiumModel.IsHide = true;
                acceptConsortiumModel.Value = "";
            }
            else if (acceptConsortiumModel != null)
            {
                acceptConsortiumModel.IsHide = false;

                // More than one row in ZBHL_DWDRJSG sets "是". One row, no rows, or a missing table
                // sets "否".
                if (currentPrjFile.ProjectTableList.Any(x => x.Code == "ZBHL_DWDRJSG" && x.TabRows != null && x.TabRows.Count > 1))
                {
                    acceptConsortiumModel.Value = "是";
                }
                else
                {
                    acceptConsortiumModel.Value = "否";
                }
            }
            #endregion

            #region 附件表 标识tableId
            // Reads TableId from the first Table element in the config whose Id attribute is
            // AttachmentFile.
            currentPrjFile.AttachmentFileTableId = currentPrjFile.XElementConfig.Elements("Table").FirstOrDefault(t => t.Attribute("Id") != null && t.Attribute("Id").Value == "AttachmentFile").Attribute("TableId").Value;
            #endregion

            #region 处理评标方式
            var zbMode = zbXml.SelectSingleNode("root/ZB_EVAL_WAY");
            var fixChooseMode = currentPrjFile.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == ProjectNumberNames.PCC_CHOOSE_MODE);
            if (zbMode != null && fixChooseMode != null)
            {
                // ZB_EVAL_WAY text of exactly "是" stores "是", and any other text stores "否".
                // Nothing changes if either the node or the field is missing.
                fixChooseMode.Value = zbMode.InnerText == "是" ? "是" : "否";
            }
            var fromMode = ViewModelExtensions.GetVM<WordEditViewModel>();

            // 取值的变量值
            var foubj = currentPrjFile.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == ProjectNumberNames.FU_NUB_J);
            var foubd = currentPrjFile.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == ProjectNumberNames.FU_NUB_B);

            // A FU_NUB_J value of MODE1 selects YZD_3, YZD_4, YZD_5 and YZD_7, and any other value
            // selects YZD_6, YZD_7 and YZD_8. FU_NUB_B then adds YZD_2 for DOCUMEN or YZD_1 for
            // ATTACHMENT. For example, MODE1 with ATTACHMENT clears YZD_1, 3, 4, 5 and 7.
            if (foubj != null)
            {
                var tableIds = new List<string>();

                if (foubj.Value == "MODE1")
                {
                    tableIds.AddRange(new string[] { "YZD_3", "YZD_4", "YZD_5", "YZD_7" });
                }
                else
                {
                    tableIds.AddRange(new string[] { "YZD_6", "YZD_7", "YZD_8" });
                }

                if (foubd != null && foubd.Value == "DOCUMEN")
                {
                    tableIds.Add("YZD_2");
                    var attTable = currentPrjFile.ProjectTableList.FirstOrDefault(x => x.Bookmark == "开标一览表（封闭式）__风草");

                    if (attTable != null)
                    {
                        // Default rows are reloaded from the config before formatting, so the
                        // table's values are formatted from the project fields as they stand after
                        // the import above.
                        ProjectFileManager.Instance.ReloadTableDefaultData(currentPrjFile.XElementConfig, currentPrjFile.ProjectInfoList, attTable);
                        ProjectInfoManager.SetTableFormatValue(attTable, currentPrjFile.ProjectInfoList, currentPrjFile.ValidateList);
                    }
                }
                else if (foubd != null && foubd.Value == "ATTACHMENT")
                {
                    tableIds.Add("YZD_1");
                    var attTable = currentPrjFile.ProjectTableList.FirstOrDefault(x => x.Bookmark == "开标一览表（封闭式）__2.3");
                    if (attTable != null)
                    {
                        ProjectFileManager.Instance.ReloadTableDefaultData(currentPrjFile.XElementConfig, currentPrjFile.ProjectInfoList, attTable);
                        ProjectInfoManager.SetTableFormatValue(attTable, currentPrjFile.ProjectInfoList, currentPrjFile.ValidateList);
                    }
                }

                // ToList takes a snapshot before rows are cleared. Tables that are already empty
                // are left as they are and are not marked changed.
                foreach (var table in currentPrjFile.ProjectTableList.Where(x => tableIds.Contains(x.Id)).ToList())
                {
                    if (table.TabRows != null && table.TabRows.Count > 0)
                    {
                        table.TabRows.Clear();
                        table.IsValueChange = true;
                    }
                }
            }
            #endregion

            // The template list is reloaded here so the document paths and link settings below
            // reflect the imported values.
            ProjectFileManager.Instance.ReloadWordTemplateList(currentPrjFile);

            // Each distinct DocumentUrl is processed once, however many templates share it.
            var wordFilePaths = currentPrjFile.WordTemplateConfigList.GroupBy(x => x.DocumentUrl).Select(x => x.Key).ToList();

            foreach (var wordFilePath in wordFilePaths)
            {
                Dictionary<string, string> linkWords = new Dictionary<string, string>();
                // A template with TemplateLinkId maps TemplateBookmark, or BookMark when that is
                // null, to BaseDir plus TemplateUrl; otherwise the second link pair is used.
                // Dictionary.Add throws if two templates produce the same key. The map does not
                // depend on wordFilePath, so the same map is built for every document.
                foreach (var template in currentPrjFile.WordTemplateConfigList.Where(x => !string.IsNullOrEmpty(x.TemplateLinkId) || !string.IsNullOrEmpty(x.TemplateLinkId2)))
                {
                    if (!string.IsNullOrEmpty(template.TemplateLinkId))
                    {
                        linkWords.Add(template.TemplateBookmark ?? template.BookMark, currentPrjFile.BaseDir + template.TemplateUrl);
                    }
                    else if (!string.IsNullOrEmpty(template.TemplateLinkId2))
                    {
                        linkWords.Add(template.TemplateBookmark2 ?? template.BookMark, currentPrjFile.BaseDir + template.TemplateUrl2);
                    }
                }
                // Each document is switched using the validate list, the link map and the shared
                // StaticObj caches.
                fromMode.WordOperate.DynamicSwitchWord(
                    currentPrjFile.BaseDir + wordFilePath,
                    currentPrjFile.ValidateList,
                    linkWords,
                    StaticObj.WordTextFieldValueCache,
                    StaticObj.WordCheckBoxValueCache,
                    StaticObj.WordTextFieldEmptyValueCache,
                    StaticObj.WordTableCache,
                    StaticObj.DiabledWordFields,
                    StaticObj.SyncCanEditWordFieldDict);
            }

            // The data XML is written last, after all field, table and Word changes above have
            // been applied.
            ProjectFileManager.Instance.CreateDataXml(currentPrjFile);
        }

        /// <summary>
        /// This area needs no extra work after a DY update.
        /// </summary>
        public override void AfterUpdateDY(BidderFileInfo prjFileInfo)
        {
        }
    }
}
