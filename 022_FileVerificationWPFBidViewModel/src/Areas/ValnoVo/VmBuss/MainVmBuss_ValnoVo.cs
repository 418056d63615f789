/*
 * Implements the ValnoVo bidder-file steps on top of MainVmBussBase: loading a bid file's info,
 * tables and attachments, upgrading old archives, reusing data from an earlier bid file the user
 * picks, saving edits, importing tender data and running version-dependent post-update steps. Most
 * methods read or write the BidderFileInfo passed in, while the reuse path works against
 * ProjectFileManager.CurrentBidderFileInfo. Saving keeps rows of the "控制工期要求表(一)" table and the
 * project info items "工期通用单位" and "缺口天数" in step. SaveProjectTable and the fill-page branch of
 * SwitcherSave copy changed cells into the info items, and the edit-page branch copies changed
 * items back into the cells. SaveProjectInfo and SaveProjectReuseInfo both save number info first,
 * reload Word templates when catalogs are flagged, then call SaveProjectTable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Caliburn.Micro;
using FileVerification.Business.DataManager;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using System.Xml.Linq;
using System.Xml.XPath;
using System.IO;
using FileVerification.Business.ProjectReuse;
using FileVerification.WPF.ViewModelBase;
using System.Windows.Forms;
using FileVerification.WPF.ViewModelBase.Buss;
using System.Xml;

namespace FileVerification.WPF.Bid.ViewModel.Areas.ValnoVo.VmBuss
{
    /// <summary>
    /// 投标文件制作业务类
    /// </summary>
    public class MainVmBuss_ValnoVo : MainVmBussBase
    {
        /// <summary>
        /// Both services go straight to the base class; this class keeps no fields of its own.
        /// </summary>
        public MainVmBuss_ValnoVo(IWindowManager windowManager, IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService) { }

        /// <summary>
        /// 执行文件更新
        /// </summary>
        /// <param name="prjFileInfo"></param>
        /// <returns>true,更新成功，false，不需要更新</returns>
        public override bool UpdateFile(BidderFileInfo prjFileInfo)
        {
            // Only a version update is handled; any other UpdateType returns false, telling the
            // caller nothing was changed.
            if (prjFileInfo.UpdateType == UpdateType.VersionUpdate)
            {
                // The archive is upgraded before the data is read back, so ReadBidderData sees the
                // upgraded content.
                UpgradeOldArchives(prjFileInfo, false);
                ProjectFileManager.Instance.ReadBidderData(prjFileInfo);

                return true;
            }

            return false;
        }
        /// <summary>
        /// 投标 新文件，或者打开文件
        /// </summary>
        /// <param name="isNewFile">true，新创建文件，false，打开文件</param>
        public override void LoadData(BidderFileInfo bidderFile, bool isNewFile)
        {
            //获取投标文件信息
            ProjectInfoManager.LoadProjectNumberData(bidderFile);
            //获取特殊内容表格数据
            ProjectTableManager.LoadProjectTableData(bidderFile);
            //设定编辑时 特殊内容表显示的列
            ProjectTableManager.SetProjectTableColShowInEdit(bidderFile);

            // Attachments load after info and tables, and SetIsSupplementTender runs last so it
            // reads the freshly loaded ProjectInfoList.
            ProjectFileManager.Instance.LoadAttachmentFileData(bidderFile);

            SetIsSupplementTender(bidderFile);
        }

        /// <summary>
        /// Derives IsSupplementTender from the "投标方式" info item, writes the config XML to
        /// LocalData.xml under BaseDir, then clears every item's change flag.
        /// </summary>
        private void SetIsSupplementTender(BidderFileInfo bidderFile)
        {
            var prjNumber = bidderFile.ProjectInfoList.FirstOrDefault(p => p.Name == "投标方式");
            if (prjNumber != null)
            {
                // The flag is true only for the exact value "是"; any other value, including empty,
                // gives false, and a missing item leaves the flag as it was.
                bidderFile.IsSupplementTender = prjNumber.Value == "是";
            }
            // The config is written whether or not the item was found; BaseDir is joined by plain
            // concatenation, so it is expected to end with a separator.
            bidderFile.XElementConfig.Save(bidderFile.BaseDir + "LocalData.xml");

            foreach (var projectNumber in bidderFile.ProjectInfoList)
            {
                //覆盖，载入时 不处理数据 导致状态为已修改
                projectNumber.IsValueChange = false;
            }
        }

        /// <summary>
        /// 2017-02-24 从投标文件重用
        /// </summary>
        /// <returns></returns>
        public override bool ReadProjectDataFormFile(out ThreadSafeObservableCollection<ProjectNumberInfo> prjInfos,
            out ThreadSafeObservableCollection<ProjectTable> tables,
            out string unzipDir,out string errorMsg)
        {
            // Every out parameter gets an empty value first, so each return path, including a
            // cancelled dialog, hands back non-null collections and strings.
            unzipDir = string.Empty;
            errorMsg = string.Empty;
            prjInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>();
            tables = new ThreadSafeObservableCollection<ProjectTable>();
            // These collect everything read from the chosen file; only a filtered or mapped subset
            // reaches prjInfos and tables at the end.
            ThreadSafeObservableCollection<ProjectNumberInfo> sameInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>();
            ThreadSafeObservableCollection<ProjectTable> sameTables = new ThreadSafeObservableCollection<ProjectTable>();
            ThreadSafeObservableCollection<ValidateInfo> validates = new ThreadSafeObservableCollection<ValidateInfo>();
            var optionList = new ThreadSafeObservableCollection<SelectInfo>();
            //选择投标文件
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "投标文件文件(*.rar,*.zip,*.7z,*.db)|*.rar;*.zip;*.7z;*.db";

            // A cancelled dialog skips all work and returns false with an empty errorMsg, so a
            // caller can tell a cancel from a format error.
            if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                List<TableValidate> tabelsTemp = new List<TableValidate>();
                var selectedFile = openFileDialog.FileName;
                if (File.Exists(selectedFile))
                {
                    // The lower-cased extension chooses how the unpacked content is read, so
                    // ".ZIP" and ".zip" are treated alike.
                    var extension = Path.GetExtension(selectedFile).ToLower();
                    var tenderXmlPath = "";
                    var oldSpecialDb = "";
                    var oldXmlDocPath = "";

                    // Each import unpacks into its own GUID-named folder under DocTemp, so
                    // repeated imports never share a folder; the path is handed back through
                    // unzipDir.
                    var outDir = AppDomain.CurrentDomain.BaseDirectory + "DocTemp\\" + Guid.NewGuid().ToString() + "\\";
                    //解压文件
                    if (ZipHelper.UnZipFiles(selectedFile, outDir,false))
                    {
                        unzipDir = outDir;

                        var isOldZgysFile = false;//是否是11版合格预审文件
                        var isOldFile = false;//是否是11版旧文件
                        // For ".rar" and ".zip" the file type comes from the MarkId attribute in
                        // the unpacked LocalData.xml; for ".db" and ".7z" it comes from the
                        // ProjectType attribute of the ZBDATAS root in the first .db file.
                        switch (extension)
                        {
                            //12版文件格式
                            case ".rar":
                            case ".zip":
                                oldXmlDocPath = outDir + "资料\\Config\\LocalData.xml";
                                var projectType = XmlHelper.GetXmlAttributeValue(XDocument.Load(oldXmlDocPath).Root, "MarkId");
                                isOldZgysFile = projectType == "SL-BIDL" + TemplateFileType.ValnoVo;
                                // Concatenating the enum uses its ToString form, so the expected
                                // MarkId is "SL-BIDL" followed by the member name.
                                isOldFile = projectType == "SL-BIDL" + TemplateFileType.Sl;
                                // oldSpecialDb is set only on this path and tenderXmlPath only on
                                // the ".db"/".7z" paths, which later decides where values are read
                                // from.
                                oldSpecialDb = outDir + "标段文件\\special.db";
                                break;
                            //11版文件格式
                            case ".db":
                                {
                                    // For .db and .7z files the tender data is the first .db file
                                    // at the top level of the unpacked folder; the file is rejected
                                    // as the wrong format if none is present.
                                    tenderXmlPath = Directory.GetFiles(outDir).Where(x => x.ToLower().EndsWith(".db")).FirstOrDefault();
                                    var eleRoot = tenderXmlPath == null ? null : XDocument.Load(tenderXmlPath).Element("ZBDATAS");
                                    // A ProjectType containing "预审文件" marks a ".db" file as
                                    // isOldZgysFile; a missing .db file or ZBDATAS root leaves the
                                    // flag false.
                                    isOldZgysFile = eleRoot != null && XmlHelper.GetXmlAttributeValue(eleRoot, "ProjectType").Contains("预审文件");
                                }
                                break;
                            case ".7z":
                                {
                                    tenderXmlPath = Directory.GetFiles(outDir).Where(x => x.ToLower().EndsWith(".db")).FirstOrDefault();
                                    var eleRoot = tenderXmlPath == null ? null : XDocument.Load(tenderXmlPath).Element("ZBDATAS");
                                    // For ".7z" the same ProjectType test sets isOldFile instead,
                                    // so the two formats go down different branches below.
                                    isOldFile = eleRoot != null && XmlHelper.GetXmlAttributeValue(eleRoot, "ProjectType").Contains("预审文件");
                                }
                                break;
                        }

                        // Any other extension leaves both flags false and ends here with this
                        // message.
                        if (!isOldZgysFile && !isOldFile)
                        {
                            errorMsg = "不符合该版本资格预审文件的投标文件格式！";
                            return false;
                        }

                        // The flags pick which installed template's LocalData.xml gives the field
                        // layout for the current update version; this replaces the path read above
                        // for ".rar"/".zip".
                        if (isOldZgysFile)
                        {
                            oldXmlDocPath = Path.Combine(ConfigInfoManager.PrepareFileTemplateFile("SL-ZGYS", "",
                           ProjectFileManager.CurrentBidderFileInfo.UpdateVersionInfo.CurrentUpdateVersion), "LocalData.xml");
                        }
                        else if (isOldFile)
                        {
                            oldXmlDocPath = Path.Combine(ConfigInfoManager.PrepareFileTemplateFile("SL-PBIDL" + (int)TemplateFileType.SlSmall, "",
                            ProjectFileManager.CurrentBidderFileInfo.UpdateVersionInfo.CurrentUpdateVersion), "LocalData.xml");
                        }

                        if (!string.IsNullOrEmpty(oldXmlDocPath))
                        {
                            //构建项目基础信息
                            var oldFile = ProjectReuseManager.ProjectInfosBuild(sameInfos, validates, oldXmlDocPath, "");
                            //构建项目基础表格
                            ProjectReuseManager.ProjectTablesBuild(sameTables, validates, tabelsTemp, oldFile);
                            // Values come from one of two sources: the tender XML for ".db"/".7z",
                            // or the unpacked special.db for ".rar"/".zip".
                            if (!string.IsNullOrEmpty(tenderXmlPath))
                            {
                                var tenderXmlDoc = XDocument.Load(tenderXmlPath);
                                ProjectReuseManager.ProjectInfoCmpt(sameInfos, validates, tenderXmlDoc);
                                ProjectReuseManager.ProjectTableFieldCmpt(sameTables, tenderXmlDoc, true);
                            }
                            else if (!string.IsNullOrEmpty(oldSpecialDb))
                            {
                                ProjectInfoManager.GetAllModel(oldSpecialDb, sameInfos);
                                ProjectInfoManager.GetProjectTableList(oldSpecialDb, sameTables);
                            }
                            // File entries under /Root/ProjectTableFile in the template are passed
                            // to SelectListUpdate when any exist.
                            var specialIds = oldFile.XPathSelectElements(@"/Root/ProjectTableFile/File").ToList();
                            if (specialIds != null && specialIds.Count > 0)
                            {
                                ProjectReuseManager.SelectListUpdate(optionList, specialIds);
                            }
                            // Only items with a value are kept and "是否允许联合体投标" is always dropped,
                            // so neither an empty field nor the joint-bid field is offered for
                            // reuse.
                            if (isOldFile)
                            {
                                prjInfos =
                                   new ThreadSafeObservableCollection<ProjectNumberInfo>(
                                       sameInfos.Where(
                                           p => !string.IsNullOrEmpty(p.Value) && p.Name != "是否允许联合体投标")
                                           .ToList());

                                foreach (var projectNumberInfo in prjInfos)
                                {
                                    ProjectReuseManager.FormatProjectInfoValue(projectNumberInfo);
                                }

                                // Only tables with at least one row are offered; a null TabRows is
                                // excluded as well.
                                tables =
                                   new ThreadSafeObservableCollection<ProjectTable>(
                                       sameTables.Where(
                                           p => p.TabRows != null && p.TabRows.Count > 0).ToList()
                                   );

                                //上传11版投标文件时 修正 根据查阅投标文件补充表格行 的IsSelect 状态
                                foreach (var prjTable in tables)
                                {
                                    // Each table shows its selection column and each row starts
                                    // selected, linked back to its table through PrjTable.
                                    prjTable.IsShowSelect = true;

                                    foreach (var projectSpecializedRow in prjTable.TabRows)
                                    {
                                        projectSpecializedRow.IsSelected = true;
                                        projectSpecializedRow.PrjTable = prjTable;

                                        // Every cell value is normalised by
                                        // FormatProjectSpecializedInfoValue before display.
                                        foreach (var prjTableField in projectSpecializedRow.TabRows.Values)
                                        {
                                            ProjectReuseManager.FormatProjectSpecializedInfoValue(prjTableField);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Mapping depends on Watermark.docx under 其他资料; when that file is
                                // absent, prjInfos and tables stay empty and the method still
                                // returns true.
                                var watermarkPath = AppDomain.CurrentDomain.BaseDirectory + @"其他资料\Watermark.docx";

                                if (File.Exists(watermarkPath))
                                {
                                    // GetSameWordFieldName receives the output prjInfos along with
                                    // the items read from the file and builds the field map used
                                    // for tables.
                                    var prjInfoDic = ProjectReuseManager.GetSameWordFieldName(prjInfos, sameInfos, watermarkPath);
                                    //构建特殊表格辅助对象

                                    var currentTables = new ThreadSafeObservableCollection<ProjectTable>(
                                        JsonHelper.Deserialize<List<ProjectTable>>(
                                            JsonHelper.Serialize(ProjectFileManager.CurrentBidderFileInfo.ProjectTableList.ToList())));

                                    // currentTables is built by a JSON round trip of the current
                                    // file's tables, so the new objects can have their rows
                                    // cleared without touching the open file; each copy ends with
                                    // an empty, non-null row list.
                                    foreach (var prjTable in currentTables)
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

                                    // tables is filled from the read tables, the field map and
                                    // these empty-row copies serving as layout.
                                    ProjectReuseManager.ProjectTableMapperDic(tables, sameTables, prjInfoDic, currentTables);
                                }
                            }
                        }
                        // Visibility is applied to the returned prjInfos against the current file
                        // on both the old-file and mapping paths.
                        ProjectInfoManager.SetProjectInfoVisible(ProjectFileManager.CurrentBidderFileInfo, prjInfos);
                        return true;
                    }
                }
            }
            // Reached when the dialog is cancelled, the file no longer exists or unpacking fails;
            // errorMsg stays empty in each case.
            return false;
        }

        /// <summary>
        /// 保存特殊内容表
        /// </summary>
        /// <param name="prjFileInfo"></param>
        /// <param name="projectEditInfo"></param>
        /// <param name="specTables">单独保存的表格内容</param>
        /// <returns></returns>
        public override List<string> SaveProjectTable(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo, IList<ProjectTable> specTables = null)
        {
            // When specTables is given only those tables are saved and checked; otherwise all
            // tables from projectEditInfo are used.
            var allPrjTables = specTables == null ? projectEditInfo.AllProjectTableList : specTables;
            var result = new List<string>();
            //保存修改内容
            prjFileInfo.SaveEditProjectTable(allPrjTables);

            // Rows are then read from the file's own ProjectTableList, so the copy below sees the
            // saved values.
            var controlTablesList = prjFileInfo.ProjectTableList;
            var prjInfos = prjFileInfo.ProjectInfoList;
            // Work is done only when "控制工期要求表(一)" is among the saved tables and flagged changed;
            // First then expects the file itself to hold that table.
            if (allPrjTables.Any(p => p.Name == "控制工期要求表(一)" && p.IsValueChange))
            {
                foreach (var controlRow in controlTablesList.First(p => p.Name == "控制工期要求表(一)").TabRows)
                {
                    // A row counts only when "*是否控制工期" is "是" or, ignoring case, "true".
                    if (controlRow.TabRows.Values.Any(p => p.Name == "*是否控制工期" &&
                        !string.IsNullOrEmpty(p.Value) && (p.Value == "是" || p.Value.ToLower() == "true")))
                    {
                        // The cell value is copied only when that cell changed and differs; for
                        // example cell "A" against item "B" sets the item to "A", clears its flag
                        // and adds its Id.
                        if (controlRow.TabRows.Values.Any(p => p.Name == "*工期通用单位" && p.IsValueChange))
                        {
                            var sourceInfo = prjInfos.FirstOrDefault(p => p.Name == "工期通用单位");
                            if (sourceInfo != null)
                            {
                                if (sourceInfo.Value != controlRow.TabRows.Values.Where(p => p.Name == "*工期通用单位").Select(p => p.Value).FirstOrDefault())
                                {
                                    sourceInfo.Value =
                                        controlRow.TabRows.Values.Where(p => p.Name == "*工期通用单位").Select(p => p.Value).FirstOrDefault();
                                    // Clearing IsValueChange marks the item as synced from the
                                    // table rather than edited, and the returned Id lets the
                                    // caller refresh it.
                                    sourceInfo.IsValueChange = false;
                                    result.Add(sourceInfo.Id);
                                }
                            }
                        }

                        // The same copy rule applies from the "*缺口天数" cell to the "缺口天数" item.
                        if (controlRow.TabRows.Values.Any(p => p.Name == "*缺口天数" && p.IsValueChange))
                        {
                            var source = prjInfos.FirstOrDefault(p => p.Name == "缺口天数");
                            if (source != null)
                            {
                                if (source.Value != controlRow.TabRows.Values.Where(p => p.Name == "*缺口天数").Select(p => p.Value).FirstOrDefault())
                                {
                                    source.Value =
                                        controlRow.TabRows.Values.Where(p => p.Name == "*缺口天数").Select(p => p.Value).FirstOrDefault();
                                    source.IsValueChange = false;
                                    result.Add(source.Id);
                                }
                            }
                        }
                    }
                }
            }
            // Each row that changes a value adds the Id, so several qualifying rows can add the
            // same Id.
            return result;
        }


        /// <summary>
        /// 保存项目信息及特殊内容表
        /// </summary>
        /// <param name="prjFileInfo"></param>
        /// <param name="projectEditInfo"></param>
        public override void SaveProjectInfo(BidderFileInfo prjFileInfo,
            ProjectEditInfo projectEditInfo,
            out List<string> editPrjInfoIds,
            out List<string> editTableIds
            )
        {
            // The out lists start empty and gather Ids from both the info save and the table save.
            editPrjInfoIds = new List<string>();
            editTableIds = new List<string>();

            //保存投标方基础信息
            var needUpdatePrjInfoIds = prjFileInfo.SaveEditProjectNumberInfo(projectEditInfo.AllProjectNumberList);
            editPrjInfoIds.AddRange(needUpdatePrjInfoIds);

            //重新加载
            if (projectEditInfo.NeedReloadWordCatalogIds.Count > 0)
            {
                // The template list is reloaded before the Word view model reloads the flagged
                // catalogs, so the view reads the refreshed list.
                ProjectFileManager.Instance.ReloadWordTemplateList(prjFileInfo);
                ViewModelExtensions.GetVM<WordEditViewModel>().LoadWordTemplateList(projectEditInfo.NeedReloadWordCatalogIds);
            }

            //保存特殊内容表
            var result = SaveProjectTable(prjFileInfo, projectEditInfo);

            //修改工期相关信息
            editPrjInfoIds.AddRange(result);
            // Table Ids come from every edited table with IsValueChange; Distinct removes repeats.
            editTableIds.AddRange(projectEditInfo.AllProjectTableList.Where(p => p.IsValueChange).Select(p => p.Id).Distinct());
        }

        /// <summary>
        /// 2017-04-26 
        /// </summary>
        /// <param name="prjFileInfo"></param>
        /// <param name="projectEditInfo"></param>
        /// <param name="markId"></param>
        public override void SwitcherSave(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo, string markId)
        {
            // The mark sets the direction: on this page changed info items flow into table cells,
            // on the fill page changed cells flow into info items.
            if (markId == "04_ProjectInfoEdit_VALNOVO")
            {
                var specTables = prjFileInfo.ProjectTableList;
                var projectInfos = prjFileInfo.ProjectInfoList;
                if (specTables != null)
                {
                    if (specTables.Any(item => item.Name == "控制工期要求表(一)"))
                    {
                        foreach (var row in specTables.First(item => item.Name == "控制工期要求表(一)").TabRows)
                        {
                            // Only rows whose "*是否控制工期" is "是" or "true" are synced.
                            var sourceDataField = row.TabRows.Values.FirstOrDefault(p => p.Name == "*是否控制工期" && !string.IsNullOrEmpty(p.Value) && (p.Value == "是" || p.Value.ToLower() == "true"));

                            if (sourceDataField != null)
                            {
                                var targetDataField1 = row.TabRows.Values.FirstOrDefault(p => p.Name == "*工期通用单位"); if (targetDataField1 != null)
                                {
                                    // A cell takes the item's value only when that item is flagged
                                    // changed; no change flag is touched here.
                                    var target = projectInfos.FirstOrDefault(p => p.Name == "工期通用单位" && p.IsValueChange); if (target != null)
                                    {
                                        if (targetDataField1.Value != target.Value)
                                            targetDataField1.Value = target.Value;
                                    }
                                }
                                var targetDataField2 = row.TabRows.Values.FirstOrDefault(p => p.Name == "*缺口天数"); if (targetDataField2 != null)
                                {
                                    var target = projectInfos.FirstOrDefault(p => p.Name == "缺口天数" && p.IsValueChange); if (target != null)
                                    {
                                        if (targetDataField2.Value != target.Value)
                                            targetDataField2.Value = target.Value;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            else if (markId == "01_ProjectInfoFill_VALNOVO")
            {
                var specTables = prjFileInfo.ProjectTableList;
                var projectInfos = prjFileInfo.ProjectInfoList;
                if (specTables != null)
                {
                    if (specTables.Any(item => item.Name == "控制工期要求表(一)"))
                    {
                        foreach (var row in specTables.First(item => item.Name == "控制工期要求表(一)").TabRows)
                        {
                            // Unlike SaveProjectTable, this branch copies without clearing
                            // IsValueChange and collects no Ids.
                            if (row.TabRows.Values.Any(p => p.Name == "*是否控制工期" && !string.IsNullOrEmpty(p.Value) && (p.Value == "是" || p.Value.ToLower() == "true")))
                            {
                                if (row.TabRows.Values.Any(p => p.Name == "*工期通用单位" && p.IsValueChange))
                                {
                                    var target = projectInfos.FirstOrDefault(p => p.Name == "工期通用单位");
                                    if (target != null)
                                    {
                                        if (target.Value != row.TabRows.Values.Where(p => p.Name == "*工期通用单位").Select(p => p.Value).FirstOrDefault())
                                            target.Value = row.TabRows.Values.Where(p => p.Name == "*工期通用单位").Select(p => p.Value).FirstOrDefault();
                                    }
                                }
                                if (row.TabRows.Values.Any(p => p.Name == "*缺口天数" && p.IsValueChange))
                                {
                                    var target = projectInfos.FirstOrDefault(p => p.Name == "缺口天数");
                                    if (target != null)
                                    {
                                        if (target.Value != row.TabRows.Values.Where(p => p.Name == "*缺口天数").Select(p => p.Value).FirstOrDefault())
                                            target.Value = row.TabRows.Values.Where(p => p.Name == "*缺口天数").Select(p => p.Value).FirstOrDefault();
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Follows the same save order as SaveProjectInfo, but the changed Ids from both steps are
        /// not passed back.
        /// </summary>
        public override void SaveProjectReuseInfo(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo)
        {
            prjFileInfo.SaveEditProjectNumberInfo(projectEditInfo.AllProjectNumberList);

            //重新加载
            if (projectEditInfo.NeedReloadWordCatalogIds.Count > 0)
            {
                ProjectFileManager.Instance.ReloadWordTemplateList(prjFileInfo);
                ViewModelExtensions.GetVM<WordEditViewModel>().LoadWordTemplateList(projectEditInfo.NeedReloadWordCatalogIds);
            }

            SaveProjectTable(prjFileInfo, projectEditInfo);
        }


        /// <summary>
        /// 当前投标文件 获取招标文件的config
        /// </summary>
        /// <param name="fileFolder">文件路径</param>
        /// <returns></returns>
        public static string GetZbXmlFile(string fileFolder)
        {
            // Under 资料\Config, the first enumerated file whose upper-cased path contains "PJLD"
            // after index 0 wins, else the first .db file or null; a missing folder gives "".
            if (Directory.Exists(fileFolder + "\\资料\\Config"))
            {
                foreach (var file in Directory.EnumerateFiles(fileFolder + "\\资料\\Config"))
                {
                    if (file.ToUpper().LastIndexOf("PJLD") > 0)
                        return file;
                }
                return Directory.EnumerateFiles(fileFolder + "\\资料\\Config", "*.db").FirstOrDefault();
            }

            return "";
        }

        public override void ImportTenderData(XmlDocument zbXml, BidderFileInfo currentPrjFile)
        {
            // Tender values are read from zbXml together with the file's ValidateList.
            var tenderInfos = ProjectInfoManager.GetTenderFileInfo(zbXml,currentPrjFile.ValidateList);
            if (currentPrjFile.ProjectInfoList == null)
                currentPrjFile.ProjectInfoList = new ThreadSafeObservableCollection<ProjectNumberInfo>();
            // Values are copied by name only: each existing item takes the first tender item with
            // the same Name, and unmatched tender items are not added.
            foreach (var bidInfo in currentPrjFile.ProjectInfoList)
            {
                var tenderInfo = tenderInfos.FirstOrDefault(p => p.Name == bidInfo.Name);
                if (tenderInfo != null)
                {
                    bidInfo.Value = tenderInfo.Value;
                }
            }

            // A missing joint-bid field is left as it is.
            var optionalJointBiddings = currentPrjFile.ProjectInfoList.FirstOrDefault(p => p.Name == "是否允许联合体投标");
            // When consortium bids are not accepted the field is hidden and blanked.
            if (optionalJointBiddings != null && !currentPrjFile.IsAcceptConsortium)
            {
                optionalJointBiddings.IsHide = true;
                optionalJointBiddings.Value = "";
            }
            else if (optionalJointBiddings != null)
            {
                optionalJointBiddings.IsHide = false;
                // Otherwise the value is "是" only when table SpecTable8 has more than one row; for
                // example two rows give "是", one row or none give "否".
                if (currentPrjFile.ProjectTableList.Any(p => p.Code == "SpecTable8" && p.TabRows != null && p.TabRows.Count > 1))
                {
                    optionalJointBiddings.Value = "是";
                }
                else
                {
                    optionalJointBiddings.Value = "否";
                }
            }
            // The attachment table Id is the Id attribute of the CodeProperty element whose Code
            // is "NoInternetDataTable".
            currentPrjFile.AttachmentFileTableId = currentPrjFile.XElementConfig.Elements("CodeProperty").FirstOrDefault(t => t.Attribute("Code") != null && t.Attribute("Code").Value == "NoInternetDataTable").Attribute("Id").Value;
            // The data XML is rebuilt last, after values and the attachment Id are set.
            ProjectFileManager.Instance.CreateDataXml(currentPrjFile);
        }

        public override void AfterUpdate(BidderFileInfo prjFileInfo)
        {
            // The thresholds are checked separately, so a file at 4.61 or below runs the 4.61 step
            // and then the 4.66 step, reloading the Word document after each; above 4.66 nothing
            // runs.
            if (prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion <= 4.61m)
            {
                FileVerification.Business.TxFileUpdate.ValnoVo.TxFileUpdate_ValnoVo.UpdateTx_4_61(prjFileInfo);
                //重载 word
                ViewModelExtensions.GetVM<WordEditViewModel>().RoloadCurrentDocument();
            }

            if (prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion <= 4.66m)
            {
                FileVerification.Business.TxFileUpdate.ValnoVo.TxFileUpdate_ValnoVo.UpdateBidTx_4_66(prjFileInfo);

                //重载 word
                ViewModelExtensions.GetVM<WordEditViewModel>().RoloadCurrentDocument();
            }
        }

        public override void AfterUpdateDY(BidderFileInfo prjFileInfo)
        {
            // Each step runs only when both SortIdxCompare checks pass; the 4.7 step comes before
            // 4.13, and each refreshes every Word document through UpdateAllWord(true).
            if (FormatHelper.SortIdxCompare("4.7", prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion, false) &&
                               FormatHelper.SortIdxCompare(prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion, "4.7", true))
            {
                FileVerification.Business.TxFileUpdate.ValnoVo.TxFileUpdate_ValnoVo.UpdateBidTx_4_7(prjFileInfo);


                ViewModelExtensions.GetVM<WordEditViewModel>().UpdateAllWord(true);
            }

            if (FormatHelper.SortIdxCompare("4.13", prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion, false) &&
                             FormatHelper.SortIdxCompare(prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion, "4.13", false))
            {
                FileVerification.Business.TxFileUpdate.ValnoVo.TxFileUpdate_ValnoVo.UpdateBidTx_4_13(prjFileInfo);
                ViewModelExtensions.GetVM<WordEditViewModel>().UpdateAllWord(true);
            }
        }
    }
}
