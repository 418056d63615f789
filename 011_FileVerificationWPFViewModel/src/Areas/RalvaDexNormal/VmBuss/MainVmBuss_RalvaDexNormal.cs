/*
 * Handles one kind of tender document: upgrading files from older versions, loading a tender's
 * data, importing reusable project data from another packaged file, and saving edits back to the
 * open file. UpdateFile decides whether and how to upgrade, and AfterUpdate later patches the
 * evaluation entries for each version step the file has not yet had. LoadData fills the file info
 * and then calls SetProjectFileInfo. SetProjectFileInfo rebuilds the StaticObj lists of locked and
 * default-valued Word fields, which the whole application shares. SaveProjectInfo and
 * SaveProjectReuseInfo both go through SaveProjectTable, which also rebuilds two description
 * fields that depend on table contents.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using System.Xml.XPath;
using Caliburn.Micro;
using FileVerification.Business;
using FileVerification.Business.Interface;
using FileVerification.Business.DataManager;
using FileVerification.Business.ProjectReuse;
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.EnvironmentUtil.BaseEnv.Areas.RalvaDexNormal;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;
using Newtonsoft.Json;
using FileVerification.WPF.ViewModelBase.Common;
using System.Windows;
using FileVerification.WPF.ViewModelBase;

namespace FileVerification.WPF.ViewModel.Areas.RalvaDexNormal.VmBuss
{
    /// <summary>
    /// Business layer for this area's main view model; it overrides the base hooks for upgrading,
    /// loading, importing and saving tender files.
    /// </summary>
    public class MainVmBuss_RalvaDexNormal : MainVmBussBase
    {                     
        #region 重写父类方法

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public MainVmBuss_RalvaDexNormal(IWindowManager windowManager, IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        {
        }
     
        #region 文件升级处理
        /// <summary>
        /// 文件升级处理
        /// </summary>
        /// <param name="prjFileInfo"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override bool UpdateFile(BidderFileInfo prjFileInfo)
        {
            // A version update asks the user first; if they decline, an upgrade still runs when
            // only the must-update version is behind.
            if (prjFileInfo.UpdateType == UpdateType.VersionUpdate)
            {
                // Path of the opened document; a backup copy goes into its folder.
                string prjFile = prjFileInfo.OpenFilePath;
                // Text appended to the confirmation message.
                string upDesc = string.Empty;
                    // Upgrading replaces sections that have the same name as template sections, so
                    // the user must agree before anything changes.
                    if (MessageBoxService.YesNo("当前程序新版本:" + prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion + ",已检测到文档中部分章节内容较模板文件已更新。\n为保证排版一致性，请确认是否启用”新章节覆盖” 工具？\n如选择是，该工具会将模板中新增的章节替换到文档中，原文档中的相同名称的章节将会被覆盖，请确保编制内容已经被保存或者备份！\n如选择否，请与全流程办理系统软件研发组(01000000000)联系，获取正确的新章节内容。" + upDesc))
                    {
                        // Backup name is the original name plus "-" and the date in the "yy年M月d日"
                        // pattern, keeping the extension; overwrite is true, so a second upgrade
                        // on the same day replaces that day's backup.
                        File.Copy(prjFile, Path.GetDirectoryName(prjFile) + "\\" + Path.GetFileNameWithoutExtension(prjFile) + "-" + DateTime.Now.ToString("yy年M月d日") + Path.GetExtension(prjFile), true);
                        // Upgrade first, then reread tender data, so the reloaded data comes from
                        // the upgraded file.
                        UpgradeOldArchives(prjFileInfo);
                        ProjectFileManager.Instance.ReadTenderData(prjFileInfo);
                        // True tells the caller that the file was upgraded and reloaded.
                        return true;
                    }
                // Declined: prepare the template at the file's own update version instead of the
                // configured one.
                ProjectFileManager.PrepareTemplateFile(prjFileInfo,"", prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion);

                // Same main version but a newer configured must-update version means the changes
                // are mandatory; the upgrade runs without a second prompt.
                if (prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion == prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion && prjFileInfo.UpdateVersionInfo.ConfigMustUpdateVersion > prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion)
                {
                    UpgradeOldArchives(prjFileInfo);
                    ProjectFileManager.Instance.ReadTenderData(prjFileInfo);
                    return true;
                }
            }

            // A behind update upgrades and reloads without asking.
            if (prjFileInfo.UpdateType == UpdateType.BehindUpdate)
            {
                UpgradeOldArchives(prjFileInfo);
                ProjectFileManager.Instance.ReadTenderData(prjFileInfo);
                return true;
            }

            // False means nothing was upgraded, including a declined version update that has no
            // pending mandatory step.
            return false;
        }
        #endregion

        /// <summary>
        ///加载标段数据
        /// </summary>
        /// <param name="bidderFile"></param>
        /// <param name="isNewFile">是否新建标段</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void LoadData(BidderFileInfo bidderFile, bool isNewFile)
        {
            // Number data, tables and attachments must be loaded before SetProjectFileInfo, which
            // reads ProjectInfoList and ValidateList.
            ProjectInfoManager.LoadProjectNumberData(bidderFile);
            ProjectTableManager.LoadProjectTableData(bidderFile);
            ProjectFileManager.Instance.LoadAttachmentFileData(bidderFile);
            // Rebuilds evaluation lists, field lock state and visibility, and writes the config
            // back to disk.
            SetProjectFileInfo(bidderFile);

            //加载评分信息       
            if (!isNewFile)
            {
                // Existing files already hold their technical evaluation data in the data XML.
                EvaluateInfoManager.LoadTechEvaluateInfoFormDataXml(bidderFile);
            }
            else
            {
                // A new file has no saved evaluation data, so the table with this code is instead
                // filled in from project info values.
                var table = bidderFile.ProjectTableList.FirstOrDefault(t => t.Code == "CSF6B12AC1E9B22442");
                // Formatting is skipped when the table is missing or has no row collection.
                if (table != null&&table.TabRows!=null)
                {
                    ProjectInfoManager.SetTableFormatValue(table, bidderFile.ProjectInfoList, bidderFile.ValidateList);
                }
            }
        }

        /// <summary>
        /// 设置投标书人文件信息
        /// </summary>
        /// <param name="fileInfo"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void SetProjectFileInfo(BidderFileInfo fileInfo)
        {
            // The supplement flag changes only when the "投标文件形式" item exists; otherwise it keeps
            // its previous value.
            var type = fileInfo.ProjectInfoList.FirstOrDefault(p => p.Name == "投标文件形式");
            if (type != null)
            {
                // Any value other than exactly "补充投标" clears the flag.
                fileInfo.IsSupplementTender = type.Value == "补充投标";
            }

            // Without a Config element, reviewArticleList is null and the four evaluation lists
            // below keep their current contents.
            var config = fileInfo.XElementConfig.Element("Config");
            var reviewArticleList = config?.Elements(nameof(TechReviewArticles));
            // With a Config element the lists are cleared even when it holds no TechReviewArticles
            // elements, which leaves them empty.
            if (reviewArticleList!=null)
            {
                // Clearing all four lists first stops a reload from appending duplicates.
                fileInfo.TechArticlesList.Clear();
                fileInfo.TechArticlesListSwb.Clear();
                fileInfo.PrimaryEvaluateInfoList.Clear();
                fileInfo.SwbPrimaryEvaluateInfoList.Clear();
                foreach (var reviewArticle in reviewArticleList)
                {
                    // PsDjType picks which list the linked evaluation data goes to; values other
                    // than the two cases below are ignored.
                    var type1 = XmlHelper.GetXmlAttributeValue(reviewArticle, "PsDjType");
                    switch (type1)
                    {
                        // "施工" entries feed PrimaryEvaluateInfoList through
                        // LoadPrimaryEvaluateInfo.
                        case "施工":
                            EvaluateInfoManager.LoadPrimaryEvaluateInfo(fileInfo,
                                XmlHelper.GetXmlAttributeValue(reviewArticle, "LinkString"));
                            break;
                        // "市场" entries feed the Swb evaluation list.
                        case "市场":
                            EvaluateInfoManager.LoadPrimarySwbEvaluateInfo(fileInfo,
                                XmlHelper.GetXmlAttributeValue(reviewArticle, "LinkString"));
                            break;
                    }
                }
            }

            // Both shared collections are rebuilt from scratch, so fields locked by a previously
            // loaded file do not carry over.
            StaticObj.DiabledWordFields.Clear();
            StaticObj.SyncCanEditWordFieldDict.Clear();
            // Each project item is matched to its validation entry by Id; items with no entry or
            // no Word field name are skipped.
            foreach (var prjInfo in fileInfo.ProjectInfoList)
            {
                var validInfo = fileInfo.ValidateList.FirstOrDefault(x => x.Id == prjInfo.Id);
                if (validInfo != null)
                {
                    if (!string.IsNullOrEmpty(validInfo.WordFieldName))
                    {
                        // A synced item with a value that cannot be edited after sync is disabled
                        // and its Word field is locked; otherwise it stays editable and its
                        // default value is recorded.
                        if (prjInfo.IsSync)
                        {
                            // Example: IsSync true, Value "X", IsCanEditAfterSync false gives
                            // IsEnabled "False" and a locked field; an empty Value instead goes to
                            // the editable dictionary.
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
                            // A non-synced contract field already marked disabled in validation is
                            // locked too.
                            if (validInfo.IsHtField && validInfo.IsEnabled == "False")
                            {
                                StaticObj.DiabledWordFields.Add(validInfo.WordFieldName);
                            }
                            else if (!string.IsNullOrWhiteSpace(prjInfo.DefaultValue)
                                     && validInfo.IsCheckBox != "True"
                                     && validInfo.Type != KeyConfig.TextKey
                                     && validInfo.Type != Constants.TipType
                                     && validInfo.Type != Constants.SpecCharType
                                     && validInfo.WordFieldName != null)
                            {
                                StaticObj.SyncCanEditWordFieldDict.Add(validInfo.WordFieldName, prjInfo.DefaultValue);
                            }
                        }
                    }
                }
            }

            // Visibility is set after the lock state is known.
            ProjectInfoManager.SetProjectInfoVisible(fileInfo, fileInfo.ProjectInfoList);
            // Changes made here to the config element are written to data\File\Config.xml under
            // the file's base directory.
            fileInfo.XElementConfig.Save(fileInfo.BaseDir + @"data\File\Config.xml");

            // Resetting the change flags stops values set during loading from counting as user
            // edits on the next save.
            foreach (var info in fileInfo.ProjectInfoList)
            {
                info.IsValueChange = false;
            }
        }

        /// <summary>
        /// 读取可复用项目数据
        /// </summary>
        /// <param name="prjInfos"></param>
        /// <param name="tables"></param>
        /// <param name="errorMsg"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override bool ReadProjectDataFormFile(out ThreadSafeObservableCollection<ProjectNumberInfo> prjInfos,
            out ThreadSafeObservableCollection<ProjectTable> tables, out string errorMsg)
        {
            // All outputs are set up front so that every false return still gives empty
            // collections and an empty message.
            errorMsg = string.Empty;
            prjInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>();
            tables = new ThreadSafeObservableCollection<ProjectTable>();
            ThreadSafeObservableCollection<ProjectNumberInfo> allPrjInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>();
            ThreadSafeObservableCollection<ProjectTable> allTables = new ThreadSafeObservableCollection<ProjectTable>();
            ThreadSafeObservableCollection<ValidateInfo> tableValidateList = new ThreadSafeObservableCollection<ValidateInfo>();
            ThreadSafeObservableCollection<SelectInfo> selectList = new ThreadSafeObservableCollection<SelectInfo>();
            // Only project packages and engineering bid packages can be chosen; cancelling the
            // dialog returns false.
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "项目文件|*.ggZb;*.ggzbdl;*.ggzbtj|工程Bid文件|*.gcBid;*.gcbiddl";
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                List<TableValidate> tableValidateRuleList = new List<TableValidate>();
                string filePath = openFileDialog.FileName;
                if (System.IO.File.Exists(filePath))
                {
                    // Lower-casing lets ".gcBid" match the ".gcbid" case below; ".GGZB" likewise
                    // becomes ".ggzb".
                    string extension = System.IO.Path.GetExtension(filePath).ToLower();
                    string prjNumbInfosXMlPath = "";
                    string projectTablesXMlFilePath = "";
                    string prjInfosXMlPath = "";
                    // Each import unzips into its own folder under the temp path, named from a
                    // random file name without its extension.
                    string parDirPath = $"{System.IO.Path.GetTempPath()}{System.IO.Path.GetFileNameWithoutExtension(System.IO.Path.GetRandomFileName())}";
                    // A failed unzip returns false without an error message.
                    if (ZipHelper.UnZipFiles(filePath, parDirPath, false, ""))
                    {
                        // Only data that comes from the gcBid template can be imported.
                        bool isBidTj = false;
                        switch (extension)
                        {
                            case ".ggzb":
                            case ".ggzbdl":
                                prjInfosXMlPath = parDirPath + "\\data\\ProjectData.xml";
                                // For project packages the SpecFrom attribute on the root of
                                // ProjectData.xml must name the gcBid template; any other source
                                // ends in the error below.
                                isBidTj = XmlHelper.GetXmlAttributeValue(XDocument.Load(prjInfosXMlPath).Root, "SpecFrom") == TemplateFileType.gcBid.ToString();
                                // Values for these packages are read from the gcBid-prefixed
                                // ProjectData.xml inside the package.
                                projectTablesXMlFilePath = $"{parDirPath}\\data\\{TemplateFileType.gcBid}ProjectData.xml";
                                break;
                            case ".gcbid":
                                isBidTj = true;
                                // For a gcbid package the values come from the first .xml file in
                                // data\xml; null if there is none.
                                prjNumbInfosXMlPath = Directory.GetFiles(parDirPath + "\\data\\xml").Where(x => x.ToLower().EndsWith(".xml")).FirstOrDefault();
                                break;
                        }

                        // Extensions that reach no case above also end here with this message.
                        if (!isBidTj)
                        {
                            errorMsg = "请选择工程Bid文件或文件分散-施工标（单价）文件！";
                            return false;
                        }

                        if (isBidTj)
                        {
                            // The gcBid template is prepared so its ProjectData.xml exists under
                            // the application's base directory.
                            ConfigInfoManager.PrepareFileTemplateFile(TemplateFileType.gcBid.ToString(), "", "");
                            // The structure always comes from the local gcBid template, replacing
                            // the package path used above only for the SpecFrom check.
                            prjInfosXMlPath = AppDomain.CurrentDomain.BaseDirectory + @"data\FileTemplates\" + TemplateFileType.gcBid.ToString() + "\\data\\ProjectData.xml";
                        }

                        if (!string.IsNullOrEmpty(prjInfosXMlPath))
                        {
                            // Builds empty project items, tables and validation entries from the
                            // template; the table build needs the config document this step
                            // returns.
                            XDocument prjInfoConfigDoc = ProjectReuseManager.ProjectInfosBuild(allPrjInfos, tableValidateList, prjInfosXMlPath, ProjectFileManager.CurrentBidderFileInfo.BaseDir);
                            ProjectReuseManager.ProjectTablesBuild(allTables, tableValidateList, tableValidateRuleList, prjInfoConfigDoc);

                            // A gcbid package merges its values into the template structure; a
                            // project package reads its items and tables directly from the package
                            // XML.
                            if (!string.IsNullOrEmpty(prjNumbInfosXMlPath))
                            {
                                XDocument projectTablesXMlDoc = XDocument.Load(prjNumbInfosXMlPath);
                                ProjectReuseManager.ProjectInfoCmpt(allPrjInfos, tableValidateList, projectTablesXMlDoc);
                                ProjectReuseManager.ProjectTableFieldCmpt(allTables, projectTablesXMlDoc, true);
                            }
                            else if (!string.IsNullOrEmpty(projectTablesXMlFilePath))
                            {
                                ProjectInfoManager.GetAllModel(projectTablesXMlFilePath, allPrjInfos);
                                ProjectInfoManager.GetProjectTableList(projectTablesXMlFilePath, allTables); 
                            }

                            // Option lists defined in the template are loaded when any SelectInfo
                            // nodes exist.
                            var selectInfoNodes = prjInfoConfigDoc.XPathSelectElements("//" + nameof(SelectInfo)).ToList(); 
                            if (selectInfoNodes != null && selectInfoNodes.Count > 0)
                            {
                                ProjectReuseManager.SelectListUpdate(selectList, selectInfoNodes);
                            }

                            if (isBidTj)
                            {
                                // Only items that have a value are offered for import, each
                                // formatted for display first.
                                prjInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>(
                                    allPrjInfos.Where(x => !string.IsNullOrEmpty(x.Value)).ToList());
                                foreach (var en in prjInfos)
                                {
                                    ProjectReuseManager.FormatProjectInfoValue(en);
                                }

                                // Only tables that have rows are offered; every row is preselected
                                // and linked back to its table so the selection screen can work
                                // with it.
                                tables = new ThreadSafeObservableCollection<ProjectTable>(
                                    allTables.Where(x => x.TabRows != null && x.TabRows.Count > 0).ToList());
                                foreach (var tab in tables)
                                {
                                    tab.IsShowSelect = true;
                                    foreach (var row in tab.TabRows)
                                    {
                                        row.IsSelected = true;
                                        row.PrjTable = tab;
                                        foreach (var tabRow in row.TabRows.Values)
                                        {
                                            ProjectReuseManager.FormatProjectSpecializedInfoValue(tabRow);
                                        }
                                    }
                                }
                            }
                        }

                        // Items whose Word field is synced and locked in the current file are
                        // dropped, so an import cannot overwrite them.
                        prjInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>(
                            prjInfos.Where(x => !ProjectFileManager.CurrentBidderFileInfo.ProjectInfoList.Any(y => y.IsSync && !y.IsCanEditAfterSync && y.WordFieldName == x.WordFieldName)).ToList());
                        ProjectInfoManager.SetProjectInfoVisible(ProjectFileManager.CurrentBidderFileInfo, prjInfos);
                        // The temp folder is removed only on this successful path.
                        FileHelper.DeleteFileByDirectory(new DirectoryInfo(parDirPath));
                        return true;
                    }
                }               
            }

            return false;
        }

        #region 服务条款-保存编辑文档信息

        /// <summary>
        /// 按标记保存编辑信息
        /// </summary>
        /// <param name="prjFileInfo"></param>
        /// <param name="projectEditInfo"></param>
        /// <param name="markName"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void SwitcherSave(BidderFileInfo prjFileInfo, Model.ProjectEditInfo projectEditInfo, string markName)
        {
            // Only the project table marker needs extra work; other markers do nothing here.
            switch (markName)
            {
                case "ProjectTablesInfoMark":
                    // After table edits, the table with this code is formatted again from the
                    // current edit values, the same step LoadData uses for new files.
                    ProjectTable onlySelect =
                        projectEditInfo.AllProjectTableList.FirstOrDefault(x => x.Code == "CSF6B12AC1E9B22442");
                    if (onlySelect != null && onlySelect.TabRows != null)
                    {
                        ProjectInfoManager.SetTableFormatValue(onlySelect,projectEditInfo.AllProjectNumberList, projectEditInfo.ValidateList);
                    }
                    break;
                default:
                    break;
            }
        }

        #endregion
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void SaveProjectInfo(BidderFileInfo prjFileInfo, Model.ProjectEditInfo projectEditInfo, out List<string> editPrjInfoIds, out List<string> editTableIds)
        {
            // editPrjInfoIds collects identifiers of saved items and rebuilt description fields;
            // editTableIds collects the Ids of changed tables.
            editPrjInfoIds = new List<string>();
            editTableIds = new List<string>();
            // Catalog ids that need a Word template reload are worked out from the edit info
            // before its values are saved into the file.
            projectEditInfo.ValueChangedWordCatalogIds(prjFileInfo);
            // Saves edited project items into the file info and returns their ids.
            List<string> prjInfoIds = prjFileInfo.SaveEditProjectNumberInfo(projectEditInfo.AllProjectNumberList); //保存项目信息
            editPrjInfoIds.AddRange(prjInfoIds);

            //刷新如果涉及到模板串复用则要刷新对应目录模板
            ProjectFileManager.Instance.ReloadWordTemplateList(prjFileInfo);   

            // Contract-party details are saved again only when an item carrying either attribute
            // type has a non-empty, changed value.
            if (projectEditInfo.AllProjectNumberList.Any(x => (!string.IsNullOrEmpty(x.ZbrAttributeType) || !string.IsNullOrEmpty(x.ZbdlAttributeType))
                            && !string.IsNullOrEmpty(x.Value) && x.IsValueChange))
            {
                ProjectInfoManager.SaveZbrAndZbdlInfo(prjFileInfo);
            }

            // Only the affected Word catalogs are reloaded in the editor.
            if (projectEditInfo.NeedReloadWordCatalogIds.Count > 0)
            {
                WordEditViewModel wordEditVM = ViewModelExtensions.GetVM<WordEditViewModel>();
                wordEditVM.LoadWordTemplateList(projectEditInfo.NeedReloadWordCatalogIds);
            }

            // Ids returned for the rebuilt description fields are added to the project info list,
            // not the table list.
            List<string> tableInfoIds = SaveProjectTable(prjFileInfo, projectEditInfo); //表格
            editPrjInfoIds.AddRange(tableInfoIds);

            // Distinct stops a table from being listed twice.
            editTableIds.AddRange(
                projectEditInfo.AllProjectTableList.Where(x => x.IsValueChange)
                    .Select(x => x.Id)
                    .Distinct()
                    .ToList()); //保存编辑后需更新的表格ID节点

            // The serialize and deserialize round trip gives the file info its own copies, so
            // later changes in the edit screen do not reach the saved lists.
            string techArticleSerialzie = JsonHelper.Serialize(projectEditInfo.TechArticlesList);
            ThreadSafeObservableCollection<TechReviewArticles> techArticleList =
                JsonHelper.Deserialize<ThreadSafeObservableCollection<TechReviewArticles>>(techArticleSerialzie);
            // ResetList replaces the contents of the file info's list with the copied items.
            prjFileInfo.TechArticlesList.ResetList(techArticleList);

            // Same copy-and-replace step for the main evaluation entries.
            string primaryEvluateInfoListSerialzie = JsonHelper.Serialize(projectEditInfo.PrimaryEvaluateInfoList);
            ThreadSafeObservableCollection<PrimaryEvaluateInfo> primaryEvluateInfoList =
                JsonHelper.Deserialize<ThreadSafeObservableCollection<PrimaryEvaluateInfo>>(
                    primaryEvluateInfoListSerialzie);
            prjFileInfo.PrimaryEvaluateInfoList.ResetList(primaryEvluateInfoList);

            // Same step for the Swb evaluation entries.
            string swbPrimaryEvluateInfoListSerialzie = JsonHelper.Serialize(projectEditInfo.SwbPrimaryEvaluateInfoList);
            ThreadSafeObservableCollection<PrimaryEvaluateInfo> swbPrimaryEvluateInfoList =
                JsonHelper.Deserialize<ThreadSafeObservableCollection<PrimaryEvaluateInfo>>(
                    swbPrimaryEvluateInfoListSerialzie);
            prjFileInfo.SwbPrimaryEvaluateInfoList.ResetList(swbPrimaryEvluateInfoList);

            //技术标评分表-商务
            string techArticleSwbSerialzie = JsonHelper.Serialize(projectEditInfo.TechArticlesListSwb);
            // Same step for the Swb review articles.
            ThreadSafeObservableCollection<TechReviewArticles> swbTechArticleList =
                JsonHelper.Deserialize<ThreadSafeObservableCollection<TechReviewArticles>>(techArticleSwbSerialzie);
            prjFileInfo.TechArticlesListSwb.ResetList(swbTechArticleList);
        }

        /// <summary>
        /// Reuse import save: like SaveProjectInfo, but it collects no changed ids and reloads
        /// templates only for the catalogs listed in the edit info.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void SaveProjectReuseInfo(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo)
        {
            // Returned ids are not needed for a reuse import.
            prjFileInfo.SaveEditProjectNumberInfo(projectEditInfo.AllProjectNumberList); //保存项目信息

            // Same contract-party save condition as in SaveProjectInfo.
            if (projectEditInfo.AllProjectNumberList.Any(x => (!string.IsNullOrEmpty(x.ZbrAttributeType) || !string.IsNullOrEmpty(x.ZbdlAttributeType))
                            && !string.IsNullOrEmpty(x.Value) && x.IsValueChange))
            {
                ProjectInfoManager.SaveZbrAndZbdlInfo(prjFileInfo);
            }

            //刷新如果涉及到模板串复用则要刷新对应目录模板
            if (projectEditInfo.NeedReloadWordCatalogIds.Count > 0)
            {
                ProjectFileManager.Instance.ReloadWordTemplateList(prjFileInfo);
                WordEditViewModel wordEditVM = ViewModelExtensions.GetVM<WordEditViewModel>();
                wordEditVM.LoadWordTemplateList(projectEditInfo.NeedReloadWordCatalogIds);
            }

            // Its list of rebuilt description fields is discarded here.
            SaveProjectTable(prjFileInfo, projectEditInfo); //表格

            // Each evaluation list below is copied through a JSON round trip and then replaces the
            // file info's list, as in SaveProjectInfo.
            string techArticleSerialzie = JsonHelper.Serialize(projectEditInfo.TechArticlesList);
            ThreadSafeObservableCollection<TechReviewArticles> techArticleList =
                JsonHelper.Deserialize<ThreadSafeObservableCollection<TechReviewArticles>>(techArticleSerialzie);
            prjFileInfo.TechArticlesList.ResetList(techArticleList);

            string primaryEvluateInfoListSerialzie = JsonHelper.Serialize(projectEditInfo.PrimaryEvaluateInfoList);
            ThreadSafeObservableCollection<PrimaryEvaluateInfo> primaryEvluateInfoList =
                JsonHelper.Deserialize<ThreadSafeObservableCollection<PrimaryEvaluateInfo>>(
                    primaryEvluateInfoListSerialzie);
            prjFileInfo.PrimaryEvaluateInfoList.ResetList(primaryEvluateInfoList);

            string swbPrimaryEvluateInfoListSerialzie =
                JsonHelper.Serialize(projectEditInfo.SwbPrimaryEvaluateInfoList);
            ThreadSafeObservableCollection<PrimaryEvaluateInfo> swbPrimaryEvluateInfoList =
                JsonHelper.Deserialize<ThreadSafeObservableCollection<PrimaryEvaluateInfo>>(
                    swbPrimaryEvluateInfoListSerialzie);
            prjFileInfo.SwbPrimaryEvaluateInfoList.ResetList(swbPrimaryEvluateInfoList);

            //技术标评分表-商务
            string techArticleSwbSerialzie = JsonHelper.Serialize(projectEditInfo.TechArticlesListSwb);
            ThreadSafeObservableCollection<TechReviewArticles> swbTechArticleList =
                JsonHelper.Deserialize<ThreadSafeObservableCollection<TechReviewArticles>>(techArticleSwbSerialzie);
            prjFileInfo.TechArticlesListSwb.ResetList(swbTechArticleList);
        }

        /// <summary>
        /// 保存项目表格数据
        /// </summary>
        /// <param name="prjFileInfo"></param>
        /// <param name="projectEditInfo"></param>
        /// <param name="specTables">如果不传则需要手动调用重置表格</param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override List<string> SaveProjectTable(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo, IList<ProjectTable> specTables = null)
        {
            // Without specTables every table in the edit info is saved.
            var tables = specTables ?? projectEditInfo.AllProjectTableList;
            List<string> editPrjInfoIds = new List<string>();
            // Saving happens first, so the descriptions below are built from the file's updated
            // ProjectTableList.
            prjFileInfo.SaveEditProjectTable(tables); //保存表格数据

            // A change to the table with this code rebuilds the text of the ZbrzzDescription
            // field; the last argument is true for this table.
            if (tables.Any(x => x.Code == "CS91403415868CE5E7" && x.IsValueChange))
            {
                ProjectNumberInfo specName = prjFileInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "ZbrzzDescription");
                if (specName != null)
                {
                    // The text is built from the whole file table list, not only the tables passed
                    // in.
                    var ss = Env_RalvaDexNormal.GetZzContent(prjFileInfo, prjFileInfo.ProjectTableList, "CS91403415868CE5E7", true);
                    specName.Value = ss;
                }

                // The field name is reported even when no matching item exists, so callers still
                // refresh it.
                editPrjInfoIds.Add("ZbrzzDescription");
            }

            // Same rebuild for the table with this code, filling ZbdlzzDescription with the last
            // argument false.
            if (tables.Any(x => x.Code == "CS91404435868CE5E7" && x.IsValueChange))
            {
                ProjectNumberInfo specName = prjFileInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "ZbdlzzDescription");
                if (specName != null)
                {
                    var ss = Env_RalvaDexNormal.GetZzContent(prjFileInfo, prjFileInfo.ProjectTableList, "CS91404435868CE5E7", false);
                    specName.Value = ss;
                }

                editPrjInfoIds.Add("ZbdlzzDescription");
            }

            // Holds zero, one or two field names.
            return editPrjInfoIds;
        }

        /// <summary>
        /// 更新升级版本需要单独处理的vm
        /// </summary>
        /// <param name="prjFileInfo"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void AfterUpdate(BidderFileInfo prjFileInfo)
        {
            // Each block below handles one version step and runs only when the file's must-update
            // version is below that step; a file several steps behind gets every earlier step in
            // order. Each block finishes by refreshing all Word content.
            if (prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 5.57M)
            {
                foreach (var item in prjFileInfo.PrimaryEvaluateInfoList)
                {
                    // Entries titled "评分因素表" are pointed at the Word.xml node.
                    if (item.PSYS == "评分因素表")
                    {
                        item.FileNodeNew = "/Word/Word.xml";
                    }
                }

                WordEditViewModel wordEditVM = ViewModelExtensions.GetVM<WordEditViewModel>();
                wordEditVM.UpdateAllWord();
            }

            if (prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 5.59M)
            {
                foreach (var item in prjFileInfo.PrimaryEvaluateInfoList)
                {
                    // The suffix is added only when it is missing, so running this again does not
                    // double it.
                    if (item.PSYS == "技术评审资料表"&& !item.PSBZ.EndsWith("（特级）"))
                    {
                        item.PSBZ = item.PSBZ+"（特级）";
                    }
                    else if (item.PSYS == "施工组织设计与技术措施" && !item.PSBZ.Contains("，辅以承包人项目施工计划内容指引"))
                    {
                        item.PSBZ = item.PSBZ.Replace("，辅以承包人项目施工计划", "，辅以承包人项目施工计划内容指引");
                    }
                }

                WordEditViewModel wordEditVM = ViewModelExtensions.GetVM<WordEditViewModel>();
                wordEditVM.UpdateAllWord();
            }

            //建安施工测绘组织设计添加备注
            if (FormatHelper.SortIdxCompare(prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion, "5.67", true) && prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 5.67M)
            {  
                // ToArray iterates over a snapshot of the list.
                foreach (var item in prjFileInfo.PrimaryEvaluateInfoList.ToArray())
                {
                    if (item.PSYS == "评分因素表")
                    {
                        // Inserts "测绘、" between the two existing terms wherever that text appears.
                        item.PSBZ=item.PSBZ.Replace("营理、场区","营理、测绘、场区");
                    }
                }

                WordEditViewModel wordEditVM = ViewModelExtensions.GetVM<WordEditViewModel>();
                wordEditVM.UpdateAllWord();
            }

            //设备满足招标及合同对技术要求扣分说明修改
            if (FormatHelper.SortIdxCompare(prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion, "5.69", true) && prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 5.69M)
            {
                // Renames the matching Swb entry's content to its new title.
                foreach (var item in prjFileInfo.SwbPrimaryEvaluateInfoList.ToArray())
                {
                    if (item.Content=="招标及合同对施工设备要求扣分说明列表")
                    {
                        item.Content = "建安设备要求扣分说明";
                    }
                }

                // The table with this code is formatted again so its text matches the renamed
                // entry; this is skipped when it is missing or has no rows.
                ProjectTable table = prjFileInfo.ProjectTableList.FirstOrDefault(x => x.Code== "CSF6B12AC1E9B22442");
                if (table != null && table.TabRows!=null)
                {
                    ProjectInfoManager.SetTableFormatValue(table, prjFileInfo.ProjectInfoList, prjFileInfo.ValidateList);
                }

                WordEditViewModel wordEditVM = ViewModelExtensions.GetVM<WordEditViewModel>();
                wordEditVM.UpdateAllWord();
            }

            //中标价招标限价上限扣分说明修改
            if (FormatHelper.SortIdxCompare(prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion, "5.69", false) &&
                FormatHelper.SortIdxCompare("5.70",prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion, false))
            {
                // The entry with this title number gets a fixed scoring note; nothing changes if
                // it is absent.
                var zbjKeyScoreInfo =
                    prjFileInfo.PrimaryEvaluateInfoList.FirstOrDefault(x => x.TitleNum == "5.1.商务因素扣分及废标项");
                if (zbjKeyScoreInfo != null)
                {
                    zbjKeyScoreInfo.PSBZ = "1.4个价格出现入围范围外：按照每差一个百分点扣0.5分。";
                }

                WordEditViewModel wordEditVM = ViewModelExtensions.GetVM<WordEditViewModel>();
                wordEditVM.UpdateAllWord();
            }

            //设备满足招标及合同对技术要求扣分说明修改
            if (FormatHelper.SortIdxCompare(prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion, "5.69", false) &&
                FormatHelper.SortIdxCompare("5.70",prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion, false))
            {
                // The array snapshot lets entries be removed from the live list during the loop;
                // every entry with this field code is removed.
                foreach (var item in prjFileInfo.SwbPrimaryEvaluateInfoList.ToArray())
                {
                    if (item.FieldCode== "SS4B9CFBD3F5BA346D")
                    {
                        prjFileInfo.SwbPrimaryEvaluateInfoList.Remove(item);
                    }
                }

                WordEditViewModel wordEditVM = ViewModelExtensions.GetVM<WordEditViewModel>();
                wordEditVM.UpdateAllWord();
            }
        }
        #endregion
    }
}
