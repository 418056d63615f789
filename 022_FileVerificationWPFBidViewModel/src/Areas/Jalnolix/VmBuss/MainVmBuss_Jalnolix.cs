/*
 * Provides the bidder-file business logic for the main view by overriding the shared base class.
 * It loads a bidder file, imports tender data into it, reuses data taken from another bid package,
 * saves edits and runs version-specific upgrades. The upgrade runs in two calls that share one
 * instance field. UpdateFile must run first: it rewrites the file and stores the letter-of-tender
 * supplier it gets back. AfterUpdate then writes that stored value into the matching project item.
 * Most work reads and changes a BidderFileInfo in place: its project items, tables and XML config.
 * ProjectFileManager and the Word edit view model are then refreshed, so the editor shows the
 * changed data.
 */
using Caliburn.Micro;
using FileVerification.Business;
using FileVerification.Business.DataManager;
using FileVerification.Business.Interface;
using FileVerification.Business.ProjectReuse;
using FileVerification.Business.TxFileUpdate.Jalnolix;
using FileVerification.Common;
using FileVerification.EnvironmentUtil;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;
using Microsoft.JScript;
using Microsoft.JScript.Vsa;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;

namespace FileVerification.WPF.Bid.ViewModel.Areas.Jalnolix.VmBuss
{
    /// <summary>
    /// Holds one piece of state across calls: the letter-of-tender supplier string from UpdateFile,
    /// which starts empty. AfterUpdate writes it into the Letter_Of_Tender_Bidder item only when it
    /// is non-empty. A fresh instance, or a run where neither upgrade branch fired, leaves it
    /// empty, so that write is skipped.
    /// </summary>
    public class MainVmBuss_Jalnolix : MainVmBussBase
    {
        /// <summary>
        /// 投标函供应商（投标文件中存储的值，因为老版本的投标人数据中没有保存报价函供应商，升级用）
        /// </summary>
        private string current投标函供应商 = "";

