/*
 * Builds WordDataTable objects for Word output from a ProjectTable's columns and rows, filtered by
 * the bidder's ValidateList. The four methods follow the same three stages: a centred header row
 * built from the default columns, then either one row per source row or three blank placeholder
 * rows, then a footer that shows a summed price. They differ only in which validation Id is summed
 * into the total and in how the footer cells are placed. No state is shared between calls: each
 * method reads only its two arguments and returns a new table.
 */
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;

namespace FileVerification.WPF.Bid.ViewModel.Areas.Pelterix.VmBuss
{
    public partial class WordEditVmBuss_Pelterix : WordeEditVmBussBase
    {
        /// <summary>
        /// 获取投标人名单
        /// </summary>
        /// <returns></returns>
        public WordDataTable GetBpbjfqdTable(BidderFileInfo bidderFile, ProjectTable tb)
        {

            #region 生成投标人名单表
            // Rows are numbered from 1 in build order (header, data or placeholder rows, then
            // footer), so two source rows give header row 1, data rows 2 and 3, and footer row 4;
            // with no source rows the placeholders take rows 2 to 4 and the footer takes row 5.
            WordDataTable tempTable = new WordDataTable();
            // MarkName starts as the table name and is replaced by WordMark only when WordMark is
            // non-empty, while TableName always stays tb.Name.
            tempTable.MarkName = tb.Name;
            if (!string.IsNullOrEmpty(tb.WordMark))
            {
                tempTable.MarkName = tb.WordMark;
            }
            tempTable.TableName = tb.Name;
            Row row = new Row();
            Cell cell = new Cell();
            // Both indices are 1-based and are moved by hand through all three stages, so each
            // stage relies on the value the previous one left behind.
            int colIndex = 1;
            int rowIndex = 1;
            // Only columns flagged IsDefault become header cells, and CellCount is their number:
            // five columns with three flagged default give CellCount 3.
            var cellCol = tb.TabColumns.Where(f => f.IsDefault == true).ToArray();//表格部分默认列;
            tempTable.CellCount = cellCol.Length;

            // Both maps are keyed by column Id and filled in the header loop, then read back in
            // the data loop, so a data cell gets its width and alignment from the default column
            // with the same Id. Dictionary.Add throws if two default columns share an Id.
            Dictionary<string, float> dicCellWidth = new Dictionary<string, float>();
            Dictionary<string, string> dicCellAlignMent = new Dictionary<string, string>();
            // Holds the header cells so that the placeholder rows can copy their column positions
            // and spans.
            List<Cell> cells = new List<Cell>();
            //生成标题
            foreach (var colitem in cellCol)
            {
                cell = new Cell();
                cell.RowIndex = rowIndex;
                cell.ColIndex = colIndex;
                cell.OriginalValue = colitem.Name;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                // A width of "120" stays 120. Whenever ToInt gives 0, the width is raised to 100,
                // so a column never gets a zero width.
                var width = (Helper.ToInt(colitem.Width));
                if (width == 0)
                    width = 100;//最低，100
                cell.Style.Width = width;
                dicCellWidth.Add(colitem.Id, width);
                dicCellAlignMent.Add(colitem.Id, colitem.WordHorizontalAlignment);
                row.Cells.Add(cell);
                cells.Add(cell);
                colIndex++;
            }
            // The header row is added while rowIndex is still 1, and the index then moves to 2 for
            // the first body row.
            tempTable.Rows.Add(row);
            rowIndex += 1;
            // Adds up only those cells whose matched validation entry has the Id
            // ContmplatePriceId; every other cell adds nothing.
            decimal TotalBidMoney = 0;
            // A null list and an empty list both take the placeholder branch, so the table never
            // has fewer than one body row.
            if (tb.TabRows != null && tb.TabRows.Count > 0)
            {
                //添加数据
                foreach (var tabrow in tb.TabRows)
                {
                    // colIndex restarts at 1 for each row and advances only when a cell is kept,
                    // so dropped cells leave no gap: if the second of three cells is dropped, the
                    // third gets ColIndex 2.
                    colIndex = 1;
                    row = new Row();
                    foreach (var cellInfo in tabrow.TabRows)
                    {
                        // Picks the first ValidateList entry whose XmlName occurs anywhere inside
                        // the cell's XmlName, so list order decides between overlapping names:
                        // entries "Price" and "TotalPrice" both match a cell named "TotalPrice",
                        // and whichever comes first wins.
                        var support = bidderFile.ValidateList.FirstOrDefault(f => cellInfo.Value.XmlName.Contains(f.XmlName));
                        // A cell is dropped when no entry matches or when its entry's
                        // IsShowInWordTable equals the exact string "true". The comparison is
                        // ordinal and case-sensitive, so "True" does not drop the cell.
                        if (support != null && support.IsShowInWordTable != "true")
                        {
                            cell = new Cell();
                            cell.RowIndex = rowIndex;
                            cell.ColIndex = colIndex;
                            // Width is looked up by the data cell's own Id, so that Id must be one
                            // of the default columns' Ids; any other Id throws
                            // KeyNotFoundException.
                            cell.Style.Width = dicCellWidth[cellInfo.Value.Id];

                            cell.OriginalValue = cellInfo.Value.Value;

                            // With price cells "1200.50" and "300" in two rows, the total becomes
                            // 1500.50. Each value goes through Helper.ToDecimal before it is
                            // added.
                            if (support.Id == XmlNodeConst.ContmplatePriceId)
                            {
                                TotalBidMoney += Helper.ToDecimal(cellInfo.Value.Value);
                            }
                            cell.OriginalValue = cellInfo.Value.Value;
                            // SysSet entries are always centred, whatever alignment their column
                            // sets.
                            if (support.Identity == ValidationClassify.SysSet)
                            {
                                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                            }
                            else
                            {
                                // This lookup uses the validation entry's Id, not the cell's Id as
                                // the width lookup does, so that Id must also be a default column
                                // Id or the lookup throws. Any value other than the three
                                // constants falls back to centre.
                                switch (dicCellAlignMent[support.Id])
                                {
                                    case WordStyleConst.AlignLeft:
                                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                                        break;
                                    case WordStyleConst.AlignCenter:
                                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                        break;
                                    case WordStyleConst.AlignRight:
                                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                                        break;
                                    default:
                                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                        break;
                                }
                            }
                            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                            row.Cells.Add(cell);
                            colIndex++;
                        }
                    }
                    // The row is added even when every cell in it was dropped, so an empty row
                    // still takes a row index.
                    tempTable.Rows.Add(row);
                    rowIndex += 1;
                }
            }
            else
            {
                // Three blank, left-aligned rows are built with the same ColIndex and ColSpan as
                // the header cells. They get no width and no value.
                for (int i = 0; i < 3; i++)
                {
                    row = new Row();
                    foreach (var c in cells)
                    {
                        cell = new Cell();
                        cell.RowIndex = rowIndex;
                        cell.ColIndex = c.ColIndex;
                        cell.ColSpan = c.ColSpan;
                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        row.Cells.Add(cell);
                    }
                    tempTable.Rows.Add(row);
                    rowIndex += 1;
                }
            }
            //添加底部
            row = new Row();
            // The footer row has a label cell starting at column 1 and spanning 2, followed by a
            // total cell.
            cell = new Cell();
            cell.RowIndex = rowIndex;
            cell.ColIndex = 1;
            cell.ColSpan = 2;
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.OriginalValue = "总价";
            row.Cells.Add(cell);

            cell = new Cell();
            cell.RowIndex = rowIndex;
            // The total cell starts at column 4 and spans 2.
            cell.ColIndex = 4;
            cell.ColSpan = 2;
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            // A zero total leaves the cell blank. Otherwise decimal.ToString prints the sum using
            // the current culture, so 1500.50 shows as "1500.50" under a culture that uses a dot
            // as the decimal separator.
            cell.OriginalValue = (TotalBidMoney != 0.0M ? TotalBidMoney.ToString() : "");
            row.Cells.Add(cell);

            tempTable.Rows.Add(row);
            #endregion
            return tempTable;
        }

