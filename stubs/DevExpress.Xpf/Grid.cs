// Stand-in for DevExpress.Xpf.Grid (not served): GridControl, its views and columns on WPF's own
// DataGrid. The GridControl is a ContentControl holding a DataGrid (no auto columns, single
// selection) whose columns are built from Columns: a text column on FieldName (or Binding's path), read-only where the
// column's AllowEditing/ReadOnly or the view's AllowEditing say so, or the column's CellTemplate over
// a cell whose data context holds RowData.Row and Value (a dxe:TextEdit named PART_Editor in it
// edits the column's field). Selection sets SelectedItem/CurrentItem and raises FocusedRowChanged; a
// row double-click raises RowDoubleClick; an edit raises ShowingEditor when it begins (Cancel kept)
// and CellValueChanged when it ends with a changed value; a shown row raises CustomRowAppearance
// (background) and a shown cell CustomCellAppearance (foreground); a header click raises
// ColumnHeaderClick. A row handle is the row's index among the grid's rows. ExportToXls/ExportToXlsx
// write the visible columns that have a FieldName and every row through NPOI. Sorting is the
// DataGrid's own; styles, fixed widths, best fit, summaries, the search panel and edit settings are
// held only.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using DevExpress.Xpf.Editors;
using DevExpress.XtraPrinting;

namespace DevExpress.Xpf.Grid
{
    public enum DefaultBoolean { Default, True, False }
    public enum AutoGenerateColumnsMode { None, AddNew, KeepOld, RemoveOld, False = None, True = AddNew }
    public enum GridViewNavigationStyle { None, Row, Cell }
    public enum TreeDerivationMode { Selfreference, ChildNodesSelector, HierarchicalDataTemplate }

    public class LightweightCellEditor : Control { }

    public class GridColumn : FrameworkContentElement
    {
        bool visible = true;
        internal DataGridColumn Shown;
        public string FieldName { get; set; }
        /// <summary>Where set, the row member the column shows and edits; FieldName then only names the column.</summary>
        public BindingBase Binding { get; set; }
        internal string Member => (Binding as Binding)?.Path?.Path ?? FieldName;
        public object Header { get; set; }
        public bool FixedWidth { get; set; }
        public DefaultBoolean AllowSorting { get; set; }
        public bool AllowEditing { get; set; } = true;
        public GridLength Width { get; set; }
        public HorizontalAlignment HorizontalHeaderContentAlignment { get; set; }
        public DataTemplate CellTemplate { get; set; }
        public DataTemplate HeaderTemplate { get; set; }
        public Style CellStyle { get; set; }
        public bool Visible
        {
            get => visible;
            set { visible = value; if (Shown != null) Shown.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }
        /// <summary>
        /// Header, Width, VisibleIndex and the other settings are read only when the columns are
        /// built (on a change of Columns or View, or on OnInitialized), so a later change shows
        /// nothing. In DevExpress each change updates the shown column. Only Visible takes effect
        /// at once here.
        /// </summary>
        public int VisibleIndex { get; set; }
        public bool ReadOnly { get; set; }
        public Style HeaderStyle { get; set; }
        public DevExpress.Xpf.Editors.Settings.BaseEditSettings EditSettings { get; set; }
    }

    public class GridColumnHeader : Control { }

    public class TableViewHitInfo
    {
        public bool InColumnHeader { get; set; }
        public GridColumn Column { get; set; }
    }

    public class GridColumnCollection : ObservableCollection<GridColumn> { }

    public class DataViewBase : Control
    {
        internal GridControl Grid;
        public bool ShowIndicator { get; set; } = true;
        public bool AllowSorting { get; set; } = true;
        public bool AllowEditing { get; set; } = true;
        public bool AutoWidth { get; set; }
        public bool AllowBestFit { get; set; }
        public bool ShowTotalSummary { get; set; }
        public bool ShowSearchPanelFindButton { get; set; }
        public GridViewNavigationStyle NavigationStyle { get; set; }
        public Style CellStyle { get; set; }
        public void MoveFirstRow() => Grid?.Select(Grid.GetRow(0));
        public void ExportToXls(string fileName, XlsExportOptions options) => Export(fileName, false, options.TextExportMode);
        public void ExportToXlsx(string fileName, XlsxExportOptions options) => Export(fileName, true, options.TextExportMode);
        public event CellValueChangedEventHandler CellValueChanged;
        public event ColumnHeaderClickEventHandler ColumnHeaderClick;
        public event FocusedRowChangedEventHandler FocusedRowChanged;
        public event RowDoubleClickEventHandler RowDoubleClick;
        public event CustomRowAppearanceEventHandler CustomRowAppearance;
        public event CustomCellAppearanceEventHandler CustomCellAppearance;

