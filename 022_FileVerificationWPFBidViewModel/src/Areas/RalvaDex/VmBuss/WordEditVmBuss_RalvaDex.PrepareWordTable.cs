/*
 * Builds the set of word tables for a bidder file and stores them in the shared static cache
 * StaticObj.WordTableCache, which is cleared at the start of every call. Each project table is
 * matched to its validation entry by bookmark and is either turned into a table at once or put
 * into one of five groups. Each non-empty group then yields one combined table, except the
 * child-table group, which yields one table per member. With no id list every table is processed
 * and the bid price table and attachment tables are appended; with an id list only those tables
 * are processed, widened to all bidder tables when any bidder table is requested, and no price or
 * attachment tables are added. The classification rules appear once in each branch, so a change to
 * one must be mirrored in the other.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Caliburn.Micro;
using Newtonsoft.Json;
using FileVerification.EnvironmentUtil;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;
using FileVerification.Model;
using FileVerification.Common;
using FileVerification.Common;
using FileVerification.Business;
using System.Data;
using System.Windows;
using Microsoft.Win32;

namespace FileVerification.WPF.Bid.ViewModel.Areas.RalvaDex.VmBuss
{
    public partial class WordEditVmBuss_RalvaDex : WordeEditVmBussBase
    {
        /// <summary>
        /// 提取需要显示到word中的报价明细格式记录表
        /// 投标单位主体资格情况一览表，投标单位诚信履约情况一览表，投标单位资信情况一览表,准入控制项，报价表，动态分析章节表
        /// </summary>
        /// <param name="prjFileInfo"></param>
        /// <param name="tableIds"></param>
        public override void PrepareWordTable(BidderFileInfo prjFileInfo, List<string> tableIds = null)
        {
            // A local reference, so the filtered branch can replace it with a widened list without
            // touching the caller's list.
            var prepareTableIds = tableIds;
            // The cache is cleared before the null check, so a call with no file leaves the cache
            // empty rather than holding the tables from an earlier call.
            StaticObj.WordTableCache.Clear();
            if (prjFileInfo == null)
                return;

            // These buckets are filled during the loop and turned into combined tables afterwards;
            // normalTables holds both the ZTZZ and the XYQK tables, so GetBidderSqrSituation
            // renders them together.
            List<ProjectTable> normalTables = new List<ProjectTable>();
            List<ProjectTable> projectTableList2 = new List<ProjectTable>();
            List<ProjectTable> projectTableList3 = new List<ProjectTable>();
            List<ProjectTable> subTables = new List<ProjectTable>();
            List<ProjectTable> zycljldjslbTables = new List<ProjectTable>();

            // A null id list means a full rebuild. An empty list takes the filtered branch, where
            // no table id matches, so nothing is added.
            if (prepareTableIds == null)
            {
                foreach (var tb in prjFileInfo.ProjectTableList)
                {
                    //单表子表无子表也需要生成对应表格数据
                    var vlTable = prjFileInfo.TableValidateList.FirstOrDefault(ipt => ipt.BookMark == tb.Bookmark);
                    // A project table with no validation entry sharing its bookmark is skipped
                    // entirely; when several entries share a bookmark, only the first one is used.
                    if (vlTable != null)
                    {
                        //投标人资格审查情况一览表 主体资质 资质证书
                        if (vlTable.WordMark == BidWordMarkType.WordMark_JJZB_ZTZZ)
                        {
                            // The tests run in order and the first match wins: WordMark matches
                            // take precedence over the bookmark tests, and those take precedence
                            // over the PId test, so an entry that is both a ZTZZ table and a child
                            // table lands here, not in subTables.
                            normalTables.Add(tb);
                        }
                        //投标人信用情况一览表 已履行项目失信情况，正在履行项目重大违法情况
                        else if (vlTable.WordMark == BidWordMarkType.WordMark_JJZB_XYQK)
                        {
                            // XYQK tables are used twice: they join normalTables for the combined
                            // table, and they also get their own table below.
                            normalTables.Add(tb);

                            // This per-table result is added only when GetBidderXyqkSituation
                            // returns non-null.
                            WordDataTable wordDataTable = GetBidderXyqkSituation(tb, vlTable, prjFileInfo.ValidateList);
                            if (wordDataTable != null)
                                StaticObj.WordTableCache.Add(wordDataTable);
                        }
                        //重要说明信息表013提取（重要变更信息）
                        else if (vlTable.BookMark == BidWordMarkType.WordMark_JJZB_ZyxxbgWord)
                        {
                            projectTableList2.Add(tb);
                        }
                        //重要说明信息表009提取（重要澄清信息）
                        else if (vlTable.BookMark == BidWordMarkType.WordMark_JJZB_ZysmxxbWord)
                        {
                            projectTableList3.Add(tb);
                        }

                        //具体章节child级子表
                        else if (vlTable.PId == ValidateConst.ChildTable_Id)
                        {
                            subTables.Add(tb);
                        }
                        else if (vlTable.BookMark == BidWordMarkType.ZCLJL_DLJH_TABLE)
                        {
                            zycljldjslbTables.Add(tb);
                        }
                        else
                        {
                            // Any table not caught by the tests above is rendered alone and added
                            // in loop order, ahead of all combined tables; a null result is
                            // dropped.
                            WordDataTable wordDataTable = GetNormalTable(tb, prjFileInfo);
                            if (wordDataTable != null)
                                StaticObj.WordTableCache.Add(wordDataTable);
                        }
                    }
                }

                //投标表投标人资格审查情况一览表 主体资质 资质证书
                if (normalTables.Count > 0)
                {
                    // Group results are added without a null check, and each call receives its
                    // whole group, so a group of three tables produces a single cache entry.
                    WordDataTable wordDataTable = GetBidderSqrSituation(prjFileInfo, normalTables, prjFileInfo.ProjectInfoList, BidWordMarkType.WordMark_JJZB_ZTZZ);
                    StaticObj.WordTableCache.Add(wordDataTable);
                }
                //投标人资格审查情况一览表 出让文件中载明的其他情形
                if (projectTableList2.Count > 0)
                {
                    WordDataTable wordDataTable = GetBidderCymdSituation(prjFileInfo, projectTableList2, BidWordMarkType.WordMark_JJZB_ZyxxbgWord);
                    StaticObj.WordTableCache.Add(wordDataTable);
                }
                // 投标人资格审查情况一览表 重要澄清信息
                if (projectTableList3.Count > 0)
                {
                    WordDataTable wordDataTable = GetBidderZxqySituation(prjFileInfo, projectTableList3, BidWordMarkType.WordMark_JJZB_ZysmxxbWord);
                    StaticObj.WordTableCache.Add(wordDataTable);
                }
                //以往合格受让人、成交人的重大违法、重大履约不合格记录表
                if (zycljldjslbTables.Count > 0)
                {
                    WordDataTable wordDataTable = GetZycljldljhbTable(prjFileInfo, zycljldjslbTables, BidWordMarkType.ZCLJL_DLJH_TABLE);
                    StaticObj.WordTableCache.Add(wordDataTable);
                }

                //按照具体章节表查询出的子表数据
                if (subTables.Count > 0)
                    foreach (var tb in subTables)
                    {
                        // Each child table gets its own entry, but every call receives the full
                        // subTables list plus the current bookmark. With child tables A, B and C
                        // this makes three calls, one per bookmark, and adds three entries.
                        WordDataTable wordDataTable = GetChapter2SectionTable(prjFileInfo, subTables, tb.Bookmark);
                        StaticObj.WordTableCache.Add(wordDataTable);
                    }

                //报价表不关联数据库，以固定值显示
                WordDataTable wordDataTableBidPrice = GetBidPriceTable(prjFileInfo);
                // Added unconditionally in the full rebuild, after all project-table entries.
                StaticObj.WordTableCache.Add(wordDataTableBidPrice);

                // Attachment tables come last and are appended only when the returned list has
                // entries.
                List<WordDataTable> attachFileTables = GetAttachFileTable(prjFileInfo, "");
                if (attachFileTables.Count > 0)
                    StaticObj.WordTableCache.AddRange(attachFileTables);


            }
            else
            {
                // The five bidder mark constants; a requested id can match one of these directly
                // as well as a table id.
                List<string> bidderTableIds = new List<string>()
                {
                    BidWordMarkType.WordMark_SQR_CSFZZK,
                    BidWordMarkType.WordMark_SQR_FZTX,
                    BidWordMarkType.WordMark_SQR_SQRZSB,
                    BidWordMarkType.WordMark_SQR_JJZYY,
                    BidWordMarkType.WordMark_SQR_ZYGSGF,
                };
                // Translates the marks into the IDs of the project tables that carry them. A table
                // qualifies when any validation entry with its bookmark has a WordMark or BookMark
                // among the five; unlike the loop below, this test looks at every matching entry,
                // not just the first.
                var bidderTableIdList = prjFileInfo.ProjectTableList
                    .Where(pt => prjFileInfo.TableValidateList.Any(v => v.BookMark == pt.Bookmark && (bidderTableIds.Contains(v.WordMark) || bidderTableIds.Contains(v.BookMark))))
                    .Select(pt => pt.ID.ToString()).ToList();
                // If any requested id names a bidder table, by mark or by table id, all bidder
                // tables are regenerated together. Example: bidder tables have ids 7 and 9, so a
                // request for ["7"] becomes ["7","9"], while ["42"] alone stays unchanged.
                if (prepareTableIds.Any(ipt => bidderTableIds.Contains(ipt) || bidderTableIdList.Contains(ipt)))
                {
                    // Union already removes duplicates, so Distinct adds nothing; the result is a
                    // new list holding the requested ids plus the table ids of the bidder tables.
                    prepareTableIds = prepareTableIds.Union(bidderTableIdList).Distinct().ToList();
                }
                // Only project tables whose ID, as a string, is in the list are processed; a mark
                // constant in the list selects a table here only if it equals that table's ID
                // string.
                foreach (var tb in prjFileInfo.ProjectTableList.Where(ipt=>prepareTableIds.Contains(ipt.ID.ToString())))
                {
                    //单表子表无子表也需要生成对应表格数据
                    var vlTable = prjFileInfo.TableValidateList.FirstOrDefault(ipt => ipt.BookMark == tb.Bookmark);
                    // The same classification as the full branch, applied only to the selected
                    // tables.
                    if (vlTable != null)
                    {
                        //投标人资格审查情况一览表 主体资质 资质证书
                        if (vlTable.WordMark == BidWordMarkType.WordMark_JJZB_ZTZZ)
                        {
                            normalTables.Add(tb);
                        }
                        //投标人信用情况一览表 已履行项目失信情况，正在履行项目重大违法情况
                        else if (vlTable.WordMark == BidWordMarkType.WordMark_JJZB_XYQK)
                        {
                            normalTables.Add(tb);

                            // As in the full branch, an XYQK table also gets its own table here in
                            // addition to joining normalTables.
                            WordDataTable wordDataTable = GetBidderXyqkSituation(tb, vlTable, prjFileInfo.ValidateList);
                            if (wordDataTable != null)
                                StaticObj.WordTableCache.Add(wordDataTable);
                        }
                        //重要说明信息表013提取（重要变更信息）
                        else if (vlTable.BookMark == BidWordMarkType.WordMark_JJZB_ZyxxbgWord)
                        {
                            projectTableList2.Add(tb);
                        }
                        //重要说明信息表009提取（重要澄清信息）
                        else if (vlTable.BookMark == BidWordMarkType.WordMark_JJZB_ZysmxxbWord)
                        {
                            projectTableList3.Add(tb);
                        }

                        //具体章节child级子表
                        else if (vlTable.PId == ValidateConst.ChildTable_Id)
                        {
                            subTables.Add(tb);
                        }
                        else if (vlTable.BookMark == BidWordMarkType.ZCLJL_DLJH_TABLE)
                        {
                            zycljldjslbTables.Add(tb);
                        }
                        else
                        {
                            WordDataTable wordDataTable = GetNormalTable(tb, prjFileInfo);
                            if (wordDataTable != null)
                                StaticObj.WordTableCache.Add(wordDataTable);
                        }
                    }
                }

                //投标表投标人资格审查情况一览表 主体资质 资质证书
                if (normalTables.Count > 0)
                {
                    // Groups are built only from the selected members, so a partial request can
                    // produce a combined table that covers fewer tables than a full rebuild.
                    WordDataTable wordDataTable = GetBidderSqrSituation(prjFileInfo, normalTables, prjFileInfo.ProjectInfoList, BidWordMarkType.WordMark_JJZB_ZTZZ);
                    StaticObj.WordTableCache.Add(wordDataTable);
                }
                //投标人资格审查情况一览表 出让文件中载明的其他情形
                if (projectTableList2.Count > 0)
                {
                    WordDataTable wordDataTable = GetBidderCymdSituation(prjFileInfo, projectTableList2, BidWordMarkType.WordMark_JJZB_ZyxxbgWord);
                    StaticObj.WordTableCache.Add(wordDataTable);
                }
                // 投标人资格审查情况一览表 重要澄清信息
                if (projectTableList3.Count > 0)
                {
                    WordDataTable wordDataTable = GetBidderZxqySituation(prjFileInfo, projectTableList3, BidWordMarkType.WordMark_JJZB_ZysmxxbWord);
                    StaticObj.WordTableCache.Add(wordDataTable);
                }
                //以往合格受让人、成交人的重大违法、重大履约不合格记录表
                if (zycljldjslbTables.Count > 0)
                {
                    WordDataTable wordDataTable = GetZycljldljhbTable(prjFileInfo, zycljldjslbTables, BidWordMarkType.ZCLJL_DLJH_TABLE);
                    StaticObj.WordTableCache.Add(wordDataTable);
                }

                //按照具体章节表查询出的子表数据
                if (subTables.Count > 0)
                    foreach (var tb in subTables)
                    {
                        // The filtered branch ends here. The bid price and attachment tables are
                        // not regenerated, and because the cache was cleared they are absent after
                        // this call.
                        WordDataTable wordDataTable = GetChapter2SectionTable(prjFileInfo, subTables, tb.Bookmark);
                        StaticObj.WordTableCache.Add(wordDataTable);
                    }
            }
        }
    }
}
