/*
 * Builds an editable WPF Grid from a list of TechReviewArticles items, using the ProjectTable
 * template in ProjectEditInfo whose ProjectId equals pId to set the columns, header texts and
 * widths. The grid is cleared, row 0 gets one header cell per template column plus a blank header
 * for an action column, and each item then fills one grid row. A row's cells are text boxes, a
 * multi-select combo box, an index number or blank text. Cells merge down rows by spans worked out
 * from the items' Id, Pid, Name and isLast values. Each row ends with add and delete buttons that
 * carry the item and the handler names passed in, and all changes sit between BeginInit and
 * EndInit.
 */
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPFBase.Core;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace FileVerification.WPF.Areas.KcSj
{
    public partial class BuildEvaluateGrid_KcSj:BuildEvaluateBuss
    {
        /// <summary>
        /// 设计交底 - 设置技术要点 - 创建表格体（可配置）- 新版
        /// </summary>
        /// <param name="gridTb">Grid表格体对象</param>
        /// <param name="pId">父节点ID</param>
        /// <param name="prjInfo">工程编辑信息</param>
        /// <param name="addProjectSpecialized">增行按钮点击方法名</param>
        /// <param name="deleteProjectSpecialized">删行按钮点击方法名</param>
        /// <param name="AddChildProjectSpecialized">增加子工程配置项方法名</param>
        /// <param name="routedEventHandler">行按钮点击事件处理方法名</param>
        /// <param name="detailTable">子工程配置项行数据集合</param>
        /// <param name="hasFileNodeNew">是否包含多选列</param>
        /// <param name="group">分组名</param>
        /// <param name="isOther">是否其他类型</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void CreateKcSjKcjsTable_NewVersion(Grid gridTb, string pId, ProjectEditInfo prjInfo, string addProjectSpecialized = null, string deleteProjectSpecialized = null, string AddChildProjectSpecialized = null, string routedEventHandler = null, IList<TechReviewArticles> detailTable = null, bool hasFileNodeNew = true, string group=null, bool isOther = false)
        {
            // Nothing is drawn without a data list or a grid, and the grid keeps its old content
            // because clearing only happens after this check.
            if (detailTable == null || gridTb == null)
            {
                return;
            }
            //初始化整体表格
            gridTb.BeginInit();
            // Children, rows and columns are all cleared so a repeated call rebuilds the table
            // instead of stacking new cells over old ones.
            gridTb.Children.Clear();
            gridTb.RowDefinitions.Clear();
            gridTb.ColumnDefinitions.Clear();

            //模板工程信息
            ProjectTable projectTableTemp = prjInfo.AllProjectTableList.FirstOrDefault(p => p.ProjectId == pId);
            // Without a matching template the grid is left empty, and EndInit is still called to
            // close the BeginInit above.
            if (projectTableTemp == null)
            {
                gridTb.EndInit();
                return;
            }



            #region 初始化整体表格

            // row is the grid row of the next item; row 0 is the header, so items fill rows 1 to
            // Count.
            int row = 1;
            int childrenRow = detailTable.Count;
            TableHelper.InitRows(1, 60, gridTb);
            // With row = 1 this adds one row per item, so 4 items give 5 grid rows including the
            // header.
            TableHelper.InitRows(row - 1 + childrenRow, gridTb);

            // Maps column keys to the item property names that cells bind to. A column's key is
            // later taken by its position in this insertion order, counting every template column,
            // while the binding path is looked up by the column's Name.
            Dictionary<string, string> paramName = new Dictionary<string, string>()
            {
                { "Name","power"},{ "Damage","dc"},{ "Vol","v"},{ "Unit","unit1"},{ "Circuit","potential"},{ "Current","i"},
                {"CircuitUnits","output" },{ "Ampere","current_unit"}
            };
            if (hasFileNodeNew)
            {
                paramName.Add("DevInterfaceType", "DevInterfaceType");
            }
            //Simulation不做处理的控件
            var notNeedTOSimulation = new List<string>() { "Circuit", "Current", "CircuitUnits", "Ampere", "DevInterfaceType" };

            #region 多下拉框
            //获取下拉框数据
            var sltList = new ObservableCollection<string>();

            // Options of the select list named 配电方式 feed the DevInterfaceType combo box; with no
            // such list sltList stays empty and that column becomes a text box.
            var selectData = prjInfo.SelectList.Where(p => p.Name == "配电方式").FirstOrDefault();

            if (selectData != null)
            {
                foreach (var item in selectData.OptionList)
                {
                    sltList.Add(item.Value);
                }
                // An empty choice is put first so a row can stay unselected, and it is not added
                // twice.
                if (!sltList.Contains(""))
                {
                    sltList.Insert(0, "");
                }
            }
            #endregion

            //创建表头
            int col = 1;
            //动态生成配置项
            foreach (ProjectSpecializedInfo item in projectTableTemp.TabColumns)
            {
                //设置列宽
                if (string.IsNullOrEmpty(item.Width))
                {
                    TableHelper.InitColumns(1, 50, gridTb, GridUnitType.Auto);
                }
                else
                {
                    // A configured width gets 15 pixels added, so "120" gives a 135-pixel column;
                    // the text must parse as a number.
                    TableHelper.InitColumns(1, Convert.ToDouble(item.Width) + 15, gridTb, GridUnitType.Pixel);
                }
                gridTb.Children.Add(TableHelper.CreateTextBlock(item.Name, 0, col - 1, 1, 1,
                    HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground));
                col++;
            }

            // The extra 100-pixel column holds each row's add and delete buttons.
            TableHelper.InitColumns(1, 100, gridTb, GridUnitType.Pixel);
            #region 生成操作类

            Border tbHb = TableHelper.CreateTextBlock("", 0, col - 1, 1, 1,
                   HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground);
            gridTb.Children.Add(tbHb);

            #endregion
            #endregion

            #region 生成主体信息
            //生成主体信息
            int xh = 1;
            //行参考
            foreach (TechReviewArticles itemRow in detailTable)
            {
                // colIndex walks the template columns in step with the header loop, so each cell
                // lands under its header.
                int colIndex = 0; //列索引
                int tabIndex = 0;
                string prefix = string.Empty; //列前缀名
                // st1 spans the Name cell, st2 the index cell and st3 the Damage, Vol and Unit
                // cells.
                int st1 = 1;
                int st2 = 1;
                int st3 = 1;
                if (row <= detailTable.Count)
                {
                    // Span values: a positive number is the row span of the cell drawn for this
                    // item, and -1 means no cell is drawn because a merged cell from another row
                    // covers it. An item named "-" draws no Name cell.
                    if (itemRow.Name == "-")
                    { 
                        st1 = -1; 
                    }
                    else 
                    { 
                        // Counts items whose Pid is "-" and whose Id equals this item's Id; two
                        // such items make the Name cell span 3 rows.
                        st1 = detailTable.Count(p=>p.Pid == "-" && p.Id == itemRow.Id)+1;
                    }

                    // An item whose Pid points to another item gets no index or span-2 cells
                    // of its own; a parent item spans one more than its children.
                    if (detailTable.Any(p => p.Id == itemRow.Pid))
                    {
                        st2 = -1;
                    }
                    else
                    {
                        st2 = detailTable.Count(p=>p.Pid == itemRow.Id)+1;
                    }

                    // Damage, Vol and Unit merge over siblings sharing the same Pid; an item
                    // not marked last skips these cells.
                    if (!itemRow.isLast)
                    {
                        st3 = -1;
                    }
                    else
                    {
                        // Counts same-Pid siblings that are named, involved and not last, plus
                        // this item; two such siblings give a span of 3.
                        st3 = detailTable.Count(p => p.Pid == itemRow.Pid && p.Name != "-" && !p.NoInvolved && !p.isLast) + 1;
                    }
                }
                //col参考
                foreach (ProjectSpecializedInfo itemColumn in projectTableTemp.TabColumns)
                {
                    ValidateInfo vi = prjInfo.ValidateList.FirstOrDefault(p => p.ValidateId == itemColumn.ValidateId);
                    //序号
                    if (itemColumn.Identity)
                    {
                        if (st2 > 0)
                        {
                            // The index is drawn only for top-level items, spanning their
                            // children's rows, and xh advances only here, so children take no
                            // numbers.
                            gridTb.Children.Add(TableHelper.CreateTextBlock(xh.ToString(), row, colIndex, 0.5, 0.5,
                            HorizontalAlignment.Center, st2, 1));
                            xh++;
                        }
                    }
                    else if (string.IsNullOrEmpty(vi.Type) || vi.Type == "MonadThreeText2")
                    {
                        int st = st2;
                        // The key comes from the column's position, so layout rules follow where a
                        // column sits, not its Name.
                        string key = paramName.Keys.ToArray()[colIndex];
                        if (key == "Name")
                        {
                            st = st1;
                        }
                        else if (key == "Damage" || key == "Vol" || key == "Unit")
                        {
                            // With isOther set, Damage, Vol and Unit never merge: each row draws
                            // its own one-row cell.
                            if (isOther)
                            {
                                st = 1;
                            }
                            else 
                            {
                                st = st3;
                            }
                        }
                        else 
                        {
                            // Every other key, including Circuit, Current and DevInterfaceType,
                            // spans one row.
                            st = 1;
                        }

                        Brush brush = null;
                        if (key == "DevInterfaceType")
                        {
                            if (sltList.Count > 0)
                            {
                                // Splits the stored selection on semicolons and drops blank parts,
                                // so "A;;B; " yields A and B; null gives no selection.
                                var editvalDataNode = (itemRow.FileNodeNew ?? "").Split(';').Where(o => !string.IsNullOrWhiteSpace(o)).ToArray();

                                CheckComboBoxData fileDataNode = new CheckComboBoxData();
                                fileDataNode.Items = sltList;
                                fileDataNode.SelectItems = new ObservableCollection<string>(editvalDataNode);
                                gridTb.Children.Add(
                               TableHelper.CreateMultiComboBox(itemRow, paramName["DevInterfaceType"], row, colIndex, fileDataNode
                                   , itemRow.FileNodeNew, 0, null,
                                        gridTb.DataContext, true, true, true));
                            }
                            else
                            {
                                gridTb.Children.Add(
                                TableHelper.CreateTextBox(itemRow, paramName[itemColumn.Name], row, colIndex, tabIndex, prefix, 0.5, 0.5,
                                     st, 1, false, brush, Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)), true, HorizontalAlignment.Left));
                            }
                        }
                        else if (key != "Current" && key != "CircuitUnits" && key != "Ampere")
                        {
                            //绘制控件(文本框)
                            if (st > 0)
                            {
                                // Name, Damage, Vol, Unit and Circuit reach here and a span of -1
                                // skips the cell. The flag is true for Circuit and, with isOther,
                                // for every key but Name.
                                gridTb.Children.Add(
                                TableHelper.CreateTextBox(itemRow, paramName[itemColumn.Name], row, colIndex, tabIndex, prefix, 0.5, 0.5,
                                    st, 1, (isOther && key != "Name") || key == "Circuit", brush, Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)), true, HorizontalAlignment.Center));
                            }
                        }
                        else
                        {
                            // Only Current, CircuitUnits and Ampere reach this branch; their span
                            // is 1, each is in notNeedTOSimulation so the flag is true, and
                            // Current is left-aligned.
                            if (key == "Circuit" && st > 0)
                            {
                                //绘制控件(文本框)
                                gridTb.Children.Add(
                                   TableHelper.CreateTextBox(itemRow, paramName[itemColumn.Name], row, colIndex, tabIndex, prefix, 0.5, 0.5,
                                       st, 1, true, brush, Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)), true, HorizontalAlignment.Center));
                            }
                            else if (st > 0)
                            {
                                //绘制控件(文本框)
                                gridTb.Children.Add(
                                TableHelper.CreateTextBox(itemRow, paramName[itemColumn.Name], row, colIndex, tabIndex, prefix, 0.5, 0.5,
                                    st, 1, (isOther && key != "Name") || notNeedTOSimulation.Contains(key), brush, Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)), true, key == "Current" ? HorizontalAlignment.Left : HorizontalAlignment.Center));
                            }
                        }



                    }
                    else
                    {
                        // Columns whose validation type is neither empty nor MonadThreeText2 get a
                        // blank text cell.
                        gridTb.Children.Add(TableHelper.CreateTextBlock("", row, colIndex, 0.5, 0.5, HorizontalAlignment.Center, 1, 1));
                    }
                    // colIndex advances for every column, drawn or not, keeping cells under their
                    // headers and moving to the next dictionary key.
                    colIndex++;
                }

                //生成操作列
                Dictionary<string, string> cParam = new Dictionary<string, string>();
                cParam.Add("Id", projectTableTemp.Id);
                Border editBorder = new Border();
                editBorder.BorderBrush = new SolidColorBrush(Colors.Gray);
                editBorder.BorderThickness = new Thickness(0, 0, 0.5, 0.5);
                StackPanel stackPanel = new StackPanel();

                // Both buttons share this RowEditData, so the add and delete handlers receive the
                // same item.
                RowEditData<TechReviewArticles> addChildrow = new RowEditData<TechReviewArticles>();
                addChildrow.CurrentRowData = itemRow;
                var addBtn = TableHelper.CreateButton("增行", 40d, addProjectSpecialized, addChildrow, HorizontalAlignment.Center);

                addBtn.Margin = new Thickness(0, 0, 10, 0);

                stackPanel.Children.Add(addBtn);

                var delBtn = TableHelper.CreateButton("删行", 40d, deleteProjectSpecialized, addChildrow, HorizontalAlignment.Center);

                stackPanel.Children.Add(delBtn);
                stackPanel.Orientation = Orientation.Horizontal;
                stackPanel.HorizontalAlignment = HorizontalAlignment.Center;
                stackPanel.VerticalAlignment = VerticalAlignment.Center;
                editBorder.Child = stackPanel;

                Grid.SetRow(editBorder, row);
                Grid.SetRowSpan(editBorder, 1);
                // After the column loop colIndex equals the template column count, the index of
                // the action column.
                Grid.SetColumn(editBorder, colIndex);
                Grid.SetColumnSpan(editBorder, 1);
                gridTb.Children.Add(editBorder);
                row++;
            }
            if (group == "侧边框组")
            {
                // For the 侧边框组 group an extra add button gets the same 0 and TabColumns.Count
                // arguments as the blank action header and carries "Group-" plus the group name
                // instead of an item.
                Border hebingBtn = TableHelper.CreateButton("增行", 0, projectTableTemp.TabColumns.Count(), 1, 1, 60, addProjectSpecialized, "Group-" + group, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground);
                gridTb.Children.Add(hebingBtn);
            }
            #endregion

            // EndInit closes the BeginInit at the top, and UpdateLayout then measures and arranges
            // the new cells at once.
            gridTb.EndInit();
            gridTb.UpdateLayout();
        }
    }
}
