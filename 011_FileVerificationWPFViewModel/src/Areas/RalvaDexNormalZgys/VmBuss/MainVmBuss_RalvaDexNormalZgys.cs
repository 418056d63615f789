/*
 * Handles one project area's bid files. It upgrades a file to newer template versions and loads
 * its data into a `BidderFileInfo`. It imports project parameters and tables from a packaged file
 * the user picks, and saves edits held in a `ProjectEditInfo` back into the file object. It also
 * patches evaluation-article texts after an upgrade. `LoadData` must fill the project info, table
 * and validation lists before `SetEditPreBtnEnable` walks them; `SetEditPreBtnEnable` rebuilds the
 * shared `StaticObj` field lists on every call. Import reads the open file through
 * `ProjectFileManager.CurrentBidderFileInfo`. `SaveProjectInfo` saves number info first and tables
 * second, so the values that `SaveProjectTable` derives are written into `ProjectInfoList` last.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Controls;
using System.Xml.Linq;
using System.Xml.XPath;
using Caliburn.Micro;
using FileVerification.Business;
using FileVerification.Business.DataManager;
using FileVerification.Business.Interface;
using FileVerification.Business.ProjectReuse;
using FileVerification.EnvironmentUtil.BaseEnv.Areas.RalvaDexNormalZgys;
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;
using FileVerification.DataService;
using System.Windows;

namespace FileVerification.WPF.ViewModel.Areas.RalvaDexNormalZgys.VmBuss
{
    /// <summary>
    /// Area-specific business layer for the main view model; the base class supplies the
    /// message-box and window services used below.
    /// </summary>
    public class MainVmBuss_RalvaDexNormalZgys : MainVmBussBase
    {
        /// <summary>
        /// The message box service given here is what `UpdateFile` uses to ask the user before
        /// overwriting a file.
        /// </summary>
        public MainVmBuss_RalvaDexNormalZgys(IWindowManager windowManager, IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        {
        }

        #region 加载文件和覆盖文件
        /// <summary>
        /// 更新文件
        /// </summary>
        /// <param name="prjFileInfo"></param>
        /// <returns></returns>
        public override bool UpdateFile(BidderFileInfo prjFileInfo)
        {
            // Only two update types lead to an upgrade. `VersionUpdate` asks first. `BehindUpdate`
            // upgrades without asking. Every other update type returns false and leaves the file
            // as it is.
            if (prjFileInfo.UpdateType == UpdateType.VersionUpdate)
            {
                // The file is upgraded in place at its open path, so a backup copy is made before
                // anything changes.
                string fileSaveFullPath = prjFileInfo.OpenFilePath;
                string msg = string.Empty;
                // The prompt shows the target template version from the configuration. Answering
                // yes backs up, upgrades and rereads; any other answer takes the else branch.
                if (MessageBoxService.YesNo("需更新类型库版本为：" + prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion + "，是否要进行覆盖？" + msg) == true)
                {
                    // The backup sits next to the original: `bid.xyz` becomes `bid_更新备份` plus a
                    // 12-digit minute stamp plus `.xyz`. Overwrite is true, so a second backup in
                    // the same minute replaces the first.
                    File.Copy(fileSaveFullPath, Path.GetDirectoryName(fileSaveFullPath) + @"\" + Path.GetFileNameWithoutExtension(fileSaveFullPath) + "_更新备份" + DateTime.Now.ToString("yyyyMMddHHmm") + Path.GetExtension(fileSaveFullPath), true);

                    // The false argument is passed unchanged to the base upgrade routine.
                    // `ReadTenderData` then reloads the upgraded content into `prjFileInfo`.
                    this.UpgradeOldArchives(prjFileInfo, false);

                    ProjectFileManager.Instance.ReadTenderData(prjFileInfo);
                    return true;
                }
                else
                {
                    // When the user declines, the template for the file's current version is still
                    // prepared, so the file keeps working with its own version.
                    ProjectFileManager.PrepareTemplateFile(prjFileInfo, "", prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion);
                    // A decline is overridden when the template version is unchanged but the
                    // mandatory sub-version is newer. Example: config 3.50/1.14 against file
                    // 3.50/1.12 is upgraded anyway. Config 3.50/1.12 against file 3.50/1.12
                    // returns false.
                    if ((prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion == prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion) &&
                        (prjFileInfo.UpdateVersionInfo.ConfigMustUpdateVersion > prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion))
                    {
                        this.UpgradeOldArchives(prjFileInfo, false);
                        ProjectFileManager.Instance.ReadTenderData(prjFileInfo);
                        return true;
                    }
                }
            }
            else if (prjFileInfo.UpdateType == UpdateType.BehindUpdate)
            {
                // A file marked as behind is upgraded and reread without any prompt or backup.
                this.UpgradeOldArchives(prjFileInfo, false);
                ProjectFileManager.Instance.ReadTenderData(prjFileInfo);
                return true;
            }
            return false;
        }


        #endregion

        #region 加载数据文件
        /// <summary>
        /// 加载数据文件
        /// </summary>
        /// <param name="bidderFile"></param>
        public override void LoadData(BidderFileInfo bidderFile, bool isNewFile)
        {
            //加载项目编号信息
            ProjectInfoManager.LoadProjectNumberData(bidderFile);

            //加载项目表格信息
            ProjectTableManager.LoadProjectTableData(bidderFile);

            //加载附件
            ProjectFileManager.Instance.LoadAttachmentFileData(bidderFile);

            //预览按钮的显示
            this.SetEditPreBtnEnable(bidderFile);
            // For existing files, technical evaluation data is loaded from the data XML after
            // `SetEditPreBtnEnable` has rebuilt the evaluation lists from the configuration. A new
            // file keeps only the configuration-based lists.
            if (!isNewFile)
            {
                EvaluateInfoManager.LoadTechEvaluateInfoFormDataXml(bidderFile);
            }
        }

        /// <summary>
        /// Works out which Word fields are locked and which fields carry an editable default value.
        /// It then applies visibility, writes the configuration to disk and rebuilds the evaluation
        /// lists from the configuration's interface section.
        /// </summary>
        private void SetEditPreBtnEnable(BidderFileInfo prjFileInfo)
        {
            // The project type entry decides whether the file is treated as a supplementary
            // tender. If the entry is missing, `IsSupplementTender` keeps its previous value.
            ProjectNumberInfo prj = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.Name == "项目类型");
            if (prj != null)
            {
                // True only when the value is exactly the competitive-negotiation document label;
                // any other value sets it to false.
                prjFileInfo.IsSupplementTender = prj.Value == "竞争性谈判文件";
            }
            // Both static collections are cleared on every call, so they describe only the file
            // being loaded and not one loaded earlier.
            StaticObj.DiabledWordFields.Clear();
            StaticObj.SyncCanEditWordFieldDict.Clear();
            foreach (ProjectNumberInfo prjInfo in prjFileInfo.ProjectInfoList)
            {
                // Validation entries are matched to project infos by `Id`. Infos without a
                // matching entry, or whose entry has no Word field name, add nothing to either
                // collection.
                ValidateInfo valid = prjFileInfo.ValidateList.FirstOrDefault(x => x.Id == prjInfo.Id);
                if (valid != null && !string.IsNullOrEmpty(valid.WordFieldName))
                {
                    // Synced fields follow their own rule and skip the generic checks through
                    // `continue`. With a value and no edit-after-sync permission, the field is
                    // locked. Otherwise it is enabled and its default value is registered as
                    // editable.
                    if (prjInfo.IsSync)
                    {
                        if (!string.IsNullOrEmpty(prjInfo.Value) && !prjInfo.IsCanEditAfterSync)
                        {
                            valid.IsEnabled = "False";
                            StaticObj.DiabledWordFields.Add(valid.WordFieldName);
                            continue;
                        }
                        else
                        {
                            valid.IsEnabled = "True";
                            StaticObj.SyncCanEditWordFieldDict.Add(valid.WordFieldName, prjInfo.DefaultValue);
                            continue;
                        }

                    }

                    // Non-synced fields go to the locked list only when they are contract fields
                    // that are already disabled.
                    if (valid.IsHtField && valid.IsEnabled == "False")
                    {
                        StaticObj.DiabledWordFields.Add(valid.WordFieldName);
                    }
                    else if (!string.IsNullOrWhiteSpace(prjInfo.DefaultValue) && valid.IsCheckBox != "True" && valid.Type != StrType.TipType && valid.Type != Constants.TipType && valid.Type != Constants.SpecCharType)
                    {
                        StaticObj.SyncCanEditWordFieldDict.Add(valid.WordFieldName, prjInfo.DefaultValue);
                    }
                }
            }

            // Visibility is applied before the configuration is saved, so the saved file reflects
            // what is shown.
            ProjectInfoManager.SetProjectInfoVisible(prjFileInfo, prjFileInfo.ProjectInfoList);

            // 保存防止值不更新
            prjFileInfo.XElementConfig.Save(prjFileInfo.BaseDir + @"\工作文件\项目参数配置.xml");

            // 且加载后修改值重置为false
            foreach (var item in prjFileInfo.ProjectInfoList)
            {
                // Values assigned while loading are not user edits. Clearing the flag keeps the
                // save routines, which filter on `IsValueChange`, from treating them as changed.
                item.IsValueChange = false;
            }
            //技术评分办法
            XElement ZjEvalue = prjFileInfo.XElementConfig.Element("接口配置");
            // A configuration without the interface section yields null. The four evaluation lists
            // then keep their current contents.
            var techReviewArticlesEle = ZjEvalue != null ? ZjEvalue.Elements("ExecutionInfo") : null;
            if (techReviewArticlesEle != null)
            {

                // The lists are emptied only when the section exists, so reloading the same file
                // does not append duplicates.
                prjFileInfo.TechArticlesList.Clear();
                prjFileInfo.TechArticlesListSwb.Clear();
                prjFileInfo.PrimaryEvaluateInfoList.Clear();
                prjFileInfo.SwbPrimaryEvaluateInfoList.Clear();
                foreach (XElement techElement in techReviewArticlesEle)
                {
                    // Each `ExecutionInfo` element is routed by its `TabName` attribute. Its
                    // `DataXml` attribute goes to the primary-evaluation or technical-evaluation
                    // loader, and elements with other tab names are ignored.
                    switch (XmlHelper.GetXmlAttributeValue(techElement, "TabName"))
                    {
                        case ProjectTableTabName.Xmpslb:
                            EvaluateInfoManager.LoadPrimaryEvaluateInfo(prjFileInfo, XmlHelper.GetXmlAttributeValue(techElement, "DataXml"));
                            break;
                        case ProjectTableTabName.HasReportTechnical:
                            EvaluateInfoManager.LoadTechEvaluateInfo(prjFileInfo, XmlHelper.GetXmlAttributeValue(techElement, "DataXml"));
                            break;
                        default:
                            break;
                    }

                }
            }
        }

        #endregion 加载数据文件

        #region 保存附件资料
        /// <summary>
        /// 加载文件
        /// </summary>
        /// <param name="prjInfos"></param>
        /// <param name="tables"></param>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        public override bool ReadProjectDataFormFile(out ThreadSafeObservableCollection<ProjectNumberInfo> prjInfos, out ThreadSafeObservableCollection<ProjectTable> tables, out string errorMsg)
        {
            // All out values are set at the start, so a cancelled dialog, a missing file or a
            // failed unzip returns false with empty collections and an empty message.
            errorMsg = string.Empty;
            prjInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>();
            tables = new ThreadSafeObservableCollection<ProjectTable>();
            // The `rep` collections receive everything built from the template and the package.
            // Only a filtered or mapped selection of them reaches the out parameters.
            ThreadSafeObservableCollection<ProjectNumberInfo> repPrjInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>();
            ThreadSafeObservableCollection<ProjectTable> repTables = new ThreadSafeObservableCollection<ProjectTable>();
            ThreadSafeObservableCollection<ValidateInfo> valid = new ThreadSafeObservableCollection<ValidateInfo>();
            ThreadSafeObservableCollection<SelectInfo> selectInfoList = new ThreadSafeObservableCollection<SelectInfo>();
            // Uses the WinForms open-file dialog. The filter offers the type-library extension and
            // the bidding-file extension together.
            System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();
            openFileDialog.Filter = "公共资源类型库文件和已编制文件|*.devcompatt;*.zb21ybff";
            if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                List<TableValidate> tableValidates = new List<TableValidate>();
                string fileFullPath = openFileDialog.FileName;
                if (File.Exists(fileFullPath))
                {
                    string extension = Path.GetExtension(fileFullPath).ToLower();

                    string xmPath = "";
                    string filePath = "";
                    string configPath = "";
                    {
                        // The random file name without its extension gives a fresh folder name
                        // under the system temp path for each import.
                        string tempUnZipDir = Path.GetTempPath() + Path.GetFileNameWithoutExtension(Path.GetRandomFileName());

                        // The package is extracted into that folder. If extraction reports
                        // failure, the method returns false without an error message.
                        if (ZipHelper.UnZipFiles(fileFullPath, tempUnZipDir, false, ""))
                        {
                            bool isTo21Config = false, isToBiddingFile = false;
                            // The extension, lower-cased for case-insensitive matching, decides
                            // the target. A type library takes its `.zb21rytp` from the `结果驱动`
                            // folder. A bidding file takes its `.zb21spxm` from the `资格审查文件`
                            // folder. A `.ybxm` package reads `tenderType` from its parameter
                            // configuration.
                            switch (extension)
                            {
                                case ".devcompatt": // 类型库
                                    {
                                        isTo21Config = true;
                                        // Only the first matching file in the folder is used. If
                                        // none matches, `xmPath` stays null and values come from
                                        // the template alone.
                                        xmPath = Directory.GetFiles(tempUnZipDir + @"\结果驱动\")
                                            .Where(v => v.ToLower().EndsWith(".zb21rytp")).FirstOrDefault();
                                    }
                                    break;
                                case ".zb21ybff": // Word同步
                                    {
                                        isToBiddingFile = true;
                                        xmPath = Directory.GetFiles(tempUnZipDir + @"\资格审查文件\")
                                            .Where(v => v.ToLower().EndsWith(".zb21spxm")).FirstOrDefault();
                                    }
                                    break;
                                case ".ybxm":// 项目文件转换
                                    {
                                        configPath = tempUnZipDir + @"\工作文件\项目参数配置.xml";
                                        // For `.ybxm`, the `tenderType` attribute picks the
                                        // target. A value matching neither template type leaves
                                        // both flags false and ends in the error below.
                                        string templateType = XmlHelper.GetXmlAttributeValue(XDocument.Load(configPath).Root, "tenderType");
                                        isTo21Config = templateType == TemplateFileType.OfficalFb.ToString();
                                        isToBiddingFile = templateType == TemplateFileType.NowFb.ToString();
                                        filePath = tempUnZipDir + @"\工作文件\项目数据.xml";
                                    }
                                    break;
                            }

                            // Reached when no branch set a flag. The message is returned through
                            // `errorMsg` with false.
                            if (!isTo21Config && !isToBiddingFile)
                            {
                                errorMsg = "在选择文件中，没有找到zb21rytp配置文件或zb21spxm项目attrs素材文件,选择文件有误";
                                return false;
                            }

                            // `configPath` is replaced here by the application's own template of
                            // the chosen type. For a `.ybxm` package, the packaged configuration
                            // therefore only chooses the type and is not used to build fields.
                            if (isTo21Config)
                            {
                                ConfigInfoManager.PrepareFileTemplateFile(ConfigInfoManager.FileTemplateOfficalFbType, "", "");
                                configPath = AppDomain.CurrentDomain.BaseDirectory + @"\类型库文件二\直投项目文件二\" + ConfigInfoManager.FileTemplateOfficalFbType + ".zb21rytp";
                            }
                            else if (isToBiddingFile)
                            {
                                ConfigInfoManager.PrepareFileTemplateFile(ConfigInfoManager.FileTemplateNowFbType, "", "");
                                configPath = AppDomain.CurrentDomain.BaseDirectory + @"\类型库文件二\直投项目文件二\" + ConfigInfoManager.FileTemplateNowFbType + ".zb21rytp";
                            }


                            if (!string.IsNullOrEmpty(configPath))
                            {
                                // Builds the full list of project infos and validation rules from
                                // the template. The returned document also drives table
                                // construction.
                                XDocument zb21rytpXml = ProjectReuseManager.ProjectInfosBuild(repPrjInfos, valid, configPath, ProjectFileManager.CurrentBidderFileInfo.BaseDir);
                                ProjectReuseManager.ProjectTablesBuild(repTables, valid, tableValidates, zb21rytpXml);

                                // Values are filled from the package's `.zb21spxm` document when
                                // one was found, otherwise from the `.ybxm` project data file. If
                                // neither is present, the built lists keep their template values.
                                if (!string.IsNullOrEmpty(xmPath))
                                {
                                    XDocument zb21spxmXml = XDocument.Load(xmPath);
                                    ProjectReuseManager.ProjectInfoCmpt(repPrjInfos, valid, zb21spxmXml);
                                    ProjectReuseManager.ProjectTableFieldCmpt(repTables, zb21spxmXml, true);
                                }
                                else if (!string.IsNullOrEmpty(filePath))
                                {
                                    ProjectInfoManager.GetAllModel(filePath, repPrjInfos);
                                    ProjectInfoManager.GetProjectTableList(filePath, repTables);
                                }

                                // Entries under the fee upper/lower-limit text node are copied
                                // into a select list.
                                var selects = zb21rytpXml.XPathSelectElements("/文件/中标服务费上下限/文本数据").ToList();
                                if (selects != null && selects.Count > 0)
                                {
                                    ProjectReuseManager.SelectListUpdate(selectInfoList, selects);
                                }

                                // Bidding-file import keeps only infos that have a value and
                                // tables that have rows, and formats each of them.
                                if (isToBiddingFile)
                                {
                                    prjInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>(repPrjInfos.Where(x => !string.IsNullOrEmpty(x.Value)).ToList());
                                    foreach (ProjectNumberInfo item in prjInfos)
                                    {
                                        ProjectReuseManager.FormatProjectInfoValue(item);
                                    }

                                    // Every kept table shows its selection column with all rows
                                    // preselected. `PrjTable` gives each row a back-reference to
                                    // its table.
                                    tables = new ThreadSafeObservableCollection<ProjectTable>(repTables.Where(x => x.TabRows != null && x.TabRows.Count > 0).ToList());
                                    foreach (ProjectTable item in tables)
                                    {
                                        item.IsShowSelect = true;

                                        foreach (var row in item.TabRows)
                                        {
                                            row.IsSelected = true;
                                            row.PrjTable = item;
                                            foreach (var cell in row.TabRows.Values)
                                            {
                                                ProjectReuseManager.FormatProjectSpecializedInfoValue(cell);
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // Type-library import maps into the current file's table
                                    // structure through the merge template, and only when that
                                    // template exists in the application folder.
                                    string configPathSource = AppDomain.CurrentDomain.BaseDirectory + @"\类型库文件二\直投项目文件二\" + ConfigInfoManager.FileTemplateMergePreFbType + ".zb21rytp";

                                    if (File.Exists(configPathSource))
                                    {
                                        var sameNamePrjInfos = ProjectReuseManager.GetSameWordFieldName(prjInfos, repPrjInfos, configPathSource);
                                        // The JSON round trip deep-copies the open file's tables.
                                        // Clearing their rows below then leaves the file
                                        // untouched, and the copies serve as empty skeletons for
                                        // the mapping.
                                        ThreadSafeObservableCollection<ProjectTable> oldTables = new ThreadSafeObservableCollection<ProjectTable>(JsonHelper.Deserialize<List<ProjectTable>>(JsonHelper.Serialize(
                                            ProjectFileManager.CurrentBidderFileInfo.ProjectTableList.ToList())));
                                        foreach (var item in oldTables)
                                        {
                                            if (item.TabRows != null)
                                            {
                                                item.TabRows.Clear();
                                            }
                                            else
                                            {
                                                item.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                                            }
                                        }
                                        ProjectReuseManager.ProjectTableMapperDic(tables, repTables, sameNamePrjInfos, oldTables);

                                    }
                                }
                            }

                            // Drops imported infos whose Word field is synced and locked in the
                            // open file. Example: an open-file entry with `IsSync` true,
                            // `IsCanEditAfterSync` false and Word field `X` removes any imported
                            // info for `X`.
                            prjInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>(prjInfos.Where(x => !ProjectFileManager.CurrentBidderFileInfo.ProjectInfoList.Any(y => y.IsSync && !y.IsCanEditAfterSync && y.WordFieldName == x.WordFieldName)).ToList());

                            ProjectInfoManager.SetProjectInfoVisible(ProjectFileManager.CurrentBidderFileInfo, prjInfos);


                            // The temporary extraction folder is deleted only on this success
                            // path, just before returning true.
                            FileHelper.DeleteFileByDirectory(new DirectoryInfo(tempUnZipDir));
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        #endregion

        /// <summary>
        /// 保存项目表格信息
        /// </summary>
        /// <param name="prjFileInfo"></param>
        /// <param name="projectEditInfo"></param>
        /// <returns></returns>
        public override List<string> SaveProjectTable(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo, IList<ProjectTable> specTables = null)
        {
            // A caller-supplied table list takes precedence over all tables in the edit session.
            IList<ProjectTable> projectTables = specTables ?? projectEditInfo.AllProjectTableList;
            List<string> editProjectIdList = new List<string>();
            // Tables are saved first, so the file's `ProjectTableList` read by `GetZzContent`
            // already holds the edited rows.
            prjFileInfo.SaveEditProjectTable(projectTables);
            // A changed qualification table regenerates the qualification text into its project
            // info. The field name is reported as edited even when no such info exists.
            if (projectTables.Any(x => x.Code == ProjectTableCode.资质审查表 && x.IsValueChange))
            {
                ProjectNumberInfo item = prjFileInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == ProjectInfoWordName.资格条件);

                if (item != null)
                {
                    string zzValue = Env_RalvaDexNormalZgys.GetZzContent(prjFileInfo, prjFileInfo.ProjectTableList, ProjectTableCode.资质审查表, true);
                    item.Value = zzValue;
                }
                editProjectIdList.Add(ProjectInfoWordName.资格条件);
            }

            // A changed consortium table regenerates the consortium project name the same way,
            // with the final flag set to false instead of true.
            if (projectTables.Any(x => x.Code == ProjectTableCode.联合体项目 && x.IsValueChange))
            {
                ProjectNumberInfo item = prjFileInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == ProjectInfoWordName.联合体项目名称);

                if (item != null)
                {
                    string uValue = Env_RalvaDexNormalZgys.GetZzContent(prjFileInfo, prjFileInfo.ProjectTableList, ProjectTableCode.联合体项目, false);
                    item.Value = uValue;
                }
                editProjectIdList.Add(ProjectInfoWordName.联合体项目名称);
            }
            // Returns the Word field names whose values were derived from tables, so callers can
            // refresh them.
            return editProjectIdList;
        }

        /// <summary>
        /// 保存项目参数信息
        /// </summary>
        /// <param name="prjFileInfo"></param>
        /// <param name="projectEditInfo"></param>
        /// <returns></returns>
        public override void SaveProjectInfo(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo, out List<String> editPrjInfoIds, out List<String> editTableIds)
        {
            editPrjInfoIds = new List<string>();
            editTableIds = new List<string>();

            // Collects the Word catalogs needing a reload while the edited infos still carry their
            // change flags, before they are saved.
            projectEditInfo.ValueChangedWordCatalogIds(prjFileInfo);

            // The returned ids of saved infos become the first part of the reported edits.
            List<string> guidList = prjFileInfo.SaveEditProjectNumberInfo(projectEditInfo.AllProjectNumberList);

            editPrjInfoIds.AddRange(guidList);

            ProjectFileManager.Instance.ReloadWordTemplateList(prjFileInfo);
            // Agency and tenderer details are saved again only when some changed, non-empty info
            // carries one of those attribute types.
            if (projectEditInfo.AllProjectNumberList.Any(x => (!string.IsNullOrEmpty(x.ZbrAttributeType) || !string.IsNullOrEmpty(x.ZbdlAttributeType)) && !string.IsNullOrEmpty(x.Value) && x.IsValueChange))
            {
                ProjectInfoManager.SaveZbrAndZbdlInfo(prjFileInfo);
            }

            // Only the Word catalogs affected by the edits are reloaded in the Word editing view
            // model.
            if (projectEditInfo.NeedReloadWordCatalogIds.Count > 0)
            {
                ViewModelExtensions.GetVM<WordEditViewModel>().LoadWordTemplateList(projectEditInfo.NeedReloadWordCatalogIds);
            }

            //保存项目表格信息.
            var ss = SaveProjectTable(prjFileInfo, projectEditInfo);

            // Field names derived from tables are appended after the directly edited ids, so one
            // list may repeat a name.
            editPrjInfoIds.AddRange(ss);
            // Each changed table is reported once, by id.
            editTableIds.AddRange(projectEditInfo.AllProjectTableList.Where(x => x.IsValueChange).Select(x => x.Id).Distinct());

            //技术评审办法
            var stra = JsonHelper.Serialize(projectEditInfo.TechArticlesList);
            // Serializing and deserializing gives the file object its own copies of the edited
            // lists. `ResetList` replaces the file's contents with those copies, so later changes
            // in the edit session do not reach the file.
            prjFileInfo.TechArticlesList.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<TechReviewArticles>>(stra));
            //评审专家
            var straa = JsonHelper.Serialize(projectEditInfo.SwbPrimaryEvaluateInfoList);
            prjFileInfo.SwbPrimaryEvaluateInfoList.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<PrimaryEvaluateInfo>>(straa));
            //评审专家
            var strz = JsonHelper.Serialize(projectEditInfo.TechArticlesListSwb);
            prjFileInfo.TechArticlesListSwb.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<TechReviewArticles>>(strz));
        }

        /// <summary>
        /// Same save sequence as `SaveProjectInfo` for reuse imports. It reports no ids and does
        /// not recompute catalog ids, and it reloads Word templates only when catalogs need it.
        /// </summary>
        public override void SaveProjectReuseInfo(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo)
        {
            //生成编辑的列表
            prjFileInfo.SaveEditProjectNumberInfo(projectEditInfo.AllProjectNumberList);
            if (projectEditInfo.AllProjectNumberList.Any(x => (!string.IsNullOrEmpty(x.ZbrAttributeType) || !string.IsNullOrEmpty(x.ZbdlAttributeType)) && !string.IsNullOrEmpty(x.Value) && x.IsValueChange))
            {
                ProjectInfoManager.SaveZbrAndZbdlInfo(prjFileInfo);
            }
            if (projectEditInfo.NeedReloadWordCatalogIds.Count > 0)
            {
                ProjectFileManager.Instance.ReloadWordTemplateList(prjFileInfo);
                ViewModelExtensions.GetVM<WordEditViewModel>().LoadWordTemplateList(projectEditInfo.NeedReloadWordCatalogIds);
            }
            //保存项目表格信息
            SaveProjectTable(prjFileInfo, projectEditInfo);

            //技术评审办法
            var stra = JsonHelper.Serialize(projectEditInfo.TechArticlesList);
            prjFileInfo.TechArticlesList.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<TechReviewArticles>>(stra));
            //评审专家
            var straa = JsonHelper.Serialize(projectEditInfo.SwbPrimaryEvaluateInfoList);
            prjFileInfo.SwbPrimaryEvaluateInfoList.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<PrimaryEvaluateInfo>>(straa));
            //评审专家
            var strz = JsonHelper.Serialize(projectEditInfo.TechArticlesListSwb);
            prjFileInfo.TechArticlesListSwb.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<TechReviewArticles>>(strz));
        }

        /// <summary>
        /// 升级后需要更新项目中的数据
        /// </summary>
        /// <param name="prjFileInfo"></param>
        public override void AfterUpdate(BidderFileInfo prjFileInfo)
        {
            // 升级后
            if (FormatHelper.SortIdxCompare(prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion, "3.47", false))
            {
                // The second comparison checks 3.47 against the file's current version, with the
                // arguments in the opposite order to the outer check. The fixed texts below are
                // written only when both comparisons return true.
                if (FormatHelper.SortIdxCompare("3.47", prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion, false))
                {
                    // Articles are found by exact title. Each one that is missing is skipped, and
                    // the others are still updated.
                    TechReviewArticles techEle = prjFileInfo.TechArticlesList.FirstOrDefault(x => x.Title == "投标报价评审");
                    if (techEle != null)
                    {
                        techEle.MaxAndMinScore = "0、投标人的投标报价不是有效低价的得0分、是有效低价但不是所有有效低价中的最低价的得3分、是有效低价中最低价的得7分。";
                        techEle.PsysMinScore = "0分≤B≤7分";
                    }
                    TechReviewArticles techEle2 = prjFileInfo.TechArticlesList.FirstOrDefault(x => x.Title == "联合体及项目负责人进场时间");
                    if (techEle2 != null)
                    {
                        techEle2.MaxAndMinScore = "0、不能满足要求；1、能满足要求；";
                        techEle2.PsysMinScore = "0-1";
                    }
                    TechReviewArticles techEle3 = prjFileInfo.TechArticlesList.FirstOrDefault(x => x.Title == "设计人员信用");
                    if (techEle3 != null)
                    {
                        // Two phrases in the evaluation text are replaced in place. Other text in
                        // the article is kept.
                        techEle3.PSYS = techEle3.PSYS.Replace("应答设计人员", "接受通知后");
                        techEle3.PSYS = techEle3.PSYS.Replace("整改方案或建议", "按建设单位要求提交整改方案");
                    }
                }

            }


            // Uses the same condition as the outer check above, without the current-version test.
            // The penalty wording is reset, and all Word documents are refreshed afterwards.
            if (FormatHelper.SortIdxCompare(prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion, "3.47", false))
            {
                TechReviewArticles techEle3 = prjFileInfo.TechArticlesList.FirstOrDefault(x => x.FieldCode == "投标人失信");
                if (techEle3 != null)
                {
                    techEle3.PfbzName = "评分办法" + Environment.NewLine + @" 浙江省内现仍有在执行期间的“失信用人单位”的（数据来源：""浙江省建筑市场监管公共服务平台“https://zfc.zjjst.zj.gov.cn:8001/” 失信用人单位”公示栏）；或国家有关部门明令禁止（通过“国家企业信用系统”查询）的；";

                }
                WordEditViewModel vm = ViewModelExtensions.GetVM<WordEditViewModel>();
                // Refreshing all documents lets the Word content pick up the changed article
                // texts.
                vm.UpdateAllWord(true);
            }

            // The version must equal `3.49` exactly as a string, and the mandatory sub-version
            // must be below 1.12. Example: 3.49/1.10 is patched, while 3.49/1.12 and 3.490/1.00
            // are not. This block runs after the 3.47 block, so its text wins when both apply.
            if (prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion == "3.49" && prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 1.12m)
            {
                TechReviewArticles techEle3 = prjFileInfo.TechArticlesList.FirstOrDefault(x => x.FieldCode == "投标人失信");
                if (techEle3 != null)
                {
                    techEle3.PfbzName = "评分办法" + Environment.NewLine + @" 浙江省内仍有在执行期间的“失信联合惩戒对象”的（数据来源：""浙江省公共信用信息服务平台” https://credit.zjzwfw.gov.cn/ ）；或有平台无法查询结果的、或国家有关部门明令禁止（通过“国家企业信用系统”查询）的；";

                }
            }
            // Matched by `FileNodeNew`, the same property that is rewritten. Once patched, the
            // article no longer matches this lookup.
            if (prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion == "3.50" && prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 1.14m)
            {
                TechReviewArticles techEle = prjFileInfo.TechArticlesList.FirstOrDefault(x => x.FileNodeNew == "联合体及项目负责人进场时间");
                if (techEle != null)
                {
                    techEle.FileNodeNew = "问题对应word内容<联合体进场时间及要求>章节，得数对应word内容<现场服务计划7.1（1）”>位置。合同签订后，联合体成员及项目负责人在代建单位通知的时间按时进场的（提供原件);无代建单位的，以中标通知书及投标文件中联合体成员及项目负责人进场承诺时间为准。";
                }
            }
        }
    }
}
