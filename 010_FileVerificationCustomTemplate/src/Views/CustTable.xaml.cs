/*
 * Hosts a DevExpress grid that shows and edits a ProjectTable: its column definitions become grid
 * columns, and its rows, loaded through ToDataTable, become the DataTable the grid binds to.
 * Setting SourceTable, or setting RefreshTable to true, rebuilds everything in InitTable. After a
 * refresh the control writes false back to a RefreshTable property on its DataContext. Adding
 * rows, removing rows and editing cells change both the DataTable and the ProjectTable's TabRows,
 * matched through a RowId value. Clicking a column header makes that column current and publishes
 * its FieldName through CurrentColumnId.
 */
using DevExpress.Xpf.Editors.Settings;
using DevExpress.Xpf.Grid;
using FileVerification.Common;
using FileVerification.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace FileVerification.CustomTemplate.Views
{
    /// <summary>
    /// CustTable.xaml 的交互逻辑
    /// </summary>
    public partial class CustTable : UserControl
    {
        /// <summary>
        /// The grid's ItemsSource, built in InitTable only when the table has columns. The add and
        /// remove handlers change it directly, so they rely on such a rebuild having happened.
        /// </summary>
        DataTable sourceDataTable;

        /// <summary>
        /// Any change to the bound table goes through OnTableChanged, which rebuilds the grid
        /// columns and data.
        /// </summary>
        public static readonly DependencyProperty SourceTableProperty =
            DependencyProperty.Register("SourceTable", typeof(ProjectTable), typeof(CustTable),
            new FrameworkPropertyMetadata(new PropertyChangedCallback(OnTableChanged)));

        /// <summary>
        /// Acts as a one-shot trigger: only a change to true rebuilds the grid. Because a property
        /// callback fires only when the value changes, the flag must return to false before another
        /// true can trigger again.
        /// </summary>
        public static readonly DependencyProperty RefreshTableProperty =
            DependencyProperty.Register("RefreshTable", typeof(bool), typeof(CustTable),
            new FrameworkPropertyMetadata(new PropertyChangedCallback(OnRefreshChanged)));

        /// <summary>
        /// Maps a column Type string to the choices offered in that column's ComboBox cells. It has
        /// no change callback and is read only inside InitTable, so a new dictionary takes effect
        /// at the next rebuild.
        /// </summary>
        public static readonly DependencyProperty EnumDictsProperty =
            DependencyProperty.Register("EnumDicts", typeof(Dictionary<string, List<string>>), typeof(CustTable),
            null);

        /// <summary>
        /// Written by the header click and mouse-down handlers with the FieldName of the chosen
        /// column.
        /// </summary>
        public static readonly DependencyProperty CurrentColumnIdProperty =
            DependencyProperty.Register("CurrentColumnId", typeof(string), typeof(CustTable),
            null);

        public ProjectTable SourceTable
        {
            get
            {
                return (ProjectTable)GetValue(SourceTableProperty);
            }
            set
            {
                SetValue(SourceTableProperty, value);
            }
        }

        public bool RefreshTable
        {
            get
            {
                return (bool)GetValue(RefreshTableProperty);
            }
            set
            {
                SetValue(RefreshTableProperty, value);
            }
        }

        public Dictionary<string, List<string>> EnumDicts
        {
            get
            {
                return (Dictionary<string, List<string>>)GetValue(EnumDictsProperty);
            }
            set
            {
                SetValue(EnumDictsProperty, value);
            }
        }

        public string CurrentColumnId
        {
            get
            {
                // Returns null when no value has been set, rather than failing on a cast.
                return GetValue(CurrentColumnIdProperty)?.ToString();
            }
            set
            {
                SetValue(CurrentColumnIdProperty, value);
            }
        }

        private static void OnTableChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CustTable sender = d as CustTable;
            if (sender != null)
            {
                sender.SourceTable = e.NewValue as ProjectTable;
                sender.InitTable();
            }
        }

        private static void OnRefreshChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CustTable sender = d as CustTable;
            if (sender != null)
            {
                sender.RefreshTable = (bool)e.NewValue;
                if (sender.RefreshTable)
                {
                    sender.InitTable();
                    if (sender.DataContext != null)
                    {
                        // Reflection lets any DataContext that has a RefreshTable property take
                        // part without a shared type; if it has none, nothing is reset. Writing
                        // false back lets a true set later count as a change again.
                        var propertyInfo = sender.DataContext.GetType().GetProperty("RefreshTable");
                        if (propertyInfo != null)
                        {
                            propertyInfo.SetValue(sender.DataContext, !sender.RefreshTable);
                        }
                    }
                }
            }
        }

        public CustTable()
        {
            InitializeComponent();
        }

        public void InitTable()
        {
            // Walks backward so that removing a column does not shift the indexes still to be
            // visited. The column named colOperate is kept across rebuilds.
            for (int c = this.gridTable.Columns.Count - 1; c >= 0; c--)
            {
                if (this.gridTable.Columns[c].Name != "colOperate")
                {
                    this.gridTable.Columns.Remove(this.gridTable.Columns[c]);
                }
            }
            // With no table or no columns, only colOperate remains, and ItemsSource and
            // sourceDataTable keep their earlier values.
            if (this.SourceTable != null && this.SourceTable.TabColumns != null && this.SourceTable.TabColumns.Count > 0)
            {
                foreach (ProjectSpecializedInfo columnInfo in this.SourceTable.TabColumns)
                {
                    GridColumn col = new GridColumn();
                    col.Header = columnInfo.Name;
                    // The grid finds each cell's value by this FieldName, so the column Id must
                    // match a column name in the DataTable.
                    col.FieldName = columnInfo.Id;
                    col.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;
                    TextEditSettings edit = null;

                    // Identity columns, and any type other than the three listed, get centered
                    // text. For example, an identity column of a numeric type lands here and not
                    // in the right-aligned branch.
                    if (columnInfo.Identity
                        || (columnInfo.Type != "自由文本"
                        && columnInfo.Type != "数字"
                        && columnInfo.Type != "千分位"))
                    {
                        edit = new TextEditSettings();
                        edit.HorizontalContentAlignment = DevExpress.Xpf.Editors.Settings.EditSettingsHorizontalAlignment.Center;
                        // These two types get a date-time input mask.
                        if (columnInfo.Type == "日期" || columnInfo.Type == "合法性")
                        {
                            edit.MaskType = DevExpress.Xpf.Editors.MaskType.DateTime;
                        }
                    }
                    else if (columnInfo.Type == "自由文本")
                    {
                        // Multiline text: wrapping is on and Enter inserts a line break,
                        // left-aligned.
                        edit = new TextEditSettings();
                        edit.TextWrapping = TextWrapping.Wrap;
                        edit.AcceptsReturn = true;
                        edit.HorizontalContentAlignment = DevExpress.Xpf.Editors.Settings.EditSettingsHorizontalAlignment.Left;
                    }
                    else if (columnInfo.Type == "数字" || columnInfo.Type == "千分位")
                    {
                        // Numbers are right-aligned and limited by the column's InputValid
                        // pattern, with its ^ and $ anchors stripped before use as the mask. For
                        // example, ^\d+$ becomes \d+. The mask is not used to format the displayed
                        // value.
                        edit = new TextEditSettings();
                        edit.HorizontalContentAlignment = DevExpress.Xpf.Editors.Settings.EditSettingsHorizontalAlignment.Right;
                        edit.MaskType = DevExpress.Xpf.Editors.MaskType.RegEx;
                        edit.Mask = columnInfo.InputValid.TrimStart('^').TrimEnd('$');
                        edit.MaskUseAsDisplayFormat = false;
                        col.EditSettings = edit;
                    }
                    // MaxLength is converted with Helper.ToInt, and only a positive result caps
                    // input length.
                    int width = Helper.ToInt(columnInfo.MaxLength);
                    if (width > 0)
                    {
                        if (edit == null)
                        {
                            edit = new TextEditSettings();
                        }
                        edit.MaxLength = width;
                    }
                    if (edit != null)
                    {
                        col.EditSettings = edit;
                    }

                    var enumDicts = this.EnumDicts;
                    // When the column's Type has an entry in EnumDicts, the cell shows a ComboBox
                    // of those items instead of the editor set above.
                    if (enumDicts != null && enumDicts.ContainsKey(columnInfo.Type))
                    {
                        var bindingItems = enumDicts[columnInfo.Type];
                        // 创建行的ComboBox模板
                        var dataTemplate = new DataTemplate();
                        var factory = new FrameworkElementFactory(typeof(Grid), "mainGrid");
                        var comboBoxFactory = new FrameworkElementFactory(typeof(ComboBox));
                        comboBoxFactory.SetValue(ComboBox.ItemsSourceProperty, bindingItems);
                        // 创建跨层级的属性绑定
                        var binding = new Binding($"Row.{columnInfo.Id}") { Mode = BindingMode.TwoWay };
                        RelativeSource relativeSource = new RelativeSource(RelativeSourceMode.FindAncestor);
                        relativeSource.AncestorType = typeof(TableView);
                        binding.RelativeSource = relativeSource;
                        comboBoxFactory.SetBinding(ComboBox.SelectedValueProperty, binding);
                        factory.AppendChild(comboBoxFactory);
                        dataTemplate.VisualTree = factory;
                        col.CellTemplate = dataTemplate;
                    }

                    this.gridTable.Columns.Add(col);
                }

                // A high VisibleIndex places the operation column after all generated columns.
                this.colOperate.VisibleIndex = 99;
                // Each rebuild replaces the DataTable; the row and cell handlers below work on
                // this instance.
                this.sourceDataTable = this.SourceTable.ToDataTable();
                this.gridTable.ItemsSource = this.sourceDataTable;
                this.gridTable.RefreshData();
            }
        }

        private void btnAddRow_Click(object sender, RoutedEventArgs e)
        {
            // Rows are added only when columns exist. TabRows is created the first time it is
            // needed.
            if (this.SourceTable.TabColumns.Count > 0)
            {
                if (this.SourceTable.TabRows == null)
                {
                    this.SourceTable.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                }
                // A new GUID RowId is the only link between the DataTable row and this
                // ProjectSpecializedRowInfo, used by the remove and edit handlers.
                ProjectSpecializedRowInfo rowInfo = new ProjectSpecializedRowInfo();
                rowInfo.RowId = Guid.NewGuid().ToString();
                ObservableDictionary<string, ProjectSpecializedInfo> cells = new ObservableDictionary<string, ProjectSpecializedInfo>();
                // Each cell copies Name, Id and WordShowIdx from its column definition and is
                // keyed by the column Id, the key the edit handler later looks up. Value is left
                // unset.
                foreach (ProjectSpecializedInfo info in this.SourceTable.TabColumns)
                {
                    ProjectSpecializedInfo cell = new ProjectSpecializedInfo();
                    cell.Name = info.Name;
                    cell.Id = info.Id;
                    cell.WordShowIdx = info.WordShowIdx;
                    cells.Add(info.Id, cell);
                }
                rowInfo.TabRows = cells;
                this.SourceTable.TabRows.Add(rowInfo);
                var newRow = sourceDataTable.NewRow();
                // Only RowId is filled in the grid row; the other fields start empty until edited.
                newRow["RowId"] = rowInfo.RowId;
                sourceDataTable.Rows.Add(newRow);
            }
        }

        private void btnRemoveRow_Click(object sender, RoutedEventArgs e)
        {
            // With no focused row nothing happens. The RowId is read first so the matching
            // ProjectTable row can still be found after the grid row is gone; if none matches,
            // only the grid row is removed.
            var rowView = this.gridTable.CurrentItem as DataRowView;
            if (rowView != null)
            {
                var rowId = rowView.Row["RowId"].ToString();
                sourceDataTable.Rows.Remove(rowView.Row);
                var rowInfo = this.SourceTable.TabRows.FirstOrDefault(x => x.RowId == rowId);
                if (rowInfo != null)
                {
                    this.SourceTable.TabRows.Remove(rowInfo);
                }
            }
        }

        private void tvTable_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            // The edited row is the grid's current item, and the column is found by FieldName,
            // which equals the column Id used as the cell key in btnAddRow_Click.
            var rowView = this.gridTable.CurrentItem as DataRowView;
            if (rowView != null)
            {
                string rowId = rowView.Row["RowId"].ToString();
                string columnId = e.Column.FieldName;
                var rowInfo = this.SourceTable.TabRows.FirstOrDefault(x => x.RowId == rowId);
                if (rowInfo != null)
                {
                    // Edits to a row whose cells lack this column, or to a row without a matching
                    // RowId, change only the DataTable.
                    var cell = rowInfo.TabRows.Where(x => x.Key == columnId).Select(x => x.Value).FirstOrDefault();
                    if (cell != null)
                    {
                        // A cleared cell that yields null is stored as an empty string.
                        cell.Value = Convert.ToString(e.Value);
                    }
                }
            }
        }

        private void tvTable_ColumnHeaderClick(object sender, ColumnHeaderClickEventArgs e)
        {
            GridColumn column = e.Column as GridColumn;

            Style styleCol = new Style();
            styleCol.TargetType = typeof(GridColumnHeader);
            // A new style is built on each click and given to every column whose FieldName matches
            // the clicked one. All other headers have their style cleared, so earlier highlights
            // disappear.
            styleCol.Setters.Add(new Setter(Control.BackgroundProperty, new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF84D93B"))));

            foreach (GridColumn col in this.gridTable.Columns)
            {
                if (col.FieldName == column.FieldName)
                {
                    col.HeaderStyle = styleCol;
                    this.gridTable.CurrentColumn = col;
                    this.CurrentColumnId = col.FieldName;
                }
                else
                {
                    col.HeaderStyle = null;
                }
            }
            // Marking the click handled keeps the grid from processing it further.
            e.Handled = true;
        }

        private void tvTable_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Hit testing on the original source tells whether the press landed in a column
            // header. If it did, that column becomes current, its FieldName is published, and the
            // header styles of all columns are cleared.
            TableViewHitInfo hitInfo = this.tvTable.CalcHitInfo(e.OriginalSource as DependencyObject);
            if (hitInfo != null && hitInfo.InColumnHeader)
            {
                GridColumn curCol = hitInfo.Column;
                foreach (GridColumn col in this.gridTable.Columns)
                {
                    if (col.FieldName == curCol.FieldName)
                    {
                        col.HeaderStyle = null;
                        this.gridTable.CurrentColumn = col;
                        this.CurrentColumnId = col.FieldName;
                    }
                    else
                    {
                        col.HeaderStyle = null;
                    }
                }
            }
        }
    }
}
