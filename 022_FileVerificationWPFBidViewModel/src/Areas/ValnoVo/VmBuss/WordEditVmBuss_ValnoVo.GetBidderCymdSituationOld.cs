/*
 * Builds the Word table data for a bidder's schedule-situation section: a two-level header,
 * followed by either the bidder's saved rows or three blank rows. The bookmark name is used both
 * as the table name and as the key for finding the saved rows among the input tables. A table with
 * identity "cymd" that is flagged as present decides whether any body rows are produced at all.
 * Each saved value goes through the project file's validation list, which decides whether the cell
 * is shown and how its value is formatted.
 */
using System;
using System.Collections.Generic;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.Model;
using Newtonsoft.Json;
using FileVerification.Common;
using FileVerification.EnvironmentUtil;
using System.Runtime.CompilerServices;
using System.Linq;
using ClientDLL;

namespace FileVerification.WPF.Bid.ViewModel.Areas.ValnoVo.VmBuss
{
    /// <summary>
    /// 投标人信息页面生成word的业务处理逻辑
    /// </summary>
    public partial class WordEditVmBuss_ValnoVo : WordeEditVmBussBase
    {
        #region ☆☆表格处理-自定义类的处理☆☆

        /// <summary>
        /// Returns a table whose rows 1 and 2 are headers and whose body rows start at row 3; if
        /// the cymd table is missing, only the two header rows come back.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public WordDataTable GetBidderCymdSituationOld(BidderFileInfo prjFile, List<ProjectTable> inputTableList, BidderFileInfo bidFile, string markName)
        {
            string bookMark = markName;
            //word里面的表格名称和书签是一致的

            WordDataTable dataTable = new WordDataTable();
            dataTable.MarkName = bookMark;
            dataTable.TableName = bookMark;
            // Ten matches the leaf columns of the header: five row-1 columns before the group,
            // four row-2 columns under the group, and one final row-1 column.
            dataTable.CellCount = 10;

            Row headRow = new Row();
            dataTable.Rows.Add(headRow);
            Row headRow1 = new Row();
            dataTable.Rows.Add(headRow1);

            Cell cell = new Cell();
            // Collects one cell per leaf column so the blank-row branch can copy their column
            // positions; the group title cell is left out, which is why it holds ten cells.
            List<Cell> headCells = new List<Cell>();
            int colIndex = 1;

            //设置第一行
            cell = new Cell();
            cell.RowIndex = 1;
            cell.RowSpan = 1;
            cell.ColIndex = colIndex++;
            cell.OriginalValue = "类别";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.Width = 200;
            headRow.Cells.Add(cell);
            headCells.Add(cell);

            cell = new Cell();
            cell.RowIndex = 1;
            cell.RowSpan = 1;
            cell.ColIndex = colIndex++;
            cell.OriginalValue = "专业分包工序名称";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.Width = 150;
            headRow.Cells.Add(cell);
            headCells.Add(cell);

            cell = new Cell();
            cell.RowIndex = 1;
            cell.RowSpan = 1;
            cell.ColIndex = colIndex++;
            cell.OriginalValue = "完成计划时间";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.Width = 150;
            headRow.Cells.Add(cell);
            headCells.Add(cell);

            cell = new Cell();
            cell.RowIndex = 1;
            cell.RowSpan = 1;
            cell.ColIndex = colIndex++;
            cell.OriginalValue = "施工必要时间(天)";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.Width = 200;
            headRow.Cells.Add(cell);
            headCells.Add(cell);

            cell = new Cell();
            cell.RowIndex = 1;
            cell.RowSpan = 1;
            cell.ColIndex = colIndex++;
            cell.OriginalValue = "争取时间(天)";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.Width = 140;
            headRow.Cells.Add(cell);
            headCells.Add(cell);

            cell = new Cell();
            cell.RowIndex = 1;
            // The group title takes column 6 without advancing colIndex, so the first row-2
            // sub-column below also gets column 6, and ColSpan marks the title as a merged cell.
            cell.ColIndex = colIndex;
            cell.ColSpan = 3;
            cell.OriginalValue = "总进度计划编制情况";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.Width = 140;
            headRow.Cells.Add(cell);

            //设置第二行
            cell = new Cell();
            cell.RowIndex = 2;
            cell.ColIndex = colIndex++;
            cell.OriginalValue = "是否编制";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.Width = 100;
            headRow1.Cells.Add(cell);
            headCells.Add(cell);

            cell = new Cell();
            cell.RowIndex = 2;
            cell.ColIndex = colIndex++;
            cell.OriginalValue = "是否报审";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.Width = 100;
            headRow1.Cells.Add(cell);
            headCells.Add(cell);

            cell = new Cell();
            cell.RowIndex = 2;
            cell.ColIndex = colIndex++;
            cell.OriginalValue = "是否审批";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.Width = 150;
            headRow1.Cells.Add(cell);
            headCells.Add(cell);

            cell = new Cell();
            cell.RowIndex = 2;
            cell.ColIndex = colIndex++;
            cell.OriginalValue = "是否通过";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.Width = 100;
            headRow1.Cells.Add(cell);
            headCells.Add(cell);

            cell = new Cell();
            // After the four sub-columns colIndex is 10, so this row-1 cell lands in the last
            // column, matching CellCount.
            cell.RowIndex = 1;
            cell.RowSpan = 1;
            cell.ColIndex = colIndex++;
            cell.OriginalValue = "是否已编制总体实施作业性施工组织设计";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.Width = 120;
            headRow.Cells.Add(cell);
            headCells.Add(cell);

            // The cymd table only gates output here; without it, or with null rows, the caller
            // gets the header alone and the bookmark table is never read.
            var cymdTable = inputTableList.FirstOrDefault(t => t.Identity == "cymd" && t.IsExit);

            if (cymdTable == null || cymdTable.TabRows == null)
            {
                return dataTable;
            }

            //循环数据
            var bidderTable = inputTableList.FirstOrDefault(t => t.Identity == bookMark);
            // Body rows are numbered from 3 because rows 1 and 2 are taken by the headers.
            int dataColIndex = 1;
            int currentRow = 3;
            if (bidderTable != null && bidderTable.TabRows != null && bidderTable.TabRows.Count > 0)
            {
                foreach (var row in bidderTable.TabRows)
                {
                    dataColIndex = 1;
                    Row dataRow = new Row();
                    foreach (var rowItem in row.TabRows)
                    {
                        var cellInfo = rowItem.Value;
                        // Each saved cell is matched to its validation entry by key; a missing
                        // entry or one marked 否 for Word display hides the cell.
                        var validateInfos = prjFile.ValidateList.FirstOrDefault(t => t.Identity == cellInfo.Key);
                        if (validateInfos == null || validateInfos.IsShowInWordTable == YesOrNo.否.ToString())
                        {
                            continue; //word中不显示
                        }
                        cell = new Cell();
                        cell.RowIndex = currentRow;
                        // dataColIndex advances only for shown cells, so hidden fields leave no
                        // gaps: if the second of three items is hidden, the third is placed in
                        // column 2.
                        cell.ColIndex = dataColIndex;
                        if (validateInfos.TypeInword == DataValueType.YesOrNo.ToString())
                        {
                            // The yes/no mapping accepts "yes" in any letter case or 是 as true;
                            // null and every other text, including an empty string, become 否.
                            if (cellInfo.Value != null && (cellInfo.Value.ToLower() == "yes" || cellInfo.Value == "是"))
                            {
                                cell.OriginalValue = YesOrNo.是.ToString();
                            }
                            else
                            {
                                cell.OriginalValue = YesOrNo.否.ToString();
                            }
                        }
                        else
                        {
                            // The date branches test Type, not TypeInword, and only apply when the
                            // text is non-empty and DateTime.TryParse succeeds; otherwise the raw
                            // text is used. The initial DateTime.Now is replaced by TryParse's
                            // result and never reaches the output.
                            var dataValue = DateTime.Now;
                            //非数值型的日期类型特殊处理
                            if (validateInfos.Type.ToLower() == DataValueType.DateTime2.ToString().ToLower() && !string.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out dataValue))
                            {
                                // Zero-padded numeric form: year-month-day with two-digit month
                                // and day.
                                cell.OriginalValue = dataValue.ToString("yyyy-MM-dd");
                            }
                            else if (validateInfos.Type.ToLower() == DataValueType.DateTime3.ToString().ToLower() && !string.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out dataValue))
                            {
                                // Chinese date form with zero-padded month and day, for example 05
                                // for the fifth day.
                                cell.OriginalValue = dataValue.ToString("yyyy年MM月dd日");
                            }
                            else if (validateInfos.Type.ToLower() == DataValueType.DateTime4.ToString().ToLower() && !string.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out dataValue))
                            {
                                // Chinese date form without padding, so single-digit months and
                                // days keep one digit.
                                cell.OriginalValue = dataValue.ToString("yyyy年M月d日");
                            }
                            else
                            {
                                // Non-date types and dates that fail to parse are written exactly
                                // as stored, including null.
                                cell.OriginalValue = cellInfo.Value;
                            }
                        }

                        // Only a validation entry whose identity is literally "yes" is centred;
                        // every other shown cell is left-aligned.
                        if (validateInfos.Identity == "yes")
                        {
                            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                        }
                        else
                        {
                            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;//左对齐
                        }
                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        dataRow.Cells.Add(cell);
                        dataColIndex += 1;
                    }
                    dataTable.Rows.Add(dataRow);
                    currentRow += 1;
                }
            }
            else//没有保存的数据时需生成3行空单元格
            {
                //非数据行
                for (int index = 0; index < 3; index++)
                {
                    // With no saved rows, three empty rows (rows 3 to 5) are produced so the Word
                    // table still has room to fill in by hand.
                    Row dataRow = new Row();
                    foreach (var templateCell in headCells)
                    {
                        cell = new Cell();
                        cell.RowIndex = currentRow;
                        // Column index and span are copied from the leaf header cells, so each
                        // blank row has ten cells aligned with the headers.
                        cell.ColIndex = templateCell.ColIndex;
                        cell.ColSpan = templateCell.ColSpan;
                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        dataRow.Cells.Add(cell);
                    }
                    dataTable.Rows.Add(dataRow);
                    currentRow += 1;
                }
            }
            // Every path returns the same table object, with the two header rows always present.
            return dataTable;
        }
        #endregion
    }
}
