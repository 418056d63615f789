/*
 * Builds the WPF grids for one evaluation area: a detail checklist table and a primary-item table.
 * Each Create method looks up its column configuration in ProjectEditInfo.AllProjectTableList by
 * the XML node's Pid attribute. The four overrides are entry points that pass fixed handler names
 * to those Create methods, and the two primary overrides choose between two primary layouts by the
 * project's update version. Each Create method clears the target Grid, writes a header row from
 * config.TabColumns, then adds one row per item of the bound collection. It merges cells of rows
 * that share a grouping key and appends an action column with add and delete buttons. Cells are
 * made through TableHelper and bound to the row property that a local header-to-property map gives
 * for each column.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Media;
using System.Xml.Linq;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModel;
using FileVerification.WPFBase.Core;
using System.Linq;
using FileVerification.WPF.ViewModelBase;
using System.Windows;

namespace FileVerification.WPF.Areas.Jalnolix
{
    /// <summary>
    /// Area-specific grid builder; the base BuildEvaluateBuss supplies the ViewModel member and the
    /// virtual Build methods overridden here, and every layout is built in code rather than from a
    /// template.
    /// </summary>
    public class BuildEvaluateGrid_Jalnolix : BuildEvaluateBuss
    {
        public override void BuildDetailEvaluateGrid(DetailEvaluateViewModel detailVm, XElement detailEvaElement, ProjectEditInfo prjInfo,
            ThreadSafeObservableCollection<TechReviewArticles> detailTable,
            Grid GridTb, string tabId = "")
        {
            // Stores the view model on the inherited ViewModel member before building; the primary
            // builders below read their view model but never assign it.
            ViewModel = detailVm;
            // tabId is not read; the handler name strings given here are what the table's add,
            // delete and child-row buttons are wired to.
            CreateJalnoLixDetailTable(GridTb, detailEvaElement, prjInfo, "AddRow", "DeleteRow", "AddChildRow", "ExcuteHandle", detailTable);
        }

        /// <summary>
        /// Builds the Swb variant exactly like the detail grid above: same handler names, same
        /// table method, same ViewModel assignment.
        /// </summary>
        public override void BuildDetailEvaluateSwbGrid(DetailEvaluateViewModel detailVm, XElement detailEvaElement, ProjectEditInfo prjInfo, ThreadSafeObservableCollection<TechReviewArticles> detailTable, Grid GridTb, string tabId = "")
        {
            ViewModel = detailVm;
            CreateJalnoLixDetailTable(GridTb, detailEvaElement, prjInfo, "AddRow", "DeleteRow", "AddChildRow", "ExcuteHandle", detailTable);
        }

        /// <summary>
        /// 构建一般项，重点项grid表
        /// </summary>
        /// <param name="detailVm">视图模型</param>
        /// <param name="primaryEvaElement">一般项评分的节点</param>
        /// <param name="prjInfo">项目信息</param>
        /// <param name="detailTable">表格绑定数据</param>
        /// <param name="GridTb">需创建表格的Grid</param>
        public override void BuildPrimaryEvaluateGrid(PrimaryEvaluateTableViewModel detailVm,
            XElement primaryEvaElement,
            ProjectEditInfo prjInfo,
            ThreadSafeObservableCollection<PrimaryEvaluateInfo> detailTable,
         Grid GridTb, string tabId = "")
        {

            // SortIdxCompare of the project's current update version against the key "20220201"
            // picks the layout. True builds the six-column table with four merge keys and a
            // multi-select 备注 column; false builds the older table with two merge keys.
            if (((PrimaryEvaluateTableViewModel)detailVm).CurrentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion.SortIdxCompare("20220201", false))
            {
                // Handler names mirror the detail builder except that no child-row handler is
                // passed, because primary rows have no child rows.
                CreateJalnoLixPrimaryTableNew(GridTb, primaryEvaElement, prjInfo, "AddRow", "DeleteRow", "ExcuteHandle", detailTable);
            }
            else
            {
                CreateJalnoLixPrimaryTable(GridTb, primaryEvaElement, prjInfo, "AddRow", "DeleteRow", "ExcuteHandle", detailTable);
            }
        }

        /// <summary>
        /// Swb variant with the same version test and the same two layouts as
        /// BuildPrimaryEvaluateGrid.
        /// </summary>
        public override void BuildPrimaryEvaluateSwbGrid(PrimaryEvaluateTableViewModel detailVm, XElement primaryEvaElement, ProjectEditInfo prjInfo, ThreadSafeObservableCollection<PrimaryEvaluateInfo> detailTable, Grid GridTb, string tabId = "")
        {
            if (((PrimaryEvaluateTableViewModel)detailVm).CurrentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion.SortIdxCompare("20220201", false))
            {
                CreateJalnoLixPrimaryTableNew(GridTb, primaryEvaElement, prjInfo, "AddRow", "DeleteRow", "ExcuteHandle", detailTable);
            }
            else
            {
                CreateJalnoLixPrimaryTable(GridTb, primaryEvaElement, prjInfo, "AddRow", "DeleteRow", "ExcuteHandle", detailTable);
            }
        }
        /// <summary>
        /// 创建明细评价表格
        /// </summary>
        /// <param name="gridTb">需创建表格的Grid</param>
        /// <param name="detailEvaElement">详细评分的节点</param>
        /// <param name="prjInfo">项目信息</param>
        /// <param name="addProjectSpecialized">添加节点绑定事件</param>
        /// <param name="deleteProjectSpecialized">删除节点绑定事件</param>
        /// <param name="detailTable">表格绑定数据</param>
        public void CreateJalnoLixDetailTable(Grid gridTb, XElement detailEvaElement, ProjectEditInfo prjInfo,
            string addProjectSpecialized = null, string deleteProjectSpecialized = null,
            string AddChildProjectSpecialized = null, string routedEventHandler = null,
            ThreadSafeObservableCollection<TechReviewArticles> detailTable = null)
        {
            // When either the collection or the Grid is missing, nothing is built and the Grid
            // keeps whatever content it had.
            if (detailTable == null || gridTb == null)
            {
                return;
            }
            // BeginInit is paired with EndInit in the finally block below, so EndInit runs even on
            // the early return for a missing config or when a cell helper throws.
            gridTb.BeginInit();
            try
            {
            // All three collections are cleared so that a repeated call rebuilds the table from
            // scratch instead of stacking a second table on the first.
            gridTb.Children.Clear();
            gridTb.RowDefinitions.Clear();
            gridTb.ColumnDefinitions.Clear();
            // The detail node must carry a Pid attribute; its value selects the configuration
            // whose TabColumns drive both the header and the body cells.
            var config = prjInfo.AllProjectTableList.FirstOrDefault(p => p.Pid == detailEvaElement.Attribute("Pid").Value);

            // Returning here still runs the finally block, so EndInit is called, but UpdateLayout
            // is skipped and the Grid is left empty.
            if (config == null) return;

            //table表总列数
            int TotalColumn = 1;

            #region 行
            // Row 0 holds the header, so content starts at row 1; rowIndex advances once per item
            // and always equals the item's 1-based position.
            int rowIndex = 1;
            // One content row per item follows the 40-pixel header row; with 5 items the Grid gets
            // rows 0 to 5.
            int totalRowCount = detailTable.Count;
            //第0行为表头
            TableHelper.InitRows(1, 40, gridTb);
            //第rowIndex行为内容行
            TableHelper.InitRows(rowIndex - 1 + totalRowCount, gridTb);

            #endregion

            #region 列
            // Maps each header name to the row property its cell binds to. Body cells fetch a key
            // by column position (dic.Keys.ToArray()[TotalColumn]), so config.TabColumns must list
            // these eight headers in this same order. dic[itemColumn.Name] must also find each
            // text column's header name.
            var dic = new Dictionary<string, string>
            {
                {"序号", "Id"},
                {"确认方式","ProveType"},
                {"类型", "TypeId" },
                {"检查内容", "FileNodeNew"},
                { "NA", "NA" },
                {"符合", "FactTxt"},
                {"不符合", "NFactTxt"},
                {"说明", "Explain" }
            };

            #region 表头
            // True when any row in the whole table has PfName "是"; it selects the label of the
            // child-row button drawn in the action column.
            bool isHaveChild = detailTable.Any(p => p.PfName == "是");
            // TotalColumn starts at 1 and each header goes to column TotalColumn - 1. With n
            // configured columns, headers fill columns 0 to n-1 and TotalColumn ends at n+1, which
            // places the extra header below in column n.
            foreach (ProjectSpecializedInfo item in config.TabColumns)
            {
                if (string.IsNullOrEmpty(item.Width))
                {
                    // An empty Width gives an Auto column; otherwise Width must parse as a number
                    // and 15 pixels of padding are added, so Width "120" becomes a 135-pixel
                    // column.
                    TableHelper.InitColumns(1, 50, gridTb, GridUnitType.Auto);
                }
                else
                {
                    TableHelper.InitColumns(1, Convert.ToDouble(item.Width) + 15, gridTb, GridUnitType.Pixel);
                }
                gridTb.Children.Add(TableHelper.CreateTextBlock(item.Name, 0, TotalColumn - 1, 1, 1, HorizontalAlignment.Center, tabHaedBackground: TableHelper.TabHaedBackground));
                TotalColumn++;
            }

            if (detailTable is object)
            {
                // The extra 100-pixel column with a blank header is added only when at least one
                // row is read-only (IsCanEdit false), since those rows are the ones given a button
                // panel in that column.
                if (detailTable.Any(p => p.IsCanEdit == false))
                {
                    TableHelper.InitColumns(1, 100, gridTb, GridUnitType.Pixel);
                    Border border = TableHelper.CreateTextBlock("", 0, TotalColumn - 1, 1, 1, HorizontalAlignment.Center, tabHaedBackground: TableHelper.TabHaedBackground);
                    gridTb.Children.Add(border);
                }
            }
            #endregion

            // Numbers the identity column; it advances only on rows that lead a merged group, so
            // groups are numbered 1, 2, 3 with no gaps for follower rows.
            int index = 1;
            //表内容
            foreach (TechReviewArticles itemRow in detailTable)
            {
                // TotalColumn is reset per row and from here on is both the grid column index and
                // the position used to pick a dic key.
                TotalColumn = 0;
                int rowSpan = 0;
                // Passed to every text box in the row. It is set from InputValid only in the 符合
                // and 不符合 columns of the special row and is not reset between columns, so later
                // columns of that row receive the last value set.
                string result = string.Empty;
                int columnSpan = 1;

                if (rowIndex <= detailTable.Count)
                {
                    // Rows with the same Title and TitleNum form one merged group, so each row
                    // must be a ReviewArticles and each Idx an integer string for int.Parse. A row
                    // that has a partner with a smaller Idx is a follower and gets -1, which
                    // suppresses its merged cells. The leader's span is 1 plus the number of
                    // partners with a larger Idx. Example: three rows sharing Title and TitleNum
                    // with Idx 4, 5 and 6 get spans 3, -1 and -1.
                    if (detailTable.Any(x => ((ReviewArticles)x).Title == ((ReviewArticles)itemRow).Title && ((ReviewArticles)x).TitleNum == ((ReviewArticles)itemRow).TitleNum && int.Parse(((ReviewArticles)x).Idx) < int.Parse(((ReviewArticles)itemRow).Idx)))
                    {
                        columnSpan = -1;
                    }
                    else
                    {
                        columnSpan = detailTable.Count(x => ((ReviewArticles)x).Title == ((ReviewArticles)itemRow).Title && ((ReviewArticles)x).TitleNum == ((ReviewArticles)itemRow).TitleNum && int.Parse(((ReviewArticles)x).Idx) > int.Parse(((ReviewArticles)itemRow).Idx)) + 1;
                    }
                }

                foreach (var itemColumn in config.TabColumns)
                {
                    // The column's validation entry is found by column Id; its Type decides
                    // whether the column is drawn as a bound text box or as an empty placeholder.
                    var valid = prjInfo.ValidateList.FirstOrDefault(a => a.Id == itemColumn.Id);
                    // The number is placed only on the leading row, with the group's span, so
                    // follower rows leave this column empty.
                    if (itemColumn.Identity)
                    {
                        //编号
                        if (columnSpan > 0)
                        {
                            gridTb.Children.Add(TableHelper.CreateTextBlock((index).ToString(), rowIndex, TotalColumn, 0.5, 0.5, HorizontalAlignment.Center, columnSpan, 1));
                            index++;
                        }
                    }
                    else if (string.IsNullOrEmpty(valid.Type) || valid.Type == "Txt" || valid.Type == "MultiTxt")
                    {
                        int cellSpan = columnSpan;
                        // The key comes from the column's position rather than its name, so the
                        // configuration may not have more columns than dic has entries.
                        string columnKey = dic.Keys.ToArray()[TotalColumn];

                        // The first four keys take the group span, so follower rows (span -1) draw
                        // nothing in them; NA, 符合, 不符合 and 说明 use span 1 and appear on every row.
                        switch (columnKey)
                        {
                            case "序号":
                            case "确认方式":
                            case "类型":
                            case "检查内容":
                                {
                                    cellSpan = columnSpan;
                                    break;
                                }

                            default:
                                {
                                    cellSpan = 1;
                                    break;
                                }
                        }

                        //内容部分
                        switch (columnKey)
                        {
                            case "NA":
                                {
                                    // In the NA column, the row with TitleNum "1.1.1" and Title
                                    // "机械部分" gets true for the flag that other cells fill from
                                    // IsCanEdit; every other row gets false. Cell width comes from
                                    // the column's Width via ToDecimal.
                                    if (((ReviewArticles)itemRow).TitleNum == "1.1.1" && ((ReviewArticles)itemRow).Title == "机械部分")
                                    {
                                        if (cellSpan > 0)
                                        {
                                            gridTb.Children.Add(TableHelper.CreateTextBox(itemRow, dic[itemColumn.Name], rowIndex, TotalColumn, rowSpan, result, 0.5, 0.5, cellSpan, 1, true, null, Convert.ToDouble(((string)itemColumn.Width).ToDecimal())));
                                        }
                                    }
                                    else if (cellSpan > 0)
                                    {
                                        gridTb.Children.Add(TableHelper.CreateTextBox(itemRow, dic[itemColumn.Name], rowIndex, TotalColumn, rowSpan, result, 0.5, 0.5, cellSpan, 1, false, null, Convert.ToDouble(((string)itemColumn.Width).ToDecimal())));
                                    }
                                    break;
                                }

                            case "符合":
                            case "不符合":
                                {
                                    // For that same special row, the 符合 and 不符合 cells receive the
                                    // column's InputValid as their result argument and a true
                                    // flag. All other rows pass the unchanged empty result and
                                    // false.
                                    if (((ReviewArticles)itemRow).TitleNum == "1.1.1" && ((ReviewArticles)itemRow).Title == "机械部分")
                                    {
                                        result = itemColumn.InputValid;
                                        if (cellSpan > 0)
                                        {
                                            gridTb.Children.Add(TableHelper.CreateTextBox(itemRow, dic[itemColumn.Name], rowIndex, TotalColumn, rowSpan, result, 0.5, 0.5, cellSpan, 1, true, null, Convert.ToDouble(((string)itemColumn.Width).ToDecimal())));
                                        }
                                    }
                                    else if (cellSpan > 0)
                                    {
                                        gridTb.Children.Add(TableHelper.CreateTextBox(itemRow, dic[itemColumn.Name], rowIndex, TotalColumn, rowSpan, result, 0.5, 0.5, cellSpan, 1, false, null, Convert.ToDouble(((string)itemColumn.Width).ToDecimal())));
                                    }
                                    break;
                                }

                            default:
                                {
                                    // Both branches pass a flag equal to the row's IsCanEdit;
                                    // cellSpan alone decides whether a cell is drawn, so followers
                                    // skip the merged first four columns.
                                    if (!itemRow.IsCanEdit)
                                    {
                                        if (cellSpan > 0)
                                        {
                                            gridTb.Children.Add(TableHelper.CreateTextBox(itemRow, dic[itemColumn.Name], rowIndex, TotalColumn, rowSpan, result, 0.5, 0.5, cellSpan, 1, itemRow.IsCanEdit, null, Convert.ToDouble(((string)itemColumn.Width).ToDecimal())));
                                        }
                                    }
                                    else if (cellSpan > 0)
                                    {
                                        gridTb.Children.Add(TableHelper.CreateTextBox(itemRow, dic[itemColumn.Name], rowIndex, TotalColumn, rowSpan, result, 0.5, 0.5, cellSpan, 1, true, null, Convert.ToDouble(((string)itemColumn.Width).ToDecimal())));
                                    }
                                    break;
                                }
                        }
                    }
                    else
                    {
                        //文本部分，输入控件，复选框
                        gridTb.Children.Add(TableHelper.CreateTextBlock("", rowIndex, TotalColumn, 0.5, 0.5, HorizontalAlignment.Center));
                    }

                    // Advancing here moves both the grid column and the dic key position for the
                    // next configured column.
                    TotalColumn++;
                }

                Dictionary<string, string> properties = new Dictionary<string, string>();
                properties.Add("EvaId", config.Id);

                //最后一列为添加子项
                if (!itemRow.IsCanEdit)
                {
                    // After the column loop, TotalColumn equals the configured column count, which
                    // is the index of the extra action column. Read-only rows get a bordered panel
                    // there.
                    Border border = new Border
                    {
                        BorderBrush = new SolidColorBrush(Colors.Gray),
                        BorderThickness = new Thickness(0, 0, 0.5, 0.5)
                    };
                    StackPanel stackPanel = new StackPanel();
                    //只在指定行显示添加删除按钮
                    if (itemRow.PfName == "是")
                    {
                        // Only rows with PfName "是" get a button, wired to the literal
                        // "AddChildRow" handler name; isHaveChild decides between the 删除 and 添加
                        // labels and the bool argument.
                        Button button;
                        if (isHaveChild)
                        {
                            button = TableHelper.CreateButton("删除", 45, "AddChildRow", false, HorizontalAlignment.Left);
                            button.Height = 40;
                        }
                        else
                        {
                            button = TableHelper.CreateButton("添加", 45, "AddChildRow", true, HorizontalAlignment.Left);
                            button.Height = 40;
                        }
                        stackPanel.Children.Add(button);

                        // Padding is applied only to panels that actually hold a button, so empty
                        // action cells of read-only rows stay compact.
                        border.Padding = new Thickness(10);
                    }

                    stackPanel.HorizontalAlignment = HorizontalAlignment.Center;
                    stackPanel.VerticalAlignment = VerticalAlignment.Center;

                    border.Child = stackPanel;
                    // Places the panel in this row's action column with a single-cell span.
                    Grid.SetRow(border, rowIndex);
                    Grid.SetRowSpan(border, 1);
                    Grid.SetColumn(border, TotalColumn);
                    Grid.SetColumnSpan(border, 1);
                    gridTb.Children.Add(border);
                }
                else
                {
                    // Editable rows get only an empty bordered placeholder in the action column.
                    gridTb.Children.Add(TableHelper.CreateTextBlock("", rowIndex, TotalColumn, 0.5, 0.5, HorizontalAlignment.Center));
                }


                // The row with TitleNum "1.1.1" and Title "机械部分" also gets add and delete buttons
                // in the same action cell as the element added just above, so both elements occupy
                // that cell.
                if (((ReviewArticles)itemRow).TitleNum == "1.1.1" && ((ReviewArticles)itemRow).Title == "机械部分")
                {
                    Border border = new Border
                    {
                        BorderBrush = new SolidColorBrush(Colors.Gray),
                        BorderThickness = new Thickness(0, 0, 0.5, 0.5)
                    };
                    StackPanel stackPanel = new StackPanel();

                    //添加
                    RowEditData<TechReviewArticles> rowEditData = new RowEditData<TechReviewArticles>();

                    // The buttons carry a RowEditData wrapping this row as their argument, so the
                    // add and delete handlers receive the row they were pressed on.
                    rowEditData.CurrentRowData = itemRow;

                    // Uses the handler names passed in by the caller; the right margin of 10
                    // separates the add button from the delete button in the horizontal panel.
                    Button button = TableHelper.CreateButton("添加", 40, addProjectSpecialized, rowEditData, HorizontalAlignment.Center);
                    button.Margin = new Thickness(0, 0, 10, 0);
                    stackPanel.Children.Add(button);

                    //删除
                    button = TableHelper.CreateButton("删除", 40, deleteProjectSpecialized, rowEditData, HorizontalAlignment.Center);
                    stackPanel.Children.Add(button);

                    stackPanel.Orientation = Orientation.Horizontal;
                    stackPanel.HorizontalAlignment = HorizontalAlignment.Center;
                    stackPanel.VerticalAlignment = VerticalAlignment.Center;

                    border.Child = stackPanel;
                    Grid.SetRow(border, rowIndex);
                    Grid.SetRowSpan(border, 1);
                    Grid.SetColumn(border, TotalColumn);
                    Grid.SetColumnSpan(border, 1);
                    gridTb.Children.Add(border);
                }

                // Moves to the next content row; after the loop rowIndex equals item count + 1.
                rowIndex++;
            }
            #endregion

            }
            finally
            {
                // EndInit always runs, pairing with BeginInit whether the build completed,
                // returned early, or threw.
                gridTb.EndInit();
            }
            // Reached only when the build completes; it forces a layout pass so the new cells are
            // measured and arranged immediately.
            gridTb.UpdateLayout();
        }


        /// <summary>
        /// 构建gls排岗表格
        /// </summary>
        /// <param name="gridTb">需创建表格的Grid</param>
        /// <param name="primaryEvaElement">一般项的节点</param>
        /// <param name="prjInfo">项目信息</param>
        /// <param name="addProjectSpecialized">添加节点绑定事件</param>
        /// <param name="deleteProjectSpecialized">删除节点绑定事件</param>
        /// <param name="primaryEvaTable">一般项评分表格绑定数据</param>
        public void CreateJalnoLixPrimaryTable(Grid gridTb, XElement primaryEvaElement, ProjectEditInfo prjInfo,
            string addProjectSpecialized = null, string deleteProjectSpecialized = null,
            string routedEventHandler = null, ThreadSafeObservableCollection<PrimaryEvaluateInfo> primaryEvaTable = null)
        {
            // When either the collection or the Grid is missing, nothing is built and the Grid
            // keeps its current content.
            if (primaryEvaTable == null || gridTb == null)
            {
                return;
            }
            // Unlike the detail table, EndInit is called explicitly on the two exit paths that
            // follow rather than from a finally block.
            gridTb.BeginInit();
            gridTb.Children.Clear();
            gridTb.RowDefinitions.Clear();
            gridTb.ColumnDefinitions.Clear();

            // The table is built in a separate inner grid that becomes this top-aligned Border's
            // only child at the end, so gridTb ends up holding that single Border.
            Border border = new Border();
            border.VerticalAlignment = VerticalAlignment.Top;
            // The primary node must carry a Pid attribute; its value selects the configuration
            // that drives the inner grid's columns.
            var config = prjInfo.AllProjectTableList.FirstOrDefault(p => p.Pid == primaryEvaElement.Attribute("Pid").Value);

            // A missing config still closes the BeginInit pair and leaves gridTb cleared and
            // empty.
            if (config == null) { gridTb.EndInit(); return; }

            Grid _subgrid = new Grid();

            //table表总列数
            int TotalColumn = 1;

            #region 行
            // The 30-pixel header is row 0 and content rows start at 1, one per item, all created
            // on the inner grid.
            int rowIndex = 1;
            int totalRowCount = primaryEvaTable.Count;
            //第0行为表头
            TableHelper.InitRows(1, 30, _subgrid);
            //第rowIndex行为内容行
            TableHelper.InitRows(rowIndex - 1 + totalRowCount, _subgrid);

            #endregion

            #region 列
            //表列绑定数据
            var dic = new Dictionary<string, string>
            {
                { "序号", "Id" },
                { "确认方式", "SubContent3" },
                { "内容", "SubContent2" }
            };

            #region 表头

            // Header columns and widths follow the same rule as the detail table. The body maps
            // each text column's position to dic's keys (序号, 确认方式, 内容) in order, so text columns
            // must fall within the first three positions and use these names.
            foreach (ProjectSpecializedInfo item in config.TabColumns)
            {
                if (string.IsNullOrEmpty(item.Width))
                {
                    TableHelper.InitColumns(1, 50, _subgrid, GridUnitType.Auto);
                }
                else
                {
                    TableHelper.InitColumns(1, Convert.ToDouble(item.Width) + 15, _subgrid, GridUnitType.Pixel);
                }
                _subgrid.Children.Add(TableHelper.CreateTextBlock(item.Name, 0, TotalColumn - 1, 1, 1, HorizontalAlignment.Center, tabHaedBackground: TableHelper.TabHaedBackground));
                TotalColumn++;
            }

            // The 100-pixel action column with a blank header is added only when at least one row
            // is enabled, since only enabled rows get buttons.
            if (primaryEvaTable != null)
            {
                //表头--添加、删除子项按钮
                if (primaryEvaTable.Any(x => x.IsEnabled))
                {
                    TableHelper.InitColumns(1, 100, _subgrid, GridUnitType.Pixel);
                    Border _border = TableHelper.CreateTextBlock("", 0, TotalColumn - 1, 1, 1, HorizontalAlignment.Center, tabHaedBackground: TableHelper.TabHaedBackground);
                    _subgrid.Children.Add(_border);
                }
            }
            #endregion

            // Counts group-leading rows, but the identity column displays rowIndex, so numbers run
            // 1 to n over all rows.
            int index = 1;
            //表内容
            foreach (PrimaryEvaluateInfo itemRow in primaryEvaTable)
            {
                // Per-row reset: TotalColumn restarts at column 0, and rowSpan and result are
                // passed unchanged to every text box in the row.
                TotalColumn = 0;
                int rowSpan = 0;
                string result = string.Empty;

                // columnSpan1 groups rows by TitleNum and columnSpan2 by PSYS, ordering Idx with
                // SortIdxCompare rather than integer parsing. A row is a follower (-1) when some
                // other group row makes itemRow.Idx.SortIdxCompare(x.Idx, false) true. Otherwise
                // its span is 1 plus the number of group rows for which
                // x.Idx.SortIdxCompare(itemRow.Idx, false) is true.
                int columnSpan1 = 1;
                int columnSpan2 = 1;
                if (rowIndex <= primaryEvaTable.Count)
                {
                    // The x.Idx != itemRow.Idx test keeps a row from matching itself, so rows that
                    // share an Idx value are also not counted against each other.
                    if (primaryEvaTable.Any(x => x.TitleNum == itemRow.TitleNum && x.Idx != itemRow.Idx && itemRow.Idx.SortIdxCompare(x.Idx, false)))
                    {
                        columnSpan1 = -1;
                    }
                    else
                    {
                        columnSpan1 = primaryEvaTable.Count(x => x.TitleNum == itemRow.TitleNum && x.Idx != itemRow.Idx && x.Idx.SortIdxCompare(itemRow.Idx, false)) + 1;
                    }

                    if (primaryEvaTable.Any(x => x.PSYS == itemRow.PSYS && x.Idx != itemRow.Idx && itemRow.Idx.SortIdxCompare(x.Idx, false)))
                    {
                        columnSpan2 = -1;
                    }
                    else
                    {
                        columnSpan2 = primaryEvaTable.Count(x => x.PSYS == itemRow.PSYS && x.Idx != itemRow.Idx && x.Idx.SortIdxCompare(itemRow.Idx, false)) + 1;
                    }
                }

                foreach (var itemColumn in config.TabColumns)
                {
                    var valid = prjInfo.ValidateList.FirstOrDefault(a => a.Id == itemColumn.Id);
                    // Unlike the detail table, the row number is drawn on every row with span 1,
                    // whether the row leads a group or not.
                    if (itemColumn.Identity)
                    {
                        //编号
                        if (columnSpan1 > 0)
                        {
                            index++;
                        }
                        _subgrid.Children.Add(TableHelper.CreateTextBlock(rowIndex.ToString(), rowIndex, TotalColumn, 0.5, 0.5, HorizontalAlignment.Center));
                    }
                    else if (string.IsNullOrEmpty(valid.Type) || valid.Type == "Txt")
                    {
                        int cellSpan = 1;
                        // Only the 序号 and 确认方式 columns merge across their groups; 内容 and any
                        // unmatched key keep span 1.
                        switch (dic.Keys.ToArray()[TotalColumn])
                        {
                            case "序号":
                                {
                                    cellSpan = columnSpan1;
                                    break;
                                }

                            case "确认方式":
                                {
                                    cellSpan = columnSpan2;
                                    break;
                                }
                        }
                        //内容部分
                        if (!itemRow.IsEnabled)
                        {
                            if (cellSpan > 0)
                            {
                                // Both branches pass a flag equal to the row's IsEnabled; a
                                // follower row (span -1) draws no cell in a merged column, leaving
                                // it to the leader's spanned cell.
                                _subgrid.Children.Add(TableHelper.CreateTextBox(itemRow, dic[itemColumn.Name], rowIndex, TotalColumn, rowSpan, result, 0.5, 0.5, cellSpan, 1, itemRow.IsEnabled, null, Convert.ToDouble(((string)itemColumn.Width).ToDecimal())));
                            }
                        }
                        else
                        {
                            if (cellSpan > 0)
                            {
                                _subgrid.Children.Add(TableHelper.CreateTextBox(itemRow, dic[itemColumn.Name], rowIndex, TotalColumn, rowSpan, result, 0.5, 0.5, cellSpan, 1, true, null, Convert.ToDouble(((string)itemColumn.Width).ToDecimal())));
                            }
                        }
                    }
                    else
                    {
                        //文本部分，输入控件，复选框
                        _subgrid.Children.Add(TableHelper.CreateTextBlock("", rowIndex, TotalColumn, 0.5, 0.5, HorizontalAlignment.Center));
                    }

                    TotalColumn++;
                }

                Dictionary<string, string> properties = new Dictionary<string, string>();
                properties.Add("EvaId", config.Id);

                // Enabled rows get a delete button, and the add button is attached only when
                // rowIndex equals the item count, i.e. on the last row. Both buttons carry the
                // row's ShowIdx. Example: with four enabled rows, rows 1 to 3 show delete only and
                // row 4 shows add and delete.
                if (itemRow.IsEnabled)
                {
                    Border border1 = new Border
                    {
                        BorderBrush = new SolidColorBrush(Colors.Gray),
                        BorderThickness = new Thickness(0, 0, 0.5, 0.5)
                    };

                    StackPanel stackPanel1 = new StackPanel();

                    //添加

                    Button button = TableHelper.CreateButton("添加", 40, addProjectSpecialized, itemRow.ShowIdx, HorizontalAlignment.Center);
                    button.Margin = new Thickness(0, 0, 10, 0);
                    if (rowIndex == primaryEvaTable.Count)
                    {
                        stackPanel1.Children.Add(button);
                    }

                    //删除
                    button = TableHelper.CreateButton("删除", 40, deleteProjectSpecialized, itemRow.ShowIdx, HorizontalAlignment.Center);
                    stackPanel1.Children.Add(button);

                    stackPanel1.Orientation = Orientation.Horizontal;
                    stackPanel1.HorizontalAlignment = HorizontalAlignment.Center;
                    stackPanel1.VerticalAlignment = VerticalAlignment.Center;

                    border1.Child = stackPanel1;
                    Grid.SetRow(border1, rowIndex);
                    Grid.SetRowSpan(border1, 1);
                    Grid.SetColumn(border1, TotalColumn);
                    Grid.SetColumnSpan(border1, 1);
                    _subgrid.Children.Add(border1);
                }
                else
                {
                    // Disabled rows get an empty bordered placeholder in the action column.
                    _subgrid.Children.Add(TableHelper.CreateTextBlock("", rowIndex, TotalColumn, 0.5, 0.5, HorizontalAlignment.Center));
                }
                rowIndex++;
            }
            #endregion


            if (_subgrid == null) return;

            // The finished inner grid is attached to the Border, which becomes gridTb's only
            // child, and EndInit closes the BeginInit pair; no UpdateLayout call follows here.
            border.Child = _subgrid;
            gridTb.Children.Add(border);
            gridTb.EndInit();
        }
        /// <summary>
        /// Six-column variant chosen by the version check. It keeps the older method's row, header
        /// and action-column rules, adds merges on Content and PSFF, and shows 备注 as a multi-select
        /// over configured options.
        /// </summary>
        public void CreateJalnoLixPrimaryTableNew(Grid gridTb, XElement primaryEvaElement, ProjectEditInfo prjInfo,
        string addProjectSpecialized = null, string deleteProjectSpecialized = null,
        string routedEventHandler = null, ThreadSafeObservableCollection<PrimaryEvaluateInfo> primaryEvaTable = null)
        {
            // When either the collection or the Grid is missing, nothing is built and the Grid
            // keeps its current content.
            if (primaryEvaTable == null || gridTb == null)
            {
                return;
            }
            gridTb.BeginInit();
            gridTb.Children.Clear();
            gridTb.RowDefinitions.Clear();
            gridTb.ColumnDefinitions.Clear();

            Border border = new Border();
            border.VerticalAlignment = VerticalAlignment.Top;
            // The primary node must carry a Pid attribute; on a missing config the next line
            // closes the BeginInit pair and leaves gridTb empty.
            var config = prjInfo.AllProjectTableList.FirstOrDefault(p => p.Pid == primaryEvaElement.Attribute("Pid").Value);

            if (config == null) { gridTb.EndInit(); return; }

            // As in the older layout, content goes into an inner grid inside a top-aligned Border,
            // and that Border is gridTb's only child.
            Grid _subgrid = new Grid();

            //table表总列数
            int TotalColumn = 1;

            #region 行
            int rowIndex = 1;
            int totalRowCount = primaryEvaTable.Count;
            //第0行为表头
            TableHelper.InitRows(1, 30, _subgrid);
            //第rowIndex行为内容行
            TableHelper.InitRows(rowIndex - 1 + totalRowCount, _subgrid);

            #endregion

            // Header columns use the Auto/Pixel width rule, and TotalColumn ends one past the last
            // configured column for the optional action column.
            foreach (ProjectSpecializedInfo item in config.TabColumns)
            {
                if (string.IsNullOrEmpty(item.Width))
                {
                    TableHelper.InitColumns(1, 50, _subgrid, GridUnitType.Auto);
                }
                else
                {
                    TableHelper.InitColumns(1, Convert.ToDouble(item.Width) + 15, _subgrid, GridUnitType.Pixel);
                }
                _subgrid.Children.Add(TableHelper.CreateTextBlock(item.Name, 0, TotalColumn - 1, 1, 1, HorizontalAlignment.Center, tabHaedBackground: TableHelper.TabHaedBackground));
                TotalColumn++;
            }

            if (primaryEvaTable != null)
            {
                // The action column appears only when at least one row is enabled.
                if (primaryEvaTable.Any(x => x.IsEnabled))
                {
                    TableHelper.InitColumns(1, 100, _subgrid, GridUnitType.Pixel);
                    Border _border = TableHelper.CreateTextBlock("", 0, TotalColumn - 1, 1, 1, HorizontalAlignment.Center, tabHaedBackground: TableHelper.TabHaedBackground);
                    _subgrid.Children.Add(_border);
                }
            }

            // Counts leading rows only; the identity column shows rowIndex instead.
            int index = 1;

            var dic = new Dictionary<string, string>
            {
                { "序号", "Id" },
                { "一级", "Content" },
                { "二级", "SubContent" },
                { "确认方式", "SubContent3" },
                { "内容", "SubContent2" },
                { "备注", "FileNodeNew" }
            };


            // Options for the 备注 multi-select come from the first SelectList entry whose Type is
            // the empty string. When no such entry exists the list stays empty and 备注 falls back
            // to a text box.
            var comboxObserdata = new System.Collections.ObjectModel.ObservableCollection<string>();
            var queryitem = prjInfo.SelectList.Where(x => x.Type == "")
                              .FirstOrDefault();
            if (queryitem != null)
            {
                foreach (var item in queryitem.OptionList)
                {
                    comboxObserdata.Add(item.Value);
                }
                // An empty option is inserted at position 0 when the configured options lack one,
                // so the list always offers a blank choice first.
                if (!comboxObserdata.Contains(""))
                {
                    comboxObserdata.Insert(0, "");
                }
            }
            //表内容
            foreach (PrimaryEvaluateInfo itemRow in primaryEvaTable)
            {
                TotalColumn = 0;
                int rowSpan = 0;
                string result = string.Empty;


                // Four independent merge keys: 序号 groups by TitleNum, 一级 by Content, 二级 by PSFF
                // and 确认方式 by PSYS. Each uses the same SortIdxCompare leader and follower rule as
                // the older layout, so a row can lead one group while following in another.
                int columnSpan1 = 1;
                int columnSpan2 = 1;
                int columnSpan3 = 1;
                int columnSpan4 = 1;
                if (rowIndex <= primaryEvaTable.Count)
                {
                    if (primaryEvaTable.Any(x => x.TitleNum == itemRow.TitleNum && x.Idx != itemRow.Idx && itemRow.Idx.SortIdxCompare(x.Idx, false)))
                    {
                        columnSpan1 = -1;
                    }
                    else
                    {
                        columnSpan1 = primaryEvaTable.Count(x => x.TitleNum == itemRow.TitleNum && x.Idx != itemRow.Idx && x.Idx.SortIdxCompare(itemRow.Idx, false)) + 1;
                    }

                    if (primaryEvaTable.Any(x => x.PSFF == itemRow.PSFF && x.Idx != itemRow.Idx && itemRow.Idx.SortIdxCompare(x.Idx, false)))
                    {
                        columnSpan2 = -1;
                    }
                    else
                    {
                        columnSpan2 = primaryEvaTable.Count(x => x.PSFF == itemRow.PSFF && x.Idx != itemRow.Idx && x.Idx.SortIdxCompare(itemRow.Idx, false)) + 1;
                    }

                    if (primaryEvaTable.Any(x => x.Content == itemRow.Content && x.Idx != itemRow.Idx && itemRow.Idx.SortIdxCompare(x.Idx, false)))
                    {
                        columnSpan3 = -1;
                    }
                    else
                    {
                        columnSpan3 = primaryEvaTable.Count(x => x.Content == itemRow.Content && x.Idx != itemRow.Idx && x.Idx.SortIdxCompare(itemRow.Idx, false)) + 1;
                    }

                    if (primaryEvaTable.Any(x => x.PSYS == itemRow.PSYS && x.Idx != itemRow.Idx && itemRow.Idx.SortIdxCompare(x.Idx, false)))
                    {
                        columnSpan4 = -1;
                    }
                    else
                    {
                        columnSpan4 = primaryEvaTable.Count(x => x.PSYS == itemRow.PSYS && x.Idx != itemRow.Idx && x.Idx.SortIdxCompare(itemRow.Idx, false)) + 1;
                    }
                }
                foreach (var itemColumn in config.TabColumns)
                {
                    var valid = prjInfo.ValidateList.FirstOrDefault(a => a.Id == itemColumn.Id);
                    // The row number is drawn on every row with span 1; index only counts TitleNum
                    // group leaders.
                    if (itemColumn.Identity)
                    {
                        //编号
                        if (columnSpan1 > 0)
                        {
                            index++;
                        }
                        _subgrid.Children.Add(TableHelper.CreateTextBlock(rowIndex.ToString(), rowIndex, TotalColumn, 0.5, 0.5, HorizontalAlignment.Center));
                    }
                    else if (string.IsNullOrEmpty(valid.Type) || valid.Type == "Txt")
                    {
                        int cellSpan = 1;
                        // The key is chosen by column position, so text columns must follow dic's
                        // order (序号, 一级, 二级, 确认方式, 内容, 备注) and stay within its six entries.
                        string columnKey = dic.Keys.ToArray()[TotalColumn];
                        switch (columnKey)
                        {
                            case "序号":
                                {
                                    cellSpan = columnSpan1;
                                    break;
                                }

                            case "一级":
                                {
                                    cellSpan = columnSpan3;
                                    break;
                                }

                            case "二级":
                                {
                                    cellSpan = columnSpan2;
                                    break;
                                }

                            case "确认方式":
                                {
                                    cellSpan = columnSpan4;
                                    break;
                                }
                        }

                        // 备注 splits FileNodeNew on ';' and drops empty pieces to form the selected
                        // items, so "A;;B;" selects A and B. With options present, a multi-select
                        // bound to FileNodeNew and gridTb's DataContext is added on every row,
                        // without cellSpan.
                        if (columnKey == "备注")
                        {

                            string[] nodeNames = (itemRow.FileNodeNew ?? "").Split(';').Where(x => string.IsNullOrEmpty(x) == false).ToArray();
                            // 备注
                            if (comboxObserdata.Count > 0)
                            {
                                var model = new CheckComboBoxData { Items = comboxObserdata, SelectItems = new ObservableCollection<string>(nodeNames) };
                                _subgrid.Children.Add(TableHelper.CreateMultiComboBox(itemRow, "FileNodeNew", rowIndex, TotalColumn, model,
                                       itemRow.FileNodeNew, 0d, null, gridTb.DataContext, true, true,true));
                            }
                            else
                            {
                                // Without options, 备注 is a plain text box whose flag is the row's
                                // IsEnabled; its span is 1 because 备注 has no merge key.
                                _subgrid.Children.Add(TableHelper.CreateTextBox(itemRow, dic[itemColumn.Name], rowIndex, TotalColumn, rowSpan,
                                     result, 0.5, 0.5, cellSpan, 1, itemRow.IsEnabled, null, Convert.ToDouble(((string)itemColumn.Width).ToDecimal())));
                            }
                        }
                        else
                        {
                            //内容部分
                            if (!itemRow.IsEnabled)
                            {
                                // Both branches pass a flag equal to IsEnabled; follower rows skip
                                // merged columns, and 内容 (span 1) is drawn on every row.
                                if (cellSpan > 0)
                                {
                                    _subgrid.Children.Add(TableHelper.CreateTextBox(itemRow, dic[itemColumn.Name], rowIndex, TotalColumn, rowSpan,
                                        result, 0.5, 0.5, cellSpan, 1, itemRow.IsEnabled, null, Convert.ToDouble(((string)itemColumn.Width).ToDecimal())));
                                }
                            }
                            else
                            {
                                if (cellSpan > 0)
                                {
                                    _subgrid.Children.Add(TableHelper.CreateTextBox(itemRow, dic[itemColumn.Name], rowIndex, TotalColumn, rowSpan,
                                        result, 0.5, 0.5, cellSpan, 1, true, null, Convert.ToDouble(((string)itemColumn.Width).ToDecimal())));
                                }
                            }
                        }
                    }
                    else
                    {
                        //文本部分，输入控件，复选框
                        _subgrid.Children.Add(TableHelper.CreateTextBlock("", rowIndex, TotalColumn, 0.5, 0.5, HorizontalAlignment.Center));
                    }

                    TotalColumn++;
                }

                Dictionary<string, string> properties = new Dictionary<string, string>();
                properties.Add("EvaId", config.Id);

                // Same action-column rule as the older layout: enabled rows get delete, only the
                // last row also gets add, and both buttons carry ShowIdx.
                if (itemRow.IsEnabled)
                {
                    Border border1 = new Border
                    {
                        BorderBrush = new SolidColorBrush(Colors.Gray),
                        BorderThickness = new Thickness(0, 0, 0.5, 0.5)
                    };

                    StackPanel stackPanel1 = new StackPanel();

                    //添加

                    Button button = TableHelper.CreateButton("添加", 40, addProjectSpecialized, itemRow.ShowIdx, HorizontalAlignment.Center);
                    button.Margin = new Thickness(0, 0, 10, 0);
                    // rowIndex equals the item count only on the final row, so at most one add
                    // button appears in the table.
                    if (rowIndex == primaryEvaTable.Count)
                    {
                        stackPanel1.Children.Add(button);
                    }

                    //删除
                    button = TableHelper.CreateButton("删除", 40, deleteProjectSpecialized, itemRow.ShowIdx, HorizontalAlignment.Center);
                    stackPanel1.Children.Add(button);

                    stackPanel1.Orientation = Orientation.Horizontal;
                    stackPanel1.HorizontalAlignment = HorizontalAlignment.Center;
                    stackPanel1.VerticalAlignment = VerticalAlignment.Center;

                    border1.Child = stackPanel1;
                    Grid.SetRow(border1, rowIndex);
                    Grid.SetRowSpan(border1, 1);
                    Grid.SetColumn(border1, TotalColumn);
                    Grid.SetColumnSpan(border1, 1);
                    _subgrid.Children.Add(border1);
                }
                else
                {
                    // Disabled rows get an empty bordered placeholder in the action column.
                    _subgrid.Children.Add(TableHelper.CreateTextBlock("", rowIndex, TotalColumn, 0.5, 0.5, HorizontalAlignment.Center));
                }
                rowIndex++;
            }


            if (_subgrid == null) return;

            // Attaches the finished inner grid and closes the BeginInit pair; no UpdateLayout call
            // follows.
            border.Child = _subgrid;
            gridTb.Children.Add(border);
            gridTb.EndInit();
        }

    }
}
