/*
 * Turns a ProjectTable into a WordDataTable that a Word table is filled from. Each method first
 * builds a header row from a filtered set of columns. While doing so it records each column's
 * width and alignment by column Id, which the data-row loop then reads, so the header must be
 * built first. Each item row keeps only the cells whose Id appears in the bidder file's
 * ValidateList and is not hidden there, and formats yes/no and date values. Price columns are
 * summed along the way. When the table has no item rows, three blank rows are added instead, and
 * the table always ends with a totals row carrying the sums.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.Bid.ViewModel;

namespace FileVerification.WPF.Bid.ViewModel.Areas.IxreRa.VmBuss
{
    public partial class WordEditVmBuss_IxreRa : WordeEditVmBussBase
    {
        /// <summary>
        /// 逐项分析反报价明细表
        /// </summary>
        public WordDataTable GetBjmxb(BidderFileInfo bidderFile, ProjectTable tb)
        {
            // Builds the Word table for GetBjmxb. It makes a header row, then one row per item in
            // tb.TabRows (or three blank rows), then a totals row whose layout depends on the
            // table name. Both bidderFile.ValidateList and bidderFile.ProjectInfoList are read.
            // The latter must hold an "OrderType" entry, because its Value is read without a null
            // check when the totals row is built.
            WordDataTable dt = new WordDataTable();
            // The table name is the mark name unless WordMark is non-empty, in which case WordMark
            // wins. TableName always keeps tb.Name.
            dt.MarkName = tb.Name;
            if (!string.IsNullOrEmpty(tb.WordMark))
            {
                dt.MarkName = tb.WordMark;
            }
            dt.TableName = tb.Name;
            Row row = new Row();
            Cell cell = new Cell();
            // Row and column indices are 1-based. The header occupies row 1, so the first item row
            // gets RowIndex 2.
            int colIndex = 1;
            int rowIndex = 1;
            // Only columns whose Identity is exactly "Value" become header columns. With three
            // such columns, CellCount is 3 and the header has cells at ColIndex 1, 2 and 3.
            var columnArr = tb.TabColumns.Where(b => "Value".Equals(b.Identity)).ToArray();
            dt.CellCount = columnArr.Length;
            // Both maps are keyed by column Id and filled only by the header loop. Two columns
            // sharing an Id make Dictionary.Add throw ArgumentException. A data cell whose Id is
            // not a header column Id makes the later indexer throw KeyNotFoundException.
            Dictionary<string, float> dirWidthWithTabId = new Dictionary<string, float>();
            Dictionary<string, string> dirColIdwithHori = new Dictionary<string, string>();
            // The header cells are kept so the empty-table branch can copy their column positions
            // and spans into its blank rows.
            List<Cell> firstRowCells = new List<Cell>();

            foreach (var tcol in columnArr)
            {
                cell = new Cell();
                cell.RowIndex = rowIndex;
                cell.ColIndex = colIndex;
                cell.OriginalValue = tcol.Name;
                cell.Style.HorizontalAlignment = FileVerification.Common.WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.VerticalAlignment = FileVerification.Common.WdVerticalAlignment.wdAlignVerticalCenter;
                int colWidth = FileVerification.Common.Helper.ToInt(tcol.Width);
                // A width that converts to 0 falls back to 100. The same value is stored on the
                // header cell and in the width map, so every cell of that column gets the same
                // width.
                if (colWidth == 0)
                {
                    colWidth = 100;
                }
                cell.Style.Width = colWidth;
                dirWidthWithTabId.Add(tcol.Id, colWidth);
                dirColIdwithHori.Add(tcol.Id, tcol.WordHorizontalAlignment);
                row.Cells.Add(cell);
                firstRowCells.Add(cell);
                colIndex++;
            }
            dt.Rows.Add(row);
            rowIndex++;
            // sum collects the reported-price columns and sum2 collects the two QY_108 price
            // columns. Both are written only into the totals row.
            decimal sum = 0;
            decimal sum2 = 0;
            if (tb.TabRows != null && tb.TabRows.Count > 0)
            {
                foreach (var trow in tb.TabRows)
                {
                    colIndex = 1;
                    row = new Row();
                    // Cells are emitted in the order of trow.TabRows. A skipped cell does not
                    // advance colIndex, so the cells after it shift one column left.
                    foreach (var item in trow.TabRows)
                    {
                        // 以下两种情况跳过
                        // 1：ValidateList残缺，列对象在ValidateList不存在
                        // 2：是否列所属验证是否显示为FALSE
                        var cellInfo = item.Value;
                        // The first ValidateList entry with a matching Id decides visibility, type
                        // and alignment for the cell. A missing entry, or IsShowInWordTable equal
                        // to the lowercase string "false", drops the cell.
                        var valInfo = bidderFile.ValidateList.FirstOrDefault(b => b.Id.Equals(cellInfo.Id));
                        if (valInfo == null || valInfo.IsShowInWordTable == "false")
                        {
                            continue;
                        }
                        cell = new Cell();
                        cell.RowIndex = rowIndex;
                        cell.ColIndex = colIndex;
                        cell.Style.Width = dirWidthWithTabId[cellInfo.Id];
                        // A cell validated as the purchaser budget takes its value from the
                        // project info instead of the bid row. Any project info whose name
                        // contains the budget text matches, and the first such entry is used.
                        if (valInfo.Name == "采购人预算")
                        {
                            ProjectNumberInfo projectNo = bidderFile.ProjectInfoList.FirstOrDefault(b => b.Name.Contains("采购预算"));
                            if (projectNo != null)
                            {
                                var cell_ = trow.TabRows.FirstOrDefault(b => b.Key == "Value");
                                if (cell_.Value != null)
                                {
                                    // The budget is written back into the row's "Value" entry.
                                    // This changes the source ProjectTable as well as the output
                                    // cell.
                                    cell_.Value.Value = projectNo.Value;
                                }
                                cell.OriginalValue = projectNo.Value;
                            }
                            // When the row has a "Value" entry, the budget cell spans every item
                            // row, so 4 item rows give RowSpan 4. Otherwise the cell is not added,
                            // but colIndex still advances, leaving that column position unused in
                            // this row.
                            if (trow.TabRows.Any(b => b.Key == "Value"))
                            {
                                cell.RowSpan = tb.TabRows.Count();
                            }
                            else
                            {
                                colIndex = colIndex + 1;
                                continue;
                            }
                        }
                        else
                        {
                            cell.OriginalValue = cellInfo.Value;
                        }
                        // Either price Id adds to sum. For example, cells holding 1200.5 and 300
                        // give a sum of 1500.5.
                        if (valInfo.Id == "ReportedPrice" || valInfo.Id == "ComboProjReportedValue")
                        {
                            sum += Helper.ToDecimal(cellInfo.Value);
                        }

                        if (valInfo.Id == "QY_108WzjPrice" || valInfo.Id == "QY_108MzjPrice")
                        {
                            sum2 += Helper.ToDecimal(cellInfo.Value);
                        }
                       
                        // For yes/no cells, "true" in any letter case or "是" becomes 是. Any other
                        // value, including null or empty, becomes 否. The enum member name is used
                        // as the text.
                        if (valInfo.TypeInword == "YesOrNo")
                        {
                            if (cellInfo.Value != null && (cellInfo.Value.ToLower() == "true" || cellInfo.Value == "是"))
                            {
                                cell.OriginalValue = FileVerification.Common.YesOrNo.是.ToString();
                            }
                            else
                            {
                                cell.OriginalValue = FileVerification.Common.YesOrNo.否.ToString();
                            }
                        }
                        else
                        {
                            DateTime dt2;
                            // Date types are compared case-insensitively. A value that is empty or
                            // fails DateTime.TryParse under the current culture falls through to
                            // the raw text. "D" uses the culture's long date pattern, and "/" in
                            // "yyyy/M/d" is replaced by the culture's date separator. M and d
                            // print without leading zeros, so month 3 day 5 prints as 3 and 5.
                            if (valInfo.Type.ToLower() == "date" && !string.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out dt2))
                            {
                                cell.OriginalValue = dt2.ToString("D");
                            }
                            else if (valInfo.Type.ToLower() == "shortdate" && !string.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out dt2))
                            {
                                cell.OriginalValue = dt2.ToString("yyyy/M/d");
                            }
                            else if (valInfo.Type.ToLower() == "mediumdate" && !string.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out dt2))
                            {
                                cell.OriginalValue = dt2.ToString("yyyy年M月d日");
                            }
                            else
                            {
                                cell.OriginalValue = cellInfo.Value;
                            }

                        }

                        // An Identity of "true" on the validation entry forces centering.
                        // Otherwise the column's WordHorizontalAlignment is used, and any value
                        // other than Left, Center or Right, including null, centers the cell. The
                        // key is present because valInfo.Id equals cellInfo.Id, which already
                        // passed the width lookup.
                        if (valInfo.Identity == "true")
                        {
                            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                        }
                        else
                        {
                            switch (dirColIdwithHori[valInfo.Id])
                            {
                                case "Left":
                                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                                    break;
                                case "Center":
                                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                    break;
                                case "Right":
                                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                                    break;
                                default:
                                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                    break;
                            }
                        }
                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        row.Cells.Add(cell);
                        colIndex++;
                    }
                    dt.Rows.Add(row);
                    rowIndex++;
                }
            }
            else
            {
                // With no item rows, three blank rows are emitted. They copy the header's column
                // positions and spans, are left-aligned and have no value set, which leaves empty
                // lines in the Word table.
                for (int i = 0; i < 3; i++)
                {
                    row = new Row();
                    foreach (var item in firstRowCells)
                    {
                        cell = new Cell();
                        cell.RowIndex = rowIndex;
                        cell.ColIndex = item.ColIndex;
                        cell.ColSpan = item.ColSpan;
                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        row.Cells.Add(cell);
                    }
                    dt.Rows.Add(row);
                    rowIndex++;
                }
            }

            // The project type picks the totals label. "Surveying" gives 总计, and any other value
            // gives 综合单价总计.
            var projectOrder = bidderFile.ProjectInfoList.FirstOrDefault(b => b.Name.Equals("OrderType"));//项目类型
            #region 北京市测绘产品价格明细表，集中式写入合计标价,原状
            // In this layout the totals row skips column 3. The label goes in column 1, the
            // uppercase caption in column 2, an empty cell in column 4, sum in column 5 and sum2
            // in column 6. rowIndex was not advanced after the last item row, so this row takes
            // the next free index.
            if (tb.Name.Contains("北京市测绘产品价格明细表"))
            {
                row = new Row();
                cell = new Cell();
                cell.RowIndex = rowIndex;
                cell.ColIndex = 1;
                cell.ColSpan = 0;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                cell.OriginalValue = projectOrder.Value == "Surveying" ? "总计" : "综合单价总计";//总计 或 综合单价总计
                row.Cells.Add(cell);
                cell = new Cell();
                cell.RowIndex = rowIndex;
                cell.ColIndex = 2;
                cell.ColSpan = 0;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                cell.OriginalValue = "（大写）";
                row.Cells.Add(cell);
                cell = new Cell();
                cell.RowIndex = rowIndex;
                cell.ColIndex = 4;
                cell.ColSpan = 0;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                cell.OriginalValue = "";
                row.Cells.Add(cell);
                cell = new Cell();
                cell.RowIndex = rowIndex;
                cell.ColIndex = 5;
                cell.ColSpan = 0;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                // A zero sum is shown as an empty cell rather than 0. Otherwise the decimal's
                // ToString output is used, which keeps its scale (1500.50 stays 1500.50).
                cell.OriginalValue = sum != 0 ? sum.ToString() : "";
                row.Cells.Add(cell);
                cell = new Cell();
                cell.RowIndex = rowIndex;
                cell.ColIndex = 6;
                cell.ColSpan = 0;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                cell.OriginalValue = sum2 != 0 ? sum2.ToString() : "";
                row.Cells.Add(cell);
                dt.Rows.Add(row);
            }
            #endregion

            #region 北京市普通服务产品价格表,合并式写入合计标价
            else
            {
                // For every other table name the totals row uses columns 1 to 5 with no gap. The
                // label and caption go in columns 1 and 2, sum in column 3, sum2 in column 4, and
                // an empty cell in column 5.
                row = new Row();
                cell = new Cell();
                cell.RowIndex = rowIndex;
                cell.ColIndex = 1;
                cell.ColSpan = 0;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                cell.OriginalValue = projectOrder.Value == "Surveying" ? "总计" : "综合单价总计";//总计 或 综合单价总计
                row.Cells.Add(cell);
                cell = new Cell();
                cell.RowIndex = rowIndex;
                cell.ColIndex = 2;
                cell.ColSpan = 0;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                cell.OriginalValue = "（大写）";
                row.Cells.Add(cell);
                cell = new Cell();
                cell.RowIndex = rowIndex;
                cell.ColIndex = 3;
                cell.ColSpan = 0;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                cell.OriginalValue = sum != 0 ? sum.ToString() : "";
                row.Cells.Add(cell);
                cell = new Cell();
                cell.RowIndex = rowIndex;
                cell.ColIndex = 4;
                cell.ColSpan = 0;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                cell.OriginalValue = sum2 != 0 ? sum2.ToString() : "";
                row.Cells.Add(cell);
                cell = new Cell();
                cell.RowIndex = rowIndex;
                cell.ColIndex = 5;
                cell.ColSpan = 0;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                cell.OriginalValue = "";
                row.Cells.Add(cell);
                dt.Rows.Add(row);
            }
            #endregion
            // The returned table always has at least the header row and a totals row. It has three
            // blank rows between them when tb.TabRows is null or empty.
            return dt;
        }


        /// <summary>
        /// 中文密封符合分包报价明细表
        /// </summary>
        public WordDataTable GetZxfjfwfbjmxb(BidderFileInfo bidderFile, ProjectTable tb)
        {
            // Builds the Word table for GetZxfjfwfbjmxb with the same header and row steps as
            // GetBjmxb, but with three differences. Header columns are chosen by Identity "Show".
            // Only CombinedBidPrice is summed. The totals row is numbered and labelled 合计标价. There
            // is no budget override and no project type lookup.
            WordDataTable dt = new WordDataTable();
            dt.MarkName = tb.Name;//这个MarkName 对应的 Word中域代码名称
            if (!string.IsNullOrEmpty(tb.WordMark))
            {
                dt.MarkName = tb.WordMark;
            }
            dt.TableName = tb.Name;
            Row row = new Row();
            Cell cell = new Cell();
            int colIndex = 1;
            int rowIndex = 1;
            // Only columns whose Identity is exactly "Show" become header columns. Data cells must
            // still match one of these Ids, or the width lookup throws KeyNotFoundException.
            var columnArr = tb.TabColumns.Where(b => "Show".Equals(b.Identity)).ToArray();
            dt.CellCount = columnArr.Length;
            // As in GetBjmxb, these maps are filled by the header loop and read by the item loop.
            // A duplicate column Id makes Add throw.
            Dictionary<string, float> dirWidthWithTabId = new Dictionary<string, float>();
            Dictionary<string, string> dirColIdwithHori = new Dictionary<string, string>();
            List<Cell> firstRowCells = new List<Cell>();
            foreach (var tcol in columnArr)
            {
                cell = new Cell();
                cell.RowIndex = rowIndex;
                cell.ColIndex = colIndex;
                cell.OriginalValue = tcol.Name;
                cell.Style.HorizontalAlignment = FileVerification.Common.WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.VerticalAlignment = FileVerification.Common.WdVerticalAlignment.wdAlignVerticalCenter;
                int colWidth = FileVerification.Common.Helper.ToInt(tcol.Width);
                if (colWidth == 0)
                {
                    colWidth = 100;
                }
                cell.Style.Width = colWidth;
                dirWidthWithTabId.Add(tcol.Id, colWidth);
                dirColIdwithHori.Add(tcol.Id, tcol.WordHorizontalAlignment);
                row.Cells.Add(cell);
                firstRowCells.Add(cell);
                colIndex++;
            }
            dt.Rows.Add(row);
            rowIndex++;
            // Only cells validated as CombinedBidPrice add to this sum. Cells dropped by the
            // ValidateList check never reach it.
            decimal sum = 0;//标价的合计
            if (tb.TabRows != null && tb.TabRows.Count > 0)
            {
                foreach (var trow in tb.TabRows)
                {
                    colIndex = 1;
                    row = new Row();
                    // Skipped cells do not advance colIndex, so later cells in the row move one
                    // column left.
                    foreach (var item in trow.TabRows)
                    {
                        // 以下两种情况跳过
                        // 1：ValidateList残缺，列对象在ValidateList不存在
                        // 2：是否列所属验证是否显示为FALSE
                        var cellInfo = item.Value;
                        var valInfo = bidderFile.ValidateList.FirstOrDefault(b => b.Id.Equals(cellInfo.Id));
                        if (valInfo == null || valInfo.IsShowInWordTable == "false")
                        {
                            continue;
                        }
                        cell = new Cell();
                        cell.RowIndex = rowIndex;
                        cell.ColIndex = colIndex;
                        // The width comes from the header column with the same Id. This is also
                        // what keeps the alignment lookup below from failing.
                        cell.Style.Width = dirWidthWithTabId[cellInfo.Id];
                        cell.OriginalValue = cellInfo.Value;
                        if (valInfo.Id == "CombinedBidPrice")
                        {
                            sum += Helper.ToDecimal(cellInfo.Value);
                        }
                        // "true" in any letter case or "是" gives 是, and anything else gives 否.
                        // Non-yes/no values go through the date formats, and any other type keeps
                        // the raw text.
                        if (valInfo.TypeInword == "YesOrNo")
                        {
                            if (cellInfo.Value != null && (cellInfo.Value.ToLower() == "true" || cellInfo.Value == "是"))
                            {
                                cell.OriginalValue = FileVerification.Common.YesOrNo.是.ToString();
                            }
                            else
                            {
                                cell.OriginalValue = FileVerification.Common.YesOrNo.否.ToString();
                            }
                        }
                        else
                        {
                            DateTime dt2;
                            if (valInfo.Type.ToLower() == "date" && !string.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out dt2))
                            {
                                cell.OriginalValue = dt2.ToString("D");
                            }
                            else if (valInfo.Type.ToLower() == "shortdate" && !string.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out dt2))
                            {
                                cell.OriginalValue = dt2.ToString("yyyy/M/d");
                            }
                            else if (valInfo.Type.ToLower() == "mediumdate" && !string.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out dt2))
                            {
                                cell.OriginalValue = dt2.ToString("yyyy年M月d日");
                            }
                            else
                            {
                                cell.OriginalValue = cellInfo.Value;
                            }

                        }
                        // An Identity of "true" on the validation entry centers the cell.
                        // Otherwise the column's alignment setting applies, and unknown values
                        // center.
                        if (valInfo.Identity == "true")
                        {
                            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                        }
                        else
                        {
                            switch (dirColIdwithHori[valInfo.Id])
                            {
                                case "Left":
                                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                                    break;
                                case "Center":
                                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                    break;
                                case "Right":
                                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                                    break;
                                default:
                                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                    break;
                            }
                        }
                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        row.Cells.Add(cell);
                        colIndex++;
                    }
                    dt.Rows.Add(row);
                    rowIndex++;
                }
            }
            else
            {
                // With no item rows, three blank left-aligned rows copy the header cells'
                // positions so the Word table keeps empty lines to fill.
                for (int i = 0; i < 3; i++)
                {
                    row = new Row();
                    foreach (var item in firstRowCells)
                    {
                        cell = new Cell();
                        cell.RowIndex = rowIndex;
                        cell.ColIndex = item.ColIndex;
                        cell.ColSpan = item.ColSpan;
                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        row.Cells.Add(cell);
                    }
                    dt.Rows.Add(row);
                    rowIndex++;
                }
            }

            // The totals row always follows the item rows or the blank rows, using the next unused
            // rowIndex.
            row = new Row();
            cell = new Cell();
            cell.RowIndex = rowIndex;
            cell.ColIndex = 1;
            cell.ColSpan = 0;
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            // The sequence number continues after the item rows. For 5 items the totals row is
            // numbered 6. A null TabRows counts as zero items, as in the empty branch above.
            cell.OriginalValue = ((tb.TabRows == null ? 0 : tb.TabRows.Count()) + 1).ToString();
            row.Cells.Add(cell);
            cell = new Cell();
            cell.RowIndex = rowIndex;
            cell.ColIndex = 2;
            cell.ColSpan = 0;
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.OriginalValue = "合计标价";
            row.Cells.Add(cell);
            cell = new Cell();
            cell.RowIndex = rowIndex;
            cell.ColIndex = 3;
            // Only the price cell in column 3 carries ColSpan 1. The number and label cells keep
            // 0.
            cell.ColSpan = 1;
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            // A zero total leaves the cell empty. Otherwise the decimal's own string form is
            // written, so 800.00 plus 199.50 shows as 999.50.
            cell.OriginalValue = sum != 0 ? sum.ToString() : "";
            row.Cells.Add(cell);
            dt.Rows.Add(row);
            return dt;
        }
    }
}
