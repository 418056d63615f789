/*
 * Builds WPF Grid tables for evaluation review views from a table definition, validation rules and
 * a list of review articles. The caller passes an XElement whose pid attribute selects a
 * ProjectTable from ProjectEditInfo.AllProjectTableList. Its TabColumns give the header row and
 * column layout, ValidateList entries matched by column Id choose the control for each cell, and
 * SelectList supplies combo box options. CreateDetailTable rebuilds a target grid around a nested
 * grid from AddGrid, which shows each article followed by its visible child rows.
 * CreateRalvaDexSwbDetailTable fills the target grid directly with one row per article and merges
 * the number cells of articles that share a Title. Both clear the target first, bracket the
 * rebuild with BeginInit and EndInit, and take their cell controls from TableHelper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows;
using FileVerification.Model;
using FileVerification.WPF.ViewModel;
using FileVerification.Common;
using FileVerification.WPFBase.Core;

namespace FileVerification.WPF.Areas
{
    
    /// <summary>
    /// Builders that write straight into the Grid they are given; apart from ViewModel and the
    /// static SubmitFlags, no state is kept between calls.
    /// </summary>
    public class BuildEvaluateBuss
    {
        /// <summary>
        /// The attribute of an evaluation config element that names its project table (read with this
        /// name by the data service's reader and the region grids).
        /// </summary>
        public const string xmlAttrTableId = "tableId";
        public object ViewModel { get; set; }
        /// <summary>
        /// Static, so one dictionary is shared by every instance in the process.
        /// </summary>
        private static Dictionary<String, bool> SubmitFlags = new Dictionary<String, bool>();
        /// <summary>
        /// 构建详细要素
        /// </summary>
        /// <param name="detailVm"></param>
        /// <param name="xml"></param>
        /// <param name="prjInfo"></param>
        /// <param name="GridTb"></param>
        public virtual void BuildDetailEvaluateGrid(DetailEvaluateViewModel detailVm, XElement detailEvaElement, ProjectEditInfo prjInfo, FileVerification.Common.ThreadSafeObservableCollection<TechReviewArticles> detailTable, Grid GridTb, string tabId = "")
        {
            // Hands fixed command names to CreateDetailTable for the add, delete and add-child
            // buttons and the routed handler, so callers of this override cannot choose their own.
            CreateDetailTable(GridTb, detailEvaElement, prjInfo, "AddRow", "DeleteRow", "AddChildRow", "ExcuteHandle", detailTable);
        }

        /// <summary>
        /// 构建详细要素(试委办)
        /// </summary>
        /// <param name="detailVm"></param>
        /// <param name="xml"></param>
        /// <param name="prjInfo"></param>
        /// <param name="GridTb"></param>
        public virtual void BuildDetailEvaluateSwbGrid(DetailEvaluateViewModel detailVm, XElement detailEvaElement, ProjectEditInfo prjInfo, FileVerification.Common.ThreadSafeObservableCollection<TechReviewArticles> detailTable, Grid GridTb, string tabId = "")
        {
            // Builds exactly the same nested grid as BuildDetailEvaluateGrid, going through
            // CreateDetailTable rather than CreateRalvaDexSwbDetailTable.
            CreateDetailTable(GridTb, detailEvaElement, prjInfo, "AddRow", "DeleteRow", "AddChildRow", "ExcuteHandle", detailTable);
        }

        /// <summary>
        /// 构建初步审查要素
        /// </summary>
        /// <param name="detailVm"></param>
        /// <param name="primaryEvaElement"></param>
        /// <param name="prjInfo"></param>
        /// <param name="GridTb"></param>
        public virtual void BuildPrimaryEvaluateGrid(PrimaryEvaluateTableViewModel detailVm, XElement primaryEvaElement, ProjectEditInfo prjInfo, FileVerification.Common.ThreadSafeObservableCollection<PrimaryEvaluateInfo> detailTable, Grid GridTb, string tabId = "")
        {
        }

        /// <summary>
        /// 构建初步审查要素（试委办）
        /// </summary>
        /// <param name="detailVm"></param>
        /// <param name="primaryEvaElement"></param>
        /// <param name="prjInfo"></param>
        /// <param name="GridTb"></param>
        public virtual void BuildPrimaryEvaluateSwbGrid(PrimaryEvaluateTableViewModel detailVm, XElement primaryEvaElement, ProjectEditInfo prjInfo, FileVerification.Common.ThreadSafeObservableCollection<PrimaryEvaluateInfo> detailTable, Grid GridTb, string tabId = "")
        {
        }

        /// <summary>
        /// 构建详细（电信）
        /// </summary>
        /// <param name="detailVm"></param>
        /// <param name="xml"></param>
        /// <param name="prjInfo"></param>
        /// <param name="GridTb"></param>
        public void CreateDetailTable(Grid gridTb, XElement detailEvaElement, ProjectEditInfo prjInfo, string AddProjectSpecialized = null, string DeleteProjectSpecialized = null, string AddChildProjectSpecialized = null, string routedEventHandler = null, FileVerification.Common.ThreadSafeObservableCollection<TechReviewArticles> detailTable = null)
        {

            
            // With either argument null the method returns before clearing, so whatever the grid
            // already shows stays on screen.
            if (detailTable == null || gridTb == null)
            {
                return;
            }
            // BeginInit is matched by EndInit on both exit paths below; the old children, rows and
            // columns are all removed so the new table is not laid over the previous one.
            gridTb.BeginInit();
            gridTb.Children.Clear();
            gridTb.RowDefinitions.Clear();
            gridTb.ColumnDefinitions.Clear();
            // Top alignment lets the border take the table's own height instead of stretching to
            // fill gridTb.
            var borderMain = new Border();
            borderMain.VerticalAlignment = VerticalAlignment.Top;
            // AddGrid returns null when no table definition matches the element's pid; the grid is
            // then left cleared and initialization is ended.
            Grid grid = AddGrid(gridTb.DataContext, detailEvaElement, prjInfo, AddProjectSpecialized, DeleteProjectSpecialized, AddChildProjectSpecialized, routedEventHandler, detailTable);
            if (grid == null)
            {
                gridTb.EndInit();
                return;
            }
            // The whole table sits in a single cell of gridTb, since gridTb is left with no row or
            // column definitions.
            borderMain.Child = grid;
            gridTb.Children.Add(borderMain);
            gridTb.EndInit();
        }

        /// <summary>
        /// 构建详细表格（含子项）
        /// </summary>
        private Grid AddGrid(object dataContext, XElement detailEvaElement, ProjectEditInfo prjInfo, string addProjectSpecialized, string deleteProjectSpecialized, string addChildProjectSpecialized, string routedEventHandler, FileVerification.Common.ThreadSafeObservableCollection<TechReviewArticles> detailTable = null)
        {
            // The pid attribute of the config element is the key into AllProjectTableList; the
            // first table with an equal Pid wins if several match.
            ProjectTable detailProjectTable = prjInfo.AllProjectTableList.FirstOrDefault(p => p.Pid == detailEvaElement.Attribute("pid").Value);
            if (detailProjectTable == null)
            {
                return null;
            }

            Grid grid = new Grid();
            // column counts from 1 for the header pass (cells go at column - 1), row starts at 1
            // because grid row 0 is the header.
            int column = 1;
            int row = 1;
            int rowCount = 0;
            if (detailTable != null)
            {
                foreach (TechReviewArticles item in detailTable)
                {
                    // Each article takes one row plus one per child that is not hidden, matching
                    // the rows drawn below; for example an article without children and one with
                    // three children, one hidden, give 1 + 3 = 4 rows.
                    rowCount += item.Children != null ? item.Children.Count(d => !d.IsHide) + 1 : 1;
                }
            }

            //设置行
            TableHelper.InitRows(1, 30d, grid);
            // After the 30-pixel header row this adds exactly rowCount data rows, since row - 1 is
            // 0 here.
            TableHelper.InitRows(row - 1 + (detailTable == null ? 0 : rowCount), grid);

            //列
            foreach (var itemColumn in detailProjectTable.TabColumns)
            {
                // A column without a width shares the leftover space as one star unit; a given
                // width gets 15 pixels of padding, so "100" becomes a 115-pixel column.
                if (string.IsNullOrEmpty(itemColumn.Width))
                {
                    TableHelper.InitColumns(1, 1d, grid, GridUnitType.Star);
                }
                else
                {
                    TableHelper.InitColumns(1, Convert.ToDouble(itemColumn.Width) + 15d, grid, GridUnitType.Pixel);
                }
                grid.Children.Add(TableHelper.CreateTextBlock(itemColumn.Name, 0, column - 1, 1, 1, HorizontalAlignment.Center, tabHaedBackground: TableHelper.TabHaedBackground));
                column++;
            }

            if (detailTable != null)
            {
                // The extra 150-pixel operations column and its blank header exist only when at
                // least one top-level article can be edited; after the header loop column - 1
                // equals TabColumns.Count, the index of this new column.
                if (detailTable.Any(x => x.IsCanEdit))
                {
                    TableHelper.InitColumns(1, 150d, grid, GridUnitType.Pixel);
                    var border = TableHelper.CreateTextBlock("", 0, column - 1, 1, 1, HorizontalAlignment.Center, tabHaedBackground: TableHelper.TabHaedBackground);
                    grid.Children.Add(border);
                }
            }

            if (detailTable != null)
            {
                //内容行
                foreach (TechReviewArticles itemRow in detailTable)
                {
                    // Maps a column name to the TechReviewArticles property its text box binds to;
                    // every text column must be named with one of these keys, as the indexer
                    // throws KeyNotFoundException for any other name.
                    Dictionary<string, string> dicColsProperty = new Dictionary<string, string>()
                    {
                        {"IndicatorName","Indicator" },
                        {"Basis","ProjectFlag" },
                        {"ResultReason","TexThawData" },
                        {"Remarks","Remark" },
                        {"ScoreStandard","MaxAndMinScore" },
                        {"ReviewResult","FileNodeNew" }
                    };
                    // Cell columns are zero-based from here on; maxLength stays 0 and inputValid
                    // stays empty for the whole parent row, since only the child loop reads the
                    // validation limits.
                    column = 0;
                    int maxLength = 0;
                    string inputValid = string.Empty;

                    foreach (var itemColumn in detailProjectTable.TabColumns)
                    {
                        var validateInfo = prjInfo.ValidateList.FirstOrDefault(a => a.Id == itemColumn.Id);
                        if (itemColumn.Identity)
                        {
                            // The identity column always shows Indicator read-only, whatever the
                            // validation type.
                            grid.Children.Add(TableHelper.CreateTextBox(itemRow, "Indicator", row, column, maxLength, inputValid, 1, 1, 1, 1, false, null, 100, true, HorizontalAlignment.Left));
                        }
                        else if (string.IsNullOrEmpty(validateInfo.Type) || validateInfo.Type == "et_common_text")
                        {
                            // A row that cannot be edited passes its own IsCanEdit (false) so
                            // every text cell is read-only; in an editable row only the Basis
                            // column gets an editable box.
                            if (!itemRow.IsCanEdit)
                            {
                                grid.Children.Add(TableHelper.CreateTextBox(itemRow, dicColsProperty[itemColumn.Name], row, column, maxLength, inputValid, 1, 1, 1, 1, itemRow.IsCanEdit, null, Convert.ToDouble(itemColumn.Width.ToDecimal()), true, HorizontalAlignment.Left));
                            }
                            else
                            {
                                bool isEditable = false;
                                if (itemColumn.Name == "Basis")
                                {
                                    isEditable = true;
                                }
                                grid.Children.Add(TableHelper.CreateTextBox(itemRow, dicColsProperty[itemColumn.Name], row, column, maxLength, inputValid, 1, 1, 1, 1, isEditable, null, Convert.ToDouble(itemColumn.Width.ToDecimal()), true, HorizontalAlignment.Left));
                            }
                        }
                        else
                        {
                            // Parent rows show a blank cell for every non-text validation type;
                            // combo boxes appear only on child rows.
                            grid.Children.Add(TableHelper.CreateTextBlock("", row, column, 1, 1, HorizontalAlignment.Center, 1, 1, null));
                        }
                        column++;
                    }

                    var routedEvents = new Dictionary<string, string>();
                    routedEvents.Add("routedEventHandler", detailProjectTable.Id);
                    //其他操作列
                    if (itemRow.IsCanEdit)
                    {
                        // Right and bottom borders only, so adjacent cells share one grid line;
                        // the panel holds the add-child and delete buttons, both given the row's
                        // ShowIdx as their parameter.
                        var bder = new Border() { BorderBrush = new SolidColorBrush(Colors.Gray), BorderThickness = new Thickness(0, 0, 1, 1) };
                        var sp = new StackPanel();
                        var btn = TableHelper.CreateButton("ApplyMaterialViewModel.AddChildProjectSpecialized", 70, addChildProjectSpecialized, itemRow.ShowIdx, HorizontalAlignment.Center);
                        btn.Margin = new Thickness(0, 0, 10, 0);
                        sp.Children.Add(btn);
                        btn = TableHelper.CreateButton("ReviewMissionBookProjectSpecializedViewModel.DeleteReviewZbRow", 40, deleteProjectSpecialized, itemRow.ShowIdx, HorizontalAlignment.Center);
                        sp.Children.Add(btn);
                        sp.Orientation = Orientation.Horizontal;
                        sp.HorizontalAlignment = HorizontalAlignment.Center;
                        sp.VerticalAlignment = VerticalAlignment.Center;
                        bder.Child = sp;
                        Grid.SetRow(bder, row);
                        Grid.SetRowSpan(bder, 1);
                        Grid.SetColumn(bder, column);
                        Grid.SetColumnSpan(bder, 1);
                        grid.Children.Add(bder);
                    }
                    else
                    {
                        grid.Children.Add(TableHelper.CreateTextBlock("", row, column, 1, 1, HorizontalAlignment.Center, 1, 1, null));
                    }
                    // Advances past the parent row so its visible children follow directly beneath
                    // it.
                    row++;

                    //子项行
                    if (itemRow.Children != null && itemRow.Children.Count != 0)
                    {
                        foreach (TechReviewArticles childItem in itemRow.Children)
                        {
                            // Hidden children are skipped here and were left out of rowCount, so
                            // the row indexes stay in step with the row definitions.
                            if (childItem.IsHide)
                                continue;

                            column = 0;
                            // Turns the two-character sequence backslash-n stored in the name into
                            // real line breaks; the article itself is changed, not just its
                            // display.
                            childItem.Name = childItem.Name.Replace("\\n", Environment.NewLine);
                            foreach (var itemColumn in detailProjectTable.TabColumns)
                            {
                                //获取maxLength属性
                                var validateInfo = prjInfo.ValidateList.FirstOrDefault(a => a.Id == itemColumn.Id);
                                // A MaxLength that is not a valid integer makes Convert.ToInt32
                                // throw; an empty one leaves maxLength at 0.
                                if (validateInfo != null && !string.IsNullOrEmpty(validateInfo.MaxLength))
                                {
                                    maxLength = Convert.ToInt32(validateInfo.MaxLength);
                                }
                                inputValid = validateInfo != null ? validateInfo.InputValid : null;

                                //标识列
                                if (itemColumn.Identity)
                                {
                                    var idBorder = TableHelper.CreateTextBox(childItem, "Indicator", row, column, maxLength, inputValid, 1, 1, 1, 1, false, null, 0, true, HorizontalAlignment.Left);
                                    grid.Children.Add(idBorder);
                                }
                                //文本框填写问题
                                else if (string.IsNullOrEmpty(validateInfo.Type) || validateInfo.Type == "et_common_text")
                                {
                                    // A column with a CommandName uses the command-bound text box
                                    // overload, given the child's ShowIdx and the outer grid's
                                    // DataContext, and is wrapped in a border placed by hand
                                    // because that overload takes no position.
                                    if (!string.IsNullOrEmpty(validateInfo.CommandName))
                                    {
                                        var textBox = TableHelper.CreateTextBox(childItem, dicColsProperty[itemColumn.Name], maxLength, inputValid, validateInfo.CommandName, childItem.ShowIdx, dataContext, itemRow.IsCanEdit, Convert.ToDouble(itemColumn.Width.ToDecimal()));
                                        var textBorder = new Border() { BorderBrush = new SolidColorBrush(Colors.Gray), BorderThickness = new Thickness(0, 0, 1, 1) };
                                        textBorder.Child = textBox;
                                        Grid.SetRow(textBorder, row);
                                        Grid.SetRowSpan(textBorder, 1);
                                        Grid.SetColumn(textBorder, column);
                                        Grid.SetColumnSpan(textBorder, 1);
                                        grid.Children.Add(textBorder);
                                    }
                                    else
                                    {
                                        // Editability of child text cells follows the parent row's
                                        // IsCanEdit, not the child's own flag.
                                        grid.Children.Add(TableHelper.CreateTextBox(childItem, dicColsProperty[itemColumn.Name], row, column, maxLength, inputValid, 1, 1, 1, 1, itemRow.IsCanEdit, null, 0, true, HorizontalAlignment.Left));
                                    }
                                }
                                //等级评分标准
                                else if (validateInfo.Type == "et_grade_score_standard")
                                {
                                    // Score options: a plain-text child offers only its current
                                    // MaxAndMinScore (if any), while a typed child offers every
                                    // option of the SelectList entry with the same Type.
                                    IList<string> collection = new List<string>();
                                    if (string.IsNullOrEmpty(childItem.Type) || childItem.Type == "et_common_text")
                                    {
                                        if (!string.IsNullOrEmpty(childItem.MaxAndMinScore))
                                        {
                                            collection.Add(childItem.MaxAndMinScore);
                                        }
                                    }
                                    else
                                    {
                                        foreach (var selectItem in prjInfo.SelectList.Where(v => v.Type == childItem.Type).FirstOrDefault().OptionList)
                                        {
                                            collection.Add(selectItem.Value);
                                        }
                                    }

                                    // With no options no control is added and the cell stays
                                    // empty; a single option gets a combo box without a blank
                                    // entry or command, while two or more get a leading blank
                                    // entry and the child's ShowIdx and DataContext.
                                    if (collection.Count > 0)
                                    {
                                        if (collection.Count == 1)
                                        {
                                            // The shown value is the child's MaxAndMinScore, or
                                            // the column's DefaultData when that is empty.
                                            grid.Children.Add(TableHelper.CreateComboBox(childItem, "MaxAndMinScore", row, column, collection, validateInfo.ComboxCanEditable, string.IsNullOrEmpty(childItem.MaxAndMinScore) ? (object)itemColumn.DefaultData : childItem.MaxAndMinScore, 0, null, null, null, true, true, false));
                                        }
                                        else
                                        {
                                            // The blank entry is added only once, so a list that
                                            // already holds "" is left as it is.
                                            if (!collection.Contains(""))
                                            {
                                                collection.Insert(0, "");
                                            }
                                            grid.Children.Add(TableHelper.CreateComboBox(childItem, "MaxAndMinScore", row, column, collection, validateInfo.ComboxCanEditable, string.IsNullOrEmpty(childItem.MaxAndMinScore) ? (object)itemColumn.DefaultData : childItem.MaxAndMinScore, 0, "", childItem.ShowIdx, dataContext, true, true, true));
                                        }
                                    }
                                }
                                //不可编辑
                                else if (!childItem.IsCanEdit)
                                {
                                    // A read-only child still passes the parent's IsCanEdit, so
                                    // its editability comes from the parent row.
                                    grid.Children.Add(TableHelper.CreateTextBox(childItem, dicColsProperty[itemColumn.Name], row, column, maxLength, inputValid, 1, 1, 1, 1, itemRow.IsCanEdit, null, Convert.ToDouble(itemColumn.Width.ToDecimal()), true, HorizontalAlignment.Left));
                                }
                                else
                                {
                                    //可编辑判断所有回显模式
                                    IList<string> comboxCollections = new List<string>();
                                    // Editable children of any other validation type pick the
                                    // FileNodeNew result from the SelectList options whose Type
                                    // equals the validation type, with a blank first entry; an
                                    // empty list leaves the cell empty.
                                    foreach (var option in prjInfo.SelectList.Where(v => v.Type == validateInfo.Type).FirstOrDefault().OptionList)
                                    {
                                        comboxCollections.Add(option.Value);
                                    }

                                    if (comboxCollections.Count > 0)
                                    {
                                        if (!comboxCollections.Contains(""))
                                        {
                                            comboxCollections.Insert(0, "");
                                        }
                                        grid.Children.Add(TableHelper.CreateComboBox(childItem, "FileNodeNew", row, column, comboxCollections, validateInfo.ComboxCanEditable, string.IsNullOrEmpty(childItem.FileNodeNew) ? (object)itemColumn.DefaultData : childItem.FileNodeNew, 0, null, null, null, true, true, true));
                                    }
                                }
                                // Resetting per column keeps one column's length limit and input
                                // rule from carrying over to the next.
                                maxLength = 0;
                                inputValid = null;
                                column++;
                            }

                            //其他操作列 按钮
                            if (childItem.IsCanEdit)
                            {
                                // Child rows get only a delete button, placed in the operations
                                // column through the positioned CreateButton overload.
                                grid.Children.Add(TableHelper.CreateButton("ReviewMissionBookProjectSpecializedViewModel.DeleteReviewZbRow", row, column, 1, 1, 60, deleteProjectSpecialized, childItem.ShowIdx, HorizontalAlignment.Center, 1, 1, null, null));
                            }
                            else
                            {
                                grid.Children.Add(TableHelper.CreateTextBlock("", row, column, 1, 1, HorizontalAlignment.Center, 1, 1, null));
                            }
                            row++;
                        }
                    }
                }
            }
            // The grid is returned unattached; CreateDetailTable places it inside gridTb.
            return grid;
        }

        /// <summary>
        /// 构建详细（试委办）
        /// </summary>
        /// <param name="detailVm"></param>
        /// <param name="xml"></param>
        /// <param name="prjInfo"></param>
        /// <param name="GridTb"></param>
        public void CreateRalvaDexSwbDetailTable(Grid gridTb, XElement detailEvaElement, ProjectEditInfo prjInfo, string addProjectSpecialized = null, string deleteProjectSpecialized = null, string AddChildProjectSpecialized = null, string routedEventHandler = null, FileVerification.Common.ThreadSafeObservableCollection<TechReviewArticles> detailTable = null)
        {
            // Null arguments return before anything is cleared, leaving the current content in
            // place.
            if (detailTable == null || gridTb == null)
            {
                return;
            }
           

            gridTb.BeginInit();
            gridTb.Children.Clear();
            gridTb.RowDefinitions.Clear();
            gridTb.ColumnDefinitions.Clear();
            // Returning here leaves the grid cleared, with initialization ended.
            ProjectTable detailProjectTable = prjInfo.AllProjectTableList.FirstOrDefault(p => p.Pid == detailEvaElement.Attribute("pid").Value);
            if (detailProjectTable == null)
            {
                gridTb.EndInit();
                return;
            }

            int column = 1;
            int row = 1;
            // Only top-level articles become rows here; children are not drawn, so the grid gets
            // one data row per article.
            int specialRow = detailTable.Count;

            //设置行
            TableHelper.InitRows(1, 30, gridTb);

            TableHelper.InitRows(row - 1 + specialRow, gridTb);

            Dictionary<string, string> dicColsProperty = new Dictionary<string, string>()
            {
                {"IndicatorName","Indicator" },
                {"SelectSubmissionMaterials","ProjectFlag"}
            };

            // The columns are fitted to a 780-pixel budget: widthTotal sums every width placed so
            // far, counting 50 for each auto-sized column.
            double width = 780;
            double widthTotal = 0;
            foreach (var itemColumn in detailProjectTable.TabColumns)
            {
                double tmpWidth = 50;
                if (string.IsNullOrEmpty(itemColumn.Width))
                {
                    TableHelper.InitColumns(1, tmpWidth, gridTb, GridUnitType.Auto);
                }
                else
                {
                   

                    tmpWidth = Convert.ToDouble(itemColumn.Width) + 15;

                    // Only the last column is adjusted: if its padded width differs from the space
                    // left by more than 50, it takes the remainder. For widths "100", "200", "300"
                    // the first two take 115 and 215, 450 is left, and since 315 is 135 away the
                    // last column becomes 450.
                    if (column == detailProjectTable.TabColumns.Count)
                    {
                        var lastTabColumnWidth = width - widthTotal;
                        tmpWidth = Math.Abs(tmpWidth - lastTabColumnWidth) > 50 ? lastTabColumnWidth : tmpWidth;
                        // The adjusted width is written back into the shared column definition, so
                        // later builds and the text boxes below read the new value.
                        itemColumn.Width = tmpWidth.ToString();
                    }
                    TableHelper.InitColumns(1, tmpWidth, gridTb, GridUnitType.Pixel);
                }

                gridTb.Children.Add(TableHelper.CreateTextBlock(itemColumn.Name, 0, column - 1, 1, 1, HorizontalAlignment.Center, tabHaedBackground: TableHelper.TabHaedBackground));
                column++;
                widthTotal += tmpWidth;
            }


            if (detailTable != null)
            {
                if (detailTable.Any(x => x.IsCanEdit))
                {
                    // The operations column here is 100 pixels and, as in AddGrid, only exists
                    // when some article can be edited.
                    TableHelper.InitColumns(1, 100, gridTb, GridUnitType.Pixel);
                    var border = TableHelper.CreateTextBlock("", 0, column - 1, 1, 1, HorizontalAlignment.Center, tabHaedBackground: TableHelper.TabHaedBackground);
                    gridTb.Children.Add(border);
                }
            }


            // Running display number for the identity column; it advances once per title group,
            // not once per row.
            int number = 1;
            foreach (TechReviewArticles itemRow in detailTable)
            {
                column = 0;
                int maxLength = 0;
                string inputValid = string.Empty;

                int rowSpan = 1;
                // row runs from 1 to detailTable.Count in this loop, so this branch is taken for
                // each article.
                if (row <= detailTable.Count)
                {
                    // Idx must parse as an integer. An article with an earlier same-Title article
                    // gets -1 and draws no number cell; the first of a group spans itself plus
                    // every later same-Title article. Titles A(1), A(2), B(3) give spans 2, -1 and
                    // 1.
                    if (detailTable.Any(x => x.Title == itemRow.Title && int.Parse(x.Idx) < int.Parse(itemRow.Idx)))
                        rowSpan = -1;
                    else
                        rowSpan = detailTable.Count(x => x.Title == itemRow.Title && int.Parse(x.Idx) > int.Parse(itemRow.Idx)) + 1;
                }

                foreach (var itemColumn in detailProjectTable.TabColumns)
                {
                    var validateInfo = prjInfo.ValidateList.FirstOrDefault(a => a.Id == itemColumn.Id);

                    if (itemColumn.Identity)
                    {
                        if (rowSpan > 0)
                        {
                            // The span reaches down the rows directly below, so merged cells line
                            // up only when articles with the same Title are listed consecutively
                            // in Idx order.
                            gridTb.Children.Add(TableHelper.CreateTextBlock(number++.ToString(), row, column, 0.5, 0.5, HorizontalAlignment.Center, rowSpan, 1));
                        }
                    }
                    else if (string.IsNullOrEmpty(validateInfo.Type) || validateInfo.Type == "et_common_text")
                    {
                        int spanRow = rowSpan;
                        var keys = dicColsProperty.Keys.ToArray();

                        // keys[column] indexes the two keys of dicColsProperty, so a text column
                        // at position 2 or later throws IndexOutOfRangeException.
                        var current = keys[column];
                        // spanRow is forced to 1, so text cells never span rows whatever rowSpan
                        // is; only the number cell is merged.
                        spanRow = 1;

                        if (spanRow > 0)
                        {
                            // Text cells here are always read-only and bound through the two-entry
                            // map, so each text column must be named IndicatorName or
                            // SelectSubmissionMaterials.
                            gridTb.Children.Add(TableHelper.CreateTextBox(itemRow, dicColsProperty[itemColumn.Name], row, column, maxLength, inputValid, 0.5, 0.5, spanRow, 1, false, null, Convert.ToDouble(itemColumn.Width.ToDecimal()), true, HorizontalAlignment.Left));
                        }

                    }
                    else
                    {
                        gridTb.Children.Add(TableHelper.CreateTextBlock("", row, column, 0.5, 0.5));
                    }
                    column++;
                }
                var routedEvents = new Dictionary<string, string>();
                routedEvents.Add("routedEventHandler", detailProjectTable.Id);
                //其他操作列
                if (itemRow.IsCanEdit)
                {
                    var bder = new Border() { BorderBrush = new SolidColorBrush(Colors.Gray), BorderThickness = new Thickness(0, 0, .5, .5) };
                    var sp = new StackPanel();
                    var btn = TableHelper.CreateButton("ReviewMissionBookProjectSpecializedViewModel.AddReviewZbRow", 40, addProjectSpecialized, itemRow.ShowIdx);
                    btn.Margin = new Thickness(0, 0, 10, 0);
                    // The add button is put in the panel only on the last article's row, since row
                    // equals detailTable.Count just there; every editable row gets a delete
                    // button.
                    if (row == detailTable.Count)
                    {
                        sp.Children.Add(btn);
                    }
                    btn = TableHelper.CreateButton("ReviewMissionBookProjectSpecializedViewModel.DeleteReviewZbRow", 40, deleteProjectSpecialized, itemRow.ShowIdx);
                    sp.Children.Add(btn);

                    sp.Orientation = Orientation.Horizontal;
                    sp.HorizontalAlignment = HorizontalAlignment.Center;
                    sp.VerticalAlignment = VerticalAlignment.Center;
                    bder.Child = sp;
                    Grid.SetRow(bder, row);
                    Grid.SetRowSpan(bder, 1);
                    Grid.SetColumn(bder, column);
                    Grid.SetColumnSpan(bder, 1);
                    gridTb.Children.Add(bder);
                }
                else
                {
                    gridTb.Children.Add(TableHelper.CreateTextBlock("", row, column, 0.5, 0.5, HorizontalAlignment.Center, 1, 1, null));
                }
                row++;
            }


            // EndInit closes the batch opened above, and UpdateLayout forces a layout pass so the
            // new rows and columns are measured straight away.
            gridTb.EndInit();
            gridTb.UpdateLayout();
        }
    }
}
