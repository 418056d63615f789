// Stand-in for DevExpress.Xpf.Grid tree list (not served): TreeListView, its nodes and event
// arguments. Members hold values only; no tree is built from the data.
using System.Collections.Generic;
using System.Windows;

namespace DevExpress.Xpf.Grid
{
    public class TreeListNode
    {
        public object Content { get; set; }
        public int RowHandle { get; set; }
        public int Level { get; set; }
        public bool IsExpanded { get; set; }
        public TreeListNode ParentNode { get; set; }
        public List<TreeListNode> Nodes { get; } = new List<TreeListNode>();
        public bool HasChildren => Nodes.Count > 0;
        public void ExpandAll() { IsExpanded = true; }
    }

    public class TreeListView : DataViewBase
    {
        public string KeyFieldName { get; set; }
        public string ParentFieldName { get; set; }
        public TreeDerivationMode TreeDerivationMode { get; set; }
        public bool AutoExpandAllNodes { get; set; }
        public List<TreeListNode> Nodes { get; } = new List<TreeListNode>();
        public TreeListNode FocusedNode { get; set; }
        public void ExpandAllNodes() { }
        public TreeListNode GetNodeByKeyValue(object keyValue) => null;
        public TreeListNode GetNodeByRowHandle(int rowHandle) => null;
        public new event TreeList.TreeListCellValueChangedEventHandler CellValueChanged;
        public event TreeList.TreeListShowingEditorEventHandler ShowingEditor;
        public event TreeList.TreeListNodeChangedEventHandler NodeChanged;
    }
}

namespace DevExpress.Xpf.Grid.TreeList
{
    public class TreeListCellValueChangedEventArgs : CellValueChangedEventArgs
    {
        public TreeListNode Node { get; set; }
    }
    public delegate void TreeListCellValueChangedEventHandler(object sender, TreeListCellValueChangedEventArgs e);

    public class TreeListShowingEditorEventArgs : RoutedEventArgs
    {
        public TreeListNode Node { get; set; }
        public GridColumn Column { get; set; }
        public object Value { get; set; }
        public bool Cancel { get; set; }
        public int RowHandle { get; set; }
    }
    public delegate void TreeListShowingEditorEventHandler(object sender, TreeListShowingEditorEventArgs e);

    public enum NodeChangeType { Add, Remove, Content, Expand, Collapse, CheckBox, IsCheckBoxEnabled, ExpandButtonVisibility, Image }

    public class TreeListNodeChangedEventArgs : RoutedEventArgs
    {
        public TreeListNode Node { get; set; }
        public NodeChangeType ChangeType { get; set; }
    }
    public delegate void TreeListNodeChangedEventHandler(object sender, TreeListNodeChangedEventArgs e);
}
