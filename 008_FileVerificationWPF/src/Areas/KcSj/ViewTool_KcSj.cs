/*
 * Builds the editable BIM application-requirements table for a custom-table view. The override
 * passes the view model's table list to CreateBimYyxqdTable, which picks the table with Code
 * YwYyxqdInfo. For that table it renders the header row, one text box per column in each row, and
 * a trailing action column with add and delete buttons.
 */
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPFBase.Core;
using FileVerification.WPF.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;

namespace FileVerification.WPF.Areas.KcSj
{
    /// <summary>
    /// This ViewTool variant always renders the requirements table into the custom-table grid.
    /// </summary>
    public class ViewTool_KcSj : ViewTool
    {
        public override void CreateCustTable(CustTableViewModel detailVm, XElement detailEvaElement, ProjectEditInfo prjEditInfo, Grid grid)
        {
            CreateBimYyxqdTable(grid, prjEditInfo, detailVm.ProjectTableList);
        }

        public static void CreateBimYyxqdTable(Grid gridTb, ProjectEditInfo prjEditInfo, IList<ProjectTable> tables)
        {
            gridTb.BeginInit();
            gridTb.Children.Clear();
            gridTb.RowDefinitions.Clear();
            gridTb.ColumnDefinitions.Clear();

            // If no table has Code YwYyxqdInfo, the grid is left cleared and empty. EndInit still
            // runs to close the BeginInit above.
            ProjectTable projectTable = tables.FirstOrDefault(p => p.Code == "YwYyxqdInfo");
            if (projectTable == null)
            {
                gridTb.EndInit();
                return;
            }

            int nColActualCount = 1;
            int nRowActualCount = 1;

            // colsCount is the number of data rows, each getting a row definition below the
            // 60-high header.
            int colsCount = projectTable.TabRows.Count;

            //行定义，添加标题
            TableHelper.InitRows(1, 60, gridTb);
            TableHelper.InitRows(nRowActualCount - 1 + colsCount, gridTb);

            //表头
            foreach (ProjectSpecializedInfo itemColumn in projectTable.TabColumns)
            {
                // A column without Width is Auto-sized; otherwise it gets Width plus 15 pixels, so
                // "120" gives 135. A non-empty Width must parse as a number.
                if (string.IsNullOrEmpty(itemColumn.Width))
                {
                    TableHelper.InitColumns(1, 50, gridTb, GridUnitType.Auto);
                }
                else
                {
                    TableHelper.InitColumns(1, Convert.ToDouble(itemColumn.Width) + 15, gridTb, GridUnitType.Pixel);
                }
                gridTb.Children.Add(TableHelper.CreateTextBlock(itemColumn.Name, 0, nColActualCount - 1, 1, 1, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground));
                nColActualCount++;
            }
            TableHelper.InitColumns(1, 130, gridTb, GridUnitType.Pixel);
            gridTb.Children.Add(TableHelper.CreateTextBlock("", 0, nColActualCount - 1, 1, 1, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground));

            //行内容
            foreach (ProjectSpecializedRowInfo projectRow in projectTable.TabRows)
            {
                // Only an exact "True" makes the row editable, whereas CreateZxsyTable treats
                // anything but "False" as editable.
                bool isEdit = projectRow.TabRows["Editable"].Value == "True";
                nColActualCount = 0;

                int strMaxLength = 0;
                string strInputValid = string.Empty;

                //当前行
                foreach (ProjectSpecializedInfo itemColumn in projectTable.TabColumns)
                {
                    // Every column Id must have a ValidateInfo, because InputValid and MaxLength
                    // are read without a null check.
                    ValidateInfo validateInfo = prjEditInfo.ValidateList.FirstOrDefault(a => a.Id == itemColumn.Id);
                    strInputValid = validateInfo.InputValid;
                    strMaxLength = Helper.ToInt(validateInfo.MaxLength);
                    // maxLength is passed as the column span, so each field takes one grid column.
                    int maxLength = 1;
                    if (maxLength > 0)
                    {
                        // isLock is true for the 软件配置项标识 column and for every column of an
                        // editable row.
                        bool isLock = itemColumn.Name == "软件配置项标识" || isEdit;
                        ProjectSpecializedInfo projectColumn = projectRow.TabRows[itemColumn.Id];
                        gridTb.Children.Add(TableHelper.CreateTextBox(projectColumn, "Value", nRowActualCount, nColActualCount, strMaxLength, strInputValid, 0.5, 0.5, maxLength, 1, isLock));
                    }
                    nColActualCount++;
                }

                // The bordered cell is added for every row, so read-only rows keep an empty
                // bordered action cell; only editable rows get buttons.
                Border borderAdd = new Border()
                {
                    BorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Gray),
                    BorderThickness = new Thickness(0, 0, 0.5, 0.5)
                };

                if (isEdit)
                {
                    StackPanel stackNews = new StackPanel();

                    Button btn = TableHelper.CreateButton(@"\Image\Toolbar\TestForm_Add.png", 40, "AddRow", projectTable.Id, HorizontalAlignment.Center);
                    btn.Margin = new Thickness(0, 0, 10, 0);
                    // nRowActualCount starts at 1 and grows once per row, so it equals the row
                    // count only on the last row, which alone gets the add button.
                    if (nRowActualCount == projectTable.TabRows.Count)
                    {
                        stackNews.Children.Add(btn);
                    }
                    Dictionary<string, string> StackRow = new Dictionary<string, string>();
                    // The delete tag is JSON carrying the table Id as rowIndexs and the row Id as
                    // trid.
                    StackRow.Add("rowIndexs", projectTable.Id);
                    StackRow.Add("trid", projectRow.RowId);
                    btn = TableHelper.CreateButton(@"\Image\Toolbar\TestForm_Delete.png", 40, "DeleteRow", JsonHelper.Serialize(StackRow), HorizontalAlignment.Center);
                    stackNews.Children.Add(btn);

                    stackNews.Orientation = System.Windows.Controls.Orientation.Horizontal;
                    stackNews.HorizontalAlignment = HorizontalAlignment.Center;
                    stackNews.VerticalAlignment = VerticalAlignment.Center;
                    borderAdd.Child = stackNews;
                }

                Grid.SetRow(borderAdd, nRowActualCount);
                Grid.SetRowSpan(borderAdd, 1);
                // After the inner loop, nColActualCount equals the column count, which is the
                // index of the 130-pixel action column.
                Grid.SetColumn(borderAdd, nColActualCount);
                Grid.SetColumnSpan(borderAdd, 1);
                gridTb.Children.Add(borderAdd);
                nRowActualCount++;
            }

            gridTb.EndInit();
            gridTb.UpdateLayout();
        }
    }
}
