/*
 * Fills a WPF Grid with an editable table built from one named project table, choosing between two
 * column layouts by comparing the project's config update version with a fixed version string.
 * Both layouts take the same path. The grid is cleared, a header row of height 60 and one row per
 * record are defined, and header text blocks go in row 0. Each record then gets text boxes bound
 * to its cells. Records that share a key value are merged into one tall cell in selected columns.
 */
using ClientDLL;
using FileVerification.Common;
using FileVerification.EnvironmentUtil;
using FileVerification.Model;
using FileVerification.WPF.ViewModel;
using FileVerification.WPFBase.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;

namespace FileVerification.WPF.Areas.Pelterix
{
    public class ViewTool_Pelterix : ViewTool
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void CreateCustTable(CustTableViewModel detailVm, XElement detailEvaElement, ProjectEditInfo prjEditInfo, Grid grid)
        {
            // When this comparison is true, the five-column layout grouped on 工程编号 is built;
            // otherwise the four-column layout grouped on 工程名称 is built.
            if (FormatHelper.SortIdxCompare(detailVm.CurrentProjectInfo.UpdateVersionInfo.ConfigUpdateVersion, "12764900", true))
            {
                CreateJsbqczdsxTableNew(grid, prjEditInfo, detailVm.ProjectTableList);
            }
            else
            {
                CreateJsbqczdsxTable(grid, prjEditInfo, detailVm.ProjectTableList);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void CreateJsbqczdsxTable(Grid gridTb, ProjectEditInfo prjEditInfo, IList<ProjectTable> tables)
        {
            // Clearing children, rows and columns first means a repeated call rebuilds the grid
            // from scratch instead of stacking cells on the previous layout; EndInit is called on
            // both exit paths.
            gridTb.BeginInit();
            gridTb.Children.Clear();
            gridTb.RowDefinitions.Clear();
            gridTb.ColumnDefinitions.Clear();

            // When the project has no table with this name, the grid is left cleared, so nothing
            // is shown.
            var projectTable = tables.FirstOrDefault(p => p.Name == TableName.Pelterix_Table_cgyj);
            if (projectTable == null)
            {
                gridTb.EndInit();
                return;
            }
            int rowIdx = 1;
            int itemRowIdx = 1;
            var primaryEvaTable = projectTable.TabRows;


            int primaryRowNums = primaryEvaTable.Count;

            // Row 0 is the header; the second call adds one row per record, so record n
            // (itemRowIdx starting at 1) lands in grid row n.
            TableHelper.InitRows(rowIdx, 60, gridTb);
            TableHelper.InitRows(itemRowIdx - 1 + primaryRowNums, gridTb);

            // Keys are the PropName identifiers used for header text and alignment checks; values
            // are the cell names looked up in each record's TabRows, one column per entry.
            Dictionary<string, string> dictHead = new Dictionary<string, string>();
            dictHead.Add(PropName.Name, "编号");
            dictHead.Add(PropName.Number, "工程名称");
            dictHead.Add(PropName.BaseProject, "工程项目");
            dictHead.Add(PropName.Detail, "是否记为质量验收资料");

            float[] primaryColWidths = new float[] { 50, 80, 200, 300 };


            // While headers are placed, rowIdx works as a column counter and each header goes to
            // column rowIdx - 1, giving columns 0: auto, 1: 80, 2: 250, 3: 400.
            TableHelper.InitColumns(1, 50, gridTb, GridUnitType.Auto);
            gridTb.Children.Add(TableHelper.CreateTextBlock(PropName.Name, 0, rowIdx - 1, 1.0, 1.0, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground));
            rowIdx++;
            TableHelper.InitColumns(1, 80, gridTb, GridUnitType.Pixel);
            TableHelper.InitColumns(1, 250, gridTb, GridUnitType.Pixel);
            // This header passes 1, 2 as its last two counts where the others pass 1, 1.
            gridTb.Children.Add(TableHelper.CreateTextBlock(PropName.Number, 0, rowIdx - 1, 1.0, 1.0, HorizontalAlignment.Center, 1, 2, TableHelper.TabHaedBackground));
            rowIdx++;

            // The extra increment skips column 2 so the Detail header lands in column 3; column 2
            // has no header of its own but still receives each record's BaseProject cell.
            rowIdx++;
            TableHelper.InitColumns(1, 400, gridTb, GridUnitType.Pixel);
            gridTb.Children.Add(TableHelper.CreateTextBlock(PropName.Detail, 0, rowIdx - 1, 1.0, 1.0, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground));
            rowIdx++;

            foreach (var itemRow in primaryEvaTable)
            {
                // rowIdx is reset and reused as the column index, one step per dictHead entry, so
                // the four entries fill columns 0 to 3 of grid row itemRowIdx.
                rowIdx = 0;
                int innerIndex = 0;
                string blockName = string.Empty;
                int rowSpan = 1;
                if (itemRowIdx <= primaryEvaTable.Count)
                {
                    // Records are grouped by their 工程名称 value. The first record of a group gets a
                    // span of one plus every later record with that value, adjacent or not, and
                    // each later one gets -1 so its merged cells are skipped. Values A, A, B give
                    // spans 2, -1, 1. If both lookups yield null, the values compare equal and the
                    // records merge. Each record rescans the whole list, so cost grows with the
                    // square of the record count.
                    if (primaryEvaTable.Any(x => x.TabRows["工程名称"]?.Value == itemRow.TabRows["工程名称"]?.Value && primaryEvaTable.IndexOf(x) < primaryEvaTable.IndexOf(itemRow)))
                    {
                        rowSpan = -1;
                    }
                    else
                    {
                        rowSpan = primaryEvaTable.Count(x => x.TabRows["工程名称"]?.Value == itemRow.TabRows["工程名称"]?.Value && primaryEvaTable.IndexOf(x) > primaryEvaTable.IndexOf(itemRow)) + 1;
                    }
                }

                foreach (var itemHead in dictHead)
                {
                    int mSpan = 1;

                    var propName = itemHead.Key;
                    // Only these two columns take the group span; the others keep 1 and get a text
                    // box on every record.
                    if (propName == PropName.Name || propName == PropName.Number)
                    {
                        mSpan = rowSpan;

                    }

                    if (propName == PropName.Detail)
                    {
                        if (mSpan > 0)
                        {
                            var detailElement = itemRow.TabRows[itemHead.Value];

                            // Detail cells are left-aligned and pass true where the other cells
                            // pass false.
                            gridTb.Children.Add(TableHelper.CreateTextBox(detailElement, FileVerification.WPFBase.Core.PropName.PropName_Value, itemRowIdx, rowIdx, innerIndex, blockName, 0.5, 0.5, mSpan, 1, true, null, 0, true, HorizontalAlignment.Left));
                        }
                    }
                    else
                    {
                        if (mSpan > 0)
                        {
                            var bigTabRow = itemRow.TabRows[itemHead.Value];

                            // BaseProject text is left-aligned; the remaining columns are centred.
                            gridTb.Children.Add(TableHelper.CreateTextBox(bigTabRow, FileVerification.WPFBase.Core.PropName.PropName_Value, itemRowIdx, rowIdx, innerIndex, blockName, 0.5, 0.5, mSpan, 1, false, null, 0, true, propName == PropName.BaseProject ? HorizontalAlignment.Left : HorizontalAlignment.Center));

                        }
                    }

                    rowIdx++;
                }
                itemRowIdx++;
            }



            gridTb.EndInit();
            // UpdateLayout forces a synchronous measure and arrange, so the new cells are sized
            // before the method returns.
            gridTb.UpdateLayout();
        }

        /// <summary>
        /// Five-column layout with the same flow as CreateJsbqczdsxTable. It differs only in its
        /// column set, in grouping records by 工程编号, and in merging a third column.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void CreateJsbqczdsxTableNew(Grid gridTb, ProjectEditInfo prjEditInfo, IList<ProjectTable> tables)
        {
            gridTb.BeginInit();
            gridTb.Children.Clear();
            gridTb.RowDefinitions.Clear();
            gridTb.ColumnDefinitions.Clear();

            // As in the older layout, a missing table leaves the grid cleared and empty.
            var projectTable = tables.FirstOrDefault(p => p.Name == TableName.Pelterix_Table_cgyj);
            if (projectTable == null)
            {
                gridTb.EndInit();
                return;
            }
            int rowIdx = 1;
            int itemRowIdx = 1;
            var primaryEvaTable = projectTable.TabRows;


            int primaryRowNums = primaryEvaTable.Count;

            TableHelper.InitRows(rowIdx, 60, gridTb);
            TableHelper.InitRows(itemRowIdx - 1 + primaryRowNums, gridTb);

            // Entry order gives data columns 0: Tsry, 1: Number, 2: BaseProject, 3: Detail, 4: Bz.
            Dictionary<string, string> dictHead = new Dictionary<string, string>();
            dictHead.Add(PropName.Tsry, "图审人员本人签字");
            dictHead.Add(PropName.Number, "工程编号");
            dictHead.Add(PropName.BaseProject, "工程名称");
            dictHead.Add(PropName.Detail, "委托单位");
            dictHead.Add(PropName.Bz, "备注");

            float[] primaryColWidths = new float[] { 50, 80, 200, 300 ,150 };


            // Header columns are 0: auto, 1: 80, 2: 250, 3: 400, 4: 400. The Number header again
            // passes 1, 2 and the counter skips column 2, so Detail and Bz headers land in columns
            // 3 and 4.
            TableHelper.InitColumns(1, 50, gridTb, GridUnitType.Auto);
            gridTb.Children.Add(TableHelper.CreateTextBlock(PropName.Tsry, 0, rowIdx - 1, 1.0, 1.0, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground));
            rowIdx++;
            TableHelper.InitColumns(1, 80, gridTb, GridUnitType.Pixel);
            TableHelper.InitColumns(1, 250, gridTb, GridUnitType.Pixel);
            gridTb.Children.Add(TableHelper.CreateTextBlock(PropName.Number, 0, rowIdx - 1, 1.0, 1.0, HorizontalAlignment.Center, 1, 2, TableHelper.TabHaedBackground));
            rowIdx++;

            rowIdx++;
            TableHelper.InitColumns(1, 400, gridTb, GridUnitType.Pixel);
            gridTb.Children.Add(TableHelper.CreateTextBlock(PropName.Detail, 0, rowIdx - 1, 1.0, 1.0, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground));
            rowIdx++;
            TableHelper.InitColumns(1, 400, gridTb, GridUnitType.Pixel);
            gridTb.Children.Add(TableHelper.CreateTextBlock(PropName.Bz, 0, rowIdx - 1, 1.0, 1.0, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground));
            rowIdx++;

            foreach (var itemRow in primaryEvaTable)
            {
                rowIdx = 0;
                int innerIndex = 0;
                string blockName = string.Empty;
                int rowSpan = 1;
                if (itemRowIdx <= primaryEvaTable.Count)
                {
                    // Grouping keys on 工程编号 here. For numbers X, X, Y the spans are 2, -1, 1, so
                    // the second record shows only its BaseProject and Detail cells.
                    if (primaryEvaTable.Any(x => x.TabRows["工程编号"]?.Value == itemRow.TabRows["工程编号"]?.Value && primaryEvaTable.IndexOf(x) < primaryEvaTable.IndexOf(itemRow)))
                    {
                        rowSpan = -1;
                    }
                    else
                    {
                        rowSpan = primaryEvaTable.Count(x => x.TabRows["工程编号"]?.Value == itemRow.TabRows["工程编号"]?.Value && primaryEvaTable.IndexOf(x) > primaryEvaTable.IndexOf(itemRow)) + 1;
                    }
                }

                foreach (var itemHead in dictHead)
                {
                    int mSpan = 1;

                    var propName = itemHead.Key;
                    // Tsry, Number and Bz take the group span; BaseProject and Detail appear on
                    // every record.
                    if (propName == PropName.Tsry || propName == PropName.Number || propName == PropName.Bz)
                    {
                        mSpan = rowSpan;

                    }

                    if (propName == PropName.Detail)
                    {
                        if (mSpan > 0)
                        {
                            var detailElement = itemRow.TabRows[itemHead.Value];

                            gridTb.Children.Add(TableHelper.CreateTextBox(detailElement, FileVerification.WPFBase.Core.PropName.PropName_Value, itemRowIdx, rowIdx, innerIndex, blockName, 0.5, 0.5, mSpan, 1, true, null, 0, true, HorizontalAlignment.Left));
                        }
                    }
                    else
                    {
                        if (mSpan > 0)
                        {
                            var bigTabRow = itemRow.TabRows[itemHead.Value];

                            gridTb.Children.Add(TableHelper.CreateTextBox(bigTabRow, FileVerification.WPFBase.Core.PropName.PropName_Value, itemRowIdx, rowIdx, innerIndex, blockName, 0.5, 0.5, mSpan, 1, false, null, 0, true, propName == PropName.BaseProject ? HorizontalAlignment.Left : HorizontalAlignment.Center));

                        }
                    }

                    // Advancing once per entry keeps each record's five cells in columns 0 to 4,
                    // matching the header columns defined above.
                    rowIdx++;
                }
                itemRowIdx++;
            }



            gridTb.EndInit();
            gridTb.UpdateLayout();
        }
    }
}
