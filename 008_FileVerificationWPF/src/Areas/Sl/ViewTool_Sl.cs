using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModel;
using FileVerification.WPFBase.Core;

namespace FileVerification.WPF.Areas.Sl
{
  public class ViewTool_Sl:ViewTool
  {
    public override void CreateCustTable(CustTableViewModel detailVm, XElement detailEvaElement, ProjectEditInfo prjEditInfo, Grid grid)
    {
      CreateJsbqczdsxTable(grid, prjEditInfo, detailVm.ProjectTableList);
    }

    public static void CreateJsbqczdsxTable(Grid gridTb, ProjectEditInfo prjEditInfo, IList<ProjectTable> tables)
    {
      ThreadSafeObservableCollection<ProjectSpecializedRowInfo> primaryEvaTable;
      gridTb.BeginInit();
      gridTb.Children.Clear();
      gridTb.RowDefinitions.Clear();
      gridTb.ColumnDefinitions.Clear();
      var tableOne = tables.FirstOrDefault(p => p.Name == "基本建设程序评估登记表");
      if (tableOne == null)
      {
        // EndInit must pair with BeginInit even when the table is absent, leaving the grid empty.
        gridTb.EndInit();
        return;
      }
      int row = 1;
      int col = 1;
      primaryEvaTable = tableOne.TabRows;
      var nRows = primaryEvaTable.Count;
      TableHelper.InitRows(1, 60, gridTb);

      // Row 0 holds headers, so data row i goes to grid row i+1.
      TableHelper.InitRows(col - 1 + nRows, gridTb);
      Dictionary<string, string> headerText = new Dictionary<string, string>();
      headerText.Add("序号", "D7");
      headerText.Add("需要办理的手续", "E7");
      headerText.Add("办理情况", "F7");
      headerText.Add("是否取得相关审批意见及文件（是/否）", "H7");
      TableHelper.InitColumns(1, 50, gridTb, GridUnitType.Auto);
      gridTb.Children.Add(TableHelper.CreateTextBlock("序号", 0, col - 1, 1, 1, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground));
      col++;
      TableHelper.InitColumns(1, 80, gridTb, GridUnitType.Pixel);
      TableHelper.InitColumns(1, 250, gridTb, GridUnitType.Pixel);
      gridTb.Children.Add(TableHelper.CreateTextBlock("需要办理的手续", 0, col - 1, 1, 1, HorizontalAlignment.Center, 1, 2, TableHelper.TabHaedBackground));
      col++;
      // Advanced twice because the procedure header spans two columns (80 and 250 px), matching 序号
      // at 0, E7 at 1 and F7 at 2 in data rows.
      col++;
      TableHelper.InitColumns(1, 400, gridTb, GridUnitType.Pixel);
      gridTb.Children.Add(TableHelper.CreateTextBlock("是否取得相关审批意见及文件（是/否）", 0, col - 1, 1, 1, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground));
      col++;
      foreach (var item in primaryEvaTable)
      {
        var itemRow = item;
        col = 0;
        var depth = 0;
        string title = string.Empty;
        var rowSpan = 1;
        if (row <= primaryEvaTable.Count)
        {
          // A row whose E7 value matches the row just before it gets span -1, so its 序号 and 手续 cells are
          // skipped and covered by the first row's merged cells. Matching compares values with ==,
          // so two rows with null E7 count as the same procedure.
          if (row > 1 && primaryEvaTable.ElementAt(row - 2).TabRows["E7"]?.Value == itemRow.TabRows["E7"]?.Value)
            rowSpan = -1;
          else
          {
            // The first row of a procedure spans itself plus every directly following row with the same E7
            // value, e.g. three adjacent rows sharing E7 give span 3. A row with a different value ends
            // the merged cell.
            rowSpan = primaryEvaTable.Skip(row).TakeWhile(x => x.TabRows["E7"]?.Value == itemRow.TabRows["E7"]?.Value).Count() + 1;
          }
        }
        foreach (var kv in headerText)
        {
          var rcSpan = 1;
          switch (kv.Key)
          {
            case "序号":
            case "需要办理的手续":
              rcSpan = rowSpan;
              break;
          }
          if (kv.Key == "是否取得相关审批意见及文件（是/否）")
          {
            // Only the status cell is created with the final editable flag true; rcSpan is always
            // 1 here, so every row gets its own status box.
            if (rcSpan > 0)
            {
              var newRow = itemRow.TabRows[kv.Value];
              gridTb.Children.Add(TableHelper.CreateTextBox(newRow, CustTableViewModel.ItemKey, row, col, depth, title, 0.5, 0.5, rcSpan, 1, true, horizontalAlignment: HorizontalAlignment.Left));
            }
            // col advances even when a cell is skipped, so each key keeps its fixed column.
            col++;
            continue;
          }
          if (rcSpan > 0)
            gridTb.Children.Add(TableHelper.CreateTextBox(itemRow.TabRows[kv.Value], CustTableViewModel.ItemKey, row, col, depth, title, 0.5, 0.5, rcSpan, 1, false, horizontalAlignment: kv.Key == "办理情况" ? HorizontalAlignment.Left : HorizontalAlignment.Center));
          col++;
        }
        row++;
      }
      gridTb.EndInit();
      gridTb.UpdateLayout();
    }
  }

}
