/*
 * Builds two WPF grid layouts for evaluation tables from project data: a detail table of
 * TechReviewArticles rows and a primary table of PrimaryEvaluateInfo rows. The detail builder
 * filters the articles by several project items and groups them by TitleNum and Title. It lays out
 * merged cells, bound text boxes and per-row button panels, and its checkboxes write "是" or "否"
 * back into project items through three handlers. Those handlers share a reentrancy flag and the
 * view model stored by BuildDetailEvaluateGrid. The primary builder reads its columns from the
 * project table whose Pid matches the element's Id attribute, merges repeated values with row
 * spans, and wraps the result in a border added to the target grid. Both builders clear the target
 * grid inside BeginInit and EndInit, so each call replaces the previous layout.
 */
using DevExpress.XtraRichEdit;
using FileVerification.Business.DataManager;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModel;
using FileVerification.WPFBase.Core;
using FileVerification.WPFBase.CustomControls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using System.Xml.Linq;
using Constant = FileVerification.WPFBase.Core.Constant;

namespace FileVerification.WPF.Areas.Pelterix
{
    /// <summary>
    /// Overrides the three grid-building entry points of BuildEvaluateBuss; the detail entry also
    /// remembers the view model so that the checkbox handlers can refresh it after writing project
    /// values.
    /// </summary>
    public class BuildEvaluateGrid_Pelterix : BuildEvaluateBuss
    {
        /// <summary>
        /// Reentrancy guard shared by the three checkbox handlers. It is true while a handler runs,
        /// so when a handler sets the paired checkbox's IsChecked from code, the event that
        /// assignment raises returns at once instead of writing the shared project item a second
        /// time and refreshing twice.
        /// </summary>
        private bool _changedByCode;

        /// <summary>
        /// Stores detailVm before building, because the checkbox handlers refresh only when
        /// ViewModel is a DetailEvaluateViewModel; the two primary entries below never set it. The
        /// Constant values are forwarded as the identifiers handed to the add and delete buttons.
        /// </summary>
        public override void BuildDetailEvaluateGrid(ViewModel.DetailEvaluateViewModel detailVm,  XElement detailEvaElement, ProjectEditInfo prjInfo, ThreadSafeObservableCollection<TechReviewArticles> detailTable, Grid GridTb,string tabId="")
        {
            this.ViewModel = detailVm;

            CreatePelterixDetailTable(GridTb, detailEvaElement, prjInfo, Constant.AddProjectSpecialized, Constant.DeleteProjectSpecialized, Constant.AddChildProjectSpecialized, Constant.TabKeyDown, detailTable);
        }

        /// <summary>
        /// Forwards to the same primary builder as BuildPrimaryEvaluateSwbGrid with the same
        /// constants, so both entries produce identical layouts for the same input; ViewModel is
        /// left as it was.
        /// </summary>
        public override void BuildPrimaryEvaluateGrid(ViewModel.PrimaryEvaluateTableViewModel detailVm,  XElement primaryEvaElement, ProjectEditInfo prjInfo, ThreadSafeObservableCollection<PrimaryEvaluateInfo> detailTable, Grid GridTb,  string tabId = "")
        {
            CreatePelterixPrimaryTable(GridTb, primaryEvaElement, prjInfo, Constant.AddProjectSpecialized, Constant.DeleteProjectSpecialized, Constant.TabKeyDown, detailTable);
        }

        /// <summary>
        /// Same call as BuildPrimaryEvaluateGrid; the two entry points differ only in which
        /// override the caller invokes.
        /// </summary>
        public override void BuildPrimaryEvaluateSwbGrid(ViewModel.PrimaryEvaluateTableViewModel detailVm, XElement primaryEvaElement, ProjectEditInfo prjInfo, ThreadSafeObservableCollection<PrimaryEvaluateInfo> detailTable, Grid GridTb, string tabId = "")
        {
            CreatePelterixPrimaryTable(GridTb, primaryEvaElement, prjInfo, Constant.AddProjectSpecialized, Constant.DeleteProjectSpecialized, Constant.TabKeyDown, detailTable);
        }

        /// <summary>
        /// Rebuilds gridTb as an eight-column table: seven data columns driven by columnList plus a
        /// last column holding the header checkboxes and each row's button panel. Each article left
        /// after filtering gets one grid row under a single header row, and cells are merged per
        /// (TitleNum, Title) group and per FileNodeNew and Name value.
        /// </summary>
        public void CreatePelterixDetailTable(Grid gridTb, XElement detailEvaElement, ProjectEditInfo prjInfo, string addProjectSpecialized = null, string deleteProjectSpecialized = null, string AddChildProjectSpecialized = null, string routedEventHandler = null, ThreadSafeObservableCollection<TechReviewArticles> techReviewList = null)
        {
            // Nothing is cleared when either argument is null, so the grid keeps whatever it
            // showed before.
            if (techReviewList == null || gridTb == null)
            {
                return;
            }


            // Value of the project item under the first lookup key; the same item is fetched again
            // as prjitem below, and this value decides which of the two content articles is
            // hidden.
            string zne = prjInfo.AllProjectNumberList.Where(x => x.WordFieldName == "变更前未完成工程量、变更前未发生费用").Select(x => x.Value).FirstOrDefault();


            List<TechReviewArticles> techReviewTable = new List<TechReviewArticles>();
            // Exactly one of the two content articles is removed: any value other than "4.7",
            // including null when the item is missing, drops BG_WWC_CONTENT and keeps
            // BG_WWC_CONTENT1, while "4.7" does the reverse.
            if (zne != "4.7")
            {
                techReviewTable = techReviewList.Where(x => x.FieldCode != "BG_WWC_CONTENT").ToList();
            }
            else
            {
                techReviewTable = techReviewList.Where(x => x.FieldCode != "BG_WWC_CONTENT1").ToList();
            }

            // The fee article BG_WWC_FEE stays only when this item's value is exactly "是"; a
            // missing item counts as not "是". This item is also the Tag of the first header
            // checkbox, so toggling that box changes which articles appear the next time this
            // method runs.
            var prjitem = prjInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == "变更前未完成工程量、变更前未发生费用");
            if (prjitem?.Value != "是")
            {
                techReviewTable = techReviewTable.Where(x => x.FieldCode != "BG_WWC_FEE").ToList();
            }
            // Second gate: the BG_ZJGC_YF article, which gets the four-row sub-grid further down,
            // stays only when the item under the second key holds "是"; this item is the Tag of the
            // second header checkbox.
            var prjItem = prjInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == "变更前有无在建工程");
            if (prjItem?.Value != "是")
            {
                techReviewTable = techReviewTable.Where(x => x.FieldCode != "BG_ZJGC_YF").ToList();
            }


            if (techReviewTable == null)
            {
                return;
            }

            // BeginInit defers layout while all children and definitions are replaced; the EndInit
            // at the end of the method closes it, and no return lies between the two.
            gridTb.BeginInit();
            gridTb.Children.Clear();
            gridTb.RowDefinitions.Clear();
            gridTb.ColumnDefinitions.Clear();
            // Data rows start at 1 because row 0 is the header; col is 1-based during the header
            // loop and is reset to 0 for data cells.
            int row = 1;
            int col = 1;
            int contentRow = techReviewTable.Count;
            // One header row with 120 as its size, then contentRow more rows, one per filtered
            // article; row - 1 is 0 here, so 9 articles give 10 grid rows in total.
            TableHelper.InitRows(1, 120, gridTb);
            TableHelper.InitRows(row - 1 + contentRow, gridTb);

