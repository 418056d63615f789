/*
 * Builds a WPF Grid as a table of technical review articles: a header row from the project table's
 * columns, then one grid row per article, plus an add/delete button column. The method clears the
 * grid, looks up the project table named by the element's ProjectTableId attribute, and sizes rows
 * and columns. It then fills each article row column by column. Runs of consecutive articles with
 * equal values are merged: later rows get -1 spans and skip their cells, and the first row of a
 * run spans the whole run. BeginInit and EndInit bracket all changes, including the early return
 * when no project table matches.
 */
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.Areas.Kc;
using FileVerification.WPF.ViewModel;
using FileVerification.WPFBase.Core;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Xml.Linq;
namespace FileVerification.WPF.Areas.Kc
{
    public partial class BuildEvaluateGrid_Kc: BuildEvaluateBuss
    {
        #region 技术审查-技术审查情况-9条(GridCell方式)
        /// <summary>
        /// 技术审查-技术审查情况-9条
        /// </summary>
        /// <param name="gridTb"></param>
        /// <param name="detailEvaElement"></param>
        /// <param name="prjInfo"></param>
        /// <param name="addProjectSpecialized">添加专业工程事件</param>
        /// <param name="deleteProjectSpecialized">删除专业工程事件</param>
        /// <param name="AddChildProjectSpecialized">添加专业子工程</param>
        /// <param name="routedEventHandler">全选事件</param>
        /// <param name="detailTable"></param>
        public void CreateKcZbSDetailTable_1_9(Grid gridTb, XElement detailEvaElement, ProjectEditInfo prjInfo, string addProjectSpecialized = null, string deleteProjectSpecialized = null, string AddChildProjectSpecialized = null, string routedEventHandler = null, IList<TechReviewArticles> detailTable = null)
        {
            // Without articles or a target grid nothing is built, and the grid keeps its current
            // contents.
            if (detailTable == null || gridTb == null)
                return;
            // Children, rows and columns are cleared so that a rebuild of the same grid does not
            // stack new cells on top of old ones.
            gridTb.BeginInit();
            gridTb.Children.Clear();
            gridTb.RowDefinitions.Clear();
            gridTb.ColumnDefinitions.Clear();

            //获取专业
            var prjTable = prjInfo.AllProjectTableList.FirstOrDefault(x => x.Id == detailEvaElement.Attribute("ProjectTableId").UnSafeValue());
            // EndInit is called before returning so the earlier BeginInit stays balanced, leaving
            // an emptied grid.
            if (prjTable == null) { gridTb.EndInit(); return; }
            //专业索引
            int ySpecializedIndex = 1;
            //审查条文索引
            var xFileIndex = 1;
            //审查条文数量
            var trcLength = detailTable.Count();
            // Row 0 is the 60-pixel header; the next call adds one row per article, so article n
            // sits in grid row n.
            TableHelper.InitRows(1, 60, gridTb);
            TableHelper.InitRows(xFileIndex - 1 + trcLength, gridTb);

            // Body cells look up this map in two ways: by position, where the nth key is paired
            // with the nth table column, and by the column's own Name, so every column name must
            // be one of these keys.
            Dictionary<string, string> styleProList = new Dictionary<string, string>
            {
                { "Name",  "TbDetailLeft"},
                { "Count",  "TbDetailCenter"},
                { "Statistics",  "TbDetailCenter"},
                { "NotAccepted",  "TbDetailCenter"},
                { "NotApplicable",  "TbDetailCenter"},
                { "OptimizeFile",  "TbDetailDouble"},
                { "Optimize",  "TbDetailDouble"},
                { "OptimizeContent",  "TbDetailRight"},
                { "FileRelate",  "FileNodeNew"}
            };
            //关联文件
            ObservableCollection<string> relateOptions = new ObservableCollection<string>();
            // Options come from the first select list whose Type is FileRelate; when there is
            // none, the list stays empty and the FileRelate column falls back to a plain text box.
            var selectList = prjInfo.SelectList.Where(x => x.Type.Equals("FileRelate")).FirstOrDefault();
            if (selectList != null)
            {
                foreach (OptionInfo itemOption in selectList.OptionList)
                {
                    relateOptions.Add(itemOption.Value);
                }
                // An empty entry is placed first, and only when missing, so the option list always
                // begins with a blank choice.
                if (!relateOptions.Contains(""))
                {
                    relateOptions.Insert(0, "");
                }
            }
          

            // Each table column adds one grid column and one header cell in row 0. The header
            // index starts at 1, so the cells land in columns 0 to n-1.
            foreach (ProjectSpecializedInfo itemColumn in prjTable.TabColumns)
            {
                if (string.IsNullOrEmpty(itemColumn.Width))
                {
                    TableHelper.InitColumns(1, 50, gridTb, GridUnitType.Auto);
                }
                else
                {
                    // A width of "120" gives a 135-pixel column; columns without a width get an
                    // Auto column instead.
                    TableHelper.InitColumns(1, Convert.ToDouble(itemColumn.Width) + 15, gridTb, GridUnitType.Pixel);
                }
                gridTb.Children.Add(TableHelper.CreateTextBlock(itemColumn.Name, 0, ySpecializedIndex - 1, 1, 1, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground));
                ySpecializedIndex++;
            }
            if (detailTable != null)
            {
                // The extra 100-pixel header column appears whenever there are rows, since each row
                // puts its operation cell there, or if at least one article has check options.
                if (detailTable.Count > 0 || detailTable.Any(x => x.CheckOption.Any()))
                {
                    TableHelper.InitColumns(1, 100, gridTb, GridUnitType.Pixel);
                    var checkBlock = TableHelper.CreateTextBlock("", 0, ySpecializedIndex - 1, 1, 1, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground);
                    gridTb.Children.Add(checkBlock);
                }
                
            }
            var j = 1;
            //设置统计表格中间表格内容
            foreach (var itemRow in detailTable)
            {
                // The column index restarts at 0 for every body row. After the column loop it
                // equals the column count, which is the operation column.
                ySpecializedIndex = 0;
                var rowSpanCount = 0;
                var columnSpan = "";
                var width = 1;
                var count = 1;
                // Inside the loop this test always holds, since xFileIndex runs from 1 to the
                // article count.
                if (xFileIndex <= detailTable.Count)
                {
                    //判断上一行的前5列是否和当前列相等              
                    if ((detailTable.Skip(xFileIndex - 2).Take(Math.Min(1, xFileIndex - 1)).Any(x => x.Name == itemRow.Name && x.Count == itemRow.Count && x.Statistics == itemRow.Statistics && x.NotApplicable == itemRow.NotApplicable && x.NotAccepted == itemRow.NotAccepted)))
                    {
                        // -1 marks a row whose first-group cells are covered by a merged cell
                        // above.
                        count = -1;
                    }
                    else
                    {
                        // The span is 1 plus the number of following consecutive articles that
                        // match. For rows A, A, B that share these five values, the first row gets
                        // 2, the second -1 and the third 1.
                        count = (detailTable.Skip(xFileIndex).TakeWhile(x => x.Name == itemRow.Name && x.Count == itemRow.Count && x.Statistics == itemRow.Statistics && x.NotApplicable == itemRow.NotApplicable && x.NotAccepted == itemRow.NotAccepted).Count()) + 1;
                    }
                    //判断上一行的前5列和后6列是否相等
                    if (detailTable.Skip(xFileIndex - 2).Take(Math.Min(1, xFileIndex - 1)).Any(x => x.OptimizeFile == itemRow.OptimizeFile && x.Optimize == itemRow.Optimize && x.OptimizeContent == itemRow.OptimizeContent && x.FileNode == itemRow.FileNode && x.NodeContent == itemRow.NodeContent))
                    {
                        width = -1;
                    }
                    else
                    {
                        width = (detailTable.Skip(xFileIndex).TakeWhile(x => x.OptimizeFile == itemRow.OptimizeFile && x.Optimize == itemRow.Optimize && x.OptimizeContent == itemRow.OptimizeContent && x.FileNode == itemRow.FileNode && x.NodeContent == itemRow.NodeContent).Count()) + 1;
                    }

                }

                #region 创建表格
                foreach (ProjectSpecializedInfo itemColumn in prjTable.TabColumns)
                {
                    // The validation entry is matched by column name; its Type decides whether the
                    // cell is editable content or a blank block.
                    var validate = prjInfo.ValidateList.FirstOrDefault(x => x.Name == itemColumn.Name);
                    //序号
                    if (itemColumn.Identity)
                    {
                        // Merged rows show no serial number. j only advances when a number is
                        // shown, so numbers count groups, not articles.
                        if (width > 0)
                        {
                            // The group's span is passed where header cells pass 1, so one number
                            // covers all merged rows.
                            gridTb.Children.Add(TableHelper.CreateTextBlock((j).ToString(), xFileIndex, ySpecializedIndex, 0.5, 0.5, HorizontalAlignment.Center, width, 1, null));
                            j++;
                        }
                    }
                    //备注、无该项、不适用、不审查、合计
                    else if (String.IsNullOrEmpty(validate.Type)|| validate.Type.Equals("Input"))
                    {
                        var valueWidth = width;
                        // The key is chosen by the column's position, not its name, so reordering
                        // TabColumns changes which rule applies.
                        var name = styleProList.Keys.ToArray()[ySpecializedIndex];
                        if (name == "Name")
                        {
                            // The Name column follows the first-group span. Count, Statistics and
                            // NotAccepted follow the second group; all others always get a span of
                            // 1.
                            valueWidth = count;
                        }
                        else if (name == "Count" || name == "Statistics" || name == "NotAccepted")
                        {
                            valueWidth = width;
                        }
                        else
                        {
                            valueWidth = 1;
                        }

                        //关联文件特殊要求
                        if (name == "FileRelate")
                        {
                            if (relateOptions.Count > 0)
                            {                              
                                // FileNodeNew holds values joined by semicolons; null counts as
                                // empty and blank pieces are dropped, so "a;;b;" selects a and b.
                                string[] valuesFile = (itemRow.FileNodeNew  ?? "").Split(';').Where(x => !string.IsNullOrEmpty(x)).ToArray();
                                CheckComboBoxData checkComboBoxData = new CheckComboBoxData();
                                checkComboBoxData.Items = relateOptions;
                                checkComboBoxData.SelectItems = new ObservableCollection<string>(valuesFile);
                                // The multi-select box is bound to the row's FileNodeNew property
                                // and is offered every FileRelate option.
                                gridTb.Children.Add(TableHelper.CreateMultiComboBox(itemRow, "FileNodeNew", xFileIndex, ySpecializedIndex, checkComboBoxData, itemRow.FileNodeNew, 0, null, gridTb.DataContext, true, true, true));
                            }
                            else
                            {
                                gridTb.Children.Add(TableHelper.CreateTextBox(itemRow, styleProList[itemColumn.Name], xFileIndex, ySpecializedIndex, rowSpanCount, columnSpan, 0.5, 0.5, valueWidth, 1, false, null, Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)), true, HorizontalAlignment.Left));
                            }
                        }
                        else if (name == "Name" || name == "Count" || name == "Statistics" || name == "NotAccepted")
                        {
                            // A span of -1 means a cell above already covers this row, so no box
                            // is added.
                            if (valueWidth > 0)
                            {
                                gridTb.Children.Add(TableHelper.CreateTextBox(itemRow, styleProList[itemColumn.Name], xFileIndex, ySpecializedIndex, rowSpanCount, columnSpan, 0.5, 0.5, valueWidth, 1, name == "NotApplicable", null, Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)), true, HorizontalAlignment.Center));
                            }
                        }
                        else if (name == "NotApplicable" && valueWidth > 0)
                        {
                            // NotApplicable always gets a span of 1 here, so every row has its own
                            // box.
                            gridTb.Children.Add(TableHelper.CreateTextBox(itemRow, styleProList[itemColumn.Name], xFileIndex, ySpecializedIndex, rowSpanCount, columnSpan, 0.5, 0.5, valueWidth, 1, true, null, Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)), true, HorizontalAlignment.Center));
                        }
                        else if (valueWidth > 0)
                        {
                            // OptimizeFile is left-aligned; the remaining input columns are
                            // centred.
                            gridTb.Children.Add(TableHelper.CreateTextBox(itemRow, styleProList[itemColumn.Name], xFileIndex, ySpecializedIndex, rowSpanCount, columnSpan, 0.5, 0.5, valueWidth, 1, true, null, Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)), true, name == "OptimizeFile" ? HorizontalAlignment.Left : HorizontalAlignment.Center));
                        }
                    }
                    else
                    {
                        // Columns whose validation type is set and is not Input get an empty
                        // placeholder cell.
                        gridTb.Children.Add(TableHelper.CreateTextBlock("", xFileIndex, ySpecializedIndex, 0.5, 0.5, HorizontalAlignment.Center, 1, 1, null));
                    }

                    ySpecializedIndex++;
                }

                //Tab页操作三行添加删除操作

                var operationProjTable = new Dictionary<string, string>();
                // Each row starts a new dictionary holding the project table Id under
                // AddOrderChild.
                operationProjTable.Add("AddOrderChild", prjTable.Id);
                // Only editable articles get buttons; other rows get an empty cell, so the
                // operation column stays filled.
                if (itemRow.IsCanEdit)
                {
                    Border border = new Border()
                    {
                        BorderBrush = new SolidColorBrush(Colors.Gray),
                        BorderThickness = new Thickness(0, 0, 0.5, 0.5),
                    };

                    // Both buttons share one RowEditData carrying the current article, so the add
                    // and delete handlers know which row they act on.
                    RowEditData<TechReviewArticles> vm = new RowEditData<TechReviewArticles>();
                    vm.CurrentRowData = itemRow;
                    StackPanel stackPanel = new StackPanel();
                    // The handler names passed in are handed to CreateButton for the add and
                    // delete buttons.
                    Button button = TableHelper.CreateButton("新增", 40, addProjectSpecialized, vm, HorizontalAlignment.Center);
                    button.Margin = new Thickness(0, 0, 10, 0);

                    stackPanel.Children.Add(button);
                    button = TableHelper.CreateButton("删除", 40, deleteProjectSpecialized, vm, HorizontalAlignment.Center);
                    stackPanel.Children.Add(button);

                    stackPanel.Orientation = System.Windows.Controls.Orientation.Horizontal;
                    stackPanel.HorizontalAlignment = HorizontalAlignment.Center;
                    stackPanel.VerticalAlignment = VerticalAlignment.Center;

                    border.Child = stackPanel;
                    Grid.SetRow((UIElement)border, xFileIndex);
                    // rowSpanCount stays 0, so the button cell always spans a single row.
                    Grid.SetRowSpan((UIElement)border, rowSpanCount == 0 ? 1 : rowSpanCount);

                    Grid.SetColumn((UIElement)border, ySpecializedIndex);
                    Grid.SetColumnSpan((UIElement)border, 1);
                    gridTb.Children.Add(border);
                }
                else
                    gridTb.Children.Add(TableHelper.CreateTextBlock("", xFileIndex, ySpecializedIndex, 0.5, 0.5, HorizontalAlignment.Center, 1, 1, null));
                #endregion
                // Moves to the next grid row; the merge checks also use this index to find the
                // current, previous and following articles.
                xFileIndex++;

            }

            gridTb.EndInit();
            // UpdateLayout forces a layout pass at once, so the rebuilt table is measured before
            // the method returns.
            gridTb.UpdateLayout();
        }
        #endregion
    }
}
