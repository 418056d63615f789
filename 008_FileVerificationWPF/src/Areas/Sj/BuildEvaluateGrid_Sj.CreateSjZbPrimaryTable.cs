/*
 * Builds an evaluation table inside a WPF Grid container. It has a header row taken from a
 * ProjectTable's columns, one row per PrimaryEvaluateInfo, and an optional operation column with
 * add and delete row buttons. Both methods follow the same path: clear the container, find the
 * table definition by the XML element's name, fill a new inner Grid, wrap it in a top-aligned
 * Border and add it back, all between BeginInit and EndInit. The second method handles one more
 * field, z2Ra, and inserts it before z1Ra, which shifts the position-based column lookup. Each
 * call replaces the container's content rather than adding to it.
 */
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPFBase;
using FileVerification.WPFBase.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Xml.Linq;

namespace FileVerification.WPF.Areas.Sj
{
    public partial class BuildEvaluateGrid_Sj:BuildEvaluateBuss
    {
        #region 生成设计组自主验评--主体质量评估
        /// <summary>
        /// 生成设计组自主验评--主体质量评估
        /// </summary>
        /// <param name="gridTb">模板容器</param>
        /// <param name="primaryEvaTable">设计组自主验评－－主体质量评估【行集合】</param>
        public void CreateSjZbPrimaryTable(Grid gridTb, XElement primaryEvaElement, ProjectEditInfo prjInfo, string addProjectSpecialized = null, string deleteProjectSpecialized = null, string routedEventHandler = null, ThreadSafeObservableCollection<PrimaryEvaluateInfo> primaryEvaTable = null)
        {
            // Nothing happens when either argument is null, so primaryEvaTable must be passed even
            // though it is declared optional.
            if (primaryEvaTable == null || gridTb == null)
            {
                return;
            }

            #region 清空容器内所有元素
            // BeginInit is paired with EndInit at the end. The early return when no table
            // definition matches also calls EndInit, leaving gridTb cleared but not inside
            // initialization.
            gridTb.BeginInit();
            // Clearing children and both definition collections means a repeated call on the same
            // container replaces the previous table instead of stacking a second one on top.
            gridTb.Children.Clear();
            gridTb.RowDefinitions.Clear();
            gridTb.ColumnDefinitions.Clear();
            #endregion

            Border border = new Border();
            border.VerticalAlignment = VerticalAlignment.Top;

            // XName.ToString gives "{namespace}local" for a namespaced element, so such an element
            // only matches a CodeTableName written in that same form.
            ProjectTable primaryEvaInfo = prjInfo.AllProjectTableList.FirstOrDefault(c => c.CodeTableName == primaryEvaElement.Name.ToString());
            if (primaryEvaInfo == null)
            {
                gridTb.EndInit();
                return;
            }

            Grid grid = new Grid();

            #region 初始化内容值
            //初始化A单元--表头行和列
            int iCol = 1;

            //初始化B单元--质量自主评估隐藏列
            int iMcol = 1;

            //初始化C单元--主体质量评估隐藏列
            int iMPcol = primaryEvaTable.Count;

            // The first call adds the single header row, passing 30 as its size. The second adds
            // one row per item: (iMcol - 1) is 0 here, so 4 items give rows 1 to 4 under the
            // header.
            TableHelper.InitRows(1, 30, grid);
            TableHelper.InitRows((iMcol - 1) + iMPcol, grid);
            #endregion

            #region 添加表头

            // Each definition column becomes one grid column plus a header cell in row 0 at index
            // iCol - 1. After the loop, iCol - 1 equals the column count, which is the index of
            // the operation column.
            foreach (ProjectSpecializedInfo itemColumn in primaryEvaInfo.TabColumns)
            {
                if (string.IsNullOrEmpty(itemColumn.Width))
                {
                    TableHelper.InitColumns(1, 50, grid, GridUnitType.Auto);
                }
                else
                {
                    TableHelper.InitColumns(1, Convert.ToDouble(itemColumn.Width) + 15, grid, GridUnitType.Pixel);
                }
                grid.Children.Add(TableHelper.CreateTextBlock(itemColumn.Name, 0, iCol - 1, 1, 1, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground));
                iCol++;
            }

            if (primaryEvaTable != null)
            {
                // The 100-pixel operation column and its blank header exist only when at least one
                // row is enabled.
                if (primaryEvaTable.Any(c => c.IsEnabled == true))
                {
                    //操作
                    TableHelper.InitColumns(1, 100, grid, GridUnitType.Pixel);
                    Border borOperation = TableHelper.CreateTextBlock("", 0, iCol - 1, 1, 1, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground);
                    grid.Children.Add(borOperation);
                }
            }
            #endregion

            #region 初始化表单控件
            // Keys are column names and values are the row field names passed to CreateTextBox.
            // The dictionary is read by name to get the field and also by position to pick the
            // span. TabColumns must therefore be ordered so that column index 1 is verifyNa and
            // index 2 is z1Ra.
            Dictionary<string, string> identityDic = new Dictionary<string, string>();

            identityDic.Add("verifyVa", "show_idx");
            identityDic.Add("verifyNa", "verify_item");
            identityDic.Add("z1Ra", "ver_z1");
            identityDic.Add("z3Ra", "ver_z3");
            identityDic.Add("verifyEp", "desc");

            // Each item fills grid row iMcol, starting at 1 under the header. iCol is reset to 0,
            // so inside this loop it is the zero-based column index.
            foreach (PrimaryEvaluateInfo itemRow in primaryEvaTable)
            {
                #region 行及列默认值
                iCol = 0;
                int rowSpan = 0;
                string align = string.Empty;
                int colSpan = 1;
                int rowSpan1 = 1;
                #endregion

                #region 处理表问题多行情况
                // This holds for every item, since iMcol runs from 1 to Count. The spans below are
                // computed from the whole collection, not from itemRow, so each row gets the same
                // values.
                if (iMcol <= primaryEvaTable.Count)
                {
                    // If any row has a null or empty verifyNa, colSpan becomes -1 and the verifyNa
                    // text box is left out on every row. Otherwise it is the row count plus one,
                    // so 3 filled rows give 4.
                    if (primaryEvaTable.Any(c => c.verifyNa == "" || c.verifyNa == null))
                    {
                        colSpan = -1;
                    }
                    else
                    {
                        colSpan = primaryEvaTable.Count(c => c.verifyNa != "" && c.verifyNa != null) + 1;
                    }

                    // The condition and the count both use z1Ra. The result is applied to
                    // the z1Ra column.
                    if (primaryEvaTable.Any(c => c.z1Ra == "" || c.z1Ra == null))
                    {
                        rowSpan1 = -1;
                    }
                    else
                    {
                        // With 3 rows whose z1Ra values are all filled, rowSpan1 is 3 + 1 = 4. A
                        // single empty z1Ra makes it -1, which removes that column's text box from
                        // every row.
                        rowSpan1 = primaryEvaTable.Count(c => c.z1Ra != "" && c.z1Ra != null) + 1;
                    }
                }
                #endregion

                foreach (ProjectSpecializedInfo itemColumn in primaryEvaInfo.TabColumns)
                {
                    // FirstOrDefault yields null when no ValidateList entry has this name. The
                    // branch below reads validInfo.Type, so each non-identity column needs a
                    // matching entry.
                    var validInfo = prjInfo.ValidateList.FirstOrDefault(c => c.Name == itemColumn.Name);
                    // The identity column shows the 1-based row number, not a value from the row.
                    if (itemColumn.Identity)
                    {
                        grid.Children.Add(TableHelper.CreateTextBlock(iMcol.ToString(), iMcol, iCol, 0.5, 0.5, HorizontalAlignment.Center, 1, 1, null));
                    }
                    else if (string.IsNullOrEmpty(validInfo.Type) || validInfo.Type == "1")
                    {
                        int curColSpan = 1;
                        // This picks the key at the column's position, so a column index at or
                        // beyond the 5 keys throws an out-of-range error.
                        var curIdentity = identityDic.Keys.ToArray()[iCol];

                        // Only verifyNa and z1Ra take a computed value. Other columns keep 1, so
                        // their text box is always added.
                        switch (curIdentity)
                        {
                            case "verifyNa":
                                {
                                    curColSpan = colSpan;
                                    break;
                                }
                            case "z1Ra":
                                {
                                    curColSpan = rowSpan1;
                                    break;
                                }
                        }

                        // Both branches pass the row's enabled state to CreateTextBox (false here,
                        // true below), so they differ only in where that argument comes from.
                        if (itemRow.IsEnabled == false)
                        {
                            // A curColSpan of -1 places no control, leaving the cell empty.
                            if (curColSpan > 0)
                            {
                                grid.Children.Add(TableHelper.CreateTextBox(itemRow, identityDic[itemColumn.Name], iMcol, iCol, rowSpan, align, 0.5, 0.5, curColSpan, 1, itemRow.IsEnabled, null, Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)), true, HorizontalAlignment.Left));
                            }
                        }
                        else
                        {
                            if (curColSpan > 0)
                            {
                                grid.Children.Add(TableHelper.CreateTextBox(itemRow, identityDic[itemColumn.Name], iMcol, iCol, rowSpan, align, 0.5, 0.5, curColSpan, 1, true, null, Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)), true, HorizontalAlignment.Left));
                            }
                        }
                    }
                    else
                    {
                        // Columns whose validation type is neither empty nor "1" get an empty text
                        // block instead of an editable box.
                        grid.Children.Add(TableHelper.CreateTextBlock("", iMcol, iCol, 0.5, 0.5, HorizontalAlignment.Center, 1, 1, null));
                    }
                    iCol++;
                }

                // After the inner loop iCol equals the number of definition columns, which is the
                // index of the operation column.
                if (itemRow.IsEnabled)
                {
                    //添加按钮
                    Border operation = new Border
                    {
                        BorderBrush = new SolidColorBrush(Colors.Gray),
                        BorderThickness = new Thickness(0, 0, 0.5, 0.5)
                    };

                    //添加按钮
                    StackPanel stopal = new StackPanel();
                    // Each button receives a handler name string and the row's ShowIdx. Add is
                    // shown only on the last row, so with 4 rows only row 4 has it; every enabled
                    // row gets Delete.
                    Button btnAdd = TableHelper.CreateButton("添加行", 40, addProjectSpecialized, itemRow.ShowIdx, HorizontalAlignment.Center);
                    // The right margin keeps Add 10 units away from Delete when both are shown.
                    btnAdd.Margin = new Thickness(0, 0, 10, 0);

                    if (iMcol == primaryEvaTable.Count)
                    {
                        stopal.Children.Add(btnAdd);
                    }

                    //删除按钮
                    Button btnRemove = TableHelper.CreateButton("删除行", 40, deleteProjectSpecialized, itemRow.ShowIdx, HorizontalAlignment.Center);
                    stopal.Children.Add(btnRemove);
                    stopal.Orientation = System.Windows.Controls.Orientation.Horizontal;
                    stopal.HorizontalAlignment = HorizontalAlignment.Center;
                    stopal.VerticalAlignment = VerticalAlignment.Center;
                    operation.Child = stopal;
                    Grid.SetRow(operation, iMcol);
                    Grid.SetRowSpan(operation, 1);
                    Grid.SetColumn(operation, iCol);
                    Grid.SetColumnSpan(operation, 1);
                    grid.Children.Add(operation);
                }
                else
                {
                    // A disabled row gets an empty text block where the buttons would go.
                    grid.Children.Add(TableHelper.CreateTextBlock("", iMcol, iCol, 0.5, 0.5, HorizontalAlignment.Center, 1, 1, null));
                }

                // Moves to the next grid row, so the next item lands one row lower.
                iMcol++;
            }
            #endregion

            // The inner grid becomes the border's child, and the border is the container's only
            // child. EndInit then closes the BeginInit from the start.
            border.Child = grid;
            gridTb.Children.Add(border);
            gridTb.EndInit();
        }
        #endregion

        #region 生成设计组自主验评--主体质量评估(新)
        /// <summary>
        /// 生成设计组自主验评--主体质量评估(新版)
        /// </summary>
        /// <param name="gridTb">模板容器</param>
        /// <param name="primaryEvaTable">设计组自主验评－－主体质量评估【行集合】</param>
        public void CreateSjZbPrimaryTable_NewVersion(Grid gridTb, XElement primaryEvaElement, ProjectEditInfo prjInfo, string addProjectSpecialized = null, string deleteProjectSpecialized = null, string routedEventHandler = null, ThreadSafeObservableCollection<PrimaryEvaluateInfo> primaryEvaTable = null)
        {
            // Like the first method, this returns without changes when the row collection or the
            // container is null.
            if (primaryEvaTable == null || gridTb == null)
            {
                return;
            }

            #region 清空容器内所有元素
            // Same BeginInit/EndInit pairing as the original variant. An early return on a missing
            // table definition leaves the container cleared but ended.
            gridTb.BeginInit();
            gridTb.Children.Clear();
            gridTb.RowDefinitions.Clear();
            gridTb.ColumnDefinitions.Clear();
            #endregion

            Border border = new Border();
            border.VerticalAlignment = VerticalAlignment.Top;

            // The match uses the element's full name as a string, so a namespaced name must be
            // stored in "{namespace}local" form.
            ProjectTable primaryEvaInfo = prjInfo.AllProjectTableList.FirstOrDefault(c => c.CodeTableName == primaryEvaElement.Name.ToString());
            if (primaryEvaInfo == null)
            {
                gridTb.EndInit();
                return;
            }

            Grid grid = new Grid();

            #region 初始化内容值
            //初始化A单元--表头行和列
            int iCol = 1;

            //初始化B单元--质量自主评估隐藏列
            int iMcol = 1;

            //初始化C单元--主体质量评估隐藏列
            int iMPcol = primaryEvaTable.Count;

            // Row 0 is the header and rows 1 to Count hold the items. With 5 items, 6 row
            // definitions exist in total.
            TableHelper.InitRows(1, 30, grid);
            TableHelper.InitRows((iMcol - 1) + iMPcol, grid);
            #endregion

            #region 添加表头

            foreach (ProjectSpecializedInfo itemColumn in primaryEvaInfo.TabColumns)
            {
                if (string.IsNullOrEmpty(itemColumn.Width))
                {
                    TableHelper.InitColumns(1, 50, grid, GridUnitType.Auto);
                }
                else
                {
                    TableHelper.InitColumns(1, Convert.ToDouble(itemColumn.Width) + 15, grid, GridUnitType.Pixel);
                }
                grid.Children.Add(TableHelper.CreateTextBlock(itemColumn.Name, 0, iCol - 1, 1, 1, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground));
                iCol++;
            }

            if (primaryEvaTable != null)
            {
                if (primaryEvaTable.Any(c => c.IsEnabled == true))
                {
                    //操作
                    TableHelper.InitColumns(1, 100, grid, GridUnitType.Pixel);
                    Border borOperation = TableHelper.CreateTextBlock("", 0, iCol - 1, 1, 1, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground);
                    grid.Children.Add(borOperation);
                }
            }
            #endregion

            #region 初始化表单控件
            // Key positions here are verifyVa 0, verifyNa 1, z2Ra 2, z1Ra 3, z3Ra 4 and verifyEp
            // 5. TabColumns must follow this order for the position-based span choice to hit the
            // right columns.
            Dictionary<string, string> identityDic = new Dictionary<string, string>();

            identityDic.Add("verifyVa", "show_idx");
            identityDic.Add("verifyNa", "verify_item");
            identityDic.Add("z2Ra", "ver_z2");
            identityDic.Add("z1Ra", "ver_z1");
            identityDic.Add("z3Ra", "ver_z3");
            identityDic.Add("verifyEp", "desc");

            foreach (PrimaryEvaluateInfo itemRow in primaryEvaTable)
            {
                #region 行及列默认值
                iCol = 0;
                int rowSpan = 0;
                string align = string.Empty;
                int colSpan = 1;
                int rowSpan1 = 1;
                // repetCol is the span value used for the z2Ra column. It is computed the same way
                // as the other two.
                int repetCol = 1;
                #endregion

                #region 处理表问题多行情况
                if (iMcol <= primaryEvaTable.Count)
                {
                    if (primaryEvaTable.Any(c => c.verifyNa == "" || c.verifyNa == null))
                    {
                        colSpan = -1;
                    }
                    else
                    {
                        colSpan = primaryEvaTable.Count(c => c.verifyNa != "" && c.verifyNa != null) + 1;
                    }

                    // With 4 rows all holding z1Ra, rowSpan1 becomes 5. Any empty value makes it
                    // -1 and drops that column's box on every row.
                    if (primaryEvaTable.Any(c => c.z1Ra == "" || c.z1Ra == null))
                    {
                        rowSpan1 = -1;
                    }
                    else
                    {
                        rowSpan1 = primaryEvaTable.Count(c => c.z1Ra != "" && c.z1Ra != null) + 1;
                    }

                    // An empty or null z2Ra on any row sets repetCol to -1 and hides the z2Ra box
                    // everywhere. If 2 rows are all filled, it becomes 3.
                    if (primaryEvaTable.Any(c => c.z2Ra == "" || c.z2Ra == null))
                    {
                        repetCol = -1;
                    }
                    else
                    {
                        repetCol = primaryEvaTable.Count(c => c.z2Ra != "" && c.z2Ra != null) + 1;
                    }
                }
                #endregion

                foreach (ProjectSpecializedInfo itemColumn in primaryEvaInfo.TabColumns)
                {
                    var validInfo = prjInfo.ValidateList.FirstOrDefault(c => c.Name == itemColumn.Name);
                    if (itemColumn.Identity)
                    {
                        grid.Children.Add(TableHelper.CreateTextBlock(iMcol.ToString(), iMcol, iCol, 0.5, 0.5, HorizontalAlignment.Center, 1, 1, null));
                    }
                    else if (string.IsNullOrEmpty(validInfo.Type) || validInfo.Type == "1")
                    {
                        int curColSpan = 1;
                        // With 6 keys, a column at index 6 or more reaching this branch throws.
                        var curIdentity = identityDic.Keys.ToArray()[iCol];

                        // z2Ra, z1Ra and verifyNa take the computed spans. Every other column
                        // keeps 1 and always gets its text box.
                        switch (curIdentity)
                        {
                            case "verifyNa":
                                {
                                    curColSpan = colSpan;
                                    break;
                                }
                            case "z2Ra":
                                {
                                    curColSpan = repetCol;
                                    break;
                                }
                            case "z1Ra":
                                {
                                    curColSpan = rowSpan1;
                                    break;
                                }
                        }

                        if (itemRow.IsEnabled == false)
                        {
                            if (curColSpan > 0)
                            {
                                grid.Children.Add(TableHelper.CreateTextBox(itemRow, identityDic[itemColumn.Name], iMcol, iCol, rowSpan, align, 0.5, 0.5, curColSpan, 1, itemRow.IsEnabled, null, Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)), true, HorizontalAlignment.Left));
                            }
                        }
                        else
                        {
                            if (curColSpan > 0)
                            {
                                grid.Children.Add(TableHelper.CreateTextBox(itemRow, identityDic[itemColumn.Name], iMcol, iCol, rowSpan, align, 0.5, 0.5, curColSpan, 1, true, null, Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)), true, HorizontalAlignment.Left));
                            }
                        }
                    }
                    else
                    {
                        grid.Children.Add(TableHelper.CreateTextBlock("", iMcol, iCol, 0.5, 0.5, HorizontalAlignment.Center, 1, 1, null));
                    }
                    iCol++;
                }

                if (itemRow.IsEnabled)
                {
                    //添加按钮
                    Border operation = new Border
                    {
                        BorderBrush = new SolidColorBrush(Colors.Gray),
                        BorderThickness = new Thickness(0, 0, 0.5, 0.5)
                    };

                    //添加按钮
                    StackPanel stopal = new StackPanel();
                    Button btnAdd = TableHelper.CreateButton("添加行", 40, addProjectSpecialized, itemRow.ShowIdx, HorizontalAlignment.Center);
                    btnAdd.Margin = new Thickness(0, 0, 10, 0);

                    // Add appears only beside the final item. Delete, added below, appears on
                    // every enabled row.
                    if (iMcol == primaryEvaTable.Count)
                    {
                        stopal.Children.Add(btnAdd);
                    }

                    //删除按钮
                    Button btnRemove = TableHelper.CreateButton("删除行", 40, deleteProjectSpecialized, itemRow.ShowIdx, HorizontalAlignment.Center);
                    stopal.Children.Add(btnRemove);
                    stopal.Orientation = System.Windows.Controls.Orientation.Horizontal;
                    stopal.HorizontalAlignment = HorizontalAlignment.Center;
                    stopal.VerticalAlignment = VerticalAlignment.Center;
                    operation.Child = stopal;
                    Grid.SetRow(operation, iMcol);
                    Grid.SetRowSpan(operation, 1);
                    Grid.SetColumn(operation, iCol);
                    Grid.SetColumnSpan(operation, 1);
                    grid.Children.Add(operation);
                }
                else
                {
                    grid.Children.Add(TableHelper.CreateTextBlock("", iMcol, iCol, 0.5, 0.5, HorizontalAlignment.Center, 1, 1, null));
                }

                iMcol++;
            }
            #endregion

            // Wrapping and adding the inner grid, then EndInit, finishes the BeginInit started
            // after the null check.
            border.Child = grid;
            gridTb.Children.Add(border);
            gridTb.EndInit();
        }
        #endregion
    }
}
