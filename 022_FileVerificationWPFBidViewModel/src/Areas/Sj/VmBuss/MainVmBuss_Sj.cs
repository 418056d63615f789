/*
 * Acts as the business layer behind a bidder-file view model and overrides the base hooks for one
 * area. It merges old archives on a version update, loads project data into a bidder file, and
 * pulls reusable project info and tables out of an exported archive the user picks. It also saves
 * edited info and tables, copies tender XML values into the current file before regenerating its
 * Word documents, and applies versioned data changes after an upgrade. Most methods work on a
 * BidderFileInfo passed in. They share state through ProjectFileManager.CurrentBidderFileInfo, the
 * WordEditViewModel returned by ViewModelExtensions.GetVM and the StaticObj Word caches.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Windows.Forms;
using Caliburn.Micro;
using FileVerification.Common;
using FileVerification.Business.DataManager;
using FileVerification.Business.Interface;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.Business.ProjectReuse;
using FileVerification.Business.TxFileUpdate.Sj;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Common;
using FileVerification.Common.Update;
namespace FileVerification.WPF.Bid.ViewModel.Areas.Sj.VmBuss
{
    /// <summary>
    /// Adds no fields of its own, so every method works only on the BidderFileInfo and
    /// ProjectEditInfo it is given and on the shared managers and view models.
    /// </summary>
    public class MainVmBuss_Sj : MainVmBussBase
    {
        /// <summary>
        /// Passes both services to the base class and sets up nothing else.
        /// </summary>
        public MainVmBuss_Sj(IWindowManager windowManager, IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        {

 
        }
        /// <summary>
        /// 更新文件
        /// </summary>
        /// <param name="prjFileInfo"></param>
        public override bool UpdateFile(BidderFileInfo prjFileInfo)
        {
            // Only VersionUpdate does any work and returns true; any other UpdateType leaves the
            // file untouched and returns false.
            if(prjFileInfo.UpdateType == UpdateType.VersionUpdate)
            {
                //升级合并旧附件
                UpgradeOldArchives(prjFileInfo);
                // Bidder data is read again after the merge, so the in-memory model sees the
                // merged archives; reading before the merge would load the earlier state.
                ProjectFileManager.Instance.ReadBidderData(prjFileInfo);
                return true;
            }
            return false;
        }
        /// <summary>
        /// 加载项目数据
        /// </summary>
        /// <param name="bidderFile"></param>
        /// <param name="isNewFile"></param>
        public override void LoadData(BidderFileInfo bidderFile, bool isNewFile)
        {
            // ProjectInfoList must be filled here before InitIsSupplementTender runs at the end,
            // because that method looks up the supplement-tender entry in it.
            ProjectInfoManager.LoadProjectNumberData(bidderFile);
            ProjectTableManager.LoadProjectTableData(bidderFile);
            ProjectTableManager.SetProjectTableColShowInEdit(bidderFile);
            ProjectFileManager.Instance.LoadAttachmentFileData(bidderFile);

            InitIsSupplementTender(bidderFile);
        }

        /// <summary>
        /// Sets the supplement-tender flag from the loaded project info, writes the detail config
        /// to disk, then marks every loaded entry as unchanged.
        /// </summary>
        private void InitIsSupplementTender( BidderFileInfo bidderFile)
        {
            ProjectNumberInfo supplementTenderInfo = bidderFile.ProjectInfoList.FirstOrDefault(p => p.Name ==TenderFieldNameConst.IsSupplementTender);
            if (supplementTenderInfo != null)
            {
                // Value "Y" (TenderFieldValueConst.Y) gives true; any other value, including
                // empty, gives false. If the entry is missing, the flag keeps its previous value.
                bidderFile.IsSupplementTender = (supplementTenderInfo.Value == TenderFieldValueConst.Y); 
            }

            // The path is built by plain concatenation, so BaseDir must already end with a
            // directory separator.
            bidderFile.XElementConfig.Save(bidderFile.BaseDir+FileNameConst.FileDetailConfig);

            foreach (var itemModel in bidderFile.ProjectInfoList)
            {
                // Clearing the flag after loading means values that were just read start out as
                // unchanged rather than as edits.
                itemModel.IsValueChange = false;
            }
     

        }

        /// <summary>
        /// 读取项目文件数据
        /// </summary>
        /// <param name="prjInfos">项目信息集合</param>
        /// <param name="tables">项目表格集合</param>
        /// <param name="unzipDir">解压目录</param>
        /// <returns></returns>
        public override bool ReadProjectDataFormFile(out ThreadSafeObservableCollection<ProjectNumberInfo> prjInfos, out ThreadSafeObservableCollection<ProjectTable> tables
            , out string unzipDir, out string errorMsg)
        {
            // Every out value is set to an empty value first, so each return path, including a
            // cancelled dialog, leaves non-null collections and strings.
            unzipDir = string.Empty;
            errorMsg = string.Empty;
            prjInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>();
            tables = new ThreadSafeObservableCollection<ProjectTable>();
            // The compare collections take everything built from the template and the source file;
            // prjInfos and tables later get only the filtered subset.
            ThreadSafeObservableCollection<ProjectNumberInfo> compareProjectInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>();
            ThreadSafeObservableCollection<ProjectTable> compareTables = new ThreadSafeObservableCollection<ProjectTable>();
            ThreadSafeObservableCollection<ValidateInfo> validList = new ThreadSafeObservableCollection<ValidateInfo>();
            ThreadSafeObservableCollection<SelectInfo> selectList = new ThreadSafeObservableCollection<SelectInfo>();

            // If the user cancels, control falls through to the final return false with empty
            // outputs.
            OpenFileDialog fileDlg = new OpenFileDialog();
            fileDlg.Filter = FileNameConst.FileType;
            if (fileDlg.ShowDialog() == DialogResult.OK)
            {
                List<TableValidate> tableValidateInfos = new List<TableValidate>();
                string fileName = fileDlg.FileName;
                if (File.Exists(fileName))
                {
                    string suffix = Path.GetExtension(fileName).ToLower();
                    string customDeatialFile = "";
                    string allDeatialFile = "";
                    string configPath = "";
                    //生成解压目录
                    var unzipDirRes = AppDomain.CurrentDomain.BaseDirectory + FileNameConst.TempDir + Guid.NewGuid().ToString() + "\\";
                    // If extraction fails, the method returns false and unzipDir stays empty;
                    // unzipDir is set only after a successful unzip.
                    if (FileVerification.Common.ZipHelper.UnZipFiles(fileName, unzipDirRes, false, ""))
                    {
                        unzipDir = unzipDirRes;
                        bool isCustomerfile = false;
                        // FileExt and BakFileExt archives count as export files only when the
                        // ApplictionType attribute on the root of their bidder config equals
                        // ExportFile; their full detail config becomes the value source.
                        if (suffix == FileNameConst.FileExt || suffix == FileNameConst.BakFileExt)
                        {
                            configPath = unzipDirRes + FileNameConst.BidderFileConfig;
                            isCustomerfile =
                                XmlHelper.GetXmlAttributeValue(XDocument.Load(configPath).Root, NodeAttNameConst.ApplictionType) ==
                                             TemplateFileType.ExportFile.ToString();
                      
                            allDeatialFile = unzipDirRes + FileNameConst.FileDetailConfig;
                        }
                        else if (suffix == FileNameConst.BakMatchFileExt)
                        {
                            // BakMatchFileExt archives are always treated as export files; their
                            // value source is the file in DataFiles whose lower-cased path ends
                            // with SelrivikExportFileConfig.
                            isCustomerfile = true;

                            // Directory.GetFiles throws DirectoryNotFoundException if the archive
                            // has no DataFiles folder.
                            var fileArr = Directory.GetFiles(unzipDirRes + "DataFiles\\");

                            // Because the path is lower-cased before EndsWith, the constant only
                            // matches if it is lower case. If nothing matches, the result is null
                            // and no source values are merged later.
                            customDeatialFile = fileArr.Where(x => x.ToLower().EndsWith(FileNameConst.SelrivikExportFileConfig)).FirstOrDefault();
                      
                        }

                        // Any other extension, or a file whose config is not ExportFile, ends here
                        // with an error message; unzipDir is already set at this point.
                        if (!isCustomerfile)
                        {
                            errorMsg="不能引用非导出项目文件";  
                            return false;
                        }
                        if (isCustomerfile)
                        {
                            // The structure comes from the template prepared for the current
                            // bidder file's CurrentUpdateVersion, not from the imported file's own
                            // config, so CurrentBidderFileInfo must be non-null.
                            configPath =
                                Path.Combine(
                                    ConfigInfoManager.PrepareFileTemplateFile(FileNameConst.BidderFileConfig, "",
                                        ProjectFileManager.CurrentBidderFileInfo.UpdateVersionInfo.CurrentUpdateVersion),
                                    FileNameConst.ConfigTemplateName);
                        }


                        if (!string.IsNullOrEmpty(configPath))
                        {
                            // The empty info and table structure is built from the template first,
                            // and source values are merged into it afterwards; the table build
                            // reuses the XDocument returned here.
                            XDocument template = ProjectReuseManager.ProjectInfosBuild(compareProjectInfos, validList, configPath);
                            ProjectReuseManager.ProjectTablesBuild(compareTables, validList, tableValidateInfos, template);
                            // A custom export file is merged with the Cmpt routines; otherwise the
                            // full detail config fills both info and tables. When neither path is
                            // set, the template structure stays unfilled.
                            if (!string.IsNullOrEmpty(customDeatialFile))
                            {
                                XDocument customize = XDocument.Load(customDeatialFile);
                                ProjectReuseManager.ProjectInfoCmpt(compareProjectInfos, validList, customize);

                                ProjectReuseManager.ProjectTableFieldCmpt(compareTables, customize);
                            }
                            else if(!string.IsNullOrEmpty(allDeatialFile))
                            {
                                //更新附加信息
                                ProjectInfoManager.GetAllModel(allDeatialFile, compareProjectInfos);
                                //更新附表数据
                                ProjectInfoManager.GetProjectTableList(allDeatialFile, compareTables);
                            
                            }
                            // ToList never returns null, so only the count decides whether select
                            // lists are updated from the template's Field elements.
                            List<XElement> reuseSelects = template.XPathSelectElements("./ProjectTables/FieldList/Field").ToList();
                            if (reuseSelects != null && reuseSelects.Count > 0)
                            {
                                ProjectReuseManager.SelectListUpdate(selectList, reuseSelects);
                            }
                            if (isCustomerfile)
                            {

                                // Keeps only entries that have a value and drops ProjectUid, so
                                // the source project's unique id is not copied. Example:
                                // ProjectUid="a1", Name="X", Remark="" leaves only Name.
                                prjInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>(
                                    compareProjectInfos.Where(x => !string.IsNullOrEmpty(x.Value) && x.Name != TenderFieldNameConst.ProjectUid).ToList());
                                foreach (var item in prjInfos)
                                {
                                    ProjectReuseManager.FormatProjectInfoValue(item);
                                }


                                // Tables with no rows are dropped. Every remaining row is
                                // preselected and linked back to its table through PrjTable, and
                                // each cell value is formatted for display.
                                tables = new ThreadSafeObservableCollection<ProjectTable>(
                             compareTables.Where(x => x.TabRows != null && x.TabRows.Count > 0).ToList());
                                foreach (var table in tables)
                                {
                                    table.IsShowSelect = true;
                                    foreach (var item in table.TabRows)
                                    {
                                        item.IsSelected = true;
                                        item.PrjTable = table;
                                        foreach (var colItem in item.TabRows.Values)
                                        {
                                            ProjectReuseManager.FormatProjectSpecializedInfoValue(colItem);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                string mapperStr = AppDomain.CurrentDomain.BaseDirectory + FileNameConst.SjConfigDir+FileNameConst.A2UpgradeMapper;

                                if (File.Exists(mapperStr))
                                {
                                    Dictionary<string,string> sameWordFieldName =
                                            ProjectReuseManager.GetSameWordFieldName(prjInfos, compareProjectInfos, mapperStr);
                                    ThreadSafeObservableCollection<ProjectTable> currentProjectTables =
                                        new ThreadSafeObservableCollection<ProjectTable>(
                                        JsonHelper.Deserialize<List<ProjectTable>>(
                                            JsonHelper.Serialize(
                                                ProjectFileManager.CurrentBidderFileInfo.ProjectTableList.ToList())));
                                    foreach (var table in currentProjectTables)
                                    {
                                        if (table.TabRows != null)
                                        {
                                            table.TabRows.Clear();
                                        }
                                        else
                                        {
                                            table.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                                        }
                                    }
                                    //字段映射
                                    ProjectReuseManager.ProjectTableMapperDic(tables, compareTables, sameWordFieldName, currentProjectTables);
                                }
                            }
                        }
                        //更新当前项目信息的显示性
                        ProjectInfoManager.SetProjectInfoVisible(ProjectFileManager.CurrentBidderFileInfo, prjInfos);
                        // Reached after the visibility of prjInfos has been set against the
                        // current bidder file; an empty selection still returns true.
                        return true;
                    }

                    else
                    {
                        return false;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// 保存项目表格数据
        /// </summary>
        /// <param name="prjFileInfo"></param>
        /// <param name="projectEditInfo"></param>
        /// <param name="specTables"></param>
        public override List<string> SaveProjectTable(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo, IList<ProjectTable> specTables = null)
        {
            // A null specTables saves every table held by the edit info.
            var projectTables = specTables == null ? projectEditInfo.AllProjectTableList : specTables;
            List<string> warmMsg = new List<string>();

            prjFileInfo.SaveEditProjectTable(projectTables);
            // Nothing is added to warmMsg, so the returned list is always empty.
            return warmMsg;

        }

        public override void SaveProjectInfo(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo, out List<string> editPrjInfoIds, out List<string> editTableIds)
        {

            // Both out lists start empty and are only appended to, so callers always get non-null
            // lists.
            editPrjInfoIds = new List<string>();
            editTableIds = new List<string>();

            //保存项目数据
            var prjInfoIds = prjFileInfo.SaveEditProjectNumberInfo(projectEditInfo.AllProjectNumberList);
            editPrjInfoIds.AddRange(prjInfoIds);
            //判断是否重新加载word目录文件
            if (projectEditInfo.NeedReloadWordCatalogIds.Count > 0)
            {
                // The file's Word template list is reloaded before the view model reloads the
                // listed catalog ids, so the view model reads the refreshed list.
                ProjectFileManager.Instance.ReloadWordTemplateList(prjFileInfo);

                ViewModelExtensions.GetVM<WordEditViewModel>().LoadWordTemplateList(projectEditInfo.NeedReloadWordCatalogIds);

            }
            // SaveProjectTable as shown returns an empty list, so this AddRange adds nothing.
            var editPrjTableInfoIds = SaveProjectTable(prjFileInfo, projectEditInfo);
            editPrjInfoIds.AddRange(editPrjTableInfoIds);

            // Collects the ids of tables flagged IsValueChange; Distinct makes an id that appears
            // on several tables show up only once.
            editTableIds.AddRange(
                projectEditInfo.AllProjectTableList.Where(x => x.IsValueChange).Select(x => x.Id).Distinct());

        }
        /// <summary>
        /// Runs the same save steps as SaveProjectInfo but ignores the ids those steps return.
        /// </summary>
        public override void SaveProjectReuseInfo(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo)
        {
            //保存项目数据
            prjFileInfo.SaveEditProjectNumberInfo(projectEditInfo.AllProjectNumberList);
            //判断是否重新加载word目录文件
            if (projectEditInfo.NeedReloadWordCatalogIds.Count > 0)
            {
                ProjectFileManager.Instance.ReloadWordTemplateList(prjFileInfo);
                ViewModelExtensions.GetVM<WordEditViewModel>().LoadWordTemplateList(projectEditInfo.NeedReloadWordCatalogIds);
            }
            SaveProjectTable(prjFileInfo, projectEditInfo);

        }

        /// <summary>
        /// Returns the first file in DataFiles whose upper-cased full path contains "ZB" after the
        /// first character; otherwise the first file, or null if the folder is empty.
        /// </summary>
        public static string GetZbXmlFile(string fileFolder)
        {
            // fileFolder is expected without a trailing separator. A missing DataFiles folder
            // raises CustomError instead of returning null.
            if (Directory.Exists(fileFolder + "\\DataFiles"))
            {
                foreach (string x in Directory.EnumerateFiles(fileFolder + "\\DataFiles"))
                {
                    // LastIndexOf runs on the full path, so the "ZB" match can come from any part
                    // of it past the first character.
                    if (x.ToUpper().LastIndexOf("ZB") > 0)
                    {
                        return x;
                    }
                }
                return Directory.EnumerateFiles(fileFolder + "\\DataFiles", "*").FirstOrDefault();
            }
            else
            {
                throw new CustomError("找不到招标文件");
            }

        }

        /// <summary>
        /// 导入招标文件
        /// </summary>
        /// <param name="zbXml"></param>
        /// <param name="currentPrjFile"></param>
        public override void ImportTenderData(XmlDocument zbXml,
            BidderFileInfo currentPrjFile)
        {
            #region 导入标书项目数据，默认为招标文件
            // Tender values are parsed using the file's ValidateList before being copied by name.
            var tenderData = ProjectInfoManager.GetTenderFileInfo(zbXml, currentPrjFile.ValidateList);
            if (currentPrjFile.ProjectInfoList == null)
            {
                currentPrjFile.ProjectInfoList = new ThreadSafeObservableCollection<ProjectNumberInfo>();
            }
            // Only entries already in ProjectInfoList get values; tender entries with no matching
            // Name are ignored, and unmatched bid entries keep their old value.
            foreach (var bidInfo in currentPrjFile.ProjectInfoList)
            {
                var tInfo = tenderData.FirstOrDefault(p => p.Name == bidInfo.Name);
                if (tInfo != null)
                {
                    bidInfo.Value = tInfo.Value;
                }
            }
        

            var isAssociateADProject = currentPrjFile.ProjectInfoList.FirstOrDefault(p => p.Name == TenderFieldNameConst.IsAssociateADProject);
            // A project info list without the IsAssociateADProject entry is left as it is.
            if (isAssociateADProject != null && !currentPrjFile.IsAcceptConsortium)
            {
                // When the file does not accept consortia, the entry is hidden and its value
                // cleared.
                isAssociateADProject.IsHide = true;
                isAssociateADProject.Value = "";
            }
            else if (isAssociateADProject != null)
            {
                isAssociateADProject.IsHide = false;
                // Y only when the table with this Code has more than one row; zero or one row
                // gives N. Example: two rows gives Y.
                if (currentPrjFile.ProjectTableList.Any(x=>x.Code== TenderTableIdConst.ID_00000008B3484BF68EC54B2E83E873F8 && x.TabRows != null && x.TabRows.Count > 1))
                {
                    isAssociateADProject.Value = TenderFieldValueConst.Y;
                }
                else
                {
                    isAssociateADProject.Value = TenderFieldValueConst.N;
                }
            }
            // The config must contain an Application element whose NodeType is
            // NodeFileAdditionalTable and that has an Id attribute; otherwise the chained call
            // dereferences null and throws.
            currentPrjFile.AttachmentFileTableId = currentPrjFile.XElementConfig.Elements(FileNameConst.NodeApplication).FirstOrDefault(t => t.Attribute(NodeAttNameConst.NodeType) != null && t.Attribute(NodeAttNameConst.NodeType).Value == FileNameConst.NodeFileAdditionalTable).Attribute(NodeAttNameConst.Id).Value;

            // The constant is used as an XPath. Text "Y" gives Y and anything else gives N. The
            // target is matched by WordFieldName, and a missing node or entry leaves the value
            // unchanged.
            XmlNode node = zbXml.SelectSingleNode(TenderFieldNameConst.IsSupplementTender);
            var prjNode = currentPrjFile.ProjectInfoList
                              .FirstOrDefault(x => x.WordFieldName == WordFieldNameConst.IsSupplementTender);

            if (node != null && prjNode != null)
            {
                prjNode.Value = node.InnerText == TenderFieldValueConst.Y ? TenderFieldValueConst.Y : TenderFieldValueConst.N;

            }

            // The template list is reloaded before it is iterated, so the loop sees the current
            // configuration.
            WordEditViewModel wordVM = ViewModelExtensions.GetVM<WordEditViewModel>();
            ProjectFileManager.Instance.ReloadWordTemplateList(currentPrjFile);
            // Each distinct DocumentUrl is processed once, even when several template entries
            // point to it.
            foreach (var item in currentPrjFile.WordTemplateConfigList.GroupBy(x => x.DocumentUrl).Select(x => x.Key).ToList())
            {
                Dictionary<string, string> linkWordDict = new Dictionary<string, string>();
                // The link map is built from the whole template list, not only the entries for
                // this document, so every document receives the same map.
                foreach (var n in currentPrjFile.WordTemplateConfigList.Where(x => !string.IsNullOrEmpty(x.TemplateLinkId) || !string.IsNullOrEmpty(x.TemplateLinkId2)))
                {
                    // TemplateLinkId takes precedence over TemplateLinkId2. The key falls back to
                    // BookMark, and Dictionary.Add throws ArgumentException on a duplicate key.
                    if (!string.IsNullOrEmpty(n.TemplateLinkId))
                    {
                        linkWordDict.Add(n.TemplateBookmark ?? n.BookMark, currentPrjFile.BaseDir + n.TemplateUrl);
                    }
                    else if (!string.IsNullOrEmpty(n.TemplateLinkId2))
                    {
                        linkWordDict.Add(n.TemplateBookmark2 ?? n.BookMark, currentPrjFile.BaseDir + n.TemplateUrl2);
                    }
                }

                // Regenerates the document at BaseDir + DocumentUrl using the shared StaticObj
                // caches, so their contents carry across documents and calls.
                wordVM.WordOperate.DynamicSwitchWord(currentPrjFile.BaseDir + item, currentPrjFile.ValidateList, linkWordDict, StaticObj.WordTextFieldValueCache, StaticObj.WordCheckBoxValueCache
                    , StaticObj.WordTextFieldEmptyValueCache
                    , StaticObj.WordTableCache, StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict);
            }

            // The data XML is created last, after project values and Word documents have been
            // updated.
            ProjectFileManager.Instance.CreateDataXml(currentPrjFile);
            #endregion

        }

        /// <summary>
        /// 最新升级注意数据
        /// </summary>
        /// <param name="prjFileInfo"></param>
        public override void AfterUpdateDY(BidderFileInfo prjFileInfo)
        {

            // Each block runs its update step only when both SortIdxCompare checks against its
            // version constant pass. The blocks run in order, so one file can go through several
            // steps in a single call.
            if (FormatHelper.SortIdxCompare(VersionConst.Version1_11_0, prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion)
                && FormatHelper.SortIdxCompare(prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion, VersionConst.Version1_11_0))
            {
                TxFileUpdate_Sj.UpdateBidTx_1_11(prjFileInfo);
                // Every Word document is refreshed right after the step so documents reflect the
                // changed data.
                ViewModelExtensions.GetVM<WordEditViewModel>().UpdateAllWord();
            }
            if (FormatHelper.SortIdxCompare(VersionConst.Version1_13_0, prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion)
                && FormatHelper.SortIdxCompare(prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion, VersionConst.Version1_13_0))
            {
                TxFileUpdate_Sj.UpdateBidTx_1_13(prjFileInfo);
                ViewModelExtensions.GetVM<WordEditViewModel>().UpdateAllWord();
            }

            // This step needs an exact match on Version1_13_0 and a CurrentMustUpdateVersion below
            // 2.32; unlike the other steps, it does not refresh Word documents.
            if (prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion == VersionConst.Version1_13_0
                && prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < (decimal)2.32)
            {
                TxFileUpdate_Sj.UpdateBidTx_1_13_2_32(prjFileInfo);

            }
            // The first check uses Version1_14_0 while the second uses Version1_13_0.
            if (FormatHelper.SortIdxCompare(VersionConst.Version1_14_0, prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion)
                && FormatHelper.SortIdxCompare(prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion, VersionConst.Version1_13_0))
            {
                // Runs only when the supplement-tender entry's value is N; a missing entry yields
                // null and skips the block.
                if (prjFileInfo.ProjectInfoList.Where(x => x.WordFieldName == WordFieldNameConst.IsSupplementTender).Select(x => x.Value).FirstOrDefault() == TenderFieldValueConst.N)
                {
                    var tabNode = prjFileInfo.ProjectTableList.FirstOrDefault(x => x.Name == TenderTableNameConst.BidAmountTable);
                    if (tabNode != null)
                    {
                        // The row indexers need IsAddition and BidType keys in every row, or the
                        // lookup throws. Only the first matching row is removed.
                        var tabRowNode = tabNode.TabRows.FirstOrDefault(x => x.TabRows[TenderFieldNameConst.IsAddition].Value == TenderFieldValueConst.N && x.TabRows[TenderFieldNameConst.BidType].Value == BidType.LocalBid);
                        if (tabRowNode != null)
                        {
                            tabNode.TabRows.Remove(tabRowNode);
                        }
                        var tabRowNode1 = tabNode.TabRows.FirstOrDefault(x => x.TabRows[TenderFieldNameConst.IsAddition].Value == TenderFieldValueConst.Y && x.TabRows[TenderFieldNameConst.BidType].Value == BidType.LocalBid);
                        if (tabRowNode1 != null)
                        {
                            tabNode.TabRows.Remove(tabRowNode1);
                        }
                        // The addition export row is set to not submitted and the addition HK row
                        // to submitted; rows that are not found are left alone.
                        tabRowNode1 = tabNode.TabRows.FirstOrDefault(x => x.TabRows[TenderFieldNameConst.IsAddition].Value == TenderFieldValueConst.Y && x.TabRows[TenderFieldNameConst.BidType].Value == BidType.ExportBid);
                        if (tabRowNode1 != null)
                        {
                            tabRowNode1.TabRows[TenderFieldNameConst.IsSubmit].Value = TenderFieldValueConst.N;
                        }
                        tabRowNode1 = tabNode.TabRows.FirstOrDefault(x => x.TabRows[TenderFieldNameConst.IsAddition].Value == TenderFieldValueConst.Y && x.TabRows[TenderFieldNameConst.BidType].Value == BidType.HKBid);
                        if (tabRowNode1 != null)
                        {
                            tabRowNode1.TabRows[TenderFieldNameConst.IsSubmit].Value = TenderFieldValueConst.Y;
                        }
                    }
                    // Word documents are refreshed whenever the N check passes, even if the bid
                    // amount table was not found.
                    ViewModelExtensions.GetVM<WordEditViewModel>().UpdateAllWord();
                }
   
            }
        }
    }
}
