/*
 * Lets the user pick a packaged project file and turns its contents into project-number infos and
 * tables for reuse, and saves edited project data back into a bidder file. The read path unzips
 * the archive into a temporary folder and picks one of two modes, hasFenbu or hasDandu, from
 * Entry.xml's fileGenerFlag or from the extension. It checks that the archive matches the current
 * bidder file, then builds infos and tables from a local template Entry.xml through
 * ProjectReuseManager. After that it overlays values from the packaged .wbs/.wbt file or from
 * TableVerification.xml. The two save methods copy a ProjectEditInfo into a BidderFileInfo in the
 * same order: number infos, contact info, Word templates, tables, then evaluation and article
 * lists.
 */
using FileVerification.Business.DataManager;
using FileVerification.Business.ProjectReuse;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Xml.Linq;
using System.Xml.XPath;

namespace FileVerification.WPF.ViewModel.Areas.RalvaDex.VmBuss
{
    public partial class MainVmBuss_RalvaDex : WPF.ViewModelBase.Buss.MainVmBussBase
    {
        /// <summary>
        /// Returns true only after a file was chosen, unzipped and mapped; it returns false with an
        /// empty errorMsg when the dialog is cancelled, the path no longer exists or
        /// ZipHelper.UnZipFiles fails. It returns false with errorMsg set when the archive
        /// conflicts with the current bidder file or its type is unrecognised. prjInfos and tables
        /// are assigned empty collections up front, so callers always get non-null outputs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool ReadProjectDataFormFile(out ThreadSafeObservableCollection<ProjectNumberInfo> prjInfos, out ThreadSafeObservableCollection<ProjectTable> tables, out string errorMsg)
        {
            errorMsg = string.Empty;
            prjInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>();
            tables = new ThreadSafeObservableCollection<ProjectTable>();

            // Working collections filled by the ProjectReuseManager and ProjectInfoManager
            // builders; only filtered subsets of them reach the out parameters.
            ThreadSafeObservableCollection<ProjectNumberInfo> sourcePrjInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>();
            ThreadSafeObservableCollection<ProjectTable> sourceTables = new ThreadSafeObservableCollection<ProjectTable>();
            ThreadSafeObservableCollection<ValidateInfo> allValidInfo = new ThreadSafeObservableCollection<ValidateInfo>();
            ThreadSafeObservableCollection<SelectInfo> allselectinfo = new ThreadSafeObservableCollection<SelectInfo>();

            // The filter shows only *.TZS, but the extension checks below also accept .stzs, .wbs
            // and .wbt if such a path is returned.
            var dialog = new OpenFileDialog();
            dialog.Filter = "投标文件程序文件(*.TZS)|*.TZS";
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                List<TableValidate> tableValidateList = new List<TableValidate>();

                //先验证文件是否存在
                string sFullName = dialog.FileName;
                if (System.IO.File.Exists(sFullName))
                {
                    // True when the current bidder file already holds a 分部名称 project info;
                    // compared below against whether the archive contains a //Tables element.
                    var existsValue = ProjectFileManager.CurrentBidderFileInfo.ProjectInfoList.Any(t => t.Id == ProjectNumberInfoId.分部名称);
                    string setExt = System.IO.Path.GetExtension(sFullName).ToLower();
                    string tableValidateFilePath = string.Empty;
                    string wbsFilePath = string.Empty;
                    string configFilePath = string.Empty;
                    // A unique extraction folder under the user temp path: GetRandomFileName gives
                    // a name such as "abcd1234.xyz", so the folder becomes the temp path plus
                    // "abcd1234".
                    string tempBasePath = System.IO.Path.GetTempPath() + System.IO.Path.GetFileNameWithoutExtension(System.IO.Path.GetRandomFileName());
                    if (ZipHelper.UnZipFiles(sFullName, tempBasePath, false))
                    {
                        bool hasFenbu = false;
                        bool hasDandu = false;
                        if (setExt == ".tzs" || setExt == ".stzs")
                        {
                            configFilePath = tempBasePath + @"\Entry.xml";
                            // The fileGenerFlag attribute of Entry.xml decides the mode: the 清单计价版
                            // template type sets hasFenbu, the 项目分节点版 type sets hasDandu, and any
                            // other value sets neither.
                            var configType = XmlHelper.GetXmlAttributeValue(XDocument.Load(configFilePath).Root, "fileGenerFlag");
                            hasFenbu = configType == TemplateFileType.公路工程标准施工招标文件清单计价版.ToString();
                            hasDandu = configType == TemplateFileType.公路工程标准施工招标文件项目分节点版.ToString();

                            tableValidateFilePath = tempBasePath + @"\TableVerification.xml";
                            if (File.Exists(tableValidateFilePath))
                            {
                                var existsDanJia = XElement.Load(tableValidateFilePath).XPathSelectElement("//Tables") != null;
                                // The archive must agree with the open file: for example,
                                // existsValue true but no //Tables in TableVerification.xml gives
                                // the mismatch error, as does the reverse case.
                                if (existsValue != existsDanJia)
                                {
                                    errorMsg = "选择的工程量清单文件【" + (existsValue ? "含有分部，不含有单价" : "不含有分部，含有单价") + "】与本文件不一致，请重新导入。";
                                    return false;
                                }
                            }
                        }
                        else if (setExt == ".wbs")
                        {
                            // A .wbs archive always uses the hasFenbu path; its validation data is
                            // the first *.wbs under the File subfolder.
                            hasFenbu = true;
                            //获取wbs文件
                            wbsFilePath = Directory.GetFiles(tempBasePath + @"\File").Where(t => t.EndsWith(".wbs")).FirstOrDefault();
                            if (File.Exists(wbsFilePath))
                            {
                                var existsDanJia = XElement.Load(wbsFilePath).XPathSelectElement("//Tables") != null;
                                if (existsValue != existsDanJia)
                                {
                                    errorMsg = "选择的工程量清单文件【" + (existsValue ? "含有分部，不含有单价" : "不含有分部，含有单价") + "】与本文件不一致，请重新导入。";
                                    return false;
                                }
                            }
                        }
                        else if (setExt == ".wbt")
                        {
                            // A .wbt archive always uses the hasDandu path; unlike .wbs, no
                            // //Tables consistency check is made here.
                            hasDandu = true;
                            //获取wbs文件
                            wbsFilePath = Directory.GetFiles(tempBasePath + @"\File").Where(t => t.EndsWith(".wbt")).FirstOrDefault();
                        }

                        // Reached with neither flag only for a .tzs/.stzs whose fileGenerFlag
                        // matched no known template type.
                        if (!hasFenbu && !hasDandu)
                        {
                            errorMsg = "文件不正确，请重新选择。";
                            return false;
                        }

                        if (hasFenbu)
                        {
                            // The local template comes from the open file rather than the archive:
                            // FB when the bidder file has 分部名称, otherwise DD. configFilePath is
                            // repointed at the application's FileTemplate copy of that template's
                            // Entry.xml.
                            string id = existsValue ? TemplateVersion.FB.ToString() : TemplateVersion.DD.ToString();
                            ConfigInfoManager.PrepareFileTemplateFile(id, "", "");
                            configFilePath = AppDomain.CurrentDomain.BaseDirectory + @"FileTemplate\" + id + @"\Entry.xml";
                        }
                        else if (hasDandu)
                        {
                            ConfigInfoManager.PrepareFileTemplateFile(TemplateVersion.DDSP.ToString(), "", "");
                            configFilePath = AppDomain.CurrentDomain.BaseDirectory + @"FileTemplate\" + TemplateVersion.DDSP.ToString() + @"\Entry.xml";
                        }

                        if (!string.IsNullOrEmpty(configFilePath))
                        {

                            // The template Entry.xml gives the structure of infos and tables; the
                            // returned document is reused below to read Specialized/WorkItem
                            // entries.
                            XDocument doc = ProjectReuseManager.ProjectInfosBuild(sourcePrjInfos, allValidInfo, configFilePath, ProjectFileManager.CurrentBidderFileInfo.BaseDir);
                            ProjectReuseManager.ProjectTablesBuild(sourceTables, allValidInfo, tableValidateList, doc);
                            // Values come from the packaged .wbs/.wbt when one was found;
                            // otherwise from TableVerification.xml if it was extracted.
                            if (!string.IsNullOrEmpty(wbsFilePath))
                            {
                                XDocument validDoc = XDocument.Load(wbsFilePath);
                                ProjectReuseManager.ProjectInfoCmpt(sourcePrjInfos, allValidInfo, validDoc);
                                ProjectReuseManager.ProjectTableFieldCmpt(sourceTables, validDoc, true);
                            }
                            else if(!string.IsNullOrEmpty(tableValidateFilePath) && File.Exists(tableValidateFilePath))
                            {
                                ProjectInfoManager.GetAllModel(tableValidateFilePath, sourcePrjInfos);

                                XElement configDoc = XElement.Load(tableValidateFilePath);
                                var prjInfoWZC = sourcePrjInfos.FirstOrDefault(t => t.Id == ProjectNumberInfoId.分部名称);
                                if (prjInfoWZC != null)
                                {
                                    // Looks up the Tables node whose id equals the enum name of
                                    // the 分部名称 info. If its tableReadonly attribute contains
                                    // SP第二季度清单复核, the info is renamed 分部分项名称.
                                    XElement wzcPrj = configDoc.XPathSelectElement("//TableGroup/Tables[@id ='" + prjInfoWZC.Id + "']");
                                    if (wzcPrj!= null && XmlHelper.GetXmlAttributeValue(wzcPrj, "tableReadonly").Contains("SP第二季度清单复核"))
                                    {
                                        prjInfoWZC.Name = "分部分项名称";
                                    }
                                }

                                ProjectInfoManager.GetProjectTableList(tableValidateFilePath, sourceTables);
                            }

                            // Select lists are refreshed only when the template defines at least
                            // one WorkItem.
                            var allSpecialInfo = doc.XPathSelectElements("Table/TableInfo/Specialized/WorkItem").ToList();
                            if (allSpecialInfo != null && allSpecialInfo.Count > 0)
                            {
                                ProjectReuseManager.SelectListUpdate(allselectinfo, allSpecialInfo);
                            }
                            if (hasFenbu)
                            {
                                // In hasFenbu mode only infos whose BelongTable is "3" or "4" are
                                // offered, each formatted for display.
                                prjInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>(sourcePrjInfos.Where(t => t.BelongTable == "3" || t.BelongTable == "4").ToList());
                                foreach (var model in prjInfos)
                                {
                                    ProjectReuseManager.FormatProjectInfoValue(model);//静态表格式化（非工程量清单替换）
                                }

                                // Only 项目规范表 and 合同段表 tables are kept, matched by their enum
                                // values as strings. Every row starts selected and gets a
                                // back-reference to its owning table through PrjTable.
                                tables = new ThreadSafeObservableCollection<ProjectTable>(sourceTables.Where(t => t.BelongTable == ((int)ProjectBelongTable.项目规范表).ToString() || t.BelongTable == ((int)ProjectBelongTable.合同段表).ToString()).ToList());
                                foreach (var table in tables)
                                {
                                    table.IsShowSelect = true;
                                    foreach (var item in table.TabRows)
                                    {
                                        item.IsSelected = true;
                                        item.PrjTable = table;
                                        foreach (var row in item.TabRows.Values)
                                        {
                                            ProjectReuseManager.FormatProjectSpecializedInfoValue(row);//静态表格式化（非工程量清单替换）

                                        }
                                    }
                                }
                            }
                            else
                            {
                                // hasDandu mapping runs only if WordMutliFieldRefer.data exists in
                                // the application folder; without it the tables output stays
                                // empty.
                                string WordMutliFieldFilePath = AppDomain.CurrentDomain.BaseDirectory + @"WordMutliFieldRefer.data";
                                if (File.Exists(WordMutliFieldFilePath))
                                {
                                    var wordSameFieldNameList = ProjectReuseManager.GetSameWordFieldName(prjInfos, sourcePrjInfos, WordMutliFieldFilePath);
                                    // A JSON round trip of the current bidder file's table list,
                                    // so clearing TabRows below affects only this working set. The
                                    // emptied tables are then handed to ProjectTableMapperDic as
                                    // the target layout.
                                    ThreadSafeObservableCollection<ProjectTable> projectTableDD = new ThreadSafeObservableCollection<ProjectTable>(
                                        JsonHelper.Deserialize<List<ProjectTable>>(JsonHelper.Serialize(ProjectFileManager.CurrentBidderFileInfo.ProjectTableList.ToList()))
                                        );

                                    foreach (var table in projectTableDD)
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
                                    ProjectReuseManager.ProjectTableMapperDic(tables, sourceTables, wordSameFieldNameList, projectTableDD);
                                }
                            }
                        }

                        // Applies to both modes: infos with IsShow false are dropped, and
                        // visibility is then set against the current bidder file.
                        prjInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>(prjInfos.Where(t => t.IsShow).ToList());
                        ProjectInfoManager.SetProjectInfoVisible(ProjectFileManager.CurrentBidderFileInfo, prjInfos);

                        //删除临时文件
                        FileHelper.DeleteFileByDirectory(new DirectoryInfo(tempBasePath));
                        // The temporary extraction folder is deleted just before this success
                        // return.
                        return true;
                    }


                }
            }
            return false;
        }

