/*
 * Edits a bill of quantities in four linked DevExpress tree grids: bill items, the unit price
 * analysis rows of the focused bill item, and the labor and material detail rows of the focused
 * analysis row. SetDataSource binds the page to the lists held by an EQdFileInfo. Focus changes
 * then cascade downward through CurQd and PageCurItem, which filter the full lists into the
 * smaller lists each grid shows. Cell edits flow upward: detail amounts are summed into the
 * analysis row, analysis rows into the bill item's Price and Total, and child totals into each
 * ancestor bill item. Adding and deleting keep the full and displayed lists in step, and deletes
 * cascade to dependent rows.
 */
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Grid.TreeList;
using FileVerification.BillOfQuantities.Tools;
using FileVerification.Common;
using FileVerification.Fenreno.Model;
using FileVerification.WPFBase.UserControls;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace FileVerification.Fenreno
{
    /// <summary>
    /// BillOfQuantitiesPage.xaml 的交互逻辑
    /// </summary>
    public partial class BillOfQuantitiesPage : UserControl
    {
        /// <summary>
        /// Compared with eQdFileInfo.FileType: value 1 allows adding bill items from the
        /// dictionary, and value 2 (a change file) hides the operation column, locks most bill
        /// cells and triggers the price check in QdDjfx_Price_Validate.
        /// </summary>
        private const int QdFileType = 1;
        private const int QdChangeFileType = 2;

        /// <summary>
        /// After SetDataSource these four fields refer to the same list objects as eQdFileInfo, so
        /// adds and removes here change the file's data directly; the import handlers therefore
        /// clear and refill them in place rather than reassigning them.
        /// </summary>
        private List<GlyhqdProjectTable> QdList;//清单项数据源。
        private List<GlyhqdProjectTable> Qddjfx;//清单项对应的单价分析数据源。
        private List<GlyhqdProjectTable> Qddjfxrg;//单价分析对应的人工费明细数据源。
        private List<GlyhqdProjectTable> Qddjfxcl;//单价分析对应的材料费明细数据源。
        /// <summary>
        /// Rebuilt by filtering the full lists whenever the focused parent changes; new rows must
        /// be added both here and to the full list, and QddjfxrgList and QddjfxclList become null
        /// when no analysis row is focused.
        /// </summary>
        private List<GlyhqdProjectTable> QddjfxList;//当前清单项的单价分析列表，用于表格显示。
        private List<GlyhqdProjectTable> QddjfxrgList;//当前单价分析的人工费明细列表，用于表格显示。
        private List<GlyhqdProjectTable> QddjfxclList;//当前单价分析的材料费明细列表，用于表格显示。
        private List<GlyhqdProjectTable> allQdList;//基础清单数据。
        public Visibility QdItemMenuVisibility = Visibility.Collapsed;
        /// <summary>
        /// Supplies FileType, ZgjList and IsNeedSave; it stays null until SetDataSource runs, and
        /// the handlers that read it assume that call has already happened.
        /// </summary>
        private EQdFileInfo eQdFileInfo;
        private GlyhqdProjectTable _curQd;//当前选中的清单项。
        /// <summary>
        /// Backing fields for the properties in the 当前选中项 region; setting CurQd or PageCurItem
        /// through the property also reloads the grids below, while writing these fields directly
        /// does not.
        /// </summary>
        private GlyhqdProjectTable pageCurItem;//当前选中的单价分析项。
        private GlyhqdProjectTable pageCurDjfxrgList;//当前选中的人工费明细。
        private GlyhqdProjectTable pageCurDjfxclList;//当前选中的材料费明细。

        /// <summary>
        /// Starts every working list empty, so the fields are non-null before SetDataSource swaps
        /// in the file's own lists; InitializeComponent runs after the lists exist.
        /// </summary>
        public BillOfQuantitiesPage()
        {
            QdList = new List<GlyhqdProjectTable>();
            Qddjfx = new List<GlyhqdProjectTable>();
            Qddjfxrg = new List<GlyhqdProjectTable>();
            Qddjfxcl = new List<GlyhqdProjectTable>();
            QddjfxList = new List<GlyhqdProjectTable>();
            QddjfxrgList = new List<GlyhqdProjectTable>();
            QddjfxclList = new List<GlyhqdProjectTable>();
            InitializeComponent();
        }

        /// <summary>
        /// Binds the page to one file: the four full lists are taken by reference, the operation
        /// column QdTableOpr is hidden for change files, and InitDataSource then fills the bill
        /// grid and focuses its first row.
        /// </summary>
        public void SetDataSource(EQdFileInfo eQdFileInfo)
        {
            this.eQdFileInfo = eQdFileInfo;
            QdList = this.eQdFileInfo.QdList;
            Qddjfx = this.eQdFileInfo.QddjfxList;
            Qddjfxrg = this.eQdFileInfo.QddjfxrgList;
            Qddjfxcl = this.eQdFileInfo.QddjfxclList;
            QdTableOpr.Visible = this.eQdFileInfo.FileType != QdChangeFileType;
            InitDataSource();
        }

        /// <summary>
        /// 清单项选中变化事件，记录当前选中的清单项。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TvQd_FocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
        {
            // Going through the CurQd property makes every focus change rebuild the analysis grid
            // and ProvisionalPage for the new bill item; a null row only clears PageCurItem and so
            // the detail grids, leaving the analysis grid and ProvisionalPage as they were.
            CurQd = e.NewRow != null ? e.NewRow as GlyhqdProjectTable : null;
        }

        /// <summary>
        /// 单价分析选中变化事件。记录当前选中的单价分析项。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TvQdDjfx_FocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
        {
            // Setting PageCurItem reloads both the labor and material grids for the newly focused
            // analysis row, or empties them when no row is focused.
            PageCurItem = e.NewRow != null ? e.NewRow as GlyhqdProjectTable : null;
        }

        /// <summary>
        /// 人工费明细选中变化事件。记录当前选中的人工费明细。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TvQdDjfxRg_FocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
        {
            PageCurDjfxrgList = e.NewRow != null ? e.NewRow as GlyhqdProjectTable : null;
        }

        /// <summary>
        /// 材料费明细选中变化事件。记录当前选中的材料费明细。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TvQdDjfxZc_FocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
        {
            PageCurDjfxclList = e.NewRow != null ? e.NewRow as GlyhqdProjectTable : null;
        }

        /// <summary>
        /// 单价分析单元格显示编辑项事件。已有明细时人工费、材料费不可编辑
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TreeListView_ShowingEditor(object sender, TreeListShowingEditorEventArgs e)
        {
            // The Qddjfxrg column is locked for a row as soon as any labor detail row has its
            // Fxid, and the Qddjfxcl column once any material detail row does; rows without
            // details and all other columns stay editable.
            var curItem = e.Node.Content as GlyhqdProjectTable;
            if (curItem != null)
            {
                var cannotEdit = false;
                if (e.Column.FieldName == GlyhqdProjectTable.PropertyName.Qddjfxrg)
                {
                    cannotEdit = HasDjfxRg(curItem);
                }
                else if (e.Column.FieldName == GlyhqdProjectTable.PropertyName.Qddjfxcl)
                {
                    cannotEdit = HasDjfxCl(curItem);
                }
                if (cannotEdit)
                {
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// 清单单元格显示编辑项事件。用以设置不可编辑的单元格
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TvQd_ShowingEditor(object sender, TreeListShowingEditorEventArgs e)
        {
            var curItem = e.Node.Content as GlyhqdProjectTable;
            if (curItem == null)
            {
                return;
            }
            // Top nodes allow only Name and SourcePath; the checks below can still cancel those
            // two, for example SourcePath in a change file.
            if (curItem.IsTopNode)
            {
                if (e.Column.FieldName != GlyhqdProjectTable.PropertyName.Name && e.Column.FieldName != GlyhqdProjectTable.PropertyName.SourcePath)
                    e.Cancel = true;
            }
            var fieldName = e.Column.FieldName;
            // Price is editable only on a non-top bill item with no child bill items and no
            // analysis rows, because ResetParentPrice writes the price of items with children and
            // ResetQdPrice writes it for items with analysis rows; the early return also exempts
            // Price from the change-file lock below.
            if (fieldName == GlyhqdProjectTable.PropertyName.Price)
            {
                if (curItem.IsTopNode || HasChildren(curItem) || HasQdDjfx(curItem))
                {
                    e.Cancel = true;
                }
                return;
            }
            // Name stays editable for every row in both file types.
            if (fieldName == GlyhqdProjectTable.PropertyName.Name)
            {
                return;
            }
            // In a change file every remaining column is locked, so only Name and an eligible
            // Price can be edited there. Example: a top node's SourcePath passes the top-node
            // check above but is cancelled here.
            if (eQdFileInfo.FileType == QdChangeFileType)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Bill cell edits recompute Price or Total and push sums to ancestors, or reset source
        /// paths, depending on the edited field.
        /// </summary>
        private void TvQd_CellValueChanged(object sender, TreeListCellValueChangedEventArgs e)
        {
            var item = e.Row as GlyhqdProjectTable;
            if (item != null)
            {
                UpdateQdWhenCellValueChanged(item, e.Column.FieldName);
            }
        }

        /// <summary>
        /// Analysis cell edits rebuild the row's ExtensivePrice and the owning bill item's price
        /// when one of the listed fields changes.
        /// </summary>
        private void tvQdDjfx_CellValueChanged(object sender, TreeListCellValueChangedEventArgs e)
        {
            var curItem = e.Row as GlyhqdProjectTable;
            if (curItem != null)
            {
                var currvName = e.Column.FieldName;
                UpdateDjfxWhenCellValueChanged(curItem, currvName);
            }
        }

        /// <summary>
        /// Labor detail edits recompute Money and then the owning analysis row and bill item.
        /// </summary>
        private void tvQdDjfxRg_CellValueChanged(object sender, TreeListCellValueChangedEventArgs e)
        {
            var curItem = e.Row as GlyhqdProjectTable;
            if (curItem != null)
            {
                var currvName = e.Column.FieldName;
                UpdateQddjfxRgWhenCellValueChanged(curItem, currvName);
            }
        }

        /// <summary>
        /// Material detail edits recompute MaterialCost and then the owning analysis row and bill
        /// item.
        /// </summary>
        private void tvQdDjfxcl_CellValueChanged(object sender, TreeListCellValueChangedEventArgs e)
        {
            var curItem = e.Row as GlyhqdProjectTable;
            if (curItem != null)
            {
                var currvName = e.Column.FieldName;
                UpdateQddjfxClWhenCellValueChanged(curItem, currvName);
            }
        }

        #region 按鈕事件
        /// <summary>
        /// 清单项 新增同级按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tlQd_cell_hyperlink_add(object sender, RoutedEventArgs e)
        {
            // The Tag of the clicked Hyperlink carries the Id of its row, which the list helpers
            // use to look the row up.
            var id = (sender as Hyperlink).Tag.ToString();
            ListInsertQd(id);
        }

        /// <summary>
        /// 清单项 新增子项按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tlQd_cell_hyperlink_addChild(object sender, RoutedEventArgs e)
        {
            var id = (sender as Hyperlink).Tag.ToString();
            ListInsertChildQd(id);
        }

        /// <summary>
        /// 清单项 刪除按鈕
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tlQd_cell_hyperlink_delete(object sender, RoutedEventArgs e)
        {
            // Deletion runs only after the user answers Yes; any other answer leaves every list
            // untouched.
            if (MessageBoxX.YesNo("確定要删除该项？", null) != MsgBoxResult.Yes)
            {
                return;
            }
            var id = (sender as Hyperlink).Tag.ToString();
            ListDelQdById(id);
        }

        /// <summary>
        /// 单价分析 新增按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tlDjfx_cell_hyperlink_add(object sender, RoutedEventArgs e)
        {
            var id = (sender as Hyperlink).Tag.ToString();
            ListInsertDjfx(id);
        }

        /// <summary>
        /// 单价分析 刪除按鈕
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tlDjfx_cell_hyperlink_delete(object sender, RoutedEventArgs e)
        {
            // A confirmed deletion also removes the labor and material detail rows whose Fxid
            // points at this analysis row.
            if (MessageBoxX.YesNo("确定要删除该单价分析项？", null) != MsgBoxResult.Yes)
            {
                return;
            }
            var id = (sender as Hyperlink).Tag.ToString();
            ListDelDjfx(id);
        }

        /// <summary>
        /// 人工費明细 新增按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tlQdDjfxRg_cell_hyperlink_add(object sender, RoutedEventArgs e)
        {
            var id = (sender as Hyperlink).Tag.ToString();
            ListInsertDjfxRg(id);
        }

        /// <summary>
        /// 人工費明细 刪除按鈕
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tlQdDjfxRg_cell_hyperlink_delete(object sender, RoutedEventArgs e)
        {
            if (MessageBoxX.YesNo("確定要删除该项？", null) != MsgBoxResult.Yes)
            {
                return;
            }
            var id = (sender as Hyperlink).Tag.ToString();
            ListDelDjfxRg(id);
        }

        /// <summary>
        /// 材料費明细 新增按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tlQdDjfxZc_cell_hyperlink_add(object sender, RoutedEventArgs e)
        {
            var id = (sender as Hyperlink).Tag.ToString();
            ListInsertDjfxCl(id);
        }

        /// <summary>
        /// 材料費明细 刪除按鈕
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tlQdDjfxZc_cell_hyperlink_delete(object sender, RoutedEventArgs e)
        {
            if (MessageBoxX.YesNo("確定要删除该项？", null) != MsgBoxResult.Yes)
            {
                return;
            }
            var id = (sender as Hyperlink).Tag.ToString();
            ListDelDjfxCl(id);
        }

        /// <summary>
        /// 从数据字典中选择清单添加
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_Click(object sender, RoutedEventArgs e)
        {
            // Only ordinary bill files (type 1) may pick from the dictionary; the DataDict dialog
            // hands the chosen items back through QdAddDataDict, which merges them into QdList via
            // AddQdItems.
            if (eQdFileInfo.FileType != QdFileType)
                return;
            var dataDict = new DataDict();
            dataDict.SetQdAddHandler(QdAddDataDict);
            dataDict.ShowDialog();
        }

        void QdAddDataDict(List<GlyhqdProjectTable> Qd)
        {
            AddQdItems(Qd);
        }
        #endregion

        #region 数据删除
        /// <summary>
        /// Finds the row one level up: bill table types 001 to 007 go through Pid, an analysis row
        /// goes to the bill item named by its Qdid, and any other type or a null row yields null,
        /// which ends the upward walk in ResetParentPrice.
        /// </summary>
        private GlyhqdProjectTable GetParentData(GlyhqdProjectTable o)
        {
            if (o != null)
            {
                switch (o.EqdFileType)
                {
                    case GlyhqdFileType.工程量清单表_001:
                    case GlyhqdFileType.工程量清单表_002:
                    case GlyhqdFileType.工程量清单表_003:
                    case GlyhqdFileType.工程量清单表_004:
                    case GlyhqdFileType.工程量清单表_005:
                    case GlyhqdFileType.工程量清单表_006:
                    case GlyhqdFileType.工程量清单表_007:
                        return QdList.FirstOrDefault(x => x.Id == o.Pid);
                    case GlyhqdFileType.工程量清单单价分析表:
                        return QdList.FirstOrDefault(x => x.Id == o.Qdid);//单价分析对应的清单项。
                }
            }
            return null;
        }

        /// <summary>
        /// 获取单价分析或明细所属的单价分析项
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        private GlyhqdProjectTable GetDjfxParent(GlyhqdProjectTable o)
        {
            if (o != null)
            {
                // Analysis rows nest under other analysis rows by Pid, while labor and material
                // detail rows point at their analysis row through Fxid.
                switch (o.EqdFileType)
                {
                    case GlyhqdFileType.工程量清单单价分析表:
                        return Qddjfx.FirstOrDefault(x => x.Id == o.Pid);
                    case GlyhqdFileType.工程量清单单价分析表_人工费明细:
                    case GlyhqdFileType.工程量清单单价分析表_材料_主材费明细:
                        return Qddjfx.FirstOrDefault(x => x.Id == o.Fxid);
                }
            }
            return null;
        }

        /// <summary>
        /// 清单项是否已有单价分析
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        private bool HasQdDjfx(GlyhqdProjectTable o)
        {
            if (o != null)
            {
                return Qddjfx.Exists(x => x.Qdid == o.Id);
            }
            return false;
        }

        /// <summary>
        /// 根據所選項查找是否存在子项。
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        private bool HasChildren(GlyhqdProjectTable o)
        {
            // Searches the list that matches the row's type for any row whose Pid is this Id; each
            // type looks only in its own list, and unknown types or null report no children.
            if (o != null)
            {
                switch (o.EqdFileType)
                {
                    case GlyhqdFileType.工程量清单表_001:
                    case GlyhqdFileType.工程量清单表_002:
                    case GlyhqdFileType.工程量清单表_003:
                    case GlyhqdFileType.工程量清单表_004:
                    case GlyhqdFileType.工程量清单表_005:
                    case GlyhqdFileType.工程量清单表_006:
                    case GlyhqdFileType.工程量清单表_007:
                        return QdList.Exists(x => x.Pid == o.Id);
                    case GlyhqdFileType.工程量清单单价分析表:
                        return Qddjfx.Exists(x => x.Pid == o.Id);
                    case GlyhqdFileType.工程量清单单价分析表_人工费明细:
                        return Qddjfxrg.Exists(x => x.Pid == o.Id);
                    case GlyhqdFileType.工程量清单单价分析表_材料_主材费明细:
                        return Qddjfxcl.Exists(x => x.Pid == o.Id);
                    default:
                        break;
                }
            }
            return false;
        }

        /// <summary>
        /// True when any labor detail row in the full list has Fxid equal to this analysis row's
        /// Id; o must not be null.
        /// </summary>
        private bool HasDjfxRg(GlyhqdProjectTable o)
        {
            return Qddjfxrg.Exists(x => x.Fxid == o.Id);
        }

        /// <summary>
        /// Same test against the full material detail list.
        /// </summary>
        private bool HasDjfxCl(GlyhqdProjectTable o)
        {
            return Qddjfxcl.Exists(x => x.Fxid == o.Id);
        }

        /// <summary>
        /// Collects the row with this Id and all its descendants by Pid in pre-order, parent before
        /// children; an Id missing from the list gives an empty result. Example: A with children B
        /// and C, and B with child D, gives [A, B, D, C].
        /// </summary>
        private List<GlyhqdProjectTable> GetSelfAndChildren(string id, List<GlyhqdProjectTable> list)
        {
            List<GlyhqdProjectTable> result = new List<GlyhqdProjectTable>();
            var item = list.FirstOrDefault(x => x.Id == id);
            AddSelfAndChildren(item, list, result);
            return result;
        }

        private void AddSelfAndChildren(GlyhqdProjectTable o, List<GlyhqdProjectTable> list, List<GlyhqdProjectTable> result)
        {
            if (o != null)
            {
                result.Add(o);
                // ToList snapshots the children before recursing; the walk expects Pid links to
                // form a tree.
                foreach (var item in list.Where(x => x.Pid == o.Id).ToList())
                {
                    AddSelfAndChildren(item, list, result);
                }
            }
        }

        /// <summary>
        /// Removes every labor detail row owned by one analysis row; the matches are copied with
        /// ToList first because DelQdDjfxRgItem removes from Qddjfxrg during the loop.
        /// </summary>
        private void ListDelQdDjfxRgByFxId(string fxid)
        {
            var items = Qddjfxrg.Where(x => x.Fxid == fxid).ToList();
            foreach (var item in items)
            {
                DelQdDjfxRgItem(item);
            }
        }

        private void ListDelQdDjfxRgById(string id)
        {
            var item = Qddjfxrg.FirstOrDefault(x => x.Id == id);
            DelQdDjfxRgItem(item);
        }

        /// <summary>
        /// Removes the row from the full list and, when a labor list is displayed, from that list
        /// too; the null-conditional matters because ShowDjfxRg sets QddjfxrgList to null when no
        /// analysis row is focused. Null items are ignored.
        /// </summary>
        private void DelQdDjfxRgItem(GlyhqdProjectTable item)
        {
            if (item != null)
            {
                Qddjfxrg.Remove(item);
                QddjfxrgList?.Remove(item);
            }
        }

        /// <summary>
        /// Material counterpart of ListDelQdDjfxRgByFxId, with the same snapshot before removal.
        /// </summary>
        private void ListDelQdDjfxZcByFxId(string fxid)
        {
            var items = Qddjfxcl.Where(x => x.Fxid == fxid).ToList();
            foreach (var item in items)
            {
                DelQdDjfxZcItem(item);
            }
        }

        private void ListDelQdDjfxZcById(string id)
        {
            var item = Qddjfxcl.FirstOrDefault(x => x.Id == id);
            DelQdDjfxZcItem(item);
        }

        /// <summary>
        /// Material counterpart of DelQdDjfxRgItem; QddjfxclList can likewise be null here.
        /// </summary>
        private void DelQdDjfxZcItem(GlyhqdProjectTable item)
        {
            if (item != null)
            {
                Qddjfxcl.Remove(item);
                QddjfxclList?.Remove(item);
            }
        }

        /// <summary>
        /// Deletes every analysis row of one bill item, cascading to their details; ToList avoids
        /// modifying Qddjfx while it is being enumerated.
        /// </summary>
        private void ListDelQdDjfxByQdid(string qdid)
        {
            foreach (var item in Qddjfx.Where(x => x.Qdid == qdid).ToList())
            {
                DelQdDjfxItem(item);
            }
        }

        /// <summary>
        /// Drops the ZgjList entries attached to a deleted bill item; ToArray copies the matches so
        /// the list can be modified inside the loop.
        /// </summary>
        private void ListDelZgjByQdid(string qdid)
        {
            foreach (var item in eQdFileInfo.ZgjList.Where(x => x.Qdid == qdid).ToArray())
            {
                eQdFileInfo.ZgjList.Remove(item);
            }
        }

        private void ListDelQdDjfxById(string id)
        {
            var item = Qddjfx.FirstOrDefault(x => x.Id == id);
            DelQdDjfxItem(item);
        }

        /// <summary>
        /// 单价分析项刪除，同时删除其人工费、材料费明细
        /// </summary>
        /// <param name="o"></param>
        private void DelQdDjfxItem(GlyhqdProjectTable o)
        {
            Qddjfx.Remove(o);
            QddjfxList.Remove(o);
            // Details are matched by Fxid in the full detail lists, so detail rows of analysis
            // items that are not currently displayed are removed as well.
            ListDelQdDjfxRgByFxId(o.Id);
            ListDelQdDjfxZcByFxId(o.Id);
        }

        /// <summary>
        /// 删除清单项及其全部子项
        /// </summary>
        /// <param name="id"></param>
        private void DelChildItem(string id)
        {
            // Walks the pre-order collection backwards, so descendants are removed before the item
            // that owns them; each removal also drops that item's analysis rows and ZgjList
            // entries.
            var qd = GetSelfAndChildren(id, QdList);
            for (int i = qd.Count - 1; i >= 0; i--)
            {
                DeleteItem(qd[i]);
            }
        }

        /// <summary>
        /// 清单项刪除
        /// </summary>
        /// <param name="o"></param>
        private void DeleteItem(GlyhqdProjectTable o)
        {
            // Removes a single bill item together with its analysis rows (and their details) and
            // ZgjList entries; child bill items are handled by the caller DelChildItem.
            QdList.Remove(o);
            ListDelQdDjfxByQdid(o.Id);
            ListDelZgjByQdid(o.Id);
        }
        #endregion

        /// <summary>
        /// 基础清单数据
        /// </summary>
        private List<GlyhqdProjectTable> AllQdList
        {
            // Loads the base list from BillTools.GetBaseQdList on first use, and again whenever
            // the cached list is null or empty; otherwise the cached list is reused.
            get
            {
                if (allQdList == null || allQdList.Count == 0)
                {
                    allQdList = BillTools.GetBaseQdList();
                }
                return allQdList;
            }
        }

        /// <summary>
        /// 将选择的清单添加到QdList对象中。
        /// </summary>
        /// <param name="qds"></param>
        public void AddQdItems(List<GlyhqdProjectTable> qds)
        {
            // Remembers the last row before inserting, so focus moves to the new last row only
            // when inserting changed it; if the last row is the same object, focus stays where it
            // was.
            var lastItem = QdList.LastOrDefault();
            foreach (var item in qds)
            {
                InsertNewItem(item);
            }
            QdGrid.RefreshData();

            var curLastItem = QdList.LastOrDefault();
            // The new last row is located by its Id key and made the focused node of the bill
            // tree.
            if (curLastItem != null && curLastItem != lastItem)
            {
                QdTreeView.FocusedNode = QdTreeView.GetNodeByKeyValue(curLastItem.Id);
            }
        }

        private void InsertNewItem(GlyhqdProjectTable item)
        {
            // Merges one dictionary item into QdList together with its dictionary ancestors,
            // walking the chain from root to item and reusing any level already present. A top
            // node is matched by EqdFileType, lower levels by SourcePath under the current parent,
            // and each missing level is added as a Copy with Pid set to the parent found or
            // created just before it.
            var linkList = GetParentLinkedList(item);
            var type = item.EqdFileType;
            var existTopParent = QdList.FirstOrDefault(x => x.IsTopNode && x.EqdFileType == type);

            var parent = existTopParent;
            for (int i = 0; i < linkList.Count; i++)
            {
                var p = linkList[i];
                if (p.IsTopNode)
                {
                    // An existing top node of this type is kept and the dictionary top node is
                    // skipped; parent must be set by this step, or by a pre-existing top node,
                    // before the first non-top level reads parent.Id.
                    if (existTopParent == null)
                    {
                        var newItem = p.Copy();
                        QdList.Add(newItem);
                        existTopParent = newItem;
                        parent = newItem;
                    }
                }
                else
                {
                    // A sibling with the same SourcePath under the current parent counts as the
                    // same level, so repeated imports of one item do not create duplicates.
                    var findItem = QdList.FirstOrDefault(x => x.Pid == parent.Id && x.SourcePath == p.SourcePath);
                    if (findItem != null)
                    {
                        parent = findItem;
                        continue;
                    }
                    var newItem = p.Copy();
                    newItem.Pid = parent.Id;
                    // Places the copy among its siblings by SubId when possible; -1 means append
                    // at the end of QdList.
                    var xsx = GetChildMaxSubidIndex(parent, newItem);
                    if (xsx < 0)
                    {
                        QdList.Add(newItem);
                    }
                    else
                    {
                        QdList.Insert(xsx, newItem);
                    }
                    parent = newItem;
                }
            }
        }

        /// <summary>
        /// Finds the first row in QdList that is a child of parent with a SubId comparing
        /// (culture-sensitive string.Compare) greater than or equal to the new item's SubId, and
        /// returns the index just before it; no such child, or one at index 0, gives -1.
        /// </summary>
        private int GetChildMaxSubidIndex(GlyhqdProjectTable parent, GlyhqdProjectTable newItem)
        {
            var parentSub = QdList.FindIndex(x => x.Pid == parent.Id && string.Compare(x.SubId, newItem.SubId) >= 0);
            if (parentSub > 0 && parentSub < QdList.Count)
            {
                return parentSub - 1;
            }
            return -1;
        }

        /// <summary>
        /// 根據子項在基础清单中查找父项
        /// </summary>
        /// <param name="qd"></param>
        /// <returns></returns>
        public GlyhqdProjectTable GetParentInDict(GlyhqdProjectTable qd)
        {
            // Parents are looked up by Id in the base dictionary list, not in QdList; an item with
            // a null or empty Pid is treated as a root.
            if (qd != null && !string.IsNullOrEmpty(qd.Pid))
            {
                return AllQdList.FirstOrDefault(x => x.Id == qd.Pid);
            }
            return null;
        }

        public List<GlyhqdProjectTable> GetParentLinkedList(GlyhqdProjectTable qd)
        {
            var list = new List<GlyhqdProjectTable>();
            list.Insert(0, qd);
            var q = GetParentInDict(qd);
            while (q != null)
            {
                list.Insert(0, q);
                q = GetParentInDict(q);
            }
            return list;
        }

        #region 单元格内容格式化处理
        /// <summary>
        /// 单元格内容格式设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TvQd_CustomCellAppearance(object sender, CustomCellAppearanceEventArgs e)
        {
            // Gives every column except the name column a fixed foreground brush when the bill
            // item has at least one ZgjList entry; other cells keep the default because Handled
            // stays false.
            if (e.Property == TextBlock.ForegroundProperty && e.Column != null && e.Column.Name != "TrvQd_Column_Name")
            {
                var nodeInfo = QdTreeView.GetNodeByRowHandle(e.RowHandle)?.Content as GlyhqdProjectTable;
                if (nodeInfo != null && eQdFileInfo.ZgjList.Any(x => x.Qdid == nodeInfo.Id))
                {
                    e.Result = new SolidColorBrush(Color.FromRgb(255, 102, 0));
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// 行背景样式修改
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TreeListView_CustomRowAppearance(object sender, CustomRowAppearanceEventArgs e)
        {
            // Only top nodes get the fixed background brush; all other rows keep the grid's
            // default background.
            if (e.Property == TextBlock.BackgroundProperty)
            {
                var nodeInfo = QdTreeView.GetNodeByRowHandle(e.RowHandle)?.Content as GlyhqdProjectTable;
                if (nodeInfo != null && nodeInfo.IsTopNode)
                {
                    e.Result = new SolidColorBrush(Color.FromRgb(255, 255, 204));
                    e.Handled = true;
                }
            }
        }
        #endregion

        #region 快捷菜单
        /// <summary>
        /// 快捷菜单初始化
        /// </summary>
        /// <param name="fileType"></param>
        public void ContextMenuInit(int fileType)
        {
            // Builds the bill grid's context menu afresh on each call, replacing any earlier menu:
            // the first item runs Qd_ExportExcel, the second runs Qd_Import and is visible only
            // when fileType is 1, and the third runs Qd_ExprotQdfx.
            ContextMenu contextMenu = new ContextMenu();

            MenuItem mFiBuLoad = new MenuItem();
            mFiBuLoad.Header = "刷新数据";
            mFiBuLoad.Click += Qd_ExportExcel;

            MenuItem mFiBLI = new MenuItem();
            mFiBLI.Header = "新增工程量清单";
            mFiBLI.Click += Qd_Import;
            mFiBLI.Visibility = fileType == QdFileType ? Visibility.Visible : Visibility.Collapsed;

            MenuItem mFiBQXXZ = new MenuItem();
            mFiBQXXZ.Header = "新增清单价格分析";
            mFiBQXXZ.Click += Qd_ExprotQdfx;

            contextMenu.Items.Add(mFiBuLoad);
            contextMenu.Items.Add(mFiBLI);
            contextMenu.Items.Add(mFiBQXXZ);
            QdGrid.ContextMenu = contextMenu;
        }
        #endregion

        #region 导入导出
        /// <summary>
        /// 导出工程量清单表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Qd_ExportExcel(object sender, RoutedEventArgs e)
        {
            ExcelHelper.ExportExcel(QdTreeView, null);
        }

        /// <summary>
        /// 工程量清单导入
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Qd_Import(object sender, RoutedEventArgs e)
        {
            // Replaces the whole bill list from a spreadsheet after confirmation. The chosen file
            // is first copied into a temp folder under the application base directory, overwriting
            // any file with the same name, and is read from that copy.
            if (MessageBoxX.YesNo("導入覆蓋模式将会替换当前清单，确定要覆盖导入吗？", null) != MsgBoxResult.Yes)
            {
                return;
            }
            System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog();
            dialog.Filter = "工料机管理文件 (*.excel)|*.excel";
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string tempDir = AppDomain.CurrentDomain.BaseDirectory + @"temp\";
                string fileDir = tempDir + @"\" + dialog.SafeFileName;
                if (!Directory.Exists(tempDir))
                {
                    Directory.CreateDirectory(tempDir);
                }
                File.Copy(dialog.FileName, fileDir, true);

                ReaderHelper helper = new ReaderHelper(fileDir);
                DataTable data = helper.ExcelToDataTable("Sheet1", 0);
                // Sheet1 is read into a DataTable; a null table or an empty first header means
                // there is nothing to import.
                if (data == null || data.Columns[0].ColumnName == "")
                {
                    MessageBoxX.Warning("导入的工料机文件没有数据，操作失败。", null);
                    return;
                }
                List<GlyhqdProjectTable> qds;
                // The first column's header picks the converter: an exact match of the
                // instruction-row header selects OwnDataConvert, a header containing Sheet1
                // selects LiandDataConvert, and anything else is refused as the wrong format.
                if (data.Columns[0].ColumnName == "提示：此行为说明行，请勿删除")
                {
                    qds = ExcelHelper.OwnDataConvert(data);
                }
                else if (data.Columns[0].ColumnName.Contains("Sheet1"))
                {
                    qds = ExcelHelper.LiandDataConvert(data);
                }
                else
                {
                    MessageBoxX.Warning("导入的清单文件格式错误，请使用正确的工料机文件。", null);
                    return;
                }
                if (qds.Count > 0)
                {
                    eQdFileInfo.IsNeedSave = true;
                    // QdList is cleared and refilled in place rather than reassigned, so
                    // eQdFileInfo.QdList, which is the same list object, receives the imported
                    // rows; InitDataSource then rebinds and refocuses the grid. Analysis, detail
                    // and ZgjList data are not touched here.
                    QdList.Clear();
                    QdList.AddRange(qds);
                    InitDataSource();

                    MessageBoxX.Info("导入成功！", null);
                }
                else
                {
                    MessageBoxX.Warning("导入数据为空，导入失败", null);
                }

                // The temp copy is deleted after both the success path and the empty-result path;
                // a failed delete is logged by DeleteYlxxData and not raised.
                DeleteYlxxData(fileDir);//完成后将excel文件删除。
            }
        }

        /// <summary>
        /// 导出工程量清单价格分析表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Qdfx_ExportExcel(object sender, RoutedEventArgs e)
        {
            ExcelHelper.ExportExcel(AnalysisTreeView, null);
        }

        /// <summary>
        /// 导入工程量清单价格分析文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Qd_ExprotQdfx(object sender, RoutedEventArgs e)
        {
            // Imports unit price analysis data for the whole bill, replacing all current analysis,
            // labor and material rows, then recomputes prices upward; the same temp-copy steps as
            // Qd_Import are used.
            if (MessageBoxX.YesNo("清單价格分析将会导入到当前选中的清单下，确定要覆盖导入吗？", null) != MsgBoxResult.Yes)
            {
                return;
            }
            System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog();
            dialog.Filter = "工料机管理文件 (*.excel)|*.excel";
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                List<GlyhqdProjectTable> qds = new List<GlyhqdProjectTable>();
                string tempDir = AppDomain.CurrentDomain.BaseDirectory + @"temp\";
                string fileDir = tempDir + @"\" + dialog.SafeFileName;
                if (!Directory.Exists(tempDir))
                {
                    Directory.CreateDirectory(tempDir);
                }
                File.Copy(dialog.FileName, fileDir, true);

                ReaderHelper helper = new ReaderHelper(fileDir);
                DataTable data = helper.ExcelToDataTable("Sheet1", 0);
                if (data == null || data.Columns[0].ColumnName == "")
                {
                    MessageBoxX.Warning("导入的工料机文件没有数据，操作失败。", null);
                    return;
                }
                if (data.Columns[0].ColumnName.Contains("Sheet1"))
                {
                    qds = ExcelHelper.LiandDataConvert_Qdfx(data);
                }
                else
                {
                    MessageBoxX.Warning("导入的清单文件格式错误，请使用正确的工料机文件。", null);
                    return;
                }
                if (qds.Count > 0)
                {
                    // BillTools.ResetQdfxRelationship links the imported rows to existing bill
                    // items in QdList, and its result replaces qds.
                    qds = BillTools.ResetQdfxRelationship(qds, QdList);
                    // Imported rows of bill type 001 carry a price in ExtensivePrice, which is
                    // copied onto the bill item they name by Qdid, with Total = Det2(Price ×
                    // Number) and ancestors updated; bill items that also receive analysis rows
                    // get their Price recomputed by ResetQdPrice further down.
                    foreach (var item in qds.Where(x => x.EqdFileType == GlyhqdFileType.工程量清单表_001))
                    {
                        var djfxItem = QdList.FirstOrDefault(x => x.Id == item.Qdid);
                        if (djfxItem != null)
                        {
                            djfxItem.Price = item.ExtensivePrice;
                            djfxItem.Total = CalcHlp.Det2(djfxItem.Price.GetValueOrDefault() * djfxItem.Number.GetValueOrDefault());
                            ResetParentPrice(djfxItem);
                        }
                    }
                    // The three full lists are cleared and refilled in place, so eQdFileInfo's
                    // lists, which are the same objects, see the imported data.
                    Qddjfx.Clear();
                    Qddjfx.AddRange(qds.Where(x => x.EqdFileType == GlyhqdFileType.工程量清单单价分析表));
                    Qddjfxrg.Clear();
                    Qddjfxrg.AddRange(qds.Where(x => x.EqdFileType == GlyhqdFileType.工程量清单单价分析表_人工费明细));
                    Qddjfxcl.Clear();
                    Qddjfxcl.AddRange(qds.Where(x => x.EqdFileType == GlyhqdFileType.工程量清单单价分析表_材料_主材费明细));
                    // Each analysis row's ExtensivePrice is rebuilt from its cost parts before its
                    // bill item's price is summed; a bill item with several analysis rows is
                    // recomputed once per row, and the last pass sees all of them.
                    foreach (var djfx in Qddjfx)
                    {
                        ReSetQddjfx(djfx);
                        ResetQdPrice(djfx.Qdid);
                    }
                    // Reassigning CurQd from the grid's current item rebuilds the analysis and
                    // detail grids from the newly filled lists.
                    CurQd = QdGrid.CurrentItem as GlyhqdProjectTable;

                    MessageBoxX.Info("导入成功！", null);
                }
                else
                {
                    MessageBoxX.Warning("导入数据为空，导入失败", null);
                }

                DeleteYlxxData(fileDir);//完成后将excel文件删除。
            }
        }
        #endregion

        #region 单元格校验
        /// <summary>
        /// 单价校验：最多两位小数，清单变更文件中有暂估价的清单单价需和原始清单价一致
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void QdDjfx_Price_Validate(object sender, ValidationEventArgs e)
        {
            // An unparsable value leaves num at 0, which passes the decimal-place check; values
            // with more than two decimals, as reported by BillTools.GetNumberOfDecimalPlaces, are
            // rejected before any other check.
            if (e.Value != null)
            {
                decimal num;
                decimal.TryParse(e.Value.ToString(), out num);
                if (BillTools.GetNumberOfDecimalPlaces(num) > 2)
                {
                    e.IsValid = false;
                    e.ErrorContent = "单价费率只能保留两位小数";
                    return;
                }
                var textEdit = sender as TextEdit;
                if (textEdit != null)
                {
                    var qdInfo = textEdit.Tag as GlyhqdProjectTable;
                    // Only in change files: when the editor's Tag is a bill item that has a
                    // ZbZgjPrice and at least one ZgjList entry, the entered price must equal
                    // ZbZgjPrice exactly. Example: with ZbZgjPrice 120.50, the value 120.5 is
                    // accepted and 121 is rejected.
                    if (qdInfo != null && eQdFileInfo.FileType == QdChangeFileType)
                    {
                        if (qdInfo.ZbZgjPrice.HasValue && eQdFileInfo.ZgjList.Any(x => x.Qdid == qdInfo.Id))
                        {
                            if (num != qdInfo.ZbZgjPrice)
                            {
                                e.IsValid = false;
                                e.ErrorContent = "修改后的合同价需和原始清单价保持一致，不能修改，原始清单价为：" + qdInfo.ZbZgjPrice;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each value change attaches QdDjfx_Price_Validate to the Validate event of the TextEdit
        /// that raised it.
        /// </summary>
        private void QdDjfx_Cell_Edit_Valid(object sender, EditValueChangedEventArgs e)
        {
            (sender as TextEdit).Validate += QdDjfx_Price_Validate;
        }

        /// <summary>
        /// Deletion errors are caught and only the stack trace is logged, so a locked temp file
        /// does not interrupt the import that called this.
        /// </summary>
        private void DeleteYlxxData(string path)
        {
            try
            {
                File.Delete(path);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("删除文件失败，失败原因：" + ex.StackTrace);
            }
        }

        /// <summary>
        /// 数值校验：小数位数不能大于两位
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tlQd_Validate_num(object sender, ValidationEventArgs e)
        {
            // Null values pass, and an unparsable value becomes 0 and passes; otherwise more than
            // two decimal places is rejected.
            if (e.Value != null)
            {
                decimal num;
                decimal.TryParse(e.Value.ToString(), out num);
                if (BillTools.GetNumberOfDecimalPlaces(num) > 2)
                {
                    e.IsValid = false;
                    e.ErrorContent = "小数位数不能大于两位。";
                    return;
                }
            }
        }

        /// <summary>
        /// 非顶级节点内容不能为空
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tlQd_Validate_guige(object sender, ValidationEventArgs e)
        {
            // Editors whose Tag is a non-top bill item must hold a non-blank value, with
            // whitespace-only counting as blank; top nodes and editors without a bill item Tag
            // accept anything.
            TextEdit textEdit = sender as TextEdit;
            if (textEdit != null)
            {
                var tag = textEdit.Tag as GlyhqdProjectTable;
                if (tag != null && !tag.IsTopNode)
                {
                    if (e.Value == null || string.IsNullOrEmpty(e.Value.ToString().Trim()))
                    {
                        e.IsValid = false;
                        e.ErrorContent = "规格内容不能为空。";
                        return;
                    }
                }
            }
        }
        #endregion

        #region 当前选中项
        /// <summary>
        /// 当前选中的清单项
        /// </summary>
        public GlyhqdProjectTable CurQd
        {
            get { return _curQd; }
            // Setting CurQd first rebuilds the analysis grid, which in turn drives PageCurItem and
            // the labor and material grids, then reloads ProvisionalPage for the item; assigning
            // the same item again redoes all of this.
            set
            {
                _curQd = value;
                ShowQdDjfx(_curQd);
                ShowZgj(_curQd);
            }
        }

        /// <summary>
        /// Setting it reloads the labor and material detail grids, filtered by Fxid against the new
        /// analysis row.
        /// </summary>
        private GlyhqdProjectTable PageCurItem
        {
            get { return pageCurItem; }
            set
            {
                pageCurItem = value;
                ShowDjfxRg(pageCurItem);
                ShowDjfxCl(pageCurItem);
            }
        }

        private GlyhqdProjectTable PageCurDjfxrgList
        {
            get { return pageCurDjfxrgList; }
            set { pageCurDjfxrgList = value; }
        }

        private GlyhqdProjectTable PageCurDjfxclList
        {
            get { return pageCurDjfxclList; }
            set { pageCurDjfxclList = value; }
        }

        /// <summary>
        /// 显示清单项对应的单价分析
        /// </summary>
        /// <param name="qd"></param>
        private void ShowQdDjfx(GlyhqdProjectTable qd)
        {
            // QddjfxList is a new filtered list on every call, so rows added later must go into it
            // and into Qddjfx, as ListInsertDjfx does.
            if (qd != null)
            {
                QddjfxList = Qddjfx.Where(x => x.Qdid == qd.Id).ToList();
                AnalysisGrid.ItemsSource = QddjfxList;
                AnalysisGrid.RefreshData();
                AnalysisTreeView.ExpandAllNodes();
                // With rows present the first one is focused, and PageCurItem is left to
                // TvQdDjfx_FocusedRowChanged; with none, PageCurItem is cleared directly, which
                // empties the detail grids.
                if (QddjfxList.Count > 0)
                {
                    AnalysisTreeView.MoveFirstRow();
                    return;
                }
                PageCurItem = null;
                return;
            }
            // A null bill item only clears PageCurItem; the analysis grid keeps its current
            // ItemsSource.
            PageCurItem = null;
        }

        private void ShowZgj(GlyhqdProjectTable o)
        {
            // A null item leaves ProvisionalPage showing the data it had before.
            if (o != null)
            {
                ProvisionalPage.SetDataSource(eQdFileInfo, o);
            }
        }

        /// <summary>
        /// 显示单价分析对应的人工费明细
        /// </summary>
        /// <param name="o"></param>
        private void ShowDjfxRg(GlyhqdProjectTable o)
        {
            // Same pattern as ShowQdDjfx, filtering the full labor list by Fxid into a new
            // displayed list.
            if (o != null)
            {
                QddjfxrgList = Qddjfxrg.Where(x => x.Fxid == o.Id).ToList();
                LaborGrid.ItemsSource = QddjfxrgList;
                LaborGrid.RefreshData();
                LaborTreeView.ExpandAllNodes();
                if (QddjfxrgList.Count > 0)
                {
                    LaborTreeView.MoveFirstRow();
                    return;
                }
                PageCurDjfxrgList = null;
                return;
            }
            // With no analysis row the displayed labor list becomes null, which is why the delete
            // helpers use ?. on it and the insert helpers check IsExistCurDjfx first.
            QddjfxrgList = null;
            LaborGrid.ItemsSource = QddjfxrgList;
            LaborGrid.RefreshData();
            PageCurDjfxrgList = null;
        }

        /// <summary>
        /// 显示单价分析对应的材料费明细
        /// </summary>
        /// <param name="o"></param>
        private void ShowDjfxCl(GlyhqdProjectTable o)
        {
            // Material counterpart of ShowDjfxRg, including the null displayed list when no
            // analysis row is given.
            if (o != null)
            {
                QddjfxclList = Qddjfxcl.Where(x => x.Fxid == o.Id).ToList();
                MaterialGrid.ItemsSource = QddjfxclList;
                MaterialGrid.RefreshData();
                MaterialTreeView.ExpandAllNodes();
                if (QddjfxclList.Count > 0)
                {
                    MaterialTreeView.MoveFirstRow();
                    return;
                }
                PageCurDjfxclList = null;
                return;
            }
            QddjfxclList = null;
            MaterialGrid.ItemsSource = QddjfxclList;
            MaterialGrid.RefreshData();
            PageCurDjfxclList = null;
        }

        /// <summary>
        /// Rebinds the bill grid to QdList and focuses its first row; an empty list sets CurQd to
        /// null directly instead.
        /// </summary>
        private void InitDataSource()
        {
            QdGrid.ItemsSource = QdList;
            QdGrid.RefreshData();
            QdTreeView.ExpandAllNodes();
            if (QdList.Count > 0)
            {
                QdTreeView.MoveFirstRow();
            }
            else
            {
                CurQd = null;
            }
        }
        #endregion

        #region 清单项增删
        /// <summary>
        /// 清单项新增同级
        /// </summary>
        /// <param name="currentId"></param>
        private void ListInsertQd(string currentId)
        {
            // Adds an empty sibling of the row with this Id, with the same Pid and EqdFileType and
            // a fresh Guid Id; that row must exist, since its EqdFileType is read. ListGetNewIndex
            // returns -1, so the new row is appended to QdList.
            var curIndex = ListGetNewIndex(currentId, QdList);
            var node = QdList.FirstOrDefault(x => x.Id == currentId);
            GlyhqdProjectTable qd = new GlyhqdProjectTable
            {
                Id = Guid.NewGuid().ToString(),
                Pid = node?.Pid,
                EqdFileType = node.EqdFileType
            };
            if (curIndex == -1)
            {
                QdList.Add(qd);
            }
            else
            {
                QdList.Insert(curIndex, qd);
            }
            QdGrid.RefreshData();
            // The parent node is expanded and the new row focused, so it is visible for editing;
            // IsNeedSave marks the file as changed.
            if (node != null && !string.IsNullOrEmpty(node.Pid))
            {
                var neighbor = QdTreeView.GetNodeByKeyValue(node.Pid);
                if (neighbor != null)
                {
                    neighbor.ExpandAll();
                }
            }
            QdTreeView.FocusedNode = QdTreeView.GetNodeByKeyValue(qd.Id);
            eQdFileInfo.IsNeedSave = true;
        }

        /// <summary>
        /// 校验清单项是否可以新增子项
        /// </summary>
        /// <param name="currentId"></param>
        /// <param name="currentMessage"></param>
        /// <returns></returns>
        private bool CheckCanAddChild(string currentId, ref string currentMessage)
        {
            // Children are refused for a bill item that already has analysis rows, since that
            // item's Price is written by ResetQdPrice from its analysis, while an item with
            // children gets it from ResetParentPrice. The reason is returned through the ref
            // parameter for the caller to show.
            var qd = QdList.FirstOrDefault(x => x.Id == currentId);
            if (qd == null)
            {
                currentMessage = "当前清单项为空，请先选中需要操作的清單项。";
                return false;
            }
            if (HasQdDjfx(qd))
            {
                currentMessage = "清单项已经在清单单价分析表中添加过，不能再次添加，请添加子项。";
                return false;
            }
            return true;
        }

        /// <summary>
        /// 清单项新增子项
        /// </summary>
        /// <param name="currentId"></param>
        private void ListInsertChildQd(string currentId)
        {
            var message = "";
            if (!CheckCanAddChild(currentId, ref message))
            {
                MessageBoxX.Warning(message, null);
                return;
            }
            // The new child takes its parent's EqdFileType and Pid = currentId, is appended to
            // QdList, and then the parent node is expanded and the child focused.
            var curIndex = ListGetNewIndex(currentId, QdList);
            var node = QdList.FirstOrDefault(x => x.Id == currentId);
            GlyhqdProjectTable qd = new GlyhqdProjectTable
            {
                Id = Guid.NewGuid().ToString(),
                Pid = currentId,
                EqdFileType = node.EqdFileType
            };
            if (curIndex == -1)
            {
                QdList.Add(qd);
            }
            else
            {
                QdList.Insert(curIndex, qd);
            }
            QdGrid.RefreshData();
            var neighbor = QdTreeView.GetNodeByKeyValue(currentId);
            if (neighbor != null)
            {
                neighbor.ExpandAll();
            }
            QdTreeView.FocusedNode = QdTreeView.GetNodeByKeyValue(qd.Id);
            eQdFileInfo.IsNeedSave = true;
        }

        /// <summary>
        /// 刪除清单项及其子项
        /// </summary>
        /// <param name="currentId"></param>
        private void ListDelQdById(string currentId)
        {
            var node = QdList.FirstOrDefault(x => x.Id == currentId);
            if (node != null)
            {
                DelChildItem(currentId);
                // ReSetParentData still works after removal because it reads node.Pid and sums
                // only the siblings left in QdList. Example: siblings with totals 40 and 60,
                // delete the 60 one, and the parent Total becomes 40, or Det2(Det2(40 / Number) ×
                // Number) when Number is nonzero.
                ReSetParentData(node);
                QdGrid.RefreshData();
                // All four grids are refreshed because the deletion can also remove analysis and
                // detail rows shown there; ProvisionalPage is reloaded with the deleted node.
                AnalysisGrid.RefreshData();
                LaborGrid.RefreshData();
                MaterialGrid.RefreshData();
                ProvisionalPage.SetDataSource(eQdFileInfo, node);

                eQdFileInfo.IsNeedSave = true;//做出删除操作后 需要保存操作才能生效
            }
        }

        /// <summary>
        /// 新增项插入的位置，-1表示添加到末尾
        /// </summary>
        /// <param name="id"></param>
        /// <param name="list"></param>
        /// <returns></returns>
        private int ListGetNewIndex(string id, List<GlyhqdProjectTable> list)
        {
            // Always returns -1, so every insert helper takes its Add branch and new rows go to
            // the end of their lists.
            return -1;
        }

        private void ReSetParentData(GlyhqdProjectTable item)
        {
            // Only recomputes ancestor prices; the item's own Price and Total are left as they
            // are.
            ResetParentPrice(item);
        }
        #endregion

        #region 校验数据
        private bool IsExistCurQd()
        {
            // Checks both that a bill item is focused and that it is still in QdList, so a row
            // deleted after being focused does not count.
            return CurQd != null && QdList.Exists(x => x.Id == CurQd.Id);
        }

        private bool IsExistCurDjfx()
        {
            // Same check for the focused analysis row against the full Qddjfx list.
            return PageCurItem != null && Qddjfx.Exists(x => x.Id == PageCurItem.Id);
        }

        private bool CheckCanAddDjfx(ref string message)
        {
            // Analysis rows may be added only to a focused bill item that is still in QdList and
            // has no child bill items.
            if (!IsExistCurQd())
            {
                message = "当前清单项为空，请先选中需要操作的清單项。";
                return false;
            }
            if (HasChildren(CurQd))
            {
                message = "当前清单项已经在単价分析表中添加过，不能再次新增";
                return false;
            }
            return true;
        }
        #endregion

        #region 单价分析及明细增删
        /// <summary>
        /// 单价分析项新增
        /// </summary>
        /// <param name="currentId"></param>
        private void ListInsertDjfx(string currentId)
        {
            // Creates an analysis row for CurQd with Qdid = CurQd.Id and a Pid copied from the row
            // whose link was clicked, so it becomes that row's sibling, or a root row when the Id
            // is not in the displayed list.
            var message = "";
            if (!CheckCanAddDjfx(ref message))
            {
                MessageBoxX.Warning(message, null);
                return;
            }
            var curIndex = ListGetNewIndex(currentId, QddjfxList);
            var node = QddjfxList.FirstOrDefault(x => x.Id == currentId);
            // The same object goes into both the displayed QddjfxList and the full Qddjfx, so
            // edits made in the grid reach the file's data.
            GlyhqdProjectTable qd = new GlyhqdProjectTable
            {
                Id = Guid.NewGuid().ToString(),
                Qdid = CurQd.Id,
                Pid = node?.Pid,
                EqdFileType = GlyhqdFileType.工程量清单单价分析表
            };
            if (curIndex == -1)
            {
                QddjfxList.Add(qd);
            }
            else
            {
                QddjfxList.Insert(curIndex, qd);
            }

            curIndex = ListGetNewIndex(currentId, Qddjfx);
            if (curIndex == -1)
            {
                Qddjfx.Add(qd);
            }
            else
            {
                Qddjfx.Insert(curIndex, qd);
            }

            AnalysisGrid.RefreshData();
            if (node != null && !string.IsNullOrEmpty(node.Pid))
            {
                var subNode = AnalysisTreeView.GetNodeByKeyValue(node.Pid);
                if (subNode != null)
                {
                    subNode.ExpandAll();
                }
            }
            AnalysisTreeView.FocusedNode = AnalysisTreeView.GetNodeByKeyValue(qd.Id);

            ReSetQddjfxOld(qd);
        }

        private void ReSetQddjfxOld(GlyhqdProjectTable o)
        {
            // When this is the bill item's only analysis row, the bill Price is rebuilt at once
            // from Qddjfx; the new row has no ExtensivePrice, which sums as 0, so Price and Total
            // become 0 until costs are entered.
            if (QddjfxList.Count <= 1)
            {
                ResetQdPrice(o.Qdid);
            }
        }

        /// <summary>
        /// 刪除单价分析项
        /// </summary>
        /// <param name="currentId"></param>
        private void ListDelDjfx(string currentId)
        {
            // Removes the analysis row and its details, then rebuilds the owning bill item's price
            // from the analysis rows that remain.
            var item = Qddjfx.FirstOrDefault(x => x.Id == currentId);
            if (item != null)
            {
                //删除数据后，将删除的相关明细数据删除
                ListDelQdDjfxById(currentId);
                // The deleted row's Qdid is still readable after removal and is used to find the
                // bill item to reprice.
                ReSetQdPriceAfterDelete(item);

                AnalysisGrid.RefreshData();
                // When the last displayed analysis row is gone, PageCurItem is cleared so the
                // detail grids empty too.
                if (QddjfxList.Count == 0)
                {
                    PageCurItem = null;
                }
                LaborGrid.RefreshData();
                MaterialGrid.RefreshData();
            }
        }

        private void ReSetQdPriceAfterDelete(GlyhqdProjectTable o)
        {
            if (o != null)
            {
                ResetQdPrice(o.Qdid);
            }
        }

        /// <summary>
        /// 人工費明細新增
        /// </summary>
        /// <param name="currentId"></param>
        private void ListInsertDjfxRg(string currentId)
        {
            // Needs a focused bill item and a focused analysis row, both still in their full
            // lists; the new labor row takes Qdid and Fxid from them and, when the clicked Id is
            // in the displayed list, that row's Pid.
            if (!IsExistCurQd() || !IsExistCurDjfx())
            {
                MessageBoxX.Warning("请先在工料机项表格中添加数据，再进行明细主材费数据新增操作", null);
                return;
            }

            // QddjfxrgList is non-null here because a focused analysis row means ShowDjfxRg
            // assigned it a list.
            var curIndex = ListGetNewIndex(currentId, QddjfxrgList);
            var node = QddjfxrgList.FirstOrDefault(x => x.Id == currentId);
            GlyhqdProjectTable qd = new GlyhqdProjectTable
            {
                Id = Guid.NewGuid().ToString(),
                Qdid = CurQd.Id,
                Fxid = PageCurItem.Id,
                Pid = node?.Pid,
                EqdFileType = GlyhqdFileType.工程量清单单价分析表_人工费明细
            };
            if (curIndex == -1)
            {
                QddjfxrgList.Add(qd);
            }
            else
            {
                QddjfxrgList.Insert(curIndex, qd);
            }

            curIndex = ListGetNewIndex(currentId, Qddjfxrg);
            if (curIndex == -1)
            {
                Qddjfxrg.Add(qd);
            }
            else
            {
                Qddjfxrg.Insert(curIndex, qd);
            }

            LaborGrid.RefreshData();
            LaborTreeView.FocusedNode = LaborTreeView.GetNodeByKeyValue(qd.Id);

            ResetQdfxRg(qd);
        }

        private void ResetQdfxRg(GlyhqdProjectTable o)
        {
            // For the first labor row of an analysis row, the analysis row's labor total is
            // rebuilt from the detail rows at once, giving 0 for the empty new row and replacing
            // the total it held before.
            if (QddjfxrgList.Count <= 1)
            {
                RecalculationRg(GetDjfxParent(o));
            }
        }

        /// <summary>
        /// 刪除人工費明細項
        /// </summary>
        /// <param name="currentId"></param>
        private void ListDelDjfxRg(string currentId)
        {
            var item = Qddjfxrg.FirstOrDefault(x => x.Id == currentId);
            if (item != null)
            {
                ListDelQdDjfxRgById(currentId);
                LaborGrid.RefreshData();
                // After removal, the parent analysis row is found through the deleted row's Fxid,
                // and its labor total is summed again from the remaining displayed rows.
                ReSetQddjfxrg(item);
            }
        }

        /// <summary>
        /// 材料费明细新增
        /// </summary>
        /// <param name="currentId"></param>
        private void ListInsertDjfxCl(string currentId)
        {
            // Material counterpart of ListInsertDjfxRg, with the same precondition and the same
            // double insertion into the displayed and full lists.
            if (!IsExistCurQd() || !IsExistCurDjfx())
            {
                MessageBoxX.Warning("请先在工料机项表格中添加数据，再进行明细主材费数据新增操作", null);
                return;
            }

            var curIndex = ListGetNewIndex(currentId, QddjfxclList);
            var node = QddjfxclList.FirstOrDefault(x => x.Id == currentId);
            GlyhqdProjectTable qd = new GlyhqdProjectTable
            {
                Id = Guid.NewGuid().ToString(),
                Qdid = CurQd.Id,
                Fxid = PageCurItem.Id,
                Pid = node?.Pid,
                EqdFileType = GlyhqdFileType.工程量清单单价分析表_材料_主材费明细
            };
            if (curIndex == -1)
            {
                QddjfxclList.Add(qd);
            }
            else
            {
                QddjfxclList.Insert(curIndex, qd);
            }

            curIndex = ListGetNewIndex(currentId, Qddjfxcl);
            if (curIndex == -1)
            {
                Qddjfxcl.Add(qd);
            }
            else
            {
                Qddjfxcl.Insert(curIndex, qd);
            }

            MaterialGrid.RefreshData();
            MaterialTreeView.FocusedNode = MaterialTreeView.GetNodeByKeyValue(qd.Id);

            ResetQdfxCl(qd);
        }

        private void ResetQdfxCl(GlyhqdProjectTable o)
        {
            // For the first material row, the analysis row's material total is rebuilt at once (0
            // for the empty new row), replacing the total it held before.
            if (QddjfxclList.Count <= 1)
            {
                RecalculationCl(GetDjfxParent(o));
            }
        }

        /// <summary>
        /// 刪除材料费明细
        /// </summary>
        /// <param name="currentId"></param>
        private void ListDelDjfxCl(string currentId)
        {
            var item = Qddjfxcl.FirstOrDefault(x => x.Id == currentId);
            if (item != null)
            {
                ListDelQdDjfxZcById(currentId);
                MaterialGrid.RefreshData();
                // The parent analysis row is found through the deleted row's Fxid and its material
                // total summed again from the remaining displayed rows.
                ReSetQddjfxcl(item);
            }
        }
        #endregion

        #region 单元格值变化后的计算
        private bool AllowUpdateQdWhenNumTotalPriceChanged(GlyhqdProjectTable item)
        {
            // True for top nodes and for items with child bill items, the rows whose typed Total
            // is turned back into a Price.
            if (item.IsTopNode)
            {
                return true;
            }
            if (HasChildren(item))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 清单数据编辑后影响父级数据
        /// </summary>
        /// <param name="item"></param>
        /// <param name="v"></param>
        private void UpdateQdWhenCellValueChanged(GlyhqdProjectTable item, string v)
        {
            // Only Total, Price and SourcePath edits trigger work here; other fields change
            // nothing.
            if (v == GlyhqdProjectTable.PropertyName.Total || v == GlyhqdProjectTable.PropertyName.Price)
            {
                // On a top node or an item with children, an edited Total yields Price =
                // Det2(Total / Number); with no Total, no Number or Number 0 the Price is cleared.
                // Example: Total 300 and Number 4 give Price Det2(75).
                if (v == GlyhqdProjectTable.PropertyName.Total && AllowUpdateQdWhenNumTotalPriceChanged(item))
                {
                    var number = item.Number ?? 0;
                    if (item.Total.HasValue && item.Number.HasValue && number != 0)
                    {
                        item.Price = CalcHlp.Det2(item.Total.GetValueOrDefault() / number);
                    }
                    else
                    {
                        item.Price = null;
                    }
                }
                else
                {
                    // On any other Total or Price edit, Total is recomputed as Number × Price with
                    // nulls as 0 and pushed to all ancestors. Example: Number 4 and Price 12.5
                    // give Total Det2(50), so a leaf's typed Total is replaced by this product.
                    item.Total = CalcHlp.Det2((item.Number ?? 0) * (item.Price ?? 0));
                    ReSetParentData(item);
                }
                QdGrid.RefreshData();
                return;
            }
            if (v == GlyhqdProjectTable.PropertyName.SourcePath)
            {
                // SourcePath changes are handed to BillTools.ResetQdSourcePath together with the
                // whole bill list.
                BillTools.ResetQdSourcePath(item, QdList);
            }
        }

        /// <summary>
        /// 单价分析数据编辑后重新计算合价及清单单价
        /// </summary>
        /// <param name="item"></param>
        /// <param name="v"></param>
        private void UpdateDjfxWhenCellValueChanged(GlyhqdProjectTable item, string v)
        {
            // Edits to these columns rebuild ExtensivePrice from the cost parts, then the bill
            // item's Price and Total from all its analysis rows; edits to other columns are
            // ignored.
            if (v == GlyhqdProjectTable.PropertyName.Qddjfxrg
                || v == GlyhqdProjectTable.PropertyName.Qddjfxcl
                || v == GlyhqdProjectTable.PropertyName.Code
                || v == GlyhqdProjectTable.PropertyName.Qdid
                || v == GlyhqdProjectTable.PropertyName.Ggxh
                || v == GlyhqdProjectTable.PropertyName.Specifications
                || v == GlyhqdProjectTable.PropertyName.SubId
                )
            {
                ReSetQddjfx(item);
                AnalysisGrid.RefreshData();
                ResetQdPrice(item.Qdid);
            }
        }

        /// <summary>
        /// 人工费明细编辑后重新计算金额（工日 * 单价）
        /// </summary>
        /// <param name="item"></param>
        /// <param name="v"></param>
        private void UpdateQddjfxRgWhenCellValueChanged(GlyhqdProjectTable item, string v)
        {
            if (v == GlyhqdProjectTable.PropertyName.WorkDay || v == GlyhqdProjectTable.PropertyName.Price)
            {
                // Money = Det2(WorkDay × Price) with nulls as 0, for example 2.5 work days at 200
                // give 500; the owning analysis row's labor total and the bill price follow.
                item.Money = CalcHlp.Det2(item.WorkDay.GetValueOrDefault() * item.Price.GetValueOrDefault());
                LaborGrid.RefreshData();
                RecalculationRg(GetDjfxParent(item));
            }
        }

        /// <summary>
        /// 材料费明细编辑后重新计算金额（数量 * 单价）
        /// </summary>
        /// <param name="item"></param>
        /// <param name="v"></param>
        private void UpdateQddjfxClWhenCellValueChanged(GlyhqdProjectTable item, string v)
        {
            if (v == GlyhqdProjectTable.PropertyName.MaterialNumber || v == GlyhqdProjectTable.PropertyName.Price)
            {
                // MaterialCost = Det2(MaterialNumber × Price) with nulls as 0, for example 10
                // units at 3.2 give 32; the analysis row and bill price then follow.
                item.MaterialCost = CalcHlp.Det2(item.MaterialNumber.GetValueOrDefault() * item.Price.GetValueOrDefault());
                MaterialGrid.RefreshData();
                RecalculationCl(GetDjfxParent(item));
            }
        }
        #endregion

        #region 金额汇总
        private void ReSetQddjfxrg(GlyhqdProjectTable o)
        {
            // Uses the detail row's Fxid to reach its analysis row; a row whose analysis row is
            // gone leads to nothing being recalculated.
            RecalculationRg(GetDjfxParent(o));
        }

        private void ReSetQddjfxcl(GlyhqdProjectTable o)
        {
            RecalculationCl(GetDjfxParent(o));
        }

        /// <summary>
        /// 汇总单价分析的人工费
        /// </summary>
        /// <param name="o"></param>
        private void RecalculationRg(GlyhqdProjectTable o)
        {
            if (o != null)
            {
                // Sums Money over the displayed labor list, not the full list, so it relies on
                // QddjfxrgList showing o's details, which holds when o is the focused analysis
                // row; then rebuilds o.ExtensivePrice and the bill item price.
                o.RgfTotal = QddjfxrgList.Where(x => x.Fxid == o.Id).Sum(x => x.Money.GetValueOrDefault());
                ReSetQddjfx(o);
                AnalysisGrid.RefreshData();
                ResetQdPrice(o.Qdid);
            }
        }

        /// <summary>
        /// 汇总单价分析的材料费
        /// </summary>
        /// <param name="o"></param>
        private void RecalculationCl(GlyhqdProjectTable o)
        {
            if (o != null)
            {
                // Sums MaterialCost over the displayed material list with the same reliance on o
                // being the focused analysis row, then rebuilds ExtensivePrice and the bill price.
                o.ClfTotal = QddjfxclList.Where(x => x.Fxid == o.Id).Sum(x => x.MaterialCost.GetValueOrDefault());
                ReSetQddjfx(o);
                AnalysisGrid.RefreshData();
                ResetQdPrice(o.Qdid);
            }
        }

        /// <summary>
        /// 根据单价分析合价汇总清单单价和合价
        /// </summary>
        /// <param name="qdid"></param>
        private void ResetQdPrice(string qdid)
        {
            var qdInfo = QdList.FirstOrDefault(x => x.Id == qdid);
            if (qdInfo != null)
            {
                // Price is the plain sum of ExtensivePrice over every analysis row with this Qdid,
                // nulls as 0, so a bill item without analysis rows gets Price 0. Example: analysis
                // rows of 30 and 20.5 with Number 4 give Price 50.5 and Total Det2(202).
                qdInfo.Price = Qddjfx.Where(x => x.Qdid == qdid).Sum(x => x.ExtensivePrice.GetValueOrDefault());
                qdInfo.Total = CalcHlp.Det2(qdInfo.Price.GetValueOrDefault() * qdInfo.Number.GetValueOrDefault());
                ResetParentPrice(qdInfo);
                QdGrid.RefreshData();
            }
        }

        /// <summary>
        /// 重新设置父级的单价和合价
        /// </summary>
        /// <param name="o"></param>
        private void ResetParentPrice(GlyhqdProjectTable o)
        {
            var parent = GetParentData(o);
            if (parent != null)
            {
                // Walks up one parent per call and recurses until GetParentData finds none; the
                // parent's figures come from the Totals of all its direct children, nulls as 0.
                var num = CalcHlp.Det2(QdList.Where(x => x.Pid == parent.Id).Sum(x => x.Total.GetValueOrDefault()));
                var vol = parent.Number.GetValueOrDefault();
                // Example: children Totals of 100 and 50.5 with parent Number 2 give a sum of
                // 150.5, Price Det2(75.25) and Total Det2(Price × 2); with Number 0 or null, Price
                // is cleared and Total is the sum itself.
                if (vol != 0)
                {
                    parent.Price = CalcHlp.Det2(num / vol);
                    parent.Total = CalcHlp.Det2(parent.Price.Value * vol);
                }
                else
                {
                    parent.Price = null;
                    parent.Total = num;
                }
                ResetParentPrice(parent);
            }
        }

        /// <summary>
        /// 单价分析合价汇总
        /// </summary>
        /// <param name="o"></param>
        private void ReSetQddjfx(GlyhqdProjectTable o)
        {
            if (o != null)
            {
                // ExtensivePrice is the sum of seven cost parts with nulls counted as 0 and no
                // rounding, for example labor 40, material 25.5, management 4 and profit 3 with
                // the rest null give 72.5; a null row is ignored.
                o.ExtensivePrice = o.RgfTotal.GetValueOrDefault()
                    + o.ClfTotal.GetValueOrDefault()
                    + o.JxsyfCost.GetValueOrDefault()
                    + o.OtherCost.GetValueOrDefault()
                    + o.ManageCost.GetValueOrDefault()
                    + o.RateCost.GetValueOrDefault()
                    + o.Profit.GetValueOrDefault();
            }
        }
        #endregion
    }
}
