/*
 * Handles the Sj area's project files in the main view-model business layer. It upgrades an opened
 * project file, loads project data and evaluation items into a BidderFileInfo, and reads reusable
 * project data from a file the user picks. It also saves edits from a ProjectEditInfo back into
 * the project object and applies fixes tied to specific versions after an upgrade. LoadData hands
 * most loading to the manager classes, then ConvertHb_Sj rebuilds the evaluation lists from the
 * config XML, refills the shared StaticObj word-field collections and writes the config back to
 * disk. SaveProjectInfo and SaveProjectReuseInfo both call SaveProjectTable, which also pushes
 * changed tender tables into matching project info items. UpdateFile and AfterUpdate both branch
 * on the values held in UpdateVersionInfo.
 */
using Caliburn.Micro;
using FileVerification.Business;
using FileVerification.Business.DataManager;
using FileVerification.Business.Interface;
using FileVerification.Business.ProjectReuse;
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.EnvironmentUtil.BaseEnv.Areas.Sj;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using System.Xml.XPath;

namespace FileVerification.WPF.ViewModel.Areas.Sj.VmBuss
{
    /// <summary>
    /// Sj-area override of MainVmBussBase; the MessageBoxService used below is not declared here
    /// and comes from the base class.
    /// </summary>
    public class MainVmBuss_Sj : MainVmBussBase
    {
        /// <summary>
        /// Only passes the window manager and message box service on to the base class; this class
        /// adds no state of its own.
        /// </summary>
        public MainVmBuss_Sj(IWindowManager windowManager, IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        {
        }

        /// <summary>
        /// Returns true only when the archive was upgraded and the tender data re-read. A
        /// VersionUpdate asks the user first: Yes always upgrades after taking a backup. No
        /// upgrades only when the version numbers match but the must-update number is newer. A
        /// BehindUpdate always upgrades, and any other update type returns false without touching
        /// the file.
        /// </summary>
        public override bool UpdateFile(BidderFileInfo prjFileInfo)
        {
            if (prjFileInfo.UpdateType == UpdateType.VersionUpdate)
            {
                // Keeps the path of the file that is open now, so the backup can be written next
                // to it before anything changes.
                string oldFilePath = prjFileInfo.OpenFilePath;
                string tipFilePath = string.Empty;
                // The prompt names ConfigUpdateVersion, the version the file will be marked as
                // updated to; the second line of the message comes from tipFilePath.
                if (MessageBoxService.YesNo($"工程旧文件还原点会被标记【备份-更新至{ prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion}】\r\n{tipFilePath}"))
                {
                    // The backup goes in the same folder under the old name plus a suffix with a
                    // yyyyMMddHHmmss timestamp, keeping the original extension. For example,
                    // a.docx becomes a_备份-【更新至 followed by the timestamp and .docx. Overwrite is
                    // true, so a second backup made in the same second replaces the first.
                    File.Copy(oldFilePath, Path.GetDirectoryName(oldFilePath) + "\\" + Path.GetFileNameWithoutExtension(oldFilePath) + $"_备份-【更新至{DateTime.Now.ToString("yyyyMMddHHmmss")}" + Path.GetExtension(oldFilePath), true);
                    // The archive is upgraded before ReadTenderData, so the re-read picks up the
                    // upgraded content rather than the old one.
                    UpgradeOldArchives(prjFileInfo, false);//更新归档文件
                    ProjectFileManager.Instance.ReadTenderData(prjFileInfo);//重新读取投标文件
                    return true;
                }
                else
                {
                    // The user declined the backup. The template is still prepared for the current
                    // version before deciding whether a silent upgrade is needed.
                    ProjectFileManager.PrepareTemplateFile(prjFileInfo, "", prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion);
                    // Upgrades without a backup only when the config and current version strings
                    // are equal but the config's must-update number is higher. For example, both
                    // at "1.41" with must-update 1.42 against 1.41 upgrades; 1.41 against 1.41
                    // falls through and returns false.
                    if (prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion == prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion && prjFileInfo.UpdateVersionInfo.ConfigMustUpdateVersion > prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion)
                    {
                        // 更新归档文件
                        UpgradeOldArchives(prjFileInfo, false);
                        // 重新读取投标文件
                        ProjectFileManager.Instance.ReadTenderData(prjFileInfo);
                        return true;
                    }
                }
            }
            //判断是需要更新程序到新版本的进行更新程序
            else if (prjFileInfo.UpdateType == UpdateType.BehindUpdate)
            {
                // 更新归档文件
                UpgradeOldArchives(prjFileInfo, false);
                // 重新读取投标文件
                ProjectFileManager.Instance.ReadTenderData(prjFileInfo);
                return true;
            }
            // Reached when the user declined and the versions did not call for a forced upgrade,
            // or when UpdateType is neither of the two handled values.
            return false;
        }

        /// <summary>
        /// 根据投标文件属性加载工程数据
        /// </summary>
        /// <param name="bidderFile">投标文件对象</param>
        /// <param name="isNewFile">是否新建工程</param>
        public override void LoadData(BidderFileInfo bidderFile, bool isNewFile)
        {
            // Project numbers, tables and attachments are loaded first. ConvertHb_Sj then reads
            // ProjectInfoList, ValidateList and XElementConfig from the same object, so it has to
            // stay after these loaders.
            ProjectInfoManager.LoadProjectNumberData(bidderFile);
            ProjectTableManager.LoadProjectTableData(bidderFile);
            ProjectFileManager.Instance.LoadAttachmentFileData(bidderFile);
            ConvertHb_Sj(bidderFile);
            // 如果不是新建工程才加载评标数据
            if (!isNewFile)
            {
                // A newly created project has no saved evaluation data yet, so the technical
                // evaluation XML is read only for existing files.
                EvaluateInfoManager.LoadTechEvaluateInfoFormDataXml(bidderFile);
            }
        }

        /// <summary>
        /// Rebuilds the evaluation lists from the TenderLawsData section of the config and works
        /// out which Word fields are locked or pre-filled. It stores those results in the shared
        /// StaticObj collections, saves the config to BaseDir, and clears every change flag so that
        /// loading does not count as an edit.
        /// </summary>
        private void ConvertHb_Sj(BidderFileInfo a)
        {
            // When no "是否补招" item exists, IsSupplementTender keeps whatever value it had.
            // Otherwise it is true only for the exact value "是".
            var projectInfo = a.ProjectInfoList.FirstOrDefault(p => p.Name == "是否补招");
            if (projectInfo != null)
            {
                a.IsSupplementTender = projectInfo.Value == "是";
            }
            // If TenderLawsData is missing, Element returns null and the ?. makes evaluateInfos
            // null too. The four evaluation lists are then left as they were instead of being
            // cleared.
            var evaluateInfo = a.XElementConfig.Element("TenderLawsData");
            var evaluateInfos = evaluateInfo?.Elements("EvaluateInfo");
            if (evaluateInfos != null)
            {
                // All four lists are emptied before the loaders run, so loading again does not
                // append duplicate items.
                a.TechArticlesList.Clear();
                a.TechArticlesListSwb.Clear();
                a.PrimaryEvaluateInfoList.Clear();
                a.SwbPrimaryEvaluateInfoList.Clear();
                foreach (var item in evaluateInfos)
                {
                    // Each EvaluateInfo element picks its loader by its ConfigCode attribute, and
                    // the same code is passed on to that loader. Codes not listed in the switch
                    // are skipped silently. Two elements with the same code would run the loader
                    // twice.
                    var value = XmlHelper.GetXmlAttributeValue(item, "ConfigCode");
                    switch (value)
                    {
                        case "FZRJRYBH":
                            EvaluateInfoManager.LoadPrimaryEvaluateInfo(a, XmlHelper.GetXmlAttributeValue(item, "ConfigCode"));
                            break;
                        case "ZtbFileReviewArticles":
                        case "ZyjsrymdInfo":
                        case "jgpsfind":
                        case "jgpsfindSwb":
                        case "TechReviewArticlesSwb":
                        case "SwbPfpb":
                        case "ZbfaPingfenXiangInfo":
                        case "ZbfaPingfenXiangInfoBGP":
                            EvaluateInfoManager.LoadTechEvaluateInfo(a, XmlHelper.GetXmlAttributeValue(item, "ConfigCode"));
                            break;
                        case "SwbPxpb":
                            EvaluateInfoManager.LoadPrimarySwbEvaluateInfo(a, XmlHelper.GetXmlAttributeValue(item, "ConfigCode"));
                            break;
                        case "FZRJRYBHSWB":
                        case "TechReviewArticlesSwbKF":
                        case "SwbjgpsfindSwbKF":
                            EvaluateInfoManager.LoadTechSwbEvaluateInfo(a, XmlHelper.GetXmlAttributeValue(item, "ConfigCode"));
                            break;
                    }
                }
            }
            // These collections are static and shared, so they are reset on every load to stop
            // Word fields from a project loaded earlier carrying over.
            StaticObj.DiabledWordFields.Clear();
            StaticObj.SyncCanEditWordFieldDict.Clear();
            foreach (var prjInfo in a.ProjectInfoList)
            {
                // Project info items are matched to validation entries by Id. Items with no entry,
                // or whose entry has an empty WordFieldName, get no Word field handling.
                var value = a.ValidateList.FirstOrDefault(x => x.Id == prjInfo.Id);
                if (value != null && !string.IsNullOrEmpty(value.WordFieldName))
                {
                    #region 加载时处理是否同步招标文件填充信息时处理错误添加WordFieldName下招标函信息至是否可编辑信息
                    // A synced item is locked ("0", added to DiabledWordFields) only when it has a
                    // value and may not be edited after sync. If it is empty or editable after
                    // sync, it is unlocked ("1") and its DefaultValue is recorded as editable
                    // pre-filled content.
                    if (prjInfo.IsSync)
                    {
                        if (!string.IsNullOrEmpty(prjInfo.Value) && !prjInfo.IsCanEditAfterSync)
                        {
                            //不可编辑
                            value.IsEnabled = "0";
                            StaticObj.DiabledWordFields.Add(value.WordFieldName);
                        }
                        else
                        {
                            //可编辑
                            value.IsEnabled = "1";
                            StaticObj.SyncCanEditWordFieldDict.Add(value.WordFieldName, prjInfo.DefaultValue);
                        }
                    }
                    else
                    {
                        #region 超链接类型验证项的禁用时修改
                        // For items that are not synced, a hyperlink field already marked disabled
                        // stays listed as disabled. This check comes first, so such a field is
                        // never also added to the editable pre-fill dictionary.
                        if (value.IsHtField && value.IsEnabled == "0")
                        {
                            StaticObj.DiabledWordFields.Add(value.WordFieldName);
                        }
                        #endregion
                        #region 招标文件内有同步数据
                        else if (!string.IsNullOrWhiteSpace(prjInfo.DefaultValue) && value.IsCheckBox != "1" && value.Type != "Attachment" && value.Type != Constants.TipType && value.Type != Constants.SpecCharType)
                        {
                            // Only a non-blank DefaultValue on a field that is not a checkbox,
                            // attachment, tip or special-character type counts as pre-filled
                            // tender content that can still be edited.
                            StaticObj.SyncCanEditWordFieldDict.Add(value.WordFieldName, prjInfo.DefaultValue);
                        }
                        #endregion
                    }
                    #endregion
                }
            }
            // Visibility is set only after the validation entries have been updated. The config
            // XML, which the evaluation loaders may have changed, is then saved under BaseDir
            // using EnvironmentInfo.ConfigFileName.
            ProjectInfoManager.SetProjectInfoVisible(a, a.ProjectInfoList);
            // 保存h类型的配置文件
            a.XElementConfig.Save(a.BaseDir + EnvironmentInfo.ConfigFileName);
            // 加载完成之后把所有勾选值重置为false
            foreach (var item in a.ProjectInfoList)
            {
                // Load may have set values, so every change flag is reset here. The save logic
                // filters on IsValueChange and should see only what the user edits afterwards.
                item.IsValueChange = false;
            }
        }

        /// <summary>
        /// 从所选文件读取复用的工程数据
        /// </summary>
        /// <returns></returns>
        public override bool ReadProjectDataFormFile(out ThreadSafeObservableCollection<ProjectNumberInfo> prjInfos,
                                                    out ThreadSafeObservableCollection<ProjectTable> tables,
                                                    out string errorMsg)
        {
            // Every output is set before the dialog opens, so each return path leaves them
            // non-null. The method returns false with an empty errorMsg when the dialog is
            // cancelled, the file is missing or unzipping fails. The message is set only when the
            // file is not reusable.
            errorMsg = string.Empty;
            prjInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>();
            tables = new ThreadSafeObservableCollection<ProjectTable>();
            var readPrjInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>();
            var readTables = new ThreadSafeObservableCollection<ProjectTable>();
            var validates = new ThreadSafeObservableCollection<ValidateInfo>();
            var selectInfos = new ThreadSafeObservableCollection<SelectInfo>();
            // The filter also offers .mdb, but the extension switch below handles only .doc, .docx
            // and .zip. Any other picked file keeps canResuse false and ends with the "cannot be
            // reused" message.
            var modifyInfo = new System.Windows.Forms.OpenFileDialog
            {
                Filter = "Word文件|*.docx;*.doc;*.mdb;*.zip"
            };
            if (modifyInfo.ShowDialog() == DialogResult.OK)
            {
                var tableValidates = new List<TableValidate>();
                var path = modifyInfo.FileName;
                if (File.Exists(path))
                {
                    string fileExtension = Path.GetExtension(path).ToLower();
                    string reviewFilePath = "";
                    string archiveFilePath = "";
                    string configFilePath = "";
                    // A new folder name under the system temp path, made from a random file name
                    // with its extension removed, so that separate reads do not share extracted
                    // files.
                    string prjInfoDir = Path.GetTempPath() + Path.GetFileNameWithoutExtension(Path.GetRandomFileName());
                    // Word files are unzipped too, because the code expects the config and archive
                    // files inside the extracted package rather than in the document body.
                    if (ZipHelper.UnZipFiles(path, prjInfoDir, false))
                    {
                        bool canResuse = false;
                        switch (fileExtension)
                        {
                            case ".doc":
                            case ".docx":
                                {
                                    configFilePath = prjInfoDir + EnvironmentInfo.ConfigFileName;
                                    // A Word file is reusable only if the root of its extracted
                                    // config has a TemplateFileType attribute equal to GC02SJ. Its
                                    // data then comes from the archive file instead of a review
                                    // file.
                                    canResuse = XmlHelper.GetXmlAttributeValue(XDocument.Load(configFilePath).Root, "TemplateFileType") == TemplateFileType.GC02SJ.ToString();
                                    archiveFilePath = prjInfoDir + EnvironmentInfo.ArchiveFileName;
                                }
                                break;
                            case ".zip":
                                {
                                    canResuse = true;
                                    // Takes the first file in the package's solution subfolder
                                    // whose lower-cased name ends with StaticObj.ReviewFileName;
                                    // reviewFilePath is null when there is none.
                                    // Directory.GetFiles throws if the solution folder itself does
                                    // not exist.
                                    reviewFilePath = Directory.GetFiles(prjInfoDir + "\\solution").Where(x => x.ToLower().EndsWith(StaticObj.ReviewFileName)).FirstOrDefault();
                                }
                                break;
                        }
                        if (!canResuse)
                        {
                            errorMsg = "此工程选择文件不能用于项目复用功能";
                            return false;
                        }
                        // The GC02TB_xml.zip template is prepared first, and the path below points
                        // to its copy under the Template\NullPrj folder of the application base
                        // directory.
                        var tre = $"GC02TB_xml.zip";
                        ConfigInfoManager.PrepareFileTemplateFile($"{tre}", "", "");
                        var path1 = AppDomain.CurrentDomain.BaseDirectory + "\\Template\\NullPrj\\" + tre;
                        if (!string.IsNullOrEmpty(path1))
                        {
                            // Builds empty project info items and validation rules from the
                            // template and returns the template XDocument. That document then
                            // shapes the table list and supplies the SelectInfo nodes read below.
                            var prjInfosXDoc = ProjectReuseManager.ProjectInfosBuild(readPrjInfos, validates, path1, ProjectFileManager.CurrentBidderFileInfo.BaseDir);
                            ProjectReuseManager.ProjectTablesBuild(readTables, validates, tableValidates, prjInfosXDoc);

                            // A review file found in a .zip package takes priority; otherwise the
                            // values come from the archive file of a Word document. The two paths
                            // fill the same readPrjInfos and readTables collections.
                            if (!string.IsNullOrEmpty(reviewFilePath))
                            {
                                var reviewFiledoc = XDocument.Load(reviewFilePath);
                                //项目信息
                                ProjectReuseManager.ProjectInfoCmpt(readPrjInfos, validates, reviewFiledoc);
                                //项目明细表
                                ProjectReuseManager.ProjectTableFieldCmpt(readTables, reviewFiledoc, true);
                            }
                            else if (!string.IsNullOrEmpty(archiveFilePath))
                            {
                                ProjectInfoManager.GetAllModel(archiveFilePath, readPrjInfos);
                                ProjectInfoManager.GetProjectTableList(archiveFilePath, readTables);
                            }

                            // SelectInfo rules under Configure/RulesReuseInfo in the template
                            // update the selectable options. With no such nodes, this step is
                            // skipped.
                            var xeles = prjInfosXDoc.XPathSelectElements("//Configure/RulesReuseInfo/SelectInfo").ToList();
                            if (xeles != null && xeles.Count > 0)
                            {
                                ProjectReuseManager.SelectListUpdate(selectInfos, xeles);
                            }
                            if (canResuse)
                            {
                                // Only items that actually got a value from the source file are
                                // offered. Each is formatted so that Chinese upper-case amounts
                                // display correctly.
                                prjInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>(readPrjInfos.Where(p => !string.IsNullOrEmpty(p.Value)).ToList());
                                foreach (var item in prjInfos)
                                {
                                    //中文大写金额格式化
                                    ProjectReuseManager.FormatProjectInfoValue(item);
                                }
                                // Only tables with at least one row are kept. Every row starts
                                // selected and gets a back-reference to its table so that later
                                // selection logic can reach the table from the row.
                                tables = new ThreadSafeObservableCollection<ProjectTable>(readTables.Where(x => x.TabRows != null && x.TabRows.Count > 0).ToList());

                                foreach (var item in tables)
                                {
                                    item.IsShowSelect = true;
                                    foreach (var item2 in item.TabRows)
                                    {
                                        item2.IsSelected = true;
                                        item2.PrjTable = item;
                                        foreach (var item3 in item2.TabRows.Values)
                                        {
                                            //中文大写金额格式化
                                            ProjectReuseManager.FormatProjectSpecializedInfoValue(item3);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                string readPath = AppDomain.CurrentDomain.BaseDirectory + "/Template/PrjInfoTableData.json";
                                if (File.Exists(readPath))
                                {
                                    var readPrjInfWordMappers = ProjectReuseManager.GetSameWordFieldName(prjInfos, readPrjInfos, readPath);
                                    var formatReadTables = new ThreadSafeObservableCollection<ProjectTable>(
                                     JsonHelper.Deserialize<List<ProjectTable>>(JsonHelper.Serialize(ProjectFileManager.CurrentBidderFileInfo.ProjectTableList.ToList()))
                                     );
                                    foreach (var item in formatReadTables)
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
                                    ProjectReuseManager.ProjectTableMapperDic(tables, readTables, readPrjInfWordMappers, formatReadTables);

                                }
                            }
                        }
                        // Items whose WordFieldName matches a current-project item that is synced
                        // and locked after sync are removed. This keeps reuse from overwriting
                        // locked tender content. Visibility then follows the rules of the current
                        // project.
                        prjInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>(prjInfos.Where(p => !ProjectFileManager.CurrentBidderFileInfo.ProjectInfoList.Any(y => y.IsSync && !y.IsCanEditAfterSync && y.WordFieldName == p.WordFieldName)).ToList());
                        ProjectInfoManager.SetProjectInfoVisible(ProjectFileManager.CurrentBidderFileInfo, prjInfos);
                        // The extracted temp folder is deleted once all data has been read into
                        // memory, just before reporting success.
                        FileHelper.DeleteFileByDirectory(new DirectoryInfo(prjInfoDir));
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 保存项目信息
        /// </summary>
        /// <param name="editPrjInfoIds">修改项目信息Ids</param>
        /// <param name="editTableIds">修改明细表Ids</param>
        public override void SaveProjectInfo(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo, out List<string> editPrjInfoIds, out List<string> editTableIds)
        {
            // The changed Word catalogs are computed from prjFileInfo before the edited values are
            // written into it by the save call below.
            editPrjInfoIds = new List<string>();
            editTableIds = new List<string>();
            projectEditInfo.ValueChangedWordCatalogIds(prjFileInfo);
            // 保存项目信息
            var prjInfos = prjFileInfo.SaveEditProjectNumberInfo(projectEditInfo.AllProjectNumberList);
            // Starts the list of edited ids with the ids that SaveEditProjectNumberInfo returns.
            // Ids from the table save are added to the same list further down.
            editPrjInfoIds.AddRange(prjInfos);
            // 保存目录更新字段名
            ProjectFileManager.Instance.ReloadWordTemplateList(prjFileInfo);
            //录入招标人或招标代理相关信息并有修改时，把数据写入对应的XML节点
            if (projectEditInfo.AllProjectNumberList.Any(x => (!string.IsNullOrEmpty(x.ZbrAttributeType) || !string.IsNullOrEmpty(x.ZbdlAttributeType)) && !string.IsNullOrEmpty(x.Value) && x.IsValueChange))
            {
                // Runs only if at least one item with a 招标人 or 招标代理 attribute type has a non-empty
                // value and was changed in this edit.
                ProjectInfoManager.SaveZbrAndZbdlInfo(prjFileInfo);
            }
            // 保存后重置需要重新加载目录
            if (projectEditInfo.NeedReloadWordCatalogIds.Count > 0)
            {
                // Only the catalogs collected as needing a reload are reloaded in the Word editor
                // view model, not the whole document.
                ViewModelExtensions.GetVM<WordEditViewModel>(false).LoadWordTemplateList(projectEditInfo.NeedReloadWordCatalogIds);
            }
            // 保存项目明细表
            var prjTables = SaveProjectTable(prjFileInfo, projectEditInfo);
            // The ids returned for tender tables are added to editPrjInfoIds, not editTableIds,
            // because SaveProjectTable writes those tables into project info items.
            editPrjInfoIds.AddRange(prjTables);
            // 获取被勾选或修改过的明细表Ids
            editTableIds.AddRange(projectEditInfo.AllProjectTableList.Where(x => x.IsValueChange).Select(x => x.Id).Distinct());
            #region 保存技术标评审项和评分项
            //技术标评审项
            var techArticlesListJson = JsonHelper.Serialize(projectEditInfo.TechArticlesList);
            // The JSON round-trip gives prjFileInfo fresh objects, so later changes to the edit
            // dialog's items do not reach the saved lists, and ResetList replaces the old
            // contents.
            prjFileInfo.TechArticlesList.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<TechReviewArticles>>(techArticlesListJson));
            //技术标商务评审项
            var swbPrimaryEvaluateInfoListJson = JsonHelper.Serialize(projectEditInfo.SwbPrimaryEvaluateInfoList);
            // Same copy-and-replace for the technical-bid commercial review items.
            prjFileInfo.SwbPrimaryEvaluateInfoList.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<PrimaryEvaluateInfo>>(swbPrimaryEvaluateInfoListJson));
            //商务标评审项
            var techArticlesListSwbJson = JsonHelper.Serialize(projectEditInfo.TechArticlesListSwb);
            // Same copy-and-replace for the commercial-bid review items.
            prjFileInfo.TechArticlesListSwb.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<TechReviewArticles>>(techArticlesListSwbJson));
            #endregion
        }

        /// <summary>
        /// 保存项目信息
        /// </summary>
        public override void SaveProjectReuseInfo(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo)
        {
            // 保存项目信息
            var prjInfos = prjFileInfo.SaveEditProjectNumberInfo(projectEditInfo.AllProjectNumberList);
            //录入招标人或招标代理相关信息并有修改时，把数据写入对应的XML节点
            if (projectEditInfo.AllProjectNumberList.Any(x => (!string.IsNullOrEmpty(x.ZbrAttributeType) || !string.IsNullOrEmpty(x.ZbdlAttributeType)) && !string.IsNullOrEmpty(x.Value) && x.IsValueChange))
            {
                // Same rule as in SaveProjectInfo: changed 招标人 or 招标代理 values with content are
                // written to their XML nodes.
                ProjectInfoManager.SaveZbrAndZbdlInfo(prjFileInfo);
            }
            // 保存后重置需要重新加载目录
            if (projectEditInfo.NeedReloadWordCatalogIds.Count > 0)
            {
                // 保存目录更新字段名
                ProjectFileManager.Instance.ReloadWordTemplateList(prjFileInfo);
                // Unlike SaveProjectInfo, the Word template list is reloaded only when some
                // catalog needs it, and the ids returned by the saves are not collected.
                ViewModelExtensions.GetVM<WordEditViewModel>(false).LoadWordTemplateList(projectEditInfo.NeedReloadWordCatalogIds);
            }
            // 保存项目明细表
            SaveProjectTable(prjFileInfo, projectEditInfo);
            #region 保存技术标评审项和评分项
            //技术标评审项
            var techArticlesListJson = JsonHelper.Serialize(projectEditInfo.TechArticlesList);
            // After the copy, blank score bounds are filled from the item just before it when both
            // share the same PSYS. Because the loop runs in order, a filled value carries down a
            // whole run. For example, A (PSYS x, max 10), B (x, blank) and C (x, blank) end with B
            // = 10 and then C = 10, taken from B.
            prjFileInfo.TechArticlesList.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<TechReviewArticles>>(techArticlesListJson));
            int idx = -1;
            // ToArray gives a fixed snapshot to loop over, while the live list is indexed by the
            // same position. The list is not reordered inside the loop, so idx - 1 is always the
            // item before.
            foreach (var item in prjFileInfo.TechArticlesList.ToArray())
            {
                idx++;
                // The first item has nothing before it and keeps its blank bounds.
                if (idx > 0)
                {
                    //获取上一项最大分数
                    if (string.IsNullOrEmpty(item.PsysMaxScore) && !string.IsNullOrEmpty(item.PSYS) && prjFileInfo.TechArticlesList[idx - 1].PSYS == item.PSYS && !string.IsNullOrEmpty(prjFileInfo.TechArticlesList[idx - 1].PsysMaxScore))
                    {
                        item.PsysMaxScore = prjFileInfo.TechArticlesList[idx - 1].PsysMaxScore;
                    }
                    //获取上一项最小分数
                    if (string.IsNullOrEmpty(item.PsysMinScore) && !string.IsNullOrEmpty(item.PSYS) && prjFileInfo.TechArticlesList[idx - 1].PSYS == item.PSYS && !string.IsNullOrEmpty(prjFileInfo.TechArticlesList[idx - 1].PsysMinScore))
                    {
                        item.PsysMinScore = prjFileInfo.TechArticlesList[idx - 1].PsysMinScore;
                    }
                }
            }
            //技术标商务评审项
            var swbPrimaryEvaluateInfoListJson = JsonHelper.Serialize(projectEditInfo.SwbPrimaryEvaluateInfoList);
            // The commercial review list is copied as in SaveProjectInfo, with no score
            // carry-down.
            prjFileInfo.SwbPrimaryEvaluateInfoList.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<PrimaryEvaluateInfo>>(swbPrimaryEvaluateInfoListJson));
            //商务标评审项
            var techArticlesListSwbJson = JsonHelper.Serialize(projectEditInfo.TechArticlesListSwb);
            prjFileInfo.TechArticlesListSwb.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<TechReviewArticles>>(techArticlesListSwbJson));
            idx = -1;
            // Same carry-down of blank max and min scores for the commercial-bid review list.
            foreach (var item in prjFileInfo.TechArticlesListSwb.ToArray())
            {
                idx++;
                if (idx > 0)
                {
                    //获取上一项最大分数
                    if ((string.IsNullOrEmpty(item.PsysMaxScore) && !string.IsNullOrEmpty(item.PSYS) && prjFileInfo.TechArticlesListSwb[idx - 1].PSYS == item.PSYS && !string.IsNullOrEmpty(prjFileInfo.TechArticlesListSwb[idx - 1].PsysMaxScore)))
                    {
                        item.PsysMaxScore = prjFileInfo.TechArticlesListSwb[idx - 1].PsysMaxScore;
                    }
                    //获取上一项最小分数
                    if ((string.IsNullOrEmpty(item.PsysMinScore) && !string.IsNullOrEmpty(item.PSYS) && prjFileInfo.TechArticlesListSwb[idx - 1].PSYS == item.PSYS && !string.IsNullOrEmpty(prjFileInfo.TechArticlesListSwb[idx - 1].PsysMinScore)))
                    {
                        item.PsysMinScore = prjFileInfo.TechArticlesListSwb[idx - 1].PsysMinScore;
                    }
                }
            }
            #endregion
        }
        /// <summary>
        /// 保存勾选过的明细表
        /// </summary>
        /// <param name="prjFileInfo">工程对象</param>
        /// <param name="projectEditInfo">编辑对象</param>
        /// <param name="specTables">勾选的行数据</param>
        public override List<string> SaveProjectTable(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo, IList<ProjectTable> specTables = null)
        {
            // With no specTables given, every table in the edit object is saved. The returned list
            // holds only the project info names updated from tender tables.
            var tables = specTables ?? projectEditInfo.AllProjectTableList;
            var editPrjInfoIds = new List<string>();
            //保存明细表 
            prjFileInfo.SaveEditProjectTable(tables);
            // 只要保存的List中有招标人信息并且更改了就保存到项目信息中
            if (tables.Any(x => x.Code == "SettingProjectZbrTable" && x.IsValueChange))
            {
                // The 招标人信息 text is rebuilt by Env_Sj.GetZzContent from the project's full table
                // list, not just the saved subset. If there is no matching item, nothing is
                // written, but the name is still reported.
                var getZbrPrjInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "招标人信息");
                if (getZbrPrjInfo != null)
                {
                    var zbrPrj = Env_Sj.GetZzContent(prjFileInfo, prjFileInfo.ProjectTableList, "SettingProjectZbrTable", true);
                    getZbrPrjInfo.Value = zbrPrj;
                }
                editPrjInfoIds.Add("招标人信息");
            }
            // 只要保存的List中有招标代理信息并且更改了就保存到项目信息中
            if (tables.Any(x => x.Code == "SettingProjectZbdlTable" && x.IsValueChange))
            {
                var getZbdlPrj = prjFileInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "招标代理信息");
                if (getZbdlPrj != null)
                {
                    // Same as above for the 招标代理信息 table, with the last argument false instead of
                    // true.
                    var zbDlPrj = Env_Sj.GetZzContent(prjFileInfo, prjFileInfo.ProjectTableList, "SettingProjectZbdlTable", false);
                    getZbdlPrj.Value = zbDlPrj;
                }
                editPrjInfoIds.Add("招标代理信息");
            }
            // The list is empty when neither tender table was among the changed tables being
            // saved.
            return editPrjInfoIds;
        }
        /// <summary>
        /// 升级后处理
        /// </summary>
        public override void AfterUpdate(BidderFileInfo prjFileInfo)
        {
            //工程中版本小于1.28则更新技术标评审项的分数信息
            if (prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 1.28M)
            {
                //更新投标函里面技术标评审项分数信息
                foreach (var techReviewArticle in prjFileInfo.TechArticlesList)
                {
                    // Runs only for projects whose must-update version is below 1.28. Each
                    // technical review item's four score fields are copied from its node under
                    // TechReviewArticles in the config.
                    XElement xElement;
                    // Items in groups "1", "301" and "否决" are found by their PSYS attribute. All
                    // other groups are found by Title within the item's Idx and Group.
                    if (techReviewArticle.Group == "1" || techReviewArticle.Group == "301" || techReviewArticle.Group == "否决")
                    {
                        xElement = prjFileInfo.XElementConfig.XPathSelectElement("/Configure/TenderLawsData/EvaluateInfo[@ConfigCode='TechReviewArticles']/Idx[@Index='" + techReviewArticle.Idx + "']/Group[@info='" + techReviewArticle.Group + "']/PSYS[@info='" + techReviewArticle.PSYS + "']");
                    }
                    else
                    {
                        xElement = prjFileInfo.XElementConfig.XPathSelectElement("/Configure/TenderLawsData/EvaluateInfo[@ConfigCode='TechReviewArticles']/Idx[@Index='" + techReviewArticle.Idx + "']/Group[@info='" + techReviewArticle.Group + "']/Title[@info='" + techReviewArticle.Title + "']");
                    }
                    // When no matching node is found, the item keeps its old scores.
                    if (xElement != null)
                    {
                        //向投标函的技术标评审项设置对象赋分数值
                        techReviewArticle.ScoreHeight = XmlHelper.GetXmlAttributeValue(xElement, "ScoreHeight");
                        techReviewArticle.ScoreLow = XmlHelper.GetXmlAttributeValue(xElement, "ScoreLow");
                        techReviewArticle.PsysMaxScore = XmlHelper.GetXmlAttributeValue(xElement, "PsysMaxScore");
                        techReviewArticle.PsysMinScore = XmlHelper.GetXmlAttributeValue(xElement, "PsysMinScore");
                    }
                }
                //更新工程信息
                ViewModelExtensions.GetVM<WordEditViewModel>(false).UpdateAllWord();
            }

            // 工程中版本小于1.33则更新商务标评审项的投标地点还有分值信息
            if (prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion == "1.32" && prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 1.33M)
            {
                //更新数据均改为无
                foreach (var projectNumberInfo in prjFileInfo.ProjectInfoList.Where(p => p.WordFieldName == "TbmsTbrf").ToList())
                {
                    // For the 1.32 config with a must-update version below 1.33, every TbmsTbrf
                    // item has both its value and default set to "无".
                    projectNumberInfo.Value = "无";
                    projectNumberInfo.DefaultValue = "无";
                }
                //清空资格预审表格
                var table = prjFileInfo.ProjectTableList.Where(x => x.Code == "TechNull1011100").FirstOrDefault();
                if (table != null)
                {
                    // The TechNull1011100 table is emptied, but the table itself is kept.
                    table.TabRows.Clear();
                }
                #region 增加默认商务标子项
                // The default commercial items are added only if no item already uses this PSYS,
                // so running this again does not duplicate them.
                bool qyFlag = prjFileInfo.TechArticlesListSwb.Any(x => x.PSYS == "投标报价分值量化");
                if (!qyFlag)
                {
                    // A blank first-row placeholder in the 商务标废标条款 group is filled in place.
                    // Otherwise a new item is appended whose Idx is the group count plus one. For
                    // example, two existing items in the group give "3".
                    var qyReviewArticle = prjFileInfo.TechArticlesListSwb.Where(p => p.Group == "商务标废标条款" && p.Idx == "1" && string.IsNullOrEmpty(p.Title)).FirstOrDefault();
                    if (qyReviewArticle != null)
                    {
                        qyReviewArticle.TitleNum = "1";
                        qyReviewArticle.ScoreLow = "无";
                        qyReviewArticle.ScoreHeight = "否决";
                        qyReviewArticle.Title = "未在投标嘉兴市区的，否决意思表示";
                        //设置默认项
                        qyReviewArticle.PSYS = "投标报价分值量化";
                        qyReviewArticle.PsysMinScore = "无";
                        qyReviewArticle.PsysMaxScore = "否决";
                        qyReviewArticle.Name = "投标地点";
                    }
                    else
                    {
                        // This Idx also becomes the new item's TitleNum.
                        string idx = (prjFileInfo.TechArticlesListSwb.Where(p => p.Group == "商务标废标条款").Count() + 1).ToString();
                        ((ThreadSafeObservableCollection<TechReviewArticles>)prjFileInfo.TechArticlesListSwb).Add(
                            new TechReviewArticles
                            {
                                Idx = idx,
                                Group = "商务标废标条款",
                                TitleNum = idx,
                                ScoreLow = "无",
                                ScoreHeight = "否决",
                                Title = "未在投标嘉兴市区的，否决意思表示",
                                PSYS = "投标报价分值量化",
                                PsysMinScore = "无",
                                PsysMaxScore = "否决",
                                Name = "投标地点"
                            }
                        );
                    }
                    ((ThreadSafeObservableCollection<TechReviewArticles>)prjFileInfo.TechArticlesListSwb).Add(
                       new TechReviewArticles
                       {
                           Idx = "2",
                           Group = "评分办法",
                           TitleNum = "2",
                           ScoreLow = "无",
                           ScoreHeight = "否决",
                           Title = "未在投标嘉兴市区的，否决意思表示",
                           PSYS = "投标报价分值量化",
                           PsysMinScore = "无",
                           PsysMaxScore = "否决",
                           Name = "投标地点"
                       }
                   );
                    ((ThreadSafeObservableCollection<TechReviewArticles>)prjFileInfo.TechArticlesListSwb).Add(
                        new TechReviewArticles
                        {
                            Idx = "2",
                            Group = "2",
                            TitleNum = "否决",
                            ScoreLow = "无",
                            ScoreHeight = "否决",
                            Title = "未在投标嘉兴市区的，否决意思表示",
                            PSYS = "投标报价分值量化",
                            PsysMinScore = "无",
                            PsysMaxScore = "否决",
                            Name = "投标地点"
                        }
                    );
                }
                #endregion
                // Two more items with the same PSYS are always added in this branch, one in group
                // 评分办法 and one in group "2". The Word document is then refreshed to show all
                // changes.
                ViewModelExtensions.GetVM<WordEditViewModel>(false).UpdateAllWord();
            }

            // 工程中版本小于1.42则更新商务标评审废标评分及技术标评审项
            if (prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion == "1.41" && prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 1.42M)
            {
                // For the 1.41 config with a must-update version below 1.42, only the first 废标条款
                // commercial item is renamed, and its FileNodeNew is cleared.
                var psysScr = prjFileInfo.SwbPrimaryEvaluateInfoList.FirstOrDefault(r => r.TitleNum == "废标条款");
                if (psysScr != null)
                {
                    psysScr.PSYS = "废标条款分值量化";
                    psysScr.PSBZ = "废标条款分值量化规则";
                    psysScr.FileNodeNew = "";
                }
                // Only the first technical item with this PSYS is renamed.
                var psysTch = prjFileInfo.TechArticlesList.FirstOrDefault(r => r.PSYS == "投标报价分值量化");
                if (psysTch != null)
                {
                    psysTch.PSYS = "投标必须承诺分值量化";
                }
                ViewModelExtensions.GetVM<WordEditViewModel>(false).UpdateAllWord();
            }

            // 更新商务标评审废标评分修改评分办法
            if (FormatHelper.SortIdxCompare(prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion, "1.41", false))
            {
                // The first 废标条款 item's PSBZ is set to 评分办法 whenever SortIdxCompare accepts the
                // config version against "1.41", and the Word document is refreshed.
                var psysScr = prjFileInfo.SwbPrimaryEvaluateInfoList.FirstOrDefault(r => r.TitleNum == "废标条款");
                if (psysScr != null)
                {
                    psysScr.PSBZ = "评分办法";
                }
                ViewModelExtensions.GetVM<WordEditViewModel>(false).UpdateAllWord();
            }

            // 工程中版本小于1.49则更新评标委员会办法
            if (FormatHelper.SortIdxCompare("1.49", prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion, true) &&
                FormatHelper.SortIdxCompare(prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion, "1.49", true) &&
                prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 1.49M)
            {
                // The user is warned before the chapter is replaced. The new text comes from the
                // 评标委员会办法.docx file in the project's template folder and replaces the chapter at
                // the bookmark of the same name.
                MessageBoxService.Warning("评标委员会办法已更新，请重新检查评标办法相关内容");
                var wordEditViewModel = ViewModelExtensions.GetVM<WordEditViewModel>(false);
                // The template copy is read from the application's Template folder named by
                // TemplateFileName and written into the project's BaseDir.
                var wordUpdateInfos = new List<WordUpdateInfo>() { new WordUpdateInfo() {
                    UpdateBookmarks = new List<string>() { "评标委员会办法" },
                    SourcePath = AppDomain.CurrentDomain.BaseDirectory + "\\Template\\" + prjFileInfo.TemplateFileName + "\\评标委员会办法.docx",
                    TargetPath = prjFileInfo.BaseDir + "\\评标委员会办法.docx"
                } };
                // 更新完评标办法
                wordEditViewModel.WordOperate.UpdateChapters(prjFileInfo.ValidateList, wordUpdateInfos);
                // UpdateAllWord runs after UpdateChapters, so the refresh includes the replaced
                // chapter.
                wordEditViewModel.UpdateAllWord();
            }
        }
    }

}
