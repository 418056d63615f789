/*
 * Builds editable WPF grids for three kinds of project detail tables, plus an icon button whose
 * clicks call a view-model method by name. CreateCustTable picks one of three static builders from
 * substrings of the view model's display name. Each builder clears the passed Grid and takes the
 * first ProjectTable. It writes a header row of column names, then one row of text boxes per data
 * row, reading input rules from prjEditInfo.ValidateList by column Id. Two builders let a cell
 * span several rows: one decides from a marker value in the row, the other asks
 * GetCustomizeRowSpan, which compares neighbouring rows through IsLessInt.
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
using FileVerification.WPF.Bid.ViewModel;
using FileVerification.WPFBase.CustomControls;
using FileVerification.WPFBase.Core;
using System.Windows.Media.Imaging;

namespace FileVerification.WPF.Bid.Areas.IxreRa
{
    /// <summary>
    /// The grid builders are static and keep no state between calls apart from the shared border
    /// brush, so each call rebuilds the target Grid from nothing.
    /// </summary>
    public class ViewTool_IxreRa : ViewTool
    {
        /// <summary>
        /// 文本框边框颜色
        /// </summary>
        public static Brush TabBorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#CCCCCC"));

        /// <summary>
        /// 创建自定义表格
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void CreateCustTable(CustTableViewModel detailVm, XElement detailEvaElement, ProjectEditInfo prjEditInfo, Grid grid)
        {
            // The checks run in this order, so a display name containing both phrases goes to the
            // first builder, and a name matching neither falls through to the generic detail-table
            // builder.
            if (detailVm.DisplayName.Contains("建设用地计征增值额"))
            {
                CreateSjTBbjhzTable(grid, prjEditInfo, detailVm.ProjectTableList);
            }
            else if (detailVm.DisplayName.Contains("计征增值额明细表(转让房地产适用)"))
            {
                CreateSjTbBjmxbZjblfTable(grid, prjEditInfo, detailVm.ProjectTableList);
            }
            else
            {
                CreateSjTbBjmxbScjfTable(grid, prjEditInfo, detailVm.ProjectTableList);
            }
        }

        /// <summary>
        /// 创建计征增值额明细表(转让房地产适用)表格
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void CreateSjTbBjmxbZjblfTable(Grid gridTb, ProjectEditInfo prjEditInfo, IList<ProjectTable> tables)
        {
            #region 添加表格数据
            // BeginInit here and the EndInit at the end of the method bracket the whole rebuild of
            // the Grid.
            gridTb.BeginInit();
            // Children, rows and columns are all cleared so that repeated calls on the same Grid
            // do not stack old cells or definitions under the new ones.
            gridTb.Children.Clear();
            gridTb.RowDefinitions.Clear();
            gridTb.ColumnDefinitions.Clear();
            // Each table's Bookmark is compared with the first table's, and the first table always
            // matches itself, so it is the one returned; tables.First() throws
            // InvalidOperationException on an empty list before the null check is reached.
            ProjectTable prjTable = tables.FirstOrDefault(p => p.Bookmark == tables.First().Bookmark);
            if (prjTable == null) return;
            // columnsIndex starts at 1 and each header goes to columnsIndex - 1, so headers land
            // in columns 0 to n-1 and the counter ends at n + 1.
            var columnsIndex = 1; //列索引
            var rowsIndex = 1;    //行索引
            int orderby = prjTable.TabRows.Count;//参与排序的行数
            // Grid row 0 is the header, with 70 passed as its size; data rows occupy rows 1 to
            // TabRows.Count, which is why rowsIndex starts at 1.
            TableHelper.InitRows(1, 70, gridTb);//初始化表头行

            // rowsIndex - 1 + orderby equals orderby here, one body row per data row; for example,
            // 4 data rows give grid rows 1 to 4.
            TableHelper.InitRows(rowsIndex - 1 + orderby, gridTb);//初始化表体行

            // Only columns whose Name is in this list get a body cell, while the header loop still
            // makes a column and a header for every TabColumns entry.
            List<string> validates = new List<string>
            {
                "JY004BXMMC","JY004YDZB","JY004ZYAMJ","JY004JGZB","JY004JGMJ","JY004ZYAZB"
            };
            foreach (var itemColumn in prjTable.TabColumns)
            {
                //初始化第一个单元格信息
                if (string.IsNullOrEmpty(itemColumn.Width))
                {
                    TableHelper.InitColumns(1, 50, gridTb, GridUnitType.Auto);//初始化默认列
                }
                else
                {
                    TableHelper.InitColumns(1, Convert.ToDouble(itemColumn.Width) + 15, gridTb);//设置列宽
                }

                // The header text is the column's Name itself, drawn on the header background.
                gridTb.Children.Add(TableHelper.CreateTextBlock(itemColumn.Name, 0, columnsIndex - 1, 1, 1, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground));
                columnsIndex++;
            }

            // One more column, 130 wide, follows the data columns and gets an empty header at
            // index n, where the counter stopped after the loop.
            TableHelper.InitColumns(1, 130, gridTb);//初始化列
            gridTb.Children.Add(TableHelper.CreateTextBlock("", 0, columnsIndex - 1, 1, 1, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground));

            //添加数据to表格
            foreach (var item in prjTable.TabRows)
            {
                // Body cells restart at column 0, and the counter advances only for listed
                // columns, so body positions follow the order of the listed columns rather than
                // the header positions.
                columnsIndex = 0;
                int maxLength = 0;
                string inputvalid = string.Empty;

                var rowSpan = 1;//行合并

                // A row whose JY004BXMMC cell holds the string "1" starts the merged JY004ZYAMJ
                // cell, spanning TabRows.Count + 1 rows; for example, 4 data rows give a span of
                // 5. Every other row gets -1, and no JY004ZYAMJ cell is created in it.
                if (item.TabRows.Any(x => x.Value.Name == "JY004BXMMC" && x.Value.Value == "1"))
                {
                    rowSpan = prjTable.TabRows.Count() + 1;
                }
                else
                {
                    rowSpan = -1;
                }

                foreach (var itemColumn in prjTable.TabColumns)
                {
                    if (validates.Contains(itemColumn.Name))
                    {
                        // Each listed column needs a ValidateInfo with the same Id, because the
                        // result is used without a null check; its InputValid and MaxLength go to
                        // the text box of that column.
                        ValidateInfo validate = prjEditInfo.ValidateList.FirstOrDefault(a => a.Id == itemColumn.Id);
                        inputvalid = validate.InputValid;
                        maxLength = Helper.ToInt(validate.MaxLength);
                        // The JY004BXMMC cell differs from the default branch only in passing
                        // false instead of true as the eleventh argument.
                        if (itemColumn.Name == "JY004BXMMC")//文字框
                        {
                            // item.TabRows is keyed by column Id, so each data row needs an entry
                            // for every listed column's Id.
                            ProjectSpecializedInfo validates4 = item.TabRows[itemColumn.Id];
                            gridTb.Children.Add(TableHelper.CreateTextBox(validates4, "Name", rowsIndex, columnsIndex, maxLength, inputvalid, 1, 1, 1, 1, false, null, Convert.ToDouble(itemColumn.Width.ToDecimal()), true));
                        }
                        else if (itemColumn.Name == "JY004ZYAMJ")
                        {
                            // When rowSpan is -1 no text box is added, but columnsIndex still
                            // advances below, leaving that grid cell to the merged cell started in
                            // an earlier row.
                            if (rowSpan != -1)
                            {
                                ProjectSpecializedInfo validates5 = item.TabRows[itemColumn.Id];
                                // The span goes in the ninth argument, where the other cells pass
                                // 1, and the merged cell is centred.
                                gridTb.Children.Add(TableHelper.CreateTextBox(validates5, "Name", rowsIndex, columnsIndex, maxLength, inputvalid, 1, 1, rowSpan, 1, false, null, Convert.ToDouble(itemColumn.Width.ToDecimal()), true, HorizontalAlignment.Center));
                            }
                        }
                        else
                        {
                            ProjectSpecializedInfo validates4 = item.TabRows[itemColumn.Id];
                            gridTb.Children.Add(TableHelper.CreateTextBox(validates4, "Name", rowsIndex, columnsIndex, maxLength, inputvalid, 1, 1, 1, 1, true, null, Convert.ToDouble(itemColumn.Width.ToDecimal()), true));
                        }
                        columnsIndex++;
                    }
                }

                #region 添加边框线
                // After the listed cells, a border drawing only its right and bottom edges goes
                // into the next free column of the same row; with all six listed columns present
                // it lands at index 6.
                Border bor = new Border
                {
                    BorderBrush = TabBorderBrush,
                    BorderThickness = new Thickness(0, 0, 1, 1)
                };

                Grid.SetRow(bor, rowsIndex);
                Grid.SetRowSpan(bor, 1);

                Grid.SetColumn(bor, columnsIndex);
                Grid.SetColumnSpan(bor, 1);

                gridTb.Children.Add(bor);
                #endregion

                // rowsIndex advances once per data row, matching the body rows defined before the
                // loops.
                rowsIndex++;
            }
            #endregion

            // EndInit closes the BeginInit at the start, and UpdateLayout forces a layout pass so
            // the new cells are measured before the method returns.
            gridTb.EndInit();
            gridTb.UpdateLayout();
        }

        /// <summary>
        /// 创建计征增值额明细表表格
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void CreateSjTbBjmxbScjfTable(Grid gridTb, ProjectEditInfo prjEditInfo, IList<ProjectTable> tables)
        {
            #region 添加表格数据
            // Same sequence as the transfer builder above (clear, header row, extra 130 column,
            // one text box row per data row, trailing border), but no cell spans rows.
            gridTb.BeginInit();
            gridTb.Children.Clear();
            gridTb.RowDefinitions.Clear();
            gridTb.ColumnDefinitions.Clear();
            ProjectTable prjTable = tables.FirstOrDefault(p => p.Bookmark == tables.First().Bookmark);
            if (prjTable == null) return;
            var columnsIndex = 1; //列索引
            var rowsIndex = 1;    //行索引
            int orderby = prjTable.TabRows.Count;//参与排序的行数
            TableHelper.InitRows(1, 70, gridTb);//初始化表头行

            TableHelper.InitRows(rowsIndex - 1 + orderby, gridTb);//初始化表体行

            // This variant lists JY005SJKFZC1 and leaves out JY004ZYAMJ and JY004ZYAMJ's merge
            // logic.
            List<string> validates = new List<string>
            {
                "JY004BXMMC","JY004YDZB","JY004JGMJ","JY004ZYAZB","JY005SJKFZC1"
            };
            foreach (var itemColumn in prjTable.TabColumns)
            {
                //初始化第一个单元格信息
                if (string.IsNullOrEmpty(itemColumn.Width))
                {
                    TableHelper.InitColumns(1, 50, gridTb, GridUnitType.Auto);//初始化默认列
                }
                else
                {
                    TableHelper.InitColumns(1, Convert.ToDouble(itemColumn.Width) + 15, gridTb);//设置列宽
                }

                gridTb.Children.Add(TableHelper.CreateTextBlock(itemColumn.Name, 0, columnsIndex - 1, 1, 1, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground));
                columnsIndex++;
            }

            TableHelper.InitColumns(1, 130, gridTb);//初始化列
            gridTb.Children.Add(TableHelper.CreateTextBlock("", 0, columnsIndex - 1, 1, 1, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground));

            //添加数据to表格
            foreach (var item in prjTable.TabRows)
            {
                // Body columns again count only the listed columns, starting from 0 in each row.
                columnsIndex = 0;
                int maxLength = 0;
                string inputvalid = string.Empty;

                foreach (var itemColumn in prjTable.TabColumns)
                {
                    if (validates.Contains(itemColumn.Name))
                    {
                        // As above, a ValidateInfo with this column's Id must exist, since its
                        // fields are read directly.
                        ValidateInfo validate = prjEditInfo.ValidateList.FirstOrDefault(a => a.Id == itemColumn.Id);
                        inputvalid = validate.InputValid;
                        maxLength = Helper.ToInt(validate.MaxLength);
                        // Only JY004BXMMC passes false as the eleventh argument; every other
                        // listed column takes the else branch with true.
                        if (itemColumn.Name == "JY004BXMMC")//文字框
                        {
                            ProjectSpecializedInfo validates4 = item.TabRows[itemColumn.Id];
                            gridTb.Children.Add(TableHelper.CreateTextBox(validates4, "Name", rowsIndex, columnsIndex, maxLength, inputvalid, 1, 1, 1, 1, false, null, Convert.ToDouble(itemColumn.Width.ToDecimal()), true));
                        }
                        else
                        {
                            ProjectSpecializedInfo validates4 = item.TabRows[itemColumn.Id];
                            gridTb.Children.Add(TableHelper.CreateTextBox(validates4, "Name", rowsIndex, columnsIndex, maxLength, inputvalid, 1, 1, 1, 1, true, null, Convert.ToDouble(itemColumn.Width.ToDecimal()), true));
                        }
                        columnsIndex++;
                    }
                }

                #region 添加边框线
                // The trailing border again draws right and bottom edges in the column after the
                // last listed cell of this row.
                Border bor = new Border
                {
                    BorderBrush = TabBorderBrush,
                    BorderThickness = new Thickness(0, 0, 1, 1)
                };

                Grid.SetRow(bor, rowsIndex);
                Grid.SetRowSpan(bor, 1);

                Grid.SetColumn(bor, columnsIndex);
                Grid.SetColumnSpan(bor, 1);

                gridTb.Children.Add(bor);
                #endregion

                rowsIndex++;
            }

            #endregion

            gridTb.EndInit();
            gridTb.UpdateLayout();
        }

        /// <summary>
        /// 创建建设用地计征增值额表格
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void CreateSjTBbjhzTable(Grid gridTb, ProjectEditInfo prjEditInfo, IList<ProjectTable> tables)
        {
            #region 添加表格数据
            // This builder adds no trailing 130 column and no row borders, so the grid has exactly
            // one column per TabColumns entry.
            gridTb.BeginInit();
            gridTb.Children.Clear();
            gridTb.RowDefinitions.Clear();
            gridTb.ColumnDefinitions.Clear();
            ProjectTable prjTable = tables.FirstOrDefault(p => p.Bookmark == tables.First().Bookmark);
            if (prjTable == null) return;
            var columnsIndex = 1; //列索引
            var rowsIndex = 1;    //行索引
            int orderby = prjTable.TabRows.Count;//参与排序的行数
            TableHelper.InitRows(1, 70, gridTb);//初始化表头行

            TableHelper.InitRows(rowsIndex - 1 + orderby, gridTb);//初始化表体行

            // JY006LX and JY006YHSS are the merged columns, and JY006BZ changes its text box
            // setting by row label.
            List<string> validates = new List<string>
            {
                "JY004BXMMC","JY006LX","JY006BZ","JY006MC","JY006YDMJ","JY006JZZDMJ","JY006JZMJ","JY006YHSS"
            };
            foreach (var itemColumn in prjTable.TabColumns)
            {
                //初始化第一个单元格信息
                if (string.IsNullOrEmpty(itemColumn.Width))
                {
                    TableHelper.InitColumns(1, 50, gridTb, GridUnitType.Auto);//初始化默认列
                }
                else
                {
                    TableHelper.InitColumns(1, Convert.ToDouble(itemColumn.Width) + 15, gridTb);//设置列宽
                }

                gridTb.Children.Add(TableHelper.CreateTextBlock(itemColumn.Name, 0, columnsIndex - 1, 1, 1, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground));
                columnsIndex++;
            }

            //添加数据to表格
            foreach (var item in prjTable.TabRows)
            {
                columnsIndex = 0;
                int maxLength = 0;
                string inputvalid = string.Empty;
                // The keys of this row's JY004BXMMC and JY006LX cells are passed as the
                // compared-integer and grouping columns. If a row lacks either cell,
                // FirstOrDefault yields a default pair whose Key is null.
                var rowSpan = GetCustomizeRowSpan(prjTable, item, (item.TabRows.FirstOrDefault(x => x.Value.Name == "JY004BXMMC")).Key, (item.TabRows.FirstOrDefault(x => x.Value.Name == "JY006LX")).Key);//行合并

                foreach (var itemColumn in prjTable.TabColumns)
                {
                    if (validates.Contains(itemColumn.Name))
                    {
                        ValidateInfo validate = prjEditInfo.ValidateList.FirstOrDefault(a => a.Id == itemColumn.Id);
                        inputvalid = validate.InputValid;
                        maxLength = Helper.ToInt(validate.MaxLength);
                        if (itemColumn.Name == "JY004BXMMC")//文字框
                        {
                            ProjectSpecializedInfo validates4 = item.TabRows[itemColumn.Id];
                            gridTb.Children.Add(TableHelper.CreateTextBox(validates4, "Name", rowsIndex, columnsIndex, maxLength, inputvalid, 1, 1, 1, 1, false, null, Convert.ToDouble(itemColumn.Width.ToDecimal()), true));
                        }
                        else if (itemColumn.Name == "JY006LX" || itemColumn.Name == "JY006YHSS")
                        {
                            // -1 means an earlier row's merged cell already covers this position;
                            // 0 and positive spans are passed on exactly as returned.
                            if (rowSpan != -1)
                            {
                                ProjectSpecializedInfo validates5 = item.TabRows[itemColumn.Id];
                                gridTb.Children.Add(TableHelper.CreateTextBox(validates5, "Name", rowsIndex, columnsIndex, maxLength, inputvalid, 1, 1, rowSpan, 1, false, null, Convert.ToDouble(itemColumn.Width.ToDecimal()), true, HorizontalAlignment.Center));
                            }
                        }
                        else if (itemColumn.Name == "JY006BZ")
                        {
                            // This row's JY006LX value decides the eleventh argument: rows
                            // labelled 合计 or 小计 get true and others get false. The row must
                            // contain a JY006LX cell, because .Value.Value is read from the
                            // FirstOrDefault result directly.
                            string prjValue = item.TabRows.FirstOrDefault((KeyValuePair<string, ProjectSpecializedInfo> x) => x.Value.Name == "JY006LX").Value.Value;
                            if (prjValue == "合计" || prjValue == "小计")
                            {
                                ProjectSpecializedInfo validates5 = item.TabRows[itemColumn.Id];
                                gridTb.Children.Add(TableHelper.CreateTextBox(validates5, "Name", rowsIndex, columnsIndex, maxLength, inputvalid, 1, 1, 1, 1, true, null, Convert.ToDouble(itemColumn.Width.ToDecimal()), true, HorizontalAlignment.Center));
                            }
                            else
                            {
                                ProjectSpecializedInfo validates4 = item.TabRows[itemColumn.Id];
                                gridTb.Children.Add(TableHelper.CreateTextBox(validates4, "Name", rowsIndex, columnsIndex, maxLength, inputvalid, 1, 1, 1, 1, false, null, Convert.ToDouble(itemColumn.Width.ToDecimal()), true, HorizontalAlignment.Center));
                            }
                        }
                        else
                        {
                            // The remaining listed columns are left aligned and pass true as the
                            // eleventh argument.
                            ProjectSpecializedInfo validates4 = item.TabRows[itemColumn.Id];
                            gridTb.Children.Add(TableHelper.CreateTextBox(validates4, "Name", rowsIndex, columnsIndex, maxLength, inputvalid, 1, 1, 1, 1, true, null, Convert.ToDouble(itemColumn.Width.ToDecimal()), true, HorizontalAlignment.Left));
                        }
                        columnsIndex++;
                    }
                }
                // Rows advance without any border element, unlike the two builders above.
                rowsIndex++;
            }
            #endregion

            gridTb.EndInit();
            gridTb.UpdateLayout();
        }

        /// <summary>
        /// 开始计算要合并行的数量
        /// </summary>
        /// <param name="listOrderby">当前table标签</param>
        /// <param name="Row">当前行</param>
        /// <param name="id">列1的Id值</param>
        /// <param name="properties">列2的Id值</param>
        /// <returns>返回合并行数，被上一行合并时返回-1，无法计算时返回0</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static int GetCustomizeRowSpan(ProjectTable listOrderby, ProjectSpecializedRowInfo Row, string id, string properties)
        {
            // A null table or row, or a table with exactly one row, yields 0, which the caller
            // passes on as the span because only -1 is skipped there.
            if (listOrderby == null || Row == null || listOrderby.TabRows.Count == 1)
            {
                return 0;
            }
            else
            {
                int rowSpan = 1;
                // Row must belong to the table; otherwise IndexOf returns -1 and the else branch
                // reads index -2.
                int index = listOrderby.TabRows.IndexOf(Row);

                // The first row has no predecessor, so it always starts a group and counts
                // forward.
                if (index == 0)//正数第一行 向下检测
                {
                    // Row i is compared with row i + 1. The span grows while the id value rises as
                    // an integer and the properties value stays equal, and the first pair that
                    // fails either test ends the count. For rows (1,A),(2,A),(3,B), row 0 gets 2,
                    // because 2 < 3 but A differs from B.
                    for (int i = index; i < listOrderby.TabRows.Count; i++)
                    {
                        // The last row has no successor, so the loop ends on it without a
                        // comparison and the count so far is returned.
                        if (i < listOrderby.TabRows.Count() - 1)
                        {
                            var modal1 = listOrderby.TabRows[i];
                            var modal2 = listOrderby.TabRows[i + 1];
                            if (IsLessInt(modal1.TabRows[id].Value, modal2.TabRows[id].Value)
                                        && modal1.TabRows[properties].Value == modal2.TabRows[properties].Value)
                            {
                                rowSpan += 1;
                            }
                            else
                            {
                                return rowSpan;
                            }
                        }
                    }
                    return rowSpan;
                }
                else
                {
                    // A row that continues its predecessor's run, with a rising integer id and an
                    // equal properties value, is covered by the merged cell above and returns -1;
                    // in the example, row 1 returns -1.
                    var modal1 = listOrderby.TabRows[index - 1];
                    if (IsLessInt(modal1.TabRows[id].Value, Row.TabRows[id].Value)
                        && modal1.TabRows[properties].Value == Row.TabRows[properties].Value)
                    {
                        return -1;
                    }
                    else
                    {
                        // Otherwise this row starts a new group and counts forward the same way as
                        // row 0; in the example, row 2 is last and returns 1. Every compared row
                        // must contain both the id and properties keys, since the indexers are
                        // used directly.
                        for (int i = index; i < listOrderby.TabRows.Count; i++)
                        {
                            if (i < listOrderby.TabRows.Count() - 1)
                            {
                                var itemRow1 = listOrderby.TabRows[i];
                                var itemRow2 = listOrderby.TabRows[i + 1];
                                if (IsLessInt(itemRow1.TabRows[id].Value, itemRow2.TabRows[id].Value)
                                        && itemRow1.TabRows[properties].Value == itemRow2.TabRows[properties].Value)
                                {
                                    rowSpan += 1;
                                }
                                else
                                {
                                    return rowSpan;
                                }
                            }
                        }
                        return rowSpan;
                    }
                }
            }
        }

        /// <summary>
        /// 两个值均为整数且前者小于后者时返回true
        /// </summary>
        private static bool IsLessInt(string first, string second)
        {
            // Both strings must parse as int, so a null, empty or non-numeric value gives false,
            // which ends any merge run.
            return int.TryParse(first, out int a) && int.TryParse(second, out int b) && a < b;
        }

        /// <summary>
        /// 创建按钮
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Button CreateButton(string text, double Width, string rc, object commandParameter, HorizontalAlignment horizontalAlignment = HorizontalAlignment.Left)
        {
            // The BtnIco style is applied only when TryFindResource finds it; otherwise the button
            // keeps its default style.
            var rbtn = new FButton();
            var style = Application.Current.TryFindResource("BtnIco");
            if (style != null)
            {
                rbtn.Style = style as Style;
            }
            // A transparent background, zero border and zero margin leave only the icon visible.
            rbtn.Background = new SolidColorBrush(Colors.Transparent);
            rbtn.BorderThickness = new Thickness(0);
            rbtn.Margin = new Thickness(0, 0, 0, 0);

            BitmapImage img;
            // text picks the icon, tooltip and size: 导入 and 导出 are 43 by 27, and 删除, 添加 and 修改 are
            // 30 by 24. Any other text gets the import icon with no tooltip and no explicit size.
            switch (text)
            {
                case "导入":
                    // Icons load from the application's own resources through pack URIs.
                    img = new BitmapImage(new Uri("pack://application:,,,/Image/Problem/import.png", UriKind.RelativeOrAbsolute));
                    rbtn.ToolTip = "导入";
                    rbtn.Width = 43;
                    rbtn.Height = 27;
                    break;
                case "导出":
                    img = new BitmapImage(new Uri("pack://application:,,,/Image/Problem/export.png", UriKind.RelativeOrAbsolute));
                    rbtn.ToolTip = "导出";
                    rbtn.Width = 43;
                    rbtn.Height = 27;
                    break;
                case "删除":
                    img = new BitmapImage(new Uri("pack://application:,,,/Image/Problem/delete.png", UriKind.RelativeOrAbsolute));
                    rbtn.ToolTip = "删除";
                    rbtn.Width = 30;
                    rbtn.Height = 24;
                    break;
                case "添加":
                    img = new BitmapImage(new Uri("pack://application:,,,/Image/Problem/add.png", UriKind.RelativeOrAbsolute));
                    rbtn.ToolTip = "添加";
                    rbtn.Width = 30;
                    rbtn.Height = 24;
                    break;
                case "修改":
                    img = new BitmapImage(new Uri("pack://application:,,,/Image/Problem/edit.png", UriKind.RelativeOrAbsolute));
                    rbtn.ToolTip = "修改";
                    rbtn.Width = 30;
                    rbtn.Height = 24;
                    break;
                default:
                    img = new BitmapImage(new Uri("pack://application:,,,/Image/Problem/import.png", UriKind.RelativeOrAbsolute));
                    break;
            }

            // The chosen icon fills the button content, scaled uniformly.
            rbtn.Content = new Image { Stretch = Stretch.Uniform, Source = img };
            // The handler is attached only when rc is given, and it reads CommandParameter at
            // click time, so it sees the list assigned below.
            if (rc != null) rbtn.Click += (o, e) =>
            {
                if (o is Button btn && btn.CommandParameter is List<object> obj)
                {
                    // The stored list is copied before RemoveAt, so removing the method name
                    // leaves CommandParameter intact and later clicks still find the name at index
                    // 0.
                    List<object> prameters = new List<object>();
                    foreach (var item in obj)
                    {
                        prameters.Add(item);
                    }
                    // Element 0 is rc, the name of the method invoked on the button's DataContext
                    // through Caliburn.Micro; the remaining elements become that method's
                    // arguments.
                    string methodName = prameters[0].ToString();
                    prameters.RemoveAt(0);
                    Caliburn.Micro.Action.Invoke(btn.DataContext, methodName, null, null, null, prameters.ToArray());
                }
            };

            // rc always sits at index 0, and commandParameter is appended only when not null, so a
            // null parameter means the method is invoked with no arguments.
            List<object> p = new List<object> { rc };

            if (commandParameter != null)
                p.Add(commandParameter);

            rbtn.CommandParameter = p;

            return rbtn;
        }
    }
}
