/*
 * Builds the Word table layout for one project table from a bidder file's filled-in rows, choosing
 * between two layouts by comparing the bidder's current update version with a fixed version
 * string. The grouped layout splits rows by package number and package name. Each package gets a
 * title row, its own header row, its data rows and a package subtotal, and one overall total row
 * comes last. The flat layout has a single header row, all data rows and one total row. Both
 * layouts share the same cell formatting: a column's width and alignment are read from its header
 * definition, and a cell's display text comes from the matching entry in the bidder's validation
 * list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.Model;
using FileVerification.Business;
using FileVerification.Common;
using FileVerification.WPF.ViewModelBase;

namespace FileVerification.WPF.Bid.ViewModel.Areas.Welvovio.VmBuss
{
    public partial class WordEditVmBuss_Welvovio : WordeEditVmBussBase
    {
        /// <summary>
        /// Returns a new WordDataTable and does not modify tb or bidderFile. Every cell gets a
        /// 1-based RowIndex and ColIndex matching its position in wordTb.Rows, so the consumer can
        /// place cells by index.
        /// </summary>
        public WordDataTable GetXmfxtzgsb(BidderFileInfo bidderFile, ProjectTable tb)
        {
            // A true result from the version comparison selects the grouped layout with
            // per-package subtotals. Otherwise the flat layout in the else branch is built.
            if (FormatHelper.SortIdxCompare(bidderFile.UpdateVersionInfo.CurrentUpdateVersion, "2.0.101.2", false))
            {
                //修改内容需要核对Excel表格价格-&编辑 列填写信息同步检测列表一致 20220623
                var tabColumns = tb.TabColumns.Where(u => (FormatHelper.SortIdxCompare(u.ExcelVersion, bidderFile.UpdateVersionInfo.CurrentUpdateVersion, false))).ToArray();
                var wordTb = new WordDataTable();
                wordTb.MarkName = tb.Name;
                // CellCount is the number of columns that passed the ExcelVersion filter on the
                // line above, not the number of cells any single row ends up with.
                wordTb.CellCount = tabColumns.Length;
                // The Word bookmark name falls back to the table name when WordMark is null or
                // empty, while TableName is always the table name.
                if (!string.IsNullOrEmpty(tb.WordMark))
                {
                    wordTb.MarkName = tb.WordMark;
                }
                wordTb.TableName = tb.Name;
                //2.0.89.1
                var dataGroup = tb.TabRows.GroupBy(u => new { u.bjbh, u.bdmc }).Select(u => new
                {
                    u.Key,
                    Datas = u.ToList()
                }).ToList();
                // rowIndex is the 1-based row number shared by every row this branch adds, and it
                // is incremented after each Rows.Add. j is the running package number printed in
                // each package title.
                var rowIndex = 1;
                var j = 1;
                // sumUp maps a column Id to its header width and Align maps it to the column's
                // alignment keyword. Data cells later look up both by their own Id, so those Ids
                // must belong to the filtered columns or the indexers throw KeyNotFoundException.
                var sumUp = new Dictionary<string, float>();
                var Align = new Dictionary<string, string>();
                // headerRow collects the header cells that the blank placeholder rows copy their
                // ColIndex and ColSpan from.
                List<Cell> headerRow = new List<Cell>();
                Row r;
                Cell c;
                // GroupBy yields no groups only when tb.TabRows is empty, in which case the else
                // branch writes a placeholder table with blank rows and empty totals.
                if (dataGroup.Count > 0)
                {
                    // Running sum of every priceSum cell across all packages, printed in the final
                    // 合  计 row.
                    decimal allPriceTotal = 0;
                    foreach (var dg in dataGroup)
                    {
                        // Package title row: one cell spanning 7 columns, left aligned.
                        r = new Row();
                        var i = 1;
                        c = new Cell();
                        c.RowIndex = rowIndex;
                        c.ColIndex = i;
                        c.ColSpan = 7;
                        // j++ numbers packages in grouping order. For example, the second group
                        // with bjbh "A2" and bdmc "X" gives 第2包  （标包编号：A2  标包名称：X).
                        c.OriginalValue = $"第{j++}包  （标包编号：{dg.Key.bjbh}  标包名称：{dg.Key.bdmc})";
                        c.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                        c.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        r.Cells.Add(c);
                        wordTb.Rows.Add(r);

                        // The header row for this package follows its title, so each package
                        // repeats the column names.
                        rowIndex++;
                        r = new Row();
                        //列数
                        foreach (var col in tabColumns)
                        {
                            // A header cell is centred and takes the column's name as its text.
                            c = new Cell();
                            c.RowIndex = rowIndex;
                            c.ColIndex = i;
                            c.OriginalValue = col.Name;
                            c.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                            c.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                            // A width that Helper.ToInt turns into 0 is replaced by 100, so a
                            // missing width still gives a visible column.
                            var w = Helper.ToInt(col.Width);
                            if (w == 0)
                            {
                                w = 100;
                            }
                            c.Style.Width = w;
                            // The header is rebuilt for every package, so the ContainsKey guards
                            // keep only the first width and alignment per column Id instead of
                            // throwing on a duplicate Add.
                            if (!sumUp.ContainsKey(col.Id))
                            {
                                sumUp.Add(col.Id, w);
                            }
                            if (!Align.ContainsKey(col.Id))
                            {
                                Align.Add(col.Id, col.WordHorizontalAlignment);
                            }
                            r.Cells.Add(c);
                            // Header cells are appended for every package, so headerRow keeps
                            // growing across groups.
                            headerRow.Add(c);
                            i++;
                        }
                        wordTb.Rows.Add(r);
                        rowIndex++;
                        // Subtotal of priceSum values for this package only, reset for each group.
                        decimal groupPriceTotal = 0;
                        // A group produced by GroupBy holds at least one row, so data rows are
                        // written here and the blank-row branch below serves only as a fallback.
                        if (dg.Datas != null && dg.Datas.Count > 0)
                        {
                            foreach (var r_extract in dg.Datas)
                            {
                                // Column numbering restarts at 1 for each data row.
                                i = 1;
                                r = new Row();
                                // Each entry's Value carries the field Id and its text. The entry
                                // order decides the column order in the Word row.
                                foreach (var cell in r_extract.TabRows)
                                {
                                    //2.0.90.1 根据父项属性
                                    var vm = bidderFile.ValidateList.FirstOrDefault(u => u.Id == cell.Value.Id);
                                    // A field is written only when the validation list has an item
                                    // with the same Id and that item's IsShowInWordTable is not 否.
                                    // Fields without a validation item are dropped silently.
                                    if (vm != null && vm.IsShowInWordTable != "否")
                                    {
                                        //2.0.90.2
                                        c = new Cell();
                                        c.RowIndex = rowIndex;
                                        c.ColIndex = i;
                                        // The width comes from the header column with the same Id,
                                        // so data cells line up with their header.
                                        c.Style.Width = sumUp[cell.Value.Id];
                                        //2.0.89.2
                                        c.OriginalValue = cell.Value.Value;
                                        //2.007根据校验项的价格汇总金额 
                                        if (vm.Id == "priceSum")
                                        {
                                            // Only the field whose validation Id is priceSum feeds
                                            // the totals. For example, values that
                                            // Helper.ToDecimal reads as 100 and 50.5 give a
                                            // package subtotal of 150.5, and both also add to
                                            // allPriceTotal.
                                            decimal floatItemPriceTotal = Helper.ToDecimal(cell.Value.Value);
                                            groupPriceTotal += floatItemPriceTotal;
                                            //1231 汇总所有价格
                                            allPriceTotal += floatItemPriceTotal;
                                        }


                                        // Yes/no fields display the enum names: true in any letter
                                        // case, or 是, shows 是, and anything else, including null,
                                        // shows 否.
                                        if (vm.TypeInword == "ShiFouLx")
                                        {
                                            if (cell.Value.Value != null && (cell.Value.Value.ToLower() == "true" || cell.Value.Value == "是"))
                                            {
                                                c.OriginalValue = YesOrNo.是.ToString();
                                            }
                                            else
                                            {
                                                c.OriginalValue = YesOrNo.否.ToString();
                                            }

                                        }
                                        else if (vm.Type.ToLower() == "date" && !string.IsNullOrEmpty(cell.Value.Value) && DateTime.TryParse(cell.Value.Value, out var date))
                                        {
                                            //2.0.102.1 写的Word中的格式不正确
                                            c.OriginalValue = date.ToString("yyyy年MM月dd日");
                                        }
                                        else if (vm.Type.ToLower() == "date1" && !string.IsNullOrEmpty(cell.Value.Value) &&
                                                 DateTime.TryParse(cell.Value.Value, out var d1))
                                        {
                                            // The date, date1 and date2 types reformat a value
                                            // that DateTime.TryParse accepts under the current
                                            // culture. For example, 2022-06-23 shows as
                                            // 2022年06月23日 for date, as 2022-06-23 for date1, and
                                            // as 2022-06-23 00:00:00 for date2.
                                            c.OriginalValue = d1.ToString("yyyy-MM-dd");
                                        }
                                        else if (vm.Type.ToLower() == "date2" && !string.IsNullOrEmpty(cell.Value.Value) &&
                                                 DateTime.TryParse(cell.Value.Value, out var d2))
                                        {
                                            c.OriginalValue = d2.ToString("yyyy-MM-dd HH:mm:ss");
                                        }
                                        else
                                        {
                                            // Text that is empty or fails to parse as a date keeps
                                            // its raw value, as does any other type.
                                            c.OriginalValue = cell.Value.Value;
                                        }

                                        //2.0.90.2 新增表格(模板)-序号居中对齐
                                        if (vm.Identity == "true")
                                        {
                                            // A field flagged as an identity (sequence number) is
                                            // centred regardless of the column's own alignment
                                            // setting.
                                            c.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                        }
                                        else
                                        {
                                            // The alignment keyword must match exactly in lower
                                            // case. Any other value, including an empty string,
                                            // falls back to centred.
                                            switch (Align[vm.Id])
                                            {
                                                case "left":
                                                    c.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                                                    break;
                                                case "center":
                                                    c.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                                    break;
                                                case "right":
                                                    c.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                                                    break;
                                                default:
                                                    c.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                                    break;
                                            }
                                        }

                                        c.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                                        r.Cells.Add(c);
                                        // i advances only for fields that were written, so hidden
                                        // fields leave no gap in ColIndex.
                                        i++;
                                    }
                                }
                                // The row is added even when every field was filtered out, so the
                                // data row can be empty.
                                wordTb.Rows.Add(r);
                                rowIndex++;
                            }
                        }
                        else
                        {
                            //添加三行空行
                            for (var go = 0; go < 3; go++)
                            {
                                // Three blank rows reuse each header cell's position so an empty
                                // package still shows ruled lines under its header.
                                r = new Row();
                                //列数
                                foreach (var col in headerRow)
                                {
                                    c = new Cell();
                                    c.RowIndex = rowIndex;
                                    c.ColIndex = col.ColIndex;
                                    c.ColSpan = col.ColSpan;
                                    c.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                                    c.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                                    r.Cells.Add(c);
                                }
                                wordTb.Rows.Add(r);
                                rowIndex++;
                            }
                        }
                        // Package subtotal row: the label spans 5 columns from column 1.
                        r = new Row();
                        c = new Cell();
                        c.RowIndex = rowIndex;
                        c.ColIndex = 1;
                        // The amount goes to ColIndex 7 and an empty cell to ColIndex 8. These
                        // positions are fixed and do not depend on where the priceSum column sits
                        // in tabColumns.
                        c.ColSpan = 5;
                        c.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                        c.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        c.OriginalValue = "本包合计";
                        r.Cells.Add(c);
                        c = new Cell();
                        c.RowIndex = rowIndex;
                        c.ColIndex = 7;
                        c.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                        c.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        // A zero subtotal is shown as an empty cell rather than 0.
                        c.OriginalValue = groupPriceTotal != 0 ? groupPriceTotal.ToString() : "";
                        r.Cells.Add(c);

                        c = new Cell();
                        c.RowIndex = rowIndex;
                        c.ColIndex = 8;
                        c.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                        c.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        c.OriginalValue = "";
                        r.Cells.Add(c);
                        wordTb.Rows.Add(r);
                        rowIndex++;
                    }
                    // After the last package, one overall total row uses the same label, amount
                    // and blank-cell positions as the subtotal rows.
                    r = new Row();
                    c = new Cell();
                    c.RowIndex = rowIndex;
                    c.ColIndex = 1;
                    c.ColSpan = 5;
                    c.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    c.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    c.OriginalValue = "合  计";
                    r.Cells.Add(c);
                    c = new Cell();
                    c.RowIndex = rowIndex;
                    c.ColIndex = 7;
                    c.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    c.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    // allPriceTotal sums every package, so it equals the sum of the subtotals
                    // shown above. It is left blank when zero.
                    c.OriginalValue = allPriceTotal != 0 ? allPriceTotal.ToString() : "";
                    r.Cells.Add(c);

                    c = new Cell();
                    c.RowIndex = rowIndex;
                    c.ColIndex = 8;
                    c.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    c.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    c.OriginalValue = "";
                    r.Cells.Add(c);
                    wordTb.Rows.Add(r);
                }
                else
                {
                    // Placeholder layout used when tb has no rows: a 列表内容 title, the header, three
                    // blank rows, and subtotal and total rows with empty amounts.
                    var i = 1;
                    r = new Row();
                    c = new Cell();
                    c.RowIndex = rowIndex;
                    c.ColIndex = i;
                    c.ColSpan = 7;
                    c.OriginalValue = "列表内容";
                    c.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                    c.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    r.Cells.Add(c);
                    wordTb.Rows.Add(r);
                    rowIndex++;
                    r = new Row();
                    //列数
                    foreach (var col in tabColumns)
                    {
                        c = new Cell();
                        c.RowIndex = rowIndex;
                        c.ColIndex = i;
                        c.OriginalValue = col.Name;
                        c.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                        c.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        // Same width rule as the grouped header: a width that converts to 0
                        // becomes 100.
                        var w = Helper.ToInt(col.Width);
                        if (w == 0)
                        {
                            w = 100;
                        }
                        c.Style.Width = w;
                        // In this branch the header is written only once, so the guards merely
                        // mirror the grouped path.
                        if (!sumUp.ContainsKey(col.Id))
                        {
                            sumUp.Add(col.Id, w);
                        }
                        if (!Align.ContainsKey(col.Id))
                        {
                            Align.Add(col.Id, col.WordHorizontalAlignment);
                        }
                        r.Cells.Add(c);
                        headerRow.Add(c);
                        i++;
                    }
                    wordTb.Rows.Add(r);
                    rowIndex++;

                    //添加三行空行
                    for (var go = 0; go < 3; go++)
                    {
                        // The blank rows copy positions from the single header row built just
                        // above.
                        r = new Row();

                        //列数
                        foreach (var col in headerRow)
                        {
                            c = new Cell();
                            c.RowIndex = rowIndex;
                            c.ColIndex = col.ColIndex;
                            c.ColSpan = col.ColSpan;
                            c.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                            c.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                            r.Cells.Add(c);
                        }
                        wordTb.Rows.Add(r);
                        rowIndex++;
                    }
                    // The subtotal row has no amount because no prices were read.
                    r = new Row();
                    c = new Cell();
                    c.RowIndex = rowIndex;
                    c.ColIndex = 1;
                    c.ColSpan = 5;
                    c.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    c.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    c.OriginalValue = "本包合计";
                    r.Cells.Add(c);
                    c = new Cell();
                    c.RowIndex = rowIndex;
                    c.ColIndex = 7;
                    c.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    c.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    c.OriginalValue = "";
                    r.Cells.Add(c);

                    c = new Cell();
                    c.RowIndex = rowIndex;
                    c.ColIndex = 8;
                    c.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    c.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    c.OriginalValue = "";
                    r.Cells.Add(c);
                    wordTb.Rows.Add(r);
                    rowIndex++;
                    // The final total row is added without incrementing rowIndex, since nothing
                    // follows it.
                    r = new Row();
                    c = new Cell();
                    c.RowIndex = rowIndex;
                    c.ColIndex = 1;
                    c.ColSpan = 5;
                    c.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    c.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    c.OriginalValue = "合  计";
                    r.Cells.Add(c);
                    c = new Cell();
                    c.RowIndex = rowIndex;
                    c.ColIndex = 7;
                    c.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    c.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    c.OriginalValue = "";
                    r.Cells.Add(c);

                    c = new Cell();
                    c.RowIndex = rowIndex;
                    c.ColIndex = 8;
                    c.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    c.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    c.OriginalValue = "";
                    r.Cells.Add(c);


                    wordTb.Rows.Add(r);
                }
                // The grouped branch returns here, so the flat layout below is never reached for
                // the same call.
                return wordTb;
            }
            else
            {
                //修改内容需要核对Excel表格价格-&编辑 列填写信息同步检测列表一致 20220623
                var wordTb = new WordDataTable();
                // Flat layout: a header at row 1, then the data rows in the order of tb.TabRows,
                // then a single 总价： row.
                wordTb.MarkName = tb.Name;
                if (!string.IsNullOrEmpty(tb.WordMark))
                {
                    wordTb.MarkName = tb.WordMark;
                }
                wordTb.TableName = tb.Name;
                var row1 = new Row();
                var cell1 = new Cell();
                var i = 1;
                var j = 1;
                // Same ExcelVersion filter as the grouped branch, and CellCount again counts the
                // filtered columns.
                var tabColumns = tb.TabColumns.Where(u=>(FormatHelper.SortIdxCompare(u.ExcelVersion, bidderFile.UpdateVersionInfo.CurrentUpdateVersion, false))).ToArray();
                wordTb.CellCount = tabColumns.Length;
                var sumUp = new Dictionary<string, float>();
                var Align = new Dictionary<string, string>();
                List<Cell> headerRow = new List<Cell>();
                //add header
                foreach (var col in tabColumns)
                {
                    cell1 = new Cell();
                    // i is the row number and j the column number, and the header occupies row 1.
                    cell1.RowIndex = i;
                    cell1.ColIndex = j;
                    cell1.OriginalValue = col.Name;
                    cell1.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell1.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    var w = Helper.ToInt(col.Width);
                    if (w == 0)
                    {
                        w = 100;
                    }
                    cell1.Style.Width = w;
                    // These Add calls have no ContainsKey guard, so two filtered columns with the
                    // same Id make Add throw ArgumentException here.
                    sumUp.Add(col.Id, w);
                    Align.Add(col.Id, col.WordHorizontalAlignment);
                    row1.Cells.Add(cell1);
                    headerRow.Add(cell1);
                    j++;
                }
                wordTb.Rows.Add(row1);
                // Data rows start at row 2.
                i++;

                Row row;
                decimal allPriceTotal = 0;
                // A null or empty TabRows falls through to three blank rows, so the table always
                // has a body under the header.
                if (tb.TabRows != null && tb.TabRows.Count > 0)
                {
                    foreach (var r in tb.TabRows)
                    {
                        // The column counter j restarts for each data row and advances only for
                        // fields that are written.
                        j = 1;
                        row = new Row();
                        foreach (var cell in r.TabRows)
                        {
                            //2.0.90.1 根据父项属性
                            var vm = bidderFile.ValidateList.FirstOrDefault(u => u.Id == cell.Value.Id);
                            // This is the same visibility rule as the grouped branch: a field
                            // needs a validation item with the same Id whose IsShowInWordTable is
                            // not 否.
                            if (vm != null && vm.IsShowInWordTable != "否")
                            {
                                var cellColumn = new Cell();
                                cellColumn.RowIndex = i;
                                cellColumn.ColIndex = j;
                                // The width comes from the header column with the same Id, and an
                                // Id that is not among the filtered columns throws
                                // KeyNotFoundException.
                                cellColumn.Style.Width = sumUp[cell.Value.Id];
                                cellColumn.OriginalValue = cell.Value.Value;
                                //汇总所有价格
                                if (vm.Id == "priceSum")
                                {
                                    // Only the priceSum field is summed, and there is no
                                    // per-package subtotal in this layout.
                                    allPriceTotal += Helper.ToDecimal(cell.Value.Value);
                                }

                                // Yes/no and date formatting follow the same rules as the grouped
                                // branch, with unparseable or other values kept as raw text.
                                if (vm.TypeInword == "ShiFouLx")
                                {
                                    if (cell.Value.Value != null && (cell.Value.Value.ToLower() == "true" || cell.Value.Value == "是"))
                                    {
                                        cellColumn.OriginalValue = YesOrNo.是.ToString();
                                    }
                                    else
                                    {
                                        cellColumn.OriginalValue = YesOrNo.否.ToString();
                                    }

                                }
                                else if (vm.Type.ToLower() == "date" && !string.IsNullOrEmpty(cell.Value.Value) && DateTime.TryParse(cell.Value.Value, out var date))
                                {
                                    cellColumn.OriginalValue = date.ToString("yyyy年MM月dd日");
                                }
                                else if (vm.Type.ToLower() == "date1" && !string.IsNullOrEmpty(cell.Value.Value) &&
                                         DateTime.TryParse(cell.Value.Value, out var d1))
                                {
                                    cellColumn.OriginalValue = d1.ToString("yyyy-MM-dd");
                                }
                                else if (vm.Type.ToLower() == "date2" && !string.IsNullOrEmpty(cell.Value.Value) &&
                                         DateTime.TryParse(cell.Value.Value, out var d2))
                                {
                                    cellColumn.OriginalValue = d2.ToString("yyyy-MM-dd HH:mm:ss");
                                }
                                else
                                {
                                    cellColumn.OriginalValue = cell.Value.Value;
                                }

                                // Identity fields are centred; others follow the column's left,
                                // center or right keyword, and anything else is centred.
                                if (vm.Identity == "true")
                                {
                                    cellColumn.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                }
                                else
                                {
                                    switch (Align[vm.Id])
                                    {
                                        case "left":
                                            cellColumn.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                                            break;
                                        case "center":
                                            cellColumn.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                            break;
                                        case "right":
                                            cellColumn.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                                            break;
                                        default:
                                            cellColumn.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                            break;
                                    }
                                }

                                cellColumn.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                                row.Cells.Add(cellColumn);
                                // j counts only written fields, so ColIndex stays contiguous when
                                // fields are hidden.
                                j++;
                            }
                        }
                        wordTb.Rows.Add(row);
                        i++;
                    }
                }
                else
                {
                    //添加三行空行
                    for (var go = 0; go < 3; go++)
                    {
                        // Each blank row copies the header cells' ColIndex and ColSpan and has no
                        // text.
                        row = new Row();

                        //列数
                        foreach (var col in headerRow)
                        {
                            var cellColumn = new Cell();
                            cellColumn.RowIndex = i;
                            cellColumn.ColIndex = col.ColIndex;
                            cellColumn.ColSpan = col.ColSpan;
                            cellColumn.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                            cellColumn.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                            row.Cells.Add(cellColumn);
                        }
                        wordTb.Rows.Add(row);
                        i++;
                    }
                }
                // Total row: the 总价： label spans 5 columns from column 1, the amount sits at
                // ColIndex 7 and an empty cell at ColIndex 8.
                row = new Row();
                cell1 = new Cell();
                cell1.RowIndex = i;
                cell1.ColIndex = 1;
                cell1.ColSpan = 5;
                cell1.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell1.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                cell1.OriginalValue = "总价：";
                row.Cells.Add(cell1);
                cell1 = new Cell();
                cell1.RowIndex = i;
                cell1.ColIndex = 7;
                cell1.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell1.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                // A total of zero, including the case where no priceSum field was written, shows
                // as an empty cell.
                cell1.OriginalValue = allPriceTotal != 0 ? allPriceTotal.ToString() : "";
                row.Cells.Add(cell1);
                cell1 = new Cell();
                cell1.RowIndex = i;
                cell1.ColIndex = 8;
                cell1.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell1.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                cell1.OriginalValue = "";
                row.Cells.Add(cell1);
                wordTb.Rows.Add(row);

                // The flat table holds the header, then the data rows or three blank rows, then
                // the total row.
                return wordTb;
            }
        }
    }
}
