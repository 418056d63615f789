/*
 * Builds WordDataTable descriptions of scoring tables from a BidderFileInfo. Each method first
 * fills a header row from a key-to-label dictionary, then adds one row per review item from a
 * second dictionary that lists the same keys in the same order. Rows and columns are numbered from
 * 1, and each cell gets a width from a fixed array and an alignment. Merging is vertical: the
 * first row of a run of equal values gets a RowSpan, and later rows leave that cell out while
 * still using up its column number. The first two methods work out spans by scanning earlier and
 * later items themselves, while the third takes them from WordDataTable.GetMergeRowSpan; none of
 * them share state, and each returns a fresh table.
 */
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FileVerification.WPF.ViewModel.Areas.KcSj.VmBuss
{
    public partial class WordEditVmBuss_KcSj : WordeEditVmBussBase
    {

        #region 开标记录：转换方法：分值排序表格 --新的
        /// <summary>
        /// Picks the Swb list or the ordinary primary-evaluation list, and takes the table title
        /// from the same flag, so MarkName and TableName always match the list chosen. A null list
        /// yields a table holding only the header row.
        /// </summary>
        public static WordDataTable GetKcZbPrimaryTable_NewVersion(BidderFileInfo prjinfo, bool isSwb)
        {

            ThreadSafeObservableCollection<PrimaryEvaluateInfo> PrimaryEvaluateInfoList = isSwb ? prjinfo.SwbPrimaryEvaluateInfoList : prjinfo.PrimaryEvaluateInfoList;

            var TotalTypeName = isSwb ? "施工组织设计" : "初步评审评分";

            WordDataTable SwbDetailsTable = new WordDataTable();
            SwbDetailsTable.MarkName = TotalTypeName;
            int RowIndex = 1;
            SwbDetailsTable.TableName = TotalTypeName;

            // One width per column, read by index - 1 in both the header loop and the data loop,
            // so a new column also needs a width here or those reads go past the array.
            float[] cellwidth = new float[] { 90f, 90f, 90f, 90f, 200f, 150f };
            /// 添加表头
            Dictionary<string, string> dicHeader = new Dictionary<string, string>() 
            {   {"ColIndex","序号"},
                {"PSBZ","评审标准"}
            };
            // The third column's key depends on isSwb, and the data dictionary below adds under
            // the same variable, so header and data rows stay keyed alike for either flag.
            var pshg = isSwb ? "合格情况": "评审环节";
            dicHeader.Add(pshg, "评审环节");
            dicHeader.Add("PSYS", "评审要素");
            dicHeader.Add("ScoreUpdate", "评审值变更");
            dicHeader.Add("FileNodeNew", "投标文件格式章节号");

            SwbDetailsTable.CellCount = 6;
            Row row = new Row();

            Cell cell = new Cell();
            int index = 1;
            // Header cells store the dictionary key as OriginalValue; the label held in the value
            // is not written by this loop. Columns are numbered in the dictionary's enumeration
            // order, and the data loop must follow the same order for ColIndex values to line up.
            foreach (var item in dicHeader)
            {
                cell = new Cell();
                cell.RowIndex = RowIndex;
                cell.ColIndex = index;
                cell.OriginalValue = item.Key;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                cell.Style.Width = cellwidth[index - 1];
                row.Cells.Add(cell);

                index++;
            }
            row.IsHeader = true;
            // Replaces the 6 set above with the number of header cells actually produced, which is
            // 6 here.
            SwbDetailsTable.CellCount = index - 1;
            RowIndex++;
            SwbDetailsTable.Rows.Add(row);



            if (PrimaryEvaluateInfoList != null)
            {
                int i = 1;
                foreach (var item in PrimaryEvaluateInfoList)
                {
                    index = 1;
                    row = new Row();
                    // Every cell of this item's row records this row number, which is also the row
                    // a merged cell starts on.
                    int cellRowMergeIndex = RowIndex;

                    int MergeRowCount = 0;
                    int psysRowCount = 0;
                    int pshgRowCount = 0;
                    // i is the 1-based position of the item, so this test passes for every item
                    // while the collection is not changed during the loop.
                    if (i <= PrimaryEvaluateInfoList.Count)
                    {
                        // For each of the three properties the count is -1 if an earlier item
                        // already has the value, and otherwise 1 plus the number of later items
                        // that share it, adjacent or not. For TitleNum values A, A, B the counts
                        // come out 2, -1 and 1.
                        MergeRowCount = PrimaryEvaluateInfoList.Take(i - 1).Any(n => n.TitleNum == item.TitleNum) ? -1 :
                            (PrimaryEvaluateInfoList.Skip(i).Count(n => n.TitleNum == item.TitleNum) + 1);
                        psysRowCount = PrimaryEvaluateInfoList.Take(i - 1).Any(n => n.PSYS == item.PSYS) ? -1 :
                            (PrimaryEvaluateInfoList.Skip(i).Count(n => n.PSYS == item.PSYS) + 1);
                        pshgRowCount = PrimaryEvaluateInfoList.Take(i - 1).Any(n => n.PSFF == item.PSFF) ? -1 :
                            (PrimaryEvaluateInfoList.Skip(i).Count(n => n.PSFF == item.PSFF) + 1);
                    }

                    // Values follow dicHeader's key order: TitleNum goes under the ColIndex key,
                    // Content under PSBZ, and the item's own PSBZ under ScoreUpdate.
                    var Dic = new Dictionary<string, string>();
                    Dic.Add("ColIndex", item.TitleNum);
                    Dic.Add("PSBZ", item.Content);
                    Dic.Add(pshg, item.PSFF);
                    Dic.Add("PSYS", item.PSYS);
                    Dic.Add("ScoreUpdate", item.PSBZ);
                    Dic.Add("FileNodeNew", item.FileNodeNew);

                    foreach (var data in Dic)
                    {
                        cell = new Cell();
                        cell.RowIndex = cellRowMergeIndex;
                        cell.ColIndex = index;
                        cell.OriginalValue = data.Value;
                        cell.Style.Width = cellwidth[index - 1];
                        // index advances before any skip, so an omitted merged cell still uses up
                        // its column number and the cells after it keep their positions.
                        index++;

                        if (data.Key == "PSBZ")
                        {
                            // Here RowSpan is the count minus one, meaning the number of rows
                            // below the first. With TitleNum A, A, B the first row gets 1, the
                            // second gets -2 and its cell is dropped, and the third gets 0. This
                            // column shows Content but merges on TitleNum.
                            cell.RowSpan = MergeRowCount - 1;
                            if (cell.RowSpan == -2) continue;
                        }
                        else if (data.Key == pshg)
                        {
                            // The third column merges on PSFF and the PSYS column merges on PSYS,
                            // using the same minus-one rule and the same -2 skip.
                            cell.RowSpan = pshgRowCount - 1;
                            if (cell.RowSpan == -2) continue;
                        }
                        else if (data.Key == "PSYS")
                        {
                            cell.RowSpan = psysRowCount - 1;
                            if (cell.RowSpan == -2) continue;
                        }

                        // PSYS and ScoreUpdate text is left-aligned; every other data column is
                        // centred, as are all header cells.
                        cell.Style.HorizontalAlignment = data.Key == "PSYS" || data.Key == "ScoreUpdate" ? WdHorizontalAlignment.wdAlignHorizontalLeft : WdHorizontalAlignment.wdAlignHorizontalCenter;
                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        row.Cells.Add(cell);
                    }
                    RowIndex++;
                    i++;

                    SwbDetailsTable.Rows.Add(row);
                }
            }
            return SwbDetailsTable;
        }


        #endregion

        #region 施工组织设计评分详细-评分项 --按因素分表 --新的

        /// 转换方法：施工组织设计评分详细-评分项
        public static WordDataTable GetKcZbsDateilsSwbTable(BidderFileInfo prjinfo, string name, string group)
        {

            // Keeps only the articles whose Group equals the argument, so the table covers a
            // single factor; the name argument becomes both MarkName and TableName.
            List<TechReviewArticles> TechArticlesListSwb = prjinfo.TechArticlesListSwb.Where(n => n.Group == group).ToList();

            WordDataTable SwbDetailsTable = new WordDataTable();
            int RowIndex = 1;
            SwbDetailsTable.MarkName = name;
            SwbDetailsTable.TableName = name;

            // Nine widths against eight header keys; the ninth is used by the FileNodeNew value
            // that each data row adds last, which keeps index - 1 inside the array.
            float[] cellwidth = new float[] { 100f, 200f, 80f, 80f, 80f, 300f, 80f, 80f, 100f };
            /// 添加表头
            Dictionary<string, string> dicHeader = new Dictionary<string, string>();


            dicHeader.Add("Group", "评审因素");
            dicHeader.Add("PSYS", "评审分值");
            dicHeader.Add("PsysMinScore", "评分下限");
            dicHeader.Add("PsysMaxScore", "评分上限");
            dicHeader.Add("TitleNum", "序号");
            dicHeader.Add("Title", "评审因素");
            dicHeader.Add("ScoreLow", "最低得分");
            dicHeader.Add("ScoreHeight", "最高得分");

            SwbDetailsTable.CellCount = 9;
            Row row = new Row();

            Cell cell = new Cell();
            int index = 1;
            foreach (var item in dicHeader)
            {
                cell = new Cell();
                cell.RowIndex = RowIndex;
                cell.ColIndex = index;
                cell.OriginalValue = item.Key;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                cell.Style.Width = cellwidth[index - 1];
                row.Cells.Add(cell);

                index++;
            }
            row.IsHeader = true;
            // CellCount ends at the header's key count, 8, replacing the 9 set above.
            SwbDetailsTable.CellCount = dicHeader.Count;
            RowIndex++;
            SwbDetailsTable.Rows.Add(row);



            if (TechArticlesListSwb != null)
            {
                int i = 1;
                foreach (var item in TechArticlesListSwb)
                {
                    index = 1;
                    row = new Row();
                    int cellRowMergeIndex = RowIndex;

                    int MergeRowCount = 1;
                    int psysRowCount = 1;
                    if (i <= TechArticlesListSwb.Count())
                    {
                        // Uses the same counting as the primary table, applied to Group and to
                        // PSYS. Because the list holds only one Group, the first item's Group
                        // count is the whole list length and every later item gets -1. With four
                        // articles, the first row's Group cell gets RowSpan 3 and the other three
                        // rows leave it out.
                        MergeRowCount = TechArticlesListSwb.Take(i - 1).Any(n => n.Group == item.Group) ? -1 :
                            (TechArticlesListSwb.Skip(i).Count(n => n.Group == item.Group) + 1);
                        psysRowCount = TechArticlesListSwb.Take(i - 1).Any(n => n.PSYS == item.PSYS) ? -1 :
                            (TechArticlesListSwb.Skip(i).Count(n => n.PSYS == item.PSYS) + 1);
                    }

                    var Dic = new Dictionary<string, string>();
                    // Name, TitleNum, Title, ScoreLow and ScoreHeight are read through
                    // ReviewArticles; PSYS, the score limits and FileNodeNew come straight from
                    // the item.
                    Dic.Add("Group", (item as ReviewArticles).Name);
                    Dic.Add("PSYS", item.PSYS);
                    Dic.Add("PsysMinScore", item.PsysMinScore);
                    Dic.Add("PsysMaxScore", item.PsysMaxScore);

                    Dic.Add("TitleNum", (item as ReviewArticles).TitleNum);
                    Dic.Add("Title", (item as ReviewArticles).Title);
                    Dic.Add("ScoreLow", (item as ReviewArticles).ScoreLow);
                    Dic.Add("ScoreHeight", (item as ReviewArticles).ScoreHeight);
                    Dic.Add("FileNodeNew", item.FileNodeNew);

                    foreach (var data in Dic)
                    {
                        cell = new Cell();
                        cell.RowIndex = cellRowMergeIndex;
                        cell.ColIndex = index;
                        cell.OriginalValue = data.Value;
                        cell.Style.Width = cellwidth[index - 1];
                        index++;

                        if (data.Key == "Group")
                        {
                            // As in the primary table, RowSpan is the count minus one, and -2
                            // marks a repeat whose cell is dropped.
                            cell.RowSpan = MergeRowCount - 1;
                            if (cell.RowSpan == -2) continue;
                        }
                        else if (data.Key == "PSYS" || data.Key == "PsysMinScore" || data.Key == "PsysMaxScore")
                        {
                            // Both score limits reuse the PSYS span, so the three columns merge
                            // together whenever a PSYS value repeats.
                            cell.RowSpan = psysRowCount - 1;
                            if (cell.RowSpan == -2) continue;
                        }
                        // Only Title is left-aligned; the other columns are centred.
                        cell.Style.HorizontalAlignment = data.Key == "Title" ? WdHorizontalAlignment.wdAlignHorizontalLeft : WdHorizontalAlignment.wdAlignHorizontalCenter;
                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        row.Cells.Add(cell);
                    }


                    RowIndex++;
                    i++;
                    SwbDetailsTable.Rows.Add(row);
                }
            }
            return SwbDetailsTable;
        }
        #endregion



        #region 施工组织设计评分详细-评分项  --无视是否破坏文件格式，整张表整合表头 --新的


        /// 转换方法：施工组织设计评分详细-评分项 --无视是否破坏文件格式，整张表整合表头 --新的
        public static WordDataTable GetKcZbsDateilsSwbTable_NewVersion(BidderFileInfo prjinfo)
        {

            // Uses the whole unfiltered Swb article list under a fixed name, so every Group ends
            // up in one table under a single header.
            ThreadSafeObservableCollection<TechReviewArticles> TechArticlesListSwb = prjinfo.TechArticlesListSwb;


            WordDataTable SwbDetailsTable = new WordDataTable();
            var name = "施工组织设计评分详细表";
            int RowIndex = 1;
            SwbDetailsTable.MarkName = name;
            SwbDetailsTable.TableName = name;

            // Eight widths for eight columns; this version adds no FileNodeNew value to the rows,
            // so header and data rows have the same cell count.
            float[] cellwidth = new float[] { 100f, 200f, 80f, 80f, 80f, 300f, 80f, 80f };
            /// 添加表头
            Dictionary<string, string> dicHeader = new Dictionary<string, string>();



            dicHeader.Add("Group", "评审因素");
            dicHeader.Add("PSYS", "评审分值");
            dicHeader.Add("PsysMinScore", "评分下限");
            dicHeader.Add("PsysMaxScore", "评分上限");
            dicHeader.Add("TitleNum", "序号");
            dicHeader.Add("Title", "评审因素");
            dicHeader.Add("ScoreLow", "最低得分");
            dicHeader.Add("ScoreHeight", "最高得分");


            // Set here, then overwritten after the header loop with dicHeader.Count, which is also
            // 8.
            SwbDetailsTable.CellCount = 8;
            Row row = new Row();

            Cell cell = new Cell();
            int index = 1;
            foreach (var item in dicHeader)
            {
                cell = new Cell();
                cell.RowIndex = RowIndex;
                cell.ColIndex = index;
                cell.OriginalValue = item.Key;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                cell.Style.Width = cellwidth[index - 1];
                row.Cells.Add(cell);

                index++;
            }
            row.IsHeader = true;
            SwbDetailsTable.CellCount = dicHeader.Count;
            RowIndex++;
            SwbDetailsTable.Rows.Add(row);


            if (TechArticlesListSwb != null)
            {
                int i = 1;
                foreach (var item in TechArticlesListSwb)
                {
                    index = 1;
                    row = new Row();
                    int cellRowMergeIndex = RowIndex;

                    // Spans come from WordDataTable.GetMergeRowSpan with a growing list of
                    // property names: Group alone, then Group and PSYS, then those two plus both
                    // score limits. Each column passes the names of the columns to its left along
                    // with its own.
                    var MergeRowCount = WordDataTable.GetMergeRowSpan(TechArticlesListSwb, item, "Group");
                    var pSYSRowSpan = WordDataTable.GetMergeRowSpan(TechArticlesListSwb, item, "Group", "PSYS");
                    var ScoreRowSpan = WordDataTable.GetMergeRowSpan(TechArticlesListSwb, item, "Group", "PSYS", "PsysMinScore", "PsysMaxScore");

                    var Dic = new Dictionary<string, string>();
                    Dic.Add("Group", (item as ReviewArticles).Name);
                    Dic.Add("PSYS", item.PSYS);
                    Dic.Add("PsysMinScore", item.PsysMinScore);
                    Dic.Add("PsysMaxScore", item.PsysMaxScore);

                    Dic.Add("TitleNum", (item as ReviewArticles).TitleNum);
                    Dic.Add("Title", (item as ReviewArticles).Title);
                    Dic.Add("ScoreLow", (item as ReviewArticles).ScoreLow);
                    Dic.Add("ScoreHeight", (item as ReviewArticles).ScoreHeight);

                    foreach (var data in Dic)
                    {
                        cell = new Cell();
                        cell.RowIndex = cellRowMergeIndex;
                        cell.ColIndex = index;
                        cell.OriginalValue = data.Value;
                        cell.Style.Width = cellwidth[index - 1];
                        index++;

                        // The helper's value goes into RowSpan unchanged, with nothing subtracted,
                        // so a repeated cell is recognised by -1 rather than the -2 used by the
                        // two methods above.
                        if (data.Key == "Group")
                        {
                            cell.RowSpan = MergeRowCount;
                            if (cell.RowSpan == -1) continue;
                        }

                        if (data.Key == "PSYS")
                        {
                            cell.RowSpan = pSYSRowSpan;
                            if (pSYSRowSpan == -1) continue;
                        }

                        // Both limits take the span computed on all four names, so they always
                        // merge as a pair.
                        if (data.Key == "PsysMinScore" || data.Key == "PsysMaxScore")
                        {
                            cell.RowSpan = ScoreRowSpan;
                            if (cell.RowSpan == -1) continue;
                        }

                        cell.Style.HorizontalAlignment = data.Key == "Title" ? WdHorizontalAlignment.wdAlignHorizontalLeft : WdHorizontalAlignment.wdAlignHorizontalCenter;
                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        row.Cells.Add(cell);
                    }

                    RowIndex++;
                    i++;
                    SwbDetailsTable.Rows.Add(row);
                }
            }
            return SwbDetailsTable;
        }
        #endregion

    }
}
