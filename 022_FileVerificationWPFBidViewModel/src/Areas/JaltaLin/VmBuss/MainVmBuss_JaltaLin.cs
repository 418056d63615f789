/*
 * Supplies the base business class with the area-specific steps for loading, saving, importing and
 * upgrading a bidder file, working on a BidderFileInfo's project info list, project table list and
 * XML config. A rule repeated in LoadData, SaveProjectTable, SwitcherSave and AfterUpdate copies
 * two version cells into project infos: it applies to rows of the Global_ZbrInfo table whose
 * WebProSpecParamLimit cell is yes, and the targets are the infos named "byx78995_293565" and
 * "bjx78995_293822". Saving flows from SaveProjectInfo into SaveProjectTable, and both collect the
 * ids of edited infos and tables for the caller. ReadProjectDataFormFile lets the user pick a
 * package, unzips it, and rebuilds infos and tables from an engine template filled with the
 * package data. The upgrade hooks apply TxFileUpdate_JaltaLin steps and then regenerate the Word
 * documents through WordEditViewModel.
 */
using System;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Collections;
using System.Xml.XPath;
using Caliburn.Micro;
using FileVerification.Business;
using FileVerification.Business.DataManager;
using FileVerification.Business.Interface;
using FileVerification.Business.ProjectReuse;
using FileVerification.Business.TxFileUpdate.JaltaLin;
using FileVerification.Common;
using FileVerification.EnvironmentUtil;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using System.Windows.Forms;