        /// <summary>
        /// Writes edited project data into prjFileInfo. The out lists report which project-number
        /// info ids and which table ids changed, for use by the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SaveProjectInfo(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo, out List<string> editPrjInfoIds, out  List<string> editTableIds)
        {
            editPrjInfoIds = new List<string>();
            editTableIds = new List<string>();

            // Called before SaveEditProjectNumberInfo, so it sees prjFileInfo before the edited
            // values are written into it.
            projectEditInfo.ValueChangedWordCatalogIds(prjFileInfo);

            var prjInfoIds = prjFileInfo.SaveEditProjectNumberInfo(projectEditInfo.AllProjectNumberList);
            editPrjInfoIds.AddRange(prjInfoIds);

            // Word templates are always reloaded here after number infos are saved, whereas
            // SaveProjectReuseInfo reloads only when catalog ids are pending.
            ProjectFileManager.Instance.ReloadWordTemplateList(prjFileInfo);
            // Any edited contact field (contact person, address, postal code, fax or phone)
            // triggers a save of the 招标人/代理 contact info.
            if (projectEditInfo.AllProjectNumberList.Any(t => t.EditType == ProjectNumberInfoEditType.联系人 || t.EditType == ProjectNumberInfoEditType.联系地址 || t.EditType == ProjectNumberInfoEditType.邮政编码 || t.EditType == ProjectNumberInfoEditType.传真 || t.EditType == ProjectNumberInfoEditType.联系电话))
            {
                ProjectInfoManager.SaveZbrAndZbdlInfo(prjFileInfo);
            }

            if (projectEditInfo.NeedReloadWordCatalogIds.Count > 0)
            {
                // Only the catalogs listed in NeedReloadWordCatalogIds are refreshed in the Word
                // edit view model.
                ViewModelExtensions.GetVM<WordEditViewModel>().LoadWordTemplateList(projectEditInfo.NeedReloadWordCatalogIds);
            }

            //修改过的表分部数据
            var prjInfoSpecialIds = SaveProjectTable(prjFileInfo, projectEditInfo, null);
            // Ids returned by the table save are reported with the number-info ids, not with
            // editTableIds.
            editPrjInfoIds.AddRange(prjInfoSpecialIds);

            // A table counts as edited when at least one of its rows is selected; Distinct guards
            // against repeated table ids.
            editTableIds.AddRange(projectEditInfo.AllProjectTableList.Where(t => t.TabRows.Any(f => f.IsSelected)).Select(t => t.Id).Distinct());

            //保存方案说明信息

            if (FormatHelper.SortIdxCompare(prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion, "v1.0.8", true))
            {
                // The serialize/deserialize round trip gives prjFileInfo new instances instead of
                // the edit-session objects. ResetList then replaces the target collection's
                // contents with them.
                var json = JsonHelper.Serialize(projectEditInfo.PrimaryEvaluateInfoList);
                prjFileInfo.PrimaryEvaluateInfoList.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<PrimaryEvaluateInfo>>(json));
            }

