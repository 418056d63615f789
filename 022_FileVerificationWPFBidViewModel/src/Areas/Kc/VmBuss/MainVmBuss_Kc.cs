/*
 * Loads, saves, imports and upgrades bid files for the Kc area by overriding the MainVmBussBase
 * hooks and handing the work to the project, table, file and reuse managers. LoadData fills a
 * BidderFileInfo from its managers, writes its XElementConfig to Project\ProjectDataFile.xml and
 * clears the change flags. ReadProjectDataFormFile asks the user for a package, unzips it into a
 * fresh cache folder and builds filtered info and table collections that the caller can reuse.
 * SaveProjectInfo and SaveProjectReuseInfo follow the same sequence: save number infos, reload
 * Word templates when catalogs were flagged, then save tables. ImportTenderData copies tender
 * values into the current file, rebinds the Word documents and regenerates the data XML, while
 * AfterUpdateDY runs version-gated upgrade steps.
 */
using Caliburn.Micro;
using FileVerification.Business.DataManager;
using FileVerification.Business.Interface;
using FileVerification.Business.ProjectReuse;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Windows.Forms;

namespace FileVerification.WPF.Bid.ViewModel.Areas.Kc.VmBuss
{
    public class MainVmBuss_Kc : MainVmBussBase
    {


