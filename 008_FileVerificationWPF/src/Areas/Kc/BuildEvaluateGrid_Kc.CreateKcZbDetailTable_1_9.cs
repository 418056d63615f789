/*
 * Builds two WPF detail tables inside a caller-supplied Grid from a list of TechReviewArticles
 * items. The ProjectTable whose Id matches the Id attribute of the given XML element supplies the
 * columns and headers. Both methods clear the grid, lay out a header row plus one grid row per
 * item, then walk each item column by column. Through TableHelper they place a numbered cell, a
 * bound text box, a multi-select file combo box or a blank cell. Columns are paired with a role in
 * a local key map by position, so the table's column order has to follow that map. Both methods
 * add a trailing blank-headed column when any item is editable, but only the second fills it with
 * Add and Delete buttons.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using System.Windows.Media;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPFBase.Core;

namespace FileVerification.WPF.Areas.Kc {
    public partial class BuildEvaluateGrid_Kc : BuildEvaluateBuss {
        #region  创建通用表

        /// <summary>
        /// 创建静电事件表
        /// </summary>
        /// <param name="gridTb"></param>
        /// <param name="detailEvaElement"></param>
        /// <param name="prjInfo"></param>
        /// <param name="addProjectSpecialized"></param>
        /// <param name="deleteProjectSpecialized"></param>
        /// <param name="AddChildProjectSpecialized"></param>
        /// <param name="routedEventHandler"></param>
        /// <param name="detailTable"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CreateKcZbDetailTable_1_9(
            Grid gridTb,
            XElement detailEvaElement,
            ProjectEditInfo prjInfo,
            string addProjectSpecialized = null,
            string deleteProjectSpecialized = null,
            string AddChildProjectSpecialized = null,
            string routedEventHandler = null,
            IList<TechReviewArticles> detailTable = null) {
            // Returns before BeginInit, so nothing needs closing here; prjInfo and
            // detailEvaElement are not checked and must be non-null.
            if (detailTable == null || gridTb == null) {
                return;
            }
            // BeginInit defers layout work while the grid is rebuilt; every exit after this point
            // calls EndInit so the pair stays balanced.
            gridTb.BeginInit();
            #region 清除控件内容
            // The grid is rebuilt from scratch on each call, so repeated calls do not pile up
            // cells or row and column definitions.
            gridTb.Children.Clear();
            gridTb.RowDefinitions.Clear();
            gridTb.ColumnDefinitions.Clear();
            #endregion
            #region 初始化表头
            // Picks the table definition whose Id equals the element's Id attribute; the element
            // must carry that attribute, because reading Value from a missing attribute throws a
            // NullReferenceException.
            ProjectTable curTable = prjInfo.AllProjectTableList.FirstOrDefault(itemPrjTable => {
                return itemPrjTable.Id == detailEvaElement.Attribute("Id").Value;
            });
            // With no matching table the grid is left empty but still closed with EndInit.
            if (curTable == null) {
                gridTb.EndInit();
                return;
            }

            // col starts at 1 because the header loop places each header at col - 1, which leaves
            // col one past the last column; row starts at 1 because grid row 0 holds the headers.
            int col = 1;
            int row = 1;
            int rowCount = detailTable.Count;
            // Grid row 0 is the header row with height 30, and the next call adds one row per
            // item, so 4 items give grid rows 0 to 4.
            TableHelper.InitRows(1, 30, gridTb);
            TableHelper.InitRows(row - 1 + rowCount, gridTb);

            // Maps column names to TechReviewArticles property paths; data cells look it up by
            // column name for the bound property and by position for the column's role, so every
            // non-identity column name must be a key and the columns must come in this order.
            Dictionary<string, string> dicBind = new Dictionary<string, string> {
                {"SERIALNUMBER", "SerialNumber"},
                {"STARTTIME_ENDTIME", "StartAndEndTime"},
                {"TESTCONTENT", "LimitedDemand1"},
                {"COLLECT_TYPE", "CollectType"},
                {"COLLECTTIME", "CollectTime"},
                {"FILELIST", "FileNodeNew"}
            };
            //加载附件下拉选择项
            var fileSelOptionList = new ObservableCollection<string>();
            // Only the first select list named fileSelects is used; without one the option list
            // stays empty and file columns fall back to a text box.
            var fileSelInfos = prjInfo.SelectList.Where(j => j.Name == "fileSelects").FirstOrDefault();
            if (fileSelInfos != null) {
                foreach (var option in fileSelInfos.OptionList) {
                    fileSelOptionList.Add(option.Value);
                }
                // Puts an empty choice first so a file cell can be cleared; if the source already
                // holds an empty entry anywhere, nothing is inserted and that entry keeps its
                // place.
                if (!fileSelOptionList.Contains("")) {
                    fileSelOptionList.Insert(0, "");
                }
            }
            //加载边框
            foreach (ProjectSpecializedInfo colItemInfo in curTable.TabColumns) {
                if (string.IsNullOrEmpty(colItemInfo.Width)) {
                    TableHelper.InitColumns(1, 50, gridTb, GridUnitType.Auto);
                }
                else {
                    TableHelper.InitColumns(1, Convert.ToDouble(colItemInfo.Width) + 15, gridTb, GridUnitType.Pixel);
                }
                // Header cells sit in grid row 0, one column each, with the header background.
                gridTb.Children.Add(TableHelper.CreateTextBlock(colItemInfo.Name, 0, col - 1, 1, 1, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground));
                col++;
            }
            #region  向表格末尾插入非编辑列
            // The extra column is added only when at least one item is editable; its blank header
            // sits at the index equal to the number of table columns.
            if (detailTable.Any(j => {
                return j.IsCanEdit;
            })) {
                TableHelper.InitColumns(1, 100, gridTb, GridUnitType.Pixel);
                Border bdDelete = TableHelper.CreateTextBlock("", 0, col - 1, 1, 1, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground);
                gridTb.Children.Add(bdDelete);
            }
            #endregion

            #endregion
            // merge is the number shown in the identity column; it advances only when a number
            // cell is actually drawn, so shown numbers stay consecutive when a row's cell is
            // skipped.
            var merge = 1;
            foreach (var itemRow in detailTable) {
                // col restarts at 0 for each item, unlike the header loop, so here it is the real
                // column index.
                col = 0;
                int newregistation = 0;
                string index = string.Empty;
                var rowSpan = 1;
                // Inside this loop row runs from 1 up to detailTable.Count, so this test holds for
                // every item.
                if (row <= detailTable.Count) {
                    // When any item's SerialNumber equals the current row number as text, rowSpan
                    // becomes -1 and neither the number cell nor the serial cell is drawn for this
                    // row.
                    if (detailTable.Any(item => item.SerialNumber == (row).ToString())) {
                        //该序号已存在，不显示。
                        rowSpan = -1;
                    }
                    else {
                        // Convert.ToInt32 throws on a SerialNumber that is not an integer and
                        // turns null into 0. Example: SerialNumbers "0", "0" and "9" at row 1 give
                        // 2 matches, so the cell spans 3 rows.
                        rowSpan = detailTable.Count(item => Convert.ToInt32(item.SerialNumber) <= (row)) + 1;
                    }
                }
                #region 新增行，包含序列号
                foreach (ProjectSpecializedInfo itemColumn in curTable.TabColumns) {
                    // Every non-identity column needs a ValidateInfo whose Target equals its Name,
                    // since validate.Type is read without a null check.
                    ValidateInfo validate = prjInfo.ValidateList.FirstOrDefault(j => j.Target == itemColumn.Name);
                    if (itemColumn.Identity) {
                        //新增列
                        if (rowSpan > 0) {
                            // The number cell starts at the current row and covers rowSpan rows.
                            gridTb.Children.Add(TableHelper.CreateTextBlock(merge.ToString(), row, col, 0.5, 0.5, HorizontalAlignment.Center, rowSpan, 1));
                            merge++;
                        }
                    }
                    else if (string.IsNullOrEmpty(validate.Type) || validate.Type == "textblock") {
                        int span = rowSpan;
                        // The column's role comes from the key at the same position in dicBind,
                        // not from its name; more columns than keys throws an
                        // IndexOutOfRangeException.
                        string colBind = dicBind.Keys.ToArray()[col];
                        // Only the serial-number column uses rowSpan; every other cell covers one
                        // row.
                        if (colBind == "SERIALNUMBER") {
                            span = rowSpan;
                        }
                        else {
                            span = 1;
                        }
                        if (colBind == "FILELIST") {
                            //替换成多选下拉框 
                            // 显示方式处理
                            if (fileSelOptionList.Count > 0) {
                                // FileNodeNew holds a semicolon list with blank entries dropped,
                                // so "a.pdf;;b.doc; " selects a.pdf and b.doc.
                                string[] files = (itemRow.FileNodeNew ?? "").Split(';').Where(x => !string.IsNullOrEmpty(x.Trim())).ToArray();
                                var cbData = new CheckComboBoxData {
                                    Items = fileSelOptionList,
                                    SelectItems = new ObservableCollection<string>(files)
                                };
                                // The combo box binds to the FileNodeNew property and gets the
                                // grid's DataContext; the option collection is the same instance
                                // for every file cell built in this call.
                                gridTb.Children.Add(
                                    TableHelper.CreateMultiComboBox(
                                        itemRow,
                                        dicBind["FILELIST"],
                                        row, col, cbData,
                                        itemRow.FileNodeNew, 0, null,
                                        gridTb.DataContext, true, true, true
                                    )
                                );
                            }
                            else {
                                //编辑状态下-文本展现
                                gridTb.Children.Add(
                                    TableHelper.CreateTextBox(
                                        itemRow,
                                        dicBind[itemColumn.Name],
                                        row,
                                        col,
                                        newregistation, index, 0.5, 0.5, span, 1, itemRow.IsCanEdit, null, Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)), true, HorizontalAlignment.Left
                                    )
                                );
                            }

                        }
                        else if (span > 0) {
                            // Other text cells are drawn only when span is positive; the flag
                            // argument that the file fallback fills from IsCanEdit is always false
                            // here.
                            gridTb.Children.Add(
                                TableHelper.CreateTextBox(
                                    itemRow,
                                    dicBind[itemColumn.Name],
                                    row,
                                    col,
                                    newregistation, index, 0.5, 0.5, span, 1, false, null, Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)), true, HorizontalAlignment.Center
                                )
                            );
                        }
                    }
                    else {
                        // Columns whose validation type is neither empty nor textblock get a blank
                        // placeholder cell.
                        gridTb.Children.Add(TableHelper.CreateTextBlock("", row, col, 0.5, 0.5, HorizontalAlignment.Center, 1, 1));
                    }
                    // Keeps col aligned with both the grid column and the dicBind position for the
                    // next column.
                    col++;
                }
                #endregion
                Dictionary<string, string> dicTags = new Dictionary<string, string>();
                dicTags.Add("pID", curTable.Id);
                // The new row number also feeds the serial-number test for the next item.
                row++;
            }
            gridTb.EndInit();
            // UpdateLayout forces an immediate layout pass so the rebuilt cells are measured
            // before the method returns.
            gridTb.UpdateLayout();
        }

        /// <summary>
        /// 创建响应时间指标表
        /// </summary>
        /// <param name="gridTb"></param>
        /// <param name="detailEvaElement"></param>
        /// <param name="prjInfo"></param>
        /// <param name="addProjectSpecialized"></param>
        /// <param name="deleteProjectSpecialized"></param>
        /// <param name="AddChildProjectSpecialized"></param>
        /// <param name="routedEventHandler"></param>
        /// <param name="detailTable"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CreateKcZbSDetailTable(
            Grid gridTb,
            XElement detailEvaElement,
            ProjectEditInfo prjInfo,
            string addProjectSpecialized = null,
            string deleteProjectSpecialized = null,
            string AddChildProjectSpecialized = null,
            string routedEventHandler = null,
            IList<TechReviewArticles> detailTable = null) {
            // Same guards and rebuild as the event table; the differences are a taller header row,
            // a larger binding map, a separate statistics span for the number column and action
            // buttons on editable rows.
            if (detailTable == null || gridTb == null) {
                return;
            }
            gridTb.BeginInit();
            #region 清除控件内容
            gridTb.Children.Clear();
            gridTb.RowDefinitions.Clear();
            gridTb.ColumnDefinitions.Clear();
            #endregion
            #region 初始化表头
            ProjectTable curTable = prjInfo.AllProjectTableList.FirstOrDefault(itemPrjTable => {
                return itemPrjTable.Id == detailEvaElement.Attribute("Id").Value;
            });
            if (curTable == null) {
                gridTb.EndInit();
                return;
            }

            int col = 1;
            int row = 1;
            int rowCount = detailTable.Count;
            // This table's header row is 60 high; data rows are added as in the event table.
            TableHelper.InitRows(1, 60, gridTb);
            TableHelper.InitRows(row - 1 + rowCount, gridTb);

            // Nine keys here; position still decides each column's role, so the table's columns
            // must follow this order and their names must be keys.
            Dictionary<string, string> dicBind = new Dictionary<string, string> {
                {"SERIALNUMBER", "SerialNumber"},
                {"TESTCONTENT", "TestItems"},
                {"COLLECT_TYPE", "CollectType"},
                {"COLLECTTIME", "CollectTime"},
                {"STARTTIME_ENDTIME", "StartAndEndTime"},
                {"LIMITED_DEMAND1", "LimitedDemand1"},
                {"LIMITED_DEMAND2", "LimitedDemand2"},
                {"STATUE", "Status"},
                {"FILELIST", "FileNodeNew"}
            };
            //加载附件下拉选择项
            var fileSelOptionList = new ObservableCollection<string>();
            var fileSelInfos = prjInfo.SelectList.Where(j => j.Name == "fileSelects").FirstOrDefault();
            if (fileSelInfos != null) {
                foreach (var option in fileSelInfos.OptionList) {
                    fileSelOptionList.Add(option.Value);
                }
                if (!fileSelOptionList.Contains("")) {
                    fileSelOptionList.Insert(0, "");
                }
            }
            //加载边框
            foreach (ProjectSpecializedInfo colItemInfo in curTable.TabColumns) {
                if (string.IsNullOrEmpty(colItemInfo.Width)) {
                    TableHelper.InitColumns(1, 50, gridTb, GridUnitType.Auto);
                }
                else {
                    TableHelper.InitColumns(1, Convert.ToDouble(colItemInfo.Width) + 15, gridTb, GridUnitType.Pixel);
                }
                gridTb.Children.Add(TableHelper.CreateTextBlock(colItemInfo.Name, 0, col - 1, 1, 1, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground));
                col++;
            }
            #region  向表格末尾插入非编辑列
            if (detailTable.Any(j => {
                return j.IsCanEdit;
            })) {
                TableHelper.InitColumns(1, 100, gridTb, GridUnitType.Pixel);
                Border bdDelete = TableHelper.CreateTextBlock("", 0, col - 1, 1, 1, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground);
                gridTb.Children.Add(bdDelete);
            }
            #endregion

            #endregion
            var merge = 1;
            foreach (var itemRow in detailTable) {
                col = 0;
                int newregistation = 0;
                string index = string.Empty;
                var rowSpan = 1;
                // rowSpanFc governs the identity number cell, while rowSpan still governs the
                // serial-number cell.
                var rowSpanFc = 1;
                if (row <= detailTable.Count) {
                    if (detailTable.Any(item => item.SerialNumber == (row).ToString())) {
                        //该序号已存在，不显示。
                        rowSpan = -1;
                    }
                    else {
                        rowSpan = detailTable.Count(item => Convert.ToInt32(item.SerialNumber) <= (row)) + 1;
                    }
                    // This test does not use row, so when any item has FcStatisticsNum "1", every
                    // row gets -1 and no number cell is drawn at all.
                    if (detailTable.Any(item => item.FcStatisticsNum == "1")) {
                        //该序号已存在，不显示。
                        rowSpanFc = -1;
                    }
                    else {
                        // Counts items whose FcStatisticsNum is at most row, plus one: values "0",
                        // "2" and "5" give span 2 at row 1. A non-integer value throws and null
                        // counts as 0.
                        rowSpanFc = detailTable.Count(item => Convert.ToInt32(item.FcStatisticsNum) <= (row)) + 1;
                    }
                }
                #region 新增行，包含序列号
                foreach (ProjectSpecializedInfo itemColumn in curTable.TabColumns) {
                    ValidateInfo validate = prjInfo.ValidateList.FirstOrDefault(j => j.Target == itemColumn.Name);
                    if (itemColumn.Identity) {
                        //新增列
                        if (rowSpanFc > 0) {
                            // The number cell covers rowSpanFc rows and advances merge only when
                            // drawn.
                            gridTb.Children.Add(TableHelper.CreateTextBlock(merge.ToString(), row, col, 0.5, 0.5, HorizontalAlignment.Center, rowSpanFc, 1));
                            merge++;
                        }
                    }
                    else if (string.IsNullOrEmpty(validate.Type) || validate.Type == "textblock") {
                        // The starting rowSpanFc value is always replaced below: the serial column
                        // takes rowSpan and every other column 1.
                        int span = rowSpanFc;
                        string colBind = dicBind.Keys.ToArray()[col];
                        if (colBind == "SERIALNUMBER") {
                            span = rowSpan;
                        }
                        else {
                            span = 1;
                        }
                        // In the file column the text-box fallback passes false for the flag
                        // whatever the item's IsCanEdit, unlike the event table.
                        if (colBind == "FILELIST") {
                            //替换成多选下拉框 
                            // 显示方式处理
                            if (fileSelOptionList.Count > 0) {
                                string[] files = (itemRow.FileNodeNew ?? "").Split(';').Where(x => !string.IsNullOrEmpty(x.Trim())).ToArray();
                                var cbData = new CheckComboBoxData {
                                    Items = fileSelOptionList,
                                    SelectItems = new ObservableCollection<string>(files)
                                };
                                gridTb.Children.Add(
                                    TableHelper.CreateMultiComboBox(
                                        itemRow,
                                        dicBind["FILELIST"],
                                        row, col, cbData,
                                        itemRow.FileNodeNew, 0, null,
                                        gridTb.DataContext, true, true, true
                                    )
                                );
                            }
                            else {
                                //编辑状态下-文本展现
                                gridTb.Children.Add(
                                    TableHelper.CreateTextBox(
                                        itemRow,
                                        dicBind[itemColumn.Name],
                                        row,
                                        col,
                                        newregistation, index, 0.5, 0.5, span, 1, false, null, Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)), true, HorizontalAlignment.Left
                                    )
                                );
                            }

                        }
                        else if (itemRow.IsCanEdit && colBind != "LIMITED_DEMAND1" && colBind != "LIMITED_DEMAND2" && colBind != "STATUE") {
                            // Editable items reach here for every column except the two limit
                            // columns and the status column; among those only the start/end time
                            // cell passes true for the flag.
                            if (span > 0) {
                                gridTb.Children.Add(
                                    TableHelper.CreateTextBox(
                                        itemRow,
                                        dicBind[itemColumn.Name],
                                        row,
                                        col,
                                        newregistation, index, 0.5, 0.5, span, 1, colBind == "STARTTIME_ENDTIME", null, Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)), true, HorizontalAlignment.Center
                                    )
                                );
                            }
                        }
                        else if (colBind == "STARTTIME_ENDTIME" && span > 0) {
                            // Reached for the start/end time cell of a read-only item; it passes
                            // true just as an editable item does.
                            gridTb.Children.Add(
                                TableHelper.CreateTextBox(
                                    itemRow,
                                    dicBind[itemColumn.Name],
                                    row,
                                    col,
                                    newregistation, index, 0.5, 0.5, span, 1, true, null, Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)), true, HorizontalAlignment.Center
                                )
                            );

                        }
                        else if (span > 0) {
                            // The remaining cells, meaning limit and status columns of any item
                            // and other columns of read-only items, pass true; only the first
                            // limit column is left-aligned.
                            gridTb.Children.Add(
                                TableHelper.CreateTextBox(
                                    itemRow,
                                    dicBind[itemColumn.Name],
                                    row,
                                    col,
                                    newregistation, index, 0.5, 0.5, span, 1, true, null, Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)), true, colBind == "LIMITED_DEMAND1" ? HorizontalAlignment.Left : HorizontalAlignment.Center
                                )
                            );
                        }                        
                    }
                    else {
                        // Columns whose validation type is neither empty nor textblock get a blank
                        // placeholder cell.
                        gridTb.Children.Add(TableHelper.CreateTextBlock("", row, col, 0.5, 0.5, HorizontalAlignment.Center, 1, 1));
                    }
                    // After the last column col equals the number of table columns, which is where
                    // the trailing cell goes below.
                    col++;
                }
                #endregion
                Dictionary<string, string> dicTags = new Dictionary<string, string>();
                dicTags.Add("pID", curTable.Id);
                // The trailing column exists whenever this branch runs, because the header added
                // it as soon as any item was editable.
                if (itemRow.IsCanEdit) {
                    // The border draws only its right and bottom edges, 0.5 wide each.
                    var bd = new Border {
                        BorderBrush = new SolidColorBrush(Colors.Gray),
                        BorderThickness = new Thickness(0, 0, 0.5, 0.5)
                    };
                    // Both buttons get the same RowEditData carrying this item, passed to
                    // TableHelper.CreateButton with the addProjectSpecialized or
                    // deleteProjectSpecialized string.
                    var params1 = new RowEditData<TechReviewArticles>();
                    params1.CurrentRowData = itemRow;
                    StackPanel stackPanel = new StackPanel();
                    var btnAdd = TableHelper.CreateButton("添加", 40, addProjectSpecialized, params1, HorizontalAlignment.Center);
                    // The right margin of 10 separates the Add button from the Delete button in
                    // the horizontal panel.
                    btnAdd.Margin = new Thickness(0, 0, 10, 0);
                    stackPanel.Children.Add(btnAdd);
                    btnAdd = TableHelper.CreateButton("删除", 40, deleteProjectSpecialized, params1, HorizontalAlignment.Center);
                    stackPanel.Children.Add(btnAdd);
                    stackPanel.Orientation = Orientation.Horizontal;
                    stackPanel.HorizontalAlignment = HorizontalAlignment.Center;
                    stackPanel.VerticalAlignment = VerticalAlignment.Center;
                    bd.Child = stackPanel;
                    // Places the button cell in the current row and the trailing column, covering
                    // one row and one column.
                    Grid.SetRow(bd, row);
                    Grid.SetRowSpan(bd, 1);
                    Grid.SetColumn(bd, col);
                    Grid.SetColumnSpan(bd, 1);
                    gridTb.Children.Add(bd);
                }
                else {
                    // Read-only items get a blank cell in the trailing position instead of
                    // buttons.
                    gridTb.Children.Add(TableHelper.CreateTextBlock("", row, col, 0.5, 0.5, HorizontalAlignment.Center, 1, 1));
                }

                // The new row number also feeds the span tests for the next item.
                row++;
            }
            gridTb.EndInit();
            // UpdateLayout forces an immediate layout pass so the rebuilt cells are measured
            // before the method returns.
            gridTb.UpdateLayout();
        }
        #endregion

    }
}