namespace FileVerification.WPF.Bid.ViewModel.Areas.JaltaLin.VmBuss
{
    /// <summary>
    /// Holds no state of its own. Each method reads and writes the BidderFileInfo or
    /// ProjectEditInfo it is given, or the shared ProjectFileManager and WordEditViewModel
    /// instances.
    /// </summary>
    public class MainVmBuss_JaltaLin : MainVmBussBase
    {
        /// <summary>
        /// Only forwards the window manager and message box service to MainVmBussBase.
        /// </summary>
        public MainVmBuss_JaltaLin(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(windowManager, messageBoxService)
        {
        }

        /// <summary>
        /// Handles only UpdateType.VersionUpdate. The base upgrade runs first with its second
        /// argument false, and the bidder data is then re-read through ProjectFileManager so the
        /// in-memory file matches the upgraded archive. Any other update type returns false and
        /// leaves the file untouched.
        /// </summary>
        public override bool UpdateFile(BidderFileInfo prjFileInfo)
        {
            //福建等格式升级
            if (prjFileInfo.UpdateType == UpdateType.VersionUpdate)
            {
                UpgradeOldArchives(prjFileInfo, false);
                ProjectFileManager.Instance.ReadBidderData(prjFileInfo);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Loads in a fixed order: infos, tables, edit-column visibility, attachments, then the
        /// supplement flag. That last step also saves the config and clears every info's change
        /// flag, so the sync below starts from unflagged infos.
        /// </summary>
        public override void LoadData(BidderFileInfo bidderFile, bool isNewFile)
        {
            ProjectInfoManager.LoadProjectNumberData(bidderFile);
            ProjectTableManager.LoadProjectTableData(bidderFile);
            ProjectTableManager.SetProjectTableColShowInEdit(bidderFile);
            ProjectFileManager.Instance.LoadAttachmentFileData(bidderFile);
            LoadWordFilterRowVisibale(bidderFile);

            // 新建文件时，按表格中已修改的数据同步项目信息
            if (isNewFile)
            {
                var tables = bidderFile.ProjectTableList;
                var prjInfos = bidderFile.ProjectInfoList;
                // First throws InvalidOperationException when the file has no Global_ZbrInfo
                // table. Every row is visited, so when several rows qualify, the last one whose
                // value differs decides the info's final value.
                foreach (var t in tables.First(x => x.Name == StringResources.Global_ZbrInfo).TabRows)
                {
                    // A row qualifies when its cell equals Global_Yes exactly, or when its
                    // lowercased form equals Global_YesText. A null or empty cell never qualifies.
                    if (t.TabRows.Values.Any(x => x.Name == StringResources.ZgysValidate_WebProSpecParamLimit && !string.IsNullOrEmpty(x.Value) && (x.Value == StringResources.Global_Yes || x.Value.ToLower() == StringResources.Global_YesText)))
                    {
                        // Only a cell flagged as changed is copied. Example: a cell of "3" and an
                        // info value of "2" give an info value of "3" with its change flag
                        // cleared, so this copy is not counted as a pending edit. Equal values are
                        // left alone.
                        if (t.TabRows.Values.Any(x => x.Name == "当前项目使用方数据导入版本号" && x.IsValueChange))
                        {
                            // mod is null when the file has no info of that name, and this step is
                            // then skipped.
                            var mod = prjInfos.FirstOrDefault(x => x.Name == "byx78995_293565");
                            if (mod != null && mod.Value != t.TabRows.Values.Where(x => x.Name == "当前项目使用方数据导入版本号").Select(x => x.Value).FirstOrDefault())
                            {
                                mod.Value = t.TabRows.Values.Where(x => x.Name == "当前项目使用方数据导入版本号").Select(x => x.Value).FirstOrDefault();
                                mod.IsValueChange = false;
                            }
                        }

                        // Applies the same rule to the 当前CA证书适用范围定义版本号 cell, targeting the info
                        // "bjx78995_293822".
                        if (t.TabRows.Values.Any(x => x.Name == "当前CA证书适用范围定义版本号" && x.IsValueChange))
                        {
                            var mod = prjInfos.FirstOrDefault(x => x.Name == "bjx78995_293822");
                            if (mod != null && mod.Value != t.TabRows.Values.Where(x => x.Name == "当前CA证书适用范围定义版本号").Select(x => x.Value).FirstOrDefault())
                            {
                                mod.Value = t.TabRows.Values.Where(x => x.Name == "当前CA证书适用范围定义版本号").Select(x => x.Value).FirstOrDefault();
                                mod.IsValueChange = false;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
		/// 加载是否补充投标标识，保存配置并重置修改状态
		/// </summary>
		/// <param name="bidderFile">投标人文件信息</param>
		private void LoadWordFilterRowVisibale(BidderFileInfo bidderFile)
        {
            // When the file has no Global_IsSupplementTender info, IsSupplementTender keeps
            // whatever value it already had. Otherwise only an exact Global_Yes counts as true.
            ProjectNumberInfo supplementInfo = bidderFile.ProjectInfoList.FirstOrDefault(p => p.Name == StringResources.Global_IsSupplementTender);

            if (supplementInfo != null)
            {
                bidderFile.IsSupplementTender = supplementInfo.Value == StringResources.Global_Yes;
            }

            // The path is built by plain concatenation, so BaseDir must already end with a
            // separator. The config is saved on every load, not only when the flag changed.
            bidderFile.XElementConfig.Save(bidderFile.BaseDir + StringResources.ConfigFile_ConfigFile);
            // Clearing every flag makes freshly loaded values look unedited, so later saves report
            // only what is changed afterwards.
            foreach (ProjectNumberInfo info in bidderFile.ProjectInfoList)
            {
                info.IsValueChange = false;
            }
        }

        /// <summary>
        /// Returns false with all outputs empty when the dialog is cancelled, the chosen file no
        /// longer exists or unzipping fails. errorMsg is set only for a package that is neither
        /// network nor reference-engine type. On success unzipDir names the extraction folder,
        /// which this method leaves in place.
        /// </summary>
        public override bool ReadProjectDataFormFile(out ThreadSafeObservableCollection<ProjectNumberInfo> prjInfos, out ThreadSafeObservableCollection<ProjectTable> tables, out string unzipDir, out string errorMsg)
        {
            unzipDir = string.Empty;
            errorMsg = String.Empty;
            prjInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>();
            tables = new ThreadSafeObservableCollection<ProjectTable>();
            // The temp collections receive the template structure and the package data. Only
            // filtered or mapped results are placed in the outputs.
            var prjInfosTemp = new ThreadSafeObservableCollection<ProjectNumberInfo>();
            var tablesTemp = new ThreadSafeObservableCollection<ProjectTable>();
            var tbValidList = new ThreadSafeObservableCollection<ValidateInfo>();
            var selectList = new ThreadSafeObservableCollection<SelectInfo>();
            var fileDialog = new OpenFileDialog();
            fileDialog.Filter = StringResources.ProjectReuse_FileFilter;
            if (fileDialog.ShowDialog() == DialogResult.OK)
            {
                List<TableValidate> gcfs = new List<TableValidate>();
                var filePath = fileDialog.FileName;
                if (System.IO.File.Exists(filePath))
                {
                    //1.解析获取的包文件
                    var ext = Path.GetExtension(filePath).ToLower();
                    var packageXmlFile = "";
                    var checkConfigXmlFile = "";
                    var tenderFileXmlPath = "";
                    // A new GUID per call gives each import its own extraction folder under the
                    // application base directory, so repeated imports do not collide.
                    var tempFolder = AppDomain.CurrentDomain.BaseDirectory + StringResources.ProjectReuse_TempFolder + Guid.NewGuid().ToString() + StringResources.Global_FileSeparater;
                    if (ZipHelper.UnZipFiles(filePath, tempFolder, false, ""))
                    {
                        unzipDir = tempFolder;
                        bool isNetwork = false;
                        bool isProRefEngine = false;
                        // Matching is done on the lowercased extension. An extension without a
                        // case leaves both flags false and ends in the format error below.
                        switch (ext)
                        {
                            case StringResources.Global_FileExtension_Bpjg:
                            case StringResources.Global_FileExtension_Sbhzdb:
                                // The package's own tender config is read only to learn its
                                // package type. The path is replaced below by the template config
                                // once the type is known.
                                tenderFileXmlPath = tempFolder + StringResources.ProjectReuse_TenderFileConfig;
                                var packageType = XmlHelper.GetXmlAttributeValue(XDocument.Load(tenderFileXmlPath).Root, StringResources.Global_FilePackageType);
                                // Network type accepts the string constant or the enum name
                                // TenderFileType. Reference-engine type accepts two engine
                                // constants or the enum name TenderFileEvaluation.
                                isNetwork = (packageType == StringResources.StPackageType_TenderFileType || packageType == TemplateFileType.TenderFileType.ToString());
                                isProRefEngine = (packageType == StringResources.Global_ProjectEvaluationEngine || packageType == StringResources.Global_ProjectReferenceEngive || packageType == TemplateFileType.TenderFileEvaluation.ToString());
                                // Only this branch sets checkConfigXmlFile, which later serves as
                                // the data source in place of a package XML.
                                checkConfigXmlFile = tempFolder + StringResources.ProjectReuse_CheckConfigFile;
                                break;
                            case StringResources.Global_FileExtension_Gzbp:
                                // Gzbp packages can only be network type. The first file in the
                                // package folder with the package extension is read, and its
                                // version attribute must contain Global_EbiderParaVersion.
                                packageXmlFile = Directory.GetFiles(tempFolder + StringResources.ProjectReuse_PackageFolder).Where(p => p.ToLower().EndsWith(StringResources.Global_FileExtension_Package)).FirstOrDefault();
                                var root = XDocument.Load(packageXmlFile).Element(StringResources.Global_PackageFileInfo);
                                isNetwork = root != null && XmlHelper.GetXmlAttributeValue(root, StringResources.VmBuss_Version).Contains(StringResources.Global_EbiderParaVersion);
                                break;
                            case StringResources.Global_FileExtension_Gzbt:
                                // Gzbt packages use the same version test, but a match counts as a
                                // reference-engine package.
                                packageXmlFile = Directory.GetFiles(tempFolder + StringResources.ProjectReuse_TenderFileFolder).Where(p => p.ToLower().EndsWith(StringResources.Global_FileExtension_TenderPackage)).FirstOrDefault();
                                root = XDocument.Load(packageXmlFile).Element(StringResources.Global_PackageFileInfo);
                                isProRefEngine = root != null && XmlHelper.GetXmlAttributeValue(root, StringResources.VmBuss_Version).Contains(StringResources.Global_EbiderParaVersion);
                                break;
                        }

                        if (!isNetwork && !isProRefEngine)
                        {
                            errorMsg = StringResources.ProjectReuse_FormatErrorTip;
                            return false;
                        }

                        if (isNetwork)
                        {
                            //3.获取网完清标软件/自定义方案中的config.xml配置文件
                            tenderFileXmlPath = Path.Combine(ConfigInfoManager.PrepareFileTemplateFile(StringResources.Global_NetworkEngine, "", ProjectFileManager.CurrentBidderFileInfo.UpdateVersionInfo.CurrentUpdateVersion), StringResources.ConfigFile_ConfigFile);
                        }
                        else if (isProRefEngine)
                        {
                            tenderFileXmlPath = Path.Combine(ConfigInfoManager.PrepareFileTemplateFile(StringResources.Global_ProjectReferenceEngineTemplate, "", ProjectFileManager.CurrentBidderFileInfo.UpdateVersionInfo.CurrentUpdateVersion), StringResources.ConfigFile_ConfigFile);
                        }

                        if (!string.IsNullOrEmpty(tenderFileXmlPath))
                        {
                            // Infos and tables are first built from the template, collecting
                            // validation entries in tbValidList. The returned XDocument is reused
                            // for the selection query below.
                            XDocument xDoc = ProjectReuseManager.ProjectInfosBuild(prjInfosTemp, tbValidList, tenderFileXmlPath);
                            ProjectReuseManager.ProjectTablesBuild(tablesTemp, tbValidList, gcfs, xDoc);

                            //5.读取数据
                            if (!string.IsNullOrEmpty(packageXmlFile))
                            {
                                var root = XDocument.Load(packageXmlFile);
                                ProjectReuseManager.ProjectInfoCmpt(prjInfosTemp, tbValidList, root);
                                ProjectReuseManager.ProjectTableFieldCmpt(tablesTemp, root, true);
                            }
                            else if (!string.IsNullOrEmpty(checkConfigXmlFile))
                            {
                                ProjectInfoManager.GetAllModel(checkConfigXmlFile, prjInfosTemp);
                                ProjectInfoManager.GetProjectTableList(checkConfigXmlFile, tablesTemp);
                            }

                            //6.从config.xml中获取选择项，恢复选择记录
                            var valNeedSelTabs = xDoc.XPathSelectElements("/FileVerification/Validate/Tabel[(@IsNeedSelTab=\"1\")]").ToList();
                            if (valNeedSelTabs != null && valNeedSelTabs.Count > 0)
                            {
                                ProjectReuseManager.SelectListUpdate(selectList, valNeedSelTabs);
                            }

                            if (isProRefEngine)
                            {
                                // For reference-engine packages, only infos that carry a value are
                                // kept, and the accept-consortium info is always excluded. Each
                                // kept value is normalized by FormatProjectInfoValue.
                                prjInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>(prjInfosTemp.Where(p => !string.IsNullOrEmpty(p.Value) && p.Name != StringResources.ProjectTableGridViewCol_IsAcceptConsortium).ToList());
                                foreach (var item in prjInfos)
                                {
                                    ProjectReuseManager.FormatProjectInfoValue(item);
                                }

                                // Tables without rows are dropped, and a null TabRows is treated
                                // like an empty one.
                                tables = new ThreadSafeObservableCollection<ProjectTable>(tablesTemp.Where(t => t.TabRows != null && t.TabRows.Count > 0).ToList());

                                //7.处理多行的表格数据（比如评分办法、信用信誉办法中下面的子表格）的值设置
                                foreach (var item in tables)
                                {
                                    // Every kept table shows its selection column and every row
                                    // starts selected. PrjTable links each row back to its table
                                    // before its cells are formatted.
                                    item.IsShowSelect = true;
                                    foreach (var m in item.TabRows)
                                    {
                                        m.IsSelected = true;
                                        m.PrjTable = item;
                                        foreach (var c in m.TabRows.Values)
                                        {
                                            ProjectReuseManager.FormatProjectSpecializedInfoValue(c);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Network packages are mapped by field name using
                                // ProjReuse_SameFieldMapper.json in the application base
                                // directory. Without that file the outputs stay empty, yet the
                                // method still returns true.
                                var srcTablePath = AppDomain.CurrentDomain.BaseDirectory + "\\ProjReuse_SameFieldMapper.json";
                                if (System.IO.File.Exists(srcTablePath))
                                {
                                    // Receives the output prjInfos together with the
                                    // template-built prjInfosTemp. The returned map pairs field
                                    // names that are treated as the same field.
                                    var sameFieldNameMaper = ProjectReuseManager.GetSameWordFieldName(prjInfos, prjInfosTemp, srcTablePath);

                                    //获取原始表格和内存中表格的不同项保存的差异数据。
                                    ThreadSafeObservableCollection<ProjectTable> basePtTables =
                                        new ThreadSafeObservableCollection<ProjectTable>(JsonHelper.Deserialize<List<ProjectTable>>(JsonHelper.Serialize(ProjectFileManager.CurrentBidderFileInfo.ProjectTableList.ToList())));
                                    // Each copy keeps its table definition but no rows, and a null
                                    // row list becomes an empty one. This gives
                                    // ProjectTableMapperDic empty targets shaped like the open
                                    // file's tables.
                                    foreach (ProjectTable p in basePtTables)
                                    {
                                        if (p.TabRows != null)
                                        {
                                            p.TabRows.Clear();
                                        }
                                        else
                                        {
                                            p.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                                        }
                                    }

                                    // Fills the output tables from tablesTemp through the name
                                    // map, using the row-less copies as templates.
                                    ProjectReuseManager.ProjectTableMapperDic(tables, tablesTemp, sameFieldNameMaper, basePtTables);
                                }
                            }
                        }

                        // Visibility of the returned infos is set against the currently open file,
                        // the same file whose version chose the template.
                        ProjectInfoManager.SetProjectInfoVisible(ProjectFileManager.CurrentBidderFileInfo, prjInfos);
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Writes the edited tables into the file first: specTables when given, otherwise every
        /// table in projectEditInfo. The version sync then runs over the saved Global_ZbrInfo
        /// table. The returned list holds only ids of infos changed by that sync, never table ids.
        /// </summary>
        public override List<string> SaveProjectTable(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo, IList<ProjectTable> specTables = null)
        {
            IList<ProjectTable> allTables = specTables != null ? specTables : projectEditInfo.AllProjectTableList;
            List<string> editPrjInfoIds = new List<string>();
            prjFileInfo.SaveEditProjectTable(allTables);

            var tables = prjFileInfo.ProjectTableList;
            var prjInfos = prjFileInfo.ProjectInfoList;
            // The sync runs only when an edited Global_ZbrInfo table is flagged as changed. It
            // then reads the file's own table, which must exist or First throws.
            if (allTables.Any(x => x.Name == StringResources.Global_ZbrInfo && x.IsValueChange))
            {
                foreach (var t in tables.First(x => x.Name == StringResources.Global_ZbrInfo).TabRows)
                {
                    if (t.TabRows.Values.Any(x => x.Name == StringResources.ZgysValidate_WebProSpecParamLimit && !string.IsNullOrEmpty(x.Value) && (x.Value == StringResources.Global_Yes || x.Value.ToLower() == StringResources.Global_YesText)))
                    {
                        if (t.TabRows.Values.Any(x => x.Name == "当前项目使用方数据导入版本号" && x.IsValueChange))
                        {
                            var mod = prjInfos.FirstOrDefault(x => x.Name == "byx78995_293565");
                            if (mod != null && mod.Value != t.TabRows.Values.Where(x => x.Name == "当前项目使用方数据导入版本号").Select(x => x.Value).FirstOrDefault())
                            {
                                mod.Value = t.TabRows.Values.Where(x => x.Name == "当前项目使用方数据导入版本号").Select(x => x.Value).FirstOrDefault();
                                mod.IsValueChange = false;
                                // Recording the id lets SaveProjectInfo report the synced info as
                                // edited, even though its change flag was just cleared.
                                editPrjInfoIds.Add(mod.Id);
                            }
                        }

                        if (t.TabRows.Values.Any(x => x.Name == "当前CA证书适用范围定义版本号" && x.IsValueChange))
                        {
                            var mod = prjInfos.FirstOrDefault(x => x.Name == "bjx78995_293822");
                            if (mod != null && mod.Value != t.TabRows.Values.Where(x => x.Name == "当前CA证书适用范围定义版本号").Select(x => x.Value).FirstOrDefault())
                            {
                                mod.Value = t.TabRows.Values.Where(x => x.Name == "当前CA证书适用范围定义版本号").Select(x => x.Value).FirstOrDefault();
                                mod.IsValueChange = false;
                                editPrjInfoIds.Add(mod.Id);
                            }
                        }
                    }
                }
            }

            return editPrjInfoIds;
        }

        /// <summary>
        /// Infos are saved first, then the Word templates are reloaded if needed, then the tables
        /// are saved and their sync-edited info ids are appended. editTableIds lists each changed
        /// table once, read from the IsValueChange flags on the edit copies after the save.
        /// </summary>
        public override void SaveProjectInfo(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo, out List<string> editPrjInfoIds, out List<string> editTableIds)
        {
            editPrjInfoIds = new List<string>();
            editTableIds = new List<string>();

            var editPrjInfos = prjFileInfo.SaveEditProjectNumberInfo(projectEditInfo.AllProjectNumberList);
            editPrjInfoIds.AddRange(editPrjInfos);

            // Templates are reloaded in the file, and then in the Word editor, only for the
            // catalog ids the edit marked. With none marked, neither step runs.
            if (projectEditInfo.NeedReloadWordCatalogIds.Count > 0)
            {
                ProjectFileManager.Instance.ReloadWordTemplateList(prjFileInfo);
                ViewModelExtensions.GetVM<WordEditViewModel>().LoadWordTemplateList(projectEditInfo.NeedReloadWordCatalogIds);
            }

            var editTableInfos = SaveProjectTable(prjFileInfo, projectEditInfo);
            editPrjInfoIds.AddRange(editTableInfos);
            editTableIds.AddRange(projectEditInfo.AllProjectTableList.Where(t => t.IsValueChange).Select(t => t.Id).Distinct().ToList());
        }

        /// <summary>
        /// Has two branches keyed by markId. VmBuss_Address pushes changed addresses into the edit
        /// tables, and VmBuss_BidderInfo runs the version sync on the file's own lists. Any other
        /// markId does nothing.
        /// </summary>
        public override void SwitcherSave(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo, string markId)
        {
            if (markId == StringResources.VmBuss_Address)
            {
                var prjTables = projectEditInfo.AllProjectTableList;
                var pmNumberList = projectEditInfo.AllProjectNumberList;
                string bjValue = "",
                    zbValue = "";
                // Only an address info flagged as changed is used. Otherwise its value stays empty
                // and the matching cells below are left untouched.
                var bid = pmNumberList.FirstOrDefault(p => p.Name == StringResources.ZgysValidate_BidAgencyAddress && p.IsValueChange);
                if (bid != null)
                {
                    bjValue = bid.Value;
                }

                var zb = pmNumberList.FirstOrDefault(p => p.Name == StringResources.ZgysValidate_Addr && p.IsValueChange);
                if (zb != null)
                {
                    zbValue = zb.Value;
                }

                if (prjTables != null)
                {
                    var work = prjTables.FirstOrDefault(p => p.Name == StringResources.AjaxFileVerHandler_WorkerInfo);
                    if (work != null)
                    {
                        // Only the first row whose specified-requirement cell is Global_Checked is
                        // updated. Example: a changed agency address "A" with an unchanged Addr
                        // gives special-requirement content "A", while the unit cell keeps its
                        // value.
                        var row = work.TabRows.FirstOrDefault(p => p.TabRows.Values.Any(y => y.Name == StringResources.ProjectReuse_ZgysWorkerSpecifiedRequirement && y.Value == StringResources.Global_Checked));
                        if (row != null)
                        {
                            if (!string.IsNullOrEmpty(bjValue))
                            {
                                var projInfo = row.TabRows.Values.FirstOrDefault(p => p.Name == StringResources.ProjectReuse_ZgysWorkerSpecialRequirementContent);
                                if (projInfo != null && projInfo.Value != bjValue)
                                {
                                    projInfo.Value = bjValue;
                                }
                            }

                            if (!string.IsNullOrEmpty(zbValue))
                            {
                                var projInfo = row.TabRows.Values.FirstOrDefault(p => p.Name == StringResources.ProjectReuse_ZgysWorkerUnit);
                                if (projInfo != null && projInfo.Value != zbValue)
                                {
                                    projInfo.Value = zbValue;
                                }
                            }
                        }
                    }

                    // The consult table gets the same two target cells as the worker table, with
                    // its row chosen by its own checked description cell.
                    var engine = prjTables.FirstOrDefault(p => p.Name == StringResources.ProjectReuse_ZgysConsultTenderFileAndTender);
                    if (engine != null)
                    {
                        var row = engine.TabRows.FirstOrDefault(p => p.TabRows.Values.Any(y => y.Name == StringResources.ProjectReuse_ZgysConsultTenderFileAndTenderDesc && y.Value == StringResources.Global_Checked));
                        if (row != null)
                        {
                            if (!string.IsNullOrEmpty(bjValue))
                            {
                                var projInfo = row.TabRows.Values.FirstOrDefault(p => p.Name == StringResources.ProjectReuse_ZgysWorkerSpecialRequirementContent);
                                if (projInfo != null && projInfo.Value != bjValue)
                                {
                                    projInfo.Value = bjValue;
                                }
                            }

                            if (!string.IsNullOrEmpty(zbValue))
                            {
                                var projInfo = row.TabRows.Values.FirstOrDefault(p => p.Name == StringResources.ProjectReuse_ZgysWorkerUnit);
                                if (projInfo != null && projInfo.Value != zbValue)
                                {
                                    projInfo.Value = zbValue;
                                }
                            }
                        }
                    }
                }
            }

            // Unlike the other sync copies, this one leaves the info's change flag set and records
            // no ids. It does nothing when the table list is null or has no Global_ZbrInfo table.
            if (markId == StringResources.VmBuss_BidderInfo)
            {
                var tables = prjFileInfo.ProjectTableList;
                var prjInfos = prjFileInfo.ProjectInfoList;
                if (tables != null)
                {
                    if (tables.Any(x => x.Name == StringResources.Global_ZbrInfo))
                    {
                        foreach (var t in tables.First(x => x.Name == StringResources.Global_ZbrInfo).TabRows)
                        {
                            if (t.TabRows.Values.Any(x => x.Name == StringResources.ZgysValidate_WebProSpecParamLimit && !string.IsNullOrEmpty(x.Value) && (x.Value == StringResources.Global_Yes || x.Value.ToLower() == StringResources.Global_YesText)))
                            {
                                if (t.TabRows.Values.Any(x => x.Name == "当前项目使用方数据导入版本号" && x.IsValueChange))
                                {
                                    var mod = prjInfos.FirstOrDefault(x => x.Name == "byx78995_293565");
                                    if (mod != null && mod.Value != t.TabRows.Values.Where(x => x.Name == "当前项目使用方数据导入版本号").Select(x => x.Value).FirstOrDefault())
                                    {
                                        mod.Value = t.TabRows.Values.Where(x => x.Name == "当前项目使用方数据导入版本号").Select(x => x.Value).FirstOrDefault();
                                    }
                                }

                                if (t.TabRows.Values.Any(x => x.Name == "当前CA证书适用范围定义版本号" && x.IsValueChange))
                                {
                                    var mod = prjInfos.FirstOrDefault(x => x.Name == "bjx78995_293822");
                                    if (mod != null && mod.Value != t.TabRows.Values.Where(x => x.Name == "当前CA证书适用范围定义版本号").Select(x => x.Value).FirstOrDefault())
                                    {
                                        mod.Value = t.TabRows.Values.Where(x => x.Name == "当前CA证书适用范围定义版本号").Select(x => x.Value).FirstOrDefault();
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Follows the same sequence as SaveProjectInfo, but no ids are handed back: infos are
        /// saved, the Word templates are reloaded if needed, then the tables are saved with the
        /// version sync.
        /// </summary>
        public override void SaveProjectReuseInfo(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo)
        {
            var editPrjInfoIds = prjFileInfo.SaveEditProjectNumberInfo(projectEditInfo.AllProjectNumberList);

            if (projectEditInfo.NeedReloadWordCatalogIds.Count > 0)
            {
                ProjectFileManager.Instance.ReloadWordTemplateList(prjFileInfo);
                ViewModelExtensions.GetVM<WordEditViewModel>().LoadWordTemplateList(projectEditInfo.NeedReloadWordCatalogIds);
            }

            var editTableIds = SaveProjectTable(prjFileInfo, projectEditInfo);
        }

        /// <summary>
        /// Looks in the VmBuss_ValidateZbk subfolder, joined by plain concatenation, so fileFolder
        /// must end with a separator. A file whose upper-cased path contains VmBuss_EbidZip after
        /// position 0 is returned first; otherwise the first file matching the VmBuss_PkgZip
        /// pattern is returned. The result is null when the folder exists but nothing matches, and
        /// an empty string when the folder is missing.
        /// </summary>
        public static string GetZbXmlFile(string fileFolder)
        {
            if (Directory.Exists(fileFolder + StringResources.VmBuss_ValidateZbk))
            {
                foreach (var name in Directory.EnumerateFiles(fileFolder + StringResources.VmBuss_ValidateZbk))
                {
                    if (name.ToUpper().LastIndexOf(StringResources.VmBuss_EbidZip) > 0)
                    {
                        return name;
                    }
                }

                return Directory.EnumerateFiles(fileFolder + StringResources.VmBuss_ValidateZbk, StringResources.VmBuss_PkgZip).FirstOrDefault();
            }

            return "";
        }

        /// <summary>
        /// Values from the tender XML overwrite infos with the same name. Infos missing from the
        /// tender data keep their values, and tender entries with no matching info are ignored. A
        /// null ProjectInfoList becomes an empty list, so nothing is copied.
        /// </summary>
        public override void ImportTenderData(XmlDocument zbXml, BidderFileInfo currentPrjFile)
        {
            List<ProjectNumberInfo> tfiles = ProjectInfoManager.GetTenderFileInfo(zbXml, currentPrjFile.ValidateList);
            if (currentPrjFile.ProjectInfoList == null)
            {
                currentPrjFile.ProjectInfoList = new ThreadSafeObservableCollection<ProjectNumberInfo>();
            }

            foreach (var bidInfo in currentPrjFile.ProjectInfoList)
            {
                var td = tfiles.FirstOrDefault(p => p.Name == bidInfo.Name);
                if (td != null)
                {
                    bidInfo.Value = td.Value;
                }
            }

            // A missing accept-consortium info is left as it is.
            var isAccept = currentPrjFile.ProjectInfoList.FirstOrDefault(p => p.Name == StringResources.ProjectTableGridViewCol_IsAcceptConsortium);
            // When consortium is not accepted, the info is hidden and blanked. When it is
            // accepted, a Global_ZbrInfoCode table with 2 rows gives Global_Yes, while 1 row or no
            // such table gives Global_No.
            if (isAccept != null && !currentPrjFile.IsAcceptConsortium)
            {
                isAccept.IsHide = true;
                isAccept.Value = "";
            }
            else if (isAccept != null)
            {
                isAccept.IsHide = false;
                if (currentPrjFile.ProjectTableList.Any(t => t.Code == StringResources.Global_ZbrInfoCode && t.TabRows != null && t.TabRows.Count > 1))
                {
                    isAccept.Value = StringResources.Global_Yes;
                }
                else
                {
                    isAccept.Value = StringResources.Global_No;
                }
            }

            //导入投标人信息需要将附件表格加进表单
            currentPrjFile.AttachmentFileTableId = currentPrjFile.XElementConfig.Elements(StringResources.VmBuss_TenderFile).FirstOrDefault(t => t.Attribute(StringResources.Global_NameAttr) != null && t.Attribute(StringResources.Global_NameAttr).Value == StringResources.Global_FileInfo).Attribute(StringResources.Global_Id).Value;
            // The data XML is created only after all imported values and the attachment table id
            // are set.
            ProjectFileManager.Instance.CreateDataXml(currentPrjFile);
        }

        /// <summary>
        /// Applies two upgrade steps in ascending order, 1.23 then 1.32, each gated by
        /// FormatHelper.SortIdxCompare against the file's CurrentUpdateVersion and
        /// ConfigUpdateVersion. The gates are checked separately, so one call can run both steps.
        /// Each step rewrites the file through TxFileUpdate_JaltaLin and then regenerates every
        /// Word document.
        /// </summary>
        public override void AfterUpdateDY(BidderFileInfo prjFileInfo)
        {
            //小于当前发布版本,且配置文件版本比当前版本
            if (FormatHelper.SortIdxCompare("1.23", prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion, false) && FormatHelper.SortIdxCompare(prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion, "1.23", true))
            {
                //根据升级文件数据更新投标人文件
                TxFileUpdate_JaltaLin.UpdateBidTx_1_23(prjFileInfo);
                var wordModel = ViewModelExtensions.GetVM<WordEditViewModel>();
                wordModel.UpdateAllWord(true, null);
            }

            //小于当前发布版本,且配置文件版本比当前版本
            if (FormatHelper.SortIdxCompare("1.32", prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion, false) && FormatHelper.SortIdxCompare(prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion, "1.32", false))
            {
                //根据升级文件数据更新投标人文件
                TxFileUpdate_JaltaLin.UpdateBidTx_1_32(prjFileInfo);
                var wordModel = ViewModelExtensions.GetVM<WordEditViewModel>();
                wordModel.UpdateAllWord(true, null);
            }
        }

        /// <summary>
        /// Runs only when ConfigMustUpdateVersion is at most 2.22, since new Decimal(2.22) yields
        /// 2.22m. Example: 2.21 runs, while 2.3 is skipped.
        /// </summary>
        public override void AfterUpdate(BidderFileInfo prjFileInfo)
        {
            if (prjFileInfo.UpdateVersionInfo.ConfigMustUpdateVersion <= new Decimal(2.22))
            {
                var tables = prjFileInfo.ProjectTableList;
                var prjInfos = prjFileInfo.ProjectInfoList;
                // This copy of the version sync ignores change flags and copies both version cells
                // whenever they differ. It still requires a Global_ZbrInfo table, or First throws.
                foreach (var t in tables.First(x => x.Name == StringResources.Global_ZbrInfo).TabRows)
                {
                    if (t.TabRows.Values.Any(x => x.Name == StringResources.ZgysValidate_WebProSpecParamLimit && !string.IsNullOrEmpty(x.Value) && (x.Value == StringResources.Global_Yes || x.Value.ToLower() == StringResources.Global_YesText)))
                    {
                        if (t.TabRows.Values.Any(x => x.Name == "当前项目使用方数据导入版本号"))
                        {
                            var mod = prjInfos.FirstOrDefault(x => x.Name == "byx78995_293565");
                            if (mod != null && mod.Value != t.TabRows.Values.Where(x => x.Name == "当前项目使用方数据导入版本号").Select(x => x.Value).FirstOrDefault())
                            {
                                mod.Value = t.TabRows.Values.Where(x => x.Name == "当前项目使用方数据导入版本号").Select(x => x.Value).FirstOrDefault();
                                mod.IsValueChange = false;
                            }
                        }

                        if (t.TabRows.Values.Any(x => x.Name == "当前CA证书适用范围定义版本号"))
                        {
                            var mod = prjInfos.FirstOrDefault(x => x.Name == "bjx78995_293822");
                            if (mod != null && mod.Value != t.TabRows.Values.Where(x => x.Name == "当前CA证书适用范围定义版本号").Select(x => x.Value).FirstOrDefault())
                            {
                                mod.Value = t.TabRows.Values.Where(x => x.Name == "当前CA证书适用范围定义版本号").Select(x => x.Value).FirstOrDefault();
                                mod.IsValueChange = false;
                            }
                        }
                    }
                }

                // The 2.21 transform runs after the infos have been synced.
                TxFileUpdate_JaltaLin.UpdateBidTx_2_21(prjFileInfo);

                // The current Word document is reloaded before field text is prepared and all
                // documents are regenerated, so the refresh comes after the transform.
                var mode = ViewModelExtensions.GetVM<WordEditViewModel>();
                mode.RoloadCurrentDocument();
                mode.WordEditBuss.PrepareWordFieldText(prjFileInfo);
                mode.UpdateAllWord(true, null);
            }
        }
    }
}
