/*
 * Builds WPF Grid tables from a project's column definitions and a row collection: a detail
 * evaluation table and a primary evaluation table, with merged cells and add/delete buttons for
 * each row. The detail override goes straight to CreateGlYhDetailTable. Both primary overrides
 * choose between CreateGlYhPrimaryTable and CreateGlYhPrimaryTableNew by comparing the project's
 * update version with a fixed version string. Each builder clears the target grid and finds the
 * column set whose Pid matches the element's pid attribute. It then adds a header row and walks
 * the rows in collection order, working out how many following rows each merged cell should span.
 * A local dictionary's key order is read as column position, so the TabColumns order must agree
 * with those keys; the primary builders draw into an inner Grid wrapped in a top-aligned Border.
 */
using FileVerification.Common;
using FileVerification.Model;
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

namespace FileVerification.WPF.Areas.Glyh
{
    /// <summary>
    /// Grid builder for this area; before the detail table is built, the detail entry point stores
    /// its view model in the base class's ViewModel property.
    /// </summary>
    public class BuildEvaluateGrid_Glyh : BuildEvaluateBuss
    {
        /// <summary>
        /// Stores the view model, then passes the grid, element, project and rows to the detail
        /// builder, together with the handler names held by SpecializedProperty; tabId is not read.
        /// </summary>
        public override void BuildDetailEvaluateGrid(DetailEvaluateViewModel detailVm, XElement detailEvaElement,ProjectEditInfo prjInfo, ThreadSafeObservableCollection<TechReviewArticles> detailTable, Grid GridTb, string tabId = "")
        {
            ViewModel = detailVm;
            CreateGlYhDetailTable(GridTb,detailEvaElement,prjInfo, SpecializedProperty.AddProjectSpecialized, SpecializedProperty.DeleteProjectSpecialized, SpecializedProperty.AddChildProjectSpecialized, SpecializedProperty.PostResult, detailTable);
        }

        /// <summary>
        /// This entry point does nothing: gridTb keeps whatever it already shows.
        /// </summary>
        public override void BuildDetailEvaluateSwbGrid(DetailEvaluateViewModel detailVm, XElement detailEvaElement, ProjectEditInfo prjInfo,
            ThreadSafeObservableCollection<TechReviewArticles> detailTable, Grid GridTb, string tabId = "")
        {
        }

        /// <summary>
        /// Picks the layout with FormatHelper.SortIdxCompare on the project's current update
        /// version and the fixed version string. True selects the layout with the ModifyType,
        /// MatchType and FileNode columns; false selects the three-key layout.
        /// detailVm.CurrentProjectInfo and its UpdateVersionInfo are read without null checks, so
        /// both must be set.
        /// </summary>
        public override void BuildPrimaryEvaluateGrid(PrimaryEvaluateTableViewModel detailVm, XElement primaryEvaElement,
            ProjectEditInfo prjInfo, ThreadSafeObservableCollection<PrimaryEvaluateInfo> detailTable, Grid GridTb, string tabId = "")
        {
            if (FormatHelper.SortIdxCompare(detailVm.CurrentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion, "20220704270", false))
            {
                CreateGlYhPrimaryTableNew(GridTb, primaryEvaElement, prjInfo, SpecializedProperty.AddProjectSpecialized, SpecializedProperty.DeleteProjectSpecialized, SpecializedProperty.PostResult, detailTable);
            }
            else
            {
                CreateGlYhPrimaryTable(GridTb, primaryEvaElement, prjInfo, SpecializedProperty.AddProjectSpecialized, SpecializedProperty.DeleteProjectSpecialized, SpecializedProperty.PostResult, detailTable);
            }

        }

        /// <summary>
        /// Same version test and the same arguments as BuildPrimaryEvaluateGrid, so both entry
        /// points draw an identical primary table for a given project.
        /// </summary>
        public override void BuildPrimaryEvaluateSwbGrid(PrimaryEvaluateTableViewModel detailVm, XElement primaryEvaElement,
            ProjectEditInfo prjInfo, ThreadSafeObservableCollection<PrimaryEvaluateInfo> detailTable, Grid GridTb, string tabId = "")
        {
            if (FormatHelper.SortIdxCompare(detailVm.CurrentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion,
                    "20220704270", false))
            {
                CreateGlYhPrimaryTableNew(GridTb, primaryEvaElement, prjInfo, SpecializedProperty.AddProjectSpecialized,
                    SpecializedProperty.DeleteProjectSpecialized, SpecializedProperty.PostResult, detailTable);
            }
            else
            {
                CreateGlYhPrimaryTable(GridTb, primaryEvaElement, prjInfo, SpecializedProperty.AddProjectSpecialized,
                    SpecializedProperty.DeleteProjectSpecialized, SpecializedProperty.PostResult, detailTable);
            }
        }

