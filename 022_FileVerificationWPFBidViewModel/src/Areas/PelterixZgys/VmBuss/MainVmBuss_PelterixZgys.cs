/*
 * Business logic behind the bid-file view model for this area, built on MainVmBussBase: it
 * upgrades old project files, loads a file's data, imports reusable values from an earlier tender
 * package, saves edits and pulls data from a tender XML. Most methods take a BidderFileInfo and
 * pass it to static or singleton managers such as ProjectFileManager, ProjectInfoManager and
 * ProjectTableManager, which read and write its XML. The reuse import also reads
 * ProjectFileManager.CurrentBidderFileInfo to choose a template version and to set visibility.
 * After a version upgrade, AfterUpdateDY runs the per-version transforms from TxFileUpdateBid1 in
 * ascending order.
 */
using Caliburn.Micro;
using FileVerification.Business;
using FileVerification.Business.DataManager;
using FileVerification.Business.Interface;
using FileVerification.Business.ProjectReuse;
using TxFileUpdate_PelterixZgys = FileVerification.Business.TxFileUpdate.BidUpdates1.TxFileUpdateBid1;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;

namespace FileVerification.WPF.Bid.ViewModel.Areas.PelterixZgys.VmBuss
{
    /// <summary>
    /// Keeps no fields of its own. Each override works on the BidderFileInfo it is given or on the
    /// managers' shared state.
    /// </summary>
    public class MainVmBuss_PelterixZgys : MainVmBussBase
    {
        /// <summary>
        /// Only forwards the window manager and message box service to the base class.
        /// </summary>
        public MainVmBuss_PelterixZgys(IWindowManager windowManager, IMessageBoxService messageBoxService):base(windowManager,messageBoxService)
        {

        }
        /// <summary>
        /// 升级当前版本的Xml文件 
        /// </summary>
        public override bool UpdateFile(BidderFileInfo prjFileInfo)
        {
            // Only UpdateType.VersionUpdate is handled here. Returning false tells the caller that
            // nothing was upgraded or re-read.
            if (prjFileInfo.UpdateType == UpdateType.VersionUpdate)
            {
                // The upgrade runs before the re-read, so ReadBidderData loads the upgraded file
                // rather than the old one.
                UpgradeOldArchives(prjFileInfo, false);
                ProjectFileManager.Instance.ReadBidderData(prjFileInfo);
                return true;
            }
            return false;
        }
        /// <summary>
        /// The order matters: column visibility is set after the table data is loaded, and the
        /// supplement-tender flag is read last because it looks up "ConType" in the loaded project
        /// info list.
        /// </summary>
        public override void LoadData(BidderFileInfo bidderFile, bool isNewFile)
        {
            ProjectInfoManager.LoadProjectNumberData(bidderFile);
            ProjectTableManager.LoadProjectTableData(bidderFile);
            ProjectTableManager.SetProjectTableColShowInEdit(bidderFile);
            ProjectFileManager.Instance.LoadAttachmentFileData(bidderFile);
            RefreshSupplementTenderState(bidderFile);
        }
        /// <summary>
        /// If there is no "ConType" entry, IsSupplementTender is left as it was. "1" sets it true
        /// and any other value, including empty, sets it false. ImportTenderData writes "1" or "0"
        /// into this same entry.
        /// </summary>
        private void RefreshSupplementTenderState(BidderFileInfo bidderFile)
        {
            ProjectNumberInfo projectNumberInfo = bidderFile.ProjectInfoList.FirstOrDefault(p => p.Name == "ConType");
            if (projectNumberInfo != null)
                if (projectNumberInfo.Value == "1")
                    bidderFile.IsSupplementTender = true;
                else
                    bidderFile.IsSupplementTender = false;
            //因为修改了之前的数据，又为了让文件不显示变更，在这里的Xml重新保存并设置IsValueChange = false，保存Xml，因为加载文件的时候程序那边会默认保存Xml。
            bidderFile.XElementConfig.Save(bidderFile.BaseDir + Define.PrjTempFileName);
            // This runs after the save, so the flags describe the XML just written.
            foreach (var item in bidderFile.ProjectInfoList)
            {
                item.IsValueChange = false;
            }
        }
        /// <summary>
        /// On every return path the out collections are non-null and the strings are non-null. The
        /// method returns false when the dialog is cancelled, the file is missing or the unzip
        /// fails, with errorMsg left empty. It also returns false when the package is not a tender
        /// package, and only then is errorMsg set.
        /// </summary>
        public override bool ReadProjectDataFormFile(out ThreadSafeObservableCollection<ProjectNumberInfo> prjInfos, out ThreadSafeObservableCollection<ProjectTable> tables, out string unzipDir, out string errorMsg)
        {
            unzipDir = string.Empty;
            errorMsg = string.Empty;

            // The out collections are assigned before any early return, so callers never get null
            // ones.
            prjInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>();
            tables = new ThreadSafeObservableCollection<ProjectTable>();

            ThreadSafeObservableCollection<ProjectNumberInfo> sourcePrjInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>();
            ThreadSafeObservableCollection<ProjectTable> sourcePrjTables = new ThreadSafeObservableCollection<ProjectTable>();

            ThreadSafeObservableCollection<ValidateInfo> validateInfos = new ThreadSafeObservableCollection<ValidateInfo>();
            ThreadSafeObservableCollection<SelectInfo> selectInfos = new ThreadSafeObservableCollection<SelectInfo>();


            OpenFileDialog openFileDialog = new OpenFileDialog();
            // The dialog allows .xml, but the switch below has no ".xml" case. Such a file leaves
            // isTender false and ends in the error message.
            openFileDialog.Filter = "复用文件(*.Xml,*.ibt,*.ibtx)|*.Xml;*.ibt;*.ibtx";
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                List<TableValidate> tableValidates = new List<TableValidate>();

                string originalPath = openFileDialog.FileName;
                if (File.Exists(originalPath))
                {
                    string extension = Path.GetExtension(originalPath).ToLower();
                    string localZbXmlFile = "";
                    string localZbXmlFile_TEN = "";
                    string fileBuleXmlPath = "";
                    // A fresh GUID folder under the app's user temp directory keeps repeated
                    // imports from overwriting each other's extracted files. The caller gets this
                    // folder through unzipDir.
                    string newFilePath = AppDomain.CurrentDomain.BaseDirectory + Define.UserTempDir + Guid.NewGuid().ToString() + @"\";
                    if (ZipHelper.UnZipFiles(originalPath, newFilePath, false))
                    {
                        // unzipDir is only set after a successful unzip.
                        unzipDir = newFilePath;
                        bool isTender = false;
                        switch (extension)
                        {
                            case ".catalog":
                            case ".ibt":

                                fileBuleXmlPath = newFilePath + Define.PrjTempFileName;
                                // For .ibt packages, the PRJ_STEP attribute on the root of the
                                // extracted project XML decides whether this is a tender package.
                                // ZBFile and GcszxttsFile both count.
                                string prjStep = XmlHelper.GetXmlAttributeValue(XDocument.Load(fileBuleXmlPath).Root, Define.PRJ_STEP);
                                isTender = prjStep == TemplateFileType.ZBFile.ToString() || prjStep == TemplateFileType.GcszxttsFile.ToString();
                                localZbXmlFile_TEN = newFilePath + Define.AttachmentTENPrefix + "_" + Define.PRJ_XML_SIGN2;
                                break;
                            case ".ibtx":
                                // Takes the first file under the ZxltsCatalog subfolder whose
                                // lower-cased path ends with PRJ_XML_SIGN2. Only the path is
                                // lower-cased, not the suffix.
                                localZbXmlFile = Directory.GetFiles(newFilePath + "\\ZxltsCatalog").Where(x => x.ToLower().EndsWith(Define.PRJ_XML_SIGN2)).FirstOrDefault();
                                XElement root = XDocument.Load(localZbXmlFile).Element("root");
                                // The package counts as a tender only if a "root" element exists
                                // and its zzzt attribute contains 投标.
                                isTender = root != null && XmlHelper.GetXmlAttributeValue(root, "zzzt").Contains("投标");
                                break;
                        }
                        if (!isTender)
                        {
                            errorMsg = "当前版本要求您选择类型为投标且上传中标人或投标文件！";
                            return false;
                        }

                        if (isTender)
                        {
                            // The blueprint path from the package is replaced by the ZB template
                            // for the current file's update version. Structure and validations
                            // therefore come from that template, and only the values come from the
                            // uploaded package.
                            fileBuleXmlPath = Path.Combine(ConfigInfoManager.PrepareFileTemplateFile(TemplateFileType.ZBFile.ToString(), "", ProjectFileManager.CurrentBidderFileInfo.UpdateVersionInfo.CurrentUpdateVersion), Define.PrjTempFileName);
                        }


                        if (!string.IsNullOrEmpty(fileBuleXmlPath)) // catalog,ibt
                        {
                            // Builds empty project info and table definitions from the blueprint
                            // and collects their validation rules. The same document is passed on
                            // to build the tables.
                            XDocument bluePrintRoot = ProjectReuseManager.ProjectInfosBuild(sourcePrjInfos, validateInfos, fileBuleXmlPath);
                            ProjectReuseManager.ProjectTablesBuild(sourcePrjTables, validateInfos, tableValidates, bluePrintRoot);

                            if (!string.IsNullOrEmpty(localZbXmlFile)) //ibtx
                            {
                                XDocument root = XDocument.Load(localZbXmlFile);
                                // For .ibtx, values from the package's data XML are merged into
                                // the blueprint-built infos and tables.
                                ProjectReuseManager.ProjectInfoCmpt(sourcePrjInfos, validateInfos, root);
                                ProjectReuseManager.ProjectTableFieldCmpt(sourcePrjTables, root, true);
                            }
                            else if (!string.IsNullOrEmpty(localZbXmlFile_TEN)) //catalog,ibt
                            {
                                // For .ibt, the TEN-prefixed data XML fills the same collections
                                // through ProjectInfoManager.
                                ProjectInfoManager.GetAllModel(localZbXmlFile_TEN, sourcePrjInfos);
                                ProjectInfoManager.GetProjectTableList(localZbXmlFile_TEN, sourcePrjTables);
                            }

                            // Only Valid nodes marked IsShowSelect='true' feed the selection
                            // lists.
                            var selectInfoElements = bluePrintRoot.XPathSelectElements("/Root/Validates/Valid[@IsShowSelect='true']").ToList();
                            if (selectInfoElements != null && selectInfoElements.Count > 0)
                            {
                                ProjectReuseManager.SelectListUpdate(selectInfos, selectInfoElements);
                            }

                            if (isTender)
                            {
                                // Infos with an empty value and the "UnitName" entry are dropped,
                                // so only filled, reusable fields are offered.
                                prjInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>(sourcePrjInfos.Where(x => !string.IsNullOrEmpty(x.Value) && x.Name != "UnitName").ToList());
                                foreach (ProjectNumberInfo prj in prjInfos)
                                {
                                    ProjectReuseManager.FormatProjectInfoValue(prj);
                                }
                                // Tables with no rows are dropped. In each remaining table, every
                                // row starts selected and gets a back-reference to its table
                                // before its cells are formatted.
                                tables = new ThreadSafeObservableCollection<ProjectTable>(sourcePrjTables.Where(x => x.TabRows != null && x.TabRows.Count > 0).ToList());
                                foreach (ProjectTable prj in tables)
                                {
                                    prj.IsShowSelect = true;
                                    foreach (ProjectSpecializedRowInfo row in prj.TabRows)
                                    {
                                        row.IsSelected = true;
                                        row.PrjTable = prj;
                                        foreach (ProjectSpecializedInfo rowCell in row.TabRows.Values)
                                        {
                                            ProjectReuseManager.FormatProjectSpecializedInfoValue(rowCell);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                string BDFileMappingPath = AppDomain.CurrentDomain.BaseDirectory + Define.PrjBlueMapperFile;
                                if (File.Exists(BDFileMappingPath))
                                {
                                    Dictionary<string, string> wordDic = ProjectReuseManager.GetSameWordFieldName(prjInfos, sourcePrjInfos, BDFileMappingPath);

                                    // A serialize/deserialize round trip gives a copy of the
                                    // current tables, so clearing rows below does not touch the
                                    // open file's own tables.
                                    ThreadSafeObservableCollection<ProjectTable> prjTablesTemp = new ThreadSafeObservableCollection<ProjectTable>(JsonHelper.Deserialize<List<ProjectTable>>(JsonHelper.Serialize(ProjectFileManager.CurrentBidderFileInfo.ProjectTableList.ToList())));

                                    foreach (ProjectTable table in prjTablesTemp)
                                    {
                                        if (table.TabRows != null)
                                            table.TabRows.Clear();
                                        else
                                            table.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                                    }

                                    ProjectReuseManager.ProjectTableMapperDic(tables, sourcePrjTables, wordDic, prjTablesTemp);
                                }
                            }
                        }
                        // Visibility is applied to the returned infos using the currently open
                        // bidder file as the reference.
                        ProjectInfoManager.SetProjectInfoVisible(ProjectFileManager.CurrentBidderFileInfo, prjInfos);
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// When specTables is given, only those tables are saved. Otherwise every table in the edit
        /// info is saved. The returned list is created here and nothing is added to it.
        /// </summary>
        public override List<string> SaveProjectTable(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo, IList<ProjectTable> specTables = null)
        {
            IList<ProjectTable> tables = specTables != null ? specTables : projectEditInfo.AllProjectTableList;

            List<string> editPrjInfoIds = new List<string>();
            prjFileInfo.SaveEditProjectTable(tables);
            return editPrjInfoIds;
        }

        /// <summary>
        /// Saves in this order: number info first, then a Word template reload if any catalogs need
        /// one, then the tables.
        /// </summary>
        public override void SaveProjectInfo(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo, out List<string> editPrjInfoIds, out List<string> editTableIds)
        {
            editPrjInfoIds = new List<string>();
            editTableIds = new List<string>();
            // SaveEditProjectNumberInfo returns the ids of the edited project info entries, which
            // are passed back to the caller.
            List<string> tempPrjInfoIds = prjFileInfo.SaveEditProjectNumberInfo(projectEditInfo.AllProjectNumberList);
            editPrjInfoIds.AddRange(tempPrjInfoIds);

            // The template list is reloaded in ProjectFileManager before WordEditViewModel reloads
            // the affected catalogs, so the view works from the refreshed list.
            if (projectEditInfo.NeedReloadWordCatalogIds.Count > 0)
            {
                ProjectFileManager.Instance.ReloadWordTemplateList(prjFileInfo);
                ViewModelExtensions.GetVM<WordEditViewModel>(false).LoadWordTemplateList(projectEditInfo.NeedReloadWordCatalogIds);
            }

            List<string> prjIds = SaveProjectTable(prjFileInfo, projectEditInfo);
            editPrjInfoIds.AddRange(prjIds);
            // A table id is reported once even if it appears more than once with IsValueChange
            // set.
            editTableIds.AddRange(projectEditInfo.AllProjectTableList.Where(x => x.IsValueChange).Select(x => x.Id).Distinct());
        }
        /// <summary>
        /// Uses the same save sequence as SaveProjectInfo but reports no changed ids.
        /// </summary>
        public override void SaveProjectReuseInfo(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo)
        {
            prjFileInfo.SaveEditProjectNumberInfo(projectEditInfo.AllProjectNumberList);
            if (projectEditInfo.NeedReloadWordCatalogIds.Count > 0)
            {
                ProjectFileManager.Instance.ReloadWordTemplateList(prjFileInfo);
                ViewModelExtensions.GetVM<WordEditViewModel>(false).LoadWordTemplateList(projectEditInfo.NeedReloadWordCatalogIds);
            }
            SaveProjectTable(prjFileInfo, projectEditInfo);
        }
        /// <summary>
        /// Returns "" when the bidder attachment folder does not exist. It returns the first file
        /// whose upper-cased path contains AttachmentBase_Prefix at a position greater than zero.
        /// Otherwise it returns the first file matching PRJ_DATA_FILENAME, or null when none
        /// matches.
        /// </summary>
        public static string GetZbXmlFile(string fileFolder)
        {
            if (Directory.Exists(fileFolder + Define.AttachmentBidr))
            {
                foreach (var file in Directory.EnumerateFiles(fileFolder + Define.AttachmentBidr))
                {
                    if (file.ToUpper().LastIndexOf(Define.AttachmentBase_Prefix) > 0) return file;
                }
                return Directory.EnumerateFiles(fileFolder + Define.AttachmentBidr, Define.PRJ_DATA_FILENAME).FirstOrDefault();
            }
            return "";
        }
        public override void ImportTenderData(XmlDocument zbXml, BidderFileInfo currentPrjFile)
        {
            List<ProjectNumberInfo> tenderFileInfos = ProjectInfoManager.GetTenderFileInfo(zbXml, currentPrjFile.ValidateList);
            // A missing list is replaced with an empty one, so the loops and lookups below run on
            // an empty collection instead of null.
            if (currentPrjFile.ProjectInfoList == null)
            {
                currentPrjFile.ProjectInfoList = new ThreadSafeObservableCollection<ProjectNumberInfo>();
            }
            // Values are copied by Name. Entries with no tender counterpart keep their value, and
            // tender entries with no match in the current file are ignored.
            foreach (ProjectNumberInfo bidInfo in currentPrjFile.ProjectInfoList)
            {
                ProjectNumberInfo t = tenderFileInfos.FirstOrDefault(p => p.Name == bidInfo.Name);
                if (t != null)
                {
                    bidInfo.Value = t.Value;
                }
            }
            // ConType follows the consortium setting. If consortiums are not accepted it is hidden
            // and cleared. Otherwise it is shown and set to "1" when table TYPE3_SD_2 has more
            // than one row, for example 2 rows gives "1" and 1 row gives "0".
            // RefreshSupplementTenderState later reads this value.
            ProjectNumberInfo info2 = currentPrjFile.ProjectInfoList.FirstOrDefault(x => x.Name == "ConType");
            if (info2 != null && !currentPrjFile.IsAcceptConsortium)
            {
                info2.IsHide = true;
                info2.Value = "";
            }
            else if (info2 != null)
            {
                info2.IsHide = false;
                if (currentPrjFile.ProjectTableList.Any(x => x.Code == "TYPE3_SD_2" && x.TabRows != null && x.TabRows.Count > 1))
                {
                    info2.Value = "1";
                }
                else
                {
                    info2.Value = "0";
                }
            }

            // The attachment table id comes from the first Attachment element named 导入附件明细表 in the
            // file's config XML.
            currentPrjFile.AttachmentFileTableId = currentPrjFile.XElementConfig.Elements("Attachment").FirstOrDefault(t => t.Attribute("Name") != null && t.Attribute("Name").Value == "导入附件明细表").Attribute("Id").Value;
            // The data XML is created only after the values, ConType and the attachment table id
            // are set.
            ProjectFileManager.Instance.CreateDataXml(currentPrjFile);
        }
        public override void AfterUpdate(BidderFileInfo prjFileInfo)
        {

        }
        /// <summary>
        /// Each step runs only when both comparisons of CurrentUpdateVersion and
        /// ConfigUpdateVersion against its version numbers hold. The 1.4 step is checked before the
        /// 1.5 step, so one call can apply both in ascending order.
        /// </summary>
        public override void AfterUpdateDY(BidderFileInfo prjFileInfo)
        {
            if (FormatHelper.SortIdxCompare("1.4", prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion, false) &&
                FormatHelper.SortIdxCompare(prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion, "1.3", false))
            {
                TxFileUpdate_PelterixZgys.UpdateBidTx_1_4(prjFileInfo);
                // After the 1.4 transform, all Word documents are refreshed through
                // WordEditViewModel. The 1.5 step does not do this refresh.
                ViewModelExtensions.GetVM<WordEditViewModel>(false).UpdateAllWord(true);
            }
            if (FormatHelper.SortIdxCompare("1.5", prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion, false) &&
                FormatHelper.SortIdxCompare(prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion, "1.4", false))
            {
                TxFileUpdate_PelterixZgys.UpdateBidTx_1_5(prjFileInfo);
            }
        }
    }
}
