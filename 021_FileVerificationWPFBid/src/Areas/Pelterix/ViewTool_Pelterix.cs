/*
 * Builds a WPF Grid editor for one named project table: a header row of column names, then one row
 * per table row with a running number, editable cells and per-row buttons. CreateCustTable is the
 * override entry point and hands the grid, the edit info and the view model's table list to
 * CreateTbhflTablee, which clears the grid and rebuilds it from scratch on each call. Text boxes
 * bind two-way to model objects, so typed text goes straight into row cells or, for 管理目标值 in five
 * target categories, into entries of AllProjectNumberList. Buttons come from CreateButton, which
 * stores an action name plus an argument in CommandParameter and, on click, has Caliburn.Micro
 * invoke that action on the button's DataContext.
 */
using FileVerification.Business;
using FileVerification.Common;
using FileVerification.WPFBase.Core;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.Animation;

using Caliburn.Micro;
using FileVerification.WPF.Bid.ViewModel;
using FileVerification.Model;
using ClientDLL;
using Microsoft.Win32;
using log4net;
using FileVerification.EnvironmentUtil;
using System.Runtime.CompilerServices;
using System.Collections;
using FileVerification.WPFBase.CustomControls;

namespace FileVerification.WPF.Bid.Areas.Pelterix
{
    /// <summary>
    /// Subclass of ViewTool whose CreateCustTable override renders the custom table; the other
    /// members here are static and need no instance.
    /// </summary>
    public class ViewTool_Pelterix : ViewTool
    {
        /// <summary>
        /// Border brush for every action cell built in CreateTbhflTablee; as a public static field,
        /// one brush object is shared by all grids, and a reassignment affects every later rebuild.
        /// </summary>
        public static Brush TabBorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#CCCCCC"));

        /// <summary>
        /// Rebuilds the given grid from the view model's ProjectTableList; whatever the grid held
        /// before is discarded by CreateTbhflTablee.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void CreateCustTable(CustTableViewModel detailVm, XElement detailEvaElement, ProjectEditInfo prjEditInfo, Grid grid)
        {
            CreateTbhflTablee(grid, prjEditInfo, detailVm.ProjectTableList);
        }

