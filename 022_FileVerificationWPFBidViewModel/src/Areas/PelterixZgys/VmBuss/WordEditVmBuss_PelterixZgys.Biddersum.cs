/*
 * Builds one bidder's personnel-summary table for a Word document. It first finds the project
 * table with a fixed code and the bidder's matching validation entry, then emits a fixed two-row
 * header. After that it adds either one body row per stored data row or three blank template rows.
 * Header cells that map to one column each are gathered in allCells so the blank rows can reuse
 * their column positions and spans. Each data cell's text and alignment come from three sources:
 * the row's column values, the bidder's ValidateList entry for that column code, and the column's
 * stored 稿纸样式 option.
 */
namespace FileVerification.WPF.Bid.ViewModel.Areas.PelterixZgys.VmBuss
{
    using FileVerification.Common;
    using FileVerification.Model;
    using FileVerification.WPF.ViewModelBase.Buss;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Runtime.CompilerServices;

    public partial class WordEditVmBuss_PelterixZgys : WordeEditVmBussBase
    {
        /// <summary>
        /// Returns null when the project table or the bidder's validation entry for it is absent,
        /// so callers must handle null. Otherwise the result holds the two header rows followed by
        /// either the data rows or three blank rows.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FileVerification.Model.WordDataTable GetBiddersumRyhzTable(FileVerification.Model.BidderFileInfo bidderFile, IList<FileVerification.Model.ProjectTable> inputTableList, string markName)
        {
            // FirstOrDefault takes only the first project table with this code, so any later
            // duplicates are ignored.
            var tb = inputTableList.FirstOrDefault<FileVerification.Model.ProjectTable>(p => (p.Code == "ApFzxIndex8")); //人员汇总

            if (tb == null)
            {
                return null;
            }
            // The bidder's entry must share the table's Code. Without it nothing is produced, even
            // though the project table exists.
            var bidderFileTableInfo = bidderFile.TableValidateList.FirstOrDefault(p => p.Code == tb.Code);
            if (bidderFileTableInfo == null)
            {
                return null;
            }
            var wordTable = new FileVerification.Model.WordDataTable();
            wordTable.MarkName = tb.Name;
            // MarkName starts as the table name and is replaced only by a non-empty WordMark, so a
            // null or empty WordMark keeps the table name.
            if (!string.IsNullOrEmpty(bidderFileTableInfo.WordMark))
            {
                wordTable.MarkName = bidderFileTableInfo.WordMark;
            }

            int rowIndex = 1;
            wordTable.TableName = tb.Name;
            // 11 is the seven single header columns (1 to 7) plus the four second-row columns (8
            // to 11), the same number of entries allCells ends up holding.
            wordTable.CellCount = 11;
            // allCells collects the header cells that the blank-row fallback at the end copies
            // column positions and spans from.
            var allCells = new List<Cell>();
            var colIndex = 1;
            var tempRow = new Row();

            var tempCell = new Cell();

            tempCell.RowIndex = rowIndex;
            tempCell.RowSpan = 1;
            tempCell.ColIndex = colIndex;
            tempCell.OriginalValue = "序号";
            tempCell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            tempCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            tempCell.Style.Width = 100;
            tempRow.Cells.Add(tempCell);
            allCells.Add(tempCell);
            colIndex++;

            tempCell = new Cell();

            tempCell.RowIndex = rowIndex;
            tempCell.RowSpan = 1;
            tempCell.ColIndex = colIndex;
            tempCell.OriginalValue = "类别"; tempCell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            tempCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            tempCell.Style.Width = 150;
            tempRow.Cells.Add(tempCell);
            allCells.Add(tempCell);
            colIndex++;

            tempCell = new Cell();

            tempCell.RowIndex = rowIndex;
            tempCell.RowSpan = 1;
            tempCell.ColIndex = colIndex;
            tempCell.OriginalValue = "姓名";
            tempCell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            tempCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            tempCell.Style.Width = 100;
            tempRow.Cells.Add(tempCell);
            allCells.Add(tempCell);
            colIndex++;

            tempCell = new Cell();
            tempCell.RowIndex = rowIndex;
            tempCell.RowSpan = 1;
            tempCell.ColIndex = colIndex;
            tempCell.OriginalValue = "职称";
            tempCell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            tempCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            tempCell.Style.Width = 100;
            tempRow.Cells.Add(tempCell);
            allCells.Add(tempCell);
            colIndex++;

            tempCell = new Cell();

            tempCell.RowIndex = rowIndex;
            tempCell.RowSpan = 1;
            tempCell.ColIndex = colIndex;
            tempCell.OriginalValue = "是否业绩";
            tempCell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            tempCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            tempCell.Style.Width = 100;
            tempRow.Cells.Add(tempCell);
            allCells.Add(tempCell);
            colIndex++;

            tempCell = new Cell();

            tempCell.RowIndex = rowIndex;
            tempCell.RowSpan = 1;
            tempCell.ColIndex = colIndex;
            tempCell.OriginalValue = "学历";
            tempCell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            tempCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            tempCell.Style.Width = 100;
            tempRow.Cells.Add(tempCell);
            allCells.Add(tempCell);
            colIndex++;

            tempCell = new Cell();

            tempCell.RowIndex = rowIndex;
            tempCell.RowSpan = 1;
            tempCell.ColIndex = colIndex;
            tempCell.OriginalValue = "本单位工作年限";
            tempCell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            tempCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            tempCell.Style.Width = 100;
            tempRow.Cells.Add(tempCell);
            allCells.Add(tempCell);
            colIndex++;

            // This column-8 cell spans two columns and is added only to the row, not to allCells,
            // so the fallback rows take columns 8 onward from the second-row cells instead.
            tempCell = new Cell();

            tempCell.RowIndex = rowIndex;
            tempCell.ColIndex = colIndex;
            tempCell.ColSpan = 2;
            tempCell.OriginalValue = "拟派本工程岗位";
            tempCell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            tempCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            tempCell.Style.Width = 200;
            tempRow.Cells.Add(tempCell);

            wordTable.Rows.Add(tempRow);

            rowIndex++;
            // The second header row starts at column 8, right after the seven first-row columns;
            // columns 1 to 7 get no cells in this row.
            colIndex = 8;
            tempRow = new Row();

            tempCell = new Cell();

            tempCell.RowIndex = rowIndex;
            tempCell.ColIndex = colIndex;
            tempCell.OriginalValue = "管理岗位";
            tempCell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            tempCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            tempCell.Style.Width = 100;
            tempRow.Cells.Add(tempCell);
            allCells.Add(tempCell);
            colIndex++;

            tempCell = new Cell();

            tempCell.RowIndex = rowIndex;
            tempCell.ColIndex = colIndex;
            tempCell.OriginalValue = "职责";
            tempCell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            tempCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            tempCell.Style.Width = 100;
            tempRow.Cells.Add(tempCell);
            allCells.Add(tempCell);
            colIndex++;

            tempCell = new Cell();

            tempCell.RowIndex = rowIndex;
            tempCell.ColIndex = colIndex;
            tempCell.OriginalValue = "专业";
            tempCell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            tempCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            tempCell.Style.Width = 200;
            tempRow.Cells.Add(tempCell);
            allCells.Add(tempCell);
            colIndex++;

            // This last second-row cell sits at column 11 and is also added to allCells, bringing
            // it to 11 entries.
            tempCell = new Cell();

            tempCell.RowIndex = 1;
            tempCell.RowSpan = 1;
            tempCell.ColIndex = colIndex;
            tempCell.OriginalValue = "姓名";
            tempCell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            tempCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            tempCell.Style.Width = 120;
            tempRow.Cells.Add(tempCell);
            allCells.Add(tempCell);
            wordTable.Rows.Add(tempRow);

            rowIndex++;

            // allTabColumns leaves out the two LbfScXmjl codes and is used only to look up a
            // column's style option, so cells for those codes never get option-based alignment.
            var allTabColumns = tb.TabColumns.Where<ProjectSpecializedInfo>(p => ((p.Code != "LbfScXmjl") && (p.Code != "LbfScXmjlName"))).ToArray<ProjectSpecializedInfo>();
            // When there is at least one stored row, the body mirrors the data and the method
            // returns here. Null or empty TabRows fall through to the blank-row template.
            if ((tb.TabRows != null) && (tb.TabRows.Count > 0))
            {
                foreach (ProjectSpecializedRowInfo info2 in tb.TabRows)
                {
                    // colIndex restarts at 1 for each row and rises only when a cell is emitted,
                    // so skipped columns leave no gap. For example, if the second of three columns
                    // is hidden, the third value lands in column 2.
                    colIndex = 1;
                    tempRow = new Row();
                    // Cells are placed in ascending SortIndex order, so 2 comes before 10.
                    foreach (KeyValuePair<string, ProjectSpecializedInfo> column in from p in info2.TabRows
                                                                                    orderby p.Value.SortIndex
                                                                                    select p)
                    {
                        var cellInfo = column.Value;
                        // A column is emitted only when ValidateList has an entry whose Id equals
                        // the column's Code and its IsShowInWordTable is not "否". Without such an
                        // entry the value is dropped from the row.
                        ValidateInfo validateInfo = bidderFile.ValidateList.FirstOrDefault<ValidateInfo>(v => (v.Id == cellInfo.Code));
                        if (((validateInfo != null) && !(validateInfo.IsShowInWordTable == "否")))
                        {
                            tempCell = new Cell();

                            tempCell.RowIndex = rowIndex;
                            tempCell.ColIndex = colIndex;
                            string option;
                            // For bool columns, "true" in any letter case or "是" becomes 是, and
                            // every other value, including null, becomes 否. These cells start
                            // centered, but the style option below can still override that.
                            if (validateInfo.TypeInword == "bool")
                            {
                                if (cellInfo.Value != null)
                                {
                                    if ((cellInfo.Value.ToLower() == "true") || (cellInfo.Value == "是"))
                                    {
                                        tempCell.OriginalValue = YesOrNo.是.ToString();
                                    }
                                    else
                                    {
                                        tempCell.OriginalValue = YesOrNo.否.ToString();
                                    }
                                }
                                else
                                {
                                    tempCell.OriginalValue = YesOrNo.否.ToString();
                                }
                                tempCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                            }
                            else
                            {
                                DateTime time;
                                // The type names year, month and date are matched
                                // case-insensitively, and the value is reformatted only when
                                // DateTime.TryParse accepts it under the current culture. Empty or
                                // unparsable values, and every other type, keep the stored text
                                // unchanged.
                                if ((validateInfo.Type.ToLower() == "year") && !string.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out time))
                                {
                                    tempCell.OriginalValue = time.ToString("yyyy");
                                }
                                else if ((validateInfo.Type.ToLower() == "month") && !string.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out time))
                                {
                                    tempCell.OriginalValue = time.ToString("yyyy-MM");
                                }
                                else if ((validateInfo.Type.ToLower() == "date") && !string.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out time))
                                {
                                    tempCell.OriginalValue = time.ToString("yyyy-MM-dd");
                                }
                                else
                                {
                                    tempCell.OriginalValue = cellInfo.Value;
                                }
                            }
                            // The option is the 稿纸样式 of the first allTabColumns entry with the
                            // same Identity, or null when none matches.
                            option = (from p in allTabColumns.Where<ProjectSpecializedInfo>(c => c.Identity == column.Value.Identity) select p.Style.稿纸样式).FirstOrDefault<string>();
                            // Only 左对齐, 居中 and 右对齐 change alignment. Null or any other value keeps
                            // what was set before: centered for bool cells, otherwise the Cell's
                            // own default.
                            if (!(option == "左对齐"))
                            {
                                if (option == "居中")
                                {
                                    tempCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                }
                                else if (option == "右对齐")
                                {
                                    tempCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                                }
                            }
                            else
                            {
                                tempCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                            }
                            // This check runs after the option handling, so the LbfScXmjlName
                            // identity always ends up centered whatever its option says.
                            if (((validateInfo != null) && (validateInfo.Identity == "LbfScXmjlName")))
                            {
                                tempCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                            }
                            tempRow.Cells.Add(tempCell);
                            colIndex++;
                        }
                    }
                    // The row is added even when none of its columns qualified, so a data row can
                    // appear with no cells.
                    wordTable.Rows.Add(tempRow);
                    rowIndex++;
                }
                return wordTable;
            }
            // In the fallback, each of the three rows gets one empty cell per allCells entry,
            // left-aligned and vertically centered. This lines the rows up under columns 1 to 11
            // with no text.
            for (int i = 0; i < 3; i++)
            {
                tempRow = new Row();
                foreach (Cell cell in allCells)
                {
                    tempCell = new Cell();

                    tempCell.RowIndex = rowIndex;
                    // The column position and span are copied from the header cell, while RowIndex
                    // follows the running counter, so the first blank row is row 3.
                    tempCell.ColIndex = cell.ColIndex;
                    tempCell.ColSpan = cell.ColSpan;
                    tempCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                    tempCell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    tempRow.Cells.Add(tempCell);
                }
                wordTable.Rows.Add(tempRow);
                rowIndex++;
            }
            return wordTable;
        }
    }
}
