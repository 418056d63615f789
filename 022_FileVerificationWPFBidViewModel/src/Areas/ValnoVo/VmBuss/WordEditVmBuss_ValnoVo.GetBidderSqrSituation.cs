/*
 * Builds a Word table model for one bidder from five related project tables found by configured
 * names. The first table is the parent and the other four are children. Each parent row, or a
 * single empty placeholder when the parent has no rows, becomes a group of five cloned tables, and
 * each child clone collects the child rows whose unique-key value equals that parent row's. Only
 * clones named markName plus hyphen plus PEASANT are rendered. A clone without a Pid gets a fixed
 * label/value block, and any other clone gets a title row, a header row and its data rows, or
 * three blank rows when it has none.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Caliburn.Micro;
using FileVerification.Business;
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;

namespace FileVerification.WPF.Bid.ViewModel.Areas.ValnoVo.VmBuss
{
    public partial class WordEditVmBuss_ValnoVo : WordeEditVmBussBase
    {
        /// <summary>
        /// Produces a WordDataTable whose rows and cells carry explicit RowIndex, ColIndex and
        /// ColSpan values. It reads bidderFile.ValidateList for spans, visibility, types and
        /// alignment, and bidderFile.XElementConfig to decide whether the commitment row appears.
        /// If the first configured table is not in inputTableList, the result has only CellCount,
        /// MarkName and TableName set. bidInfoList is not read here.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public WordDataTable GetBidderSqrSituation(BidderFileInfo bidderFile, List<ProjectTable> inputTableList, ThreadSafeObservableCollection<ProjectNumberInfo> bidInfoList, string markName)
        {
            WordDataTable data = new WordDataTable();
            data.CellCount = 24;
			data.MarkName = markName;
			data.TableName = markName;
            Row row = new Row();
            Cell cell = new Cell();
            // rowIndex is the running column position within the current row, and index is the
            // running row number shared by every row added to data.
            int rowIndex = 1;
            int index = 1;
            // The configured name list is read by position, so it must hold at least five entries.
            // Entry 0 is the parent table and entries 1 to 4 are its children.
            ProjectTable table1 = inputTableList.FirstOrDefault(a => a.Name == DefaultConfigHelper.GetBidderSqrTableList()[0]);
            List<ProjectTable> tableList = new List<ProjectTable>();
            ProjectTable table2 = inputTableList.FirstOrDefault(a => a.Name == DefaultConfigHelper.GetBidderSqrTableList()[1]);
            ProjectTable table3 = inputTableList.FirstOrDefault(a => a.Name == DefaultConfigHelper.GetBidderSqrTableList()[2]);
            ProjectTable table4 = inputTableList.FirstOrDefault(a => a.Name == DefaultConfigHelper.GetBidderSqrTableList()[3]);
            ProjectTable table5 = inputTableList.FirstOrDefault(a => a.Name == DefaultConfigHelper.GetBidderSqrTableList()[4]);
            // Without the parent table no groups can be built, so the empty table is returned at
            // once.
            if (table1 == null)
            {
                return data;
            }
            // An empty parent still yields one group, so the output keeps its layout with no data
            // in it.
            if (table1.TabRows == null || table1.TabRows.Count == 0)
            {
                // In the empty case the parent clone is named markName itself, not a row value,
                // and it carries no rows.
                ProjectTable table1Clone = new ProjectTable();
                table1Clone.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                table1Clone.Id = table1.Id;
                table1Clone.Bookmark = markName;
                table1Clone.Name = markName;
                table1Clone.TabColumns = table1.TabColumns;
                // Each child clone points its Pid at the parent's Id. When the configured child
                // table is missing, the clone keeps unset TabRows and Name, so the rendering
                // filter never matches it by name.
                ProjectTable table2Clone = new ProjectTable();
                table2Clone.Pid = table1.Id;
                if (table2 != null)
                {
                    table2Clone.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                    table2Clone.TabColumns = table2.TabColumns;
                    table2Clone.Name = table2.Name;
                }
                ProjectTable table3Clone = new ProjectTable();
                table3Clone.Pid = table1.Id;
                if (table3 != null)
                {
                    table3Clone.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                    table3Clone.TabColumns = table3.TabColumns;
                    table3Clone.Name = table3.Name;
                }
                ProjectTable table4Clone = new ProjectTable();
                table4Clone.Pid = table1.Id;
                if (table4 != null)
                {
                    table4Clone.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                    table4Clone.TabColumns = table4.TabColumns;
                    table4Clone.Name = table4.Name;
                }
                ProjectTable table5Clone = new ProjectTable();
                table5Clone.Pid = table1.Id;
                if (table5 != null)
                {
                    table5Clone.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                    table5Clone.TabColumns = table5.TabColumns;
                    table5Clone.Name = table5.Name;
                }
                // Groups are always appended in parent, child 2, child 3, child 4, child 5 order,
                // and that order is the order in which clones are rendered.
                tableList.Add(table1Clone);
                tableList.Add(table2Clone);
                tableList.Add(table3Clone);
                tableList.Add(table4Clone);
                tableList.Add(table5Clone);
            }
            else
            {
                // Each parent row becomes its own group, so a parent with three rows adds fifteen
                // clones to tableList.
                foreach (ProjectSpecializedRowInfo row1 in table1.TabRows)
                {
                    var table1Clone = new ProjectTable();
                    table1Clone.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                    table1Clone.Id = table1.Id;
                    table1Clone.Bookmark = markName;
                    // The clone takes its name from the parent row's unique-key column. Whether
                    // the rendering filter below selects this clone therefore depends on that
                    // row's value.
                    table1Clone.Name = row1.TabRows.FirstOrDefault(a => a.Key == AppSettings.Get(AppConfigKey.ALL_COLUMNS_FOR_TEXT_UNIQUE_KEY)).Value.Value;
                    table1Clone.TabColumns = table1.TabColumns;
                    // The parent clone holds only this one row, which is why the fixed block below
                    // reads item.TabRows[0].
                    table1Clone.TabRows.Add(row1);

                    ProjectTable table2Clone = new ProjectTable();
                    table2Clone.Pid = table1.Id;
                    if (table2 != null)
                    {
                        table2Clone.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                        table2Clone.TabColumns = table2.TabColumns;
                        table2Clone.Name = table2.Name;
                    }
                    ProjectTable table3Clone = new ProjectTable();
                    table3Clone.Pid = table1.Id;
                    if (table3 != null)
                    {
                        table3Clone.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                        table3Clone.TabColumns = table3.TabColumns;
                        table3Clone.Name = table3.Name;
                    }
                    ProjectTable table4Clone = new ProjectTable();
                    table4Clone.Pid = table1.Id;
                    if (table4 != null)
                    {
                        table4Clone.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                        table4Clone.TabColumns = table4.TabColumns;
                        table4Clone.Name = table4.Name;
                    }
                    ProjectTable table5Clone = new ProjectTable();
                    table5Clone.Pid = table1.Id;
                    if (table5 != null)
                    {
                        table5Clone.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                        table5Clone.TabColumns = table5.TabColumns;
                        table5Clone.Name = table5.Name;
                    }

                    // A child row joins this group when its unique-key value equals the parent
                    // row's. With parent rows keyed A and B and child rows keyed A, A and C, group
                    // A receives two child rows, group B none, and row C joins no group.
                    if (table2 != null && table2.TabRows != null && table2.TabRows.Count > 0)
                    {
                        foreach (ProjectSpecializedRowInfo row2 in table2.TabRows)
                        {
                            string value = row2.TabRows.FirstOrDefault(a => a.Key == AppSettings.Get(AppConfigKey.ALL_COLUMNS_FOR_TEXT_UNIQUE_KEY)).Value.Value;
                            string value1 = row1.TabRows.FirstOrDefault(a => a.Key == AppSettings.Get(AppConfigKey.ALL_COLUMNS_FOR_TEXT_UNIQUE_KEY)).Value.Value;
                            if (value == value1)
                            {
                                table2Clone.TabRows.Add(row2);
                            }
                        }
                    }

                    if (table3 != null && table3.TabRows != null && table3.TabRows.Count > 0)
                    {
                        foreach (ProjectSpecializedRowInfo row3 in table3.TabRows)
                        {
                            string value = row3.TabRows.FirstOrDefault(a => a.Key == AppSettings.Get(AppConfigKey.ALL_COLUMNS_FOR_TEXT_UNIQUE_KEY)).Value.Value;
                            string value1 = row1.TabRows.FirstOrDefault(a => a.Key == AppSettings.Get(AppConfigKey.ALL_COLUMNS_FOR_TEXT_UNIQUE_KEY)).Value.Value;
                            if (value == value1)
                            {
                                table3Clone.TabRows.Add(row3);
                            }
                        }
                    }
                    if (table4 != null && table4.TabRows != null && table4.TabRows.Count > 0)
                    {
                        foreach (ProjectSpecializedRowInfo row4 in table4.TabRows)
                        {
                            string value = row4.TabRows.FirstOrDefault(a => a.Key == AppSettings.Get(AppConfigKey.ALL_COLUMNS_FOR_TEXT_UNIQUE_KEY)).Value.Value;
                            string value1 = row1.TabRows.FirstOrDefault(a => a.Key == AppSettings.Get(AppConfigKey.ALL_COLUMNS_FOR_TEXT_UNIQUE_KEY)).Value.Value;
                            if (value == value1)
                            {
                                table4Clone.TabRows.Add(row4);
                            }
                        }
                    }
                    if (table5 != null && table5.TabRows != null && table5.TabRows.Count > 0)
                    {
                        foreach (ProjectSpecializedRowInfo row5 in table5.TabRows)
                        {
                            string value = row5.TabRows.FirstOrDefault(a => a.Key == AppSettings.Get(AppConfigKey.ALL_COLUMNS_FOR_TEXT_UNIQUE_KEY)).Value.Value;
                            string value1 = row1.TabRows.FirstOrDefault(a => a.Key == AppSettings.Get(AppConfigKey.ALL_COLUMNS_FOR_TEXT_UNIQUE_KEY)).Value.Value;
                            if (value == value1)
                            {
                                table5Clone.TabRows.Add(row5);
                            }
                        }
                    }
                    // The child clones are appended even when they stayed empty, so every group
                    // contributes exactly five entries.
                    tableList.Add(table1Clone);
                    tableList.Add(table2Clone);
                    tableList.Add(table3Clone);
                    tableList.Add(table4Clone);
                    tableList.Add(table5Clone);
                }
            }
            // The dictionary keys fix the order of the fixed block: each entry becomes one output
            // row, and its list gives the labels laid out left to right in that row.
            Dictionary<int, List<string>> dicNames = new Dictionary<int, List<string>>();
            List<string> nameList = new List<string>() { "投标保证金缴纳方式信息", "缴纳时间" };
            dicNames.Add(1, nameList);
            nameList = new List<string>() { "投标保证金汇款人名称", "投标保证金交纳金额" };
            dicNames.Add(2, nameList);
            nameList = new List<string>() { "金额", "账户名称", "账户号码" };
            dicNames.Add(3, nameList);
            // The fourth row, with the single commitment label, is added only when both
            // comparisons against the TEN_LOAD attribute of the bidder's config succeed. Otherwise
            // the fixed block has three rows.
            if (FormatHelper.SortIdxCompare(XmlHelper.GetXmlAttributeValue(bidderFile.XElementConfig, XmlLyNameConstManage.TEN_LOAD), "被授权人授权书", true)
                && FormatHelper.SortIdxCompare("授权书", XmlHelper.GetXmlAttributeValue(bidderFile.XElementConfig, XmlLyNameConstManage.TEN_LOAD), true))
            {
                nameList = new List<string>() { "本次投标承诺书" };
                dicNames.Add(4, nameList);
            }

            // This counts how many clones carry the rendered name. When more than one does, each
            // fixed block gets its own heading row so that repeated blocks can be told apart.
            var isFerquincount = tableList.Count(c => c.Name == markName + Constants.HYPHEN + Constants.PEASANT) > 1;

            // Only clones whose Name equals markName, a hyphen and PEASANT are rendered. Every
            // other clone in tableList is skipped.
            foreach (ProjectTable item in tableList.Where(a => a.Name == markName + Constants.HYPHEN + Constants.PEASANT))
            {
                // Column position, row and cell restart for each clone, while index keeps counting
                // so that row numbers continue across clones.
                rowIndex = 1;
                row = new Row();
                cell = new Cell();
                // A clone with an empty Pid takes the fixed label/value layout and then skips the
                // generic table layout through the continue below. The parent clones built above
                // never set Pid.
                if (string.IsNullOrEmpty(item.Pid))
                {
                    if (isFerquincount)
                    {
                        // The heading spans 23 columns from column 1, is bold, size 12 and
                        // borderless, and takes a row number of its own.
                        cell.RowIndex = index;
                        cell.ColIndex = rowIndex;
                        cell.ColSpan = 23;
                        cell.OriginalValue = markName + "-" + item.Name + "本项目投标保证金和刚性支付强制执行信息";
                        cell.Style.IsBlod = true;
                        cell.Style.FontSize = 12;
                        cell.Style.HasBorder = false;
                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        row.Cells.Add(cell);
                        data.Rows.Add(row);
                        index += 1;
                    }
                    // This is a deferred LINQ query, so it is re-filtered each time FirstOrDefault
                    // runs on it below.
                    IEnumerable<ValidateInfo> validateList = bidderFile.ValidateList.Where(a => a.ParentTableName == "本项目投标保证金和刚性支付强制执行信息");
                    foreach (var dic in dicNames)
                    {
                        // Each dictionary entry starts a new row, and the column position resets
                        // to 1.
                        row = new Row();
                        rowIndex = 1;
                        foreach (var name in dic.Value)
                        {
                            // Each label is expected to have a ValidateInfo under this parent
                            // table name, because the value cell reads its ColSpan without a null
                            // check.
                            ValidateInfo validateItem = validateList.FirstOrDefault(a => a.Name == name);
                            // Each label produces two cells, a label cell on pass 0 and a value
                            // cell on pass 1.
                            for (int j = 0; j <= 1; j++)
                            {
                                cell = new Cell();
                                cell.RowIndex = index;
                                cell.ColIndex = rowIndex;
                                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                                if (j == 0)
                                {
                                    if (name == "本次投标承诺书")
                                    {
                                        cell.ColSpan = 11;
                                    }
                                    else
                                    {
                                        // The commitment label spans 11 columns and every other
                                        // label spans 3.
                                        cell.ColSpan = 3;
                                    }
                                    // The column position advances by the span here and by 1 more
                                    // after the cell is added. For a 3-span label starting at
                                    // column 1, the value cell therefore starts at 1 + 3 + 1 = 5.
                                    rowIndex += cell.ColSpan;
                                    cell.OriginalValue = name;
                                }
                                else
                                {
                                    // The value cell's span comes from the label's ValidateInfo.
                                    // With a span of 4 starting at column 5, the next label starts
                                    // at 5 + 4 + 1 = 10.
                                    cell.ColSpan = validateItem.ColSpan.ToInt();
                                    rowIndex += cell.ColSpan;
                                    // Only the first row of the clone is read. Its value is the
                                    // first column whose key equals the ValidateInfo Id, and the
                                    // loop stops at that match.
                                    if (item != null && item.TabRows != null && item.TabRows.Count > 0 && item.TabRows[0].TabRows != null)
                                    {
                                        foreach (KeyValuePair<string, ProjectSpecializedInfo> col in item.TabRows[0].TabRows)
                                        {
                                            if (col.Key == validateItem.Id)
                                            {
                                                if (name == "本次投标承诺书")
                                                {
                                                    // The commitment answer becomes two check marks: the
                                                    // first box is checked for "是", the second for "否",
                                                    // and both stay unchecked for any other value.
                                                    cell.OriginalValue = string.Format(Constants.WORD_THREE_ENTERSPACE, col.Value.Value == "是" ? Constants.WORD_CHECK : Constants.WORD_UNCHECK, col.Value.Value == "否" ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                                                }
                                                else
                                                {
                                                    cell.OriginalValue = col.Value.Value;
                                                }
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // With no data row only the commitment cell gets text,
                                        // both boxes unchecked. Every other value cell is left
                                        // without OriginalValue.
                                        if (name == "本次投标承诺书")
                                        {
                                            cell.OriginalValue = string.Format(Constants.WORD_THREE_ENTERSPACE, Constants.WORD_UNCHECK, Constants.WORD_UNCHECK);
                                        }
                                    }
                                }
                                row.Cells.Add(cell);
                                rowIndex += 1;
                            }
                        }
                        data.Rows.Add(row);
                        index += 1;
                    }
                    // The continue keeps a clone without a Pid from also being drawn as a generic
                    // table.
                    continue;
                }

                // The title row is one 23-span cell holding the clone's name. It does not advance
                // rowIndex, so the header row below also starts at column 1.
                cell.ColIndex = rowIndex;
                cell.ColSpan = 23;
				cell.RowIndex = index;
                cell.OriginalValue = item.Name;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                row.Cells.Add(cell);
                data.Rows.Add(row);
                index += 1;

                row = new Row();
                List<Cell> columnList = new List<Cell>();
                // Columns are ordered by Index, and that order drives both the header cells and
                // the data cells of every row, so the two stay aligned.
                List<ProjectSpecializedInfo> tabCols = item.TabColumns.OrderBy(a => a.Index).ToList();
                foreach (ProjectSpecializedInfo column in tabCols)
                {
                    ValidateInfo validateItem = bidderFile.ValidateList.FirstOrDefault(a => a.Name == column.Name);
                    // A column is hidden when no ValidateInfo shares its name or when that entry's
                    // IsShowInWordTable is the false constant. The same test runs for data cells,
                    // so header and data stay aligned.
                    if (validateItem == null || validateItem.IsShowInWordTable == Constants.BOOL_FALSE) continue;
                    cell = new Cell();
                    cell.RowIndex = index;
                    cell.ColIndex = rowIndex;
                    cell.OriginalValue = column.Name;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    // Without a ColSpan the cell keeps its default span and the position moves by
                    // 1. With ColSpan "2", a cell at column 1 moves the next cell to 1 + 2 + 1 =
                    // 4.
                    if (!String.IsNullOrEmpty(validateItem.ColSpan))
                    {
                        cell.ColSpan = validateItem.ColSpan.ToInt();
                        rowIndex += cell.ColSpan;
                    }
                    row.Cells.Add(cell);
                    rowIndex += 1;
                    // The header cells are kept so that blank rows can copy their positions and
                    // spans when the clone has no data.
                    columnList.Add(cell);
                }
                data.Rows.Add(row);
                index += 1;
                if (item != null && item.TabRows != null && item.TabRows.Count > 0)
                {
                    foreach (ProjectSpecializedRowInfo rows in item.TabRows)
                    {
                        rowIndex = 1;
                        row = new Row();
                        // This keeps only the row's columns whose names appear in the sorted
                        // column list and orders them by that column's Index. A data cell
                        // therefore lands under its header even when the row stores its columns in
                        // another order.
                        foreach (var column in rows.TabRows.Where(a => tabCols.Any(b => b.Name == a.Value.Name)).OrderBy(a => tabCols.FirstOrDefault(b => b.Name == a.Value.Name).Index))
                        {
                            if (!tabCols.Any(a => a.Name == column.Value.Name)) continue;
                            ProjectSpecializedInfo colInfo = column.Value;
                            ValidateInfo validateItem = bidderFile.ValidateList.FirstOrDefault(a => a.Name == column.Value.Name);
                            if (validateItem == null || validateItem.IsShowInWordTable == Constants.BOOL_FALSE) continue;
                            cell = new Cell();
                            cell.RowIndex = index;
                            cell.ColIndex = rowIndex;
                            cell.OriginalValue = colInfo.Value;
                            DateTime dateTime;
                            // Values of type date, datetime or time that parse as DateTime are
                            // rewritten in Chinese year-month-day form, with hours and minutes for
                            // datetime, or as HH:mm for time. An empty value or one that does not
                            // parse stays as stored.
                            if (validateItem.Type.ToLower() == "date" && !String.IsNullOrEmpty(colInfo.Value) && DateTime.TryParse(colInfo.Value, out dateTime))
                            {
                                cell.OriginalValue = dateTime.ToString("yyyy年MM月dd日");
                            }
                            else if (validateItem.Type.ToLower() == "datetime" && !String.IsNullOrEmpty(colInfo.Value) && DateTime.TryParse(colInfo.Value, out dateTime))
                            {
                                cell.OriginalValue = dateTime.ToString("yyyy年MM月dd日 HH时mm分");
                            }
                            else if (validateItem.Type.ToLower() == "time" && !String.IsNullOrEmpty(colInfo.Value) && DateTime.TryParse(colInfo.Value, out dateTime))
                            {
                                cell.OriginalValue = dateTime.ToString("HH:mm");
                            }
                            if (!String.IsNullOrEmpty(validateItem.ColSpan))
                            {
                                cell.ColSpan = validateItem.ColSpan.ToInt();
                                rowIndex += cell.ColSpan;
                            }
                            // Cells whose ValidateInfo Identity is "招标人" are centred, and all
                            // others are left-aligned.
                            if (validateItem.Identity == "招标人")
                            {
                                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                            }
                            else
                            {
                                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                            }
                            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                            row.Cells.Add(cell);
                            rowIndex += 1;
                        }
                        data.Rows.Add(row);
                        index += 1;
                    }
                }
                else
                {
                    // A clone with no rows still gets three blank rows, and each cell copies the
                    // ColIndex and ColSpan of its header cell, so the grid keeps its shape.
                    for (int j = 0; j < 3; j++)
                    {
                        row = new Row();
                        foreach (Cell col in columnList)
                        {
                            cell = new Cell();
                            cell.RowIndex = index;
                            cell.ColIndex = col.ColIndex;
                            cell.ColSpan = col.ColSpan;
                            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                            row.Cells.Add(cell);
                        }
                        data.Rows.Add(row);
                        index += 1;
                    }
                }
            }

            // The row numbers in the result run in the order the rows were added, across every
            // rendered clone.
            return data;
        }

    }



}
