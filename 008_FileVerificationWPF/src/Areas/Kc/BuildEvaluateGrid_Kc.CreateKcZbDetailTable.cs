/*
 * Builds a data table inside a WPF Grid: a header row, one row per TechReviewArticles item, and a
 * trailing column of row buttons. Both methods take the column layout from the "description" entry
 * of prjInfo.AllProjectTableList. Each column's cell control is chosen from the ValidateList entry
 * it names, and the "ChildRequirements" options feed a multi-select box for the FileNodeNew
 * column. Each call clears the grid and rebuilds it inside one BeginInit/EndInit block, so calling
 * again after the list changes redraws it. The two methods differ in which cells are editable,
 * where the Add button appears, and in an extra Add button in the header.
 */
using FileVerification.Common;
using FileVerification.EnvironmentUtil;
using FileVerification.Model;
using FileVerification.WPF.ViewModel;
using FileVerification.WPFBase;
using FileVerification.WPFBase.Core;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Xml.Linq;
using Path = System.IO.Path;

namespace FileVerification.WPF.Areas.Kc
{
    public partial class BuildEvaluateGrid_Kc : BuildEvaluateBuss
    {
        /// <summary>
        /// Rebuilds gridTb from scratch, with headers in row 0 and item i in row i + 1. Grid column
        /// i holds TabColumns[i], and column TabColumns.Count holds the row buttons.
        /// detailEvaElement, AddChildProjectSpecialized and routedEventHandler are not read here;
        /// addProjectSpecialized and deleteProjectSpecialized are passed to the buttons unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CreateKcZbDetailTable(Grid gridTb, XElement detailEvaElement, ProjectEditInfo prjInfo, string addProjectSpecialized = null, string deleteProjectSpecialized = null, string AddChildProjectSpecialized = null, string routedEventHandler = null, IList<TechReviewArticles> detailTable = null)
        {
            // A null list or grid leaves the grid untouched, old content included, because this
            // return comes before the clearing.
            if (detailTable == null || gridTb == null) { return; }
            // BeginInit holds off layout while the children are added; both return paths below
            // call EndInit to close it.
            gridTb.BeginInit();
            gridTb.Children.Clear();
            gridTb.RowDefinitions.Clear();
            gridTb.ColumnDefinitions.Clear();
            // The table layout comes from the "description" entry. Without it the grid is left
            // cleared but empty, and EndInit still closes the init block.
            var projectSpecialized = prjInfo.AllProjectTableList.FirstOrDefault(x => x.Id.Equals("description"));
            if (projectSpecialized == null) { gridTb.EndInit(); return; }
            // inRow counts grid columns. It starts at 1 for the header loop, which writes to inRow
            // - 1, and restarts at 0 for each data row.
            int inRow = 1;
            // gridRow is the grid row of the current item, starting at 1 below the header; it
            // equals detailTable.Count only on the last item.
            var gridRow = 1;
            int max = detailTable.Count;
            TableHelper.InitRows(1, 30, gridTb); // 表头行
            // gridRow - 1 + max is just max here, so each item gets one row; an empty list gets
            // only the header row.
            TableHelper.InitRows(gridRow - 1 + max, gridTb); // 初始化所有行

            // The keys are read in two ways below: by position through Keys.ToArray()[inRow] to
            // choose a cell's behaviour, and by name through columnWidth[itemColumn.Name] to get
            // the string passed to CreateTextBox. Text-type columns must therefore be named with
            // these keys and sit at matching positions. A text column at position 6 or later
            // throws an index error, and a name missing from the map throws a key error.
            Dictionary<string, string> columnWidth = new Dictionary<string, string>();
            columnWidth.Add("isdigest", "80");
            columnWidth.Add("isanalysis", "80");
            columnWidth.Add("isduizhao", "80");
            columnWidth.Add("Sourceproject", "100");
            columnWidth.Add("SourceChapterSection", "100");
            // The column5 entry holds the property name FileNodeNew, the same name given to
            // CreateMultiComboBox, and its fallback text box receives that string.
            columnWidth.Add("column5", "FileNodeNew");
            // The choices come from the ChildRequirements option list, in the order it holds them.
            ObservableCollection<string> nameList = new ObservableCollection<string>();//候选框
            var selectInfo = prjInfo.SelectList.Where(x => x.Id == "ChildRequirements").FirstOrDefault();
            if (selectInfo != null)
            {
                foreach (var item in selectInfo.OptionList)
                {
                    nameList.Add(item.Value);
                }
                // A blank choice is put first unless one is already there, so whenever
                // ChildRequirements exists the list is non-empty and column5 gets a combo box;
                // without it nameList stays empty and column5 falls back to a text box.
                if (!nameList.Contains(""))
                    nameList.Insert(0, "");
            }

            foreach (var column in projectSpecialized.TabColumns)
            {
                if (string.IsNullOrEmpty(column.Width))
                {
                    TableHelper.InitColumns(1, 50, gridTb);
                }
                else
                {
                    TableHelper.InitColumns(1, Convert.ToDouble(column.Width) + 15, gridTb, GridUnitType.Pixel);
                }

                // Header cells go in row 0 at column inRow - 1, so TabColumns[i] lands in grid
                // column i.
                gridTb.Children.Add(
                    TableHelper.CreateTextBlock(column.Name, 0, inRow - 1, 1, 1, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground)
                    );
                inRow++;
            }
            if (detailTable != null)
            {
                // The trailing button column, width 100, gets a header cell only when at least one
                // row is editable. Button and placeholder cells still go into column
                // TabColumns.Count either way.
                if (detailTable.Any(x => x.IsCanEdit))
                {
                    TableHelper.InitColumns(1, 100, gridTb, GridUnitType.Pixel);
                    var border = TableHelper.CreateTextBlock("", 0, inRow - 1, 1, 1, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground);
                    gridTb.Children.Add(border);
                }
            }

            // idnum numbers the identity cells 1, 2, 3 in list order and advances only when a
            // number is actually written.
            int idnum = 1;           
            foreach (var itemRow in detailTable)
            {
                inRow = 0;
                int width = 0;
                string color = string.Empty;
                var image = 1;
                // Inside this loop gridRow runs from 1 to Count, so this test always holds and
                // image is the same for every row. It is -1 if any item has IsEditToNextRow 1,
                // otherwise one more than the count of items at 0: three items all at 0 give 4,
                // and one item at 1 gives -1.
                if (gridRow <= detailTable.Count)
                {
                    if (detailTable.Any(x => x.IsEditToNextRow == 1))
                    {
                        image = -1;
                    }
                    else
                    {
                        image = detailTable.Count(x => x.IsEditToNextRow == 0) + 1;
                    }
                }

                foreach (var itemColumn in projectSpecialized.TabColumns)
                {
                    // The validation entry is matched on the second ';'-separated part of the
                    // column's Value. Every column's Value needs a ';', identity columns included,
                    // since this lookup runs before the identity test. A non-identity column with
                    // no match leaves itemValid null, and the Type check then throws.
                    var itemValid = prjInfo.ValidateList.FirstOrDefault(x => x.Id.Equals(itemColumn.Value.Split(';')[1]));
                    if (itemColumn.Identity)
                    {
                        // With image at -1 the identity cell gets no child at all and idnum does
                        // not advance.
                        if (image > 0)
                        {
                            gridTb.Children.Add(TableHelper.CreateTextBlock(idnum.ToString(), gridRow, inRow, 0.5, 0.5, HorizontalAlignment.Center, image, 1, null));
                            idnum++;
                        }
                    }
                    else if (string.IsNullOrEmpty(itemValid.Type) || itemValid.Type == "简易文本框")
                    {
                        // Only isdigest keeps image as its span value; every other text column
                        // uses 1. When image is -1 the intSpan > 0 checks below skip the isdigest
                        // cell entirely.
                        var intSpan = image;
                        var key = columnWidth.Keys.ToArray()[inRow];
                        if (key == "isdigest")
                        {
                            intSpan = image;
                        }
                        else
                        {
                            intSpan = 1;
                        }
                        if (key == "column5")
                        {
                            if (nameList.Count > 0)
                            {
                                // FileNodeNew stores the selections as one ';'-joined string with
                                // empty parts dropped, so "A;;B" preselects A and B, and null
                                // preselects nothing.
                                var nameItem = (itemRow.FileNodeNew ?? "").Split(';').Where(c => !string.IsNullOrEmpty(c)).ToArray();

                                // Every row's box shares the same nameList instance as Items,
                                // while each row gets its own SelectItems collection.
                                var dataListNew = new CheckComboBoxData() { Items = nameList, SelectItems = new ObservableCollection<string>(nameItem) };
                                gridTb.Children.Add(
                                    TableHelper.CreateMultiComboBox(itemRow, "FileNodeNew", gridRow, inRow, dataListNew, itemRow.FileNodeNew, 0, null, gridTb.DataContext, true, true, true)
                                    );
                            }
                            else
                            {
                                // Without ChildRequirements options the column gets a left-aligned
                                // text box, editable only when the row is.
                                gridTb.Children.Add(
                                    TableHelper.CreateTextBox(itemRow, columnWidth[itemColumn.Name], gridRow, inRow, width, color, 0.5, 0.5, intSpan, 1, itemRow.IsCanEdit, null, Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)), true, HorizontalAlignment.Left)
                                    );
                            }
                        }
                        else
                        {
                            // Both branches end up passing the row's editability, false on this
                            // side and true on the other, and neither adds a box when intSpan is
                            // not positive.
                            if (!itemRow.IsCanEdit)
                            {
                                if (intSpan > 0)
                                {
                                    gridTb.Children.Add(TableHelper.CreateTextBox(itemRow, columnWidth[itemColumn.Name], gridRow, inRow, width, color, 0.5, 0.5, intSpan, 1, itemRow.IsCanEdit, null, Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)), true, HorizontalAlignment.Center));
                                }
                            }
                            else
                            {
                                if (intSpan > 0)
                                {
                                    gridTb.Children.Add(TableHelper.CreateTextBox(itemRow, columnWidth[itemColumn.Name], gridRow, inRow, width, color, 0.5, 0.5, intSpan, 1, true, null, Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)), true, HorizontalAlignment.Center));
                                }
                            }
                        }
                    }
                    else
                    {
                        // Columns whose validation Type is some other non-empty value get an empty
                        // text block, so the cell is still filled.
                        gridTb.Children.Add(TableHelper.CreateTextBlock("", gridRow, inRow, 0.5, 0.5, HorizontalAlignment.Center, 1, 1, null));
                    }

                    // After the last column inRow equals TabColumns.Count, the column used for the
                    // row buttons below.
                    inRow++;
                }
                var dictGrid = new Dictionary<string, string>();
                dictGrid.Add("Sn", projectSpecialized.Id);

                // Editable rows get a cell with gray right and bottom lines that holds the
                // buttons. Both buttons carry the same RowEditData, whose CurrentRowData is this
                // item.
                if (itemRow.IsCanEdit)
                {
                    var colButton = new Border()
                    {
                        BorderBrush = new SolidColorBrush(Colors.Gray),
                        BorderThickness = new Thickness(0, 0, 0.5, 0.5)
                    };
                    var editRow = new RowEditData<TechReviewArticles>();
                    editRow.CurrentRowData = itemRow;
                    var panelButton = new StackPanel();
                    Button button = TableHelper.CreateButton("添加", 40, addProjectSpecialized, editRow,
                        HorizontalAlignment.Center);
                    button.Margin = new Thickness(0, 0, 10, 0);
                    // Add is shown only on the last item's row, where gridRow equals Count; every
                    // other editable row shows Delete alone.
                    if (gridRow == detailTable.Count)
                    {
                        panelButton.Children.Add(button);
                    }

                    button = TableHelper.CreateButton("删除", 40, deleteProjectSpecialized, editRow,
                        HorizontalAlignment.Center);
                    panelButton.Children.Add(button);
                    panelButton.Orientation = Orientation.Horizontal;
                    panelButton.HorizontalAlignment = HorizontalAlignment.Center;
                    panelButton.VerticalAlignment = VerticalAlignment.Center;
                    colButton.Child = panelButton;
                    // The border is placed by hand in this row and the button column, one cell in
                    // size.
                    Grid.SetRow(colButton, gridRow);
                    Grid.SetRowSpan(colButton, 1);
                    Grid.SetColumn(colButton, inRow);
                    Grid.SetColumnSpan(colButton, 1);
                    gridTb.Children.Add(colButton);
                }
                else
                {
                    // Read-only rows get an empty text block in the button column instead.
                    gridTb.Children.Add(TableHelper.CreateTextBlock("", gridRow, inRow, 0.5, 0.5, HorizontalAlignment.Center, 1, 1, null));
                }

                gridRow++;
            }
           
            // UpdateLayout runs after EndInit so the grid is measured and arranged with its new
            // children before the method returns.
            gridTb.EndInit();
            gridTb.UpdateLayout();
        }

        /// <summary>
        /// Builds the same table as CreateKcZbDetailTable with three changes. The isdigest cell is
        /// always read-only, and every other text column except column5 is always editable,
        /// whatever IsCanEdit says. Every editable row shows both Add and Delete. After the rows, a
        /// 30-wide column is appended and an Add button goes into the header with the parameter
        /// "AddNewRow-" plus the first item's Group.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CreateKcZbDetailTable_NewVersion(Grid gridTb, XElement detailEvaElement, ProjectEditInfo prjInfo, string addProjectSpecialized = null, string deleteProjectSpecialized = null, string AddChildProjectSpecialized = null, string routedEventHandler = null, IList<TechReviewArticles> detailTable = null)
        {
            // Same early exit as above: nothing is cleared when either argument is null.
            if (detailTable == null || gridTb == null) { return; }
            gridTb.BeginInit();
            gridTb.Children.Clear();
            gridTb.RowDefinitions.Clear();
            gridTb.ColumnDefinitions.Clear();
            // A missing description entry again leaves the grid cleared and empty.
            var projectSpecialized = prjInfo.AllProjectTableList.FirstOrDefault(x => x.Id.Equals("description"));
            if (projectSpecialized == null) { gridTb.EndInit(); return; }
            int inRow = 1;
            var gridRow = 1;
            int max = detailTable.Count;
            TableHelper.InitRows(1, 30, gridTb); // 表头行
            TableHelper.InitRows(gridRow - 1 + max, gridTb); // 初始化所有行

            // The same name-and-position map as in the first method, with the same ordering and
            // naming requirements.
            Dictionary<string, string> columnWidth = new Dictionary<string, string>();
            columnWidth.Add("isdigest", "80");
            columnWidth.Add("isanalysis", "80");
            columnWidth.Add("isduizhao", "80");
            columnWidth.Add("Sourceproject", "100");
            columnWidth.Add("SourceChapterSection", "100");
            columnWidth.Add("column5", "FileNodeNew");
            ObservableCollection<string> nameList = new ObservableCollection<string>();//候选框
            var selectInfo = prjInfo.SelectList.Where(x => x.Id == "ChildRequirements").FirstOrDefault();
            if (selectInfo != null)
            {
                foreach (var item in selectInfo.OptionList)
                {
                    nameList.Add(item.Value);
                }
                if (!nameList.Contains(""))
                    nameList.Insert(0, "");
            }

            foreach (var column in projectSpecialized.TabColumns)
            {
                if (string.IsNullOrEmpty(column.Width))
                {
                    TableHelper.InitColumns(1, 50, gridTb);
                }
                else
                {
                    TableHelper.InitColumns(1, Convert.ToDouble(column.Width) + 15, gridTb, GridUnitType.Pixel);
                }

                gridTb.Children.Add(
                    TableHelper.CreateTextBlock(column.Name, 0, inRow - 1, 1, 1, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground)
                    );
                inRow++;
            }
            if (detailTable != null)
            {
                if (detailTable.Any(x => x.IsCanEdit))
                {
                    TableHelper.InitColumns(1, 100, gridTb, GridUnitType.Pixel);
                    var border = TableHelper.CreateTextBlock("", 0, inRow - 1, 1, 1, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground);
                    gridTb.Children.Add(border);
                }
            }

            int idnum = 1;
            foreach (var itemRow in detailTable)
            {
                inRow = 0;
                int width = 0;
                string color = string.Empty;
                var image = 1;
                // As before, image is the same for every row: -1 when any item has IsEditToNextRow
                // 1, otherwise the count of items at 0 plus one.
                if (gridRow <= detailTable.Count)
                {
                    if (detailTable.Any(x => x.IsEditToNextRow == 1))
                    {
                        image = -1;
                    }
                    else
                    {
                        image = detailTable.Count(x => x.IsEditToNextRow == 0) + 1;
                    }
                }

                foreach (var itemColumn in projectSpecialized.TabColumns)
                {
                    // The same lookup rule applies here: every column's Value needs a ';', and
                    // each non-identity column needs a matching ValidateList entry.
                    var itemValid = prjInfo.ValidateList.FirstOrDefault(x => x.Id.Equals(itemColumn.Value.Split(';')[1]));
                    if (itemColumn.Identity)
                    {
                        if (image > 0)
                        {
                            gridTb.Children.Add(TableHelper.CreateTextBlock(idnum.ToString(), gridRow, inRow, 0.5, 0.5, HorizontalAlignment.Center, image, 1, null));
                            idnum++;
                        }
                    }
                    else if (string.IsNullOrEmpty(itemValid.Type) || itemValid.Type == "简易文本框")
                    {
                        var intSpan = image;
                        var key = columnWidth.Keys.ToArray()[inRow];
                        if (key == "isdigest")
                        {
                            intSpan = image;
                        }
                        else
                        {
                            intSpan = 1;
                        }
                        if (key == "column5")
                        {
                            if (nameList.Count > 0)
                            {
                                var nameItem = (itemRow.FileNodeNew ?? "").Split(';').Where(c => !string.IsNullOrEmpty(c)).ToArray();
                                var dataListNew = new CheckComboBoxData() { Items= nameList,SelectItems= new ObservableCollection<string>( nameItem) };
                                gridTb.Children.Add(
                                    TableHelper.CreateMultiComboBox(itemRow, "FileNodeNew", gridRow, inRow, dataListNew, itemRow.FileNodeNew, 0, null, gridTb.DataContext,true,true,true)
                                    );
                            }
                            else
                            {
                                gridTb.Children.Add(
                                    TableHelper.CreateTextBox(itemRow, columnWidth[itemColumn.Name], gridRow, inRow, width, color, 0.5, 0.5, intSpan, 1, itemRow.IsCanEdit, null, Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)), true, HorizontalAlignment.Left)
                                    );
                            }
                        }
                        else if (key == "isdigest")
                        {
                            // In this branch key is "isdigest", so key == "isanalysis" is false
                            // and the isdigest box is always read-only, whatever IsCanEdit says;
                            // with image at -1 no box is added.
                            if (intSpan > 0)
                            {
                                gridTb.Children.Add(TableHelper.CreateTextBox(itemRow, columnWidth[itemColumn.Name], gridRow, inRow, width, color, 0.5, 0.5, intSpan, 1, key == "isanalysis", null, Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)), true, HorizontalAlignment.Center));
                            }
                        }
                        else
                        {
                            if (intSpan > 0)
                            {
                                // The remaining text columns are built editable whatever the row's
                                // IsCanEdit says.
                                gridTb.Children.Add(TableHelper.CreateTextBox(itemRow, columnWidth[itemColumn.Name], gridRow, inRow, width, color, 0.5, 0.5, intSpan, 1, true, null, Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)), true, HorizontalAlignment.Center));
                            }
                        }
                    }
                    else
                    {
                        gridTb.Children.Add(TableHelper.CreateTextBlock("", gridRow, inRow, 0.5, 0.5, HorizontalAlignment.Center, 1, 1, null));
                    }

                    inRow++;
                }
                var dictGrid = new Dictionary<string, string>();
                dictGrid.Add("Sn", projectSpecialized.Id);

                if (itemRow.IsCanEdit)
                {
                    var colButton = new Border()
                    {
                        BorderBrush = new SolidColorBrush(Colors.Gray),
                        BorderThickness = new Thickness(0, 0, 0.5, 0.5)
                    };
                    var editRow = new RowEditData<TechReviewArticles>();
                    editRow.CurrentRowData = itemRow;
                    var panelButton = new StackPanel();
                    Button button = TableHelper.CreateButton("添加", 40, addProjectSpecialized, editRow,
                        HorizontalAlignment.Center);
                    button.Margin = new Thickness(0, 0, 10, 0);
                    // Every editable row shows Add next to Delete, not just the last row.
                    panelButton.Children.Add(button);

                    button = TableHelper.CreateButton("删除", 40, deleteProjectSpecialized, editRow,
                        HorizontalAlignment.Center);
                    panelButton.Children.Add(button);
                    panelButton.Orientation = Orientation.Horizontal;
                    panelButton.HorizontalAlignment = HorizontalAlignment.Center;
                    panelButton.VerticalAlignment = VerticalAlignment.Center;
                    colButton.Child = panelButton;
                    Grid.SetRow(colButton, gridRow);
                    Grid.SetRowSpan(colButton, 1);
                    Grid.SetColumn(colButton, inRow);
                    Grid.SetColumnSpan(colButton, 1);
                    gridTb.Children.Add(colButton);
                }
                else
                {
                    gridTb.Children.Add(TableHelper.CreateTextBlock("", gridRow, inRow, 0.5, 0.5, HorizontalAlignment.Center, 1, 1, null));
                }

                gridRow++;
            }
            // One more column, 30 with no unit given, is appended after the button column. When no
            // row is editable there is no 100-pixel column, so this one sits at index
            // TabColumns.Count, and the button's index TabColumns.Count + 1 lies past the end; WPF
            // then places the button in the last column.
            TableHelper.InitColumns(1, 30, gridTb);

            // The button goes in header row 0 at column TabColumns.Count + 1, just after the
            // row-button column. Its parameter is "AddNewRow-" followed by the first row's
            // Group, or just "AddNewRow-" when the table is empty.
            var tempCol1 = TableHelper.CreateButton("添加", 0, projectSpecialized.TabColumns.Count + 1, 1, 1, 60, addProjectSpecialized, "AddNewRow-" + detailTable.FirstOrDefault()?.Group, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground);
            gridTb.Children.Add(tempCol1);
            // EndInit and UpdateLayout run after the header button is added, so it is laid out
            // together with the rows.
            gridTb.EndInit();
            gridTb.UpdateLayout();
        }
    }
}
