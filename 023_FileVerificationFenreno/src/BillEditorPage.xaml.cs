/*
 * Shows the estimate rows held in EQdFileInfo.ZgjList as an editable tree and keeps their totals
 * consistent. SetDataSource must run before any handler: it stores the file info and builds
 * viewRoot, the displayed list, with a generated top node. The add and delete handlers change
 * ZgjList and viewRoot together, because the grid shows only viewRoot while ZgjList is the file's
 * data. Each edit sets IsNeedSave, and any change to a row's amounts calls CalZgc, which walks up
 * through the parent chain and recomputes each parent. tl_ShowingEditor decides which cells may be
 * edited, based on row kind and file type.
 */
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Grid.TreeList;
using FileVerification.Common;
using FileVerification.Fenreno.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Controls = FileVerification.WPFBase.UserControls;

namespace FileVerification.Fenreno
{
    /// <summary>
    /// BillEditorPage.xaml 的交互逻辑
    /// </summary>
    public partial class BillEditorPage : UserControl
    {
        #region Field

        /// <summary>
        /// The file being edited; every handler reads it, so it is null until SetDataSource runs.
        /// </summary>
        private EQdFileInfo eQDFileInfo;
        /// <summary>
        /// Backing list for the grid. It holds the generated top node (when one is created) plus
        /// the filtered rows, and it is searched by Id and Pid to find parents and children.
        /// </summary>
        private List<GlyhqdProjectTable> viewRoot;
        /// <summary>
        /// Id of the generated top node. Orphaned rows are re-parented to it, so the tree shows one
        /// root.
        /// </summary>
        private string rootId;

        #endregion Field

        #region Constructor

        public BillEditorPage()
        {
            InitializeComponent();
        }

        #endregion Constructor

        #region Public Method

        /// <summary>
        /// Builds the displayed list from the 专业工程暂估价表 rows of the file and binds it to the grid.
        /// Calling it again replaces viewRoot and creates a new top-node Id.
        /// </summary>
        public void SetDataSource(EQdFileInfo eQdFileInfo)
        {
            this.eQDFileInfo = eQdFileInfo;
            // The operations column (add and delete links) is hidden for files of type 2.
            this.colOpr.Visible = this.eQDFileInfo.FileType != 2;
            viewRoot = new List<GlyhqdProjectTable>();
            var root = eQdFileInfo.ZgjList.Where(x => x.EqdFileType == GlyhqdFileType.专业工程暂估价表).ToList();

            // For type 2 files with no matching rows, no top node is created and the grid is bound
            // to an empty list.
            if (eQDFileInfo.FileType != 2 || root.Count != 0)
            {
                rootId = Guid.NewGuid().ToString();
                viewRoot.Add(new GlyhqdProjectTable
                {
                    Id = rootId.ToString(),
                    ColumnName = "专业工程暂估价表",
                    IsTopNode = true,
                    EqdFileType = GlyhqdFileType.专业工程暂估价表
                });

                viewRoot.AddRange(root);
                // 绑定子项
                root.ForEach(p =>
                {
                    // Only rows whose parent is not among these rows are re-parented to the synthetic
                    // root, and each one's parent totals are recalculated as it is attached.
                    if (p.EqdFileType == GlyhqdFileType.专业工程暂估价表 && !root.Any(x => x.Id == p.Pid))
                        p.Pid = rootId.ToString();
                    this.CalZgc(p);
                });
            }
            // RefreshData is needed so the grid picks up list changes; the tree is then fully
            // expanded.
            this.gridControl.ItemsSource = viewRoot;
            this.gridControl.RefreshData();
            this.treeView.ExpandAllNodes();
        }

        /// <summary>
        /// Returns the position just after the last direct child of currentId in the given list, or
        /// -1 meaning "append at the end".
        /// </summary>
        private int GetInsertIndex(string currentId, List<GlyhqdProjectTable> eQdRows)
        {
            GlyhqdProjectTable currentRow = eQdRows.FirstOrDefault(x => x.Id == currentId);
            if (currentRow == null)
            {
                return -1;
            }

            // FindLastIndex gives -1 when currentId has no children in this list.
            int insertIndex = eQdRows.FindLastIndex(x => x.Pid == currentId);

            // Example: with 6 rows and the last child at index 2, the result is 3. If the last
            // child is at index 0, is the final row, or does not exist, the method returns -1 and
            // callers append.
            if (insertIndex > 0 && insertIndex < eQdRows.Count - 1)
            {
                return insertIndex + 1;
            }

            return -1;
        }

