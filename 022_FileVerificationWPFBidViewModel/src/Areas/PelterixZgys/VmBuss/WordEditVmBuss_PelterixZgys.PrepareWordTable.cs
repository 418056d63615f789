/*
 * Fills the shared StaticObj.WordTableCache with the Word tables built from a bidder's project
 * tables, either for all of them or only for the requested codes. Each project table is matched to
 * its first validation entry by code. That entry's word mark, bookmark or name then sorts the
 * table into one of three grouped kinds, or marks it as a standalone table. Standalone and
 * appendix tables are cached as soon as they are met, while each grouped kind is merged into a
 * single table by a helper of this class. The two merged tables held in a local list are added
 * last, so they follow every other table in the cache.
 */
using FileVerification.Business;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Common;
using FileVerification.WPF.ViewModelBase.Interface;
using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.Linq;
using System.Runtime.CompilerServices;

namespace FileVerification.WPF.Bid.ViewModel.Areas.PelterixZgys.VmBuss
{
    public partial class WordEditVmBuss_PelterixZgys : ViewModelBase.Buss.WordeEditVmBussBase
    {
        /// <summary>
        /// The five bidder table codes act as a set in the filtered path: requesting any one of
        /// them pulls in all five.
        /// </summary>
        private const string BidderTableId1 = "BIDDER_TABLE_ID_1";
        private const string BidderTableId2 = "BIDDER_TABLE_ID_2";
        private const string BidderTableId3 = "BIDDER_TABLE_ID_3";
        private const string BidderTableId4 = "BIDDER_TABLE_ID_4";
        private const string BidderTableId5 = "BIDDER_TABLE_ID_5";

