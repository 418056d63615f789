/*
 * Builds the Word table for the bidder's authorization and bid-letter section from the project
 * tables passed in by the caller. The parent table found under PROJECT_TABLE_ID4 is split into one
 * group per row. Each group pairs that row with four child tables, filled with the rows of the
 * PROJECT_TABLE_ID5, ID7, ID9 and ID11 tables whose value under key "4" matches the parent row's.
 * The groups are then walked in order, and each entry whose Id is PROJECT_TABLE_ID4 is rendered.
 * An entry with an empty Pid gives an optional title row plus label/value rows, while one with a
 * Pid gives a titled grid of header, data or blank rows. Column widths and visibility come from
 * the bidder file's ValidateList, and a single running row index numbers every row across all
 * blocks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Runtime.CompilerServices;
using Caliburn.Micro;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.Business;
using FileVerification.EnvironmentUtil;
using FileVerification.Common.Entities;
using Constants = FileVerification.Common.Entities.Constants;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace FileVerification.WPF.Bid.ViewModel.Areas.QuavoVel.VmBuss
{
    /// <summary>
    /// 投标人：iBidder客户端, 招标人模板编辑VM处理器
    /// </summary>
    public partial class WordEditVmBuss_QuavoVel : WordeEditVmBussBase
    {
        /// <summary>
        /// 投标人授权书及投标函上项目专用table
        /// </summary>
        /// <param name="bidderFile"></param>
        /// <param name="inputTableList"></param>
        /// <param name="bidInfoList"></param>
        /// <param name="markName"></param>
        /// <returns></returns>
        public WordDataTable GetBidderSqrSituation(BidderFileInfo bidderFile, List<ProjectTable> inputTableList, ThreadSafeObservableCollection<ProjectNumberInfo> bidInfoList, string markName)
        {
            // Taken from the update info's ConfigUpdateVersion, not from the config XML attribute.
            // It only decides whether the commitment label gets an extra hint line.
            bool isCompareIdx280 = FormatHelper.SortIdxCompare(bidderFile.UpdateVersionInfo.ConfigUpdateVersion, Constants.UPDATE_VERSION_280, true);

            // The table is returned even when it has no rows, so a caller gets an empty table
            // rather than null when the parent table is absent.
            var result = new WordDataTable();
            // Full-width title cells further down use ColSpan 23 within this layout.
            result.CellCount = 24;
            result.MarkName = markName;
            result.TableName = markName;


            // Placeholders only; both are replaced before first use inside the rendering loop.
            var row = new Row();
            var cell = new Cell();

            // i is the column cursor within the current row and is reset at the start of each row.
            // j is the row cursor for the whole result; each result.Rows.Add is followed by j++,
            // so every cell's RowIndex equals the 1-based position of its row in result.Rows.
            int i = 1;
            int j = 1;
            // Only the ID4 table is required. The four child tables are optional, and a missing
            // one leaves the matching child entry without columns, rows or name.
            var tableInfo = inputTableList.FirstOrDefault(t => t.Id == Constants.PROJECT_TABLE_ID4);
            List<ProjectTable> tableList = new List<ProjectTable>();
            var tableInfo5 = inputTableList.FirstOrDefault(t => t.Id == Constants.PROJECT_TABLE_ID5);
            var tableInfo7 = inputTableList.FirstOrDefault(t => t.Id == Constants.PROJECT_TABLE_ID7);
            var tableInfo9 = inputTableList.FirstOrDefault(t => t.Id == Constants.PROJECT_TABLE_ID9);
            var tableInfo11 = inputTableList.FirstOrDefault(t => t.Id == Constants.PROJECT_TABLE_ID11);
            // Without the parent table there is nothing to group, so the empty table is returned
            // at once.
            if (tableInfo == null)
            {
                return result;
            }
            // With no parent rows, one group is still built so the layout is produced. Its main
            // entry holds no rows and is named after the mark.
            if (tableInfo.TabRows == null || tableInfo.TabRows.Count == 0)
            {
                ProjectTable newTable = new ProjectTable();
                newTable.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                newTable.Id = tableInfo.Id;
                newTable.Bookmark = markName;
                newTable.Name = markName;
                newTable.TabColumns = tableInfo.TabColumns;
                // Child entries get only a Pid pointing at the parent table's Id, never their own
                // Id. Their TabRows stay unset when the matching source table is absent.
                ProjectTable subTable1 = new ProjectTable();
                subTable1.Pid = tableInfo.Id;
                if (tableInfo5 != null)
                {
                    subTable1.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                    subTable1.TabColumns = tableInfo5.TabColumns;
                    subTable1.Name = tableInfo5.Name;
                }

                ProjectTable subTable2 = new ProjectTable();
                subTable2.Pid = tableInfo.Id;
                if (tableInfo7 != null)
                {
                    subTable2.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                    subTable2.TabColumns = tableInfo7.TabColumns;
                    subTable2.Name = tableInfo7.Name;
                }
                ProjectTable subTable3 = new ProjectTable();
                subTable3.Pid = tableInfo.Id;
                if (tableInfo9 != null)
                {
                    subTable3.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                    subTable3.TabColumns = tableInfo9.TabColumns;
                    subTable3.Name = tableInfo9.Name;
                }
                ProjectTable subTable4 = new ProjectTable();
                subTable4.Pid = tableInfo.Id;
                if (tableInfo11 != null)
                {
                    subTable4.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                    subTable4.TabColumns = tableInfo11.TabColumns;
                    subTable4.Name = tableInfo11.Name;
                }


                // Each group is appended as its main entry followed by its four children, always
                // in the order 5, 7, 9, 11.
                tableList.Add(newTable);
                tableList.Add(subTable1);
                tableList.Add(subTable2);
                tableList.Add(subTable3);
                tableList.Add(subTable4);
            }
            else
            {
                // One group per parent row. For example, three parent rows give fifteen entries in
                // tableList (3 × 5), three of them main entries.
                foreach (var row4 in tableInfo.TabRows)
                {
                    ProjectTable newTable = new ProjectTable();
                    newTable.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                    newTable.Id = tableInfo.Id;
                    newTable.Bookmark = markName;
                    // The group name is the parent row's value under key "4". It appears in the
                    // title row when there are several groups, and the same value is the join key
                    // for child rows.
                    newTable.Name = row4.TabRows.FirstOrDefault(kp => kp.Key == "4").Value.Value;
                    newTable.TabColumns = tableInfo.TabColumns;
                    // The main entry holds exactly this one row, which the base-information block
                    // later reads as TabRows[0].
                    newTable.TabRows.Add(row4);
                    ProjectTable subTable1 = new ProjectTable();
                    subTable1.Pid = tableInfo.Id;
                    if (tableInfo5 != null)
                    {
                        subTable1.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                        subTable1.TabColumns = tableInfo5.TabColumns;
                        subTable1.Name = tableInfo5.Name;
                    }

                    ProjectTable subTable2 = new ProjectTable();
                    subTable2.Pid = tableInfo.Id;
                    if (tableInfo7 != null)
                    {
                        subTable2.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                        subTable2.TabColumns = tableInfo7.TabColumns;
                        subTable2.Name = tableInfo7.Name;
                    }
                    ProjectTable subTable3 = new ProjectTable();
                    subTable3.Pid = tableInfo.Id;
                    if (tableInfo9 != null)
                    {
                        subTable3.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                        subTable3.TabColumns = tableInfo9.TabColumns;
                        subTable3.Name = tableInfo9.Name;
                    }
                    ProjectTable subTable4 = new ProjectTable();
                    subTable4.Pid = tableInfo.Id;
                    if (tableInfo11 != null)
                    {
                        subTable4.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                        subTable4.TabColumns = tableInfo11.TabColumns;
                        subTable4.Name = tableInfo11.Name;
                    }

                    #region 子表添加行数据
                    //子表1
                    if (tableInfo5 != null && tableInfo5.TabRows != null && tableInfo5.TabRows.Count > 0)
                    {
                        // A child row joins this group when its key "4" value equals the parent
                        // row's. Each parent row is matched independently, so a child row can land
                        // in several groups if parent rows share that value. A child row matching
                        // none is left out.
                        foreach (var row5 in tableInfo5.TabRows)
                        {
                            var key4 = row5.TabRows.FirstOrDefault(kp => kp.Key == "4").Value.Value;
                            // The parent key is re-read on every pass, and the comparison is plain
                            // ordinal string equality.
                            var key42 = row4.TabRows.FirstOrDefault(kp => kp.Key == "4").Value.Value;
                            if (key4 == key42)
                            {
                                subTable1.TabRows.Add(row5);
                            }
                        }
                    }
                    //子表2
                    if (tableInfo7 != null && tableInfo7.TabRows != null && tableInfo7.TabRows.Count > 0)
                    {
                        // Same key "4" match as above, moving ID7 rows into the second child
                        // entry.
                        foreach (var row7 in tableInfo7.TabRows)
                        {
                            var key4 = row7.TabRows.FirstOrDefault(kp => kp.Key == "4").Value.Value;
                            var key42 = row4.TabRows.FirstOrDefault(kp => kp.Key == "4").Value.Value;
                            if (key4 == key42)
                            {
                                subTable2.TabRows.Add(row7);
                            }
                        }
                    }
                    //子表3 
                    if (tableInfo9 != null && tableInfo9.TabRows != null && tableInfo9.TabRows.Count > 0)
                    {
                        // Same key "4" match, moving ID9 rows into the third child entry.
                        foreach (var row8 in tableInfo9.TabRows)
                        {
                            var key4 = row8.TabRows.FirstOrDefault(kp => kp.Key == "4").Value.Value;
                            var key42 = row4.TabRows.FirstOrDefault(kp => kp.Key == "4").Value.Value;
                            if (key4 == key42)
                            {
                                subTable3.TabRows.Add(row8);
                            }
                        }
                    }
                    //子表4 
                    if (tableInfo11 != null && tableInfo11.TabRows != null && tableInfo11.TabRows.Count > 0)
                    {
                        // Same key "4" match, moving ID11 rows into the fourth child entry.
                        foreach (var row9 in tableInfo11.TabRows)
                        {
                            var key4 = row9.TabRows.FirstOrDefault(kp => kp.Key == "4").Value.Value;
                            var key42 = row4.TabRows.FirstOrDefault(kp => kp.Key == "4").Value.Value;
                            if (key4 == key42)
                            {
                                subTable4.TabRows.Add(row9);
                            }
                        }
                    }
                    #endregion

                    // Appended after the children are filled, so each group keeps the
                    // main-then-children order.
                    tableList.Add(newTable);
                    tableList.Add(subTable1);
                    tableList.Add(subTable2);
                    tableList.Add(subTable3);
                    tableList.Add(subTable4);
                }
            }

            // Each dictionary entry is rendered as one row of label/value pairs. Every label is
            // also matched by exact Name against ValidateList, so the padding spaces and
            // full-width brackets in these strings are part of the match.
            Dictionary<int, List<string>> dic = new Dictionary<int, List<string>>();
            List<string> list1 = new List<string>() { "投标人名称  :", "（盖单位章）" };
            dic.Add(1, list1);
            List<string> list2 = new List<string>() { "制 造 商  :", "（盖单位章）" };
            dic.Add(2, list2);
            List<string> list3 = new List<string>() { "授 权 代 表  :", "身份证号码   :", "联系电话:" };
            dic.Add(3, list3);
            // The commitment row is added only when SortIdxCompare returns true for the config
            // element's attribute against UPDATE_VERSION_265. Otherwise the block has three rows.
            if (FormatHelper.SortIdxCompare(XmlHelper.GetXmlAttributeValue(bidderFile.XElementConfig, Constants.ATTRIBUTE_NAME), Constants.UPDATE_VERSION_265, true))
            {
                List<string> list4 = new List<string>() { "承诺情况  :" };
                dic.Add(4, list4);
            }
            // A per-group title row is emitted only when there are at least two main entries, that
            // is, at least two parent rows. A single group, including the empty fallback, gets no
            // title.
            var isMore = tableList.Count(q => q.Id == Constants.PROJECT_TABLE_ID4) > 1;


            #region 子表table处理

            // Entries are filtered by Id here, then split by Pid into the two rendering branches
            // below.
            foreach (var tab in tableList.Where(t => t.Id == Constants.PROJECT_TABLE_ID4))
            {
                // i, row and cell are reset for every entry, while j keeps counting from the
                // previous block.
                i = 1;
                row = new Row();
                cell = new Cell();
                // An empty Pid marks a main entry, which is rendered as the base-information
                // block.
                if (string.IsNullOrEmpty(tab.Pid))
                {
                    #region 投标人 标题行
                    if (isMore)
                    {
                        // The title cell spans 23 columns, is bold, has no border, and combines
                        // the mark name with the group name in brackets.
                        cell.RowIndex = j;
                        cell.ColIndex = i;
                        cell.ColSpan = 23;
                        cell.OriginalValue = markName + "(" + tab.Name + ")";
                        cell.Style.IsBlod = true;
                        cell.Style.FontSize = (float?)12;
                        cell.Style.HasBorder = false;
                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;

                        row.Cells.Add(cell);
                        result.Rows.Add(row);
                        j++;
                    }
                    #endregion

                    // Only top-level validation entries (ParentId "0") under main ids 4, 5, 7, 9
                    // and 11 are searched. The query is deferred and is re-run for every label
                    // lookup.
                    var validateList = bidderFile.ValidateList.Where(v => (v.MainId == "4" || v.MainId == "5" || v.MainId == "7" || v.MainId == "9" || v.MainId == "11") && v.ParentId == "0");

                    #region 基本情况
                    //基本情况
                    foreach (var key in dic)
                    {
                        row = new Row();
                        i = 1;
                        foreach (var item in key.Value)
                        {
                            // The value cell's width and the key used to find its data both come
                            // from this validation entry.
                            var validateInfo = validateList.FirstOrDefault(v => v.Name == item);
                            // Each label yields two cells: k = 0 is the label and k = 1 is its
                            // value.
                            for (int k = 0; k <= 1; k++)
                            {
                                cell = new Cell();
                                cell.RowIndex = j;
                                cell.ColIndex = i;
                                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                                if (k == 0)
                                {
                                    if (item == "承诺情况  :")
                                    {
                                        // The commitment label is wider (11 columns) than other
                                        // labels (3 columns).
                                        cell.ColSpan = 11;
                                        if (isCompareIdx280)
                                        {
                                            // The hint line is added only when the 280 version
                                            // check returned true.
                                            cell.OriginalValue = item + Environment.NewLine + "（项目所在地政府采购网上获取）";
                                        }
                                        else
                                        {
                                            cell.OriginalValue = item;
                                        }
                                    }
                                    else
                                    {
                                        cell.ColSpan = 3;
                                        cell.OriginalValue = item;
                                    }
                                    // The cursor moves by the span here and by one more below. For
                                    // example, a label at ColIndex 1 with ColSpan 3 moves i to 4,
                                    // then i++ makes it 5, so the value cell starts at 5. A value
                                    // ColSpan of 6 then puts the next label at 12.
                                    i = i + cell.ColSpan;
                                }
                                else
                                {
                                    // The width is the validation entry's ColSpan string converted
                                    // with ToInt.
                                    cell.ColSpan = validateInfo.ColSpan.ToInt();
                                    i = i + cell.ColSpan;
                                    // Only the first row is read, which is the single parent row
                                    // stored when the group was built.
                                    if (tab != null && tab.TabRows != null && tab.TabRows.Count > 0 && tab.TabRows[0].TabRows != null)
                                    {
                                        foreach (var sp in tab.TabRows[0].TabRows)
                                        {
                                            // Row values are keyed by the validation entry's Id.
                                            // The first match wins and the scan stops.
                                            if (sp.Key == validateInfo.Id)
                                            {
                                                if (item == "承诺情况  :")
                                                {
                                                    // A stored "1" ticks the first box and "2" ticks the
                                                    // second; any other value leaves both unticked.
                                                    cell.OriginalValue = string.Format("公开标段     {0}           非公开标段     {1}", sp.Value.Value == "1" ? Constants.WORD_CHECK : Constants.WORD_UNCHECK, sp.Value.Value == "2" ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                                                }
                                                else
                                                {
                                                    cell.OriginalValue = sp.Value.Value;
                                                }
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // With no parent row, the commitment cell still shows both
                                        // boxes unticked, while other value cells stay without
                                        // text.
                                        if (item == "承诺情况  :")
                                        {
                                            cell.OriginalValue = string.Format("公开标段     {0}           非公开标段     {1}", Constants.WORD_UNCHECK, Constants.WORD_UNCHECK);
                                        }
                                    }
                                }
                                row.Cells.Add(cell);
                                i++;
                            }
                        }
                        result.Rows.Add(row);
                        j++;
                    }
                    #endregion
                }
                else
                {
                    #region Row1 200
                    // Entries with a Pid get a bold, left-aligned title row with the entry name
                    // across 23 columns. It is followed by a header row, then data rows or three
                    // blank rows.
                    i = 1;
                    row = new Row();
                    cell = new Cell();
                    cell.ColIndex = i;
                    cell.ColSpan = 23;
                    cell.RowIndex = j;
                    cell.OriginalValue = tab.Name;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    cell.Style.FontSize = 12;
                    cell.Style.IsBlod = true;
                    row.Cells.Add(cell);
                    result.Rows.Add(row);
                    j++;
                    #endregion
                    #region Row2 200
                    row = new Row();
                    // Header cells are collected so the blank-row fallback can reuse their
                    // positions and widths.
                    var cells = new List<Cell>();

                    // Columns are ordered by Idx. This list also decides which row values are
                    // rendered later.
                    var tabCols = tab.TabColumns.OrderBy(t => t.Idx).ToList();

                    foreach (var column in tabCols)
                    {
                        // A column is shown only when it has a validation entry whose
                        // IsShowInWordTable differs from CHECK_STRING; columns without an entry
                        // are skipped.
                        var validate = bidderFile.ValidateList.FirstOrDefault(v => v.Id == column.Id);
                        if (validate != null && validate.IsShowInWordTable != Constants.CHECK_STRING)
                        {
                            cell = new Cell();
                            cell.RowIndex = j;
                            cell.ColIndex = i;
                            cell.OriginalValue = column.Name;
                            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                            // Without a ColSpan, the cell keeps its default span and the cursor
                            // advances by one only.
                            if (!string.IsNullOrEmpty(validate.ColSpan))
                            {
                                cell.ColSpan = validate.ColSpan.ToInt();
                                i = i + cell.ColSpan;
                            }
                            row.Cells.Add(cell);
                            i++;
                            cells.Add(cell);
                        }
                    }
                    result.Rows.Add(row);
                    j++;
                    #endregion
                    if (tab.TabRows != null && tab.TabRows.Count > 0)
                    {
                        foreach (var sub in tab.TabRows)
                        {
                            #region Row3-rowN
                            // Each data row restarts at column 1.
                            i = 1;
                            row = new Row();
                            // Values are placed in the order of their own Idx, not the header
                            // order. A value is rendered only if its Id is among the header
                            // columns.
                            foreach (var column in sub.TabRows.OrderBy(t => t.Value.Idx))
                            {
                                if (tabCols.Any(t => t.Id == column.Value.Id))
                                {
                                    var sp = column.Value;
                                    var validate = bidderFile.ValidateList.FirstOrDefault(v => v.Id == column.Value.Id);
                                    // Uses the same visibility rule as the header row, so header
                                    // and data cells stay paired.
                                    if (validate != null && validate.IsShowInWordTable != Constants.CHECK_STRING)
                                    {
                                        cell = new Cell();
                                        cell.RowIndex = j;
                                        cell.ColIndex = i;
                                        cell.OriginalValue = sp.Value;
                                        // Type names are compared case-insensitively. Dates are
                                        // reformatted as year/month/day; empty or unparseable
                                        // values keep their stored text.
                                        if (validate.Type.ToLower() == "date" && !string.IsNullOrEmpty(sp.Value) && DateTime.TryParse(sp.Value, out DateTime theDay))
                                        {
                                            cell.OriginalValue = theDay.ToString("yyyy/MM/dd");
                                        }
                                        else if (validate.Type.ToLower() == "datetime" && !string.IsNullOrEmpty(sp.Value) && DateTime.TryParse(sp.Value, out DateTime theDay1))
                                        {
                                            // "G" is the current culture's general date and long
                                            // time pattern, so the output depends on the machine's
                                            // culture.
                                            cell.OriginalValue = theDay1.ToString("G");
                                        }
                                        else if (validate.Type.ToLower() == "year" && !string.IsNullOrEmpty(sp.Value) && DateTime.TryParse(sp.Value, out DateTime theDay2))
                                        {
                                            // The "year" type shows only year and month in Chinese
                                            // form, with no zero padding on the month.
                                            cell.OriginalValue = theDay2.ToString("yyyy年M月");
                                        }

                                        // The cursor advances exactly as in the header row, so a
                                        // value cell's ColIndex matches its column header when
                                        // both use the same validation entry.
                                        if (!string.IsNullOrEmpty(validate.ColSpan))
                                        {
                                            cell.ColSpan = validate.ColSpan.ToInt();
                                            i = i + cell.ColSpan;
                                        }
                                        // Only the field with identity QuavoVelXmmc is centred; every
                                        // other value cell is left-aligned.
                                        if (validate.Identity == "QuavoVelXmmc")
                                        {
                                            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                        }
                                        else
                                        {
                                            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                                        }
                                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                                        row.Cells.Add(cell);
                                        i++;
                                    }
                                }
                            }
                            result.Rows.Add(row);
                            j++;
                            #endregion
                        }
                    }
                    else
                    {
                        // Without data rows, three blank rows are added. Each copies the header
                        // cells' ColIndex and ColSpan, so the empty grid lines up with the
                        // headers.
                        for (int m = 0; m < 3; m++)
                        {
                            row = new Row();
                            foreach (var c in cells)
                            {
                                cell = new Cell();
                                cell.RowIndex = j;
                                cell.ColIndex = c.ColIndex;
                                cell.ColSpan = c.ColSpan;
                                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                                row.Cells.Add(cell);
                            }
                            result.Rows.Add(row);
                            j++;
                        }
                    }
                }
            }
            #endregion

            // Rows are in rendering order, with RowIndex values running from 1 up without gaps.
            return result;
        }
    }
}
