/*
 * Holds an editable tree of ZcbqdProjectTable rows stored as one flat list, where each row points
 * to its parent through Pid, and tlOther displays that list. SetDataSource must run first, because
 * it stores the file info and binds its OtherList. After that, every handler changes the list in
 * place, marks the file as needing save and calls RefreshData. Rows can be added, inserted or
 * deleted, and cell edits recompute Price or Total. UpdatePriceFromChild then carries each change
 * up through every ancestor.
 */
namespace FileVerification.Fenreno.ZcbGclqd
{
    using DevExpress.Xpf.Grid;
    using FileVerification.Common;
    using FileVerification.Fenreno.Model.ZcbGclqd;
    using FileVerification.BillOfQuantities.Tools;
    using FileVerification.Model;
    using FileVerification.WPFBase.UserControls;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    public partial class Other_Zcb : UserControl
    {
        EZcbFileInfo zcbfileinfo;
        /// <summary>
        /// This is the same list instance as zcbfileinfo.OtherList and the tree's ItemsSource, so
        /// Add, Insert and Remove here change the bound data directly.
        /// </summary>
        private List<ZcbqdProjectTable> otherList;

        /// <summary>
        /// Gives the position just after the last direct child of currentId, so a new row lands
        /// after that row's children; -1 means append. It also returns -1 when currentId is absent,
        /// has no children, its last child is at index 0, or that child is already the final row.
        /// </summary>
        private int GetNewQdIndex(string currentId, List<ZcbqdProjectTable> zcbqdlist)
        {
            if (zcbqdlist.FirstOrDefault(p => p.Id == currentId) == null)
            {
                return -1;
            }

            int lastSubIndex = zcbqdlist.FindLastIndex(x => x.Pid == currentId);
            if (lastSubIndex > 0 && lastSubIndex < zcbqdlist.Count - 1)
            {
                return lastSubIndex + 1;
            }

            return -1;
        }

        /// <summary>
        /// Adds a sibling of the clicked row that shares its Pid and takes EqdFileType from the
        /// parent, or null at top level. It is placed after the clicked row's direct children.
        /// </summary>
        private void AddButton_Click(object sender, RoutedEventArgs e)
        {
            zcbfileinfo.IsNeedSave = true;
            string currentId = (sender as System.Windows.Documents.Hyperlink).Tag.ToString();
            var newQdIndex = GetNewQdIndex(currentId, this.otherList);

            var currentQd = this.otherList.FirstOrDefault(x => x.Id == currentId);
            ZcbqdProjectTable qd = new ZcbqdProjectTable()
            {
                Id = Guid.NewGuid().ToString(),
                Pid = currentQd?.Pid,
                EqdFileType = this.otherList.Where(x => x.Id == currentQd?.Pid).Select(x => x.EqdFileType).FirstOrDefault()
            };
            // The clicked row is one of these siblings, so the highest string code is normally
            // found and stepped with false. The else branch runs only when that code is null or
            // empty.
            var newcode = this.otherList.Where(x => x.Pid == currentQd?.Pid).OrderByDescending(x => x.Code).Select(x => x.Code).FirstOrDefault();
            if (!string.IsNullOrEmpty(newcode))
            {
                qd.Code = Helper.GetNextCode(newcode, false);
            }
            else
            {
                qd.Code = Helper.GetNextCode(currentQd?.Code, true);
            }

            if (newQdIndex == -1)
            {
                otherList.Add(qd);
            }
            else
            {
                otherList.Insert(newQdIndex, qd);
            }
            tlOther.RefreshData();

            //展开父节点
            if (currentQd != null && !string.IsNullOrEmpty(currentQd.Pid))
            {
                var node = tvOther.GetNodeByKeyValue(currentQd.Pid);
                if (node != null)
                {
                    node.ExpandAll();
                }
            }
        }

        /// <summary>
        /// Adds a child of the clicked row with the row's EqdFileType, after its existing direct
        /// children. With no child code, the parent's code goes to GetNextCode with true.
        /// </summary>
        private void InsertButton_Click(object sender, RoutedEventArgs e)
        {
            zcbfileinfo.IsNeedSave = true;
            string currentId = (sender as System.Windows.Documents.Hyperlink).Tag.ToString();
            var newQdIndex = GetNewQdIndex(currentId, this.otherList);
            var currentQd = this.otherList.FirstOrDefault(x => x.Id == currentId);
            ZcbqdProjectTable qd = new ZcbqdProjectTable()
            {
                Id = Guid.NewGuid().ToString(),
                Pid = currentId,
                EqdFileType = currentQd.EqdFileType
            };
            var newcode = this.otherList.Where(x => x.Pid == currentId).OrderByDescending(x => x.Code).Select(x => x.Code).FirstOrDefault();
            if (!string.IsNullOrEmpty(newcode))
            {
                qd.Code = Helper.GetNextCode(newcode, false);
            }
            else
            {
                qd.Code = Helper.GetNextCode(currentQd?.Code, true);
            }
            if (newQdIndex == -1)
            {
                otherList.Add(qd);
            }
            else
            {
                otherList.Insert(newQdIndex, qd);
            }
            tlOther.RefreshData();

            //展开当前节点
            var node = tvOther.GetNodeByKeyValue(currentId);
            if (node != null)
            {
                node.ExpandAll();
            }
        }

        /// <summary>
        /// Collects every row below pid depth first, each child followed by its own subtree;
        /// ToArray snapshots the direct children before recursing.
        /// </summary>
        private List<ZcbqdProjectTable> GetDescendants(string pid)
        {
            var result = new List<ZcbqdProjectTable>();
            foreach (var child in this.otherList.Where(x => x.Pid == pid).ToArray())
            {
                result.Add(child);
                result.AddRange(GetDescendants(child.Id));
            }
            return result;
        }

        private void DelButton_Click(object sender, RoutedEventArgs e)
        {
            if (FileVerification.WPFBase.UserControls.MessageBoxX.YesNo("删除当前行吗？") == MsgBoxResult.Yes)
            {
                zcbfileinfo.IsNeedSave = true;
                string currentId = (sender as System.Windows.Documents.Hyperlink).Tag.ToString();
                var currentQd = this.otherList.FirstOrDefault(x => x.Id == currentId);
                if (currentQd == null)
                {
                    return;
                }
                //遍历删除所有子节点
                foreach (var item in GetDescendants(currentId).ToArray())
                {
                    otherList.Remove(item);
                }
                otherList.Remove(currentQd);

                // currentQd is gone from the list but keeps its Pid, so this recomputes the former
                // parent from the remaining children and rolls it up. A top-level row has no
                // parent, and nothing changes.
                UpdatePriceFromChild(currentQd);

                tlOther.RefreshData();
            }
        }

        /// <summary>
        /// Raises a new MouseWheelEvent with the same device, timestamp and delta on the scroll
        /// viewer, with that viewer as source.
        /// </summary>
        private void customScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            //上下滚动条
            MouseWheelEventArgs eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            eventArg.RoutedEvent = UIElement.MouseWheelEvent;
            eventArg.Source = sender;
            (sender as System.Windows.Controls.ScrollViewer).RaiseEvent(eventArg);
        }

