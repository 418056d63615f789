/*
 * Shows and edits, as a tree grid, the provisional-price rows attached to one bill item of a
 * loaded file, and rolls row amounts up to their parents. SetDataSource must be called first. It
 * stores the file and builds the separate display list _zgjList from two synthetic top rows plus
 * the file rows for the item, then binds that list to the grid. The add, add-child and delete
 * handlers change both the file's ZgjList and _zgjList, because the display list holds the same
 * row objects in a different list. Cell edits recompute Total or Money and call CalcParentMoney,
 * which climbs the Pid chain; ShowingEditor decides which cells are editable, and every change
 * sets IsNeedSave on the file.
 */
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Grid.TreeList;
using FileVerification.Common;
using FileVerification.Fenreno.Model.ZcbGclqd;
using FileVerification.BillOfQuantities.Tools;
using FileVerification.Quantities.Tools.Spreadsheets;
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
    /// Zgj_Zcb.xaml 的交互逻辑
    /// </summary>
    public partial class ProvisionalPricePage : UserControl
    {
        public ProvisionalPricePage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The loaded file. Its ZgjList is the stored list of rows, and each handler that changes
        /// something sets its IsNeedSave flag.
        /// </summary>
        EZcbFileInfo _eQdFileInfo;

        /// <summary>
        /// Display list bound to the grid. It holds the two synthetic top rows, which are never
        /// added to the file's ZgjList, plus the same row objects as the file list, so field edits
        /// show in both lists but inserts and removals must be repeated on each.
        /// </summary>
        List<ZcbqdProjectTable> _zgjList;

        /// <summary>
        /// Id of the bill item being shown; new rows take it as BillItemId so that later loads
        /// select them.
        /// </summary>
        string _qdId = string.Empty;

        /// <summary>
        /// Ids of the synthetic material and equipment top rows, which are new GUIDs on each
        /// SetDataSource call.
        /// </summary>
        string _zcl_Id, _sb_Id;


        public void SetDataSource(EZcbFileInfo eQdFileInfo, ZcbqdProjectTable currentQd)
        {
            _eQdFileInfo = eQdFileInfo;

            // Files with FileType 2 hide the operation column.
            this.colOpr.Visible = _eQdFileInfo.FileType != 2;

            _qdId = currentQd.Id;

            _zgjList = new List<ZcbqdProjectTable>();

            // Rows are only collected when TenderBillTools reports the item as last level;
            // otherwise the grid is bound to an empty list.
            bool IsLastQd = TenderBillTools.IsLastLevelQd(currentQd, _eQdFileInfo.QdList);

            if (IsLastQd)
            {
                // Rows of the specialist-works type are excluded, so the tree holds only the other
                // row types attached to this item.
                var subQd = _eQdFileInfo.ZgjList.Where(o => o.BillItemId == _qdId && o.EqdFileType != ZcbqdFileType.价格清单三专业工程暂估价表).ToList();
                
                // For FileType 2, the top rows are only built when the item already has rows;
                // other file types always get them, even when empty, so the user has parents to
                // add under.
                if (_eQdFileInfo.FileType != 2 || subQd.Count != 0) 
                {
                    _zcl_Id= Guid.NewGuid().ToString();
                    _sb_Id = Guid.NewGuid().ToString();

                    _zgjList.Add(new ZcbqdProjectTable()
                    {
                        Id = _zcl_Id,
                        IsTopNode = true,
                        ColumnName = "甲供材料暂估价表",
                        EqdFileType = ZcbqdFileType.价格清单三材料暂估价表
                    });

                    _zgjList.Add(new ZcbqdProjectTable()
                    {
                        Id = _sb_Id.ToString(),
                        ColumnName = "甲供设备暂估价表",
                        IsTopNode = true,
                        EqdFileType = ZcbqdFileType.价格清单三工程设备暂估价表
                    });

                    _zgjList.AddRange(subQd);

                    subQd.ForEach(subItem =>
                    {
                        // Material and equipment rows are re-parented under the new top rows.
                        // Because the objects are shared, this also overwrites Pid on the rows in
                        // the file's ZgjList; rows of any other type keep their existing Pid.
                        switch (subItem.EqdFileType)
                        {
                            case ZcbqdFileType.价格清单三材料暂估价表:
                                subItem.Pid = _zcl_Id;
                                break;
                            case ZcbqdFileType.价格清单三工程设备暂估价表:
                                subItem.Pid = _sb_Id;
                                break;
                            default:
                                break;
                        }

                        // Recomputes the top row's amounts after each child is attached, so the
                        // parents show totals as soon as the grid binds.
                        CalcParentMoney(subItem);
                    });
                }
            }

            this.gridControl.ItemsSource = _zgjList;

            this.gridControl.RefreshData();

            this.treeView.ExpandAllNodes();
        }

        /// <summary>
        /// Gives the insert position just after the last row whose Pid is currentId, or -1 meaning
        /// append. It returns -1 when currentId is not in the list, when it has no child, when the
        /// last child is at index 0, or when that child is already the final element. Example: in a
        /// list of 6 with the last child at index 3, it returns 4.
        /// </summary>
        private int _getLastIndex(string currentId,List<ZcbqdProjectTable> zgjList)
        {
            var currentItem = zgjList.FirstOrDefault(x => x.Id == currentId);

            if(currentItem == null)
            {
                return -1;
            }

            var lastIdx = zgjList.FindLastIndex(x => x.Pid == currentId);

            if(lastIdx > 0  && lastIdx < zgjList.Count -1)
            {
                return lastIdx + 1;
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// Adds a sibling of the clicked row with the same Pid and EqdFileType and with _qdId as
        /// its bill item. The clicked row is looked up in the file's ZgjList, which does not
        /// contain the synthetic top rows.
        /// </summary>
        private void zylb_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            int num = 1;//暂总计项目序号 只要加一次

            _eQdFileInfo.IsNeedSave = true;

            string currentId = (sender as Hyperlink).Tag.ToString();

            var currentzgj =  _eQdFileInfo.ZgjList.FirstOrDefault(x => x.Id == currentId);

            var newzgj = new ZcbqdProjectTable()
            {
                Id = Guid.NewGuid().ToString(),
                Pid = currentzgj?.Pid,
                EqdFileType = currentzgj.EqdFileType,
                BillItemId = _qdId
            };

            if (newzgj.EqdFileType == ZcbqdFileType.价格清单三专业工程暂估价表)
            {
                newzgj.Number = num;
            }

            // Takes the greatest CodeIdx among the siblings in the file list, compared as strings,
            // and passes it to Helper.GetNextCode. With no sibling code, it passes the clicked
            // row's own CodeIdx with the extra true argument.
            string codeIdx = _eQdFileInfo.ZgjList.Where(o => o.Pid == currentzgj?.Pid).OrderByDescending(o => o.CodeIdx).Select(c => c.CodeIdx)
                .FirstOrDefault();
            if (!string.IsNullOrEmpty(codeIdx))
            {
                newzgj.CodeIdx = Helper.GetNextCode(codeIdx);
            }
            else
            {
                newzgj.CodeIdx = Helper.GetNextCode(currentzgj?.CodeIdx,true);
            }
            

            // The new row goes after the clicked row's last child. The position is computed
            // separately for each list, because the top rows make their indexes differ.
            int lastQdIdx = _getLastIndex(currentId, _eQdFileInfo.ZgjList);

            if (lastQdIdx == -1)
            {
                _eQdFileInfo.ZgjList.Add(newzgj);
            }
            else
            {
                _eQdFileInfo.ZgjList.Insert(lastQdIdx, newzgj);
            }
            

            lastQdIdx = _getLastIndex(currentId, _zgjList);
            if (lastQdIdx == -1)
            {
                _zgjList.Add(newzgj);
            }
            else
            {
                _zgjList.Insert(lastQdIdx, newzgj);
            }

            this.gridControl.RefreshData();

            if (currentzgj != null && !string.IsNullOrEmpty(currentzgj.Pid))
            {
                var parentNode = treeView.GetNodeByKeyValue(currentzgj.Pid);
                parentNode?.ExpandAll();
            }

            treeView.FocusedNode = treeView.GetNodeByKeyValue(newzgj.Id);
        }

        /// <summary>
        /// Adds the first child under the clicked row. The row is looked up in _zgjList, so the
        /// synthetic top rows can serve as parents.
        /// </summary>
        private void cbgsxm_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            int num = 1;//暂总计项目序号 只要加一次

            _eQdFileInfo.IsNeedSave = true;

            string currentId = (sender as Hyperlink).Tag.ToString();

            var currentInfo = _zgjList.FirstOrDefault(x => x.Id == currentId);

            // Only one child may be created here. If the row already has a child, the user is
            // warned with the row type minus its trailing 表, and further rows are added as
            // siblings.
            if (_zgjList.Count(x => x.Pid == currentId) >= 1)
            {
                MessageBoxX.Warning("请先删除当前" + currentInfo.EqdFileType.ToString().TrimEnd('表') + "栏的明细项");
                return;
            }

            var newzgj = new ZcbqdProjectTable()
            {
                Id = Guid.NewGuid().ToString(),
                Pid = currentId,
                EqdFileType = currentInfo.EqdFileType,
                BillItemId = _qdId
            };

            if (newzgj.EqdFileType == ZcbqdFileType.价格清单三专业工程暂估价表)
            {
                newzgj.Number = num;
            }
            // Codes follow the sibling case, but use the clicked row's children in the file list
            // and, when none has a CodeIdx, its own CodeIdx with true.
            string codeIdx = _eQdFileInfo.ZgjList.Where(o => o.Pid == currentId).OrderByDescending(o => o.CodeIdx).Select(c => c.CodeIdx)
                .FirstOrDefault();
            if (!string.IsNullOrEmpty(codeIdx))
            {
                newzgj.CodeIdx = Helper.GetNextCode(codeIdx);
            }
            else
            {
                newzgj.CodeIdx = Helper.GetNextCode(currentInfo?.CodeIdx, true);
            }

            // When the row has no child, _getLastIndex returns -1 and the row is appended to the
            // list.
            int lastQdIdx = _getLastIndex(currentId, _eQdFileInfo.ZgjList);

            if (lastQdIdx == -1)
            {
                _eQdFileInfo.ZgjList.Add(newzgj);
            }
            else
            {
                _eQdFileInfo.ZgjList.Insert(lastQdIdx, newzgj);
            }


            lastQdIdx = _getLastIndex(currentId, _zgjList);
            if (lastQdIdx == -1)
            {
                _zgjList.Add(newzgj);
            }
            else
            {
                _zgjList.Insert(lastQdIdx, newzgj);
            }

            this.gridControl.RefreshData();

            var parentNode = treeView.GetNodeByKeyValue(currentId);
            parentNode?.ExpandAll();

            treeView.FocusedNode = treeView.GetNodeByKeyValue(newzgj.Id);
        }



        /// <summary>
        /// Deletes the clicked row after confirmation. Only rows found in the file's ZgjList are
        /// deleted, so clicks on the synthetic top rows do nothing.
        /// </summary>
        private void sc_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (MessageBoxX.YesNo("是否确认删除？") == MsgBoxResult.Yes)
            {
                _eQdFileInfo.IsNeedSave = true;

                string currentId = (sender as Hyperlink).Tag.ToString();

                var deleteItem = _eQdFileInfo.ZgjList.FirstOrDefault(x => x.Id == currentId);

                if (deleteItem == null)
                {
                    return;
                }

                // Rows whose Pid is the deleted id are removed with it. ToArray takes a snapshot,
                // so the list is not changed while the query enumerates it.
                foreach (var delItem in _eQdFileInfo.ZgjList.Where(o => o.Pid == currentId).ToArray())
                {
                    _eQdFileInfo.ZgjList.Remove(delItem);
                }

                _eQdFileInfo.ZgjList.Remove(deleteItem);


                foreach (var delItem in _zgjList.Where(o => o.Pid == currentId).ToArray())
                {
                    _zgjList.Remove(delItem);
                }

                _zgjList.Remove(deleteItem);

                // The removed row still carries its Pid, so CalcParentMoney can find the parent
                // and re-sum the remaining children.
                CalcParentMoney(deleteItem);

                gridControl.RefreshData();
            }
        }

        /// <summary>
        /// Builds a new wheel event with the same device, timestamp and delta and raises it on the
        /// sending ScrollViewer, with that viewer as Source.
        /// </summary>
        private void tvZgj_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            var eventArg2 = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);

            eventArg2.RoutedEvent = UIElement.MouseWheelEvent;
            eventArg2.Source = sender;
            (sender as ScrollViewer).RaiseEvent(eventArg2);
        }

        /// <summary>
        /// Recomputes the edited row and rolls the change up the tree. Price and Number edits set
        /// Total to Price times Number, a missing factor counting as 0; e.g. Price 12.5 and Number
        /// 4 give Det2(50). Specialist-works rows then copy Total into Money. Edits that clear a
        /// value leave the amounts unchanged.
        /// </summary>
        private void tvZgj_CellValueChanged(object sender, TreeListCellValueChangedEventArgs e)
        {
            _eQdFileInfo.IsNeedSave = true;

            ZcbqdProjectTable row = e.Row as ZcbqdProjectTable;

            if (row != null)
            {
                switch (e.Column.FieldName)
                {
                    case "Price":

                        if (row.Price.HasValue)
                        {
                            row.Total = CalcHlp.Det2(row.Price.Value * row.Number.GetValueOrDefault());

                            if (row.EqdFileType == ZcbqdFileType.价格清单三专业工程暂估价表)
                            {
                                row.Money = row.Total;
                            }

                            CalcParentMoney(row);

                            this.gridControl.RefreshData();
                        }

                        break;
                    case "Number":

                        if (row.Number.HasValue)
                        {
                            row.Total = CalcHlp.Det2(row.Price.GetValueOrDefault() * row.Number.Value);

                            if (row.EqdFileType == ZcbqdFileType.价格清单三专业工程暂估价表)
                            {
                                row.Money = row.Total;
                            }

                            CalcParentMoney(row);

                            this.gridControl.RefreshData();
                        }
                        break;
                    case "Money":

                        if (row.Money.HasValue)
                        {
                            // A Money edit is only passed through CalcHlp.Det2 before the roll-up.
                            row.Money = CalcHlp.Det2(1 * row.Money.Value);

                            CalcParentMoney(row);

                            this.gridControl.RefreshData();
                        }

                        break;
                    case "ColumnName":
                        row.ZyPrjName = row.ColumnName;
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Recomputes the parent of zgjInfo from its children in _zgjList, then calls itself on
        /// that parent. The change climbs until a row has no parent in the list, such as a
        /// synthetic top row created without a Pid.
        /// </summary>
        private void CalcParentMoney(ZcbqdProjectTable zgjInfo)
        {
            var parentInfo = _zgjList.FirstOrDefault(x => x.Id == zgjInfo.Pid);

            if (parentInfo != null)
            {
                // For specialist-works children, the parent's Money is the sum of the children's
                // Money, with null counting as 0, and its Price and Total are set to that sum.
                if (zgjInfo.EqdFileType == ZcbqdFileType.价格清单三专业工程暂估价表)
                {
                    parentInfo.Money = _zgjList.Where(x => x.Pid == parentInfo.Id).Sum(x => x.Money.GetValueOrDefault());
                    parentInfo.Price = parentInfo.Money;
                    parentInfo.Total = parentInfo.Money;
                }

                decimal total = _zgjList.Where(x => x.Pid == parentInfo.Id).Sum(x => x.Total.GetValueOrDefault());

                decimal num = parentInfo.Number.GetValueOrDefault();

                // When the parent's Number is zero or null, Total becomes the sum of the child
                // Totals; e.g. children of 100 and 250.5 give 350.5. When Number is nonzero, Price
                // is derived from the parent's current Total divided by Number, and Total is
                // rebuilt from that Price.
                if (num != 0)
                {
                    parentInfo.Price = CalcHlp.Det2(parentInfo.Total.Value / parentInfo.Number.Value);
                    parentInfo.Total = CalcHlp.Det2(parentInfo.Price.Value * num);
                }
                else
                {
                    parentInfo.Total = total;
                }
                CalcParentMoney(parentInfo);
            }
        }

        /// <summary>
        /// Cancels editing by rule. Number is locked on any node with children. The other rules
        /// look at the focused row: top rows are fully locked, rows not of the specialist-works
        /// type lock Number and Money, and specialist-works rows lock Unit and Price. FileType 2
        /// files also lock Code, Unit and ColumnName.
        /// </summary>
        private void tvZgj_ShowingEditor(object sender, TreeListShowingEditorEventArgs e)
        {
            if (e.Node.HasChildren && e.Column.FieldName == "Number")
            {
                e.Cancel = true;
            }

            var focusDatarow = this.treeView.FocusedNode?.Content as ZcbqdProjectTable;

            if (focusDatarow != null)
            {
                //顶层节点disable编辑
                if (focusDatarow.IsTopNode)
                {
                    e.Cancel = true;

                    return;
                }
                else if (focusDatarow.EqdFileType != ZcbqdFileType.价格清单三专业工程暂估价表)
                {
                    if (e.Column.FieldName == "Number" || e.Column.FieldName == "Money")
                    {
                        e.Cancel = true;

                        return;
                    }
                }

                if (focusDatarow.EqdFileType == ZcbqdFileType.价格清单三专业工程暂估价表)
                {
                    //专业暂估价，计量单位、单价
                    if (e.Column.FieldName == "Unit" || e.Column.FieldName == "Price")
                    {
                        e.Cancel = true;

                        return;
                    }
                }
                if (_eQdFileInfo.FileType == 2)
                {
                    if (e.Column.FieldName == "Code" || e.Column.FieldName == "Unit" || e.Column.FieldName == "ColumnName")
                    {
                        e.Cancel = true;
                    }
                }
            }
        }

        private void btnExport_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            BillOfQuantities.Tools.ExcelHelper.ExportExcel(treeView);
        }

        /// <summary>
        /// Paints only the background of top rows, in pale yellow (RGB 255, 255, 204). Handled
        /// keeps the default brush from replacing it, and other rows keep the grid's default.
        /// </summary>
        private void CustomRowAppearance(object sender, CustomRowAppearanceEventArgs e)
        {
            if (e.Property == TextBlock.BackgroundProperty)
            {
                var level = (treeView.GetNodeByRowHandle(e.RowHandle)?.Content as ZcbqdProjectTable);
                if (level != null && level.IsTopNode == true)
                {
                    e.Result = new SolidColorBrush(Color.FromRgb(255, 255, 204));
                    e.Handled = true;
                }
            }
        }
    }
}
