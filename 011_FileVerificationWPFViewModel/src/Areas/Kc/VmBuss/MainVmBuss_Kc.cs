/*
 * Loads, imports, saves and upgrades the project data of a bidder file in the Kc area. LoadData
 * fills project info, tables and attachments through the managers, then Do rebuilds the evaluation
 * lists from the config XML, recomputes the shared StaticObj sets of disabled and sync-editable
 * Word fields, and saves the config back to disk. ReadProjectDataFormFile extracts a chosen xml or
 * zip into a temp folder, builds project infos and tables from the app config, and fills them from
 * that file. The save methods write edits into the BidderFileInfo, recompute two derived
 * project-info values when TableZz or TableRy changed, and copy the tech article lists over by a
 * JSON round trip. UpdateFile decides whether an upgrade runs, and AfterUpdate then applies
 * version-gated data patches.
 */
using Caliburn.Micro;
using FileVerification.Business;
using FileVerification.Business.DataManager;
using FileVerification.Business.Interface;
using FileVerification.Business.ProjectReuse;
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.EnvironmentUtil;
using FileVerification.EnvironmentUtil.BaseEnv;
using FileVerification.EnvironmentUtil.BaseEnv.Areas.Kc;
using FileVerification.IDataService;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

namespace FileVerification.WPF.ViewModel.Areas.Kc.VmBuss
{
    /// <summary>
    /// Overrides the virtual hooks of MainVmBussBase; the message box service passed to the base is
    /// the one UpdateFile uses for its yes/no prompt.
    /// </summary>
    public class MainVmBuss_Kc : MainVmBussBase
    {
        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="windowManager"></param>
        /// <param name="messageBoxService"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MainVmBuss_Kc(IWindowManager windowManager, IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        {
            
        }
        #endregion

        #region virtual
        /// <summary>
        /// 加载数据
        /// </summary>
        /// <param name="bidderFile"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void LoadData(BidderFileInfo bidderFile, bool isNewFile)
        {
            #region 加载投标产品信息和项目表格

            // These loads must come before Do, because Do reads bidderFile.ProjectInfoList to set
            // flags and to build the Word field sets.
            ProjectInfoManager.LoadProjectNumberData(bidderFile);
            ProjectTableManager.LoadProjectTableData(bidderFile);
            ProjectFileManager.Instance.LoadAttachmentFileData(bidderFile);
            #endregion
            // Do runs for new and existing files alike; only an existing file also loads tech
            // evaluation info from the data XML afterwards.
            Do(bidderFile);

            #region 评标数据
            if (!isNewFile)
            {
                // Runs after Do has cleared and reloaded the evaluation lists from the config
                // element, so it works on those freshly loaded lists.
                EvaluateInfoManager.LoadTechEvaluateInfoFormDataXml(bidderFile);
            }

            #endregion
        }

