/*
 * Builds, in code, an editable grid for each table in a bound list of project tables. Each grid
 * has a header row, one row per visible data row, and a trailing action column with add, bulk-add,
 * delete, move-up and move-down buttons. A change to the registered dependency property calls
 * CreateTabs, which reads the project edit info from the DataContext and then calls DyChildTable
 * once per table. DyChildTable picks a cell editor for each column from that info's validation and
 * select lists and builds it with the Create* helpers. Cells bind two-way to the row value
 * objects, so edits go straight into the model, while row and table actions are passed by method
 * name to the DataContext through Caliburn.Micro. The row selection checkboxes of a table share
 * one header checkbox, and one reentrancy flag keeps their Checked and Unchecked handlers from
 * setting each other off.
 */
using Caliburn.Micro;
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.EnvironmentUtil.BaseEnv;
using FileVerification.Model;
using FileVerification.WPFBase.Converter;
using FileVerification.WPFBase.Core;
using FileVerification.WPFBase.CustomControls;
using HandyControl.Controls;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Action = Caliburn.Micro.Action;
using CheckBox = System.Windows.Controls.CheckBox;
using ComboBox = System.Windows.Controls.ComboBox;
using TextBox = System.Windows.Controls.TextBox;
using ScrollViewer = System.Windows.Controls.ScrollViewer;
using DatePicker = HandyControl.Controls.DatePicker;
using Image = System.Windows.Controls.Image;
using StyleConstants = FileVerification.WPFBase.StyleConstants;

namespace FileVerification.WPFBase.UserControls
{
    /// <summary>
    /// 项目表格(带编辑)
    /// </summary>
    public partial class UCProjectTable : UserControl
    {

        public RoutedEventHandler AddRoutedEventHandler { get; set; }

        public RoutedEventHandler RoutedEventHandler { get; set; }
        /// <summary>
        /// Called by OnDataChanged right after CreateTabs returns. This also happens when
        /// CreateTabs left early on a null or empty list, so subscribers are told about every value
        /// change whether or not a grid was built.
        /// </summary>
        public System.Action? LoadEnd;//绑定数据执行完成
        /// <summary>
        /// Registered under the name ProjectTabList with this control as owner. OnDataChanged runs
        /// whenever the value held by the dependency property system changes, for example through a
        /// binding or SetValue, and passes the new value to CreateTabs.
        /// </summary>
        public static readonly DependencyProperty DataSourceProperty =
            DependencyProperty.Register("ProjectTabList", typeof(ThreadSafeObservableCollection<ProjectTable>), typeof(UCProjectTable), new
                FrameworkPropertyMetadata(new PropertyChangedCallback(OnDataChanged)));
        public ThreadSafeObservableCollection<ProjectTable> ProjectTabList
        {
            get; set;
        }


        /// <summary>
        /// Read from the DataContext by name on each CreateTabs call. DyChildTable uses its
        /// ValidateList, SelectList and AllProjectNumberList to decide which columns show, which
        /// editor each cell gets and which options a list offers, and it reads them without a null
        /// check. CreateImageSelect uses its BaseDir. It must therefore be available before the
        /// first table is drawn.
        /// </summary>
        private ProjectEditInfo? projectEditInfo;//项目信息


        /// <summary>
        /// 表格表头背景颜色
        /// </summary>
        public Brush TabHaedBackground = new SolidColorBrush(Color.FromRgb(247, 248, 250));
        /// <summary>
        /// 表格边框颜色
        /// </summary>
        public Brush TabBorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ECEEF1"));
        /// <summary>
        /// 表格按钮颜色
        /// </summary>
        public SolidColorBrush UCTableButColor = Application.Current.FindResource("UCTableButColor") as SolidColorBrush;

        private Dictionary<string, bool> GroupNames = new Dictionary<string, bool>();

