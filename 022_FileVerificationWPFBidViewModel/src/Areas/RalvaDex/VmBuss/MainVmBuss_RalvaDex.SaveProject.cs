/*
 * Keeps a bidder project's edited tables and the project number, section number, name and type
 * records in step with each other. SaveProjectReuseInfo stores the edited number records,
 * refreshes Word templates when catalogs are flagged for reload, and then saves every edited table
 * through SaveProjectTable. SaveProjectTable recomputes the project type from the
 * evaluation-method flag and saves the tables. It then copies the key cells of the basic-info
 * table and of the TableZbsZbyqs table into the matching number records and into dependent table
 * cells. It returns the ids of the records it changed and queues reloads on the project-info view
 * model. GetZbXmlFile picks an XML file from a folder's "xml" subfolder.
 */
namespace FileVerification.WPF.Bid.ViewModel.Areas.RalvaDex.VmBuss
{
    using Caliburn.Micro;
    #region 引 用 命 名 空 间

    using FileVerification.Common;
    using FileVerification.EnvironmentUtil;
    using Model;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using WPF.ViewModelBase;
    using WPF.ViewModelBase.Buss;
    #endregion
    /// <summary>
    /// 主界面里的Buss业务操作类
    /// </summary>
    public partial class MainVmBuss_RalvaDex : MainVmBussBase
    {
        /// <summary>
        /// Saves the number records first, so the table pass that follows compares against and
        /// overwrites values that are already stored. The list returned by SaveProjectTable is
        /// discarded here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SaveProjectReuseInfo(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo)
        {
            prjFileInfo.SaveEditProjectNumberInfo((IList<ProjectNumberInfo>)projectEditInfo.AllProjectNumberList);
            // Template reload only runs when earlier edits flagged catalog ids. The ids are passed
            // through unchanged to the Word edit view model after the project file manager reloads
            // its template list.
            if (projectEditInfo.NeedReloadWordCatalogIds.Count > 0)
            {
                Business.DataManager.ProjectFileManager.Instance.ReloadWordTemplateList(prjFileInfo);
                ViewModelExtensions.GetVM<WordEditViewModel>(false).LoadWordTemplateList(projectEditInfo.NeedReloadWordCatalogIds);
            }
            // Passing null for specTables makes SaveProjectTable use AllProjectTableList, so every
            // edited table is saved.
            this.SaveProjectTable(prjFileInfo, projectEditInfo, null);
        }

