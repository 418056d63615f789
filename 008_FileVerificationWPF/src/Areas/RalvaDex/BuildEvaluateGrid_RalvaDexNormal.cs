/*
 * Builds this area's evaluation tables as WPF grids by overriding the two grid-building entry
 * points of BuildEvaluateBuss. Each entry point checks the project's update version and passes the
 * grid, the XML node, the project edit info, three command names and the row collection to one of
 * four private static builders. Each builder clears GridTb, looks up the column definition by the
 * node's pid, writes a header row and then one grid row per PrimaryEvaluateInfo, merging cells of
 * rows that share Content, PSYS or PSFF. The Swb builders append a deviation-rate row, and the New
 * main builder adds add/delete buttons.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Xml.Linq;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModel;
using FileVerification.WPFBase.Core;
using FileVerification.WPFBase.CustomControls;

namespace FileVerification.WPF.Areas.RalvaDex
{
    /// <summary>
    /// 附件章评标表主体内容
    /// </summary>
    public class BuildEvaluateGrid_RalvaDexNormal : BuildEvaluateBuss
    {
        /// <summary>
        /// 附件章评标主体内容
        /// </summary>
        /// <param name="detailVm">视图实例</param>
        /// <param name="primaryEvaElement">节点元素</param>
        /// <param name="prjEditInfo">项目编辑实例</param>
        /// <param name="detailTable">节点的主体内容</param>
        /// <param name="GridTb">主体的Grid</param>
        /// <param name="tabId">表格ID</param>
        public override void BuildPrimaryEvaluateGrid(PrimaryEvaluateTableViewModel detailVm, XElement primaryEvaElement, ProjectEditInfo prjEditInfo, ThreadSafeObservableCollection<PrimaryEvaluateInfo> detailTable, Grid GridTb, string tabId = "")
        {
            // The version check picks the layout. When the project's current update version
            // compares true against "1.0.0.2.0", the extended builder is used. That builder adds a
            // row-operation column and a merge over the PSFF field. Otherwise the original layout
            // is drawn. The row actions (the view model's AddRow, DeleteRow, ExcuteHandle) are
            // passed unchanged to either builder.
            if (FormatHelper.SortIdxCompare(detailVm.CurrentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion, "1.0.0.2.0", false))
            {
                // The three strings arrive in BuildCpytPrimaryEvaluateGridNew as headAddBtnText,
                // headDelBtnText and bodyUPBtnText. The first two become the commands of the "+"
                // and "-" buttons it draws for rows whose PSYS is "AddRow".
                BuildCpytPrimaryEvaluateGridNew(GridTb, primaryEvaElement, prjEditInfo, "AddRow", "DeleteRow", "ExcuteHandle", detailTable);
            }
            else
            {
                // The older builder draws no operation column. It merges cells only by Content and
                // PSYS, so the same rows come out without button cells and without PSFF grouping.
                BuildCpytPrimaryEvaluateGrid(GridTb, primaryEvaElement, prjEditInfo, "AddRow", "DeleteRow", "ExcuteHandle", detailTable);
            }
        }
        /// <summary>
        /// 附件章评标主体内容
        /// </summary>
        /// <param name="detailVm">视图实例</param>
        /// <param name="primaryEvaElement">节点元素</param>
        /// <param name="prjEditInfo">项目编辑实例</param>
        /// <param name="detailTable">节点的主体内容</param>
        /// <param name="GridTb">主体的Grid</param>
        /// <param name="tabId">表格ID</param>
        public override void BuildPrimaryEvaluateSwbGrid(PrimaryEvaluateTableViewModel detailVm, XElement primaryEvaElement, ProjectEditInfo prjEditInfo, ThreadSafeObservableCollection<PrimaryEvaluateInfo> detailTable, Grid GridTb, string tabId = "")
        {
            // The same version test as the main grid decides whether the Swb grid also merges
            // cells by PSFF. The closing deviation-rate row is drawn on both paths.
            if (FormatHelper.SortIdxCompare(detailVm.CurrentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion, "1.0.0.2.0", false))
            {
                // BuildCpytPrimaryEvaluateSwbGridNew matches the older Swb builder except for its
                // extra "Addmodix" key and the PSFF-based span that goes with it.
                BuildCpytPrimaryEvaluateSwbGridNew(GridTb, primaryEvaElement, prjEditInfo, "AddRow", "DeleteRow", "ExcuteHandle", detailTable);
            }
            else
            {
                // Older Swb layout. Cells are merged by Content and PSYS only, and a row with
                // FieldCode "SwbFieldTags" still gets its composite label-plus-input cell.
                BuildCpytPrimaryEvaluateSwbGrid(GridTb, primaryEvaElement, prjEditInfo, "AddRow", "DeleteRow", "ExcuteHandle", detailTable);

            }
        }
        /// <summary>
        /// 创建附件章评标过程表
        /// </summary>
        /// <param name="GridTb"></param>
        /// <param name="primaryEvaElement"></param>
        /// <param name="prjEditInfo"></param>
        /// <param name="headAddBtnText"></param>
        /// <param name="headDelBtnText"></param>
        /// <param name="bodyUPBtnText"></param>
        /// <param name="MainAndSwbTable"></param>
        private static void BuildCpytPrimaryEvaluateGrid(System.Windows.Controls.Grid GridTb, XElement primaryEvaElement, ProjectEditInfo prjEditInfo, string headAddBtnText = null, string headDelBtnText = null, string bodyUPBtnText = null, ThreadSafeObservableCollection<PrimaryEvaluateInfo> MainAndSwbTable = null)
        {
            #region 主体内容
            // A null collection returns before GridTb is touched, so whatever the grid showed
            // before stays on screen. A null GridTb also does nothing, because all the work sits
            // inside the check that follows.
            if (MainAndSwbTable == null)
            {
                return;
            }
            if (GridTb != null)
            {
                // BeginInit defers layout work until the matching EndInit. Each exit path after
                // this point, including the early return for a missing table definition, calls
                // EndInit so the two calls stay balanced.
                GridTb.BeginInit();
                //先清空
                GridTb.Children.Clear();
                // Row and column definitions are cleared as well as the children. Each call
                // rebuilds the table from scratch, and leftover definitions from an earlier call
                // would otherwise shift every index used below.
                GridTb.RowDefinitions.Clear();
                GridTb.ColumnDefinitions.Clear();
                //内容
                var bodyBorder = new Border();
                // The whole inner grid sits inside this Border, which is the only child added to
                // GridTb. Top alignment keeps the table at the top when GridTb is taller than its
                // content.
                bodyBorder.VerticalAlignment = System.Windows.VerticalAlignment.Top;

                // The table definition is the first entry in AllProjectTableList whose Pid equals
                // the node's "pid" attribute. Its TabColumns order fixes the column order, and it
                // also fixes which dictionary key each column position is matched to further down.
                var cetablelist = prjEditInfo.AllProjectTableList.FirstOrDefault(p => p.Pid == XmlHelper.GetXmlAttributeValue(primaryEvaElement, "pid"));

                // With no matching definition, GridTb is left cleared and empty rather than
                // showing the previous table.
                if (cetablelist == null)
                {
                    GridTb.EndInit();
                    return;
                }
                //内容表格
                var cegridBody = new System.Windows.Controls.Grid();

                //ROW
                int rowIdx = 1,
                    cellIdx = 1,
                    rowNum = MainAndSwbTable.Count + 0;

                // Row 0 is the header row, 30 high. Data rows start at index 1, which is why
                // cellIdx starts at 1.
                TableHelper.InitRows(1, 30, cegridBody);

                // Because cellIdx is 1 here, this adds exactly rowNum rows. For example, 3 items
                // give rows 1 to 3 under the header.
                TableHelper.InitRows(cellIdx - 1 + rowNum, cegridBody);

                //Column
                foreach (var col in cetablelist.TabColumns)
                {
                    if (string.IsNullOrEmpty(col.Width))
                    {
                        TableHelper.InitColumns(1, 50, cegridBody);
                    }
                    else
                    {
                        TableHelper.InitColumns(1, Convert.ToDouble(col.Width) + 15, cegridBody, System.Windows.GridUnitType.Pixel);
                    }
                    // The header for the n-th column goes to row 0, column rowIdx - 1. Since
                    // rowIdx starts at 1, headers fill columns 0, 1, 2 and so on. After the loop,
                    // rowIdx is the column count plus one.
                    cegridBody.Children.Add(TableHelper.CreateTextBlock(col.Name, 0, rowIdx - 1, 1, 1, System.Windows.HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground));
                    rowIdx++;
                }
                // cenumIndex counts rows that start a Content group. The number shown in the
                // identity column is cellIdx, not this counter. In keyValues, each key names a
                // column role and each value names the row property a text box binds to. The key
                // at a column's position in this initializer decides that column's span rule.
                var cenumIndex = 1;
                //表格边框
                var keyValues = new Dictionary<string, string>()
                {
                    {"Identity", "Idx"},{"RowSpan","PRowSpan" },{"ColSpan","PColSpan" },{"OpinionForSwb","PSZB" },{"SelectItem","FileNodeNew" }
                };

                // Only the first SelectList entry with Type "0001" supplies the multi-select
                // options. Without such an entry the list stays empty, and the SelectItem column
                // falls back to a plain text box.
                var ceselectInfo = prjEditInfo.SelectList.Where(v => v.Type == "0001").FirstOrDefault();
                var celineidlist = new ObservableCollection<string>();
                if (ceselectInfo != null)
                {
                    foreach (var item in ceselectInfo.OptionList)
                    {
                        celineidlist.Add(item.Value);
                    }
                    // A blank choice is put first unless the options already contain one. Options
                    // "A","B" become "", "A", "B", while "A","" stay unchanged.
                    if (!celineidlist.Contains(""))
                    {
                        celineidlist.Insert(0, "");
                    }
                }

                // Each item becomes grid row cellIdx, in collection order. rowIdx is reset to 0
                // and then steps through the column positions, so inside this loop it is the grid
                // column.
                foreach (var itemRow in MainAndSwbTable)
                {
                    rowIdx = 0;
                    // clospan stays 0 and valid stays empty for every row. Both are passed
                    // unchanged into each CreateTextBox call below.
                    int clospan = 0;
                    string valid = string.Empty;
                    int rowSpan = 1;
                    int colspan = 1;
                    // This condition holds for every row, because cellIdx runs from 1 up to the
                    // collection's Count.
                    if (cellIdx <= MainAndSwbTable.Count)
                    {
                        // Content grouping: if SortIdxCompare(itemRow.Idx, x.Idx, false) is true
                        // for any other row with the same Content, this row gets -1 and draws no
                        // cell in the RowSpan column. Otherwise it counts the same-Content rows
                        // for which the reversed comparison is true, plus one for itself. Rows
                        // with an equal Idx are left out of both checks.
                        if (MainAndSwbTable.Any(x => x.Content == itemRow.Content && x.Idx != itemRow.Idx && FormatHelper.SortIdxCompare(itemRow.Idx, x.Idx, false)))
                        {
                            rowSpan = -1;
                        }
                        else
                        {
                            rowSpan = MainAndSwbTable.Count(x => x.Content == itemRow.Content && x.Idx != itemRow.Idx && FormatHelper.SortIdxCompare(x.Idx, itemRow.Idx, false)) + 1;
                        }
                        // PSYS grouping compares Idx as integers. For example, with Idx 1, 2, 3
                        // and PSYS "FixedRow", "FixedRow", "AddRow", row 1 gets 2, row 2 gets -1
                        // and row 3 gets 1. An Idx that is not an integer makes int.Parse throw
                        // FormatException.
                        if (MainAndSwbTable.Any(x => x.PSYS == itemRow.PSYS && x.Idx != itemRow.Idx && int.Parse(x.Idx) < int.Parse(itemRow.Idx)))
                        {
                            colspan = -1;
                        }
                        else
                        {
                            // The count includes every later row with the same PSYS, adjacent or
                            // not. Equal PSYS values separated by other rows still add to the
                            // first row's span.
                            colspan = MainAndSwbTable.Count(x => x.PSYS == itemRow.PSYS && x.Idx != itemRow.Idx && int.Parse(x.Idx) > int.Parse(itemRow.Idx)) + 1;
                        }
                    }
                    foreach (var itemColumn in cetablelist.TabColumns)
                    {
                        // Validation info is matched by column Id. Each non-identity column needs
                        // an entry here, because valinfo.Type is read straight away in the next
                        // branch.
                        ValidateInfo valinfo = prjEditInfo.ValidateList.FirstOrDefault(a => a.Id == itemColumn.Id);
                        // Identity columns skip the validation lookup result and show the running
                        // grid row number, whatever the row's Idx holds.
                        if (itemColumn.Identity)
                        {
                            //序号的先完成
                            if (rowSpan > 0)
                            {
                                cenumIndex++;
                            }
                            // cellIdx, not Idx, is displayed, so the numbers run 1, 2, 3 down the
                            // table even when Idx values have gaps.
                            cegridBody.Children.Add(TableHelper.CreateTextBlock((cellIdx).ToString(), cellIdx, rowIdx, 0.5, 0.5));
                        }
                        else if (string.IsNullOrEmpty(valinfo.Type) || valinfo.Type == "Text")
                        {
                            // By default a cell spans one unit. Only the column positions whose
                            // key is RowSpan or ColSpan take a computed group size.
                            var bodyrowSpan = 1;

                            // The key comes from the column's position, not its name. In this
                            // builder position 0 is Identity, 1 RowSpan, 2 ColSpan, 3
                            // OpinionForSwb and 4 SelectItem. A sixth column would index past the
                            // five keys.
                            if (keyValues.Keys.ToArray()[rowIdx] == "RowSpan")
                            {
                                bodyrowSpan = rowSpan;
                            }

                            // The PSYS group size goes into the same bodyrowSpan variable and the
                            // same CreateTextBox argument as the Content group size. Non-first
                            // rows get -1 and draw no cell in this column.
                            if (keyValues.Keys.ToArray()[rowIdx] == "ColSpan")
                            {
                                bodyrowSpan = colspan;
                            }

                            // With options available, the SelectItem column gets a multi-select
                            // combo box bound to FileNodeNew. Otherwise it gets a text box that is
                            // editable only when the row is enabled.
                            if (keyValues.Keys.ToArray()[rowIdx] == "SelectItem")
                            {
                                if (celineidlist.Count > 0)
                                {
                                    // The stored value is a semicolon-separated list, and empty
                                    // pieces are dropped: "A;;B;" selects A and B, and null
                                    // selects nothing.
                                    string[] model = (itemRow.FileNodeNew ?? "").Split(';').Where(x => !string.IsNullOrEmpty(x)).ToArray();
                                    CheckComboBoxData cCchkData = new CheckComboBoxData();
                                    cCchkData.Items = celineidlist;
                                    cCchkData.SelectItems = new ObservableCollection<string>(model);
                                    // The combo box edits FileNodeNew on itemRow. GridTb's
                                    // DataContext is passed in as well, so the control is built
                                    // with the hosting view model.
                                    cegridBody.Children.Add(TableHelper.CreateMultiComboBox(itemRow, "FileNodeNew", cellIdx, rowIdx, cCchkData, itemRow.FileNodeNew, 0, null, GridTb.DataContext));
                                }
                                else
                                {
                                    // The property bound here is looked up by the column's name in
                                    // keyValues. A column name that is not one of the keys makes
                                    // the indexer throw KeyNotFoundException.
                                    cegridBody.Children.Add(TableHelper.CreateTextBox(itemRow, keyValues[itemColumn.Name], cellIdx, rowIdx, clospan, valid, 0.5, 0.5, bodyrowSpan, 1, itemRow.IsEnabled, null, Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)), true, System.Windows.HorizontalAlignment.Left));
                                }
                            }
                            else
                            {
                                // In this builder the opinion column is the only one an enabled
                                // row can edit. Every other text column is read-only.
                                if (itemRow.IsEnabled && keyValues.Keys.ToArray()[rowIdx] == "OpinionForSwb")
                                {
                                    // A non-positive span marks a row inside a merged group. No
                                    // cell is added, and the first row's spanning cell covers this
                                    // one.
                                    if (bodyrowSpan > 0)
                                    {
                                        cegridBody.Children.Add(TableHelper.CreateTextBox(itemRow, keyValues[itemColumn.Name], cellIdx, rowIdx, clospan, valid, 0.5, 0.5, bodyrowSpan, 1, true, null, Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)), true, System.Windows.HorizontalAlignment.Left));
                                    }
                                }
                                else if (bodyrowSpan > 0)
                                {
                                    // Read-only cells are centred, except the opinion column,
                                    // which stays left-aligned in both states so its longer text
                                    // reads naturally.
                                    cegridBody.Children.Add(TableHelper.CreateTextBox(itemRow, keyValues[itemColumn.Name], cellIdx, rowIdx, clospan, valid, 0.5, 0.5, bodyrowSpan, 1, false, null, Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)), true, keyValues.Keys.ToArray()[rowIdx] == "OpinionForSwb" ? System.Windows.HorizontalAlignment.Left : System.Windows.HorizontalAlignment.Center));
                                }
                            }
                        }
                        else
                        {
                            // Columns whose validation type is neither empty nor "Text" get an
                            // empty text block, so the row keeps a cell in that position.
                            cegridBody.Children.Add(TableHelper.CreateTextBlock("", cellIdx, rowIdx, 0.5, 0.5));
                        }
                        // Move to the next column position. This counter also picks the next
                        // keyValues key.
                        rowIdx++;
                    }
                    // Move to the next grid row. After the last item, cellIdx is Count + 1.
                    cellIdx++;
                }
                // cegridBody was created above and is not null here. The inner grid is attached to
                // the Border, which becomes GridTb's only child.
                if (cegridBody != null)
                {
                    bodyBorder.Child = cegridBody;
                    //添加进主布局
                    GridTb.Children.Add(bodyBorder);
                }
                // Closes the BeginInit batch so the rebuilt grid is measured and laid out once.
                GridTb.EndInit();
            }
            #endregion
        }
        /// <summary>
        /// 创建附件章评标过程表-新流程
        /// </summary>
        /// <param name="GridTb"></param>
        /// <param name="primaryEvaElement"></param>
        /// <param name="prjEditInfo"></param>
        /// <param name="headAddBtnText"></param>
        /// <param name="headDelBtnText"></param>
        /// <param name="bodyUPBtnText"></param>
        /// <param name="MainAndSwbTable"></param>
        private static void BuildCpytPrimaryEvaluateGridNew(System.Windows.Controls.Grid GridTb, XElement primaryEvaElement, ProjectEditInfo prjEditInfo, string headAddBtnText = null, string headDelBtnText = null, string bodyUPBtnText = null, ThreadSafeObservableCollection<PrimaryEvaluateInfo> MainAndSwbTable = null)
        {
            #region 主体内容
            // Same flow as BuildCpytPrimaryEvaluateGrid, with three differences. There is an extra
            // Addmodix key merging cells by PSFF, editability depends on PSYS instead of
            // IsEnabled, and an operation column holds add/delete buttons for AddRow rows.
            if (MainAndSwbTable == null)
            {
                return;
            }
            if (GridTb != null)
            {
                GridTb.BeginInit();
                //先清空
                GridTb.Children.Clear();
                GridTb.RowDefinitions.Clear();
                GridTb.ColumnDefinitions.Clear();
                //内容
                var bodyBorder = new Border();
                bodyBorder.VerticalAlignment = System.Windows.VerticalAlignment.Top;

                // The definition lookup uses the pid attribute, as in the older builder. A missing
                // definition leaves GridTb cleared and empty.
                var cetablelist = prjEditInfo.AllProjectTableList.FirstOrDefault(p => p.Pid == XmlHelper.GetXmlAttributeValue(primaryEvaElement, "pid"));

                if (cetablelist == null)
                {
                    GridTb.EndInit();
                    return;
                }
                //内容表格
                var cegridBody = new System.Windows.Controls.Grid();

                //ROW
                int rowIdx = 1,
                    cellIdx = 1,
                    rowNum = MainAndSwbTable.Count;

                // Header row at index 0 with height 30. No extra row is reserved at the bottom,
                // because this builder adds no closing row.
                TableHelper.InitRows(1, 30, cegridBody);

                // Adds one row per item. For example, 5 items produce rows 1 to 5.
                TableHelper.InitRows(cellIdx - 1 + rowNum, cegridBody);

                //Column
                foreach (var col in cetablelist.TabColumns)
                {
                    if (string.IsNullOrEmpty(col.Width))
                    {
                        TableHelper.InitColumns(1, 50, cegridBody);
                    }
                    else
                    {
                        // Explicit widths are padded by 15 pixels, so "120" becomes 135. The
                        // unpadded value is given to each text box below as its width.
                        TableHelper.InitColumns(1, Convert.ToDouble(col.Width) + 15, cegridBody, System.Windows.GridUnitType.Pixel);
                    }
                    // The header goes to row 0, column rowIdx - 1. When the loop ends, rowIdx - 1
                    // equals the number of TabColumns, which is where the operation column header
                    // is placed next.
                    cegridBody.Children.Add(TableHelper.CreateTextBlock(col.Name, 0, rowIdx - 1, 1, 1, System.Windows.HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground));
                    rowIdx++;
                }
                //操作列
                if (MainAndSwbTable.Any(x => x.IsEnabled))
                {
                    // The operation column is defined only when at least one row is enabled. It is
                    // 100 pixels wide, and its header cell is a blank block with the header
                    // background.
                    TableHelper.InitColumns(1, 100, cegridBody, System.Windows.GridUnitType.Pixel);
                    var headBtnBorder = TableHelper.CreateTextBlock("", 0, rowIdx - 1, 1, 1, System.Windows.HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground);
                    cegridBody.Children.Add(headBtnBorder);
                }
                // Addmodix sits at position 2 in this initializer, so ColSpan moves to 3,
                // OpinionForSwb to 4 and SelectItem to 5. The TabColumns order must follow this
                // order for the span and role checks to match.
                var cenumIndex = 1;
                //表格边框
                var keyValues = new Dictionary<string, string>()
                {
                    {"Identity", "Idx"},{"RowSpan","PRowSpan" },{"Addmodix","PSFF" },{"ColSpan","PColSpan" },{"OpinionForSwb","PSZB" },{"SelectItem","FileNodeNew" }
                };

                // The option list is built as in the older builder: the first Type "0001" entry,
                // with a blank choice put first if missing.
                var ceselectInfo = prjEditInfo.SelectList.Where(v => v.Type == "0001").FirstOrDefault();
                var celineidlist = new ObservableCollection<string>();
                if (ceselectInfo != null)
                {
                    foreach (var item in ceselectInfo.OptionList)
                    {
                        celineidlist.Add(item.Value);
                    }
                    if (!celineidlist.Contains(""))
                    {
                        celineidlist.Insert(0, "");
                    }
                }

                // One grid row per item, with rowIdx reset to 0 and used as the column position,
                // as in the other builders.
                foreach (var itemRow in MainAndSwbTable)
                {
                    rowIdx = 0;
                    int clospan = 0;
                    string valid = string.Empty;
                    int rowSpan = 1;
                    int colspan = 1;
                    // SwbAddSpan is the PSFF group size. It uses the same first-row-spans,
                    // others-get-minus-one rule as the PSYS group.
                    int SwbAddSpan = 1;
                    if (cellIdx <= MainAndSwbTable.Count)
                    {
                        // Content grouping is unchanged from the older builder. The SortIdxCompare
                        // result decides which same-Content row is the first of its group.
                        if (MainAndSwbTable.Any(x => x.Content == itemRow.Content && x.Idx != itemRow.Idx && FormatHelper.SortIdxCompare(itemRow.Idx, x.Idx, false)))
                        {
                            rowSpan = -1;
                        }
                        else
                        {
                            rowSpan = MainAndSwbTable.Count(x => x.Content == itemRow.Content && x.Idx != itemRow.Idx && FormatHelper.SortIdxCompare(x.Idx, itemRow.Idx, false)) + 1;
                        }
                        // The PSYS group size is computed with integer Idx ordering, as before.
                        // Rows with equal Idx are excluded from each other's counts.
                        if (MainAndSwbTable.Any(x => x.PSYS == itemRow.PSYS && x.Idx != itemRow.Idx && int.Parse(x.Idx) < int.Parse(itemRow.Idx)))
                        {
                            colspan = -1;
                        }
                        else
                        {
                            colspan = MainAndSwbTable.Count(x => x.PSYS == itemRow.PSYS && x.Idx != itemRow.Idx && int.Parse(x.Idx) > int.Parse(itemRow.Idx)) + 1;
                        }
                        // PSFF grouping: with Idx 1, 2, 3 and PSFF "x", "x", "y", row 1 spans 2,
                        // row 2 gets -1 and draws no cell in the Addmodix column, and row 3 spans
                        // 1.
                        if (MainAndSwbTable.Any(x => x.PSFF == itemRow.PSFF && x.Idx != itemRow.Idx && int.Parse(x.Idx) < int.Parse(itemRow.Idx)))
                        {
                            SwbAddSpan = -1;
                        }
                        else
                        {
                            SwbAddSpan = MainAndSwbTable.Count(x => x.PSFF == itemRow.PSFF && x.Idx != itemRow.Idx && int.Parse(x.Idx) > int.Parse(itemRow.Idx)) + 1;
                        }
                    }
                    foreach (var itemColumn in cetablelist.TabColumns)
                    {
                        // Each non-identity column needs a ValidateList entry with a matching Id,
                        // because its Type is read unguarded.
                        ValidateInfo valinfo = prjEditInfo.ValidateList.FirstOrDefault(a => a.Id == itemColumn.Id);
                        if (itemColumn.Identity)
                        {
                            //序号的先完成
                            if (rowSpan > 0)
                            {
                                cenumIndex++;
                            }
                            // The identity column shows cellIdx, the visual row number, not the
                            // row's Idx.
                            cegridBody.Children.Add(TableHelper.CreateTextBlock((cellIdx).ToString(), cellIdx, rowIdx, 0.5, 0.5));
                        }
                        else if (string.IsNullOrEmpty(valinfo.Type) || valinfo.Type == "Text")
                        {
                            var bodyrowSpan = 1;

                            if (keyValues.Keys.ToArray()[rowIdx] == "RowSpan")
                            {
                                bodyrowSpan = rowSpan;
                            }

                            if (keyValues.Keys.ToArray()[rowIdx] == "ColSpan")
                            {
                                bodyrowSpan = colspan;
                            }
                            // Only the column at position 2 takes the PSFF span. With it, this
                            // builder has three merge columns instead of two.
                            if (keyValues.Keys.ToArray()[rowIdx] == "Addmodix")
                            {
                                bodyrowSpan = SwbAddSpan;
                            }

                            if (keyValues.Keys.ToArray()[rowIdx] == "SelectItem")
                            {
                                if (celineidlist.Count > 0)
                                {
                                    // Semicolon-separated selections are split with empty pieces
                                    // removed, so null or "" gives an empty selection.
                                    string[] model = (itemRow.FileNodeNew ?? "").Split(';').Where(x => !string.IsNullOrEmpty(x)).ToArray();
                                    CheckComboBoxData cCchkData = new CheckComboBoxData();
                                    cCchkData.Items = celineidlist;
                                    cCchkData.SelectItems = new ObservableCollection<string>(model);
                                    // The combo box is added whatever the span values are, because
                                    // the SelectItem position never takes a computed span.
                                    cegridBody.Children.Add(TableHelper.CreateMultiComboBox(itemRow, "FileNodeNew", cellIdx, rowIdx, cCchkData, itemRow.FileNodeNew, 0, null, GridTb.DataContext));
                                }
                                else
                                {
                                    cegridBody.Children.Add(TableHelper.CreateTextBox(itemRow, keyValues[itemColumn.Name], cellIdx, rowIdx, clospan, valid, 0.5, 0.5, bodyrowSpan, 1, itemRow.IsEnabled, null, Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)), true, System.Windows.HorizontalAlignment.Left));
                                }
                            }
                            else
                            {
                                // Editable cells depend on PSYS alone. AddRow rows can edit the
                                // opinion and Identity-keyed cells, FixedRow rows can edit only
                                // the opinion, and any other PSYS value gets read-only cells.
                                if ((itemRow.PSYS == "AddRow" && keyValues.Keys.ToArray()[rowIdx] == "OpinionForSwb")
                                    || (itemRow.PSYS == "FixedRow" && keyValues.Keys.ToArray()[rowIdx] == "OpinionForSwb")
                                    || (itemRow.PSYS == "AddRow" && keyValues.Keys.ToArray()[rowIdx] == "Identity"))
                                {
                                    // Cells inside a merged group, marked by a non-positive span,
                                    // are not drawn. The group's first row covers them with its
                                    // span.
                                    if (bodyrowSpan > 0)
                                    {
                                        cegridBody.Children.Add(TableHelper.CreateTextBox(itemRow, keyValues[itemColumn.Name], cellIdx, rowIdx, clospan, valid, 0.5, 0.5, bodyrowSpan, 1, true, null, Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)), true, System.Windows.HorizontalAlignment.Left));
                                    }
                                }
                                else if (bodyrowSpan > 0)
                                {
                                    // Read-only cells keep the opinion column left-aligned and
                                    // centre all others.
                                    cegridBody.Children.Add(TableHelper.CreateTextBox(itemRow, keyValues[itemColumn.Name], cellIdx, rowIdx, clospan, valid, 0.5, 0.5, bodyrowSpan, 1, false, null, Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)), true, keyValues.Keys.ToArray()[rowIdx] == "OpinionForSwb" ? System.Windows.HorizontalAlignment.Left : System.Windows.HorizontalAlignment.Center));
                                }
                            }
                        }
                        else
                        {
                            // Non-text validation types get a blank placeholder cell.
                            cegridBody.Children.Add(TableHelper.CreateTextBlock("", cellIdx, rowIdx, 0.5, 0.5));
                        }
                        rowIdx++;
                    }
                    //操作按钮
                    if (itemRow.PSYS == "AddRow")
                    {
                        // Only AddRow rows get buttons. The border draws the right and bottom
                        // lines so the operation cell matches the grid lines of the other cells.
                        Border btnCellBorder = new Border() { BorderBrush = new SolidColorBrush(Colors.Gray), BorderThickness = new Thickness(0, 0, 0.5, 0.5) };
                        // Both buttons share one RowEditData whose CurrentRowData is this row.
                        // This is how the add and delete commands know which row was clicked.
                        RowEditData<PrimaryEvaluateInfo> rowEditData = new RowEditData<PrimaryEvaluateInfo>();
                        rowEditData.CurrentRowData = itemRow;
                        StackPanel btnPanel = new StackPanel();
                        // The "+" button takes headAddBtnText, "AddRow" on the path from
                        // BuildPrimaryEvaluateGrid, as its command name, with the shared row data.
                        Button rowBtn = TableHelper.CreateButton("+", 40, headAddBtnText, rowEditData, System.Windows.HorizontalAlignment.Center);
                        // The right margin keeps a gap between "+" and the "-" button added next
                        // to it.
                        rowBtn.Margin = new Thickness(0, 0, 10, 0);
                        btnPanel.Children.Add(rowBtn);
                        // The variable is reused for the "-" button, which takes headDelBtnText,
                        // "DeleteRow" on the shown path.
                        rowBtn = TableHelper.CreateButton("-", 40, headDelBtnText, rowEditData, System.Windows.HorizontalAlignment.Center);
                        btnPanel.Children.Add(rowBtn);
                        btnPanel.Orientation = System.Windows.Controls.Orientation.Horizontal;
                        btnPanel.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                        btnPanel.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                        btnCellBorder.Child = btnPanel;
                        // After the column loop, rowIdx equals the number of TabColumns, so this
                        // cell lands in the operation column of row cellIdx.
                        Grid.SetRow(btnCellBorder, cellIdx);
                        Grid.SetRowSpan(btnCellBorder, 1);
                        Grid.SetColumn(btnCellBorder, rowIdx);
                        Grid.SetColumnSpan(btnCellBorder, 1);
                        cegridBody.Children.Add(btnCellBorder);
                    }
                    else
                    {
                        // Rows that are not AddRow still get a blank block in the operation
                        // column, so that column has a cell on every row.
                        cegridBody.Children.Add(TableHelper.CreateTextBlock("", cellIdx, rowIdx, 0.5, 0.5));
                    }
                    cellIdx++;
                }
                if (cegridBody != null)
                {
                    // The inner grid goes into the top-aligned Border, which is the only child of
                    // GridTb.
                    bodyBorder.Child = cegridBody;
                    //添加进主布局
                    GridTb.Children.Add(bodyBorder);
                }
                // Ends the deferred initialization started by BeginInit.
                GridTb.EndInit();
            }
            #endregion
        }
        /// <summary>
        /// 创建附件章评标过程表
        /// </summary>
        /// <param name="GridTb"></param>
        /// <param name="primaryEvaElement"></param>
        /// <param name="prjEditInfo"></param>
        /// <param name="headAddBtnText"></param>
        /// <param name="headDelBtnText"></param>
        /// <param name="bodyUPBtnText"></param>
        /// <param name="AllSwbTable"></param>
        private static void BuildCpytPrimaryEvaluateSwbGrid(System.Windows.Controls.Grid GridTb, XElement primaryEvaElement, ProjectEditInfo prjEditInfo, string headAddBtnText = null, string headDelBtnText = null, string bodyUPBtnText = null, ThreadSafeObservableCollection<PrimaryEvaluateInfo> AllSwbTable = null)
        {
            #region 主体内容
            // Like BuildCpytPrimaryEvaluateGrid, with two additions. A row whose FieldCode is
            // "SwbFieldTags" gets a composite label-plus-input opinion cell, and an extra closing
            // row asks for the deviation-rate content.
            if (AllSwbTable == null)
            {
                return;
            }
            if (GridTb != null)
            {
                GridTb.BeginInit();
                //先清空
                GridTb.Children.Clear();
                GridTb.RowDefinitions.Clear();
                GridTb.ColumnDefinitions.Clear();
                //内容
                var bodyBorder = new Border();
                bodyBorder.VerticalAlignment = System.Windows.VerticalAlignment.Top;

                // The table definition comes from the pid attribute. Without it, GridTb is ended
                // empty and the method returns.
                var cetablelist = prjEditInfo.AllProjectTableList.FirstOrDefault(p => p.Pid == XmlHelper.GetXmlAttributeValue(primaryEvaElement, "pid"));

                if (cetablelist == null)
                {
                    GridTb.EndInit();
                    return;
                }
                //内容表格
                var cegridBody = new System.Windows.Controls.Grid();

                //ROW
                int rowIdx = 1,
                    cellIdx = 1,
                    rowNum = AllSwbTable.Count + 1;

                // Header row at index 0, height 30.
                TableHelper.InitRows(1, 30, cegridBody);

                // rowNum is Count + 1 here, so one more row is added than there are items. With 4
                // items, rows 1 to 4 hold data and row 5 holds the closing deviation-rate row.
                TableHelper.InitRows(cellIdx - 1 + rowNum, cegridBody);

                //Column
                foreach (var col in cetablelist.TabColumns)
                {
                    if (string.IsNullOrEmpty(col.Width))
                    {
                        TableHelper.InitColumns(1, 50, cegridBody);
                    }
                    else
                    {
                        TableHelper.InitColumns(1, Convert.ToDouble(col.Width) + 15, cegridBody, System.Windows.GridUnitType.Pixel);
                    }
                    // Header text for each column goes to row 0, with columns numbered from 0 in
                    // TabColumns order.
                    cegridBody.Children.Add(TableHelper.CreateTextBlock(col.Name, 0, rowIdx - 1, 1, 1, System.Windows.HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground));
                    rowIdx++;
                }
                // keyValues has the same five keys as the older main builder, without Addmodix, so
                // positions 0 to 4 map to Identity, RowSpan, ColSpan, OpinionForSwb and
                // SelectItem.
                var cenumIndex = 1;
                //表格边框
                var keyValues = new Dictionary<string, string>()
                {
                    {"Identity", "Idx"},{"RowSpan","PRowSpan" },{"ColSpan","PColSpan" },{"OpinionForSwb","PSZB" },{"SelectItem","FileNodeNew" }
                };

                // The first SelectList entry of Type "0001" supplies the options. A blank first
                // choice is added when one is missing.
                var ceselectInfo = prjEditInfo.SelectList.Where(v => v.Type == "0001").FirstOrDefault();
                var celineidlist = new ObservableCollection<string>();
                if (ceselectInfo != null)
                {
                    foreach (var item in ceselectInfo.OptionList)
                    {
                        celineidlist.Add(item.Value);
                    }
                    if (!celineidlist.Contains(""))
                    {
                        celineidlist.Insert(0, "");
                    }
                }

                // One grid row per item. cellIdx is the row and rowIdx walks the column positions.
                foreach (var itemRow in AllSwbTable)
                {
                    rowIdx = 0;
                    int clospan = 0;
                    string valid = string.Empty;
                    int rowSpan = 1;
                    int colspan = 1;
                    if (cellIdx <= AllSwbTable.Count)
                    {
                        // If another same-Content row satisfies SortIdxCompare(itemRow.Idx, x.Idx,
                        // false), this row is not the first of its group and its RowSpan cell is
                        // skipped.
                        if (AllSwbTable.Any(x => x.Content == itemRow.Content && x.Idx != itemRow.Idx && FormatHelper.SortIdxCompare(itemRow.Idx, x.Idx, false)))
                        {
                            rowSpan = -1;
                        }
                        else
                        {
                            rowSpan = AllSwbTable.Count(x => x.Content == itemRow.Content && x.Idx != itemRow.Idx && FormatHelper.SortIdxCompare(x.Idx, itemRow.Idx, false)) + 1;
                        }
                        // PSYS groups use integer Idx order. The row with the smallest Idx spans
                        // all rows sharing its PSYS value.
                        if (AllSwbTable.Any(x => x.PSYS == itemRow.PSYS && x.Idx != itemRow.Idx && int.Parse(x.Idx) < int.Parse(itemRow.Idx)))
                        {
                            colspan = -1;
                        }
                        else
                        {
                            colspan = AllSwbTable.Count(x => x.PSYS == itemRow.PSYS && x.Idx != itemRow.Idx && int.Parse(x.Idx) > int.Parse(itemRow.Idx)) + 1;
                        }
                    }
                    foreach (var itemColumn in cetablelist.TabColumns)
                    {
                        // The validation entry is found by column Id and must exist for columns
                        // that are not identity columns.
                        ValidateInfo valinfo = prjEditInfo.ValidateList.FirstOrDefault(a => a.Id == itemColumn.Id);
                        if (itemColumn.Identity)
                        {
                            //序号的先完成
                            if (rowSpan > 0)
                            {
                                cenumIndex++;
                            }
                            // The visual row number cellIdx is what the identity column displays.
                            cegridBody.Children.Add(TableHelper.CreateTextBlock((cellIdx).ToString(), cellIdx, rowIdx, 0.5, 0.5));
                        }
                        else if (string.IsNullOrEmpty(valinfo.Type) || valinfo.Type == "Text")
                        {
                            var bodyrowSpan = 1;

                            // The RowSpan key at this column position gives the cell the Content
                            // group size.
                            if (keyValues.Keys.ToArray()[rowIdx] == "RowSpan")
                            {
                                bodyrowSpan = rowSpan;
                            }

                            if (keyValues.Keys.ToArray()[rowIdx] == "ColSpan")
                            {
                                bodyrowSpan = colspan;
                            }

                            // SelectItem cells become a multi-select combo box when options exist,
                            // otherwise a text box enabled by IsEnabled.
                            if (keyValues.Keys.ToArray()[rowIdx] == "SelectItem")
                            {
                                if (celineidlist.Count > 0)
                                {
                                    // For example, a stored value of "A;B" preselects A and B.
                                    // Empty segments from doubled or trailing semicolons are
                                    // ignored.
                                    string[] model = (itemRow.FileNodeNew ?? "").Split(';').Where(x => !string.IsNullOrEmpty(x)).ToArray();
                                    CheckComboBoxData cCchkData = new CheckComboBoxData();
                                    cCchkData.Items = celineidlist;
                                    cCchkData.SelectItems = new ObservableCollection<string>(model);
                                    cegridBody.Children.Add(TableHelper.CreateMultiComboBox(itemRow, "FileNodeNew", cellIdx, rowIdx, cCchkData, itemRow.FileNodeNew, 0, null, GridTb.DataContext));
                                }
                                else
                                {
                                    cegridBody.Children.Add(TableHelper.CreateTextBox(itemRow, keyValues[itemColumn.Name], cellIdx, rowIdx, clospan, valid, 0.5, 0.5, bodyrowSpan, 1, itemRow.IsEnabled, null, Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)), true, System.Windows.HorizontalAlignment.Left));
                                }
                            }
                            else
                            {
                                // Only enabled rows get an editable opinion cell. Disabled rows
                                // fall through to the read-only branch.
                                if (itemRow.IsEnabled && keyValues.Keys.ToArray()[rowIdx] == "OpinionForSwb")
                                {
                                    if (bodyrowSpan > 0)
                                    {
                                        // The "SwbFieldTags" row gets a composite cell: a
                                        // read-only label followed by an input whose value lives
                                        // in a project number entry, not on the row.
                                        if (itemRow.FieldCode == "SwbFieldTags")
                                        {
                                            //详细内容复选糊块
                                            Border bodyCellBorder = new Border() { BorderBrush = new SolidColorBrush(Colors.Gray), BorderThickness = new Thickness(0, 0, 0.5, 0.5) };
                                            StackPanel panelbody = new StackPanel();
                                            panelbody.Orientation = System.Windows.Controls.Orientation.Horizontal;
                                            panelbody.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                                            panelbody.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
                                            //主体第一个文本块
                                            FieldTextBox plTbFontFileldBody = new FieldTextBox();
                                            plTbFontFileldBody.Background = new SolidColorBrush(Colors.Transparent);
                                            plTbFontFileldBody.IsReadOnly = true;
                                            plTbFontFileldBody.BorderThickness = new Thickness(0);
                                            plTbFontFileldBody.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                                            plTbFontFileldBody.VerticalAlignment = VerticalAlignment.Center;
                                            plTbFontFileldBody.TextWrapping = TextWrapping.Wrap;
                                            // The label shows the row's PSBZ value. It is
                                            // read-only, borderless and transparent, so it reads
                                            // as plain text.
                                            plTbFontFileldBody.Text = itemRow.PSBZ;
                                            panelbody.Children.Add(plTbFontFileldBody);

                                            FieldTextBox plTbFontFileld = new FieldTextBox();
                                            plTbFontFileld.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
                                            plTbFontFileld.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Left;
                                            plTbFontFileld.VerticalAlignment = VerticalAlignment.Center;
                                            plTbFontFileld.VerticalContentAlignment = VerticalAlignment.Center;
                                            plTbFontFileld.TextWrapping = TextWrapping.Wrap;
                                            plTbFontFileld.Margin = new System.Windows.Thickness(5);
                                            // UndoLimit 0 turns off undo history, and
                                            // AcceptsReturn lets the user type line breaks into
                                            // the value.
                                            plTbFontFileld.UndoLimit = 0;
                                            plTbFontFileld.AcceptsReturn = true;
                                            plTbFontFileld.MinHeight = 23;
                                            // A byte limit applies only when clospan is not 0.
                                            // clospan is 0 for every row here, so no limit is set.
                                            if (clospan != 0)
                                            {
                                                plTbFontFileld.MaxByteLength = clospan;
                                            }
                                            // The input is 160 narrower than the column's width
                                            // value, leaving room for the label. A width of "400"
                                            // gives an input 240 wide.
                                            plTbFontFileld.Width = (double)Helper.ToDecimal(itemColumn.Width) - 160;
                                            plTbFontFileld.IsEnabled = true;

                                            //绑定数据
                                            var ps1 = prjEditInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == "FontFileld_Name");
                                            // The input binds two-way to the Value of the
                                            // AllProjectNumberList entry whose WordFieldName is
                                            // "FontFileld_Name". Edits go to that shared entry, so
                                            // every "SwbFieldTags" row edits the same value.
                                            Binding bind = new Binding();
                                            bind.Source = ps1;
                                            bind.Path = new PropertyPath("Value");
                                            bind.Mode = BindingMode.TwoWay;
                                            plTbFontFileld.SetBinding(TextBox.TextProperty, bind);
                                            // valid is assigned string.Empty at the top of the
                                            // loop, so this check passes and ValidRegex is always
                                            // set from it.
                                            if (valid != null)
                                            {
                                                plTbFontFileld.ValidRegex = valid;
                                            }
                                            panelbody.Children.Add(plTbFontFileld);
                                            bodyCellBorder.Child = panelbody;
                                            //GENERAL
                                            Grid.SetRow(bodyCellBorder, cellIdx);
                                            // Unlike the helper-built cells, this cell spans
                                            // exactly one row and one column, whatever bodyrowSpan
                                            // holds.
                                            Grid.SetRowSpan(bodyCellBorder, 1);
                                            Grid.SetColumn(bodyCellBorder, rowIdx);
                                            Grid.SetColumnSpan(bodyCellBorder, 1);
                                            cegridBody.Children.Add(bodyCellBorder);
                                        }
                                        else
                                        {
                                            // Other enabled rows get a plain editable,
                                            // left-aligned text box bound to the opinion property.
                                            cegridBody.Children.Add(TableHelper.CreateTextBox(itemRow, keyValues[itemColumn.Name], cellIdx, rowIdx, clospan, valid, 0.5, 0.5, bodyrowSpan, 1, true, null, Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)), true, System.Windows.HorizontalAlignment.Left));
                                        }
                                    }
                                }
                                else if (bodyrowSpan > 0)
                                {
                                    // Read-only cells for the remaining columns, centred except
                                    // the opinion column.
                                    cegridBody.Children.Add(TableHelper.CreateTextBox(itemRow, keyValues[itemColumn.Name], cellIdx, rowIdx, clospan, valid, 0.5, 0.5, bodyrowSpan, 1, false, null, Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)), true, keyValues.Keys.ToArray()[rowIdx] == "OpinionForSwb" ? System.Windows.HorizontalAlignment.Left : System.Windows.HorizontalAlignment.Center));
                                }
                            }
                        }
                        else
                        {
                            // Placeholder for columns with a non-text validation type.
                            cegridBody.Children.Add(TableHelper.CreateTextBlock("", cellIdx, rowIdx, 0.5, 0.5));
                        }
                        rowIdx++;
                    }
                    cellIdx++;
                }
                #region 附件三流标页添加修改
                // The closing row goes after the data. After the loop, cellIdx is Count + 1, which
                // is the extra row reserved when rowNum was set to Count + 1.
                Border headrightpanelBorder = new Border() { BorderBrush = new SolidColorBrush(Colors.Gray), BorderThickness = new Thickness(0, 0, 0.5, 0.5) };
                StackPanel rightpanel = new StackPanel();
                rightpanel.Orientation = System.Windows.Controls.Orientation.Horizontal;
                rightpanel.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                rightpanel.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
                FieldTextBox rightfiledtb = new FieldTextBox();
                rightfiledtb.Background = new SolidColorBrush(Colors.Transparent);
                rightfiledtb.IsReadOnly = true;
                rightfiledtb.BorderThickness = new Thickness(0);
                rightfiledtb.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                rightfiledtb.VerticalAlignment = VerticalAlignment.Center;
                rightfiledtb.TextWrapping = TextWrapping.Wrap;
                // A fixed read-only label opens the sentence the user completes in the middle box.
                rightfiledtb.Text = "涉及负偏差率";
                rightpanel.Children.Add(rightfiledtb);

                FieldTextBox rightfiledtbtwo = new FieldTextBox();
                rightfiledtbtwo.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
                rightfiledtbtwo.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Left;
                rightfiledtbtwo.VerticalAlignment = VerticalAlignment.Center;
                rightfiledtbtwo.VerticalContentAlignment = VerticalAlignment.Center;
                rightfiledtbtwo.TextWrapping = TextWrapping.Wrap;
                rightfiledtbtwo.Margin = new System.Windows.Thickness(5);
                rightfiledtbtwo.UndoLimit = 0;
                rightfiledtbtwo.AcceptsReturn = true;
                rightfiledtbtwo.MinHeight = 23;
                // The middle box's value lives in the AllProjectNumberList entry named
                // "RevisionRateContent", not on any row.
                var ps = prjEditInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == "RevisionRateContent");
                // A fixed 600 width keeps the input the same size however wide the columns are.
                rightfiledtbtwo.Width = 600;
                rightfiledtbtwo.IsEnabled = true;

                //绑定数据
                Binding binds = new Binding();
                // The two-way binding writes typed text straight back to that entry's Value.
                binds.Source = ps;
                binds.Path = new PropertyPath("Value");
                binds.Mode = BindingMode.TwoWay;
                rightfiledtbtwo.SetBinding(TextBox.TextProperty, binds);

                rightpanel.Children.Add(rightfiledtbtwo);
                FieldTextBox rightfiledtbthree = new FieldTextBox();
                rightfiledtbthree.Background = new SolidColorBrush(Colors.Transparent);
                rightfiledtbthree.IsReadOnly = true;
                rightfiledtbthree.BorderThickness = new Thickness(0);
                rightfiledtbthree.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                rightfiledtbthree.VerticalAlignment = VerticalAlignment.Center;
                rightfiledtbthree.TextWrapping = TextWrapping.Wrap;
                // A second fixed label ends the sentence after the input.
                rightfiledtbthree.Text = " 时采用其权重（以0.8为基数）";
                rightpanel.Children.Add(rightfiledtbthree);
                headrightpanelBorder.Child = rightpanel;
                // The closing cell starts at column 0 and spans 5 columns of the last row, so it
                // covers the table's width when there are five columns.
                Grid.SetRow(headrightpanelBorder, cellIdx);
                Grid.SetRowSpan(headrightpanelBorder, 1);
                Grid.SetColumn(headrightpanelBorder, 0);
                Grid.SetColumnSpan(headrightpanelBorder, 5);
                cegridBody.Children.Add(headrightpanelBorder);
                #endregion

                if (cegridBody != null)
                {
                    // The Border holding the inner grid becomes GridTb's only child.
                    bodyBorder.Child = cegridBody;
                    //添加进主布局
                    GridTb.Children.Add(bodyBorder);

                }
                // Ends the BeginInit batch.
                GridTb.EndInit();
            }
            #endregion
        }
        /// <summary>
        /// 创建附件章评标过程表-新流程
        /// </summary>
        /// <param name="GridTb"></param>
        /// <param name="primaryEvaElement"></param>
        /// <param name="prjEditInfo"></param>
        /// <param name="headAddBtnText"></param>
        /// <param name="headDelBtnText"></param>
        /// <param name="bodyUPBtnText"></param>
        /// <param name="AllSwbTable"></param>
        private static void BuildCpytPrimaryEvaluateSwbGridNew(System.Windows.Controls.Grid GridTb, XElement primaryEvaElement, ProjectEditInfo prjEditInfo, string headAddBtnText = null, string headDelBtnText = null, string bodyUPBtnText = null, ThreadSafeObservableCollection<PrimaryEvaluateInfo> AllSwbTable = null)
        {
            #region 主体内容
            // Matches BuildCpytPrimaryEvaluateSwbGrid apart from the PSFF merge. The extra
            // Addmodix key makes the column at position 2 span rows that share PSFF.
            if (AllSwbTable == null)
            {
                return;
            }
            if (GridTb != null)
            {
                GridTb.BeginInit();
                //先清空
                GridTb.Children.Clear();
                GridTb.RowDefinitions.Clear();
                GridTb.ColumnDefinitions.Clear();
                //内容
                var bodyBorder = new Border();
                bodyBorder.VerticalAlignment = System.Windows.VerticalAlignment.Top;

                // Finds the table definition by pid. If none matches, the cleared GridTb is ended
                // empty.
                var cetablelist = prjEditInfo.AllProjectTableList.FirstOrDefault(p => p.Pid == XmlHelper.GetXmlAttributeValue(primaryEvaElement, "pid"));

                if (cetablelist == null)
                {
                    GridTb.EndInit();
                    return;
                }
                //内容表格
                var cegridBody = new System.Windows.Controls.Grid();

                //ROW
                int rowIdx = 1,
                    cellIdx = 1,
                    rowNum = AllSwbTable.Count + 1;

                // Row 0 is the 30-high header row.
                TableHelper.InitRows(1, 30, cegridBody);

                // Count + 1 rows follow the header. The last one holds the deviation-rate row
                // added after the data loop.
                TableHelper.InitRows(cellIdx - 1 + rowNum, cegridBody);

                //Column
                foreach (var col in cetablelist.TabColumns)
                {
                    if (string.IsNullOrEmpty(col.Width))
                    {
                        TableHelper.InitColumns(1, 50, cegridBody);
                    }
                    else
                    {
                        TableHelper.InitColumns(1, Convert.ToDouble(col.Width) + 15, cegridBody, System.Windows.GridUnitType.Pixel);
                    }
                    // Headers are written left to right into row 0, one per TabColumns entry.
                    cegridBody.Children.Add(TableHelper.CreateTextBlock(col.Name, 0, rowIdx - 1, 1, 1, System.Windows.HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground));
                    rowIdx++;
                }
                // With Addmodix at position 2, the keys map to Identity, RowSpan, Addmodix,
                // ColSpan, OpinionForSwb and SelectItem. TabColumns needs the same order for the
                // span and editability checks to hit the right columns.
                var cenumIndex = 1;
                //表格边框
                var keyValues = new Dictionary<string, string>()
                {
                    {"Identity", "Idx"},{"RowSpan","PRowSpan" },{"Addmodix","PSFF" },{"ColSpan","PColSpan" },{"OpinionForSwb","PSZB" },{"SelectItem","FileNodeNew" }
                };

                var ceselectInfo = prjEditInfo.SelectList.Where(v => v.Type == "0001").FirstOrDefault();
                var celineidlist = new ObservableCollection<string>();
                if (ceselectInfo != null)
                {
                    foreach (var item in ceselectInfo.OptionList)
                    {
                        celineidlist.Add(item.Value);
                    }
                    if (!celineidlist.Contains(""))
                    {
                        celineidlist.Insert(0, "");
                    }
                }

                // One grid row per item, built the same way as in the other builders.
                foreach (var itemRow in AllSwbTable)
                {
                    rowIdx = 0;
                    int clospan = 0;
                    string valid = string.Empty;
                    int rowSpan = 1;
                    int colspan = 1;
                    // The PSFF group size, decided below, goes to the Addmodix column only.
                    int SwbAddSpan = 1;
                    if (cellIdx <= AllSwbTable.Count)
                    {
                        if (AllSwbTable.Any(x => x.Content == itemRow.Content && x.Idx != itemRow.Idx && FormatHelper.SortIdxCompare(itemRow.Idx, x.Idx, false)))
                        {
                            rowSpan = -1;
                        }
                        else
                        {
                            // The first row of a Content group spans one row plus each
                            // same-Content row for which SortIdxCompare(x.Idx, itemRow.Idx, false)
                            // is true.
                            rowSpan = AllSwbTable.Count(x => x.Content == itemRow.Content && x.Idx != itemRow.Idx && FormatHelper.SortIdxCompare(x.Idx, itemRow.Idx, false)) + 1;
                        }
                        if (AllSwbTable.Any(x => x.PSYS == itemRow.PSYS && x.Idx != itemRow.Idx && int.Parse(x.Idx) < int.Parse(itemRow.Idx)))
                        {
                            colspan = -1;
                        }
                        else
                        {
                            // The PSYS span counts all later same-PSYS rows by integer Idx. A
                            // non-integer Idx throws FormatException.
                            colspan = AllSwbTable.Count(x => x.PSYS == itemRow.PSYS && x.Idx != itemRow.Idx && int.Parse(x.Idx) > int.Parse(itemRow.Idx)) + 1;
                        }

                        // PSFF grouping follows the PSYS rule: any same-PSFF row with a smaller
                        // integer Idx makes this row -1, so it draws no Addmodix cell.
                        if (AllSwbTable.Any(x => x.PSFF == itemRow.PSFF && x.Idx != itemRow.Idx && int.Parse(x.Idx) < int.Parse(itemRow.Idx)))
                        {
                            SwbAddSpan = -1;
                        }
                        else
                        {
                            SwbAddSpan = AllSwbTable.Count(x => x.PSFF == itemRow.PSFF && x.Idx != itemRow.Idx && int.Parse(x.Idx) > int.Parse(itemRow.Idx)) + 1;
                        }
                    }
                    foreach (var itemColumn in cetablelist.TabColumns)
                    {
                        // Every non-identity column needs a matching ValidateList entry, because
                        // its Type is read without a check.
                        ValidateInfo valinfo = prjEditInfo.ValidateList.FirstOrDefault(a => a.Id == itemColumn.Id);
                        if (itemColumn.Identity)
                        {
                            //序号的先完成
                            if (rowSpan > 0)
                            {
                                cenumIndex++;
                            }
                            cegridBody.Children.Add(TableHelper.CreateTextBlock((cellIdx).ToString(), cellIdx, rowIdx, 0.5, 0.5));
                        }
                        else if (string.IsNullOrEmpty(valinfo.Type) || valinfo.Type == "Text")
                        {
                            var bodyrowSpan = 1;

                            if (keyValues.Keys.ToArray()[rowIdx] == "RowSpan")
                            {
                                bodyrowSpan = rowSpan;
                            }

                            if (keyValues.Keys.ToArray()[rowIdx] == "ColSpan")
                            {
                                bodyrowSpan = colspan;
                            }
                            // Position 2 takes the PSFF span. For example, three consecutive rows
                            // with equal PSFF give the first row a span of 3 and the next two
                            // none.
                            if (keyValues.Keys.ToArray()[rowIdx] == "Addmodix")
                            {
                                bodyrowSpan = SwbAddSpan;
                            }

                            if (keyValues.Keys.ToArray()[rowIdx] == "SelectItem")
                            {
                                if (celineidlist.Count > 0)
                                {
                                    // FileNodeNew is split on semicolons, with empty pieces
                                    // dropped, to preselect combo box items.
                                    string[] model = (itemRow.FileNodeNew ?? "").Split(';').Where(x => !string.IsNullOrEmpty(x)).ToArray();
                                    CheckComboBoxData cCchkData = new CheckComboBoxData();
                                    cCchkData.Items = celineidlist;
                                    cCchkData.SelectItems = new ObservableCollection<string>(model);
                                    cegridBody.Children.Add(TableHelper.CreateMultiComboBox(itemRow, "FileNodeNew", cellIdx, rowIdx, cCchkData, itemRow.FileNodeNew, 0, null, GridTb.DataContext));
                                }
                                else
                                {
                                    cegridBody.Children.Add(TableHelper.CreateTextBox(itemRow, keyValues[itemColumn.Name], cellIdx, rowIdx, clospan, valid, 0.5, 0.5, bodyrowSpan, 1, itemRow.IsEnabled, null, Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)), true, System.Windows.HorizontalAlignment.Left));
                                }
                            }
                            else
                            {
                                if (itemRow.IsEnabled && keyValues.Keys.ToArray()[rowIdx] == "OpinionForSwb")
                                {
                                    if (bodyrowSpan > 0)
                                    {
                                        // The "SwbFieldTags" row gets the composite opinion cell,
                                        // as in the older Swb builder.
                                        if (itemRow.FieldCode == "SwbFieldTags")
                                        {
                                            //详细内容复选糊块
                                            Border bodyCellBorder = new Border() { BorderBrush = new SolidColorBrush(Colors.Gray), BorderThickness = new Thickness(0, 0, 0.5, 0.5) };
                                            StackPanel panelbody = new StackPanel();
                                            panelbody.Orientation = System.Windows.Controls.Orientation.Horizontal;
                                            panelbody.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                                            panelbody.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
                                            //主体第一个文本块
                                            FieldTextBox plTbFontFileldBody = new FieldTextBox();
                                            plTbFontFileldBody.Background = new SolidColorBrush(Colors.Transparent);
                                            plTbFontFileldBody.IsReadOnly = true;
                                            plTbFontFileldBody.BorderThickness = new Thickness(0);
                                            plTbFontFileldBody.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                                            plTbFontFileldBody.VerticalAlignment = VerticalAlignment.Center;
                                            plTbFontFileldBody.TextWrapping = TextWrapping.Wrap;
                                            // The read-only label shows PSBZ from the row. The
                                            // input next to it edits a shared project value.
                                            plTbFontFileldBody.Text = itemRow.PSBZ;
                                            panelbody.Children.Add(plTbFontFileldBody);

                                            FieldTextBox plTbFontFileld = new FieldTextBox();
                                            plTbFontFileld.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
                                            plTbFontFileld.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Left;
                                            plTbFontFileld.VerticalAlignment = VerticalAlignment.Center;
                                            plTbFontFileld.VerticalContentAlignment = VerticalAlignment.Center;
                                            plTbFontFileld.TextWrapping = TextWrapping.Wrap;
                                            plTbFontFileld.Margin = new System.Windows.Thickness(5);
                                            plTbFontFileld.UndoLimit = 0;
                                            plTbFontFileld.AcceptsReturn = true;
                                            plTbFontFileld.MinHeight = 23;
                                            if (clospan != 0)
                                            {
                                                plTbFontFileld.MaxByteLength = clospan;
                                            }
                                            // The input width is the column width value minus 160.
                                            // For example, "500" gives 340.
                                            plTbFontFileld.Width = (double)Helper.ToDecimal(itemColumn.Width) - 160;
                                            plTbFontFileld.IsEnabled = true;

                                            //绑定数据
                                            var ps1 = prjEditInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == "FontFileld_Name");
                                            // The two-way binding targets the "FontFileld_Name"
                                            // number entry's Value, so this input and any other
                                            // bound to that entry show the same text.
                                            Binding bind = new Binding();
                                            bind.Source = ps1;
                                            bind.Path = new PropertyPath("Value");
                                            bind.Mode = BindingMode.TwoWay;
                                            plTbFontFileld.SetBinding(TextBox.TextProperty, bind);
                                            if (valid != null)
                                            {
                                                plTbFontFileld.ValidRegex = valid;
                                            }
                                            panelbody.Children.Add(plTbFontFileld);
                                            bodyCellBorder.Child = panelbody;
                                            //GENERAL
                                            Grid.SetRow(bodyCellBorder, cellIdx);
                                            Grid.SetRowSpan(bodyCellBorder, 1);
                                            Grid.SetColumn(bodyCellBorder, rowIdx);
                                            Grid.SetColumnSpan(bodyCellBorder, 1);
                                            cegridBody.Children.Add(bodyCellBorder);
                                        }
                                        else
                                        {
                                            // Enabled rows other than "SwbFieldTags" get a
                                            // standard editable opinion text box.
                                            cegridBody.Children.Add(TableHelper.CreateTextBox(itemRow, keyValues[itemColumn.Name], cellIdx, rowIdx, clospan, valid, 0.5, 0.5, bodyrowSpan, 1, true, null, Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)), true, System.Windows.HorizontalAlignment.Left));
                                        }
                                    }
                                }
                                else if (bodyrowSpan > 0)
                                {
                                    // Everything else is read-only and centred, apart from the
                                    // left-aligned opinion column.
                                    cegridBody.Children.Add(TableHelper.CreateTextBox(itemRow, keyValues[itemColumn.Name], cellIdx, rowIdx, clospan, valid, 0.5, 0.5, bodyrowSpan, 1, false, null, Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)), true, keyValues.Keys.ToArray()[rowIdx] == "OpinionForSwb" ? System.Windows.HorizontalAlignment.Left : System.Windows.HorizontalAlignment.Center));
                                }
                            }
                        }
                        else
                        {
                            cegridBody.Children.Add(TableHelper.CreateTextBlock("", cellIdx, rowIdx, 0.5, 0.5));
                        }
                        rowIdx++;
                    }
                    cellIdx++;
                }
                #region 附件三流标页添加修改
                // The deviation-rate row is appended at row Count + 1, below the last data row.
                Border headrightpanelBorder = new Border() { BorderBrush = new SolidColorBrush(Colors.Gray), BorderThickness = new Thickness(0, 0, 0.5, 0.5) };
                StackPanel rightpanel = new StackPanel();
                rightpanel.Orientation = System.Windows.Controls.Orientation.Horizontal;
                rightpanel.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                rightpanel.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
                FieldTextBox rightfiledtb = new FieldTextBox();
                rightfiledtb.Background = new SolidColorBrush(Colors.Transparent);
                rightfiledtb.IsReadOnly = true;
                rightfiledtb.BorderThickness = new Thickness(0);
                rightfiledtb.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                rightfiledtb.VerticalAlignment = VerticalAlignment.Center;
                rightfiledtb.TextWrapping = TextWrapping.Wrap;
                rightfiledtb.Text = "涉及负偏差率";
                rightpanel.Children.Add(rightfiledtb);

                FieldTextBox rightfiledtbtwo = new FieldTextBox();
                rightfiledtbtwo.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
                rightfiledtbtwo.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Left;
                rightfiledtbtwo.VerticalAlignment = VerticalAlignment.Center;
                rightfiledtbtwo.VerticalContentAlignment = VerticalAlignment.Center;
                rightfiledtbtwo.TextWrapping = TextWrapping.Wrap;
                rightfiledtbtwo.Margin = new System.Windows.Thickness(5);
                rightfiledtbtwo.UndoLimit = 0;
                rightfiledtbtwo.AcceptsReturn = true;
                rightfiledtbtwo.MinHeight = 23;
                // The input binds to the "RevisionRateContent" number entry, shared across the
                // project, not stored per row.
                var ps = prjEditInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == "RevisionRateContent");
                rightfiledtbtwo.Width = 600;
                rightfiledtbtwo.IsEnabled = true;

                //绑定数据
                Binding binds = new Binding();
                binds.Source = ps;
                binds.Path = new PropertyPath("Value");
                binds.Mode = BindingMode.TwoWay;
                rightfiledtbtwo.SetBinding(TextBox.TextProperty, binds);

                rightpanel.Children.Add(rightfiledtbtwo);
                FieldTextBox rightfiledtbthree = new FieldTextBox();
                rightfiledtbthree.Background = new SolidColorBrush(Colors.Transparent);
                rightfiledtbthree.IsReadOnly = true;
                rightfiledtbthree.BorderThickness = new Thickness(0);
                rightfiledtbthree.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                rightfiledtbthree.VerticalAlignment = VerticalAlignment.Center;
                rightfiledtbthree.TextWrapping = TextWrapping.Wrap;
                rightfiledtbthree.Text = " 时采用其权重（以0.8为基数）";
                rightpanel.Children.Add(rightfiledtbthree);
                headrightpanelBorder.Child = rightpanel;
                // The row spans columns 0 to 4 of the final grid row.
                Grid.SetRow(headrightpanelBorder, cellIdx);
                Grid.SetRowSpan(headrightpanelBorder, 1);
                Grid.SetColumn(headrightpanelBorder, 0);
                Grid.SetColumnSpan(headrightpanelBorder, 5);
                cegridBody.Children.Add(headrightpanelBorder);
                #endregion

                if (cegridBody != null)
                {
                    bodyBorder.Child = cegridBody;
                    //添加进主布局
                    GridTb.Children.Add(bodyBorder);

                }
                // Ends deferred initialization so the rebuilt table is laid out once.
                GridTb.EndInit();
            }
            #endregion
        }
    }
}
