/*
 * Builds a WordDataTable for the table coded 项目人员汇总表. It looks up that table among the project
 * tables and its validation entry on the bidder file, and returns null if either is missing. Two
 * fixed header rows are laid out across eleven column positions. Then each entry in the table's
 * rows becomes one data row, with values converted by the type of their matching validation entry.
 * Validation can hide cells, and alignment comes from the column definitions tagged with markName.
 * When there are no rows, three blank rows shaped like the header cells are added instead.
 */
using FileVerification.Business;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FileVerification.WPF.Bid.ViewModel.Areas.JaltaLin.VmBuss
{
    /// <summary>
    /// 生成投标文件的业务类
    /// </summary>
    public partial class WordEditVmBuss_JaltaLin : WordeEditVmBussBase
    {
        #region 1投标文件模态框的关键字设置 			
        /// <summary>
        /// 项目人员汇总表
        /// </summary>
        public WordDataTable GetBiddersumRyhzTable(BidderFileInfo bidderFile, IList<ProjectTable> inputTableList, string markName)
        {
            // The project table is matched by its fixed Code. Without it there is nothing to
            // render, so the method returns null rather than an empty table, and callers must
            // handle null.
            ProjectTable tb = inputTableList.FirstOrDefault(p => p.Code == "项目人员汇总表");
            if (tb == null) return null;

            // A matching validation entry on the bidder file is also required. It only supplies
            // the optional mark override below, yet its absence still makes the whole method
            // return null.
            TableValidate tbValidate = bidderFile.TableValidateList.FirstOrDefault(x => x.Code == "项目人员汇总表");
            if (tbValidate == null) return null;
            WordDataTable wordDataTable = new WordDataTable();
            // The mark name defaults to the table's Name and is replaced by WordMark only when
            // that is non-empty. The markName parameter plays no part here; it is used only to
            // pick column styles further down.
            wordDataTable.MarkName = tb.Name;
            if (!string.IsNullOrEmpty(tbValidate.WordMark))
            {
                wordDataTable.MarkName = tbValidate.WordMark;
            }
            // rowIndex is 1-based and advances once per row added, so the first data row gets
            // index 3 after the two header rows.
            int rowIndex = 1;
            wordDataTable.TableName = tb.Name;
            // Eleven matches the number of cells collected in allCellArr: seven from the first
            // header row plus four from the second.
            wordDataTable.CellCount = 11;
            // allCellArr records the header cells whose ColIndex and ColSpan are reused to shape
            // the blank rows when there is no data.
            List<Cell> allCellArr = new List<Cell>();
            // 第一行标题
            int colIndex = 1;
            // First header row: seven single cells at columns 1 to 7, each centered both ways with
            // its own width, followed by one cell spanning two columns.
            Row row = new Row();
            Cell cell = new Cell();
            cell.RowIndex = rowIndex;
            cell.RowSpan = 1;
            cell.ColIndex = colIndex;
            cell.OriginalValue = "序号";
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.Width = 100;
            row.Cells.Add(cell);
            allCellArr.Add(cell);
            colIndex++;
            cell = new Cell();
            cell.RowIndex = rowIndex;
            cell.RowSpan = 1;
            cell.ColIndex = colIndex;
            cell.OriginalValue = "姓名";
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.Width = 150;
            row.Cells.Add(cell);
            allCellArr.Add(cell);
            colIndex++;
            cell = new Cell();
            cell.RowIndex = rowIndex;
            cell.RowSpan = 1;
            cell.ColIndex = colIndex;
            cell.OriginalValue = "担任职务";
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.Width = 100;
            row.Cells.Add(cell);
            allCellArr.Add(cell);
            colIndex++;
            cell = new Cell();
            cell.RowIndex = rowIndex;
            cell.RowSpan = 1;
            cell.ColIndex = colIndex;
            cell.OriginalValue = "职称";
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.Width = 100;
            row.Cells.Add(cell);
            allCellArr.Add(cell);
            colIndex++;
            cell = new Cell();
            cell.RowIndex = rowIndex;
            cell.RowSpan = 1;
            cell.ColIndex = colIndex;
            cell.OriginalValue = "序号";
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.Width = 100;
            row.Cells.Add(cell);
            allCellArr.Add(cell);
            colIndex++;
            cell = new Cell();
            cell.RowIndex = rowIndex;
            cell.RowSpan = 1;
            cell.ColIndex = colIndex;
            cell.OriginalValue = "姓名";
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.Width = 100;
            row.Cells.Add(cell);
            allCellArr.Add(cell);
            colIndex++;
            cell = new Cell();
            cell.RowIndex = rowIndex;
            cell.RowSpan = 1;
            cell.ColIndex = colIndex;
            cell.OriginalValue = "担任职务";
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.Width = 100;
            row.Cells.Add(cell);
            allCellArr.Add(cell);
            colIndex++;
            // This last first-row cell sets ColSpan 2 instead of RowSpan. It is added to the row
            // but not to allCellArr, so blank rows take their column positions only from the other
            // cells.
            cell = new Cell();
            cell.RowIndex = rowIndex;
            cell.ColIndex = colIndex;
            cell.ColSpan = 2;
            cell.OriginalValue = "备注";
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.Width = 200;
            row.Cells.Add(cell);
            // The first row is attached to the table only here, after all its cells are built;
            // rowIndex then moves to 2 for the second header row.
            wordDataTable.Rows.Add(row);
            rowIndex++;
            // 第二行标题
            colIndex = 8;
            // The second header row starts at column 8, continuing the numbering, so its four
            // cells take columns 8 to 11 and are all recorded in allCellArr.
            row = new Row();
            cell = new Cell();
            cell.RowIndex = rowIndex;
            cell.ColIndex = colIndex;
            cell.OriginalValue = "身份证号";
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.Width = 100;
            row.Cells.Add(cell);
            allCellArr.Add(cell);
            colIndex++;
            cell = new Cell();
            cell.RowIndex = rowIndex;
            cell.ColIndex = colIndex;
            cell.OriginalValue = "执业资格、证书编号";
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.Width = 100;
            row.Cells.Add(cell);
            allCellArr.Add(cell);
            colIndex++;
            cell = new Cell();
            cell.RowIndex = rowIndex;
            cell.ColIndex = colIndex;
            cell.OriginalValue = "执业资格、证书有效期";
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.Width = 200;
            row.Cells.Add(cell);
            allCellArr.Add(cell);
            colIndex++;
            cell = new Cell();
            cell.RowIndex = 1;
            cell.RowSpan = 1;
            cell.ColIndex = colIndex;
            cell.OriginalValue = "是否在职";
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.Width = 120;
            row.Cells.Add(cell);
            allCellArr.Add(cell);
            // After this row rowIndex is 3, where either the data rows or the blank rows begin.
            wordDataTable.Rows.Add(row);
            rowIndex++;

            #region 其它的行
            // 获取 ProjectSpecializedInfo 对应的表头
            var allTabColumns = tb.TabColumns.Where(x => x.WordMark == markName).ToArray();
            // 逐行填充
            if (tb.TabRows != null && tb.TabRows.Count > 0)
            {
                // Each entry in TabRows becomes one output row, and its own TabRows holds
                // key/value pairs of column keys and cell values.
                foreach (var itemRowRepeat in tb.TabRows)
                {
                    // colIndex restarts at 1 for every data row and only increases when a cell is
                    // actually emitted, so hidden values close up. For example, with three keyed
                    // values where the middle one is hidden, the emitted cells get ColIndex 1 and
                    // 2.
                    colIndex = 1;
                    row = new Row();
                    // Ordering by Key fixes the left-to-right order of the values in the row.
                    foreach (var column in itemRowRepeat.TabRows.OrderBy(p => p.Key))
                    {
                        var cellInfo = column.Value;
                        // The validation entry is matched on the cell value's Id. A value with no
                        // match, or whose IsShowInWordTable is exactly 否, produces no cell and no
                        // column slot.
                        var validateInfo = bidderFile.ValidateList.FirstOrDefault(v => v.Id == column.Value.Id);
                        if (validateInfo != null &&
                            validateInfo.IsShowInWordTable != "否")
                        {
                            cell = new Cell();
                            cell.RowIndex = rowIndex;
                            cell.ColIndex = colIndex;
                            // CheckBox类型的值要转换成“是”或者“否”
                            if (validateInfo.TypeInword == "复选框")
                            {
                                // Checkbox values become 是 when the text is true in any letter
                                // case or the tick mark √, and 否 for anything else, including
                                // null. They are centered here, but a column style applied below
                                // can still change that.
                                if (cellInfo.Value != null
                                && (cellInfo.Value.ToLower() == "true" || cellInfo.Value == "√"))
                                {
                                    cell.OriginalValue = YesOrNo.是.ToString();
                                }
                                else
                                {
                                    cell.OriginalValue = YesOrNo.否.ToString();
                                }
                                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                            }
                            else
                            {
                                // Date, yearmonth and time types, compared case-insensitively, are
                                // reformatted with Chinese year, month, day markers at day, month
                                // and minute precision. DateTime.TryParse uses the current
                                // culture, and text that fails to parse falls through to the raw
                                // value.
                                if (validateInfo.Type.ToLower() == "date"
                                && !string.IsNullOrEmpty(cellInfo.Value)
                                && DateTime.TryParse(cellInfo.Value, out DateTime oriDate))
                                {
                                    cell.OriginalValue = oriDate.ToString("yyyy年MM月dd日");
                                }
                                else if (validateInfo.Type.ToLower() == "yearmonth"
                                && !string.IsNullOrEmpty(cellInfo.Value)
                                && DateTime.TryParse(cellInfo.Value, out DateTime oriDate2))
                                {
                                    cell.OriginalValue = oriDate2.ToString("yyyy年MM月");
                                }
                                else if (validateInfo.Type.ToLower() == "time"
                                    && !string.IsNullOrEmpty(cellInfo.Value)
                                    && DateTime.TryParse(cellInfo.Value, out DateTime oriDate3))
                                {
                                    cell.OriginalValue = oriDate3.ToString("yyyy年MM月dd日HH时mm分");
                                }
                                else
                                {
                                    // Values of other types, and unparsable date text, are copied
                                    // unchanged, including null or empty strings.
                                    cell.OriginalValue = cellInfo.Value;
                                }
                            }
                            // 为该单元格设置样式
                            var alignment = allTabColumns.Where(x => x.Id == column.Key).Select(x => x.Style?.稿纸样式).FirstOrDefault();
                            // Alignment comes from the first column tagged with markName whose Id
                            // equals the value's key, via its 稿纸样式 text. Any unlisted text, or a
                            // missing column or style, leaves the alignment as it was.
                            switch (alignment)
                            {
                                case "左对齐":
                                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                                    break;
                                case "中间":
                                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                    break;
                                case "右对齐":
                                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                                    break;
                                default:
                                    break;
                            }

                            // Identity cells are always centered, and this check runs after the
                            // column style so it takes precedence over it.
                            if (validateInfo != null && (validateInfo.Identity == "true"))
                            {
                                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                            }
                            row.Cells.Add(cell);
                            colIndex++;
                        }
                    }
                    // A row is added even if every value in it was hidden, which yields a row with
                    // no cells.
                    wordDataTable.Rows.Add(row);
                    rowIndex++;
                }
            }
            else
            {
                // 其它情况时，填充空白模板
                for (int r = 0; r < 3; r++)
                {
                    // With no data rows, three placeholder rows are created. Each has one empty
                    // cell per recorded header cell, at the same ColIndex and ColSpan, covering
                    // columns 1 to 11 and left-aligned.
                    row = new Row();
                    foreach (var item in allCellArr)
                    {
                        cell = new Cell();
                        cell.RowIndex = rowIndex;
                        cell.ColIndex = item.ColIndex;
                        cell.ColSpan = item.ColSpan;
                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        row.Cells.Add(cell);
                    }
                    wordDataTable.Rows.Add(row);
                    rowIndex++;
                }
            }
            #endregion

            // The result holds the two header rows followed by either the data rows or the three
            // blank rows.
            return wordDataTable;
        }
        #endregion

    }
}
