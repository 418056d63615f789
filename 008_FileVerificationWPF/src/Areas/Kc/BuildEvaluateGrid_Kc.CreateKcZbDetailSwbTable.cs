/*
 * Builds a WPF Grid that shows a list of review items as a table. Row 0 is a header drawn from a
 * project's column definitions, and each item gets one row of text blocks, text boxes, a
 * multi-select combo box and a trailing "+"/"-" button cell. The single method first finds the
 * project entry that matches the given XML element, then sizes the grid's rows and columns, then
 * fills each row column by column. Each cell's kind comes from a fixed key list matched by
 * position, and row spans come from the items' Worksheet values.
 */
using Caliburn.Micro;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.Common;
using FileVerification.WPFBase.Core;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Xml.Linq;

namespace FileVerification.WPF.Areas.Kc
{
    public partial class BuildEvaluateGrid_Kc : BuildEvaluateBuss
    {
        /// <summary>
        /// All grid changes happen between BeginInit and EndInit, so every exit after BeginInit
        /// must also call EndInit. The first null check runs before BeginInit and needs no EndInit.
        /// The add and delete handler names are only passed on to the per-row "+" and "-" buttons.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void CreateKcZbDetailSwbTable(Grid gridTb, XElement detailEvaElement, ProjectEditInfo prjInfo,
            string addProjectSpecialized = null, string deleteProjectSpecialized = null,
            string AddChildProjectSpecialized = null, string routedEventHandler = null, ThreadSafeObservableCollection<TechReviewArticles> detailTable = null)
        {
            // A null collection or grid leaves the grid untouched, but a missing project entry
            // further down leaves it already emptied.
            if (detailTable == null || gridTb == null) { return; }
            gridTb.BeginInit();
            gridTb.Children.Clear();
            gridTb.RowDefinitions.Clear();
            gridTb.ColumnDefinitions.Clear();
            // The project entry is matched by equality with the passed XML element. Its TabColumns
            // define both the header cells and the cells of every item row.
            var prj = prjInfo.AllProjectTableList.FirstOrDefault(o => o.DetailEva.Equals(detailEvaElement));
            if (prj == null)
            {
                gridTb.EndInit();
                return;
            }

            // Row 0 holds the header, so item rows start at 1. CompetencyColumn1 stays one past
            // the index of the next header column.
            int CompetencyColumn1 = 1, currentRow = 1;
            int totalrow = detailTable.Count;
            //创建固定行数
            TableHelper.InitRows(1, 30, gridTb);
            TableHelper.InitRows(currentRow - 1 + totalrow, gridTb);
            // Maps a column name to the item property a text box binds to. A cell chooses its key
            // by position, so the Nth column is handled as the Nth key, while the bound property
            // is looked up by the column's own name.
            Dictionary<string, string> dbKeyValuePairs = new Dictionary<string, string>()
            {
                {"PSYX","PSYS"},
                {"SWPPB","SWPPB" },
                {"SDJGB","SDJGB" },
                {"SDZBYJ","SDZBYJ" },
                {"JCMC","PJBZYQ" },
                {"PJBZYJ","PJBZ" },
                {"SWPPJLYJ","SWPPJLYJ" },
                {"SWZYMJLYJ","SWZYMJLYJ" },
                {"SWZYM","SDMC" }
            };
            // Choices for the multi-select combo box come from the "SelFiles" select list, with a
            // blank entry put first when it is absent. With no such list the collection stays
            // empty and the SWZYM column falls back to a text box.
            ObservableCollection<string> stateColllection = new ObservableCollection<string>();
            //文件列表数据绑定
            var stateOptions = prjInfo.SelectList.Where(x => x.HeadName == "SelFiles").FirstOrDefault();
            if (stateOptions != null)
            {
                foreach (var item in stateOptions.OptionList)
                {
                    stateColllection.Add(item.Value);
                }
                if (!stateColllection.Contains(""))
                {
                    stateColllection.Insert(0, "");
                }
            }
            // Each TabColumn adds one grid column and its header cell in row 0. An empty Width
            // passes 50 with GridUnitType.Auto. Any other width gets 15 extra pixels, so "120"
            // becomes a 135-pixel column.
            foreach (var itemRow in prj.TabColumns)
            {
                if (string.IsNullOrEmpty(itemRow.Width))
                {
                    TableHelper.InitColumns(1, 50, gridTb, GridUnitType.Auto);
                }
                else
                {
                    TableHelper.InitColumns(1, Convert.ToDouble(itemRow.Width) + 15, gridTb, GridUnitType.Pixel);

                }
                gridTb.Children.Add(TableHelper.CreateTextBlock(itemRow.Name, 0, CompetencyColumn1 - 1, 1, 1,
                    System.Windows.HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground));
                CompetencyColumn1++;
            }
            //元素
            if (detailTable != null)
            {
                // The extra button column and its blank header only exist when some item has
                // Identity set or is editable. Rows still place their button cell at CompetencyColumn either way.
                if (detailTable.Any(x => x.Identity || x.IsCanEdit))
                {
                    // This column comes right after the last TabColumn. That is the same index the
                    // row loop uses for button cells once CompetencyColumn has passed every
                    // TabColumn.
                    TableHelper.InitColumns(1, 100, gridTb, GridUnitType.Pixel);
                    var borderHeader = TableHelper.CreateTextBlock("", 0, CompetencyColumn1 - 1, 1, 1,
                   System.Windows.HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground);
                    gridTb.Children.Add(borderHeader);
                }
            }
            int TotalColumn = 1;
            // TotalColumn is the running number shown in the identity column. It advances only
            // when a number is actually drawn.
            foreach (var itemRow in detailTable)
            {
                int CompetencyColumn = 0;
                int tabIndex = 0;
                string msg = string.Empty;
                int Competency = 1;
                int TotalColumn1 = 1;
                // This check always holds inside the loop, since currentRow starts at 1 and rises
                // once per item.
                if (currentRow <= detailTable.Count)
                {
                    // A span only covers several rows when every item has the same Worksheet
                    // value. For example, 3 items all marked "WorkBook" give TotalColumn1 = 3 on
                    // the first row, so the first cell spans all 3 rows, and -1 on later rows,
                    // which the Competency1 > 0 checks below then skip. Any mixed value gives a
                    // span of 1 on every row.
                    if (detailTable.Any(o => o.Worksheet != "WorkBook"))
                    {
                        TotalColumn1 = 1;
                    }
                    else
                    {
                        TotalColumn1 = currentRow == 1 ? detailTable.Count(w => w.Worksheet == "WorkBook") : -1;
                    }
                    if (detailTable.Any(o => o.Worksheet != "Sheet"))
                    {
                        Competency = 1;
                    }
                    else
                    {
                        Competency = currentRow == 1 ? detailTable.Count(w => w.Worksheet == "Sheet") : -1;
                    }
                }
                foreach (var itemColumn in prj.TabColumns)
                {
                    // The validation rule whose Id equals the column name decides the cell kind.
                    // No Type or "CniTextBox" gives a text cell, and any other Type gives an empty
                    // text block.
                    var item = prjInfo.ValidateList.FirstOrDefault(v => v.Id == itemColumn.Name);

                    if (itemColumn.Identity)
                    {

                        // The running number is only drawn when the span is positive, so rows
                        // covered by a merged first cell leave the identity column empty and
                        // TotalColumn does not advance.
                        if (Competency > 0)
                        {
                            gridTb.Children.Add(TableHelper.CreateTextBlock(TotalColumn.ToString(), currentRow, CompetencyColumn, 0.5, 0.5,
                             System.Windows.HorizontalAlignment.Center, Competency, 1, null));
                            TotalColumn++;
                        }
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(item.Type) || item.Type == "CniTextBox")
                        {
                            int Competency1 = Competency;
                            var key = dbKeyValuePairs.Keys.ToArray()[CompetencyColumn];
                            // Only the PSYX column takes the WorkBook span, and every other text
                            // cell spans one row. That means only PSYX cells are ever skipped by
                            // the Competency1 > 0 checks below.
                            if (key == "PSYX")
                            {
                                Competency1 = TotalColumn1;
                            }
                            else
                                Competency1 = 1;
                            if (key == "SWZYM")
                            {
                                if (stateColllection.Count > 0)
                                {
                                    // FileNodeNew holds the selected entries separated by ';', and
                                    // blank pieces are dropped. For example, "a;;b" preselects "a"
                                    // and "b", and null preselects nothing.
                                    string[] dbitems = (itemRow.FileNodeNew ?? "").Split(';').Where(x => !String.IsNullOrWhiteSpace(x)).ToArray();
                                    //绑定数据
                                    CheckComboBoxData model = new CheckComboBoxData();
                                    model.Items = stateColllection;
                                    model.SelectItems = new ObservableCollection<string>(dbitems);
                                    var comboBox = TableHelper.CreateMultiComboBox(itemRow, "SDMC", currentRow, CompetencyColumn, model, itemRow.FileNodeNew, 0, null, gridTb.DataContext, true, true, true);
                                    gridTb.Children.Add(comboBox);
                                }
                                else
                                {
                                    // Without combo choices this column is a plain text box, and
                                    // its flag argument is simply the row's IsCanEdit.
                                    gridTb.Children.Add(TableHelper.CreateTextBox(itemRow, dbKeyValuePairs[itemColumn.Name]
                                          , currentRow, CompetencyColumn, tabIndex, msg, 0.5, 0.5, Competency1, 1, itemRow.IsCanEdit
                                          , null, Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)), true,
                                          System.Windows.HorizontalAlignment.Left));
                                }
                            }
                            else if (itemRow.IsCanEdit && key != "SWPPJLYJ" && key != "SWZYMJLYJ" && key != "PJBZYJ")
                            {
                                // For editable rows, columns other than the three keys SWPPJLYJ,
                                // SWZYMJLYJ and PJBZYJ pass false for the flag that the other
                                // branches compute.
                                if (Competency1 > 0)
                                {
                                    gridTb.Children.Add(TableHelper.CreateTextBox(itemRow, dbKeyValuePairs[itemColumn.Name]
                                            , currentRow, CompetencyColumn, tabIndex, msg, 0.5, 0.5, Competency1, 1, false
                                            , null, Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)), true,
                                            System.Windows.HorizontalAlignment.Left));
                                }
                            }
                            else
                            {
                                if (Competency1 > 0)
                                {
                                    // Here the flag is true only for editable rows whose PSYS is
                                    // not "表头". This branch covers non-editable rows and the three
                                    // excluded keys of editable rows.
                                    gridTb.Children.Add(TableHelper.CreateTextBox(itemRow, dbKeyValuePairs[itemColumn.Name]
                                            , currentRow, CompetencyColumn, tabIndex, msg, 0.5, 0.5, Competency1, 1, itemRow.PSYS != "表头" && itemRow.IsCanEdit
                                            , null, Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)), true,
                                            System.Windows.HorizontalAlignment.Left));

                                }
                            }
                        }
                        else
                        {
                            gridTb.Children.Add(TableHelper.CreateTextBlock("", currentRow, CompetencyColumn, 0.5, 0.5,
                                              System.Windows.HorizontalAlignment.Center, 1, 1, null));
                        }
                    }

                    CompetencyColumn++;
                }

                Dictionary<string, string> dicTag = new Dictionary<string, string>();
                dicTag.Add("ProjectId", prj.Id);
                // Editable rows whose PSYS is not "表头" get the button cell. All other rows get an
                // empty text block in the same column, so each row's last cell is filled either
                // way.
                if (itemRow.IsCanEdit && itemRow.PSYS != "表头")
                {
                    Border borderTD = new Border
                    {
                        BorderBrush = new SolidColorBrush(Colors.Gray),
                        BorderThickness = new Thickness(0, 0, 0.5, 0.5),
                    };

                    // Both buttons share one RowEditData that carries this row's item, so the
                    // caller's add and delete handlers receive the row the button belongs to.
                    RowEditData<TechReviewArticles> rowEditData = new RowEditData<TechReviewArticles>();
                    rowEditData.CurrentRowData = itemRow;
                    StackPanel stackPanel = new StackPanel();
                    var btnAdd = TableHelper.CreateButton("+", 40, addProjectSpecialized, rowEditData, HorizontalAlignment.Center);
                    btnAdd.Margin = new Thickness(0, 0, 10, 0);
                    stackPanel.Children.Add(btnAdd);
                    btnAdd = TableHelper.CreateButton("-", 40, deleteProjectSpecialized, rowEditData, HorizontalAlignment.Center);
                    stackPanel.Children.Add(btnAdd);
                    stackPanel.Orientation = Orientation.Horizontal;
                    stackPanel.HorizontalAlignment = HorizontalAlignment.Center;
                    stackPanel.VerticalAlignment = VerticalAlignment.Center;
                    borderTD.Child = stackPanel;
                    Grid.SetRow(borderTD, currentRow);
                    Grid.SetRowSpan(borderTD, 1);
                    // CompetencyColumn now equals the number of TabColumns, which puts the buttons
                    // in the extra column added after the headers.
                    Grid.SetColumn(borderTD, CompetencyColumn);
                    Grid.SetColumnSpan(borderTD, 1);
                    gridTb.Children.Add(borderTD);
                }
                else
                {
                    gridTb.Children.Add(TableHelper.CreateTextBlock("", currentRow, CompetencyColumn, 0.5, 0.5,
                                              System.Windows.HorizontalAlignment.Center, 1, 1, null));
                }
                currentRow++;
            }
            // EndInit closes the batch opened at the start. UpdateLayout then forces a layout
            // pass, so the new cells are measured and arranged before the method returns.
            gridTb.EndInit();
            gridTb.UpdateLayout();

        }
    }
}
