/*
 * Rebuilds the shared Word table cache for one bidder file by turning each project table into a
 * Word data table, based on the table's validation entry. PrepareWordTable clears
 * StaticObj.WordTableCache first. It then walks either every project table or only those whose ids
 * were requested. Each table is matched to a TableValidate by id and routed by WordMark or Name:
 * some go to a dedicated builder, others are collected for a later combined table. After the loop,
 * the collected bidder, personnel and quotation tables are merged and appended, so per-table
 * results come before the combined tables in the cache.
 */
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;
using System;
using System.Collections.Generic;
using System.Linq;


namespace FileVerification.WPF.Bid.ViewModel.Areas.Sj.VmBuss
{
    public partial class WordEditVmBuss_Sj : WordeEditVmBussBase
    {

        
        /// <summary>
        /// When tableIds is null, every table is processed and the attachment table is added; any
        /// non-null list, even an empty one, selects only matching tables and skips the attachment
        /// table.
        /// </summary>
        public override void PrepareWordTable(BidderFileInfo prjFileInfo, List<string> tableIds = null)
        {
            StaticObj.WordTableCache.Clear();
            StaticObj.WordTableCache.Clear();
            // A null file leaves the cache empty, because the clearing has already run.
            if (prjFileInfo == null) return;
            List<ProjectTable> bidderTables = new List<ProjectTable>();
            List<ProjectTable> projectPersonTables = new List<ProjectTable>();
            List<ProjectTable> bjmxbTables = new List<ProjectTable>();
            if (tableIds == null)
            {
                foreach (var tb in prjFileInfo.ProjectTableList)
                {
                    // Tables with no validation entry of the same id are skipped entirely; if
                    // several entries share an id, only the first is used.
                    TableValidate tableValidate = prjFileInfo.TableValidateList.FirstOrDefault(it => it.Id == tb.Id);
                    if(tableValidate != null)
                    {
                        // Branch order matters: a WordMark of bidderSqrTables wins over any Name
                        // match, and the name checks come before userFormSqrTables, so each table
                        // lands in exactly one branch.
                        if (tableValidate.WordMark == "bidderSqrTables")
                        {
                            bidderTables.Add(tb);
                        }
                        else if (tableValidate.Name == "投标人项目人员总体情况")
                        {
                            projectPersonTables.Add(tb);
                        }
                        else if (tableValidate.Name == "投标文件递交文件")
                        {
                            WordDataTable disTable = GetXmfxtzgsb(prjFileInfo, tb);
                            if (disTable != null)
                            {
                                StaticObj.WordTableCache.Add(disTable);
                            }
                        }
                        else  if (tableValidate.Name == "报价明细表")
                        {
                            bjmxbTables.Add(tb);
                        }
                        else if (tableValidate.WordMark == "userFormSqrTables")
                        {
                            // These tables are both merged into the combined bidder table and
                            // rendered on their own, so each one produces two cache entries.
                            bidderTables.Add(tb);
                            WordDataTable userFormTable = getUserFormSqsqrTable(tb, tableValidate, prjFileInfo.ValidateList);
                            if (userFormTable != null)
                            {
                                StaticObj.WordTableCache.Add(userFormTable);
                            }
                        }
                        else
                        {
                            // Any table not claimed by the branches above falls through to the
                            // generic builder.
                            WordDataTable normalTable = GetNormalTable(tb, prjFileInfo);
                            if (normalTable != null)
                            {
                                StaticObj.WordTableCache.Add(normalTable);
                            }
                        }
                    }
                   
                }
                if (bidderTables.Count > 0)
                {
                    // All collected bidder tables become one table keyed tenderSqrTable; unlike
                    // the other builders, its result is added without a null check.
                    WordDataTable bidderTable = GetBidderSqrSituation(prjFileInfo, bidderTables, prjFileInfo.ProjectInfoList, "tenderSqrTable");
                    StaticObj.WordTableCache.Add(bidderTable);
                }
                if (projectPersonTables.Count > 0)
                {
                    WordDataTable biddersumRyhzTable = GetBiddersumRyhzTable(prjFileInfo, projectPersonTables, "投标人项目人员总体情况");
                    if (biddersumRyhzTable != null)
                    {
                        StaticObj.WordTableCache.Add(biddersumRyhzTable);
                    }
                }

                // Built only in the full run, and from the whole file rather than from a collected
                // list.
                var attachFlat = GetAttachFileTable(prjFileInfo, "");
                if (attachFlat != null)
                {
                    StaticObj.WordTableCache.Add(attachFlat);
                }

                // Called even when no quotation table was collected, so the builder itself decides
                // whether an empty list yields a table.
                var bjmxb = GetBjmxb(prjFileInfo, bjmxbTables);
                if(bjmxb != null)
                {
                    StaticObj.WordTableCache.Add(bjmxb);
                }
            }
            else
            {
                // These ids feed the combined bidder table; requesting any one of them pulls in
                // all of them, so the merged table is rebuilt from every part rather than from a
                // subset.
                List<string> bidderTableIds = new List<string>
                {
                    "tenderSqrTable",
                    "captainSqrTable",
                    "memberSqrTable",
                    "memberSqrTable95",
                    "bidderSqrTables"
                };
                if (tableIds.Any(it => bidderTableIds.Contains(it)))
                {
                    // Example: [memberSqrTable, x] becomes [memberSqrTable, x, tenderSqrTable,
                    // captainSqrTable, memberSqrTable95, bidderSqrTables]; a list containing none
                    // of these ids is left as it is.
                    tableIds = tableIds.Union(bidderTableIds).Distinct().ToList();
                }


                // Same routing as the full run, limited to the requested ids; requested ids with
                // no matching project table are ignored.
                foreach (var tb in prjFileInfo.ProjectTableList.Where(m => tableIds.Contains(m.Id)))
                {
                    TableValidate tableValidate = prjFileInfo.TableValidateList.FirstOrDefault(it => it.Id == tb.Id);
                    if (tableValidate != null)
                    {
                        if (tableValidate.WordMark == "bidderSqrTables")
                        {
                            bidderTables.Add(tb);
                        }
                        else if (tableValidate.Name == "投标人项目人员总体情况")
                        {
                            projectPersonTables.Add(tb);
                        }
                        else if (tableValidate.Name == "投标文件递交文件")
                        {
                            WordDataTable disTable = GetXmfxtzgsb(prjFileInfo, tb);
                            if (disTable != null)
                            {
                                StaticObj.WordTableCache.Add(disTable);
                            }
                        }
                        else  if (tableValidate.Name == "报价明细表")
                        {
                            bjmxbTables.Add(tb);
                        }
                        else if (tableValidate.WordMark == "userFormSqrTables")
                        {
                            bidderTables.Add(tb);
                            WordDataTable userFormTable = getUserFormSqsqrTable(tb, tableValidate, prjFileInfo.ValidateList);
                            if (userFormTable != null)
                            {
                                StaticObj.WordTableCache.Add(userFormTable);
                            }
                        }

                        else
                        {
                            WordDataTable normalTable = GetNormalTable(tb, prjFileInfo);
                            if (normalTable != null)
                            {
                                StaticObj.WordTableCache.Add(normalTable);
                            }
                        }
                    }

                }

                // Because of the id expansion above, this merges every bidder part present in the
                // file whenever any one of them was requested.
                if (bidderTables.Count > 0)
                {
                    WordDataTable bidderTable = GetBidderSqrSituation(prjFileInfo, bidderTables, prjFileInfo.ProjectInfoList, "tenderSqrTable");
                    StaticObj.WordTableCache.Add(bidderTable);
                }
                if (projectPersonTables.Count > 0)
                {
                    WordDataTable biddersumRyhzTable = GetBiddersumRyhzTable(prjFileInfo, projectPersonTables, "投标人项目人员总体情况");
                    if (biddersumRyhzTable != null)
                    {
                        StaticObj.WordTableCache.Add(biddersumRyhzTable);
                    }
                }


                // Unlike the full run, the quotation builder runs only when at least one quotation
                // table was requested and found.
                if (bjmxbTables.Count > 0)
                {
                    WordDataTable bjmxb = GetBjmxb(prjFileInfo, bjmxbTables);
                    if (bjmxb != null)
                    {
                        StaticObj.WordTableCache.Add(bjmxb);
                    }
                }


            }
        }
    }
}
