/*
 * Builds a WPF Grid as an editable detail table for a list of TechReviewArticles rows, using the
 * column layout of the ProjectTable whose Group matches the given group. Both methods take the
 * same path: clear the grid inside BeginInit/EndInit, add a header row from the table's columns,
 * then add one grid row per item. Each item row gets a numbered identity cell, a text box or
 * multi-select combo box per column, and an add/delete button pair; a header add button in an
 * extra column comes last. Cell kinds depend on each column's validation type and on a fixed name
 * map whose key order is matched against column positions. The two methods differ in when the
 * action column is created, in cell spans and in which cells are editable.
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

namespace FileVerification.WPF.Areas.Sj
{
    public partial class BuildEvaluateGrid_Sj : BuildEvaluateBuss
    {

        /// <summary>
        /// Rebuilds gridTb from scratch for detailTable, discarding earlier children, rows and
        /// columns, so it can be rerun after items change. The handler strings
        /// addProjectSpecialized and deleteProjectSpecialized go to TableHelper.CreateButton for
        /// the row buttons and the header button.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CreateSjZbDetailTable(Grid gridTb, System.Xml.Linq.XElement detailEvaElement, ProjectEditInfo prjInfo, string addProjectSpecialized = null, string deleteProjectSpecialized = null, string AddChildProjectSpecialized = null, string routedEventHandler = null, IList<TechReviewArticles> detailTable = null, string group = null)
        {
            // Returning before BeginInit leaves the grid untouched; an empty but non-null list
            // still continues and yields only the header row and header button.
            if (detailTable == null || gridTb == null)
            {
                return;
            }
            // BeginInit defers layout while many children are added, so every return after this
            // point must call EndInit, which is why the early exit below does.
            gridTb.BeginInit();
            gridTb.Children.Clear();
            gridTb.RowDefinitions.Clear();
            gridTb.ColumnDefinitions.Clear();

            // A null group matches the first table whose Group is also null.
            ProjectTable tbMain = prjInfo.AllProjectTableList.FirstOrDefault(x => x.Group == group);//这里获取主表数据
            if (tbMain == null)
            {
                // Keeps BeginInit/EndInit balanced even though the grid is left empty.
                gridTb.EndInit();
                return;
            }
            // iColCount starts at 1 because header cells use iColCount - 1; iRowCount starts at 1
            // because grid row 0 is the header.
            int iColCount = 1;
            int iRowCount = 1;
            int iRowData = detailTable.Count; //数据行
            // One header row using the 30 passed in, then one row per item: with 3 items,
            // iRowCount - 1 + iRowData adds 3 rows, giving 4 in total.
            TableHelper.InitRows(1, 30, gridTb);
            TableHelper.InitRows(iRowCount - 1 + iRowData, gridTb);
            // The values are the member strings handed to CreateTextBox for a column looked up by
            // name; the keys are also read by position in the row loop, so their order must match
            // tbMain.TabColumns, and a column name missing here throws KeyNotFoundException at
            // those lookups.
            Dictionary<string, string> dicVMember = new Dictionary<string, string>();
            dicVMember.Add(uYEu271dlGSe4kvsVj.yUp3eKFR4ukptlrqS2.vB1ni2UUj9(10410), uYEu271dlGSe4kvsVj.yUp3eKFR4ukptlrqS2.vB1ni2UUj9(9412));
            dicVMember.Add(uYEu271dlGSe4kvsVj.yUp3eKFR4ukptlrqS2.vB1ni2UUj9(10400), uYEu271dlGSe4kvsVj.yUp3eKFR4ukptlrqS2.vB1ni2UUj9(9784));
            dicVMember.Add(uYEu271dlGSe4kvsVj.yUp3eKFR4ukptlrqS2.vB1ni2UUj9(9694), uYEu271dlGSe4kvsVj.yUp3eKFR4ukptlrqS2.vB1ni2UUj9(10464));
            dicVMember.Add(uYEu271dlGSe4kvsVj.yUp3eKFR4ukptlrqS2.vB1ni2UUj9(11854), uYEu271dlGSe4kvsVj.yUp3eKFR4ukptlrqS2.vB1ni2UUj9(10312));
            dicVMember.Add(uYEu271dlGSe4kvsVj.yUp3eKFR4ukptlrqS2.vB1ni2UUj9(11874), uYEu271dlGSe4kvsVj.yUp3eKFR4ukptlrqS2.vB1ni2UUj9(10340));



            //列表标题 //
            ObservableCollection<string> listTitle = new ObservableCollection<string>();
            // Options of the select entry with Id Consts.Select_Title become the combo choices; if
            // the entry is absent listTitle stays empty and that column falls back to a text box.
            SelectInfo node = prjInfo.SelectList.Where(x => x.Id == Consts.Select_Title).FirstOrDefault();//这一步获取是选择值
            if (node != null)
            {
                foreach (var item in node.OptionList)
                {
                    listTitle.Add(item.Value);
                }
                // A blank choice is put first only when missing, so it is never duplicated.
                if (!listTitle.Contains(""))
                {
                    listTitle.Insert(0, "");
                }
            }

            //创建表头 //
            foreach (ProjectSpecializedInfo tabCol in tbMain.TabColumns)//得到columns节点
            {
                if (string.IsNullOrEmpty(tabCol.Width))
                {
                    TableHelper.InitColumns(1, 50, gridTb, GridUnitType.Auto);
                }
                else//第一个是列数配制，第二个列宽
                {
                    TableHelper.InitColumns(1, Convert.ToDouble(tabCol.Width) + 15, gridTb, GridUnitType.Pixel);
                }
                // With iColCount starting at 1, the first configured column's header lands in grid
                // column 0.
                gridTb.Children.Add(TableHelper.CreateTextBlock(tabCol.Name, 0, iColCount - 1, 1, 1, 
                    System.Windows.HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground));
                iColCount++;

            }
            // The 100-pixel column holds each row's add/delete buttons and gets a blank header;
            // here it is created only when at least one row is editable, and it sits right after
            // the configured columns.
            if (detailTable != null && detailTable.Any(x=> x.IsCanEdit))
            {
                TableHelper.InitColumns(1, 100, gridTb, GridUnitType.Pixel);
                var tt = TableHelper.CreateTextBlock("", 0, iColCount - 1, 1, 1, 
                    System.Windows.HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground);
                gridTb.Children.Add(tt);
            }
            // Numbers identity cells from 1 and advances only when such a cell is drawn.
            int index = 1;
            //列数据行 //
            foreach (var itemRow in detailTable)
            {
                // From here iColCount is the zero-based grid column of each cell in this row.
                iColCount = 0;
                // hingt and forVaule reach every CreateTextBox call unchanged, as 0 and an empty
                // string.
                int hingt = 0;
                string forVaule = string.Empty;


                // colspn is derived from the whole detailTable, not from itemRow, so it is the
                // same on every row; iRowCount runs from 1 to detailTable.Count, so the check
                // below holds on each pass.
                int colspn = 1;
                if (iRowCount <= detailTable.Count)
                {
                    if (!detailTable.Any(x=> x.FileNodeNew != ""))
                    {
                        detailTable.Count(x => x.FileName != "");
                    }
                    // Any item whose FileNodeNew is exactly "" sets colspn to -1, which suppresses
                    // the identity cell and the first-key cell on every row; a null FileNodeNew
                    // counts as non-empty. Otherwise colspn is the non-empty count plus one, e.g.
                    // 3 filled items give 4.
                    if (detailTable.Any(x => x.FileNodeNew == ""))
                    {
                        colspn = -1;
                    }
                    else
                    {
                        colspn = detailTable.Count(x => x.FileNodeNew != "") + 1;
                    }
                }
                foreach (var itemColumn in tbMain.TabColumns)
                {
                    // Null when no validation entry has this column's Validate id; the ?. below
                    // then treats it like an empty type.
                    ValidateInfo verValidate = prjInfo.ValidateList.FirstOrDefault(x => x.Id == itemColumn.Validate);
                    // Identity columns show the running index rather than row data and receive
                    // colspn as a span argument.
                    if (itemColumn.Identity) //id为从1开始递增的数值
                    {
                        if (colspn > 0)
                        {

                            gridTb.Children.Add(TableHelper.CreateTextBlock(index.ToString(),
                            iRowCount, iColCount, 0.5, 0.5, System.Windows.HorizontalAlignment.Center, colspn, 1, null));
                            index++;
                        }

                    }
                    else
                    {
                            // Only an empty validation type or one specific type gets an input
                            // control; any other type gets an empty placeholder cell.
                            if (string.IsNullOrEmpty(verValidate?.Type) || verValidate.Type == uYEu271dlGSe4kvsVj.yUp3eKFR4ukptlrqS2.vB1ni2UUj9(1958))
                            {
                            int rowSpn = colspn;
                            // The name is taken from dicVMember by the column's position, not from
                            // itemColumn.Name; more columns than map entries makes this index
                            // throw IndexOutOfRangeException.
                            string tbName = dicVMember.Keys.ToArray()[iColCount];
                            // Only the column matching the first map key takes colspn as its span;
                            // all others span 1, so when colspn is -1 only that column's cell is
                            // skipped by the guards below.
                            if (tbName == uYEu271dlGSe4kvsVj.yUp3eKFR4ukptlrqS2.vB1ni2UUj9(10410))
                                rowSpn = colspn;
                            else
                                rowSpn = 1;
                            // This column shows a multi-select combo when title options exist,
                            // otherwise a left-aligned text box editable only if the row is.
                            if (tbName == uYEu271dlGSe4kvsVj.yUp3eKFR4ukptlrqS2.vB1ni2UUj9(10192))
                            {
                                if (listTitle.Count > 0)
                                {
                                    // FileNodeNew holds ';'-separated selections; null is treated
                                    // as empty, and one fixed token is dropped before the
                                    // remaining parts become the preselected items.
                                    var values = (itemRow.FileNodeNew??"").Split(';').Where(b => !b.Equals(uYEu271dlGSe4kvsVj.yUp3eKFR4ukptlrqS2.vB1ni2UUj9(238))).ToArray();
                                    var ss = new Model.CheckComboBoxData();
                                    // Every row's combo shares the same listTitle collection as
                                    // its items; only the selection list is built per row.
                                    ss.Items = listTitle;
                                    ss.SelectItems = new System.Collections.ObjectModel.ObservableCollection<string>(values);
                                    gridTb.Children.Add(
                                        TableHelper.CreateMultiComboBox(itemRow, 
                                            uYEu271dlGSe4kvsVj.yUp3eKFR4ukptlrqS2.vB1ni2UUj9(9554), 
                                            iRowCount, iColCount, ss, 
                                            itemRow.FileNodeNew, 0, null, 
                                            gridTb.DataContext, true, true, true));
                                }
                                else
                                {
                                    gridTb.Children.Add(TableHelper.CreateTextBox(itemRow,
                                            dicVMember[itemColumn.Name],
                                            iRowCount, iColCount, hingt, forVaule, 0.5, 0.5, rowSpn, 1,
                                            itemRow.IsCanEdit,
                                            null/*bordercolor*/, Convert.ToDouble(Helper.ToDecimal(itemColumn.Width))
                                            , true, HorizontalAlignment.Left));
                                }
                            }

                            else if (!itemRow.IsCanEdit)
                            {
                                // For read-only rows, the first-key column is created with the
                                // read-write flag off and other columns with it on; rowSpn > 0
                                // skips the first-key cell when colspn is -1.
                                if (rowSpn > 0)
                                {
                                    gridTb.Children.Add(TableHelper.CreateTextBox(itemRow,
                                            dicVMember[itemColumn.Name],
                                            iRowCount, iColCount, hingt, forVaule, 0.5, 0.5, rowSpn, 1,
                                            tbName != uYEu271dlGSe4kvsVj.yUp3eKFR4ukptlrqS2.vB1ni2UUj9(10410), //读写
                                            null,/*bordercolor*/ Convert.ToDouble(Helper.ToDecimal(itemColumn.Width))
                                            , true, HorizontalAlignment.Center));
                                }
                            }
                            else
                            {
                                // Editable rows get read-write text boxes in every column; the
                                // guard again drops only the first-key cell when colspn is -1.
                                if (rowSpn > 0)
                                {
                                    gridTb.Children.Add(TableHelper.CreateTextBox(itemRow,
                                           dicVMember[itemColumn.Name],
                                           iRowCount, iColCount, hingt, forVaule, 0.5, 0.5, rowSpn, 1,
                                           true, //读写
                                           null,/*bordercolor*/ Convert.ToDouble(Helper.ToDecimal(itemColumn.Width))
                                           , true, HorizontalAlignment.Center));
                                }
                            }
                        }
                        else
                        {
                            // An empty text block fills the cell so columns with other validation
                            // types still show in the row.
                            gridTb.Children.Add(TableHelper.CreateTextBlock("", iRowCount, iColCount, 0.5, 0.5, System.Windows.HorizontalAlignment.Center, 1, 1, null));
                        }
                    }
                    // Advances for every column, whether drawn or skipped, keeping grid columns
                    // aligned with TabColumns positions.
                    iColCount++;
                }
                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add(uYEu271dlGSe4kvsVj.yUp3eKFR4ukptlrqS2.vB1ni2UUj9(9580), tbMain.Id);
                // A border with gray lines on its right and bottom edges only wraps the row's
                // button pair.
                Border btn = new System.Windows.Controls.Border()
                {
                    BorderBrush = new SolidColorBrush(Colors.Gray),
                    BorderThickness = new Thickness(0, 0, 0.5, 0.5)
                };
                // Both buttons receive this same RowEditData, which carries the current row to the
                // add and delete handlers.
                RowEditData<TechReviewArticles> itemDic = new RowEditData<TechReviewArticles>();
                itemDic.CurrentRowData = itemRow;
                StackPanel sp = new StackPanel();
                var item = TableHelper.CreateButton(uYEu271dlGSe4kvsVj.yUp3eKFR4ukptlrqS2.vB1ni2UUj9(9670), 40, addProjectSpecialized, itemDic,System.Windows.HorizontalAlignment.Center);
                // The right margin of 10 separates the first button from the second in the
                // horizontal panel.
                item.Margin = new Thickness(0, 0, 10, 0);
                sp.Children.Add(item);
                item = TableHelper.CreateButton(uYEu271dlGSe4kvsVj.yUp3eKFR4ukptlrqS2.vB1ni2UUj9(9608), 40, deleteProjectSpecialized, itemDic,System.Windows.HorizontalAlignment.Center);
                sp.Children.Add(item);
                sp.Orientation = System.Windows.Controls.Orientation.Horizontal;
                sp.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                sp.VerticalAlignment = System.Windows.VerticalAlignment.Center;

                btn.Child = sp;
                // After the column loop iColCount equals the number of configured columns, so the
                // buttons land in the action column of the current row.
                btn.SetValue(System.Windows.Controls.Grid.RowProperty, iRowCount);
                btn.SetValue(Grid.RowSpanProperty, 1);
                btn.SetValue(System.Windows.Controls.Grid.ColumnProperty, iColCount);
                btn.SetValue(Grid.ColumnSpanProperty, 1);
                gridTb.Children.Add(btn);


                // The k-th item (counting from 1) ends up in grid row k, because row 0 is the
                // header.
                iRowCount++;
            }
            // One more auto-sized column is appended after the data to hold the header-level add
            // button.
            TableHelper.InitColumns(1, 30, gridTb, GridUnitType.Auto);
            // Placed in row 0 at column TabColumns.Count + 1, after the action column; its
            // parameter is a fixed prefix followed by group.
            var item1 = TableHelper.CreateButton(uYEu271dlGSe4kvsVj.yUp3eKFR4ukptlrqS2.vB1ni2UUj9(9670), 0, tbMain.TabColumns.Count + 1, 1, 1,
                60, addProjectSpecialized, uYEu271dlGSe4kvsVj.yUp3eKFR4ukptlrqS2.vB1ni2UUj9(11894) + group,
                System.Windows.HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground);
            gridTb.Children.Add(item1);

            // EndInit closes the BeginInit above; UpdateLayout then forces a measure and arrange
            // so sizes are current when the method returns.
            gridTb.EndInit();
            gridTb.UpdateLayout();

        }

        /// <summary>
        /// Same build as CreateSjZbDetailTable with three differences: the action column is always
        /// created, every non-identity cell spans 1 so colspn only affects the identity cell, and
        /// text boxes outside the title column are read-write for every row regardless of
        /// IsCanEdit.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CreateSjZbDetailTable_NewVersion( Grid gridTb, System.Xml.Linq.XElement detailEvaElement, ProjectEditInfo prjInfo, string addProjectSpecialized = null, string deleteProjectSpecialized = null, string AddChildProjectSpecialized = null, string routedEventHandler = null, IList<TechReviewArticles> detailTable = null, string group = null)
        {
            // Returns before BeginInit, so a null list or grid leaves the grid as it was.
            if (detailTable == null || gridTb == null)
            {
                return;
            }
            // Every return after this point must call EndInit to balance this call.
            gridTb.BeginInit();
            gridTb.Children.Clear();
            gridTb.RowDefinitions.Clear();
            gridTb.ColumnDefinitions.Clear();

            ProjectTable tbMain = prjInfo.AllProjectTableList.FirstOrDefault(x => x.Group == group);//这里获取主表数据
            if (tbMain == null)
            {
                // Keeps BeginInit/EndInit balanced when no table matches group.
                gridTb.EndInit();
                return;
            }
            int iColCount = 1;
            int iRowCount = 1;
            int iRowData = detailTable.Count; //数据行
            TableHelper.InitRows(1, 30, gridTb);
            // Header row plus one row per item: 3 items give 4 rows in total.
            TableHelper.InitRows(iRowCount - 1 + iRowData, gridTb);
            // Keys are read by position in the row loop as well as by name, so their order must
            // match tbMain.TabColumns.
            Dictionary<string, string> dicVMember = new Dictionary<string, string>();
            dicVMember.Add(uYEu271dlGSe4kvsVj.yUp3eKFR4ukptlrqS2.vB1ni2UUj9(10410), uYEu271dlGSe4kvsVj.yUp3eKFR4ukptlrqS2.vB1ni2UUj9(9412));
            dicVMember.Add(uYEu271dlGSe4kvsVj.yUp3eKFR4ukptlrqS2.vB1ni2UUj9(10400), uYEu271dlGSe4kvsVj.yUp3eKFR4ukptlrqS2.vB1ni2UUj9(9784));
            dicVMember.Add(uYEu271dlGSe4kvsVj.yUp3eKFR4ukptlrqS2.vB1ni2UUj9(9694), uYEu271dlGSe4kvsVj.yUp3eKFR4ukptlrqS2.vB1ni2UUj9(10464));
            dicVMember.Add(uYEu271dlGSe4kvsVj.yUp3eKFR4ukptlrqS2.vB1ni2UUj9(11854), uYEu271dlGSe4kvsVj.yUp3eKFR4ukptlrqS2.vB1ni2UUj9(10312));
            dicVMember.Add(uYEu271dlGSe4kvsVj.yUp3eKFR4ukptlrqS2.vB1ni2UUj9(11874), uYEu271dlGSe4kvsVj.yUp3eKFR4ukptlrqS2.vB1ni2UUj9(10340));



            //列表标题 //
            ObservableCollection<string> listTitle = new ObservableCollection<string>();
            // An absent select entry leaves listTitle empty, and the title column then falls back
            // to a text box.
            SelectInfo node = prjInfo.SelectList.Where(x => x.Id == Consts.Select_Title).FirstOrDefault();//这一步获取是选择值
            if (node != null)
            {
                foreach (var item in node.OptionList)
                {
                    listTitle.Add(item.Value);
                }
                if (!listTitle.Contains(""))
                {
                    listTitle.Insert(0, "");
                }
            }

            //创建表头 //
            foreach (ProjectSpecializedInfo tabCol in tbMain.TabColumns)//得到columns节点
            {
                if (string.IsNullOrEmpty(tabCol.Width))
                {
                    TableHelper.InitColumns(1, 50, gridTb, GridUnitType.Auto);
                }
                else//第一个是列数配制，第二个列宽
                {
                    // A configured Width "120" yields a 135-pixel column; an empty Width gives an
                    // auto-sized one.
                    TableHelper.InitColumns(1, Convert.ToDouble(tabCol.Width) + 15, gridTb, GridUnitType.Pixel);
                }
                gridTb.Children.Add(TableHelper.CreateTextBlock(tabCol.Name, 0, iColCount - 1, 1, 1,
                    System.Windows.HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground));
                iColCount++;

            }
            // Added unconditionally here, so the row buttons always have a defined column even
            // when no row is editable.
            TableHelper.InitColumns(1, 100, gridTb, GridUnitType.Pixel);
            var tt = TableHelper.CreateTextBlock("", 0, iColCount - 1, 1, 1,
                System.Windows.HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground);
            gridTb.Children.Add(tt);
            int index = 1;
            //列数据行 //
            foreach (var itemRow in detailTable)
            {
                iColCount = 0;
                int hingt = 0;
                string forVaule = string.Empty;


                int colspn = 1;
                // colspn is the same for every row: -1 if any item's FileNodeNew is "", else the
                // non-empty count plus one.
                if (iRowCount <= detailTable.Count)
                {
                    if (!detailTable.Any(x => x.FileNodeNew != ""))
                    {
                        detailTable.Count(x => x.FileName != "");
                    }
                    if (detailTable.Any(x => x.FileNodeNew == ""))
                    {
                        colspn = -1;
                    }
                    else
                    {
                        colspn = detailTable.Count(x => x.FileNodeNew != "") + 1;
                    }
                }
                foreach (var itemColumn in tbMain.TabColumns)
                {
                    ValidateInfo verValidate = prjInfo.ValidateList.FirstOrDefault(x => x.Id == itemColumn.Validate);
                    if (itemColumn.Identity) //id为从1开始递增的数值
                    {
                        // The identity cell is still skipped when colspn is -1, and index then
                        // stays unchanged.
                        if (colspn > 0)
                        {

                            gridTb.Children.Add(TableHelper.CreateTextBlock(index.ToString(),
                            iRowCount, iColCount, 0.5, 0.5, System.Windows.HorizontalAlignment.Center, colspn, 1, null));
                            index++;
                        }

                    }
                    else
                    {
                        if (string.IsNullOrEmpty(verValidate?.Type) || verValidate.Type == uYEu271dlGSe4kvsVj.yUp3eKFR4ukptlrqS2.vB1ni2UUj9(1958))
                        {
                            int rowSpn = colspn;
                            string tbName = dicVMember.Keys.ToArray()[iColCount];
                            // Both branches give 1, so every non-identity cell spans one row and
                            // the rowSpn > 0 guards below always pass.
                            if (tbName == uYEu271dlGSe4kvsVj.yUp3eKFR4ukptlrqS2.vB1ni2UUj9(10410))
                                rowSpn = 1;
                            else
                                rowSpn = 1;
                            // The title column still uses a multi-select combo when options exist;
                            // its text box fallback alone follows itemRow.IsCanEdit.
                            if (tbName == uYEu271dlGSe4kvsVj.yUp3eKFR4ukptlrqS2.vB1ni2UUj9(10192))
                            {
                                if (listTitle.Count > 0)
                                {
                                    // Splits the ';'-separated stored selections, treating null as
                                    // empty and dropping one fixed token.
                                    var values = (itemRow.FileNodeNew ?? "").Split(';').Where(b => !b.Equals(uYEu271dlGSe4kvsVj.yUp3eKFR4ukptlrqS2.vB1ni2UUj9(238))).ToArray();
                                    var ss = new Model.CheckComboBoxData();
                                    ss.Items = listTitle;
                                    ss.SelectItems = new ObservableCollection<string>(values);
                                    gridTb.Children.Add(
                                        TableHelper.CreateMultiComboBox(itemRow,
                                            uYEu271dlGSe4kvsVj.yUp3eKFR4ukptlrqS2.vB1ni2UUj9(9554),
                                            iRowCount, iColCount, ss,
                                            itemRow.FileNodeNew, 0, null,
                                            gridTb.DataContext, true, true, true));
                                }
                                else
                                {
                                    gridTb.Children.Add(TableHelper.CreateTextBox(itemRow,
                                            dicVMember[itemColumn.Name],
                                            iRowCount, iColCount, hingt, forVaule, 0.5, 0.5, rowSpn, 1,
                                            itemRow.IsCanEdit,
                                            null/*bordercolor*/, Convert.ToDouble(Helper.ToDecimal(itemColumn.Width))
                                            , true, HorizontalAlignment.Left));
                                }
                            }

                            else if (tbName == uYEu271dlGSe4kvsVj.yUp3eKFR4ukptlrqS2.vB1ni2UUj9(10410))
                            {
                                // The first-key column is read-write here even for rows whose
                                // IsCanEdit is false.
                                if (rowSpn > 0)
                                {
                                    gridTb.Children.Add(TableHelper.CreateTextBox(itemRow,
                                            dicVMember[itemColumn.Name],
                                            iRowCount, iColCount, hingt, forVaule, 0.5, 0.5, rowSpn, 1,
                                            true, //读写
                                            null,/*bordercolor*/ Convert.ToDouble(Helper.ToDecimal(itemColumn.Width))
                                            , true, HorizontalAlignment.Center));
                                }
                            }
                            else
                            {
                                // The remaining columns are read-write for every row as well.
                                if (rowSpn > 0)
                                {
                                    gridTb.Children.Add(TableHelper.CreateTextBox(itemRow,
                                           dicVMember[itemColumn.Name],
                                           iRowCount, iColCount, hingt, forVaule, 0.5, 0.5, rowSpn, 1,
                                           true, //读写
                                           null,/*bordercolor*/ Convert.ToDouble(Helper.ToDecimal(itemColumn.Width))
                                           , true, HorizontalAlignment.Center));
                                }
                            }
                        }
                        else
                        {
                            // An empty cell keeps columns with other validation types visible in
                            // the row.
                            gridTb.Children.Add(TableHelper.CreateTextBlock("", iRowCount, iColCount, 0.5, 0.5, System.Windows.HorizontalAlignment.Center, 1, 1, null));
                        }
                    }
                    // Advances for every column so grid positions follow TabColumns order.
                    iColCount++;
                }
                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add(uYEu271dlGSe4kvsVj.yUp3eKFR4ukptlrqS2.vB1ni2UUj9(9580), tbMain.Id);
                Border btn = new System.Windows.Controls.Border()
                {
                    BorderBrush = new SolidColorBrush(Colors.Gray),
                    BorderThickness = new Thickness(0, 0, 0.5, 0.5)
                };
                RowEditData<TechReviewArticles> itemDic = new RowEditData<TechReviewArticles>();
                // Both row buttons get this object, carrying the current row to their handlers.
                itemDic.CurrentRowData = itemRow;
                StackPanel sp = new StackPanel();
                var item = TableHelper.CreateButton(uYEu271dlGSe4kvsVj.yUp3eKFR4ukptlrqS2.vB1ni2UUj9(9670), 40, addProjectSpecialized, itemDic, System.Windows.HorizontalAlignment.Center);
                item.Margin = new Thickness(0, 0, 10, 0);
                sp.Children.Add(item);
                item = TableHelper.CreateButton(uYEu271dlGSe4kvsVj.yUp3eKFR4ukptlrqS2.vB1ni2UUj9(9608), 40, deleteProjectSpecialized, itemDic, System.Windows.HorizontalAlignment.Center);
                sp.Children.Add(item);
                sp.Orientation = System.Windows.Controls.Orientation.Horizontal;
                sp.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                sp.VerticalAlignment = System.Windows.VerticalAlignment.Center;

                btn.Child = sp;
                // iColCount now equals the configured column count, which is the index of the
                // always-created action column.
                btn.SetValue(System.Windows.Controls.Grid.RowProperty, iRowCount);
                btn.SetValue(Grid.RowSpanProperty, 1);
                btn.SetValue(System.Windows.Controls.Grid.ColumnProperty, iColCount);
                btn.SetValue(Grid.ColumnSpanProperty, 1);
                gridTb.Children.Add(btn);


                // The next item goes into the next grid row.
                iRowCount++;
            }
            TableHelper.InitColumns(1, 30, gridTb, GridUnitType.Auto);
            // Header add button goes in the extra auto column at TabColumns.Count + 1, with a
            // fixed prefix followed by group as its parameter.
            var item1 = TableHelper.CreateButton(uYEu271dlGSe4kvsVj.yUp3eKFR4ukptlrqS2.vB1ni2UUj9(9670), 0, tbMain.TabColumns.Count + 1, 1, 1,
                60, addProjectSpecialized, uYEu271dlGSe4kvsVj.yUp3eKFR4ukptlrqS2.vB1ni2UUj9(11894) + group,
                System.Windows.HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground);
            gridTb.Children.Add(item1);

            // Closes BeginInit, then forces layout so sizes are ready on return.
            gridTb.EndInit();
            gridTb.UpdateLayout();

        }
    }
}
