/*
 * Shows a flat list of GlyhqdProjectTable rows as a DevExpress tree and lets the user add sibling
 * or child rows, delete rows, and edit quantity and price. SetDataSource must run first, because
 * it sets the file info and the row list that every handler reads and changes. Rows link to their
 * parent through Pid, which holds the parent's Id. After an edit or a delete, PeizhiPid rolls
 * child totals up through every ancestor, and the grid is then refreshed. Each change sets
 * IsNeedSave on the file info, and the editor and appearance handlers block some cells and colour
 * some top rows.
 */
using FileVerification.Common;
using FileVerification.WPFBase.UserControls;
using FileVerification.Fenreno.Model;
using FileVerification.BillOfQuantities.Tools;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Grid.TreeList;

namespace FileVerification.Fenreno
{
    /// <summary>
    /// Other.xaml 的交互逻辑
    /// </summary>
    public partial class Other : UserControl
    {
        /// <summary>
        /// File info given to SetDataSource; every list change sets its IsNeedSave flag.
        /// </summary>
        private EQdFileInfo _qdInfo;
        /// <summary>
        /// Rows shown by the tree; each row's Pid holds its parent row's Id, which the add, delete
        /// and roll-up code follow.
        /// </summary>
        private List<GlyhqdProjectTable> _qdList;
        public Other() => InitializeComponent();

        /// <summary>
        /// 设置数据
        /// </summary>
        /// <param name="eQdFileInfo"></param>
        public void SetDataSource(EQdFileInfo eQdFileInfo)
        {
            _qdInfo = eQdFileInfo;
            _qdList = _qdInfo.OtherList;
            tlOther.ItemsSource = _qdList;
            tlOther.RefreshData();
            tvOther.ExpandAllNodes();
        }

        #region 编辑相关方法

        /// <summary>
        /// Returns the position just after the last direct child of row o, or -1, which callers
        /// treat as "append at the end". It gives -1 when o is absent, has no children
        /// (FindLastIndex gives -1), or its last child is at position 0 or is the list's last row.
        /// Example: for [A, A1, A2, B] with A1 and A2 under A, GetIndex("A") finds i=2 and returns
        /// 3, so the new row lands before B.
        /// </summary>
        private int GetIndex(string o, List<GlyhqdProjectTable> x)
        {
            var q = x.FirstOrDefault(_ => _.Id == o);
            if (q == null) return -1;
            var i = x.FindLastIndex(_ => _.Pid == o);
            if (i > 0 && i < x.Count - 1)
                return i + 1;
            else return -1;
        }

        /// <summary>
        /// Adds a sibling of the clicked row; the Hyperlink's Tag carries that row's Id.
        /// </summary>
        private void TianJia(object o, RoutedEventArgs p)
        {
            _qdInfo.IsNeedSave = true;
            var datId = (o as Hyperlink).Tag.ToString();
            // The new sibling goes after the clicked row's last child, so it does not fall inside
            // the clicked row's subtree in list order.
            var index = GetIndex(datId, _qdList);
            var currentQd = _qdList.FirstOrDefault(_ => _.Id == datId);
            // EqdFileType is copied from the clicked row's parent row; it takes its default when
            // no parent row exists.
            var newDt = new GlyhqdProjectTable()
            {
                Id = Guid.NewGuid().ToString(),
                Pid = currentQd?.Pid,
                EqdFileType = _qdList.Where(_ => _.Id == currentQd?.Pid).Select(_ => _.EqdFileType).FirstOrDefault(),

            };
            // The next code follows the highest sibling code. The sort ranks longer codes first and
            // then sorts by string, so numeric codes compare by value. With no siblings, the code
            // is derived from the clicked row's own code.
            var maxCode = _qdList.Where(_ => _.Pid == currentQd?.Pid).OrderByDescending(_ => _.Code?.Length ?? 0).ThenByDescending(_ => _.Code).Select(_ => _.Code).FirstOrDefault();
            // GetNextCode gets false when stepping from an existing sibling code and true when
            // starting from the clicked row's own code.
            if (!string.IsNullOrEmpty(maxCode))
                newDt.Code = Helper.GetNextCode(maxCode, false);
            else
                newDt.Code = Helper.GetNextCode(currentQd?.Code, true);
            if (index == -1)
                _qdList.Add(newDt);
            else
                _qdList.Insert(index, newDt);
            tlOther.RefreshData();
            // Re-expands the parent so the new sibling is visible after the refresh; root rows
            // skip this.
            if (currentQd != null&&!string.IsNullOrEmpty(currentQd.Pid))
            {
                var t = tvOther.GetNodeByKeyValue(currentQd.Pid);
                t?.ExpandAll();
            }
        }

