/*
 * Handles the JaltaLin area's bidder files for the main view model: upgrading them, loading them,
 * importing reused project data and saving edits. UpdateFile picks an upgrade path from the file's
 * update type and rereads the tender data after an upgrade. LoadData loads project numbers, tables
 * and attachments. It then works out which Word fields are locked or editable and stores that in
 * shared StaticObj collections, and finally rebuilds the evaluation lists. ReadProjectDataFormFile
 * unpacks a user-chosen package into a temp folder and builds project infos and tables from a
 * template config, overlaid with the package's values. The save methods write edits back and
 * derive text for two table codes, and AfterUpdate patches loaded data for specific versions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using FileVerification.Business.DataManager;
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.EnvironmentUtil.BaseEnv;
using FileVerification.EnvironmentUtil.BaseEnv.Areas.JaltaLin;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using System.IO;
using System.Xml.Linq;
using FileVerification.Business.ProjectReuse;
using System.Xml.XPath;
using FileVerification.Business.Interface;
using FileVerification.WPF.ViewModelBase.Common;

namespace FileVerification.WPF.ViewModel.Areas.JaltaLin.VmBuss
{
    /// <summary>
    /// Holds no fields of its own. All state it reads or changes lives on BidderFileInfo,
    /// ProjectEditInfo, the static managers and StaticObj.
    /// </summary>
    public class MainVmBuss_JaltaLin : MainVmBussBase
    {
        /// <summary>
        /// The message box service passed to the base is the one UpdateFile uses to ask the user
        /// about an upgrade.
        /// </summary>
        public MainVmBuss_JaltaLin(IWindowManager windowManager, IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        { }

        /// <summary>
        /// Returns true only when an upgrade ran and the tender data was reread. A VersionUpdate
        /// asks the user first, a BehindUpdate upgrades without asking, and any other update type
        /// returns false without touching the file.
        /// </summary>
        public override bool UpdateFile(BidderFileInfo prjFileInfo)
        {
            if (prjFileInfo.UpdateType == UpdateType.VersionUpdate)
            {
                var file = prjFileInfo.OpenFilePath;
                var siteProjectCode = string.Empty;

                // The prompt shows the target config version; answering yes means the old scheme
                // is discarded.
                if (MessageBoxService.YesNo("此投标文件是小版本升级至" + prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion + " ，是否升级(升级后原方案将被废弃)?" + siteProjectCode))
                {
                    // The backup keeps the original folder, base name and extension, with a marker
                    // and a timestamp added. It is copied before UpgradeOldArchives so the
                    // pre-upgrade content survives, and overwrite is true, so a file with the same
                    // stamp is replaced.
                    var oldFile = Path.GetDirectoryName(file) + "\\" + Path.GetFileNameWithoutExtension(file) + "_старый版本_" + DateTime.Now.ToString("yyyy年MM月dd日hh时mm分ss秒") + Path.GetExtension(file);
                    File.Copy(file, oldFile, true);
                    UpgradeOldArchives(prjFileInfo, false);
                    ProjectFileManager.Instance.ReadTenderData(prjFileInfo);
                    return true;
                }
                else
                {
                    // When the user declines, the template for the file's current version is
                    // prepared instead of the new one.
                    ProjectFileManager.PrepareTemplateFile(prjFileInfo, "", prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion);
                    // Even after a refusal, a mandatory upgrade inside the same version still
                    // runs. For example, config V1.02 with current V1.02, and a config must-update
                    // version of 3.41 against a current one of 3.37, passes this test and
                    // upgrades.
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
                // A file behind the config is upgraded and reread with no prompt.
                UpgradeOldArchives(prjFileInfo, false);
                ProjectFileManager.Instance.ReadTenderData(prjFileInfo);
                return true;
            }
            return false;
        }

        /// <summary>
        /// The order matters: GetWordEditCanEditFields reads ProjectInfoList, so project numbers
        /// are loaded before it. Tech evaluation form data is loaded only for existing files,
        /// because a new file has none saved yet.
        /// </summary>
        public override void LoadData(BidderFileInfo bidderFile, bool isNewFile)
        {
            //加载项目编号
            ProjectInfoManager.LoadProjectNumberData(bidderFile);
            //加载表格
            ProjectTableManager.LoadProjectTableData(bidderFile);
            //加载附件性价比文本
            ProjectFileManager.Instance.LoadAttachmentFileData(bidderFile);
                
            GetWordEditCanEditFields(bidderFile);
            //文档编辑页   评标表格   技术评审
            if (!isNewFile)
            {
                EvaluateInfoManager.LoadTechEvaluateInfoFormDataXml(bidderFile);
            }

        }

        /// <summary>
        /// 判断平台招标  补充招标   是否因为补充招标而替换了补充招标标书
        /// </summary>
        /// <param name="bidderFile"></param>
        private void GetWordEditCanEditFields(BidderFileInfo bidderFile)
        {
            // A "0" value on this marker entry marks the file as a supplement tender. If the entry
            // is absent, IsSupplementTender keeps whatever value it already had.
            var info = bidderFile.ProjectInfoList.FirstOrDefault(p => p.Name == "标记-托盘功能使用");
            if (info != null)
            {
                bidderFile.IsSupplementTender = info.Value == "0";
            }
            //加载文档可编辑字段信息
            var dis = StaticObj.DiabledWordFields;
            var dis1 = StaticObj.SyncCanEditWordFieldDict;
            dis.Clear();
            dis1.Clear();
            foreach (ProjectNumberInfo item in bidderFile.ProjectInfoList)
            {
                // Only project infos that have a validate entry with the same Id, and a non-empty
                // WordFieldName, take part. Every other info is skipped.
                var validInfo = bidderFile.ValidateList.FirstOrDefault(x => x.Id == item.Id);
                if (validInfo != null && !string.IsNullOrEmpty(validInfo.WordFieldName))
                {
                    // A synced item is locked (IsEnabled "0") when it already has a value and may
                    // not be edited after sync. Otherwise it is enabled and its default value is
                    // recorded as editable.
                    if (item.IsSync)
                    {
                        if (!string.IsNullOrEmpty(item.Value) && !item.IsCanEditAfterSync)
                        {
                            validInfo.IsEnabled = "0";
                            dis.Add(validInfo.WordFieldName);
                        }
                        else
                        {
                            validInfo.IsEnabled = "1";
                            dis1.Add(validInfo.WordFieldName, item.DefaultValue);
                        }
                    }
                    else if (validInfo.IsHtField && validInfo.IsEnabled == "0")
                    {
                        dis.Add(validInfo.WordFieldName);
                    }
                    else if (!string.IsNullOrWhiteSpace(item.DefaultValue) && validInfo.IsCheckBox != "1" && validInfo.Type != ConstHelper.GsxzjType && validInfo.Type != Constants.TipType && validInfo.Type != Constants.SpecCharType)
                    {
                        dis1.Add(validInfo.WordFieldName, item.DefaultValue);
                    }
                }
            }
            // After visibility is applied, the config XML is written to BaseDir plus the project
            // info file name.
            ProjectInfoManager.SetProjectInfoVisible(bidderFile, bidderFile.ProjectInfoList);
            bidderFile.XElementConfig.Save(bidderFile.BaseDir + ConstHelper.HgYjCgs_ProjectInfoFileName);
            // Change flags are reset after loading. Later saves test IsValueChange, so only edits
            // made after this point count as changes.
            foreach (ProjectNumberInfo item in bidderFile.ProjectInfoList)
            {
                item.IsValueChange = false;
            }
            //加载评标办法
            XElement evaluateRoot = bidderFile.XElementConfig.Element("EvaluateConfig");
            IEnumerable<XElement> evaluateItems = evaluateRoot != null ? evaluateRoot.Elements("EvaluateItem") : null;
            if (evaluateItems != null)
            {
                bidderFile.TechArticlesList.Clear();
                bidderFile.TechArticlesListSwb.Clear();
                bidderFile.PrimaryEvaluateInfoList.Clear();
                bidderFile.SwbPrimaryEvaluateInfoList.Clear();
                foreach (XElement element in evaluateItems)
                {
                    string evaluateType = XmlHelper.GetXmlAttributeValue(element, "Value");
                    if (evaluateType == "Primary")
                    {
                        EvaluateInfoManager.LoadPrimaryEvaluateInfo(bidderFile, XmlHelper.GetXmlAttributeValue(element, "FileName"));
                    }
                    else if (evaluateType == "Tech")
                    {
                        EvaluateInfoManager.LoadTechEvaluateInfo(bidderFile, XmlHelper.GetXmlAttributeValue(element, "FileName"));
                    }
                }
            }
        }

        /// <summary>
        /// Returns false with empty outputs if the dialog is cancelled, the file is missing or
        /// unzipping fails. It returns false with errorMsg set when the package type is not
        /// recognised, and true once data was built. The outputs are created up front, so callers
        /// never receive null collections.
        /// </summary>
        public override bool ReadProjectDataFormFile(out ThreadSafeObservableCollection<ProjectNumberInfo> prjInfos, out ThreadSafeObservableCollection<ProjectTable> tables, out string errorMsg)
        {
            errorMsg = string.Empty;
            prjInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>();
            tables = new ThreadSafeObservableCollection<ProjectTable>();

            var projectInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>();
            var projectTables = new ThreadSafeObservableCollection<ProjectTable>();
            var validateSource = new ThreadSafeObservableCollection<ValidateInfo>();
            var selectListSource = new ThreadSafeObservableCollection<SelectInfo>();
            System.Windows.Forms.OpenFileDialog fbd = new System.Windows.Forms.OpenFileDialog();
            // The dialog offers zip, flc and flcr packages.
            fbd.Filter = "zip(*.zip)|*.zip|标书文件(重用项目)|*.flc|返回结果集|*.flcr";
            if (fbd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // This list is only handed to ProjectTablesBuild below.
                List<TableValidate> ftf = new List<TableValidate>();
                string savedFileName = fbd.FileName;
                if (System.IO.File.Exists(savedFileName))
                {
                    string fileExtension = System.IO.Path.GetExtension(savedFileName).ToLower();
                    string filePath = "";
                    string flcrFilePath = "";
                    string mainWordFile = "";
                    bool isFlcCases = false;
                    bool isFlcrTemplateCase = false;
                    // The package is extracted into a new folder under the temp path, named from a
                    // random file name without its extension.
                    string basePath = System.IO.Path.GetTempPath() + System.IO.Path.GetFileNameWithoutExtension(System.IO.Path.GetRandomFileName());
                    if (ZipHelper.UnZipFiles(savedFileName, basePath, false))
                    {
                        // The extension decides the package case. zip and flcr read packageType
                        // from returnpackage.xml and use 01_projectInfo.xml as the source. flc is
                        // the already-boxes case, with a db.xml file in douBidFile. flct is the
                        // template case, with a dt.xml file in elecTecFile.
                        switch (fileExtension)
                        {
                            case ".zip":
                            case ".flcr":
                                // A packageType equal to the ExportAlreadyBoxes name selects the
                                // already-boxes case, and one equal to DgZbFileTemplate selects
                                // the template case. Any other value leaves both flags false,
                                // which produces the type error below.
                                string sp = XmlHelper.GetXmlAttributeValue(XDocument.Load(basePath + "\\returnpackage.xml").Root, "packageType");
                                isFlcCases = sp == TemplateFileType.ExportAlreadyBoxes.ToString();
                                isFlcrTemplateCase = sp == TemplateFileType.DgZbFileTemplate.ToString();
                                flcrFilePath = basePath + "\\01_projectInfo.xml";
                                break;
                            case ".flc":
                                isFlcCases = true;
                                // FirstOrDefault leaves filePath null when no matching file
                                // exists. The source overlay further down is then skipped.
                                filePath = Directory.GetFiles(basePath + "\\douBidFile").Where(p => p.ToLower().EndsWith("db.xml")).FirstOrDefault();
                                break;
                            case ".flct":
                                isFlcrTemplateCase = true;
                                filePath = Directory.GetFiles(basePath + "\\elecTecFile").Where(p => p.ToLower().EndsWith("dt.xml")).FirstOrDefault();
                                break;
                        }
                        if (!isFlcCases && !isFlcrTemplateCase)
                        {
                            errorMsg = "文件类型不正确。";
                            return false;
                        }
                        if (isFlcrTemplateCase)
                        {
                            // Each case prepares its own template and uses that template's config
                            // file as the baseline for building project infos and tables.
                            ConfigInfoManager.PrepareFileTemplateFile(TemplateFileType.DgZbFileTemplate.ToString());
                            mainWordFile = System.AppDomain.CurrentDomain.BaseDirectory
                                + ConstHelper.ResourcesFileDgZbTemplateConfigFile;
                        }
                        else if (isFlcCases)
                        {
                            ConfigInfoManager.PrepareFileTemplateFile(TemplateFileType.ExportAlreadyBoxes.ToString());
                            mainWordFile = System.AppDomain.CurrentDomain.BaseDirectory
                                + ConstHelper.ResourcesFileDgZbDbFileTemplateConfigFile;
                        }

                        if (!string.IsNullOrEmpty(mainWordFile))
                        {
                            // The baseline infos and tables are built into local collections from
                            // the template config. The returned orgDoc also feeds table building
                            // and the version select list.
                            XDocument orgDoc = ProjectReuseManager.ProjectInfosBuild(projectInfos, validateSource, mainWordFile, ProjectFileManager.CurrentBidderFileInfo.BaseDir);
                            ProjectReuseManager.ProjectTablesBuild(projectTables, validateSource, ftf, orgDoc);
                            // Source values are overlaid on the baseline: from the db.xml or
                            // dt.xml document for flc or flct, or from 01_projectInfo.xml for zip
                            // or flcr.
                            if (!string.IsNullOrEmpty(filePath))
                            {
                                XDocument srcDoc = XDocument.Load(filePath);
                                ProjectReuseManager.ProjectInfoCmpt(projectInfos, validateSource, srcDoc);
                                ProjectReuseManager.ProjectTableFieldCmpt(projectTables, srcDoc, true);
                            } else if (!string.IsNullOrEmpty(flcrFilePath))
                            {
                                ProjectInfoManager.GetAllModel(flcrFilePath, projectInfos);
                                XElement xele = XElement.Load(flcrFilePath);
                                // If the source ProjectInfo with this item's Id has a Value
                                // containing "含有", the item's Name is replaced. The Id is placed
                                // unquoted into the XPath predicate.
                                var pr = projectInfos.FirstOrDefault(p => p.WordFieldName == "标记-是否有响应文件");
                                if(pr != null)
                                {
                                    XElement node = xele.XPathSelectElement(".//ProjectInfo[@Id=" + pr.Id + "]");
                                    if (node != null && XmlHelper.GetXmlAttributeValue(node, "Value").Contains("含有"))
                                    {
                                        pr.Name = "是否有响应文件";
                                    }
                                }
                                ProjectInfoManager.GetProjectTableList(flcrFilePath, projectTables);
                            }

                            // Select options of the version-type validate entry in the template
                            // config are copied into selectListSource.
                            List<XElement> selectList = orgDoc.XPathSelectElements(".//Validate[@WordFieldType='version']/Selects/Select").ToList();
                            if (selectList != null && selectList.Count > 0)
                            {
                                ProjectReuseManager.SelectListUpdate(selectListSource, selectList);
                            }

                            // In the template case the preview keeps only infos that have a value
                            // and tables that have rows. Each value is formatted, and every row is
                            // pre-selected and linked back to its table.
                            if (isFlcrTemplateCase)
                            {
                                // 电子标模板案例预览
                                prjInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>(projectInfos.Where(p => !string.IsNullOrEmpty(p.Value)).ToList());
                                foreach (var item in prjInfos)
                                {
                                    ProjectReuseManager.FormatProjectInfoValue(item);
                                }
                                tables = new ThreadSafeObservableCollection<ProjectTable>(projectTables.Where(p => p.TabRows != null && p.TabRows.Count > 0).ToList());
                                foreach (var table in tables)
                                {
                                    table.IsShowSelect = true;
                                    foreach (var rowInfo in table.TabRows)
                                    {
                                        rowInfo.IsSelected = true;
                                        rowInfo.PrjTable = table;
                                        foreach (var spInfo in rowInfo.TabRows.Values)
                                        {
                                            ProjectReuseManager.FormatProjectSpecializedInfoValue(spInfo);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // In the already-boxes case, the imported data is mapped onto the
                                // structure of the currently open file using the db template
                                // config. The mapping runs only if that config file exists.
                                string filenew = System.AppDomain.CurrentDomain.BaseDirectory
                                 + ConstHelper.ResourcesFileDgZbDbFileTemplateConfigFile;
                                if (File.Exists(filenew))
                                {
                                    // GetSameWordFieldName receives prjInfos together with the
                                    // built infos; the returned map is then used to match table
                                    // fields.
                                    Dictionary<string, string> gul = ProjectReuseManager.GetSameWordFieldName(prjInfos, projectInfos, filenew);
                                    // A JSON round trip makes a separate copy of the open file's
                                    // tables. Their rows can then be emptied and used as target
                                    // shells without changing the open file.
                                    ThreadSafeObservableCollection<ProjectTable> tabs = new ThreadSafeObservableCollection<ProjectTable>(
                                        JsonHelper.Deserialize<List<ProjectTable>>(
                                                JsonHelper.Serialize(ProjectFileManager.CurrentBidderFileInfo.ProjectTableList.ToList())
                                             )
                                        );
                                    foreach (var ite in tabs)
                                    {
                                        if (ite.TabRows != null)
                                        {
                                            ite.TabRows.Clear();
                                        }
                                        else
                                        {
                                            ite.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                                        }
                                    }
                                    ProjectReuseManager.ProjectTableMapperDic(tables, projectTables, gul, tabs);
                                }
                            }
                        }
                        // Infos whose Word field is locked in the current file are removed, so a
                        // reuse cannot overwrite them. Locked means synced and not editable after
                        // sync, the same rule used in GetWordEditCanEditFields.
                        prjInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>(prjInfos.Where(p => !ProjectFileManager.CurrentBidderFileInfo.ProjectInfoList.Any(y => y.IsSync && !y.IsCanEditAfterSync && y.WordFieldName == p.WordFieldName)).ToList());
                        ProjectInfoManager.SetProjectInfoVisible(ProjectFileManager.CurrentBidderFileInfo, prjInfos);
                        // The temp extraction folder is deleted here, just before the success
                        // return.
                        FileHelper.DeleteFileByDirectory(new DirectoryInfo(basePath));
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Saves either the given tables or all edit tables, then regenerates text for the two
        /// table codes. It returns the WordFieldName codes whose values were regenerated. A code is
        /// added whenever its table changed, even if no matching project info exists.
        /// </summary>
        public override List<string> SaveProjectTable(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo,
            IList<ProjectTable> specTables = null)
        {
            var editTables = specTables ?? projectEditInfo.AllProjectTableList;
            var editInfoIds = new List<string>();
            //保存所有的授权委托书表格
            prjFileInfo.SaveEditProjectTable(editTables);

            if (editTables.Any(x => x.Code == Operators_JaltaLin.SQWTS_0013 && x.IsValueChange))
            {
                var projectNum = prjFileInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == ConstHelper.SqwtsCode);
                if (projectNum != null)
                {
                    // The text is built from prjFileInfo.ProjectTableList after
                    // SaveEditProjectTable has run, so it reflects the edits just saved. The last
                    // argument is true for this code and false for the one below.
                    var content = Env_JaltaLin.GetZzContent(prjFileInfo, prjFileInfo.ProjectTableList, Operators_JaltaLin.SQWTS_0013, true);
                    projectNum.Value = content;
                }
                editInfoIds.Add(ConstHelper.SqwtsCode);
            }
            if (editTables.Any(x => x.Code == Operators_JaltaLin.WYXS_0001 && x.IsValueChange))
            {
                var projectNum = prjFileInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == ConstHelper.WyxsCode);
                if (projectNum != null)
                {
                    var content = Env_JaltaLin.GetZzContent(prjFileInfo, prjFileInfo.ProjectTableList, Operators_JaltaLin.WYXS_0001, false);
                    projectNum.Value = content;
                }
                editInfoIds.Add(ConstHelper.WyxsCode);
            }
            return editInfoIds;
        }

        /// <summary>
        /// The steps run in order: compute the catalog ids to reload, save project numbers, reload
        /// the template list, save tendering-party and agent data if needed, reload the affected
        /// Word catalogs, save tables, then copy the review lists. editPrjInfoIds gathers info ids
        /// from both saves, and editTableIds lists changed table ids without duplicates.
        /// </summary>
        public override void SaveProjectInfo(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo,
            out List<string> editPrjInfoIds, out List<string> editTableIds)
        {
            editPrjInfoIds=new List<string>();
            editTableIds=new List<string>();
            // This call comes before the project numbers are saved and before
            // NeedReloadWordCatalogIds is read below.
            projectEditInfo.ValueChangedWordCatalogIds(prjFileInfo);
            var idList = prjFileInfo.SaveEditProjectNumberInfo(projectEditInfo.AllProjectNumberList);
            editPrjInfoIds.AddRange(idList);
            //重载文档目录
            ProjectFileManager.Instance.ReloadWordTemplateList(prjFileInfo);
            // Tendering-party and agent info is saved only when some changed item with a non-empty
            // value carries either attribute type.
            if (projectEditInfo.AllProjectNumberList.Any(x => (!string.IsNullOrEmpty(x.ZbrAttributeType) || !string.IsNullOrEmpty(x.ZbdlAttributeType)) && !string.IsNullOrEmpty(x.Value) && x.IsValueChange))
            {
                //保存招标人 代理人信息
                ProjectInfoManager.SaveZbrAndZbdlInfo(prjFileInfo);
            }
            //电子投标文件   替换word文档中待编辑的字段并显示
            if (projectEditInfo.NeedReloadWordCatalogIds.Count > 0)
            {
                ViewModelExtensions.GetVM<WordEditViewModel>(false).LoadWordTemplateList(projectEditInfo.NeedReloadWordCatalogIds);
            }

            //保存所有的授权委托书表格
            var idList1 = SaveProjectTable(prjFileInfo, projectEditInfo);
            editPrjInfoIds.AddRange(idList1);
            editTableIds.AddRange(projectEditInfo.AllProjectTableList.Where(x => x.IsValueChange).Select(x => x.Id).Distinct());

            //规则3类型操作结果保存
            var str = JsonHelper.Serialize(projectEditInfo.TechArticlesList);
            prjFileInfo.TechArticlesList.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<TechReviewArticles>>(str));

            var str4 = JsonHelper.Serialize(projectEditInfo.SwbPrimaryEvaluateInfoList);
            prjFileInfo.SwbPrimaryEvaluateInfoList.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<PrimaryEvaluateInfo>>(str4));

            var str1 = JsonHelper.Serialize(projectEditInfo.TechArticlesListSwb);
            prjFileInfo.TechArticlesListSwb.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<TechReviewArticles>>(str1));
        }

        /// <summary>
        /// A reduced save for reused data. It skips the catalog-id computation, returns no ids and
        /// ignores the ids from SaveProjectTable. The template list is reloaded only when some Word
        /// catalog needs reloading.
        /// </summary>
        public override void SaveProjectReuseInfo(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo)
        {
            var idList = prjFileInfo.SaveEditProjectNumberInfo(projectEditInfo.AllProjectNumberList);
            if (projectEditInfo.AllProjectNumberList.Any(x => (!string.IsNullOrEmpty(x.ZbrAttributeType) || !string.IsNullOrEmpty(x.ZbdlAttributeType)) && !string.IsNullOrEmpty(x.Value) && x.IsValueChange))
            {
                //保存招标人 代理人信息
                ProjectInfoManager.SaveZbrAndZbdlInfo(prjFileInfo);
            }
            //重载文档目录
            if (projectEditInfo.NeedReloadWordCatalogIds.Count > 0)
            {
                ProjectFileManager.Instance.ReloadWordTemplateList(prjFileInfo);
                ViewModelExtensions.GetVM<WordEditViewModel>(false).LoadWordTemplateList(projectEditInfo.NeedReloadWordCatalogIds);
            }
            //保存所有的表格
            SaveProjectTable(prjFileInfo, projectEditInfo);

            var str = JsonHelper.Serialize(projectEditInfo.TechArticlesList);
            prjFileInfo.TechArticlesList.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<TechReviewArticles>>(str));

            var str4 = JsonHelper.Serialize(projectEditInfo.SwbPrimaryEvaluateInfoList);
            prjFileInfo.SwbPrimaryEvaluateInfoList.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<PrimaryEvaluateInfo>>(str4));

            var str1 = JsonHelper.Serialize(projectEditInfo.TechArticlesListSwb);
            prjFileInfo.TechArticlesListSwb.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<TechReviewArticles>>(str1));
        }

        /// <summary>
        /// Applies patches after an upgrade, keyed on the config and current version values. The
        /// must-update checks at the top are exclusive with each other. Each later block is tested
        /// on its own, so several can run in one call.
        /// </summary>
        public override void AfterUpdate(BidderFileInfo prjFileInfo)
        {
            // A decimal equality test, so only an exact 3.08 or 3.09 config must-update version
            // runs these transforms. The current document is reloaded afterwards so it shows the
            // changed nodes.
            if (prjFileInfo.UpdateVersionInfo.ConfigMustUpdateVersion == 3.08M)
            {
                FileVerification.Business.TxFileUpdate.JaltaLin.TxFileUpdate_JaltaLin.UpdateTx_3_08(prjFileInfo);
                //此处需要重新加载  文档节点增加同步了
                ViewModelExtensions.GetVM<WordEditViewModel>(false).RoloadCurrentDocument();
            }
            else if (prjFileInfo.UpdateVersionInfo.ConfigMustUpdateVersion == 3.09M)
            {
                FileVerification.Business.TxFileUpdate.JaltaLin.TxFileUpdate_JaltaLin.UpdateTx_3_09(prjFileInfo);
                ViewModelExtensions.GetVM<WordEditViewModel>(false).RoloadCurrentDocument();
            }

            //全省统一电子评标办法（试行）（福建省省直财政专用）V1.01
            if (prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion == "V1.01" && prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 3.15M)
            {
                //更新 工期长度为 0 
                foreach (var item in prjFileInfo.ProjectInfoList.Where(p => p.WordFieldName == "XxgqTime").ToList())
                {
                    item.Value = "0"; item.DefaultValue = "0";
                }
                ViewModelExtensions.GetVM<WordEditViewModel>(false).UpdateAllWord(true);
            }
            // Both version tests go through FormatHelper.SortIdxCompare with the arguments in the
            // order shown. When they pass, the articles are found by Title and their score limits
            // are set.
            if (FormatHelper.SortIdxCompare(prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion, "V1.02") && FormatHelper.SortIdxCompare("V1.03", prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion))
            {
                TechReviewArticles t1 = prjFileInfo.TechArticlesList.FirstOrDefault(x => x.Title == "单投标报价评分");
                if (t1 != null)
                {
                    t1.MaxAndMinScore = "2";
                    t1.PsysMinScore = "-1";
                }
                TechReviewArticles t2 = prjFileInfo.TechArticlesList.FirstOrDefault(x => x.Title == "投标人财务状况");
                if (t2 != null)
                {
                    t2.MaxAndMinScore = "1";
                    t2.PsysMinScore = "0";
                }

                TechReviewArticles t3 = prjFileInfo.TechArticlesList.FirstOrDefault(x => x.Title == "财务法定1.0条");
                if (t3 != null)
                {
                    // These are literal text replacements inside PSYS, so running them again on
                    // text already patched changes nothing.
                    t3.PSYS = t3.PSYS.Replace("windowType=\"windowDome\"", "windowType=\"saveDelRule\"");
                    t3.PSYS = t3.PSYS.Replace("LogId=\"财务法定1.\"", "LogId=\"财务法定1.0条\"");
                }
            }

            // The same PSYS patch is applied to files currently on V1.02 whose must-update version
            // is below 3.32.
            if (prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion == "V1.02" && prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 3.32M)
            {
                TechReviewArticles t3 = prjFileInfo.TechArticlesList.FirstOrDefault(x => x.Title == "财务法定1.0条");
                if (t3 != null)
                {
                    t3.PSYS = t3.PSYS.Replace("windowType=\"windowDome\"", "windowType=\"saveDelRule\"");
                    t3.PSYS = t3.PSYS.Replace("LogId=\"财务法定1.\"", "LogId=\"财务法定1.0条\"");
                }
            }

            if (prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion == "V1.03" && FormatHelper.SortIdxCompare("V1.03", prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion))
            {
                // This block and the next find the article by FieldCode rather than Title and set
                // its PfbzName label.
                TechReviewArticles t3 = prjFileInfo.TechArticlesList.FirstOrDefault(x => x.FieldCode == "财务法定1.0条");
                if (t3 != null)
                {
                    t3.PfbzName = "NEW:生效条件" + Environment.NewLine + "是否启用";
                }
            }

            // For files on V1.03 below must-update version 3.37, the label is set to a different
            // two-line text.
            if (prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion == "V1.03" && prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 3.37M)
            {
                TechReviewArticles t3 = prjFileInfo.TechArticlesList.FirstOrDefault(x => x.FieldCode == "财务法定1.0条");
                if (t3 != null)
                {
                    t3.PfbzName = "NEW:生效条件" + Environment.NewLine + "NEW:计算规则（如需清零，无需输入）";
                }
            }

            if (prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion == "V1.04" && prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 3.41M)
            {
                // Here the article is matched by FileNodeNew, and the match is renamed. A later
                // call therefore no longer finds it.
                TechReviewArticles t3 = prjFileInfo.TechArticlesList.FirstOrDefault(x => x.FileNodeNew == "财务法定1.0条");
                if (t3 != null)
                {
                    t3.FileNodeNew = "供应商须知附表问卷表";
                }
            }

        }

    }
}
