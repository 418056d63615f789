/*
 * Upgrades, loads, imports and saves one kind of bidder file held in a BidderFileInfo. UpdateFile
 * upgrades the file in place and rereads its tender data. LoadData then reads the project numbers,
 * tables and attachments, and SetSomeProperty rebuilds the evaluation lists and the shared
 * disabled and default word-field registers in StaticObj. ReadProjectDataFormFile unzips a
 * user-chosen file to a temp folder, builds project infos and tables from the application's
 * template config, and overlays the chosen file's reuse data onto them. SaveProjectInfo and
 * SaveProjectReuseInfo write edits back and both call SaveProjectTable, which recomputes two
 * derived project values from specific tables; AfterUpdate applies version-gated corrections and
 * refreshes the Word view.
 */
namespace FileVerification.WPF.ViewModel.Areas.Pelleno.VmBuss
{
    using Business.DataManager;
    using Business.Interface;
    using Business.ProjectReuse;
    using Caliburn.Micro;
    using Common;
    using Common.Entities;
    using EnvironmentUtil.BaseEnv.Areas.Glyh;
    using Model;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;
    using System.Xml.Linq;
    using System.Xml.XPath;
    using WPF.ViewModelBase;
    using WPF.ViewModelBase.Buss;
    using WPF.ViewModelBase.Common;
    /// <summary>
    /// Overrides MainVmBussBase for this file type; the window manager and message box service go
    /// straight to the base constructor, and MessageBoxService below comes from there.
    /// </summary>
    public class MainVmBuss_Glyh : MainVmBussBase
    {
        /// <summary>
        /// Holds no state of its own, so every member works only on the BidderFileInfo and
        /// ProjectEditInfo passed in, plus the shared StaticObj registers and the view models
        /// fetched through ViewModelExtensions.
        /// </summary>
        public MainVmBuss_Glyh(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(windowManager, messageBoxService)
        {
        }
        /// <summary>
        /// Returns true only when the file was upgraded and its tender data reread; false means
        /// nothing was rewritten. A version update first asks the user, and on Yes copies the
        /// original beside itself with a timestamped suffix (overwriting a same-named copy) before
        /// upgrading. A template-to-bidder conversion upgrades without asking, and any other
        /// UpdateType falls through to false.
        /// </summary>
        public override bool UpdateFile(BidderFileInfo prjFileInfo)
        {
            //投标文件
            if (prjFileInfo.UpdateType == UpdateType.VersionUpdate)
            {
                var sourceFileName = prjFileInfo.OpenFilePath;
                string errorMsg = string.Empty;

                //旧版本文件更新
                if (MessageBoxService.YesNo("文件需要进行升级，将从“空白文件模板-" + prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion + "”里复制相关信息到新版本，如有自定义数据和重新生成文件，请重新操作！\r\n" + errorMsg))
                {
                    //旧版本文件备份
                    File.Copy(sourceFileName, Path.GetDirectoryName(sourceFileName) + "\\" + Path.GetFileNameWithoutExtension(sourceFileName) + "_" + DateTime.Now.ToString("升级备份yyyy年MM月dd日HH时mm分ss秒_") + Path.GetExtension(sourceFileName), true);
                    //原地更新
                    UpgradeOldArchives(prjFileInfo);
                    // Rereading after the in-place upgrade keeps the in-memory tender data in line
                    // with the upgraded file; skipping it would leave the old values loaded.
                    ProjectFileManager.Instance.ReadTenderData(prjFileInfo);//重新读取投标资料
                    return true;
                }
                else
                {
                    // When the user declines, PrepareTemplateFile is called with the file's
                    // current version, and an upgrade still happens if the mandatory condition
                    // below holds.
                    ProjectFileManager.PrepareTemplateFile(prjFileInfo, "", prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion);
                    // Forces the upgrade when the configured and current versions are equal but
                    // the configured must-update number is higher; e.g. equal versions with config
                    // 1.37 and current 1.32 upgrade anyway, while 1.32 against 1.32 returns false.
                    if (prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion == prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion
                        && prjFileInfo.UpdateVersionInfo.ConfigMustUpdateVersion > prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion)
                    {
                        UpgradeOldArchives(prjFileInfo);
                        ProjectFileManager.Instance.ReadTenderData(prjFileInfo);//重新读取投标资料
                        return true;
                    }
                }
            }
            //新生成投标文件
            else if (prjFileInfo.UpdateType == UpdateType.TemplateToBidder)
            {
                // A bidder file newly produced from the template is always upgraded and reread,
                // with no prompt and no backup copy.
                UpgradeOldArchives(prjFileInfo);
                ProjectFileManager.Instance.ReadTenderData(prjFileInfo);//重新读取投标资料
                return true;
            }
            // Reached when the user declines and no mandatory upgrade applies, or for an
            // UpdateType other than the two handled above.
            return false;
        }
        /// <summary>
        /// Project numbers are loaded first because SetSomeProperty reads ProjectInfoList and
        /// ValidateList. The technical evaluation data from the data XML is read only for existing
        /// files, after SetSomeProperty has cleared and rebuilt the evaluation lists, so it is not
        /// wiped by that reset.
        /// </summary>
        public override void LoadData(BidderFileInfo bidderFile, bool isNewFile)
        {
            ProjectInfoManager.LoadProjectNumberData(bidderFile);
            ProjectTableManager.LoadProjectTableData(bidderFile);
            ProjectFileManager.Instance.LoadAttachmentFileData(bidderFile);
            SetSomeProperty(bidderFile);
            if (!isNewFile)
            {
                EvaluateInfoManager.LoadTechEvaluateInfoFormDataXml(bidderFile);
            }
        }
        /// <summary>
        /// Derives the supplement-tender flag, rebuilds the evaluation lists from the config's
        /// groups, refills the StaticObj word-field registers, sets visibility, saves the config,
        /// and finally marks every project info as unchanged.
        /// </summary>
        private void SetSomeProperty(BidderFileInfo prjFileInfo)
        {
            // The info named 文件名称 marks a supplement tender when its value is 补遗投标文件; if that info
            // is missing, IsSupplementTender keeps whatever value it had.
            var projectInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.Name == "文件名称");
            if (projectInfo != null)
            {
                // 标包是否是补遗标包
                prjFileInfo.IsSupplementTender = projectInfo.Value == "补遗投标文件";
            }
            // Without an Evaluate element the four evaluation lists are not cleared and keep their
            // previous contents.
            var evaluate = prjFileInfo.XElementConfig.Element("Evaluate");
            var elements = evaluate?.Elements("EvaluateGoupName");
            if (elements != null)
            {
                prjFileInfo.TechArticlesList.Clear();
                prjFileInfo.TechArticlesListSwb.Clear();
                prjFileInfo.PrimaryEvaluateInfoList.Clear();
                prjFileInfo.SwbPrimaryEvaluateInfoList.Clear();
                // Group names are suffixed with the package number; e.g. with value X the element
                // named TableGroup1X is used. If no such info exists the suffix is null,
                // concatenation yields just TableGroup1, and only unsuffixed names match.
                var projectPackageNumber = prjFileInfo.ProjectInfoList.Where(p => p.WordFieldName == "标包编号（6位编码）").Select(p => p.Value).FirstOrDefault();
                foreach (var element in elements)
                {
                    // Each element matches at most one name, and continue skips the remaining
                    // checks. TableGroup1 and TableGroup5 both feed the primary list, TableGroup3
                    // and TableGroup7 the technical list, and SWBTableGroup1 and SWBTableGroup3
                    // the business primary list; the IsFixed attribute value, or null when absent,
                    // is passed through.
                    if (element.Attribute("Name") != null &&
                        element.Attribute("Name").Value == "TableGroup1" + projectPackageNumber)
                    {
                        //设置默认分组
                        EvaluateInfoManager.LoadPrimaryEvaluateInfo(prjFileInfo, element.Attribute("IsFixed") != null ? element.Attribute("IsFixed").Value : null);
                        continue;
                    }
                    if (element.Attribute("Name") != null &&
                        element.Attribute("Name").Value == "TableGroup3" + projectPackageNumber)
                    {
                        //设置默认分组
                        EvaluateInfoManager.LoadTechEvaluateInfo(prjFileInfo, element.Attribute("IsFixed") != null ? element.Attribute("IsFixed").Value : null);
                        continue;
                    }
                    if (element.Attribute("Name") != null && //设置默认分组
                        element.Attribute("Name").Value == "SWBTableGroup1" + projectPackageNumber)
                    {
                        EvaluateInfoManager.LoadPrimarySwbEvaluateInfo(prjFileInfo, element.Attribute("IsFixed") != null ? element.Attribute("IsFixed").Value : null);
                        continue;
                    }
                    if (element.Attribute("Name") != null && //设置默认分组
                        element.Attribute("Name").Value == "TableGroup5" + projectPackageNumber)
                    {
                        EvaluateInfoManager.LoadPrimaryEvaluateInfo(prjFileInfo, element.Attribute("IsFixed") != null ? element.Attribute("IsFixed").Value : null);
                        continue;
                    }
                    if (element.Attribute("Name") != null &&
                        element.Attribute("Name").Value == "TableGroup7" + projectPackageNumber)
                    {
                        //设置默认分组
                        EvaluateInfoManager.LoadTechEvaluateInfo(prjFileInfo, element.Attribute("IsFixed") != null ? element.Attribute("IsFixed").Value : null);
                        continue;
                    }
                    if (element.Attribute("Name") != null && //设置默认分组
                        element.Attribute("Name").Value == "SWBTableGroup3" + projectPackageNumber)
                    {
                        EvaluateInfoManager.LoadPrimarySwbEvaluateInfo(prjFileInfo, element.Attribute("IsFixed") != null ? element.Attribute("IsFixed").Value : null);
                    }
                }
            }
            // These StaticObj collections are shared state, rebuilt from scratch on each load: one
            // lists disabled word fields, the other maps word fields to their default values.
            StaticObj.DiabledWordFields.Clear();
            StaticObj.SyncCanEditWordFieldDict.Clear();
            foreach (var prjInfo in prjFileInfo.ProjectInfoList)
            {
                // Infos with no validation entry of the same Id, or whose entry has no word field
                // name, are skipped entirely and stay out of both registers.
                var validInfo = prjFileInfo.ValidateList.FirstOrDefault(x => x.Id == prjInfo.Id);
                if (validInfo == null || string.IsNullOrEmpty(validInfo.WordFieldName))
                {
                    continue;
                }
                // A synced info that already has a value and may not be edited after sync is
                // disabled; otherwise it is enabled and its default recorded. E.g. synced, Value
                // "A", IsCanEditAfterSync false gives IsEnabled "False"; the same info with an
                // empty Value stays enabled.
                if (prjInfo.IsSync)
                {
                    if (!string.IsNullOrEmpty(prjInfo.Value) && !prjInfo.IsCanEditAfterSync)
                    {
                        validInfo.IsEnabled = "False";
                        StaticObj.DiabledWordFields.Add(validInfo.WordFieldName);
                    }
                    else
                    {
                        validInfo.IsEnabled = "True";
                        StaticObj.SyncCanEditWordFieldDict.Add(validInfo.WordFieldName, prjInfo.DefaultValue);
                    }
                }
                else
                {
                    // For unsynced infos, an IsHtField entry already marked disabled is only
                    // registered as disabled. Otherwise a non-blank default is recorded, except
                    // for checkboxes, images, tips and special-character fields.
                    if (validInfo.IsHtField && validInfo.IsEnabled == "False")
                    {
                        StaticObj.DiabledWordFields.Add(validInfo.WordFieldName);
                    }
                    else if (!string.IsNullOrWhiteSpace(prjInfo.DefaultValue) && validInfo.IsCheckBox != "True" //复选框无需设默认值
                        && validInfo.Type != Constants.ImageType //图片无需设默认值
                        && validInfo.Type != Constants.TipType //提示字段无需设默认值
                        && validInfo.Type != Constants.SpecCharType
                        && validInfo.WordFieldName != null)
                    {
                        StaticObj.SyncCanEditWordFieldDict.Add(validInfo.WordFieldName, prjInfo.DefaultValue);
                    }
                }
            }
            // Visibility is set before the config is written to 配置文件\ProjectConfig.config under
            // BaseDir.
            ProjectInfoManager.SetProjectInfoVisible(prjFileInfo, prjFileInfo.ProjectInfoList);
            //保存默认属性
            prjFileInfo.XElementConfig.Save(prjFileInfo.BaseDir + "配置文件\\ProjectConfig.config");
            // Clearing IsValueChange last makes the values just loaded count as unchanged, so
            // later change checks do not report them as edits.
            foreach (var projectNumberInfo in prjFileInfo.ProjectInfoList)
            {
                projectNumberInfo.IsValueChange = false;
            }
        }



