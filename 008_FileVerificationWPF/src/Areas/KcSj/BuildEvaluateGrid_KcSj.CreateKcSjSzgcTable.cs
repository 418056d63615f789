/*
 * Rebuilds a WPF Grid as a table of TechReviewArticles rows, driven by the KcSjSzgcTable
 * definition in the project info. The grid is cleared and refilled inside a BeginInit/EndInit
 * block. A header row takes its columns from the fixed key-to-binding map, matched against the
 * table's column definitions, and each detail item then gets one grid row. Each cell is chosen by
 * the table column at the same position: a sequence number, a bound text box, a multi-select combo
 * box filled from the MMS select list, or an empty placeholder. Editable rows end with a cell
 * holding Add and Delete buttons that carry the row and the handler names passed in.
 */
using FileVerification.Business;
using FileVerification.Common;
using FileVerification.CustomTemplate;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPFBase.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Xml.Linq;
using System.Windows;
using System.Windows.Media;
using System.Collections.ObjectModel;

namespace FileVerification.WPF.Areas.KcSj
{
    public partial class BuildEvaluateGrid_KcSj : BuildEvaluateBuss
    {

        #region 创建工程设计评估页面列表
        /// <summary>
        /// 创建工程设计评估页面列表
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void CreateKcSjSzgcTable(System.Windows.Controls.Grid gridTb, XElement detailEvaElement, ProjectEditInfo prjInfo, string addProjectSpecialized = null, string deleteProjectSpecialized = null, string AddChildProjectSpecialized = null, string routedEventHandler = null, IList<TechReviewArticles> detailTable = null)
        {
            if (detailTable == null || gridTb == null)
                return;
            // BeginInit batches the changes below until EndInit, so the grid is not re-laid out
            // after every child or definition added.
            gridTb.BeginInit();
            // Children and both definition lists are cleared, so repeated calls rebuild the table
            // instead of stacking a second copy onto the first.
            gridTb.Children.Clear();
            gridTb.RowDefinitions.Clear();
            gridTb.ColumnDefinitions.Clear();

            // Without the KcSjSzgcTable definition the grid is left cleared, and EndInit still
            // closes the init block.
            var curProjectTb = prjInfo.AllProjectTableList.FirstOrDefault(p => p.Id == "KcSjSzgcTable");
            if (curProjectTb == null) { gridTb.EndInit(); return; }
            // Row 0 is the header, so detail rows start at 1.
            int currentRowIndex = 1;
            // Starts at 1 because header cells are placed at currentColumnIndex - 1, which gives
            // zero-based grid columns.
            int currentColumnIndex = 1;
            var detailCount = detailTable.Count;//Table目录下明细条数
            //初始化标题行
            TableHelper.InitRows(1, 60, gridTb);
            //初始化空行
            TableHelper.InitRows(currentColumnIndex - 1 + detailCount, gridTb);
            //列标题用Dictionary数组存，key是列标题，val是文本框绑定类，title只是为了判断用，真正的可编辑列文本框要新创建，不可绑定映射类
            Dictionary<string, string> arrColumn = new Dictionary<string, string> {
                { "PSGS", "PSGS" },
                { "PSYS", "PSYS" },
                { "SJZY", "JZZY" },
                { "GCBWSB", "GCBWSB" },
                { "SJSZDJ", "SJSZDJ" },
                { "SJLX", "SJLX" },
                { "ZXSNYQ", "ZXSNYQ" },
                { "FEVER", "JCZLGCGC" },
                { "SJGM", "SJGM" },
            };
            // Options for the SJGM multi-select combo box; an empty string is put first when
            // missing, so a blank choice is always offered.
            ObservableCollection<string> dictMms = new ObservableCollection<string>();
            SelectInfo sinfo = prjInfo.SelectList.Where(x => x.Id == "MMS").FirstOrDefault();
            if (sinfo != null)
            {
                foreach (var item in sinfo.OptionList)
                {
                    dictMms.Add(item.Value);
                }
                if (dictMms.Contains("") == false)
                {
                    dictMms.Insert(0, "");
                }
            }

            //创建标题元素
            foreach (var col in arrColumn)
            {
                // A header column is added only for a map key with a matching TabColumns Id, in
                // the map's order; a key without a definition adds no column.
                var curColumn = curProjectTb.TabColumns.FirstOrDefault(c => c.Id == col.Key);
                if (curColumn != null)
                {
                    // With no width the column is Auto (50 is passed); a width of "120" gives a
                    // 135-pixel column, 15 wider than the width later passed to the cell text box.
                    if (string.IsNullOrEmpty(curColumn.Width))
                    {
                        TableHelper.InitColumns(1, 50, gridTb, GridUnitType.Auto);
                    }
                    else
                    {
                        TableHelper.InitColumns(1, Convert.ToDouble(curColumn.Width) + 15, gridTb, GridUnitType.Pixel);
                    }
                    gridTb.Children.Add(TableHelper.CreateTextBlock(curColumn.Name, 0, currentColumnIndex - 1, 1, 1, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground));
                    currentColumnIndex++;
                }
            }
            //创建编辑按钮
            if (detailTable != null && detailTable.Any(p => p.Identity == false))
            {
                TableHelper.InitColumns(1, 100, gridTb, GridUnitType.Pixel);
                var tbEdit = TableHelper.CreateTextBlock("", 0, currentColumnIndex - 1, 1, 1, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground);
                gridTb.Children.Add(tbEdit);
            }

            // Running sequence number; it advances only when a number cell is actually created, so
            // the numbering has no gaps.
            int colIndexNO = 1;
            foreach (var itemRow in detailTable)
            {
                // Reset for each row; when the inner loop ends it equals TabColumns.Count, which
                // is where the row's button cell goes.
                currentColumnIndex = 0;
                int cellTxtColSpan = 1;
                string cellTxtControlbinding = string.Empty;//表格中的文本框类型的单元格
                //判断集合里是否有特殊序号行,如报告标题，这类序号栏有特殊性，后台单独处理
                int colSpanNo = 1;//序号列的列合并数    
                // currentRowIndex runs from 1 to Count, so this holds on every pass, and both
                // spans are computed over the whole table, so every row gets the same values.
                if (currentRowIndex <= detailTable.Count)
                {
                    if (detailTable.Any(x => x.Identity))
                    {
                        // A value of -1 means no PSGS cell is created. Without Identity rows, 3
                        // non-Identity rows give 4.
                        colSpanNo = -1;
                    }
                    else
                    {
                        colSpanNo = detailTable.Count(c => c.Identity == false) + 1;//报告标题序号列的列合并数(此时报告标题行要和合并报告标题列)
                    }
                    // A value of -1 drops the sequence-number and PSYS cells. Otherwise two rows
                    // with an action of 1 give 3.
                    if (detailTable.Any(x => x.HGBMAction == -1 || x.PGBMAction == -1))
                    {
                        cellTxtColSpan = -1;
                    }
                    else
                    {
                        cellTxtColSpan = detailTable.Count(x => x.HGBMAction == 1 || x.PGBMAction == 1) + 1;//其他文本框列的合并数(此时报告标题行要和合并报告标题列)
                    }
                }
                int cellXML1ItemIndex = 0;
                foreach (var itemColumn in curProjectTb.TabColumns)
                {
                    // The validation entry is matched on the column's Name, not its Id.
                    var validateInfo = prjInfo.ValidateList.FirstOrDefault(x => x.Field == itemColumn.Name);
                    if (itemColumn.Identity)
                    {
                        if (cellTxtColSpan > 0)
                        {
                            gridTb.Children.Add(TableHelper.CreateTextBlock((colIndexNO).ToString(), currentRowIndex, currentColumnIndex, 0.5, 0.5, HorizontalAlignment.Center, cellTxtColSpan, 1));
                            colIndexNO++;
                        }
                    }
                    //必须是原始信息时，才创建列
                    else if (validateInfo == null || string.IsNullOrEmpty(validateInfo.Type) || validateInfo.Type == "原始信息")
                    {
                        int controlIsCreate = cellTxtColSpan;
                        // The mapping is positional: the column at position i of TabColumns uses
                        // the i-th key of arrColumn, so both must list columns in the same order.
                        var curkey = arrColumn.Keys.ToArray()[currentColumnIndex];
                        // PSGS uses colSpanNo as both span and presence flag, PSYS keeps
                        // cellTxtColSpan, and every other key gets 1, so its control is always
                        // created.
                        switch (curkey)
                        {
                            case "PSGS":
                                controlIsCreate = colSpanNo;
                                break;
                            case "PSYS":
                                break;
                            default:
                                controlIsCreate = 1;
                                break;
                        }
                        if (arrColumn.Keys.ToArray()[currentColumnIndex] == "SJGM")
                        {
                            // dictMms is empty only when the MMS select list is absent; an entry
                            // with no options still holds "" and yields a combo box.
                            if (dictMms.Count > 0)
                            {
                                // The stored selection is a semicolon list: "A;;B" selects A and
                                // B, and a null FileNodeNew selects nothing.
                                string[] array2 = (itemRow.FileNodeNew ?? "").Split(';').Where(x => !string.IsNullOrWhiteSpace(x)).ToArray();
                                CheckComboBoxData vm = new CheckComboBoxData();
                                vm.Items = dictMms;
                                vm.SelectItems = new ObservableCollection<string>(array2);
                                gridTb.Children.Add(TableHelper.CreateMultiComboBox(itemRow, "SJGM", currentRowIndex, currentColumnIndex, vm,
                                itemRow.FileNodeNew, 0, null
                                  , gridTb.DataContext, true, true, true));
                            }
                            else
                            {
                                // Fallback text box when no MMS options exist; the row's IsCanEdit
                                // goes in the edit-flag position.
                                gridTb.Children.Add(TableHelper.CreateTextBox(itemRow
                                    , arrColumn[curkey], currentRowIndex, currentColumnIndex
                                            , cellXML1ItemIndex
                                            , cellTxtControlbinding
                                            , 0.5
                                            , 0.5
                                            , controlIsCreate
                                            , 1
                                            , itemRow.IsCanEdit, null
                                            , Convert.ToDouble(curProjectTb.TabColumns[currentColumnIndex].Width.ToDecimal())
                                            , true));
                            }

                        }
                        else if (itemRow.IsCanEdit && arrColumn.Keys.ToArray()[currentColumnIndex] != "ZXSNYQ" && arrColumn.Keys.ToArray()[currentColumnIndex] != "FEVER" && arrColumn.Keys.ToArray()[currentColumnIndex] != "SJLX")
                        {
                            // For editable rows outside ZXSNYQ, FEVER and SJLX, false is passed
                            // where the other calls pass an edit flag.
                            if (controlIsCreate > 0)
                            {
                                gridTb.Children.Add(TableHelper.CreateTextBox(itemRow
                                    , arrColumn[curkey], currentRowIndex, currentColumnIndex
                                        , cellXML1ItemIndex
                                        , cellTxtControlbinding
                                        , 0.5
                                        , 0.5
                                        , controlIsCreate
                                        , 1
                                        , false, null
                                        , Convert.ToDouble(curProjectTb.TabColumns[currentColumnIndex].Width.ToDecimal())
                                        , true));
                            }
                        }
                        else if (controlIsCreate > 0)
                        {
                            // Reached for non-editable rows and for the three excluded keys. The
                            // flag is true only for editable rows whose PSYS is not "FOPHDC".
                            gridTb.Children.Add(TableHelper.CreateTextBox(itemRow
                                    , arrColumn[curkey], currentRowIndex, currentColumnIndex
                                        , cellXML1ItemIndex
                                        , cellTxtControlbinding
                                        , 0.5
                                        , 0.5
                                        , controlIsCreate
                                        , 1
                                        , !(itemRow.PSYS == "FOPHDC") && itemRow.IsCanEdit
                                        , null
                                        , Convert.ToDouble(curProjectTb.TabColumns[currentColumnIndex].Width.ToDecimal())
                                        , true));
                        }
                    }
                    else
                    {
                        // Columns whose validation type is set to something other than 原始信息 get an
                        // empty text block instead of an input control.
                        gridTb.Children.Add(TableHelper.CreateTextBlock("", currentRowIndex, currentColumnIndex, 0.5, 0.5, HorizontalAlignment.Center, 1, 1));
                    }
                    currentColumnIndex++;
                }
                Dictionary<string, string> attr11 = new Dictionary<string, string>();
                attr11.Add("SqName", curProjectTb.Id);
                //添加编辑行按钮
                if (itemRow.IsCanEdit)
                {
                    // The border draws only right and bottom lines, 0.5 thick, matching the 0.5
                    // values passed to the other cells.
                    Border borderTemp = new Border() { BorderBrush = new SolidColorBrush(Colors.Gray), BorderThickness = new Thickness(0, 0, 0.5, 0.5) };
                    StackPanel panel = new StackPanel();
                    // The row wrapper is shared by both buttons and passed to CreateButton
                    // together with the handler name, so each handler can identify the row it acts
                    // on.
                    RowEditData<TechReviewArticles> rowEdit = new RowEditData<TechReviewArticles>();
                    rowEdit.CurrentRowData = itemRow;
                    //添加和删除按钮
                    System.Windows.Controls.Button btn = TableHelper.CreateButton("添加", 40, addProjectSpecialized, rowEdit);
                    btn.Margin = new Thickness(0, 0, 10, 0);
                    panel.Children.Add(btn);
                    btn = TableHelper.CreateButton("删除", 40,
                                  deleteProjectSpecialized, rowEdit);
                    panel.Children.Add(btn);
                    panel.Orientation = System.Windows.Controls.Orientation.Horizontal;
                    panel.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                    panel.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                    borderTemp.Child = panel;
                    System.Windows.Controls.Grid.SetRow(borderTemp, currentRowIndex);
                    System.Windows.Controls.Grid.SetRowSpan(borderTemp, 1);
                    // currentColumnIndex is now TabColumns.Count, the column just after the last
                    // data cell.
                    System.Windows.Controls.Grid.SetColumn(borderTemp, currentColumnIndex);
                    System.Windows.Controls.Grid.SetColumnSpan(borderTemp, 1);
                    gridTb.Children.Add(borderTemp);
                }
                else
                {
                    // Non-editable rows get an empty text block in the button column instead of
                    // buttons.
                    gridTb.Children.Add(TableHelper.CreateTextBlock("", currentRowIndex, currentColumnIndex, 0.5, 0.5, HorizontalAlignment.Center, 1, 1));
                }
                currentRowIndex++;
            }
            // EndInit closes the block opened by BeginInit, and UpdateLayout then forces measure
            // and arrange at once, so the new table is laid out before the method returns.
            gridTb.EndInit();
            gridTb.UpdateLayout();
        }
        #endregion
    }
}
