/*
 * Fills the shared static WordTableCache with the Word tables of a bid file and answers edit and
 * click questions about them. PrepareWordTable clears the cache and then takes one of two paths. A
 * full build adds the attachment table, runs PrepareKcSjTables and then swaps in the BIM table.
 * With tableIds given, Ids that are not listed go through GetNormalTable or the BIM swap, and
 * listed Ids go through the Pid-specific builders in PrepareKcSjTables. Each cached entry gets
 * IsHideTable from LimitVisibleTable. TableClick maps a clicked bookmark to a dialog after a
 * TableValidateList permission lookup and reloads the edit view on a true result, while
 * IsFieldCanEdit decides editability from linked validation rows.
 */
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModel.Buss;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FileVerification.WPF.ViewModel.Areas.KcSj.VmBuss
{
    public partial class WordEditVmBuss_KcSj : FileVerification.WPF.ViewModelBase.Buss.WordeEditVmBussBase
    {
        #region 新接口（暂用）

        /// <summary>
        /// Rebuilds the cache from scratch on every call, so it holds only tables for the latest
        /// prjFileInfo and tableIds. Entries are appended in build order, and the later
        /// remove-by-Pid steps depend on that order.
        /// </summary>
        public override void PrepareWordTable(BidderFileInfo prjFileInfo, List<string> tableIds = null)
        {
            // Cleared before the null check, so a null prjFileInfo leaves an empty cache rather
            // than tables from an earlier file.
            FileVerification.WPF.ViewModelBase.Common.StaticObj.WordTableCache.Clear();
            if (prjFileInfo == null)
                return;

            // An empty list is treated like null. Both take the full-build path, where
            // PrepareKcSjTables gets no filter and walks every project table, visible or not.
            if (tableIds == null || tableIds.Count == 0)
            {
                // The attachment table is the first entry of a full build; it is built with an
                // empty string argument and added without a null check.
                WordDataTable table = FileVerification.WPF.ViewModelBase.Buss.WordeEditVmBussBase.GetAttachFileTable(prjFileInfo, "");
                FileVerification.WPF.ViewModelBase.Common.StaticObj.WordTableCache.Add(table);

                // Every project table is cached once here: a Pid with a special branch goes through
                // its own builder and any other table through GetNormalTable.
                this.PrepareKcSjTables(prjFileInfo);

                // Runs after PrepareKcSjTables so the table it replaces is already cached; when
                // GetBIMYyxqdTable returns null the cache stays as built.
                var bimYyxqdTable1 = GetBIMYyxqdTable(prjFileInfo);
                if (bimYyxqdTable1 != null)
                {
                    // Only the first cached table with this Pid is removed, and the BIM table is
                    // appended at the end, so it moves from its old position to last.
                    var remTable = FileVerification.WPF.ViewModelBase.Common.StaticObj.WordTableCache.FirstOrDefault(t => t.Pid == WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(7274));
                    if (remTable != null)
                    {
                        FileVerification.WPF.ViewModelBase.Common.StaticObj.WordTableCache.Remove(remTable);
                    }
                    FileVerification.WPF.ViewModelBase.Common.StaticObj.WordTableCache.Add(bimYyxqdTable1);
                }
            }
            else
            {
                // Tables whose Id is in tableIds are skipped here and built by PrepareKcSjTables
                // afterwards. Invisible tables are skipped on this path, but PrepareKcSjTables
                // filters only by Id.
                foreach (ProjectTable projectTable in prjFileInfo.ProjectTableList.Where(t => t.IsVisible && !tableIds.Contains(t.Id)))
                {
                    // A table with this bookmark is not built by GetNormalTable; the BIM table
                    // takes its place. Because PrepareKcSjTables has not run yet, the removal
                    // below can only find tables added earlier in this loop.
                    if (projectTable.Bookmark == WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(49260))
                    {
                        var bimYyxqdTable1 = GetBIMYyxqdTable(prjFileInfo);
                        if (bimYyxqdTable1 != null)
                        {
                            var remTable = FileVerification.WPF.ViewModelBase.Common.StaticObj.WordTableCache.FirstOrDefault(t => t.Pid == WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(58008));
                            if (remTable != null)
                            {
                                FileVerification.WPF.ViewModelBase.Common.StaticObj.WordTableCache.Remove(remTable);
                            }
                            FileVerification.WPF.ViewModelBase.Common.StaticObj.WordTableCache.Add(bimYyxqdTable1);
                        }
                    }
                    else
                    {
                        // A null result caches nothing for this project table and the loop moves
                        // on.
                        WordDataTable normalTable = FileVerification.WPF.ViewModelBase.Buss.WordeEditVmBussBase.GetNormalTable(projectTable, prjFileInfo);
                        if (normalTable == null)
                            continue;
                        normalTable.IsHideTable = this.LimitVisibleTable(projectTable, prjFileInfo.ProjectInfoList);
                        FileVerification.WPF.ViewModelBase.Common.StaticObj.WordTableCache.Add(normalTable);
                    }
                }

                // Runs last, so entries for the listed Ids follow all normal tables in the cache.
                this.PrepareKcSjTables(prjFileInfo, tableIds);
            }
        }

        /// <summary>
        /// Builds and caches Word tables chosen by each project table's Pid, for every project
        /// table when tableIds is null or only those whose Id is listed. One project table can add
        /// zero, one, three or four cache entries depending on its branch. Each entry takes
        /// IsHideTable from the LimitVisibleTable result of its parent project table.
        /// </summary>
        private void PrepareKcSjTables(BidderFileInfo prjFileInfo, List<string> tableIds = null)
        {
            IList<ProjectTable> projectTableList = null;

            if (tableIds == null)
                projectTableList = prjFileInfo.ProjectTableList;
            else
                projectTableList = prjFileInfo.ProjectTableList.Where(t => tableIds.Contains(t.Id)).ToList();

            foreach (ProjectTable projectTable in projectTableList)
            {
                WordDataTable wdt = new WordDataTable();
                // Compares the file's CurrentUpdateVersion with a fixed version string through
                // FormatHelper.SortIdxCompare. The flag picks between the _NewVersion builders and
                // the older ones in the primary and SWB branches, and it depends only on
                // prjFileInfo even though it is recomputed per table.
                bool isGe30AccountForFile = FormatHelper.SortIdxCompare(prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion, WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(57358), false);
                string pid = projectTable.Pid;
                // The same two primary-table builders serve this Pid and a later one; only the
                // boolean argument differs, false here and true there.
                if (pid == WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(59804))
                {
                    if (isGe30AccountForFile)
                    {
                        wdt = GetKcZbPrimaryTable_NewVersion(prjFileInfo, false);
                    }
                    else
                    {
                        wdt = GetKcZbPrimaryTable(prjFileInfo, false);
                    }
                }
                else if (pid == WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(59840))
                {
                    //勘察设计综合单价信息表组装明细
                    wdt = GetKcSjZbsDateilsTable(prjFileInfo, WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(58104), WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(2474));
                    // Four detail tables come from this one project table. The first three are
                    // cached at once because the next call overwrites wdt, and the fourth stays in
                    // wdt for the shared step after the branch chain. Their first arguments are
                    // the sub-bookmarks that TableClick folds back into one shared bookmark plus a
                    // child Pid.
                    if (wdt != null)
                    {
                        wdt.IsHideTable = this.LimitVisibleTable(projectTable, prjFileInfo.ProjectInfoList);
                        FileVerification.WPF.ViewModelBase.Common.StaticObj.WordTableCache.Add(wdt);
                    }

                    wdt = GetKcSjZbsDateilsTable(prjFileInfo, WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(58132), WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(37498));
                    if (wdt != null)
                    {
                        wdt.IsHideTable = this.LimitVisibleTable(projectTable, prjFileInfo.ProjectInfoList);
                        FileVerification.WPF.ViewModelBase.Common.StaticObj.WordTableCache.Add(wdt);
                    }

                    wdt = GetKcSjZbsDateilsTable(prjFileInfo, WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(58164), WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(22056));
                    if (wdt != null)
                    {
                        wdt.IsHideTable = this.LimitVisibleTable(projectTable, prjFileInfo.ProjectInfoList);
                        FileVerification.WPF.ViewModelBase.Common.StaticObj.WordTableCache.Add(wdt);
                    }

                    wdt = GetKcSjZbsDateilsTable(prjFileInfo, WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(58192), WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(48600));
                }
                else if (pid == WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(59876))
                {
                    wdt = GetKcZbsDateilsTable(prjFileInfo);
                }
                else if (pid == WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(59912))
                {
                    if (isGe30AccountForFile)
                    {
                        wdt = GetKcZbPrimaryTable_NewVersion(prjFileInfo, true);
                    }
                    else
                    {
                        wdt = GetKcZbPrimaryTable(prjFileInfo, true);
                    }
                }
                else if (pid == WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(59948))
                {
                    // The newer version builds one SWB detail table. The older version builds
                    // three with the same cache-then-overwrite pattern as the detail branch above,
                    // and the third is cached by the shared step.
                    if (isGe30AccountForFile)
                    {
                        wdt = GetKcZbsDateilsSwbTable_NewVersion(prjFileInfo);
                    }
                    else
                    {
                        wdt = GetKcZbsDateilsSwbTable(prjFileInfo, WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(50008), WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(48594));
                        if (wdt != null)
                        {
                            wdt.IsHideTable = this.LimitVisibleTable(projectTable, prjFileInfo.ProjectInfoList);
                            FileVerification.WPF.ViewModelBase.Common.StaticObj.WordTableCache.Add(wdt);
                        }

                        wdt = GetKcZbsDateilsSwbTable(prjFileInfo, WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(50036), WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(48600));
                        if (wdt != null)
                        {
                            wdt.IsHideTable = this.LimitVisibleTable(projectTable, prjFileInfo.ProjectInfoList);
                            FileVerification.WPF.ViewModelBase.Common.StaticObj.WordTableCache.Add(wdt);
                        }

                        wdt = GetKcZbsDateilsSwbTable(prjFileInfo, WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(50064), WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(41142));
                    }
                }
                else if (pid == WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(59984))
                {
                    //勘察设计书标综合单价信息表组装明细
                    wdt = GetKcSjZbsDateilsSwbTable(prjFileInfo, WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(58252), WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(41198));
                }
                else if (pid == WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(59102))
                {
                    // These two Pids get the same GetNormalTable result as the default branch.
                    // TableClick passes the same two Pid strings to WordTablesViewModel.Init for
                    // its two extend-table bookmarks.
                    wdt = FileVerification.WPF.ViewModelBase.Buss.WordeEditVmBussBase.GetNormalTable(projectTable, prjFileInfo);
                }
                else if (pid == WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(59160))
                {
                    wdt = FileVerification.WPF.ViewModelBase.Buss.WordeEditVmBussBase.GetNormalTable(projectTable, prjFileInfo);
                }
                else if (pid == WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(60020))
                {
                    // A new empty WordDataTable is cached for this Pid, so the table has an entry
                    // but no content built from the file. TableClick uses the same string as the
                    // TabId of CustTableViewModel.
                    wdt = new WordDataTable();
                }
                else
                {
                    wdt = FileVerification.WPF.ViewModelBase.Buss.WordeEditVmBussBase.GetNormalTable(projectTable, prjFileInfo);
                }
                // Shared tail of every branch: a null builder result adds nothing; otherwise the
                // entry is marked by LimitVisibleTable and appended.
                if (wdt != null)
                {
                    wdt.IsHideTable = this.LimitVisibleTable(projectTable, prjFileInfo.ProjectInfoList);
                    FileVerification.WPF.ViewModelBase.Common.StaticObj.WordTableCache.Add(wdt);
                }
            }
        }

        /// <summary>
        /// Returns true at once when validate.LinkID is null or empty. Otherwise the field is
        /// editable only if a validation row whose WorkBook equals LinkID points, through
        /// WorkBookCode, at a project info entry with a non-empty Value that validate.LinkValue
        /// contains.
        /// </summary>
        public override Boolean IsFieldCanEdit(BidderFileInfo prjFileInfo, string fieldCode, ValidateInfo validate)
        {
            if (!string.IsNullOrEmpty(validate.LinkID))
            {
                List<ValidateInfo> validateInfoList = prjFileInfo.ValidateList.Where(v => v.WorkBook == validate.LinkID).ToList();
                foreach (ValidateInfo validateInfoLink in validateInfoList)
                {
                    ProjectNumberInfo projNumberInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(t => t.Code == validateInfoLink.WorkBookCode);
                    // Example: LinkID matches two rows. The first row's project value is empty and
                    // is skipped, while the second row's value is contained in LinkValue, so true
                    // is returned there without checking further rows.
                    if (projNumberInfo != null && !string.IsNullOrEmpty(projNumberInfo.Value) && validate.LinkValue.Contains(projNumberInfo.Value))
                    {
                        return true;
                    }
                }

                // Reached when no linked row matched, including when LinkID names no row at all.
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// 是否显示表格
        /// </summary>
        /// <param name="bookMarkName">书签名称</param>
        /// <returns></returns>
        public override Boolean TableClick(BidderFileInfo prjFileInfo, String bookMarkName, FileVerification.WPF.ViewModelBase.Interface.IWordEditViewModelService wordEditView, IWordOperate wordOperate)
        {
            // Returns false when no dialog opens or permission is missing, true for the two
            // extend-table bookmarks whatever their dialog returns, and otherwise the dialog
            // result with null read as false. This first bookmark never opens anything and never
            // reloads the view.
            if (bookMarkName == WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(6800))
            {
                return false;
            }

            Boolean? winDgResult = null;

            // The attachment dialog skips the bookmark rewrite and the permission lookup, but its
            // result still drives the reload at the end.
            if (bookMarkName == WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(38902))
            {
                AttachmentFileUploadViewModel attachmentVM = VmBussFactory.CreateAttachmentFileUploadViewModel(prjFileInfo.TemplateFileType);
                winDgResult = base.WindowManager.ShowDialog(attachmentVM, null, null);
            }
            else
            {
                // Keeps only the text before the first occurrence of the separator, so a bookmark
                // of the form name + separator + suffix is handled as name. A bookmark without the
                // separator is unchanged.
                bookMarkName = bookMarkName.Contains(WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(38912)) ? bookMarkName.Split(new string[] { WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(38912) }, StringSplitOptions.None)[0] : bookMarkName;
                string childeName = "";

                // Sub-bookmarks are folded into a shared template name, which is used by the
                // permission lookup and the evaluate-table dialog, while childeName records which
                // child Pid was clicked. Two of the sub-bookmarks map to the same child Pid, and
                // one keeps its own name. Several childeName values equal Pids that
                // PrepareKcSjTables branches on.
                if (bookMarkName == WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(58104))
                {
                    childeName = WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(59840);
                    bookMarkName = WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(49356);
                }
                else if (bookMarkName == WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(58132))
                {
                    childeName = WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(60108);
                    bookMarkName = WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(49356);
                }
                else if (bookMarkName == WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(58164))
                {
                    childeName = WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(60144);
                    bookMarkName = WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(49356);
                }
                else if (bookMarkName == WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(58192))
                {
                    childeName = WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(60180);
                    bookMarkName = WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(49356);
                }
                else if (bookMarkName == WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(50008))
                {
                    childeName = WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(59948);
                    bookMarkName = WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(52762);
                }
                else if (bookMarkName == WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(50036))
                {
                    childeName = WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(60220);
                    bookMarkName = WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(52762);
                }
                else if (bookMarkName == WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(50064))
                {
                    childeName = WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(60256);
                    bookMarkName = WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(52762);
                }
                else if (bookMarkName == WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(55760))
                {
                    childeName = WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(59948);
                    bookMarkName = WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(52762);
                }
                else if (bookMarkName == WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(58252))
                {
                    childeName = WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(59984);
                    bookMarkName = WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(58252);
                }
                else if (bookMarkName == WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(60056))
                {
                    // These two bookmarks open WordTablesViewModel with fixed name and Pid
                    // arguments. They bypass the TableValidateList check, ignore the dialog
                    // result, skip ReloadEditInfo and return true.
                    WordTablesViewModel extendTableVM = FileVerification.WPF.ViewModelBase.ViewModelExtensions.GetNewVM<WordTablesViewModel>(true);
                    ProjectEditInfo extendEditInfo = prjFileInfo.GetEditInfo(true);
                    extendTableVM.Init(extendEditInfo, WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(60292), WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(59102), "");
                    base.WindowManager.ShowDialog(extendTableVM, null, null);
                    return true;
                }
                else if (bookMarkName == WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(60082))
                {
                    WordTablesViewModel extendTableVM = FileVerification.WPF.ViewModelBase.ViewModelExtensions.GetNewVM<WordTablesViewModel>(true);
                    ProjectEditInfo extendEditInfo = prjFileInfo.GetEditInfo(true);
                    extendTableVM.Init(extendEditInfo, WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(59134), WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(59160), "");
                    base.WindowManager.ShowDialog(extendTableVM, null, null);
                    return true;
                }

                //根据权限获取数据表格
                TableValidate tableValidate = prjFileInfo.TableValidateList.FirstOrDefault(t => t.TemplateName == bookMarkName && t.IsEditAble == "1" && t.SltUserRole == (WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(3490)));
                // The three role values are tried in a fixed order and the first editable match
                // wins. A row for the first role therefore takes precedence even when rows for the
                // other roles exist.
                if (tableValidate == null)
                {
                    tableValidate = prjFileInfo.TableValidateList.FirstOrDefault(t => t.TemplateName == bookMarkName && t.IsEditAble == "1" && t.SltUserRole == (WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(3488)));
                }

                if (tableValidate == null)
                {
                    tableValidate = prjFileInfo.TableValidateList.FirstOrDefault(t => t.TemplateName == bookMarkName && t.IsEditAble == "1" && t.SltUserRole == (WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(3486)));
                }

                // When no role has an editable row, or the found row's IsEnabled equals this fixed
                // value, no dialog opens and false is returned.
                if (tableValidate == null || tableValidate.IsEnabled == (WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(6048)))
                {
                    return false;
                }

                // Both are created before the branch is chosen. wordtableVM is used only by the
                // final else branch, and projectEditInfo only by the custom-table and final
                // branches.
                WordTablesViewModel wordtableVM = FileVerification.WPF.ViewModelBase.ViewModelExtensions.GetNewVM<WordTablesViewModel>(true);
                ProjectEditInfo projectEditInfo = prjFileInfo.GetEditInfo(true);
                // These template names, including the shared names the sub-bookmarks were folded
                // into, open the evaluate-table dialog rather than the generic table dialog.
                if (bookMarkName == WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(37562)
                    || bookMarkName == WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(58230)
                    || bookMarkName == WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(45532)
                    || bookMarkName == WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(58252)
                    || bookMarkName == WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(49356)
                    || bookMarkName == WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(52762))
                {
                    // Obtained through GetVM rather than the GetNewVM used for the other dialogs
                    // in this method.
                    WordEvaluateTableViewModel evaluateTableVM = FileVerification.WPF.ViewModelBase.ViewModelExtensions.GetVM<WordEvaluateTableViewModel>(false);
                    // The Pid argument is childeName when a sub-bookmark was clicked and the
                    // permission row's PId otherwise. For example, a click on the first detail
                    // sub-bookmark passes the detail Pid that PrepareKcSjTables branches on.
                    evaluateTableVM.Init(bookMarkName, string.IsNullOrEmpty(childeName) ? tableValidate.PId : childeName, tableValidate.Id, null);
                    winDgResult = base.WindowManager.ShowDialog(evaluateTableVM, null, null);
                }
                else if (bookMarkName == WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(49260))
                {
                    // This is the same bookmark that PrepareWordTable replaces with the BIM table.
                    // It opens CustTableViewModel on the tab whose Id matches the Pid cached as an
                    // empty table, in a 900 by 556 window.
                    CustTableViewModel custTableVM = VmBussFactory.CreateCustTableViewModel(prjFileInfo.TemplateFileType);
                    custTableVM.Init(projectEditInfo, new ProjectInfoTabParam() { TabId = WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(60020), TabName = WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(49260) });
                    winDgResult = EmptyWindowViewModel.ShowDialog(custTableVM, 900, 556);
                }
                else
                {
                    // Generic path: the permission row supplies the name, PId and Id for
                    // WordTablesViewModel.
                    wordtableVM.Init(projectEditInfo, tableValidate.Name, tableValidate.PId, tableValidate.Id);
                    winDgResult = base.WindowManager.ShowDialog(wordtableVM, null, null);
                }
            }

            // Only a true result reloads the edit view; false or null leaves the displayed
            // document unchanged.
            if (winDgResult == true)
            {
                wordEditView.ReloadEditInfo(false);
            }

            return winDgResult ?? false;
        }

        #endregion

        /// <summary>
        /// 是否限制化表格的显示（例如：是否建筑工程）
        /// </summary>
        /// <param name="tb"></param>
        /// <param name="projectInfoList"></param>
        /// <returns></returns>
        public Boolean LimitVisibleTable(ProjectTable tb, ThreadSafeObservableCollection<ProjectNumberInfo> projectInfoList)
        {
            // Returns true, which hides the table, only for one fixed table Id. It also requires
            // the first project info entry with a fixed code to have a Value other than a fixed
            // value. Every other table returns false.
            Boolean noDispaly = false;
            if (tb.Id == WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(56926))
            {
                var existPrjType = projectInfoList.FirstOrDefault(t => t.Code == WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(784));
                // The entry's Value is read directly, so for this table projectInfoList is
                // expected to contain the code. Example: with a matching table Id and a differing
                // Value, every cache entry built for that table gets IsHideTable set to true.
                if (existPrjType.Value != WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(6588))
                {
                    noDispaly = true;
                }
            }
            return noDispaly;
        }
    }
}
