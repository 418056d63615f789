/*
 * Supplies the bidder-file view model with its project-specific business steps by overriding the
 * MainVmBussBase hooks. Loading pulls project numbers, tables and attachments through the shared
 * managers, then derives the supplement-tender flag and clears the change marks.
 * ReadProjectDataFormFile builds detached collections from a picked config or archive for the user
 * to reuse, and it needs ProjectFileManager.CurrentBidderFileInfo to be set. The save and switcher
 * methods keep the consortium table's leader row and two project-info fields in step, in one
 * direction or the other. Tender import and the post-update hook write their results back through
 * ProjectFileManager and WordEditViewModel.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using Caliburn.Micro;
using FileVerification.Business.DataManager;
using FileVerification.Business.Interface;
using FileVerification.Business.ProjectReuse;
using FileVerification.Business.TxFileUpdate;
using FileVerification.Business.TxFileUpdate.RalvaDexNormalZgys;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
namespace FileVerification.WPF.Bid.ViewModel.Areas.RalvaDexNormalZgys.VmBuss
{
    /// <summary>
    /// 福建省招标项目
    /// </summary>
    public class MainVmBuss_RalvaDexNormalZgys : MainVmBussBase
    {
        /// <summary>
        /// Only passes the window manager and message box service to the base; this class keeps no
        /// state of its own.
        /// </summary>
        public MainVmBuss_RalvaDexNormalZgys(IWindowManager windowManager, IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        {
        }

        /// <summary>
        /// Only UpdateType.VersionUpdate is handled. UpgradeOldArchives runs before ReadBidderData,
        /// so the re-read sees whatever the upgrade wrote. Any other update type returns false and
        /// touches nothing.
        /// </summary>
        public override bool UpdateFile(BidderFileInfo prjFileInfo)
        {
            if (prjFileInfo.UpdateType == UpdateType.VersionUpdate)
            {
                UpgradeOldArchives(prjFileInfo);
                ProjectFileManager.Instance.ReadBidderData(prjFileInfo);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Tables are loaded before their edit-column visibility is set. LoadDataMengbei runs last,
        /// so it sees the project info list that LoadProjectNumberData filled.
        /// </summary>
        public override void LoadData(BidderFileInfo bidderFile, bool isNewFile)
        {
            ProjectInfoManager.LoadProjectNumberData(bidderFile);
            ProjectTableManager.LoadProjectTableData(bidderFile);
            ProjectTableManager.SetProjectTableColShowInEdit(bidderFile);
            ProjectFileManager.Instance.LoadAttachmentFileData(bidderFile);
            LoadDataMengbei(bidderFile);
        }

        /// <summary>
        /// The supplement flag is set only when the named info item exists: exactly "是" gives true
        /// and any other value gives false. If the item is absent, the flag keeps its previous
        /// value. The config path is plain concatenation, so BaseDir has to end with a separator.
        /// </summary>
        private void LoadDataMengbei(BidderFileInfo bidderFile)
        {
            var supplementInfo = bidderFile.ProjectInfoList.FirstOrDefault(p => p.Name == "是否为补充施工期的投标");
            if (supplementInfo != null)
            {
                bidderFile.IsSupplementTender = (supplementInfo.Value == "是");
            }
            bidderFile.XElementConfig.Save(bidderFile.BaseDir + FileVerificationConfigInfo.FileName);
            // Clearing IsValueChange on every item makes the just-loaded values count as unedited
            // for the later save methods.
            foreach (var info in bidderFile.ProjectInfoList)
            {
                info.IsValueChange = false;
            }
        }

        /// <summary>
        /// Returns false with an empty errorMsg when the dialog is cancelled, the file is gone or
        /// unzipping fails. errorMsg is set only for an unsupported config type. On success
        /// unzipDir is the temp folder the file was extracted into. All out parameters are assigned
        /// first, so every return path leaves them valid.
        /// </summary>
        public override bool ReadProjectDataFormFile(out ThreadSafeObservableCollection<ProjectNumberInfo> prjInfos, out ThreadSafeObservableCollection<ProjectTable> tables, out string unzipDir, out string errorMsg)
        {
            unzipDir = string.Empty;
            errorMsg = string.Empty;
            prjInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>();
            tables = new ThreadSafeObservableCollection<ProjectTable>();
            // These staging collections receive the full template plus the imported values. Only a
            // filtered subset is copied out to prjInfos and tables later.
            var prjInfoT = new ThreadSafeObservableCollection<ProjectNumberInfo>();
            var dataTableT = new ThreadSafeObservableCollection<ProjectTable>();
            var validLst = new ThreadSafeObservableCollection<ValidateInfo>();
            var selectList = new ThreadSafeObservableCollection<SelectInfo>();
            OpenFileDialog oO = new OpenFileDialog();
            // The filter offers FileVerificationConfig.xml and .zip files. A picked .xml still
            // goes through UnZipFiles, and because ".xml" matches no case in the switch, a
            // successful unzip of one ends with the unsupported-config message.
            oO.Filter = "投标文件配置|FileVerificationConfig.xml;*.zip";
            if ((oO.ShowDialog() == DialogResult.OK))
            {
                List<TableValidate> vaList = new List<TableValidate>();
                string f = oO.FileName;
                if (File.Exists(f))
                {
                    string extName = Path.GetExtension(f).ToLower();
                    string zbXml = "";
                    string ddXml = "";
                    string newBidPath = "";
                    // A new GUID-named folder under Temp keeps each import apart from earlier
                    // ones.
                    string tmpDir = AppDomain.CurrentDomain.BaseDirectory + @"Temp\" + Guid.NewGuid().ToString() + @"\";
                    if (ZipHelper.UnZipFiles(f, tmpDir, false))
                    {
                        unzipDir = tmpDir;
                        bool isZbFile = false;
                        bool isFjZgsFile = false;
                        switch (extName)
                        {
                            // For archives, the TableFillType attribute on the unzipped config's
                            // root decides the kind. "GraphFileTable_" plus the
                            // prequalification-file template name sets isZbFile, and the publicity
                            // template name sets isFjZgsFile. zbXml keeps the unzipped config path
                            // for the compatibility import further down.
                            case ".xyz":
                            case ".zip":
                                {
                                    newBidPath = tmpDir + FileVerificationConfigInfo.FileName;
                                    string configTypeName = XmlHelper.GetXmlAttributeValue(XDocument.Load(newBidPath).Root, "TableFillType");
                                    isZbFile = configTypeName == "GraphFileTable_"+TemplateFileType.投标文件_常规_资格预审文件;
                                    isFjZgsFile = configTypeName == "GraphFileTable_"+TemplateFileType.投标文件_常规_资格预审公示;
                                    zbXml = tmpDir + FileVerificationConfigInfo.FileName;
                                }
                                break;
                            // A .bid archive is recognised by the first file under Bids\ whose
                            // name ends with no.xml. Its Config element's Type attribute must
                            // contain "报名(IS_TDZB". ddXml keeps that file as the value source.
                            case ".bid":
                                {
                                    ddXml = Directory.GetFiles(tmpDir + @"Bids\").Where(x => x.ToLower().EndsWith("no.xml")).FirstOrDefault<string>();
                                    XElement config = XDocument.Load(ddXml).Element("Config");
                                    isZbFile = config != null && XmlHelper.GetXmlAttributeValue(config, "Type").Contains("报名(IS_TDZB");
                                }
                                break;
                            // Same check as .bid, but the source file is the first one under
                            // ZgsBids\ ending with zgs.xml. This branch can only set isZbFile,
                            // never isFjZgsFile.
                            case ".zgs":
                                {
                                    ddXml = Directory.GetFiles(tmpDir + @"ZgsBids\").Where(x => x.ToLower().EndsWith("zgs.xml")).FirstOrDefault<string>();
                                    XElement config = XDocument.Load(ddXml).Element("Config");
                                    isZbFile = config != null && XmlHelper.GetXmlAttributeValue(config, "Type").Contains("报名(IS_TDZB");
                                }
                                break;
                        }
                        // Neither kind recognised: the temp folder stays extracted, but nothing is
                        // built and the caller gets the message.
                        if (!isZbFile && !isFjZgsFile)
                        {
                            errorMsg = "该专用配置文件不是当前版本支持的!";
                            return false;
                        }
                        // Values are not imported into the picked file. They go into a fresh
                        // template copy for the current update version: FileVerificationConfig.xml
                        // for prequalification files and FileVerificationConfig_Zgs.xml for
                        // publicity files. This replaces the newBidPath set in the archive branch.
                        if (isZbFile)
                        {
                            newBidPath = Path.Combine(ConfigInfoManager.PrepareFileTemplateFile("FileVerificationConfig.xml", "", ProjectFileManager.CurrentBidderFileInfo.UpdateVersionInfo.CurrentUpdateVersion), FileVerificationConfigInfo.FileName);
                        }
                        else if (isFjZgsFile)
                        {
                            newBidPath = Path.Combine(ConfigInfoManager.PrepareFileTemplateFile("FileVerificationConfig_Zgs.xml", "", ProjectFileManager.CurrentBidderFileInfo.UpdateVersionInfo.CurrentUpdateVersion), FileVerificationConfigInfo.FileName);
                        }
                        if (!string.IsNullOrEmpty(newBidPath))
                        {
                            // Builds the info and table skeletons from the template. dDoc is kept
                            // because the tables and the select lists below also read from it.
                            XDocument dDoc = ProjectReuseManager.ProjectInfosBuild(prjInfoT, validLst, newBidPath);
                            ProjectReuseManager.ProjectTablesBuild(dataTableT, validLst, vaList, dDoc);
                            // Only .bid and .zgs imports set ddXml, so they are mapped through the
                            // compatibility methods. Archive imports leave ddXml empty and fall
                            // back to reading zbXml directly.
                            if (!string.IsNullOrEmpty(ddXml))
                            {
                                XDocument ddDoc = XDocument.Load(ddXml);
                                ProjectReuseManager.ProjectInfoCmpt(prjInfoT, validLst, ddDoc);
                                ProjectReuseManager.ProjectTableFieldCmpt(dataTableT, ddDoc, true);
                            }
                            else if (!(string.IsNullOrEmpty(zbXml)))//兼容之前标书文件项目
                            {
                                ProjectInfoManager.GetAllModel(zbXml, prjInfoT);
                                ProjectInfoManager.GetProjectTableList(zbXml, dataTableT);
                            }
                            //导入指定表格数据选择部分
                            List<XElement> selectData = dDoc.XPathSelectElements("ExportData/SelectList").ToList<XElement>();
                            if (selectData != null && selectData.Count > 0)
                            {
                                ProjectReuseManager.SelectListUpdate(selectList, selectData);
                            }
                            // Publicity files keep only infos with a non-empty value, excluding
                            // the consortium-bid field. They also keep only tables that have at
                            // least one row. For example, a template with three tables where one
                            // has two rows yields one table, and both of its rows are
                            // pre-selected.
                            if (isFjZgsFile)
                            {
                                prjInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>(prjInfoT.Where(p => !string.IsNullOrEmpty(p.Value) && p.Name != PrjInfoTotal.IsConsortiumBid).ToList<ProjectNumberInfo>());
                                foreach (ProjectNumberInfo info in prjInfos)
                                {
                                    ProjectReuseManager.FormatProjectInfoValue(info);
                                }
                                tables = new ThreadSafeObservableCollection<ProjectTable>(dataTableT.Where(m => m.TabRows != null && m.TabRows.Count > 0).ToList<ProjectTable>());
                                foreach (ProjectTable table in tables)
                                {
                                    table.IsShowSelect = true;
                                    foreach (ProjectSpecializedRowInfo info2 in table.TabRows)
                                    {
                                        info2.IsSelected = true;
                                        // Each row gets a link back to its owning table, and every
                                        // cell value is formatted for display.
                                        info2.PrjTable = table;
                                        foreach (ProjectSpecializedInfo info3 in info2.TabRows.Values)
                                        {
                                            ProjectReuseManager.FormatProjectSpecializedInfoValue(info3);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Prequalification files are mapped only when the filter list
                                // exists under Configs. Without it, prjInfos and tables stay empty
                                // and the method still returns true. prjInfos is still the empty
                                // collection when it is passed to GetSameWordFieldName.
                                string filterFilePath = AppDomain.CurrentDomain.BaseDirectory + @"Configs\智能比对中分标模式过滤项目.txt";
                                if (File.Exists(filterFilePath))
                                {
                                    var sameWordFieldName = ProjectReuseManager.GetSameWordFieldName(prjInfos, prjInfoT, filterFilePath);
                                    // The current file's tables are passed through a JSON
                                    // serialize/deserialize round trip, and their rows are then
                                    // emptied. The result serves as target shapes for
                                    // ProjectTableMapperDic, which fills tables from dataTableT.
                                    ThreadSafeObservableCollection<ProjectTable> currentTableList = new ThreadSafeObservableCollection<ProjectTable>(JsonHelper.Deserialize<List<ProjectTable>>(JsonHelper.Serialize(ProjectFileManager.CurrentBidderFileInfo.ProjectTableList.ToList())));
                                    foreach (var item2 in currentTableList)
                                    {
                                        if (item2.TabRows != null)
                                        {
                                            item2.TabRows.Clear();
                                        }
                                        else
                                        {
                                            item2.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                                        }
                                    }
                                    ProjectReuseManager.ProjectTableMapperDic(tables, dataTableT, sameWordFieldName, currentTableList);
                                }
                            }
                        }
                        // Runs on every path past the type check, including one where nothing was
                        // mapped.
                        ProjectInfoManager.SetProjectInfoVisible(ProjectFileManager.CurrentBidderFileInfo, prjInfos);
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// specTables, when given, replaces projectEditInfo.AllProjectTableList as the set to save.
        /// After saving, a changed consortium table pushes its leader row's member and
        /// power-of-attorney flags into the IsConsortium and NeedConsortiumProxy infos. The
        /// returned list holds the Ids of infos changed this way.
        /// </summary>
        public override List<string> SaveProjectTable(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo, IList<ProjectTable> specTables = null)
        {
            var allProjectTableList = specTables == null ? projectEditInfo.AllProjectTableList : specTables;
            var editProjectInfoIds = new List<string>();
            prjFileInfo.SaveEditProjectTable(allProjectTableList);
            var projectTableList = prjFileInfo.ProjectTableList;
            var prjInfo = prjFileInfo.ProjectInfoList;
            if (allProjectTableList.Any(t => t.Name == PrjTableTotal.Consortium && t.IsValueChange))
            {
                // Rows are read from prjFileInfo.ProjectTableList after SaveEditProjectTable has
                // run, not from the edited list that was passed in.
                var tabRows = projectTableList.First(t => t.Name == PrjTableTotal.Consortium).TabRows;
                foreach (var row in tabRows)
                {
                    // A row counts as leader when its IsLeader cell is "是" or "true" in any letter
                    // case. For example, "True" passes and "否" or an empty value does not. Every
                    // leader row is processed in turn.
                    if (row.TabRows.Values.Any(c => c.Name == HebingpiCol.IsLeader && !string.IsNullOrEmpty(c.Value) && (c.Value == "是" || c.Value.ToLower() == "true")))
                    {
                        if (row.TabRows.Values.Any(c => c.Name == HebingpiCol.IsNeedFillMember && c.IsValueChange))
                        {
                            var info = prjInfo.FirstOrDefault(p => p.Name == PrjInfoTotal.IsConsortium);
                            if (info != null)
                            {
                                if (info.Value != row.TabRows.Values.Where(c => c.Name == HebingpiCol.IsNeedFillMember).Select(c => c.Value).FirstOrDefault())
                                {
                                    info.Value = row.TabRows.Values.Where(c => c.Name == HebingpiCol.IsNeedFillMember).Select(c => c.Value).FirstOrDefault();
                                    // The info is updated from the table rather than by the user,
                                    // so it is marked unchanged and reported only through the
                                    // returned Id list.
                                    info.IsValueChange = false;
                                    editProjectInfoIds.Add(info.Id);
                                }
                            }
                        }
                        if (row.TabRows.Values.Any(c => c.Name == HebingpiCol.IsNeedFillMemberPowerAttorney && c.IsValueChange))
                        {
                            var info = prjInfo.FirstOrDefault(p => p.Name == PrjInfoTotal.NeedConsortiumProxy);
                            if (info != null)
                            {
                                if (info.Value != row.TabRows.Values.Where(c => c.Name == HebingpiCol.IsNeedFillMemberPowerAttorney).Select(c => c.Value).FirstOrDefault())
                                {
                                    info.Value = row.TabRows.Values.Where(c => c.Name == HebingpiCol.IsNeedFillMemberPowerAttorney).Select(c => c.Value).FirstOrDefault();
                                    info.IsValueChange = false;
                                    editProjectInfoIds.Add(info.Id);
                                }
                            }
                        }
                    }
                }
            }
            return editProjectInfoIds;
        }
        /// <summary>
        /// Number infos are saved first, then Word templates are reloaded if any catalog asked for
        /// it, then tables are saved. editPrjInfoIds gathers both the directly edited infos and the
        /// ones synced from the consortium table. editTableIds is the distinct set of tables still
        /// flagged as changed.
        /// </summary>
        public override void SaveProjectInfo(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo, out List<string> editPrjInfoIds, out List<string> editTableIds)
        {
            editPrjInfoIds = new List<string>();
            editTableIds = new List<string>();
            var editIds = prjFileInfo.SaveEditProjectNumberInfo(projectEditInfo.AllProjectNumberList);
            editPrjInfoIds.AddRange(editIds);
            if (projectEditInfo.NeedReloadWordCatalogIds.Count > 0)
            {
                ProjectFileManager.Instance.ReloadWordTemplateList(prjFileInfo);
                // The template list is reloaded first, and then the Word editor reloads just the
                // flagged catalogs.
                ViewModelExtensions.GetVM<WordEditViewModel>().LoadWordTemplateList(projectEditInfo.NeedReloadWordCatalogIds);
            }
            var projectInfoIds = SaveProjectTable(prjFileInfo, projectEditInfo);
            editPrjInfoIds.AddRange(projectInfoIds);
            editTableIds.AddRange(projectEditInfo.AllProjectTableList.Where(p => p.IsValueChange).Select(p => p.Id).Distinct());
        }

        /// <summary>
        /// "Switcher" copies edited infos into the leader row's cells, and "Switcher_Inverse"
        /// copies edited leader cells into the infos. Any other markId does nothing. Unlike
        /// SaveProjectTable, no change flags are reset and no Ids are reported.
        /// </summary>
        public override void SwitcherSave(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo, string markId)
        {
            if (markId == "Switcher")
            {
                var projectTableList = prjFileInfo.ProjectTableList;
                var prjInfo = prjFileInfo.ProjectInfoList;
                if (projectTableList != null)
                {
                    if (projectTableList.Any(t => t.Name == PrjTableTotal.Consortium))
                    {
                        var tabRows = projectTableList.First(t => t.Name == PrjTableTotal.Consortium).TabRows;
                        foreach (var row in tabRows)
                        {
                            if (row.TabRows.Values.Any(c => c.Name == HebingpiCol.IsLeader && !string.IsNullOrEmpty(c.Value) && (c.Value == "是" || c.Value.ToLower() == "true")))
                            {
                                var funcPr = row.TabRows.Values.FirstOrDefault(c => c.Name == HebingpiCol.IsNeedFillMember);
                                if (funcPr != null)
                                {
                                    // Only an info the user has changed is pushed into the row, so
                                    // untouched infos never overwrite table values.
                                    var item = prjInfo.FirstOrDefault(p => p.Name == PrjInfoTotal.IsConsortium && p.IsValueChange);
                                    if (item != null)
                                    {
                                        if (funcPr.Value != item.Value)
                                        {
                                            funcPr.Value = item.Value;
                                        }
                                    }
                                }
                                funcPr = row.TabRows.Values.FirstOrDefault(c => c.Name == HebingpiCol.IsNeedFillMemberPowerAttorney);
                                if (funcPr != null)
                                {
                                    var item = prjInfo.FirstOrDefault(p => p.Name == PrjInfoTotal.NeedConsortiumProxy && p.IsValueChange);
                                    if (item != null)
                                    {
                                        if (funcPr.Value != item.Value)
                                        {
                                            funcPr.Value = item.Value;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else if (markId == "Switcher_Inverse")
            {
                var projectTableList = prjFileInfo.ProjectTableList;
                var prjInfo = prjFileInfo.ProjectInfoList;
                if (projectTableList != null)
                {
                    if (projectTableList.Any(t => t.Name == PrjTableTotal.Consortium))
                    {
                        var tabRows = projectTableList.First(t => t.Name == PrjTableTotal.Consortium).TabRows;
                        foreach (var row in tabRows)
                        {
                            if (row.TabRows.Values.Any(c => c.Name == HebingpiCol.IsLeader && !string.IsNullOrEmpty(c.Value) && (c.Value == "是" || c.Value.ToLower() == "true")))
                            {
                                // In this direction the trigger is the cell's own change flag, and
                                // the info takes the first matching cell's value.
                                if (row.TabRows.Values.Any(c => c.Name == HebingpiCol.IsNeedFillMember && c.IsValueChange))
                                {
                                    var item = prjInfo.FirstOrDefault(p => p.Name == PrjInfoTotal.IsConsortium);
                                    if (item != null)
                                    {
                                        if (row.TabRows.Values.Where(c => c.Name == HebingpiCol.IsNeedFillMember).Select(c => c.Value).FirstOrDefault() != item.Value)
                                        {
                                            item.Value = row.TabRows.Values.Where(c => c.Name == HebingpiCol.IsNeedFillMember).Select(c => c.Value).FirstOrDefault();
                                        }
                                    }
                                }
                                if (row.TabRows.Values.Any(c => c.Name == HebingpiCol.IsNeedFillMemberPowerAttorney && c.IsValueChange))
                                {
                                    var item = prjInfo.FirstOrDefault(p => p.Name == PrjInfoTotal.NeedConsortiumProxy);
                                    if (item != null)
                                    {
                                        if (row.TabRows.Values.Where(c => c.Name == HebingpiCol.IsNeedFillMemberPowerAttorney).Select(c => c.Value).FirstOrDefault() != item.Value)
                                        {
                                            item.Value = row.TabRows.Values.Where(c => c.Name == HebingpiCol.IsNeedFillMemberPowerAttorney).Select(c => c.Value).FirstOrDefault();
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Follows the same order as SaveProjectInfo but discards the changed-Id lists, so callers
        /// get no report of what changed.
        /// </summary>
        public override void SaveProjectReuseInfo(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo)
        {
            prjFileInfo.SaveEditProjectNumberInfo(projectEditInfo.AllProjectNumberList);
            if (projectEditInfo.NeedReloadWordCatalogIds.Count > 0)
            {
                ProjectFileManager.Instance.ReloadWordTemplateList(prjFileInfo);
                ViewModelExtensions.GetVM<WordEditViewModel>().LoadWordTemplateList(projectEditInfo.NeedReloadWordCatalogIds);
            }
            SaveProjectTable(prjFileInfo, projectEditInfo);
        }

        /// <summary>
        /// Searches the 业务SPECILBIDBOX folder recursively for a path containing ZBFILE\ZBFILE.XML,
        /// compared in upper case. If none is found, it falls back to default.xml in that folder's
        /// top level only, which gives null when that is missing too. A missing folder gives "".
        /// fileFolder must end with a separator.
        /// </summary>
        public static string GetZbXmlFile(string fileFolder)
        {
            if (Directory.Exists(fileFolder + @"业务SPECILBIDBOX\"))
            {
                foreach (string fileInFolder in Directory.EnumerateFiles(fileFolder + @"业务SPECILBIDBOX\", "*", SearchOption.AllDirectories))
                {
                    if (fileInFolder.ToUpper().LastIndexOf("ZBFILE\\ZBFILE.XML") > 0)
                    {
                        return fileInFolder;
                    }
                }
                return Directory.EnumerateFiles(fileFolder + @"业务SPECILBIDBOX\", "default.xml").FirstOrDefault<string>();
            }
            return "";
        }

        /// <summary>
        /// Copies tender values by matching Name into the infos that already exist. Tender items
        /// with no match are dropped, and no new infos are added. Afterwards the consortium field
        /// is derived, the attachment catalog Id is set and the data XML is written.
        /// </summary>
        public override void ImportTenderData(XmlDocument zbXml, BidderFileInfo currentPrjFile)
        {
            var tenderInfoList = ProjectInfoManager.GetTenderFileInfo(zbXml, currentPrjFile.ValidateList);
            // A new empty list makes the copy loop a no-op and leaves the consortium field
            // unfound.
            if (currentPrjFile.ProjectInfoList == null)
            {
                currentPrjFile.ProjectInfoList = new ThreadSafeObservableCollection<ProjectNumberInfo>();
            }
            foreach (var bidInfo in currentPrjFile.ProjectInfoList)
            {
                var importInfo = tenderInfoList.FirstOrDefault(p => p.Name == bidInfo.Name);
                if (importInfo != null)
                {
                    bidInfo.Value = importInfo.Value;//避免二次编辑后标书文件中信息更新
                }   
            }
            var consortiumField = currentPrjFile.ProjectInfoList.FirstOrDefault(p => p.Name == PrjInfoTotal.IsConsortiumBid);
            // When consortium bids are not accepted, the field is hidden and blanked. Otherwise it
            // is shown and set from the consortium table: "是" when that table has more than one
            // row, for example a leader plus one member, and "否" for one row or none.
            if (consortiumField != null && !currentPrjFile.IsAcceptConsortium)
            {
                                consortiumField.IsHide = true;
                consortiumField.Value = "";
            }
            else if (consortiumField != null)
            {
                consortiumField.IsHide = false;
                if (currentPrjFile.ProjectTableList.Any(t => t.Code == PrjTableTotal.TableCode_Consortium && t.TabRows != null && t.TabRows.Count > 1))
                {
                    consortiumField.Value = "是";
                }
                else
                {
                    consortiumField.Value = "否";
                }
            }
            // XElementConfig must have at least one WordCatalog with IsMarkAttachmentFile="Y" and
            // an Id attribute. The first such catalog's Id becomes the attachment table Id.
            currentPrjFile.AttachmentFileTableId = currentPrjFile.XElementConfig.Elements("WordCatalog").FirstOrDefault(t => t.Attribute("IsMarkAttachmentFile")?.Value == "Y").Attribute("Id").Value;
            ProjectFileManager.Instance.CreateDataXml(currentPrjFile);
        }

        /// <summary>
        /// No extra step after a general update for this project type.
        /// </summary>
        public override void AfterUpdate(BidderFileInfo prjFileInfo)
        {
        }

        /// <summary>
        /// Both SortIdxCompare checks must pass. One compares the fixed "1.2.5" against the current
        /// update version, and the other compares the config version against "1.3.2". Only then
        /// does the 5_11 transaction run, followed by a full Word refresh so the editor reflects
        /// the updated file.
        /// </summary>
        public override void AfterUpdateDY(BidderFileInfo prjFileInfo)
        {
            if (FormatHelper.SortIdxCompare("1.2.5", prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion, false) &&
                FormatHelper.SortIdxCompare(prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion, "1.3.2", false))
            {
                TxFileUpdate_RalvaDexNormalZgys.UpdateBidTx_5_11(prjFileInfo);
                ViewModelExtensions.GetVM<WordEditViewModel>().UpdateAllWord(true,null,null);
            }
        }
    }
}