        /// <summary>
        /// Holds no state of its own; both services are only passed on to the base class.
        /// </summary>
        public MainVmBuss_Kc(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(windowManager, messageBoxService)
        {
        }

        /// <summary>
        /// 根据报价单信息更新文件
        /// </summary>
        /// <param name="prjFileInfo"></param>
        /// <returns></returns>
        public override bool UpdateFile(BidderFileInfo prjFileInfo)
        {
            // Only version updates are handled here; any other UpdateType returns false without
            // touching the file.
            if (prjFileInfo.UpdateType == UpdateType.VersionUpdate)
            {
                //更新附件文件表头
                UpgradeOldArchives(prjFileInfo, false);
                //更新报价单更新文件

                ProjectFileManager.Instance.ReadBidderData(prjFileInfo);

                // Reached only after the attachment headers are upgraded and the bidder data has
                // been re-read, in that order.
                return true;
            }
            return false;
        }

        /// <summary>
        /// 根据投标文件，加载相关配置
        /// </summary>
        /// <param name="prjFileInfo"></param>
        public override void LoadData(BidderFileInfo bidderFile, bool isNewFile)
        {
            //加载报价单数据
            ProjectInfoManager.LoadProjectNumberData(bidderFile);

            //加载工程量清单数据
            ProjectTableManager.LoadProjectTableData(bidderFile);
            //根据模版配置控制显示工程量清单的值
            ProjectTableManager.SetProjectTableColShowInEdit(bidderFile);

            //加载附件数据
            ProjectFileManager.Instance.LoadAttachmentFileData(bidderFile);
            //保存配置和重置修改状态
            PrjFileInfoSaveAfter(bidderFile);

        }

        /// <summary>
        /// Runs as the last step of LoadData, so the saved config and the cleared flags reflect the
        /// data just loaded.
        /// </summary>
        private void PrjFileInfoSaveAfter(BidderFileInfo bidderFile)
        {
            // BaseDir is joined by plain concatenation, so it must already end with a path
            // separator; CreateDirectory does nothing if the folder exists.
            Directory.CreateDirectory(bidderFile.BaseDir + "Project\\");
            // Overwrites any existing ProjectDataFile.xml with the in-memory config.
            bidderFile.XElementConfig.Save(bidderFile.BaseDir + "Project\\ProjectDataFile.xml");

            //重置数据是否有修改的标识
            foreach (var item in bidderFile.ProjectInfoList)
            {
                // The values were just loaded, not edited, so every entry starts out unchanged.
                item.IsValueChange = false;
            }
        }



        /// <summary>
        /// 加载其它投标文件投标数据
        /// </summary>
        /// <returns>错误消息</returns>
        public override bool ReadProjectDataFormFile(out ThreadSafeObservableCollection<ProjectNumberInfo> prjInfos, out ThreadSafeObservableCollection<ProjectTable> tables, out string unzipDir, out string errorMsg)
        {
            // The out values are set first, so every return path, including a cancelled dialog,
            // gives empty collections and empty strings.
            unzipDir = string.Empty;
            errorMsg = string.Empty;
            prjInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>();
            tables = new ThreadSafeObservableCollection<ProjectTable>();

            //投标文件的信息
            var projectInfos_bid = new ThreadSafeObservableCollection<ProjectNumberInfo>();
            var tables_bid = new ThreadSafeObservableCollection<ProjectTable>();

            //误差值列表
            var validateList = new ThreadSafeObservableCollection<ValidateInfo>();

            // Collects the dropdown entries read from the SelectListInfo section of the loaded
            // template.
            var selectListInfos = new ThreadSafeObservableCollection<SelectInfo>();


            var openFileDialog = new OpenFileDialog();
            // Three package types are offered: .btp, .zbp and .stp.
            openFileDialog.Filter = "投标或招标文件|*.btp;*.zbp; *.stp";
            // A cancelled dialog falls through to return false with errorMsg left empty, which
            // tells it apart from a rejected file.
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                var tableValidates = new List<TableValidate>() { };
                var path = openFileDialog.FileName;
                if (File.Exists(path))
                {
                    // Lower-cased so that extension checks such as ".BTP" still match.
                    var fileEx = Path.GetExtension(path).ToLower();
                    string zbxmlFile = "";
                    string data_bid_file = "";
                    string xmlPath = "";


                    // A new GUID folder per call under the application's Cache directory keeps
                    // repeated imports from overwriting each other; the path is passed back
                    // through unzipDir.
                    string readPath = AppDomain.CurrentDomain.BaseDirectory + @"Cache\" + Guid.NewGuid().ToString() + "\\";
                    // If unzipping fails, the method returns false with no error message.
                    if (ZipHelper.UnZipFiles(path, readPath))
                    {
                        unzipDir = readPath;
                        bool isBttp_ = false;
                        if (fileEx == ".stp" || fileEx == ".btp")   //.btp文件是投标文件
                        {
                            xmlPath = readPath + "Project\\ProjectDataFile.xml";
                            // A .stp or .btp package counts only when the root of its
                            // ProjectDataFile.xml has an UpdateType attribute equal to the 投标文件
                            // enum name; XDocument.Load throws if that file is absent.
                            isBttp_ = XmlHelper.GetXmlAttributeValue(XDocument.Load(xmlPath).Root, "UpdateType") == TemplateFileType.投标文件.ToString();
                            data_bid_file = readPath + "Project\\ProjectInfo.xml";
                        }
                        else if (fileEx == ".zbp")
                        {
                            isBttp_ = true;
                            // A .zbp package is accepted without any check. The first file in
                            // Bidder\Config whose name ends with the given suffix, compared
                            // case-insensitively, is chosen; the result can be null, and GetFiles
                            // throws if the folder is missing.
                            zbxmlFile = Directory.GetFiles(readPath + "Bidder\\Config").Where(x => x.ToLower().EndsWith("&&templatedata&&value.xml")).FirstOrDefault();
                        }

                        if (!isBttp_)
                        {
                            errorMsg = "上传文件不符合规范！";
                            return false;
                        }
                        if (isBttp_)
                        {
                            // Once the package is accepted, xmlPath is replaced with the Kc bid
                            // template for the current file's update version, so the structure
                            // comes from the template and the package's own XML served only for
                            // the type check.
                            xmlPath = Path.Combine(ConfigInfoManager.PrepareFileTemplateFile("Kc_" + TemplateFileType.投标文件.ToString(), "", ProjectFileManager.CurrentBidderFileInfo.UpdateVersionInfo.CurrentUpdateVersion), "ProjectDataFile.xml");
                        }


                        if (!string.IsNullOrEmpty(xmlPath))
                        {
                            //加载招标方数据
                            var xdoc = ProjectReuseManager.ProjectInfosBuild(projectInfos_bid
                                , validateList, xmlPath);

                            // Tables are built from the same XDocument that ProjectInfosBuild
                            // returned, so both share one template load.
                            ProjectReuseManager.ProjectTablesBuild(tables_bid, validateList, tableValidates, xdoc);

                            // A .zbp package takes its values from the tender template data file;
                            // a .stp or .btp package takes them from Project\ProjectInfo.xml.
                            if (!string.IsNullOrEmpty(zbxmlFile))
                            {
                                XDocument tempDoc_zb = XDocument.Load(zbxmlFile);
                                ProjectReuseManager.ProjectInfoCmpt(projectInfos_bid, validateList, tempDoc_zb);
                                ProjectReuseManager.ProjectTableFieldCmpt(tables_bid, tempDoc_zb, true);
                            }
                            else if (!string.IsNullOrEmpty(data_bid_file))
                            {
                                ProjectInfoManager.GetAllModel(data_bid_file, projectInfos_bid);

                                ProjectInfoManager.GetProjectTableList(data_bid_file, tables_bid);
                            }

                            // Dropdown definitions come from the template document, not from the
                            // package.
                            var selectList = xdoc.XPathSelectElements("/ProjectDataFile/SelectListInfo/SelectInfo").ToList();
                            if (selectList != null && selectList.Count > 0) //添加下拉信息
                            {
                                ProjectReuseManager.SelectListUpdate(selectListInfos, selectList);
                            }

                            if (isBttp_)
                            {
                                // Keeps only entries that have a value and leaves out "工程名称", so
                                // empty and name fields are not offered for reuse.
                                prjInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>(projectInfos_bid.Where(x => !string.IsNullOrEmpty(x.Value) && x.Name != "工程名称").ToList());
                                foreach (var item in prjInfos)
                                {
                                    ProjectReuseManager.FormatProjectInfoValue(item);
                                }

                                // Drops tables that have no rows; each remaining row starts
                                // selected and is linked back to its table so the selection view
                                // can find its parent.
                                tables = new ThreadSafeObservableCollection<ProjectTable>(tables_bid.Where(x => x.TabRows != null && x.TabRows.Count > 0).ToList());
                                foreach (var item in tables)
                                {
                                    item.IsShowSelect = true;
                                    foreach (var itemCell in item.TabRows)
                                    {
                                        itemCell.IsSelected = true;
                                        itemCell.PrjTable = item;
                                        foreach (var itemField in itemCell.TabRows.Values)
                                        {
                                            ProjectReuseManager.FormatProjectSpecializedInfoValue(itemField);
                                        }
                                    }
                                }
                            }
                            else //招标方文件且无投标人配置
                            {

                                var fieldCodeCfgPath = AppDomain.CurrentDomain.BaseDirectory + @"Support\投标文件字段集.xml";
                                if (File.Exists(fieldCodeCfgPath))
                                {
                                    var sameWordFieldName = ProjectReuseManager.GetSameWordFieldName(
                                        prjInfos, projectInfos_bid, fieldCodeCfgPath);


                                    // A JSON round trip gives a deep copy of the current file's
                                    // tables, so clearing the rows below does not affect the open
                                    // file.
                                    var prjTables = new ThreadSafeObservableCollection<ProjectTable>(
                                        JsonHelper.Deserialize<List<ProjectTable>>(JsonHelper.Serialize(
                                    ProjectFileManager.CurrentBidderFileInfo.ProjectTableList.ToList())));

                                    // Only the table structure is kept; rows are emptied or
                                    // created so the mapper can fill them from tables_bid.
                                    foreach (var item in prjTables)
                                    {
                                        if (item.TabRows != null)
                                            item.TabRows.Clear();
                                        else
                                            item.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                                    }
                                    ProjectReuseManager.ProjectTableMapperDic(tables, tables_bid, sameWordFieldName, prjTables);
                                }
                            }


                        }
                        // Visibility follows the currently open bidder file's settings, whichever
                        // kind of package was read.
                        ProjectInfoManager.SetProjectInfoVisible(ProjectFileManager.CurrentBidderFileInfo, prjInfos);


                        return true;
                    }
                }
            }

            return false;
        }