        /// <summary>
        /// 防止CheckBox集联事件反复触发
        /// </summary>
        private bool executedCheckChange = false;
        /// <summary>
        /// Maps a combo box's hash code to the box's Text as it stood right after the box was
        /// created and bound. Only editable boxes that have a command use it later: when such a box
        /// becomes hidden, its current text is compared with the stored text and the commands run
        /// only if the two differ. TryAdd keeps the first entry if a hash code comes up twice, and
        /// this code never updates a stored text afterwards.
        /// </summary>
        private ConcurrentDictionary<int, string> _enumComboBoxValueDic = new ConcurrentDictionary<int, string>();
        /// <summary>
        /// 表格渲染
        /// </summary>
        public UCProjectTable()
        {
            InitializeComponent();
        }
        /// <summary>
        /// 绑定属性
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void OnDataChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UCProjectTable rb = (UCProjectTable)d;
            if (rb != null)
            {
                // If the new value is null or of another type, the as cast yields null and
                // CreateTabs returns without touching the grid that is already shown.
                rb.CreateTabs(e.NewValue as ThreadSafeObservableCollection<ProjectTable>);
                if (rb.LoadEnd != null)
                {
                    rb.LoadEnd();
                }
            }
        }
        /// <summary>
        /// 创建表格
        /// </summary>
        /// <param name="projectTabList">初始化表格数据</param>
        public void CreateTabs(ThreadSafeObservableCollection<ProjectTable>? projectTabList)
        {
            // A null or empty list leaves whatever gridTb currently shows in place, because the
            // clearing steps below are never reached.
            if (projectTabList == null || projectTabList.Count == 0)
            {
                return;
            }
            if (this.DataContext != null)
            {
                // The view model property is looked up by the name ProjectEditInfo, private
                // members included. If DataContext is null, the projectEditInfo from the previous
                // call stays in use.
                projectEditInfo = this.DataContext.GetPropertyIncludePrivate<ProjectEditInfo>("ProjectEditInfo");
            }
            // The outer grid is rebuilt from scratch on each call: all children, rows and columns
            // go before one column is added back. SetColumn with width 0 and no column count
            // reaches its last branch, so this single column is 100 star and takes the full width.
            gridTb.Children.Clear();
            gridTb.RowDefinitions.Clear();
            gridTb.ColumnDefinitions.Clear();
            SetColumn(1, 0, gridTb);
            // row is the next free row index of gridTb. Each table takes one row, and each table
            // after the first is preceded by a title row. With three tables: table 0 goes to row
            // 0, a title to row 1, table 1 to row 2, a title to row 3 and table 2 to row 4.
            int row = 0;
            for (int i = 0; i < projectTabList.Count; i++)
            {
                if (i != 0)
                {
                    // The title cell holds a fixed text. Its row definition is added just before
                    // it is placed, so the index in row matches the row definition created for it.
                    Border borderTitle = new Border();
                    TextBlock txtTitle = new TextBlock();
                    txtTitle.Text = "7. 偏离表格	";
                    txtTitle.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                    txtTitle.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                    borderTitle.Child = txtTitle;
                    // SetRow makes Auto rows, so the title row takes the height of its text,
                    // capped at 200 pixels.
                    SetRow(1, 50, gridTb);
                    gridTb.Children.Add(SetRowSpanAndColSpan(borderTitle, row, 1, 0, 1));
                    row += 1;
                }
                Border border = new Border();
                border.VerticalAlignment = VerticalAlignment.Top;
                Grid grid = new Grid();

                ScrollViewer scrollViewer = new ScrollViewer();
                // With a single table no row definition is added here. A Grid without row
                // definitions has one implicit row, so placing the table at row 0 still works and
                // its scroll viewer has no fixed height. With two or more tables each scroll
                // viewer is fixed at 170 pixels, scrolls inside that height, and sits in its own
                // Auto row.
                if (projectTabList.Count > 1)
                {
                    scrollViewer.Height = 170;
                    SetRow(1, 170, gridTb);
                }
                scrollViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
                scrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
                scrollViewer.Content = grid;

                border.Child = scrollViewer;
                gridTb.Children.Add(SetRowSpanAndColSpan(border, row, 1, 0, 1));
                // The inner grid is filled after it has been placed in gridTb. DyChildTable binds
                // the grid's MaxWidth to this control's ActualWidth and reads that width once to
                // size the columns.
                DyChildTable(grid, projectTabList[i]);
                row += 1;
            }
        }
        /// <summary>
        /// 添加列
        /// </summary>
        /// <param name="a">列数</param>
        /// <param name="d"></param>
        private void SetColumn(int a, double width, Grid d, GridUnitType widthType = GridUnitType.Star, int columnCount = 0, double actualWidth = 0, double minWidth = 30)
        {
            // Adds a columns, all sized by the same rule. A width of 30 or more is used as given,
            // in widthType units. A smaller width, when a column count and an area width are
            // known, gives a star share of actualWidth / columnCount - 20, replaced by 100 if it
            // falls under 30. For 1000 and 5 columns this is 180*, and for 200 and 5 columns it is
            // 20, which becomes 100*. In every other case the column is 100*. Star values only
            // count relative to each other.
            for (int i = 0; i <= a - 1; i++)
            {
                ColumnDefinition c1 = new ColumnDefinition();
                if (width >= 30)
                {
                    c1.Width = new GridLength(width, widthType);
                }
                else if (columnCount > 0 && actualWidth > 0)
                {
                    var widthTemp = actualWidth / columnCount - 20;
                    if (widthTemp < 30)
                    {
                        widthTemp = 100;
                    }
                    c1.Width = new GridLength(widthTemp, GridUnitType.Star);
                }
                else
                {
                    c1.Width = new GridLength(100, GridUnitType.Star);
                }
                // minWidth defaults to 30, so each column keeps at least 30 pixels unless the
                // caller passes 0 or less.
                if (minWidth > 0)
                {
                    c1.MinWidth = minWidth;
                }
                d.ColumnDefinitions.Add(c1);
            }
        }
        /// <summary>
        /// 添加行
        /// </summary>
        /// <param name="a">行数</param>
        /// <param name="d"></param>
        private void SetRow(int a, double row, Grid d)
        {
            // Adds a rows. Any positive value makes the row Auto, which takes its height from the
            // tallest cell rather than from the number passed, and caps it at 200 pixels. A value
            // of 0 or less leaves the default row height of one star share.
            for (int i = 0; i <= a - 1; i++)
            {
                RowDefinition r1 = new RowDefinition();
                if (row > 0)
                {
                    r1.Height = new GridLength(row, GridUnitType.Auto);
                    r1.MaxHeight = 200;
                }

                d.RowDefinitions.Add(r1);
            }
        }
        private void SetRowSpanAndColSpan(int a, Grid d)
        {
            for (int i = 0; i <= a - 1; i++)
            {
                RowDefinition r1 = new RowDefinition();

                d.RowDefinitions.Add(r1);
            }
        }
        /// <summary>
        /// Sets all four attached Grid positions on the border and returns it, so callers can place
        /// and add a cell in one expression.
        /// </summary>
        private Border SetRowSpanAndColSpan(Border btn, int row, int rowSpan, int col, int colSpan)
        {
            Grid.SetRow(btn, row);
            Grid.SetRowSpan(btn, rowSpan);
            Grid.SetColumn(btn, col);
            Grid.SetColumnSpan(btn, colSpan);
            return btn;
        }
        /// <summary>
        /// 表格全选
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AllSelect(object sender, RoutedEventArgs e)
        {
            // Returns at once while another selection handler is running. This stops the row
            // checkboxes, which this method sets below, and the header checkbox, which
            // SelectedChange sets, from calling each other back in a loop.
            if (executedCheckChange)
            {
                return;
            }
            executedCheckChange = true;
            CheckBox allSelCheckBox = sender as CheckBox;
            // DyChildTable gives the header checkbox its ProjectTable as DataContext. The bidder
            // rules below apply only to tables whose Bookmark is AuthBidderRatio1; for every other
            // table the method only copies the header state to the rows.
            if (allSelCheckBox.DataContext is ProjectTable pTable)
            {
                string tableName = pTable.Name;
                if (pTable.Bookmark == "AuthBidderRatio1")
                {
                    // For a table whose Name is in BIDDERTABLENAMES, unchecking the header goes
                    // through each of its rows. It looks for selected rows carrying the same
                    // organization code in the other tables that share the Bookmark of the row's
                    // own table, and deselects them. A row's organization code is the value of its
                    // first cell whose Name is in ORGANIZATIONCODENAMES.
                    if (FileVerification.Common.Entities.Constants.BIDDERTABLENAMES.Contains(tableName))
                    {
                        if (allSelCheckBox.IsChecked == false)
                        {
                            ThreadSafeObservableCollection<ProjectTable>? collection = this.DataContext.GetPropertyIncludePrivate<ThreadSafeObservableCollection<ProjectTable>>("ProjectTabList");
                            if (collection != null)
                            {
                                foreach (ProjectSpecializedRowInfo row in pTable.TabRows)
                                {
                                    var organizationCodeCol = row.TabRows.Where(x => BaseEnv.ORGANIZATIONCODENAMES.Contains(x.Value.Name)).Select(x => x.Value).FirstOrDefault();
                                    foreach (ProjectTable item in collection.Where(x => x.Bookmark == row.PrjTable.Bookmark && x.Id != row.PrjTable.Id))
                                    {
                                        executedCheckChange = false;
                                        if (item.TabRows != null && item.TabRows.Count > 0)
                                        {
                                            foreach (ProjectSpecializedRowInfo i in item.TabRows.Where(x => x.IsSelected))
                                            {
                                                if (i.TabRows.Any(x => BaseEnv.ORGANIZATIONCODENAMES.Contains(x.Value.Name) && x.Value.Value == organizationCodeCol.Value))
                                                {
                                                    i.IsSelected = false;
                                                    executedCheckChange = true;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // For the other tables with this Bookmark, checking the header is refused
                        // while some bidder-name table still has an unselected row with the same
                        // organization code as a row here. In that case a warning appears and the
                        // header is reverted.
                        if (allSelCheckBox.IsChecked == true)
                        {
                            ThreadSafeObservableCollection<ProjectTable>? collection = this.DataContext.GetPropertyIncludePrivate<ThreadSafeObservableCollection<ProjectTable>>("ProjectTabList");
                            if (collection != null)
                            {
                                foreach (ProjectSpecializedRowInfo row in pTable.TabRows)
                                {
                                    var organizationCodeCol = row.TabRows.Where(x => BaseEnv.ORGANIZATIONCODENAMES.Contains(x.Value.Name)).Select(x => x.Value).FirstOrDefault();
                                    if (collection != null && collection.Any(x => x.Bookmark == "AuthBidderRatio1" && FileVerification.Common.Entities.Constants.BIDDERTABLENAMES.Contains(x.Name) && x.TabRows.Any(y => !y.IsSelected && y.TabRows.Any(z => BaseEnv.ORGANIZATIONCODENAMES.Contains(z.Value.Name) && z.Value.Value == organizationCodeCol.Value))))
                                    {
                                        MessageBoxX.Warning("“不同投标人”与“同一投标人”的列表须分开填报！", null);
                                        // The revert raises Unchecked again. The flag is still
                                        // set, so that nested AllSelect call returns at once. Only
                                        // after that is the flag cleared, and the method leaves
                                        // without changing any row.
                                        allSelCheckBox.IsChecked = !allSelCheckBox.IsChecked;
                                        executedCheckChange = false;
                                        return;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Tag holds the row checkboxes collected by DyChildTable. Setting each box raises its
            // Checked or Unchecked event, but SelectedChange returns early because the flag is
            // still set, so the per-row bidder checks are not run for a select-all. The rows'
            // IsSelected values follow through their two-way bindings.
            if (allSelCheckBox.Tag is List<CheckBox> checkBoxs)
            {
                foreach (CheckBox checkBox in checkBoxs)
                {
                    checkBox.IsChecked = allSelCheckBox.IsChecked;
                }
            }
            // Cleared last, so the next click on any selection box is handled again.
            executedCheckChange = false;
        }
        /// <summary>
        /// 单击选中
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SelectedChange(object sender, RoutedEventArgs e)
        {
            //防止CheckBox集联事件反复触发
            if (executedCheckChange)
            {
                return;
            }
            // Set before any IsChecked change below. The header update and any revert then raise
            // events that both this method and AllSelect ignore.
            executedCheckChange = true;

            CheckBox checkBox = sender as CheckBox;
            // ZCheckBoxBorder makes each row checkbox's DataContext its row object. The bidder
            // rules reach the row's owning table through PrjTable and skip rows without one.
            if (checkBox.DataContext is ProjectSpecializedRowInfo projectSpRow)
            {
                if (projectSpRow.PrjTable != null)
                {
                    string typeNameCol = projectSpRow.PrjTable.Name;
                    if (projectSpRow.PrjTable.Bookmark == "AuthBidderRatio1")//投标人一览表
                    {
                        // Checking a row in a non-bidder table with Bookmark AuthBidderRatio1 is
                        // refused while a bidder-name table holds an unselected row with the same
                        // organization code. This is the same rule AllSelect applies to a whole
                        // table.
                        if (!FileVerification.Common.Entities.Constants.BIDDERTABLENAMES.Contains(typeNameCol))
                        {

                            if (checkBox.IsChecked == true)
                            {
                                var organizationCodeCol = projectSpRow.TabRows.Where(x => BaseEnv.ORGANIZATIONCODENAMES.Contains(x.Value.Name)).Select(x => x.Value).FirstOrDefault();
                                ThreadSafeObservableCollection<ProjectTable>? collection = this.DataContext.GetPropertyIncludePrivate<ThreadSafeObservableCollection<ProjectTable>>("ProjectTabList");
                                if (collection != null && collection.Any(x => x.Bookmark == "AuthBidderRatio1" && FileVerification.Common.Entities.Constants.BIDDERTABLENAMES.Contains(x.Name) && x.TabRows.Any(y => !y.IsSelected && y.TabRows.Any(z => BaseEnv.ORGANIZATIONCODENAMES.Contains(z.Value.Name) && z.Value.Value == organizationCodeCol.Value))))
                                {
                                    MessageBoxX.Warning("“不同投标人”与“同一投标人”的列表须分开填报！", null);
                                    // The revert raises the opposite event, which is ignored
                                    // because the flag is still set. The header is not recomputed
                                    // because the method returns here.
                                    checkBox.IsChecked = !checkBox.IsChecked;
                                    executedCheckChange = false;
                                    return;
                                }
                            }
                        }
                        else
                        {
                            // Unchecking a row in a bidder-name table deselects the rows with the
                            // same organization code in every other table with this Bookmark.
                            // Those rows change through their IsSelected property. If their
                            // checkboxes follow through the binding, their handlers return early
                            // on the set flag.
                            if (checkBox.IsChecked == false)
                            {
                                var organizationCodeCol = projectSpRow.TabRows.Where(x => BaseEnv.ORGANIZATIONCODENAMES.Contains(x.Value.Name)).Select(x => x.Value).FirstOrDefault();
                                ThreadSafeObservableCollection<ProjectTable>? collection = this.DataContext.GetPropertyIncludePrivate<ThreadSafeObservableCollection<ProjectTable>>("ProjectTabList");
                                if (collection != null)
                                {
                                    var projTableCol = collection.Where(x => x.Bookmark == "AuthBidderRatio1" && x.Id != projectSpRow.PrjTable.Id);
                                    foreach (var table in projTableCol)
                                    {
                                        if (table.TabRows != null && table.TabRows.Count > 0)
                                        {
                                            foreach (var tabRow in table.TabRows.Where(x => x.IsSelected))
                                            {
                                                if (tabRow.TabRows.Any(x => BaseEnv.ORGANIZATIONCODENAMES.Contains(x.Value.Name) && x.Value.Value == organizationCodeCol.Value))
                                                {
                                                    tabRow.IsSelected = false;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Each row checkbox's Tag points to its table's header checkbox, whose Tag holds all
            // row checkboxes. The header stays checked only when every row box is checked. With
            // three rows of which two are checked it turns unchecked; its Unchecked event reaches
            // AllSelect, which returns on the flag instead of unchecking all the rows.
            if (checkBox.Tag is CheckBox checkBox2)
            {
                if (checkBox2.Tag is List<CheckBox> checkBoxs)
                {
                    checkBox2.IsChecked = checkBoxs.All(x => x.IsChecked == true);
                }
            }
            // Cleared at the end, so the next user click is handled.
            executedCheckChange = false;
        }
        /// <summary>
        /// 渲染子表格
        /// </summary>
        /// <param name="grid">基础表格</param>
        /// <param name="tabItem">表格数据</param>
        private Grid DyChildTable(Grid grid, ProjectTable tabItem)
        {
            // The inner grid may never be wider than this control, and the binding keeps that
            // limit in step when the control is resized.
            Binding b = new Binding();
            b.Source = this;
            b.Path = new PropertyPath("ActualWidth");
            grid.SetBinding(Grid.MaxWidthProperty, b);
            // Read once here. Column shares are computed from this value and do not change when
            // the control is later resized.
            double AreaWidth = this.ActualWidth;
            // Header cells go to colIndex - 1, so the first header lands in column 0, or in column
            // 1 when a selection column comes first. rowIndex starts at 1 because row 0 is the
            // header.
            int colIndex = 1;
            int rowIndex = 1;
            // Adds one header row plus one row per data row, hidden rows included. Hidden rows get
            // no cells and do not advance rowIndex, so their spare rows stay empty at the bottom
            // and, being Auto, take no height.
            SetRow(rowIndex + (tabItem.TabRows == null ? 0 : tabItem.TabRows.Count), 50, grid);
            CheckBox allSelCheckBox = null;
            // The selection column is a 30-pixel Auto column. Its header checkbox has no binding
            // and calls AllSelect on Checked and Unchecked.
            if (tabItem.IsShowSelect == true)
            {
                SetColumn(1, 30, grid, GridUnitType.Auto);
                grid.Children.Add(ZCheckBoxBorder(out allSelCheckBox, null, "IsSelected", 0, colIndex - 1, 30, true, true, true, TabHaedBackground, new RoutedEventHandler(AllSelect)));
                // The header starts checked when at least one row is selected, whereas
                // SelectedChange later keeps it checked only when all rows are. Its DataContext is
                // assigned only on the next line, and its Tag holds no row list yet, so any
                // AllSelect call this assignment sets off has no row boxes to change.
                allSelCheckBox.IsChecked = tabItem.TabRows.Any(x => x.IsSelected);
                allSelCheckBox.DataContext = tabItem;
                colIndex += 1;
            }
            // Counts visible columns before the link filter below, so columns that filter removes
            // still count when SetColumn works out each column's share.
            int actualWidthColumnCount = tabItem.TabColumns.Count(x => !x.IsHideInEditView && !x.IsHide);
            // Idx is turned into an integer with ToInt for ordering. allColumns keeps hidden
            // columns too; the row loop and the summary total both walk it.
            var allColumns = tabItem.TabColumns.OrderBy(x => x.Idx.ToInt()).ToList();
            var shownColumns = new List<ProjectSpecializedInfo>();
            foreach (var item in allColumns)
            {
                if (item.IsHideInEditView || item.IsHide)
                {
                    continue;
                }
                // A column whose validation entry names a linked field (LinkID) and a required
                // value (LinkValue) is dropped when that field has a non-empty value that matches
                // in neither direction. That means the two values are unequal, LinkValue is not
                // one of the field's comma- or pipe-separated parts, and the field's value is not
                // one of LinkValue's parts. Example: with LinkValue A|B, a field value of B shows
                // the column and C hides it. A missing or empty field keeps the column.
                var validateInfo = projectEditInfo.ValidateList.FirstOrDefault(x => x.Id == item.Id);
                if (validateInfo != null)
                {
                    if (!string.IsNullOrEmpty(validateInfo.LinkID) && !string.IsNullOrEmpty(validateInfo.LinkValue))
                    {
                        var p = projectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.Id == validateInfo.LinkID);
                        if (p != null && !string.IsNullOrEmpty(p.Value) && p.Value != validateInfo.LinkValue && !p.Value.Split(new char[] { ',', '|' }).Contains(validateInfo.LinkValue) && !validateInfo.LinkValue.Split(new char[] { ',', '|' }).Contains(p.Value))
                        {
                            continue;
                        }
                    }
                }
                // Only columns that pass here get a grid column and a header. The row loop checks
                // shownColumns, so its cells line up under these headers.
                shownColumns.Add(item);
                // Without a width, an identity column asks for 30, which SetColumn takes as 30
                // star, and every other column gets the share worked out from
                // actualWidthColumnCount and AreaWidth. With a width, identity columns are fixed
                // in pixels and others become star values. A width below 30 still falls back to
                // the share rule.
                if (string.IsNullOrEmpty(item.Width))
                {
                    SetColumn(1, (item.Identity ? 30 : 0), grid, GridUnitType.Star, actualWidthColumnCount, AreaWidth);

                }
                else
                {
                    SetColumn(1, Convert.ToDouble(item.Width), grid, item.Identity ? GridUnitType.Pixel : GridUnitType.Star, actualWidthColumnCount, AreaWidth);
                }
                // A column with LinkHeaderId takes its header from another field's current value.
                // On an editable table the header is a text box bound to that field, so editing it
                // changes the field and sets the table's IsValueChange. On a disabled table it is
                // plain text. If the field is not found, the column's display name, or else its
                // name, is shown.
                if (!string.IsNullOrEmpty(item.LinkHeaderId) && projectEditInfo != null)
                {
                    var aa = projectEditInfo.AllProjectNumberList.FirstOrDefault(p => p.Id == item.LinkHeaderId);
                    if (aa != null)
                    {
                        if (tabItem.IsDisabledEdit)
                        {
                            grid.Children.Add(CreateTextBlock(aa.Value, 0, colIndex - 1, 1, 1, horizontalAlignment: System.Windows.HorizontalAlignment.Center, 1, 1, TabHaedBackground));
                        }
                        else
                        {
                            grid.Children.Add(CreateTextBox(tabItem, aa, "Value", grid, 0, colIndex - 1, 0, "", 1, 1, 1, 1, true, null));
                        }
                    }
                    else
                    {
                        grid.Children.Add(CreateTextBlock(!string.IsNullOrEmpty(item.DisplayName) ? item.DisplayName : item.Name, 0, colIndex - 1, 1, 1, horizontalAlignment: System.Windows.HorizontalAlignment.Center, 1, 1, TabHaedBackground));
                    }
                }
                else
                {
                    grid.Children.Add(CreateTextBlock(!string.IsNullOrEmpty(item.DisplayName) ? item.DisplayName : item.Name, 0, colIndex - 1, 1, 1, horizontalAlignment: System.Windows.HorizontalAlignment.Center, 1, 1, TabHaedBackground));
                }
                colIndex += 1;
            }
            // The last column holds the row action buttons, Auto-sized with a 120-pixel minimum.
            // It is added even when the table shows no buttons, so each row's action cell always
            // has a column.
            SetColumn(1, 120, grid, GridUnitType.Auto, minWidth: 120);
            //验证单列
            var validateSingleCols = projectEditInfo.ValidateList.Any(x => x.IsShowInWordTable == "true" && x.IsEnabled == "true" && allColumns.Any(y => y.Id == x.Id));
            // Tables locked for editing or for row editing get no header cell in the action column
            // at all.
            if (!tabItem.IsDisabledEdit && !tabItem.IsDisabledRowEdit)
            {
                // Reduced, the test is: not default data, and either a union table, no row limit
                // (AddRowNumber 0), or fewer rows than the limit. Example: a limit of 3 with 2
                // rows passes, while a limit of 3 with 3 rows fails and moves on to the IsCanAdd
                // test.
                if (!tabItem.IsDefaultData && ((!tabItem.IsUnion && tabItem.AddRowNumber == 0) || (tabItem.IsUnion || (tabItem.AddRowNumber != 0 && !tabItem.IsUnion && (tabItem.TabRows == null ? 0 : tabItem.TabRows.Count) < tabItem.AddRowNumber))))
                {
                    //添加按钮
                    StackPanel stackPanel = new StackPanel();
                    stackPanel.Orientation = System.Windows.Controls.Orientation.Horizontal;
                    Grid.SetRow(stackPanel, 0);
                    Grid.SetRowSpan(stackPanel, 1);
                    Grid.SetColumn(stackPanel, colIndex - 1);
                    Grid.SetColumnSpan(stackPanel, 1);
                    if (tabItem.AddRowNumber <= 0 || tabItem.IsUnion || tabItem.TabRows.Count < tabItem.AddRowNumber)
                    {
                        // validateSingleCols is true when a validation entry for any of the
                        // table's columns, hidden ones included, has both IsShowInWordTable and
                        // IsEnabled equal to the exact string true. Add and bulk add appear
                        // together only for a table that is not an either-or table, whose limit is
                        // not a single row, and for which that flag is false. Otherwise only Add
                        // is shown, centered in its 130-wide cell.
                        if (!tabItem.IsOr && tabItem.AddRowNumber != 1 && !validateSingleCols)
                        {
                            Border border1 = CreateBorder(130, 0, colIndex - 1, 1, 1, TabHaedBackground);
                            StackPanel stackPanel1 = new StackPanel();
                            stackPanel1.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                            stackPanel1.Orientation = System.Windows.Controls.Orientation.Horizontal;
                            stackPanel1.Children.Add(CreateButton("Add", 0, colIndex - 1, 1, 1, 57, tabItem.Id, horizontalAlignment: System.Windows.HorizontalAlignment.Center, 1, 1, TabHaedBackground));
                            // ColPicker is the bulk add: the view model's TabPage_AddBulkButtonClick
                            // takes the table id.
                            stackPanel1.Children.Add(CreateButton("ColPicker", 0, colIndex - 1, 1, 1, 57, tabItem.Id, horizontalAlignment: System.Windows.HorizontalAlignment.Center, 1, 1, TabHaedBackground));
                            border1.Child = stackPanel1;
                            stackPanel.Children.Add(border1);
                        }
                        else
                        {
                            Border border1 = CreateBorder(130, 0, colIndex - 1, 1, 1, TabHaedBackground);
                            border1.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                            border1.Child = CreateButton("Add", 0, colIndex - 1, 1, 1, 56, tabItem.Id, horizontalAlignment: System.Windows.HorizontalAlignment.Center, 1, 1, TabHaedBackground);
                            stackPanel.Children.Add(border1);
                        }
                    }
                    grid.Children.Add(stackPanel);

                }
                else if (tabItem.IsCanAdd)
                {
                    //添加按钮
                    StackPanel stackPanel = new StackPanel();
                    stackPanel.Orientation = System.Windows.Controls.Orientation.Horizontal;
                    Grid.SetRow(stackPanel, 0);
                    Grid.SetRowSpan(stackPanel, 1);
                    Grid.SetColumn(stackPanel, colIndex - 1);
                    Grid.SetColumnSpan(stackPanel, 1);
                    // Reached by default-data tables and tables at their row limit that still
                    // allow adding. Here the limit can stop the buttons: with a limit of 3 and 3
                    // rows, the stack panel is added without any button.
                    if (tabItem.AddRowNumber <= 0 || tabItem.IsUnion || tabItem.TabRows.Count < tabItem.AddRowNumber)
                    {
                        if (!tabItem.IsOr && tabItem.AddRowNumber != 1 && !validateSingleCols)
                        {
                            Border border1 = CreateBorder(130, 0, colIndex - 1, 1, 1, TabHaedBackground);
                            StackPanel stackPanel1 = new StackPanel();
                            stackPanel1.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                            stackPanel1.Orientation = System.Windows.Controls.Orientation.Horizontal;
                            stackPanel1.Children.Add(CreateButton("Add", 0, colIndex - 1, 1, 1, 57, tabItem.Id, horizontalAlignment: System.Windows.HorizontalAlignment.Center, 1, 1, TabHaedBackground));
                            stackPanel1.Children.Add(CreateButton("ColPicker", 0, colIndex - 1, 1, 1, 57, tabItem.Id, horizontalAlignment: System.Windows.HorizontalAlignment.Center, 1, 1, TabHaedBackground));
                            border1.Child = stackPanel1;
                            stackPanel.Children.Add(border1);
                        }
                        else
                        {
                            Border border1 = CreateBorder(130, 0, colIndex - 1, 1, 1, TabHaedBackground);
                            border1.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                            border1.Child = CreateButton("Add", 0, colIndex - 1, 1, 1, 56, tabItem.Id, horizontalAlignment: System.Windows.HorizontalAlignment.Center, 1, 1, TabHaedBackground);
                            stackPanel.Children.Add(border1);
                        }
                    }
                    grid.Children.Add(stackPanel);
                }
                else
                {
                    // Neither case allows adding. An empty read-only cell keeps the header
                    // background and grid lines in the action column.
                    grid.Children.Add(CreateTextBlock("", 0, colIndex - 1, 1, 1, horizontalAlignment: System.Windows.HorizontalAlignment.Center, 1, 1, TabHaedBackground));
                }
            }
            // One id per table drawing, appended to each radio button's group name. Radio buttons
            // from different tables, or from an earlier drawing of the same table, therefore never
            // share a group.
            string actionId = Guid.NewGuid().ToString();
            if (tabItem.TabRows != null)
                foreach (ProjectSpecializedRowInfo tabRow in tabItem.TabRows)
                {
                    // Hidden rows get no cells and do not advance rowIndex. Numbering and the Up
                    // test count only visible rows, while the Down test compares with the count of
                    // all rows.
                    if (!tabRow.IsHideInEditView)
                    {
                        // Each row restarts at column 0. The row checkbox takes it with a
                        // post-increment, so data cells start in the same column as the headers.
                        colIndex = 0;
                        if (tabItem.IsShowSelect == true)
                        {
                            // Row checkboxes bind IsChecked two-way to the row's IsSelected and
                            // get no handler from ZCheckBoxBorder. Instead, each is listed in the
                            // header's Tag, pointed back at the header, and given SelectedChange
                            // for both Checked and Unchecked.
                            grid.Children.Add(ZCheckBoxBorder(out CheckBox checkBox, tabRow, "IsSelected", rowIndex, colIndex++, 30, true, true, true));
                            if (allSelCheckBox != null)
                            {
                                if (allSelCheckBox.Tag == null)
                                {
                                    allSelCheckBox.Tag = new List<CheckBox>();
                                }
                                if (allSelCheckBox.Tag is List<CheckBox> checkBoxs)
                                {
                                    if (!checkBoxs.Contains(checkBox))
                                    {
                                        checkBoxs.Add(checkBox);
                                    }
                                }
                                checkBox.Tag = allSelCheckBox;
                                checkBox.Checked += SelectedChange;
                                checkBox.Unchecked += SelectedChange;
                            }
                        }
                        // A RowId is created the first time a row is drawn and stored on the row,
                        // so redraws keep it. The delete, up and down parameters, the combo box
                        // commands and the image selector's fallback folder argument all refer to
                        // the row by this id.
                        if (string.IsNullOrEmpty(tabRow.RowId))
                        {
                            tabRow.RowId = Guid.NewGuid().ToString();
                        }
                        var maxLength = 0;
                        string inputValid = string.Empty;
                        // Walks all columns in Idx order but acts only on the shown ones. Hidden
                        // or filtered columns add neither a cell nor a column step.
                        foreach (ProjectSpecializedInfo itemColumn in allColumns)
                        {
                            // Each column shown in the header takes one cell position. A cell is
                            // drawn only when the row holds this column and the column has a
                            // validation entry; otherwise that position stays empty.
                            if (shownColumns.Contains(itemColumn))
                            {
                                // Each cell's editor settings come from its column's validation
                                // entry: MaxLength is parsed as an integer, and InputValid is
                                // passed on as the input rule.
                                var validate = projectEditInfo.ValidateList.FirstOrDefault(a => a.Id == itemColumn.Id);
                                if (validate != null && tabRow.TabRows.ContainsKey(itemColumn.Id))
                                {
                                    ProjectSpecializedInfo? value = tabRow.TabRows[itemColumn.Id];
                                    if (validate != null && !string.IsNullOrEmpty(validate.MaxLength))
                                    {
                                        maxLength = Convert.ToInt32(validate.MaxLength);
                                    }
                                    inputValid = validate.InputValid;

                                    // A type set on the cell wins over the column's type. The
                                    // branches below choose the editor, and the first match wins.
                                    string? type = value.Type ?? itemColumn.Type;

                                    //序列列
                                    if (itemColumn.Identity == true)
                                    {
                                        // The identity column shows the row's position among
                                        // visible rows and writes it into the cell value. The
                                        // third row drawn gets 3 even if hidden rows come before
                                        // it. The text box is read-only and centered.
                                        value.Value = rowIndex.ToString();
                                        //编号单元格
                                        grid.Children.Add(CreateTextBox(tabRow, allColumns, value, "Value", grid, rowIndex, colIndex, maxLength, inputValid, 1, 1, 1, 1, false, null, 0, true));
                                    }
                                    else
                                    {
                                        // The three date types are matched without regard to case
                                        // and always get a picker. The lower-cased type is passed
                                        // on to select the kind of picker.
                                        if (type != null && (type.ToLower() == "date" || type.ToLower() == "datetimevalue" || type.ToLower() == "datetime"))
                                        {
                                            // Before binding, a date or datetime value is
                                            // normalized. A value DateTime.TryParse accepts under
                                            // the current culture is rewritten as yyyy-MM-dd for
                                            // date, or as yyyy-MM-dd HH:mm:ss for datetime; a
                                            // value it rejects is cleared. datetimevalue values,
                                            // empty values and values containing the one character
                                            // checked here are left unchanged.
                                            if (type.ToLower() != "datetimevalue" && !string.IsNullOrEmpty(value.Value) && value.Value.IndexOf("æ") == -1)
                                            {
                                                if (DateTime.TryParse(value.Value, out DateTime dateTimeNow))
                                                {
                                                    if (type.ToLower() == "date")
                                                    {
                                                        value.Value = dateTimeNow.ToString("yyyy-MM-dd");
                                                    }
                                                    else
                                                    {
                                                        value.Value = dateTimeNow.ToString("yyyy-MM-dd HH:mm:ss");
                                                    }
                                                }
                                                else
                                                {
                                                    value.Value = "";
                                                }
                                            }
                                            //日期单元格
                                            grid.Children.Add(CreateDateTimePicker(value, "Value", rowIndex, colIndex, maxLength, inputValid, 1, 1, 1, 1, (itemColumn.IsEnabled && !tabItem.IsDisabledEdit), null, type.ToLower()));
                                        }
                                        //单选框
                                        else if (type != null && type.ToLower() == "radiobutton")
                                        {
                                            // All radio cells of one table drawing share the same
                                            // actionId suffix. Cells whose value objects share a
                                            // Name therefore form one group, and checking one
                                            // unchecks the others in that group.
                                            grid.Children.Add(CreateRadioButton(actionId, value, "Value", rowIndex, colIndex, 1, 1, 1, 1, (itemColumn.IsEnabled && !tabItem.IsDisabledEdit), null));
                                        }
                                        //多checkbox勾选
                                        else if (type == "checkboxs" && validate != null && !string.IsNullOrEmpty(validate.CheckBoxValue))
                                        {
                                            // Only the exact lower-case type checkboxs with a
                                            // CheckBoxValue on its validation entry gets the
                                            // multi-check cell, and its choices are the
                                            // comma-separated parts of CheckBoxValue. Without
                                            // CheckBoxValue the cell falls through to the combo
                                            // box at the end.
                                            string[] items = validate.CheckBoxValue.Split(',');
                                            grid.Children.Add(CreateMultiCheckBox(items, value, "Value", rowIndex, colIndex, 1, 1, 1, 1, (itemColumn.IsEnabled && !tabItem.IsDisabledEdit), null));

                                        }
                                        //文本框 datetime
                                        else if (type == "number" || type == "decimal" || type == "datetime" || string.IsNullOrEmpty(type))
                                        {
                                            if (type == "datetime")
                                            {
                                                inputValid = @"^(?:(?:(?:(?:(?:[13579][26]|[2468][048])00)|(?:[0-9]{2}(?:(?:[13579][26])|(?:[2468][048]|0[48]))))-(\s*((0?2-((0?[1-9)|([1-2][0-9]))))|(0[469]|11]-(0?[1-9]|(([1-2][0-9])|30)))|(0[13578]|(1|[0-2]))-(0?[1-9])|([1-9]|([1-2][0-9])|30|31)))|(?:[0-9]{4}-(?:(?:0[1-9]|1[0-2])-(?:0[1-9]|1[0-9]|2[0-8])|(?:0[13-9]|1[0-2])-(29|30)|(?:0[13578]|1[02])-31)))*(((0[0-9]|[1-9])|(1[0-9]|2[0-3])):([0-5][0-9])|([0-5][0-9]):([0-5][0-9])):([0-5][0-9])(\.[0-9]+)?|\s*$";
                                            }

                                            //输入框
                                            if (tabRow.IsDiabledDeleted && itemColumn.IsDefaultDataDisabled)
                                            {
                                                // Reached for number, decimal or no type at all;
                                                // unlike the date test, these are exact lower-case
                                                // matches. A fixed row that cannot be deleted keeps
                                                // its values in columns marked IsDefaultDataDisabled
                                                // read-only.
                                                grid.Children.Add(CreateTextBox(tabRow, allColumns, value, "Value", grid, rowIndex, colIndex, maxLength, inputValid, 1, 1, 1, 1, false, null, 0));
                                            }
                                            else
                                            {
                                                // Other text cells are editable only when the column
                                                // is enabled and the table is not locked for
                                                // editing.
                                                grid.Children.Add(CreateTextBox(tabRow, allColumns, value, "Value", grid, rowIndex, colIndex, maxLength, inputValid, 1, 1, 1, 1, (itemColumn.IsEnabled && !tabItem.IsDisabledEdit), null, 0));
                                            }
                                        }
                                        //拖拽文件
                                        else if (type == "file" || type == "attachments")
                                        {
                                            // Attachments allow several files and file allows one.
                                            // The selector gets the folder of the first
                                            // pipe-separated path in the value or, when there is
                                            // no value or no folder part, the row's RowId.
                                            bool isMultiple = (type == "attachments") ? true : false;
                                            string rowIdFileDir = tabRow.RowId;
                                            if (!string.IsNullOrEmpty(value.Value))
                                            {
                                                string newDir = Path.GetDirectoryName(value.Value.Split('|')[0]);
                                                if (!string.IsNullOrEmpty(newDir))
                                                {
                                                    rowIdFileDir = newDir;
                                                }
                                            }
                                            grid.Children.Add(CreateImageSelect(isMultiple, rowIdFileDir, value, "Value", grid, rowIndex, colIndex, maxLength, inputValid, 1, 1, 1, 1, itemColumn.IsEnabled && !tabItem.IsDisabledEdit));
                                        }
                                        //选项框
                                        else if (type == "checkbox" && !string.IsNullOrEmpty(itemColumn.CheckBoxType))
                                        {
                                            // A checkbox column needs a CheckBoxType that names a
                                            // select list; without one the cell falls through to
                                            // the combo box. If no list matches, no cell is drawn,
                                            // but the column still advances so later cells keep
                                            // their places. The value stores the chosen options
                                            // separated by semicolons, with empty parts dropped,
                                            // and a blank option is put first if the list lacks
                                            // one.
                                            var selectInfo = projectEditInfo.SelectList.Where(v => v.Type == itemColumn.CheckBoxType).FirstOrDefault();
                                            if (selectInfo != null)
                                            {
                                                ObservableCollection<string> itemList = new ObservableCollection<string>();
                                                foreach (OptionInfo item in selectInfo.OptionList)
                                                {
                                                    itemList.Add(item.Value);
                                                }
                                                if (!itemList.Contains(""))
                                                {
                                                    itemList.Insert(0, "");
                                                }
                                                string[] ids = (value.Value ?? "").Split(';').Where(x => !string.IsNullOrEmpty(x)).ToArray();
                                                CheckComboBoxData dbData = new CheckComboBoxData();
                                                dbData.Items = itemList;
                                                dbData.SelectItems = new ObservableCollection<string>(ids);
                                                grid.Children.Add(TableHelper.CreateMultiComboBox(value, "Value", rowIndex, colIndex, dbData, value.Value, 0, itemColumn.CommandName,
                                                    this.DataContext, enabled: itemColumn.IsEnabled && !tabItem.IsDisabledEdit));
                                            }
                                        }
                                        //选择框
                                        else
                                        {
                                            // Everything else becomes a single-choice combo box
                                            // whose options come from the select list whose Type
                                            // equals the cell type. A type with no matching list
                                            // still gets a combo box holding only the blank
                                            // option.
                                            IList<string> itemList = new List<string>();
                                            FileVerification.Model.SelectInfo selectInfo = null;

                                            selectInfo = projectEditInfo.SelectList.Where(v => v.Type == type).FirstOrDefault();

                                            // For tables coded 049 or 050, one column's options
                                            // are narrowed to the list whose PValue equals the
                                            // current value of another column in the same row. The
                                            // indexer requires the row to hold that other column.
                                            // When that value is empty, the plain list for the
                                            // type is kept.
                                            if (tabItem.Code == "049" || tabItem.Code == "050")
                                            {
                                                if (itemColumn.Id == "Aui1z382879nbMs1w233jk3")
                                                {
                                                    var obj = tabRow.TabRows["w2uiizjq8mp2e3M4ze6I441"].Value;
                                                    if (!string.IsNullOrEmpty(obj))
                                                    {
                                                        selectInfo = projectEditInfo.SelectList.Where(v => v.Type == type && v.PValue == obj).FirstOrDefault();
                                                    }
                                                }
                                                else
                                                {
                                                    selectInfo = projectEditInfo.SelectList.Where(v => v.Type == type).FirstOrDefault();

                                                }
                                            }
                                            else
                                            {
                                                selectInfo = projectEditInfo.SelectList.Where(v => v.Type == type).FirstOrDefault();
                                            }

                                            if (selectInfo != null)
                                            foreach (OptionInfo item in selectInfo.OptionList)
                                            {
                                                itemList.Add(item.Value);
                                            }
                                            if (!itemList.Contains(""))
                                            {
                                                itemList.Insert(0, "");
                                            }
                                            // ComboxCanEditable lets the user type free text. If
                                            // the column also names a command, CreateEnumBox
                                            // reports a changed typed value when the box becomes
                                            // hidden.
                                            bool isEditable = itemColumn.ComboxCanEditable;

                                            // isEnum is false, so CreateEnumBox builds the plain
                                            // combo box. The row's RowId is passed so command
                                            // methods know which row changed.
                                            grid.Children.Add(CreateEnumBox(value, "Value", rowIndex, colIndex, itemList, isEditable, false, string.IsNullOrEmpty(value.Value) ? itemColumn.DefaultData : value.Value, 0, itemColumn.CommandName, this.DataContext,
                                            tabRow.RowId, true, false, itemColumn.IsEnabled && !tabItem.IsDisabledEdit));
                                        }

                                    }
                                    // Reset after every drawn cell, so a column without MaxLength
                                    // does not inherit the previous column's limit. inputValid is
                                    // set again by the next cell that has a validation entry.
                                    maxLength = 0;
                                    inputValid = null;
                                }
                                // Advances only for shown columns, which keeps row cells under
                                // their headers even when a cell was not drawn.
                                colIndex += 1;

                            }
                        }
                        // The action cell follows the header rule: tables locked for editing or
                        // row editing get none.
                        if (!tabItem.IsDisabledEdit && !tabItem.IsDisabledRowEdit)
                        {
                            // Rows of a table without default data can always be deleted. With
                            // IsCanUpAndDown they also get Up and Down buttons, each 38 wide
                            // instead of 60 so that three fit in the 130-wide cell. Every button's
                            // parameter is JSON with tableId and rowId, which EventCommandClick
                            // passes to the view model unchanged.
                            if (!tabItem.IsDefaultData)
                            {
                                StackPanel stackPanel = new StackPanel();
                                stackPanel.Orientation = System.Windows.Controls.Orientation.Horizontal;
                                Grid.SetRow(stackPanel, rowIndex);
                                Grid.SetRowSpan(stackPanel, 1);
                                Grid.SetColumn(stackPanel, colIndex);
                                Grid.SetColumnSpan(stackPanel, 1);
                                if (tabItem.IsCanUpAndDown)
                                {
                                    Border borderBcs = CreateBorder(130, rowIndex, colIndex, 1, 1, new SolidColorBrush(Color.FromRgb(255, 255, 255)));
                                    StackPanel spBcs = new StackPanel();
                                    spBcs.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                                    spBcs.Orientation = System.Windows.Controls.Orientation.Horizontal;
                                    spBcs.Children.Add(CreateButton(StyleConstants.Delete, rowIndex, colIndex, 1, 1, 38, FileVerification.Common.JsonHelper.Serialize(new Dictionary<string, string>() { { "tableId", tabItem.Id }, { "rowId", tabRow.RowId } }), horizontalAlignment: System.Windows.HorizontalAlignment.Center, 1, 1, null));
                                    var up = CreateButton("Up", rowIndex, colIndex, 1, 1, 38, FileVerification.Common.JsonHelper.Serialize(new Dictionary<string, string>() { { "tableId", tabItem.Id }, { "rowId", tabRow.RowId } }), horizontalAlignment: System.Windows.HorizontalAlignment.Center, 1, 1, null);
                                    // Up is disabled on the first visible row, and Down is
                                    // disabled once rowIndex reaches the total row count, hidden
                                    // rows included.
                                    up.IsEnabled = rowIndex > 1;
                                    spBcs.Children.Add(up);
                                    var down = CreateButton("Down", rowIndex, colIndex, 1, 1, 38, FileVerification.Common.JsonHelper.Serialize(new Dictionary<string, string>() { { "tableId", tabItem.Id }, { "rowId", tabRow.RowId } }), horizontalAlignment: System.Windows.HorizontalAlignment.Center, 1, 1, null);
                                    down.IsEnabled = rowIndex < tabItem.TabRows.Count;
                                    spBcs.Children.Add(down);
                                    borderBcs.Child = spBcs;
                                    stackPanel.Children.Add(borderBcs);
                                }
                                else
                                {
                                    Border borderBcs = CreateBorder(130, rowIndex, colIndex, 1, 1, new SolidColorBrush(Color.FromRgb(255, 255, 255)));
                                    borderBcs.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                                    borderBcs.Child = CreateButton(StyleConstants.Delete, rowIndex, colIndex, 1, 1, 60, FileVerification.Common.JsonHelper.Serialize(new Dictionary<string, string>() { { "tableId", tabItem.Id }, { "rowId", tabRow.RowId } }), horizontalAlignment: System.Windows.HorizontalAlignment.Center, 1, 1, null);
                                    stackPanel.Children.Add(borderBcs);
                                }

                                grid.Children.Add(stackPanel);
                            }
                            //固定行已填写数据，不显示删除按钮
                            else if (!tabRow.IsDiabledDeleted)
                            {
                                // A default-data table offers actions only on rows not marked
                                // IsDiabledDeleted: all three buttons with IsCanUpAndDown,
                                // otherwise Delete alone when IsCanDelete, otherwise an empty
                                // panel.
                                StackPanel stackPanel = new StackPanel();
                                stackPanel.Orientation = System.Windows.Controls.Orientation.Horizontal;
                                Grid.SetRow(stackPanel, rowIndex);
                                Grid.SetRowSpan(stackPanel, 1);
                                Grid.SetColumn(stackPanel, colIndex);
                                Grid.SetColumnSpan(stackPanel, 1);
                                if (tabItem.IsCanUpAndDown)
                                {
                                    Border borderBcs = CreateBorder(130, rowIndex, colIndex, 1, 1, new SolidColorBrush(Color.FromRgb(255, 255, 255)));
                                    StackPanel spBcs = new StackPanel();
                                    spBcs.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                                    spBcs.Orientation = System.Windows.Controls.Orientation.Horizontal;
                                    spBcs.Children.Add(CreateButton(StyleConstants.Delete, rowIndex, colIndex, 1, 1, 38, FileVerification.Common.JsonHelper.Serialize(new Dictionary<string, string>() { { "tableId", tabItem.Id }, { "rowId", tabRow.RowId } }), horizontalAlignment: System.Windows.HorizontalAlignment.Center, 1, 1, null));
                                    var up = CreateButton("Up", rowIndex, colIndex, 1, 1, 38, FileVerification.Common.JsonHelper.Serialize(new Dictionary<string, string>() { { "tableId", tabItem.Id }, { "rowId", tabRow.RowId } }), horizontalAlignment: System.Windows.HorizontalAlignment.Center, 1, 1, null);
                                    up.IsEnabled = rowIndex > 1;
                                    spBcs.Children.Add(up);
                                    var down = CreateButton("Down", rowIndex, colIndex, 1, 1, 38, FileVerification.Common.JsonHelper.Serialize(new Dictionary<string, string>() { { "tableId", tabItem.Id }, { "rowId", tabRow.RowId } }), horizontalAlignment: System.Windows.HorizontalAlignment.Center, 1, 1, null);
                                    down.IsEnabled = rowIndex < tabItem.TabRows.Count;
                                    spBcs.Children.Add(down);
                                    borderBcs.Child = spBcs;
                                    stackPanel.Children.Add(borderBcs);
                                }
                                else if (tabItem.IsCanUpAndDown || tabItem.IsCanDelete)
                                {
                                    Border borderBcs = CreateBorder(130, rowIndex, colIndex, 1, 1, new SolidColorBrush(Color.FromRgb(255, 255, 255)));
                                    borderBcs.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                                    borderBcs.Child = CreateButton(StyleConstants.Delete, rowIndex, colIndex, 1, 1, 60, FileVerification.Common.JsonHelper.Serialize(new Dictionary<string, string>() { { "tableId", tabItem.Id }, { "rowId", tabRow.RowId } }), horizontalAlignment: System.Windows.HorizontalAlignment.Center, 1, 1, null);
                                    stackPanel.Children.Add(borderBcs);
                                }

                                grid.Children.Add(stackPanel);
                            }
                            else
                            {
                                // Rows that cannot be deleted get an empty white cell so the grid
                                // lines run on through the action column.
                                grid.Children.Add(CreateTextBlock("", rowIndex, colIndex, 1, 1, horizontalAlignment: System.Windows.HorizontalAlignment.Center, 1, 1, new SolidColorBrush(new Color() { A = 0xff, B = 0xff, G = 0xff, R = 0xff })));
                            }
                        }
                        // Advances only after a visible row is drawn, which the identity numbering
                        // and the Up and Down tests rely on.
                        rowIndex += 1;
                    }
                }
            //下拉框可编辑情况下，如果是多个相同列情况时，GroupName只会有一个，样式会出错，此处需要将前面的清空
            if (GroupNames.Count > 1)
            {
                foreach (object item in grid.Children)
                {
                    if (item is Border border)
                    {
                        if (border.Child is RadioButton radioButton)
                        {
                            radioButton.GroupName = "23SWA3uOT03W2eTnlo9";
                        }
                    }
                }
                GroupNames.Clear();
            }

            return grid;
        }
        /// <summary>
        /// 生成TextBlock文本框
        /// </summary>
        /// <param name="text">显示的文本</param>
        /// <param name="row">所在网格行</param>
        /// <param name="column">所在网格列</param>
        /// <param name="right">右边线</param>
        /// <param name="bottom">下边线</param>
        /// <returns></returns>
        public Border CreateTextBlock(string text, int row, int column, double right, double bottom, System.Windows.HorizontalAlignment horizontalAlignment = System.Windows.HorizontalAlignment.Left, int rowSpan = 1, int columnSpan = 1, Brush tabHaedBackground = null)
        {
            // The cell is a borderless read-only TextBox, so its text can be selected but not
            // edited. Only the right and bottom edges of the border are drawn, and together the
            // neighbouring cells form the grid lines.
            Border border = new Border() { BorderBrush = TabBorderBrush, BorderThickness = new System.Windows.Thickness(0, 0, right, bottom) };
            TextBox textBlock = new TextBox();
            textBlock.Background = new SolidColorBrush(Colors.Transparent);
            textBlock.IsReadOnly = true;
            textBlock.Foreground = new SolidColorBrush(Colors.Black);
            textBlock.BorderThickness = new System.Windows.Thickness(0);
            textBlock.HorizontalAlignment = horizontalAlignment;
            textBlock.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            textBlock.VerticalContentAlignment = System.Windows.VerticalAlignment.Center;
            textBlock.TextWrapping = TextWrapping.Wrap;

            textBlock.Text = text;
            // Text wraps at 500 pixels, so a long header grows taller inside its Auto row, up to
            // that row's 200-pixel cap.
            textBlock.MaxWidth = 500;
            border.Child = textBlock;

            if (tabHaedBackground != null)
            {
                border.Background = tabHaedBackground;
            }
            Grid.SetRow(border, row);
            Grid.SetRowSpan(border, rowSpan);
            Grid.SetColumn(border, column);
            Grid.SetColumnSpan(border, columnSpan);
            return border;
        }
        public Border CreateBorder(double width, int row, int column, int rowSpan = 1, int columnSpan = 1, Brush background = null)
        {
            // A fixed-width frame for the action buttons, 130 in every call here, with right and
            // bottom lines only.
            Border border = new Border() { BorderBrush = TabBorderBrush, BorderThickness = new System.Windows.Thickness(0, 0, 1, 1), Background = background, Width = width };
            Grid.SetRow(border, row);
            Grid.SetRowSpan(border, rowSpan);
            Grid.SetColumn(border, column);
            Grid.SetColumnSpan(border, columnSpan);
            return border;
        }


        #region 渲染表格--数值改变方法
        /// <summary>
        /// 创建按钮
        /// </summary>
        /// <param name="text">按钮显示的文本</param>
        /// <param name="row">所在网格行</param>
        /// <param name="column">所在网格列</param>
        /// <param name="right">右边线</param>
        /// <param name="bottom">下边线</param>
        /// <param name="Width">按钮宽度</param>
        /// <param name="commandParameter">自定义事件的参数</param>
        /// <returns></returns>
        public Button CreateButton(string text, int row, int column, double right, double bottom, double Width, string commandParameter, System.Windows.HorizontalAlignment horizontalAlignment = System.Windows.HorizontalAlignment.Left, int rowSpan = 1, int columnSpan = 1, Brush tabHaedBackground = null)
        {
            FButton fbtn = new FButton();
            // The FButton style is applied only when the application resources define it;
            // otherwise the control keeps its default style.
            var findRes = Application.Current.TryFindResource("FileVerification.WPFBase.CustomControls.FButton");
            if (findRes != null)
            {
                var fbtnStyle = findRes as Style;
                fbtn.Style = fbtnStyle;
            }

            fbtn.Background = new SolidColorBrush(Colors.Transparent);
            fbtn.BorderThickness = new Thickness(0);
            fbtn.Margin = new Thickness(0, 0, 0, 0);

            //图标
            BitmapImage bi;
            // The text chooses the icon, size and tool tip: Add and ColPicker are 43 by 27, while
            // Up, Down and Delete are 30 by 24. Any other text falls back to the add icon and gets
            // no size or tool tip.
            switch (text)
            {
                case "Add":
                    bi = new BitmapImage(new Uri("/FileVerification.WPFBase;component/Images/Other/add.png", UriKind.RelativeOrAbsolute));
                    fbtn.ToolTip = text;
                    fbtn.Width = 43;
                    fbtn.Height = 27;
                    break;
                case "ColPicker":
                    bi = new BitmapImage(new Uri("/FileVerification.WPFBase;component/Images/Other/sub.png", UriKind.RelativeOrAbsolute));
                    fbtn.ToolTip = text;
                    fbtn.Width = 43;
                    fbtn.Height = 27;
                    break;
                case "Up":
                    bi = new BitmapImage(new Uri("/FileVerification.WPFBase;component/Images/Other/up.png", UriKind.RelativeOrAbsolute));
                    fbtn.ToolTip = text;
                    fbtn.Width = 30;
                    fbtn.Height = 24;
                    break;
                case "Down":
                    bi = new BitmapImage(new Uri("/FileVerification.WPFBase;component/Images/Other/down.png", UriKind.RelativeOrAbsolute));
                    fbtn.ToolTip = text;
                    fbtn.Width = 30;
                    fbtn.Height = 24;
                    break;
                case StyleConstants.Delete:
                    bi = new BitmapImage(new Uri("/FileVerification.WPFBase;component/Images/Other/del.png", UriKind.RelativeOrAbsolute));
                    fbtn.ToolTip = StyleConstants.Delete;
                    fbtn.Width = 30;
                    fbtn.Height = 24;
                    break;
                default:
                    bi = new BitmapImage(new Uri("/FileVerification.WPFBase;component/Images/Other/add.png", UriKind.RelativeOrAbsolute));
                    break;
            }
            fbtn.Content = new Image()
            {
                Source = bi,
                Stretch = Stretch.Uniform,
            };
            // EventCommandClick reads the text and parameter back from this two-element array and
            // casts CommandParameter without a check. The array is set only for a non-empty
            // parameter, so every button created here is expected to carry one.
            if (!string.IsNullOrEmpty(commandParameter))
            {
                object[] parms = { text, commandParameter };
                fbtn.CommandParameter = parms;
            }
            // All buttons share one click handler, which chooses the action from the text stored
            // in the parameter.
            fbtn.Click += EventCommandClick;
            return fbtn;
        }
        /// <summary>
        /// 常用的操作按钮单击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void EventCommandClick(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            // The array comes from CreateButton. Element 0 is the button text; element 1 is the
            // table id for Add and ColPicker, or the tableId/rowId JSON for Up, Down and Delete.
            object[] parms = (object[])btn.CommandParameter;
            string lableType = parms[0]?.ToSafeString();
            switch (lableType)
            {
                case "Add":
                    // Caliburn.Micro's Action.Invoke calls the named method on the DataContext
                    // with parms[1] as its only argument, so the view model must expose a method
                    // with that name. Texts not listed here do nothing.
                    Caliburn.Micro.Action.Invoke(this.DataContext, "TabPage_AddButtonClick", null, null, null, new object[] { parms[1] });
                    break;
                case "ColPicker":
                    Caliburn.Micro.Action.Invoke(this.DataContext, "TabPage_AddBulkButtonClick", null, null, null, new object[] { parms[1] });
                    break;
                case "Up":
                    Caliburn.Micro.Action.Invoke(this.DataContext, "TabPage_UpButtonClick", null, null, null, new object[] { parms[1] });
                    break;
                case "Down":
                    Caliburn.Micro.Action.Invoke(this.DataContext, "TabPage_DownButtonClick", null, null, null, new object[] { parms[1] });
                    break;
                case StyleConstants.Delete:
                    Caliburn.Micro.Action.Invoke(this.DataContext, "TabPage_DelButtonClick", null, null, null, new object[] { parms[1] });
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// 渲染输入框
        /// </summary>
        /// <param name="bindingSource">源对象</param>
        /// <param name="bindingPath">绑定的属性</param>
        /// <param name="row">绑定的行号</param>
        /// <param name="column">绑定的列号</param>
        /// <param name="maxLength">最大输入长度（0 不限）</param>
        /// <param name="inputValid">输入规则表达式</param>
        /// <returns></returns>
        public Border CreateTextBox(ProjectSpecializedRowInfo rowData, List<ProjectSpecializedInfo> columnList, object bindingSource, string bindingPath, Grid grid, int row, int column, int maxLength, string inputValid, double right, double bottom, int rowSpan = 1, int columnSpan = 1, bool IsEnabled = true, Brush tabHaedBackground = null, double width = 0, bool isIdentity = false)
        {
            // Builds one data cell bound two-way to bindingPath on bindingSource, so typing writes
            // straight into the row's value object. Leaving the box recomputes the row's summary
            // cell from the numeric columns in columnList.
            Border border = new Border() { BorderBrush = TabBorderBrush, BorderThickness = new System.Windows.Thickness(0, 0, right, bottom) };

            Binding binding = new Binding();
            binding.Source = bindingSource;
            binding.Path = new PropertyPath(bindingPath);
            binding.Mode = BindingMode.TwoWay;


            FieldTextBox textBox = new FieldTextBox();
            textBox.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
            // Identity cells are centered; all other cells are left-aligned.
            if (isIdentity)
            {
                textBox.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center;
            }
            else
            {
                textBox.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Left;
            }
            textBox.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;
            textBox.VerticalContentAlignment = System.Windows.VerticalAlignment.Center;
            textBox.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            textBox.TextWrapping = TextWrapping.Wrap;
            textBox.Margin = new Thickness(0, 1, 1, 1);
            textBox.MaxWidth = 500;

            textBox.MaxHeight = 200;
            textBox.AcceptsReturn = true;

            // With UndoLimit 0 the box keeps no undo history.
            textBox.UndoLimit = 0;//禁用撤销堆栈
            textBox.BorderThickness = new Thickness(0);
            // 0 means no limit, so MaxByteLength keeps its default.
            if (maxLength != 0)
            {
                textBox.MaxByteLength = maxLength;
            }
            // A disabled cell stays enabled but turns read-only with a transparent background, so
            // its text can still be selected.
            if (IsEnabled)
            {
                textBox.IsEnabled = true;
            }
            else
            {
                textBox.Background = new SolidColorBrush(Colors.Transparent);
                textBox.IsReadOnly = true;
                textBox.BorderThickness = new Thickness(0);
            }
            if (width > 0)
            {
                textBox.Width = width;
            }
            // ActualWidth comes from layout. For a column not yet measured it is 0, and the box
            // keeps its stretch. Once the column is measured, a width under 500 fixes the box at
            // one pixel less than the column, while wider columns keep the 500-pixel maximum.
            double actualWidth = grid.ColumnDefinitions[column].ActualWidth;
            if (actualWidth > 0 && actualWidth < 500)
            {
                textBox.Width = actualWidth - 1;
            }

            textBox.SetBinding(TextBox.TextProperty, binding);
            if (inputValid != null)
            {
                textBox.ValidRegex = inputValid;
            }
            if (tabHaedBackground != null)
            {
                border.Background = tabHaedBackground;
            }
            // On losing focus, every non-summary column of type decimal or number that the row
            // holds is parsed and added up, with empty or unparseable values counting as 0. The
            // total is written into the row's summary cell. Example: 12.5, abc and 7 give 19.5.
            // With several summary columns the last one found receives the total; with none it
            // goes into a throwaway object.
            textBox.LostFocus += (s, e) =>
            {
                ProjectSpecializedInfo projectSpecializedInfo = new ProjectSpecializedInfo();
                double total = 0;
                foreach (var itemColumn in columnList)
                {
                    if (itemColumn.IsSummaryColumn)//小计
                    {
                        if (rowData.TabRows.ContainsKey(itemColumn.Id))
                            projectSpecializedInfo = rowData.TabRows[itemColumn.Id];
                    }
                    else
                    {
                        if ((itemColumn.Type == "decimal" || itemColumn.Type == "number") && rowData.TabRows.ContainsKey(itemColumn.Id))
                        {
                            double.TryParse(rowData.TabRows[itemColumn.Id].Value, out double colValue);
                            total += colValue;
                        }
                    }
                }
                if (projectSpecializedInfo != null)
                {
                    // total.ToString uses the current culture, including its decimal separator.
                    projectSpecializedInfo.Value = total.ToString();
                }
            };
            // Any change to the text, whether typed or pushed through the binding, sets
            // IsEditWithDefault on the bound cell.
            textBox.TextChanged += (s, e) =>
            {
                if (bindingSource is ProjectSpecializedInfo info)
                {
                    info.IsEditWithDefault = true;
                }
            };
            border.Child = textBox;
            Grid.SetRow(border, row);
            Grid.SetRowSpan(border, rowSpan);
            Grid.SetColumn(border, column);
            Grid.SetColumnSpan(border, columnSpan);
            return border;
        }
        /// <summary>
        /// 渲染输入框
        /// </summary>
        /// <param name="bindingSource">源对象</param>
        /// <param name="bindingPath">绑定的属性</param>
        /// <param name="row">绑定的行号</param>
        /// <param name="column">绑定的列号</param>
        /// <param name="maxLength">最大输入长度（0 不限）</param>
        /// <param name="inputValid">输入规则表达式</param>
        /// <returns></returns>
        public Border CreateTextBox(ProjectTable table, object bindingSource, string bindingPath, Grid grid, int row, int column, int maxLength, string inputValid, double right, double bottom, int rowSpan = 1, int columnSpan = 1, bool IsEnabled = true, Brush tabHaedBackground = null, double width = 0)
        {
            // Header variant used for linked header fields. It follows the same layout and length
            // rules as the row cell, without identity alignment or the summary recalculation, and
            // every text change sets IsValueChange on the whole table.
            Border border = new Border() { BorderBrush = TabBorderBrush, BorderThickness = new System.Windows.Thickness(0, 0, right, bottom) };

            Binding binding = new Binding();
            binding.Source = bindingSource;
            binding.Path = new PropertyPath(bindingPath);
            binding.Mode = BindingMode.TwoWay;


            FieldTextBox textBox = new FieldTextBox();
            textBox.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
            textBox.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Left;
            textBox.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;
            textBox.VerticalContentAlignment = System.Windows.VerticalAlignment.Center;
            textBox.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            textBox.TextWrapping = TextWrapping.Wrap;
            textBox.Margin = new Thickness(1, 1, 1, 1);
            textBox.MaxWidth = 500;

            textBox.MaxHeight = 200;
            textBox.AcceptsReturn = true;

            textBox.UndoLimit = 0;//禁用撤销堆栈
            if (maxLength != 0)
            {
                textBox.MaxByteLength = maxLength;
            }
            if (IsEnabled)
            {
                textBox.IsEnabled = true;
            }
            else
            {
                textBox.Background = new SolidColorBrush(Colors.Transparent);
                textBox.IsReadOnly = true;
                textBox.BorderThickness = new Thickness(0);
            }
            if (width > 0)
            {
                textBox.Width = width;
            }
            double actualWidth = grid.ColumnDefinitions[column].ActualWidth;
            if (actualWidth > 0 && actualWidth < 500)
            {
                textBox.Width = actualWidth - 1;
            }

            textBox.SetBinding(TextBox.TextProperty, binding);
            if (inputValid != null)
            {
                textBox.ValidRegex = inputValid;
            }
            if (tabHaedBackground != null)
            {
                border.Background = tabHaedBackground;
            }
            textBox.TextChanged += (s, e) =>
            {
                table.IsValueChange = true;
            };
            border.Child = textBox;
            Grid.SetRow(border, row);
            Grid.SetRowSpan(border, rowSpan);
            Grid.SetColumn(border, column);
            Grid.SetColumnSpan(border, columnSpan);
            return border;
        }
        /// <summary>
        /// 渲染日期选择框
        /// </summary>
        /// <param name="bindingSource">源对象</param>
        /// <param name="bindingPath">绑定的属性</param>
        /// <param name="row">绑定的行号</param>
        /// <param name="column">绑定的列号</param>
        /// <param name="maxLength">最大输入长度（0 不限）</param>
        /// <param name="inputValid">输入规则表达式</param>
        /// <param name="datetimeType">时间样式：date 年月日；datetimevalue 年份；其余为日期时间</param>
        /// <returns></returns>
        public Border CreateDateTimePicker(object bindingSource, string bindingPath, int row, int column, int maxLength, string inputValid, double right, double bottom, int rowSpan = 1, int columnSpan = 1, bool IsEnabled = true, Brush tabHaedBackground = null, string datetimeType = "datetime")
        {

            // Chooses one of three pickers by datetimeType, which DyChildTable passes in lower
            // case. date gets a date picker bound to SelectedDate, datetimevalue gets an 80-pixel
            // year picker bound to its text, and any other value gets a date-time picker bound to
            // its text through DateTimeConverter. All three bind two-way to the same property on
            // bindingSource.
            Border border = new Border() { BorderBrush = TabBorderBrush, BorderThickness = new System.Windows.Thickness(0, 0, right, bottom) };
            if (datetimeType == "date")
            {
                DatePicker datePicker = new DatePicker();
                datePicker.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
                datePicker.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Left;
                datePicker.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                datePicker.VerticalContentAlignment = System.Windows.VerticalAlignment.Center;
                datePicker.Margin = new Thickness(1, 1, 1, 1);
                datePicker.IsEnabled = IsEnabled;
                Binding binding = new Binding();
                binding.Source = bindingSource;
                binding.Path = new PropertyPath(bindingPath);
                binding.Mode = BindingMode.TwoWay;
                datePicker.SetBinding(DatePicker.SelectedDateProperty, binding);
                if (tabHaedBackground != null)
                {
                    border.Background = tabHaedBackground;
                }
                border.Child = datePicker;
            }
            else if (datetimeType == "datetimevalue")
            {
                YearDatePicker yearDatePicker = new YearDatePicker();
                yearDatePicker.Width = 80;
                yearDatePicker.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
                yearDatePicker.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Left;
                yearDatePicker.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                yearDatePicker.VerticalContentAlignment = System.Windows.VerticalAlignment.Center;
                yearDatePicker.Margin = new Thickness(1, 1, 1, 1);
                yearDatePicker.IsEnabled = IsEnabled;
                Binding binding = new Binding();
                binding.Source = bindingSource;
                binding.Path = new PropertyPath(bindingPath);
                binding.Mode = BindingMode.TwoWay;
                yearDatePicker.SetBinding(DatePicker.TextProperty, binding);
                if (tabHaedBackground != null)
                {
                    border.Background = tabHaedBackground;
                }
                border.Child = yearDatePicker;
            }
            else
            {
                DateTimePicker datePicker = new DateTimePicker();
                datePicker.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
                datePicker.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Left;
                datePicker.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                datePicker.VerticalContentAlignment = System.Windows.VerticalAlignment.Center;
                datePicker.Margin = new Thickness(1, 1, 1, 1);
                datePicker.IsEnabled = IsEnabled;
                Binding binding = new Binding();
                binding.Source = bindingSource;
                binding.Path = new PropertyPath(bindingPath);
                binding.Mode = BindingMode.TwoWay;
                binding.Converter = new DateTimeConverter();
                datePicker.SetBinding(DateTimePicker.TextProperty, binding);
                if (tabHaedBackground != null)
                {
                    border.Background = tabHaedBackground;
                }
                border.Child = datePicker;
                datePicker.LostFocus += (s, e) => { };
            }
            Grid.SetRow(border, row);
            Grid.SetRowSpan(border, rowSpan);
            Grid.SetColumn(border, column);
            Grid.SetColumnSpan(border, columnSpan);
            return border;
        }
        /// <summary>
        /// 渲染单选框
        /// </summary>
        /// <param name="bindingSource">源对象</param>
        /// <param name="bindingPath">绑定的属性</param>
        /// <param name="row">绑定的行号</param>
        /// <param name="column">绑定的列号</param>
        /// <param name="right">右边框宽度</param>
        /// <param name="bottom">下边框宽度</param>
        /// <param name="rowSpan">合并的行数</param>
        /// <param name="columnSpan">合并的列数</param>
        /// <param name="isEnabled">是否允许编辑</param>
        /// <param name="tabHaedBackground">单元格背景</param>
        /// <returns></returns>
        public Border CreateRadioButton(string guidStr, object bindingSource, string bindingPath, int row, int column, double right, double bottom, int rowSpan = 1, int columnSpan = 1, bool isEnabled = true, Brush tabHaedBackground = null)
        {
            Border border = new Border() { BorderBrush = TabBorderBrush, BorderThickness = new System.Windows.Thickness(0, 0, right, bottom) };
            RadioButton radioButton = new RadioButton();
            // FVRadioButtonStyle is applied only when it is found in the application resources.
            object findRes = Application.Current.TryFindResource("FVRadioButtonStyle");
            if (findRes != null)
            {
                radioButton.Style = findRes as Style;
            }

            radioButton.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
            radioButton.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center;
            radioButton.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            radioButton.VerticalContentAlignment = System.Windows.VerticalAlignment.Center;
            radioButton.Margin = new Thickness(1, 1, 1, 1);
            radioButton.IsEnabled = isEnabled;
            // The group name is the bound cell's Name plus the per-drawing id, so bindingSource
            // must be a ProjectSpecializedInfo. WPF unchecks the other radio buttons of a group
            // when one of them is checked.
            radioButton.GroupName = (bindingSource as ProjectSpecializedInfo).Name + guidStr;
            Binding binding = new Binding();
            binding.Source = bindingSource;
            binding.Path = new PropertyPath(bindingPath);
            binding.Mode = BindingMode.TwoWay;
            // StrToBoolConverter converts the cell's string to the checked state and back.
            binding.Converter = new StrToBoolConverter();
            radioButton.SetBinding(RadioButton.IsCheckedProperty, binding);
            if (tabHaedBackground != null)
            {
                border.Background = tabHaedBackground;
            }
            border.Child = radioButton;
            radioButton.LostFocus += (s, e) => { };
            // The mouse press is handled here and toggles the state itself, so the normal click
            // behaviour never runs. A second click therefore clears the button, which a standard
            // radio button does not allow, and the bound value follows through the two-way
            // binding.
            radioButton.PreviewMouseDown += (s, e) =>
            {
                //只有一个选项时候，可以取消选中
                RadioButton rb = s as RadioButton;
                rb.IsChecked = !rb.IsChecked;
                e.Handled = true;
            };
            Grid.SetRow(border, row);
            Grid.SetRowSpan(border, rowSpan);
            Grid.SetColumn(border, column);
            Grid.SetColumnSpan(border, columnSpan);
            return border;
        }
        /// <summary>
        /// 渲染下拉框
        /// </summary>
        /// <param name="bindingSource">源对象</param>
        /// <param name="bindingPath">绑定的属性</param>
        /// <param name="row">绑定的行号</param>
        /// <param name="column">绑定的列号</param>
        /// <param name="items">下拉选项</param>
        /// <param name="IsEditable">是否可编辑</param>
        /// <param name="isEnum">是否使用枚举下拉框</param>
        /// <param name="commandName">选项改变时调用的方法（以|分隔）</param>
        /// <param name="gridContext">方法所在的对象</param>
        /// <param name="rowId">行标识</param>
        private Border CreateEnumBox(object bindingSource, string bindingPath, int row, int column, IList<string> items, bool IsEditable, bool isEnum, object tag, double width, string commandName, object gridContext, string rowId
            , bool isRm = false, bool isCheck = false, bool isEnbled = true)
        {
            // Builds a combo box cell whose DataContext is bindingSource, so its binding paths are
            // relative to the cell's value object. isEnum chooses an EnumComboBox, which binds
            // only when tag is non-null; otherwise a plain combo box lists items. Commands named
            // in commandName run on gridContext when the selection changes after loading. For
            // editable boxes they also run when the box becomes hidden with text that differs from
            // the text it had when created.
            Border border = new Border() { BorderBrush = TabBorderBrush, BorderThickness = new System.Windows.Thickness(0, 0, 1, 1), Padding = new System.Windows.Thickness(2, 1, 2, 1) };
            var findRes = Application.Current.TryFindResource("FVEnumComboBoxStyle");
            if (isEnum)
            {
                EnumComboBox enumCb = new EnumComboBox();
                if (findRes != null)
                {
                    enumCb.Style = findRes as Style;
                }
                if (width != 0)
                {
                    enumCb.Width = width;
                    border.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                }
                enumCb.DataContext = bindingSource;
                enumCb.IsEditable = IsEditable;

                // The option list is passed to the EnumComboBox as its EnumTypeProperty value.
                enumCb.SetValue(EnumComboBox.EnumTypeProperty, items);
                // The value bindings are made only when tag is non-null. With a null tag the box
                // shows the options but writes nothing back.
                if (tag != null)
                {
                    Binding binding = new Binding();
                    binding.Path = new PropertyPath(bindingPath);
                    binding.Mode = BindingMode.TwoWay;
                    enumCb.SetBinding(EnumComboBox.SelectedEnumValueProperty, binding);
                    enumCb.SetBinding(ComboBox.TextProperty, binding);
                }
                // IsEnabled follows the nearest BaseModelGrid ancestor, so the box is disabled
                // whenever that grid is.
                Binding is_Binging_IsEnabled = new Binding("IsEnabled");
                is_Binging_IsEnabled.RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(BaseModelGrid), 1);
                enumCb.SetBinding(UIElement.IsEnabledProperty, is_Binging_IsEnabled);
                border.Child = enumCb;
                if (IsEditable)
                {
                    // Stores the text as it stands right after the bindings are set. The hide
                    // check further down compares against this value.
                    _enumComboBoxValueDic.TryAdd(enumCb.GetHashCode(), enumCb.Text);
                }

                //添加按钮事件
                if (!string.IsNullOrWhiteSpace(commandName))
                {
                    enumCb.AddHandler(Selector.SelectionChangedEvent, new RoutedEventHandler((s, e) =>
                    {
                        // The IsLoaded test keeps out selection changes raised while the box is
                        // being built and bound, so commands react only to later changes. Each
                        // pipe-separated command is called with the row id and the selected item.
                        // Marking the event handled stops it from bubbling up to selectors further
                        // out.
                        if ((s as EnumComboBox).IsLoaded)
                        {
                            foreach (var item in commandName.Split('|'))
                            {
                                gridContext.CallMethod(item, new object[] { rowId, enumCb.SelectedItem });
                            }

                        }
                        e.Handled = true;
                    }));
                    if (IsEditable == true)
                    {
                        // Typed text does not raise SelectionChanged, so editable boxes are also
                        // checked when they become hidden. The commands then run with the typed
                        // text, but only if it differs from the text stored at creation.
                        enumCb.IsVisibleChanged += (s, e) =>
                        {
                            var newIsVisible = e.NewValue;
                            if (newIsVisible is bool value && value == false)
                            {
                                var eccbCombox = s as EnumComboBox;
                                if (_enumComboBoxValueDic.TryGetValue(eccbCombox.GetHashCode(), out var lastValue))
                                {
                                    if (lastValue != (eccbCombox).Text)
                                    {
                                        foreach (var item in commandName.Split('|'))
                                        {
                                            gridContext.CallMethod(item, new object[] { rowId, eccbCombox.Text });
                                        }
                                    }
                                }
                            }
                        };
                    }
                }
            }
            else
            {
                NoMouseWheelCombox comboBox = new NoMouseWheelCombox();
                if (findRes != null)
                {
                    comboBox.Style = findRes as Style;
                }
                if (width != 0)
                {
                    comboBox.Width = width;
                    border.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                }
                comboBox.DataContext = bindingSource;
                // SelectedItem and Text bind to the same path on the cell value, so choosing an
                // item, or typing into an editable box, both write that one value.
                comboBox.ItemsSource = items;
                Binding binding = new Binding();
                binding.Path = new PropertyPath(bindingPath);
                binding.Mode = BindingMode.TwoWay;
                comboBox.SetBinding(Selector.SelectedItemProperty, binding);
                comboBox.SetBinding(ComboBox.TextProperty, binding);

                Binding is_Binging_IsEnabled = new Binding("IsEnabled");
                is_Binging_IsEnabled.RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(BaseModelGrid), 1);
                comboBox.SetBinding(UIElement.IsEnabledProperty, is_Binging_IsEnabled);

                comboBox.IsEditable = IsEditable;
                comboBox.IsEnabled = isEnbled;

                comboBox.Tag = commandName;
                border.Child = comboBox;
                if (IsEditable)
                {
                    _enumComboBoxValueDic.TryAdd(comboBox.GetHashCode(), comboBox.Text);
                }
                //添加按钮事件
                if (!string.IsNullOrWhiteSpace(commandName))
                {
                    comboBox.AddHandler(Selector.SelectionChangedEvent, new RoutedEventHandler((s, e) =>
                    {
                        // Follows the same rules as the enum box: commands run only after loading,
                        // once per pipe-separated name with the row id and the selected item, and
                        // the event is marked handled.
                        if ((s as ComboBox).IsLoaded)
                        {
                            foreach (var item in commandName.Split('|'))
                            {
                                gridContext.CallMethod(item, new object[] { rowId, (s as ComboBox).SelectedItem });
                            }

                        }
                        e.Handled = true;
                    }));
                    if (IsEditable == true)
                    {
                        comboBox.IsVisibleChanged += (s, e) =>
                        {
                            var newIsVisible = e.NewValue;
                            if (newIsVisible is bool value && value == false)
                            {
                                var eccbCombox = s as ComboBox;
                                if (_enumComboBoxValueDic.TryGetValue(eccbCombox.GetHashCode(), out string lastValue))
                                {
                                    if (lastValue != (s as ComboBox).Text)
                                    {
                                        foreach (var item in commandName.Split('|'))
                                        {
                                            gridContext.CallMethod(item, new object[] { rowId, (s as ComboBox).Text });
                                        }
                                    }

                                }
                            }
                        };
                    }
                }
            }
            Grid.SetRow(border, row);
            Grid.SetColumn(border, column);
            return border;
        }


        private Border ZCheckBoxBorder(out CheckBox allSelCheckBox, object bindingSource, string bindingPath, int row, int column, double width, bool rightLine = false, bool bottomLine = false, bool IsEnabled = true, Brush tabHaedBackground = null, RoutedEventHandler selectedChange = null)
        {
            // Builds the centered selection cell. The header version has no binding but gets
            // selectedChange; each row version is bound to its row's IsSelected and gets no
            // handler. The new checkbox is returned through the out parameter so callers can wire
            // it further.
            int Righttmp = rightLine ? 1 : 0;
            int Bottomtmp = bottomLine ? 1 : 0;
            Border border = new Border() { BorderBrush = TabBorderBrush, BorderThickness = new System.Windows.Thickness(0, 0, Righttmp, Bottomtmp), Padding = new System.Windows.Thickness(2, 1, 2, 1), HorizontalAlignment = System.Windows.HorizontalAlignment.Center };

            allSelCheckBox = new CheckBox();


            if (width != 0)
            {
                border.Width = width;
            }
            if (bindingSource != null)
            {
                // The row object becomes the checkbox's DataContext, which SelectedChange relies
                // on to find the row and its table.
                allSelCheckBox.DataContext = bindingSource;
                Binding binding = new Binding();
                binding.Path = new PropertyPath(bindingPath);
                binding.Mode = BindingMode.TwoWay;
                allSelCheckBox.SetBinding(CheckBox.IsCheckedProperty, binding);
            }
            if (selectedChange != null)
            {
                allSelCheckBox.AddHandler(CheckBox.CheckedEvent, selectedChange);
                allSelCheckBox.AddHandler(CheckBox.UncheckedEvent, selectedChange);
            }
            allSelCheckBox.IsEnabled = IsEnabled;
            border.Child = allSelCheckBox;

            if (tabHaedBackground != null)
            {
                border.Background = tabHaedBackground;
            }

            Grid.SetRow(border, row);
            Grid.SetColumn(border, column);
            return border;
        }
        private Border CreateMultiCheckBox(string[] items, object bindingSource, string bindingPath, int row, int column, double right, double bottom, int rowSpan = 1, int columnSpan = 1, bool IsEnabled = true, Brush tabHaedBackground = null)
        {
            Border border = new Border() { BorderBrush = TabBorderBrush, BorderThickness = new System.Windows.Thickness(0, 0, right, bottom) };

            // CustCheckBox receives the option texts, and its CheckValue binds two-way to the cell
            // value, which is how the chosen options reach the model.
            CustCheckBox checkBox = new CustCheckBox(items);
            checkBox.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
            checkBox.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center;
            checkBox.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            checkBox.VerticalContentAlignment = System.Windows.VerticalAlignment.Center;
            checkBox.Margin = new Thickness(1, 1, 1, 1);
            checkBox.IsEnabled = IsEnabled;
            Binding binding = new Binding();
            binding.Source = bindingSource;
            binding.Path = new PropertyPath(bindingPath);
            binding.Mode = BindingMode.TwoWay;

            checkBox.SetBinding(CustCheckBox.CheckValueProperty, binding);
            if (tabHaedBackground != null)
            {
                border.Background = tabHaedBackground;
            }
            border.Child = checkBox;
            checkBox.LostFocus += (s, e) => { };
            Grid.SetRow(border, row);
            Grid.SetRowSpan(border, rowSpan);
            Grid.SetColumn(border, column);
            Grid.SetColumnSpan(border, columnSpan);
            return border;

        }
        /// <summary>
        /// 渲染图片选择框
        /// </summary>
        /// <param name="bindingSource">源对象</param>
        /// <param name="bindingPath">绑定的属性</param>
        /// <param name="row">绑定的行号</param>
        /// <param name="column">绑定的列号</param>
        /// <param name="maxLength">最大输入长度（0 不限）</param>
        /// <param name="inputValid">输入规则表达式</param>
        /// <param name="tabHaedBackground">表格的背景色</param>
        /// <returns></returns>
        public Border CreateImageSelect(bool isMultiple, string rowId, object bindingSource, string bindingPath, Grid grid, int row, int column, int maxLength, string inputValid, double right, double bottom, int rowSpan = 1, int columnSpan = 1, bool IsEnabled = true, Brush tabHaedBackground = null, double width = 0, bool isIdentity = false)
        {
            Border border = new Border() { BorderBrush = TabBorderBrush, BorderThickness = new System.Windows.Thickness(0, 0, right, bottom) };

            Binding binding = new Binding();
            binding.Source = bindingSource;
            binding.Path = new PropertyPath(bindingPath);
            binding.Mode = BindingMode.TwoWay;
            // The selector works in a FileTemp folder below the project's BaseDir, with 50 by 50
            // previews, and receives rowId, which DyChildTable fills with an existing file's
            // folder or the row's RowId. Its ImageUris bind two-way to the cell value.
            ImageSelectorGroup imgSelects = new ImageSelectorGroup(projectEditInfo.BaseDir + "FileTemp", false, isMultiple, 50, 50, rowId, 0, false, false, false, "");
            imgSelects.SetBinding(ImageSelectorGroup.ImageUrisProperty, binding);
            border.Child = imgSelects;
            // Each image cell hooks the whole grid's SizeChanged event and caps its own height at
            // its row's height minus 3, but never below 60. A 100-pixel row gives 97 and a
            // 50-pixel row gives 60. Cells that are not visible are skipped.
            grid.SizeChanged += (o, e) =>
            {
                if (border != null && border.IsVisible)
                {
                    //图片自适应
                    var readHeight = grid.RowDefinitions[row].ActualHeight - 3;
                    if (readHeight < 60)
                    {
                        readHeight = 60;
                    }
                    border.MaxHeight = readHeight;
                }
            };

            Grid.SetRow(border, row);
            Grid.SetRowSpan(border, rowSpan);
            Grid.SetColumn(border, column);
            Grid.SetColumnSpan(border, columnSpan);
            return border;
        }
        /// <summary>
        /// 向上传递滚轮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ScrollViewerPreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Raises a new MouseWheel event with the same delta on scrollViewer1, so that outer
            // viewer scrolls even when the pointer is over an inner table.
            var wheelEvent = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
            {
                RoutedEvent = MouseWheelEvent,
                Source = sender
            };
            this.scrollViewer1.RaiseEvent(wheelEvent);
        }
        #endregion
    }

}
