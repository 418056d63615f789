/*
 * Builds a table of PrimaryEvaluateInfo rows inside a WPF Grid supplied by the caller: one header
 * row taken from a ProjectTable's columns, then one row per item with a numbered identity cell,
 * text boxes or blank cells, and a trailing column of +/- buttons when any row is enabled. Both
 * methods clear gridTb between BeginInit and EndInit, find the ProjectTable in
 * prjInfo.AllProjectTableList, size rows and columns through TableHelper, and place every cell by
 * explicit row and column index. Some named columns get a row span computed from the whole
 * collection, and a span of zero or less places no cell for that column in that row. The _PSFF
 * variant adds a solar or environment column spanned the same way and, when isSwb is set, uses the
 * table named community instead of the one referenced by the element's inforId attribute.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Xml.Linq;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPFBase.Core;

namespace FileVerification.WPF.Areas.KcSj
{
    public partial class BuildEvaluateGrid_KcSj : BuildEvaluateBuss
    {
        /// <summary>
        /// 生成专指标数据表格
        /// </summary>
        public void CreateKcZbPrimaryTable(System.Windows.Controls.Grid gridTb, XElement primaryEvaElement, ProjectEditInfo prjInfo,
             string addProjectSpecialized = null, string deleteProjectSpecialized = null, string routedEventHandler = null, ThreadSafeObservableCollection<PrimaryEvaluateInfo> primaryEvaTable = null)
        {

            // Nothing is drawn when either the row collection or the target grid is null, and
            // gridTb keeps whatever it already showed.
            if (primaryEvaTable == null || gridTb == null)
            {
                return;
            }
            gridTb.BeginInit();
            // Children and both definition collections are cleared, so each call rebuilds the
            // whole table from an empty layout.
            gridTb.Children.Clear();
            gridTb.RowDefinitions.Clear();
            gridTb.ColumnDefinitions.Clear();

            Border borders = new Border();
            borders.VerticalAlignment = VerticalAlignment.Top;
            // primaryEvaElement must carry an inforId attribute, because its Value is read
            // directly to match a ProjectTable Id.
            ProjectTable tableItem = prjInfo.AllProjectTableList.FirstOrDefault(p => p.Id == primaryEvaElement.Attribute("inforId").Value);
            if (tableItem == null)
            {
                // EndInit still closes the BeginInit above, and gridTb is left empty.
                gridTb.EndInit();
                return;
            }
            Grid grid_Project = new Grid();
            // col is 1-based while headers are written (placed at col - 1), so after the header
            // loop it equals the column count plus one.
            int col = 1;

            int y = 1;


            int xNumCount = primaryEvaTable.Count;

            // Row 0 is the 30-unit header row; since y starts at 1, y - 1 + xNumCount is the item
            // count, so 4 items give data rows 1 to 4.
            TableHelper.InitRows(1, 30, grid_Project);
            TableHelper.InitRows(y - 1 + xNumCount, grid_Project);





            foreach (var itemColumn in tableItem.TabColumns)
            {
                // A column with no width is Auto-sized; otherwise the width string must convert to
                // a double and 15 is added, so "120" becomes a 135-pixel column.
                if (string.IsNullOrEmpty(itemColumn.Width))
                {
                    TableHelper.InitColumns(1, 50, grid_Project, GridUnitType.Auto);
                }
                else
                {
                    TableHelper.InitColumns(1, Convert.ToDouble(itemColumn.Width) + 15, grid_Project, GridUnitType.Pixel);
                }
                grid_Project.Children.Add(TableHelper.CreateTextBlock(itemColumn.Name, 0, col - 1, 1, 1, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground));
                col++;
            }

            if (primaryEvaTable != null)
            {
                // The 100-wide action column and its blank header exist only if at least one row
                // is enabled; col - 1 here is the index just after the last data column.
                if (primaryEvaTable.Any(r => r.IsEnabled == true))
                {
                    TableHelper.InitColumns(1, 100, grid_Project);
                    var border = TableHelper.CreateTextBlock("", 0, col - 1, 1, 1, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground);
                    grid_Project.Children.Add(border);
                }
            }

            int columnNum_Jscb = 1;
            Dictionary<string, string> ld_Dic = new Dictionary<string, string>();

            // Every editable column whose name reaches the ld_Dic lookup below must be a key here,
            // or the indexer throws KeyNotFoundException.
            ld_Dic.Add("材料情况", "L22");

            ld_Dic.Add("勘测外部条件", "L61");
            ld_Dic.Add("市政道路接入口（m）", "N63");

            ld_Dic.Add("勘测现场踏勘", "N22");
            ld_Dic.Add("工程成果验收情况", "J22");
            // Rows are drawn in collection order, and y serves both as the grid row and as the
            // displayed sequence number.
            foreach (PrimaryEvaluateInfo itemRow in primaryEvaTable)
            {
                // col restarts at 0, so each data cell lands at the same index as its header;
                // colspan 0 and the empty upper are passed unchanged to CreateTextBox.
                col = 0;
                int colspan = 0;

                string upper = string.Empty;
                int rowspan = 1;
                int lower = 1;
                // Inside this loop y only runs from 1 to Count, so the span rules below are
                // evaluated for every row.
                if (y <= primaryEvaTable.Count)
                {
                    // If any row has no Upper value, each row gets its own cell for the "勘测外部条件"
                    // column. Otherwise the first row gets one cell spanning all data rows and later
                    // rows add none. For example, 3 rows that all have Upper give a span of 3.
                    if (primaryEvaTable.Any(n => n.Upper == null))
                    {
                        rowspan = 1;
                    }
                    else
                    {
                        rowspan = y == 1 ? primaryEvaTable.Count : -1;
                    }

                    // Uses Lower: -1 if any row has no Lower value, otherwise the rows plus one,
                    // and drives the "市政道路接入口（m）" column.
                    if (primaryEvaTable.Any(n => n.Lower == null))
                    {
                        // A negative lower fails the span > 0 checks below, so no text box is
                        // placed in the 市政道路接入口（m） column for any row.
                        lower = -1;
                    }
                    else
                    {
                        // Since no Lower is null here, the count equals Count and every row asks
                        // for a span of Count + 1; with 3 rows, rows 1, 2 and 3 each get span 4.
                        lower = primaryEvaTable.Count(n => n.Lower != null) + 1;
                    }
                }



                foreach (ProjectSpecializedInfo itemColumn in tableItem.TabColumns)
                {
                    // The validate entry is matched by the column's Id, and its Type decides
                    // between a text box and a blank block.
                    var itemValidateInfo = prjInfo.ValidateList.FirstOrDefault(v => v.Id == itemColumn.Id);

                    if (itemColumn.Identity == true)
                    {
                        if (rowspan > 0)
                        {
                            columnNum_Jscb++;
                        }

                        // Identity columns show the 1-based row number y instead of data.
                        grid_Project.Children.Add(TableHelper.CreateTextBlock(y.ToString(), y, col, 0.5, 0.5, HorizontalAlignment.Center, 1, 1));
                    }
                    else
                    {
                        // An empty Type or the date-time field type gets a text box; any other
                        // type gets an empty TextBlock.
                        if (string.IsNullOrEmpty(itemValidateInfo.Type) || itemValidateInfo.Type == FileVerification.Common.Entities.Constants.DateTimeFieldType)
                        {
                            int span = 1;
                            // Finds the span rule by the column's name.
                            if (itemColumn.Name == "勘测外部条件")
                            {
                                span = rowspan;
                            }
                            else if (itemColumn.Name == "市政道路接入口（m）")
                            {
                                span = lower;
                            }
                            // Both branches end up passing the row's IsEnabled value: false here,
                            // and a literal true in the enabled branch.
                            if (itemRow.IsEnabled == false)
                            {
                                // A span of 0 or less places nothing in this column for this row;
                                // for 勘测外部条件 that position then lies under the first row's spanned
                                // cell.
                                if (span > 0)
                                {
                                    grid_Project.Children.Add(TableHelper.CreateTextBox(itemRow, ld_Dic[itemColumn.Name], y, col, colspan, upper, 0.5, 0.5, span, 1, itemRow.IsEnabled, null, Convert.ToDouble(itemColumn.Width.ToDecimal()), true, HorizontalAlignment.Left));
                                }
                            }
                            else
                            {
                                if (span > 0)
                                {
                                    grid_Project.Children.Add(TableHelper.CreateTextBox(itemRow, ld_Dic[itemColumn.Name], y, col, colspan, upper, 0.5, 0.5, span, 1, true, null, Convert.ToDouble(itemColumn.Width.ToDecimal()), true, HorizontalAlignment.Left));
                                }
                            }

                        }
                        else
                        {
                            grid_Project.Children.Add(TableHelper.CreateTextBlock("", y, col, 0.5, 0.5, HorizontalAlignment.Center, 1, 1));
                        }
                    }
                    // col advances for every column, even one that placed nothing, so later cells
                    // stay under their headers.
                    col++;
                }



                Dictionary<string, string> tag = new Dictionary<string, string>();
                tag.Add("PrimaryEvaluateInfoId", tableItem.Id);
                // Only enabled rows get the button panel; a disabled row puts an empty block in
                // the action column instead.
                if (itemRow.IsEnabled)
                {
                    Border border = new Border() { BorderBrush = new SolidColorBrush(Colors.Gray), BorderThickness = new Thickness(0, 0, 0.5, 0.5) };
                    // g_RowData wraps the current row and is handed to both buttons along with the
                    // handler names passed in.
                    RowEditData<PrimaryEvaluateInfo> g_RowData = new RowEditData<PrimaryEvaluateInfo>();
                    g_RowData.CurrentRowData = itemRow;
                    StackPanel panel = new StackPanel();
                    Button b = TableHelper.CreateButton("+", 40, addProjectSpecialized, g_RowData);
                    b.Margin = new Thickness(0, 0, 10, 0);
                    // The "+" button joins the panel only on the last row, where y equals Count;
                    // every enabled row gets a "-" button.
                    if (y == primaryEvaTable.Count)
                    {
                        panel.Children.Add(b);
                    }
                    // b is reused for "-", so the "+" instance created above is dropped unless it
                    // was added on the last row.
                    b = TableHelper.CreateButton("-", 40, deleteProjectSpecialized, g_RowData);



                    panel.Children.Add(b);
                    panel.Orientation = Orientation.Horizontal;
                    panel.HorizontalAlignment = HorizontalAlignment.Center;
                    panel.VerticalAlignment = VerticalAlignment.Center;
                    border.Child = panel;

                    // After the column loop col equals the data column count, which is the index
                    // of the action column defined earlier.
                    Grid.SetRow(border, y);
                    Grid.SetRowSpan(border, 1);
                    Grid.SetColumn(border, col);
                    Grid.SetColumnSpan(border, 1);
                    grid_Project.Children.Add(border);
                }
                else
                {
                    grid_Project.Children.Add(TableHelper.CreateTextBlock("", y, col, 0.5, 0.5, HorizontalAlignment.Center, 1, 1));

                }

                y++;
            }

            if (grid_Project == null)
            {
                return;
            }

            // The finished table goes into a top-aligned Border, which becomes gridTb's only child
            // because gridTb was cleared at the start.
            borders.Child = grid_Project;
            gridTb.Children.Add(borders);

            gridTb.EndInit();
        }

        /// <summary>
        /// 生成专指标数据表格
        /// </summary>
        public void CreateKcZbPrimaryTable_PSFF(System.Windows.Controls.Grid gridTb, XElement primaryEvaElement, ProjectEditInfo prjInfo,
             string addProjectSpecialized = null, string deleteProjectSpecialized = null, string routedEventHandler = null, ThreadSafeObservableCollection<PrimaryEvaluateInfo> primaryEvaTable = null,bool isSwb=false)
        {

            // Same guard as CreateKcZbPrimaryTable: a null collection or grid leaves gridTb
            // unchanged.
            if (primaryEvaTable == null || gridTb == null)
            {
                return;
            }
            gridTb.BeginInit();
            gridTb.Children.Clear();
            gridTb.RowDefinitions.Clear();
            gridTb.ColumnDefinitions.Clear();

            Border borders = new Border();
            borders.VerticalAlignment = VerticalAlignment.Top;
            // With isSwb set, the table is found by Name "community" and primaryEvaElement is not
            // read here; otherwise the element needs an inforId attribute.
            ProjectTable tableItem = isSwb? prjInfo.AllProjectTableList.FirstOrDefault(p => p.Name == "community"): prjInfo.AllProjectTableList.FirstOrDefault(p => p.Id == primaryEvaElement.Attribute("inforId").Value);
            if (tableItem == null)
            {
                // EndInit closes the BeginInit even when no table matches.
                gridTb.EndInit();
                return;
            }
            Grid grid_Project = new Grid();
            int col = 1;

            int y = 1;


            int xNumCount = primaryEvaTable.Count;

            // As above, one 30-unit header row plus one row per item.
            TableHelper.InitRows(1, 30, grid_Project);
            TableHelper.InitRows(y - 1 + xNumCount, grid_Project);





            foreach (var itemColumn in tableItem.TabColumns)
            {
                if (string.IsNullOrEmpty(itemColumn.Width))
                {
                    TableHelper.InitColumns(1, 50, grid_Project, GridUnitType.Auto);
                }
                else
                {
                    // A non-empty width must convert to a double; 15 is added to it.
                    TableHelper.InitColumns(1, Convert.ToDouble(itemColumn.Width) + 15, grid_Project, GridUnitType.Pixel);
                }
                grid_Project.Children.Add(TableHelper.CreateTextBlock(itemColumn.Name, 0, col - 1, 1, 1, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground));
                col++;
            }

            if (primaryEvaTable != null)
            {
                // The action column exists only when at least one row is enabled.
                if (primaryEvaTable.Any(r => r.IsEnabled == true))
                {
                    TableHelper.InitColumns(1, 100, grid_Project);
                    var border = TableHelper.CreateTextBlock("", 0, col - 1, 1, 1, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground);
                    grid_Project.Children.Add(border);
                }
            }

            int columnNum_Jscb = 1;
            // Maps each column name to the key passed to CreateTextBox.
            Dictionary<string, string> ld_Dic = new Dictionary<string, string>();

            ld_Dic.Add("材料情况", "L22");
            ld_Dic.Add("勘测外部条件", "L61");
            // Only one of the two names is registered under M61 for a given call, chosen by isSwb.
            string column_wbtj = isSwb ? "社区活动中心太阳能光伏发电(kw)" : "环境保护";

            ld_Dic.Add(column_wbtj, "M61");
            ld_Dic.Add("市政道路接入口（m）", "N63");

            ld_Dic.Add("勘测现场踏勘", "N22");
            ld_Dic.Add("工程成果验收情况", "J22");
            foreach (PrimaryEvaluateInfo itemRow in primaryEvaTable)
            {
                // col restarts at 0 so data cells align with headers written at col - 1.
                col = 0;
                int colspan = 0;

                string upper = string.Empty;
                int rowspan = 1;
                int lower = 1;
                int swb = 1;
                if (y <= primaryEvaTable.Count)
                {
                    if (primaryEvaTable.Any(n => n.Upper == null))
                    {
                        // Unlike CreateKcZbPrimaryTable, a missing Upper on any row gives -1, so
                        // the 勘测外部条件 column gets no text box in any row.
                        rowspan = -1;
                    }
                    else
                    {
                        // With every Upper set the count equals Count, so each row requests span
                        // Count + 1; 2 rows give span 3 on both.
                        rowspan = primaryEvaTable.Count(n => n.Upper != null) + 1;
                    }

                    if (primaryEvaTable.Any(n => n.Lower == null))
                    {
                        // A missing Lower on any row leaves the 市政道路接入口（m） column without text
                        // boxes.
                        lower = -1;
                    }
                    else
                    {
                        lower = primaryEvaTable.Count(n => n.Lower != null) + 1;
                    }
                    // If any row has no Swb value, each row gets its own cell in the solar or
                    // environmental column. Otherwise the first row gets one cell spanning all data
                    // rows. For example, 2 rows that both have Swb give a span of 2.
                    if (primaryEvaTable.Any(n => n.Swb == null))
                    {
                        // A swb of 1 gives every row its own cell in that column.
                        swb = 1;
                    }
                    else
                    {
                        swb = y == 1 ? primaryEvaTable.Count : -1;
                    }
                }



                foreach (ProjectSpecializedInfo itemColumn in tableItem.TabColumns)
                {
                    // The validate entry is looked up by column Id, and its Type selects a text
                    // box or a blank block.
                    var itemValidateInfo = prjInfo.ValidateList.FirstOrDefault(v => v.Id == itemColumn.Id);

                    if (itemColumn.Identity == true)
                    {
                        if (rowspan > 0)
                        {
                            columnNum_Jscb++;
                        }

                        // Identity cells show the row number y.
                        grid_Project.Children.Add(TableHelper.CreateTextBlock(y.ToString(), y, col, 0.5, 0.5, HorizontalAlignment.Center, 1, 1));
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(itemValidateInfo.Type) || itemValidateInfo.Type == FileVerification.Common.Entities.Constants.DateTimeFieldType)
                        {
                            int span = 1;
                            // Finds the span rule by the column's name.
                            if (itemColumn.Name == "勘测外部条件")
                            {
                                span = rowspan;
                            }else if (itemColumn.Name == "社区活动中心太阳能光伏发电(kw)" || itemColumn.Name == "环境保护")
                            {
                                span = swb;
                            }
                            else if (itemColumn.Name == "市政道路接入口（m）")
                            {
                                span = lower;
                            }
                            if (itemRow.IsEnabled == false)
                            {
                                // A span of 0 or less places nothing here, leaving the position to
                                // a cell spanned from the first row or empty.
                                if (span > 0)
                                {
                                    grid_Project.Children.Add(TableHelper.CreateTextBox(itemRow, ld_Dic[itemColumn.Name], y, col, colspan, upper, 0.5, 0.5, span, 1, itemRow.IsEnabled, null, Convert.ToDouble(itemColumn.Width.ToDecimal()), true, HorizontalAlignment.Left));
                                }
                            }
                            else
                            {
                                if (span > 0)
                                {
                                    grid_Project.Children.Add(TableHelper.CreateTextBox(itemRow, ld_Dic[itemColumn.Name], y, col, colspan, upper, 0.5, 0.5, span, 1, true, null, Convert.ToDouble(itemColumn.Width.ToDecimal()), true, HorizontalAlignment.Left));
                                }
                            }

                        }
                        else
                        {
                            grid_Project.Children.Add(TableHelper.CreateTextBlock("", y, col, 0.5, 0.5, HorizontalAlignment.Center, 1, 1));
                        }
                    }
                    // col advances for every column so later cells keep their header positions.
                    col++;
                }



                Dictionary<string, string> tag = new Dictionary<string, string>();
                tag.Add("PrimaryEvaluateInfoId", tableItem.Id);
                // Enabled rows get the +/- panel; others get an empty block in the action column.
                if (itemRow.IsEnabled)
                {
                    Border border = new Border() { BorderBrush = new SolidColorBrush(Colors.Gray), BorderThickness = new Thickness(0, 0, 0.5, 0.5) };
                    RowEditData<PrimaryEvaluateInfo> g_RowData = new RowEditData<PrimaryEvaluateInfo>();
                    g_RowData.CurrentRowData = itemRow;
                    StackPanel panel = new StackPanel();
                    Button b = TableHelper.CreateButton("+", 40, addProjectSpecialized, g_RowData);
                    b.Margin = new Thickness(0, 0, 10, 0);
                    // "+" is added only on the last row; "-" is added on every enabled row.
                    if (y == primaryEvaTable.Count)
                    {
                        panel.Children.Add(b);
                    }
                    b = TableHelper.CreateButton("-", 40, deleteProjectSpecialized, g_RowData);



                    panel.Children.Add(b);
                    panel.Orientation = Orientation.Horizontal;
                    panel.HorizontalAlignment = HorizontalAlignment.Center;
                    panel.VerticalAlignment = VerticalAlignment.Center;
                    border.Child = panel;

                    // col now equals the data column count, the index of the action column.
                    Grid.SetRow(border, y);
                    Grid.SetRowSpan(border, 1);
                    Grid.SetColumn(border, col);
                    Grid.SetColumnSpan(border, 1);
                    grid_Project.Children.Add(border);
                }
                else
                {
                    grid_Project.Children.Add(TableHelper.CreateTextBlock("", y, col, 0.5, 0.5, HorizontalAlignment.Center, 1, 1));

                }

                y++;
            }

            if (grid_Project == null)
            {
                return;
            }

            // The table goes into a top-aligned Border that becomes gridTb's only child before
            // EndInit ends the batch.
            borders.Child = grid_Project;
            gridTb.Children.Add(borders);

            gridTb.EndInit();
        }
    }
}