        /// <summary>
        /// 保存报价单信息
        /// </summary>
        /// <returns></returns>
        public override void SaveProjectInfo(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo, out List<string> editPrjInfoIds
            , out List<string> editTableIds)
        {

            editPrjInfoIds = new List<string>();
            editTableIds = new List<string>() { };

            // Returns the ids of the number infos that changed, which are reported back through
            // editPrjInfoIds.
            var ids1 = prjFileInfo.SaveEditProjectNumberInfo(projectEditInfo.AllProjectNumberList);
            editPrjInfoIds.AddRange(ids1);

            // Word templates are reloaded only when some catalog was flagged, and then only the
            // flagged catalogs are reloaded in the editor.
            if (projectEditInfo.NeedReloadWordCatalogIds.Count > 0)
            {
                ProjectFileManager.Instance.ReloadWordTemplateList(prjFileInfo);
                // 加载目录树和word
                ViewModelExtensions.GetVM<WordEditViewModel>(false).LoadWordTemplateList(projectEditInfo.NeedReloadWordCatalogIds);
            }


            // SaveProjectTable in this class returns an empty list, so this adds no ids here.
            var ids3 = SaveProjectTable(prjFileInfo, projectEditInfo);
            editPrjInfoIds.AddRange(ids3);

            // Reports each changed table once; Distinct drops duplicate ids.
            editTableIds.AddRange(projectEditInfo.AllProjectTableList.Where(x => x.IsValueChange).Select(x => x.Id).Distinct());
        }


