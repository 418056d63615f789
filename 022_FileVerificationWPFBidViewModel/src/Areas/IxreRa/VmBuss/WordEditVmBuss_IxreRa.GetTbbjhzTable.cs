/*
 * Builds Word table models (WordDataTable) from a bidder's project tables. Each model has a header
 * row, then one row per entered data row, or three blank rows when the table has no rows.
 * GetTbbjhzTable uses a fixed seven-column header and fills the 备注 cell from the bidder's price
 * entries according to the price mode. It also merges the 序号 and 备注 cells across rows using
 * GetCustomizeRowSpan. GetXmfxtzgsb takes its header from the table's customize columns, sums
 * every Fee value, and adds a closing total row. Both methods format each cell from its
 * ValidateInfo, matched by Id against bidderFile.ValidateList.
 */
using System;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;
using System.Linq;
using System.Collections.Generic;

namespace FileVerification.WPF.Bid.ViewModel.Areas.IxreRa.VmBuss
{
    public partial class WordEditVmBuss_IxreRa : WordeEditVmBussBase
    {
        /// <summary>
        /// Returns null when no table in inputTableList has the name markName, or when the bidder
        /// has no TableValidate with that table's name; callers must handle a null result.
        /// </summary>
        public WordDataTable GetTbbjhzTable(BidderFileInfo bidderFile, IList<ProjectTable> inputTableList, string markName)
        {
            ProjectTable tb = inputTableList.FirstOrDefault(p => p.Name == markName);
            if (tb == null)
                return null;

            TableValidate tableValidate = bidderFile.TableValidateList.FirstOrDefault(p => p.Name == tb.Name);
            if (tableValidate == null)
                return null;

            WordDataTable wordDataTable = new WordDataTable();

            // The Word mark defaults to the table name and is replaced by the TableValidate's
            // WordMark only when that is non-empty.
            wordDataTable.MarkName = tb.Name;
            if (!string.IsNullOrEmpty(tableValidate.WordMark))
                wordDataTable.MarkName = tableValidate.WordMark;

            // Row numbering starts at 1, or at 2 when IsUpdateTableTitle is "1". In the second
            // case the header gets RowIndex 2 and the first data row gets 3.
            int rowIndex = 1;
            if (tableValidate.IsUpdateTableTitle == "1")
                rowIndex = 2;

            wordDataTable.TableName = tb.Name;

            // Header texts and widths are paired by index, so both arrays must keep the same
            // length; CellCount follows the header array.
            string[] headerNames = { "序号", "项目名称", "单位", "数量", "单价(元)", "合价(元)", "备注" };
            float[] headerWidths = { 100, 200, 100, 120, 100, 100, 150 };
            wordDataTable.CellCount = headerNames.Length;

            List<Cell> cols = new List<Cell>();
            int cellIndex = 1;
            Row row = new Row();
            Cell cell = new Cell();

            for (int index = 0; index < headerNames.Length; index++)
            {
                cell = new Cell();
                cell.RowIndex = rowIndex;
                cell.RowSpan = 0;
                cell.ColIndex = cellIndex;
                cell.OriginalValue = headerNames[index];
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.Width = headerWidths[index];

                row.Cells.Add(cell);

                // The header cells are also kept in cols so the blank-row branch can copy their
                // column index and span.
                cols.Add(cell);
                cellIndex++;
            }
            wordDataTable.Rows.Add(row);
            rowIndex++;

            // Only customize columns are searched later for a cell's Word alignment.
            ProjectSpecializedInfo[] columns = tb.TabColumns.Where(p => p.IsCustomizeColumn).ToArray();

            //根据界面内容赋值
            if (tb.TabRows != null && tb.TabRows.Count > 0)
            {
                foreach (ProjectSpecializedRowInfo rowInfo in tb.TabRows)
                {
                    cellIndex = 1;
                    row = new Row();

                    // The keys of the columns named 序号 and 备注 are passed in. The result becomes
                    // the RowSpan of those two cells, and -1 means their cells are left out for
                    // this row.
                    int rowSpan = GetCustomizeRowSpan(tb, rowInfo,
                        rowInfo.TabRows.FirstOrDefault(a => a.Value.Name == "序号").Key,
                        rowInfo.TabRows.FirstOrDefault(a => a.Value.Name == "备注").Key);

                    foreach (KeyValuePair<string, ProjectSpecializedInfo> column in rowInfo.TabRows)
                    {
                        ProjectSpecializedInfo cellInfo = column.Value;
                        ValidateInfo validateInfo = bidderFile.ValidateList.FirstOrDefault(p => p.Id == cellInfo.Id);
                        // A hidden or unvalidated cell is skipped without advancing cellIndex, so
                        // the cells after it take lower column numbers.
                        if (validateInfo == null || validateInfo.IsShowInWordTable == YesOrNo.否.ToString())
                            continue;

                        cell = new Cell();
                        cell.RowIndex = rowIndex;
                        cell.ColIndex = cellIndex;

                        if (column.Value.Name == "序号")
                        {
                            // When rowSpan is -1, cellIndex still advances even though no cell is
                            // added, so the later columns keep their positions under the merged
                            // cell from an earlier row.
                            if (rowSpan == -1)
                            {
                                cellIndex++;
                                continue;
                            }
                            cell.RowSpan = rowSpan;
                        }

                        if (column.Value.Name == "备注")
                        {
                            // The 备注 value is replaced by a price chosen from the bidder's project
                            // info. The PriceModeId value decides how the row's SKey value maps to
                            // a price Id. If a price entry is missing, the cell keeps its entered
                            // value.
                            ProjectNumberInfo priceMode = bidderFile.ProjectInfoList.FirstOrDefault(p => p.Id == "PriceModeId");
                            if (priceMode != null)
                            {
                                // In price mode "1", SKey "0" shows TotalProjectPriceId1 and SKey
                                // "1" shows TotalProjectPriceId2; any other SKey leaves the value
                                // as is.
                                if (priceMode.Value == "1")
                                {
                                    ProjectNumberInfo firstPrice = bidderFile.ProjectInfoList.FirstOrDefault(p => p.Id == "TotalProjectPriceId1");
                                    ProjectNumberInfo secondPrice = bidderFile.ProjectInfoList.FirstOrDefault(p => p.Id == "TotalProjectPriceId2");
                                    // The row must contain an entry with key SKey, because its
                                    // value is read directly.
                                    string rowKind = rowInfo.TabRows.FirstOrDefault(a => a.Key == "SKey").Value.Value;
                                    if (rowKind == "0")
                                    {
                                        if (firstPrice != null)
                                            cellInfo.Value = firstPrice.Value;
                                    }
                                    else if (rowKind == "1" && secondPrice != null)
                                    {
                                        cellInfo.Value = secondPrice.Value;
                                    }
                                }
                                else
                                {
                                    // In any other price mode, SKey "0" shows TotalProjectPriceId,
                                    // "2" shows TotalProjectPriceId1 and "1" shows
                                    // TotalProjectPriceId2.
                                    ProjectNumberInfo totalPrice = bidderFile.ProjectInfoList.FirstOrDefault(p => p.Id == "TotalProjectPriceId");
                                    ProjectNumberInfo firstPrice = bidderFile.ProjectInfoList.FirstOrDefault(p => p.Id == "TotalProjectPriceId1");
                                    ProjectNumberInfo secondPrice = bidderFile.ProjectInfoList.FirstOrDefault(p => p.Id == "TotalProjectPriceId2");
                                    string rowKind = rowInfo.TabRows.FirstOrDefault(a => a.Key == "SKey").Value.Value;
                                    if (rowKind == "0")
                                    {
                                        if (totalPrice != null)
                                            cellInfo.Value = totalPrice.Value;
                                    }
                                    else if (rowKind == "2")
                                    {
                                        if (firstPrice != null)
                                            cellInfo.Value = firstPrice.Value;
                                    }
                                    else if (rowKind == "1" && secondPrice != null)
                                    {
                                        cellInfo.Value = secondPrice.Value;
                                    }
                                }
                            }

                            // The 备注 cell follows the same merge rule as 序号, applied after the
                            // price substitution.
                            if (rowSpan == -1)
                            {
                                cellIndex++;
                                continue;
                            }
                            cell.RowSpan = rowSpan;
                        }

                        #region 日期处理
                        // Formatting is chosen in order, and the first matching branch wins. A
                        // value that is null, empty, or unreadable by DateTime.TryParse under a
                        // date type falls through to the last branch and is shown unchanged.
                        if (validateInfo.TypeInword == "1")//bool类型的值需要转换为YesOrNo
                        {
                            // "true" in any letter case, or "1", gives 是; everything else,
                            // including null, gives 否.
                            if (cellInfo.Value != null && (cellInfo.Value.ToLower() == "true" || cellInfo.Value == "1"))
                                cell.OriginalValue = YesOrNo.是.ToString();
                            else
                                cell.OriginalValue = YesOrNo.否.ToString();
                            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                        }
                        else if (validateInfo.Type.ToLower() == "date" && !string.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out var date))
                        {
                            cell.OriginalValue = date.ToString("yyyy-MM-dd");
                        }
                        else if (validateInfo.Type.ToLower() == "date_month" && !string.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out var date1))
                        {
                            // date_month keeps only month and day, and date_year keeps only the
                            // two-digit year followed by 年.
                            cell.OriginalValue = date1.ToString("MM-dd");
                        }
                        else if (validateInfo.Type.ToLower() == "date_year" && !string.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out var date2))
                        {
                            cell.OriginalValue = date2.ToString("yy年");
                        }
                        else
                        {
                            cell.OriginalValue = cellInfo.Value;
                        }
                        #endregion 日期处理

                        #region 处理左中右对齐
                        // The alignment comes from the customize column with the same Id. If there
                        // is no such column or no value matches, the cell keeps the alignment it
                        // already has, which is centred for the boolean branch.
                        switch (columns.Where(p => p.Id == column.Value.Id).Select(p => p.WordHorizontalAlignment).FirstOrDefault())
                        {
                            case "left":
                                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                                break;
                            case "center":
                                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                break;
                            case "right":
                                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                                break;
                        }

                        // Cells whose ValidateInfo has Identity "1" are always centred, overriding
                        // the column setting.
                        if (validateInfo.Identity == "1")
                        {
                            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                        }
                        #endregion 处理左中右对齐

                        row.Cells.Add(cell);
                        cellIndex++;
                    }
                    wordDataTable.Rows.Add(row);
                    rowIndex++;
                }
            }
            else//空表进行赋值
            {
                // An empty table still gets three blank rows. Each blank cell copies the column
                // index and span of its header cell and is left-aligned.
                for (int i = 0; i < 3; i++)
                {
                    row = new Row();
                    foreach (Cell item in cols)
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
            return wordDataTable;
        }

        /// <summary>
        /// tb must not be null, because its name is read without a check. Unlike GetTbbjhzTable,
        /// this method never returns null and does not consult TableValidate.
        /// </summary>
        public WordDataTable GetXmfxtzgsb(BidderFileInfo bidderFile, ProjectTable tb)
        {
            WordDataTable wordDataTable = new WordDataTable();

            wordDataTable.MarkName = tb.Name;
            if (!string.IsNullOrEmpty(tb.WordMark))
                wordDataTable.MarkName = tb.WordMark;
            wordDataTable.TableName = tb.Name;

            Row row = new Row();
            Cell cell = new Cell();
            int rowIndex = 1;
            int cellIndex = 1;
            // The header is built from the customize columns in their stored order, and CellCount
            // equals their number.
            List<FileVerification.Model.ProjectSpecializedInfo> sheetHeaderList = tb.TabColumns.Where(p => p.IsCustomizeColumn).ToArray().ToList();
            wordDataTable.CellCount = sheetHeaderList.Count;

            Dictionary<string, float> DicTitleColumenWidth = new Dictionary<string, float>();
            Dictionary<string, string> DicTitleHorizontalAlignment = new Dictionary<string, string>();

            List<Cell> cols = new List<Cell>();

            foreach (FileVerification.Model.ProjectSpecializedInfo item in sheetHeaderList)
            {               
                cell = new Cell();
                cell.RowIndex = rowIndex;
                cell.ColIndex = cellIndex;
                cell.OriginalValue = item.Name;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                // A width that converts to 0 falls back to 100.
                int width = FileVerification.Common.Helper.ToInt(item.Width);
                if (width == 0)
                    width = 100;
                cell.Style.Width = width;
                // Both dictionaries are keyed by column Id. Dictionary.Add throws if two customize
                // columns share an Id.
                DicTitleColumenWidth.Add(item.Id, width);
                DicTitleHorizontalAlignment.Add(item.Id, item.WordHorizontalAlignment);

                row.Cells.Add(cell);

                cols.Add(cell);
                cellIndex++;

            }
            wordDataTable.Rows.Add(row);
            rowIndex++;
            // The running total of every shown Fee cell is written into the closing total row.
            decimal totalbid = 0;
            //根据界面内容赋值
            if (tb.TabRows != null && tb.TabRows.Count > 0)
            {
                foreach (ProjectSpecializedRowInfo cellInfo in tb.TabRows)
                {
                    cellIndex = 1;
                    row = new Row();

                    foreach (KeyValuePair<string, ProjectSpecializedInfo> column in cellInfo.TabRows)
                    {
                        ValidateInfo validateInfo = bidderFile.ValidateList.FirstOrDefault(p => p.Id == column.Value.Id);
                        // Only cells with a ValidateInfo that is not marked 否 are emitted. A
                        // skipped cell does not advance cellIndex, so the following cells move
                        // left.
                        if (validateInfo != null && validateInfo.IsShowInWordTable != YesOrNo.否.ToString())
                        {
                            cell = new Cell();
                            cell.RowIndex = rowIndex;
                            cell.ColIndex = cellIndex;
                            // Each shown cell's Id must be a header column Id, or the dictionary
                            // lookup throws KeyNotFoundException.
                            cell.Style.Width = DicTitleColumenWidth[column.Value.Id];
                            cell.OriginalValue = column.Value.Value;

                            if (validateInfo.Id == "Fee")
                            {
                                // Fee is summed from the raw value before any formatting. For
                                // example, values read as 1200.50 and 300 make totalbid 1500.50.
                                totalbid = totalbid + FileVerification.Common.Helper.ToDecimal(column.Value.Value);
                            }

                            #region 日期处理
                            // The same ordered formatting rules as in GetTbbjhzTable apply, except
                            // that boolean cells are not forced to centre here.
                            if (validateInfo.TypeInword == "1")//bool类型的值需要转换为YesOrNo
                            {
                                if (column.Value.Value != null && (column.Value.Value.ToLower() == "true" || column.Value.Value == "1"))
                                    cell.OriginalValue = YesOrNo.是.ToString();
                                else
                                    cell.OriginalValue = YesOrNo.否.ToString();
                            }
                            else if (validateInfo.Type.ToLower() == "date" && !string.IsNullOrEmpty(column.Value.Value) && DateTime.TryParse(column.Value.Value, out var date))
                            {
                                cell.OriginalValue = date.ToString("yyyy-MM-dd");
                            }
                            else if (validateInfo.Type.ToLower() == "date_month" && !string.IsNullOrEmpty(column.Value.Value) && DateTime.TryParse(column.Value.Value, out var date1))
                            {
                                cell.OriginalValue = date1.ToString("MM-dd");
                            }
                            else if (validateInfo.Type.ToLower() == "date_year" && !string.IsNullOrEmpty(column.Value.Value) && DateTime.TryParse(column.Value.Value, out var date2))
                            {
                                cell.OriginalValue = date2.ToString("yy年");
                            }
                            else
                            {
                                cell.OriginalValue = column.Value.Value;
                            }
                            #endregion 日期处理

                            #region 处理左中右对齐
                            // Identity "1" centres the cell. Otherwise the header column's
                            // alignment is used, and an unknown or missing value also centres it.
                            if ((validateInfo.Identity == "1"))
                            {
                                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                            }
                            else
                            {
                                // validateInfo.Id equals the column Id because the ValidateInfo
                                // was matched on it, so this lookup uses the same key as the width
                                // lookup.
                                switch (DicTitleHorizontalAlignment[validateInfo.Id])
                                {
                                    case "left":
                                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                                        break;
                                    case "center":
                                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                        break;
                                    case "right":
                                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                                        break;
                                    default:
                                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                        break;
                                }
                            }
                            #endregion 处理左中右对齐

                            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                            row.Cells.Add(cell);
                            cellIndex++;
                        }
                    }
                    wordDataTable.Rows.Add(row);
                    rowIndex++;
                }
            }
            else//空表进行赋值
            {
                // Blank rows mirror the header cells as in GetTbbjhzTable, and totalbid stays 0 in
                // this case.
                for (int i = 0; i < 3; i++)
                {
                    row = new Row();
                    foreach (Cell item in cols)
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
            // The total row is added after either branch, so rowIndex has already moved past the
            // last data or blank row.
            row = new Row();
            cell = new Cell();
            cell.RowIndex = rowIndex;
            cell.ColIndex = 1;
            // The label cell starts at column 1 and spans 4 columns.
            cell.ColSpan = 4;
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.OriginalValue = "合计(大写)";
            row.Cells.Add(cell);

            cell = new Cell();
            cell.RowIndex = rowIndex;
            cell.ColIndex = 6;
            cell.ColSpan = 0;
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            // A zero total, including the case with no rows, is shown as an empty cell instead of
            // 0. Otherwise the decimal's ToString output is used, so 1500.50 stays 1500.50.
            cell.OriginalValue = totalbid != 0 ? totalbid.ToString() : "";
            row.Cells.Add(cell);

            // The total row is added last, after the header row and then either the data rows or
            // the three blank rows.
            wordDataTable.Rows.Add(row);
            return wordDataTable;
        }
    }
}
