/*
 * Supplies the Pelterix-specific business steps behind the main view model. These steps load a
 * bidder file's project data and evaluation settings, import project data from a package the user
 * picks, save edited project info, tables and scoring lists back onto the file, and patch files
 * after a version upgrade. LoadData rebuilds the static StaticObj word-field collections, which
 * decide which Word fields stay locked and which receive default values during batch edits. Both
 * save paths copy the edited lists through a JSON round trip and then fill blank minimum and
 * maximum scores from the previous row of the same scoring item. SaveProjectTable turns changed
 * summary tables into text for their matching project fields and returns those field names to its
 * caller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using System.Xml.XPath;
using Caliburn.Micro;
using FileVerification.Business;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.EnvironmentUtil.BaseEnv.Areas.Pelterix;
using FileVerification.Model;
using FileVerification.Business.DataManager;
using FileVerification.Business.ProjectReuse;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;
using Newtonsoft.Json;

namespace FileVerification.WPF.ViewModel.Areas.Pelterix.VmBuss
{
    /// <summary>
    /// Overrides the base business hooks for the Pelterix template type. All state it touches lives
    /// on the BidderFileInfo passed in, on StaticObj, or on the manager classes it calls.
    /// </summary>
    public class MainVmBuss_Pelterix : MainVmBussBase
    {
        /// <summary>
        /// Passes both services to the base; the MessageBoxService used by UpdateFile comes from
        /// there.
        /// </summary>
        public MainVmBuss_Pelterix(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(windowManager, messageBoxService)
        {
        }

        /// <summary>
        /// The three loaders run before anything reads ProjectInfoList, because the supplement
        /// flag, the Word-field rules and the visibility pass below all work on that list. When
        /// isNewFile is false, technical evaluation info is also read from the data XML as the last
        /// step.
        /// </summary>
        public override void LoadData(BidderFileInfo bidderFile, bool isNewFile)
        {
            ProjectInfoManager.LoadProjectNumberData(bidderFile);
            ProjectTableManager.LoadProjectTableData(bidderFile);
            ProjectFileManager.Instance.LoadAttachmentFileData(bidderFile);
            // The supplement flag changes only when an info named 是否补标 exists: the value 是 sets it
            // to true and any other value sets it to false. With no such entry, the earlier value
            // stays.
            var supplementInfo = bidderFile.ProjectInfoList.FirstOrDefault(p => p.Name == "是否补标");
            if (supplementInfo != null)
            {
                bidderFile.IsSupplementTender = supplementInfo.Value == "是";
            }
            // When the config root lacks the node, the ?. leaves configNodes null and the four
            // evaluation lists keep their contents. When the node is present, all four lists are
            // cleared first, so reloading the same file does not duplicate entries.
            var configEl = bidderFile.XElementConfig.Element(Constants.ConfigXmlConfigNode);
            var configNodes = configEl?.Elements(Constants.ConfigXmlEvaluateInfoNode);
            if (configNodes != null)
            {
                bidderFile.TechArticlesList.Clear();
                bidderFile.TechArticlesListSwb.Clear();
                bidderFile.PrimaryEvaluateInfoList.Clear();
                bidderFile.SwbPrimaryEvaluateInfoList.Clear();
                foreach (var xElement in configNodes)
                {
                    // Only nodes whose on attribute is exactly the text true are loaded, each by
                    // its id attribute.
                    if (xElement.GetXmlAttributeValue("on") == "true")
                        EvaluateInfoManager.LoadPrimaryEvaluateInfo(bidderFile, xElement.GetXmlAttributeValue("id"));
                }
            }
            // Both collections are static, so they are emptied on every load; otherwise field
            // names from a previously opened file would still count for this one.
            StaticObj.DiabledWordFields.Clear();
            StaticObj.SyncCanEditWordFieldDict.Clear();
            foreach (var prjInfo in bidderFile.ProjectInfoList)
            {
                // Each project info is paired with the validation control that has the same Id.
                // Infos without a control, or whose control has no Word field name, are left
                // alone.
                var ctrl = bidderFile.ValidateList.FirstOrDefault(x => x.Id == prjInfo.Id);
                if (ctrl != null && !string.IsNullOrEmpty(ctrl.WordFieldName))
                {
                    // A synced field that has a value and may not be edited after sync becomes
                    // disabled and is listed as locked. A synced field that is empty, or editable
                    // after sync, is enabled and its DefaultValue is queued for batch writes.
                    if (prjInfo.IsSync)
                    {
                        if (!string.IsNullOrEmpty(prjInfo.Value) && !prjInfo.IsCanEditAfterSync)
                        {
                            //同步为列表中有值且不可编辑，则为不可编辑
                            ctrl.IsEnabled = "false";
                            StaticObj.DiabledWordFields.Add(ctrl.WordFieldName);
                        }
                        else
                        {
                            //同步为列表中无值或可编辑，则批量修改时修改进word模板中网页值，并在可用状态
                            ctrl.IsEnabled = "true";
                            // Dictionary.Add throws ArgumentException on a repeated key, so no two
                            // controls reaching either Add into this dictionary may share a
                            // WordFieldName.
                            StaticObj.SyncCanEditWordFieldDict.Add(ctrl.WordFieldName, prjInfo.DefaultValue);
                        }
                    }
                    else if (ctrl.IsHtField && ctrl.IsEnabled == "false")
                    {
                        // Non-synced fields: a control flagged IsHtField that is already disabled
                        // is listed as locked. Otherwise a non-empty DefaultValue is queued,
                        // unless the control is a checkbox or has the date, tip or
                        // special-character type.
                        StaticObj.DiabledWordFields.Add(ctrl.WordFieldName);
                    }
                    else if (!string.IsNullOrEmpty(prjInfo.DefaultValue) && ctrl.IsCheckBox != "true" && ctrl.Type != Constants.DateType && ctrl.Type != Constants.TipType && ctrl.Type != Constants.SpecCharType)
                    {
                        //批量修改时修改进word模板中网页值
                        StaticObj.SyncCanEditWordFieldDict.Add(ctrl.WordFieldName, prjInfo.DefaultValue);
                    }
                }
            }
            // Visibility is set only after the enablement pass above. XElementConfig is then
            // written to Config.xml, with the file name appended directly to BaseDir, so BaseDir
            // is expected to end with a path separator.
            ProjectInfoManager.SetProjectInfoVisible(bidderFile, bidderFile.ProjectInfoList);
            bidderFile.XElementConfig.Save(bidderFile.BaseDir + "Config.xml");

            // Change flags are cleared after loading, so the save paths that test IsValueChange
            // see only edits made after this point.
            foreach (var info in bidderFile.ProjectInfoList)
            {
                info.IsValueChange = false;
            }
            if (!isNewFile)
            {
                EvaluateInfoManager.LoadTechEvaluateInfoFormDataXml(bidderFile);
            }
        }

        /// <summary>
        /// 读取本系统文件（目前支持导入工程资质部文档文件数据）
        /// </summary>
        /// <param name="prjInfos">提取的项目基本信息列表</param>
        /// <param name="tables">提取的表格列表</param>
        /// <param name="errorMsg">错误信息</param>
        /// <returns></returns>
        public override bool ReadProjectDataFormFile(out ThreadSafeObservableCollection<ProjectNumberInfo> prjInfos, out ThreadSafeObservableCollection<ProjectTable> tables, out string errorMsg)
        {
            // Every out value is set to an empty value first, so each return false still hands the
            // caller usable empty collections and an empty message.
            errorMsg = string.Empty;
            prjInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>();
            tables = new ThreadSafeObservableCollection<ProjectTable>();
            // The parsed data goes into these working lists; only filtered subsets are copied to
            // the outputs.
            var prjInfos2 = new ThreadSafeObservableCollection<ProjectNumberInfo>();
            var tables2 = new ThreadSafeObservableCollection<ProjectTable>();
            var validateList = new ThreadSafeObservableCollection<ValidateInfo>();
            var selList = new ThreadSafeObservableCollection<SelectInfo>();
            // The dialog offers .pelterix and .gc9 packages, .xml data files and all files.
            // Cancelling it returns false with an empty errorMsg.
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Filter = "系统文件|*.pelterix;*.gc9;|编制标书数据文件|*.xml|" +
"所有文件(*.*)|*.*";
            if (ofd.ShowDialog() == DialogResult.OK)
            {
                List<TableValidate> tabVals = new List<TableValidate>();
                string filePath = ofd.FileName;
                if (File.Exists(filePath))
                {
                    // The extension is lower-cased, so a file ending in .GC9 takes the same branch
                    // as .gc9.
                    string fileExtName = Path.GetExtension(filePath).ToLower();
                    string folderPath = "";
                    string folderPath2 = "";
                    string xmlPath = "";
                    // Each import unpacks into a new folder under the temp path. The folder is
                    // named after the stem of GetRandomFileName, which drops the random extension,
                    // so repeated imports do not collide.
                    string savePath = Path.GetTempPath() + Path.GetFileNameWithoutExtension(Path.GetRandomFileName());
                    // Every accepted extension, .xml included, goes through UnZipFiles. If
                    // unzipping fails, control falls through to return false without an error
                    // message.
                    if (ZipHelper.UnZipFiles(filePath, savePath))
                    {
                        bool isTenderData = false;
                        if (fileExtName == ".pelterix" || fileExtName == ".gc9")
                        {
                            //编制标书数据文件
                            xmlPath = savePath + "\\Company\\Company.xml";
                            // A package is accepted only when its Company.xml declares FormType
                            // equal to pelterix. Anything else is rejected below with an error
                            // message.
                            isTenderData = XmlHelper.GetXmlAttributeValue(XDocument.Load(xmlPath).Root, "FormType") == TemplateFileType.pelterix.ToString();
                            // For packages, folderPath2 points at the unpacked CompanyFiles
                            // folder, which the branch further down reads for values.
                            folderPath2 = savePath + "\\CompanyFiles";
                        }
                        else if (fileExtName == ".xml") { isTenderData = true; folderPath = Directory.GetFiles(savePath + "\\Company").Where(x => x.ToLower().EndsWith(".fixed")).FirstOrDefault(); }//工程资质部导出的XML
                        // An .xml input is accepted without a FormType check. Its folderPath is
                        // the first file under Company whose name ends in .fixed, or null when
                        // none exists, in which case neither value branch below runs.
                        if (!isTenderData)
                        {
                            errorMsg = "请导入正确的数据文件！";
                            return false;
                        }
                        // The template is prepared, and xmlPath is then switched from the package
                        // to the Pelterix template's Company.xml under the application folder. The
                        // field and table structure therefore comes from the template, and the
                        // package values are applied to it afterwards.
                        ConfigInfoManager.PrepareFileTemplateFile(TemplateFileType.pelterix.ToString(), "", "");
                        xmlPath = AppDomain.CurrentDomain.BaseDirectory + @"config\Template\" + TemplateFileType.pelterix.ToString() + "\\Company\\Company.xml";
                        //导入数据
                        if (!string.IsNullOrEmpty(xmlPath))
                        {
                            // ProjectInfosBuild returns the template document it loaded.
                            // ProjectTablesBuild reuses that document and the shared validateList,
                            // so infos and tables describe the same template.
                            XDocument doc = ProjectReuseManager.ProjectInfosBuild(prjInfos2, validateList, xmlPath, ProjectFileManager.CurrentBidderFileInfo.BaseDir);
                            ProjectReuseManager.ProjectTablesBuild(tables2, validateList, tabVals, doc);
                            // Data from an .xml import's .fixed file is matched against both
                            // lists. Otherwise a package's CompanyFiles folder supplies the model
                            // values and the table list.
                            if (!string.IsNullOrEmpty(folderPath))
                            {
                                var xmlDoc = XDocument.Load(folderPath);
                                ProjectReuseManager.ProjectInfoCmpt(prjInfos2, validateList, xmlDoc);
                                ProjectReuseManager.ProjectTableFieldCmpt(tables2, xmlDoc, true);
                            }
                            else if (!string.IsNullOrEmpty(folderPath2))//工程资质部的导出文件
                            {
                                ProjectInfoManager.GetAllModel(folderPath2, prjInfos2);
                                ProjectInfoManager.GetProjectTableList(folderPath2, tables2);
                            }
                            // DisplayList elements under ProjectInfoDisplayConfig in the template
                            // document feed the selection list, and only when at least one exists.
                            var selElement = doc.XPathSelectElements("ProjectInfoDisplayConfig/DisplayList").ToList();
                            if (selElement != null && selElement.Count > 0)
                            {
                                ProjectReuseManager.SelectListUpdate(selList, selElement);
                            }
                            if (isTenderData)
                            {
                                //导入的数据
                                prjInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>(prjInfos2.Where(n => !string.IsNullOrEmpty(n.Value)).ToList());
                                // The outputs keep only infos whose value is non-empty. For
                                // example, of three infos valued "A", "" and null, only the first
                                // is kept, and each kept info is formatted in place.
                                foreach (var p in prjInfos)
                                {
                                    ProjectReuseManager.FormatProjectInfoValue(p);
                                }

                                // Tables without rows are dropped. Each kept table shows its
                                // selection column, and each of its rows starts selected and is
                                // linked back to that table through PrjTable.
                                tables = new ThreadSafeObservableCollection<ProjectTable>(tables2.Where(t => (t.TabRows != null && t.TabRows.Count > 0)).ToList());
                                foreach (var table in tables)
                                {
                                    table.IsShowSelect = true;
                                    foreach (var row in table.TabRows)
                                    {
                                        row.IsSelected = true;
                                        row.PrjTable = table;
                                        // Every value in the row's TabRows dictionary is formatted
                                        // in place, so the caller receives display-ready entries.
                                        foreach (var c in row.TabRows.Values)
                                        {
                                            ProjectReuseManager.FormatProjectSpecializedInfoValue(c);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                //复用的数据
                                string defaultValueConfigFile = AppDomain.CurrentDomain.BaseDirectory + @"config\Dictionary\投标默认值文件.xml";
                                if (File.Exists(defaultValueConfigFile))
                                {
                                    Dictionary<string, string> fieldValueDic = ProjectReuseManager.GetSameWordFieldName(prjInfos, prjInfos2, defaultValueConfigFile);
                                    ThreadSafeObservableCollection<ProjectTable> defaultTableInfo = new ThreadSafeObservableCollection<ProjectTable>(JsonHelper.Deserialize<List<ProjectTable>>(JsonHelper.Serialize(ProjectFileManager.CurrentBidderFileInfo.ProjectTableList.ToList())));
                                    foreach (var t in defaultTableInfo)
                                    {
                                        if (t.TabRows != null)
                                        {
                                            t.TabRows.Clear();
                                        }
                                        else
                                        {
                                            t.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                                        }
                                    }
                                    ProjectReuseManager.ProjectTableMapperDic(tables, tables2, fieldValueDic, defaultTableInfo);
                                }
                            }
                        }
                        // Infos whose Word field is synced and locked after sync in the currently
                        // open file are removed from the import, so those fields are not offered.
                        // The remaining infos then get their visibility set against the open file.
                        prjInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>(prjInfos.Where(p => !ProjectFileManager.CurrentBidderFileInfo.ProjectInfoList.Any(y => y.IsSync && !y.IsCanEditAfterSync && y.WordFieldName == p.WordFieldName)).ToList());
                        ProjectInfoManager.SetProjectInfoVisible(ProjectFileManager.CurrentBidderFileInfo, prjInfos);
                        // The unpacked temp folder is removed before success is reported.
                        FileHelper.DeleteFileByDirectory(new DirectoryInfo(savePath));
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// 保存项目信息表
        /// </summary>
        /// <param name="prjFileInfo">文件合集</param>
        /// <param name="projectEditInfo">修改内容</param>
        /// <param name="editPrjInfoIds">插入的项目名称Ids</param>
        /// <param name="editTableIds">插入的表格Ids</param>
        public override void SaveProjectInfo(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo, out List<string> editPrjInfoIds, out List<string> editTableIds)
        {
            // Both id lists start empty and only grow. The caller receives the changed
            // project-info ids, the field names refreshed from tables, and the ids of changed
            // tables.
            editPrjInfoIds = new List<string>();
            editTableIds = new List<string>();
            //修改目录及关系依赖
            projectEditInfo.ValueChangedWordCatalogIds(prjFileInfo);
            //保存项目名称修改
            var list1 = prjFileInfo.SaveEditProjectNumberInfo(projectEditInfo.AllProjectNumberList);
            // Word template data is reloaded right after the project numbers are saved, so
            // templates read the new values.
            editPrjInfoIds.AddRange(list1);
            ProjectFileManager.Instance.ReloadWordTemplateList(prjFileInfo);

            //开标后保存工作人员填报表
            if (projectEditInfo.AllProjectNumberList.Any(p => (!string.IsNullOrEmpty(p.ZbrAttributeType) || !string.IsNullOrEmpty(p.ZbdlAttributeType)) && !string.IsNullOrEmpty(p.Value) && p.IsValueChange))
            {
                // Staff-entry info is saved only when some info carries a ZbrAttributeType or
                // ZbdlAttributeType, has a non-empty value, and is marked changed.
                ProjectInfoManager.SaveZbrAndZbdlInfo(prjFileInfo);
            }

            //发起重新生成word对应目录的id集合
            if (projectEditInfo.NeedReloadWordCatalogIds.Count > 0)
            {
                // Only the catalogs listed in NeedReloadWordCatalogIds are regenerated by the Word
                // edit view model, and nothing is regenerated when the list is empty.
                ViewModelExtensions.GetVM<WordEditViewModel>(false).LoadWordTemplateList(projectEditInfo.NeedReloadWordCatalogIds);
            }
            //保存表格修改
            var list2 = SaveProjectTable(prjFileInfo, projectEditInfo);

            // The names returned by SaveProjectTable join the project-info ids, so summary fields
            // refreshed from tables are reported as edited too.
            editPrjInfoIds.AddRange(list2);
            // Each changed table's Id appears once, even if the edit list holds the same table
            // more than once.
            editTableIds.AddRange(projectEditInfo.AllProjectTableList.Where(x => x.IsValueChange).Select(x => x.Id).Distinct());
            // The edited scoring list is serialized and deserialized, so the file receives its own
            // object copies rather than the editor's instances. The copy is then handed to
            // ResetList.
            var jsonStr = JsonHelper.Serialize(projectEditInfo.TechArticlesList);

            //保存专测专评评分
            prjFileInfo.TechArticlesList.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<TechReviewArticles>>(jsonStr));
            // Fill-down pass: a blank PsysMaxScore or PsysMinScore takes the previous row's value
            // when both rows share the same non-empty PSYS and the previous value is set. The
            // snapshot holds the same objects as the list, so a filled value carries down a run.
            // For example, rows of one PSYS with max scores 5, blank, blank all end up with 5. The
            // first row is never filled.
            int idx = -1;
            foreach (var item in prjFileInfo.TechArticlesList.ToArray())       //ThreadSafeObservableCollection有问题，可以逐步删除
            {
                idx++;
                if (idx > 0)
                {
                    if (string.IsNullOrEmpty(item.PsysMaxScore) && !string.IsNullOrEmpty(item.PSYS) && prjFileInfo.TechArticlesList[idx - 1].PSYS == item.PSYS && !string.IsNullOrEmpty(prjFileInfo.TechArticlesList[idx - 1].PsysMaxScore))
                    {
                        item.PsysMaxScore = prjFileInfo.TechArticlesList[idx - 1].PsysMaxScore;
                    }
                    if (string.IsNullOrEmpty(item.PsysMinScore) && !string.IsNullOrEmpty(item.PSYS) && prjFileInfo.TechArticlesList[idx - 1].PSYS == item.PSYS && !string.IsNullOrEmpty(prjFileInfo.TechArticlesList[idx - 1].PsysMinScore))
                    {
                        item.PsysMinScore = prjFileInfo.TechArticlesList[idx - 1].PsysMinScore;
                    }
                }
            }
            //保存商务评标条件（商务专测专评）
            var jsonStr3 = JsonHelper.Serialize(projectEditInfo.SwbPrimaryEvaluateInfoList);
            // Business evaluation conditions are copied the same way, with no fill-down.
            prjFileInfo.SwbPrimaryEvaluateInfoList.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<PrimaryEvaluateInfo>>(jsonStr3));
            //保存评标条件(技术部分)
            var jsonStr2 = JsonHelper.Serialize(projectEditInfo.PrimaryEvaluateInfoList);
            // Technical evaluation conditions are copied the same way; this list is not copied by
            // SaveProjectReuseInfo.
            prjFileInfo.PrimaryEvaluateInfoList.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<PrimaryEvaluateInfo>>(jsonStr2));

            //专测专评评分表 对应同一专测专评项的满分分值，不对应则取最近使用的满分分值
            var jsonStr4 = JsonHelper.Serialize(projectEditInfo.TechArticlesListSwb);
            prjFileInfo.TechArticlesListSwb.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<TechReviewArticles>>(jsonStr4));
            // idx restarts at -1, so the business scoring list gets the same fill-down pass, again
            // leaving its first row as it is.
            idx = -1;
            foreach (var item in prjFileInfo.TechArticlesListSwb.ToArray())       //ThreadSafeObservableCollection有问题，可以逐步删除
            {
                idx++;
                if (idx > 0)
                {
                    if (string.IsNullOrEmpty(item.PsysMaxScore) && !string.IsNullOrEmpty(item.PSYS) && prjFileInfo.TechArticlesListSwb[idx - 1].PSYS == item.PSYS && !string.IsNullOrEmpty(prjFileInfo.TechArticlesListSwb[idx - 1].PsysMaxScore))
                    {
                        item.PsysMaxScore = prjFileInfo.TechArticlesListSwb[idx - 1].PsysMaxScore;
                    }
                    if (string.IsNullOrEmpty(item.PsysMinScore) && !string.IsNullOrEmpty(item.PSYS) && prjFileInfo.TechArticlesListSwb[idx - 1].PSYS == item.PSYS && !string.IsNullOrEmpty(prjFileInfo.TechArticlesListSwb[idx - 1].PsysMinScore))
                    {
                        item.PsysMinScore = prjFileInfo.TechArticlesListSwb[idx - 1].PsysMinScore;
                    }
                }
            }
        }
        /// <summary>
        /// 保存项目信息表（复用专用，只处理报价条件、评价条件和专测专评条件模块）
        /// </summary>
        /// <param name="prjFileInfo"></param>
        /// <param name="projectEditInfo"></param>
        public override void SaveProjectReuseInfo(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo)
        {
            //保存项目名称修改
            var list1 = prjFileInfo.SaveEditProjectNumberInfo(projectEditInfo.AllProjectNumberList);
            //工作人员自动追加验证,指定变化字段导致追加
            if (projectEditInfo.AllProjectNumberList.Any(p => (!string.IsNullOrEmpty(p.ZbrAttributeType) || !string.IsNullOrEmpty(p.ZbdlAttributeType)) && !string.IsNullOrEmpty(p.Value) && p.IsValueChange))
            {
                // Reuse saving keeps the staff-entry rule of SaveProjectInfo but skips the catalog
                // dependency update. It reloads the Word template list only when catalogs need
                // regenerating, does not copy the technical evaluation conditions, and reports no
                // edited ids.
                ProjectInfoManager.SaveZbrAndZbdlInfo(prjFileInfo);
            }
            if (projectEditInfo.NeedReloadWordCatalogIds.Count > 0)
            {
                ProjectFileManager.Instance.ReloadWordTemplateList(prjFileInfo);
                ViewModelExtensions.GetVM<WordEditViewModel>(false).LoadWordTemplateList(projectEditInfo.NeedReloadWordCatalogIds);
            }
            // Tables are saved through the same override, so changed summary tables still refresh
            // their project fields here.
            var list2 = SaveProjectTable(prjFileInfo, projectEditInfo);

            var jsonStr = JsonHelper.Serialize(projectEditInfo.TechArticlesList);
            //保存专测专评评分
            prjFileInfo.TechArticlesList.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<TechReviewArticles>>(jsonStr));
            // Same fill-down as in SaveProjectInfo: a blank min or max score takes the previous
            // row's value when both rows share a non-empty PSYS.
            int idx = -1;
            foreach (var item in prjFileInfo.TechArticlesList.ToArray())       //ThreadSafeObservableCollection有问题，可以逐步删除
            {
                idx++;
                if (idx > 0)
                {
                    if (string.IsNullOrEmpty(item.PsysMaxScore) && !string.IsNullOrEmpty(item.PSYS) && prjFileInfo.TechArticlesList[idx - 1].PSYS == item.PSYS && !string.IsNullOrEmpty(prjFileInfo.TechArticlesList[idx - 1].PsysMaxScore))
                    {
                        item.PsysMaxScore = prjFileInfo.TechArticlesList[idx - 1].PsysMaxScore;
                    }
                    if (string.IsNullOrEmpty(item.PsysMinScore) && !string.IsNullOrEmpty(item.PSYS) && prjFileInfo.TechArticlesList[idx - 1].PSYS == item.PSYS && !string.IsNullOrEmpty(prjFileInfo.TechArticlesList[idx - 1].PsysMinScore))
                    {
                        item.PsysMinScore = prjFileInfo.TechArticlesList[idx - 1].PsysMinScore;
                    }
                }
            }
            //保存商务评标条件（商务专测专评）
            var jsonStr3 = JsonHelper.Serialize(projectEditInfo.SwbPrimaryEvaluateInfoList);
            prjFileInfo.SwbPrimaryEvaluateInfoList.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<PrimaryEvaluateInfo>>(jsonStr3));

            //专测专评评分表 对应同一专测专评项的满分分值，不对应则取最近使用的满分分值
            var jsonStr4 = JsonHelper.Serialize(projectEditInfo.TechArticlesListSwb);
            prjFileInfo.TechArticlesListSwb.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<TechReviewArticles>>(jsonStr4));
            // The same fill-down pass runs over the business scoring list.
            idx = -1;
            foreach (var item in prjFileInfo.TechArticlesListSwb.ToArray())       //ThreadSafeObservableCollection有问题，可以逐步删除
            {
                idx++;
                if (idx > 0)
                {
                    if (string.IsNullOrEmpty(item.PsysMaxScore) && !string.IsNullOrEmpty(item.PSYS) && prjFileInfo.TechArticlesListSwb[idx - 1].PSYS == item.PSYS && !string.IsNullOrEmpty(prjFileInfo.TechArticlesListSwb[idx - 1].PsysMaxScore))
                    {
                        item.PsysMaxScore = prjFileInfo.TechArticlesListSwb[idx - 1].PsysMaxScore;
                    }
                    if (string.IsNullOrEmpty(item.PsysMinScore) && !string.IsNullOrEmpty(item.PSYS) && prjFileInfo.TechArticlesListSwb[idx - 1].PSYS == item.PSYS && !string.IsNullOrEmpty(prjFileInfo.TechArticlesListSwb[idx - 1].PsysMinScore))
                    {
                        item.PsysMinScore = prjFileInfo.TechArticlesListSwb[idx - 1].PsysMinScore;
                    }
                }
            }
        }
        /// <summary>
        /// 保存string表格（特殊列表）
        /// </summary>
        /// <param name="prjFileInfo"></param>
        /// <param name="projectEditInfo"></param>
        public override List<string> SaveProjectTable(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo, IList<ProjectTable> specTables = null)
        {
            // When specTables is given, it replaces the edit info's table list, so a caller can
            // save a chosen subset. Both the save and the summary checks below then use that
            // subset.
            var prjTables = specTables ?? projectEditInfo.AllProjectTableList;
            List<string> editPrjInfoIds = new List<string>();
            // The tables are saved before the summaries are built, because GetZzContent reads
            // prjFileInfo.ProjectTableList rather than the edited list.
            prjFileInfo.SaveEditProjectTable(prjTables);
            // Each block follows one pattern: when a table with the given Code changed, the
            // project info bound to the matching Word field gets a regenerated Value, and the
            // field name is added to the result. The name is added even when no such info exists,
            // in which case no value is written.
            if (prjTables.Any(t => t.Code == "T_new_53" && t.IsValueChange))//施工业绩经验一览表（工程）
            {
                var prjNumInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.WordFieldName == Constants.FieldYJBQ_YJYLB_GC);
                if (prjNumInfo != null)
                {
                    var value = Env_Pelterix.GetZzContent(prjFileInfo, prjFileInfo.ProjectTableList, "T_new_53", true, true, false, false);
                    prjNumInfo.Value = value;
                }
                editPrjInfoIds.Add(Constants.FieldYJBQ_YJYLB_GC);
            }
            if (prjTables.Any(t => t.Code == "T_new_54" && t.IsValueChange))//无负面信息情况表（工程）
            {
                var prjNumInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.WordFieldName == Constants.FieldYJBQ_WFMQK_GC);
                if (prjNumInfo != null)
                {
                    var value = Env_Pelterix.GetZzContent(prjFileInfo, prjFileInfo.ProjectTableList, "T_new_54", true, false, true, false);
                    prjNumInfo.Value = value;
                }
                editPrjInfoIds.Add(Constants.FieldYJBQ_WFMQK_GC);
            }
            // T_new_54 feeds two fields, so one change to it fires this block and the previous
            // one, each passing different flags to GetZzContent.
            if (prjTables.Any(t => t.Code == "T_new_54" && t.IsValueChange))//接受退历史工程移交资料的情况（工程）
            {
                var prjNumInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.WordFieldName == Constants.FieldYJBQ_GCYJZL_GC);
                if (prjNumInfo != null)
                {
                    var value = Env_Pelterix.GetZzContent(prjFileInfo, prjFileInfo.ProjectTableList, "T_new_54", true, false, false, true);
                    prjNumInfo.Value = value;
                }
                editPrjInfoIds.Add(Constants.FieldYJBQ_GCYJZL_GC);
            }
            if (prjTables.Any(t => t.Code == "T_new_55" && t.IsValueChange))//"参加过电力建设工程优质工程"情况表（工程）
            {
                var prjNumInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.WordFieldName == Constants.FieldYJBQ_YZGC_GC);
                if (prjNumInfo != null)
                {
                    var value = Env_Pelterix.GetZzContent(prjFileInfo, prjFileInfo.ProjectTableList, "T_new_55", false, true, false, false);
                    prjNumInfo.Value = value;
                }
                editPrjInfoIds.Add(Constants.FieldYJBQ_YZGC_GC);
            }
            // This block names its field by the literal O_YJBQ_GC rather than by a Constants
            // entry, so a rename must be made here directly.
            if (prjTables.Any(t => t.Code == "T_new_58" && t.IsValueChange))
            {
                var prjNumInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.WordFieldName == "O_YJBQ_GC");
                if (prjNumInfo != null)
                {
                    var value = Env_Pelterix.GetZzContent(prjFileInfo, prjFileInfo.ProjectTableList, "T_new_58", false, true, false, false);
                    prjNumInfo.Value = value;
                }
                editPrjInfoIds.Add("O_YJBQ_GC");
            }
            if (prjTables.Any(t => t.Code == "T_new_56" && t.IsValueChange))//“未发生过安全责任事故的相关说明及保证文件”备注
            {
                var prjNumInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.WordFieldName == Constants.FieldYJBQ_WFSG_GC);
                if (prjNumInfo != null)
                {
                    var value = Env_Pelterix.GetZzContent(prjFileInfo, prjFileInfo.ProjectTableList, "T_new_56", false, false, true, false);
                    prjNumInfo.Value = value;
                }
                editPrjInfoIds.Add(Constants.FieldYJBQ_WFSG_GC);
            }
            if (prjTables.Any(t => t.Code == "T_new_57" && t.IsValueChange))//安全生产责任险情况（工程）
            {
                var prjNumInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.WordFieldName == Constants.FieldYJBQ_AQSCZR_GC);
                if (prjNumInfo != null)
                {
                    var value = Env_Pelterix.GetZzContent(prjFileInfo, prjFileInfo.ProjectTableList, "T_new_57", false, false, false, true);
                    prjNumInfo.Value = value;
                }
                editPrjInfoIds.Add(Constants.FieldYJBQ_AQSCZR_GC);
            }
            // Names appear in block order. For example, if T_new_53 and T_new_57 changed, the list
            // holds the FieldYJBQ_YJYLB_GC value first and the FieldYJBQ_AQSCZR_GC value second.
            return editPrjInfoIds;
        }
        /// <summary>
        /// Returns true only when the file was upgraded and its tender data read again; the caller
        /// can use this to know the loaded data was replaced.
        /// </summary>
        public override bool UpdateFile(BidderFileInfo prjFileInfo)
        {
            if (prjFileInfo.UpdateType == UpdateType.VersionUpdate)
            {
                var filePath = prjFileInfo.OpenFilePath; var txtTip = string.Empty;

                // The prompt names the version recorded in the file's config and asks whether to
                // upgrade.
                if (MessageBoxService.YesNo("此文件为" + prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion + "版本，现在需要升级到新版本！" + txtTip))
                {
                    // The current file is copied beside itself under its name plus a
                    // yyyyMMddHHmmss timestamp, overwriting any copy of the same name, before
                    // anything is changed.
                    File.Copy(filePath, Path.GetDirectoryName(filePath) + @"\" + Path.GetFileNameWithoutExtension(filePath) + "(" + DateTime.Now.ToString("yyyyMMddHHmmss") + Path.GetExtension(filePath), true);//备份升级前的标书文件
                    // The upgrade always comes before ReadTenderData, so the data read afterwards
                    // reflects the upgraded archive.
                    UpgradeOldArchives(prjFileInfo, false);
                    ProjectFileManager.Instance.ReadTenderData(prjFileInfo);
                    return true;
                }
                else
                {
                    // After a refusal, the template for the file's current version is prepared. An
                    // upgrade still runs, without asking, when the update versions are equal but
                    // the config's must-update number is higher.
                    ProjectFileManager.PrepareTemplateFile(prjFileInfo, string.Empty, prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion);
                    if (prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion == prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion &&
                        prjFileInfo.UpdateVersionInfo.ConfigMustUpdateVersion > prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion) //0.1的小版本要升级，自动升级并保存文件
                    {
                        UpgradeOldArchives(prjFileInfo, false);
                        ProjectFileManager.Instance.ReadTenderData(prjFileInfo);
                        return true;
                    }
                }
            }
            else if(prjFileInfo.UpdateType == UpdateType.BehindUpdate)//内核升级强制刷新Word文件
            {
                // A BehindUpdate upgrades without a prompt or a backup copy and always reports
                // true.
                UpgradeOldArchives(prjFileInfo, false);
                ProjectFileManager.Instance.ReadTenderData(prjFileInfo);
                return true;
            }
            // Any other update type returns false and leaves the file unchanged.
            return false;
        }

        /// <summary>
        /// Applies version-specific patches after an upgrade. Each block tests its own version
        /// condition, so several can run in one call. Each block that runs refreshes all Word
        /// documents, except that the first and last do so only when evaluation nodes exist.
        /// </summary>
        public override void AfterUpdate(BidderFileInfo prjFileInfo)
        {
            // Only an upgrade from Version10 to Version12 rebuilds the primary evaluation list.
            // Enabled nodes load when the parity-grouping field equals 单双号分组, and disabled nodes
            // load when it equals 单组.
            if (prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion == VersionText.Version10 && prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion == VersionText.Version12)
            {
                var configEl = prjFileInfo.XElementConfig.Element(Constants.ConfigXmlConfigNode);
                var configNodes = configEl?.Elements(Constants.ConfigXmlEvaluateInfoNode);
                var jsbParityGrouping = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.WordFieldName == Constants.FieldSZFA_JSBPDFZ)?.Value;
                if (configNodes != null)
                {
                    foreach (var xElement in configNodes)
                    {
                        if (xElement.Attribute("on") != null && xElement.Attribute("on").Value == "true" && jsbParityGrouping == "单双号分组")
                        {
                            // Each matching node starts from a new empty collection before
                            // LoadPrimaryEvaluateInfo runs. A node with no id attribute passes
                            // null as the id.
                            prjFileInfo.PrimaryEvaluateInfoList = new ThreadSafeObservableCollection<PrimaryEvaluateInfo>();
                            EvaluateInfoManager.LoadPrimaryEvaluateInfo(prjFileInfo, xElement.Attribute("id") != null ? xElement.Attribute("id").Value : null);
                        }
                        if (xElement.Attribute("on") != null && xElement.Attribute("on").Value == "false" && jsbParityGrouping == "单组")
                        {
                            prjFileInfo.PrimaryEvaluateInfoList = new ThreadSafeObservableCollection<PrimaryEvaluateInfo>();
                            EvaluateInfoManager.LoadPrimaryEvaluateInfo(prjFileInfo, xElement.Attribute("id") != null ? xElement.Attribute("id").Value : null);
                        }
                    }
                    ViewModelExtensions.GetVM<WordEditViewModel>(false).UpdateAllWord(true);
                }
            }
            // Version107 files whose must-update number is below 11.20 get the PSYS of the entry
            // whose TitleNum equals the Version10 text replaced with the fixed rule list below.
            // Nothing is written when no entry matches.
            if (prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion == VersionText.Version107 && prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 11.20M)
            {
                var pzInfo = prjFileInfo.PrimaryEvaluateInfoList.FirstOrDefault(x => x.TitleNum == VersionText.Version10);
                if (pzInfo != null)
                {
                    pzInfo.PSYS = "适用于招标文件第一章第7.1.9.3项的专家评标记分规则（低压配电箱）。(1.5分)；"
                    + "适用于招标文件第一章第7.1.9.2项的专家评标记分规则（10kV带电作业绝缘工具机具）。(1.5分)；"
                    + "适用于招标文件第一章第7.1.9.4项的专家评标记分规则（带电作业用器具）。(1.5分)；"
                    + "适用于招标文件第一章第7.1.9.5项的专家评标记分规则（施工（现场）临时劳动保护设施）。(1.5分)；"
                    + "适用于招标文件第一章第7.1.9.6项的专家评标记分规则（装饰装修材料）。(0.5分)；"
                    + "适用于招标文件第一章第7.1.9.8项的专家评标记分规则（施工用电接地装置）。适用于铁塔工程。(1.5分)；"
                    + "适用于招标文件第一章第7.1.9.9项的专家评标记分规则（施工用电接地装置）。适用于线路工程的土建部分。(1.5分)；"
                    + "适用于招标文件第一章第7.1.9.10项的专家评标记分规则（安全设施规范化标准化布置）。(1.5分)；"
                    + "适用于招标文件第一章第7.1.9.11项的专家评标记分规则（安全设施规范化标准化布置）。(1.5分)；"
                    + "适用于招标文件第一章第7.1.9.12项的专家评标记分规则（不满足工程要求的安全设施）。(1.5分)；"
                    + "适用于招标文件第一章第7.1.9.7项的专家评标记分规则（劳动保护用品内容）。(2分)；"
                    + "适用于招标文件第一章第7.1.9.13项的专家评标记分规则（“四新”技术手段）。(3分)；"
                    + "适用于招标文件第一章第7.1.7.4项的专家评标记分规则（安全文明施工方案）。(2分)；"
                    + "适用于招标文件第一章第7.1.8项的专家评标记分规则（组织设计施工技术特殊关注点）。(2分)；"
                    + "适用于招标文件第一章第7.1.7.2项的专家评标记分规则（应急管理措施）。(2分)；"
                    + "适用于招标文件第一章第7.1.9.14项的专家评标记分规则（安全操作规程及施工安全策划）。(1分)；";
                }
                ViewModelExtensions.GetVM<WordEditViewModel>(false).UpdateAllWord(true);
            }
            // When FormatHelper.SortIdxCompare holds for the config version against Version107
            // with false, the 第二章 entry's PSBZ is set to a fixed scoring sentence.
            if (FormatHelper.SortIdxCompare(prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion, VersionText.Version107, false))
            {
                var pzInfo2 = prjFileInfo.PrimaryEvaluateInfoList.FirstOrDefault(x => x.TitleNum == "第二章");
                if (pzInfo2 != null)
                {
                    pzInfo2.PSBZ = "按评标办法规定的评分标准计分。";
                }
                ViewModelExtensions.GetVM<WordEditViewModel>(false).UpdateAllWord(true);
            }
            // Version106 files below must-update 11.26 are patched only when the 是否投标本项目 field is
            // 是.
            if (prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion == VersionText.Version106 && prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 11.26M)
            {
                //将之前新规则分值修改修改掉
                if (prjFileInfo.ProjectInfoList.Where(a => a.WordFieldName == "是否投标本项目").Select(a => a.Value).FirstOrDefault() == "是")
                {
                    // Entries are found by exact PSYS text, so a stored text that differs by even
                    // one character is not rewritten.
                    var pzInfo5 = prjFileInfo.PrimaryEvaluateInfoList.FirstOrDefault(x => x.PSYS == "适用于招标文件第一章第7.1.1.2.7项的专家评标记分规则（对项目施工所在地机场、电视台等影响工程施工（立塔、放线、站内停电等）项目的统计）。(1分)；");
                    if (pzInfo5 != null)
                    {
                        pzInfo5.PSBZ = "成功投标类似项目经验的单位在一章和三章的评标方案，"
                        + "对1项-3项影响工程施工（机场、电视台或断路等）项目的统计记1分；"
                        + "对4项-6项影响工程施工（机场、电视台或断路等）项目的统计记1.5分；"
                        + "对6项以上影响工程施工（机场、电视台或断路等）项目的统计记2分；";
                    }
                    var pzInfo6 = prjFileInfo.PrimaryEvaluateInfoList.FirstOrDefault(x => x.PSYS == "适用于招标文件第一章第7.1.9.1项的专家评标记分规则（项目经理注册专业配置和人员组成情况）。(1分)；");
                    if (pzInfo6 != null)
                    {
                        pzInfo6.PSBZ = "按现场证书配备统计。"
                        + "1、现场6个证书均有的记1.5分；"
                        + "2、5个证书的记1分；"
                        + "3、4个证书的记0.5分；"
                        + "4、4个证书以下的记0分。";
                    }
                }
                ViewModelExtensions.GetVM<WordEditViewModel>(false).UpdateAllWord(true);
            }
            // This block runs when the config version passes SortIdxCompare against Version105 and
            // Version105 in turn passes it against the current version.
            if (FormatHelper.SortIdxCompare(prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion, VersionText.Version105, true) && FormatHelper.SortIdxCompare(VersionText.Version105, prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion, false))
            {
                var configEl = prjFileInfo.XElementConfig.Element(Constants.ConfigXmlConfigNode);
                var configNodes = configEl?.Elements(Constants.ConfigXmlEvaluateInfoNode);
                var jsbParityGrouping = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.WordFieldName == Constants.FieldSZFA_JSBPDFZ)?.Value;
                if (configNodes != null)
                {
                    // The list is emptied before the nodes are read. If no node matches the parity
                    // grouping, the file keeps an empty primary evaluation list.
                    prjFileInfo.PrimaryEvaluateInfoList.Clear();
                    foreach (var xElement in configNodes)
                    {
                        if (xElement.Attribute("on") != null && xElement.Attribute("on").Value == "true" && jsbParityGrouping == "单双号分组")
                        {
                            prjFileInfo.PrimaryEvaluateInfoList = new ThreadSafeObservableCollection<PrimaryEvaluateInfo>();
                            EvaluateInfoManager.LoadPrimaryEvaluateInfo(prjFileInfo, xElement.Attribute("id") != null ? xElement.Attribute("id").Value : null);
                        }
                        if (xElement.Attribute("on") != null && xElement.Attribute("on").Value == "false" && jsbParityGrouping == "单组")
                        {
                            prjFileInfo.PrimaryEvaluateInfoList = new ThreadSafeObservableCollection<PrimaryEvaluateInfo>();
                            EvaluateInfoManager.LoadPrimaryEvaluateInfo(prjFileInfo, xElement.Attribute("id") != null ? xElement.Attribute("id").Value : null);
                        }
                    }
                    // The data XML is rewritten after the reload, so it contains the rebuilt list.
                    // The Word view model is then initialised before every document is regenerated
                    // from it.
                    ProjectFileManager.Instance.CreateDataXml(prjFileInfo);
                    var vm = ViewModelExtensions.GetVM<WordEditViewModel>(false);
                    vm.Init(false, false);
                    vm.UpdateAllWord(true);
                }
            }
        }
    }
}