        /// <summary>
        /// 保存投标文件字段同步数据
        /// </summary>
        /// <param name="prjFileInfo"></param>
        /// <param name="projectEditInfo"></param>
        /// <returns></returns>
        public override void SaveProjectReuseInfo(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo)
        {
            // Runs the same save sequence as SaveProjectInfo but discards the changed ids.
            prjFileInfo.SaveEditProjectNumberInfo(projectEditInfo.AllProjectNumberList);

            if (projectEditInfo.NeedReloadWordCatalogIds.Count > 0)
            {
                ProjectFileManager.Instance.ReloadWordTemplateList(prjFileInfo);
                // 加载目录树和word
                ViewModelExtensions.GetVM<WordEditViewModel>(false).LoadWordTemplateList(projectEditInfo.NeedReloadWordCatalogIds);
            }
            SaveProjectTable(prjFileInfo, projectEditInfo);
        }

        /// <summary>
        /// 保存工程量清单数据
        /// </summary>
        /// <param name="prjFileInfo"></param>
        /// <param name="projectEditInfo"></param>
        public override List<string> SaveProjectTable(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo
            , IList<ProjectTable> specTables = null)
        {
            // A specTables list, when given, replaces the edit info's full table list as the set
            // to save.
            IList<ProjectTable> projectTables = specTables != null ?
                specTables : projectEditInfo.AllProjectTableList;

            var errSumPrjCodes = new List<string>();

            prjFileInfo.SaveEditProjectTable(projectTables);
            return errSumPrjCodes;
        }


