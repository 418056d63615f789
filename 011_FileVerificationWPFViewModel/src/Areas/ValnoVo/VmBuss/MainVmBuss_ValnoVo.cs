/*
 * Upgrades an opened bidder archive, loads its data, imports reusable project data from another
 * packed archive, and writes edited project info and tables back into the BidderFileInfo.
 * UpdateFile decides whether the archive is upgraded; LoadData then fills the file's lists. As
 * part of that load, the static StaticObj word-field collections are rebuilt, so they always
 * describe the last file loaded. ReadProjectDataFormFile reads reuse data against
 * ProjectFileManager.CurrentBidderFileInfo. SaveProjectInfo and SaveProjectReuseInfo both save
 * number info before calling SaveProjectTable, so that price fields are recomputed after the save.
 * AfterUpdate patches technical review articles by comparing configured and current versions.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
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
using FileVerification.EnvironmentUtil.BaseEnv.Areas.ValnoVo;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;

namespace FileVerification.WPF.ViewModel.Areas.ValnoVo.VmBuss
{
    /// <summary>
    /// 水利总表界面的主界面操作业务
    /// </summary>
    public class MainVmBuss_ValnoVo : MainVmBussBase
    {

        /// <summary>
        /// Only forwards the window manager and message box service to MainVmBussBase; this class
        /// keeps no fields of its own.
        /// </summary>
        public MainVmBuss_ValnoVo(IWindowManager windowManager,
             IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        {

        }


        /// <summary>
        /// 更新文件
        /// </summary>
        /// <param name="prjFileInfo"></param>
        /// <returns></returns>
        public override bool UpdateFile(BidderFileInfo prjFileInfo)
        {
            // VersionUpdate asks the user before upgrading, BehindUpdate upgrades without asking,
            // and any other update type falls through to return false. The method returns true
            // only when UpgradeOldArchives ran and the tender data was read again.
            if (prjFileInfo.UpdateType == UpdateType.VersionUpdate)
            {
                // 配置更新
                string openFilePath = prjFileInfo.OpenFilePath;
                string content = string.Empty;

                // Yes backs up and upgrades the archive; No prepares templates for the current
                // version and may still force an upgrade below.
                if (MessageBoxService.YesNo(VmBuss_Main_Res.BussMsgBox_ConfigUpdate_Msg + prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion + VmBuss_Main_Res.BussMsgBox_ConfigUpdate_Msg2 + content))
                {
                    #region 先备份原文件

                    // The backup sits beside the original, with "-Bak" and a timestamp inserted
                    // before the extension: for dir\a.xml the copy is dir\a-Bak<timestamp>.xml.
                    // Overwrite is true, so an existing file with the same name is replaced. The
                    // copy is made before UpgradeOldArchives so that the pre-upgrade content is
                    // kept.
                    File.Copy(openFilePath,
                        Path.GetDirectoryName(openFilePath) +
                        "\\" + Path.GetFileNameWithoutExtension(openFilePath) + "-Bak" + DateTime.Now.ToString("yyyyMMddHHssmmfff") +
                        Path.GetExtension(openFilePath), true);

                    #endregion 先备份原文件

                    // 升级备份文件
                    UpgradeOldArchives(prjFileInfo, false);

                    // Reading again after the upgrade makes the in-memory BidderFileInfo reflect
                    // the upgraded archive instead of what was read before it.
                    ProjectFileManager.Instance.ReadTenderData(prjFileInfo);




                    return true;
                }
                else
                {
                    // When the user declines, templates are prepared for CurrentUpdateVersion, so
                    // the file stays on the version it already has.
                    ProjectFileManager.PrepareTemplateFile(prjFileInfo, "", prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion);


                    // A decline is overridden when the update versions are equal but the
                    // configured must-update number is higher. For example, with equal versions,
                    // ConfigMustUpdateVersion 4.78 and CurrentMustUpdateVersion 4.77, the archive
                    // is upgraded and true is returned. With differing versions the decline stands
                    // and false is returned.
                    if (prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion == prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion
                     && prjFileInfo.UpdateVersionInfo.ConfigMustUpdateVersion > prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion)
                    {
                        // 升级备份文件
                        UpgradeOldArchives(prjFileInfo, false);
                        ProjectFileManager.Instance.ReadTenderData(prjFileInfo);
                        return true;
                    }
                }


            }
            else if (prjFileInfo.UpdateType == UpdateType.BehindUpdate)
            {
                // 程序更新
                // 升级备份文件
                UpgradeOldArchives(prjFileInfo, false);


                // A program update takes no backup and shows no prompt; it upgrades and reads the
                // data again, as the Yes path does.
                ProjectFileManager.Instance.ReadTenderData(prjFileInfo);
                return true;
            }

            // Reached when no archive upgrade ran in this call, including after a decline that was
            // not forced.
            return false;
        }



        /// <summary>
        /// 加载单位信息数据
        /// </summary>
        /// <param name="bidderFile"></param>
        public override void LoadData(BidderFileInfo bidderFile, bool isNewFile)
        {
            // 生成标书编号
            ProjectInfoManager.LoadProjectNumberData(bidderFile);

            // 加载工程量清单数据
            ProjectTableManager.LoadProjectTableData(bidderFile);

            // 加载附件目录数据
            ProjectFileManager.Instance.LoadAttachmentFileData(bidderFile);

            // 初始评分表的表单是否填写
            IsSupplementTenderInit(bidderFile);

            // Technical-evaluation form data is read from XML only for an existing file; a new
            // file keeps whatever the earlier loads produced.
            if (!isNewFile)
            {
                //技术评分表的评审内容数据
                EvaluateInfoManager.LoadTechEvaluateInfoFormDataXml(bidderFile);
            }

        }

        /// <summary>
        /// Sets the supplement flag, rebuilds the static disabled and editable word-field
        /// collections, applies visibility, and saves the config XML. It then clears the change
        /// flags and reloads the primary and technical evaluation lists from the config.
        /// </summary>
        private void IsSupplementTenderInit(BidderFileInfo bidderFile)
        {
            // The flag is set only when an entry with this resource name exists; otherwise
            // IsSupplementTender keeps its previous value.
            ProjectNumberInfo prjInfo = bidderFile.ProjectInfoList.FirstOrDefault(p => p.Name == VmBuss_Main_Res.PrjNumberInit_StandardInfoWdsb);
            if (prjInfo != null)
            {
                bidderFile.IsSupplementTender = prjInfo.Value == VmBuss_Main_Res.PrjNumberInit_StandardInfoWdsb_SubValue;
            }

            // Both collections are reached through StaticObj rather than bidderFile. Clearing them
            // first keeps entries from a previously loaded file out of the ones built below.
            StaticObj.DiabledWordFields.Clear();
            StaticObj.SyncCanEditWordFieldDict.Clear();
            foreach (ProjectNumberInfo projectNumberInfo in bidderFile.ProjectInfoList)
            {
                // Entries are paired with their ValidateInfo by Id. A project info with no
                // matching ValidateInfo, or one whose WordFieldName is empty, adds nothing to
                // either collection.
                ValidateInfo validateInfo = bidderFile.ValidateList.FirstOrDefault(x => x.Id == projectNumberInfo.Id);
                if (validateInfo != null && !string.IsNullOrEmpty(validateInfo.WordFieldName))
                {
                    // A synced field is locked only when it already has a value and may not be
                    // edited after sync. Otherwise it stays editable and is recorded with its
                    // DefaultValue, not its current Value.
                    if (projectNumberInfo.IsSync) // 配置需要同步
                    {
                        // 非空并且配置不允许重新编辑的禁用
                        if (!string.IsNullOrEmpty(projectNumberInfo.Value) && !projectNumberInfo.IsCanEditAfterSync)
                        {
                            // IsEnabled is set on the shared ValidateInfo object, so the state
                            // travels with bidderFile.ValidateList as well as the static list.
                            validateInfo.IsEnabled = VmBuss_Main_Res.ValidateInfo_IsEnabled_Disabled;
                            StaticObj.DiabledWordFields.Add(validateInfo.WordFieldName);
                        }
                        else
                        {
                            validateInfo.IsEnabled = VmBuss_Main_Res.ValidateInfo_IsEnabled_Editing;
                            // Editable synced fields are preset with DefaultValue, even when Value
                            // is already filled.
                            StaticObj.SyncCanEditWordFieldDict.Add(validateInfo.WordFieldName, projectNumberInfo.DefaultValue);
                        }
                    }
                    else
                    {
                        // 无法编辑（已经在初始化的时候控制了的禁用域）
                        if (validateInfo.IsHtField && validateInfo.IsEnabled == VmBuss_Main_Res.ValidateInfo_IsEnabled_Disabled)
                        {
                            // A non-synced field goes to the disabled list only when it is an
                            // IsHtField that is already marked disabled; the else-if below is not
                            // tried for it.
                            StaticObj.DiabledWordFields.Add(validateInfo.WordFieldName);
                        }

                        // 表里没有的域需要加载默认值

                        // 如果默认值为空则不需要处理，因为现在模板里的域都是有默认值的
                        // 如果以后模板里的域没有默认值，则需要进行转换
                        else if (!string.IsNullOrWhiteSpace(projectNumberInfo.DefaultValue)
                                 && validateInfo.IsCheckBox != VmBuss_Main_Res.ValidateInfo_IsEnabled_Editing
                                 && validateInfo.Type != VmBuss_Main_Res.ValidateInfo_TypeCheckBox
                                 && validateInfo.Type != Constants.TipType
                                 && validateInfo.Type != Constants.SpecCharType)
                        {
                            // A non-synced field gets its default preset only when DefaultValue is
                            // not blank and the field is not a checkbox, tip or special-character
                            // type. For example, a text field with default "0" is added, while the
                            // same field with a blank default is skipped.
                            StaticObj.SyncCanEditWordFieldDict.Add(validateInfo.WordFieldName, projectNumberInfo.DefaultValue);
                        }
                    }
                }
            }

            // Visibility is applied after the enable states are settled, using the same
            // ProjectInfoList.
            ProjectInfoManager.SetProjectInfoVisible(bidderFile, bidderFile.ProjectInfoList);

            // Writes the in-memory XElementConfig to the company-info file under BaseDir before
            // the change flags are reset below.
            bidderFile.XElementConfig.Save(bidderFile.BaseDir + VmBuss_Main_Res.File_CompanyInfoXmlFile);

            foreach (ProjectNumberInfo proj in bidderFile.ProjectInfoList)
            {
                // Resetting IsValueChange makes freshly loaded values count as unchanged, so only
                // edits made after loading set the flag again.
                proj.IsValueChange = false;
            }

            // 加载技术评审数据
            XElement allQualificationEvaluationInfoDataElement =
                bidderFile.XElementConfig.Element("AllQualificationEvaluationInfoData");
            // If the config has no AllQualificationEvaluationInfoData element, the four evaluation
            // lists keep their previous contents.
            if (allQualificationEvaluationInfoDataElement != null)
            {
                IEnumerable<XElement> firstLevelTitleElemList =
                    allQualificationEvaluationInfoDataElement.Elements("FirstLevelTitle");
                if (firstLevelTitleElemList != null)
                {
                    // The lists are cleared before reloading so that loading the same file again
                    // does not duplicate their entries.
                    bidderFile.TechArticlesList.Clear();
                    bidderFile.TechArticlesListSwb.Clear();
                    bidderFile.PrimaryEvaluateInfoList.Clear();
                    bidderFile.SwbPrimaryEvaluateInfoList.Clear();
                    foreach (XElement xElement in firstLevelTitleElemList)
                    {
                        // The unique-identity attribute picks the loader: "1" goes to the primary
                        // evaluation and "2" to the technical evaluation. Any other or missing
                        // value is ignored. The name attribute is passed to the loader.
                        var type = XmlHelper.GetXmlAttributeValue(xElement, VmBuss_Main_Res.CompanyInfoXmlTag_UniqueIdentity);
                        switch (type)
                        {
                            case "1":
                                EvaluateInfoManager.LoadPrimaryEvaluateInfo(bidderFile,
                                    XmlHelper.GetXmlAttributeValue(xElement, VmBuss_Main_Res.ProjectInfo_FindByProjectInfoNameTag));
                                break;

                            case "2":
                                EvaluateInfoManager.LoadTechEvaluateInfo(bidderFile,
                                   XmlHelper.GetXmlAttributeValue(xElement, VmBuss_Main_Res.ProjectInfo_FindByProjectInfoNameTag));
                                break;
                        }

                    }
                }
            }

        }

        /// <summary>
        /// 从文件中获取复用数据
        /// </summary>
        /// <param name="prjInfos"></param>
        /// <param name="tables"></param>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        public override bool ReadProjectDataFormFile(out ThreadSafeObservableCollection<ProjectNumberInfo> prjInfos,
            out ThreadSafeObservableCollection<ProjectTable> tables, out string errorMsg)
        {
            // The out values start empty, so a cancelled dialog or any early return still hands
            // back non-null collections. errorMsg is set only for an unrecognised archive type.
            errorMsg = string.Empty;
            prjInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>();
            tables = new ThreadSafeObservableCollection<ProjectTable>();


            // These working collections are filled from the template and the archive, then
            // filtered or mapped into the out collections.
            ThreadSafeObservableCollection<ProjectNumberInfo> prjInfo = new ThreadSafeObservableCollection<ProjectNumberInfo>();
            ThreadSafeObservableCollection<ProjectTable> table = new ThreadSafeObservableCollection<ProjectTable>();
            ThreadSafeObservableCollection<ValidateInfo> validates = new ThreadSafeObservableCollection<ValidateInfo>();
            ThreadSafeObservableCollection<SelectInfo> selects = new ThreadSafeObservableCollection<SelectInfo>();

            // 1.选择文件并解压文件
            OpenFileDialog openFileDialog = new OpenFileDialog();

            // The dialog filter comes from a resource; the extension of the chosen file is checked
            // again below.
            openFileDialog.Filter = VmBuss_Main_Res.ProjectFile_ProjectFileDlgFilter;

            // If the dialog is not confirmed with OK, the method ends at the final return false.
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                // 复用表数据

                var tableValidates = new List<TableValidate>();

                // FileName is checked with File.Exists before the archive is extracted.
                string filePath = openFileDialog.FileName;
                if (File.Exists(filePath))
                {
                    string fileExt = Path.GetExtension(filePath).ToLower();

                    string mdbPath = string.Empty;
                    string projectInfoPath = string.Empty;
                    string xmlPath = string.Empty;

                    // Each import extracts into a fresh folder under the temp path, named by a
                    // random file name without its extension. For example, "k3fj2a1q.x1z" gives
                    // the folder <temp>\k3fj2a1q.
                    string tempExtractFilePath = Path.GetTempPath() + Path.GetFileNameWithoutExtension(Path.GetRandomFileName());

                    // Only a successful extraction continues; a failed unzip ends at return false.
                    bool isSucc = ZipHelper.UnZipFiles(filePath, tempExtractFilePath, false, "");
                    if (isSucc)
                    {
                        bool isFile = false;
                        bool isDir = false;
                        // The extension decides the layout. .lrpp and .lrpq carry an XML whose
                        // ZbDocType attribute tells whether the data came from an Lrpf or an Lrpd
                        // source. .lrpf and .lrpd each contain a .mdb in a fixed subfolder.
                        switch (fileExt)
                        {
                            case ".lrpp":
                            case ".lrpq":
                                // This xmlPath is used only to read ZbDocType here; once a mode
                                // flag is set, it is overwritten with a template path below.
                                xmlPath = tempExtractFilePath + "\\引用文件.xml";
                                string zbfFileVersion =
                                    XmlHelper.GetXmlAttributeValue(XDocument.Load(xmlPath).Root, "ZbDocType");
                                isFile = zbfFileVersion == TemplateFileType.Lrpf.ToString();
                                isDir = zbfFileVersion == TemplateFileType.Lrpd.ToString();
                                projectInfoPath = tempExtractFilePath + "\\ReferenceFile.xml";
                                break;

                            case ".lrpf":
                                isFile = true;
                                // mdbPath is the first file ending in .mdb, compared without
                                // regard to case, or null when the folder has none.
                                mdbPath = Directory.GetFiles(tempExtractFilePath + "\\ReferenceInfo").Where(x => x.ToLower().EndsWith(".mdb")).FirstOrDefault();
                                break;

                            case ".lrpd":
                                isDir = true;
                                mdbPath = Directory.GetFiles(tempExtractFilePath + "\\Projects\\ReferenceFile").Where(x => x.ToLower().EndsWith(".mdb")).FirstOrDefault();
                                break;
                        }
                        // Any other extension, or a ZbDocType that matches neither type, sets
                        // neither flag and returns an error.
                        if (!isFile && !isDir)
                        {
                            errorMsg = VmBuss_Main_Res.ProjectFile_ProjectFileIsNull;
                            return false;
                        }

                        // 1.1.对应版本的工程量清单模板
                        if (isFile)
                        {
                            // Each mode prepares its own template folder, and xmlPath is pointed
                            // at the matching environment directory under the application base.
                            ConfigInfoManager.PrepareFileTemplateFile(VmBuss_Main_Res.ProjectTableTempDir_SyncUpdateDir, "", "");
                            xmlPath = AppDomain.CurrentDomain.BaseDirectory + VmBuss_Main_Res.EnvDir;
                        }
                        else if (isDir) //文件包方式
                        {
                            ConfigInfoManager.PrepareFileTemplateFile(VmBuss_Main_Res.ProjectTableTempDir_ZbfDir, "", "");
                            xmlPath = AppDomain.CurrentDomain.BaseDirectory + VmBuss_Main_Res.EnvZbfDir;
                        }
                        if (!string.IsNullOrEmpty(xmlPath))
                        {
                            // The template XML builds the project infos and the tables. The
                            // returned document is reused below for the select infos.
                            XDocument doc = ProjectReuseManager.ProjectInfosBuild(prjInfo, validates, xmlPath, ProjectFileManager.CurrentBidderFileInfo.BaseDir);
                            ProjectReuseManager.ProjectTablesBuild(table, validates, tableValidates, doc);

                            // 2.处理错贴---【拖后处理的工程表数据【必须放在获取标题的最后】】

                            if (!string.IsNullOrEmpty(mdbPath))
                            {
                                // The .mdb is read with XDocument.Load, so its content is XML.
                                // Values from it are applied onto the template-built infos and
                                // tables.
                                XDocument docMdb = XDocument.Load(mdbPath);
                                ProjectReuseManager.ProjectInfoCmpt(prjInfo, validates, docMdb);
                                ProjectReuseManager.ProjectTableFieldCmpt(table, docMdb, true);
                            }
                            else
                            {
                                // 读取标段表格
                                if (!string.IsNullOrEmpty(projectInfoPath))
                                {
                                    // Without an mdb, values come from ReferenceFile.xml, which is
                                    // set only for .lrpp and .lrpq. An .lrpd with no mdb therefore
                                    // keeps only the template values.
                                    ProjectInfoManager.GetAllModel(projectInfoPath, prjInfo);
                                    ProjectInfoManager.GetProjectTableList(projectInfoPath, table);
                                }
                            }

                            // 得到所有选择的数据
                            var selectinfos = doc.XPathSelectElements("//Value/SelectInfos").ToList();
                            // Select options found anywhere under Value/SelectInfos in the
                            // template are merged into the selects collection.
                            if (selectinfos != null && selectinfos.Count > 0)
                            {
                                ProjectReuseManager.SelectListUpdate(selects, selectinfos);
                            }

                            // In directory mode, entries are filtered directly. In file mode, they
                            // are mapped onto the current file's own tables in the else branch.
                            if (isDir)
                            {
                                // Only infos with a non-empty Value are offered for reuse. For
                                // example, with three infos of which one is empty, two are
                                // returned.
                                prjInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>(prjInfo.Where(x => !string.IsNullOrEmpty(x.Value)).ToList());
                                foreach (var projInfo in prjInfos)
                                {
                                    ProjectReuseManager.FormatProjectInfoValue(projInfo);
                                }

                                // Tables without rows are dropped, and every kept table and row
                                // starts out selected.
                                tables =
                                    new ThreadSafeObservableCollection<ProjectTable>(
                                        table.Where(x => x.TabRows != null && x.TabRows.Count > 0).ToList());

                                foreach (var projTable in tables)
                                {
                                    projTable.IsShowSelect = true;
                                    foreach (ProjectSpecializedRowInfo projectSpecializedRowInfo in projTable.TabRows)
                                    {
                                        projectSpecializedRowInfo.IsSelected = true;
                                        // Each row gets a back-reference to its owning table.
                                        projectSpecializedRowInfo.PrjTable = projTable;

                                        foreach (var projectSpecializedInfo in projectSpecializedRowInfo.TabRows.Values)
                                        {
                                            ProjectReuseManager.FormatProjectSpecializedInfoValue(projectSpecializedInfo);
                                        }
                                    }

                                }

                            }
                            else  // lrpp
                            {
                                // File mode maps data only when the special-table file exists
                                // under the application base. Without it, tables stays empty.
                                var tempPath = AppDomain.CurrentDomain.BaseDirectory + VmBuss_Main_Res.EnvSpeProjTableDir;
                                if (File.Exists(tempPath))
                                {
                                    var wordFieldNameDict = ProjectReuseManager.GetSameWordFieldName(prjInfos, prjInfo, tempPath);
                                    // A JSON round trip makes a deep copy, so clearing rows below
                                    // leaves the current file's ProjectTableList untouched.
                                    ThreadSafeObservableCollection<ProjectTable> currentTables =
                                        new ThreadSafeObservableCollection<ProjectTable>(
                                            JsonHelper.Deserialize<List<ProjectTable>>(
                                                JsonHelper.Serialize(ProjectFileManager.CurrentBidderFileInfo.ProjectTableList.ToList())));

                                    // 置空特殊表格数据
                                    foreach (var tempProjTable in currentTables)
                                    {
                                        // Rows are emptied, and a null row list is replaced by an
                                        // empty one, so the mapper works on table shells without
                                        // rows.
                                        if (tempProjTable.TabRows != null)
                                            tempProjTable.TabRows.Clear();
                                        else
                                        {
                                            tempProjTable.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                                        }
                                    }

                                    // The mapper receives the out tables, the imported tables, the
                                    // matched word field names and the emptied shells.
                                    ProjectReuseManager.ProjectTableMapperDic(tables, table, wordFieldNameDict, currentTables);
                                }
                            }
                        }

                        // 过滤掉当前文件中同步后不可编辑的域
                        prjInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>(prjInfos.Where(x => !ProjectFileManager.CurrentBidderFileInfo.ProjectInfoList.Any(y => y.IsSync && !y.IsCanEditAfterSync && y.WordFieldName == x.WordFieldName)).ToList());
                        // The line above removes every entry whose WordFieldName belongs to a
                        // current-file field that is synced and locked after sync, so such values
                        // are not offered. Visibility is then applied to what remains.
                        ProjectInfoManager.SetProjectInfoVisible(ProjectFileManager.CurrentBidderFileInfo, prjInfos);

                        // The extraction folder is deleted on this success path before returning.
                        FileHelper.DeleteFileByDirectory(new DirectoryInfo(tempExtractFilePath));
                        return true;
                    }
                }
            }

            // Reached when the dialog is cancelled, the file is missing or extraction fails.
            return false;
        }

        /// <summary>
        /// 保存工程量清单
        /// </summary>
        /// <param name="prjFileInfo"></param>
        /// <param name="projectEditInfo"> </param>
        /// <param name="specTables">特殊表格数据集合</param>
        public override List<string> SaveProjectTable(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo, IList<ProjectTable> specTables = null)
        {
            // Saves specTables when given, otherwise every table in projectEditInfo.
            IList<ProjectTable> swTab = specTables ?? projectEditInfo.AllProjectTableList;
            List<string> wordFields = new List<string>();

            // The tables are saved before the price fields below are rebuilt.
            prjFileInfo.SaveEditProjectTable(swTab);

            // 表格数据变化时重新生成对应的金额域
            if (swTab.Any(x => x.Code == VmBuss_Main_Res.DefValue_ValnoVo3_2_1 && x.IsValueChange))
            {
                // When the first coded table changed, its price field is rebuilt from the file's
                // full ProjectTableList, not only from swTab, with the flag set to true. The field
                // name is added to the result even if no project info carries it.
                var projInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == VmBuss_Main_Res.WordFieldName_ZgrsDxTenderPrice);
                if (projInfo != null)
                {
                    string resultContent = Env_ValnoVo.GetZzContent(prjFileInfo, prjFileInfo.ProjectTableList, VmBuss_Main_Res.DefValue_ValnoVo3_2_1, true);
                    projInfo.Value = resultContent;
                }

                wordFields.Add(VmBuss_Main_Res.WordFieldName_ZgrsDxTenderPrice);
            }
            // The second coded table is handled the same way, with the flag passed as false.
            if (swTab.Any(x => x.Code == VmBuss_Main_Res.DefValue_ValnoVo3_2_2 && x.IsValueChange))
            {
                var projInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == VmBuss_Main_Res.WordFieldName_ZgrsDxTenderPriceExcTaxExcVat);
                if (projInfo != null)
                {
                    string resultContent = Env_ValnoVo.GetZzContent(prjFileInfo, prjFileInfo.ProjectTableList, VmBuss_Main_Res.DefValue_ValnoVo3_2_2, false);
                    projInfo.Value = resultContent;
                }
                wordFields.Add(VmBuss_Main_Res.WordFieldName_ZgrsDxTenderPriceExcTaxExcVat);
            }

            // Returns the names of the rebuilt price word fields: none, one or both.
            return wordFields;
        }

        /// <summary>
        /// 更新标段工程基本概况的值
        /// </summary>
        /// <param name="prjFileInfo"></param>
        /// <param name="projectEditInfo"></param>
        /// <param name="editPrjInfoIds"></param>
        /// <param name="editTableIds"></param>
        public override void SaveProjectInfo(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo, out List<string> editPrjInfoIds, out List<string> editTableIds)
        {
            // Both out lists start empty on every call.
            editPrjInfoIds = new List<string>();
            editTableIds = new List<string>();

            // This runs before the number info is saved, while the edits still exist only in
            // projectEditInfo.
            projectEditInfo.ValueChangedWordCatalogIds(prjFileInfo);

            // 保存工程基本概况数据
            List<string> prjIds = prjFileInfo.SaveEditProjectNumberInfo(projectEditInfo.AllProjectNumberList);

            // Ids returned by the save become the first part of editPrjInfoIds.
            editPrjInfoIds.AddRange(prjIds);

            // 重新加载文档模板目录
            ProjectFileManager.Instance.ReloadWordTemplateList(prjFileInfo);


            // 处理特殊的数据----保存招标人信息、招标代理信息
            if (projectEditInfo.AllProjectNumberList.Any(x => ((!string.IsNullOrEmpty(x.ZbrAttributeType) || !string.IsNullOrEmpty(x.ZbdlAttributeType))) && !string.IsNullOrEmpty(x.Value) && x.IsValueChange))
            {
                // Bidder and agency info is saved again only when an entry with either attribute
                // type has a non-empty value that changed.
                ProjectInfoManager.SaveZbrAndZbdlInfo(prjFileInfo);
            }

            if (projectEditInfo.NeedReloadWordCatalogIds.Count > 0)
            {
                // The word catalog view model is asked to reload only when there are catalog ids
                // to refresh.
                WordEditViewModel wordVm = ViewModelExtensions.GetVM<WordEditViewModel>(false);
                wordVm.LoadWordTemplateList(projectEditInfo.NeedReloadWordCatalogIds);
            }

            // 3.处理带公式的相关数据宏替换
            List<string> janRelatedFieldValues = SaveProjectTable(prjFileInfo, projectEditInfo);
            // Price word field names from SaveProjectTable are added after the saved info ids.
            editPrjInfoIds.AddRange(janRelatedFieldValues);

            //工程量清单数据（id集合） 
            editTableIds.AddRange(projectEditInfo.AllProjectTableList.Where(x => x.IsValueChange).Select(x => x.Id).Distinct());

            // Each review list is reset from a JSON deep copy, so later edits in projectEditInfo
            // do not reach the objects held by prjFileInfo.
            var strContent = JsonHelper.Serialize(projectEditInfo.TechArticlesList);
            prjFileInfo.TechArticlesList.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<TechReviewArticles>>(strContent));

            var strContentPcb = JsonHelper.Serialize(projectEditInfo.SwbPrimaryEvaluateInfoList);
            // The SwbPrimaryEvaluateInfoList uses the same deep-copy reset.
            prjFileInfo.SwbPrimaryEvaluateInfoList.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<PrimaryEvaluateInfo>>(strContentPcb));

            // 上次信息评审Model赋值
            var strContentSwb = JsonHelper.Serialize(projectEditInfo.TechArticlesListSwb);
            // The TechArticlesListSwb uses the same deep-copy reset.
            prjFileInfo.TechArticlesListSwb.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<TechReviewArticles>>(strContentSwb));

        }

        /// <summary>
        /// 保存工程复用中，编辑标段工程基本概况的值
        /// </summary>
        /// <param name="prjFileInfo"></param>
        /// <param name="projectEditInfo"></param>
        public override void SaveProjectReuseInfo(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo)
        {


            // Unlike SaveProjectInfo, the returned ids are discarded, and the template list is
            // reloaded only when catalog ids are pending.
            prjFileInfo.SaveEditProjectNumberInfo(projectEditInfo.AllProjectNumberList);

            //工程基本概况页面编辑招标人信息、招标代理机构信息之后需要重新导入投标人须知前附表中的内容
            if (projectEditInfo.AllProjectNumberList.Any(x => ((!string.IsNullOrEmpty(x.ZbrAttributeType) || !string.IsNullOrEmpty(x.ZbdlAttributeType)))
                                                              && !string.IsNullOrEmpty(x.Value)
                                                              && x.IsValueChange))
            {
                //替换
                ProjectInfoManager.SaveZbrAndZbdlInfo(prjFileInfo);
            }

            // 插入的新模板的Id或者删除模板的Id
            if (projectEditInfo.NeedReloadWordCatalogIds.Count > 0)
            {
                // 1.工作目录重新编序处理
                ProjectFileManager.Instance.ReloadWordTemplateList(prjFileInfo);

                // 2.目录显示区域
                WordEditViewModel wordVm = ViewModelExtensions.GetVM<WordEditViewModel>(false);
                // The catalog view model reloads only the pending catalog ids.
                wordVm.LoadWordTemplateList(projectEditInfo.NeedReloadWordCatalogIds);
            }

            // 3.处理带公式的相关数据宏替换
            List<string> janRelatedFieldValues = SaveProjectTable(prjFileInfo, projectEditInfo);

            // 上次信息评审Model赋值
            var strContent = JsonHelper.Serialize(projectEditInfo.TechArticlesList);
            // The review lists get the same JSON deep-copy reset as in SaveProjectInfo.
            prjFileInfo.TechArticlesList.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<TechReviewArticles>>(strContent));

            // 上次信息评审Model赋值
            var strContentPcb = JsonHelper.Serialize(projectEditInfo.SwbPrimaryEvaluateInfoList);
            // The SwbPrimaryEvaluateInfoList gets the same deep-copy reset.
            prjFileInfo.SwbPrimaryEvaluateInfoList.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<PrimaryEvaluateInfo>>(strContentPcb));

            // 上次信息评审Model赋值
            var strContentSwb = JsonHelper.Serialize(projectEditInfo.TechArticlesListSwb);
            // The TechArticlesListSwb gets the same deep-copy reset.
            prjFileInfo.TechArticlesListSwb.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<TechReviewArticles>>(strContentSwb));
        }

        /// <summary>
        /// 加载其它配置信息后--需要特殊处理的内容
        /// </summary>
        /// <param name="prjFileInfo"></param>
        public override void AfterUpdate(BidderFileInfo prjFileInfo)
        {

            // 1.配置更新版本与当前配置版本都满足条件时--需要更新
            if (FormatHelper.SortIdxCompare(prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion,
                    VmBuss_Main_Res.ConfigVersion_3_78, false) &&

                FormatHelper.SortIdxCompare(VmBuss_Main_Res.ConfigVersion_3_7,
                    prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion, false))
            {
                // Runs only when both version comparisons pass. Articles are found by title and
                // get new score limits; any missing title is skipped.
                var review = prjFileInfo.TechArticlesList.FirstOrDefault(x => x.Title == VmBuss_Main_Res.TechEvaExp_Title1);
                if (review != null)
                {
                    // Both score values are taken from resources for the first level.
                    review.MaxAndMinScore = VmBuss_Main_Res.TechEvaExp_Level1_MaxAndMinScore;
                    review.PsysMinScore = VmBuss_Main_Res.TechEvaExp_Level1_PsysMinScore;
                }
                var review1 = prjFileInfo.TechArticlesList.FirstOrDefault(x => x.Title == VmBuss_Main_Res.TechEvaExp_Title2);
                if (review1 != null)
                {
                    // The second level gets its own pair of resource score values.
                    review1.MaxAndMinScore = VmBuss_Main_Res.TechEvaExp_Level2_MaxAndMinScore;
                    review1.PsysMinScore = VmBuss_Main_Res.TechEvaExp_Level2_PsysMinScore;
                }
                var review2 = prjFileInfo.TechArticlesList.FirstOrDefault(x => x.Title == VmBuss_Main_Res.TechEvaExp_Title3);
                if (review2 != null)
                {
                    // Two resource phrases in PSYS are replaced in turn; text without them is left
                    // as it was.
                    review2.PSYS = review2.PSYS.Replace(VmBuss_Main_Res.TechEvaExp_Level3_PSYS1, VmBuss_Main_Res.TechEvaExp_Level3_PSYS1_New);
                    review2.PSYS = review2.PSYS.Replace(VmBuss_Main_Res.TechEvaExp_Level3_PSYS2, VmBuss_Main_Res.TechEvaExp_Level3_PSYS2_New);
                }

            }

            // 2.配置更新到指定版本时--需要更新
            if (prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion == VmBuss_Main_Res.ConfigVersion_3_81 &&
                FormatHelper.SortIdxCompare(VmBuss_Main_Res.ConfigVersion_3_81,
                    prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion, false))
            {
                // Requires the configured version to equal the 3_81 resource exactly, and the
                // comparison with the current version to pass.
                var review = prjFileInfo.TechArticlesList.FirstOrDefault(x => x.FieldCode == VmBuss_Main_Res.TechEvaExp_3_81);
                if (review != null)
                {
                    // PfbzName becomes two resource lines joined by Environment.NewLine.
                    review.PfbzName = VmBuss_Main_Res.TechEvaExp_Title2_PfbzName_3_81 + Environment.NewLine +
                                   VmBuss_Main_Res.TechEvaExp_Title2_PfbzName_Append_3_81;
                }
            }

            // 3.当前配置的强制更新版本较低时
            if (prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion == VmBuss_Main_Res.ConfigVersion_3_82 &&
                prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 4.77m)
            {
                // Same article as the previous case, with a different appended line. Example:
                // CurrentMustUpdateVersion 4.76 is patched, while 4.77 is not.
                var review = prjFileInfo.TechArticlesList.FirstOrDefault(x => x.FieldCode == VmBuss_Main_Res.TechEvaExp_3_81);
                if (review != null)
                {
                    review.PfbzName = VmBuss_Main_Res.TechEvaExp_Title2_PfbzName_3_81 + Environment.NewLine +
                                      VmBuss_Main_Res.TechEvaExp_Title2_PfbzName_Append_3_82;
                }
            }

            // 4.当前配置的强制更新版本较低时
            if (prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion == VmBuss_Main_Res.ConfigVersion_3_8 &&
                prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 4.78m)
            {
                // The article is matched by its FileNodeNew value and renamed; the threshold here
                // is 4.78 instead of 4.77.
                var review = prjFileInfo.TechArticlesList.FirstOrDefault(x => x.FileNodeNew == VmBuss_Main_Res.TechEvaExp_3_81_2);
                if (review != null)
                {
                    review.FileNodeNew = VmBuss_Main_Res.TechEvaExp_3_83;
                }
            }

        }


    }
}