        #endregion Public Method

        #region Event

        /// <summary>
        /// 新增金额
        /// </summary>
        /// <param name="o"></param>
        /// <param name="p"></param>
        private void link_Usd_Click(object o, RoutedEventArgs p)
        {
            // Adds a sibling of the clicked row: same Pid and same type. It is placed in both
            // lists and then focused. The clicked row is looked up in ZgjList, so the generated
            // top node cannot be the clicked row here.
            int num = 1;
            this.eQDFileInfo.IsNeedSave = true;
            var currentId = (o as Hyperlink).Tag.ToString();
            //当前选中的Id
            var currentzgj = this.eQDFileInfo.ZgjList.FirstOrDefault(x => x.Id == currentId);
            GlyhqdProjectTable zgj = new GlyhqdProjectTable
            {
                Id = Guid.NewGuid().ToString()
            };
            // The new row takes the clicked row's parent, so it appears at the same tree level.
            zgj.Pid = currentzgj?.Pid;
            zgj.EqdFileType = currentzgj.EqdFileType;
            if (zgj.EqdFileType == GlyhqdFileType.专业工程暂估价表)
            {
                zgj.Number = num;
            }
            // 第二顺序按编码
            var orderCode = this.eQDFileInfo.ZgjList.Where(x => x.Pid == currentzgj?.Pid).OrderByDescending(x => x.CodeIdx).Select(x => x.CodeIdx).FirstOrDefault();
            // If siblings exist, the next code follows the highest sibling CodeIdx, compared as
            // strings. Otherwise it is derived from the clicked row's own code with the second
            // argument true.
            if (!string.IsNullOrEmpty(orderCode))
            {
                zgj.CodeIdx = Common.Helper.GetNextCode(orderCode, false);
            }
            else
            {
                zgj.CodeIdx = Common.Helper.GetNextCode(currentzgj?.CodeIdx, true);
            }

            // The two lists can differ (viewRoot has the top node, ZgjList has other row types),
            // so the insert position is computed separately for each.
            var currentIndex = this.GetInsertIndex(currentId, this.eQDFileInfo.ZgjList);
            if (currentIndex == -1)
            {
                this.eQDFileInfo.ZgjList.Add(zgj);
            }
            else
            {
                this.eQDFileInfo.ZgjList.Insert(currentIndex, zgj);
            }

            // The position is computed from the children of currentId, the clicked row, and not
            // from its siblings.
            currentIndex = this.GetInsertIndex(currentId, viewRoot);
            if (currentIndex == -1)
            {
                viewRoot.Add(zgj);
            }
            else
            {
                viewRoot.Insert(currentIndex, zgj);
            }

            this.gridControl.RefreshData();
            // Expanding the parent makes the new sibling visible before it is focused.
            if (currentzgj != null && !string.IsNullOrEmpty(currentzgj.Pid))
            {
                var parentNode = this.treeView.GetNodeByKeyValue(currentzgj.Pid);
                if (parentNode != null)
                {
                    parentNode.ExpandAll();
                }
            }
            // The node exists only after RefreshData, so focusing has to come last.
            this.treeView.FocusedNode = this.treeView.GetNodeByKeyValue(zgj.Id);
        }

