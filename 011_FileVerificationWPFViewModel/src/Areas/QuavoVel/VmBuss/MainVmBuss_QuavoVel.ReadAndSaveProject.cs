/*
 * Reads a project package that the user picks (a .pbj or .zip archive) into lists of project
 * values and tables, and writes edited project values, tables and review lists back into a bidder
 * file. Reading unpacks the archive into a temporary folder, uses the archive content to choose
 * one of two parser templates, builds empty structures from that template and then fills them from
 * either a parsed product in the archive or the packed project file. Saving writes number values
 * first and then table data, and derives summary values for staff tables. It then resets the
 * evaluation and article lists from a serialized form of the edited lists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Xml.Linq;
using System.Xml.XPath;
using FileVerification.Business.DataManager;
using FileVerification.Business.ProjectReuse;
using FileVerification.Common;
using FileVerification.EnvironmentUtil.BaseEnv.Areas.QuavoVel;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using Zenrefen.BaseInfoCheck;

namespace FileVerification.WPF.ViewModel.Areas.QuavoVel.VmBuss
{
    /// <summary>
    /// 主窗体相关业务
    /// </summary>
    public partial class MainVmBuss_QuavoVel : MainVmBussBase
    {
        #region 读取工程信息

        /// <summary>
        /// 读取工程信息
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool ReadProjectDataFormFile(out ThreadSafeObservableCollection<ProjectNumberInfo> prjInfos,
            out ThreadSafeObservableCollection<ProjectTable> tables,
            out string errorMsg)

        {
            // Every out value is assigned before the dialog opens, so callers get empty, non-null
            // collections even when the method returns false.
            errorMsg = string.Empty;
            prjInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>();
            tables = new ThreadSafeObservableCollection<ProjectTable>();
            ThreadSafeObservableCollection<ProjectNumberInfo> allPrjInfo = new ThreadSafeObservableCollection<ProjectNumberInfo>();
            ThreadSafeObservableCollection<ProjectTable> allTables = new ThreadSafeObservableCollection<ProjectTable>();
            ThreadSafeObservableCollection<ValidateInfo> validateList = new ThreadSafeObservableCollection<ValidateInfo>();
            ThreadSafeObservableCollection<SelectInfo> allSelectList = new ThreadSafeObservableCollection<SelectInfo>();
            // The filter shows only .pbj and .zip files; cancelling the dialog falls through to
            // the final return false.
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = "(*.pbj,*.zip)|*.pbj;*.zip";
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                // Passed to the table builder below, which can add to it; its contents are not
                // read again in this method.
                var sameNameFieldList = new List<TableValidate>();
                string file = dialog.FileName;
                if (File.Exists(file))
                {
                    // Lower-casing lets the switch match any casing, so a file named a.PBJ takes
                    // the .pbj branch.
                    string fileNameWithExtension = Path.GetExtension(file).ToLower();
                    string parserFileName = "";
                    string projectFilePath = "";
                    string infoXmlPath = "";
                    // A random name from GetRandomFileName, without its extension, is appended to
                    // the system temp path so that each read unpacks into its own folder.
                    string tempOutputPath = System.IO.Path.GetTempPath() + Path.GetFileNameWithoutExtension(Path.GetRandomFileName());
                    // Both archive types are unpacked the same way; if unpacking fails the method
                    // returns false with empty outputs.
                    if (ZipHelper.UnZipFiles(file, tempOutputPath, false))
                    {
                        // These flags select the template: the first leads to the Ybj parser file
                        // and the second to the Ebj parser file, and the first is checked first.
                        bool isZbJson1 = false;
                        bool isZbJson2 = false;
                        switch (fileNameWithExtension)
                        {
                            case ".pbj":
                                {
                                    // A .pbj archive must contain Info.xml at its root, and its
                                    // UtilType attribute decides which of the two template kinds
                                    // it is.
                                    infoXmlPath = tempOutputPath + "\\Info.xml";
                                    var xdoc = XDocument.Load(infoXmlPath);
                                    // Any UtilType that matches neither enum name leaves both
                                    // flags false, so the check below rejects the file.
                                    string utilType = XmlHelper.GetXmlAttributeValue(xdoc.Root, "UtilType");
                                    isZbJson1 = utilType == TemplateFileType.一览_输配一体.ToString();
                                    isZbJson2 = utilType ==  TemplateFileType.一览_输配一体2.ToString();
                                    // Only the .pbj branch sets this path, so only .pbj files can
                                    // be filled from the packed project file further down.
                                    projectFilePath = tempOutputPath + "\\Project.pbj";
                                    break;
                                }
                            case ".zip":
                                {
                                    isZbJson1 = true;
                                    // The first file in ZbJsonList whose name without extension
                                    // ends in "-1" is used, so report-1.xml matches and
                                    // report-2.xml does not; a missing folder leaves the name
                                    // null.
                                    parserFileName = Directory.Exists(tempOutputPath + "\\ZbJsonList\\") ? Directory.GetFiles(tempOutputPath + "\\ZbJsonList\\").Where(p => Path.GetFileNameWithoutExtension(p).EndsWith("-1")).FirstOrDefault() : null;//获取zip中自动化解析产物
                                    break;
                                }
                            case ".zip2":
                                {
                                    isZbJson2 = true;
                                    // Unlike the branch above, this one calls GetFiles without
                                    // first checking that the folder exists.
                                    parserFileName = Directory.GetFiles(tempOutputPath + "\\ZbJsonList2\\").Where(p => Path.GetFileNameWithoutExtension(p).EndsWith("-1")).FirstOrDefault();//获取zip中自动化解析产物
                                    break;
                                }
                            default:
                                break;
                        }
                        // Returns before the values are built, with an error message for the
                        // caller to show.
                        if (!isZbJson1 && !isZbJson2)
                        {
                            errorMsg = "模板类型和文件类型不匹配";
                            return false;
                        }

                        if (isZbJson1)
                        {
                            // Prepares the template files for the matching bidder file type before
                            // the parser XML below is read.
                            ConfigInfoManager.PrepareFileTemplateFile(BidderFileType.施组招标清单对应工程量清单施组.ToString(), "", "");
                            //预算
                            infoXmlPath = AppDomain.CurrentDomain.BaseDirectory + @"FileTemplateManage\FileTemplateFile\Ybj\DataParser-Ybj.xml";
                        }
                        else if (isZbJson2)
                        {
                            // Same preparation as above, for the second-level bidder file type.
                            ConfigInfoManager.PrepareFileTemplateFile(BidderFileType.施组招标清单对应工程量清单施组_二级文件.ToString(), "", "");
                            //二级
                            infoXmlPath = AppDomain.CurrentDomain.BaseDirectory + @"FileTemplateManage\FileTemplateFile\Ebj\DataParser-Ebj.xml";
                        }

                        // By this point one flag is set, so this always holds one of the two
                        // template paths, which overwrite any Info.xml path from the .pbj branch.
                        if (!string.IsNullOrEmpty(infoXmlPath))
                        {
                            // Builds every project value and table from the template first; the
                            // returned node is used again below to find the special-equipment
                            // tables.
                            var projectInfoNode = ProjectReuseManager.ProjectInfosBuild(allPrjInfo, validateList, infoXmlPath, ProjectFileManager.CurrentBidderFileInfo.BaseDir);
                            ProjectReuseManager.ProjectTablesBuild(allTables, validateList, sameNameFieldList, projectInfoNode);
                            List<XElement> specTables;
                            // A parsed product from a .zip takes priority; a .pbj has no parser
                            // name and falls to the project file, and a .zip without a "-1" file
                            // keeps only the template values.
                            if (!string.IsNullOrEmpty(parserFileName))//解析自动化的
                            {
                                var parserDocument = XDocument.Load(parserFileName);
                                ProjectReuseManager.ProjectInfoCmpt(allPrjInfo, validateList, parserDocument);
                                ProjectReuseManager.ProjectTableFieldCmpt(allTables, parserDocument, true);
                            }
                            else if (!string.IsNullOrEmpty(projectFilePath))
                            {
                                ProjectInfoManager.GetAllModel(projectFilePath, allPrjInfo);
                                ProjectInfoManager.GetProjectTableList(projectFilePath, allTables);
                            }

                            // Selects template tables whose UseTable attribute marks them as
                            // special-equipment tables, and fills the select list from them when
                            // any are found.
                            specTables = projectInfoNode.XPathSelectElements("Project/Tables/Table[@UseTable='特种设备']").ToList(); //获取特种设备表格节点
                            if (specTables != null && specTables.Count > 0)
                            {
                                ProjectReuseManager.SelectListUpdate(allSelectList, specTables);
                            }
                            if (isZbJson1)
                            {
                                // For the first template kind, only entries not flagged as special
                                // are returned, each passed through the value formatter.
                                prjInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>(allPrjInfo.Where(p => !p.IsSpecialProject).ToList());
                                foreach (var prjInfo in prjInfos)
                                {
                                    ProjectReuseManager.FormatProjectInfoValue(prjInfo);
                                }
                                // Every kept table is shown with a selection column, and every row
                                // starts selected and is given a link back to its table before its
                                // cells are formatted.
                                tables = new ThreadSafeObservableCollection<ProjectTable>(allTables.Where(p => !p.IsSpecialTable).ToList());
                                foreach (var table in tables)
                                {
                                    table.IsShowSelect = true;
                                    foreach (var row in table.TabRows)
                                    {
                                        row.IsSelected = true;
                                        row.PrjTable = table;
                                        foreach (var cell in row.TabRows.Values)
                                        {
                                            ProjectReuseManager.FormatProjectSpecializedInfoValue(cell);
                                        }
                                    }
                                }
                            }
                            else if (isZbJson2)
                            {
                                // The second template kind is mapped only when this config file
                                // exists; otherwise tables keep their empty initial value.
                                string configFile = AppDomain.CurrentDomain.BaseDirectory + @"FileTemplateManage\EbidCellProperty.xml";
                                if (File.Exists(configFile))
                                {
                                    // Builds a name-matching dictionary from the config file; it
                                    // and the prepared bidder tables drive the table mapping
                                    // below.
                                    var dic = ProjectReuseManager.GetSameWordFieldName(prjInfos, allPrjInfo, configFile);
                                    //投标文件的表格节点
                                    var bidderTables = new ThreadSafeObservableCollection<ProjectTable>(JsonHelper.Deserialize<List<ProjectTable>>(
                                        JsonHelper.Serialize(ProjectFileManager.CurrentBidderFileInfo.ProjectTableList.ToList())));
                                    // The bidder file's tables are taken from a JSON round trip of
                                    // the current list, and their rows are cleared or created
                                    // empty so they act as blank targets for the mapping.
                                    foreach (var table in bidderTables)
                                    {
                                        if (table.TabRows != null) table.TabRows.Clear();
                                        else table.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                                    }
                                    ProjectReuseManager.ProjectTableMapperDic(tables, allTables, dic, bidderTables);
                                }
                            }
                        }
                        //过滤结果集
                        prjInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>(prjInfos.Where(p => p.IsVisible != 0).ToList());
                        ProjectInfoManager.SetProjectInfoVisible(ProjectFileManager.CurrentBidderFileInfo, prjInfos);
                        // The temporary folder is deleted only on this success path.
                        FileHelper.DeleteFileByDirectory(new DirectoryInfo(tempOutputPath));
                        return true;
                    }
                }
            }
            // Reached when the dialog is cancelled, the file is missing or unpacking fails.
            return false;
        }

        #endregion

        #region 保存工程信息
        /// <summary>
        /// 保存工程信息
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SaveProjectInfo(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo, out List<string> editPrjInfoIds, out List<string> editTableIds)
        {
            // Both id lists start empty and are filled as each part is saved, so the caller learns
            // which values and tables changed.
            editPrjInfoIds = new List<string>();
            editTableIds = new List<string>();
            // Runs before any value is saved, while the bidder file still holds its old values.
            projectEditInfo.ValueChangedWordCatalogIds(prjFileInfo);

            //工程信息
            List<string> ids = prjFileInfo.SaveEditProjectNumberInfo(projectEditInfo.AllProjectNumberList);
            editPrjInfoIds.AddRange(ids);
            // The word template list is reloaded on every save, not only when catalog ids are
            // queued.
            ProjectFileManager.Instance.ReloadWordTemplateList(prjFileInfo);
            //重新联动
            if (projectEditInfo.AllProjectNumberList.Any(p => p.NeedChangeValue || p.ValidateType == (int)ValidateType.施工单位工程项目名称))
            {
                ProjectInfoManager.SaveZbrAndZbdlInfo(prjFileInfo);
            }

            // Only the catalogs queued in NeedReloadWordCatalogIds are reloaded in the word editor
            // view model.
            if (projectEditInfo.NeedReloadWordCatalogIds.Count > 0)
            {
                ViewModelExtensions.GetVM<WordEditViewModel>(false).LoadWordTemplateList(projectEditInfo.NeedReloadWordCatalogIds);
            }

            //表格数据
            List<string> ids1 = SaveProjectTable(prjFileInfo, projectEditInfo);
            editPrjInfoIds.AddRange(ids1);
            // A table id is reported only when at least one of its rows is marked edited, and each
            // id is listed once.
            editTableIds.AddRange(projectEditInfo.AllProjectTableList.Where(p => p.TabRows.Any(s => s.IsEdited)).Select(p => p.Id).Distinct());

            //一级评审JSON
            if (FormatHelper.SortIdxCompare(prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion, "1.1.1.2"))
            {
                var jsonPrimaryEvaluate = JsonHelper.Serialize(projectEditInfo.PrimaryEvaluateInfoList);
                prjFileInfo.PrimaryEvaluateInfoList.ResetList(
                    JsonHelper.Deserialize<ThreadSafeObservableCollection<PrimaryEvaluateInfo>>(jsonPrimaryEvaluate));
            }
            // Each remaining list is reset from a deserialized form of the serialized edit list on
            // every save, whatever the version.
            var jsonTechArticles = JsonHelper.Serialize(projectEditInfo.TechArticlesList);
            prjFileInfo.TechArticlesList.ResetList(
                JsonHelper.Deserialize<ThreadSafeObservableCollection<TechReviewArticles>>(jsonTechArticles));
            //二级评审JSON
            var jsonSwbPrimaryEvaluate = JsonHelper.Serialize(projectEditInfo.SwbPrimaryEvaluateInfoList);
            prjFileInfo.SwbPrimaryEvaluateInfoList.ResetList(
                JsonHelper.Deserialize<ThreadSafeObservableCollection<PrimaryEvaluateInfo>>(jsonSwbPrimaryEvaluate));

            var jsonTechArticlesSwb = JsonHelper.Serialize(projectEditInfo.TechArticlesListSwb);
            prjFileInfo.TechArticlesListSwb.ResetList(
                JsonHelper.Deserialize<ThreadSafeObservableCollection<TechReviewArticles>>(jsonTechArticlesSwb));
        }


        /// <summary>
        /// 保存工程复用信息
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SaveProjectReuseInfo(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo)
        {
            //工程信息
            prjFileInfo.SaveEditProjectNumberInfo(projectEditInfo.AllProjectNumberList);
            //重新联动
            if (projectEditInfo.AllProjectNumberList.Any(p => p.NeedChangeValue || p.ValidateType == (int)ValidateType.施工单位工程项目名称))
            {
                // Same linked-value rule as in SaveProjectInfo, but no ids are collected for the
                // caller here.
                ProjectInfoManager.SaveZbrAndZbdlInfo(prjFileInfo);
            }

            // Unlike SaveProjectInfo, the word template list is reloaded only when catalog ids are
            // queued.
            if (projectEditInfo.NeedReloadWordCatalogIds.Count > 0)
            {
                ProjectFileManager.Instance.ReloadWordTemplateList(prjFileInfo);
                // The view model is asked for with false as its argument, as in SaveProjectInfo.
                ViewModelExtensions.GetVM<WordEditViewModel>(false).LoadWordTemplateList(projectEditInfo.NeedReloadWordCatalogIds);
            }
            //表格数据
            SaveProjectTable(prjFileInfo, projectEditInfo);

            //一级评审JSON
            if (FormatHelper.SortIdxCompare(prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion, "1.1.1.2"))
            {
                // Version-gated copy of the first-level evaluation list, matching SaveProjectInfo.
                var jsonPrimaryEvaluate = JsonHelper.Serialize(projectEditInfo.PrimaryEvaluateInfoList);
                prjFileInfo.PrimaryEvaluateInfoList.ResetList(
                    JsonHelper.Deserialize<ThreadSafeObservableCollection<PrimaryEvaluateInfo>>(jsonPrimaryEvaluate));
            }
            // The article and second-level lists are reset the same way as in SaveProjectInfo.
            var jsonTechArticles = JsonHelper.Serialize(projectEditInfo.TechArticlesList);
            prjFileInfo.TechArticlesList.ResetList(
                JsonHelper.Deserialize<ThreadSafeObservableCollection<TechReviewArticles>>(jsonTechArticles));
            //二级评审JSON
            var jsonSwbPrimaryEvaluate = JsonHelper.Serialize(projectEditInfo.SwbPrimaryEvaluateInfoList);
            // Second-level evaluation entries use the same item type as the first level but have a
            // separate target list.
            prjFileInfo.SwbPrimaryEvaluateInfoList.ResetList(
                JsonHelper.Deserialize<ThreadSafeObservableCollection<PrimaryEvaluateInfo>>(jsonSwbPrimaryEvaluate));

            // Second-level articles follow the same serialize-then-reset step.
            var jsonTechArticlesSwb = JsonHelper.Serialize(projectEditInfo.TechArticlesListSwb);
            prjFileInfo.TechArticlesListSwb.ResetList(
                JsonHelper.Deserialize<ThreadSafeObservableCollection<TechReviewArticles>>(jsonTechArticlesSwb));
        }

        /// <summary>
        /// 保存工程表格数据
        /// </summary>
        /// <param name="specTables">指定的工程表格</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override List<string> SaveProjectTable(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo, IList<ProjectTable> specTables = null)
        {
            // With no specTables argument, every table in the edit info is saved; a given list
            // narrows both the save and the staff-table checks below.
            IList<ProjectTable> validTables = specTables ?? projectEditInfo.AllProjectTableList;
            List<string> editPrjInfoIds = new List<string>();
            // Tables are saved before the summaries are built, because the summary reads
            // prjFileInfo.ProjectTableList rather than the edited tables.
            prjFileInfo.SaveEditProjectTable(validTables);

            // The main-staff summary is rebuilt only when a saved table is a main-staff table.
            if (validTables.Any(p => p.UseTable == TableType.主要人员表.ToDescription()))
            {
                // The summary goes into the number value tagged for the specialty's main staff; if
                // none exists nothing is written or reported.
                ProjectNumberInfo userValueInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.Tag == GetSetPortName.本专业主要人员.ToString());
                if (userValueInfo != null)
                {
                    // Joins the entries with a line-break separator and true as the last argument.
                    var content = Env_QuavoVel.GetZzContent(prjFileInfo,prjFileInfo.ProjectTableList, @"\r\n", true);
                    userValueInfo.Value = content;
                    editPrjInfoIds.Add(userValueInfo.Id);
                }
            }

            // The technical-staff summary writes to the same tag as the block above, so when both
            // table types are saved this value replaces the earlier one.
            if (validTables.Any(p => p.UseTable == TableType.技术人员表.ToDescription()))
            {
                ProjectNumberInfo yanshouValueInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.Tag == GetSetPortName.本专业主要人员.ToString());
                if (yanshouValueInfo != null)
                {
                    var configVersion = prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion;

                    // Joins the entries with a full-width semicolon separator and false as the
                    // last argument.
                    string content = Env_QuavoVel.GetZzContent(prjFileInfo,prjFileInfo.ProjectTableList, @"；", false);
                    // When the construction-unit value is the fixed sample unit name, the derived
                    // content is replaced with fixed sample text.
                    if (prjFileInfo.ProjectInfoList.Where(p => p.UseTable == TableValueUsePos.施工单位.ToDescription()).Select(p => p.Value).FirstOrDefault() == @"示例施工单位")
                    {
                        // Which of the two sample texts is used depends on comparing the config
                        // version with the shown version string: one separates entries with commas
                        // and the other with line breaks.
                        if (FormatHelper.SortIdxCompare(configVersion, @"2.1.0.002", false))
                        {
                            content = @"张三/电力自动化专业工程师，李四/电气高级专业工程师，王五/电力自动化高级专业工程师";
                        }
                        else
                        {
                            content = @"张三/电力自动化专业工程师\r\n李四/电气高级专业工程师\r\n王五/电力自动化高级专业工程师";
                        }
                    }
                    // The written value's id is reported so the caller can track it as edited.
                    yanshouValueInfo.Value = content;
                    editPrjInfoIds.Add(yanshouValueInfo.Id);
                }
            }
            // Holds at most two entries, one from each staff-table block, and both can be the same
            // id.
            return editPrjInfoIds;
        }

        #endregion 保存工程信息
    }
}
