/*
 * Implements this area's bid-side business hooks as overrides of MainVmBussBase. Loading reads
 * project numbers, tables and attachments into a BidderFileInfo, saves its config and clears the
 * change flags. Reading reuse data unzips a chosen package, builds infos and tables from the
 * template config, and merges in values from the package. Saving writes the edits into the
 * BidderFileInfo and keeps linked values in step between the 投标文件封面 table, the 生产厂商 and 更多信息
 * tables, and the project info list. The other methods import tender XML, unzip template packages,
 * and run upgrade scripts gated by version.
 */
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Security;
using Caliburn.Micro;
using Ciac.EbidFile;
using ClientDLL;
using FileVerification.Business;
using FileVerification.Business.DataManager;
using FileVerification.Business.Interface;
using FileVerification.Business.ProjectReuse;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;
using Microsoft.JScript;
using Newtonsoft.Json;
using DragDropEffects = System.Windows.DragDropEffects;
using DragEventArgs = System.Windows.DragEventArgs;
using MessageBox = System.Windows.MessageBox;
using OpenFileDialog = System.Windows.Forms.OpenFileDialog;
using FolderBrowserDialog = System.Windows.Forms.FolderBrowserDialog;
using DialogResult = System.Windows.Forms.DialogResult;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using System;

namespace FileVerification.WPF.Bid.ViewModel.Areas.Sl.VmBuss
{
    /// <summary>
    /// Holds no state of its own. Every method works on the BidderFileInfo or ProjectEditInfo it is
    /// given, or on ProjectFileManager.CurrentBidderFileInfo, or on view models fetched through
    /// ViewModelExtensions.GetVM, so the results depend on what those shared objects hold at call
    /// time.
    /// </summary>
    public class MainVmBuss_Sl : MainVmBussBase
    {
        public MainVmBuss_Sl(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(windowManager, messageBoxService)
        { }

        /// <summary>
        /// Handles only UpdateType.VersionUpdate. For any other update type it returns false and
        /// leaves the file untouched.
        /// </summary>
        public override bool UpdateFile(BidderFileInfo prjFileInfo)
        {
            if (prjFileInfo.UpdateType == UpdateType.VersionUpdate)
            {
                // The archives are upgraded before ReadBidderData runs, so the data is read from
                // the upgraded content rather than the old layout.
                UpgradeOldArchives(prjFileInfo);
                ProjectFileManager.Instance.ReadBidderData(prjFileInfo);

                return true;
            }
            return false;
        }

        /// <summary>
        /// The load order is project numbers, then tables, then column visibility, then
        /// attachments. SetLockValue comes last, so the config it saves and the flags it clears
        /// cover everything loaded before it.
        /// </summary>
        public override void LoadData(BidderFileInfo bidderFile, bool isNewFile)
        {
            ProjectInfoManager.LoadProjectNumberData(bidderFile);

            ProjectTableManager.LoadProjectTableData(bidderFile);
            // Runs after LoadProjectTableData, so it acts on the tables that were just loaded into
            // bidderFile.
            ProjectTableManager.SetProjectTableColShowInEdit(bidderFile);

            ProjectFileManager.Instance.LoadAttachmentFileData(bidderFile);

            SetLockValue(bidderFile);
        }

        /// <summary>
        /// Writes the in-memory XElementConfig to disk and then marks every loaded project info as
        /// unchanged. Later sync code, such as SwitcherSave, only propagates entries whose
        /// IsValueChange is true, so freshly loaded values are not mistaken for edits.
        /// </summary>
        private void SetLockValue(BidderFileInfo bidderFile)
        {
            // The path is built by plain string concatenation, so BaseDir must already end with a
            // directory separator for the file to land inside that folder.
            bidderFile.XElementConfig.Save(bidderFile.BaseDir + Const.Config_fileName);

            bidderFile.ProjectInfoList.ForEach(p => p.IsValueChange = false);
        }

        /// <summary>
        /// 从文件加载标段信息【暂时只用于投标】
        /// </summary>
        /// <param name="prjInfos">标段信息集合</param>
        /// <param name="tables">表格信息集合</param>
        /// <param name="unzipDir"></param>
        /// <param name="errorMsg"></param>
        public override bool ReadProjectDataFormFile(out ThreadSafeObservableCollection<ProjectNumberInfo> prjInfos, out ThreadSafeObservableCollection<ProjectTable> tables, out string unzipDir, out string errorMsg)
        {
            // All four out values are set up front. When the user cancels, the file is missing or
            // the unzip fails, the method returns false with empty collections and an empty
            // unzipDir.
            unzipDir = string.Empty;
            errorMsg = string.Empty;
            prjInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>();
            tables = new ThreadSafeObservableCollection<ProjectTable>();
            // The temporary collections receive everything the builders produce. Only filtered
            // copies of them are handed out through prjInfos and tables.
            var tempPrjInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>();
            var tempTables = new ThreadSafeObservableCollection<ProjectTable>();
            var validateInfos = new ThreadSafeObservableCollection<ValidateInfo>();
            var selectInfos = new ThreadSafeObservableCollection<SelectInfo>();
            // The dialog only offers *.zxtb. The extension checks below also accept
            // Const.bidFileExtension and Const.bidFileHxExtension.
            OpenFileDialog ofd = new OpenFileDialog
            {
                Filter = "投标文件(*.zxtb)|*.zxtb",
            };

            // 打开文件
            if (ofd.ShowDialog() == DialogResult.OK)
            {
                // Receives the table validation entries produced by ProjectTablesBuild.
                List<TableValidate> dataValidates = new List<TableValidate>();
                var filepath = ofd.FileName;
                if (File.Exists(filepath))
                {
                    // The extension is lower-cased before it is compared with the extension
                    // constants below.
                    string extension = Path.GetExtension(filepath).ToLower();
                    // Which of these three paths gets filled depends on the extension branch. A
                    // non-empty hxFile later selects the package-merge step, and a non-empty
                    // originalXmlPath selects the SectionInfo.xml step.
                    var xmlPath = "";
                    var originalXmlPath = "";
                    var hxFile = "";
                    //解压目录
                    var zipTempUnZipDir = AppDomain.CurrentDomain.BaseDirectory + AppSetting.TempBidOldmoneyFolderName + "\\" + Guid.NewGuid().ToString() + "\\";

                    //解压文件到指定目录
                    if (ZipHelper.UnZipFiles(filepath, zipTempUnZipDir))
                    {
                        // unzipDir is assigned as soon as extraction succeeds. The not-standard
                        // failure below therefore still returns false with this directory set.
                        unzipDir = zipTempUnZipDir;

                        // Any extension that matches neither branch leaves this false, and the
                        // method then fails with the not-standard message.
                        bool isEStandard = false;
                        // For these two extensions, the root of the extracted config must carry a
                        // version attribute exactly equal to Const.sectionBidInfo_version followed
                        // by the enum member name EStandard.
                        if (extension == Const.bidFileExtension || extension == Const.bidFileHxExtension)
                        {
                            xmlPath = zipTempUnZipDir + Const.config_fileName;
                            isEStandard = XmlHelper.GetXmlAttributeValue(XDocument.Load(xmlPath).Root, Const.versin) == Const.sectionBidInfo_version + TemplateFileType.EStandard;
                            originalXmlPath = zipTempUnZipDir + "\\SectionInfo.xml";
                        }
                        //Ciac文件支持回列信息
                        else if (extension == Const.tbFileExtension_zxtb)
                        {
                            // A file with the zxtb extension keeps its data under ProjectData. The
                            // first file whose lower-cased name ends with project_data.xml is
                            // used. A missing folder or file leaves hxFile null, and the file
                            // is then not treated as the standard type.
                            hxFile = Directory.Exists(zipTempUnZipDir + "\\ProjectData") ? Directory.GetFiles(zipTempUnZipDir + "\\ProjectData").Where(p => p.ToLower().EndsWith("project_data.xml")).FirstOrDefault() : null;
                            // XDocument.Element only inspects the root element, so versionElement
                            // is non-null only when the root itself is named Const.e_version.
                            var versionElement = string.IsNullOrEmpty(hxFile) ? null : XDocument.Load(hxFile).Element(Const.e_version);
                            // TemplateFileType.EStandard.ToString() gives the member name
                            // "EStandard". The check passes when the Const.projectInfo_Url
                            // attribute contains that text anywhere.
                            isEStandard = versionElement != null && XmlHelper.GetXmlAttributeValue(versionElement, Const.projectInfo_Url).Contains(TemplateFileType.EStandard.ToString());
                        }

                        // Fails with an error message while unzipDir stays set. prjInfos and
                        // tables are still empty at this point.
                        if (!isEStandard)
                        {
                            errorMsg = "该文件不是蓝桥的投标文件";
                            return false;
                        }

                        // This block runs every time execution reaches it. It replaces xmlPath
                        // with the program's own template config, prepared for
                        // CurrentUpdateVersion of ProjectFileManager.CurrentBidderFileInfo, so the
                        // structure comes from that template and not from the package. That object
                        // must therefore be set before this method is called.
                        if (isEStandard)
                        {
                            xmlPath = Path.Combine(ConfigInfoManager.PrepareFileTemplateFile(Const.Config_fileName, "", ProjectFileManager.CurrentBidderFileInfo.UpdateVersionInfo.CurrentUpdateVersion), Const.Config_fileName);
                        }

                        if (!string.IsNullOrEmpty(xmlPath))
                        {
                            // ProjectInfosBuild fills tempPrjInfos and validateInfos and returns
                            // the parsed config. ProjectTablesBuild then reuses that same document
                            // to fill tempTables, so the two calls have to run in this order.
                            var xDoc = ProjectReuseManager.ProjectInfosBuild(tempPrjInfos, validateInfos, xmlPath);
                            ProjectReuseManager.ProjectTablesBuild(tempTables, validateInfos, dataValidates, xDoc);

                            //Ciac格式
                            if (!string.IsNullOrEmpty(hxFile))
                            {
                                // The values in the package's project_data.xml are merged into the
                                // infos and tables that were just built from the template.
                                var hxDoc = XDocument.Load(hxFile);
                                ProjectReuseManager.ProjectInfoCmpt(tempPrjInfos, validateInfos, hxDoc);
                                ProjectReuseManager.ProjectTableFieldCmpt(tempTables, hxDoc, true);
                            }
                            else if (!string.IsNullOrEmpty(originalXmlPath))
                            {
                                //投标现有文件支持部分标段信息和表格复用
                                ProjectInfoManager.GetAllModel(originalXmlPath, tempPrjInfos);
                                // Only the bidFileExtension and bidFileHxExtension branch sets
                                // originalXmlPath. In that case, infos and tables are also read
                                // from the extracted SectionInfo.xml.
                                ProjectInfoManager.GetProjectTableList(originalXmlPath, tempTables);
                            }

                            // The XPath is evaluated from the document node, so it matches at most
                            // the root element, and only when that root is named validateInfos.
                            var selectList = xDoc.XPathSelectElements("./validateInfos").ToList();
                            if (selectList != null && selectList.Count > 0)
                            {
                                ProjectReuseManager.SelectListUpdate(selectInfos, selectList);
                            }

                            //属性格式化
                            if (isEStandard)
                            {
                                // Drops infos with a null or empty Value, and always drops the
                                // 是否联合体投标 entry. ToList copies references, so the formatting below
                                // changes the same objects that tempPrjInfos holds.
                                prjInfos =  new ThreadSafeObservableCollection<ProjectNumberInfo>( tempPrjInfos.Where(p => !string.IsNullOrEmpty(p.Value) && p.Name != "是否联合体投标").ToList());

                                foreach (var item in prjInfos)
                                {
                                  ProjectReuseManager.FormatProjectInfoValue(item);
                                }

                                // Only tables with at least one row are offered for reuse. A table
                                // whose TabRows is null or empty is left out.
                                tables = new ThreadSafeObservableCollection<ProjectTable>( tempTables.Where(p => p.TabRows != null && p.TabRows.Count >0).ToList());

                                foreach (var item in tables)
                                {
                                    // Every kept table shows its selection column and every row
                                    // starts selected. Each row also gets a back-reference to its
                                    // table through PrjTable.
                                    item.IsShowSelect = true;
                                    foreach (var itemRow in item.TabRows)
                                    {
                                        itemRow.IsSelected = true;
                                        itemRow.PrjTable = item;
                                        // A row's TabRows is a dictionary of field entries. Each
                                        // field value is formatted individually.
                                        foreach (var itemField in itemRow.TabRows.Values)
                                        {
                                            ProjectReuseManager.FormatProjectSpecializedInfoValue(itemField);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                var dicPath = AppDomain.CurrentDomain.BaseDirectory + AppSetting.WordFieldSameWithOldPath;
                                if (File.Exists(dicPath))
                                {
                                    var sameFieldDic = ProjectReuseManager.GetSameWordFieldName(prjInfos, tempPrjInfos, dicPath);

                                    //克隆标段基础文件的标段表格 - 防止引用关系被修改
                                    var tempTableList = new ThreadSafeObservableCollection<ProjectTable>(JsonHelper.Deserialize<List<ProjectTable>>(
                                        JsonHelper.Serialize(ProjectFileManager.CurrentBidderFileInfo.ProjectTableList.ToList()))
                                    );
                                    foreach (var itemTable in tempTableList)
                                    {
                                        if (itemTable.TabRows != null)
                                        {
                                            itemTable.TabRows.Clear();
                                        }
                                        else
                                        {
                                            itemTable.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                                        }
                                    }
                                    ProjectReuseManager.ProjectTableMapperDic(tables, tempTables, sameFieldDic, tempTableList);
                                }
                            }
                        }

                        // 设置标段基础信息是否显示
                        ProjectInfoManager.SetProjectInfoVisible(ProjectFileManager.CurrentBidderFileInfo, prjInfos);

                        // Reached whenever extraction succeeded and the file passed the standard
                        // check, even if the filtering left both collections empty.
                        return true;
                    }
                }
            }

            // Returned when the dialog is cancelled, the chosen file no longer exists, or
            // ZipHelper.UnZipFiles reports failure.
            return false;
        }

        /// <summary>保存标段基础信息
        /// </summary>
        /// <param name="prjFileInfo"></param>
        /// <param name="projectEditInfo"></param>
        public override void SaveProjectInfo(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo, out List<string> editPrjInfoIds, out List<string> editTableIds)
        {
            // editPrjInfoIds collects the ids of project infos changed directly by the edit, plus
            // those changed indirectly by the table sync in SaveProjectTable. editTableIds
            // collects the ids of edited tables.
            editPrjInfoIds = new List<string>();
            editTableIds = new List<string>();

            // Project number info is saved before the tables. The table sync in SaveProjectTable
            // then reads and adjusts prjFileInfo.ProjectInfoList, which already holds these saved
            // values.
            var changePrjInfoIds = prjFileInfo.SaveEditProjectNumberInfo(projectEditInfo.AllProjectNumberList);
            editPrjInfoIds.AddRange(changePrjInfoIds);
               
            // The Word template list is reloaded only when some catalog ids were flagged. The
            // WordEditViewModel is then asked to reload just those catalogs.
            if(projectEditInfo.NeedReloadWordCatalogIds.Count > 0)
            {
                ProjectFileManager.Instance.ReloadWordTemplateList(prjFileInfo);
                ViewModelExtensions.GetVM<WordEditViewModel>().LoadWordTemplateList(projectEditInfo.NeedReloadWordCatalogIds);
            }

            // The ids returned here are project info ids changed as a side effect of saving the
            // tables, which is why they go into editPrjInfoIds. Because the id list is not
            // deduplicated, an id may appear twice.
            var changePrjTableIds = SaveProjectTable(prjFileInfo, projectEditInfo);
            editPrjInfoIds.AddRange(changePrjTableIds);

            // Evaluated after SaveProjectTable, so tables whose IsValueChange is still true at
            // that point are reported. Distinct collapses repeated ids into one.
            editTableIds.AddRange(projectEditInfo.AllProjectTableList.Where(p => p.IsValueChange).Select(p => p.Id).Distinct());
        }
    
        /// <summary>
        /// 保存开关信息
        /// </summary>
        /// <param name="prjFileInfo"></param> 
        /// <param name="projectEditInfo"></param>
        /// <param name="markId">是否为主页面保存: 首页：35436 更多信息：3834 标段信息：35464</param>
        public override void SwitcherSave(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo, string markId)
        {
            //主页面
            if (markId == "35436")
            {
                // Branch for markId 35436. Changed project infos are pushed out into table cells:
                // the cover table rows, and the 经办人 rows of the 生产厂商 and 更多信息 tables.
                var allTableList = projectEditInfo.AllProjectTableList;
                var allBidInfoList = projectEditInfo.AllProjectNumberList;
                // fzfs and ppsl stay empty unless the matching info was edited. An empty value
                // skips every step below that would otherwise write it.
                var fzfs = "";
                var ppsl = "";
                var fzfsInfo = allBidInfoList.FirstOrDefault(p => p.Name == "分组(标段)数量" && p.IsValueChange);
                if (fzfsInfo != null) { fzfs = fzfsInfo.Value; }
                var ppslInfo = allBidInfoList.FirstOrDefault(p => p.Name == "品牌数量" && p.IsValueChange);
                if (ppslInfo != null) { ppsl = ppslInfo.Value; }
                // A null table list skips all cell updates in this branch.
                if (allTableList != null)
                {
                    if (allTableList.Any(p => p.Name == "投标文件封面"))
                    {
                        // Each cover row is a dictionary of fields. The row's role is read from
                        // the 投标人账号名称(加密狗签章名称) field, and the value to sync lives in the
                        // 登录账号(程序管理员)姓名(职业资格证书编号) field of the same row.
                        foreach (var item in allTableList.First(p => p.Name == "投标文件封面").TabRows)
                        {
                            //投标人账号
                            if (item.TabRows.Values.Any(p => p.Name == "投标人账号名称(加密狗签章名称)" && p.Value == "投标人账号"))
                            {
                                var tbrzh = item.TabRows.Values.FirstOrDefault(p => p.Name == "登录账号(程序管理员)姓名(职业资格证书编号)");
                                if (tbrzh != null)
                                {
                                    var tbrzhB = allBidInfoList.FirstOrDefault(p => p.Name == "投标人账号" && p.IsValueChange);
                                    // The old value comes from prjFileInfo.ProjectInfoList, not
                                    // from the edit list. It is used to find and replace the
                                    // previous account text inside the cell.
                                    var oldTbrzh = prjFileInfo.ProjectInfoList.Where(p => p.Name == "投标人账号").Select(p => p.Value).FirstOrDefault();
                                    if (tbrzhB != null && tbrzhB.Value != tbrzh.Value + "(")
                                    {
                                        // If the cell contains the old account, only that part is
                                        // swapped. For example, old 123, cell 123(x), new 456
                                        // gives 456(x). Otherwise the whole cell becomes the new
                                        // value followed by "(", so an empty cell and new 456
                                        // gives 456(.
                                        if (!string.IsNullOrEmpty(oldTbrzh) && !string.IsNullOrEmpty(tbrzh.Value) && tbrzh.Value.Contains(oldTbrzh))
                                        { tbrzh.Value = tbrzh.Value.Replace(oldTbrzh, tbrzhB.Value); }
                                        else
                                        { tbrzh.Value = tbrzhB.Value + "("; }
                                    }
                                }
                            }
                            //投标人账号后5位
                            if (item.TabRows.Values.Any(p => p.Name == "投标人账号名称(加密狗签章名称)" && p.Value == "投标人账号后5位"))
                            {
                                var tbrzh2 = item.TabRows.Values.FirstOrDefault(p => p.Name == "登录账号(程序管理员)姓名(职业资格证书编号)");
                                if (tbrzh2 != null)
                                {
                                    // This info is matched by WordFieldName LHTTBR rather than by
                                    // Name.
                                    var tbrzh2B = allBidInfoList.FirstOrDefault(p => p.WordFieldName == "LHTTBR" && p.IsValueChange);
                                    var oldTbrzh2 = prjFileInfo.ProjectInfoList.Where(p => p.WordFieldName == "LHTTBR").Select(p => p.Value).FirstOrDefault();
                                    if (tbrzh2B != null && tbrzh2.Value != tbrzh2B.Value)
                                    {
                                        // Same replace-or-overwrite rule as the account row above,
                                        // except the fallback appends "," instead of "(". For
                                        // example, an empty cell and new value 12345 gives 12345,.
                                        if (!string.IsNullOrEmpty(oldTbrzh2) && !string.IsNullOrEmpty(tbrzh2.Value) && tbrzh2.Value.Contains(oldTbrzh2))
                                        { tbrzh2.Value = tbrzh2.Value.Replace(oldTbrzh2, tbrzh2B.Value); }
                                        else
                                        { tbrzh2.Value = tbrzh2B.Value + ","; }
                                    }
                                }
                            }
                            //经办人
                            if (!string.IsNullOrEmpty(fzfs))
                            {
                                if (item.TabRows.Values.Any(p => p.Name == "投标人账号名称(加密狗签章名称)" && p.Value == "经办人"))
                                {
                                    var jbr = item.TabRows.Values.FirstOrDefault(p => p.Name == "登录账号(程序管理员)姓名(职业资格证书编号)");
                                    if (jbr != null && jbr.Value != "　" + fzfs)
                                    { jbr.Value = "　" + fzfs; }
                                }
                            }
                            //联合体投标
                            if (item.TabRows.Values.Any(p => p.Name == "投标人账号名称(加密狗签章名称)" && (p.Value == "联合体投标" || p.Value == "投标人变更")))
                            {
                                // Rows marked 联合体投标 or 投标人变更 both take the 联合体投标 info value
                                // verbatim, with no prefix or suffix.
                                var lhtt = item.TabRows.Values.FirstOrDefault(p => p.Name == "登录账号(程序管理员)姓名(职业资格证书编号)");
                                if (lhtt != null)
                                {
                                    var lhttB = allBidInfoList.FirstOrDefault(p => p.Name == "联合体投标" && p.IsValueChange);
                                    if (lhttB != null && lhtt.Value != lhttB.Value)
                                    { lhtt.Value = lhttB.Value; }
                                }
                            }
                        }
                    }
                    //生产厂商
                    var sccs = allTableList.FirstOrDefault(p => p.Name == "生产厂商");
                    // Only the first 生产厂商 row whose 产品(按标段采购、分类采购)名称 field reads 经办人 is updated.
                    // Unlike the cover cell, these cells get the plain value with no full-width
                    // space.
                    if (sccs != null)
                    {
                        var sccsRow = sccs.TabRows.FirstOrDefault(p => p.TabRows.Values.Any(y => y.Name == "产品(按标段采购、分类采购)名称" && y.Value == "经办人"));
                        if (sccsRow != null)
                        {
                            if (!string.IsNullOrEmpty(fzfs))
                            {
                                var ysl = sccsRow.TabRows.Values.FirstOrDefault(p => p.Name == "预算量(按标段采购、分类采购)");
                                if (ysl != null && ysl.Value != fzfs)
                                { ysl.Value = fzfs; }
                            }
                            if (!string.IsNullOrEmpty(ppsl))
                            {
                                var sccssl = sccsRow.TabRows.Values.FirstOrDefault(p => p.Name == "生产厂商数量");
                                if (sccssl != null && sccssl.Value != ppsl)
                                { sccssl.Value = ppsl; }
                            }
                        }
                    }
                    //更多信息
                    var gdxx = allTableList.FirstOrDefault(p => p.Name == "更多信息");
                    // Same update as for 生产厂商, but the row is found through the 品牌(投标产品)名称 field.
                    if (gdxx != null)
                    {
                        var gdxxRow = gdxx.TabRows.FirstOrDefault(p => p.TabRows.Values.Any(y => y.Name == "品牌(投标产品)名称" && y.Value == "经办人"));
                        if (gdxxRow != null)
                        {
                            if (!string.IsNullOrEmpty(fzfs))
                            {
                                var ysl = gdxxRow.TabRows.Values.FirstOrDefault(p => p.Name == "预算量(按标段采购、分类采购)");
                                if (ysl != null && ysl.Value != fzfs)
                                { ysl.Value = fzfs; }
                            }
                            if (!string.IsNullOrEmpty(ppsl))
                            {
                                var sccssl = gdxxRow.TabRows.Values.FirstOrDefault(p => p.Name == "生产厂商数量");
                                if (sccssl != null && sccssl.Value != ppsl)
                                { sccssl.Value = ppsl; }
                            }
                        }
                    }
                }
            }//更多信息
            else if (markId == "3834")
            {
                // Branch for markId 3834, which runs the sync the other way. Cover cells whose
                // IsValueChange is true are copied back into project infos, and the 经办人 value also
                // flows on into the 生产厂商 and 更多信息 rows.
                var allTableList = projectEditInfo.AllProjectTableList;
                var allBidInfoList = projectEditInfo.AllProjectNumberList;
                if (allTableList != null)
                { 
                    if (allTableList.Any(p => p.Name == "投标文件封面"))
                    {
                        foreach (var item in allTableList.First(p => p.Name == "投标文件封面").TabRows)
                        {
                            //投标人账号
                            if (item.TabRows.Values.Any(p => p.Name == "投标人账号名称(加密狗签章名称)" && p.Value == "投标人账号"))
                            { 
                                if(item.TabRows.Values.Any(p => p.Name == "登录账号(程序管理员)姓名(职业资格证书编号)" && p.IsValueChange))
                                { 
                                    // The cell text goes through Helper.ReplaceChinesesWithSpace
                                    // and Trim before parsing. The result is only used when
                                    // int.TryParse accepts it, so text with leftover symbols, or a
                                    // number beyond the int range such as 12345678901, leaves the
                                    // info untouched.
                                    var tbrzh = FileVerification.Common.Helper.ReplaceChinesesWithSpace(item.TabRows.Values.Where(p => p.Name == "登录账号(程序管理员)姓名(职业资格证书编号)").Select(p=>p.Value).FirstOrDefault()).Trim();
                                    int tbrzhNum;
                                    // The parsed number itself is not used. The parse only gates
                                    // the copy of the string into the info.
                                    if (int.TryParse(tbrzh, out tbrzhNum)){
                                           var tbrzhB = allBidInfoList.FirstOrDefault(p => p.Name == "投标人账号");
                                           if (tbrzhB != null && tbrzhB.Value != tbrzh)
                                           {
                                                tbrzhB.Value = tbrzh;
                                           }
                                    }
                                }
                            }
                            //投标人账号后5位
                            if (item.TabRows.Values.Any(p => p.Name == "投标人账号名称(加密狗签章名称)" && p.Value == "投标人账号后5位"))
                            {
                                if (item.TabRows.Values.Any(p => p.Name == "登录账号(程序管理员)姓名(职业资格证书编号)" && p.IsValueChange))
                                {
                                    // Same numeric gate as the account row. Here the target info
                                    // is the one with WordFieldName LHTTBR.
                                    var tbrzh2 = FileVerification.Common.Helper.ReplaceChinesesWithSpace(item.TabRows.Values.Where(p => p.Name == "登录账号(程序管理员)姓名(职业资格证书编号)").Select(p => p.Value).FirstOrDefault()).Trim();
                                    int tbrzh2Num;
                                    if (int.TryParse(tbrzh2, out tbrzh2Num))
                                    {
                                        var tbrzh2B = allBidInfoList.FirstOrDefault(p => p.WordFieldName == "LHTTBR");
                                        if (tbrzh2B != null && tbrzh2B.Value != tbrzh2)
                                        {
                                            tbrzh2B.Value = tbrzh2.Trim();
                                        }
                                    }
                                }
                            }
                            //经办人
                            if (item.TabRows.Values.Any(p => p.Name == "投标人账号名称(加密狗签章名称)" && p.Value == "经办人"))
                            {
                                if (item.TabRows.Values.Any(p => p.Name == "登录账号(程序管理员)姓名(职业资格证书编号)" && p.IsValueChange))
                                {
                                    var jbr = item.TabRows.Values.Where(p => p.Name == "登录账号(程序管理员)姓名(职业资格证书编号)").Select(p => p.Value.Replace("　", "")).FirstOrDefault();
                                    var fzfsB = allBidInfoList.FirstOrDefault(p => p.Name == "分组(标段)数量");
                                    if (fzfsB != null && fzfsB.Value != jbr)
                                    {
                                        fzfsB.Value = jbr;
                                    }
                                    var sccs = allTableList.FirstOrDefault(p => p.Name == "生产厂商");
                                    if (sccs != null)
                                    {
                                        var sccsRow = sccs.TabRows.FirstOrDefault(p => p.TabRows.Values.Any(y => y.Name == "产品(按标段采购、分类采购)名称" && y.Value == "经办人"));
                                        if (sccsRow != null)
                                        {
                                            var ysl = sccsRow.TabRows.Values.FirstOrDefault(p => p.Name == "预算量(按标段采购、分类采购)");
                                            if (ysl != null && ysl.Value != jbr)
                                            {
                                                ysl.Value = jbr;
                                            }
                                        }
                                    }
                                    // The sccs variable is reused to look up the 更多信息 table. Its
                                    // 经办人 row is found through the 品牌(投标产品)名称 field.
                                    sccs = allTableList.FirstOrDefault(p => p.Name == "更多信息");
                                    if (sccs != null)
                                    {
                                        var gdxxRow = sccs.TabRows.FirstOrDefault(p => p.TabRows.Values.Any(y => y.Name == "品牌(投标产品)名称" && y.Value == "经办人"));
                                        if (gdxxRow != null)
                                        {
                                            var ysl = gdxxRow.TabRows.Values.FirstOrDefault(p => p.Name == "预算量(按标段采购、分类采购)");
                                            if (ysl != null && ysl.Value != jbr)
                                            {
                                                ysl.Value = jbr;
                                            }
                                        }
                                    }
                                }
                            }
                            //联合体投标
                            if (item.TabRows.Values.Any(p => p.Name == "投标人账号名称(加密狗签章名称)" && (p.Value == "联合体投标" || p.Value == "投标人变更")))
                            {
                                if (item.TabRows.Values.Any(p => p.Name == "登录账号(程序管理员)姓名(职业资格证书编号)" && p.IsValueChange))
                                {
                                    // The cell value is copied into the 联合体投标 info verbatim, with
                                    // no trimming or parsing.
                                    var lhtt = item.TabRows.Values.Where(p => p.Name == "登录账号(程序管理员)姓名(职业资格证书编号)").Select(p => p.Value).FirstOrDefault();
                                    var lhttB = allBidInfoList.FirstOrDefault(p => p.Name == "联合体投标");
                                    if (lhttB != null && lhttB.Value != lhtt)
                                    {
                                        lhttB.Value = lhtt;
                                    }
                                }
                            }
                        }
                    }
                }
            }//标段信息
            else if (markId == "35464") { 
            
            // Branch for markId 35464. Only the first table named 生产厂商 or 更多信息, in list order, is
            // scanned. Its changed 经办人 row feeds 分组(标段)数量 and 品牌数量, and from there the cover 经办人
            // cell.
            var allTableList = projectEditInfo.AllProjectTableList;
            var allBidInfoList = projectEditInfo.AllProjectNumberList;
                if (allTableList != null)
                {
                    if (allTableList.Any(p => p.Name == "生产厂商" || p.Name == "更多信息"))
                    {
                        foreach (var item in allTableList.First(p => p.Name == "生产厂商" || p.Name == "更多信息").TabRows)
                        {
                            if (item.TabRows.Values.Any(p => (p.Name == "产品(按标段采购、分类采购)名称" || p.Name == "品牌(投标产品)名称") && p.Value == "经办人"))
                            { 
                                // The row is processed when either 预算量 or 生产厂商数量 is flagged as
                                // changed. Both values are then copied, even if only one of them
                                // was edited.
                                if (item.TabRows.Values.Any(p => (p.Name == "预算量(按标段采购、分类采购)" || p.Name == "生产厂商数量") && p.IsValueChange))
                                {
                                    // Full-width spaces are stripped from 预算量 before it is copied.
                                    // 生产厂商数量, read further down, is copied as it stands.
                                    var ysl = item.TabRows.Values.Where(p => p.Name == "预算量(按标段采购、分类采购)").Select(p => p.Value.Replace("　", "")).FirstOrDefault();
                                    var fzfsB = allBidInfoList.FirstOrDefault(p => p.Name == "分组(标段)数量");
                                    if (fzfsB != null && fzfsB.Value != ysl)
                                    {
                                        fzfsB.Value = ysl;
                                    }
                                    ysl = item.TabRows.Values.Where(p => p.Name == "生产厂商数量").Select(p => p.Value).FirstOrDefault();
                                    var ppslB = allBidInfoList.FirstOrDefault(p => p.Name == "品牌数量");
                                    if (ppslB != null && ppslB.Value != ysl)
                                    {
                                        ppslB.Value = ysl;
                                    }
                                    var tbwjfm = allTableList.FirstOrDefault(p => p.Name == "投标文件封面");
                                    if (tbwjfm != null)
                                    {
                                        var jbrRow = tbwjfm.TabRows.FirstOrDefault(p => p.TabRows.Values.Any(y => y.Name == "投标人账号名称(加密狗签章名称)" && y.Value == "经办人"));
                                        if (jbrRow != null)
                                        {
                                            var jbr = jbrRow.TabRows.Values.FirstOrDefault(p => p.Name == "登录账号(程序管理员)姓名(职业资格证书编号)");
                                            if (jbr != null && fzfsB != null && jbr.Value != "　" + fzfsB.Value)
                                            {
                                                jbr.Value = "　" + fzfsB.Value;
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
        /// 保存标段信息复用数据
        /// </summary>
        /// <param name="prjFileInfo"></param>
        /// <param name="projectEditInfo"></param>
        public override void SaveProjectReuseInfo(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo)
        {
            //保存复用为即时生效
            prjFileInfo.SaveEditProjectNumberInfo(projectEditInfo.AllProjectNumberList);
            // Follows the same order as SaveProjectInfo: numbers first, then the Word reload, then
            // the tables. The changed ids are not collected.
            if (projectEditInfo.NeedReloadWordCatalogIds.Count > 0)
            {
                ProjectFileManager.Instance.ReloadWordTemplateList(prjFileInfo);
                ViewModelExtensions.GetVM<WordEditViewModel>().LoadWordTemplateList(projectEditInfo.NeedReloadWordCatalogIds);
            }
            // The list of info ids returned by SaveProjectTable is discarded here.
            SaveProjectTable(prjFileInfo, projectEditInfo);
        }

        /// <summary>
        /// 保存标段表格信息，使用编辑数据
        /// </summary>
        /// <param name="prjFileInfo"> </param>
        /// <param name="projectEditInfo"></param>
        /// <param name="specTables">保存表格时，需要保存的标段表格数据集合（如果此处不为空，则优先使用这些数据来保存）</param>
        public override List<string> SaveProjectTable(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo, IList<ProjectTable> specTables = null)
        {
            // specTables takes precedence whenever it is non-null, even if it is empty. The chosen
            // list belongs to the caller and can grow further down when the 其他费用 state changes.
            var prjEditTableList = (specTables != null) ? specTables : projectEditInfo.AllProjectTableList;

            // Collects the ids of project infos this method changes while syncing tables into
            // infos. The list is returned to the caller.
            var changePrjInfoIds = new List<string>();

            // First save of the edited tables. The 其他费用 check and the sync blocks that follow read
            // prjFileInfo.ProjectTableList and ProjectInfoList.
            prjFileInfo.SaveEditProjectTable(prjEditTableList);

            var infoTableTemp = prjFileInfo.ProjectTableList;
            var allPrjInfoTemp = prjFileInfo.ProjectInfoList;
            // The 其他费用 table must exist in both the stored list and the edit list, or the check
            // below is skipped.
            var sJFZTableTemp = infoTableTemp.FirstOrDefault(p => p.Name == "其他费用");
            var editsSJFZTableTemp = prjEditTableList.FirstOrDefault(p => p.Name == "其他费用");
            var changeSJFZTableTemp = new List<string>();
            var IsSJFZ = false;
            if (sJFZTableTemp != null && editsSJFZTableTemp != null)
            {
                // A table counts as shown when any row has Field_1 equal to 是. The same test is
                // applied to the stored table and to the edited table.
                var sjfz_show = sJFZTableTemp.TabRows.Any(p => p.TabRows.ContainsKey("Field_1") && p.TabRows["Field_1"].Value == "是");
                var sjfz_show_edit = editsSJFZTableTemp.TabRows.Any(p => p.TabRows.ContainsKey("Field_1") && p.TabRows["Field_1"].Value == "是");
                var allPrjInfo_SJFZ = allPrjInfoTemp.FirstOrDefault(p => p.WordFieldName == "县级以下财政实际分支机构");
                if (allPrjInfo_SJFZ != null)
                {
                    // The info with WordFieldName 县级以下财政实际分支机构 is set from the edited table. For
                    // example, an edited row with Field_1 是 and the info at 否 sets the info to 是,
                    // records its id and sets IsSJFZ.
                    if (sjfz_show != sjfz_show_edit || allPrjInfo_SJFZ.Value != (sjfz_show_edit ? "是" : "否"))
                    {
                        allPrjInfo_SJFZ.Value = sjfz_show_edit ? "是" : "否";
                        changeSJFZTableTemp.Add(allPrjInfo_SJFZ.Id);
                        IsSJFZ = true;
                    }
                }
            }

            // Fetched once up front, because both the IsSJFZ block and the Word reload block at
            // the end use it.
            var xmjlProjectInfoViewModel = ViewModelExtensions.GetVM<ProjectInfoViewModel>(false);
            if (IsSJFZ)
            {
                // When the 其他费用 state changes, ClearProjectTableClearHide runs over the full edit
                // table list. Every other changed table not already in prjEditTableList, matched
                // by Id, is then added so the second save covers it.
                xmjlProjectInfoViewModel.ClearProjectTableClearHide(prjFileInfo, projectEditInfo.AllProjectTableList);
                //保存其他信息表格
                foreach (ProjectTable table in projectEditInfo.AllProjectTableList.Where(p => p.IsValueChange && !prjEditTableList.Any(y => y.Id == p.Id)).ToArray())
                {
                    // The filter is materialised with ToArray before this loop adds to
                    // prjEditTableList, so the loop is not enumerating a list that is growing.
                    prjEditTableList.Add(table);
                }
            }

            //保存表格数据
            prjFileInfo.SaveEditProjectTable(prjEditTableList);

            // This sync reads the stored tables and writes the stored infos, not the edit copies.
            // Each info it changes has IsValueChange reset and its id added to changePrjInfoIds.
            if (prjEditTableList.Any(p => p.Name == "投标文件封面" && p.IsValueChange))
            {
                foreach (var item in infoTableTemp.First(p => p.Name == "投标文件封面").TabRows)
                {
                    //投标人账号
                    if (item.TabRows.Values.Any(p => p.Name == "投标人账号名称(加密狗签章名称)" && p.Value == "投标人账号"))
                    {
                        if (item.TabRows.Values.Any(p => p.Name == "登录账号(程序管理员)姓名(职业资格证书编号)" && p.IsValueChange))
                        {
                            // Same numeric gate as in SwitcherSave. Text that does not parse as an
                            // int after ReplaceChinesesWithSpace and Trim leaves 投标人账号 unchanged.
                            var tbrzh = FileVerification.Common.Helper.ReplaceChinesesWithSpace(item.TabRows.Values.Where(p => p.Name == "登录账号(程序管理员)姓名(职业资格证书编号)").Select(p => p.Value).FirstOrDefault()).Trim();
                            int tbrzhNum;
                            if (int.TryParse(tbrzh, out tbrzhNum))
                            {
                                var tbrzhB = allPrjInfoTemp.FirstOrDefault(p => p.Name == "投标人账号");
                                if (tbrzhB != null && tbrzhB.Value != tbrzh)
                                {
                                    tbrzhB.Value = tbrzh;
                                    // The flag is cleared because the value was written straight
                                    // into the stored info from the saved table.
                                    tbrzhB.IsValueChange = false;
                                    changePrjInfoIds.Add(tbrzhB.Id);
                                }
                            }
                        }
                    }
                    // 投标人账号后5位
                    if (item.TabRows.Values.Any(p => p.Name == "投标人账号名称(加密狗签章名称)" && p.Value == "投标人账号后5位"))
                    {
                        if (item.TabRows.Values.Any(p => p.Name == "登录账号(程序管理员)姓名(职业资格证书编号)" && p.IsValueChange))
                        {
                            // This is the 后5位 row. A parsed value updates the info with
                            // WordFieldName LHTTBR.
                            var tbrzh2 = FileVerification.Common.Helper.ReplaceChinesesWithSpace(item.TabRows.Values.Where(p => p.Name == "登录账号(程序管理员)姓名(职业资格证书编号)").Select(p => p.Value).FirstOrDefault()).Trim();
                            int tbrzh2Num;
                            if (int.TryParse(tbrzh2, out tbrzh2Num))
                            {
                                var tbrzh2B = allPrjInfoTemp.FirstOrDefault(p => p.WordFieldName == "LHTTBR");
                                if (tbrzh2B != null && tbrzh2B.Value != tbrzh2)
                                {
                                    tbrzh2B.Value = tbrzh2.Trim();
                                    tbrzh2B.IsValueChange = false;
                                    changePrjInfoIds.Add(tbrzh2B.Id);
                                }
                            }
                        }
                    }
                    // 经办人
                    if (item.TabRows.Values.Any(p => p.Name == "投标人账号名称(加密狗签章名称)" && p.Value == "经办人"))
                    {
                        if (item.TabRows.Values.Any(p => p.Name == "登录账号(程序管理员)姓名(职业资格证书编号)" && p.IsValueChange))
                        {
                            var jbr = item.TabRows.Values.Where(p => p.Name == "登录账号(程序管理员)姓名(职业资格证书编号)").Select(p => p.Value.Replace("　", "")).FirstOrDefault();
                            var fzfsB = allPrjInfoTemp.FirstOrDefault(p => p.Name == "分组(标段)数量");
                            if (fzfsB != null && fzfsB.Value != jbr)
                            {
                                fzfsB.Value = jbr;
                                fzfsB.IsValueChange = false;
                                changePrjInfoIds.Add(fzfsB.Id);
                            }
                            var sccs = infoTableTemp.FirstOrDefault(p => p.Name == "生产厂商");
                            if (sccs != null)
                            {
                                var sccsRow = sccs.TabRows.FirstOrDefault(p => p.TabRows.Values.Any(y => y.Name == "产品(按标段采购、分类采购)名称" && y.Value == "经办人"));
                                if (sccsRow != null)
                                {
                                    var ysl = sccsRow.TabRows.Values.FirstOrDefault(p => p.Name == "预算量(按标段采购、分类采购)");
                                    if (ysl != null && ysl.Value != jbr)
                                    {
                                        ysl.Value = jbr;
                                    }
                                }
                            }
                            sccs = infoTableTemp.FirstOrDefault(p => p.Name == "更多信息");
                            if (sccs != null)
                            {
                                var gdxxRow = sccs.TabRows.FirstOrDefault(p => p.TabRows.Values.Any(y => y.Name == "品牌(投标产品)名称" && y.Value == "经办人"));
                                if (gdxxRow != null)
                                {
                                    var ysl = gdxxRow.TabRows.Values.FirstOrDefault(p => p.Name == "预算量(按标段采购、分类采购)");
                                    if (ysl != null && ysl.Value != jbr)
                                    {
                                        ysl.Value = jbr;
                                    }
                                }
                            }
                        }
                    }
                    // 联合体投标
                    if (item.TabRows.Values.Any(p => p.Name == "投标人账号名称(加密狗签章名称)" && (p.Value == "联合体投标" || p.Value == "投标人变更")))
                    {
                        if (item.TabRows.Values.Any(p => p.Name == "登录账号(程序管理员)姓名(职业资格证书编号)" && p.IsValueChange))
                        {
                            // The cell value is copied into 联合体投标 verbatim, with no numeric gate.
                            var lhtt = item.TabRows.Values.Where(p => p.Name == "登录账号(程序管理员)姓名(职业资格证书编号)").Select(p => p.Value).FirstOrDefault();
                            var lhttB = allPrjInfoTemp.FirstOrDefault(p => p.Name == "联合体投标");
                            if (lhttB != null && lhttB.Value != lhtt)
                            {
                                lhttB.Value = lhtt;
                                lhttB.IsValueChange = false;
                                changePrjInfoIds.Add(lhttB.Id);
                            }
                        }
                    }
                }
            }
            // Only the 更多信息 table is checked here. This differs from SwitcherSave's 35464 branch,
            // which takes whichever of 生产厂商 or 更多信息 comes first.
            if (prjEditTableList.Any(p => p.Name == "更多信息" && p.IsValueChange))
            {
                foreach (var item in infoTableTemp.First(p => p.Name == "更多信息").TabRows)
                {
                    if (item.TabRows.Values.Any(p => (p.Name == "产品(按标段采购、分类采购)名称" || p.Name == "品牌(投标产品)名称") && p.Value == "经办人"))
                    {
                        if (item.TabRows.Values.Any(p => (p.Name == "预算量(按标段采购、分类采购)" || p.Name == "生产厂商数量") && p.IsValueChange))
                        {
                            // 预算量 with full-width spaces stripped feeds 分组(标段)数量. The same
                            // variable is then reused for 生产厂商数量, which feeds 品牌数量 unchanged.
                            var fzfsWorkStation = item.TabRows.Values.Where(p => p.Name == "预算量(按标段采购、分类采购)").Select(p => p.Value.Replace("　", "")).FirstOrDefault();
                            var fzfsB = allPrjInfoTemp.FirstOrDefault(p => p.Name == "分组(标段)数量");
                            if (fzfsB != null && fzfsB.Value != fzfsWorkStation)
                            {
                                fzfsB.Value = fzfsWorkStation;
                                fzfsB.IsValueChange = false;
                                changePrjInfoIds.Add(fzfsB.Id);
                            }
                            fzfsWorkStation = item.TabRows.Values.Where(p => p.Name == "生产厂商数量").Select(p => p.Value).FirstOrDefault();
                            var zblbB = allPrjInfoTemp.FirstOrDefault(p => p.Name == "品牌数量");
                            if (zblbB != null && zblbB.Value != fzfsWorkStation)
                            {
                                zblbB.Value = fzfsWorkStation;
                                zblbB.IsValueChange = false;
                                changePrjInfoIds.Add(zblbB.Id);
                            }
                            var tbwjfm = infoTableTemp.FirstOrDefault(p => p.Name == "投标文件封面");
                            if (tbwjfm != null)
                            {
                                var jbrRow = tbwjfm.TabRows.FirstOrDefault(p => p.TabRows.Values.Any(y => y.Name == "投标人账号名称(加密狗签章名称)" && y.Value == "经办人"));
                                if (jbrRow != null)
                                {
                                    var jbr = jbrRow.TabRows.Values.FirstOrDefault(p => p.Name == "登录账号(程序管理员)姓名(职业资格证书编号)");
                                    if (jbr != null && fzfsB != null && jbr.Value != "　" + fzfsB.Value)
                                    {
                                        jbr.Value = "　" + fzfsB.Value;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Runs only when the 其他费用 state changed the 县级以下财政实际分支机构 info. The view model is
            // re-initialised, and the info's id is added to both NeedReloadWordCatalogIds lists,
            // each without duplicates.
            if (changeSJFZTableTemp.Count > 0)
            {
                xmjlProjectInfoViewModel.Init(xmjlProjectInfoViewModel.IsInWordPage, true);
                foreach (var changeId in changeSJFZTableTemp)
                {
                    if (!projectEditInfo.NeedReloadWordCatalogIds.Contains(changeId))
                    {
                        projectEditInfo.NeedReloadWordCatalogIds.Add(changeId);
                    }
                    if (!xmjlProjectInfoViewModel.ProjectEditInfo.NeedReloadWordCatalogIds.Contains(changeId))
                    {
                        xmjlProjectInfoViewModel.ProjectEditInfo.NeedReloadWordCatalogIds.Add(changeId);
                    }
                }
            }

            // An id can appear twice. For example, 分组(标段)数量 is added by both the cover block and
            // the 更多信息 block when each of them changes it.
            return changePrjInfoIds;
        }

        /// <summary>
        /// Looks in fileFolder\招标文件. It returns the first file whose upper-cased full path contains
        /// _RESULT after its first character, otherwise the first *.xml file. It returns "" when
        /// the folder is missing and null when the folder holds no xml.
        /// </summary>
        public static string GetZbXmlFile(string fileFolder)
        {
            if (Directory.Exists(fileFolder + "\\招标文件"))
            {
                foreach (var fileName in Directory.EnumerateFiles(fileFolder + "\\招标文件"))
                {
                    // The test runs on the full path, not just the file name, and covers files of
                    // any extension. A file such as x_result.xml matches, and so does any file if
                    // a folder in the path contains _RESULT.
                    if (fileName.ToUpper().LastIndexOf("_RESULT") > 0)
                    {
                        return fileName;
                    }
                }
                return Directory.EnumerateFiles(fileFolder + "\\招标文件", "*.xml").FirstOrDefault();
            }
            return "";
        }

        /// <summary>
        /// 标准导入招标数据
        /// </summary>
        /// <param name="zbXml"></param>
        public override void ImportTenderData(XmlDocument zbXml, BidderFileInfo currentPrjFile)
        {
            // GetTenderFileInfo extracts field values from the tender XML, using the file's
            // ValidateList.
            var result = ProjectInfoManager.GetTenderFileInfo(zbXml, currentPrjFile.ValidateList);

            // A null info list is replaced with an empty collection so the loops and lookups below
            // do not fail on it.
            if (currentPrjFile.ProjectInfoList == null) currentPrjFile.ProjectInfoList = new ThreadSafeObservableCollection<ProjectNumberInfo>();
            foreach (ProjectNumberInfo bidInfo in currentPrjFile.ProjectInfoList)
            {
                // Infos are matched by Name, and the first matching result wins. Infos with no
                // match keep their current value.
                var item = result.FirstOrDefault(p => p.Name == bidInfo.Name);
                if (item != null)
                {
                    bidInfo.Value = item.Value;
                }
            }

            // A missing consortium field is left as it is.
            var bizInfo = currentPrjFile.ProjectInfoList.FirstOrDefault(p => p.Name == "是否联合体投标");

            //接受联合体投标
            if (bizInfo != null && !currentPrjFile.IsAcceptConsortium)
            {
                // When the file does not accept consortium bids, the field is hidden and its value
                // cleared.
                bizInfo.IsHide = true;
                bizInfo.Value = "";
            }
            else if (bizInfo != null)
            {
                bizInfo.IsHide = false;

                // With consortium bids accepted, the value is Const.BooleanYes_ZB when the
                // TableScManufacturer table has more than one row. For example, 2 rows gives yes,
                // while 1 row, 0 rows or a null row list gives Const.BooleanNo_ZB.
                if (currentPrjFile.ProjectTableList.Any(p => p.Code == "TableScManufacturer" && p.TabRows != null && p.TabRows.Count > 1))
                {
                    bizInfo.Value = Const.BooleanYes_ZB;
                }
                else
                {
                    bizInfo.Value = Const.BooleanNo_ZB;
                }
            }

            //是否需要招标保证金
            var xmlTbbz = zbXml.SelectSingleNode(@"/Interface/ZB_FILE_INFO/ZB_IS_BOND_BID");
            // True only when the node exists and its text is exactly 1. Text such as 0 or " 1", or
            // a missing node, gives false.
            currentPrjFile.IsNeedTbbh = xmlTbbz != null && xmlTbbz.InnerText == "1";
            // The attachment table id is the TableId attribute of the first infoFields element in
            // XElementConfig whose Name attribute is 附件类.
            currentPrjFile.AttachmentFileTableId = currentPrjFile.XElementConfig.Elements("infoFields").FirstOrDefault(t => t.Attribute("Name") != null && t.Attribute("Name").Value == "附件类").Attribute("TableId").Value;
            var tbbz = currentPrjFile.ProjectInfoList.FirstOrDefault(p => p.WordFieldName == "是否需要投标保证金");
            if (tbbz != null)
            {
                // The info with WordFieldName 是否需要投标保证金 mirrors IsNeedTbbh, using the same yes and
                // no constants as the consortium field.
                tbbz.Value = currentPrjFile.IsNeedTbbh ? Const.BooleanYes_ZB : Const.BooleanNo_ZB;
            }

            // 动态切换Word目录及对应相关内容
            var wordEditViewModel = ViewModelExtensions.GetVM<WordEditViewModel>();
            // The template list is reloaded before grouping, so WordTemplateConfigList reflects
            // the values imported above.
            ProjectFileManager.Instance.ReloadWordTemplateList(currentPrjFile);
            // DynamicSwitchWord is called once per distinct DocumentUrl.
            foreach (var configUrl in currentPrjFile.WordTemplateConfigList.GroupBy(p => p.DocumentUrl).Select(p => p.Key).ToList())
            {
                var templateDict = new Dictionary<string, string>();
                // The dictionary is rebuilt for each document from the whole config list, not only
                // from the entries of that document.
                var configInfos = currentPrjFile.WordTemplateConfigList.Where(p => !string.IsNullOrEmpty(p.TemplateLinkId) || !string.IsNullOrEmpty(p.TemplateLinkId2));
                foreach (var configInfo in configInfos)
                {
                    if (!string.IsNullOrEmpty(configInfo.TemplateLinkId))
                    {
                        // The key is TemplateBookmark, falling back to BookMark when it is null.
                        // Dictionary.Add throws ArgumentException if two configs produce the same
                        // key.
                        templateDict.Add(configInfo.TemplateBookmark ?? configInfo.BookMark, currentPrjFile.BaseDir + configInfo.TemplateUrl);
                    }
                    else if (!string.IsNullOrEmpty(configInfo.TemplateLinkId2))
                    {
                        templateDict.Add(configInfo.TemplateBookmark2 ?? configInfo.BookMark, currentPrjFile.BaseDir + configInfo.TemplateUrl2);
                    }
                }
                // The shared StaticObj caches are passed in, so the Word switch reads and updates
                // the same field caches the rest of the program uses.
                wordEditViewModel.WordOperate.DynamicSwitchWord(currentPrjFile.BaseDir + configUrl, currentPrjFile.ValidateList, templateDict, 
                    StaticObj.WordTextFieldValueCache, StaticObj.WordCheckBoxValueCache, StaticObj.WordTextFieldEmptyValueCache, StaticObj.WordTableCache, 
                    StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict);
            }
            // The data XML is created last, after the infos and the Word documents reflect the
            // imported tender data.
            ProjectFileManager.Instance.CreateDataXml(currentPrjFile);
        }

        /// <summary>
        /// 软件更新后执行，版本迭代升级的脚本执行写在该方法里面
        /// </summary>
        public override void AfterUpdate(BidderFileInfo prjFileInfo)
        {
            //不大于4.67
            if (prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion <= 4.67M)
            {
                // Runs when CurrentMustUpdateVersion is at most 4.67 as a decimal. For example,
                // 4.67 runs the script and 4.68 does not. After it, the Word field text is
                // prepared and all Word content is refreshed, in that order.
                FileVerification.Business.TxFileUpdate.Sl.TxFileUpdate_Sl.UpdateBidTx_4_67(prjFileInfo);
                var wordViewModel = ViewModelExtensions.GetVM<WordEditViewModel>();
                wordViewModel.WordEditBuss.PrepareWordFieldText(prjFileInfo);
                wordViewModel.UpdateAllWord(true);
            }
        }

        /// <summary>
        /// 解析压缩包的Zip文件
        /// 这里需要根据文件版本，如果需要更新文件，需要将文件中的config进行匹配
        /// </summary>
        /// <returns>返回解压目录</returns>
        public override string UnZipBidTemplateFile(BidderFileInfo prjFileInfo, string zbFileVersion)
        {
            // The base path is the template folder joined with the TemplateFileType member name.
            var zipDir = AppDomain.CurrentDomain.BaseDirectory + AppSetting.TempTemplateFolderName + prjFileInfo.TemplateFileType.ToString();

            // The version is appended only when a config file for that exact version exists. With
            // version v, that file is the base path followed by v, "_" and Const.Config_fileName.
            if (File.Exists(zipDir + zbFileVersion + "_" + Const.Config_fileName))
            {
                zipDir += zbFileVersion;
            }
            //采用国标需要特殊处理
            if (FormatHelper.SortIdxCompare(zbFileVersion, "3.07.01", true) && prjFileInfo.ZbDocument != null)
            {
                // For versions accepted by the comparison, and when a tender document is loaded,
                // ZB_SEAL_TYPE 0 adds _Ukey. Otherwise IsNormalEditType adds _DuiXiang. A missing
                // node gives null through ?. and so never counts as 0.
                if (prjFileInfo.ZbDocument.SelectSingleNode(@"/Interface/ZB_FILE_INFO/ZB_SEAL_TYPE")?.InnerText == "0")
                {
                    zipDir += "_Ukey"; //Ukey电子标
                }
                else if (prjFileInfo.IsNormalEditType)
                {
                    zipDir += "_DuiXiang"; //对象电子标
                }
            }

            // The package is the final zipDir followed by "_" and Const.Config_fileName. When it
            // is missing, a CustomError is thrown naming that package.
            var zipFile = zipDir + "_" + Const.Config_fileName;
            if (!File.Exists(zipFile))
            {
                throw new CustomError("文件标准配置错误，标准包 没有找到文件：" + Path.GetFileNameWithoutExtension(zipFile) + "，无法使用该标准");
            }
            //解压文件到指定目录
            ZipHelper.UnZipFiles(zipFile, zipDir, true);

            // The package is extracted into zipDir itself, and the returned path ends with a
            // backslash so callers can append file names to it.
            return zipDir + "\\";
        }

        /// <summary>
        /// 软件更新后执行，动态标书更新执行脚本
        /// </summary>
        public override void AfterUpdateDY(BidderFileInfo prjFileInfo)
        {
            // The four checks are independent and run in order, so one call can apply several
            // upgrade scripts. The first three each refresh all Word content after their script.
            if (FormatHelper.SortIdxCompare("2.6.13", prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion, false) && FormatHelper.SortIdxCompare(prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion, "2.6.13", true))
            {
                FileVerification.Business.TxFileUpdate.Sl.TxFileUpdate_Sl.UpdateBidTx_4_7(prjFileInfo);
                ViewModelExtensions.GetVM<WordEditViewModel>().UpdateAllWord(true);
            }
            if (FormatHelper.SortIdxCompare("3.05.01", prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion, false) && FormatHelper.SortIdxCompare(prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion, "3.05.01",false))
            {
                FileVerification.Business.TxFileUpdate.Sl.TxFileUpdate_Sl.UpdateBidTx_4_13(prjFileInfo);
                ViewModelExtensions.GetVM<WordEditViewModel>().UpdateAllWord(true);
            }
            if (FormatHelper.SortIdxCompare("3.06.07", prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion, false) && FormatHelper.SortIdxCompare(prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion, "3.06.07", false))
            {
                // After this script, the Word template list is reloaded and each distinct document
                // gets a dynamic switch from the template links before the full Word refresh.
                FileVerification.Business.TxFileUpdate.Sl.TxFileUpdate_Sl.UpdateBidTx_4_15(prjFileInfo);
                var wordViewModel = ViewModelExtensions.GetVM<WordEditViewModel>();
                ProjectFileManager.Instance.ReloadWordTemplateList(prjFileInfo);
                foreach (var configUrl in prjFileInfo.WordTemplateConfigList.GroupBy(p=>p.DocumentUrl).Select(p => p.Key).ToList())
                {
                    var templateDict = new Dictionary<string, string>();
                    var configInfos = prjFileInfo.WordTemplateConfigList.Where(p => p.BookMark == "3.06.07" && !string.IsNullOrEmpty(p.TemplateLinkId) || !string.IsNullOrEmpty(p.TemplateLinkId2));
                    foreach (var configInfo in configInfos)
                    {
                        if (!string.IsNullOrEmpty(configInfo.TemplateLinkId))
                        {
                            templateDict.Add(configInfo.TemplateBookmark ?? configInfo.BookMark, prjFileInfo.BaseDir + configInfo.TemplateUrl);
                        }
                        else if (!string.IsNullOrEmpty(configInfo.TemplateLinkId2))
                        {
                            templateDict.Add(configInfo.TemplateBookmark2 ?? configInfo.BookMark, prjFileInfo.BaseDir + configInfo.TemplateUrl2);
                        }
                    }
                    wordViewModel.WordOperate.DynamicSwitchWord(prjFileInfo.BaseDir + configUrl, prjFileInfo.ValidateList, templateDict, 
                        StaticObj.WordTextFieldValueCache, StaticObj.WordCheckBoxValueCache, StaticObj.WordTextFieldEmptyValueCache, StaticObj.WordTableCache, 
                        StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict);
                }
                wordViewModel.UpdateAllWord(true);
            }
            // Requires ConfigUpdateVersion to equal the string 4.17 exactly and
            // CurrentMustUpdateVersion to be below 4.77. This script is not followed by a Word
            // refresh.
            if(prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion == "4.17" && prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 4.77M)
            {
                FileVerification.Business.TxFileUpdate.Sl.TxFileUpdate_Sl.UpdateBidTx_4_17_4_77(prjFileInfo);
            }
        }

        /// <summary>
        /// 软件更新前执行，动态标书更新执行脚本
        /// </summary>
        public override void BeforeUpdateDY(BidderFileInfo prjFileInfo, string zbVersion)
        {
            // When both comparisons hold, a CustomError that names zbVersion is thrown, and the
            // update does not proceed.
            if (FormatHelper.SortIdxCompare("3.07.01", prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion, false) && FormatHelper.SortIdxCompare(zbVersion, "3.07.01", true))
            {
                throw new CustomError("文件是3.7.1之后的版本，不能更新为"+ zbVersion + "版本。");
            }
        }
    }
}