        /// <summary>
        /// 创建评价表格
        /// </summary>
        /// <param name="detailTable">详查评价表</param>
        /// <param name="prjInfo">工程信息</param>
        public void CreateGlYhDetailTable(Grid gridTb, XElement detailEvaElement, ProjectEditInfo prjInfo, string addProjectSpecialized = null,
            string deleteProjectSpecialized = null, string AddChildProjectSpecialized = null, string routedEventHandler = null, ThreadSafeObservableCollection<TechReviewArticles> detailTable = null)
        {
            // Without rows or a grid, nothing is touched and gridTb keeps its old content. prjInfo
            // and the element's pid attribute are read further down without checks.
            if (detailTable == null || gridTb == null)
                return;
            // BeginInit defers layout while children, rows and columns are rebuilt. Every exit
            // after this point must reach EndInit, which is why the not-found branch calls it
            // before returning. Clearing first makes a repeat call replace the previous table
            // instead of stacking a second one on top.
            gridTb.BeginInit();
            gridTb.Children.Clear();
            gridTb.RowDefinitions.Clear();
            gridTb.ColumnDefinitions.Clear();

            // The column set is the first entry in AllProjectTableList whose Pid equals the
            // evaluation element's pid attribute.
            var currentProjTable = prjInfo.AllProjectTableList.FirstOrDefault(p => p.Pid == detailEvaElement.Attribute("pid").Value);
            // gridTb was already cleared, so a missing column set leaves an empty grid; EndInit
            // still runs to close the BeginInit above.
            if (currentProjTable == null)
            {
                gridTb.EndInit();
                return;
            }

            // In the header loop rowIndex acts as a one-based column counter, so each header cell
            // lands in column rowIndex - 1. tbRowCount is the grid row of the current data row,
            // with row 0 being the header.
            int rowIndex = 1;
            //总行数
            int tbRowCount = 1;
            // One grid row per item below the 40-high header: with 5 items, (tbRowCount - 1) +
            // moreRow is 0 + 5, so rows 1 to 5 hold the data.
            int moreRow = detailTable.Count;
            //生成表头行
            TableHelper.InitRows(1, 40, gridTb);
            //生成数据行
            TableHelper.InitRows((tbRowCount - 1) + moreRow, gridTb);

            // Serves two lookups. Keys.ToArray()[colIndex] reads the key at a column's position to
            // decide its span rule, and TDControlType[item.Name] reads the control type by column
            // name. So the position of each key must match its column, and every non-identity text
            // column's Name must be a key, or the indexer throws KeyNotFoundException.
            Dictionary<string, string> TDControlType = new Dictionary<string, string>();
            TDControlType.Add("ShowIdx", "TextControl");
            TDControlType.Add("Title", "TextControl");
            TDControlType.Add("Category", "TextControl");
            TDControlType.Add("ScoringErrorRange", "TextControl");
            TDControlType.Add("Point", "TextControl");
            TDControlType.Add("Content", "MultilineControl");
            TDControlType.Add("Remarks", "MultilineControl");
            TDControlType.Add("ReferenceValue", "MultilineControl");

            foreach (var item in currentProjTable.TabColumns)
            {

                if (string.IsNullOrEmpty(item.Width))
                {
                    TableHelper.InitColumns(1, 50, gridTb, GridUnitType.Auto);
                }
                else
                {
                    TableHelper.InitColumns(1, Convert.ToDouble(item.Width) + 15, gridTb, GridUnitType.Pixel);
                }

                // Header cell: the column's Name in row 0 on the header background, one row and
                // one column wide.
                gridTb.Children.Add(TableHelper.CreateTextBlock(item.Name, 0, rowIndex - 1, 1, 1,
                        HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground));
                rowIndex++;
            }


            if (detailTable != null)
            {
                // A 100-pixel operation column with a blank header is added only when at least one
                // row IsCanEdit. Its index equals the TabColumns count, which is where colIndex
                // ends after each row's cell loop.
                if (detailTable.Any(x => x.IsCanEdit))
                {
                    TableHelper.InitColumns(1, 100, gridTb,GridUnitType.Pixel);
                    var border = TableHelper.CreateTextBlock("", 0, rowIndex - 1, 1, 1, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground);
                    gridTb.Children.Add(border);
                }
            }

            // listIndex numbers groups, not rows: it advances only on a group's first row, so two
            // groups of 3 and 1 rows are numbered 1 and 2.
            int listIndex = 1;
            //创建行
            foreach (var itemRow in detailTable)
            {
                // rowIndex is reset to 0 for every data row and passed unchanged to each
                // CreateTextBox call for that row.
                rowIndex = 0;
                int colIndex = 0;
                String regex = "";

                // Count is the vertical span for the merged columns. Rows sharing Title and
                // TitleNum form a group. If another row in the group has a lower int.Parse(Idx),
                // this row gets -1; otherwise it gets 1 plus the group rows with a higher Idx. Idx
                // 3, 4, 5 with equal Title and TitleNum give 3, -1, -1. The group must sit in
                // consecutive positions, since the span covers the next grid rows.
                int Count = 1;
                // Always true inside this loop, because tbRowCount runs from 1 up to
                // detailTable.Count.
                if (tbRowCount <= detailTable.Count)
                {
                    //判断是否有数据项有重复
                    if (detailTable.Any(x =>
                        x.Title == itemRow.Title && x.TitleNum == itemRow.TitleNum && int.Parse(x.Idx) < int.Parse(itemRow.Idx)))
                    {
                        // -1 rather than 0, so every rowSpan > 0 test below skips the cells
                        // already covered by the group's first row.
                        Count = -1;
                    }
                    else
                    {
                        //获取数据项重复数。
                        Count = detailTable.Count(x =>
                                    x.Title == itemRow.Title && x.TitleNum == itemRow.TitleNum &&
                                    int.Parse(x.Idx) > int.Parse(itemRow.Idx)) +
                                 1;
                    }
                }
                //获得当前行数据
                foreach (var item in currentProjTable.TabColumns)
                {
                    //根据列ID获得验证信息
                    var validateModel = prjInfo.ValidateList.FirstOrDefault(a => a.Id == item.Id);

                    // Identity cells show the group number, spanning Count rows, and are drawn
                    // only on a group's first row; later rows of the group add nothing in this
                    // column.
                    if (item.Identity)
                    {
                        if (Count > 0)
                        {
                            gridTb.Children.Add(TableHelper.CreateTextBlock((listIndex).ToString(), tbRowCount, colIndex, 0.5, 0.5, HorizontalAlignment.Center, Count, 1, null));
                            listIndex++;
                        }
                    }
                    else
                    {
                        // A ValidateList entry with the column's Id must exist, since
                        // validateModel.Type is read without a null check. An empty type,
                        // TextControl or HyperLinkControl gives a text box; any other type gives
                        // an empty TextBlock one row high.
                        if (string.IsNullOrEmpty(validateModel.Type) || validateModel.Type == "TextControl" || validateModel.Type == "HyperLinkControl")
                        {
                            var rowSpan = Count;
                            // The span rule is chosen by the key at this column's position, not by
                            // the column's name, so reordering TabColumns changes which column
                            // merges.
                            var controlType = TDControlType.Keys.ToArray()[colIndex];
                            // ShowIdx and Title span the whole group. Category and
                            // ScoringErrorRange also span it, unless the row read as
                            // ReviewArticles has SpecialProperties equal to "是"; then each row
                            // gets its own cell. Point, Content, Remarks and all other keys take
                            // one row each.
                            switch (controlType)
                            {
                                case "ShowIdx":
                                    rowSpan = Count;
                                    break;
                                case "Title":
                                    rowSpan = Count;
                                    break;
                                case "Category":
                                case "ScoringErrorRange":
                                    rowSpan = Count;
                                    if ((itemRow as ReviewArticles).SpecialProperties == "是")
                                    {
                                        rowSpan = 1;
                                    }

                                    break;
                                case "ReferenceValue":
                                    // If no key matches the column's Name, ReferenceValue is
                                    // swapped for NoItemActual, so a column named NoItemActual
                                    // resolves to a multiline control. The dictionary is built
                                    // once per call, so the swap holds for every later row.
                                    if (!TDControlType.ContainsKey(item.Name))
                                    {
                                        TDControlType.Remove("ReferenceValue");
                                        TDControlType.Add("NoItemActual", "MultilineControl");
                                    }

                                    rowSpan = 1;
                                    break;
                                default:
                                    rowSpan = 1;
                                    break;
                            }

                            // Point cells are always created editable, whatever the row's
                            // IsCanEdit value.
                            if (controlType == "Point")
                            {
                                if (rowSpan > 0)
                                {
                                    gridTb.Children.Add(TableHelper.CreateTextBox(itemRow,
                                        TDControlType[item.Name], tbRowCount, colIndex, rowIndex, regex, 0.5, 0.5, rowSpan, 1, true, null, Convert.ToDouble(item.Width.ToDecimal()), true, HorizontalAlignment.Left));
                                }
                            }
                            else
                            {
                                // For other columns both branches end up passing the row's
                                // IsCanEdit as the editable flag. The rowSpan > 0 test drops cells
                                // merged into an earlier row.
                                if (!itemRow.IsCanEdit)
                                {
                                    if (rowSpan > 0)
                                    {
                                        gridTb.Children.Add(TableHelper.CreateTextBox(itemRow,
                                            TDControlType[item.Name], tbRowCount, colIndex, rowIndex, regex, 0.5, 0.5, rowSpan, 1, itemRow.IsCanEdit, null, Convert.ToDouble(item.Width.ToDecimal()), true,HorizontalAlignment.Left));
                                    }
                                }
                                else
                                {
                                    if (rowSpan > 0)
                                    {
                                        gridTb.Children.Add(TableHelper.CreateTextBox(itemRow,
                                            TDControlType[item.Name], tbRowCount, colIndex, rowIndex, regex, 0.5, 0.5, rowSpan, 1, true, null, Convert.ToDouble(item.Width.ToDecimal()), true, HorizontalAlignment.Left));
                                    }
                                }

                            }
                        }
                        else
                        {
                            gridTb.Children.Add(TableHelper.CreateTextBlock("", tbRowCount, colIndex, 0.5, 0.5, HorizontalAlignment.Center, 1, 1, null));
                        }
                    }

                    colIndex++;
                }

                var param = new Dictionary<string, string>();
                param.Add("pid", currentProjTable.Id);


                //添加删除按钮
                if (itemRow.IsCanEdit)
                {
                    // Editable rows get a cell in the operation column holding the buttons, framed
                    // by gray lines on its right and bottom edges.
                    Border border = new Border()
                    {
                        BorderBrush = new SolidColorBrush(Colors.Gray),
                        BorderThickness = new Thickness(0, 0, 0.5, 0.5)
                    };
                    StackPanel stackPanel = new StackPanel();
                    // Both buttons receive the row's ShowIdx, with the add or the delete handler
                    // name respectively.
                    Button Addbutton = TableHelper.CreateButton(
                        "添加",
                        40, addProjectSpecialized, itemRow.ShowIdx, HorizontalAlignment.Center);
                    Addbutton.Margin = new Thickness(0, 0, 10, 0);
                    // Add is shown only on the last data row, where tbRowCount equals
                    // detailTable.Count, and only if that row is editable; Delete appears on every
                    // editable row. With 4 rows, only row 4 can show Add.
                    if (tbRowCount == detailTable.Count)
                    {
                        stackPanel.Children.Add(Addbutton);
                    }

                    Button Deletebutton = TableHelper.CreateButton(
                        "删除",
                        40, deleteProjectSpecialized, itemRow.ShowIdx, HorizontalAlignment.Center);

                    stackPanel.Children.Add(Deletebutton);

                    stackPanel.Orientation = Orientation.Horizontal;
                    stackPanel.HorizontalAlignment = HorizontalAlignment.Center;
                    stackPanel.VerticalAlignment = VerticalAlignment.Center;
                    border.Child = stackPanel;
                    // After the cell loop colIndex equals the TabColumns count, which puts the
                    // buttons in the operation column of this data row.
                    Grid.SetRow(border, tbRowCount);
                    Grid.SetRowSpan(border, 1);
                    Grid.SetColumn(border, colIndex);
                    Grid.SetColumnSpan(border, 1);

                    gridTb.Children.Add(border);
                }
                else
                {
                    // Rows that cannot be edited get a blank one-row cell in the same column
                    // instead of buttons.
                    gridTb.Children.Add(TableHelper.CreateTextBlock("", tbRowCount, colIndex, 0.5, 0.5, HorizontalAlignment.Center, 1, 1, null));
                }
                // Moves to the next grid row; the Add-button test and the Count guard both depend
                // on this running from 1 to the item count.
                tbRowCount++;
            }

            // EndInit closes the BeginInit above, and UpdateLayout runs a layout pass right away
            // so the rebuilt table is measured at once.
            gridTb.EndInit();
            gridTb.UpdateLayout();
        }

