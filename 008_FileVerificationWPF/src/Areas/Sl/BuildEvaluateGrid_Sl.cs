/*
 * Builds the WPF grids that show a project's detail evaluation table and its expert evaluation
 * table, filling a Grid cell by cell from a TechReviewArticles or PrimaryEvaluateInfo collection
 * plus the column, validation and option lists held in ProjectEditInfo. The four Build overrides
 * each pick one builder by comparing version strings from the view model through
 * FormatHelper.SortIdxCompare, except the Swb detail override, which always takes the older detail
 * layout. Every builder clears the target grid between BeginInit and EndInit and maps header texts
 * to binding paths through a local dictionary. Rows that share a title, content or other key are
 * merged: the first row of the group gets a row span and later rows skip that cell. The expert
 * builders draw into a nested Grid inside a top-aligned Border that becomes the target grid's only
 * child, and CreateSlZbPrimaryTable_Over4_19 rebuilds itself from its own combo box while keeping
 * a parent ScrollViewer's position in two instance fields.
 */
using FileVerification.Common;
using FileVerification.WPFBase.Core;
using FileVerification.WPFBase.CustomControls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Xml.Linq;
using FileVerification.Model;

namespace FileVerification.WPF.Areas.Sl
{
    /// <summary>
    /// 表格，使用Grid显示，Grid自动填充时速度比Table快
    /// </summary>
    public class BuildEvaluateGrid_Sl : BuildEvaluateBuss
    {
        private System.Windows.Controls.CheckBox checkBox1;
        private System.Windows.Controls.CheckBox checkBox2;
        private System.Windows.Controls.CheckBox checkBox3;
        private System.Windows.Controls.CheckBox checkBox4;
        private System.Windows.Controls.CheckBox checkBox5;
        /// <summary>
        /// Horizontal offset of the ScrollViewer that is the target grid's parent. It is saved
        /// before CreateSlZbPrimaryTable_Over4_19 rebuilds and applied again when the new root
        /// border loads. It starts at 0, so the first build scrolls to the left edge.
        /// </summary>
        private double scrollOffsetX;
        /// <summary>
        /// Vertical counterpart of scrollOffsetX, saved and restored at the same points. It also
        /// starts at 0, so the first load of the expert table scrolls to the top.
        /// </summary>
        private double scrollOffsetY;

        //内容设置
        public override void BuildDetailEvaluateGrid(FileVerification.WPF.ViewModel.DetailEvaluateViewModel detailVm,  XElement detailEvaElement,
            ProjectEditInfo prjInfo, ThreadSafeObservableCollection<TechReviewArticles> detailTable,
            Grid GridTb, string tabId = "")
        {
            // The view model is kept on the base class. Within this method it is read only for the
            // configured update version that picks the builder.
            this.ViewModel = detailVm;
            // A true result of SortIdxCompare(ConfigUpdateVersion, Version1110, true) selects the
            // newer detail layout, whose key set is fixed in code and which has an add and delete
            // column. Otherwise the older layout is built, and its columns come from the table
            // configuration. Both builders receive the same _Sl event name constants.
            if (FormatHelper.SortIdxCompare(detailVm.CurrentProjectInfo.UpdateVersionInfo.ConfigUpdateVersion,
                    StaticConstNames.Version1110, true))
            {
                //1110及以上新版设置
                CreateSlZbDetailTableNew(GridTb, detailEvaElement,prjInfo, StaticConstNames.EvEtableTr_AddProject_Sl,
                    StaticConstNames.EvEtableTr_DeleteProject_Sl, StaticConstNames.EvEtableTr_AddChildProject_Sl,
                    StaticConstNames.EvEtableTr_RoutedEvent_Sl, detailTable);
            }
            else
            {
                // tabId is not passed to either builder. The newer one finds its table by a fixed
                // name in prjInfo, and this older one finds it through the tabId attribute of
                // detailEvaElement.
                CreateSlZbDetailTable(GridTb, detailEvaElement, prjInfo, StaticConstNames.EvEtableTr_AddProject_Sl,
                StaticConstNames.EvEtableTr_DeleteProject_Sl, StaticConstNames.EvEtableTr_AddChildProject_Sl,
                StaticConstNames.EvEtableTr_RoutedEvent_Sl, detailTable);
            }
        }

        /// <summary>
        /// Unlike BuildDetailEvaluateGrid, this override makes no version check and always uses the
        /// older detail layout, so its columns always come from the configured table found through
        /// detailEvaElement's tabId attribute.
        /// </summary>
        public override void BuildDetailEvaluateSwbGrid(FileVerification.WPF.ViewModel.DetailEvaluateViewModel detailVm,
         XElement detailEvaElement, ProjectEditInfo prjInfo, ThreadSafeObservableCollection<TechReviewArticles> detailTable, Grid GridTb,
         string tabId = "")
        {
            this.ViewModel = detailVm;
            CreateSlZbDetailTable(GridTb, detailEvaElement, prjInfo, StaticConstNames.EvEtableTr_AddProject_Sl,
                StaticConstNames.EvEtableTr_DeleteProject_Sl, StaticConstNames.EvEtableTr_AddChildProject_Sl,
                StaticConstNames.EvEtableTr_RoutedEvent_Sl, detailTable);
        }


        //评议设置
        public override void BuildPrimaryEvaluateGrid(FileVerification.WPF.ViewModel.PrimaryEvaluateTableViewModel detailVm, XElement primaryEvaElement,
            ProjectEditInfo prjInfo, ThreadSafeObservableCollection<PrimaryEvaluateInfo> detailTable, Grid GridTb, string tabId = "")
        {
            // Value of the first project number whose WordFieldName is "anqwmRate", or null when
            // there is none. It is passed only to the Over4_19 builder, which uses it to choose
            // the word field names behind its check-mark rows.
            var anqwmRateValue =
                prjInfo.AllProjectNumberList.Where(x => x.WordFieldName == "anqwmRate").Select(x => x.Value)
                    .FirstOrDefault();

            // The choice has three outcomes. A true SortIdxCompare of the configured version
            // against Version1110 selects CreateSlZbPrimaryTable_Over4_19. Otherwise the current
            // update version is compared with ServerVersion4189 to choose between the NewVersion
            // builder and the oldest one.
            if (FormatHelper.SortIdxCompare(detailVm.CurrentProjectInfo.UpdateVersionInfo.ConfigUpdateVersion, StaticConstNames.Version1110, true))
            {
                CreateSlZbPrimaryTable_Over4_19(GridTb, primaryEvaElement, prjInfo,
                    StaticConstNames.EvEtableTr_AddProject_Sl,
                    StaticConstNames.EvEtableTr_DeleteProject_Sl, StaticConstNames.EvEtableTr_RoutedEvent_Sl,
                    detailTable, anqwmRateValue);
            }
            else
            {
                // The NewVersion builder adds a remark column merged by PSFF. The oldest builder
                // has no remark column and instead builds a composite Content cell for rows marked
                // sffzFieldHint.
                if (FormatHelper.SortIdxCompare(detailVm.CurrentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion, StaticConstNames.ServerVersion4189, false))
                {
                    //0110.0009.0001.4188及以下评议设置新版本
                    CreateSlZbPrimaryTable_NewVersion(GridTb, primaryEvaElement, prjInfo,
                        StaticConstNames.EvEtableTr_AddProject_Sl, StaticConstNames.EvEtableTr_DeleteProject_Sl,
                        StaticConstNames.EvEtableTr_RoutedEvent_Sl, detailTable);
                    // Returning here keeps the oldest builder below from running, which would
                    // otherwise clear the grid again and replace the table just built.
                    return;
                }
                // Reached only when both version tests return false.
                CreateSlZbPrimaryTable(GridTb, primaryEvaElement, prjInfo, StaticConstNames.EvEtableTr_AddProject_Sl,
                    StaticConstNames.EvEtableTr_DeleteProject_Sl, StaticConstNames.EvEtableTr_RoutedEvent_Sl,
                    detailTable);
            }
        }
        /// <summary>
        /// Same three-way version choice as BuildPrimaryEvaluateGrid. Unlike the detail pair, the
        /// Swb variant of the expert table does follow the version checks.
        /// </summary>
        public override void BuildPrimaryEvaluateSwbGrid(FileVerification.WPF.ViewModel.PrimaryEvaluateTableViewModel detailVm, XElement primaryEvaElement,
     ProjectEditInfo prjInfo, ThreadSafeObservableCollection<PrimaryEvaluateInfo> detailTable, Grid GridTb, string tabId = "")
        {
            var anqwmRateValue =
                prjInfo.AllProjectNumberList.Where(x => x.WordFieldName == "anqwmRate").Select(x => x.Value)
                    .FirstOrDefault();

            if (FormatHelper.SortIdxCompare(detailVm.CurrentProjectInfo.UpdateVersionInfo.ConfigUpdateVersion, StaticConstNames.Version1110, true))
            {
                CreateSlZbPrimaryTable_Over4_19(GridTb, primaryEvaElement, prjInfo,
                    StaticConstNames.EvEtableTr_AddProject_Sl,
                    StaticConstNames.EvEtableTr_DeleteProject_Sl, StaticConstNames.EvEtableTr_RoutedEvent_Sl,
                    detailTable, anqwmRateValue);
            }
            else
            {
                if (FormatHelper.SortIdxCompare(detailVm.CurrentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion, StaticConstNames.ServerVersion4189, false))
                {
                    //0110.0009.0001.4188及以下评议设置新版本
                    CreateSlZbPrimaryTable_NewVersion(GridTb, primaryEvaElement, prjInfo,
                        StaticConstNames.EvEtableTr_AddProject_Sl, StaticConstNames.EvEtableTr_DeleteProject_Sl,
                        StaticConstNames.EvEtableTr_RoutedEvent_Sl, detailTable);
                    // Same early return as in BuildPrimaryEvaluateGrid, so only one expert layout
                    // is built per call.
                    return;
                }
                CreateSlZbPrimaryTable(GridTb, primaryEvaElement, prjInfo, StaticConstNames.EvEtableTr_AddProject_Sl,
                    StaticConstNames.EvEtableTr_DeleteProject_Sl, StaticConstNames.EvEtableTr_RoutedEvent_Sl,
                    detailTable);
            }
        }


        #region 创建表格

        #region 写入详评各科文字表