        /// <summary>
        /// Finds the tender data XML in an unzipped package; fileFolder is joined with a backslash,
        /// so it should not end with one.
        /// </summary>
        public static string GetZbXmlFile(string fileFolder)
        {

            if (System.IO.Directory.Exists(fileFolder + "\\Bidder\\Config"))
            {
                foreach (var item in System.IO.Directory.EnumerateFiles(fileFolder + "\\Bidder\\Config"))
                {
                    // Prefers any file whose upper-cased path contains ZHAOBIAO_DATA_VALUE past
                    // its first character, for example a path such as
                    // C:\x\Bidder\Config\zhaobiao_data_value.xml.
                    if (item.ToUpper().LastIndexOf("ZHAOBIAO_DATA_VALUE") > 0)
                    {
                        return item;
                    }
                }
                // Otherwise falls back to a file named exactly &&TemplateData&&Value.xml, or null
                // if there is none.
                return System.IO.Directory.EnumerateFiles(fileFolder + "\\Bidder\\Config", "&&TemplateData&&Value.xml").FirstOrDefault();
            }
            else
            {
                // A missing Bidder\Config folder is treated as a failed unzip.
                throw new CustomError("解压文件出错，请检查文件！");
            }
        }

        /// <summary>
        /// 导入招标文件数据
        /// </summary>
        /// <param name="zbXml"></param>
        public override void ImportTenderData(XmlDocument zbXml, BidderFileInfo currentPrjFile)
        {
            //1.基本信息
            var prjNumberList = ProjectInfoManager.GetTenderFileInfo(zbXml, currentPrjFile.ValidateList);
            // A null list is replaced with an empty one, so the copy loop below simply does
            // nothing.
            if (currentPrjFile.ProjectInfoList == null)
            {
                currentPrjFile.ProjectInfoList = new ThreadSafeObservableCollection<ProjectNumberInfo>();
            }

            // Values are copied by matching Name, using the first tender entry found. Current
            // entries with no match keep their value, and tender entries with no counterpart are
            // ignored.
            foreach (var bidInfo in currentPrjFile.ProjectInfoList)
            {
                var info = prjNumberList.FirstOrDefault(p => p.Name == bidInfo.Name);
                if (info != null)
                {
                    bidInfo.Value = info.Value;
                }
            }


            // The "工程名称" entry is reused here as a consortium flag: when no consortium is accepted
            // it is hidden and cleared. Otherwise it is "1" when table BBBB has more than one row
            // and "0" when it does not. A file without such an entry is left as it is.
            var zbControlPrice = currentPrjFile.ProjectInfoList.FirstOrDefault(p => p.Name == "工程名称");
            if (zbControlPrice != null && !currentPrjFile.IsAcceptConsortium)
            {
                zbControlPrice.IsHide = true;
                zbControlPrice.Value = "";
            }
            else if (zbControlPrice != null)
            {
                zbControlPrice.IsHide = false;

                if (currentPrjFile.ProjectTableList.Any(x => x.Code == "BBBB" && x.TabRows != null && x.TabRows.Count > 1))
                {
                    zbControlPrice.Value = "1";
                }
                else
                {
                    zbControlPrice.Value = "0";
                }
            }

            // The tender's IsNeedTbbh node takes precedence; without it the zb_bmyq entry decides,
            // and if neither exists the current flag is kept.
            var projectConfig = zbXml.SelectSingleNode("/ProjectData/ProjectInfo/IsNeedTbbh");
            var validateConfig = currentPrjFile.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "zb_bmyq");
            if (projectConfig != null)
            {
                currentPrjFile.IsNeedTbbh = projectConfig.InnerText == "1";
            }
            else if (validateConfig != null)
            {
                currentPrjFile.IsNeedTbbh = validateConfig.Value == "1";
            }

            // The config must contain a FileAttachmentConfig with attachmentType
            // FileAttachmentInfo and a tableId attribute; otherwise FirstOrDefault returns null
            // and this line throws a NullReferenceException.
            currentPrjFile.AttachmentFileTableId = currentPrjFile.XElementConfig.Elements("FileAttachmentConfig").FirstOrDefault(t => t.Attribute("attachmentType") != null && t.Attribute("attachmentType").Value == "FileAttachmentInfo").Attribute("tableId").Value;

