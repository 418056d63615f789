/*
 * Builds a WordDataTable for a Word bookmark from a project's filled-in tables. Two header rows
 * come first: ten single-column cells cover columns 1 to 10, and one group header spans part of
 * the row above row 2. Those ten cells are kept as a column template. If the "起数金额" table is
 * missing, the header-only table is returned. Otherwise data rows come from the "项目支出预算数表" table,
 * filtered and formatted through the project file's ValidateList, or three empty template rows are
 * added when that table has no rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.Common;

namespace FileVerification.WPF.Bid.ViewModel.Areas.JaltaLin.VmBuss {
    public partial class WordEditVmBuss_JaltaLin : WordeEditVmBussBase {
        /// <summary>
        /// NoInlining keeps the JIT from inlining this method, so it always runs in its own stack
        /// frame.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public WordDataTable GetBidderCymdSituationOld(BidderFileInfo prjFile, List<ProjectTable> inputTableList, BidderFileInfo bidFile, string markName) {

            // The same markName becomes both the table's MarkName and its TableName.
            string TableName_markName = markName;//获取插入Word时通知书的书签名
            string bookMark = markName; //Word插入书签
            #region  建立WordTable
            //本方法为Word中的数据转换为WordDataTable形式，新建WordDataTable对象
            WordDataTable SourceTable = new WordDataTable();
            //设置该统计表的书签名
            SourceTable.MarkName = TableName_markName;
            //设置表的题注号
            SourceTable.TableName = TableName_markName;
            //设置表的总列数
            SourceTable.CellCount = 10;
            //建立名标行
            Row row1 = new Row();
            // Rows are appended in order, so the two header rows always take positions 1 and 2,
            // and data rows start at RowIndex 3.
            SourceTable.Rows.Add(row1);
            //建立名标行
            Row row2 = new Row();
            SourceTable.Rows.Add(row2);
            //建立一行(单元格集合)
            Cell cell = new Cell();

            #region 第一行
            // Collects every cell that owns a single column, from either header row, in column
            // order; the group header spanning three columns is left out. With ten entries it
            // matches CellCount, and it is the template for the blank rows built at the end.
            List<Cell> secondRowCells = new List<Cell>();
            // colIndex is 1-based and is advanced by the post-increment after each single-column
            // cell is placed.
            int colIndex = 1;
            cell = new Cell()
            {
                RowIndex = 1,
                RowSpan = 1,
                ColIndex = colIndex++,
                OriginalValue = "项目名称", //单元格默认值
                Style = { HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter, VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter, Width = 200 }
            }; //设置单元格样式,水平居中
            row1.Cells.Add(cell);
            secondRowCells.Add(cell);

            cell = new Cell()
            {
                RowIndex = 1,
                RowSpan = 1,
                ColIndex = colIndex++,
                OriginalValue = "预算名称", //单元格默认值
                Style = { HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter, VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter, Width = 150 }
            }; //设置单元格样式,水平居中
            row1.Cells.Add(cell);
            secondRowCells.Add(cell);

            cell = new Cell()
            {
                RowIndex = 1,
                RowSpan = 1,
                ColIndex = colIndex++,
                OriginalValue = "经济分类科目",
                Style = { HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter, VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter, Width = 150 }
            };
            row1.Cells.Add(cell);
            secondRowCells.Add(cell);

            cell = new Cell()
            {
                RowIndex = 1,
                RowSpan = 1,
                ColIndex = colIndex++,
                OriginalValue = "单位名称",
                Style = { HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter, VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter, Width = 200 }
            };
            row1.Cells.Add(cell);
            secondRowCells.Add(cell);

            cell = new Cell()
            {
                RowIndex = 1,
                RowSpan = 1,
                ColIndex = colIndex++,
                OriginalValue = "首财库集中支付（部门结算方式）",
                Style = { HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter, VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter, Width = 140 }
            };
            row1.Cells.Add(cell);
            secondRowCells.Add(cell);

            // colIndex is not incremented here. After the five cells above it is 6, so this group
            // header starts at column 6, and the row 2 cells that follow take columns 6, 7, 8 and
            // 9.
            cell = new Cell()
            {
                RowIndex = 1,
                ColIndex = colIndex,
                ColSpan = 3,
                OriginalValue = "资金明细情况",
                Style = { HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter, VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter, Width = 140 }
            };
            row1.Cells.Add(cell);

            // Row 2 cells have no RowSpan set and sit under the group header; only these four go
            // into row2.
            cell = new Cell()
            {
                RowIndex = 2,
                ColIndex = colIndex++,
                OriginalValue = "拟安排金额(万元)",
                Style = { HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter, VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter, Width = 100 }
            };
            row2.Cells.Add(cell);
            secondRowCells.Add(cell);

            cell = new Cell()
            {
                RowIndex = 2,
                ColIndex = colIndex++,
                OriginalValue = "套数 (套)",
                Style = { HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter, VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter, Width = 100 }
            };
            row2.Cells.Add(cell);
            secondRowCells.Add(cell);

            cell = new Cell()
            {
                RowIndex = 2,
                ColIndex = colIndex++,
                OriginalValue = "面积 (㎡)",
                Style = { HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter, VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter, Width = 150 }
            };
            row2.Cells.Add(cell);
            secondRowCells.Add(cell);

            cell = new Cell()
            {
                RowIndex = 2,
                ColIndex = colIndex++,
                OriginalValue = "由领导干部安排的资金是否与今年采购预算中列明的项目名称拟安排金额相一致",
                Style = { HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter, VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter, Width = 100 }
            };
            row2.Cells.Add(cell);
            secondRowCells.Add(cell);

            // Back in row 1, colIndex is now 10, so "原因" is the last column, matching CellCount.
            cell = new Cell()
            {
                RowIndex = 1,
                RowSpan = 1,
                ColIndex = colIndex++,
                OriginalValue = "原因",
                Style = { HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter, VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter, Width = 120 }
            };
            row1.Cells.Add(cell);
            secondRowCells.Add(cell);
            #endregion

            #region  第二行
            //【2】获得项目录入的表格数据，使用linq获得填报的表格数据的第2行
            ProjectTable prjTable = inputTableList.FirstOrDefault(wt => wt.TableIdentity == "起数金额"); //表格名称
            // With no "起数金额" table, or one whose TabRows is null, the table is returned with only
            // the two header rows. This table is used only for this check.
            if (prjTable == null || prjTable.TabRows == null) {
                return SourceTable;
            }
            // Data rows come from this second table. It may be missing or empty, which leads to
            // the blank-row branch.
            ProjectTable prjTab = inputTableList.FirstOrDefault(wt => wt.TableIdentity == "项目支出预算数表"); //表格名称
            //标格行
            int colIndex1 = 1;
            //标格行号
            int rowIndex2 = 3;
            if (prjTab != null && prjTab.TabRows != null && prjTab.TabRows.Count > 0) {
                foreach (var tabRow in prjTab.TabRows) {
                    // Column numbering restarts at 1 for each source row.
                    colIndex1 = 1;
                    row1 = new Row();
                    foreach (var cellInfo in tabRow.TabRows) {
                        // Each source cell is matched to its validation entry by key. The first
                        // entry whose Identity equals the key decides visibility, type and
                        // formatting.
                        var vs = prjFile.ValidateList.FirstOrDefault(wt => wt.Identity == cellInfo.Value.Key);
                        //【3】依次向单元格填充数据,cell:插入Word中的单元格，cellInfo:填报的单元格
                        if (vs == null || vs.IsShowInWordTable == "否") {
                            // Cells with no matching entry, or marked not to be shown in the Word
                            // table, are skipped without advancing colIndex1, so the kept cells
                            // are packed into consecutive columns. For example, if the second of
                            // three cells is skipped, the third lands in column 2.
                            continue;
                        }
                        cell = new Cell {
                            RowIndex = rowIndex2,
                            ColIndex = colIndex1
                        };
                        // YesNo cells map "false" (any case) or "否" to 否; every other value, null
                        // included, becomes 是.
                        if (vs.TypeInword == "YesNo") {
                            if (null != cellInfo.Value.Value && (cellInfo.Value.Value.ToLower() == "false" || cellInfo.Value.Value == "否")) {
                                cell.OriginalValue = YesOrNo.否.ToString();
                            } else {
                                cell.OriginalValue = YesOrNo.是.ToString();
                            }
                        } else if (vs.Type.ToLower() == "date" && !string.IsNullOrEmpty(cellInfo.Value.Value) && DateTime.TryParse(cellInfo.Value.Value, out DateTime t)) {//去掉日期中的时间
                            // The date, datetime and time types are matched case-insensitively and
                            // reformatted only when the text is non-empty and DateTime.TryParse
                            // accepts it. A date type keeps only the year, month and day, datetime
                            // adds hours and minutes, and time keeps only the clock part.
                            cell.OriginalValue = t.ToString("yyyy年MM月dd日");
                        } else if (vs.Type.ToLower() == "datetime" && !string.IsNullOrEmpty(cellInfo.Value.Value) && DateTime.TryParse(cellInfo.Value.Value, out DateTime t2)) {
                            cell.OriginalValue = t2.ToString("yyyy年MM月dd日 HH:mm");
                        } else if (vs.Type.ToLower() == "time" && !string.IsNullOrEmpty(cellInfo.Value.Value) && DateTime.TryParse(cellInfo.Value.Value, out DateTime t3)) {
                            cell.OriginalValue = t3.ToString("HH:mm:ss");
                        } else {
                            // Any other type, or a date-type value that is empty or fails to
                            // parse, is copied unchanged.
                            cell.OriginalValue = cellInfo.Value.Value;
                        }
                        // Centering is chosen only when the entry's Identity is the string
                        // "false"; every other cell is left-aligned.
                        if (vs.Identity == "false") {
                            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                        } else {
                            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                        }
                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        //向单元格（表格行）中添加值
                        row1.Cells.Add(cell);
                        colIndex1++;
                    }
                    // One Word row is added per source row, even when all its cells were skipped,
                    // and rowIndex2 then moves on to the next row.
                    SourceTable.Rows.Add(row1);//row为整行对象
                    rowIndex2++;
                }
            } else {
                // Without usable source rows, three empty rows (RowIndex 3, 4 and 5) are added, so
                // the table still shows blank lines.
                for (int i = 0; i < 3; i++) {
                    row1 = new Row();
                    foreach (var item in secondRowCells) {
                        // Each blank cell copies ColIndex and ColSpan from its template cell,
                        // giving ten empty cells per row in columns 1 to 10.
                        cell = new Cell {
                            RowIndex = rowIndex2,
                            ColIndex = item.ColIndex,
                            ColSpan = item.ColSpan,
                        };
                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        row1.Cells.Add(cell);
                    }
                    SourceTable.Rows.Add(row1);
                    rowIndex2++;
                }
            }
            #endregion
            #endregion
            // The caller receives the header rows plus either the converted data rows or the three
            // blank rows.
            return SourceTable;
        }

    }
}
