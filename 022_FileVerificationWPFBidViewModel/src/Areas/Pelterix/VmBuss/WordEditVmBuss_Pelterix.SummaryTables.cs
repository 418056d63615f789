/*
 * Builds WordDataTable models of three bid tables from a ProjectTable's configured columns and row
 * values, filtered and formatted by the bidder file's validation entries. The two price-table
 * methods share one flow. A header row from the visible columns records each column's width and
 * alignment by column Id, the data rows look those up per cell and add up the price cells, and a
 * summary row carries the total. The staff table method writes a fixed two-row header, formats
 * dates and check values by validation type, and adds no total row. Each method falls back to
 * three blank rows shaped like its header when the table has no data rows.
 */
using Caliburn.Micro;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using FileVerification.Business;
using FileVerification.Model;
using System.Windows;
using FileVerification.WPF.ViewModelBase;
using System.Windows.Controls;
using FileVerification.Common;
using System.Windows.Interop;
using Newtonsoft.Json;
using ClientDLL;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using FileVerification.WPF.ViewModelBase.Buss;

namespace FileVerification.WPF.Bid.ViewModel.Areas.Pelterix.VmBuss
{
    public partial class WordEditVmBuss_Pelterix : WordeEditVmBussBase
    {
        /// <summary>
        /// Row indexes are 1-based: the header is row 1, data rows follow, and the summary row
        /// takes the next index. For example, two data rows give header 1, data 2 to 3 and summary
        /// 4. With no data rows the blank rows take 2 to 4 and the summary takes 5.
        /// </summary>
        public WordDataTable GetQtfyqdTable(BidderFileInfo bidderFile, ProjectTable tb)
        {
            WordDataTable tbl = new WordDataTable();
            // The bookmark name prefers the table's WordMark and falls back to its Name when
            // WordMark is null or empty.
            if (!string.IsNullOrEmpty(tb.WordMark))
            {
                tbl.MarkName = tb.WordMark;
            }
            else
            {
                tbl.MarkName = tb.Name;
            }
            tbl.TableName = tb.Name;

            Row row = new Row();
            Cell cell = new Cell();
            //表列
            int colIndex = 1;
            //表行
            int rowIndex = 1;
            // Only columns with IsShow become header cells, and CellCount is their count; five
            // configured columns with four shown give CellCount 4.
            var specializedInfos = tb.TabColumns.Where(x => x.IsShow).ToArray();
            tbl.CellCount = specializedInfos.Length;
            Dictionary<string, float> colWidthMap = new Dictionary<string, float>();
            Dictionary<string, string> colHorizontalAlignmentMap = new Dictionary<string, string>();
            List<Cell> firstHeaderCells = new List<Cell>();
            foreach (var item in specializedInfos)
            {
                cell = new Cell();
                cell.RowIndex = rowIndex;
                cell.ColIndex = colIndex;
                cell.OriginalValue = item.Name;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                // A width that converts to 0 falls back to 100, so an unset width still gives a
                // usable column.
                int itmWidth = item.Width.ToInt();
                if (itmWidth == 0)
                    itmWidth = 100;
                cell.Style.Width = itmWidth;
                // Dictionary.Add throws ArgumentException on a repeated key, so the visible
                // columns must have distinct Ids.
                colWidthMap.Add(item.Id, itmWidth);//由于预防数据的宽度可能被修改，所以备份一下

                colHorizontalAlignmentMap.Add(item.Id, item.WordHorizontalAlignment);
                row.Cells.Add(cell);
                // The header cells are kept so the blank-row fallback can copy their ColIndex and
                // ColSpan.
                firstHeaderCells.Add(cell);
                colIndex++;
            }
            tbl.Rows.Add(row);
            rowIndex++;

            // Running total of every shown price cell, written into the summary row at the end.
            decimal howmuch = 0;
            //生成报价数据
            if (tb.TabRows != null && tb.TabRows.Count > 0)
            {
                foreach (var tr in tb.TabRows)
                {
                    // colIndex resets for each row and advances only for cells that pass the
                    // filter below, so a dropped cell shifts every later cell in that row one
                    // column left.
                    colIndex = 1;
                    row = new Row();
                    foreach (var item in tr.TabRows) //columns
                    {
                        var cellInfo = item.Value;
                        // Each cell is matched to the first validation entry whose SelectorId
                        // equals the cell Id, by a linear search per cell. Cells with no entry, or
                        // whose entry is marked 否, are left out of the row.
                        var validate = bidderFile.ValidateList.FirstOrDefault(x => x.SelectorId == cellInfo.Id);
                        //先过滤出不需要在表格中显示的数据
                        if (validate != null && validate.IsShowInWordTable != YesOrNo.否.ToString())
                        {
                            cell = new Cell();
                            cell.RowIndex = rowIndex;
                            cell.ColIndex = colIndex;
                            // The width indexer throws KeyNotFoundException when the cell Id is
                            // not a visible column's Id, so every shown cell must belong to a
                            // shown column.
                            cell.Style.Width = colWidthMap[cellInfo.Id];
                            cell.OriginalValue = cellInfo.Value;
                            if (validate.Id == FileHelper.PRICE_ID)
                            {
                                // Only cells whose validation Id equals PRICE_ID are added. For
                                // example, price values "100" and "250.5" leave howmuch at 350.5.
                                howmuch += Helper.ToDecimal(cellInfo.Value);//计算总价
                            }
                            //如果是签名或是公章类型，对齐方式为居中
                            cell.OriginalValue = cellInfo.Value;
                            // The string compare is exact and case-sensitive: only "true" forces
                            // centering and skips the column alignment lookup.
                            if (validate.Identity == "true")
                            {
                                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                            }
                            else
                            {
                                // The alignment map is indexed here by the validation entry's Id,
                                // so that key must be present or the indexer throws. Any value
                                // other than the three known constants centers the cell.
                                switch (colHorizontalAlignmentMap[validate.Id])
                                {
                                    case CtrConst.HALIGN_LEFT:
                                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                                        break;
                                    case CtrConst.HALIGN_CENTER:
                                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                        break;
                                    case CtrConst.HALIGN_RIGHT:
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
                    tbl.Rows.Add(row);
                    rowIndex++;
                }
            }
            else
            {
                #region 如果没有需要生成的数据，那么就生成3行空表格
                // Each blank row has one empty, left-aligned cell per header cell, at the same
                // ColIndex and ColSpan, and no width.
                for (int i = 0; i < 3; i++)
                {
                    row = new Row();
                    foreach (var item in firstHeaderCells)
                    {
                        cell = new Cell();
                        cell.RowIndex = rowIndex;
                        cell.ColIndex = item.ColIndex;
                        cell.ColSpan = item.ColSpan;
                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        row.Cells.Add(cell);
                    }
                    tbl.Rows.Add(row);
                    rowIndex++;
                }
                #endregion
            }
            //生成价格汇总
            row = new Row();
            // The summary row's label sits in column 1 with a span of 1.
            cell = new Cell();
            cell.RowIndex = rowIndex;
            cell.ColIndex = 1;
            cell.ColSpan = 1;
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.OriginalValue = "价格汇总";
            row.Cells.Add(cell);

            // The total cell is placed at ColIndex 3 spanning two columns; no cell is created for
            // column 2.
            cell = new Cell();
            cell.RowIndex = rowIndex;
            cell.ColIndex = 3;
            cell.ColSpan = 2;
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            // A zero total, whether from no price cells or from prices that sum to 0, is written
            // as an empty string. Otherwise decimal.ToString formats it with the current culture.
            cell.OriginalValue = howmuch != 0 ? howmuch.ToString() : "";//生成报价时，自动填写合计值
            row.Cells.Add(cell);
            tbl.Rows.Add(row);
            return tbl;
        }

        /// <summary>
        /// Follows the same steps as GetQtfyqdTable: header from the visible columns, filtered data
        /// rows or three blank rows, then a summary row. The only difference is that the total cell
        /// spans one column instead of two.
        /// </summary>
        public WordDataTable GetTbbjhzbTable(BidderFileInfo bidderFile, ProjectTable tb)
        {
            WordDataTable tbl = new WordDataTable();
            // The bookmark name falls back to the table Name when WordMark is null or empty.
            if (!string.IsNullOrEmpty(tb.WordMark))
            {
                tbl.MarkName = tb.WordMark;
            }
            else
            {
                tbl.MarkName = tb.Name;
            }
            tbl.TableName = tb.Name;

            Row row = new Row();
            Cell cell = new Cell();
            //表列
            int colIndex = 1;
            //表行
            int rowIndex = 1;
            // Visible columns set both the header cells and CellCount.
            var specializedInfos = tb.TabColumns.Where(x => x.IsShow).ToArray();
            tbl.CellCount = specializedInfos.Length;
            Dictionary<string, float> colWidthMap = new Dictionary<string, float>();
            Dictionary<string, string> colHorizontalAlignmentMap = new Dictionary<string, string>();
            List<Cell> firstHeaderCells = new List<Cell>();
            foreach (var item in specializedInfos)
            {
                cell = new Cell();
                cell.RowIndex = rowIndex;
                cell.ColIndex = colIndex;
                cell.OriginalValue = item.Name;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                // A width that converts to 0 becomes 100 before it is stored for the data cells.
                int itmWidth = item.Width.ToInt();
                if (itmWidth == 0)
                    itmWidth = 100;
                cell.Style.Width = itmWidth;
                // Column Ids must be unique among the visible columns, or Add throws.
                colWidthMap.Add(item.Id, itmWidth);//由于预防数据的宽度可能被修改，所以备份一下

                colHorizontalAlignmentMap.Add(item.Id, item.WordHorizontalAlignment);
                row.Cells.Add(cell);
                firstHeaderCells.Add(cell);
                colIndex++;
            }
            tbl.Rows.Add(row);
            rowIndex++;

            decimal howmuch = 0;
            //生成报价数据
            if (tb.TabRows != null && tb.TabRows.Count > 0)
            {
                foreach (var tr in tb.TabRows)
                {
                    // Columns are renumbered per row and only counted for included cells, so a
                    // filtered-out value moves later values left.
                    colIndex = 1;
                    row = new Row();
                    foreach (var item in tr.TabRows) //columns
                    {
                        var cellInfo = item.Value;
                        // Cells without a validation entry, or with IsShowInWordTable equal to 否,
                        // are skipped.
                        var validate = bidderFile.ValidateList.FirstOrDefault(x => x.SelectorId == cellInfo.Id);
                        //先过滤出不需要在表格中显示的数据
                        if (validate != null && validate.IsShowInWordTable != YesOrNo.否.ToString())
                        {
                            cell = new Cell();
                            cell.RowIndex = rowIndex;
                            cell.ColIndex = colIndex;
                            // The cell Id must be a visible column Id, or the width lookup throws
                            // KeyNotFoundException.
                            cell.Style.Width = colWidthMap[cellInfo.Id];
                            cell.OriginalValue = cellInfo.Value;
                            if (validate.Id == FileHelper.PRICE_ID)
                            {
                                // Only PRICE_ID cells contribute to the total shown in the summary
                                // row.
                                howmuch += Helper.ToDecimal(cellInfo.Value);//计算总价
                            }
                            //如果是签名或是公章类型，对齐方式为居中
                            cell.OriginalValue = cellInfo.Value;
                            if (validate.Identity == "true")
                            {
                                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                            }
                            else
                            {
                                // The lookup uses the validation entry's Id as key; unknown
                                // alignment values center the cell.
                                switch (colHorizontalAlignmentMap[validate.Id])
                                {
                                    case CtrConst.HALIGN_LEFT:
                                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                                        break;
                                    case CtrConst.HALIGN_CENTER:
                                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                        break;
                                    case CtrConst.HALIGN_RIGHT:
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
                    tbl.Rows.Add(row);
                    rowIndex++;
                }
            }
            else
            {
                #region 如果没有需要生成的数据，那么就生成3行空表格
                // With no data rows, three empty rows copy the header cells' column positions and
                // spans.
                for (int i = 0; i < 3; i++)
                {
                    row = new Row();
                    foreach (var item in firstHeaderCells)
                    {
                        cell = new Cell();
                        cell.RowIndex = rowIndex;
                        cell.ColIndex = item.ColIndex;
                        cell.ColSpan = item.ColSpan;
                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        row.Cells.Add(cell);
                    }
                    tbl.Rows.Add(row);
                    rowIndex++;
                }
                #endregion
            }
            //生成价格汇总
            row = new Row();
            // The summary label occupies column 1.
            cell = new Cell();
            cell.RowIndex = rowIndex;
            cell.ColIndex = 1;
            cell.ColSpan = 1;
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.OriginalValue = "价格汇总";
            row.Cells.Add(cell);

            // The total cell sits at ColIndex 3 with ColSpan 1, so the summary row covers fewer
            // columns than the header when more than three columns are shown.
            cell = new Cell();
            cell.RowIndex = rowIndex;
            cell.ColIndex = 3;
            cell.ColSpan = 1;
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            // A total of exactly 0 is left blank rather than written as "0".
            cell.OriginalValue = howmuch != 0 ? howmuch.ToString() : "";//生成报价时，自动填写合计值
            row.Cells.Add(cell);
            tbl.Rows.Add(row);
            return tbl;
        }

        /// <summary>
        /// Returns null when no input table is named markName, or when the bidder file has no table
        /// validation entry for that table's Id, so callers must handle null. Unlike the price
        /// tables, it adds no summary row.
        /// </summary>
        public WordDataTable GetBiddersumRyhzTable(BidderFileInfo bidderFile, IList<ProjectTable> inputTableList, string markName)
        {
            var tb = inputTableList.FirstOrDefault(x => x.Name == markName);
            if (tb == null)
                return null;
            // The table-level validation entry, not the ProjectTable, supplies the WordMark here.
            var tableValidate = bidderFile.TableValidateList.FirstOrDefault(x => x.SelectorId == tb.Id);
            if (tableValidate == null)
                return null;
            WordDataTable tbl = new WordDataTable();
            Row row;
            Cell cell;
            if (!string.IsNullOrEmpty(tableValidate.WordMark))
            {
                tbl.MarkName = tableValidate.WordMark;
            }
            else
            {
                tbl.MarkName = tb.Name;
            }
            //表行
            int rowIndex = 1;
            tbl.TableName = tb.Name;
            // CellCount is fixed at 9, matching the nine leaf header cells: five from the first
            // row and four from the second.
            tbl.CellCount = 9;
            #region 人员信息表列头  这部分分两行，写死，不退出配置了
            // Collects only leaf header cells. The spanning 实施内容 cell is left out, so blank rows
            // get exactly nine cells at columns 1 to 9.
            List<Cell> firstHeaderCells = new List<Cell>();//这个用来存储首行的列
            {
                //第一行
                int colIndex = 1;
                row = new Row();
                // The first five header cells occupy columns 1 to 5 with fixed widths: 100, then
                // 150 for the name column, then 100 each.
                cell = new Cell();
                cell.RowIndex = rowIndex;
                cell.RowSpan = 1;
                cell.ColIndex = colIndex;
                cell.OriginalValue = "序号";
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.Width = 100;
                row.Cells.Add(cell);
                firstHeaderCells.Add(cell);

                colIndex++;
                cell = new Cell();
                cell.RowIndex = rowIndex;
                cell.RowSpan = 1;
                cell.ColIndex = colIndex;
                cell.OriginalValue = "姓名";
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.Width = 150;
                row.Cells.Add(cell);
                firstHeaderCells.Add(cell);

                colIndex++;
                cell = new Cell();
                cell.RowIndex = rowIndex;
                cell.RowSpan = 1;
                cell.ColIndex = colIndex;
                cell.OriginalValue = "实施地点";
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.Width = 100;
                row.Cells.Add(cell);
                firstHeaderCells.Add(cell);

                colIndex++;
                cell = new Cell();
                cell.RowIndex = rowIndex;
                cell.RowSpan = 1;
                cell.ColIndex = colIndex;
                cell.OriginalValue = "实施日期";
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.Width = 100;
                row.Cells.Add(cell);
                firstHeaderCells.Add(cell);

                colIndex++;
                cell = new Cell();
                cell.RowIndex = rowIndex;
                cell.RowSpan = 1;
                cell.ColIndex = colIndex;
                cell.OriginalValue = "实施时长";
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.Width = 100;
                row.Cells.Add(cell);
                firstHeaderCells.Add(cell);

                colIndex++;
                // The 实施内容 cell starts at column 6 and spans two columns with width 200 as a group
                // heading; it is added to the row but not to firstHeaderCells.
                cell = new Cell();
                cell.RowIndex = rowIndex;
                cell.ColIndex = colIndex;
                cell.ColSpan = 2;
                cell.OriginalValue = "实施内容";
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.Width = 200;
                row.Cells.Add(cell);
                tbl.Rows.Add(row);
                // The second header row is index 2, so data rows start at index 3.
                rowIndex++;

                //第二行
                colIndex = 6;
                // The second header row starts at column 6, because columns 1 to 5 have cells only
                // in the first row.
                row = new Row();
                cell = new Cell();
                cell.RowIndex = rowIndex;
                cell.ColIndex = colIndex;
                cell.OriginalValue = "高负荷";
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.Width = 100;
                row.Cells.Add(cell);
                firstHeaderCells.Add(cell);

                colIndex++;
                cell = new Cell();
                cell.RowIndex = rowIndex;
                cell.ColIndex = colIndex;
                cell.OriginalValue = "高转速";
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.Width = 100;
                row.Cells.Add(cell);
                firstHeaderCells.Add(cell);

                colIndex++;
                cell = new Cell();
                cell.RowIndex = rowIndex;
                cell.ColIndex = colIndex;
                cell.OriginalValue = "典型工况参数";
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.Width = 200;
                row.Cells.Add(cell);
                firstHeaderCells.Add(cell);

                colIndex++;
                cell = new Cell();
                cell.RowIndex = 1;
                cell.RowSpan = 1;
                cell.ColIndex = colIndex;
                cell.OriginalValue = "其他";
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.Width = 120;
                row.Cells.Add(cell);
                firstHeaderCells.Add(cell);
                tbl.Rows.Add(row);
                rowIndex++;
            }
            #endregion

            // The visible columns are used here only to look up each data cell's alignment; data
            // cells in this table get no width.
            var allTabColumns = tb.TabColumns.Where(x => x.IsShow).ToArray();

            //生成报价数据
            if (tb.TabRows != null && tb.TabRows.Count > 0)
            {
                foreach (var tr in tb.TabRows)
                {
                    int colIndex = 1;
                    row = new Row();
                    // Values are ordered by their ColumnIndex before filtering, so the output
                    // order does not depend on the row's storage order.
                    foreach (var column in tr.TabRows.OrderBy(x => x.Value.ColumnIndex)) //columns
                    {
                        var cellInfo = column.Value;
                        var validate = bidderFile.ValidateList.FirstOrDefault(x => x.SelectorId == cellInfo.Id);
                        //先过滤出不需要在表格中显示的数据
                        if (validate != null && validate.IsShowInWordTable != YesOrNo.否.ToString())
                        {
                            cell = new Cell();
                            cell.RowIndex = rowIndex;
                            cell.ColIndex = colIndex;
                            // For 详单 cells, a value of "true" in any letter case, or "√", becomes
                            // 是; anything else, including null, becomes 否. The cell is always
                            // centered.
                            if (validate.TypeInword == "详单")
                            {
                                cell.OriginalValue = cellInfo.Value != null && (cellInfo.Value.ToLower() == "true" || cellInfo.Value == "√") ? YesOrNo.是.ToString() : YesOrNo.否.ToString();

                                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                            }
                            else
                            {
                                // Type must not be null because ToLower is called on it.
                                // DateTime.TryParse uses the current culture, and an empty or
                                // unparseable value falls through to the raw text.
                                if (validate.Type.ToLower() == "datetimelocal" && !string.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out DateTime ptime))
                                {
                                    // datetimelocal keeps only the date, as year/month/day with
                                    // slashes.
                                    cell.OriginalValue = ptime.ToString("yyyy/MM/dd");
                                }
                                else if (validate.Type.ToLower() == "datetime" && !string.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out ptime))
                                {
                                    // datetime is written with the Chinese year, month and day
                                    // markers and no time part.
                                    cell.OriginalValue = ptime.ToString("yyyy年MM月dd日");
                                }
                                else if (validate.Type.ToLower() == "datetime_cn" && !string.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out ptime))
                                {
                                    // In this format, tt inserts the current culture's AM/PM
                                    // designator and hh is a 12-hour clock, so an afternoon time
                                    // shows as 01 to 12 with the designator.
                                    cell.OriginalValue = ptime.ToString("yyyy/MM/dd tt hh时mm分");
                                }
                                else
                                {
                                    // Types not listed above, and dates that fail to parse, keep
                                    // the original string unchanged.
                                    cell.OriginalValue = cellInfo.Value;
                                }
                            }
                            // The alignment comes from the visible column whose Id matches the
                            // cell Id. If no column matches, FirstOrDefault yields null and the
                            // default branch leaves the cell's alignment as it was.
                            var alignment = allTabColumns.Where(x => x.Id == cellInfo.Id).Select(x => x.WordHorizontalAlignment).FirstOrDefault();
                            switch (alignment)
                            {
                                case CtrConst.HALIGN_LEFT:
                                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                                    break;
                                case CtrConst.HALIGN_CENTER:
                                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                    break;
                                case CtrConst.HALIGN_RIGHT:
                                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                                    break;
                                default:
                                    break;
                            }
                            // This check runs after the column alignment, so Identity "true"
                            // overrides it and centers the cell.
                            if (validate != null && validate.Identity == "true")
                            {
                                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                            }
                            row.Cells.Add(cell);
                            colIndex++;
                        }
                    }
                    tbl.Rows.Add(row);
                    rowIndex++;
                }
            }
            else
            {
                #region 如果没有需要生成的数据，那么就生成3行空表格
                // Without data rows, three blank rows of nine cells follow the two header rows, at
                // indexes 3 to 5.
                for (int i = 0; i < 3; i++)
                {
                    row = new Row();
                    foreach (var item in firstHeaderCells)
                    {
                        cell = new Cell();
                        cell.RowIndex = rowIndex;
                        cell.ColIndex = item.ColIndex;
                        cell.ColSpan = item.ColSpan;
                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        row.Cells.Add(cell);
                    }
                    tbl.Rows.Add(row);
                    rowIndex++;
                }
                #endregion
            }

            // No total is computed or appended for this table.
            return tbl;
        }
    }
}
