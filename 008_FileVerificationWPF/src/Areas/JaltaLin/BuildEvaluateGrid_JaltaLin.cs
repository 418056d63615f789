/*
 * Builds the WPF grids that show the detail evaluation table for this area.
 * BuildDetailEvaluateGrid stores the view model, then picks one of two fixed-layout builders
 * depending on a project number value. Each fixed builder clears the host grid inside a
 * BeginInit/EndInit pair, fills a new inner grid with five header columns and a fixed number of
 * body rows, and wraps it in a top-aligned Border. CreateZgysDetailTable instead builds the table
 * from a project table's column definitions and a collection of TechReviewArticles rows. That path
 * merges cells across rows that share a Title and wires edit handlers that copy a changed value to
 * the sibling rows holding the old one. All builders place cells through TableHelper at
 * coordinates tracked by running cRow and cCol counters, so the order in which cells are added and
 * counters advanced decides the layout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using System.Xml.Linq;
using FileVerification.WPFBase.Core;
using FileVerification.WPFBase.CustomControls;
using FileVerification.Common;
using FileVerification.Model;
using System.Windows.Media;
using System.Windows.Input;
using FileVerification.WPF.ViewModel;

namespace FileVerification.WPF.Areas.JaltaLin
{
    /// <summary>
    /// Area-specific specialization of BuildEvaluateBuss whose builders all write into a
    /// caller-supplied Grid, replacing whatever the grid held before.
    /// </summary>
    public   class BuildEvaluateGrid_JaltaLin : BuildEvaluateBuss
    {
        /// <summary>
        /// Entry point for the detail evaluation grid. It stores the view model, then builds one of
        /// two fixed tables into GridTb based only on prjInfo. The detailEvaElement, detailTable
        /// and tabId arguments do not affect which table is chosen.
        /// </summary>
        public   override void BuildDetailEvaluateGrid(DetailEvaluateViewModel detailVm, XElement detailEvaElement, ProjectEditInfo prjInfo, ThreadSafeObservableCollection<TechReviewArticles> detailTable, Grid GridTb, string tabId = "")
        {
            // Assigned before either builder runs, so the inherited ViewModel member already
            // refers to this view model when the table is built.
            ViewModel = detailVm;
            //是否是原县中高职评审
            if (  prjInfo.AllProjectNumberList.Any(x=>x.WordFieldName== "16_submit_element_recognition" && x.Value == "原县中方法"))
            {
                // Any entry with this field name and value is enough, even if other entries with
                // the same field name carry different values. The return keeps the default table
                // below from replacing the one just built.
                CreateZgysYxzScbzTable(GridTb,prjInfo);
                return;
            }
            // Default case, also taken when AllProjectNumberList has no entry with that field
            // name: the 28-row table.
            CreateZgysHgzDetailTable(GridTb, prjInfo);
        }
        
        /// <summary>
        /// Builds the data-driven table into gridTb. Both gridTb and detailTable must be non-null,
        /// or the method returns without touching the grid. The host grid's DataContext is passed
        /// down so that command-bound text boxes and combo boxes inside the table can reach it. The
        /// unused-by-this-method string arguments are passed straight through to CreateDetailTable.
        /// </summary>
        public void CreateZgysDetailTable(XElement detailEvaElement, ProjectEditInfo prjinfo, Grid gridTb, 
            string addProjectSpecialized = null, string deleteProjectSpecialized = null, string  AddChildProjectSpecialized = null, string routedEventHandler = null, ThreadSafeObservableCollection<TechReviewArticles> detailTable = null)
        {
             
            if (detailTable == null || gridTb == null)
            {
                return;
            }
            // BeginInit defers layout while the grid is rebuilt. Every exit after this point must
            // call EndInit, which is why the early return below calls it too.
            gridTb.BeginInit();
            // Clearing children, rows and columns keeps repeated calls from stacking a new table
            // on top of the previous one.
            gridTb.Children.Clear();
            gridTb.RowDefinitions.Clear();
            gridTb.ColumnDefinitions.Clear();

            // The Border wraps the inner table and pins it to the top, so a short table does not
            // stretch or centre inside the host grid.
            Border brod = new Border();
            brod.VerticalAlignment = VerticalAlignment.Top;

            // Returns null when no project table matches the element's Pid. In that case the host
            // grid stays empty but is still closed with EndInit.
            Grid gd = CreateDetailTable(detailEvaElement, prjinfo, gridTb.DataContext, addProjectSpecialized, deleteProjectSpecialized, AddChildProjectSpecialized, routedEventHandler, detailTable);
            if (gd == null)
            {
                gridTb.EndInit();
                return;
            }
            // The inner grid becomes the Border's single child, and the Border the only child of
            // the cleared host grid.
            brod.Child = gd;
            gridTb.Children.Add(brod);
            gridTb.EndInit();

        }

        /// <summary>
        /// Builds the inner table. Row 0 is the header. Each top-level item in detailTable takes
        /// one row, followed by one row for each child that is not hidden and has a non-empty Name.
        /// Columns come from the project table whose Pid equals the element's Pid attribute, plus
        /// an operation column when any item is editable. Returns null only when no project table
        /// matches.
        /// </summary>
        private  Grid CreateDetailTable(XElement detailEvaElement, ProjectEditInfo prjinfo, object dataContext, string addProjectSpecialized = null, string deleteProjectSpecialized = null, string addChildProjectSpecialized = null, string routedEventHandler = null, ThreadSafeObservableCollection<TechReviewArticles> detailTable = null)
        {
            // The element must carry a Pid attribute, because the attribute's Value is read
            // directly. The first project table with that Pid wins.
            ProjectTable projectTab = prjinfo.AllProjectTableList.FirstOrDefault(p => p.Pid == detailEvaElement.Attribute("Pid").Value);
            if (projectTab == null)
            {
                return null;
            }
            Grid newTableDesiger = new Grid();
         
            // cCol starts at 1 because the header loop places each header at cCol - 1. The body
            // loops reset it to 0 and use it directly.
            int cCol = 1;
            // cRow starts at 1 because row 0 is taken by the header. It keeps counting through
            // top-level and child rows alike.
            int cRow = 1;

            // Total body row count: each item counts 1 plus its children that are not hidden.
            // Example: an item with three children, one hidden, counts 3; an item without children
            // counts 1; together that is 4 body rows.
            int itemWithCount = 0;
            if (detailTable != null)
            {
                foreach (var itemRow in detailTable)
                {
                    itemWithCount += itemRow.Children != null ? (itemRow.Children.Count(d => !d.IsHide) + 1) : 1;
                }
            }
            // Adds the header row.
            TableHelper.InitRowsAuto(1, 30, newTableDesiger);
            // Adds the body rows counted above. cRow - 1 is 0 here, and a null table adds no body
            // rows.
            TableHelper.InitRows(cRow - 1 + (detailTable == null ? 0 : itemWithCount), newTableDesiger);

            // One grid column and one header cell per column definition, in TabColumns order.
            foreach (var column in projectTab.TabColumns)
            {
                //内容长度动态分配
                if (string.IsNullOrEmpty(column.Width))
                {
                    // An empty Width gives an auto-sized column, so the content decides how wide
                    // it is.
                    TableHelper.InitColumns(1, 50, newTableDesiger, GridUnitType.Auto);
                }
                else
                {
                    // Width must be numeric text. It is padded by 15 pixels, so a Width of "120"
                    // yields a 135-pixel column.
                    TableHelper.InitColumns(1, Convert.ToDouble(column.Width) + 15, newTableDesiger, GridUnitType.Pixel);
                }

                // Header cells show the column's Name in row 0 with the shared header background.
                newTableDesiger.Children.Add(TableHelper.CreateTextBlock(column.Name, 0, cCol - 1, 1, 1, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground));
                   
                cCol++;
            }
            if (detailTable != null)
            {


                // Adds a 190-pixel operation column with an empty header only when at least one
                // item is editable. After the header loop, cCol - 1 equals the number of
                // TabColumns, so this column sits right after the defined ones.
                if (detailTable.Any(x => x.IsCanEdit))
                {
                    TableHelper.InitColumns(1, 190, newTableDesiger, GridUnitType.Pixel);
                    Border border = TableHelper.CreateTextBlock("", 0, cCol - 1, 1, 1, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground);
                    newTableDesiger.Children.Add(border);

                }



                // Running number for the identity column. It is incremented only when a numbered
                // cell is actually written, which is once per Title group.
                int index = 1;
                // Maps a column Name to the TechReviewArticles property that its cell binds to.
                // Only columns whose Name is a key get cells in top-level rows. Key order also
                // matters: the top-level loop picks a key by the current column index, so
                // TabColumns are expected to list these columns in the same order.
                Dictionary<string, string> maxLengthDict = new Dictionary<string, string>()
                {
                    {"Name", "16_MaxLength_Name" },
                    {"HebingItem", "Title"},
                    {"ZhengjuName", "TotalMaxScore"},
                    {"Tish", "16_MaxLength_Tish"},
                    {"MinusItem", "16_MaxLength_MinusItem"},
                    {"OuterIndex", "16_MaxLength_HebingXiang"},
                    {"MinusScore", "16_MaxLength_MinusScore"},
                    {"FileNodeOld", "16_MaxLength_FileNodeOld"},
                    {"FileNodeNew", "FileNodeNew"}
                };
                // Column keys whose cells stay editable on an editable item even when it was not
                // custom-added; see the read-only test below.
                List<string> canNotAddChildRowNames = new List<string> { "OuterIndex"};
                // True when any item's Name is the literal "true". It only decides which merge
                // button label and flag the operation cell shows.
                bool hasHebing = detailTable.Any(x => x.Name == "true");

                foreach (var itemRow in detailTable)
                {
                    // Body cells use cCol as a direct grid column index, starting at 0 for every
                    // row.
                    cCol = 0;
                    int maxLength = 0;
                    string maxInputValid = string.Empty;
                    int rowSpan = 1;
                    int columnSpan = 1;
                    // cRow also counts child rows, so once the rows written so far exceed the
                    // number of items, the remaining items keep rowSpan and columnSpan at 1.
                    if (cRow <= detailTable.Count)
                    {
                        // An earlier item (smaller Idx) with the same Title means this item sits
                        // inside another item's span. -1 marks it so that spanning columns get no
                        // cell here. Idx must parse as an integer.
                        if (detailTable.Any(x => x.Title == itemRow.Title && Int32.Parse(x.Idx) < Int32.Parse(itemRow.Idx)))
                        {
                            rowSpan = -1;
                        }
                        else
                        {
                            // The first item of a Title group spans itself plus every later item
                            // with that Title. Example: Titles A, A, B with Idx 1, 2, 3 give spans
                            // 2, -1 and 1.
                            rowSpan = detailTable.Count(x => x.Title == itemRow.Title && Int32.Parse(x.Idx) > Int32.Parse(itemRow.Idx)) + 1;
                        }


                        // Same grouping, but the group key also includes TotalMinScore and
                        // TotalMaxScore. The result is used as the row span for the ZhengjuName
                        // column.
                        if (detailTable.Any(x => x.Title == itemRow.Title && x.TotalMinScore == itemRow.TotalMinScore && x.TotalMaxScore == itemRow.TotalMaxScore && Int32.Parse(x.Idx) < Int32.Parse(itemRow.Idx)))
                        {
                            columnSpan = -1;
                        }
                        else
                        {
                            // Example: three items titled A with TotalMaxScore 10, 10 and 5 (same
                            // minimum) give 2, -1 and 1.
                            columnSpan = detailTable.Count(x => x.Title == itemRow.Title && x.TotalMinScore == itemRow.TotalMinScore && x.TotalMaxScore == itemRow.TotalMaxScore && Int32.Parse(x.Idx) > Int32.Parse(itemRow.Idx)) + 1;

                        }


                    }

                    // Walks every column definition, but only columns present in maxLengthDict
                    // write a cell and advance cCol.
                    foreach (ProjectSpecializedInfo itemColumn in projectTab.TabColumns)
                    {
                        if (maxLengthDict.ContainsKey(itemColumn.Name))
                        {
                            // Validation info is matched by column Id. It decides the control
                            // type, the maximum length and the input rule.
                            ValidateInfo vdInfo = prjinfo.ValidateList.FirstOrDefault(a => a.Id == itemColumn.Id);

                            // The identity column shows the running number once per Title group,
                            // spanning the whole group. Covered items (rowSpan -1) write nothing
                            // here.
                            if (itemColumn.Identity)
                            {
                                if (rowSpan > 0)
                                {
                                    newTableDesiger.Children.Add(TableHelper.CreateTextBlock((index++).ToString(), cRow, cCol, 0.5, 0.5, HorizontalAlignment.Center, rowSpan,1, null));
                                }

                            }
                            else
                            {
                                // Only text-type columns (empty Type or the literal text type) get
                                // text boxes. Any other type gets the empty block in the else
                                // branch.
                                if (string.IsNullOrEmpty(vdInfo.Type) || vdInfo.Type == "文本" )
                                {
                                
                                    int currrowSpan = 1;
                                    // The key is taken by position: column index 0 maps to "Name",
                                    // 1 to "HebingItem", and so on, in the order the dictionary
                                    // was written.
                                    var maxLengthKey = maxLengthDict.Keys.ToArray()[cCol];
                             
                        
                                    maxInputValid = vdInfo.InputValid;
                                    // maxLength and maxInputValid are set per column and passed to
                                    // the text box being created.
                                    maxLength = FileVerification.Common.Helper.ToInt(vdInfo.MaxLength);

                                    // Name, HebingItem and FileNodeNew cells span the whole Title
                                    // group. ZhengjuName spans the narrower Title-plus-score
                                    // group. Any other column spans one row.
                                    if (maxLengthKey == "Name" || maxLengthKey == "HebingItem" || maxLengthKey == "FileNodeNew")
                                    {
                                        currrowSpan = rowSpan;
                                    }
                                    else if (maxLengthKey == "ZhengjuName")
                                    {
                                        currrowSpan = columnSpan;

                                    }
                                    else
                                    {
                                        currrowSpan = 1;
                                    }
                                    HorizontalAlignment horizontalAlign;
                                    // OuterIndex and MinusItem cells are left-aligned; other
                                    // read-only cells are centred.
                                    if (maxLengthKey == "OuterIndex" || maxLengthKey == "MinusItem")
                                    {
                                        horizontalAlign = HorizontalAlignment.Left;
                                    }
                                    else
                                    {
                                        horizontalAlign = HorizontalAlignment.Center;
                                    }

                                    // Read-only when the item is not editable. For an editable
                                    // item that was not custom-added, the cell is also read-only
                                    // unless the column is OuterIndex and the item's Name is not
                                    // the literal shown. Custom-added editable items get editable
                                    // cells in every column.
                                    if (!itemRow.IsCanEdit || (!itemRow.IsCustomAdd && (!canNotAddChildRowNames.Contains(maxLengthKey) || itemRow.Name == "一级指标")))
                                    {
                                        // A span of -1 means another item's cell already covers
                                        // this position, so nothing is added.
                                        if (currrowSpan > 0)
                                        {
                                            // The property bound is the dictionary value for the
                                            // column Name. The width comes from the column's Width
                                            // converted through ToDecimal.
                                            newTableDesiger.Children.Add(TableHelper.CreateTextBox(itemRow, maxLengthDict[itemColumn.Name], cRow, cCol, maxLength, maxInputValid, 0.5, 0.5, currrowSpan, 1, false, null, Convert.ToDouble(itemColumn.Width.ToDecimal()), horizontalAlignment: horizontalAlign));
                                        }
                                    }
                                    else if (currrowSpan > 0)
                                    {
                                        // The editable cell is always left-aligned, whatever
                                        // horizontalAlign was computed above.
                                        Border fieldTextBox = TableHelper.CreateTextBox(itemRow, maxLengthDict[itemColumn.Name],
                                     cRow, cCol, maxLength, maxInputValid, 0.5, 0.5, currrowSpan, 1, true, null, Convert.ToDouble(itemColumn.Width.ToDecimal()), horizontalAlignment: HorizontalAlignment.Left);
                                        newTableDesiger.Children.Add(fieldTextBox);

                                        // The Tag holds the item, the whole collection, the bound
                                        // property name and the value at build time. The LostFocus
                                        // handler compares against this stored value to see
                                        // whether the text changed.
                                        FieldTextBox txtBox = fieldTextBox.Child as FieldTextBox;
                                        txtBox.Tag = new RowEditData<TechReviewArticles>() {
                                            CurrentRowData = itemRow, AllRowData = detailTable, CurrentCellName = maxLengthDict[itemColumn.Name], CurrentCellValue = itemRow.GetPropertyIncludePrivate<string>(maxLengthDict[itemColumn.Name])
                                        };
                                        if (txtBox!=null)
                                        {
                                            // On focus loss the edit is copied to sibling items
                                            // that still hold the old value, which keeps merged
                                            // cells consistent. The edited item's own property is
                                            // left to the text box binding.
                                            txtBox.LostFocus += (o, e) => {
                                                // Only acts while the box is loaded, so focus loss
                                                // during unloading does not rewrite the collection.
                                                if (txtBox.IsLoaded)
                                                {
                                                    var rowEditData = txtBox.Tag as RowEditData<TechReviewArticles>;
                                                    // Nothing happens when the text equals the stored
                                                    // value, so tabbing through a cell without editing
                                                    // it changes no rows.
                                                    if (rowEditData != null&& rowEditData.CurrentCellValue.ToSafeString()!=txtBox.Text)
                                                    {
                                                        if (rowEditData.CurrentCellName == "Title")
                                                        {
                                                            // A Title edit renames every other item that has the
                                                            // old Title, so the group keeps merging. Example:
                                                            // items Idx 1 and 2 titled A; editing item 1 to B
                                                            // turns item 2 into B as well.
                                                            foreach (var row in rowEditData.AllRowData.Where(x => x.Title == rowEditData.CurrentCellValue.ToSafeString() && x.Idx != rowEditData.CurrentRowData.Idx))
                                                            {
                                                                row.Title = txtBox.Text;
                                                            }
                                                        }
                                                        else if (rowEditData.CurrentCellName == "TotalMinScore")
                                                        {
                                                            // Score edits only reach items in the same Title
                                                            // group that still carry the old score, so items
                                                            // with other scores in that group are left alone.
                                                            foreach (var row in rowEditData.AllRowData.Where(x => x.Title == rowEditData.CurrentRowData.Title && x.TotalMinScore == rowEditData.CurrentCellValue.ToSafeString() && x.Idx != rowEditData.CurrentRowData.Idx))
                                                            {
                                                                row.TotalMinScore = txtBox.Text;
                                                            }
                                                        }
                                                        else if (rowEditData.CurrentCellName == "TotalMaxScore")
                                                        {
                                                            foreach (var row in rowEditData.AllRowData.Where(x => x.Title == rowEditData.CurrentRowData.Title && x.TotalMaxScore == rowEditData.CurrentCellValue.ToSafeString() && x.Idx != rowEditData.CurrentRowData.Idx))
                                                            {
                                                                row.TotalMaxScore = txtBox.Text;
                                                            }
                                                        }
                                                        else if (rowEditData.CurrentCellName == "FileNodeNew")
                                                        {
                                                            // FileNodeNew spans the Title group, so its change
                                                            // is copied only within that group.
                                                            foreach (var row in rowEditData.AllRowData.Where(x => x.Title == rowEditData.CurrentRowData.Title && x.FileNodeNew == rowEditData.CurrentCellValue.ToSafeString() && x.Idx != rowEditData.CurrentRowData.Idx))
                                                            {
                                                                row.FileNodeNew = txtBox.Text;
                                                            }

                                                        }
                                                        // The new text becomes the baseline, so the next
                                                        // focus loss compares against it rather than the
                                                        // build-time value.
                                                        rowEditData.CurrentCellValue = txtBox.Text;
                                                    }
                                                  
                                                }
                                                };
                                        }
                                    }

                                }
                                else
                                {
                                    // Non-text validation types leave an empty one-row placeholder
                                    // in top-level rows.
                                    newTableDesiger.Children.Add(TableHelper.CreateTextBlock("", cRow, cCol, 0.5, 0.5, HorizontalAlignment.Center, 1, 1, null));

                                }

                            }
                            cCol++;
                        }
             
                    }

                    // The operation column gets a cell for each top-level item: a bordered panel
                    // for editable items, an empty block otherwise.
                    if (itemRow.IsCanEdit)
                    {
                        var nodeTableStackPanel = new StackPanel();

                        // Only the right and bottom edges are drawn, so neighbouring cells do not
                        // double the grid lines.
                        Border bd = new Border
                        {
                            BorderBrush = new SolidColorBrush(Colors.Gray),
                            BorderThickness = new Thickness(0.0, 0.0, 0.5, 0.5)
                        };
                        // Only an item whose Name matches this literal gets the merge button. The
                        // label and the boolean flag passed to CreateButton depend on hasHebing;
                        // both buttons share the same key.
                        if (itemRow.Name == "1级指标")
                        {
                            if (hasHebing)
                            {
                                var button = TableHelper.CreateButton("取消合并", 180, "3_hebing_btn", false, HorizontalAlignment.Left);
                                button.Height = 40;
                                nodeTableStackPanel.Children.Add(button);
                            }
                            else
                            {
                                var button = TableHelper.CreateButton("批量合并", 180, "3_hebing_btn", true, HorizontalAlignment.Left);
                                button.Height = 40;
                                nodeTableStackPanel.Children.Add(button);
                            }

                            // The extra padding applies only to the cell that holds the button.
                            bd.Padding = new Thickness(10);
                        }

                        nodeTableStackPanel.HorizontalAlignment = HorizontalAlignment.Center;
                        nodeTableStackPanel.VerticalAlignment = VerticalAlignment.Center;

                        bd.Child = nodeTableStackPanel;
                        // Placed in the operation column: after the column loop, cCol has advanced
                        // once per dictionary column.
                        Grid.SetRow(bd, cRow);
                        Grid.SetRowSpan(bd, 1);
                        Grid.SetColumn(bd, cCol);
                        Grid.SetColumnSpan(bd, 1);

                        newTableDesiger.Children.Add(bd);



                    }
                    else
                    {
                        // Non-editable items still fill the operation column so every row has a
                        // cell there.
                        newTableDesiger.Children.Add(TableHelper.CreateTextBlock("", cRow, cCol, 0.5, 0.5, HorizontalAlignment.Center, 1, 1, null));
                    }
                    // Advanced before the children, so child rows follow their parent directly.
                    cRow++;
                    if (itemRow.Children != null && itemRow.Children.Count > 0)
                    {
                        foreach (TechReviewArticles childItem in itemRow.Children)
                        {
                            // Hidden children and children with an empty Name get no row. Hidden
                            // ones were also left out of the row count above.
                            if (!childItem.IsHide&&!string.IsNullOrEmpty(childItem.Name))
                            {


                                cCol = 0;
                                // Rewrites the item's Name in place, turning each '|' into a line
                                // break. The change persists on the data item after the table is
                                // built.
                                childItem.Name = childItem.Name.Replace("|", Environment.NewLine);
                                // Unlike the top-level loop, every column definition writes a
                                // child cell and advances cCol, including columns not in the
                                // dictionary.
                                foreach (var itemColumn in projectTab.TabColumns)
                                {
                                    ValidateInfo vdInfo = prjinfo.ValidateList.FirstOrDefault(a => a.Id == itemColumn.Id);
                              
                                    // MaxLength must be numeric text when present. Without
                                    // validation info or MaxLength, the value reset at the end of
                                    // the previous column (0) is used.
                                    if (vdInfo != null && !string.IsNullOrEmpty(vdInfo.MaxLength))
                                    {
                                        maxLength = Convert.ToInt32(vdInfo.MaxLength);
                                    }

                                    maxInputValid = vdInfo?.InputValid;
                                    if (itemColumn.Identity)
                                    {
                                        // The identity column shows the child's "index" property
                                        // in a read-only, left-aligned text box.
                                        Border fieldTx = TableHelper.CreateTextBox(childItem, "index",
                                     cRow, cCol, maxLength, maxInputValid, 1, 1, 1, 1, false, null, 0, horizontalAlignment: HorizontalAlignment.Left);

                                        newTableDesiger.Children.Add(fieldTx);
                                    }
                                    else
                                    {
                                        // With no validation info the column counts as text.
                                        // Columns not in the dictionary then get an empty block.
                                        if (string.IsNullOrEmpty(vdInfo?.Type) || vdInfo?.Type == "文本")
                                        {
                                            if (!maxLengthDict.ContainsKey(itemColumn.Name))
                                            {
                                                newTableDesiger.Children.Add(TableHelper.CreateTextBlock("", cRow, cCol, 1, 1, HorizontalAlignment.Center, 1, 1, null));
                                            }
                                            else if (!string.IsNullOrEmpty(vdInfo?.CommandName))
                                            {
                                                FieldTextBox fieldTextBox = TableHelper.CreateTextBox(childItem,
                                                maxLengthDict[itemColumn.Name], maxLength, maxInputValid, vdInfo.CommandName, childItem.ShowIdx,dataContext,itemRow.IsCanEdit, Convert.ToDouble(itemColumn.Width.ToDecimal()));

                                                // This cell draws full-width right and bottom lines,
                                                // unlike the half-width lines used for top-level
                                                // cells.
                                                Border bd = new Border { BorderBrush = new SolidColorBrush(Colors.Gray), BorderThickness = new Thickness(0.0, 0.0, 1, 1) };

                                                bd.Child = fieldTextBox;
                                                Grid.SetRow(bd, cRow);
                                                Grid.SetRowSpan(bd, 1);
                                                Grid.SetColumn(bd, cCol);
                                                Grid.SetColumnSpan(bd, 1);
                                                newTableDesiger.Children.Add(bd);
                                            }
                                            else
                                            {
                                                // Plain text box for dictionary columns without a
                                                // command. It is editable when the parent item is
                                                // editable.
                                                newTableDesiger.Children.Add(TableHelper.CreateTextBox(childItem, maxLengthDict[itemColumn.Name],
                                             cRow, cCol, maxLength, maxInputValid, 1, 1, 1, 1, itemRow.IsCanEdit, horizontalAlignment: HorizontalAlignment.Left));

                                            }
                                           
                                          
                                        }else if (vdInfo.Type == "简单")
                                        {
                                            // Options for a "simple" column: a child whose own
                                            // Type is empty or text offers only its current
                                            // MaxAndMinScore. Otherwise the options come from the
                                            // first SelectList entry with the child's Type, and
                                            // such an entry must exist.
                                            IList<string> items = new List<string>();
                                            if (string.IsNullOrEmpty(childItem.Type) || childItem.Type == "文本")
                                            {
                                                if (!string.IsNullOrEmpty(childItem.MaxAndMinScore))
                                                {
                                                    items.Add(childItem.MaxAndMinScore);
                                                }
                                            }
                                            else
                                            {
                                                foreach (var v in prjinfo.SelectList.Where(
                                                        v => v.Type ==
                                                        childItem.Type).FirstOrDefault().OptionList)
                                                {
                                                    items.Add(v.Value);
                                                }
                                            }


                                            // With no options no control is added, leaving that
                                            // grid cell empty.
                                            if (items.Count > 0)
                                            {
                                                if (items.Count == 1)
                                                {
                                                    // A single option gives a combo box without a change
                                                    // command. Its value is the child's MaxAndMinScore,
                                                    // or the column's DefaultData when that is empty.
                                                    newTableDesiger.Children.Add(TableHelper.CreateComboBox(childItem, "MaxAndMinScore", cRow, cCol, items, vdInfo.ComboxCanEditable, string.IsNullOrEmpty(childItem.MaxAndMinScore) ? itemColumn.DefaultData : childItem.MaxAndMinScore, 0.0, null, null, null, true, true, false));
                                                }
                                                else
                                                {
                                                    // With several options a blank entry is put first,
                                                    // unless one already exists, so the user can clear
                                                    // the choice.
                                                    if (!items.Contains(""))
                                                    {
                                                        items.Insert(0, "");
                                                    }
                                                    // This combo also carries the "ZhengjuNameChange"
                                                    // command with the child's ShowIdx and the host
                                                    // DataContext.
                                                    newTableDesiger.Children.Add(TableHelper.CreateComboBox(childItem, "MaxAndMinScore", cRow, cCol, items, vdInfo.ComboxCanEditable, string.IsNullOrEmpty(childItem.MaxAndMinScore)? itemColumn.DefaultData : childItem.MaxAndMinScore, 0.0, "ZhengjuNameChange", childItem.ShowIdx,dataContext,true,true,true));

                                                }

                                            }

                                        }
                                        else




                                        if (!childItem.IsCanEdit && !maxLengthDict.ContainsKey(itemColumn.Name))
                                        {
                                            newTableDesiger.Children.Add(TableHelper.CreateTextBlock("", cRow, cCol, 1, 1, HorizontalAlignment.Center, 1, 1, null));
                                        }
                                        else if (!childItem.IsCanEdit)
                                        {
                                            // The key is known to exist here, because the previous
                                            // condition handled missing keys. Editability follows
                                            // the parent item and the width comes from ToInt.
                                            newTableDesiger.Children.Add(TableHelper.CreateTextBox(childItem, maxLengthDict[itemColumn.Name],
                                            cRow, cCol, maxLength, maxInputValid, 1, 1, 1, 1, itemRow.IsCanEdit, null, Convert.ToInt32(itemColumn.Width.ToInt()), horizontalAlignment: HorizontalAlignment.Left));

                                        }
                                        else
                                        {
                                            // An editable child gets a combo box bound to
                                            // FileNodeNew. Its options come from the first
                                            // SelectList entry whose Type equals the column's
                                            // validation Type, and such an entry must exist.
                                            IList<string> items = new List<string>();
                                            foreach (var v in prjinfo.SelectList.Where(
                                                    v => v.Type ==
                                                    vdInfo.Type).FirstOrDefault().OptionList)
                                            {
                                                items.Add(v.Value);
                                            }

                                            if (items.Count > 0)
                                            {
                                                // A blank first entry lets the choice be cleared.
                                                // Without any options no combo is added.
                                                if (!items.Contains(""))
                                                {
                                                    items.Insert(0, "");
                                                }
                                                newTableDesiger.Children.Add(TableHelper.CreateComboBox(childItem, "FileNodeNew", cRow, cCol, items, vdInfo.ComboxCanEditable, string.IsNullOrEmpty(childItem.FileNodeNew)? itemColumn.DefaultData : childItem.FileNodeNew, 0.0, null,null,null,true,true,true));

                                            }
                                        }


                                    }
                                    // Reset after each column, so a length or input rule from one
                                    // column does not carry into the next.
                                    maxLength = 0;
                                    maxInputValid = null;
                                    cCol++;
                                }
                                //新增删除按钮
                                if (childItem.IsCanEdit)
                                {
                                    // Editable children get a delete button in the operation
                                    // column. The button is given deleteProjectSpecialized and the
                                    // child's ShowIdx.
                                    newTableDesiger.Children.Add(TableHelper.CreateButton("删除", cRow, cCol, 1, 1, 60, deleteProjectSpecialized, childItem.ShowIdx, HorizontalAlignment.Center, 1, 1, null, null));
                                }
                                else
                                {
                                    // Non-editable children get an empty block instead, keeping
                                    // the operation column filled.
                                    newTableDesiger.Children.Add(TableHelper.CreateTextBlock("", cRow, cCol, 1, 1, HorizontalAlignment.Center, 1, 1, null));
                                }

                                // Only rendered children advance the row, matching the rows
                                // reserved at the start.
                                cRow++;

                            }


                        }
                    }
                }
            }
            
            // Row count, column count and cells all come from one pass over detailTable and
            // TabColumns. Calling again with a changed collection builds a fresh grid.
            return newTableDesiger;



        }


        /// <summary>
        /// 创建合格证项目介绍简表
        /// </summary>
        /// <param name="gridTb"></param>
        /// <param name="prjinfo"></param>

        public void CreateZgysHgzDetailTable(Grid gridTb,  ProjectEditInfo prjinfo)
        {
          
            // Builds a static 28-row table. The text is fixed except for EvaluateContent cells
            // that read one project number value. The host grid is cleared first and closed with
            // EndInit at the end.
            gridTb.BeginInit();
            gridTb.Children.Clear();
            gridTb.RowDefinitions.Clear();
            gridTb.ColumnDefinitions.Clear();

            Border brod = new Border();
            brod.VerticalAlignment = VerticalAlignment.Top;
          
            Grid newTableDesiger = new Grid();

            // cCol starts at 1 for the header loop, which writes at cCol - 1. The body loop resets
            // it to 0.
            int cCol = 1;
            int cRow = 1;

            // Adds only the header row. Body row definitions are added one per iteration inside
            // the EvaluateContent case below.
            TableHelper.InitRows(1, 30, newTableDesiger);
            // Each Key is both the header text and the switch key that decides what a column
            // shows. Entry order fixes column order. The widths total 860 pixels.
            Dictionary<string, double> dictTabHeadDict = new Dictionary<string, double>() {
                        { "Name", 80 },
                        { "Title", 100 },
                        { "HebingItem", 150 },
                        { "EvaluateContent", 350 },
                        { "FileNodeNew", 180 },

            };
            foreach (var item in dictTabHeadDict)
            {
                TableHelper.InitColumns(1, item.Value, newTableDesiger, GridUnitType.Pixel);
                newTableDesiger.Children.Add(TableHelper.CreateTextBlock(item.Key, 0, cCol - 1, 1, 1, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground));
                cCol++;
            }
            // i runs over the 28 body rows, so cRow goes from 1 to 28.
            for (int i = 0; i < 28; i++)
            {
                // cCol restarts at 0 and advances once per dictionary entry, so each case writes
                // into its own column.
                cCol = 0;
                foreach (var item in dictTabHeadDict)
                {
                    switch (item.Key)
                    {
                        case "Name":
                            if (i == 0)
                            {
                                // Spans rows 1 to 19. The second block at i == 19 spans the
                                // remaining 9 rows, and 19 + 9 covers all 28.
                                newTableDesiger.Children.Add(TableHelper.CreateTextBlock("一级指标", cRow, cCol, 0.5, 0.5, HorizontalAlignment.Center, 19, 1, null));

                            }
                            if (i == 19)
                            {
                                newTableDesiger.Children.Add(TableHelper.CreateTextBlock("（一）", cRow, cCol, 0.5, 0.5, HorizontalAlignment.Center, 9, 1, null));

                            }
                          
                            break;
                        case "Title":
                            if (i == 0)
                            {
                                // Same two-block split as the Name column: 19 rows, then 9.
                                newTableDesiger.Children.Add(TableHelper.CreateTextBlock("评分细则", cRow, cCol, 0.5, 0.5, HorizontalAlignment.Center, 19, 1, null));

                            }
                            if (i == 19)
                            {
                                newTableDesiger.Children.Add(TableHelper.CreateTextBlock("（2个职称）", cRow, cCol, 0.5, 0.5, HorizontalAlignment.Center, 9, 1, null));

                            }
                            break;
                        case "HebingItem":
                            if (i == 0)
                            {
                                // HebingItem has a label for most rows. The one at i == 3 spans 16
                                // rows (i 3 to 18), so i 4 to 18 get no cell of their own.
                                newTableDesiger.Children.Add(TableHelper.CreateTextBlock("考核项目", cRow, cCol, 0.5, 0.5, HorizontalAlignment.Left, 1, 1, null));

                            }
                            if (i == 1)
                            {
                                newTableDesiger.Children.Add(TableHelper.CreateTextBlock("（一）考核条件", cRow, cCol, 0.5, 0.5, HorizontalAlignment.Left, 1, 1, null));

                            }
                            if (i == 2)
                            {
                                newTableDesiger.Children.Add(TableHelper.CreateTextBlock("1. 申报人须满足的基本条件", cRow, cCol, 0.5, 0.5, HorizontalAlignment.Left, 1, 1, null));

                            }
                            if (i == 3)
                            {
                                // Spans 16 rows, which ends just before the second block starts at
                                // i == 19.
                                newTableDesiger.Children.Add(TableHelper.CreateTextBlock("1.1.1.中级工：中专（含技工、职高）、高中学历，已取得国家职业资格二级（技师）证书或具有相关专业系列、相应层次初级专业技术职务（三级岗位、助理级）资格后,累计从事相关工作年限（专业）满4年。", cRow, cCol, 0.5, 0.5, HorizontalAlignment.Left, 16, 1, null));

                            }

                            if (i == 19)
                            {
                                newTableDesiger.Children.Add(TableHelper.CreateTextBlock("评分细则", cRow, cCol, 0.5, 0.5, HorizontalAlignment.Left, 1, 1, null));

                            }
                            if (i == 20)
                            {
                                newTableDesiger.Children.Add(TableHelper.CreateTextBlock("一级指标", cRow, cCol, 0.5, 0.5, HorizontalAlignment.Left, 1, 1, null));

                            }
                            if (i == 21)
                            {
                                newTableDesiger.Children.Add(TableHelper.CreateTextBlock("（一）考核条件", cRow, cCol, 0.5, 0.5, HorizontalAlignment.Left, 1, 1, null));

                            }
                            if (i == 22)
                            {
                                newTableDesiger.Children.Add(TableHelper.CreateTextBlock("1. 申报人须满足的基本条件", cRow, cCol, 0.5, 0.5, HorizontalAlignment.Left, 1, 1, null));

                            }
                            if (i == 23)
                            {
                                // Same text as row 3, but with a span of 1.
                                newTableDesiger.Children.Add(TableHelper.CreateTextBlock("1.1.1.中级工：中专（含技工、职高）、高中学历，已取得国家职业资格二级（技师）证书或具有相关专业系列、相应层次初级专业技术职务（三级岗位、助理级）资格后,累计从事相关工作年限（专业）满4年。", cRow, cCol, 0.5, 0.5, HorizontalAlignment.Left, 1, 1, null));

                            }
                            if (i == 24)
                            {
                                newTableDesiger.Children.Add(TableHelper.CreateTextBlock("评分细则", cRow, cCol, 0.5, 0.5, HorizontalAlignment.Left, 1, 1, null));

                            }

                            if (i == 25)
                            {
                                newTableDesiger.Children.Add(TableHelper.CreateTextBlock("（二）考核内容", cRow, cCol, 0.5, 0.5, HorizontalAlignment.Left, 1, 1, null));

                            }
                            if (i == 26)
                            {
                                newTableDesiger.Children.Add(TableHelper.CreateTextBlock("电工：一级指标", cRow, cCol, 0.5, 0.5, HorizontalAlignment.Left, 1, 1, null));

                            }
                            if (i == 27)
                            {
                                newTableDesiger.Children.Add(TableHelper.CreateTextBlock("（一）基础知识", cRow, cCol, 0.5, 0.5, HorizontalAlignment.Left, 1, 1, null));

                            }
                            break;
                        case "EvaluateContent":
                            var content = "";
                            // Each case adds exactly one auto row before choosing the text, so the
                            // body rows exist only because this column is processed once per
                            // iteration. Removing EvaluateContent from the dictionary would leave
                            // body cells without row definitions. The second argument varies
                            // between 25, 30, 50 and 60.
                            switch (i)
                            {
                                case 0:
                                    TableHelper.InitRowsAuto(1, 25, newTableDesiger);
                                    content = "考核说明：考核结果用百分数表示，且保留两位小数。" + Environment.NewLine + "2个职称均通过的得满分，只通过1个职称的得50分，否则为0分。";
                                    break;
                                case 1:
                                    TableHelper.InitRowsAuto(1, 25, newTableDesiger);
                                    content = "申报人已取得相关专业系列（序列）中级专业技术职务（职称）和高级工人技师职业资格。";
                                    break;
                                case 2:
                                    TableHelper.InitRowsAuto(1, 25, newTableDesiger);
                                    content = "申报职业（工种）与专业技术职务（职称）工作相关。";
                                    break;
                                case 3:
                                    TableHelper.InitRowsAuto(1, 25, newTableDesiger);
                                    content = "申报人已取得相关专业系列（序列）中级专业技术职务（职称）资格，累计从事相关岗位满5年。";
                                    break;
                                case 4:
                                    TableHelper.InitRowsAuto(1, 25, newTableDesiger);
                                    content = "申报人已取得相关专业系列（序列）中级专业技术职务（职称）资格，从事相关岗位以来信守职业道德，认真履行岗位职责。年度考核结果均为称职以上的年平均不低于90分。";
                                    break;
                                case 5:
                                    TableHelper.InitRowsAuto(1, 25, newTableDesiger);
                                    content = "申报人已取得相关专业系列（序列）中级专业技术职务（职称）资格，从事相关岗位期间未受过直接责任事故处理。";
                                    break;
                                case 6:
                                    TableHelper.InitRowsAuto(1, 25, newTableDesiger);
                                    content = "申报人已取得相关专业系列（序列）中级专业技术职务（职称）资格，从事相关岗位期间未获得市级及以上见义勇为、抢险救灾等方面荣誉证书，或获得市级及以上各类规模化应用推广技术论文类荣誉证书的，加3分，其中每增加1个证书加3分，最高不超过10分。";
                                    break;
                                case 7:
                                    TableHelper.InitRowsAuto(1, 25, newTableDesiger);
                                    content = "申报人已取得相关专业系列（序列）中级专业技术职务（职称）资格，从事相关岗位期间获得市部级及以上劳动模范、行业技术能手或先进工作者荣誉称号的，加3分，其中每增加1个称号加3分，最高不超过10分。";
                                    break;
                                case 8:
                                    TableHelper.InitRowsAuto(1, 25, newTableDesiger);
                                    content = "申报人已取得相关专业系列（序列）中级专业技术职务（职称）资格，从事相关岗位期间获得市级及以上各类职业技能竞赛奖项的，加3分，其中每增加1个奖项加3分，最高不超过10分。";
                                    break;
                                case 9:
                                    TableHelper.InitRowsAuto(1, 25, newTableDesiger);
                                    content = "申报人已取得相关专业系列（序列）中级专业技术职务（职称）资格，从事相关岗位期间被认定为市部级及以上职工（劳模、名师等）创新工作室带头人，或主持的职工（劳模、名师等）创新工作室被认定为市级及以上创新工作室的，加3分。其中每增加1次被认定，或主持的职工（劳模、名师等）创新工作室获市部级及以上认定的，加3分，最高不超过10分。";
                                    break;
                                case 10:
                                    TableHelper.InitRowsAuto(1, 25, newTableDesiger);
                                    content = "申报人已取得相关专业系列（序列）中级专业技术职务（职称）资格，从事相关岗位期间资格为企业金蓝领专项培训班“考培一体化”班的创新培训对象，或已入选市部级金蓝领培养工程者的，加3分。市部级金蓝领培养工程获奖者，加5分，或2个合计加7分，其中每增加1个获奖加5分，最高不超过15分。";
                                    break;
                                case 11:
                                    TableHelper.InitRowsAuto(1, 25, newTableDesiger);
                                    content = "申报人已取得高级工人技师证书，且电工、锅炉运行操作工和配电网运行工三者中至少具备一项的，加5分；三者中至少具备两项的，加7分；三者均具备的，加10分。";
                                    break;
                                case 12:
                                    TableHelper.InitRowsAuto(1, 25, newTableDesiger);
                                    content = "电工：五险缴纳证明和电工证";
                                    break;
                                case 13:
                                    // Longer entries get 50 instead of 25.
                                    TableHelper.InitRowsAuto(1, 50, newTableDesiger);
                                    content = "锅炉运行操作工：1.省劳动厅颁发的《锅炉司炉操作证书》2.证明文件（如厂家或建设单位提供的操作锅炉范围统计、考核大纲、考试试卷等）3.劳动合同签订时间及缴纳五险一金证明（一证两件）";
                                    break;
                                case 14:
                                    TableHelper.InitRowsAuto(1, 25, newTableDesiger);
                                    content = "配电网运行工：五险缴纳证明和电工证";
                                    break;
                                case 15:
                                    TableHelper.InitRowsAuto(1, 50, newTableDesiger);
                                    content = "焊工：1.电厂锅炉、危险化学品生产、管网维护企业、机械制造、事故圳；六险缴纳证明"+ Environment.NewLine + "2.有《特种设备作业人员证》（含焊工证）+学历、工种能力等级、合同签订时间及缴纳五险证明";
                                    break;
                                case 16:
                                    TableHelper.InitRowsAuto(1, 25, newTableDesiger);
                                    content = "中等专业以上学历起码从事相关电工专业工作15年，本科以上学历10年，研究生以上学历5年";
                                    break;
                                case 17:
                                    TableHelper.InitRowsAuto(1, 25, newTableDesiger);
                                    content = "相关资质";
                                    break;
                                case 18:
                                    TableHelper.InitRowsAuto(1, 25, newTableDesiger);
                                    content = "申报人工作业绩可用于评审的条数";
                                    break;
                                case 19:
                                    TableHelper.InitRowsAuto(1, 25, newTableDesiger);
                                    // Reads the Value of the first project number whose
                                    // WordFieldName matches, or null when none does.
                                    content = prjinfo.AllProjectNumberList.Where(x => x.WordFieldName == "17_backage_item_138.17_elecJobBasic_answer_item_139").Select(x => x.Value).FirstOrDefault();
                                    // An empty or missing value falls back to the fixed literal
                                    // here. The later cases fall back to an empty string instead.
                                    content = string.IsNullOrEmpty(content) ? "锅炉运行操作工: 证书编号:SG00000000000000001，有效期:2020/1/8-2025/1/8"
                                    + "电工：证书编号浙NE00000000000000001，有效期2015/8/26-2023/8/26"
                                    + "焊工：证书编号000T000001，有效期为：2020年12月28日至2026年12月28日" : content;
                                    break;
                                case 20:
                                    TableHelper.InitRowsAuto(1, 25, newTableDesiger);
                                    content = "X级证书未经过户";
                                    break;
                                case 21:
                                    TableHelper.InitRowsAuto(1, 25, newTableDesiger);
                                    content = prjinfo.AllProjectNumberList.Where(x => x.WordFieldName == "17_backage_item_138.17_elecJobBasic_answer_item_139").Select(x => x.Value).FirstOrDefault();
                                    content = string.IsNullOrEmpty(content) ? "" : content;
                                    break;
                                case 22:
                                    TableHelper.InitRowsAuto(1, 60, newTableDesiger);
                                    // String concatenation treats a null lookup result as empty,
                                    // so the text then begins with a line break. The IsNullOrEmpty
                                    // test sees a string that always contains at least the
                                    // appended literal.
                                    string content22 = prjinfo.AllProjectNumberList.Where(x => x.WordFieldName == "17_backage_item_138.17_elecJobBasic_answer_item_139").Select(x => x.Value).FirstOrDefault() + Environment.NewLine + "高级工人技师职业资格证书、专业系列（序列）中级职称证书、学历证书（毕业证）";
                                    content = string.IsNullOrEmpty(content22) ? "" : content22;
                                    break;
                                case 23:
                                    TableHelper.InitRowsAuto(1, 25, newTableDesiger);
                                    content = prjinfo.AllProjectNumberList.Where(x => x.WordFieldName == "17_backage_item_138.17_elecJobBasic_answer_item_139").Select(x => x.Value).FirstOrDefault();
                                    content = string.IsNullOrEmpty(content) ? "" : content;
                                    break;
                                case 24:
                                    TableHelper.InitRowsAuto(1, 30, newTableDesiger);
                                    content = prjinfo.AllProjectNumberList.Where(x => x.WordFieldName == "17_backage_item_138.17_elecJobBasic_answer_item_139").Select(x => x.Value).FirstOrDefault();
                                    content = string.IsNullOrEmpty(content) ? "" : content;
                                    // The looked-up value, possibly empty, is followed by a line
                                    // break and a fixed literal.
                                    content = content + Environment.NewLine + "高级工人技师职业资格证书、专业系列（序列）中级职称证书、学历证书（毕业证）";
                                    break;
                                case 25:
                                    TableHelper.InitRowsAuto(1, 25, newTableDesiger);
                                    content = prjinfo.AllProjectNumberList.Where(x => x.WordFieldName == "17_backage_item_138.17_elecJobBasic_answer_item_139").Select(x => x.Value).FirstOrDefault();
                                    content = string.IsNullOrEmpty(content) ? "" : content;
                                    // Same pattern with two appended literals, each after a line
                                    // break.
                                    content = content + Environment.NewLine + "从事锅炉运行操作工工作年限起算计算至发文之日前1个月（表明此工作年限时，务必附上合同及社保缴纳证明以及年龄证明材料）" + Environment.NewLine + "学历证书已认证或注明已“认证中” A.本科：人力资源和社会保障部 教育部 关于开展2022年高级技工鉴定申报工作的通知 B.研究生：人力资源和社会保障部办公厅 关于印发《人力社保部门参与研究生教育质量评估指导目录》的通知";
                                    break;
                                case 26:
                                    TableHelper.InitRowsAuto(1, 25, newTableDesiger);
                                    content = prjinfo.AllProjectNumberList.Where(x => x.WordFieldName == "17_backage_item_138.17_elecJobBasic_answer_item_139").Select(x => x.Value).FirstOrDefault();
                                    content = string.IsNullOrEmpty(content) ? "" : content;
                                    break;
                                case 27:
                                    TableHelper.InitRowsAuto(1, 25, newTableDesiger);
                                    content = prjinfo.AllProjectNumberList.Where(x => x.WordFieldName == "17_backage_item_138.17_elecJobBasic_answer_item_139").Select(x => x.Value).FirstOrDefault();
                                    content = string.IsNullOrEmpty(content) ? "" : content;
                                    break;
                            }
                            // One left-aligned, single-row text block per row in this column, even
                            // when content is empty.
                            newTableDesiger.Children.Add(TableHelper.CreateTextBlock(content, cRow, cCol, 0.5, 0.5, HorizontalAlignment.Left, 1, 1, null));

                            break;
                        case "FileNodeNew":
                            if (i == 0)
                            {
                                newTableDesiger.Children.Add(TableHelper.CreateTextBlock("提交佐证材料", cRow, cCol, 0.5, 0.5, HorizontalAlignment.Left, 1, 1, null));

                            }
                            if (i == 1)
                            {
                                newTableDesiger.Children.Add(TableHelper.CreateTextBlock("佐证材料", cRow, cCol, 0.5, 0.5, HorizontalAlignment.Left, 1, 1, null));

                            }
                            if (i == 2)
                            {
                                newTableDesiger.Children.Add(TableHelper.CreateTextBlock("电工/中级工/初级工资格证（筛选条件）", cRow, cCol, 0.5, 0.5, HorizontalAlignment.Left, 1, 1, null));

                            }
                            if (i == 3)
                            {
                                // Spans 16 rows, matching the HebingItem block on the same row.
                                newTableDesiger.Children.Add(TableHelper.CreateTextBlock("提交佐证材料", cRow, cCol, 0.5, 0.5, HorizontalAlignment.Left, 16, 1, null));

                            }

                            if (i == 19)
                            {
                                newTableDesiger.Children.Add(TableHelper.CreateTextBlock("提交佐证材料", cRow, cCol, 0.5, 0.5, HorizontalAlignment.Left, 1, 1, null));

                            }
                            if (i == 20)
                            {
                                newTableDesiger.Children.Add(TableHelper.CreateTextBlock("五险缴纳证明", cRow, cCol, 0.5, 0.5, HorizontalAlignment.Left, 1, 1, null));

                            }
                            if (i == 21)
                            {
                                newTableDesiger.Children.Add(TableHelper.CreateTextBlock("提交佐证材料", cRow, cCol, 0.5, 0.5, HorizontalAlignment.Left, 1, 1, null));

                            }
                            if (i == 22)
                            {
                                newTableDesiger.Children.Add(TableHelper.CreateTextBlock("专职证明", cRow, cCol, 0.5, 0.5, HorizontalAlignment.Left, 1, 1, null));

                            }
                            if (i == 23)
                            {
                                newTableDesiger.Children.Add(TableHelper.CreateTextBlock("提交佐证材料", cRow, cCol, 0.5, 0.5, HorizontalAlignment.Left, 1, 1, null));

                            }
                            if (i == 24)
                            {
                                newTableDesiger.Children.Add(TableHelper.CreateTextBlock("提交佐证材料", cRow, cCol, 0.5, 0.5, HorizontalAlignment.Left, 1, 1, null));
                            }

                            if (i == 25)
                            {
                                newTableDesiger.Children.Add(TableHelper.CreateTextBlock("提交佐证材料", cRow, cCol, 0.5, 0.5, HorizontalAlignment.Left, 1, 1, null));
                            }
                            if (i == 26)
                            {
                                newTableDesiger.Children.Add(TableHelper.CreateTextBlock("佐证材料", cRow, cCol, 0.5, 0.5, HorizontalAlignment.Left, 1, 1, null));

                            }
                            if (i == 27)
                            {
                                newTableDesiger.Children.Add(TableHelper.CreateTextBlock("五险胶南证明，电工证", cRow, cCol, 0.5, 0.5, HorizontalAlignment.Left, 1, 1, null));

                            }
                            break;
                        default:
                            break;


                    }
                    // Advanced for every dictionary entry, including rows where a case wrote
                    // nothing, so columns stay aligned.
                    cCol++;
                }
                // One grid row per iteration, matching the single row definition added in the
                // EvaluateContent case.
                cRow++;
            }

            if (newTableDesiger == null)
            {
                gridTb.EndInit();
                return;
            }
            // The finished table is wrapped and attached, and EndInit closes the BeginInit from
            // the start of the method.
            brod.Child = newTableDesiger;
            gridTb.Children.Add(brod);
            gridTb.EndInit();

        }

        /// <summary>
        /// Static builder for the other variant: the same five columns and header, with 23 body
        /// rows instead of 28. It uses no instance state, so it depends only on its two arguments.
        /// </summary>
        public static void CreateZgysYxzScbzTable(Grid gridTb, ProjectEditInfo prjinfo)
        {

            // Clears the host grid inside BeginInit so the old table is removed before the new one
            // is laid out.
            gridTb.BeginInit();
            gridTb.Children.Clear();
            gridTb.RowDefinitions.Clear();
            gridTb.ColumnDefinitions.Clear();

            Border brod = new Border();
            brod.VerticalAlignment = VerticalAlignment.Top;

            Grid newTableDesiger = new Grid();

            int cCol = 1;
            int cRow = 1;

            // Header row only. Each body row definition is added in the EvaluateContent case
            // below.
            TableHelper.InitRows(1, 30, newTableDesiger);
            // Same columns, widths and order as the 28-row table; entry order decides column
            // order.
            Dictionary<string, double> dictTabHeadDict = new Dictionary<string, double>() {
                        { "Name", 80 },
                        { "Title", 100 },
                        { "HebingItem", 150 },
                        { "EvaluateContent", 350 },
                        { "FileNodeNew", 180 },

            };
            foreach (var item in dictTabHeadDict)
            {
                TableHelper.InitColumns(1, item.Value, newTableDesiger, GridUnitType.Pixel);
                newTableDesiger.Children.Add(TableHelper.CreateTextBlock(item.Key, 0, cCol - 1, 1, 1, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground));
                cCol++;
            }
            // 23 body rows, i from 0 to 22, written to grid rows 1 to 23.
            for (int i = 0; i < 23; i++)
            {
                cCol = 0;
                foreach (var item in dictTabHeadDict)
                {
                    switch (item.Key)
                    {
                        case "Name":
                            if (i == 0)
                            {
                                // Spans rows 1 to 19. The block at i == 19 spans the remaining 4,
                                // and 19 + 4 gives 23.
                                newTableDesiger.Children.Add(TableHelper.CreateTextBlock("一级指标", cRow, cCol, 0.5, 0.5, HorizontalAlignment.Center, 19, 1, null));

                            }
                            if (i == 19)
                            {
                                // Shorter than the 9-row block in the 28-row table, because this
                                // table ends at i == 22.
                                newTableDesiger.Children.Add(TableHelper.CreateTextBlock("（一）", cRow, cCol, 0.5, 0.5, HorizontalAlignment.Center, 4, 1, null));

                            }

                            break;
                        case "Title":
                            if (i == 0)
                            {
                                // Same 19-then-4 split as the Name column.
                                newTableDesiger.Children.Add(TableHelper.CreateTextBlock("评分细则", cRow, cCol, 0.5, 0.5, HorizontalAlignment.Center, 19, 1, null));

                            }
                            if (i == 19)
                            {
                                newTableDesiger.Children.Add(TableHelper.CreateTextBlock("（2个职称）", cRow, cCol, 0.5, 0.5, HorizontalAlignment.Center, 4, 1, null));

                            }
                            break;
                        case "HebingItem":
                            if (i == 0)
                            {
                                newTableDesiger.Children.Add(TableHelper.CreateTextBlock("考核项目", cRow, cCol, 0.5, 0.5, HorizontalAlignment.Left, 1, 1, null));

                            }
                            if (i == 1)
                            {
                                newTableDesiger.Children.Add(TableHelper.CreateTextBlock("（一）考核条件", cRow, cCol, 0.5, 0.5, HorizontalAlignment.Left, 1, 1, null));

                            }
                            if (i == 2)
                            {
                                newTableDesiger.Children.Add(TableHelper.CreateTextBlock("1. 申报人须满足的基本条件", cRow, cCol, 0.5, 0.5, HorizontalAlignment.Left, 1, 1, null));

                            }
                            if (i == 3)
                            {
                                // Spans i 3 to 18, so HebingItem rows 4 to 18 get no separate
                                // cell.
                                newTableDesiger.Children.Add(TableHelper.CreateTextBlock("1.1.1.中级工：中专（含技工、职高）、高中学历，已取得国家职业资格二级（技师）证书或具有相关专业系列、相应层次初级专业技术职务（三级岗位、助理级）资格后,累计从事相关工作年限（专业）满4年。", cRow, cCol, 0.5, 0.5, HorizontalAlignment.Left, 16, 1, null));

                            }

                            if (i == 19)
                            {
                                newTableDesiger.Children.Add(TableHelper.CreateTextBlock("评分细则", cRow, cCol, 0.5, 0.5, HorizontalAlignment.Left, 1, 1, null));

                            }
                            if (i == 20)
                            {
                                newTableDesiger.Children.Add(TableHelper.CreateTextBlock("1.1.1.中级工：中专（含技工、职高）、高中学历，已取得国家职业资格二级（技师）证书或具有相关专业系列、相应层次初级专业技术职务（三级岗位、助理级）资格后,累计从事相关工作年限（专业）满4年。", cRow, cCol, 0.5, 0.5, HorizontalAlignment.Left, 1, 1, null));

                            }
                            if (i == 21)
                            {
                                newTableDesiger.Children.Add(TableHelper.CreateTextBlock("（二）考核内容", cRow, cCol, 0.5, 0.5, HorizontalAlignment.Left, 1, 1, null));

                            }
                            if (i == 22)
                            {
                                newTableDesiger.Children.Add(TableHelper.CreateTextBlock("（一）基础知识", cRow, cCol, 0.5, 0.5, HorizontalAlignment.Left, 1, 1, null));

                            }
                            break;
                        case "EvaluateContent":
                            var content = "";
                            // As in the other table, each case adds one row definition. Cases 19
                            // to 22 show the looked-up project number value, or an empty string
                            // when it is missing or empty.
                            switch (i)
                            {
                                case 0:
                                    TableHelper.InitRowsAuto(1, 25, newTableDesiger);
                                    content = "考核说明：考核结果用百分数表示，且保留两位小数。" + Environment.NewLine + "2个职称均通过的得满分，只通过1个职称的得50分，否则为0分。";
                                    break;
                                case 1:
                                    TableHelper.InitRowsAuto(1, 25, newTableDesiger);
                                    content = "申报人已取得相关专业系列（序列）中级专业技术职务（职称）和高级工人技师职业资格。";
                                    break;
                                case 2:
                                    TableHelper.InitRowsAuto(1, 25, newTableDesiger);
                                    content = "申报职业（工种）与专业技术职务（职称）工作相关。";
                                    break;
                                case 3:
                                    TableHelper.InitRowsAuto(1, 25, newTableDesiger);
                                    content = "申报人已取得相关专业系列（序列）中级专业技术职务（职称）资格，累计从事相关岗位满5年。";
                                    break;
                                case 4:
                                    TableHelper.InitRowsAuto(1, 25, newTableDesiger);
                                    content = "申报人已取得相关专业系列（序列）中级专业技术职务（职称）资格，从事相关岗位以来信守职业道德，认真履行岗位职责。年度考核结果均为称职以上的年平均不低于90分。";
                                    break;
                                case 5:
                                    TableHelper.InitRowsAuto(1, 25, newTableDesiger);
                                    content = "申报人已取得相关专业系列（序列）中级专业技术职务（职称）资格，从事相关岗位期间未受过直接责任事故处理。";
                                    break;
                                case 6:
                                    TableHelper.InitRowsAuto(1, 25, newTableDesiger);
                                    content = "申报人已取得相关专业系列（序列）中级专业技术职务（职称）资格，从事相关岗位期间未获得市级及以上见义勇为、抢险救灾等方面荣誉证书，或获得市级及以上各类规模化应用推广技术论文类荣誉证书的，加3分，其中每增加1个证书加3分，最高不超过10分。";
                                    break;
                                case 7:
                                    TableHelper.InitRowsAuto(1, 25, newTableDesiger);
                                    content = "申报人已取得相关专业系列（序列）中级专业技术职务（职称）资格，从事相关岗位期间获得市部级及以上劳动模范、行业技术能手或先进工作者荣誉称号的，加3分，其中每增加1个称号加3分，最高不超过10分。";
                                    break;
                                case 8:
                                    TableHelper.InitRowsAuto(1, 25, newTableDesiger);
                                    content = "申报人已取得相关专业系列（序列）中级专业技术职务（职称）资格，从事相关岗位期间获得市级及以上各类职业技能竞赛奖项的，加3分，其中每增加1个奖项加3分，最高不超过10分。";
                                    break;
                                case 9:
                                    TableHelper.InitRowsAuto(1, 25, newTableDesiger);
                                    content = "申报人已取得相关专业系列（序列）中级专业技术职务（职称）资格，从事相关岗位期间被认定为市部级及以上职工（劳模、名师等）创新工作室带头人，或主持的职工（劳模、名师等）创新工作室被认定为市级及以上创新工作室的，加3分。其中每增加1次被认定，或主持的职工（劳模、名师等）创新工作室获市部级及以上认定的，加3分，最高不超过10分。";
                                    break;
                                case 10:
                                    TableHelper.InitRowsAuto(1, 25, newTableDesiger);
                                    content = "申报人已取得相关专业系列（序列）中级专业技术职务（职称）资格，从事相关岗位期间资格为企业金蓝领专项培训班“考培一体化”班的创新培训对象，或已入选市部级金蓝领培养工程者的，加3分。市部级金蓝领培养工程获奖者，加5分，或2个合计加7分，其中每增加1个获奖加5分，最高不超过15分。";
                                    break;
                                case 11:
                                    TableHelper.InitRowsAuto(1, 25, newTableDesiger);
                                    content = "申报人已取得高级工人技师证书，且电工、锅炉运行操作工和配电网运行工三者中至少具备一项的，加5分；三者中至少具备两项的，加7分；三者均具备的，加10分。";
                                    break;
                                case 12:
                                    TableHelper.InitRowsAuto(1, 25, newTableDesiger);
                                    content = "电工：五险缴纳证明和电工证";
                                    break;
                                case 13:
                                    TableHelper.InitRowsAuto(1, 50, newTableDesiger);
                                    content = "锅炉运行操作工：1.省劳动厅颁发的《锅炉司炉操作证书》2.证明文件（如厂家或建设单位提供的操作锅炉范围统计、考核大纲、考试试卷等）3.劳动合同签订时间及缴纳五险一金证明（一证两件）";
                                    break;
                                case 14:
                                    TableHelper.InitRowsAuto(1, 25, newTableDesiger);
                                    content = "配电网运行工：五险缴纳证明和电工证";
                                    break;
                                case 15:
                                    TableHelper.InitRowsAuto(1, 50, newTableDesiger);
                                    content = "焊工：1.电厂锅炉、危险化学品生产、管网维护企业、机械制造、事故圳；六险缴纳证明" + Environment.NewLine + "2.有《特种设备作业人员证》（含焊工证）+学历、工种能力等级、合同签订时间及缴纳五险证明";
                                    break;
                                case 16:
                                    TableHelper.InitRowsAuto(1, 25, newTableDesiger);
                                    content = "中等专业以上学历起码从事相关电工专业工作15年，本科以上学历10年，研究生以上学历5年";
                                    break;
                                case 17:
                                    TableHelper.InitRowsAuto(1, 25, newTableDesiger);
                                    content = "相关资质";
                                    break;
                                case 18:
                                    TableHelper.InitRowsAuto(1, 25, newTableDesiger);
                                    content = "申报人工作业绩可用于评审的条数";
                                    break;
                                case 19:
                                    TableHelper.InitRowsAuto(1, 25, newTableDesiger);
                                    content = prjinfo.AllProjectNumberList.Where(x => x.WordFieldName == "17_backage_item_138.17_elecJobBasic_answer_item_139").Select(x => x.Value).FirstOrDefault();
                                    content = string.IsNullOrEmpty(content) ? "" : content;
                                    break;
                                case 20:
                                    TableHelper.InitRowsAuto(1, 25, newTableDesiger);
                                    content = prjinfo.AllProjectNumberList.Where(x => x.WordFieldName == "17_backage_item_138.17_elecJobBasic_answer_item_139").Select(x => x.Value).FirstOrDefault();
                                    content = string.IsNullOrEmpty(content) ? "" : content;
                                    break;
                                case 21:
                                    TableHelper.InitRowsAuto(1, 25, newTableDesiger);
                                    content = prjinfo.AllProjectNumberList.Where(x => x.WordFieldName == "17_backage_item_138.17_elecJobBasic_answer_item_139").Select(x => x.Value).FirstOrDefault();
                                    content = string.IsNullOrEmpty(content) ? "" : content;
                                    break;
                                case 22:
                                    TableHelper.InitRowsAuto(1, 25, newTableDesiger);
                                    content = prjinfo.AllProjectNumberList.Where(x => x.WordFieldName == "17_backage_item_138.17_elecJobBasic_answer_item_139").Select(x => x.Value).FirstOrDefault();
                                    content = string.IsNullOrEmpty(content) ? "" : content;
                                    break;

                            }
                            // One single-row text block per iteration, left-aligned.
                            newTableDesiger.Children.Add(TableHelper.CreateTextBlock(content, cRow, cCol, 0.5, 0.5, HorizontalAlignment.Left, 1, 1, null));

                            break;
                        case "FileNodeNew":
                            if (i == 0)
                            {
                                newTableDesiger.Children.Add(TableHelper.CreateTextBlock("提交佐证材料", cRow, cCol, 0.5, 0.5, HorizontalAlignment.Left, 1, 1, null));

                            }
                            if (i == 1)
                            {
                                newTableDesiger.Children.Add(TableHelper.CreateTextBlock("佐证材料", cRow, cCol, 0.5, 0.5, HorizontalAlignment.Left, 1, 1, null));

                            }
                            if (i == 2)
                            {
                                newTableDesiger.Children.Add(TableHelper.CreateTextBlock("电工/中级工/初级工资格证（筛选条件）", cRow, cCol, 0.5, 0.5, HorizontalAlignment.Left, 1, 1, null));

                            }
                            if (i == 3)
                            {
                                // Spans the same 16 rows as the HebingItem block it sits beside.
                                newTableDesiger.Children.Add(TableHelper.CreateTextBlock("提交佐证材料", cRow, cCol, 0.5, 0.5, HorizontalAlignment.Left, 16, 1, null));

                            }

                            if (i == 19)
                            {
                                newTableDesiger.Children.Add(TableHelper.CreateTextBlock("提交佐证材料", cRow, cCol, 0.5, 0.5, HorizontalAlignment.Left, 1, 1, null));

                            }
                            if (i == 20)
                            {
                                newTableDesiger.Children.Add(TableHelper.CreateTextBlock("提交佐证材料", cRow, cCol, 0.5, 0.5, HorizontalAlignment.Left, 1, 1, null));

                            }
                            if (i == 21)
                            {
                                newTableDesiger.Children.Add(TableHelper.CreateTextBlock("提交佐证材料", cRow, cCol, 0.5, 0.5, HorizontalAlignment.Left, 1, 1, null));

                            }
                            if (i == 22)
                            {
                                newTableDesiger.Children.Add(TableHelper.CreateTextBlock("五险胶南证明，电工证", cRow, cCol, 0.5, 0.5, HorizontalAlignment.Left, 1, 1, null));
                            }
                            break;
                        default:
                            break;


                    }
                    // Advanced for every entry so each switch case writes into its own column.
                    cCol++;
                }
                // Moves to the next grid row after all five columns of this row are handled.
                cRow++;
            }

            if (newTableDesiger == null)
            {
                gridTb.EndInit();
                return;
            }
            // Attaches the wrapped table and closes the BeginInit started at the top.
            brod.Child = newTableDesiger;
            gridTb.Children.Add(brod);
            gridTb.EndInit();

        }

    }
}
