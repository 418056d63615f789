/*
 * Rebuilds a WPF Grid as an editable table of TechReviewArticles rows, with layout driven by the
 * project's first visible ProjectTable. The grid is cleared and then filled in three passes: a
 * header row of column titles, one row per item whose cells are chosen by each column's
 * ValidateList node type and its identityDict key, and a final header-row button. All cells are
 * placed by row and column index, so column counters must stay in step with the header loop.
 */
using FileVerification.WPFBase.Core;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using FileVerification.Model;
using FileVerification.WPF.ViewModel;
using log4net;
using System.Linq;
using System.Xml.Linq;
using FileVerification.Common;
using System.Windows.Controls;
using System.Collections.ObjectModel;

namespace FileVerification.WPF.Areas.Sj
{
    public partial class BuildEvaluateGrid_Sj : BuildEvaluateBuss
    {
        public void CreateSjZbSDetailTable(Grid gridTb, XElement detailEvaElement, ProjectEditInfo prjInfo, string addProjectSpecialized = null, string deleteProjectSpecialized = null,
            string AddChildProjectSpecialized = null, string routedEventHandler = null, IList<TechReviewArticles> detailTable = null,string group = null)
        {
           
            // With no rows or no grid there is nothing to draw; this exit comes before BeginInit,
            // so no EndInit is owed.
            if (detailTable == null || gridTb == null)
            {
                return;
            }
            // BeginInit is paired with EndInit on both later exits: the missing-header return and
            // the normal end.
            gridTb.BeginInit();
            gridTb.Children.Clear();
            gridTb.RowDefinitions.Clear();
            gridTb.ColumnDefinitions.Clear();
            // Only the first table marked "是" in CanShow supplies the columns; if none is marked,
            // the grid is left cleared and empty.
            ProjectTable tableHead = prjInfo.AllProjectTableList.FirstOrDefault(P => P.CanShow == "是");
            if (tableHead == null)
            {
                gridTb.EndInit();
                return;
            }
            int currentcolumn = 1;
            int currentRow = 1;
            int nowEditorNumber = detailTable.Count;
            // Row 0 is the 60-high header; the next call adds one row per item, so items occupy
            // rows 1 to Count.
            TableHelper.InitRows(1, 60, gridTb);
            TableHelper.InitRows(currentRow - 1 + nowEditorNumber, gridTb);
            Dictionary<string, string> identityDict = new Dictionary<string, string>();
            identityDict.Add("专业", "分管领导批准");
            identityDict.Add("章节审查", "专业审查1");
            identityDict.Add("材料汇编", "专业审查2");
            identityDict.Add("章节编写", "专业审查3");
            identityDict.Add("A角色", "分管领导审查");
            identityDict.Add("审查章节", "专业编写1");
            identityDict.Add("材料编写", "专业编写2");
            identityDict.Add("审批人", "专业编写3");
            ObservableCollection<string> ydra = new ObservableCollection<string>();
            // Options for the multi-select cell come from the SelectList entry whose Stage is
            // "审查地址选项"; if it is absent, ydra stays empty and the plain text box is used.
            SelectInfo yndrana = prjInfo.SelectList.Where(P => P.Stage == "审查地址选项").FirstOrDefault();
            if (yndrana != null)
            {
                foreach (OptionInfo itemOI in yndrana.OptionList)
                {
                    ydra.Add(itemOI.Value);
                }
                // A blank option is kept at index 0 so a cell can be cleared; it is not added
                // twice when the source already has one.
                if (!ydra.Contains(""))
                {
                    ydra.Insert(0, "");
                }
            }
            //添加表头标题
            foreach (ProjectSpecializedInfo item in tableHead.TabColumns)
            {
                // A column with no width gets an Auto column; otherwise Width must parse as a
                // number, for example "120" gives 135 pixels after the 15-pixel padding.
                if (string.IsNullOrEmpty(item.Width))
                {
                    
                    TableHelper.InitColumns(1, 50, gridTb, GridUnitType.Auto);
                }
                else
                {
                    TableHelper.InitColumns(1, Convert.ToDouble(item.Width) + 15, gridTb, GridUnitType.Pixel);
                }
                // currentcolumn starts at 1 here, so header cells land at index currentcolumn - 1;
                // after the loop it equals TabColumns.Count + 1.
                gridTb.Children.Add(TableHelper.CreateTextBlock(item.Name, 0, currentcolumn - 1, 1, 1, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground));

                currentcolumn++;
            }
            // An extra 100-pixel column with an empty header sits at index TabColumns.Count and
            // holds each row's add/delete buttons.
            TableHelper.InitColumns(1, 100, gridTb, GridUnitType.Pixel);
            Border border = TableHelper.CreateTextBlock("", 0, currentcolumn - 1, 1, 1, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground);
            gridTb.Children.Add(border);
            int num = 1;
            int index = -1;
            foreach (TechReviewArticles itemRow in detailTable)
            {
                index++;
                currentcolumn = 0;
                int yuan = 0;
                string xingzhi = string.Empty;
                int xingzhi3 = 1;
                if (detailTable.Count >= currentRow)
                {
                    // The value depends only on the whole list, so it is the same for every row;
                    // the test always passes because currentRow never exceeds Count. Example:
                    // three rows, none exactly "星号条文" and one containing "星号", gives 2; any row
                    // exactly "星号条文" gives -1.
                    xingzhi3 = detailTable.Any(P => P.FileLevel == "星号条文") ? -1 : detailTable.Count(P => (P.FileLevel + "").Contains("星号")) + 1;
                }
                foreach (ProjectSpecializedInfo itemColumn in tableHead.TabColumns)
                {
                    var nextNode = prjInfo.ValidateList.FirstOrDefault(P => P.NodeName == itemColumn.Name);
                    if (itemColumn.Identity)
                    {
                        // The sequence number spans xingzhi3 rows, and num advances only when a
                        // number is drawn; with -1 no number cell is added.
                        if (xingzhi3 > 0)
                        {
                            gridTb.Children.Add(TableHelper.CreateTextBlock(num.ToString(), currentRow, currentcolumn, 0.5, 0.5, HorizontalAlignment.Center, xingzhi3, 1));
                            num++;
                        }

                    }
                    else
                    {
                        if (string.IsNullOrEmpty(nextNode.Type) || nextNode.Type == "文本框")
                        {
                            int spanSum = xingzhi3;
                            // The key is taken by data column index, not by header name, so a
                            // table with more columns than identityDict keys fails here.
                            string fileNodeNew = identityDict.Keys.ToArray()[currentcolumn];
                            if (fileNodeNew == "专业" || fileNodeNew == "章节审查" || fileNodeNew == "章节编写")
                            {
                                // Both branches set the span to 1, so every text cell covers a
                                // single row.
                                spanSum = 1;
                            }
                            else
                            {
                                spanSum = 1;
                            }

                            if (fileNodeNew == "审查地址")
                            {
                                if (ydra.Count > 0)
                                {
                                    
                                    // Stored selections are a semicolon list; empty parts are
                                    // dropped, so "A;B;" starts with A and B selected.
                                    var selectedItems = (itemRow.FileNodeNew ?? "").Split(';').Where(P => !string.IsNullOrEmpty(P)).ToArray();
                                    CheckComboBoxData itt = new CheckComboBoxData()
                                    {
                                        Items = ydra,
                                        SelectItems = new ObservableCollection<string>(selectedItems),
                                    };
                                    gridTb.Children.Add(TableHelper.CreateMultiComboBox(itemRow, "CurrentNode", currentRow, currentcolumn, itt, itemRow.FileNodeNew, 0, null, gridTb.DataContext, true, true, true));
                                }
                                else
                                {
                                    gridTb.Children.Add(TableHelper.CreateTextBox(itemRow, identityDict[itemColumn.Name], currentRow, currentcolumn, yuan, xingzhi, 0.5, 0.5, spanSum, 1, itemRow.IsCanEdit, null, Convert.ToDouble(itemColumn.Width.ToDecimal()), true, HorizontalAlignment.Left));
                                }
                            }
                            else if (!itemRow.IsCanEdit && fileNodeNew != "审批人" && fileNodeNew != "材料编写" && fileNodeNew != "审查章节")
                            {
                                if (spanSum > 0)
                                {
                                    gridTb.Children.Add(TableHelper.CreateTextBox(itemRow, identityDict[itemColumn.Name], currentRow, currentcolumn, yuan, xingzhi, 0.5, 0.5, spanSum, 1, true, null, Convert.ToDouble(itemColumn.Width.ToDecimal()), true, HorizontalAlignment.Center));
                                }
                            }

                            else if (fileNodeNew == "专业")
                            {
                                if (spanSum > 0)
                                {
                                    // Inside this branch fileNodeNew is "专业", so the comparison
                                    // passed here is always false.
                                    gridTb.Children.Add(TableHelper.CreateTextBox(itemRow, identityDict[itemColumn.Name], currentRow, currentcolumn, yuan, xingzhi, 0.5, 0.5, spanSum, 1, fileNodeNew != "专业", null, Convert.ToDouble(itemColumn.Width.ToDecimal()), true, HorizontalAlignment.Center));
                                }
                            }
                            else if(fileNodeNew == "A角色")
                            {
                                if (spanSum > 0)
                                {
                                    gridTb.Children.Add(TableHelper.CreateTextBox(itemRow, identityDict[itemColumn.Name], currentRow, currentcolumn, yuan, xingzhi, 0.5, 0.5, spanSum, 1, true, null, Convert.ToDouble(itemColumn.Width.ToDecimal()), true, HorizontalAlignment.Center));
                                }
                            }
                            else
                            {
                                if (spanSum > 0)
                                {
                                    // "审查章节" text is left-aligned; the remaining keys are
                                    // centered.
                                    gridTb.Children.Add(TableHelper.CreateTextBox(itemRow, identityDict[itemColumn.Name], currentRow, currentcolumn, yuan, xingzhi, 0.5, 0.5, spanSum, 1, true, null, Convert.ToDouble(itemColumn.Width.ToDecimal()), true, fileNodeNew == "审查章节" ? HorizontalAlignment.Left : HorizontalAlignment.Center));
                                }
                            }
                        }
                        else
                        {

                            // Columns whose node Type is neither empty nor "文本框" get an empty
                            // placeholder so the borders stay continuous.
                            gridTb.Children.Add(TableHelper.CreateTextBlock("", currentRow, currentcolumn, 0.5, 0.5, HorizontalAlignment.Center, 1, 1));

                        }
                    }
                    currentcolumn++;
                }

                {
                    Border border1 = new Border() { BorderBrush = new SolidColorBrush(Colors.Gray), BorderThickness = new Thickness(0, 0, 0.5, 0.5) };

                    StackPanel ssb1 = new StackPanel();
                    // Both buttons share one RowEditData that carries the row, so the add and
                    // delete handlers know which item was clicked.
                    RowEditData<TechReviewArticles> rw = new RowEditData<TechReviewArticles>();
                    rw.CurrentRowData = itemRow;
                    Button btn = TableHelper.CreateButton("添加行", 40, addProjectSpecialized, rw, HorizontalAlignment.Center);
                    btn.Margin = new Thickness(0, 0, 10, 0);
                    ssb1.Children.Add(btn);
                    btn = TableHelper.CreateButton("删除行", 40, deleteProjectSpecialized, rw, HorizontalAlignment.Center);
                    ssb1.Children.Add(btn);
                    ssb1.Orientation = Orientation.Horizontal;
                    ssb1.HorizontalAlignment = HorizontalAlignment.Center;
                    ssb1.VerticalAlignment = VerticalAlignment.Center;
                    border1.Child = ssb1;
                    Grid.SetRow(border1, currentRow);
                    Grid.SetRowSpan(border1, 1);
                    Grid.SetColumn(border1, currentcolumn);
                    Grid.SetColumnSpan(border1, 1);
                    gridTb.Children.Add(border1);
                }
                currentRow++;
            }
            {
                
                TableHelper.InitColumns(1, 30, gridTb, GridUnitType.Auto);
                // A header-row add button goes in a further Auto column at TabColumns.Count + 1;
                // its tag is "Add-" plus group, so a null group gives "Add-".
                Border btnR = TableHelper.CreateButton("添加行",0, tableHead.TabColumns.Count + 1, 1, 1, 60, addProjectSpecialized, $"Add-{group}", HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground, null);
                gridTb.Children.Add(btnR);
            }
            gridTb.EndInit();
            // The layout pass runs once all cells and definitions are in place, after EndInit.
            gridTb.UpdateLayout();
        }
    }
}