        /// <summary>
        /// Lets the user pick a Word or reuse file and returns its project infos and tables ready
        /// for import. It returns false when the dialog is cancelled, the file no longer exists,
        /// unzipping fails, or the file is rejected, and only the rejection sets errorMsg.
        /// </summary>
        public override bool ReadProjectDataFormFile(out ThreadSafeObservableCollection<ProjectNumberInfo> prjInfos, out ThreadSafeObservableCollection<ProjectTable> tables, out string errorMsg)
        {
            errorMsg = string.Empty;
            // The outputs start empty so every false return still yields non-null collections.
            prjInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>();
            tables = new ThreadSafeObservableCollection<ProjectTable>();
            //从模板里加载的相关数据
            var prjInfosT = new ThreadSafeObservableCollection<ProjectNumberInfo>();
            // The T collections hold everything built from the template and reuse data; the
            // outputs are later filtered from them.
            var tablesT = new ThreadSafeObservableCollection<ProjectTable>();
            var validateList = new ThreadSafeObservableCollection<ValidateInfo>();
            var selectedInfos = new ThreadSafeObservableCollection<SelectInfo>();
            OpenFileDialog dialog = new OpenFileDialog() { Filter = "支持Word2007,Word文件(*.docx,*.doc,*.ProjReuse,*.HmgrReuse)|*.docx;*.doc;*.ProjReuse;*.HmgrReuse" };
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                List<TableValidate> errorTablelist = new List<TableValidate>(); //错误表格列表
                string fileFullName = dialog.FileName;
                if (File.Exists(fileFullName))
                {
                    string ext = Path.GetExtension(fileFullName).ToLower();
                    string prjReusePath = string.Empty;
                    string hmgrReusePath = string.Empty;
                    string oldConfigPath = string.Empty;
                    // 临时目录(用时 ZipHelper.UnZipFiles 需要指定后缀，所以重命名一个自定义的压缩包临时目录)
                    string unZipTempPath = Path.GetTempPath() + Path.GetFileNameWithoutExtension(Path.GetRandomFileName());
                    // Every accepted type is unpacked as a zip archive; when that fails the method
                    // returns false without touching the outputs.
                    if (ZipHelper.UnZipFiles(fileFullName, unZipTempPath))
                    {
                        var isValidFile = false;
                        // A Word file is accepted only if its packaged config exists and the
                        // root's TenderNumber attribute equals the name of TemplateFileType.招标函;
                        // the packaged 组卷复用\项目复用.ProjReuse becomes hmgrReusePath.
                        if (ext == ".doc" || ext == ".docx")
                        {
                            oldConfigPath = unZipTempPath + "\\配置文件\\ProjectConfig.config";
                            isValidFile = File.Exists(oldConfigPath) && XmlHelper.GetXmlAttributeValue(XDocument.Load(oldConfigPath).Root, "TenderNumber") == TemplateFileType.招标函.ToString();
                            hmgrReusePath = unZipTempPath + "\\组卷复用\\项目复用.ProjReuse";
                        }
                        else if (ext == ".projreuse")
                        {
                            // A .projreuse file is accepted without checks and the first
                            // .projreuse in its unpacked 招标文件解压\组卷复用 folder is used;
                            // Directory.GetFiles throws if that folder is missing. A .hmgrreuse
                            // file leaves isValidFile false and is rejected.
                            isValidFile = true;
                            prjReusePath = Directory.GetFiles(unZipTempPath + "\\招标文件解压\\组卷复用").FirstOrDefault(x => x.ToLower().EndsWith(".projreuse"));
                        }
                        if (!isValidFile)
                        {
                            errorMsg = "文件类型不支持!";
                            return false;
                        }
                        if (isValidFile)
                        {
                            //旧的空白模板文件覆盖配置文件
                            ConfigInfoManager.PrepareFileTemplateFile("Resource/TeplateFile/Glyh/项目编辑/空白文件模板.docx");
                            // The application's template config replaces the packaged one, so
                            // infos and tables are built from the current template and the chosen
                            // file's data is merged in afterwards.
                            oldConfigPath = AppDomain.CurrentDomain.BaseDirectory + "Resource\\TeplateFile\\Glyh\\项目编辑\\ProjectConfig.config";
                        }
                        if (!string.IsNullOrEmpty(oldConfigPath))
                        {
                            // Builds the template infos and tables into the T collections, sharing
                            // validateList between them; prjConfigDoc is reused below for the
                            // selected-row lookup.
                            var prjConfigDoc = ProjectReuseManager.ProjectInfosBuild(prjInfosT, validateList, oldConfigPath, ProjectFileManager.CurrentBidderFileInfo.BaseDir);
                            ProjectReuseManager.ProjectTablesBuild(tablesT, validateList, errorTablelist, prjConfigDoc);
                            if (!string.IsNullOrEmpty(prjReusePath))
                            {
                                var reuseProj = XDocument.Load(prjReusePath);
                                // Reuse values are overlaid onto the template-built collections.
                                ProjectReuseManager.ProjectInfoCmpt(prjInfosT, validateList, reuseProj);
                                ProjectReuseManager.ProjectTableFieldCmpt(tablesT, reuseProj, true);
                            }
                            else if (!string.IsNullOrEmpty(hmgrReusePath))
                            {
                                // 合卷：项目号读取
                                ProjectInfoManager.GetAllModel(hmgrReusePath, prjInfosT);
                                // For a packaged reuse file, a 投标人名称 info whose reuse entry has a
                                // Name containing 联合体成员 is renamed to that label; the XPath
                                // matches on the info's Id child element.
                                var hmgrReuse = XElement.Load(hmgrReusePath);
                                var zhbInfo = prjInfosT.FirstOrDefault(x => x.WordFieldName == "投标人名称");
                                if (zhbInfo != null)
                                {
                                    var element = hmgrReuse.XPathSelectElement("//ProjectInfo[Id='" + zhbInfo.Id + "']");
                                    if (element != null && XmlHelper.GetXmlAttributeValue(element, "Name").Contains("联合体成员"))
                                    {
                                        zhbInfo.Name = "联合体成员";
                                    }
                                }
                                // 合卷：项目表格读取
                                ProjectInfoManager.GetProjectTableList(hmgrReusePath, tablesT);
                            }
                            // Selects template tables that contain any row info with
                            // IsSelected='true', so SelectListUpdate sees only tables with a
                            // preselected row.
                            var selectedElements = prjConfigDoc.XPathSelectElements($"//ProjectTable[descendant::ProjectSpecializedRowInfo[@IsSelected='true']]").ToList();
                            if (selectedElements != null && selectedElements.Count > 0)
                            {
                                ProjectReuseManager.SelectListUpdate(selectedInfos, selectedElements);
                            }
                            // Only infos with a value and tables with at least one row are
                            // returned; every returned table shows its selection, and each row is
                            // preselected and linked back to its table.
                            if (isValidFile)
                            {

                                //通用招标文件
                                prjInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>(prjInfosT.Where(p => !string.IsNullOrEmpty(p.Value)).ToList());
                                foreach (var projectNumberInfo in prjInfos)
                                {
                                    ProjectReuseManager.FormatProjectInfoValue(projectNumberInfo);
                                }
                                tables = new ThreadSafeObservableCollection<ProjectTable>(tablesT.Where(x => x.TabRows != null && x.TabRows.Count > 0).ToList());
                                foreach (var tab in tables)
                                {
                                    tab.IsShowSelect = true;
                                    foreach (var row in tab.TabRows)
                                    {
                                        row.IsSelected = true;
                                        row.PrjTable = tab;
                                        foreach (var spe in row.TabRows.Values)
                                        {
                                            //根据默认赋值的错误，重新赋值还原
                                            ProjectReuseManager.FormatProjectSpecializedInfoValue(spe);
                                        }
                                    }
                                }

                            }
                            else
                            {
                                //合卷标段文件
                                //循环替换掉招标书函中相应的项目信息
                                string projectNumberInfoPath = AppDomain.CurrentDomain.BaseDirectory + "Resource\\TeplateFile\\Glyh\\替换文字表.config";
                                if (File.Exists(projectNumberInfoPath))
                                {
                                    // The mapping dictionary comes from GetSameWordFieldName,
                                    // which is given 替换文字表.config together with the two info
                                    // collections.
                                    var dic = ProjectReuseManager.GetSameWordFieldName(prjInfos, prjInfosT, projectNumberInfoPath);
                                    //根据模板，生成tables集合，否则后面循环替换，会出不是的主键型数据
                                    var tablesD = new ThreadSafeObservableCollection<ProjectTable>(
                                        JsonHelper.Deserialize<List<ProjectTable>>(
                                            JsonHelper.Serialize(ProjectFileManager.CurrentBidderFileInfo.ProjectTableList.ToList())));
                                    // tablesD is an independent copy of the current file's tables
                                    // made by a JSON round trip, with all rows cleared, serving as
                                    // the target shape when tablesT is mapped into tables.
                                    foreach (var tabM in tablesD)
                                    {
                                        if (tabM.TabRows != null)
                                        {
                                            tabM.TabRows.Clear();
                                        }
                                        else
                                        {
                                            tabM.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                                        }
                                    }
                                    ProjectReuseManager.ProjectTableMapperDic(tables, tablesT, dic, tablesD);
                                }
                            }
                        }
                        // Drops infos whose word field is synced and locked in the current file,
                        // so those are never offered for import; e.g. a locked 投标人名称 is removed
                        // from the result.
                        prjInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>(prjInfos.Where(x => !ProjectFileManager.CurrentBidderFileInfo.ProjectInfoList.Any(y => y.IsSync && !y.IsCanEditAfterSync && y.WordFieldName == x.WordFieldName)).ToList());
                        ProjectInfoManager.SetProjectInfoVisible(ProjectFileManager.CurrentBidderFileInfo, prjInfos);
                        // The temp folder is deleted only on this success path.
                        FileHelper.DeleteFileByDirectory(new DirectoryInfo(unZipTempPath));
                        return true;
                    }
                    return false;
                }
                else
                {
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// editPrjInfoIds combines what SaveEditProjectNumberInfo reports with the word field names
        /// SaveProjectTable returns; editTableIds lists the distinct Ids of changed tables.
        /// ValueChangedWordCatalogIds runs before any values are saved.
        /// </summary>
        public override void SaveProjectInfo(BidderFileInfo prjFileInfo,ProjectEditInfo projectEditInfo, out List<string> editPrjInfoIds, out List<string> editTableIds)
        {
            editPrjInfoIds = new List<string>();
            editTableIds = new List<string>();
            
            projectEditInfo.ValueChangedWordCatalogIds(prjFileInfo);
            List<string> updateIds = prjFileInfo.SaveEditProjectNumberInfo(projectEditInfo.AllProjectNumberList);
            editPrjInfoIds.AddRange(updateIds);
            //重新加载补遗书影响的word目录
            ProjectFileManager.Instance.ReloadWordTemplateList(prjFileInfo);
            //--------处理招标人的默认赋值，因为需要找本窗口的值，只能放在此处
            if (projectEditInfo.AllProjectNumberList.Any(x => (!string.IsNullOrEmpty(x.ZbrAttributeType) || !string.IsNullOrEmpty(x.ZbdlAttributeType)) && !string.IsNullOrEmpty(x.Value) && x.IsValueChange))
            {
                // Runs only when some changed, non-empty info carries a ZbrAttributeType or a
                // ZbdlAttributeType.
                ProjectInfoManager.SaveZbrAndZbdlInfo(prjFileInfo);
            }
            //--------
            if (projectEditInfo.NeedReloadWordCatalogIds.Count > 0)
            {
                //修改word目录，刷新内存中的流 (特例，可能有的地方仅修改word,没有更改表格，导致文件流没有更新)
                ViewModelExtensions.GetVM<WordEditViewModel>().LoadWordTemplateList(projectEditInfo.NeedReloadWordCatalogIds);
            }
            // Tables are saved after the Word templates have been reloaded, and their derived info
            // names are added to editPrjInfoIds, not editTableIds.
            List<string> updateTableIds = SaveProjectTable(prjFileInfo, projectEditInfo);
            editPrjInfoIds.AddRange(updateTableIds);
            editTableIds.AddRange(projectEditInfo.AllProjectTableList.Where(x => x.IsValueChange).Select(x => x.Id).Distinct().ToList());
            //处理技术评估信息
            var specObjJson = JsonHelper.Serialize(projectEditInfo.TechArticlesList);
            // Each evaluation list is copied through a JSON round trip, so prjFileInfo receives
            // separate objects rather than the edit window's instances, and ResetList loads them
            // into the existing collection.
            prjFileInfo.TechArticlesList.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<TechReviewArticles>>(specObjJson));
            //商务初评
            var specObjJson1 = JsonHelper.Serialize(projectEditInfo.SwbPrimaryEvaluateInfoList);
            prjFileInfo.SwbPrimaryEvaluateInfoList.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<PrimaryEvaluateInfo>>(specObjJson1));
            //商务评审
            var specObjJson2 = JsonHelper.Serialize(projectEditInfo.TechArticlesListSwb);
            prjFileInfo.TechArticlesListSwb.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<TechReviewArticles>>(specObjJson2));
        }