            //设置默认的保密要求
            var secretConfig = currentPrjFile.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "zb_tbbh");
            // The zb_tbbh entry mirrors the IsNeedTbbh flag just decided, as "1" or "0".
            if (secretConfig != null)
            {
                //投标保密要求
                secretConfig.Value = currentPrjFile.IsNeedTbbh ? "1" : "0";
            }


            // 更新自定义数据
            // 加载目录树和word
            var wordVm = ViewModelExtensions.GetVM<WordEditViewModel>(false);

            // Must run before WordTemplateConfigList is read, so the grouping below sees the
            // reloaded templates.
            ProjectFileManager.Instance.ReloadWordTemplateList(currentPrjFile);

            // One pass is made for each distinct document URL.
            var groups = currentPrjFile.WordTemplateConfigList.GroupBy(x => x.DocumentUrl).Select(x => x.Key).ToList() ;
            foreach (var item in groups)
            {
                Dictionary<string, string> bindingItems = new Dictionary<string, string>();
                // The list is not filtered by the current DocumentUrl, so every document receives
                // the same set of bookmark bindings.
                var configList = currentPrjFile.WordTemplateConfigList.Where(x => !string.IsNullOrEmpty(x.TemplateLinkId) || !string.IsNullOrEmpty(x.TemplateLinkId2)).ToList();
                foreach (var citem in configList)
                {
                    if (!string.IsNullOrEmpty(citem.TemplateLinkId))
                    {
                        // TemplateLinkId takes priority over TemplateLinkId2, and the bookmark
                        // falls back to BookMark when no template bookmark is set. Dictionary.Add
                        // throws on a repeated bookmark, so the keys must be unique.
                        bindingItems.Add(citem.TemplateBookmark ?? citem.BookMark, currentPrjFile.BaseDir + citem.TemplateUrl);
                    }
                    else if (!string.IsNullOrEmpty(citem.TemplateLinkId2))
                    {
                        bindingItems.Add(citem.TemplateBookmark2 ?? citem.BookMark, currentPrjFile.BaseDir + citem.TemplateUrl2);
                    }

                }

                // Each document is switched using the shared static caches of text, checkbox and
                // table values, so the results depend on what earlier edits left in them.
                wordVm.WordOperate.DynamicSwitchWord(currentPrjFile.BaseDir + item, currentPrjFile.ValidateList, bindingItems
                    , StaticObj.WordTextFieldValueCache
                    , StaticObj.WordCheckBoxValueCache
                    , StaticObj.WordTextFieldEmptyValueCache
                    , StaticObj.WordTableCache
                    , StaticObj.DiabledWordFields
                    , StaticObj.SyncCanEditWordFieldDict);
            }






            
            // Regenerated last so that the data XML includes the values and flags set above.
            ProjectFileManager.Instance.CreateDataXml(currentPrjFile);
        }

        public override void AfterUpdateDY(BidderFileInfo prjFileInfo)
        {
            //1.8变更的格式处理
            if (FormatHelper.SortIdxCompare("1.8.0.0", prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion) && FormatHelper.SortIdxCompare(prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion, "1.8.0.0"))
            {
                FileVerification.Business.TxFileUpdate.Kc.TxFileUpdate_Kc.UpdateBidTx_1_8(prjFileInfo);
                ViewModelExtensions.GetVM<WordEditViewModel>(false).UpdateAllWord(true);
            }

            if (FormatHelper.SortIdxCompare("1.10.0.0", prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion) && FormatHelper.SortIdxCompare(prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion, "1.10.0.2"))
            {
                FileVerification.Business.TxFileUpdate.Kc.TxFileUpdate_Kc.UpdateBidTx_1_10(prjFileInfo);
                ViewModelExtensions.GetVM<WordEditViewModel>(false).UpdateAllWord(true);
            }

            //升级1.10.2.26的处理
            if ((prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion == "1.10.0.0") && prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 2.26M)
            {
                FileVerification.Business.TxFileUpdate.Kc.TxFileUpdate_Kc.UpdateBidTx_1_10_2_26(prjFileInfo);
            }
        }



    }

}
