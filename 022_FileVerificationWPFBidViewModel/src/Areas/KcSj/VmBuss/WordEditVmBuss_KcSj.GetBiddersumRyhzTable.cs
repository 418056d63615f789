/*
 * Builds WordDataTable models for two bid-document tables from a bidder's file data: a project
 * staff summary (项目人员汇总) and a comparison detail table (比较明细). Both methods take the first input
 * ProjectTable whose Identity is null and whose name contains a key text. Each also needs a
 * matching entry in bidderFile.TableValidateList, and returns null if either lookup fails. They
 * then write fixed or column-driven header rows, followed by one Word row per source row. Along
 * the way they drop cells whose validation entry is missing or marked 否, and format yes/no and
 * date values from that entry. Row and column indexes are 1-based and advance only as cells are
 * added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using System.Collections;
using FileVerification.Common;
using FileVerification.EnvironmentUtil;
using FileVerification.Model;

namespace FileVerification.WPF.Bid.ViewModel.Areas.KcSj.VmBuss
{
    public partial class WordEditVmBuss_KcSj : WordeEditVmBussBase
    {
        /// <summary>
        /// 项目人员汇总
        /// 无论是独立表格还是论人员嵌入的表格都可以用此方法
        /// </summary>
        /// <param name="bidderFile"></param>
        /// <param name="inputTableList"></param>
        /// <param name="markName"></param>
        /// <returns></returns>
        public WordDataTable GetBiddersumRyhzTable(BidderFileInfo bidderFile, IList<ProjectTable> inputTableList, string markName)
        {
            // Only the first table whose name contains 项目人员汇总 is used, and tables with a non-null
            // Identity are never matched, so a second table with that name is ignored.
            var tb = inputTableList.FirstOrDefault(u =>
            u.Identity == null &&
            u.Name.Contains("项目人员汇总")

            );
            // A null result means "no such table", so callers must handle null rather than an
            // empty table.
            if (tb == null) return null;
            var tableValidate = bidderFile.TableValidateList.FirstOrDefault(r =>
            r.Name == tb.Name);
            // The validation entry is matched by exact table name, while the table itself was
            // found by substring, so a name mismatch here also yields null.
            if (tableValidate == null) return null;
            var wordTable = new WordDataTable();

            // The Word bookmark defaults to the table name and is replaced only by a non-empty
            // WordMark, so an empty WordMark keeps the table name.
            wordTable.MarkName = tb.Name;
            if (!string.IsNullOrEmpty(tableValidate.WordMark))
                wordTable.MarkName = tableValidate.WordMark;

            // Generated rows start at row 1, or at row 2 when IsUpdateTableTitle is 是, so every
            // later row index is shifted down by one in that case.
            int rowIndex = 1;
            if (tableValidate.IsUpdateTableTitle == "是")
            {
                rowIndex = 2;
            }
            wordTable.TableName = tb.Name;
            // Fixed at 11 because the widest header cell below sits at column 11.
            wordTable.CellCount = 11;
            // Collects the header cells that act as the column template for blank rows when the
            // table has no data rows.
            var cells = new List<Cell>();

            // First header row: columns 1 to 7 each hold one heading with RowSpan 1, 备注 starts at
            // column 8 spanning two columns, and the last heading sits at column 11.
            var colIndex = 1;

            var row = new Row();
            var cell = new Cell();
            cell.RowIndex = rowIndex;
            cell.RowSpan = 1;
            cell.ColIndex = colIndex;
            cell.OriginalValue = "序号";
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.Width = 100;
            row.Cells.Add(cell);
            cells.Add(cell);
            colIndex++;

            cell = new Cell();

            cell.RowIndex = rowIndex;
            cell.RowSpan = 1;
            cell.ColIndex = colIndex;
            cell.OriginalValue = "拟投入人员姓名";
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.Width = 150;
            row.Cells.Add(cell);
            cells.Add(cell);
            colIndex++;

            cell = new Cell();

            cell.RowIndex = rowIndex;
            cell.RowSpan = 1;
            cell.ColIndex = colIndex;
            cell.OriginalValue = "职位分工";
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.Width = 100;
            row.Cells.Add(cell);
            cells.Add(cell);
            colIndex++;


            cell = new Cell();

            cell.RowIndex = rowIndex;
            cell.RowSpan = 1;
            cell.ColIndex = colIndex;
            cell.OriginalValue = "职称或注册执业资格（注册号）";
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.Width = 150;
            row.Cells.Add(cell);
            cells.Add(cell);
            colIndex++;

            cell = new Cell();
            cell.RowSpan = 1;
            cell.RowIndex = rowIndex;
            cell.ColIndex = colIndex;
            cell.OriginalValue = "注册专业";
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.Width = 200;
            row.Cells.Add(cell);
            cells.Add(cell);
            colIndex++;

            cell = new Cell();

            cell.RowSpan = 1;
            cell.RowIndex = rowIndex;
            cell.ColIndex = colIndex;
            cell.OriginalValue = "社保证明（月份）";
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.Width = 100;
            row.Cells.Add(cell);
            cells.Add(cell);
            colIndex++;

            cell = new Cell();
            cell.RowSpan = 1;
            cell.RowIndex = rowIndex;
            cell.ColIndex = colIndex;
            cell.OriginalValue = "联系电话";
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.Width = 100;
            row.Cells.Add(cell);
            cells.Add(cell);
            colIndex++;

            // The 备注 cell is added to the row but not to the template list, so blank rows get no
            // cell for it.
            cell = new Cell();
            cell.RowIndex = rowIndex;
            cell.ColIndex = colIndex;
            cell.ColSpan = 2;
            cell.OriginalValue = "备注";
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.Width = 200;
            row.Cells.Add(cell);

            // Moves from column 8 to column 11, past the columns that the second header row fills.
            colIndex += 3;

            cell = new Cell();

            cell.RowSpan = 1;
            cell.RowIndex = rowIndex;
            cell.ColIndex = colIndex;
            cell.OriginalValue = "从何专业毕业或工作年限";
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.Width = 120;
            row.Cells.Add(cell);
            cells.Add(cell);


            // The first header row is complete, and rowIndex moves on so the sub-headings land one
            // row lower.
            wordTable.Rows.Add(row);
            rowIndex++;

            // Restarts at column 8, so the three sub-headings of the second header row occupy
            // columns 8, 9 and 10.
            colIndex = 8;
            row = new Row();

            cell = new Cell();
            cell.RowIndex = rowIndex;
            cell.ColIndex = colIndex;
            cell.OriginalValue = "理论专业";
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.Width = 100;
            row.Cells.Add(cell);
            cells.Add(cell);
            colIndex++;

            cell = new Cell();

            cell.RowIndex = rowIndex;
            cell.ColIndex = colIndex;
            cell.OriginalValue = "实施年限";
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.Width = 100;
            row.Cells.Add(cell);
            cells.Add(cell);
            colIndex++;

            cell = new Cell();

            cell.RowIndex = rowIndex;
            cell.ColIndex = colIndex;
            cell.OriginalValue = "从何专业毕业或工作年限";
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.Width = 200;
            row.Cells.Add(cell);
            cells.Add(cell);

            wordTable.Rows.Add(row);
            rowIndex++;

            // Only column definitions whose Indenty is null take part in the alignment lookup
            // below.
            var columns = tb.TabColumns.Where(u => u.Indenty == null).ToArray();
            if (tb.TabRows != null && tb.TabRows.Count > 0)
            {
                #region 原程序 - 保存直接格式化的信息
                // Each source row becomes one Word row, and its cells are renumbered from column
                // 1.
                foreach (var sourceRow in tb.TabRows)
                {
                    colIndex = 1;
                    row = new Row();
                    // Cells are written in ColIndex order, with Name breaking ties, rather than in
                    // the row's own enumeration order.
                    foreach (var column in sourceRow.TabRows.OrderBy(u => u.Value.ColIndex).ThenBy(r=>r.Value.Name))
                    {
                        var cellInfo = column.Value;
                        // A cell needs a validation entry with the same Name and Number, and the
                        // first such entry decides how it is shown.
                        var validateInfo = bidderFile.ValidateList.FirstOrDefault(u => u.Name == cellInfo.Name && u.Number == cellInfo.Number);
                        // Skipped cells do not advance colIndex, so the remaining cells shift
                        // left; for example, hiding the third of five cells puts the fourth at
                        // column 3.
                        if (validateInfo == null) continue;
                        if (validateInfo.IsShowInWordTable == "否") continue;
                        cell = new Cell();
                        cell.RowIndex = rowIndex;
                        cell.ColIndex = colIndex;

                        #region 格式化数据
                        // Yes/no fields become 是 only for 是 or √, and any other value, including
                        // null or empty, becomes 否.
                        if (validateInfo.TypeInword == "是否")
                        {
                            if (cellInfo.Value != null && (cellInfo.Value.ToLower() == "是" || cellInfo.Value == "√"))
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
                            DateTime dt_Temp;
                            // The three date types use different output patterns; a missing or
                            // unparsable value, or any other type, keeps the raw text unchanged.
                            if (validateInfo.Type.ToLower() == "date" && !string.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out dt_Temp))
                                cell.OriginalValue = dt_Temp.ToString("yyyy年MM月");
                            else if (validateInfo.Type.ToLower() == "datetime" && !string.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out dt_Temp))
                                cell.OriginalValue = dt_Temp.ToString("yyyy年MM月dd日");
                            else if (validateInfo.Type.ToLower() == "datetime2" && !string.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out dt_Temp))
                                cell.OriginalValue = dt_Temp.ToString("yyyy/MM/dd");
                            else
                                cell.OriginalValue = cellInfo.Value;
                        }
                        #endregion
                        var alignment = columns.Where(u => u.Name == cellInfo.Name).Select(u => u.Indenty).FirstOrDefault();
                        switch (alignment)
                        {
                            case "01":
                                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                                break;
                            case "02":
                                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                break;
                            case "03":
                                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                                break;
                            default:
                                break;
                        }
                        // A validation Identity of 是 forces centred text and overrides any
                        // alignment set above, because it runs last.
                        if (validateInfo != null && validateInfo.Identity == "是")
                        {
                            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                        }

                        row.Cells.Add(cell);
                        colIndex++;

                    }
                    // Each source row adds exactly one Word row, even if all its cells were
                    // skipped.
                    wordTable.Rows.Add(row);
                    rowIndex++;
                }
                #endregion
            }
            else
            {
                // With no data rows, three empty rows are emitted. Each has one cell per template
                // header cell, 11 in all, copying that cell's ColIndex and ColSpan and
                // left-aligned.
                for (int i = 0; i < 3; i++)//空白情况生成3行
                {
                    row = new Row();
                    foreach (var item in cells)
                    {
                        cell = new Cell();
                        cell.RowIndex = rowIndex;
                        cell.ColIndex = item.ColIndex;
                        cell.ColSpan = item.ColSpan;
                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        row.Cells.Add(cell);
                    }
                    wordTable.Rows.Add(row);
                    rowIndex++;
                }
            }

            // The table holds the two header rows followed by either the data rows or the three
            // blank rows.
            return wordTable;
        }


        /// <summary>
        /// 比较明细表
        /// </summary>
        /// <param name="bidderFile"></param>
        /// <param name="inputTableList"></param>
        /// <returns></returns>
        public WordDataTable GetBjmxb(BidderFileInfo bidderFile, IList<ProjectTable> inputTableList)
        {
            // Same lookup rule as the staff summary: the first table with a null Identity whose
            // name contains 比较明细.
            var tb = inputTableList.FirstOrDefault(u =>
            u.Identity == null &&
            u.Name.Contains("比较明细")

            );
            if (tb == null) return null;
            var tableValidate = bidderFile.TableValidateList.FirstOrDefault(r =>
            r.Name == tb.Name);
            if (tableValidate == null) return null;
            var wordTable = new WordDataTable();
            // TableName is always the table name, while MarkName takes a non-empty WordMark when
            // one exists.
            wordTable.MarkName = tb.Name;
            wordTable.TableName = tb.Name;
            if (!string.IsNullOrEmpty(tableValidate.WordMark))
                wordTable.MarkName = tableValidate.WordMark;

            // The header row sits at row 1, or at row 2 when IsUpdateTableTitle is 是.
            int rowIndex = 1;
            if (tableValidate.IsUpdateTableTitle == "是")
            {
                rowIndex = 2;
            }
            wordTable.TableName = tb.Name;
            var row = new Row();
            var cell = new Cell();
            int colIndex = 1;
            // Only column definitions with a null Indenty drive the header and the alignment
            // lookup.
            var columns = tb.TabColumns.Where(u => u.Indenty == null).ToArray();
            // True unless the first project info with PackageName 无项目因素 has Budget 村道部分无项目因素; with
            // no such project info it is also true, so the 量材价（%） column is dropped by default.
            bool isNotExistsProject = bidderFile.ProjectInfoList.Where(u => u.PackageName == "无项目因素").Select(u => u.Budget).FirstOrDefault() != "村道部分无项目因素";
            //设置固定的表格信息
            Dictionary<string, float> columnWidthDic = new Dictionary<string, float>();
            // Widths apply only to headings with these exact names; any other heading keeps the
            // default cell width.
            columnWidthDic.Add("序号", 80);
            columnWidthDic.Add("投标人", 120);
            columnWidthDic.Add("拟选派项目负责人", 200);
            columnWidthDic.Add("项目/政策因素已占比重（%）", 100);
            columnWidthDic.Add("量材价（%）", 100);
            columnWidthDic.Add("非量材价（%）", 100);
            columnWidthDic.Add("管理及能力因素（%）", 100);
            // One header cell per column definition, in definition order, numbered from column 1.
            foreach (var column in columns)
            {
                // Skipping here without advancing colIndex keeps the header numbering matched to
                // the data rows, which skip the same column.
                if (isNotExistsProject && column.Name == "量材价（%）")
                    continue;
                cell = new Cell();
                cell.RowIndex = rowIndex;
                cell.ColIndex = colIndex;
                cell.OriginalValue = column.Name;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                if (columnWidthDic.ContainsKey(column.Name))
                    cell.Style.Width = columnWidthDic[column.Name];
                row.Cells.Add(cell);
                colIndex++;
            }
            // CellCount is the number of header cells written; for example, seven columns with
            // 量材价（%） dropped leave colIndex at 7 and CellCount at 6.
            wordTable.CellCount = colIndex - 1;
            wordTable.Rows.Add(row);
            rowIndex++;

            int rowspanTmep = 1;
            if (tb.TabRows != null && tb.TabRows.Count > 0)
            {
                // Holds the bidder name of the current group of consecutive rows, so each group is
                // measured only once.
                string tmp = null;
                #region 原处理程序 - 保存已格式化信息的表格
                foreach (var item in tb.TabRows)
                {
                    // For the first row of a group, num becomes the group's size; for later rows
                    // of the same group it becomes -1.
                    int num = 0;

                    if (rowspanTmep++ <= tb.TabRows.Count)
                    {
                        // Grouping reads the 投标人名称 entry of every row, so each source row must
                        // carry that entry.
                        if (tmp != null && tmp == item.TabRows["投标人名称"].Value)
                        {
                            num = -1;
                        }
                        else
                        {
                            tmp = item.TabRows["投标人名称"].Value;
                            // Counts consecutive rows from this one that share the bidder name.
                            // For example, names A, A, A, B give num 3 for the first A, -1 for the
                            // next two, and 1 for B.
                            for (int i = tb.TabRows.IndexOf(item); i < tb.TabRows.Count; i++)
                            {
                                if (tmp != tb.TabRows[i].TabRows["投标人名称"].Value)
                                {
                                    break;
                                }
                                num++;
                            }
                        }
                    }
                    colIndex = 1;
                    row = new Row();
                    // Cells are written in the row's own enumeration order, with no sorting by
                    // ColIndex.
                    foreach (var column in item.TabRows)
                    {
                        var cellInfo = column.Value;
                        // Dropped before the validation lookup, in step with the header row.
                        if (isNotExistsProject && cellInfo.Name == "量材价（%）")
                            continue;
                        var validateInfo = bidderFile.ValidateList.FirstOrDefault(u => u.Name == cellInfo.Name && u.Number == cellInfo.Number);
                        // Cells with no validation entry, or one marked 否, are skipped and do not
                        // advance colIndex.
                        if (validateInfo == null) continue;
                        if (validateInfo.IsShowInWordTable == "否") continue;

                        cell = new Cell();
                        cell.RowIndex = rowIndex;
                        cell.ColIndex = colIndex;
                        #region 报目标价
                        // The 投标人 cell is vertically merged over its group of rows, and only the
                        // group's first row writes it.
                        if (cellInfo.Name == "投标人")
                        {
                            if (num > 0)
                            {
                                // RowSpan is set to num minus one; for example, a group of 3 gives
                                // RowSpan 2, and a single row gives RowSpan 0.
                                cell.RowSpan = num - 1;
                            }
                            else
                            {
                                // Rows after the first in a group write no 投标人 cell but still
                                // advance colIndex, so their later cells stay under the right
                                // headings.
                                colIndex++;
                                continue;
                            }
                            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        }

                        #endregion
                        #region 格式化数据
                        // Same value formatting as the staff summary: 是 or √ become 是, anything
                        // else 否, and date types use their fixed patterns when the value parses.
                        if (validateInfo.TypeInword == "是否")
                        {
                            if (cellInfo.Value != null && (cellInfo.Value.ToLower() == "是" || cellInfo.Value == "√"))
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
                            DateTime dt_Temp;
                            if (validateInfo.Type.ToLower() == "date" && !string.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out dt_Temp))
                                cell.OriginalValue = dt_Temp.ToString("yyyy年MM月");
                            else if (validateInfo.Type.ToLower() == "datetime" && !string.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out dt_Temp))
                                cell.OriginalValue = dt_Temp.ToString("yyyy年MM月dd日");
                            else if (validateInfo.Type.ToLower() == "datetime2" && !string.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out dt_Temp))
                                cell.OriginalValue = dt_Temp.ToString("yyyy/MM/dd");
                            else
                                cell.OriginalValue = cellInfo.Value;
                        }
                        #endregion
                        var alignment = columns.Where(u => u.Name == cellInfo.Name).Select(u => u.Indenty).FirstOrDefault();
                        switch (alignment)
                        {
                            case "01":
                                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                                break;
                            case "02":
                                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                break;
                            case "03":
                                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                                break;
                            default:
                                break;
                        }
                        // A validation Identity of 是 overrides any earlier alignment with centred
                        // text.
                        if (validateInfo != null && validateInfo.Identity == "是")
                        {
                            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                        }

                        row.Cells.Add(cell);
                        colIndex++;
                    }
                    // Each source row adds one Word row, even when its 投标人 cell was left out.
                    wordTable.Rows.Add(row);
                    rowIndex++;
                }
                #endregion
            }
            // With no data rows, the table holds only the header row, and no blank rows are added
            // here.
            return wordTable;
        }
    }
}
