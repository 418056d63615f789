/*
 * Upgrades an opened bid file to a newer template, loads its project data and Word field edit
 * rules, imports project data from another Word file, saves edited project info and tables, and
 * patches stored data after version changes. On load, LoadData fills project info, tables and
 * attachments first, then derives which Word fields are locked from that data. On save,
 * SaveProjectInfo and SaveProjectReuseInfo both end in SaveProjectTable, which rewrites the text
 * fields built from changed tables. State flows through the BidderFileInfo passed in, through
 * ProjectFileManager.CurrentBidderFileInfo, and through the static StaticObj field collections,
 * which are rebuilt from scratch on every load.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Collections.Generic;
using System.Xml.XPath;
using FileVerification.WPF.ViewModelBase.Buss;
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.Business.DataManager;
using System.Windows.Forms;
using FileVerification.Business.ProjectReuse;
using FileVerification.EnvironmentUtil.BaseEnv.Areas.TalnoVia;
using FileVerification.EnvironmentUtil.BaseEnv;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Common;

namespace FileVerification.WPF.ViewModel.Areas.TalnoVia.VmBuss
{
    /// <summary>
    /// Business logic for this area's main view model; every member overrides a hook of
    /// MainVmBussBase, so the base class decides when each runs.
    /// </summary>
    public class MainVmBuss_TalnoVia : MainVmBussBase
    {
        /// <summary>
        /// Passes the window manager and message box service to the base class; the service is
        /// later used for the upgrade confirmation.
        /// </summary>
        public MainVmBuss_TalnoVia(IWindowManager windowManager
            , IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        { 
        }

        /// <summary>
        /// Returns true only when the file was upgraded and its tender data re-read, so callers can
        /// tell whether in-memory data now reflects the new template. Update types other than
        /// VersionUpdate and BehindUpdate fall through and return false.
        /// </summary>
        public override bool UpdateFile(BidderFileInfo prjFileInfo)
        {
            if (prjFileInfo.UpdateType == UpdateType.VersionUpdate)
            {
                // The user's answer decides between a full upgrade with a backup and a
                // preprocessing-only path that leaves the file on its current version.
                var srcFile = prjFileInfo.OpenFilePath;
                string nonUpdated = string.Empty;
                if (MessageBoxService.YesNo($"建议您对文件进行更新到新模版版本{prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion}，本软件包含当前文件相关内容完成更新。{"\r\n"}如果选择不更新则打开文件直接使用，避免已有数据丢失，继续当前更新操作吗？{nonUpdated}"))
                {
                    // Copies the original into a sibling file named with a "旧Bak" suffix and a
                    // twelve-digit yyMMddHHmmss stamp before it, keeping the extension. For a
                    // folder path D and a file bid.docx it writes D\bid旧Bak<stamp>.docx. Overwrite
                    // is true, so a second backup in the same second replaces the first.
                    File.Copy(srcFile, Path.GetDirectoryName(srcFile) + "\\" + Path.GetFileNameWithoutExtension(srcFile) + "旧Bak" + DateTime.Now.ToString("yyMMddHHmmss") + Path.GetExtension(srcFile), true);

                    // The upgrade must finish before ReadTenderData, because the read takes its
                    // data from the upgraded file.
                    UpgradeOldArchives(prjFileInfo, false);
                    ProjectFileManager.Instance.ReadTenderData(prjFileInfo);
                    return true;
                }
                else
                {
                    //只进行预处理
                    ProjectFileManager.PrepareTemplateFile(prjFileInfo, "", prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion);

                    // Even when the user declines, a file whose template version already matches
                    // the config but whose must-update number is lower is still upgraded. For
                    // example, equal versions with config 4.09 and current 4.07 take this branch.
                    // With equal must-update numbers the method returns false.
                    if (prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion == prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion &&
                        prjFileInfo.UpdateVersionInfo.ConfigMustUpdateVersion > prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion)
                    {
                        //升版只打开，不处理                        
                        UpgradeOldArchives(prjFileInfo, false);
                        ProjectFileManager.Instance.ReadTenderData(prjFileInfo);
                        return true;
                    }
                }
            }
            else if (prjFileInfo.UpdateType == UpdateType.BehindUpdate)
            {
                // BehindUpdate upgrades without asking, with the same upgrade-then-read order as
                // the confirmed path.
                UpgradeOldArchives(prjFileInfo, false);
                ProjectFileManager.Instance.ReadTenderData(prjFileInfo);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Order matters: SetWordFieldCanEditInfo reads ProjectInfoList and ValidateList, so the
        /// project numbers and tables must be loaded before it runs. Evaluation data is reloaded
        /// only for existing files, since a new file has nothing stored yet.
        /// </summary>
        public override void LoadData(BidderFileInfo bidderFile, bool isNewFile)
        {
            //根据配置文件加载项目编号
            ProjectInfoManager.LoadProjectNumberData(bidderFile);
            //加载报价一览表
            ProjectTableManager.LoadProjectTableData(bidderFile);
            //加载附件信息
            ProjectFileManager.Instance.LoadAttachmentFileData(bidderFile);

            //设置是否控标文件
            SetWordFieldCanEditInfo(bidderFile);
            // For a new file this branch is skipped, so only the evaluation lists rebuilt inside
            // SetWordFieldCanEditInfo are filled.
            if (!isNewFile)
            {
                //加载评标固化数据
                EvaluateInfoManager.LoadTechEvaluateInfoFormDataXml(bidderFile);
            }

        }

        /// <summary>
        /// Rebuilds the global sets of locked Word fields and of fields with defaults, saves the
        /// config and reloads the evaluation forms. Each project info entry is matched to its
        /// validate entry by Id, and only entries with a Word field name take part.
        /// </summary>
        private void SetWordFieldCanEditInfo(BidderFileInfo bidderFile)
        {
            // An entry named "项目名称" whose value is "补遗" marks the file as a supplementary tender;
            // with no such entry the flag keeps its previous value.
            var prj = bidderFile.ProjectInfoList.FirstOrDefault(p => p.Name == "项目名称");
            if (prj != null)
            {
                bidderFile.IsSupplementTender = prj.Value == "补遗";
            }
            // Both static collections are cleared first, so the result reflects only this file and
            // entries from a previously loaded file do not linger.
            StaticObj.DiabledWordFields.Clear();
            StaticObj.SyncCanEditWordFieldDict.Clear();
            foreach (var prjInfo in bidderFile.ProjectInfoList)
            {
                var x = bidderFile.ValidateList.FirstOrDefault(v => v.Id == prjInfo.Id);
                if (x != null && !string.IsNullOrEmpty(x.WordFieldName))
                {
                    // For synced entries, a field locks only when it already holds a value and may
                    // not be edited after sync. For example, Value "X" with IsCanEditAfterSync
                    // false is disabled, while an empty Value stays enabled and registers its
                    // default. The continue skips the default-value rule below.
                    if (prjInfo.IsSync)
                    {
                        if (!string.IsNullOrEmpty(prjInfo.Value) && !prjInfo.IsCanEditAfterSync)
                        {
                            x.IsEnabled = "false";
                            StaticObj.DiabledWordFields.Add(x.WordFieldName);
                        }
                        else
                        {
                            x.IsEnabled = "true";
                            StaticObj.SyncCanEditWordFieldDict.Add(x.WordFieldName, prjInfo.DefaultValue);
                        }
                        continue;
                    }
                    else if (x.IsHtField && x.IsEnabled == "false")
                    {
                        StaticObj.DiabledWordFields.Add(x.WordFieldName);
                        continue;
                    }
                    //空的时候
                    if (!string.IsNullOrWhiteSpace(prjInfo.DefaultValue) &&
                        x.IsCheckBox != "true" &&
                        x.Type != "img" &&
                        x.Type != Common.Entities.Constants.TipType &&
                        x.Type != Common.Entities.Constants.SpecCharType)
                    {
                        StaticObj.SyncCanEditWordFieldDict.Add(x.WordFieldName, prjInfo.DefaultValue);
                    }
                }
            }
            ProjectInfoManager.SetProjectInfoVisible(bidderFile, bidderFile.ProjectInfoList);
            // The path is a plain concatenation, so BaseDir must end with a directory separator
            // for config.xml to land inside it. Saving here persists the IsEnabled values just
            // written to the validate entries.
            bidderFile.XElementConfig.Save(bidderFile.BaseDir + "config.xml");
            //设置值未发生变化
            foreach (var item in bidderFile.ProjectInfoList)
            {
                // Resets the change flags after the save, so loading data does not count as a user
                // edit.
                item.IsValueChange = false;
            }
            // If UpdateEvaluateModel is missing, this is null and the four evaluation lists keep
            // their earlier contents. If it is present but has no ConfigModelKV children, the
            // lists are cleared and stay empty.
            var xElement = bidderFile.XElementConfig.Element("UpdateEvaluateModel")?.Elements("ConfigModelKV");
            if (xElement != null)
            {
                bidderFile.TechArticlesList.Clear();
                bidderFile.TechArticlesListSwb.Clear();
                bidderFile.PrimaryEvaluateInfoList.Clear();
                bidderFile.SwbPrimaryEvaluateInfoList.Clear();

                foreach (var element in xElement)
                {
                    // Each entry's "k" attribute picks the loader and its "v" attribute is passed
                    // through as that loader's input. Keys other than PrimaryForm and TechForm are
                    // ignored.
                    string key = element.GetXmlAttributeValue("k");
                    switch (key)
                    {
                        case "PrimaryForm":
                            {

                                EvaluateInfoManager.LoadPrimaryEvaluateInfo(bidderFile, element.GetXmlAttributeValue("v"));
                            }
                            break;
                        case "TechForm":
                            {
                                EvaluateInfoManager.LoadTechEvaluateInfo(bidderFile, element.GetXmlAttributeValue("v"));
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Lets the user pick a Word file, unpacks it into a temporary folder, and builds reusable
        /// project info and tables from it. It returns false on cancel, on a missing file, on a
        /// failed unzip, or when the file type is not recognised. For a non-standard file, errorMsg
        /// is set.
        /// </summary>
        public override bool ReadProjectDataFormFile(out ThreadSafeObservableCollection<ProjectNumberInfo> prjInfos, out ThreadSafeObservableCollection<ProjectTable> tables, out string errorMsg)
        {
            errorMsg = string.Empty;
            // The out collections are assigned up front, so callers get empty, non-null
            // collections on every false return.
            prjInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>();
            tables = new ThreadSafeObservableCollection<ProjectTable>();
            var lPrjInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>();
            var lTables = new ThreadSafeObservableCollection<ProjectTable>();
            var lValidates = new ThreadSafeObservableCollection<ValidateInfo>();
            var lSelectInfos = new ThreadSafeObservableCollection<SelectInfo>();

            var fileNameDialog = new OpenFileDialog();
            // The filter pattern "*.doc*" matches both .doc and .docx.
            fileNameDialog.Filter = "已编制投标文件(*.doc;*.docx;*.dotm)|*.doc*;*.dotm";
            if (fileNameDialog.ShowDialog() == DialogResult.OK)
            {
                List<TableValidate> lTableValidates = new List<TableValidate>();
                string fileName = fileNameDialog.FileName;
                if (File.Exists(fileName))
                {
                    string ext = Path.GetExtension(fileName).ToLower();
                    string aPrjRealPath = ""; //RealPath.xml文件
                    string aTableValidatePath = ""; // validate.xml文件
                    string tConfigFilePath = "";
                    // GetRandomFileName returns an eight-character name plus a three-character
                    // extension. Stripping the extension gives a unique folder name under the temp
                    // path.
                    string tPath = Path.GetTempPath() + Path.GetFileNameWithoutExtension(Path.GetRandomFileName());

                    //解压文件
                    if (ZipHelper.UnZipFiles(fileName, tPath, false, ""))
                    {
                        bool isZbFile = false;
                        bool isTbFile = false;
                        // The extension decides how the source is classified. For .doc and .docx,
                        // the FileType attribute in the packaged config.xml must equal one of two
                        // TemplateFileType names. For .dotm the file is treated as the Zb type and
                        // .dot as the Tb type, and both look for a prjrealpath.xml attachment.
                        switch (ext)
                        {
                            case ".doc":
                            case ".docx":
                                {
                                    tConfigFilePath = tPath + "\\config.xml";
                                    // A missing config.xml yields an empty value, which matches
                                    // neither type and leads to the error return below.
                                    string value = File.Exists(tConfigFilePath) ? XDocument.Load(tConfigFilePath).Root.GetXmlAttributeValue("FileType") : string.Empty;
                                    isZbFile = value == TemplateFileType.FlspzbFile.ToString();
                                    isTbFile = value == TemplateFileType.FlspFile.ToString();
                                    aTableValidatePath = tPath + @"\validate.xml";
                                    break;
                                }
                            case ".dotm":
                                {
                                    isZbFile = true;
                                    // FirstOrDefault leaves aPrjRealPath null when no attachment
                                    // ends with prjrealpath.xml. The later IsNullOrEmpty check
                                    // then moves on to the validate-file branch.
                                    aPrjRealPath = Directory.GetFiles(tPath + "\\word\\attachments").Where(x => x.ToLower().EndsWith("prjrealpath.xml")).FirstOrDefault();

                                    break;
                                }
                            case ".dot":
                                {
                                    isTbFile = true;
                                    aPrjRealPath = Directory.GetFiles(tPath + "\\word\\attachments").Where(x => x.ToLower().EndsWith("prjrealpath.xml")).FirstOrDefault();
                                    break;
                                }
                            default:
                                break;
                        }
                        if (!isZbFile && !isTbFile)
                        {
                            errorMsg = "项目数据复用文件不是标准的文件";
                            return false;
                        }

                        // The detected type picks which built-in template is prepared and which
                        // RealPath mapping file in the application's config folder drives the
                        // build.
                        string realFilePath = "";
                        if (isZbFile)
                        {
                            ConfigInfoManager.PrepareFileTemplateFile("flspzbwj", "", "");
                            realFilePath = AppDomain.CurrentDomain.BaseDirectory + "\\config\\flspzbwjFlspzbwjRealPath.xml";
                        }
                        else if (isTbFile)
                        {
                            ConfigInfoManager.PrepareFileTemplateFile("flsptbwj", "", "");
                            realFilePath = AppDomain.CurrentDomain.BaseDirectory + "\\config\\flsptbwjFlsptbwjRealPath.xml";
                        }
                        if (!string.IsNullOrEmpty(realFilePath))
                        {

                            //读取项目数据
                            XDocument xDoc = ProjectReuseManager.ProjectInfosBuild(lPrjInfos, lValidates, realFilePath, ProjectFileManager.CurrentBidderFileInfo.BaseDir);

                            ProjectReuseManager.ProjectTablesBuild(lTables, lValidates, lTableValidates, xDoc);
                            // An attached prjrealpath.xml takes precedence for marking synced
                            // items. Otherwise values are read from the unpacked validate.xml.
                            if (!string.IsNullOrEmpty(aPrjRealPath))
                            {
                                XDocument xDocValidate = XDocument.Load(aPrjRealPath);
                                //设置同步项
                                ProjectReuseManager.ProjectInfoCmpt(lPrjInfos, lValidates, xDocValidate);
                                //设置表格中同步项
                                ProjectReuseManager.ProjectTableFieldCmpt(lTables, xDocValidate, true);
                            }
                            else if (!string.IsNullOrEmpty(aTableValidatePath))
                            {
                                ProjectInfoManager.GetAllModel(aTableValidatePath, lPrjInfos);
                                ProjectInfoManager.GetProjectTableList(aTableValidatePath, lTables);
                            }
                            // Select options are updated only when the mapping lists correcPrj
                            // entries.
                            var items = xDoc.XPathSelectElements("/root/ConfigPrjWordMap/correcPrj").ToList();
                            if (items != null && items.Count > 0)
                            {
                                ProjectReuseManager.SelectListUpdate(lSelectInfos, items);
                            }
                            // For a Tb source, only entries that carry a value are kept, and only
                            // tables that have rows. Every row starts selected and is linked back
                            // to its table so the selection UI can find its owner.
                            if (isTbFile)
                            {
                                prjInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>(lPrjInfos.Where(x => !string.IsNullOrEmpty(x.Value)).ToList());
                                foreach (var prj in prjInfos)
                                {
                                    //强制格式化表格内容
                                    ProjectReuseManager.FormatProjectInfoValue(prj);
                                }
                                tables = new ThreadSafeObservableCollection<ProjectTable>(lTables.Where(x => x.TabRows != null && x.TabRows.Count > 0).ToList());
                                foreach (var tb in tables)
                                {
                                    tb.IsShowSelect = true;
                                    foreach (var r in tb.TabRows)
                                    {
                                        r.IsSelected = true;
                                        r.PrjTable = tb;
                                        foreach (var d in r.TabRows.Values)
                                        {
                                            ProjectReuseManager.FormatProjectSpecializedInfoValue(d);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // For a Zb source, data is mapped by shared Word field names into
                                // copies of the current file's tables. Without bidderArtical.xml
                                // nothing is mapped and both outputs stay empty.
                                string bidderArticalPath = AppDomain.CurrentDomain.BaseDirectory + "\\config\\bidderArtical.xml";
                                if (File.Exists(bidderArticalPath))
                                {
                                    var datDic = ProjectReuseManager.GetSameWordFieldName(prjInfos, lPrjInfos, bidderArticalPath);
                                    // The JSON round trip gives fresh table objects, so clearing
                                    // their rows below does not touch the open file's
                                    // ProjectTableList.
                                    var destTable = new ThreadSafeObservableCollection<ProjectTable>(JsonHelper.Deserialize<List<ProjectTable>>(JsonHelper.Serialize(ProjectFileManager.CurrentBidderFileInfo.ProjectTableList.ToList())));
                                    //需要清空原来的行数据
                                    foreach (var tab in destTable)
                                    {
                                        if (tab.TabRows != null)
                                        {
                                            tab.TabRows.Clear();
                                        }
                                        else
                                        {
                                            tab.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                                        }
                                    }
                                    ProjectReuseManager.ProjectTableMapperDic(tables, lTables, datDic, destTable);
                                }
                            }
                        }
                        // Drops entries whose Word field is synced and locked in the open file, so
                        // an import cannot overwrite fields that must stay as synced.
                        prjInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>(prjInfos.Where(x => !ProjectFileManager.CurrentBidderFileInfo.ProjectInfoList.Any(y => y.IsSync && !y.IsCanEditAfterSync && y.WordFieldName == x.WordFieldName)).ToList());
                        //设置是否可以修改
                        ProjectInfoManager.SetProjectInfoVisible(ProjectFileManager.CurrentBidderFileInfo, prjInfos);
                        // The temporary unpack folder is removed only on this success path.
                        FileHelper.DeleteFileByDirectory(new DirectoryInfo(tPath));
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Saves edited tables, then regenerates the project info text derived from the two table
        /// codes handled here. It returns the Word field names of those rewritten entries so
        /// callers can refresh them. When specTables is null, all tables of the edit model are
        /// saved.
        /// </summary>
        public override List<string> SaveProjectTable(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo, IList<ProjectTable> specTables = null)
        {
            var projectTables = (specTables != null ? specTables : projectEditInfo.AllProjectTableList) as IList<ProjectTable>;
            List<string> editPrjInfoIds = new List<string>();

            prjFileInfo.SaveEditProjectTable(projectTables);

            // Runs only when a project_money table changed. The dependent field's id is added even
            // if the field is absent, so callers may receive an id with no matching entry.
            if (projectTables.Any(x => x.Code == "project_money" && x.IsValueChange))
            {
                //需更改的保存
                var pn = prjFileInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "06dc5fb9-2069-4b56-baa3-5bce3001ab47");
                if (pn != null)
                {
                    // Regenerates the text from the whole saved ProjectTableList, not just the
                    // edited subset. This is why SaveEditProjectTable has to run first.
                    string value = Env_TalnoVia.GetZzContent(prjFileInfo, prjFileInfo.ProjectTableList, "project_money", true);
                    pn.Value = value;
                    pn.IsValueChange = false;
                }
                editPrjInfoIds.Add("06dc5fb9-2069-4b56-baa3-5bce3001ab47");
            }

            // The reason_table text is normally rebuilt from the tables. For a file whose "项目名称"
            // entry holds "补遗", it is replaced by a fixed line pointing to the attached check
            // table, whose heading numbering depends on the version comparison.
            if (projectTables.Any(x => x.Code == "reason_table" && x.IsValueChange))
            {
                var pn = prjFileInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "adc8c11f-7d3c-4208-8549-431e5f6322f3");
                if (pn != null)
                {
                    //补遗的小写计算值，在富文本中算
                    //去年版本，补遗文件，升版内容报价信息要进行累加
                    bool isUpdateSpace = prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion.SortIdxCompare("1.1.3.4.2022010701", true);
                    string value = Env_TalnoVia.GetZzContent(prjFileInfo, prjFileInfo.ProjectTableList, "reason_table", false);
                    if (prjFileInfo.ProjectInfoList.Where(x => x.WordFieldName == "项目名称").Select(x => x.Value).FirstOrDefault() == "补遗")
                    {
                        if (isUpdateSpace)
                        {
                            value = "(ⅲ)、本次补遗报价信息如下：详见附件补投__次报价检查表";
                        }
                        else
                        {
                            value = "(壹)、本次补遗报价信息如下：详见附件补投__次报价检查表";
                        }
                    }
                    pn.Value = value;
                    pn.IsValueChange = false;
                }
                editPrjInfoIds.Add("adc8c11f-7d3c-4208-8549-431e5f6322f3");
            }
            return editPrjInfoIds;
        }

        /// <summary>
        /// Saves all edits from the dialog. The word catalog ids to reload are computed before the
        /// values are copied into prjFileInfo, while it still holds the old values. The outputs
        /// list changed Word field names and the distinct ids of changed tables.
        /// </summary>
        public override void SaveProjectInfo(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo, out List<string> editPrjInfoIds, out List<string> editTableIds)
        {
            editPrjInfoIds = new List<string>();
            editTableIds = new List<string>();

            projectEditInfo.ValueChangedWordCatalogIds(prjFileInfo);

            var lstr = prjFileInfo.SaveEditProjectNumberInfo(projectEditInfo.AllProjectNumberList);
            editPrjInfoIds.AddRange(lstr);
            //需要先更新wordtemplist，根据wordtemplist来修改当前项目信息是否可见
            ProjectFileManager.Instance.ReloadWordTemplateList(prjFileInfo);

            //需要处理投标人信息和采购代理机构信息
            if (projectEditInfo.AllProjectNumberList.Any(x => (!string.IsNullOrEmpty(x.ZbrAttributeType) || !string.IsNullOrEmpty(x.ZbdlAttributeType))
            && !string.IsNullOrEmpty(x.Value) && x.IsValueChange))
            {
                ProjectInfoManager.SaveZbrAndZbdlInfo(prjFileInfo);
            }
            // Editors are reloaded only for catalogs whose content depends on the changed values;
            // an empty list skips the reload.
            if (projectEditInfo.NeedReloadWordCatalogIds.Count > 0)
            {
                //加载编辑内容，注意会刷新模板内容数据
                ViewModelExtensions.GetVM<WordEditViewModel>().LoadWordTemplateList(projectEditInfo.NeedReloadWordCatalogIds);
            }
            //编辑信息存储
            List<string> result = SaveProjectTable(prjFileInfo, projectEditInfo);
            editPrjInfoIds.AddRange(result);
            editTableIds.AddRange(projectEditInfo.AllProjectTableList.Where(x => x.IsValueChange).Select(x => x.Id).Distinct());
            // Each list is copied through a JSON round trip before ResetList, so the file and the
            // edit model do not share the same item objects afterwards.
            string tSerilize = JsonHelper.Serialize(projectEditInfo.TechArticlesList);
            prjFileInfo.TechArticlesList.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<TechReviewArticles>>(tSerilize));
            string tSerilize2 = JsonHelper.Serialize(projectEditInfo.SwbPrimaryEvaluateInfoList);
            prjFileInfo.SwbPrimaryEvaluateInfoList.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<PrimaryEvaluateInfo>>(tSerilize2));
            string tSerilize3 = JsonHelper.Serialize(projectEditInfo.TechArticlesListSwb);
            prjFileInfo.TechArticlesListSwb.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<TechReviewArticles>>(tSerilize3));
        }

        /// <summary>
        /// Same save path as SaveProjectInfo for imported data, except that the template list is
        /// reloaded only when catalogs need it, and the changed-id lists are not returned.
        /// </summary>
        public override void SaveProjectReuseInfo(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo)
        {
            var lstr = prjFileInfo.SaveEditProjectNumberInfo(projectEditInfo.AllProjectNumberList);
            //需要处理投标人信息和采购代理机构信息
            if (projectEditInfo.AllProjectNumberList.Any(x => (!string.IsNullOrEmpty(x.ZbrAttributeType) || !string.IsNullOrEmpty(x.ZbdlAttributeType))
            && !string.IsNullOrEmpty(x.Value) && x.IsValueChange))
            {
                ProjectInfoManager.SaveZbrAndZbdlInfo(prjFileInfo);
            }
            if (projectEditInfo.NeedReloadWordCatalogIds.Count > 0)
            {
                //需要先更新wordtemplist，根据wordtemplist来修改当前项目信息是否可见
                ProjectFileManager.Instance.ReloadWordTemplateList(prjFileInfo);
                //加载编辑内容，注意会刷新模板内容数据
                ViewModelExtensions.GetVM<WordEditViewModel>().LoadWordTemplateList(projectEditInfo.NeedReloadWordCatalogIds);
            }
            //编辑信息存储
            List<string> result = SaveProjectTable(prjFileInfo, projectEditInfo);

            string tSerilize = JsonHelper.Serialize(projectEditInfo.TechArticlesList);
            prjFileInfo.TechArticlesList.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<TechReviewArticles>>(tSerilize));
            string tSerilize2 = JsonHelper.Serialize(projectEditInfo.SwbPrimaryEvaluateInfoList);
            prjFileInfo.SwbPrimaryEvaluateInfoList.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<PrimaryEvaluateInfo>>(tSerilize2));
            string tSerilize3 = JsonHelper.Serialize(projectEditInfo.TechArticlesListSwb);
            prjFileInfo.TechArticlesListSwb.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<TechReviewArticles>>(tSerilize3));
        }

        /// <summary>
        /// Applies data fixes tied to specific template versions after an upgrade. The checks come
        /// in pairs: one catches files being upgraded past a version, and the other catches files
        /// already on that version whose must-update number is below a threshold. Each fix assigns
        /// fixed values or replaces fixed text, so applying it again changes nothing more.
        /// </summary>
        public override void AfterUpdate(BidderFileInfo prjFileInfo)
        {
            //1.1.3.2
            if (prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion == "1.1.3.2" && prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 3.92m)
            {
                // The list is materialised before the loop; each matching entry gets the same
                // value and default, and the rich text is then refreshed so the documents show it.
                foreach(var prop in prjFileInfo.ProjectInfoList.Where(x => x.WordFieldName == "是否重组磋商会议_磋商会议组织归属").ToList())
                {
                    //是否重组磋商会议_磋商会议组织归属,用于控制可修改性
                    prop.Value = "本公司";
                    prop.DefaultValue = "本公司";
                }
                //更新相关富文本
                ViewModelExtensions.GetVM<WordEditViewModel>().UpdateAllWord(true);
            }

            //更新信用等级 更新A和AA等级值
            if (prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion.SortIdxCompare("1.1.3.4.2022010601", false) &&
                "1.1.3.4.2022010601".SortIdxCompare(prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion, false))
            {
                // Each title is looked up separately, and a missing one is skipped rather than
                // failing.
                var item = prjFileInfo.TechArticlesList.FirstOrDefault(x => x.Title == "AA级");
                if (item != null)
                {
                    item.MaxAndMinScore = "0";
                    item.PsysMinScore = "0.390909091";
                }
                var item2 = prjFileInfo.TechArticlesList.FirstOrDefault(x => x.Title == "A级");
                if (item2 != null)
                {
                    item2.MaxAndMinScore = "0";
                    item2.PsysMinScore = "0.360909091";
                }
                var item3 = prjFileInfo.TechArticlesList.FirstOrDefault(x => x.Title == "A级及以上");
                if (item3 != null)
                {
                    // Replace only touches text that still holds the old scores, so a second run
                    // finds nothing to change.
                    item3.PSYS = item3.PSYS.Replace("AA级3分", "AA级1.0907分");
                    item3.PSYS = item3.PSYS.Replace("A级1分", "A级0.9009分");
                }
            }

            // For example, a file already on this version with CurrentMustUpdateVersion 4.05 gets
            // the text change, while one at 4.07 does not.
            if (prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion == "1.1.3.4.2022010601" && prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 4.07m)
            {
                var item2 = prjFileInfo.TechArticlesList.FirstOrDefault(x => x.Title == "A级及以上");
                if (item2 != null)
                {
                    item2.PSYS = item2.PSYS.Replace("AA级3分", "AA级1.0907分");
                    item2.PSYS = item2.PSYS.Replace("A级1分", "A级0.9009分");
                }
            }

            if (prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion == "1.1.3.4.2022011101" && "1.1.3.4.2022011101".SortIdxCompare(prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion, false))
            {
                var item2 = prjFileInfo.TechArticlesList.FirstOrDefault(x => x.FieldCode == "技术评审方法");
                if (item2 != null)
                {
                    item2.PfbzName = "最终得分" + Environment.NewLine + "（计算保留至小数点后面3位,小数点后第四位四舍五入）";
                }
            }

            // Same PfbzName fix as above, for files already on that version with a must-update
            // number below 4.09.
            if (prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion == "1.1.3.4.2022011101" && prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 4.09m)
            {
                var item2 = prjFileInfo.TechArticlesList.FirstOrDefault(x => x.FieldCode == "技术评审方法");
                if (item2 != null)
                {
                    item2.PfbzName = "最终得分" + Environment.NewLine + "（计算保留至小数点后面3位,小数点后第四位四舍五入）";
                }
            }

            if (prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion == "1.1.3.5.2022020301" && prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 4.12m)
            {
                // Clears the FileNodeNew marker of the first matching article only; other articles
                // with the same marker keep it.
                var item2 = prjFileInfo.TechArticlesList.FirstOrDefault(x => x.FileNodeNew == "(一)价格标评标办法");
                if (item2 != null)
                {
                    item2.FileNodeNew = "";
                }
            }
        }

    }
}
