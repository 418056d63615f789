/*
 * Rebuilds the shared StaticObj.WordTableCache with the editable Word table structures for a
 * bidder file. Each project table is matched to its validation entry and routed by that entry's
 * WordMark, BookMark or Name. Tables routed into one of three groups are merged into a single
 * combined table per group, and every other matched table is built on its own. Called without
 * tableIds it processes every table and adds an attachment table. Called with tableIds it
 * processes only those tables.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;

namespace FileVerification.WPF.Bid.ViewModel.Areas.TalnoVia.VmBuss
{
    /// <summary>
    /// 投标文件编辑页面数据业务  医疗联合体供应商
    /// </summary>
    public partial class WordEditVmBuss_TalnoVia : WordeEditVmBussBase
    {
        /// <summary>
        ///     生成需要编辑word json结构
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void PrepareWordTable(BidderFileInfo prjFileInfo, List<string> tableIds = null)
        {
            // The cache is cleared before the empty check, so a file with no project tables leaves
            // the cache empty rather than holding the previous file's tables.
            StaticObj.WordTableCache.Clear();
            ThreadSafeObservableCollection<ProjectTable> projTableList = prjFileInfo.ProjectTableList;
            List<WordDataTable> dataList = new List<WordDataTable>();
            if (projTableList == null || projTableList.Count == 0)
                return;

            // These three groups collect tables that are built together after the loop rather than
            // one at a time.
            var sqrTbs = new List<ProjectTable>();
            var cymdTbs = new List<ProjectTable>();
            var rybTbs = new List<ProjectTable>();
            if (tableIds == null)
            {
                //循环所有表格
                foreach (ProjectTable tb in projTableList)
                {
                    // Only the first validation entry with this table ID is used; a table with no
                    // entry is skipped entirely and produces nothing.
                    var validate = prjFileInfo.TableValidateList.FirstOrDefault(_ => _.TableId == tb.ID);
                    //整文件供应商表格
                    if (validate != null)
                    {
                        // The checks run in this order, so a table whose WordMark matches one of
                        // the first two markers never reaches the BookMark or Name tests.
                        if (validate.WordMark == TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(11124))
                        {
                            sqrTbs.Add(tb);
                        }
                        else if (validate.WordMark == TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(11514))
                        {
                            // This table both joins the combined group and gets its own marked
                            // table, so it appears in the cache twice in different forms.
                            sqrTbs.Add(tb);
                            WordDataTable td = CreateMarkWordTable(tb, validate, prjFileInfo.ValidateList);
                            if (td != null)
                                StaticObj.WordTableCache.Add(td);
                        }
                        else if (validate.BookMark == TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(28390))
                        {
                            //拆分后的整行，需要特殊处理
                            cymdTbs.Add(tb);
                        }
                        else if (validate.Name == TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(32744))
                        {
                            //拆分后的整行，需要特殊处理
                            rybTbs.Add(tb);
                        }
                        else
                        {
                            // Tables that match no marker are built individually and added
                            // straight to the cache.
                            WordDataTable wTable = GetNormalTable(tb, prjFileInfo);
                            if (wTable != null)
                                StaticObj.WordTableCache.Add(wTable);
                        }
                    }
                }
                //供应商信息
                if (sqrTbs.Count > 0)
                {
                    // The same marker used to route the tables in the first WordMark test is
                    // passed to build the combined table.
                    WordDataTable wTable = GetBidderSqrSituation(prjFileInfo, sqrTbs, prjFileInfo.ProjectInfoList, TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(11124));
                    if (wTable != null)
                        dataList.Add(wTable);
                }
                if (cymdTbs.Count > 0)
                {
                    WordDataTable wTable = GetBidderCymdSituation(prjFileInfo, cymdTbs, prjFileInfo, TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(28390));
                    if (wTable != null)
                        dataList.Add(wTable);
                }
                if (rybTbs.Count > 0)
                {
                    // Unlike the previous two combined tables, this one goes into the cache
                    // immediately, ahead of them.
                    WordDataTable wTable = GetBiddersumRyhzTable(prjFileInfo, rybTbs, TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(32744));
                    if (wTable != null)
                        StaticObj.WordTableCache.Add(wTable);
                }

                // The attachment table is only built on a full rebuild, never when specific
                // tableIds are requested.
                var attTable = GetAttachFileTable(prjFileInfo, "");
                if (attTable != null)
                    StaticObj.WordTableCache.Add(attTable);
            }
            else
            {
                var bidderTableIds = new List<string>
                {
                    TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(3732),
                    TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(3894),
                    TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(3940),
                    TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(3992),
                    TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(7008)
                };
                // If any requested ID is in this fixed set, the whole set is added, so a combined
                // table is built from all its member tables rather than only the requested ones.
                // For example, requesting one of these five IDs plus one unrelated ID gives six
                // IDs to process.
                if (tableIds.Any(tableId => bidderTableIds.Any(_ => _ == tableId)))
                    tableIds = tableIds.Union(bidderTableIds).Distinct().ToList();
                // Iteration runs over projTableList, so requested IDs with no matching table are
                // ignored and a repeated ID still yields the table once.
                foreach (ProjectTable tb in projTableList.Where(_ => tableIds.Any(tableId => tableId == _.ID)))
                {
                    var validate = prjFileInfo.TableValidateList.FirstOrDefault(_ => _.TableId == tb.ID);
                    //整文件供应商表格
                    if (validate != null)
                    {
                        if (validate.WordMark == TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(11124))
                        {
                            sqrTbs.Add(tb);
                        }
                        else if (validate.WordMark == TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(11514))
                        {
                            sqrTbs.Add(tb);
                            WordDataTable td = CreateMarkWordTable(tb, validate, prjFileInfo.ValidateList);
                            if (td != null)
                                StaticObj.WordTableCache.Add(td);
                        }
                        else if (validate.BookMark == TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(28390))
                        {
                            //拆分后的整行，需要特殊处理
                            cymdTbs.Add(tb);
                        }
                        else if (validate.Name == TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(32744))
                        {
                            //拆分后的整行，需要特殊处理
                            rybTbs.Add(tb);
                        }
                        else
                        {
                            WordDataTable wTable = GetNormalTable(tb, prjFileInfo);
                            if (wTable != null)
                                StaticObj.WordTableCache.Add(wTable);
                        }
                    }
                }
                //供应商信息
                if (sqrTbs.Count > 0)
                {
                    WordDataTable wTable = GetBidderSqrSituation(prjFileInfo, sqrTbs, prjFileInfo.ProjectInfoList, TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(11124));
                    if (wTable != null)
                        dataList.Add(wTable);
                }
                if (cymdTbs.Count > 0)
                {
                    WordDataTable wTable = GetBidderCymdSituation(prjFileInfo, cymdTbs, prjFileInfo, TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(28390));
                    if (wTable != null)
                        dataList.Add(wTable);
                }
                if (rybTbs.Count > 0)
                {
                    WordDataTable wTable = GetBiddersumRyhzTable(prjFileInfo, rybTbs, TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(32744));
                    if (wTable != null)
                        StaticObj.WordTableCache.Add(wTable);
                }
            }

            if (dataList != null)
                foreach (WordDataTable vm in dataList)
                {
                    // The combined tables held in dataList are appended last, after every
                    // individually built table and the table added straight to the cache.
                    StaticObj.WordTableCache.Add(vm);
                }
        }
    }
}
