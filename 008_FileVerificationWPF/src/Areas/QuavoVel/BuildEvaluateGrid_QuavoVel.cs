/*
 * Builds the WPF grids for a project's detail (score) evaluation tables and its primary
 * review-factor table. It lays out one header row from the project table's columns and one grid
 * row per data item, binds the cells two-way to the row objects, and merges cells of consecutive
 * rows that share a value into one tall cell. The override entry points choose a builder and look
 * up the extra project numbers it needs in ProjectEditInfo. They pass along the TableHelper action
 * names that the row buttons carry. Each builder clears the target Grid between BeginInit and
 * EndInit and rebuilds it from scratch. The primary table draws into an inner grid wrapped in a
 * Border and can rebuild itself from a combo box; the two scroll offset fields carry the
 * ScrollViewer position across such rebuilds, saved before a rebuild and restored when the new
 * Border loads.
 */
using FileVerification.Business;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPFBase.CustomControls;
using FileVerification.WPFBase.Core;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;
using System.Xml.Linq;
using static FileVerification.WPFBase.Core.TableHelper;

namespace FileVerification.WPF.Areas.QuavoVel
{
    public class BuildEvaluateGrid_QuavoVel : BuildEvaluateBuss
    {
        /// <summary>
        /// Scroll position of the ScrollViewer that directly holds the primary table's grid. The
        /// precision combo box and button handlers save it, and the Loaded handler of the next root
        /// Border reapplies it. Both fields start at 0, so the first render scrolls to the top
        /// left.
        /// </summary>
        private double scrollHorizontalOffset;
        private double scrollVerticalOffset;

        // Names the tables below read and no part held, written from their callers: the bound
        // property names of the cells (the member's own name where no file fixes it), the field
        // codes of the special primary rows, and the action of the precision button (the view model's
        // SetJsXmrTygcButton, which takes the number and the flag).
        private const string TextBox = "TextBox";
        private const string TitleTextBox = "Title";
        private const string DetailTextBox = "DetailTextBox";
        private const string FilePageTextBox = "FilePageTextBox";
        /// <summary>
        /// Same text as ColumnCode.DetailsEvaluationRequirements; the new detail layout uses it as
        /// the binding path of its Score column.
        /// </summary>
        private const string DetailsEvaluationRequirements = ColumnCode.DetailsEvaluationRequirements;
        /// <summary>
        /// Binding path of the multi-select cells: the row's FileNodeNew property, whose
        /// ';'-separated text also seeds the preselected items.
        /// </summary>
        private const string MultiComboBox = "FileNodeNew";
        private const string PropotionScore = ColumnCode.PropotionScore;
        /// <summary>
        /// Holds the same text as ColumnCode.FileNode, so a test against either constant matches
        /// the same column key.
        /// </summary>
        private const string FileNode = ColumnCode.FileNode;
        private const string MainFactorTextBox = "MainFactorTextBox";
        private const string SubentryScoreTextBox = "SubentryScoreTextBox";
        private const string CriteriaTextBox = "CriteriaTextBox";
        private const string FileNodeTextBox = "FileNodeTextBox";
        /// <summary>
        /// JsbjcbZgbfy rows get an add or modify precision button, JsbjcbZgbfz rows a yes/no combo
        /// box, and JsbFjqx rows an add or modify single-factor button, all in the operation
        /// column.
        /// </summary>
        private const string JsbjcbZgbfy = "JsbjcbZgbfy";
        private const string JsbjcbZgbfz = "JsbjcbZgbfz";
        private const string JsbFjqx = "JsbFjqx";
        private const string AddPrecisionSpecialized = "SetJsXmrTygcButton";

        #region 旧详细
        /// <summary>
        /// 创建详细评价表
        /// </summary>
        public override void BuildDetailEvaluateGrid( 
            ViewModel.DetailEvaluateViewModel detailVm, 
            XElement detailEvaElement, 
            ProjectEditInfo prjInfo, 
            FileVerification.Common.ThreadSafeObservableCollection<TechReviewArticles> detailTable,
            Grid GridTb, 
            string tabId = ""
        )
        {
            ViewModel = detailVm;
            // When FormatHelper.SortIdxCompare, with true as its third argument, returns true for
            // the project's config update version against UpdateVersion.Version_2_4_0, the new
            // layout is used, with score-height and multi-select file-node columns. Otherwise the
            // old layout is used, which can split the score column in two.
            if (FileVerification.Common.FormatHelper.SortIdxCompare(detailVm.CurrentProjectInfo.UpdateVersionInfo.ConfigUpdateVersion, UpdateVersion.Version_2_4_0, true))
            {
                //新
                this.CreateRalvaDexDetailTableNew(
                    GridTb,
                    detailEvaElement,
                    prjInfo,
                    TableHelper.AddProjectSpecialized,
                    TableHelper.DeleteProjectSpecialized,
                    TableHelper.AddChildProjectSpecialized,
                    TableHelper.DetailEvaluateTableChanged,
                    detailTable);
            }
            else
            {
                this.CreateYlZbDetailTable(
                    GridTb,
                    detailEvaElement,
                    prjInfo,
                    TableHelper.AddProjectSpecialized,
                    TableHelper.DeleteProjectSpecialized,
                    TableHelper.AddChildProjectSpecialized,
                    TableHelper.DetailEvaluateTableChanged,
                    detailTable);
            }
        }

        #endregion

        #region 演示版
        /// <summary>
        /// 创建询比价详细评价表格
        /// </summary>
        /// <param name="detailVm"></param>
        /// <param name="detailEvaElement"></param>
        /// <param name="prjInfo"></param>
        /// <param name="detailTable"></param>
        /// <param name="GridTb"></param>
        /// <param name="tabId"></param>
        public override void BuildDetailEvaluateSwbGrid(
            ViewModel.DetailEvaluateViewModel detailVm,
            XElement detailEvaElement,
            ProjectEditInfo prjInfo,
            FileVerification.Common.ThreadSafeObservableCollection<TechReviewArticles> detailTable,
            Grid GridTb,
            string tabId = ""
        )
        {
            ViewModel = detailVm;

            // No version check here: the Swb grid always goes to CreateRalvaDexSwbDetailTable,
            // with the same TableHelper action names as the detail grid.
            this.CreateRalvaDexSwbDetailTable(
                GridTb,
                detailEvaElement,
                prjInfo,
                TableHelper.AddProjectSpecialized,
                TableHelper.DeleteProjectSpecialized,
                TableHelper.AddChildProjectSpecialized,
                TableHelper.DetailEvaluateTableChanged,
                detailTable);
        }
        #endregion

