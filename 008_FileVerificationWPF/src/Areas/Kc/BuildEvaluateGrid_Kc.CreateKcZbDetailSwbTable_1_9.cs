/*
 * Builds a WPF Grid as an editable detail table for one project table. It lays out a header row
 * from the table's column definitions, then one row per TechReviewArticles item: a numbered
 * identity cell, text boxes or a multi-select combo box bound to the item's fields, and add/delete
 * buttons for rows that pass BuildFilter. Columns are created while the header is written, and the
 * row loop then places its controls by the same column positions, so header and body line up. The
 * file-node options come from the project select list chosen by BuildSelectCodeFilter, and each
 * call rebuilds the grid from scratch between BeginInit and EndInit.
 */
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPFBase.Core;
using log4net;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml.Linq;



namespace FileVerification.WPF.Areas.Kc
{
    public partial class BuildEvaluateGrid_Kc : BuildEvaluateBuss
    {
        #region (已经去除方式)适用于目纸的明细表
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void CreateKcZbDetailSwbTable_1_9(Grid gridTb, System.Xml.Linq.XElement detailEvaElement, ProjectEditInfo prjInfo, string addProjectSpecialized = null, string deleteProjectSpecialized = null, string AddChildProjectSpecialized = null, string routedEventHandler = null, ThreadSafeObservableCollection<TechReviewArticles> detailTable = null)
        {
            // Leaving here happens before the grid is touched, so it keeps whatever it showed
            // before.
            if (detailTable == null || gridTb == null)
            {
                return;
            }

            gridTb.BeginInit();
            // Children, rows and columns are all removed so that calling again rebuilds the table
            // instead of stacking a second copy on top.
            gridTb.Children.Clear();
            gridTb.RowDefinitions.Clear();
            gridTb.ColumnDefinitions.Clear();
            // The Id attribute must exist: XElement.Attribute returns null when it is missing, and
            // reading Value then throws.
            ProjectTable pTable = prjInfo.AllProjectTableList.FirstOrDefault(table => table.Id == detailEvaElement.Attribute("Id").Value);
            // Returning here calls EndInit first, and the grid has already been cleared.
            if (pTable == null)
            {
                gridTb.EndInit();
                return;
            }
            // Row 0 is the header, so data starts at row 1; the header loop writes at colIndex -
            // 1, which puts the first header at column 0.
            int colIndex = 1;
            int rowIndex = 1;
            int detailCount = detailTable.Count;
            TableHelper.InitRows(1, 30, gridTb);
            // One header row 30 high, then one row per detail item; with 3 items the grid has rows
            // 0 to 3.
            TableHelper.InitRows(rowIndex - 1 + detailCount, gridTb);
            // Maps header names to bound field names. It is read by column name for the binding
            // and by column position for strKey.
            var frList = new Dictionary<string, string> { { "主项名称", "fassmc" }, { "子项code", "fssiid" }, { "子项名称", "fssimc" }, { "施工单位", "fssgdw" }, { "专业类别", "fsszylb" }, { "方案简述/验收证据", "fzl" }, { "检测方法", "fjcff" }, { "判定依据", "fbzyq" }, { "文件名/节点名", "fwjnjdm" } };
            ObservableCollection<string> items = new ObservableCollection<string>();
            // The file-node options come from the first select list of type FileNode.
            var selectInfo = prjInfo.SelectList.Where(info => this.BuildSelectCodeFilter(info)).FirstOrDefault();
            if (selectInfo != null)
            {
                foreach (var option in selectInfo.OptionList)
                {
                    items.Add(option.Value);
                }

                // If a select list is found, items ends up with at least one entry even when it
                // has no options, so items.Count > 0 exactly when selectInfo was found; an
                // existing empty option stays where it was.
                if (!items.Contains(""))
                {
                    items.Insert(0, "");
                }

            }

            foreach (var thCol in pTable.TabColumns)
            {
                if (string.IsNullOrEmpty(thCol.Width))
                {
                    TableHelper.InitColumns(1, 50, gridTb, GridUnitType.Auto);
                }
                else
                {
                    TableHelper.InitColumns(1, Convert.ToDouble(thCol.Width) + 15, gridTb, GridUnitType.Pixel);
                }

                gridTb.Children.Add(TableHelper.CreateTextBlock(thCol.Name, 0, colIndex - 1, 1, 1, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground));
                colIndex++;
            }

            //如果已经添加了分级 子项行
            if (detailTable != null)
            {
                //只有有数据才添加  否则不添加
                if (detailTable.Any(this.BuildFilter()))
                {
                    // After the header loop colIndex is the column count + 1, so this column sits
                    // right after the last data column and is the one the row buttons use.
                    TableHelper.InitColumns(1, 100, gridTb, GridUnitType.Pixel);

                    var tableBorder1 = TableHelper.CreateTextBlock("", 0, colIndex - 1, 1, 1, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground);
                    gridTb.Children.Add(tableBorder1);
                }
            }
            int isUseNumber = 1;

            //以下是"明细"部分,特点如下:只要有风险点就有，有了才能填报分级数据

            foreach (TechReviewArticles itemRow in detailTable)
            {
                colIndex = 0;
                int itemSpan = 0;
                string format = string.Empty;
                int numister = 1;

                // rowIndex runs from 1 to detailTable.Count, so this test holds for every row.
                if (rowIndex <= detailTable.Count)
                {
                    //非主项的处理(主项内的非主项规则)
                    if (!(detailTable.Any(sr0 => sr0.IsMainItem)))
                    {
                        var mainItemCount = detailTable.Count(sr => sr.IsMainItem);

                    }

                    // The choice depends on the whole table, not on this row: any main item
                    // anywhere gives -1 and no row numbers; otherwise numister is Count + 1, so 4
                    // rows with no main item give 5 for every row.
                    if (detailTable.Any(sr2 => sr2.IsMainItem))
                    {
                        //判断是否是隐藏显示行(子分级名称行)
                        numister = -1;
                    }
                    else
                    {
                        //子分组的主行 在非主项存在的情况下 合及行 则行号需要重新计算
                        numister = detailTable.Count(sr2 => !sr2.IsMainItem) + 1;
                    }
                }

                foreach (ProjectSpecializedInfo itemColumn in pTable.TabColumns)
                {
                    string text = string.Empty;
                    // A column with no ValidateList entry, an empty type or type "fcx" gets an
                    // editor; any other type gets an empty cell instead.
                    ValidateInfo validate = prjInfo.ValidateList.FirstOrDefault(row => row.Key == itemColumn.Name);
                    if (itemColumn.Identity)
                    {
                        if (numister > 0)
                        {
                            // Numbers count only the numbered rows, giving 1, 2, 3 in order;
                            // numister is passed on as the text block's seventh argument.
                            gridTb.Children.Add(TableHelper.CreateTextBlock(isUseNumber.ToString(), rowIndex, colIndex, 0.5, 0.5, HorizontalAlignment.Center, numister, 1));
                            isUseNumber++;
                        }
                    }
                    else if (string.IsNullOrEmpty(validate?.Type) || validate.Type == "fcx")
                    {
                        int itemtColSpan = numister;
                        // The key is chosen by column position, while the binding below looks up
                        // frList by column name. A non-identity column at position nine or beyond
                        // would index past the nine keys and throw.
                        var strKey = frList.Keys.ToArray()[colIndex];
                        // Both branches set 1, so every editor gets a column span of 1 whatever
                        // numister is.
                        if (strKey == "主项名称" || strKey == "子项code" || strKey == "子项名称" || strKey == "施工单位")
                        {
                            itemtColSpan = 1;
                        }
                        else
                        {
                            itemtColSpan = 1;
                        }

                        if (strKey == "文件名/节点名")
                        {
                            if (items.Count > 0)
                            {
                                // The stored value is split on ';' with empty parts dropped, so
                                // "a;;b;" preselects "a" and "b".
                                var changeArry = (itemRow.FileNodeNew ?? "").Split(';').Where(rows => rows != "").ToArray();

                                CheckComboBoxData checkComboBoxData = new CheckComboBoxData();
                                checkComboBoxData.Items = items;
                                checkComboBoxData.SelectItems = new ObservableCollection<string>(changeArry);
                                gridTb.Children.Add(TableHelper.CreateMultiComboBox(itemRow, "fwjnjdm", rowIndex, colIndex, checkComboBoxData, itemRow.FileNodeNew, 0, null, gridTb.DataContext, true, true, true));
                            }
                            else
                            {
                                // With no file-node select list, the field falls back to a plain
                                // text box that is editable only when the row is.
                                gridTb.Children.Add(TableHelper.CreateTextBox(itemRow, frList[itemColumn.Name], rowIndex, colIndex, itemSpan, format, 0.5, 0.5, itemtColSpan, 1, itemRow.IsCanEdit, null, Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)), true, System.Windows.HorizontalAlignment.Left));
                            }
                        }
                        else if (itemRow.FieldCode == "zzdx" && strKey != "专业类别")
                        {
                            // Rows with field code "zzdx" get read-only boxes, except in the 专业类别
                            // column, which falls through to the editable branch below.
                            if (itemtColSpan > 0)
                            {
                                gridTb.Children.Add(TableHelper.CreateTextBox(itemRow, frList[itemColumn.Name], rowIndex, colIndex, itemSpan, format, 0.5, 0.5, itemtColSpan, 1, false, null, Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)), true, System.Windows.HorizontalAlignment.Center));
                            }
                        }
                        else
                        {
                            if (itemtColSpan > 0)
                            {
                                gridTb.Children.Add(TableHelper.CreateTextBox(itemRow, frList[itemColumn.Name], rowIndex, colIndex, itemSpan, format, 0.5, 0.5, itemtColSpan, 1, true, null, Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)), true, System.Windows.HorizontalAlignment.Center));
                            }
                        }
                    }
                    else
                    {
                        // Columns with any other validation type get an empty bordered cell, which
                        // keeps the grid lines complete.
                        gridTb.Children.Add(TableHelper.CreateTextBlock("", rowIndex, colIndex, 0.5, 0.5, HorizontalAlignment.Center, 1, 1));
                    }

                    // When the loop ends colIndex equals the column count, which is the index of
                    // the button column.
                    colIndex++;
                }

                //按钮命令

                #region 屏幕的命令按钮
                var dictioanryCmdPar = new Dictionary<string, string> { { "Group", pTable.Id } };
                // This is the same test as BuildFilter, so a button cell appears only when the
                // button column was created in the header step.
                if (itemRow.IsCanEdit && itemRow.PSYS != "SJ" && itemRow.FieldCode != "zzdx")
                {
                    //方法② 加分级命令  只有这一块
                    Border border1 = new Border { BorderBrush = new SolidColorBrush(Colors.Gray), BorderThickness = new System.Windows.Thickness(0, 0, 0.5, 0.5) };
                    // Both buttons share this object, which carries the row they act on as their
                    // command parameter.
                    RowEditData<TechReviewArticles> editData = new RowEditData<TechReviewArticles>();
                    editData.CurrentRowData = itemRow;
                    StackPanel stackPanel = new StackPanel();
                    var button = TableHelper.CreateButton("添加", 40, addProjectSpecialized, editData, System.Windows.HorizontalAlignment.Center);
                    button.Margin = new System.Windows.Thickness(0, 0, 10, 0);
                    stackPanel.Children.Add(button);
                    button = TableHelper.CreateButton("删除", 40, deleteProjectSpecialized, editData, System.Windows.HorizontalAlignment.Center);
                    stackPanel.Children.Add(button);
                    stackPanel.Orientation = System.Windows.Controls.Orientation.Horizontal;
                    stackPanel.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                    stackPanel.VerticalAlignment = VerticalAlignment.Center;
                    border1.Child = stackPanel;
                    Grid.SetRow(border1, rowIndex);
                    Grid.SetRowSpan(border1, 1);
                    // colIndex here is the column count, the 100-pixel column added after the
                    // header.
                    Grid.SetColumn(border1, colIndex);
                    Grid.SetColumnSpan(border1, 1);
                    gridTb.Children.Add(border1);
                }
                else
                {
                    //上传的检测项 
                    gridTb.Children.Add(TableHelper.CreateTextBlock("", rowIndex, colIndex, 0.5, 0.5, HorizontalAlignment.Center, 1, 1));
                }
                #endregion
                // Moving on one grid row per detail item matches the rows created up front.
                rowIndex++;
            }

            #region 分级行的命令按钮 
            // One more auto-width column holds the header add button, which is placed at
            // TabColumns.Count + 1.
            TableHelper.InitColumns(1, 30, gridTb, GridUnitType.Auto);
            // The header add button sits past the last data column. Its parameter is "AddNewRow-"
            // followed by the first row's Group, or just "AddNewRow-" when the table is empty.
            var tableBorder = TableHelper.CreateButton("添加", 0, pTable.TabColumns.Count + 1, 1, 1, 60, addProjectSpecialized, "AddNewRow-" + detailTable.FirstOrDefault()?.Group, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground);

            gridTb.Children.Add(tableBorder);
            #endregion

            gridTb.EndInit();
            // Forces a layout pass, so sizes are up to date as soon as the method returns.
            gridTb.UpdateLayout();
        }
        #endregion

        /// <summary>The select list that gives the file-node options of the table above.</summary>
        private bool BuildSelectCodeFilter(SelectInfo info)
        {
            // The first select list that passes this test supplies the file-node options.
            return info.Type == SelectType.FileNode;
        }

        /// <summary>Rows that get the add and delete buttons (the same test the row loop uses).</summary>
        private Func<TechReviewArticles, bool> BuildFilter()
        {
            // It is also used to decide whether the header gets the button column, so header and
            // rows agree on the column count.
            return itemRow => itemRow.IsCanEdit && itemRow.PSYS != "SJ" && itemRow.FieldCode != "zzdx";
        }

    }
}