        public MainVmBuss_Jalnolix(IWindowManager windowManager, IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        {
        }

        #region 重写方法
        #region 第一模块：更新工具本身相关操作

        /// <summary>
        /// 更新投标人文件
        /// </summary>
        /// <param name="prjFileInfo"></param>
        /// <returns>返回值：是否继续执行后续更新操作</returns>
        public override bool UpdateFile(BidderFileInfo prjFileInfo)
        {
            // Only version updates are handled here. For any other update type nothing is touched,
            // and false tells the caller not to go on with the later update steps.
            if (prjFileInfo.UpdateType == UpdateType.VersionUpdate)
            {
                //7.3.1.06投标函、报价明细表样式调整
                if (prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion == VersionConst.VERSION_7_3_1 && prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 1.06M)
                {
                    // Worked case: a file at VERSION_7_3_1 with must-update level 1.03 takes this
                    // branch (1.03 < 1.06), while one already at 1.06 skips it. The returned
                    // supplier is kept in the field for AfterUpdate.
                    current投标函供应商 = TxFileUpdate_Jalnolix.UpdateBidTx_7_3_1_06(prjFileInfo);
                }
                //7.3.2.04投标函、报价明细表样式调整
                if (prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion == VersionConst.VERSION_7_3_2 && prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 1.04M)
                {
                    // Files at VERSION_7_3_2 below level 1.04 run the same rewrite method as the
                    // 7.3.1 branch and overwrite the stored supplier in the same way.
                    current投标函供应商 = TxFileUpdate_Jalnolix.UpdateBidTx_7_3_1_06(prjFileInfo);
                }
                // The archive upgrade runs after the rewrite, and ReadBidderData comes last, so
                // the data is loaded after both have touched the file.
                UpgradeOldArchives(prjFileInfo);
                ProjectFileManager.Instance.ReadBidderData(prjFileInfo);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 加载投标人文件
        /// 默认执行：ProjectInfoManager.LoadProjectNumberData(bidderFile);
        ///ProjectTableManager.LoadProjectTableData(bidderFile);
        ///ProjectTableManager.SetProjectTableColShowInEdit(bidderFile);
        ///ProjectFileManager.Instance.LoadAttachmentFileData(bidderFile);
        /// </summary>
        /// <param name="bidderFile">投标人文件</param>
        public override void LoadData(BidderFileInfo bidderFile, bool isNewFile)
        {
            ProjectInfoManager.LoadProjectNumberData(bidderFile);//报价信息
            ProjectTableManager.LoadProjectTableData(bidderFile);//常规表格数据
            ProjectTableManager.SetProjectTableColShowInEdit(bidderFile);//每列是否在编辑器中显示
            ProjectFileManager.Instance.LoadAttachmentFileData(bidderFile);//附件清单信息
            // Runs after all four loads because it saves the config and clears the change flags on
            // the values just loaded.
            CheckAndJudgeIsAcceptConsortium(bidderFile);
        }

        /// <summary>
        /// 保存配置，重置报价修改状态，并设置联合体投标表格需在Word中编辑
        /// </summary>
        /// <param name="bidderFile"></param>
        private void CheckAndJudgeIsAcceptConsortium(BidderFileInfo bidderFile)
        {
            //更新XML Config
            bidderFile.XElementConfig.Save(bidderFile.BaseDir + FileSystemStructure.FILE_TENDER_FILE_DATA_CONFIG);
            // Clearing IsValueChange on every project item means the values just loaded are not
            // reported as user changes.
            foreach (var item in bidderFile.ProjectInfoList)
            {
                item.IsValueChange = false;
            }
            //联合体投标表格需要在Word中编辑
            ProjectTable p五_B = bidderFile.ProjectTableList.FirstOrDefault(x => x.Bookmark == ProjectWordUniformBookmark.BOOKMARK_五_B);
            // The table under BOOKMARK_五_B is forced to need Word editing. If the table is absent
            // nothing happens, and this code only ever sets the flag to true, never clears it.
            if (p五_B != null)
            {
                if (!p五_B.IsWordNeedEdit)
                {
                    p五_B.IsWordNeedEdit = true;
                }
            }
        }

        /// <summary>
        /// 从其他供应商的投标文件中读取数据（读取编辑项数据）
        /// </summary>
        /// <param name="prjInfos">导入的报价信息列表</param>
        /// <param name="tables">导入的表格信息列表</param>
        /// <param name="unzipDir">解压目录</param>
        /// <param name="errorMsg">错误信息</param>
        /// <returns></returns>
        public override bool ReadProjectDataFormFile(out ThreadSafeObservableCollection<ProjectNumberInfo> prjInfos, out ThreadSafeObservableCollection<ProjectTable> tables, out string unzipDir, out string errorMsg)
        {
            // All out values are assigned first. Every return path, including a cancelled dialog
            // or a failed extraction, therefore hands back empty collections and strings rather
            // than unassigned values.
            unzipDir = string.Empty;
            errorMsg = string.Empty;
            prjInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>();
            tables = new ThreadSafeObservableCollection<ProjectTable>();
            ThreadSafeObservableCollection<ProjectNumberInfo> projectNumList = new ThreadSafeObservableCollection<ProjectNumberInfo>();//工程量清单公式（从招标文件投标表格中得到）
            ThreadSafeObservableCollection<ProjectTable> tableList = new ThreadSafeObservableCollection<ProjectTable>();
            // These working collections are filled from the template and the imported file. Only
            // filtered copies of the first two reach the caller, through prjInfos and tables.
            ThreadSafeObservableCollection<ValidateInfo> validateList = new ThreadSafeObservableCollection<ValidateInfo>();
            ThreadSafeObservableCollection<SelectInfo> selectList = new ThreadSafeObservableCollection<SelectInfo>();
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = ProjectReuseConst.REUSE_FILE_TYPE + "|" + BidFileConst.CIASZ_FILE + "|" + BidFileConst.CIADZ_FILE + "|" + BidFileConst.ALL_FILE;
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                List<TableValidate> tableValidates = new List<TableValidate>();
                string filePath = openFileDialog.FileName;
                if (File.Exists(filePath))
                {
                    string fileType = Path.GetExtension(filePath).ToLower();
                    string currentZbFilePath = "";
                    string currentTbFilePath = "";
                    string tbFile = "";
                    // Each import is extracted into its own folder, named by a new GUID under the
                    // temp directory, so repeated imports do not overwrite each other's files.
                    string unZipPath = AppDomain.CurrentDomain.BaseDirectory + FileSystemStructure.TEMP_FILE_DIR + Guid.NewGuid().ToString() + "\\";
                    if (ZipHelper.UnZipFiles(filePath, unZipPath, false, ""))
                    {
                        // unzipDir is set as soon as extraction succeeds. The caller therefore
                        // gets the folder path even when the package is later rejected with
                        // BussMsg_008.
                        unzipDir = unZipPath;
                        bool isNewTableWordVersionFile = false;
                        if (fileType == BidFileConst.SHORT_NAME_OF_BID_RGZ
                            || fileType == BidFileConst.SHORT_NAME_OF_BID_RHZ)
                        {
                            //江苏省投标文件
                            tbFile = unZipPath + FileSystemStructure.FILE_TENDER_FILE_DATA_CONFIG;
                            XDocument tbXml = XDocument.Load(tbFile);
                            XElement tbRoot = tbXml.Root;
                            //投标表格版本类型
                            string typeOfTableWordFile = XmlHelper.GetXmlAttributeValue(tbRoot, ProjectReuseConst.REUSE_FILE_TYPE_KEY);
                            // The package counts as made by the same tool when its root's
                            // reuse-type attribute equals TEMPLATE_ZB or the ZbTable template
                            // name. Its values are then read from its FILE_OF_DATA_FILE.
                            isNewTableWordVersionFile = typeOfTableWordFile == FileVerification.Common.StringConst.TEMPLATE_ZB || typeOfTableWordFile == FileVerification.Common.StringConst.TEMPLATE_ZB || typeOfTableWordFile == TemplateFileType.ZbTable.ToString();
                            currentTbFilePath = unZipPath + FileSystemStructure.FILE_OF_DATA_FILE;
                        }
                        else if (fileType == BidFileConst.SHORT_NAME_OF_TENDER_ZXG)
                        {
                            // The tender XML is the first file in the data folder whose
                            // lower-cased name ends with the ZXG extension. The package is
                            // recognized only if that file's PUBLIC_INFO_START_END_MARK_SET
                            // element has a file-name attribute containing the reuse tool name.
                            currentZbFilePath = Directory.GetFiles(unZipPath + FileSystemStructure.DATA_FOLDER).FirstOrDefault(x => x.ToLower().EndsWith(BidFileConst.SHORT_NAME_OF_TENDER_ZXG));
                            //蓝山县投标文件
                            XElement tbRoot = XDocument.Load(currentZbFilePath).Element(XmlElementName.PUBLIC_INFO_START_END_MARK_SET);
                            isNewTableWordVersionFile = tbRoot != null && XmlHelper.GetXmlAttributeValue(tbRoot, ProjectReuseConst.REUSE_FILE_NM_KEY).Contains(ProjectReuseConst.BID_REUSE_FILE_GENERATE_TOOL_NM);
                        }
                        // Any other extension leaves the flag false. Such a package ends here with
                        // the same error as one from a different tool.
                        if (!isNewTableWordVersionFile)
                        {
                            //提示非同一个工具生成的表格版本文件
                            errorMsg = BusinessMessage.BussMsg_008;
                            return false;
                        }
                        if (isNewTableWordVersionFile)
                        {
                            // The structure (item list, validations, table layout) is built from
                            // the current tool's own tender template config for the current update
                            // version, not from the imported package. The package supplies only
                            // the values, merged in below.
                            tbFile = Path.Combine(ConfigInfoManager.PrepareFileTemplateFile(BidFileConst.TENDER_FILE.SHORT_NAME, "", ProjectFileManager.CurrentBidderFileInfo.UpdateVersionInfo.CurrentUpdateVersion), FileSystemStructure.FILE_TENDER_FILE_DATA_CONFIG);
                        }
                        if (!string.IsNullOrEmpty(tbFile))
                        {
                            //根据投标文件表格版本信息初始化报价和表格列表
                            var tbXml = ProjectReuseManager.ProjectInfosBuild(projectNumList, validateList, tbFile);
                            ProjectReuseManager.ProjectTablesBuild(tableList, validateList, tableValidates, tbXml);
                            // Values are merged into that structure in one of two ways. The ZXG
                            // case compares items and table fields against the imported tender
                            // XML; the other case reads items and tables straight from the
                            // extracted data file.
                            if (!string.IsNullOrEmpty(currentZbFilePath))
                            {
                                //蓝山县投标文件
                                var tbXml2 = XDocument.Load(currentZbFilePath);
                                //与招标文件进行比较对照
                                ProjectReuseManager.ProjectInfoCmpt(projectNumList, validateList, tbXml2);
                                ProjectReuseManager.ProjectTableFieldCmpt(tableList, tbXml2, true);
                            }
                            else if (!string.IsNullOrEmpty(currentTbFilePath))
                            {
                                //江苏省投标文件
                                ProjectInfoManager.GetAllModel(currentTbFilePath, projectNumList);
                                ProjectInfoManager.GetProjectTableList(currentTbFilePath, tableList);
                            }
                            // Selection state comes from the TD_PROJECT_NODE elements in the
                            // template XML returned by ProjectInfosBuild. With no such elements
                            // the select list stays empty.
                            List<XElement> selectNodes = tbXml.XPathSelectElements(XmlElemXPathStrConst.INSTANCE.TD_PROJECT_NODE).ToList();
                            if (selectNodes != null && selectNodes.Count > 0)
                            {
                                //获取已经选择的表格记录
                                ProjectReuseManager.SelectListUpdate(selectList, selectNodes);
                            }
                            // Only items with a non-empty value are offered for reuse, and the
                            // 是否联合投标 item is always left out, because ImportTenderData derives it
                            // from the consortium table. Example: of items valued "", "100" and
                            // the consortium flag, only the "100" item survives, and it is then
                            // formatted for display.
                            if (isNewTableWordVersionFile)
                            {
                                //过滤出可以用来复用的报价列表
                                prjInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>(projectNumList.Where(x => !string.IsNullOrEmpty(x.Value) && x.Name != "是否联合投标").ToList());
                                //循环格式化显示值
                                foreach (var item in prjInfos)
                                {
                                    ProjectReuseManager.FormatProjectInfoValue(item);
                                }

                                //过滤出可以用来复用的表格列表
                                tables = new ThreadSafeObservableCollection<ProjectTable>(tableList.Where(x => x.TabRows != null && x.TabRows.Count > 0).ToList());

                                //循环格式化显示值
                                foreach (var item in tables)
                                {
                                    // Only tables with at least one row are kept. Each kept table
                                    // is marked selectable, every row starts selected and gets a
                                    // reference back to its table, and each cell value is
                                    // formatted for display.
                                    item.IsShowSelect = true;
                                    foreach (var row in item.TabRows)
                                    {
                                        row.IsSelected = true;
                                        row.PrjTable = item;
                                        foreach (var col in row.TabRows.Values)
                                        {
                                            ProjectReuseManager.FormatProjectSpecializedInfoValue(col);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                //其他历史版本则从映射文件自行映射
                                string testFile = AppDomain.CurrentDomain.BaseDirectory + FileSystemStructure.PROGRAM_DATA_FOLDER + @"\历史版本兼容测试\投标文件映射.txt";
                                // A mapping text file under the program data folder, when present,
                                // drives field mapping by content keywords. Without that file no
                                // tables are mapped here.
                                if (File.Exists(testFile))
                                {
                                    //从内容关键字映射文件获取表格和表格列复用，获取内容对应的表格字段列名称
                                    var dicFieldMapper = ProjectReuseManager.GetSameWordFieldName(prjInfos, projectNumList, testFile);
                                    //可以被复用的历史版本投标表格映射
                                    ThreadSafeObservableCollection<ProjectTable> prjTables = new ThreadSafeObservableCollection<ProjectTable>((JsonHelper.Deserialize<List<ProjectTable>>(JsonHelper.Serialize(ProjectFileManager.CurrentBidderFileInfo.ProjectTableList.ToList()))));
                                    //将没有行记录的表格清除掉
                                    foreach (var item in prjTables)
                                    {
                                        if (item.TabRows != null)
                                        {
                                            item.TabRows.Clear();
                                        }
                                        else
                                        {
                                            item.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                                        }
                                    }
                                    //表格赋值
                                    ProjectReuseManager.ProjectTableMapperDic(tables, tableList, dicFieldMapper, prjTables);
                                }
                            }
                        }
                        //重置可以选择的报价列表，以免出现以前已经上传过的报价被去除还能被看到的BUG
                        ProjectInfoManager.SetProjectInfoVisible(ProjectFileManager.CurrentBidderFileInfo, prjInfos);
                        return true;
                    }
                }
            }
            // Reached when the dialog is cancelled, the chosen file no longer exists or extraction
            // fails. In all three cases unzipDir stays empty.
            return false;
        }

        /// <summary>
        /// 保存报价
        /// </summary>
        public override void SaveProjectInfo(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo, out List<string> editPrjInfoIds, out List<string> editTableIds)
        {
            editPrjInfoIds = new List<string>();
            editTableIds = new List<string>();
            //报价
            var v2 = prjFileInfo.SaveEditProjectNumberInfo(projectEditInfo.AllProjectNumberList);
            // The IDs returned by SaveEditProjectNumberInfo are collected for the caller, and the
            // IDs from the table save are appended after them.
            editPrjInfoIds.AddRange(v2);
            //加载系统参数配置相关的文件
            if (projectEditInfo.NeedReloadWordCatalogIds.Count > 0)
            {
                // Word templates are reloaded and the editor's template list refreshed only when
                // the edit asked for specific catalogs. An empty NeedReloadWordCatalogIds skips
                // both.
                ProjectFileManager.Instance.ReloadWordTemplateList(prjFileInfo);
                ViewModelExtensions.GetVM<WordEditViewModel>(false).LoadWordTemplateList(projectEditInfo.NeedReloadWordCatalogIds);
            }
            //表格
            var v3 = SaveProjectTable(prjFileInfo, projectEditInfo);
            editPrjInfoIds.AddRange(v3);
            // Table IDs come from every table flagged IsValueChange, passed through Distinct so
            // each table appears only once.
            editTableIds.AddRange(projectEditInfo.AllProjectTableList.Where(x => x.IsValueChange).Select(x => x.Id).Distinct().ToList());
        }

        /// <summary>
        /// 标段切换时的保存事件处理
        /// </summary>
        /// <param name="prjFileInfo"></param>
        /// <param name="projectEditInfo"></param>
        /// <param name="markId"></param>
        public override void SwitcherSave(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo, string markId)
        {
            // Switching sections saves nothing here; the override returns at once.
            return;
        }

        /// <summary>
        /// 保存复用的表格
        /// </summary>
        /// <param name="prjFileInfo"></param>
        /// <param name="projectEditInfo"></param>
        public override void SaveProjectReuseInfo(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo)
        {
            //报价
            prjFileInfo.SaveEditProjectNumberInfo(projectEditInfo.AllProjectNumberList);
            //加载系统参数配置相关的文件
            if (projectEditInfo.NeedReloadWordCatalogIds.Count > 0)
            {
                // Follows the same save path as SaveProjectInfo, but the changed IDs are not
                // collected or returned.
                ProjectFileManager.Instance.ReloadWordTemplateList(prjFileInfo);
                ViewModelExtensions.GetVM<WordEditViewModel>(false).LoadWordTemplateList(projectEditInfo.NeedReloadWordCatalogIds);
            }
            //表格
            SaveProjectTable(prjFileInfo, projectEditInfo);
        }

        /// <summary>
        /// 保存表格（分两部份保存，一部份是复用的，一部份是编辑器中的）
        /// </summary>
        /// <param name="prjFileInfo"></param>
        /// <param name="projectEditInfo"></param>
        /// <param name="specTables">是否为特定的表格保存，null：为保存复用的及编辑器中所有表格,self：为保存编辑器中的表格不含复用表格</param>
        public override List<string> SaveProjectTable(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo, IList<ProjectTable> specTables = null)
        {
            // A non-null specTables limits the save to those tables; null falls back to every
            // table in the edit info.
            IList<ProjectTable> allTables = specTables ?? projectEditInfo.AllProjectTableList;
            var v3 = new List<string>();
            prjFileInfo.SaveEditProjectTable(allTables);
            return v3;
        }
        #endregion

        #region 第二模块：关于招标文件、投标相关操作

        /// <summary>
        /// 获取招标公共数据文件
        /// </summary>
        /// <param name="fileFolder"></param>
        /// <returns></returns>
        public static string GetZbXmlFile(string fileFolder)
        {
            // Returns the first file in the data subfolder whose upper-cased full path contains
            // the marker text at an index above zero. Failing that, it returns the first file
            // matching 投标文件初始数据源*.xml, which is null when nothing matches. When the data folder is
            // missing it returns an empty string.
            if (Directory.Exists(fileFolder + "\\data"))
            {
                var xmlFiles = Directory.EnumerateFiles(fileFolder + "\\data");
                foreach (var item in xmlFiles)
                {
                    if (item.ToUpper().LastIndexOf("万州") > 0)
                    {
                        return item;
                    }
                }
                return Directory.EnumerateFiles(fileFolder + "\\data", "投标文件初始数据源*.xml").FirstOrDefault();
            }
            return "";
        }

        /// <summary>
        /// 导入招标文件
        /// </summary>
        public override void ImportTenderData(XmlDocument zbXml, BidderFileInfo currentPrjFile)
        {
            // Tender values are parsed from the tender XML, using the bidder file's validate list,
            // before being copied onto the existing items below.
            List<ProjectNumberInfo> bidInfoList = ProjectInfoManager.GetTenderFileInfo(zbXml, currentPrjFile.ValidateList);

            // A missing item list is replaced with an empty one, so the copy loop below simply
            // does nothing.
            if (currentPrjFile.ProjectInfoList == null)
            {
                currentPrjFile.ProjectInfoList = new ThreadSafeObservableCollection<ProjectNumberInfo>();
            }

            //更新投标项信息
            foreach (var bidInfo in currentPrjFile.ProjectInfoList)
            {
                // Matching is by exact Name. Items with no tender match keep their current value,
                // and tender entries with no matching item are dropped.
                var bidTender = bidInfoList.FirstOrDefault(p => p.Name == bidInfo.Name);
                if (bidTender != null)
                {
                    bidInfo.Value = bidTender.Value;
                }
            }
            var consortiumPrjInfo = currentPrjFile.ProjectInfoList.FirstOrDefault(p => p.Name == "是否联合投标");
            //判断是否联合体投标
            if (consortiumPrjInfo != null && !currentPrjFile.IsAcceptConsortium)
            {
                // When consortium bids are not accepted, the 是否联合投标 item is hidden and its value
                // cleared.
                consortiumPrjInfo.IsHide = true;
                consortiumPrjInfo.Value = "";
            }
            else if (consortiumPrjInfo != null)
            {
                consortiumPrjInfo.IsHide = false;
                // Otherwise the item is shown and its value comes from the 联合投标 table: more than
                // one row gives "联合体", anything else gives "单位". Example: two rows give "联合体"; one
                // row, no rows or no such table give "单位".
                if (currentPrjFile.ProjectTableList.Any(x => x.Code == "联合投标" && x.TabRows != null && x.TabRows.Count > 1))
                {
                    consortiumPrjInfo.Value = "联合体";
                }
                else
                {
                    consortiumPrjInfo.Value = "单位";
                }
            }
            //获取附件清单表格ID
            currentPrjFile.AttachmentFileTableId = currentPrjFile.XElementConfig.Elements("Table").FirstOrDefault(x => x.Attribute("Code") != null && x.Attribute("Code").Value == "附件清单").Attribute("ID").Value;
            var noItem = currentPrjFile.ProjectInfoList.FirstOrDefault(x => x.Name == "投标保证金缴纳特殊说明");
            // When the special deposit note has text, every "内容" cell in the rows of the 联合投标
            // tables is emptied. An empty note leaves those cells untouched.
            if (noItem != null && noItem.Value != "")
            {
                var currTable = currentPrjFile.ProjectTableList.Where(x => x.Code == "联合投标" && x.TabRows != null).SelectMany(x => x.TabRows);
                foreach (var dr in currTable)
                {
                    foreach (var r in dr.TabRows)
                    {
                        if (r.Value.Name == "内容")
                        {
                            r.Value.Value = "";
                        }
                    }
                }
            }
            //不适用工程的类型
            var notCivilEngTypeNode = zbXml.SelectSingleNode("/DATA_SET/THREE_YES");
            var prj不适用工程的类型 = currentPrjFile.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "Three_Yes");
            if (notCivilEngTypeNode != null && prj不适用工程的类型 != null)
            {
                // Only the exact text "是" in /DATA_SET/THREE_YES gives "是"; any other text,
                // including empty, gives "否". Nothing changes when either the node or the
                // Three_Yes item is missing.
                prj不适用工程的类型.Value = notCivilEngTypeNode.InnerText == "是" ? "是" : "否";
            }
            var vm = ViewModelExtensions.GetVM<WordEditViewModel>(false);
            // Templates are reloaded before WordTemplateConfigList is read, so the loop below
            // works from the current configuration.
            ProjectFileManager.Instance.ReloadWordTemplateList(currentPrjFile);
            // Each distinct DocumentUrl is switched once in the Word editor, with the shared
            // StaticObj caches passed through.
            foreach (var templateDocUrl in currentPrjFile.WordTemplateConfigList.GroupBy(x => x.DocumentUrl).Select(x => x.Key).ToList())
            {
                var dic项目经理人员签名模板 = new Dictionary<string, string>();
                foreach (var s in currentPrjFile.WordTemplateConfigList.Where(x => !string.IsNullOrEmpty(x.TemplateLinkId) || !string.IsNullOrEmpty(x.TemplateLinkId2)))
                {
                    if (!string.IsNullOrEmpty(s.TemplateLinkId))
                    {
                        // A template linked through TemplateLinkId is used in preference to
                        // TemplateLinkId2, and the key falls back to BookMark when the template
                        // bookmark is null. Keys must be distinct within one pass, because
                        // Dictionary.Add throws on a repeated key.
                        dic项目经理人员签名模板.Add(s.TemplateBookmark ?? s.BookMark, currentPrjFile.BaseDir + s.TemplateUrl);
                    }
                    else if (!string.IsNullOrEmpty(s.TemplateLinkId2))
                    {
                        dic项目经理人员签名模板.Add(s.TemplateBookmark2 ?? s.BookMark, currentPrjFile.BaseDir + s.TemplateUrl2);
                    }
                }
                vm.WordOperate.DynamicSwitchWord(currentPrjFile.BaseDir + templateDocUrl, currentPrjFile.ValidateList, dic项目经理人员签名模板, StaticObj.WordTextFieldValueCache, StaticObj.WordCheckBoxValueCache, StaticObj.WordTextFieldEmptyValueCache, StaticObj.WordTableCache, StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict);
            }
            // The data XML is written last, after all the item and table values above have been
            // set.
            ProjectFileManager.Instance.CreateDataXml(currentPrjFile);
        }
        #endregion

        #region 第三模块：比较邮件

        #endregion

        #region 第四模块：数据迁移操作

        #endregion
        #endregion

        #region 工具升级更新相关方法

        /// <summary>
        /// 更新工具之后的操作
        /// </summary>
        /// <param name="prjFileInfo"></param>
        public override void AfterUpdate(BidderFileInfo prjFileInfo)
        {
            //7.3.1.4投标文件开标一览表页码更新
            if (prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion == VersionConst.VERSION_7_3_1 && prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 1.04M)
            {
                // Worked case for VERSION_7_3_1: at must-update level 1.03, both this page-number
                // update and the supplier block below run (1.03 < 1.04 and 1.03 < 1.06). At 1.05
                // only the supplier block runs. Each step that applies refreshes every Word
                // document.
                TxFileUpdate_Jalnolix.UpdateBidTx_7_3_1_04(prjFileInfo);
                ViewModelExtensions.GetVM<WordEditViewModel>(false).UpdateAllWord(true);
            }
            //7.3.1.6投标函供应商兼容
            if (prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion == VersionConst.VERSION_7_3_1 && prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 1.06M)
            {
                // Relies on current投标函供应商 having been set by UpdateFile in the same instance. If
                // UpdateFile did not run or returned an empty value, the item keeps its value and
                // Word is not refreshed.
                var prjItem = prjFileInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "Letter_Of_Tender_Bidder");
                //报价函供应商只要不是空就写入
                if (prjItem != null && !string.IsNullOrEmpty(current投标函供应商))
                {
                    prjItem.Value = current投标函供应商;
                    ViewModelExtensions.GetVM<WordEditViewModel>(false).UpdateAllWord(true);
                }
            }
            if (prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion == VersionConst.VERSION_7_3_2 && prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 1.04M)
            {
                // Does the same supplier write for VERSION_7_3_2 below level 1.04, matching the
                // second branch in UpdateFile.
                var prjItem = prjFileInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "Letter_Of_Tender_Bidder");
                //报价函供应商只要不是空就写入
                if (prjItem != null && !string.IsNullOrEmpty(current投标函供应商))
                {
                    prjItem.Value = current投标函供应商;
                    ViewModelExtensions.GetVM<WordEditViewModel>(false).UpdateAllWord(true);
                }
            }
        }

        /// <summary>
        /// 按配置版本更新投标文件之后的操作
        /// </summary>
        /// <param name="prjFileInfo"></param>
        public override void AfterUpdateDY(BidderFileInfo prjFileInfo)
        {
            // Each of these steps is gated by two FormatHelper.SortIdxCompare checks, one on the
            // current update version and one on ConfigUpdateVersion. The first two steps also
            // refresh every Word document.
            if (FormatHelper.SortIdxCompare(VersionConst.VERSION_7_3_1, prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion, false) && FormatHelper.SortIdxCompare(prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion, VersionConst.VERSION_7_3_2, false))
            {
                TxFileUpdate_Jalnolix.UpdateBidTx_7_3(prjFileInfo);
                ViewModelExtensions.GetVM<WordEditViewModel>(false).UpdateAllWord(true);
            }
            if (FormatHelper.SortIdxCompare(VersionConst.VERSION_7_4_1, prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion, false) && FormatHelper.SortIdxCompare(prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion, VersionConst.VERSION_7_3_1, false))
            {
                TxFileUpdate_Jalnolix.UpdateBidTx_7_4(prjFileInfo);
                ViewModelExtensions.GetVM<WordEditViewModel>(false).UpdateAllWord(true);
            }
            if (prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion == VersionConst.VERSION_7_4_1 && prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 1.11M)
            {
                // Applied for config version VERSION_7_4_1 below must-update level 1.11. Unlike
                // the two steps above, no Word refresh follows it.
                TxFileUpdate_Jalnolix.UpdateBidTx_7_4_1_11(prjFileInfo);
            }
        }
        #endregion
    }
}
