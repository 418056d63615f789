/*
 * Builds an eight-column Word table model for a bidder from a project table and that bidder file's
 * validation settings, or returns null when either is missing. GetBiddersumRyhzTable writes two
 * fixed header rows, then turns each data row of the project table into a Word row: each cell's
 * text and alignment come from its matching validation entry and column definition. For each data
 * row it calls GetCustomizeRowSpan to learn whether the first-column cell starts a vertical merge,
 * is covered by one above (-1), or stands alone. A table with no data rows gets three blank rows,
 * built with the header cells as a column template. One index counter numbers every row in order,
 * so rows must be added top to bottom.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using Caliburn.Micro;
using FileVerification.Business;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.EnvironmentUtil;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
// <Area_IxreRa>
// <zh-CN>
// 额外使用的命名空间请在此行以下添加（强烈建议方法代码添加在Area中，
// 除非是公用性极强的方法，否则请勿添加到该类中，影响性能）
// </zh-CN>
// <en>
// please add other using statement here
// </en>
// </Area_IxreRa>

namespace FileVerification.WPF.Bid.ViewModel.Areas.IxreRa.VmBuss
{
    /// <summary>
    /// 水运建设类文件方法类
    /// </summary>
    public partial class WordEditVmBuss_IxreRa : FileVerification.WPF.ViewModelBase.Buss.WordeEditVmBussBase
    {
        #region <zh-CN>属性</zh-CN><en>Property</en>

        #endregion

        #region <zh-CN>生成投标人证书信息表</zh-CN><en>Generate BidderZzhandInforList</en>

        /// <summary>
        /// <zh-CN>生成投标人证书信息表</zh-CN>
        /// <en>Generate BidderZzhandInforList</en>
        /// </summary>
        /// <param name="bidderFile"><zh-CN>投标文件信息</zh-CN><en>bidderFileInfo</en></param>
        /// <param name="inputTableList"><zh-CN>报表信息</zh-CN><en>tableList</en></param>
        /// <param name="markName"><zh-CN>报表名称</zh-CN><en>tableName</en></param>
        /// <returns></returns>
        public WordDataTable GetBiddersumRyhzTable(BidderFileInfo bidderFile,
                                                     IList<ProjectTable> inputTableList,
                                                     string markName )
        {
            // Takes the first table whose Name contains markName, so a short markName can match a
            // longer table name, and list order decides which table wins.
            var tb =
                inputTableList.FirstOrDefault(
                    p =>
                        p.Name.Contains(markName));

            // A missing table yields null rather than an empty table, so callers must check for
            // null.
            if (tb == null)
            {
                return null;
            }

            // Looks up the validation settings for this table by Id; the rest of the method
            // depends on them.
            TableValidate validateMode =
                bidderFile.TableValidateList.FirstOrDefault(
                    t =>
                        t.TableId == tb.Id);

            if (validateMode == null)
            {
                return null;
            }

            // MarkName starts as the table name and is replaced below only by a non-empty
            // WordMark.
            var wordTable = new WordDataTable();
            wordTable.MarkName = tb.Name;

            if (!string.IsNullOrEmpty(validateMode.WordMark))
            {
                wordTable.MarkName = validateMode.WordMark;
            }

            // Row numbers are 1-based; when IsUpdateTableTitle equals the compared value,
            // everything starts at row 2, which shifts both header rows and all data rows down by
            // one.
            int index = 1;
            if (validateMode.IsUpdateTableTitle ==
                TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(8306))
            {
                index = 2;
            }

            wordTable.TableName = tb.Name;

            // Eight columns: the first header row places cells at columns 1, 2 and 3, a merged
            // cell at column 4 (ColSpan 3), then a cell at column 8; the second header row fills
            // columns 4 to 7.
            wordTable.CellCount = 8;

            // Collects one header cell per column to serve as the template for the blank rows
            // built when the table has no data; rowInfo holds the row under construction.
            List<FileVerification.Model.Cell> cells =
                new List<FileVerification.Model.Cell>();
            int colIndex = 1;
            FileVerification.Model.Row rowInfo =
                new FileVerification.Model.Row();
            FileVerification.Model.Cell cell =
                new FileVerification.Model.Cell();

            #region header rows

            // First header row, leftmost cell; its text is also the column Name that later gets
            // the vertical merge in data rows.
            cell.RowIndex = index;
            cell.RowSpan = 1;
            cell.ColIndex = colIndex;
            cell.OriginalValue = TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(28382);
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.Width = 150;
            rowInfo.Cells.Add(cell);
            cells.Add(cell);

            colIndex = colIndex + 1;
            cell = new FileVerification.Model.Cell();
            cell.RowIndex = index;
            cell.RowSpan = 1;
            cell.ColIndex = colIndex;
            cell.OriginalValue = TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(26732);
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.Width = 100;
            rowInfo.Cells.Add(cell);
            cells.Add(cell);

            colIndex = colIndex + 1;
            cell = new FileVerification.Model.Cell();
            cell.RowIndex = index;
            cell.RowSpan = 1;
            cell.ColIndex = colIndex;
            cell.OriginalValue = TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(41210);
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.Width = 150;
            rowInfo.Cells.Add(cell);
            cells.Add(cell);

            colIndex = colIndex + 1;
            cell = new FileVerification.Model.Cell();
            cell.RowIndex = index;
            cell.ColIndex = colIndex;
            cell.ColSpan = 3;
            // This merged group cell is added to the row but deliberately not to cells, so the
            // template holds exactly one cell per column once the second-row sub-headers at 4 to 7
            // are added.
            cell.OriginalValue = TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(31554);
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.Width = 200;
            rowInfo.Cells.Add(cell);

            // Skips by four, so the last header cell lands on column 8 (4 + 4).
            colIndex = colIndex + 4;
            cell = new FileVerification.Model.Cell();
            cell.RowIndex = index;
            cell.RowSpan = 1;
            cell.ColIndex = colIndex;
            cell.OriginalValue = TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(27306);
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.Width = 120;
            rowInfo.Cells.Add(cell);
            cells.Add(cell);
            wordTable.Rows.Add(rowInfo);
            index++;

            // Second header row holds only the four sub-headers under the group cell, starting at
            // column 4; columns 1 to 3 and 8 are left out of this row.
            colIndex = 4;
            rowInfo = new FileVerification.Model.Row();
            cell = new FileVerification.Model.Cell();
            cell.RowIndex = index;
            cell.ColIndex = colIndex;
            cell.OriginalValue = TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(31576);
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.Width = 100;
            rowInfo.Cells.Add(cell);
            cells.Add(cell);

            colIndex = colIndex + 1;
            cell = new FileVerification.Model.Cell();
            cell.RowIndex = index;
            cell.ColIndex = colIndex;
            cell.OriginalValue = TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(35712);
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.Width = 100;
            rowInfo.Cells.Add(cell);
            cells.Add(cell);

            colIndex = colIndex + 1;
            cell = new FileVerification.Model.Cell();
            cell.RowIndex = index;
            cell.ColIndex = colIndex;
            cell.OriginalValue = TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(35720);
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.Width = 200;
            rowInfo.Cells.Add(cell);
            cells.Add(cell);

            colIndex = colIndex + 1;
            cell = new FileVerification.Model.Cell();
            cell.RowIndex = index;
            cell.ColIndex = colIndex;
            cell.OriginalValue = TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(33086);
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.Width = 200;
            rowInfo.Cells.Add(cell);
            cells.Add(cell);
            wordTable.Rows.Add(rowInfo);
            index++;

            #endregion

            // Non-null column definitions, used further down only to look up each cell's alignment
            // by column Name.
            var columns =
                tb.TabColumns.Where(
                    r =>
                        r != null).ToArray();

            // A null or empty TabRows falls through to the three blank rows in the else branch.
            if (tb.TabRows != null && tb.TabRows.Count > 0)
            {
                foreach (
                    ProjectSpecializedRowInfo customizeRowInfo in
                        tb.TabRows)
                {
                    // Each data row restarts at column 1; colIndex advances only for cells that
                    // are written or for the merged first column.
                    colIndex = 1;
                    rowInfo =
                        new FileVerification.Model.Row();


                    // Passes the key names the row uses for its id and grouping values;
                    // GetCustomizeRowSpan reads those entries in neighbouring rows to decide the
                    // merge.
                    int rowSpan =
                        GetCustomizeRowSpan(tb, customizeRowInfo,
                            customizeRowInfo.TabRows.FirstOrDefault(f => f.Key == TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(32800)).Key,
                            customizeRowInfo.TabRows.FirstOrDefault(f => f.Key == TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(37992)).Key);

                    foreach (
                        var column in
                            customizeRowInfo.TabRows)
                    {
                        var cellInfo = column.Value;
                        // A cell is shown only if a validation entry for the same table has a
                        // SourceColName equal to the cell's MarkName after trimming both sides.
                        var valmode =
                            bidderFile.ValidateList.FirstOrDefault(
                                v =>
                                    v.SourceColName != null &&
                                    v.SourceColName.Trim() ==
                                    cellInfo.MarkName.Trim() &&
                                    v.TableId == tb.Id);

                        // Skipped cells do not advance colIndex, so any later cells in the same
                        // row move one column to the left.
                        if (valmode == null ||
                            valmode.IsShowInWordTable ==
                            TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(4224))
                        {
                            continue;
                        }

                        cell = new FileVerification.Model.Cell();
                        cell.RowIndex = index;
                        cell.ColIndex = colIndex;

                        // Only the column whose Name matches the first header cell's text takes
                        // part in vertical merging.
                        if (column.Value.Name ==
                            TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(28382))
                        {
                            // The cell is skipped, but colIndex still moves past the column
                            // covered by the merged cell above.
                            if (rowSpan == -1)
                            {
                                colIndex++;
                                continue;
                            }
                            else
                            {
                                // A non-negative rowSpan marks the top of a group; for example,
                                // three rows with ids 1, 2, 3 and equal grouping values give the
                                // top row a RowSpan of 2, while the other two get -1 and are
                                // skipped.
                                cell.RowSpan = rowSpan;
                            }
                        }

                        // Yes/no columns: the raw value is mapped to one of two YesOrNo member
                        // names and centred.
                        if (valmode.TypeInword ==
                            TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(26626))
                        {
                            // Only a non-null value matching either compared value (the first one
                            // tested in lower case) becomes 否; null, empty or any other value
                            // becomes 是.
                            if (
                                cellInfo.Value != null &&
                                (cellInfo.Value.ToLower() ==
                                 TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(8306) ||
                                 cellInfo.Value ==
                                 TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(2970)))
                            {
                                cell.OriginalValue = YesOrNo.否.ToString();
                            }
                            else
                            {
                                cell.OriginalValue = YesOrNo.是.ToString();
                            }

                            cell.Style.HorizontalAlignment =
                                WdHorizontalAlignment
                                    .wdAlignHorizontalCenter;
                        }
                        else
                        {
                            // Three date types, each with its own output format; a value is
                            // reformatted only when it is non-empty and DateTime.TryParse accepts
                            // it under the current culture, otherwise the raw text is kept.
                            DateTime d;
                            if (valmode.Type.ToLower() ==
                                TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(11140) &&
                                !string.IsNullOrEmpty(cellInfo.Value) &&
                                DateTime.TryParse(cellInfo.Value, out d))
                            {
                                cell.OriginalValue =
                                    d.ToString(
                                        TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(22846));
                            }
                            else if (valmode.Type.ToLower() ==
                                     TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(22834) &&
                                     !string.IsNullOrEmpty(cellInfo.Value) &&
                                     DateTime.TryParse(cellInfo.Value, out d))
                            {
                                cell.OriginalValue =
                                    d.ToString(
                                        TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(11188));
                            }
                            else if (valmode.Type.ToLower() ==
                                     TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(11160) &&
                                     !string.IsNullOrEmpty(cellInfo.Value) &&
                                     DateTime.TryParse(cellInfo.Value, out d))
                            {
                                cell.OriginalValue =
                                    d.ToString(
                                        TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(25722));
                            }
                            else
                            {
                                cell.OriginalValue = cellInfo.Value;
                            }
                        }

                        // Alignment comes from the first non-null column definition with the same
                        // Name; with no match align is null and none of the three branches apply.
                        var align =
                            columns.Where(
                                c =>
                                    c.Name == column.Value.Name)
                                .Select(c => c.Align)
                                .FirstOrDefault();

                        // This alignment overrides the centring set in the yes/no branch; an
                        // unrecognised Align leaves whatever alignment was already on the cell.
                        if (align ==
                            TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(33124))
                        {
                            cell.Style.HorizontalAlignment =
                                WdHorizontalAlignment
                                    .wdAlignHorizontalLeft;
                        }
                        else if (align ==
                                 TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(33136))
                        {
                            cell.Style.HorizontalAlignment =
                                WdHorizontalAlignment
                                    .wdAlignHorizontalCenter;
                        }
                        else if (align ==
                                 TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(33152))
                        {
                            cell.Style.HorizontalAlignment =
                                WdHorizontalAlignment
                                    .wdAlignHorizontalRight;
                        }

                        // Checked last, so a matching Identity centres the cell no matter what the
                        // column's Align says.
                        if (valmode != null &&
                            valmode.Identity ==
                            TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(8306))
                        {
                            //居中显示
                            cell.Style.HorizontalAlignment =
                                WdHorizontalAlignment
                                    .wdAlignHorizontalCenter;
                        }

                        // colIndex advances only after a written cell, which keeps columns packed
                        // when earlier cells were skipped.
                        rowInfo.Cells.Add(cell);
                        colIndex++;
                    }

                    wordTable.Rows.Add(rowInfo);
                    index++;
                }
            }
            else
            {
                // Without data rows the table still gets three empty rows so it keeps its shape.
                for (int i = 0; i < 3; i++)
                {
                    rowInfo = new FileVerification.Model.Row();
                    // Copies column position and span from the header template, so each blank row
                    // has one empty cell per column 1 to 8, in the order the headers were created.
                    foreach (var c in cells)
                    {
                        cell = new Cell();
                        cell.RowIndex = index;
                        cell.ColIndex = c.ColIndex;
                        cell.ColSpan = c.ColSpan;

                        cell.Style.HorizontalAlignment =
                            WdHorizontalAlignment
                                .wdAlignHorizontalLeft;

                        cell.Style.VerticalAlignment =
                            WdVerticalAlignment
                                .wdAlignVerticalCenter;

                        rowInfo.Cells.Add(cell);
                    }

                    wordTable.Rows.Add(rowInfo);
                    index++;
                }
            }

            // Rows are in the order they were added, matching the increasing RowIndex values.
            return wordTable;
        }

        #endregion


        #region <zh-CN>判断行是否合并 2016-7-25</zh-CN><en>2016-7-25</en>

        /// <summary>
        /// <zh-CN>判断行是否合并 2016-7-25</zh-CN>
        /// </summary>
        /// <param name="listOrderby">报表</param>
        /// <param name="Row">行内容</param>
        /// <param name="id">自定义ID</param>
        /// <param name="properties">自定义属性</param>
        /// <returns></returns>
        public static int GetCustomizeRowSpan(
            ProjectTable listOrderby,
            ProjectSpecializedRowInfo Row, String id,
            String properties)
        {
            // Zero is the result for a row that neither extends into the next row nor is covered
            // by the row above.
            int rowCount = 0;

            // With one row there is nothing to merge, so the row gets 0.
            if (listOrderby == null || Row == null ||
                listOrderby.TabRows.Count == 1)
            {
                return rowCount;
            }

            // Row is expected to be an element of listOrderby.TabRows, since its position is used
            // to reach its neighbours.
            int index = listOrderby.TabRows.IndexOf(Row);

            // The first row cannot be covered by a row above, so it only counts how far its group
            // reaches downward.
            if (index == 0)
            {
                //计算return 行值
                for (int i = index; i < listOrderby.TabRows.Count; i++)
                {
                    // Stops at the last row, since it has no following row to compare with.
                    if (i < listOrderby.TabRows.Count() -
                        1)
                    {
                        ProjectSpecializedRowInfo row =
                            listOrderby.TabRows[i];
                        ProjectSpecializedRowInfo crow =
                            listOrderby.TabRows[i + 1];

                        // A pair continues the group when the id value strictly increases and the
                        // grouping value is equal; both id values must parse as Int32, or
                        // Int32.Parse throws and the exception propagates.
                        if (Int32.Parse(row.TabRows[id].Value) <
                            Int32.Parse(crow.TabRows[id].Value)
                            &&
                            row.TabRows[properties].Value ==
                            crow.TabRows[properties].Value)
                        {
                            rowCount += 1;
                        }
                        else
                        {
                            break;
                        }
                    }
                    else
                    {
                        // Each continuing pair adds one, so the count is the number of following
                        // rows in the group, not the group size.
                        break;
                    }
                }
            }
            else
            {
                // Compares the row with the one directly above it to see whether it lies inside a
                // merge that started earlier.
                ProjectSpecializedRowInfo right =
                    listOrderby.TabRows[index - 1];

                // Example: ids 1, 2, 3, 1 with grouping values A, A, A, B; rows 1 and 2 return -1
                // here because the row above has a smaller id and the same value, while row 3
                // fails (3 is not below 1).
                if (Int32.Parse(right.TabRows[id].Value) <
                    Int32.Parse(Row.TabRows[id].Value) &&
                    right.TabRows[properties].Value ==
                    Row.TabRows[properties].Value)
                {
                    return -1;
                }
                else
                {
                    // A row that starts a new group counts forward exactly as the first row does;
                    // in the example row 3 is last, so the loop exits at once and 0 is returned.
                    for (int i = index; i < listOrderby.TabRows.Count; i++)
                    {
                        if (i < listOrderby.TabRows.Count() -
                            1)
                        {
                            ProjectSpecializedRowInfo row =
                                listOrderby.TabRows[i];
                            ProjectSpecializedRowInfo crow =
                                listOrderby.TabRows[i + 1];

                            if (Int32.Parse(row.TabRows[id].Value) <
                                Int32.Parse(crow.TabRows[id].Value) &&
                                row.TabRows[properties].Value ==
                                crow.TabRows[properties].Value)
                            {
                                rowCount += 1;
                            }
                            else
                            {
                                break;
                            }
                        }
                        else
                        {
                            break;
                        }
                    }
                }
            }

            // Returns 0 or the count of following rows in the group; -1 is returned earlier only
            // for covered rows.
            return rowCount;
        }

        #endregion

        #region [8.16 Private Methods]

        #endregion

        #region <zh-CN>水运建设自定义方法</zh-CN><en>水运建设自定义方法</en>

        //可以在这里添加方法，或者类。
        //Methods and Class could be added here.

        #endregion
    }
}
