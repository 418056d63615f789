/*
 * Builds one Word table for a bookmark by grouping each of the bookmark table's rows with matching
 * rows from four related tables, then stacking every group as caption, header and data rows.
 * GetBidderSqrSituation first looks up the bookmark's table and the tables bookmarked MuLu, FuHe,
 * JianGuan and XieChuan in inputTableList. For each source row it builds five ProjectTable groups
 * in a fixed order: the row itself, then the related rows whose own *_dwmc entry equals that row's
 * change_dwmc value. Groups without Pid are drawn as a label/value form driven by three fixed
 * title rows and the bidder's title validation entries. Groups with Pid are drawn as a grid whose
 * visible columns, spans and date formatting come from bidderFile.ValidateList. A single rowIndex
 * runs through all groups, so each cell's RowIndex is its absolute row in the returned table.
 */
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace FileVerification.WPF.Bid.ViewModel.Areas.FjJl.VmBuss
{
    /// <summary>
    /// word编辑更改器 辅具配齐清单（JL)
    /// </summary>
    public partial class WordEditVmBuss_FjJl : WordeEditVmBussBase
    {
        /// <summary>
        /// Reads inputTableList and bidderFile.ValidateList to build the result. The returned table
        /// always has MarkName and TableName set to markName, and it has no rows when no input
        /// table has markName as its Bookmark.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public WordDataTable GetBidderSqrSituation(BidderFileInfo bidderFile, List<ProjectTable> inputTableList, ThreadSafeObservableCollection<ProjectNumberInfo> bidInfoList, string markName)
        {
            WordDataTable table = new WordDataTable();
            table.CellCount = 24;
            table.MarkName = markName;
            table.TableName = markName;
            Row row = new Row();// word 数据行
            Cell cell = new Cell();//数据行 列
            // colIndex restarts at 1 for each group and for each title or data row. rowIndex only
            // grows, numbering rows across all groups starting at 1.
            int colIndex = 1;//列所以位置
            int rowIndex = 1;//行所以位置

            #region 获取数据

            //表格数据表 projectTableInFo
            ProjectTable projectTable = inputTableList.FirstOrDefault(t => t.Bookmark == markName);

            //拿到目录表格  
            List<ProjectTable> projectTableList = new List<ProjectTable>();
            // The four related tables are optional lookups by fixed bookmark. A missing one still
            // gets a per-group table below, but that table has null TabRows.
            ProjectTable mlProjectTable = inputTableList.FirstOrDefault(t => t.Bookmark == "MuLu");
            ProjectTable fhProjectTable = inputTableList.FirstOrDefault(t => t.Bookmark == "FuHe");
            ProjectTable jgProjectTable = inputTableList.FirstOrDefault(t => t.Bookmark == "JianGuan");
            ProjectTable xcProjectTable = inputTableList.FirstOrDefault(t => t.Bookmark == "XieChuan");

            // Returning here leaves the table named but empty.
            if (projectTable == null) return table;
            //重新组装数据
            if (projectTable.TabRows == null || projectTable.TabRows.Count == 0)
            {
                ProjectTable tempPtGg = new ProjectTable() { TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>() };
                tempPtGg.Id = projectTable.Id;
                tempPtGg.Bookmark = markName;
                tempPtGg.Name = markName;
                tempPtGg.TabColumns = projectTable.TabColumns;
                // Related tables carry Pid set to the bookmark table's Id, which routes them to
                // the grid layout below. tempPtGg leaves Pid unassigned here.
                ProjectTable mllProjectTable = new ProjectTable() { Pid = projectTable.Id };
                if (mlProjectTable != null)
                {
                    mllProjectTable.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                    mllProjectTable.TabColumns = mlProjectTable.TabColumns;
                    mllProjectTable.Name = mlProjectTable.Name;
                }
                ProjectTable tempFhgProjectTable = new ProjectTable() { Pid = projectTable.Id };
                if (fhProjectTable != null)
                {
                    tempFhgProjectTable.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                    tempFhgProjectTable.TabColumns = fhProjectTable.TabColumns;
                    tempFhgProjectTable.Name = fhProjectTable.Name;
                }
                ProjectTable tempJgProjectTable = new ProjectTable() { Pid = projectTable.Id };
                if (jgProjectTable != null)
                {
                    tempJgProjectTable.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                    tempJgProjectTable.TabColumns = jgProjectTable.TabColumns;
                    tempJgProjectTable.Name = jgProjectTable.Name;
                }
                ProjectTable tempXcProjectTable = new ProjectTable() { Pid = projectTable.Id };
                if (xcProjectTable != null)
                {
                    tempXcProjectTable.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                    tempXcProjectTable.TabColumns = xcProjectTable.TabColumns;
                    tempXcProjectTable.Name = xcProjectTable.Name;
                }
                projectTableList.Add(tempPtGg);
                projectTableList.Add(mllProjectTable);
                projectTableList.Add(tempFhgProjectTable);
                projectTableList.Add(tempJgProjectTable);
                projectTableList.Add(tempXcProjectTable);
            }
            else
            {
                // Each source row becomes its own group, so a bookmark table with N rows adds 5×N
                // tables. For example, 2 rows give 10 tables in the order main, MuLu, FuHe,
                // JianGuan, XieChuan, main, MuLu and so on.
                foreach (var ptr in projectTable.TabRows)
                {
                    ProjectTable tempPtGg = new ProjectTable() { TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>() };
                    tempPtGg.Id = projectTable.Id;
                    tempPtGg.Bookmark = markName;
                    // The group's name comes from the row's change_dwmc entry, and the same value
                    // is the key used below to pick related rows.
                    tempPtGg.Name = ptr.TabRows.FirstOrDefault(t => t.Key == "change_dwmc").Value.Value;
                    tempPtGg.TabColumns = projectTable.TabColumns;
                    // Only this one row goes into the main group, so the title form below reads
                    // all its values from TabRows[0].
                    tempPtGg.TabRows.Add(ptr);

                    // When the MuLu table is missing, TabRows stays null, and the rendering filter
                    // later drops this table entirely.
                    ProjectTable mllProjectTable = new ProjectTable() { Pid = projectTable.Id };
                    if (mlProjectTable != null)
                    {
                        mllProjectTable.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                        mllProjectTable.TabColumns = mlProjectTable.TabColumns;
                        mllProjectTable.Name = mlProjectTable.Name;
                    }
                    ProjectTable tempFhgProjectTable2 = new ProjectTable() { Pid = projectTable.Id };
                    if (fhProjectTable != null)
                    {
                        tempFhgProjectTable2.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                        tempFhgProjectTable2.TabColumns = fhProjectTable.TabColumns;
                        tempFhgProjectTable2.Name = fhProjectTable.Name;
                    }
                    ProjectTable tempJgProjectTable = new ProjectTable() { Pid = projectTable.Id };
                    if (jgProjectTable != null)
                    {
                        tempJgProjectTable.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                        tempJgProjectTable.TabColumns = jgProjectTable.TabColumns;
                        tempJgProjectTable.Name = jgProjectTable.Name;
                    }
                    ProjectTable tempXcProjectTable = new ProjectTable() { Pid = projectTable.Id };
                    if (xcProjectTable != null)
                    {
                        tempXcProjectTable.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                        tempXcProjectTable.TabColumns = xcProjectTable.TabColumns;
                        tempXcProjectTable.Name = xcProjectTable.Name;
                    }
                    // MuLu rows whose menu_dwmc equals this row's change_dwmc are added by
                    // reference to this group. The comparison is ordinal string equality, so
                    // values differing in case or spacing do not match. A MuLu row lands in
                    // several groups if several source rows share the same change_dwmc.
                    if (mlProjectTable != null && mlProjectTable.TabRows != null && mlProjectTable.TabRows.Count > 0)
                    {
                        foreach (var mlPtr in mlProjectTable.TabRows)
                        {
                            string cvalue = mlPtr.TabRows.FirstOrDefault(t => t.Key == "menu_dwmc").Value.Value;
                            if (cvalue == ptr.TabRows.FirstOrDefault(t => t.Key == "change_dwmc").Value.Value)
                            {
                                mllProjectTable.TabRows.Add(mlPtr);
                            }

                        }
                    }
                    // FuHe, JianGuan and XieChuan rows are matched the same way, keyed on
                    // fuhe_dwmc, jianguan_dwmc and hetong_dwmc respectively.
                    if (fhProjectTable != null && fhProjectTable.TabRows != null && fhProjectTable.TabRows.Count > 0)
                    {
                        foreach (var fhPtr in fhProjectTable.TabRows)
                        {
                            string cvalue = fhPtr.TabRows.FirstOrDefault(t => t.Key == "fuhe_dwmc").Value.Value;
                            if (cvalue == ptr.TabRows.FirstOrDefault(t => t.Key == "change_dwmc").Value.Value)
                            {
                                tempFhgProjectTable2.TabRows.Add(fhPtr);
                            }

                        }
                    }
                    if (jgProjectTable != null && jgProjectTable.TabRows != null && jgProjectTable.TabRows.Count > 0)
                    {
                        foreach (var jgPtr in jgProjectTable.TabRows)
                        {
                            string cvalue = jgPtr.TabRows.FirstOrDefault(t => t.Key == "jianguan_dwmc").Value.Value;
                            if (cvalue == ptr.TabRows.FirstOrDefault(t => t.Key == "change_dwmc").Value.Value)
                            {
                                tempJgProjectTable.TabRows.Add(jgPtr);
                            }

                        }
                    }
                    if (xcProjectTable != null && xcProjectTable.TabRows != null && xcProjectTable.TabRows.Count > 0)
                    {
                        foreach (var xcPtr in xcProjectTable.TabRows)
                        {
                            string cvalue = xcPtr.TabRows.FirstOrDefault(t => t.Key == "hetong_dwmc").Value.Value;
                            if (cvalue == ptr.TabRows.FirstOrDefault(t => t.Key == "change_dwmc").Value.Value)
                            {
                                tempXcProjectTable.TabRows.Add(xcPtr);
                            }

                        }
                    }
                    // Adding in this fixed order puts each source row's form directly before its
                    // related grids in the output.
                    projectTableList.Add(tempPtGg);
                    projectTableList.Add(mllProjectTable);
                    projectTableList.Add(tempFhgProjectTable2);
                    projectTableList.Add(tempJgProjectTable);
                    projectTableList.Add(tempXcProjectTable);
                }
            }

            // Each entry becomes one output row of the title form, emitted in the dictionary's
            // enumeration order. Each string is both the label text and the Name used to find the
            // matching title validation entry.
            Dictionary<int, List<string>> keyValuePairs = new Dictionary<int, List<string>>();
            List<string> titleList1 = new List<string>() { "单位名称", "企业性质" };
            keyValuePairs.Add(1, titleList1);
            titleList1 = new List<string>() { "项目负责人姓名", "职务/职称" };
            keyValuePairs.Add(2, titleList1);
            titleList1 = new List<string>() { "设备名称", "厂家", "规格型号" };
            keyValuePairs.Add(3, titleList1);

            #endregion 获取数据


            // isManyTable is true when more than one group has rows, and it only decides whether
            // the title form gets a caption row. For example, one source row with no matching
            // related rows leaves a single non-empty table, so no caption is drawn.
            bool isManyTable = projectTableList.Count(t => t.TabRows != null && t.TabRows.Count > 0) > 1;
            // Tables with null or empty TabRows are skipped, so a related table without matches
            // produces no caption or header at all.
            foreach (var tempProjectTable in projectTableList.Where(t => t.TabRows != null && t.TabRows.Count > 0))
            {
                colIndex = 1;
                row = new Row();
                cell = new Cell();
                //如果表格行为空，且没有写列信息
                if (string.IsNullOrEmpty(tempProjectTable.Pid))
                {

                    #region【所以表格行数据为空的时候列列头就重复（单位名称=》 单位名称 企业性质 其他）】

                    if (isManyTable)
                    {
                        cell.RowIndex = rowIndex;
                        cell.ColIndex = colIndex;
                        cell.ColSpan = 23;
                        // The caption joins markName with the group name, which is the row's
                        // change_dwmc value, in full-width parentheses. It is drawn bold, centered
                        // and without a border.
                        cell.OriginalValue = $"{markName}（{tempProjectTable.Name}）";
                        cell.Style.IsBlod = true;
                        cell.Style.FontSize = 12;
                        cell.Style.HasBorder = false;
                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        row.Cells.Add(cell);
                        table.Rows.Add(row);
                        rowIndex++;
                    }

                    #region 列赋值

                    // Only validation entries whose Type matches the 标题 enum name, compared
                    // case-insensitively, are searched. The matching entry supplies the value
                    // cell's span and the Id used to read its value.
                    var titleListx = bidderFile.ValidateList.Where(k => k.Type.ToLower() == WordExcelOleType.标题.ToString().ToLower());
                    foreach (var titleList in keyValuePairs)
                    {
                        row = new Row();
                        colIndex = 1;
                        foreach (var titleC in titleList.Value)
                        {
                            var titleVal = titleListx.FirstOrDefault(t => t.Name == titleC);
                            // Each title yields two cells: z == 0 is the label with a fixed span
                            // of 3, and z == 1 is the value with the title entry's span. colIndex
                            // advances by each cell's span plus 1. For row 1 with a value span of
                            // 5, the label sits at 1, the value at 5, the next label at 11 and the
                            // next value at 15.
                            for (int z = 0; z <= 1; z++)
                            {
                                cell = new Cell();
                                cell.RowIndex = rowIndex;
                                cell.ColIndex = colIndex;
                                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                                if (z == 0)
                                {
                                    cell.ColSpan = 3;
                                    colIndex += cell.ColSpan;
                                    cell.OriginalValue = titleC;
                                }
                                else
                                {
                                    // The value is taken from the first entry in the group's first
                                    // row whose Key equals the title entry's Id. When no entry
                                    // matches, OriginalValue is left unset and the cell is empty.
                                    cell.ColSpan = titleVal.ColSpan.ToInt();
                                    colIndex += cell.ColSpan;
                                    if (tempProjectTable != null && tempProjectTable.TabRows != null && tempProjectTable.TabRows.Count > 0 && tempProjectTable.TabRows[0].TabRows != null)
                                    {
                                        foreach (var tabRow in tempProjectTable.TabRows[0].TabRows)
                                        {
                                            if (tabRow.Key == titleVal.Id)
                                            {
                                                cell.OriginalValue = tabRow.Value.Value;
                                                break;
                                            }
                                        }
                                    }
                                }
                                row.Cells.Add(cell);
                                colIndex += 1;
                            }
                        }
                        // Every title row is added even if none of its values were found, so the
                        // form always has three rows after its optional caption.
                        table.Rows.Add(row);
                        rowIndex++;
                    }

                    #endregion 列赋值

                    #endregion【所以表格行数据为空的时候列列头就重复（单位名称=》 单位名称 企业性质 其他）】

                }
                else
                {
                    #region 动态ColumnList

                    // colIndex is still 1 here and this caption does not advance it, so the header
                    // row below also starts at column 1.
                    cell.ColIndex = colIndex;
                    cell.ColSpan = 23;
                    cell.RowIndex = rowIndex;
                    cell.OriginalValue = tempProjectTable.Name;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    cell.Style.FontSize = 12f;
                    cell.Style.IsBlod = true;
                    row.Cells.Add(cell);
                    table.Rows.Add(row);
                    rowIndex++;

                    #region【获取设置列头】

                    // Headers follow TabColumns sorted by Index. tabCols also serves as the list
                    // of column Ids that data entries must match.
                    var tabCols = tempProjectTable.TabColumns.OrderBy(t => t.Index).ToList();

                    row = new Row();
                    List<Cell> boxCell = new List<Cell>();
                    foreach (var column in tabCols)
                    {
                        // A column is shown only when a validation entry has the same Name and its
                        // IsShowInWordTable is not 是. Columns with no such entry are left out
                        // entirely.
                        var bidCol = bidderFile.ValidateList.FirstOrDefault(t => t.Name == column.Name);
                        if (bidCol != null && bidCol.IsShowInWordTable != "是")
                        {
                            cell = new Cell();
                            cell.RowIndex = rowIndex;
                            cell.ColIndex = colIndex;
                            cell.OriginalValue = column.Name;
                            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                            // Without a ColSpan, the cell keeps the span Cell starts with and
                            // colIndex moves by 1. With a ColSpan of 4, a header at 1 is followed
                            // by the next header at 6.
                            if (!string.IsNullOrEmpty(bidCol.ColSpan))
                            {
                                cell.ColSpan = bidCol.ColSpan.ToInt();
                                colIndex += cell.ColSpan;
                            }
                            row.Cells.Add(cell);
                            colIndex++;
                            boxCell.Add(cell);
                        }
                    }
                    table.Rows.Add(row);
                    rowIndex++;

                    #endregion【获取设置列头】

                    #endregion 动态ColumnList

                    #region 行数据填入

                    if (tempProjectTable.TabRows != null && tempProjectTable.TabRows.Count > 0)
                    {
                        #region 正常赋值

                        // Each source row becomes one output row. colIndex restarts at 1 so data
                        // cells are positioned with the same arithmetic as the header cells.
                        foreach (var tabRow in tempProjectTable.TabRows)
                        {
                            colIndex = 1;
                            row = new Row();
                            // Entries are visited in Value.Index order and kept only when their Id
                            // is one of the group's columns and their Name passes the same
                            // visibility test as the header. Cells therefore line up under the
                            // headers when entries and columns share Index order and Name.
                            foreach (var column in tabRow.TabRows.OrderBy(t => t.Value.Index))
                            {
                                if (tabCols.Any(t => t.Id == column.Value.Id))
                                {
                                    Row prrow = row;
                                    var tcol = column.Value;
                                    var bidCol = bidderFile.ValidateList.FirstOrDefault(t => t.Name == tcol.Name);
                                    if (bidCol != null && bidCol.IsShowInWordTable != "是")
                                    {
                                        cell = new Cell();
                                        cell.RowIndex = rowIndex;
                                        cell.ColIndex = colIndex;
                                        cell.OriginalValue = tcol.Value;
                                        DateTime date;
                                        // Types are compared case-insensitively, and parsing uses
                                        // DateTime.TryParse with the current culture. A parsable
                                        // xl_date or xl_number value becomes a four-digit year,
                                        // two-digit month and two-digit day with 年, 月 and 日
                                        // markers, while a parsable dropdowndata value uses
                                        // Constant.日期format instead. Unparsable values and all
                                        // other types keep their raw text.
                                        if (bidCol.Type.ToLower() == "xl_date" && !string.IsNullOrEmpty(tcol.Value) && DateTime.TryParse(tcol.Value, out date)) //这是日期型
                                        {
                                            cell.OriginalValue = date.ToString("yyyy年MM月dd日");
                                        }
                                        else if (bidCol.Type.ToLower() == "dropdowndata" && !string.IsNullOrEmpty(tcol.Value) && DateTime.TryParse(tcol.Value, out date)) //这是日期型
                                        {
                                            cell.OriginalValue = date.ToString(Constant.日期format);
                                        }
                                        else if (bidCol.Type.ToLower() == "xl_number" && !string.IsNullOrEmpty(tcol.Value) && DateTime.TryParse(tcol.Value, out date)) //这是日期型
                                        {
                                            cell.OriginalValue = date.ToString("yyyy年MM月dd日");
                                        }
                                        // Spans come from the validation entry, as in the header,
                                        // so a data cell at 1 with ColSpan 4 pushes the next cell
                                        // to 6.
                                        if (!string.IsNullOrEmpty(bidCol.ColSpan))
                                        {
                                            cell.ColSpan = bidCol.ColSpan.ToInt();
                                            colIndex += cell.ColSpan;
                                        }
                                        // Only the column whose validation Identity is 项目名称 is
                                        // centered, and every other data cell is left-aligned.
                                        if (bidCol.Identity == "项目名称")
                                        {
                                            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                        }
                                        else
                                        {
                                            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                                        }
                                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;

                                        prrow.Cells.Add(cell);
                                        colIndex += 1;
                                    }
                                }

                            }
                            // The row is added even when none of its entries pass the filters,
                            // which leaves an empty row in the table.
                            table.Rows.Add(row);
                            rowIndex++;
                        }

                        #endregion 正常赋值
                    }
                    else
                    {
                        #region 动态填充数据行

                        for (int i = 0; i < 3; i++)
                        {
                            row = new Row();
                            foreach (var prbc in boxCell)
                            {
                                cell = new Cell();
                                cell.RowIndex = rowIndex;
                                cell.ColIndex = prbc.ColIndex;
                                cell.ColSpan = prbc.ColSpan;
                                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                                row.Cells.Add(cell);
                            }
                            table.Rows.Add(row);
                            rowIndex++;
                        }

                        #endregion 动态填充数据行
                    }

                    #endregion 行数据填入
                }
            }
            // Groups are stacked in projectTableList order, one after another in this single
            // table.
            return table;
        }
    }
}
