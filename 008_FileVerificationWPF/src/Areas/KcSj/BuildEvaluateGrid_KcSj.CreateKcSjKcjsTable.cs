/*
 * Fills a WPF Grid with an editable table for a list of TechReviewArticles items, laid out by the
 * ProjectTable in prjInfo whose Id matches pId. The grid is cleared, then gets one column per
 * table column plus a trailing operations column, with header cells in row 0. Each item then takes
 * one grid row. In that row each column becomes a sequence number, text box, multi-select combo
 * box or blank cell, chosen by the column's validation type and its key in a lookup dictionary.
 * Each data row ends with add and delete buttons carrying the caller's command names, and all
 * building happens between BeginInit and EndInit on the grid.
 */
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
using FileVerification.WPF;


namespace FileVerification.WPF.Areas.KcSj
{
    public partial class BuildEvaluateGrid_KcSj:BuildEvaluateBuss
    {

        #region 构建科研实绩相关(科技奖励、专利、获奖论文)评估内容(科研实绩)

        /// <summary>
        /// 构建具体表格->构建评估内容(科研实绩)
        /// </summary>
        /// <param name="gridTb"></param>里面放到表格
        /// <param name="pId"></param>代码
        /// <param name="prjInfo"></param>项目信息
        /// <param name="addProjectSpecialized"></param>新增
        /// <param name="deleteProjectSpecialized"></param>删除
        /// <param name="routedEventHandler"></param>移除自定义控件
        /// <param name="detailTable"></param>数据行
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CreateKcSjKcjsTable(Grid gridTb, string pId, ProjectEditInfo prjInfo,
                             string addProjectSpecialized = null,
                             string deleteProjectSpecialized = null,
                             string AddChildProjectSpecialized = null,
                             string routedEventHandler = null, IList<TechReviewArticles> detailTable = null, bool hasFileNodeNew = true, bool isOther = false)
        {
            // Nothing is built and the grid is left untouched when either the rows or the target
            // grid is missing; an empty but non-null list still clears the grid and draws the
            // header.
            if (detailTable == null || gridTb == null)
            {
                return;
            }
            // BeginInit defers initialization while children and definitions are replaced, so
            // every later exit path has to call EndInit to balance it.
            gridTb.BeginInit();
            gridTb.Children.Clear();
            gridTb.RowDefinitions.Clear();
            gridTb.ColumnDefinitions.Clear();

            // If pId names no table in prjInfo, the method returns with the grid already cleared,
            // leaving it empty.
            ProjectTable proTable = prjInfo.AllProjectTableList.FirstOrDefault(p => p.Id == pId);
            if (proTable == null)
            {
                gridTb.EndInit();
                return;
            }

            // Despite the names, dataColumnCount is the grid row of the current data item (row 0
            // is the header) and currentRow is the grid column; both keep these roles for the rest
            // of the method.
            int currentRow = 1, dataColumnCount = 1;
            int rowCount = detailTable.Count;
            // Header row first, then rowCount more rows through the second call; dataColumnCount -
            // 1 is zero here, so three items request three data rows.
            TableHelper.InitRows(1, 60, gridTb);
            TableHelper.InitRows(dataColumnCount - 1 + rowCount, gridTb);

            // Later code picks a key by column position with dic.Keys.ToArray()[currentRow], so
            // the order of these Add calls has to match the order of proTable.TabColumns, and
            // dic[itemColumn.Name] expects each column name to be one of these keys.
            var dic = new Dictionary<string, string>();
            dic.Add(YhmKohcfDbb.hc7HQyUOi3QmQw7vg9.bTNNRpehe1(10410), YhmKohcfDbb.hc7HQyUOi3QmQw7vg9.bTNNRpehe1(9412));//序号
            dic.Add(YhmKohcfDbb.hc7HQyUOi3QmQw7vg9.bTNNRpehe1(9694), YhmKohcfDbb.hc7HQyUOi3QmQw7vg9.bTNNRpehe1(10464));//项目代码       进度  
            dic.Add(YhmKohcfDbb.hc7HQyUOi3QmQw7vg9.bTNNRpehe1(11854), YhmKohcfDbb.hc7HQyUOi3QmQw7vg9.bTNNRpehe1(10312));//项目摘要       项目摘要  
            dic.Add(YhmKohcfDbb.hc7HQyUOi3QmQw7vg9.bTNNRpehe1(11874), YhmKohcfDbb.hc7HQyUOi3QmQw7vg9.bTNNRpehe1(10340));//项目主要参加人  项目主要参加人  
            dic.Add(YhmKohcfDbb.hc7HQyUOi3QmQw7vg9.bTNNRpehe1(10400), YhmKohcfDbb.hc7HQyUOi3QmQw7vg9.bTNNRpehe1(9784));//申请时间    申请时间   
            dic.Add(YhmKohcfDbb.hc7HQyUOi3QmQw7vg9.bTNNRpehe1(9804), YhmKohcfDbb.hc7HQyUOi3QmQw7vg9.bTNNRpehe1(9706));//类型  类型
            dic.Add(YhmKohcfDbb.hc7HQyUOi3QmQw7vg9.bTNNRpehe1(11924), YhmKohcfDbb.hc7HQyUOi3QmQw7vg9.bTNNRpehe1(9434));//一域 一域
            dic.Add(YhmKohcfDbb.hc7HQyUOi3QmQw7vg9.bTNNRpehe1(11942), YhmKohcfDbb.hc7HQyUOi3QmQw7vg9.bTNNRpehe1(9464));//二域 二域
            // Only with hasFileNodeNew does the key list get its ninth entry, the one the
            // file-column branch below looks for.
            if (hasFileNodeNew)
            {
                dic.Add(YhmKohcfDbb.hc7HQyUOi3QmQw7vg9.bTNNRpehe1(10192), YhmKohcfDbb.hc7HQyUOi3QmQw7vg9.bTNNRpehe1(9554));//证明文件 证明文件
            }

            #region 构建科研实绩标题行

            // listColumnType holds the keys whose text boxes get a true boolean argument in the
            // final text-box branch below.
            var listColumnType = new List<string>()
            {
                YhmKohcfDbb.hc7HQyUOi3QmQw7vg9.bTNNRpehe1(9804),
                //一域    
                YhmKohcfDbb.hc7HQyUOi3QmQw7vg9.bTNNRpehe1(11924),
                //二域
                YhmKohcfDbb.hc7HQyUOi3QmQw7vg9.bTNNRpehe1(11942),
                //证明文件      证明文件
                YhmKohcfDbb.hc7HQyUOi3QmQw7vg9.bTNNRpehe1(10192)
            };
            ObservableCollection<string> firstDate = new ObservableCollection<string>() { };
            // Options for the file column come from the SelectList entry whose SelectField is
            // First_Bz, with an empty string inserted at position 0 unless one is already present.
            // Without that entry firstDate stays empty and the file column falls back to a text
            // box.
            var valueItem = prjInfo.SelectList.Where(q => q.SelectField == "First_Bz").FirstOrDefault();
            if (valueItem != null)
            {
                foreach (var item in valueItem.OptionList)
                {
                    firstDate.Add(item.Value);
                }
                if (!firstDate.Contains(""))
                {
                    firstDate.Insert(0, "");
                }
            }
            foreach (ProjectSpecializedInfo itemColumn in proTable.TabColumns)
            {
                if (string.IsNullOrEmpty(itemColumn.Width))
                {
                    TableHelper.InitColumns(1, 50, gridTb, GridUnitType.Auto);
                }
                else
                {
                    TableHelper.InitColumns(1, Convert.ToDouble(itemColumn.Width)+15, gridTb, GridUnitType.Pixel);
                }
                // Header cell in row 0 at column currentRow - 1, so currentRow ends at
                // TabColumns.Count + 1 and the operations header lands in column TabColumns.Count.
                gridTb.Children.Add(TableHelper.CreateTextBlock(itemColumn.Name, 0, currentRow - 1, 1, 1, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground));
                currentRow++;
            }
            TableHelper.InitColumns(1, 100, gridTb, GridUnitType.Pixel);
            Border border = TableHelper.CreateTextBlock("操作", 0, currentRow - 1, 1, 1, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground);
            gridTb.Children.Add(border);
            #endregion

            #region 构建业绩材料列表从第二行开始


            // 每一行的数据  
            int xuHao = 1;
            foreach (var itemRow in detailTable)
            {
                currentRow = 0;
                int xh = 0;
                string str = string.Empty;
                //判断是否是合作单位
                int flag = 1;
                int gzcRank = 1;
                // This test holds on every pass because dataColumnCount runs from 1 to
                // detailTable.Count, so gzcRank and flag are recomputed from the whole list for
                // each row and come out the same each time.
                if (dataColumnCount <= detailTable.Count)
                {
                    // gzcRank is -1 when any item has GZCRank 合作单位; otherwise every item counts,
                    // giving Count + 1, e.g. 4 for three items. flag is set the same way from
                    // IsFirstName equal to 是.
                    if (detailTable.Any(q => q.GZCRank == "合作单位"))
                    {
                        gzcRank = -1;
                    }
                    else
                    {
                        gzcRank = detailTable.Count(q => q.GZCRank != "合作单位") + 1;
                    }

                    if (detailTable.Any(q => q.IsFirstName == "是"))
                    {
                        flag = -1;
                    }
                    else
                    {
                        flag = detailTable.Count(q => q.IsFirstName != "是") + 1;
                    }
                }

                // 每一行的数据循环一级级数据 
                foreach (ProjectSpecializedInfo itemColumn in proTable.TabColumns)
                {
                    ValidateInfo validate = prjInfo.ValidateList.FirstOrDefault(q => q.Code == itemColumn.Id);
                    //序号特殊处理
                    if (itemColumn.Identity)
                    {
                        // flag is passed as the sequence cell's row span; when it is -1 no
                        // sequence cell is added and xuHao does not advance, so the sequence
                        // column stays empty in every row.
                        if (flag > 0)
                        {
                            gridTb.Children.Add(TableHelper.CreateTextBlock(xuHao.ToString(), dataColumnCount, currentRow, 0.5, 0.5, HorizontalAlignment.Center, flag, 1));
                            xuHao++;
                        }
                    }
                    else
                    {
                        // validate is found by the column's Id. Only columns whose ValidateInfo
                        // type is empty or the bTNNRpehe1(1958) value get an input control; any
                        // other type gets the blank cell at the end.
                        if (string.IsNullOrEmpty(validate.Type) || validate.Type == YhmKohcfDbb.hc7HQyUOi3QmQw7vg9.bTNNRpehe1(1958))
                        {
                            // rwc is the row span handed to the cell builder: gzcRank for the
                            // bTNNRpehe1(10410) column, flag for the bTNNRpehe1(9694) column, and
                            // 1 for every other column. A non-positive rwc suppresses the text
                            // boxes in the branches after the file column.
                            int rwc = flag;
                            if (dic.Keys.ToArray()[currentRow] == YhmKohcfDbb.hc7HQyUOi3QmQw7vg9.bTNNRpehe1(10410))
                            {
                                rwc = gzcRank;
                            }
                            else if (dic.Keys.ToArray()[currentRow] != YhmKohcfDbb.hc7HQyUOi3QmQw7vg9.bTNNRpehe1(9694))
                            {
                                rwc = 1;
                            }
                            //证明文件
                            if (dic.Keys.ToArray()[currentRow] == YhmKohcfDbb.hc7HQyUOi3QmQw7vg9.bTNNRpehe1(10192))
                            {
                                if (firstDate.Count > 0)
                                {

                                    // Selected items come from FileNodeNew split on ';' with empty
                                    // parts dropped, e.g. "a;;b" gives a and b; a null FileNodeNew
                                    // yields no selection.
                                    var list = (itemRow.FileNodeNew ?? "").Split(';').Where(q =>!String.IsNullOrEmpty(q)).ToArray();
                                    CheckComboBoxData data = new CheckComboBoxData() { Items = firstDate, SelectItems = new ObservableCollection<string>(list) };
                                    gridTb.Children.Add(TableHelper.CreateMultiComboBox(itemRow, YhmKohcfDbb.hc7HQyUOi3QmQw7vg9.bTNNRpehe1(9554), dataColumnCount, currentRow, data, itemRow.FileNodeNew, 0, null, gridTb.DataContext, true, true, true));
                                }
                                else
                                {
                                    // With no First_Bz options the file column is a left-aligned
                                    // text box; rwc is 1 here because this key is not the
                                    // bTNNRpehe1(9694) one.
                                    gridTb.Children.Add(TableHelper.CreateTextBox(itemRow, dic[itemColumn.Name], dataColumnCount, currentRow, xh, str, 0.5, 0.5, rwc, 1, false, null, Convert.ToDouble(itemColumn.Width.ToDecimal()), true, HorizontalAlignment.Left));
                                }
                            }
                            else if (dic.Keys.ToArray()[currentRow] != YhmKohcfDbb.hc7HQyUOi3QmQw7vg9.bTNNRpehe1(9804) && dic.Keys.ToArray()[currentRow] != YhmKohcfDbb.hc7HQyUOi3QmQw7vg9.bTNNRpehe1(11924) && dic.Keys.ToArray()[currentRow] != YhmKohcfDbb.hc7HQyUOi3QmQw7vg9.bTNNRpehe1(11942))
                            {
                                if (rwc > 0)
                                {
                                    // For the remaining plain columns the boolean argument is true
                                    // for the bTNNRpehe1(10400) column, and, when isOther is set,
                                    // for every column except bTNNRpehe1(10410).
                                    gridTb.Children.Add(TableHelper.CreateTextBox(itemRow, dic[itemColumn.Name], dataColumnCount, currentRow, xh, str, 0.5, 0.5, rwc, 1, (isOther && dic.Keys.ToArray()[currentRow] != YhmKohcfDbb.hc7HQyUOi3QmQw7vg9.bTNNRpehe1(10410)) || dic.Keys.ToArray()[currentRow] == YhmKohcfDbb.hc7HQyUOi3QmQw7vg9.bTNNRpehe1(10400), null, Convert.ToDouble(itemColumn.Width.ToDecimal()), true, HorizontalAlignment.Center));
                                }
                            }
                            else
                            {
                                // Reached for the bTNNRpehe1(9804), bTNNRpehe1(11924) and
                                // bTNNRpehe1(11942) keys; all three are in listColumnType, so the
                                // last call passes true, and only the bTNNRpehe1(9804) column is
                                // left-aligned.
                                if (dic.Keys.ToArray()[currentRow] == YhmKohcfDbb.hc7HQyUOi3QmQw7vg9.bTNNRpehe1(10400))
                                {
                                    if (rwc > 0)
                                    {
                                        gridTb.Children.Add(TableHelper.CreateTextBox(itemRow, dic[itemColumn.Name], dataColumnCount, currentRow, xh, str, 0.5, 0.5, rwc, 1, true, null, Convert.ToDouble(itemColumn.Width.ToDecimal()), true, HorizontalAlignment.Center));
                                    }
                                }
                                else if (rwc > 0)
                                {
                                    gridTb.Children.Add(TableHelper.CreateTextBox(itemRow, dic[itemColumn.Name], dataColumnCount, currentRow, xh, str, 0.5, 0.5, rwc, 1, (isOther && dic.Keys.ToArray()[currentRow] != YhmKohcfDbb.hc7HQyUOi3QmQw7vg9.bTNNRpehe1(10410)) || listColumnType.Contains(dic.Keys.ToArray()[currentRow]), null, Convert.ToDouble(itemColumn.Width.ToDecimal()), true, dic.Keys.ToArray()[currentRow] == YhmKohcfDbb.hc7HQyUOi3QmQw7vg9.bTNNRpehe1(9804) ? HorizontalAlignment.Left : HorizontalAlignment.Center));
                                }
                            }
                        }
                        else
                        {
                            // A column with any other validation type gets an empty text block
                            // spanning one cell.
                            gridTb.Children.Add(TableHelper.CreateTextBlock("", dataColumnCount, currentRow, 0.5, 0.5, HorizontalAlignment.Center, 1, 1, null));
                        }
                    }
                    // Moves to the next grid column; after the loop currentRow equals
                    // TabColumns.Count, the operations column.
                    currentRow++;
                }


                //添加操作按钮
                {
                    Dictionary<string, string> attachParam = new Dictionary<string, string>();
                    attachParam.Add(YhmKohcfDbb.hc7HQyUOi3QmQw7vg9.bTNNRpehe1(9580), proTable.Id);
                    // The operations cell draws gray lines on its right and bottom edges only.
                    Border childBorder = new Border()
                    {
                        BorderBrush = new SolidColorBrush(Colors.Gray),
                        BorderThickness = new Thickness(0, 0, 0.5, 0.5),
                    };

                    StackPanel sp = new StackPanel();
                    // Both buttons are created with the same RowEditData holding this row's item,
                    // together with the add or delete command name from the caller.
                    var rowEditData = new RowEditData<TechReviewArticles>();
                    rowEditData.CurrentRowData = itemRow;
                    var btnA = TableHelper.CreateButton(YhmKohcfDbb.hc7HQyUOi3QmQw7vg9.bTNNRpehe1(9670), 40, addProjectSpecialized, rowEditData, HorizontalAlignment.Center);//添加行按钮
                    btnA.Margin = new Thickness(0, 0, 10, 0);
                    sp.Children.Add(btnA);
                    var btnD = TableHelper.CreateButton(YhmKohcfDbb.hc7HQyUOi3QmQw7vg9.bTNNRpehe1(9608), 40, deleteProjectSpecialized, rowEditData, HorizontalAlignment.Center);//删除行按钮
                    sp.Children.Add(btnD);
                    sp.Orientation = Orientation.Horizontal;
                    sp.HorizontalAlignment = HorizontalAlignment.Center;
                    sp.VerticalAlignment = VerticalAlignment.Center;
                    childBorder.Child = sp;
                    // Placed in this item's grid row, in the column just after the last table
                    // column.
                    Grid.SetRow(childBorder, dataColumnCount);
                    Grid.SetRowSpan(childBorder, 1);
                    Grid.SetColumn(childBorder, currentRow);
                    Grid.SetColumnSpan(childBorder, 1);
                    gridTb.Children.Add(childBorder);
                }
                // The next item goes to the next grid row.
                dataColumnCount++;
            }
            // When the first item's Group matches either of two values, an extra add button goes
            // in row 0 at column TabColumns.Count, the cell holding the 操作 header, with
            // bTNNRpehe1(11894) joined to that Group as its parameter. An empty list skips this.
            if (detailTable.Count > 0 && (detailTable[0].Group == YhmKohcfDbb.hc7HQyUOi3QmQw7vg9.bTNNRpehe1(11706) || detailTable[0].Group == YhmKohcfDbb.hc7HQyUOi3QmQw7vg9.bTNNRpehe1(11848)))
            {
                Border childBorderadd = TableHelper.CreateButton(YhmKohcfDbb.hc7HQyUOi3QmQw7vg9.bTNNRpehe1(9670), 0, proTable.TabColumns.Count, 1, 1, 60, addProjectSpecialized, YhmKohcfDbb.hc7HQyUOi3QmQw7vg9.bTNNRpehe1(11894)+detailTable[0].Group, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground);//添加行按钮
                gridTb.Children.Add(childBorderadd);
            }
            // EndInit balances the BeginInit above; UpdateLayout then runs measure and arrange at
            // once so the new cells are sized before the method returns.
            gridTb.EndInit();
            gridTb.UpdateLayout();
            #endregion
        }
        #endregion
    }
}
