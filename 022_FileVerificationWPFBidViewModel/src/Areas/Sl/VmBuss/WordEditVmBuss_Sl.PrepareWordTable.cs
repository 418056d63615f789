/*
 * Rebuilds the shared StaticObj.WordTableCache from a bidder file's project tables, either for
 * every table or only for those whose bookmark contains a requested id. Each ProjectTable is
 * paired with the TableValidate that has the same bookmark, and that entry's marks or parent id
 * decide the next step. A table either yields its own cache entry at once or is held in one of
 * four groups. After the scan, each non-empty group becomes combined entries, so per-table entries
 * come first in the cache. Only the unfiltered pass also appends the bid price table and the
 * attachment tables.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;
using FileVerification.EnvironmentUtil;
using FileVerification.Common;
using Caliburn.Micro;
using System.Runtime.CompilerServices;
using System.Collections.Concurrent;
using FileVerification.WPF.ViewModelBase;
using Newtonsoft.Json;
using Microsoft.JScript.Vsa;
using System.CodeDom.Compiler;
using Microsoft.JScript;
using System.Windows.Controls;


namespace FileVerification.WPF.Bid.ViewModel.Areas.Sl.VmBuss
{
    public partial class WordEditVmBuss_Sl : WordeEditVmBussBase
    {
        /// <summary>
        /// A null tableIds means a full rebuild. Any non-null list, even an empty one, takes the
        /// filtered path, where an empty list matches no table and leaves the cache empty.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void PrepareWordTable(BidderFileInfo prjFileInfo, List<string> tableIds = null)
        {
            // The cache is cleared before the null check, so a null prjFileInfo leaves it empty
            // instead of still holding the previous file's tables.
            StaticObj.WordTableCache.Clear();

            if (prjFileInfo == null)
                return;

            // These lists hold tables that are merged into shared entries after the scan instead
            // of being converted one by one.
            var sqrqkTableList = new List<ProjectTable>();
            var cymdqkTableList = new List<ProjectTable>();
            var zycljldljhbTableList = new List<ProjectTable>();
            var chapterTableList = new List<ProjectTable>();


            if (tableIds == null)
            {
                foreach (ProjectTable tb in prjFileInfo.ProjectTableList)
                {
                    // Only the first TableValidate with an equal bookmark is used. A table without
                    // one is skipped and adds nothing to any list or to the cache.
                    TableValidate tv = prjFileInfo.TableValidateList.FirstOrDefault(p => p.Bookmark == tb.Bookmark);
                    if (tv == null)
                        continue;

                    // The branches are tested in order, so a WordMark match wins over a BookMark
                    // or PId match on the same entry. Each table lands in exactly one branch.
                    if (tv.WordMark == "QTTB-JBQK")  //基本情况
                    {
                        sqrqkTableList.Add(tb);
                    }
                    else if (tv.WordMark == TableSelectPre.WordType.专业工程.ZhuanYeGongcheng)
                    {
                        // These tables both join the basic-situation group and get their own entry
                        // when the builder returns one.
                        sqrqkTableList.Add(tb);
                        var wordTable = GetZhuanYeGongcheng(tb, tv, prjFileInfo.ValidateList);
                        if (wordTable != null)
                            StaticObj.WordTableCache.Add(wordTable);
                    }
                    else if (tv.BookMark == "QTTB-CYMDQK")//从业人员情况
                    {
                        cymdqkTableList.Add(tb);
                    }
                    else if (tv.BookMark == "QTTB-ZYCLJLDBHB")  //主要材料机械设备情况
                    {
                        zycljldljhbTableList.Add(tb);
                    }
                    else if (tv.PId == "BidderCLAUSE001")
                    {
                        chapterTableList.Add(tb);
                    }
                    else //文件制作人自定义表格
                    {
                        // A table matched by no branch above is built alone, and a null result is
                        // dropped. The grouped builders below are added without a null check.
                        var wordTable = GetNormalTable(tb, prjFileInfo);
                        if (wordTable != null)
                            StaticObj.WordTableCache.Add(wordTable);
                    }
                }

                if (sqrqkTableList.Count > 0)
                {
                    // All collected tables go into one combined entry, built with the project info
                    // list and a fixed table id.
                    var wordTable = GetBidderSqrSituation(prjFileInfo, sqrqkTableList, prjFileInfo.ProjectInfoList,
                        TableSelectPre.BidderTableId.BidderSqrSituationTable_001);
                    StaticObj.WordTableCache.Add(wordTable);
                }

                if (cymdqkTableList.Count > 0)
                {
                    var wordTable = GetBidderCymdSituation(prjFileInfo, cymdqkTableList, "QTTB-CYMDQK");
                    StaticObj.WordTableCache.Add(wordTable);
                }

                if (zycljldljhbTableList.Count > 0)
                {
                    var wordTable = GetZycljldljhbTable(prjFileInfo, zycljldljhbTableList, "QTTB-ZYCLJLDBHB");
                    StaticObj.WordTableCache.Add(wordTable);
                }

                if (chapterTableList.Count > 0)
                {
                    // This adds one entry per chapter table, and each call gets the whole chapter
                    // list plus the current bookmark. For example, three chapter tables give three
                    // entries.
                    foreach (var ptb in chapterTableList)
                    {
                        var wordTable = GetChapter2SectionTable(prjFileInfo, chapterTableList, ptb.Bookmark);
                        StaticObj.WordTableCache.Add(wordTable);
                    }
                }

                // This entry is added without a condition, but only in the full pass; the filtered
                // pass appends neither it nor the attachment tables.
                var zycgcjlbTable = GetBidPriceTable(prjFileInfo);
                StaticObj.WordTableCache.Add(zycgcjlbTable);

                var list = GetAttachFileTable(prjFileInfo);
                if (list.Count > 0)
                    StaticObj.WordTableCache.AddRange(list);
            }
            else
            {

                // If any requested id contains one of these codes as a substring, all five codes
                // are requested together.
                var defaultBidderCodeList = new List<string>() { "BidderTable_003", "BidderTable_004", "BidderTable_005", "BidderTable_006", "BidderTable_011" };

                //Bidder讨论时需求
                if (tableIds.Any(i => defaultBidderCodeList.Any(c => i.Contains(c))))
                {
                    // Example: ["BidderTable_004_A"] becomes ["BidderTable_004_A",
                    // "BidderTable_003", "BidderTable_004", "BidderTable_005", "BidderTable_006",
                    // "BidderTable_011"].
                    tableIds = tableIds.Union(defaultBidderCodeList).Distinct().ToList();
                }

                // A table is kept when its bookmark contains any requested id, so
                // "BidderTable_005" also selects a bookmark such as "BidderTable_005_2". From here
                // on, the classification repeats the full pass.
                foreach (ProjectTable tb in prjFileInfo.ProjectTableList.Where(p => tableIds.Any(i => p.Bookmark.Contains(i))))
                {
                    TableValidate tv = prjFileInfo.TableValidateList.FirstOrDefault(p => p.Bookmark == tb.Bookmark);
                    if (tv == null)
                        continue;

                    if (tv.WordMark == "QTTB-JBQK")  //基本情况
                    {
                        sqrqkTableList.Add(tb);
                    }
                    else if (tv.WordMark == TableSelectPre.WordType.专业工程.ZhuanYeGongcheng)
                    {
                        sqrqkTableList.Add(tb);
                        var wordTable = GetZhuanYeGongcheng(tb, tv, prjFileInfo.ValidateList);
                        if (wordTable != null)
                            StaticObj.WordTableCache.Add(wordTable);
                    }
                    else if (tv.BookMark == "QTTB-CYMDQK")//从业人员情况
                    {
                        cymdqkTableList.Add(tb);
                    }
                    else if (tv.BookMark == "QTTB-ZYCLJLDBHB")  //主要材料机械设备情况
                    {
                        zycljldljhbTableList.Add(tb);
                    }
                    else if (tv.PId == "BidderCLAUSE001")
                    {
                        chapterTableList.Add(tb);
                    }
                    else //文件制作人自定义表格
                    {
                        var wordTable = GetNormalTable(tb, prjFileInfo);
                        if (wordTable != null)
                            StaticObj.WordTableCache.Add(wordTable);
                    }
                }

                if (sqrqkTableList.Count > 0)
                {
                    var wordTable = GetBidderSqrSituation(prjFileInfo, sqrqkTableList, prjFileInfo.ProjectInfoList,
                        TableSelectPre.BidderTableId.BidderSqrSituationTable_001);
                    StaticObj.WordTableCache.Add(wordTable);
                }

                if (cymdqkTableList.Count > 0)
                {
                    var wordTable = GetBidderCymdSituation(prjFileInfo, cymdqkTableList, "QTTB-CYMDQK");
                    StaticObj.WordTableCache.Add(wordTable);
                }

                if (zycljldljhbTableList.Count > 0)
                {
                    var wordTable = GetZycljldljhbTable(prjFileInfo, zycljldljhbTableList, "QTTB-ZYCLJLDBHB");
                    StaticObj.WordTableCache.Add(wordTable);
                }

                if (chapterTableList.Count > 0)
                {
                    foreach (var ptb in chapterTableList)
                    {
                        var wordTable = GetChapter2SectionTable(prjFileInfo, chapterTableList, ptb.Bookmark);
                        StaticObj.WordTableCache.Add(wordTable);
                    }
                }
            }
        }
    }
}