            // The tech articles list and the Swb lists below are copied unconditionally, each by
            // the same JSON round trip.
            var json2 = JsonHelper.Serialize(projectEditInfo.TechArticlesList);
            prjFileInfo.TechArticlesList.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<TechReviewArticles>>(json2));

            //更新项目字段数据
            var jsonswb = JsonHelper.Serialize(projectEditInfo.SwbPrimaryEvaluateInfoList);
            prjFileInfo.SwbPrimaryEvaluateInfoList.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<PrimaryEvaluateInfo>>(jsonswb));
            var jsonswb2 = JsonHelper.Serialize(projectEditInfo.TechArticlesListSwb);
            prjFileInfo.TechArticlesListSwb.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<TechReviewArticles>>(jsonswb2));

        }



        /// <summary>
        /// Same save sequence as SaveProjectInfo, used for project reuse, but it reports no changed
        /// ids. It also does not call ValueChangedWordCatalogIds first.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SaveProjectReuseInfo(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo)
        {
            var prjInfoIdst = prjFileInfo.SaveEditProjectNumberInfo(projectEditInfo.AllProjectNumberList);

            // As in SaveProjectInfo, a change to any contact field saves the 招标人/代理 contact info
            // again.
            if (projectEditInfo.AllProjectNumberList.Any(t => t.EditType == ProjectNumberInfoEditType.联系人 || t.EditType == ProjectNumberInfoEditType.联系地址 || t.EditType == ProjectNumberInfoEditType.邮政编码 || t.EditType == ProjectNumberInfoEditType.传真 || t.EditType == ProjectNumberInfoEditType.联系电话))
            {
                ProjectInfoManager.SaveZbrAndZbdlInfo(prjFileInfo);
            }

            // Here the Word template list is reloaded only when catalog ids are pending, before
            // the view model refreshes those catalogs.
            if (projectEditInfo.NeedReloadWordCatalogIds.Count > 0)
            {
                ProjectFileManager.Instance.ReloadWordTemplateList(prjFileInfo);
                ViewModelExtensions.GetVM<WordEditViewModel>().LoadWordTemplateList(projectEditInfo.NeedReloadWordCatalogIds);
            }

            //修改过的表分部数据
            var prjInfoIdsst = SaveProjectTable(prjFileInfo, projectEditInfo, null);

            //编辑保存方案说明信息

            if (FormatHelper.SortIdxCompare(prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion, "v1.0.8", true))
            {
                // Copied under the same v1.0.8 version condition as in SaveProjectInfo.
                var json = JsonHelper.Serialize(projectEditInfo.PrimaryEvaluateInfoList);
                prjFileInfo.PrimaryEvaluateInfoList.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<PrimaryEvaluateInfo>>(json));
            }

            // Tech articles and both Swb lists are always replaced with deserialized copies of the
            // edited lists.
            var json2 = JsonHelper.Serialize(projectEditInfo.TechArticlesList);
            prjFileInfo.TechArticlesList.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<TechReviewArticles>>(json2));

            //更新项目字段数据
            var jsonswb = JsonHelper.Serialize(projectEditInfo.SwbPrimaryEvaluateInfoList);
            prjFileInfo.SwbPrimaryEvaluateInfoList.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<PrimaryEvaluateInfo>>(jsonswb));
            var jsonswb2 = JsonHelper.Serialize(projectEditInfo.TechArticlesListSwb);
            prjFileInfo.TechArticlesListSwb.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<TechReviewArticles>>(jsonswb2));
        }
    }
}
