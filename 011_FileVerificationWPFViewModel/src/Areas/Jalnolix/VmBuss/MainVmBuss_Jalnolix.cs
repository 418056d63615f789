/*
 * Applies the Jalnolix area's own steps for version upgrades, data loading, project data import
 * and saving of bid files (`BidderFileInfo`), on top of `MainVmBussBase`. `UpdateFile` decides
 * whether an upgrade runs, and `AfterUpdate` then patches the evaluation item lists stored in the
 * file, gated by version values. `LoadData` fills the file's lists through the data managers and
 * then calls `EditLoadData`, which rebuilds the evaluation lists and the shared `StaticObj`
 * word-field tables. `ReadProjectDataFormFile` unzips a chosen file into a temporary folder and
 * builds import candidates from the application's own config. The save methods write edits back
 * and copy the review lists from the edit session through a JSON round trip.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using System.Xml.XPath;
using Caliburn.Micro;
using FileVerification.Business.DataManager;
using FileVerification.Business.Interface;
using FileVerification.Business.ProjectReuse;
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.EnvironmentUtil.BaseEnv.Areas.Jalnolix;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;

namespace FileVerification.WPF.ViewModel.Areas.Jalnolix.VmBuss
{
    /// <summary>
    /// Everything here is an override or a private helper. The class keeps no fields of its own, so
    /// all state lives in the `BidderFileInfo` passed in, the static manager singletons and
    /// `StaticObj`.
    /// </summary>
    public class MainVmBuss_Jalnolix : MainVmBussBase
    {
        #region Constructor

        /// <summary>
        /// Only hands the window manager and the message box service to the base class.
        /// `UpdateFile` later uses the message box service for its yes/no prompt.
        /// </summary>
        public MainVmBuss_Jalnolix(IWindowManager windowManager, IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        {

        }

        #endregion

        #region Override Method
        /// <summary>
        /// Returns true only when an upgrade was applied and the tender data was read again. A
        /// VersionUpdate asks the user first, a BehindUpdate upgrades without asking, and any other
        /// update type returns false without touching the file.
        /// </summary>
        public override bool UpdateFile(BidderFileInfo prjFileInfo)
        {
            // A declined VersionUpdate can still upgrade when the config version equals the
            // current version but the must-update number is higher. A file the user declines is
            // therefore still upgraded when only that mandatory number has moved.
            if (prjFileInfo.UpdateType == UpdateType.VersionUpdate)
            {
                var fileName = prjFileInfo.OpenFilePath;
                var curversion = string.Empty;
                // The prompt shows the config version the file would move to. The yes answer is
                // the only path that makes a backup copy first.
                if (MessageBoxService.YesNo($"版本{prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion}升级内容如下,是否进行升级：\r\n{curversion}"))
                {
                    // The backup sits next to the original under the original base name plus
                    // "_备份", a timestamp from "yyyMMddHHmm" and the original extension, so
                    // "bid.docx" becomes "bid_备份" + timestamp + ".docx". The overwrite flag is
                    // true, so a second backup made within the same minute replaces the first.
                    File.Copy(fileName, Path.GetDirectoryName(fileName) + @"\" + Path.GetFileNameWithoutExtension(fileName) + "_备份" + DateTime.Now.ToString("yyyMMddHHmm") + Path.GetExtension(fileName), true);
                    // The upgrade runs before `ReadTenderData`, so the tender data is read from
                    // the already upgraded archive and not from the old one.
                    UpgradeOldArchives(prjFileInfo, false);
                    ProjectFileManager.Instance.ReadTenderData(prjFileInfo);
                    return true;
                }
                else
                {
                    // On refusal the template is prepared for the file's current version, not the
                    // config version, before the mandatory-version check below.
                    ProjectFileManager.PrepareTemplateFile(prjFileInfo, "", prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion);
                    // Example: config "1.17", current "1.17", ConfigMustUpdateVersion 1.39 against
                    // CurrentMustUpdateVersion 1.28 takes this branch and upgrades anyway. With
                    // current "1.16" the condition fails and the method falls through to return
                    // false.
                    if (prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion == prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion && prjFileInfo.UpdateVersionInfo.ConfigMustUpdateVersion > prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion)
                    {
                        UpgradeOldArchives(prjFileInfo, false);
                        ProjectFileManager.Instance.ReadTenderData(prjFileInfo);
                        return true;
                    }
                }
            }
            else if (prjFileInfo.UpdateType == UpdateType.BehindUpdate)
            {
                // A BehindUpdate goes straight to the same upgrade and read sequence, with no
                // prompt and no backup copy.
                UpgradeOldArchives(prjFileInfo, false);
                ProjectFileManager.Instance.ReadTenderData(prjFileInfo);
                return true;
            }
            // Reached when the update type is neither case, or when a declined VersionUpdate fails
            // the mandatory-version check.
            return false;
        }

        /// <summary>
        /// 读取数据
        /// </summary>
        /// <param name="bidderFile"></param>
        /// <param name="isNewFile">true为全新文件</param>
        public override void LoadData(BidderFileInfo bidderFile, bool isNewFile)
        {
            // Project numbers must be loaded before `EditLoadData`, because that step reads
            // `ProjectInfoList` for the project name, the package number and the sync flags.
            ProjectInfoManager.LoadProjectNumberData(bidderFile);
            ProjectTableManager.LoadProjectTableData(bidderFile);
            ProjectFileManager.Instance.LoadAttachmentFileData(bidderFile);
            //编辑专用代码
            EditLoadData(bidderFile);
            //新文件不读评价信息文件
            if (!isNewFile)
            {
                // Tech evaluation info saved in the data xml is read only for existing files. It
                // runs after `EditLoadData`, so it works on the lists that step has just cleared
                // and reloaded.
                EvaluateInfoManager.LoadTechEvaluateInfoFormDataXml(bidderFile);
            }

        }

        /// <summary>
        /// 数据加载后，执行公共业务代码
        /// </summary>
        private void EditLoadData(BidderFileInfo bidderFile)
        {
            // `IsSupplementTender` becomes true only when the "项目名称" entry holds exactly "磋商邀请函".
            // When no such entry exists the flag keeps whatever value it had.
            var val = bidderFile.ProjectInfoList.FirstOrDefault(p => p.Name == "项目名称");
            if (val != null)
            {
                bidderFile.IsSupplementTender = val.Value == "磋商邀请函";
            }

            // Without a `TechReviewTableList` element in the config, the four evaluation lists are
            // neither cleared nor reloaded and keep their previous contents.
            XElement techRevieElement = bidderFile.XElementConfig.Element("TechReviewTableList");
            IEnumerable<XElement> techReviewTables = techRevieElement != null ? techRevieElement.Elements("TechReviewTable") : null;
            if (techReviewTables != null)
            {
                // All four lists are cleared before the loop, so each load call below fills an
                // empty list and a reload does not duplicate items.
                bidderFile.TechArticlesList.Clear();
                bidderFile.TechArticlesListSwb.Clear();
                bidderFile.PrimaryEvaluateInfoList.Clear();
                bidderFile.SwbPrimaryEvaluateInfoList.Clear();
                // The package value picks which review tables belong to this file. If "${合同包号}" is
                // missing, the value is null and the names compared are the bare prefixes such as
                // "价格".
                var baojiadan = bidderFile.ProjectInfoList.Where(x => x.WordFieldName == "${合同包号}").Select(x => x.Value).FirstOrDefault();

                foreach (XElement item in techReviewTables)
                {
                    // Table names are the prefix plus the package value. For "合同包一", "价格合同包一"
                    // loads the price list, "技术合同包一" the tech list and "商务合同包一" the business list,
                    // and tables for other packages are skipped.
                    if (item.Attribute("Name") != null && item.Attribute("Name").Value == "价格"+ baojiadan)
                    {
                        // A missing `SavePath` attribute is passed on as null, and
                        // `EvaluateInfoManager` decides what that means.
                        EvaluateInfoManager.LoadPrimaryEvaluateInfo(bidderFile, item.Attribute("SavePath") != null ? item.Attribute("SavePath").Value : null);
                    }
                    else if (item.Attribute("Name") != null && item.Attribute("Name").Value == "技术" + baojiadan)
                    {
                        EvaluateInfoManager.LoadTechEvaluateInfo(bidderFile, item.Attribute("SavePath") != null ? item.Attribute("SavePath").Value : null);
                    }
                    else if (item.Attribute("Name") != null && item.Attribute("Name").Value == "商务" + baojiadan)
                    {
                        EvaluateInfoManager.LoadPrimarySwbEvaluateInfo(bidderFile, item.Attribute("SavePath") != null ? item.Attribute("SavePath").Value : null);
                    }
                }
            }
            // Both shared `StaticObj` collections are emptied and rebuilt from this file alone, so
            // entries from a previously loaded file do not carry over.
            StaticObj.DiabledWordFields.Clear();
            StaticObj.SyncCanEditWordFieldDict.Clear();
            foreach (ProjectNumberInfo prjInfo in bidderFile.ProjectInfoList)
            {
                // Only project entries that have a matching validate entry with a word field name
                // take part. Others leave both shared collections untouched.
                ValidateInfo curValInfo = bidderFile.ValidateList.FirstOrDefault(x => x.Id == prjInfo.Id);
                if (curValInfo != null && !string.IsNullOrEmpty(curValInfo.WordFieldName))
                {
                    if (prjInfo.IsSync)
                    {
                        // A synced entry that already has a value and may not be edited after sync
                        // is locked. Its validate entry is disabled and its word field is listed
                        // in `DiabledWordFields`. `ReadProjectDataFormFile` later drops imports
                        // for the same fields.
                        if (!string.IsNullOrEmpty(prjInfo.Value) && !prjInfo.IsCanEditAfterSync)
                        {
                            curValInfo.IsEnabled = "False";
                            StaticObj.DiabledWordFields.Add(curValInfo.WordFieldName);
                        }
                        else
                        {
                            // A synced entry that is still empty, or is editable after sync, stays
                            // enabled and registers its default value for the word field.
                            curValInfo.IsEnabled = "True";
                            StaticObj.SyncCanEditWordFieldDict.Add(curValInfo.WordFieldName, prjInfo.DefaultValue);
                        }
                    }
                    else if (!string.IsNullOrWhiteSpace(prjInfo.DefaultValue) && curValInfo.IsCheckBox != "True" && curValInfo.Type != "Date" && curValInfo.Type != Constants.TipType && curValInfo.Type != Constants.SpecCharType && curValInfo.WordFieldName != null)
                    {
                        // A non-synced entry registers its default value only when that value is
                        // not blank and the field is not a checkbox, a Date, a tip type or a
                        // special-character type.
                        StaticObj.SyncCanEditWordFieldDict.Add(curValInfo.WordFieldName, prjInfo.DefaultValue);
                    }
                }
            }
            // Visibility is set after the lock state is known, over the full project info list of
            // the file.
            ProjectInfoManager.SetProjectInfoVisible(bidderFile, bidderFile.ProjectInfoList);
            // The path is built by plain concatenation, so `BaseDir` has to end with a directory
            // separator for the config to land in its Data folder.
            bidderFile.XElementConfig.Save(bidderFile.BaseDir + @"Data\ZhuanYongConfig.xml");
            // The flags are reset last, so values set while loading are not reported as user edits
            // by the save methods, which filter on `IsValueChange`.
            foreach (var item in bidderFile.ProjectInfoList)
            {
                item.IsValueChange = false;
            }
        }

        /// <summary>
        /// 从其它文件导入项目特征数据
        /// </summary>
        /// <param name="prjInfos">项目编辑特征数据列表</param>
        /// <param name="tables">项目编辑表格数据列表</param>
        /// <param name="errorMsg">错误提示信息</param>
        /// <returns></returns>
        public override bool ReadProjectDataFormFile(out ThreadSafeObservableCollection<ProjectNumberInfo> prjInfos, out ThreadSafeObservableCollection<ProjectTable> tables, out string errorMsg)
        {
            // All out values are assigned up front, so every return path, including a cancelled
            // dialog, hands back empty collections and an empty error message.
            errorMsg = string.Empty;
            prjInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>();
            tables = new ThreadSafeObservableCollection<ProjectTable>();
            var validList = new ThreadSafeObservableCollection<ValidateInfo>();
            var selectList = new ThreadSafeObservableCollection<SelectInfo>();
            ThreadSafeObservableCollection<ProjectNumberInfo> _allProjectNumberList = new ThreadSafeObservableCollection<ProjectNumberInfo>();
            ThreadSafeObservableCollection<ProjectTable> _allProjectTableList = new ThreadSafeObservableCollection<ProjectTable>();
            // The dialog offers .docx, .rarr and .tzk files. Only the extensions handled by the
            // switch below can pass the config check.
            OpenFileDialog dialog = new OpenFileDialog()
            {
                Filter = "标书文件(*.docx)|*.docx|保证文件(*.rarr)|*.rarr|数据文件(*.tzk)|*.tzk"
            };

            // Cancelling the dialog returns false with the empty collections set above.
            if (dialog.ShowDialog() == DialogResult.OK)
            {

                var tableValidateList1 = new List<TableValidate>();
                string fileName = dialog.FileName;

                if (File.Exists(fileName))
                {
                    string ext = Path.GetExtension(fileName).ToLower();
                    string databaseFilePath = "";
                    string dataExportFilePath = "";
                    string configFilePath = "";
                    // Each import unzips into a fresh folder named from a random file name under
                    // the system temp path, so concurrent or repeated imports do not share files.
                    var savePath = Path.GetTempPath() + Path.GetFileNameWithoutExtension(Path.GetRandomFileName());
                    //解压到临时文件夹
                    if (ZipHelper.UnZipFiles(fileName, savePath, false, ""))
                    {
                        bool isExistsConfig = false;
                        // The extension, lower-cased, decides where the data is read from. .docx
                        // and .doc read the exported xml, .rarr reads the first .slndb file in
                        // word\Data. Any other extension, including .tzk, leaves `isExistsConfig`
                        // false.
                        switch (ext)
                        {
                            case ".docx":
                            case ".doc":
                                configFilePath = savePath + @"\word\Data\ZhuanYongConfig.xml";
                                // A Word file passes only if its embedded config exists and its
                                // root "Bidder" attribute equals `TemplateFileType.当前项目`. A
                                // config-template document fails and is rejected with the message
                                // below.
                                isExistsConfig = File.Exists(configFilePath) &&
                                    XmlHelper.GetXmlAttributeValue(XDocument.Load(configFilePath).Root, "Bidder") ==
                                    TemplateFileType.当前项目.ToString();
                                // This export path is under the root Data folder of the unzipped
                                // package, not under word\Data like the config checked above.
                                dataExportFilePath = savePath + @"\Data\ZhuanYongDataExport.xml";
                                break;
                            case ".rarr":
                                isExistsConfig = true;
                                databaseFilePath = Directory.GetFiles(savePath + @"\word\Data").FirstOrDefault(x => x.ToLower().EndsWith(@".slndb"));
                                break;
                        }

                        // On rejection the temp folder is deleted and the caller gets false along
                        // with `errorMsg`. The out collections stay empty.
                        if (!isExistsConfig)
                        {
                            errorMsg = "上传的标书文件是配置标书，\r\n不允许上传配置标书！";
                            FileHelper.DeleteFileByDirectory(new DirectoryInfo(savePath));
                            return false;
                        }

                        if (isExistsConfig)
                        {
                            // The structure of the candidates always comes from the application's
                            // own template and config, so the picked file supplies values only and
                            // not field definitions.
                            ConfigInfoManager.PrepareFileTemplateFile(@"BidTemplate\模板文件\changpuzhuanyuanbiao.docx", "", "");
                            configFilePath = AppDomain.CurrentDomain.BaseDirectory + @"BidTemplate\E办配置文件\changpuzhuanyuan.xml";
                        }
                        if (!string.IsNullOrEmpty(configFilePath))
                        {
                            // Project infos and tables are first built empty from the config. The
                            // `validList` filled here is shared with the table build so both use
                            // the same validation entries.
                            XDocument configDoc = ProjectReuseManager.ProjectInfosBuild(_allProjectNumberList, validList,
                            configFilePath, ProjectFileManager.CurrentBidderFileInfo.BaseDir);
                            ProjectReuseManager.ProjectTablesBuild(_allProjectTableList, validList, tableValidateList1,
                                configDoc);

                            // The .rarr path fills values from the .slndb xml database. The Word
                            // path fills them from the export xml. Exactly one source is used,
                            // with the database taking priority.
                            if (!string.IsNullOrEmpty(databaseFilePath))
                            {
                                XDocument xdoc = XDocument.Load(databaseFilePath);
                                ProjectReuseManager.ProjectInfoCmpt(_allProjectNumberList, validList, xdoc);
                                ProjectReuseManager.ProjectTableFieldCmpt(_allProjectTableList, xdoc, true);
                            }
                            else if (!string.IsNullOrEmpty(dataExportFilePath))
                            {
                                ProjectInfoManager.GetAllModel(dataExportFilePath, _allProjectNumberList);
                                ProjectInfoManager.GetProjectTableList(dataExportFilePath, _allProjectTableList);
                            }

                            //同步补充招标文件清标系统中下载列表的项目名称
                            List<XElement> xels =
                                configDoc.XPathSelectElements("//IncrementSelectList/SelectList").ToList();
                            // Select lists from `IncrementSelectList` in the config are merged
                            // into the local `selectList` when any exist.
                            if (xels != null && xels.Count > 0)
                            {
                                ProjectReuseManager.SelectListUpdate(selectList, xels);
                            }
                            if (isExistsConfig)
                            {
                                // Only entries that received a non-empty value become import
                                // candidates, and each is formatted before it is shown.
                                prjInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>(_allProjectNumberList.Where(x => !string.IsNullOrEmpty(x.Value)).ToList());

                                foreach (var item in prjInfos)
                                {
                                    ProjectReuseManager.FormatProjectInfoValue(item);
                                }
                                // Only tables with at least one row are offered. Tables whose
                                // `TabRows` is null or empty are dropped.
                                tables = new ThreadSafeObservableCollection<ProjectTable>(_allProjectTableList.Where(x => x.TabRows != null && x.TabRows.Count > 0).ToList());

                                foreach (var item in tables)
                                {
                                    // Tables and rows start selected, so a plain confirm imports
                                    // everything. Each row is linked back to its table, and every
                                    // cell value is formatted.
                                    item.IsShowSelect = true;
                                    foreach (var rowInfo in item.TabRows)
                                    {
                                        rowInfo.IsSelected = true;
                                        rowInfo.PrjTable = item;
                                        foreach (var chlid in rowInfo.TabRows.Values)
                                        {
                                            ProjectReuseManager.FormatProjectSpecializedInfoValue(chlid);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                var exportConfigFile = AppDomain.CurrentDomain.BaseDirectory + @"\Config\Interface\ZhuanYongVariableExport.xml";
                                if (File.Exists(exportConfigFile))
                                {
                                    Dictionary<string, string> nameFieldMapperList = ProjectReuseManager.GetSameWordFieldName(prjInfos, _allProjectNumberList, exportConfigFile);
                                    ThreadSafeObservableCollection<ProjectTable> _dataUploadResultList = new ThreadSafeObservableCollection<ProjectTable>(
                                        JsonHelper.Deserialize<List<ProjectTable>>(JsonHelper.Serialize(ProjectFileManager.CurrentBidderFileInfo.ProjectTableList.ToList())));
                                    foreach (ProjectTable tabRow in _dataUploadResultList)
                                    {
                                        if (tabRow.TabRows != null)
                                        {
                                            tabRow.TabRows.Clear();
                                        }
                                        else
                                        {
                                            tabRow.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                                        }
                                    }

                                    ProjectReuseManager.ProjectTableMapperDic(tables, _allProjectTableList, nameFieldMapperList, _dataUploadResultList);
                                }
                            }
                        }
                        // Candidates whose word field is locked in the current file (synced and
                        // not editable after sync) are removed, the same rule that `EditLoadData`
                        // uses to disable fields. Imported values therefore never overwrite locked
                        // fields.
                        prjInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>(prjInfos.Where(x => !ProjectFileManager.CurrentBidderFileInfo.ProjectInfoList.Any(y => y.IsSync && !y.IsCanEditAfterSync && y.WordFieldName == x.WordFieldName)).ToList());
                        ProjectInfoManager.SetProjectInfoVisible(ProjectFileManager.CurrentBidderFileInfo, prjInfos);

                        // The temp folder is removed only after all reads from it are done. The
                        // true result means the dialog and unzip succeeded, even when no
                        // candidates remain.
                        FileHelper.DeleteFileByDirectory(new DirectoryInfo(savePath));
                        return true;
                    }
                }
            }
            // Reached when the dialog is cancelled, the chosen file no longer exists or the unzip
            // fails.
            return false;
        }

        /// <summary>
        /// Saves project info and tables from the edit session into the file. `editPrjInfoIds`
        /// collects the changed project info ids plus the word field names of values derived from
        /// tables, and `editTableIds` collects the ids of changed tables.
        /// </summary>
        public override void SaveProjectInfo(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo, out List<string> editPrjInfoIds, out List<string> editTableIds)
        {
            editPrjInfoIds = new List<string>();
            editTableIds = new List<string>();
            // This call runs before the edit list is saved into `prjFileInfo`.
            // `NeedReloadWordCatalogIds`, read further down, belongs to the same
            // `projectEditInfo`.
            projectEditInfo.ValueChangedWordCatalogIds(prjFileInfo);
            // The returned ids are the entries the save reports as edited, and they start the
            // result list.
            List<string> curEditPrjInfoIds = prjFileInfo.SaveEditProjectNumberInfo(projectEditInfo.AllProjectNumberList);
            editPrjInfoIds.AddRange(curEditPrjInfoIds);
            // Unlike `SaveProjectReuseInfo`, the Word template list is reloaded on every save, not
            // only when catalogs need a reload.
            ProjectFileManager.Instance.ReloadWordTemplateList(prjFileInfo);

            // The extra save runs only when an entry with a Zbr or Zbdl attribute type was changed
            // and now has a value, so clearing such a field does not trigger it.
            if (projectEditInfo.AllProjectNumberList.Any(x => (!string.IsNullOrEmpty(x.ZbrAttributeType) || !string.IsNullOrEmpty(x.ZbdlAttributeType)) && !string.IsNullOrEmpty(x.Value) && x.IsValueChange))
            {
                ProjectInfoManager.SaveZbrAndZbdlInfo(prjFileInfo);
            }

            // Only the Word catalogs reported as affected are reloaded in the Word edit view
            // model.
            if (projectEditInfo.NeedReloadWordCatalogIds.Count > 0)
            {
                ViewModelExtensions.GetVM<WordEditViewModel>().LoadWordTemplateList(projectEditInfo.NeedReloadWordCatalogIds);
            }

            // `SaveProjectTable` returns names such as "${项目管理安全保障目标}" for project fields it
            // recalculated from tables. They go into the project info list because those are
            // project fields and not tables.
            List<string> editTableNames = SaveProjectTable(prjFileInfo, projectEditInfo);
            //当发生变更才添加到编辑列表
            editPrjInfoIds.AddRange(editTableNames);

            // Distinct removes repeated ids, so each changed table is reported once.
            editTableIds.AddRange(projectEditInfo.AllProjectTableList.Where(x => x.IsValueChange).Select(x => x.Id).Distinct());

            //重置技术评审条目
            var techJson = JsonHelper.Serialize(projectEditInfo.TechArticlesList);
            // Serializing and deserializing creates new item objects, so the file's lists do not
            // share instances with the edit session and later edits there do not leak into the
            // file.
            prjFileInfo.TechArticlesList.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<TechReviewArticles>>(techJson));
            var swbPriceJson = JsonHelper.Serialize(projectEditInfo.SwbPrimaryEvaluateInfoList);
            prjFileInfo.SwbPrimaryEvaluateInfoList.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<PrimaryEvaluateInfo>>(swbPriceJson));
            var swbJson = JsonHelper.Serialize(projectEditInfo.TechArticlesListSwb);
            prjFileInfo.TechArticlesListSwb.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<TechReviewArticles>>(swbJson));
        }

        /// <summary>
        /// Same save sequence as `SaveProjectInfo`, used for reused project data. It does not
        /// collect changed ids, and it reloads Word templates only when catalogs need it.
        /// </summary>
        public override void SaveProjectReuseInfo(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo)
        {
            // The returned ids are discarded because this path reports no edit lists.
            prjFileInfo.SaveEditProjectNumberInfo(projectEditInfo.AllProjectNumberList);

            if (projectEditInfo.AllProjectNumberList.Any(x => (!string.IsNullOrEmpty(x.ZbrAttributeType) || !string.IsNullOrEmpty(x.ZbdlAttributeType)) && !string.IsNullOrEmpty(x.Value) && x.IsValueChange))
            {
                ProjectInfoManager.SaveZbrAndZbdlInfo(prjFileInfo);
            }

            // Both the template list reload and the view reload depend on this one check, unlike
            // `SaveProjectInfo`, which reloads the template list unconditionally.
            if (projectEditInfo.NeedReloadWordCatalogIds.Count > 0)
            {
                ProjectFileManager.Instance.ReloadWordTemplateList(prjFileInfo);
                ViewModelExtensions.GetVM<WordEditViewModel>().LoadWordTemplateList(projectEditInfo.NeedReloadWordCatalogIds);
            }

            // Derived field updates still happen inside `SaveProjectTable`, but the returned field
            // names are ignored.
            SaveProjectTable(prjFileInfo, projectEditInfo);
            //重置技术评审条目
            var techJson = JsonHelper.Serialize(projectEditInfo.TechArticlesList);
            // The same JSON deep copy as in `SaveProjectInfo`, so the file gets its own copies of
            // the tech, business price and business review items.
            prjFileInfo.TechArticlesList.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<TechReviewArticles>>(techJson));
            var swbPriceJson = JsonHelper.Serialize(projectEditInfo.SwbPrimaryEvaluateInfoList);
            prjFileInfo.SwbPrimaryEvaluateInfoList.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<PrimaryEvaluateInfo>>(swbPriceJson));
            var swbJson = JsonHelper.Serialize(projectEditInfo.TechArticlesListSwb);
            prjFileInfo.TechArticlesListSwb.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<TechReviewArticles>>(swbJson));
        }

        /// <summary>
        /// Saves either the given subset of tables or all tables in the edit session. Changes to
        /// the two table codes "qybagd" and "qyqcaqzbgd" are then carried into the project fields
        /// built from them, and the names of those fields are returned.
        /// </summary>
        public override List<string> SaveProjectTable(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo, IList<ProjectTable> specTables = null)
        {
            // A null `specTables` means all tables. An empty list is a valid subset, and then
            // nothing beyond the save call happens.
            var tableList = specTables ?? projectEditInfo.AllProjectTableList;
            var editTableIds = new List<string>();
            // The save has to come first, because the derived values below are read from
            // `prjFileInfo.ProjectTableList` and not from the edit list.
            prjFileInfo.SaveEditProjectTable(tableList);
            // Only a changed "qybagd" table triggers the recalculation. Unchanged tables leave the
            // project field as it is.
            if (tableList.Any(x => x.Code == "qybagd" && x.IsValueChange))
            {
                var prjaqData = prjFileInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "${项目管理安全保障目标}");
                if (prjaqData != null)
                {
                    // The text is produced by `Env_Jalnolix.GetZzContent` for code "qybagd" with
                    // the flag true. The "qyqcaqzbgd" case below uses the same call with false.
                    var qybagdVal = Env_Jalnolix.GetZzContent(prjFileInfo.ProjectTableList, "qybagd", true);
                    prjaqData.Value = qybagdVal;
                }
                // The field name is returned even when the project info entry was not found, so
                // callers are told about the change either way.
                editTableIds.Add("${项目管理安全保障目标}");
            }
            if (tableList.Any(x => x.Code == "qyqcaqzbgd" && x.IsValueChange))
            {
                var prjaqData = prjFileInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "${项目资金管理安全保障目标}");
                if (prjaqData != null)
                {
                    // Same pattern for the fund management target field: it is updated only if it
                    // exists, and its name is still added to the result.
                    var qyzjbagdVal = Env_Jalnolix.GetZzContent(prjFileInfo.ProjectTableList, "qyqcaqzbgd", false);
                    prjaqData.Value = qyzjbagdVal;
                }
                editTableIds.Add("${项目资金管理安全保障目标}");
            }

            return editTableIds;
        }

        /// <summary>
        /// Runs version-gated patches on the evaluation lists after an upgrade. The four blocks are
        /// independent ifs in a fixed order, so more than one can apply in a single call. Each
        /// block that changes items refreshes all Word content through the Word edit view model.
        /// </summary>
        public override void AfterUpdate(BidderFileInfo prjFileInfo)
        {
            PrimaryEvaluateInfo fileNodeObj;
            // The version is a decimal compare, so 1.27 or 1.2 qualifies and 1.28 does not.
            if (prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 1.28m)
            {
                fileNodeObj = prjFileInfo.PrimaryEvaluateInfoList.FirstOrDefault(x => x.PSYS == "技侃投评");
                // Only the first "技侃投评" item is checked, and only when its `PSBZ` starts with
                // "06150".
                if (fileNodeObj != null && fileNodeObj.PSBZ.StartsWith("06150"))
                {
                    // `Replace` strips every occurrence of "06150", not only the leading one, so
                    // "06150abc" becomes "abc".
                    fileNodeObj.PSBZ = fileNodeObj.PSBZ.Replace("06150", "");
                    // The Word refresh happens only when the value was actually changed.
                    ViewModelExtensions.GetVM<WordEditViewModel>().UpdateAllWord(true);
                }
            }
            // `ConfigUpdateVersion` is compared as the exact string "1.16", while the must-update
            // version is a decimal below 1.29.
            if (prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion == "1.16" && prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 1.29m)
            {
                //清空重读
                var fileNodeObj1 = prjFileInfo.PrimaryEvaluateInfoList.ToArray();
                // Arrays of the old items are taken before clearing, so each item's `FileNodeNew`
                // can be carried from the old list to the reloaded one.
                var fileNodeObj2 = prjFileInfo.SwbPrimaryEvaluateInfoList.ToArray();
                // Only the price and business lists are cleared and reloaded here. The tech lists
                // are left as they are.
                prjFileInfo.PrimaryEvaluateInfoList.Clear();
                prjFileInfo.SwbPrimaryEvaluateInfoList.Clear();
                var baojiadan = prjFileInfo.ProjectInfoList.Where(x => x.WordFieldName == "${合同包号}").Select(x => x.Value).FirstOrDefault();

                // Same name matching as in `EditLoadData`, a prefix plus the package value, but
                // only for the "价格" and "商务" tables.
                foreach (XElement item in prjFileInfo.XElementConfig.Element("TechReviewTableList").Elements("TechReviewTable"))
                {
                    if (item.Attribute("Name") != null && item.Attribute("Name").Value == "价格" + baojiadan)
                    {
                        EvaluateInfoManager.LoadPrimaryEvaluateInfo(prjFileInfo, item.Attribute("SavePath") != null ? item.Attribute("SavePath").Value : null);
                    }
                    else if (item.Attribute("Name") != null && item.Attribute("Name").Value == "商务" + baojiadan)
                    {
                        EvaluateInfoManager.LoadPrimarySwbEvaluateInfo(prjFileInfo, item.Attribute("SavePath") != null ? item.Attribute("SavePath").Value : null);
                    }
                }
                foreach (var item in prjFileInfo.PrimaryEvaluateInfoList)
                {
                    // Matching falls back in three steps and stops at the first hit: same `PSBZ`,
                    // then same `TitleNum` and `Idx`, then an old `PSBZ` that contains the new
                    // `PSBZ` without its last character.
                    var findItem = fileNodeObj1.FirstOrDefault(x => x.PSBZ == item.PSBZ);
                    if (findItem != null)
                    {
                        item.FileNodeNew = findItem.FileNodeNew;
                        continue;
                    }
                    findItem = fileNodeObj1.FirstOrDefault(x => x.TitleNum == item.TitleNum && x.Idx == item.Idx);
                    if (findItem != null)
                    {
                        item.FileNodeNew = findItem.FileNodeNew;
                        continue;
                    }
                    // Example: new `PSBZ` "条款A2" matches an old item whose `PSBZ` contains "条款A".
                    // An item with no match keeps the `FileNodeNew` it was loaded with.
                    findItem = fileNodeObj1.FirstOrDefault(x => x.PSBZ.Contains(item.PSBZ.Substring(0, item.PSBZ.Length - 1)));
                    if (findItem != null)
                    {
                        item.FileNodeNew = findItem.FileNodeNew;
                    }
                }
                // The business list uses only the first two matching steps, with no substring
                // fallback.
                foreach (var item in prjFileInfo.SwbPrimaryEvaluateInfoList)
                {
                    var findItem = fileNodeObj2.FirstOrDefault(x => x.PSBZ == item.PSBZ);
                    if (findItem != null)
                    {
                        item.FileNodeNew = findItem.FileNodeNew;
                        continue;
                    }
                    findItem = fileNodeObj2.FirstOrDefault(x => x.TitleNum == item.TitleNum && x.Idx == item.Idx);
                    if (findItem != null)
                    {
                        item.FileNodeNew = findItem.FileNodeNew;
                    }
                }
                // The Word refresh runs unconditionally at the end of this block, even if no node
                // value was carried over.
                ViewModelExtensions.GetVM<WordEditViewModel>().UpdateAllWord(true);
            }

            // Patch for config version "1.17" with a must-update version below 1.39, applied
            // according to the package value "${合同包号}".
            if (prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion == "1.17"
                && prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 1.39m)
            {
                bool hasUpdate = false;
                var baojiadan = prjFileInfo.ProjectInfoList.Where(x => x.WordFieldName == "${合同包号}").Select(x => x.Value).FirstOrDefault();

                // Each package branch runs only when no "技术投评" item exists yet. The block itself
                // inserts such an item, so the patch applies once and a later call, or the next
                // block, skips it.
                if (baojiadan == "合同包一")
                {
                    if (!prjFileInfo.PrimaryEvaluateInfoList.Any(x => x.PSYS == "技术投评"))
                    {
                        var prItem = prjFileInfo.PrimaryEvaluateInfoList.FirstOrDefault(p => p.PSYS == "政府采购技术评分细则");
                        if (prjFileInfo != null)
                        {
                            // The new item is placed right after "政府采购技术评分细则". Its `Idx` "0" is
                            // temporary and is rewritten by the renumbering loop at the end of the
                            // branch.
                            prjFileInfo.PrimaryEvaluateInfoList.Insert(prjFileInfo.PrimaryEvaluateInfoList.IndexOf(prItem) + 1, new PrimaryEvaluateInfo()
                            {
                                Idx = "0",
                                TitleNum = "5.  1",
                                Name = "    技侃投评评价",
                                Content = "1、满足本招标文件【采购需求】专栏中设定的全部条件，并完全响应废标条款；（不要求提交证明材料）",
                                PSFF = "05010",
                                PSYS = "技术投评",
                                PSBZ = "对设定星号废标条款",
                                Level = 1
                            });
                        }

                        // "技术打分" gets `TitleNum` "5" and "价格打分" gets "6", and the first is moved
                        // directly behind the second. Both must exist, otherwise nothing in this
                        // step changes.
                        var psItem = prjFileInfo.PrimaryEvaluateInfoList.FirstOrDefault(p => p.PSYS == "技术打分");
                        var psDa = prjFileInfo.PrimaryEvaluateInfoList.FirstOrDefault(p => p.PSYS == "价格打分");
                        if (psItem != null && psDa != null)
                        {
                            psItem.TitleNum = "5";
                            psDa.TitleNum = "6";
                            // The insert index is looked up after the removal, so it points right
                            // after "价格打分" whether "技术打分" stood before or after it.
                            prjFileInfo.PrimaryEvaluateInfoList.Remove(psItem);
                            prjFileInfo.PrimaryEvaluateInfoList.Insert(
                                prjFileInfo.PrimaryEvaluateInfoList.IndexOf(psDa) + 1, psItem);
                        }

                        // `prItem` is reused here for a different item, "标书编制扣分", whose `PSBZ` is
                        // set when the item exists.
                        prItem = prjFileInfo.PrimaryEvaluateInfoList.FirstOrDefault(p => p.PSYS == "标书编制扣分");
                        if (prItem != null)
                        {
                            prItem.PSBZ = "满足废标条款";
                        }

                        // These three items are renumbered 5.2.1 to 5.2.3 and moved so they follow
                        // each other in that order. All three must exist for any of them to
                        // change.
                        var psdaoh = prjFileInfo.PrimaryEvaluateInfoList.FirstOrDefault(p => p.PSYS == "评审条款道号（⑴ ⑵……）");
                        var tfh = prjFileInfo.PrimaryEvaluateInfoList.FirstOrDefault(p => p.PSYS == "技侃投评");
                        var bgtf = prjFileInfo.PrimaryEvaluateInfoList.FirstOrDefault(p => p.PSYS == "是否提供证明材料");
                        if (psdaoh != null && tfh != null && bgtf != null)
                        {
                            psdaoh.TitleNum = "5.2.1";
                            tfh.TitleNum = "5.2.2";
                            bgtf.TitleNum = "5.2.3";
                            // Each insert position is looked up after the preceding remove, so the
                            // order becomes psdaoh, tfh, bgtf directly one after another.
                            prjFileInfo.PrimaryEvaluateInfoList.Remove(tfh);
                            prjFileInfo.PrimaryEvaluateInfoList.Insert(
                                prjFileInfo.PrimaryEvaluateInfoList.IndexOf(psdaoh) + 1, tfh);
                            prjFileInfo.PrimaryEvaluateInfoList.Remove(bgtf);
                            prjFileInfo.PrimaryEvaluateInfoList.Insert(
                                prjFileInfo.PrimaryEvaluateInfoList.IndexOf(tfh) + 1, bgtf);
                        }

                        // `Idx` is rewritten from 0 in list order after all moves, so it matches
                        // the new positions. For package one only `PSFF` "06150" changes to
                        // "06130".
                        int idx = 0;
                        foreach (var item in prjFileInfo.PrimaryEvaluateInfoList)
                        {
                            if (item.PSFF == "06150")
                            {
                                item.PSFF = "06130";
                            }
                            // The post-increment gives the first item "0", the second "1", and so
                            // on.
                            item.Idx = (idx++).ToString();
                        }

                        hasUpdate = true;
                    }
                }
                else if (baojiadan == "合同包二")
                {
                    // Same steps as package one, differing only in the `PSFF` remapping at the
                    // end.
                    if (!prjFileInfo.PrimaryEvaluateInfoList.Any(x => x.PSYS == "技术投评"))
                    {
                        var prItem = prjFileInfo.PrimaryEvaluateInfoList.FirstOrDefault(p => p.PSYS == "政府采购技术评分细则");
                        if (prjFileInfo != null)
                        {
                            prjFileInfo.PrimaryEvaluateInfoList.Insert(prjFileInfo.PrimaryEvaluateInfoList.IndexOf(prItem) + 1, new PrimaryEvaluateInfo()
                            {
                                Idx = "0",
                                TitleNum = "5.  1",
                                Name = "    技侃投评评价",
                                Content = "1、满足本招标文件【采购需求】专栏中设定的全部条件，并完全响应废标条款；（不要求提交证明材料）",
                                PSFF = "05010",
                                PSYS = "技术投评",
                                PSBZ = "对设定星号废标条款",
                                Level = 1
                            });
                        }

                        var psItem = prjFileInfo.PrimaryEvaluateInfoList.FirstOrDefault(p => p.PSYS == "技术打分");
                        var psDa = prjFileInfo.PrimaryEvaluateInfoList.FirstOrDefault(p => p.PSYS == "价格打分");
                        if (psItem != null && psDa != null)
                        {
                            psItem.TitleNum = "5";
                            psDa.TitleNum = "6";
                            prjFileInfo.PrimaryEvaluateInfoList.Remove(psItem);
                            prjFileInfo.PrimaryEvaluateInfoList.Insert(
                                prjFileInfo.PrimaryEvaluateInfoList.IndexOf(psDa) + 1, psItem);
                        }

                        prItem = prjFileInfo.PrimaryEvaluateInfoList.FirstOrDefault(p => p.PSYS == "标书编制扣分");
                        if (prItem != null)
                        {
                            prItem.PSBZ = "满足废标条款";
                        }

                        var psdaoh = prjFileInfo.PrimaryEvaluateInfoList.FirstOrDefault(p => p.PSYS == "评审条款道号（⑴ ⑵……）");
                        var tfh = prjFileInfo.PrimaryEvaluateInfoList.FirstOrDefault(p => p.PSYS == "技侃投评");
                        var bgtf = prjFileInfo.PrimaryEvaluateInfoList.FirstOrDefault(p => p.PSYS == "是否提供证明材料");
                        if (psdaoh != null && tfh != null && bgtf != null)
                        {
                            psdaoh.TitleNum = "5.2.1";
                            tfh.TitleNum = "5.2.2";
                            bgtf.TitleNum = "5.2.3";
                            prjFileInfo.PrimaryEvaluateInfoList.Remove(tfh);
                            prjFileInfo.PrimaryEvaluateInfoList.Insert(
                                prjFileInfo.PrimaryEvaluateInfoList.IndexOf(psdaoh) + 1, tfh);
                            prjFileInfo.PrimaryEvaluateInfoList.Remove(bgtf);
                            prjFileInfo.PrimaryEvaluateInfoList.Insert(
                                prjFileInfo.PrimaryEvaluateInfoList.IndexOf(tfh) + 1, bgtf);
                        }

                        int idx = 0;
                        // Because of else-if each item changes at most once: "06150" becomes
                        // "06130" and "05010" becomes "06150". The newly inserted item, which
                        // starts at "05010", ends as "06150".
                        foreach (var item in prjFileInfo.PrimaryEvaluateInfoList)
                        {
                            if (item.PSFF == "06150")
                            {
                                item.PSFF = "06130";
                            }
                            else if (item.PSFF == "05010")
                            {
                                item.PSFF = "06150";
                            }
                            item.Idx = (idx++).ToString();
                        }
                        hasUpdate = true;
                    }
                }
                else if (baojiadan == "合同包三")
                {
                    // For package three the item moved to position 5 is "商务投评", which is also
                    // renamed to "技术打分".
                    if (!prjFileInfo.PrimaryEvaluateInfoList.Any(x => x.PSYS == "技术投评"))
                    {
                        var prItem = prjFileInfo.PrimaryEvaluateInfoList.FirstOrDefault(p => p.PSYS == "政府采购技术评分细则");
                        if (prjFileInfo != null)
                        {
                            prjFileInfo.PrimaryEvaluateInfoList.Insert(prjFileInfo.PrimaryEvaluateInfoList.IndexOf(prItem) + 1, new PrimaryEvaluateInfo()
                            {
                                Idx = "0",
                                TitleNum = "5.  1",
                                Name = "    技侃投评评价",
                                Content = "1、满足本招标文件【采购需求】专栏中设定的全部条件，并完全响应废标条款；（不要求提交证明材料）",
                                PSFF = "05010",
                                PSYS = "技术投评",
                                PSBZ = "对设定星号废标条款",
                                Level = 1
                            });
                        }

                        var psItem = prjFileInfo.PrimaryEvaluateInfoList.FirstOrDefault(p => p.PSYS == "商务投评");
                        var psDa = prjFileInfo.PrimaryEvaluateInfoList.FirstOrDefault(p => p.PSYS == "价格打分");
                        if (psItem != null && psDa != null)
                        {
                            // After the rename a later lookup for "技术打分" finds this item.
                            psItem.PSYS = "技术打分";
                            psItem.TitleNum = "5";
                            psDa.TitleNum = "6";
                            prjFileInfo.PrimaryEvaluateInfoList.Remove(psItem);
                            prjFileInfo.PrimaryEvaluateInfoList.Insert(
                                prjFileInfo.PrimaryEvaluateInfoList.IndexOf(psDa) + 1, psItem);
                        }

                        prItem = prjFileInfo.PrimaryEvaluateInfoList.FirstOrDefault(p => p.PSYS == "标书编制扣分");
                        if (prItem != null)
                        {
                            prItem.PSBZ = "满足废标条款";
                        }

                        var psdaoh = prjFileInfo.PrimaryEvaluateInfoList.FirstOrDefault(p => p.PSYS == "评审条款道号（⑴ ⑵……）");
                        var tfh = prjFileInfo.PrimaryEvaluateInfoList.FirstOrDefault(p => p.PSYS == "技侃投评");
                        var bgtf = prjFileInfo.PrimaryEvaluateInfoList.FirstOrDefault(p => p.PSYS == "是否提供证明材料");
                        if (psdaoh != null && tfh != null && bgtf != null)
                        {
                            psdaoh.TitleNum = "5.2.1";
                            tfh.TitleNum = "5.2.2";
                            bgtf.TitleNum = "5.2.3";
                            prjFileInfo.PrimaryEvaluateInfoList.Remove(tfh);
                            prjFileInfo.PrimaryEvaluateInfoList.Insert(
                                prjFileInfo.PrimaryEvaluateInfoList.IndexOf(psdaoh) + 1, tfh);
                            prjFileInfo.PrimaryEvaluateInfoList.Remove(bgtf);
                            prjFileInfo.PrimaryEvaluateInfoList.Insert(
                                prjFileInfo.PrimaryEvaluateInfoList.IndexOf(tfh) + 1, bgtf);
                        }

                        int idx = 0;
                        foreach (var item in prjFileInfo.PrimaryEvaluateInfoList)
                        {
                            // Traced per value: "06130" becomes "05010" and then, through the
                            // separate if below, "06150"; "06150" becomes "06130"; "05010" becomes
                            // "06150". The inserted item therefore ends as "06150".
                            if (item.PSFF == "06130")
                            {
                                item.PSFF = "05010";
                            }
                            else if (item.PSFF == "06150")
                            {
                                item.PSFF = "06130";
                            }
                            // This is a separate if, not an else-if, so it also sees values just
                            // set to "05010" in the branch above.
                            if (item.PSFF == "05010")
                            {
                                item.PSFF = "06150";
                            }
                            item.Idx = (idx++).ToString();
                        }
                        hasUpdate = true;
                    }
                }

                // The Word refresh runs once for the whole block, and only if a package branch
                // applied its patch.
                if (hasUpdate)
                {
                    ViewModelExtensions.GetVM<WordEditViewModel>().UpdateAllWord(true);
                }
            }

            // Second patch block, gated by `FormatHelper.SortIdxCompare` of `ConfigUpdateVersion`
            // against "1.17" and not by the must-update version. It shares the "技术投评" guard, so
            // packages already patched by the block above are skipped here.
            if (FormatHelper.SortIdxCompare(prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion, "1.17", false))
            {
                bool hasUpdate = false;
                var baojiadan = prjFileInfo.ProjectInfoList.Where(x => x.WordFieldName == "${合同包号}").Select(x => x.Value).FirstOrDefault();

                if (baojiadan == "合同包一")
                {
                    // Same steps as package one above, plus a new `PSBZ` for the "技侃投评" item.
                    if (!prjFileInfo.PrimaryEvaluateInfoList.Any(x => x.PSYS == "技术投评"))
                    {
                        var prItem = prjFileInfo.PrimaryEvaluateInfoList.FirstOrDefault(p => p.PSYS == "政府采购技术评分细则");
                        if (prjFileInfo != null)
                        {
                            prjFileInfo.PrimaryEvaluateInfoList.Insert(prjFileInfo.PrimaryEvaluateInfoList.IndexOf(prItem) + 1, new PrimaryEvaluateInfo()
                            {
                                Idx = "0",
                                TitleNum = "5.  1",
                                Name = "    技侃投评评价",
                                Content = "1、满足本招标文件【采购需求】专栏中设定的全部条件，并完全响应废标条款；（不要求提交证明材料）",
                                PSFF = "05010",
                                PSYS = "技术投评",
                                PSBZ = "对设定星号废标条款",
                                Level = 1
                            });
                        }

                        var psItem = prjFileInfo.PrimaryEvaluateInfoList.FirstOrDefault(p => p.PSYS == "技术打分");
                        var psDa = prjFileInfo.PrimaryEvaluateInfoList.FirstOrDefault(p => p.PSYS == "价格打分");
                        if (psItem != null && psDa != null)
                        {
                            psItem.TitleNum = "5";
                            psDa.TitleNum = "6";
                            prjFileInfo.PrimaryEvaluateInfoList.Remove(psItem);
                            prjFileInfo.PrimaryEvaluateInfoList.Insert(
                                prjFileInfo.PrimaryEvaluateInfoList.IndexOf(psDa) + 1, psItem);
                        }

                        prItem = prjFileInfo.PrimaryEvaluateInfoList.FirstOrDefault(p => p.PSYS == "标书编制扣分");
                        if (prItem != null)
                        {
                            prItem.PSBZ = "满足废标条款";
                        }

                        var psdaoh = prjFileInfo.PrimaryEvaluateInfoList.FirstOrDefault(p => p.PSYS == "评审条款道号（⑴ ⑵……）");
                        var tfh = prjFileInfo.PrimaryEvaluateInfoList.FirstOrDefault(p => p.PSYS == "技侃投评");
                        var bgtf = prjFileInfo.PrimaryEvaluateInfoList.FirstOrDefault(p => p.PSYS == "是否提供证明材料");
                        if (psdaoh != null && tfh != null && bgtf != null)
                        {
                            psdaoh.TitleNum = "5.2.1";
                            tfh.TitleNum = "5.2.2";
                            // The value keeps its trailing space exactly as written, so a
                            // comparison against the string without the space will not match.
                            tfh.PSBZ = "偏离条款所属章节号 ";
                            bgtf.TitleNum = "5.2.3";
                            prjFileInfo.PrimaryEvaluateInfoList.Remove(tfh);
                            prjFileInfo.PrimaryEvaluateInfoList.Insert(
                                prjFileInfo.PrimaryEvaluateInfoList.IndexOf(psdaoh) + 1, tfh);
                            prjFileInfo.PrimaryEvaluateInfoList.Remove(bgtf);
                            prjFileInfo.PrimaryEvaluateInfoList.Insert(
                                prjFileInfo.PrimaryEvaluateInfoList.IndexOf(tfh) + 1, bgtf);
                        }

                        // Renumbering and `PSFF` remapping match package one of the previous
                        // block: only "06150" becomes "06130".
                        int idx = 0;
                        foreach (var item in prjFileInfo.PrimaryEvaluateInfoList)
                        {
                            if (item.PSFF == "06150")
                            {
                                item.PSFF = "06130";
                            }
                            item.Idx = (idx++).ToString();
                        }
                        hasUpdate = true;
                    }
                }
                else if (baojiadan == "合同包二")
                {
                    if (!prjFileInfo.PrimaryEvaluateInfoList.Any(x => x.PSYS == "技术投评"))
                    {
                        var prItem = prjFileInfo.PrimaryEvaluateInfoList.FirstOrDefault(p => p.PSYS == "政府采购技术评分细则");
                        if (prjFileInfo != null)
                        {
                            prjFileInfo.PrimaryEvaluateInfoList.Insert(prjFileInfo.PrimaryEvaluateInfoList.IndexOf(prItem) + 1, new PrimaryEvaluateInfo()
                            {
                                Idx = "0",
                                TitleNum = "5.  1",
                                Name = "    技侃投评评价",
                                Content = "1、满足本招标文件【采购需求】专栏中设定的全部条件，并完全响应废标条款；（不要求提交证明材料）",
                                PSFF = "05010",
                                PSYS = "技术投评",
                                PSBZ = "对设定星号废标条款",
                                Level = 1
                            });
                        }

                        var psItem = prjFileInfo.PrimaryEvaluateInfoList.FirstOrDefault(p => p.PSYS == "技术打分");
                        var psDa = prjFileInfo.PrimaryEvaluateInfoList.FirstOrDefault(p => p.PSYS == "价格打分");
                        if (psItem != null && psDa != null)
                        {
                            psItem.TitleNum = "5";
                            psDa.TitleNum = "6";
                            prjFileInfo.PrimaryEvaluateInfoList.Remove(psItem);
                            prjFileInfo.PrimaryEvaluateInfoList.Insert(
                                prjFileInfo.PrimaryEvaluateInfoList.IndexOf(psDa) + 1, psItem);
                        }

                        prItem = prjFileInfo.PrimaryEvaluateInfoList.FirstOrDefault(p => p.PSYS == "标书编制扣分");
                        if (prItem != null)
                        {
                            prItem.PSBZ = "满足废标条款";
                        }

                        var psdaoh = prjFileInfo.PrimaryEvaluateInfoList.FirstOrDefault(p => p.PSYS == "评审条款道号（⑴ ⑵……）");
                        var tfh = prjFileInfo.PrimaryEvaluateInfoList.FirstOrDefault(p => p.PSYS == "技侃投评");
                        var bgtf = prjFileInfo.PrimaryEvaluateInfoList.FirstOrDefault(p => p.PSYS == "是否提供证明材料");
                        if (psdaoh != null && tfh != null && bgtf != null)
                        {
                            psdaoh.TitleNum = "5.2.1";
                            tfh.TitleNum = "5.2.2";
                            tfh.PSBZ = "偏离条款所属章节号 ";
                            bgtf.TitleNum = "5.2.3";
                            prjFileInfo.PrimaryEvaluateInfoList.Remove(tfh);
                            prjFileInfo.PrimaryEvaluateInfoList.Insert(
                                prjFileInfo.PrimaryEvaluateInfoList.IndexOf(psdaoh) + 1, tfh);
                            prjFileInfo.PrimaryEvaluateInfoList.Remove(bgtf);
                            prjFileInfo.PrimaryEvaluateInfoList.Insert(
                                prjFileInfo.PrimaryEvaluateInfoList.IndexOf(tfh) + 1, bgtf);
                        }

                        int idx = 0;
                        // Same else-if remapping as package two above: "06150" becomes "06130" and
                        // "05010" becomes "06150".
                        foreach (var item in prjFileInfo.PrimaryEvaluateInfoList)
                        {
                            if (item.PSFF == "06150")
                            {
                                item.PSFF = "06130";
                            }
                            else if (item.PSFF == "05010")
                            {
                                item.PSFF = "06150";
                            }
                            item.Idx = (idx++).ToString();
                        }
                        hasUpdate = true;
                    }
                }
                else if (baojiadan == "合同包三")
                {
                    if (!prjFileInfo.PrimaryEvaluateInfoList.Any(x => x.PSYS == "技术投评"))
                    {
                        var prItem = prjFileInfo.PrimaryEvaluateInfoList.FirstOrDefault(p => p.PSYS == "政府采购技术评分细则");
                        if (prjFileInfo != null)
                        {
                            prjFileInfo.PrimaryEvaluateInfoList.Insert(prjFileInfo.PrimaryEvaluateInfoList.IndexOf(prItem) + 1, new PrimaryEvaluateInfo()
                            {
                                Idx = "0",
                                TitleNum = "5.  1",
                                Name = "    技侃投评评价",
                                Content = "1、满足本招标文件【采购需求】专栏中设定的全部条件，并完全响应废标条款；（不要求提交证明材料）",
                                PSFF = "05010",
                                PSYS = "技术投评",
                                PSBZ = "对设定星号废标条款",
                                Level = 1
                            });
                        }

                        // As in the previous block, for package three the item moved behind "价格打分"
                        // is "商务投评", renamed to "技术打分".
                        var psItem = prjFileInfo.PrimaryEvaluateInfoList.FirstOrDefault(p => p.PSYS == "商务投评");
                        var psDa = prjFileInfo.PrimaryEvaluateInfoList.FirstOrDefault(p => p.PSYS == "价格打分");
                        if (psItem != null && psDa != null)
                        {
                            psItem.PSYS = "技术打分";
                            psItem.TitleNum = "5";
                            psDa.TitleNum = "6";
                            prjFileInfo.PrimaryEvaluateInfoList.Remove(psItem);
                            prjFileInfo.PrimaryEvaluateInfoList.Insert(
                                prjFileInfo.PrimaryEvaluateInfoList.IndexOf(psDa) + 1, psItem);
                        }

                        prItem = prjFileInfo.PrimaryEvaluateInfoList.FirstOrDefault(p => p.PSYS == "标书编制扣分");
                        if (prItem != null)
                        {
                            prItem.PSBZ = "满足废标条款";
                        }

                        var psdaoh = prjFileInfo.PrimaryEvaluateInfoList.FirstOrDefault(p => p.PSYS == "评审条款道号（⑴ ⑵……）");
                        var tfh = prjFileInfo.PrimaryEvaluateInfoList.FirstOrDefault(p => p.PSYS == "技侃投评");
                        var bgtf = prjFileInfo.PrimaryEvaluateInfoList.FirstOrDefault(p => p.PSYS == "是否提供证明材料");
                        if (psdaoh != null && tfh != null && bgtf != null)
                        {
                            psdaoh.TitleNum = "5.2.1";
                            tfh.TitleNum = "5.2.2";
                            tfh.PSBZ = "偏离条款所属章节号 ";
                            bgtf.TitleNum = "5.2.3";
                            prjFileInfo.PrimaryEvaluateInfoList.Remove(tfh);
                            prjFileInfo.PrimaryEvaluateInfoList.Insert(
                                prjFileInfo.PrimaryEvaluateInfoList.IndexOf(psdaoh) + 1, tfh);
                            prjFileInfo.PrimaryEvaluateInfoList.Remove(bgtf);
                            prjFileInfo.PrimaryEvaluateInfoList.Insert(
                                prjFileInfo.PrimaryEvaluateInfoList.IndexOf(tfh) + 1, bgtf);
                        }

                        int idx = 0;
                        // Same chained remapping as package three above: "06130" and "05010" both
                        // end as "06150", and "06150" becomes "06130".
                        foreach (var item in prjFileInfo.PrimaryEvaluateInfoList)
                        {
                            if (item.PSFF == "06130")
                            {
                                item.PSFF = "05010";
                            }
                            else if (item.PSFF == "06150")
                            {
                                item.PSFF = "06130";
                            }
                            if (item.PSFF == "05010")
                            {
                                item.PSFF = "06150";
                            }
                            item.Idx = (idx++).ToString();
                        }
                        hasUpdate = true;
                    }
                }
                else if (baojiadan == "合同包四")
                {
                    // Package four only sets the `PSBZ` of the "技侃投评" item. There is no guard,
                    // insertion or renumbering, and the value is written again on each call.
                    var psItem = prjFileInfo.PrimaryEvaluateInfoList.FirstOrDefault(p => p.PSYS == "技侃投评");
                    if (psItem != null)
                    {
                        // `hasUpdate` stays false on this path, so the change is not followed by a
                        // Word refresh here.
                        psItem.PSBZ = "偏离条款所属章节号 ";
                    }
                }

                // Only packages one to three can set `hasUpdate`, so the refresh runs only after
                // one of their patches was applied.
                if (hasUpdate)
                {
                    ViewModelExtensions.GetVM<WordEditViewModel>().UpdateAllWord(true);
                }
            }
        }
        #endregion
    }
}
