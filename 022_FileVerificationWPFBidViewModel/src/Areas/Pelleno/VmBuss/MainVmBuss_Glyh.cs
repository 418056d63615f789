/*
 * Carries a bidder file through upgrade on open, loading, reuse of values from a reference
 * package, saving of edits, import from a given XmlDocument into project fields and Word
 * documents, and post-upgrade updates. Almost all work is passed to the static managers, to the
 * singleton ProjectFileManager.Instance and to the WordEditViewModel got from
 * ViewModelExtensions.GetVM. The BidderFileInfo passed to each override is the state they share,
 * though ReadProjectDataFormFile reads ProjectFileManager.CurrentBidderFileInfo instead. Wherever
 * Word documents are switched, the bidder file's Word template list is reloaded first, and the
 * data XML or all Word content is refreshed after the last document.
 */
using Caliburn.Micro;
using FileVerification.Business.DataManager;
using FileVerification.Business.Interface;
using FileVerification.Business.ProjectReuse;
using FileVerification.Business.TxFileUpdate.Glyh;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;

namespace FileVerification.WPF.Bid.ViewModel.Areas.Pelleno.VmBuss
{
    public class MainVmBuss_Glyh : MainVmBussBase
    {
        public MainVmBuss_Glyh(IWindowManager windowManager, IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        {
        }

        #region 投标人文件编制
        public override bool UpdateFile(BidderFileInfo prjFileInfo)
        {
            // Only UpdateType.VersionUpdate is handled: old archives are upgraded before the
            // bidder data is read again, so the reread sees the upgraded files. Any other update
            // type does nothing and returns false.
            if (prjFileInfo.UpdateType == UpdateType.VersionUpdate)
            {
                this.UpgradeOldArchives(prjFileInfo);
                ProjectFileManager.Instance.ReadBidderData(prjFileInfo);
                return true;
            }
            return false;
        }

        public override void LoadData(BidderFileInfo bidderFile, bool isNewFile)
        {
            // Project numbers and tables are loaded before the table columns are set for editing,
            // and attachment data follows.
            ProjectInfoManager.LoadProjectNumberData(bidderFile);
            ProjectTableManager.LoadProjectTableData(bidderFile);
            ProjectTableManager.SetProjectTableColShowInEdit(bidderFile);
            ProjectFileManager.Instance.LoadAttachmentFileData(bidderFile);
            // Writes the in-memory XElementConfig to BaseDir with the fixed name 配置文件.xml,
            // replacing any file already there. BaseDir is joined by plain concatenation with a
            // backslash.
            bidderFile.XElementConfig.Save(bidderFile.BaseDir + "\\配置文件.xml");
            foreach (var prj in bidderFile.ProjectInfoList)
            {
                // Clears the change flag on every project info after loading, so values set during
                // loading are not counted as user edits.
                prj.IsValueChange = false;
            }
            var titleTable = bidderFile.ProjectTableList.FirstOrDefault(x => x.Bookmark == "标题");
            // The table with bookmark 标题 is always marked as needing a Word edit when it exists; a
            // missing one is ignored.
            if (titleTable != null && !titleTable.IsWordNeedEdit)
            {
                titleTable.IsWordNeedEdit = true;
            }
        }

        public override bool ReadProjectDataFormFile(out ThreadSafeObservableCollection<ProjectNumberInfo> prjInfos, out ThreadSafeObservableCollection<ProjectTable> tables, out string unzipDir, out string errorMsg)
        {
            // All four out values start empty, so every false return, such as a cancelled dialog,
            // still hands back empty collections and strings.
            unzipDir = string.Empty;
            errorMsg = string.Empty;
            prjInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>();
            tables = new ThreadSafeObservableCollection<ProjectTable>();

            ThreadSafeObservableCollection<ProjectNumberInfo> newPrjInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>();
            ThreadSafeObservableCollection<ProjectTable> newTables = new ThreadSafeObservableCollection<ProjectTable>();
            ThreadSafeObservableCollection<ValidateInfo> validates = new ThreadSafeObservableCollection<ValidateInfo>();
            ThreadSafeObservableCollection<SelectInfo> selectList = new ThreadSafeObservableCollection<SelectInfo>();

            //读值
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Filter = "参考项目文件(*.zip;*.xml)|*.zip;*.xml";
            if (ofd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                List<TableValidate> tableValidates = new List<TableValidate>();
                string filePath = ofd.FileName;
                if (File.Exists(filePath))
                {
                    // The extension is lowercased so that, for example, "REF.ZIP" takes the ".zip"
                    // branch.
                    string extendName = Path.GetExtension(filePath).ToLower();
                    //解压文件得到的xml文件路径
                    string newPrjFile = "";
                    string oldPrjSigFile = "";
                    string oldPrjFile = "";

                    // Each call unpacks into a new GUID-named folder under
                    // CacheFiles\TempReuseFile, so repeated imports never share files. The folder
                    // is returned through unzipDir.
                    var dirPath = AppDomain.CurrentDomain.BaseDirectory + @"\CacheFiles\TempReuseFile\" + Guid.NewGuid().ToString() + "\\";

                    if (ZipHelper.UnZipFiles(filePath, dirPath, false, ""))
                    {
                        unzipDir = dirPath;

                        var existedothers = false;
                        if (extendName == ".zip" || extendName == ".tszip")
                        {
                            //新文件 对应的标书配置文件
                            oldPrjFile = dirPath + "projectInfoConfig.xml";
                            // A package lacking projectInfoConfig.xml gets no version and is
                            // treated as missing data.
                            var configVersion = File.Exists(oldPrjFile) ? XmlHelper.GetXmlAttributeValue(XDocument.Load(oldPrjFile).Root, "Version") : null;
                            // For a package the reference counts as usable only when the Version
                            // attribute on the root of projectInfoConfig.xml equals "bid_config"
                            // or the text of TemplateFileType.BidConfig.
                            existedothers = configVersion == "bid_config" || configVersion == "bid_config" || configVersion == TemplateFileType.BidConfig.ToString();
                            // bidFiledata.xml is set only on the package path. It is the source
                            // for reloading values when no signature file was found.
                            newPrjFile = dirPath + "bidFiledata.xml";
                        }
                        else if (extendName == ".xml")
                        {
                            //是否存在串通投标数据包(签名数据文件)
                            oldPrjSigFile = Directory.Exists(dirPath + @"othersignfiles") ? Directory.GetFiles(dirPath + @"othersignfiles").FirstOrDefault(x => x.ToLower().EndsWith(".tbs")) : null;
                            //存在签名，说明源文件是存在对应的次数文件，可以进行比对
                            var sigData = string.IsNullOrEmpty(oldPrjSigFile) ? null : XDocument.Load(oldPrjSigFile).Element("SignData");
                            // For ".xml" input the first file in othersignfiles ending in ".tbs"
                            // is loaded; its SignData element must have a Mark attribute
                            // containing "bid_fwtx".
                            existedothers = sigData != null && XmlHelper.GetXmlAttributeValue(sigData, "Mark").Contains("bid_fwtx");
                        }

                        if (!existedothers)
                        {
                            errorMsg = "当前投标文件缺少次数文件相关数据，无法参考数据！";
                            // Returns false with a message, but unzipDir is already set at this
                            // point, so the caller still learns where the files were unpacked.
                            return false;
                        }
                        else
                        {
                            //复制源项目次数文件版本
                            oldPrjFile = Path.Combine(ConfigInfoManager.PrepareFileTemplateFile("bid_config", "", ProjectFileManager.CurrentBidderFileInfo.UpdateVersionInfo.CurrentUpdateVersion), "配置文件.xml");
                        }

                        if (!string.IsNullOrEmpty(oldPrjFile))
                        {
                            // Structure comes from the bid_config template 配置文件.xml prepared for
                            // the current update version. Infos and tables are built from it
                            // first, then filled with values from one of two sources.
                            var oldInfosDoc = ProjectReuseManager.ProjectInfosBuild(newPrjInfos, validates, oldPrjFile, "");
                            ProjectReuseManager.ProjectTablesBuild(newTables, validates, tableValidates, oldInfosDoc);

                            // A signature file takes precedence: its SignData is compared into
                            // infos and table fields. On the ".xml" path newPrjFile stays empty,
                            // so only this branch can supply values there.
                            if (!string.IsNullOrEmpty(oldPrjSigFile))
                            {
                                XDocument signDataDoc = XDocument.Load(oldPrjSigFile);
                                ProjectReuseManager.ProjectInfoCmpt(newPrjInfos, validates, signDataDoc);
                                ProjectReuseManager.ProjectTableFieldCmpt(newTables, signDataDoc, true);
                            }
                            else if (!string.IsNullOrEmpty(newPrjFile))
                            {
                                //重载
                                ProjectInfoManager.GetAllModel(newPrjFile, newPrjInfos);
                                ProjectInfoManager.GetProjectTableList(newPrjFile, newTables);
                            }
                            // Collects every T element in the template document whose IsSelected
                            // is 'true'. ToList never yields null, so the count check alone skips
                            // SelectListUpdate when nothing is selected.
                            var tableSelectList = oldInfosDoc.XPathSelectElements(@"//T[@IsSelected='true']").ToList();
                            if (tableSelectList != null && tableSelectList.Count > 0)
                            {
                                ProjectReuseManager.SelectListUpdate(selectList, tableSelectList);
                            }
                            //加载的参考文件
                            if (existedothers)
                            {
                                //界面显示的过滤掉不显示的项目信息
                                prjInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>(newPrjInfos.Where(x => !string.IsNullOrEmpty(x.Value) && x.Name != "串通投标数据包").ToList());
                                // Only infos with a non-empty Value and not named 串通投标数据包 are
                                // shown. Formatting acts on the same objects that newPrjInfos
                                // holds, since only the list is new.
                                foreach (var item in prjInfos)
                                {
                                    ProjectReuseManager.FormatProjectInfoValue(item);
                                }

                                // Keeps tables with at least one row, for example dropping a table
                                // whose TabRows is null or empty. Each kept row is preselected,
                                // linked back to its table through PrjTable, and each of its cell
                                // values is formatted.
                                tables = new ThreadSafeObservableCollection<ProjectTable>(newTables.Where(x => x.TabRows != null && x.TabRows.Count > 0).ToList());
                                foreach (var pt in tables)
                                {
                                    pt.IsShowSelect = true;
                                    foreach (var sri in pt.TabRows)
                                    {

                                        //默认选中
                                        sri.IsSelected = true;
                                        sri.PrjTable = pt;
                                        foreach (var spi in sri.TabRows.Values)
                                        {
                                            ProjectReuseManager.FormatProjectSpecializedInfoValue(spi);
                                        }
                                    }
                                }
                            }
                            else//非正式文件进行 域名称修改
                            {
                                var filePathFieldExcel = AppDomain.CurrentDomain.BaseDirectory + @"CacheFiles\次数文件\配置文件\域名称对应关系配置表.csv";
                                if (File.Exists(filePathFieldExcel))
                                {
                                    var sameFieldName = ProjectReuseManager.GetSameWordFieldName(prjInfos, newPrjInfos, filePathFieldExcel); //相同域名称
                                    ThreadSafeObservableCollection<ProjectTable> changeTabList = new ThreadSafeObservableCollection<ProjectTable>(JsonHelper.Deserialize<List<ProjectTable>>(JsonHelper.Serialize(ProjectFileManager.CurrentBidderFileInfo.ProjectTableList.ToList())));
                                    foreach (var table in changeTabList)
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
                                    ProjectReuseManager.ProjectTableMapperDic(tables, newTables, sameFieldName, changeTabList);
                                }
                            }
                        }
                        //加载对应表格数据
                        ProjectInfoManager.SetProjectInfoVisible(ProjectFileManager.CurrentBidderFileInfo, prjInfos);
                        // Returns true once visibility has been applied to the shown infos against
                        // the current bidder file.
                        return true;
                    }
                }
            }
            // Reached when the dialog is not confirmed, the chosen file no longer exists, or
            // unzipping fails.
            return false;
        }

        public override void SaveProjectInfo(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo, out List<string> editPrjInfoIds, out List<string> editTableIds)
        {
            editPrjInfoIds = new List<string>();
            editTableIds = new List<string>();
            //项目信息
            List<string> prjIds = prjFileInfo.SaveEditProjectNumberInfo(projectEditInfo.AllProjectNumberList);
            editPrjInfoIds.AddRange(prjIds);

            if (projectEditInfo.NeedReloadWordCatalogIds.Count > 0)
            {
                // The bidder file's template list is reloaded before the Word edit view model
                // loads the listed catalogs. Both are skipped when no catalog ids are pending.
                ProjectFileManager.Instance.ReloadWordTemplateList(prjFileInfo);
                ViewModelExtensions.GetVM<WordEditViewModel>(false).LoadWordTemplateList(projectEditInfo.NeedReloadWordCatalogIds);
            }

            List<string> tableids = SaveProjectTable(prjFileInfo, projectEditInfo);
            editPrjInfoIds.AddRange(tableids);
            // Only tables flagged IsValueChange are reported, each id once; two changed entries
            // with id "t1" give a single "t1".
            editTableIds.AddRange(projectEditInfo.AllProjectTableList.Where(x => x.IsValueChange).Select(x => x.Id).Distinct());
        }

        #region 投标文件复用界面中 保存方法
        //保存投标文件复用功能 保存项目信息数据和价格表格数据
        public override void SaveProjectReuseInfo(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo)
        {
            //项目信息
            prjFileInfo.SaveEditProjectNumberInfo(projectEditInfo.AllProjectNumberList);

            // Runs the same steps as SaveProjectInfo, saving infos, reloading Word templates when
            // needed and saving tables, but drops the returned ids.
            if (projectEditInfo.NeedReloadWordCatalogIds.Count > 0)
            {
                ProjectFileManager.Instance.ReloadWordTemplateList(prjFileInfo);
                ViewModelExtensions.GetVM<WordEditViewModel>(false).LoadWordTemplateList(projectEditInfo.NeedReloadWordCatalogIds);
            }
            //价格表格
            SaveProjectTable(prjFileInfo, projectEditInfo);
        }
        #endregion


        public override List<string> SaveProjectTable(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo, IList<ProjectTable> specTables = null)
        {
            // A non-null specTables replaces the edit info's table list, so a caller can save a
            // chosen subset; null falls back to AllProjectTableList.
            IList<ProjectTable> AllProjectTableList = specTables ?? projectEditInfo.AllProjectTableList;
            List<string> ids = new List<string>();
            prjFileInfo.SaveEditProjectTable(AllProjectTableList);
            return ids;
        }

        #region 获取招标文件包
        public static string GetZbXmlFile(string fileFolder)
        {
            // Looks only in the 集团电子标书 subfolder and returns "" when that folder is missing.
            if (Directory.Exists(fileFolder + @"\集团电子标书"))
            {
                foreach (var filePath in Directory.EnumerateFiles(fileFolder + @"\集团电子标书"))
                {
                    // The name is uppercased first, so "a_ext.xml" matches. A hit at index 0 is
                    // ignored, but a full path never starts with this text.
                    if (filePath.ToUpper().LastIndexOf("_EXT.XML") > 0)
                        return filePath;
                }
                // With no "_EXT.XML" file, the first ".xml" file in the folder is used, or null
                // when it holds none.
                return Directory.EnumerateFiles(fileFolder + @"\集团电子标书", "*.xml").FirstOrDefault();
            }
            else
                return "";
        }

        #endregion

        #region 串通投标签名
        public override void ImportTenderData(XmlDocument zbXml, BidderFileInfo currentPrjFile)
        {

            // Builds project infos from the given XmlDocument using the current file's validation
            // list. They are then copied into the bidder file by name.
            List<ProjectNumberInfo> zbPrjInfo = ProjectInfoManager.GetTenderFileInfo(zbXml, currentPrjFile.ValidateList);
            //开始项目编号开始修改
            if (currentPrjFile.ProjectInfoList == null)
                currentPrjFile.ProjectInfoList = new ThreadSafeObservableCollection<ProjectNumberInfo>();
            // Only entries whose Name also appears in the imported list change; when two imported
            // entries share a name, the first one's value wins.
            foreach (var bidInfo in currentPrjFile.ProjectInfoList)
            {
                var taskInfo = zbPrjInfo.FirstOrDefault(p => p.Name == bidInfo.Name);
                if (taskInfo != null)
                {
                    bidInfo.Value = taskInfo.Value;
                }
            }
            ProjectNumberInfo acceptPartnershipInfo = currentPrjFile.ProjectInfoList.FirstOrDefault(x => x.Name == "串通投标数据包");
            // When the bidder file does not accept consortium, the 串通投标数据包 entry is hidden and its
            // value cleared.
            if (acceptPartnershipInfo != null && !currentPrjFile.IsAcceptConsortium)
            {
                // A project info list without an entry named 串通投标数据包 is left as it is.
                acceptPartnershipInfo.IsHide = true;
                acceptPartnershipInfo.Value = "";
            }
            else if (acceptPartnershipInfo != null)
            {
                acceptPartnershipInfo.IsHide = false;
                //虚拟词条且有多行行数据时 则需要导入数据
                if (currentPrjFile.ProjectTableList.Any(x => x.Code == "sztb_vi_word" && x.TabRows != null && x.TabRows.Count > 1))
                {
                    // Shown again when consortium is accepted. Any sztb_vi_word table with more
                    // than one row sets "No", for example two rows; otherwise, including null
                    // rows, the value is "Yes".
                    acceptPartnershipInfo.Value = "No";
                }
                else
                {
                    acceptPartnershipInfo.Value = "Yes";
                }
            }
            // Stores the id attribute of the first Table element in the config whose Code is
            // "accept_server_file".
            currentPrjFile.AttachmentFileTableId = currentPrjFile.XElementConfig.Elements("Table").FirstOrDefault(t => t.Attribute("Code") != null && t.Attribute("Code").Value == "accept_server_file").Attribute("id").Value;
            var acceptConsortiumXml = zbXml.SelectSingleNode("//接受联合体");
            var prjPersonInfo = currentPrjFile.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "jstb_ck_bbqlht");
            if (acceptConsortiumXml != null && prjPersonInfo != null)
            {
                // Any text other than exactly "No" becomes "Yes", so "no" or an empty node both
                // give "Yes". The field is left alone when the node or the jstb_ck_bbqlht info is
                // missing.
                prjPersonInfo.Value = acceptConsortiumXml.InnerText == "No" ? "No" : "Yes";
            }

            //导入数据
            var projVm = ViewModelExtensions.GetVM<WordEditViewModel>(false);
            // The template list is reloaded before documents are enumerated, so the loop sees the
            // current DocumentUrl and link values.
            ProjectFileManager.Instance.ReloadWordTemplateList(currentPrjFile);
            // Grouping by DocumentUrl visits each distinct document once, however many template
            // configs point to it.
            foreach (var documentUrl in currentPrjFile.WordTemplateConfigList.GroupBy(x => x.DocumentUrl).Select(x => x.Key).ToList())
            {
                var dic = new Dictionary<string, string>();
                var list = currentPrjFile.WordTemplateConfigList.Where(x => !string.IsNullOrEmpty(x.TemplateLinkId) || !string.IsNullOrEmpty(x.TemplateLinkId2));
                foreach (var item in list)
                {
                    if (!string.IsNullOrEmpty(item.TemplateLinkId))
                    {
                        // TemplateLinkId wins over TemplateLinkId2. The key is the template
                        // bookmark, or BookMark when that is null, and the value is the template
                        // path under BaseDir. Dictionary.Add throws if two configs give the same
                        // key.
                        dic.Add(item.TemplateBookmark ?? item.BookMark, currentPrjFile.BaseDir + item.TemplateUrl);
                    }
                    else if (!string.IsNullOrEmpty(item.TemplateLinkId2))
                    {
                        dic.Add(item.TemplateBookmark2 ?? item.BookMark, currentPrjFile.BaseDir + item.TemplateUrl2);
                    }
                }
                // Each document is switched using the bookmark map plus the shared StaticObj
                // caches for text fields, check boxes, empty values, tables, disabled fields and
                // sync-editable fields.
                projVm.WordOperate.DynamicSwitchWord(currentPrjFile.BaseDir + documentUrl, currentPrjFile.ValidateList, dic, StaticObj.WordTextFieldValueCache, StaticObj.WordCheckBoxValueCache,
                        StaticObj.WordTextFieldEmptyValueCache, StaticObj.WordTableCache,
                        StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict
                        );

            }
            // The data XML is created only after every document has been switched.
            ProjectFileManager.Instance.CreateDataXml(currentPrjFile);
        }
        #endregion

