/*
 * Shows and edits a tree of 价格清单三专业工程暂估价表 rows in a DevExpress tree list. SetDataSource must run
 * first: it keeps the file info, builds zgjList from the file's matching rows under a synthetic
 * top row, and binds the grid. The add and delete handlers change both the file's own ZgjList and
 * zgjList, which hold the same row objects, and mark the file as needing a save. Cell edits
 * recompute a row's Total or Money, and UpdateParentTotals then rolls sums up the Pid chain,
 * reading only zgjList. The remaining handlers decide which cells can be edited, colour the top
 * row and export to Excel.
 */
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Grid.TreeList;
using FileVerification.Common;
using FileVerification.Fenreno.Model.ZcbGclqd;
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

namespace FileVerification.Fenreno.ZcbGclqd
{
    /// <summary>
    /// ProvisionalPricePage2.xaml 的交互逻辑
    /// </summary>
    public partial class ProvisionalPricePage2 : UserControl
    {
        /// <summary>
        /// The file being edited; its ZgjList holds rows of all EqdFileType values, of which this
        /// page shows one kind, and every change made here sets IsNeedSave on it.
        /// </summary>
        private EZcbFileInfo EQdFileInfo;
        /// <summary>
        /// Rows bound to the grid: the synthetic top row at index 0, then the file's matching rows.
        /// The top row exists only here, and the list stays empty for a 智能建造投标工程量 file that has no
        /// matching rows.
        /// </summary>
        private List<ZcbqdProjectTable> zgjList;
        /// <summary>
        /// Id of the synthetic top row, regenerated on each SetDataSource call.
        /// </summary>
        private string nTopId;

        public ProvisionalPricePage2()
        {
            InitializeComponent();
        }

        public void SetDataSource(EZcbFileInfo eQdFileInfo)
        {
            this.EQdFileInfo = eQdFileInfo;
            colOpr.Visible= EQdFileInfo.FileType != ZcbQdFileType.智能建造投标工程量;//如果是智能建造投标工程量不能新增、删除暂估价
            zgjList = new List<ZcbqdProjectTable>();
            // These are the same objects as in the file's list, so Pid changes made below also
            // change the file's rows.
            var thisData = eQdFileInfo.ZgjList.Where(x => x.EqdFileType == ZcbqdFileType.价格清单三专业工程暂估价表).ToList();
            // For a 智能建造投标工程量 file with no such rows, no top row is made and the grid stays empty.
            if (EQdFileInfo.FileType != ZcbQdFileType.智能建造投标工程量 || thisData.Count > 0)
            {
                nTopId = Guid.NewGuid().ToString();
                // The top row gets a fresh Guid on every load, so loaded rows whose parent is not
                // another loaded row are re-parented to it below.
                zgjList.Add(new ZcbqdProjectTable() { Id = nTopId.ToString(), ColumnName = "专业工程暂估价表", IsTopNode = true, EqdFileType = ZcbqdFileType.价格清单三专业工程暂估价表 });
                zgjList.AddRange(thisData);
                thisData.ForEach(x =>
                {
                    // A row whose Pid matches no other loaded row, such as a root row, is hung
                    // under the top row.
                    if (x.EqdFileType == ZcbqdFileType.价格清单三专业工程暂估价表 && !thisData.Any(p => p.Id == x.Pid))
                    {
                        x.Pid = nTopId;
                    }
                    // Rolls each row's values up through its ancestors, so parent rows are
                    // recomputed from their children as the tree loads.
                    this.UpdateParentTotals(x);
                });
            }
            DataGrid.ItemsSource = zgjList;
            DataGrid.RefreshData();
            NodeView.ExpandAllNodes();
        }
        /// <summary>
        /// Finds where a new row goes: just after the last row whose Pid is currentId. Returns -1,
        /// meaning append, when currentId is not in the list, when it has no children, or when that
        /// last child is at index 0 or at the end. Example: in 6 rows with the last child at index
        /// 3, it returns 4.
        /// </summary>
        private int getTopIndex(string currentId, List<ZcbqdProjectTable> oCllist)
        {
            if (oCllist.FirstOrDefault(x => x.Id == currentId) == null)
            {
                return -1;
            }
            var index = oCllist.FindLastIndex(x => x.Pid == currentId); //父节点所有项索引
            if (index > 0 && index < oCllist.Count() - 1)
            {
                return index + 1;
            }
            return -1;
        }
        //新增暂估价
        private void AddNode_Click(object sender, RoutedEventArgs e)
        {
            // The link's Tag carries the Id of the row it was clicked on.
            var currentId = (sender as Hyperlink).Tag.ToString();
            EQdFileInfo.IsNeedSave = true;
            // Looked up in the file's list, which does not contain the synthetic top row.
            var currentzgj = EQdFileInfo.ZgjList.FirstOrDefault(x => x.Id == currentId);
            // The new row is a sibling: it takes the clicked row's Pid and EqdFileType.
            ZcbqdProjectTable zcbqdProject1 = new ZcbqdProjectTable()
            {
                Id = Guid.NewGuid().ToString(),
                Pid = currentzgj?.Pid,
                EqdFileType = currentzgj.EqdFileType,
            };
            if (zcbqdProject1.EqdFileType == ZcbqdFileType.价格清单三专业工程暂估价表)
            {
                // Rows of this kind start with Number 1, which CellValueChanged multiplies by
                // Price to get Total.
                zcbqdProject1.Number = 1;
            }
            // Takes the highest CodeIdx among the clicked row's siblings, itself included, by
            // string ordering; GetNextCode continues that sequence, or with no code found derives
            // one from the clicked row's code.
            var currentCode = EQdFileInfo.ZgjList.Where(x => x.Pid == currentzgj?.Pid).OrderByDescending(x => x.CodeIdx).Select(x => x.CodeIdx).FirstOrDefault();
            if (!string.IsNullOrEmpty(currentCode))
                zcbqdProject1.CodeIdx = Helper.GetNextCode(currentCode, false);//如果存在则根据当前项进行编码递加
            else
            {
                zcbqdProject1.CodeIdx = Helper.GetNextCode(currentzgj?.CodeIdx, true);//如果父节点不存在任何子集 则根据父节点进行编码
            }
            // Positions are worked out per list, because zgjList starts with the top row and holds
            // only this kind of row, so indexes differ between the two.
            var index = getTopIndex(currentId, EQdFileInfo.ZgjList);
            if (index == -1)
            {
                EQdFileInfo.ZgjList.Add(zcbqdProject1);
            }
            else
            {
                EQdFileInfo.ZgjList.Insert(index, zcbqdProject1);
            }
            index = getTopIndex(currentId, zgjList);
            if (index == -1)
            {
                zgjList.Add(zcbqdProject1);
            }
            else
            {
                zgjList.Insert(index, zcbqdProject1);
            }
            DataGrid.RefreshData();
            // The parent is expanded so the new sibling is visible before it is focused.
            if (currentzgj != null&&!string.IsNullOrEmpty(currentzgj.Pid))
            {
                var node = NodeView.GetNodeByKeyValue(currentzgj.Pid);
                node?.ExpandAll();
            }
            NodeView.FocusedNode = NodeView.GetNodeByKeyValue(zcbqdProject1.Id);
        }