        /// <summary>
        /// 加载评标信息并同步工程信息状态
        /// </summary>
        /// <param name="bidderFile"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Do(BidderFileInfo bidderFile)
        {
            // IsSupplementTender becomes true only when the value is exactly "是" and false for any
            // other value; when no such entry exists, the flag is left unchanged.
            ProjectNumberInfo xmPrjInfo = bidderFile.ProjectInfoList.FirstOrDefault(p => p.Name == "是否补招标");
            if (xmPrjInfo != null)
            {
                bidderFile.IsSupplementTender = xmPrjInfo.Value == "是";
            }

            // If the config has no such element, xmlEvaluateInfos is null and the four evaluation
            // lists keep their old contents; if the element exists but has no EvaluateInfo
            // children, all four lists end up empty.
            XElement tEvaluateInfo = bidderFile.XElementConfig.Element(XmlHelper.XmlCfg_TEvaluateInfo);
            var xmlEvaluateInfos = tEvaluateInfo?.Elements("EvaluateInfo");
            if (xmlEvaluateInfos != null)
            {
                bidderFile.TechArticlesList.Clear();
                bidderFile.TechArticlesListSwb.Clear();
                bidderFile.PrimaryEvaluateInfoList.Clear();
                bidderFile.SwbPrimaryEvaluateInfoList.Clear();
                foreach (var element in xmlEvaluateInfos)
                {
                    // Dispatches on the BidTemplate attribute and passes each loader the XmlData
                    // attribute string. TechEvaluateInfo and TechEvaluateInfoB1 share one loader,
                    // and elements with any other template are ignored.
                    if (element.GetXmlAttributeValue("BidTemplate") == "PrimaryEvaluateInfo")
                    {
                        EvaluateInfoManager.LoadPrimaryEvaluateInfo(bidderFile, element.GetXmlAttributeValue("XmlData"));
                    }
                    else if (element.GetXmlAttributeValue("BidTemplate") == "TechEvaluateInfo")
                    {
                        EvaluateInfoManager.LoadTechEvaluateInfo(bidderFile, element.GetXmlAttributeValue("XmlData"));
                    }
                    else if (element.GetXmlAttributeValue("BidTemplate") == "TechEvaluateInfoB1")
                    {
                        EvaluateInfoManager.LoadTechEvaluateInfo(bidderFile, element.GetXmlAttributeValue("XmlData"));
                    }
                    else if (element.GetXmlAttributeValue("BidTemplate") == "PrimaryEvaluateInfoSwb")
                    {
                        EvaluateInfoManager.LoadPrimarySwbEvaluateInfo(bidderFile, element.GetXmlAttributeValue("XmlData"));
                    }
                    else if (element.GetXmlAttributeValue("BidTemplate") == "TechEvaluateInfoSwb")
                    {
                        EvaluateInfoManager.LoadTechSwbEvaluateInfo(bidderFile, element.GetXmlAttributeValue("XmlData"));
                    }
                }
            }
            #region 同步数据

            //重置禁用项
            StaticObj.DiabledWordFields.Clear();
            //同步后可编辑项
            StaticObj.SyncCanEditWordFieldDict.Clear();
            // StaticObj sets are static and were cleared just above, so each load replaces what
            // the previous file put there. For each project info that has a validate entry with a
            // WordFieldName: synced and filled but not editable after sync means disabled; synced
            // otherwise means enabled with its default recorded; unsynced, Ht and already "false"
            // means disabled; otherwise a non-blank default is recorded unless the field is a
            // checkbox, select, tip or special-char type.
            foreach (var prjInfo in bidderFile.ProjectInfoList)
            {
                // Validate entries are matched by Id. Project infos with no match, or whose match
                // has an empty WordFieldName, take part in neither set.
                var validateInfo = bidderFile.ValidateList.FirstOrDefault(x => x.Id == prjInfo.Id);
                if (validateInfo != null && !string.IsNullOrEmpty(validateInfo.WordFieldName))
                {
                    if (prjInfo.IsSync)
                    {
                        // Example: IsSync true, Value "X", IsCanEditAfterSync false gives a
                        // disabled field. IsSync true with an empty Value gives an enabled field
                        // whose DefaultValue is recorded, even when that default is empty.
                        if (!string.IsNullOrEmpty(prjInfo.Value) && !prjInfo.IsCanEditAfterSync)
                        {
                            // IsEnabled is a string flag holding "true" or "false", and it is
                            // compared as text in the Ht branch below.
                            validateInfo.IsEnabled = "false";
                            StaticObj.DiabledWordFields.Add(validateInfo.WordFieldName);
                        }
                        else
                        {
                            validateInfo.IsEnabled = "true";
                            StaticObj.SyncCanEditWordFieldDict.Add(validateInfo.WordFieldName, prjInfo.DefaultValue);
                        }
                    }
                    else if (validateInfo.IsHtField && validateInfo.IsEnabled == "false")
                    {
                        // An unsynced Ht field is only listed as disabled here; its IsEnabled
                        // value is read but not changed.
                        StaticObj.DiabledWordFields.Add(validateInfo.WordFieldName);
                    }
                    else if (!string.IsNullOrWhiteSpace(prjInfo.DefaultValue) && validateInfo.IsCheckBox != "true" && validateInfo.Type != "select" && validateInfo.Type != Constants.TipType && validateInfo.Type != Constants.SpecCharType)
                    {
                        // Unlike the synced branch, this one records a default only when it is not
                        // blank, so an empty default never reaches the dictionary from here.
                        StaticObj.SyncCanEditWordFieldDict.Add(validateInfo.WordFieldName, prjInfo.DefaultValue);
                    }
                }
            }
            #endregion
            // The config is saved to BaseDir plus the file name by plain string concatenation, so
            // BaseDir must end with a path separator.
            ProjectInfoManager.SetProjectInfoVisible(bidderFile, bidderFile.ProjectInfoList);
            bidderFile.XElementConfig.Save(bidderFile.BaseDir + FileVerification.Common.Entities.Constants.XmlProjectInfoFileName);
            // Clearing IsValueChange after the save means later checks of that flag, in
            // SaveProjectReuseInfo and SaveProjectTable, see only edits made after this load.
            foreach (var item in bidderFile.ProjectInfoList)
            {
                item.IsValueChange = false;
            }
        }