        public override void AfterUpdate(BidderFileInfo prjFileInfo)
        {
            // Runs the 1.18 update only for configs at exactly "V4.8" whose must-update version is
            // below 1.18, as a decimal; 1.17 runs it, 1.18 does not.
            if (prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion == "V4.8" && prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 1.18M)
            {
                TxFileUpdate_Glyh.UpdateBidTx_2_9_1_18(prjFileInfo);
            }
        }

        /// <summary>
        /// 首次更新到4.8
        /// </summary>
        /// <param name="prjFileInfo"></param>
        public override void AfterUpdateDY(BidderFileInfo prjFileInfo)
        {
            // The shared 2.9 update and the Word switching run only when both SortIdxCompare
            // checks pass, one comparing "V4.8" with the current update version and the other the
            // config version with "V2.9".
            if (FormatHelper.SortIdxCompare("V4.8", prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion, false) && FormatHelper.SortIdxCompare(prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion, "V2.9", false))
            {
                //2.9-4.8版本的通用更新
                TxFileUpdate_Glyh.UpdateBidTx_2_9(prjFileInfo);
                // The view model is fetched and the template list reloaded after UpdateBidTx_2_9,
                // so the switching loop works on the updated template configs.
                var projVm = ViewModelExtensions.GetVM<WordEditViewModel>(false);
                ProjectFileManager.Instance.ReloadWordTemplateList(prjFileInfo);
                foreach (var documentUrl in prjFileInfo.WordTemplateConfigList.GroupBy(x => x.DocumentUrl).Select(x => x.Key).ToList())
                {
                    var dic = new Dictionary<string, string>();
                    var list = prjFileInfo.WordTemplateConfigList.Where(x => x.BookMark == "qlfDoc_target" && !string.IsNullOrEmpty(x.TemplateLinkId) || !string.IsNullOrEmpty(x.TemplateLinkId2));
                    foreach (var item in list)
                    {
                        if (!string.IsNullOrEmpty(item.TemplateLinkId))
                        {
                            dic.Add(item.TemplateBookmark ?? item.BookMark, prjFileInfo.BaseDir + item.TemplateUrl);
                        }
                        else if (!string.IsNullOrEmpty(item.TemplateLinkId2))
                        {
                            dic.Add(item.TemplateBookmark2 ?? item.BookMark, prjFileInfo.BaseDir + item.TemplateUrl2);
                        }
                    }
                    projVm.WordOperate.DynamicSwitchWord(prjFileInfo.BaseDir + documentUrl, prjFileInfo.ValidateList, dic, StaticObj.WordTextFieldValueCache, StaticObj.WordCheckBoxValueCache,
                            StaticObj.WordTextFieldEmptyValueCache, StaticObj.WordTableCache,
                            StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict
                            );
                }
                // All Word content is updated once, after the loop has switched every distinct
                // document.
                projVm.UpdateAllWord();
            }
            // Repeats the check from AfterUpdate, so this method also applies the 1.18 update on
            // its own, whether or not the 2.9 block ran.
            if (prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion == "V4.8" && prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 1.18M)
            {
                TxFileUpdate_Glyh.UpdateBidTx_2_9_1_18(prjFileInfo);
            }
        }

        #endregion
    }
}
