/*
 * Builds a WordDataTable that lays out a bidder's main construction equipment entries, each
 * followed by the authorization-letter, safety-facility and labor-production rows tied to it.
 * GetBidderSqrSituation finds its source tables in inputTableList by exact Grapher text. It then
 * turns each equipment row into a group of five ProjectTables: one equipment table holding that
 * row, and attachment tables whose Pid is the equipment table's Id, filled with the rows whose
 * "↓9" cell matches the equipment row's. Each table is then rendered in order: an equipment table
 * as summary rows of label/value pairs, an attachment as a title, a header row and either its data
 * rows or three blank rows. Spans, visibility and value types come from bidderFile.ValidateList
 * entries carrying one fixed Bookmark, and rowIndex runs across all tables, so each Cell's
 * RowIndex is its absolute row in the result.
 */
using FileVerification.Common;
using FileVerification.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using FileVerification.WPF.ViewModelBase.Buss;

namespace FileVerification.WPF.Bid.ViewModel.Areas.Sj.VmBuss
{
    public partial class WordEditVmBuss_Sj : WordeEditVmBussBase
    {
        /// <summary>
        /// Rows are only ever appended to result, so their order is the order of tableList and,
        /// within each table, title, header, then data. The result has no rows when the main
        /// equipment table is absent; MarkName, TableName and CellCount are set in every case.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public WordDataTable GetBidderSqrSituation(BidderFileInfo bidderFile, List<ProjectTable> inputTableList, ThreadSafeObservableCollection<ProjectNumberInfo> bidInfoList, string markName)
        {
            WordDataTable result = new WordDataTable();
            result.CellCount = 24;
            result.MarkName = markName;
            result.TableName = markName;
            // colIndex and rowIndex are 1-based cursors: colIndex restarts for every row built,
            // while rowIndex only grows and is bumped after each row is added.
            Row wordRow = new Row();
            Cell cell = new Cell();
            int colIndex = 1;
            int rowIndex = 1;

            // FirstOrDefault takes the first table with exactly this Grapher text and yields null
            // when there is none, which the null checks further down rely on.
            var tableDetail = inputTableList.FirstOrDefault(m => m.DescInfo.Grapher == "第二章↓投标人须知→附表3（总表）拟投入本项目的主要施工设备表");//施工、管理机械设备表
            var tableApr = inputTableList.FirstOrDefault(m => m.DescInfo.Grapher == "授权书（样表）");//授权书（样表）
            var tableDetail_5 = inputTableList.FirstOrDefault(m => m.DescInfo.Grapher == "第二章↓投标人须知→附表3（总表）拟投入本项目的安全设施明细表");//拟投入本项目的安全设施明细表
            var tableDetail_6 = inputTableList.FirstOrDefault(m => m.DescInfo.Grapher == "第二章↓投标人须知→附表3（总表）拟投入本项目的劳动生产装备表");
            ProjectTable tableOther_1 = null;//其他机械设备


            // Without the main equipment table there is no row to group by, so the table goes back
            // with no rows.
            if (tableDetail == null)
                return result;

            //拟投入本合同的主要施工设备表和授权书比较
            List<ProjectTable> tableList = new List<ProjectTable>();
            // With no equipment rows, one group is still built, so the output keeps one summary
            // block and the attachment headers. The attachment tables get empty row lists plus
            // their sources' columns and names, but none of the sources' rows.
            if (tableDetail.TabRows == null || tableDetail.TabRows.Count == 0)
            {
                ProjectTable machineTable = new ProjectTable() { TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>() };
                machineTable.Id = tableDetail.Id;
                machineTable.Bookmark = markName;
                machineTable.Name = markName;
                machineTable.TabColumns = tableDetail.TabColumns;

                // Setting Pid is what routes this table to the attachment layout; TabRows,
                // TabColumns and Name are set only when the source table exists.
                ProjectTable aprTable = new ProjectTable
                {
                    Pid = tableDetail.Id,
                };
                if (tableApr != null)
                {
                    aprTable.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                    aprTable.TabColumns = tableApr.TabColumns;
                    aprTable.Name = tableApr.Name;
                }

                ProjectTable zcTable = new ProjectTable
                {
                    Pid = tableDetail.Id,
                };
                if (tableDetail_5 != null)
                {
                    zcTable.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                    zcTable.TabColumns = tableDetail_5.TabColumns;
                    zcTable.Name = tableDetail_5.Name;
                }

                ProjectTable rmTable = new ProjectTable
                {
                    Pid = tableDetail.Id,
                };
                if (tableDetail_6 != null)
                {
                    rmTable.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                    rmTable.TabColumns = tableDetail_6.TabColumns;
                    rmTable.Name = tableDetail_6.Name;
                }

                ProjectTable otherTable = new ProjectTable
                {
                    Pid = tableDetail.Id,
                };
                if (tableOther_1 != null)
                {
                    otherTable.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                    otherTable.TabColumns = tableOther_1.TabColumns;
                    otherTable.Name = tableOther_1.Name;
                }
                // The adding order fixes the output order: equipment summary first, then
                // authorization, safety, labor and other attachments.
                tableList.Add(machineTable);
                tableList.Add(aprTable);
                tableList.Add(zcTable);
                tableList.Add(rmTable);
                tableList.Add(otherTable);
            }
            else
            {
                // One group per equipment row, so N rows give 5N tables in tableList.
                foreach (var tableRow in tableDetail.TabRows)
                {
                    ProjectTable machineTable = new ProjectTable() { TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>(), Id = tableDetail.Id, Bookmark = markName };
                    // The summary block title is taken from this row's "↓3" cell.
                    machineTable.Name = tableRow.TabRows.FirstOrDefault(m => m.Key == "第二章↓投标人须知→附表3（总表）拟投入本项目的主要施工设备表↓3").Value.Value;
                    machineTable.TabColumns = tableDetail.TabColumns;
                    // The equipment table holds just this one row, which the summary layout later
                    // reads as TabRows[0].
                    machineTable.TabRows.Add(tableRow);
                    //授权书（样表）
                    ProjectTable aprTable = new ProjectTable
                    {
                        Pid = tableDetail.Id
                    };
                    if (tableApr != null)
                    {
                        aprTable.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                        aprTable.TabColumns = tableApr.TabColumns;
                        aprTable.Name = tableApr.Name;
                    }
                    //安全设施
                    ProjectTable zcTable = new ProjectTable
                    {
                        Pid = tableDetail.Id
                    };
                    if (tableDetail_5 != null)
                    {
                        zcTable.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                        zcTable.TabColumns = tableDetail_5.TabColumns;
                        zcTable.Name = tableDetail_5.Name;
                    }
                    //劳动生产
                    ProjectTable rmTable = new ProjectTable
                    {
                        Pid = tableDetail.Id
                    };
                    if (tableDetail_6 != null)
                    {
                        rmTable.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                        rmTable.TabColumns = tableDetail_6.TabColumns;
                        rmTable.Name = tableDetail_6.Name;
                    }

                    ProjectTable otherTable = new ProjectTable
                    {
                        Pid = tableDetail.Id
                    };
                    if (tableOther_1 != null)
                    {
                        otherTable.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                        otherTable.TabColumns = tableOther_1.TabColumns;
                        otherTable.Name = tableOther_1.Name;
                    }

                    // Attachment rows join the group by string equality of their "↓9" cell with
                    // the equipment row's "↓9" cell. If two equipment rows share a ↓9 value, both
                    // groups receive the same attachment rows; an attachment row that matches no
                    // equipment row appears in no group.
                    if (tableApr != null && tableApr.TabRows != null && tableApr.TabRows.Count > 0)
                    {
                        foreach (var aprRow in tableApr.TabRows)
                        {
                            if (aprRow.TabRows.FirstOrDefault(m => m.Key == "授权书（样表）↓9").Value.Value == tableRow.TabRows.FirstOrDefault(m => m.Key == "第二章↓投标人须知→附表3（总表）拟投入本项目的主要施工设备表↓9").Value.Value)
                            {
                                aprTable.TabRows.Add(aprRow);
                            }

                        }
                    }

                    // Safety-facility rows join on their own "↓9" cell by the same rule.
                    if (tableDetail_5 != null && tableDetail_5.TabRows != null && tableDetail_5.TabRows.Count > 0)
                    {
                        foreach (var data in tableDetail_5.TabRows)
                        {
                            if (data.TabRows.FirstOrDefault(m => m.Key == "第二章↓投标人须知→附表3（总表）拟投入本项目的安全设施明细表↓9").Value.Value == tableRow.TabRows.FirstOrDefault(m => m.Key == "第二章↓投标人须知→附表3（总表）拟投入本项目的主要施工设备表↓9").Value.Value)
                            {
                                zcTable.TabRows.Add(data);
                            }

                        }
                    }

                    // Labor-production rows join on their own "↓9" cell by the same rule.
                    if (tableDetail_6 != null && tableDetail_6.TabRows != null && tableDetail_6.TabRows.Count > 0)
                    {
                        foreach (var trow in tableDetail_6.TabRows)
                        {
                            if (trow.TabRows.FirstOrDefault(m => m.Key == "第二章↓投标人须知→附表3（总表）拟投入本项目的劳动生产装备表↓9").Value.Value == tableRow.TabRows.FirstOrDefault(m => m.Key == "第二章↓投标人须知→附表3（总表）拟投入本项目的主要施工设备表↓9").Value.Value)
                            {
                                rmTable.TabRows.Add(trow);
                            }

                        }
                    }

                    if (tableOther_1 != null && tableOther_1.TabRows != null && tableOther_1.TabRows.Count > 0)
                    {
                        foreach (var trow in tableOther_1.TabRows)
                        {
                            if (trow.TabRows.FirstOrDefault(m => m.Key == "第二章↓投标人须知→附表3（总表）拟投入本项目的其他机械设备表↓9").Value.Value == tableRow.TabRows.FirstOrDefault(m => m.Key == "第二章↓投标人须知→附表3（总表）拟投入本项目的主要施工设备表↓9").Value.Value)
                            {
                                otherTable.TabRows.Add(trow);
                            }

                        }
                    }

                    // Same five-table order as the empty case, so every group renders alike.
                    tableList.Add(machineTable);
                    tableList.Add(aprTable);
                    tableList.Add(zcTable);
                    tableList.Add(rmTable);
                    tableList.Add(otherTable);
                }
            }

            //这个字典是，n代表第几行，里面的集合代表，当前第几行是几份具体数据
            Dictionary<int, List<string>> oneToMore = new Dictionary<int, List<string>>();

            //这2列数据可以拼成一行分别放索引为1.2
            List<string> per = new List<string>() { "第二章投标人须知（附表3）", "机授权书（1.2.3.4.5）" };
            // Each entry becomes one summary row, and each name in its list a label/value pair;
            // the names must equal ValidateList Name values for the value lookup to find its
            // entry.
            oneToMore.Add(1, per);
            //这2列数据可以拼成一行分别放索引为3.4
            List<string> per1 = new List<string>() { "主要施工设备表（3.9.11）", "安全设施明细表（1.3.5.6.7.8.9.12.13.14.15.16）" };
            oneToMore.Add(2, per1);
            //这3列数据可以拼成一行分别放索引为 5.6.7
            List<string> per2 = new List<string>() { "劳动生产装备表（1.3.5.9.11.12.13.14.15）", "检测设备表（1.3.9.11.13.14）", "其他机械设备表" };
            oneToMore.Add(3, per2);

            // is3 is true when more than one table has a non-empty Pid. When tableDetail.Id is
            // non-empty, each group adds four such tables, so it holds; when the Id is empty it is
            // false, and every table, attachments included, takes the summary branch.
            var is3 = tableList.Count(m => !string.IsNullOrEmpty(m.Pid)) > 1;
            // Machine tables are created with an Id and no Pid and get the summary layout; the
            // attachment tables carry a Pid and get the titled table layout.
            foreach (var table in tableList)
            {
                // Every table starts a fresh row and cell at column 1, while rowIndex keeps
                // counting from the previous table.
                colIndex = 1;
                wordRow = new Row();
                cell = new Cell();
                if (string.IsNullOrEmpty(table.Pid))
                {
                    if (is3)
                    {
                        // The block title spans 23 columns, bold at 12 points and without a
                        // border, and joins markName with the equipment table's Name.
                        cell.RowIndex = rowIndex;
                        cell.ColIndex = colIndex;
                        cell.ColSpan = 23;
                        cell.OriginalValue = markName + "-" + table.Name + "（只存在一种类型一份附表时视）";
                        cell.Style.IsBlod = true;
                        cell.Style.FontSize = 12;
                        cell.Style.HasBorder = false;
                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        wordRow.Cells.Add(cell);
                        result.Rows.Add(wordRow);
                        rowIndex++;
                    }
                    // Only entries with this Bookmark describe the fields; here they are matched
                    // to each label by Name.
                    var validateList = bidderFile.ValidateList.Where(m => m.Bookmark == "³1-5.1.6.9.10.16");
                    foreach (var item in oneToMore)
                    {
                        wordRow = new Row();
                        colIndex = 1;
                        foreach (var name in item.Value)
                        {
                            var vali = validateList.FirstOrDefault(m => m.Name == name);
                            // Each name yields two cells: a label spanning 3 columns and a value
                            // spanning its entry's ColSpan. colIndex moves by the span plus one,
                            // so from column 1 the label sits at 1, the value at 5, and with a
                            // ColSpan of "4" the next label starts at 10.
                            for (int i = 0; i < 2; i++)
                            {
                                cell = new Cell();
                                cell.RowIndex = rowIndex;
                                cell.ColIndex = colIndex;
                                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                                if (i == 0)
                                {
                                    cell.ColSpan = 3;
                                    colIndex += cell.ColSpan;
                                    cell.OriginalValue = name;
                                }
                                else
                                {
                                    cell.ColSpan = vali.ColSpan.ToInt();
                                    colIndex += cell.ColSpan;
                                    // The value comes from the table's first row, from the cell
                                    // whose Key equals the entry's Id. It stays unset when there
                                    // is no row or no such key, as in the empty-equipment case.
                                    if (table != null && table.TabRows != null && table.TabRows.Count > 0 && table.TabRows[0].TabRows != null)
                                    {
                                        foreach (var data in table.TabRows[0].TabRows)
                                        {
                                            if (data.Key == vali.Id)
                                            {
                                                cell.OriginalValue = data.Value.Value;
                                                break;
                                            }
                                        }
                                    }

                                }

                                wordRow.Cells.Add(cell);
                                colIndex++;
                            }
                        }
                        result.Rows.Add(wordRow);
                        rowIndex++;
                    }

                }
                else
                {
                    // Attachment title row: the table's name centered across 23 columns, bold at
                    // 12 points.
                    cell.ColIndex = colIndex;
                    cell.ColSpan = 23;
                    cell.RowIndex = rowIndex;
                    cell.OriginalValue = table.Name;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    cell.Style.FontSize = 12;
                    cell.Style.IsBlod = true;
                    wordRow.Cells.Add(cell);
                    result.Rows.Add(wordRow);
                    rowIndex++;
                    wordRow = new Row();
                    List<Cell> cellDataList = new List<Cell>();
                    // Columns go in SerialNumber order; a header cell is made only for a column
                    // whose Name has a matching entry not marked "不可见". Each header cell is also
                    // kept in cellDataList so blank rows can copy its position.
                    var tabCols = table.TabColumns.OrderBy(m => m.SerialNumber).ToList();
                    //填充列表头
                    foreach (var tabCol in tabCols)
                    {
                        var var = bidderFile.ValidateList.FirstOrDefault(m => m.Bookmark == "³1-5.1.6.9.10.16" && m.Name == tabCol.Name);
                        if (var != null && var.IsShowInWordTable != "不可见")
                        {
                            cell = new Cell();
                            cell.RowIndex = rowIndex;
                            cell.ColIndex = colIndex;
                            cell.OriginalValue = tabCol.Name;
                            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                            // Without a ColSpan the cell keeps its default span and colIndex
                            // advances by 1; a ColSpan of "2" advances it by 3.
                            if (!string.IsNullOrEmpty(var.ColSpan))
                            {
                                cell.ColSpan = var.ColSpan.ToInt();
                                colIndex += cell.ColSpan;
                            }
                            wordRow.Cells.Add(cell);
                            colIndex++;

                            cellDataList.Add(cell);
                        }
                    }
                    result.Rows.Add(wordRow);
                    rowIndex++;
                    //填充列表内容
                    if (table.TabRows != null && table.TabRows.Count > 0)
                    {

                        foreach (var tabRow in table.TabRows)
                        {
                            colIndex = 1;
                            wordRow = new Row();
                            // Data cells go in SerialNumber order and are kept only when their
                            // ParentId is the Id of one of this table's columns. Their entry is
                            // looked up by Key against Id, not by Name as in the header, and
                            // hidden entries are skipped.
                            foreach (var column in tabRow.TabRows.OrderBy(m => m.Value.SerialNumber))
                            {
                                if (tabCols.Any(m => m.Id == column.Value.ParentId))
                                {
                                    var tabCol = column.Value;
                                    var var = bidderFile.ValidateList.FirstOrDefault(m => m.Bookmark == "³1-5.1.6.9.10.16" && m.Id == column.Key);
                                    if (var != null && var.IsShowInWordTable != "不可见")
                                    {
                                        cell = new Cell();
                                        cell.RowIndex = rowIndex;
                                        cell.ColIndex = colIndex;
                                        cell.OriginalValue = tabCol.Value;
                                        // Values typed datetime or date (compared
                                        // case-insensitively) that parse are rewritten as year,
                                        // month and day with 年, 月 and 日, dropping any time part.
                                        // Unparsable text and other types keep the raw value.
                                        DateTime dt;
                                        //日期时间类型
                                        if (var.Type.ToLower() == "datetime" && !string.IsNullOrEmpty(tabCol.Value) && DateTime.TryParse(tabCol.Value, out dt))
                                        {
                                            cell.OriginalValue = dt.ToString("yyyy年MM月dd日");
                                        }
                                        //日期类型
                                        else if (var.Type.ToLower() == "date" && !string.IsNullOrEmpty(tabCol.Value) && DateTime.TryParse(tabCol.Value, out dt))
                                        {
                                            cell.OriginalValue = dt.ToString("yyyy年MM月dd日");
                                        }
                                        //时间类型
                                        else if (var.Type.ToLower() == "time" && !string.IsNullOrEmpty(tabCol.Value) && DateTime.TryParse(tabCol.Value, out dt))
                                        {
                                            // Times use the 24-hour clock, so 14:30 shows as
                                            // 14时30分.
                                            cell.OriginalValue = dt.ToString("HH时mm分");
                                        }
                                        // Spans advance colIndex exactly as in the header row.
                                        if (!string.IsNullOrEmpty(var.ColSpan))
                                        {
                                            cell.ColSpan = var.ColSpan.ToInt();
                                            colIndex += cell.ColSpan;
                                        }
                                        // Only entries whose Identity equals "金額" are centered;
                                        // every other value is left-aligned.
                                        if (var.Identity == "金額")
                                        {
                                            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                        }
                                        else
                                        {
                                            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                                        }
                                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                                        wordRow.Cells.Add(cell);
                                        colIndex++;
                                    }
                                }
                            }
                            result.Rows.Add(wordRow);
                            rowIndex++;
                        }
                    }
                    else
                    {
                        // A table with no rows still gets three empty rows that copy each visible
                        // header cell's ColIndex and ColSpan, leaving lines to fill in; with no
                        // visible header cells these rows have no cells.
                        for (int i = 0; i < 3; i++)
                        {
                            wordRow = new Row();

                            foreach (var cellData in cellDataList)
                            {
                                cell = new Cell();
                                cell.RowIndex = rowIndex;
                                cell.ColIndex = cellData.ColIndex;
                                cell.ColSpan = cellData.ColSpan;
                                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                                wordRow.Cells.Add(cell);
                            }
                            result.Rows.Add(wordRow);
                            rowIndex++;
                        }
                    }
                }
            }

            // Every Cell carries its own RowIndex and ColIndex, so consumers place cells by these
            // values rather than by list position.
            return result;
        }
    }
}