        void Export(string fileName, bool xlsx, TextExportMode mode)
        {
            var columns = Grid.Columns.Where(c => c.Visible && !string.IsNullOrEmpty(c.Member)).OrderBy(c => c.VisibleIndex).ToList();
            var rows = Grid.Rows.Select(r => columns.Select(c => GridControl.Field(r, c.Member)).ToArray());
            GridExport.Write(fileName, xlsx, columns.Select(c => (c.Header ?? c.FieldName).ToString()).ToList(), rows, mode == TextExportMode.Text);
        }

        internal virtual bool CancelEditor(object row, int rowHandle, GridColumn column) => false;

        internal virtual void RaiseCellValueChanged(object row, GridColumn column, object value) =>
            CellValueChanged?.Invoke(this, new CellValueChangedEventArgs { Row = row, Column = column, Value = value });

        internal void RaiseFocusedRowChanged(object row) =>
            FocusedRowChanged?.Invoke(this, new FocusedRowChangedEventArgs { NewRow = row });

        internal void RaiseRowDoubleClick(object row, int rowHandle) =>
            RowDoubleClick?.Invoke(this, new RowDoubleClickEventArgs { Row = row, RowHandle = rowHandle });

        internal void RaiseColumnHeaderClick(GridColumn column) =>
            ColumnHeaderClick?.Invoke(this, new ColumnHeaderClickEventArgs { Column = column });

        internal Brush RowBackground(int rowHandle)
        {
            var e = new CustomRowAppearanceEventArgs { RowHandle = rowHandle, Property = TextBlock.BackgroundProperty };
            CustomRowAppearance?.Invoke(this, e);
            return e.Handled ? e.Result as Brush : null;
        }

        internal Brush CellForeground(int rowHandle, GridColumn column)
        {
            var e = new CustomCellAppearanceEventArgs { RowHandle = rowHandle, Column = column, Property = TextBlock.ForegroundProperty };
            CustomCellAppearance?.Invoke(this, e);
            return e.Handled ? e.Result as Brush : null;
        }
    }

    public class TableView : DataViewBase
    {
        public TableViewHitInfo CalcHitInfo(DependencyObject element)
        {
            var header = GridControl.Up<DataGridColumnHeader>(element);
            var column = Grid?.Columns.FirstOrDefault(c => header != null && c.Shown == header.Column);
            return new TableViewHitInfo { InColumnHeader = column != null, Column = column };
        }
    }

    [System.Windows.Markup.ContentProperty("Columns")]
    public class GridControl : ContentControl
    {
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(nameof(ItemsSource),
            typeof(object), typeof(GridControl), new PropertyMetadata(null, (d, e) => ((GridControl)d).OnItemsSourceChanged(e.OldValue, e.NewValue)));
        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register(nameof(SelectedItem),
            typeof(object), typeof(GridControl), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((GridControl)d).Select(e.NewValue)));
        public static readonly DependencyProperty CurrentItemProperty = DependencyProperty.Register(nameof(CurrentItem),
            typeof(object), typeof(GridControl), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((GridControl)d).Select(e.NewValue)));

        readonly DataGrid grid = new DataGrid
        {
            AutoGenerateColumns = false,
            SelectionMode = DataGridSelectionMode.Single,
            SelectionUnit = DataGridSelectionUnit.FullRow,
            CanUserAddRows = false,
            CanUserDeleteRows = false,
        };
        readonly List<object> treeRows = new List<object>();
        DataViewBase view;
        bool refreshing, refreshPending;
        object editOldValue;