        /// <summary>
        /// Same saving steps as SaveProjectInfo, but it reports nothing back, ignores the ids
        /// returned by the saves, and reloads the Word template list only when some catalog needs
        /// reloading.
        /// </summary>
        public override void SaveProjectReuseInfo(BidderFileInfo prjFileInfo,ProjectEditInfo projectEditInfo)
        {
            prjFileInfo.SaveEditProjectNumberInfo(projectEditInfo.AllProjectNumberList);
            //--------处理招标人的默认赋值，因为需要找本窗口的值，只能放在此处
            if (projectEditInfo.AllProjectNumberList.Any(x => (!string.IsNullOrEmpty(x.ZbrAttributeType) || !string.IsNullOrEmpty(x.ZbdlAttributeType)) && !string.IsNullOrEmpty(x.Value) && x.IsValueChange))
            {
                ProjectInfoManager.SaveZbrAndZbdlInfo(prjFileInfo);
            }
            if (projectEditInfo.NeedReloadWordCatalogIds.Count > 0)
            {
                //修改word目录，刷新内存中的流 (特例，可能有的地方仅修改word,没有更改表格，导致文件流没有更新)
                ProjectFileManager.Instance.ReloadWordTemplateList(prjFileInfo);
                ViewModelExtensions.GetVM<WordEditViewModel>().LoadWordTemplateList(projectEditInfo.NeedReloadWordCatalogIds);
            }
            SaveProjectTable(prjFileInfo, projectEditInfo);
            //处理技术评估信息
            var specObjJson = JsonHelper.Serialize(projectEditInfo.TechArticlesList);
            prjFileInfo.TechArticlesList.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<TechReviewArticles>>(specObjJson));
            //商务初评
            var specObjJson1 = JsonHelper.Serialize(projectEditInfo.SwbPrimaryEvaluateInfoList);
            prjFileInfo.SwbPrimaryEvaluateInfoList.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<PrimaryEvaluateInfo>>(specObjJson1));
            //商务评审
            var specObjJson2 = JsonHelper.Serialize(projectEditInfo.TechArticlesListSwb);
            prjFileInfo.TechArticlesListSwb.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<TechReviewArticles>>(specObjJson2));
        }

        /// <summary>
        /// Saves specTables when given, otherwise every edited table, then recomputes two derived
        /// infos and returns their word field names. E.g. if the changed tables include
        /// ZbbjigbsqInfoGlyh, 投标人代理名称 is recomputed by GetZzContent from all of the file's tables
        /// and its name is returned.
        /// </summary>
        public override List<string> SaveProjectTable(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo, IList<ProjectTable> specTables = null)
        {
            var tables = specTables ?? projectEditInfo.AllProjectTableList;//涉及到有需求 本界面中改变数据到本界面中同步
            var updateInfoIds = new List<string>();
            prjFileInfo.SaveEditProjectTable(tables);
            //--------处理投标人代表授权信息的Value值
            if (tables.Any(x => x.Code == "ZbbjigbsqInfoGlyh" && x.IsValueChange))
            {
                var zbdlInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "投标人代理名称");
                if (zbdlInfo != null)
                {
                    var value = Env_Glyh.GetZzContent(prjFileInfo, prjFileInfo.ProjectTableList, "ZbbjigbsqInfoGlyh", true);
                    zbdlInfo.Value = value;
                }
                updateInfoIds.Add("投标人代理名称");
            }

            // The second derived value follows the same pattern: a change to GccbqkInfoGlyh
            // recomputes 预计从本项目获得的年间收入, calling GetZzContent with false instead of true.
            if (tables.Any(x => x.Code == "GccbqkInfoGlyh" && x.IsValueChange))
            {
                var singeTemp = prjFileInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "预计从本项目获得的年间收入");
                if (singeTemp != null)
                {
                    var value = Env_Glyh.GetZzContent(prjFileInfo, prjFileInfo.ProjectTableList, "GccbqkInfoGlyh", false);
                    singeTemp.Value = value;
                }
                updateInfoIds.Add("预计从本项目获得的年间收入");
            }
            return updateInfoIds;
        }
        /// <summary>
        /// Applies three independent corrections after an upgrade, each gated on the configured
        /// version, and each that runs ends by refreshing all Word content.
        /// </summary>
        public override void AfterUpdate(BidderFileInfo prjFileInfo)
        {
            // Rebuilds only the primary and business primary lists from groups TableGroup5 and
            // SWBTableGroup3 and leaves the technical lists alone; e.g. a must-update number of
            // 1.30 applies the patch, while 1.32 skips it.
            if (prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion == "2018.05.27Version" && prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < (decimal)1.32)
            {
                var evaluate = prjFileInfo.XElementConfig.Element("Evaluate");
                var elements = evaluate?.Elements("EvaluateGoupName");
                if (elements != null)
                {
                    prjFileInfo.PrimaryEvaluateInfoList.Clear();
                    prjFileInfo.SwbPrimaryEvaluateInfoList.Clear();
                    var projectPackageNumber = prjFileInfo.ProjectInfoList.Where(p => p.WordFieldName == "标包编号（6位编码）").Select(p => p.Value).FirstOrDefault();
                    foreach (var element in elements)
                    {
                        if (element.Attribute("Name") != null && //设置默认分组
                            element.Attribute("Name").Value == "TableGroup5" + projectPackageNumber)
                        {
                            EvaluateInfoManager.LoadPrimaryEvaluateInfo(prjFileInfo, element.Attribute("IsFixed") != null ? element.Attribute("IsFixed").Value : null);
                            continue;
                        }
                        if (element.Attribute("Name") != null && //设置默认分组
                            element.Attribute("Name").Value == "SWBTableGroup3" + projectPackageNumber)
                        {
                            EvaluateInfoManager.LoadPrimarySwbEvaluateInfo(prjFileInfo, element.Attribute("IsFixed") != null ? element.Attribute("IsFixed").Value : null);
                        }
                    }
                }
                ViewModelExtensions.GetVM<WordEditViewModel>().UpdateAllWord();
            }
            //修复问题，部分标段生成的文件，技术评审匹配错误的问题导致，还有部分情况包括以下情况
            // 原来姓名本身对应姓名组1分组下的部分字段，现在还是对应姓名组1分组，没有批量修改成姓名组3，导致同步后，字段清空了，这两个补丁就是修复这个问题
            if (FormatHelper.SortIdxCompare(prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion, "2018.11.07Version"))
            {
                // Runs when FormatHelper.SortIdxCompare returns true for the configured version
                // against the reference string. For two package numbers, listed reviewer-name
                // entries get new PSBZ groups; other package numbers are left as they are, but the
                // Word refresh still runs.
                var value = prjFileInfo.ProjectInfoList.Where(x => x.WordFieldName == "标包编号（6位编码）").Select(x => x.Value).FirstOrDefault();
                if (value == "CZZB04")
                {
                    var prim1 = prjFileInfo.PrimaryEvaluateInfoList.FirstOrDefault(x => x.Idx == "评审人姓名1");
                    if (prim1 != null)
                    {
                        prim1.PSBZ = "Group5";
                    }
                    var prim2 = prjFileInfo.PrimaryEvaluateInfoList.FirstOrDefault(x => x.Idx == "评审人姓名2");
                    if (prim2 != null)
                    {
                        prim2.PSBZ = "Group5";
                    }
                }
                if (value == "CZZB05")
                {
                    var prim2 = prjFileInfo.PrimaryEvaluateInfoList.FirstOrDefault(x => x.Idx == "评审人姓名2");
                    if (prim2 != null)
                    {
                        prim2.PSBZ = "Group5";
                    }
                    var prim3 = prjFileInfo.PrimaryEvaluateInfoList.FirstOrDefault(x => x.Idx == "评审人姓名3");
                    if (prim3 != null)
                    {
                        prim3.PSBZ = "Group7";
                    }
                }
                ViewModelExtensions.GetVM<WordEditViewModel>().UpdateAllWord();
            }
            // Renames a technical article title only when the configured version matches exactly
            // and the must-update number is below 1.37; an article already renamed is not found
            // again, so repeating the step changes nothing.
            if (prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion == "2018.06.20Version" && prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < (decimal)1.37)
            {
                var title = prjFileInfo.TechArticlesList.FirstOrDefault(x => x.Title == "评标委员会旁听情况");
                if (title != null)
                {
                    title.Title = "评标委员会旁听情况核验记录表";
                }
                ViewModelExtensions.GetVM<WordEditViewModel>().UpdateAllWord();
            }
        }
    }
}
