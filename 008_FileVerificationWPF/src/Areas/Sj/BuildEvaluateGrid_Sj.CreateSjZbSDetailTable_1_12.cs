/*
 * Builds, inside a WPF Grid, the editable table for the SjTable_1_12 definition: a header row from
 * the table's column list, one grid row per TechReviewArticles record, and a trailing column of
 * add and delete buttons. Column names, widths and validation types come from the ProjectEditInfo
 * passed in, while the cell widgets and buttons come from TableHelper. Unless the records or the
 * grid are null, a call clears the grid and rebuilds it between BeginInit and EndInit, so it can
 * be run again whenever the records change. Which cells merge across rows, which are read-only and
 * whether a header-level add button appears depend on the group string and on marker FieldCode
 * values among the records.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPFBase.Core;
using System.Xml.Linq;

namespace FileVerification.WPF.Areas.Sj
{
    public partial class BuildEvaluateGrid_Sj : BuildEvaluateBuss
    {
        /// <summary>
        /// 设备技术管理 和 技术管理情况表格构建
        /// </summary>
        /// <param name="gridTb">表格容器</param>
        /// <param name="detailEvaElement"></param>
        /// <param name="prjInfo"></param>
        /// <param name="group"></param>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void CreateSjZbSDetailTable_1_12(Grid gridTb, XElement detailEvaElement, ProjectEditInfo prjInfo,
            string addProjectSpecialized = null, string deleteProjectSpecialized = null,
            string AddChildProjectSpecialized = null, string routedEventHandler = null,
            IList<TechReviewArticles> detailTable = null, string group = null)
        {
            // Nothing is touched when either input is null, so the grid keeps whatever it showed
            // before.
            if (detailTable == null || gridTb == null)
            {
                return;
            }

            // BeginInit marks the grid as being initialized while it is torn down and refilled;
            // every exit after this point has to reach EndInit, which is why the
            // missing-definition return below calls it.
            gridTb.BeginInit();
            gridTb.Children.Clear();
            gridTb.RowDefinitions.Clear();
            gridTb.ColumnDefinitions.Clear();

            var projectTable = prjInfo.AllProjectTableList.FirstOrDefault(t => t.Id == "SjTable_1_12");

            // Without the SjTable_1_12 definition the grid is left cleared, with its init block
            // closed.
            if (projectTable == null) { gridTb.EndInit(); return; }

            // colCount is 1-based in the header loop, where cells go to colCount - 1, but is reset
            // to 0 for each data row; rowCount starts at 1 because row 0 is the header.
            var colCount = 1; //构建的列
            var rowCount = 1;//构建的行
            var sj_number_row = detailTable.Count; //需要统计序号行数量
            // Row 0 is the 60-unit header; the next call adds one row per record, so a table of 4
            // records ends with 5 grid rows.
            TableHelper.InitRows(1, 60, gridTb);//表头行

            //其他数据行
            TableHelper.InitRows(rowCount - 1 + sj_number_row, gridTb);

            // Maps each field id to the property name a text box binds to. Cells look keys up two
            // ways: by column Name through the indexer, which throws KeyNotFoundException for a
            // name not in this map, and by column position through Keys.ToArray(), which relies on
            // the keys coming back in insertion order and on the position counting the identity
            // column too.
            var keyList = new Dictionary<string, string>();// 设置对应key
            keyList.Add(Id_SjTable_1_12.rzmfzrqdwqk, "rzmfzrqdwqk");
            keyList.Add(Id_SjTable_1_12.fzrzgQualifi, "fzrzgQualifi");
            keyList.Add(Id_SjTable_1_12.speciality, "speciality");
            keyList.Add(Id_SjTable_1_12.arrivalDate, "arrivalDate");
            keyList.Add(Id_SjTable_1_12.professionalQualifica, "professionalQualifica");
            keyList.Add(Id_SjTable_1_12.major, "major");
            keyList.Add(Id_SjTable_1_12.employment, "employment");
            keyList.Add(Id_SjTable_1_12.fzrgwReason, "fzrgwReason");
            ObservableCollection<string> optionList = new ObservableCollection<string>();

            // Options for the technical title cell; when no select list with this Which exists,
            // the list stays empty and that cell falls back to a plain text box.
            var selectColumnVm = prjInfo.SelectList.Where(t => t.Which == "technicalTitle").FirstOrDefault();
            if (selectColumnVm != null)
            {

                foreach (var item in selectColumnVm.OptionList)
                {
                    optionList.Add(item.Value);
                }
                // The blank entry is put first only when absent, so a second blank is never added.
                if (!optionList.Contains(""))
                {
                    optionList.Insert(0, "");
                }
            }
            // Header pass: each column gets a grid column, Auto-sized with 50 when no width is
            // given, else the width plus 15 of padding, so a width of "120" gives 135.
            foreach (var column in projectTable.TabColumns)
            {
                if (string.IsNullOrEmpty(column.Width))
                    TableHelper.InitColumns(1, 50, gridTb, GridUnitType.Auto);
                else

                    TableHelper.InitColumns(1, Convert.ToDouble(column.Width) + 15, gridTb);
                gridTb.Children.Add(TableHelper.CreateTextBlock(column.Name, 0, colCount - 1, 1, 1, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground));
                colCount++;
            }
            // Trailing 100-wide column for the row buttons; its blank header cell lands at index
            // TabColumns.Count, 9 for 9 columns, the same index colCount reaches at the end of
            // each data row.
            TableHelper.InitColumns(1, 100, gridTb);
            var border = TableHelper.CreateTextBlock("", 0, colCount - 1, 1, 1, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground);
            gridTb.Children.Add(border);
            var number = 1;
            var j = -1;
            foreach (var itemRow in detailTable)
            {
                j++;

                // Reset per record so colCount equals the position in TabColumns, identity column
                // included.
                colCount = 0;
                var rowIndex = 0;
                string text = string.Empty;
                var rowspan = 1;
                var sj_numberRow = 1;
                // rowCount runs from 1 to detailTable.Count, so this block runs for every record,
                // and both spans are computed from the whole table rather than from the current
                // record.
                if (rowCount <= detailTable.Count)
                {
                    // A newPartTotal record anywhere switches the merged rzmfzrqdwqk span off with
                    // -1; otherwise the span is the number of records with FieldCode "-1" plus
                    // one, so two such records give 3.
                    if (detailTable.Any(item => item.FieldCode == Id_SjTable_1_12.newPartTotal))
                    {
                        sj_numberRow = -1;
                    }
                    else
                    {
                        sj_numberRow = detailTable.Count(item => item.FieldCode == "-1") + 1;
                    }

                    // Same rule keyed on pcTotal for the shared rowspan; a value of -1 suppresses
                    // the serial number and every other cell that checks for a positive span.
                    if (detailTable.Any(item => item.FieldCode == Id_SjTable_1_12.pcTotal))
                    {
                        rowspan = -1;
                    }
                    else
                    {
                        rowspan = detailTable.Count(item => item.FieldCode == "-1") + 1;

                    }
                }
                foreach (var itemColumn in projectTable.TabColumns)
                {

                    // validateV is read below for every non-identity column, so ValidateList needs
                    // an entry whose Which matches each such column.
                    var validateV = prjInfo.ValidateList.FirstOrDefault(t => t.Which == itemColumn.Which);

                    // Serial numbers count only the cells actually drawn, so with rowspan -1 none
                    // appear and number stays 1.
                    if (itemColumn.Identity)// 序号自动生成
                    {
                        if (rowspan > 0)
                        {
                            gridTb.Children.Add(TableHelper.CreateTextBlock(number.ToString(), rowCount, colCount, 0.5, 0.5, HorizontalAlignment.Center, rowspan, 1, null));
                            number++;
                        }
                    }
                    else if (string.IsNullOrEmpty(validateV.Type) || validateV.Type == "NoValidate") //根据表格行列数建立文本框 
                    {
                        // rowspan2 picks this cell's span: in the four groups named below every
                        // cell is single-row; elsewhere rzmfzrqdwqk takes the newPartTotal-based
                        // span, fzrzgQualifi, speciality and arrivalDate take the pcTotal-based
                        // one, and all other fields take 1.
                        var rowspan2 = rowspan;
                        if (keyList.Keys.ToArray()[colCount] == Id_SjTable_1_12.rzmfzrqdwqk)
                        {
                            if (group == "CxSj" || group == "Sjweater" || group == "Sjcommittee" || group == "Sjbuilding")
                            {
                                rowspan2 = 1;
                            }
                            else
                            {
                                rowspan2 = sj_numberRow;
                            }
                        }
                        else if (keyList.Keys.ToArray()[colCount] == Id_SjTable_1_12.fzrzgQualifi
                            || keyList.Keys.ToArray()[colCount] == Id_SjTable_1_12.speciality ||
                            keyList.Keys.ToArray()[colCount] == Id_SjTable_1_12.arrivalDate)
                        {
                            if (group == "CxSj" || group == "Sjweater" || group == "Sjcommittee" || group == "Sjbuilding")
                            {
                                rowspan2 = 1;
                            }
                            else
                            {
                                rowspan2 = rowspan;
                            }
                        }
                        else
                        {
                            rowspan2 = 1;
                        }

                        if (keyList.Keys.ToArray()[colCount] == Id_SjTable_1_12.technicalTitle)
                        {
                            if (optionList.Count > 0)
                            {
                                // The selection is rebuilt from FileNodeNew read as a semicolon
                                // list with blank parts dropped, so "A;;B" selects A and B and a
                                // null value selects nothing.
                                var vm = new CheckComboBoxData()
                                {
                                    Items = optionList,
                                    SelectItems = new ObservableCollection<string>((itemRow.FileNodeNew ?? "").Split(';').Where(o => !string.IsNullOrWhiteSpace(o)).ToArray()),
                                };
                                gridTb.Children.Add(TableHelper.CreateMultiComboBox(itemRow, "FileNodeNew", rowCount, colCount, vm, itemRow.FileNodeNew, 0, null, gridTb.DataContext));
                            }
                            else
                            {
                                // Without options the field is a left-aligned text box whose
                                // editability follows the record's IsCanEdit.
                                gridTb.Children.Add(TableHelper.CreateTextBox(itemRow, keyList[itemColumn.Name], rowCount, colCount, 0, text, rowSpan: rowspan2, IsEnabled: itemRow.IsCanEdit,
                               width: Convert.ToDouble(itemColumn.Width.ToDecimal()), horizontalAlignment: HorizontalAlignment.Left));

                            }
                        }
                        else if (keyList.Keys.ToArray()[colCount] == Id_SjTable_1_12.rzmfzrqdwqk
                            || keyList.Keys.ToArray()[colCount] == Id_SjTable_1_12.fzrzgQualifi
                            || keyList.Keys.ToArray()[colCount] == Id_SjTable_1_12.speciality ||
                            keyList.Keys.ToArray()[colCount] == Id_SjTable_1_12.arrivalDate)
                        {
                            // These merged fields are read-only for groups SjGroupA and SjGroupB
                            // and for the pcTotal record; a span of zero or less draws no cell at
                            // all, in either branch.
                            if (group == "SjGroupA" || group == "SjGroupB" || itemRow.FieldCode == Id_SjTable_1_12.pcTotal)
                            {
                                if (rowspan2 > 0)
                                {
                                    gridTb.Children.Add(TableHelper.CreateTextBox(itemRow, keyList[itemColumn.Name], rowCount, colCount, 0, text, rowSpan: rowspan2, IsEnabled: false,
                                     width: Convert.ToDouble(itemColumn.Width.ToDecimal()), horizontalAlignment: HorizontalAlignment.Center));
                                }
                            }
                            else if (rowspan2 > 0)
                            {
                                gridTb.Children.Add(TableHelper.CreateTextBox(itemRow, keyList[itemColumn.Name], rowCount, colCount, 0, text, rowSpan: rowspan2, IsEnabled: true,
                             width: Convert.ToDouble(itemColumn.Width.ToDecimal()), horizontalAlignment: HorizontalAlignment.Center));
                            }
                        }
                        else if (keyList.Keys.ToArray()[colCount] == Id_SjTable_1_12.major
                            || keyList.Keys.ToArray()[colCount] == Id_SjTable_1_12.employment
                            || keyList.Keys.ToArray()[colCount] == Id_SjTable_1_12.fzrgwReason)
                        {
                            // These fields always have span 1 at this point, so only the pcTotal
                            // record makes them read-only.
                            if (rowspan2 > 0 && itemRow.FieldCode == Id_SjTable_1_12.pcTotal)
                            {
                                gridTb.Children.Add(TableHelper.CreateTextBox(itemRow, keyList[itemColumn.Name], rowCount, colCount, 0, text, rowSpan: rowspan2, IsEnabled: false,
                                 width: Convert.ToDouble(itemColumn.Width.ToDecimal()), horizontalAlignment: HorizontalAlignment.Center));

                            }
                            else
                            {
                                gridTb.Children.Add(TableHelper.CreateTextBox(itemRow, keyList[itemColumn.Name], rowCount, colCount, 0, text, rowSpan: rowspan2, IsEnabled: true,
                                 width: Convert.ToDouble(itemColumn.Width.ToDecimal()), horizontalAlignment: HorizontalAlignment.Center));
                            }
                        }
                        else if (keyList.Keys.ToArray()[colCount] == Id_SjTable_1_12.professionalQualifica && rowspan2 > 0)
                        {
                            gridTb.Children.Add(TableHelper.CreateTextBox(itemRow, keyList[itemColumn.Name], rowCount, colCount, 0, text, rowSpan: rowspan2, IsEnabled: true,
                             width: Convert.ToDouble(itemColumn.Width.ToDecimal()), horizontalAlignment: HorizontalAlignment.Center));
                        }
                        else if (rowspan2 > 0)
                        {
                            gridTb.Children.Add(TableHelper.CreateTextBox(itemRow, keyList[itemColumn.Name], rowCount, colCount, 0, text, rowSpan: rowspan2, IsEnabled: true,
                               width: Convert.ToDouble(itemColumn.Width.ToDecimal()), horizontalAlignment: keyList.Keys.ToArray()[colCount] == Id_SjTable_1_12.major ? HorizontalAlignment.Left : HorizontalAlignment.Center));
                        }
                    }
                    else
                    {
                        // Columns with any other validation type get an empty placeholder block
                        // instead of an input.
                        gridTb.Children.Add(TableHelper.CreateTextBlock("", rowCount, colCount, 0.5, 0.5, HorizontalAlignment.Center));
                    }
                    colCount++;
                }
                var sunColumn = new Dictionary<string, string>();
                sunColumn.Add("projectId", projectTable.Id);
                // Gray right and bottom edges match the half-unit borders the data cells are
                // given.
                var btnBorder = new Border()
                {
                    BorderBrush = new SolidColorBrush(Colors.Gray),
                    BorderThickness = new Thickness(0, 0, 0.5, 0.5)
                };
                // The pcTotal record gets no add or delete buttons, so its button cell stays
                // empty.
                if (itemRow.FieldCode != Id_SjTable_1_12.pcTotal)
                {
                    var btnWrapPanle = new StackPanel();
                    // Both buttons share one RowEditData holding this record, so the add and
                    // delete handlers named by the string arguments receive the row whose buttons
                    // were clicked.
                    var editData = new RowEditData<TechReviewArticles>();
                    editData.CurrentRowData = itemRow;
                    var button = TableHelper.CreateButton(Button_SiderModel.AddRadio, 40, addProjectSpecialized, editData, HorizontalAlignment.Center);
                    button.Margin = new Thickness(0, 0, 10, 0);
                    btnWrapPanle.Children.Add(button);
                    button = TableHelper.CreateButton(Button_SiderModel.Delete, 40, deleteProjectSpecialized, editData, HorizontalAlignment.Center);
                    btnWrapPanle.Children.Add(button);

                    btnWrapPanle.Orientation = Orientation.Horizontal;
                    btnWrapPanle.HorizontalAlignment = HorizontalAlignment.Center;
                    btnWrapPanle.VerticalAlignment = VerticalAlignment.Center;
                    btnBorder.Child = btnWrapPanle;
                    Grid.SetRow(btnBorder, rowCount);
                    Grid.SetRowSpan(btnBorder, 1);
                    // After the column loop colCount equals TabColumns.Count, which places the
                    // buttons in the trailing button column.
                    Grid.SetColumn(btnBorder, colCount);
                    Grid.SetColumnSpan(btnBorder, 1);
                    gridTb.Children.Add(btnBorder);
                }
                rowCount++;
            }
            // In these four groups an extra Auto column is added and a header add button goes into
            // row 0 at column TabColumns.Count + 1, right of the button column, carrying "Add-"
            // followed by the group name.
            if (group == "CxSj" || group == "Sjweater" || group == "Sjcommittee" || group == "Sjbuilding")
            {
                TableHelper.InitColumns(1, 30, gridTb, GridUnitType.Auto);
                var btnBorder = TableHelper.CreateButton(Button_SiderModel.AddRadio,
                    0, projectTable.TabColumns.Count + 1, 1, 1, 60,
                    addProjectSpecialized, "Add-" + group, HorizontalAlignment.Center,
                    1, 1, TableHelper.TabHaedBackground);
                gridTb.Children.Add(btnBorder);
            }
            // EndInit closes the block opened by BeginInit; UpdateLayout then forces an immediate
            // measure and arrange so the new cells have their sizes at once.
            gridTb.EndInit();
            gridTb.UpdateLayout();
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void CreateSjZbDetailSwbTable(Grid gridTb, XElement detailEvaElement, ProjectEditInfo prjInfo,
            string addProjectSpecialized = null, string deleteProjectSpecialized = null,
            string AddChildProjectSpecialized = null, string routedEventHandler = null,
            ThreadSafeObservableCollection<TechReviewArticles> detailTable = null)
        {

        }
    }
}
