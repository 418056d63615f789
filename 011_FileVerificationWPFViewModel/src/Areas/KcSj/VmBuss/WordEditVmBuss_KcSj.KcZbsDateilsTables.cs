/*
 * Builds Word table models of technical scoring criteria from a bidder file's article lists. Each
 * method filters a list on the dash-separated FileNodePath and writes one centered header row at
 * row index 1. It then adds one row per kept article from row index 2 onward. Leading cells get
 * row spans from WordDataTable.GetMergeRowSpan, and a cell is left out of its row when that call
 * returns -1. The methods differ in source list, path filter, table name and whether a ninth
 * remarks column is produced; they share no state and can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Runtime.CompilerServices;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.Common;
using Ciac.EbidFile;
using FileVerification.Business;

namespace FileVerification.WPF.ViewModel.Areas.KcSj.VmBuss
{
    /// <summary>
    /// word 编辑窗口业务逻辑层
    /// </summary>
    public partial class WordEditVmBuss_KcSj : WordeEditVmBussBase
    {
        #region 生成材料线
        /// <summary>
        /// Returns the nine-column table for TechArticlesList items whose FileNodePath holds no
        /// dash. The fixed caption in text serves as both MarkName and TableName.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]

        public static WordDataTable GetKcZbsDateilsTable(BidderFileInfo prjinfo)
        {
            // Split('-') gives one segment only when the path has no dash, so "3" is kept and
            // "3-1" is dropped; every article needs a non-null FileNodePath, since Split is called
            // on it.
            var datas = prjinfo.TechArticlesList.Where(c => c.FileNodePath.Split('-').Length == 1).ToList();
            string text = "技术评分标准材料附表";
            var table = new WordDataTable();
            table.MarkName = text;
            int rowindex = 1;
            table.TableName = text;
            // Widths are read by position through colswidth[colindex - 1], so the array needs one
            // entry per dictionary column; adding a column without a width raises
            // IndexOutOfRangeException.
            float[] colswidth = new float[] { 100, 200, 80, 80, 80, 300, 80, 80, 100 };
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("ItemName", "评分项名称");
            dic.Add("PSYS", "评审因素");
            dic.Add("PSYSMIN", "评审因素分数(最小）");
            dic.Add("PSYSMAX", "评审因素分数(最大）");
            dic.Add("ZLDM", "资料代码");
            dic.Add("ZLMC", "资料名称");
            dic.Add("DFQJ1", "得分区间(低)");
            dic.Add("DFQJ2", "得分区间(高)");
            dic.Add("Remarks", "备注");
            table.CellCount = 9;
            Row row = new Row();
            Cell cell = new Cell();
            int colindex = 1;
            foreach (var item in dic)
            {
                cell = new Cell();
                cell.RowIndex = rowindex;
                cell.ColIndex = colindex;
                // The header cell shows the caption stored as the dictionary value.
                cell.OriginalValue = item.Value;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                // Header cells take the same width as the data cells below them in that column.
                cell.Style.Width = colswidth[colindex - 1];
                row.Cells.Add(cell);
                colindex++;
            }
            row.IsHeader = true;
            // CellCount ends as the header dictionary's count, nine here, matching the number of
            // widths.
            table.CellCount = dic.Count;
            // From here rowindex is 2, so the first article row gets RowIndex 2 and each later
            // article the next number; three articles give rows 2, 3 and 4.
            rowindex++;
            table.Rows.Add(row);
            // With no matching articles the loop body never runs, and the table holds only the
            // header row.
            if (datas != null)
            {
                int index = 1;
                foreach (var item in datas)
                {
                    colindex = 1;
                    row = new Row();
                    // temp holds this article's row number for all of its cells; rowindex advances
                    // only after the whole row is built.
                    var temp = rowindex;
                    // The three span calls pass a growing set of column captions: item name alone,
                    // then item name plus review factor, then both of those plus the two factor
                    // score captions. The minimum and maximum score cells therefore share one span
                    // value.
                    var itemrow = WordDataTable.GetMergeRowSpan(datas, item, "评分项名称");
                    var psysrow = WordDataTable.GetMergeRowSpan(datas, item, "评分项名称", "评审因素");
                    var psysminrow = WordDataTable.GetMergeRowSpan(datas, item, "评分项名称", "评审因素", "评审因素分数(最小）", "评审因素分数(最大）");
                    dic = new Dictionary<string, string>();
                    dic.Add("ItemName", item.Name);
                    dic.Add("PSYS", item.PSYS);
                    dic.Add("PSYSMIN", item.PsysMinScore);
                    dic.Add("PSYSMAX", item.PsysMaxScore);
                    dic.Add("ZLDM", item.TitleNum);
                    dic.Add("ZLMC", item.Title);
                    dic.Add("DFQJ1", item.ScoreLow);
                    dic.Add("DFQJ2", item.ScoreHeight);
                    dic.Add("Remarks", item.FileNodeNew);
                    // Each row is built from a fresh dictionary whose keys mirror the header, so
                    // the keys tested below decide which span applies to which column.
                    foreach (var titem in dic)
                    {
                        cell = new Cell();
                        cell.RowIndex = temp;
                        cell.ColIndex = colindex;
                        cell.OriginalValue = titem.Value;
                        cell.Style.Width = colswidth[colindex - 1];
                        // colindex advances before the span checks, so when continue skips a cell,
                        // the next cell still gets its true column number; a skipped ItemName cell
                        // leaves PSYS at column 2.
                        colindex++;
                        if (titem.Key == "ItemName")
                        {
                            // A -1 span drops this cell from the row entirely, so that row can
                            // carry fewer cells than CellCount.
                            if (itemrow == -1) continue;
                            cell.RowSpan = itemrow;
                        }
                        else if (titem.Key == "PSYS")
                        {
                            if (psysrow == -1) continue;
                            cell.RowSpan = psysrow;
                        }
                        else if (titem.Key == "PSYSMIN" || titem.Key == "PSYSMAX")
                        {
                            if (psysminrow == -1) continue;
                            cell.RowSpan = psysminrow;
                        }
                        // Only the material name column (ZLMC) is left-aligned; every other data
                        // cell is centered. The code, remarks and score range cells reach this
                        // line with no RowSpan set.
                        cell.Style.HorizontalAlignment = titem.Key == "ZLMC" ? WdHorizontalAlignment.wdAlignHorizontalLeft : WdHorizontalAlignment.wdAlignHorizontalCenter;
                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;

                        row.Cells.Add(cell);
                    }
                    rowindex++;

                    index++;
                    // The row is added after all its cells, including any that were skipped, have
                    // been handled.
                    table.Rows.Add(row);
                }
            }
            return table;

        }

        /// <summary>
        /// Same nine-column layout as the previous method, but it reads TechArticlesListSwb and
        /// keeps only articles in the given group. The caller's name becomes both MarkName and
        /// TableName.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static WordDataTable GetKcSjZbsDateilsSwbTable(BidderFileInfo prjinfo, string name, string group)
        {
            // Only the text before the first dash is compared, so group "3" matches "3" and "3-1"
            // but not "31-2"; a path with no dash is compared whole.
            var datas = prjinfo.TechArticlesListSwb.Where(c => c.FileNodePath.Split('-')[0] == group).ToList();
            string text = name;
            var table = new WordDataTable();
            table.MarkName = text;
            int rowindex = 1;
            table.TableName = text;
            float[] colswidth = new float[] { 100, 200, 80, 80, 80, 300, 80, 80, 100 };
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("ItemName", "评分项名称");
            dic.Add("PSYS", "评审因素");
            dic.Add("PSYSMIN", "评审因素分数(最小）");
            dic.Add("PSYSMAX", "评审因素分数(最大）");
            dic.Add("ZLDM", "资料代码");
            dic.Add("ZLMC", "资料名称");
            dic.Add("DFQJ1", "得分区间(低)");
            dic.Add("DFQJ2", "得分区间(高)");
            dic.Add("Remarks", "备注");
            table.CellCount = 9;
            Row row = new Row();
            Cell cell = new Cell();
            int colindex = 1;
            foreach (var item in dic)
            {
                cell = new Cell();
                cell.RowIndex = rowindex;
                cell.ColIndex = colindex;
                cell.OriginalValue = item.Value;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                // Widths come from the same nine-entry array as the first method, so both tables
                // line up column for column.
                cell.Style.Width = colswidth[colindex - 1];
                row.Cells.Add(cell);
                colindex++;
            }
            row.IsHeader = true;
            table.CellCount = dic.Count;
            rowindex++;
            table.Rows.Add(row);
            if (datas != null)
            {
                int index = 1;
                foreach (var item in datas)
                {
                    colindex = 1;
                    row = new Row();
                    var temp = rowindex;
                    // Spans are computed against the filtered group list, not the whole Swb list,
                    // so merging only considers articles inside this group.
                    var itemrow = WordDataTable.GetMergeRowSpan(datas, item, "评分项名称");
                    var psysrow = WordDataTable.GetMergeRowSpan(datas, item, "评分项名称", "评审因素");
                    var psysminrow = WordDataTable.GetMergeRowSpan(datas, item, "评分项名称", "评审因素", "评审因素分数(最小）", "评审因素分数(最大）");
                    dic = new Dictionary<string, string>();
                    dic.Add("ItemName", item.Name);
                    dic.Add("PSYS", item.PSYS);
                    dic.Add("PSYSMIN", item.PsysMinScore);
                    dic.Add("PSYSMAX", item.PsysMaxScore);
                    dic.Add("ZLDM", item.TitleNum);
                    dic.Add("ZLMC", item.Title);
                    dic.Add("DFQJ1", item.ScoreLow);
                    dic.Add("DFQJ2", item.ScoreHeight);
                    dic.Add("Remarks", item.FileNodeNew);
                    foreach (var titem in dic)
                    {
                        cell = new Cell();
                        cell.RowIndex = temp;
                        cell.ColIndex = colindex;
                        cell.OriginalValue = titem.Value;
                        cell.Style.Width = colswidth[colindex - 1];
                        // As in the first method, the column number is spent before a -1 span can
                        // skip the cell, keeping later cells in place.
                        colindex++;
                        if (titem.Key == "ItemName")
                        {
                            if (itemrow == -1) continue;
                            cell.RowSpan = itemrow;
                        }
                        else if (titem.Key == "PSYS")
                        {
                            if (psysrow == -1) continue;
                            cell.RowSpan = psysrow;
                        }
                        else if (titem.Key == "PSYSMIN" || titem.Key == "PSYSMAX")
                        {
                            if (psysminrow == -1) continue;
                            cell.RowSpan = psysminrow;
                        }
                        // The material name stays left-aligned here too, and the other data cells
                        // are centered.
                        cell.Style.HorizontalAlignment = titem.Key == "ZLMC" ? WdHorizontalAlignment.wdAlignHorizontalLeft : WdHorizontalAlignment.wdAlignHorizontalCenter;
                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;

                        row.Cells.Add(cell);
                    }
                    rowindex++;

                    index++;
                    table.Rows.Add(row);
                }
            }
            return table;

        }

        #endregion
        
        /// <summary>
        /// Eight-column variant over TechArticlesList, filtered by the first FileNodePath segment
        /// the same way as the Swb method. It has no remarks column and narrower widths.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static WordDataTable GetKcSjZbsDateilsTable(BidderFileInfo prjinfo, string name, string group)
        {
            var datas = prjinfo.TechArticlesList.Where(c => c.FileNodePath.Split('-')[0] == group).ToList();
            string text = name;
            var table = new WordDataTable();
            table.MarkName = text;
            int rowindex = 1;
            table.TableName = text;
            // Eight widths match the eight header entries; there is no Remarks entry, so no cell
            // reads item.FileNodeNew.
            float[] colswidth = new float[] { 100, 100, 50, 50, 50, 200, 50, 50 };
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("ItemName", "评分项名称");
            dic.Add("PSYS", "评审因素");
            dic.Add("PSYSMIN", "评审因素分数(最小）");
            dic.Add("PSYSMAX", "评审因素分数(最大）");
            dic.Add("ZLDM", "资料代码");
            dic.Add("ZLMC", "资料名称");
            dic.Add("DFQJ1", "得分区间(低)");
            dic.Add("DFQJ2", "得分区间(高)");
            table.CellCount = 8;
            Row row = new Row();
            Cell cell = new Cell();
            int colindex = 1;
            foreach (var item in dic)
            {
                cell = new Cell();
                cell.RowIndex = rowindex;
                cell.ColIndex = colindex;
                cell.OriginalValue = item.Value;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                cell.Style.Width = colswidth[colindex - 1];
                row.Cells.Add(cell);
                colindex++;
            }
            row.IsHeader = true;
            // CellCount ends as eight, one less than the other two tables.
            table.CellCount = dic.Count;
            rowindex++;
            table.Rows.Add(row);
            if (datas != null)
            {
                int index = 1;
                foreach (var item in datas)
                {
                    colindex = 1;
                    row = new Row();
                    var temp = rowindex;
                    // Spans are again measured within the group-filtered list, using the same
                    // captions as the other methods.
                    var itemrow = WordDataTable.GetMergeRowSpan(datas, item, "评分项名称");
                    var psysrow = WordDataTable.GetMergeRowSpan(datas, item, "评分项名称", "评审因素");
                    var psysminrow = WordDataTable.GetMergeRowSpan(datas, item, "评分项名称", "评审因素", "评审因素分数(最小）", "评审因素分数(最大）");
                    dic = new Dictionary<string, string>();
                    dic.Add("ItemName", item.Name);
                    dic.Add("PSYS", item.PSYS);
                    dic.Add("PSYSMIN", item.PsysMinScore);
                    dic.Add("PSYSMAX", item.PsysMaxScore);
                    dic.Add("ZLDM", item.TitleNum);
                    dic.Add("ZLMC", item.Title);
                    dic.Add("DFQJ1", item.ScoreLow);
                    dic.Add("DFQJ2", item.ScoreHeight);
                    // The row dictionary has the same eight keys as the header, so colindex never
                    // passes eight and stays inside the width array.
                    foreach (var titem in dic)
                    {
                        cell = new Cell();
                        cell.RowIndex = temp;
                        cell.ColIndex = colindex;
                        cell.OriginalValue = titem.Value;
                        cell.Style.Width = colswidth[colindex - 1];
                        // Advancing before the span checks keeps the column numbers right when a
                        // merged cell is skipped.
                        colindex++;
                        if (titem.Key == "ItemName")
                        {
                            if (itemrow == -1) continue;
                            cell.RowSpan = itemrow;
                        }
                        else if (titem.Key == "PSYS")
                        {
                            if (psysrow == -1) continue;
                            cell.RowSpan = psysrow;
                        }
                        else if (titem.Key == "PSYSMIN" || titem.Key == "PSYSMAX")
                        {
                            if (psysminrow == -1) continue;
                            cell.RowSpan = psysminrow;
                        }
                        // Alignment follows the same rule: left for the material name, centered
                        // for the rest.
                        cell.Style.HorizontalAlignment = titem.Key == "ZLMC" ? WdHorizontalAlignment.wdAlignHorizontalLeft : WdHorizontalAlignment.wdAlignHorizontalCenter;
                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;

                        row.Cells.Add(cell);
                    }
                    rowindex++;

                    index++;
                    table.Rows.Add(row);
                }
            }
            // Returns the header row followed by one row per group article, in the list's filtered
            // order.
            return table;

        }

    }
}
