/*
 * Builds a WPF grid that shows the rows of the project table named "Table0" as an editable
 * inspection table. The override passes the view model's table list to the static builder. The
 * builder clears the grid, adds one header row plus one grid row per table row, and defines four
 * columns. Each table row then gets one text box per column, built from the row cell found under
 * that column's Chinese header name. Consecutive rows with the same inspection item share one
 * serial-number cell and one item cell.
 */
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModel;
using FileVerification.WPFBase.Core;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Zenrefen.BaseInfoCheck;
using System.Xml.Linq;

namespace FileVerification.WPF.Areas.QuavoVel
{
    public class ViewTool_QuavoVel : ViewTool
    {
        public override void CreateCustTable(CustTableViewModel detailVm, XElement detailEvaElement, ProjectEditInfo prjEditInfo, Grid grid)
        {
            CreateJsbqczdsxTable(grid, prjEditInfo, detailVm.ProjectTableList);
        }

        /// <summary>
        /// Rebuilds gridTb from scratch on every call, so no children or row and column definitions
        /// from an earlier call remain. If no table is named Table0, the grid is left empty.
        /// </summary>
        public static void CreateJsbqczdsxTable(Grid gridTb, ProjectEditInfo prjEditInfo, IList<ProjectTable> tables)
        {
            // BeginInit is matched by EndInit on both exits, including the early return, so the
            // grid never stays in its initialization state.
            gridTb.BeginInit();
            gridTb.Children.Clear();
            gridTb.RowDefinitions.Clear();
            gridTb.ColumnDefinitions.Clear();
            var tb0 = tables.FirstOrDefault(p => p.Name == "Table0");
            if (tb0 == null)
            {
                gridTb.EndInit();
                return;
            }

            // rowIidx serves as the column index of each header cell, while rowStart is the grid
            // row of the current data row, starting below the header at row 1.
            int rowIidx = 1;
            int rowStart = 1;


            var primaryEvaTable = tb0.TabRows;
            var primaryEvaTableCont = primaryEvaTable.Count;
            // Row 0 is the header row with height 60. The next call adds one row per table row, so
            // 5 table rows give grid rows 1 to 5.
            TableHelper.InitRows(1, 60, gridTb);
            TableHelper.InitRows(rowStart - 1 + primaryEvaTableCont, gridTb);


            // The keys drive the column order and the branches below. The values are the cell
            // names looked up in each row's TabRows.
            var dicHead = new Dictionary<string, string>();
            dicHead.Add("cxh", "序号");
            dicHead.Add("jcxm", "检查项目");
            dicHead.Add("bh", "标号");
            dicHead.Add("zd", "重点工序");
            // Columns are appended in display order: an auto-sized serial number column, then
            // columns of 80, 250 and 400 pixels.
            TableHelper.InitColumns(1, 50, gridTb, GridUnitType.Auto);
            gridTb.Children.Add(TableHelper.CreateTextBlock("cxh", 0, rowIidx - 1, 1, 1, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground));
            rowIidx++;

            TableHelper.InitColumns(1, 80, gridTb, GridUnitType.Pixel);
            TableHelper.InitColumns(1, 250, gridTb, GridUnitType.Pixel);
            gridTb.Children.Add(TableHelper.CreateTextBlock("jcxm", 0, rowIidx - 1, 1, 1, HorizontalAlignment.Center, 1, 2, TableHelper.TabHaedBackground));
            rowIidx++;
            // The counter advances twice because the bh column at index 2 gets no header cell of
            // its own, so the key-process header lands at column 3.
            rowIidx++;


            TableHelper.InitColumns(1, 400, gridTb, GridUnitType.Pixel);
            gridTb.Children.Add(TableHelper.CreateTextBlock("zd", 0, rowIidx - 1, 1, 1, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground));
            rowIidx++;




            foreach (var itemRow in primaryEvaTable)
            {
                // colIdx follows the dictionary entries, so a row's four boxes land in columns 0
                // to 3.
                var colIdx = 0;
                var value = 0;
                var hbv = string.Empty;
                var cxhCol = 1;
                if (rowStart <= primaryEvaTable.Count)
                {
                    // A row whose previous row has the same inspection item gets -1, so it adds no serial
                    // number or item cell and the first row's merged cell covers it. Two null item
                    // values count as equal.
                    if (primaryEvaTable.Any(x => x.TabRows["检查项目"]?.Value == itemRow.TabRows["检查项目"]?.Value && primaryEvaTable.IndexOf(x) == primaryEvaTable.IndexOf(itemRow) - 1))
                    {
                        cxhCol = -1;
                    }
                    else
                    {
                        // The first row of a group spans itself plus every directly following row with the same
                        // item. For example, three rows with item "A" give 3 on the first row and
                        // -1 on the other two.
                        cxhCol = primaryEvaTable.Skip(primaryEvaTable.IndexOf(itemRow) + 1).TakeWhile(x => x.TabRows["检查项目"]?.Value == itemRow.TabRows["检查项目"]?.Value).Count() + 1;
                    }

                }
                foreach (var itemHeadDic in dicHead)
                {
                    var colSpan = 1;
                    // Only the serial number and item cells take the group span. A -1 suppresses
                    // them, while bh and zd keep a span of 1.
                    if (itemHeadDic.Key == "cxh" || itemHeadDic.Key == "jcxm")
                    {
                        colSpan = cxhCol;
                    }
                    if (itemHeadDic.Key == "zd")
                    {
                        if (colSpan > 0)
                        {
                            var value2 = itemRow.TabRows[itemHeadDic.Value];
                            gridTb.Children.Add(TableHelper.CreateTextBox(value2, "Value", rowStart, colIdx, value, hbv, 0.5, 0.5, colSpan, 1, true, null, 0,true, HorizontalAlignment.Left));
                        }
                    }
                    else if (colSpan > 0)
                    {
                        var value2 = itemRow.TabRows[itemHeadDic.Value];
                        // The bh value is left aligned, and the serial number and item are
                        // centred.
                        gridTb.Children.Add(TableHelper.CreateTextBox(value2, "Value", rowStart, colIdx, value, hbv, 0.5, 0.5, colSpan, 1, false, null, 0,true, itemHeadDic.Key == "bh" ? HorizontalAlignment.Left : HorizontalAlignment.Center));
                    }
                    colIdx++;
                }
                // Each table row maps to one grid row, even when its merged cells were suppressed.
                rowStart++;
            }


            

            gridTb.EndInit();

            // Forces a layout pass so the new children are measured and arranged at once.
            gridTb.UpdateLayout();

        }
    }
}
