/*
 * Rebuilds the shared Word table cache from a bidder file's project tables, either for every table
 * or only for a requested set of table IDs. Each table is matched to its validation entry and then
 * sorted. Qualification-review and basic-info tables go into one group. Performance-record tables
 * and personnel-summary tables each form their own group. Any other admitted table is converted on
 * its own. Each group is then merged into a single table by the base-class helpers. The cache is
 * cleared at the start, so each call replaces what an earlier call left behind.
 */
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FileVerification.WPF.Bid.ViewModel.Areas.RalvaDexNormalZgys.VmBuss
{
    public partial class WordEditVmBuss_RalvaDexNormalZgys : WordeEditVmBussBase
    {
        public override void PrepareWordTable(BidderFileInfo prjFileInfo, List<string> tableIds = null)
        {
            // Clearing happens before the empty-input check, so a file with no project tables
            // leaves the cache empty rather than stale.
            StaticObj.WordTableCache.Clear();
            var projectTableList = prjFileInfo.ProjectTableList;
            // Merged qualification and performance tables are held here and appended only at the
            // very end, so they land in the cache after every per-table entry.
            var wordList = new List<WordDataTable>();
            if (null == projectTableList || projectTableList.Count == 0)
            {
                // Early exit: nothing is added, and the cache stays cleared.
                return;
            }

            //各项单独处理表格
            //资格审查相关
            var qualificationExaminationType = new List<ProjectTable>();
            var capacityDownloadTable = new List<ProjectTable>();
            var personnelSummaryTable = new List<ProjectTable>();

            // A null ID list means a full rebuild, which also adds the attachment table; a
            // non-null list limits the work to those tables.
            if (tableIds == null)
            {
                foreach (ProjectTable tb in projectTableList)
                {
                    // A table takes part only if its validation entry matches on both TableID and
                    // Area and its WordMark contains the qualification-review marker or is the
                    // basic-info marker; the first such entry wins, and tables without one are skipped entirely.
                    TableValidate fvs = prjFileInfo.TableValidateList.FirstOrDefault(p => p.TableID == tb.TableID && p.Area == tb.Area && !string.IsNullOrEmpty(p.WordMark) && (p.WordMark.Contains("投标人资格审查") || p.WordMark == "基本信息类型"));
                    if (fvs == null)
                    {
                        continue;
                    }

                    // Only an exact match lands here; a WordMark that merely contains the
                    // qualification marker falls through to the checks below.
                    if (fvs.WordMark == "投标人资格审查")
                    {
                        qualificationExaminationType.Add(tb);
                        continue;
                    }

                    // Basic-info tables feed two outputs: they join the merged qualification group
                    // and also get their own enterprise-profile entry in the cache.
                    if (fvs.WordMark == "基本信息类型")
                    {
                        qualificationExaminationType.Add(tb);
                        var cacheip = GetEnterpriseProfile(tb, fvs, prjFileInfo.ValidateList);
                        if (cacheip != null)
                        {
                            StaticObj.WordTableCache.Add(cacheip);
                        }
                        continue;
                    }

                    // Because of the earlier filter, this check and the ones after it run only for
                    // entries whose WordMark contains the qualification marker without equalling
                    // it.
                    if (fvs.BookMark == "企业履约情况表-业绩")
                    {
                        capacityDownloadTable.Add(tb);
                        continue;
                    }

                    if (fvs.Name == "人员汇总表")
                    {
                        personnelSummaryTable.Add(tb);
                        continue;
                    }

                    // A table that matches no group is converted on its own, and a null result is
                    // simply not cached.
                    var normalTableItem = GetNormalTable(tb, prjFileInfo);
                    if (normalTableItem != null)
                    {
                        StaticObj.WordTableCache.Add(normalTableItem);
                    }
                }

                //单表资格审查
                if (qualificationExaminationType.Count > 0)
                {
                    // All gathered qualification and basic-info tables are merged into one table;
                    // a null result adds nothing.
                    var qualificationItem = GetBidderSqrSituation(prjFileInfo, qualificationExaminationType, prjFileInfo.ProjectInfoList, "投标人资格审查");
                    if (qualificationItem != null)
                    {
                        wordList.Add(qualificationItem);
                    }
                }

                if (capacityDownloadTable.Count > 0)
                {
                    // Performance-record tables are combined into a single item, which is queued
                    // in wordList rather than cached at once.
                    var capacityDownloadItem = GetBidderCymdSituation(prjFileInfo, capacityDownloadTable, prjFileInfo, "企业履约情况表-业绩");
                    if (capacityDownloadItem != null)
                    {
                        wordList.Add(capacityDownloadItem);
                    }
                }

                //汇总表
                if (personnelSummaryTable.Count > 0)
                {
                    // The personnel-summary group goes straight into the cache, unlike the two
                    // merged items kept in wordList.
                    var biddersumTable2 = GetBiddersumRyhzTable(prjFileInfo, personnelSummaryTable, "人员汇总表");
                    if (biddersumTable2 != null)
                    {
                        StaticObj.WordTableCache.Add(biddersumTable2);
                    }
                }

                //附件
                var wkb = GetAttachFileTable(prjFileInfo, "");
                // The attachment table does not depend on the grouped tables and is built only on
                // the full-rebuild path.
                if (wkb != null)
                {
                    StaticObj.WordTableCache.Add(wkb);
                }
            }
            else
            {
                // The five IDs are treated as one unit: if the request names any of them, all five
                // are pulled in. For example, a request of just the first ID becomes all five,
                // plus whatever else was requested.
                var bidderTableIds = new List<string> { "7fd54e867e96409e995e25c199744a34", "fdb8d57eb88d4e2488ec362b53bcaa3c", "b6636fd26b304b4d84940b6d803b4aa3", "3a99c40b215444bbb3fc8d936b60b7a1", "74090c6e959a48eea34c48634c3246f0" };
                if (tableIds.Any(p => bidderTableIds.Contains(p)))
                {
                    //投标人
                    tableIds = tableIds.Union(bidderTableIds).Distinct().ToList();
                }
                // Requested IDs that have no matching project table are silently ignored, and the
                // result keeps the project list's order.
                var projectTables = projectTableList.Where(x => tableIds.Contains(x.TableID)).ToList();

                foreach (ProjectTable tb in projectTables)
                {
                    // Same admission rule as the full-rebuild loop; tables without a qualifying
                    // validation entry are skipped.
                    TableValidate fvs = prjFileInfo.TableValidateList.FirstOrDefault(p => p.TableID == tb.TableID && p.Area == tb.Area && !string.IsNullOrEmpty(p.WordMark) && (p.WordMark.Contains("投标人资格审查") || p.WordMark == "基本信息类型"));
                    if (fvs == null)
                    {
                        continue;
                    }

                    if (fvs.WordMark == "投标人资格审查")
                    {
                        qualificationExaminationType.Add(tb);
                        continue;
                    }

                    if (fvs.WordMark == "基本信息类型")
                    {
                        qualificationExaminationType.Add(tb);
                        var cacheip = GetEnterpriseProfile(tb, fvs, prjFileInfo.ValidateList);
                        if (cacheip != null)
                        {
                            StaticObj.WordTableCache.Add(cacheip);
                        }
                        continue;
                    }

                    if (fvs.BookMark == "企业履约情况表-业绩")
                    {
                        capacityDownloadTable.Add(tb);
                        continue;
                    }

                    if (fvs.Name == "人员汇总表")
                    {
                        personnelSummaryTable.Add(tb);
                        continue;
                    }

                    var normalTableItem = GetNormalTable(tb, prjFileInfo);
                    if (normalTableItem != null)
                    {
                        StaticObj.WordTableCache.Add(normalTableItem);
                    }
                }

                //单表资格审查
                if (qualificationExaminationType.Count > 0)
                {
                    // The same merging as in the full rebuild, but limited to the requested
                    // tables, so the merged table covers only that subset.
                    var qualificationItem = GetBidderSqrSituation(prjFileInfo, qualificationExaminationType, prjFileInfo.ProjectInfoList, "投标人资格审查");
                    if (qualificationItem != null)
                    {
                        wordList.Add(qualificationItem);
                    }
                }

                if (capacityDownloadTable.Count > 0)
                {
                    var capacityDownloadItem = GetBidderCymdSituation(prjFileInfo, capacityDownloadTable, prjFileInfo, "企业履约情况表-业绩");
                    if (capacityDownloadItem != null)
                    {
                        wordList.Add(capacityDownloadItem);
                    }
                }

                //汇总表
                if (personnelSummaryTable.Count > 0)
                {
                    // On this path no attachment table follows, so a partial rebuild leaves
                    // attachments out of the cache.
                    var biddersumTable2 = GetBiddersumRyhzTable(prjFileInfo, personnelSummaryTable, "人员汇总表");
                    if (biddersumTable2 != null)
                    {
                        StaticObj.WordTableCache.Add(biddersumTable2);
                    }
                }
            }

            // The merged items are appended here, after all per-table and summary entries, so they
            // always come last in the cache.
            foreach (WordDataTable item in wordList)
            {
                StaticObj.WordTableCache.Add(item);
            }
        }
    }
}
