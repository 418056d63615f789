/*
 * Rebuilds the shared Word table cache for one bidder file. It looks up each project table's
 * validation entry and, by its WordMark or Name, either calls a builder for that kind or gathers
 * the table for a merged table built after the loop. With no table IDs it processes every table
 * and also adds an attached-file table. With IDs it skips those tables, plus the whole bidder
 * group if any member is listed. The cache is cleared on entry, so readers of
 * StaticObj.WordTableCache must wait until this returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Caliburn.Micro;
using FileVerification.Common;
using FileVerification.Common.Logger;
using FileVerification.EnvironmentUtil;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;
using Newtonsoft.Json.Linq;

namespace FileVerification.WPF.Bid.ViewModel.Areas.KcSj.VmBuss
{
    public partial class WordEditVmBuss_KcSj : WordeEditVmBussBase
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void PrepareWordTable(BidderFileInfo prjFileInfo, List<string> tableIds = null)
        {
            // Clearing comes before the null check, so a null file leaves the cache empty rather
            // than holding tables from an earlier call.
            StaticObj.WordTableCache.Clear();
            if (prjFileInfo == null)
            {
                return;
            }
            // list gathers tables marked Other or SqrSituation for one merged bidder situation
            // table, list2 gathers ZgryTable tables, and projectTables gathers Bjmxb tables. All
            // three are consumed after the loop.
            var list = new List<ProjectTable>();
            var list2 = new List<ProjectTable>();
            var projectTables = new List<ProjectTable>();
            if (tableIds == null)
            {
                foreach (ProjectTable tb in prjFileInfo.ProjectTableList)
                {
                    // A table whose TableValidateId matches no validation entry is skipped and
                    // contributes nothing. If several entries share the ID, the first one wins.
                    TableValidate tableValidate = prjFileInfo.TableValidateList.FirstOrDefault((TableValidate x) => tb.TableValidateId == x.Id);
                    if (tableValidate == null)
                    {
                        continue;
                    }
                    // The order of checks decides the kind. WordMark Other is tested before any
                    // Name, so a table marked Other is never treated as ZgryTable, VerifyTable or
                    // Bjmxb even if its Name matches.
                    if (tableValidate.WordMark == TableCon.Other)
                    {
                        list.Add(tb);
                    }
                    else if (tableValidate.Name == TableCon.ZgryTable)
                    {
                        list2.Add(tb);
                    }
                    else
                    {
                        if (tableValidate.Name == TableCon.VerifyTable)
                        {
                            WordDataTable xmfxtzgsb = GetXmfxtzgsb(prjFileInfo, tb);
                            if (xmfxtzgsb != null)
                            {
                                StaticObj.WordTableCache.Add(xmfxtzgsb);
                            }
                            continue;
                        }
                        if (tableValidate.Name == TableCon.Bjmxb)
                        {
                            projectTables.Add(tb);
                            continue;
                        }
                        // A SqrSituation table is used twice: it gets its own cache entry here and
                        // is also fed into the merged bidder situation table after the loop.
                        if (tableValidate.WordMark == TableCon.SqrSituation)
                        {
                            list.Add(tb);
                            WordDataTable sqrSituation = GetSqrSituation(tb, tableValidate, prjFileInfo.ValidateList);
                            if (sqrSituation != null)
                            {
                                StaticObj.WordTableCache.Add(sqrSituation);
                            }
                            continue;
                        }
                        // Both Xmrzr marks build from the whole file rather than from tb,
                        // differing only in isKc. Two tables with the same mark therefore add two
                        // entries built from the same data.
                        if (tableValidate.WordMark == TableCon.KcOrSjXmrzrTable1)
                        {
                            WordDataTable kcOrSjXmrzrTable = GetKcOrSjXmrzrTable(prjFileInfo, isKc: true);
                            if (kcOrSjXmrzrTable != null)
                            {
                                StaticObj.WordTableCache.Add(kcOrSjXmrzrTable);
                            }
                            continue;
                        }
                        if (tableValidate.WordMark == TableCon.KcOrSjXmrzrTable2)
                        {
                            WordDataTable kcOrSjXmrzrTable2 = GetKcOrSjXmrzrTable(prjFileInfo, isKc: false);
                            if (kcOrSjXmrzrTable2 != null)
                            {
                                StaticObj.WordTableCache.Add(kcOrSjXmrzrTable2);
                            }
                            continue;
                        }
                        // This branch has no continue, so an Lhtcydwzzfg table falls through to
                        // GetNormalTable as well and can add two cache entries in the full pass.
                        if (tableValidate.WordMark == TableCon.LhtcydwzzfgTable)
                        {
                            WordDataTable lhtcydwzzfgTable = GetLhtcydwzzfgTable(prjFileInfo);
                            if (lhtcydwzzfgTable != null)
                            {
                                StaticObj.WordTableCache.Add(lhtcydwzzfgTable);
                            }
                        }
                        WordDataTable normalTable = GetNormalTable(tb, prjFileInfo);
                        if (normalTable != null)
                        {
                            StaticObj.WordTableCache.Add(normalTable);
                        }
                    }
                }
                if (list.Count > 0)
                {
                    // Built once from every gathered table, in ProjectTableList order, and added
                    // to the cache without the null check used for the other builders.
                    WordDataTable bidderSqrSituation = GetBidderSqrSituation(prjFileInfo, list, prjFileInfo.ProjectInfoList, TableCon.BidderSqrSituation);
                    StaticObj.WordTableCache.Add(bidderSqrSituation);
                }
                if (list2.Count > 0)
                {
                    WordDataTable biddersumRyhzTable = GetBiddersumRyhzTable(prjFileInfo, list2, TableCon.ZgryTable);
                    if (biddersumRyhzTable != null)
                    {
                        StaticObj.WordTableCache.Add(biddersumRyhzTable);
                    }
                }
                // The attached-file table is built on every full pass, whichever table kinds were
                // seen.
                WordDataTable attachFileTable = GetAttachFileTable(prjFileInfo, "");
                if (attachFileTable != null)
                {
                    StaticObj.WordTableCache.Add(attachFileTable);
                }
                // In the full pass GetBjmxb runs even when projectTables is empty. The partial
                // pass below calls it only when at least one Bjmxb table was gathered.
                WordDataTable bjmxb = GetBjmxb(prjFileInfo, projectTables);
                if (bjmxb != null)
                {
                    StaticObj.WordTableCache.Add(bjmxb);
                }
                // The early return keeps the full pass from also running the ID-filtered pass
                // below.
                return;
            }
            // These IDs are treated as one group. If any requested ID is in it, all five are
            // added. For example, tableIds {ZgryTable, "T9"} becomes {ZgryTable, "T9",
            // SqrBasicInf, SqrSituation, VerifyTable, qyryTable}. Unlike the checks in the loop,
            // which use the validation entry's Name or WordMark, these IDs are compared against
            // ProjectTable.Id.
            List<string> bidderTableIds = new List<string> { TableCon.SqrBasicInf, TableCon.SqrSituation, TableCon.ZgryTable, TableCon.VerifyTable, TableCon.qyryTable };
            if (tableIds.Any((string xx) => bidderTableIds.Contains(xx)))
            {
                tableIds = tableIds.Union(bidderTableIds).Distinct().ToList();
            }
            // Only tables whose Id is not in tableIds are processed, so the listed IDs are left
            // out of this pass. For example, tableIds {"T9"} builds every table except T9.
            foreach (ProjectTable tb2 in prjFileInfo.ProjectTableList.Where((ProjectTable x) => !Enumerable.Any(tableIds, (string y) => y == x.Id)))
            {
                TableValidate tableValidate2 = prjFileInfo.TableValidateList.FirstOrDefault((TableValidate x) => tb2.TableValidateId == x.Id);
                if (tableValidate2 == null)
                {
                    continue;
                }
                // The classification mirrors the full pass and must be kept in step with it when
                // kinds are added or reordered.
                if (tableValidate2.WordMark == TableCon.Other)
                {
                    list.Add(tb2);
                }
                else if (tableValidate2.Name == TableCon.ZgryTable)
                {
                    list2.Add(tb2);
                }
                else
                {
                    if (tableValidate2.Name == TableCon.VerifyTable)
                    {
                        WordDataTable xmfxtzgsb2 = GetXmfxtzgsb(prjFileInfo, tb2);
                        if (xmfxtzgsb2 != null)
                        {
                            StaticObj.WordTableCache.Add(xmfxtzgsb2);
                        }
                        continue;
                    }
                    if (tableValidate2.Name == TableCon.Bjmxb)
                    {
                        projectTables.Add(tb2);
                        continue;
                    }
                    if (tableValidate2.WordMark == TableCon.SqrSituation)
                    {
                        list.Add(tb2);
                        WordDataTable sqrSituation2 = GetSqrSituation(tb2, tableValidate2, prjFileInfo.ValidateList);
                        if (sqrSituation2 != null)
                        {
                            StaticObj.WordTableCache.Add(sqrSituation2);
                        }
                        continue;
                    }
                    if (tableValidate2.WordMark == TableCon.KcOrSjXmrzrTable1)
                    {
                        WordDataTable kcOrSjXmrzrTable3 = GetKcOrSjXmrzrTable(prjFileInfo, isKc: true);
                        if (kcOrSjXmrzrTable3 != null)
                        {
                            StaticObj.WordTableCache.Add(kcOrSjXmrzrTable3);
                        }
                        continue;
                    }
                    if (tableValidate2.WordMark == TableCon.KcOrSjXmrzrTable2)
                    {
                        WordDataTable kcOrSjXmrzrTable4 = GetKcOrSjXmrzrTable(prjFileInfo, isKc: false);
                        if (kcOrSjXmrzrTable4 != null)
                        {
                            StaticObj.WordTableCache.Add(kcOrSjXmrzrTable4);
                        }
                        continue;
                    }
                    // Here the Lhtcydwzzfg table ends with continue, so it adds at most one entry
                    // and does not reach GetNormalTable.
                    if (tableValidate2.WordMark == TableCon.LhtcydwzzfgTable)
                    {
                        WordDataTable lhtcydwzzfgTable2 = GetLhtcydwzzfgTable(prjFileInfo);
                        if (lhtcydwzzfgTable2 != null)
                        {
                            StaticObj.WordTableCache.Add(lhtcydwzzfgTable2);
                        }
                        continue;
                    }
                    WordDataTable normalTable2 = GetNormalTable(tb2, prjFileInfo);
                    if (normalTable2 != null)
                    {
                        StaticObj.WordTableCache.Add(normalTable2);
                    }
                }
            }
            // The gathered list only decides whether the merged table is built at all. Its
            // contents are then replaced by the tables whose Id is SqrBasicInf or SqrSituation.
            if (list.Count > 0)
            {
                // Because of the group expansion above, these two IDs are excluded from the loop
                // whenever either was requested. Selecting them here by Id still brings them into
                // the merged table.
                list = new List<ProjectTable>(prjFileInfo.ProjectTableList.Where((ProjectTable x) => new string[2]
                {
                    TableCon.SqrBasicInf,
                    TableCon.SqrSituation
                }.Contains(x.Id)));
                WordDataTable bidderSqrSituation2 = GetBidderSqrSituation(prjFileInfo, list, prjFileInfo.ProjectInfoList, TableCon.BidderSqrSituation);
                StaticObj.WordTableCache.Add(bidderSqrSituation2);
            }
            // This runs only if ZgryTable tables survived the ID filter. Requesting any
            // bidder-group ID excludes the group's ZgryTable ID from that filter, though a
            // ZgryTable-named table with another Id can still arrive here.
            if (list2.Count > 0)
            {
                WordDataTable biddersumRyhzTable2 = GetBiddersumRyhzTable(prjFileInfo, list2, TableCon.ZgryTable);
                if (biddersumRyhzTable2 != null)
                {
                    StaticObj.WordTableCache.Add(biddersumRyhzTable2);
                }
            }
            // The partial pass builds Bjmxb only from tables actually gathered, and it never
            // builds the attached-file table.
            if (projectTables.Count > 0)
            {
                WordDataTable bjmxb2 = GetBjmxb(prjFileInfo, projectTables);
                if (bjmxb2 != null)
                {
                    StaticObj.WordTableCache.Add(bjmxb2);
                }
            }
        }
    }
}
