/*
 * Rebuilds a WPF Grid from scratch as an editable table of TechReviewArticles items: one header
 * row built from the columns of the GKSJ_DETAIL_TABLE project table, then one grid row per item.
 * The header loop runs first, and its column order fixes the indexes the data loop reuses, since
 * each data cell picks its binding key by position in a fixed list of field names. Each data cell
 * is a serial number, a text box bound to the item, or an empty placeholder, chosen by the
 * column's Identity flag and its matching ValidateInfo type. Row buttons carry the caller-supplied
 * command strings together with the row wrapped in a RowEditData, so adding and deleting are
 * handled outside this method.
 */
using FileVerification.WPFBase.Core;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using TXTextControl;
using FileVerification.CustomTemplate;
using FileVerification.Common;
using FileVerification.WPFBase;
using System.Windows.Media;
using Caliburn.Micro;
using FileVerification.WPF.ViewModel;
using System.Data;
using System.Collections;
using System.Drawing;
using FileVerification.EnvironmentUtil;
using FileVerification.Model;
using PageSize = System.Drawing.Size;
using HorizontalAlignment = System.Windows.HorizontalAlignment;
using VerticalAlignment = System.Windows.VerticalAlignment;

namespace FileVerification.WPF.Areas.Sj
{
    public partial class BuildEvaluateGrid_Sj : BuildEvaluateBuss
    {
        /// <summary>
        /// 生成卡片1(技术审查情况 专家意见汇总) 这列新建则加行，删除则减行，更改不增减行
        /// </summary>
        public void CreateSjZbSDetailTable_NewVersion(Grid gridTb, XElement detailEvaElement, ProjectEditInfo prjInfo, string addProjectSpecialized = null,
            string deleteProjectSpecialized = null, string AddChildProjectSpecialized = null,string routedEventHandler = null, IList<TechReviewArticles> detailTable = null, string group = null)
        {
            // Without items or a target grid nothing is touched, and this return comes before
            // BeginInit, so no EndInit is owed.
            if (detailTable == null || gridTb == null)
            {
                return;
            }

            // Children, rows and columns are all cleared, so each call redraws the whole table;
            // BeginInit marks the grid as being initialised until the matching EndInit, either at
            // the end of the method or at the early return below.
            gridTb.BeginInit();
            gridTb.Children.Clear();
            gridTb.RowDefinitions.Clear();
            gridTb.ColumnDefinitions.Clear();

            // The column layout comes from the project table with this id; without it the grid
            // stays empty, and EndInit is still called to close the BeginInit above.
            ProjectTable tabNode = prjInfo.AllProjectTableList.FirstOrDefault(item => item.Id == "GKSJ_DETAIL_TABLE");   //个人审查情况
            if (tabNode == null)
            {
                gridTb.EndInit();
                return;
            }
            // paraRow counts header columns starting from 1, so each header is placed in column
            // paraRow - 1 before the increment; detailCount is the grid row of the current item,
            // starting below the header at row 0.
            int paraRow = 1;   //列标题行
            int detailCount = 1;   //"序号"
            int countDetailRow = detailTable.Count;   //个人卡片行数

            WPFBase.Core.TableHelper.InitRows(1, 60, gridTb);//列标题行
            // detailCount - 1 is 0 here, so this adds exactly one grid row per item, e.g. three
            // items give rows 1 to 3 under the header row.
            WPFBase.Core.TableHelper.InitRows((detailCount - 1) + countDetailRow, gridTb);

            //绑定带有issue字段隐藏的列，绑定数据集中名与id对应columnname
            var issueColumnDataBindingDic = new Dictionary<string, string>();
            // Keys and values are the same names. The data loop reads a key both by column
            // position (Keys.ToArray()[paraRow]) and by the column's Name, so the table's columns
            // must be named and ordered as these keys are added. A column Name that is not a key
            // makes the indexer throw KeyNotFoundException.
            issueColumnDataBindingDic.Add("ID", "ID");               //编号
            issueColumnDataBindingDic.Add("REVTABLE", "REVTABLE");           //表
            issueColumnDataBindingDic.Add("REVCOLUMN", "REVCOLUMN");            //列号
            issueColumnDataBindingDic.Add("REVROW", "REVROW");             //行号
            issueColumnDataBindingDic.Add("FJ", "FJ");             //附件
            issueColumnDataBindingDic.Add("REVPRCONTENT", "REVPRCONTENT");             //审查内容
            issueColumnDataBindingDic.Add("ARTICLECODE", "ARTICLECODE");             //条文代码
            issueColumnDataBindingDic.Add("REVADVICE", "REVADVICE");             //审查意见

            ObservableCollection<string> seachData = new ObservableCollection<string>();

            var findClause = prjInfo.SelectList.Where(item => item.Id == "GKSJ_CLAUSE").FirstOrDefault();
            if (findClause != null)
            {
                foreach (var op in findClause.OptionList)
                {
                    seachData.Add(op.Value);
                }
                // A blank choice is put first only when the option values do not already contain
                // one, so it never appears twice.
                if (!seachData.Contains(""))
                {
                    seachData.Insert(0, "");
                }
            }

            //生成列标题
            foreach (var item in tabNode.TabColumns)
            {
                //宽度约束
                if (string.IsNullOrEmpty(item.Width))
                {
                    WPFBase.Core.TableHelper.InitColumns(1, 50, gridTb, GridUnitType.Auto);
                }
                else
                {
                    WPFBase.Core.TableHelper.InitColumns(1, Convert.ToDouble(item.Width) + 15, gridTb, GridUnitType.Pixel);
                }

                //列标题
                gridTb.Children.Add(WPFBase.Core.TableHelper.CreateTextBlock(item.Name, 0, paraRow - 1, 1, 1, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground));
                paraRow++;
            }

            //最后一列"操作"
            WPFBase.Core.TableHelper.InitColumns(1, 100, gridTb, GridUnitType.Pixel);
            // After the loop paraRow equals TabColumns.Count + 1, so this blank "操作" header lands
            // in column TabColumns.Count, right after the last table column.
            Border bd = WPFBase.Core.TableHelper.CreateTextBlock("", 0, paraRow - 1, 1, 1, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground);
            gridTb.Children.Add(bd);

            int index = 1;  //序号
            int tmpIndex = -1;
            //生成表格数据行
            foreach (TechReviewArticles itemRow in detailTable)
            {
                tmpIndex++;
                paraRow = 0;
                int nNum = 0;
                string val = string.Empty;
          
            
                // hide is worked out from the whole detailTable, not from itemRow, so every row
                // gets the same value, and the outer test always holds because detailCount runs
                // from 1 to detailTable.Count. If any item has IsSelect true, hide is -1 and no
                // row gets a serial number; otherwise it is the number of unselected items plus
                // one, e.g. 3 items give 4.
                int hide = 1;
                //行头主体--序号 
                if (detailCount <= detailTable.Count)
                {
                    //判断t这一行是否需要隐藏--所有复选框为false
                    bool istru = detailTable.Any(c => c.IsSelect == true);
                    if (istru)
                    {
                        hide = -1;//行号不生成
                    }
                    else
                    {
                        hide = detailTable.Count(m => m.IsSelect == false) + 1;
                    }
                }

                foreach (var itemColumn in tabNode.TabColumns)
                {
                    // isHide is read only outside the Identity branch, so every non-identity
                    // column needs a ValidateInfo with the same Name; if FirstOrDefault finds
                    // none, reading isHide.Type throws NullReferenceException.
                    ValidateInfo isHide = prjInfo.ValidateList.FirstOrDefault(c => c.Name == itemColumn.Name);
                    if (itemColumn.Identity)
                    {//显示在UI中的序号

                        if (hide > 0)
                        {
                            // hide is passed where the header cells pass 1, and index advances
                            // only when a number is drawn, so numbering runs 1, 2, 3 across the
                            // rows that get one.
                            var itemTextBlock = WPFBase.Core.TableHelper.CreateTextBlock(index.ToString(), detailCount, paraRow, 0.5, 0.5, HorizontalAlignment.Center, hide, 1);
                            gridTb.Children.Add(itemTextBlock);
                            index++;
                        }
                    }
                    else if (string.IsNullOrEmpty(isHide.Type) || isHide.Type == "text")//是否需要隐藏
                    {
                        //添加实际grid行数，如果有隐藏行的话，添加实际所占行数大小，是合并单元格占位的元素
                        int DataRowNumber = hide;
                        // The key is chosen by the column's position in the row, counting from 0
                        // with the Identity column included, so the n-th column uses the n-th key
                        // added above.
                        string itemColumnName = issueColumnDataBindingDic.Keys.ToArray()[paraRow];
                        if (itemColumnName == "ID" || itemColumnName == "REVTABLE" || itemColumnName == "REVCOLUMN" || itemColumnName == "REVROW")
                        {
                            // Both branches set 1, so every data cell here spans one grid row
                            // whatever hide holds, and the DataRowNumber > 0 checks below always
                            // pass.
                            DataRowNumber = 1;
                        }
                        else
                        {
                            DataRowNumber = 1;
                        }
                        if (itemColumnName == "QUESTIONLEVEL")
                        {
                            if (seachData.Count > 0)
                            {
                                string[] original = (itemRow.FileNodeNew ?? "").Split(';').Where(q => !string.IsNullOrEmpty(q)).ToArray();

                                CheckComboBoxData cbdata = new CheckComboBoxData();
                                cbdata.Items = seachData;
                                cbdata.SelectItems = new ObservableCollection<string>(original);

                                gridTb.Children.Add(WPFBase.Core.TableHelper.CreateMultiComboBox(itemRow, "QUESTIONLEVEL", detailCount, paraRow, cbdata, itemRow.FileNodeNew, 0, null, gridTb.DataContext, true, true, true));
                            }
                            else
                            {
                                gridTb.Children.Add(WPFBase.Core.TableHelper.CreateTextBox(itemRow, issueColumnDataBindingDic[itemColumn.Name],
                                detailCount, paraRow, nNum, val, 0.5, 0.5, DataRowNumber, 1, itemRow.IsCanEdit, null, Convert.ToDouble(itemColumn.Width.ToDecimal()), true, System.Windows.HorizontalAlignment.Left));
                            }

                        }
                        else if (itemColumnName == "ID")
                        {
                            if (DataRowNumber > 0)
                            {
                                gridTb.Children.Add(WPFBase.Core.TableHelper.CreateTextBox(itemRow, issueColumnDataBindingDic[itemColumn.Name],
                                detailCount, paraRow, nNum, val, 0.5, 0.5, DataRowNumber, 1, true, null, Convert.ToDouble(itemColumn.Width.ToDecimal()), true, HorizontalAlignment.Center));
                            }
                        }
                        else if (itemColumnName == "REVTABLE" || itemColumnName == "REVCOLUMN" || itemColumnName == "REVROW")
                        {
                            // The two calls differ only in the boolean passed after the span
                            // arguments: false for GK_EMPHASIS rows, true for all other rows.
                            if (DataRowNumber > 0 && itemRow.FieldCode=="GK_EMPHASIS")
                            {
                                gridTb.Children.Add(WPFBase.Core.TableHelper.CreateTextBox(itemRow, issueColumnDataBindingDic[itemColumn.Name],
                                detailCount, paraRow, nNum, val, 0.5, 0.5, DataRowNumber, 1, false, null, Convert.ToDouble(itemColumn.Width.ToDecimal()), true, HorizontalAlignment.Center));
                            }
                            else
                            {
                                gridTb.Children.Add(WPFBase.Core.TableHelper.CreateTextBox(itemRow, issueColumnDataBindingDic[itemColumn.Name],
                                detailCount, paraRow, nNum, val, 0.5, 0.5, DataRowNumber, 1, true, null, Convert.ToDouble(itemColumn.Width.ToDecimal()), true, HorizontalAlignment.Center));
                            }
                        }
                        else if (itemColumnName == "FJ")
                        {
                            if (DataRowNumber > 0)
                            {
                                gridTb.Children.Add(WPFBase.Core.TableHelper.CreateTextBox(itemRow, issueColumnDataBindingDic[itemColumn.Name],
                                detailCount, paraRow, nNum, val, 0.5, 0.5, DataRowNumber, 1, true, null, Convert.ToDouble(itemColumn.Width.ToDecimal()), true, HorizontalAlignment.Center));
                            }
                        }
                        else
                        {
                            if (DataRowNumber > 0)
                            {
                                // REVPRCONTENT text is left-aligned; every other column reaching
                                // this branch is centred.
                                gridTb.Children.Add(WPFBase.Core.TableHelper.CreateTextBox(itemRow, issueColumnDataBindingDic[itemColumn.Name],
                                detailCount, paraRow, nNum, val, 0.5, 0.5, DataRowNumber, 1, true, null, Convert.ToDouble(itemColumn.Width.ToDecimal()),true,itemColumnName == "REVPRCONTENT" ? HorizontalAlignment.Left : HorizontalAlignment.Center));
                            }
                        }

                    }
                    else
                    {
                        // Columns whose ValidateInfo type is anything other than empty or "text"
                        // get an empty text block, so their grid slot is still filled.
                        gridTb.Children.Add(WPFBase.Core.TableHelper.CreateTextBlock("", detailCount, paraRow, 0.5, 0.5, HorizontalAlignment.Center, 1, 1));
                    }

                    // paraRow advances for every column, drawn or not, so it stays equal to the
                    // grid column index and ends at TabColumns.Count, the "操作" column.
                    paraRow++;
                }

                Dictionary<string, string> tagData = new Dictionary<string, string>();
                tagData.Add(TableHelper.AttachedPropertyKeyCheckGroup, tabNode.Id);
                Border bor = new Border() { BorderBrush = new SolidColorBrush(Colors.Gray), BorderThickness = new Thickness(0, 0, 0.5, 0.5) };
                // GK_EMPHASIS rows get no 新建/删除 buttons; for other rows both buttons share one
                // RowEditData holding the current item and carry the caller's add and delete
                // command strings.
                if (itemRow.FieldCode != "GK_EMPHASIS")
                {
                    StackPanel stack = new StackPanel();
                    //新增专家技术审查情况，传入实例化对象
                    var RowEditData = new RowEditData<TechReviewArticles>();
                    RowEditData.CurrentRowData = itemRow;
                    Button button = WPFBase.Core.TableHelper.CreateButton("新建", 40, addProjectSpecialized, RowEditData);
                    button.Margin = new Thickness(0, 0, 10, 0);
                    stack.Children.Add(button);
                    button = WPFBase.Core.TableHelper.CreateButton("删除", 40, deleteProjectSpecialized, RowEditData);
                    stack.Children.Add(button);
                    stack.Orientation = Orientation.Horizontal;
                    stack.HorizontalAlignment = HorizontalAlignment.Center;
                    stack.VerticalAlignment = VerticalAlignment.Center;

                    bor.Child = stack;
                    // The button panel goes in the item's row and in column paraRow, which after
                    // the column loop is the "操作" column.
                    Grid.SetRow(bor, detailCount);
                    Grid.SetRowSpan(bor, 1);
                    Grid.SetColumn(bor, paraRow);
                    Grid.SetColumnSpan(bor, 1);
                    gridTb.Children.Add(bor);
                }
                // The move to the next grid row happens once per item, after all of its cells are
                // placed.
                detailCount++;
            }

            //最后一行加 新增
            WPFBase.Core.TableHelper.InitColumns(1, 30, gridTb, GridUnitType.Auto);
            // The header button goes in column TabColumns.Count + 1, the extra column added just
            // above. It comes after the "操作" column at TabColumns.Count. The command tag is
            // "Add-" followed by group, the key DetailEvaluateViewModel_Sj.AddRow reads.
            Border bor2 = WPFBase.Core.TableHelper.CreateButton("新建", 0, tabNode.TabColumns.Count + 1, 1, 1, 60, addProjectSpecialized
                   , "Add-" + group, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground);
            gridTb.Children.Add(bor2);

            // EndInit closes the BeginInit above, and UpdateLayout forces a layout pass at once,
            // so the new children are measured and arranged before the method returns.
            gridTb.EndInit();
            gridTb.UpdateLayout();
        }
    }
}