        //单元格值修改后重新计算金额
        private void tvOther_CellValueChanged(object sender, DevExpress.Xpf.Grid.TreeList.TreeListCellValueChangedEventArgs e)
        {
            zcbfileinfo.IsNeedSave = true;
            var row = e.Row as ZcbqdProjectTable;
            if (row != null)
            {
                switch (e.Column.FieldName)
                {
                    case "ShortNum":
                        // A parent's Total comes from its children, so a new ShortNum changes
                        // Price instead. With Total 150 and ShortNum 3, Price becomes Det2(50),
                        // and a zero or null ShortNum skips the division.
                        if (e.Node.HasChildren)
                        {
                            if (row.Total != null && row.ShortNum.GetValueOrDefault() != 0)
                            {
                                row.Price = CalcHlp.Det2(row.Total.Value / row.ShortNum.Value);
                                UpdatePriceFromChild(row);
                                tlOther.RefreshData();
                            }
                        }
                        else
                        {
                            // On a leaf, Total = Price × ShortNum; for example, 12.5 × 2 gives
                            // Det2(25), and the ancestors are then updated.
                            if (row.ShortNum != null && row.Price != null)
                            {
                                row.Total = CalcHlp.Det2(row.Price.Value * row.ShortNum.Value);
                                UpdatePriceFromChild(row);
                                tlOther.RefreshData();
                            }
                        }
                        break;
                    case "Price":
                        // A parent's Price is derived, so only leaf edits recompute here;
                        // tvOther_ShowingEditor also blocks the parent Price editor.
                        if (!e.Node.HasChildren)
                        {
                            if (row.ShortNum != null && row.Price != null)
                            {
                                row.Total = CalcHlp.Det2(row.Price.Value * row.ShortNum.Value);
                                UpdatePriceFromChild(row);
                                tlOther.RefreshData();
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Sums the Total of the parent's direct children, counting null as 0, then recurses on
        /// that parent. The recursion ends when Pid matches no row.
        /// </summary>
        private void UpdatePriceFromChild(ZcbqdProjectTable o)
        {
            var parentInfo = this.otherList.FirstOrDefault(x => x.Id == o.Pid);
            if (parentInfo != null)
            {
                var price = this.otherList.Where(x => x.Pid == parentInfo.Id).Sum(x => x.Total ?? 0m);
                var unit = parentInfo.ShortNum ?? 0;
                // With children totalling 100 and 50 and a parent ShortNum of 3, Price = Det2(150
                // / 3) and Total = Det2(Price × 3), so Total is rebuilt from Price. With a
                // ShortNum of 0 or null, Total takes 150 and Price keeps its old value.
                if (unit != 0)
                {
                    parentInfo.Price = CalcHlp.Det2(price / parentInfo.ShortNum.Value);
                    parentInfo.Total = CalcHlp.Det2(parentInfo.Price.Value * unit);
                }
                else
                {
                    parentInfo.Total = price;
                }
                UpdatePriceFromChild(parentInfo);
            }
        }

        private void tvOther_ShowingEditor(object sender, DevExpress.Xpf.Grid.TreeList.TreeListShowingEditorEventArgs e)
        {
            //父节点禁止编辑单价
            if (e.Node.HasChildren && e.Column.FieldName == "Price")
            {
                e.Cancel = true;
            }

            //定位的行
            var current = tvOther.FocusedNode.Content as ZcbqdProjectTable;
            if (current != null)
            {
                if (zcbfileinfo.FileType == 2)
                {
                    if (current.IsProvisional)
                    {
                        if (e.Column.FieldName == "ShortNum" || e.Column.FieldName == "Price" || e.Column.FieldName == "Remark")
                        {
                            e.Cancel = true;
                        }
                    }
                }
            }
        }

        private void Export_Excel(object sender, RoutedEventArgs e)
        {
            ExcelHelper.ExportExcel(tvOther);
        }

        private void tvOther_CustomRowAppearance(object sender, CustomRowAppearanceEventArgs e)
        {
            // Only the background is changed, and only for top-level 计日工汇总表 rows, which get
            // RGB(255, 255, 204).
            if (e.Property == System.Windows.Controls.TextBlock.BackgroundProperty)
            {
                var eqd = this.tvOther.GetNodeByRowHandle(e.RowHandle)?.Content as ZcbqdProjectTable;
                if (eqd != null)
                {
                    if (eqd.IsTopNode && eqd.EqdFileType == ZcbqdFileType.计日工汇总表)
                    {
                        e.Result = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(255, 255, 204));
                        e.Handled = true;
                    }
                }
            }
        }

        public Other_Zcb()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The list is bound by reference, so later in-place edits appear after RefreshData, and
        /// ExpandAllNodes opens the whole tree on load.
        /// </summary>
        public void SetDataSource(EZcbFileInfo eQdFileInfo)
        {
            this.zcbfileinfo = eQdFileInfo;
            this.otherList = zcbfileinfo.OtherList;
            tlOther.ItemsSource = otherList;
            tlOther.RefreshData();

            tvOther.ExpandAllNodes();
        }
    }
}
