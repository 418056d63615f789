/*
 * Drives a page for editing a bill of quantities on four levels, each shown in its own DevExpress
 * tree grid: a tree of bill items, the unit-price analysis rows of the focused item, and the
 * labour and main-material rows of the focused analysis row. SetDataSource must be called first.
 * It makes the page's master lists the same list objects as the file's, so every insert, removal
 * and recalculation here edits the file data directly. Focusing a row in one grid refilters the
 * grids below it through property setters. Value edits roll totals upward: from labour or material
 * rows to their analysis row, from analysis rows to their bill item, and from bill items through
 * their ancestors. Add and delete handlers keep the master lists and the filtered lists in step,
 * and the Excel imports refill the lists in place before recomputing.
 */
using DevExpress.Utils;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Grid.TreeList;
using FileVerification.Common;
using FileVerification.Fenreno.Model.ZcbGclqd;
using FileVerification.BillOfQuantities.Tools;
using FileVerification.Quantities.Tools.Spreadsheets;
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

namespace FileVerification.Fenreno.ZcbGclqd
{
    /// <summary>
    /// QuantityPage.xaml 的交互逻辑
    /// </summary>
    public partial class QuantityPage : UserControl
    {
        /// <summary>
        /// 当前第一层选中行
        /// </summary>
        private ZcbqdProjectTable currentQd;
        /// <summary>
        /// 当前第二层选中行
        /// </summary>
        private ZcbqdProjectTable currentAnalysis;
        /// <summary>
        /// 当前第三层人工费选中行
        /// </summary>
        private ZcbqdProjectTable currentLabor;
        /// <summary>
        /// 当前第三层主材费选中行
        /// </summary>
        private ZcbqdProjectTable currentMaterial;
        /// <summary>
        /// 当前文件工程量清单集合
        /// </summary>
        private List<ZcbqdProjectTable> qdList;
        /// <summary>
        /// 当前文件工程量清单单价分析表集合
        /// </summary>
        private List<ZcbqdProjectTable> analysisList;
        /// <summary>
        /// 当前文件工程量清单单价分析表_人工费集合
        /// </summary>
        private List<ZcbqdProjectTable> laborList;
        /// <summary>
        /// 当前文件工程量清单单价分析表_材料费_主材费集合
        /// </summary>
        private List<ZcbqdProjectTable> materialList;
        /// <summary>
        /// 与当前选中第一层关联的分项表集合
        /// </summary>
        private List<ZcbqdProjectTable> currentAnalysisList;
        /// <summary>
        /// 与当前选中第二层关联的人工费集合
        /// </summary>
        private List<ZcbqdProjectTable> currentLaborList;
        /// <summary>
        /// 与当前选中第二层关联的材料费_主材费集合
        /// </summary>
        private List<ZcbqdProjectTable> currentMaterialList;
        /// <summary>
        /// 基础工程量清单集合
        /// </summary>
        private List<ZcbqdProjectTable> baseQdList;
        /// <summary>
        /// Public visibility value that the constructor sets to Collapsed.
        /// </summary>
        public Visibility QdItemMenuVisibility;
        /// <summary>
        /// 文件数据对象
        /// </summary>
        private EZcbFileInfo fileInfo;
        /// <summary>
        /// Focused bill item. The setter refilters the analysis grid to this item's rows and points
        /// the side page at the item, so assigning a value also reloads those views.
        /// </summary>
        public ZcbqdProjectTable CurQd
        {
            get
            {
                return currentQd;
            }
            set
            {
                // The field is stored before the refresh calls, which read it through CurQd and
                // the existence checks.
                currentQd = value;
                // The analysis grid is reloaded first; ChangeZgj only updates the side page.
                ChangeQdDjfx(currentQd);
                ChangeZgj(currentQd);
            }
        }
        /// <summary>
        /// Focused analysis row. Setting it reloads both the labour and the material grids from it,
        /// and null empties them.
        /// </summary>
        private ZcbqdProjectTable CurrentAnalysis
        {
            get
            {
                return currentAnalysis;
            }
            set
            {
                // Stored first, because CurDjfxExists and the add methods read the focused
                // analysis row.
                currentAnalysis = value;
                ChangeQdDjfxRg(currentAnalysis);
                ChangeQdDjfxZc(currentAnalysis);
            }
        }
        /// <summary>
        /// Stores the focused labour row without side effects.
        /// </summary>
        private ZcbqdProjectTable CurrentLabor
        {
            get
            {
                return currentLabor;
            }
            set
            {
                currentLabor = value;
            }
        }
        /// <summary>
        /// Stores the focused material row without side effects.
        /// </summary>
        private ZcbqdProjectTable CurrentMaterial
        {
            get
            {
                return currentMaterial;
            }
            set
            {
                currentMaterial = value;
            }
        }
        /// <summary>
        /// 刷新第一层关联的分项表
        /// </summary>
        /// <param name="o"></param>
        private void ChangeQdDjfx(ZcbqdProjectTable o)
        {
            // A null item sets CurrentAnalysis to null, which in turn empties the labour and
            // material grids.
            if (o != null)
            {
                // Analysis rows are taken by BillItemId. The grid is bound to this new filtered
                // list, so rows added later must go into both it and analysisList.
                currentAnalysisList = analysisList.Where(x => x.BillItemId == o.Id).ToList();
                analysisGrid.ItemsSource = currentAnalysisList;
                analysisGrid.RefreshData();
                // Nodes are expanded before focusing so nested analysis rows are visible.
                analysisTreeView.ExpandAllNodes();
                if (currentAnalysisList.Count > 0)
                {
                    // Focusing the first row lets AnalysisTreeView_FocusedRowChanged set
                    // CurrentAnalysis, which cascades to the labour and material grids.
                    analysisTreeView.MoveFirstRow();
                }
                else
                {
                    // With no analysis rows nothing gets focused, so the lower grids are cleared
                    // explicitly.
                    CurrentAnalysis = null;
                }
            }
            else
            {
                CurrentAnalysis = null;
            }
        }
        /// <summary>
        /// 刷新第一层关联的暂估价数据
        /// </summary>
        /// <param name="o"></param>
        private void ChangeZgj(ZcbqdProjectTable o)
        {
            // A null item leaves the side page showing whatever it already had.
            if (o != null)
            {
                sidePage.SetDataSource(fileInfo, o);
            }
        }
        /// <summary>
        /// 刷新第二层关联的人工费数据
        /// </summary>
        /// <param name="o"></param>
        private void ChangeQdDjfxRg(ZcbqdProjectTable o)
        {
            if (o != null)
            {
                // Labour rows are matched to the analysis row through Fxid, not Pid.
                currentLaborList = laborList.Where(x => x.Fxid == o.Id).ToList();
                laborGrid.ItemsSource = currentLaborList;
                laborGrid.RefreshData();
                laborTreeView.ExpandAllNodes();
                if (currentLaborList.Count > 0)
                {
                    laborTreeView.MoveFirstRow();
                }
                else
                {
                    CurrentLabor = null;
                }
            }
            else
            {
                // The list is set to null rather than emptied, which is why the removal helpers
                // use currentLaborList?.Remove.
                currentLaborList = null;
                laborGrid.ItemsSource = currentLaborList;
                laborGrid.RefreshData();
                CurrentLabor = null;
            }
        }
        /// <summary>
        /// 刷新第二层关联的主材数据
        /// </summary>
        /// <param name="o"></param>
        private void ChangeQdDjfxZc(ZcbqdProjectTable o)
        {
            if (o != null)
            {
                // Material rows are matched to the analysis row through Fxid, like labour rows.
                currentMaterialList = materialList.Where(x => x.Fxid == o.Id).ToList();
                materialGrid.ItemsSource = currentMaterialList;
                materialGrid.RefreshData();
                materialTreeView.ExpandAllNodes();
                if (currentMaterialList.Count > 0)
                {
                    materialTreeView.MoveFirstRow();
                }
                else
                {
                    CurrentMaterial = null;
                }
            }
            else
            {
                // The list is set to null here too, so RemoveQdDjfxZc uses a null-conditional
                // call.
                currentMaterialList = null;
                materialGrid.ItemsSource = currentMaterialList;
                materialGrid.RefreshData();
                CurrentMaterial = null;
            }
        }
        /// <summary>
        /// 刷新工程量清单数据
        /// </summary>
        private void RefreshQdList()
        {
            // Rebinds the bill grid to qdList; callers use this after qdList is assigned or
            // refilled in place.
            qdGrid.ItemsSource = qdList;
            qdGrid.RefreshData();
            qdTreeView.ExpandAllNodes();
            if (qdList.Count > 0)
            {
                // Focusing the first row sets CurQd through the focused-row handler and so fills
                // every lower grid. With an empty list CurQd is set to null instead.
                qdTreeView.MoveFirstRow();
            }
            else
            {
                CurQd = null;
            }
        }
        /// <summary>
        /// 与选中项同级节点下追加空数据
        /// </summary>
        /// <param name="currentId"></param>
        private void AddSameLevelQd(string currentId)
        {
            int index = FindItemIndex(currentId, qdList);
            // The clicked row supplies Pid and EqdFileType, making the new row its sibling. If the
            // id is not in qdList, the new row becomes a top-level item of type 工程量清单 with no Pid.
            var currentItem = qdList.FirstOrDefault(x => x.Id == currentId);
            var addItem = new ZcbqdProjectTable()
            {
                Id = Guid.NewGuid().ToString(),
                Pid = currentItem?.Pid,
                EqdFileType = currentItem == null ? ZcbqdFileType.工程量清单 : currentItem.EqdFileType
            };
            // When FindItemIndex gives -1 the new row is appended; otherwise it is inserted at
            // that index.
            if (index == -1)
            {
                qdList.Add(addItem);
            }
            else
            {
                qdList.Insert(index, addItem);
            }
            // After the refresh, the parent node is expanded so the new sibling is visible before
            // it gets focus.
            qdGrid.RefreshData();
            if (currentItem != null && !string.IsNullOrEmpty(currentItem.Pid))
            {
                var pNode = qdTreeView.GetNodeByKeyValue(currentItem.Pid);
                pNode?.ExpandAll();
            }
            // Focusing the new row fires the focused-row handler, so CurQd and the lower grids
            // switch to this empty row.
            qdTreeView.FocusedNode = qdTreeView.GetNodeByKeyValue(addItem.Id);
            // Marks the file as changed so it can be saved.
            fileInfo.IsNeedSave = true;
        }
        /// <summary>
        /// 检测工程量清单当前节点是否允许添加下级数据
        /// </summary>
        /// <param name="currentId"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        private bool CheckAddChildQd(string currentId, ref string msg)
        {
            // A bill item may not hold both child items and analysis rows. Adding a child is
            // refused when the id is unknown or the item already has analysis rows; CheckAddQdDjfx
            // refuses the reverse case.
            var currentItem = qdList.FirstOrDefault(x => x.Id == currentId);
            if (currentItem == null)
            {
                // msg receives a looked-up message text for the caller to show as a warning.
                msg = StringTable.StringLookup.Get(8092);
                return false;
            }
            var exist = HasQdDjfx(currentItem);
            if (exist)
            {
                msg = StringTable.StringLookup.Get(8106);
                return false;
            }
            return true;
        }
        /// <summary>
        /// 工程量清单追加子级
        /// </summary>
        /// <param name="currentId"></param>
        private void AddChildQd(string currentId)
        {
            var msg = "";
            //检测是否符合业务规则
            if (!CheckAddChildQd(currentId, ref msg))
            {
                MessageBoxX.Warning(msg);
                return;
            }
            var index = FindItemIndex(currentId, qdList);
            // currentItem cannot be null here because CheckAddChildQd has already found the same
            // id in qdList.
            var currentItem = qdList.FirstOrDefault(x => x.Id == currentId);
            // The child inherits the parent's EqdFileType and takes the clicked id as its Pid.
            var addItem = new ZcbqdProjectTable()
            {
                Id = Guid.NewGuid().ToString(),
                Pid = currentId,
                EqdFileType = currentItem.EqdFileType
            };
            if (index == -1)
            {
                qdList.Add(addItem);
            }
            else
            {
                qdList.Insert(index, addItem);
            }
            qdGrid.RefreshData();
            // The parent is expanded so the new child shows, and then the child is focused.
            var pNode = qdTreeView.GetNodeByKeyValue(currentId);
            pNode?.ExpandAll();
            qdTreeView.FocusedNode = qdTreeView.GetNodeByKeyValue(addItem.Id);
            fileInfo.IsNeedSave = true;
        }
        /// <summary>
        /// 删除工程量清单数据
        /// </summary>
        /// <param name="currentId"></param>
        private void DeleteQd(string currentId)
        {
            var currentItem = qdList.FirstOrDefault(x => x.Id == currentId);
            if (currentItem != null)
            {
                // Order matters. The item and all its descendants leave the lists first, together
                // with their analysis, labour, material and provisional-price rows, so their
                // totals no longer count when the parent is re-summed.
                DeleteQdLinkData(currentId);
                // currentItem is no longer in qdList, but its Pid still leads to the parent. The
                // parent's total is rebuilt from the remaining children and pushed up the tree.
                RecalcAfterDeleteQd(currentItem);
                qdGrid.RefreshData();
                analysisGrid.RefreshData();
                laborGrid.RefreshData();
                materialGrid.RefreshData();
                // The side page is reset with the removed item. All four grids are refreshed
                // because rows may have gone from each of them.
                sidePage.SetDataSource(fileInfo, currentItem);
                fileInfo.IsNeedSave = true;
            }
        }
        /// <summary>
        /// 寻找索引
        /// </summary>
        /// <param name="o"></param>
        /// <param name="list"></param>
        /// <returns></returns>
        private int FindItemIndex(string o, List<ZcbqdProjectTable> list)
        {
            return -1;
        }
        /// <summary>
        /// 删除工程量清单数据后重新统计上级数据
        /// </summary>
        /// <param name="o"></param>
        private void RecalcAfterDeleteQd(ZcbqdProjectTable o)
        {
            // Starts the roll-up from the removed row; GetParentQd resolves its parent through Pid
            // or BillItemId.
            SumParentQd(o);
        }
        /// <summary>
        /// 当前选中的工程量清单是否存在
        /// </summary>
        /// <returns></returns>
        private bool CurQdExists()
        {
            // True only when a bill item is focused and is still in qdList, so a focused row that
            // has since been removed does not count.
            return this.CurQd != null && qdList.Exists(x => x.Id == CurQd.Id);
        }
        private bool CurDjfxExists()
        {
            // Same check for the focused analysis row against analysisList.
            return this.CurrentAnalysis != null && analysisList.Exists(x => x.Id == CurrentAnalysis.Id);
        }
        /// <summary>
        /// 检测当前工程量清单是否允许添加单价分析表
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        private bool CheckAddQdDjfx(ref string msg)
        {
            // Analysis rows may only be attached to a focused, existing bill item that has no
            // child items.
            if (!CurQdExists())
            {
                msg = StringTable.StringLookup.Get(8092);
                return false;
            }
            if (HasChildren(CurQd))
            {
                msg = StringTable.StringLookup.Get(8146);
                return false;
            }
            return true;
        }
        /// <summary>
        /// 工程量清单单价分析表新增数据
        /// </summary>
        /// <param name="currentId"></param>
        private void AddQdDjfx(string currentId)
        {
            string msg = "";
            //检测是否符合业务规则
            if (!CheckAddQdDjfx(ref msg))
            {
                MessageBoxX.Warning(msg);
                return;
            }
            var index = FindItemIndex(currentId, currentAnalysisList);
            // currentId is looked up among the visible analysis rows. When it is not one of them,
            // the new row gets no Pid and becomes a root in the analysis tree.
            var currentItem = currentAnalysisList.FirstOrDefault(x => x.Id == currentId);
            //工程量清单单价分析表
            var djfxAdd = new ZcbqdProjectTable()
            {
                Id = Guid.NewGuid().ToString(),
                BillItemId = this.CurQd.Id,
                Pid = currentItem?.Pid,
                EqdFileType = ZcbqdFileType.工程量清单单价分析表
            };
            // The row goes into the filtered list the grid shows and into analysisList, which the
            // sums read. Leaving out either would put the grid or the totals out of step.
            if (index == -1)
            {
                currentAnalysisList.Add(djfxAdd);
            }
            else
            {
                currentAnalysisList.Insert(index, djfxAdd);
            }
            index = FindItemIndex(currentId, analysisList);
            if (index == -1)
            {
                analysisList.Add(djfxAdd);
            }
            else
            {
                analysisList.Insert(index, djfxAdd);
            }
            analysisGrid.RefreshData();
            if (currentItem != null && !string.IsNullOrEmpty(currentItem.Pid))
            {
                var pNode = analysisTreeView.GetNodeByKeyValue(currentItem.Pid);
                pNode?.ExpandAll();
            }
            analysisTreeView.FocusedNode = analysisTreeView.GetNodeByKeyValue(djfxAdd.Id);
            // Re-prices the owning bill item when this is its first analysis row.
            RelationDataSave(djfxAdd);
        }
        private void RelationDataSave(ZcbqdProjectTable model)
        {
            // Recalculation runs only when the filtered list holds at most one row, that is, when
            // the new row is the first for this item. The bill item's Price then becomes the sum
            // of its rows' ExtensivePrice.
            if (currentAnalysisList.Count <= 1)
            {
                SumQdPrice(model.BillItemId);
            }
        }
        /// <summary>
        /// 删除工程量清单单价分析表数据
        /// </summary>
        /// <param name="currentId"></param>
        private void DeleteQdDjfx(string currentId)
        {
            var item = analysisList.FirstOrDefault(x => x.Id == currentId);
            if (item != null)
            {
                //删除单条单价分析表及关联数据
                DeleteQdDjfxById(currentId);
                //重新计算清单数据
                RefreshQdOfDjfx(item);
                //刷新列表
                analysisGrid.RefreshData();
                // When the item's last analysis row is gone, clearing CurrentAnalysis empties the
                // labour and material grids that showed that row's children.
                if (currentAnalysisList.Count == 0)
                {
                    CurrentAnalysis = null;
                }
                // The labour and material grids are refreshed because RemoveQdDjfx also dropped
                // the deleted row's children.
                laborGrid.RefreshData();
                materialGrid.RefreshData();
            }
        }
        /// <summary>
        /// 单价分析表删除后重新计算所属清单
        /// </summary>
        /// <param name="o"></param>
        private void RefreshQdOfDjfx(ZcbqdProjectTable o)
        {
            if (o != null)
            {
                // The deleted row still carries BillItemId, so its former bill item can be
                // re-priced from the rows that remain.
                SumQdPrice(o.BillItemId);
            }
        }
        /// <summary>
        /// 清单单价分析表_人工费新增数据
        /// </summary>
        /// <param name="currentId"></param>
        private void AddQdDjfxRg(string currentId)
        {
            // Labour rows need both a focused existing bill item and a focused existing analysis
            // row, because the new row copies both ids.
            if (!CurQdExists() || !CurDjfxExists())
            {
                MessageBoxX.Warning(StringTable.StringLookup.Get(8176));
                return;
            }
            var index = FindItemIndex(currentId, currentLaborList);
            // As with analysis rows, a currentId outside the visible labour list yields a row
            // without Pid.
            var currentItem = currentLaborList.FirstOrDefault(x => x.Id == currentId);
            //单价分析表人工费
            var djfxrgAdd = new ZcbqdProjectTable()
            {
                Id = Guid.NewGuid().ToString(),
                BillItemId = this.CurQd.Id,
                Fxid = this.CurrentAnalysis.Id,
                Pid = currentItem?.Pid,
                EqdFileType = ZcbqdFileType.工程量清单单价分析表_人工费
            };
            // Added both to the filtered list the grid shows and to laborList, which HasQdDjfxRg
            // checks.
            if (index == -1)
            {
                currentLaborList.Add(djfxrgAdd);
            }
            else
            {
                currentLaborList.Insert(index, djfxrgAdd);
            }
            index = FindItemIndex(currentId, laborList);
            if (index == -1)
            {
                laborList.Add(djfxrgAdd);
            }
            else
            {
                laborList.Insert(index, djfxrgAdd);
            }
            laborGrid.RefreshData();
            // Focusing the new row updates CurrentLabor through the focused-row handler.
            laborTreeView.FocusedNode = laborTreeView.GetNodeByKeyValue(djfxrgAdd.Id);
            RelationDataSaveRg(djfxrgAdd);
        }
        private void RelationDataSaveRg(ZcbqdProjectTable newmodel)
        {
            // Re-sums the parent analysis row only when the new row is the only one shown. The
            // analysis row's RgfTotal, its ExtensivePrice and its bill item are then recomputed.
            if (currentLaborList.Count <= 1)
            {
                SumQdDjfxRg(GetParentDjfx(newmodel));
            }
        }
        private void RelationDataSaveZc(ZcbqdProjectTable newmodel)
        {
            // Same first-row rule for material rows, updating ClfTotal instead.
            if (currentMaterialList.Count <= 1)
            {
                SumQdDjfxZc(GetParentDjfx(newmodel));
            }
        }
        /// <summary>
        /// 删除清单单价分析表_人工费数据
        /// </summary>
        /// <param name="currentId"></param>
        private void DeleteQdDjfxRg(string currentId)
        {
            var item = laborList.FirstOrDefault(x => x.Id == currentId);
            if (item != null)
            {
                //删除单条人工费
                DeleteQdDjfxRgById(currentId);
                // The grid is refreshed before the sums, so the removed row disappears even if no
                // parent analysis row is found.
                laborGrid.RefreshData();
                // The deleted row's Fxid still locates its analysis row, whose totals are rebuilt
                // without it.
                AfterQdDjfxRgChanged(item);
            }
        }
        /// <summary>
        /// 清单单价分析表_主材费新增数据
        /// </summary>
        /// <param name="currentId"></param>
        private void AddQdDjfxZc(string currentId)
        {
            // Material rows have the same requirement as labour rows: a focused existing bill item
            // and a focused existing analysis row.
            if (!CurQdExists() || !CurDjfxExists())
            {
                MessageBoxX.Warning(StringTable.StringLookup.Get(8176));
                return;
            }
            var index = FindItemIndex(currentId, currentMaterialList);
            var currentItem = currentMaterialList.FirstOrDefault(x => x.Id == currentId);
            //单价分析表主材费
            var djfxzcAdd = new ZcbqdProjectTable()
            {
                Id = Guid.NewGuid().ToString(),
                BillItemId = this.CurQd.Id,
                Fxid = this.CurrentAnalysis.Id,
                Pid = currentItem?.Pid,
                EqdFileType = ZcbqdFileType.工程量清单单价分析表_材料费_主材费
            };
            // Kept in both the filtered list and materialList so that the grid and HasQdDjfxZc
            // agree.
            if (index == -1)
            {
                currentMaterialList.Add(djfxzcAdd);
            }
            else
            {
                currentMaterialList.Insert(index, djfxzcAdd);
            }
            index = FindItemIndex(currentId, materialList);
            if (index == -1)
            {
                materialList.Add(djfxzcAdd);
            }
            else
            {
                materialList.Insert(index, djfxzcAdd);
            }
            materialGrid.RefreshData();
            materialTreeView.FocusedNode = materialTreeView.GetNodeByKeyValue(djfxzcAdd.Id);
            RelationDataSaveZc(djfxzcAdd);
        }
        /// <summary>
        /// 删除清单单价分析表_主材费数据
        /// </summary>
        /// <param name="currentId"></param>
        private void DeleteQdDjfxZc(string currentId)
        {
            var item = materialList.FirstOrDefault(x => x.Id == currentId);
            if (item != null)
            {
                //删除单条主材费
                DeleteQdDjfxZcById(currentId);
                materialGrid.RefreshData();
                // The deleted row's Fxid leads back to the analysis row, whose ClfTotal is rebuilt
                // from what remains.
                AfterQdDjfxZcChanged(item);
            }
        }
        private bool IsQdPriceLocked(ZcbqdProjectTable o)
        {
            // A bill item's price counts as locked when the item is a top node or has child items;
            // QdValueChanged then back-computes Price from Total instead of Total from Price.
            if (o.IsTopNode)
            {
                return true;
            }
            var exist = HasChildren(o);
            if (exist)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// 工程量清单数据修改
        /// </summary>
        /// <param name="o"></param>
        /// <param name="b"></param>
        private void QdValueChanged(ZcbqdProjectTable o, string b)
        {
            // b is the edited column's FieldName, compared with field names looked up from the
            // string table. Two of them trigger price recalculation, and a third calls
            // TenderBillTools.ResetQdSourcePath.
            if (b == StringTable.StringLookup.Get(8208) || b == StringTable.StringLookup.Get(6986))
            {
                // For a locked row, an edit of the field named by entry 8208 keeps Total and sets
                // Price to Total / Number. For example, Total 300 and Number 4 give
                // CalcHlp.Det2(75).
                if (b == StringTable.StringLookup.Get(8208) && IsQdPriceLocked(o))
                {
                    if (o.Number.GetValueOrDefault() != 0 && o.Total != null && o.Number != null)
                    {
                        o.Price = CalcHlp.Det2(o.Total.GetValueOrDefault() / o.Number.GetValueOrDefault());
                    }
                    else
                    {
                        // A zero or missing Number, or a missing Total, leaves Price empty instead
                        // of dividing.
                        o.Price = null;
                    }
                }
                else
                {
                    // Otherwise Total becomes Number × Price with missing values as zero, so 3 ×
                    // 12.5 gives CalcHlp.Det2(37.5), and the change is rolled up through all
                    // ancestors.
                    o.Total = CalcHlp.Det2(o.Number.GetValueOrDefault() * o.Price.GetValueOrDefault());
                    SumParentQd(o);
                }
                // The return skips the later field checks once a price field has been handled.
                qdGrid.RefreshData();
                return;
            }
            if (b == StringTable.StringLookup.Get(7198))
            {
                TenderBillTools.ResetQdSourcePath(o, qdList);
            }
        }
        /// <summary>
        /// 工程量清单单价分析表数据修改
        /// </summary>
        /// <param name="o"></param>
        /// <param name="b"></param>
        private void QdDjfxValueChanged(ZcbqdProjectTable o, string b)
        {
            // An edit of any of these seven looked-up fields recomputes ExtensivePrice, then the
            // bill item's Price and Total from all of its analysis rows.
            if (b == StringTable.StringLookup.Get(7142) || b == StringTable.StringLookup.Get(7162) || b == StringTable.StringLookup.Get(8224) || b == StringTable.StringLookup.Get(8246) || b == StringTable.StringLookup.Get(8268) || b == StringTable.StringLookup.Get(8292) || b == StringTable.StringLookup.Get(8312))
            {
                SumExtensivePrice(o);
                analysisGrid.RefreshData();
                SumQdPrice(o.BillItemId);
            }
        }
        private void QdDjfxRgValueChanged(ZcbqdProjectTable o, string b)
        {
            // Money becomes WorkDay × Price with missing values as zero, so 2.5 × 80 gives
            // CalcHlp.Det2(200). Then the parent analysis row's labour total is re-summed.
            if (b == StringTable.StringLookup.Get(8328) || b == StringTable.StringLookup.Get(6986))
            {
                o.Money = CalcHlp.Det2(o.WorkDay.GetValueOrDefault() * o.Price.GetValueOrDefault());
                laborGrid.RefreshData();
                SumQdDjfxRg(GetParentDjfx(o));
            }
        }
        private void QdDjfxZcValueChanged(ZcbqdProjectTable o, string b)
        {
            // MaterialCost becomes MaterialNumber × Price, so 4 × 12.5 gives CalcHlp.Det2(50).
            // Then the parent analysis row is re-summed.
            if (b == StringTable.StringLookup.Get(8346) || b == StringTable.StringLookup.Get(6986))
            {
                o.MaterialCost = CalcHlp.Det2(o.MaterialNumber.GetValueOrDefault() * o.Price.GetValueOrDefault());
                materialGrid.RefreshData();
                SumQdDjfxZc(GetParentDjfx(o));
            }
        }
        /// <summary>
        /// 工程量清单单价分析表_人工费数据修改后执行
        /// </summary>
        /// <param name="o"></param>
        private void AfterQdDjfxRgChanged(ZcbqdProjectTable o)
        {
            // Called after a labour row is removed; the removed row's Fxid still finds its
            // analysis row.
            SumQdDjfxRg(GetParentDjfx(o));
        }
        /// <summary>
        /// 工程量清单单价分析表_主材费数据修改后执行
        /// </summary>
        /// <param name="o"></param>
        private void AfterQdDjfxZcChanged(ZcbqdProjectTable o)
        {
            // Called after a material row is removed; the removed row's Fxid still finds its
            // analysis row.
            SumQdDjfxZc(GetParentDjfx(o));
        }
        /// <summary>
        /// 修改人工费后刷新上级单价分析表数据
        /// </summary>
        /// <param name="o"></param>
        private void SumQdDjfxRg(ZcbqdProjectTable o)
        {
            // A null parent stops the chain. Otherwise RgfTotal is summed from Money over
            // currentLaborList, the rows now shown, and then ExtensivePrice, the grid and the bill
            // item follow in that order, because each step reads the one before.
            if (o != null)
            {
                //重新计算
                o.RgfTotal = currentLaborList.Where(p => p.Fxid == o.Id).Sum(s => s.Money.GetValueOrDefault());
                SumExtensivePrice(o);
                analysisGrid.RefreshData();
                SumQdPrice(o.BillItemId);
            }
        }
        /// <summary>
        /// 修改材料费主材费后刷新上级单价分析表数据
        /// </summary>
        /// <param name="o"></param>
        private void SumQdDjfxZc(ZcbqdProjectTable o)
        {
            // Same chain for material rows. ClfTotal is summed from MaterialCost over
            // currentMaterialList before ExtensivePrice and the bill item are recomputed.
            if (o != null)
            {
                //重新计算
                o.ClfTotal = currentMaterialList.Where(p => p.Fxid == o.Id).Sum(s => s.MaterialCost.GetValueOrDefault());
                SumExtensivePrice(o);
                analysisGrid.RefreshData();
                SumQdPrice(o.BillItemId);
            }
        }
        /// <summary>
        /// 根据单价分析表重新计算工程量清单单价及合价
        /// </summary>
        private void SumQdPrice(string qdid)
        {
            // Price becomes the sum of ExtensivePrice over every analysis row of the item in
            // analysisList, so 30 + 45 gives 75. With Number 4, Total is CalcHlp.Det2(300). The
            // new total then rolls up the ancestors.
            var parent = qdList.FirstOrDefault(x => x.Id == qdid);
            if (parent != null)
            {
                parent.Price = analysisList.Where(x => x.BillItemId == qdid).Sum(i => i.ExtensivePrice.GetValueOrDefault());
                parent.Total = CalcHlp.Det2(parent.Price.GetValueOrDefault() * parent.Number.GetValueOrDefault());
                SumParentQd(parent);
                qdGrid.RefreshData();
            }
        }
        /// <summary>
        /// 逐级向上统计工程量清单合价
        /// </summary>
        /// <param name="o"></param>
        private void SumParentQd(ZcbqdProjectTable o)
        {
            // Recursive roll-up. Each parent's total is rebuilt from its direct children, and then
            // the same is done for that parent's parent, until GetParentQd returns null.
            var parent = GetParentQd(o);
            if (parent != null)
            {
                // Only direct children, whose Pid equals the parent's Id, are summed, with missing
                // totals as zero.
                var totalPrice = CalcHlp.Det2(qdList.Where(p => p.Pid == parent.Id).Sum(s => s.Total.GetValueOrDefault()));
                // With Number set, Price is the total per unit and Total is recomputed from it.
                // Children of 100 and 50 with Number 2 give Price CalcHlp.Det2(75) and Total
                // CalcHlp.Det2(150).
                if (parent.Number.GetValueOrDefault() != decimal.Zero)
                {
                    parent.Price = CalcHlp.Det2(totalPrice / parent.Number.GetValueOrDefault());
                    parent.Total = CalcHlp.Det2(parent.Price.Value * parent.Number.GetValueOrDefault());
                }
                else
                {
                    // With Number zero or missing there is no unit price, so Price is cleared and
                    // Total keeps the children's sum.
                    parent.Price = null;
                    parent.Total = totalPrice;
                }
                SumParentQd(parent);
            }
        }
        /// <summary>
        /// 统计计算综合单价
        /// </summary>
        /// <param name="o"></param>
        private void SumExtensivePrice(ZcbqdProjectTable o)
        {
            if (o != null)
            {
                // ExtensivePrice is the sum of seven cost fields, each missing one counting as
                // zero. For example, RgfTotal 10, ClfTotal 20 and 5 in each of the other five
                // fields give 55.
                o.ExtensivePrice = o.RgfTotal.GetValueOrDefault()
                    + o.ClfTotal.GetValueOrDefault()
                    + o.JxsyfCost.GetValueOrDefault()
                    + o.OtherCost.GetValueOrDefault()
                    + o.ManageCost.GetValueOrDefault()
                    + o.RateCost.GetValueOrDefault()
                    + o.Profit.GetValueOrDefault();
            }
        }
        /// <summary>
        /// 获取上级工程量清单
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        private ZcbqdProjectTable GetParentQd(ZcbqdProjectTable o)
        {
            if (o != null)
            {
                // For bill items the parent is the Pid row. For analysis rows it is the owning
                // bill item through BillItemId, which lets SumParentQd start from an analysis row
                // too. Any other type returns null and ends the roll-up.
                if (o.EqdFileType == ZcbqdFileType.工程量清单)
                {
                    //工程量清单项，需要将下级子数据的总价更新更新上级总价数据
                    return qdList.FirstOrDefault(x => x.Id == o.Pid);
                }
                else if (o.EqdFileType == ZcbqdFileType.工程量清单单价分析表)
                {
                    //工程量清单单价分析表，需要将上级工程量清单的单价以及总价修改
                    return qdList.FirstOrDefault(x => x.Id == o.BillItemId);
                }
            }
            return null;
        }
        /// <summary>
        /// 获取上级单价分析表数据
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        private ZcbqdProjectTable GetParentDjfx(ZcbqdProjectTable o)
        {
            if (o != null)
            {
                // For an analysis row this gives its tree parent by Pid. For labour and material
                // rows it gives the owning analysis row by Fxid, which is what SumQdDjfxRg and
                // SumQdDjfxZc need.
                if (o.EqdFileType == ZcbqdFileType.工程量清单单价分析表)
                {
                    return analysisList.FirstOrDefault(x => x.Id == o.Pid);
                }
                else if (o.EqdFileType == ZcbqdFileType.工程量清单单价分析表_人工费 || o.EqdFileType == ZcbqdFileType.工程量清单单价分析表_材料费_主材费)
                {
                    return analysisList.FirstOrDefault(x => x.Id == o.Fxid);
                }
            }
            return null;
        }
        /// <summary>
        /// 工程量清单是否存在单价分析表数据
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        private bool HasQdDjfx(ZcbqdProjectTable o)
        {
            // A null item is reported as having no analysis rows.
            return o != null && analysisList.Exists(x => x.BillItemId == o.Id);
        }
        /// <summary>
        /// 是否存在下级数据
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        private bool HasChildren(ZcbqdProjectTable o)
        {
            // Bill items are checked against qdList, and the other three listed types against
            // analysisList, by Pid. A null item or any other type gives false.
            if (o != null)
            {
                switch (o.EqdFileType)
                {
                    case ZcbqdFileType.工程量清单:
                        return qdList.Exists(x => x.Pid == o.Id);
                    case ZcbqdFileType.工程量清单单价分析表:
                        return analysisList.Exists(x => x.Pid == o.Id);
                    case ZcbqdFileType.工程量清单单价分析表_人工费:
                        return analysisList.Exists(x => x.Pid == o.Id);
                    case ZcbqdFileType.工程量清单单价分析表_材料费_主材费:
                        return analysisList.Exists(x => x.Pid == o.Id);
                }
            }
            return false;
        }
        /// <summary>
        /// 单价分析表是否存在人工费数据
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        private bool HasQdDjfxRg(ZcbqdProjectTable o)
        {
            // Expects a non-null row; AnalysisTreeView_ShowingEditor uses it to lock a column of
            // analysis rows that have labour rows.
            return laborList.Exists(x => x.Fxid == o.Id);
        }
        /// <summary>
        /// 单价分析表是否存在主材费数据
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        private bool HasQdDjfxZc(ZcbqdProjectTable o)
        {
            // Expects a non-null row; it locks another analysis column while material rows exist.
            return materialList.Exists(x => x.Fxid == o.Id);
        }
        /// <summary>
        /// 根据id获取相关联数据
        /// </summary>
        /// <param name="id"></param>
        /// <param name="list"></param>
        /// <returns></returns>
        private List<ZcbqdProjectTable> GetLinkData(string id, List<ZcbqdProjectTable> list)
        {
            // Returns the row and all its descendants in pre-order, or an empty list when id is
            // not in list.
            var result = new List<ZcbqdProjectTable>();
            CollectLinkData(list.FirstOrDefault(x => x.Id == id), list, result);
            return result;
        }
        /// <summary>
        /// 递归收集节点及其所有下级节点
        /// </summary>
        /// <param name="o"></param>
        /// <param name="list"></param>
        /// <param name="result"></param>
        private void CollectLinkData(ZcbqdProjectTable o, List<ZcbqdProjectTable> list, List<ZcbqdProjectTable> result)
        {
            if (o != null)
            {
                result.Add(o);
                // Children are copied with ToList before recursing. For A with children B and C,
                // and D under B, the result is A, B, D, C.
                foreach (var child in list.Where(x => x.Pid == o.Id).ToList())
                {
                    CollectLinkData(child, list, result);
                }
            }
        }
        /// <summary>
        /// 根据分项id删除人工费数据
        /// </summary>
        /// <param name="fxid"></param>
        private void DeleteQdDjfxRgByFxid(string fxid)
        {
            //删除工程量清单单价分析表人工费数据
            foreach (var item in laborList.Where(x => x.Fxid == fxid).ToList())
            {
                // ToList takes a snapshot, so removing rows from laborList inside the loop does
                // not disturb the enumeration.
                RemoveQdDjfxRg(item);
            }
        }
        /// <summary>
        /// 根据id删除人工费数据
        /// </summary>
        /// <param name="id"></param>
        private void DeleteQdDjfxRgById(string id)
        {
            var fxrgItem = laborList.FirstOrDefault(x => x.Id == id);
            // A missing id gives null, which RemoveQdDjfxRg ignores.
            RemoveQdDjfxRg(fxrgItem);
        }
        /// <summary>
        /// 删除工程量清单单价分析表人工费数据
        /// </summary>
        /// <param name="o"></param>
        private void RemoveQdDjfxRg(ZcbqdProjectTable o)
        {
            if (o != null)
            {
                laborList.Remove(o);
                // currentLaborList can be null after the analysis selection was cleared, hence the
                // null-conditional call.
                currentLaborList?.Remove(o);
            }
        }
        /// <summary>
        /// 根据分项id删除主材费数据
        /// </summary>
        /// <param name="fxid"></param>
        private void DeleteQdDjfxZcByFxid(string fxid)
        {
            //删除工程量清单单价分析表主材费数据
            foreach (var item in materialList.Where(x => x.Fxid == fxid).ToList())
            {
                // Iterates over a snapshot so materialList can be changed inside the loop.
                RemoveQdDjfxZc(item);
            }
        }
        /// <summary>
        /// 根据id删除主材费数据
        /// </summary>
        /// <param name="id"></param>
        private void DeleteQdDjfxZcById(string id)
        {
            var fxzcItem = materialList.FirstOrDefault(x => x.Id == id);
            // A missing id gives null, which RemoveQdDjfxZc ignores.
            RemoveQdDjfxZc(fxzcItem);
        }
        /// <summary>
        /// 删除清单单价分析表主材费数据
        /// </summary>
        /// <param name="o"></param>
        private void RemoveQdDjfxZc(ZcbqdProjectTable o)
        {
            if (o != null)
            {
                materialList.Remove(o);
                // currentMaterialList can be null after the analysis selection was cleared.
                currentMaterialList?.Remove(o);
            }
        }
        /// <summary>
        /// 删除工程量清单相关的单价分析表数据
        /// </summary>
        /// <param name="qdid"></param>
        private void DeleteQdDjfxByQdid(string qdid)
        {
            //删除工程量清单单价分析表数据
            foreach (var item in analysisList.Where(x => x.BillItemId == qdid).ToList())
            {
                // Each removal also drops the analysis row's labour and material rows.
                RemoveQdDjfx(item);
            }
        }
        /// <summary>
        /// 删除工程量清单相关的暂估价数据
        /// </summary>
        /// <param name="qdid"></param>
        private void DeleteZgjByQdid(string qdid)
        {
            // ToArray takes a snapshot of the matches so fileInfo.ZgjList can be changed inside
            // the loop.
            foreach (var item in fileInfo.ZgjList.Where(x => x.BillItemId == qdid).ToArray())
            {
                fileInfo.ZgjList.Remove(item);
            }
        }
        private void DeleteQdDjfxById(string id)
        {
            var item = analysisList.FirstOrDefault(x => x.Id == id);
            RemoveQdDjfx(item);
        }
        /// <summary>
        /// 删除单价分析表数据并关联数据一起删除
        /// </summary>
        /// <param name="o"></param>
        private void RemoveQdDjfx(ZcbqdProjectTable o)
        {
            // Expects a non-null row. The row leaves both the master and the filtered analysis
            // lists, and then its labour and material rows, found by Fxid, are removed too.
            analysisList.Remove(o);
            currentAnalysisList.Remove(o);
            DeleteQdDjfxRgByFxid(o.Id);
            DeleteQdDjfxZcByFxid(o.Id);
        }
        private void DeleteQdLinkData(string id)
        {
            // list is in pre-order, so walking it backwards removes descendants before their
            // ancestors. For A, B, D, C the order is C, D, B, A.
            var list = GetLinkData(id, qdList);
            for (int i = list.Count - 1; i >= 0; i--)
            {
                RemoveQd(list[i]);
            }
        }
        private void RemoveQd(ZcbqdProjectTable o)
        {
            // Besides the bill item itself, its analysis rows (with their labour and material
            // rows) and its entries in fileInfo.ZgjList are removed.
            qdList.Remove(o);
            //删除对应的清单单价分析表
            DeleteQdDjfxByQdid(o.Id);
            //删除清单关联的暂估价数据
            DeleteZgjByQdid(o.Id);
        }
        /// <summary>
        /// 基础工程量清单list
        /// </summary>
        private List<ZcbqdProjectTable> BaseQdList
        {
            get
            {
                // Loaded lazily from TenderBillTools, and loaded again whenever the cached list is
                // null or empty.
                if (baseQdList == null || baseQdList.Count == 0)
                {
                    baseQdList = TenderBillTools.GetBaseQdList();
                }
                return baseQdList;
            }
        }
        /// <summary>
        /// 自主新增清单
        /// </summary>
        /// <param name="qds"></param>
        public void AddQds(List<ZcbqdProjectTable> qds)
        {
            //新增前的最后一行
            var last = qdList.LastOrDefault();
            // last is the final row before the additions. Afterwards focus moves to the new final
            // row only if it changed, so a batch that adds nothing keeps the current focus.
            foreach (var item in qds)
            {
                AddQdItem(item);
            }
            qdGrid.RefreshData();
            //聚焦到最后一行数据
            var lastNode = qdList.LastOrDefault();
            if (lastNode != null && lastNode != last)
            {
                qdTreeView.FocusedNode = qdTreeView.GetNodeByKeyValue(lastNode.Id);
            }
        }
        /// <summary>
        /// 添加一条清单项记录
        /// </summary>
        /// <param name="o"></param>
        private void AddQdItem(ZcbqdProjectTable o)
        {
            //所有父级
            var parentList = GetParentLinkedList(o);
            var itemType = o.EqdFileType;
            // parent starts at an existing top node of the same EqdFileType, so items of one type
            // share one top node.
            var parent = qdList.FirstOrDefault(x => x.IsTopNode && x.EqdFileType == itemType);
            // The chain runs from the dictionary root down to the item. Each level is either
            // matched to an existing row under the current parent or copied in, and it becomes the
            // parent of the next level. For a chain of A (top), B, C where A and B already exist,
            // only C is copied.
            for (var i = 0; i < parentList.Count; i++)
            {
                var item = parentList[i];
                ZcbqdProjectTable cur;
                if (item.IsTopNode)
                {
                    if (parent == null)
                    {
                        // A top node is copied only when none of this type exists yet; otherwise
                        // the existing one stays as parent.
                        cur = item.Copy();
                        qdList.Add(cur);
                        parent = cur;
                    }
                }
                else
                {
                    // Matching by SourcePath under the current parent keeps shared ancestors from
                    // being added twice when several items are added.
                    var yetCur = qdList.FirstOrDefault(x => x.Pid == parent.Id && x.SourcePath == item.SourcePath);
                    if (yetCur != null)
                    {
                        parent = yetCur;
                    }
                    else
                    {
                        cur = item.Copy();
                        // The copy is reparented to the row in qdList, not to the dictionary
                        // parent's Id.
                        cur.Pid = parent.Id;
                        // A negative index from GetQdInsertIndex means append.
                        var i2 = GetQdInsertIndex(parent, cur);
                        if (i2 < 0)
                        {
                            qdList.Add(cur);
                        }
                        else
                        {
                            qdList.Insert(i2, cur);
                        }
                        parent = cur;
                    }
                }
            }
        }
        /// <summary>
        /// 查询工程量清单添加位置
        /// </summary>
        /// <param name="o"></param>
        /// <param name="p"></param>
        /// <returns></returns>
        private int GetQdInsertIndex(ZcbqdProjectTable o, ZcbqdProjectTable p)
        {
            //上级节点下所有子集
            var foo = qdList.FindIndex(x => x.Pid == o.Id && string.Compare(x.SubId, p.SubId) >= 0);
            // foo is the first index in qdList of a child of o whose SubId compares at or after
            // p's SubId. A match above index 0 yields foo - 1; no match, or a match at index 0,
            // yields -1, which AddQdItem treats as append.
            if (foo > 0 && foo < qdList.Count)
            {
                return foo - 1;
            }
            return -1;
        }
        /// <summary>
        /// 当前清单的上级父清单，顶层父清单返回Null
        /// </summary>
        /// <param name="qd"></param>
        /// <returns></returns>
        public ZcbqdProjectTable GetParentInDict(ZcbqdProjectTable qd)
        {
            // The parent is looked up in BaseQdList, not qdList. A row with no Pid, or with a Pid
            // that is absent there, has no parent.
            if (qd != null && !string.IsNullOrEmpty(qd.Pid))
            {
                return BaseQdList.FirstOrDefault(x => x.Id == qd.Pid);
            }
            return null;
        }
        /// <summary>
        /// 清单项链表
        /// </summary>
        /// <param name="qd"></param>
        /// <returns></returns>
        public List<ZcbqdProjectTable> GetParentLinkedList(ZcbqdProjectTable qd)
        {
            var result = new List<ZcbqdProjectTable>();
            // Ancestors are inserted at the front, so the list ends up root first and qd last. A
            // row with no parent gives a one-element list.
            result.Insert(0, qd);
            var parent = GetParentInDict(qd);
            while (parent != null)
            {
                result.Insert(0, parent);
                parent = GetParentInDict(parent);
            }
            return result;
        }
        public QuantityPage()
        {
            // The lists start empty so that lookups made before SetDataSource find nothing rather
            // than fail on null.
            qdList = new List<ZcbqdProjectTable>();
            analysisList = new List<ZcbqdProjectTable>();
            laborList = new List<ZcbqdProjectTable>();
            materialList = new List<ZcbqdProjectTable>();
            currentAnalysisList = new List<ZcbqdProjectTable>();
            currentLaborList = new List<ZcbqdProjectTable>();
            currentMaterialList = new List<ZcbqdProjectTable>();
            QdItemMenuVisibility = Visibility.Collapsed;
            InitializeComponent();
        }
        /// <summary>
        /// 设置数据源
        /// </summary>
        /// <param name="eQdFileInfo"></param>
        public void SetDataSource(EZcbFileInfo eQdFileInfo)
        {
            this.fileInfo = eQdFileInfo;
            // The master lists become the file's own list objects, not copies, so every edit here
            // changes fileInfo. The later in-place Clear and AddRange calls keep that link.
            qdList = fileInfo.QdList;
            analysisList = fileInfo.QddjfxList;
            laborList = fileInfo.QddjfxrgList;
            materialList = fileInfo.QddjfxclList;
            // QdTableOpr is hidden when FileType is 2; that file type also restricts editing in
            // QdTreeView_ShowingEditor.
            QdTableOpr.Visible = (fileInfo.FileType != 2);
            // Focusing the first row here loads every lower grid.
            RefreshQdList();
        }
        /// <summary>
        /// 工程量清单选中行发生变化
        /// </summary>
        /// <param name="o"></param>
        /// <param name="p"></param>
        private void QdTreeView_FocusedRowChanged(object o, FocusedRowChangedEventArgs p)
        {
            // A row that is not a ZcbqdProjectTable becomes null. The setter then cascades to the
            // lower grids.
            CurQd = p.NewRow == null ? null : p.NewRow as ZcbqdProjectTable;
        }
        /// <summary>
        /// 单价分析表选中行发生变化
        /// </summary>
        /// <param name="o"></param>
        /// <param name="p"></param>
        private void AnalysisTreeView_FocusedRowChanged(object o, FocusedRowChangedEventArgs p)
        {
            // Changing the analysis focus reloads the labour and material grids through the
            // setter.
            CurrentAnalysis = p.NewRow == null ? null : p.NewRow as ZcbqdProjectTable;
        }
        /// <summary>
        /// 单价分析表_人工费选中行发生变化
        /// </summary>
        /// <param name="o"></param>
        /// <param name="p"></param>
        private void LaborTreeView_FocusedRowChanged(object o, FocusedRowChangedEventArgs p)
        {
            CurrentLabor = p.NewRow == null ? null : p.NewRow as ZcbqdProjectTable;
        }
        /// <summary>
        /// 单价分析表_主材费选中行发生变化
        /// </summary>
        /// <param name="o"></param>
        /// <param name="p"></param>
        private void MaterialTreeView_FocusedRowChanged(object o, FocusedRowChangedEventArgs p)
        {
            CurrentMaterial = p.NewRow == null ? null : p.NewRow as ZcbqdProjectTable;
        }
        /// <summary>
        /// 单价分析表编辑状态判断
        /// </summary>
        /// <param name="o"></param>
        /// <param name="p"></param>
        private void AnalysisTreeView_ShowingEditor(object o, TreeListShowingEditorEventArgs p)
        {
            // The column named by entry 7142 is made read-only while the row has labour rows, and
            // the column named by entry 7162 while it has material rows.
            var qd = p.Node.Content as ZcbqdProjectTable;
            if (qd != null)
            {
                var flag = false;
                var fieldName = p.Column.FieldName;
                if (fieldName == StringTable.StringLookup.Get(7142))
                {
                    flag = HasQdDjfxRg(qd);
                }
                else if (fieldName == StringTable.StringLookup.Get(7162))
                {
                    flag = HasQdDjfxZc(qd);
                }
                if (flag)
                {
                    p.Cancel = true;
                }
            }
        }
        /// <summary>
        /// 工程量清单编辑状态判断
        /// </summary>
        /// <param name="o"></param>
        /// <param name="p"></param>
        private void QdTreeView_ShowingEditor(object o, TreeListShowingEditorEventArgs p)
        {
            var qd = p.Node.Content as ZcbqdProjectTable;
            if (qd == null)
            {
                return;
            }
            // Top nodes allow editing only in the fields named by entries 7182 and 7198.
            if (qd.IsTopNode && p.Column.FieldName != StringTable.StringLookup.Get(7182) && p.Column.FieldName != StringTable.StringLookup.Get(7198))
            {
                p.Cancel = true;
            }
            var fieldName = p.Column.FieldName;
            // The field named by entry 6986 is locked for top nodes, for items with children and
            // for items with analysis rows. The early return means the FileType 2 rule below does
            // not apply to this field.
            if (fieldName == StringTable.StringLookup.Get(6986))
            {
                if (qd.IsTopNode || HasChildren(qd) || HasQdDjfx(qd))
                {
                    p.Cancel = true;
                }
                return;
            }
            // In FileType 2 files every field except the one named by entry 7182 is read-only,
            // which can also cancel edits that the top-node rule above allowed.
            if (fieldName != StringTable.StringLookup.Get(7182) && fileInfo.FileType == 2)
            {
                p.Cancel = true;
            }
        }
        /// <summary>
        /// 单元格值修改
        /// </summary>
        /// <param name="o"></param>
        /// <param name="p"></param>
        private void QdTreeView_CellValueChanged(object o, TreeListCellValueChangedEventArgs p)
        {
            // The edited row and its column's FieldName are passed to QdValueChanged for
            // recalculation.
            var qd = p.Row as ZcbqdProjectTable;
            if (qd != null)
            {
                QdValueChanged(qd, p.Column.FieldName);
            }
        }
        /// <summary>
        /// 单价分析表值修改
        /// </summary>
        /// <param name="o"></param>
        /// <param name="p"></param>
        private void AnalysisTreeView_CellValueChanged(object o, TreeListCellValueChangedEventArgs p)
        {
            var qd = p.Row as ZcbqdProjectTable;
            if (qd != null)
            {
                // Analysis edits go to QdDjfxValueChanged, which may re-price the bill item.
                QdDjfxValueChanged(qd, p.Column.FieldName);
            }
        }
        /// <summary>
        /// 人工费值修改
        /// </summary>
        /// <param name="o"></param>
        /// <param name="p"></param>
        private void LaborTreeView_CellValueChanged(object o, TreeListCellValueChangedEventArgs p)
        {
            var qd = p.Row as ZcbqdProjectTable;
            if (qd != null)
            {
                // Labour edits recompute Money and then the parent analysis row.
                QdDjfxRgValueChanged(qd, p.Column.FieldName);
            }
        }
        /// <summary>
        /// 材料费值修改
        /// </summary>
        /// <param name="o"></param>
        /// <param name="p"></param>
        private void MaterialTreeView_CellValueChanged(object o, TreeListCellValueChangedEventArgs p)
        {
            var qd = p.Row as ZcbqdProjectTable;
            if (qd != null)
            {
                // Material edits recompute MaterialCost and then the parent analysis row.
                QdDjfxZcValueChanged(qd, p.Column.FieldName);
            }
        }
        /// <summary>
        /// 新增同级工程量清单
        /// </summary>
        /// <param name="o"></param>
        /// <param name="p"></param>
        private void AddSameLevelQd_Click(object o, RoutedEventArgs p)
        {
            // The Tag of the clicked Hyperlink carries the row Id.
            var currentId = (o as Hyperlink).Tag.ToString();
            AddSameLevelQd(currentId);
        }
        /// <summary>
        /// 新增下级工程量清单
        /// </summary>
        /// <param name="o"></param>
        /// <param name="p"></param>
        private void AddChildQd_Click(object o, RoutedEventArgs p)
        {
            var currentId = (o as Hyperlink).Tag.ToString();
            AddChildQd(currentId);
        }
        /// <summary>
        /// 删除工程量清单
        /// </summary>
        /// <param name="o"></param>
        /// <param name="p"></param>
        private void DeleteQd_Click(object o, RoutedEventArgs p)
        {
            // The bill item and its whole subtree are deleted only after the user answers Yes.
            if (MessageBoxX.YesNo(StringTable.StringLookup.Get(6948)) == MsgBoxResult.Yes)
            {
                var currentId = (o as Hyperlink).Tag.ToString();
                DeleteQd(currentId);
            }
        }
        /// <summary>
        /// 新增工程量清单单价分析表
        /// </summary>
        /// <param name="o"></param>
        /// <param name="p"></param>
        private void AddDjfx_Click(object o, RoutedEventArgs p)
        {
            var currentId = (o as Hyperlink).Tag.ToString();
            AddQdDjfx(currentId);
        }
        private void DeleteDjfx_Click(object o, RoutedEventArgs p)
        {
            if (MessageBoxX.YesNo(StringTable.StringLookup.Get(7212)) == MsgBoxResult.Yes)
            {
                // After confirmation the analysis row is deleted along with its labour and
                // material rows.
                var currentId = (o as Hyperlink).Tag.ToString();
                DeleteQdDjfx(currentId);
            }
        }
        private void AddDjfxRg_Click(object o, RoutedEventArgs p)
        {
            var currentId = (o as Hyperlink).Tag.ToString();
            AddQdDjfxRg(currentId);
        }
        private void DeleteDjfxRg_Click(object o, RoutedEventArgs p)
        {
            if (MessageBoxX.YesNo(StringTable.StringLookup.Get(6948)) == MsgBoxResult.Yes)
            {
                var currentId = (o as Hyperlink).Tag.ToString();
                DeleteQdDjfxRg(currentId);
            }
        }
        private void AddDjfxZc_Click(object o, RoutedEventArgs p)
        {
            var currentId = (o as Hyperlink).Tag.ToString();
            AddQdDjfxZc(currentId);
        }
        private void DeleteDjfxZc_Click(object o, RoutedEventArgs p)
        {
            if (MessageBoxX.YesNo(StringTable.StringLookup.Get(6948)) == MsgBoxResult.Yes)
            {
                var currentId = (o as Hyperlink).Tag.ToString();
                DeleteQdDjfxZc(currentId);
            }
        }
        private void ExportQd_Click(object o, RoutedEventArgs p)
        {
            // Exports the bill tree view to Excel through ExcelHelper.
            ExcelHelper.ExportExcel(qdTreeView);
        }
        /// <summary>
        /// 文件导入----覆盖数据
        /// </summary>
        /// <param name="o"></param>
        /// <param name="p"></param>
        private void ImportQdCover_Click(object o, RoutedEventArgs p)
        {
            // Cover import replaces every bill item with rows read from an Excel file, and only
            // after the user confirms.
            if (MessageBoxX.YesNo(StringTable.StringLookup.Get(7262)) != MsgBoxResult.Yes)
            {
                return;
            }
            var filePath = "";
            var op = new System.Windows.Forms.OpenFileDialog
            {
                Filter = StringTable.StringLookup.Get(7378)
            };
            var result = op.ShowDialog();
            if (result != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }
            else
            {
                //获取程序根目录
                var path = string.Concat(AppDomain.CurrentDomain.BaseDirectory, StringTable.StringLookup.Get(7446));
                // The chosen file is copied into a folder under the application base directory,
                // overwriting any earlier copy with the same name, and is read from there.
                filePath = string.Concat(path, StringTable.StringLookup.Get(7482), op.SafeFileName);
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                File.Copy(op.FileName, filePath, true);
                var helper = new ReaderHelper(filePath);
                // The sheet named by entry 7488 is read. A null table or an empty first header
                // stops the import with a warning.
                var dt = helper.ExcelToDataTable(StringTable.StringLookup.Get(7488), 0);
                if (dt == null || dt.Columns[0].ColumnName.Equals(""))
                {
                    MessageBoxX.Warning(StringTable.StringLookup.Get(7504));
                    return;
                }
                List<ZcbqdProjectTable> qddata;
                // The first column header picks the converter. An exact match on one looked-up
                // text uses OwnDataConvert, a header containing another uses LiandDataConvert, and
                // anything else is rejected.
                if (dt.Columns[0].ColumnName == StringTable.StringLookup.Get(7550))
                {
                    qddata = ExcelHelper_Zcb.OwnDataConvert(dt);
                }
                else if (dt.Columns[0].ColumnName.Contains(StringTable.StringLookup.Get(7488)))
                {
                    qddata = ExcelHelper_Zcb.LiandDataConvert(dt);
                }
                else
                {
                    MessageBoxX.Warning(StringTable.StringLookup.Get(7560));
                    return;
                }
                if (qddata.Count > 0)
                {
                    fileInfo.IsNeedSave = true;
                    // qdList is cleared and refilled in place, so it stays the same object as
                    // fileInfo.QdList. RefreshQdList then focuses the first row.
                    qdList.Clear();
                    qdList.AddRange(qddata);
                    RefreshQdList();
                    MessageBoxX.Info(StringTable.StringLookup.Get(7588));
                }
                else
                {
                    MessageBoxX.Warning(StringTable.StringLookup.Get(7602));
                }
                // The temporary copy is removed through DeleteFile, which logs a failure rather
                // than throwing.
                DeleteFile(filePath);
            }
        }
        private void ExportDjfx_Click(object o, RoutedEventArgs p)
        {
            ExcelHelper.ExportExcel(analysisTreeView);
        }
        /// <summary>
        /// 文件导入----单价分析表数据
        /// </summary>
        /// <param name="o"></param>
        /// <param name="p"></param>
        private void ImportQdLink_Click(object o, RoutedEventArgs p)
        {
            // Link import replaces all analysis, labour and material rows with rows from an Excel
            // file and re-prices the bill items they belong to.
            if (MessageBoxX.YesNo(StringTable.StringLookup.Get(7628)) != MsgBoxResult.Yes)
            {
                return;
            }
            var filePath = "";
            var op = new System.Windows.Forms.OpenFileDialog
            {
                Filter = StringTable.StringLookup.Get(7760)
            };
            var result = op.ShowDialog();
            if (result != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }
            else
            {
                //获取程序根目录
                var path = string.Concat(AppDomain.CurrentDomain.BaseDirectory, StringTable.StringLookup.Get(7446));
                filePath = string.Concat(path, StringTable.StringLookup.Get(7482), op.SafeFileName);
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                File.Copy(op.FileName, filePath, true);
                var helper = new ReaderHelper(filePath);
                var dt = helper.ExcelToDataTable(StringTable.StringLookup.Get(7488), 0);
                var qfxdata = new List<ZcbqdProjectTable>();
                if (dt == null || dt.Columns[0].ColumnName.Equals(""))
                {
                    MessageBoxX.Warning(StringTable.StringLookup.Get(7504));
                    return;
                }
                // Only a first header containing the text under entry 1766 is accepted; any other
                // layout is rejected with a warning.
                if (dt.Columns[0].ColumnName.Contains(StringTable.StringLookup.Get(1766)))
                {
                    qfxdata = ExcelHelper_Zcb.LiandDataConvert_Qdfx(dt);
                }
                else
                {
                    MessageBoxX.Warning(StringTable.StringLookup.Get(7560));
                    return;
                }
                if (qfxdata.Count > 0)
                {
                    // TenderBillTools.ResetQdfxRelationship links the imported rows to qdList.
                    // Imported rows of type 工程量清单 then give their ExtensivePrice as the Price of
                    // the bill item whose Id equals their BillItemId.
                    qfxdata = TenderBillTools.ResetQdfxRelationship(qfxdata, qdList);
                    foreach (ZcbqdProjectTable item in qfxdata.Where(w => w.EqdFileType == ZcbqdFileType.工程量清单).ToList())
                    {
                        var qdItem = qdList.FirstOrDefault(x => x.Id == item.BillItemId);
                        if (qdItem != null)
                        {
                            qdItem.Price = item.ExtensivePrice;
                            qdItem.Total = CalcHlp.Det2(qdItem.Price.GetValueOrDefault() * qdItem.Number.GetValueOrDefault());
                            SumParentQd(qdItem);
                        }
                    }
                    // The three lists are refilled in place by EqdFileType, so they stay shared
                    // with fileInfo.
                    analysisList.Clear();
                    analysisList.AddRange(qfxdata.Where(w => w.EqdFileType == ZcbqdFileType.工程量清单单价分析表).ToList());
                    laborList.Clear();
                    laborList.AddRange(qfxdata.Where(w => w.EqdFileType == ZcbqdFileType.工程量清单单价分析表_人工费).ToList());
                    materialList.Clear();
                    materialList.AddRange(qfxdata.Where(w => w.EqdFileType == ZcbqdFileType.工程量清单单价分析表_材料费_主材费).ToList());
                    // Each analysis row's ExtensivePrice is recomputed from its cost fields and
                    // its bill item is re-priced. An item with several rows is re-summed once per
                    // row and ends with the same result each time.
                    foreach (var item in analysisList)
                    {
                        //重新计算数据
                        SumExtensivePrice(item);
                        //重新计算清单数据
                        SumQdPrice(item.BillItemId);
                    }
                    // Reassigning CurQd reruns the setter, so the analysis, labour and material
                    // grids show the new rows.
                    CurQd = qdGrid.CurrentItem as ZcbqdProjectTable;
                    MessageBoxX.Info(StringTable.StringLookup.Get(7588));
                }
                else
                {
                    MessageBoxX.Warning(StringTable.StringLookup.Get(7602));
                }
                DeleteFile(filePath);
            }
        }
        private void QdTreeView_CustomCellAppearance(object o, CustomCellAppearanceEventArgs p)
        {
            // In every column except the one named by entry 7836, bill items that have an entry in
            // fileInfo.ZgjList get orange text (RGB 255, 102, 0).
            if (p.Property == TextBlock.ForegroundProperty && p.Column != null && p.Column.Name != StringTable.StringLookup.Get(7836))
            {
                var nodeInfo = qdTreeView.GetNodeByRowHandle(p.RowHandle)?.Content as ZcbqdProjectTable;
                if (nodeInfo != null && fileInfo.ZgjList.Any(x => x.BillItemId == nodeInfo.Id))
                {
                    p.Result = new SolidColorBrush(Color.FromRgb(255, 102, 0));
                    p.Handled = true;
                }
            }
        }
        public void ContextMenuInit(int fileType)
        {
            // Builds the bill grid's right-click menu with export, cover import and link import,
            // in that order.
            var rightMenu = new System.Windows.Controls.ContextMenu();
            var menu_Export = new System.Windows.Controls.MenuItem();
            menu_Export.Header = StringTable.StringLookup.Get(7860);
            menu_Export.Click += ExportQd_Click;
            var menu_ImportCover = new System.Windows.Controls.MenuItem();
            menu_ImportCover.Header = StringTable.StringLookup.Get(7878);
            menu_ImportCover.Click += ImportQdCover_Click;
            // Cover import is shown only when fileType is 1.
            menu_ImportCover.Visibility = (fileType == 1) ? Visibility.Visible : Visibility.Collapsed;
            var menu_ImportLink = new System.Windows.Controls.MenuItem();
            menu_ImportLink.Header = StringTable.StringLookup.Get(7900);
            menu_ImportLink.Click += ImportQdLink_Click;
            rightMenu.Items.Add(menu_Export);
            rightMenu.Items.Add(menu_ImportCover);
            rightMenu.Items.Add(menu_ImportLink);
            qdGrid.ContextMenu = rightMenu;
        }
        private void Code_DefaultButtonClick(object o, RoutedEventArgs p)
        {
        }
        private void SelectQds(List<ZcbqdProjectTable> qds)
        {
            // Forwards the chosen items to AddQds, which merges them into the tree under shared
            // ancestors.
            AddQds(qds);
        }
        /// <summary>
        /// 顶层节点设置不同背景色
        /// </summary>
        /// <param name="o"></param>
        /// <param name="p"></param>
        private void QdTreeView_CustomRowAppearance(object o, CustomRowAppearanceEventArgs p)
        {
            // Top nodes get a pale yellow background (RGB 255, 255, 204).
            if (p.Property == TextBlock.BackgroundProperty)
            {
                var nodeInfo = qdTreeView.GetNodeByRowHandle(p.RowHandle)?.Content as ZcbqdProjectTable;
                if (nodeInfo != null && nodeInfo.IsTopNode)
                {
                    p.Result = new SolidColorBrush(Color.FromRgb(255, 255, 204));
                    p.Handled = true;
                }
            }
        }
        /// <summary>
        /// 工程量清单数值保留两位精度校验
        /// </summary>
        /// <param name="o"></param>
        /// <param name="p"></param>
        private void Price_Validate(object o, ValidationEventArgs p)
        {
            // A null value passes. Otherwise a value with more than two decimal places, such as
            // 12.345, is rejected. Text that does not parse leaves val at 0 and passes this check.
            if (p.Value != null)
            {
                decimal.TryParse(p.Value.ToString(), out decimal val);
                if (TenderBillTools.GetNumberOfDecimalPlaces(val) > 2)
                {
                    p.IsValid = false;
                    p.ErrorContent = StringTable.StringLookup.Get(7930);
                    return;
                }
                if (o is TextEdit textEdit)
                {
                    var qdInfo = textEdit.Tag as ZcbqdProjectTable;
                    //第二版本只能编辑暂估价的数据，则数据验证为业主给定价一致
                    if (qdInfo != null && fileInfo.FileType == 2 && qdInfo.ProvisionalEstimatePrice != null && fileInfo.ZgjList.Any(x => x.BillItemId == qdInfo.Id))
                    {
                        // In FileType 2 files, an item that has a ProvisionalEstimatePrice and a
                        // ZgjList entry must keep exactly that price. The error text ends with the
                        // expected value.
                        if (val != qdInfo.ProvisionalEstimatePrice)
                        {
                            p.IsValid = false;
                            p.ErrorContent = $"{StringTable.StringLookup.Get(7962)}{qdInfo.ProvisionalEstimatePrice.ToString()}";
                            return;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 值修改后挂接校验
        /// </summary>
        /// <param name="o"></param>
        /// <param name="p"></param>
        private void Price_EditValueChanged(object o, EditValueChangedEventArgs p)
        {
            (o as TextEdit).Validate += Price_Validate;
        }
        /// <summary>
        /// 删除文件
        /// </summary>
        /// <param name="o"></param>
        private void DeleteFile(string o)
        {
            // Failures are logged with the stack trace and not rethrown, so the import that called
            // this still finishes.
            try
            {
                File.Delete(o);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(StringTable.StringLookup.Get(8014) + ex.StackTrace);
            }
        }
        private void Number_Validate(object o, ValidationEventArgs p)
        {
            if (p.Value != null)
            {
                // Same two-decimal rule as Price_Validate, without the provisional-price check.
                decimal.TryParse(p.Value.ToString(), out decimal val);
                if (TenderBillTools.GetNumberOfDecimalPlaces(val) > 2)
                {
                    p.IsValid = false;
                    p.ErrorContent = StringTable.StringLookup.Get(8044);
                    return;
                }
            }
        }
        private void Required_Validate(object o, ValidationEventArgs p)
        {
            if (o is TextEdit textEdit)
            {
                var qdInfo = textEdit.Tag as ZcbqdProjectTable;
                // Rows that are not top nodes need a value that is not blank after trimming; top
                // nodes may stay empty.
                if (qdInfo != null && !qdInfo.IsTopNode && (p.Value == null || string.IsNullOrEmpty(p.Value.ToString().Trim())))
                {
                    p.IsValid = false;
                    p.ErrorContent = StringTable.StringLookup.Get(8076);
                    return;
                }
            }
        }
    }
}