        /// <summary>
        /// 从文件读取工程数据（非配置原始文件，当前投标文件配置数据）
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool ReadProjectDataFormFile(out ThreadSafeObservableCollection<ProjectNumberInfo> prjInfos, out ThreadSafeObservableCollection<ProjectTable> tables, out string errorMsg)
        {
            // The out values are set up front, so every path that returns false still gives
            // non-null collections; errorMsg is set only when the file type does not match.
            errorMsg = string.Empty;
            prjInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>();
            tables = new ThreadSafeObservableCollection<ProjectTable>();
            // The temp collections collect builder output; prjInfos and tables receive only
            // filtered copies of them at the end.
            var tempPrjInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>();
            var tempTable = new ThreadSafeObservableCollection<ProjectTable>();//当前文件，全部表格，已解析
            var tempValidateInfo = new ThreadSafeObservableCollection<ValidateInfo>();//当前文件currentFile的id后的引用信息error信息列表
            var tempSelectInfo = new ThreadSafeObservableCollection<SelectInfo>();//当前文件currentFile的id后的引用信息error信息列表
            var openFileDialog = new OpenFileDialog();

            // The filter offers xml and zip files; cancelling the dialog falls through to return
            // false with an empty errorMsg.
            openFileDialog.Filter = "工程表格资料(*.xml;*.zip)|*.xml;*.zip";
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                var tableValidates = new List<TableValidate>();
                var fileFullPath = openFileDialog.FileName;
                if (File.Exists(fileFullPath))
                {
                    var fileExtension = Path.GetExtension(fileFullPath).ToLower();
                    string xmlPath = "";
                    string idxMappingPath = "";
                    string xmlPath2 = "";
                    // Each import extracts into its own folder, named from the temp path plus a
                    // random file name without its extension.
                    string tmpFileDir = Path.GetTempPath() + Path.GetFileNameWithoutExtension(Path.GetRandomFileName());
                    // Both file kinds go through UnZipFiles, and the .xml branch then reads
                    // XmlProjectInfoFile.xml from the extracted folder, so the chosen file is
                    // handled as an archive; failed extraction returns false.
                    if (ZipHelper.UnZipFiles(fileFullPath, tmpFileDir, false, ""))
                    {
                        bool correctFileType = false;
                        // For xml, the root TemplateFileType attribute must equal KcZbwj, and the
                        // same extracted file is used as the index mapping while xmlPath stays
                        // empty. For zip, the first EmbedFiles entry ending in _embeddedrule.xml,
                        // matched case-insensitively, is taken without a type check and may be
                        // null.
                        if (fileExtension == ".xml" || fileExtension == ".xembd")
                        {
                            xmlPath2 = tmpFileDir + "/XmlProjectInfoFile.xml";
                            correctFileType = XmlHelper.GetXmlAttributeValue(XDocument.Load(xmlPath2).Root, Constants.XmlAtt_TemplateFileType) == TemplateFileType.KcZbwj.ToString();
                            idxMappingPath = tmpFileDir + "/XmlProjectInfoFile.xml";                           
                        }
                        else if (fileExtension == ".zip")
                        {
                            xmlPath = Directory.GetFiles(tmpFileDir + "/EmbedFiles").Where(x => x.ToLower().EndsWith("_embeddedrule.xml")).FirstOrDefault();
                            correctFileType = true;
                        }
                        if (!correctFileType)
                        {
                            errorMsg = "选择文件类型不符合";
                            return false;
                        }
                        // Template files for "FvKc" are prepared before the builders below read
                        // the app config.
                        ConfigInfoManager.PrepareFileTemplateFile("FvKc", "", "");//搬移示例文件
                        //生成当前文件数据
                        string fileApp = AppDomain.CurrentDomain.BaseDirectory + "RuleEditor/Config/应用配置.xml";
                        if (!string.IsNullOrEmpty(fileApp))
                        {
                            // Builds empty project infos and validate info from the app config and
                            // the current bidder file's BaseDir. It returns the document that the
                            // table build and the SelectData query below both use.
                            var docXmlFile = ProjectReuseManager.ProjectInfosBuild(tempPrjInfos, tempValidateInfo, fileApp, ProjectFileManager.CurrentBidderFileInfo.BaseDir);
                            ProjectReuseManager.ProjectTablesBuild(tempTable, tempValidateInfo, tableValidates, docXmlFile);
                            // A zip fills values by comparing against its embedded rule document;
                            // an xml fills them from the mapping file. If a zip had no rule file,
                            // neither branch runs and the builder output stays as it is.
                            if (!string.IsNullOrEmpty(xmlPath))
                            {
                                XDocument docEmbedfile = XDocument.Load(xmlPath);
                                ProjectReuseManager.ProjectInfoCmpt(tempPrjInfos, tempValidateInfo, docEmbedfile);
                                ProjectReuseManager.ProjectTableFieldCmpt(tempTable, docEmbedfile, true);
                            }
                            else if (!string.IsNullOrEmpty(idxMappingPath))
                            { 
                                ProjectInfoManager.GetAllModel(idxMappingPath, tempPrjInfos); 
                                ProjectInfoManager.GetProjectTableList(idxMappingPath, tempTable); 
                            }
                            // Finds SelectData entries under SelectDataList whose PointDataCode
                            // attribute is empty. ToList never returns null, so only the count
                            // decides whether SelectListUpdate runs.
                            var errorSelectList = docXmlFile.XPathSelectElements(".//SelectDataList/SelectData[@PointDataCode='']").ToList();
                            if (errorSelectList != null && errorSelectList.Count > 0)
                            {
                                ProjectReuseManager.SelectListUpdate(tempSelectInfo, errorSelectList);
                            }
                            // Only project infos with a non-empty Value are returned, and each one
                            // is formatted in place.
                            prjInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>(tempPrjInfos.Where(p => !string.IsNullOrEmpty(p.Value)).ToList());

                            foreach (var item in prjInfos)
                            {
                                ProjectReuseManager.FormatProjectInfoValue(item);
                            }

                            // Only tables with at least one row are kept. Each is shown with
                            // selection and all its rows preselected, each row is linked back to
                            // its table, and every cell value is formatted.
                            tables = new ThreadSafeObservableCollection<ProjectTable>(tempTable.Where(p => p.TabRows != null && p.TabRows.Count > 0).ToList());
                            foreach (var item in tables)
                            {
                                item.IsShowSelect = true;
                                foreach (var rowInfo in item.TabRows)
                                {
                                    rowInfo.IsSelected = true;
                                    rowInfo.PrjTable = item;
                                    foreach (var cellInfo in rowInfo.TabRows.Values)
                                    {
                                        ProjectReuseManager.FormatProjectSpecializedInfoValue(cellInfo);
                                    }
                                }
                            }
                        }
                        //限制投标文件中不需要复用的工程信息
                        prjInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>(prjInfos.Where(x => !ProjectFileManager.CurrentBidderFileInfo.ProjectInfoList.Any(y => y.IsSync && !y.IsCanEditAfterSync && y.WordFieldName == x.WordFieldName)).ToList());
                        // prjInfos was filtered just before this call to drop entries whose
                        // WordFieldName matches a current-file project info that is synced and not
                        // editable after sync, the same rule that disables Word fields in Do; for
                        // example, a synced, locked field keeps its current value and is not
                        // offered for reuse.
                        ProjectInfoManager.SetProjectInfoVisible(ProjectFileManager.CurrentBidderFileInfo, prjInfos);
                        // The temp extraction folder is removed here, right before the successful
                        // return.
                        FileHelper.DeleteFileByDirectory(new DirectoryInfo(tmpFileDir));
                        return true;
                    }
                }
            }
            // Reached when the dialog is cancelled, the file no longer exists, or extraction
            // fails.
            return false;
        }

        /// <summary>
        /// 保存工程信息
        /// </summary>
        /// <param name="prjFileInfo"></param>
        /// <param name="projectEditInfo"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SaveProjectInfo(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo,
            out List<string> editPrjInfoIds, out List<string> editTableIds)
        {
            // editPrjInfoIds gets the ids of changed project infos plus the derived field names
            // returned by SaveProjectTable; editTableIds gets the distinct ids of tables flagged
            // IsValueChange.
            editPrjInfoIds = new List<string>();
            editTableIds = new List<string>();

            List<string> ids = prjFileInfo.SaveEditProjectNumberInfo(projectEditInfo.AllProjectNumberList);

            editPrjInfoIds.AddRange(ids);

            // Word templates are reloaded, and the Word edit view model refreshes only the listed
            // catalogs, whenever any catalog id is pending.
            if (projectEditInfo.NeedReloadWordCatalogIds.Count > 0)
            {
                ProjectFileManager.Instance.ReloadWordTemplateList(prjFileInfo);
                ViewModelExtensions.GetVM<WordEditViewModel>(false).LoadWordTemplateList(projectEditInfo.NeedReloadWordCatalogIds);
            }

            // The table save runs after the project info save, so the two derived fields it sets
            // overwrite any value the user typed for them in this edit.
            List<string> tableEditIds = SaveProjectTable(prjFileInfo, projectEditInfo);

            editPrjInfoIds.AddRange(tableEditIds);

            editTableIds.AddRange(projectEditInfo.AllProjectTableList.Where(x => x.IsValueChange).Select(x => x.Id).Distinct());

            // The JSON round trip creates new TechReviewArticles objects, so the bidder file's
            // lists do not share instances with the edit model; ResetList replaces their contents.
            string techArticlesJson = JsonHelper.Serialize(projectEditInfo.TechArticlesList);
            prjFileInfo.TechArticlesList.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<TechReviewArticles>>(techArticlesJson));
            string techArticlesSwbJson = JsonHelper.Serialize(projectEditInfo.TechArticlesListSwb);
            prjFileInfo.TechArticlesListSwb.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<TechReviewArticles>>(techArticlesSwbJson));
        }

        /// <summary>
        /// 保存工程资料复用
        /// </summary>
        /// <param name="prjFileInfo"></param>
        /// <param name="projectEditInfo"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SaveProjectReuseInfo(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo)
        {
            // Same save path as SaveProjectInfo, but the changed ids and the table result are
            // discarded.
            prjFileInfo.SaveEditProjectNumberInfo(projectEditInfo.AllProjectNumberList);

            // Zbr and Zbdl info is saved only if some project info has either attribute type set,
            // a non-empty Value and IsValueChange true. For example, a changed value on an entry
            // with only ZbdlAttributeType set qualifies.
            if (projectEditInfo.AllProjectNumberList.Any(x => !(string.IsNullOrEmpty(x.ZbrAttributeType) && string.IsNullOrEmpty(x.ZbdlAttributeType)) && !string.IsNullOrEmpty(x.Value) && x.IsValueChange))
            {
                ProjectInfoManager.SaveZbrAndZbdlInfo(prjFileInfo);
            }
            if (projectEditInfo.NeedReloadWordCatalogIds.Count > 0)
            {
                ProjectFileManager.Instance.ReloadWordTemplateList(prjFileInfo);
                ViewModelExtensions.GetVM<WordEditViewModel>(false).LoadWordTemplateList(projectEditInfo.NeedReloadWordCatalogIds);
            }
            // The list of derived field names returned here is not used by this method.
            SaveProjectTable(prjFileInfo, projectEditInfo);

            string techArticlesJson = JsonHelper.Serialize(projectEditInfo.TechArticlesList);
            prjFileInfo.TechArticlesList.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<TechReviewArticles>>(techArticlesJson));
            string techArticlesSwbJson = JsonHelper.Serialize(projectEditInfo.TechArticlesListSwb);
            prjFileInfo.TechArticlesListSwb.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<TechReviewArticles>>(techArticlesSwbJson));
        }

        /// <summary>
        /// 保存项目表格
        /// </summary>
        /// <param name="prjFileInfo"></param>
        /// <param name="projectEditInfo"></param>
        /// <param name="specTables"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override List<string> SaveProjectTable(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo, IList<ProjectTable> specTables = null)
        {
            // When specTables is given it replaces the edit model's full table list for both the
            // save and the change checks.
            var tables = specTables ?? projectEditInfo.AllProjectTableList;
            var result = new List<string>();

            // Runs before the recomputation below, which reads prjFileInfo.ProjectTableList rather
            // than the tables argument.
            prjFileInfo.SaveEditProjectTable(tables);
            //资质
            if (tables.Any(p => p.Code == "TableZz" && p.IsValueChange))
            {
                // The field name is added to result even when no matching project info exists, so
                // callers treat it as edited either way.
                var zzOrg = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.WordFieldName == "工程_资质名称集合包含等级");
                if (zzOrg != null)
                {
                    string txtValue = Env_Kc.GetZzContent(prjFileInfo, prjFileInfo.ProjectTableList, "TableZz", true);

                    zzOrg.Value = txtValue;
                }
                result.Add("工程_资质名称集合包含等级");
            }
            //人员
            if (tables.Any(p => p.Code == "TableRy" && p.IsValueChange))
            {
                var zzOrg = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.WordFieldName == "工程_人员经历（名称（证书号）:描述）");
                if (zzOrg != null)
                {
                    // Same helper as the TableZz case but with false as the last argument.
                    string txtValue = Env_Kc.GetZzContent(prjFileInfo, prjFileInfo.ProjectTableList, "TableRy", false);
                    zzOrg.Value = txtValue;
                }
                result.Add("工程_人员经历（名称（证书号）:描述）");
            }

            return result;
        }

        /// <summary>
        /// 更新文件
        /// </summary>
        /// <param name="prjFileInfo"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool UpdateFile(BidderFileInfo prjFileInfo)
        {
            // VersionUpdate asks the user, BehindUpdate upgrades without a prompt here, and any
            // other update type returns false.
            if (prjFileInfo.UpdateType == UpdateType.VersionUpdate)//基础数据更新 需覆盖文件
            {
                // On Yes, the opened file is first copied beside itself as
                // name_UpdateBefor_(yyyy-MM-dd_HH-mm-ss).ext, overwriting any copy of that name,
                // then upgraded and reread.
                string backupFile = prjFileInfo.OpenFilePath;
                string subtext = string.Empty;

                // The prompt shows ConfigUpdateVersion followed by a comma and subtext, which is
                // empty here.
                if (base.MessageBoxService.YesNo("该投标文件包含配置文件已更新至版本"
                    + prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion + "," + subtext))
                {
                    File.Copy(backupFile, Path.GetDirectoryName(backupFile) + "/" +
                        Path.GetFileNameWithoutExtension(backupFile) + "_UpdateBefor_(" + DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss") +
                        ")" +
                        Path.GetExtension(backupFile), true);
                    UpgradeOldArchives(prjFileInfo, false);
                    ProjectFileManager.Instance.ReadTenderData(prjFileInfo);
                    return true;
                }
                else
                {
                    // On No, template files are prepared for the current version, but the upgrade
                    // is still forced when both version strings are equal and
                    // ConfigMustUpdateVersion is higher. Example: both "2.44", with must versions
                    // 2.47 and 2.43, gives an upgrade.
                    ProjectFileManager.PrepareTemplateFile(prjFileInfo, "", prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion);

                    if (prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion == prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion
                        && prjFileInfo.UpdateVersionInfo.ConfigMustUpdateVersion > prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion)
                    {
                        UpgradeOldArchives(prjFileInfo, false);
                        ProjectFileManager.Instance.ReadTenderData(prjFileInfo);
                        return true;
                    }
                }
            }
            else if (prjFileInfo.UpdateType == UpdateType.BehindUpdate)//基础数据更新 需覆盖文件 已经由【UpgradeOld】内部提示
            {
                // BehindUpdate upgrades straight away; no prompt is shown in this method.
                UpgradeOldArchives(prjFileInfo, false);
                ProjectFileManager.Instance.ReadTenderData(prjFileInfo);
                return true;
            }
            // Returns false when no upgrade ran, for example when the user declines and the forced
            // condition does not hold.
            return false;
        }

        /// <summary>
        /// Applies data patches one after another. Each block is gated on its own, so several can
        /// run in one call, and each block that runs refreshes all Word content.
        /// CurrentMustUpdateVersion is compared as a decimal, while ConfigUpdateVersion is matched
        /// as an exact string.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void AfterUpdate(BidderFileInfo prjFileInfo)
        {
            // Below must version 2.38, score bounds are copied from the TechArticles element that
            // matches Idx, Group and Title; items with no match keep their values.
            if (prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 2.38M)
            {
                foreach (var item in prjFileInfo.TechArticlesList)
                {
                    XElement child = prjFileInfo.XElementConfig
                        .XPathSelectElement("./EmbedTemplate/EvaluateInfo/TechEvaluateInfo/TechArticles[@Idx='" + item.Idx + "' and @Group='" + item.Group + "' and @Title='" + item.Title + "']");
                    if (child != null)
                    {
                        item.ScoreHeight = child.GetXmlAttributeValue("ScoreHeight");
                        item.ScoreLow = child.GetXmlAttributeValue("ScoreLow");
                        item.PsysMaxScore = child.GetXmlAttributeValue("PsysMaxScore");
                        item.PsysMinScore = child.GetXmlAttributeValue("PsysMinScore");
                    }
                }
                ViewModelExtensions.GetVM<WordEditViewModel>(false).UpdateAllWord(true);
            }
            // Clears Value and DefaultValue of entries whose WordFieldName is MultiLine and
            // empties all TableRy rows. A 商务标 article is added only when none exists, so running
            // this again does not add a duplicate.
            if (prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion == "2.42" && prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 2.43M)
            {
                foreach (var item in prjFileInfo.ProjectInfoList.Where(p => p.WordFieldName == "MultiLine").ToList())
                {
                    item.Value = "";
                    item.DefaultValue = "";
                }
                ProjectTable tableRy = prjFileInfo.ProjectTableList.Where(p => p.Code == "TableRy").FirstOrDefault();
                if (tableRy != null)
                {
                    tableRy.TabRows.Clear();
                }

                if (!prjFileInfo.TechArticlesListSwb.Any(p => p.PSYS == "商务标"))
                {
                    prjFileInfo.TechArticlesListSwb.Add(new TechReviewArticles
                    {
                        Idx = "999",
                        TitleNum = "999.九",
                        ScoreLow = "",
                        ScoreHeight = "@价格评标",
                        Title = "商务评审1",
                        PSYS = "商务标",
                        PsysMinScore = "",
                        PsysMaxScore = "@价格评标",
                        Level = 2,
                        Name = "BizExamMethod1",
                        IsCanEdit = true
                    });
                }
                ViewModelExtensions.GetVM<WordEditViewModel>(false).UpdateAllWord(true);
            }

            // Sets the A1 技术标 article's high score to "21", then rebuilds the Swb tech list from
            // TechEvaluateInfoSwb templates only; if the config element is missing, the list is
            // kept.
            if (prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion == "2.44" && prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 2.47M)
            {
                var techArt = prjFileInfo.TechArticlesList.FirstOrDefault(p => p.Group == "A1" && p.PSYS == "技术标");
                if (techArt != null)
                {
                    techArt.ScoreHeight = "21";
                    techArt.PsysMaxScore = "21";
                }

                XElement tEvaluateInfo3 = prjFileInfo.XElementConfig.Element(XmlHelper.XmlCfg_TEvaluateInfo);
                var xmlEvaluateInfos3 = tEvaluateInfo3?.Elements("EvaluateInfo");
                if (xmlEvaluateInfos3 != null)
                {
                    prjFileInfo.TechArticlesListSwb.Clear();
                    foreach (var element in xmlEvaluateInfos3)
                    {
                        if (element.GetXmlAttributeValue("BidTemplate") == "TechEvaluateInfoSwb")
                        {
                            EvaluateInfoManager.LoadTechSwbEvaluateInfo(prjFileInfo, element.GetXmlAttributeValue("XmlData"));
                        }
                    }
                }
                ViewModelExtensions.GetVM<WordEditViewModel>(false).UpdateAllWord(true);
            }

            // This block and the next both require config version "2.426" but use different
            // thresholds; a must version of 2.49 runs both, while 2.505 runs only the next one.
            if (prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion == "2.426" && prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 2.50M)
            {
                var techArt = prjFileInfo.TechArticlesList.FirstOrDefault(p => p.Group == "A1" && p.PSYS == "技术标");
                if (techArt != null)
                {
                    techArt.ScoreHeight = "1.5";
                }
                ViewModelExtensions.GetVM<WordEditViewModel>(false).UpdateAllWord(true);
            }

            if (prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion == "2.426" && prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 2.51M)
            {
                // Only the Swb primary entry with Idx "1" is changed; its FileNodeNew is cleared.
                var primaryEvalInfo = prjFileInfo.SwbPrimaryEvaluateInfoList.FirstOrDefault(p => p.Idx == "1");
                if (primaryEvalInfo != null)
                {
                    primaryEvalInfo.PSYS = "商务标";
                    primaryEvalInfo.PSBZ = "商务标";
                    primaryEvalInfo.FileNodeNew = "";

                }
                ViewModelExtensions.GetVM<WordEditViewModel>(false).UpdateAllWord(true);
            }

            // Runs whenever SortIdxCompare returns true for the config version against "2.426",
            // with no must-version check, so it applies on every call that passes that test.
            if (FormatHelper.SortIdxCompare(prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion, "2.426"))
            {
                var primaryEvalInfo = prjFileInfo.SwbPrimaryEvaluateInfoList.FirstOrDefault(p => p.TitleNum == "二、评标办法目录");
                if (primaryEvalInfo != null)
                {
                    primaryEvalInfo.PSBZ = "（一）评标办法\r\n（二）评标因素补充信息（如需排序的，排序为评标办法之后）";
                }
                ViewModelExtensions.GetVM<WordEditViewModel>(false).UpdateAllWord(true);
            }
        }
        #endregion
    }
}
