/*
 * Builds the WPF grid that shows a list of technical review articles as an editable table, with a
 * header row and then one grid row per article. The column layout comes from the project's table
 * definition for TechReviewArticles, and a fixed name map gives the editor kind for each column.
 * The project's "PageTohyp" select list supplies the options of the multi-select column, and the
 * project's validation list gives each column's field type. Column definitions and header cells
 * are built first, then each article row is filled column by column, followed by its add/delete
 * buttons when the row is editable, and last an add button in the header. The grid is cleared at
 * the start and all work runs between BeginInit and EndInit, so a repeated call rebuilds the table
 * from scratch.
 */
using FileVerification.Common;
using FileVerification.Fenreno;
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
using System.Windows.Threading;
using System.Xml.Linq;
using Brushes = System.Windows.Media.Brushes;

namespace FileVerification.WPF.Areas.Kc
{
    public partial class BuildEvaluateGrid_Kc : BuildEvaluateBuss
    {
        #region 创建转设计要点大纲
        /// <summary>
        /// 创建转设计要点大纲
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CreateKcZbSDetailTable_NewVersion(Grid gridTb, XElement detailEvaElement, ProjectEditInfo prjInfo, string addProjectSpecialized = null, string deleteProjectSpecialized = null, string AddChildProjectSpecialized = null, string routedEventHandler = null, IList<TechReviewArticles> detailTable = null)
        {
            // A null list or grid returns before BeginInit and leaves the grid untouched; prjInfo
            // is dereferenced below without a check, so it must not be null.
            if (detailTable == null || gridTb == null)
                return;
            // BeginInit defers the grid's initialization until the matching EndInit, so every exit
            // path after this point must reach EndInit.
            gridTb.BeginInit();
            // Children, rows and columns are all cleared so a repeated call replaces the previous
            // table instead of stacking onto it.
            gridTb.Children.Clear();
            gridTb.RowDefinitions.Clear();
            gridTb.ColumnDefinitions.Clear();
            // The column layout is taken from the first project table whose Id is
            // TechReviewArticles, or whose source table is TechReviewArticles with TabType 2.
            var projectTable = prjInfo.AllProjectTableList.FirstOrDefault(c =>
            c.Id == "TechReviewArticles" || (c.TabSourceTable == "TechReviewArticles" && c.TabType == 2));
            // This return comes after the grid was cleared and BeginInit was called, so the grid
            // is left empty and EndInit is called first.
            if (projectTable == null)
            {
                gridTb.EndInit();
                return;
            }
            // Both counters start at 1 because row 0 holds the header; beginColumn is 1-based
            // while the header is built (cells go at beginColumn - 1) and is reset to a 0-based
            // index for each body row.
            int beginColumn = 1;
            int beginRow = 1;

            var rowCountDt = detailTable.Count;
            // Row definitions are set up before any cell is placed; the second call is passed the
            // article count as beginRow - 1 + count, so three articles give 3.
            TableHelper.InitRows(beginRow, 60, gridTb);
            TableHelper.InitRows(beginRow - 1 + rowCountDt, gridTb);

            // Maps a column name to the editor kind passed to TableHelper. The body loop also
            // reads these keys by position, so the project table's text columns must match the
            // keys in count and in the order written here, and each text-type column name must be
            // one of the keys.
            Dictionary<string, string> dict = new Dictionary<string, string>()
            {
                {TechReviewArticlesTab.Ch,TechReviewArticlesTab.Check},
                {TechReviewArticlesTab.TechReviewComment,TechReviewArticlesTab.TextBoxReadOnly},
                {TechReviewArticlesTab.FwDesignResponses,TechReviewArticlesTab.TextBoxReadOnly},
                {TechReviewArticlesTab.CaoDesignResponses,TechReviewArticlesTab.TextBoxReadOnly},
                {TechReviewArticlesTab.AnnotationPage,TechReviewArticlesTab.Text},
                {TechReviewArticlesTab.Annotation,TechReviewArticlesTab.TextBox},
                {TechReviewArticlesTab.Attachment,TechReviewArticlesTab.Attachment},
                {TechReviewArticlesTab.AttPageNumber,TechReviewArticlesTab.TextBox},
                {TechReviewArticlesTab.FileNodeNew,TechReviewArticlesTab.MultiComboBox}
            };

            // Options of the PageTohyp select list feed the multi-select column; if that list is
            // missing, the collection stays empty and the column falls back to a text box.
            var selectPageList = new ObservableCollection<string>();
            var selectInfo = prjInfo.SelectList.Where(c => c.Name == "PageTohyp").FirstOrDefault();
            if (selectInfo != null)
            {
                foreach (var option in selectInfo.OptionList)
                {
                    selectPageList.Add(option.Value);
                }
                // A blank entry is put first when absent, which gives the drop-down a way to show
                // no choice.
                if (!selectPageList.Contains(""))
                {
                    selectPageList.Insert(0, "");
                }
            }
            foreach (var item in projectTable.TabColumns)
            {
                // A column with no width gets an Auto column; otherwise the width must parse as a
                // number and is padded by 15 pixels, so a width of "120" yields a 135-pixel
                // column.
                if (string.IsNullOrEmpty(item.Width))
                {
                    TableHelper.InitColumns(beginRow, 50, gridTb, GridUnitType.Auto);
                }
                else
                {
                    TableHelper.InitColumns(beginRow, Convert.ToDouble(item.Width) + 15, gridTb, GridUnitType.Pixel);
                }
                // Header cells go in row 0 with the column's display name, one per table column.
                var tb = TableHelper.CreateTextBlock(item.Name, 0, beginColumn - 1, 1, 1, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground);
                gridTb.Children.Add(tb);
                beginColumn++;
            }
            if (detailTable != null)
            {
                // An extra 100-pixel column with a blank header is added for the row buttons only
                // when at least one article is editable.
                if (detailTable.Any(c => c.IsCanEdit))
                {
                    TableHelper.InitColumns(beginRow, 100, gridTb, GridUnitType.Pixel);
                    var tb = TableHelper.CreateTextBlock("", 0, beginColumn - 1, 1, 1, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground);
                    gridTb.Children.Add(tb);
                }
            }
            // Running display number for the identity column; it advances only when a number is
            // actually shown, so the numbering has no gaps.
            int beginShowNo = 1;
            #region 创建body
            foreach (var itemRow in detailTable)
            {
                // Body cells use 0-based column indexes, so the counter restarts at 0 for each
                // article; merBeginColumn and mergeValue stay at 0 and empty and are passed
                // through unchanged.
                beginColumn = 0;
                int merBeginColumn = 0;
                string mergeValue = string.Empty;
                int valueper = 1;
                int mergePer = 1;
                if (beginRow <= detailTable.Count)
                {
                    // Both spans are computed over the whole list, not the current row, so they
                    // are the same for every article. mergePer is -1 when any article has TagState
                    // "0", otherwise one more than the number of articles without an id; for
                    // example, two of three articles with a null id give 3.
                    if (detailTable.Any(c => c.TagState == "0"))
                        mergePer = -1;
                    else
                        mergePer = detailTable.Count(c => c.TechReviewArticlesId == null) + 1;
                    // valueper is -1 when any article is flagged IsSpecFirstRow; otherwise no
                    // article is flagged, the count is 0, and it becomes 1. A span of 0 or less
                    // suppresses the cells that use it.
                    if (detailTable.Any(c => c.IsSpecFirstRow))
                        valueper = -1;
                    else
                        valueper = detailTable.Count(c => c.IsSpecFirstRow) + 1;
                }
                foreach (var itemColumn in projectTable.TabColumns)
                {
                    // The column's field type comes from the validation entry with the same Code;
                    // every non-identity column needs such an entry, because its Type is read
                    // without a null check.
                    var validateInfo = prjInfo.ValidateList.FirstOrDefault(c => c.Code == itemColumn.Code);
                    //创建序号
                    if (itemColumn.Identity)
                    {
                        // With valueper at -1, no row shows a sequence number and beginShowNo
                        // never advances.
                        if (valueper > 0)
                        {
                            var tb = TableHelper.CreateTextBlock(beginShowNo.ToString(), beginRow, beginColumn, 0.5, 0.5, System.Windows.HorizontalAlignment.Center, valueper, 1);
                            gridTb.Children.Add(tb);
                            beginShowNo++;
                        }
                    }
                    //创建内容
                    else if (string.IsNullOrEmpty(validateInfo.Type) || validateInfo.Type == FileVerification.Common.Entities.Constants.TextFieldType)
                    {
                        int HirBoxSpan = valueper;
                        // The dict key at this column's position decides which branch runs below,
                        // while the editor kind itself is looked up by the column's name.
                        var textBoxBind = dict.Keys.ToArray()[beginColumn];
                        // Only the Ch column takes the list-wide mergePer as its row span; every
                        // other column spans one row.
                        if (textBoxBind == TechReviewArticlesTab.Ch)
                        {
                            HirBoxSpan = mergePer;
                        }
                        else
                        {
                            HirBoxSpan = 1;
                        }
                        if (textBoxBind == TechReviewArticlesTab.FileNodeNew)
                        {
                            if (selectPageList.Count > 0)
                            {
                                // The stored value is a semicolon-separated list with blank pieces
                                // dropped, so "A;;B" preselects A and B, and a null value
                                // preselects nothing.
                                var defaultItems = (itemRow.FileNodeNew ?? "").Split(';').Where(c => c != "").ToArray();
                                CheckComboBoxData cbd = new CheckComboBoxData();
                                cbd.Items = selectPageList;
                                cbd.SelectItems = new ObservableCollection<string>(defaultItems);
                                var txtcom = TableHelper.CreateMultiComboBox(itemRow, TechReviewArticlesTab.MultiComboBox, beginRow, beginColumn, cbd, itemRow.FileNodeNew, 0, null, gridTb.DataContext, true, true, true);
                                gridTb.Children.Add(txtcom);
                            }
                            else
                            {
                                // Without options, the column is shown as a left-aligned text box
                                // bound to the same row.
                                var textBox = TableHelper.CreateTextBox(itemRow, dict[itemColumn.Name], beginRow, beginColumn, merBeginColumn, mergeValue, 0.5, 0.5, HirBoxSpan, 1, false, null, Convert.ToDouble(itemColumn.Width.ToDecimal()), true, HorizontalAlignment.Left);
                                gridTb.Children.Add(textBox);
                            }
                        }
                        else if (textBoxBind == TechReviewArticlesTab.Ch)
                        {
                            // A mergePer of -1 leaves this cell out; otherwise the box spans
                            // mergePer rows starting at the current one.
                            if (HirBoxSpan > 0)
                            {
                                var textBox = TableHelper.CreateTextBox(itemRow, dict[itemColumn.Name], beginRow, beginColumn, merBeginColumn, mergeValue, 0.5, 0.5, HirBoxSpan, 1, textBoxBind == TechReviewArticlesTab.AnnotationPage, null, Convert.ToDouble(itemColumn.Width.ToDecimal()), true, HorizontalAlignment.Center);
                                gridTb.Children.Add(textBox);
                            }
                        }
                        else
                        {
                            // The remaining text columns each get a one-row box, so their span
                            // check always passes; Annotation is left-aligned and AnnotationPage
                            // and the other columns are centered.
                            if (textBoxBind == TechReviewArticlesTab.AnnotationPage)
                            {
                                if (HirBoxSpan > 0)
                                {
                                    var textBox = TableHelper.CreateTextBox(itemRow, dict[itemColumn.Name], beginRow, beginColumn, merBeginColumn, mergeValue, 0.5, 0.5, HirBoxSpan, 1, true, null, Convert.ToDouble(itemColumn.Width.ToDecimal()), true, HorizontalAlignment.Center);
                                    gridTb.Children.Add(textBox);
                                }
                            }
                            else
                            {
                                if (HirBoxSpan > 0)
                                {
                                    var textBox = TableHelper.CreateTextBox(itemRow, dict[itemColumn.Name], beginRow, beginColumn, merBeginColumn, mergeValue, 0.5, 0.5, HirBoxSpan, 1, true, null, Convert.ToDouble(itemColumn.Width.ToDecimal()), true, textBoxBind == TechReviewArticlesTab.Annotation ? HorizontalAlignment.Left : HorizontalAlignment.Center);
                                    gridTb.Children.Add(textBox);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Columns whose validation type is not a text field get an empty cell so
                        // the grid stays filled.
                        var emptyText = TableHelper.CreateTextBlock("", beginRow, beginColumn, 0.5, 0.5, System.Windows.HorizontalAlignment.Center, 1, 1);
                        gridTb.Children.Add(emptyText);
                    }
                    // Advancing the index keeps the cell position and the positional dict lookup
                    // in step with the current column.
                    beginColumn++;
                }
                var bindAttributesTb = new Dictionary<string, string>()
                {
                    {TechReviewArticlesTab.Tag,projectTable.Id},
                };
                #region 添加删除按钮
                // The button cell sits in the column right after the data columns, where
                // beginColumn now points. Both buttons share one RowEditData that wraps this
                // article, and the handler names passed in are handed to TableHelper along with
                // it.
                if (itemRow.IsCanEdit)
                {
                    // Right and bottom borders of 0.5 match the cell lines drawn by the other
                    // cells.
                    Border bk = new Border() { BorderBrush = new SolidColorBrush(Colors.Gray), BorderThickness = new Thickness(0, 0, 0.5, 0.5) };
                    var trd = new RowEditData<TechReviewArticles>() { CurrentRowData = itemRow };
                    var sp = new StackPanel();
                    var btn = TableHelper.CreateButton(ButtonBind.Add, 40, addProjectSpecialized, trd, HorizontalAlignment.Center);
                    btn.Margin = new Thickness(0, 0, 10, 0);
                    sp.Children.Add(btn);
                    btn = TableHelper.CreateButton(ButtonBind.Delete, 40, deleteProjectSpecialized, trd, HorizontalAlignment.Center);
                    sp.Children.Add(btn);
                    sp.Orientation = Orientation.Horizontal;
                    sp.HorizontalAlignment = HorizontalAlignment.Center;
                    sp.VerticalAlignment = VerticalAlignment.Center;
                    bk.Child = sp;
                    Grid.SetRow(bk, beginRow);
                    Grid.SetRowSpan(bk, 1);
                    Grid.SetColumn(bk, beginColumn);
                    Grid.SetColumnSpan(bk, 1);
                    gridTb.Children.Add(bk);
                }
                else
                {
                    // Read-only rows get an empty cell in the button column so the row's layout
                    // stays consistent.
                    var emptyText = TableHelper.CreateTextBlock("", beginRow, beginColumn, 0.5, 0.5, System.Windows.HorizontalAlignment.Center, 1, 1);
                    gridTb.Children.Add(emptyText);
                }
                #endregion
                // Moves to the next grid row for the next article.
                beginRow++;
            }
            #endregion
            // Adds one more Auto column to hold the header add button placed next.
            TableHelper.InitColumns(1, 30, gridTb, GridUnitType.Auto);
            // The header add button sits one column past the data columns and tags its command
            // with the first row's Group, so every row is expected to share one group; an empty
            // list gives no group.
            var tb2 = TableHelper.CreateButton(ButtonBind.Add, 0, projectTable.TabColumns.Count + 1, 1, 1, 60, addProjectSpecialized, $"AddNewRow-{detailTable.FirstOrDefault()?.Group}", HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground);
            gridTb.Children.Add(tb2);
            // EndInit closes the BeginInit above; UpdateLayout then runs measure and arrange at
            // once, so the new cells have their sizes when the method returns.
            gridTb.EndInit();
            gridTb.UpdateLayout();
        }
        #endregion
    }
}