        /// <summary>
        /// Three-key primary layout: ShowIdx, Title and ItemValue. Cells go into a new inner Grid,
        /// which is wrapped in a top-aligned Border and added to gridTb only after all rows are
        /// built. IsEnabled takes the place of IsCanEdit, and the header row is 30 high.
        /// </summary>
        public void CreateGlYhPrimaryTable(Grid gridTb, XElement primaryEvaElement, ProjectEditInfo prjInfo, string addProjectSpecialized = null,
            string deleteProjectSpecialized = null, string routedEventHandler = null, ThreadSafeObservableCollection<PrimaryEvaluateInfo> primaryEvaTable = null)
        {
            // Same early exit as the detail builder. gridTb is cleared before the column-set
            // lookup, so a missing set leaves it empty.
            if (primaryEvaTable == null || gridTb == null)
                return;
            gridTb.BeginInit();
            gridTb.Children.Clear();
            gridTb.RowDefinitions.Clear();
            gridTb.ColumnDefinitions.Clear();
            // The outer Border is created first but receives the inner grid and joins gridTb only
            // at the end.
            var border = new Border();
            border.VerticalAlignment = VerticalAlignment.Top;
            var currentProjTable = prjInfo.AllProjectTableList.FirstOrDefault(p => p.Pid == primaryEvaElement.Attribute("pid").Value);
            if (currentProjTable == null)
            {
                gridTb.EndInit();
                return;
            }
            // All rows, columns and cells from here on go into this inner grid, not into gridTb.
            Grid grid = new Grid();
            int rowIndex = 1;
            //总行数
            int tbRowCount = 1;
            // One inner-grid row per item under the 30-high header row.
            int moreRow = primaryEvaTable.Count;
            //生成表头行
            TableHelper.InitRows(1, 30, grid);
            //生成数据行
            TableHelper.InitRows((tbRowCount - 1) + moreRow, grid);
            //创建datatable列

            foreach (var item in currentProjTable.TabColumns)
            {
                if (string.IsNullOrEmpty(item.Width))
                {
                    TableHelper.InitColumns(1, 50, grid, GridUnitType.Auto);
                }
                else
                {
                    TableHelper.InitColumns(1, Convert.ToDouble(item.Width) + 15, grid, GridUnitType.Pixel);
                }

                grid.Children.Add(TableHelper.CreateTextBlock(item.Name, 0, rowIndex - 1, 1, 1,
                        HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground));
                rowIndex++;
            }


            if (primaryEvaTable != null)
            {
                // The 100-pixel operation column with a blank header is added only when at least
                // one row IsEnabled.
                if (primaryEvaTable.Any(x => x.IsEnabled))
                {
                    TableHelper.InitColumns(1, 100, grid,GridUnitType.Pixel);
                    var border1 = TableHelper.CreateTextBlock("", 0, rowIndex - 1, 1, 1, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground);
                    grid.Children.Add(border1);
                }
            }
            int listIndex = 1;
            //创建行
            Dictionary<string, string> TDControlType = new Dictionary<string, string>();
            // The key array has three entries, so non-identity text columns must sit at positions
            // 0 to 2 for Keys.ToArray()[colIndex] to find a key.
            TDControlType.Add("ShowIdx", "TextControl");
            TDControlType.Add("Title", "TextControl");
            TDControlType.Add("ItemValue", "TextControl");
            foreach (var itemRow in primaryEvaTable)
            {
                rowIndex = 0;
                int colIndex = 0;
                String regex = "";
                //单元格数目
                int Count = 1;
                // Count is the ShowIdx span, grouped by TitleNum; eventCount is the Title span,
                // grouped by PSYS.
                int eventCount = 1;
                // Always true in this loop. A row gets -1 if another row in its group with a
                // different Idx passes FormatHelper.SortIdxCompare(itemRow.Idx, x.Idx, false).
                // Otherwise its span is 1 plus the group rows that pass the comparison with the
                // arguments swapped. Rows with the same Idx are never counted against each other.
                if (tbRowCount <= primaryEvaTable.Count)
                {


                    //判断是否有数据项有重复
                    if (primaryEvaTable.Any(x =>
                        x.TitleNum == itemRow.TitleNum && x.Idx != itemRow.Idx && FormatHelper.SortIdxCompare(itemRow.Idx, x.Idx, false)))
                    {
                        // -1 keeps this row's ShowIdx cell out of the grid, because the group's
                        // first row already spans it.
                        Count = -1;
                    }
                    else
                    {
                        //获取数据项重复数。
                        Count = primaryEvaTable.Count(x =>
                                    x.TitleNum == itemRow.TitleNum && x.Idx != itemRow.Idx &&
                                    FormatHelper.SortIdxCompare(x.Idx, itemRow.Idx, false)) +
                                1;
                    }
                    // Same scheme, grouped by PSYS, to give the Title column's span.
                    if (primaryEvaTable.Any(x =>
                        x.PSYS == itemRow.PSYS && x.Idx != itemRow.Idx && FormatHelper.SortIdxCompare(itemRow.Idx, x.Idx, false)))
                    {
                        eventCount = -1;
                    }
                    else
                    {
                        //获取数据项重复数。
                        eventCount = primaryEvaTable.Count(x =>
                                    x.PSYS == itemRow.PSYS && x.Idx != itemRow.Idx &&
                                    FormatHelper.SortIdxCompare(x.Idx, itemRow.Idx, false)) +
                                1;
                    }
                }
                //获得当前行数据
                foreach (var item in currentProjTable.TabColumns)
                {
                    //根据列ID获得验证信息
                    var validateModel = prjInfo.ValidateList.FirstOrDefault(a => a.Id == item.Id);

                    // Identity cells show the running data-row number tbRowCount, one per row and
                    // never merged, unlike the detail table's group numbers.
                    if (item.Identity)
                    {
                        if (Count > 0)
                        {
                            listIndex++;
                        }

                        grid.Children.Add(TableHelper.CreateTextBlock(tbRowCount.ToString(), tbRowCount, colIndex, 0.5, 0.5, HorizontalAlignment.Center, 1, 1, null));
                    }
                    else
                    {

                        // Only an empty type or TextControl gets a text box here; HyperLinkControl
                        // falls to the empty-cell branch, unlike in the detail table.
                        if (string.IsNullOrEmpty(validateModel.Type) || validateModel.Type == "TextControl")
                        {
                            int rowSpan = 1;

                            var controlType = TDControlType.Keys.ToArray()[colIndex];
                            // ShowIdx spans the TitleNum group, Title spans the PSYS group, and
                            // ItemValue and any other key take one row.
                            switch (controlType)
                            {
                                case "ShowIdx":
                                    rowSpan = Count;
                                    break;
                                case "Title":
                                    rowSpan = eventCount;
                                    break;
                                case "ItemValue":
                                    rowSpan = 1;
                                    break;
                                default:
                                    rowSpan = 1;
                                    break;
                            }
                            // Both branches end up passing IsEnabled as the editable flag, and the
                            // rowSpan > 0 test skips cells merged into an earlier row.
                            if (!itemRow.IsEnabled)
                            {
                                if (rowSpan > 0)
                                {
                                    grid.Children.Add(TableHelper.CreateTextBox(itemRow,
                                        TDControlType[item.Name], tbRowCount, colIndex, rowIndex, regex, 0.5, 0.5, rowSpan, 1, itemRow.IsEnabled, null, Convert.ToDouble(item.Width.ToDecimal()), true, HorizontalAlignment.Left));
                                }
                            }
                            else
                            {
                                if (rowSpan > 0)
                                {
                                    grid.Children.Add(TableHelper.CreateTextBox(itemRow,
                                        TDControlType[item.Name], tbRowCount, colIndex, rowIndex, regex, 0.5, 0.5, rowSpan, 1, true, null, Convert.ToDouble(item.Width.ToDecimal()), true, HorizontalAlignment.Left));
                                }
                            }

                        }
                        else
                        {
                            grid.Children.Add(TableHelper.CreateTextBlock("", tbRowCount, colIndex, 0.5, 0.5, HorizontalAlignment.Center, 1, 1, null));
                        }
                    }


                    colIndex++;
                }

                var param = new Dictionary<string, string>();
                param.Add("pid", currentProjTable.Id);


                //添加删除按钮
                if (itemRow.IsEnabled)
                {
                    Border border1 = new Border()
                    {
                        BorderBrush = new SolidColorBrush(Colors.Gray),
                        BorderThickness = new Thickness(0, 0, 0.5, 0.5)
                    };
                    StackPanel stackPanel = new StackPanel();
                    Button Addbutton = TableHelper.CreateButton(
                        "添加",
                        40, addProjectSpecialized, itemRow.ShowIdx, HorizontalAlignment.Center);
                    Addbutton.Margin = new Thickness(0, 0, 10, 0);
                    // Add appears only on the last data row, if that row is enabled; Delete
                    // appears on every enabled row.
                    if (tbRowCount == primaryEvaTable.Count )
                    {
                        stackPanel.Children.Add(Addbutton);
                    }
                    Button Deletebutton = TableHelper.CreateButton(
                        "删除",
                        40, deleteProjectSpecialized, itemRow.ShowIdx, HorizontalAlignment.Center);
                    stackPanel.Children.Add(Deletebutton);
                    stackPanel.Orientation = Orientation.Horizontal;
                    stackPanel.HorizontalAlignment = HorizontalAlignment.Center;
                    stackPanel.VerticalAlignment = VerticalAlignment.Center;

                    border1.Child = stackPanel;
                    // colIndex now equals the TabColumns count, the position of the operation
                    // column.
                    Grid.SetRow(border1, tbRowCount);
                    Grid.SetRowSpan(border1, 1);
                    Grid.SetColumn(border1, colIndex);
                    Grid.SetColumnSpan(border1, 1);

                    grid.Children.Add(border1);
                }
                else
                {
                    grid.Children.Add(TableHelper.CreateTextBlock("", tbRowCount, colIndex, 0.5, 0.5, HorizontalAlignment.Center, 1, 1, null));
                }
                tbRowCount++;

            }
            if (grid == null)
                return;

            // The finished inner grid becomes the Border's child, and the Border becomes gridTb's
            // only child. Unlike the detail builder, no UpdateLayout follows EndInit.
            border.Child = grid;
            gridTb.Children.Add(border);
            gridTb.EndInit();
        }