        /// <summary>
        /// When specTables is given, only those tables are saved, unless the project type changes;
        /// then the remaining edited tables are added to specTables itself, so the caller's list
        /// grows. Returns the ids of number records whose values were replaced, and an id can
        /// appear more than once.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override List<string> SaveProjectTable(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo, IList<ProjectTable> specTables = null)
        {
            IList<ProjectTable> prjEditTableList = specTables == null ? projectEditInfo.AllProjectTableList : specTables;
            List<string> updateProjectNumberIdList = new List<string>();
            ThreadSafeObservableCollection<ProjectTable> allProjectTable = prjFileInfo.ProjectTableList;
            ThreadSafeObservableCollection<ProjectNumberInfo> allProjectNumber = prjFileInfo.ProjectInfoList;

            // The stored basic-info table is looked up before SaveEditProjectTable runs, so the
            // comparison below uses the values held before this save.
            ProjectTable tableNiheHis = allProjectTable.FirstOrDefault(n => n.CatalogId == ProjectTableObjects.ProjectCatalog.Id);
            ProjectTable tableNiheNew = prjEditTableList.FirstOrDefault(n => n.CatalogId == ProjectTableObjects.ProjectCatalog.Id);

            List<string> needReloadCatalogIds = new List<string>();
            bool HasNewProjectType = false;
            if (tableNiheHis != null && tableNiheNew != null)
            {
                // The flag counts as present when any cell in any row has the "是否综合评标" save key.
                // Its value is not read.
                var oldHasNihe = tableNiheHis.TabRows.Any(n => n.TabRows.Values.Any(m => m.ColDef.KeyForSave == "是否综合评标"));
                var newHasNihe = tableNiheNew.TabRows.Any(n => n.TabRows.Values.Any(m => m.ColDef.KeyForSave == "是否综合评标"));

                ProjectNumberInfo numberProjectType = allProjectNumber.FirstOrDefault(n => n.CatalogId == ProjectTableObjects.NumberCatalogProjectType);
                if (numberProjectType != null)
                {
                    // The type is rewritten when the flag appeared or vanished, or when the stored
                    // type is not the one the flag implies. For example, flag present and stored
                    // type "最低评价法" gives "综合评估法", and the record id is queued for reload.
                    if (oldHasNihe != newHasNihe || numberProjectType.Value != (newHasNihe ? "综合评估法" : "最低评价法"))
                    {
                        numberProjectType.Value = newHasNihe ? "综合评估法" : "最低评价法";
                        needReloadCatalogIds.Add(numberProjectType.Id);
                        HasNewProjectType = true;
                    }
                }
            }

            ProjectInfoViewModel projectInfo = ViewModelExtensions.GetVM<ProjectInfoViewModel>(false);

            // ClearProjectTableClearHide receives the full edited list even when only specTables
            // is being saved.
            if (HasNewProjectType)
            {
                projectInfo.ClearProjectTableClearHide(prjFileInfo, projectEditInfo.AllProjectTableList);
                // ToArray captures the missing tables before any are added. When specTables is
                // null both names refer to one list, the result is empty, and nothing is added
                // while that list is being enumerated.
                var removeFjNewTables = projectEditInfo.AllProjectTableList.Where(n => !prjEditTableList.Contains(n)).ToArray();
                foreach (var item in removeFjNewTables)
                {
                    prjEditTableList.Add(item);
                }
            }

            prjFileInfo.SaveEditProjectTable(prjEditTableList);   // 修改的内容保存到memory
            // This reads rows from the stored table, not the edited one, so it relies on the save
            // above having put a basic-info table into the stored list; First throws if there is
            // none.
            if (prjEditTableList.Any(n => n.CatalogId == ProjectTableObjects.ProjectCatalog.Id))  //只要项目基本信息有改变，就需要保存到 项目编号/名称/类型 处
            {
                foreach (var rowObj in allProjectTable.First(n => n.CatalogId == ProjectTableObjects.ProjectCatalog.Id).TabRows)
                {
                    //项目编号
                    if (rowObj.TabRows.Values.Any(m => m.ColDef.KeyValue == ProjectTableObjects.KeyNumber))
                    {
                        if (rowObj.TabRows.Values.Any(m => m.ColDef.IsKey))
                        {
                            // The value comes from the first IsKey cell of the row, passed through
                            // Helper.ReplaceChinesesWithSpace and trimmed.
                            var pnv = Helper.ReplaceChinesesWithSpace(rowObj.TabRows.Values.Where(m => m.ColDef.IsKey).Select(m => m.Value).FirstOrDefault()).Trim();

                            int result;
                            // The record is only updated when the result parses as an int. "12" is
                            // copied, while "A-12" or "12345678901" (too large for an int) leave
                            // the record unchanged.
                            if (int.TryParse(pnv, out result))
                            {
                                ProjectNumberInfo numberProjectNumber = allProjectNumber.FirstOrDefault(n => n.CatalogId == ProjectTableObjects.NumberCatalogProjectNumber);
                                if (numberProjectNumber != null && numberProjectNumber.Value != pnv)
                                {
                                    numberProjectNumber.Value = pnv;
                                    // IsValueChange is cleared on each record this method writes.
                                    numberProjectNumber.IsValueChange = false;
                                    updateProjectNumberIdList.Add(numberProjectNumber.Id);
                                }
                            }
                        }
                    }
                    if (rowObj.TabRows.Values.Any(m => m.ColDef.KeyValue == ProjectTableObjects.KeySectionNumber))
                    {
                        if (rowObj.TabRows.Values.Any(m => m.ColDef.IsKey))
                        {
                            var pnv = Helper.ReplaceChinesesWithSpace(rowObj.TabRows.Values.Where(m => m.ColDef.IsKey).Select(m => m.Value).FirstOrDefault()).Trim();

                            int result;
                            if (int.TryParse(pnv, out result))
                            {
                                ProjectNumberInfo numberSectionNumber = allProjectNumber.FirstOrDefault(n => n.CatalogId == ProjectTableObjects.NumberCatalogSectionNumber);
                                if (numberSectionNumber != null && numberSectionNumber.Value != pnv)
                                {
                                    numberSectionNumber.Value = pnv.Trim();
                                    numberSectionNumber.IsValueChange = false;
                                    updateProjectNumberIdList.Add(numberSectionNumber.Id);
                                }
                            }
                        }
                    }
                    //项目名称
                    if (rowObj.TabRows.Values.Any(m => m.ColDef.KeyValue == ProjectTableObjects.KeyName))
                    {
                        // Unlike the number and section number, the name is copied without the
                        // Chinese-character replacement or the integer check, and it may be null.
                        if (rowObj.TabRows.Values.Any(m => m.ColDef.IsKey))
                        {
                            var pnv = rowObj.TabRows.Values.Where(m => m.ColDef.IsKey).Select(m => m.Value).FirstOrDefault();

                            ProjectNumberInfo numberProjectNumberName = allProjectNumber.FirstOrDefault(n => n.CatalogId == ProjectTableObjects.NumberCatalogProjectName);
                            if (numberProjectNumberName != null && numberProjectNumberName.Value != pnv)
                            {
                                numberProjectNumberName.Value = pnv;
                                numberProjectNumberName.IsValueChange = false;
                                updateProjectNumberIdList.Add(numberProjectNumberName.Id);
                            }

                            //招标书-投标邀请书-工程名称
                            ProjectTable tableZbsZbyqs = allProjectTable.FirstOrDefault(n => n.CatalogId == ProjectTableObjects.TableZbsZbyqs);
                            // The new name is also pushed into the project-name cell of the
                            // TableZbsZbyqs project row and of the TableZbsZbyqswtb project row.
                            // Missing tables, rows or cells are skipped.
                            if (tableZbsZbyqs != null)
                            {
                                var rowJbxx = tableZbsZbyqs.TabRows.FirstOrDefault(n => n.Id == ProjectTableObjects.TableZbsZbyqsRowProject);
                                if (rowJbxx != null)
                                {
                                    var itemProjectName = rowJbxx.TabRows.Values.FirstOrDefault(m => m.ColDef.KeyValue == ProjectTableObjects.TableZbsZbyqsProjectName);
                                    if (itemProjectName != null && itemProjectName.Value != pnv)
                                    {
                                        itemProjectName.Value = pnv;
                                    }
                                }
                            }

                            //招标书-资格预审问题表-项目名称
                            tableZbsZbyqs = allProjectTable.FirstOrDefault(n => n.CatalogId == ProjectTableObjects.TableZbsZbyqswtb);
                            if (tableZbsZbyqs != null)
                            {
                                var rowJbxx = tableZbsZbyqs.TabRows.FirstOrDefault(n => n.Id == ProjectTableObjects.TableZbsZbyqswtbRowProject);
                                if (rowJbxx != null)
                                {
                                    var itemProjectName = rowJbxx.TabRows.Values.FirstOrDefault(m => m.ColDef.KeyValue == ProjectTableObjects.TableZbsZbyqswtbProjectName);
                                    if (itemProjectName != null && itemProjectName.Value != pnv)
                                    {
                                        itemProjectName.Value = pnv;
                                    }
                                }
                            }
                        }
                    }
                    //项目类型
                    if (rowObj.TabRows.Values.Any(m => m.ColDef.KeyValue == ProjectTableObjects.KeyProjectType))
                    {
                        if (rowObj.TabRows.Values.Any(m => m.ColDef.IsKey))
                        {
                            var pnv = rowObj.TabRows.Values.Where(m => m.ColDef.IsKey).Select(m => m.Value).FirstOrDefault();

                            // This runs after the flag-based update above, so a project-type row
                            // with a different key value overwrites the derived type. The record
                            // id then stays queued for reload.
                            ProjectNumberInfo numberProjectType = allProjectNumber.FirstOrDefault(n => n.CatalogId == ProjectTableObjects.NumberCatalogProjectType);
                            if (numberProjectType != null && numberProjectType.Value != pnv)
                            {
                                numberProjectType.Value = pnv;
                                numberProjectType.IsValueChange = false;
                                updateProjectNumberIdList.Add(numberProjectType.Id);
                            }
                        }
                    }
                }
            }
            // When both the basic-info table and TableZbsZbyqs were edited, this block runs
            // second, so its number and name win.
            if (prjEditTableList.Any(n => n.CatalogId == ProjectTableObjects.TableZbsZbyqs))
            {
                foreach (var rowObj in allProjectTable.First(n => n.CatalogId == ProjectTableObjects.TableZbsZbyqs).TabRows)
                {
                    if (rowObj.TabRows.Values.Any(m => m.ColDef.KeyValue == ProjectTableObjects.TableZbsZbyqsProjectName))
                    {
                        //招标书-资格预审文件-工程名称
                        if (rowObj.TabRows.Values.Any(m => m.ColDef.IsKey))
                        {
                            // Here the number is read from the cell keyed
                            // TableZbsZbyqsProjectNumber, without the integer check used for the
                            // basic-info table. It may be null if that cell is missing.
                            var pnv = rowObj.TabRows.Values.Where(m => m.ColDef.KeyValue == ProjectTableObjects.TableZbsZbyqsProjectNumber).Select(m => m.Value).FirstOrDefault();

                            ProjectNumberInfo numberProjectNumber = allProjectNumber.FirstOrDefault(n => n.CatalogId == ProjectTableObjects.NumberCatalogProjectNumber);
                            if (numberProjectNumber != null && numberProjectNumber.Value != pnv)
                            {
                                numberProjectNumber.Value = pnv;
                                numberProjectNumber.IsValueChange = false;
                                updateProjectNumberIdList.Add(numberProjectNumber.Id);
                            }

                            pnv = rowObj.TabRows.Values.Where(m => m.ColDef.KeyValue == ProjectTableObjects.TableZbsZbyqsProjectName).Select(m => m.Value).FirstOrDefault();

                            ProjectNumberInfo numberProjectNumberName = allProjectNumber.FirstOrDefault(n => n.CatalogId == ProjectTableObjects.NumberCatalogProjectName);
                            if (numberProjectNumberName != null && numberProjectNumberName.Value != pnv)
                            {
                                numberProjectNumberName.Value = pnv;
                                numberProjectNumberName.IsValueChange = false;
                                updateProjectNumberIdList.Add(numberProjectNumberName.Id);
                            }

                            ProjectTable tableZbsZbyqswtb = allProjectTable.FirstOrDefault(n => n.CatalogId == ProjectTableObjects.TableZbsZbyqswtb);
                            if (tableZbsZbyqswtb != null)
                            {
                                var rowJbxx = tableZbsZbyqswtb.TabRows.FirstOrDefault(n => n.Id == ProjectTableObjects.TableZbsZbyqswtbRowProject);
                                if (rowJbxx != null)
                                {
                                    var itemProjectNumber = rowJbxx.TabRows.Values.FirstOrDefault(m => m.ColDef.KeyValue == ProjectTableObjects.TableZbsZbyqswtbProjectNumber);
                                    // Concatenating with "" turns a null record value into an
                                    // empty string, so the copied cell never becomes null. The
                                    // copy is skipped when the number record does not exist.
                                    if (itemProjectNumber != null && numberProjectNumber != null && itemProjectNumber.Value != "" + numberProjectNumber.Value)
                                    {
                                        itemProjectNumber.Value = "" + numberProjectNumber.Value;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Init with isUpdateTab is only called when the project type was recomputed. Reload
            // ids that were already queued are not added again.
            if (needReloadCatalogIds.Count > 0)
            {
                projectInfo.Init(projectInfo.IsInWordPage, isUpdateTab: true);
                foreach (var needReloadCatalogId in needReloadCatalogIds)
                {
                    // Both edit infos are checked separately; if they are the same object, the
                    // second check finds the id already added and skips it.
                    if (!projectEditInfo.NeedReloadWordCatalogIds.Contains(needReloadCatalogId))
                    {
                        projectEditInfo.NeedReloadWordCatalogIds.Add(needReloadCatalogId);
                    }
                    if (!projectInfo.ProjectEditInfo.NeedReloadWordCatalogIds.Contains(needReloadCatalogId))
                    {
                        projectInfo.ProjectEditInfo.NeedReloadWordCatalogIds.Add(needReloadCatalogId);
                    }
                }
            }
            // An empty list means no number record was changed.
            return updateProjectNumberIdList;
        }

        /// <summary>
        /// The folder path is joined to "xml" without a separator, so fileFolder needs a trailing
        /// one. For example, "C:\p\" gives "C:\p\xml". Returns "" when that folder is missing and
        /// null when it has no matching file.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetZbXmlFile(string fileFolder)
        {
            if (Directory.Exists(fileFolder + "xml"))
            {
                foreach (var allXmlFile in Directory.EnumerateFiles(fileFolder + "xml"))
                {
                    // A file matches when "_ZB" occurs after the first character of its
                    // upper-cased name, in any extension. "A_zb.doc" (index 1) matches, but
                    // "_ZB.xml" (index 0) does not.
                    if (Path.GetFileName(allXmlFile).ToUpper().LastIndexOf("_ZB") > 0)
                    {
                        return allXmlFile;
                    }
                }
                // When no name matches, the first *.xml file in enumeration order is returned.
                return Directory.EnumerateFiles(fileFolder + "xml", "*.xml").FirstOrDefault();
            }
            return "";
        }
    }
}