        /// <summary>
        /// 新增价格
        /// </summary>
        /// <param name="o"></param>
        /// <param name="p"></param>
        private void link_Price_Click(object o, RoutedEventArgs p)
        {
            int num = 1;
            this.eQDFileInfo.IsNeedSave = true;
            // Adds a child under the clicked row. The clicked row is looked up in viewRoot, so
            // this also works on the generated top node, which is not in ZgjList.
            var currentId = (o as Hyperlink).Tag.ToString();
            //当前选中的Id
            var currentZgj = this.viewRoot.FirstOrDefault(x => x.Id == currentId);
            // The clicked row becomes the parent; the child inherits its type.
            GlyhqdProjectTable zgj = new GlyhqdProjectTable
            {
                Id = Guid.NewGuid().ToString(),
                Pid = currentId,
            };
            zgj.EqdFileType = currentZgj.EqdFileType;
            if (zgj.EqdFileType == GlyhqdFileType.专业工程暂估价表)
            {
                zgj.Number = num;
            }
            // 类目或者专业工程暂估价表排序
            var orderCode = this.eQDFileInfo.ZgjList.Where(x => x.Pid == currentId).OrderByDescending(x => x.CodeIdx).Select(x => x.CodeIdx).FirstOrDefault();

            // Same coding rule as for siblings: follow the highest existing child code, or else
            // start from the parent's code with the second argument true.
            if (!string.IsNullOrEmpty(orderCode))
            {
                zgj.CodeIdx = Common.Helper.GetNextCode(orderCode, false);
            }
            else
            {
                zgj.CodeIdx = Common.Helper.GetNextCode(currentZgj?.CodeIdx, true);
            }

            // For a parent that is in viewRoot but not in ZgjList, GetInsertIndex returns -1 and
            // the child is appended to ZgjList.
            var currentIndex = this.GetInsertIndex(currentId, this.eQDFileInfo.ZgjList);
            if (currentIndex == -1)
            {
                this.eQDFileInfo.ZgjList.Add(zgj);
            }
            else
            {
                this.eQDFileInfo.ZgjList.Insert(currentIndex, zgj);
            }

            currentIndex = this.GetInsertIndex(currentId, viewRoot);
            if (currentIndex == -1)
            {
                viewRoot.Add(zgj);
            }
            else
            {
                viewRoot.Insert(currentIndex, zgj);
            }
            this.gridControl.RefreshData();
            // The parent is expanded so the new child is visible before it is focused.
            var parentNode = this.treeView.GetNodeByKeyValue(currentId);
            if (parentNode != null)
            {
                parentNode.ExpandAll();
            }
            this.treeView.FocusedNode = this.treeView.GetNodeByKeyValue(zgj.Id);
        }

        /// <summary>
        /// 删除暂估价
        /// </summary>
        /// <param name="o"></param>
        /// <param name="p"></param>
        private void link_Del_Click(object o, RoutedEventArgs p)
        {
            // Nothing changes unless the user confirms.
            var confirm = FileVerification.WPFBase.UserControls.MessageBoxX.YesNo("确认要删除该暂估价吗？", null);
            if (confirm != Common.MsgBoxResult.Yes)
            {
                return;
            }
            this.eQDFileInfo.IsNeedSave = true;
            var currentId = (o as Hyperlink).Tag.ToString();
            // Only rows present in ZgjList can be deleted; clicks on anything else return without
            // changes.
            GlyhqdProjectTable currentZgj = this.eQDFileInfo.ZgjList.FirstOrDefault(x => x.Id == currentId);
            if (currentZgj == null)
            {
                return;
            }
            // removeIds grows while it is being iterated: each pass appends the children of one
            // collected Id. This gathers the whole subtree breadth-first and stops once no new
            // children are found.
            var removeIds = new List<string> { currentId };
            for (int i = 0; i < removeIds.Count; i++)
            {
                var parentId = removeIds[i];
                removeIds.AddRange(this.eQDFileInfo.ZgjList.Where(x => x.Pid == parentId).Select(x => x.Id).ToArray());
            }
            // Removes every descendant, then the row itself. ToArray takes a snapshot so the list
            // is not modified while it is being enumerated.
            foreach (var child in this.eQDFileInfo.ZgjList.Where(x => x.Pid != null && removeIds.Contains(x.Pid)).ToArray())
            {
                this.eQDFileInfo.ZgjList.Remove(child);
            }
            this.eQDFileInfo.ZgjList.Remove(currentZgj);
            foreach (var child in this.viewRoot.Where(x => x.Pid != null && removeIds.Contains(x.Pid)).ToArray())
            {
                this.viewRoot.Remove(child);
            }

            // The deleted row keeps its Pid, so CalZgc can still find the former parent and re-sum
            // it from the children that remain.
            this.viewRoot.Remove(currentZgj);

            // 重新计算父级
            this.CalZgc(currentZgj);
            this.gridControl.RefreshData();
        }

