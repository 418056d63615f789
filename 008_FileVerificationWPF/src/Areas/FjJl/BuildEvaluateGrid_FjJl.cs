/*
 * Builds the WPF layout for two review tables, a detail check table and a primary indicator table,
 * directly in code and places it into a caller-supplied Grid. The two overrides select a builder
 * and pass it TableHelper's command names for adding and deleting items. Each builder clears the
 * target grid and looks up the column layout in prjInfo by the element's "id" attribute. It then
 * lays out a header row and one grid row per visible data item, plus an optional trailing action
 * column. The detail table places each parent row directly above its visible children and draws
 * buttons or linked method inputs in the action column. The primary table merges cells vertically
 * across rows that share the same indicator content.
 */
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.Common;
using FileVerification.WPF.ViewModel;
using FileVerification.WPFBase.Core;
using FileVerification.WPFBase.CustomControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Xml.Linq;
using Binding = System.Windows.Data.Binding;
using BindingMode = System.Windows.Data.BindingMode;
using Caliburn.Micro;

namespace FileVerification.WPF.Areas.FjJl
{
    /// <summary>
    /// Supplies the FjJl-area versions of the two grid-building hooks declared by
    /// BuildEvaluateBuss, and keeps the builders they call.
    /// </summary>
    public class BuildEvaluateGrid_FjJl : BuildEvaluateBuss
    {
        /// <summary>
        /// Entry point for the detail check table; it stores the view model and forwards the call
        /// to CreateDetailTable.
        /// </summary>
        public override void BuildDetailEvaluateGrid(DetailEvaluateViewModel detailVm, XElement detailEvaElement, ProjectEditInfo prjInfo, ThreadSafeObservableCollection<TechReviewArticles> detailTable, Grid GridTb, string tabId = "")
        {
            // Only the detail path assigns the inherited ViewModel, before any controls are built;
            // the primary path leaves it as it was.
            ViewModel = detailVm;
            // The TableHelper names are passed as plain strings, and CreateButton and
            // CreateComboBox receive them as command names for the buttons and selectors built
            // later.
            CreateDetailTable(GridTb, detailEvaElement, prjInfo,
                TableHelper.AddProjectSpecialized,
                TableHelper.DeleteProjectSpecialized,
                TableHelper.AddChildProjectSpecialized,
                TableHelper.DetailEvaluateTableChanged,
                detailTable);
        }

        /// <summary>
        /// Entry point for the primary indicator table. No add-child command is passed, because
        /// primary rows have no children.
        /// </summary>
        public override void BuildPrimaryEvaluateGrid(PrimaryEvaluateTableViewModel detailVm, XElement primaryEvaElement, ProjectEditInfo prjInfo, ThreadSafeObservableCollection<PrimaryEvaluateInfo> detailTable, Grid GridTb, string tabId = "")
        {
           // Hands off to CreateFjJlZbPrimaryTable; detailVm is not used on this path.
           CreateFjJlZbPrimaryTable(GridTb, primaryEvaElement, prjInfo,
                TableHelper.AddProjectSpecialized,
                TableHelper.DeleteProjectSpecialized,
                TableHelper.DetailEvaluateTableChanged,
                detailTable);
        }

        /// <summary>
        /// 生成评价详细表格
        /// </summary>
        /// <param name="detailEvaElement">评价详细项目配置</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CreateDetailTable(Grid gridTb, XElement detailEvaElement, ProjectEditInfo prjInfo,
            string AddProjectSpecialized = null,
            string DeleteProjectSpecialized = null,
            string AddChildProjectSpecialized = null,
            string routedEventHandler = null,
            ThreadSafeObservableCollection<TechReviewArticles> detailTable = null)
        {
            // Returns without touching gridTb when there is no data or no target grid, so any
            // earlier content stays visible.
            if (detailTable == null || gridTb == null)
            {
                return;
            }
            // BeginInit and EndInit bracket the rebuild, and every exit after this point calls
            // EndInit so the pair stays balanced.
            gridTb.BeginInit();
            // Children, rows and columns are all cleared so that a rebuild does not stack new
            // controls on top of the previous render.
            gridTb.Children.Clear();
            gridTb.RowDefinitions.Clear();
            gridTb.ColumnDefinitions.Clear();
            // The whole table sits in one top-aligned Border, so it stays at the top of gridTb and
            // does not stretch to fill the height.
            Border border = new Border { VerticalAlignment = VerticalAlignment.Top };
            // The grid's DataContext is passed down so that the LostFocus handlers built later can
            // invoke "TextLostFocus" on it through Caliburn.Micro.
            var containerGrid = RenderContainerGrid(gridTb.DataContext, detailEvaElement, prjInfo, AddProjectSpecialized,
                DeleteProjectSpecialized, AddChildProjectSpecialized, routedEventHandler, detailTable);
            // A null result means prjInfo holds no table layout for this element's id, and gridTb
            // is then left empty.
            if (containerGrid == null)
            {
                gridTb.EndInit();
                return;
            }
            border.Child = containerGrid;
            gridTb.Children.Add(border);
            gridTb.EndInit();
        }

