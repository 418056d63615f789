/*
 * Builds a WPF Grid table from a list of TechReviewArticles, using the table layout that matches
 * the given pid in the project info. The grid is cleared first. A header row is then built from
 * those entries of a fixed column list that the layout defines. Each article gets one row of
 * serial-number cells, text boxes or multi-select combo boxes, plus insert/delete buttons. A final
 * insert button is added to the header row. Button handlers are passed to TableHelper as name
 * strings, not delegates.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using FileVerification.Model;
using FileVerification.WPFBase.Core;
using FileVerification.Common;

namespace FileVerification.WPF.Areas.KcSj
{
    /// <summary>
    /// 生成建设相关窗体
    /// </summary>
    public partial class BuildEvaluateGrid_KcSj : BuildEvaluateBuss
    {
        /// <summary>
        /// 生成设计总则详细
        /// </summary>
        /// <param name="gridTb">生成表格的容器</param>
        /// <param name="pId">数据pid</param>
        /// <param name="prjInfo">项目信息</param>
        /// <param name="detailTable">编辑数据来源</param>
        /// <param name="hasFileNodeNew">true:有 文件名及章节 这一列</param>
        /// <param name="addProjectSpecialized">新增子工程 触发事件</param>
        /// <param name="routedEventHandler">label事件</param>
        public void CreateSjZbSDetailTable_NewVersion(Grid gridTb, string pId, ProjectEditInfo prjInfo, string addProjectSpecialized = null, string deleteProjectSpecialized = null,
            string AddChildProjectSpecialized = null, string routedEventHandler = null, IList<TechReviewArticles> detailTable = null, bool hasFileNodeNew = true, bool isOther = false)

        {
            // This return comes before BeginInit, so a null list or grid leaves the grid's
            // previous content untouched.
            if (detailTable == null || gridTb == null) return;
            // BeginInit is matched by EndInit on both later exits, the missing-layout return and
            // the end of the method.
            gridTb.BeginInit();
            //清除表格中之前的内容
            gridTb.Children.Clear();
            gridTb.RowDefinitions.Clear();
            gridTb.ColumnDefinitions.Clear();
            
            //找到当前pid对应的要转换成的表的结构 如果不存在 直接返回
            var curPrjTab = prjInfo.AllProjectTableList.FirstOrDefault(p => p.Pid == pId);
            // With no layout for pId the grid stays cleared and empty.
            if (curPrjTab == null) { gridTb.EndInit(); return; }

            // Row 0 is the header, so data starts at row 1; curCol starts at 1 because header
            // cells are placed at curCol - 1.
            int curCol = 1, curRow = 1;
            int dataRows = detailTable.Count;

            #region 初始化表头和数据列
            // The header row is 60 high, then one row is added per article; three articles give a
            // grid of four rows.
            TableHelper.InitRows(1, 60, gridTb);
            TableHelper.InitRows(curRow - 1 + dataRows, gridTb);
            // Each key is matched against the layout's column names, and its value is the property
            // path handed to the text box. Insertion order sets the left-to-right column order.
            Dictionary<string, string> colBinding = new Dictionary<string, string>();
            colBinding.Add("GroupNo", "GroupNo");
            colBinding.Add("SpaceNo", "SpaceNo");
            colBinding.Add("Formula", "Formula");
            colBinding.Add("Classification", "Classification");
            colBinding.Add("Group", "Group");
            colBinding.Add("ClassificationName", "ClassificationName");
            colBinding.Add("SpaceDescription", "SpaceDescription");
            colBinding.Add("SpaceDescriptionName", "SpaceDescriptionName");

            //可编辑列表
            var sourceColumn = new ObservableCollection<string>();//可编辑列表
            // Dropdown options come from the first select list whose Type is "User"; when there is
            // none, sourceColumn stays empty.
            var valida = prjInfo.SelectList.Where(x => x.Type == "User").FirstOrDefault();

            //获取下拉框值
            if (valida != null)
            {
                foreach (var op in valida.OptionList)
                {
                    sourceColumn.Add(op.Value);
                }

                // A blank entry is put at the front so an empty choice exists; if the options
                // already hold "", it keeps its position.
                if (!sourceColumn.Contains(""))
                {
                    sourceColumn.Insert(0, "");
                }
            }

            //创建列头和数据列
            foreach (var col in colBinding)
            {
                var src = curPrjTab.TabColumns.FirstOrDefault(p => p.Name == col.Key);
                // A column missing from the layout gets no grid column, so the later columns shift
                // left by one.
                if (src == null)
                {
                    continue;
                }

                //宽度
                if (string.IsNullOrEmpty(src.Width))
                {
                    TableHelper.InitColumns(1, 50, gridTb, GridUnitType.Auto);
                }
                else
                {
                    // Width is parsed as a number and padded by 15 px, so "120" gives a 135 px
                    // column.
                    TableHelper.InitColumns(1, Convert.ToDouble(src.Width) + 15, gridTb, GridUnitType.Pixel);
                }

                //创建一行的列头
                gridTb.Children.Add(
                    TableHelper.CreateTextBlock(
                    src.Name
                    , 0, curCol - 1, 1, 1, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground)
                     );
                curCol++;
            }

            // This is the button column, with a blank header cell. After the loop, curCol - 1
            // equals the matched column count: with all eight matched, curCol is 9 and the blank
            // header sits at column 8.
            TableHelper.InitColumns(1, 100, gridTb, GridUnitType.Pixel);
            var btnBorder = TableHelper.CreateTextBlock("", 0, (curCol - 1), 1, 1, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground);
            gridTb.Children.Add(btnBorder);

            #endregion


            #region 创建数据对应单元格
            //序号
            int serialNo = 1;
            foreach (var itemRow in detailTable)
            {
                // Data columns count from 0 per row and advance only for matched columns, so each
                // row's button cell lands under the blank header cell.
                curCol = 0;
                int curAddRow = 0;
                string tempBackround = string.Empty;
                //跨越的行个数
                int groupSpan = 1;
                // If any article has Group "空间类别/图示", groupSpan is -1 for every row and no
                // serial-number cell is drawn. Otherwise the count is 0 and the span is 1.
                if (curRow <= detailTable.Count)
                {
                    if (detailTable.Any(p => p.Group == "空间类别/图示"))
                    {
                        groupSpan = -1;
                    }
                    else
                    {
                        groupSpan = detailTable.Count(p => p.Group == "空间类别/图示") + 1;
                    }
                }

                foreach (var col in colBinding)
                {

                    var itemColumn = curPrjTab.TabColumns.FirstOrDefault(p => p.Name == col.Key);
                    if (itemColumn != null)
                    {
                        // The column's Type in ValidateList, looked up by name, chooses between a
                        // text box and an empty block.
                        var validaColumn = prjInfo.ValidateList.FirstOrDefault(p => p.Name == itemColumn.Name);
                        if (itemColumn.Identity)
                        {
                            //是否为标识
                            if (groupSpan > 0)
                            {
                                // serialNo advances only when a cell is placed, so numbers stay
                                // consecutive across the rows that show one.
                                gridTb.Children.Add(TableHelper.CreateTextBlock(serialNo.ToString(), curRow, curCol, 0.5, 0.5, HorizontalAlignment.Center, groupSpan, 1));
                                serialNo++;
                            }
                        }
                        else if (string.IsNullOrEmpty(validaColumn.Type) || validaColumn.Type == "Text")
                        {
                            //是否为文本框
                            int columnRowSpan = groupSpan;//读取合并单元格个数
                            // The name is the colBinding key of the column being built.
                            string curCol_Name = col.Key;//获取当前列的名称
                            if (curCol_Name == "GroupNo" || curCol_Name == "SpaceNo" || curCol_Name == "Formula" || curCol_Name == "Classification")
                            {
                                columnRowSpan = 1;
                            }
                            else
                            {
                                columnRowSpan = 1;
                            }

                            if (curCol_Name == "FileNodeNew")
                            {
                                if (sourceColumn.Count > 0)
                                {
                                    // FileNodeNew holds a semicolon-separated list, and empty
                                    // parts are dropped; "a;;b" preselects "a" and "b".
                                    var selectedString = (itemRow.FileNodeNew ?? "").Split(';').Where(x => !string.IsNullOrEmpty(x)).ToArray();
                                    CheckComboBoxData src = new CheckComboBoxData();
                                    src.Items = sourceColumn;
                                    src.SelectItems = new ObservableCollection<string>(selectedString);
                                    // The combo box gets the grid's DataContext along with the
                                    // row, so it can reach the view model behind the table.
                                    gridTb.Children.Add(TableHelper.CreateMultiComboBox(itemRow, "FileNodeNew", curRow, curCol, src, itemRow.FileNodeNew, 0, null, gridTb.DataContext));
                                }
                                else
                                {
                                    gridTb.Children.Add(TableHelper.CreateTextBox(itemRow, colBinding[itemColumn.Name], curRow, curCol, curAddRow, tempBackround, 0.5, 0.5, columnRowSpan, 1, itemRow.IsCanEdit, null, Convert.ToDouble(itemColumn.Width.ToDecimal()), true, HorizontalAlignment.Left));
                                }

                            }
                            else if (itemRow.FieldCode == "" && curCol_Name != "Group")//相关章节不显示子栏目
                            {
                                // Rows with an empty FieldCode show a read-only text box in every
                                // column except Group. The Group column, and every column of rows
                                // that have a code, fall to the editable branch below.
                                if (columnRowSpan > 0)
                                {
                                    //如果rowSpan不为-1就进来执行，为-1直接不执行添加操作
                                    gridTb.Children.Add(TableHelper.CreateTextBox(itemRow, colBinding[itemColumn.Name], curRow, curCol, curAddRow, tempBackround, 0.5, 0.5, columnRowSpan, 1, false, null, Convert.ToDouble(itemColumn.Width.ToDecimal()), true, HorizontalAlignment.Center));
                                }

                            }
                            else
                            {
                                // Unlike the read-only branch, these text boxes are created with
                                // editing enabled.
                                if (columnRowSpan > 0)
                                {
                                    //如果rowSpan不为-1就进来执行，为-1直接不执行添加操作
                                    gridTb.Children.Add(TableHelper.CreateTextBox(itemRow, colBinding[itemColumn.Name], curRow, curCol, curAddRow, tempBackround, 0.5, 0.5, columnRowSpan, 1, true, null, Convert.ToDouble(itemColumn.Width.ToDecimal()), true, HorizontalAlignment.Center));
                                }
                            }
                        }
                        else
                        {
                            // Columns with any other validation type still get an empty block so
                            // the grid cell has a border.
                            gridTb.Children.Add(TableHelper.CreateTextBlock("", curRow, curCol, 0.5, 0.5, HorizontalAlignment.Center, 1, 1));
                        }
                        curCol++;
                    }
                }

                //新增操作按钮
                Border buttonBorder = new Border()
                {
                    BorderBrush = new SolidColorBrush(Colors.Gray),
                    BorderThickness = new Thickness(0, 0, 0.5, 0.5)
                };
                // Only rows with a non-empty FieldCode get insert/delete buttons. For other rows
                // the border is built but never added, so their button cell stays empty.
                if (itemRow.FieldCode != "")
                {
                    StackPanel sp = new StackPanel();
                    // Both buttons share this one editData, so either handler receives the same
                    // row through CurrentRowData.
                    RowEditData<TechReviewArticles> editData = new RowEditData<TechReviewArticles>()
                    {
                        CurrentRowData = itemRow,
                    };
                    // The handler is passed as a name string; 40 is the button width.
                    var addBtn = TableHelper.CreateButton("插入", 40, addProjectSpecialized, editData, HorizontalAlignment.Center);
                    addBtn.Margin = new Thickness(0, 0, 10, 0);
                    sp.Children.Add(addBtn);

                    // The delete button reuses the addBtn variable after the insert button has
                    // already been added to the panel.
                    addBtn = TableHelper.CreateButton("删除", 40, deleteProjectSpecialized, editData, HorizontalAlignment.Center);
                    sp.Children.Add(addBtn);
                    sp.Orientation = Orientation.Horizontal;
                    sp.HorizontalAlignment = HorizontalAlignment.Center;
                    sp.VerticalAlignment = VerticalAlignment.Center;

                    buttonBorder.Child = (sp);
                    Grid.SetRow(buttonBorder, curRow);
                    Grid.SetRowSpan(buttonBorder, 1);
                    Grid.SetColumn(buttonBorder, curCol);
                    Grid.SetColumnSpan(buttonBorder, 1);
                    gridTb.Children.Add(buttonBorder);
                }
                // curRow advances once per article, even when that row placed no cells.
                curRow++;
            }
            #endregion


            //全局的新增按钮
            TableHelper.InitColumns(1, 30, gridTb, GridUnitType.Auto);
            // The header insert button takes its tag from the first article's Group, with no
            // group when detailTable is empty. It sits at column TabColumns.Count + 1
            // of row 0.
            var addButtonBorder = TableHelper.CreateButton("插入", 0, curPrjTab.TabColumns.Count + 1, 1, 1, 60, addProjectSpecialized, "Group-" + detailTable.FirstOrDefault()?.Group, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground);
            // This button's tag is a string built from "Group-" and the group name, not a
            // RowEditData like the row buttons, so the shared handler gets a different argument
            // type from this button.
            gridTb.Children.Add(addButtonBorder);
            // EndInit closes the BeginInit batch, and UpdateLayout then runs a synchronous layout
            // pass so the new cells are sized right away.
            gridTb.EndInit();
            gridTb.UpdateLayout();
        }
    }
}