        /// <summary>
        /// 重写滚动事件
        /// </summary>
        /// <param name="o"></param>
        /// <param name="p"></param>
        private void ScrollViewer_MouseWheel(object o, MouseWheelEventArgs p)
        {
            // Marks the wheel event handled and raises a copy on the visual parent, so an outer
            // scroll container scrolls instead of the inner one.
            MouseWheelEventArgs eventArg = new MouseWheelEventArgs(p.MouseDevice, p.Timestamp, p.Delta);
            eventArg.RoutedEvent = MouseWheelEvent;
            eventArg.Source = o;
            p.Handled = true;
            (VisualTreeHelper.GetParent(o as DependencyObject) as UIElement)?.RaiseEvent(eventArg);
        }

        /// <summary>
        /// 修改工程名称或者第三列数值
        /// </summary>
        /// <param name="o"></param>
        /// <param name="p"></param>
        private void tl_CellValueChanged(object o, TreeListCellValueChangedEventArgs p)
        {
            // Any edit marks the file dirty, including a value that ends up unchanged.
            this.eQDFileInfo.IsNeedSave = true;
            var zgjItem = p.Row as GlyhqdProjectTable;
            if (zgjItem != null)
            {
                switch (p.Column.FieldName)
                {
                    case "Number":
                        if (zgjItem.Price.HasValue && zgjItem.Number.HasValue)
                        {
                            // Total is Price × Number passed through CalcHlp.Det2; for example
                            // Price 12.5 and Number 4 give 50. This happens only when both values
                            // are set.
                            zgjItem.Total = CalcHlp.Det2(zgjItem.Price.Value * zgjItem.Number.Value);
                            if (zgjItem.EqdFileType == GlyhqdFileType.专业工程暂估价表)
                            {
                                // For 专业工程暂估价表 rows, Money mirrors Total so parent sums over Money
                                // stay in step.
                                zgjItem.Money = zgjItem.Total;
                            }
                            // 重新计算父级
                            this.CalZgc(zgjItem);
                            this.gridControl.RefreshData();
                        }

                        break;
                    case "Price":
                        if (zgjItem.Number.HasValue && zgjItem.Price.HasValue)
                        {
                            zgjItem.Total = CalcHlp.Det2(zgjItem.Price.Value * zgjItem.Number.Value);
                            if (zgjItem.EqdFileType == GlyhqdFileType.专业工程暂估价表)
                            {
                                zgjItem.Money = zgjItem.Total;
                            }

                            // 重新计算父级
                            this.CalZgc(zgjItem);
                            this.gridControl.RefreshData();
                        }

                        break;
                    case "Money":
                        // 检查输入是否有效
                        if (zgjItem.Money.HasValue)
                        {
                            // The entered Money is passed through CalcHlp.Det2 before the parents
                            // are recomputed.
                            zgjItem.Money = CalcHlp.Det2(1 * zgjItem.Money.Value);
                            // 重新计算父级
                            this.CalZgc(zgjItem);
                            this.gridControl.RefreshData();
                        }

                        break;
                    case "ColumnName":
                        // ColumnName edits are copied into ZyPrjName; no totals change.
                        zgjItem.ZyPrjName = zgjItem.ColumnName;
                        break;
                }
            }
        }

        /// <summary>
        /// 重新计算父级单价
        /// </summary>
        /// <param name="o"></param>
        private void CalZgc(GlyhqdProjectTable o)
        {
            // Recomputes the parent of o from its children in viewRoot, then recurses upward. It
            // stops when a Pid has no matching row in viewRoot.
            var parentInfo = this.viewRoot.FirstOrDefault(x => x.Id == o.Pid);

            if (parentInfo != null)
            {
                // For 专业工程暂估价表 children, the parent's Money is the sum of the children's Money
                // (null counts as 0), and Price and Total are set to that sum.
                if (o.EqdFileType == GlyhqdFileType.专业工程暂估价表)
                {
                    parentInfo.Money = this.viewRoot.Where(x => x.Pid == parentInfo.Id).Sum(x => x.Money ?? 0);
                    parentInfo.Price = parentInfo.Money;
                    parentInfo.Total = parentInfo.Money;
                }

                // Sum of the children's Total. It is used only when the parent's Number is null or
                // zero.
                var total = this.viewRoot.Where(x => x.Pid == parentInfo.Id).Sum(x => x.Total ?? 0);
                var number = parentInfo.Number ?? 0;
                if (number != 0)
                {
                    // With a Number, Price comes from the parent's current Total. Example:
                    // children Money 100 and 50, Number 3 → Total 150, Price Det2(150/3)=50, Total
                    // Det2(50×3)=150.
                    parentInfo.Price = CalcHlp.Det2(parentInfo.Total.Value / parentInfo.Number.Value);
                    parentInfo.Total = CalcHlp.Det2(parentInfo.Price.Value * number);
                }
                else
                {
                    parentInfo.Total = total;
                }

                // Recursing on the parent carries the change up to the top node.
                this.CalZgc(parentInfo);
            }
        }