        /// <summary>
        /// Builds the inner grid. Row 0 holds the headers, and each parent item is followed by its
        /// visible children in the rows below. Returns null when no ProjectTable matches the
        /// element id.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Grid RenderContainerGrid(object datacontext, XElement detailEvaElement, ProjectEditInfo prjInfo, 
            string AddProjectSpecialized = null, string DeleteProjectSpecialized = null, string AddChildProjectSpecialized = null, 
            string routedEventHandler = null, ThreadSafeObservableCollection<TechReviewArticles> detailTable = null)
        {
            // The layout comes from the first ProjectTable whose Pid equals the element's "id"
            // attribute value.
            ProjectTable prjTable = prjInfo.AllProjectTableList.FirstOrDefault(p => p.Pid == detailEvaElement.Attribute("id").Value);
            if (prjTable == null)
            {
                return null;
            }
            Grid tableGrid = new Grid();
            // currentColI counts columns and currentColJ counts rows. Data rows start at row 1
            // because row 0 holds the headers. The header loop runs currentColI from 1 and places
            // each header at currentColI - 1.
            int currentColI = 1;
            int currentColJ = 1;
            int detailTableCounts = 0;
            if (detailTable != null)
            {
                foreach(var item in detailTable)
                {
                    // Each parent counts once plus once per child that is not hidden. Example: two
                    // parents, the first with three children of which one is hidden and the second
                    // with null Children, give (2 + 1) + 1 = 4 data rows.
                    detailTableCounts += (item.Children != null ? item.Children.Where(d => !d.IsHide).Count()+1 : 1);
                }
            }
          
            // The header row is created first, with 30 passed to InitRows, and the data rows are
            // added after it so that grid row indexes match currentColJ.
            TableHelper.InitRows(1, 30, tableGrid);
            TableHelper.InitRows(currentColJ - 1 + (detailTable == null ? 0 : detailTableCounts), tableGrid);
            // isSore is true when any parent or child carries an UpdateLinkID. Such rows need the
            // action column for their linked method input even when nothing is editable.
            var isSore = detailTable.Any(d => !string.IsNullOrEmpty(d.UpdateLinkID) || (d.Children != null && d.Children.Any(v => !string.IsNullOrEmpty(v.UpdateLinkID))));
            // 加载表头列
            foreach (var itemColumn in prjTable.TabColumns)
            {
                // A column with no configured width gets a star-sized share of the remaining
                // space.
                if (string.IsNullOrEmpty(itemColumn.Width))
                {
                    TableHelper.InitColumns(1, 1, tableGrid, GridUnitType.Star);
                }
                else
                {
                    TableHelper.InitColumns(1, Convert.ToDouble(itemColumn.Width) + 15, tableGrid, GridUnitType.Pixel);
                }
                // Header cells use the header background and are placed at currentColI - 1, so n
                // configured columns occupy grid columns 0 to n-1.
                tableGrid.Children.Add(TableHelper.CreateTextBlock(itemColumn.Name, 0, currentColI - 1, horizontalAlignment: HorizontalAlignment.Center, tabHaedBackground: TableHelper.TabHaedBackground));
                currentColI++;
            }
            if (detailTable != null)
            {
                // A 150-pixel action column with an empty header is added only when some row is
                // editable or some row is linked; otherwise the grid has exactly the configured
                // columns.
                if (detailTable.Any(d => d.IsCanEdit) || isSore)
                {
                    TableHelper.InitColumns(1, 150, tableGrid, GridUnitType.Pixel);
                    var itemBorder = TableHelper.CreateTextBlock("", 0, currentColI - 1, horizontalAlignment: HorizontalAlignment.Center, tabHaedBackground: TableHelper.TabHaedBackground);
                  
                    tableGrid.Children.Add(itemBorder);
                }
            }
            {
                if (detailTable != null)
                {
                    foreach (var itemRow in detailTable)
                    {
                        // Maps each header text to the property of TechReviewArticles that its
                        // cells bind to. A configured column whose name is not a key here throws
                        // KeyNotFoundException when its cell is looked up.
                        var textIndex = new Dictionary<string, string>
                            {
                                {"编号","ShowIdx"},
                                 { "名称","Name"},
                                { "检查内容" , "Content"},
                                {"检查要点" , "Keypoint" },
                                {"检查方法" , "MaxAndMinScore" },
                                {"检查结果" , "Result" }
                            };
                        // Column placement restarts at 0 for each row, so data cells line up under
                        // the headers.
                        currentColI = 0;
                        // In the parent-row loop these stay at 0 and empty. Only the child loop
                        // fills them from ValidateList.
                        int columnWidth = 0;
                        string inputValid = string.Empty;
                        foreach (var itemColumn in prjTable.TabColumns)
                        {
                            // The validation entry is matched to the column by Id, and its Type
                            // decides whether the cell is a text box or an empty placeholder.
                            var validateInfo = prjInfo.ValidateList.FirstOrDefault(a => a.Id == itemColumn.Id);
                            // The identity column always shows the row's ShowIdx, in a 100-wide
                            // text box.
                            if (itemColumn.Identity)
                            {
                                tableGrid.Children.Add(TableHelper.CreateTextBox(itemRow, "ShowIdx", currentColJ, currentColI, columnWidth, inputValid: inputValid, width: 100));
                            }
                            else
                            {
                                // Parent rows render only text-type columns as editable cells;
                                // select and other types leave an empty text block in the parent
                                // row.
                                if (string.IsNullOrEmpty(validateInfo.Type) || validateInfo.Type == "text")
                                {
                                    // On this branch the row is not editable, so IsCanEdit passed
                                    // as isReadOnly is false.
                                    if (!itemRow.IsCanEdit)
                                    {
                                        tableGrid.Children.Add(TableHelper.CreateTextBox(itemRow, textIndex[itemColumn.Name], currentColJ, currentColI, columnWidth,
                                           inputValid: inputValid, isReadOnly: itemRow.IsCanEdit, width: Convert.ToDouble(itemColumn.Width.ToDecimal())));
                                    }
                                    else
                                    {
                                        // For editable parent rows only the "名称" column is passed
                                        // as read-only, through the isMultline flag; the other
                                        // text columns get false.
                                        bool isMultline = false;
                                        if (itemColumn.Name == "名称")
                                        {
                                            isMultline = true;
                                        }
                                        tableGrid.Children.Add(TableHelper.CreateTextBox(itemRow, textIndex[itemColumn.Name], currentColJ, currentColI, columnWidth,
                                         inputValid: inputValid, isReadOnly: isMultline, width: Convert.ToDouble(itemColumn.Width.ToDecimal())));
                                    }
                                }
                                else
                                {
                                    tableGrid.Children.Add(TableHelper.CreateTextBlock("", currentColJ, currentColI, horizontalAlignment: HorizontalAlignment.Center));
                                }
                            }
                            currentColI++;
                        }
                        // After the data cells, currentColI points at the action column. Editable
                        // rows get their buttons there, linked rows get a method input, and other
                        // rows get an empty cell.
                        if (itemRow.IsCanEdit)
                        {
                            Border itemBorder = new Border
                            {
                                BorderBrush = new SolidColorBrush(Colors.Gray),
                                BorderThickness = new Thickness(0, 0, 1, 1)
                            };

                            StackPanel buttonStackPanel = new StackPanel();
                            // Both buttons carry the parent's ShowIdx as the command parameter.
                            // This lets the handlers named by AddChildProjectSpecialized and
                            // DeleteProjectSpecialized find the item.
                            Button button = TableHelper.CreateButton(FormatHelper.labelAddChildProjectSpecialized, 70, AddChildProjectSpecialized, commandParameter: ((ReviewArticles)itemRow).ShowIdx,
                                 horizontalAlignment: HorizontalAlignment.Center); 
                            button.Margin = new Thickness(0, 0, 10, 0);
                            buttonStackPanel.Children.Add(button);
                            button = TableHelper.CreateButton(FormatHelper.labelDeleteProjectSpecialized, 40, DeleteProjectSpecialized, commandParameter: ((ReviewArticles)itemRow).ShowIdx,
                                horizontalAlignment: HorizontalAlignment.Center);
                            buttonStackPanel.Children.Add(button);
                            buttonStackPanel.Orientation = Orientation.Horizontal;
                            buttonStackPanel.HorizontalAlignment = HorizontalAlignment.Center;
                            buttonStackPanel.VerticalAlignment = VerticalAlignment.Center;
                            itemBorder.Child = buttonStackPanel;

                            // The Border is positioned explicitly because it is built here rather
                            // than by a TableHelper factory that takes row and column.
                            Grid.SetRow(itemBorder, currentColJ);
                            Grid.SetRowSpan(itemBorder, 1);
                            Grid.SetColumn(itemBorder, currentColI);
                            Grid.SetColumnSpan(itemBorder, 1);
                            tableGrid.Children.Add(itemBorder);
                        }
                        else if (!string.IsNullOrEmpty(itemRow.UpdateLinkID))
                        {
                            // A link id that matches nothing in AllProjectNumberList leaves this
                            // cell empty, not even a placeholder block is added.
                            var updatePro = prjInfo.AllProjectNumberList.FirstOrDefault(x => x.Id == itemRow.UpdateLinkID);
                            if (updatePro != null)
                            {
                                Border itemBorder = new Border
                                {
                                    BorderBrush = new SolidColorBrush(Colors.Gray),
                                    BorderThickness = new Thickness(0, 0, 1, 1)
                                };
                                StackPanel buttonStackPanel = new StackPanel();
                                // The read-only label shows the linked item's Name followed by a
                                // full-width colon, and wraps at 180 pixels.
                                FieldTextBox fieldTextBlock = new FieldTextBox
                                {
                                    Background = new SolidColorBrush(Colors.Transparent),
                                    IsReadOnly = true,
                                    BorderThickness = new Thickness(0),
                                    HorizontalAlignment = HorizontalAlignment.Left,
                                    VerticalAlignment = VerticalAlignment.Center,
                                    TextWrapping = TextWrapping.Wrap,
                                    MaxWidth = 180, // 设置最大宽度为 180
                                    Text = updatePro.Name + "：",
                                };
                                buttonStackPanel.Children.Add(fieldTextBlock);
                                // The input box accepts returns and wraps text within its 75-pixel
                                // width, so multi-line method text makes the row taller.
                                var tb = new FieldTextBox
                                {
                                    HorizontalAlignment = HorizontalAlignment.Stretch,
                                    HorizontalContentAlignment = HorizontalAlignment.Left,
                                    VerticalAlignment = VerticalAlignment.Center,
                                    VerticalContentAlignment = VerticalAlignment.Center,
                                    TextWrapping = TextWrapping.Wrap,
                                    Margin = new Thickness(5, 5, 5, 10),
                                    UndoLimit = 0,
                                    AcceptsReturn = true,
                                    MinHeight = 23,
                                    Width = 75,
                                    IsEnabled = true
                                };
                                // The binding source is the linked number item itself, not the
                                // row. Edits here write straight back to updatePro.Method.
                                System.Windows.Data.Binding bindings = new Binding() { Source = updatePro };

                                bindings.Path = new PropertyPath("Method");
                                bindings.Mode = BindingMode.TwoWay;
                                tb.SetBinding(TextBox.TextProperty, bindings);
                                // The IsLoaded check stops "TextLostFocus" from being invoked on
                                // the data context when focus is lost after the box has been
                                // unloaded, for example while the grid is being cleared.
                                tb.LostFocus += (o, e) =>
                                {
                                    if (tb.IsLoaded)
                                    {
                                        Caliburn.Micro.Action.Invoke(datacontext, "TextLostFocus");
                                    }
                                };
                                buttonStackPanel.Children.Add(tb);
                                itemBorder.Child = buttonStackPanel;
                                Grid.SetRow(itemBorder, currentColJ);
                                Grid.SetRowSpan(itemBorder, 1);
                                Grid.SetColumn(itemBorder, currentColI);
                                Grid.SetColumnSpan(itemBorder, 1);
                                tableGrid.Children.Add(itemBorder);
                            }
                        }
                        else
                        {
                            // An empty block keeps the action cell filled in rows that have no
                            // buttons or links.
                            tableGrid.Children.Add(TableHelper.CreateTextBlock("", currentColJ, currentColI, horizontalAlignment: HorizontalAlignment.Center));
                        }

                        // The parent used one grid row, so its children start on the next row.
                        currentColJ++;
                        // Children are drawn directly under their parent, in collection order.
                        if (itemRow.Children!=null && itemRow.Children.Count != 0)
                        {
                            foreach (var childItem in itemRow.Children)
                            {
                                // Hidden children get no row, which matches the visible-only count
                                // used to size the grid.
                                if (!childItem.IsHide)
                                {
                                    currentColI = 0;

                                    // Each "、" in the child's Name is replaced with a line break.
                                    // The change is written back into the model item, so it stays
                                    // after the table is rebuilt.
                                    childItem.Name = childItem.Name.Replace("、", System.Environment.NewLine);
                                    foreach (var itemColumn in prjTable.TabColumns)
                                    {
                                        var validateInfo = prjInfo.ValidateList.FirstOrDefault(a => a.Id == itemColumn.Id);
                                        // For child rows, MaxLength from the validation entry sets
                                        // the cell's columnWidth value. For example, a MaxLength
                                        // of "200" gives 200.
                                        if (validateInfo != null && !string.IsNullOrEmpty(validateInfo.MaxLength))
                                        {
                                            columnWidth = Convert.ToInt32(validateInfo.MaxLength);
                                        }
                                        // The validation rule is taken per column, and becomes
                                        // null when there is no validation entry.
                                        inputValid = validateInfo?.InputValid;
                                        if (itemColumn.Identity)
                                        {
                                            Border bo2 = TableHelper.CreateTextBox(childItem, "ShowIdx", currentColJ, currentColI, 
                                                columnWidth,inputValid:inputValid);
                                            
                                            tableGrid.Children.Add(bo2);
                                        }
                                        else
                                        {
                                            // Text columns with a CommandName get a text box that
                                            // is wired to that command with the child's ShowIdx
                                            // and the data context. Text columns without one get a
                                            // plain bound text box.
                                            if (string.IsNullOrEmpty(validateInfo.Type) || validateInfo.Type == "text")
                                            {
                                                if (!string.IsNullOrEmpty(validateInfo.CommandName))
                                                {
                                                    // The "检查要点" and "检查内容" columns are read-only for
                                                    // children, and so is every column when the parent
                                                    // is editable.
                                                    var isRead = itemColumn.Name == "检查要点" || itemColumn.Name == "检查内容" || itemRow.IsCanEdit;
                                                    var tb = TableHelper.CreateTextBox(
                                                        childItem,
                                                        textIndex[itemColumn.Name],
                                                        columnWidth, inputValid,
                                                        validateInfo.CommandName, 
                                                        ((ReviewArticles)childItem).ShowIdx, 
                                                        datacontext, isRead, Convert.ToDouble(itemColumn.Width.ToDecimal()));
                                                    Border itemBorder = new Border
                                                    {
                                                        BorderBrush = new SolidColorBrush(Colors.Gray),
                                                        BorderThickness = new Thickness(0, 0, 1, 1)
                                                    };
                                                    itemBorder.Child = tb;
                                                    Grid.SetRow(itemBorder, currentColJ);
                                                    Grid.SetRowSpan(itemBorder, 1);
                                                    Grid.SetColumn(itemBorder, currentColI);
                                                    Grid.SetColumnSpan(itemBorder, 1);
                                                    tableGrid.Children.Add(itemBorder);
                                                }
                                                else
                                                {
                                                    // Without a command, the child cell is read-only
                                                    // exactly when its parent row is editable.
                                                    var estimateitembox = TableHelper.CreateTextBox(childItem, textIndex[itemColumn.Name], currentColJ, currentColI, columnWidth,
                                                         inputValid: inputValid, isReadOnly: itemRow.IsCanEdit);
                                                    tableGrid.Children.Add(estimateitembox);
                                                }
                                            }
                                            else if (validateInfo.Type == "select")
                                            {
                                                // Select columns bind to MaxAndMinScore. A child
                                                // with no Type, or Type "text", offers only its own
                                                // MaxAndMinScore value; other types take every
                                                // option of the first SelectList entry with the same
                                                // Type.
                                                IList<string> comboxLst = new List<string>();
                                                if (string.IsNullOrEmpty(childItem.Type) || childItem.Type == "text")
                                                {
                                                    if (!string.IsNullOrEmpty(childItem.MaxAndMinScore))
                                                    {
                                                        comboxLst.Add(childItem.MaxAndMinScore);
                                                    }
                                                }
                                                else
                                                {
                                                    // Takes the first SelectList entry whose Type equals
                                                    // the child's Type; its OptionList supplies the
                                                    // choices.
                                                    var selectList = prjInfo.SelectList.Where(v => v.Type == childItem.Type).FirstOrDefault();
                                                    foreach (var opt in selectList.OptionList)
                                                    {
                                                        comboxLst.Add(opt.Value);
                                                    }
                                                }
                                                // When there are no options the cell is left without
                                                // a control.
                                                if (comboxLst.Count > 0)
                                                {
                                                    // A single option gives a read-only combo box with
                                                    // no command. The selected value is the child's
                                                    // MaxAndMinScore, or the column's DefaultData when
                                                    // that is empty.
                                                    if (comboxLst.Count == 1)
                                                    {
                                                        tableGrid.Children.Add(TableHelper.CreateComboBox(childItem,
                                                           "MaxAndMinScore", currentColJ, currentColI, comboxLst, validateInfo.ComboxCanEditable,
                                                           string.IsNullOrEmpty(childItem.MaxAndMinScore) ? itemColumn.DefaultData : childItem.MaxAndMinScore, 0, null, null, null, isEnable: true, isRead: true));
                                                    }
                                                    else
                                                    {
                                                        // With several options a blank entry is put first so
                                                        // the user can clear the choice, and the combo box
                                                        // is wired to AddChildProjectSpecialized with the
                                                        // child's ShowIdx.
                                                        if (!comboxLst.Contains(""))
                                                        {
                                                            comboxLst.Insert(0, "");
                                                        }

                                                        tableGrid.Children.Add(TableHelper.CreateComboBox(childItem,
                                                          "MaxAndMinScore", currentColJ, currentColI, comboxLst, validateInfo.ComboxCanEditable,
                                                          string.IsNullOrEmpty(childItem.MaxAndMinScore) ? itemColumn.DefaultData : childItem.MaxAndMinScore,
                                                          0, AddChildProjectSpecialized, ((ReviewArticles)childItem).ShowIdx, datacontext));
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // For any other validation type, non-editable
                                                // children get a text box. Editable children get a
                                                // combo box bound to Result, with options from the
                                                // SelectList entry whose Type matches the validation
                                                // Type.
                                                if (!childItem.IsCanEdit)
                                                {
                                                    var estimateitembox = TableHelper.CreateTextBox(childItem, textIndex[itemColumn.Name], currentColJ, currentColI, columnWidth,
                                                         inputValid: inputValid, isReadOnly: itemRow.IsCanEdit, width: Convert.ToDouble(itemColumn.Width.ToDecimal()));
                                                    tableGrid.Children.Add(estimateitembox);
                                                }
                                                else
                                                {
                                                    // Here the options follow the column's validation
                                                    // Type, not the child's own Type as in the select
                                                    // branch.
                                                    IList<string> comboxLst = new List<string>();
                                                    var selectList = prjInfo.SelectList.Where(v => v.Type == validateInfo.Type).FirstOrDefault();
                                                    foreach (var opt in selectList.OptionList)
                                                    {
                                                        comboxLst.Add(opt.Value);
                                                    }
                                                    if (comboxLst.Count > 0)
                                                    {
                                                        if (!comboxLst.Contains(""))
                                                        {
                                                            comboxLst.Insert(0, "");
                                                        }
                                                        // The displayed value comes from FileNodeNew,
                                                        // falling back to the column's DefaultData, while
                                                        // the binding path is "Result".
                                                        tableGrid.Children.Add(TableHelper.CreateComboBox(childItem,
                                                           "Result", currentColJ, currentColI, comboxLst, validateInfo.ComboxCanEditable,
                                                           string.IsNullOrEmpty(childItem.FileNodeNew) ? itemColumn.DefaultData : childItem.FileNodeNew, 0, null, null, null, isEnable: true, isRead: true));
                                                    }
                                                }
                                            }
                                        }
                                        // columnWidth and inputValid are reset after each column,
                                        // so one column's MaxLength or rule does not carry over to
                                        // a column with no validation entry.
                                        columnWidth = 0;

                                        inputValid = null;
                                        currentColI++;
                                    }
                                    // Editable children get only a delete button, 60 wide, keyed
                                    // by their ShowIdx. Adding is done from the parent row.
                                    if (childItem.IsCanEdit)
                                    {
                                        tableGrid.Children.Add(TableHelper.CreateButton(FormatHelper.labelDeleteProjectSpecialized, currentColJ, currentColI, 1, 1, 60, DeleteProjectSpecialized,
                                            ((ReviewArticles)childItem).ShowIdx, HorizontalAlignment.Center));
                                    }
                                    else if (!string.IsNullOrEmpty(childItem.UpdateLinkID))
                                    {
                                        // The linked input is the same as for parent rows: the
                                        // label plus a two-way box bound to the linked item's
                                        // Method.
                                        var updatePro = prjInfo.AllProjectNumberList.FirstOrDefault(x => x.Id == childItem.UpdateLinkID);
                                        if (updatePro != null)
                                        {
                                            Border itemBorder = new Border
                                            {
                                                BorderBrush = new SolidColorBrush(Colors.Gray),
                                                BorderThickness = new Thickness(0, 0, 1, 1)
                                            };
                                            StackPanel buttonStackPanel = new StackPanel();
                                            FieldTextBox fieldTextBlock = new FieldTextBox
                                            {
                                                Background = new SolidColorBrush(Colors.Transparent),
                                                IsReadOnly = true,
                                                BorderThickness = new Thickness(0),
                                                HorizontalAlignment = HorizontalAlignment.Left,
                                                VerticalAlignment = VerticalAlignment.Center,
                                                TextWrapping = TextWrapping.Wrap,
                                                MaxWidth = 180, // 设置最大宽度为 180
                                                Text = updatePro.Name + "：",
                                            };
                                            buttonStackPanel.Children.Add(fieldTextBlock);
                                            var tb = new FieldTextBox
                                            {
                                                HorizontalAlignment = HorizontalAlignment.Stretch,
                                                HorizontalContentAlignment = HorizontalAlignment.Left,
                                                VerticalAlignment = VerticalAlignment.Center,
                                                VerticalContentAlignment = VerticalAlignment.Center,
                                                TextWrapping = TextWrapping.Wrap,
                                                Margin = new Thickness(5, 5, 5, 10),
                                                UndoLimit = 0,
                                                AcceptsReturn = true,
                                                MinHeight = 23,
                                                Width = 75,
                                                IsEnabled = true
                                            };
                                            System.Windows.Data.Binding bindings = new Binding() { Source = updatePro };

                                            bindings.Path = new PropertyPath("Method");
                                            bindings.Mode = BindingMode.TwoWay;
                                            tb.SetBinding(TextBox.TextProperty, bindings);
                                            tb.LostFocus += (o, e) =>
                                            {
                                                if (tb.IsLoaded)
                                                {
                                                    Caliburn.Micro.Action.Invoke(datacontext, "TextLostFocus");
                                                }
                                            };
                                            buttonStackPanel.Children.Add(tb);
                                            itemBorder.Child = buttonStackPanel;
                                            Grid.SetRow(itemBorder, currentColJ);
                                            Grid.SetRowSpan(itemBorder, 1);
                                            Grid.SetColumn(itemBorder, currentColI);
                                            Grid.SetColumnSpan(itemBorder, 1);
                                            tableGrid.Children.Add(itemBorder);
                                        }
                                    }
                                    else
                                    {
                                        // Children with no edit rights and no link still get an
                                        // empty action cell.
                                        tableGrid.Children.Add(TableHelper.CreateTextBlock("", currentColJ, currentColI, horizontalAlignment: HorizontalAlignment.Center));
                                    }
                                    // Each visible child uses exactly one grid row, which keeps
                                    // the rows in line with the count made before the loops.
                                    currentColJ++;
                                }
                            }
                        }
                    }
                }

                // The returned grid is not yet attached; CreateDetailTable wraps it in the Border
                // and adds it to gridTb.
                return tableGrid;
            }
        }

        /// <summary>
        /// 生成主要指标评价表格
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CreateFjJlZbPrimaryTable(Grid gridTb, XElement primaryEvaElement, ProjectEditInfo prjInfo,
            string addProjectSpecialized = null,
            string deleteProjectSpecialized = null,
            string routedEventHandler = null,
            ThreadSafeObservableCollection<PrimaryEvaluateInfo> primaryEvaTable = null)
        {

            // Builds the primary indicator table into gridTb. There is one row per item, with the
            // weight and main-indicator cells merged vertically across consecutive items that
            // share Content and TitleNum.
            if (primaryEvaTable == null || gridTb == null)
            {
                return;
            }
            gridTb.BeginInit();
            gridTb.Children.Clear();
            gridTb.RowDefinitions.Clear();
            gridTb.ColumnDefinitions.Clear();
            Border border = new Border { VerticalAlignment = VerticalAlignment.Top };
            var elem = primaryEvaElement;
            // The layout is looked up the same way as in the detail table, by matching Pid to the
            // element's "id" attribute.
            var prjTable = prjInfo.AllProjectTableList.FirstOrDefault(p => p.Pid == elem.Attribute("id").Value);
            // When no layout matches, the grid has already been cleared, so it is left empty and
            // the BeginInit is closed before returning.
            if (prjTable == null)
            {
                gridTb.EndInit();
                return;
            }
            Grid tableGrid = new Grid();
            int currentColI = 1;
            int currentColJ = 1;
            // Primary items have no children, so the row count is simply the item count.
            int detailTableCounts = primaryEvaTable.Count;
            TableHelper.InitRows(1, 30, tableGrid);
            // Row 0 is the header (30 is passed to InitRows), followed by one row per item.
            TableHelper.InitRows(currentColJ - 1 + detailTableCounts, tableGrid);
            // 加载表头列
            foreach (var itemColumn in prjTable.TabColumns)
            {
                // Unlike the detail table, a column with no width is Auto-sized here, with 50
                // passed to InitColumns.
                if (string.IsNullOrEmpty(itemColumn.Width))
                {
                    TableHelper.InitColumns(1, 50, tableGrid, GridUnitType.Auto);
                }
                else
                {
                    TableHelper.InitColumns(1, Convert.ToDouble(itemColumn.Width) + 15, tableGrid, GridUnitType.Pixel);
                }
                tableGrid.Children.Add(TableHelper.CreateTextBlock(itemColumn.Name, 0, currentColI - 1, horizontalAlignment: HorizontalAlignment.Center, tabHaedBackground: TableHelper.TabHaedBackground));
                currentColI++;
            }
            if (primaryEvaTable != null)
            {
                // The 100-pixel action column appears only when at least one item is enabled.
                if (primaryEvaTable.Any(x => x.IsEnabled))
                {
                    TableHelper.InitColumns(1, 100, tableGrid, GridUnitType.Pixel);
                    var itemBorder = TableHelper.CreateTextBlock("", 0, currentColI - 1, horizontalAlignment: HorizontalAlignment.Center, tabHaedBackground: TableHelper.TabHaedBackground);
                    tableGrid.Children.Add(itemBorder);
                }
            }

            // Maps primary header text to PrimaryEvaluateInfo properties. Its key order is also
            // used below to pick each column's merge rule by position.
            var textIndex = new Dictionary<string, string>
                        {
                            {"编号","ShowIdx"},
                             { "权重值", "Weight" },
                             { "主要指标" , "TitleNum"},
                            {"主要指标说明" , "Content" },
                            {"基准分" , "BaseScore" },
                            {"实际得分" , "TotalScore" }
                        };
            foreach (var itemRow in primaryEvaTable)
            {
                currentColI = 0;
                int columnWidth = 0;
                string inputValid = string.Empty;
                // maxMerges is the number of rows that this row's weight and main-indicator cells
                // span. A value of -1 means an earlier row's span already covers them.
                int maxMerges = 1;    //要合并的动态行数，默认为1，既只有当前行
                if (currentColJ <= primaryEvaTable.Count)
                {
                    // If another item with the same Content and TitleNum satisfies
                    // FormatHelper.SortIdxCompare(itemRow.Idx, x.Idx), this row is treated as part
                    // of that earlier group and draws no merged cells.
                    if (primaryEvaTable.Any(x => x.Content == itemRow.Content && x.TitleNum == itemRow.TitleNum && x.Idx != itemRow.Idx && FormatHelper.SortIdxCompare(itemRow.Idx, x.Idx)))
                    {
                        maxMerges = -1;  //从上往下找到内容合并的行，存在返回-1
                    }
                    else
                    {
                        // Otherwise the span is 1 plus the number of matching items for which
                        // SortIdxCompare(x.Idx, itemRow.Idx) holds. For example, three items
                        // sharing Content and TitleNum, where the first compares ahead of the
                        // other two, give the first a span of 3 and the other two -1.
                        maxMerges = primaryEvaTable.Count(x => x.Content == itemRow.Content && x.TitleNum == itemRow.TitleNum && x.Idx != itemRow.Idx && FormatHelper.SortIdxCompare(x.Idx, itemRow.Idx)) + 1;
                    }
                }

                foreach (var itemColumn in prjTable.TabColumns)
                {
                    var validateInfo = prjInfo.ValidateList.FirstOrDefault(a => a.Id == itemColumn.Id);
                    if (itemColumn.Identity)
                    {
                        // The identity column shows the 1-based row position (currentColJ), not
                        // the item's ShowIdx, so numbering stays consecutive after rows are
                        // deleted.
                        tableGrid.Children.Add(TableHelper.CreateTextBlock(currentColJ.ToString(), currentColJ, currentColI, 0.5, 0.5, horizontalAlignment: HorizontalAlignment.Center));
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(validateInfo.Type) || validateInfo.Type == "text")
                        {
                            var colSpans = 1; //要合并的行数，默认为1，既只有当前行
                            // The merge rule is chosen by column position in textIndex, not by
                            // header name. The header name is still used to pick the bound
                            // property.
                            var columnKey = textIndex.Keys.ToArray()[currentColI];
                            // Only the "权重值" and "主要指标" columns span rows; all other text cells
                            // keep a span of 1.
                            if (columnKey == "权重值" || columnKey == "主要指标")
                            {
                                colSpans = maxMerges;
                            }
                            // A column with a span of -1 gets no control at all in this row. The
                            // rowSpan of the earlier row fills that space.
                            if (!itemRow.IsEnabled)
                            {
                                if (colSpans > 0)
                                {
                                    tableGrid.Children.Add(TableHelper.CreateTextBox(itemRow, textIndex[itemColumn.Name], currentColJ, currentColI, columnWidth, inputValid, 0.5, 0.5, rowSpan: colSpans,
                                        isReadOnly: itemRow.IsEnabled, width: Convert.ToDouble(itemColumn.Width.ToDecimal())));
                                }
                            }
                            else
                            {
                                // Enabled rows show their text cells as read-only. Disabled rows
                                // pass IsEnabled, which is false, as isReadOnly.
                                if (colSpans > 0)
                                {
                                    tableGrid.Children.Add(TableHelper.CreateTextBox(itemRow, textIndex[itemColumn.Name], currentColJ, currentColI, columnWidth, inputValid, 0.5, 0.5, rowSpan: colSpans,
                                       isReadOnly: true, width: Convert.ToDouble(itemColumn.Width.ToDecimal())));
                                }
                            }
                        }
                        else
                        {
                            // Non-text columns get an empty block with the thinner 0.5 border used
                            // throughout this table.
                            tableGrid.Children.Add(TableHelper.CreateTextBlock("", currentColJ, currentColI, 0.5, 0.5, horizontalAlignment: HorizontalAlignment.Center));
                        }

                    }
                    currentColI++;
                }
                // Enabled rows get action buttons keyed by ShowIdx; other rows get an empty action
                // cell.
                if (itemRow.IsEnabled)
                {
                    Border itemBorder = new Border
                    {
                        BorderBrush = new SolidColorBrush(Colors.Gray),
                        BorderThickness = new Thickness(0, 0, 0.5, 0.5)
                    };

                    StackPanel buttonStackPanel = new StackPanel();

                    Button button = TableHelper.CreateButton(
                        FormatHelper.labelAddProjectSpecialized, 40, addProjectSpecialized, commandParameter: itemRow.ShowIdx,
                        horizontalAlignment: HorizontalAlignment.Center);
                    button.Margin = new Thickness(0, 0, 10, 0);

                    // The add button is created for every enabled row but is added only on the
                    // last row, so new items are added from the bottom of the table.
                    if (currentColJ == primaryEvaTable.Count) //加按钮
                    {
                        buttonStackPanel.Children.Add(button);
                    }

                    // Every enabled row gets a delete button, placed after the add button when one
                    // is present.
                    button = TableHelper.CreateButton(
                        FormatHelper.labelDeleteProjectSpecialized, 40, deleteProjectSpecialized, commandParameter: itemRow.ShowIdx,
                        horizontalAlignment: HorizontalAlignment.Center);
                    buttonStackPanel.Children.Add(button);
                    buttonStackPanel.Orientation = Orientation.Horizontal;
                    buttonStackPanel.HorizontalAlignment = HorizontalAlignment.Center;
                    buttonStackPanel.VerticalAlignment = VerticalAlignment.Center;
                    itemBorder.Child = buttonStackPanel;

                    Grid.SetRow(itemBorder, currentColJ);
                    Grid.SetRowSpan(itemBorder, 1);
                    Grid.SetColumn(itemBorder, currentColI);
                    Grid.SetColumnSpan(itemBorder, 1);
                    tableGrid.Children.Add(itemBorder);
                }
                else
                {
                    // Disabled rows still fill the action cell, so the grid lines stay continuous.
                    tableGrid.Children.Add(TableHelper.CreateTextBlock("", currentColJ, currentColI, 0.5, 0.5, horizontalAlignment: HorizontalAlignment.Center));
                }


                // One grid row per item, so currentColJ equals the 1-based row position for the
                // next item.
                currentColJ++;
            }
            // The finished table goes into the top-aligned Border, which is the only child of
            // gridTb, before EndInit closes the batch.
            border.Child = tableGrid;
            gridTb.Children.Add(border);
            gridTb.EndInit();
        }
    }
}
