/*
 * Shows a tree of catalog rows and, for the chosen catalog, a checkable list of its entries, then
 * passes the checked entries to a callback. The constructor loads every row from BillTools, keeps
 * the catalog rows in QdCataLogList and builds the tree by matching each row's Pid to a parent's
 * Id. Selecting a tree node rebuilds QdInfoList and indicatorList and binds the latter to tlqd.
 * Clicking a checkbox sets Selected on the row's descendants and updates its parent. The insert
 * button sends the selected rows to the handler given through SetQdAddHandler.
 */
using DevExpress.Xpf.Grid;
using FileVerification.Fenreno.Model;
using FileVerification.BillOfQuantities.Tools;
using FileVerification.WPFBase.CustomControls;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace FileVerification.Fenreno
{
    public partial class DataDict : WindowBase
    {
        public DataDict()
        {
            InitializeComponent();
            // Selecting the first node inside LoadCatalogTree raises tvNav_SelectedItemChanged, so
            // the entry list is filled before the window first shows.
            LoadCatalogTree();
        }

        private void DataDict_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void LoadCatalogTree()
        {
            tvNav.Items.Clear();

            this.BaseQdList = BillTools.GetBaseQdList();

            this.QdCataLogList = this.BaseQdList.Where(f => f.IsCatalog).ToList();
            if (this.QdCataLogList != null)
            {
                // Roots are catalog rows with a null Pid; AddChildNodes attaches everything below
                // each root.
                foreach (var item in this.QdCataLogList.Where(f => f.Pid == null))
                {
                    TreeViewItem treeViewItem = new TreeViewItem();
                    treeViewItem.Tag = item;
                    treeViewItem.Header = item.SubName;
                    treeViewItem.Name = item.ColumnName;
                    this.tvNav.Items.Add(treeViewItem);

                    this.AddChildNodes(treeViewItem);
                }

                // Expands the first root and selects its first child, which triggers loading of
                // that catalog's entries.
                TreeViewItem treeViewItem2 = tvNav.Items[0] as TreeViewItem;
                treeViewItem2.IsExpanded = true;
                (treeViewItem2.Items[0] as TreeViewItem).IsSelected = true;
            }
        }

        private void AddChildNodes(TreeViewItem parentItem)
        {
            var info = parentItem.Tag as GlyhqdProjectTable;
            // Recurses once per level, so the tree depth follows the Pid chain in the data.
            foreach (var item in this.QdCataLogList.Where(f => f.Pid == info.Id))
            {
                TreeViewItem treeViewItem = new TreeViewItem();
                treeViewItem.Tag = item;
                treeViewItem.Header = item.SubName;
                treeViewItem.Name = item.ColumnName;
                parentItem.Items.Add(treeViewItem);

                this.AddChildNodes(treeViewItem);
            }
        }

        private void tvNav_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Tag holds the row that was stored when the node was built.
            var info = (this.tvNav.SelectedItem as TreeViewItem).Tag as GlyhqdProjectTable;
            this.GetIndicators(info);
        }

        private List<GlyhqdProjectTable> indicatorList;

        private void GetIndicators(GlyhqdProjectTable qdInfo)
        {
            indicatorList = new List<GlyhqdProjectTable>();
            // The rows here are the same objects as in BaseQdList, so Selected flags set under one
            // catalog are still set when it is chosen again.
            QdInfoList = this.BaseQdList.Where(f => !f.IsCatalog).ToList();

            // Takes only two levels: if catalog A has entry B (Pid A) and B has C (Pid B), the
            // list is B then C, and rows whose Pid is C are left out.
            foreach (var item in this.QdInfoList.Where(f => f.Pid == qdInfo.Id))
            {
                indicatorList.Add(item);
                indicatorList.AddRange(this.GetQDInfoByPId(item.Id));
            }

            this.tlqd.ItemsSource = indicatorList;
            this.tlqd.RefreshData();
            this.tvQd.ExpandAllNodes();
        }
        private List<GlyhqdProjectTable> GetQDInfoByPId(string pid)
        {
            return this.QdInfoList.Where(f => f.Pid == pid).ToList();
        }

        public List<GlyhqdProjectTable> BaseQdList;

        public List<GlyhqdProjectTable> QdCataLogList;

        public List<GlyhqdProjectTable> QdInfoList;

        private QdAddHandler qdAddHandler;

        public void SetQdAddHandler(QdAddHandler handler)
        {
            qdAddHandler = handler;
        }

        private void InsetBtnClick(object sender, RoutedEventArgs e)
        {
            if (indicatorList != null)
            {
                // Only rows flagged Selected are passed, in list order.
                qdAddHandler(indicatorList.Where(f => f.Selected).ToList());
            }
        }

        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            CheckBox checkBox = sender as CheckBox;
            // The focused node is taken as the row whose checkbox was clicked.
            var node = (tvQd.FocusedNode as TreeListNode).Content as GlyhqdProjectTable;
            if (checkBox != null)
            {
                bool isChecked = checkBox.IsChecked.Value;

                this.SetChildNodeIsChecked(node, isChecked);

                this.SetParentNodeIsChecked(node, isChecked);
            }
        }

        private void SetChildNodeIsChecked(GlyhqdProjectTable qdInfo, bool isChecked)
        {
            // Sets the flag on every descendant in QdInfoList, depth first.
            foreach (var item in this.QdInfoList.Where(f => f.Pid == qdInfo.Id))
            {
                item.Selected = isChecked;

                this.SetChildNodeIsChecked(item, isChecked);
            }

        }

        public GlyhqdProjectTable GetParent(GlyhqdProjectTable node)
        {
            // Returns the immediate parent only; a top-level entry whose parent is a catalog row
            // gets null, since catalog rows are not in QdInfoList.
            var parent = this.QdInfoList.FirstOrDefault(f => f.Id == node.Pid);

            if (parent != null)
                GetParent(parent);

            return parent;
        }

        private void SetParentNodeIsChecked(GlyhqdProjectTable node, bool isChecked)
        {
            var parent = GetParent(node);

            if (parent != null)
            {
                // Unchecking always clears the parent, while checking sets it only when all its
                // direct children are selected; with children X and Y, checking X alone leaves the
                // parent unchanged. Only one level up is updated.
                if (isChecked==false)
                {
                    parent.Selected = false;
                }
                else
                {
                    var IsCheck = true;
                    foreach (var item in this.QdInfoList.Where(f => f.Pid == parent.Id))
                    {
                        if (!item.Selected)
                        {
                            IsCheck = false;
                        }
                    }

                    if (IsCheck)
                    {
                        parent.Selected = true;
                    }
                }
            }

        }
    }
}