        /// <summary>
        /// 设置编辑状态
        /// </summary>
        /// <param name="o"></param>
        /// <param name="p"></param>
        private void tl_ShowingEditor(object o, TreeListShowingEditorEventArgs p)
        {
            // Price is read-only on any node with children, because CalZgc derives it; the checks
            // below may still cancel the edit too.
            if (p.Node.HasChildren && p.Column.FieldName == "Price")
            {
                p.Cancel = true;
            }

            // The rules below read the focused node, not p.Node.
            var treeListRow = this.treeView.FocusedNode.Content as GlyhqdProjectTable;

            if (treeListRow != null)
            {
                #region 顶级节点设置为只读

                // The generated top node is fully read-only.
                if (treeListRow.IsTopNode)
                {
                    p.Cancel = true;
                    return;
                }

                #endregion 顶级节点设置为只读

                #region 类目设置为只读

                // Rows of other types cannot edit ZyPrjName or Money.
                if (treeListRow.EqdFileType != GlyhqdFileType.专业工程暂估价表)
                {
                    if (p.Column.FieldName == "ZyPrjName" || p.Column.FieldName == "Money")
                    {
                        p.Cancel = true;
                        return;
                    }
                }

                #endregion 类目设置为只读

                #region 专业工程暂估价表设置为只读

                // 专业工程暂估价表 rows edit Money directly, so Number and Price are locked.
                if (treeListRow.EqdFileType == GlyhqdFileType.专业工程暂估价表)
                {
                    if (p.Column.FieldName == "Number" || p.Column.FieldName == "Price")
                    {
                        p.Cancel = true;
                        return;
                    }
                }

                #endregion 专业工程暂估价表设置为只读

                #region EQD文件只读列控制

                // EQD文件只读列控制
                if (this.eQDFileInfo.FileType == 2)
                {
                    // Type 2 files also lock CodeIdx, Number and ColumnName on every row.
                    if (p.Column.FieldName == "CodeIdx" || p.Column.FieldName == "Number" || p.Column.FieldName == "ColumnName")
                    {
                        p.Cancel = true;
                        return;
                    }
                }

                #endregion EQD文件只读列控制
            }
        }

        /// <summary>
        /// 导出Excle
        /// </summary>
        /// <param name="o"></param>
        /// <param name="p"></param>
        private void link_Excle_Click(object o, RoutedEventArgs p)
        {
            // Exports the tree as displayed in the grid.
            BillOfQuantities.Tools.ExcelHelper.ExportExcel(this.treeView, null);
        }

        /// <summary>
        /// 条件着色暂估价根
        /// </summary>
        /// <param name="o"></param>
        /// <param name="p"></param>
        private void tv_CustomRowAppearance(object o, CustomRowAppearanceEventArgs p)
        {
            // Only the background is customized; other appearance properties keep their defaults.
            if (p.Property == TextBlock.BackgroundProperty)
            {
                var rowInfo = this.treeView.GetNodeByRowHandle(p.RowHandle)?.Content as GlyhqdProjectTable;
                if (rowInfo != null)
                {
                    if (rowInfo.IsTopNode)
                    {
                        // The generated top node gets a fixed background colour to set it apart
                        // from data rows.
                        p.Result = new SolidColorBrush(Color.FromRgb(0xFF, 0xFF, 0xCC)); //暂估价根
                        p.Handled = true;
                    }
                }
            }
        }
        #endregion Event
    }
}