        //新增下级暂估价
        private void AddNextNode_Click(object sender, RoutedEventArgs e)
        {
            var currentId = (sender as Hyperlink).Tag.ToString();
            EQdFileInfo.IsNeedSave = true;
            // Looked up in zgjList, so children can also be added under the synthetic top row.
            var currentzgj = zgjList.FirstOrDefault(x => x.Id == currentId);
            // The clicked row becomes the parent.
            ZcbqdProjectTable zcbqdProject1 = new ZcbqdProjectTable()
            {
                Id = Guid.NewGuid().ToString(),
                Pid = currentId,
                EqdFileType = currentzgj.EqdFileType,
            };
            if (zcbqdProject1.EqdFileType == ZcbqdFileType.价格清单三专业工程暂估价表)
            {
                zcbqdProject1.Number = 1;
            }
            // Continues the code sequence of the clicked row's existing children; with none, the
            // first child code is derived from the clicked row's code.
            var currentCode = EQdFileInfo.ZgjList.Where(x => x.Pid == currentId).OrderByDescending(x => x.CodeIdx).Select(x => x.CodeIdx).FirstOrDefault();
            if (!string.IsNullOrEmpty(currentCode))
                zcbqdProject1.CodeIdx = Helper.GetNextCode(currentCode, false);
            else
            {
                zcbqdProject1.CodeIdx = Helper.GetNextCode(currentzgj?.CodeIdx, true);
            }
            // The child goes after the clicked row's current last child, or at the end when it has
            // none.
            var index = getTopIndex(currentId, EQdFileInfo.ZgjList);
            if (index == -1)
            {
                EQdFileInfo.ZgjList.Add(zcbqdProject1);
            }
            else
            {
                EQdFileInfo.ZgjList.Insert(index, zcbqdProject1);
            }
            index = getTopIndex(currentId, zgjList);
            if (index == -1)
            {
                zgjList.Add(zcbqdProject1);
            }
            else
            {
                zgjList.Insert(index, zcbqdProject1);
            }
            DataGrid.RefreshData();
            var node = NodeView.GetNodeByKeyValue(currentId);
            node?.ExpandAll();
            NodeView.FocusedNode = NodeView.GetNodeByKeyValue(zcbqdProject1.Id);
        }

