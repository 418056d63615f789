/*
 * Implements the bid-file hooks that the shared main view-model business base calls: loading a
 * bidder file, importing section data from a packaged standard file, saving edits, copying tender
 * data into fields and Word documents, and applying version upgrades. Edited data lives in two
 * places, the project info fields and the rows of named tables, and several fields mirror cells in
 * the schedule table 表-10, the fee table 表-6 and the header/footer table 表-17. SwitcherSave copies
 * values between these on the edit copies held by ProjectEditInfo. SaveProjectTable first saves
 * the edited tables into the BidderFileInfo, then applies the same mirroring to the saved data and
 * returns the ids of the fields it changed. All lookups use exact name strings, so a renamed
 * table, column or field is simply no longer matched. The upgrade hooks choose UpdateBidTx_*
 * routines from the file's version strings and decimal must-update version, and refresh every Word
 * document after each routine they run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Xml.Linq;
using System.Xml.XPath;
using Caliburn.Micro;
using FileVerification.Business.DataManager;
using FileVerification.Business.Interface;
using FileVerification.Business.ProjectReuse;
using FileVerification.Business.TxFileUpdate.Pelterix;
using FileVerification.Common;
using FileVerification.EnvironmentUtil;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;
using FileVerification.DataService;

namespace FileVerification.WPF.Bid.ViewModel.Areas.Pelterix.VmBuss
{
    /// <summary>
    /// Holds no fields of its own. Everything it reads or writes lives on the BidderFileInfo and
    /// ProjectEditInfo passed in, on ProjectFileManager.CurrentBidderFileInfo, or in the
    /// WordEditViewModel fetched through GetVM, so a call's effects show up in those shared objects
    /// rather than in this instance.
    /// </summary>
    public class MainVmBuss_Pelterix : MainVmBussBase
    {
        /// <summary>
        /// Only forwards the window manager and message box service to MainVmBussBase; nothing else
        /// needs setting up before the overrides are called.
        /// </summary>
        public MainVmBuss_Pelterix(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(windowManager, messageBoxService)
        {

        }

        /// <summary>
        /// Handles only UpdateType.VersionUpdate. It returns true after upgrading and re-reading
        /// the file; any other update type returns false and leaves the file as it is.
        /// </summary>
        public override bool UpdateFile(BidderFileInfo prjFileInfo)
        {
            if (prjFileInfo.UpdateType == UpdateType.VersionUpdate)
            {
                // The archive upgrade has to run before ReadBidderData, so that the data read back
                // into prjFileInfo comes from the upgraded files and not the old layout.
                UpgradeOldArchives(prjFileInfo, false);
                ProjectFileManager.Instance.ReadBidderData(prjFileInfo);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 加载数据文件
        /// </summary>
        public override void LoadData(BidderFileInfo bidderFile, bool isNewFile)
        {
            // The order matters. Project number data is loaded before LoadTendererInfo, which
            // searches ProjectInfoList. Tables are loaded before SetProjectTableColShowInEdit,
            // which sets column visibility on them.
            ProjectInfoManager.LoadProjectNumberData(bidderFile);
            ProjectTableManager.LoadProjectTableData(bidderFile);
            ProjectTableManager.SetProjectTableColShowInEdit(bidderFile);
            ProjectFileManager.Instance.LoadAttachmentFileData(bidderFile);

            // Runs last because it saves the configuration XML and clears every field's change
            // flag. Anything loaded after it would stay marked as changed.
            LoadTendererInfo(bidderFile);
        }
        /// <summary>
        /// Sets the consortium flag and the visibility of the consortium-bid field, writes
        /// bidderFile.XElementConfig to BaseDir plus the bidder config file name, and resets
        /// IsValueChange on every field so freshly loaded values don't count as user edits.
        /// </summary>
        void LoadTendererInfo(BidderFileInfo bidderFile)
        {
            // Because the flag is set to true just before the check below, an existing consortium
            // field ends up visible and keeps its current value.
            bidderFile.IsAcceptConsortium = true;

            // Found by its exact display name. If no field has that name, both branches are
            // skipped and nothing is hidden or shown.
            var ChangeModel = bidderFile.ProjectInfoList.FirstOrDefault(p => p.Name == "是否接受联合体投标");

            if (ChangeModel != null && !bidderFile.IsAcceptConsortium)
            {
                ChangeModel.IsHide = true;
                ChangeModel.Value = "";
            }
            else if (ChangeModel != null)
            {
                ChangeModel.IsHide = false;
            }
            // The path is built by plain string concatenation, so BaseDir must already end with a
            // separator for the file to land inside the bidder directory.
            bidderFile.XElementConfig.Save(bidderFile.BaseDir + FileNameHelper.BidderConfig);
            // Clearing the flag on every item here means later save and switch logic, which looks
            // for IsValueChange, only acts on edits the user makes after loading.
            foreach (var item in bidderFile.ProjectInfoList)
            {
                item.IsValueChange = false;
            }
        }


        /// <summary>
        /// 标段信息文件导入
        /// </summary>
        public override bool ReadProjectDataFormFile(out ThreadSafeObservableCollection<ProjectNumberInfo> prjInfos, out ThreadSafeObservableCollection<ProjectTable> tables, out string unzipDir, out string errorMsg)
        {
            // All four out values get empty defaults first, so every return path, including a
            // cancelled dialog, hands the caller non-null collections and strings.
            unzipDir = string.Empty;
            errorMsg = string.Empty;
            prjInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>();
            tables = new ThreadSafeObservableCollection<ProjectTable>();
            ThreadSafeObservableCollection<ProjectNumberInfo> tmpPrjInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>();
            ThreadSafeObservableCollection<ProjectTable> tmpTables = new ThreadSafeObservableCollection<ProjectTable>();
            ThreadSafeObservableCollection<ValidateInfo> tmpValidInfos = new ThreadSafeObservableCollection<ValidateInfo>();
            ThreadSafeObservableCollection<SelectInfo> tmpCsInfos = new ThreadSafeObservableCollection<SelectInfo>();

            OpenFileDialog ofd = new OpenFileDialog();
            // Only three packaged extensions are offered. The extension is lower-cased further
            // down before the switch, so files with upper-case extensions still reach the matching
            // case.
            ofd.Filter = "ZBP依据标准文件(*.eppw,*.eppbz,*.ebidbz)|*.eppw;*.eppbz;*.ebidbz";
            if (ofd.ShowDialog() == DialogResult.OK)
            {
                List<TableValidate> tableValidatorList = new List<TableValidate>();
                var fileName = ofd.FileName;
                if (File.Exists(fileName))
                {
                    string extName = Path.GetExtension(fileName).ToLower();
                    string zbXmlPath = string.Empty;
                    string tbXmlPath = string.Empty;
                    string dataXmlPath = string.Empty;

                    // Each import unpacks into its own Temp subfolder under the application base
                    // directory, named by a new GUID, so two imports never overwrite each other's
                    // extracted files.
                    string unzipdir = AppDomain.CurrentDomain.BaseDirectory + "Temp" + "/" + Guid.NewGuid().ToString() + @"/";
                    if (ZipHelper.UnZipFiles(fileName, unzipdir))
                    {
                        // unzipDir is set as soon as extraction succeeds and before the type
                        // check. The caller therefore gets the folder back even when false is
                        // returned for a wrong file type. It stays empty only on cancel, a missing
                        // file or failed extraction.
                        unzipDir = unzipdir;

                        bool isRightFile = false;
                        //验证是否是正确的标书文件
                        switch (extName)
                        {
                            // For these two extensions, the file is accepted only when the root
                            // element of the extracted data XML has a "type" attribute equal to
                            // the name of TemplateFileType.Bid. tbXmlPath is remembered as a
                            // fallback source of values.
                            case FileNameHelper.BiddingChgExtension:
                            case FileNameHelper.TemplateBiddingBzExtension:
                                {
                                    dataXmlPath = unzipdir + FileNameHelper.ZBDataFileNameXml;
                                    var xmlDocument = XDocument.Load(dataXmlPath).Root;
                                    isRightFile = xmlDocument.GetXmlAttributeValue("type") == TemplateFileType.Bid.ToString();
                                    tbXmlPath = unzipdir + FileNameHelper.TBXmlFileName;
                                }
                                break;
                            // This extension is accepted without a type check. zbXmlPath becomes
                            // the first file in the extracted 标段数据 folder whose lower-cased path
                            // ends with FileNameHelper.ConfigXmlEn, or null when there is none.
                            case FileNameHelper.TemplateBiddingSelfBzExtension:
                                {
                                    isRightFile = true;
                                    zbXmlPath = Directory.GetFiles(unzipdir + "/标段数据").Where(x => x.ToLower().EndsWith(FileNameHelper.ConfigXmlEn)).FirstOrDefault();
                                }
                                break;
                        }
                        // A wrong type returns false with errorMsg set, while unzipDir still
                        // points at the extracted folder.
                        if (!isRightFile)
                        {
                            errorMsg = "文件类型选择错误";
                            return false;
                        }

                        if (isRightFile)
                        {
                            // dataXmlPath is replaced by the bidder configuration from the
                            // template prepared for the current bidder file's update version. The
                            // archive's own data XML therefore serves only the type check, and the
                            // fields and tables are always built from the structure that matches
                            // the open file's version.
                            dataXmlPath = Path.Combine(ConfigInfoManager.PrepareFileTemplateFile("10.2/Xml/" + TemplateFileType.Bid.ToString(), "", ProjectFileManager.CurrentBidderFileInfo.UpdateVersionInfo.CurrentUpdateVersion), FileNameHelper.BidderConfig);
                        }
                        if (!string.IsNullOrEmpty(dataXmlPath))
                        {
                            // Fills tmpPrjInfos and tmpValidInfos from the template configuration
                            // and returns the parsed document. ProjectTablesBuild then reads that
                            // same document to fill tmpTables and the table validators.
                            XDocument projectXml = ProjectReuseManager.ProjectInfosBuild(tmpPrjInfos, tmpValidInfos, dataXmlPath);
                            ProjectReuseManager.ProjectTablesBuild(tmpTables, tmpValidInfos, tableValidatorList, projectXml);

                            // Only one source supplies the imported values: the section data XML
                            // when it was found, otherwise the TB XML path. With neither, the
                            // lists keep whatever the template build left in them.
                            if (!string.IsNullOrEmpty(zbXmlPath))
                            {
                                XDocument zbXml = XDocument.Load(zbXmlPath);
                                ProjectReuseManager.ProjectInfoCmpt(tmpPrjInfos, tmpValidInfos, zbXml);

                                ProjectReuseManager.ProjectTableFieldCmpt(tmpTables, zbXml, true);
                            }
                            else if (!string.IsNullOrEmpty(tbXmlPath))
                            {
                                ProjectInfoManager.GetAllModel(tbXmlPath, tmpPrjInfos);
                                ProjectInfoManager.GetProjectTableList(tbXmlPath, tmpTables);
                            }

                            // Selects CS elements whose changed attribute does not contain
                            // 'false'. An element with no changed attribute is selected too,
                            // because contains() on the empty string is false and not() turns that
                            // into true.
                            var selectChangedNodes = projectXml.XPathSelectElements("//" + XmlKey.CS + "[not(contains(@changed,'false'))]").ToList();
                            if (selectChangedNodes != null && selectChangedNodes.Count > 0)
                            {
                                ProjectReuseManager.SelectListUpdate(tmpCsInfos, selectChangedNodes);
                            }

                            if (isRightFile)
                            {
                                // Keeps only fields that received a non-empty value and drops the
                                // consortium-bid field. For example, a field whose Value is ""
                                // after the import never reaches the caller, so it cannot
                                // overwrite an existing value with a blank one.
                                prjInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>(tmpPrjInfos.Where(a => !string.IsNullOrEmpty(a.Value) && a.Name != "是否接受联合体投标").ToList<ProjectNumberInfo>());
                                foreach (var info in prjInfos)
                                {
                                    ProjectReuseManager.FormatProjectInfoValue(info);
                                }

                                // Only tables that have at least one row are returned. A table
                                // whose TabRows is null or empty is left out, as if the standard
                                // file had no data for it.
                                tables = new ThreadSafeObservableCollection<ProjectTable>(tmpTables.Where(a => a.TabRows != null && a.TabRows.Count > 0).ToList());

                                foreach (var table in tables)
                                {
                                    // Every returned table and row starts out selected. Each row
                                    // also gets a back-reference to its table through PrjTable, so
                                    // code handling a single row can reach the table it belongs
                                    // to.
                                    table.IsShowSelect = true;
                                    foreach (var rowInfo in table.TabRows)
                                    {
                                        rowInfo.IsSelected = true;
                                        rowInfo.PrjTable = table;
                                        foreach (var prjInfo in rowInfo.TabRows.Values)
                                        {
                                            ProjectReuseManager.FormatProjectSpecializedInfoValue(prjInfo);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                //临时修改工程数量表，同名字段替换
                                string sameWordFieldPath = AppDomain.CurrentDomain.BaseDirectory + FileNameHelper.SameWordFieldName;
                                if (File.Exists(sameWordFieldPath))
                                {
                                    Dictionary<string, string> sameWordFieldDict = ProjectReuseManager.GetSameWordFieldName(prjInfos, tmpPrjInfos, sameWordFieldPath);
                                    var tmpPrjTables = new ThreadSafeObservableCollection<ProjectTable>(JsonHelper.Deserialize<List<ProjectTable>>(JsonHelper.Serialize(ProjectFileManager.CurrentBidderFileInfo.ProjectTableList.ToList())));
                                    foreach (var prjTable in tmpPrjTables)
                                    {
                                        if (prjTable.TabRows != null)
                                        {
                                            prjTable.TabRows.Clear();
                                        }
                                        else
                                        {
                                            prjTable.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                                        }
                                    }
                                    ProjectReuseManager.ProjectTableMapperDic(tables, tmpTables, sameWordFieldDict, tmpPrjTables);
                                }
                            }
                        }
                        //前端选择标段后，自动刷新停用方式来控制字段是否必须选择
                        ProjectInfoManager.SetProjectInfoVisible(ProjectFileManager.CurrentBidderFileInfo, prjInfos);
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Saves the edited fields and then the edited tables. editPrjInfoIds collects the ids of
        /// fields saved directly plus those changed by table mirroring in SaveProjectTable, and
        /// editTableIds lists each changed table id once.
        /// </summary>
        public override void SaveProjectInfo(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo, out List<string> editPrjInfoIds, out List<string> editTableIds)
        {
            editPrjInfoIds = new List<string>();
            editTableIds = new List<string>();
            // The ids returned by SaveEditProjectNumberInfo are added first, so editPrjInfoIds can
            // hold the same id twice if table mirroring also changed that field.
            var tmpPrjInfoIds = prjFileInfo.SaveEditProjectNumberInfo(projectEditInfo.AllProjectNumberList);
            editPrjInfoIds.AddRange(tmpPrjInfoIds);
            //修改流水号调整引用方式，重新加载Word模板
            if (projectEditInfo.NeedReloadWordCatalogIds.Count > 0)
            {
                // The template list is reloaded on the file before the Word view model reloads the
                // affected catalog ids, so the view model reads the updated template
                // configuration.
                ProjectFileManager.Instance.ReloadWordTemplateList(prjFileInfo);
                ViewModelBase.ViewModelExtensions.GetVM<WordEditViewModel>().LoadWordTemplateList(projectEditInfo.NeedReloadWordCatalogIds);
            }
            // Called through this, so the overridden SaveProjectTable below runs and returns the
            // ids of fields it synced from table cells.
            var tmpTableIds = this.SaveProjectTable(prjFileInfo, projectEditInfo);
            editPrjInfoIds.AddRange(tmpTableIds);
            // Distinct removes repeats, so two entries with the same id in AllProjectTableList
            // produce one id in editTableIds.
            editTableIds.AddRange(projectEditInfo.AllProjectTableList.Where(a => a.IsValueChange).Select(a => a.Id).Distinct());
        }
        /// <summary>
        /// 快捷方式保存
        /// </summary>
        /// <param name="prjFileInfo"></param>
        /// <param name="projectEditInfo"></param>
        /// <param name="markId"></param>
        public override void SwitcherSave(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo, string markId)
        {
            // markId selects the direction. switch_pelterix_1 pushes edited fields into table cells,
            // switch_pelterix_2 pulls schedule cells into fields, and switch_pelterix_3 pulls the fee
            // row into fields. Only edit copies are touched, not the saved file.
            if (markId == "switch_pelterix_1")
            {
                // Works only on the edit lists in projectEditInfo. Nothing is written unless a
                // matching source field has IsValueChange set, and a cell is assigned only when
                // its value actually differs, so unchanged cells are left alone.
                var tables = projectEditInfo.AllProjectTableList;
                var prjInfos = projectEditInfo.AllProjectNumberList;
                string number = "";
                string tax = "";

                // number and tax stay empty unless the total and day fields were changed in this
                // edit. An empty number or tax skips every step below that depends on it.
                ProjectNumberInfo mate = prjInfos.FirstOrDefault(x => x.Name == (ProjectValuesReuse.SignProjectNumberTotal) && x.IsValueChange);
                if (mate != null)
                {
                    number = mate.Value;
                }
                ProjectNumberInfo mate2 = prjInfos.FirstOrDefault(x => x.Name == (ProjectValuesReuse.SignProjectNumberDay) && x.IsValueChange);
                if (mate2 != null)
                {
                    tax = mate2.Value;
                }

                if (tables != null)
                {
                    if (tables.Any(x => x.Name == ("表-10 进度总计划")))
                    {
                        // Each row of 表-10 is checked against all four label cases independently.
                        // A row's "合同文件中的总日历天数 Calendar days" cell decides which field feeds its
                        // "参数" cell.
                        foreach (var row in tables.First(x => x.Name == ("表-10 进度总计划")).TabRows)
                        {
                            if (row.TabRows.Values.Any(x => x.Name == ("合同文件中的总日历天数 Calendar days") && x.Value == "计划回复天数"))
                            {
                                var numberCell = row.TabRows.Values.FirstOrDefault(x => x.Name == ("参数"));
                                if (numberCell != null)
                                {
                                    var tmpValueMate = prjInfos.FirstOrDefault(x => x.Name == "计划回复天数" && x.IsValueChange);
                                    if (tmpValueMate != null && tmpValueMate.Value != numberCell.Value)
                                    {
                                        numberCell.Value = tmpValueMate.Value;
                                    }
                                }
                            }
                            // The label and the field name both end with a space, and the match is
                            // exact, so the row and the field must keep that trailing space to be
                            // synced.
                            if (row.TabRows.Values.Any(x => x.Name == ("合同文件中的总日历天数 Calendar days") && x.Value == "计划编制天数 "))
                            {
                                var numberCell = row.TabRows.Values.FirstOrDefault(x => x.Name == ("参数"));
                                if (numberCell != null)
                                {
                                    var tmpValueMate = prjInfos.FirstOrDefault(x => x.Name == "计划编制天数 " && x.IsValueChange);
                                    if (tmpValueMate != null && tmpValueMate.Value != numberCell.Value)
                                    {
                                        numberCell.Value = tmpValueMate.Value;
                                    }
                                }
                            }
                            if (row.TabRows.Values.Any(x => x.Name == ("合同文件中的总日历天数 Calendar days") && x.Value == "合同暖通绘图和计算天数"))
                            {
                                var numberCell = row.TabRows.Values.FirstOrDefault(x => x.Name == ("参数"));
                                if (numberCell != null)
                                {
                                    var tmpValueMate = prjInfos.FirstOrDefault(x => x.Name == "合同暖通绘图和计算天数" && x.IsValueChange);
                                    // oldValue is the saved field value, used to swap just the
                                    // number inside a wrapped cell. For example, saved "10", cell
                                    // "项目(10)" and edited "15": the cell contains "10" and becomes
                                    // "项目(15)". With an empty cell or no saved value, the cell
                                    // becomes "项目(15)" directly.
                                    string oldValue = prjFileInfo.ProjectInfoList.Where(x => x.Name == "合同暖通绘图和计算天数").Select(x => x.Value).FirstOrDefault();
                                    if (tmpValueMate != null && tmpValueMate.Value != "项目(" + numberCell.Value + ")")
                                    {
                                        if (!string.IsNullOrEmpty(oldValue) && !string.IsNullOrEmpty(numberCell.Value) && numberCell.Value.Contains(oldValue))
                                        {
                                            numberCell.Value = numberCell.Value.Replace(oldValue, tmpValueMate.Value);
                                        }
                                        else
                                        {
                                            numberCell.Value = "项目(" + tmpValueMate.Value + ")";
                                        }
                                    }
                                }
                            }
                            // The row labelled "一致" stores the total with a fixed prefix. For
                            // example, a changed total of "120" turns its "参数" cell into
                            // "无发包人要求120". SaveProjectTable and the second and third switches
                            // strip that prefix when reading it back.
                            if (!string.IsNullOrEmpty(number))
                            {
                                if (row.TabRows.Values.Any(x => x.Name == ("合同文件中的总日历天数 Calendar days") && x.Value == "一致"))
                                {
                                    var sameCaseCell = row.TabRows.Values.FirstOrDefault(x => x.Name == ("参数"));
                                    if (sameCaseCell != null && sameCaseCell.Value != "无发包人要求" + number)
                                    {
                                        sameCaseCell.Value = "无发包人要求" + number;
                                    }
                                }
                            }
                        }
                    }

                    // In 表-6, the row whose category cell is "设计费" takes the changed total in 值1
                    // and the changed day value in 值2. Each copy happens only when its source is
                    // non-empty and the cell differs.
                    ProjectTable tmpPrjTable = tables.FirstOrDefault(x => x.Name == "表-6 设计投标费用报价分析表");
                    if (tmpPrjTable != null)
                    {
                        ProjectSpecializedRowInfo rowInfo = tmpPrjTable.TabRows.FirstOrDefault(x => x.TabRows.Values.Any(y => y.Name == "勘察费设计费专业分类及费用" && y.Value == "设计费"));
                        if (rowInfo != null)
                        {
                            if (!string.IsNullOrEmpty(number))
                            {
                                var tmpCell = rowInfo.TabRows.Values.FirstOrDefault(x => x.Name == "值1");
                                if (tmpCell != null && tmpCell.Value != number)
                                {
                                    tmpCell.Value = number;
                                }
                            }
                            if (!string.IsNullOrEmpty(tax))
                            {
                                var tmpCell = rowInfo.TabRows.Values.FirstOrDefault(x => x.Name == "值2");
                                if (tmpCell != null && tmpCell.Value != tax)
                                {
                                    tmpCell.Value = tax;
                                }
                            }
                        }
                    }
                    // 表-17 gets the same 值1 and 值2 copies, but its row is found by a "页眉" cell
                    // equal to "设计费" instead of the category column used in 表-6.
                    tmpPrjTable = tables.FirstOrDefault(x => x.Name == "表-17 页眉页脚表");
                    if (tmpPrjTable != null)
                    {
                        ProjectSpecializedRowInfo rowInfo = tmpPrjTable.TabRows.FirstOrDefault(x => x.TabRows.Values.Any(y => y.Name == "页眉" && y.Value == "设计费"));
                        if (rowInfo != null)
                        {
                            if (!string.IsNullOrEmpty(number))
                            {
                                var tmpCell = rowInfo.TabRows.Values.FirstOrDefault(x => x.Name == "值1");
                                if (tmpCell != null && tmpCell.Value != number)
                                {
                                    tmpCell.Value = number;
                                }
                            }
                            if (!string.IsNullOrEmpty(tax))
                            {
                                var tmpCell = rowInfo.TabRows.Values.FirstOrDefault(x => x.Name == "值2");
                                if (tmpCell != null && tmpCell.Value != tax)
                                {
                                    tmpCell.Value = tax;
                                }
                            }
                        }
                    }
                }
            }
            else if (markId == "switch_pelterix_2")
            {
                // The reverse direction. Schedule rows whose "参数" cell has IsValueChange set push
                // their value back into the matching fields, and the "一致" row also updates the 表-6
                // and 表-17 值1 cells.
                var tables = projectEditInfo.AllProjectTableList;
                var prjInfos = projectEditInfo.AllProjectNumberList;

                if (tables != null)
                {
                    if (tables.Any(x => x.Name == ("表-10 进度总计划")))
                    {
                        foreach (var row in tables.First(x => x.Name == ("表-10 进度总计划")).TabRows)
                        {
                            if (row.TabRows.Values.Any(x => x.Name == ("合同文件中的总日历天数 Calendar days") && x.Value == "计划回复天数"))
                            {
                                if (row.TabRows.Values.Any(x => x.Name == "参数" && x.IsValueChange))
                                {
                                    // The cell text is cleaned by the helper and trimmed, and it
                                    // is copied only when int.TryParse accepts the result. If the
                                    // cleaned text is "30", the field becomes "30". If it is empty
                                    // or "30.5", the parse fails and the field is not changed.
                                    string caculate = Helper.ReplaceChinesesWithSpace(row.TabRows.Values.Where(x => x.Name == "参数").Select(x => x.Value).FirstOrDefault()).Trim();
                                    int outValue;
                                    if (int.TryParse(caculate, out outValue))
                                    {
                                        ProjectNumberInfo tmpValueMate = prjInfos.FirstOrDefault(x => x.Name == "计划回复天数");
                                        if (tmpValueMate != null && tmpValueMate.Value != caculate)
                                        {
                                            tmpValueMate.Value = caculate;
                                        }
                                    }
                                }
                            }
                            if (row.TabRows.Values.Any(x => x.Name == ("合同文件中的总日历天数 Calendar days") && x.Value == "计划编制天数 "))
                            {
                                if (row.TabRows.Values.Any(x => x.Name == "参数" && x.IsValueChange))
                                {
                                    string caculate = Helper.ReplaceChinesesWithSpace(row.TabRows.Values.Where(x => x.Name == "参数").Select(x => x.Value).FirstOrDefault()).Trim();
                                    int outValue;
                                    if (int.TryParse(caculate, out outValue))
                                    {
                                        ProjectNumberInfo tmpValueMate = prjInfos.FirstOrDefault(x => x.Name == "计划编制天数 ");
                                        if (tmpValueMate != null && tmpValueMate.Value != caculate)
                                        {
                                            tmpValueMate.Value = caculate;
                                        }
                                    }
                                }
                            }
                            if (row.TabRows.Values.Any(x => x.Name == ("合同文件中的总日历天数 Calendar days") && x.Value == "合同暖通绘图和计算天数"))
                            {
                                if (row.TabRows.Values.Any(x => x.Name == "参数" && x.IsValueChange))
                                {
                                    string caculate = Helper.ReplaceChinesesWithSpace(row.TabRows.Values.Where(x => x.Name == "参数").Select(x => x.Value).FirstOrDefault()).Trim();
                                    int outValue;
                                    if (int.TryParse(caculate, out outValue))
                                    {
                                        ProjectNumberInfo tmpValueMate = prjInfos.FirstOrDefault(x => x.Name == "合同暖通绘图和计算天数");
                                        if (tmpValueMate != null && tmpValueMate.Value != caculate)
                                        {
                                            tmpValueMate.Value = caculate;
                                        }
                                    }
                                }
                            }
                            if (row.TabRows.Values.Any(x => x.Name == ("合同文件中的总日历天数 Calendar days") && x.Value == "一致"))
                            {
                                if (row.TabRows.Values.Any(x => x.Name == "参数" && x.IsValueChange))
                                {
                                    // Removing the prefix reverses the first switch. For example,
                                    // "无发包人要求120" gives "120", which goes into the total field and
                                    // then into the 值1 cells of the fee and header/footer rows.
                                    // This value is not checked with int.TryParse.
                                    string totalValue = row.TabRows.Values.Where(x => x.Name == "参数").Select(x => x.Value.Replace("无发包人要求", "")).FirstOrDefault();
                                    ProjectNumberInfo tmpValueMate = prjInfos.FirstOrDefault(x => x.Name == ProjectValuesReuse.SignProjectNumberTotal);
                                    if (tmpValueMate != null && tmpValueMate.Value != totalValue)
                                    {
                                        tmpValueMate.Value = totalValue;
                                    }
                                    // The fee table and the header/footer table are updated from
                                    // the same totalValue, so all three places that show the total
                                    // stay equal after this switch.
                                    ProjectTable tmpPrjTable = tables.FirstOrDefault(x => x.Name == "表-6 设计投标费用报价分析表");
                                    if (tmpPrjTable != null)
                                    {
                                        var tmpRowInfo = tmpPrjTable.TabRows.FirstOrDefault(x => x.TabRows.Values.Any(y => y.Name == "勘察费设计费专业分类及费用" && y.Value == "设计费"));
                                        if (tmpRowInfo != null)
                                        {
                                            var tmpCell1 = tmpRowInfo.TabRows.Values.FirstOrDefault(x => x.Name == "值1");
                                            if (tmpCell1 != null && tmpCell1.Value != totalValue)
                                            {
                                                tmpCell1.Value = totalValue;
                                            }
                                        }
                                    }
                                    tmpPrjTable = tables.FirstOrDefault(x => x.Name == "表-17 页眉页脚表");
                                    if (tmpPrjTable != null)
                                    {
                                        var tmpRowInfo = tmpPrjTable.TabRows.FirstOrDefault(x => x.TabRows.Values.Any(y => y.Name == "页眉" && y.Value == "设计费"));
                                        if (tmpRowInfo != null)
                                        {
                                            var tmpCell1 = tmpRowInfo.TabRows.Values.FirstOrDefault(x => x.Name == "值1");
                                            if (tmpCell1 != null && tmpCell1.Value != totalValue)
                                            {
                                                tmpCell1.Value = totalValue;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else if (markId == "switch_pelterix_3")
            {
                var tables = projectEditInfo.AllProjectTableList;
                var prjInfos = projectEditInfo.AllProjectNumberList;
                if (tables != null)
                {
                    // Only the first table in the list named either 表-6 or 表-17 is walked. If both
                    // exist, the other one's rows are not read here.
                    if (tables.Any(x => x.Name == "表-6 设计投标费用报价分析表" || x.Name == "表-17 页眉页脚表"))
                    {
                        foreach (var row in tables.First(x => x.Name == "表-6 设计投标费用报价分析表" || x.Name == "表-17 页眉页脚表").TabRows)
                        {
                            if (row.TabRows.Values.Any(x => (x.Name == "勘察费设计费专业分类及费用" || x.Name == "页眉") && x.Value == "设计费"))
                            {
                                // Acts only when 值1 or 值2 of a "设计费" row was edited. 值1 feeds the
                                // total field after the prefix is removed, and 值2 feeds the day
                                // field unchanged.
                                if (row.TabRows.Values.Any(x => (x.Name == "值1" || x.Name == "值2") && x.IsValueChange))
                                {
                                    string cellValue = row.TabRows.Values.Where(x => x.Name == "值1").Select(x => x.Value.Replace("无发包人要求", "")).FirstOrDefault();
                                    ProjectNumberInfo numberMate = prjInfos.FirstOrDefault(x => x.Name == ProjectValuesReuse.SignProjectNumberTotal);
                                    if (numberMate != null && numberMate.Value != cellValue)
                                    {
                                        numberMate.Value = cellValue;
                                    }
                                    cellValue = row.TabRows.Values.Where(x => x.Name == "值2").Select(x => x.Value).FirstOrDefault();
                                    ProjectNumberInfo dayMate = prjInfos.FirstOrDefault(x => x.Name == ProjectValuesReuse.SignProjectNumberDay);
                                    if (dayMate != null && dayMate.Value != cellValue)
                                    {
                                        dayMate.Value = cellValue;
                                    }
                                    // Finishes the loop back to the schedule: the "一致" row of 表-10
                                    // is rewritten as the prefix plus the total field's value. For
                                    // example, a 值1 of "95" gives "无发包人要求95".
                                    ProjectTable tmpPrjTable = tables.FirstOrDefault(x => x.Name == "表-10 进度总计划");
                                    if (tmpPrjTable != null)
                                    {
                                        var tmpRowInfo = tmpPrjTable.TabRows.FirstOrDefault(x => x.TabRows.Values.Any(y => y.Name == "合同文件中的总日历天数 Calendar days" && y.Value == "一致"));
                                        if (tmpRowInfo != null)
                                        {
                                            var tmpCell1 = tmpRowInfo.TabRows.Values.FirstOrDefault(x => x.Name == "参数");
                                            if (tmpCell1 != null && tmpCell1.Value != "无发包人要求" + numberMate.Value)
                                            {
                                                tmpCell1.Value = "无发包人要求" + numberMate.Value;
                                            }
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
        /// 保存编辑的标段数据
        /// </summary>
        /// <param name="prjFileInfo"></param>
        /// <param name="projectEditInfo"></param>
        public override void SaveProjectReuseInfo(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo)
        {
            // Same sequence as SaveProjectInfo, but the ids returned by the field and table saves
            // are discarded, for callers that don't need to know which fields changed.
            prjFileInfo.SaveEditProjectNumberInfo(projectEditInfo.AllProjectNumberList);
            //修改流水号调整引用方式，重新加载Word模板
            if (projectEditInfo.NeedReloadWordCatalogIds.Count > 0)
            {
                ProjectFileManager.Instance.ReloadWordTemplateList(prjFileInfo);
                ViewModelBase.ViewModelExtensions.GetVM<WordEditViewModel>().LoadWordTemplateList(projectEditInfo.NeedReloadWordCatalogIds);
            }

            this.SaveProjectTable(prjFileInfo, projectEditInfo);
        }
        /// <summary>
        /// 保存表格数据，并同步关联的基础信息项
        /// </summary>
        /// <param name="prjFileInfo">标段文件</param>
        /// <param name="projectEditInfo">编辑数据</param>
        /// <param name="specTables">指定保存的表格</param>
        /// <returns>修改的基础信息项Id值列表</returns>
        public override List<string> SaveProjectTable(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo, IList<ProjectTable> specTables = null)
        {
            // specTables limits the save to the given tables; when it is null, every edited table
            // in projectEditInfo is saved. The name checks below run against this chosen list.
            IList<ProjectTable> tmpUiPrjTables = specTables != null ? specTables : projectEditInfo.AllProjectTableList;
            List<string> editValueIds = new List<string>();
            // The UI tables are written into the file first. The mirroring below then reads and
            // writes prjFileInfo's saved tables and fields, not the edit copies.
            prjFileInfo.SaveEditProjectTable(tmpUiPrjTables);
            var tmpSvPrjTables = prjFileInfo.ProjectTableList;
            var allPrjInfos = prjFileInfo.ProjectInfoList;
            // Mirroring from 表-10 runs only when the chosen list contains that table with
            // IsValueChange set. The rows walked, however, are those of the saved table with the
            // same name.
            if (tmpUiPrjTables.Any(x => x.Name == ("表-10 进度总计划") && x.IsValueChange))
            {
                foreach (var row in tmpSvPrjTables.First(x => x.Name == ("表-10 进度总计划")).TabRows)
                {
                    if (row.TabRows.Values.Any(x => x.Name == "合同文件中的总日历天数 Calendar days" && x.Value == "计划回复天数"))
                    {
                        if (row.TabRows.Values.Any(x => x.Name == "参数" && x.IsValueChange))
                        {
                            string caculate = Helper.ReplaceChinesesWithSpace(row.TabRows.Values.Where(x => x.Name == "参数").Select(x => x.Value).FirstOrDefault()).Trim();
                            int outValue;
                            if (int.TryParse(caculate, out outValue))
                            {
                                ProjectNumberInfo tmpValueMate = allPrjInfos.FirstOrDefault(x => x.Name == "计划回复天数");
                                if (tmpValueMate != null && tmpValueMate.Value != caculate)
                                {
                                    // Unlike SwitcherSave, a field changed here also has its
                                    // change flag cleared and its id recorded, and only when the
                                    // value really differed. The returned list therefore holds
                                    // just the fields this save altered.
                                    tmpValueMate.Value = caculate;
                                    tmpValueMate.IsValueChange = false;
                                    editValueIds.Add(tmpValueMate.Id);
                                }
                            }
                        }
                    }
                    if (row.TabRows.Values.Any(x => x.Name == "合同文件中的总日历天数 Calendar days" && x.Value == "计划编制天数 "))
                    {
                        if (row.TabRows.Values.Any(x => x.Name == "参数" && x.IsValueChange))
                        {
                            string caculate = Helper.ReplaceChinesesWithSpace(row.TabRows.Values.Where(x => x.Name == "参数").Select(x => x.Value).FirstOrDefault()).Trim();
                            int outValue;
                            if (int.TryParse(caculate, out outValue))
                            {
                                ProjectNumberInfo tmpValueMate = allPrjInfos.FirstOrDefault(x => x.Name == "计划编制天数 ");
                                if (tmpValueMate != null && tmpValueMate.Value != caculate)
                                {
                                    tmpValueMate.Value = caculate;
                                    tmpValueMate.IsValueChange = false;
                                    editValueIds.Add(tmpValueMate.Id);
                                }
                            }
                        }
                    }
                    if (row.TabRows.Values.Any(x => x.Name == "合同文件中的总日历天数 Calendar days" && x.Value == "合同暖通绘图和计算天数"))
                    {
                        if (row.TabRows.Values.Any(x => x.Name == "参数" && x.IsValueChange))
                        {
                            string caculate = Helper.ReplaceChinesesWithSpace(row.TabRows.Values.Where(x => x.Name == "参数").Select(x => x.Value).FirstOrDefault()).Trim();
                            int outValue;
                            if (int.TryParse(caculate, out outValue))
                            {
                                ProjectNumberInfo tmpValueMate = allPrjInfos.FirstOrDefault(x => x.Name == "合同暖通绘图和计算天数");
                                if (tmpValueMate != null && tmpValueMate.Value != caculate)
                                {
                                    tmpValueMate.Value = caculate;
                                    tmpValueMate.IsValueChange = false;
                                    editValueIds.Add(tmpValueMate.Id);
                                }
                            }
                        }
                    }
                    if (row.TabRows.Values.Any(x => x.Name == "合同文件中的总日历天数 Calendar days" && x.Value == "一致"))
                    {
                        if (row.TabRows.Values.Any(x => x.Name == "参数" && x.IsValueChange))
                        {
                            // The prefix is removed before comparison, so a "参数" cell of
                            // "无发包人要求120" sets the saved total field to "120" and the 值1 cells of
                            // the saved 表-6 and 表-17 rows to "120".
                            string totalValue = row.TabRows.Values.Where(x => x.Name == "参数").Select(x => x.Value.Replace("无发包人要求", "")).FirstOrDefault();
                            ProjectNumberInfo tmpValueMate = allPrjInfos.FirstOrDefault(x => x.Name == ProjectValuesReuse.SignProjectNumberTotal);
                            if (tmpValueMate != null && tmpValueMate.Value != totalValue)
                            {
                                tmpValueMate.Value = totalValue;
                                tmpValueMate.IsValueChange = false;
                                editValueIds.Add(tmpValueMate.Id);
                            }
                            // These table cells are changed in place on the saved tables, but only
                            // field ids go into editValueIds. Callers see which fields changed,
                            // not which table cells.
                            ProjectTable tmpPrjTable = tmpSvPrjTables.FirstOrDefault(x => x.Name == "表-6 设计投标费用报价分析表");
                            if (tmpPrjTable != null)
                            {
                                var tmpRowInfo = tmpPrjTable.TabRows.FirstOrDefault(x => x.TabRows.Values.Any(y => y.Name == "勘察费设计费专业分类及费用" && y.Value == "设计费"));
                                if (tmpRowInfo != null)
                                {
                                    var tmpCell = tmpRowInfo.TabRows.Values.FirstOrDefault(x => x.Name == "值1");
                                    if (tmpCell != null && tmpCell.Value != totalValue)
                                    {
                                        tmpCell.Value = totalValue;
                                    }
                                }
                            }
                            tmpPrjTable = tmpSvPrjTables.FirstOrDefault(x => x.Name == "表-17 页眉页脚表");
                            if (tmpPrjTable != null)
                            {
                                var tmpRowInfo = tmpPrjTable.TabRows.FirstOrDefault(x => x.TabRows.Values.Any(y => y.Name == "页眉" && y.Value == "设计费"));
                                if (tmpRowInfo != null)
                                {
                                    var tmpCell = tmpRowInfo.TabRows.Values.FirstOrDefault(x => x.Name == "值1");
                                    if (tmpCell != null && tmpCell.Value != totalValue)
                                    {
                                        tmpCell.Value = totalValue;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Only edits to 表-6 trigger this block, and only 表-6 rows are walked. The row test
            // also accepts a "页眉" label, but rows of 表-17 are not examined here.
            if (tmpUiPrjTables.Any(x => x.Name == ("表-6 设计投标费用报价分析表") && x.IsValueChange))
            {
                foreach (var row in tmpSvPrjTables.First(x => x.Name == ("表-6 设计投标费用报价分析表")).TabRows)
                {
                    if (row.TabRows.Values.Any(x => (x.Name == "勘察费设计费专业分类及费用" || x.Name == "页眉") && x.Value == "设计费"))
                    {
                        if (row.TabRows.Values.Any(x => (x.Name == "值1" || x.Name == "值2") && x.IsValueChange))
                        {
                            string cellValue = row.TabRows.Values.Where(x => x.Name == "值1").Select(x => x.Value.Replace("无发包人要求", "")).FirstOrDefault();
                            ProjectNumberInfo numberMate = allPrjInfos.FirstOrDefault(x => x.Name == ProjectValuesReuse.SignProjectNumberTotal);
                            if (numberMate != null && numberMate.Value != cellValue)
                            {
                                numberMate.Value = cellValue;
                                numberMate.IsValueChange = false;
                                editValueIds.Add(numberMate.Id);
                            }
                            cellValue = row.TabRows.Values.Where(x => x.Name == "值2").Select(x => x.Value).FirstOrDefault();
                            ProjectNumberInfo dayMate = allPrjInfos.FirstOrDefault(x => x.Name == ProjectValuesReuse.SignProjectNumberDay);
                            if (dayMate != null && dayMate.Value != cellValue)
                            {
                                dayMate.Value = cellValue;
                                dayMate.IsValueChange = false;
                                editValueIds.Add(dayMate.Id);
                            }
                            ProjectTable tmpPrjTable = tmpSvPrjTables.FirstOrDefault(x => x.Name == "表-10 进度总计划");
                            if (tmpPrjTable != null)
                            {
                                var tmpRowInfo = tmpPrjTable.TabRows.FirstOrDefault(x => x.TabRows.Values.Any(y => y.Name == "合同文件中的总日历天数 Calendar days" && y.Value == "一致"));
                                if (tmpRowInfo != null)
                                {
                                    var tmpCell = tmpRowInfo.TabRows.Values.FirstOrDefault(x => x.Name == "参数");
                                    // The 表-10 "一致" cell is rebuilt from the total field's current
                                    // value after the update above. For example, a total of "88"
                                    // gives "无发包人要求88".
                                    if (tmpCell != null && tmpCell.Value != "无发包人要求" + numberMate.Value)
                                    {
                                        tmpCell.Value = "无发包人要求" + numberMate.Value;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Holds the ids of fields whose saved value changed because of table mirroring in this
            // call. It is empty when no synced table was edited or all values already matched.
            return editValueIds;
        }
        /// <summary>
        /// Returns the first file under the folder's 标段数据 subfolder whose upper-cased path contains
        /// EBIDZB.XML after the first character. If none matches, it falls back to a pattern
        /// search, whose FirstOrDefault gives null when nothing is found. It returns an empty
        /// string when the subfolder doesn't exist.
        /// </summary>
        public static string GetZbXmlFile(string fileFolder)
        {
            if (System.IO.Directory.Exists(fileFolder + "\\标段数据"))
            {
                foreach (string file in System.IO.Directory.EnumerateFiles(fileFolder + "\\标段数据"))
                {
                    // LastIndexOf must be greater than zero, so a match at index 0 does not count.
                    // In practice any full path that contains the name further along matches.
                    if (file.ToUpper().LastIndexOf("EBIDZB.XML") > 0)
                    {
                        return file;
                    }
                }
                return System.IO.Directory.EnumerateFiles(fileFolder + "\\标段数据", "*.EBIDZB.XML").FirstOrDefault();
            }
            return "";
        }
        /// <summary>
        ///     招标文件引入基础投标数据
        /// </summary>
        /// <param name="zbXml"></param>
        /// <param name="currentPrjFile"></param>
        public override void ImportTenderData(System.Xml.XmlDocument zbXml, BidderFileInfo currentPrjFile)
        {
            // Tender values are matched to the bidder's fields by Name, and only fields that have
            // a tender counterpart are overwritten. Fields without one keep their values, and
            // tender items with no matching field are ignored.
            List<ProjectNumberInfo> tenderFileModels = ProjectInfoManager.GetTenderFileInfo(zbXml, currentPrjFile.ValidateList);
            if (currentPrjFile.ProjectInfoList == null)
            {
                // A null field list is replaced by an empty one, so the loops below run without
                // error and simply change nothing.
                currentPrjFile.ProjectInfoList = new ThreadSafeObservableCollection<ProjectNumberInfo>();
            }

            foreach (ProjectNumberInfo bidInfo in currentPrjFile.ProjectInfoList)
            {
                var tenderInfo = tenderFileModels.FirstOrDefault(p => p.Name == bidInfo.Name);
                if (tenderInfo != null)
                {
                    bidInfo.Value = tenderInfo.Value;
                }
            }

            // When consortium bids are not accepted, the field is hidden and cleared. Otherwise it
            // is shown and derived from table Table07AAandB: "是" when that table has more than one
            // row, for example two, and "否" with one row, no rows or no such table.
            ProjectNumberInfo xtGongKuanModel = currentPrjFile.ProjectInfoList.FirstOrDefault(a => a.Name == "是否接受联合体投标");
            if (xtGongKuanModel != null && !currentPrjFile.IsAcceptConsortium)
            {
                xtGongKuanModel.IsHide = true;
                xtGongKuanModel.Value = "";
            }
            else if (xtGongKuanModel != null)
            {
                xtGongKuanModel.IsHide = false;
                if (currentPrjFile.ProjectTableList.Any(a => a.Code == ProjectTableCode.Table07AAandB && a.TabRows != null && a.TabRows.Count > 1))
                {
                    xtGongKuanModel.Value = "是";
                }
                else
                    xtGongKuanModel.Value = "否";
            }


            // A separate field, found by its Word field name, takes "是" only when the TBStrings
            // node's text is exactly "是". Any other text gives "否". When the node or the field is
            // missing, the field is left as it was.
            System.Xml.XmlNode tBStringsNode = zbXml.SelectSingleNode("SkyTendering/TBStrings");
            ProjectNumberInfo gymodel = currentPrjFile.ProjectInfoList.FirstOrDefault(o => o.WordFieldName == "施工是否接受联合体投标");
            if (tBStringsNode != null && gymodel != null)
            {
                gymodel.Value = (tBStringsNode.InnerText == "是") ? "是" : "否";
            }

            WordEditViewModel wordViewModel = ViewModelBase.ViewModelExtensions.GetVM<WordEditViewModel>();

            //重新加载文档模板 
            ProjectFileManager.Instance.ReloadWordTemplateList(currentPrjFile);
            // The template list is reloaded first so the documents processed are the ones in the
            // current configuration. Each distinct DocumentUrl is processed once, even if several
            // template entries point to it.
            List<string> allWordFileNames = currentPrjFile.WordTemplateConfigList.GroupBy(a => a.DocumentUrl).Select(a => a.Key).ToList();

            foreach (string wordName in allWordFileNames)
            {
                var linkDicTemp = new Dictionary<string, string>();
                // The bookmark-to-template map is built from every linked template entry, not only
                // those of the current document. Dictionary.Add throws ArgumentException on a
                // repeated key, so two entries resolving to the same bookmark stop the import.
                foreach (var var in currentPrjFile.WordTemplateConfigList.Where(a => (!string.IsNullOrEmpty(a.TemplateLinkId) || !string.IsNullOrEmpty(a.TemplateLinkId2))))
                {
                    if (!string.IsNullOrEmpty(var.TemplateLinkId))
                    {
                        // The primary link wins. The second link is used only when TemplateLinkId
                        // is empty. When no template bookmark is set, the entry's own BookMark is
                        // the key, and the value is the template path under BaseDir.
                        linkDicTemp.Add(var.TemplateBookmark ?? var.BookMark, currentPrjFile.BaseDir + var.TemplateUrl);
                    }
                    else if (!string.IsNullOrEmpty(var.TemplateLinkId2))
                    {
                        linkDicTemp.Add(var.TemplateBookmark2 ?? var.BookMark, currentPrjFile.BaseDir + var.TemplateUrl2);
                    }
                }
                // Rewrites each Word document with the file's validation list, the link map and
                // the shared caches held on StaticObj, so values set above reach the documents
                // before the data XML is regenerated.
                wordViewModel.WordOperate.DynamicSwitchWord(currentPrjFile.BaseDir + wordName, currentPrjFile.ValidateList, linkDicTemp,
                    StaticObj.WordTextFieldValueCache, StaticObj.WordCheckBoxValueCache, StaticObj.WordTextFieldEmptyValueCache, StaticObj.WordTableCache,
                    StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict, false, false);
            }
            // Runs after all documents are updated, so the data XML is created from the final
            // field values.
            ProjectFileManager.Instance.CreateDataXml(currentPrjFile);
        }

        /// <summary>
        /// Each block pairs an exact version string with a must-update version below a threshold,
        /// and runs its upgrade followed by a full Word refresh. For example, CurrentUpdateVersion
        /// "1.04" with must-update 1.05 matches both of the first two blocks, so UpdateBidTx_1_05
        /// runs and then UpdateBidTx_1_09.
        /// </summary>
        public override void AfterUpdate(BidderFileInfo prjFileInfo)
        {
            //更新标段配置文件
            if (prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion == "1.04" && prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 1.06m)
            {
                TxFileUpdate_Pelterix.UpdateBidTx_1_05(prjFileInfo);
                var currentVm = ViewModelBase.ViewModelExtensions.GetVM<WordEditViewModel>();
                currentVm.UpdateAllWord(true, null, null);
            }
            // && binds tighter than ||, so this reads as ("1.04" and below 1.07) or ("1.08" and
            // below 1.09). Version "1.08" with must-update 1.08 runs only this block.
            if (prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion == "1.04" && prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 1.07m || prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion == "1.08" && prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 1.09m)
            {
                TxFileUpdate_Pelterix.UpdateBidTx_1_09(prjFileInfo);
                var currentVm = ViewModelBase.ViewModelExtensions.GetVM<WordEditViewModel>();
                currentVm.UpdateAllWord(true, null, null);
            }
            // Unlike the blocks above, these checks use ConfigUpdateVersion. Version "1.12" below
            // 1.13 or "1.13" below 1.14 triggers UpdateBidTx_1_14.
            if (prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion == "1.13" && prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 1.14m || prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion == "1.12" && prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 1.13m)
            {
                TxFileUpdate_Pelterix.UpdateBidTx_1_14(prjFileInfo);
                var currentVm = ViewModelBase.ViewModelExtensions.GetVM<WordEditViewModel>();
                currentVm.UpdateAllWord(true, null, null);
            }
            // With ConfigUpdateVersion "1.13" and must-update 1.13, the 1_14, 1.17 and 1.18 blocks
            // all match, so three upgrades and three Word refreshes run in that order.
            if (prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion == "1.13" && prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 1.17m)
            {
                TxFileUpdate_Pelterix.UpdateBidTx_1_4_1_18_0(prjFileInfo);
                var currentVm = ViewModelBase.ViewModelExtensions.GetVM<WordEditViewModel>();
                currentVm.UpdateAllWord(true, null, null);
            }
            // This applies the 1.18 upgrade with a 1.18 threshold. With a must-update version
            // below 1.17 both blocks match, and both upgrades run in order.
            if (prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion == "1.13" && prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 1.18m)
            {
                TxFileUpdate_Pelterix.UpdateBidTx_1_4_1_18(prjFileInfo);
                var currentVm = ViewModelBase.ViewModelExtensions.GetVM<WordEditViewModel>();
                currentVm.UpdateAllWord(true, null, null);
            }
        }

        /// <summary>
        /// Throws CustomError with a message naming zbVersion when both FormatHelper.SortIdxCompare
        /// checks, against "1.13" and the current update version, return true. When they don't, the
        /// method returns and changes nothing.
        /// </summary>
        public override void BeforeUpdateDY(BidderFileInfo prjFileInfo, string zbVersion)
        {
            if (FormatHelper.SortIdxCompare("1.13", prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion, false) && FormatHelper.SortIdxCompare(zbVersion, "1.13", true))
            {
                throw new CustomError( "当前招标文件使用统一版本" + zbVersion + "投标文件制作，本投标文件基于1.13重新制作，兼容统一版本。原版本已自动附属。");
            }
        }
        /// <summary>
        /// Follows the same pattern as AfterUpdate: the same first two blocks and the same 1.17 and
        /// 1.18 blocks. In place of the UpdateBidTx_1_14 step, it runs UpdateBidTx_1_3, gated by
        /// two SortIdxCompare checks against "1.13" and "1.12".
        /// </summary>
        public override void AfterUpdateDY(BidderFileInfo prjFileInfo)
        {
            //更新标段配置文件
            if (prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion == "1.04" &&
                prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 1.06m)
            {
                TxFileUpdate_Pelterix.UpdateBidTx_1_05(prjFileInfo);
                var currentVm = ViewModelBase.ViewModelExtensions.GetVM<WordEditViewModel>();
                currentVm.UpdateAllWord(true, null, null);
            }
            if ((prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion == "1.04" &&
                prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 1.07m) ||
                (prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion == "1.08" &&
                 prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 1.09m))
            {
                TxFileUpdate_Pelterix.UpdateBidTx_1_09(prjFileInfo);
                var currentVm = ViewModelBase.ViewModelExtensions.GetVM<WordEditViewModel>();
                currentVm.UpdateAllWord(true, null, null);
            }
            //兼容1.3统一版本
            if (FormatHelper.SortIdxCompare("1.13", prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion, false) &&
            FormatHelper.SortIdxCompare(prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion, "1.12", false))
            {
                // Like every other step here, the upgrade is followed by UpdateAllWord, so the
                // documents match the upgraded configuration before the next check runs.
                TxFileUpdate_Pelterix.UpdateBidTx_1_3(prjFileInfo);
                var currentVm = ViewModelBase.ViewModelExtensions.GetVM<WordEditViewModel>();
                currentVm.UpdateAllWord(true, null, null);
            }
            // The later blocks test ConfigUpdateVersion against "1.13", so they can also match
            // when the UpdateBidTx_1_3 block above has already run in the same call.
            if (prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion == "1.13" &&
                 prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 1.17m)
            {
                TxFileUpdate_Pelterix.UpdateBidTx_1_4_1_18_0(prjFileInfo);
                var currentVm = ViewModelBase.ViewModelExtensions.GetVM<WordEditViewModel>();
                currentVm.UpdateAllWord(true, null, null);
            }
            if (prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion == "1.13" &&
                 prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 1.18m)
            {
                TxFileUpdate_Pelterix.UpdateBidTx_1_4_1_18(prjFileInfo);
                var currentVm = ViewModelBase.ViewModelExtensions.GetVM<WordEditViewModel>();
                currentVm.UpdateAllWord(true, null, null);
            }
        }
    }
}
