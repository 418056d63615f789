/*
 * Turns a bidder's project tables into a WordDataTable made of positioned, styled cells. It first
 * finds five source tables by bookmark. For each row of the constructor table it builds a parent
 * table that holds that row, followed by four tables with a Pid. Each of these holds the rows of
 * the type, level, category or position table whose key value matches the constructor row. It then
 * walks the tables whose Bookmark equals markName. A table without a Pid yields an optional
 * caption and a fixed label/value block. A table with a Pid yields a title, a header row and its
 * data rows, or three blank rows. Two running counters place every cell, so rows and cells must be
 * appended in the order they are built.
 */
using FileVerification.Common;
using FileVerification.WPF.ViewModelBase.Buss;
using System;
using System.Collections.Generic;
using System.Linq;
using FileVerification.Model;

namespace FileVerification.WPF.Bid.ViewModel.Areas.PelterixZgys.VmBuss
{
    public partial class WordEditVmBuss_PelterixZgys : WordeEditVmBussBase
    {
        /// <summary>
        /// 重技术标-投标人拟主要人员基本情况表
        /// </summary>
        /// <param name="bidderFile"></param>
        /// <param name="inputTableList"></param>
        /// <param name="bidInfoList"></param>
        /// <param name="markName"></param>
        /// <returns></returns>
        public WordDataTable GetBidderSqrSituation(BidderFileInfo bidderFile, List<ProjectTable> inputTableList, ThreadSafeObservableCollection<ProjectNumberInfo> bidInfoList, string markName)
        {
            string _markName = markName;
            WordDataTable outputTable = new WordDataTable();
            // The column arithmetic below treats a cell as covering ColSpan + 1 columns: the
            // position advances by ColSpan and then by one more. So the full-width cells with
            // ColSpan 23 fill exactly these 24 columns.
            outputTable.CellCount = 24;
            outputTable.MarkName = _markName;
            outputTable.TableName = _markName;
            // row and cell are reused throughout. Each new grid row or cell replaces them with a
            // fresh instance before it is filled, except the title cell, which reuses the instance
            // made at the head of the rendering loop.
            Row row = new Row();
            Cell cell = new Cell();
            // Both positions are 1-based. aColProjectNumber is the next free column and starts
            // each row at 1. aRowProjectNumber is the next grid row; it only grows, across every
            // rendered table.
            int aColProjectNumber = 1;
            int aRowProjectNumber = 1;
            #region  数据源处理：将原始数据源转为报表指定的数据源

            //建设单位
            ProjectTable constructorTable = inputTableList.FirstOrDefault(r => r.Bookmark == bid_ProjectConstructor);
            // Receives groups of five in a fixed order: parent, type, level, category, position.
            // The output follows this list order.
            List<ProjectTable> tableList = new List<ProjectTable>();
            //企业类型
            ProjectTable planProjectTypeTable = inputTableList.FirstOrDefault(r => r.Bookmark == bid_PlanProjectType);
            //企业资质等级
            ProjectTable projectLevelTable = inputTableList.FirstOrDefault(r => r.Bookmark == bid_ProjectLevel);
            //人员类别
            ProjectTable planProjectCategoryTable = inputTableList.FirstOrDefault(r => r.Bookmark == bid_PlanProjectCategory);
            //人员职务
            ProjectTable personPositionTable = inputTableList.FirstOrDefault(r => r.Bookmark == bid_PersonPosition);
            // Without a constructor table there is nothing to group. The result then carries only
            // CellCount, MarkName and TableName, and has no rows.
            if (constructorTable == null)
            {
                return outputTable;
            }
            // An empty constructor table still produces exactly one group, so the form prints a
            // single parent block followed by the child tables.
            if (constructorTable.TabRows == null || constructorTable.TabRows.Count == 0)
            {
                // The parent takes markName as both Bookmark and Name. The rendering loop filters
                // on Bookmark, and the Pid left unset is what makes it take the parent branch
                // there.
                ProjectTable outputConstructorTable = new ProjectTable();
                outputConstructorTable.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                outputConstructorTable.Id = constructorTable.Id;
                outputConstructorTable.Bookmark = _markName;
                outputConstructorTable.Name = _markName;
                outputConstructorTable.TabColumns = constructorTable.TabColumns;
                ProjectTable outputPlanProjectTypeTable = new ProjectTable();
                // Each child points at the constructor table through Pid. When its source table is
                // absent, it gets no TabRows, TabColumns or Name assigned.
                outputPlanProjectTypeTable.Pid = constructorTable.Id;
                if (planProjectTypeTable != null)
                {
                    outputPlanProjectTypeTable.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                    outputPlanProjectTypeTable.TabColumns = planProjectTypeTable.TabColumns;
                    outputPlanProjectTypeTable.Name = planProjectTypeTable.Name;
                }
                ProjectTable outputProjectLevelTable = new ProjectTable();
                outputProjectLevelTable.Pid = constructorTable.Id;
                if (projectLevelTable != null)
                {
                    outputProjectLevelTable.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                    outputProjectLevelTable.TabColumns = projectLevelTable.TabColumns;
                    outputProjectLevelTable.Name = projectLevelTable.Name;
                }
                ProjectTable outputPlanProjectCategoryTable = new ProjectTable();
                outputPlanProjectCategoryTable.Pid = constructorTable.Id;
                if (planProjectCategoryTable != null)
                {
                    outputPlanProjectCategoryTable.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                    outputPlanProjectCategoryTable.TabColumns = planProjectCategoryTable.TabColumns;
                    outputPlanProjectCategoryTable.Name = planProjectCategoryTable.Name;
                }
                ProjectTable outputPersonPositionTable = new ProjectTable();
                outputPersonPositionTable.Pid = constructorTable.Id;
                if (personPositionTable != null)
                {
                    outputPersonPositionTable.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                    outputPersonPositionTable.TabColumns = personPositionTable.TabColumns;
                    outputPersonPositionTable.Name = personPositionTable.Name;
                }
                
                tableList.Add(outputConstructorTable);
                tableList.Add(outputPlanProjectTypeTable);
                tableList.Add(outputProjectLevelTable);
                tableList.Add(outputPlanProjectCategoryTable);
                tableList.Add(outputPersonPositionTable);
            }
            else
            {
                // One group per constructor row. The parent holds only this row, so TabRows[0]
                // seen during rendering is this very row.
                foreach (ProjectSpecializedRowInfo item in constructorTable.TabRows)
                {
                    ProjectTable OutputConstructorTable = new ProjectTable();
                    OutputConstructorTable.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                    OutputConstructorTable.Id = constructorTable.Id;
                    OutputConstructorTable.Bookmark = _markName;
                    // The parent's Name is the value stored under bid_ProjectConstructor2 in this
                    // row, and that entry is expected to exist. The Name appears in the caption
                    // when several parents are rendered.
                    OutputConstructorTable.Name = item.TabRows.FirstOrDefault(r=>r.Key == bid_ProjectConstructor2).Value.Value; 
                    OutputConstructorTable.TabColumns = constructorTable.TabColumns;
                    OutputConstructorTable.TabRows.Add(item);
                    #region 拆行
                    // The four child tables are rebuilt for every constructor row. A source row
                    // can therefore land in several groups, and a row matching no constructor row
                    // appears in none.
                    ProjectTable tempPlanProjectTypeTable = new ProjectTable();
                    tempPlanProjectTypeTable.Pid = constructorTable.Id;
                    if (planProjectTypeTable != null)
                    {
                        tempPlanProjectTypeTable.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                        tempPlanProjectTypeTable.TabColumns = planProjectTypeTable.TabColumns;
                        tempPlanProjectTypeTable.Name = planProjectTypeTable.Name;
                    }
                    ProjectTable tempProjectLevelTable = new ProjectTable();
                    tempProjectLevelTable.Pid = constructorTable.Id;
                    if (projectLevelTable != null)
                    {
                        tempProjectLevelTable.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                        tempProjectLevelTable.TabColumns = projectLevelTable.TabColumns;
                        tempProjectLevelTable.Name = projectLevelTable.Name;
                    }
                    ProjectTable tempPlanProjectCategoryTable = new ProjectTable();
                    tempPlanProjectCategoryTable.Pid = constructorTable.Id;
                    if (planProjectCategoryTable != null)
                    {
                        tempPlanProjectCategoryTable.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                        tempPlanProjectCategoryTable.TabColumns = planProjectCategoryTable.TabColumns;
                        tempPlanProjectCategoryTable.Name = planProjectCategoryTable.Name;
                    }
                    ProjectTable tempPersonPositionTable = new ProjectTable();
                    tempPersonPositionTable.Pid = constructorTable.Id;
                    if (personPositionTable != null)
                    {
                        tempPersonPositionTable.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                        tempPersonPositionTable.TabColumns = personPositionTable.TabColumns;
                        tempPersonPositionTable.Name = personPositionTable.Name;
                    }
                    // Keeps a type row when its bid_PlanProjectType5 value equals the constructor
                    // row's bid_Company5 value, compared as case-sensitive ordinal strings. For
                    // example, a constructor row holding "X" keeps only type rows that also hold
                    // "X".
                    if (planProjectTypeTable != null && planProjectTypeTable.TabRows != null && planProjectTypeTable.TabRows.Count > 0)
                    {
                        foreach (var rows in planProjectTypeTable.TabRows)
                        {
                            string qylx = rows.TabRows.FirstOrDefault(r => r.Key == bid_PlanProjectType5).Value.Value;
                            string userqylx = item.TabRows.FirstOrDefault(r=>r.Key == bid_Company5).Value.Value;
                            if (qylx == userqylx)
                            {
                                tempPlanProjectTypeTable.TabRows.Add(rows);
                            }
                        }
                    }

                    // Same filter for levels: bid_PlanProjectType7 on the level row against
                    // bid_ProjectLevelName2 on the constructor row.
                    if (projectLevelTable != null && projectLevelTable.TabRows != null && projectLevelTable.TabRows.Count > 0)
                    {
                        foreach (var rows in projectLevelTable.TabRows)
                        {
                            string qydj = rows.TabRows.FirstOrDefault(r => r.Key == bid_PlanProjectType7).Value.Value;
                            string userqydj = item.TabRows.FirstOrDefault(r => r.Key == bid_ProjectLevelName2).Value.Value;
                            if (qydj == userqydj)
                            {
                                tempProjectLevelTable.TabRows.Add(rows);
                            }
                        }
                    }
                    // Same filter for categories: bid_PlanProjectType9 against bid_Company7.
                    if (planProjectCategoryTable != null && planProjectCategoryTable.TabRows != null && planProjectCategoryTable.TabRows.Count > 0)
                    {
                        foreach (var rows in planProjectCategoryTable.TabRows)
                        {
                            string qylb = rows.TabRows.FirstOrDefault(r => r.Key == bid_PlanProjectType9).Value.Value;
                            string userqylb = item.TabRows.FirstOrDefault(r => r.Key == bid_Company7).Value.Value;
                            if (qylb == userqylb)
                            {
                                tempPlanProjectCategoryTable.TabRows.Add(rows);
                            }
                        }
                    }
                    // Same filter for positions: bid_PlanProjectType11 against
                    // bid_ProjectPosition2.
                    if (personPositionTable != null && personPositionTable.TabRows != null && personPositionTable.TabRows.Count > 0)
                    {
                        foreach (var rows in personPositionTable.TabRows)
                        {
                            string ryzw = rows.TabRows.FirstOrDefault(r => r.Key == bid_PlanProjectType11).Value.Value;
                            string userryzw = item.TabRows.FirstOrDefault(r => r.Key == bid_ProjectPosition2).Value.Value;
                            if (ryzw == userryzw)
                            {
                                tempPersonPositionTable.TabRows.Add(rows);
                            }
                        }
                    }
                    // Appending the parent first and its four children after keeps each group
                    // contiguous in the output.
                    tableList.Add(OutputConstructorTable);
                    tableList.Add(tempPlanProjectTypeTable);
                    tableList.Add(tempProjectLevelTable);
                    tableList.Add(tempPlanProjectCategoryTable);
                    tableList.Add(tempPersonPositionTable);
                    #endregion
                }
            }

            #endregion
            //配置重技术标-投标人拟主要人员基本情况表横向上该显示的列
            Dictionary<int, List<string>> colConfigDic = new Dictionary<int, List<string>>();
            // Three fixed label/value lines for a parent: City and Company, then Branch and
            // ProjectNumber, then Name, Sex and Education. Only the lists are read; the integer
            // keys are never used.
            List<string> colConfigList = new List<string>() { City, Company };
            colConfigDic.Add(1, colConfigList);

            colConfigList = new List<string>() { Branch, ProjectNumber };
            colConfigDic.Add(2, colConfigList);


            colConfigList = new List<string>() { Name, Sex, Education };
            colConfigDic.Add(3, colConfigList);

            // More than one parent means the constructor table had several rows. Only then does
            // each parent get a caption naming it, so a single group prints without one.
            bool isMutilTable = tableList.Count(r => r.Bookmark == _markName) > 1;
            // Only tables whose Bookmark equals markName reach the rendering below.
            foreach (var table in tableList.Where(r => r.Bookmark == _markName))
            {
                aColProjectNumber = 1;
                row = new Row();
                cell = new Cell();
                // A null or empty Pid marks a parent built above. The tables built with Pid carry
                // the constructor table's Id.
                if (string.IsNullOrEmpty(table.Pid))//说明是父表
                {
                    if (isMutilTable)
                    {
                        // The caption spans the full width and reads markName followed by the
                        // parent's Name in full-width brackets. For example, markName "T" and Name
                        // "A" give "T（A）".
                        cell.RowIndex = aRowProjectNumber;
                        cell.ColIndex = aColProjectNumber;
                        cell.ColSpan = 23;
                        cell.OriginalValue = _markName + "（" + table.Name + "）";
                        cell.Style.IsBlod = true;
                        cell.Style.FontSize = 12;
                        cell.Style.HasBorder = false;
                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        row.Cells.Add(cell);
                        outputTable.Rows.Add(row);
                        aRowProjectNumber++;
                    }

                    // A deferred query over the bidder's ValidateList, re-run by every lookup
                    // below. Each configured label must have a ValidateInfo with that Name under
                    // this table bookmark, because its ColSpan and Id are read for the value cell.
                    IEnumerable<ValidateInfo> validateList = bidderFile.ValidateList.Where(r => r.TableBookmark == _markName);
                    foreach (var item in colConfigDic)
                    {
                        row = new Row();
                        aColProjectNumber = 1;
                        foreach (var itemName in item.Value)
                        {
                            ValidateInfo itemValid = validateList.FirstOrDefault(r => r.Name == itemName);
                            // Each label yields two cells: j = 0 is the label, three spans wide,
                            // and j = 1 is the value. Trace with a value span of 4: the label sits
                            // at column 1 and moves the counter to 4, then 5. The value sits at 5
                            // and moves the counter to 9, then 10 for the next label.
                            for (int j = 0; j <= 1; j++)
                            {
                                cell = new Cell();
                                cell.RowIndex = aRowProjectNumber;
                                cell.ColIndex = aColProjectNumber;
                                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                                if (j == 0)
                                {
                                    cell.ColSpan = 3;
                                    aColProjectNumber += cell.ColSpan;
                                    cell.OriginalValue = itemName;
                                }
                                else
                                {
                                    cell.ColSpan = Helper.ToInt(itemValid.ColSpan);
                                    aColProjectNumber += cell.ColSpan;
                                    // The value comes only from the first TabRows entry, matched
                                    // by entry key against the ValidateInfo Id. With no rows, as
                                    // for an empty constructor table, the value cell gets no
                                    // OriginalValue.
                                    if (table != null && table.TabRows != null && table.TabRows.Count > 0 && table.TabRows[0].TabRows != null)
                                    {
                                        foreach (var tempValue in table.TabRows[0].TabRows)
                                        {
                                            if (tempValue.Key == itemValid.Id)
                                            {
                                                cell.OriginalValue = tempValue.Value.Value;
                                                break;
                                            }
                                        }
                                    }
                                }
                                row.Cells.Add(cell);
                                aColProjectNumber++;//每写一个单元格用于存储项目信息的列自身长度加1
                            }
                        }
                        outputTable.Rows.Add(row);
                        aRowProjectNumber++;//每循环一次行加1
                    }
                    continue;
                }
                else//如果有父ID说明不是父表
                {
                    #region 形成表头
                    // The cell made at the loop head becomes a full-width, left-aligned title
                    // showing the table's Name. The column counter stays at 1, so the header row
                    // below also starts at column 1.
                    cell.ColIndex = aColProjectNumber;
                    cell.ColSpan = 23;
                    cell.RowIndex = aRowProjectNumber;
                    cell.OriginalValue = table.Name;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    row.Cells.Add(cell);
                    outputTable.Rows.Add(row);
                    aRowProjectNumber++;//每循环一次行加1
                    #endregion


                    row = new Row();
                    List<Cell> tempCellList = new List<Cell>();//临时持有列对象
                    // Columns are taken in SortIndex order. The data rows below are checked
                    // against this list, so only entries belonging to one of these columns are
                    // printed.
                    List<ProjectSpecializedInfo> tabCols = table.TabColumns.OrderBy(r => r.SortIndex).ToList();//将存储在表中列信息按sortindex排序并放入list中
                    foreach (ProjectSpecializedInfo column in tabCols)
                    {
                        ValidateInfo validCol = bidderFile.ValidateList.FirstOrDefault(r => r.Id == column.Id);//获取数据库设置的列信息
                        // A column is shown only if a ValidateInfo with its Id exists and its
                        // IsShowInWordTable differs from the string made from the 不显示 member. The
                        // data cells apply the same test.
                        if (validCol != null && validCol.IsShowInWordTable != VisibleEnum.不显示.GetHashCode().ToString())//单元格可见
                        {
                            cell = new Cell();
                            cell.RowIndex = aRowProjectNumber;
                            cell.ColIndex = aColProjectNumber;
                            cell.OriginalValue = column.Name;
                            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                            // Without a configured ColSpan the cell's span is not set, and the
                            // counter advances by one only.
                            if (!string.IsNullOrEmpty(validCol.ColSpan))
                            {
                                cell.ColSpan = Helper.ToInt(validCol.ColSpan);
                                aColProjectNumber += cell.ColSpan;
                            }
                            row.Cells.Add(cell);
                            aColProjectNumber++;
                            // Remembers the visible header cells so blank rows can reuse their
                            // positions when the table has no data.
                            tempCellList.Add(cell);
                        }
                    }
                    outputTable.Rows.Add(row);
                    aRowProjectNumber++;//每循环一次行加1
                    if (table.TabRows != null && table.TabRows.Count > 0)
                    {
                        // Each data row restarts at column 1 and advances exactly as the header
                        // row did. A cell lines up under its header when the entry and column sort
                        // orders agree.
                        foreach (ProjectSpecializedRowInfo row2 in table.TabRows)
                        {
                            aColProjectNumber = 1;
                            row = new Row();
                            // Entries are placed in their own SortIndex order, and only if their
                            // Id matches a column of this table.
                            foreach (var column2 in row2.TabRows.OrderBy(r => r.Value.SortIndex))
                            {
                                if (tabCols.Any(r => r.Id == column2.Value.Id))
                                {
                                    ProjectSpecializedInfo cell2 = column2.Value;
                                    ValidateInfo validCol = bidderFile.ValidateList.FirstOrDefault(r => r.Id == cell2.Id);//获取数据库设置的列信息
                                    if (validCol != null && validCol.IsShowInWordTable != VisibleEnum.不显示.GetHashCode().ToString())//单元格可见
                                    {
                                        cell = new Cell();
                                        cell.RowIndex = aRowProjectNumber;
                                        cell.ColIndex = aColProjectNumber;
                                        cell.OriginalValue = cell2.Value;
                                        // Date, DateTime and YearMonth values are re-rendered with
                                        // the matching Helper format when they parse as a
                                        // DateTime. A value that fails to parse, or any other
                                        // type, keeps its raw text. The Type string is compared
                                        // case-insensitively.
                                        if (validCol.Type.ToLower() == TextType.Date.GetHashCode().ToString().ToLower() && !string.IsNullOrEmpty(cell2.Value) && DateTime.TryParse(cell2.Value, out DateTime date))
                                        {
                                            cell.OriginalValue = date.ToString(Helper.FormatForDate);
                                        }
                                        else if (validCol.Type.ToLower() == TextType.DateTime.GetHashCode().ToString().ToLower() && !string.IsNullOrEmpty(cell2.Value) && DateTime.TryParse(cell2.Value, out DateTime dateTime))
                                        {
                                            cell.OriginalValue = dateTime.ToString(Helper.ForamtForDateTime);
                                        }
                                        else if (validCol.Type.ToLower() == TextType.YearMonth.GetHashCode().ToString().ToLower() && !string.IsNullOrEmpty(cell2.Value) && DateTime.TryParse(cell2.Value, out DateTime yearMonth))
                                        {
                                            cell.OriginalValue = yearMonth.ToString(Helper.FormatForYearMonth);
                                        }
                                        if (!string.IsNullOrEmpty(validCol.ColSpan))
                                        {
                                            cell.ColSpan = Helper.ToInt(validCol.ColSpan);
                                            aColProjectNumber += cell.ColSpan;
                                        }
                                        // Index columns are centred; every other column is left
                                        // aligned.
                                        if (validCol.Identity == IdentityType.Index.GetHashCode().ToString())
                                        {
                                            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                        }
                                        else
                                        {
                                            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                                        }
                                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                                        row.Cells.Add(cell);
                                        aColProjectNumber++;
                                    }
                                }
                            }
                            outputTable.Rows.Add(row);
                            aRowProjectNumber++;//每循环一次行加1
                        }
                    }
                    else
                    {
                        // A table with a Pid but no rows still prints three empty rows. Each row
                        // copies column and span from the visible header cells, so the form keeps
                        // room to fill in by hand.
                        for (int i = 0; i < 3; i++)
                        {
                            row = new Row();
                            foreach (Cell cell2 in tempCellList)
                            {
                                cell = new Cell();
                                cell.RowIndex = aRowProjectNumber;
                                cell.ColIndex = cell2.ColIndex;
                                cell.ColSpan = cell2.ColSpan;
                                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                                row.Cells.Add(cell);
                            }
                            outputTable.Rows.Add(row);
                            aRowProjectNumber++;//每循环一次行加1
                        }
                    }
                }

            }
            // Every parent contributes at least its three label/value rows, so a result reaching
            // this point always has rows.
            return outputTable;
        }
    }
}