            // The keys fix the order and identity of the seven data columns, and the switch below
            // dispatches on them; the header shows the key, not the value. Only the TitleNum and
            // Title values are read later, and both are overwritten with each group's key before
            // its rows are drawn.
            Dictionary<string, string> columnList = new Dictionary<string, string>();
            columnList.Add("TitleNum", "编号");
            columnList.Add("Title", "节点标题");
            columnList.Add("FileNode", "文件内容");
            columnList.Add("FileNode1", "Name");
            columnList.Add("Title1", "Title");
            columnList.Add("GroupName", "Options");
            columnList.Add("Options", "FileNodeNew");

            // Pixel widths matched to columnList by position, 70 for TitleNum through 120 for
            // Options; each gets 15 added, so the first column is 85 pixels wide. The array is
            // indexed by col - 1 and must stay as long as columnList.
            float[] arraycolumnPre = new float[] { 70f, 200f, 150f, 100f, 100f, 150f, 120f };

            // Column positions rely on the dictionary enumerating its entries in the order they
            // were added.
            foreach (var item in columnList)
            {
                TableHelper.InitColumns(1, Convert.ToDouble(arraycolumnPre[col - 1]) + 15, gridTb, System.Windows.GridUnitType.Pixel);
                var itemName = item.Key;
                // Only the GroupName header gets a fixed two-line caption; every other header
                // shows its key text.
                if (item.Key == "GroupName")
                {
                    itemName = "浮动月平均工资" + System.Environment.NewLine + "（现场核查（0.01万元）";
                }
                gridTb.Children.Add(TableHelper.CreateTextBlock(itemName, 0, col - 1, 1, 1, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground));
                col++;

            }

            // Eighth column of 170 pixels, at index 7 since the loop has left col at 8; it holds
            // the checkbox pair in the header and the button panels in data rows.
            TableHelper.InitColumns(1, 170, gridTb, System.Windows.GridUnitType.Pixel);
            TableHelper.CreateTextBlock("", 0, col - 1, 1, 1, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground);

            //创建一个边框
            Border borderNew = new Border()
            {
                BorderBrush = new SolidColorBrush(Colors.Gray),
                BorderThickness = new Thickness(1)
            };
            // Header cell of the eighth column: a vertical pair of checkboxes, each writing "是" or
            // "否" to its own project item through CheckBoxNew_Checked2.
            StackPanel stackPanelNew = new StackPanel();
            stackPanelNew.Orientation = Orientation.Vertical;
            stackPanelNew.VerticalAlignment = VerticalAlignment.Center;
            stackPanelNew.HorizontalAlignment = HorizontalAlignment.Stretch;

            // This local shadows the checkBoxNew field, so the field is not assigned here; the
            // fields are set only in the BG_ZJGC_YF branch.
            var checkBoxNew = new CheckBox();
            checkBoxNew.Content = "是";
            // Checked when prjitem holds "是"; a missing item reads as an empty string and leaves
            // the box unchecked. The state is set before the handlers are attached, so building
            // the grid does not fire them.
            checkBoxNew.IsChecked = (prjitem?.Value ?? "") == "是";
            checkBoxNew.Foreground = new SolidColorBrush(Colors.Gray);
            checkBoxNew.Tag = prjitem;
            checkBoxNew.Checked += CheckBoxNew_Checked2;
            checkBoxNew.Unchecked += CheckBoxNew_Checked2;
            checkBoxNew.VerticalContentAlignment = VerticalAlignment.Center;
            checkBoxNew.VerticalAlignment = VerticalAlignment.Center;
            stackPanelNew.Children.Add(checkBoxNew);

            // Also a local that shadows the field of the same name. Its checked state and Tag
            // follow prjItem, the second gate item, not prjitem.
            var checkBoxNew3 = new CheckBox();
            checkBoxNew3.Margin = new Thickness(0, 5, 0, 0);
            checkBoxNew3.Content = "否";
            checkBoxNew3.IsChecked = (prjItem?.Value ?? "") == "是";
            checkBoxNew3.Foreground = new SolidColorBrush(Colors.Gray);
            checkBoxNew3.Tag = prjItem;
            checkBoxNew3.Checked += CheckBoxNew_Checked2;
            checkBoxNew3.Unchecked += CheckBoxNew_Checked2;
            checkBoxNew3.VerticalContentAlignment = VerticalAlignment.Center;
            checkBoxNew3.VerticalAlignment = VerticalAlignment.Center;
            stackPanelNew.Children.Add(checkBoxNew3);

            borderNew.Child = stackPanelNew;

            // Placed in header row 0 at column index 7, the column added just above.
            Grid.SetRow(borderNew, 0);
            Grid.SetColumn(borderNew, col - 1);
            gridTb.Children.Add(borderNew);

