/*
 * Rebuilds a WPF Grid as an editable table of TechReviewArticles items. It clears the grid, finds
 * the column layout for pId in prjInfo.AllProjectTableList, and draws a header row plus one row
 * per item. A key from a fixed key list gets a column only when the project table has a TabColumn
 * of that name, so the header and body loops must walk the same keys in the same sequence to stay
 * aligned. Each cell is chosen by the column's Identity flag, its ValidateList entry, the key and
 * the row's IsCanEdit, and each row ends with add and delete buttons that carry the row to the
 * handlers named by the string arguments. Some items get PSYS score values copied from the item
 * above while the grid is drawn, so the method changes the data as well as the view.
 */
using Caliburn.Micro;
using DevExpress.XtraPrinting;
using FileVerification.Business;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.Common;
using FileVerification.WPFBase.Core;
using Microsoft.Win32;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Data.OleDb;
using Application = System.Windows.Application;
using MessageBox = System.Windows.MessageBox;

namespace FileVerification.WPF.Areas.KcSj
{
    public partial class BuildEvaluateGrid_KcSj : BuildEvaluateBuss
    {
        /// <summary>
        /// 更新表格设备清册明细
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CreateSjZbSDetailTable(Grid gridTb, string pId, ProjectEditInfo prjInfo, string addProjectSpecialized = null, string deleteProjectSpecialized = null, string AddChildProjectSpecialized = null, string routedEventHandler = null, IList<TechReviewArticles> detailTable = null, bool hasFileNodeNew = true, bool isOther = false)
        {
            // Both checks come before BeginInit, so this return leaves the grid untouched and
            // needs no matching EndInit.
            if (detailTable == null || gridTb == null)
            {
                return;
            }
            // BeginInit defers layout while the grid is emptied and refilled; every path from here
            // must reach EndInit, which is why the early return below calls it too.
            gridTb.BeginInit();
            gridTb.Children.Clear();
            gridTb.RowDefinitions.Clear();
            gridTb.ColumnDefinitions.Clear();
            // tempPSij holds the column layout (TabColumns) for this table; if pId matches no
            // entry the grid is left empty.
            var tempPSij = prjInfo.AllProjectTableList.FirstOrDefault(it => it.Id == pId);
            if (tempPSij == null)
            {
                gridTb.EndInit();
                return;
            }
            // col counts header columns from 1, so col - 1 is the grid column being filled;
            // tableHeadIndex first sizes the body rows and later serves as the running sequence
            // number shown in the Identity column.
            int col = 1, tableHeadIndex = 1;
            int rowInts = detailTable.Count;
            // Row 0 is the header, with height 60; the next call asks for tableHeadIndex - 1 +
            // rowInts rows, which is detailTable.Count because tableHeadIndex is still 1, giving
            // one body row per item.
            TableHelper.InitRows(1, 60, gridTb);
            //表格标题
            TableHelper.InitRows(tableHeadIndex - 1 + rowInts, gridTb);
            // Maps each column key, matched against TabColumns names, to the binding path used for
            // its text box; only FileNodeNew binds to a different path, FileNode. The header and
            // body loops both enumerate this dictionary unchanged, so they visit the keys in the
            // same sequence.
            var colValuePaths = new Dictionary<string, string>();
            colValuePaths.Add("Psys", "Psys");
            colValuePaths.Add("Pzbbh", "Pzbbh");
            colValuePaths.Add("Psbmc", "Psbmc");
            colValuePaths.Add("Simple", "Simple");
            colValuePaths.Add("Ysjb", "Ysjb");
            colValuePaths.Add("Zrrchr", "Zrrchr");
            colValuePaths.Add("MinCount", "MinCount");
            colValuePaths.Add("MaxCount", "MaxCount");
            // Without hasFileNodeNew the FileNodeNew column is left out of both the header and the
            // body.
            if (hasFileNodeNew)
            {
                colValuePaths.Add("FileNodeNew", "FileNode");
            }
            // Options for the FileNodeNew multi-select come from the ExpertType select list; when
            // that list is missing, dictData stays empty and the column falls back to a plain text
            // box.
            ObservableCollection<string> dictData = new ObservableCollection<string>();
            var referData = prjInfo.SelectList.Where(x => x.Title == "ExpertType").FirstOrDefault();
            if (referData != null)
            {
                foreach (var optionInfo in referData.OptionList)
                {
                    dictData.Add(optionInfo.Value);
                }
                // A blank option is put first when the list lacks one, so choosing nothing is
                // possible.
                if (!dictData.Contains(""))
                {
                    dictData.Insert(0, "");
                }
            }
            // A key with no matching TabColumn gets no grid column and col does not advance, so
            // the table shows only the columns the project table defines.
            foreach (var col_item in colValuePaths)
            {
                var column = new Func<ProjectSpecializedInfo, bool>(colItem => colItem.Name == col_item.Key);
                var itemColumn = tempPSij.TabColumns.FirstOrDefault(column);
                if (itemColumn != null)
                {
                    // An empty Width gives an Auto-sized column; otherwise the configured width
                    // plus 15 pixels is used, e.g. "80" becomes a 95-pixel column.
                    if (string.IsNullOrEmpty(itemColumn.Width))
                    {
                        TableHelper.InitColumns(1, 50, gridTb, GridUnitType.Auto);
                    }
                    else
                    {
                        TableHelper.InitColumns(1, Convert.ToDouble(itemColumn.Width) + 15, gridTb, GridUnitType.Pixel);
                    }
                    gridTb.Children.Add(TableHelper.CreateTextBlock(itemColumn.Name, 0, col - 1, 1, 1, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground));
                    col++;
                }
            }
            // The last column, 100 pixels wide, holds the add and delete buttons; after the loop,
            // col - 1 equals the number of matched columns, which is the index of this column.
            TableHelper.InitColumns(1, 100, gridTb, GridUnitType.Pixel);
            var textBlockOperate = TableHelper.CreateTextBlock("", 0, col - 1, 1, 1, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground);
            gridTb.Children.Add(textBlockOperate);
            // Body rows start at grid row 1 under the header; i tracks the position of itemRow in
            // detailTable so the previous item can be read.
            int rowTemp = 1;
            int i = -1;
            foreach (var itemRow in detailTable)
            {
                i++;
                // col restarts at 0 for each row and advances once per matched key, matching the
                // col - 1 indexes used for the header.
                col = 0;
                int colIdentity = 0;
                string group = string.Empty;

                int flag = 1;
                int noFlag = 1;
                // rowTemp runs from 1 to detailTable.Count inside this loop, so this test holds
                // for every row.
                if (rowTemp <= detailTable.Count)
                {

                    // Any Xh of 0 sets noFlag to -1 for every row; otherwise noFlag is the number
                    // of items with Xh up to rowTemp, plus 1. For Xh values 1, 2, 3, the first row
                    // gets 2 and the second gets 3.
                    if (detailTable.Any(a => a.Xh == 0))
                    {
                        noFlag = -1;
                    }
                    else
                    {
                        noFlag = detailTable.Count(a => a.Xh <= rowTemp) + 1;
                    }

                    // flag follows the same rule with Orders: for Orders 1, 2, 2, the first row
                    // gets 2 and the second gets 3 + 1 = 4. A -1 here suppresses the sequence
                    // number and the Pzbbh, Psbmc and Simple text boxes for every row.
                    if (detailTable.Any(a => a.Orders == 0))
                    {
                        flag = -1;
                    }
                    else
                    {
                        flag = detailTable.Count(a => a.Orders <= rowTemp) + 1;
                    }
                }


                foreach (var col_item in colValuePaths)
                {
                    var column = new Func<ProjectSpecializedInfo, bool>(it => it.Name == col_item.Key);
                    var itemColumn = tempPSij.TabColumns.FirstOrDefault(column);
                    if (itemColumn != null)
                    {
                        // The ValidateList entry whose DataId equals the column name decides below
                        // whether the cell gets an input or an empty text block.
                        var validData = new Func<ValidateInfo, bool>(it1 => it1.DataId == itemColumn.Name);
                        var ValidData = prjInfo.ValidateList.FirstOrDefault(validData);
                        // An Identity column shows a running number starting at 1 and passes flag
                        // as its last argument; the number advances only for rows where flag is
                        // positive.
                        if (itemColumn.Identity)
                        {
                            if ((int)flag > 0)
                            {
                                gridTb.Children.Add(
                                    TableHelper.CreateTextBlock(tableHeadIndex.ToString(), rowTemp, col, 0.5, 0.5, HorizontalAlignment.Center, (int)flag));
                                tableHeadIndex++;
                            }
                        }
                        else if (string.IsNullOrEmpty(ValidData.Type) || ValidData.Type == "nonNull")
                        {
                            // Only columns whose validation type is empty or nonNull get editors.
                            // colspan starts as flag: Psys takes noFlag, Pzbbh, Psbmc and Simple
                            // keep flag, and every other key uses 1, so a non-positive value skips
                            // the text box in the branches that test colspan > 0.
                            int colspan = flag;
                            // The column key is the key of the current colValuePaths entry.
                            var key = col_item.Key;
                            switch (key)
                            {
                                case "Psys":
                                    colspan = (int)noFlag;
                                    break;
                                case "Pzbbh":
                                    break;
                                case "Psbmc":
                                    // When flag is -1, an item with no PsysMaxScore takes the
                                    // previous item's value if both share PSYS; since earlier rows
                                    // are filled first, a run of equal PSYS values passes the
                                    // first row's score down the run. This writes to the item
                                    // itself, not only to the view.
                                    if (flag == -1 && i > 0 && string.IsNullOrEmpty(itemRow.PsysMaxScore) && detailTable[i - 1].PSYS == itemRow.PSYS)
                                    {
                                        itemRow.PsysMaxScore = detailTable[i - 1].PsysMaxScore;
                                    }
                                    break;
                                case "Simple":
                                    // Under the same test, PsysMinScore is copied from the
                                    // previous item with equal PSYS.
                                    if (flag == -1 && i > 0 && string.IsNullOrEmpty(itemRow.PsysMaxScore) && detailTable[i - 1].PSYS == itemRow.PSYS)
                                    {
                                        itemRow.PsysMinScore = detailTable[i - 1].PsysMinScore;
                                    }
                                    break;
                                default:
                                    colspan = 1;
                                    break;
                            }

                            // FileNodeNew renders as a multi-select bound to FileNode when options
                            // exist.
                            if (key == "FileNodeNew")
                            {
                                if (dictData.Count > 0)
                                {
                                    // The stored value is a semicolon list with empty parts
                                    // dropped, e.g. "A;;B" preselects A and B.
                                    string[] selecItem = (itemRow.FileNodeNew ?? "").Split(';').Where(x => !string.IsNullOrEmpty(x)).ToArray();
                                    var viewData = new CheckComboBoxData
                                    {
                                        Items = dictData,
                                        SelectItems = new ObservableCollection<string>(selecItem)
                                    };
                                    gridTb.Children.Add(TableHelper.CreateMultiComboBox(itemRow, "FileNode", rowTemp, col, viewData, itemRow.FileNodeNew, 0, null, gridTb.DataContext, true, true, true));
                                }
                                else
                                {
                                    // Without options, FileNodeNew gets a left-aligned text box
                                    // bound to FileNode, editable per IsCanEdit; this branch does
                                    // not test colspan.
                                    gridTb.Children.Add(TableHelper.CreateTextBox(itemRow, colValuePaths[itemColumn.Name], rowTemp,
                                        col, colIdentity, group, 0.5, 0.5, colspan, 1, itemRow.IsCanEdit, null,
                                        Convert.ToDouble(itemColumn.Width.ToDecimal()), true, HorizontalAlignment.Left));
                                }
                            }
                            else if (!itemRow.IsCanEdit && key != "Zrrchr" && key != "MinCount" && key != "MaxCount")
                            {
                                // On rows that are not editable, every key except Zrrchr, MinCount
                                // and MaxCount lands here. The argument that other calls fill with
                                // IsCanEdit or true is true only for the GearBoxPrjTest and
                                // OtherPrjTest groups. The three excluded keys fall through to the
                                // branches below and get true.
                                if (colspan > 0)
                                {
                                    gridTb.Children.Add(TableHelper.CreateTextBox(itemRow, colValuePaths[itemColumn.Name], rowTemp,
                                        col, colIdentity, group, 0.5, 0.5, colspan, 1, itemRow.Group == "GearBoxPrjTest" || itemRow.Group == "OtherPrjTest",
                                        null, Convert.ToDouble(itemColumn.Width.ToDecimal()), true, HorizontalAlignment.Center));
                                }
                            }
                            else if (key == "Ysjb" && colspan > 0)
                            {
                                gridTb.Children.Add(TableHelper.CreateTextBox(itemRow, colValuePaths[itemColumn.Name], rowTemp,
                                    col, colIdentity, group, 0.5, 0.5, colspan, 1, true, null,
                                    Convert.ToDouble(itemColumn.Width.ToDecimal()), true, HorizontalAlignment.Center));
                            }
                            else if (colspan > 0)
                            {
                                // Zrrchr is left-aligned and every other key is centred.
                                gridTb.Children.Add(TableHelper.CreateTextBox(itemRow, colValuePaths[itemColumn.Name], rowTemp,
                                    col, colIdentity, group, 0.5, 0.5, colspan, 1, true, null,
                                    Convert.ToDouble(itemColumn.Width.ToDecimal()), true, key == "Zrrchr" ? HorizontalAlignment.Left : HorizontalAlignment.Center));
                            }
                        }
                        else
                        {
                            // Other validation types get an empty text block, so the cell is still
                            // occupied.
                            gridTb.Children.Add(TableHelper.CreateTextBlock("", rowTemp, col, 0.5, 0.5));
                        }
                        // col advances only for keys with a matched TabColumn, keeping body cells
                        // under their headers.
                        col++;
                    }

                }
                //操作
                var rectangle = new Border()
                {
                    BorderBrush = new SolidColorBrush(Colors.Gray),
                    BorderThickness = new Thickness(0, 0, 0.5, 0.5)
                };
                // Both buttons share one RowEditData carrying the current item, so the add and
                // delete handlers named by the string arguments know which row was clicked.
                var stackPanel = new StackPanel();
                var editData = new RowEditData<TechReviewArticles>();
                editData.CurrentRowData = itemRow;
                var button = TableHelper.CreateButton("新增", 40, addProjectSpecialized, editData, HorizontalAlignment.Center);
                button.Margin = new Thickness(0, 0, 10, 0);
                stackPanel.Children.Add(button);
                button = TableHelper.CreateButton("删除", 40, deleteProjectSpecialized, editData, HorizontalAlignment.Center);
                stackPanel.Children.Add(button);
                stackPanel.Orientation = System.Windows.Controls.Orientation.Horizontal;
                stackPanel.HorizontalAlignment = HorizontalAlignment.Center;
                stackPanel.VerticalAlignment = VerticalAlignment.Center;
                rectangle.Child = stackPanel;
                Grid.SetRow(rectangle, rowTemp);
                Grid.SetRowSpan(rectangle, 1);
                // col now holds the index of the operation column after the column loop, so the
                // button cell lands there.
                Grid.SetColumn(rectangle, col);
                Grid.SetColumnSpan(rectangle, 1);
                gridTb.Children.Add(rectangle);
                // The next item goes to the next grid row.
                rowTemp++;
            }
            // Only the first item's Group is checked, so the whole table gets one group-level add
            // button in an extra column when that group is ProjectTest, GearBoxPrjTest or
            // OtherPrjTest.
            if (detailTable.Count > 0 && (detailTable[0].Group == "ProjectTest" || detailTable[0].Group == "GearBoxPrjTest" || detailTable[0].Group == "OtherPrjTest"))
            {
                TableHelper.InitColumns(1, 30, gridTb, GridUnitType.Auto);
                // This button is placed at column TabColumns.Count + 1 of row 0, and the string
                // "Group-" plus the group identifies it to the handler.
                var button = TableHelper.CreateButton("新增", 0, tempPSij.TabColumns.Count + 1, 1, 1, 60, addProjectSpecialized, "Group-" + detailTable[0].Group, HorizontalAlignment.Center, tabHaedBackground: TableHelper.TabHaedBackground);
                gridTb.Children.Add(button);
            }

            // EndInit closes the BeginInit batch, and UpdateLayout then forces a layout pass so
            // the new cells are measured right away.
            gridTb.EndInit();
            gridTb.UpdateLayout();
        }
    }
}