        /// <summary>
        /// Clears the cache first, so each call replaces the previous result, and with no project
        /// tables the cache is left empty. A null tableIds means every project table is considered
        /// and an attachment table is appended. A list restricts processing to tables whose Code is
        /// in it and adds no attachment table; an empty list matches nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void PrepareWordTable(BidderFileInfo prjFileInfo, List<string> tableIds = null)
        {
            // Cleared before the empty check below, so an early return still removes tables left
            // from an earlier call.
            StaticObj.WordTableCache.Clear();

            var prjTableList = prjFileInfo.ProjectTableList;
            // Collects the merged tables of the first two groups so they can be added to the cache
            // after all the others.
            List<WordDataTable> dataTables = new List<WordDataTable>();
            if (prjTableList == null || prjTableList.Count == 0)
            {
                return;
            }


            // Tables gathered here, in iteration order, are merged by GetBidderSqrSituation into
            // one table after the loop.
            List<ProjectTable> tableRyzgLists = new List<ProjectTable>(); //投标函
            List<ProjectTable> tableJlLists = new List<ProjectTable>(); //产业地面积情况
            List<ProjectTable> tableRyhzLists = new List<ProjectTable>(); //人员汇总
            if (tableIds == null)
            {
                foreach (var tb in prjTableList)
                {
                    // Only the first validation entry whose TableID equals the table code decides
                    // the kind, and a table without one is skipped and yields no Word table.
                    TableValidate elem = prjFileInfo.TableValidateList.FirstOrDefault(item => item.TableID == tb.Code);
                    // The checks run in order, so a matching WordMark wins over the bookmark and
                    // name, and a matching bookmark wins over the name.
                    if (elem != null)
                    {
                        //是否为投标函
                        if (elem.WordMark == (PelterixFieldNameRepository.TblValidates)) //"投标函"
                        {
                            tableRyzgLists.Add(tb);
                        }
                        else if (elem.WordMark == (PelterixFieldNameRepository.AppendTable)) //投标函附表
                        {
                            tableRyzgLists.Add(tb);
                            // An appendix table is cached on its own here and also joins the
                            // merged group, so it can contribute to two cache entries.
                            WordDataTable wordDataTable = this.GetBidderTBHFile(tb, elem, prjFileInfo.ValidateList);
                            if (wordDataTable != null)
                            {
                                StaticObj.WordTableCache.Add(wordDataTable);
                            }
                        }
                        //产业地面积情况
                        else if (elem.BookMark == (PelterixFieldNameRepository.CyZmJqkBook))
                        {
                            tableJlLists.Add(tb);
                            
                        }
                    //人员汇总
                        else if (elem.Name == (CombineRepository.RYHZ))
                        {
                            tableRyhzLists.Add(tb);
                        }
                      
                        else
                        {
                            // An entry that matches none of the marks becomes a standalone table
                            // and is cached immediately.
                            WordDataTable wordDataTable =
                                GetNormalTable(tb, prjFileInfo);
                            if (wordDataTable != null)
                            {
                                StaticObj.WordTableCache.Add(wordDataTable);
                            }
                        }
                    }
                }

                // Merging runs only when the group is non-empty, and a null result is dropped
                // rather than cached.
                if (tableRyzgLists.Count > 0) //投标函
                {
                    WordDataTable wordDataTable = this.GetBidderSqrSituation(prjFileInfo, tableRyzgLists, prjFileInfo.ProjectInfoList,(PelterixFieldNameRepository.TblValidates));
                    if (wordDataTable != null)
                    {
                        dataTables.Add(wordDataTable);
                    }
                    
                }
                if (tableJlLists.Count > 0) //产业地面积情况
                {
                    WordDataTable wordDataTable = this.GetBidderCymdSituation(prjFileInfo, tableJlLists, prjFileInfo, PelterixFieldNameRepository.CyZmJqkBook);
                    if (wordDataTable != null)
                    {
                        dataTables.Add(wordDataTable);
                    }

                }
                if (tableRyhzLists.Count > 0) //人员汇总
                {
                    // Unlike the first two groups, the summary table goes straight into the cache,
                    // so it comes before their merged tables.
                    WordDataTable wordDataTable = this.GetBiddersumRyhzTable(prjFileInfo, tableRyhzLists, CombineRepository.RYHZ);
                    if (wordDataTable != null)
                    {
                        StaticObj.WordTableCache.Add(wordDataTable);
                    }
                }
                
                // Built only in the full path; the filtered path below adds no attachment table.
                WordDataTable attachWordTable = GetAttachFileTable(prjFileInfo, "");
                if (attachWordTable != null)
                {
                    StaticObj.WordTableCache.Add(attachWordTable);
                }

            }
            else
            {
                //挑选新增的表格
                var bidderTableIds = new List<string>()
                {
                    BidderTableId1,
                    BidderTableId2,
                    BidderTableId3,
                    BidderTableId4,
                    BidderTableId5,
                };
                // Example: requesting "BIDDER_TABLE_ID_2" and "X" yields "BIDDER_TABLE_ID_2" and
                // "X", followed by the other four bidder codes. A request naming none of the five
                // is left unchanged.
                if (tableIds.Any(a => bidderTableIds.Contains(a)))
                {
                    //给生成的表格加上进度条需要的基本表
                    tableIds = tableIds.Union(bidderTableIds).Distinct().ToList();
                }

                //查找表格
                foreach (ProjectTable tb in prjTableList.Where(m => tableIds.Contains(m.Code)))
                {
                    // Same classification as the full path, applied only to the requested tables,
                    // in project-table order rather than request order.
                    TableValidate elem = prjFileInfo.TableValidateList.FirstOrDefault(item => item.TableID == tb.Code);
                    if (elem != null)
                    {
                        //是否为投标函
                        if (elem.WordMark == (PelterixFieldNameRepository.TblValidates)) //"投标函"
                        {
                            tableRyzgLists.Add(tb);
                        }
                        else if (elem.WordMark == (PelterixFieldNameRepository.AppendTable)) //投标函附表
                        {
                            tableRyzgLists.Add(tb);
                            WordDataTable wordDataTable = this.GetBidderTBHFile(tb, elem, prjFileInfo.ValidateList);
                            if (wordDataTable != null)
                            {
                                StaticObj.WordTableCache.Add(wordDataTable);
                            }
                        }
                        //产业地面积情况
                        else if (elem.BookMark == (PelterixFieldNameRepository.CyZmJqkBook))
                        {
                            tableJlLists.Add(tb);

                        }
                    //人员汇总
                        else if (elem.Name == (CombineRepository.RYHZ))
                        {
                            tableRyhzLists.Add(tb);
                        }
                       
                        else
                        {
                            WordDataTable wordDataTable =
                                GetNormalTable(tb, prjFileInfo);
                            if (wordDataTable != null)
                            {
                                StaticObj.WordTableCache.Add(wordDataTable);
                            }
                        }
                    }
                }

                // The merged table is built with the same word mark that selected the plain
                // bid-letter members of the group.
                if (tableRyzgLists.Count > 0) //投标函
                {
                    WordDataTable wordDataTable = this.GetBidderSqrSituation(prjFileInfo, tableRyzgLists, prjFileInfo.ProjectInfoList, (PelterixFieldNameRepository.TblValidates));
                    if (wordDataTable != null)
                    {
                        dataTables.Add(wordDataTable);
                    }

                }

                if (tableJlLists.Count > 0) //产业地面积情况
                {
                    WordDataTable wordDataTable = this.GetBidderCymdSituation(prjFileInfo, tableJlLists,prjFileInfo, PelterixFieldNameRepository.CyZmJqkBook);
                    if (wordDataTable != null)
                    {
                        dataTables.Add(wordDataTable);
                    }

                }
                if (tableRyhzLists.Count > 0) //人员汇总
                {
                    WordDataTable wordDataTable = this.GetBiddersumRyhzTable(prjFileInfo, tableRyhzLists, CombineRepository.RYHZ);
                    if (wordDataTable != null)
                    {
                        StaticObj.WordTableCache.Add(wordDataTable);
                    }
                }
            }

            // Appended last, the merged first-group table comes before the merged second-group
            // table, and both come after the summary and attachment tables.
            if (dataTables != null)
            {
                foreach (var item in dataTables)
                {
                    StaticObj.WordTableCache.Add(item);
                }
            }



        }
    }


}