        //删除暂估价
        private void DelNode_Click(object sender, RoutedEventArgs e)
        {
            var result = MessageBoxX.YesNo("是否删除选中的专业工程暂估价项及下级所有项", null);
            if (result == MsgBoxResult.Yes)
            {
                var currentId = (sender as Hyperlink).Tag.ToString();
                EQdFileInfo.IsNeedSave = true;
                var currentzgj = EQdFileInfo.ZgjList.FirstOrDefault(x => x.Id == currentId);
                // Rows missing from the file's list, such as the top row, are left untouched.
                if (currentzgj == null)
                    return;
                // Every row below currentId, at any depth, is removed here, together with the row
                // itself.
                foreach (var item in GetDescendants(currentId, EQdFileInfo.ZgjList))
                {
                    EQdFileInfo.ZgjList.Remove(item);
                }
                EQdFileInfo.ZgjList.Remove(currentzgj);

                // Collected again from zgjList, since the file's list has already been changed.
                foreach (var item in GetDescendants(currentId, zgjList))
                {
                    zgjList.Remove(item);
                }
                zgjList.Remove(currentzgj);
                // Runs after removal, so the former parent is re-summed from the children that
                // remain; the deleted row still carries its Pid, which is how that parent is
                // found.
                UpdateParentTotals(currentzgj); //向上递归属性值
                DataGrid.RefreshData();
            }

        }
        /// <summary>
        /// Depth-first: each child is followed directly by its own descendants. Example: A with
        /// children B and C, and B with child D, gives B, D, C.
        /// </summary>
        private List<ZcbqdProjectTable> GetDescendants(string id, List<ZcbqdProjectTable> list)
        {
            var result = new List<ZcbqdProjectTable>();
            foreach (var child in list.Where(x => x.Pid == id).ToArray())
            {
                result.Add(child);
                result.AddRange(GetDescendants(child.Id, list));
            }
            return result;
        }
        //专业工程暂估价表滚动事件
        private void ScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Re-raises the wheel as a MouseWheelEvent from the ScrollViewer itself, with the same
            // device, timestamp and delta; the original preview event is not marked handled.
            var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            eventArg.RoutedEvent = UIElement.MouseWheelEvent;
            eventArg.Source = sender;
            (sender as ScrollViewer).RaiseEvent(eventArg);
        }
        //单元格被修改时更新相关属性
        private void TvZgj_CellValueChanged(object sender, TreeListCellValueChangedEventArgs e)
        {
            EQdFileInfo.IsNeedSave = true;
            if (e.Row is ZcbqdProjectTable zcbqdProject)
            {
                switch (e.Column.FieldName)
                {
                    // ValuationAmount and Number edits take the same path, and only when both
                    // Price and Number are set. Example: Price 120 and Number 1 give Total from
                    // CalcHlp.Det2(120), and for this kind Money copies it.
                    case "ValuationAmount":
                        if (zcbqdProject.Price.HasValue && zcbqdProject.Number.HasValue)
                        {
                            zcbqdProject.Total = CalcHlp.Det2((zcbqdProject.Price.Value * zcbqdProject.Number.Value));
                            if (zcbqdProject.EqdFileType == ZcbqdFileType.价格清单三专业工程暂估价表)
                            {
                                zcbqdProject.Money = zcbqdProject.Total;
                            }
                            this.UpdateParentTotals(zcbqdProject);
                            DataGrid.RefreshData();
                        }
                        break;
                    case "Number":
                        if (zcbqdProject.Number.HasValue && zcbqdProject.Price.HasValue)
                        {
                            zcbqdProject.Total = CalcHlp.Det2((zcbqdProject.Price.Value * zcbqdProject.Number.Value));
                            if (zcbqdProject.EqdFileType == ZcbqdFileType.价格清单三专业工程暂估价表)
                            {
                                zcbqdProject.Money = zcbqdProject.Total;
                            }
                            this.UpdateParentTotals(zcbqdProject);
                            DataGrid.RefreshData();
                        }
                        break;
                    // ValuationAmount1 edits Money directly; it is passed back through
                    // CalcHlp.Det2 and rolled up, while Total is left as it was.
                    case "ValuationAmount1":
                        if (zcbqdProject.Money.HasValue)
                        {
                            zcbqdProject.Money = CalcHlp.Det2((1 * zcbqdProject.Money.Value));
                            this.UpdateParentTotals(zcbqdProject);
                            DataGrid.RefreshData();
                        }
                        break;
                    case "Name":
                        // ZyPrjName is kept equal to ColumnName.
                        zcbqdProject.ZyPrjName = zcbqdProject.ColumnName;
                        break;
                }
            }
        }
        //向上递归修改属性值
        private void UpdateParentTotals(ZcbqdProjectTable o)
        {
            var zgjInfo = o;
            // The parent is searched in zgjList only, so the walk stops at the top row or at any
            // row whose parent is not shown.
            var parentInfo = zgjList.FirstOrDefault(x => x.Id == zgjInfo.Pid);
            if (parentInfo != null)
            {
                // For this kind, the parent's Money, Price and Total all become the sum of its
                // children's Money, unset values counted as 0. Example: children with Money 100
                // and 50 give 150 for all three.
                if (zgjInfo.EqdFileType == ZcbqdFileType.价格清单三专业工程暂估价表)
                {
                    parentInfo.Money = zgjList.Where(x => x.Pid == parentInfo.Id).Sum(x => x.Money.GetValueOrDefault());
                    parentInfo.Price = parentInfo.Money;
                    parentInfo.Total = parentInfo.Money;
                }
                // The children's Total sum is used only when the parent's Number is 0 or unset;
                // otherwise Price is re-derived as the parent's own Total over Number, and Total
                // as that Price times Number. Example: Total 150 and Number 1 give Price 150 and
                // Total 150.
                var totalmoney = zgjList.Where(x => x.Pid == parentInfo.Id).Sum(x => x.Total.GetValueOrDefault());
                var number = parentInfo.Number.GetValueOrDefault();
                if (number != 0m)
                {
                    parentInfo.Price = CalcHlp.Det2(parentInfo.Total.Value / parentInfo.Number.Value);
                    parentInfo.Total = CalcHlp.Det2(parentInfo.Price.Value * number);
                }
                else
                {
                    parentInfo.Total = totalmoney;
                }

                // Recurses so each ancestor up to the top row is recomputed in turn.
                UpdateParentTotals(parentInfo);
            }
        }
        //单元格编辑器显示事件
        private void tvZgj_ShowingEditor(object sender, TreeListShowingEditorEventArgs e)
        {
            // A row with children never gets a Number editor; the checks below still run.
            if (e.Node.HasChildren && e.Column.FieldName == "Number")
            {
                e.Cancel = true;
            }
            // The remaining checks look at the focused row rather than e.Node.
            var node = NodeView.FocusedNode.Content as ZcbqdProjectTable;
            if (node != null)
            {
                if (node.IsTopNode)
                {
                    e.Cancel = true;
                    return;//点击顶级节点父节点不可编辑
                }
                if (node.EqdFileType != ZcbqdFileType.价格清单三专业工程暂估价表)
                {
                    if (e.Column.FieldName == "WellCode" || e.Column.FieldName == "ValuationAmount1")//价格清单二不可编辑编码和金额
                    {
                        e.Cancel = true;
                        return;
                    }
                }
                if (node.EqdFileType == ZcbqdFileType.价格清单三专业工程暂估价表)
                {
                    if (e.Column.FieldName == "Characteristic" || e.Column.FieldName == "Unit")//价格清单三不可编辑项目特征和单位
                    {
                        e.Cancel = true;
                        return;
                    }
                }
                if (EQdFileInfo.FileType == ZcbQdFileType.智能建造投标工程量)
                {
                    if (e.Column.FieldName == "ROGCNumber" || e.Column.FieldName == "Characteristic" || e.Column.FieldName == "Name")
                    {
                        e.Cancel = true;
                        return; //如果是工程量不可编辑暂估价中标金额、项目特征和名称
                    }
                }
            }
        }
        //导出Excel
        private void Export_Click(object sender, RoutedEventArgs e)
        {
            // Exports from the tree view rather than from the item list, passing null as the
            // second argument.
            ExcelHelper.ExportExcel(NodeView, null);
        }
        //设置最顶层节点背景色
        private void TvZgj_CustomRowAppearance(object sender, CustomRowAppearanceEventArgs e)
        {
            // Only the Background property is overridden, and only for the top row; every other
            // row keeps the default look.
            if (e.Property == TextBlock.BackgroundProperty)
            {
                var node = NodeView.GetNodeByRowHandle(e.RowHandle)?.Content as ZcbqdProjectTable;
                if (node != null && node.IsTopNode)
                {
                    e.Result = new SolidColorBrush(Color.FromRgb(255, 255, 204));
                    e.Handled = true;
                }
            }
        }
    }
}
