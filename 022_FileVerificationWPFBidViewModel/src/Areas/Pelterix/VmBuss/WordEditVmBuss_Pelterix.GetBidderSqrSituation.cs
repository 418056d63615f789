/*
 * Builds a WordDataTable for the bookmark markName from a master project table and up to four
 * related tables, each found in inputTableList by a fixed name. Each master row becomes a group of
 * five ProjectTable objects: a head holding that row, then one table each for tableZZ, tablePm,
 * tableYeji and tableFzr. Each of those four holds the related rows whose own key column equals
 * the master row's value under key CBL001AR01CO004. The groups are then turned into rows of cells,
 * with rowIndex and colIndex shared across the whole method. Labels, widths and visibility come
 * from bidderFile.ValidateList.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using FileVerification.Model;
using FileVerification.EnvironmentUtil;
using FileVerification.Common;
using FileVerification.WPF.ViewModelBase.Buss;

namespace FileVerification.WPF.Bid.ViewModel.Areas.Pelterix.VmBuss {
    /// <summary>
    /// 生成【招标-】投标人授权委托书
    /// </summary>
    public partial class WordEditVmBuss_Pelterix : WordeEditVmBussBase {

        /// <summary>
        /// 生成投标人【授权委托书】
        /// </summary>
        public WordDataTable GetBidderSqrSituation(BidderFileInfo bidderFile
            , List<ProjectTable> inputTableList
            , ThreadSafeObservableCollection<ProjectNumberInfo> bidInfoList
            , string markName) {
            var tableNameKey = markName;
            WordDataTable wordDataTable = new WordDataTable();
            // Rows are laid out on a 24-column grid, and the full-width title cells below start at
            // column 1 and span 23 columns.
            wordDataTable.CellCount = 24;
            //****************************************************************************************
            wordDataTable.MarkName = tableNameKey;
            // MarkName and TableName are set before any early return, so even the row-less table
            // returned when the master table is missing still carries the bookmark name.
            wordDataTable.TableName = tableNameKey;
            Row row = new Row();
            Cell cell = new Cell();
            // Every row the method emits starts at column 1, and colIndex then moves right cell by
            // cell within that row.
            int colIndex = 1;//列的索引
            // rowIndex only ever increases, once per row added, so row numbers run 1, 2, 3 and
            // onward across all groups in the result.
            int rowIndex = 1;//行索引
            //****************************************************************************************
            //"投标人填报单位基本情况一览表";
            var tableMaster = inputTableList.FirstOrDefault(t => t.Name == "公共自定义表_投标人填报单位基本情况一览表");

            // Filled in groups of five: a head table with no Pid set, then the tableZZ, tablePm,
            // tableYeji and tableFzr children, whose Pid is the master table's Id.
            List<ProjectTable> tableNewList = new List<ProjectTable>();

            //"投标人资质汇总表";
            var tableZZ = inputTableList.FirstOrDefault(t => t.Name == "公共自定义表_投标人资质汇总表");
            //"投标人项目经理情况一览表"
            var tablePm = inputTableList.FirstOrDefault(t => t.Name == "公共自定义表_投标人项目经理情况一览表");
            //"工程类:投标人近年类似业绩统计表
            var tableYeji = inputTableList.FirstOrDefault(t => t.Name == "工程类:公共自定义表_投标人近年类似业绩统计表");
            //工程类:投标人项目负责人情况一览表
            var tableFzr = inputTableList.FirstOrDefault(t => t.Name == "工程类:公共自定义表_投标人项目负责人情况一览表");
            // Without the master table nothing is rendered, even when the related tables exist.
            if (tableMaster == null) {
                return wordDataTable;
            }
            // An empty master table still yields one group, so the form is laid out once with
            // labels and blank values; that head is named markName and has no rows.
            if (tableMaster.TabRows == null || tableMaster.TabRows.Count == 0) {
                ProjectTable newable1 = new ProjectTable();
                newable1.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                newable1.Id = tableMaster.Id;
                newable1.Bookmark = markName;
                newable1.Name = markName;
                newable1.TabColumns = tableMaster.TabColumns;
                // A child table is created even when its source table is absent; it then keeps
                // only its Pid, with no rows, columns or name.
                ProjectTable newable2 = new ProjectTable();
                newable2.Pid = tableMaster.Id;
                if (tableZZ != null) {
                    newable2.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                    newable2.TabColumns = tableZZ.TabColumns;
                    newable2.Name = tableZZ.Name;
                }
                ProjectTable newable3 = new ProjectTable();
                newable3.Pid = tableMaster.Id;
                if (tablePm != null) {
                    newable3.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                    newable3.TabColumns = tablePm.TabColumns;
                    newable3.Name = tablePm.Name;
                }
                ProjectTable newable4 = new ProjectTable();
                newable4.Pid = tableMaster.Id;
                if (tableYeji != null) {
                    newable4.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                    newable4.TabColumns = tableYeji.TabColumns;
                    newable4.Name = tableYeji.Name;
                }
                ProjectTable newable5 = new ProjectTable();
                newable5.Pid = tableMaster.Id;
                if (tableFzr != null) {
                    newable5.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                    newable5.TabColumns = tableFzr.TabColumns;
                    newable5.Name = tableFzr.Name;
                }
                tableNewList.Add(newable1);
                tableNewList.Add(newable2);
                tableNewList.Add(newable3);
                tableNewList.Add(newable4);
                tableNewList.Add(newable5);
            } else {
                // One group per master row: the head holds just that row and is named by the row's
                // value under key CBL001AR01CO004, the same value every child row must match.
                foreach (var dict in tableMaster.TabRows) {
                    ProjectTable newable1 = new ProjectTable();
                    newable1.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                    newable1.Id = tableMaster.Id;
                    newable1.Bookmark = markName;
                    newable1.Name = dict.TabRows.FirstOrDefault(t => t.Key == "CBL001AR01CO004").Value.Value;
                    newable1.TabColumns = tableMaster.TabColumns;
                    newable1.TabRows.Add(dict);
                    ProjectTable newable2 = new ProjectTable();
                    newable2.Pid = tableMaster.Id;
                    if (tableZZ != null) {
                        newable2.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                        newable2.TabColumns = tableZZ.TabColumns;
                        newable2.Name = tableZZ.Name;
                    }
                    ProjectTable newable3 = new ProjectTable();
                    newable3.Pid = tableMaster.Id;
                    if (tablePm != null) {
                        newable3.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                        newable3.TabColumns = tablePm.TabColumns;
                        newable3.Name = tablePm.Name;
                    }
                    ProjectTable newable4 = new ProjectTable();
                    newable4.Pid = tableMaster.Id;
                    if (tableYeji != null) {
                        newable4.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                        newable4.TabColumns = tableYeji.TabColumns;
                        newable4.Name = tableYeji.Name;
                    }
                    ProjectTable newable5 = new ProjectTable();
                    newable5.Pid = tableMaster.Id;
                    if (tableFzr != null) {
                        newable5.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                        newable5.TabColumns = tableFzr.TabColumns;
                        newable5.Name = tableFzr.Name;
                    }
                    // Matching is plain string equality, so a master row with value A collects
                    // every tableZZ row whose CBL002BR010CO006 value is A. A related row lands in
                    // several groups if several master rows share A, and in none if no master row
                    // matches.
                    if (tableZZ?.TabRows != null && tableZZ.TabRows.Count > 0) {
                        foreach (var tabRow in tableZZ.TabRows) {
                            string tmpStr = tabRow.TabRows.FirstOrDefault(t => t.Key == "CBL002BR010CO006").Value.Value;
                            if (tmpStr == dict.TabRows.FirstOrDefault(t => t.Key == "CBL001AR01CO004").Value.Value) {
                                newable2.TabRows.Add(tabRow);
                            }
                        }
                    }
                    // tablePm, tableYeji and tableFzr are filtered the same way, each on its own
                    // key column.
                    if (tablePm?.TabRows != null && tablePm.TabRows.Count > 0) {
                        foreach (var tabRow in tablePm.TabRows) {
                            string tmpStr = tabRow.TabRows.FirstOrDefault(t => t.Key == "CBL003BR009CO009").Value.Value;
                            if (tmpStr == dict.TabRows.FirstOrDefault(t => t.Key == "CBL001AR01CO004").Value.Value) {
                                newable3.TabRows.Add(tabRow);
                            }
                        }
                    }
                    if (tableYeji?.TabRows != null && tableYeji.TabRows.Count > 0) {
                        foreach (var tabRow in tableYeji.TabRows) {
                            string tmpStr = tabRow.TabRows.FirstOrDefault(t => t.Key == "4GCL1BR005CO015").Value.Value;
                            if (tmpStr == dict.TabRows.FirstOrDefault(t => t.Key == "CBL001AR01CO004").Value.Value) {
                                newable4.TabRows.Add(tabRow);
                            }
                        }
                    }
                    if (tableFzr?.TabRows != null && tableFzr.TabRows.Count > 0) {
                        foreach (var tabRow in tableFzr.TabRows) {
                            string tmpStr = tabRow.TabRows.FirstOrDefault(t => t.Key == "GCl2dbcR005CO011").Value.Value;
                            if (tmpStr == dict.TabRows.FirstOrDefault(t => t.Key == "CBL001AR01CO004").Value.Value) {
                                newable5.TabRows.Add(tabRow);
                            }
                        }
                    }
                    // Groups are appended in master-row order, so the heads appear in the same
                    // order as the master rows.
                    tableNewList.Add(newable1);
                    tableNewList.Add(newable2);
                    tableNewList.Add(newable3);
                    tableNewList.Add(newable4);
                    tableNewList.Add(newable5);
                }
            }
            //填标人情况表格
            Dictionary<int, List<string>> reg = new Dictionary<int, List<string>> {
                { 1, new List<string> {"投标人名称", "统一社会信用代码" } },
                { 2, new List<string> {"法定代表人", "电话" } },
                { 3, new List<string> {"是否第一次合作","最低酬金","投标人类型" } },
            };
            // reg gives the form's three label rows, with two, two and three label/value pairs.
            // isMulti decides whether each head gets its own bold title row above its form.
            var isMulti = tableNewList.Count(t => !string.IsNullOrEmpty(t.Pid)) > 1;
            // Only tables with an empty Pid are iterated, so the child tables are skipped whenever
            // the master's Id is non-empty.
            foreach (var tableNew in tableNewList.Where(t => string.IsNullOrEmpty(t.Pid))) {
                //表名
                colIndex = 1;
                row = new Row();
                cell = new Cell();
                if (string.IsNullOrEmpty(tableNew.Pid)) {
                    if (isMulti) {
                        cell.RowIndex = rowIndex;
                        cell.ColIndex = colIndex;
                        cell.ColSpan = 23;
                        // The title embeds the head's Name. For a master row whose CBL001AR01CO004
                        // value is X, the text is markName（数量：X）; with an empty master it repeats
                        // markName.
                        cell.OriginalValue = markName + "（数量：" + tableNew.Name + "）";
                        cell.Style.IsBlod = true;
                        cell.Style.FontSize = 12;
                        cell.Style.HasBorder = false;
                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        row.Cells.Add(cell);
                        wordDataTable.Rows.Add(row);
                        rowIndex++;
                    }
                    // Only validation entries bound to this bookmark supply labels and widths. A
                    // label in reg with no matching MapName produces no cells, yet its row is
                    // still added, possibly empty.
                    var validateList = bidderFile.ValidateList.Where(t => t.BookmarkName == markName);
                    foreach (var ddf in reg) {
                        row = new Row();
                        colIndex = 1;
                        foreach (var reg2 in ddf.Value) {
                            var validate = validateList.FirstOrDefault(t => t.MapName == reg2);
                            if (validate != null) {
                                // Each matched label emits a label cell and then a value cell, and
                                // colIndex advances by the cell's span plus one. With a value
                                // ColSpan of 8, the label sits at column 1 (span 3), the value at
                                // column 5, and the next pair starts at column 14.
                                for (int j = 0; j <= 1; j++) {
                                    cell = new Cell();
                                    cell.RowIndex = rowIndex;
                                    cell.ColIndex = colIndex;
                                    cell.Style.VerticalAlignment = WdVerticalAlignment
                                        .wdAlignVerticalCenter;
                                    if (j == 0) {
                                        cell.ColSpan = 3;
                                        colIndex += cell.ColSpan;
                                        cell.OriginalValue = reg2;
                                    } else {
                                        cell.ColSpan = validate.ColSpan.ToInt();
                                        colIndex += cell.ColSpan;
                                        // The value is read only from the head's first row, by
                                        // matching the validation entry's Id against that row's
                                        // keys. With no rows or no matching key, the value cell
                                        // gets no text.
                                        if (tableNew != null && tableNew.TabRows != null && tableNew.TabRows.Count > 0 && tableNew
                                                .TabRows[0]
                                                .TabRows != null) {
                                            foreach (var dict in tableNew.TabRows[0].TabRows) {
                                                if (dict.Key == validate.Id) {
                                                    cell.OriginalValue = dict.Value.Value;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    row.Cells.Add(cell);
                                    colIndex++;
                                }
                            }
                        }
                        wordDataTable.Rows.Add(row);
                        rowIndex++;
                    }
                } else {
                    //表名
                    cell.ColIndex = colIndex;
                    cell.ColSpan = 23;
                    cell.RowIndex = rowIndex;
                    cell.OriginalValue = tableNew.Name;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    cell.Style.IsBlod = true;
                    row.Cells.Add(cell);
                    wordDataTable.Rows.Add(row);
                    rowIndex++;
                    //表头
                    row = new Row();
                    List<Cell> heardlist = new List<Cell>();
                    List<ProjectSpecializedInfo> tabCols =
                        tableNew.TabColumns.OrderBy(t => t.RowIndex).ToList();
                    // Columns are taken in RowIndex order and shown only when a validation entry
                    // with a matching SpecializedId exists and its IsShowInWordTable is not 否. The
                    // header cells are kept in heardlist so blank rows can copy their positions.
                    foreach (var column in tabCols) {
                        var validate = bidderFile.ValidateList.FirstOrDefault(t => t.SpecializedId == column.Id);
                        if (validate != null && validate.IsShowInWordTable != "否") {
                            cell = new Cell();
                            cell.RowIndex = rowIndex;
                            cell.ColIndex = colIndex;
                            cell.OriginalValue = column.Name;
                            cell.Style.HorizontalAlignment = WdHorizontalAlignment
                                .wdAlignHorizontalCenter;
                            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                            // A missing ColSpan leaves the cell at its default span and moves
                            // colIndex by one only.
                            if (!string.IsNullOrEmpty(validate.ColSpan)) {
                                cell.ColSpan = validate.ColSpan.ToInt();
                                colIndex += cell.ColSpan;
                            }
                            row.Cells.Add(cell);
                            colIndex++;
                            heardlist.Add(cell);
                        }
                    }
                    wordDataTable.Rows.Add(row);
                    rowIndex++;
                    //数据
                    if (tableNew.TabRows != null && tableNew.TabRows.Count > 0) {
                        foreach (var tabRows in tableNew.TabRows) {
                            colIndex = 1;
                            row = new Row();
                            // Each data row's cells are ordered by ConvertToInt on the key with
                            // its first eight characters removed, with 0 as its second argument. A
                            // cell is kept only if its key is among tabCols and it passes the same
                            // visibility rule as the header.
                            foreach (var column in tabRows.TabRows.OrderBy(t => t.Key.ConvertToInt(x => x.Remove(0, 8), 0))) {
                                if (tabCols.Any(t => t.Id == column.Key)) {
                                    var col = column.Value;
                                    var validate = bidderFile.ValidateList.FirstOrDefault(t => t.SpecializedId == column.Key);
                                    if (validate != null && validate.IsShowInWordTable != "否") {
                                        cell = new Cell();
                                        cell.RowIndex = rowIndex;
                                        cell.ColIndex = colIndex;
                                        // The raw value is kept unless the lowered validation Type
                                        // is one of the three date types and the value parses with
                                        // DateTime.TryParse. results_yr then shows date and time,
                                        // results_ymr the date, and results_yms year and month; a
                                        // value that fails to parse stays as entered.
                                        cell.OriginalValue = col.Value;
                                        //时间搓处理
                                        if (validate.Type.ToLower() == "results_yr" && !string.IsNullOrEmpty(col.Value)
                                            && DateTime.TryParse(col.Value, out var datetime)) {
                                            cell.OriginalValue = datetime.ToString("yyyy年MM月dd日 HH时mm分ss秒");
                                        } else if (validate.Type.ToLower() == "results_ymr" && !string.IsNullOrEmpty(col.Value)
                                                && DateTime.TryParse(col.Value, out var datetimeR)) {
                                            cell.OriginalValue = datetimeR.ToString("yyyy年MM月dd日");
                                        } else if (validate.Type.ToLower() == "results_yms" && !string.IsNullOrEmpty(col.Value)
                                                && DateTime.TryParse(col.Value, out var datetimeM)) {
                                            cell.OriginalValue = datetimeM.ToString("yyyy年MM月");
                                        }
                                        if (!string.IsNullOrEmpty(validate.ColSpan)) {
                                            cell.ColSpan = validate.ColSpan.ToInt();
                                            colIndex += cell.ColSpan;
                                        }
                                        // Identity 是 centres the cell; any other value, including
                                        // null, left-aligns it.
                                        if (validate.Identity == "是") {
                                            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                        } else {
                                            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                                        }
                                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                                        row.Cells.Add(cell);
                                        colIndex++;
                                    }
                                }
                            }
                            wordDataTable.Rows.Add(row);
                            rowIndex++;
                        }
                    } else {
                        // With no data rows, three blank rows are emitted, each cell copying the
                        // column position and span of its header cell so the empty grid lines up
                        // with the header.
                        for (int i = 0; i < 3; i++) {
                            row = new Row();
                            foreach (var editCell in heardlist) {
                                cell = new Cell();
                                cell.RowIndex = rowIndex;
                                cell.ColIndex = editCell.ColIndex;
                                cell.ColSpan = editCell.ColSpan;
                                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                                row.Cells.Add(cell);
                            }
                            wordDataTable.Rows.Add(row);
                            rowIndex++;
                        }
                    }
                }
            }
            // Rows are returned in the order they were emitted, and each cell's RowIndex matches
            // its row's position counting from 1.
            return wordDataTable;
        }

    }
}
