/*
 * Builds a WordDataTable of bidder personnel for a Word bookmark from the project input tables. It
 * finds the bidder project-manager table and the manager, technical-principal and key-personnel
 * tables in inputTableList by name. It then regroups them into a flat list: for each bidder row, a
 * one-row project table followed by child tables (Pid set) holding only the rows whose
 * ShenQingrenXiangmu value matches that bidder row. A second pass walks this list in order and
 * emits rows. Top-level tables become label/value grids driven by bidderFile.ValidateList; child
 * tables become a title row, a header row and data or blank rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FileVerification.Common;
using FileVerification.Model;

namespace FileVerification.WPF.Bid.ViewModel.Areas.KcSj.VmBuss
{
    public partial class WordEditVmBuss_KcSj : FileVerification.WPF.ViewModelBase.Buss.WordeEditVmBussBase
    {
        #region 生成投标人主要人员信息表

        /// <summary>
        /// When inputTableList has no table named BidderSentProjectManager, the result has only
        /// CellCount, MarkName and TableName set and no rows. markName is used as the bookmark, the
        /// table name and the prefix of each caption row.
        /// </summary>
        public WordDataTable GetBidderSqrSituation(BidderFileInfo bidderFile, List<ProjectTable> inputTableList, ThreadSafeObservableCollection<ProjectNumberInfo> bidInfoList, string markName)
        {
            WordDataTable wordDataTable = new WordDataTable();
            // This is the grid width of the result; the caption and title rows below start at
            // column 1 with ColSpan 26.
            wordDataTable.CellCount = 27;
            wordDataTable.MarkName = markName;
            wordDataTable.TableName = markName;
            Row row = new Row();
            Cell cell = new Cell();
            // colIndex restarts at 1 on every new row, while rowIndex only grows, so each emitted
            // row gets the next number, starting from 1.
            int colIndex = 1;
            int rowIndex = 1;
            //投标人拟派项目经理信息
            var projectTable = inputTableList.FirstOrDefault(item => item.Name == FileVerification.Common.MagicWord.Bid.BidderSentProjectManager);
            //根据投标人在表格中的顺序排序，注意这里需要按添加顺序排序
            var bidderTable = new List<ProjectTable>();
            //项目经理信息
            var managerTable = inputTableList.FirstOrDefault(item => item.Name == FileVerification.Common.MagicWord.Bid.BidderProjectManagerModel);
            //技术负责人信息
            var principalTable = inputTableList.FirstOrDefault(item => item.Name == FileVerification.Common.MagicWord.Bid.BidderTechnicalPrincipal);
            //其他主要人员信息
            var otherTable = inputTableList.FirstOrDefault(item => item.Name == FileVerification.Common.MagicWord.Bid.BidderKeyPersonnelList);
            ProjectTable jobContentTable = null;
            //没有投标人拟派项目经理信息表无需拆分
            if (projectTable == null)
            {
                return wordDataTable;
            }
            //产生新的多个投标人拟派项目经理信息对应的项目经理、技术负责人、其他人员表
            if (projectTable.TabRows == null || projectTable.TabRows.Count == 0)
            {
                //投标人拟派某项目人员表
                var gcProjectTab = new ProjectTable()
                {
                    TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>(),
                    Id = projectTable.Id,
                    Bookmark = markName,
                    Name = markName,
                    TabColumns = projectTable.TabColumns
                };
                //项目经理信息表
                var caojlInfo = new ProjectTable()
                {
                    Pid = projectTable.Id,
                };
                // Only child tables whose source table exists get a fresh empty TabRows collection
                // here, and the output loop skips every table whose TabRows is null.
                if (managerTable != null)
                {
                    caojlInfo.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                    caojlInfo.TabColumns = managerTable.TabColumns;
                    caojlInfo.Name = managerTable.Name;
                }
                //技术负责人信息表
                var jishfzrInfo = new ProjectTable()
                {
                    Pid = projectTable.Id
                };
                if (principalTable!=null)
                {
                    jishfzrInfo.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                    jishfzrInfo.TabColumns = principalTable.TabColumns;
                    jishfzrInfo.Name = principalTable.Name;
                }
                //其他人员
                var qitryInfo = new ProjectTable()
                {
                    Pid = projectTable.Id
                };
                if (otherTable!=null)
                {
                    qitryInfo.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                    qitryInfo.TabColumns = otherTable.TabColumns;
                    qitryInfo.Name = otherTable.Name;
                }
                //拟派人员工作内容表
                var gzntInfo = new ProjectTable()
                {
                    Pid = projectTable.Id
                };
                if (jobContentTable!=null)
                {
                    gzntInfo.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                    gzntInfo.TabColumns = jobContentTable.TabColumns;
                    gzntInfo.Name = jobContentTable.Name;
                }

                // In this branch every added table is empty, so canDelete is false and no caption
                // row is written. The project table still gets its label/value grid, with the
                // value cells left unset, and each child that has rows gets a title, a header and
                // three blank rows.
                bidderTable.Add(gcProjectTab);
                bidderTable.Add(caojlInfo);
                bidderTable.Add(jishfzrInfo);
                bidderTable.Add(qitryInfo);
                bidderTable.Add(gzntInfo);
            }
            else
            {
                //一个投标人表生成多个表
                foreach (var model in projectTable.TabRows)
                {
                    //投标人主项目表
                    var caojlProjectTable = new ProjectTable()
                    {
                        TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>(),
                        Id = projectTable.Id,
                        Bookmark = markName
                    };
                    // The project table's Name is the bidder row's ShenQingrenXiangmu value. It
                    // appears in the caption as markName followed by this name in parentheses.
                    caojlProjectTable.Name = model.TabRows.FirstOrDefault(item => item.Key == MagicWord.Shen.ShenQingrenXiangmu).Value.Value;

                    caojlProjectTable.TabColumns = projectTable.TabColumns;
                    // Each bidder row becomes its own one-row project table, so the label/value
                    // grid below reads that bidder's values from TabRows[0].
                    caojlProjectTable.TabRows.Add(model);
                    //项目经理信息表
                    var caojlInfo = new ProjectTable()
                    {
                        Pid = projectTable.Id,
                    };
                    if (managerTable != null)
                    {
                        caojlInfo.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                        caojlInfo.TabColumns = managerTable.TabColumns;
                        caojlInfo.Name = managerTable.Name;
                    }
                    //技术负责人信息表
                    var jishfzrInfo = new ProjectTable()
                    {
                        Pid = projectTable.Id
                    };
                    if (principalTable != null)
                    {
                        jishfzrInfo.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                        jishfzrInfo.TabColumns = principalTable.TabColumns;
                        jishfzrInfo.Name = principalTable.Name;
                    }
                    //其他人员
                    var qitryInfo = new ProjectTable()
                    {
                        Pid = projectTable.Id
                    };
                    if (otherTable != null)
                    {
                        qitryInfo.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                        qitryInfo.TabColumns = otherTable.TabColumns;
                        qitryInfo.Name = otherTable.Name;
                    }
                    //拟派人员工作内容表
                    var gzntInfo = new ProjectTable()
                    {
                        Pid = projectTable.Id
                    };
                    if (jobContentTable != null)
                    {
                        gzntInfo.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                        gzntInfo.TabColumns = jobContentTable.TabColumns;
                        gzntInfo.Name = jobContentTable.Name;
                    }

                    // Manager rows are assigned to this bidder by comparing their
                    // ShenQingrenXiangmu string with the bidder row's value. For example, with
                    // bidder rows A and B and manager rows A, B, A, bidder A gets the first and
                    // third manager rows in their original order. A manager row that matches no
                    // bidder row appears in no output table.
                    if (managerTable != null)
                    {
                        if (managerTable.TabRows!=null&&managerTable.TabRows.Count > 0)
                        {
                            foreach (var manager in managerTable.TabRows)
                            {
                                //是否一致
                                var managerBookmarkValueName = manager.TabRows.FirstOrDefault(item => item.Key == MagicWord.Shen.ShenQingrenXiangmu).Value.Value;
                                var managerBookmarkValue = model.TabRows.FirstOrDefault(item => item.Key == MagicWord.Shen.ShenQingrenXiangmu).Value.Value;
                                if (managerBookmarkValueName == managerBookmarkValue)
                                {
                                    caojlInfo.TabRows.Add(manager);
                                }

                            }
                        }
                    }
                    // Technical-principal rows are assigned to this bidder by the same
                    // ShenQingrenXiangmu comparison, keeping their source order.
                    if (principalTable != null)
                    {
                        if (principalTable.TabRows != null && principalTable.TabRows.Count > 0)
                        {
                            foreach (var principal in principalTable.TabRows)
                            {
                                //是否一致
                                var principalBookmarkValueName = principal.TabRows.FirstOrDefault(item => item.Key == MagicWord.Shen.ShenQingrenXiangmu).Value.Value;
                                var managerBookmarkValue = model.TabRows.FirstOrDefault(item => item.Key == MagicWord.Shen.ShenQingrenXiangmu).Value.Value;
                                if (principalBookmarkValueName == managerBookmarkValue)
                                {
                                    jishfzrInfo.TabRows.Add(principal);
                                }

                            }
                        }
                    }
                    // Key-personnel rows follow the same matching rule, so each bidder's table
                    // lists only the people whose ShenQingrenXiangmu value equals the bidder
                    // row's.
                    if (otherTable != null)
                    {
                        if (otherTable.TabRows != null && otherTable.TabRows.Count > 0)
                        {
                            foreach (var other in otherTable.TabRows)
                            {
                                //是否一致
                                var otherBookmarkValueName = other.TabRows.FirstOrDefault(item => item.Key == MagicWord.Shen.ShenQingrenXiangmu).Value.Value;
                                var managerBookmarkValue = model.TabRows.FirstOrDefault(item => item.Key == MagicWord.Shen.ShenQingrenXiangmu).Value.Value;
                                if (otherBookmarkValueName == managerBookmarkValue)
                                {
                                    qitryInfo.TabRows.Add(other);
                                }
                            }
                        }
                    }

                    if (jobContentTable != null)
                    {
                        if (jobContentTable.TabRows != null && jobContentTable.TabRows.Count > 0)
                        {
                            foreach (var pileman in jobContentTable.TabRows)
                            {
                                //是否一致
                                var pilemanBookmarkValueName = pileman.TabRows.FirstOrDefault(item => item.Key == MagicWord.Shen.ShenQingrenXiangmu).Value.Value;
                                var managerBookmarkValue = model.TabRows.FirstOrDefault(item => item.Key == MagicWord.Shen.ShenQingrenXiangmu).Value.Value; 
                                if (pilemanBookmarkValueName == managerBookmarkValue)
                                {
                                    gzntInfo.TabRows.Add(pileman);
                                }
                            }
                        }
                    }
                    // Adding the project table before its children keeps each bidder's tables
                    // together, in bidder-row order. The output loop emits rows strictly in list
                    // order, so this order is the order of the Word table.
                    bidderTable.Add(caojlProjectTable);
                    bidderTable.Add(caojlInfo);
                    bidderTable.Add(jishfzrInfo);
                    bidderTable.Add(qitryInfo);
                    bidderTable.Add(gzntInfo);
                }
            }
            // Each list becomes one output row of label/value pairs for a top-level table. A name
            // with no ValidateList entry of TableId "0" is skipped, so that row gets fewer cells.
            Dictionary<int, List<string>> index2ColName = new Dictionary<int, List<string>>();
            List<string> colName = new List<string>() { "\u5e8f\u53f7", "\u59d3\u540d" };
            index2ColName.Add(1, colName);

            colName = new List<string>() { "\u6027\u522b", "\u6c11\u65cf" };
            index2ColName.Add(2, colName);

            colName = new List<string>() { "\u8eab\u4efd\u8bc1\u53f7", "\u8eab\u4efd\u8bc1\u53d1\u8bc1\u673a\u5173", "\u804c\u05e1\u09b8" };

            index2ColName.Add(3, colName);
            //投标人列表
            bool canDelete = bidderTable.Count(item => item.TabRows != null && item.TabRows.Count > 0) > 1;
            // canDelete is true only when more than one table in the list has at least one row;
            // only then does each top-level table get a caption row. Tables whose TabRows is null
            // are skipped entirely.
            foreach (var table in bidderTable.Where(item => item.TabRows != null))
            {
                colIndex = 1;
                // row and cell are recreated for each table. This first cell is used only for the
                // caption (top-level tables) or the title row (child tables).
                row = new Row();
                cell = new Cell();

                // The per-bidder project tables are created without a Pid, while every child table
                // has Pid set to projectTable.Id, so this test separates the two layouts.
                if (string.IsNullOrEmpty(table.Pid))
                {
                    if (canDelete)
                    {
                        cell.RowIndex = rowIndex;
                        cell.ColIndex = colIndex;
                        cell.ColSpan = 26;
                        // The caption row is bold, 12 point, centered and has no border, and its
                        // text reads markName(Name).
                        cell.OriginalValue = markName + "(" + table.Name + ")";
                        cell.Style.IsBlod = true;
                        cell.Style.FontSize = 12;
                        cell.Style.HasBorder = false;
                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        row.Cells.Add(cell);
                        wordDataTable.Rows.Add(row);
                        rowIndex++;
                    }
                    // The labels and value spans for the project grid are looked up only among
                    // ValidateList entries whose TableId is "0".
                    var colInfo = bidderFile.ValidateList.Where(item => item.TableId == "0");
                    foreach (var colGroup in index2ColName)
                    {
                        //添加表头内容
                        row = new Row();
                        colIndex = 1;
                        foreach (var col in colGroup.Value)
                        {
                            var currentColInfo = colInfo.FirstOrDefault(item => item.ColName == col);
                            if (currentColInfo == null)
                            {
                                continue;
                            }
                            // Each found name yields two cells: a label spanning 3 columns and a
                            // value cell spanning the entry's ColSpan. colIndex also skips one
                            // extra column after each cell. For example, starting at 1 with a
                            // value ColSpan of 4, the label sits at 1, the value at 5, and the
                            // next pair starts at 10.
                            for (int index = 0; index < 2; index++)
                            {
                                cell = new Cell();
                                cell.RowIndex = rowIndex;
                                cell.ColIndex = colIndex;
                                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                                if (index == 0)
                                {
                                    cell.ColSpan = 3;
                                    colIndex += cell.ColSpan;
                                    cell.OriginalValue = col;
                                }
                                else
                                {
                                    cell.ColSpan = currentColInfo.ColSpan.ToInt();
                                    colIndex += cell.ColSpan;
                                    // The value is the first property of the table's first row
                                    // whose Key equals the ValidateList entry's Id. If no property
                                    // matches, or the table has no rows, OriginalValue stays
                                    // unset.
                                    if (table != null && table.TabRows != null && table.TabRows.Count > 0 && table.TabRows[0].TabRows != null)
                                    {
                                        foreach (var property in table.TabRows[0].TabRows)
                                        {
                                            if (property.Key == currentColInfo.Id)
                                            {
                                                cell.OriginalValue = property.Value.Value;
                                                break;
                                            }
                                        }
                                    }
                                }
                                row.Cells.Add(cell);
                                colIndex++;
                            }
                        }
                        wordDataTable.Rows.Add(row);
                        rowIndex++;
                    }
                    // The top-level table is finished after its grid, and the title, header and
                    // data layout below applies only to child tables.
                    continue;
                }

                // Child tables start with a bold, centered title row that spans 26 columns and
                // holds the name copied from the source table.
                cell.ColIndex = colIndex;
                cell.ColSpan = 26;
                cell.RowIndex = rowIndex;
                cell.OriginalValue = table.Name;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                cell.Style.FontSize = 12;
                cell.Style.IsBlod = true;
                row.Cells.Add(cell);
                wordDataTable.Rows.Add(row);
                rowIndex++;

                row = new Row();
                #region 表头
                List<Cell> headerColIndex = new List<Cell>();
                // Header columns follow TabColumns sorted by Index. A column appears only when
                // ValidateList has an entry whose ColName equals the column name and whose
                // IsShowInWordTable differs from MeiYouWeiZhi. Without a ColSpan value, the cell
                // keeps its default span and colIndex advances by one.
                var tabCols = table.TabColumns.OrderBy(item => item.Index).ToList();
                foreach (var column in tabCols)
                {
                    var validateInfo = bidderFile.ValidateList.FirstOrDefault(item => item.ColName == column.Name);
                    if (validateInfo != null && validateInfo.IsShowInWordTable != FileVerification.Common.MagicWord.Code.MeiYouWeiZhi)
                    {
                        cell = new Cell();
                        cell.RowIndex = rowIndex;
                        cell.ColIndex = colIndex;
                        cell.OriginalValue = column.Name;
                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        if (!string.IsNullOrEmpty(validateInfo.ColSpan))
                        {
                            cell.ColSpan = validateInfo.ColSpan.ToInt();
                            colIndex += cell.ColSpan;
                        }
                        row.Cells.Add(cell);
                        colIndex++;

                        // The header cells are kept so that the blank rows written for an empty
                        // table can reuse their ColIndex and ColSpan.
                        headerColIndex.Add(cell);
                    }
                }
                wordDataTable.Rows.Add(row);
                rowIndex++;
                #endregion

                if (table != null && table.TabRows != null && table.TabRows.Count > 0)
                {
                    foreach (var bCol in table.TabRows)
                    {
                        colIndex = 1;
                        row = new Row();
                        // A row's properties are ordered by Key converted with ToInt rather than
                        // by string comparison. colIndex restarts at 1 for every data row.
                        foreach (var column in bCol.TabRows.OrderBy(item => item.Key.ToInt()))
                        {
                            // A property is written only when its Key is the Id of one of this
                            // table's columns. Its ValidateList entry, found through CbzjKey, must
                            // also be shown. Cell positions come from the same colIndex stepping
                            // as the header row.
                            if (tabCols.Any(item => item.Id == column.Key))
                            {
                                ProjectSpecializedInfo model = column.Value;
                                var valueInfo = bidderFile.ValidateList.FirstOrDefault(item => item.Id == model.CbzjKey);
                                if (valueInfo != null && valueInfo.IsShowInWordTable != FileVerification.Common.MagicWord.Code.MeiYouWeiZhi)
                                {
                                    cell = new Cell();
                                    cell.RowIndex = rowIndex;
                                    cell.ColIndex = colIndex;
                                    cell.OriginalValue = model.Value;
                                    DateTime tempDateTime;
                                    // The Date, DateTime and YearMonth types are matched on the
                                    // lowercased Type and reformatted with the matching MagicWord
                                    // format. An empty value, or one that DateTime.TryParse
                                    // rejects, keeps the raw text set just above.
                                    if (valueInfo.Type.ToLower() == FileVerification.Common.MagicWord.Code.Date && !string.IsNullOrEmpty(model.Value) && DateTime.TryParse(model.Value, out tempDateTime))
                                    {
                                        cell.OriginalValue = tempDateTime.ToString(MagicWord.Code.DayFormat);
                                    }
                                    else if (valueInfo.Type.ToLower() == FileVerification.Common.MagicWord.Code.DateTime && !string.IsNullOrEmpty(model.Value) && DateTime.TryParse(model.Value, out tempDateTime))
                                    {
                                        cell.OriginalValue = tempDateTime.ToString(MagicWord.Code.TimeFormat);
                                    }
                                    else if (valueInfo.Type.ToLower() == FileVerification.Common.MagicWord.Code.YearMonth && !string.IsNullOrEmpty(model.Value) && DateTime.TryParse(model.Value, out tempDateTime))
                                    {
                                        cell.OriginalValue = tempDateTime.ToString(MagicWord.Code.YearMonthFormat);
                                    }
                                    if (!string.IsNullOrEmpty(valueInfo.ColSpan))
                                    {
                                        cell.ColSpan = valueInfo.ColSpan.ToInt();
                                        colIndex += cell.ColSpan;
                                    }
                                    // Cells whose entry has Identity FuzeZhuanYe are centered
                                    // horizontally; every other data cell is left-aligned.
                                    if (valueInfo.Identity == FileVerification.Common.MagicWord.Code.FuzeZhuanYe)
                                    {
                                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                    }
                                    else
                                    {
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
                }
                else
                {
                    // A child table with no matched rows gets three blank rows. Each blank row
                    // holds one empty cell per header cell, at the same ColIndex and ColSpan, so
                    // the empty rows line up under the header.
                    for (int index = 0; index < 3; index++)
                    {
                        row = new Row();
                        foreach (var column in headerColIndex)
                        {
                            cell = new Cell();
                            cell.RowIndex = rowIndex;
                            cell.ColIndex = column.ColIndex;
                            cell.ColSpan = column.ColSpan;
                            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                            row.Cells.Add(cell);
                        }
                        wordDataTable.Rows.Add(row);
                        rowIndex++;
                    }
                }
            }
            // Rows are returned in the order they were added, and each cell carries its own
            // RowIndex and ColIndex for placement in the Word table.
            return wordDataTable;
        }
        #endregion
    }
}
