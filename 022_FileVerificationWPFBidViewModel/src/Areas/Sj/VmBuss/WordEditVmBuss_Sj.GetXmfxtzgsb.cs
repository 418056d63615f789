/*
 * Builds a WordDataTable describing a bordered Word table for one project table, filled from the
 * bidder file's values. A header row comes first, from the columns marked for display, and that
 * pass records each column's width and horizontal alignment by column Id. The data pass reads
 * those records back by Id. Each data row keeps only the cells whose validate entry is shown, and
 * formats the value by its type. Values from one fixed column are summed on the way and written
 * into the closing total row. When the project table has no rows, three empty placeholder rows
 * take the place of the data.
 */
using FileVerification.Common;
using FileVerification.EnvironmentUtil.BaseEnv;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FileVerification.WPF.Bid.ViewModel.Areas.Sj.VmBuss
{
    /// <summary>
    /// Word编辑器业务
    /// </summary>
    public partial class WordEditVmBuss_Sj: WordeEditVmBussBase
    {
        #region 项目内容材料申报表

        /// <summary>
        /// 获取项目内容材料申报表
        /// </summary>
        /// <param name="bidderFile"></param>
        /// <param name="tb"></param> 
        /// <returns></returns>
        public WordDataTable GetXmfxtzgsb(BidderFileInfo bidderFile, ProjectTable tb)
        {
            //投标文件信息
            WordDataTable oneBorderTable = new WordDataTable();
            oneBorderTable.MarkName = tb.Name;
            // A non-empty WordMark replaces the name as the mark, while TableName keeps tb.Name
            // either way.
            if (!string.IsNullOrEmpty(tb.WordMark))
            {
                oneBorderTable.MarkName = tb.WordMark;
            }
            oneBorderTable.TableName = tb.Name;

            Row row = new Row();
            Cell cell = new Cell();

            // Both counters are 1-based. The header takes row 1, so data starts at row 2, and the
            // total row takes whatever rowIndex is left. Example: two data rows give header 1,
            // data 2 and 3, and total 4.
            int colIndex = 1;
            int rowIndex = 1;

            //项目内容材料申报表
            ProjectSpecializedInfo[] cells = tb.TabColumns.Where(x => x.IsShowInWordTable).ToArray();
            oneBorderTable.CellCount = cells.Length;
            // These maps are keyed by column Id. Add throws if two displayed columns share an Id,
            // and the data pass's indexers throw if a data column's Id is not among the header
            // columns.
            Dictionary<string, float> cellWidthDic = new Dictionary<string, float>();
            Dictionary<string, string> cellHorzAlignmentDic = new Dictionary<string, string>();
            List<Cell> cellList = new List<Cell>();
            foreach (var item in cells)
            {
                cell = new Cell();
                cell.RowIndex = rowIndex;
                cell.ColIndex = colIndex;
                cell.OriginalValue = item.Name;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                // A width that converts to 0 falls back to 100. The same value is stored for reuse
                // by the data cells of that column.
                int cellWidth = (int)item.Width.ToInt();
                if (cellWidth == 0)
                {
                    cellWidth = 100;
                }
                cell.Style.Width = (float)cellWidth;
                cellWidthDic.Add(item.Id, cellWidth);
                cellHorzAlignmentDic.Add(item.Id, item.WordHorizontalAlignment);

                row.Cells.Add(cell);
                // cellList keeps the header cells so the placeholder rows can copy their column
                // positions.
                cellList.Add(cell);

                colIndex++;
            }
            oneBorderTable.Rows.Add(row);
            rowIndex++;

            decimal totalValue = 0;

            // A null or empty TabRows skips data entirely and produces the placeholder rows below
            // instead.
            if (tb.TabRows != null && tb.TabRows.Count > 0)
            {
                foreach (var item in tb.TabRows)
                {
                    colIndex = 1;
                    row = new Row();
                    foreach (var cellInfo in item.TabRows)
                    {
                        ValidateInfo validateInfo = bidderFile.ValidateList.FirstOrDefault(v => v.Id == cellInfo.Value.Id);
                        // Only columns whose validate entry is found and whose IsShowInWordTable
                        // is the string "True" produce a cell, so a data row can hold fewer
                        // cells than the header. colIndex advances only for emitted cells.
                        if (validateInfo != null && validateInfo.IsShowInWordTable == "True")
                        {
                            cell = new Cell();
                            cell.RowIndex = rowIndex;
                            cell.ColIndex = colIndex;
                            // The width comes from the header pass, so a data cell matches its
                            // column's header width even though colIndex may have shifted because
                            // of skipped cells.
                            cell.Style.Width = cellWidthDic[cellInfo.Value.Id];
                            // This raw value stays in place whenever a later branch does not
                            // overwrite it, for example when a date fails to parse.
                            cell.OriginalValue = cellInfo.Value.Value;

                            //总价
                            if (validateInfo.Id == "10135")
                            {
                                // The sum accumulates across all data rows, and the result is
                                // printed in the total row at the end.
                                totalValue += Helper.ToDecimal(cellInfo.Value.Value);
                            }

                            if (validateInfo.TypeInword == "checkbox")
                            {
                                if (cellInfo.Value.Value != null)
                                {
                                    // A checkbox value of "0" or "_" shows as 是, and any other
                                    // text shows as 否. A null value also shows as 否.
                                    if ((cellInfo.Value.Value.ToLower() == "0") || (cellInfo.Value.Value == "_"))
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
                                    cell.OriginalValue = YesOrNo.否.ToString();
                                }
                            }
                            else if ((validateInfo.Type.ToLower() == TempC.DateType) && (!string.IsNullOrEmpty(cellInfo.Value.Value)))
                            {
                                DateTime datetime = DateTime.MinValue;
                                // TryParse follows the current culture. A value that fails to
                                // parse keeps its raw text, and an empty value skips the date
                                // branches and falls through to the plain copy.
                                if (DateTime.TryParse(cellInfo.Value.Value, out datetime))
                                {
                                    cell.OriginalValue = datetime.ToString("yyyy年MM月dd日");
                                }
                            }
                            else if ((validateInfo.Type.ToLower() == TempC.DateType_yyyyMMdd) && (!string.IsNullOrEmpty(cellInfo.Value.Value)))
                            {
                                DateTime datetime = DateTime.MinValue;
                                if (DateTime.TryParse(cellInfo.Value.Value, out datetime))
                                {
                                    cell.OriginalValue = datetime.ToString("yyyy.MM.dd");
                                }
                            }
                            else if ((validateInfo.Type.ToLower() == TempC.DateType_yyyyMM) && (!string.IsNullOrEmpty(cellInfo.Value.Value)))
                            {
                                DateTime datetime = DateTime.MinValue;
                                if (DateTime.TryParse(cellInfo.Value.Value, out datetime))
                                {
                                    cell.OriginalValue = datetime.ToString("yyyy年MM月");
                                }
                            }

                            else
                            {
                                cell.OriginalValue = cellInfo.Value.Value;
                            }

                            // An Identity of "0" forces centre alignment and ignores the column's
                            // configured alignment.
                            if (validateInfo.Identity == "0")
                            {
                                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                            }
                            else
                            {
                                // The alignment recorded for the column picks left, centre or
                                // right. Any other text, including null, falls to the default and
                                // centres the cell.
                                switch (cellHorzAlignmentDic[validateInfo.Id])
                                {
                                    case "左":
                                        {
                                            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                                            break;
                                        }
                                    case "居中":
                                        {
                                            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                            break;
                                        }
                                    case "右":
                                        {
                                            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                                            break;
                                        }
                                    default:
                                        {
                                            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                            break;
                                        }
                                }
                            }

                            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;


                            row.Cells.Add(cell);
                            colIndex++;
                        }
                    }
                    oneBorderTable.Rows.Add(row);
                    rowIndex++;
                }
            }
            else
            {
                // Each placeholder row copies the header cells' ColIndex and ColSpan and carries
                // no value, so the empty table still shows three blank lines under the header.
                for (int i = 0; i < 3; i++)
                {
                    row = new Row();
                    foreach (var model in cellList)
                    {
                        cell = new Cell();
                        cell.RowIndex = rowIndex;
                        cell.ColIndex = model.ColIndex;
                        cell.ColSpan = model.ColSpan;
                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        row.Cells.Add(cell);
                    }
                    oneBorderTable.Rows.Add(row);
                    rowIndex++;
                }
            }

            //总报价行
            row = new Row();
            // The total row has a fixed layout: a label cell at column 1 spanning three columns,
            // then a value cell placed at ColIndex 5.
            cell = new Cell();
            cell.RowIndex = rowIndex;
            cell.ColIndex = 1;
            cell.ColSpan = 3;
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.OriginalValue = "合同费用（金额单位：万元）";
            row.Cells.Add(cell);

            cell = new Cell();
            cell.RowIndex = rowIndex;
            cell.ColIndex = 5;
            cell.ColSpan = 1;
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            // A sum of exactly 0, whether from no rows or from values that cancel out, prints as
            // an empty cell rather than "0".
            cell.OriginalValue = totalValue != 0 ? totalValue.ToString() : "";
            row.Cells.Add(cell);

            // Unlike the other rows, rowIndex is not advanced after this row, because it is the
            // last one added.
            oneBorderTable.Rows.Add(row);

            return oneBorderTable;
        }

        #endregion

    }
}
