// Stand-in for DevExpress.Xpf.Grid (not served): GridControl, its views and columns as plain WPF
// controls. Members hold values only; no rows are laid out.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace DevExpress.Xpf.Grid
{
    public enum DefaultBoolean { Default, True, False }
    public enum AutoGenerateColumnsMode { None, AddNew, KeepOld, RemoveOld, False = None, True = AddNew }
    public enum GridViewNavigationStyle { None, Row, Cell }
    public enum TreeDerivationMode { Selfreference, ChildNodesSelector, HierarchicalDataTemplate }

    public class LightweightCellEditor : Control { }

    public class GridColumn : FrameworkContentElement
    {
        public string FieldName { get; set; }
        public object Header { get; set; }
        public bool FixedWidth { get; set; }
        public DefaultBoolean AllowSorting { get; set; }
        public bool AllowEditing { get; set; } = true;
        public GridLength Width { get; set; }
        public HorizontalAlignment HorizontalHeaderContentAlignment { get; set; }
        public DataTemplate CellTemplate { get; set; }
        public DataTemplate HeaderTemplate { get; set; }
        public Style CellStyle { get; set; }
        public bool Visible { get; set; } = true;
        public int VisibleIndex { get; set; }
        public bool ReadOnly { get; set; }
        public Style HeaderStyle { get; set; }
        public DevExpress.Xpf.Editors.Settings.BaseEditSettings EditSettings { get; set; }
    }

    public class TreeListColumn : GridColumn { }

    public class GridColumnHeader : Control
    {
        public GridColumn Column { get; set; }
    }

    public class TableViewHitInfo
    {
        public bool InColumnHeader { get; set; }
        public int RowHandle { get; set; }
        public GridColumn Column { get; set; }
    }

    public class GridColumnCollection : ObservableCollection<GridColumn>
    {
        public GridColumn this[string fieldName]
        {
            get { foreach (var c in this) if (c.FieldName == fieldName) return c; return null; }
        }
    }

    public class DataViewBase : Control
    {
        public GridControl Grid { get; internal set; }
        public bool ShowIndicator { get; set; } = true;
        public bool AllowSorting { get; set; } = true;
        public bool AllowEditing { get; set; } = true;
        public bool AutoWidth { get; set; }
        public bool AllowBestFit { get; set; }
        public bool ShowTotalSummary { get; set; }
        public bool ShowSearchPanelFindButton { get; set; }
        public GridViewNavigationStyle NavigationStyle { get; set; }
        public Style CellStyle { get; set; }
        public void MoveFirstRow() { }
        public void ExportToXls(string fileName) { }
        public void ExportToXls(string fileName, DevExpress.XtraPrinting.XlsExportOptions options) { }
        public void ExportToXlsx(string fileName) { }
        public void ExportToXlsx(string fileName, DevExpress.XtraPrinting.XlsxExportOptions options) { }
        public event CellValueChangedEventHandler CellValueChanged;
        public event ColumnHeaderClickEventHandler ColumnHeaderClick;
        public event FocusedRowChangedEventHandler FocusedRowChanged;
        public event RowDoubleClickEventHandler RowDoubleClick;
        public event CustomRowAppearanceEventHandler CustomRowAppearance;
        public event CustomCellAppearanceEventHandler CustomCellAppearance;
    }

    public class TableView : DataViewBase
    {
        public TableViewHitInfo CalcHitInfo(DependencyObject element) => new TableViewHitInfo();
    }

    public class DataControlBase : Control
    {
        public object ItemsSource { get; set; }
        public object SelectedItem { get; set; }
        public object CurrentItem { get; set; }
        public GridColumn CurrentColumn { get; set; }
        public bool ShowLoadingPanel { get; set; }
        public void RefreshData() { }
    }

    [System.Windows.Markup.ContentProperty("Columns")]
    public class GridControl : DataControlBase
    {
        DataViewBase view;
        public GridColumnCollection Columns { get; } = new GridColumnCollection();
        public AutoGenerateColumnsMode AutoGenerateColumns { get; set; }
        public DataViewBase View { get => view; set { view = value; if (value != null) value.Grid = this; } }
        public object GetRow(int rowHandle) => null;
        public object GetCellValue(int rowHandle, string fieldName) => null;
        public void SetCellValue(int rowHandle, string fieldName, object value) { }
        public int VisibleRowCount => 0;
        public int GetRowHandleByVisibleIndex(int visibleIndex) => visibleIndex;
    }

    public class RowHandle
    {
        public int Value { get; set; }
    }

    public class RowData
    {
        public object Row { get; set; }
        public RowHandle RowHandle { get; set; }
        public static RowData GetRowData(DependencyObject element) => null;
    }

    public class CellValueChangedEventArgs : RoutedEventArgs
    {
        public object Row { get; set; }
        public int RowHandle { get; set; }
        public GridColumn Column { get; set; }
        public object Value { get; set; }
        public object OldValue { get; set; }
        public string FieldName => Column?.FieldName;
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
        public object Row { get; set; }
        public int RowHandle { get; set; }
        public object Property { get; set; }
        public object Result { get; set; }
        public object OriginalValue { get; set; }
        public bool IsSelected { get; set; }
        public bool IsFocused { get; set; }
    }
    public delegate void CustomRowAppearanceEventHandler(object sender, CustomRowAppearanceEventArgs e);

    public class CustomCellAppearanceEventArgs : CustomRowAppearanceEventArgs
    {
        public GridColumn Column { get; set; }
    }
    public delegate void CustomCellAppearanceEventHandler(object sender, CustomCellAppearanceEventArgs e);
}