        /// <summary>
        /// Adds a child under the clicked row, placed after its last existing child; the clicked
        /// row must be in the list, since its EqdFileType is read without a null check.
        /// </summary>
        private void TiajiaZiji(object o, RoutedEventArgs p)
        {
            _qdInfo.IsNeedSave = true;
            var datId = (o as Hyperlink).Tag.ToString();
            var index = GetIndex(datId, _qdList);
            var currentQd = _qdList.FirstOrDefault(_ => _.Id == datId);
            var newDt = new GlyhqdProjectTable()
            {
                Id = Guid.NewGuid().ToString(),
                Pid = datId,
                EqdFileType = currentQd.EqdFileType,

            };
            // Same ordering as in TianJia but among the clicked row's children; with none, the
            // first child's code is derived from the parent's own code.
            var maxCode = _qdList.Where(_ => _.Pid == datId).OrderByDescending(_ => _.Code?.Length ?? 0).ThenByDescending(_ => _.Code).Select(_ => _.Code).FirstOrDefault();
            if (!string.IsNullOrEmpty(maxCode))
                newDt.Code = Helper.GetNextCode(maxCode, false);
            else
                newDt.Code = Helper.GetNextCode(currentQd?.Code, true);
            if (index == -1)
                _qdList.Add(newDt);
            else
                _qdList.Insert(index, newDt);
            tlOther.RefreshData();
            var t = tvOther.GetNodeByKeyValue(datId);
            t?.ExpandAll();
        }

        /// <summary>
        /// Deletes the clicked row; any answer but Yes returns before anything changes, IsNeedSave
        /// included.
        /// </summary>
        private void Shanchu(object o, RoutedEventArgs p)
        {
            if (MessageBoxX.YesNo("是否确定删除？", null) != MsgBoxResult.Yes) return;
            _qdInfo.IsNeedSave = true;
            var datId = (o as Hyperlink).Tag.ToString();
            var odt = _qdList.FirstOrDefault(_ => _.Id == datId);
            if (odt == null) return;
            // Removes only direct children (Pid equal to the row's Id); ToArray snapshots them so
            // that removing from _qdList inside the loop does not break the enumeration.
            foreach (var t in _qdList.Where(_ => _.Pid == datId).ToArray())
            {
                _qdList.Remove(t);
            }
            _qdList.Remove(odt);
            // Runs after removal so the parent's sum no longer counts the deleted row; odt still
            // carries its Pid, which is how the parent is found.
            PeizhiPid(odt);
            tlOther.RefreshData();
        }

        /// <summary>
        /// Re-raises the wheel event on the sending ScrollViewer with fresh args that copy device,
        /// timestamp and delta and set the sender as source.
        /// </summary>
        private void SyncScroll(object o, MouseWheelEventArgs p)
        {
            MouseWheelEventArgs eventArg = new MouseWheelEventArgs(p.MouseDevice, p.Timestamp, p.Delta)
            {
                RoutedEvent = MouseWheelEvent,
                Source = o
            };
            (o as ScrollViewer).RaiseEvent(eventArg);
        }
        #endregion

        #region 编辑完成事件

        private void gc_CellValueChanged(object o, TreeListCellValueChangedEventArgs p)
        {
            _qdInfo.IsNeedSave = true;
            var model = p.Row as GlyhqdProjectTable;
            if (model != null)
            {
                switch (p.Column.FieldName)
                {
                    case "ShortNum":
                        // A parent's Total comes from its children, so a new ShortNum changes
                        // Price instead: Total 100 and ShortNum 4 give Price Det2(25). A null or 0
                        // ShortNum skips this, avoiding division by zero.
                        if (p.Node.HasChildren)
                        {
                            if (model.Total != null && model.ShortNum.GetValueOrDefault() != 0)
                            {
                                
                                model.Price = CalcHlp.Det2(model.Total.Value / model.ShortNum.Value);
                                PeizhiPid(model);
                                tlOther.RefreshData();
                            }
                        }
                        else
                        {
                            // On a leaf, Total = Det2(Price × ShortNum), with a null ShortNum
                            // counting as 0; Price 12.5 and ShortNum 4 give Det2(50). PeizhiPid
                            // then pushes the change up.
                            if (model.Price != null)
                            {
                                model.Total = CalcHlp.Det2(model.Price.Value * model.ShortNum.GetValueOrDefault());
                                PeizhiPid(model);
                                tlOther.RefreshData();
                            }
                        }
                        break;
                    // Price matters only on leaves, since TleAboutShowing blocks Price editing on
                    // parents; a null ShortNum skips the update.
                    case "Price":
                        if (!p.Node.HasChildren)
                        {
                            if (model.ShortNum != null)
                            {
                                model.Total = CalcHlp.Det2(model.Price.GetValueOrDefault() * model.ShortNum.Value);
                                PeizhiPid(model);
                                tlOther.RefreshData();
                            }
                        }

                        break;
                }
            }
        }