        /// <summary>
        /// 获取投标单位JZAZG一览表
        /// </summary>
        /// <returns></returns>
        public WordDataTable GetJzazgcfqdTable(BidderFileInfo bidderFile, ProjectTable tb)
        {

            #region 生成投标人名单表
            // Follows the same header, body and footer stages as GetBpbjfqdTable. It differs only
            // in summing JzazgPriceId cells and in the footer layout.
            WordDataTable tempTable = new WordDataTable();
            tempTable.MarkName = tb.Name;
            if (!string.IsNullOrEmpty(tb.WordMark))
            {
                tempTable.MarkName = tb.WordMark;
            }
            // As in the other builders, TableName keeps tb.Name even when MarkName has taken
            // WordMark.
            tempTable.TableName = tb.Name;
            Row row = new Row();
            Cell cell = new Cell();
            int colIndex = 1;
            int rowIndex = 1;
            // CellCount is the number of default columns only. Body rows can hold fewer cells when
            // some are dropped by the validation filter.
            var cellCol = tb.TabColumns.Where(f => f.IsDefault == true).ToArray();//表格部分默认列;
            tempTable.CellCount = cellCol.Length;

            Dictionary<string, float> dicCellWidth = new Dictionary<string, float>();
            Dictionary<string, string> dicCellAlignMent = new Dictionary<string, string>();
            List<Cell> cells = new List<Cell>();
            //生成标题
            foreach (var colitem in cellCol)
            {
                cell = new Cell();
                cell.RowIndex = rowIndex;
                cell.ColIndex = colIndex;
                cell.OriginalValue = colitem.Name;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                // Uses the same rule of raising a zero width to 100, and the map filled below is
                // later read by data cell Id.
                var width = (Helper.ToInt(colitem.Width));
                if (width == 0)
                    width = 100;//最低，100
                cell.Style.Width = width;
                dicCellWidth.Add(colitem.Id, width);
                dicCellAlignMent.Add(colitem.Id, colitem.WordHorizontalAlignment);
                row.Cells.Add(cell);
                cells.Add(cell);
                colIndex++;
            }
            tempTable.Rows.Add(row);
            rowIndex += 1;
            decimal TotalBidMoney = 0;
            // Placeholders replace data only when TabRows is null or empty. A list whose rows all
            // drop every cell still yields empty rows rather than placeholders.
            if (tb.TabRows != null && tb.TabRows.Count > 0)
            {
                //添加数据
                foreach (var tabrow in tb.TabRows)
                {
                    colIndex = 1;
                    row = new Row();
                    foreach (var cellInfo in tabrow.TabRows)
                    {
                        // Uses the same first-match substring lookup as the other builders, so
                        // ValidateList order matters here too.
                        var support = bidderFile.ValidateList.FirstOrDefault(f => cellInfo.Value.XmlName.Contains(f.XmlName));
                        if (support != null && support.IsShowInWordTable != "true")
                        {
                            cell = new Cell();
                            cell.RowIndex = rowIndex;
                            cell.ColIndex = colIndex;
                            // Throws KeyNotFoundException if the cell's Id is not the Id of a
                            // default column.
                            cell.Style.Width = dicCellWidth[cellInfo.Value.Id];

                            cell.OriginalValue = cellInfo.Value.Value;

                            // Only JzazgPriceId cells count: cells "500" and "250" give 750, while
                            // cells with other Ids add nothing even if they hold numbers.
                            if (support.Id == XmlNodeConst.JzazgPriceId)
                            {
                                TotalBidMoney += Helper.ToDecimal(cellInfo.Value.Value);
                            }
                            cell.OriginalValue = cellInfo.Value.Value;
                            if (support.Identity == ValidationClassify.SysSet)
                            {
                                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                            }
                            else
                            {
                                // Alignment is read by the validation entry's Id, so that Id must
                                // also be present among the default column Ids.
                                switch (dicCellAlignMent[support.Id])
                                {
                                    case WordStyleConst.AlignLeft:
                                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                                        break;
                                    case WordStyleConst.AlignCenter:
                                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                        break;
                                    case WordStyleConst.AlignRight:
                                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                                        break;
                                    default:
                                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                        break;
                                }
                            }
                            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                            row.Cells.Add(cell);
                            colIndex++;
                        }
                    }
                    // Each source row yields exactly one table row, whatever number of cells
                    // survived the filter.
                    tempTable.Rows.Add(row);
                    rowIndex += 1;
                }
            }
            else
            {
                // The blank rows copy the header's column layout and are left-aligned, unlike the
                // centred header.
                for (int i = 0; i < 3; i++)
                {
                    row = new Row();
                    foreach (var c in cells)
                    {
                        cell = new Cell();
                        cell.RowIndex = rowIndex;
                        cell.ColIndex = c.ColIndex;
                        cell.ColSpan = c.ColSpan;
                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        row.Cells.Add(cell);
                    }
                    tempTable.Rows.Add(row);
                    rowIndex += 1;
                }
            }
            //添加底部
            row = new Row();
            // In this footer the label cell sits at column 1 and spans only 1.
            cell = new Cell();
            cell.RowIndex = rowIndex;
            cell.ColIndex = 1;
            cell.ColSpan = 1;
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.OriginalValue = "总价";
            row.Cells.Add(cell);

            cell = new Cell();
            cell.RowIndex = rowIndex;
            // The total cell starts at column 3 and spans 4.
            cell.ColIndex = 3;
            cell.ColSpan = 4;
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            // A blank cell means the total was exactly zero: either no JzazgPriceId cell was kept
            // or the kept values sum to 0.
            cell.OriginalValue = (TotalBidMoney != 0.0M ? TotalBidMoney.ToString() : "");
            row.Cells.Add(cell);

            tempTable.Rows.Add(row);
            #endregion
            return tempTable;
        }

