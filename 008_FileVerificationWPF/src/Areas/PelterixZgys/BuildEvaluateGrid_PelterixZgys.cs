/*
 * Builds the WPF grid for a detailed evaluation table, using either a custom layout or the
 * inherited one depending on a project number entry. The custom layout finds the table definition
 * by the element's Pid and sizes the grid from the count of rows and visible children. It then
 * writes a header row and walks each main row and its visible children, placing text blocks, text
 * boxes, combo boxes and buttons cell by cell. Main rows that share a title are merged vertically
 * through computed row spans. Editable text boxes push a changed value to the other rows of the
 * same group. The running indexes curCol and curRowIdx are the state every placement depends on,
 * so cells must be added in column order within each row.
 */
using FileVerification.Business;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.Common;
using FileVerification.WPF.ViewModel;
using FileVerification.WPFBase.Core;
using FileVerification.WPFBase.CustomControls;
using System;
using System.Linq;
using System.Xml.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Collections.Generic;

namespace FileVerification.WPF.Areas.PelterixZgys
{
    /// <summary>
    /// Evaluation grid builder that overrides the detail-table construction of BuildEvaluateBuss
    /// for this area and reuses its CreateDetailTable for the ordinary case.
    /// </summary>
    public class BuildEvaluateGrid_PelterixZgys : BuildEvaluateBuss
    {
        /// <summary>
        /// Stores the view model first. It takes the custom layout only when the project number
        /// list has an entry whose WordFieldName is "WJSCCS-174991" and whose Value is "一审";
        /// otherwise the base CreateDetailTable builds the grid. Both calls receive the same
        /// command names, though the two methods take the grid and the element in different
        /// argument orders.
        /// </summary>
        public override void BuildDetailEvaluateGrid(DetailEvaluateViewModel detailVm, XElement detailEvaElement, ProjectEditInfo prjInfo, ThreadSafeObservableCollection<TechReviewArticles> detailTable, System.Windows.Controls.Grid GridTb, string tabId = "")
        {
            this.ViewModel = detailVm;
            //22文件一审的一装信息汇总表
            if (prjInfo.AllProjectNumberList.Any(x => x.WordFieldName == "WJSCCS-174991" && x.Value == "一审"))
            {
                CreateYlZgysDetailTable(detailEvaElement, prjInfo, GridTb, "AddRow", "DeleteRow", "AddChildRow", "ExcuteHandle", detailTable);
            }
            else
            {
                CreateDetailTable(GridTb, detailEvaElement, prjInfo, "AddRow", "DeleteRow", "AddChildRow", "ExcuteHandle", detailTable);
            }          
        }

