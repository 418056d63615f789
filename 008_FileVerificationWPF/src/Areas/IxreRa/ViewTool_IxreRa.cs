/*
 * Builds an editable WPF grid for a project table: it clears the target Grid, adds one header row
 * and one row per table row, and fills the cells with text boxes or checkboxes bound to each
 * cell's Value. The area's ViewTool override passes the grid and the view model's table list to
 * the static builder, which does all the work between BeginInit and EndInit. Rows that share a
 * CXJL value and the same XH prefix letter are merged into a single CXJL cell that spans the
 * group. Per-column input limits come from the edit info's ValidateList, matched by column Id.
 */
using FileVerification.Model;
using FileVerification.WPF.ViewModel;
using FileVerification.WPFBase.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml.Linq;
using System.Windows.Controls;
using System.Windows;
using FileVerification.Common;
using System.Windows.Media;

namespace FileVerification.WPF.Areas.IxreRa
{
    public class ViewTool_IxreRa : ViewTool
    {

        /// <summary>
        /// Ignores detailVm's other data and detailEvaElement; only the first table in
        /// ProjectTableList is drawn.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void CreateCustTable(CustTableViewModel detailVm, XElement detailEvaElement, ProjectEditInfo prjEditInfo, Grid grid)
        {
            CreateFwfwTable(grid, prjEditInfo, detailVm.ProjectTableList);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void CreateFwfwTable(Grid gridTb, ProjectEditInfo prjEditInfo, IList<ProjectTable> tables)
        {
            // BeginInit batches the rebuild, and the finally block pairs it with EndInit even on
            // the early return or an exception.
            gridTb.BeginInit();
            try
            {
            // Clearing children and definitions first lets the same grid be rebuilt repeatedly
            // without stacking old cells.
            gridTb.Children.Clear();
            gridTb.RowDefinitions.Clear();
            gridTb.ColumnDefinitions.Clear();
            var tabInfo = tables.FirstOrDefault();
            // With no table the grid stays empty and UpdateLayout is skipped, though EndInit still
            // runs.
            if (tabInfo == null) return;
            // tempRow is a column counter despite its name: it advances once per column and is
            // later passed to Grid.SetColumn. mRow is the data row, with row 0 kept for headers.
            int tempRow = 1;//从第2行开始
            int mRow = 1;//从第二行开始
            var gridRow = tabInfo.TabRows.Count;
            //初始化行列
            TableHelper.InitRows(1, 60, gridTb);
            // mRow - 1 + gridRow equals the number of table rows, so each table row gets one grid
            // row after the 60-unit header row.
            TableHelper.InitRows(mRow - 1 + gridRow, gridTb);
            foreach (var itemColumn in tabInfo.TabColumns)
            {
                if (string.IsNullOrEmpty(itemColumn.Width))
                {
                    TableHelper.InitColumns(1, 50, gridTb, GridUnitType.Auto);
                }
                else
                {
                    // Example: a Width of "100" gives a 115-pixel column, and an empty Width gives
                    // an Auto column instead.
                    TableHelper.InitColumns(1, Convert.ToDouble(itemColumn.Width) + 15, gridTb, GridUnitType.Pixel);
                }
                //表头赋值
                gridTb.Children.Add(TableHelper.CreateTextBlock(itemColumn.Name, 0, tempRow - 1, 1, 1, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground));
                tempRow++;
            }
            //表头
            TableHelper.InitColumns(1, 130, gridTb, GridUnitType.Pixel);
            // Adds a trailing 130-pixel column with a blank header; each row's separator border is
            // placed in it.
            gridTb.Children.Add(TableHelper.CreateTextBlock("", 0, tempRow - 1, 1, 1, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground));
            foreach (var itemRow in tabInfo.TabRows)
            {
                tempRow = 0;
                int maxLength = 0;
                string InputValid = String.Empty;

                int count = 1; //行合并数量
                if (mRow <= tabInfo.TabRows.Count())
                {
                    // Each row must hold XH and CXJL cells. XH is read as a letter followed by an
                    // integer, so idx[0] and int.Parse(Substring(1)) need that shape.
                    var idx = itemRow.TabRows.FirstOrDefault(x => x.Value.Name == "XH").Value.Value;
                    // A row is covered by an earlier merged cell when another row with the same
                    // CXJL value and XH letter has a smaller XH number.
                    if (tabInfo.TabRows.Any(x => x.TabRows.FirstOrDefault(y => y.Value.Name == "CXJL").Value.Value == itemRow.TabRows.FirstOrDefault(z => z.Value.Name == "CXJL").Value.Value && x.TabRows.FirstOrDefault(z => z.Value.Name == "XH").Value.Value[0] == idx[0] && int.Parse(x.TabRows.FirstOrDefault(z => z.Value.Name == "XH").Value.Value.Substring(1)) < int.Parse(idx.Substring(1))))
                    {
                        count = -1;
                    }
                    else
                    {
                        // Otherwise this row starts its group, and the span is the number of later
                        // matching rows plus one. Example: A1, A2 and A3 sharing one CXJL value
                        // give A1 a span of 3 and A2 and A3 a value of -1; B1 with that value
                        // forms its own group.
                        count = tabInfo.TabRows.Count(x => x.TabRows.FirstOrDefault(y => y.Value.Name == "CXJL").Value.Value == itemRow.TabRows.FirstOrDefault(z => z.Value.Name == "CXJL").Value.Value && x.TabRows.FirstOrDefault(z => z.Value.Name == "XH").Value.Value[0] == idx[0] && int.Parse(x.TabRows.FirstOrDefault(z => z.Value.Name == "XH").Value.Value.Substring(1)) > int.Parse(idx.Substring(1)))+1;
                    }
                }
                foreach (var itemColumn in tabInfo.TabColumns)
                {
                    int cc = 1;
                    if (itemColumn.Name == "CXJL")
                    {
                        if (count == -1)
                        {
                            // No cell is created for a covered CXJL, but the column counter still
                            // advances so later columns stay in place.
                            tempRow++;
                            continue;
                        }
                        cc = count;
                    }
                    // Every column Id needs an entry in ValidateList, because validateInfo is
                    // dereferenced without a check.
                    var validateInfo = prjEditInfo.ValidateList.FirstOrDefault(a => a.Id == itemColumn.Id);
                    InputValid = validateInfo.InputValid;
                    maxLength = validateInfo.MaxLength.ToInt();
                    if (itemColumn.Name == "XH")
                    {
                        var validate = itemRow.TabRows[itemColumn.Id];
                        // XH and CXJL cells pass false in the flag argument, where the default
                        // text boxes pass true; cc is the merged span.
                        gridTb.Children.Add(TableHelper.CreateTextBox(validate, "Value",
                            mRow, tempRow, maxLength, InputValid, 0.5, 0.5, cc, 1, false, null, Convert.ToDouble(itemColumn.Width.ToDecimal()), true, HorizontalAlignment.Left));
                    }
                    else if (itemColumn.Name == "CXJL")
                    {
                        if (cc > 0)
                        {
                            var validate = itemRow.TabRows[itemColumn.Id];
                            gridTb.Children.Add(TableHelper.CreateTextBox(validate, "Value",
                                mRow, tempRow, maxLength, InputValid, 0.5, 0.5, cc, 1, false, null, Convert.ToDouble(itemColumn.Width.ToDecimal()), true, HorizontalAlignment.Left));
                        }

                    }
                    else if (itemColumn.Name == "SFBOLNTBKY")
                    {
                        // Both branches build the same checkbox bound to Value with the two listed
                        // codes.
                        if (itemRow.TabRows.FirstOrDefault(x => x.Value.Name == "SFBOLNTBKY").Value.Value == "1083")
                        {
                            var validate = itemRow.TabRows[itemColumn.Id];
                            gridTb.Children.Add(TableHelper.CreateCustCheckBox(new string[] { "1083", "1152" }, validate, "Value", mRow, tempRow, 0.5, 0.5, cc, 1, true, null));
                        }
                        else
                        {
                            var validate = itemRow.TabRows[itemColumn.Id];
                            gridTb.Children.Add(TableHelper.CreateCustCheckBox(new string[] { "1083", "1152" }, validate, "Value", mRow, tempRow, 0.5, 0.5, cc, 1, true, null));
                        }
                    }
                    else if (itemColumn.Name == "NDCSGS")
                    {
                        // The NDCSGS flag depends on the project-level "_jhdkgs" entry, which must
                        // exist. It is true when that entry holds the first year label and XH is
                        // in the first list, or holds the second label and XH is in the second
                        // list; otherwise it is false.
                        var test = prjEditInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == "_jhdkgs");
                        var val2222 = itemRow.TabRows.FirstOrDefault(x => x.Value.Name == "XH").Value.Value;
                        if (test.Value == "脱贫核验年度" && (val2222 == "5238" || val2222 == "5240" || val2222 == "5242" || val2222 == "5244" || val2222 == "5246"))
                        {
                            var validate = itemRow.TabRows[itemColumn.Id];
                            gridTb.Children.Add(TableHelper.CreateTextBox(validate, "Value",
                                mRow, tempRow, maxLength, InputValid, 0.5, 0.5, cc, 1, true, null, Convert.ToDouble(itemColumn.Width.ToDecimal()), true, HorizontalAlignment.Left));
                        }
                        else if (test.Value == "脱贫摘帽年度" && (val2222 == "5248" || val2222 == "5250" || val2222 == "5252" || val2222 == "5254" || val2222 == "5256" || val2222 == "5258" || val2222 == "5260"))
                        {
                            var validate = itemRow.TabRows[itemColumn.Id];
                            gridTb.Children.Add(TableHelper.CreateTextBox(validate, "Value",
                                mRow, tempRow, maxLength, InputValid, 0.5, 0.5, cc, 1, true, null, Convert.ToDouble(itemColumn.Width.ToDecimal()), true, HorizontalAlignment.Left));
                        }
                        else
                        {
                            var validate = itemRow.TabRows[itemColumn.Id];
                            gridTb.Children.Add(TableHelper.CreateTextBox(validate, "Value",
                                mRow, tempRow, maxLength, InputValid, 0.5, 0.5, cc, 1, false, null, Convert.ToDouble(itemColumn.Width.ToDecimal()), true, HorizontalAlignment.Left));
                        }
                    }
                    else
                    {
                        // All other columns get text boxes with the flag set to true.
                        var validate = itemRow.TabRows[itemColumn.Id];
                        gridTb.Children.Add(TableHelper.CreateTextBox(validate, "Value",
                            mRow, tempRow, maxLength, InputValid, 0.5, 0.5, cc, 1, true, null, Convert.ToDouble(itemColumn.Width.ToDecimal()), true, HorizontalAlignment.Left));
                    }
                    tempRow++;
                }

                //表格分割线
                var border = new Border()
                {
                    BorderBrush = new SolidColorBrush(Colors.Gray),
                    BorderThickness = new Thickness(0, 0, 0.5, 0.5)
                };
                // After the column loop tempRow equals the column count, so with 4 columns the
                // border lands in column 4, the trailing column. Its right and bottom edges draw
                // the row separator.
                Grid.SetRow(border, mRow);
                Grid.SetRowSpan(border, 1);
                Grid.SetColumn(border, tempRow);
                Grid.SetColumnSpan(border, 1);
                gridTb.Children.Add(border);
                mRow++;
            }
            }
            finally
            {
                gridTb.EndInit();
            }
            // Forces measure and arrange to run now, so the rebuilt grid has its sizes when the
            // method returns.
            gridTb.UpdateLayout();
        }
    }
}
