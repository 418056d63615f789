/*
 * Rebuilds the shared StaticObj.WordTableCache from one BidderFileInfo. Each project table is
 * sorted by the first TableValidate entry whose TableId matches its Id: plain tables are converted
 * and cached at once, while composite, bookmark-specific and chapter-two tables are collected into
 * buckets and assembled after the loop. With no id filter every table is processed and the bid
 * price and attachment tables are appended. With a filter only the listed tables are processed,
 * widened to the whole bidder group when needed, and the bid price and attachment tables are not
 * added.
 */
namespace FileVerification.WPF.Bid.ViewModel.Areas.QuavoVel.VmBuss
{
    using FileVerification.WPF.ViewModelBase.Buss;
    using FileVerification.Model;
    using System.Collections.Generic;
    using System.Linq;
    using FileVerification.WPF.ViewModelBase.Common;
    using System;
    public partial class WordEditVmBuss_QuavoVel : WordeEditVmBussBase
    {
        /// <summary>
        /// A null tableIds means a full rebuild, while a list limits the rebuild to those table
        /// ids. In both cases the cache holds only this call's output afterwards.
        /// </summary>
        public override void PrepareWordTable(BidderFileInfo prjFileInfo, List<string> tableIds = null)
        {
            // The cache is cleared before the null check, so a null file leaves an empty cache
            // rather than tables from an earlier call.
            StaticObj.WordTableCache.Clear();
            if (prjFileInfo == null)
                return;

            // These four buckets hold tables that are assembled together into combined output
            // rather than converted one at a time.
            List<ProjectTable> projectTableBidderSQR = new List<ProjectTable>();
            List<ProjectTable> projectTableBidderCYMD = new List<ProjectTable>();
            List<ProjectTable> projectTableBidderZYCLJLDLJHB = new List<ProjectTable>();
            List<ProjectTable> projectTableChapter2 = new List<ProjectTable>();

            if(tableIds==null)
            {
                //遍历，筛选表格
                foreach (var tb in prjFileInfo.ProjectTableList)
                {
                    // Only the first matching validation entry is used. A table with no entry goes
                    // into no bucket and adds nothing to the cache.
                    var tableValidate = prjFileInfo.TableValidateList.FirstOrDefault(tv => tv.TableId == tb.Id);
                    if (tableValidate != null)
                    {
                        // The order of checks decides the bucket. WordMark is tested before
                        // BookMark and PId, so a composite table that also carries one of those
                        // bookmarks still goes to the bidder bucket.
                        if (tableValidate.WordMark == TableType.CompositeTable)
                        {
                            projectTableBidderSQR.Add(tb);
                        }
                        else if (tableValidate.WordMark == TableType.CompositeTableChater)
                        {
                            projectTableBidderSQR.Add(tb);
                            // A CompositeTableChater table counts twice: it joins the composite
                            // bucket and also contributes its own table here, when that result is
                            // not null.
                            var cTable = getBidderSqrNotValiadteTable(tb, tableValidate, prjFileInfo.ValidateList);
                            if(cTable!=null)
                                StaticObj.WordTableCache.Add(cTable);
                        }
                        else if (tableValidate.BookMark==BookMarkType.BM_中以文对照表)
                        {
                            projectTableBidderCYMD.Add(tb);
                        }
                        else if (tableValidate.BookMark==BookMarkType.BM_主要材料明细清单表)
                        {
                            projectTableBidderZYCLJLDLJHB.Add(tb);
                        }
                        else if (tableValidate.PId==BookMarkType.CB_第二章BookMark)
                        {
                            projectTableChapter2.Add(tb);
                        }
                        else
                        {
                            // Any table not matched by the branches above goes through
                            // GetNormalTable, and a null result is dropped.
                            var htmlTable = GetNormalTable(tb, prjFileInfo);
                            if (htmlTable != null)
                                StaticObj.WordTableCache.Add(htmlTable);
                        }
                    }
                    
                }

                //一些特殊表格处理
                if (projectTableBidderSQR.Count > 0)
                {
                    //供应商情况一览表
                    var tbBidder = GetBidderSqrSituation(prjFileInfo, projectTableBidderSQR, prjFileInfo.ProjectInfoList, "表1:投标人名称");
                    StaticObj.WordTableCache.Add(tbBidder);
                }
                if (projectTableBidderCYMD.Count > 0)
                {
                    var tbBidder = GetBidderCymdSituation(prjFileInfo, projectTableBidderCYMD, BookMarkType.BM_中以文对照表);
                    StaticObj.WordTableCache.Add(tbBidder);
                }
                if (projectTableBidderZYCLJLDLJHB.Count > 0)
                {
                    //主要材料明细清单表
                    var tbBidder = GetZycljldljhbTable(prjFileInfo, projectTableBidderZYCLJLDLJHB, BookMarkType.BM_主要材料明细清单表);
                    StaticObj.WordTableCache.Add(tbBidder);
                }

                if(projectTableChapter2.Count>0)
                {
                    // Each call receives the whole chapter-two list and differs only by bookmark.
                    // Three chapter-two tables therefore give three calls, each passed all three
                    // tables, and three cache entries.
                    foreach(var item in projectTableChapter2)
                    {
                        //第二章
                        var tbChapter2 = GetChapter2SectionTable(prjFileInfo, projectTableChapter2, item.Bookmark);
                        StaticObj.WordTableCache.Add(tbChapter2);
                    }
                        
                }

                //竞标价格表
                var bidTable = GetBidPriceTable(prjFileInfo);
                // The bid price table and attachment tables are added only on the unfiltered path.
                // The filtered branch below never adds them.
                StaticObj.WordTableCache.Add(bidTable);
                var attachTables = GetAttachFileTable(prjFileInfo, "");
                // Attachment tables are appended in the order GetAttachFileTable returns them, and
                // only when there is at least one.
                if(attachTables.Count>0)
                    StaticObj.WordTableCache.AddRange(attachTables);
            }
            else
            {
                //投标人：供应商情况表涉及多表拼装
                var bidderTableIds = new List<string>() { "tb3", "tb4", "tb5", "tb6", "SQRSQWT" };
                // The bidder situation table is built from several tables, so requesting any one
                // of these ids pulls in all five. For example, {"tb4","tbX"} becomes tb4, tbX,
                // tb3, tb5, tb6, SQRSQWT.
                if (tableIds.Any(id => bidderTableIds.Contains(id)))
                {
                    // The result is a new list, so the caller's tableIds list is not modified.
                    tableIds = tableIds.Union(bidderTableIds).Distinct().ToList();
                }

                //遍历，筛选表格
                foreach (var tb in prjFileInfo.ProjectTableList.Where(pt => tableIds.Contains(pt.Id)))
                {
                    // The classification matches the unfiltered path. Cache entries follow the
                    // order of ProjectTableList, not the order of tableIds.
                    var tableValidate = prjFileInfo.TableValidateList.FirstOrDefault(tv => tv.TableId == tb.Id);
                    if (tableValidate != null)
                    {
                        if (tableValidate.WordMark == TableType.CompositeTable)
                        {
                            projectTableBidderSQR.Add(tb);
                        }
                        else if (tableValidate.WordMark == TableType.CompositeTableChater)
                        {
                            // As above, this table both joins the composite bucket and may add its
                            // own table straight to the cache.
                            projectTableBidderSQR.Add(tb);
                            var cTable = getBidderSqrNotValiadteTable(tb, tableValidate, prjFileInfo.ValidateList);
                            if (cTable != null)
                                StaticObj.WordTableCache.Add(cTable);
                        }
                        else if (tableValidate.BookMark==BookMarkType.BM_中以文对照表)
                        {
                            projectTableBidderCYMD.Add(tb);
                        }
                        else if (tableValidate.BookMark==BookMarkType.BM_主要材料明细清单表)
                        {
                            projectTableBidderZYCLJLDLJHB.Add(tb);
                        }
                        else if (tableValidate.PId==BookMarkType.CB_第二章BookMark)
                        {
                            projectTableChapter2.Add(tb);
                        }
                        else
                        {
                            var htmlTable = GetNormalTable(tb, prjFileInfo);
                            if (htmlTable != null)
                                StaticObj.WordTableCache.Add(htmlTable);
                        }
                    }
                    
                }

                //一些特殊表格处理
                if (projectTableBidderSQR.Count > 0)
                {
                    //供应商情况一览表
                    var tbBidder = GetBidderSqrSituation(prjFileInfo, projectTableBidderSQR, prjFileInfo.ProjectInfoList, "表1:投标人名称");
                    // The combined bidder table is built only from the bidder tables that passed
                    // the id filter.
                    StaticObj.WordTableCache.Add(tbBidder);
                }
                if (projectTableBidderCYMD.Count > 0)
                {
                    var tbBidder = GetBidderCymdSituation(prjFileInfo, projectTableBidderCYMD, BookMarkType.BM_中以文对照表);
                    StaticObj.WordTableCache.Add(tbBidder);
                }
                if (projectTableBidderZYCLJLDLJHB.Count > 0)
                {
                    //主要材料明细清单表
                    var tbBidder = GetZycljldljhbTable(prjFileInfo, projectTableBidderZYCLJLDLJHB, BookMarkType.BM_主要材料明细清单表);
                    StaticObj.WordTableCache.Add(tbBidder);
                }

                // Chapter-two assembly is the last step of the filtered path, which ends with no
                // bid price or attachment tables.
                if(projectTableChapter2.Count>0)
                {
                    foreach(var item in projectTableChapter2)
                    {
                        //第二章
                        var tbChapter2 = GetChapter2SectionTable(prjFileInfo, projectTableChapter2, item.Bookmark);
                        StaticObj.WordTableCache.Add(tbChapter2);
                    }
                        
                }
            }
        }
    }
}