        /// <summary>
        /// Six-key primary layout. It works like CreateGlYhPrimaryTable but adds spans grouped by
        /// Content and PSFF, and shows FileNode as a multi-select combo box when the project
        /// defines match options.
        /// </summary>
        public void CreateGlYhPrimaryTableNew(Grid gridTb, XElement primaryEvaElement, ProjectEditInfo prjInfo, string addProjectSpecialized = null,
             string deleteProjectSpecialized = null, string routedEventHandler = null, ThreadSafeObservableCollection<PrimaryEvaluateInfo> primaryEvaTable = null)
        {
            if (primaryEvaTable == null || gridTb == null)
                return;
            gridTb.BeginInit();
            gridTb.Children.Clear();
            gridTb.RowDefinitions.Clear();
            gridTb.ColumnDefinitions.Clear();
            var border = new Border();
            border.VerticalAlignment = VerticalAlignment.Top;
            // Same lookup as the other builders; with no match, the already-cleared gridTb stays
            // empty after EndInit.
            var currentProjTable = prjInfo.AllProjectTableList.FirstOrDefault(p => p.Pid == primaryEvaElement.Attribute("pid").Value);
            if (currentProjTable == null)
            {
                gridTb.EndInit();
                return;
            }
            Grid grid = new Grid();
            int rowIndex = 1;
            //总行数
            int tbRowCount = 1;
            int moreRow = primaryEvaTable.Count;
            //生成表头行
            TableHelper.InitRows(1, 30, grid);
            //生成数据行
            TableHelper.InitRows((tbRowCount - 1) + moreRow, grid);
            //创建datatable列

            foreach (var item in currentProjTable.TabColumns)
            {
                if (string.IsNullOrEmpty(item.Width))
                {
                    TableHelper.InitColumns(1, 50, grid, GridUnitType.Auto);
                }
                else
                {
                    TableHelper.InitColumns(1, Convert.ToDouble(item.Width) + 15, grid, GridUnitType.Pixel);
                }

                grid.Children.Add(TableHelper.CreateTextBlock(item.Name, 0, rowIndex - 1, 1, 1,
                        HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground));
                rowIndex++;
            }


            if (primaryEvaTable != null)
            {
                if (primaryEvaTable.Any(x => x.IsEnabled))
                {
                    TableHelper.InitColumns(1, 100, grid, GridUnitType.Pixel);
                    var border1 = TableHelper.CreateTextBlock("", 0, rowIndex - 1, 1, 1, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground);
                    grid.Children.Add(border1);
                }
            }
            int listIndex = 1;
            //创建行
            Dictionary<string, string> TDControlType = new Dictionary<string, string>();
            // Key order sets column roles by position: ShowIdx, ModifyType, MatchType, Title,
            // ItemValue, FileNode. FileNode's value is "FileNode" rather than a text type, and the
            // fallback text box receives it as its type.
            TDControlType.Add("ShowIdx", "TextControl");
            TDControlType.Add("ModifyType", "TextControl");
            TDControlType.Add("MatchType", "TextControl");
            TDControlType.Add("Title", "TextControl");
            TDControlType.Add("ItemValue", "TextControl");
            TDControlType.Add("FileNode", "FileNode");

            // matchOptions holds the FileNode choices, copied from the first SelectList entry
            // whose Type equals the fixed key string.
            ObservableCollection<string> matchOptions = new ObservableCollection<string>();
            var selectInfo = prjInfo.SelectList.Where(v => v.Type == "地质灾害模块--一般变更_匹配类型").FirstOrDefault();
            if (selectInfo != null)
            {
                foreach (var item in selectInfo.OptionList)
                {
                    matchOptions.Add(item.Value);
                }
                // A blank choice is put first when the options lack one. If no select entry is
                // found, the list stays empty and FileNode falls back to a text box.
                if (!matchOptions.Contains(""))
                {
                    matchOptions.Insert(0, "");
                }
            }
            foreach (var itemRow in primaryEvaTable)
            {
                rowIndex = 0;
                int colIndex = 0;
                String regex = "";
                //单元格数目
                int Count = 1;
                int eventCount = 1;
                // Count groups by TitleNum for ShowIdx, nsCount by Content for ModifyType, psCount
                // by PSFF for MatchType, and eventCount by PSYS for Title, all with the first-row
                // and -1 scheme. Two rows with equal Content but different PSFF can merge in
                // ModifyType while MatchType draws one cell each.
                int nsCount = 1;
                int psCount = 1;
                // Always true in this loop; the four span values below are computed for every row.
                if (tbRowCount <= primaryEvaTable.Count)
                {


                    //判断是否有数据项有重复
                    if (primaryEvaTable.Any(x =>
                            x.TitleNum == itemRow.TitleNum && x.Idx != itemRow.Idx &&
                            FormatHelper.SortIdxCompare(itemRow.Idx, x.Idx, false)))
                    {
                        Count = -1;
                    }
                    else
                    {
                        //获取数据项重复数。
                        Count = primaryEvaTable.Count(x =>
                                       x.TitleNum == itemRow.TitleNum && x.Idx != itemRow.Idx &&
                                       FormatHelper.SortIdxCompare(x.Idx, itemRow.Idx, false)) +
                                1;
                    }
                    // Rows with equal Content decide nsCount, the vertical span of the ModifyType
                    // column.
                    if (primaryEvaTable.Any(x =>
                            x.Content == itemRow.Content && x.Idx != itemRow.Idx &&
                            FormatHelper.SortIdxCompare(itemRow.Idx, x.Idx, false)))
                    {
                        nsCount = -1;
                    }
                    else
                    {
                        //获取数据项重复数。
                        nsCount = primaryEvaTable.Count(x =>
                                      x.Content == itemRow.Content && x.Idx != itemRow.Idx &&
                                      FormatHelper.SortIdxCompare(x.Idx, itemRow.Idx, false)) +
                                  1;
                    }
                    // Rows with equal PSFF decide psCount, the vertical span of the MatchType
                    // column.
                    if (primaryEvaTable.Any(x =>
                            x.PSFF == itemRow.PSFF && x.Idx != itemRow.Idx &&
                            FormatHelper.SortIdxCompare(itemRow.Idx, x.Idx, false)))
                    {
                        psCount = -1;
                    }
                    else
                    {
                        //获取数据项重复数。
                        psCount = primaryEvaTable.Count(x =>
                                     x.PSFF == itemRow.PSFF && x.Idx != itemRow.Idx &&
                                     FormatHelper.SortIdxCompare(x.Idx, itemRow.Idx, false)) +
                                 1;
                    }
                    // Rows with equal PSYS decide eventCount, the vertical span of the Title
                    // column.
                    if (primaryEvaTable.Any(x =>
                            x.PSYS == itemRow.PSYS && x.Idx != itemRow.Idx &&
                            FormatHelper.SortIdxCompare(itemRow.Idx, x.Idx, false)))
                    {
                        eventCount = -1;
                    }
                    else
                    {
                        //获取数据项重复数。
                        eventCount = primaryEvaTable.Count(x =>
                                         x.PSYS == itemRow.PSYS && x.Idx != itemRow.Idx &&
                                         FormatHelper.SortIdxCompare(x.Idx, itemRow.Idx, false)) +
                                     1;
                    }
                }

                //获得当前行数据
                foreach (var item in currentProjTable.TabColumns)
                {
                    //根据列ID获得验证信息
                    var validateModel = prjInfo.ValidateList.FirstOrDefault(a => a.Id == item.Id);

                    if (item.Identity)
                    {
                        if (Count > 0)
                        {
                            listIndex++;
                        }

                        // As in the older layout, the identity cell shows the plain running row
                        // number in a single row.
                        grid.Children.Add(TableHelper.CreateTextBlock(tbRowCount.ToString(), tbRowCount, colIndex, 0.5, 0.5, HorizontalAlignment.Center, 1, 1, null));
                    }
                    else
                    {

                        // Needs a ValidateList entry for the column; an empty type or TextControl
                        // gets an editor, anything else an empty TextBlock.
                        if (string.IsNullOrEmpty(validateModel.Type) || validateModel.Type == "TextControl")
                        {
                            int rowSpan = 1;

                            var controlType = TDControlType.Keys.ToArray()[colIndex];
                            // The span rule again follows the key at this column's position;
                            // ItemValue and FileNode fall to the default of one row.
                            switch (controlType)
                            {
                                case "ShowIdx":
                                    rowSpan = Count;
                                    break;
                                case "ModifyType":
                                    rowSpan = nsCount;
                                    break;
                                case "MatchType":
                                    rowSpan = psCount;
                                    break;
                                case "Title":
                                    rowSpan = eventCount;
                                    break;
                                default:
                                    rowSpan = 1;
                                    break;
                            }
                            // FileNode is checked before the editability branches, so it never
                            // merges across rows and its cell is drawn on every row.
                            if (controlType == "FileNode")
                            {
                                if (matchOptions.Count > 0)
                                {
                                    // Current picks come from FileNodeNew split on ';' with empty
                                    // parts dropped, and a null value is treated as empty: "a;;b"
                                    // gives a and b.
                                    string[] newData = ((itemRow.FileNodeNew ?? "").Split(';').Where(x => !string.IsNullOrEmpty(x))).ToArray();
                                    CheckComboBoxData comboBox = new CheckComboBoxData();
                                    comboBox.Items = matchOptions;
                                    comboBox.SelectItems = new ObservableCollection<string>(newData);
                                    // The combo box receives the row, the option set with its
                                    // picks, the raw FileNodeNew string, the column width and
                                    // gridTb's DataContext.
                                    grid.Children.Add(TableHelper.CreateMultiComboBox(itemRow, "FileNode", tbRowCount, colIndex, comboBox, itemRow.FileNodeNew, Convert.ToDouble(item.Width.ToDecimal()),
                                        null, gridTb.DataContext, true, true, true));
                                }
                                else
                                {
                                    // With no options, FileNode becomes a text box that is
                                    // editable when the row IsEnabled.
                                    grid.Children.Add(TableHelper.CreateTextBox(itemRow,
                                        TDControlType[item.Name], tbRowCount, colIndex, rowIndex, regex, 0.5, 0.5, rowSpan, 1, itemRow.IsEnabled, null, Convert.ToDouble(item.Width.ToDecimal()), true, HorizontalAlignment.Left));
                                }
                            }
                            else if (!itemRow.IsEnabled)
                            {
                                // Rows that are not enabled get read-only text boxes; merged-away
                                // cells are skipped.
                                if (rowSpan > 0)
                                {
                                    grid.Children.Add(TableHelper.CreateTextBox(itemRow,
                                        TDControlType[item.Name], tbRowCount, colIndex, rowIndex, regex, 0.5, 0.5, rowSpan, 1, itemRow.IsEnabled, null, Convert.ToDouble(item.Width.ToDecimal()), true, HorizontalAlignment.Left));
                                }
                            }
                            else
                            {
                                // Enabled rows get editable text boxes, again only where rowSpan
                                // is positive.
                                if (rowSpan > 0)
                                {
                                    grid.Children.Add(TableHelper.CreateTextBox(itemRow,
                                        TDControlType[item.Name], tbRowCount, colIndex, rowIndex, regex, 0.5, 0.5, rowSpan, 1, true, null, Convert.ToDouble(item.Width.ToDecimal()), true, HorizontalAlignment.Left));
                                }
                            }

                        }
                        else
                        {
                            grid.Children.Add(TableHelper.CreateTextBlock("", tbRowCount, colIndex, 0.5, 0.5, HorizontalAlignment.Center, 1, 1, null));
                        }
                    }


                    colIndex++;
                }

                var param = new Dictionary<string, string>();
                param.Add("pid", currentProjTable.Id);


                //添加删除按钮
                if (itemRow.IsEnabled)
                {
                    Border border1 = new Border()
                    {
                        BorderBrush = new SolidColorBrush(Colors.Gray),
                        BorderThickness = new Thickness(0, 0, 0.5, 0.5)
                    };
                    StackPanel stackPanel = new StackPanel();
                    Button Addbutton = TableHelper.CreateButton(
                        "添加",
                        40, addProjectSpecialized, itemRow.ShowIdx, HorizontalAlignment.Center);
                    Addbutton.Margin = new Thickness(0, 0, 10, 0);
                    // Add is shown only on the last data row, provided that row is enabled; Delete
                    // is shown on every enabled row.
                    if (tbRowCount == primaryEvaTable.Count)
                    {
                        stackPanel.Children.Add(Addbutton);
                    }
                    Button Deletebutton = TableHelper.CreateButton(
                        "删除",
                        40, deleteProjectSpecialized, itemRow.ShowIdx, HorizontalAlignment.Center);
                    stackPanel.Children.Add(Deletebutton);
                    stackPanel.Orientation = Orientation.Horizontal;
                    stackPanel.HorizontalAlignment = HorizontalAlignment.Center;
                    stackPanel.VerticalAlignment = VerticalAlignment.Center;

                    border1.Child = stackPanel;
                    // colIndex equals the TabColumns count here, which places the buttons in the
                    // operation column.
                    Grid.SetRow(border1, tbRowCount);
                    Grid.SetRowSpan(border1, 1);
                    Grid.SetColumn(border1, colIndex);
                    Grid.SetColumnSpan(border1, 1);

                    grid.Children.Add(border1);
                }
                else
                {
                    // Rows that are not enabled get a blank cell in the operation column instead
                    // of buttons.
                    grid.Children.Add(TableHelper.CreateTextBlock("", tbRowCount, colIndex, 0.5, 0.5, HorizontalAlignment.Center, 1, 1, null));
                }
                tbRowCount++;

            }
            if (grid == null)
                return;

            // The inner grid goes into the top-aligned Border, which is added to gridTb before
            // EndInit closes the earlier BeginInit.
            border.Child = grid;
            gridTb.Children.Add(border);
            gridTb.EndInit();
        }
    }
}