        #endregion


        #region 计算

        /// <summary>
        /// 配置父级
        /// </summary>
        /// <param name="o"></param>
        private void PeizhiPid(GlyhqdProjectTable o)
        {
            // Recalculates o's parent from its children, then recurses on that parent, so one call
            // updates every ancestor up to a row with no parent in the list.
            var qdInfo = o;
            var parentInfo = _qdList.FirstOrDefault(_ => _.Id == qdInfo.Pid);
            if (parentInfo != null)
            {
                // Sums the Totals of all direct children, counting null as 0.
                var sum = _qdList.Where(_ => _.Pid == parentInfo.Id).Sum(_ => _.Total.GetValueOrDefault());

                var num = parentInfo.ShortNum.GetValueOrDefault();
                // With a nonzero ShortNum, Total is rebuilt from the Det2 price rather than set to
                // the sum. Example: sum 90 and num 3 give Price Det2(30) and Total Det2(Price ×
                // 3). With 0 or null, Total is the raw sum and Price is left as it was.
                if (num != 0)
                {
                    parentInfo.Price = CalcHlp.Det2(sum / parentInfo.ShortNum.Value);
                    parentInfo.Total = CalcHlp.Det2(parentInfo.Price.Value * num);
                }
                else
                {
                    parentInfo.Total = sum;
                }
               PeizhiPid(parentInfo);
            }
        }
        #endregion

        private void TleAboutShowing(object o,  DevExpress.Xpf.Grid.TreeList.TreeListShowingEditorEventArgs p)
        {
           
            // A parent's Price is derived by PeizhiPid and the ShortNum handler, so its editor is
            // cancelled.
            if (p.Node.HasChildren && p.Column.FieldName == "Price")
            {
                p.Cancel = true;
            }

            // Reads the focused node, not p.Node. For FileType 2, rows with IsZb get the three
            // Zxfw columns locked.
            var model = (tvOther.FocusedNode.Content as GlyhqdProjectTable);
            if (model!=null&& _qdInfo.FileType==2)
            {
                if (model.IsZb)
                {
                    if (p.Column.FieldName == "ZxfwNum" ||
                        p.Column.FieldName == "ZxfwTotalPrice" ||
                        p.Column.FieldName == "ZxfwPrice")
                    {
                        p.Cancel = true;
                    }
                }
            }

        }

        private void ExportExcelOnClick(object sender, RoutedEventArgs e)=>ExcelHelper.ExportExcel(tvOther, null);

        /// <summary>
        /// Only the background property is handled; all other properties keep the grid's default.
        /// </summary>
        private void Tle_CustomRowAppearance(object sender, CustomRowAppearanceEventArgs e)
        {
            if (e.Property == TextBlock.BackgroundProperty)
            {
                var m = (tvOther.GetNodeByRowHandle(e.RowHandle)?.Content as GlyhqdProjectTable);
                if (m != null)
                {
                    if (m.IsTopNode)
                    {
                        if (m.EqdFileType == GlyhqdFileType.计日工汇总表 ||
                            m.EqdFileType == GlyhqdFileType.暂列金额)
                        {
                            // Top rows of these two file types get a light yellow background (255,
                            // 255, 204); setting Handled makes the grid use this brush.
                            e.Result = new System.Windows.Media.SolidColorBrush(
                                System.Windows.Media.Color.FromRgb(255, 255, 204));
                            e.Handled = true;
                        }
                    }
                }
              
            }
        }
    }
}
