/*
 * Builds a WPF evaluation grid from a list of TechReviewArticles rows, laid out by the columns of
 * the project table whose Id is "Id35". Row 0 holds the headers, and each item fills one grid row
 * below it. The editor for each cell is chosen by three things: the column's validation type, its
 * position in a fixed map of score columns, and the group string. The editors receive the row
 * object and a property name. In group "3.2.2" each row also gets add and delete buttons, and the
 * header gets an add button, all wired to the handler names the caller passes in.
 */
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPFBase.Core;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Xml.Linq;

namespace FileVerification.WPF.Areas.Sj
{
    /// <summary>
    /// 生成评估表格
    /// </summary>
    public partial class BuildEvaluateGrid_Sj : BuildEvaluateBuss
    {
        /// <summary>
        /// Does nothing if the list or the grid is null. Otherwise it clears the grid and rebuilds
        /// it between BeginInit and EndInit, so every exit after BeginInit must call EndInit.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CreateSjZbDetailTable_1_12(Grid gridTb, XElement detailEvaElement, ProjectEditInfo prjInfo, string addProjectSpecialized = null, string deleteProjectSpecialized = null, string AddChildProjectSpecialized = null,
            string routedEventHandler = null, IList<TechReviewArticles> detailTable = null, string group = null)
        {


            if (detailTable == null || gridTb == null)
            {
                return;
            }

            gridTb.BeginInit();
            gridTb.Children.Clear();
            gridTb.RowDefinitions.Clear();
            gridTb.ColumnDefinitions.Clear();

            // Without this table there is no column layout, so nothing is drawn, and EndInit still
            // closes the BeginInit above.
            var tabInfo = prjInfo.AllProjectTableList.FirstOrDefault(q => q.Id == "Id35");

            if (tabInfo == null)
            {
                gridTb.EndInit();
                return; //没有表格
            }
            // columnCount counts from 1 during the header pass and is reset to 0 for data rows.
            // rowCount starts at 1 because row 0 is the header.
            int columnCount = 1;
            int rowCount = 1;
            int rowData = detailTable.Count;


            #region 初始化行

            // Adds a header row of height 30, then one row per item. rowCount - 1 + rowData is
            // just the item count, so 5 items give rows 1 to 5.
            TableHelper.InitRows(1, 30, gridTb);
            TableHelper.InitRows(rowCount - 1 + rowData, gridTb);

            #endregion

            // The key for a cell is picked by column position, as the key at index columnCount,
            // where the position counts every table column including the identity column. The
            // property name is then looked up by the column's own name, so the columns must both
            // follow this order and carry these names.
            var gridDict = new Dictionary<string, string>();
            gridDict.Add("OldScore", "Rating_1");
            gridDict.Add("SelfEvaluation", "Rating_2_1");
            gridDict.Add("ExpertScore", "Rating_3_1");
            gridDict.Add("WeightScore", "Rating_Value_1");
            gridDict.Add("ScoreScore", "Rating_Value_2");

            // Choices for the multi-select editor come from the select list with Code "JLX". An
            // empty choice is put first if the list lacks one. With no such list, options stays
            // empty and SelfEvaluation falls back to a text box.
            ObservableCollection<String> options = new ObservableCollection<String>();
            var selectInfo = prjInfo.SelectList.Where(q => q.Code == "JLX").FirstOrDefault();

            if (selectInfo != null)
            {
                foreach (var item in selectInfo.OptionList)
                {
                    options.Add(item.Value);
                }
                if (!options.Contains(""))
                {
                    options.Insert(0, "");
                }
            }

            #region 绑定数据的列

            foreach (var tabThead in tabInfo.TabColumns)
            {
                // A column with no width gets Auto sizing, with 50 passed as the size. Otherwise
                // it gets its width plus 15, so "80" gives 95.
                if (string.IsNullOrEmpty(tabThead.Width))
                    TableHelper.InitColumns(1, 50, gridTb, GridUnitType.Auto);
                else
                    TableHelper.InitColumns(1, Convert.ToDouble(tabThead.Width) + 15, gridTb);
                // Header cells go in row 0, at columnCount - 1 because the counter is 1-based in
                // this loop.
                gridTb.Children.Add(TableHelper.CreateTextBlock(tabThead.Name, 0, columnCount - 1, 1, 1,
                   HorizontalAlignment.Center, 1, 1,
                      TableHelper.TabHaedBackground));
                columnCount++;
            }
            #endregion

            // Adds one extra 100-wide column after the data columns, with a blank header. In group
            // "3.2.2" it holds each row's add and delete buttons.
            TableHelper.InitColumns(1, 100.0, gridTb);

            var tbF = TableHelper.CreateTextBlock("", 0, columnCount - 1, 1, 1, HorizontalAlignment.Center, 1, 1,
                          TableHelper.TabHaedBackground);
            gridTb.Children.Add(tbF);


            // This is the sequence number shown in the identity column, and it only advances when
            // a number is drawn.
            int disIndex = 1;

            foreach (var thead in detailTable)
            {



                // The reset makes columnCount match the grid column index of each table column in
                // this row.
                columnCount = 0;

                int rowSpan = -1, row2Span = -1;

                // The spans are computed on the first row only; later rows keep -1 and draw
                // neither cell. A span of -1 means a row with Id "add" or "total" exists, and
                // that cell is then not drawn. Otherwise the span covers all rows, e.g. 4 rows
                // with none marked "total" give rowSpan 4.
                if (rowCount == 1)
                {
                    if (detailTable.Any(q => q.Id != null && q.Id == "add"))
                    {
                        row2Span = -1;
                    }
                    else
                    {
                        row2Span = detailTable.Count(q => q.Id == null || q.Id != "add");
                    }
                    if (detailTable.Any(q => q.Id != null && q.Id == "total"))
                    {
                        rowSpan = -1;
                    }
                    else
                    {
                        rowSpan = detailTable.Count(q => q.Id == null || q.Id != "total");
                    }
                }

                {
                    foreach (var itemColumn in tabInfo.TabColumns)
                    {
                        // Looks up the column's validation entry by name. An empty Type or "11"
                        // gives a score editor, and any other Type gives a blank read-only cell.
                        var valid = prjInfo.ValidateList.FirstOrDefault(q => q.ColumnName == itemColumn.Name);
                        if (itemColumn.Identity)
                        {
                            #region 序号

                            // The number is drawn only when rowSpan is positive, which happens
                            // only on the first row and only if no item has Id "total". It then
                            // spans all the rows.
                            if (rowSpan > 0)
                            {
                                gridTb.Children.Add(TableHelper.CreateTextBlock(disIndex.ToString(),
                                    rowCount, columnCount,
                                    0.5, (double)0.5,
                                  HorizontalAlignment.Center,
                                  rowSpan, 1));
                                disIndex++;
                            }


                            #endregion
                        }
                        else if (string.IsNullOrEmpty(valid.Type) || valid.Type == "11")
                        {


                            int td_col = rowSpan;
                            // td_col is the row span of the cell. OldScore uses row2Span, making
                            // it one merged cell drawn on the first row, while every other score
                            // column spans 1 row. The starting value rowSpan is always
                            // overwritten.
                            string key = gridDict.Keys.ToArray()[columnCount];
                            if (key == "OldScore")
                            {
                                td_col = row2Span;
                            }
                            else
                                td_col = 1;
                            if (key == "SelfEvaluation")
                            {

                                if (options.Count > 0)
                                {
                                    // Stored selections are separated by semicolons, and empty
                                    // pieces are dropped, so "A;;B" selects A and B.
                                    var dicesa = (thead.FileNodeNew ?? "").Split(';').Where(q => q != "").ToArray();
                                    var checkComboBox = new CheckComboBoxData();
                                    checkComboBox.Items = options;
                                    checkComboBox.SelectItems = new ObservableCollection<string>(dicesa);
                                    gridTb.Children.Add(TableHelper.CreateMultiComboBox(thead, "FileNodeNew",
                                       rowCount, columnCount, checkComboBox, thead.FileNodeNew, 0, null, gridTb.DataContext, true, true, true));
                                }
                                else
                                {

                                    // Without a choice list, SelfEvaluation is a left-aligned text
                                    // box whose editability follows the row's IsCanEdit.
                                    gridTb.Children.Add(
                                              TableHelper.CreateTextBox(thead, gridDict[itemColumn.Name], rowCount, columnCount, 0, "", 0.5, 0.5, td_col, 1, thead.IsCanEdit, null, Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)), true, HorizontalAlignment.Left));

                                }
                            }
                            else if (group == "3.1.5" || group == "3.2.1")
                            {
                                // Groups 3.1.5 and 3.2.1 show scores read-only. The td_col > 0
                                // check skips OldScore wherever row2Span is -1.
                                if (td_col > 0)
                                    gridTb.Children.Add(
                                           TableHelper.CreateTextBox(thead, gridDict[itemColumn.Name], rowCount, columnCount, 0, "", 0.5, 0.5, td_col, 1, false, null, Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)), true, HorizontalAlignment.Center));
                            }
                            else if (group == "3.2.2")
                            {
                                // In group 3.2.2 every score column is editable except OldScore.
                                if (td_col > 0)
                                    gridTb.Children.Add(
                                           TableHelper.CreateTextBox(thead, gridDict[itemColumn.Name], rowCount, columnCount, 0, "", 0.5, 0.5, td_col, 1, key != "OldScore", null, Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)), true, HorizontalAlignment.Center));
                            }
                            else
                            {
                                // In any other group all score columns are editable.
                                if (td_col > 0)
                                    gridTb.Children.Add(
                                           TableHelper.CreateTextBox(thead, gridDict[itemColumn.Name], rowCount, columnCount, 0, "", 0.5, 0.5, td_col, 1, true, null, Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)), true, HorizontalAlignment.Center));
                            }

                        }
                        else
                        {
                            // A blank cell is placed so this column still has an element in this
                            // row.
                            gridTb.Children.Add(
                                 TableHelper.CreateTextBlock("", rowCount, columnCount, 0.5, 0.5, HorizontalAlignment.Center));
                        }

                        // The counter advances even when nothing was drawn, so the position-based
                        // key lookup stays aligned with the columns.
                        columnCount++;
                    }

                }


                #region 添加

                if (group == "3.2.2")
                {
                    // The border draws only right and bottom lines, 0.5 thick, the same as the 0.5
                    // values passed to the cells above.
                    Border b = new Border()
                    {
                        BorderBrush = new SolidColorBrush(Colors.Gray),

                        BorderThickness = new Thickness(0, 0, 0.5, 0.5)
                    };

                    // Both buttons get the same wrapper holding this row, so each handler can tell
                    // which row it acts on.
                    var editRow = new RowEditData<TechReviewArticles>();
                    editRow.CurrentRowData = thead;
                    var allSp = new StackPanel();
                    var addButtons = TableHelper.CreateButton("添加", 40, addProjectSpecialized, editRow, HorizontalAlignment.Center);
                    addButtons.Margin = new Thickness(0, 0, 10, 0);
                    allSp.Children.Add(addButtons);
                    addButtons = TableHelper.CreateButton("删除", 40, deleteProjectSpecialized, editRow, HorizontalAlignment.Center);

                    allSp.Children.Add(addButtons);
                    allSp.Orientation = Orientation.Horizontal;
                    allSp.HorizontalAlignment = HorizontalAlignment.Center;
                    allSp.VerticalAlignment = VerticalAlignment.Center;
                    b.Child = allSp;
                    Grid.SetRow(b, rowCount);
                    Grid.SetRowSpan(b, 1);
                    // Here columnCount equals TabColumns.Count, which is the extra 100-wide
                    // column.
                    Grid.SetColumn(b, columnCount);
                    Grid.SetColumnSpan(b, 1);
                    gridTb.Children.Add(b);

                }




                #endregion
                // The next item goes on the next grid row.
                rowCount++;
                if (group == "3.2.2")
                {
                    #region 添加一行

                    // This runs inside the row loop, so one Auto column is added and one header
                    // button is placed per data row. The button goes in row 0, at column
                    // TabColumns.Count + 1, just right of the action column.
                    TableHelper.InitColumns(1, 30, gridTb, GridUnitType.Auto);
                    // The tag "Add-" plus the group (the key DetailEvaluateViewModel_Sj.AddRow reads) is
                    // passed to the add handler in place of a row wrapper.
                    var addButton = TableHelper.CreateButton("添加", 0, tabInfo.TabColumns.Count + 1, 1, 1, 60, addProjectSpecialized, "Add-" + group, HorizontalAlignment.Center, 1, 1,
                        TableHelper.TabHaedBackground, null);
                    gridTb.Children.Add(addButton);
                    #endregion
                }

            }

            // EndInit closes the BeginInit above. UpdateLayout then runs measure and arrange at
            // once, so the new cells are sized before the method returns.
            gridTb.EndInit();
            gridTb.UpdateLayout();
        }


    }
}