        /// <summary>
        /// 获取投标单位JSFW一览表
        /// </summary>
        /// <returns></returns>
        public WordDataTable GetJsfwfqdTable(BidderFileInfo bidderFile, ProjectTable tb)
        {

            #region 生成投标人名单表
            // Uses the same three-stage build as the other builders, summing JswfPriceId cells and
            // ending with its own footer layout.
            WordDataTable tempTable = new WordDataTable();
            tempTable.MarkName = tb.Name;
            if (!string.IsNullOrEmpty(tb.WordMark))
            {
                tempTable.MarkName = tb.WordMark;
            }
            tempTable.TableName = tb.Name;
            Row row = new Row();
            Cell cell = new Cell();
            int colIndex = 1;
            int rowIndex = 1;
            // Columns are filtered on IsDefault == true, so the header and CellCount skip every
            // non-default column.
            var cellCol = tb.TabColumns.Where(f => f.IsDefault == true).ToArray();//表格部分默认列;
            tempTable.CellCount = cellCol.Length;

            Dictionary<string, float> dicCellWidth = new Dictionary<string, float>();
            Dictionary<string, string> dicCellAlignMent = new Dictionary<string, string>();
            List<Cell> cells = new List<Cell>();
            //生成标题
            foreach (var colitem in cellCol)
            {
                cell = new Cell();
                cell.RowIndex = rowIndex;
                cell.ColIndex = colIndex;
                cell.OriginalValue = colitem.Name;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                // A width of "80" stays 80. A value that ToInt turns into 0 becomes 100.
                var width = (Helper.ToInt(colitem.Width));
                if (width == 0)
                    width = 100;//最低，100
                cell.Style.Width = width;
                dicCellWidth.Add(colitem.Id, width);
                dicCellAlignMent.Add(colitem.Id, colitem.WordHorizontalAlignment);
                row.Cells.Add(cell);
                cells.Add(cell);
                colIndex++;
            }
            tempTable.Rows.Add(row);
            rowIndex += 1;
            decimal TotalBidMoney = 0;
            // The data branch runs only for a non-empty TabRows and the placeholder branch
            // otherwise, so exactly one of them runs.
            if (tb.TabRows != null && tb.TabRows.Count > 0)
            {
                //添加数据
                foreach (var tabrow in tb.TabRows)
                {
                    colIndex = 1;
                    row = new Row();
                    foreach (var cellInfo in tabrow.TabRows)
                    {
                        // Cells whose XmlName contains no ValidateList entry's XmlName find no
                        // match and are skipped by the check below.
                        var support = bidderFile.ValidateList.FirstOrDefault(f => cellInfo.Value.XmlName.Contains(f.XmlName));
                        if (support != null && support.IsShowInWordTable != "true")
                        {
                            cell = new Cell();
                            cell.RowIndex = rowIndex;
                            cell.ColIndex = colIndex;
                            // The width comes from the matching default column; a cell Id missing
                            // from the header columns throws here.
                            cell.Style.Width = dicCellWidth[cellInfo.Value.Id];

                            cell.OriginalValue = cellInfo.Value.Value;

                            // Only cells matched to JswfPriceId feed the total. For example,
                            // "1000" plus "0.5" gives 1000.5.
                            if (support.Id == XmlNodeConst.JswfPriceId)
                            {
                                TotalBidMoney += Helper.ToDecimal(cellInfo.Value.Value);
                            }
                            cell.OriginalValue = cellInfo.Value.Value;
                            if (support.Identity == ValidationClassify.SysSet)
                            {
                                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                            }
                            else
                            {
                                // The alignment strings are matched against the WordStyleConst
                                // values; anything else, including a value none of them match,
                                // centres the cell.
                                switch (dicCellAlignMent[support.Id])
                                {
                                    case WordStyleConst.AlignLeft:
                                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                                        break;
                                    case WordStyleConst.AlignCenter:
                                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                        break;
                                    case WordStyleConst.AlignRight:
                                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                                        break;
                                    default:
                                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                        break;
                                }
                            }
                            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                            row.Cells.Add(cell);
                            colIndex++;
                        }
                    }
                    // The row index advances once per source row, so the footer index equals the
                    // number of source rows plus 2.
                    tempTable.Rows.Add(row);
                    rowIndex += 1;
                }
            }
            else
            {
                // When there is no data, three blank rows are emitted, so rowIndex reaches 5
                // before the footer.
                for (int i = 0; i < 3; i++)
                {
                    row = new Row();
                    foreach (var c in cells)
                    {
                        cell = new Cell();
                        cell.RowIndex = rowIndex;
                        cell.ColIndex = c.ColIndex;
                        cell.ColSpan = c.ColSpan;
                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        row.Cells.Add(cell);
                    }
                    tempTable.Rows.Add(row);
                    rowIndex += 1;
                }
            }
            //添加底部
            row = new Row();
            // The footer label starts at column 1 with a span of 1.
            cell = new Cell();
            cell.RowIndex = rowIndex;
            cell.ColIndex = 1;
            cell.ColSpan = 1;
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.OriginalValue = "总价";
            row.Cells.Add(cell);

            cell = new Cell();
            cell.RowIndex = rowIndex;
            // The total starts at column 3 and spans 2.
            cell.ColIndex = 3;
            cell.ColSpan = 2;
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            // Shows the JswfPriceId sum, or an empty string when the sum is zero.
            cell.OriginalValue = (TotalBidMoney != 0.0M ? TotalBidMoney.ToString() : "");
            row.Cells.Add(cell);

            tempTable.Rows.Add(row);
            #endregion
            return tempTable;
        }