        public GridControl()
        {
            Content = grid;
            Focusable = false;
            Columns.CollectionChanged += (s, e) => BuildColumns();
            grid.SelectionChanged += (s, e) => { if (e.OriginalSource == grid && !refreshing) OnFocusedRowChanged(); };
            grid.BeginningEdit += OnBeginningEdit;
            grid.CellEditEnding += OnCellEditEnding;
            grid.MouseDoubleClick += OnMouseDoubleClick;
            grid.LoadingRow += (s, e) =>
            {
                var brush = view?.RowBackground(e.Row.GetIndex());
                if (brush != null) e.Row.Background = brush; else e.Row.ClearValue(BackgroundProperty);
            };
            grid.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(OnHeaderClick));
            grid.AddHandler(MouseDownEvent, new MouseButtonEventHandler(OnMouseDown), true);
        }

        public object ItemsSource { get => GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
        public object CurrentItem { get => GetValue(CurrentItemProperty); set => SetValue(CurrentItemProperty, value); }
        /// <summary>
        /// This is never updated as the focus moves, and setting it moves nothing, whereas in
        /// DevExpress it follows the focused column.
        /// </summary>
        public GridColumn CurrentColumn { get; set; }
        public bool ShowLoadingPanel { get; set; }
        public GridColumnCollection Columns { get; } = new GridColumnCollection();
        /// <summary>
        /// This is held only: no column is ever generated from the source here, whereas DevExpress
        /// adds columns from the source's properties under AddNew, KeepOld or RemoveOld.
        /// </summary>
        public AutoGenerateColumnsMode AutoGenerateColumns { get; set; }
        /// <summary>
        /// This is null until set, whereas DevExpress gives a grid with no view its own TableView,
        /// so that view's settings and events are there from the start.
        /// </summary>
        public DataViewBase View
        {
            get => view;
            set { view = value; if (value != null) value.Grid = this; BuildColumns(); RefreshData(); }
        }

        public object GetRow(int rowHandle) => rowHandle >= 0 && rowHandle < grid.Items.Count ? grid.Items[rowHandle] : null;

        /// <summary>Shows the source's rows again (a tree list re-reads its nodes), keeping the focused row.</summary>
        public void RefreshData()
        {
            if (!grid.CommitEdit(DataGridEditingUnit.Row, true))
                grid.CancelEdit(DataGridEditingUnit.Row);
            var kept = grid.SelectedItem;
            var source = ItemsSource as IEnumerable ?? (ItemsSource as IListSource)?.GetList();
            refreshing = true;
            try
            {
                if (view is TreeListView tree)
                {
                    var rows = tree.Build(source);
                    // Rows that only changed values show them through their own change notices;
                    // re-making the rows would drop an editor the user is in.
                    if (grid.ItemsSource == treeRows && rows.Count == treeRows.Count && !rows.Where((r, i) => r != treeRows[i]).Any())
                        return;
                    treeRows.Clear();
                    treeRows.AddRange(rows);
                    source = treeRows;
                }
                if (grid.ItemsSource != source)
                    grid.ItemsSource = source;
                grid.Items.Refresh();
                if (kept != null && grid.Items.Contains(kept))
                    grid.SelectedItem = kept;
            }
            finally
            {
                refreshing = false;
            }
            if (grid.SelectedItem != kept)
                OnFocusedRowChanged();
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            BuildColumns();
        }

        internal IEnumerable<object> Rows => grid.Items.Cast<object>();

        internal int RowHandle(object row) => grid.Items.IndexOf(row);

        internal void Select(object row)
        {
            if (grid.SelectedItem == row)
                return;
            grid.SelectedItem = row;
            if (row != null && grid.IsLoaded)
                grid.ScrollIntoView(row);
        }

        /// <summary>The nearest element of type T that holds the given one (itself included).</summary>
        internal static T Up<T>(DependencyObject element) where T : DependencyObject
        {
            while (element != null && !(element is T))
                element = element is Visual ? VisualTreeHelper.GetParent(element) : LogicalTreeHelper.GetParent(element);
            return element as T;
        }

        internal static object Field(object row, string fieldName) =>
            row == null || string.IsNullOrEmpty(fieldName) ? null : TypeDescriptor.GetProperties(row).Find(fieldName, false)?.GetValue(row);

        bool Editable(GridColumn column) =>
            column.AllowEditing && !column.ReadOnly && !string.IsNullOrEmpty(column.Member) && (view == null || view.AllowEditing);

        void OnItemsSourceChanged(object oldSource, object newSource)
        {
            if (oldSource is INotifyCollectionChanged o)
                o.CollectionChanged -= OnSourceCollectionChanged;
            if (newSource is INotifyCollectionChanged n)
                n.CollectionChanged += OnSourceCollectionChanged;
            RefreshData();
        }

        void OnSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // The DataGrid follows a table view's source itself; a tree list re-reads its nodes once
            // the changes of this turn are done.
            if (!(view is TreeListView) || refreshPending)
                return;
            refreshPending = true;
            Dispatcher.BeginInvoke(new Action(() => { refreshPending = false; RefreshData(); }));
        }

        void OnFocusedRowChanged()
        {
            var row = grid.SelectedItem;
            SetCurrentValue(SelectedItemProperty, row);
            SetCurrentValue(CurrentItemProperty, row);
            view?.RaiseFocusedRowChanged(row);
        }

        void BuildColumns()
        {
            grid.Columns.Clear();
            foreach (var column in Columns.OrderBy(c => c.VisibleIndex))
            {
                DataGridColumn shown = column.CellTemplate != null
                    ? new TemplateCellColumn(this, column) { IsReadOnly = true }
                    : (DataGridColumn)new TextCellColumn(this, column)
                    {
                        Binding = string.IsNullOrEmpty(column.Member) ? null : new Binding(column.Member),
                        IsReadOnly = !Editable(column),
                    };
                shown.Header = column.Header ?? column.FieldName;
                shown.HeaderTemplate = column.HeaderTemplate;
                shown.SortMemberPath = column.Member;
                shown.CanUserSort = column.AllowSorting != DefaultBoolean.False && !string.IsNullOrEmpty(column.Member);
                shown.Width = column.Width.IsStar ? new DataGridLength(column.Width.Value, DataGridLengthUnitType.Star)
                    : column.Width.IsAbsolute ? new DataGridLength(column.Width.Value) : DataGridLength.Auto;
                shown.Visibility = column.Visible ? Visibility.Visible : Visibility.Collapsed;
                column.Shown = shown;
                grid.Columns.Add(shown);
            }
            grid.IsReadOnly = view != null && !view.AllowEditing;
            grid.CanUserSortColumns = view == null || view.AllowSorting;
        }

        void OnBeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {
            var column = Columns.FirstOrDefault(c => c.Shown == e.Column);
            var row = e.Row.Item;
            Select(row);
            editOldValue = Field(row, column?.Member);
            e.Cancel = column != null && view != null && view.CancelEditor(row, RowHandle(row), column);
        }

        void OnCellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            var column = Columns.FirstOrDefault(c => c.Shown == e.Column);
            if (e.EditAction != DataGridEditAction.Commit || column == null)
                return;
            var row = e.Row.Item;
            var oldValue = editOldValue;
            // The DataGrid writes the cell to its row after this event; the change is read once it has.
            Dispatcher.BeginInvoke(new Action(() => CellEdited(row, column, oldValue)));
        }

        void CellEdited(object row, GridColumn column, object oldValue)
        {
            var value = Field(row, column.Member);
            if (!Equals(oldValue, value))
                view?.RaiseCellValueChanged(row, column, value);
        }

        void OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var row = Up<DataGridRow>(e.OriginalSource as DependencyObject);
            if (row != null)
                view?.RaiseRowDoubleClick(row.Item, row.GetIndex());
        }

        void OnHeaderClick(object sender, RoutedEventArgs e)
        {
            var column = Columns.FirstOrDefault(c => e.OriginalSource is DataGridColumnHeader h && c.Shown == h.Column);
            if (column != null)
                view?.RaiseColumnHeaderClick(column);
        }

        void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Handed on to the view with the pressed element as its source, for CalcHitInfo.
            view?.RaiseEvent(new MouseButtonEventArgs(e.MouseDevice, e.Timestamp, e.ChangedButton)
            {
                RoutedEvent = MouseDownEvent,
                Source = e.OriginalSource,
            });
        }

        /// <summary>Paints a shown cell as the view's CustomCellAppearance asks.</summary>
        internal void PaintCell(FrameworkElement element, object row, GridColumn column)
        {
            var brush = view?.CellForeground(RowHandle(row), column);
            if (brush != null)
                element.SetValue(TextElement.ForegroundProperty, brush);
        }

        /// <summary>
        /// Joins the PART_Editor of a template cell to the cell's field: it shows the field, begins an
        /// edit (ShowingEditor) when it takes the focus and writes the field (CellValueChanged) when
        /// it lets the focus go with a valid value.
        /// </summary>
        internal void JoinEditor(ContentPresenter cell, object row, GridColumn column)
        {
            cell.ApplyTemplate();
            if (!(column.CellTemplate.FindName("PART_Editor", cell) is TextEdit editor) || string.IsNullOrEmpty(column.Member))
                return;
            editor.SetBinding(BaseEdit.EditValueProperty, new Binding(column.Member)
            {
                Source = row,
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.Explicit,
            });
            object oldValue = null;
            editor.Starting = () =>
            {
                Select(row);
                oldValue = Field(row, column.Member);
                return !Editable(column) || (view != null && view.CancelEditor(row, RowHandle(row), column));
            };
            editor.Ended = () => CellEdited(row, column, oldValue);
        }
    }

    /// <summary>A column shown as text on its field.</summary>
    class TextCellColumn : DataGridTextColumn
    {
        readonly GridControl owner;
        readonly GridColumn column;

        internal TextCellColumn(GridControl owner, GridColumn column)
        {
            this.owner = owner;
            this.column = column;
        }

        protected override FrameworkElement GenerateElement(DataGridCell cell, object dataItem)
        {
            var element = base.GenerateElement(cell, dataItem);
            owner.PaintCell(element, dataItem, column);
            return element;
        }
    }

    /// <summary>A column shown through its CellTemplate, over the cell's GridCellData.</summary>
    class TemplateCellColumn : DataGridColumn
    {
        readonly GridControl owner;
        readonly GridColumn column;

        internal TemplateCellColumn(GridControl owner, GridColumn column)
        {
            this.owner = owner;
            this.column = column;
        }

        protected override FrameworkElement GenerateElement(DataGridCell cell, object dataItem)
        {
            var presenter = new ContentPresenter { Content = new GridCellData(dataItem, column.Member), ContentTemplate = column.CellTemplate };
            owner.JoinEditor(presenter, dataItem, column);
            owner.PaintCell(presenter, dataItem, column);
            return presenter;
        }

        protected override FrameworkElement GenerateEditingElement(DataGridCell cell, object dataItem) => GenerateElement(cell, dataItem);
    }

    /// <summary>Writes a grid's columns and rows to an .xls or .xlsx workbook through NPOI.</summary>
    static class GridExport
    {
        internal static void Write(string fileName, bool xlsx, IList<string> headers, IEnumerable<object[]> rows, bool asText)
        {
            NPOI.SS.UserModel.IWorkbook book = xlsx
                ? new NPOI.XSSF.UserModel.XSSFWorkbook()
                : (NPOI.SS.UserModel.IWorkbook)new NPOI.HSSF.UserModel.HSSFWorkbook();
            // The sheet is always named Sheet1 and the options' SheetName is never used, whereas
            // DevExpress names the exported sheet from SheetName.
            var sheet = book.CreateSheet("Sheet1");
            var headerRow = sheet.CreateRow(0);
            for (int c = 0; c < headers.Count; c++)
                headerRow.CreateCell(c).SetCellValue(headers[c]);
            int r = 1;
            foreach (var values in rows)
            {
                var sheetRow = sheet.CreateRow(r++);
                for (int c = 0; c < values.Length; c++)
                {
                    var value = values[c];
                    if (value == null)
                        continue;
                    var code = Type.GetTypeCode(value.GetType());
                    // Only numbers are written as numbers: a DateTime becomes text even in Value
                    // mode, where DevExpress writes a date cell.
                    if (!asText && !(value is Enum) && code >= TypeCode.SByte && code <= TypeCode.Decimal)
                        sheetRow.CreateCell(c).SetCellValue(Convert.ToDouble(value));
                    else
                        sheetRow.CreateCell(c).SetCellValue(Convert.ToString(value));
                }
            }
            using (var stream = File.Create(fileName))
                book.Write(stream, false);
        }
    }

    /// <summary>The data context of a template cell: its row and the value of the column's field.</summary>
    public class GridCellData
    {
        internal GridCellData(object row, string fieldName)
        {
            RowData = new RowData { Row = row };
            Value = GridControl.Field(row, fieldName);
        }

        public RowData RowData { get; }
        public object Value { get; }
    }

    public class RowData
    {
        public object Row { get; internal set; }
    }

    public class CellValueChangedEventArgs : RoutedEventArgs
    {
        public object Row { get; set; }
        public GridColumn Column { get; set; }
        public object Value { get; set; }
    }
    public delegate void CellValueChangedEventHandler(object sender, CellValueChangedEventArgs e);

    public class ColumnHeaderClickEventArgs : RoutedEventArgs
    {
        public GridColumn Column { get; set; }
    }
    public delegate void ColumnHeaderClickEventHandler(object sender, ColumnHeaderClickEventArgs e);

    public class FocusedRowChangedEventArgs : RoutedEventArgs
    {
        public object NewRow { get; set; }
    }
    public delegate void FocusedRowChangedEventHandler(object sender, FocusedRowChangedEventArgs e);

    public class RowDoubleClickEventArgs : RoutedEventArgs
    {
        public int RowHandle { get; set; }
        public object Row { get; set; }
    }
    public delegate void RowDoubleClickEventHandler(object sender, RowDoubleClickEventArgs e);

    public class CustomRowAppearanceEventArgs : RoutedEventArgs
    {
        public int RowHandle { get; set; }
        public object Property { get; set; }
        public object Result { get; set; }
    }
    public delegate void CustomRowAppearanceEventHandler(object sender, CustomRowAppearanceEventArgs e);

    public class CustomCellAppearanceEventArgs : CustomRowAppearanceEventArgs
    {
        public GridColumn Column { get; set; }
    }
    public delegate void CustomCellAppearanceEventHandler(object sender, CustomCellAppearanceEventArgs e);
}
