/*
 * Builds a Word table model for the bookmark markName, with two header rows, then fills it with
 * one row per entry of a project input table, or with three blank rows when that table has no
 * rows. A running column counter numbers the header cells. The leaf header cells are collected in
 * initCell so that the blank-row path can copy their column positions. A data cell is made only
 * for an item whose entry in prjFile.ValidateList is shown in Word, and its text is converted by
 * that entry's TypeInword and Type. If the input table with ID 2000100100 is absent or has null
 * rows, the method returns the headers only.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FileVerification.Common;
using FileVerification.Model;
using System.Runtime.CompilerServices;

namespace FileVerification.WPF.Bid.ViewModel.Areas.Sl.VmBuss
{
    public partial class WordEditVmBuss_Sl : WPF.ViewModelBase.Buss.WordeEditVmBussBase
    {
        /// <summary>
        /// NoInlining tells the JIT to keep this method as its own call rather than inline it into
        /// callers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public WordDataTable GetBidderCymdSituation(BidderFileInfo prjFile, List<ProjectTable> inputTableList, string markName)
        {
            string bookMark = markName;
            WordDataTable dataTable = new WordDataTable();
            dataTable.MarkName = bookMark;
            dataTable.TableName = bookMark;
            // Ten matches the leaf columns that counter i assigns below: five in row 1, four
            // sub-headers in row 2, and one more in row 1.
            dataTable.CellCount = 10; //设置属性：值设置为总列数；
            Row row1 = new Row();
            dataTable.Rows.Add(row1); //添加到行中
            Row row2 = new Row();
            dataTable.Rows.Add(row2); //添加到行中
            // cell is reused as the current cell throughout; this first instance is replaced
            // before it is ever filled.
            Cell cell = new Cell();
            // initCell collects the leaf header cells in column order, so the blank-row branch can
            // lay out one empty cell per column.
            List<Cell> initCell = new List<Cell>();
            // i is the next free column, starting at 1; each leaf header takes i and then advances
            // it.
            int i = 1;

            cell = new Cell();
            cell.RowIndex = 1;
            cell.RowSpan = 1;
            cell.ColIndex = i++;
            cell.OriginalValue = "标段或包件名称";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.Width = 200;
            row1.Cells.Add(cell);
            initCell.Add(cell);

            cell = new Cell();
            cell.RowIndex = 1;
            cell.RowSpan = 1;
            cell.ColIndex = i++;
            cell.OriginalValue = "项目类别";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.Width = 150;
            row1.Cells.Add(cell);
            initCell.Add(cell);

            cell = new Cell();
            cell.RowIndex = 1;
            cell.RowSpan = 1;
            cell.ColIndex = i++;
            cell.OriginalValue = "工具软件制作单位";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.Width = 150;
            row1.Cells.Add(cell);
            initCell.Add(cell);

            cell = new Cell();
            cell.RowIndex = 1;
            cell.RowSpan = 1;
            cell.ColIndex = i++;
            cell.OriginalValue = "采用的工具软件名称";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.Width = 200;
            row1.Cells.Add(cell);
            initCell.Add(cell);

            cell = new Cell();
            cell.RowIndex = 1;
            cell.RowSpan = 1;
            cell.ColIndex = i++;
            cell.OriginalValue = "采用的工具软件版本";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.Width = 140;
            row1.Cells.Add(cell);
            initCell.Add(cell);


            // This group header takes ColIndex = i without incrementing, so the first sub-header
            // in row 2 starts in the same column 6. It spans columns 6 to 9 and is left out of
            // initCell, so blank rows get one cell per leaf column, not one for the group.
            cell = new Cell();
            cell.RowIndex = 1;
            cell.ColIndex = i;
            cell.ColSpan = 3;
            cell.OriginalValue = "投标文件生成工具";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.Width = 140;
            row1.Cells.Add(cell);

            // The first sub-header takes column 6 and moves i to 7; the four sub-headers end at
            // column 9 and leave i at 10.
            cell = new Cell();
            cell.RowIndex = 2;
            cell.ColIndex = i++;
            cell.OriginalValue = "工具软件名称";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.Width = 100;
            row2.Cells.Add(cell);
            initCell.Add(cell);

            cell = new Cell();
            cell.RowIndex = 2;
            cell.ColIndex = i++;
            cell.OriginalValue = "工具软件厂商";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.Width = 100;
            row2.Cells.Add(cell);
            initCell.Add(cell);

            cell = new Cell();
            cell.RowIndex = 2;
            cell.ColIndex = i++;
            cell.OriginalValue = "工具软件版本";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.Width = 250;
            row2.Cells.Add(cell);
            initCell.Add(cell);

            cell = new Cell();
            cell.RowIndex = 2;
            cell.ColIndex = i++;
            cell.OriginalValue = "版本号";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.Width = 100;
            row2.Cells.Add(cell);
            initCell.Add(cell);
            // This header goes back to row 1 and takes column 10, after the sub-headers, leaving i
            // at 11.
            cell = new Cell();
            cell.RowIndex = 1;
            cell.RowSpan = 1;
            cell.ColIndex = i++;
            cell.OriginalValue = "软件质量检测组织机构";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.Width = 120;
            row1.Cells.Add(cell);
            initCell.Add(cell);



            // Without this input table or its rows, the headers are returned alone and the second
            // table is never read.
            var migrateData = inputTableList.FirstOrDefault(table => table.TabID == 2000100100);
            if (migrateData == null || migrateData.TabRows == null) return dataTable;
            // projectData supplies the data rows; rowIndex starts at 3 because rows 1 and 2 hold
            // the headers.
            var projectData = inputTableList.FirstOrDefault(table => table.TabID == 2000100109);
            int startRow = 1, rowIndex = 3;
            if (projectData != null && projectData.TabRows != null && projectData.TabRows.Count > 0)
            {
                foreach (ProjectSpecializedRowInfo row in projectData.TabRows)
                {
                    // startRow works as a column counter reset for each data row. It numbers only
                    // the cells actually emitted, so a hidden item shifts the following cells one
                    // column left instead of leaving a gap.
                    startRow = 1;
                    row1 = new Row();
                    foreach (var item in row.TabRows)
                    {
                        ProjectSpecializedInfo cellInfo = item.Value;
                        // Each item is matched to its validation entry by AuxKey equal to the
                        // item's Key. An item with no match, or whose entry has IsShowInWordTable
                        // set to 否, produces no cell.
                        var dataInfo = prjFile.ValidateList.FirstOrDefault(info => info.AuxKey == cellInfo.Key);
                        if (dataInfo != null && dataInfo.IsShowInWordTable != YesOrNo.否.ToString())
                        {
                            cell = new Cell();
                            cell.RowIndex = rowIndex;
                            cell.ColIndex = startRow;

                            // Cymd entries become 是 or 否: "false" in any letter case or "0" gives
                            // 否, any other text gives 是, and a null value also gives 是. For
                            // example "False" gives 否 and "1" gives 是.
                            if (dataInfo.TypeInword == "Cymd")
                            {
                                if (cellInfo.Value != null)
                                {
                                    if (cellInfo.Value.ToLower() == "false" || cellInfo.Value == "0")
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
                            else
                            {
                                // A date type is formatted only when the value is non-empty and
                                // parses as a DateTime. Otherwise the raw value passes through
                                // unchanged, so an unparsable date shows as it was typed.
                                if (dataInfo.Type.ToLower() == "datetime" && !string.IsNullOrEmpty(cellInfo.Value) &&
                                    DateTime.TryParse(cellInfo.Value, out DateTime tempTime))
                                {
                                    // The M and d specifiers write month and day without a leading
                                    // zero; the two shorter formats below drop the day, then the
                                    // month.
                                    cell.OriginalValue = tempTime.ToString("yyyy年M月d日");
                                }
                                else if (dataInfo.Type.ToLower() == "datetimeym" && !string.IsNullOrEmpty(cellInfo.Value) &&
                                    DateTime.TryParse(cellInfo.Value, out tempTime))
                                {
                                    cell.OriginalValue = tempTime.ToString("yyyy年M月");
                                }
                                else if (dataInfo.Type.ToLower() == "datetimey" && !string.IsNullOrEmpty(cellInfo.Value) &&
                                    DateTime.TryParse(cellInfo.Value, out tempTime))
                                {
                                    cell.OriginalValue = tempTime.ToString("yyyy年");
                                }
                                else
                                {
                                    cell.OriginalValue = cellInfo.Value;
                                }
                            }
                           
                            // Only an Identity of exactly "false" centres the cell; any other
                            // value, including null, justifies it.
                            if (dataInfo.Identity == "false")
                            {
                                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                            }
                            else
                            {
                                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalJustify;
                            }

                            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                            row1.Cells.Add(cell);
                            startRow++;
                        }

                    }
                    // The row is added even when no item produced a cell, so every source row
                    // yields one table row and advances rowIndex.
                    dataTable.Rows.Add(row1);
                    rowIndex++;
                }
            }
            else // 无数据时显示三个空行
            {
                // Reached when the second table is missing, has null rows or is empty. This writes
                // three rows at RowIndex 3, 4 and 5, each mirroring the ten leaf header columns.
                for (int i2 = 0; i2 < 3; i2++)
                {
                    row1 = new Row();
                    foreach (var oneCell in initCell)
                    {
                        cell = new Cell();
                        cell.RowIndex = rowIndex;
                        // Column and span are copied from the matching header cell so the blank
                        // cells line up under the headers; no text is set.
                        cell.ColIndex = oneCell.ColIndex;
                        cell.ColSpan = oneCell.ColSpan;
                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalJustify;
                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        row1.Cells.Add(cell);
                    }
                    dataTable.Rows.Add(row1);
                    rowIndex++;
                }

            }
            // Whichever path ran, the returned table holds both header rows ahead of any data or
            // blank rows.
            return dataTable;
        }
    }
}
