/*
 * Builds an editable table of PrimaryEvaluateInfo rows inside a WPF Grid. The columns come from
 * the project table whose Id matches the evaluation element's "Table" value. Both methods follow
 * the same path: clear the target grid, write a header row from the configured TabColumns, then
 * add one row per item. Each row holds text boxes bound through a column-name-to-property map and,
 * for enabled rows, an action cell with add and delete buttons. The two methods differ only in the
 * map entries and in which Specialized markers hide which text columns. The result is wrapped in a
 * top-aligned Border and becomes gridTb's only child, and all grid changes happen between
 * BeginInit and EndInit.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace FileVerification.WPF.Areas.Kc
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Xml.Linq;

    using FileVerification.Business;
    using FileVerification.Common;
    using FileVerification.Model;
    using FileVerification.WPFBase;
    using FileVerification.WPFBase.Core;


    /// <summary>
    /// 造价-空调
    /// </summary>
    public partial class BuildEvaluateGrid_Kc : BuildEvaluateBuss
    {
        #region  阶段评价表
        /// <summary>
        /// CreateKcZbPrimaryTable 温湿度性能 创建经济技术指标表
        /// </summary>
        /// <param name="gridTb">当前grid</param>
        /// <param name="primaryEvaElement">当前分部工程评价元素</param>
        /// <param name="prjInfo">当前工程信息</param>
        /// <param name="addProjectSpecialized">增加工程专业</param>
        /// <param name="deleteProjectSpecialized">删除工程专业</param>
        /// <param name="routedEventHandler">通用事件</param>
        /// <param name="primaryEvaTable">经济技术指标</param>
        public void CreateKcZbPrimaryTable(
             Grid gridTb,
             XElement primaryEvaElement,
             ProjectEditInfo prjInfo,
             string addProjectSpecialized = null,
             string deleteProjectSpecialized = null,
             string routedEventHandler = null,
             ThreadSafeObservableCollection<PrimaryEvaluateInfo> primaryEvaTable = null)
        {
            // Nothing is built, and BeginInit is not called, when the row collection or the target
            // grid is null; prjInfo and primaryEvaElement are not checked and must be supplied.
            if (primaryEvaTable == null || gridTb == null)
            {
                return;
            }
            // BeginInit batches changes until EndInit; every path after this point, including the
            // early return below, calls EndInit so the pair stays balanced. Clearing children and
            // row and column definitions makes each call a full rebuild rather than an append.
            gridTb.BeginInit();
            gridTb.Children.Clear();
            gridTb.RowDefinitions.Clear();
            gridTb.ColumnDefinitions.Clear();
            // With top alignment the outer border sits at the top of gridTb instead of stretching
            // over its height.
            Border mainborder = new Border();
            mainborder.VerticalAlignment = VerticalAlignment.Top;

            // 获取对应项目表单对象
            var projectTable = prjInfo.AllProjectTableList.FirstOrDefault(x => x.Id == primaryEvaElement.Element("Table").Value);
            // The table is found by comparing each table Id with the text of the element's "Table"
            // child, so that child must exist. If no table matches, gridTb is left empty but the
            // batch is still closed.
            if (projectTable == null)
            {
                gridTb.EndInit();
                return;
            }
            // The inner grid is filled off-screen and attached to gridTb only at the end.
            Grid grid = new Grid();

            // Index标识，当前第N列
            int clmIndex = 1;

            // Index标识，当前第N行
            int rowIndex = 1;

            // count fixes the body size: row 0 holds the titles at height 30 and rows 1 to count
            // hold one item each, so three items give a grid of four rows.
            int count = primaryEvaTable.Count;

            // 第一行 列标题
            TableHelper.InitRows(1, 30, grid);

            //根据工程项目的配置设置行数量
            TableHelper.InitRows(
               rowIndex - 1 + count,
                grid);
            foreach (var item in projectTable.TabColumns)
            {
                if (String.IsNullOrEmpty(item.Width))
                {
                    TableHelper.InitColumns(1, 50, grid, GridUnitType.Auto);
                }
                else
                {
                    TableHelper.InitColumns(1, Convert.ToDouble(item.Width) + 15, grid, GridUnitType.Pixel);
                }
                // clmIndex starts at 1, so clmIndex - 1 puts the first title in column 0; after
                // the loop clmIndex equals the TabColumns count plus one.
                grid.Children.Add(TableHelper.CreateTextBlock(
                                        item.Name,
                                        0,
                                        clmIndex - 1, 1, 1,
                                        HorizontalAlignment.Center,
                                        1, 1, TableHelper.TabHaedBackground));
                clmIndex++;
            }

            if (primaryEvaTable != null)
            {
                // The 100-pixel action column is defined only when at least one row is enabled;
                // its blank header goes at clmIndex - 1, the position right after the last
                // configured column.
                if (primaryEvaTable.Any(x => x.IsEnabled))
                {
                    TableHelper.InitColumns(1, 100, grid, GridUnitType.Pixel);
                    var cb = TableHelper.CreateTextBlock(
                        "",
                        0,
                        clmIndex - 1,
                        1,
                        1,
                        HorizontalAlignment.Center,
                        1,
                        1,
                        TableHelper.TabHaedBackground);
                    grid.Children.Add(cb);
                }
            }

            int serialNumber = 1;

            // 构建表格主体
            var dicValueNameDiff = new Dictionary<string, string>();
            // Maps a configured column name to the PrimaryEvaluateInfo property that cell binds
            // to. Insertion order also matters: the switch below reads the key at the current
            // column position, so position 1 is "Specialtylevel" and position 2
            // "TheoreticalDewPoint". Every text column name must be a key here, or the indexer
            // throws.
            dicValueNameDiff.Add("Specialized", "SpecializedValue");
            dicValueNameDiff.Add("Specialtylevel", "SpecialtylevelValue");
            dicValueNameDiff.Add("TheoreticalDewPoint", "TheoreticalDewPointValue");
            dicValueNameDiff.Add("Description", "Description");
            dicValueNameDiff.Add("Value", "Value");

            // Each item becomes one grid row at rowIndex, starting at 1 below the header.
            foreach (PrimaryEvaluateInfo itemRow in primaryEvaTable)
            {
                // Body columns restart at 0 for each row, so they line up with the header
                // positions.
                clmIndex = 0;
                int coltext = 0;
                string str = string.Empty;
                int tsFlag = 1;
                int lcFlag = 1;

                // Inside this loop rowIndex never exceeds the item count, so the flags are
                // recomputed for every row; they depend on the whole collection, not on the
                // current item.
                if (rowIndex <= primaryEvaTable.Count)
                {
                    // If any item's Specialized equals Param_KcZbqfzl, tsFlag becomes -1 and that
                    // column's text boxes are skipped on every row. The else branch runs only when
                    // no item matches, so the count there is 0 and the flag is 1.
                    if (
                        primaryEvaTable.Any(x => x.Specialized == PrimaryEvaluateType.Param_KcZbqfzl.ToString()))
                    {
                        tsFlag = -1;
                    }
                    else
                    {
                        tsFlag = primaryEvaTable.Count(x => x.Specialized == PrimaryEvaluateType.Param_KcZbqfzl.ToString()) + 1;
                    }

                    // Same rule for Param_KcSyl, which sets lcFlag.
                    if (
                        primaryEvaTable.Any(x => x.Specialized == PrimaryEvaluateType.Param_KcSyl.ToString()))
                    {
                        lcFlag = -1;
                    }
                    else
                    {
                        lcFlag = primaryEvaTable.Count(x => x.Specialized == PrimaryEvaluateType.Param_KcSyl.ToString()) + 1;
                    }
                }

                foreach (ProjectSpecializedInfo itemColumn in projectTable.TabColumns)
                {
                    // A non-Identity column needs a validation entry whose Field equals its name,
                    // because its Type is read next.
                    var currValidateInfo = prjInfo.ValidateList.FirstOrDefault(x => x.Field == itemColumn.Name);

                    // 第一列必然为排序行
                    if (itemColumn.Identity)
                    {
                        if (tsFlag > 0)
                        {
                            serialNumber++;
                        }
                        // Identity cells show the row's 1-based position, not a stored value, so
                        // the numbering always runs 1, 2, 3 in display order.
                        grid.Children.Add(
                            TableHelper.CreateTextBlock(
                                rowIndex.ToString(),
                                rowIndex,
                                clmIndex, 0.5, 0.5, HorizontalAlignment.Center, 1, 1));
                    }
                    else if (String.IsNullOrEmpty(currValidateInfo.Type) || currValidateInfo.Type == "Text")
                    {
                        // flag defaults to 1, so columns at positions the switch does not name
                        // always get a text box.
                        int flag = 1;
                        // The key is chosen by column position, not by itemColumn.Name. A text
                        // column at position 1 uses tsFlag and one at position 2 uses lcFlag,
                        // whatever its name. A position past the last key, 4 here, throws.
                        switch (dicValueNameDiff.Keys.ToArray()[clmIndex])
                        {
                            case ("Specialtylevel"):
                                flag = tsFlag;
                                break;
                            case ("TheoreticalDewPoint"):
                                flag = lcFlag;
                                break;
                            default:
                                break;
                        }

                        //只读
                        if (!itemRow.IsEnabled)
                        {
                            // A text box is added only when the flag is positive. With -1 the cell
                            // gets no element. The flag value is also passed to CreateTextBox as
                            // an argument.
                            if (flag > 0)
                            {
                                // Read-only rows pass itemRow.IsEnabled, which is false here, as
                                // the enabled argument. The binding path comes from the map, and
                                // the width is the column's Width converted through
                                // Helper.ToDecimal.
                                grid.Children.Add(
                                    TableHelper.CreateTextBox(
                                        itemRow,
                                        dicValueNameDiff[itemColumn.Name],
                                        rowIndex,
                                        clmIndex,
                                        coltext,
                                        str,
                                        0.5,
                                        0.5,
                                        flag,
                                        1,
                                        itemRow.IsEnabled, null,
                                        Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)),
                                        true,
                                        HorizontalAlignment.Left));
                            }
                        }
                        else
                        {
                            if (flag > 0)
                            {
                                // Enabled rows build the same text box and differ only in passing
                                // true for the enabled argument.
                                grid.Children.Add(
                                    TableHelper.CreateTextBox(
                                        itemRow,
                                        dicValueNameDiff[itemColumn.Name],
                                        rowIndex,
                                        clmIndex,
                                        coltext,
                                        str,
                                        0.5,
                                        0.5,
                                        flag,
                                        1,
                                        true, null,
                                        Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)),
                                        true,
                                        HorizontalAlignment.Left));
                            }
                        }
                    }
                    else
                    {
                        // Columns whose validation Type is neither empty nor "Text" get a blank
                        // block instead of an editor.
                        grid.Children.Add(
                            TableHelper.CreateTextBlock(
                                "",
                                rowIndex,
                                clmIndex,
                                0.5,
                                0.5,
                                HorizontalAlignment.Center,
                                1,
                                1));
                    }
                    // clmIndex advances after every column, so after the loop it points at the
                    // action column.
                    clmIndex++;
                }
                var keyDataContext = new Dictionary<string, string>();
                keyDataContext.Add("AllProjectTableListId", projectTable.Id);

                // Enabled rows get a gray action cell with right and bottom borders in the column
                // after the configured ones. Disabled rows get a blank block there.
                if (itemRow.IsEnabled)
                {
                    Border border = new Border()
                    {
                        BorderBrush =
                                                 new SolidColorBrush(Colors.Gray),
                        BorderThickness = new Thickness(0, 0, 0.5, 0.5)
                    };
                    // The row wrapper is the command parameter of both buttons, so the add and
                    // delete commands receive the item whose row holds the button.
                    var rowData = new RowEditData<PrimaryEvaluateInfo>();
                    rowData.CurrentRowData = itemRow;
                    StackPanel currSp = new StackPanel();
                    // The add button takes the command name passed in addProjectSpecialized
                    // through rc.
                    var btnAdd = TableHelper.CreateButton(
                        "新增工程专业",
                        40,
                        rc: addProjectSpecialized,
                        commandParameter: rowData,
                        horizontalAlignment: HorizontalAlignment.Center);
                    btnAdd.Margin = new Thickness(0, 0, 10, 0);
                    //增加的按钮独立增加1次创建即可
                    if (rowIndex == primaryEvaTable.Count)
                    {
                        // The add button is created for every enabled row but placed only where
                        // rowIndex equals the item count, that is the last row. At most one add
                        // button shows, and none shows when the last row is disabled.
                        currSp.Children.Add(btnAdd);
                    }

                    var btn = TableHelper.CreateButton(
                        "删除",
                        40,
                        rc: deleteProjectSpecialized,
                        commandParameter: rowData,
                        horizontalAlignment: HorizontalAlignment.Center);
                    // Every enabled row gets a delete button. When the add button is present it
                    // comes first, separated by its 10-pixel right margin.
                    currSp.Children.Add(btn);
                    currSp.Orientation = Orientation.Horizontal;
                    currSp.HorizontalAlignment = HorizontalAlignment.Center;
                    currSp.VerticalAlignment = VerticalAlignment.Center;
                    border.Child = currSp;
                    // Row and column are set by hand because this border is not made through
                    // TableHelper.
                    Grid.SetRow(border, rowIndex);
                    Grid.SetRowSpan(border, 1);

                    Grid.SetColumn(border, clmIndex);
                    Grid.SetColumnSpan(border, 1);
                    grid.Children.Add(border);
                }
                else
                {
                    // The blank block keeps the action position filled for disabled rows.
                    grid.Children.Add(TableHelper.CreateTextBlock(
                        "",
                        rowIndex,
                        clmIndex,
                        0.5,
                        0.5,
                        HorizontalAlignment.Center,
                        1,
                        1));
                }
                // rowIndex stays equal to the item's 1-based position, which the serial number and
                // the last-row test rely on.
                rowIndex++;
            }
            if (grid == null)
            {
                return;
            }
            // The finished grid goes into the outer border, which becomes gridTb's only child.
            // EndInit then closes the batch opened by BeginInit.
            mainborder.Child = grid;
            gridTb.Children.Add(mainborder);
            gridTb.EndInit();
        }

        /// <summary>
        /// CreateKcZbPrimaryTable 温湿度性能 创建经济技术指标表新版本
        /// </summary>
        /// <param name="gridTb">当前grid</param>
        /// <param name="primaryEvaElement">当前分部工程评价元素</param>
        /// <param name="prjInfo">当前工程信息</param>
        /// <param name="addProjectSpecialized">增加工程专业</param>
        /// <param name="deleteProjectSpecialized">删除工程专业</param>
        /// <param name="routedEventHandler">通用事件</param>
        /// <param name="primaryEvaTable">经济技术指标</param>
        public void CreateKcZbPrimaryTable_NewVersion(
            Grid gridTb,
            XElement primaryEvaElement,
            ProjectEditInfo prjInfo,
            string addProjectSpecialized = null,
            string deleteProjectSpecialized = null,
            string routedEventHandler = null,
            ThreadSafeObservableCollection<PrimaryEvaluateInfo> primaryEvaTable = null)
        {
            // Same guard as the first method: null rows or a null target grid leave everything
            // untouched.
            if (primaryEvaTable == null || gridTb == null)
            {
                return;
            }

            // The rebuild is batched and starts from an empty grid with no row or column
            // definitions.
            gridTb.BeginInit();
            gridTb.Children.Clear();

            gridTb.RowDefinitions.Clear();
            gridTb.ColumnDefinitions.Clear();

            Border mainborder = new Border();
            mainborder.VerticalAlignment = VerticalAlignment.Top;

            // 获取对应项目表单对象
            var projectTable = prjInfo.AllProjectTableList.FirstOrDefault(x => x.Id == primaryEvaElement.Element("Table").Value);
            // Same table lookup by the "Table" child. On no match the batch is closed and gridTb
            // stays empty.
            if (projectTable == null)
            {
                gridTb.EndInit();
                return;
            }

            Grid grid = new Grid();

            // Index标识，当前第N列
            int clmIndex = 1;

            // Index标识，当前第N行
            int rowIndex = 1;

            // As before, row 0 holds the titles and rows 1 to count hold one item each.
            int count = primaryEvaTable.Count;

            // 第一行 列标题
            TableHelper.InitRows(1, 30, grid);

            //根据工程项目的配置设置行数量
            TableHelper.InitRows(
               rowIndex - 1 + count,
                grid);
            foreach (var item in projectTable.TabColumns)
            {
                // Empty Width gives an Auto column; a numeric Width gets 15 extra pixels.
                if (String.IsNullOrEmpty(item.Width))
                {
                    TableHelper.InitColumns(1, 50, grid, GridUnitType.Auto);
                }
                else
                {
                    TableHelper.InitColumns(1, Convert.ToDouble(item.Width) + 15, grid, GridUnitType.Pixel);
                }
                grid.Children.Add(TableHelper.CreateTextBlock(
                                        item.Name,
                                        0,
                                        clmIndex - 1, 1, 1,
                                        HorizontalAlignment.Center,
                                        1, 1, TableHelper.TabHaedBackground));
                clmIndex++;
            }

            if (primaryEvaTable != null)
            {
                // The action column and its blank header exist only when some item is enabled.
                if (primaryEvaTable.Any(x => x.IsEnabled))
                {
                    TableHelper.InitColumns(1, 100, grid, GridUnitType.Pixel);
                    var cb = TableHelper.CreateTextBlock(
                        "",
                        0,
                        clmIndex - 1,
                        1,
                        1,
                        HorizontalAlignment.Center,
                        1,
                        1,
                        TableHelper.TabHaedBackground);
                    grid.Children.Add(cb);
                }
            }

            int serialNumber = 1;

            // 构建表格主体
            var dicValueNameDiff = new Dictionary<string, string>();
            // This map adds "DynamicPressureValue", bound to property "DynamicPressure", at
            // position 2. That shifts "TheoreticalDewPoint" to position 3 and "Description" and
            // "Value" to positions 4 and 5.
            dicValueNameDiff.Add("Specialized", "SpecializedValue");
            dicValueNameDiff.Add("Specialtylevel", "SpecialtylevelValue");
            dicValueNameDiff.Add("DynamicPressureValue", "DynamicPressure");
            dicValueNameDiff.Add("TheoreticalDewPoint", "TheoreticalDewPointValue");
            dicValueNameDiff.Add("Description", "Description");
            dicValueNameDiff.Add("Value", "Value");

            foreach (PrimaryEvaluateInfo itemRow in primaryEvaTable)
            {
                // Column positions restart at 0 for each row.
                clmIndex = 0;
                int coltext = 0;
                string str = string.Empty;
                int tsFlag = 1;
                int lcFlag = 1;

                // dpFlag and stFlag follow the same -1 or 1 rule as tsFlag and lcFlag, for
                // Param_KcZbdyyl and Param_KcStllb.
                int dpFlag = 1;

                int stFlag = 1;

                // Always true inside this loop, so all four flags are derived from the whole
                // collection on every row.
                if (rowIndex <= primaryEvaTable.Count)
                {
                    // A Param_KcZbqfzl item anywhere sets tsFlag to -1, which now hides the text
                    // column at position 0.
                    if (
                        primaryEvaTable.Any(x => x.Specialized == PrimaryEvaluateType.Param_KcZbqfzl.ToString()))
                    {
                        tsFlag = -1;
                    }
                    else
                    {
                        tsFlag = primaryEvaTable.Count(x => x.Specialized == PrimaryEvaluateType.Param_KcZbqfzl.ToString()) + 1;
                    }

                    // A Param_KcSyl item anywhere sets lcFlag to -1, which hides position 1.
                    if (
                        primaryEvaTable.Any(x => x.Specialized == PrimaryEvaluateType.Param_KcSyl.ToString()))
                    {
                        lcFlag = -1;
                    }
                    else
                    {
                        lcFlag = primaryEvaTable.Count(x => x.Specialized == PrimaryEvaluateType.Param_KcSyl.ToString()) + 1;
                    }
                    // A Param_KcZbdyyl item sets dpFlag to -1, which hides position 3.
                    if (
                        primaryEvaTable.Any(x => x.Specialized == PrimaryEvaluateType.Param_KcZbdyyl.ToString()))
                    {
                        dpFlag = -1;
                    }
                    else
                    {
                        dpFlag = primaryEvaTable.Count(x => x.Specialized == PrimaryEvaluateType.Param_KcZbdyyl.ToString()) + 1;
                    }
                    // A Param_KcStllb item sets stFlag to -1, which hides position 2.
                    if (
                        primaryEvaTable.Any(x => x.Specialized == PrimaryEvaluateType.Param_KcStllb.ToString()))
                    {
                        stFlag = -1;
                    }
                    else
                    {
                        stFlag = primaryEvaTable.Count(x => x.Specialized == PrimaryEvaluateType.Param_KcStllb.ToString()) + 1;
                    }
                }

                foreach (ProjectSpecializedInfo itemColumn in projectTable.TabColumns)
                {
                    // Each non-Identity column must have a validation entry with a matching Field.
                    var currValidateInfo = prjInfo.ValidateList.FirstOrDefault(x => x.Field == itemColumn.Name);

                    // 第一列必然为排序行
                    if (itemColumn.Identity)
                    {
                        if (lcFlag > 0)
                        {
                            serialNumber++;
                        }
                        // The Identity cell shows the 1-based row position.
                        grid.Children.Add(
                            TableHelper.CreateTextBlock(
                                rowIndex.ToString(),
                                rowIndex,
                                clmIndex, 0.5, 0.5, HorizontalAlignment.Center, 1, 1));
                    }
                    else if (String.IsNullOrEmpty(currValidateInfo.Type) || currValidateInfo.Type == "Text")
                    {
                        int flag = 1;
                        // Positions map as follows: 0 Specialized uses tsFlag, 1 Specialtylevel
                        // uses lcFlag, 2 DynamicPressureValue uses stFlag, and 3
                        // TheoreticalDewPoint uses dpFlag. For example, one Param_KcStllb item
                        // removes the text boxes at position 2 on every row. A position past 5
                        // throws.
                        switch (dicValueNameDiff.Keys.ToArray()[clmIndex])
                        {
                            case ("Specialized"):
                                flag = tsFlag;
                                break;
                            case ("Specialtylevel"):
                                flag = lcFlag;
                                break;
                            case ("DynamicPressureValue"):
                                flag = stFlag;
                                break;
                            case ("TheoreticalDewPoint"):
                                flag = dpFlag;
                                break;
                            default:
                                break;
                        }

                        //只读
                        if (!itemRow.IsEnabled)
                        {
                            // With a flag of -1 the cell is left without an element; otherwise a
                            // read-only text box is bound to the mapped property.
                            if (flag > 0)
                            {
                                grid.Children.Add(
                                    TableHelper.CreateTextBox(
                                        itemRow,
                                        dicValueNameDiff[itemColumn.Name],
                                        rowIndex,
                                        clmIndex,
                                        coltext,
                                        str,
                                        0.5,
                                        0.5,
                                        flag,
                                        1,
                                        itemRow.IsEnabled, null,
                                        Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)),
                                        true,
                                        HorizontalAlignment.Left));
                            }
                        }
                        else
                        {
                            if (flag > 0)
                            {
                                // Editable rows pass true for the enabled argument; everything
                                // else matches the read-only call.
                                grid.Children.Add(
                                    TableHelper.CreateTextBox(
                                        itemRow,
                                        dicValueNameDiff[itemColumn.Name],
                                        rowIndex,
                                        clmIndex,
                                        coltext,
                                        str,
                                        0.5,
                                        0.5,
                                        flag,
                                        1,
                                        true, null,
                                        Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)),
                                        true,
                                        HorizontalAlignment.Left));
                            }
                        }
                    }
                    else
                    {
                        // Non-text validation types get a blank block.
                        grid.Children.Add(
                            TableHelper.CreateTextBlock(
                                "",
                                rowIndex,
                                clmIndex,
                                0.5,
                                0.5,
                                HorizontalAlignment.Center,
                                1,
                                1));
                    }
                    // After the last column, clmIndex points at the action column.
                    clmIndex++;
                }
                var keyDataContext = new Dictionary<string, string>();
                keyDataContext.Add("AllProjectTableListId", projectTable.Id);

                // Enabled rows get the button cell; disabled rows get a blank block in the same
                // position.
                if (itemRow.IsEnabled)
                {
                    Border border = new Border()
                    {
                        BorderBrush =
                                                 new SolidColorBrush(Colors.Gray),
                        BorderThickness = new Thickness(0, 0, 0.5, 0.5)
                    };
                    // The button parameter carries the current item to the add and delete
                    // commands.
                    var rowData = new RowEditData<PrimaryEvaluateInfo>();
                    rowData.CurrentRowData = itemRow;
                    StackPanel currSp = new StackPanel();
                    var btnAdd = TableHelper.CreateButton(
                        "新增工程专业",
                        40,
                        rc: addProjectSpecialized,
                        commandParameter: rowData,
                        horizontalAlignment: HorizontalAlignment.Center);
                    btnAdd.Margin = new Thickness(0, 0, 10, 0);
                    //增加的按钮独立增加1次创建即可
                    if (rowIndex == primaryEvaTable.Count)
                    {
                        // Only the last row, where rowIndex equals the item count, shows the add
                        // button.
                        currSp.Children.Add(btnAdd);
                    }

                    // Every enabled row gets a delete button bound to deleteProjectSpecialized.
                    var btn = TableHelper.CreateButton(
                        "删除",
                        40,
                        rc: deleteProjectSpecialized,
                        commandParameter: rowData,
                        horizontalAlignment: HorizontalAlignment.Center);
                    currSp.Children.Add(btn);
                    currSp.Orientation = Orientation.Horizontal;
                    currSp.HorizontalAlignment = HorizontalAlignment.Center;
                    currSp.VerticalAlignment = VerticalAlignment.Center;
                    border.Child = currSp;
                    // The border is placed by hand at the current row and the action column.
                    Grid.SetRow(border, rowIndex);
                    Grid.SetRowSpan(border, 1);

                    Grid.SetColumn(border, clmIndex);
                    Grid.SetColumnSpan(border, 1);
                    grid.Children.Add(border);
                }
                else
                {
                    // Disabled rows get a blank block in the action position.
                    grid.Children.Add(TableHelper.CreateTextBlock(
                        "",
                        rowIndex,
                        clmIndex,
                        0.5,
                        0.5,
                        HorizontalAlignment.Center,
                        1,
                        1));
                }
                // rowIndex tracks the item's 1-based position for numbering and the last-row test.
                rowIndex++;
            }
            if (grid == null)
            {
                return;
            }
            // The grid is attached under the top-aligned border, and EndInit then closes the
            // batch.
            mainborder.Child = grid;
            gridTb.Children.Add(mainborder);
            gridTb.EndInit();
        }
        #endregion

    }
}
