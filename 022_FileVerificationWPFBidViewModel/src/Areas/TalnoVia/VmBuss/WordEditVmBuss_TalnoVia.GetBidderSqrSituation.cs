/*
 * Builds the Word table for an applicant-qualification section. It finds the applicant table and
 * four related tables in the project data and regroups them into one block per applicant. Each
 * block is a top-level table holding one applicant row, followed by child tables whose rows match
 * that applicant on a shared key value. The top-level table becomes a grid of label/value pairs
 * driven by the bidder's validation list. Each child table becomes a title row, a header row, and
 * then either its data rows or three blank rows. Row indexes run on across all blocks, while
 * column indexes restart at 1 on every row.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase;
using FileVerification.Model;
using FileVerification.Business;
using FileVerification.Common;
using FileVerification.Common.Entities;
using System.Linq;

namespace FileVerification.WPF.Bid.ViewModel.Areas.TalnoVia.VmBuss
{
    public partial class WordEditVmBuss_TalnoVia : WordeEditVmBussBase
    {
        /// <summary>
        /// Returns the result with only CellCount, MarkName and TableName set when inputTableList
        /// has no table named Constants.XMMK_SQR. Otherwise it returns every row built below, all
        /// added to result.Rows in the order they are emitted.
        /// </summary>
        public WordDataTable GetBidderSqrSituation(BidderFileInfo bidderFile,
            List<ProjectTable> inputTableList, ThreadSafeObservableCollection<ProjectNumberInfo> bidInfoList, string markName)
        {
            var result = new WordDataTable();
            // 24 is one more than the ColSpan of 23 given to full-width title rows, matching the
            // span-plus-one step the column cursor takes for every cell.
            result.CellCount = 24;
            result.MarkName = markName;
            result.TableName = markName;
            var row = new Row();
            var cell = new Cell();
            // dataStartRow serves as the column cursor within the current row and is reset to 1
            // for each new row. markStartRow is the row cursor over the whole result and is only
            // ever incremented.
            int dataStartRow = 1;
            int markStartRow = 1;
            // The five source tables are looked up by fixed names. Only aTable is required; a
            // missing one of the other four only drops its child section from every block.
            var aTable = inputTableList.FirstOrDefault(m => m.Name == Constants.XMMK_SQR);
            // hzTableList receives groups of five in a fixed order: one top-level table with no
            // Pid, then the tables built from bTable, cTable, dTable and eTable, each with Pid set
            // to aTable.Id.
            List<ProjectTable> hzTableList = new List<ProjectTable>();
            var bTable = inputTableList.FirstOrDefault(m => m.Name == Constants.XMMK_SQRRy);
            var cTable = inputTableList.FirstOrDefault(m => m.Name == Constants.SQRSGJLRY);
            var dTable = inputTableList.FirstOrDefault(m => m.Name == Constants.XMMK_SQRQYGK);
            var eTable = inputTableList.FirstOrDefault(m => m.Name == Constants.XMMK_SQRGCFW);
            if (aTable == null)
            {
                return result;
            }
            // With no applicant rows, one empty group is still built, so the section still prints
            // its qualification grid and empty child tables. Here the top-level table is named
            // markName rather than after an applicant.
            if (aTable.TabRows == null || aTable.TabRows.Count == 0)
            {
                //申请人信息为空处理
                ProjectTable newTable = new ProjectTable();
                newTable.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                newTable.Id = aTable.Id;
                newTable.Bookmark = markName;
                newTable.Name = markName;
                newTable.TabColumns = aTable.TabColumns;

                // A child table whose source table is missing keeps TabColumns unset. The
                // rendering loop only keeps child tables whose TabColumns is not null.
                ProjectTable newTable2 = new ProjectTable();
                newTable2.Pid = aTable.Id;
                if (bTable != null)
                {
                    newTable2.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                    newTable2.TabColumns = bTable.TabColumns;
                    newTable2.Name = bTable.Name;
                }
                ProjectTable newTable3 = new ProjectTable();
                newTable3.Pid = aTable.Id;
                if (cTable != null)
                {
                    newTable3.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                    newTable3.TabColumns = cTable.TabColumns;
                    newTable3.Name = cTable.Name;

                }
                ProjectTable newTable4 = new ProjectTable();
                newTable4.Pid = aTable.Id;
                if (dTable != null)
                {
                    newTable4.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                    newTable4.TabColumns = dTable.TabColumns;
                    newTable4.Name = dTable.Name;
                }
                ProjectTable newTable5 = new ProjectTable();
                newTable5.Pid = aTable.Id;
                if (eTable != null)
                {
                    newTable5.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                    newTable5.TabColumns = eTable.TabColumns;
                    newTable5.Name = eTable.Name;
                }
                hzTableList.Add(newTable);
                hzTableList.Add(newTable2);
                hzTableList.Add(newTable3);
                hzTableList.Add(newTable4);
                hzTableList.Add(newTable5);
            }
            else
            {
                // One group is produced per applicant row, so two applicant rows give ten entries
                // in hzTableList and make hasMoreHzUnit true.
                foreach (ProjectSpecializedRowInfo aItem in aTable.TabRows)
                {
                    ProjectTable newTable = new ProjectTable();
                    newTable.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                    newTable.Id = aTable.Id;
                    newTable.Bookmark = markName;
                    // Each applicant row is expected to carry an XMMK_SQRMC entry. Its value names
                    // the top-level table and appears in that applicant's title row.
                    newTable.Name = aItem.TabRows.FirstOrDefault(m => m.Key == Constants.XMMK_SQRMC).Value.Value;
                    newTable.TabColumns = aTable.TabColumns;
                    // The top-level table holds exactly this one row, which the qualification grid
                    // later reads as TabRows[0].
                    newTable.TabRows.Add(aItem);
                    // Child tables are rebuilt for every applicant, so source rows are copied into
                    // the block of each applicant they match. A row matching two applicants
                    // appears under both.
                    ProjectTable newTable2 = new ProjectTable();
                    newTable2.Pid = aTable.Id;
                    if (bTable != null)
                    {
                        newTable2.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                        newTable2.TabColumns = bTable.TabColumns;
                        newTable2.Name = bTable.Name;
                    }
                    ProjectTable newTable3 = new ProjectTable();
                    newTable3.Pid = aTable.Id;
                    if (cTable != null)
                    {
                        newTable3.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                        newTable3.TabColumns = cTable.TabColumns;
                        newTable3.Name = cTable.Name;

                    }
                    ProjectTable newTable4 = new ProjectTable();
                    newTable4.Pid = aTable.Id;
                    if (dTable != null)
                    {
                        newTable4.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                        newTable4.TabColumns = dTable.TabColumns;
                        newTable4.Name = dTable.Name;
                    }
                    ProjectTable newTable5 = new ProjectTable();
                    newTable5.Pid = aTable.Id;
                    if (eTable != null)
                    {
                        newTable5.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                        newTable5.TabColumns = eTable.TabColumns;
                        newTable5.Name = eTable.Name;
                    }
                    // A bTable row belongs to this applicant when its XMMK_SQRMC value equals the
                    // applicant row's XMMK_SQRMC value under plain string equality, so any
                    // difference in case or spacing keeps it out.
                    if (bTable != null && bTable.TabRows != null && bTable.TabRows.Count > 0)
                    {
                        foreach (var item in bTable.TabRows)
                        {
                            var aMc = item.TabRows.FirstOrDefault(m => m.Key == Constants.XMMK_SQRMC).Value.Value;
                            var bMc = aItem.TabRows.FirstOrDefault(m => m.Key == Constants.XMMK_SQRMC).Value.Value;
                            if (aMc == bMc)
                            {
                                newTable2.TabRows.Add(item);
                            }
                        }
                    }
                    // cTable, dTable and eTable use the same match on different keys:
                    // XMMK_SQRGCFW, XMMK_SQRSWRY and XMMK_SQRGCXMJL respectively. Each key is read
                    // from both the source row and the applicant row.
                    if (cTable != null && cTable.TabRows != null && cTable.TabRows.Count > 0)
                    {
                        foreach (var item in cTable.TabRows)
                        {
                            var aMc = item.TabRows.FirstOrDefault(m => m.Key == Constants.XMMK_SQRGCFW).Value.Value;
                            var bMc = aItem.TabRows.FirstOrDefault(m => m.Key == Constants.XMMK_SQRGCFW).Value.Value;
                            if (aMc == bMc)
                            {
                                newTable3.TabRows.Add(item);
                            }
                        }

                    }
                    if (dTable != null && dTable.TabRows != null && dTable.TabRows.Count > 0)
                    {
                        foreach (var item in dTable.TabRows)
                        {
                            var aMc = item.TabRows.FirstOrDefault(m => m.Key == Constants.XMMK_SQRSWRY).Value.Value;
                            var bMc = aItem.TabRows.FirstOrDefault(m => m.Key == Constants.XMMK_SQRSWRY).Value.Value;
                            if (aMc == bMc)
                            {
                                newTable4.TabRows.Add(item);
                            }
                        }

                    }
                    if (eTable != null && eTable.TabRows != null && eTable.TabRows.Count > 0)
                    {
                        foreach (var item in eTable.TabRows)
                        {
                            var aMc = item.TabRows.FirstOrDefault(m => m.Key == Constants.XMMK_SQRGCXMJL).Value.Value;
                            var bMc = aItem.TabRows.FirstOrDefault(m => m.Key == Constants.XMMK_SQRGCXMJL).Value.Value;
                            if (aMc == bMc)
                            {
                                newTable5.TabRows.Add(item);
                            }
                        }

                    }
                    // Adding in this order places each applicant's top-level table directly before
                    // its own child tables, and the rendering loop emits rows in this same order.
                    hzTableList.Add(newTable);
                    hzTableList.Add(newTable2);
                    hzTableList.Add(newTable3);
                    hzTableList.Add(newTable4);
                    hzTableList.Add(newTable5);
                }
            }


            // rowTypeList maps each qualification grid line to the field names printed on it as
            // label/value pairs. This gives lines of two, two and three pairs, plus an optional
            // fourth line.
            Dictionary<int, List<string>> rowTypeList = new Dictionary<int, List<string>>();
            var rowUse = new List<string>()
            {
                Constants.BAUSSI_ZKNumber,
                Constants.BAUSSI_XKZDwmc
            };
            rowTypeList.Add(1, rowUse);
            rowUse = new List<string>()
            {
                Constants.BAUSSI_ZZS,
                Constants.BAUSSI_ZYXYR
            };
            rowTypeList.Add(2, rowUse);
            rowUse = new List<string>()
            {
                Constants.BAUSSI_ZZJ,
                Constants.BAUSSI_ZJ,
                Constants.BAUSSI_ZZZSJ
            };
            rowTypeList.Add(3, rowUse);


            // The fourth line, holding only BAUSSI_HZNumber, is added only when SortIdxCompare
            // with its second argument true holds in both directions between the JYLXsortNo
            // attribute and "13".
            if (bidderFile.XElementConfig.GetXmlAttributeValue("JYLXsortNo").SortIdxCompare("13", true) &&
                    "13".SortIdxCompare(bidderFile.XElementConfig.GetXmlAttributeValue("JYLXsortNo"), true))
            {
                rowUse = new List<string>()
                {
                    Constants.BAUSSI_HZNumber
                };
                rowTypeList.Add(4, rowUse);

            }
          
          // More than one top-level table means more than one applicant, and only then does each
          // applicant's grid get its own title row. The empty-applicant group always has exactly
          // one top-level table.
          bool hasMoreHzUnit = hzTableList.Count(m => string.IsNullOrEmpty(m.Pid)) > 1;//可生成多行表格

            // Top-level tables are always rendered. Child tables are rendered only when TabColumns
            // is not null, which drops those whose source table was not found.
            foreach (var hzTable in hzTableList.Where(m => string.IsNullOrEmpty(m.Pid) || m.TabColumns != null))
            {
                // For each table the column cursor restarts at 1 and a fresh row and cell are
                // created, while the row cursor continues from the previous table.
                dataStartRow = 1;
                row = new Row();
                cell = new Cell();
                //表头
                if (string.IsNullOrEmpty(hzTable.Pid))
                {
                    if(hasMoreHzUnit)
                    {
                        // With markName "A" and applicant name "B", this title reads "A - B资格" in
                        // one bold, borderless, centered cell at column 1 spanning 23.
                        cell.RowIndex = markStartRow;
                        cell.ColIndex = dataStartRow;
                        cell.ColSpan = 23;
                        cell.OriginalValue = markName+" - "+hzTable.Name + "资格";
                        cell.Style.IsBlod = true;
                        cell.Style.FontSize = 12;
                        cell.Style.HasBorder = false;
                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        row.Cells.Add(cell);
                        result.Rows.Add(row);
                        markStartRow++;
                    }
                    //动态生成资格信息表头
                    var validateInfoList = bidderFile.ValidateList.Where(m => m.ProjectTableId == markName);
                    // Only validation entries whose ProjectTableId equals markName are searched
                    // here. Each rowTypeList entry becomes one grid row.
                    foreach (var item in rowTypeList)
                    {
                        row = new Row();
                        dataStartRow = 1;
                        foreach (var columnName in item.Value)
                        {
                            var valiItem = validateInfoList.FirstOrDefault(m => m.Name == columnName);
                            // Each field yields two cells: i = 0 is the label and i = 1 is the
                            // value. A label at column 1 with ColSpan 3 moves the cursor to 1+3+1
                            // = 5. A value with ColSpan 8 then sits at column 5 and moves the
                            // cursor to 5+8+1 = 14 for the next label.
                            for (int i = 0; i <= 1; i++)
                            {
                                cell = new Cell();
                                cell.RowIndex = markStartRow;
                                cell.ColIndex = dataStartRow;
                                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                                if (i == 0)
                                {
                                    //第一列单独
                                    //核准制施工特种作业的资格证书亦可用于监理，不再单独计算分数，所以认定证书内容不需要显示
                                    if (columnName == Constants.BAUSSI_HZNumber)
                                    {
                                        // The BAUSSI_HZNumber label spans 11 instead of 3; it is
                                        // the only field on the fourth grid line.
                                        cell.ColSpan = 11;
                                    }
                                    else
                                    {
                                        //第一列跨三
                                        cell.ColSpan = 3;
                                    }
                                    dataStartRow += cell.ColSpan;

                                    cell.OriginalValue = columnName;
                                }
                                else
                                {
                                    // The value cell's span comes from the matched validation
                                    // entry, so valiItem has to exist for every field named in
                                    // rowTypeList.
                                    cell.ColSpan = valiItem.ColSpan.ToInt();
                                    dataStartRow += cell.ColSpan;
                                    // When the top-level table has no row, as in the
                                    // empty-applicant group, only BAUSSI_HZNumber gets text (two
                                    // unchecked boxes). All other value cells stay blank.
                                    if (hzTable != null && hzTable.TabRows != null &&
                                        hzTable.TabRows.Count > 0 && hzTable.TabRows[0].TabRows != null)
                                    {
                                        // The value is read from the applicant's single row by
                                        // matching an entry's Key to valiItem.Id. The first match
                                        // wins; with no match, the cell keeps no text.
                                        foreach (var tabRow in hzTable.TabRows[0].TabRows)
                                        {
                                            if (tabRow.Key == valiItem.Id)
                                            {
                                                // For BAUSSI_HZNumber the value becomes a yes/no
                                                // checkbox pair. "1" checks the first box, "0"
                                                // checks the second, and any other value leaves both
                                                // unchecked.
                                                if (columnName == Constants.BAUSSI_HZNumber)
                                                {
                                                    //单选按钮特殊处理
                                                    //特殊处理复选框控件
                                                    cell.OriginalValue = string.Format("{0}是 {1}否", tabRow.Value.Value == "1" ? Constants.WORD_CHECK : Constants.WORD_UNCHECK, tabRow.Value.Value == "0" ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                                                }
                                                else
                                                {
                                                    cell.OriginalValue = tabRow.Value.Value;
                                                }
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        //单选按钮特殊处理
                                        if (columnName == Constants.BAUSSI_HZNumber)
                                        {
                                            //特殊处理复选框控件
                                            cell.OriginalValue = string.Format("{0}是 {1}否", Constants.WORD_UNCHECK, Constants.WORD_UNCHECK);
                                        }
                                    }
                                }
                                row.Cells.Add(cell);
                                // This extra increment after every cell is what makes each cell
                                // move the cursor by its ColSpan plus one.
                                dataStartRow++;
                            }
                        }
                        result.Rows.Add(row);
                        markStartRow++;
                    }
                    // Top-level tables stop here; the title, header and data rows below are built
                    // for child tables only.
                    continue;
                }
                //表头
                cell.ColIndex = dataStartRow;
                // Each child table opens with a full-width centered title row showing the source
                // table's name. Unlike the applicant title, it has no bold or border settings.
                cell.ColSpan = 23;
                cell.RowIndex = markStartRow;
                cell.OriginalValue = hzTable.Name;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                row.Cells.Add(cell);
                result.Rows.Add(row);
                markStartRow++;
                row = new Row();
                //表头结束
                //数据列不为空
                List<Cell> cellList = new List<Cell>();

                //投标单位信息表可展示列表

                var tabCols = hzTable.TabColumns.OrderBy(m => m.Idx.ToInt()).ToList();
                // Header cells follow TabColumns sorted by Idx. A column appears only if
                // ValidateList has an entry of that name whose IsShowInWordTable is not
                // Constants.ZERO. Unlike the grid lookup, this one is not limited by
                // ProjectTableId.
                foreach (var column in tabCols)
                {
                    var validateInfo = bidderFile.ValidateList.FirstOrDefault(m => m.Name == column.Name);
                    if (validateInfo != null && (validateInfo.IsShowInWordTable != Constants.ZERO))
                    {
                        cell = new Cell();
                        cell.RowIndex = markStartRow;
                        cell.ColIndex = dataStartRow;
                        cell.OriginalValue = column.Name;
                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        // A column with an empty ColSpan keeps the cell's default span and
                        // advances the cursor by one only.
                        if (!string.IsNullOrEmpty(validateInfo.ColSpan))
                        {
                            cell.ColSpan = validateInfo.ColSpan.ToInt();
                            dataStartRow += cell.ColSpan;
                        }
                        row.Cells.Add(cell);
                        dataStartRow++;
                        // cellList keeps the header cells so the blank rows below can reuse their
                        // column positions and spans.
                        cellList.Add(cell);
                    }
                }

                //投标单位信息表列表赋值
                result.Rows.Add(row);
                markStartRow++;

                if (hzTable.TabRows != null && hzTable.TabRows.Count > 0)
                {
                    foreach (var tabRows in hzTable.TabRows)
                    {
                        dataStartRow = 1;
                        row = new Row();
                        // Entries are sorted by the position of their name in tabCols, so data
                        // cells follow the header order. Names absent from tabCols get index -1
                        // and sort first, but the check below then drops them.
                        foreach (var column in tabRows.TabRows.OrderBy(m => tabCols.FindIndex(c => c.Name == m.Value.Name)))
                        {

                            if (tabCols.Any(m => m.Name == column.Value.Name))
                            {
                                ProjectSpecializedInfo columnValue = column.Value;
                                // Visibility and ColSpan are looked up again for each value, so a
                                // data cell gets the same span as the header cell of the same
                                // name.
                                var validateInfo = bidderFile.ValidateList.FirstOrDefault(m => m.Name == column.Value.Name);
                                if (validateInfo != null && (validateInfo.IsShowInWordTable != Constants.ZERO))
                                {
                                    cell = new Cell();
                                    cell.RowIndex = markStartRow;
                                    cell.ColIndex = dataStartRow;
                                    cell.OriginalValue = columnValue.Value;
                                    // A date field is reformatted only when the lower-cased
                                    // validation type is one of the three date kinds and the value
                                    // parses with DateTime.TryParse. Otherwise the stored text is
                                    // printed unchanged.
                                    if ((validateInfo.Type).ToLower() == Constants.DATEYMD && !string.IsNullOrEmpty(columnValue.Value) && DateTime.TryParse(columnValue.Value, out _))
                                    {
                                        cell.OriginalValue = DateTime.Parse(columnValue.Value).ToString(Constants.FORMATYMD);
                                    }
                                    else if ((validateInfo.Type).ToLower() == Constants.DATENYMD && !string.IsNullOrEmpty(columnValue.Value) && DateTime.TryParse(columnValue.Value, out _))
                                    {
                                        cell.OriginalValue = DateTime.Parse(columnValue.Value).ToString(Constants.FORMATNYMD);
                                    }
                                    else if ((validateInfo.Type).ToLower() == Constants.DATEYMDHMS && !string.IsNullOrEmpty(columnValue.Value) && DateTime.TryParse(columnValue.Value, out _))
                                    {
                                        cell.OriginalValue = DateTime.Parse(columnValue.Value).ToString(Constants.FORMATYMDHMS);
                                    }
                                    if (!string.IsNullOrEmpty(validateInfo.ColSpan))
                                    {
                                        cell.ColSpan = validateInfo.ColSpan.ToInt();
                                        dataStartRow += cell.ColSpan;
                                    }
                                    // Only fields whose Identity equals TBDW_LINEGD are centered;
                                    // all others are left-aligned.
                                    if (validateInfo.Identity == Constants.TBDW_LINEGD)
                                    {
                                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                    }
                                    else
                                    {
                                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                                    }
                                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                                    row.Cells.Add(cell);
                                    dataStartRow++;
                                }
                            }

                        }
                        result.Rows.Add(row);
                        markStartRow++;
                    }
                }
                else
                {
                    //三行默认空列
                    for (int i = 0; i < 3; i++)
                    {
                        // With null or empty TabRows, three blank rows are written. Each copies
                        // the ColIndex and ColSpan of every header cell and only changes the row
                        // index.
                        row = new Row();
                        foreach (var columnCell in cellList)
                        {
                            cell = new Cell();
                            cell.RowIndex = markStartRow;
                            cell.ColIndex = columnCell.ColIndex;
                            cell.ColSpan = columnCell.ColSpan;
                            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                            row.Cells.Add(cell);
                        }
                        result.Rows.Add(row);
                        markStartRow++;
                    }

                }
            }

            // RowIndex values in the result come from the running row cursor, which starts at 1
            // and rises by one for each row added.
            return result;
        }
    }
}
