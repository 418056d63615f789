/*
 * Turns a project table's rows, filtered and formatted by a bidder file's validation settings,
 * into WordDataTable models for a Word export. GetVerticalTable lays each data row out as its own
 * two-column label/value table, while GetTbghfl builds one grid with a two-level header and one
 * body row per data row. Both use the validation list to decide which columns appear, and both
 * format values the same way: radio values become yes/no, three date types get their own patterns,
 * and other values pass through unchanged. When the source table has no rows, both return blank
 * placeholder content in place of data. The two methods share no state and can be called in any
 * order.
 */
using FileVerification.Business;
using FileVerification.Common;
using FileVerification.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace FileVerification.WPF.Bid.ViewModel.Areas.Welvovio.VmBuss
{
    public partial class WordEditVmBuss_Welvovio : WPF.ViewModelBase.Buss.WordeEditVmBussBase
    {
        /// <summary>
        /// Returns one vertical table per data row, or a single blank one when there are none. Each
        /// shown column becomes a row whose first cell is the column name (width 100) and whose
        /// second cell is the row's value (width 300).
        /// </summary>
        public List<WordDataTable> GetVerticalTable(BidderFileInfo bidderFile, ProjectTable tb)
        {
            var retList = new List<WordDataTable>();
            // More than one data row means each table needs its own bookmark. With three rows and
            // bookmark B, the mark names become B_ plus each row's RowId. With exactly one row,
            // the plain bookmark is used.
            var isDynamicRows = tb.TabRows != null && tb.TabRows.Count > 1;
            // One column name is always excluded. Ordering by ColumnId fixes the top-to-bottom
            // order of the label/value rows.
            var columns = tb.TabColumns.Where(m => m.Name != "投标人主体资格文件").OrderBy(x => x.ColumnId).ToList();
            // A null or empty row list falls through to the blank-template branch below. That
            // branch still yields exactly one table.
            if (tb.TabRows != null && tb.TabRows.Count > 0)
            {
                foreach (var itemRow in tb.TabRows)
                {
                    var retTable = new WordDataTable();
                    // Every vertical table has exactly two columns, label and value.
                    retTable.CellCount = 2;
                    retTable.TableName = tb.Bookmark;
                    retTable.MarkName = isDynamicRows ? tb.Bookmark + "_" + itemRow.RowId : tb.Bookmark;
                    retTable.IsDynamicTable = true;
                    // id advances only for columns that are actually shown, so hidden columns
                    // leave no gaps. For example, with columns A shown, B hidden and C shown, A
                    // lands in row 1 and C in row 2.
                    int id = 1;
                    foreach (var column in columns)
                    {
                        // Only the first matching validation entry counts. A column with no entry
                        // is left out of the table entirely.
                        var validItem = bidderFile.ValidateList.FirstOrDefault(m => m.ColumnsId == column.Id);
                        if (validItem != null && validItem.IsShowInWordTable != "false")
                        {
                            var row = new Row();
                            var wfirstcell = new Cell();
                            wfirstcell.RowIndex = id;
                            wfirstcell.ColIndex = 1;
                            wfirstcell.Style.Width = 100;
                            wfirstcell.OriginalValue = column.Name;
                            row.Cells.Add(wfirstcell);

                            var wsecondcell = new Cell();
                            wsecondcell.RowIndex = id;
                            wsecondcell.ColIndex = 2;

                            wsecondcell.Style.Width = 300;

                            // 获取导出到Word中的内容
                            var cellInfo = itemRow.TabRows[column.Id];
                            //单选/光标位移是/否
                            if (validItem.TypeInword == "maskRadio")
                            {
                                // The maskRadio check runs before any Type check, so a radio
                                // column is never date-formatted. "true" in any case, or the
                                // literal yes text, gives Yes; null and every other value give No.
                                if (cellInfo.Value != null && (cellInfo.Value.ToLower() == "true" || cellInfo.Value == "是"))
                                {
                                    wsecondcell.OriginalValue = YesOrNo.是.ToString();
                                }
                                else
                                {
                                    wsecondcell.OriginalValue = YesOrNo.否.ToString();
                                }
                            }
                            else if (validItem.Type.ToLower() == "datetime-local" && !string.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out DateTime timeLocal))
                            {
                                // This pattern does not zero-pad the month, day or hour, unlike
                                // the "datetime" branch below. Parsing uses DateTime.TryParse, so
                                // the current culture decides which inputs are accepted.
                                wsecondcell.OriginalValue = timeLocal.ToString("yyyy/M/d H:mm:ss");
                            }
                            else if (validItem.Type.ToLower() == "datetime" && !string.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out DateTime timeDateTime))
                            {
                                // This pattern zero-pads every part and uses a 24-hour clock.
                                wsecondcell.OriginalValue = timeDateTime.ToString("yyyy/MM/dd HH:mm:ss");
                            }
                            else if (validItem.Type.ToLower() == "date" && !string.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out DateTime timeDate))
                            {
                                // Date-only output without zero padding; any time part of the
                                // parsed value is dropped.
                                wsecondcell.OriginalValue = timeDate.ToString("yyyy/M/d");
                            }
                            else
                            {
                                // This branch is reached for plain types, and also for date types
                                // whose value is empty or fails to parse. In those cases the raw
                                // text, possibly null, is written unchanged.
                                wsecondcell.OriginalValue = cellInfo.Value;
                            }

                            // An Identity column is always centred, overriding the column's own
                            // alignment setting.
                            if (validItem.Identity == "true")
                                wsecondcell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                            else
                            {
                                // The three recognised labels map to left, centre and right. A
                                // null or unrecognised label falls to centre.
                                switch (column.WordHorizontalAlignment)
                                {
                                    case "左对齐":
                                        wsecondcell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                                        break;
                                    case "居中对齐":
                                        wsecondcell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                        break;
                                    case "右对齐":
                                        wsecondcell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                                        break;
                                    default:
                                        wsecondcell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                        break;
                                }
                            } 
                            // The value cell is always vertically centred, whatever its horizontal
                            // alignment.
                            wsecondcell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;

                            row.Cells.Add(wsecondcell);
                            retTable.Rows.Add(row);
                            id++;
                        }
                    }
                    // A table is added even when no column passed the filter, in which case it has
                    // no rows.
                    retList.Add(retTable);
                }
            }
            else
            {
                // With no data rows, a single table is built under the plain bookmark. It keeps
                // the same labels and alignment rules but has empty values.
                var retTable = new WordDataTable();
                retTable.CellCount = 2;
                retTable.TableName = tb.Bookmark;
                retTable.MarkName = tb.Bookmark;
                retTable.IsDynamicTable = true;
                int id = 1;
                foreach (var column in columns)
                {
                    var validItem = bidderFile.ValidateList.FirstOrDefault(m => m.ColumnsId == column.Id);
                    if (validItem != null && validItem.IsShowInWordTable != "false")
                    {
                        var row = new Row();
                        var wfirstcell = new Cell();
                        wfirstcell.RowIndex = id;
                        wfirstcell.ColIndex = 1;
                        wfirstcell.Style.Width = 100;
                        wfirstcell.OriginalValue = column.Name;
                        row.Cells.Add(wfirstcell);

                        var wsecondcell = new Cell();
                        wsecondcell.RowIndex = id;
                        wsecondcell.ColIndex = 2;

                        wsecondcell.Style.Width = 300;
                        // Blank value cells leave the table ready to be filled in by hand.
                        wsecondcell.OriginalValue = "";

                        if (validItem.Identity == "true")
                            wsecondcell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                        else
                        {
                            switch (column.WordHorizontalAlignment)
                            {
                                case "左对齐":
                                    wsecondcell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                                    break;
                                case "居中对齐":
                                    wsecondcell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                    break;
                                case "右对齐":
                                    wsecondcell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                                    break;
                                default:
                                    wsecondcell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                    break;
                            }
                        }
                        wsecondcell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;

                        row.Cells.Add(wsecondcell);
                        retTable.Rows.Add(row);
                        id++;
                    }
                }
                retList.Add(retTable);
            }
            return retList;

        }



        /// <summary>
        /// Builds one horizontal table. It has a two-row header, then either one body row per data
        /// row or three blank rows. The header's leaf columns set the maximum number of value cells
        /// per body row.
        /// </summary>
        public WordDataTable GetTbghfl(BidderFileInfo prjFile, ProjectTable tb)
        {

            var wordTable = new WordDataTable();

            wordTable.TableName = "";
            wordTable.MarkName = "";

            // If any of these identifiers appears in the project info list, two extra columns are
            // added to the header.
            var hasRepeatItems = prjFile.ProjectInfoList.Any(x =>
                x.Id == "Bidder" ||
                x.Id == "XYCode" ||
                x.Id == "frdbName" || //法定代表人名称
                x.Id == "frdbsfz" || //法定代表人身份证
                x.Id == "fdzs" ||
                x.Id == "fdrxb" ||
                x.Id == "fdrnl" ||
                x.Id == "fdrzw"
            );
            // CellCount matches the number of leaf header cells built below, 5 or 7.
            wordTable.CellCount = hasRepeatItems ? 7 : 5;


            // 表头
            Row wordRow1 = new Row();
            wordTable.Rows.Add(wordRow1);
            Row wordRow2 = new Row();
            wordTable.Rows.Add(wordRow2);

            Cell wordCell = new Cell();
            // This list holds only the leaf header cells, meaning those that sit directly above
            // body cells. The body loop uses it to limit columns, and the blank-row branch uses it
            // to lay out cells.
            List<Cell> headetTableCells = new List<Cell>();
            int i = 1;


            wordCell = new Cell();
            wordCell.RowIndex = 1;
            wordCell.RowSpan = 1;
            wordCell.ColIndex = i++;
            wordCell.OriginalValue = "序号";
            wordCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            wordCell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            wordCell.Style.Width = 50;
            wordRow1.Cells.Add(wordCell);
            headetTableCells.Add(wordCell);

            wordCell = new Cell();
            wordCell.RowIndex = 1;
            wordCell.RowSpan = 1;
            wordCell.ColIndex = i++;
            wordCell.OriginalValue = "子系统名称";
            wordCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            wordCell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            wordCell.Style.Width = 120;
            wordRow1.Cells.Add(wordCell);
            headetTableCells.Add(wordCell);

            wordCell = new Cell();
            wordCell.RowIndex = 1;
            wordCell.RowSpan = 1;
            wordCell.ColIndex = i++;
            wordCell.OriginalValue = "制造厂商名称";
            wordCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            wordCell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            wordCell.Style.Width = 150;
            wordRow1.Cells.Add(wordCell);
            headetTableCells.Add(wordCell);

            // The group cell takes column 4 without advancing i, so the two sub-headers in row 2
            // can also start at column 4. It is never added to the leaf list.
            wordCell = new Cell();
            wordCell.RowIndex = 1;
            wordCell.ColIndex = i;
            wordCell.ColSpan = 1;
            wordCell.OriginalValue = "原证书";
            wordCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            wordCell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            wordRow1.Cells.Add(wordCell);

            // The two sub-headers consume columns 4 and 5 under the group cell in row 1.
            wordCell = new Cell();
            wordCell.RowIndex = 2;
            wordCell.ColIndex = i++;
            wordCell.OriginalValue = "证书编号";
            wordCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            wordCell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            wordCell.Style.Width = 100;
            wordRow2.Cells.Add(wordCell);
            headetTableCells.Add(wordCell);

            wordCell = new Cell();
            wordCell.RowIndex = 2;
            wordCell.ColIndex = i++;
            wordCell.OriginalValue = "有效期";
            wordCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            wordCell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            wordCell.Style.Width = 100;
            wordRow2.Cells.Add(wordCell);
            headetTableCells.Add(wordCell);

            // The optional columns go into header row 1 at columns 6 and 7, after the grouped
            // pair.
            if (hasRepeatItems)
            {
                wordCell = new Cell();
                wordCell.RowIndex = 1;
                wordCell.RowSpan = 1;
                wordCell.ColIndex = i++;
                wordCell.OriginalValue = "投标人名称";
                wordCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                wordCell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                wordCell.Style.Width = 110;
                wordRow1.Cells.Add(wordCell);
                headetTableCells.Add(wordCell);

                wordCell = new Cell();
                wordCell.RowIndex = 1;
                wordCell.RowSpan = 1;
                wordCell.ColIndex = i++;
                wordCell.OriginalValue = "统一社会信用代码";
                wordCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                wordCell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                wordCell.Style.Width = 110;
                wordRow1.Cells.Add(wordCell);
                headetTableCells.Add(wordCell);
            }

            // 内容
            int idx = 1;
            // Body rows start at 3 because rows 1 and 2 are the header.
            int rowIdx = 3;

            if (tb != null && tb.TabRows != null && tb.TabRows.Count > 0)
            {
                foreach (var rowInfo in tb.TabRows)
                {
                    // Column numbering restarts at 1 for each data row.
                    idx = 1;
                    Row wordRow = new Row();

                    // Entries are taken in the collection's enumeration order, not sorted by
                    // ColumnId. Each value is placed by its count among the shown entries rather
                    // than by its column id.
                    foreach (var item in rowInfo.TabRows)
                    {
                        var cellInfo = item.Value;
                        // The lookup is by the cell's ColumnId; a value with no validation entry
                        // is skipped without using up a column.
                        var validItem = prjFile.ValidateList.FirstOrDefault(m => m.ColumnsId == cellInfo.ColumnId);

                        if (validItem != null && validItem.IsShowInWordTable != "false")
                        {
                            // Once idx passes the last leaf column, idx stops advancing, so every
                            // remaining value in the row is dropped. With 5 leaf columns, the
                            // sixth shown value and everything after it are skipped.
                            if (!headetTableCells.Any(c => c.ColIndex == idx))
                                continue;
                            wordCell = new Cell();
                            wordCell.RowIndex = rowIdx;
                            wordCell.ColIndex = idx;

                            //单选/光标位移是/否
                            if (validItem.TypeInword == "maskRadio")
                            {
                                if (cellInfo.Value != null && (cellInfo.Value.ToLower() == "true" || cellInfo.Value == "是"))
                                {
                                    wordCell.OriginalValue = YesOrNo.是.ToString();
                                }
                                else
                                {
                                    wordCell.OriginalValue = YesOrNo.否.ToString();
                                }
                            }
                            else if (validItem.Type.ToLower() == "datetime-local" && !string.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out DateTime timeLocal))
                            {
                                wordCell.OriginalValue = timeLocal.ToString("yyyy/M/d H:mm:ss");
                            }
                            else if (validItem.Type.ToLower() == "datetime" && !string.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out DateTime timeDateTime))
                            {
                                wordCell.OriginalValue = timeDateTime.ToString("yyyy/MM/dd HH:mm:ss");
                            }
                            else if (validItem.Type.ToLower() == "date" && !string.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out DateTime timeDate))
                            {
                                wordCell.OriginalValue = timeDate.ToString("yyyy/M/d");
                            }
                            else
                            {
                                wordCell.OriginalValue = cellInfo.Value;
                            }

                            // Body alignment here depends only on Identity: centred if set,
                            // otherwise left. The column's alignment setting is not consulted.
                            if (validItem.Identity == "true")
                                wordCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                            else
                                wordCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;


                            wordCell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                            wordRow.Cells.Add(wordCell);
                            idx++;
                        }
                    }
                    // The row is added even if it ended up with no cells, and rowIdx advances for
                    // every data row.
                    wordTable.Rows.Add(wordRow);
                    rowIdx++;
                }
            }
            else
            {

                // With no source rows, three blank rows are emitted, each with one empty cell per
                // leaf header column.
                for (var j = 0; j < 3; j++)
                {
                    Row wordRow = new Row();
                    headetTableCells.ForEach(m =>
                    {
                        wordCell = new Cell();
                        wordCell.RowIndex = rowIdx;
                        // Copying the header's ColIndex and ColSpan keeps each blank cell aligned
                        // under its header column.
                        wordCell.ColIndex = m.ColIndex;
                        wordCell.ColSpan = m.ColSpan;
                        wordCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                        wordCell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        wordRow.Cells.Add(wordCell);
                    });

                    wordTable.Rows.Add(wordRow);
                    rowIdx++;
                }
            }

            return wordTable;


        }

    }
}