        /// <summary>
        /// 详评新版本，包含删除评议功能
        /// </summary>
        /// <param name="gridTb"></param>
        /// <param name="detailEvaElement"></param>
        /// <param name="prjInfo"></param>
        /// <param name="addProjectSpecialized"></param>
        /// <param name="deleteProjectSpecialized"></param>
        /// <param name="AddChildProjectSpecialized"></param>
        /// <param name="routedEventHandler"></param>
        /// <param name="detailTable"></param>
        public  void CreateSlZbDetailTableNew(Grid gridTb, XElement detailEvaElement,
            ProjectEditInfo prjInfo, string addProjectSpecialized = null, string deleteProjectSpecialized = null,
            string AddChildProjectSpecialized = null, string routedEventHandler = null,
            ThreadSafeObservableCollection<TechReviewArticles> detailTable = null)
        {
            // A null collection or grid makes the call a no-op and leaves the grid untouched. Past
            // this point the grid is being rebuilt, so every exit below must call EndInit to pair
            // with BeginInit.
            if (detailTable == null || gridTb == null)
                return;
            // Children and both definition collections are emptied before anything is added, so
            // every index used below refers to a blank grid. A second call on the same grid
            // replaces the table rather than appending to it.
            gridTb.BeginInit();
            gridTb.Children.Clear();
            gridTb.RowDefinitions.Clear();
            gridTb.ColumnDefinitions.Clear();
            // If no table with this name is configured, the method calls EndInit and returns. The
            // grid is then left cleared.
            var currentDetailTable =
                prjInfo.AllProjectTableList.FirstOrDefault(p => p.Name == StaticConstNames.fcdwzbpgName);
            if (currentDetailTable == null)
            {
                gridTb.EndInit();
                return;
            }
            // row is the grid row of the next data line. Row 0 holds the headers, so data starts
            // at 1, and row equals detailTable.Count on the last item, which the add-button test
            // below relies on.
            int row = 1;
            //创建表头
            int col = 1;
            int count = detailTable.Count;
            // One header row of height 30 is added, then one row per item; col is still 1 here, so
            // col - 1 + count equals count. For example, five items give six rows: 0 for headers
            // and 1 to 5 for data.
            TableHelper.InitRows(1, 30, gridTb); //header
            TableHelper.InitRows(col - 1 + count, gridTb);

            // Maps each column's header text to the property path bound on a TechReviewArticles
            // row, where an empty path means the cell is filled by hand. The header loop and the
            // cell loop both walk this dictionary, and the cell loop also reads
            // Keys.ToArray()[col]. The keys must therefore enumerate in the order they are added
            // here for headers, cells and bindings to line up.
            Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();
            keyValuePairs.Add(StaticConstNames.Xh, "idx");
            keyValuePairs.Add(StaticConstNames.SubjectMc, "title");
            keyValuePairs.Add(StaticConstNames.evaScope, "EvaScope");
            keyValuePairs.Add(StaticConstNames.secondScope, "SecondScore");
            keyValuePairs.Add(StaticConstNames.studentScope, "StudentScore");
            keyValuePairs.Add(StaticConstNames.Image, "");
            keyValuePairs.Add(StaticConstNames.MulitCombox, "fileNode");
            // Options for the multi-select file cell come from the select list of type "pfdj".
            // When no such list exists the collection stays empty and the cell falls back to a
            // plain text box.
            ObservableCollection<string> Itemspfdj = new ObservableCollection<string>();
            var opin = prjInfo.SelectList.Where(v => v.Type == "pfdj").FirstOrDefault();
            if (opin != null)
            {
                foreach (var iopitem in opin.OptionList)
                {

                    Itemspfdj.Add(iopitem.Value);
                }
                // An empty entry is put first when the options lack one, so a blank choice is
                // offered at index 0. For example, options A and B become "", A, B, while options
                // "", A stay as they are.
                if (!Itemspfdj.Contains(""))
                {
                    Itemspfdj.Insert(0, "");
                }
            }
            foreach (var column in keyValuePairs)
            {
                var c = currentDetailTable.TabColumns.FirstOrDefault(x => x.Name == column.Key);
                if (c == null || string.IsNullOrEmpty(c.Width))
                {
                    TableHelper.InitColumns(1, 50, gridTb, GridUnitType.Auto);
                }
                else
                {
                    TableHelper.InitColumns(1, Convert.ToDouble(c.Width) + 15, gridTb, GridUnitType.Pixel);
                }

                // Headers sit in row 0. col started at 1, so col - 1 places the first key in
                // column 0 and the seventh key in column 6.
                gridTb.Children.Add(TableHelper.CreateTextBlock(column.Key, 0, col - 1, 1, 1,
                    HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground));


                col += 1;
            }

            // The operations column is added only when at least one row can be edited. It lands at
            // index 7, just after the seven key columns, because col has been advanced past them.
            if (detailTable != null)
            {
                if (detailTable.Any(x => x.IsCanEdit == true))
                {
                    TableHelper.InitColumns(1, 100, gridTb, GridUnitType.Pixel);
                    Border border2 = TableHelper.CreateTextBlock("", 0, col - 1, 1, 1, HorizontalAlignment.Center, 1, 1,
                        TableHelper.TabHaedBackground);
                    gridTb.Children.Add(border2);
                }
            }
            // idx numbers title groups rather than rows, because it advances only when the first
            // row of a group writes its serial number.
            int idx = 1;
            foreach (var itemRow in detailTable)
            {
                // col restarts at 0 for each row and advances once per key, so after the inner
                // loop it points at the operations column.
                col = 0;
                // rowSpan and minusString are passed unchanged as the fifth and sixth arguments of
                // TableHelper.CreateTextBox, and they keep the values 0 and empty string for every
                // row.
                int rowSpan = 0;
                var minusString = string.Empty;
                int rowspan = 1;
                if (row <= detailTable.Count)
                {
                    // The title cell is merged here. rowspan becomes -1 when an earlier row
                    // (smaller numeric Idx) has the same Title, so the cell is covered by that
                    // row's span and skipped. Otherwise it is 1 plus the number of later rows with
                    // that Title. For example, Idx 1, 2, 3 titled A, A, B give 2, -1 and 1. The
                    // span covers the following grid rows, so rows with equal titles are expected
                    // to be adjacent. int.Parse throws if any Idx is not an integer.
                    if (detailTable.Any(x => x.Title == itemRow.Title && int.Parse(x.Idx) < int.Parse(itemRow.Idx)))
                    {
                        rowspan = -1;
                    }
                    else
                    {
                        rowspan =
                            detailTable.Count(x => x.Title == itemRow.Title && int.Parse(x.Idx) > int.Parse(itemRow.Idx)) +
                            1;
                    }
                }

                // Cell pass with one cell per key, in the same order as the headers.
                foreach (var column in keyValuePairs)
                {
                    // The configured column is matched by name, but the studentScope and Image
                    // keys also accept the column whose Id is ScopePicture, and whichever
                    // qualifying column comes first in TabColumns wins. The result and its
                    // ValidateList entry are dereferenced without a check, so every key needs a
                    // configured column and every such column needs a validation entry.
                    var itemColumn = currentDetailTable.TabColumns.FirstOrDefault(x => x.Name == column.Key ||
                                                                                       ((column.Key ==
                                                                                         StaticConstNames.studentScope ||
                                                                                         column.Key ==
                                                                                         StaticConstNames.Image)
                                                                                        &&
                                                                                        x.Id ==
                                                                                        StaticConstNames
                                                                                            .ScopePicture));
                    //判断是否要修改
                    var currValidate = prjInfo.ValidateList.FirstOrDefault(a => a.Id == itemColumn.Id);
                    // The Identity column shows the group serial number spanning the whole title
                    // group. Continuation rows, with rowspan -1, add nothing here because the
                    // first row's span already covers the cell.
                    if (itemColumn.Identity)
                    {
                        if (rowspan > 0)
                        {
                            gridTb.Children.Add(TableHelper.CreateTextBlock(idx.ToString(), row, col, 0.5, 0.5,
                                HorizontalAlignment.Center, rowspan, 1, null));
                            idx++;
                        }
                    }
                    else if (string.IsNullOrEmpty(currValidate.Type) || currValidate.Type == "input") //input
                    {
                        // Only the title column keeps the group span; every other column gets a
                        // single-row cell, so scores and files stay per row while the title
                        // merges.
                        var rowspann = rowspan;
                        // The key at position col names the column being filled. It is used
                        // instead of itemColumn.Name because, for studentScope and Image, the
                        // matched column can be the ScopePicture column with a different name.
                        var columnName = keyValuePairs.Keys.ToArray()[col];
                        if (columnName != StaticConstNames.SubjectMc)
                        {
                            rowspann = 1;
                        }

                        // The secondScope cell is editable whatever IsCanEdit says. It binds to
                        // SecondScore and takes the configured column width.
                        if (columnName == StaticConstNames.secondScope)
                        {
                            if (rowspann > 0)
                                gridTb.Children.Add(TableHelper.CreateTextBox(itemRow, keyValuePairs[itemColumn.Name],
                                    row, col, rowSpan, minusString, 0.5, 0.5, rowspann, 1, true, null,
                                    Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)), true, HorizontalAlignment.Left));
                        }
                        else if (rowspann > 0 && columnName == StaticConstNames.SubjectMc)
                        {
                            // The title is plain text spanning the group, so it is shown here but
                            // never edited.
                            gridTb.Children.Add(TableHelper.CreateTextBlock(itemRow.Title, row, col,
                                0.5, 0.5, HorizontalAlignment.Left, rowspann, 1, null));
                        }
                        else if (columnName == StaticConstNames.studentScope)
                        {
                            // Bound by the literal path "StudentScore" with a fixed width of 50,
                            // because itemColumn here may be the ScopePicture column, whose name
                            // need not be a key of the dictionary.
                            if (rowspann > 0)
                                gridTb.Children.Add(TableHelper.CreateTextBox(itemRow, "StudentScore",
                                    row, col, rowSpan, minusString, 0.5, 0.5, rowspann, 1, true, null,
                                    50, true, HorizontalAlignment.Left));
                        }
                        else if (columnName == StaticConstNames.Image)
                        {
                            // The Image column shows the row's ScoreHeight as text, and rowspann
                            // is always 1 for this key.
                            gridTb.Children.Add(TableHelper.CreateTextBlock(itemRow.ScoreHeight, row, col, 0.5,
                                0.5, HorizontalAlignment.Center, rowspann, 1, null));
                        }
                        else if (columnName == StaticConstNames.MulitCombox)
                        {
                            // With options, the cell is a multi-select combo bound to fileNode.
                            // The stored FileNodeNew string is split on ';' with empty parts
                            // dropped to seed the selection, so "A;;B;" selects A and B, and null
                            // selects nothing.
                            if (Itemspfdj.Count > 0)
                            {
                                string[] addressArr = (from p in (itemRow.FileNodeNew ?? "").Split(';')
                                                       where !string.IsNullOrEmpty(p)
                                                       select p).ToArray();
                                CheckComboBoxData cd = new CheckComboBoxData();
                                cd.Items = Itemspfdj;
                                cd.SelectItems = new ObservableCollection<string>(addressArr);
                                gridTb.Children.Add(
                                    TableHelper.CreateMultiComboBox(itemRow,
                                    "fileNode", row, col, cd, itemRow.FileNodeNew, 0, null, gridTb.DataContext,
                                    true, true, true));
                            }
                            else
                            {
                                // Without options, the same column is a text box that is editable
                                // only when the row is.
                                gridTb.Children.Add(TableHelper.CreateTextBox(itemRow, keyValuePairs[itemColumn.Name],
                                    row, col, rowSpan, minusString, 0.5, 0.5, rowspann, 1, itemRow.IsCanEdit, null,
                                    Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)), true, HorizontalAlignment.Left));
                            }
                        }
                        else
                        {
                            // The remaining keys, such as evaScope, land here. Both branches pass
                            // an IsEnabled value equal to itemRow.IsCanEdit, so the cell is
                            // editable exactly on editable rows.
                            if (!itemRow.IsCanEdit)
                            {
                                if (rowspann > 0)
                                    gridTb.Children.Add(TableHelper.CreateTextBox(itemRow, keyValuePairs[itemColumn.Name],
                                        row, col, rowSpan, minusString, 0.5, 0.5, rowspann, 1, itemRow.IsCanEdit, null,
                                        Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)), true, HorizontalAlignment.Left));
                            }
                            else
                            {
                                if (rowspann > 0)
                                    gridTb.Children.Add(TableHelper.CreateTextBox(itemRow, keyValuePairs[itemColumn.Name],
                                        row, col, rowSpan, minusString, 0.5, 0.5, rowspann, 1, true, null,
                                        Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)), true, HorizontalAlignment.Left));
                            }
                        }
                    }
                    else
                    {
                        // A column whose validation type is set and is not "input" gets an empty
                        // text block instead of an editor.
                        gridTb.Children.Add(TableHelper.CreateTextBlock("", row, col, 0.5, 0.5,
                            HorizontalAlignment.Center, 1, 1, null));
                    }

                    col++;
                }


        Dictionary<string, string> attributesAdd = new Dictionary<string, string>();
        attributesAdd.Add(StaticConstNames.BuildingCKey, currentDetailTable.Id);

                // The operations cell is placed at column col, which now points past the key
                // columns. Editable rows get a bordered horizontal panel of buttons there, and
                // other rows get an empty block.
                if (itemRow.IsCanEdit)
                {
                  Border checkHeaBoder =  new Border
        {
            BorderBrush = new SolidColorBrush(Colors.Gray),
            BorderThickness = new Thickness(0, 0, 0.5, 0.5)
        };

                    StackPanel stackPanel = new StackPanel();
                    // The add button gets a right margin of 10 to separate it from the delete
                    // button that follows in the same horizontal panel. It carries the caller's
                    // add event name and the row's ShowIdx.
                    Button newAdd = TableHelper.CreateButton(StaticUIValue.SzZbHs, 40, addProjectSpecialized, itemRow.ShowIdx, HorizontalAlignment.Center);
                    newAdd.Margin = new Thickness(0, 0, 10, 0);
                    //只在最后一行显示添加按钮
                    if (row == detailTable.Count) {
                        // row equals Count only on the last item, so only the last editable row
                        // shows an add button. On other rows the button is built but never placed.
                        stackPanel.Children.Add(newAdd);
                    }

                    // Every editable row gets a delete button carrying its own ShowIdx. newAdd is
                    // reused for it after the add button has or has not been placed.
                    newAdd = TableHelper.CreateButton(StaticUIValue.SzZbSc, 40, deleteProjectSpecialized, itemRow.ShowIdx, HorizontalAlignment.Center);
                    stackPanel.Children.Add(newAdd);

                    stackPanel.Orientation = Orientation.Horizontal;
                    stackPanel.HorizontalAlignment = HorizontalAlignment.Center;
                    stackPanel.VerticalAlignment = VerticalAlignment.Center;
                    checkHeaBoder.Child = stackPanel;

                    // The border is positioned with attached Grid properties because it is added
                    // directly rather than through a TableHelper factory.
                    Grid.SetRow(checkHeaBoder, row);
                    Grid.SetRowSpan(checkHeaBoder, 1);
                    Grid.SetColumn(checkHeaBoder, col);
                    Grid.SetColumnSpan(checkHeaBoder, 1);
                    gridTb.Children.Add(checkHeaBoder);
                }
                else
                {
                    // Rows that cannot be edited still get a cell in the operations position.
                    gridTb.Children.Add(TableHelper.CreateTextBlock("", row, col, 0.5, 0.5,
          HorizontalAlignment.Center, 1, 1, null));
                }
                row++;
            }


            // EndInit closes the BeginInit from the top. UpdateLayout then forces a measure and
            // arrange pass at once, so sizes are current when this call returns.
            gridTb.EndInit();
            gridTb.UpdateLayout();
        }


        /// <summary>
        /// 详评原有版本
        /// </summary>
        /// <param name="gridTb"></param>
        /// <param name="detailEvaElement"></param>
        /// <param name="prjInfo"></param>
        /// <param name="addProjectSpecialized"></param>
        /// <param name="deleteProjectSpecialized"></param>
        /// <param name="AddChildProjectSpecialized"></param>
        /// <param name="routedEventHandler"></param>
        /// <param name="detailTable"></param>
        public static void CreateSlZbDetailTable(Grid gridTb, XElement detailEvaElement,
            ProjectEditInfo prjInfo, string addProjectSpecialized = null, string deleteProjectSpecialized = null,
            string AddChildProjectSpecialized = null, string routedEventHandler = null, 
            ThreadSafeObservableCollection<TechReviewArticles> detailTable = null)
        {
            // Same guard as the newer detail builder: nothing happens for a null collection or
            // grid, and the grid is cleared otherwise.
            if (detailTable == null || gridTb == null)
                return;
            gridTb.BeginInit();
            gridTb.Children.Clear();
            gridTb.RowDefinitions.Clear();
            gridTb.ColumnDefinitions.Clear();
            // isPjz is true only when the anqwmRate project number equals "工科" and a "pjz" project
            // number equals evaluationNo. It switches both the table that is looked up and the key
            // set.
            var anqwmRateValue = prjInfo.AllProjectNumberList.Where(x => x.WordFieldName == "anqwmRate").Select(x => x.Value).FirstOrDefault();
            var isPjz = false;
            if (anqwmRateValue == "工科")
            {
                isPjz = prjInfo.AllProjectNumberList.Any(x => x.WordFieldName == "pjz" && x.Value == StaticConstNames.evaluationNo);
            }
            else
            {
                isPjz = false;
            }
            // The table must belong to the tab named by detailEvaElement's tabId attribute and be
            // named "考核评议表", with evaluationNo appended when isPjz is true. For example, with
            // isPjz false only a table named exactly "考核评议表" matches. A missing tabId attribute
            // makes Attribute return null, and reading .Value then throws.
            var currentDetailTable = prjInfo.AllProjectTableList.FirstOrDefault(p => p.Pid == detailEvaElement.Attribute("tabId").Value && p.Name == "考核评议表" + (isPjz ? StaticConstNames.evaluationNo : ""));
            if (currentDetailTable == null)
            {
                gridTb.EndInit();
                return;
            }
            int row = 1;
            //创建表头
            int col = 1;
            int count = detailTable.Count;
            // The header row here is 40 high rather than 30.
            TableHelper.InitRows(1, 40, gridTb); //header
            TableHelper.InitRows(col - 1 + count, gridTb);

            // Headers below come from the configured columns, while cells still look up the key at
            // the same position. The configured columns must therefore appear in this dictionary's
            // order, and their names must be keys for keyValuePairs[itemColumn.Name] to succeed.
            // The isPjz set has six keys, with adviceRemark and an empty path in place of sffz and
            // fzqyMc; otherwise there are seven.
            Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();
            keyValuePairs.Add(StaticConstNames.Xh, "idx");
            keyValuePairs.Add(StaticConstNames.SubjectMc, "title");
            keyValuePairs.Add(StaticConstNames.evaScope, "EvaScope");
            keyValuePairs.Add(StaticConstNames.secondScope, "SecondScore");
            if (isPjz)
            {
                keyValuePairs.Add(StaticConstNames.adviceRemark, "");
            }
            else {
                keyValuePairs.Add(StaticConstNames.sffz, "StudentScore");
                keyValuePairs.Add(StaticConstNames.fzqyMc, "Statute");
            }
            keyValuePairs.Add(StaticConstNames.MulitCombox, "fileNode");
            ObservableCollection<string> Itemspfdj = new ObservableCollection<string>();
            var opin = prjInfo.SelectList.Where(v => v.Type == "pfdj").FirstOrDefault();
            if (opin != null)
            {
                foreach (var iopitem in opin.OptionList)
                {

                    Itemspfdj.Add(iopitem.Value);
                }
                if (!Itemspfdj.Contains(""))
                {
                    Itemspfdj.Insert(0, "");
                }
            }            
                // One grid column per configured column, sized as in the newer builder: the
                // configured width plus 15, or Auto when the width is empty. The configured name
                // becomes the header text. No operations column exists in this layout.
                foreach (var column in currentDetailTable.TabColumns)
                {
                    if (string.IsNullOrEmpty(column.Width))
                    {
                        TableHelper.InitColumns(1, 50, gridTb, GridUnitType.Auto);
                    }
                    else
                    {
                        TableHelper.InitColumns(1, Convert.ToDouble(column.Width) + 15, gridTb, GridUnitType.Pixel);
                    }

                    gridTb.Children.Add(TableHelper.CreateTextBlock(column.Name, 0, col - 1, 1, 1,
                        HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground));


                    col += 1;
                }


            int idx = 1;
            foreach (var itemRow in detailTable)
            {
                col = 0;
                // maxLength and minusString stay 0 and empty for every row and are passed through
                // to TableHelper.CreateTextBox.
                int maxLength = 0;
                var minusString = string.Empty;
                int rowspan = 1;
                if (row <= detailTable.Count)
                {
                    // Title grouping works as in the newer detail builder: -1 for a row preceded
                    // by an equal title, otherwise the count of later equal titles plus one.
                    if (detailTable.Any(x => x.Title == itemRow.Title && int.Parse(x.Idx) < int.Parse(itemRow.Idx)))
                    {
                        rowspan = -1;
                    }
                    else
                    {
                        rowspan =
                            detailTable.Count(x => x.Title == itemRow.Title && int.Parse(x.Idx) > int.Parse(itemRow.Idx)) +
                            1;
                    }
                }

                // Cells follow the configured columns, and col advances once per column, so col
                // indexes both the grid column and the dictionary key at that position.
                foreach (var itemColumn in currentDetailTable.TabColumns)
                {                  
                    //判断是否要修改
                    var currValidate = prjInfo.ValidateList.FirstOrDefault(a => a.Id == itemColumn.Id);

                    if (itemColumn.Identity)
                    {
                        if (rowspan > 0)
                        {
                            gridTb.Children.Add(TableHelper.CreateTextBlock(idx.ToString(), row, col, 0.5, 0.5,
                                HorizontalAlignment.Center, rowspan, 1, null));
                            idx++;
                        }
                    }
                    else if (string.IsNullOrEmpty(currValidate.Type) || currValidate.Type == "input") //input
                    {
                        var rowspann = rowspan;
                        var columnName = keyValuePairs.Keys.ToArray()[col];
                        if (columnName != StaticConstNames.SubjectMc)
                        {
                            rowspann = 1;
                        }

                        // On editable rows, secondScope is a text box bound to SecondScore. On
                        // other rows it shows itemRow.Name as plain text instead of the score.
                        if (columnName == StaticConstNames.secondScope)
                        {
                            if (rowspann > 0)
                            {
                                if (itemRow.IsCanEdit)
                                {
                                    gridTb.Children.Add(TableHelper.CreateTextBox(itemRow, keyValuePairs[itemColumn.Name], row,
                                        col, maxLength, minusString, 0.5, 0.5, rowspann, 1, true, null,
                                        Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)), true, HorizontalAlignment.Left));
                                }
                                else
                                {
                                    gridTb.Children.Add(TableHelper.CreateTextBlock(itemRow.Name, row, col, 0.5, 0.5,
                                        HorizontalAlignment.Left, rowspann, 1, null));
                                }
                            }
                        }
                        else if (rowspann > 0 && !isPjz &&
                                 (columnName == StaticConstNames.SubjectMc || columnName == StaticConstNames.sffz ||
                                  columnName == StaticConstNames.fzqyMc))
                        {
                            // Outside the isPjz layout, the title is text spanning its group. sffz
                            // and fzqyMc are text boxes bound to StudentScore and Statute that are
                            // editable on every row, whatever IsCanEdit says.
                            if (columnName == StaticConstNames.SubjectMc)
                            {
                                gridTb.Children.Add(TableHelper.CreateTextBlock(itemRow.Title, row, col, 0.5, 0.5,
                                    HorizontalAlignment.Left, rowspann, 1, null));
                            }
                            else
                            {
                                gridTb.Children.Add(TableHelper.CreateTextBox(itemRow, keyValuePairs[itemColumn.Name],
                                    row, col, maxLength, minusString, 0.5, 0.5, rowspann, 1, true, null,
                                    Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)), true, HorizontalAlignment.Left));
                            }
                        }
                        else if (columnName == StaticConstNames.MulitCombox)
                        {
                            // Same multi-select handling as the newer builder, and the text box
                            // fallback again follows IsCanEdit.
                            if (Itemspfdj.Count > 0)
                            {
                                string[] addressArr = (from p in (itemRow.FileNodeNew ?? "").Split(';')
                                    where !string.IsNullOrEmpty(p)
                                    select p).ToArray();
                                CheckComboBoxData cd = new CheckComboBoxData();
                                cd.Items = Itemspfdj;
                                cd.SelectItems = new ObservableCollection<string>(addressArr);
                                gridTb.Children.Add(
                                    TableHelper.CreateMultiComboBox(itemRow,
                                        "fileNode",
                                        row, col, cd,
                                        itemRow.FileNodeNew, 0, null, gridTb.DataContext, true, true, true));
                            }
                            else
                            {
                                gridTb.Children.Add(
                                    TableHelper.CreateTextBox(itemRow, keyValuePairs[itemColumn.Name],
                                        row, col, maxLength, minusString, 0.5, 0.5, rowspann, 1, itemRow.IsCanEdit, null,
                                        Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)), true, HorizontalAlignment.Left));
                            }
                        }
                        else if (rowspann > 0)
                        {
                            // Remaining columns are read-only text boxes, with evaScope centered
                            // and the others left-aligned. In the isPjz layout this includes the
                            // title, which still spans its group and is bound to title, and the
                            // adviceRemark column. A continuation row of a title group adds
                            // nothing for the title.
                            gridTb.Children.Add(TableHelper.CreateTextBox(itemRow, keyValuePairs[itemColumn.Name],
                                row, col, maxLength, minusString, 0.5, 0.5, rowspann, 1, false, null,
                                Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)), true,
                                columnName == StaticConstNames.evaScope ? HorizontalAlignment.Center : HorizontalAlignment.Left));
                        }
                    }
                    else
                    {
                        gridTb.Children.Add(TableHelper.CreateTextBlock("", row, col, 0.5, 0.5,
                            HorizontalAlignment.Center, 1, 1, null));
                    }
                    col++;
                }



                // No operations cell is added per row in this layout.
                row++;
            }


            gridTb.EndInit();
            gridTb.UpdateLayout();
        }

        #endregion

        #region 专家评议表

        /// <summary>
        /// 专家评议表，包含删除评议项目功能，原有版本
        /// </summary>
        /// <param name="gridTb"></param>
        /// <param name="primaryEvaElement"></param>
        /// <param name="prjInfo"></param>
        /// <param name="addProjectSpecialized"></param>
        /// <param name="deleteProjectSpecialized"></param>
        /// <param name="routedEventHandler"></param>
        /// <param name="primaryEvaTable"></param>
        public static void CreateSlZbPrimaryTable(Grid gridTb, XElement primaryEvaElement,
            ProjectEditInfo prjInfo, string addProjectSpecialized = null, string deleteProjectSpecialized = null,
            string routedEventHandler = null, ThreadSafeObservableCollection<PrimaryEvaluateInfo> primaryEvaTable = null)
        {
            // Same guard and clearing as the detail builders. Here the table is drawn into a
            // separate Grid that ends up wrapped in BorderSet as the only child of gridTb, so
            // gridTb itself gets no row or column definitions.
            if (primaryEvaTable == null || gridTb == null)
                return;
            gridTb.BeginInit();
            gridTb.Children.Clear();
            gridTb.RowDefinitions.Clear();
            gridTb.ColumnDefinitions.Clear();


            //根节点Border
            Border BorderSet = new Border();
            BorderSet.VerticalAlignment = VerticalAlignment.Top;
            // The expert table is found by Pid alone, compared with the tabId attribute of
            // primaryEvaElement, and the first match is used.
            var currentDetailTable = prjInfo.AllProjectTableList.FirstOrDefault(p => p.Pid == primaryEvaElement.Attribute("tabId").Value);
            if (currentDetailTable == null)
            {
                gridTb.EndInit();
                return;
            }
            //内容Grid
            Grid grid = new Grid();
            // col starts at 1 for the header pass, and row also starts at 1, so row - 1 + count
            // below equals count.
            int col = 1;
            //创建表头
            int row = 1;
            int count = primaryEvaTable.Count;
            // One header row of 30 plus one row per item, so three items give rows 0 to 3.
            TableHelper.InitRows(1, 30, grid); //header
            TableHelper.InitRows(row - 1 + count, grid);
            // Headers come from the configured columns as in the older detail builder, using the
            // width plus 15 or Auto.
            foreach (var column in currentDetailTable.TabColumns)
            {
                if (string.IsNullOrEmpty(column.Width))
                {
                    TableHelper.InitColumns(1, 50, grid, GridUnitType.Auto);
                }
                else
                {
                    TableHelper.InitColumns(1, Convert.ToDouble(column.Width) + 15, grid, GridUnitType.Pixel);
                }

                grid.Children.Add(TableHelper.CreateTextBlock(column.Name, 0, col - 1, 1, 1,
                    HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground));
                col += 1;
            }
            // A 100 pixel column with a blank header is added when any row is enabled, but this
            // layout places no per-row cells in it.
            if (primaryEvaTable != null)
            {
                if (primaryEvaTable.Any(x => x.IsEnabled == true))
                {
                    TableHelper.InitColumns(1, 100, grid, GridUnitType.Pixel);
                    Border border2 = TableHelper.CreateTextBlock("", 0, col - 1, 1, 1, HorizontalAlignment.Center, 1, 1,
                        TableHelper.TabHaedBackground);
                    grid.Children.Add(border2);
                }
            }
            int idx = 1;
            // Maps header text to a PrimaryEvaluateInfo property path. Cells read
            // Keys.ToArray()[col], so the configured columns must follow this order: PrimaryXh,
            // 名称, SubjectMc, Content, MulitCombox.
            Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();
            keyValuePairs.Add(StaticConstNames.PrimaryXh, "EvaScope");
            keyValuePairs.Add("名称", "name");
            keyValuePairs.Add(StaticConstNames.SubjectMc, "Title");
            keyValuePairs.Add(StaticConstNames.Content, "Content");
            keyValuePairs.Add(StaticConstNames.MulitCombox, "fileNode");
            ObservableCollection<string> Itemspfdj = new ObservableCollection<string>();
            var opin = prjInfo.SelectList.Where(v => v.Type == "pfdj").FirstOrDefault();
            if (opin != null)
            {
                foreach (var iopitem in opin.OptionList)
                {

                    Itemspfdj.Add(iopitem.Value);
                }
                if (!Itemspfdj.Contains(""))
                {
                    Itemspfdj.Insert(0, "");
                }
            }

            // anqwmRateValue decides which project number the sffzFieldHint cell binds to. "工科",
            // PbbfLk and PbbfKy each select their own word field, and any other value leaves
            // anqwmRateInfo null.
            var anqwmRateValue =
                prjInfo.AllProjectNumberList.Where(x => x.WordFieldName == "anqwmRate").Select(x => x.Value)
                    .FirstOrDefault();
            ProjectNumberInfo anqwmRateInfo = null;
            ValidateInfo anqwmRateValidate = null;
            if (anqwmRateValue == "工科")
            {
                anqwmRateInfo = prjInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == StaticConstNames.GkAnqwmRate);
            }
            else if (anqwmRateValue == StaticConstNames.PbbfLk)
            {
                anqwmRateInfo = prjInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == StaticConstNames.LkAnqwmRate);
            }
            else if (anqwmRateValue == StaticConstNames.PbbfKy)
            {
                anqwmRateInfo = prjInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == StaticConstNames.KyAnqwmRate);
            }
            // The validation entry is looked up only when a number was found and the list is not
            // empty. Its InputValid later becomes the input pattern of the bound text box.
            if (anqwmRateInfo != null && prjInfo.ValidateList != null && prjInfo.ValidateList.Count > 0)
            {
                anqwmRateValidate = prjInfo.ValidateList.FirstOrDefault(x => x.Id == anqwmRateInfo.Id);
            }

            foreach (var itemRow in primaryEvaTable)
            {
                col = 0;
                int maxLength = 0;
                var minusString = string.Empty;
                int rowspan = 1;
                int colspan = 1;
                if (row <= primaryEvaTable.Count)
                {
                    // Spans are computed against other rows with a different Idx, ordered by
                    // FormatHelper.SortIdxCompare with false. rowspan groups rows of equal
                    // Content: it is -1 when another such row passes SortIdxCompare(itemRow.Idx,
                    // x.Idx, false), and otherwise one plus the number of rows passing the
                    // comparison the other way round. Rows sharing an Idx are never counted
                    // against each other.
                    if (primaryEvaTable.Any(x => x.Content == itemRow.Content && x.Idx != itemRow.Idx && FormatHelper.SortIdxCompare(itemRow.Idx, x.Idx, false)))
                    {
                        rowspan = -1;
                    }
                    else
                    {
                        rowspan =
                            primaryEvaTable.Count(x => x.Content == itemRow.Content && x.Idx != itemRow.Idx && FormatHelper.SortIdxCompare(x.Idx, itemRow.Idx, false)) +
                            1;
                    }
                    //21.9.21 内容跨列
                    if (primaryEvaTable.Any(x => x.PSYS == itemRow.PSYS && x.Idx != itemRow.Idx && FormatHelper.SortIdxCompare(itemRow.Idx, x.Idx, false)))
                    {
                        colspan = -1;
                    }
                    else
                    {
                        // colspan groups rows of equal PSYS in the same way. Despite its name it
                        // is used as a row span, because it is passed as the rowSpan argument for
                        // the SubjectMc column below.
                        colspan =
                            primaryEvaTable.Count(x => x.PSYS == itemRow.PSYS && x.Idx != itemRow.Idx && FormatHelper.SortIdxCompare(x.Idx, itemRow.Idx, false)) +
                            1;
                    }
                }
                foreach (var itemColumn in currentDetailTable.TabColumns)
                {
                    //判断是否要修改
                    var currValidate = prjInfo.ValidateList.FirstOrDefault(a => a.Id == itemColumn.Id);

                    // The identity column shows the grid row number on every row with span 1, for
                    // example 1 for the first data row, so numbering counts rows and not groups.
                    if (itemColumn.Identity)
                    {
                        if (rowspan > 0)
                        {
                            idx++;
                        }
                        grid.Children.Add(TableHelper.CreateTextBlock(row.ToString(), row, col, 0.5, 0.5,
                            HorizontalAlignment.Center, 1, 1, null));
                    }
                    else if (string.IsNullOrEmpty(currValidate.Type) || currValidate.Type == "input") //input
                    {
                        // tempcolcount is the row span of this cell: the Content-based rowspan for
                        // 名称, the PSYS-based colspan for SubjectMc, and 1 elsewhere. A value of -1
                        // leaves the cell to the row above.
                        var tempcolcount = 1;
                        var columnName = keyValuePairs.Keys.ToArray()[col];
                        if (columnName == "名称")
                        {
                            tempcolcount = rowspan;
                        }
                        else if (columnName == StaticConstNames.SubjectMc)
                        {
                            tempcolcount = colspan;
                        }

                        if (columnName == StaticConstNames.MulitCombox)
                        {
                            // tempcolcount is always 1 for the file column, so the multi-select or
                            // text box is placed on every row.
                            if (tempcolcount > 0)
                            {
                                if (Itemspfdj.Count > 0)
                                {
                                    string[] addressArr = (from p in (itemRow.FileNodeNew ?? "").Split(';')
                                                           where !string.IsNullOrEmpty(p)
                                                           select p).ToArray();
                                    CheckComboBoxData cd = new CheckComboBoxData();
                                    cd.Items = Itemspfdj;
                                    cd.SelectItems = new ObservableCollection<string>(addressArr);
                                    grid.Children.Add(
                                        TableHelper.CreateMultiComboBox(itemRow,
                                            "fileNode", row, col, cd,
                                            itemRow.FileNodeNew, 0, null, gridTb.DataContext, true, true, true));
                                }
                                else
                                {
                                    grid.Children.Add(TableHelper.CreateTextBox(itemRow, keyValuePairs[itemColumn.Name],
                                        row, col, maxLength, minusString, 0.5, 0.5, tempcolcount, 1,
                                        itemRow.IsEnabled, null, Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)),
                                        true, HorizontalAlignment.Left));
                                }
                            }
                        }
                        else if (itemRow.IsEnabled && columnName == StaticConstNames.Content)
                        {
                            // Content is editable only on enabled rows; on other rows it falls to
                            // the read-only branch below.
                            if (tempcolcount > 0)
                            {
                                // A row with FieldCode "sffzFieldHint" builds a composite Content
                                // cell from PSBZ instead of a bound text box. It has a read-only
                                // first line, then a horizontal panel holding a read-only segment,
                                // an editable box bound to anqwmRateInfo.Value, and a read-only
                                // tail.
                                if (itemRow.FieldCode == "sffzFieldHint")
                                {
                                    Border border2 = new Border
                                    {
                                        BorderBrush = new SolidColorBrush(Colors.Gray),
                                        BorderThickness = new Thickness(0, 0, 0.5, 0.5)
                                    };

                                    StackPanel stackPanel2 = new StackPanel();
                                    stackPanel2.Orientation = Orientation.Vertical;
                                    stackPanel2.VerticalAlignment = VerticalAlignment.Top;
                                    stackPanel2.HorizontalAlignment = HorizontalAlignment.Stretch;

                                    FieldTextBox fieldTextBox3 = new FieldTextBox();
                                    fieldTextBox3.Background = new SolidColorBrush(Colors.Transparent);
                                    fieldTextBox3.IsReadOnly = true;
                                    fieldTextBox3.BorderThickness = new Thickness(0);
                                    fieldTextBox3.HorizontalAlignment = HorizontalAlignment.Left;
                                    fieldTextBox3.VerticalAlignment = VerticalAlignment.Center;
                                    fieldTextBox3.TextWrapping = TextWrapping.Wrap;
                                    fieldTextBox3.Margin = new Thickness(6, 3, 0, 0);

                                    stackPanel2.Children.Add(fieldTextBox3);
                                    //方框计数
                                    int fkfieldName = 25;
                                    //找到前缀占位符位置
                                    int fkfieldNameIndex = itemRow.PSBZ.IndexOf("@");
                                    // PSBZ is cut at fixed positions. Characters 0 to 24 form the
                                    // first line, characters from 25 up to the first "@" form the
                                    // segment before the input, and the tail starts three
                                    // characters after "@". For example, with "@" at index 30 the
                                    // segment is characters 25 to 29 and the tail starts at 33.
                                    // PSBZ must be at least 25 long, have "@" at index 25 or
                                    // later, and have two characters after "@", or Substring
                                    // throws.
                                    string teststr1 = itemRow.PSBZ.Substring(0, fkfieldName);
                                    fieldTextBox3.Text = teststr1;

                                    var sffzstackPanel = new StackPanel();
                                    sffzstackPanel.Margin = new Thickness(5, 0, 0, 0);
                                    sffzstackPanel.Orientation = Orientation.Horizontal;
                                    sffzstackPanel.VerticalAlignment = VerticalAlignment.Center;
                                    sffzstackPanel.HorizontalAlignment = HorizontalAlignment.Stretch;
                                    stackPanel2.Children.Add(sffzstackPanel);

                                    FieldTextBox fieldTextBox4 = new FieldTextBox();
                                    fieldTextBox4.Background = new SolidColorBrush(Colors.Transparent);
                                    fieldTextBox4.IsReadOnly = true;
                                    fieldTextBox4.BorderThickness = new Thickness(0);
                                    fieldTextBox4.HorizontalAlignment = HorizontalAlignment.Left;
                                    fieldTextBox4.VerticalAlignment = VerticalAlignment.Center;
                                    fieldTextBox4.TextWrapping = TextWrapping.Wrap;
                                    fieldTextBox4.Text = itemRow.PSBZ.Substring(fkfieldName, fkfieldNameIndex - fkfieldName);
                                    fieldTextBox4.Margin = new Thickness(0, 0, 0, 0);
                                    sffzstackPanel.Children.Add(fieldTextBox4);

                                    FieldTextBox fieldTextBox1 = new FieldTextBox();
                                    fieldTextBox1.HorizontalAlignment = HorizontalAlignment.Stretch;
                                    fieldTextBox1.HorizontalContentAlignment = HorizontalAlignment.Left;
                                    fieldTextBox1.VerticalAlignment = VerticalAlignment.Center;
                                    fieldTextBox1.VerticalContentAlignment = VerticalAlignment.Center;
                                    fieldTextBox1.TextWrapping = TextWrapping.Wrap;
                                    fieldTextBox1.Margin = new Thickness(5);
                                    fieldTextBox1.UndoLimit = 0;
                                    fieldTextBox1.AcceptsReturn = true;
                                    fieldTextBox1.MinHeight = 23;
                                    fieldTextBox1.Width = 50;

                                    // maxLength is 0 on every row, so no byte limit is set on this
                                    // box.
                                    if (maxLength != 0)
                                    {
                                        fieldTextBox1.MaxByteLength = maxLength;
                                    }

                                    fieldTextBox1.IsEnabled = true;
                                    // The binding is TwoWay to the selected anqwmRate project
                                    // number, so text entered here is written into that entry of
                                    // AllProjectNumberList; for a TextBox this happens when focus
                                    // leaves.
                                    Binding binding = new Binding();
                                    binding.Source = anqwmRateInfo;
                                    binding.Path = new PropertyPath("Value");
                                    binding.Mode = BindingMode.TwoWay;
                                    fieldTextBox1.SetBinding(TextBox.TextProperty, binding);
                                    // The pattern is applied only when a validation entry with a
                                    // non-empty InputValid exists. minusString is also overwritten
                                    // and keeps that value for the columns that follow in the same
                                    // row.
                                    if (prjInfo != null && anqwmRateValidate != null && !string.IsNullOrEmpty(anqwmRateValidate.InputValid))
                                    {
                                        minusString = anqwmRateValidate.InputValid;
                                        fieldTextBox1.ValidRegex = minusString;
                                    }

                                    sffzstackPanel.Children.Add(fieldTextBox1);
                                    var sffzCurrentPlanTypeMc = itemRow.PSBZ.Substring(fkfieldNameIndex + 3, itemRow.PSBZ.Length - fkfieldNameIndex - 3);


                                    FieldTextBox fieldTextBox2 = new FieldTextBox();
                                    fieldTextBox2.Background = new SolidColorBrush(Colors.Transparent);
                                    fieldTextBox2.IsReadOnly = true;
                                    fieldTextBox2.BorderThickness = new Thickness(0);
                                    fieldTextBox2.HorizontalAlignment = HorizontalAlignment.Left;
                                    fieldTextBox2.VerticalAlignment = VerticalAlignment.Center;
                                    fieldTextBox2.TextWrapping = TextWrapping.Wrap;
                                    fieldTextBox2.Text = sffzCurrentPlanTypeMc;
                                    sffzstackPanel.Children.Add(fieldTextBox2);

                                    // The composite occupies its grid cell with span 1, regardless
                                    // of tempcolcount.
                                    border2.Child = stackPanel2;
                                    Grid.SetRow(border2, row);
                                    Grid.SetRowSpan(border2, 1);
                                    Grid.SetColumn(border2, col);
                                    Grid.SetColumnSpan(border2, 1);

                                    grid.Children.Add(border2);
                                }
                                else
                                {
                                    grid.Children.Add(TableHelper.CreateTextBox(itemRow, keyValuePairs[itemColumn.Name],
                                        row, col, maxLength, minusString, 0.5, 0.5, tempcolcount, 1, true, null,
                                        Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)), true,
                                        HorizontalAlignment.Left));
                                }
                            }
                        }
                        else if (tempcolcount > 0)
                        {
                            // Every other placed column is a read-only, left-aligned text box.
                            grid.Children.Add(TableHelper.CreateTextBox(itemRow, keyValuePairs[itemColumn.Name],
                                row, col, maxLength, minusString, 0.5, 0.5, tempcolcount, 1, false, null,
                                Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)), true,
                                HorizontalAlignment.Left));
                        }
                    }
                    else
                    {
                        grid.Children.Add(TableHelper.CreateTextBlock("", row, col, 0.5, 0.5,
                            HorizontalAlignment.Center, 1, 1, null));
                    }
                    col++;
                }
                row++;
            }

            if (grid == null) return;
            // The filled grid becomes the border's child, and the border becomes the only child of
            // gridTb. Unlike the detail builders, no UpdateLayout follows EndInit.
            BorderSet.Child = grid;
            gridTb.Children.Add(BorderSet);
            gridTb.EndInit();
        }


        /// <summary>
        /// 专家评议表，包含删除评议项目功能
        /// </summary>
        /// <param name="gridTb"></param>
        /// <param name="primaryEvaElement"></param>
        /// <param name="prjInfo"></param>
        /// <param name="addProjectSpecialized"></param>
        /// <param name="deleteProjectSpecialized"></param>
        /// <param name="routedEventHandler"></param>
        /// <param name="primaryEvaTable"></param>
        public static void CreateSlZbPrimaryTable_NewVersion(Grid gridTb, XElement primaryEvaElement,
            ProjectEditInfo prjInfo, string addProjectSpecialized = null, string deleteProjectSpecialized = null,
            string routedEventHandler = null, ThreadSafeObservableCollection<PrimaryEvaluateInfo> primaryEvaTable = null)
        {
            // Same structure as CreateSlZbPrimaryTable, with an extra remark column merged by PSFF
            // and without the composite sffzFieldHint cell.
            if (primaryEvaTable == null || gridTb == null)
                return;
            gridTb.BeginInit();
            gridTb.Children.Clear();
            gridTb.RowDefinitions.Clear();
            gridTb.ColumnDefinitions.Clear();


            //根节点Border
            Border BorderSet = new Border();
            BorderSet.VerticalAlignment = VerticalAlignment.Top;
            var currentDetailTable = prjInfo.AllProjectTableList.FirstOrDefault(p => p.Pid == primaryEvaElement.Attribute("tabId").Value);
            if (currentDetailTable == null)
            {
                gridTb.EndInit();
                return;
            }
            //内容Grid
            Grid grid = new Grid();
            int col = 1;
            //创建表头
            int row = 1;
            int count = primaryEvaTable.Count;
            TableHelper.InitRows(1, 30, grid); //header
            TableHelper.InitRows(row - 1 + count, grid);
            foreach (var column in currentDetailTable.TabColumns)
            {
                if (string.IsNullOrEmpty(column.Width))
                {
                    TableHelper.InitColumns(1, 50, grid, GridUnitType.Auto);
                }
                else
                {
                    TableHelper.InitColumns(1, Convert.ToDouble(column.Width) + 15, grid, GridUnitType.Pixel);
                }

                grid.Children.Add(TableHelper.CreateTextBlock(column.Name, 0, col - 1, 1, 1,
                    HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground));
                col += 1;
            }
            if (primaryEvaTable != null)
            {
                if (primaryEvaTable.Any(x => x.IsEnabled == true))
                {
                    TableHelper.InitColumns(1, 100, grid, GridUnitType.Pixel);
                    Border border2 = TableHelper.CreateTextBlock("", 0, col - 1, 1, 1, HorizontalAlignment.Center, 1, 1,
                        TableHelper.TabHaedBackground);
                    grid.Children.Add(border2);
                }
            }
            int idx = 1;
            // Six keys in this order, and the configured columns must follow it because cells read
            // the key at position col. CPlanSubjectMc binds to remark.
            Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();
            keyValuePairs.Add(StaticConstNames.PrimaryXh, "EvaScope");
            keyValuePairs.Add("名称", "name");
            keyValuePairs.Add(StaticConstNames.CPlanSubjectMc, "remark");
            keyValuePairs.Add(StaticConstNames.SubjectMc, "Title");
            keyValuePairs.Add(StaticConstNames.Content, "Content");
            keyValuePairs.Add(StaticConstNames.MulitCombox, "fileNode");
            ObservableCollection<string> Itemspfdj = new ObservableCollection<string>();
            var opin = prjInfo.SelectList.Where(v => v.Type == "pfdj").FirstOrDefault();
            if (opin != null)
            {
                foreach (var iopitem in opin.OptionList)
                {

                    Itemspfdj.Add(iopitem.Value);
                }
                if (!Itemspfdj.Contains(""))
                {
                    Itemspfdj.Insert(0, "");
                }
            }
            foreach (var itemRow in primaryEvaTable)
            {
                col = 0;
                int maxLength = 0;
                var minusString = string.Empty;
                int rowspan = 1;
                int colspan = 1;
                int psffspan = 1;
                if (row <= primaryEvaTable.Count)
                {
                    if (primaryEvaTable.Any(x => x.Content == itemRow.Content && x.Idx != itemRow.Idx && FormatHelper.SortIdxCompare(itemRow.Idx, x.Idx, false)))
                    {
                        rowspan = -1;
                    }
                    else
                    {
                        rowspan =
                            primaryEvaTable.Count(x => x.Content == itemRow.Content && x.Idx != itemRow.Idx && FormatHelper.SortIdxCompare(x.Idx, itemRow.Idx, false)) +
                            1;
                    }
                    //21.9.21 内容跨列
                    if (primaryEvaTable.Any(x => x.PSYS == itemRow.PSYS && x.Idx != itemRow.Idx && FormatHelper.SortIdxCompare(itemRow.Idx, x.Idx, false)))
                    {
                        colspan = -1;
                    }
                    else
                    {
                        colspan =
                            primaryEvaTable.Count(x => x.PSYS == itemRow.PSYS && x.Idx != itemRow.Idx && FormatHelper.SortIdxCompare(x.Idx, itemRow.Idx, false)) +
                            1;
                    }
                    // psffspan groups rows of equal PSFF like the other spans, but it orders them
                    // by int.Parse of Idx rather than SortIdxCompare, so every Idx must be an
                    // integer. For example, PSFF values X, X, Y at Idx 1, 2, 3 give 2, -1 and 1.
                    if (primaryEvaTable.Any(x => x.PSFF == itemRow.PSFF && x.Idx != itemRow.Idx && int.Parse(x.Idx) < int.Parse(itemRow.Idx)))
                    {
                        psffspan = -1;
                    }
                    else
                    {
                        psffspan =
                            primaryEvaTable.Count(x => x.PSFF == itemRow.PSFF && x.Idx != itemRow.Idx && int.Parse(x.Idx) > int.Parse(itemRow.Idx)) +
                            1;
                    }
                }

                foreach (var itemColumn in currentDetailTable.TabColumns)
                {
                    //判断是否要修改
                    var currValidate = prjInfo.ValidateList.FirstOrDefault(a => a.Id == itemColumn.Id);

                    if (itemColumn.Identity)
                    {
                        if (rowspan > 0)
                        {
                            idx++;
                        }
                        grid.Children.Add(TableHelper.CreateTextBlock(row.ToString(), row, col, 0.5, 0.5, HorizontalAlignment.Center, 1, 1, null));
                    }
                    else if (string.IsNullOrEmpty(currValidate.Type) || currValidate.Type == "input") //input
                    {
                        // Each merged column takes its own span: 名称 by Content, CPlanSubjectMc by
                        // PSFF, and SubjectMc by PSYS. All others are single cells.
                        var rowspann = 1;
                        var columnName = keyValuePairs.Keys.ToArray()[col];
                        if (columnName == "名称")
                        {
                            rowspann = rowspan;
                        }
                        else if (columnName == StaticConstNames.CPlanSubjectMc)
                        {
                            rowspann = psffspan;
                        }
                        else if (columnName == StaticConstNames.SubjectMc)
                        {
                            rowspann = colspan;
                        }

                        if (columnName == StaticConstNames.MulitCombox)
                        {
                            if (rowspann > 0)
                            {
                                if (Itemspfdj.Count > 0)
                                {
                                    string[] addressArr = (from p in (itemRow.FileNodeNew ?? "").Split(';')
                                                           where !string.IsNullOrEmpty(p)
                                                           select p).ToArray();
                                    CheckComboBoxData cd = new CheckComboBoxData();
                                    cd.Items = Itemspfdj;
                                    cd.SelectItems = new ObservableCollection<string>(addressArr);
                                    grid.Children.Add(
                                        TableHelper.CreateMultiComboBox(itemRow,
                                            "fileNode", row, col, cd,
                                            itemRow.FileNodeNew, 0, null, gridTb.DataContext, true, true, true));
                                }
                                else
                                {
                                    grid.Children.Add(TableHelper.CreateTextBox(itemRow, keyValuePairs[itemColumn.Name],
                                        row, col, maxLength, minusString, 0.5, 0.5, rowspann, 1,
                                        itemRow.IsEnabled, null, Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)),
                                        true, HorizontalAlignment.Left));
                                }
                            }
                        }
                        else if (itemRow.IsEnabled && columnName == StaticConstNames.Content)
                        {
                            // Content of enabled rows is an editable text box; every other placed
                            // cell in this method is read-only.
                            if (rowspann > 0)
                                grid.Children.Add(TableHelper.CreateTextBox(itemRow, keyValuePairs[itemColumn.Name],
                                row, col, maxLength, minusString, 0.5, 0.5, rowspann, 1, true, null,
                                Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)), true, HorizontalAlignment.Left));
                        }
                        else if (rowspann > 0)
                        {
                            grid.Children.Add(TableHelper.CreateTextBox(itemRow, keyValuePairs[itemColumn.Name],
                                row, col, maxLength, minusString, 0.5, 0.5, rowspann, 1, false, null,
                                Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)), true,
                                HorizontalAlignment.Left));
                        }
                    }
                    else
                    {
                        grid.Children.Add(TableHelper.CreateTextBlock("", row, col, 0.5, 0.5,
                            HorizontalAlignment.Center, 1, 1, null));
                    }
                    col++;
                }
                row++;
            }

            if (grid == null) return;
            BorderSet.Child = grid;
            gridTb.Children.Add(BorderSet);
            gridTb.EndInit();
        }

        /// <summary>
        /// 专家评议表，包含删除评议项目功能
        /// </summary>
        /// <param name="gridTb"></param>
        /// <param name="primaryEvaElement"></param>
        /// <param name="prjInfo"></param>
        /// <param name="addProjectSpecialized"></param>
        /// <param name="deleteProjectSpecialized"></param>
        /// <param name="routedEventHandler"></param>
        /// <param name="primaryEvaTable"></param>
        /// <param name="pbbf"></param>
        public void CreateSlZbPrimaryTable_Over4_19(Grid gridTb, XElement primaryEvaElement,
            ProjectEditInfo prjInfo, string addProjectSpecialized = null, string deleteProjectSpecialized = null,
            string routedEventHandler = null, ThreadSafeObservableCollection<PrimaryEvaluateInfo> primaryEvaTable = null,
            string pbbf = null)
        {
            // Builds the newest expert layout into a nested grid like the other expert builders.
            // It reads and writes the instance scroll-offset fields and is called again from its
            // own qyzzbs combo box, so unlike the older expert builders it is not static.
            if (primaryEvaTable == null || gridTb == null)
                return;
            gridTb.BeginInit();
            gridTb.Children.Clear();
            gridTb.RowDefinitions.Clear();
            gridTb.ColumnDefinitions.Clear();


            //根节点Border
            Border rootBorder = new Border();
            rootBorder.VerticalAlignment = VerticalAlignment.Top;
            var currentDetailTable = prjInfo.AllProjectTableList.FirstOrDefault(p => p.Pid == primaryEvaElement.Attribute("tabId").Value);
            if (currentDetailTable == null)
            {
                gridTb.EndInit();
                return;
            }

            // pbbf chooses the word field names used by the two check-mark rows. "工科" and "理科"
            // have their own names, and anything else, including null, falls back to the kyys
            // ones, except that the qyzzbs name also has a "kp" case. For example, pbbf "理科" gives
            // lfsfjsxmfzrtygf and lfqyzzbs.
            var sfjsxmfzrtygfCode = (pbbf == "工科" ? "gfsfjsxmfzrtygf": (pbbf == "理科" ? "lfsfjsxmfzrtygf" : "kyysfjsxmfzrtygf"));
            var qyzzbsCode = (pbbf == "工科" ? "gfqyzzbs" : (pbbf == "理科" ? "lfqyzzbs" : (pbbf == "kp" ? "kpqyzzbs" : "kyysqyzzbs")));
            //内容Grid
            Grid grid = new Grid();
            int col = 1;
            //创建表头
            int row = 1;
            int count = primaryEvaTable.Count;
            TableHelper.InitRows(1, 30, grid); //header
            TableHelper.InitRows(row - 1 + count, grid);
            foreach (var column in currentDetailTable.TabColumns)
            {
                if (string.IsNullOrEmpty(column.Width))
                {
                    TableHelper.InitColumns(1, 50, grid, GridUnitType.Auto);
                }
                else
                {
                    TableHelper.InitColumns(1, Convert.ToDouble(column.Width) + 15, grid, GridUnitType.Pixel);
                }

                grid.Children.Add(TableHelper.CreateTextBlock(column.Name, 0, col - 1, 1, 1,
                    HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground));
                col += 1;
            }
            // The 170 pixel operations column is added when any row is enabled or any row carries
            // the literal FieldCode "qyzzbsCode". The FieldCode tests in this method compare
            // against literal marker strings, while the qyzzbsCode and sfjsxmfzrtygfCode variables
            // hold word field names.
            if (primaryEvaTable != null && (primaryEvaTable.Any(x => x.IsEnabled == true) || primaryEvaTable.Any(x => x.FieldCode == "qyzzbsCode")))
            {
                TableHelper.InitColumns(1, 170, grid, GridUnitType.Pixel);
                Border border2 = TableHelper.CreateTextBlock("", 0, col - 1, 1, 1, HorizontalAlignment.Center, 1, 1,
                    TableHelper.TabHaedBackground);
                grid.Children.Add(border2);
            }
            int idx = 1;
            // Seven keys, the last of which, Check, has no binding path. The configured columns
            // must appear in this order for the positional key lookup.
            Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();
            keyValuePairs.Add(StaticConstNames.PrimaryXh, "EvaScope");
            keyValuePairs.Add("名称", "name");
            keyValuePairs.Add(StaticConstNames.CPlanSubjectMc, "remark");
            keyValuePairs.Add(StaticConstNames.SubjectMc, "Title");
            keyValuePairs.Add(StaticConstNames.Content, "Content");
            keyValuePairs.Add(StaticConstNames.MulitCombox, "fileNode");
            keyValuePairs.Add(StaticConstNames.Check, "");
            // These are the project numbers edited directly by the PSYS "-1" row: anqwmRateInfo
            // feeds its Content text box and sszyfzInfo its multi-select combo. Either may be
            // null, in which case that cell falls through to the ordinary read-only branches.
            var anqwmRateInfo = prjInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == StaticConstNames.SfjsxmfzrtygfWordField);
            var sszyfzInfo = prjInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == StaticConstNames.QyzzbsWordField);

            ObservableCollection<string> Itemspfdj = new ObservableCollection<string>();
            var opin = prjInfo.SelectList.Where(v => v.Type == "pfdj").FirstOrDefault();
            if (opin != null)
            {
                foreach (var iopitem in opin.OptionList)
                {

                    Itemspfdj.Add(iopitem.Value);
                }
                if (!Itemspfdj.Contains(""))
                {
                    Itemspfdj.Insert(0, "");
                }
            }
            foreach (var itemRow in primaryEvaTable)
            {
                col = 0;
                int maxLength = 0;
                var minusString = string.Empty;
                int rowspan = 1;
                int psffspan = 1;
                int colspan = 1;
                // Three spans as in the NewVersion builder: Content and PSYS ordered by
                // SortIdxCompare, and PSFF ordered by int.Parse of Idx.
                if (row <= primaryEvaTable.Count)
                {
                    if (primaryEvaTable.Any(x => x.Content == itemRow.Content && x.Idx != itemRow.Idx && FormatHelper.SortIdxCompare(itemRow.Idx, x.Idx, false)))
                    {
                        rowspan = -1;
                    }
                    else
                    {
                        rowspan =
                            primaryEvaTable.Count(x => x.Content == itemRow.Content && x.Idx != itemRow.Idx && FormatHelper.SortIdxCompare(x.Idx, itemRow.Idx, false)) +
                            1;
                    }
                    if (primaryEvaTable.Any(x => x.PSFF == itemRow.PSFF && x.Idx != itemRow.Idx && int.Parse(x.Idx) < int.Parse(itemRow.Idx)))
                    {
                        psffspan = -1;
                    }
                    else
                    {
                        psffspan =
                            primaryEvaTable.Count(x => x.PSFF == itemRow.PSFF && x.Idx != itemRow.Idx && int.Parse(x.Idx) > int.Parse(itemRow.Idx)) +
                            1;
                    }
                    //21.9.21 内容跨列
                    if (primaryEvaTable.Any(x => x.PSYS == itemRow.PSYS && x.Idx != itemRow.Idx && FormatHelper.SortIdxCompare(itemRow.Idx, x.Idx, false)))
                    {
                        colspan = -1;
                    }
                    else
                    {
                        colspan =
                            primaryEvaTable.Count(x => x.PSYS == itemRow.PSYS && x.Idx != itemRow.Idx && FormatHelper.SortIdxCompare(x.Idx, itemRow.Idx, false)) +
                            1;
                    }
                }

                foreach (var itemColumn in currentDetailTable.TabColumns)
                {
                    //判断是否要修改
                    var currValidate = prjInfo.ValidateList.FirstOrDefault(a => a.Id == itemColumn.Id);

                    if (itemColumn.Identity)
                    {
                        if (rowspan > 0)
                        {
                            idx++;
                        }
                        grid.Children.Add(TableHelper.CreateTextBlock(row.ToString(), row, col, 0.5, 0.5, HorizontalAlignment.Center, 1, 1, null));
                    }
                    else if (string.IsNullOrEmpty(currValidate.Type) || currValidate.Type == "input") //input
                    {
                        // Per-column span choice, using the same mapping as the NewVersion
                        // builder.
                        var rowspann = 1;
                        var columnName = keyValuePairs.Keys.ToArray()[col];
                        if (columnName == "名称")
                        {
                            rowspann = rowspan;
                        }
                        else if (columnName == StaticConstNames.CPlanSubjectMc)
                        {
                            rowspann = psffspan;
                        }
                        else if (columnName == StaticConstNames.SubjectMc)
                        {
                            rowspann = colspan;
                        }

                        // The PSYS "-1" row edits project numbers rather than its own properties.
                        // The multi-select binds to sszyfzInfo.Value and seeds its selection from
                        // that value split on ';'. When no pfdj options exist, this cell stays
                        // empty.
                        if (itemRow.PSYS == "-1" && columnName == StaticConstNames.MulitCombox && sszyfzInfo != null)
                        {
                            if (Itemspfdj.Count > 0)
                            {
                                string[] addressArr = (from p in (sszyfzInfo.Value ?? "").Split(';')
                                                       where !string.IsNullOrEmpty(p)
                                                       select p).ToArray();
                                CheckComboBoxData cd = new CheckComboBoxData();
                                cd.Items = Itemspfdj;
                                cd.SelectItems = new ObservableCollection<string>(addressArr);
                                grid.Children.Add(
                                    TableHelper.CreateMultiComboBox(sszyfzInfo,
                                        "Value", row, col, cd,
                                        itemRow.FileNodeNew, 0, null, gridTb.DataContext, true, true, true));
                            }
                        }
                        else if (itemRow.PSYS == "-1" && columnName == StaticConstNames.Content && anqwmRateInfo != null)
                        {
                            // This is the only editable text box in this method, bound TwoWay to
                            // anqwmRateInfo.Value. Its span follows rowspann, which is 1 for
                            // Content.
                            grid.Children.Add(TableHelper.CreateTextBox(anqwmRateInfo, "Value",
                                row, col, maxLength, minusString, 0.5, 0.5, rowspann, 1, true, null,
                                Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)), true, HorizontalAlignment.Left));
                        }
                        else if (itemRow.FieldCode == "sfjsxmfzrtygfCode" && columnName == StaticConstNames.Content)
                        {
                            // Check-mark text for the sfjsxmfzrtygfCode row. PSBZ is a composite
                            // format string in which {0} receives CheckedMark when the word
                            // field's value equals EvaPrimaryFzqyFalg1, and {1} receives it when
                            // the value equals Falg2; otherwise each gets UncheckedMark. A value
                            // equal to Falg2 therefore marks only {1}, and a missing number marks
                            // neither. PSBZ must use no index above {1}, or string.Format throws.
                            var sfjsxmfzrtygf = prjInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == sfjsxmfzrtygfCode);
                            var sfjsxmfzrtygfText = string.Format(itemRow.PSBZ,
                                sfjsxmfzrtygf?.Value == StaticConstNames.EvaPrimaryFzqyFalg1 ? StaticConstNames.CheckedMark : StaticConstNames.UncheckedMark,
                                sfjsxmfzrtygf?.Value == StaticConstNames.EvaPrimaryFzqyFalg2 ? StaticConstNames.CheckedMark : StaticConstNames.UncheckedMark);
                            grid.Children.Add(TableHelper.CreateTextBlock(sfjsxmfzrtygfText, row, col, 0.5, 0.5,
                                HorizontalAlignment.Center, 1, 1, null));
                        }
                        else if (itemRow.FieldCode == "qyzzbsCode" && columnName == StaticConstNames.Content)
                        {
                            // Same pattern with three marks for EvaPrimaryQyzzbsFalg1 to 3. The
                            // text is computed once per build, so it reflects a change of the
                            // qyzzbs number only after a rebuild, which the combo box in this
                            // row's operations cell triggers.
                            var qyzzbs = prjInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == qyzzbsCode);
                            var qyzzbsText = string.Format(itemRow.PSBZ,
                                qyzzbs?.Value == StaticConstNames.EvaPrimaryQyzzbsFalg1 ? StaticConstNames.CheckedMark : StaticConstNames.UncheckedMark,
                                qyzzbs?.Value == StaticConstNames.EvaPrimaryQyzzbsFalg2 ? StaticConstNames.CheckedMark : StaticConstNames.UncheckedMark,
                                qyzzbs?.Value == StaticConstNames.EvaPrimaryQyzzbsFalg3 ? StaticConstNames.CheckedMark : StaticConstNames.UncheckedMark);
                            grid.Children.Add(TableHelper.CreateTextBlock(qyzzbsText, row, col, 0.5, 0.5,
                                HorizontalAlignment.Center, 1, 1, null));
                        }
                        else if (itemRow.IsHide && columnName == StaticConstNames.MulitCombox)
                        {
                            // Hidden rows show the file column as a read-only text box with a
                            // light gray foreground, using this class's CreateTextBox, which
                            // accepts a foreground brush.
                            grid.Children.Add(CreateTextBox(itemRow,
                                    keyValuePairs[itemColumn.Name],
                                    row, col, maxLength, minusString, 0.5, 0.5, rowspann, 1, false, new SolidColorBrush(Colors.LightGray), null,
                                    Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)), true, HorizontalAlignment.Center));
                        }
                        else if (rowspann > 0)
                        {
                            // Hidden rows other than PSYS "-1" are grayed, and all others use the
                            // plain read-only text box. Content is left-aligned and every other
                            // column is centered.
                            if (itemRow.IsHide && itemRow.PSYS != "-1")
                            {
                                //直接用文本框显示
                                grid.Children.Add(CreateTextBox(itemRow,
                                        keyValuePairs[itemColumn.Name],
                                        row, col, maxLength, minusString, 0.5, 0.5, rowspann, 1, false, new SolidColorBrush(Colors.LightGray), null,
                                        Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)), true,
                                        columnName == StaticConstNames.Content ? HorizontalAlignment.Left : HorizontalAlignment.Center));
                            }
                            else
                            {
                                grid.Children.Add(TableHelper.CreateTextBox(itemRow, keyValuePairs[itemColumn.Name],
                                    row, col, maxLength, minusString, 0.5, 0.5, rowspann, 1, false, null,
                                    Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)), true,
                                    columnName == StaticConstNames.Content ? HorizontalAlignment.Left : HorizontalAlignment.Center));
                            }
                        }
                    }
                    else
                    {
                        grid.Children.Add(TableHelper.CreateTextBlock("", row, col, 0.5, 0.5,
                            HorizontalAlignment.Center, 1, 1, null));
                    }
                    col++;
                }

                //操作列增加批量操作功能
                Dictionary<string, string> attributesAdd = new Dictionary<string, string>();
                attributesAdd.Add(StaticConstNames.BuildingCKey, currentDetailTable.Id);
                // The operations cell depends on the row's FieldCode marker. caozuoFieldHint gets
                // a batch button, qyzzbsCode gets a combo box, sfjsxmfzrtygfCode gets a toggle
                // button, and any other row gets an empty block.
                if (itemRow.FieldCode == "caozuoFieldHint")
                {
                    Border checkHeaBoder = new Border
                    {
                        BorderBrush = new SolidColorBrush(Colors.Gray),
                        BorderThickness = new Thickness(0, 0, 0.5, 0.5)
                    };

                    StackPanel stackPanel = new StackPanel();
                    Button newAdd;
                    // The caption depends on IsHide. Both buttons pass StaticUIValue.SzZbTbYb and
                    // the row itself to TableHelper.CreateButton, with width 130 and height 35.
                    if (itemRow.IsHide)
                    {
                        newAdd = TableHelper.CreateButton("共计2级次级项目被取消。", 130, StaticUIValue.SzZbTbYb, itemRow,
                            HorizontalAlignment.Left);
                        newAdd.Height = 35;
                    }
                    else
                    {
                        newAdd = TableHelper.CreateButton("批量取消相关同行专家评议？", 130, StaticUIValue.SzZbTbYb, itemRow,
                            HorizontalAlignment.Left);
                        newAdd.Height = 35;
                    }


                    stackPanel.Children.Add(newAdd);

                    stackPanel.Orientation = Orientation.Horizontal;
                    stackPanel.HorizontalAlignment = HorizontalAlignment.Center;
                    stackPanel.VerticalAlignment = VerticalAlignment.Center;

                    checkHeaBoder.Child = stackPanel;

                    Grid.SetRow(checkHeaBoder, row);
                    Grid.SetRowSpan(checkHeaBoder, 1);
                    Grid.SetColumn(checkHeaBoder, col);
                    Grid.SetColumnSpan(checkHeaBoder, 1);
                    grid.Children.Add(checkHeaBoder);
                }
                else if (itemRow.FieldCode == "qyzzbsCode")
                {
                    Border checkHeaBoder = new Border
                    {
                        BorderBrush = new SolidColorBrush(Colors.Gray),
                        BorderThickness = new Thickness(0, 0, 0.5, 0.5)
                    };

                    StackPanel stackPanel2 = new StackPanel();

                    // A fixed read-only caption, at most 180 wide, is placed in front of the combo
                    // box.
                    FieldTextBox fieldTextBox3 = new FieldTextBox();
                    fieldTextBox3.Background = new SolidColorBrush(Colors.Transparent);
                    fieldTextBox3.IsReadOnly = true;
                    fieldTextBox3.BorderThickness = new Thickness(0);
                    fieldTextBox3.HorizontalAlignment = HorizontalAlignment.Left;
                    fieldTextBox3.VerticalAlignment = VerticalAlignment.Center;
                    fieldTextBox3.TextWrapping = TextWrapping.Wrap;
                    fieldTextBox3.MaxWidth = 180;
                    fieldTextBox3.Text = "<qyzzbs>省（区、市）属";
                    stackPanel2.Children.Add(fieldTextBox3);

                    // The combo edits the project number named by qyzzbsCode, which is the same
                    // number the Content check marks of this row are computed from.
                    var qyzzbsInfo = prjInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == qyzzbsCode);
                    var qyzzbsBar = prjInfo.SelectList.Where(x => x.Type == "qyzzbs").FirstOrDefault();
                    // Without a select list of type "qyzzbs", nothing is placed in this cell,
                    // neither the caption nor the combo.
                    if (qyzzbsBar != null)
                    {
                        IList<string> qyzzbsBarOption = new List<string>();
                        foreach (var item in qyzzbsBar.OptionList)
                        {

                            qyzzbsBarOption.Add(item.Value);
                        }

                        // A blank option is put first when it is missing, so the bound value can
                        // be set back to an empty string.
                        if (!qyzzbsBarOption.Contains(""))
                        {
                            qyzzbsBarOption.Insert(0, "");
                        }
                        // The NoMouseWheelCombox takes the application's ThemedComboBoxStyle
                        // resource when that resource can be found, and keeps its default style
                        // otherwise.
                        var qyzzbsBarItem = new NoMouseWheelCombox();
                        //至省区市属下拉组件
                        object comboBoxStyle111 = Application.Current.TryFindResource("ThemedComboBoxStyle");
                        if (comboBoxStyle111 != null)
                            qyzzbsBarItem.Style = comboBoxStyle111 as Style;
                        // The binding below sets no Source, so it resolves against this
                        // DataContext. SelectedItem and qyzzbsInfo.Value then follow each other in
                        // both directions.
                        qyzzbsBarItem.DataContext = qyzzbsInfo;
                        qyzzbsBarItem.ItemsSource = qyzzbsBarOption;
                        Binding binding = new Binding();
                        binding.Path = new PropertyPath("Value");
                        binding.Mode = BindingMode.TwoWay;
                        qyzzbsBarItem.SetBinding(ComboBox.SelectedItemProperty, binding);
                        qyzzbsBarItem.Height = 25;
                        // A selection change on a loaded combo saves the parent ScrollViewer's
                        // offsets and rebuilds the whole table with the same arguments, so the
                        // qyzzbs check marks are recomputed from the new value. The IsLoaded test
                        // keeps a selection applied before the combo is shown from starting a
                        // rebuild while the grid is still being built.
                        qyzzbsBarItem.AddHandler(ComboBox.SelectionChangedEvent, new RoutedEventHandler((s, e) =>
                        {
                            if ((s as ComboBox).IsLoaded)
                            {
                                // gridTb.Parent must be a ScrollViewer for the offsets to be
                                // saved. Any other parent leaves the fields as they were.
                                ScrollViewer sc = gridTb.Parent as ScrollViewer;
                                if (sc != null)
                                {
                                    scrollOffsetX = sc.HorizontalOffset;
                                    scrollOffsetY = sc.VerticalOffset;
                                }

                                // The rebuild clears gridTb, including this combo, and recreates
                                // every cell. The new root border's Loaded handler then scrolls
                                // back to the saved offsets.
                                CreateSlZbPrimaryTable_Over4_19(gridTb, primaryEvaElement, prjInfo,
                                    addProjectSpecialized, deleteProjectSpecialized, routedEventHandler,
                                    primaryEvaTable, pbbf);
                            }

                            // SelectionChanged is a bubbling routed event, and marking it handled
                            // stops it from reaching the grid's ancestors, whether or not a
                            // rebuild ran.
                            e.Handled = true;
                        }));
                        stackPanel2.Children.Add(qyzzbsBarItem);

                        stackPanel2.Orientation = Orientation.Horizontal;
                        stackPanel2.HorizontalAlignment = HorizontalAlignment.Center;
                        stackPanel2.VerticalAlignment = VerticalAlignment.Center;
                        checkHeaBoder.Child = stackPanel2;

                        Grid.SetRow(checkHeaBoder, row);
                        Grid.SetRowSpan(checkHeaBoder, 1);
                        Grid.SetColumn(checkHeaBoder, col);
                        Grid.SetColumnSpan(checkHeaBoder, 1);
                        grid.Children.Add(checkHeaBoder);
                    }
                }
                else if (itemRow.FieldCode == "sfjsxmfzrtygfCode")
                {
                    Border checkHeaBoder = new Border
                    {
                        BorderBrush = new SolidColorBrush(Colors.Gray),
                        BorderThickness = new Thickness(0, 0, 0.5, 0.5)
                    };

                    StackPanel stackPanel = new StackPanel();

                    FieldTextBox fieldTextBox3 = new FieldTextBox();
                    fieldTextBox3.Background = new SolidColorBrush(Colors.Transparent);
                    fieldTextBox3.IsReadOnly = true;
                    fieldTextBox3.BorderThickness = new Thickness(0);
                    fieldTextBox3.HorizontalAlignment = HorizontalAlignment.Left;
                    fieldTextBox3.VerticalAlignment = VerticalAlignment.Center;
                    fieldTextBox3.TextWrapping = TextWrapping.Wrap;
                    fieldTextBox3.MaxWidth = 110;
                    fieldTextBox3.Text = "战略性新兴产业";
                    stackPanel.Children.Add(fieldTextBox3);

                    // The toggle reads the current value of the word field named by
                    // sfjsxmfzrtygfCode. The object array passed with the button holds that
                    // project number, which may be null, together with the new state.
                    var sfjsxmfzrtygf = prjInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == sfjsxmfzrtygfCode);
                    Button newAdd;
                    // A missing project number counts as a value that is not flag 1.
                    // When the value is not flag 1, the button passes true, and otherwise
                    // it passes false, so each click toggles the state.
                    if (sfjsxmfzrtygf?.Value != StaticConstNames.EvaPrimaryFzqyFalg1)
                    {
                        // Both buttons use width 70 and height 35 and pass StaticUIValue.SzZbQhYb;
                        // only the caption and the flag in the array differ.
                        newAdd = TableHelper.CreateButton(StaticUIValue.SzZbQx, 70, StaticUIValue.SzZbQhYb,
                            new object[] { sfjsxmfzrtygf, true }, HorizontalAlignment.Left);
                        newAdd.Height = 35;
                    }
                    else
                    {
                        newAdd = TableHelper.CreateButton(StaticUIValue.SzZbXz, 70, StaticUIValue.SzZbQhYb,
                            new object[] { sfjsxmfzrtygf, false }, HorizontalAlignment.Left);
                        newAdd.Height = 35;
                    }

                    // The click handler only records the current scroll offsets, so that whenever
                    // the table is next rebuilt, its root border's Loaded handler restores them.
                    newAdd.Click += (o, e) =>
                    {
                        ScrollViewer sc = gridTb.Parent as ScrollViewer;
                        if (sc != null)
                        {
                            scrollOffsetX = sc.HorizontalOffset;
                            scrollOffsetY = sc.VerticalOffset;
                        }
                    };
                    newAdd.Margin = new Thickness(5, 0, 0, 0);
                    stackPanel.Children.Add(newAdd);

                    stackPanel.Orientation = Orientation.Horizontal;
                    stackPanel.HorizontalAlignment = HorizontalAlignment.Center;
                    stackPanel.VerticalAlignment = VerticalAlignment.Center;
                    checkHeaBoder.Child = stackPanel;

                    Grid.SetRow(checkHeaBoder, row);
                    Grid.SetRowSpan(checkHeaBoder, 1);
                    Grid.SetColumn(checkHeaBoder, col);
                    Grid.SetColumnSpan(checkHeaBoder, 1);
                    grid.Children.Add(checkHeaBoder);
                }
                else
                {
                    // Rows without a marker still get an empty cell in the operations position.
                    grid.Children.Add(TableHelper.CreateTextBlock("", row, col, 0.5, 0.5,
                        HorizontalAlignment.Center, 1, 1, null));
                }


                row++;
            }

            if (grid == null) return;
            rootBorder.Child = grid;
            // Restores the saved offsets each time the new root border raises Loaded. On the first
            // build both fields are still 0, so the view starts at the top-left. For example, a
            // rebuild triggered at vertical offset 420 brings the view back to 420 once the new
            // content has loaded.
            rootBorder.Loaded += delegate(object o, RoutedEventArgs e)
            {
                if (rootBorder.IsLoaded)
                {
                    ScrollViewer sc = gridTb.Parent as ScrollViewer;
                    if (sc != null)
                    {
                        sc.ScrollToHorizontalOffset(scrollOffsetX);
                        sc.ScrollToVerticalOffset(scrollOffsetY);
                    }
                }
            };
            // The root border is added before EndInit closes the bracket opened at the start, and
            // no UpdateLayout is forced here.
            gridTb.Children.Add(rootBorder);
            gridTb.EndInit();
        }

        #endregion


        /// <summary>
        /// 创建文本编辑框
        /// </summary>
        /// <param name="bindingSource"></param>
        /// <param name="bindingPath"></param>
        /// <param name="row"></param>
        /// <param name="column"></param>
        /// <param name="maxLength"></param>
        /// <param name="inputValid"></param>
        /// <param name="right"></param>
        /// <param name="bottom"></param>
        /// <param name="rowSpan"></param>
        /// <param name="columnSpan"></param>
        /// <param name="IsEnabled"></param>
        /// <param name="foreground"></param>
        /// <param name="tabHaedBackground"></param>
        /// <param name="width"></param>
        /// <param name="isHasBorder"></param>
        /// <param name="horizontalAlignment"></param>
        /// <returns></returns>
        public static Border CreateTextBox(object bindingSource, string bindingPath, int row, int column, int maxLength,
            string inputValid,
            double right, double bottom, int rowSpan = 1, int columnSpan = 1, bool IsEnabled = true,
            System.Windows.Media.Brush foreground = null, System.Windows.Media.Brush tabHaedBackground = null,
            double width = 0, bool isHasBorder = true, HorizontalAlignment horizontalAlignment = HorizontalAlignment.Left)
        {
            // The outer border draws only its right and bottom edges, 1 wide, in the header
            // background brush, so neighbouring cells share single dividing lines.
            Border kkborder = new Border();
            kkborder.BorderBrush = TableHelper.TabHaedBackground;
            kkborder.BorderThickness = new Thickness(0, 0, 1, 1);
            FieldTextBox textBox = new FieldTextBox();
            // The text box has no frame when a borderless box is asked for or when it is
            // read-only.
            if (!isHasBorder || !IsEnabled)
            {
                textBox.BorderThickness = new Thickness(0);
            }
            if (foreground != null)
            {
                textBox.Foreground = foreground;
            }

            // The box stretches across the cell while horizontalAlignment positions the text
            // inside it. Wrapping and AcceptsReturn allow long and multi-line text, with a height
            // of at least 35.
            textBox.HorizontalAlignment = HorizontalAlignment.Stretch;
            textBox.HorizontalContentAlignment = horizontalAlignment;
            textBox.VerticalAlignment = VerticalAlignment.Center;
            textBox.VerticalContentAlignment = VerticalAlignment.Center;
            textBox.TextWrapping = TextWrapping.Wrap;
            textBox.Margin = new Thickness(5);

            //设置撤销数量为0
            textBox.UndoLimit = 0;
            textBox.AcceptsReturn = true;

            textBox.MinHeight = 35;
            // A maxLength of 0 leaves MaxByteLength unset.
            if (maxLength != 0)
            {
                textBox.MaxByteLength = maxLength;
            }

            // Read-only boxes get a transparent background and no frame but stay enabled, so their
            // text can still be selected.
            if (IsEnabled)
            {
                textBox.IsEnabled = true;
            }
            else
            {
                textBox.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
                textBox.IsReadOnly = true;
                textBox.BorderThickness = new Thickness(0);
            }

            // A null or empty path leaves the box unbound. Otherwise the binding is TwoWay on the
            // given source, so edits write back to that object.
            if (!string.IsNullOrEmpty(bindingPath))
            {
                Binding binding = new Binding();
                binding.Source = bindingSource;
                binding.Path = new PropertyPath(bindingPath);
                binding.Mode = BindingMode.TwoWay;
                textBox.SetBinding(TextBox.TextProperty, binding);
            }

            if (width > 0)
            {
                textBox.Width = width;
            }

            // Any non-null pattern is applied, including the empty string that the callers in this
            // class pass.
            if (inputValid != null)
            {
                textBox.ValidRegex = inputValid;
            }



            // tabHaedBackground colors the cell border's background, not the text box.
            if (tabHaedBackground != null)
            {
                kkborder.Background = tabHaedBackground;
            }


            textBox.AddHandler(Border.LostFocusEvent, new RoutedEventHandler((s, e) => { }));

            kkborder.Child = textBox;
            // Grid placement is set on the returned border, because the border, not the text box,
            // is what the caller adds to the grid.
            Grid.SetRow(kkborder, row);
            Grid.SetRowSpan(kkborder, rowSpan);
            Grid.SetColumn(kkborder, column);
            Grid.SetColumnSpan(kkborder, columnSpan);
            return kkborder;
        }

        #endregion
    }
}
