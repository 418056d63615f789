/*
 * Renders the TechReviewArticles records of the "常规人员工程措施费" table into a WPF Grid as an editable
 * sheet. The sheet has one header row of column names, then one grid row per record with a cell
 * per table column and an add/delete button pair at the end. Layout comes from prjInfo: the
 * table's TabColumns, the ValidateList rules and the PointFileNode options. TableHelper builds the
 * controls and binds them to each record. Records sharing Name and PSYS are merged, so only the
 * first of them gets a serial number and the merged cells.
 */
using Caliburn.Micro;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPFBase.Core;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Xml.Linq;
using GeneralHelper = FileVerification.Common.Helper;

namespace FileVerification.WPF.Areas.KcSj
{
    public partial class BuildEvaluateGrid_KcSj : BuildEvaluateBuss
    {
        /// <summary>
        /// Clears and rebuilds gridTb from detailTable; the four string parameters are passed
        /// through to TableHelper.CreateButton for the add and delete buttons.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CreateKcSjQtgcTable(Grid gridTb, XElement detailEvaElement, ProjectEditInfo prjInfo, string addProjectSpecialized = null,
             string deleteProjectSpecialized = null, string AddChildProjectSpecialized = null, string routedEventHandler = null, IList<TechReviewArticles> detailTable = null)
        {
            // Returns before BeginInit when the records or the grid are missing, so no early exit
            // leaves initialization open.
            if (detailTable == null || gridTb == null)
            {
                return;
            }
            // BeginInit defers layout until EndInit, so every return after this point has to call
            // EndInit first, as the missing-table branch does.
            gridTb.BeginInit();
            gridTb.Children.Clear();
            gridTb.RowDefinitions.Clear();
            gridTb.ColumnDefinitions.Clear();
            // The TabColumns of this table drive both the headers and the per-record cells; if the
            // table is absent the grid is left cleared and empty.
            var table = prjInfo.AllProjectTableList.FirstOrDefault(e => e.Name == "常规人员工程措施费");
            if (table == null)
            {
                gridTb.EndInit();
                return;
            }
            // Despite the names, col is the grid row of the current record (starting at 1, below
            // the header) and row is the grid column of the current field, as
            // Grid.SetRow(borderData, col) further down shows.
            int row = 1;
            int col = 1;
            int colCount = detailTable.Count;
            //表头
            TableHelper.InitRows(1, 60d, gridTb);
            TableHelper.InitRows(col - 1 + colCount, gridTb);
            // The header loop looks up these values in TabColumns, while the cell loop picks a key
            // by the field's position in TabColumns, so the entry order here decides which letter
            // each field is handled as.
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("F", "PSYS");
            dic.Add("I", "IsXgryJcSkzj");
            dic.Add("L", "PsysMaxSkzj");
            dic.Add("M", "PsysMinSkzj");
            dic.Add("P", "FacCode");

            dic.Add("Q", "LprName");
            dic.Add("R", "HeadShip");
            dic.Add("S", "WageScale");
            dic.Add("X", "FileNodeNew");

            // Options for the X (资料来源) multi-select come from the PointFileNode select list; a
            // blank entry is inserted at index 0 when none is present.
            ObservableCollection<string> data = new ObservableCollection<string>();

            SelectInfo ss = prjInfo.SelectList.Where(e => e.Name == "PointFileNode").FirstOrDefault();
            if (ss != null)
            {
                foreach (OptionInfo oi in ss.OptionList)
                {
                    data.Add(oi.Value);
                }
                if (!data.Contains(""))
                {
                    data.Insert(0, "");
                }
            }
            // Adds one header cell and one grid column per entry whose name exists in TabColumns;
            // unmatched entries use no column. An empty Width gives an auto column sized from 50,
            // otherwise the width plus 15, e.g. "80" gives 95.
            foreach (var item in dic)
            {
                var co = table.TabColumns.FirstOrDefault(e => e.Name == item.Value);
                if (co != null)
                {
                    if (string.IsNullOrEmpty(co.Width))
                    {
                        TableHelper.InitColumns(1, 50d, gridTb, GridUnitType.Auto);
                    }
                    else
                    {
                        TableHelper.InitColumns(1, Convert.ToDouble(co.Width) + 15d, gridTb);
                    }
                    // row starts at 1, so the first matched column gets its header in grid column
                    // 0.
                    gridTb.Children.Add(TableHelper.CreateTextBlock(co.Name, 0, row - 1, 1, 1, HorizontalAlignment.Center, 1, 1, tabHaedBackground: TableHelper.TabHaedBackground));
                    row++;
                }
            }
            if (detailTable != null)
            {
                // Adds a 100-wide column with an empty header cell right after the last header
                // when any record belongs to the 劳务地方150补贴 group.
                if (detailTable.Any(e => e.Group == "劳务地方150补贴"))
                {
                    TableHelper.InitColumns(1, 100, gridTb);
                    var band = TableHelper.CreateTextBlock("", 0, row - 1, 1, 1, HorizontalAlignment.Center, 1, 1, tabHaedBackground: TableHelper.TabHaedBackground);
                    gridTb.Children.Add(band);
                }
            }
            int xh = 1;
            int lor = -1;
            foreach (var itemRow in detailTable)
            {
                // lor is the 0-based index of itemRow in detailTable, used by Take/Skip and to
                // read the previous record.
                lor++;
                // row restarts at 0 so each record's fields fill grid columns from 0; gridRow and
                // gridCol are passed unchanged to every CreateTextBox call.
                row = 0;
                int gridRow = 0;
                string gridCol = string.Empty;

                int colSpan = 1;
                int rowSpan = 1;
                if (col <= detailTable.Count)
                {
                    // rowSpan is used only for F cells: it is -1 for all records when any LevelNo
                    // contains a dot, otherwise 1 plus the number of records with a larger
                    // OrderNumber, e.g. OrderNumbers 1, 2, 3 give 3, 2, 1.
                    if (detailTable.Any(e => e.LevelNo != null && e.LevelNo.Contains(".")))
                    {
                        rowSpan = -1;
                    }
                    else
                    {
                        rowSpan = detailTable.Count(e => e.OrderNumber > itemRow.OrderNumber) + 1;
                    }
                    // colSpan merges records by Name and PSYS: a record with an earlier match gets
                    // -1, the first of a group gets 1 plus its later matches anywhere in the list,
                    // e.g. A/1, A/1, B/2 give 2, -1, 1.
                    if (detailTable.Take(lor).Any(e => e.Name == itemRow.Name && e.PSYS == itemRow.PSYS))
                    {
                        colSpan = -1;
                    }
                    else
                    {
                        colSpan = detailTable.Skip(lor + 1).Count(e => e.Name == itemRow.Name && e.PSYS == itemRow.PSYS) + 1;
                    }
                }
                foreach (var itemColumn in table.TabColumns)
                {
                    // The ValidateInfo matched on Group, Type and Name decides, by its Type,
                    // whether this field gets a control or an empty block.
                    ValidateInfo validateInfo = prjInfo.ValidateList.FirstOrDefault(e => e.Group == itemColumn.Group && e.SelType == itemColumn.Type && e.Name == itemColumn.Name);
                    if (itemColumn.Identity)
                    {
                        // Only the first record of a merged group shows a serial number and
                        // increments xh, so A/1, A/1, B/2 are numbered 1, -, 2.
                        if (colSpan > 0)
                        {
                            gridTb.Children.Add(TableHelper.CreateTextBlock(xh.ToString(), col, row, 0.5, 0.5, HorizontalAlignment.Center, colSpan, 1));
                            xh++;
                        }
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(validateInfo.Type) || validateInfo.Type == "System")
                        {
                            // rowspan starts as the group span; the switch then gives F the
                            // order-based rowSpan, keeps it for I, L and M, and sets 1 for the
                            // rest. A value of -1 later means no control is added.
                            int rowspan = colSpan;
                            string colKey = dic.Keys.ToArray()[row];
                            switch (colKey)
                            {
                                case "F":
                                    rowspan = rowSpan;
                                    break;
                                case "I":
                                    break;
                                case "L":
                                    // For a merged record whose PsysMaxScore is empty, copies the
                                    // previous record's value when their PSYS matches, writing
                                    // into the record even though no cell is drawn for it.
                                    if (colSpan == -1)
                                    {
                                        if (lor > 0)
                                        {
                                            if (string.IsNullOrEmpty(itemRow.PsysMaxScore))
                                            {
                                                if (itemRow.PSYS == detailTable[lor - 1].PSYS)
                                                {
                                                    itemRow.PsysMaxScore = detailTable[lor - 1].PsysMaxScore;
                                                }
                                            }
                                        }
                                    }
                                    break;
                                case "M":
                                    // Copies PsysMinScore from the previous record under the same
                                    // conditions as the L case.
                                    if (colSpan == -1)
                                    {
                                        if (lor > 0)
                                        {
                                            if (string.IsNullOrEmpty(itemRow.PsysMaxScore))
                                            {
                                                if (itemRow.PSYS == detailTable[lor - 1].PSYS)
                                                {
                                                    itemRow.PsysMinScore = detailTable[lor - 1].PsysMinScore;
                                                }
                                            }
                                        }
                                    }
                                    break;
                                default:
                                    rowspan = 1;
                                    break;
                            }
                            switch (colKey)
                            {
                                //资料来源
                                case "X":
                                    // With options, shows a multi-select whose selection is
                                    // FileNodeNew split on semicolons with empty pieces dropped,
                                    // e.g. "a;;b" gives a and b; without options it falls back to
                                    // a text box.
                                    if (data.Count > 0)
                                    {
                                        var selected = (itemRow.FileNodeNew ?? "").Split(';').Where(e => !string.IsNullOrEmpty(e)).ToArray();
                                        CheckComboBoxData data_1 = new CheckComboBoxData();
                                        data_1.Items = data;
                                        data_1.SelectItems = new ObservableCollection<string>(selected);
                                        gridTb.Children.Add(TableHelper.CreateMultiComboBox(itemRow, "FileNodeNew", col, row, data_1, itemRow.FileNodeNew, 0d, null, gridTb.DataContext, true, true, true));
                                    }
                                    else
                                    {
                                        gridTb.Children.Add(TableHelper.CreateTextBox(itemRow, itemColumn.Name, col, row, gridRow, gridCol, 0.5, 0.5, rowspan, 1, itemRow.IsCanEdit, width: Convert.ToDouble(GeneralHelper.ToDecimal(itemColumn.Width)), horizontalAlignment: HorizontalAlignment.Left));
                                    }
                                    break;
                                default:
                                    // Q, R and S get an editable box even when the record is not
                                    // editable; Q is left-aligned, the others in this branch
                                    // centered except P, which keeps the default.
                                    if (itemRow.IsCanEdit || colKey == "Q" || colKey == "R" || colKey == "S")
                                    {
                                        if (colKey == "P")
                                        {
                                            if (rowspan > 0)
                                            {
                                                gridTb.Children.Add(TableHelper.CreateTextBox(itemRow, itemColumn.Name, col, row, gridRow, gridCol, 0.5, 0.5, rowspan, 1, true, width: Convert.ToDouble(GeneralHelper.ToDecimal(itemColumn.Width))));
                                            }
                                        }
                                        else
                                        {
                                            if (rowspan > 0)
                                            {
                                                gridTb.Children.Add(TableHelper.CreateTextBox(itemRow, itemColumn.Name, col, row, gridRow, gridCol, 0.5, 0.5, rowspan, 1, true, width: Convert.ToDouble(GeneralHelper.ToDecimal(itemColumn.Width)), horizontalAlignment: colKey == "Q" ? HorizontalAlignment.Left : HorizontalAlignment.Center));
                                            }
                                        }

                                    }
                                    else
                                    {
                                        if (rowspan > 0)
                                        {
                                            // In this branch the box is editable only for records
                                            // of the two listed groups, and never for the F field.
                                            gridTb.Children.Add(TableHelper.CreateTextBox(itemRow, itemColumn.Name, col, row, gridRow, gridCol, 0.5, 0.5, rowspan, 1, (itemRow.Group == "常规人员工程措施费" || itemRow.Group == "劳务地方150补贴") && colKey != "F", width: Convert.ToDouble(GeneralHelper.ToDecimal(itemColumn.Width))));
                                        }
                                    }
                                    break;
                            }
                        }
                        else
                        {
                            // Fields whose validation Type is neither empty nor "System" get an
                            // empty text block instead of a control.
                            gridTb.Children.Add(TableHelper.CreateTextBlock("", col, row, 0.5, 0.5, HorizontalAlignment.Center, 1, 1));
                        }
                    }

                    // Advances to the next grid column for every TabColumns entry, whether or not
                    // a control was added, so later fields stay aligned.
                    row++;
                }

                var dicParam = new Dictionary<string, string>();
                dicParam.Add("Id", table.Id);
                var borderData = new Border()
                {
                    BorderBrush = new SolidColorBrush(Colors.Gray),
                    BorderThickness = new Thickness(0, 0, 0.5, 0.5),
                };
                StackPanel stackPanel = new StackPanel();
                // Both buttons share one RowEditData holding this record, so the add and delete
                // handlers receive the row they were clicked on.
                var rowEditData = new RowEditData<TechReviewArticles>();
                rowEditData.CurrentRowData = itemRow;
                Button button = TableHelper.CreateButton("增加", 40, addProjectSpecialized, rowEditData, HorizontalAlignment.Center);
                button.Margin = new Thickness(0, 0, 10, 0);
                stackPanel.Children.Add(button);
                button = TableHelper.CreateButton("删除", 40, deleteProjectSpecialized, rowEditData, HorizontalAlignment.Center);
                stackPanel.Children.Add(button);
                stackPanel.Orientation = Orientation.Horizontal;
                stackPanel.HorizontalAlignment = HorizontalAlignment.Center;
                stackPanel.VerticalAlignment = VerticalAlignment.Center;
                borderData.Child = stackPanel;
                // The button panel goes in the record's grid row (col) and in the column after its
                // last field (row).
                Grid.SetRow(borderData, col);
                Grid.SetRowSpan(borderData, 1);
                Grid.SetColumn(borderData, row);
                Grid.SetColumnSpan(borderData, 1);
                gridTb.Children.Add(borderData);
                col++;
            }
            // Only the first record's Group is checked; the extra add button passes "Group:" plus
            // that group as its parameter.
            if (detailTable.Count > 0 && (detailTable[0].Group == "劳务人员工程措施费" || detailTable[0].Group == "常规人员工程措施费" || detailTable[0].Group == "劳务地方150补贴"))
            {
                TableHelper.InitColumns(1, 30, gridTb, GridUnitType.Auto);
                //增加明细
                Border border = TableHelper.CreateButton("增加", 0, table.TabColumns.Count + 1, 1, 1, 60, addProjectSpecialized, "Group:" + detailTable[0].Group, HorizontalAlignment.Center, tabHaedBackground: TableHelper.TabHaedBackground);
                gridTb.Children.Add(border);
            }
            // EndInit closes the BeginInit above, and UpdateLayout runs measure and arrange at
            // once so the rebuilt grid is laid out before returning.
            gridTb.EndInit();
            gridTb.UpdateLayout();
        }
    }
}
