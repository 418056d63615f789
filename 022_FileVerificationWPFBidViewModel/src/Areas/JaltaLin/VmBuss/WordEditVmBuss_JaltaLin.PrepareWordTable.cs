/*
 * Rebuilds the shared StaticObj.WordTableCache of Word tables for one bidder file. Each project
 * table is matched to its table validation entry by ValidId and then routed by that entry's
 * WordMark, BookMark or Name. Some tables are collected into groups that each become one combined
 * table, and the rest are turned into a table straight away. When a list of table ids is given,
 * only those tables are processed and no attachment table is built. The cache is cleared first, so
 * each call replaces whatever an earlier call left there.
 */
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace FileVerification.WPF.Bid.ViewModel.Areas.JaltaLin.VmBuss
{
    public partial class WordEditVmBuss_JaltaLin : WordeEditVmBussBase
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void PrepareWordTable(BidderFileInfo prjFileInfo, List<string> tableIds = null)
        {
            //查询投标人的文件参数
            StaticObj.WordTableCache.Clear();
            var tbList = prjFileInfo.ProjectTableList;
            // Holds the combined org and cymd tables, which are added to the cache only at the
            // very end, after every other table.
            var resultList = new List<WordDataTable>();
            if (tbList == null || tbList.Count == 0)
            {
                return;
            }
            // Groups filled during classification. Each non-empty group is later handed whole to
            // one builder that returns a single combined table.
            var orgList = new List<ProjectTable>();
            var cymdList = new List<ProjectTable>();
            var ryhzList = new List<ProjectTable>();
            // A null id list means every project table. An empty list is not null, so it selects
            // no table at all.
            if (tableIds == null)
            {
                foreach (var tb in tbList)
                {
                    // Tables whose ValidId matches no validation entry are skipped entirely. If
                    // several entries match, the first one wins.
                    var tVali = prjFileInfo.TableValidateList.FirstOrDefault(hdr2 => hdr2.Id == tb.ValidId);
                    if (tVali != null)
                    {
                        // The checks are tried in order and the first match wins, so a table whose
                        // WordMark matches is never tested on BookMark or Name.
                        if (tVali.WordMark == FZGYS_Helper.Test)
                        {
                            orgList.Add(tb);
                        }
                        else if (tVali.WordMark == FZGYS_Helper.MLBStreet)
                        {
                            // MLBStreet tables go into the org group and are also parsed, against
                            // the file's field validations, into a separate image table.
                            orgList.Add(tb);
                            WordDataTable imglist = ParseImageTable(tb, tVali, prjFileInfo.ValidateList);
                            if (imglist != null)
                            {
                                StaticObj.WordTableCache.Add(imglist);
                            }
                        }
                        else if (tVali.BookMark == FZGYS_Helper.Test3)
                        {
                            cymdList.Add(tb);
                        }
                        else if (tVali.Name == FZGYS_Helper.Test4)
                        {
                            ryhzList.Add(tb);
                        }
                        else
                        {
                            // A table that matches none of the marks becomes a table of its own.
                            WordDataTable normList = GetNormalTable(tb, prjFileInfo);
                            if (normList != null)
                            {
                                StaticObj.WordTableCache.Add(normList);
                            }
                        }
                    }
                }
                if (orgList.Count > 0)
                {
                    var orgTable = GetBidderSqrSituation(prjFileInfo, orgList, prjFileInfo.ProjectInfoList, FZGYS_Helper.Test);
                    if (orgTable != null)
                    {
                        resultList.Add(orgTable);
                    }
                }
                if (cymdList.Count > 0)
                {
                    var cymdTable = GetBidderCymdSituation(prjFileInfo, cymdList, prjFileInfo, FZGYS_Helper.Test3);
                    if (cymdTable != null)
                    {
                        resultList.Add(cymdTable);
                    }
                }

                if (ryhzList.Count > 0)
                {
                    // Unlike the org and cymd tables, the ryhz table goes into the cache at once,
                    // so it comes before them in the cache order.
                    var ryhzTable = GetBiddersumRyhzTable(prjFileInfo, ryhzList, FZGYS_Helper.Test4);
                    if (ryhzTable != null)
                    {
                        StaticObj.WordTableCache.Add(ryhzTable);
                    }
                }
                // Only built when all tables are prepared. The id-filtered branch below does not
                // add it.
                WordDataTable attachTables = GetAttachFileTable(prjFileInfo, "");
                if (attachTables != null)
                {
                    StaticObj.WordTableCache.Add(attachTables);
                }
            }
            else
            {
                //需要额外增加的表的ids
                var bidderTableIds = new List<string>() { "8f180e34-a7c0-4275-96cd-7ec6cf281171", "cdaa03b1-2c4d-4bab-abf9-b474b3e0bcac", "72c5ca7b-9d36-4ed5-9204-b874c8c296c6", "6f4ec4a0-8a95-48c0-8145-83497de6ee3a", "93a326fb-0950-4e68-8a20-a60ce09bae42" };
                // Requesting any one of these five ids pulls in all five. For example, a request
                // for an unrelated id plus one listed id becomes that id plus the five listed ids,
                // each once. A request containing none of them is left unchanged.
                if (tableIds.Any(hds => bidderTableIds.Contains(hds)))
                {
                    tableIds = tableIds.Union(bidderTableIds).Distinct().ToList();
                }

                // Uses the same classification as the full pass, limited to the requested tables.
                foreach (var tb in tbList.Where(hdp => tableIds.Contains(hdp.Id)))
                {
                    var tVali = prjFileInfo.TableValidateList.FirstOrDefault(hdr2 => hdr2.Id == tb.ValidId);
                    if (tVali != null)
                    {
                        if (tVali.WordMark == FZGYS_Helper.Test)
                        {
                            orgList.Add(tb);
                        }
                        else if (tVali.WordMark == FZGYS_Helper.MLBStreet)
                        {
                            orgList.Add(tb);
                            WordDataTable imglist = ParseImageTable(tb, tVali, prjFileInfo.ValidateList);
                            if (imglist != null)
                            {
                                StaticObj.WordTableCache.Add(imglist);
                            }
                        }
                        else if (tVali.BookMark == FZGYS_Helper.Test3)
                        {
                            cymdList.Add(tb);
                        }
                        else if (tVali.Name == FZGYS_Helper.Test4)
                        {
                            ryhzList.Add(tb);
                        }
                        else
                        {
                            WordDataTable normList = GetNormalTable(tb, prjFileInfo);
                            if (normList != null)
                            {
                                StaticObj.WordTableCache.Add(normList);
                            }
                        }
                    }
                }
                if (orgList.Count > 0)
                {
                    var orgTable = GetBidderSqrSituation(prjFileInfo, orgList, prjFileInfo.ProjectInfoList, FZGYS_Helper.Test);
                    if (orgTable != null)
                    {
                        resultList.Add(orgTable);
                    }
                }
                if (cymdList.Count > 0)
                {
                    var cymdTable = GetBidderCymdSituation(prjFileInfo, cymdList, prjFileInfo, FZGYS_Helper.Test3);
                    if (cymdTable != null)
                    {
                        resultList.Add(cymdTable);
                    }
                }

                if (ryhzList.Count > 0)
                {
                    var ryhzTable = GetBiddersumRyhzTable(prjFileInfo, ryhzList, FZGYS_Helper.Test4);
                    if (ryhzTable != null)
                    {
                        StaticObj.WordTableCache.Add(ryhzTable);
                    }
                }
            }

            if (resultList != null)
            {
                // Final order in the cache is image, plain, ryhz and attachment tables as they
                // were produced, then the org table, then the cymd table.
                foreach (var wdx in resultList)
                {
                    StaticObj.WordTableCache.Add(wdx);
                }
            }
        }
    }
}
