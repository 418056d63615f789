/*
 * Implements the QuavoVel bid-file hooks of MainVmBussBase for the main screen. It loads bid data
 * and writes the config to IList.xml, and imports project info and tables from a package the user
 * picks. It saves edited project numbers and tables, and keeps goods-table serial cells in step
 * with project-info items in both directions. It also fills Word templates from tender data,
 * chooses and unzips the template zip, and runs version-gated upgrade steps. All methods work on
 * the BidderFileInfo passed in, except the import, which also reads
 * ProjectFileManager.CurrentBidderFileInfo. View models come from ViewModelExtensions.GetVM, and
 * Word caches come from StaticObj.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using FileVerification.Business.Interface;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.Business.DataManager;
using Caliburn.Micro;
using System.Windows.Forms;
using FileVerification.Business;
using FileVerification.Business.ProjectReuse;
using System.Windows.Controls;
using System.Windows;
using FileVerification.Common.Cpm;
using StaticObj = FileVerification.WPF.ViewModelBase.Common.StaticObj;
namespace FileVerification.WPF.Bid.ViewModel.Areas.QuavoVel.VmBuss
{
    /// <summary>
    /// 主界面
    /// </summary>
    public class MainVmBuss_QuavoVel : MainVmBussBase
    {
        #region VM构造函数
        /// <summary>
        /// Passes both services to the base class and adds no state of its own.
        /// </summary>
        public MainVmBuss_QuavoVel(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(windowManager, messageBoxService) { }
        #endregion

        #region 文件更新

        /// <summary>
        /// Acts only on VersionUpdate. It upgrades the old archives, then re-reads the bidder data
        /// and returns true. For every other update type it does nothing and returns false.
        /// </summary>
        public override bool UpdateFile(BidderFileInfo prjFileInfo)
        {

            if (prjFileInfo.UpdateType == FileVerification.Common.UpdateType.VersionUpdate)
            {
                UpgradeOldArchives(prjFileInfo, false);

                // Runs after UpgradeOldArchives, so the in-memory project data is read from the
                // upgraded files and not from the pre-upgrade ones.
                ProjectFileManager.Instance.ReadBidderData(prjFileInfo);
                return true;
            }
            return false;
        }

        #endregion

        #region 加载投标文件数据
        /// <summary>
        /// The order matters: project numbers and tables are loaded first, then the tables'
        /// editable-column flags, then attachments. The config is written to disk last, so the
        /// saved XML and the cleared change flags reflect everything loaded above.
        /// </summary>
        public override void LoadData(BidderFileInfo bidderFile, bool isNewFile)
        {
            // Project-number items are loaded before tables, and SetProjectTableColShowInEdit then
            // works on the tables just loaded.
            ProjectInfoManager.LoadProjectNumberData(bidderFile);
            ProjectTableManager.LoadProjectTableData(bidderFile);

            //将项目表格中的显示添加到可编辑列表中
            ProjectTableManager.SetProjectTableColShowInEdit(bidderFile);

            // 加载附件文件
            ProjectFileManager.Instance.LoadAttachmentFileData(bidderFile);

            // Must stay last: it clears IsValueChange on every project-info item, so values set by
            // the loaders above are not later taken for user edits.
            SaveProjectFileXml(bidderFile);//将config保存到本地
        }
        /// <summary>
        /// 将config保存到本地
        /// </summary>
        /// <param name="bidderFile"></param>
        private void SaveProjectFileXml(BidderFileInfo bidderFile)
        {
            // BaseDir is joined by plain string concatenation, so it must already end with a
            // directory separator for IList.xml to land inside it.
            bidderFile.XElementConfig.Save(bidderFile.BaseDir + @"IList.xml");

            // Save paths such as SwitcherSave and SaveProjectTable filter on IsValueChange.
            // Resetting it here makes freshly loaded values count as unchanged.
            foreach (var t in bidderFile.ProjectInfoList)
            {
                t.IsValueChange = false;
            }
        }

        #endregion

        #region 从其他项目文件复制信息
        /// <summary>
        /// Lets the user pick a package, unzips it to a unique temp folder and checks that its root
        /// alias matches this template type. It then builds project infos and tables from the
        /// program's own IList.xml for the current update version and overlays the package's
        /// values. The out collections and strings start empty, so callers get non-null results
        /// even when false is returned on cancel, on a missing file, on unzip failure or on an
        /// incompatible package.
        /// </summary>
        public override bool ReadProjectDataFormFile(out ThreadSafeObservableCollection<ProjectNumberInfo> prjInfos, out ThreadSafeObservableCollection<ProjectTable> tables, out string unzipDir, out string errorMsg)
        {
            unzipDir = string.Empty;
            errorMsg = string.Empty;
            prjInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>();
            tables = new ThreadSafeObservableCollection<ProjectTable>();
            // These collections hold the full structure built from the template. Only a filtered,
            // formatted subset is copied into prjInfos and tables at the end.
            ThreadSafeObservableCollection<ProjectNumberInfo> newPrjInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>();
            ThreadSafeObservableCollection<ProjectTable> newTables = new ThreadSafeObservableCollection<ProjectTable>();
            ThreadSafeObservableCollection<ValidateInfo> newValidates = new ThreadSafeObservableCollection<ValidateInfo>();
            ThreadSafeObservableCollection<SelectInfo> newSelects = new ThreadSafeObservableCollection<SelectInfo>();
            OpenFileDialog ofd = new OpenFileDialog();
            // Only .zip and .tb files are offered; the extension is lower-cased below before it is
            // compared with the constants.
            ofd.Filter = "支持导入的文件类型(压缩文件、文件模板)|*.zip;*.tb";
            // Cancelling the dialog falls through to return false with errorMsg still empty, so
            // the caller can tell a cancel from an incompatible package.
            if (ofd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                List<TableValidate> validates = new List<TableValidate>();
                string filePath = ofd.FileName;
                if (File.Exists(filePath))
                {
                    // Lower-casing makes ".ZIP" and ".zip" take the same branch.
                    string fileExtension = Path.GetExtension(filePath).ToLower();
                    string configPath = "";
                    string framePath = "";
                    string cfgFilePath = "";

                    // A new Guid per call gives each import its own extraction folder under the
                    // application's Temp directory, so repeated imports never unzip over each
                    // other.
                    string tempDir = AppDomain.CurrentDomain.BaseDirectory + @"Temp\" + Guid.NewGuid().ToString() + "\\";

                    // If extraction fails, unzipDir stays empty and the method ends with false and
                    // no error message.
                    if (ZipHelper.UnZipFiles(filePath, tempDir, false, ""))
                    {
                        // The extraction folder is handed back through unzipDir so the caller can
                        // use the unzipped files.
                        unzipDir = tempDir;
                        bool isCompatible = false;
                        if (fileExtension == BaseConstant.FileExtension_zip || fileExtension == BaseConstant.FileExtension_gysw)
                        {
                            // For zip packages this path is used only for the alias check. Once
                            // the package is accepted it is overwritten with the template's own
                            // IList.xml.
                            configPath = tempDir + FileAttribute.YLwb3_GYSw;
                            // A zip package is accepted only when its config root alias is exactly
                            // the system prefix followed by the QuavoVelBidFile template type name.
                            isCompatible = XmlHelper.GetXmlAttributeValue(XDocument.Load(configPath).Root, BaseConstant.XML_ATTRIBUTE_ALIAS) == (@"采招系统" + TemplateFileType.QuavoVelBidFile.ToString());
                            // The bundle file inside the package is kept. It is the value source
                            // for zip packages, which have no cfg file.
                            framePath = tempDir + BaseConstant.BundleBidFileName;
                        }
                        else if (fileExtension == BaseConstant.FileExtension_tb)
                        {
                            // Takes the first file under the package's Config folder whose name
                            // ends in .cfg, ignoring case. Unlike the zip check, the alias here
                            // only has to contain the template type name.
                            cfgFilePath = Directory.GetFiles(tempDir + @"Config").Where(f => f.ToLower().EndsWith(".cfg")).FirstOrDefault();
                            XElement rootNode = XDocument.Load(cfgFilePath).Element(BaseConstant.XML_NODE_ROOT);
                            isCompatible = rootNode != null && XmlHelper.GetXmlAttributeValue(rootNode, BaseConstant.XML_ATTRIBUTE_ALIAS).Contains("QuavoVelBidTemplateFile");
                        }
                        else if (fileExtension == BaseConstant.FileExtension_txb)
                        {
                            // Same check as for .tb, but the file is the first .xml under the
                            // package's Data folder.
                            cfgFilePath = Directory.GetFiles(tempDir + @"Data").Where(f => f.ToLower().EndsWith(".xml")).FirstOrDefault();
                            XElement rootNode = XDocument.Load(cfgFilePath).Element(BaseConstant.XML_NODE_ROOT);
                            isCompatible = rootNode != null && XmlHelper.GetXmlAttributeValue(rootNode, BaseConstant.XML_ATTRIBUTE_ALIAS).Contains("QuavoVelBidTemplateFile");
                        }
                        // Any extension outside the three handled branches leaves isCompatible
                        // false and ends here with the incompatibility message.
                        if (!isCompatible)
                        {
                            errorMsg = @"当前ZIP压缩包与项目专业类型不兼容。";
                            return false;
                        }

                        if (isCompatible)
                        {
                            // The field structure always comes from the program's own template,
                            // prepared for the open file's CurrentUpdateVersion. The package
                            // supplies only values, applied on top further down.
                            configPath = Path.Combine(ConfigInfoManager.PrepareFileTemplateFile(FilePath.SecondBidFile, "", ProjectFileManager.CurrentBidderFileInfo.UpdateVersionInfo.CurrentUpdateVersion), @"IList.xml");
                        }
                        if (!string.IsNullOrEmpty(configPath))
                        {
                            // Fills newPrjInfos and newValidates from the template config. The
                            // loaded document is returned and reused for the table build and the
                            // select-list lookup.
                            XDocument docConfig = ProjectReuseManager.ProjectInfosBuild(newPrjInfos, newValidates, configPath, "");

                            // Builds the table definitions from the same config document.
                            // Table-level validations are collected in the local validates list.
                            ProjectReuseManager.ProjectTablesBuild(newTables, newValidates, validates, docConfig);

                            // A cfg file exists only for .tb and .txb packages, and it takes
                            // precedence. Zip packages fall back to the bundle file found in the
                            // extracted folder.
                            if (!string.IsNullOrEmpty(cfgFilePath))
                            {
                                XDocument cfgDoc = XDocument.Load(cfgFilePath);
                                ProjectReuseManager.ProjectInfoCmpt(newPrjInfos, newValidates, cfgDoc);
                                ProjectReuseManager.ProjectTableFieldCmpt(newTables, cfgDoc, true);
                            }
                            else if (!string.IsNullOrEmpty(framePath))
                            {
                                ProjectInfoManager.GetAllModel(framePath, newPrjInfos);
                                ProjectInfoManager.GetProjectTableList(framePath, newTables);
                            }

                            // Select-list definitions are read only from direct children of the
                            // config's root element.
                            List<XElement> selectNodeList = docConfig.XPathSelectElements("/root/" + FileAttribute.NFormSelect).ToList();
                            if (selectNodeList != null && selectNodeList.Count > 0)
                            {
                                ProjectReuseManager.SelectListUpdate(newSelects, selectNodeList);
                            }
                            if (isCompatible)
                            {
                                // Only items that carry a value are offered for copying, and the
                                // AttachProject item is always left out.
                                prjInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>(newPrjInfos.Where(t => !string.IsNullOrEmpty(t.Value) && t.Name != DefaultInitProjectInfo.AttachProject).ToList());
                                foreach (var item in prjInfos)
                                {
                                    // Each kept item's value is reformatted by ProjectReuseManager
                                    // before it is returned.
                                    ProjectReuseManager.FormatProjectInfoValue(item);
                                }
                                // Tables without rows are dropped, so the caller only sees tables
                                // that have data to copy.
                                tables = new ThreadSafeObservableCollection<ProjectTable>(newTables.Where(t => t.TabRows != null && t.TabRows.Count > 0).ToList());
                                foreach (var item in tables)
                                {
                                    item.IsShowSelect = true;//为了显示列的可编辑状态
                                    foreach (var row in item.TabRows)
                                    {
                                        row.IsSelected = true;//为了显示列的可编辑状态
                                        // Gives each row a back-reference to the filtered table
                                        // object it now belongs to.
                                        row.PrjTable = item;
                                        foreach (var celItem in row.TabRows.Values)
                                        {
                                            // Every cell value in the row is formatted the same
                                            // way the project-info values were above.
                                            ProjectReuseManager.FormatProjectSpecializedInfoValue(celItem);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                //通过文件名匹配导入
                                string frameFileInfoDir = AppDomain.CurrentDomain.BaseDirectory + @"BoxSetting\BidList";
                                if (File.Exists(frameFileInfoDir))
                                {
                                    Dictionary<string, string> replaceOnlyKeyTypeDict = ProjectReuseManager.GetSameWordFieldName(prjInfos, newPrjInfos, frameFileInfoDir);

                                    ThreadSafeObservableCollection<ProjectTable> newProjectTableList = new ThreadSafeObservableCollection<ProjectTable>(JsonHelper.Deserialize<List<ProjectTable>>(JsonHelper.Serialize(ProjectFileManager.CurrentBidderFileInfo.ProjectTableList.ToList())));

                                    foreach (var table in newProjectTableList)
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
                                    ProjectReuseManager.ProjectTableMapperDic(tables, newTables, replaceOnlyKeyTypeDict, newProjectTableList);
                                }
                            }
                        }

                        // Visibility is applied against the currently open bidder file, not the
                        // imported package. It also runs when prjInfos is empty.
                        ProjectInfoManager.SetProjectInfoVisible(ProjectFileManager.CurrentBidderFileInfo, prjInfos);
                        return true;
                    }
                }
            }
            return false;
        }
        #endregion

        #region 保存项目信息
        /// <summary>
        /// Saves edited project-number items first, refreshes Word templates when the edit info
        /// lists catalogs to reload, and then saves the tables. It reports the project-info ids
        /// changed by both steps and the distinct ids of tables whose IsValueChange is set after
        /// saving.
        /// </summary>
        public override void SaveProjectInfo(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo, out List<string> editPrjInfoIds, out List<string> editTableIds)
        {
            editPrjInfoIds = new List<string>();
            editTableIds = new List<string>();

            #region 项目号

            var editPrjInfoList1 = prjFileInfo.SaveEditProjectNumberInfo(projectEditInfo.AllProjectNumberList);
            editPrjInfoIds.AddRange(editPrjInfoList1);

            // This check runs before SaveProjectTable. Ids that SaveProjectTable adds to
            // NeedReloadWordCatalogIds during this call are not handled by this block.
            if (projectEditInfo.NeedReloadWordCatalogIds.Count > 0) //表格数据有Word的情况
            {
                ProjectFileManager.Instance.ReloadWordTemplateList(prjFileInfo);
                WordEditViewModel vm = ViewModelExtensions.GetVM<WordEditViewModel>(false);
                vm.LoadWordTemplateList(projectEditInfo.NeedReloadWordCatalogIds);
            }
            #endregion

            #region 保存项目表格数据

            // Adds the ids of project-info items that SaveProjectTable rewrote from goods-table
            // serial cells. The list is not de-duplicated, so an id can appear twice.
            var editPrjInfoList = SaveProjectTable(prjFileInfo, projectEditInfo);
            editPrjInfoIds.AddRange(editPrjInfoList);

            #endregion

            // Distinct keeps each changed table id once even if the table list holds duplicates.
            editTableIds.AddRange(projectEditInfo.AllProjectTableList.Where(p => p.IsValueChange).Select(p => p.Id).Distinct());
        }
        #endregion

        #region 切换页时保存
        /// <summary>
        /// Copies values between project-info items and table cells when the user switches page,
        /// based on markId. "assessGoods" pushes changed project-info values into the goods,
        /// section and standard tables. "examineStandard" pulls changed goods-table serial cells
        /// back into project-info items. Any other markId does nothing.
        /// </summary>
        public override void SwitcherSave(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo, string markId)
        {
            if (markId == "assessGoods")
            {
                ThreadSafeObservableCollection<ProjectTable> prjtableList = projectEditInfo.AllProjectTableList;
                ThreadSafeObservableCollection<ProjectNumberInfo> prjInfoModels = projectEditInfo.AllProjectNumberList;
                string bidSectionNameValue = "";
                string bidSectionValue = "";
                // Only a bid-section name or section the user has changed counts. Otherwise the
                // value stays empty and the section-related updates below are skipped.
                ProjectNumberInfo bidSectionNameModel = prjInfoModels.FirstOrDefault(p => p.Name == DefaultInitProjectInfo.BidSectionName && p.IsValueChange);
                if (bidSectionNameModel != null)
                {
                    bidSectionNameValue = bidSectionNameModel.Value;
                }
                ProjectNumberInfo bidSectionModel = prjInfoModels.FirstOrDefault(p => p.Name == DefaultInitProjectInfo.BidSection && p.IsValueChange);
                if (bidSectionModel != null)
                {
                    bidSectionValue = bidSectionModel.Value;
                }
                if (prjtableList != null)
                {
                    if (prjtableList.Any(t => t.Name == DefaultProjectTableDefineAttribute.GoodsTable))
                    {
                        // Each goods-table row is recognised by the marker value in its
                        // SerialNoSmall cell. The text being kept in step lives in the same row's
                        // SerialNoEdit cell.
                        foreach (var row in prjtableList.First(p => p.Name == DefaultProjectTableDefineAttribute.GoodsTable).TabRows)
                        {
                            if (row.TabRows.Values.Any(a => a.Name == DefaultCXKeys.SerialNoSmall && a.Value == DefaultInitProjectInfo.ProjectNumber))
                            {
                                ProjectSpecializedInfo colModel = row.TabRows.Values.FirstOrDefault(a => a.Name == DefaultCXKeys.SerialNoEdit);
                                if (colModel != null)
                                {
                                    ProjectNumberInfo prjNumModel = prjInfoModels.FirstOrDefault(p => p.Name == DefaultInitProjectInfo.ProjectNumber && p.IsValueChange);
                                    // str is the saved project number from the file, while
                                    // prjNumModel holds the edited one. The saved value is what
                                    // gets searched for inside the cell.
                                    string str = prjFileInfo.ProjectInfoList.Where(p => p.Name == DefaultInitProjectInfo.ProjectNumber).Select(p => p.Value).FirstOrDefault();
                                    // Example: saved "A100", edited "B200", cell "A100-1-1-1".
                                    // IndexOf finds the saved number at 0, four characters are
                                    // removed and "B200" is inserted, giving "B200-1-1-1". A cell
                                    // that does not contain the saved number is reset to
                                    // "B200-1-1-1". Only the first occurrence is replaced.
                                    if (prjNumModel != null && colModel.Value != prjNumModel.Value + "-1-1-1")
                                    {
                                        if (!string.IsNullOrEmpty(str) && !string.IsNullOrEmpty(colModel.Value) && colModel.Value.Contains(str))
                                        {
                                            int idx = colModel.Value.IndexOf(str, StringComparison.Ordinal);
                                            colModel.Value = colModel.Value.Remove(idx, str.Length).Insert(idx, prjNumModel.Value);
                                        }
                                        else
                                        {
                                            colModel.Value = prjNumModel.Value + "-1-1-1";
                                        }
                                    }

                                }
                            }

                            // Same replacement as above, but for the row marked W83HSHDJValue. The
                            // source is the item whose WordFieldName is DBBBH, and the fallback
                            // suffix is "-1-1-2". The skip test compares the cell with the bare
                            // edited value, not the suffixed one.
                            if (row.TabRows.Values.Any(a => a.Name == DefaultCXKeys.SerialNoSmall && a.Value == WordBookmarkAttribute.W83HSHDJValue))
                            {
                                ProjectSpecializedInfo colModel = row.TabRows.Values.FirstOrDefault(a => a.Name == DefaultCXKeys.SerialNoEdit);
                                if (colModel != null)
                                {
                                    ProjectNumberInfo prjNumModel = prjInfoModels.FirstOrDefault(p => p.WordFieldName == WordBookmarkAttribute.DBBBH && p.IsValueChange);
                                    string str = prjFileInfo.ProjectInfoList.Where(p => p.WordFieldName == WordBookmarkAttribute.DBBBH).Select(p => p.Value).FirstOrDefault();
                                    if (prjNumModel != null && colModel.Value != prjNumModel.Value)
                                    {
                                        if (!string.IsNullOrEmpty(str) && !string.IsNullOrEmpty(colModel.Value) && colModel.Value.Contains(str))
                                        {
                                            int idx = colModel.Value.IndexOf(str, StringComparison.Ordinal);
                                            colModel.Value = colModel.Value.Remove(idx, str.Length).Insert(idx, prjNumModel.Value);
                                        }
                                        else
                                        {
                                            colModel.Value = prjNumModel.Value + "-1-1-2";
                                        }
                                    }

                                }
                            }

                            // The row marked SBHNumber stores the section name behind a leading
                            // "【". The examineStandard branch strips that character again when
                            // reading the cell back.
                            if (!string.IsNullOrEmpty(bidSectionNameValue))
                            {
                                if (row.TabRows.Values.Any(a => a.Name == DefaultCXKeys.SerialNoSmall && a.Value == WordBookmarkAttribute.SBHNumber))
                                {
                                    ProjectSpecializedInfo col = row.TabRows.Values.FirstOrDefault(a => a.Name == DefaultCXKeys.SerialNoEdit);
                                    if (col != null && col.Value != "【" + bidSectionNameValue) {
                                        col.Value = "【" + bidSectionNameValue;
                                    }
                                }
                            }
                            // Rows marked W83DBBH or W83ZBBH both take the value of the item named
                            // W83DBBH. That item is matched by Name here, not by WordFieldName.
                            if (row.TabRows.Values.Any(a => a.Name == DefaultCXKeys.SerialNoSmall && (a.Value == WordBookmarkAttribute.W83DBBH || a.Value == WordBookmarkAttribute.W83ZBBH)))
                            {
                                ProjectSpecializedInfo col = row.TabRows.Values.FirstOrDefault(a => a.Name == DefaultCXKeys.SerialNoEdit);
                                if (col != null) {
                                    ProjectNumberInfo prjNumModel = prjInfoModels.FirstOrDefault(p => p.Name == WordBookmarkAttribute.W83DBBH && p.IsValueChange);
                                    if (prjNumModel != null && col.Value != prjNumModel.Value)
                                    {
                                        col.Value = prjNumModel.Value;
                                    }
                                }
                            }
                        }
                    }

                    // The section-table row is found by an AssessMoneyCapital cell holding the
                    // SBHNumber marker. Its SBHName and SBH cells receive the changed section name
                    // and section.
                    ProjectTable secTable = prjtableList.FirstOrDefault(p => p.Name == DefaultProjectTableDefineAttribute.SectionTable);
                    if (secTable != null)
                    {
                        ProjectSpecializedRowInfo secRow = secTable.TabRows.FirstOrDefault(p => p.TabRows.Values.Any(y => y.Name == DefaultCXKeys.AssessMoneyCapital && y.Value == WordBookmarkAttribute.SBHNumber));
                        if (secRow != null)
                        {
                            if (!string.IsNullOrEmpty(bidSectionNameValue))
                            {
                                ProjectSpecializedInfo col = secRow.TabRows.Values.FirstOrDefault(p => p.Name == WordBookmarkAttribute.SBHName);
                                if (col != null && col.Value != bidSectionNameValue)
                                {
                                    col.Value = bidSectionNameValue;
                                }
                            }
                            if (!string.IsNullOrEmpty(bidSectionValue))
                            {
                                ProjectSpecializedInfo col = secRow.TabRows.Values.FirstOrDefault(p => p.Name == WordBookmarkAttribute.SBH);
                                if (col != null && col.Value != bidSectionValue)
                                {
                                    col.Value = bidSectionValue;
                                }
                            }

                        }
                    }

                    // Same update for the standard table, but there the row is identified by its
                    // TableRowRequestDel cell.
                    ProjectTable standardTable = prjtableList.FirstOrDefault(p => p.Name == DefaultProjectTableDefineAttribute.AssessStandardTable);
                    if (standardTable != null)
                    {
                        ProjectSpecializedRowInfo standardRow = standardTable.TabRows.FirstOrDefault(p => p.TabRows.Values.Any(y => y.Name == ProjectTableSystemKeys.TableRowRequestDel && y.Value == WordBookmarkAttribute.SBHNumber));
                        if (standardRow != null)
                        {
                            if (!string.IsNullOrEmpty(bidSectionNameValue))
                            {
                                ProjectSpecializedInfo col = standardRow.TabRows.Values.FirstOrDefault(p => p.Name == WordBookmarkAttribute.SBHName);
                                if (col != null && col.Value != bidSectionNameValue)
                                {
                                    col.Value = bidSectionNameValue;
                                }
                            }
                            if (!string.IsNullOrEmpty(bidSectionValue))
                            {
                                ProjectSpecializedInfo col = standardRow.TabRows.Values.FirstOrDefault(p => p.Name == WordBookmarkAttribute.SBH);
                                if (col != null && col.Value != bidSectionValue)
                                {
                                    col.Value = bidSectionValue;
                                    // This return only ends the method early. No further steps
                                    // follow in this branch.
                                    return;
                                }
                            }

                        }
                    }
                }
            }
            else if (markId == "examineStandard")
            {
                // Reverse direction: the goods-table cells are the source, and only rows whose
                // SerialNoEdit cell has IsValueChange set are read back into the project-info edit
                // list.
                ThreadSafeObservableCollection<ProjectTable> prjtableList = projectEditInfo.AllProjectTableList;
                ThreadSafeObservableCollection<ProjectNumberInfo> prjInfoModels = projectEditInfo.AllProjectNumberList;
                if (prjtableList != null)
                {
                    if (prjtableList.Any(t => t.Name == DefaultProjectTableDefineAttribute.GoodsTable))
                    {
                        foreach (var row in prjtableList.First(p => p.Name == DefaultProjectTableDefineAttribute.GoodsTable).TabRows)
                        {
                            if (row.TabRows.Values.Any(a => a.Name == DefaultCXKeys.SerialNoSmall && a.Value == DefaultInitProjectInfo.ProjectNumber))
                            {
                                if (row.TabRows.Values.Any(a => a.Name == DefaultCXKeys.SerialNoEdit && a.IsValueChange))
                                {
                                    // The cell text is passed through
                                    // Helper.ReplaceChinesesWithSpace and trimmed, and the result
                                    // must parse as an int. The string is stored, not the parsed
                                    // number, so "007" is kept as "007".
                                    string number = Helper.ReplaceChinesesWithSpace(row.TabRows.Values.Where(a => a.Name == DefaultCXKeys.SerialNoEdit).Select(a => a.Value).FirstOrDefault()).Trim();
                                    int count;
                                    if (int.TryParse(number, out count))
                                    {
                                        ProjectNumberInfo colModel = prjInfoModels.FirstOrDefault(p => p.Name == DefaultInitProjectInfo.ProjectNumber);
                                        if (colModel != null && colModel.Value != number)
                                        {
                                            colModel.Value = number;
                                        }
                                    }
                                }
                            }
                            if (row.TabRows.Values.Any(a => a.Name == DefaultCXKeys.SerialNoSmall && a.Value == WordBookmarkAttribute.W83HSHDJValue))
                            {
                                if (row.TabRows.Values.Any(a => a.Name == DefaultCXKeys.SerialNoEdit && a.IsValueChange))
                                {
                                    string number = Helper.ReplaceChinesesWithSpace(row.TabRows.Values.Where(a => a.Name == DefaultCXKeys.SerialNoEdit).Select(a => a.Value).FirstOrDefault()).Trim();
                                    int count;
                                    if (int.TryParse(number, out count))
                                    {
                                        // For the W83HSHDJValue row the target is the item whose
                                        // WordFieldName is DBBBH, not one matched by Name.
                                        ProjectNumberInfo colModel = prjInfoModels.FirstOrDefault(p => p.WordFieldName == WordBookmarkAttribute.DBBBH);
                                        if (colModel != null && colModel.Value != number)
                                        {
                                            colModel.Value = number.Trim();
                                        }
                                    }
                                }
                            }
                            if (row.TabRows.Values.Any(a => a.Name == DefaultCXKeys.SerialNoSmall && a.Value == WordBookmarkAttribute.SBHNumber))
                            {
                                if (row.TabRows.Values.Any(a => a.Name == DefaultCXKeys.SerialNoEdit && a.IsValueChange))
                                {
                                    // Replace removes every "【" in the cell. For example, "【Lot 2"
                                    // becomes "Lot 2". That name then goes to the BidSectionName
                                    // item and to the SBHName cells of the section and standard
                                    // tables.
                                    string sectionName = row.TabRows.Values.Where(a => a.Name == DefaultCXKeys.SerialNoEdit).Select(a => a.Value.Replace("【", "")).FirstOrDefault();
                                    ProjectNumberInfo colModel = prjInfoModels.FirstOrDefault(p => p.Name == DefaultInitProjectInfo.BidSectionName);
                                    if (colModel != null && colModel.Value != sectionName)
                                    {
                                        colModel.Value = sectionName;
                                    }
                                    ProjectTable secTable = prjtableList.FirstOrDefault(p => p.Name == DefaultProjectTableDefineAttribute.SectionTable);
                                    if (secTable != null)
                                    {
                                        ProjectSpecializedRowInfo secRow = secTable.TabRows.FirstOrDefault(p => p.TabRows.Values.Any(y => y.Name == DefaultCXKeys.AssessMoneyCapital && y.Value == WordBookmarkAttribute.SBHNumber));
                                        if (secRow != null)
                                        {
                                            ProjectSpecializedInfo col = secRow.TabRows.Values.FirstOrDefault(p => p.Name == WordBookmarkAttribute.SBHName);
                                            if (col != null && col.Value != sectionName)
                                            {
                                                col.Value = sectionName;
                                            }
                                        }
                                    }
                                    ProjectTable standardTable = prjtableList.FirstOrDefault(p => p.Name == DefaultProjectTableDefineAttribute.AssessStandardTable);
                                    if (standardTable != null)
                                    {
                                        ProjectSpecializedRowInfo standardRow = standardTable.TabRows.FirstOrDefault(p => p.TabRows.Values.Any(y => y.Name == ProjectTableSystemKeys.TableRowRequestDel && y.Value == WordBookmarkAttribute.SBHNumber));
                                        if (standardRow != null)
                                        {
                                            ProjectSpecializedInfo col = standardRow.TabRows.Values.FirstOrDefault(p => p.Name == WordBookmarkAttribute.SBHName);
                                            if (col != null && col.Value != sectionName)
                                            {
                                                col.Value = sectionName;
                                            }
                                        }
                                    }
                                }
                            }
                            if (row.TabRows.Values.Any(a => a.Name == DefaultCXKeys.SerialNoSmall && (a.Value == WordBookmarkAttribute.W83DBBH || a.Value == WordBookmarkAttribute.W83ZBBH)))
                            {
                                if (row.TabRows.Values.Any(a => a.Name == DefaultCXKeys.SerialNoEdit && a.IsValueChange))
                                {
                                    // These rows are copied verbatim, with no cleaning or numeric
                                    // check, into the item named W83DBBH.
                                    string value = row.TabRows.Values.Where(a => a.Name == DefaultCXKeys.SerialNoEdit).Select(a => a.Value).FirstOrDefault();
                                    ProjectNumberInfo colModel = prjInfoModels.FirstOrDefault(p => p.Name == WordBookmarkAttribute.W83DBBH);
                                    if (colModel != null && colModel.Value != value)
                                    {
                                        colModel.Value = value;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region 保存项目复用信息
        /// <summary>
        /// Same save sequence as SaveProjectInfo, but the ids of changed items and tables are not
        /// collected.
        /// </summary>
        public override void SaveProjectReuseInfo(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo)
        {
            #region 项目号

            prjFileInfo.SaveEditProjectNumberInfo(projectEditInfo.AllProjectNumberList);
            if (projectEditInfo.NeedReloadWordCatalogIds.Count > 0) //表格数据有Word的情况
            {
                ProjectFileManager.Instance.ReloadWordTemplateList(prjFileInfo);
                WordEditViewModel vm = ViewModelExtensions.GetVM<WordEditViewModel>(false);
                vm.LoadWordTemplateList(projectEditInfo.NeedReloadWordCatalogIds);
            }
            #endregion

            #region 项目表格

            SaveProjectTable(prjFileInfo, projectEditInfo);

            #endregion
        }
        #endregion

        #region 保存项目表格
        /// <summary>
        /// 保存项目表格信息
        /// </summary>
        /// <param name="prjFileInfo"></param>
        /// <param name="projectEditInfo"></param>
        /// <returns></returns>
        public override List<string> SaveProjectTable(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo, IList<ProjectTable> specTables = null)
        {
            // When specTables is given, only those tables are saved and synced. Otherwise every
            // table in the edit info is used.
            IList<ProjectTable> prjEditTableList = specTables == null ? projectEditInfo.AllProjectTableList : specTables;
            List<string> editPrjInfoIds = new List<string>();

            #region 保存项目表格记录

            // Tables are saved here and saved again after the goods-number step, which can add
            // more changed tables to the list.
            prjFileInfo.SaveEditProjectTable(prjEditTableList);

            var allPrjTable = prjFileInfo.ProjectTableList;
            var allPrjInfo = prjFileInfo.ProjectInfoList;
            #endregion

            #region 货物编号
            // The goods table is looked up in both the saved file and the edit list. The
            // goods-number rule below runs only when both contain it.
            ProjectTable assessGoodsTable = allPrjTable.FirstOrDefault(p => p.Name == DefaultInitProjectTableModelDefine.AssessGoodsName);
            ProjectTable editGoodsTable = prjEditTableList.FirstOrDefault(p => p.Name == DefaultInitProjectTableModelDefine.AssessGoodsName);

            List<string> reloadIds = new List<string>();
            bool isEdit = false;
            if (assessGoodsTable != null && editGoodsTable != null)
            {
                // The flag is true when any row has an SBHBeishu cell equal to "是". It is computed
                // once for the saved table and once for the edited table.
                var oldIsRepeatSBBHShow = assessGoodsTable.TabRows.Any(p =>
                    p.TabRows.ContainsKey(WordBookmarkAttribute.SBHBeishu) &&
                    p.TabRows[WordBookmarkAttribute.SBHBeishu].Value == "是");
                var newIsRepeatSBBHShow = editGoodsTable.TabRows.Any(p =>
                    p.TabRows.ContainsKey(WordBookmarkAttribute.SBHBeishu) &&
                    p.TabRows[WordBookmarkAttribute.SBHBeishu].Value == "是");

                // 需要修改货物编号
                ProjectNumberInfo goodsNumberInfo = allPrjInfo.FirstOrDefault(p => p.WordFieldName == WordBookmarkAttribute.HWBH);
                if (goodsNumberInfo != null)
                {
                    // The HWBH item mirrors the edited flag as "是" or "否". For example, if one
                    // edited row has "是" and the item holds "否", the item becomes "是", its id is
                    // queued for a Word reload and isEdit is set. It is also rewritten when only
                    // the saved and edited flags differ.
                    if (oldIsRepeatSBBHShow != newIsRepeatSBBHShow || goodsNumberInfo.Value != (newIsRepeatSBBHShow ? "是" : "否"))
                    {
                        goodsNumberInfo.Value = (newIsRepeatSBBHShow ? "是" : "否");
                        reloadIds.Add(goodsNumberInfo.Id);
                        isEdit = true;
                    }
                }
            }
            // Fetched unconditionally because it is needed both for the hide-clearing step and for
            // the re-initialisation at the end.
            ProjectInfoViewModel vm = ViewModelExtensions.GetVM<ProjectInfoViewModel>(false);
            if (isEdit)
            {
                // After the goods number changes, hidden table content is cleared across all edit
                // tables. Any changed table not yet in the list being saved is appended, so the
                // second save picks it up.
                vm.ClearProjectTableClearHide(prjFileInfo, projectEditInfo.AllProjectTableList);
                var remainList = projectEditInfo.AllProjectTableList.Where(x => x.IsValueChange && !prjEditTableList.Any(y => y.Id == x.Id)).ToArray();
                foreach (var id in remainList)
                {
                    prjEditTableList.Add(id);
                }
            }
            // Second save, which covers any tables appended just above.
            prjFileInfo.SaveEditProjectTable(prjEditTableList);
            #endregion

            #region 设置对应关系

            // The goods-table serial cells are pushed back into project-info items. This runs only
            // when the goods table in the edit list is marked changed, and it reads the saved
            // tables and items.
            if (prjEditTableList.Any(p => p.Name == DefaultProjectTableDefineAttribute.GoodsTable && p.IsValueChange))
            {
                foreach (var row in allPrjTable.First(p => p.Name == DefaultProjectTableDefineAttribute.GoodsTable).TabRows)
                {
                    if (row.TabRows.Values.Any(a => a.Name == DefaultCXKeys.SerialNoSmall && a.Value == DefaultInitProjectInfo.ProjectNumber))
                    {
                        if (row.TabRows.Values.Any(a => a.Name == DefaultCXKeys.SerialNoEdit && a.IsValueChange))
                        {
                            string number = Helper.ReplaceChinesesWithSpace(row.TabRows.Values.Where(a => a.Name == DefaultCXKeys.SerialNoEdit).Select(a => a.Value).FirstOrDefault()).Trim();
                            int count;
                            if (int.TryParse(number, out count))
                            {
                                // The project number follows the cleaned, numeric SerialNoEdit
                                // text, using the same helper-and-trim rule as SwitcherSave.
                                ProjectNumberInfo prjNumModel = allPrjInfo.FirstOrDefault(p => p.Name == DefaultInitProjectInfo.ProjectNumber);
                                if (prjNumModel != null && prjNumModel.Value != number)
                                {
                                    prjNumModel.Value = number;
                                    // The item is marked not pending, because its new value came
                                    // from the table, and its id is returned so the caller can
                                    // refresh it.
                                    prjNumModel.IsValueChange = false;
                                    editPrjInfoIds.Add(prjNumModel.Id);
                                }
                            }
                        }
                    }
                    if (row.TabRows.Values.Any(a => a.Name == DefaultCXKeys.SerialNoSmall && a.Value == WordBookmarkAttribute.W83HSHDJValue))
                    {
                        if (row.TabRows.Values.Any(a => a.Name == DefaultCXKeys.SerialNoEdit && a.IsValueChange))
                        {
                            string number = Helper.ReplaceChinesesWithSpace(row.TabRows.Values.Where(a => a.Name == DefaultCXKeys.SerialNoEdit).Select(a => a.Value.Trim()).FirstOrDefault()).Trim();
                            int count;
                            if (int.TryParse(number, out count))
                            {
                                // The item is matched by WordFieldName DBBBH, unlike the
                                // project-number item above, which is matched by Name.
                                ProjectNumberInfo prjNumModel = allPrjInfo.FirstOrDefault(p => p.WordFieldName == WordBookmarkAttribute.DBBBH);
                                if (prjNumModel != null && prjNumModel.Value != number)
                                {
                                    prjNumModel.Value = number;
                                    prjNumModel.IsValueChange = false;
                                    editPrjInfoIds.Add(prjNumModel.Id);
                                }
                            }
                        }
                    }
                    if (row.TabRows.Values.Any(a => a.Name == DefaultCXKeys.SerialNoSmall && a.Value == WordBookmarkAttribute.SBHNumber))
                    {
                        if (row.TabRows.Values.Any(a => a.Name == DefaultCXKeys.SerialNoEdit && a.IsValueChange))
                        {
                            // The bracket-stripped section name updates the BidSectionName item.
                            // It is also written to the section and standard tables' SBHName cells
                            // in the saved tables.
                            string sectionName = row.TabRows.Values.Where(a => a.Name == DefaultCXKeys.SerialNoEdit).Select(a => a.Value.Replace("【", "")).FirstOrDefault();
                            ProjectNumberInfo prjNumModel = allPrjInfo.FirstOrDefault(p => p.Name == DefaultInitProjectInfo.BidSectionName);
                            if (prjNumModel != null && prjNumModel.Value != sectionName)
                            {
                                prjNumModel.Value = sectionName;
                                prjNumModel.IsValueChange = false;
                                editPrjInfoIds.Add(prjNumModel.Id);
                            }
                            ProjectTable secTable = allPrjTable.FirstOrDefault(p => p.Name == DefaultProjectTableDefineAttribute.SectionTable);
                            if (secTable != null)
                            {
                                ProjectSpecializedRowInfo secTableRow = secTable.TabRows.FirstOrDefault(p => p.TabRows.Values.Any(y => y.Name == DefaultCXKeys.AssessMoneyCapital && y.Value == WordBookmarkAttribute.SBHNumber));
                                if (secTableRow != null)
                                {
                                    ProjectSpecializedInfo col = secTableRow.TabRows.Values.FirstOrDefault(p => p.Name == WordBookmarkAttribute.SBHName);
                                    if (col != null && col.Value != sectionName)
                                    {
                                        col.Value = sectionName;
                                    }

                                }
                            }
                            ProjectTable standardTable = allPrjTable.FirstOrDefault(p => p.Name == DefaultProjectTableDefineAttribute.AssessStandardTable);
                            if (standardTable != null)
                            {
                                ProjectSpecializedRowInfo standardTableRow = standardTable.TabRows.FirstOrDefault(p => p.TabRows.Values.Any(y => y.Name == ProjectTableSystemKeys.TableRowRequestDel && y.Value == WordBookmarkAttribute.SBHNumber));
                                if (standardTableRow != null)
                                {
                                    ProjectSpecializedInfo col = standardTableRow.TabRows.Values.FirstOrDefault(p => p.Name == WordBookmarkAttribute.SBHName);
                                    if (col != null && col.Value != sectionName)
                                    {
                                        col.Value = sectionName;
                                    }
                                }
                            }

                        }
                    }
                    if (row.TabRows.Values.Any(a => a.Name == DefaultCXKeys.SerialNoSmall && (a.Value == WordBookmarkAttribute.W83DBBH || a.Value == WordBookmarkAttribute.W83ZBBH)))
                    {
                        if (row.TabRows.Values.Any(a => a.Name == DefaultCXKeys.SerialNoEdit && a.IsValueChange))
                        {
                            string value = row.TabRows.Values.Where(a => a.Name == DefaultCXKeys.SerialNoEdit).Select(a => a.Value).FirstOrDefault();
                            // The value is copied without cleaning into the item named W83DBBH.
                            // Both W83DBBH and W83ZBBH rows feed this single item.
                            ProjectNumberInfo prjNumModel = allPrjInfo.FirstOrDefault(p => p.Name == WordBookmarkAttribute.W83DBBH);
                            if (prjNumModel != null && prjNumModel.Value != value)
                            {
                                prjNumModel.Value = value;
                                prjNumModel.IsValueChange = false;
                                editPrjInfoIds.Add(prjNumModel.Id);
                            }
                        }
                    }
                }
            }
            // A changed goods number re-initialises ProjectInfoViewModel. Its id is added, once
            // each, to the reload list of the passed edit info and to the view model's own edit
            // info.
            if (reloadIds.Count > 0)
            {

                vm.Init(vm.IsInWordPage, true);
                foreach (string keyId in reloadIds)//货物编号修改后重新加载文档
                {
                    if (!projectEditInfo.NeedReloadWordCatalogIds.Contains(keyId))
                    {
                        projectEditInfo.NeedReloadWordCatalogIds.Add(keyId);
                    }
                    if (!vm.ProjectEditInfo.NeedReloadWordCatalogIds.Contains(keyId))
                    {
                        vm.ProjectEditInfo.NeedReloadWordCatalogIds.Add(keyId);
                    }
                }
            }
            #endregion
            return editPrjInfoIds;
        }
        #endregion

        #region 获取投标文件Xml
        /// <summary>
        /// Looks in fileFolder + "zbFile", so fileFolder must end with a separator. It returns the
        /// first enumerated file whose path contains ".xml" in any case at a position after 0, so
        /// "a.xml.bak" also matches. Failing that, it returns the first .txt file, or null if there
        /// is none. A missing folder gives "".
        /// </summary>
        public static string GetZbXmlFile(string fileFolder)
        {

            if (Directory.Exists(fileFolder + "zbFile"))
            {
                foreach (var file in Directory.EnumerateFiles(fileFolder + "zbFile"))
                {
                    if (file.ToUpper().LastIndexOf(".xml".ToUpper()) > 0)
                    {
                        return file;
                    }
                }
                // Used only when no file in the folder matched the .xml test above.
                return Directory.EnumerateFiles(fileFolder + "zbFile", "*.txt").FirstOrDefault();
            }
            return "";
        }
        #endregion

        #region 导入招标文件信息
        /// <summary>
        /// Copies tender values into the bid file's project-info items, sets the consortium, TBBH
        /// and attachment-table settings, and then re-applies the Word templates for every
        /// document. The data XML is regenerated last.
        /// </summary>
        public override void ImportTenderData(XmlDocument zbXml, BidderFileInfo currentPrjFile)
        {
            // 更新项目关键信息
            List<ProjectNumberInfo> zbPrjs = ProjectInfoManager.GetTenderFileInfo(zbXml, currentPrjFile.ValidateList);
            // A null list is replaced with an empty one. The copy loop then does nothing and the
            // AttachProject lookup finds no item.
            if (currentPrjFile.ProjectInfoList == null)
            {
                currentPrjFile.ProjectInfoList = new ThreadSafeObservableCollection<ProjectNumberInfo>();
            }
            foreach (var bidInfo in currentPrjFile.ProjectInfoList)
            {
                // Values are matched by Name and copied onto existing items only. Tender items
                // with no counterpart are not added, and bid items with no tender match keep their
                // values.
                var zbInfo = zbPrjs.FirstOrDefault(p => p.Name == bidInfo.Name);
                if (zbInfo != null)
                    bidInfo.Value = zbInfo.Value;
            }
            ProjectNumberInfo attachProject = currentPrjFile.ProjectInfoList.FirstOrDefault(p => p.Name == DefaultInitProjectInfo.AttachProject);
            // A bid file without an AttachProject item is left as it is.
            if (attachProject != null && !currentPrjFile.IsAcceptConsortium)
            {
                attachProject.IsHide = true;
                attachProject.Value = "";
            }
            else if (attachProject != null)
            {
                attachProject.IsHide = false;
                // With consortiums accepted, the item shows "是" only when the consortium table has
                // more than one row. One row gives "否".
                if (currentPrjFile.ProjectTableList.Any(t => t.Code == TableDefineConstant.ConsortiumInfoTable && t.TabRows != null && t.TabRows.Count > 1))
                {
                    attachProject.Value = "是";
                }
                else
                {
                    attachProject.Value = "否";
                }
            }

            var tbbhXml = zbXml.SelectSingleNode("/ZBFile/ZBInfo/TBBH");
            // IsNeedTbbh is true only when the TBBH node exists and its text is exactly "1". The
            // LMBC item below mirrors it as "是" or "否".
            currentPrjFile.IsNeedTbbh = tbbhXml != null && tbbhXml.InnerText == "1";

            // The first ConfigRoot child whose Code attribute is "fileAttachment" supplies the
            // attachment table id.
            var fileAttachmentTable = currentPrjFile.XElementConfig.Elements("ConfigRoot").FirstOrDefault(t => t.Attribute("Code") != null && t.Attribute("Code").Value == "fileAttachment").Attribute("Id").Value;
            currentPrjFile.AttachmentFileTableId = fileAttachmentTable;

            var lm = currentPrjFile.ProjectInfoList.FirstOrDefault(p => p.WordFieldName == DefaultInitProjectInfo.LMBC);
            if (lm != null)
                lm.Value = currentPrjFile.IsNeedTbbh ? "是" : "否";

            WordEditViewModel vm = ViewModelExtensions.GetVM<WordEditViewModel>(false);
            // Templates are reloaded before the loop so WordTemplateConfigList reflects the values
            // just imported.
            ProjectFileManager.Instance.ReloadWordTemplateList(currentPrjFile);
            // Grouping by DocumentUrl processes each distinct Word document once.
            foreach (var word in currentPrjFile.WordTemplateConfigList.GroupBy(p => p.DocumentUrl).Select(p => p.Key).ToList())
            {
                // The bookmark-to-file map is rebuilt for each document from the whole template
                // list. Dictionary.Add throws on a repeated key, so linked items need distinct
                // bookmarks.
                Dictionary<string, string> files = new Dictionary<string, string>();
                foreach (var item in currentPrjFile.WordTemplateConfigList.Where(p => !string.IsNullOrEmpty(p.TemplateLinkId) || !string.IsNullOrEmpty(p.TemplateLinkId2)))
                {
                    if (!string.IsNullOrEmpty(item.TemplateLinkId))
                    {
                        // TemplateLinkId takes precedence over TemplateLinkId2. The bookmark falls
                        // back to BookMark when the template-specific bookmark is null.
                        files.Add(item.TemplateBookmark ?? item.BookMark, currentPrjFile.BaseDir + item.TemplateUrl);
                    }
                    else if (!string.IsNullOrEmpty(item.TemplateLinkId2))
                    {
                        files.Add(item.TemplateBookmark2 ?? item.BookMark, currentPrjFile.BaseDir + item.TemplateUrl2);
                    }
                }
                vm.WordOperate.DynamicSwitchWord(currentPrjFile.BaseDir + word, currentPrjFile.ValidateList,
                    files, StaticObj.WordTextFieldValueCache, StaticObj.WordCheckBoxValueCache, StaticObj.WordTextFieldEmptyValueCache, StaticObj.WordTableCache,
                    StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict, false, false, null, false);

            }
            // Runs after all Word documents are switched, so the data XML is generated from the
            // updated state.
            ProjectFileManager.Instance.CreateDataXml(currentPrjFile);
        }
        #endregion

        #region 解压模板文件
        /// <summary>
        /// Builds the zip path from the application base, TempDir and the template type name. The
        /// versioned name is used when that zip exists, and a "_WWDD" or "_BaseBuild" suffix may be
        /// added. Example: type T, version "5.12", T5.12.zip present and headerPrefixes "WWDD" give
        /// T5.12_WWDD.zip. That zip is extracted into the folder of the same name, and the folder
        /// path is returned with a trailing backslash.
        /// </summary>
        public override string UnZipBidTemplateFile(BidderFileInfo prjFileInfo, string zbFileVersion)
        {
            var zbFileDir = AppDomain.CurrentDomain.BaseDirectory + BaseConstant.TempDir + prjFileInfo.TemplateFileType.ToString();
            if (File.Exists(zbFileDir + zbFileVersion + BaseConstant.FileExtension_zip))
            {
                // If no versioned zip exists, the unversioned base name is kept.
                zbFileDir += zbFileVersion;
            }
            if (FormatHelper.SortIdxCompare(zbFileVersion, "5.10", true) && prjFileInfo.ZbDocument != null)
            {
                // The null-conditional operator makes a missing headerPrefixes node compare as
                // null instead of throwing. WWDD takes precedence over the BaseBuild suffix.
                if (prjFileInfo.ZbDocument.SelectSingleNode("/ZBFile//headerPrefixes")?.InnerText == "WWDD")
                {
                    zbFileDir += "_WWDD";
                }
                else if (!prjFileInfo.IsNormalEditType)
                {
                    zbFileDir += "_BaseBuild";
                }
            }

            string zbFilePath = zbFileDir + BaseConstant.FileExtension_zip;

            // A missing zip stops the process with a CustomError naming the expected template
            // file, instead of failing inside the unzip.
            if (!File.Exists(zbFilePath))
            {
                throw new CustomError("请确认模板中是否存在文件名为" + Path.GetFileNameWithoutExtension(zbFilePath) + "的模板文件。");
            }
            ZipHelper.UnZipFiles(zbFilePath, zbFileDir, true, "");
            return zbFileDir + "\\";
        }

        #endregion

        #region 更新导入版本配置修改
        /// <summary>
        /// Runs independent upgrade blocks in order, and more than one can apply in a single call.
        /// Each block compares fixed version strings with CurrentUpdateVersion and
        /// ConfigUpdateVersion through FormatHelper.SortIdxCompare. When the gate passes, it runs a
        /// TxFileUpdate_QuavoVel step and refreshes all Word documents.
        /// </summary>
        public override void AfterUpdateDY(BidderFileInfo prjFileInfo)
        {
            #region 3.8导入
            if (FormatHelper.SortIdxCompare("3.8", prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion, false)
                && (FormatHelper.SortIdxCompare(prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion, "3.8", true)))
            {
                TxFileUpdate_QuavoVel.UpdateBidTx_3_9(prjFileInfo);
                ViewModelExtensions.GetVM<WordEditViewModel>(false).UpdateAllWord(true, null, null);
            }
            #endregion

            #region 3.10导入
            if (FormatHelper.SortIdxCompare("3.10", prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion, false)
                && (FormatHelper.SortIdxCompare(prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion, "3.10", true)))
            {
                TxFileUpdate_QuavoVel.UpdateBidTx_3_11(prjFileInfo);
                ViewModelExtensions.GetVM<WordEditViewModel>(false).UpdateAllWord(true, null, null);
            }
            #endregion

            #region 3.11.2导入
            if (FormatHelper.SortIdxCompare("3.11.2", prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion, false)
               && (FormatHelper.SortIdxCompare(prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion, "3.11.2", false)))
            {
                // The flag passed for the config-version comparison is false here and in the later
                // blocks, but true in the 3.8 and 3.10 blocks.
                TxFileUpdate_QuavoVel.UpdateBidTx_3_15(prjFileInfo);
                ViewModelExtensions.GetVM<WordEditViewModel>(false).UpdateAllWord(true, null, null);
            }
            #endregion

            #region 5.14导入
            if (FormatHelper.SortIdxCompare("5.14", prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion, false)
              && (FormatHelper.SortIdxCompare(prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion, "5.14", false)))
            {
                // Besides the data step, this block re-applies linked templates to every Word
                // document before refreshing them all.
                TxFileUpdate_QuavoVel.UpdateBidTx_3_17(prjFileInfo);
                WordEditViewModel vm = ViewModelExtensions.GetVM<WordEditViewModel>(false);
                ProjectFileManager.Instance.ReloadWordTemplateList(prjFileInfo);
                foreach (var word in prjFileInfo.WordTemplateConfigList.GroupBy(p => p.DocumentUrl).Select(p => p.Key).ToList())
                {
                    Dictionary<string, string> files = new Dictionary<string, string>();
                    // Because && binds tighter than ||, an item is taken when it has the FZSC
                    // bookmark and a TemplateLinkId, or whenever it has any TemplateLinkId2.
                    foreach (var item in prjFileInfo.WordTemplateConfigList.Where(p => p.BookMark == WordBookmarkAttribute.FZSC && !string.IsNullOrEmpty(p.TemplateLinkId) || !string.IsNullOrEmpty(p.TemplateLinkId2)))
                    {
                        if (!string.IsNullOrEmpty(item.TemplateLinkId))
                        {
                            files.Add(item.TemplateBookmark ?? item.BookMark, prjFileInfo.BaseDir + item.TemplateUrl);
                        }
                        else if (!string.IsNullOrEmpty(item.TemplateLinkId2))
                        {
                            files.Add(item.TemplateBookmark2 ?? item.BookMark, prjFileInfo.BaseDir + item.TemplateUrl2);
                        }
                    }
                    vm.WordOperate.DynamicSwitchWord(prjFileInfo.BaseDir + word, prjFileInfo.ValidateList,
                        files, StaticObj.WordTextFieldValueCache, StaticObj.WordCheckBoxValueCache, StaticObj.WordTextFieldEmptyValueCache, StaticObj.WordTableCache,
                        StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict, false, false, null, false);
                }
                vm.UpdateAllWord(true, null, null);
            }
            #endregion

            #region 5.15导入
            if (FormatHelper.SortIdxCompare("5.15", prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion, false)
              && (FormatHelper.SortIdxCompare(prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion, "5.14", false)))
            {
                TxFileUpdate_QuavoVel.UpdateBidTx_3_18(prjFileInfo);
                ViewModelExtensions.GetVM<WordEditViewModel>(false).UpdateAllWord(true, null, null);
            }
            #endregion

            #region 5.15历史文件更新
            // Needs an exact "5.15" config version and a must-update version below 3.98 as a
            // decimal. For example, 3.97 runs the step and 3.98 does not.
            if (prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion == "5.15" && prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 3.98m)
            {
                TxFileUpdate_QuavoVel.UpdateBidTx_3_18_3_98(prjFileInfo);
            }
            #endregion

            #region 5.18历史文件更新
            // Same pattern for "5.18" with the 4.02 threshold. Here the table edits and the Word
            // refresh run before the TxFileUpdate step, the reverse of the earlier blocks.
            if (prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion == "5.18" && prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 4.02m)
            {
                ProjectTable goodsTable = prjFileInfo.ProjectTableList.FirstOrDefault(p => p.Name == DefaultProjectTableDefineAttribute.GoodsTable);
                if (goodsTable != null)
                {
                    // The goods row is found by its ZBBH marker. Its SerialNoSmall marker is then
                    // changed to TBMoney, so later lookups by marker find it under the new value.
                    ProjectSpecializedRowInfo goodsRow = goodsTable.TabRows.FirstOrDefault(p => p.TabRows.Any(y => y.Value.Name == DefaultCXKeys.SerialNoSmall && y.Value.Value == WordBookmarkAttribute.ZBBH));
                    if (goodsRow != null)
                    {
                        goodsRow.TabRows.Where(p => p.Value.Name == DefaultCXKeys.SerialNoSmall).Select(p => p.Value).FirstOrDefault().Value = WordBookmarkAttribute.TBMoney;
                    }
                }
                ProjectTable baojiaTable = prjFileInfo.ProjectTableList.FirstOrDefault(p => p.Code == TableDefineConstant.BaojiaCode);
                if (baojiaTable != null && baojiaTable.TabRows.Count > 0)
                {
                    foreach (var rowTmp in baojiaTable.TabRows)
                    {
                        foreach (var colTmp in rowTmp.TabRows)
                        {
                            if (colTmp.Value.Name == "序号")
                            {
                                // string.Replace rewrites every occurrence of the pattern in each
                                // 序号 cell of the quotation table.
                                colTmp.Value.Value = colTmp.Value.Value.Replace("'项目：<v>：货物", "'项目：<v>：项目");
                            }
                        }
                    }
                }
                ViewModelExtensions.GetVM<WordEditViewModel>(false).UpdateAllWord(true, null, null);
                TxFileUpdate_QuavoVel.UpdateBidTx_3_21_4_02(prjFileInfo);
            }
            #endregion
        }
        /// <summary>
        /// Stops the update by throwing a CustomError that includes zbVersion when both version
        /// comparisons with "5.10" hold. Otherwise it does nothing.
        /// </summary>
        public override void BeforeUpdateDY(BidderFileInfo prjFileInfo, string zbVersion)
        {
            if (FormatHelper.SortIdxCompare("5.10", prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion, false) && FormatHelper.SortIdxCompare(zbVersion, "5.10", true))
            {
                throw new CustomError("当前文件已为最新版本" + zbVersion + "模板添加明细金额标题功能，请退出并返回项目引导界面重新创建新文件");
            }
        }
        #endregion
    }
}
