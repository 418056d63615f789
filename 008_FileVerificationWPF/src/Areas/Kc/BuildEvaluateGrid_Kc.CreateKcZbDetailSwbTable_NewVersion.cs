/*
 * Rebuilds a WPF Grid as an editable table of TechReviewArticles records for one project table. It
 * clears the grid and looks up the table definition whose Id matches the element's table-id
 * attribute. It then writes a header row from the table's columns and one row per record, plus a
 * per-row add/delete button cell and a header-level add button. The kind of cell in each column
 * comes from the column's position in a fixed list of section names, while the record property it
 * binds to comes from the column's own name. Event handlers are passed to TableHelper as strings,
 * not as delegates.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Xceed.Wpf.Toolkit;
using FileVerification.Model;
using FileVerification.WPFBase.Core;
using System.Xml.Linq;
using FileVerification.Common;
using FileVerification.Business;
using FileVerification.WPF.Areas.Kc;

namespace FileVerification.WPF.Areas.Kc
{
    public partial class BuildEvaluateGrid_Kc : BuildEvaluateBuss
    {
        /// <summary>
        /// 生成专业表子表二数据
        /// </summary>      
        /// <param name="gridTb">目标Grid</param>
        /// <param name="detailEvaElement">专业表元素</param>    
        /// <param name="prjInfo">工程信息</param>
        /// <param name="addProjectSpecialized">新增绑定事件</param>
        /// <param name="deleteProjectSpecialized">用户删除绑定事件</param>
        /// <param name="AddChildProjectSpecialized">新增子级绑定事件</param>
        /// <param name="routedEventHandler">选择</param>
        /// <param name="detailTable">详设内容</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void CreateKcZbDetailSwbTable_NewVersion(
            Grid gridTb,
            XElement detailEvaElement,
            ProjectEditInfo prjInfo,
            string addProjectSpecialized = null,
            string deleteProjectSpecialized = null,
            string AddChildProjectSpecialized = null,
            string routedEventHandler = null,
            ThreadSafeObservableCollection<TechReviewArticles> detailTable = null)
        {
            // prjInfo and detailEvaElement are not checked here, so callers must supply both.
            if (detailTable == null || gridTb == null)
                return;

            // Every exit after this point must call EndInit, which is why the table-not-found
            // branch below calls it before returning.
            gridTb.BeginInit();
            gridTb.Children.Clear();
            gridTb.RowDefinitions.Clear();
            gridTb.ColumnDefinitions.Clear();

            ProjectTable table = prjInfo.AllProjectTableList.FirstOrDefault(p => p.Id == detailEvaElement.Attribute(BuildEvaluateBuss.xmlAttrTableId).Value);
            if (table == null)
            {
                gridTb.EndInit();
                return;
            }

            // nColumns starts at 1 because the header loop places each cell at nColumns - 1. nRows
            // starts at 1 because row 0 is the header.
            int nColumns = 1;
            int nRows = 1;
            TableHelper.InitRows(1, 30, gridTb);
            // nRows - 1 + Count equals Count, so this adds one grid row per record below the
            // header.
            TableHelper.InitRows(nRows - 1 + detailTable.Count, gridTb);

            // Maps each column display name to the TechReviewArticles property a text box binds
            // to. Each key's position also matters: the row loop reads Keys by column index to
            // decide the cell type. For example, the third column (index 2) is treated as
            // "计算机系统网络拓扑总图" whatever its own name is.
            Dictionary<string, string> dictSsbh = new Dictionary<string, string>();
            dictSsbh.Add("系统规模", "requirement_scale");
            dictSsbh.Add("系统设计要求", "system_design");
            dictSsbh.Add("计算机系统网络拓扑总图", "cs_draw");
            dictSsbh.Add("主机设备", "department_table");
            dictSsbh.Add("数据库服务器软件配置表", "swpz");
            dictSsbh.Add("交换机", "exchanger");
            dictSsbh.Add("专用软件", "power_software");
            dictSsbh.Add("其它工具软件", "other_tools");
            dictSsbh.Add("计算机网络系统", "FileNodeNew");

            //专业综合表专业
            ObservableCollection<string> aItems_Major = new ObservableCollection<string>();
            // Options for the multi-select cell come from the select list named "专业综合表专业". If that
            // list is absent, aItems_Major stays empty and the network-system column falls back to
            // a plain text box.
            var item_major = prjInfo.SelectList.Where(p => p.UIName == "专业综合表专业").FirstOrDefault();
            if (item_major != null)
            {
                foreach (OptionInfo optInfo in item_major.OptionList)
                {
                    aItems_Major.Add(optInfo.Value);
                }

                // An empty entry is put first, once, so the drop-down always offers a blank
                // choice.
                if (aItems_Major.Contains("") == false)
                    aItems_Major.Insert(0, "");
            }

            foreach (ProjectSpecializedInfo item in table.TabColumns)
            {
                // A blank width gives an auto-sized column. Otherwise the column is fixed at the
                // width plus 15 pixels, so a width of "80" gives 95.
                if (String.IsNullOrEmpty(item.Width))
                    TableHelper.InitColumns(1, 50, gridTb, GridUnitType.Auto);
                else
                    TableHelper.InitColumns(1, System.Convert.ToDouble(item.Width) + 15, gridTb, GridUnitType.Pixel);
                Border bd = TableHelper.CreateTextBlock(item.Name, 0, nColumns - 1, 1, 1, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground);
                gridTb.Children.Add(bd);
                nColumns++;
            }

            if (detailTable != null)
            {
                // The empty-headed extra column is defined only when at least one record has
                // HardDisk "硬盘".
                if (detailTable.Any(p => p.HardDisk == "硬盘"))
                {
                    TableHelper.InitColumns(1, 100, gridTb, GridUnitType.Pixel);
                    Border bd2 = TableHelper.CreateTextBlock("", 0, nColumns - 1, 1, 1, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground);
                    gridTb.Children.Add(bd2);
                }

            }

            // The sequence number advances only when a number cell is actually written, so skipped
            // identity cells leave no gaps in numbering.
            int recNo = 1;

            foreach (TechReviewArticles itemRow in detailTable)
            {
                // Data cells start at column 0, the same columns the header filled at nColumns -
                // 1.
                nColumns = 0;

                int itemRowSpan = 0;
                string itemRowMemberText = String.Empty;

                int hjshumColSpan = 1;
                int wlsbColSpan = 1;

                if (nRows <= detailTable.Count)
                {
                    // Any record marked "硬盘" sets the span to -1, which suppresses the "系统规模" cell
                    // in every row. With no such record, Count is 0, so the span is 1.
                    if (detailTable.Any(p => p.HardDisk == "硬盘"))
                        wlsbColSpan = -1;
                    else
                        wlsbColSpan = detailTable.Count(p => p.HardDisk == "硬盘") + 1;

                    // Any "光驱" record likewise sets -1, which suppresses the number cell in every
                    // row. Otherwise the span is 1.
                    if (detailTable.Any(p => p.HardDisk == "光驱"))
                        hjshumColSpan = -1;
                    else
                        hjshumColSpan = detailTable.Count(p => p.HardDisk == "光驱") + 1;
                }

                foreach (ProjectSpecializedInfo itemColumn in table.TabColumns)
                {
                    // The validation entry is matched by column name. Its Type decides whether a
                    // non-identity column gets an input or just a blank cell.
                    ValidateInfo valiData = prjInfo.ValidateList.FirstOrDefault(p => p.Name == itemColumn.Name);

                    if (itemColumn.Identity)
                    {
                        if (hjshumColSpan > 0)
                        {
                            gridTb.Children.Add(TableHelper.CreateTextBlock(recNo.ToString(), nRows, nColumns, 0.5, 0.5, HorizontalAlignment.Center, hjshumColSpan, 1));
                            recNo++;
                        }
                    }
                    else if ((string.IsNullOrEmpty(valiData.Type) || valiData.Type == "SelectOption"))
                    {
                        int rowSpan = hjshumColSpan;
                        // The key is taken by position. The identity column also consumes an
                        // index, so if it comes first, index 0 is used up before any data column
                        // is checked.
                        string nodeName = dictSsbh.Keys.ToArray()[nColumns];
                        if (nodeName == "系统规模")
                        {
                            // Only "系统规模" uses the shared span. Every other section gets a span of
                            // 1, overwriting the initial value.
                            rowSpan = wlsbColSpan;
                        }
                        else
                        {
                            rowSpan = 1;
                        }

                        if (nodeName == "计算机网络系统")
                        {
                            if (aItems_Major.Count > 0) // 专业综合表专业
                            {
                                // 下拉复选
                                var tempTypes = (itemRow.FileNodeNew ?? "").Split(';').Where(p => !String.IsNullOrEmpty(p)).ToArray();
                                CheckComboBoxData cmbModel = new CheckComboBoxData()
                                {
                                    Items = aItems_Major,
                                    SelectItems = new ObservableCollection<string>(tempTypes)
                                };
                                gridTb.Children.Add(TableHelper.CreateMultiComboBox(itemRow, "FileNodeNew", nRows, nColumns, cmbModel, itemRow.FileNodeNew, 0.0, null, gridTb.DataContext, true, true, true));
                            }
                            else
                            {
                                // Without options, the cell binds by the column's own name, so
                                // that name must be a key in dictSsbh.
                                gridTb.Children.Add(TableHelper.CreateTextBox(itemRow, dictSsbh[itemColumn.Name], nRows, nColumns, itemRowSpan, itemRowMemberText, 0.5, 0.5, rowSpan, 1, itemRow.IsCanEdit, null, Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)), true, HorizontalAlignment.Left));
                            }
                        }
                        else if (nodeName == "系统规模")
                        {
                            if (rowSpan > 0)
                            {
                                // This cell is always read-only, whatever the record's IsCanEdit
                                // value is.
                                gridTb.Children.Add(TableHelper.CreateTextBox(itemRow, dictSsbh[itemColumn.Name], nRows, nColumns, itemRowSpan, itemRowMemberText, 0.5, 0.5, rowSpan, 1, false, null, Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)), true, HorizontalAlignment.Left));
                            }
                        }
                        else
                        {
                            if (rowSpan > 0)
                            {
                                // Editable only when the record allows editing and is not the
                                // "系统名称" row.
                                gridTb.Children.Add(TableHelper.CreateTextBox(itemRow, dictSsbh[itemColumn.Name], nRows, nColumns, itemRowSpan, itemRowMemberText, 0.5, 0.5, rowSpan, 1, !(itemRow.PSYS == "系统名称") && itemRow.IsCanEdit, null, Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)), true, HorizontalAlignment.Left));
                            }
                        }
                    }
                    else
                    {
                        // Columns whose validation type is neither empty nor SelectOption get a
                        // non-editable blank cell.
                        gridTb.Children.Add(TableHelper.CreateTextBlock("", nRows, nColumns, 0.5, 0.5, HorizontalAlignment.Center, 1, 1));
                    }
                    // The counter advances even when a cell was skipped, so later columns keep
                    // their positions and key indexes.
                    nColumns++;
                }

                Dictionary<string, string> tagDict = new Dictionary<string, string>();
                tagDict.Add(BuildEvaluateBuss.xmlAttrTableId, table.Id);
                // Rows that allow no edits, and the "系统名称" row, get a blank cell instead of
                // buttons.
                if (itemRow.IsCanEdit && itemRow.PSYS != "系统名称")
                {
                    Border bd = new Border()
                    {
                        BorderBrush = new SolidColorBrush(Colors.Gray),
                        BorderThickness = new Thickness(0, 0, 0.5, 0.5)
                    };

                    // Both buttons share this single argument object, so each handler receives the
                    // same current row.
                    var arg = new RowEditData<TechReviewArticles>();
                    arg.CurrentRowData = itemRow;
                    StackPanel buttonsPanel = new StackPanel();
                    var editRowButton = TableHelper.CreateButton("新增", 40, addProjectSpecialized, arg, HorizontalAlignment.Center);
                    editRowButton.Margin = new Thickness(0, 0, 10, 0);
                    buttonsPanel.Children.Add(editRowButton);

                    editRowButton = TableHelper.CreateButton("删除", 40, deleteProjectSpecialized, arg, HorizontalAlignment.Center);
                    buttonsPanel.Children.Add(editRowButton);

                    buttonsPanel.Orientation = Orientation.Horizontal;
                    buttonsPanel.HorizontalAlignment = HorizontalAlignment.Center;
                    buttonsPanel.VerticalAlignment = VerticalAlignment.Center;
                    bd.Child = buttonsPanel;
                    Grid.SetRow(bd, nRows);
                    Grid.SetRowSpan(bd, 1);
                    // After the column loop, nColumns equals the number of table columns, so the
                    // buttons sit just right of the data.
                    Grid.SetColumn(bd, nColumns);
                    Grid.SetColumnSpan(bd, 1);

                    gridTb.Children.Add(bd);
                }
                else
                {
                    // The blank cell still draws the row's borders in the button column.
                    gridTb.Children.Add(TableHelper.CreateTextBlock("", nRows, nColumns, 0.5, 0.5, HorizontalAlignment.Center, 1, 1));

                }
                nRows++;
            }
            //添加子系统
            TableHelper.InitColumns(1, 30, gridTb, GridUnitType.Auto);
            // The first record's Group, or nothing for an empty table, is added to the "AddNewRow-"
            // tag so the handler knows which group receives the new record. The button sits in
            // header row 0, one column past the data columns.
            var bd1 = TableHelper.CreateButton("新增", 0, table.TabColumns.Count + 1, 1, 1, 60, addProjectSpecialized, "AddNewRow-" + detailTable.FirstOrDefault()?.Group, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground);
            gridTb.Children.Add(bd1);

            // EndInit commits the batched changes, and UpdateLayout then measures the new grid at
            // once instead of waiting for the next layout pass.
            gridTb.EndInit();
            gridTb.UpdateLayout();
        }
    }
}
