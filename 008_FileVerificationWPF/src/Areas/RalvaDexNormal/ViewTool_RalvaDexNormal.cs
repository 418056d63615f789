/*
 * Builds the editable "pscx" table inside a WPF Grid from a ProjectEditInfo. CreateCustTable
 * forwards the view model's table list to the static CreatePscxTable. That method clears the grid,
 * lays out one header row plus one grid row per table row, and fills the cells with bound text
 * boxes made by TableHelper. Column widths come from each column's Width and cell validation from
 * the matching ValidateList entry. A row whose Index cell holds the marker value gets a compound
 * number-entry cell and add buttons instead of move and delete buttons.
 */
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPFBase.Core;
using FileVerification.WPFBase.CustomControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Xml.Linq;

namespace FileVerification.WPF.Areas.RalvaDexNormal
{
    /// <summary>
    /// Area-specific ViewTool override that renders the "pscx" table; it keeps no state of its own,
    /// so every call rebuilds the grid from the data passed in.
    /// </summary>
    public class ViewTool_RalvaDexNormal : ViewTool
    {
        /// <summary>
        /// Delegates to CreatePscxTable with the view model's ProjectTableList, so the target grid
        /// is rebuilt in full each time.
        /// </summary>
        public override void CreateCustTable(FileVerification.WPF.ViewModel.CustTableViewModel detailVm, XElement detailEvaElement, ProjectEditInfo prjEditInfo, Grid grid)
        {
            CreatePscxTable(grid, prjEditInfo, detailVm.ProjectTableList);
        }
        /// <summary>
        /// Grid row 0 is the header and grid row k (k ≥ 1) shows TabRows[k-1]; grid column c shows
        /// TabColumns[c], and the column after the last data column holds buttons. With 2 columns
        /// and 3 rows the grid ends up 3 columns by 4 rows.
        /// </summary>
        public static void CreatePscxTable(Grid gridTb, ProjectEditInfo prjEditInfo, IList<ProjectTable> tables)
        {
            // BeginInit defers initialization until the matching EndInit, which both exit paths
            // below call, including the early return.
            gridTb.BeginInit();
            // Clearing happens before the lookup, so when no "pscx" table exists the caller is
            // left with an empty grid rather than the previous content.
            gridTb.Children.Clear();
            gridTb.RowDefinitions.Clear();
            gridTb.ColumnDefinitions.Clear();
            // Only the first table named exactly "pscx" is used; other tables in the list are not
            // drawn.
            var table = tables.FirstOrDefault(p => p.Name == "pscx");
            if (table == null)
            {
                gridTb.EndInit();
                return;
            }
            //生成一个表格|表格下面显示行按钮|删除按钮
            int colIndex = 1, rowIndex = 1;
            int 最大行 = table.TabRows.Count;
            // One header row comes first, with 60 passed to TableHelper, then one row per table
            // row; because rowIndex starts at 1, the second call asks for exactly 最大行 rows.
            TableHelper.InitRows(1, 60, gridTb);
            TableHelper.InitRows(rowIndex - 1 + 最大行, gridTb);
            // True only when the first project number whose WordFieldName is "单位工程编号" has Value
            // "16600"; with no such entry FirstOrDefault yields null and the flag is false. It
            // selects which of two layouts the 施工单位 cell of the marked row gets.
            var 是单位工程编号模式 = prjEditInfo.AllProjectNumberList.Where(x => x.WordFieldName == "单位工程编号").Select(x => x.Value).FirstOrDefault() == "16600";

            //表格头
            foreach (var col in table.TabColumns)
            {
                if (col.Name == "施工单位")
                {
                    TableHelper.InitColumns(1, 400, gridTb, System.Windows.GridUnitType.Auto);
                }
                else if (string.IsNullOrEmpty(col.Width))
                {
                    TableHelper.InitColumns(1, 50, gridTb, System.Windows.GridUnitType.Auto);
                }
                else
                {
                    //这样才能精确的显示列宽度
                    TableHelper.InitColumns(1, Convert.ToDouble(col.Width) + 15, gridTb, System.Windows.GridUnitType.Pixel);
                }
                // The header goes in grid row 0. colIndex starts at 1 here, so colIndex-1 is the
                // zero-based column; after the loop, colIndex-1 equals the column count, which is
                // where the button column sits.
                gridTb.Children.Add(TableHelper.CreateTextBlock(col.Name, 0, colIndex - 1, 1, 1, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground));
                colIndex++;
            }
            //表格的最后一列是操作按钮
            TableHelper.InitColumns(1, 130, gridTb, System.Windows.GridUnitType.Pixel);
            // An empty header cell over the button column keeps the header background running
            // across the whole row.
            gridTb.Children.Add(TableHelper.CreateTextBlock("", 0, colIndex - 1, 1, 1, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground));

            //表格体
            int rowNumer = 1;
            // rowIndex starts at 1 and advances once per table row, so it is both the grid row and
            // the 1-based position of the row in TabRows.
            foreach (var row in table.TabRows)
            {
                #region 表格内部少量特殊处理

                //第一行是增加行按钮。
                bool 是第一行 = row.TabRows["Index"].Value == "16654";//行序号

                #endregion

                // Body columns count from 0, unlike the header loop's 1-based counter, so both
                // loops place cells in the same grid columns.
                colIndex = 0;
                // This stays at 1, so the identity test below depends on col.Identity alone, and
                // every span passed with it is 1.
                int maxIdentityNum = 1;//自定义测量使用的归并单元
                string valid = string.Empty;//用于表格某个单元格验证
                int decimalMaxLength = 1;//数字必须时指定小数位数
                foreach (var col in table.TabColumns)
                {
                    // Each column is expected to have a ValidateList entry with the same Id;
                    // otherwise FirstOrDefault returns null and the next line dereferences it.
                    // InputValid and MaxLength from that entry feed the text box created for this
                    // cell.
                    var val = prjEditInfo.ValidateList.FirstOrDefault(a => a.Id == col.Id);
                    valid = val.InputValid;
                    decimalMaxLength = Helper.ToInt(val.MaxLength);
                    #region 特殊处理

                    //序号列显示行号
                    if (col.Identity && maxIdentityNum > 0)
                    {
                        // The number shown comes from rowNumer, which advances only when an
                        // identity column is drawn, not from rowIndex.
                        gridTb.Children.Add(TableHelper.CreateTextBlock((rowNumer.ToString()), rowIndex, colIndex, 0.5, 0.5, HorizontalAlignment.Center, maxIdentityNum, 1, null));
                        rowNumer++;
                    }
                    var 列跨度 = 1;//合并列使用

                    #endregion

                    // 列跨度 is fixed at 1 just above, so this branch runs for every column.
                    if (列跨度 > 0)
                    {
                        // Only the marked row's 施工单位 cell gets a fixed layout instead of an
                        // editable cell; the row is recognised by its Index value, not by its
                        // position.
                        if (是第一行 && col.Name == "施工单位")
                        {
                            if (是单位工程编号模式)
                            {
                                // Label text for the compound cell; the numbered inputs below are
                                // stacked under it in a vertical StackPanel.
                                string text = "工程编号" + Environment.NewLine + "施工单位(总包、监理)\r\n交接班记录单\r\n编    号";
                                // Only the right and bottom edges are drawn, so neighbouring cells
                                // share one line instead of doubling it; the button cell at the
                                // end of each row uses the same border.
                                var textBorder = new Border
                                {
                                    BorderBrush = new SolidColorBrush(Colors.Gray),
                                    BorderThickness = new Thickness(0, 0, 0.5, 0.5),
                                };
                                var tb1 = new TextBlock();
                                tb1.Padding = new Thickness(8, 3, 0, 3);
                                tb1.Text = text;
                                var stackpanel = new StackPanel();
                                stackpanel.Orientation = Orientation.Vertical;
                                stackpanel.Children.Add(tb1);

                                TextBlock tb4 = new TextBlock();
                                tb4.Padding = new Thickness(8, 3, 0, 3);
                                tb4.Text = "单元   分部   分项";
                                stackpanel.Children.Add(tb4);

                                // DockPanel children dock Left by default, so the label, boxes and
                                // separators line up left to right.
                                DockPanel dp = new DockPanel();
                                TextBlock tb5 = new TextBlock();
                                tb5.Padding = new Thickness(3, 3, 0, 3);
                                tb5.Text = "编码";
                                dp.Children.Add(tb5);

                                // Each segment box is bound TwoWay to the Value of a project
                                // number entry looked up by WordFieldName, so typing writes
                                // straight into that entry in prjEditInfo.AllProjectNumberList.
                                var CodeDanyuan = prjEditInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == "工程编号１节点");
                                FieldTextBox textbox1 = new FieldTextBox
                                {
                                    HorizontalAlignment = HorizontalAlignment.Stretch,
                                    HorizontalContentAlignment = HorizontalAlignment.Left,
                                    VerticalAlignment = VerticalAlignment.Center,
                                    VerticalContentAlignment = VerticalAlignment.Center,
                                    TextWrapping = TextWrapping.Wrap,
                                    Width = 30,
                                    UndoLimit = 0,
                                    AcceptsReturn = true,
                                    MinHeight = 23,
                                    IsEnabled = true
                                };
                                Binding b = new Binding
                                {
                                    Source = CodeDanyuan,
                                    Path = new PropertyPath("Value"),
                                    Mode = BindingMode.TwoWay
                                };
                                textbox1.SetBinding(TextBox.TextProperty, b);
                                // The pattern matches runs of non-digit characters; how
                                // FieldTextBox applies it is defined in that control.
                                textbox1.ValidRegex = "[^0-9]+";
                                dp.Children.Add(textbox1);

                                TextBlock tb6 = new TextBlock();
                                tb6.Padding = new Thickness(3, 3, 0, 3);
                                tb6.Text = "－";
                                dp.Children.Add(tb6);

                                // Second segment, with the same binding and pattern as the first
                                // but without AcceptsReturn.
                                var CodeFenbu = prjEditInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == "工程编号２节点");
                                FieldTextBox textbox2 = new FieldTextBox
                                {
                                    HorizontalAlignment = HorizontalAlignment.Stretch,
                                    HorizontalContentAlignment = HorizontalAlignment.Left,
                                    VerticalAlignment = VerticalAlignment.Center,
                                    VerticalContentAlignment = VerticalAlignment.Center,
                                    TextWrapping = TextWrapping.Wrap,
                                    Width = 30,
                                    UndoLimit = 0,
                                    MinHeight = 23,
                                    IsEnabled = true
                                };
                                Binding b2 = new Binding
                                {
                                    Source = CodeFenbu,
                                    Path = new PropertyPath("Value"),
                                    Mode = BindingMode.TwoWay
                                };
                                textbox2.SetBinding(TextBox.TextProperty, b2);
                                textbox2.ValidRegex = "[^0-9]+";
                                dp.Children.Add(textbox2);

                                TextBlock tb7 = new TextBlock();
                                tb7.Padding = new Thickness(8, 3, 0, 3);
                                tb7.Text = "－";
                                dp.Children.Add(tb7);

                                // Third segment, configured like the second.
                                var CodeFenxiang = prjEditInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == "工程编号３节点");
                                FieldTextBox textbox3 = new FieldTextBox
                                {
                                    HorizontalAlignment = HorizontalAlignment.Stretch,
                                    HorizontalContentAlignment = HorizontalAlignment.Left,
                                    VerticalAlignment = VerticalAlignment.Center,
                                    VerticalContentAlignment = VerticalAlignment.Center,
                                    TextWrapping = TextWrapping.Wrap,
                                    Width = 30,
                                    UndoLimit = 0,
                                    MinHeight = 23,
                                    IsEnabled = true
                                };
                                Binding b3 = new Binding
                                {
                                    Source = CodeFenxiang,
                                    Path = new PropertyPath("Value"),
                                    Mode = BindingMode.TwoWay
                                };
                                textbox3.SetBinding(TextBox.TextProperty, b3);
                                textbox3.ValidRegex = "[^0-9]+";
                                dp.Children.Add(textbox3);

                                // tb8 is the DockPanel's last child, so with the default
                                // LastChildFill it takes the leftover width and the three boxes
                                // keep their set width of 30.
                                TextBlock tb8 = new TextBlock();
                                tb8.Padding = new Thickness(3, 3, 0, 3);
                                tb8.Text = "  ";
                                dp.Children.Add(tb8);

                                stackpanel.Children.Add(dp);

                                // Second line of the cell: two 30-wide digit boxes with a fixed
                                // "-XZG" suffix.
                                DockPanel dp2 = new DockPanel();
                                TextBlock tb3 = new TextBlock();
                                tb3.Padding = new Thickness(8, 3, 0, 3);
                                tb3.Text = "编号";
                                dp2.Children.Add(tb3);

                                var CodeRoot = prjEditInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == "交接班记录编号根节点");
                                FieldTextBox textbox5 = new FieldTextBox
                                {
                                    HorizontalAlignment = HorizontalAlignment.Stretch,
                                    HorizontalContentAlignment = HorizontalAlignment.Left,
                                    VerticalAlignment = VerticalAlignment.Center,
                                    VerticalContentAlignment = VerticalAlignment.Center,
                                    TextWrapping = TextWrapping.Wrap,
                                    Width = 30,
                                    UndoLimit = 0,
                                    AcceptsReturn = true,
                                    MinHeight = 23,
                                    IsEnabled = true
                                };
                                Binding b4 = new Binding
                                {
                                    Source = CodeRoot,
                                    Path = new PropertyPath("Value"),
                                    Mode = BindingMode.TwoWay
                                };
                                textbox5.SetBinding(TextBox.TextProperty, b4);
                                textbox5.ValidRegex = "[^0-9]+";
                                dp2.Children.Add(textbox5);

                                TextBlock tb11 = new TextBlock();
                                tb11.Padding = new Thickness(3, 3, 0, 3);
                                tb11.Text = "－";
                                dp2.Children.Add(tb11);

                                var 流水号 = prjEditInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == "交接班记录编号根节点");
                                FieldTextBox textbox6 = new FieldTextBox
                                {
                                    HorizontalAlignment = HorizontalAlignment.Stretch,
                                    HorizontalContentAlignment = HorizontalAlignment.Left,
                                    VerticalAlignment = VerticalAlignment.Center,
                                    VerticalContentAlignment = VerticalAlignment.Center,
                                    TextWrapping = TextWrapping.Wrap,
                                    Width = 30,
                                    UndoLimit = 0,
                                    AcceptsReturn = true,
                                    MinHeight = 23,
                                    IsEnabled = true
                                };
                                Binding b5 = new Binding
                                {
                                    Source = 流水号,
                                    Path = new PropertyPath("Value"),
                                    Mode = BindingMode.TwoWay
                                };
                                textbox6.SetBinding(TextBox.TextProperty, b5);
                                textbox6.ValidRegex = "[^0-9]+";
                                dp2.Children.Add(textbox6);

                                // As the last child of dp2, this suffix receives any leftover
                                // width in that line.
                                TextBlock tb12 = new TextBlock();
                                tb12.Padding = new Thickness(3, 3, 0, 3);
                                tb12.Text = "-XZG";
                                dp2.Children.Add(tb12);

                                stackpanel.Children.Add(dp2);

                                textBorder.Child = stackpanel;


                                // The assembled cell is not built through TableHelper, so it is
                                // placed at the current row and column by hand.
                                Grid.SetRow(textBorder, rowIndex);
                                Grid.SetRowSpan(textBorder, 1);
                                Grid.SetColumn(textBorder, colIndex);
                                Grid.SetColumnSpan(textBorder, 1);
                                gridTb.Children.Add(textBorder);
                            }
                            else
                            {
                                // In the other mode, the same cell is a plain text block with the
                                // label on three lines and no inputs.
                                var textBorder = TableHelper.CreateTextBlock("工程编号" + Environment.NewLine + "施工单位(总包、监理)" + Environment.NewLine + "交接班记录单编号", rowIndex, colIndex, 0.5, 0.5, HorizontalAlignment.Left, maxIdentityNum, 1, null);
                                //由于需要增加一个按钮所以强制增加固定宽度即可实现
                                textBorder.MaxWidth = 400;
                                gridTb.Children.Add(textBorder);
                            }
                        }
                        else
                        {
                            // Within this branch the expression is always true, because the branch
                            // is reached only when the row is unmarked or the column is not 施工单位;
                            // every cell here is editable.
                            var isEnabled = !是第一行 || col.Name != "施工单位";
                            // The cell is looked up by column Id in the row's dictionary, and its
                            // "Value" property is bound with this column's decimal length and
                            // validation string.
                            var cell = row.TabRows[col.Id];
                            gridTb.Children.Add(TableHelper.CreateTextBox(cell, "Value", rowIndex, colIndex, decimalMaxLength, valid, 0.5, 0.5, 列跨度, 1, isEnabled, null, 0, true));
                        }
                    }

                    colIndex++;
                }

                //最后一列是操作|删除行(第一行仅仅显示增加按钮)
                var textBorder1 = new Border
                {
                    BorderBrush = new SolidColorBrush(Colors.Gray),
                    BorderThickness = new Thickness(0, 0, 0.5, 0.5),
                };
                // The marked row gets the 延行 and "16600" buttons, both passed table.Id; every
                // other row gets move and delete buttons instead.
                if (是第一行)
                {
                    StackPanel stackpanel1 = new StackPanel();
                    var btnCeate = TableHelper.CreateButton("延行", 50, @"Bt_RepeatPrevoieRow_asdbdb_rowBch_Click", table.Id);
                    btnCeate.Margin = new Thickness(0, 0, 10, 0);
                    stackpanel1.Children.Add(btnCeate);

                    btnCeate = TableHelper.CreateButton("16600", 50, "AddRow", table.Id);
                    stackpanel1.Children.Add(btnCeate);
                    stackpanel1.Orientation = Orientation.Horizontal;
                    stackpanel1.HorizontalAlignment = HorizontalAlignment.Center;
                    stackpanel1.VerticalAlignment = VerticalAlignment.Center;
                    textBorder1.Child = stackpanel1;
                }
                else
                {
                    StackPanel stackpanel = new StackPanel();
                    // Built with the same two keys as dicKey below; it is added only on the last
                    // grid row, where rowIndex equals the number of table rows.
                    var btnPins = TableHelper.CreateButton("上移", 40, "UpRow", FileVerification.Common.JsonHelper.Serialize(new Dictionary<string, string> { { "rowIndexs", table.Id }, { "trid", row.RowId } }));
                    btnPins.Margin = new Thickness(0, 0, 10, 0);
                    // Example with 3 table rows where the first is marked: grid row 2 shows 下移 and
                    // 删除, and grid row 3 shows 上移 and 删除.
                    if (rowIndex == table.TabRows.Count)
                    {
                        stackpanel.Children.Add(btnPins);
                    }

                    // The move and delete buttons need both the table and the row, so both ids are
                    // sent as one JSON object in the button parameter (the keys CustTableViewModel reads).
                    var dicKey = new Dictionary<string, string>();
                    dicKey.Add("rowIndexs", table.Id);
                    dicKey.Add("trid", row.RowId);
                    // 下移 sends the same keys to OnProjectTabDown; the last row, which can't move
                    // down, shows 上移 instead.
                    var btnDown = TableHelper.CreateButton("下移", 40, "OnProjectTabDown", FileVerification.Common.JsonHelper.Serialize(dicKey));
                    btnDown.Margin = new Thickness(0, 0, 10, 0);
                    if (rowIndex < table.TabRows.Count) stackpanel.Children.Add(btnDown);
                    // Every unmarked row gets 删除, carrying the table and row ids.
                    btnPins = TableHelper.CreateButton("删除", 40, "DeleteRow", FileVerification.Common.JsonHelper.Serialize(dicKey));
                    stackpanel.Children.Add(btnPins);

                    stackpanel.Orientation = Orientation.Horizontal;
                    stackpanel.HorizontalAlignment = HorizontalAlignment.Center;
                    stackpanel.VerticalAlignment = VerticalAlignment.Center;
                    textBorder1.Child = stackpanel;
                }

                // colIndex now equals the column count, so the button cell lands in the column
                // reserved after the header loop.
                Grid.SetRow(textBorder1, rowIndex);
                Grid.SetRowSpan(textBorder1, 1);
                Grid.SetColumn(textBorder1, colIndex);
                Grid.SetColumnSpan(textBorder1, 1);
                gridTb.Children.Add(textBorder1);

                rowIndex++;
            }

            // EndInit closes the BeginInit from the start, and UpdateLayout then runs a layout
            // pass right away so sizes are settled when the method returns.
            gridTb.EndInit();
            gridTb.UpdateLayout();
        }
    }
}
