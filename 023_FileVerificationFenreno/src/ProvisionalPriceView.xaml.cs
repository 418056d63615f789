/*
 * Shows the rows of fileInfo.ZgjList that belong to one bill item in a tree grid, lets the user
 * add sibling or child rows, delete rows and edit cells, and rolls amounts up to parent rows.
 * SetDataSource must run first: it stores the file, builds zgjTableSource from the matching rows
 * plus two synthetic root rows, and binds it to the grid. The add and delete handlers change
 * fileInfo.ZgjList and zgjTableSource separately, because the two lists hold different rows in
 * different orders. Every edit path then calls CaculateTotal, which walks Pid links upward through
 * zgjTableSource. The editor and appearance handlers lock and highlight rows by their type and by
 * the file type.
 */
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Grid.TreeList;
using FileVerification.Common;
using FileVerification.BillOfQuantities.Tools;
using FileVerification.WPFBase.UserControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace FileVerification.Fenreno
{
    /// <summary>
    /// ProvisionalPriceView.xaml 的交互逻辑
    /// </summary>
    public partial class ProvisionalPriceView : UserControl
    {

        /// <summary>
        /// The loaded file; its ZgjList is the list that gets saved, and every edit handler sets
        /// its IsNeedSave flag.
        /// </summary>
        private Model.EQdFileInfo fileInfo;
        /// <summary>
        /// Grid source: the two synthetic root rows followed by the rows whose Qdid equals
        /// currentQdid; CaculateTotal looks up parents only in this list.
        /// </summary>
        private List<Model.GlyhqdProjectTable> zgjTableSource;

        private string currentQdid = string.Empty;
        /// <summary>
        /// Ids of the two synthetic root rows; they are regenerated on each SetDataSource call.
        /// </summary>
        private string clfzgjRootId;
        private string gczbzgjRootId;

        public ProvisionalPriceView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 绑定数据
        /// </summary>
        public void SetDataSource(Model.EQdFileInfo eQdFileInfo, Model.GlyhqdProjectTable currentQd)
        {
            this.fileInfo = eQdFileInfo;

            // The operation column is hidden for files of FileType 2, which also lock several
            // columns in treeListView_ShowingEditor.
            this.colOpr.Visible = fileInfo.FileType != 2;

            this.currentQdid = currentQd.Id;
            this.zgjTableSource = new List<Model.GlyhqdProjectTable>();
            // For a bill item that is not last-level, the grid is bound to an empty list.
            if (BillTools.IsLastLevelQd(currentQd, fileInfo.QdList))
            {
                var zgjList = this.fileInfo.ZgjList.Where(o => o.Qdid == currentQdid && o.EqdFileType != Model.GlyhqdFileType.专业工程暂估价表).ToList();
                //导入的空工程
                if (fileInfo.FileType == 2 && zgjList.Count == 0)
                { }
                else
                {
                    // The two root rows get fresh ids on every call and exist only in the grid
                    // source, never in fileInfo.ZgjList. Loaded rows whose parent is not among the
                    // loaded rows are re-parented to them below, so each load overwrites the
                    // stored Pid of top-level material and equipment rows.
                    clfzgjRootId = Guid.NewGuid().ToString();
                    gczbzgjRootId = Guid.NewGuid().ToString();

                    this.zgjTableSource.Add(new Model.GlyhqdProjectTable { Id = clfzgjRootId, IsTopNode = true, ColumnName = "材料暂估价", EqdFileType = Model.GlyhqdFileType.材料暂估价表 });
                    this.zgjTableSource.Add(new Model.GlyhqdProjectTable { Id = gczbzgjRootId.ToString(), ColumnName = "工程设备暂估价", IsTopNode = true, EqdFileType = Model.GlyhqdFileType.工程设备暂估价表 });

                    this.zgjTableSource.AddRange(zgjList);
                    zgjList.ForEach(o =>
                    {
                        // The if guards only the switch; CaculateTotal runs for every loaded row,
                        // and rows of any other type keep their stored Pid.
                        if (!zgjList.Any(x => x.Id == o.Pid))
                        switch (o.EqdFileType)
                        {
                            case Model.GlyhqdFileType.材料暂估价表:
                                o.Pid = clfzgjRootId;
                                break;
                            case Model.GlyhqdFileType.工程设备暂估价表:
                                o.Pid = gczbzgjRootId;
                                break;
                        }
                        // Parent amounts are rebuilt from the children's stored Total and Money
                        // values; a parent shared by several rows is recomputed once per child,
                        // and the last pass leaves it correct.
                        CaculateTotal(o);
                    });
                }
            }

            this.grid.ItemsSource = zgjTableSource;
            this.grid.RefreshData();

            this.treeList.ExpandAllNodes();
        }

        /// <summary>
        /// 获取行插入位置，以包含pid下的最大的索引
        /// </summary>
        private int GetIndexInsert(string currentId, List<Model.GlyhqdProjectTable> currentList)
        {
            // Returns the position just after the last row whose Pid is currentId, or -1, which
            // callers treat as "append". Example: for [A, B(Pid A), C(Pid A), D] and currentId A,
            // lastIndex is 2, so 3 is returned and the new row lands before D. If currentId is not
            // in the list, has no children, or its last child is already at the end, -1 is
            // returned.
            var current = currentList.FirstOrDefault(x => x.Id == currentId);
            if (current == null)
                return -1;

            var lastIndex = currentList.FindLastIndex(x => x.Pid == currentId);
            if (lastIndex > 0 && lastIndex < currentList.Count - 1)
            {
                return lastIndex + 1;
            }

            return -1;
        }

        #region 按钮控件事件
        /// <summary>
        /// 添加同级子项
        /// </summary>
        private void HyperlinkMenuOfAdd_Click(object o, RoutedEventArgs e)
        {
            int currentNumber = 1;

            fileInfo.IsNeedSave = true;

            // The hyperlink's Tag carries the Id of the clicked row.
            var currentId = (o as Hyperlink).Tag.ToString();
            // The row is looked up in fileInfo.ZgjList, which does not contain the synthetic root
            // rows.
            var currentzgj = fileInfo.ZgjList.FirstOrDefault(x => x.Id == currentId);
            var newInfo = new Model.GlyhqdProjectTable
            {
                Id = Guid.NewGuid().ToString(),
                Pid = currentzgj?.Pid,
                EqdFileType = currentzgj.EqdFileType,
                Qdid = this.currentQdid
            };
            if (newInfo.EqdFileType == Model.GlyhqdFileType.专业工程暂估价表)
            {
                newInfo.Number = currentNumber;
            }
            // The new code follows the highest CodeIdx among existing siblings. If there are none,
            // it is derived from the clicked row's own CodeIdx.
            var codelast = fileInfo.ZgjList.Where(x => x.Pid == currentzgj?.Pid).OrderByDescending(x => x.CodeIdx).Select(x => x.CodeIdx).FirstOrDefault();
            if (!string.IsNullOrEmpty(codelast))
            {
                newInfo.CodeIdx = Helper.GetNextCode(codelast, false);
            }
            else
            {
                newInfo.CodeIdx = Helper.GetNextCode(currentzgj?.CodeIdx);
            }

            // The new sibling goes after the clicked row's children, or at the end. The position
            // is computed separately for each list, since they differ in content and order.
            var index = GetIndexInsert(currentId, fileInfo.ZgjList);
            if (index == -1)
            {
                fileInfo.ZgjList.Add(newInfo);
            }
            else
            {
                fileInfo.ZgjList.Insert(index, newInfo);
            }
            index = GetIndexInsert(currentId, zgjTableSource);
            if (index == -1)
            {
                zgjTableSource.Add(newInfo);
            }
            else
            {
                zgjTableSource.Insert(index, newInfo);
            }
            this.grid.RefreshData();
            // The parent is expanded so the new row is visible before it gets focus.
            if (currentzgj != null && !string.IsNullOrEmpty(currentzgj.Pid))
            {
                var node = this.treeList.GetNodeByKeyValue(currentzgj.Pid);
                node?.ExpandAll();
            }

            this.treeList.FocusedNode = this.treeList.GetNodeByKeyValue(newInfo.Id);
        }

        /// <summary>
        /// 添加子项
        /// </summary>
        private void HyperlinkMenuOfAddInside_Click(object o, RoutedEventArgs e)
        {
            int currentNumber = 1;

            fileInfo.IsNeedSave = true;

            var currentId = (o as Hyperlink).Tag.ToString();
            var currentyfy = zgjTableSource.FirstOrDefault(x => x.Id == currentId);
            // A row may have at most one child in the grid, so a second add is refused with a
            // warning naming the type, with its trailing '表' trimmed.
            if (zgjTableSource.Count(x => x.Pid == currentId) >= 1)
            {
                MessageBoxX.Warning($"工程暂估价下最多只能添加1个{currentyfy.EqdFileType.ToString().TrimEnd('表')}类型。");
                return;
            }

            var newInfo = new Model.GlyhqdProjectTable
            {
                Id = Guid.NewGuid().ToString(),
                Pid = currentId,
                EqdFileType = currentyfy.EqdFileType,
                Qdid = this.currentQdid
            };

            if (newInfo.EqdFileType == Model.GlyhqdFileType.专业工程暂估价表)
            {
                newInfo.Number = currentNumber;
            }
            // If no child codes exist, the new code is derived from the parent's CodeIdx.
            var codelast = fileInfo.ZgjList.Where(x => x.Pid == currentId).OrderByDescending(x => x.CodeIdx).Select(x => x.CodeIdx).FirstOrDefault();
            if (!string.IsNullOrEmpty(codelast))
            {
                newInfo.CodeIdx = Helper.GetNextCode(codelast, false);
            }
            else
            {
                newInfo.CodeIdx = Helper.GetNextCode(currentyfy?.CodeIdx);
            }


            // The parent has no child in the grid at this point, so in zgjTableSource the new row
            // is appended.
            var index = GetIndexInsert(currentId, fileInfo.ZgjList);
            if (index == -1)
            {
                fileInfo.ZgjList.Add(newInfo);
            }
            else
            {
                fileInfo.ZgjList.Insert(index, newInfo);
            }
            index = GetIndexInsert(currentId, zgjTableSource);
            if (index == -1)
            {
                zgjTableSource.Add(newInfo);
            }
            else
            {
                zgjTableSource.Insert(index, newInfo);
            }
            this.grid.RefreshData();
            var node = this.treeList.GetNodeByKeyValue(currentId);
            node?.ExpandAll();

            this.treeList.FocusedNode = this.treeList.GetNodeByKeyValue(newInfo.Id);
        }


        /// <summary>
        /// 删除当前项
        /// </summary>
        private void HyperlinkMenuOfDel_Click(object o, RoutedEventArgs e)
        {
            if (MessageBoxX.YesNo("确定要删除当前记录吗？") == MsgBoxResult.Yes)
            {
                fileInfo.IsNeedSave = true;
                var currentId = (o as Hyperlink).Tag.ToString();
                // The row is looked up in fileInfo.ZgjList, so a synthetic root row is not found
                // and nothing is removed.
                var currentyfy = fileInfo.ZgjList.FirstOrDefault(x => x.Id == currentId);
                if (currentyfy == null)
                    return;

                // ToArray takes a snapshot, so the list can be changed while looping. Only direct
                // children are removed; grandchildren stay in both lists.
                foreach (var item in fileInfo.ZgjList.Where(x => x.Pid == currentId).ToArray())
                {
                    fileInfo.ZgjList.Remove(item);
                }
                fileInfo.ZgjList.Remove(currentyfy);

                foreach (var item in zgjTableSource.Where(x => x.Pid == currentId).ToArray())
                {
                    zgjTableSource.Remove(item);
                }
                zgjTableSource.Remove(currentyfy);

                // The removed row still holds its Pid, so its former parent and ancestors are
                // recomputed from the remaining children.
                CaculateTotal(currentyfy);

                this.grid.RefreshData();
            }
        }

        #endregion

        private void ScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Copies the wheel event and raises it as a MouseWheelEvent on the ScrollViewer, with
            // the sender as its source.
            MouseWheelEventArgs eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            eventArg.RoutedEvent = ScrollViewer.MouseWheelEvent;
            eventArg.Source = sender;
            (sender as ScrollViewer).RaiseEvent(eventArg);
        }

        /// <summary>
        /// 单元格项目更改
        /// </summary>
        private void TvFys_CellValueChanged(object sender, TreeListCellValueChangedEventArgs e)
        {
            fileInfo.IsNeedSave = true;

            var detailInfo = e.Row as Model.GlyhqdProjectTable;
            if (detailInfo == null) return;
            switch (e.Column.FieldName)
            {
                case "Number":
                    if (detailInfo.Price.HasValue && detailInfo.Number.HasValue)
                    {
                        // Total is Price × Number passed through CalcHlp.Det2, so 12.5 × 3 gives
                        // Det2(37.5). Rows of type 专业工程暂估价表 also carry that value in Money, which
                        // their parent sums.
                        detailInfo.Total = FileVerification.Common.CalcHlp.Det2(detailInfo.Price.Value * (decimal)detailInfo.Number.Value);
                        if (detailInfo.EqdFileType == Model.GlyhqdFileType.专业工程暂估价表)
                        {
                            detailInfo.Money = detailInfo.Total;
                        }
                        CaculateTotal(detailInfo);
                        this.grid.RefreshData();
                    }
                    break;
                case "Price":
                    if (detailInfo.Number.HasValue && detailInfo.Price.HasValue)
                    {
                        detailInfo.Total = FileVerification.Common.CalcHlp.Det2(detailInfo.Price.Value * (decimal)detailInfo.Number.Value);
                        if (detailInfo.EqdFileType == Model.GlyhqdFileType.专业工程暂估价表)
                        {
                            detailInfo.Money = detailInfo.Total;
                        }
                        CaculateTotal(detailInfo);
                        this.grid.RefreshData();
                    }
                    break;
                case "Total":
                    // An edit in the Total column passes the row's existing Money through
                    // CalcHlp.Det2 and rolls up; Total is not read here.
                    if (detailInfo.Money.HasValue)
                    {
                        detailInfo.Money = FileVerification.Common.CalcHlp.Det2(1m * (decimal)detailInfo.Money.Value);
                        CaculateTotal(detailInfo);
                        this.grid.RefreshData();
                    }
                    break;
                case "ColumnName":
                    // The edited name is mirrored into ZyPrjName.
                    detailInfo.ZyPrjName = detailInfo.ColumnName;
                    break;
            }
        }

        /// <summary>
        /// 金额更新循环计算
        /// </summary>
        private void CaculateTotal(Model.GlyhqdProjectTable o)
        {

            // Recursion stops at a row whose parent is not in zgjTableSource, such as a root row,
            // whose Pid is never set.
            var parentInfo = this.zgjTableSource.FirstOrDefault(x => x.Id == o.Pid);
            if (parentInfo != null)
            {
                if (o.EqdFileType == Model.GlyhqdFileType.专业工程暂估价表)
                {
                    // When the child has type 专业工程暂估价表, the parent's Money becomes the sum of its
                    // children's Money, with nulls as 0, and is copied into Price and Total.
                    parentInfo.Money = this.zgjTableSource.Where(x => x.Pid == parentInfo.Id).Sum(x => x.Money ?? 0);
                    parentInfo.Price = parentInfo.Money;
                    parentInfo.Total = parentInfo.Money;
                }
                // Children's Total values are summed with nulls as 0. With a non-zero parent
                // Number the sum is spread into a unit Price: a sum of 100 with Number 4 gives
                // Price Det2(25) and Total Det2(25 × 4). With Number null or 0, Total takes the
                // sum and Price is left unchanged.
                var totalTemp = this.zgjTableSource.Where(x => x.Pid == parentInfo.Id).Sum(x => x.Total ?? 0);
                var num = parentInfo.Number ?? 0;
                if (num != 0)
                {
                    parentInfo.Price = CalcHlp.Det2(totalTemp / (decimal)num);
                    parentInfo.Total = CalcHlp.Det2((decimal)parentInfo.Price * num);
                }
                else
                {
                    parentInfo.Total = totalTemp;
                }

                CaculateTotal(parentInfo);
            }
        }

        private void treeListView_ShowingEditor(object sender, DevExpress.Xpf.Grid.TreeList.TreeListShowingEditorEventArgs e)
        {
            // Price cannot be edited on rows that have children, because CaculateTotal derives it.
            if (e.Node.HasChildren && e.Column.FieldName == "Price")
            {
                e.Cancel = true;
            }
            // The rules below read the focused node's row, not e.Node.
            var currentInfo = (treeList.FocusedNode.Content as Model.GlyhqdProjectTable);
            if (currentInfo != null)
            {
                // Synthetic root rows are read-only.
                if (currentInfo.IsTopNode)
                {
                    e.Cancel = true;
                    return;
                }
                if (currentInfo.EqdFileType != Model.GlyhqdFileType.专业工程暂估价表)
                {
                    if (e.Column.FieldName == "DefaultRate" || e.Column.FieldName == "Total")
                    {
                        e.Cancel = true;
                        return;
                    }
                }
                if (currentInfo.EqdFileType == Model.GlyhqdFileType.专业工程暂估价表)
                {
                    if (e.Column.FieldName == "Price" || e.Column.FieldName == "ZyPrjCodeType")
                    {
                        e.Cancel = true;
                        return;
                    }
                }

                // FileType 2 files also lock Code, Price and ColumnName.
                if (fileInfo.FileType == 2)
                {
                    if (e.Column.FieldName == "Code" || e.Column.FieldName == "Price" || e.Column.FieldName == "ColumnName")
                    {
                        e.Cancel = true;
                        return;
                    }
                }


            }
        }

        private void BtnExport_Click(object sender, RoutedEventArgs e)
        {
            // The tree list is exported as ExcelHelper builds it.
            ExcelHelper.ExportExcel(this.treeList);
        }

        private void tlZgj_CustomRowAppearance(object sender, CustomRowAppearanceEventArgs e)
        {
            if (e.Property == TextBlock.BackgroundProperty)
            {
                // Root rows get a fixed light background so the two groups stand out.
                var node = treeList.GetNodeByRowHandle(e.RowHandle)?.Content as Model.GlyhqdProjectTable;
                if (node != null && node.IsTopNode)
                {
                    e.Result = new SolidColorBrush(Color.FromRgb(255, 255, 204));
                    e.Handled = true;
                }
            }
        }
    }
}
