/*
 * Rebuilds the shared StaticObj.WordTableCache from a bidder file's project tables. Each table is
 * matched to its first TableValidate record by TableId and routed by WordMark, then BookMark, then
 * Name to a builder that returns a WordDataTable. Most kinds are built one per table inside the
 * loop. The "招标人给的分类标记" tables, the "sjfhqd1" tables and the "标段施工管理人员情况" tables are collected
 * instead and merged into one summary table each after the loop. Because the cache is cleared on
 * entry, each call replaces whatever an earlier call produced.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using FileVerification.Business;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;
using Newtonsoft.Json;

namespace FileVerification.WPF.Bid.ViewModel.Areas.Pelterix.VmBuss
{
    public partial class WordEditVmBuss_Pelterix : WordeEditVmBussBase
    {
        /// <summary>
        /// The JIT is told not to inline this override. With tableIds null every project table is
        /// processed and an attachment table is appended at the end. Otherwise only tables whose
        /// Name appears in tableIds are processed, and no attachment table is added.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void PrepareWordTable(BidderFileInfo prjFileInfo, List<string> tableIds = null)
        {
            // Clearing happens before the null check, so a null prjFileInfo still leaves the cache
            // empty rather than holding the previous file's tables.
            StaticObj.WordTableCache.Clear();
            if (prjFileInfo == null)
            {
                return;
            }

            // These three lists hold tables whose output is produced only after the loop, as one
            // combined table per list.
            List<ProjectTable> bidderQmTableList = new List<ProjectTable>();
            List<ProjectTable> bidderStampList = new List<ProjectTable>();
            List<ProjectTable> postagesList = new List<ProjectTable>();

            // Only null selects the full pass. An empty list takes the filtered branch, matches
            // nothing, and leaves the cache empty.
            if (tableIds == null)
            {
                foreach (ProjectTable tb in prjFileInfo.ProjectTableList)
                {
                    // Only the first validation record with a matching TableId is used; any later
                    // records with the same id are ignored.
                    TableValidate tableValidateInfo =
                        prjFileInfo.TableValidateList.FirstOrDefault(it => it.TableId == tb.Id);
                    // A table with no validation record is skipped entirely, not even rendered
                    // through the generic GetNormalTable fallback.
                    if (tableValidateInfo == null)
                        continue;
                    // Branch order matters. WordMark is tested before BookMark, and BookMark
                    // before Name, so a table matching several conditions is handled only by the
                    // first match.
                    if (tableValidateInfo.WordMark == "招标人给的分类标记")
                    {
                        bidderQmTableList.Add(tb);
                    }
                    else if (tableValidateInfo.WordMark == "Gczcb重新设计的标签")
                    {
                        // These tables get their own table from GetBidderQmTable and are also
                        // listed for the merged summary built after the loop.
                        bidderQmTableList.Add(tb);
                        var tempTable = GetBidderQmTable(tb, tableValidateInfo, prjFileInfo.ValidateList);
                        if (tempTable != null)
                        {
                            // Builders may return null; a null result simply adds nothing to the
                            // cache.
                            StaticObj.WordTableCache.Add(tempTable);
                        }
                    }
                    else if (tableValidateInfo.BookMark == "sjfhqd1")
                    {
                        // "sjfhqd1" tables are deferred and combined by GetBidderCymdSituation
                        // after the loop.
                        postagesList.Add(tb);
                    }
                    else if (tableValidateInfo.BookMark == "sjfhqd2")
                    {
                        // BookMarks "sjfhqd2" through "sjfhqd8" and "tbbjhzb" each map to a
                        // dedicated builder that receives the whole prjFileInfo plus the single
                        // table.
                        var tempTable = GetKcsjfqdTable(prjFileInfo, tb);
                        if (tempTable != null)
                        {
                            StaticObj.WordTableCache.Add(tempTable);
                        }
                    }
                    else if (tableValidateInfo.BookMark == "sjfhqd3")
                    {
                        var tempTable = GetGcsjfqdTable(prjFileInfo, tb);
                        if (tempTable != null)
                        {
                            StaticObj.WordTableCache.Add(tempTable);
                        }
                    } 
                    else if (tableValidateInfo.BookMark == "sjfhqd4")
                    {
                        var tempTable = GetBpbjfqdTable(prjFileInfo, tb);
                        if (tempTable != null)
                        {
                            StaticObj.WordTableCache.Add(tempTable);
                        }
                    }
                    else if (tableValidateInfo.BookMark == "sjfhqd5")
                    {
                        var tempTable = GetJzazgcfqdTable(prjFileInfo, tb);
                        if (tempTable != null)
                        {
                            StaticObj.WordTableCache.Add(tempTable);
                        }
                    }
                    else if (tableValidateInfo.BookMark == "sjfhqd6")
                    {
                        var tempTable = GetJsfwfqdTable(prjFileInfo, tb);
                        if (tempTable != null)
                        {
                            StaticObj.WordTableCache.Add(tempTable);
                        }
                    }
                    else if (tableValidateInfo.BookMark == "sjfhqd7")
                    {
                        var tempTable = GetZygczgjTable(prjFileInfo, tb);
                        if (tempTable != null)
                        {
                            StaticObj.WordTableCache.Add(tempTable);
                        }
                    }
                    else if (tableValidateInfo.BookMark == "sjfhqd8")
                    {
                        var tempTable = GetQtfyqdTable(prjFileInfo, tb);
                        if (tempTable != null)
                        {
                            StaticObj.WordTableCache.Add(tempTable);
                        }
                    }
                    else if (tableValidateInfo.BookMark == "tbbjhzb")
                    {
                        var tempTable = GetTbbjhzbTable(prjFileInfo, tb);
                        if (tempTable != null)
                        {
                            StaticObj.WordTableCache.Add(tempTable);
                        }
                    }
                    else if (tableValidateInfo.Name == "标段施工管理人员情况")
                    {
                        // Tables with this Name are deferred and summarised together by
                        // GetBiddersumRyhzTable.
                        bidderStampList.Add(tb);
                    }
                    else
                    {
                        // Any table not matched above falls back to the generic base-class
                        // renderer.
                        WordDataTable wdt = WordeEditVmBussBase.GetNormalTable(tb, prjFileInfo);
                        if (wdt != null)
                        {
                            StaticObj.WordTableCache.Add(wdt);
                        }
                    }
                }

                // One merged table covers every listed table, including the "Gczcb重新设计的标签" ones
                // that already got their own table. It is labelled with the "招标人给的分类标记" mark and
                // draws on ProjectInfoList.
                if (bidderQmTableList.Count > 0)
                {
                    WordDataTable tempTable = GetBidderSqrSituation(prjFileInfo, bidderQmTableList, prjFileInfo.ProjectInfoList, "招标人给的分类标记");
                    // The result is added as returned, with no null check here, unlike the staff
                    // summary below.
                    StaticObj.WordTableCache.Add(tempTable);
                }

                if (postagesList.Count > 0)
                {
                    WordDataTable tempTable = GetBidderCymdSituation(prjFileInfo, postagesList, "sjfhqd1");
                    StaticObj.WordTableCache.Add(tempTable);
                }
                // The staff summary result is null-checked before it is added.
                if (bidderStampList.Count > 0)
                {
                    WordDataTable tempTable = GetBiddersumRyhzTable(prjFileInfo, bidderStampList, "标段施工管理人员情况");
                    if (tempTable != null)
                    {
                        StaticObj.WordTableCache.Add(tempTable);
                    }
                }

                // Merged and attachment tables land after all per-table entries, in this order:
                // classification, sjfhqd1, staff, attachment.
                WordDataTable attachTable = WordeEditVmBussBase.GetAttachFileTable(prjFileInfo, "");
                if (attachTable != null)
                {
                    StaticObj.WordTableCache.Add(attachTable);
                }
            }
            else
            {
                // These five table Names form a group that is rebuilt together.
                var bidderTableIds = new List<string>() { "投标函及投标函附录(表2)", "法定代表人身份证明书(表3)", "法定代表人授权委托书(表4)", "根据《投标须知》要求提交的文件(表5)", "施工组织设计" };
                // If any requested name is in the group, all five are added. For example,
                // ["施工组织设计", "X"] unions with the five names into six entries. Union keeps the
                // original order and appends the four new names.
                if (tableIds.Any(it => bidderTableIds.Contains(it)))
                {
                    tableIds = tableIds.Union(bidderTableIds).Distinct().ToList();
                }
                // The filter compares against tb.Name, not tb.Id. Tables are visited in
                // ProjectTableList order, whatever the order of tableIds.
                foreach (ProjectTable tb in prjFileInfo.ProjectTableList.Where(it => tableIds.Contains(it.Name)))
                {
                    // From here the dispatch mirrors the full pass exactly, so a change to routing
                    // rules must be made in both branches.
                    TableValidate tableValidateInfo = prjFileInfo.TableValidateList.FirstOrDefault(it => it.TableId == tb.Id);
                    if (tableValidateInfo == null)
                        continue;
                    // Same precedence as the full pass: WordMark first, then BookMark, then Name.
                    if (tableValidateInfo.WordMark == "招标人给的分类标记")
                    {
                        bidderQmTableList.Add(tb);
                    }
                    else if (tableValidateInfo.WordMark == "Gczcb重新设计的标签")
                    {
                        // As in the full pass, these tables get their own table and also feed the
                        // merged summary.
                        bidderQmTableList.Add(tb);
                        var tempTable = GetBidderQmTable(tb, tableValidateInfo, prjFileInfo.ValidateList);
                        if (tempTable != null)
                        {
                            StaticObj.WordTableCache.Add(tempTable);
                        }
                    }
                    else if (tableValidateInfo.BookMark == "sjfhqd1")
                    {
                        // Deferred to the combined sjfhqd1 table after the loop.
                        postagesList.Add(tb);
                    }
                    else if (tableValidateInfo.BookMark == "sjfhqd2")
                    {
                        // Each of these BookMarks builds one table for the single matching project
                        // table.
                        var tempTable = GetKcsjfqdTable(prjFileInfo, tb);
                        if (tempTable != null)
                        {
                            StaticObj.WordTableCache.Add(tempTable);
                        }
                    }
                    else if (tableValidateInfo.BookMark == "sjfhqd3")
                    {
                        var tempTable = GetGcsjfqdTable(prjFileInfo, tb);
                        if (tempTable != null)
                        {
                            StaticObj.WordTableCache.Add(tempTable);
                        }
                    }
                    else if (tableValidateInfo.BookMark == "sjfhqd4")
                    {
                        var tempTable = GetBpbjfqdTable(prjFileInfo, tb);
                        if (tempTable != null)
                        {
                            StaticObj.WordTableCache.Add(tempTable);
                        }
                    }
                    else if (tableValidateInfo.BookMark == "sjfhqd5")
                    {
                        var tempTable = GetJzazgcfqdTable(prjFileInfo, tb);
                        if (tempTable != null)
                        {
                            StaticObj.WordTableCache.Add(tempTable);
                        }
                    }
                    else if (tableValidateInfo.BookMark == "sjfhqd6")
                    {
                        var tempTable = GetJsfwfqdTable(prjFileInfo, tb);
                        if (tempTable != null)
                        {
                            StaticObj.WordTableCache.Add(tempTable);
                        }
                    }
                    else if (tableValidateInfo.BookMark == "sjfhqd7")
                    {
                        var tempTable = GetZygczgjTable(prjFileInfo, tb);
                        if (tempTable != null)
                        {
                            StaticObj.WordTableCache.Add(tempTable);
                        }
                    }
                    else if (tableValidateInfo.BookMark == "sjfhqd8")
                    {
                        var tempTable = GetQtfyqdTable(prjFileInfo, tb);
                        if (tempTable != null)
                        {
                            StaticObj.WordTableCache.Add(tempTable);
                        }
                    }
                    else if (tableValidateInfo.BookMark == "tbbjhzb")
                    {
                        var tempTable = GetTbbjhzbTable(prjFileInfo, tb);
                        if (tempTable != null)
                        {
                            StaticObj.WordTableCache.Add(tempTable);
                        }
                    }
                    else if (tableValidateInfo.Name == "标段施工管理人员情况")
                    {
                        // Deferred to the staff summary built after the loop.
                        bidderStampList.Add(tb);
                    }
                    else
                    {
                        // Generic fallback for any filtered table not matched by a mark or name.
                        WordDataTable wdt = WordeEditVmBussBase.GetNormalTable(tb, prjFileInfo);
                        if (wdt != null)
                        {
                            StaticObj.WordTableCache.Add(wdt);
                        }
                    }
                }

                // Summaries here are built only from the filtered subset, so they can differ from
                // the full-pass versions of the same tables.
                if (bidderQmTableList.Count > 0)
                {
                    WordDataTable tempTable = GetBidderSqrSituation(prjFileInfo, bidderQmTableList, prjFileInfo.ProjectInfoList, "招标人给的分类标记");
                    StaticObj.WordTableCache.Add(tempTable);
                }

                if (postagesList.Count > 0)
                {
                    // Combines only the filtered sjfhqd1 tables.
                    WordDataTable tempTable = GetBidderCymdSituation(prjFileInfo, postagesList, "sjfhqd1");
                    StaticObj.WordTableCache.Add(tempTable);
                }
                if (bidderStampList.Count > 0)
                {
                    // Only the filtered staff tables are summarised. No attachment table follows
                    // in this branch.
                    WordDataTable tempTable = GetBiddersumRyhzTable(prjFileInfo, bidderStampList, "标段施工管理人员情况");
                    if (tempTable != null)
                    {
                        StaticObj.WordTableCache.Add(tempTable);
                    }
                }
            }
        }
    }
}