        #region 旧首要
        /// <summary>
        /// 创建主要评审因素评价表
        /// </summary>
        public override void BuildPrimaryEvaluateGrid(
            ViewModel.PrimaryEvaluateTableViewModel detailVm, 
            XElement primaryEvaElement, 
            ProjectEditInfo prjInfo,
            FileVerification.Common.ThreadSafeObservableCollection<PrimaryEvaluateInfo> detailTable,
            Grid GridTb, 
            string tabId = ""
        )
        {
            // The first zbjsbjcb project number's Value picks the plate type. With no such entry
            // it is null, matches no case, and both lookups below stay null.
            var zbjsbjcb = prjInfo.AllProjectNumberList.Where(x => x.WordFieldName == "zbjsbjcb").Select(x => x.Value).FirstOrDefault();
            ProjectNumberInfo zbjsbFjqxInfo = null;
            ProjectNumberInfo zbjsbFjqxZjInfo = null;
            // Each plate type names its own pair of project numbers, passed on as jsbFjqxInfo and
            // jsbFjqxZjInfo. Gtfab and Gtfabygeghj share the second entry, and Fzbtsygdp and
            // FzbtsygdpZj share both; any other value leaves both null.
            switch (zbjsbjcb)
            {
                case PlateType.JpBbjgb1:
                    zbjsbFjqxInfo = prjInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == "zbjsbFjqz");
                    zbjsbFjqxZjInfo = prjInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == "zbjsbFjqxZj");
                    break;
                case PlateType.Gtfab:
                    zbjsbFjqxInfo = prjInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == "zbjsbFjqxGt");
                    zbjsbFjqxZjInfo = prjInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == "zbjsbFjqxZjGt");
                    break;
                case PlateType.Gtfabygeghj:
                    zbjsbFjqxInfo = prjInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == "zbjsbFjqxGtye");
                    zbjsbFjqxZjInfo = prjInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == "zbjsbFjqxZjGt");
                    break;
                case PlateType.Fzbts:
                    zbjsbFjqxInfo = prjInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == "zbjsbFjqxFz");
                    zbjsbFjqxZjInfo = prjInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == "zbjsbFjqxZjFz");
                    break;
                case PlateType.Fzbtsygdp:
                case PlateType.FzbtsygdpZj:
                    zbjsbFjqxInfo = prjInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == "zbjsbFjqxFzZg");
                    zbjsbFjqxZjInfo = prjInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == "zbjsbFjqxZjFzZg");
                    break;
            }
            // Rows come from the view model's PrimaryEvaluateInfoList rather than from the
            // detailTable argument. zbjsbjcb is passed as pbbf, where it selects which family of
            // precision numbers the special rows read.
            this.CreateQuavoVelZbPrimaryTable(
                GridTb,
                primaryEvaElement,
                prjInfo,
                TableHelper.AddProjectSpecialized,
                TableHelper.DeleteProjectSpecialized,
                TableHelper.DetailEvaluateTableChanged,
                detailVm.PrimaryEvaluateInfoList,
                zbjsbjcb,
                zbjsbFjqxInfo,
                zbjsbFjqxZjInfo
            );
        }
        #endregion

        #region 演示版
        /// <summary>
        /// 创建询比价主要评审因素评价表
        /// </summary>
        /// <param name="GridTb"></param>
        public override void BuildPrimaryEvaluateSwbGrid(
            ViewModel.PrimaryEvaluateTableViewModel detailVm,
            XElement primaryEvaElement,
            ProjectEditInfo prjInfo,
            FileVerification.Common.ThreadSafeObservableCollection<PrimaryEvaluateInfo> detailTable,
            Grid GridTb,
            string tabId = ""
        )
        {
            var zbjsbjcb = prjInfo.AllProjectNumberList.Where(x => x.WordFieldName == "zbjsbjcb").Select(x => x.Value).FirstOrDefault();
            ProjectNumberInfo zbjsbFjqxInfo = null;
            ProjectNumberInfo zbjsbFjqxZjInfo = null;
            // Same lookup as BuildPrimaryEvaluateGrid, except that FzbtsygdpZj has no case here,
            // so that plate type leaves both entries null.
            switch (zbjsbjcb)
            {
                case PlateType.JpBbjgb1:
                    zbjsbFjqxInfo = prjInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == "zbjsbFjqz");
                    zbjsbFjqxZjInfo = prjInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == "zbjsbFjqxZj");
                    break;
                case PlateType.Gtfab:
                    zbjsbFjqxInfo = prjInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == "zbjsbFjqxGt");
                    zbjsbFjqxZjInfo = prjInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == "zbjsbFjqxZjGt");
                    break;
                case PlateType.Gtfabygeghj:
                    zbjsbFjqxInfo = prjInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == "zbjsbFjqxGtye");
                    zbjsbFjqxZjInfo = prjInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == "zbjsbFjqxZjGt");
                    break;
                case PlateType.Fzbts:
                    zbjsbFjqxInfo = prjInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == "zbjsbFjqxFz");
                    zbjsbFjqxZjInfo = prjInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == "zbjsbFjqxZjFz");
                    break;
                case PlateType.Fzbtsygdp:
                    zbjsbFjqxInfo = prjInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == "zbjsbFjqxFzZg");
                    zbjsbFjqxZjInfo = prjInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == "zbjsbFjqxZjFzZg");
                    break;
            }
            // Unlike the non-Swb entry, the rows come from the detailTable argument.
            this.CreateQuavoVelZbPrimaryTable(
                GridTb,
                primaryEvaElement,
                prjInfo,
                TableHelper.AddProjectSpecialized,
                TableHelper.DeleteProjectSpecialized,
                TableHelper.DetailEvaluateTableChanged,
                detailTable,
                zbjsbjcb,
                zbjsbFjqxInfo,
                zbjsbFjqxZjInfo
            );
        }
        #endregion

        #region 分值表新
        /// <summary>
        /// 创建分值表新
        /// </summary>
        public void CreateRalvaDexDetailTableNew(
            Grid gridTb,
            XElement detailEvaElement,
            ProjectEditInfo prjInfo,
            string addProjectSpecialized = null,
            string deleteProjectSpecialized = null,
            string AddChildProjectSpecialized = null,
            string routedEventHandler = null,
            FileVerification.Common.ThreadSafeObservableCollection<TechReviewArticles> detailTable = null)
        {
            // With no rows or no target grid, nothing is touched and the previous content stays.
            if (detailTable == null || gridTb == null) { return; }
            // BeginInit and EndInit bracket the rebuild; both return paths below call EndInit.
            gridTb.BeginInit();
            // Old cells and definitions are cleared so a repeated call rebuilds the table instead
            // of stacking a second copy.
            gridTb.Children.Clear();
            gridTb.RowDefinitions.Clear();
            gridTb.ColumnDefinitions.Clear();
            //初始化表格名称
            var item = prjInfo.AllProjectTableList.FirstOrDefault(p => p.Pid == detailEvaElement.Attribute("tableId").Value);
            // The layout comes from the project table whose Pid equals the element's tableId
            // attribute, which must exist because .Value is read directly. With no matching table
            // the grid is left empty.
            if (item == null) { gridTb.EndInit(); return; }
            // num is the grid row of the current data row, since row 0 is the header. col starts
            // at 1, so header cells go to col - 1.
            int num = 1;
            int col = 1;
            var count = detailTable.Count;
            // One header row, then one row per data item; col - 1 + count is simply count here.
            TableHelper.InitRows(1, 30, gridTb); // 表头
            TableHelper.InitRows(col - 1 + count, gridTb); // 不确定个数行数

            // A cell's field is picked by position through Keys.ToArray()[col], so keys must be
            // added in the table's column order. The table may not have more columns than the
            // dictionary has keys. Values are binding paths, looked up by the column's Name, which
            // must therefore equal one of the keys.
            var uiFormItems = new Dictionary<string, string>();
            uiFormItems.Add(ColumnCode.Num, TextBox);
            uiFormItems.Add(ColumnCode.TechnicalReviewCriteria, TitleTextBox);
            uiFormItems.Add(ColumnCode.DetailsEvaluationRequirements, DetailTextBox);
            uiFormItems.Add(ColumnCode.FilePage, FilePageTextBox);
            uiFormItems.Add(ColumnCode.Score, DetailsEvaluationRequirements);
            uiFormItems.Add(ColumnCode.PropotionScore, "");
            uiFormItems.Add(ColumnCode.FileNode, MultiComboBox);

            // Options of the FileNode select list, with a blank entry put first when none is
            // present. Without that select list the collection stays empty and the FileNode column
            // falls back to a text box.
            var selectList = new ObservableCollection<string>();
            var selectInfo = prjInfo.SelectList.Where(v => v.Type == SelectType.FileNode).FirstOrDefault();
            if (selectInfo != null)
            {
                foreach (var option in selectInfo.OptionList)
                {
                    selectList.Add(option.Value);
                }
                if (!selectList.Contains(""))
                {
                    selectList.Insert(0, "");
                }
            }
            foreach (var itemColumn in item.TabColumns.ToList()) // 表头
            {
                if (string.IsNullOrEmpty(itemColumn.Width))
                    TableHelper.InitColumns(1, 50, gridTb, System.Windows.GridUnitType.Auto);
                else //按像素显示
                    TableHelper.InitColumns(1, Convert.ToDouble(itemColumn.Width) + 15, gridTb, System.Windows.GridUnitType.Pixel);
                gridTb.Children.Add(TableHelper.CreateTextBlock(itemColumn.Name, 0, col - 1, 1, 1, HorizontalAlignment.Center, tabHaedBackground: TableHelper.TabHaedBackground));
                col++;
            }

            #region 添加按钮
            if (detailTable != null)
            {
                // The operation column (100 pixels, blank header) exists only when at least one
                // row is editable. It sits at col - 1, right after the last table column.
                if (detailTable.Any(x => x.IsCanEdit))
                {
                    TableHelper.InitColumns(1, 100, gridTb, System.Windows.GridUnitType.Pixel); // 不确定个数列宽
                    var border1 = TableHelper.CreateTextBlock("", 0, col - 1, 1, 1, System.Windows.HorizontalAlignment.Center, tabHaedBackground: TableHelper.TabHaedBackground);
                    gridTb.Children.Add(border1); // 操作
                }
            }
            #endregion
            // currentNumber counts Title groups, not rows, so the sequence column numbers each
            // group once.
            int currentNumber = 1;
            foreach (var itemRow in detailTable)
            {
                col = 0;
                int rowSpan = 0;
                string itemtext = string.Empty;
                var rowH = 1;
                if (num <= detailTable.Count)
                {
                    // Rows sharing a Title form one group. A row with a same-Title row of smaller
                    // Idx gets rowH -1 and draws no merged cell. The first row spans itself plus
                    // every same-Title row with a larger Idx, e.g. titles A(1), A(2), B(3) give
                    // rowH 2, -1, 1. The span covers the following grid rows, so it fits only when
                    // a group's rows are consecutive; Idx must parse as an int.
                    if (detailTable.Any(x => x.Title == itemRow.Title && int.Parse(x.Idx) < int.Parse(itemRow.Idx)))
                    {
                        rowH = -1;
                    }
                    else
                    {
                        rowH = detailTable.Count(x => x.Title == itemRow.Title && int.Parse(x.Idx) > int.Parse(itemRow.Idx)) + 1;
                    }
                }
                foreach (var itemColumn in item.TabColumns.ToList()) // 表头
                {
                    // Each non-sequence column needs a ValidateList entry with the same Id,
                    // because itemv.Type is read without a null check. An empty or string type
                    // gives an input cell; any other type gives an empty placeholder.
                    var itemv = prjInfo.ValidateList.FirstOrDefault(a => a.Id == itemColumn.Id);
                    if (itemColumn.Identity) // 序号列
                    {
                        // The number is drawn only on a group's first row and spans the group,
                        // e.g. "1" over grid rows 1-2 and "2" on row 3 for the titles above.
                        if (rowH > 0)
                        {
                            gridTb.Children.Add(TableHelper.CreateTextBlock(currentNumber.ToString(), num, col, 0.5, 0.5, HorizontalAlignment.Center, rowH));
                            currentNumber++;
                        }
                    }
                    else if (string.IsNullOrEmpty(itemv.Type) || itemv.Type == ValidateType.StringType)
                    {
                        var rowSpanH = rowH;
                        // The field is the key at the column's position, not the column's Name.
                        var field = uiFormItems.Keys.ToArray()[col];
                        // Only the review-criteria column keeps the group span; every other column
                        // gets one cell per row, so its rowSpanH is never negative.
                        if (field != ColumnCode.TechnicalReviewCriteria)
                        {
                            rowSpanH = 1;
                        }                       
                        if (field == ColumnCode.FilePage)
                        {
                            if (rowSpanH > 0)
                            {
                                // The file-page box is bound through the column's Name and passes
                                // true where the default branch passes the row's IsCanEdit.
                                gridTb.Children.Add(TableHelper.CreateTextBox(itemRow, uiFormItems[itemColumn.Name], num, col, rowSpan, itemtext, 0.5, 0.5, rowSpanH, 1, true, null, Convert.ToDouble(itemColumn.Width.ToDecimal()), true, HorizontalAlignment.Left));
                            }
                        }
                        else if(field == ColumnCode.TechnicalReviewCriteria)
                        {
                            // The criteria cell shows the group's Title once, spanning rowSpanH
                            // grid rows.
                            if (rowSpanH > 0)
                            {
                                //评审技术标准
                                gridTb.Children.Add(TableHelper.CreateTextBlock(itemRow.Title, num, col, 0.5, 0.5, HorizontalAlignment.Left, rowSpanH));
                            }
                        }
                        else if (field == ColumnCode.Score)
                        {
                            if (rowSpanH > 0)
                            {
                                // The Score column binds the DetailsEvaluationRequirements path,
                                // not a property named after Score.
                                gridTb.Children.Add(TableHelper.CreateTextBox(itemRow, DetailsEvaluationRequirements, num, col, rowSpan, itemtext, 0.5, 0.5, rowSpanH, 1, true, null, Convert.ToDouble(itemColumn.Width.ToDecimal()), true, HorizontalAlignment.Left));
                            }
                        }
                        else if(field == ColumnCode.PropotionScore)
                        {
                            if (rowSpanH > 0)
                            {
                                // ScoreHeight is shown as plain text in the proportion-score
                                // column.
                                gridTb.Children.Add(TableHelper.CreateTextBlock(itemRow.ScoreHeight, num, col, 0.5, 0.5, HorizontalAlignment.Center, rowSpanH));
                            }
                        }
                        else if (field == ColumnCode.FileNode)
                        {
                            if (selectList.Count > 0)
                            {
                                //设置下拉框默认值
                                var zlhtz = (itemRow.FileNodeNew ?? "").Split(';').Where(x => !string.IsNullOrEmpty(x)).ToArray();
                                // Preselected items are FileNodeNew split on ';' with empty parts
                                // dropped, e.g. "a;;b" gives a and b. A null FileNodeNew gives
                                // none.
                                var ngTemp = new CheckComboBoxData
                                {
                                    Items = selectList,
                                    SelectItems = new ObservableCollection<string>(zlhtz),
                                };
                                // The multi-select binds the row's FileNodeNew property and
                                // receives the grid's DataContext.
                                gridTb.Children.Add(TableHelper.CreateMultiComboBox(itemRow, MultiComboBox, num, col, ngTemp, itemRow.FileNodeNew, 0, null, gridTb.DataContext));
                            }
                            else
                            {
                                // Without options, a plain text box bound through the column's
                                // Name, passed the row's IsCanEdit.
                                gridTb.Children.Add(TableHelper.CreateTextBox(itemRow, uiFormItems[itemColumn.Name], num, col, rowSpan, itemtext, 0.5, 0.5, rowSpanH, 1, itemRow.IsCanEdit, null, Convert.ToDouble(itemColumn.Width.ToDecimal()), true, HorizontalAlignment.Left));
                            }
                        }
                        else
                        {
                            // Both arms draw the same text box; the enabled argument ends up equal
                            // to the row's IsCanEdit either way.
                            if (!itemRow.IsCanEdit)
                            {
                                if (rowSpanH > 0)
                                {
                                    gridTb.Children.Add(TableHelper.CreateTextBox(itemRow, uiFormItems[itemColumn.Name], num, col, rowSpan, itemtext, 0.5, 0.5, rowSpanH, 1, itemRow.IsCanEdit, null, Convert.ToDouble(itemColumn.Width.ToDecimal()), true, HorizontalAlignment.Left));
                                }
                            }
                            else
                            {
                                if (rowSpanH > 0)
                                {
                                    gridTb.Children.Add(TableHelper.CreateTextBox(itemRow, uiFormItems[itemColumn.Name], num, col, rowSpan, itemtext, 0.5, 0.5, rowSpanH, 1, true, null, Convert.ToDouble(itemColumn.Width.ToDecimal()), true, HorizontalAlignment.Left));
                                }
                            }
                        }
                    }
                    else // 图片列
                    {
                        // Non-string columns keep their grid position with an empty cell.
                        gridTb.Children.Add(TableHelper.CreateTextBlock("", num, col, 0.5, 0.5, HorizontalAlignment.Center));
                    }
                    col++;
                }

                #region 添加按钮
                // Editable rows get a bordered cell with a delete button, and on the last data row
                // (num equal to Count) also the add-same-chapter button. Both pass ShowIdx as
                // their parameter to the TableHelper actions. Other rows get an empty cell in that
                // column.
                if (itemRow.IsCanEdit)
                {
                    #region 增加，删除按钮
                    var itemBorder = new Border()
                    {
                        BorderBrush = new SolidColorBrush(Colors.Gray),//设置列边框色
                        BorderThickness = new Thickness(0, 0, 0.5, 0.5),//设置列边框是1的独立框  
                    };
                    var stackSp = new StackPanel();
                    // 增加
                    var button = TableHelper.CreateButton("添加同章评价表", 40, addProjectSpecialized, itemRow.ShowIdx, HorizontalAlignment.Center);
                    button.Margin = new Thickness(0, 0, 10, 0);
                    if (num == detailTable.Count)
                    {
                        stackSp.Children.Add(button);
                    }
                    // 删除
                    button = TableHelper.CreateButton("删除评价表", 40, deleteProjectSpecialized, itemRow.ShowIdx, HorizontalAlignment.Center);
                    stackSp.Children.Add(button);

                    stackSp.Orientation = Orientation.Horizontal;
                    stackSp.HorizontalAlignment = HorizontalAlignment.Center;
                    stackSp.VerticalAlignment = VerticalAlignment.Center;
                    itemBorder.Child = stackSp;
                    Grid.SetRow(itemBorder, num);
                    Grid.SetRowSpan(itemBorder, 1);
                    // col is one past the last table column at this point, which is the operation
                    // column.
                    Grid.SetColumn(itemBorder, col);
                    Grid.SetColumnSpan(itemBorder, 1);
                    gridTb.Children.Add(itemBorder);
                    #endregion
                }
                else
                {
                    gridTb.Children.Add(TableHelper.CreateTextBlock("", num, col, 0.5, 0.5, HorizontalAlignment.Center));
                }

                #endregion
                num++;
            }
            gridTb.EndInit();
            // UpdateLayout runs the layout pass right away, so the new cells are measured before
            // the method returns.
            gridTb.UpdateLayout();
        }
        #endregion

        #region 分值表旧
        /// <summary>
        /// 创建分值表旧
        /// </summary>
        public void CreateYlZbDetailTable(
            Grid gridTb, 
            XElement detailEvaElement, 
            ProjectEditInfo prjInfo, 
            string addProjectSpecialized = null,
            string deleteProjectSpecialized = null, 
            string AddChildProjectSpecialized = null,
            string routedEventHandler = null, 
            FileVerification.Common.ThreadSafeObservableCollection<TechReviewArticles> detailTable = null)
        {
            // Same rebuild protocol as the new layout: nothing happens without rows or a grid, and
            // the target is cleared inside BeginInit and EndInit.
            if (detailTable == null || gridTb == null) { return; }
            gridTb.BeginInit();
            gridTb.Children.Clear();
            gridTb.RowDefinitions.Clear();
            gridTb.ColumnDefinitions.Clear();
            //初始化表格名称
            var item = prjInfo.AllProjectTableList.FirstOrDefault(p => p.Pid == detailEvaElement.Attribute("tableId").Value);
            // With no table matching the tableId attribute, the grid is left empty.
            if (item == null) { gridTb.EndInit(); return; }
            int num = 1;
            int col = 1;
            var count = detailTable.Count;
            // The header row gets 40 here instead of the new layout's 30.
            TableHelper.InitRows(1, 40, gridTb); // 表头
            TableHelper.InitRows(col - 1 + count, gridTb); // 不确定个数行数

            // Starts with four keys. The score and file-node keys are appended once the plate type
            // is known, and the header loop may replace them so that key positions keep lining up
            // with grid columns.
            var uiFormItems = new Dictionary<string, string>();
            uiFormItems.Add(ColumnCode.Num, TextBox);
            uiFormItems.Add(ColumnCode.TechnicalReviewCriteria, TitleTextBox);
            uiFormItems.Add(ColumnCode.DetailsEvaluationRequirements, DetailTextBox);
            uiFormItems.Add(ColumnCode.FilePage, FilePageTextBox);
            // The first entry named either pbbf or zbjsbjcb, in list order, gives the plate type.
            var zbjsbjcb = prjInfo.AllProjectNumberList.Where(x => x.WordFieldName == "pbbf" || x.WordFieldName == "zbjsbjcb").Select(x => x.Value).FirstOrDefault();
            string ShowScore = "";
            // ShowScore is read from pardx for JpBbjgb1 and from pardxFzbts for Fzbts. It is "0"
            // for Gtfab and Gtfabygeghj, and it stays empty for any other plate type.
            switch (zbjsbjcb)
            {
                case PlateType.JpBbjgb1:
                    ShowScore = prjInfo.AllProjectNumberList.Where(x => x.WordFieldName == "pardx").Select(x => x.Value).FirstOrDefault();
                    break;
                case PlateType.Gtfab:
                case PlateType.Gtfabygeghj:
                    ShowScore = "0";
                    break;
                case PlateType.Fzbts:
                    ShowScore = prjInfo.AllProjectNumberList.Where(x => x.WordFieldName == "pardxFzbts").Select(x => x.Value).FirstOrDefault();
                    break;
            }
            // Any '1' in ShowScore sets showScoreTop, e.g. "1" or "10". "0", an empty value or a
            // missing entry leave it false, and false splits the score column in two.
            var showScoreTop = !string.IsNullOrEmpty(ShowScore) && ShowScore.Contains("1");//分值上下显示
            uiFormItems.Add(PropotionScore, "");
            uiFormItems.Add(ColumnCode.FileNode, MultiComboBox);

            foreach (var itemColumn in item.TabColumns.ToList()) // 表头
            {
                if (string.IsNullOrEmpty(itemColumn.Width))
                    TableHelper.InitColumns(1, 50, gridTb, System.Windows.GridUnitType.Auto);
                else //按像素显示
                    TableHelper.InitColumns(1, Convert.ToDouble(itemColumn.Width) + 15, gridTb, System.Windows.GridUnitType.Pixel);
                // In the split case the PropotionScore column becomes two grid columns, each with
                // the column's width: 不超过分值 at col - 1 and 子项不超过分值合计 at the next index, with a
                // 添加同章评价表 header at fixed column 7. The dictionary then drops the score and
                // file-node keys and adds the two labels and FileNode back.
                if (itemColumn.Name == PropotionScore && showScoreTop == false)
                {
                    gridTb.Children.Add(TableHelper.CreateTextBlock("不超过分值", 0, col - 1, 1, 1, System.Windows.HorizontalAlignment.Center, tabHaedBackground: TableHelper.TabHaedBackground));
                    col++;
                    gridTb.Children.Add(TableHelper.CreateTextBlock("添加同章评价表", 0, 7, 1, 1, System.Windows.HorizontalAlignment.Center, tabHaedBackground: TableHelper.TabHaedBackground));

                    if (string.IsNullOrEmpty(itemColumn.Width))
                        TableHelper.InitColumns(1, 50, gridTb, System.Windows.GridUnitType.Auto);
                    else //按像素显示
                        TableHelper.InitColumns(1, Convert.ToDouble(itemColumn.Width) + 15, gridTb, System.Windows.GridUnitType.Pixel);
                    gridTb.Children.Add(TableHelper.CreateTextBlock("子项不超过分值合计", 0, col - 1, 1, 1, System.Windows.HorizontalAlignment.Center, tabHaedBackground: TableHelper.TabHaedBackground));
                    uiFormItems.Remove(PropotionScore);
                    uiFormItems.Remove(ColumnCode.FileNode);
                    uiFormItems.Add("不超过分值", "ShowPropotionScore");
                    uiFormItems.Add("子项不超过分值合计", "PropotionScoreTwo");
                    uiFormItems.Add(ColumnCode.FileNode, MultiComboBox);
                }
                else
                {
                    // Every other column's header shows its Name.
                    gridTb.Children.Add(TableHelper.CreateTextBlock(itemColumn.Name, 0, col - 1, 1, 1, System.Windows.HorizontalAlignment.Center, tabHaedBackground: TableHelper.TabHaedBackground));
                }
                col++;
            }

            #region 添加按钮
            if (detailTable != null)
            {
                // Same operation column rule as the new layout: it is added only when some row is
                // editable.
                if (detailTable.Any(x => x.IsCanEdit))
                {
                    TableHelper.InitColumns(1, 100, gridTb, System.Windows.GridUnitType.Pixel); // 不确定个数列宽
                    var border1 = TableHelper.CreateTextBlock("", 0, col - 1, 1, 1, System.Windows.HorizontalAlignment.Center, tabHaedBackground: TableHelper.TabHaedBackground);
                    gridTb.Children.Add(border1); // 操作
                }
            }
            #endregion
            int currentNumber = 1;
            foreach (var itemRow in detailTable)
            {
                col = 0;
                int rowSpan = 0;
                string itemtext = string.Empty;
                var rowH = 1;
                if (num <= detailTable.Count)
                {
                    // Same Title grouping as the new layout: -1 for a later member, the group size
                    // for the first.
                    if (detailTable.Any(x => x.Title == itemRow.Title && int.Parse(x.Idx) < int.Parse(itemRow.Idx)))
                    {
                        rowH = -1;
                    }
                    else
                    {
                        rowH = detailTable.Count(x => x.Title == itemRow.Title && int.Parse(x.Idx) > int.Parse(itemRow.Idx)) + 1;
                    }
                }
                foreach (var itemColumn in item.TabColumns.ToList()) // 表头
                {
                    var itemv = prjInfo.ValidateList.FirstOrDefault(a => a.Id == itemColumn.Id);
                    if (itemColumn.Identity) // 序号列
                    {
                        if (rowH > 0)
                        {
                            gridTb.Children.Add(TableHelper.CreateTextBlock(currentNumber.ToString(), num, col, 0.5, 0.5, HorizontalAlignment.Center, rowH));
                            currentNumber++;
                        }
                    }
                    else if (string.IsNullOrEmpty(itemv.Type) || itemv.Type == ValidateType.StringType)
                    {
                        var rowSpanH = rowH;
                        // The field is picked by position, so after a split the two label keys
                        // must sit where the two score columns are.
                        var field = uiFormItems.Keys.ToArray()[col];
                        if (field != ColumnCode.TechnicalReviewCriteria)
                        {
                            rowSpanH = 1;
                        }                        
                        // File-page cells behave as in the new layout.
                        if (field == ColumnCode.FilePage)
                        {
                            if (rowSpanH > 0)
                            {
                                gridTb.Children.Add(TableHelper.CreateTextBox(itemRow, uiFormItems[itemColumn.Name], num, col, rowSpan, itemtext, 0.5, 0.5, rowSpanH, 1, true, null, Convert.ToDouble(itemColumn.Width.ToDecimal()), true, HorizontalAlignment.Left));
                            }
                        }
                        else if ((rowSpanH > 0 && !showScoreTop && field == ColumnCode.TechnicalReviewCriteria) || field == "不超过分值" || field == "子项不超过分值合计")
                        {
                            // This branch takes the criteria cell of a group's first row when the
                            // score column is split, and either score label column. With
                            // showScoreTop true the criteria column falls to the text box below
                            // instead, bound to Title.
                            if (field == ColumnCode.TechnicalReviewCriteria)
                            {
                                //评审技术标准
                                gridTb.Children.Add(TableHelper.CreateTextBlock(itemRow.Title, num, col, 0.5, 0.5, System.Windows.HorizontalAlignment.Left, rowSpanH));
                            }
                            else
                            {
                                // MaxAndMinScore must contain '~'. The part before it fills 不超过分值;
                                // col is then advanced and the part after fills 子项不超过分值合计, e.g.
                                // "3~10" gives 3 and 10. The extra col++ keeps later TabColumns
                                // one grid column to the right.
                                gridTb.Children.Add(TableHelper.CreateTextBlock(itemRow.MaxAndMinScore.Split('~')[0], num, col, 0.5, 0.5, System.Windows.HorizontalAlignment.Center, rowSpanH, 1, null));
                                col++;
                                gridTb.Children.Add(TableHelper.CreateTextBlock(itemRow.MaxAndMinScore.Split('~')[1], num, col, 0.5, 0.5, System.Windows.HorizontalAlignment.Center, rowSpanH, 1, null));
                            }
                        }
                        else
                        {
                            // Same enabled rule as the new layout: the flag ends up equal to
                            // IsCanEdit.
                            if (!itemRow.IsCanEdit)
                            {
                                if (rowSpanH > 0)
                                {
                                    gridTb.Children.Add(TableHelper.CreateTextBox(itemRow, uiFormItems[itemColumn.Name], num, col, rowSpan, itemtext, 0.5, 0.5, rowSpanH, 1, itemRow.IsCanEdit, null, Convert.ToDouble(itemColumn.Width.ToDecimal()), true, HorizontalAlignment.Left));
                                }
                            }
                            else
                            {
                                if (rowSpanH > 0)
                                {
                                    gridTb.Children.Add(TableHelper.CreateTextBox(itemRow, uiFormItems[itemColumn.Name], num, col, rowSpan, itemtext, 0.5, 0.5, rowSpanH, 1, true, null, Convert.ToDouble(itemColumn.Width.ToDecimal()), true, HorizontalAlignment.Left));
                                }
                            }
                        }
                    }
                    else // 图片列
                    {
                        gridTb.Children.Add(TableHelper.CreateTextBlock("", num, col, 0.5, 0.5, HorizontalAlignment.Center));
                    }
                    col++;
                }

                #region 添加按钮
                // Same add and delete buttons as the new layout; the add button appears only on
                // the last data row.
                if (itemRow.IsCanEdit)
                {
                    #region 增加，删除按钮
                    var itemBorder = new Border()
                    {
                        BorderBrush = new SolidColorBrush(Colors.Gray),//设置列边框色
                        BorderThickness = new Thickness(0, 0, 0.5, 0.5),//设置列边框是1的独立框  
                    };
                    StackPanel stackSp = new StackPanel();
                    // 增加
                    var button = TableHelper.CreateButton("添加同章评价表", 40, addProjectSpecialized, itemRow.ShowIdx, HorizontalAlignment.Center);
                    button.Margin = new Thickness(0, 0, 10, 0);
                    if (num == detailTable.Count)
                    {
                        stackSp.Children.Add(button);
                    }
                    // 删除
                    button = TableHelper.CreateButton("删除评价表", 40, deleteProjectSpecialized, itemRow.ShowIdx, HorizontalAlignment.Center);
                    stackSp.Children.Add(button);

                    stackSp.Orientation = Orientation.Horizontal;
                    stackSp.HorizontalAlignment = HorizontalAlignment.Center;
                    stackSp.VerticalAlignment = VerticalAlignment.Center;
                    itemBorder.Child = stackSp;
                    Grid.SetRow(itemBorder, num);
                    Grid.SetRowSpan(itemBorder, 1);
                    Grid.SetColumn(itemBorder, col);
                    Grid.SetColumnSpan(itemBorder, 1);
                    gridTb.Children.Add(itemBorder);
                    #endregion
                }
                else
                {
                    gridTb.Children.Add(TableHelper.CreateTextBlock("", num, col, 0.5, 0.5, HorizontalAlignment.Center));
                }
                #endregion
                num++;
            }
            gridTb.EndInit();
            // Measures the rebuilt grid before returning, as the new layout does.
            gridTb.UpdateLayout();
        }
        #endregion

        #region 首要评审因素
        /// <summary>
        /// 主要评价表格
        /// </summary>
        /// <param name="gridTb">父级布局</param>
        /// <param name="primaryEvaElement">表格属性节点</param>
        /// <param name="prjInfo">项目信息</param>
        /// <param name="primaryEvaTable">主评价表格数据</param>
        public void CreateQuavoVelZbPrimaryTable(
            Grid gridTb, 
            XElement primaryEvaElement, 
            ProjectEditInfo prjInfo, 
            string addProjectSpecialized = null,
            string deleteProjectSpecialized = null, 
            string routedEventHandler = null,
            FileVerification.Common.ThreadSafeObservableCollection<PrimaryEvaluateInfo> primaryEvaTable = null,
            string pbbf = null, 
            ProjectNumberInfo jsbFjqxInfo = null, ProjectNumberInfo jsbFjqxZjInfo = null)
        {
            // With no rows or no grid, the previous content stays.
            if (primaryEvaTable == null || gridTb == null) { return; }
            gridTb.BeginInit();
            gridTb.Children.Clear();
            gridTb.RowDefinitions.Clear();
            gridTb.ColumnDefinitions.Clear();
            // Everything is drawn into gridTb2. This Border wraps it and becomes gridTb's only
            // child at the end, and its Loaded event restores the scroll position.
            var rootBorder = new Border();
            rootBorder.VerticalAlignment = System.Windows.VerticalAlignment.Top;
            //初始化表格名称
            var item = prjInfo.AllProjectTableList.FirstOrDefault(p => p.Pid == primaryEvaElement.Attribute("tableId").Value);
            // With no table matching the tableId attribute, gridTb is left empty.
            if (item == null) { gridTb.EndInit(); return; }

            // A pbbf equal to Commonn.JpBbjgb1 selects the JsbjcbzgbfyFz and Sjzgbfzfz numbers;
            // any other value selects JsbjcbzgbFyzj and Sjzgbfzzj.
            bool isJpshldjf = pbbf == Commonn.JpBbjgb1;
            var gridTb2 = new Grid();
            // num is the grid column; num2 is the grid row and also the displayed sequence number.
            int num = 1;
            int num2 = 1;
            var count = primaryEvaTable.Count;
            TableHelper.InitRows(1, 30, gridTb2); // 表头
            TableHelper.InitRows(num2 - 1 + count, gridTb2); // 不确定个数行数

            foreach (var itemColumn in item.TabColumns.ToList()) // 表头
            {
                if (string.IsNullOrEmpty(itemColumn.Width))
                    TableHelper.InitColumns(1, 50, gridTb2, System.Windows.GridUnitType.Auto);
                else //按像素显示
                    TableHelper.InitColumns(1, Convert.ToDouble(itemColumn.Width) + 15, gridTb2, System.Windows.GridUnitType.Pixel);
                gridTb2.Children.Add(TableHelper.CreateTextBlock(itemColumn.Name, 0, num - 1, 1, 1, System.Windows.HorizontalAlignment.Center, tabHaedBackground: TableHelper.TabHaedBackground));
                num++;
            }

            #region 添加按钮
            if (primaryEvaTable != null)
            {
                // The operation column is 170 pixels wide. It is added when any row IsEnabled or a
                // JsbjcbZgbfy row exists.
                if (primaryEvaTable.Any(x => x.IsEnabled) || primaryEvaTable.Any(x => x.FieldCode == JsbjcbZgbfy))
                {
                    TableHelper.InitColumns(1, 170, gridTb2, System.Windows.GridUnitType.Pixel); // 不确定个数列宽
                    var border1 = TableHelper.CreateTextBlock("", 0, num - 1, 1, 1, System.Windows.HorizontalAlignment.Center, tabHaedBackground: TableHelper.TabHaedBackground);
                    gridTb2.Children.Add(border1); // 操作
                }
            }
            #endregion

            // As in the detail tables, the field is picked by position through
            // Keys.ToArray()[num], and the binding path by the column's Name.
            var uiFormItems = new Dictionary<string, string>();
            uiFormItems.Add(EvaluateConfigName.Identity, DetailTextBox);
            uiFormItems.Add(ColumnCode.MainReviewFactors, MainFactorTextBox);
            uiFormItems.Add(ColumnCode.SubentryScore, SubentryScoreTextBox);
            uiFormItems.Add(ColumnCode.TechnicalReviewCriteria, CriteriaTextBox);
            uiFormItems.Add(FileNode, FileNodeTextBox);
            uiFormItems.Add(ColumnCode.FileNode, MultiComboBox);
            uiFormItems.Add(ColumnCode.Operation, "");

            // File-node options with a blank entry put first; an empty list means the multi-select
            // below is not drawn.
            var selectList = new ObservableCollection<string>();
            var selectInfo = prjInfo.SelectList.Where(v => v.Type == SelectType.FileNode).FirstOrDefault();
            if (selectInfo != null)
            {
                foreach (var option in selectInfo.OptionList)
                {
                    selectList.Add(option.Value);
                }
                if (!selectList.Contains(""))
                {
                    selectList.Insert(0, "");
                }
            }
            foreach (var itemRow in primaryEvaTable)
            {
                num = 0;
                int rowSpan = 0;
                string itemtext = string.Empty;
                var rowH = 1;
                var colH = 1;
                var colHPSYS = 1;
                if (num2 <= primaryEvaTable.Count)
                {
                    // Three groupings decide the spans: Content for the main-factor column, PSFF
                    // for the subentry-score column and PSYS for the criteria column. Each follows
                    // the detail-table rule (-1 for a later member, the group size for the first).
                    // Content and PSYS order Idx through FormatHelper.SortIdxCompare, while PSFF
                    // uses int.Parse.
                    if (primaryEvaTable.Any(x => x.Content == itemRow.Content && x.Idx != itemRow.Idx && FormatHelper.SortIdxCompare(itemRow.Idx, x.Idx, false)))
                    {
                        rowH = -1;
                    }
                    else
                    {
                        rowH = primaryEvaTable.Count(x => x.Content == itemRow.Content && x.Idx != itemRow.Idx && FormatHelper.SortIdxCompare(x.Idx, itemRow.Idx, false)) + 1;
                    }
                    if (primaryEvaTable.Any(x => x.PSFF == itemRow.PSFF && x.Idx != itemRow.Idx && int.Parse(x.Idx) < int.Parse(itemRow.Idx)))
                    {
                        colH = -1;
                    }
                    else
                    {
                        colH = primaryEvaTable.Count(x => x.PSFF == itemRow.PSFF && x.Idx != itemRow.Idx && int.Parse(x.Idx) > int.Parse(itemRow.Idx)) + 1;
                    }
                    if (primaryEvaTable.Any(x => x.PSYS == itemRow.PSYS && x.Idx != itemRow.Idx && FormatHelper.SortIdxCompare(itemRow.Idx, x.Idx, false)))
                    {
                        colHPSYS = -1;
                    }
                    else
                    {
                        colHPSYS = primaryEvaTable.Count(x => x.PSYS == itemRow.PSYS && x.Idx != itemRow.Idx && FormatHelper.SortIdxCompare(x.Idx, itemRow.Idx, false)) + 1;
                    }
                }
                foreach (var itemColumn in item.TabColumns.ToList()) // 表头
                {
                    var itemv = prjInfo.ValidateList.FirstOrDefault(a => a.Id == itemColumn.Id);
                    if (itemColumn.Identity) // 序号列
                    {
                        // Every row is numbered with num2, without merging.
                        gridTb2.Children.Add(TableHelper.CreateTextBlock(num2.ToString(), num2, num, 0.5, 0.5, System.Windows.HorizontalAlignment.Center));
                    }
                    else if (string.IsNullOrEmpty(itemv.Type) || itemv.Type == ValidateType.StringType)
                    {
                        var rowH1 = 1;
                        var field = uiFormItems.Keys.ToArray()[num];
                        // Only those three fields span their groups; all other fields are one row
                        // high.
                        switch (field)
                        {
                            case ColumnCode.MainReviewFactors:
                                rowH1 = rowH;
                                break;
                            case ColumnCode.SubentryScore:
                                rowH1 = colH;
                                break;
                            case ColumnCode.TechnicalReviewCriteria:
                                rowH1 = colHPSYS;
                                break;
                        }
                        // Branches are tried in order and the first match wins. KaiFanBi rows get
                        // a multi-select for the file-node field, bound to the Value of
                        // jsbFjqxZjInfo, so that entry must be non-null. It is preselected from
                        // that Value split on ';'. With no options, nothing is drawn in the cell.
                        if (itemRow.PSYS == ProportionSystems.KaiFanBi && field == ColumnCode.FileNode)
                        {
                            if (selectList.Count > 0)
                            {
                                //设置下拉框默认值
                                var zlhtz = (jsbFjqxZjInfo.Value ?? "").Split(';').Where(x => !string.IsNullOrEmpty(x)).ToArray();
                                var ngTemp = new CheckComboBoxData
                                {
                                    Items = selectList,
                                    SelectItems = new ObservableCollection<string>(zlhtz),
                                };
                                gridTb2.Children.Add(TableHelper.CreateMultiComboBox(jsbFjqxZjInfo, "Value", num2, num, ngTemp, itemRow.FileNodeNew, 0, null, gridTb.DataContext));
                            }
                        }
                        else if (itemRow.FieldCode == JsbjcbZgbfy && field == FileNode)
                        {
                            // The precision number for JsbjcbZgbfy rows is JsbjcbzgbfyFz or
                            // JsbjcbzgbFyzj, chosen by isJpshldjf.
                            var addpbbf = prjInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == (isJpshldjf ? "JsbjcbzgbfyFz" : "JsbjcbzgbFyzj"));
                            // PSBZ is a format string with two slots. A value of "0" blanks slot 0
                            // and puts "%" in slot 1, "1" does the reverse, and any other value or
                            // a missing entry puts "%" in both.
                            var value = string.Format(itemRow.PSBZ, addpbbf?.Value == "0" ? "" : "%", addpbbf?.Value == "1" ? "" : "%");
                            gridTb2.Children.Add(TableHelper.CreateTextBlock(value, num2, num, 0.5, 0.5, System.Windows.HorizontalAlignment.Center));
                        }
                        else if (itemRow.FieldCode == JsbjcbZgbfz && field == FileNode)
                        {
                            var precisionZGBFZ = prjInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == (isJpshldjf ? "Sjzgbfzfz" : "Sjzgbfzzj"));
                            // Here PSBZ has three slots, one for each precision value "2", "3" and
                            // "4". The matching slot is blank and the others get "%", e.g. "3"
                            // gives %, blank, %.
                            gridTb2.Children.Add(TableHelper.CreateTextBlock(string.Format(itemRow.PSBZ, precisionZGBFZ?.Value == "2" ? "" : "%", precisionZGBFZ?.Value == "3" ? "" : "%", precisionZGBFZ?.Value == "4" ? "" : "%"), num2, num, 0.5, 0.5, System.Windows.HorizontalAlignment.Center));
                        }
                        else if (itemRow.IsHide && field == ColumnCode.FileNode)
                        {
                            // Hidden rows show the file-node field through this class's own
                            // CreateTextBox rather than TableHelper's: read-only, light gray text,
                            // spanning rowH1.
                            gridTb2.Children.Add(CreateTextBox(itemRow, uiFormItems[itemColumn.Name], num2, num, rowSpan, itemtext, 0.5, 0.5, rowH1, 1, false, new SolidColorBrush(Colors.LightGray), null, Convert.ToDouble(itemColumn.Width.ToDecimal()), true, HorizontalAlignment.Center));
                        }
                        else if (field == FileNode && itemRow.PSYS == ProportionSystems.KaiFanBi)
                        {
                            gridTb2.Children.Add(TableHelper.CreateTextBox(jsbFjqxInfo, "Value", num2, num, rowSpan, itemtext, 0.5, 0.5, rowH1, 1, true, null, Convert.ToDouble(itemColumn.Width.ToDecimal()), true, HorizontalAlignment.Left));
                        }
                        else
                        {
                            // A later row of a merged group (rowH1 -1) draws nothing in that
                            // column.
                            if (rowH1 > 0)
                            {
                                // Hidden non-KaiFanBi rows get the gray read-only box; other rows
                                // get a TableHelper box with false passed as its enabled argument.
                                // File-node text is left-aligned and the rest centred.
                                if (itemRow.IsHide && itemRow.PSYS != ProportionSystems.KaiFanBi)
                                {
                                    gridTb2.Children.Add(CreateTextBox(itemRow, uiFormItems[itemColumn.Name], num2, num, rowSpan, itemtext, 0.5, 0.5, rowH1, 1, false, new SolidColorBrush(Colors.LightGray), null, Convert.ToDouble(itemColumn.Width.ToDecimal()), true, field == FileNode ? HorizontalAlignment.Left : HorizontalAlignment.Center));
                                }
                                else
                                {
                                    gridTb2.Children.Add(TableHelper.CreateTextBox(itemRow, uiFormItems[itemColumn.Name], num2, num, rowSpan, itemtext, 0.5, 0.5, rowH1, 1, false, null, Convert.ToDouble(itemColumn.Width.ToDecimal()), true, field == FileNode ? HorizontalAlignment.Left : HorizontalAlignment.Center));
                                }
                            }
                        }
                    }
                    else // 图片列
                    {
                        gridTb2.Children.Add(TableHelper.CreateTextBlock("", num2, num, 0.5, 0.5, System.Windows.HorizontalAlignment.Center));
                    }
                    num++;
                }

                #region 添加按钮
                // JsbFjqx rows get the add button, or the modify button when IsHide is set. It
                // passes the row itself to TableHelper.AddChildProjectSpecialized, which is
                // reached through the using static import.
                if (itemRow.FieldCode == JsbFjqx)
                {
                    var itemBorder = new Border()
                    {
                        BorderBrush = new SolidColorBrush(Colors.Gray),//设置列边框色
                        BorderThickness = new Thickness(0, 0, 0.5, 0.5),//设置列边框是1的独立框  
                    };
                    StackPanel stackSp = new StackPanel();
                    Button button;
                    if (itemRow.IsHide)
                    {
                        button = TableHelper.CreateButton("修改单个评审因素", 130, AddChildProjectSpecialized, itemRow, HorizontalAlignment.Left);
                        button.Height = 35;
                    }
                    else
                    {
                        button = TableHelper.CreateButton("添加单个评审因素", 130, AddChildProjectSpecialized, itemRow, HorizontalAlignment.Left);
                        button.Height = 35;
                    }
                    stackSp.Children.Add(button);
                    stackSp.Orientation = Orientation.Horizontal;
                    stackSp.HorizontalAlignment = HorizontalAlignment.Center;
                    stackSp.VerticalAlignment = VerticalAlignment.Center;
                    itemBorder.Child = stackSp;
                    Grid.SetRow(itemBorder, num2);
                    Grid.SetRowSpan(itemBorder, 1);
                    Grid.SetColumn(itemBorder, num);
                    Grid.SetColumnSpan(itemBorder, 1);
                    gridTb2.Children.Add(itemBorder);
                } 
                else if (itemRow.FieldCode == JsbjcbZgbfz)
                {
                    // JsbjcbZgbfz rows get a label and a yes/no combo box whose SelectedItem is
                    // bound two-way to the Value of Sjzgbfzfz or Sjzgbfzzj. With no YesOrNo select
                    // list, the row gets no operation cell at all.
                    var itemBorder = new Border()
                    {
                        BorderBrush = new SolidColorBrush(Colors.Gray),//设置列边框色
                        BorderThickness = new Thickness(0, 0, 0.5, 0.5),//设置列边框是1的独立框  
                    };
                    StackPanel stackSp = new StackPanel();
                    var tbYjbs = new FieldTextBox();
                    tbYjbs.Background = new SolidColorBrush(Colors.Transparent);
                    tbYjbs.IsReadOnly = true;
                    tbYjbs.BorderThickness = new Thickness(0);
                    tbYjbs.HorizontalAlignment = HorizontalAlignment.Left;
                    tbYjbs.VerticalAlignment = VerticalAlignment.Center;
                    tbYjbs.TextWrapping = TextWrapping.Wrap;
                    tbYjbs.MaxWidth = 180;
                    tbYjbs.Text = "要求的已精确的字段：";
                    stackSp.Children.Add(tbYjbs);
                    var temp = prjInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == (isJpshldjf ? "Sjzgbfzfz" : "Sjzgbfzzj"));
                    var selectInfo2 = prjInfo.SelectList.Where(v => v.Type == SelectType.YesOrNo).FirstOrDefault();
                    if (selectInfo2 != null)
                    {
                        var items = new List<string>();
                        foreach (var option in selectInfo2.OptionList)
                        {
                            items.Add(option.Value);
                        }

                        // A blank option is put first when the list has none.
                        if (!items.Contains(""))
                        {
                            items.Insert(0, "");
                        }
                        var ngTemp = new NoMouseWheelCombox();
                        // The CreateDinputCmb style is applied only when the resource is found.
                        var styleValue = Application.Current.TryFindResource("CreateDinputCmb");
                        if (styleValue != null)
                        {
                            ngTemp.Style = styleValue as Style;
                        }
                        ngTemp.DataContext = temp;
                        ngTemp.ItemsSource = items;
                        Binding binding = new Binding();
                        binding.Path = new PropertyPath("Value");
                        binding.Mode = BindingMode.TwoWay;
                        ngTemp.SetBinding(Selector.SelectedItemProperty, binding);
                        ngTemp.Height = 25;
                        // Selection changes raised before the combo box is loaded, such as the
                        // binding's initial value, are ignored. A later change saves the
                        // ScrollViewer offsets and rebuilds the whole table with the same
                        // arguments, so the JsbjcbZgbfz text reads the new precision value.
                        // Setting e.Handled stops the event from bubbling further.
                        ngTemp.AddHandler(Selector.SelectionChangedEvent, (RoutedEventHandler)delegate (object s, RoutedEventArgs e)
                        {
                            if ((s as ComboBox).IsLoaded)
                            {
                                //记录当前位置
                                var parent = gridTb.Parent as ScrollViewer;
                                // Only a ScrollViewer that is gridTb's direct parent is recorded.
                                if (parent != null)
                                {
                                    scrollHorizontalOffset = parent.HorizontalOffset;
                                    scrollVerticalOffset = parent.VerticalOffset;
                                }
                                //重新渲染
                                CreateQuavoVelZbPrimaryTable(gridTb, primaryEvaElement, prjInfo, addProjectSpecialized, deleteProjectSpecialized, routedEventHandler, primaryEvaTable, pbbf, jsbFjqxInfo, jsbFjqxZjInfo);
                            }
                            e.Handled = true;
                        });
                        stackSp.Children.Add(ngTemp);
                        stackSp.Orientation = Orientation.Horizontal;
                        stackSp.HorizontalAlignment = HorizontalAlignment.Center;
                        stackSp.VerticalAlignment = VerticalAlignment.Center;
                        itemBorder.Child = stackSp;
                        Grid.SetRow(itemBorder, num2);
                        Grid.SetRowSpan(itemBorder, 1);
                        Grid.SetColumn(itemBorder, num);
                        Grid.SetColumnSpan(itemBorder, 1);
                        gridTb2.Children.Add(itemBorder);
                    }
                }
                else if (itemRow.FieldCode == JsbjcbZgbfy)
                {
                    // JsbjcbZgbfy rows get a label and a 修改 button when the precision number is
                    // not "0", otherwise a 添加 button. Both run AddPrecisionSpecialized with the
                    // number and that flag. The number entry must exist, because temp.Value is
                    // read directly.
                    var itemBorder = new Border()
                    {
                        BorderBrush = new SolidColorBrush(Colors.Gray),//设置列边框色
                        BorderThickness = new Thickness(0, 0, 0.5, 0.5),//设置列边框是1的独立框  
                    };
                    StackPanel stackSp = new StackPanel();
                    var tbYjbs = new FieldTextBox();
                    tbYjbs.Background = new SolidColorBrush(Colors.Transparent);
                    tbYjbs.IsReadOnly = true;
                    tbYjbs.BorderThickness = new Thickness(0);
                    tbYjbs.HorizontalAlignment = HorizontalAlignment.Left;
                    tbYjbs.VerticalAlignment = VerticalAlignment.Center;
                    tbYjbs.TextWrapping = TextWrapping.Wrap;
                    tbYjbs.MaxWidth = 110;
                    tbYjbs.Text = "经比例折算的得分可供怎样精确的资质评分结果为:";
                    stackSp.Children.Add(tbYjbs);
                    var temp = prjInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == (isJpshldjf ? "JsbjcbzgbfyFz" : "JsbjcbzgbFyzj"));
                    Button button;
                    if (temp.Value != "0")
                    {
                        button = TableHelper.CreateButton("修改", 70, AddPrecisionSpecialized, new object[] { temp, true }, HorizontalAlignment.Left);
                        button.Height = 35;
                    }
                    else
                    {
                        button = TableHelper.CreateButton("添加", 70, AddPrecisionSpecialized, new object[] { temp, false }, HorizontalAlignment.Left);
                        button.Height = 35;
                    }
                    // The click also saves the scroll offsets, which the Loaded handler of the
                    // next rebuild restores.
                    button.Click += delegate (object o, RoutedEventArgs e)
                    {
                        //记录当前位置
                        var parent2 = gridTb.Parent as ScrollViewer;
                        if (parent2 != null)
                        {
                            scrollHorizontalOffset = parent2.HorizontalOffset;
                            scrollVerticalOffset = parent2.VerticalOffset;
                        }
                    };
                    button.Margin = new Thickness(5, 0, 0, 0);
                    stackSp.Children.Add(button);
                    stackSp.Orientation = Orientation.Horizontal;
                    stackSp.HorizontalAlignment = HorizontalAlignment.Center;
                    stackSp.VerticalAlignment = VerticalAlignment.Center;
                    itemBorder.Child = stackSp;
                    Grid.SetRow(itemBorder, num2);
                    Grid.SetRowSpan(itemBorder, 1);
                    Grid.SetColumn(itemBorder, num);
                    Grid.SetColumnSpan(itemBorder, 1);
                    gridTb2.Children.Add(itemBorder);
                }
                else
                {
                    // Rows without a special field code get an empty cell in the operation column.
                    gridTb2.Children.Add(TableHelper.CreateTextBlock("", num2, num, 0.5, 0.5, System.Windows.HorizontalAlignment.Center));
                }
                #endregion
                // The next data row goes one grid row down.
                num2++;
            }
            if (gridTb2 == null) { return; }
            rootBorder.Child = gridTb2;
            // Loaded fires when a new root Border enters the tree, which happens after every
            // rebuild. It scrolls the parent ScrollViewer back to the saved offsets.
            rootBorder.Loaded += delegate (object o, RoutedEventArgs e)
            {
                if (rootBorder.IsLoaded)
                {
                    //记录当前位置
                    var parent = gridTb.Parent as ScrollViewer;
                    if (parent != null)
                    {
                        parent.ScrollToHorizontalOffset(scrollHorizontalOffset);
                        parent.ScrollToVerticalOffset(scrollVerticalOffset);
                    }
                }
            };
            // The wrapped inner grid becomes the only child of gridTb.
            gridTb.Children.Add(rootBorder);
            gridTb.EndInit();
        }
        #endregion
        /// <summary>
        /// Builds one input cell: a FieldTextBox inside a Border with a 1-pixel right and bottom
        /// edge, placed at the given grid row, column and spans. A maxLength of 0 leaves
        /// MaxByteLength unset, a width of 0 or less leaves the width automatic, and an empty
        /// bindingPath leaves the text unbound.
        /// </summary>
        public static Border CreateTextBox(object bindingSource, string bindingPath, int row, int column, int maxLength, string inputValid, double right, double bottom, int rowSpan = 1, int columnSpan = 1, bool IsEnabled = true, Brush foreground = null, Brush tabHaedBackground = null, double width = 0, bool isHasBorder = true, HorizontalAlignment horizontalAlignment = HorizontalAlignment.Left)
        {
            var item = new Border()
            {
                BorderBrush = TableHelper.TabHaedBackground,//设置边框色
                BorderThickness = new Thickness(0, 0, 1, 1)//设置边框是1的独立框 
            };
            var tell = new FieldTextBox();
            // The box is borderless when isHasBorder is false or the cell is not enabled.
            if (!isHasBorder || !IsEnabled)
            {
                tell.BorderThickness = new Thickness(0);
            }
            if (foreground != null)
            {
                tell.Foreground = foreground;
            }
            tell.HorizontalAlignment = HorizontalAlignment.Stretch;
            tell.HorizontalContentAlignment = horizontalAlignment;
            tell.VerticalAlignment = VerticalAlignment.Center;
            tell.VerticalContentAlignment = VerticalAlignment.Center;
            tell.TextWrapping = TextWrapping.Wrap;
            tell.Margin = new Thickness(5);
            // UndoLimit 0 keeps no undo history. AcceptsReturn with wrapping allows multi-line
            // text, and every cell is at least 35 high.
            tell.UndoLimit = 0;
            tell.AcceptsReturn = true;
            tell.MinHeight = 35;
            if (maxLength != 0)
            {
                tell.MaxByteLength = maxLength;
            }
            // A cell that is not enabled remains an enabled control but is made read-only, with a
            // transparent background and no border.
            if (IsEnabled)
            {
                tell.IsEnabled = true;
            }
            else
            {
                tell.Background = new SolidColorBrush(Colors.Transparent);
                tell.IsReadOnly = true;
                tell.BorderThickness = new Thickness(0);
            }
            if (!string.IsNullOrEmpty(bindingPath))
            {
                // Edits flow back to the source property through a two-way binding on Text; the
                // switch has only its default case.
                Binding binding = new Binding();
                binding.Source = bindingSource;
                switch (bindingPath)
                {
                    default:
                        {
                            binding.Path = new PropertyPath(bindingPath);
                            binding.Mode = BindingMode.TwoWay;
                            tell.SetBinding(System.Windows.Controls.TextBox.TextProperty, binding);
                            break;
                        }
                }
            }
            if (width > 0)
            {
                tell.Width = width;
            }
            // A null inputValid leaves ValidRegex unset.
            if (inputValid != null)
            {
                tell.ValidRegex = inputValid;
            }
            if (tabHaedBackground != null)
            {
                item.Background = tabHaedBackground;
            }
            tell.AddHandler(TextBoxBase.LostFocusEvent, (RoutedEventHandler)((object s, RoutedEventArgs e) =>
            {

            }));
            item.Child = tell;
            // Grid placement is set on the Border, because the Border is what the caller adds to
            // the grid.
            Grid.SetRow(item, row);
            Grid.SetRowSpan(item, rowSpan);
            Grid.SetColumn(item, column);
            Grid.SetColumnSpan(item, columnSpan);
            return item;
        }        
    }
}
