/*
 * Builds a WPF grid for one named project table: a header row, then one row per table entry with
 * text boxes bound to the entry's Xh, Bsdw, Jcx and Bzfhqk values. CreateCustTable hands the view
 * model's table list to CreateJsbqczdsxTable, which clears and rebuilds the grid on every call.
 * Consecutive entries that share a Bsdw value merge their first two cells into one tall cell.
 */
using FileVerification.Common;
using FileVerification.EnvironmentUtil;
using FileVerification.Model;
using FileVerification.WPF.ViewModel;
using FileVerification.WPFBase.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml.Linq;
using TXTextControl;
using HorizontalAlignment = System.Windows.HorizontalAlignment;

namespace FileVerification.WPF.Areas.RalvaDex
{
    /// <summary>
    /// Overrides the custom-table hook of ViewTool, while the grid itself is built by a static
    /// method.
    /// </summary>
    public class ViewTool_RalvaDex : ViewTool
    {


        public override void CreateCustTable(CustTableViewModel detailVm, XElement detailEvaElement, ProjectEditInfo prjEditInfo, Grid grid)
        {
            // Passes on only the grid and the view model's table list.
            CreateJsbqczdsxTable(grid, prjEditInfo, detailVm.ProjectTableList);

        }


        public static void CreateJsbqczdsxTable(Grid gridTb, ProjectEditInfo prjEditInfo, IList<ProjectTable> tables)
        {
            // BeginInit is closed by an EndInit on both exits, including the early return when no
            // table matches.
            gridTb.BeginInit();
            //构造界面
            gridTb.Children.Clear();
            gridTb.RowDefinitions.Clear();
            gridTb.ColumnDefinitions.Clear();
            // Takes the first table with this name; with none, the grid stays empty after the
            // clears above.
            var currentTable = tables.FirstOrDefault(p => p.Name == "");
            if (currentTable == null)
            {
                gridTb.EndInit();
                return;
            }

            //声明行列
            int rowIndex = 1;     //当前的列数
            int startRowIndex = 1;//从哪一行算起 起始序号 
            var primaryEvaTable = currentTable.TabRows;
            //当前id的评估表格信息
            int  primaryCount = primaryEvaTable.Count;
            //确定行 确定行
            TableHelper.InitRows(1, 60, gridTb);//第一行是评估项所在行
               
            // Adds one row per entry, since startRowIndex is 1, so data rows sit at grid rows 1
            // through primaryCount under the header row 0.
            TableHelper.InitRows(startRowIndex - 1 + primaryCount, gridTb);//确定后面的行
            //确定列
            Dictionary<string, string> columnDic = new Dictionary<string, string> {
                { "序号", "Xh" },{ "报送单位","Bsdw" },{ "检测项","Jcx" },{ "标准符合情况","Bzfhqk" }
            };

            //序号
            TableHelper.InitColumns(1, 50, gridTb, GridUnitType.Auto);
            // Until the data loop, rowIndex counts header columns, not rows: this header goes at
            // column rowIndex - 1, here 0.
            gridTb.Children.Add(TableHelper.CreateTextBlock("序号", 0, rowIndex - 1, 1, 1, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground));
            rowIndex++;
            //报送单位
            TableHelper.InitColumns(1, 80, gridTb);
            TableHelper.InitColumns(1, 250, gridTb);
            gridTb.Children.Add(TableHelper.CreateTextBlock("报送单位", 0, rowIndex - 1, 1, 1, HorizontalAlignment.Center, 1, 2, TableHelper.TabHaedBackground));
            rowIndex++;
            // Two columns were added for this header, so the counter moves two steps and the next
            // header lands at column 3.
            rowIndex++;

            //标准符合情况
            TableHelper.InitColumns(1, 400, gridTb);
            gridTb.Children.Add(TableHelper.CreateTextBlock("标准符合情况", 0, rowIndex - 1, 1, 1, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground));
            rowIndex++;

            //填充数据
            foreach (var itemRow in primaryEvaTable)
            {
                // Inside the loop rowIndex is again the column and startRowIndex the grid row, so
                // each entry's cells go at columns 0 to 3 in the dictionary's order, matching the
                // headers.
                rowIndex = 0;
                int columnIndex = 0;
                string textValue = string.Empty;//不确定就为空

                // Spans are worked out by unit value. The first entry of a run of one unit spans
                // itself plus the directly following entries with the same unit, and those entries
                // get -1 so no cell is drawn. For units A, A, B the spans are 2, -1, 1.
                int orderNumberRowSpan = 1;//先确定序号的列表位置
                if (startRowIndex <= primaryEvaTable.Count)
                {
                    int itemIndex = primaryEvaTable.IndexOf(itemRow);
                    // A unit entry that is null on both rows compares equal, so such neighbours
                    // merge as well.
                    if (itemIndex > 0 && primaryEvaTable.ElementAt(itemIndex - 1).TabRows["Bsdw"]?.Value == itemRow.TabRows["Bsdw"]?.Value)
                    {
                        orderNumberRowSpan = -1; //跳过已合并的行
                    }
                    else
                    {
                        // TakeWhile stops at the first differing unit, so only adjacent rows join;
                        // units A, B, A give spans 1, 1, 1.
                        orderNumberRowSpan = primaryEvaTable.Skip(itemIndex + 1).TakeWhile(x => x.TabRows["Bsdw"]?.Value == itemRow.TabRows["Bsdw"]?.Value).Count() + 1;
                    }
                }
                foreach (var column in columnDic)
                {
                    int rowSpan = 1;
                    var dbFieldName = column.Key;

                    // Only the Xh and Bsdw columns merge; Jcx and Bzfhqk keep a span of 1 on every
                    // row.
                    if (dbFieldName == "序号" || dbFieldName == "报送单位")
                    {
                        rowSpan = orderNumberRowSpan;
                    }

                    if (dbFieldName == "标准符合情况")
                    {
                        if (rowSpan > 0)
                        {
                            var tempJcxm = itemRow.TabRows[column.Value];
                            // Binds the text box to the Value property of the entry's Bzfhqk item,
                            // left-aligned.
                            gridTb.Children.Add(TableHelper.CreateTextBox(tempJcxm, nameof(tempJcxm.Value), startRowIndex, rowIndex, columnIndex, textValue, 0.5, 0.5, rowSpan, 1, true, null, 0, true, HorizontalAlignment.Left));


                        }
                    }
                    else
                    {
                        if (rowSpan > 0)
                        {
                            var temp = itemRow.TabRows[column.Value];
                            // Jcx is left-aligned, Xh and Bsdw centred.
                            gridTb.Children.Add(TableHelper.CreateTextBox(temp, nameof(temp.Value), startRowIndex, rowIndex, columnIndex, textValue, 0.5, 0.5, rowSpan, 1, false, null, 0, true, dbFieldName == "检测项" ? HorizontalAlignment.Left : HorizontalAlignment.Center));
                        }
                    }


                    // Advances even when a merged cell is skipped, so later cells keep their
                    // columns.
                    rowIndex++;
                }

                // Each entry gets its own grid row, even one whose first cells are covered by a
                // span from above.
                startRowIndex++;
            }
            // Closes the batch opened by BeginInit, then forces a layout pass so the new sizes are
            // known at once.
            gridTb.EndInit();
            gridTb.UpdateLayout();
        }
    }
}
