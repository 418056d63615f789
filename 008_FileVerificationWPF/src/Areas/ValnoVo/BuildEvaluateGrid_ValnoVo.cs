/*
 * Renders an evaluation table into a WPF Grid from a project's column layout and a collection of
 * review rows. BuildDetailEvaluateGrid picks the builder: projects whose "gxsjd" entry is "初步设计"
 * get the custom table below, and all others go to the base class builder with the same
 * routed-event names. The custom builder clears the target grid and writes a header row. For each
 * parent row it writes merged score cells and an action cell, then one row per visible, named
 * child with text boxes, combo boxes and a delete button. Editable parent cells hold the whole row
 * collection in their Tag, so an edit on LostFocus can rewrite matching fields in sibling rows.
 */
using FileVerification.Common;
using FileVerification.WPF.ViewModel;
using FileVerification.WPFBase.Core;
using FileVerification.WPFBase.CustomControls;
using Xceed.Wpf.Toolkit;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Xml.Linq;
using FileVerification.Model;

namespace FileVerification.WPF.Areas.ValnoVo
{
    /// <summary>
    /// Overrides the detail-grid step of BuildEvaluateBuss; besides building the table, the only
    /// state it sets is the inherited ViewModel.
    /// </summary>
    public class BuildEvaluateGrid_ValnoVo : BuildEvaluateBuss
    {
        /// <summary>
        /// Stores the view model first, then chooses the builder. A project-number entry with
        /// WordFieldName "gxsjd" and Value "初步设计" selects CreateValnoVoDetailTable, and anything
        /// else selects base.CreateDetailTable. Both receive the same four ConstData.Table.ValnoVo
        /// names.
        /// </summary>
        public override void BuildDetailEvaluateGrid(DetailEvaluateViewModel detailVm, XElement detailEvaElement, ProjectEditInfo prjInfo, ThreadSafeObservableCollection<TechReviewArticles> detailTable, Grid GridTb, string tabId = "")
        {
            ViewModel = detailVm;
            if (prjInfo.AllProjectNumberList.Any(x => x.WordFieldName == "gxsjd" && x.Value == "初步设计"))
            {
                CreateValnoVoDetailTable(detailEvaElement, prjInfo, GridTb,
                 ConstData.Table.ValnoVo.table.AddProject,
                 ConstData.Table.ValnoVo.table.DeleteProject,
                 ConstData.Table.ValnoVo.table.AddChildProject,
                 ConstData.Table.ValnoVo.table.ReviewGridRouteEvent
                  , detailTable);
            }
            else
            {
                base.CreateDetailTable(GridTb, detailEvaElement, prjInfo,
                ConstData.Table.ValnoVo.table.AddProject,
                 ConstData.Table.ValnoVo.table.DeleteProject,
                 ConstData.Table.ValnoVo.table.AddChildProject,
                 ConstData.Table.ValnoVo.table.ReviewGridRouteEvent
                  , detailTable);
            }



        }
        /// <summary>
        /// 创建表格
        /// </summary>
        /// <param name="gridTb"></param>
        public void CreateValnoVoDetailTable(XElement detailEvaElement, ProjectEditInfo prjinfo, Grid gridTb, string addProjectSpecialized = null, string deleteProjectSpecialized = null, string AddChildProjectSpecialized = null,
                        string routedEventHandler = null, ThreadSafeObservableCollection<TechReviewArticles> detailTable = null)
        {
            // Nothing is built without rows or a target grid, and in that case the grid keeps
            // whatever it showed before.
            if (detailTable == null || gridTb == null)
            {
                return;
            }
            // BeginInit batches the rebuild, so every exit after this point must reach EndInit;
            // that is why the missing-layout branch below calls it before returning.
            gridTb.BeginInit();
            // Clearing the children and both definition collections lets the same grid be rebuilt
            // repeatedly without stacking old cells or rows.
            gridTb.Children.Clear();
            gridTb.RowDefinitions.Clear();
            gridTb.ColumnDefinitions.Clear();

            Border border = new Border();
            border.VerticalAlignment = VerticalAlignment.Top;
            // The layout is the AllProjectTableList entry whose Pid equals the evaluation
            // element's id attribute; its TabColumns drive the header and both cell loops.
            var projectTableInfo = prjinfo.AllProjectTableList.FirstOrDefault(p => p.Pid == detailEvaElement.Attribute("id").Value);
            // With no matching layout the grid is left cleared and empty.
            if (projectTableInfo == null)
            {
                gridTb.EndInit();
                return;
            }
            Grid grid = new Grid();
            //初始行列
            int i = 1;//列
            // nRowLength is the grid row the next data row goes into. Row 0 is the header, so data
            // starts at 1, and it advances once per parent row and once per drawn child row.
            int nRowLength = 1;
            int totalRowCount = 0;
            if (detailTable != null)
            {
                foreach (var d in detailTable)
                {
                    // Each parent needs one row plus one per child that is not hidden. For
                    // example, a parent with three children, one of them hidden, needs 1 + 2 = 3
                    // rows, and a parent whose Children is null needs 1.
                    totalRowCount += d.Children == null ? 1 : d.Children.Count(x => !x.IsHide) + 1;
                }
            }

            TableHelper.InitRowsAuto(1, 30, grid);
            // nRowLength is still 1 here, so the count passed equals totalRowCount: one row for
            // every parent and visible child after the header row.
            TableHelper.InitRows(nRowLength - 1 + (detailTable == null ? 0 : totalRowCount), grid);
            // Header cells go in row 0, column i - 1. Since i starts at 1, after the loop i - 1
            // equals the number of table columns, which is the index of the optional action
            // column.
            foreach (var item in projectTableInfo.TabColumns)
            {
                // Columns without a Width size to their content. A Width must parse as a number
                // and becomes a fixed pixel column 15 wider than declared, e.g. "120" gives 135.
                if (string.IsNullOrEmpty(item.Width))
                {
                    TableHelper.InitColumns(1, 50, grid, GridUnitType.Auto);
                }
                else
                {
                    TableHelper.InitColumns(1, Convert.ToDouble(item.Width) + 15, grid, GridUnitType.Pixel);
                }

                grid.Children.Add(TableHelper.CreateTextBlock(item.Name, 0, i - 1, 1, 1, HorizontalAlignment.Center, 1, 1,
                     TableHelper.TabHaedBackground));
                i++;
            }

            //增加项目列
            if (detailTable != null)
            {
                // The 190-pixel action column and its blank header exist only if at least one
                // parent row is editable; add and delete buttons below are placed in it.
                if (detailTable.Any(x => x.IsCanEdit))
                {
                    TableHelper.InitColumns(1, 190, grid, GridUnitType.Pixel);
                    Border addProjectButtonBorder = TableHelper.CreateTextBlock("", 0, i - 1, 1, 1, HorizontalAlignment.Center, 1, 1,
                        TableHelper.TabHaedBackground);
                    grid.Children.Add(addProjectButtonBorder);
                }
            }

            {
                //使用Grid 循环读取规则行列数据 赋值行列数据
                if (detailTable != null)
                {
                    // childItemIndex numbers title groups, not rows: it advances only when a
                    // group's merged index cell is written.
                    int childItemIndex = 1;// 引用序号
                    // Maps a table column Name to the row property name passed to TableHelper as
                    // the bound field. Parent rows skip columns whose Name is not a key, but the
                    // child loop indexes this dictionary for text-box columns, so those column
                    // names must be keys there.
                    var minMaxScoreDict = new Dictionary<string, string>
                {
                    { "minscore", "zdf" },
                    {"maxscore","zgf" },
                    {"totalMinScore","gxtf" },
                    {"totalMaxScore","gxgf" },
                    {"groupindex","pdyj" },
                    {"ruleidx","zc" },
                    {"moduleidx","gmc" },
                    {"onebelongruleidx","yficontent" },
                    {"twobelongruleidx","eficontent" }
                };
                    // On parent rows that were not custom-added, ruleidx is the only column that
                    // can be editable; see the editability test below.
                    var minMaxViewList = new List<string>() { "ruleidx" };
                    // True when any parent row is named "文字规定"; it chooses the caption of that
                    // row's add button.
                    bool isCanAddProjectBtn = detailTable.Any(x => x.Name == "文字规定");
                    foreach (var itemRow in detailTable)
                    {
                        // i restarts at 0 for each parent row and counts only columns whose Name
                        // is a dictionary key. Parent cells therefore line up with the header only
                        // when every table column is a key.
                        i = 0;
                        //定义最大的数据总长度
                        int nShowLength = 0;
                        string validateInfo = string.Empty;
                        int rowSpan = 1;
                        int colSpan = 1;
                        // Spans are computed only while nRowLength has not passed the number of
                        // parent rows. Once child rows push it past that count, later parents keep
                        // spans of 1.
                        if (nRowLength <= detailTable.Count)
                        {
                            // Rows sharing a Title form a vertical group led by the smallest Idx.
                            // The leader gets the group size, and the others get -1, meaning their
                            // merged cells are skipped. For example, Idx 1, 2 and 3 with title A
                            // give 3, -1 and -1. Idx must parse with int.Parse.
                            if (detailTable.Any(x => x.Title == itemRow.Title && int.Parse(x.Idx) < int.Parse(itemRow.Idx)))
                            {
                                rowSpan = -1;
                            }
                            else
                            {
                                rowSpan = detailTable.Count(x => x.Title == itemRow.Title && int.Parse(x.Idx) > int.Parse(itemRow.Idx)) + 1;
                            }
                            // Uses the same grouping, narrowed to rows that also share
                            // TotalMinScore and TotalMaxScore. The result spans the totalMinScore
                            // cell and is passed in the same argument position as rowSpan.
                            if (detailTable.Any(x => x.Title == itemRow.Title && x.TotalMinScore == itemRow.TotalMinScore &&
                            x.TotalMaxScore == itemRow.TotalMaxScore && int.Parse(x.Idx) < int.Parse(itemRow.Idx)))
                            {
                                colSpan = -1;
                            }
                            else
                            {
                                colSpan = detailTable.Count(x => x.Title == itemRow.Title && x.TotalMinScore == itemRow.TotalMinScore &&
                                x.TotalMaxScore == itemRow.TotalMaxScore && int.Parse(x.Idx) > int.Parse(itemRow.Idx)) + 1;
                            }
                        }

                        foreach (var itemColumn in projectTableInfo.TabColumns)
                        {
                            // Only dictionary columns produce a parent cell, and i advances only
                            // inside this branch.
                            if (minMaxScoreDict.ContainsKey(itemColumn.Name))
                            {
                                var validateInfo1 = prjinfo.ValidateList.FirstOrDefault(a => a.Id == itemColumn.Id);
                                if (itemColumn.Identity)
                                {
                                    // The identity column shows the group number once, on the
                                    // leader, spanning rowSpan rows; followers add nothing because
                                    // the leader's cell covers them.
                                    if (rowSpan > 0)
                                    {
                                        grid.Children.Add(TableHelper.CreateTextBlock((childItemIndex++).ToString(),
                                               nRowLength, i, 0.5, 0.5, HorizontalAlignment.Center, rowSpan, 1));
                                    }
                                }
                                else if (string.IsNullOrEmpty(validateInfo1.Type) || validateInfo1.Type == "文本框")
                                {
                                    int iSpan;
                                    // cName is the dictionary key at position i, not
                                    // itemColumn.Name, so span and alignment follow column
                                    // position. It matches the column only when table columns are
                                    // ordered like the dictionary entries, and i must stay below
                                    // its nine entries.
                                    var cName = minMaxScoreDict.ToArray()[i].Key;
                                    validateInfo = validateInfo1.InputValid;
                                    nShowLength = Helper.ToInt(validateInfo1.MaxLength);
                                    HorizontalAlignment hal = HorizontalAlignment.Center;
                                    // minscore, maxscore and twobelongruleidx merge across the
                                    // whole title group, and totalMinScore across the narrower
                                    // score group. ruleidx and groupindex are single left-aligned
                                    // cells, and the rest are single centered cells.
                                    if (cName == "minscore" || cName == "maxscore" || cName == "twobelongruleidx")
                                    {
                                        iSpan = rowSpan;
                                        hal = HorizontalAlignment.Center;
                                    }
                                    else if (cName == "totalMinScore")
                                    {
                                        iSpan = colSpan;
                                        hal = HorizontalAlignment.Center;
                                    }
                                    else if (cName == "ruleidx" || cName == "groupindex")
                                    {
                                        iSpan = 1;
                                        hal = HorizontalAlignment.Left;
                                    }
                                    else
                                    {
                                        iSpan = 1;
                                        hal = HorizontalAlignment.Center;
                                    }

                                    // A cell is editable only when the row IsCanEdit and either
                                    // the row was custom-added, or the column is ruleidx on a row
                                    // not named "文字规定". Every other cell gets the variant built
                                    // with false in the edit argument.
                                    if (!itemRow.IsCanEdit || (!itemRow.IsCustomAdd && (!minMaxViewList.Contains(cName) || ((ReviewArticles)itemRow).Name == "文字规定")))
                                    {
                                        // Cells covered by a leader's span (iSpan of -1) are
                                        // skipped in both branches.
                                        if (iSpan > 0)
                                        {
                                            grid.Children.Add
                                      (TableHelper.CreateTextBox(itemRow, minMaxScoreDict[itemColumn.Name], nRowLength, i, nShowLength, validateInfo, 0.5, 0.5, iSpan, 1
                                      , false, null, Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)), true, hal));
                                        }
                                    }
                                    else
                                    {
                                        if (iSpan > 0)
                                        {
                                            // Editable cells are always left-aligned, whatever hal
                                            // was chosen above.
                                            var bordDesc = TableHelper.CreateTextBox(itemRow, minMaxScoreDict[itemColumn.Name], nRowLength, i, nShowLength, validateInfo, 0.5, 0.5, iSpan, 1
                                       , true, null, Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)), true, HorizontalAlignment.Left);
                                            grid.Children.Add(bordDesc);
                                            // The Tag holds the row, the full row collection, the
                                            // bound property name and that property's value at
                                            // build time. LostFocus compares the box text against
                                            // this snapshot to detect an edit.
                                            var ctTextbox = bordDesc.Child as FieldTextBox;
                                            //文字变更时批量更新同名项
                                            ctTextbox.Tag = new RowEditData<TechReviewArticles>
                                            {
                                                CurrentRowData = itemRow,
                                                AllRowData = detailTable,
                                                CurrentCellName = minMaxScoreDict[itemColumn.Name],
                                                CurrentCellValue = itemRow.GetPropertyIncludePrivate<string>(minMaxScoreDict[itemColumn.Name])
                                            };
                                            if (ctTextbox != null)
                                            {
                                                // Nothing happens unless the box is loaded and its
                                                // text differs from the snapshot. A changed value is
                                                // then copied into other rows that held the old
                                                // value; the current row itself is excluded by its
                                                // Idx.
                                                ctTextbox.LostFocus += (o, e) =>
                                                {
                                                    if (ctTextbox.IsLoaded)
                                                    {
                                                        if (ctTextbox.Tag is RowEditData<TechReviewArticles> rowEditData && rowEditData.CurrentCellValue.ToSafeString() != ctTextbox.Text)
                                                        {
                                                            // Editing a zgf cell renames the Title of every
                                                            // other row whose Title equals the old cell value.
                                                            // For example, changing "A" to "B" moves those rows
                                                            // into title group B.
                                                            if (rowEditData.CurrentCellName == "zgf")
                                                                foreach (var rule in rowEditData.AllRowData.Where(x => x.Title == rowEditData.CurrentCellValue.ToSafeString() && x.Idx != rowEditData.CurrentRowData.Idx))
                                                                {
                                                                    rule.Title = ctTextbox.Text;
                                                                }
                                                            else if (rowEditData.CurrentCellName == "minscore")
                                                                foreach (var rule in rowEditData.AllRowData.Where(x => x.Title == rowEditData.CurrentRowData.Title && x.TotalMinScore == rowEditData.CurrentCellValue.ToSafeString() && x.Idx != rowEditData.CurrentRowData.Idx))
                                                                {
                                                                    rule.TotalMinScore = ctTextbox.Text;
                                                                }
                                                            else if (rowEditData.CurrentCellName == "gxtf")
                                                                foreach (var rule in rowEditData.AllRowData.Where(x => x.Title == rowEditData.CurrentRowData.Title && x.TotalMaxScore == rowEditData.CurrentCellValue.ToSafeString() && x.Idx != rowEditData.CurrentRowData.Idx))
                                                                {
                                                                    // A gxtf edit rewrites TotalMaxScore in rows with
                                                                    // the same Title whose TotalMaxScore equals the old
                                                                    // cell value.
                                                                    rule.TotalMaxScore = ctTextbox.Text;
                                                                }
                                                            else if (rowEditData.CurrentCellName == "eficontent")
                                                                foreach (var rule in rowEditData.AllRowData.Where(x => x.Title == rowEditData.CurrentRowData.Title && x.FileNodeNew == rowEditData.CurrentCellValue.ToSafeString() && x.Idx != rowEditData.CurrentRowData.Idx))
                                                                {
                                                                    // An eficontent edit rewrites FileNodeNew in rows
                                                                    // with the same Title that held the old value.
                                                                    rule.FileNodeNew = ctTextbox.Text;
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
                                    // Columns whose validation Type is neither empty nor "文本框" get
                                    // a blank single cell on parent rows.
                                    grid.Children.Add(TableHelper.CreateTextBlock("", nRowLength, i, 0.5, 0.5, HorizontalAlignment.Center, 1, 1));
                                }

                                i++;
                            }
                        }


                        var commonAddProParams = new Dictionary<string, string>();
                        commonAddProParams.Add("projectTableInfo", projectTableInfo.Id);

                        // Editable parent rows get a bordered panel in the action column. Only the
                        // row named "文字规定" gets an add button, wired to addProjectSpecialized with
                        // a 10-pixel padding; other editable rows get an empty panel.
                        if (itemRow.IsCanEdit)
                        {
                            Border addB = new Border()
                            {
                                BorderBrush = new SolidColorBrush(Colors.Gray),
                                BorderThickness = new Thickness(0, 0, 0.5, 0.5)
                            };
                            StackPanel stackPanel1 = new StackPanel();

                            if (itemRow.Name == "文字规定")
                            {
                                if (isCanAddProjectBtn)
                                {
                                    var addprojet1 = TableHelper.CreateButton("增加规范条款", 180, addProjectSpecialized, false, HorizontalAlignment.Left);
                                    addprojet1.Height = 40;
                                    stackPanel1.Children.Add(addprojet1);
                                }
                                else
                                {
                                    var addprojet1 = TableHelper.CreateButton("增加综合项目", 180, addProjectSpecialized, true, HorizontalAlignment.Left);
                                    addprojet1.Height = 40;
                                    stackPanel1.Children.Add(addprojet1);
                                }
                                addB.Padding = new Thickness(10);
                            }


                            stackPanel1.HorizontalAlignment = HorizontalAlignment.Center;
                            stackPanel1.VerticalAlignment = VerticalAlignment.Center;
                            addB.Child = stackPanel1;
                            //添加/删除项目按钮的行列
                            Grid.SetRow(addB, nRowLength);
                            Grid.SetRowSpan(addB, 1);
                            Grid.SetColumn(addB, i);
                            Grid.SetColumnSpan(addB, 1);
                            grid.Children.Add(addB);

                        }
                        else
                        {
                            // A non-editable row gets a blank cell in the action column instead.
                            grid.Children.Add(TableHelper.CreateTextBlock("", nRowLength, i, 0.5, 0.5, HorizontalAlignment.Center, 1, 1));
                        }
                        // Advances past the parent row so that its children are written beneath
                        // it.
                        nRowLength++;
                        if (itemRow.Children != null && itemRow.Children.Count > 0)
                        {
                            foreach (var childItem in itemRow.Children)
                            {
                                // Hidden children get no row, which matches the row count made for
                                // the grid's definitions.
                                if (childItem.IsHide)
                                {
                                    continue;
                                }
                                //编辑项目子项行 --批量创建行--///
                                if (!string.IsNullOrEmpty(childItem.Name))
                                {
                                    i = 0;
                                    // The verbatim literal is the two characters backslash and n.
                                    // Replacing them with real line breaks changes the child's
                                    // Name in the data itself, so a later rebuild finds nothing
                                    // left to replace.
                                    childItem.Name = childItem.Name.Replace(@"\n", Environment.NewLine);
                                    // Child rows walk every table column, so unlike parent rows, i
                                    // advances for each column.
                                    foreach (var itemColumn in projectTableInfo.TabColumns)
                                    {
                                        var validateAllInfo1 = prjinfo.ValidateList.FirstOrDefault(a => a.Id == itemColumn.Id);
                                        // nShowLength takes MaxLength only when one is set. Both
                                        // it and validateInfo are reset after each column, so a
                                        // value never carries into the next column.
                                        if (validateAllInfo1 != null && !string.IsNullOrEmpty(validateAllInfo1.MaxLength))
                                        {
                                            nShowLength = Convert.ToInt32(validateAllInfo1.MaxLength);
                                        }
                                        validateInfo = validateAllInfo1?.InputValid;
                                        if (itemColumn.Identity)
                                        {
                                            // The identity cell shows the child's zc value as a
                                            // non-editable, left-aligned box.
                                            var bordIndex = TableHelper.CreateTextBox(childItem, "zc", nRowLength, i, nShowLength, validateInfo, 1, 1, 1, 1,
                                                false, null, 0, true, HorizontalAlignment.Left);
                                            grid.Children.Add(bordIndex);
                                        }
                                        else if (validateAllInfo1 == null || string.IsNullOrEmpty(validateAllInfo1.Type) || validateAllInfo1.Type == "文本框")
                                        {
                                            // A CommandName selects the TableHelper overload that
                                            // binds the command to the child's ShowIdx and the
                                            // grid's DataContext. That overload returns a bare
                                            // FieldTextBox, so it is wrapped in a 1-pixel
                                            // bottom-right border and positioned by hand;
                                            // editability comes from the parent row.
                                            if (!string.IsNullOrEmpty(validateAllInfo1?.CommandName))
                                            {
                                                FieldTextBox validateTextBox = TableHelper.CreateTextBox(childItem, minMaxScoreDict[itemColumn.Name],
                                                  nShowLength, validateInfo, validateAllInfo1.CommandName, childItem.ShowIdx, gridTb.DataContext,
                                                    itemRow.IsCanEdit, Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)));
                                                Border border1 = new Border()
                                                {
                                                    BorderBrush = new SolidColorBrush(Colors.Gray),
                                                    BorderThickness = new Thickness(0, 0, 1, 1),
                                                    Child = validateTextBox
                                                };
                                                Grid.SetRow(border1, nRowLength);
                                                Grid.SetRowSpan(border1, 1);
                                                Grid.SetColumn(border1, i);
                                                Grid.SetColumnSpan(border1, 1);
                                                grid.Children.Add(border1);
                                            }
                                            else
                                            {
                                                // Without a command, the positioned overload is used
                                                // with width 0. Editability again follows the parent
                                                // row, not the child.
                                                grid.Children.Add(TableHelper.CreateTextBox(childItem, minMaxScoreDict[itemColumn.Name],
                                                   nRowLength, i, nShowLength, validateInfo, 1, 1, 1, 1, itemRow.IsCanEdit,
                                                    width: 0, 
                                                    horizontalAlignment: HorizontalAlignment.Left));
                                            }
                                        }
                                        else if (validateAllInfo1.Type == "文本选择框")
                                        {
                                            var optionList = new List<string>();
                                            // Options come from the child's own MaxAndMinScore
                                            // when its Type is empty or "文本框". Otherwise they come
                                            // from the first SelectList entry with the child's
                                            // Type.
                                            if (string.IsNullOrEmpty(childItem.Type) || childItem.Type == "文本框")
                                            {
                                                if (!string.IsNullOrEmpty(childItem.MaxAndMinScore))
                                                {
                                                    optionList.Add(childItem.MaxAndMinScore);
                                                }
                                            }
                                            else
                                            {
                                                var validateList = prjinfo.SelectList.Where(v => v.Type == childItem.Type).FirstOrDefault();
                                                foreach (var optionItem in validateList.OptionList)
                                                {
                                                    optionList.Add(optionItem.Value);
                                                }
                                            }


                                            // When there are no options, no cell is added for this
                                            // column.
                                            if (optionList.Count > 0)
                                            {
                                                if (optionList.Count == 1)
                                                {
                                                    // A single option gives a plain combo bound to zdw
                                                    // with no command. Its value is MaxAndMinScore or,
                                                    // when that is empty, the column's DefaultData.
                                                    grid.Children.Add(TableHelper.CreateComboBox(childItem, "zdw", nRowLength, i, optionList,
                                                        validateAllInfo1.ComboxCanEditable,
                                                        string.IsNullOrEmpty(childItem.MaxAndMinScore) ? itemColumn.DefaultData : childItem.MaxAndMinScore, 0,
                                                        null, null, null, true, true, false));
                                                }
                                                else
                                                {
                                                    // With several options a blank entry is put first,
                                                    // and the combo also carries the gmc command with
                                                    // the child's ShowIdx and the DataContext.
                                                    if (!optionList.Contains(""))
                                                    {
                                                        optionList.Insert(0, "");
                                                    }
                                                    grid.Children.Add(TableHelper.CreateComboBox(childItem, "zdw", nRowLength, i, optionList, validateAllInfo1.ComboxCanEditable,
                                                        string.IsNullOrEmpty(childItem.MaxAndMinScore) ? itemColumn.DefaultData : childItem.MaxAndMinScore, 0,
                                                        "gmc", childItem.ShowIdx, gridTb.DataContext, true, true, true));
                                                }

                                            }
                                        }
                                        else
                                        {
                                            // Other selection types become combos only for
                                            // editable children. Options come from the SelectList
                                            // entry matching the column's validation Type, with a
                                            // blank entry first. The combo is bound to eficontent
                                            // and preselected from FileNodeNew or DefaultData.
                                            if (childItem.IsCanEdit)
                                            {
                                                var optionList = new List<string>();
                                                foreach (var optionItem in prjinfo.SelectList.Where(v => v.Type == validateAllInfo1.Type).FirstOrDefault().OptionList)
                                                {
                                                    optionList.Add(optionItem.Value);
                                                }
                                                if (optionList.Count > 0)
                                                {
                                                    if (!optionList.Contains(""))
                                                    {
                                                        optionList.Insert(0, "");
                                                    }
                                                    grid.Children.Add(TableHelper.CreateComboBox(childItem, "eficontent", nRowLength, i, optionList, validateAllInfo1.ComboxCanEditable
                                                        , string.IsNullOrEmpty(childItem.FileNodeNew) ? itemColumn.DefaultData : childItem.FileNodeNew, 0,
                                                        null, null, null, true, true, true));
                                                }
                                            }
                                            else
                                            {
                                                // Non-editable children show the mapped property as
                                                // a text box instead of a combo.
                                                grid.Children.Add(TableHelper.CreateTextBox(childItem, minMaxScoreDict[itemColumn.Name], nRowLength, i, nShowLength, validateInfo,
                                                    1, 1, 1, 1, itemRow.IsCanEdit, width: Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)), 
                                                    horizontalAlignment: HorizontalAlignment.Left));
                                            }


                                        }
                                        nShowLength = 0;
                                        validateInfo = null;
                                        i++;
                                    }

                                    // Editable children get a 60-pixel delete button in the action
                                    // column, carrying the child's ShowIdx and
                                    // deleteProjectSpecialized; other children get a blank cell.
                                    if (childItem.IsCanEdit)
                                    {
                                        //删除项目
                                        grid.Children.Add(TableHelper.CreateButton("", nRowLength, i, 1, 1, 60, deleteProjectSpecialized, ((ReviewArticles)childItem).ShowIdx, HorizontalAlignment.Center));
                                    }
                                    else
                                    {
                                        grid.Children.Add(TableHelper.CreateTextBlock("", nRowLength, i, 1, 1, HorizontalAlignment.Center, 1, 1));
                                    }
                                    // Each drawn child uses one grid row.
                                    nRowLength++;
                                }
                            }
                        }


                    }
                }
                // The finished grid is wrapped in the top-aligned border and added to the cleared
                // target, and EndInit closes the BeginInit from the start.
                border.Child = grid;
                gridTb.Children.Add(border);
                gridTb.EndInit();
            }

        }
    }
}