            //分组数据
            foreach (var groupItem in techReviewTable.GroupBy(x => new
            {
                x.TitleNum,
                x.Title
            }).ToList())
            {

                // Overwrites the two dictionary values with the group's key, so the TitleNum and
                // Title cases draw the group text rather than the header captions.
                columnList["TitleNum"] = groupItem.Key.TitleNum;
                columnList["Title"] = groupItem.Key.Title;
                // isFirst marks the first article of the group, which alone draws the group-wide
                // TitleNum and Title cells; the later articles rely on its row span.
                var isFirst = false;
                var index = 0;
                // Sub-groups used for merging: by FileNodeNew for the Options column and by Name
                // for the FileNode column. GroupBy keeps source order inside each group, so a
                // sub-group's first element is the earliest article with that value.
                var groups = groupItem.GroupBy(y => y.FileNodeNew).ToList();
                var grouphead = groupItem.GroupBy(y => y.Name).ToList();
                foreach (TechReviewArticles groupValue in groupItem.ToList())
                {
                    // index++ == 0 is true only on the first pass: index 0 gives true and moves
                    // index to 1, every later pass gives false.
                    isFirst = index++ == 0;

                    // Each article walks all seven columns; col is reset to 0 in the TitleNum case
                    // and incremented after every case, so the cases see col 0 to 6 and the loop
                    // leaves col at 7 for the button column.
                    foreach (var columnItem in columnList)
                    {
                        var key = columnItem.Key;

                        switch (key)
                        {
                            case "TitleNum":
                                {
                                    col = 0;
                                    if (isFirst)
                                    {
                                        // Row span is groupItem.Count(), so a group of 3 articles
                                        // gets one TitleNum cell covering rows row to row + 2.
                                        gridTb.Children.Add(TableHelper.CreateTextBlock(columnItem.Value, row, col, 0.5, 0.5, HorizontalAlignment.Center, groupItem.Count(), 1, null));
                                    }
                                    break;
                                }
                            case "Title":
                                {
                                    if (isFirst)
                                    {
                                        // A non-empty FieldCode on the first article turns the
                                        // Title cell into a label, a bound input and a unit label;
                                        // otherwise the group title is drawn as plain text.
                                        if (!string.IsNullOrEmpty(groupValue.FieldCode))
                                        {
                                            // Project item whose WordFieldName equals the
                                            // article's FieldCode; it may be null, and the binding
                                            // below then has no source.
                                            var info = prjInfo.AllProjectNumberList.Where(x => x.WordFieldName == groupValue.FieldCode).FirstOrDefault();
                                            // The title is split into the text before and after
                                            // the input: "#value#" is removed and the rest split
                                            // on '|', so "Length#value#|m" gives ["Length", "m"].
                                            // vals[1] is read below, so the title needs a '|'.
                                            var vals = columnItem.Value.Replace("#value#", "").Split('|');

                                            Border borderadd = new Border()
                                            {
                                                BorderBrush = new SolidColorBrush(Colors.Gray),
                                                BorderThickness = new Thickness(0, 0, 0.5, 0.5)
                                            };
                                            StackPanel stackPaneladd = new StackPanel();
                                            stackPaneladd.Orientation = Orientation.Horizontal;
                                            stackPaneladd.VerticalAlignment = VerticalAlignment.Stretch;
                                            stackPaneladd.HorizontalAlignment = HorizontalAlignment.Stretch;

                                            // Read-only, borderless label with a transparent
                                            // background showing vals[0], capped at 90 pixels
                                            // wide.
                                            var fieldTextBox = new FieldTextBox();
                                            fieldTextBox.Background = new SolidColorBrush(Colors.Transparent);
                                            fieldTextBox.IsReadOnly = true;
                                            fieldTextBox.MaxWidth = 90;
                                            fieldTextBox.BorderThickness = new Thickness(0);
                                            fieldTextBox.HorizontalAlignment = HorizontalAlignment.Left;
                                            fieldTextBox.VerticalAlignment = VerticalAlignment.Center;
                                            fieldTextBox.TextWrapping = TextWrapping.Wrap;
                                            fieldTextBox.Text = vals[0];
                                            stackPaneladd.Children.Add(fieldTextBox);

                                            // Editable 40-pixel input; UndoLimit 0 turns off the
                                            // undo history and AcceptsReturn lets Enter insert a
                                            // line break.
                                            var currRectText = new FieldTextBox();
                                            currRectText.HorizontalAlignment = HorizontalAlignment.Stretch;
                                            currRectText.HorizontalContentAlignment = HorizontalAlignment.Left;
                                            currRectText.VerticalAlignment = VerticalAlignment.Center;
                                            currRectText.VerticalContentAlignment = VerticalAlignment.Center;
                                            currRectText.TextWrapping = TextWrapping.Wrap;
                                            currRectText.Margin = new Thickness(5);
                                            currRectText.UndoLimit = 0;
                                            currRectText.AcceptsReturn = true;
                                            currRectText.MinHeight = 23;
                                            currRectText.Width = 40;
                                            currRectText.IsEnabled = true;
                                            //创建数据对象的绑定
                                            var binding = new Binding();
                                            // TwoWay binding to the project item's Value, so
                                            // edited text is written back into the item held by
                                            // prjInfo when the binding updates, by default when
                                            // the box loses focus.
                                            binding.Source = info;
                                            binding.Path = new PropertyPath("Value");
                                            binding.Mode = BindingMode.TwoWay;

                                            currRectText.SetBinding(TextBox.TextProperty, binding);
                                            // info comes from FirstOrDefault, so a FieldCode with
                                            // no matching project item gets no validation rule.
                                            var ValidRegex = prjInfo.ValidateList.Where(x => info != null && x.Id == info.Id).Select(x => x.InputValid).FirstOrDefault();
                                            if (ValidRegex != null)
                                            {
                                                currRectText.ValidRegex = ValidRegex;
                                            }

                                            stackPaneladd.Children.Add(currRectText);
                                            // Unit label showing vals[1], mirroring the label
                                            // before the input.
                                            var fieldTextBox1 = new FieldTextBox();
                                            fieldTextBox1.Background = new SolidColorBrush(Colors.Transparent);
                                            fieldTextBox1.IsReadOnly = true;
                                            fieldTextBox1.MaxWidth = 90;
                                            fieldTextBox1.BorderThickness = new Thickness(0);
                                            fieldTextBox1.HorizontalAlignment = HorizontalAlignment.Left;
                                            fieldTextBox1.VerticalAlignment = VerticalAlignment.Center;
                                            fieldTextBox1.TextWrapping = TextWrapping.Wrap;
                                            fieldTextBox1.Text = vals[1];
                                            stackPaneladd.Children.Add(fieldTextBox1);

                                            borderadd.Child = stackPaneladd;

                                            // The whole label, input and unit panel sits in column
                                            // 1 and spans every row of the group, 3 rows for a
                                            // 3-article group.
                                            Grid.SetRow(borderadd, row);
                                            Grid.SetRowSpan(borderadd, groupItem.Count());
                                            Grid.SetColumn(borderadd, col);
                                            Grid.SetColumnSpan(borderadd, 1);
                                            gridTb.Children.Add(borderadd);
                                        }
                                        else
                                        {
                                            // Plain group title spanning the group's rows like the
                                            // TitleNum cell.
                                            gridTb.Children.Add(TableHelper.CreateTextBlock(columnItem.Value, row, col, 0.5, 0.5, HorizontalAlignment.Center, groupItem.Count(), 1, null));
                                        }



                                    }
                                    break;
                                }
                            case "Options":
                                {

                                    // Draws the FileNodeNew cell only on the article whose Idx
                                    // equals the first Idx of its FileNodeNew sub-group; the other
                                    // members draw nothing in this column. The span is the
                                    // sub-group size counted from this row downward, so equal
                                    // FileNodeNew values are expected on adjacent rows.
                                    if (groups.Count() > 0 && groups.Any(x => x.Key == groupValue.FileNodeNew && x.Select(y => y.Idx).FirstOrDefault() == groupValue.Idx))
                                    {
                                        gridTb.Children.Add(TableHelper.CreateTextBlock(groupValue.FileNodeNew, row, col, 0.5, 0.5, HorizontalAlignment.Center, groups.Where(x => x.Key == groupValue.FileNodeNew).Select(y => y.Count()).FirstOrDefault(), 1, null));
                                    }
                                    break;
                                }
                            case "FileNode":
                                {
                                    // The BG_ZJGC_YF article replaces the FileNode, FileNode1,
                                    // Title1 and GroupName cells with one four-row sub-grid
                                    // spanning those four columns; the later cases and the button
                                    // panel skip this article.
                                    if (groupValue.FieldCode == "BG_ZJGC_YF")
                                    {
                                        // Four project items are looked up by fixed WordFieldName:
                                        // the main value, the option item shared by the two
                                        // checkboxes, and the two values bound in the third and
                                        // fourth sub-grid rows.
                                        var valueInfo1 = prjInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == "BG_ZJGC_YF");
                                        var optionInfo = prjInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == "ZJGC_FIELD_2");
                                        var valueInfo3 = prjInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == "ZJGC_FIELD_3");
                                        var valueInfo4 = prjInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == "ZJGC_FIELD_4");

                                        Border borderZjgc = new Border()
                                        {
                                            BorderBrush = new SolidColorBrush(Colors.Gray),
                                            BorderThickness = new Thickness(0, 0, 0.5, 0.5)
                                        };
                                        // Four rows, each holding one Border at column 0; the
                                        // second row holds only an empty label.
                                        Grid gridZjgc = new Grid();
                                        TableHelper.InitRows(4, gridZjgc);

                                        //第一行
                                        Border borderLine1 = new Border()
                                        {
                                            BorderBrush = new SolidColorBrush(Colors.Gray),
                                            BorderThickness = new Thickness(0)
                                        };
                                        StackPanel stackPanelLine1 = new StackPanel();
                                        stackPanelLine1.Orientation = Orientation.Horizontal;
                                        stackPanelLine1.VerticalAlignment = VerticalAlignment.Stretch;
                                        stackPanelLine1.HorizontalAlignment = HorizontalAlignment.Stretch;

                                        // Labels in this sub-grid are created with empty text, so
                                        // each row shows just its input or checkbox.
                                        var labelLine1 = new FieldTextBox();
                                        labelLine1.Background = new SolidColorBrush(Colors.Transparent);
                                        labelLine1.IsReadOnly = true;
                                        labelLine1.MaxWidth = 250;
                                        labelLine1.BorderThickness = new Thickness(0);
                                        labelLine1.HorizontalAlignment = HorizontalAlignment.Left;
                                        labelLine1.VerticalAlignment = VerticalAlignment.Center;
                                        labelLine1.TextWrapping = TextWrapping.Wrap;
                                        labelLine1.Text = "";
                                        stackPanelLine1.Children.Add(labelLine1);

                                        var inputLine1 = new FieldTextBox();
                                        inputLine1.HorizontalAlignment = HorizontalAlignment.Stretch;
                                        inputLine1.HorizontalContentAlignment = HorizontalAlignment.Left;
                                        inputLine1.VerticalAlignment = VerticalAlignment.Center;
                                        inputLine1.VerticalContentAlignment = VerticalAlignment.Center;
                                        inputLine1.TextWrapping = TextWrapping.Wrap;
                                        inputLine1.Margin = new Thickness(5);
                                        inputLine1.UndoLimit = 0;
                                        inputLine1.AcceptsReturn = true;
                                        inputLine1.MinHeight = 23;
                                        inputLine1.Width = 40;
                                        inputLine1.IsEnabled = true;
                                        var bindingLine1 = new Binding();
                                        bindingLine1.Source = valueInfo1;
                                        bindingLine1.Path = new PropertyPath("Value");
                                        bindingLine1.Mode = BindingMode.TwoWay;
                                        inputLine1.SetBinding(TextBox.TextProperty, bindingLine1);
                                        // This lookup reads valueInfo1.Id with no null check,
                                        // unlike the Title branch, so the BG_ZJGC_YF project item
                                        // must exist; the same holds for valueInfo3 and valueInfo4
                                        // below.
                                        var validRegex = prjInfo.ValidateList.Where(x => x.Id == valueInfo1.Id).Select(x => x.InputValid).FirstOrDefault();
                                        if (validRegex != null)
                                        {
                                            inputLine1.ValidRegex = validRegex;
                                        }
                                        stackPanelLine1.Children.Add(inputLine1);

                                        var unitLine1 = new FieldTextBox();
                                        unitLine1.Background = new SolidColorBrush(Colors.Transparent);
                                        unitLine1.IsReadOnly = true;
                                        unitLine1.MaxWidth = 90;
                                        unitLine1.BorderThickness = new Thickness(0);
                                        unitLine1.HorizontalAlignment = HorizontalAlignment.Left;
                                        unitLine1.VerticalAlignment = VerticalAlignment.Center;
                                        unitLine1.TextWrapping = TextWrapping.Wrap;
                                        unitLine1.Text = "";
                                        stackPanelLine1.Children.Add(unitLine1);

                                        borderLine1.Child = stackPanelLine1;
                                        Grid.SetRow(borderLine1, 0);
                                        Grid.SetColumn(borderLine1, 0);
                                        gridZjgc.Children.Add(borderLine1);

                                        //第二行
                                        Border borderLine2 = new Border()
                                        {
                                            BorderBrush = new SolidColorBrush(Colors.Gray),
                                            BorderThickness = new Thickness(0)
                                        };
                                        StackPanel stackPanelLine2 = new StackPanel();
                                        stackPanelLine2.Orientation = Orientation.Horizontal;
                                        stackPanelLine2.VerticalAlignment = VerticalAlignment.Stretch;
                                        stackPanelLine2.HorizontalAlignment = HorizontalAlignment.Stretch;

                                        var labelLine2 = new FieldTextBox();
                                        labelLine2.Background = new SolidColorBrush(Colors.Transparent);
                                        labelLine2.IsReadOnly = true;
                                        labelLine2.MaxWidth = 250;
                                        labelLine2.BorderThickness = new Thickness(0);
                                        labelLine2.HorizontalAlignment = HorizontalAlignment.Left;
                                        labelLine2.VerticalAlignment = VerticalAlignment.Center;
                                        labelLine2.TextWrapping = TextWrapping.Wrap;
                                        labelLine2.Text = "";
                                        stackPanelLine2.Children.Add(labelLine2);

                                        borderLine2.Child = stackPanelLine2;
                                        Grid.SetRow(borderLine2, 1);
                                        Grid.SetColumn(borderLine2, 0);
                                        gridZjgc.Children.Add(borderLine2);

                                        //第三行
                                        Border borderLine3 = new Border()
                                        {
                                            BorderBrush = new SolidColorBrush(Colors.Gray),
                                            BorderThickness = new Thickness(0)
                                        };
                                        StackPanel stackPanelLine3 = new StackPanel();
                                        stackPanelLine3.Orientation = Orientation.Horizontal;
                                        stackPanelLine3.VerticalAlignment = VerticalAlignment.Stretch;
                                        stackPanelLine3.HorizontalAlignment = HorizontalAlignment.Stretch;

                                        // Assigns the field, not a local, so CheckBoxNew_Checked
                                        // can flip this box; it pairs with checkBoxNew in the
                                        // fourth row, and both are tagged with optionInfo.
                                        this.checkBoxNew3 = new CheckBox();
                                        this.checkBoxNew3.Content = "";
                                        // The third-row box is checked when the option item holds
                                        // "否" and the fourth-row box when it holds "是", so any
                                        // other value, or a missing item, leaves both unchecked at
                                        // first.
                                        this.checkBoxNew3.IsChecked = (optionInfo?.Value ?? "") == "否";
                                        this.checkBoxNew3.Foreground = new SolidColorBrush(Colors.Gray);
                                        this.checkBoxNew3.Tag = optionInfo;
                                        this.checkBoxNew3.Checked += CheckBoxNew_Checked3;
                                        this.checkBoxNew3.Unchecked += CheckBoxNew_Checked3;
                                        this.checkBoxNew3.VerticalContentAlignment = VerticalAlignment.Center;
                                        this.checkBoxNew3.VerticalAlignment = VerticalAlignment.Center;
                                        stackPanelLine3.Children.Add(this.checkBoxNew3);

                                        var inputLine3 = new FieldTextBox();
                                        inputLine3.HorizontalAlignment = HorizontalAlignment.Stretch;
                                        inputLine3.HorizontalContentAlignment = HorizontalAlignment.Left;
                                        inputLine3.VerticalAlignment = VerticalAlignment.Center;
                                        inputLine3.VerticalContentAlignment = VerticalAlignment.Center;
                                        inputLine3.TextWrapping = TextWrapping.Wrap;
                                        inputLine3.Margin = new Thickness(5);
                                        inputLine3.UndoLimit = 0;
                                        inputLine3.AcceptsReturn = true;
                                        inputLine3.MinHeight = 23;
                                        inputLine3.Width = 40;
                                        inputLine3.IsEnabled = true;
                                        var bindingLine3 = new Binding();
                                        // Third-row input bound TwoWay to the ZJGC_FIELD_3 item,
                                        // with its validation rule chosen by that item's Id.
                                        bindingLine3.Source = valueInfo3;
                                        bindingLine3.Path = new PropertyPath("Value");
                                        bindingLine3.Mode = BindingMode.TwoWay;
                                        inputLine3.SetBinding(TextBox.TextProperty, bindingLine3);
                                        validRegex = prjInfo.ValidateList.Where(x => x.Id == valueInfo3.Id).Select(x => x.InputValid).FirstOrDefault();
                                        if (validRegex != null)
                                        {
                                            inputLine3.ValidRegex = validRegex;
                                        }
                                        stackPanelLine3.Children.Add(inputLine3);

                                        var unitLine3 = new FieldTextBox();
                                        unitLine3.Background = new SolidColorBrush(Colors.Transparent);
                                        unitLine3.IsReadOnly = true;
                                        unitLine3.MaxWidth = 200;
                                        unitLine3.BorderThickness = new Thickness(0);
                                        unitLine3.HorizontalAlignment = HorizontalAlignment.Left;
                                        unitLine3.VerticalAlignment = VerticalAlignment.Center;
                                        unitLine3.TextWrapping = TextWrapping.Wrap;
                                        unitLine3.Text = "";
                                        stackPanelLine3.Children.Add(unitLine3);

                                        borderLine3.Child = stackPanelLine3;
                                        Grid.SetRow(borderLine3, 2);
                                        Grid.SetColumn(borderLine3, 0);
                                        gridZjgc.Children.Add(borderLine3);

                                        //第四行
                                        Border borderLine4 = new Border()
                                        {
                                            BorderBrush = new SolidColorBrush(Colors.Gray),
                                            BorderThickness = new Thickness(0)
                                        };
                                        StackPanel stackPanelLine4 = new StackPanel();
                                        stackPanelLine4.Orientation = Orientation.Horizontal;
                                        stackPanelLine4.VerticalAlignment = VerticalAlignment.Stretch;
                                        stackPanelLine4.HorizontalAlignment = HorizontalAlignment.Stretch;

                                        // Field assignment again; with checkBoxNew3 it forms the
                                        // pair that CheckBoxNew_Checked and CheckBoxNew_Checked3
                                        // keep in opposite states.
                                        this.checkBoxNew = new CheckBox();
                                        this.checkBoxNew.Content = "";
                                        this.checkBoxNew.IsChecked = (optionInfo?.Value ?? "") == "是";
                                        this.checkBoxNew.Foreground = new SolidColorBrush(Colors.Gray);
                                        this.checkBoxNew.Tag = optionInfo;
                                        this.checkBoxNew.Checked += CheckBoxNew_Checked;
                                        this.checkBoxNew.Unchecked += CheckBoxNew_Checked;
                                        this.checkBoxNew.VerticalContentAlignment = VerticalAlignment.Center;
                                        this.checkBoxNew.VerticalAlignment = VerticalAlignment.Center;
                                        stackPanelLine4.Children.Add(this.checkBoxNew);

                                        var inputLine4 = new FieldTextBox();
                                        inputLine4.HorizontalAlignment = HorizontalAlignment.Stretch;
                                        inputLine4.HorizontalContentAlignment = HorizontalAlignment.Left;
                                        inputLine4.VerticalAlignment = VerticalAlignment.Center;
                                        inputLine4.VerticalContentAlignment = VerticalAlignment.Center;
                                        inputLine4.TextWrapping = TextWrapping.Wrap;
                                        inputLine4.Margin = new Thickness(5);
                                        inputLine4.UndoLimit = 0;
                                        inputLine4.AcceptsReturn = true;
                                        inputLine4.MinHeight = 23;
                                        inputLine4.Width = 40;
                                        inputLine4.IsEnabled = true;
                                        var bindingLine4 = new Binding();
                                        // Fourth-row input bound TwoWay to the ZJGC_FIELD_4 item
                                        // in the same way.
                                        bindingLine4.Source = valueInfo4;
                                        bindingLine4.Path = new PropertyPath("Value");
                                        bindingLine4.Mode = BindingMode.TwoWay;
                                        inputLine4.SetBinding(TextBox.TextProperty, bindingLine4);
                                        validRegex = prjInfo.ValidateList.Where(x => x.Id == valueInfo4.Id).Select(x => x.InputValid).FirstOrDefault();
                                        if (validRegex != null)
                                        {
                                            inputLine4.ValidRegex = validRegex;
                                        }
                                        stackPanelLine4.Children.Add(inputLine4);

                                        var unitLine4 = new FieldTextBox();
                                        unitLine4.Background = new SolidColorBrush(Colors.Transparent);
                                        unitLine4.IsReadOnly = true;
                                        unitLine4.MaxWidth = 350;
                                        unitLine4.BorderThickness = new Thickness(0);
                                        unitLine4.HorizontalAlignment = HorizontalAlignment.Left;
                                        unitLine4.VerticalAlignment = VerticalAlignment.Center;
                                        unitLine4.TextWrapping = TextWrapping.Wrap;
                                        unitLine4.Text = "";
                                        stackPanelLine4.Children.Add(unitLine4);

                                        borderLine4.Child = stackPanelLine4;
                                        Grid.SetRow(borderLine4, 3);
                                        Grid.SetColumn(borderLine4, 0);
                                        gridZjgc.Children.Add(borderLine4);

                                        borderZjgc.Child = gridZjgc;
                                        Grid.SetRow(borderZjgc, row);
                                        Grid.SetColumn(borderZjgc, col);
                                        // Starts at col 2, the FileNode column, and spans 4
                                        // columns up to GroupName at col 5; the cases for those
                                        // columns skip this article, so no cells overlap.
                                        Grid.SetColumnSpan(borderZjgc, 4);
                                        gridTb.Children.Add(borderZjgc);
                                    }
                                    else if (groupValue.Title == "变更前有无在建工程")
                                    {
                                        // An article whose Title is the second gate key shows its
                                        // Name across the same four columns in a single row, with
                                        // row span 1 and column span 4.
                                        gridTb.Children.Add(TableHelper.CreateTextBlock(groupValue.Name, row, col, 0.5, 0.5, HorizontalAlignment.Center, 1, 4, null));
                                    }
                                    else if (grouphead.Count() > 0 && grouphead.Any(x => x.Key == groupValue.Name && x.Select(y => y.Idx).FirstOrDefault() == groupValue.Idx))
                                    {
                                        // Otherwise Name is merged like FileNodeNew: only the
                                        // first article of each Name sub-group draws, spanning
                                        // that sub-group's size.
                                        gridTb.Children.Add(TableHelper.CreateTextBlock(groupValue.Name, row, col, 0.5, 0.5, HorizontalAlignment.Center, grouphead.Where(x => x.Key == groupValue.Name).Select(y => y.Count()).FirstOrDefault(), 1, null));
                                    }
                                    break;
                                }
                            case "FileNode1":
                                {
                                    // Skipped for the two special rows whose FileNode cell already
                                    // spans this column.
                                    if (groupValue.FieldCode != "BG_ZJGC_YF" && groupValue.Title != "变更前有无在建工程")
                                    {
                                        // Text box for the article with the property name "Name",
                                        // a width of 100 and the row's own single cell.
                                        gridTb.Children.Add(TableHelper.CreateTextBox(groupValue, "Name", row, col, 100, String.Empty, 0.5, 0.5, 1, 1, true, tabHaedBackground: null, width: 100, horizontalAlignment: HorizontalAlignment.Left));
                                    }
                                    break;
                                }
                            case "Title1":
                                {
                                    if (groupValue.FieldCode != "BG_ZJGC_YF" && groupValue.Title != "变更前有无在建工程")
                                    {
                                        // Same pattern with the property name "Title" in the
                                        // Title1 column.
                                        gridTb.Children.Add(TableHelper.CreateTextBox(groupValue, "Title", row, col, 100, String.Empty, 0.5, 0.5, 1, 1, true, tabHaedBackground: null, width: 100, horizontalAlignment: HorizontalAlignment.Left));
                                    }
                                    break;
                                }
                            case "GroupName":
                                {
                                    if (groupValue.FieldCode != "BG_ZJGC_YF" && groupValue.Title != "变更前有无在建工程")
                                    {
                                        // Property name "Options", with 5000 in the slot where the
                                        // other two columns pass 100, and a width of 150.
                                        gridTb.Children.Add(TableHelper.CreateTextBox(groupValue, "Options", row, col, 5000, String.Empty, 0.5, 0.5, 1, 1, true, tabHaedBackground: null, width: 150, horizontalAlignment: HorizontalAlignment.Left));

                                    }
                                    break;
                                }
                        }

                        // Advances for every column whether or not the case drew anything, so
                        // positions stay fixed even on skipped cells.
                        col++;
                    }

                    // Only ordinary rows get a button panel in the eighth column; the BG_ZJGC_YF
                    // row and the gate-title row get none.
                    if (groupValue.FieldCode != "BG_ZJGC_YF" && groupValue.Title != "变更前有无在建工程")
                    {
                        Border borderMt = new Border()
                        {
                            BorderBrush = new SolidColorBrush(Colors.Gray),
                            BorderThickness = new Thickness(0, 0, 0.5, 0.5)
                        };

                        StackPanel stackPanel = new StackPanel();
                        // Both buttons share this RowEditData tag, whose CurrentRowData is the
                        // article, so a handler of either button can tell which row it came from.
                        var tag = new RowEditData<TechReviewArticles>()
                        {
                            CurrentRowData = groupValue,
                        };

                        //添加项目按钮
                        Button addProject = TableHelper.CreateButton("小计", 40, addProjectSpecialized, tag, HorizontalAlignment.Center);
                        addProject.Margin = new Thickness(0, 0, 10, 0);
                        // The two buttons carry the caller's addProjectSpecialized and
                        // deleteProjectSpecialized strings; through BuildDetailEvaluateGrid these
                        // are Constant.AddProjectSpecialized and
                        // Constant.DeleteProjectSpecialized.
                        stackPanel.Children.Add(addProject);

                        //删除项目按钮
                        Button deleteProject = TableHelper.CreateButton("删除", 40, deleteProjectSpecialized, tag, HorizontalAlignment.Center);
                        stackPanel.Children.Add(deleteProject);
                        stackPanel.Orientation = Orientation.Horizontal;

                        stackPanel.HorizontalAlignment = HorizontalAlignment.Center;
                        stackPanel.VerticalAlignment = VerticalAlignment.Center;
                        borderMt.Child = stackPanel;

                        // col is 7 here after the column loop, which is the 170-pixel eighth
                        // column.
                        Grid.SetRow(borderMt, row);
                        Grid.SetRowSpan(borderMt, 1);
                        Grid.SetColumn(borderMt, col);
                        Grid.SetColumnSpan(borderMt, 1);
                        gridTb.Children.Add(borderMt);
                    }
                    // One grid row per article, so row ends at contentRow + 1 after the last
                    // group.
                    row++;

                }

            }

            // Closes the BeginInit above, then forces a layout pass so the new children are
            // measured and arranged at once.
            gridTb.EndInit();
            gridTb.UpdateLayout();
        }

        /// <summary>
        /// Handler for the fourth-row checkbox of the BG_ZJGC_YF sub-grid. It writes "是" to the
        /// shared option item when checked and "否" when unchecked, puts the third-row box in the
        /// opposite state, then refreshes the detail view model.
        /// </summary>
        private void CheckBoxNew_Checked(object sender, RoutedEventArgs e)
        {
            // Returns at once when raised from inside another handler, which is how the
            // programmatic IsChecked change below is ignored.
            if (_changedByCode) return;
            _changedByCode = true;
                    try
            {
                CheckBox myCheckBox = sender as CheckBox;

                // A box that is not initialized or not visible writes nothing.
                if (myCheckBox != null && myCheckBox.IsInitialized && myCheckBox.IsVisible)
                {
                    var name = myCheckBox.Content.ToSafeString();
                    if(myCheckBox.Tag is ProjectNumberInfo info)
                    {
                        if (myCheckBox.IsChecked == false)
                        {
                            info.Value = "否";
                            if (this.checkBoxNew3 != null)
                            {
                                // Setting the partner raises its Checked or Unchecked event, but
                                // _changedByCode is still true, so CheckBoxNew_Checked3 returns
                                // without writing the option item back.
                                this.checkBoxNew3.IsChecked = true;
                            }
                        }
                        else if(myCheckBox.IsChecked == true)
                        {
                            info.Value = "是";
                            if (this.checkBoxNew3 != null)
                            {
                                this.checkBoxNew3.IsChecked = false;
                            }
                        }

                        // Refreshes only when ViewModel is a DetailEvaluateViewModel, which holds
                        // after BuildDetailEvaluateGrid; SetProjectInfoVisible runs on the view
                        // model's ProjectEditInfo before RefreshData.
                        if (this.ViewModel is DetailEvaluateViewModel vm)
                        {

                            ProjectInfoManager.SetProjectInfoVisible(vm.ProjectEditInfo, true);
                            vm.RefreshData();
                        }
                    }
                    
                }
            }
            finally
            {
                // Reset in finally, so an exception during the refresh cannot leave every later
                // checkbox event ignored.
                _changedByCode = false;
            }
        }

        /// <summary>
        /// The sub-grid checkbox pair is kept in fields so each handler can reach the other box;
        /// both stay null until a BG_ZJGC_YF article is drawn, hence the null checks in the
        /// handlers, and each such build replaces them.
        /// </summary>
        private CheckBox checkBoxNew;
        private CheckBox checkBoxNew3;
        /// <summary>
        /// Mirror of CheckBoxNew_Checked for the third-row box with the meaning reversed: checked
        /// writes "否" and unchecks the fourth-row box, unchecked writes "是" and checks it. Both
        /// handlers therefore agree that a checked fourth-row box means "是".
        /// </summary>
        private void CheckBoxNew_Checked3(object sender, RoutedEventArgs e)
        {
            if (_changedByCode) return;
            _changedByCode = true;

            try
            {
                CheckBox myCheckBox = sender as CheckBox;

                if (myCheckBox != null && myCheckBox.IsInitialized && myCheckBox.IsVisible)
                {
                    var name = myCheckBox.Content.ToSafeString();
                    if (myCheckBox.Tag is ProjectNumberInfo info)
                    {
                        if (myCheckBox.IsChecked == false)
                        {
                            info.Value = "是";
                            if (this.checkBoxNew != null)
                            {
                                this.checkBoxNew.IsChecked = true;
                            }
                        }
                        else if (myCheckBox.IsChecked == true)
                        {
                            info.Value = "否";
                            if (this.checkBoxNew != null)
                            {
                                this.checkBoxNew.IsChecked = false;
                            }
                        }

                        if (this.ViewModel is DetailEvaluateViewModel vm)
                        {

                            ProjectInfoManager.SetProjectInfoVisible(vm.ProjectEditInfo, true);
                            vm.RefreshData();
                        }
                    }

                }
            }
            finally
            {
                _changedByCode = false;
            }
        }

        /// <summary>
        /// Handler for the two header checkboxes. Each box writes only to its own Tag item: checked
        /// gives "是", any other state gives "否", and no partner box is changed.
        /// </summary>
        private void CheckBoxNew_Checked2(object sender, RoutedEventArgs e)
        {
            if (_changedByCode) return;
            _changedByCode = true;
            try
            {
                CheckBox myCheckBox = sender as CheckBox;

                if (myCheckBox != null && myCheckBox.IsInitialized && myCheckBox.IsVisible)
                {
                    if (myCheckBox.Tag is ProjectNumberInfo info)
                    {
                        
                        // An IsChecked of null falls into the else branch and also writes "否".
                        if(myCheckBox.IsChecked == true)
                        {
                            info.Value = "是";
                        }
                        else
                        {
                            info.Value = "否";
                        }

                        
                            if(this.ViewModel is DetailEvaluateViewModel vm)
                        {

                            ProjectInfoManager.SetProjectInfoVisible(vm.ProjectEditInfo, true);
                            vm.RefreshData();
                        }
                    }
                    
                }
            }
            finally
            {
                _changedByCode = false;
            }
        }

        /// <summary>
        /// Rebuilds gridTb around a new inner Grid whose columns come from the TabColumns of the
        /// project table matching primaryEvaElement's Id. Each PrimaryEvaluateInfo becomes one grid
        /// row under a header row, repeats of TitleNum, Content, PSFF and PSYS are merged by row
        /// spans, and an optional last column carries add and delete buttons for enabled rows.
        /// </summary>
        public void CreatePelterixPrimaryTable(Grid gridTb, XElement primaryEvaElement, ProjectEditInfo prjInfo, string addProjectSpecialized = null, string deleteProjectSpecialized = null, string routedEventHandler = null, ThreadSafeObservableCollection<PrimaryEvaluateInfo> primaryEvaTable = null)
        {

            // Returns before touching gridTb, so a null table or grid leaves the previous content
            // in place.
            if (primaryEvaTable == null || gridTb == null)
            {
                return;
            }

            // Children and definitions are cleared before the table lookup, so even the early
            // return below leaves gridTb empty.
            gridTb.BeginInit();
            gridTb.Children.Clear();
            gridTb.RowDefinitions.Clear();
            gridTb.ColumnDefinitions.Clear();

            // Outer top-aligned border that receives the finished inner table as its only child at
            // the end.
            Border bidProjectBorder = new Border();
            bidProjectBorder.VerticalAlignment = VerticalAlignment.Top;
            // A missing Id attribute throws here. If no table matches, the method ends the
            // initialization and returns with gridTb left cleared.
            var tableInfo = prjInfo.AllProjectTableList.FirstOrDefault(p => p.Pid == primaryEvaElement.Attribute("Id").Value);
            if (tableInfo == null)
            {
                gridTb.EndInit();
                return;
            }


            // Column definitions in display order; each drives one header cell and one cell per
            // data row.
            var result = tableInfo.TabColumns;


            //创建一个新表格
            Grid newTable = new Grid();
            //这是从2行开始的 表头占一行，同时表格坐标是从0开始的 所以总坐标从1开始.
            int row = 1, col = 1;

            //总行数 包含表头+不止一个的表格行数
            int contentRow = primaryEvaTable.Count;
            // Header row sized 30, then one row per PrimaryEvaluateInfo; row - 1 is 0, so 5 rows
            // give 6 grid rows.
            TableHelper.InitRows(1, 30, newTable);
            TableHelper.InitRows(row - 1 + contentRow, newTable);


            foreach (ProjectSpecializedInfo item in result)
            {
                if (string.IsNullOrEmpty(item.Width))
                {
                    TableHelper.InitColumns(1, 50, newTable, System.Windows.GridUnitType.Auto);
                }
                else
                {
                    TableHelper.InitColumns(1, Convert.ToDouble(item.Width) + 15, newTable, System.Windows.GridUnitType.Pixel);
                }
                newTable.Children.Add(TableHelper.CreateTextBlock(item.Name, 0, col - 1, 1, 1, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground));
                col++;
            }


            if (primaryEvaTable != null)
            {
                // The button column exists only when at least one row is enabled; it is 100 pixels
                // wide with an empty header cell.
                if (primaryEvaTable.Any(x => x.IsEnabled))
                {
                    TableHelper.InitColumns(1, 100, newTable, System.Windows.GridUnitType.Pixel);
                    var brdRemove = TableHelper.CreateTextBlock("", 0, col - 1, 1, 1, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground);

                    newTable.Children.Add(brdRemove);
                }
            }


            int columnIndex = 1;
            // Used two ways: the keys, read by position through Keys.ToArray()[col], name each
            // data column, with TitleNum at 0, WordFieldName at 1 and Options at 5; the values,
            // looked up by column Name, are what CreateTextBox receives as its property argument.
            Dictionary<string, string> dicHorizontalAlignment_Second = new Dictionary<string, string>();
            dicHorizontalAlignment_Second.Add("TitleNum", "编号");
            dicHorizontalAlignment_Second.Add("WordFieldName", "Center");
            dicHorizontalAlignment_Second.Add("Name", "Center");
            dicHorizontalAlignment_Second.Add("FileNode", "Center");
            dicHorizontalAlignment_Second.Add("GroupName", "Center");
            dicHorizontalAlignment_Second.Add("Options", "FileNodeNew");

            // Choice list for the Options column, filled from the first Apportion select; it stays
            // empty when there is none, which switches that column to a plain text box.
            ObservableCollection<string> validList = new ObservableCollection<string>();

            var validateInfo = prjInfo.SelectList.Where(p => p.Type == SelectTypeEnum.Apportion).FirstOrDefault();
            if (validateInfo != null)
            {
                foreach (OptionInfo optionInfo in validateInfo.OptionList)
                {
                    validList.Add(optionInfo.Value);
                }
                // Guarantees an empty choice, placed first when added: options ["A", "B"] become
                // ["", "A", "B"], while an empty option already in the list stays where it is.
                if (!validList.Contains(""))
                {
                    validList.Insert(0, "");
                }
            }


            // row counts from 1 with the data, so it is both the grid row and the running number
            // shown in Identity columns.
            foreach (var itemRow in primaryEvaTable)
            {
                // col is 0-based for data cells and indexes both the grid column and the
                // dictionary keys.
                col = 0;
                //分录和方案附表一的位置不同 所以这边需要分开.
                int rowSpanValBgfy = 0;
                // rowSpanValBgfy and rowSpanColorBgfy are passed unchanged to every CreateTextBox
                // call below as 0 and an empty string.
                string rowSpanColorBgfy = string.Empty;


                // Each span starts at 1, then becomes -1 when another row with the same value
                // passes SortIdxCompare(this, other), or 1 plus the count of same-valued rows that
                // pass SortIdxCompare(other, this).
                int rowSpanValBussly = 1;
                int rowSpanValFadyswh = 1;

                int rowSpanValBgfy1 = 1;
                int rowSpanValBgfy2 = 1;

                if (row <= primaryEvaTable.Count)
                {
                    // TitleNum span. If SortIdxCompare(a, b, false) holds when a sorts after b,
                    // rows with Idx 1, 2 and 3 sharing a TitleNum get 3, -1 and -1: the first
                    // draws one cell covering all three, the others draw nothing in that column.
                    if (primaryEvaTable.Any(x => x.TitleNum == itemRow.TitleNum && x.Idx != itemRow.Idx && FormatHelper.SortIdxCompare(itemRow.Idx, x.Idx, false)))
                    {
                        rowSpanValBussly = -1;
                    }
                    else
                    {
                        rowSpanValBussly = primaryEvaTable.Count(x => x.TitleNum == itemRow.TitleNum && x.Idx != itemRow.Idx && FormatHelper.SortIdxCompare(x.Idx, itemRow.Idx, false)) + 1;
                    }





                    // Same rule keyed on Content; this span is applied to the WordFieldName
                    // column.
                    if (primaryEvaTable.Any(x => x.Content == itemRow.Content && x.Idx != itemRow.Idx && FormatHelper.SortIdxCompare(itemRow.Idx, x.Idx, false)))
                    {
                        rowSpanValFadyswh = -1;
                    }
                    else
                    {
                        rowSpanValFadyswh = primaryEvaTable.Count(x => x.Content == itemRow.Content && x.Idx != itemRow.Idx && FormatHelper.SortIdxCompare(x.Idx, itemRow.Idx, false)) + 1;
                    }

                    // Same rule keyed on PSFF; this span is applied to the Name column.
                    if (primaryEvaTable.Any(x => x.PSFF == itemRow.PSFF && x.Idx != itemRow.Idx && FormatHelper.SortIdxCompare(itemRow.Idx, x.Idx, false)))
                    {
                        rowSpanValBgfy1 = -1;
                    }
                    else
                    {
                        rowSpanValBgfy1 = primaryEvaTable.Count(x => x.PSFF == itemRow.PSFF && x.Idx != itemRow.Idx && FormatHelper.SortIdxCompare(x.Idx, itemRow.Idx, false)) + 1;
                    }

                    // Same rule keyed on PSYS; this span is applied to the FileNode column, while
                    // GroupName and Options keep a span of 1.
                    if (primaryEvaTable.Any(x => x.PSYS == itemRow.PSYS && x.Idx != itemRow.Idx && FormatHelper.SortIdxCompare(itemRow.Idx, x.Idx, false)))
                    {
                        rowSpanValBgfy2 = -1;
                    }
                    else
                    {
                        rowSpanValBgfy2 = primaryEvaTable.Count(x => x.PSYS == itemRow.PSYS && x.Idx != itemRow.Idx && FormatHelper.SortIdxCompare(x.Idx, itemRow.Idx, false)) + 1;
                    }
                }


                foreach (var itemColumn in result)
                {
                    // Validation entry for this column by Id; the non-Identity branch reads
                    // fvItem.Type directly, so every such column needs a matching entry.
                    var fvItem = prjInfo.ValidateList.FirstOrDefault(a => a.Id == itemColumn.Id);
                    // Identity columns show the 1-based row number and are never merged.
                    if (itemColumn.Identity)
                    {
                        if (rowSpanValBussly > 0)
                        {
                            columnIndex += 1;
                        }
                        newTable.Children.Add(TableHelper.CreateTextBlock(row.ToString(), row, col, 0.5, 0.5, HorizontalAlignment.Center, 1, 1, null));
                    }
                    else
                    {
                        // Only columns whose validation Type is empty or "calculate" get an input;
                        // any other Type leaves a blank, unmerged text block in the cell.
                        if (string.IsNullOrEmpty(fvItem.Type) || fvItem.Type == "calculate")
                        {
                            int rowSpanVal = 1;
                                // Column name by position, so col must be below 6 when this line
                                // runs; this ties the layout to at most six such columns.
                                string colName = dicHorizontalAlignment_Second.Keys.ToArray()[col];
                                switch (colName)
                                {
                                    case "TitleNum":
                                        rowSpanVal = rowSpanValBussly;
                                        break;
                                    case "WordFieldName":
                                        rowSpanVal = rowSpanValFadyswh;
                                        break;
                                    case "Name":
                                        rowSpanVal = rowSpanValBgfy1;
                                        break;
                                    case "FileNode":
                                        rowSpanVal = rowSpanValBgfy2;
                                        break;
                                    default:
                                        rowSpanVal = 1;
                                        break;
                                }
                                // The Options position becomes a multi-select combo box when
                                // choices exist and a text box otherwise; it is drawn on every row
                                // with no span check.
                                if (colName == "Options")
                                {
                                        if (validList.Count > 0)
                                        {
                                            // Current selections come from FileNodeNew split on
                                            // ';' with empty parts dropped, so "A;;B" gives ["A",
                                            // "B"] and null is treated as empty.
                                            var item = (itemRow.FileNodeNew ?? "").Split(';').Where(x => !string.IsNullOrEmpty(x)).ToArray();
                                            CheckComboBoxData validListInfo = new CheckComboBoxData();
                                            validListInfo.Items = validList;
                                            validListInfo.SelectItems = new ObservableCollection<string>(item);
                                            // Passes the row, the property name "FileNodeNew", the
                                            // choices with current selections, the current text
                                            // and gridTb's DataContext.
                                            newTable.Children.Add(TableHelper.CreateMultiComboBox(itemRow, "FileNodeNew", row, col, validListInfo, itemRow.FileNodeNew, 0, null, gridTb.DataContext, true, true, true));
                                        }
                                        else
                                        {
                                            // Fallback text box; its property argument is the
                                            // dictionary value under this column's Name, so the
                                            // Name must be one of the keys or the indexer throws.
                                            newTable.Children.Add(
                                              TableHelper.CreateTextBox(itemRow,
                                                  dicHorizontalAlignment_Second[itemColumn.Name],
                                                  row, col, rowSpanValBgfy,
                                                  rowSpanColorBgfy,
                                                  0.5, 0.5,
                                                  rowSpanVal, 1,
                                                  itemRow.IsEnabled,
                                                  width: Convert.ToDouble(itemColumn.Width.ToDecimal()),
                                                  horizontalAlignment: HorizontalAlignment.Left));
                                        }
                                }
                                else if (!itemRow.IsEnabled)
                                {
                                            // A span of -1 skips the cell, leaving it to the
                                            // earlier row's merged cell; the editable flag passed
                                            // here is the row's IsEnabled, which is false in this
                                            // branch.
                                            if (rowSpanVal > 0)
                                            {
                                                newTable.Children.Add(
                                            TableHelper.CreateTextBox(itemRow,
                                                dicHorizontalAlignment_Second[itemColumn.Name],
                                                row, col, rowSpanValBgfy,
                                                rowSpanColorBgfy,
                                                0.5, 0.5,
                                                rowSpanVal, 1,
                                                itemRow.IsEnabled,
                                                width: Convert.ToDouble(itemColumn.Width.ToDecimal()),
                                                horizontalAlignment: HorizontalAlignment.Left));
                                            }
                                }
                                else
                                {
                                            // Enabled rows get the same text box with the flag
                                            // passed as true.
                                            if (rowSpanVal > 0)
                                            {
                                                newTable.Children.Add(
                                            TableHelper.CreateTextBox(itemRow,
                                                dicHorizontalAlignment_Second[itemColumn.Name],
                                                row, col, rowSpanValBgfy,
                                                rowSpanColorBgfy,
                                                0.5, 0.5,
                                                rowSpanVal, 1,
                                                true,
                                                width: Convert.ToDouble(itemColumn.Width.ToDecimal()),
                                                horizontalAlignment: HorizontalAlignment.Left));
                                            }
                                }
                        }
                        else
                        {
                            newTable.Children.Add(TableHelper.CreateTextBlock("", row, col, 0.5, 0.5, HorizontalAlignment.Center, 1, 1, null));
                        }
                    }
                    // Advances for every column, drawn or skipped, so after the loop col equals
                    // the column count and points at the button column.
                    col++;
                }

                #region SpecializedColumn
                //专业列

                Dictionary<string, string> extendedRow = new Dictionary<string, string>();
                extendedRow.Add("Id", tableInfo.Id);
                // Enabled rows get a button panel in the column after the data columns; disabled
                // rows get an empty cell there.
                if (itemRow.IsEnabled)
                {
                    Border bidProjectBorderMt = new Border()
                    {
                        BorderBrush = new SolidColorBrush(Colors.Gray),
                        BorderThickness = new Thickness(0, 0, 0.5, 0.5)
                    };

                    StackPanel stackPanel = new StackPanel();

                    //添加项目按钮
                    Button addProject = TableHelper.CreateButton("小计", 40, addProjectSpecialized, itemRow.ShowIdx, HorizontalAlignment.Center);
                    addProject.Margin = new Thickness(0, 0, 10, 0);
                    // The add button is added only on the last data row, where row equals the row
                    // count, while every enabled row gets a delete button; both carry
                    // itemRow.ShowIdx as their tag.
                    if (row == primaryEvaTable.Count)
                    {
                        stackPanel.Children.Add(addProject);
                    }

                    //删除项目按钮
                    Button deleteProject = TableHelper.CreateButton("删除", 40, deleteProjectSpecialized, itemRow.ShowIdx, HorizontalAlignment.Center);
                    stackPanel.Children.Add(deleteProject);
                    stackPanel.Orientation = Orientation.Horizontal;

                    stackPanel.HorizontalAlignment = HorizontalAlignment.Center;
                    stackPanel.VerticalAlignment = VerticalAlignment.Center;
                    bidProjectBorderMt.Child = stackPanel;

                    // One cell at col, the 100-pixel column defined when any row is enabled.
                    Grid.SetRow(bidProjectBorderMt, row);
                    Grid.SetRowSpan(bidProjectBorderMt, 1);
                    Grid.SetColumn(bidProjectBorderMt, col);
                    Grid.SetColumnSpan(bidProjectBorderMt, 1);
                    newTable.Children.Add(bidProjectBorderMt);
                }
                else
                {
                    newTable.Children.Add(TableHelper.CreateTextBlock("", row, col, 0.5, 0.5, HorizontalAlignment.Center, 1, 1, null));
                }
                #endregion
                // Moves to the next grid row and running number.
                row++;
            }

            if (newTable == null)
            {
                return;
            }
            // The finished inner table becomes the border's child, and the border becomes the only
            // child of gridTb.
            bidProjectBorder.Child = newTable;
            gridTb.Children.Add(bidProjectBorder);
            // Closes the BeginInit above; unlike the detail builder, no UpdateLayout call follows.
            gridTb.EndInit();

        }
    }
}
