/*
 * Turns a configured project table and one bidder's validation settings into a WordDataTable for
 * Word output, made of a header row, the data rows and one closing totals row. The header cells
 * come from the table's Td columns. The widths and alignments gathered there are looked up again
 * by column Id as each data cell is built. While the data rows are built, the values of certain
 * validation Ids are summed into two running totals, which the final row prints. Row indexes start
 * at 1 for the header and grow by one per added row, while column indexes count only the cells
 * actually emitted.
 */
using FileVerification.Business;
using FileVerification.Common;
using FileVerification.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace FileVerification.WPF.Bid.ViewModel.Areas.IxreRa.VmBuss
{
    public partial class WordEditVmBuss_IxreRa : FileVerification.WPF.ViewModelBase.Buss.WordeEditVmBussBase
    {
        /// <summary>
        /// Builds the whole table in one pass: tb.TabColumns shapes the header, tb.TabRows supplies
        /// the data, and bidderFile.ValidateList decides which data cells appear and how their
        /// values are formatted.
        /// </summary>
        public WordDataTable GetQtfwfbjmxb(BidderFileInfo bidderFile, ProjectTable tb)
        {
            WordDataTable wordDataTable = new WordDataTable();
            // MarkName defaults to the table name and is replaced by WordMark only when WordMark
            // has text.
            wordDataTable.MarkName = tb.Name;
            if (!String.IsNullOrEmpty(tb.WordMark))
            {
                wordDataTable.MarkName = tb.WordMark;
            }
            wordDataTable.TableName = tb.Name;


            Row headRow = new Row();
            Cell cell = new Cell();
            // j is the 1-based column counter and is reset for each row; i is the 1-based row
            // counter shared by all rows, so the footer's RowIndex follows the last row added.
            int j = 1;
            int i = 1;
            // Only Td columns become header cells, and CellCount is their number; columns of any
            // other type are ignored here.
            var tabColumns = tb.TabColumns.Where(x => x.Type == CellType.Td.ToString()).ToArray();
            wordDataTable.CellCount = tabColumns.Length;
            // Both maps are keyed by column Id so that data cells, which carry the same Id, reuse
            // the header's width and alignment; Add throws if two Td columns share an Id.
            Dictionary<string, float> cellWidth = new Dictionary<string, float>();
            Dictionary<string, string> cellAlign = new Dictionary<string, string>();

            // The header cells are kept so that an empty table can copy their column layout into
            // blank rows.
            var itemHeads = new List<Cell>();
            foreach (var item in tabColumns)
            {
                cell = new Cell();
                cell.RowIndex = i;
                cell.ColIndex = j;
                cell.OriginalValue = item.Name;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                var width = Helper.ToInt(item.Width);
                // A width that converts to 0 falls back to 100, so a Width of "0" yields a
                // 100-wide column.
                if (width == 0)
                {
                    width = 100;
                }
                cell.Style.Width = width;
                cellWidth.Add(item.Id, width);
                cellAlign.Add(item.Id, item.WordHorizontalAlignment);
                headRow.Cells.Add(cell);
                itemHeads.Add(cell);
                j++;
            }
            wordDataTable.Rows.Add(headRow);
            // After the header, i is 2, so the first data row gets RowIndex 2.
            i++;


            // zcze sums decimal values of nsph and zjqk cells, and jg sums integer values of
            // total_jg cells; only cells that are shown count, and both totals are printed in the
            // footer.
            var zcze = 0M;
            var jg = 0;
            if (tb.TabRows != null && tb.TabRows.Count > 0)
            {
                foreach (var row in tb.TabRows)
                {
                    j = 1;
                    headRow = new Row();
                    foreach (var c in row.TabRows)
                    {
                        var cellInfo = c.Value;
                        // The first validation entry with the cell's Id decides its handling; a
                        // cell with no entry, or one marked not to show, is dropped without
                        // advancing j, so later cells in the row shift one column left.
                        ValidateInfo validateInfo = bidderFile.ValidateList.FirstOrDefault(v => v.Id == cellInfo.Id);
                        if (validateInfo != null && validateInfo.IsShowInWordTable != ((int)YesOrNo.否).ToString())
                        {
                            cell = new Cell();
                            cell.RowIndex = i;
                            cell.ColIndex = j;
                            // The indexer throws KeyNotFoundException when a shown cell's Id is
                            // not among the Td column Ids; the cellAlign lookup below has the same
                            // requirement.
                            cell.Style.Width = cellWidth[cellInfo.Id];
                            cell.OriginalValue = cellInfo.Value;
                            if (validateInfo.Id == CheckBox.ValidateInfoId.nsph.ToString() || validateInfo.Id == CheckBox.ValidateInfoId.zjqk.ToString())
                            {
                                // For example, one row with nsph 12.5 and zjqk 7.5 plus another
                                // row with nsph 10 gives zcze 30.
                                zcze += Helper.ToDecimal(cellInfo.Value);
                            }
                            if (validateInfo.Id == CheckBox.ValidateInfoId.total_jg.ToString())
                            {
                                jg += Helper.ToInt(cellInfo.Value);
                            }

                            // TypeInword is tested before Type, so a CheckBox cell never gets date
                            // formatting.
                            if (validateInfo.TypeInword == "CheckBox")
                            {
                                if (cellInfo.Value != null)
                                {
                                    if (cellInfo.Value.ToLower() == "on" || cellInfo.Value == ((int)YesOrNo.是).ToString())
                                    {
                                        cell.OriginalValue = YesOrNo.否.ToString();
                                    }
                                    else
                                    {
                                        cell.OriginalValue = YesOrNo.是.ToString();
                                    }
                                }
                                else
                                {
                                    cell.OriginalValue = YesOrNo.是.ToString();
                                }
                            }
                            else if (validateInfo.Type.ToLower() == "date" && !String.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out var date))
                            {
                                cell.OriginalValue = date.ToString("yyyy-MM-dd");
                            }
                            else if (validateInfo.Type.ToLower() == "yearmonth" && !String.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out var date1))
                            {
                                cell.OriginalValue = date1.ToString("yyyy-MM");
                            }
                            else if (validateInfo.Type.ToLower() == "year" && !String.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out var date2))
                            {
                                cell.OriginalValue = date2.ToString("yyyy");
                            }
                            else
                            {
                                cell.OriginalValue = cellInfo.Value;
                            }
                            // Identity "on" forces centering whatever the column says; otherwise
                            // the column's WordHorizontalAlignment picks left, center or right,
                            // and any other value, null included, lands in the default and
                            // centers.
                            if (validateInfo.Identity == "on")
                            {
                                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                            }
                            else
                            {
                                switch (cellAlign[validateInfo.Id])
                                {
                                    case "left":
                                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                                        break;
                                    case "center":
                                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                        break;
                                    case "right":
                                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                                        break;
                                    default:
                                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                        break;
                                }
                            }
                            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                            headRow.Cells.Add(cell);
                            j++;
                        }
                    }
                    wordDataTable.Rows.Add(headRow);
                    i++;
                }
            }
            else
            {
                //空行，row为3
                for (int k = 0; k < 3; k++)
                {
                    headRow = new Row();
                    foreach (var item in itemHeads)
                    {
                        cell = new Cell();
                        cell.RowIndex = i;
                        cell.ColIndex = item.ColIndex;
                        cell.ColSpan = item.ColSpan;
                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        headRow.Cells.Add(cell);
                    }
                    wordDataTable.Rows.Add(headRow);
                    i++;
                }
            }
            // The footer layout depends on whether the table name contains this fixed text: a
            // three-cell footer whose last cell has ColSpan 1, or else the five-cell footer below.
            if (tb.Name.Contains("其他服务价格清单"))
            {
                headRow = new Row();
                cell = new Cell();
                cell.RowIndex = i;
                cell.ColIndex = 1;
                cell.ColSpan = 0;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                // The first footer cell numbers the row after the data rows: 2 data rows give "3",
                // and null or empty TabRows give "1" even though three blank rows were added.
                cell.OriginalValue = ((tb.TabRows != null ? tb.TabRows.Count() : 0) + 1).ToString();
                headRow.Cells.Add(cell);

                cell = new Cell();
                cell.RowIndex = i;
                cell.ColIndex = 2;
                cell.ColSpan = 0;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                cell.OriginalValue = "合计";
                headRow.Cells.Add(cell);

                cell = new Cell();
                cell.RowIndex = i;
                cell.ColIndex = 3;
                cell.ColSpan = 1;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                // A zero total prints as an empty cell rather than "0".
                cell.OriginalValue = zcze == 0 ? "" : zcze.ToString();
                headRow.Cells.Add(cell);

                wordDataTable.Rows.Add(headRow);
            }
            else
            {
                // The five-cell footer holds the row number, the total label, the zcze sum, a
                // second label and the jg sum, each in its own column.
                headRow = new Row();
                cell = new Cell();
                cell.RowIndex = i;
                cell.ColIndex = 1;
                cell.ColSpan = 0;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                cell.OriginalValue = ((tb.TabRows != null ? tb.TabRows.Count() : 0) + 1).ToString();
                headRow.Cells.Add(cell);

                cell = new Cell();
                cell.RowIndex = i;
                cell.ColIndex = 2;
                cell.ColSpan = 0;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                cell.OriginalValue = "合计";
                headRow.Cells.Add(cell);

                cell = new Cell();
                cell.RowIndex = i;
                cell.ColIndex = 3;
                cell.ColSpan = 0;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                cell.OriginalValue = zcze == 0 ? "" : zcze.ToString();
                headRow.Cells.Add(cell);

                cell = new Cell();
                cell.RowIndex = i;
                cell.ColIndex = 4;
                cell.ColSpan = 0;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                cell.OriginalValue = "评审报价：";
                headRow.Cells.Add(cell);

                cell = new Cell();
                cell.RowIndex = i;
                cell.ColIndex = 5;
                cell.ColSpan = 0;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                // jg also prints blank when zero; total_jg values 3 and 4 across two shown rows
                // give "7".
                cell.OriginalValue = jg == 0 ? "" : jg.ToString();
                headRow.Cells.Add(cell);
                wordDataTable.Rows.Add(headRow);
            }
            // The result holds the header, the data rows (or three blank rows) and exactly one
            // footer row, whose RowIndex is the value of i after the last body row.
            return wordDataTable;
        }
    }
}
