// Stand-in for DevExpress.Xpf.Grid tree list (not served): TreeListView, its nodes and event
// arguments. The view makes a node of each row of its grid's source, a child of the row whose
// KeyFieldName value is its ParentFieldName value, with the row in Content, and the grid shows every
// row, each parent before its children; nothing is folded, so IsExpanded and the expand calls only
// set the flag. FocusedNode is the node of the grid's focused row.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace DevExpress.Xpf.Grid
{
    public class TreeListNode
    {
        internal readonly List<TreeListNode> Nodes = new List<TreeListNode>();
        public object Content { get; internal set; }
        public bool IsExpanded { get; set; }
        public TreeListNode ParentNode { get; internal set; }
        public bool HasChildren => Nodes.Count > 0;
        public void ExpandAll() { IsExpanded = true; Nodes.ForEach(n => n.ExpandAll()); }
    }

    public class TreeListView : DataViewBase
    {
        readonly List<TreeListNode> nodes = new List<TreeListNode>();
        public string KeyFieldName { get; set; }
        public string ParentFieldName { get; set; }
        public TreeDerivationMode TreeDerivationMode { get; set; }
        public bool AutoExpandAllNodes { get; set; }
        public TreeListNode FocusedNode
        {
            get => NodeOf(Grid?.SelectedItem);
            set => Grid?.Select(value?.Content);
        }
        public void ExpandAllNodes() => nodes.ForEach(n => n.IsExpanded = true);
        public TreeListNode GetNodeByKeyValue(object keyValue) =>
            string.IsNullOrEmpty(KeyFieldName) ? null : nodes.FirstOrDefault(n => Equals(GridControl.Field(n.Content, KeyFieldName), keyValue));
        public TreeListNode GetNodeByRowHandle(int rowHandle) => NodeOf(Grid?.GetRow(rowHandle));
        public new event TreeList.TreeListCellValueChangedEventHandler CellValueChanged;
        public event TreeList.TreeListShowingEditorEventHandler ShowingEditor;

        TreeListNode NodeOf(object row) => row == null ? null : nodes.FirstOrDefault(n => n.Content == row);

        /// <summary>Makes the nodes of the source's rows; answers the rows in the order shown.</summary>
        internal List<object> Build(IEnumerable source)
        {
            nodes.Clear();
            var all = (source?.Cast<object>() ?? Enumerable.Empty<object>()).Select(r => new TreeListNode { Content = r }).ToList();
            if (!string.IsNullOrEmpty(KeyFieldName) && !string.IsNullOrEmpty(ParentFieldName))
            {
                var byKey = new Dictionary<object, TreeListNode>();
                foreach (var node in all)
                {
                    var key = GridControl.Field(node.Content, KeyFieldName);
                    if (key != null && !byKey.ContainsKey(key))
                        byKey[key] = node;
                }
                foreach (var node in all)
                {
                    var parentKey = GridControl.Field(node.Content, ParentFieldName);
                    if (parentKey != null && byKey.TryGetValue(parentKey, out var parent) && parent != node)
                    {
                        node.ParentNode = parent;
                        parent.Nodes.Add(node);
                    }
                }
            }
            var seen = new HashSet<TreeListNode>();
            void Walk(TreeListNode node)
            {
                if (!seen.Add(node))
                    return;
                nodes.Add(node);
                node.Nodes.ForEach(Walk);
            }
            all.Where(n => n.ParentNode == null).ToList().ForEach(Walk);
            // Rows whose parents lead round in a ring come last.
            all.ForEach(Walk);
            if (AutoExpandAllNodes)
                ExpandAllNodes();
            return nodes.Select(n => n.Content).ToList();
        }

        internal override bool CancelEditor(object row, int rowHandle, GridColumn column)
        {
            var e = new TreeList.TreeListShowingEditorEventArgs { Node = NodeOf(row), Column = column, RowHandle = rowHandle };
            ShowingEditor?.Invoke(this, e);
            return e.Cancel;
        }

        internal override void RaiseCellValueChanged(object row, GridColumn column, object value) =>
            CellValueChanged?.Invoke(this, new TreeList.TreeListCellValueChangedEventArgs { Row = row, Column = column, Value = value, Node = NodeOf(row) });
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
}
