/*
 * Turns a ProjectTable column definition and a collection of TechReviewArticles rows into a WPF
 * Grid of header cells, text boxes, combo boxes and buttons, and places that grid inside the
 * caller's Grid. BuildDetailEvaluateGrid stores the view model and sends projects marked slzg to
 * CreateValnoVoDetailTable; all other projects go to the base class's CreateDetailTable.
 * CreateValnoVoDetailTable clears the target and writes one header row. It then writes one row for
 * each top-level article, followed by one row for each visible child of that article, using a
 * single row counter that grows as it goes. Top-level rows that share a Title are given merged
 * span values. LostFocus handlers on editable cells copy an edit to the other rows of the same
 * merged group, so those rows stay equal.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPFBase.Core;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using FileVerification.WPFBase.CustomControls;
using System.Xml.Linq;
using FileVerification.WPF.ViewModel;

namespace FileVerification.WPF.Areas.RalvaDexNormalZgys
{
    /// <summary>
    /// Builds the scoring table for the "RalvaDexNormalZgys" evaluation category on top of
    /// BuildEvaluateBuss, choosing between two table layouts by project type.
    /// </summary>
    public class BuildEvaluateGrid_RalvaDexNormalZgys : BuildEvaluateBuss
    {
        /// <summary>
        /// Both layouts receive the same three PrjDetailField values, the "ExcuteHandle" name and
        /// the same detailTable. The slzg layout is chosen only when some project number entry has
        /// WordFieldName allCountryProject and Value slzg. Any other value, or no such entry, runs
        /// the base CreateDetailTable.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void BuildDetailEvaluateGrid(DetailEvaluateViewModel detailVm, XElement detailEvaElement,
            ProjectEditInfo prjInfo, ThreadSafeObservableCollection<TechReviewArticles> detailTable, Grid GridTb,
            string tabId = "")
        {
            ViewModel = detailVm;
            if (prjInfo.AllProjectNumberList.Any(
                    x => x.WordFieldName == "allCountryProject" && x.Value == "slzg"))
            {
                CreateValnoVoDetailTable(detailEvaElement, prjInfo, GridTb, PrjDetailField.PrjDetailField_A, PrjDetailField.PrjDetailField_B, PrjDetailField.PrjDetailField_C, "ExcuteHandle", detailTable);
            }
            else
            {
                CreateDetailTable(GridTb, detailEvaElement, prjInfo, PrjDetailField.PrjDetailField_A, PrjDetailField.PrjDetailField_B, PrjDetailField.PrjDetailField_C, "ExcuteHandle", detailTable);
            }
        }

		#region 省控一类项目
		/// <summary>
		/// Rebuilds gridTb from scratch for the slzg layout: a header row built from the
		/// ProjectTable whose Pid matches detailEvaElement, then each top-level row and its visible
		/// children. A null detailTable or gridTb returns before the grid is touched. Columns come
		/// from table.TabColumns, but top-level cells are drawn only for columns whose names appear
		/// in lstColumn below.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
        public void CreateValnoVoDetailTable(XElement detailEvaElement, ProjectEditInfo prjinfo, Grid gridTb, string addProjectSpecialized = null, string deleteProjectSpecialized = null, string AddChildProjectSpecialized = null, string routedEventHandler = null, ThreadSafeObservableCollection<TechReviewArticles> detailTable = null)
        {
            if (detailTable == null || gridTb == null)
            {
                return;
            }
            // BeginInit and EndInit bracket the rebuild so the grid is not re-laid-out after every
            // child is added. An early return after this point must call EndInit first.
            gridTb.BeginInit();
            // Clearing the children and both definition collections lets this method run again on
            // the same grid without old cells, rows or columns piling up.
            gridTb.Children.Clear();
            gridTb.RowDefinitions.Clear();
            gridTb.ColumnDefinitions.Clear();
            Border gridTbBorder = new Border();
            gridTbBorder.VerticalAlignment = VerticalAlignment.Top;

            // detailEvaElement must carry a Pid attribute. The first ProjectTable with that Pid
            // supplies the column list and header names.
            ProjectTable table =
                prjinfo.AllProjectTableList.FirstOrDefault(
                    p => p.Pid == detailEvaElement.Attribute("Pid").Value);
            // When no table matches, gridTb is left empty and EndInit has already been called.
            if (table == null)
            {
                gridTb.EndInit();
                return;
            }
            Grid tabTableGrid = new Grid();
            int idx = 1;
            int iRow = 1;
            // Counts one grid row per top-level article plus one per child not marked IsHide. An
            // article whose Children is null counts as 1. Example: two articles, the first with
            // three children of which one is hidden, give (1 + 2) + 1 = 4.
            int rowCount = 0;
            if (detailTable != null)
            {
                foreach (var d in detailTable)
                {
                    rowCount += d.Children == null ? 1 : d.Children.Count(x => !x.IsHide) + 1;
                }
            }

            #region 插入表头 行列信息
            // Row 0 is the header row. InitRows then adds rowCount rows, so data starts at row 1,
            // which matches the starting value of iRow.
            TableHelper.InitRowsAuto(1, 30, tabTableGrid);
            TableHelper.InitRows(iRow - 1 + (detailTable == null ? 0 : rowCount), tabTableGrid);
            // idx starts at 1 and each header goes in column idx - 1, so the n-th TabColumn's
            // header lands in column n - 1.
            foreach (var itemColumn in table.TabColumns)
            {
                if (string.IsNullOrEmpty(itemColumn.Width))
                {
                    TableHelper.InitColumns(1, 50, tabTableGrid, GridUnitType.Auto);
                }
                else
                {
                    TableHelper.InitColumns(1, Convert.ToDouble(itemColumn.Width) + 15, tabTableGrid, GridUnitType.Pixel);
                }
                tabTableGrid.Children.Add(TableHelper.CreateTextBlock(itemColumn.Name, 0, idx - 1, 1, 1, HorizontalAlignment.Center, tabHaedBackground: TableHelper.TabHaedBackground));
                idx++;
            }
            if (detailTable != null)
            {
                // After the header loop, idx - 1 equals TabColumns.Count. This extra 190-pixel
                // column with a blank header therefore sits to the right of the last table column
                // and holds the row action buttons. It is added only when at least one row
                // IsCanEdit.
                if (detailTable.Any(x => x.IsCanEdit))
                {
                    TableHelper.InitColumns(1, 190, tabTableGrid, GridUnitType.Pixel);
                    Border border = TableHelper.CreateTextBlock("", 0, idx - 1, 1, 1, tabHaedBackground: TableHelper.TabHaedBackground);
                    tabTableGrid.Children.Add(border);
                }
            }

            #endregion

            #region 插入表格数据
            if (detailTable != null)
            {
                int index = 1;
                // Maps the column header names used in TabColumns to the TechReviewArticles
                // property each cell binds to. In top-level rows, a TabColumn whose Name is not a
                // key here gets no cell.
                Dictionary<string, string> lstColumn = new Dictionary<string, string>
                {
                    {"序号", "Name"},
                    {"领域", "Title"},
                    {"次领域", "TotalMaxScore"},
                    {"考评类别", "FileNode"},
                    {"考评标准", "INode"},
                    {"量化指标", "ICriterion"},
                    {"佐证资料", "IWeight"},
                    {"单位", "IUnit"},
                    {"总得分", "FileNodeNew"}
                };

                // Holds the column names that an editable row which was not custom-added may still
                // edit; the read-only test further down uses it.
                List<string> cenColumnList = new List<string> { "量化指标" };

                // When any row is named ExistItem, every 添加子项 button is created with false as its
                // fourth argument instead of true.
                bool isExist = detailTable.Any(x => x.Name == "ExistItem");
                foreach (TechReviewArticles itemRow in detailTable)
                {
                    // idx restarts at 0 for each grid row. In top-level rows it advances only for
                    // mapped columns, so an unmapped TabColumn shifts the cells after it one
                    // column to the left.
                    idx = 0;
                    int maxLength = 0;
                    string childHeader = string.Empty;
                    int mergeRow = 1, mergeColumn = 1;

                    // iRow also counts child rows, so this test holds only while iRow is still
                    // within the number of top-level rows. Past that point, both spans keep their
                    // default of 1.
                    if (iRow <= detailTable.Count)
                    {
                        //合并行，合并列
                        if (detailTable.Any(x => x.Title == itemRow.Title && int.Parse(x.Idx) < int.Parse(itemRow.Idx)))
                        {
                            // A row whose Title already appears on a row with a smaller Idx gets
                            // -1, meaning its merged cells are covered by that earlier row. The
                            // first row of a Title gets 1 plus the number of later rows sharing
                            // it. Example: Idx 1, 2 and 3 titled A, A and B give 2, -1 and 1.
                            // Every Idx must parse as an integer.
                            mergeRow = -1;
                        }
                        else
                        {
                            mergeRow = detailTable.Count(x => x.Title == itemRow.Title && int.Parse(x.Idx) > int.Parse(itemRow.Idx)) + 1;
                        }

                        if (detailTable.Any(x => x.Title == itemRow.Title && x.TotalMinScore == itemRow.TotalMinScore && x.TotalMaxScore == itemRow.TotalMaxScore && int.Parse(x.Idx) < int.Parse(itemRow.Idx)))
                        {
                            // mergeColumn applies the same rule to rows that share Title,
                            // TotalMinScore and TotalMaxScore together. A 次领域 group therefore only
                            // ever includes rows of a single Title.
                            mergeColumn = -1;
                        }
                        else
                        {
                            mergeColumn = detailTable.Count(x => x.Title == itemRow.Title && x.TotalMinScore == itemRow.TotalMinScore && x.TotalMaxScore == itemRow.TotalMaxScore && int.Parse(x.Idx) > int.Parse(itemRow.Idx)) + 1;
                        }
                    }
                    // 单项条文自定义工作单元格数据
                    foreach (var itemColumn in table.TabColumns)
                    {
                        if (lstColumn.ContainsKey(itemColumn.Name))
                        {
                            // The ValidateInfo with the column's Id decides what kind of cell is
                            // built. Every mapped non-identity column needs one, because its Type
                            // is read directly.
                            ValidateInfo validateInfo = prjinfo.ValidateList.FirstOrDefault(a => a.Id == itemColumn.Id);
                            if (itemColumn.Identity)
                            {
                                // The sequence number is drawn once per Title group, on the
                                // group's first row, with the group size as its row span. index
                                // therefore counts groups rather than rows.
                                if (mergeRow > 0)
                                {
                                    tabTableGrid.Children.Add(TableHelper.CreateTextBlock((index++).ToString(), iRow, idx,
                                        0.5, 0.5, HorizontalAlignment.Center,
                                        rowSpan: mergeRow));
                                }
                            }
                            else if (string.IsNullOrEmpty(validateInfo.Type) || validateInfo.Type == SelectionStatus.TEXT)
                            {
                                int columnSpan = 1;
                                // The header name is taken by position from the map. It equals
                                // itemColumn.Name only when the mapped TabColumns appear in the
                                // same order as the map's entries.
                                string text = lstColumn.Keys.ToArray()[idx];
                                childHeader = validateInfo.InputValid;
                                maxLength = Helper.ToInt(validateInfo.MaxLength);
                                HorizontalAlignment horizontalAlignment = HorizontalAlignment.Center;
                                // 序号, 领域 and 总得分 use the Title group span, and 次领域 uses the
                                // Title-and-score span. 量化指标 and 考评标准 always get 1 with left
                                // alignment, and other names keep 1 and center alignment. A span
                                // of -1 means no cell is added below.
                                switch (text)
                                {
                                    case "序号":
                                    case "领域":
                                    case "总得分":
                                        columnSpan = mergeRow;

                                        break;
                                    case "次领域":
                                        columnSpan = mergeColumn;

                                        break;
                                    case "量化指标":
                                    case "考评标准":
                                        columnSpan = 1;
                                        horizontalAlignment = HorizontalAlignment.Left;

                                        break;
                                    default:

                                        break;
                                }

                                // The cell is editable only when the row IsCanEdit and either the
                                // row was custom-added or the column is 量化指标 on a row whose Name
                                // is not empty. Every other case builds a disabled box.
                                if (!itemRow.IsCanEdit || (!itemRow.IsCustomAdd && (!cenColumnList.Contains(text) || ((ReviewArticles)itemRow).Name == "")))
                                {
                                    if (columnSpan > 0)
                                    {
                                        tabTableGrid.Children.Add(TableHelper.CreateTextBox(itemRow, lstColumn[itemColumn.Name], iRow, idx, maxLength: maxLength,
                                        childHeader, 0.5, 0.5, columnSpan, 1, IsEnabled: false, width: Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)),
                                        horizontalAlignment: horizontalAlignment));
                                    }
                                }
                                else
                                {
                                    if (columnSpan > 0)
                                    {
                                        Border border = TableHelper.CreateTextBox(itemRow, lstColumn[itemColumn.Name],
                                            iRow, idx, maxLength: maxLength,
                                            childHeader, 0.5, 0.5, columnSpan, 1, IsEnabled: true,
                                            width: Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)),
                                            horizontalAlignment: HorizontalAlignment.Left);
                                        tabTableGrid.Children.Add(border);

                                        // The Tag records the row, the whole collection, the bound
                                        // property name and that property's value at build time.
                                        // The LostFocus handler compares the text against that
                                        // stored value.
                                        FieldTextBox txt = border.Child as FieldTextBox;
                                        txt.Tag = new RowEditData<TechReviewArticles>
                                        {
                                            CurrentRowData = itemRow,
                                            AllRowData = detailTable,
                                            CurrentCellName = lstColumn[itemColumn.Name],
                                            CurrentCellValue = itemRow.GetPropertyIncludePrivate<string>(lstColumn[itemColumn.Name])
                                        };

                                        if (txt != null)
                                        {
                                            txt.LostFocus += (o, e) =>
                                            {
                                                // Nothing happens while the box is not loaded, or
                                                // when the text still equals the value captured in
                                                // the Tag.
                                                if (txt.IsLoaded)
                                                {
                                                    RowEditData<TechReviewArticles> rowEditData =
                                                        txt.Tag as RowEditData<TechReviewArticles>;
                                                    if (rowEditData != null && rowEditData.CurrentCellValue.ToSafeString() != txt.Text)
                                                    {
                                                        // The box's binding updates only its own row, so the
                                                        // other rows of its merged group are rewritten here
                                                        // wherever they hold the old value, which keeps them
                                                        // equal and merged on the next build. Example: if
                                                        // rows 2 and 3 share Title A and row 2's Title is
                                                        // changed to B, row 3's Title also becomes B.
                                                        if (rowEditData.CurrentCellName == "Title")
                                                        {
                                                            foreach (var t in rowEditData.AllRowData.Where(x => x.Title == rowEditData.CurrentCellValue.ToSafeString() && x.Idx != rowEditData.CurrentRowData.Idx))
                                                            {
                                                                t.Title = txt.Text;
                                                            }
                                                        }
                                                        else if (rowEditData.CurrentCellName == "TotalMinScore")
                                                        {
                                                            foreach (var x in rowEditData.AllRowData.Where(x => x.Title == rowEditData.CurrentRowData.Title && x.TotalMinScore == rowEditData.CurrentCellValue.ToSafeString() && x.Idx != rowEditData.CurrentRowData.Idx))
                                                            {
                                                                x.TotalMinScore = txt.Text;
                                                            }
                                                        }
                                                        else if (rowEditData.CurrentCellName == "TotalMaxScore")
                                                        {
                                                            // Rows are matched on the current row's Title as
                                                            // read when focus is lost, plus the old value, so
                                                            // only rows in the same Title group change.
                                                            foreach (var x in rowEditData.AllRowData.Where(x => x.Title == rowEditData.CurrentRowData.Title && x.TotalMaxScore == rowEditData.CurrentCellValue.ToSafeString() && x.Idx != rowEditData.CurrentRowData.Idx))
                                                            {
                                                                x.TotalMaxScore = txt.Text;
                                                            }
                                                        }
                                                        else if (rowEditData.CurrentCellName == "FileNodeNew")
                                                        {
                                                            foreach (var x in rowEditData.AllRowData.Where(x => x.Title == rowEditData.CurrentRowData.Title && x.FileNodeNew == rowEditData.CurrentCellValue.ToSafeString() && x.Idx != rowEditData.CurrentRowData.Idx))
                                                            {
                                                                x.FileNodeNew = txt.Text;
                                                            }
                                                        }
                                                    }
                                                }
                                            };
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // In top-level rows, columns whose ValidateInfo has any other Type
                                // get an empty text block.
                                tabTableGrid.Children.Add(TableHelper.CreateTextBlock("", iRow, idx,
                                    0.5, 0.5, HorizontalAlignment.Center));
                            }
                            idx++;
                        }
                    }
                    // 添加删除子项
                    if (itemRow.IsCanEdit)
                    {
                        // Editable rows get a bordered panel in the action column at idx, just
                        // after the last mapped column. Only a row named 插入子项 gets the 添加子项
                        // button; other editable rows get an empty panel.
                        Border border = new Border()
                        {
                            BorderBrush = new SolidColorBrush(Colors.Gray),
                            BorderThickness = new Thickness(0, 0, 0.5, 0.5)
                        };
                        StackPanel panel = new StackPanel();
                        if (itemRow.Name == "插入子项")
                        {
                            Button btn;
                            // The two branches differ only in the fourth CreateButton argument,
                            // which follows isExist.
                            if (isExist)
                            {

                                btn = TableHelper.CreateButton("添加子项", 180, "AddChildRow", false, HorizontalAlignment.Left);
                                btn.Height = 40;
                            }
                            else
                            {
                                btn = TableHelper.CreateButton("添加子项", 180, "AddChildRow", true, HorizontalAlignment.Left);
                                btn.Height = 40;

                            }
                            panel.Children.Add(btn);
                            border.Padding = new Thickness(10);
                        }
                        panel.HorizontalAlignment = HorizontalAlignment.Center;
                        panel.VerticalAlignment = VerticalAlignment.Center;

                        border.Child = panel;
                        Grid.SetRow(border, iRow);
                        Grid.SetRowSpan(border, 1);
                        Grid.SetColumn(border, idx);
                        Grid.SetColumnSpan(border, 1);
                        tabTableGrid.Children.Add(border);

                    }
                    else
                        tabTableGrid.Children.Add(TableHelper.CreateTextBlock("", iRow, idx,
                            0.5, 0.5,
                            HorizontalAlignment.Center));
                    // iRow moves past the parent row before its children are drawn, so each child
                    // takes the row directly below its parent or the previous child.
                    iRow++;
                    if (itemRow.Children != null)
                    {

                        if (itemRow.Children.Count != 0)
                        {
                            // Only children that are not hidden and have a non-empty Name are
                            // drawn here.
                            foreach (TechReviewArticles childItem in itemRow.Children.Where(x => x.IsHide == false && !string.IsNullOrEmpty(x.Name)))
                            {
                                idx = 0;

                                // The <NewLine> marker is replaced on the model itself, so the
                                // changed Name remains after the grid is built.
                                childItem.Name = childItem.Name.Replace("<NewLine>", Environment.NewLine);
                                // Unlike the top-level loop, this one visits every TabColumn. Each
                                // non-identity text or read-only column read through lstColumn
                                // therefore needs an entry in the map.
                                foreach (var itemColumn in table.TabColumns)
                                {
                                    ValidateInfo validateInfo = prjinfo.ValidateList.FirstOrDefault(a => a.Id == itemColumn.Id);
                                    // maxLength changes only when the column's ValidateInfo sets
                                    // MaxLength; otherwise the value from before is used.
                                    if (validateInfo != null && !string.IsNullOrEmpty(validateInfo.MaxLength))
                                    {
                                        maxLength = Convert.ToInt32(validateInfo.MaxLength);
                                    }
                                    // Child rows need a ValidateInfo for every column, because
                                    // InputValid is read directly.
                                    childHeader = validateInfo.InputValid;
                                    if (itemColumn.Identity)
                                    {
                                        // In child rows, the identity column binds to the child's
                                        // Idx instead of showing a generated sequence number.
                                        Border itemTexBox1 = TableHelper.CreateTextBox(childItem,
                                          "Idx", iRow, idx, maxLength, childHeader);
                                        tabTableGrid.Children.Add(itemTexBox1);
                                    }
                                    else
                                    {
                                        if (string.IsNullOrEmpty(validateInfo.Type) || validateInfo.Type == SelectionStatus.TEXT)
                                        {
                                            // With no CommandName, a plain bound box is used. With
                                            // a CommandName, a FieldTextBox built with that name,
                                            // the child's ShowIdx and gridTb's DataContext is
                                            // placed in its own gray border. In both cases the box
                                            // is enabled only when the parent row IsCanEdit.
                                            if (string.IsNullOrEmpty(validateInfo.CommandName))
                                            {
                                                Border itemTextBox = TableHelper.CreateTextBox(childItem,
                                                  lstColumn[itemColumn.Name], iRow, idx, maxLength, childHeader,
                                                  IsEnabled: itemRow.IsCanEdit, width: 0);
                                                tabTableGrid.Children.Add(itemTextBox);
                                            }
                                            else
                                            {
                                                FieldTextBox itemTextBox = TableHelper.CreateTextBox(childItem,
                                                    lstColumn[itemColumn.Name], maxLength, childHeader, validateInfo.CommandName, childItem.ShowIdx, gridTb.DataContext, IsEnabled: itemRow.IsCanEdit, width: Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)));
                                                Border border = new Border()
                                                {
                                                    BorderBrush = new SolidColorBrush(Colors.Gray),
                                                    BorderThickness = new Thickness(0, 0, 1, 1),
                                                    Child = itemTextBox
                                                };
                                                Grid.SetRow(border, iRow);
                                                Grid.SetRowSpan(border, 1);
                                                Grid.SetColumn(border, idx);
                                                Grid.SetColumnSpan(border, 1);
                                                tabTableGrid.Children.Add(border);
                                            }
                                        }
                                        else if (validateInfo.Type == "Select")
                                        {
                                            // A child whose Type is empty or TEXT offers only its
                                            // MaxAndMinScore, and only when that is set. Any other
                                            // Type takes every OptionList value from the first
                                            // SelectList entry of that Type, and such an entry
                                            // must exist.
                                            IList<string> stTexts = new List<string>();
                                            if (string.IsNullOrEmpty(childItem.Type) || childItem.Type == SelectionStatus.TEXT)
                                            {
                                                if (!string.IsNullOrEmpty(childItem.MaxAndMinScore))
                                                {
                                                    stTexts.Add(childItem.MaxAndMinScore);
                                                }

                                            }
                                            else
                                            {
                                                foreach (var optionItem in prjinfo.SelectList.Where(v => v.Type == childItem.Type).FirstOrDefault().OptionList)
                                                {
                                                    stTexts.Add(optionItem.Value);
                                                }
                                            }
                                            if (stTexts.Count > 0)
                                            {
                                                // A single option gives a combo box bound to IEntry
                                                // with no command. Several options get a leading
                                                // empty entry if one is missing, plus the
                                                // ShowItemsChanged command with the child's ShowIdx.
                                                // Both start from MaxAndMinScore, or from the
                                                // column's DefaultData when that is empty. With no
                                                // options, no cell is added.
                                                if (stTexts.Count == 1)
                                                {
                                                    tabTableGrid.Children.Add(TableHelper.CreateComboBox(childItem,
                                                       "IEntry", iRow, idx, stTexts, validateInfo.ComboxCanEditable,
                                                       string.IsNullOrEmpty(childItem.MaxAndMinScore) ? itemColumn.DefaultData : childItem.MaxAndMinScore,
                                                       0, null, null, null, true, true, false));
                                                }
                                                else
                                                {
                                                    if (!stTexts.Contains(""))
                                                    {
                                                        stTexts.Insert(0, "");
                                                    }
                                                    tabTableGrid.Children.Add(TableHelper.CreateComboBox(childItem,
                                                      "IEntry", iRow, idx, stTexts, validateInfo.ComboxCanEditable,
                                                      string.IsNullOrEmpty(childItem.MaxAndMinScore) ? itemColumn.DefaultData : childItem.MaxAndMinScore,
                                                      0, "ShowItemsChanged", childItem.ShowIdx, gridTb.DataContext, true, true, true));
                                                }
                                            }
                                        }
                                        //其他  只读
                                        else if (childItem.IsCanEdit == false)
                                        {
                                            // Other column types on a child that is not editable
                                            // show a text box, whose enabled state still follows
                                            // the parent row's IsCanEdit.
                                            tabTableGrid.Children.Add(TableHelper.CreateTextBox(childItem,
                                                lstColumn[itemColumn.Name], iRow, idx, maxLength, childHeader, IsEnabled: itemRow.IsCanEdit, width: Convert.ToDouble(Helper.ToDecimal(itemColumn.Width))));
                                        }
                                        else
                                        {
                                            // Editable children get a combo box bound to
                                            // FileNodeNew. Its options come from the SelectList
                                            // entry matching the column's Type, with an empty
                                            // option placed first.
                                            IList<string> stTexts = new List<string>();
                                            foreach (var optionItem in prjinfo.SelectList.Where(v => v.Type == validateInfo.Type).FirstOrDefault().OptionList)
                                            {
                                                stTexts.Add(optionItem.Value);
                                            }
                                            if (stTexts.Count > 0)
                                            {

                                                if (!stTexts.Contains(""))
                                                {
                                                    stTexts.Insert(0, "");
                                                }
                                                tabTableGrid.Children.Add(TableHelper.CreateComboBox(childItem,
                                                   "FileNodeNew", iRow, idx, stTexts, validateInfo.ComboxCanEditable,
                                                   string.IsNullOrEmpty(childItem.FileNodeNew) ? itemColumn.DefaultData : childItem.FileNodeNew,
                                                   0, null, null, null, true, true, true));
                                            }
                                        }
                                    }
                                    // Resetting here stops one column's length limit and header
                                    // from carrying over to the next column.
                                    maxLength = 0; childHeader = null;
                                    idx++;
                                }
                                // The column after the last TabColumn holds a 删除 button for
                                // editable children, carrying deleteProjectSpecialized and the
                                // child's ShowIdx. Children that are not editable get an empty
                                // block there.
                                if (childItem.IsCanEdit)
                                {
                                    var deleteButt = TableHelper.CreateButton("删除", iRow, idx,
                                          1, 1, 60, deleteProjectSpecialized, childItem.ShowIdx, HorizontalAlignment.Center);

                                    tabTableGrid.Children.Add(deleteButt);
                                }
                                else
                                {
                                    tabTableGrid.Children.Add(TableHelper.CreateTextBlock("", iRow, idx,
                                        1, 1,
                                        HorizontalAlignment.Center));
                                }

                                iRow++;
                            }
                        }
                    }
                }
            }
            // The built table goes inside the top-aligned border, which becomes gridTb's only
            // child before EndInit closes the batch started by BeginInit.
            gridTbBorder.Child = tabTableGrid;
            gridTb.Children.Add(gridTbBorder);
            gridTb.EndInit();
            #endregion


        }
		#endregion
	}

}
