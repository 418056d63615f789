/*
 * Draws the "构件区域" table from the view model into a WPF Grid. The grid is cleared and refilled
 * with a header row, then one row of text boxes per table row, then a final column holding
 * Add/Delete buttons. CreateCustTable is the override that hands the grid and the table list to
 * this builder. All changes sit between BeginInit and EndInit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using FileVerification.Fenreno.Properties;
using FileVerification.Common;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using FileVerification.WPF.ViewModel;
using System.Xml.XPath;
using FileVerification.Model;
using FileVerification.EnvironmentUtil;
using System.Windows.Markup;
using FileVerification.WPFBase.Core;

namespace FileVerification.WPF.Areas.Sj
{
    public class ViewTool_Sj : ViewTool
    {


        public override void CreateCustTable(CustTableViewModel detailVm, XElement detailEvaElement, ProjectEditInfo prjEditInfo, Grid grid)
        {
            CreateBimYyxqdTable(grid, prjEditInfo, detailVm.ProjectTableList);
        }



        /// <summary>
        /// 构件区域
        /// </summary>
        /// <param name="gridTb"></param>
        /// <param name="prjEditInfo"></param>
        /// <param name="tables"></param>
        public static void CreateBimYyxqdTable(Grid gridTb, ProjectEditInfo prjEditInfo, IList<ProjectTable> tables)
        {
            gridTb.BeginInit();
            gridTb.Children.Clear();
            gridTb.RowDefinitions.Clear();
            gridTb.ColumnDefinitions.Clear();
            // If no table has this Code, the grid is left empty. EndInit is still called before
            // returning, to match the BeginInit above.
            var table = tables.FirstOrDefault(p => p.Code == "构件区域");
            if (table == null)
            {
                gridTb.EndInit();
                return;
            }
            // Row 0 is the header, so data rows start at 1. Header cells use colIdx - 1 and
            // therefore land in columns 0 to n-1.
            int colIdx = 1, rowIdx = 1;
            var rCount = table.TabRows.Count;
            TableHelper.InitRows(1, 60.0, gridTb);
            // rowIdx - 1 + rCount is simply rCount, giving one grid row per table row below the
            // 60-pixel header.
            TableHelper.InitRows(rowIdx - 1 + rCount, gridTb);

            foreach (var item in table.TabColumns)
            {
                // A column with no Width gets an Auto-sized column. Otherwise the column is Width
                // plus 15 pixels, so "100" gives 115. Width must parse as a number.
                if (string.IsNullOrEmpty(item.Width))
                {
                    TableHelper.InitColumns(1, 50.0, gridTb, GridUnitType.Auto);
                }
                else
                {
                    TableHelper.InitColumns(1, Convert.ToDouble(item.Width) + 15.0, gridTb, GridUnitType.Pixel);
                }
                gridTb.Children.Add(TableHelper.CreateTextBlock(item.Name, 0, colIdx - 1, 1, 1, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground));
                colIdx++;
            }

            // An extra 130-pixel column with a blank header holds each row's buttons.
            TableHelper.InitColumns(1, 130.0, gridTb, GridUnitType.Pixel);
            gridTb.Children.Add(TableHelper.CreateTextBlock("", 0, colIdx - 1, 1, 1, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground));
            int count = 0;
            foreach (var itemRow in table.TabRows)
            {
                // The cell keyed "1" must exist in every row. Rows whose value equals the fixed
                // marker string are read-only and always get a button panel.
                bool judge = itemRow.TabRows["1"].Value == "\u6807\u51c6\u503c";
                colIdx = 0;
                int length = 0;
                string InputValid = string.Empty;
                count++;
                foreach (var itemColumn in table.TabColumns)
                {
                    // Every column Id is expected to have an entry in ValidateList, since its
                    // InputValid and MaxLength are read straight away.
                    var validate = prjEditInfo.ValidateList.FirstOrDefault(a => a.Id == itemColumn.Id);
                    InputValid = validate.InputValid;
                    length = Helper.ToInt(validate.MaxLength);
                    int colSpan = 1;
                    if (colSpan > 0)
                    {
                        // Cells in the "构件区域" column, and every cell of a marker row, are
                        // read-only.
                        bool isread = itemColumn.Name == "构件区域" || judge;
                        var rcholde = itemRow.TabRows[itemColumn.Id];
                        gridTb.Children.Add(TableHelper.CreateTextBox(rcholde, table.Id, rowIdx, colIdx, length, InputValid, 0.5, 0.5, colSpan, 1, isread, null, 0.0, true, HorizontalAlignment.Left));
                    }
                    colIdx++;
                }
                Border inner_border = new Border
                {
                    BorderBrush = new SolidColorBrush(Colors.Gray),
                    BorderThickness = new Thickness(0, 0, 0.5, 0.5)
                };

                // Only marker rows and the last row get buttons. All other rows get an empty
                // bordered cell, which still draws the grid lines.
                if (judge || count == table.TabRows.Count)
                {
                    StackPanel stackPanel = new StackPanel();
                    Button btxz = TableHelper.CreateButton("新增", 40, "AddRow", table.Id);
                    btxz.Margin = new Thickness(0, 0, 10, 0);
                    // rowIdx starts at 1, so this is true only for the last row. With 3 rows, the
                    // third row has rowIdx 3 and gets "新增".
                    if (rowIdx == table.TabRows.Count)
                    {
                        stackPanel.Children.Add(btxz);
                    }
                    Dictionary<string, string> dic = new Dictionary<string, string>();
                    // The Delete command receives JSON holding the table Id under "rowIndexs" and
                    // this row's RowId under "trid".
                    dic.Add("rowIndexs", table.Id);
                    dic.Add("trid", itemRow.RowId);
                    btxz = TableHelper.CreateButton("删除", 40, "DeleteRow", JsonHelper.Serialize(dic));
                    stackPanel.Children.Add(btxz);
                    stackPanel.Orientation = Orientation.Horizontal;
                    stackPanel.HorizontalAlignment = HorizontalAlignment.Center;
                    stackPanel.VerticalAlignment = VerticalAlignment.Center;
                    inner_border.Child = stackPanel;
                }

                Grid.SetRow(inner_border, rowIdx);
                Grid.SetRowSpan(inner_border, 1);
                // After the column loop, colIdx equals the number of data columns, which is the
                // index of the button column.
                Grid.SetColumn(inner_border, colIdx);
                Grid.SetColumnSpan(inner_border, 1);
                gridTb.Children.Add(inner_border);

                rowIdx++;
            }
            gridTb.EndInit();
            gridTb.UpdateLayout();

        }

    }
}
