/*
 * Implements the bid-file business hooks of the base class for this area: upgrading a file,
 * loading its data, reading reusable project data from a chosen file, saving edits, importing
 * tender XML and applying version-gated fixes after an update. State is shared through the
 * BidderFileInfo passed in, the ProjectFileManager singleton (including its
 * CurrentBidderFileInfo), the static caches in StaticObj and the WordEditViewModel fetched through
 * ViewModelExtensions.GetVM. Loading must run in a fixed order: project numbers, tables, column
 * visibility and attachments are loaded first, and only then is the config saved and change flags
 * cleared. ReadProjectDataFormFile extracts the chosen file into a per-call temporary folder,
 * builds its structure from the local BidT template and fills in values from the extracted data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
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
using Newtonsoft.Json;

namespace FileVerification.WPF.Bid.ViewModel.Areas.KcSj.VmBuss
{
    /// <summary>
    /// The class keeps no fields of its own, so all state lives in the BidderFileInfo arguments,
    /// the ProjectEditInfo arguments or the shared managers and view models.
    /// </summary>
    public class MainVmBuss_KcSj : MainVmBussBase
    {
        /// <summary>
        /// Only passes the window manager and message box service on to the base class.
        /// </summary>
        public MainVmBuss_KcSj(Caliburn.Micro.IWindowManager windowManager, IMessageBoxService messageBoxService) : base(windowManager, messageBoxService)
        {
        }

        #region 更新

        /// <summary>
        /// Handles only UpdateType.VersionUpdate and returns true for it; any other update type
        /// returns false without touching the file.
        /// </summary>
        public override bool UpdateFile(BidderFileInfo prjFileInfo)
        {
            if (prjFileInfo.UpdateType == UpdateType.VersionUpdate)
            {
                // The archive upgrade has to run before ReadBidderData, so that the data read back
                // into memory comes from the upgraded files.
                UpgradeOldArchives(prjFileInfo, false);
                ProjectFileManager.Instance.ReadBidderData(prjFileInfo);
                return true;
            }
            else
            {
                return false;
            }
        }

        #endregion

        #region 加载

        public override void LoadData(BidderFileInfo bidderFile, bool isNewFile)
        {
            ProjectInfoManager.LoadProjectNumberData(bidderFile);
            ProjectTableManager.LoadProjectTableData(bidderFile);
            // Column visibility is set after the table data has been loaded, because it works on
            // the tables that LoadProjectTableData has just filled.
            ProjectTableManager.SetProjectTableColShowInEdit(bidderFile);
            ProjectFileManager.Instance.LoadAttachmentFileData(bidderFile);

            // Runs last, so the change flags it clears are not set again by the loads above.
            UpdatePrjInfoConst(bidderFile);
        }

        /// <summary>
        /// BaseDir is joined to "config.xml" by plain concatenation, so it must end with a path
        /// separator. Clearing IsValueChange afterwards means freshly loaded values are not
        /// reported as user edits by the save methods.
        /// </summary>
        private void UpdatePrjInfoConst(BidderFileInfo prjFile)
        {
            prjFile.XElementConfig.Save(prjFile.BaseDir + "config.xml");
            foreach (ProjectNumberInfo item in prjFile.ProjectInfoList)
            {
                item.IsValueChange = false;
            }
        }

        /// <summary>
        /// Lets the user pick a .bid, .bidt or .zip file, extracts it into a temporary folder and
        /// builds the candidate project infos and tables from the local template config. Values
        /// come from the source XML of a .zip or from pj.bid.xml of a .bid/.bidt. Returns false
        /// when the dialog is cancelled, the file is missing or extraction fails. A wrong file type
        /// also returns false and sets errorMsg. The out values are assigned up front, so callers
        /// get empty collections rather than nulls on every false path.
        /// </summary>
        public override bool ReadProjectDataFormFile(out ThreadSafeObservableCollection<ProjectNumberInfo> prjInfos,
            out ThreadSafeObservableCollection<ProjectTable> tables, out string unzipDir, out string errorMsg)
        {
            unzipDir = string.Empty;
            errorMsg = string.Empty;
            prjInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>();
            tables = new ThreadSafeObservableCollection<ProjectTable>();

            //基本信息列表
            ThreadSafeObservableCollection<ProjectNumberInfo> allProjectNumberList =
                new ThreadSafeObservableCollection<ProjectNumberInfo>();
            //基础信息表格
            ThreadSafeObservableCollection<ProjectTable> allProjectTableList = new ThreadSafeObservableCollection<ProjectTable>();
            ////校验信息列表
            ThreadSafeObservableCollection<ValidateInfo> allValidateList = new ThreadSafeObservableCollection<ValidateInfo>();
            //选中复用列表
            ThreadSafeObservableCollection<SelectInfo> selectList = new ThreadSafeObservableCollection<SelectInfo>();

            OpenFileDialog ofdBid = new OpenFileDialog();
            //设置筛选器
            ofdBid.Filter = "标书制作工具|*.bidt;*.xls;*.bid;*.zip|All files (*.*)|*.*";

            //如果点击了选择
            if (ofdBid.ShowDialog() == DialogResult.OK)
            {
                List<TableValidate> UsedConfigTableList = new List<TableValidate>();
                //获取文件路径
                string baseDir = ofdBid.FileName;
                //判断文件是否存在
                if (File.Exists(baseDir))
                {
                    //判断文件后缀
                    string fileExtension = Path.GetExtension(baseDir)?.ToLower();
                    string pjFilePath = "";
                    string oldPjFilePath = "";
                    string srcFilePath = "";
                    // A new Guid folder under tempBid is used on every call, so repeated imports
                    // never overwrite each other. The trailing backslash is required because file
                    // names are appended to this path by concatenation.
                    string unzipDirAppend = System.AppDomain.CurrentDomain.BaseDirectory + "tempBid\\" + System.Guid.NewGuid() + @"\";
                    if (ZipHelper.UnZipFiles(baseDir, unzipDirAppend, false))
                    {
                        // unzipDir is reported only after extraction succeeds, so a failed
                        // extraction leaves it as string.Empty.
                        unzipDir = unzipDirAppend;

                        bool isSuccess = false;
                        // The .bid and .bidt files are accepted only when the root "id" attribute
                        // of the extracted pj.xml equals the BidT template type. Any other
                        // extension, including .xls allowed by the filter, leaves isSuccess false
                        // and is rejected below.
                        if (fileExtension == ".bid" || fileExtension == ".bidt")
                        {
                            #region 压缩包

                            pjFilePath = unzipDirAppend + @"pj.xml";
                            isSuccess = XmlHelper.GetXmlAttributeValue(XDocument.Load(pjFilePath).Root, "id") ==
                                        TemplateFileType.fileTypeBidT.ToString();

                            // Only the path is recorded here; the old data is read from it later,
                            // when no source XML was found.
                            oldPjFilePath = unzipDirAppend + @"pj.bid.xml";

                            #endregion
                        }
                        else if (fileExtension == ".zip")
                        {
                            #region 压缩包

                            isSuccess = true;
                            // For .zip files, the first file under the "source" folder whose
                            // lower-cased name ends with "t.zbyt.xml" is taken. If there is none,
                            // srcFilePath becomes null and the value-filling step below is
                            // skipped. Directory.GetFiles throws if the "source" folder is
                            // missing.
                            srcFilePath = Directory.GetFiles(unzipDirAppend + "source").Where(x => x.ToLower().EndsWith(@"t.zbyt.xml")).FirstOrDefault();

                            #endregion
                        }

                        if (!isSuccess)
                        {
                            errorMsg = "选择文件类型有误，请选择投标工具.Bid文件";
                            return false;
                        }

                        //选择Bid配置文件
                        if (isSuccess)
                        {
                            // The structure always comes from the local BidT template config.xml
                            // for the current file's update version, replacing the pj.xml path set
                            // above. The chosen file therefore only supplies values, never the
                            // field layout.
                            pjFilePath = Path.Combine(ConfigInfoManager.PrepareFileTemplateFile(
                                TemplateFileType.fileTypeBidT.ToString(),
                                "",
                                ProjectFileManager.CurrentBidderFileInfo.UpdateVersionInfo.CurrentUpdateVersion), "config.xml");
                        }

                        if (!string.IsNullOrEmpty(pjFilePath))
                        {

                            //得到项目基础信息列表
                            XDocument bidConfig = ProjectReuseManager.ProjectInfosBuild(allProjectNumberList,
                                allValidateList, pjFilePath, "");

                            // The tables are built from the same bidConfig document and add to the
                            // same validate list as the project infos.
                            ProjectReuseManager.ProjectTablesBuild(allProjectTableList, allValidateList,
                                UsedConfigTableList, bidConfig);

                            // Only one value source applies: for a .zip, oldPjFilePath stays
                            // empty, and for a .bid/.bidt, srcFilePath stays empty.
                            if (!string.IsNullOrEmpty(srcFilePath))
                            {
                                XDocument srcDoc = XDocument.Load(srcFilePath);

                                ProjectReuseManager.ProjectInfoCmpt(allProjectNumberList, allValidateList, srcDoc);
                                ProjectReuseManager.ProjectTableFieldCmpt(allProjectTableList, srcDoc, true);
                            }
                            //否则判断是否存在旧标书文件
                            else if (!string.IsNullOrEmpty(oldPjFilePath))
                            {
                                ProjectInfoManager.GetAllModel(oldPjFilePath, allProjectNumberList);
                                ProjectInfoManager.GetProjectTableList(oldPjFilePath, allProjectTableList);
                            }

                            //选择出需要进行表格内容导入的项
                            var selElements = bidConfig.XPathSelectElements(@"/DZZT/ProjectInformation/SpecializedList/*[@IsSelect=""True""]").ToList();
                            // The XPath picks the children of SpecializedList whose IsSelect
                            // attribute is exactly "True". ToList never returns null, so in
                            // practice the Count check decides whether selectList is updated.
                            if (selElements != null && selElements.Count > 0)
                            {
                                ProjectReuseManager.SelectListUpdate(selectList, selElements);
                            }

                            if (isSuccess)
                            {
                                // Keeps only infos that have a non-empty value and drops the
                                // isPersonalBPerson entry. For example, an info whose Value is ""
                                // is not offered for reuse.
                                prjInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>(allProjectNumberList.Where(x => !string.IsNullOrEmpty(x.Value) && x.Name != PrjInfoNameConst.isPersonalBPerson).ToList());

                                foreach (ProjectNumberInfo projectNumberInfo in prjInfos)
                                {
                                    ProjectReuseManager.FormatProjectInfoValue(projectNumberInfo);
                                }

                                // Tables with null or zero rows are dropped, so only tables with
                                // at least one row are offered.
                                tables = new ThreadSafeObservableCollection<ProjectTable>(allProjectTableList
                                    .Where(x => x.TabRows != null && x.TabRows.Count > 0).ToList());

                                foreach (var table in tables)
                                {
                                    // Every row starts selected and gets a back-reference to its
                                    // table through PrjTable, and each cell value is formatted for
                                    // display.
                                    table.IsShowSelect = true;
                                    foreach (var row in table.TabRows)
                                    {
                                        row.IsSelected = true;

                                        row.PrjTable = table;
                                        foreach (var col in row.TabRows.Values)
                                        {
                                            ProjectReuseManager.FormatProjectSpecializedInfoValue(col);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // This branch maps values through the field map in
                                // Resources\Config\TabField.json, and only runs when that file
                                // exists.
                                string tablefieldMapAddressFile = System.AppDomain.CurrentDomain.BaseDirectory + @"Resources\Config\TabField.json";
                                if (File.Exists(tablefieldMapAddressFile))
                                {
                                    var dicMapper = ProjectReuseManager.GetSameWordFieldName(prjInfos, allProjectNumberList, tablefieldMapAddressFile);
                                    // The JSON round trip makes a deep copy of the current file's
                                    // tables, so clearing rows below does not alter the live
                                    // ProjectTableList.
                                    ThreadSafeObservableCollection<ProjectTable> needFillUpTables = new ThreadSafeObservableCollection<ProjectTable>(JsonHelper.Deserialize<List<ProjectTable>>(JsonHelper.Serialize(ProjectFileManager.CurrentBidderFileInfo.ProjectTableList.ToList())));
                                    foreach (var item in needFillUpTables)
                                    {
                                        if (item.TabRows != null)
                                        {
                                            // The rows are emptied, or created when null, so the
                                            // mapper always fills a collection that starts empty.
                                            item.TabRows.Clear();
                                        }
                                        else
                                        {
                                            item.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                                        }
                                    }
                                    ProjectReuseManager.ProjectTableMapperDic(tables, allProjectTableList, dicMapper, needFillUpTables);
                                }
                            }
                        }
                        //设置基本信息的可见性
                        ProjectInfoManager.SetProjectInfoVisible(ProjectFileManager.CurrentBidderFileInfo, prjInfos);
                        // Visibility is applied to prjInfos using the current file's settings
                        // before the method reports success.
                        return true;
                    }
                }
            }

            // Reached when the dialog is cancelled, the file no longer exists or extraction fails;
            // errorMsg stays empty in these cases.
            return false;
        }

        /// <summary>
        /// Saves project numbers and tables and reports which ids changed. Because SaveProjectTable
        /// here returns an empty list, editPrjInfoIds holds only the ids returned by
        /// SaveEditProjectNumberInfo.
        /// </summary>
        public override void SaveProjectInfo(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo, out List<string> editPrjInfoIds, out List<string> editTableIds)
        {
            editPrjInfoIds = new List<string>();
            editTableIds = new List<string>();
            #region 基本信息

            List<string> prjInfoIds = prjFileInfo.SaveEditProjectNumberInfo(projectEditInfo.AllProjectNumberList);
            editPrjInfoIds.AddRange(prjInfoIds);
            #endregion

            #region 表格
            // Word templates are reloaded, and the flagged catalogs refreshed, before the tables
            // are saved.
            if (projectEditInfo.NeedReloadWordCatalogIds.Count > 0)
            {
                ProjectFileManager.Instance.ReloadWordTemplateList(prjFileInfo);
                ViewModelExtensions.GetVM<WordEditViewModel>().LoadWordTemplateList(projectEditInfo.NeedReloadWordCatalogIds);
            }
            List<string> saveTableFieldInfoIds = SaveProjectTable(prjFileInfo, projectEditInfo);
            editPrjInfoIds.AddRange(saveTableFieldInfoIds);
            // Table ids come from tables flagged IsValueChange, with duplicates removed by
            // Distinct.
            editTableIds.AddRange(projectEditInfo.AllProjectTableList.Where(x => x.IsValueChange).Select(x => x.Id).Distinct());
            #endregion
        }
        /// <summary>
        /// Acts only when markId is "CurrentDzztToolsVersion". It copies a changed, non-empty gclmc
        /// or gcbh project value into the first row of PJSK29 and of PJSK4 whose printXsNoVisible
        /// cell is "1". For example, if only gclmc was edited to "A", only the gclmc cells of those
        /// rows become "A".
        /// </summary>
        public override void SwitcherSave(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo, string markId)
        {
            if (markId == "CurrentDzztToolsVersion")
            {
                var allProjectTableList = projectEditInfo.AllProjectTableList;
                var allProjectNumberList = projectEditInfo.AllProjectNumberList;
                string value = "";
                string valueOpen = "";

                // Only an entry flagged IsValueChange counts, so an unedited value leaves the
                // table cells as they are.
                ProjectNumberInfo valueProjectNumberInfo = allProjectNumberList.FirstOrDefault(x => x.Name == PrjInfoNameConst.gclmc && x.IsValueChange);
                if (valueProjectNumberInfo != null)
                {
                    value = valueProjectNumberInfo.Value;
                }
                ProjectNumberInfo valueProjectNumberInfoOpen = allProjectNumberList.FirstOrDefault(x => x.Name == PrjInfoNameConst.gcbh && x.IsValueChange);
                if (valueProjectNumberInfoOpen != null)
                {
                    valueOpen = valueProjectNumberInfoOpen.Value;
                }

                if (allProjectTableList != null)
                {
                    ProjectTable tableInfoPJSK29 = allProjectTableList.FirstOrDefault(x => x.Name == TableNameConst.PJSK29);
                    if (tableInfoPJSK29 != null)
                    {
                        // Only the first row with printXsNoVisible equal to "1" is updated; any
                        // other matching rows keep their values.
                        ProjectSpecializedRowInfo projectSpecializedInfoPJSK29 = tableInfoPJSK29.TabRows.FirstOrDefault(x => x.TabRows.Values.Any(y => y.Name == "printXsNoVisible" && y.Value == "1"));
                        if (projectSpecializedInfoPJSK29 != null)
                        {
                            if (!string.IsNullOrEmpty(value))
                            {
                                ProjectSpecializedInfo psi = projectSpecializedInfoPJSK29.TabRows.Values.FirstOrDefault(x => x.Name == PrjInfoNameConst.gclmc);
                                if (psi != null)
                                {
                                    if (psi.Value != value)
                                    {
                                        psi.Value = value;
                                    }
                                }
                            }
                            if (!string.IsNullOrEmpty(valueOpen))
                            {
                                ProjectSpecializedInfo psi = projectSpecializedInfoPJSK29.TabRows.Values.FirstOrDefault(x => x.Name == PrjInfoNameConst.gcbh);
                                if (psi != null)
                                {
                                    if (psi.Value != valueOpen)
                                    {
                                        psi.Value = valueOpen;
                                    }
                                }
                            }
                        }
                    }

                    // The variable is reused for PJSK4, which gets the same two cell updates as
                    // PJSK29.
                    tableInfoPJSK29 = allProjectTableList.FirstOrDefault(x => x.Name == TableNameConst.PJSK4);
                    if (tableInfoPJSK29 != null)
                    {
                        var projectSpecializedInfoPJSK4 = tableInfoPJSK29.TabRows.FirstOrDefault(x => x.TabRows.Values.Any(y => y.Name == "printXsNoVisible" && y.Value == "1"));
                        if (projectSpecializedInfoPJSK4 != null)
                        {
                            if (!string.IsNullOrEmpty(value))
                            {
                                var psi = projectSpecializedInfoPJSK4.TabRows.Values.FirstOrDefault(x => x.Name == PrjInfoNameConst.gclmc);
                                if (psi != null)
                                {
                                    if (psi.Value != value)
                                    {
                                        psi.Value = value;
                                    }
                                }
                            }
                            if (!string.IsNullOrEmpty(valueOpen))
                            {
                                var psi = projectSpecializedInfoPJSK4.TabRows.Values.FirstOrDefault(x => x.Name == PrjInfoNameConst.gcbh);
                                if (psi != null)
                                {
                                    if (psi.Value != valueOpen)
                                    {
                                        psi.Value = valueOpen;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Performs the same saves as SaveProjectInfo but does not collect the changed ids.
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
        /// When specTables is given, only those tables are saved instead of every table in
        /// projectEditInfo. The returned list is always empty.
        /// </summary>
        public override List<string> SaveProjectTable(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo, IList<ProjectTable> specTables = null)
        {
            var tableList = specTables ?? projectEditInfo.AllProjectTableList;
            List<string> editPrjInfoIds = new List<string>();

            prjFileInfo.SaveEditProjectTable(tableList);
            return editPrjInfoIds;
        }
        #endregion

        #region 导入较标数据

        /// <summary>
        /// fileFolder must end with a path separator, because "source" is appended directly. A file
        /// counts as a match when "T.ZBYT.XML" appears anywhere after the first character of its
        /// upper-cased full path, so a name like "aT.zbyt.xml.bak" also matches. Otherwise the
        /// first .xml file is returned, or null if there is none. A missing "source" folder throws
        /// CustomError.
        /// </summary>
        public static string GetZbXmlFile(string fileFolder)
        {
            if (Directory.Exists(fileFolder + "source"))
            {
                foreach (var fileName in Directory.EnumerateFiles(fileFolder + "source"))
                {
                    if (fileName.ToUpper().LastIndexOf("T.ZBYT.XML") > 0) return fileName;
                }
                return Directory.EnumerateFiles(fileFolder + "source", "*.xml").FirstOrDefault();
            }
            else
            {
                throw new CustomError("当前文件目录异常,文件中不存在模型文件!");
            }
        }

        /// <summary>
        /// Copies tender values onto the existing project infos by Name and sets the consortium and
        /// bill-number flags. It then switches every Word document and finally rebuilds the data
        /// XML.
        /// </summary>
        public override void ImportTenderData(XmlDocument zbXml, BidderFileInfo currentPrjFile)
        {
            //基本信息列表
            List<ProjectNumberInfo> tenderInfos = ProjectInfoManager.GetTenderFileInfo(zbXml, currentPrjFile.ValidateList);

            // If the list had to be created here, the loop below has nothing to fill, and infos
            // with no tender match by Name keep their current value.
            if (currentPrjFile.ProjectInfoList == null)
            {
                currentPrjFile.ProjectInfoList = new ThreadSafeObservableCollection<ProjectNumberInfo>();
            }
            //遍历设置值
            foreach (ProjectNumberInfo bidInfo in currentPrjFile.ProjectInfoList)
            {
                //获取对应的值
                ProjectNumberInfo tenderProjectNumber = tenderInfos.FirstOrDefault(p => p.Name == bidInfo.Name);
                if (tenderProjectNumber != null)
                {
                    //设置值
                    bidInfo.Value = tenderProjectNumber.Value;
                }
            }
            //设置显示联合体或者个人
            ProjectNumberInfo memberNumberInfo =
                currentPrjFile.ProjectInfoList.FirstOrDefault(p => p.Name == PrjInfoNameConst.isPersonalBPerson);
            // When consortiums are not accepted, the entry is hidden and cleared. Otherwise it is
            // shown, and its value depends on whether table 002010 has more than one row: two rows
            // or more give PersonalBPerson, and zero or one row gives IsPersonalB.
            if (memberNumberInfo != null && !currentPrjFile.IsAcceptConsortium)
            {
                memberNumberInfo.IsHide = true;
                memberNumberInfo.Value = "";
            }
            else if (memberNumberInfo != null)
            {
                memberNumberInfo.IsHide = false;
                if (currentPrjFile.ProjectTableList.Any(x => x.Code == TableCodeConst.TableCode_002010 && x.TabRows != null && x.TabRows.Count > 1))
                {
                    memberNumberInfo.Value = NameConst.PersonalBPerson;
                }
                else
                {
                    memberNumberInfo.Value = NameConst.IsPersonalB;
                }
            }
            // The relative XPath is evaluated from the document node, so it starts at the DZZT
            // root element.
            var measuringNorm = zbXml.SelectSingleNode("DZZT/ProjectInformation/ComplexList/MeasuringNorm");
            // Only the exact text "GB 50500-2013" sets IsNeedTbbh; any other text or a missing
            // node clears it.
            currentPrjFile.IsNeedTbbh = (measuringNorm != null && measuringNorm.InnerText == "GB 50500-2013");
            // The config must contain a Basis element with Id "TableList" that has a TableId
            // attribute; otherwise a NullReferenceException is thrown here.
            currentPrjFile.AttachmentFileTableId = currentPrjFile.XElementConfig.Elements("Basis").FirstOrDefault(t => t.Attribute("Id") != null && t.Attribute("Id").Value == "TableList").Attribute("TableId").Value;

            var isChecked = currentPrjFile.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "wordReplace_Gclbh");
            if (isChecked != null)
            {
                // The wordReplace_Gclbh switch follows IsNeedTbbh, giving IsOpen when it is true
                // and IsOff when it is false.
                isChecked.Value = (currentPrjFile.IsNeedTbbh) ? NameConst.IsOpen : NameConst.IsOff;
            }

            var wvm = ViewModelExtensions.GetVM<WordEditViewModel>();

            // The templates are reloaded first, so WordTemplateConfigList reflects the current
            // file before the document list is built from it.
            ProjectFileManager.Instance.ReloadWordTemplateList(currentPrjFile);
            // Grouping by DocumentUrl gives each base document once, so each is switched only
            // once.
            List<string> baseWordList = currentPrjFile.WordTemplateConfigList.GroupBy(x => x.DocumentUrl).Select(x => x.Key).ToList();

            foreach (var sourceBaseWord in baseWordList)
            {
                // The dictionary is rebuilt for every document but holds the links of all
                // templates. TemplateLinkId takes precedence over TemplateLinkId2, and the key
                // falls back to BookMark when the template bookmark is null. Dictionary.Add throws
                // if two templates produce the same key.
                Dictionary<string, string> linkDict = new Dictionary<string, string>();
                foreach (WordTemplateConfigInfo right in currentPrjFile.WordTemplateConfigList.Where(x => !string.IsNullOrEmpty(x.TemplateLinkId) || !string.IsNullOrEmpty(x.TemplateLinkId2)))
                {
                    if (!string.IsNullOrEmpty(right.TemplateLinkId))
                    {
                        linkDict.Add(right.TemplateBookmark ?? right.BookMark, currentPrjFile.BaseDir + right.TemplateUrl);
                    }
                    else if (!string.IsNullOrEmpty(right.TemplateLinkId2))
                    {
                        linkDict.Add(right.TemplateBookmark2 ?? right.BookMark, currentPrjFile.BaseDir + right.TemplateUrl2);
                    }
                }

                // The switch reads and updates the shared StaticObj caches, so the documents are
                // processed one after another against the same cache state.
                wvm.WordOperate.DynamicSwitchWord(currentPrjFile.BaseDir + sourceBaseWord, currentPrjFile.ValidateList,
                    linkDict, StaticObj.WordTextFieldValueCache,
                    StaticObj.WordCheckBoxValueCache, StaticObj.WordTextFieldEmptyValueCache, StaticObj.WordTableCache,
                    StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict);
            }

            // The data XML is written only after every Word document has been switched.
            ProjectFileManager.Instance.CreateDataXml(currentPrjFile);
        }

        #endregion

        /// <summary>
        /// Applies version-gated migrations after an update. The blocks are independent and checked
        /// in order, so more than one can run on the same file. Each condition compares fixed
        /// version strings with CurrentUpdateVersion and ConfigUpdateVersion through
        /// FormatHelper.SortIdxCompare.
        /// </summary>
        public override void AfterUpdateDY(BidderFileInfo prjFileInfo)
        {
            if (FormatHelper.SortIdxCompare("1.0.9.0", prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion, false) && FormatHelper.SortIdxCompare(prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion, "1.0.9.9"))
            {
                // Each table migration is followed by a full Word refresh, so the documents match
                // the changed tables.
                TxFileUpdate_KcSj.UpdateBidTx_1_5(prjFileInfo);
                ViewModelExtensions.GetVM<WordEditViewModel>().UpdateAllWord(true);
            }
            if (FormatHelper.SortIdxCompare("1.0.9.1", prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion, false) && FormatHelper.SortIdxCompare(prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion, "1.0.1.0"))
            {
                TxFileUpdate_KcSj.UpdateBidTx_1_7(prjFileInfo);
                ViewModelExtensions.GetVM<WordEditViewModel>().UpdateAllWord(true);
            }
            if (prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion == "1.0.9.9" && prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 1.15m)
            {
                TxFileUpdate_KcSj.UpdateBidTx_1_7_1_15(prjFileInfo);
            }
            if (FormatHelper.SortIdxCompare("1.0.9.0", prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion, false) && FormatHelper.SortIdxCompare(prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion, "1.0.9.7"))
            {
                // Runs only when the wordReplace_Gclbh value is exactly "不公开".
                if (prjFileInfo.ProjectInfoList.Where(p => p.WordFieldName == "wordReplace_Gclbh").Select(p => p.Value).FirstOrDefault() == "不公开")
                {
                    ProjectTable table = prjFileInfo.ProjectTableList.FirstOrDefault(t => t.Name == TableNameConst.PJSK4);
                    if (table != null)
                    {
                        // The two lookups that remove rows each remove at most one row: first a
                        // row where both flags are "1", then a row with Xs "1" and Zb "0".
                        var tableRow = table.TabRows.FirstOrDefault(tr => tr.TabRows["printXsNoVisible"].Value == "1" && tr.TabRows["printZbNoVisible"].Value == "1");
                        if (tableRow != null)
                        {
                            table.TabRows.Remove(tableRow);
                        }
                        tableRow = table.TabRows.FirstOrDefault(tr => tr.TabRows["printXsNoVisible"].Value == "1" && tr.TabRows["printZbNoVisible"].Value == "0");
                        if (tableRow != null)
                        {
                            table.TabRows.Remove(tableRow);
                        }
                        tableRow = table.TabRows.FirstOrDefault(tr => tr.TabRows["printXsNoVisible"].Value == "0" && tr.TabRows["printZbNoVisible"].Value == "1");
                        if (tableRow != null)
                        {
                            tableRow.TabRows["printZbNoVisible"].Value = "0";
                        }
                        // This repeats the previous lookup on purpose: the first matching row has
                        // already been changed to "0", so this finds the next one, and up to two
                        // rows get printZbNoVisible reset.
                        tableRow = table.TabRows.FirstOrDefault(tr => tr.TabRows["printXsNoVisible"].Value == "0" && tr.TabRows["printZbNoVisible"].Value == "1");
                        if (tableRow != null)
                        {
                            tableRow.TabRows["printZbNoVisible"].Value = "0";
                        }
                    }
                    // The Word documents are refreshed only in the "不公开" case, after the PJSK4
                    // rows have been changed.
                    ViewModelExtensions.GetVM<WordEditViewModel>().UpdateAllWord(true);
                }
            }
        }
    }
}
