/*
 * Builds in-memory WordDataTable models from a BidderFileInfo's project tables. Each model is a
 * list of Row objects holding Cell objects, and each cell carries its row and column index, width,
 * alignment and text. The two private methods build the same two-column sign-off table. It has one
 * row per "projectsegment" table, and that row's text lists the table's data rows as numbered
 * lines. When there are no such rows it gets two placeholder rows instead, and it always ends with
 * a closing label row. The two methods differ only in how each line is worded, which SelectList
 * category supplies its level code, and the closing label. The public static method instead copies
 * the "segment" project table column by column, adds three blank rows when it has no data, and
 * shares no state with the others.
 */
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace FileVerification.WPF.ViewModel.Areas.KcSj.VmBuss
{
    public partial class WordEditVmBuss_KcSj : WordeEditVmBussBase
    {

        /// <summary>
        ///     获取勘察招标投标书签章页应有表格
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private WordDataTable GetKCBidYyqdTable(BidderFileInfo prjFileInfo)
        {
            #region 投标使用文件签收单

            // The table has two columns: a narrow label column of width 100 and a wide text column
            // of width 550. MarkName and TableName both carry the same title.
            WordDataTable zbxTable = new WordDataTable();
            zbxTable.MarkName = @"投标使用文件签收单";
            zbxTable.TableName = @"投标使用文件签收单";
            zbxTable.CellCount = 2;

            #region 标段信息处理

            // StringBd gathers the text of one segment table at a time. rowIndex counts the
            // segment rows emitted so far and feeds both the row index and the label number.
            string StringBd = string.Empty;
            int rowIndex = 0;
            // Only project tables whose Code is "projectsegment" are used. Each such table with
            // rows yields exactly one table row, not one row per data line.
            var prjTableList = prjFileInfo.ProjectTableList.Where(v => v.Code == "projectsegment");

            if (prjTableList != null && prjTableList.Count() > 0)
            {
                foreach (var prjTable in prjTableList)
                {
                    var prjTableRows = prjTable.TabRows;
                    if (prjTableRows != null && prjTableRows.Count > 0)
                    {
                        Row bdRow = new Row();
                        // The value is added before the increment. So the first segment row gets 0
                        // added to its RowIndex, while rowIndex becomes 1, which is the number
                        // later shown in its label.
                        bdRow.RowIndex += rowIndex++;
                        // index numbers the lines inside this one segment table and restarts at 1
                        // for the next table.
                        int index = 1;
                        foreach (var row in prjTableRows)
                        {
                            if (row.TabRows != null && row.TabRows.Count > 0)
                            {
                                // Collects every cell value except the one named "id", in the
                                // order the row's cells are enumerated. Slots 0, 1 and 2 are then
                                // read by position, so that order decides where each value lands
                                // in the sentence.
                                List<string> valueList = new List<string>();
                                foreach (var item in row.TabRows)
                                {
                                    var cell = item.Value;
                                    if (cell.Name != "id")
                                    {
                                        valueList.Add(cell.Value);
                                    }
                                };

                                // Rows with fewer than three non-id values are dropped without
                                // output and do not use up an index number.
                                if (valueList.Count >= 3)
                                {
                                    string bdStr = "";
                                    // Looks up valueList[2] as an Id in the List of each
                                    // SelectList entry tagged "projectsegment" and takes the first
                                    // non-empty Code found. The result is null when nothing
                                    // matches.
                                    var djLevelId = prjFileInfo.SelectList.Where(v => v.tabId == "projectsegment").Select(v => v.List.Where(h => h.Id == valueList[2]).Select(h => h.Code).FirstOrDefault()).Where(v => !string.IsNullOrEmpty(v)).FirstOrDefault();
                                    // The "（级）" suffix is appended only when no SelectList entry
                                    // has a djLevel equal to that code, which includes the case
                                    // where no code was found.
                                    bool existsDjLevel = !string.IsNullOrEmpty(djLevelId) && prjFileInfo.SelectList.Any(v => v.djLevel == djLevelId);
                                    // "GC" and "WG" get the shorter wording. Example: values A, B,
                                    // GC at index 1 give "1、A本项目涉及B".
                                    if (valueList[2] == "GC" || valueList[2] == "WG")
                                    {
                                        bdStr = string.Format("{0}、{1}本项目涉及{2}",
                                            index++,
                                            valueList[0],
                                            valueList[1]);
                                    }
                                    else
                                    {
                                        // Example: values A, B, C with no matching djLevel give
                                        // "1、A级B，C类（级）". When a match exists, the suffix is empty.
                                        bdStr = string.Format("{0}、{1}级{2}，{3}类{4}",
                                            index++,
                                             valueList[0],
                                             valueList[1],
                                             valueList[2],
                                              existsDjLevel ? "" : "（级）");
                                    }

                                    // Each line is followed by a newline, so the cell shows one
                                    // line per data row.
                                    StringBd += bdStr + Environment.NewLine;
                                }
                            }

                        }
                        // The separator after the last line is trimmed off, so the cell does not
                        // end with an empty line.
                        StringBd = StringBd.TrimEnd(Environment.NewLine);

                        #region 第一行

                        Cell bdCellTemp = new Cell();
                        bdCellTemp.Style.Width = 100;
                        bdCellTemp.Style.HorizontalAlignment = Common.WdHorizontalAlignment.wdAlignHorizontalCenter;
                        bdCellTemp.Style.VerticalAlignment = Common.WdVerticalAlignment.wdAlignVerticalCenter;
                        bdCellTemp.RowIndex = bdRow.RowIndex;
                        bdCellTemp.ColIndex = 1;
                        // rowIndex was already incremented above, so the label number for this
                        // segment row counts from 1 and is passed through Helper.NumberToChinese.
                        string temp = Helper.NumberToChinese(rowIndex);
                        bdCellTemp.OriginalValue = string.Format(@"标段（{0}）", temp);

                        bdRow.Cells.Add(bdCellTemp);

                        Cell bdValueCellTemp3 = new Cell();
                        bdValueCellTemp3.Style.Width = 550;
                        bdValueCellTemp3.RowIndex = bdRow.RowIndex;
                        bdValueCellTemp3.ColIndex = 2;

                        bdValueCellTemp3.OriginalValue = StringBd;
                        bdRow.Cells.Add(bdValueCellTemp3);

                        zbxTable.Rows.Add(bdRow);
                        // Reset here so the next segment table's text starts empty instead of
                        // appending to this one.
                        StringBd = "";
                        #endregion 第一行
                    }
                };
            };

            #endregion 标段信息处理

            // When no segment table produced a row, two placeholder rows are added to keep the
            // table's shape: a first segment label with an empty text cell, and a "子项年限" row with
            // an empty text cell.
            if (zbxTable.Rows.Count == 0)
            {
                Row bdRowNull = new Row();
                bdRowNull.RowIndex += rowIndex++;

                Cell bdCellTemp = new Cell();
                bdCellTemp.Style.Width = 100;
                bdCellTemp.Style.HorizontalAlignment = Common.WdHorizontalAlignment.wdAlignHorizontalCenter;
                bdCellTemp.RowIndex = bdRowNull.RowIndex;
                bdCellTemp.ColIndex = 1;

                bdCellTemp.OriginalValue = "标段（一）";

                bdRowNull.Cells.Add(bdCellTemp);

                Cell bdValueCellTemp3 = new Cell();
                bdValueCellTemp3.Style.Width = 550;
                bdValueCellTemp3.RowIndex = bdRowNull.RowIndex;
                bdValueCellTemp3.ColIndex = 2;
                bdValueCellTemp3.OriginalValue = "";
                bdRowNull.Cells.Add(bdValueCellTemp3);
                zbxTable.Rows.Add(bdRowNull);

                Row bdRowNullYear = new Row();
                bdRowNullYear.RowIndex += rowIndex++;

                Cell bdCellTempYearTemp = new Cell();
                bdCellTempYearTemp.Style.Width = 100;
                bdCellTempYearTemp.Style.HorizontalAlignment = Common.WdHorizontalAlignment.wdAlignHorizontalCenter;
                bdCellTempYearTemp.RowIndex = bdRowNullYear.RowIndex;
                bdCellTempYearTemp.ColIndex = 1;

                bdCellTempYearTemp.OriginalValue = "子项年限";

                bdRowNullYear.Cells.Add(bdCellTempYearTemp);

                Cell bdCell2JJYearTemp = new Cell();
                bdCell2JJYearTemp.Style.Width = 550;
                bdCell2JJYearTemp.RowIndex = bdRowNull.RowIndex;
                bdCell2JJYearTemp.ColIndex = 2;
                bdCell2JJYearTemp.OriginalValue = "";
                bdRowNullYear.Cells.Add(bdCell2JJYearTemp);

                zbxTable.Rows.Add(bdRowNullYear);
            };

            Row zbxTableRow2 = new Row();
            // The closing row's index is one past the number of rows already present, so it
            // follows either the segment rows or the two placeholders.
            zbxTableRow2.RowIndex = zbxTable.Rows.Count() + 1;
            Cell zbxTableCell2_2 = new Cell();
            zbxTableCell2_2.Style.VerticalAlignment = Common.WdVerticalAlignment.wdAlignVerticalCenter;
            zbxTableCell2_2.RowIndex = zbxTableRow2.RowIndex;
            zbxTableCell2_2.ColIndex = 1;
            zbxTableCell2_2.OriginalValue = "查勘单位/设计单位：";
            // This closing row gets a single cell with ColSpan 1, even though the table's
            // CellCount is 2.
            zbxTableCell2_2.ColSpan = 1;
            zbxTableRow2.Cells.Add(zbxTableCell2_2);
            zbxTable.Rows.Add(zbxTableRow2);
            #endregion 投标使用文件签收单

            // The returned table always ends with the closing label row and holds at least two
            // rows.
            return zbxTable;
        }

        /// <summary>
        ///     获取设计招标投标书签章页应有表格
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private WordDataTable GetBidYyqdTable(BidderFileInfo prjFileInfo)
        {
            #region 投标使用文件签收单

            // Same layout and row-building steps as the survey version above. Only the line
            // wording, the level-code lookup and the closing label differ.
            WordDataTable zbxTable = new WordDataTable();
            zbxTable.MarkName = @"投标使用文件签收单";
            zbxTable.TableName = @"投标使用文件签收单";
            zbxTable.CellCount = 2;

            #region 标段信息处理

            string StringBd = string.Empty;
            int rowIndex = 0;
            var prjTableList = prjFileInfo.ProjectTableList.Where(v => v.Code == "projectsegment");

            if (prjTableList != null && prjTableList.Count() > 0)
            {
                foreach (var prjTable in prjTableList)
                {
                    var prjTableRows = prjTable.TabRows;
                    if (prjTableRows != null && prjTableRows.Count > 0)
                    {
                        Row bdRow = new Row();
                        bdRow.RowIndex += rowIndex++;
                        int index = 1;
                        foreach (var row in prjTableRows)
                        {
                            if (row.TabRows != null && row.TabRows.Count > 0)
                            {
                                // Values are collected the same way, skipping the "id" cell. Slots
                                // beyond 2 are optional here and are read with ElementAtOrDefault
                                // further down.
                                List<string> valueList = new List<string>();
                                foreach (var item in row.TabRows)
                                {
                                    var cell = item.Value;
                                    if (cell.Name != "id")
                                    {
                                        valueList.Add(cell.Value);
                                    }
                                };

                                if (valueList.Count >= 3)
                                {
                                    string bdStr = "";

                                    // djLevelId stays empty when none of the tested slots holds a
                                    // value. That later makes existsDjLevel false and adds the
                                    // "（级）" suffix.
                                    string djLevelId = "";
                                    // The first non-empty slot picks the SelectList category, and
                                    // only one category is searched per line. Slot 2 uses
                                    // "projectsegment". Slot 3 uses "huoshenLevelCode" matched
                                    // against slot 7 when there are more than seven values, and
                                    // otherwise "jiegouTypeCode". Next come slot 4 with
                                    // "retainingTypeCode", slot 5 with "tunnelTypeCode", and
                                    // finally slot 1 with "repairTypeCode".
                                    if (!string.IsNullOrEmpty(valueList[2]))
                                    {
                                        djLevelId = prjFileInfo.SelectList.Where(v => v.tabId == "projectsegment").Select(v => v.List.Where(h => h.Id == valueList[2]).Select(h => h.Code).FirstOrDefault())?.Where(v => !string.IsNullOrEmpty(v))?.FirstOrDefault();
                                    }
                                    else if (!string.IsNullOrEmpty(valueList.ElementAtOrDefault(3)))
                                    {
                                        if (valueList.Count > 7)
                                        {
                                            djLevelId = prjFileInfo.SelectList.Where(v => v.tabId == "huoshenLevelCode").Select(v => v.List.Where(h =>
                                                            h.Id == valueList[7]).Select(h => h.Code).FirstOrDefault()).Where(v => !string.IsNullOrEmpty(v))?.FirstOrDefault();
                                        }
                                        else
                                        {
                                            djLevelId = prjFileInfo.SelectList.Where(v => v.tabId == "jiegouTypeCode").Select(v => v.List.Where(h =>
                                                            h.Id == valueList[3]).Select(h => h.Code).FirstOrDefault()).Where(v => !string.IsNullOrEmpty(v))?.FirstOrDefault();
                                        }
                                    }
                                    else if (!string.IsNullOrEmpty(valueList.ElementAtOrDefault(4)))
                                    {
                                        djLevelId = prjFileInfo.SelectList.Where(v => v.tabId == "retainingTypeCode").Select(v => v.List.Where(h =>
                                                            h.Id == valueList[4]).Select(h => h.Code).FirstOrDefault()).Where(v => !string.IsNullOrEmpty(v))?.FirstOrDefault();
                                    }
                                    else if (!string.IsNullOrEmpty(valueList.ElementAtOrDefault(5)))
                                    {
                                        djLevelId = prjFileInfo.SelectList.Where(v => v.tabId == "tunnelTypeCode").Select(v => v.List.Where(h =>
                                                            h.Id == valueList[5]).Select(h => h.Code).FirstOrDefault()).Where(v => !string.IsNullOrEmpty(v))?.FirstOrDefault();
                                    }
                                    else if (!string.IsNullOrEmpty(valueList[1]))
                                    {
                                        djLevelId = prjFileInfo.SelectList.Where(v => v.tabId == "repairTypeCode").Select(v => v.List.Where(h =>
                                                            h.Id == valueList[1]).Select(h => h.Code).FirstOrDefault()).Where(v => !string.IsNullOrEmpty(v))?.FirstOrDefault();
                                    }

                                    bool existsDjLevel = !string.IsNullOrEmpty(djLevelId) && prjFileInfo.SelectList.Any(v => v.djLevel == djLevelId);

                                    // Missing slots come back as null, and string.Format prints
                                    // them as empty. Slot 7 is printed right after the 类 text and
                                    // before slot 3. Example: three values A, B, C with no
                                    // matching djLevel give "1、A级B，C类，，（级）".
                                    bdStr = string.Format("{0}、{1}级{2}，{3}类{4}{5}，{6}{7}，{8}{9}",
                                         index++,
                                         valueList[0],
                                         valueList[1],
                                         valueList[2],
                                         valueList.ElementAtOrDefault(7),
                                         valueList.ElementAtOrDefault(3),
                                         valueList.ElementAtOrDefault(4),
                                         valueList.ElementAtOrDefault(5),
                                         valueList.ElementAtOrDefault(6),
                                        existsDjLevel ? "" : "（级）");

                                    StringBd += bdStr + Environment.NewLine;
                                }
                            }
                        }
                        StringBd = StringBd.TrimEnd(Environment.NewLine);

                        #region 第一行

                        Cell bdCellTemp = new Cell();
                        bdCellTemp.Style.Width = 100;
                        bdCellTemp.Style.HorizontalAlignment = Common.WdHorizontalAlignment.wdAlignHorizontalCenter;
                        bdCellTemp.Style.VerticalAlignment = Common.WdVerticalAlignment.wdAlignVerticalCenter;
                        bdCellTemp.RowIndex = bdRow.RowIndex;
                        bdCellTemp.ColIndex = 1;
                        // The label number comes from the already incremented count, so it is 1
                        // for the first segment row.
                        string temp = Helper.NumberToChinese(rowIndex);
                        bdCellTemp.OriginalValue = string.Format(@"标段（{0}）", temp);

                        bdRow.Cells.Add(bdCellTemp);

                        Cell bdValueCellTemp3 = new Cell();
                        bdValueCellTemp3.Style.Width = 550;
                        bdValueCellTemp3.RowIndex = bdRow.RowIndex;
                        bdValueCellTemp3.ColIndex = 2;

                        bdValueCellTemp3.OriginalValue = StringBd;
                        bdRow.Cells.Add(bdValueCellTemp3);

                        zbxTable.Rows.Add(bdRow);
                        StringBd = "";
                        #endregion 第一行
                    }
                };
            };

            #endregion 标段信息处理

            // Adds the same two placeholder rows as the survey version when no segment table had
            // rows.
            if (zbxTable.Rows.Count == 0)
            {
                Row bdRowNull = new Row();
                bdRowNull.RowIndex += rowIndex++;

                Cell bdCellTemp = new Cell();
                bdCellTemp.Style.Width = 100;
                bdCellTemp.Style.HorizontalAlignment = Common.WdHorizontalAlignment.wdAlignHorizontalCenter;
                bdCellTemp.RowIndex = bdRowNull.RowIndex;
                bdCellTemp.ColIndex = 1;

                bdCellTemp.OriginalValue = "标段（一）";

                bdRowNull.Cells.Add(bdCellTemp);

                Cell bdValueCellTemp3 = new Cell();
                bdValueCellTemp3.Style.Width = 550;
                bdValueCellTemp3.RowIndex = bdRowNull.RowIndex;
                bdValueCellTemp3.ColIndex = 2;
                bdValueCellTemp3.OriginalValue = "";
                bdRowNull.Cells.Add(bdValueCellTemp3);
                zbxTable.Rows.Add(bdRowNull);

                Row bdRowNullYear = new Row();
                bdRowNullYear.RowIndex += rowIndex++;

                Cell bdCellTempYearTemp = new Cell();
                bdCellTempYearTemp.Style.Width = 100;
                bdCellTempYearTemp.Style.HorizontalAlignment = Common.WdHorizontalAlignment.wdAlignHorizontalCenter;
                bdCellTempYearTemp.RowIndex = bdRowNullYear.RowIndex;
                bdCellTempYearTemp.ColIndex = 1;

                bdCellTempYearTemp.OriginalValue = "子项年限";

                bdRowNullYear.Cells.Add(bdCellTempYearTemp);

                Cell bdCell2JJYearTemp = new Cell();
                bdCell2JJYearTemp.Style.Width = 550;
                bdCell2JJYearTemp.RowIndex = bdRowNull.RowIndex;
                bdCell2JJYearTemp.ColIndex = 2;
                bdCell2JJYearTemp.OriginalValue = "";
                bdRowNullYear.Cells.Add(bdCell2JJYearTemp);

                zbxTable.Rows.Add(bdRowNullYear);
            };

            Row zbxTableRow2 = new Row();
            zbxTableRow2.RowIndex = zbxTable.Rows.Count() + 1;
            Cell zbxTableCell2_2 = new Cell();
            zbxTableCell2_2.Style.VerticalAlignment = Common.WdVerticalAlignment.wdAlignVerticalCenter;
            zbxTableCell2_2.RowIndex = zbxTableRow2.RowIndex;
            zbxTableCell2_2.ColIndex = 1;
            // The closing row carries the design-unit seal label instead of the survey wording.
            zbxTableCell2_2.OriginalValue = "设计单位（公章）";
            zbxTableCell2_2.ColSpan = 1;
            zbxTableRow2.Cells.Add(zbxTableCell2_2);
            zbxTable.Rows.Add(zbxTableRow2);
            #endregion 投标使用文件签收单

            return zbxTable;
        }

        /// <summary>
        ///     获取项目用印手册
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static WordDataTable GetBIMYyxqdTable(BidderFileInfo bidderFile)
        {
            // Only the first project table with Code "segment" is used. Without one the method
            // returns null, so callers must handle a missing table.
            var projectInfo = bidderFile.ProjectTableList.FirstOrDefault(v => v.Code == "segment");
            if (projectInfo == null) return null;

            var wordTable = new WordDataTable();
            wordTable.MarkName = projectInfo.Name;
            // WordMark, when set, overrides the name as the mark, while TableName keeps the
            // project table's name.
            if (!string.IsNullOrEmpty(projectInfo.WordMark)) wordTable.MarkName = projectInfo.WordMark;
            wordTable.TableName = projectInfo.Name;

            Row row = new Row();
            Cell cell = new Cell();

            int colIndex = 1;
            int rowIndex = 1;
            // Only columns with IsAppear "1" become header cells, and CellCount follows that
            // count.
            var columns = projectInfo.TabColumns.Where(v => v.IsAppear == "1").ToArray();
            wordTable.CellCount = columns.Length;
            // dictWidth maps each visible column Id to its width so data cells can reuse it.
            // Dictionary.Add throws if two visible columns share an Id.
            var dictWidth = new Dictionary<string, float>();
            var cellList = new List<Cell>();
            foreach (var c in columns)
            {
                cell = new Cell();
                cell.RowIndex = rowIndex;
                cell.ColIndex = colIndex;
                cell.OriginalValue = c.Name;
                cell.Style.HorizontalAlignment = Common.WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.VerticalAlignment = Common.WdVerticalAlignment.wdAlignVerticalCenter;
                // Helper.ToInt turns the column's Width value into the header cell width.
                var width = Helper.ToInt(c.Width);
                cell.Style.Width = width;
                dictWidth.Add(c.Id, width);
                row.Cells.Add(cell);
                // cellList keeps the header cells as the template for the blank rows added when
                // there is no data.
                cellList.Add(cell);
                colIndex++;
            }
            wordTable.Rows.Add(row);
            // The header takes row 1, so data rows start at 2.
            rowIndex++;

            if (projectInfo.TabRows != null && projectInfo.TabRows.Count > 0)
            {
                foreach (var r in projectInfo.TabRows)
                {
                    colIndex = 1;
                    row = new Row();
                    int existsIndex = 0;
                    // The merge flag is checked over the whole table, not the current row. If any
                    // row has IsHeBing 1, every row gets -1 and no segName cell is emitted at all.
                    if (projectInfo.TabRows.Any(v => v.IsHeBing == 1))
                    {
                        existsIndex = -1;
                    }
                    else
                    {
                        // Otherwise existsIndex is one more than the number of rows whose RowIndex
                        // is not above this row's. Example: with rows numbered 1, 2 and 3, row 2
                        // gives a count of 2 and existsIndex 3, so its segName cell gets RowSpan
                        // 2.
                        existsIndex = projectInfo.TabRows.Count(v => v.RowIndex <= r.RowIndex) + 1;
                    }

                    foreach (var rr in r.TabRows)
                    {
                        var cellInfo = rr.Value;
                        // Each cell is matched to its ValidateList entry by WordFieldName or Code.
                        // Cells with no entry, or whose entry sets IsShowInWordTable to "0", are
                        // left out and do not use up a column index.
                        var valColumn = bidderFile.ValidateList.FirstOrDefault(v => (v.WordFieldName == cellInfo.Id || v.Code == cellInfo.Id));
                        if (valColumn == null || valColumn.IsShowInWordTable == "0") continue;

                        cell = new Cell();
                        cell.RowIndex = rowIndex;
                        cell.ColIndex = colIndex;
                        // The width comes from the visible-column map, so a shown cell whose Id is
                        // not a visible column throws KeyNotFoundException.
                        cell.Style.Width = dictWidth[cellInfo.Id];
                        // An empty or whitespace "zztabldgk" value is written as the text "空行"
                        // instead of being left blank.
                        if (valColumn.Id == "zztabldgk" && string.IsNullOrWhiteSpace(cellInfo.Value))
                        {
                            cell.OriginalValue = "空行";
                        }
                        else
                        {
                            cell.OriginalValue = cellInfo.Value;
                        }
                        // colIndex advances before the segName check, so a segName cell skipped
                        // below still uses up a column number.
                        colIndex++;
                        // The switch uses the ValidateList entry's Id, not the cell Id.
                        // "segContent" and "zztabldgk" are left-aligned, and everything else is
                        // centred.
                        switch (valColumn.Id)
                        {
                            case "segContent":
                            case "zztabldgk":
                                cell.Style.HorizontalAlignment = Common.WdHorizontalAlignment.wdAlignHorizontalLeft;
                                break;
                            default:
                                cell.Style.HorizontalAlignment = Common.WdHorizontalAlignment.wdAlignHorizontalCenter;
                                break;

                        }

                        if (rr.Key == "segName")
                        {
                            if (existsIndex == -1) continue;
                            cell.RowSpan = existsIndex - 1;
                        }
                        row.Cells.Add(cell);
                    }
                    wordTable.Rows.Add(row);
                    rowIndex++;
                }
            }
            else
            {
                // With no data rows, three empty rows are added. Each copies the header cells'
                // column index and span, and these cells are left-aligned with no explicit width.
                for (int k = 0; k < 3; k++)
                {
                    row = new Row();
                    foreach (var c in cellList)
                    {
                        cell = new Cell();
                        cell.RowIndex = rowIndex;
                        cell.ColIndex = c.ColIndex;
                        cell.ColSpan = c.ColSpan;
                        cell.Style.HorizontalAlignment = Common.WdHorizontalAlignment.wdAlignHorizontalLeft;
                        cell.Style.VerticalAlignment = Common.WdVerticalAlignment.wdAlignVerticalCenter;
                        row.Cells.Add(cell);
                    }
                    wordTable.Rows.Add(row);
                    rowIndex++;
                }
            }

            // The result is null, or a header row followed by either the data rows or three blank
            // rows.
            return wordTable;
        }
    }
}
