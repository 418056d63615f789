/*
 * Drives the project file workflow for one area: upgrading an opened file to a newer template,
 * loading its data, importing reuse archives and saving edited project data back. UpdateFile and
 * LoadData prepare a BidderFileInfo, and LoadData ends with InitBidderFileData, which rebuilds the
 * evaluation lists and refills the shared StaticObj word-field collections.
 * ReadProjectDataFormFile unzips a user-chosen archive into a temporary folder and builds the
 * project entries and tables to offer for reuse. SaveProjectInfo and SaveProjectReuseInfo write an
 * edit session back into the file, and both call SaveProjectTable so that a changed table "12.3"
 * also rewrites its dependent project entry.
 */
using FileVerification.Business.DataManager;
using FileVerification.Business.Interface;
using FileVerification.Business.ProjectReuse;
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase;
using Caliburn.Micro;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using System.Xml.XPath;
using FileVerification.EnvironmentUtil.BaseEnv.Areas.IxreRa;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Common;

namespace FileVerification.WPF.ViewModel.Areas.IxreRa.VmBuss
{
    /// <summary>
    /// Area-specific subclass of MainVmBussBase; the window manager and message box service are
    /// only handed to the base class.
    /// </summary>
    public class MainVmBuss_IxreRa : MainVmBussBase
    {
        public MainVmBuss_IxreRa(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(windowManager, messageBoxService)
        {
        }
        /// <summary>
        /// 更新文件
        /// </summary>
        /// <param name="prjFileInfo"></param>
        /// <returns></returns>
        public override bool UpdateFile(BidderFileInfo prjFileInfo)
        {
            // A version update asks the user before upgrading, while a behind update upgrades
            // without asking; any other update type falls through and returns false.
            if (prjFileInfo.UpdateType == UpdateType.VersionUpdate)
            {
                // The opened file itself is the source of the backup copy made before the upgrade.
                var filePath = prjFileInfo.OpenFilePath;
                var ctrUpdateVersionContent = string.Empty;
                // The prompt shows the configured template version, and the whole upgrade path
                // depends on the user choosing Yes.
                if (MessageBoxService.YesNo("发现新版模板,版本号为" + prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion + @",并更新该文件【" + ctrUpdateVersionContent))
                {
                    // Writes a backup next to the original as name_timestamp.ext, overwriting any
                    // file of that name. It is taken before UpgradeOldArchives so the pre-upgrade
                    // content is kept.
                    File.Copy(filePath, Path.GetDirectoryName(filePath) + "\\" + Path.GetFileNameWithoutExtension(filePath) + "_" + DateTime.Now.ToString("yyyyMMddhhmmss") + Path.GetExtension(filePath), true);   
                    // The upgrade must run before ReadTenderData, so the tender data is read from
                    // the already upgraded archive.
                    UpgradeOldArchives(prjFileInfo);

                    // Rereads the tender data from the upgraded file so the in-memory model
                    // matches the disk; true tells the caller that the file changed.
                    ProjectFileManager.Instance.ReadTenderData(prjFileInfo);
                    return true;
                }
                else
                {
                    //选择继续模式，此时设置为当前版本
                    ProjectFileManager.PrepareTemplateFile(prjFileInfo, "", prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion);

                    //若均为必须升级版本，则继续升级
                    if (prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion == prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion && prjFileInfo.UpdateVersionInfo.ConfigMustUpdateVersion > prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion)
                    {
                        // Declining is overridden when only the mandatory version is behind. For
                        // example, with config and current version both 3, config mandatory 2 and
                        // current mandatory 1, the file is still upgraded and true is returned.
                        UpgradeOldArchives(prjFileInfo);
                        // Same reread as the accepted path, so the caller gets fresh data either
                        // way.
                        ProjectFileManager.Instance.ReadTenderData(prjFileInfo);
                        return true;
                    }

                }
            }
            else if (prjFileInfo.UpdateType == UpdateType.BehindUpdate)
            {
                //旧版升为新版
                UpgradeOldArchives(prjFileInfo);
                // A behind update never asks the user and always upgrades, rereads and reports a
                // change.
                ProjectFileManager.Instance.ReadTenderData(prjFileInfo);
                return true;
            }
            // Reached for other update types, or when the user declines and no mandatory upgrade
            // is pending; the file is left unchanged.
            return false;
        }


        /// <summary>
        /// 加载数据
        /// </summary>
        /// <param name="bidderFile"></param>
        /// <param name="isNewFile"></param>
        public override void LoadData(BidderFileInfo bidderFile, bool isNewFile)
        {
            // The steps run in order: project entries, then tables, then attachments, and only
            // then InitBidderFileData, which reads ProjectInfoList and ValidateList filled by
            // these loads.
            ProjectInfoManager.LoadProjectNumberData(bidderFile);
            ProjectTableManager.LoadProjectTableData(bidderFile);
            ProjectFileManager.Instance.LoadAttachmentFileData(bidderFile);
            // Rebuilds the evaluation lists and the shared StaticObj field sets, and also saves
            // config.xml.
            InitBidderFileData(bidderFile);
            // A new file has no saved data xml yet, so the technical evaluation values are loaded
            // only for an existing file.
            if (!isNewFile)
            {
                EvaluateInfoManager.LoadTechEvaluateInfoFormDataXml(bidderFile);
            }
        }

        /// <summary>
        /// 初始化评审项及文档渲染数据
        /// </summary>
        /// <param name="bidderFile"></param>
        private void InitBidderFileData(BidderFileInfo bidderFile)
        {
            // 是否为补充标
            var swbNumber = bidderFile.ProjectInfoList.FirstOrDefault(p => p.Name == "标书类型");
            // If no entry has that name, IsSupplementTender keeps whatever value it already had.
            if (swbNumber != null)
            {
                // Only the exact value "补充标" marks a supplementary tender; any other value clears
                // the flag.
                bidderFile.IsSupplementTender = swbNumber.Value == "补充标";
            }

            //修改为评审项量化至xml文件中，不再读取依赖于config.xml文件
            var evaluateXmlEl = bidderFile.XElementConfig.Element("EvaluateInfo");
            // The null-conditional leaves evaluateEls null when the config has no EvaluateInfo
            // element, and then the four lists below are not cleared.
            var evaluateEls = evaluateXmlEl?.Elements("EvaluateItemInfo");
            if (evaluateEls != null)
            {
                // All four lists are emptied before the loop, so entries are loaded once per
                // element and are not duplicated when the method runs again on the same file.
                bidderFile.TechArticlesList.Clear();
                bidderFile.TechArticlesListSwb.Clear();
                bidderFile.PrimaryEvaluateInfoList.Clear();
                bidderFile.SwbPrimaryEvaluateInfoList.Clear();
                foreach (var evaluateEl in evaluateEls)
                {
                    // Each item's technicalType decides which list its id is loaded into; a type
                    // not named below is skipped silently.
                    var technicalType = XmlHelper.GetXmlAttributeValue(evaluateEl, "technicalType");
                    switch (technicalType)
                    {
                        // Primary evaluation items are loaded by id through EvaluateInfoManager.
                        case "primaryInfo":
                            EvaluateInfoManager.LoadPrimaryEvaluateInfo(bidderFile, XmlHelper.GetXmlAttributeValue(evaluateEl, "id"));
                            break;
                        // "techInfo" and "techTerms" share one loader, as do the two "swb" types
                        // below, which go to the supplementary lists.
                        case "techInfo":
                        case "techTerms":
                            EvaluateInfoManager.LoadTechEvaluateInfo(bidderFile, XmlHelper.GetXmlAttributeValue(evaluateEl, "id"));
                            break;
                        case "swbTechInfo":
                        case "swbTechTerms":
                            EvaluateInfoManager.LoadTechSwbEvaluateInfo(bidderFile, XmlHelper.GetXmlAttributeValue(evaluateEl, "id"));
                            break;
                    }

                }
            }


            //重置文档渲染变动数据
            StaticObj.DiabledWordFields.Clear();
            // StaticObj holds shared state, so both field collections are emptied here and rebuilt
            // from this file alone, dropping entries from any file loaded earlier.
            StaticObj.SyncCanEditWordFieldDict.Clear();
            foreach (var prjInfo in bidderFile.ProjectInfoList)
            {
                // Each project entry is matched to its validation rule by Id, taking the first
                // match; entries without a rule or a word field name are skipped.
                var validInfo = bidderFile.ValidateList.FirstOrDefault(x => x.Id == prjInfo.Id);
                //如果该重置的对象不为null
                if (validInfo != null && !string.IsNullOrEmpty(validInfo.WordFieldName))
                {
                    // A synced entry that has a value and cannot be edited after sync is locked:
                    // it is disabled and its field goes into DiabledWordFields. Otherwise it is
                    // enabled and registered with its default value.
                    if (prjInfo.IsSync)//是否同步
                    {
                        if (!string.IsNullOrEmpty(prjInfo.Value) && !prjInfo.IsCanEditAfterSync)
                        {
                            // IsEnabled holds the strings "0" and "1", not a bool, and other code
                            // compares against these strings.
                            validInfo.IsEnabled = "0";
                            // Locked fields collected here are also the ones that
                            // ReadProjectDataFormFile will not overwrite during an import.
                            StaticObj.DiabledWordFields.Add(validInfo.WordFieldName);
                        }
                        else
                        {
                            // An empty synced value or one editable after sync stays editable, and
                            // its default value is recorded for the document.
                            validInfo.IsEnabled = "1";
                            StaticObj.SyncCanEditWordFieldDict.Add(validInfo.WordFieldName, prjInfo.DefaultValue);
                        }
                    }
                    else
                    {
                        // A non-synced field that is an Ht field and already disabled stays
                        // locked.
                        if (validInfo.IsHtField && validInfo.IsEnabled == "0")
                        {
                            // Here the disabled state comes from the rule itself and is not
                            // changed.
                            StaticObj.DiabledWordFields.Add(validInfo.WordFieldName);
                        }
                        else
                        {
                            //默认参数且不为单选、隐藏标的内容，则将其放入编辑项中
                            if (!string.IsNullOrWhiteSpace(prjInfo.DefaultValue) && validInfo.IsCheckBox != "1" && validInfo.Type != "Hide" && validInfo.Type != Constants.TipType && validInfo.Type != Constants.SpecCharType)
                            {
                                // A non-blank default is registered as editable unless the field
                                // is a checkbox, hidden, a tip or a special-character field, which
                                // all keep their template content.
                                StaticObj.SyncCanEditWordFieldDict.Add(validInfo.WordFieldName, prjInfo.DefaultValue);
                            }
                        }
                    }
                }
            }



            // Visibility is computed only after the enabled flags above are set.
            ProjectInfoManager.SetProjectInfoVisible(bidderFile, bidderFile.ProjectInfoList);

            //保存关联文件
            bidderFile.XElementConfig.Save(bidderFile.BaseDir + "/Config/config.xml");

            //清空改变标志
            foreach (var preNumber in bidderFile.ProjectInfoList)
            {
                // Clearing the change flags makes the loaded values the baseline, so later saves
                // see only edits made after loading.
                preNumber.IsValueChange = false;
            }
        }

        /// <summary>
        /// 读取项目数据
        /// </summary>
        /// <param name="prjInfos"></param>
        /// <param name="tables"></param>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        public override bool ReadProjectDataFormFile(out ThreadSafeObservableCollection<ProjectNumberInfo> prjInfos, out ThreadSafeObservableCollection<ProjectTable> tables, out string errorMsg)
        {
            // The out parameters are set first, so on every false return the caller gets empty
            // collections, plus an error message only for a type mismatch.
            errorMsg = string.Empty;
            prjInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>();
            tables = new ThreadSafeObservableCollection<ProjectTable>();
            var currPrjInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>();
            var currTables = new ThreadSafeObservableCollection<ProjectTable>();
            var outInitCheckResults = new ThreadSafeObservableCollection<ValidateInfo>();
            var outSelectList = new ThreadSafeObservableCollection<SelectInfo>();
            var openFileDialog1 = new OpenFileDialog();
            // Three archive types can be chosen; the extension decides below how the unzipped
            // content is read.
            openFileDialog1.Filter = "(招)(采)标书复用信息存档(.cabw)|*.cabw|(投)标书复用信息存档(.tabw)|*.tabw|打印报价一览表存档(.bjbw)|*.bjbw";
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                var overwriteTables = new List<TableValidate>();
                var zipPath = openFileDialog1.FileName;

                // Returns false if the dialog is cancelled, the file no longer exists or unzipping
                // fails.
                if (File.Exists(zipPath))
                {
                    // The extension is lowered so that, for example, "X.CABW" is treated like
                    // ".cabw".
                    var archiveExtension = Path.GetExtension(zipPath).ToLower();
                    var packConfigFilePath = "";
                    var packProjectFilePath = "";
                    var tempUnZipPath = "";
                    // A random name under the system temp folder keeps concurrent or repeated
                    // imports from mixing their unzipped files.
                    var tempPath = Path.GetTempPath() + Path.GetFileNameWithoutExtension(Path.GetRandomFileName());

                    if (ZipHelper.UnZipFiles(zipPath, tempPath))
                    {
                        var isTenderProjectConfig = false;
                        switch (archiveExtension)
                        {
                            // .cabw and .tabw archives are accepted only when the root of their
                            // Config.xml has TemplateFileType equal to BidProject; their data is
                            // then read from Project.xml.
                            case ".cabw":
                            case ".tabw":
                                {
                                    tempUnZipPath = tempPath + @"\Config\Config.xml";
                                    
                                    isTenderProjectConfig = XmlHelper.GetXmlAttributeValue(XDocument.Load(tempUnZipPath).Root, "TemplateFileType") == TemplateFileType.BidProject.ToString();
                                    packProjectFilePath = tempPath + @"\Config\Project.xml";
                                    break;
                                }
                            // A .bjbw archive is always accepted; its data comes from the first
                            // file ending in dbxml under Config\Config. If there is none the path
                            // is null, and neither overlay below runs.
                            case ".bjbw":
                                {
                                    isTenderProjectConfig = true;
                                    packConfigFilePath = Directory.GetFiles(tempPath + @"\Config\Config").Where(x => x.ToLower().EndsWith("dbxml")).FirstOrDefault();
                                    break;
                                }


                        }

                        // A mismatched archive returns false with a message before any template is
                        // prepared.
                        if (!isTenderProjectConfig)
                        {
                            errorMsg = "选择的文件配置文件类型与当前类型不一致";
                            return false;
                        }
                        //读取默认配置文件config.xml
                        ConfigInfoManager.PrepareFileTemplateFile("Config" + @"\Config.xml", "", "");


                        // The base model always comes from the application's
                        // InitTemplate/FileConfig.xml, so the path below is never empty.
                        var initTemplatePath = AppDomain.CurrentDomain.BaseDirectory + "InitTemplate/FileConfig.xml";


                        if (!string.IsNullOrEmpty(initTemplatePath))
                        {
                            // Builds the full set of project entries from the template and
                            // collects the validation results; the returned document also drives
                            // the table build and the select lists.
                            var configXDoc = ProjectReuseManager.ProjectInfosBuild(currPrjInfos, outInitCheckResults, initTemplatePath, ProjectFileManager.CurrentBidderFileInfo.BaseDir);

                            ProjectReuseManager.ProjectTablesBuild(currTables, outInitCheckResults, overwriteTables, configXDoc);

                            // The archive data is laid over the template model: a .bjbw dbxml is
                            // merged field by field, otherwise Project.xml supplies the entries
                            // and tables.
                            if (!string.IsNullOrEmpty(packConfigFilePath))
                            {
                                var packConfigXDoc = XDocument.Load(packConfigFilePath);
                                ProjectReuseManager.ProjectInfoCmpt(currPrjInfos, outInitCheckResults, packConfigXDoc);
                                ProjectReuseManager.ProjectTableFieldCmpt(currTables, packConfigXDoc, true);
                            }
                            //打包文件使用project.xml数据覆盖
                            else if (!string.IsNullOrEmpty(packProjectFilePath))
                            {
                                //变更为使用包含所有项目一览数据的文件
                                ProjectInfoManager.GetAllModel(packProjectFilePath, currPrjInfos);
                                ProjectInfoManager.GetProjectTableList(packProjectFilePath, currTables);
                            }

                            // Select option lists from the template's Config/ProjectDatas/Select
                            // nodes are applied only when any exist.
                            var selectElements = configXDoc.XPathSelectElements("Config/ProjectDatas/Select").ToList();
                            if (selectElements != null && selectElements.Count > 0)
                            {
                                ProjectReuseManager.SelectListUpdate(outSelectList, selectElements);
                            }

                            if (isTenderProjectConfig)
                            {
                                // Only entries with a non-empty value are offered for import, so
                                // an import never blanks an existing value; each value is then put
                                // into display form.
                                prjInfos =
                                    new ThreadSafeObservableCollection<ProjectNumberInfo>(
                                        currPrjInfos.Where(p => !string.IsNullOrEmpty(p.Value)).ToList());

                                foreach (var prjInfo in prjInfos)
                                {
                                    ProjectReuseManager.FormatProjectInfoValue(prjInfo);
                                }

                                // Tables with no rows are dropped from the import.
                                tables =
                                    new ThreadSafeObservableCollection<ProjectTable>(
                                        currTables.Where(x => x.TabRows != null && x.TabRows.Count > 0).ToList());

                                //补充标识
                                foreach (var tend_ProjectTable in tables)
                                {
                                    // Every imported table shows selection boxes and all its rows
                                    // start selected, so by default everything is imported.
                                    tend_ProjectTable.IsShowSelect = true;
                                    foreach (var tend_ProjectRow in tend_ProjectTable.TabRows)
                                    {
                                        tend_ProjectRow.IsSelected = true;

                                        // Each row keeps a back-reference to its table, and each
                                        // cell value is formatted like the project entries above.
                                        tend_ProjectRow.PrjTable = tend_ProjectTable;

                                        foreach (var tend_ProjectSpecializedInfo in tend_ProjectRow.TabRows.Values)
                                        {
                                            ProjectReuseManager.FormatProjectSpecializedInfoValue(tend_ProjectSpecializedInfo);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                var mapperFilePath = AppDomain.CurrentDomain.BaseDirectory + "Config/ProjectInfoMapper.xml";

                                if (File.Exists(mapperFilePath))
                                {
                                    var bcqWordFieldNameDict =
                                        ProjectReuseManager.GetSameWordFieldName(prjInfos, currPrjInfos, mapperFilePath);
                                    var allTable = new ThreadSafeObservableCollection<ProjectTable>(
                                        JsonHelper.Deserialize<List<ProjectTable>>(
                                            JsonHelper.Serialize(ProjectFileManager.CurrentBidderFileInfo.ProjectTableList
                                                .ToList())));

                                    foreach (var tend_ProjectTable in allTable)
                                    {
                                        if (tend_ProjectTable.TabRows != null)
                                        {
                                            tend_ProjectTable.TabRows.Clear();
                                        }
                                        else
                                        {
                                            tend_ProjectTable.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                                        }

                                    }

                                    ProjectReuseManager.ProjectTableMapperDic(tables, currTables, bcqWordFieldNameDict, allTable);

                                }
                            }
                        }
                        // Drops imported entries whose word field matches a synced entry in the
                        // open file that cannot be edited after sync. This is the same rule that
                        // locks fields in InitBidderFileData, so locked values are never
                        // overwritten.
                        prjInfos =
                            new ThreadSafeObservableCollection<ProjectNumberInfo>(
                                prjInfos.Where(x => !ProjectFileManager.CurrentBidderFileInfo.ProjectInfoList.Any(y => y.IsSync && !y.IsCanEditAfterSync && y.WordFieldName == x.WordFieldName)).ToList());

                        // Visibility is applied against the open file so the import list shows
                        // what the editor would show.
                        ProjectInfoManager.SetProjectInfoVisible(
                            ProjectFileManager.CurrentBidderFileInfo, prjInfos);


                        // The temporary folder is removed only on this success path, after every
                        // file in it has been read.
                        FileHelper.DeleteFileByDirectory(new DirectoryInfo(tempPath));
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// 保存项目信息
        /// </summary>
        /// <param name="prjFileInfo"></param>
        /// <param name="projectEditInfo"></param>
        /// <param name="editPrjInfoIds"></param>
        /// <param name="editTableIds"></param>
        public override void SaveProjectInfo(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo, out List<string> editPrjInfoIds, out List<string> editTableIds)
        {
            // The out lists start empty and are filled as each save step reports what it changed.
            editPrjInfoIds = new List<string>();
            editTableIds = new List<string>();

            //对应词条处理，确认当前关联词条是否修改
            projectEditInfo.ValueChangedWordCatalogIds(prjFileInfo);

            //保存项目一览  
            var currEditPrjInfoIds = prjFileInfo.SaveEditProjectNumberInfo(projectEditInfo.AllProjectNumberList);
            // Ids of the project entries whose values were saved are reported to the caller.
            editPrjInfoIds.AddRange(currEditPrjInfoIds);

            //立即加载需重新加载的文件
            ProjectFileManager.Instance.ReloadWordTemplateList(prjFileInfo);

            //确认当前存在，且需同步到第五章自动编制   
            if (projectEditInfo.AllProjectNumberList.Any(p => (!string.IsNullOrEmpty(p.ZbrAttributeType) || !string.IsNullOrEmpty(p.ZbdlAttributeType)) && !string.IsNullOrEmpty(p.Value) && p.IsValueChange == true))
            {
                // The Zbr/Zbdl data is saved only when at least one entry with either attribute
                // type was changed to a non-empty value.
                ProjectInfoManager.SaveZbrAndZbdlInfo(prjFileInfo);
            }

            //强制回传
            if (projectEditInfo.NeedReloadWordCatalogIds.Count > 0)
            {
                // Only the catalogs marked for reload are pushed to the Word editor view model.
                ViewModelExtensions.GetVM<WordEditViewModel>().LoadWordTemplateList(projectEditInfo.NeedReloadWordCatalogIds);
            }

            //此方法用于单独保存项目表格，保存项目表格
            var editTableIds2 = SaveProjectTable(prjFileInfo, projectEditInfo);
            // SaveProjectTable returns the names of project entries it rewrote, such as
            // "工程质量安全内容", so they go into the entry list, not the table list.
            editPrjInfoIds.AddRange(editTableIds2);
            // Table ids are reported once each, even when several changes were made to one table.
            editTableIds.AddRange(projectEditInfo.AllProjectTableList.Where(x => x.IsValueChange).Select(s => s.Id).Distinct());

            //保存技术专家数据
            var json1 = JsonHelper.Serialize(projectEditInfo.TechArticlesList);
            // The serialize and deserialize round trip gives the file new objects, so later
            // changes in the edit session do not reach the saved lists.
            prjFileInfo.TechArticlesList.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<TechReviewArticles>>(json1));

            //保存投标技术专家数据
            var swbJson2 = JsonHelper.Serialize(projectEditInfo.SwbPrimaryEvaluateInfoList);
            // Same copy for the supplementary primary evaluation list.
            prjFileInfo.SwbPrimaryEvaluateInfoList.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<PrimaryEvaluateInfo>>(swbJson2));

            //保存补充附件以及其他资料
            var swbJson = JsonHelper.Serialize(projectEditInfo.TechArticlesListSwb);
            // Same copy for the supplementary technical articles.
            prjFileInfo.TechArticlesListSwb.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<TechReviewArticles>>(swbJson));
        }


        /// <summary>
        /// 保存项目信息表格
        /// </summary>
        /// <param name="prjFileInfo"></param>
        /// <param name="projectEditInfo"></param>
        public override void SaveProjectReuseInfo(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo)
        {
            // Unlike SaveProjectInfo, the changed ids are not returned, and word templates are
            // reloaded only when a catalog reload is needed.
            prjFileInfo.SaveEditProjectNumberInfo(projectEditInfo.AllProjectNumberList);
            //确认当前存在，且需同步到第五章自动编制   
            if (projectEditInfo.AllProjectNumberList.Any(p => (!string.IsNullOrEmpty(p.ZbrAttributeType) || !string.IsNullOrEmpty(p.ZbdlAttributeType)) && !string.IsNullOrEmpty(p.Value) && p.IsValueChange == true))
            {
                // Same Zbr/Zbdl rule as in SaveProjectInfo.
                ProjectInfoManager.SaveZbrAndZbdlInfo(prjFileInfo);
            }

            //强制回传
            if (projectEditInfo.NeedReloadWordCatalogIds.Count > 0)
            {
                // The templates are reloaded before the view model loads the marked catalogs, so
                // it reads current content.
                ProjectFileManager.Instance.ReloadWordTemplateList(prjFileInfo);
                ViewModelExtensions.GetVM<WordEditViewModel>().LoadWordTemplateList(projectEditInfo.NeedReloadWordCatalogIds);
            }


            // The return value is not used here; the table save still updates any dependent
            // project entry.
            SaveProjectTable(prjFileInfo, projectEditInfo);

            //保存模型
            //保存技术专家数据

            var json1 = JsonHelper.Serialize(projectEditInfo.TechArticlesList);
            // Deep copy of the technical articles, as in SaveProjectInfo, before the score gaps
            // are filled.
            prjFileInfo.TechArticlesList.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<TechReviewArticles>>(json1));

            var index = -1;
            // Fills empty score limits from the item before it when both share a non-empty PSYS.
            // ToArray gives a snapshot of the same objects, so indexing the live list reads the
            // value already filled on the previous step.
            foreach (var evaluateItemInfo in prjFileInfo.TechArticlesList.ToArray())
            {
                index++;
                if (index > 0)
                {
                    // Example: items A(PSYS "g", max "10"), B(PSYS "g", max ""), C(PSYS "g", max
                    // "") give B "10" and then C "10". The first item is never filled, and a
                    // different PSYS breaks the chain.
                    if (string.IsNullOrEmpty(evaluateItemInfo.PsysMaxScore) && !string.IsNullOrEmpty(evaluateItemInfo.PSYS) && prjFileInfo.TechArticlesList[index - 1].PSYS == evaluateItemInfo.PSYS && !string.IsNullOrEmpty(prjFileInfo.TechArticlesList[index - 1].PsysMaxScore))
                    {
                        evaluateItemInfo.PsysMaxScore = prjFileInfo.TechArticlesList[index - 1].PsysMaxScore;
                    }
                    // The minimum score is filled by the same rule, independently of the maximum.
                    if (string.IsNullOrEmpty(evaluateItemInfo.PsysMinScore) && !string.IsNullOrEmpty(evaluateItemInfo.PSYS) && prjFileInfo.TechArticlesList[index - 1].PSYS == evaluateItemInfo.PSYS && !string.IsNullOrEmpty(prjFileInfo.TechArticlesList[index - 1].PsysMinScore))
                    {
                        evaluateItemInfo.PsysMinScore = prjFileInfo.TechArticlesList[index - 1].PsysMinScore;
                    }
                }
            }


            //保存投标供应商技术专家数据
            var swbJson2 = JsonHelper.Serialize(projectEditInfo.SwbPrimaryEvaluateInfoList);
            // Supplementary primary evaluation data is copied with no gap filling.
            prjFileInfo.SwbPrimaryEvaluateInfoList.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<PrimaryEvaluateInfo>>(swbJson2));

            var swbJson = JsonHelper.Serialize(projectEditInfo.TechArticlesListSwb);
            prjFileInfo.TechArticlesListSwb.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<TechReviewArticles>>(swbJson));

            // The supplementary articles get the same in-order filling of score limits as the main
            // list.
            index = -1;
            foreach (var evaluateItemInfo in prjFileInfo.TechArticlesListSwb.ToArray())
            {
                index++;
                if (index > 0)
                {
                    // The chain works as above but only inside TechArticlesListSwb.
                    if (string.IsNullOrEmpty(evaluateItemInfo.PsysMaxScore) && !string.IsNullOrEmpty(evaluateItemInfo.PSYS) && prjFileInfo.TechArticlesListSwb[index - 1].PSYS == evaluateItemInfo.PSYS && !string.IsNullOrEmpty(prjFileInfo.TechArticlesListSwb[index - 1].PsysMaxScore))
                    {
                        evaluateItemInfo.PsysMaxScore = prjFileInfo.TechArticlesListSwb[index - 1].PsysMaxScore;
                    }
                    if (string.IsNullOrEmpty(evaluateItemInfo.PsysMinScore) && !string.IsNullOrEmpty(evaluateItemInfo.PSYS) && prjFileInfo.TechArticlesListSwb[index - 1].PSYS == evaluateItemInfo.PSYS && !string.IsNullOrEmpty(prjFileInfo.TechArticlesListSwb[index - 1].PsysMinScore))
                    {
                        evaluateItemInfo.PsysMinScore = prjFileInfo.TechArticlesListSwb[index - 1].PsysMinScore;
                    }
                }
            }
        }
        
        /// <summary>
        /// 保存项目一览表格
        /// </summary>
        /// <param name="prjFileInfo"></param>
        /// <param name="projectEditInfo"></param>
        /// <param name="specTables">如果传输值，那么就是之传输值</param>
        /// <returns></returns>
        public override List<string> SaveProjectTable(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo, IList<ProjectTable> specTables = null)
        {
            // When specTables is given, only those tables are saved; otherwise every table of the
            // session is.
            var editTables = specTables ?? projectEditInfo.AllProjectTableList;
            var editTableIds = new List<string>();

            prjFileInfo.SaveEditProjectTable(editTables);
            // Only table "12.3" has a dependent project entry, and it is recomputed only when that
            // table changed.
            if (editTables.Any(x => x.Code == "12.3" && x.IsValueChange))
            {
                var zzfbNumber = prjFileInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "工程质量安全内容");
                if (zzfbNumber != null)
                {
                    // The content is built from the file's ProjectTableList after the save above,
                    // so it reflects the new rows.
                    var value = Env_IxreRa.GetZzContent(prjFileInfo, prjFileInfo.ProjectTableList, "12.3", true);
                    zzfbNumber.Value = value;
                }
                // The field name is reported even when no entry with that name exists and nothing
                // was rewritten.
                editTableIds.Add("工程质量安全内容");
            }

            return editTableIds;
        }

        /// <summary>
        /// No extra steps after an update for this area.
        /// </summary>
        public override void AfterUpdate(BidderFileInfo prjFileInfo)
        {
        }




    }



}