        /// <summary>
        /// 主要工程概况
        /// </summary>
        /// <returns></returns>
        public WordDataTable GetZygczgjTable(BidderFileInfo bidderFile, ProjectTable tb)
        {

            #region 生成投标人名单表
            // Follows the same build as the other builders, but the footer is a single cell
            // holding a labelled total built from ZygczgjPriceId cells.
            WordDataTable tempTable = new WordDataTable();
            tempTable.MarkName = tb.Name;
            if (!string.IsNullOrEmpty(tb.WordMark))
            {
                tempTable.MarkName = tb.WordMark;
            }
            tempTable.TableName = tb.Name;
            Row row = new Row();
            Cell cell = new Cell();
            int colIndex = 1;
            int rowIndex = 1;
            // Only default columns shape the header, and the width and alignment maps below are
            // keyed by their Ids.
            var cellCol = tb.TabColumns.Where(f => f.IsDefault == true).ToArray();//表格部分默认列;
            tempTable.CellCount = cellCol.Length;

            Dictionary<string, float> dicCellWidth = new Dictionary<string, float>();
            Dictionary<string, string> dicCellAlignMent = new Dictionary<string, string>();
            List<Cell> cells = new List<Cell>();
            //生成标题
            foreach (var colitem in cellCol)
            {
                cell = new Cell();
                cell.RowIndex = rowIndex;
                cell.ColIndex = colIndex;
                cell.OriginalValue = colitem.Name;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                // Uses the same rule of raising a zero width to 100 before the width is stored for
                // the data cells.
                var width = (Helper.ToInt(colitem.Width));
                if (width == 0)
                    width = 100;//最低，100
                cell.Style.Width = width;
                dicCellWidth.Add(colitem.Id, width);
                dicCellAlignMent.Add(colitem.Id, colitem.WordHorizontalAlignment);
                row.Cells.Add(cell);
                cells.Add(cell);
                colIndex++;
            }
            tempTable.Rows.Add(row);
            rowIndex += 1;
            decimal TotalBidMoney = 0;
            // Null and empty TabRows both fall through to the three placeholder rows.
            if (tb.TabRows != null && tb.TabRows.Count > 0)
            {
                //添加数据
                foreach (var tabrow in tb.TabRows)
                {
                    colIndex = 1;
                    row = new Row();
                    foreach (var cellInfo in tabrow.TabRows)
                    {
                        // Takes the first ValidateList entry whose XmlName is a substring of the
                        // cell's XmlName, or null when none is.
                        var support = bidderFile.ValidateList.FirstOrDefault(f => cellInfo.Value.XmlName.Contains(f.XmlName));
                        if (support != null && support.IsShowInWordTable != "true")
                        {
                            cell = new Cell();
                            cell.RowIndex = rowIndex;
                            cell.ColIndex = colIndex;
                            // The cell Id must be a default column Id, or the dictionary lookup
                            // throws.
                            cell.Style.Width = dicCellWidth[cellInfo.Value.Id];
                            cell.OriginalValue = cellInfo.Value.Value;

                            // Only ZygczgjPriceId cells are summed: "2000" plus "350" gives 2350.
                            if (support.Id == XmlNodeConst.ZygczgjPriceId)
                            {
                                TotalBidMoney += Helper.ToDecimal(cellInfo.Value.Value);
                            }
                            cell.OriginalValue = cellInfo.Value.Value;
                            if (support.Identity == ValidationClassify.SysSet)
                            {
                                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                            }
                            else
                            {
                                // Looks up the validation entry's Id in the alignment map and
                                // falls back to centre for unrecognised values.
                                switch (dicCellAlignMent[support.Id])
                                {
                                    case WordStyleConst.AlignLeft:
                                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                                        break;
                                    case WordStyleConst.AlignCenter:
                                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                        break;
                                    case WordStyleConst.AlignRight:
                                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                                        break;
                                    default:
                                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                        break;
                                }
                            }
                            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                            row.Cells.Add(cell);
                            colIndex++;
                        }
                    }
                    // The row is added even if every cell was filtered out.
                    tempTable.Rows.Add(row);
                    rowIndex += 1;
                }
            }
            else
            {
                // The three blank placeholder rows reuse the header cells' ColIndex and ColSpan.
                for (int i = 0; i < 3; i++)
                {
                    row = new Row();
                    foreach (var c in cells)
                    {
                        cell = new Cell();
                        cell.RowIndex = rowIndex;
                        cell.ColIndex = c.ColIndex;
                        cell.ColSpan = c.ColSpan;
                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        row.Cells.Add(cell);
                    }
                    tempTable.Rows.Add(row);
                    rowIndex += 1;
                }
            }
            //添加底部
            row = new Row();
            // Unlike the other builders, the footer has one cell, starting at column 1 and
            // spanning 3, which holds both label and value.
            cell = new Cell();
            cell.RowIndex = rowIndex;
            cell.ColIndex = 1;
            cell.ColSpan = 3;
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            // The label prefix is always written: a total of 2350 gives "工程总价: 2350", and a zero
            // total gives just "工程总价: ".
            cell.OriginalValue = (TotalBidMoney != 0.0M ? "工程总价: " + TotalBidMoney.ToString() : "工程总价: ");
            row.Cells.Add(cell);

            tempTable.Rows.Add(row);
            #endregion
            return tempTable;
        }

    }
}
