/*
 * Builds a WordDataTable of rows and cells for a Word table from project form data. It takes one
 * parent table (IndexOrder 7, Id "75060") and up to two child tables (Pid "75071" and "75072"),
 * and regroups them into a flat list of entries: one parent entry per parent row, each followed by
 * two child entries that hold only the child rows sharing that row's "zrjzstdzyry_aqscgl_bm_X"
 * value. The list is then rendered in order. A parent entry yields an optional heading and six
 * label/value rows; a child entry yields a title row, a header row, and either data rows or three
 * blank rows. The counters indexRow and indexCol are shared across the whole pass, so row indexes
 * run continuously through every entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using System.Windows.Resources;
using System.Windows.Input;
using System.Windows.Forms;
using Ciac.EbidFile;
using System.Data;
using FileVerification.Common;
using FileVerification.Common.Enums;
using FileVerification.WPF.ViewModelBase.Buss;
namespace FileVerification.WPF.Bid.ViewModel.Areas.IxreRa.VmBuss
{
    /// <summary>
    /// 上级 建筑施工企业主要人员管2
    /// </summary>
    public partial class WordEditVmBuss_IxreRa : WordeEditVmBussBase
    {
         /// <summary>
        /// 注册建造师对应该的资料类型列表
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public WordDataTable GetZrjzstdzyrySqrSituation(BidderFileInfo bidderFile, List<ProjectTable> inputTableList, ThreadSafeObservableCollection<ProjectNumberInfo> bidInfoList, string markName)
        {
            var dataTable = new WordDataTable();//准备写入数据的容器
            // The table is laid out on a 24-column grid; the title and heading cells below start
            // at column 1 and span 23 columns.
            dataTable.CellCount = 24;
            dataTable.MarkName = markName;
            dataTable.TableName = markName;
            
            Cell cell = new Cell();
            Row row = new Row();

            // indexCol is reset at the start of each output row, while indexRow only ever grows,
            // once per row appended to dataTable.
            int indexCol = 1;//列索引
            int indexRow = 1;//行索引

            // Both conditions must hold. When no table matches, the container goes back with only
            // its size and names set and no rows.
            ProjectTable tableObj1 = inputTableList.FirstOrDefault(k => k.IndexOrder == 7 && k.Id == "75060");

            List<ProjectTable> tableList = new List<ProjectTable>();
            // Each of these picks the first table with that Pid and may be null. A null result
            // leaves the matching child entry without rows, columns or name.
            ProjectTable temprTableObj1 = inputTableList.FirstOrDefault(k => k.Pid == "75071");
            ProjectTable temprTableObj2 = inputTableList.FirstOrDefault(k => k.Pid == "75072");

            if (tableObj1 == null)
            {
                return dataTable;
            }

            #region 数据处理
            // With no parent rows, a single triple of empty entries is still built, so the output
            // keeps its titles, headers and blank rows.
            if (tableObj1.TabRows == null || tableObj1.TabRows.Count == 0)
            {
                ProjectTable tableTemp1 = new ProjectTable();
                tableTemp1.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                tableTemp1.Id = tableObj1.Id;
                tableTemp1.Bookmark = markName;
                tableTemp1.Name = markName;
                tableTemp1.TabColumns = tableObj1.TabColumns;

                ProjectTable tableTemp2 = new ProjectTable();
                // Setting Pid to the parent Id sends child entries to the title/header/data branch
                // when rendering.
                tableTemp2.Pid = tableObj1.Id;
                if (temprTableObj1!=null)
                {
                    tableTemp2.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                    tableTemp2.TabColumns = temprTableObj1.TabColumns;
                    tableTemp2.Name = temprTableObj1.Name;
                }

                ProjectTable tableTemp3 = new ProjectTable();
                tableTemp3.Pid = tableObj1.Id;
                if (temprTableObj2 != null)
                {
                    tableTemp3.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                    tableTemp3.TabColumns = temprTableObj2.TabColumns;
                    tableTemp3.Name = temprTableObj2.Name;
                }

                tableList.Add(tableTemp1);
                tableList.Add(tableTemp2);
                tableList.Add(tableTemp3);
            }
            else
            {
                // One triple is built per parent row, in source order. For example, parent rows A
                // and B with child rows A, A, B in the first child table give six entries: A,
                // child{A, A}, child2{…}, B, child{B}, child2{…}.
                foreach (var rowInfo in tableObj1.TabRows)
                {
                    //数据整理
                    ProjectTable tableRemp = new ProjectTable();
                    tableRemp.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                    tableRemp.Id = tableObj1.Id;
                    tableRemp.Bookmark = markName;
                    // The parent entry holds just this one row, so later code can read TabRows[0]
                    // as the current record.
                    tableRemp.Name = rowInfo.TabRows.FirstOrDefault(k => k.Key == "zrjzstdzyryAqscglRyMlX").Value.Value;
                    tableRemp.TabColumns = tableObj1.TabColumns;
                    tableRemp.TabRows.Add(rowInfo);

                    ProjectTable tableTemp2 = new ProjectTable();
                    tableTemp2.Pid = tableObj1.Id;
                    if (temprTableObj1 != null)
                    {
                        tableTemp2.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                        tableTemp2.TabColumns = temprTableObj1.TabColumns;
                        tableTemp2.Name = temprTableObj1.Name;
                    }

                    ProjectTable tableTemp3 = new ProjectTable();
                    tableTemp3.Pid = tableObj1.Id;
                    if (temprTableObj2 != null)
                    {
                        tableTemp3.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                        tableTemp3.TabColumns = temprTableObj2.TabColumns;
                        tableTemp3.Name = temprTableObj2.Name;
                    }
                    // A child row is kept when its value under the shared key equals the parent
                    // row's value under the same key, compared as plain string equality. A child
                    // row can therefore appear under several parents that share a value, and child
                    // rows that match no parent are dropped.
                    if (temprTableObj1!=null && temprTableObj1.TabRows !=null &&temprTableObj1.TabRows.Count>0)
                    {
                        foreach (var crow in temprTableObj1.TabRows)
                        {
                            string cname = crow.TabRows.FirstOrDefault(k => k.Key == "zrjzstdzyry_aqscgl_bm_X").Value.Value;
                            string ccename = rowInfo.TabRows.FirstOrDefault(k => k.Key == "zrjzstdzyry_aqscgl_bm_X").Value.Value;
                            if (cname == ccename)
                            {
                                tableTemp2.TabRows.Add(crow);
                            }
                        }
                    }
                    if (temprTableObj2 != null && temprTableObj2.TabRows != null && temprTableObj2.TabRows.Count > 0)
                    {
                        foreach (var crows in temprTableObj2.TabRows)
                        {
                            string cname = crows.TabRows.FirstOrDefault(k => k.Key == "zrjzstdzyry_aqscgl_bm_X").Value.Value;
                            string ccename = rowInfo.TabRows.FirstOrDefault(k => k.Key == "zrjzstdzyry_aqscgl_bm_X").Value.Value;
                            if (cname == ccename)
                            {
                                tableTemp3.TabRows.Add(crows);
                            }
                        }
                    }

                    // The add order (parent, then first child, then second child) is the order in
                    // which the groups are emitted.
                    tableList.Add(tableRemp);
                    tableList.Add(tableTemp2);
                    tableList.Add(tableTemp3);
                }
            }


            //需要处理的 列 的集合
            var dictColumns = new Dictionary<int, List<string>>();
            // Each dictionary entry is one output row made of two label/value pairs, which gives
            // six fixed rows per parent entry in the order they are added.
            List<string> collist = new List<string>() { "zrjzstdzyry_aqscgl_sl_X", "zrjzstdzyry_aqscgl_ccss_X" };
            dictColumns.Add(1, collist);
            collist = new List<string>() { "zrjzstdzyry_aqscgl_zsjc_X", "zrjzstdzyry_aqscgl_jf_X" };
            dictColumns.Add(2, collist);
            collist = new List<string>() { "zrjzstdzyry_aqscgl_zgyx_X", "zrjzstdzyryzysj_X" };
            dictColumns.Add(3, collist);
            collist = new List<string>() { "zrjzstdzyryzsnl_X", "zrjzstdzyry_aqscgl_pxqk_X" };
            dictColumns.Add(4, collist);
            collist = new List<string>() { "zrjzstdzyry_aqscgl_yzzk_X", "zrjzstdzyry_aqscgl_cnfg_X" };
            dictColumns.Add(5, collist);
            collist = new List<string>() { "zrjzstdzyry_aqscgl_cnxyyq_X", "zrjzstdzyry_aqscgl_gzdw_X" };
            dictColumns.Add(6, collist);

            // The per-person heading is shown only when there is more than one parent entry. That
            // happens only on the path with parent rows, where each parent entry holds exactly one
            // row.
            bool isShowRowHead = tableList.Count(k => k.Pid == null) > 1;

            // Entries without TabColumns produce no output at all.
            foreach (var tableItem in tableList.Where(k => k.TabColumns !=null))
            {
                // The column counter and the row/cell objects are reset for each entry. The first
                // cell is created here so the heading or title branch can fill it.
                indexCol = 1;
                row = new Row();
                cell = new Cell();

                if (string.IsNullOrEmpty(tableItem.Pid))
                {
                    #region 框表格的title

                    // The heading row carries only a fixed prefix plus the bracketed value of the
                    // current row's grouping key. It is borderless, bold and size 12.
                    if (isShowRowHead)
                    {
                        #region 姓名说明
                        cell.RowIndex = indexRow;
                        cell.ColIndex = indexCol;
                        cell.ColSpan = 23;
                        
                        var pvalue1 = "";
                        pvalue1 = "2.下列人员应填写：";
                       
                        // TabRows[0] exists here because isShowRowHead can only be true when
                        // parent entries were built from actual parent rows.
                        var directorName = tableItem.TabRows[0].TabRows.FirstOrDefault(k => k.Key == "zrjzstdzyry_aqscgl_bm_X").Value.Value;

                        cell.OriginalValue = pvalue1 + "【" + directorName + "】";
                        cell.Style.IsBlod = true;
                        cell.Style.FontSize = 12;
                        cell.Style.HasBorder = false;
                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        row.Cells.Add(cell);
                        dataTable.Rows.Add(row);

                        indexRow++;

                        #endregion
                    }


                    //职务和职务数据值
                    var valiationList =
                        bidderFile.ValidateList.Where(k => k.IsShowInWordTable != DictConstants.REJECTDATAGRIDINEXCELARR);

                    // For each pair row, every field key produces two cells: a label (t == 0) and
                    // a value (t == 1).
                    foreach (var rowpair in dictColumns)
                    {
                        row = new Row();
                        indexCol = 1;

                        foreach (var name in rowpair.Value)
                        {

                            var valiationModel = valiationList.FirstOrDefault(k => k.Id == name);

                            // Each cell starts at indexCol, and the counter then moves past the
                            // span plus one. For example, from 1 a label of span 3 moves it to 5;
                            // a value of span 8 then moves it to 14, where the next label starts.
                            for (int t = 0; t <= 1; t++)
                            {
                                cell = new Cell();

                                cell.RowIndex = indexRow;
                                cell.ColIndex = indexCol;
                                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;

                                if (t == 0)
                                {
                                    cell.ColSpan = 3;
                                    indexCol = indexCol + cell.ColSpan;
                                    // The label cell shows the column's display name, or the
                                    // field key when the column is not found.
                                    cell.OriginalValue = tableItem.TabColumns.FirstOrDefault(k => k.Id == name)?.Name ?? name;
                                }
                                else
                                {
                                    // The value cell's span comes from the validation entry's
                                    // ColSpan string, converted by Helper.ToInt.
                                    cell.ColSpan = FileVerification.Common.Helper.ToInt(valiationModel.ColSpan);
                                    indexCol = indexCol + cell.ColSpan;
                                    // The value is copied from the entry's first row, using the
                                    // first key that equals the validation Id. With no rows, such
                                    // as in the empty-parent case, the value cell stays blank.
                                    if (tableItem != null && tableItem.TabRows != null && tableItem.TabRows.Count > 0 && tableItem.TabRows[0].TabRows != null)
                                    {
                                        foreach (var kvpair in tableItem.TabRows[0].TabRows)
                                        {
                                            if (kvpair.Key == valiationModel.Id)
                                            {
                                                cell.OriginalValue = kvpair.Value.Value;
                                                break;
                                            }
                                        }
                                    }

                                }

                                row.Cells.Add(cell);

                                // This extra step, on top of the span, is what makes the next cell
                                // start one column past the previous cell's ColIndex + ColSpan.
                                indexCol++;
                            }
                        }


                        dataTable.Rows.Add(row);
                        indexRow++;
                    }

                    #endregion
                }
                else
                {
                    #region 各表格的title

                    // The cell created at the top of the loop is reused as a 23-column title
                    // showing the child entry's name.
                    cell.ColIndex = indexCol;
                    cell.ColSpan = 23;
                    cell.RowIndex = indexRow;
                    cell.OriginalValue = tableItem.Name;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    cell.Style.FontSize = 12f;
                    cell.Style.IsBlod = true;

                    row.Cells.Add(cell);
                    dataTable.Rows.Add(row);
                    indexRow++;

                    #endregion

                    #region 列项title

                    row = new Row();

                    List<Cell> headCellList = new List<Cell>();

                    // Columns are sorted by Index. This same ordered list also decides which data
                    // values are shown and in what order.
                    var tabCols = tableItem.TabColumns.OrderBy(k => k.Index).ToList();

                    foreach (var column in tabCols)
                    {

                        var valiationModel = bidderFile.ValidateList.FirstOrDefault(k => k.Id == column.Id);

                        // A header cell is made only for columns that have a validation entry not
                        // marked REJECTDATAGRIDINEXCELARR, so hidden columns take no grid space.
                        if (valiationModel != null && valiationModel.IsShowInWordTable != DictConstants.REJECTDATAGRIDINEXCELARR)
                        {
                            cell = new Cell();

                            cell.RowIndex = indexRow;
                            cell.ColIndex = indexCol;
                            cell.OriginalValue = column.Name;

                            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;

                            // When ColSpan is empty, the cell keeps its default span and indexCol
                            // advances by just one.
                            if (!string.IsNullOrEmpty(valiationModel.ColSpan))
                            {
                                cell.ColSpan = FileVerification.Common.Helper.ToInt(valiationModel.ColSpan);
                                indexCol = indexCol + cell.ColSpan;
                            }

                            row.Cells.Add(cell);
                            indexCol++;
                            // Header cells are kept so that the blank rows below can copy their
                            // column positions and spans.
                            headCellList.Add(cell);
                        }
                    }

                    dataTable.Rows.Add(row);
                    indexRow++;

                    #endregion

                    #region 正文中的数据


                    if (tableItem.TabRows != null && tableItem.TabRows.Count > 0)
                    {
                        foreach (var dictionary in tableItem.TabRows)
                        {
                            indexCol = 1;
                            row = new Row();

                            // Values are ordered by the position of their key in tabCols. Keys
                            // missing from tabCols get -1 and sort first, but the check below
                            // skips them.
                            var sortDirDatas = dictionary.TabRows.OrderBy(k => tabCols.FindIndex(c => c.Id == k.Key)).ToList();

                            foreach (var column in sortDirDatas)
                            {
                                if (tabCols.Any(k => k.Id == column.Key))
                                {
                                    var columnvalue = column.Value;

                                    var valiationModel = bidderFile.ValidateList.FirstOrDefault(k => k.Id == column.Key);

                                    if (valiationModel != null && valiationModel.IsShowInWordTable != DictConstants.REJECTDATAGRIDINEXCELARR)
                                    {
                                        cell = new Cell();
                                        cell.RowIndex = indexRow;
                                        cell.ColIndex = indexCol;
                                        cell.OriginalValue = columnvalue.Value;
                                        // Date-typed fields are reformatted when the text parses
                                        // as a date: "m" gives dashed year-month-day, "d" gives
                                        // year/month/day with Chinese unit characters, and "ym"
                                        // drops the day. The type match ignores case. Empty or
                                        // unparseable text is kept as is.
                                        if (valiationModel.Type.ToLower() == "m" && (!string.IsNullOrEmpty(columnvalue.Value)) && DateTime.TryParse(columnvalue.Value, out DateTime DateTimeCurryntMValue))
                                        {
                                            cell.OriginalValue = DateTimeCurryntMValue.ToString("yyyy-MM-dd");
                                        }
                                        else if (valiationModel.Type.ToLower() == "d" && (!string.IsNullOrEmpty(columnvalue.Value)) && DateTime.TryParse(columnvalue.Value, out DateTime DateTimeCurryntDValue))
                                        {
                                            cell.OriginalValue = DateTimeCurryntDValue.ToString("yyyy年MM月dd日");
                                        }
                                        else if (valiationModel.Type.ToLower() == "ym" && (!string.IsNullOrEmpty(columnvalue.Value)) && DateTime.TryParse(columnvalue.Value, out DateTime DateTimeCurryntYMValue))
                                        {
                                            cell.OriginalValue = DateTimeCurryntYMValue.ToString("yyyy年MM月");
                                        }

                                        // This follows the same span and counter rule as the
                                        // header row, so a value cell lines up with its header
                                        // when every shown column is present in the row.
                                        if (!string.IsNullOrEmpty(valiationModel.ColSpan))
                                        {
                                            cell.ColSpan = FileVerification.Common.Helper.ToInt(valiationModel.ColSpan);
                                            indexCol = indexCol + cell.ColSpan;
                                        }

                                        // Fields whose Identity is DictConstants.NUMBER are
                                        // centred; all others are left-aligned.
                                        if (valiationModel.Identity == DictConstants.NUMBER)
                                        {
                                            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                        }
                                        else
                                        {
                                            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                                        }
                                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;

                                        row.Cells.Add(cell);

                                        indexCol++;
                                    }
                                }
                            }

                            dataTable.Rows.Add(row);
                            indexRow++;
                        }
                    }
                    else
                    {
                        // A child entry with no matching rows still gets three empty rows. Their
                        // cells copy the header cells' ColIndex and ColSpan, so the grid matches
                        // the header.
                        for (int emptyIndex = 0; emptyIndex < 3; emptyIndex++)
                        {
                            row = new Row();
                            foreach (var headCell in headCellList)
                            {
                                cell = new Cell();
                                cell.RowIndex = indexRow;
                                cell.ColIndex = headCell.ColIndex;
                                cell.ColSpan = headCell.ColSpan;
                                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                                row.Cells.Add(cell);
                            }
                            dataTable.Rows.Add(row);
                            indexRow++;
                        }
                    }

                    #endregion
                }
            }
            #endregion

            // Rows are returned in the order they were appended, with RowIndex values numbered
            // consecutively from 1.
            return dataTable;
        }
    }
}