        /// <summary>
        /// Rebuilds gridTb for the table named 设备及安装工程施工组织专业要求描述及特点. Grid row 0 is the header and
        /// grid row r (from 1) is data row r, so the counter rows also serves as the 1-based row
        /// number used for field keys and button states. Columns 0 to n-1 hold the table's n
        /// columns and column n holds the buttons. Each column listed in mgrVisions needs a
        /// matching entry in prjEditInfo.ValidateList, and a non-empty column Width must be
        /// numeric.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void CreateTbhflTablee(Grid gridTb, ProjectEditInfo prjEditInfo, IList<ProjectTable> tables)
        {
            // BeginInit batches the changes made while children are added; EndInit closes the
            // batch after a full build.
            gridTb.BeginInit();
            // Clearing children, rows and columns lets the method run again on the same grid
            // without stacking a second table on top of the first.
            gridTb.Children.Clear();
            gridTb.RowDefinitions.Clear();
            gridTb.ColumnDefinitions.Clear();

            // Tables are matched by exact Name; when several share it, FirstOrDefault takes the
            // first.
            ProjectTable tbThzx = tables.FirstOrDefault(p => p.Name == "设备及安装工程施工组织专业要求描述及特点");
            // Without that table the method stops here, and the grid stays as cleared above.
            if (tbThzx == null)
            {
                return;
            }

            // cols starts at 1 because the header loop places each header at cols-1; rows starts
            // at 1 because grid row 0 is the header.
            int cols = 1;
            int rows = 1;
            var count = tbThzx.TabRows.Count;
            // The first call is for the single header row and is passed 50; the second asks for
            // rows-1+count more rows, which equals count while rows is 1, so a table with 4 rows
            // asks for 4 data rows under the header.
            TableHelper.InitRows(rows, 50, gridTb);
            TableHelper.InitRows(rows - 1 + count, gridTb);
            //添加列头
            foreach (var column in tbThzx.TabColumns)
            {
                // A column without a Width gets an Auto column (passed 50); otherwise a pixel
                // column 15 wider than declared, e.g. Width "200" gives 215 pixels.
                if (string.IsNullOrEmpty(column.Width))
                {
                    TableHelper.InitColumns(1, 50, gridTb, GridUnitType.Auto);
                }
                else
                {
                    TableHelper.InitColumns(1, Convert.ToDouble(column.Width) + 15, gridTb, GridUnitType.Pixel);
                }
                // Each header text goes to row 0 at column cols-1, so the first table column lands
                // in grid column 0.
                var tb23 = TableHelper.CreateTextBlock(column.Name, 0, cols - 1, 1, 1, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground);
                gridTb.Children.Add(tb23);
                cols++;
            }
            //操作按钮列
            TableHelper.InitColumns(1, 120, gridTb, GridUnitType.Pixel);
            // With n table columns, cols is n+1 after the loop, so this blank header lands in
            // column n, the 120-pixel button column.
            Border border = TableHelper.CreateTextBlock("", 0, cols - 1, 1, 1, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground);
            gridTb.Children.Add(border);



            // Running number shown in the Identity column; every row walks the same columns, so it
            // matches the data row number, e.g. 3 on the third row.
            int index = 1;
            // Decides whether a row gets Delete, Up and Down buttons; any of the five
            // fixed-category blocks below clears it.
            bool isnotLastIndex = true;
            // Names of columns that get a data cell; List.Contains compares them exactly.
            List<string> mgrVisions = new List<string>();
            mgrVisions.Add("管理目标描述");
            mgrVisions.Add("创建");
            mgrVisions.Add("施工重点");
            mgrVisions.Add("管理目标值");
            mgrVisions.Add("操作");//操作
                                 //数据
            foreach (var item in tbThzx.TabRows)
            {
                // Reset per row so one row's fixed category does not hide the buttons of the next.
                isnotLastIndex = true;
                // Data cells index columns from 0, whereas the header loop counted from 1 and
                // placed at cols-1; both put column k in the same grid column.
                cols = 0;
                int columnWidth = 0;
                // RowValidRegex and columnWidth are reloaded from ValidateList for each listed
                // column before its cell is built, so they always belong to the current column.
                string RowValidRegex = string.Empty;

                foreach (var column in tbThzx.TabColumns)
                {
                    var itemColumn = column;

                    // Only columns named in `mgrVisions` get a data cell. Other columns still
                    // advance `cols` and are left blank, so the data cells line up with the
                    // headers drawn above for every column.
                    if (mgrVisions.Contains(itemColumn.Name))
                    {
                        // Validation settings are found by column Id; InputValid is read with no
                        // null check, so every listed column must have an entry here.
                        var tabInputCols = prjEditInfo.ValidateList.FirstOrDefault(a => a.Id == itemColumn.Id);
                        RowValidRegex = tabInputCols.InputValid;
                        // MaxLength becomes the byte limit for the text boxes; a result of 0
                        // leaves MaxByteLength unset in the fixed-category blocks.
                        columnWidth = Helper.ToInt(tabInputCols.MaxLength);
                        // Identity columns show the running number as plain text instead of a
                        // stored value and are not editable.
                        if(itemColumn.Identity)
                        {
                            var tb = TableHelper.CreateTextBlock((index).ToString(), rows, cols, 1, 1, HorizontalAlignment.Center, 1, 1, null);
                            gridTb.Children.Add(tb);
                            index++;
                        }
                        else
                        {
                            // This and the next four blocks each handle 管理目标值 for one value of the
                            // row's 目标类别 cell; they differ only in the category, an extra trailing
                            // note for 安全生产目标 and a 300-pixel prefix for 其他目标. A matching block
                            // builds its own cell and uses continue, which skips the shared cols++
                            // further down, so it advances cols itself.
                            if (itemColumn.Name == "管理目标值")
                            {
                                // The ?. operator turns a null cell into a null comparison, which
                                // matches no category, so the row falls through to the ordinary
                                // text box.
                                if (item.TabRows["目标类别"]?.Value == "总体质量目标")
                                {
                                    // Rows of a fixed category keep an Add button on the last row
                                    // but never get Delete, Up or Down.
                                    isnotLastIndex = false;
                                    // Only the right and bottom edges are drawn, so neighbouring
                                    // cells share one line instead of doubling it.
                                    var bd = new Border() { BorderBrush = new SolidColorBrush(Colors.Gray) { }, BorderThickness = new Thickness(0, 0, 0.5, 0.5) };
                                    var sp = new StackPanel();
                                    // Read-only prefix text shown left of the editable box, capped
                                    // at 180 pixels wide.
                                    var fieldTextBox = new FieldTextBox
                                    {
                                        Background = new SolidColorBrush(Colors.Transparent),
                                        IsReadOnly = true,
                                        Margin = new Thickness(0),
                                        BorderThickness = new Thickness(0, 0, 0, 0),
                                        HorizontalAlignment = HorizontalAlignment.Left,
                                        VerticalAlignment = VerticalAlignment.Center,
                                        TextWrapping = TextWrapping.Wrap,
                                        MaxWidth = 180,
                                        Text = "依据联合体内分工和协作执行。"
                                    };
                                    sp.Children.Add(fieldTextBox);
                                    // The value comes not from the row's cell but from an
                                    // AllProjectNumberList entry keyed by grid row and column
                                    // name, e.g. 评分详情2:管理目标值 on data row 2; the key follows the
                                    // row's position, so moving a row changes which entry it binds
                                    // to.
                                    var prjZhuanyeListtInfo = prjEditInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == $"评分详情{rows}:{itemColumn.Name}");
                                    FieldTextBox fieldTextBox1 = new FieldTextBox();
                                    fieldTextBox1.HorizontalAlignment = HorizontalAlignment.Stretch;
                                    fieldTextBox1.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Left;
                                    fieldTextBox1.VerticalAlignment = VerticalAlignment.Center;
                                    fieldTextBox1.VerticalContentAlignment = VerticalAlignment.Center;
                                    fieldTextBox1.TextWrapping = TextWrapping.Wrap;
                                    fieldTextBox1.Margin = new Thickness(5);
                                    // UndoLimit 0 keeps no undo history; AcceptsReturn lets the
                                    // user type line breaks, and wrapping with MinHeight 23 lets
                                    // the box grow from a single line.
                                    fieldTextBox1.UndoLimit = 0;
                                    fieldTextBox1.AcceptsReturn = true;
                                    fieldTextBox1.MinHeight = 23;
                                    // A zero limit from ValidateList leaves MaxByteLength at the
                                    // control's default.
                                    if (columnWidth != 0)
                                    {
                                        fieldTextBox1.MaxByteLength = columnWidth;
                                    }
                                    // Box width is the column width minus 160, e.g. Width 400
                                    // gives a 240-pixel box beside the prefix.
                                    fieldTextBox1.Width = (double)Helper.ToDecimal(itemColumn.Width) - 160;
                                    fieldTextBox1.IsEnabled = true;
                                    //附件编号
                                    Binding binding = new Binding();
                                    // Two-way binding writes typed text back into the Value
                                    // property of the entry matched above.
                                    binding.Source = prjZhuanyeListtInfo;
                                    binding.Path = new PropertyPath("Value");
                                    binding.Mode = BindingMode.TwoWay;
                                    fieldTextBox1.SetBinding(TextBox.TextProperty, binding);
                                    // A null InputValid leaves ValidRegex unset on the box.
                                    if (RowValidRegex != null)
                                    {
                                        fieldTextBox1.ValidRegex = RowValidRegex;
                                    }
                                    sp.Children.Add(fieldTextBox1);
                                    // Horizontal orientation lays the prefix and the box side by
                                    // side.
                                    sp.Orientation = Orientation.Horizontal;
                                    sp.HorizontalAlignment = HorizontalAlignment.Left;
                                    sp.VerticalAlignment = VerticalAlignment.Center;
                                    bd.Child = sp;
                                    // The cell is placed explicitly in the current grid row and
                                    // column because it is built here rather than by TableHelper.
                                    Grid.SetRow(bd, rows);
                                    Grid.SetRowSpan(bd, 1);
                                    Grid.SetColumn(bd, cols);
                                    Grid.SetColumnSpan(bd, 1);
                                    gridTb.Children.Add(bd);
                                    // Increment plus continue stands in for the shared cols++,
                                    // which continue skips.
                                    cols++;
                                    continue;
                                }
                            }
                            // Same layout as the 总体质量目标 block, for 安全生产目标, with a read-only note
                            // added after the box.
                            if (itemColumn.Name == "管理目标值")
                            {
                                if (item.TabRows["目标类别"]?.Value == "安全生产目标")
                                {
                                    isnotLastIndex = false;
                                    var bd = new Border() { BorderBrush = new SolidColorBrush(Colors.Gray) { }, BorderThickness = new Thickness(0, 0, 0.5, 0.5) };
                                    var sp = new StackPanel();
                                    var fieldTextBox = new FieldTextBox
                                    {
                                        Background = new SolidColorBrush(Colors.Transparent),
                                        IsReadOnly = true,
                                        Margin = new Thickness(0),
                                        BorderThickness = new Thickness(0, 0, 0, 0),
                                        HorizontalAlignment = HorizontalAlignment.Left,
                                        VerticalAlignment = VerticalAlignment.Center,
                                        TextWrapping = TextWrapping.Wrap,
                                        MaxWidth = 180,
                                        Text = "依据联合体内分工和协作执行。"
                                    };
                                    sp.Children.Add(fieldTextBox);
                                    var prjZhuanyeListtInfo = prjEditInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == $"评分详情{rows}:{itemColumn.Name}");
                                    FieldTextBox fieldTextBox1 = new FieldTextBox();
                                    fieldTextBox1.HorizontalAlignment = HorizontalAlignment.Stretch;
                                    fieldTextBox1.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Left;
                                    fieldTextBox1.VerticalAlignment = VerticalAlignment.Center;
                                    fieldTextBox1.VerticalContentAlignment = VerticalAlignment.Center;
                                    fieldTextBox1.TextWrapping = TextWrapping.Wrap;
                                    fieldTextBox1.Margin = new Thickness(5);
                                    fieldTextBox1.UndoLimit = 0;
                                    fieldTextBox1.AcceptsReturn = true;
                                    fieldTextBox1.MinHeight = 23;
                                    if (columnWidth != 0)
                                    {
                                        fieldTextBox1.MaxByteLength = columnWidth;
                                    }
                                    fieldTextBox1.Width = (double)Helper.ToDecimal(itemColumn.Width) - 160;
                                    fieldTextBox1.IsEnabled = true;
                                    //附件编号
                                    Binding binding = new Binding();
                                    binding.Source = prjZhuanyeListtInfo;
                                    binding.Path = new PropertyPath("Value");
                                    binding.Mode = BindingMode.TwoWay;
                                    fieldTextBox1.SetBinding(TextBox.TextProperty, binding);
                                    if (RowValidRegex != null)
                                    {
                                        fieldTextBox1.ValidRegex = RowValidRegex;
                                    }
                                    sp.Children.Add(fieldTextBox1);
                                    // Extra note used only for this category; it comes after the
                                    // bound box in the horizontal panel.
                                    var fieldTextBox2 = new FieldTextBox
                                    {
                                        Background = new SolidColorBrush(Colors.Transparent),
                                        IsReadOnly = true,
                                        BorderThickness = new Thickness(0, 0, 0, 0),
                                        HorizontalAlignment = HorizontalAlignment.Left,
                                        VerticalAlignment = VerticalAlignment.Center,
                                        TextWrapping = TextWrapping.Wrap,
                                        MaxWidth = 180,
                                        Text = "目标相关材料附件。"
                                    };
                                    sp.Children.Add(fieldTextBox2);
                                    sp.Orientation = Orientation.Horizontal;
                                    sp.HorizontalAlignment = HorizontalAlignment.Left;
                                    sp.VerticalAlignment = VerticalAlignment.Center;
                                    bd.Child = sp;
                                    Grid.SetRow(bd, rows);
                                    Grid.SetRowSpan(bd, 1);
                                    Grid.SetColumn(bd, cols);
                                    Grid.SetColumnSpan(bd, 1);
                                    gridTb.Children.Add(bd);
                                    cols++;
                                    continue;
                                }
                            }
                            // Same layout as the 总体质量目标 block, for 文明施工与环境保护目标.
                            if (itemColumn.Name == "管理目标值")
                            {
                                if (item.TabRows["目标类别"]?.Value == "文明施工与环境保护目标")
                                {
                                    isnotLastIndex = false;
                                    var bd = new Border() { BorderBrush = new SolidColorBrush(Colors.Gray) { }, BorderThickness = new Thickness(0, 0, 0.5, 0.5) };
                                    var sp = new StackPanel();
                                    var fieldTextBox = new FieldTextBox
                                    {
                                        Background = new SolidColorBrush(Colors.Transparent),
                                        IsReadOnly = true,
                                        Margin = new Thickness(0),
                                        BorderThickness = new Thickness(0, 0, 0, 0),
                                        HorizontalAlignment = HorizontalAlignment.Left,
                                        VerticalAlignment = VerticalAlignment.Center,
                                        TextWrapping = TextWrapping.Wrap,
                                        MaxWidth = 180,
                                        Text = "依据联合体内分工和协作执行。"
                                    };
                                    sp.Children.Add(fieldTextBox);
                                    var prjZhuanyeListtInfo = prjEditInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == $"评分详情{rows}:{itemColumn.Name}");
                                    FieldTextBox fieldTextBox1 = new FieldTextBox();
                                    fieldTextBox1.HorizontalAlignment = HorizontalAlignment.Stretch;
                                    fieldTextBox1.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Left;
                                    fieldTextBox1.VerticalAlignment = VerticalAlignment.Center;
                                    fieldTextBox1.VerticalContentAlignment = VerticalAlignment.Center;
                                    fieldTextBox1.TextWrapping = TextWrapping.Wrap;
                                    fieldTextBox1.Margin = new Thickness(5);
                                    fieldTextBox1.UndoLimit = 0;
                                    fieldTextBox1.AcceptsReturn = true;
                                    fieldTextBox1.MinHeight = 23;
                                    if (columnWidth != 0)
                                    {
                                        fieldTextBox1.MaxByteLength = columnWidth;
                                    }
                                    fieldTextBox1.Width = (double)Helper.ToDecimal(itemColumn.Width) - 160;
                                    fieldTextBox1.IsEnabled = true;
                                    //附件编号
                                    Binding binding = new Binding();
                                    binding.Source = prjZhuanyeListtInfo;
                                    binding.Path = new PropertyPath("Value");
                                    binding.Mode = BindingMode.TwoWay;
                                    fieldTextBox1.SetBinding(TextBox.TextProperty, binding);
                                    if (RowValidRegex != null)
                                    {
                                        fieldTextBox1.ValidRegex = RowValidRegex;
                                    }
                                    sp.Children.Add(fieldTextBox1);
                                    sp.Orientation = Orientation.Horizontal;
                                    sp.HorizontalAlignment = HorizontalAlignment.Left;
                                    sp.VerticalAlignment = VerticalAlignment.Center;
                                    bd.Child = sp;
                                    Grid.SetRow(bd, rows);
                                    Grid.SetRowSpan(bd, 1);
                                    Grid.SetColumn(bd, cols);
                                    Grid.SetColumnSpan(bd, 1);
                                    gridTb.Children.Add(bd);
                                    cols++;
                                    continue;
                                }
                            }
                            // Same layout as the 总体质量目标 block, for 其他目标, except that the prefix
                            // may grow to 300 pixels.
                            if (itemColumn.Name == "管理目标值")
                            {
                                if (item.TabRows["目标类别"]?.Value == "其他目标")
                                {
                                    isnotLastIndex = false;
                                    var bd = new Border() { BorderBrush = new SolidColorBrush(Colors.Gray) { }, BorderThickness = new Thickness(0, 0, 0.5, 0.5) };
                                    var sp = new StackPanel();
                                    var fieldTextBox = new FieldTextBox
                                    {
                                        Background = new SolidColorBrush(Colors.Transparent),
                                        IsReadOnly = true,
                                        Margin = new Thickness(0),
                                        BorderThickness = new Thickness(0, 0, 0, 0),
                                        HorizontalAlignment = HorizontalAlignment.Left,
                                        VerticalAlignment = VerticalAlignment.Center,
                                        TextWrapping = TextWrapping.Wrap,
                                        MaxWidth = 300,
                                        Text = "依据联合体内分工和协作执行。"
                                    };
                                    sp.Children.Add(fieldTextBox);
                                    var prjZhuanyeListtInfo = prjEditInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == $"评分详情{rows}:{itemColumn.Name}");
                                    FieldTextBox fieldTextBox1 = new FieldTextBox();
                                    fieldTextBox1.HorizontalAlignment = HorizontalAlignment.Stretch;
                                    fieldTextBox1.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Left;
                                    fieldTextBox1.VerticalAlignment = VerticalAlignment.Center;
                                    fieldTextBox1.VerticalContentAlignment = VerticalAlignment.Center;
                                    fieldTextBox1.TextWrapping = TextWrapping.Wrap;
                                    fieldTextBox1.Margin = new Thickness(5);
                                    fieldTextBox1.UndoLimit = 0;
                                    fieldTextBox1.AcceptsReturn = true;
                                    fieldTextBox1.MinHeight = 23;
                                    if (columnWidth != 0)
                                    {
                                        fieldTextBox1.MaxByteLength = columnWidth;
                                    }
                                    fieldTextBox1.Width = (double)Helper.ToDecimal(itemColumn.Width) - 160;
                                    fieldTextBox1.IsEnabled = true;
                                    //附件编号
                                    Binding binding = new Binding();
                                    binding.Source = prjZhuanyeListtInfo;
                                    binding.Path = new PropertyPath("Value");
                                    binding.Mode = BindingMode.TwoWay;
                                    fieldTextBox1.SetBinding(TextBox.TextProperty, binding);
                                    if (RowValidRegex != null)
                                    {
                                        fieldTextBox1.ValidRegex = RowValidRegex;
                                    }
                                    sp.Children.Add(fieldTextBox1);
                                    sp.Orientation = Orientation.Horizontal;
                                    sp.HorizontalAlignment = HorizontalAlignment.Left;
                                    sp.VerticalAlignment = VerticalAlignment.Center;
                                    bd.Child = sp;
                                    Grid.SetRow(bd, rows);
                                    Grid.SetRowSpan(bd, 1);
                                    Grid.SetColumn(bd, cols);
                                    Grid.SetColumnSpan(bd, 1);
                                    gridTb.Children.Add(bd);
                                    cols++;
                                    continue;
                                }
                            }
                            // Same layout as the 总体质量目标 block, for 其他管理目标.
                            if (itemColumn.Name == "管理目标值")
                            {
                                if (item.TabRows["目标类别"]?.Value == "其他管理目标")
                                {
                                    isnotLastIndex = false;
                                    var bd = new Border() { BorderBrush = new SolidColorBrush(Colors.Gray) { }, BorderThickness = new Thickness(0, 0, 0.5, 0.5) };
                                    var sp = new StackPanel();
                                    var fieldTextBox = new FieldTextBox
                                    {
                                        Background = new SolidColorBrush(Colors.Transparent),
                                        IsReadOnly = true,
                                        Margin = new Thickness(0),
                                        BorderThickness = new Thickness(0, 0, 0, 0),
                                        HorizontalAlignment = HorizontalAlignment.Left,
                                        VerticalAlignment = VerticalAlignment.Center,
                                        TextWrapping = TextWrapping.Wrap,
                                        MaxWidth = 180,
                                        Text = "依据联合体内分工和协作执行。"
                                    };
                                    sp.Children.Add(fieldTextBox);
                                    var prjZhuanyeListtInfo = prjEditInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == $"评分详情{rows}:{itemColumn.Name}");
                                    FieldTextBox fieldTextBox1 = new FieldTextBox();
                                    fieldTextBox1.HorizontalAlignment = HorizontalAlignment.Stretch;
                                    fieldTextBox1.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Left;
                                    fieldTextBox1.VerticalAlignment = VerticalAlignment.Center;
                                    fieldTextBox1.VerticalContentAlignment = VerticalAlignment.Center;
                                    fieldTextBox1.TextWrapping = TextWrapping.Wrap;
                                    fieldTextBox1.Margin = new Thickness(5);
                                    fieldTextBox1.UndoLimit = 0;
                                    fieldTextBox1.AcceptsReturn = true;
                                    fieldTextBox1.MinHeight = 23;
                                    if (columnWidth != 0)
                                    {
                                        fieldTextBox1.MaxByteLength = columnWidth;
                                    }
                                    fieldTextBox1.Width = (double)Helper.ToDecimal(itemColumn.Width) - 160;
                                    fieldTextBox1.IsEnabled = true;
                                    //附件编号
                                    Binding binding = new Binding();
                                    binding.Source = prjZhuanyeListtInfo;
                                    binding.Path = new PropertyPath("Value");
                                    binding.Mode = BindingMode.TwoWay;
                                    fieldTextBox1.SetBinding(TextBox.TextProperty, binding);
                                    if (RowValidRegex != null)
                                    {
                                        fieldTextBox1.ValidRegex = RowValidRegex;
                                    }
                                    sp.Children.Add(fieldTextBox1);
                                    sp.Orientation = Orientation.Horizontal;
                                    sp.HorizontalAlignment = HorizontalAlignment.Left;
                                    sp.VerticalAlignment = VerticalAlignment.Center;
                                    bd.Child = sp;
                                    Grid.SetRow(bd, rows);
                                    Grid.SetRowSpan(bd, 1);
                                    Grid.SetColumn(bd, cols);
                                    Grid.SetColumnSpan(bd, 1);
                                    gridTb.Children.Add(bd);
                                    cols++;
                                    continue;
                                }
                            }