        /// <summary>
        /// Rebuilds gridTb from scratch for one table: the grid is cleared and filled inside
        /// BeginInit/EndInit, and a single Border holding an inner grid becomes its only child. The
        /// Pid attribute of detailEvaElement must be present. Every Idx in detailTable must parse
        /// as an integer, since the row-span calculations call int.Parse on it.
        /// </summary>
        public void CreateYlZgysDetailTable(XElement detailEvaElement, ProjectEditInfo prjinfo, Grid gridTb, string addProjectSpecialized = null, string deleteProjectSpecialized = null, string AddChildProjectSpecialized = null, string routedEventHandler = null, ThreadSafeObservableCollection<TechReviewArticles> detailTable = null)
        {

            // Without rows or a target grid nothing is drawn, and the grid keeps whatever content
            // it already had.
            if (detailTable == null || gridTb == null)
            {
                return;
            }      

            // Clearing rows, columns and children gives each call a fresh layout. BeginInit
            // batches the changes and must be paired with EndInit on every exit, which is why the
            // early return below also calls EndInit.
            gridTb.BeginInit();
            gridTb.Children.Clear();
            gridTb.RowDefinitions.Clear();
            gridTb.ColumnDefinitions.Clear();

            Border border = new Border();
            border.VerticalAlignment = VerticalAlignment.Top;
            // Matches the table definition by Pid; if no definition matches, the cleared grid
            // stays empty.
            var table = prjinfo.AllProjectTableList.FirstOrDefault(p => p.Pid == detailEvaElement.Attribute("Pid").Value);
            //没有专业信息，不用生成表格
            if (table == null)
            {
                gridTb.EndInit();
                return;
            }

            Grid tableGrid = new Grid();
            // curCol starts at 1 because the header loop places each title at curCol - 1 and then
            // increments. After that loop, curCol - 1 equals the number of table columns, which is
            // the index of the next free column.
            var curCol = 1;
            var curRowIdx = 1;
            var tabRows = 0;
            if (detailTable != null)
            {
                //主表格每张表有多少子表格
                foreach (var row in detailTable)
                {
                    // Each main row takes one grid row plus one per visible child. For example,
                    // one row without children and one row with three children, one of them
                    // hidden, give 1 + (2 + 1) = 4 data rows.
                    tabRows += row.Children != null ? (row.Children.Count(d => !d.IsHide) + 1) : 1;
                }
            }

            //表头
            TableHelper.InitRowsAuto(1, 30d, tableGrid);
            // curRowIdx - 1 is zero here, so this adds exactly tabRows data rows below the single
            // header row. Because curRowIdx starts at 1, the first data row sits directly under
            // the header.
            TableHelper.InitRows(curRowIdx - 1 + (detailTable == null ? 0 : tabRows), tableGrid);

            //主表格表头列
            foreach (var col in table.TabColumns)
            {
                // A column without a width becomes an auto-sized column. A given width is
                // converted to a number and widened by 15 pixels, so "120" gives a 135-pixel
                // column.
                if (string.IsNullOrEmpty(col.Width))
                {
                    TableHelper.InitColumns(1, 50d, tableGrid, GridUnitType.Auto);//默认宽度
                }
                else
                {
                    TableHelper.InitColumns(1, Convert.ToDouble(col.Width) + 15, tableGrid, GridUnitType.Pixel);
                }

                tableGrid.Children.Add(TableHelper.CreateTextBlock(col.Name, 0, curCol - 1, 1, 1, HorizontalAlignment.Center, tabHaedBackground: TableHelper.TabHaedBackground));
                curCol++;
            }
            

            #region 专家信息

            //如果有专家信息，表格新增一列
            if (detailTable != null)
            {
                // When any row is editable, one extra 190-pixel column with an empty header is
                // appended at index TabColumns.Count to hold the expert cells.
                if (detailTable.Any(x => x.IsCanEdit))
                {
                    TableHelper.InitColumns(1, 190, tableGrid, GridUnitType.Pixel);
                    var exp = TableHelper.CreateTextBlock("", 0, curCol - 1, 1, 1, HorizontalAlignment.Center, tabHaedBackground: TableHelper.TabHaedBackground);                    
                    tableGrid.Children.Add(exp);
                }
            }

            #endregion


            if (detailTable != null)
            {
                // curRow numbers the merged groups. It advances only when a serial-number cell is
                // actually drawn, so rows covered by a span don't use up a number.
                var curRow = 1;
                // Maps each table column name this layout renders to the name of the row property
                // its cell reads and writes. Columns whose names are not keys here are skipped in
                // the data rows and don't advance curCol.
                var IdentityDic = new Dictionary<string, string>()
                {
                    { "WJSCCS-217548","JCJSYQ-205560" },//编号
                    { "WJSCCS-217509","JCJSYQ-205529" },//标题
                    { "WJSCCS-219088","JCJSYQ-207107" },//技术要求
                    { "WJSCCS-189912","JCJSYQ-178890" },//比选量化细则
                    { "WJSCCS-254154","JSJYQ-252277" },//文件参照
                    { "WJSCCS-254153","JSJYQ-252102" },//备注
                    { "WJSCCS-219092","JCJSYQ-203767" },//标准值
                    { "WJSCCS-219087","JCJSYQ-203964" },//评分小项
                    { "WJSCCS-248600","JCJSYQ-158888" },//专家评尊信息
                };

                // Decides, together with IsCustomAdd and the row name, which columns get an
                // editable box; see the condition before the text box is created.
                var hideColumnArr = new List<string>() { "WJSCCS-254153" };

                // True when any row is named WDJCCKQ-155263; it later selects the disabled form of
                // the expert button.
                var reviewDisable = detailTable.Any(x => x.Name == "WDJCCKQ-155263");
               
                foreach (var itemRow in detailTable)
                {
                    // Every main row restarts at column 0; the header loop's offset of 1 does not
                    // apply here.
                    curCol = 0;
                    //序号行的标题相同，且rowspan不同，此段根据不同情况设定每一行的rowspan，用于解决行合并的问题
                    int maxLength = 0;
                    string maxData = string.Empty;
                    int spanNumber = 1;
                    int spanNumber2 = 1;
                    //序号列的合并单元格的确定，详情条件判断
                    if (itemRow != null)
                    {
                        // A row whose title already appeared at a lower Idx gets -1 and draws
                        // nothing in the merged columns. The first row of a title spans itself
                        // plus every higher-Idx row with the same title. For rows Idx 1, 2 and 3
                        // titled A, A and B, the spans are 2, -1 and 1.
                        if (detailTable.Any(x => x.Title == itemRow.Title && int.Parse(x.Idx) < int.Parse(itemRow.Idx)))
                        {
                            spanNumber = -1;
                        }
                        else
                        {
                            spanNumber = detailTable.Count(x => x.Title == itemRow.Title && int.Parse(x.Idx) > int.Parse(itemRow.Idx)) + 1;
                        }

                        // spanNumber2 merges the same way, but it only groups rows that also share
                        // TotalMinScore and TotalMaxScore, so a title group can split into smaller
                        // spans. For example, rows 1 and 2 titled A but with different
                        // TotalMinScore each get a span of 1.
                        if (detailTable.Any(x => x.Title == itemRow.Title && x.TotalMinScore == itemRow.TotalMinScore && x.TotalMaxScore == itemRow.TotalMaxScore && int.Parse(x.Idx) < int.Parse(itemRow.Idx)))
                        {
                            spanNumber2 = -1;
                        }
                        else
                        {
                            spanNumber2 = detailTable.Count(x => x.Title == itemRow.Title && x.TotalMinScore == itemRow.TotalMinScore && x.TotalMaxScore == itemRow.TotalMaxScore && int.Parse(x.Idx) > int.Parse(itemRow.Idx)) + 1;
                        }
                    }

                    // Only columns whose names are keys of IdentityDic get a cell. curCol advances
                    // once per such column even when a spanned cell is skipped, so later cells
                    // keep their positions.
                    foreach (var itemColumn in table.TabColumns)
                    {
                        if (IdentityDic.ContainsKey(itemColumn.Name))
                        {
                            // The validation entry is matched to the column by Id. The input
                            // branch reads its Type directly, so every rendered non-identity
                            // column needs a matching entry.
                            var validateInfo = prjinfo.ValidateList.FirstOrDefault(a => a.Id == itemColumn.Id);
                            if (itemColumn.Identity)
                            {
                                // The identity column shows the running group number and spans the
                                // whole title group; covered rows add nothing here.
                                if (spanNumber > 0)
                                {
                                    tableGrid.Children.Add(TableHelper.CreateTextBlock((curRow++).ToString(), curRowIdx, curCol, 0.5, 0.5, HorizontalAlignment.Center, spanNumber, tabHaedBackground: null));
                                }
                            }
                            else if (string.IsNullOrEmpty(validateInfo.Type) || validateInfo.Type == "input")//文本框
                            {
                                var rowSpan = 1;
                                // The key is taken by position, as the entry at index curCol in
                                // the dictionary's enumeration, not the entry for itemColumn.Name.
                                // Span and alignment therefore follow where the column falls among
                                // the rendered columns.
                                var columnName = IdentityDic.ToArray()[curCol].Key;
                                maxData = validateInfo.InputValid;
                                maxLength = Helper.ToInt(validateInfo.MaxLength);

                                HorizontalAlignment horAL = HorizontalAlignment.Center;
                                // Number, title and expert-info columns merge across the title
                                // group, and the technical-requirement column across the narrower
                                // spanNumber2 group. File reference and remark stay one row high
                                // and left aligned. A non-positive span means the cell is covered,
                                // and nothing is drawn for it.
                                if (columnName == "WJSCCS-217548" || columnName == "WJSCCS-217509" || columnName == "WJSCCS-248600")
                                {
                                    rowSpan = spanNumber;
                                    horAL = HorizontalAlignment.Center;
                                }
                                else if (columnName == "WJSCCS-219088")
                                {
                                    rowSpan = spanNumber2;
                                    horAL = HorizontalAlignment.Center;
                                }
                                else if (columnName == "WJSCCS-254153" || columnName == "WJSCCS-254154")
                                {
                                    rowSpan = 1;
                                    horAL = HorizontalAlignment.Left;
                                }
                                else
                                {
                                    rowSpan = 1;
                                    horAL = HorizontalAlignment.Center;
                                }

                                // The plain box is used when the row is not editable, or when the
                                // row was not custom-added and either the column is outside
                                // hideColumnArr or the row is WDJCCKQ-155263. An editable
                                // custom-added row therefore gets editable boxes in every input
                                // column, while other editable rows, except WDJCCKQ-155263, get
                                // one only in the remark column.
                                if (!itemRow.IsCanEdit || (!itemRow.IsCustomAdd && (!hideColumnArr.Contains(columnName) || itemRow.Name == "WDJCCKQ-155263")))
                                {
                                    if (rowSpan > 0)
                                    {
                                        tableGrid.Children.Add(TableHelper.CreateTextBox(itemRow, IdentityDic[itemColumn.Name], curRowIdx, curCol, maxLength, maxData, 0.5, 0.5, rowSpan: rowSpan, width: Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)), horizontalAlignment: horAL));
                                    }
                                }
                                else
                                {
                                    if (rowSpan > 0)
                                    {
                                        // The editable box is enabled and always left aligned,
                                        // regardless of horAL. Its tag records the row, all rows,
                                        // the bound property name and that property's value at
                                        // build time, and the LostFocus handler compares against
                                        // this stored value.
                                        var textBox = TableHelper.CreateTextBox(itemRow, IdentityDic[itemColumn.Name], curRowIdx, curCol, maxLength, maxData, 0.5, 0.5, rowSpan: rowSpan, width: Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)), horizontalAlignment: HorizontalAlignment.Left, IsEnabled: true);
                                        tableGrid.Children.Add(textBox);
                                        var fieldTextBox = textBox.Child as FieldTextBox;
                                        fieldTextBox.Tag = new RowEditData<TechReviewArticles>()
                                        {
                                            CurrentRowData = itemRow,
                                            AllRowData = detailTable,
                                            CurrentCellName = IdentityDic[itemColumn.Name],
                                            CurrentCellValue = itemRow.GetPropertyIncludePrivate<string>(IdentityDic[itemColumn.Name])
                                        };
                                        if (null != fieldTextBox)
                                        {
                                            // Runs when focus leaves a loaded box whose text
                                            // differs from the last recorded value. It copies the
                                            // new text to the other rows (different Idx) that
                                            // shared the old value, so merged cells stay merged
                                            // when the grid is rebuilt. It then records the new
                                            // text, so a later focus change without an edit does
                                            // nothing.
                                            fieldTextBox.LostFocus += (object o, RoutedEventArgs e) =>
                                            {
                                                if (fieldTextBox.IsLoaded)
                                                {
                                                    var rowEditData = fieldTextBox.Tag as RowEditData<TechReviewArticles>;

                                                    if (rowEditData != null && rowEditData.CurrentCellValue.ToSafeString() != fieldTextBox.Text)
                                                    {
                                                        // Title edits match other rows by the old title
                                                        // itself, so renaming "A" to "B" on row 1 also
                                                        // renames row 2 titled "A". The branches below match
                                                        // rows with the current row's Title whose own
                                                        // property held the old value: TotalMinScore for
                                                        // JCJSYQ-203767, TotalMaxScore for JCJSYQ-207107 and
                                                        // FileNodeNew for JCJSYQ-158888.
                                                        if (rowEditData.CurrentCellName == "JCJSYQ-205529")
                                                        {
                                                            //标题
                                                            foreach (var item in rowEditData.AllRowData.Where(x => x.Title == rowEditData.CurrentCellValue.ToSafeString() && x.Idx != rowEditData.CurrentRowData.Idx))
                                                            {
                                                                item.Title = fieldTextBox.Text;
                                                            }
                                                        }
                                                        else if (rowEditData.CurrentCellName == "JCJSYQ-203767")
                                                        {
                                                            //标准值
                                                            foreach (var item in rowEditData.AllRowData.Where(x => x.Title == rowEditData.CurrentRowData.Title && x.TotalMinScore == rowEditData.CurrentCellValue.ToSafeString() && x.Idx != rowEditData.CurrentRowData.Idx))
                                                            {
                                                                item.TotalMinScore = fieldTextBox.Text;
                                                            }
                                                        }
                                                        else if (rowEditData.CurrentCellName == "JCJSYQ-207107")
                                                        {
                                                            //技术要求
                                                            foreach (var item in rowEditData.AllRowData.Where(x => x.Title == rowEditData.CurrentRowData.Title && x.TotalMaxScore == rowEditData.CurrentCellValue.ToSafeString() && x.Idx != rowEditData.CurrentRowData.Idx))
                                                            {
                                                                item.TotalMaxScore = fieldTextBox.Text;
                                                            }
                                                        }
                                                        else if (rowEditData.CurrentCellName == "JCJSYQ-158888")
                                                        {
                                                            //专家评尊信息
                                                            foreach (var item in rowEditData.AllRowData.Where(x => x.Title == rowEditData.CurrentRowData.Title && x.FileNodeNew == rowEditData.CurrentCellValue.ToSafeString() && x.Idx != rowEditData.CurrentRowData.Idx))
                                                            {
                                                                item.FileNodeNew = fieldTextBox.Text;
                                                            }
                                                        }
                                                        // Storing the new text makes the next comparison run
                                                        // against the value the other rows now hold, so
                                                        // repeated edits keep propagating.
                                                        rowEditData.CurrentCellValue = fieldTextBox.Text;
                                                    }
                                                }
                                            };
                                        }                                           
                                    }
                                }
                            }
                            else//非文本框
                            {
                                // Main-row cells of non-input column types are not editable here;
                                // an empty text block fills the cell.
                                tableGrid.Children.Add(TableHelper.CreateTextBlock("", curRowIdx, curCol, 0.5, 0.5, HorizontalAlignment.Center, tabHaedBackground: null));
                            }

                            curCol++;
                        }
                    }

