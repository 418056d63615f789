/*
 * Builds a WordDataTable named "CreditRatingGeneralTableData" from a bidder's file info. It starts
 * with one header row, then adds one content row for each row of the first project table whose
 * Code is "evaluation.index". Each content row reads four values by key from the source row's
 * TabRows and takes its cell widths from a fixed width list. Row spans on the first two columns
 * depend on whether the source row is the "备注" row. The rowIndex counter is shared by the header
 * and the content loop, so the rows are numbered 1, 2, 3 and so on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;

namespace FileVerification.WPF.ViewModel.Areas.Sl.VmBuss
{
    /// <summary>
    /// Sl类型项目Word相关操作
    /// </summary>
    public partial class WordEditVmBuss_Sl: WordeEditVmBussBase
    {
#region 项目信息登记表
        /// <summary>
        /// 项目信息登记表
        /// </summary>
        /// <param name="bidderFileInfo"></param>
        private WordDataTable GetCreditRatingGeneralTable(BidderFileInfo bidderFileInfo)
        {
            // The same string is used as both MarkName and TableName.
            var tableName = "CreditRatingGeneralTableData";
            var wordDataTable = new WordDataTable();
            wordDataTable.MarkName = tableName;
            wordDataTable.TableName = tableName;
            // Widths are read as colWidthList[colIndex - 1], so this list covers column indexes 1
            // to 4 only.
            var colWidthList = new List<float>()
            {
                0.5f,
                0.5f,
                2,
                3,
            };
            // Maps each column label to the key read from a source row's TabRows. The loop below
            // walks these entries to fill columns in turn, and the labels decide span and
            // alignment.
            var projectSpecializedRowList = new Dictionary<string, string>
            {
                {"电力质量", "style"},
                {"资质等级", "projectLevel"},
                {"备注", "remark"},
                {"身份证", "idcode"}
            };
            wordDataTable.CellCount = 4;

            // The header row gets rowIndex 1, and every header cell is centered both ways.
            var headerRow = new Row();
            Cell cell = new Cell();
            var colIndex = 1;
            var rowIndex = 1;
            cell = new Cell();
            cell.RowIndex = rowIndex;
            cell.ColIndex = colIndex;
            cell.OriginalValue = "电力质量";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.Width = colWidthList[colIndex - 1];
            headerRow.Cells.Add(cell);
            colIndex++;

            cell = new Cell();
            cell.RowIndex = rowIndex;
            cell.ColIndex = colIndex;
            cell.ColSpan = 1;
            cell.OriginalValue = "资质等级";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.Width = colWidthList[colIndex - 1];
            headerRow.Cells.Add(cell);
            colIndex++;
            // The second increment skips column 3, so "备注" gets no header cell and "身份证" sits at
            // column 4 with width 3.
            colIndex++;

            cell = new Cell();
            cell.RowIndex = rowIndex;
            cell.ColIndex = colIndex;
            cell.OriginalValue = "身份证";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.Width = colWidthList[colIndex - 1];
            headerRow.Cells.Add(cell);
            colIndex++;

            headerRow.IsHeader = true;
            rowIndex++;
            wordDataTable.Rows.Add(headerRow);

            // Only the first table with this Code is used. If none is found, or it has no TabRows,
            // the result holds just the header row.
            var primaryEvaTable = bidderFileInfo.ProjectTableList.FirstOrDefault(r => r.Code == "evaluation.index" /*项目信息登记表*/);
            if (primaryEvaTable != null)
            {
                if (primaryEvaTable.TabRows != null)
                {
                    foreach (var itemRow in primaryEvaTable.TabRows)
                    {
                        var contentRow = new Row();
                        colIndex = 1;
                        // Captured once so that every cell of this row shares one RowIndex.
                        var currentRowIndex = rowIndex;//当前行
                        var rowSpan2 = 1;//备注标题的行合并数
                        // This depends on the current itemRow, so only the remark row takes the
                        // first branch.
                        if (itemRow.OriginalValue == "备注")
                        {
                            // -1 makes the RowSpan below equal -2, which drops the quality and
                            // qualification cells from this row.
                            rowSpan2 = -1;//需求补正表 备注标题 单元格
                        }
                        else
                        {
                            // For example, three non-remark rows plus one remark row give rowSpan2
                            // = 3 + 1 = 4.
                            rowSpan2 = primaryEvaTable.TabRows.Count(r => r.OriginalValue != "备注") + 1;//项目信息登记表 备注标题 单元格
                        }

                        foreach (KeyValuePair<string, string> item in projectSpecializedRowList)
                        {
                            cell = new Cell();
                            cell.RowIndex = currentRowIndex;
                            cell.ColIndex = colIndex;
                            // A null entry leaves the cell's OriginalValue null through the ?.
                            // operator.
                            var dataRow = itemRow.TabRows[item.Value];
                            cell.OriginalValue = dataRow?.Value;
                            cell.Style.Width = colWidthList[colIndex - 1];
                            // Incremented before the switch, so a skipped cell still uses up its
                            // column and the cells after it keep their positions.
                            colIndex++;
                            switch (item.Key)
                            {
                                case "电力质量":
                                case "资质等级":
                                    // In the example above, a non-remark row gets RowSpan 4 - 1 =
                                    // 3, while the remark row gets -1 - 1 = -2.
                                    cell.RowSpan = rowSpan2 - 1;
                                    if (cell.RowSpan == -2)
                                    {
                                        //因为备注会写在某一个单元格中，所以这对于需要合并的单元格要跳过
                                        continue;
                                    }
                                    break;
                                default:
                                    break;
                            }
                            // Remark and ID cells are left-aligned, and the two other columns are
                            // centered.
                            cell.Style.HorizontalAlignment = item.Key == "备注" || item.Key == "身份证" ? WdHorizontalAlignment.wdAlignHorizontalLeft : WdHorizontalAlignment.wdAlignHorizontalCenter;
                            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                            contentRow.Cells.Add(cell);
                        }
                        // Advances once per source row, so content rows are numbered 2, 3 and so
                        // on after the header.
                        rowIndex++;
                        wordDataTable.Rows.Add(contentRow);
                    }
                }

            }

            return wordDataTable;
        }
#endregion
    }
}