                            // Ordinary cells look up this row's ProjectSpecializedInfo by column
                            // Id; TableHelper gets it with the path Value, the position, byte
                            // limit, regex and the column's numeric width.
                            ProjectSpecializedInfo p = item.TabRows[itemColumn.Id];
                            gridTb.Children.Add(TableHelper.CreateTextBox(p, "Value", rows, cols, columnWidth, RowValidRegex, 1, 1, 1, 1, true, null, Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)), true));
                        }
                        // Shared increment for Identity and ordinary cells; the fixed-category
                        // blocks advance cols on their own.
                        cols++;
                    }
                    else
                    {
                        cols++;
                    }
                }

                //操作区域
                Border border1 = new Border() { BorderBrush = TabBorderBrush, BorderThickness = new Thickness(0, 0, 1, 1) };
                // The buttons for this row go into one horizontal panel inside a border that draws
                // only right and bottom edges.
                StackPanel sp2 = new StackPanel();
                //【添加】行，只有最后一行有
                var btn2 = CreateButton("添加", 40, "Add", tbThzx.Id, HorizontalAlignment.Center);
                // btn2 is built for every row but added only when rows equals the row count; e.g.
                // with 3 rows only grid row 3 gets it, and btn2 is then reused for Delete.
                if (rows == tbThzx.TabRows.Count)
                    sp2.Children.Add(btn2);

                // Rows from the five fixed categories skip this block, so they cannot be deleted
                // or moved from the grid.
                if (isnotLastIndex)
                {
                    //【删除】行
                    Dictionary<string, string> paramdic = new Dictionary<string, string>();
                    // Delete, Up and Down receive a JSON object with the table Id and the row's
                    // RowId, which identifies the row by id rather than by grid position.
                    paramdic.Add("Id", tbThzx.Id);
                    paramdic.Add("RowId", item.RowId);
                    btn2 = CreateButton("删除", 40, "Delete", JsonHelper.Serialize(paramdic), HorizontalAlignment.Center);
                    sp2.Children.Add(btn2);
                    //【上移】行
                    if (tbThzx.IsCanUpAndDown)
                    {
                        Button upBtn2 = CreateButton("上移", 40, "Up", JsonHelper.Serialize(paramdic), HorizontalAlignment.Center);
                        // Up is disabled on the first data row and Down on the last; with 3 rows,
                        // row 1 has Up off and row 3 has Down off, and a single row has both off.
                        upBtn2.IsEnabled = rows > 1;
                        sp2.Children.Add(upBtn2);
                        //【下移】行
                        Button downBtn2 = CreateButton("下移", 40, "Down", JsonHelper.Serialize(paramdic), HorizontalAlignment.Center);
                        downBtn2.IsEnabled = rows < tbThzx.TabRows.Count;
                        sp2.Children.Add(downBtn2);
                    }
                }
                sp2.Orientation = Orientation.Horizontal;
                sp2.HorizontalAlignment = HorizontalAlignment.Center;
                sp2.VerticalAlignment = VerticalAlignment.Center;
                border1.Child = sp2;
                // The button cell shares the data row's grid row.
                Grid.SetRow(border1, rows);
                Grid.SetRowSpan(border1, 1);
                // After the cell loop, `cols` equals the number of header columns, so the action
                // cell sits in the next column.
                Grid.SetColumn(border1, cols);
                Grid.SetColumnSpan(border1, 1);
                gridTb.Children.Add(border1);
                // Moves to the next grid row, which is also the next 1-based data row number used
                // in keys and button states.
                rows++;
            }
            // Closes the BeginInit batch; UpdateLayout then forces a measure and arrange so the
            // rebuilt grid is laid out before the method returns.
            gridTb.EndInit();
            gridTb.UpdateLayout();
        }


        /// <summary>
        /// Builds an icon button whose click calls a Caliburn.Micro action by name.
        /// CommandParameter holds a List&lt;object&gt; with rc first and commandParameter second
        /// when it is not null; the click handler splits that list back into the action name and
        /// its arguments. The text picks the icon, tooltip and size; other text falls back to a
        /// default icon with no tooltip or fixed size.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Button CreateButton(string text, double Width, string rc, object commandParameter, HorizontalAlignment horizontalAlignment = HorizontalAlignment.Left)
        {
            var btn1 = new FButton();
            // TryFindResource returns null rather than throwing when MainButton is not defined,
            // and the button then keeps its default style.
            var ret = Application.Current.TryFindResource("MainButton");
            if (ret != null)
            {
                btn1.Style = ret as Style;
            }


            // These local values are set after the style, so they take precedence over any
            // background, border or margin that MainButton sets.
            btn1.Background = new SolidColorBrush(Colors.Transparent);
            btn1.BorderThickness = new Thickness(0);
            btn1.Margin = new Thickness(0, 0, 0, 0);
            BitmapImage imgSource;
            // Each of the four known labels gets a 30 by 24 button, its own icon and a tooltip
            // equal to the label.
            switch (text)
            {
                case "添加":
                    {
                        // Pack URIs load the icons from resources of the FileVerification.WPF.Bid
                        // assembly.
                        imgSource = new BitmapImage(new Uri("/FileVerification.WPF.Bid;component/Images/addRow.png", UriKind.RelativeOrAbsolute));
                        btn1.ToolTip = "添加";
                        btn1.Width = 30;
                        btn1.Height = 24;
                    }
                    break;
                case "删除":
                    {
                        imgSource = new BitmapImage(new Uri("/FileVerification.WPF.Bid;component/Images/del.png", UriKind.RelativeOrAbsolute));
                        btn1.ToolTip = "删除"; ;
                        btn1.Width = 30;
                        btn1.Height = 24;
                    }
                    break;
                case "上移":
                    {
                        imgSource = new BitmapImage(new Uri("/FileVerification.WPF.Bid;component/Images/up.png", UriKind.RelativeOrAbsolute));
                        btn1.ToolTip = "上移"; ;
                        btn1.Width = 30;
                        btn1.Height = 24;
                    }
                    break;
                case "下移":
                    {
                        imgSource = new BitmapImage(new Uri("/FileVerification.WPF.Bid;component/Images/down.png", UriKind.RelativeOrAbsolute));
                        btn1.ToolTip = "下移"; ;
                        btn1.Width = 30;
                        btn1.Height = 24;
                    }
                    break;
                default:
                    // Any other text, including null, gets the editCol icon and no explicit size
                    // or tooltip.
                    imgSource = new BitmapImage(new Uri("/FileVerification.WPF.Bid;component/Images/editCol.png", UriKind.RelativeOrAbsolute));
                    break;
            }
            // Uniform stretch scales the icon to fit the button while keeping its aspect ratio.
            btn1.Content = new Image()
            {
                Stretch = Stretch.Uniform,
                Source = imgSource
            };

            // With a null rc no click handler is attached here, though CommandParameter is still
            // set below.
            if (rc != null)
            {
                btn1.Click += (o, e) =>
                {
                    var button = o as Button;
                    // The handler reads CommandParameter at click time and expects the
                    // List<object> assigned below, so replacing CommandParameter later changes
                    // what runs.
                    var cp = button.CommandParameter as List<object>;
                    // Copying into a new list lets the first element be removed without altering
                    // the stored CommandParameter, so repeated clicks still find the action name.
                    List<object> ol = new List<object>();
                    foreach (var item in cp)
                    {
                        ol.Add(item);
                    }

                    // Element 0 is the action name and the rest become arguments; for a Delete
                    // button that is the string Delete followed by the JSON with Id and RowId.
                    string actArg = ol[0].ToString();
                    ol.RemoveAt(0);
                    // Caliburn.Micro looks up the named method on the button's DataContext and
                    // calls it with the remaining elements as parameters.
                    Caliburn.Micro.Action.Invoke(button.DataContext, actArg, null, null, null, ol.ToArray());
                };
            }

            // Order matters because the click handler takes element 0 as the action name; a null
            // commandParameter is left out, so the action then receives no arguments.
            List<object> args = new List<object>() { rc };
            if (commandParameter != null)
                args.Add(commandParameter);
            btn1.CommandParameter = args;
            return btn1;
        }

    }
}