                    //添加专家信息td
                    var expDic = new Dictionary<string, string>()
                    {
                        { "ExpertType", table.Id},
                    };

                    // Editable rows get a bordered panel in the expert column, holding a
                    // manual-expert button only for the row named WDJCCKQ-155263; other editable
                    // rows get an empty panel. Non-editable rows get an empty text block instead.
                    if (itemRow.IsCanEdit)
                    {
                        var expBorder = new Border()
                        {                            
                            BorderBrush = new SolidColorBrush(Colors.Gray),
                            BorderThickness = new Thickness(0, 0, 0.5, 0.5)
                        };
                        var sp = new StackPanel();
                        if (((ReviewArticles)itemRow).Name == "WDJCCKQ-155263")
                        {
                            Button button;
                            // When reviewDisable is set, the button shows the "(不可用)" label and is
                            // disabled; otherwise it is enabled. Both forms get height 40 and the
                            // same handDesignExpert argument.
                            if (reviewDisable)
                            {
                                button = TableHelper.CreateButton("手动设置专家(不可用)", 180, "handDesignExpert", null, HorizontalAlignment.Left); button.IsEnabled = false;
                                button.Height = 40;
                            }
                            else
                            {
                                button = TableHelper.CreateButton("手动设置专家", 180, "handDesignExpert", null, HorizontalAlignment.Left);
                                button.Height = 40;
                            }
                            
                            sp.Children.Add(button);
                            expBorder.Padding = new Thickness(10);
                        }
                        sp.HorizontalAlignment = HorizontalAlignment.Center;
                        sp.VerticalAlignment = VerticalAlignment.Center;
                        expBorder.Child = sp;
                        // The expert cell takes one cell at the current curCol, the column just
                        // after the last rendered one.
                        Grid.SetRow(expBorder, curRowIdx);
                        Grid.SetRowSpan(expBorder, 1);
                        Grid.SetColumn(expBorder, curCol);
                        Grid.SetColumnSpan(expBorder, 1);
                        tableGrid.Children.Add(expBorder);
                    }
                    else
                    {
                        tableGrid.Children.Add(TableHelper.CreateTextBlock("", curRowIdx, curCol, 0.5, 0.5, HorizontalAlignment.Center, tabHaedBackground: null));
                    }
                    // Moves to the next grid row only after the main row's cells are placed, so
                    // its child rows follow directly beneath it.
                    curRowIdx++;

