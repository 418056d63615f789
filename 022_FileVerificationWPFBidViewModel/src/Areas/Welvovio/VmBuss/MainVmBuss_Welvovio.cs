/*
 * Implements the Welvovio-area hooks of MainVmBussBase that the main view model calls on a bid
 * project: upgrading an archive on open, loading its data, importing reusable data from a packaged
 * tender file, saving edits, copying seal values into table rows, importing tender XML, and
 * applying version patches after an upgrade. Every method works on a BidderFileInfo, either the
 * one passed in or ProjectFileManager.CurrentBidderFileInfo. Several methods also reach the shared
 * WordEditViewModel through ViewModelExtensions.GetVM, so that Word templates and fields are
 * rebuilt after data changes. LoadData ends by saving BidFile.xml and clearing change flags, so
 * edits are counted from that point. ImportTenderData rebuilds table rows only when a table has
 * none, and then regenerates the Word documents.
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
using FileVerification.Business.TxFileUpdate.Welvovio;
using FileVerification.Common;
using FileVerification.EnvironmentUtil;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;

namespace FileVerification.WPF.Bid.ViewModel.Areas.Welvovio.VmBuss
{
    /// <summary>
    /// Area-specific business logic that overrides the base hooks; apart from what the base
    /// constructor stores, it keeps no state of its own.
    /// </summary>
    public class MainVmBuss_Welvovio : MainVmBussBase
    {
        /// <summary>
        /// Passes both services straight to the base class and adds no setup of its own.
        /// </summary>
        public MainVmBuss_Welvovio(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(windowManager, messageBoxService)
        {

        }

        /// <summary>
        /// 根据xml配置文件。处理更新情况
        /// </summary>
        /// <param name="prjFileInfo"></param>
        /// <returns>是否需要重新读取指标库文件</returns>
        public override bool UpdateFile(BidderFileInfo prjFileInfo)
        {
            // Only a version update upgrades the archive. Any other update type returns false, so
            // the caller does not re-read the indicator library.
            if (prjFileInfo.UpdateType == UpdateType.VersionUpdate)
            {
                //升级归档文件
                this.UpgradeOldArchives(prjFileInfo);
                // The re-read must follow the archive upgrade so that the in-memory bidder data
                // reflects the upgraded files and not the old ones.
                ProjectFileManager.Instance.ReadBidderData(prjFileInfo);

                // True tells the caller that the indicator library must be read again after the
                // upgrade.
                return true;
            }

            return false;
        }

        /// <summary>
        /// 读取其他数据
        /// </summary>
        /// <param name="bidderFile"></param>
        public override void LoadData(BidderFileInfo bidderFile,bool isNewFile)
        {
            //指标数据
            ProjectInfoManager.LoadProjectNumberData(bidderFile);
            //表格数据
            ProjectTableManager.LoadProjectTableData(bidderFile);
            // Runs after LoadProjectTableData, because it sets edit-time column visibility on the
            // tables that call has just loaded.
            ProjectTableManager.SetProjectTableColShowInEdit(bidderFile);
            //附件
            ProjectFileManager.Instance.LoadAttachmentFileData(bidderFile);

            //保存一次文件数据
            this.CreateBidXmlBakup(bidderFile);
        }

        /// <summary>
        /// 保存配置文件，并重置指标的编辑状态
        /// </summary>
        /// <param name="bidderFile"></param>
        private void CreateBidXmlBakup(BidderFileInfo bidderFile)
        {
            // BaseDir is concatenated without a separator, so it must already end with one. The
            // whole in-memory config overwrites any existing BidFile.xml in that folder.
            bidderFile.XElementConfig.Save(bidderFile.BaseDir + "BidFile.xml");
            // Clears every indicator's change flag after the snapshot, so a later save sees only
            // edits made after loading.
            foreach (ProjectNumberInfo item in bidderFile.ProjectInfoList)
            {
                // Because LoadData calls this last, values set while loading do not count as user
                // edits.
                item.IsValueChange = false;
            }

            // If there is no table with bookmark "BidInfo", nothing changes. When there is one, it
            // is always left with IsWordNeedEdit true.
            var bookmarkTable = bidderFile.ProjectTableList.FirstOrDefault(p => p.Bookmark == "BidInfo");
            if (bookmarkTable != null && !bookmarkTable.IsWordNeedEdit)
            {
                // Setting the flag only when it is false leaves a table that is already marked
                // untouched.
                bookmarkTable.IsWordNeedEdit = true;
            }
        }


        /// <summary>
        /// 打开新的项目文件，进行数据替换
        /// </summary>
        /// <param name="prjInfos"></param>
        /// <param name="tables"></param>
        /// <param name="unzipDir"></param>
        /// <returns></returns>
        public override bool ReadProjectDataFormFile(out ThreadSafeObservableCollection<ProjectNumberInfo> prjInfos, out ThreadSafeObservableCollection<ProjectTable> tables, out string unzipDir, out string errorMsg)
        {
            #region 变量初始化
            // All four out values are set to empty first, so every early return leaves the caller
            // with valid empty objects.
            unzipDir = string.Empty;
            errorMsg = string.Empty;
            prjInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>();
            // These start empty and are replaced only on the success path further down.
            tables = new ThreadSafeObservableCollection<ProjectTable>();
            //模板构建的指标项
            var resultInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>();
            //模板构建的表项
            var resultTables = new ThreadSafeObservableCollection<ProjectTable>();
            //编辑数据
            var dic = new ThreadSafeObservableCollection<ValidateInfo>();

            // The select list is filled further down from the template's must/index attributes.
            var selectInfos = new ThreadSafeObservableCollection<SelectInfo>();
            #endregion

            #region 判断拷贝文件是否需要进行替换

            // The user chooses the package file. Cancelling skips everything and the method
            // returns false.
            OpenFileDialog ofd = new OpenFileDialog();
            // The filter only offers *.txt, but the switch below also handles a ".bidtemp"
            // extension if such a file is chosen.
            ofd.Filter = "封签text压缩包(*.txt)|*.txt";
            if (ofd.ShowDialog() == DialogResult.OK)
            {
                // Collects tables that ProjectTablesBuild marks for reset while it builds the
                // template tables.
                List<TableValidate> toResetTable = new List<TableValidate>();

                // The chosen file is read as a zip archive even though its extension is .txt.
                string projTextFileName = ofd.FileName;
                if (File.Exists(projTextFileName))
                {
                    //压缩文件
                    var extension = Path.GetExtension(projTextFileName).ToLower();
                    // These two paths stay empty unless the switch sets them, and which one is
                    // non-empty decides the merge branch taken after the template is built.
                    string oldProjectInfoArchive = "";
                    string oldSaveFlieDir = "";
                    //投标文件目录
                    string projInfoArchive = "";
                    // A new GUID folder under Temp keeps each import's extracted files apart from
                    // earlier imports.
                    string tempUnzipDir = AppDomain.CurrentDomain.BaseDirectory + "Temp/" + Guid.NewGuid().ToString() + "/";
                    // If extraction fails, unzipDir stays empty and the method returns false
                    // without an error message.
                    if (ZipHelper.UnZipFiles(projTextFileName, tempUnzipDir, false, ""))
                    {
                        // unzipDir is set as soon as extraction succeeds, so it is still set when
                        // a later check returns false.
                        unzipDir = tempUnzipDir;

                        #region 获取需要导入的数据信息
                        bool isTenderFile = false; // 是否为招标文件
                        // The switch uses the lower-cased extension, so ".TXT" and ".txt" behave
                        // the same. Any other extension leaves isTenderFile false.
                        switch (extension)
                        {
                            case ".txt":
                                {
                                    // A .txt package must contain config/BidFile.xml.
                                    // XDocument.Load throws if that file is missing or is not
                                    // valid XML.
                                    projInfoArchive = unzipDir + @"/config/BidFile.xml";
                                    // The package counts as a tender file only when its root
                                    // docFileType attribute equals the ZBFile enum name exactly.
                                    isTenderFile = XmlHelper.GetXmlAttributeValue(XDocument.Load(projInfoArchive).Root, "docFileType") == TemplateFileType.ZBFile.ToString();
                                    // The package's Files folder is used later as the source of
                                    // saved values to merge into the template.
                                    oldSaveFlieDir = unzipDir + @"/Files/";
                                }
                                // For .txt packages, oldProjectInfoArchive stays empty, so the
                                // merge at the folder branch is used.
                                break;
                            // A .bidtemp package is accepted without checking its content.
                            case ".bidtemp":
                                {
                                    // Marks the package as a tender file straight away, so it
                                    // always passes the check below.
                                    isTenderFile = true;
                                    // Takes the first file in the extraction root whose
                                    // lower-cased path ends with "pjdata_". If none matches, the
                                    // result is null and neither merge branch runs.
                                    oldProjectInfoArchive = Directory.GetFiles(unzipDir + @"/")
                                                         .Where(t => t.ToLower().EndsWith("pjdata_"))
                                                         .FirstOrDefault();
                                }
                                // For .bidtemp packages, oldSaveFlieDir stays empty, so only the
                                // archive-based merge can run.
                                break;
                        }

                        // Rejects the import with a message when the package is not a tender file.
                        // unzipDir still points at the extracted folder when this happens.
                        if (!isTenderFile)
                        {
                            // This message is returned through errorMsg so the caller can show it.
                            errorMsg = "当前导入的文件不是招标文件，请核实！";
                            return false;
                        }

                        //获取新的模板信息
                        if (isTenderFile)
                        {
                            // The template's BidFile.xml is prepared for ZBFile at the current
                            // file's update version and replaces projInfoArchive. After this, the
                            // package's own config has only been used for the type check.
                            projInfoArchive = Path.Combine(ConfigInfoManager.PrepareFileTemplateFile("BidModule/" + TemplateFileType.ZBFile.ToString(), "", ProjectFileManager.CurrentBidderFileInfo.UpdateVersionInfo.CurrentUpdateVersion), "BidFile.xml");
                        }

                        #endregion

                        // Everything below needs a template path. If the path is empty, the method
                        // skips straight to the visibility step and still returns true.
                        if (!string.IsNullOrEmpty(projInfoArchive))
                        {
                            //原始数据 构建出编辑的指标信息，表格信息
                            XDocument propInfoXml = ProjectReuseManager.ProjectInfosBuild(resultInfos, dic, projInfoArchive);
                            // Table building reuses the validation entries that ProjectInfosBuild
                            // added to dic.
                            ProjectReuseManager.ProjectTablesBuild(resultTables, dic, toResetTable, propInfoXml);

                            //获取需要生成的指标信息
                            //---投标文件的替换对象，包括封签字段，与表格列ID
                            if (!string.IsNullOrEmpty(oldProjectInfoArchive))
                            {
                                //需要更新的对象替换
                                XDocument oldProjInfoXml = XDocument.Load(oldProjectInfoArchive);

                                // Merges the old archive's indicator values into the
                                // template-built indicators, matched with the help of dic.
                                ProjectReuseManager.ProjectInfoCmpt(resultInfos, dic, oldProjInfoXml);
                                // Table fields come from the same old archive, so template tables
                                // pick up its rows and columns.
                                ProjectReuseManager.ProjectTableFieldCmpt(resultTables, oldProjInfoXml, true);
                            }
                            else if (!string.IsNullOrEmpty(oldSaveFlieDir))
                            {
                                // For .txt packages, the saved values and table rows are read from
                                // the extracted Files folder into the template-built collections.
                                ProjectInfoManager.GetAllModel(oldSaveFlieDir, resultInfos);
                                // Table rows come from that same folder, so resultTables ends up
                                // holding the package's data in the template's structure.
                                ProjectInfoManager.GetProjectTableList(oldSaveFlieDir, resultTables);
                            }

                            //需要选择的属性清单
                            var allSelectAttrs = propInfoXml.XPathSelectElements("//PROPINFO/*[@validate='must' or @validate='index']").ToList();
                            if (allSelectAttrs != null && allSelectAttrs.Count > 0)
                            {
                                //初始化选择列表
                                ProjectReuseManager.SelectListUpdate(selectInfos, allSelectAttrs);
                            }

                            if (isTenderFile)
                            {
                                // Keeps indicators that have a value, and always drops PN004. For
                                // example, an info whose Value is "" is removed, and PN004 with
                                // Value "是" is removed too.
                                prjInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>(resultInfos.Where(p => !string.IsNullOrEmpty(p.Value) && p.Name != "PN004").ToList());
                                foreach (ProjectNumberInfo item in prjInfos)
                                {
                                    // Each kept indicator value is formatted for display before it
                                    // is returned.
                                    ProjectReuseManager.FormatProjectInfoValue(item);
                                }

                                //只保留有行数据的表格
                                tables = new ThreadSafeObservableCollection<ProjectTable>(resultTables.Where(p => p.TabRows != null && p.TabRows.Count > 0).ToList());
                                foreach (ProjectTable table in tables)
                                {
                                    // Turns on the selection column for each returned table.
                                    table.IsShowSelect = true;
                                    foreach (ProjectSpecializedRowInfo row in table.TabRows)
                                    {
                                        // Rows start out selected, so by default everything is
                                        // imported unless the user deselects it.
                                        row.IsSelected = true;
                                        // Each row gets a back-reference to the table that now
                                        // owns it.
                                        row.PrjTable = table;
                                        foreach (ProjectSpecializedInfo cell in row.TabRows.Values)
                                        {
                                            // Cell values are formatted the same way as indicator
                                            // values.
                                            ProjectReuseManager.FormatProjectSpecializedInfoValue(cell);

                                            //如果是图片列。清理掉值显示
                                            if (cell.IsImageCol())
                                            {
                                                // Image cells keep their other data, but their value
                                                // is blanked so it is not shown.
                                                cell.Value = string.Empty;
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                string wordConfigFilePath = AppDomain.CurrentDomain.BaseDirectory + "CommonFiles/WordConfig/WordConfig.xml";

                                if (File.Exists(wordConfigFilePath))
                                {
                                    //封签信息
                                    Dictionary<string, string> wordFieldNames = ProjectReuseManager.GetSameWordFieldName(prjInfos, resultInfos, wordConfigFilePath);

                                    //将当前文件的表复制成一个新的对象，并将其中的RowList清空
                                    ThreadSafeObservableCollection<ProjectTable> mapTables = new ThreadSafeObservableCollection<ProjectTable>(JsonHelper.Deserialize<List<ProjectTable>>(JsonHelper.Serialize(ProjectFileManager.CurrentBidderFileInfo.ProjectTableList.ToList())));
                                    foreach (ProjectTable table in mapTables)
                                    {
                                        if (table.TabRows != null)
                                        {
                                            table.TabRows.Clear();
                                        }
                                        else
                                            table.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                                    }

                                    //表格与表格的匹配必须依赖于当前原有的表项进行赋值
                                    ProjectReuseManager.ProjectTableMapperDic(tables, resultTables, wordFieldNames, mapTables);
                                }
                            }
                        }

                        // Visibility is applied against the current bidder file, not against the
                        // imported package.
                        ProjectInfoManager.SetProjectInfoVisible(ProjectFileManager.CurrentBidderFileInfo, prjInfos);
                        // True means the out collections and unzipDir are ready for the caller to
                        // apply.
                        return true;
                    }
                }
            }
            #endregion

            // Reached when the dialog is cancelled, the file does not exist, or extraction fails.
            return false;

        }

        /// <summary>
        /// 保存工程项目信息
        /// </summary>
        /// <param name="prjFileInfo"></param>
        /// <param name="projectEditInfo"></param>
        public override void SaveProjectInfo(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo, out List<string> editPrjInfoIds, out List<string> editTableIds)
        {
            // Both lists start empty and are filled as each part of the save runs.
            editPrjInfoIds = new List<string>();
            editTableIds = new List<string>();
            // Saves every indicator in the edit info and collects the ids that the save reports.
            var ids = prjFileInfo.SaveEditProjectNumberInfo(projectEditInfo.AllProjectNumberList);
            // The indicator ids go first; ids from the table save are appended after them.
            editPrjInfoIds.AddRange(ids);
            //处理联合标，更新模板文件的重新加载
            if (projectEditInfo.NeedReloadWordCatalogIds.Count > 0)
            {
                //联合体更新后的模板，重新构建
                ProjectFileManager.Instance.ReloadWordTemplateList(prjFileInfo);
                // The template list must be rebuilt before the Word view reloads the affected
                // catalog ids, since the view reads the rebuilt list.
                ViewModelExtensions.GetVM<WordEditViewModel>().LoadWordTemplateList(projectEditInfo.NeedReloadWordCatalogIds);
            }

            // Passing null saves all tables in the edit info, not a chosen subset.
            ids = this.SaveProjectTable(prjFileInfo, projectEditInfo, null);
            // Adds whatever ids SaveProjectTable returns to the indicator id list.
            editPrjInfoIds.AddRange(ids);
            // Changed-table ids come from each table's IsValueChange flag. Distinct removes
            // repeats when the list holds the same table more than once.
            var needUpdateTables = projectEditInfo.AllProjectTableList.Where(p => p.IsValueChange).Select(p => p.Id).Distinct().ToList();
            editTableIds.AddRange(needUpdateTables);
        }

        /// <summary>
        /// 点击切换按钮，是否需要保存
        /// </summary>
        /// <param name="markId"></param>
        /// <returns></returns>
        public override void SwitcherSave(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo, string markId)
        {
            // Only the "multi-decide-cancel-update" switch does anything here. Any other markId
            // returns without changes.
            if (markId == "multi-decide-cancel-update")
            {
                var tables = projectEditInfo.AllProjectTableList;
                //处理投标信息包
                var infos = projectEditInfo.AllProjectNumberList;

                // An empty string means "no new value", and the copy steps below are skipped for
                // it.
                string fengqzz = "";
                string yinqzz = "";
                // PN009 is used only when it was edited. An unchanged PN009 leaves the seal number
                // in the table rows as it is.
                var modelInfo = infos.FirstOrDefault(p => p.Name == "PN009" && p.IsValueChange);
                if (modelInfo != null)
                {
                    fengqzz = modelInfo.Value;
                }
                // PN011 follows the same rule for the verification code.
                var regionInfo = infos.FirstOrDefault(p => p.Name == "PN011" && p.IsValueChange);
                if (regionInfo != null)
                {
                    yinqzz = regionInfo.Value;
                }

                // Without a table list, nothing is copied.
                if (tables != null)
                {
                    // Finds the first row of table "tenderDG" that has a "型 号" cell equal to
                    // "封签自制". Only that row is updated.
                    var dgmfTable = tables.FirstOrDefault(p => p.Name == "tenderDG");
                    if (dgmfTable != null)
                    {
                        // When several rows match, only the first one receives the values.
                        var modelCol = dgmfTable.TabRows.FirstOrDefault(p => p.TabRows.Values.Any(c => c.Name == "型 号" && c.Value == "封签自制"));
                        if (modelCol != null)
                        {
                            //校验关键数据
                            if (!string.IsNullOrEmpty(fengqzz))
                            {
                                // Example: PN009 was edited to "A1" and the row's 封签编号 holds "B2".
                                // The cell becomes "A1".
                                var fengqIdx = modelCol.TabRows.Values.FirstOrDefault(p => p.Name == "封签编号");
                                if (fengqIdx != null)
                                {
                                    // The cell is assigned only when its value differs from the
                                    // edited one.
                                    if (fengqIdx.Value != fengqzz)
                                    {
                                        fengqIdx.Value = fengqzz;
                                    }
                                }
                            }
                            if (!string.IsNullOrEmpty(yinqzz))
                            {
                                // PN011's edited value is copied into the 验签编码 cell of the same
                                // row.
                                var yinqIdx = modelCol.TabRows.Values.FirstOrDefault(p => p.Name == "验签编码");
                                if (yinqIdx != null)
                                {
                                    if (yinqIdx.Value != yinqzz)
                                    {
                                        yinqIdx.Value = yinqzz;
                                    }
                                }
                            }
                        }
                    }

                    // "tender4" gets the same copy as "tenderDG"; either table may be missing on
                    // its own.
                    var xjzzTable = tables.FirstOrDefault(p => p.Name == "tender4");
                    if (xjzzTable != null)
                    {
                        // The row match is the same: the first row whose "型 号" cell is "封签自制".
                        var modelCol = xjzzTable.TabRows.FirstOrDefault(p => p.TabRows.Values.Any(c => c.Name == "型 号" && c.Value == "封签自制"));
                        if (modelCol != null)
                        {
                            //校验关键数据
                            if (!string.IsNullOrEmpty(fengqzz))
                            {
                                // PN009's edited value goes into 封签编号 here too.
                                var fengqIdx = modelCol.TabRows.Values.FirstOrDefault(p => p.Name == "封签编号");
                                if (fengqIdx != null)
                                {
                                    if (fengqIdx.Value != fengqzz)
                                    {
                                        fengqIdx.Value = fengqzz;
                                    }
                                }
                            }
                            if (!string.IsNullOrEmpty(yinqzz))
                            {
                                // PN011's edited value goes into 验签编码 here too.
                                var yinqIdx = modelCol.TabRows.Values.FirstOrDefault(p => p.Name == "验签编码");
                                if (yinqIdx != null)
                                {
                                    if (yinqIdx.Value != yinqzz)
                                    {
                                        yinqIdx.Value = yinqzz;
                                    }
                                }
                            }
                        }
                    }
                }

            }

        }

        /// <summary>
        /// 保存项目信息重用标
        /// </summary>
        /// <param name="projectEditInfo"></param>
        public override void SaveProjectReuseInfo(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo)
        {
            // Same save order as SaveProjectInfo, but the reported ids are discarded because this
            // path returns nothing.
            _ = prjFileInfo.SaveEditProjectNumberInfo(projectEditInfo.AllProjectNumberList);
            //处理联合标，更新模板文件的重新加载
            if (projectEditInfo.NeedReloadWordCatalogIds.Count > 0)
            {
                //联合体更新后的模板，重新构建
                ProjectFileManager.Instance.ReloadWordTemplateList(prjFileInfo);
                // The template list is rebuilt first, then the view reloads the listed catalog
                // ids.
                ViewModelExtensions.GetVM<WordEditViewModel>().LoadWordTemplateList(projectEditInfo.NeedReloadWordCatalogIds);
            }

            // Saves every table, because the subset argument is null, and ignores the returned
            // list.
            this.SaveProjectTable(prjFileInfo, projectEditInfo, null);
        }


        /// <summary>
        /// 保存表类型数据
        /// </summary>
        /// <param name="prjFileInfo"></param>
        /// <param name="projectEditInfo"></param>
        /// <param name="specTables">保存指定的表格清单，主要进行增量保存的时候进行调用</param>
        /// <returns>需要更新的表格的编号</returns>
        public override List<string> SaveProjectTable(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo, IList<ProjectTable> specTables = null)
        {
            //获取当前要保存的表单
            IList<ProjectTable> saveTables = specTables == null ? projectEditInfo.AllProjectTableList : specTables;
            // No ids are added to this list in this method, so it is returned exactly as it was
            // created.
            List<string> projectTableIds = new List<string>();
            // Saves either the caller's subset or, when specTables is null, every table in the
            // edit info.
            prjFileInfo.SaveEditProjectTable(saveTables);
            return projectTableIds;
        }

        #region 导入标书文件相关方法

        /// <summary>
        /// 获取招标文件压缩包
        /// </summary>
        /// <param name="fileFolder"></param>
        /// <returns></returns>
        public static string GetZbXmlFile(string fileFolder)
        {
            // The first file in the folder whose upper-cased file name contains "ZB" after position 0
            // is taken. The "*.ZB" search is used only when none qualifies. A missing folder
            // raises CustomError rather than returning null.
            if (Directory.Exists(fileFolder + "\\工程量清单ZB"))
            {
                // Lists the files in the 工程量清单ZB subfolder. The separator is a Windows backslash.
                var oldTenderXml = Directory.EnumerateFiles(fileFolder + "\\工程量清单ZB");
                foreach (var file in oldTenderXml)
                {
                    // Example: "a_zb.xml" becomes "A_ZB.XML" with "ZB" at index 2, so it is
                    // returned. "zb.xml" has "ZB" at index 0, so it is skipped.
                    if (Path.GetFileName(file).ToUpper().LastIndexOf("ZB") > 0)
                    {
                        return file;
                    }
                }

                // Returns null when the folder has no "*.ZB" file either.
                return Directory.EnumerateFiles(fileFolder + "\\工程量清单ZB", "*.ZB").FirstOrDefault();
            }
            else
                throw new CustomError("工程量清单ZB目录下没有招标信息,请核实");
        }


        /// <summary>
        /// 导入招标文件
        /// </summary>
        /// <param name="zbXml"></param>
        /// <param name="currentPrjFile"></param>
        public override void ImportTenderData(XmlDocument zbXml, BidderFileInfo currentPrjFile)
        {
            #region 初始化投标信息包数据和封签数据
            // Tender values are read from the XML, checked against the file's validate list, and
            // matched by Name below.
            List<ProjectNumberInfo> tenderInfos = ProjectInfoManager.GetTenderFileInfo(zbXml, currentPrjFile.ValidateList);

            // Creates an empty list when none exists, so the lookups below never run on null.
            if (currentPrjFile.ProjectInfoList == null)
            {
                currentPrjFile.ProjectInfoList = new ThreadSafeObservableCollection<ProjectNumberInfo>();
            }

            //替换指标信息
            foreach (ProjectNumberInfo bidInfo in currentPrjFile.ProjectInfoList)
            {
                // The first tender info with the same Name wins. Bid infos with no match keep
                // their current value.
                var tenderInfo = tenderInfos.FirstOrDefault(p => p.Name == bidInfo.Name);
                if (tenderInfo != null)
                {
                    bidInfo.Value = tenderInfo.Value;
                }
            }

            //是否是联合体
            var consortium = currentPrjFile.ProjectInfoList.FirstOrDefault(p => p.Name == "PN004");
            // When the file does not accept consortia, PN004 is hidden and cleared. Otherwise it
            // is shown and gets a derived value.
            if (consortium != null && !currentPrjFile.IsAcceptConsortium)
            {
                consortium.IsHide = true;
                consortium.Value = "";
            }
            else if (consortium != null)
            {
                consortium.IsHide = false;
                //根据分标类型来设定
                if (currentPrjFile.ProjectTableList.Any(p => p.Code == "dsjzzqkb" && p.TabRows != null && p.TabRows.Count > 1))
                {
                    consortium.Value = "是";
                }
                else
                {
                    consortium.Value = "否";
                }
            }

            //是否需要投标编号
            var isNeeTbbh = zbXml.SelectSingleNode("//IsNeedTbbh");
            // IsNeedTbbh is true only when the IsNeedTbbh node exists and its text is exactly "1".
            currentPrjFile.IsNeedTbbh = isNeeTbbh != null && isNeeTbbh.InnerText == "1";

            #endregion

            #region 导入招标信息包数据，表格数据
            // Seal rows are read from the children of the 封签 node under 封签证明.
            var tgDataInfos = zbXml.SelectNodes("//Report/Page/封签证明/封签/*");
            if (tgDataInfos == null || tgDataInfos.Count == 0)
            {
                // When the first path finds nothing, the same 封签 node is looked for under a second
                // page element.
                tgDataInfos = zbXml.SelectNodes("//Report/Page/C2z1-1-1-1_广州市政府投资工程资格预审投标邀请书（含投标申请人须知）备案表/封签/*");
            }
            // With no seal nodes on either path, the seal table is left as it is.
            if (tgDataInfos != null && tgDataInfos.Count > 0)
            {
                //封签表
                var tgInfo = currentPrjFile.ProjectTableList.FirstOrDefault(p => p.Code == "fenq");
                if (tgInfo != null)
                {
                    //如果行清理掉，重新生产行
                    if (tgInfo.TabRows == null || tgInfo.TabRows.Count == 0)
                    {
                        if(tgInfo.TabRows == null)
                        {
                            tgInfo.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                        }
                        foreach (XmlNode tenderRowEle in tgDataInfos)
                        {
                            //行也需要进行映射，所以这里要构建新的行对象
                            ProjectSpecializedRowInfo mappedRow = new ProjectSpecializedRowInfo();
                            // Each imported row gets a new GUID as its RowId.
                            mappedRow.RowId = Guid.NewGuid().ToString();
                            ObservableDictionary<string, ProjectSpecializedInfo> mappedRowInfo = new ObservableDictionary<string, ProjectSpecializedInfo>();
                            // Builds one cell per column, keyed by column Id, and copies the
                            // column's Name, Id and WordShowIdx into it.
                            foreach (var bidCellModel in tgInfo.TabColumns)
                            {
                                ProjectSpecializedInfo mappedCell = new ProjectSpecializedInfo();
                                mappedCell.Name = bidCellModel.Name;
                                mappedCell.Id = bidCellModel.Id;
                                mappedCell.WordShowIdx = bidCellModel.WordShowIdx;
                                mappedRowInfo.Add(bidCellModel.Id, mappedCell);

                                // Only the listed column names get a value. Any other column's
                                // cell keeps the default Value.
                                switch (bidCellModel.Name)
                                {
                                    case "编号":
                                        // The ?. means a missing child node gives a null value
                                        // instead of throwing.
                                        mappedCell.Value = tenderRowEle.SelectSingleNode("编号")?.InnerText;
                                        break;
                                    case "工程名称":
                                        mappedCell.Value = tenderRowEle.SelectSingleNode("工程名称")?.InnerText;
                                        break;
                                    case "单项名称":
                                    // Both column names "单项名称" and "单项工程名称" read the 单项工程名称 node.
                                    case "单项工程名称":
                                        mappedCell.Value = tenderRowEle.SelectSingleNode("单项工程名称")?.InnerText;
                                        break;
                                    case "标段":
                                        mappedCell.Value = tenderRowEle.SelectSingleNode("标段")?.InnerText;
                                        break;
                                    case "建设规模":
                                        mappedCell.Value = tenderRowEle.SelectSingleNode("建设规模")?.InnerText;
                                        break;
                                    case "是否联合体":
                                        mappedCell.Value = tenderRowEle.SelectSingleNode("是否联合体")?.InnerText;
                                        break;
                                    case "交易类型":
                                        mappedCell.Value = tenderRowEle.SelectSingleNode("交易类型")?.InnerText;
                                        break;
                                    case "领取类型":
                                        mappedCell.Value = tenderRowEle.SelectSingleNode("领取类型")?.InnerText;
                                        break;
                                }
                            }

                            mappedRow.TabRows = mappedRowInfo;
                            // Rows are added in the same order as the XML nodes.
                            tgInfo.TabRows.Add(mappedRow);
                        }
                    }
                }
            }


            //导入指标中的信息

            var tbTableInfo = currentPrjFile.ProjectTableList.FirstOrDefault(p => p.Code == "tzbsxkb");
            // The "tzbsxkb" table is filled only when it exists and has no rows.
            if (tbTableInfo != null)
            {
                //如果行清理掉，重新生产行
                if (tbTableInfo.TabRows == null || tbTableInfo.TabRows.Count == 0)
                {
                    if(tbTableInfo.TabRows == null)
                    {
                        tbTableInfo.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                    }

                    // When PN004 is "是", one row is built per child of the tender's 工程项目基本信息 node.
                    // Otherwise a single row is built from the file's own indicators.
                    if (currentPrjFile.ProjectInfoList.Any(p => p.Name == "PN004" && p.Value == "是"))
                    {
                        // Each child node under this path becomes one table row.
                        var tenderRowNodes = zbXml.SelectNodes("//Report/Page/同意推荐投标人信息/项目负责人信息/工程项目基本信息/*");
                        foreach (XmlNode tenderRowEle in tenderRowNodes)
                        {
                            //行也需要进行映射，所以这里要构建新的行对象
                            ProjectSpecializedRowInfo mappedRow = new ProjectSpecializedRowInfo();
                            mappedRow.RowId = Guid.NewGuid().ToString();
                            ObservableDictionary<string, ProjectSpecializedInfo> mappedRowInfo = new ObservableDictionary<string, ProjectSpecializedInfo>();
                            foreach (var bidCellModel in tbTableInfo.TabColumns)
                            {
                                ProjectSpecializedInfo mappedCell = new ProjectSpecializedInfo();
                                mappedCell.Name = bidCellModel.Name;
                                mappedCell.Id = bidCellModel.Id;
                                mappedCell.WordShowIdx = bidCellModel.WordShowIdx;
                                mappedRowInfo.Add(bidCellModel.Id, mappedCell);

                                // Only 编号, 投标金额 and 投标文件解密时间 are copied from each node.
                                switch (bidCellModel.Name)
                                {
                                    case "编号":
                                        mappedCell.Value = tenderRowEle.SelectSingleNode("编号")?.InnerText;
                                        break;
                                    case "投标金额":
                                        mappedCell.Value = tenderRowEle.SelectSingleNode("投标金额")?.InnerText;
                                        break;
                                    case "投标文件解密时间":
                                        mappedCell.Value = tenderRowEle.SelectSingleNode("投标文件解密时间")?.InnerText;
                                        break;
                                }
                            }

                            mappedRow.TabRows = mappedRowInfo;
                            tbTableInfo.TabRows.Add(mappedRow);
                        }
                    }
                    else
                    {
                        //构建一个空行
                        ProjectSpecializedRowInfo mappedRow = new ProjectSpecializedRowInfo();
                        mappedRow.RowId = Guid.NewGuid().ToString();
                        ObservableDictionary<string, ProjectSpecializedInfo> mappedRowInfo = new ObservableDictionary<string, ProjectSpecializedInfo>();
                        foreach (var bidCellModel in tbTableInfo.TabColumns)
                        {
                            ProjectSpecializedInfo mappedCell = new ProjectSpecializedInfo();
                            mappedCell.Name = bidCellModel.Name;
                            mappedCell.Id = bidCellModel.Id;
                            mappedCell.WordShowIdx = bidCellModel.WordShowIdx;
                            mappedRowInfo.Add(bidCellModel.Id, mappedCell);

                            switch (bidCellModel.Name)
                            {
                                case "编号":
                                    // The one row always gets the number "1".
                                    mappedCell.Value = "1";
                                    break;
                                case "投标金额":
                                    // Takes the value of the first indicator whose WordFieldName
                                    // is "TZZJE", or null if there is none.
                                    mappedCell.Value = currentPrjFile.ProjectInfoList.Where(p => p.WordFieldName == "TZZJE").Select(p => p.Value).FirstOrDefault();
                                    break;
                                case "投标文件解密时间":
                                    // Takes the value of the first indicator whose WordFieldName
                                    // is "TBWJJMSJ", or null if there is none.
                                    mappedCell.Value = currentPrjFile.ProjectInfoList.Where(p => p.WordFieldName == "TBWJJMSJ").Select(p => p.Value).FirstOrDefault();
                                    break;
                            }
                        }

                        mappedRow.TabRows = mappedRowInfo;
                        tbTableInfo.TabRows.Add(mappedRow);
                    }
                }
            }
            //获取附件文件列表Id
            currentPrjFile.AttachmentFileTableId = currentPrjFile.XElementConfig.Elements("TableInfos")
                             .FirstOrDefault(t => t.Attribute("tableCode") != null && t.Attribute("tableCode").Value == "attachment_file").Attribute("tableId").Value;

            //是否需要投标编号
            var tbbhZz = currentPrjFile.ProjectInfoList.FirstOrDefault(p => p.WordFieldName == "ISNEEDTBBH");
            // Writes the IsNeedTbbh flag into the ISNEEDTBBH indicator as "是" or "否", if that
            // indicator exists.
            if (tbbhZz != null)
            {
                tbbhZz.Value = currentPrjFile.IsNeedTbbh ? "是" : "否";
            }

            //重建词条文件
            var wordEditViewModel = ViewModelExtensions.GetVM<WordEditViewModel>();

            // The template list is reloaded before the loop, so the loop reads the refreshed
            // WordTemplateConfigList.
            ProjectFileManager.Instance.ReloadWordTemplateList(currentPrjFile);

            // Runs once for each distinct DocumentUrl.
            foreach (string key in currentPrjFile.WordTemplateConfigList.GroupBy(p => p.DocumentUrl).Select(c => c.Key).ToList())
            {

                //更新模式的字典
                Dictionary<string, string> updateTemp = new Dictionary<string, string>();
                //生成引用模式的字典
                foreach (WordTemplateConfigInfo configInfo in currentPrjFile.WordTemplateConfigList.Where(p => !string.IsNullOrEmpty(p.TemplateLinkId) || !string.IsNullOrEmpty(p.TemplateLinkId2)))
                {
                    if (!string.IsNullOrEmpty(configInfo.TemplateLinkId))
                    {
                        // TemplateLinkId takes precedence over TemplateLinkId2. The key falls back
                        // to BookMark when TemplateBookmark is null, and Dictionary.Add throws if
                        // two configs produce the same key.
                        updateTemp.Add(configInfo.TemplateBookmark ?? configInfo.BookMark, currentPrjFile.BaseDir + configInfo.TemplateUrl);
                    }
                    else if (!string.IsNullOrEmpty(configInfo.TemplateLinkId2))
                    {
                        // Example: with TemplateBookmark2 null and BookMark "B1", the key "B1"
                        // maps to BaseDir plus TemplateUrl2.
                        updateTemp.Add(configInfo.TemplateBookmark2 ?? configInfo.BookMark, currentPrjFile.BaseDir + configInfo.TemplateUrl2);
                    }
                }

                // Switches each document using the link dictionary and the shared StaticObj
                // caches.
                wordEditViewModel.WordOperate.DynamicSwitchWord(currentPrjFile.BaseDir + key
                    , currentPrjFile.ValidateList
                    , updateTemp
                    , StaticObj.WordTextFieldValueCache
                    , StaticObj.WordCheckBoxValueCache
                    , StaticObj.WordTextFieldEmptyValueCache
                    , StaticObj.WordTableCache
                    , StaticObj.DiabledWordFields
                    , StaticObj.SyncCanEditWordFieldDict);
            }

            //重新生成当前文件文件的data.xml,指标无编辑前数据
            ProjectFileManager.Instance.CreateDataXml(currentPrjFile);
            #endregion
        }

        /// <summary>
        /// 升级操作后，需要继续处理的一些自定义内容
        /// </summary>
        /// <param name="prjFileInfo"></param>
        public override void AfterUpdate(BidderFileInfo prjFileInfo)
        {
            // Each block below checks its own condition, so one call can run several patches in
            // order. Example: with config version "1.5.1-26" and must-update version 1.30, the
            // 1.33, 1.35 and 1.38 blocks all run.
            if (prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 1.25m)
            {
                // The TBD patch needs that indicator. Without it, this block does nothing.
                var tbdInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.WordFieldName == "TBD");
                if (tbdInfo != null)
                {
                    // Directory.GetFiles throws if the RegionalBid folder is missing. If no
                    // "1-1.doc" is found, the path is null, File.Exists returns false and the
                    // patch is skipped.
                    var fmPath = Directory.GetFiles(Path.Combine(prjFileInfo.BaseDir, "WordTemplates/RegionalBid"), "1-1.doc").FirstOrDefault();
                    if (File.Exists(fmPath))
                    {
                        // The .doc file is loaded as XML, so it must be a well-formed XML
                        // document.
                        XElement xEle = XElement.Load(fmPath);
                        // If the XPath finds no text element, TBD's value becomes null.
                        tbdInfo.Value = xEle.XPathSelectElement("//body/sdt/content/sdt/sdtContent/p/r/t")?.Value;

                        WordEditViewModel wordEdit = ViewModelExtensions.GetVM<WordEditViewModel>();
                        // Word field text is prepared from the updated data before every Word
                        // document is refreshed.
                        wordEdit.WordEditBuss.PrepareWordFieldText(prjFileInfo, null);
                        wordEdit.UpdateAllWord(true);
                    }
                }
            }

            // Runs only for config version "1.5.1-26" and a must-update version below 1.33.
            if (prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion == "1.5.1-26"
                && prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 1.33m)
            {
                TxFileUpdate_Welvovio.UpdateTxBid_1_5_1_32(prjFileInfo);
                WordEditViewModel wordEdit = ViewModelExtensions.GetVM<WordEditViewModel>();
                // The document is reloaded only when the Word view exists.
                if (wordEdit.WordEditView != null)
                {
                    wordEdit.WordEditView.ReLoadDocument(wordEdit.WordFilePath);
                }
            }

            // The same config-version check as above, with a threshold of 1.35.
            if (prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion == "1.5.1-26"
                && prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 1.35m)
            {
                TxFileUpdate_Welvovio.UpdateTxBid_1_5_1_35(prjFileInfo);
                WordEditViewModel wordEdit = ViewModelExtensions.GetVM<WordEditViewModel>();
                if (wordEdit.WordEditView != null)
                {
                    wordEdit.WordEditView.ReLoadDocument(wordEdit.WordFilePath);
                }
            }

            // This block checks only the must-update version, whatever the config version.
            if (prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 1.38m)
            {
                TxFileUpdate_Welvovio.UpdateTxBid_1_6_38(prjFileInfo);
                WordEditViewModel wordEdit = ViewModelExtensions.GetVM<WordEditViewModel>();
                if (wordEdit.WordEditView != null)
                {
                    wordEdit.WordEditView.ReLoadDocument(wordEdit.WordFilePath);
                }
            }

            // Runs whenever the config version is exactly "1.6", whatever the must-update version.
            if (prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion == "1.6")
            {
                TxFileUpdate_Welvovio.UpdateTxBid_1_7(prjFileInfo);
                WordEditViewModel wordEdit = ViewModelExtensions.GetVM<WordEditViewModel>();
                if (wordEdit.WordEditView != null)
                {
                    wordEdit.WordEditView.ReLoadDocument(wordEdit.WordFilePath);
                }
            }

        }

        /// <summary>
        /// 按版本进行的升级处理
        /// </summary>
        /// <param name="prjFileInfo"></param>
        public override void AfterUpdateDY(BidderFileInfo prjFileInfo)
        {
            // Runs when SortIdxCompare holds for "1.4" against the current update version and for
            // the config version against "1.3".
            if (FormatHelper.SortIdxCompare("1.4", prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion, false)
                && FormatHelper.SortIdxCompare(prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion, "1.3", false))
            {
                TxFileUpdate_Welvovio.UpdateTxBid_1_4(prjFileInfo);
                // Every Word document is refreshed after the 1.4 patch.
                ViewModelExtensions.GetVM<WordEditViewModel>().UpdateAllWord(true);
            }

            // Runs when SortIdxCompare holds for "1.5.1-26" against the current update version and
            // for the config version against "1.4".
            if (FormatHelper.SortIdxCompare("1.5.1-26", prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion, false)
                && FormatHelper.SortIdxCompare(prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion, "1.4", false))
            {
                TxFileUpdate_Welvovio.UpdateBidTx_1_5(prjFileInfo);
                ViewModelExtensions.GetVM<WordEditViewModel>().UpdateAllWord(true);
            }

            // Runs for config "1.5.1-26" below 1.39, or for config "1.6.1" below 1.48.
            if ((prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion == "1.5.1-26" && prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 1.39m)
                || (prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion == "1.6.1" && prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 1.48m))
            {
                // Unlike the other patches here, this one does not refresh the Word documents
                // afterwards.
                TxFileUpdate_Welvovio.UpdateBidTx_1_6_1_48(prjFileInfo);
            }

            // Config version "1.6" gets the 1.7 patch, followed by a full Word refresh.
            if (prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion == "1.6")
            {
                TxFileUpdate_Welvovio.UpdateTxBid_1_7(prjFileInfo);
                ViewModelExtensions.GetVM<WordEditViewModel>().UpdateAllWord(true);
            }
        }
        #endregion
    }
}