                    //子表格
                    if (itemRow.Children != null && itemRow.Children.Count > 0)
                    {
                        foreach (var childItem in itemRow.Children)
                        {
                            // Hidden children and children with an empty Name are skipped and draw
                            // nothing.
                            if (!childItem.IsHide && !string.IsNullOrEmpty(childItem.Name))
                            {
                                curCol = 0;
                                //这个地方是异形表结构维护，需要换行
                                childItem.Name = childItem.Name.Replace("[[BR]]", Environment.NewLine);

                                foreach (var itemColumn in table.TabColumns)
                                {
                                    if (!IdentityDic.ContainsKey(itemColumn.Name))
                                    {
                                        continue;
                                    }
                                    var validateInfo = prjinfo.ValidateList.FirstOrDefault(a => a.Id == itemColumn.Id);
                                 
                                    // Unlike in the main row, maxLength only changes when the
                                    // entry has a MaxLength. That is why both values are reset at
                                    // the end of each column, so one column's limit never carries
                                    // over to the next.
                                    if (validateInfo != null && !string.IsNullOrEmpty(validateInfo.MaxLength))
                                    {
                                        maxLength = Convert.ToInt32(validateInfo.MaxLength);
                                    }

                                    maxData = validateInfo.InputValid;

                                    //标记列
                                    if (itemColumn.Identity)
                                    {
                                        // The identity cell of a child row is a one-row text box
                                        // bound through "WJSCCS-217548", with no span, unlike the
                                        // merged serial number of the main row.
                                        var tbTag = TableHelper.CreateTextBox(childItem, "WJSCCS-217548", curRowIdx, curCol, maxLength, maxData, rowSpan: 1);
                                        tableGrid.Children.Add(tbTag);
                                    }
                                    //文本框
                                    else if (string.IsNullOrEmpty(validateInfo.Type) || validateInfo.Type == "input")
                                    {
                                        // A column with a CommandName gets a box wired to that
                                        // command, the child's ShowIdx, the grid's DataContext and
                                        // the parent row's IsCanEdit. This overload takes no row
                                        // or column, so the box is wrapped in a gray border and
                                        // positioned here.
                                        if (!string.IsNullOrEmpty(validateInfo.CommandName))
                                        {
                                            var tb = TableHelper.CreateTextBox(childItem, IdentityDic[itemColumn.Name], maxLength, maxData, validateInfo.CommandName, childItem.ShowIdx, gridTb.DataContext, itemRow.IsCanEdit, Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)));

                                            var tbBorder = new Border()
                                            {
                                                BorderBrush = new SolidColorBrush(Colors.Gray),
                                                BorderThickness = new Thickness(0, 0, 1, 1)
                                            };
                                            tbBorder.Child = tb;

                                            Grid.SetRow(tbBorder, curRowIdx);
                                            Grid.SetRowSpan(tbBorder, 1);
                                            Grid.SetColumn(tbBorder, curCol);
                                            Grid.SetColumnSpan(tbBorder, 1);

                                            tableGrid.Children.Add(tbBorder);
                                        }
                                        else
                                        {
                                            tableGrid.Children.Add(TableHelper.CreateTextBox(childItem, IdentityDic[itemColumn.Name], curRowIdx, curCol, maxLength, maxData, rowSpan: 1, IsEnabled: itemRow.IsCanEdit));
                                        }                                        
                                        
                                    }
                                    //下拉框
                                    else if (validateInfo.Type == "select")
                                    {
                                        IList<string> comboxList = new List<string> { };
                                        
                                        // Options come from the child's own Type. A plain or empty
                                        // type offers only its MaxAndMinScore, if it has one; any
                                        // other type takes every option of the first SelectList
                                        // entry with that type.
                                        if (string.IsNullOrEmpty(childItem.Type) || childItem.Type == "input")
                                        {
                                            if (!string.IsNullOrEmpty(childItem.MaxAndMinScore))
                                            {
                                                comboxList.Add(childItem.MaxAndMinScore);
                                            }
                                        }
                                        else 
                                        {
                                            foreach (var v in prjinfo.SelectList.Where(v => v.Type == childItem.Type).FirstOrDefault().OptionList)
                                            {
                                                comboxList.Add(v.Value);
                                            }
                                        }
                                       
                                        if (comboxList.Count > 0)
                                        {
                                            // A single option gives a combo box with no change
                                            // command. With several options, a blank choice is put
                                            // first if missing, and ShowRuleComboChanged is
                                            // attached with the child's ShowIdx. In both cases the
                                            // selection starts at MaxAndMinScore, or at the
                                            // column's DefaultData when that is empty, and binds
                                            // to JCJSYQ-178890. An empty list places no control.
                                            if (comboxList.Count == 1)
                                            {
                                                tableGrid.Children.Add(TableHelper.CreateComboBox(childItem, "JCJSYQ-178890", curRowIdx, curCol, comboxList, validateInfo.ComboxCanEditable, string.IsNullOrEmpty(childItem.MaxAndMinScore) ? itemColumn.DefaultData : childItem.MaxAndMinScore, 0, null, null, null, true, true, false));
                                            }
                                            else
                                            {
                                                if (!comboxList.Contains(""))
                                                {
                                                    comboxList.Insert(0, "");
                                                }
                                                tableGrid.Children.Add(TableHelper.CreateComboBox(childItem, "JCJSYQ-178890", curRowIdx, curCol, comboxList, validateInfo.ComboxCanEditable, string.IsNullOrEmpty(childItem.MaxAndMinScore) ? itemColumn.DefaultData : childItem.MaxAndMinScore, 0, "ShowRuleComboChanged", childItem.ShowIdx, gridTb.DataContext, true, true, true));
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // For other validation types, a non-editable child gets a
                                        // left-aligned text box. An editable child gets a combo
                                        // box of the options for the column's validation type, led
                                        // by a blank, starting at FileNodeNew or the column
                                        // default and bound to JCJSYQ-158888.
                                        if (!childItem.IsCanEdit)
                                        {
                                            tableGrid.Children.Add(TableHelper.CreateTextBox(childItem, IdentityDic[itemColumn.Name], curRowIdx, curCol, maxLength, maxData, rowSpan: 1, IsEnabled: itemRow.IsCanEdit, width: Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)), horizontalAlignment: HorizontalAlignment.Left));
                                        }
                                        else
                                        {
                                            IList<string> comboxList = new List<string> { };

                                            foreach (var v in prjinfo.SelectList.Where(v => v.Type == validateInfo.Type).FirstOrDefault().OptionList)
                                            {
                                                comboxList.Add(v.Value);
                                            }

                                            if (comboxList.Count > 0)
                                            {                                               
                                                if (!comboxList.Contains(""))
                                                {
                                                    comboxList.Insert(0, "");
                                                }
                                                tableGrid.Children.Add(TableHelper.CreateComboBox(childItem, "JCJSYQ-158888", curRowIdx, curCol, comboxList, validateInfo.ComboxCanEditable, string.IsNullOrEmpty(childItem.FileNodeNew) ? itemColumn.DefaultData : childItem.FileNodeNew, 0, null, null, null, true, true, true));
                                            }

                                        }
                                    }
                                    maxLength = 0;
                                    maxData = null;
                                    // curCol advances only for rendered columns, as in the main
                                    // row, so child cells line up under the same headers as their
                                    // parent's cells.
                                    curCol++;
                                }

                                //操作
                                if (childItem.IsCanEdit)
                                {
                                    // Editable children get a delete button carrying
                                    // deleteProjectSpecialized and the child's ShowIdx, in the
                                    // column after the last rendered one; other children get an
                                    // empty block there.
                                    tableGrid.Children.Add(TableHelper.CreateButton("删除<br>行", curRowIdx, curCol, 1, 1, 60, deleteProjectSpecialized, childItem.ShowIdx, HorizontalAlignment.Center));
                                }
                                else
                                {
                                    tableGrid.Children.Add(TableHelper.CreateTextBlock("", curRowIdx, curCol, 1, 1, HorizontalAlignment.Center, tabHaedBackground: null));
                                }                                
                                curRowIdx++;
                            }                           
                        }
                    }
                }
                // Attaching the filled grid and calling EndInit closes the BeginInit batch started
                // above. detailTable is always non-null here because of the early return.
                border.Child = tableGrid;
                gridTb.Children.Add(border);
                gridTb.EndInit();
            }
        }       
    }
}
