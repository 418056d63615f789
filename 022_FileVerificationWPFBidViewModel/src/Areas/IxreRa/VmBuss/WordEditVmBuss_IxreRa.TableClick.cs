/*
 * Opens the editing dialog for a table when its Word bookmark is clicked, and builds a Word table
 * of file information from a project table. TableClick strips suffixes from the bookmark name and
 * looks up the matching TableValidate entry in prjFileInfo.TableValidateList. It then picks a
 * dialog by the stripped name and makes the word edit view reload its edit info only when that
 * dialog returns true. BuildFileInfoWordDataTable writes a fixed five-column header row and then
 * one row per project row. Each value is converted according to the ValidateInfo whose Id matches
 * the cell's propertyId.
 */
using FileVerification.Business.Interface;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Interface;
using System;
using System.Collections.Generic;
using System.Linq;
using FileVerification.WPF.Bid.ViewModel.Buss;
using FileVerification.Common;

namespace FileVerification.WPF.Bid.ViewModel.Areas.IxreRa.VmBuss
{
    public partial class WordEditVmBuss_IxreRa : WordeEditVmBussBase
    {
        /// <summary>
        /// Returns true only when the opened dialog returns true. A missing or disabled table, or a
        /// dialog closed with false or null, gives false and nothing is reloaded.
        /// </summary>
        public override bool TableClick(BidderFileInfo prjFileInfo, string bookMarkName, IWordEditViewModelService wordEditView, IWordOperate wordOperate)
        {
            var bmn = bookMarkName;
            // Only the text before the first "_BITBL" is kept, so "Table17_BITBL3" becomes
            // "Table17". The next statement cuts "_LChange" the same way.
            if (bmn.Contains("_BITBL"))
            {
                bmn = bmn.Split(new string[] { "_BITBL" }, System.StringSplitOptions.None)[0];
            }
            //浸润点亮
            bmn = bmn.Contains("_LChange") ? bmn.Split(new string[] { "_LChange" }, System.StringSplitOptions.None)[0] : bmn;
            // The lookup tries three keys in turn: WordMark, then Name, then WordMark against the
            // name with trailing '_' and 'L' characters trimmed.
            var outTable = prjFileInfo.TableValidateList.FirstOrDefault(m => m.WordMark == bmn);
            if (outTable == null)
            {
                outTable = prjFileInfo.TableValidateList.FirstOrDefault(m => m.Name == bmn);
            }
            if (outTable == null)
            {
                // TrimEnd removes any run of '_' and 'L' from the end, in any order. "Table5_L"
                // and "Table5_LL_" both become "Table5", and a name such as "TableL" would also
                // lose its final L.
                outTable = prjFileInfo.TableValidateList.FirstOrDefault(m => m.WordMark == bmn.TrimEnd(new char[] { '_', 'L' }));
            }
            // When every lookup fails, the two bookmarks named here fall back to the entry whose
            // Name is "预算材料". Any other unmatched bookmark keeps outTable null.
            if (outTable == null)
            {
                //直接用名称匹配
                if (bmn == "Table1_5_2" || bmn == "Table20_1")//预算材料  完整性检查  校验          
                {
                    outTable = prjFileInfo.TableValidateList.FirstOrDefault(m => m.Name == "预算材料");
                }
                
            }

            // The view model and edit info are created before the switch, even for cases that
            // never use them.
            var wordTablesModel = ViewModelExtensions.GetNewVM<WordTablesViewModel>(true);
            var projectEditInfo = prjFileInfo.GetEditInfo(true);
            // ShowDialog results are nullable, and only an explicit true counts as confirmation
            // below.
            bool? result;
            switch (bmn)
            {
                #region 照片上传 
                // The attachment upload dialog opens whether or not a TableValidate entry was
                // found.
                case "Table1_2":
                    var win = VmBussFactory.CreateAttachmentFileUploadViewModel(prjFileInfo.TemplateFileType);
                    result = base.WindowManager.ShowDialog(win, null, null);
                    break;
                #endregion
                #region 项目基本情况文本表格 放到附表里去渲染
                //明细
                case "Table1_1_2":
                    // IsEnabled is a string, and only the exact value "false" blocks the dialog.
                    // Null, "False" or any other text lets it open.
                    if (outTable == null || outTable.IsEnabled == "false") { return false; }
                    // Passes the fixed name "Table1" and an empty Id, unlike the default case,
                    // which uses outTable.Name and outTable.Id.
                    wordTablesModel.Init(projectEditInfo, "Table1", outTable.PId, "", 0);
                    result = base.WindowManager.ShowDialog(wordTablesModel, null, null);
                    break;
                case "Table1_3_1_1":
                    // The custom-table cases ignore outTable entirely. They pick their content
                    // through TabId and TabName and show it in a 900 by 556 window.
                    var userAssignModel = VmBussFactory.CreateCustTableViewModel(TemplateFileType.建筑师负责制设计文件);
                    userAssignModel.Init(projectEditInfo, new ProjectInfoTabParam { TabId = "ProItem-UserAssign", TabName = "Table1_3_1_1" });
                    result = EmptyWindowViewModel.ShowDialog(userAssignModel, 900, 556);
                    break;
                case "Table1_3_1_3":
                    var subContractModel = VmBussFactory.CreateCustTableViewModel(TemplateFileType.建筑师负责制设计文件);
                    subContractModel.Init(projectEditInfo, new ProjectInfoTabParam { TabId = "ProItem-SubContract", TabName = "Table1_3_1_3" });
                    result = EmptyWindowViewModel.ShowDialog(subContractModel, 900, 556);
                    break;
                // For this bookmark, outTable may be the "预算材料" entry found by the name fallback
                // above.
                case "Table1_5_2":
                    if (outTable == null || outTable.IsEnabled == "false") { return false; }
                    wordTablesModel.Init(projectEditInfo, "Table1", outTable.PId, "", 0);
                    result = base.WindowManager.ShowDialog(wordTablesModel, null, null);
                    break;

                case "Table20_1":
                    if (outTable == null || outTable.IsEnabled == "false") { return false; }
                    wordTablesModel.Init(projectEditInfo, "Table1", outTable.PId, "", 0);
                    result = base.WindowManager.ShowDialog(wordTablesModel, null, null);
                    break;
                #endregion
                case "Table21_1_1_1":
                    if (outTable == null || outTable.IsEnabled == "false") { return false; }
                    wordTablesModel.Init(projectEditInfo, "Table1", outTable.PId, "", 0);
                    result = base.WindowManager.ShowDialog(wordTablesModel, null, null);
                    break;
                case "Table17":
                    if (outTable == null || outTable.IsEnabled == "false") { return false; }
                    // Table17 and Table18 pass their own name instead of "Table1".
                    wordTablesModel.Init(projectEditInfo, "Table17", outTable.PId, "", 0);
                    result = base.WindowManager.ShowDialog(wordTablesModel, null, null);
                    break;
                case "Table18":
                    if (outTable == null || outTable.IsEnabled == "false") { return false; }
                    wordTablesModel.Init(projectEditInfo, "Table18", outTable.PId, "", 0);
                    result = base.WindowManager.ShowDialog(wordTablesModel, null, null);
                    break;

                #region 进度预付款
                // The progress advance table uses the same custom-table window as the user
                // assignment and subcontract tables, with its own TabId.
                case "Table13_2_1":
                    var progressAdvanceModel = VmBussFactory.CreateCustTableViewModel(TemplateFileType.建筑师负责制设计文件);
                    progressAdvanceModel.Init(projectEditInfo, new ProjectInfoTabParam { TabId = "plannedProgressAdvance", TabName = "Table13_2_1" });
                    result = EmptyWindowViewModel.ShowDialog(progressAdvanceModel, 900, 556);
                    break;
                #endregion
                #region 进度预付款 专项费用进度支付
                case "Table14_1_1":
                    var specialCostModel = VmBussFactory.CreateCustTableViewModel(TemplateFileType.建筑师负责制设计文件);
                    specialCostModel.Init(projectEditInfo, new ProjectInfoTabParam { TabId = "progressAdvanceConSpecialCost", TabName = "Table14_1_1" });
                    result = EmptyWindowViewModel.ShowDialog(specialCostModel, 900, 556);
                    break;
                #endregion
                default:
                    // Any bookmark not listed above is edited through its matched entry, using
                    // that entry's own Name, PId and Id.
                    if (outTable == null || outTable.IsEnabled == "false") { return false; }
                    wordTablesModel.Init(projectEditInfo, outTable.Name, outTable.PId, outTable.Id, 0);
                    result = base.WindowManager.ShowDialog(wordTablesModel, null, null);
                    break;
            }
            // Reloading only after a confirmed dialog keeps a cancelled edit from refreshing the
            // document.
            if (result == true)
            {
                wordEditView.ReloadEditInfo(false);
            }
            return result == true;

        }

        /// <summary>
        /// 审计报告项目 word表格数据拼接
        /// </summary>
        /// <param name="projectTable"></param>
        /// <param name="tableValidate"></param>
        /// <param name="validateInfos"></param>
        /// <returns></returns>
        private WordDataTable BuildFileInfoWordDataTable(ProjectTable projectTable, TableValidate tableValidate, IList<ValidateInfo> validateInfos)
        {

            // A null project table gives null. The result's MarkName defaults to the table name
            // and is replaced by tableValidate.WordMark when that is non-empty.
            if (projectTable == null) { return null; }
            var ls_WordDataTable = new WordDataTable();
            ls_WordDataTable.MarkName = projectTable.Name;
            if (!string.IsNullOrEmpty(tableValidate.WordMark))
            {
                ls_WordDataTable.MarkName = tableValidate.WordMark;
            }
            //默认插入的列名和值 从 第几行开始 第一行为表头 实际数据是从第二行开始  
            int beginRowIdx = 1;
            // The header row goes at row 1 by default, or at row 2 when IsUpdateTableTitle is "0".
            // Data rows follow it, so with "0" the header is row 2 and the data starts at row 3.
            if (tableValidate.IsUpdateTableTitle == "0") { beginRowIdx = 2; }
            ls_WordDataTable.TableName = projectTable.Name;
            //添加表头
            Row tttRow1 = new Row();
            Cell tttCell = new Cell();
            int tttColIdx = 1;
            //目前表头列名都是固定的  设置默认列名 可以根据实际数据进行修改
            Dictionary<string, string> lsColName = new Dictionary<string, string>();
            // Keys and values are the same header texts. The values also act as the filter below:
            // a cell is written only if its ValidateInfo Name is one of them.
            lsColName.Add("文件名称", "文件名称");
            lsColName.Add("文件状态", "文件状态");
            lsColName.Add("加密状态", "加密状态");
            lsColName.Add("文件大小(KB)", "文件大小(KB)");
            lsColName.Add("文件位置", "文件位置");

            //默认表格的列宽度 文件名称 文件状态 加密状态 文件大小(KB) 文件位置
            float[] wds = { 100, 400, 300, 200, 200 };
            // wds holds one width per header in enumeration order, so a sixth header without a
            // sixth width would index past the end of the array.
            int tttWidthsIdx = 0;
            foreach (KeyValuePair<string, string> tttCol in lsColName)
            {
                tttCell = new Cell();
                tttCell.RowIndex = beginRowIdx;
                tttCell.ColIndex = tttColIdx;
                tttCell.OriginalValue = tttCol.Key;
                tttCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                tttCell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                tttCell.Style.Width = wds[tttWidthsIdx++];
                tttRow1.Cells.Add(tttCell);
                tttColIdx++;
            }
            // tttColIdx ends one past the last header, so CellCount becomes 5.
            ls_WordDataTable.CellCount = tttColIdx - 1;
            ls_WordDataTable.Rows.Add(tttRow1);
            // Moves the row index past the header so the first data row is numbered directly after
            // it.
            beginRowIdx++;


            //添加行
            if (projectTable.TabRows != null && projectTable.TabRows.Count > 0)
            {
                foreach (var item in projectTable.TabRows)
                {
                    tttColIdx = 1;
                    tttRow1 = new Row();
                    // Cells get consecutive column indexes in the order the row's entries are
                    // enumerated, not by header position. A row whose entries match fewer headers
                    // gets fewer cells.
                    foreach (KeyValuePair<string, ProjectSpecializedInfo> fff in item.TabRows)
                    {
                        var tttCellInfo = fff.Value;
                        //列名称， 对应ID 列名称，Cellmodel
                        var v = validateInfos.FirstOrDefault(s => s.Id == tttCellInfo.propertyId);
                        if (v != null && lsColName.ContainsValue(v.Name))
                        {
                            tttCell = new Cell();
                            tttCell.RowIndex = beginRowIdx;
                            tttCell.ColIndex = tttColIdx;
                            tttCell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                            // For check boxes, "0" or "否" becomes 否, and any other value,
                            // including null, becomes 是. The result is centered.
                            if (v.TypeInword == "inputboxcheck")
                            {
                                if (tttCellInfo.Value != null)
                                {
                                    if (tttCellInfo.Value.ToLower() == "0" || tttCellInfo.Value == "否")
                                    {
                                        tttCell.OriginalValue = YesOrNo.否.ToString();
                                    }
                                    else
                                    {
                                        tttCell.OriginalValue = YesOrNo.是.ToString();

                                    }
                                }
                                else
                                {
                                    tttCell.OriginalValue = YesOrNo.是.ToString();
                                }
                                tttCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                            }
                            else
                            {
                                DateTime dtm;
                                // The type is compared lowercased. A value that fails
                                // DateTime.TryParse, or a type other than date, datetime or time,
                                // is written unchanged.
                                if (v.Type.ToLower() == "date" && !String.IsNullOrEmpty(tttCellInfo.Value) && DateTime.TryParse(tttCellInfo.Value, out dtm))
                                {
                                    //2005年7月7日-2005-07-07
                                    tttCell.OriginalValue = dtm.ToString("yyyy-MM-dd");
                                }
                                else if (v.Type.ToLower() == "datetime" && !String.IsNullOrEmpty(tttCellInfo.Value) && DateTime.TryParse(tttCellInfo.Value, out dtm))
                                {
                                    //2020年7月8日 14时58分10秒-2020-07-08 14:58:10
                                    tttCell.OriginalValue = dtm.ToString("yyyy-MM-dd HH:mm:ss");
                                }
                                else if (v.Type.ToLower() == "time" && !String.IsNullOrEmpty(tttCellInfo.Value) && DateTime.TryParse(tttCellInfo.Value, out dtm))
                                {
                                    //14时58分10秒 - 14:58:10
                                    tttCell.OriginalValue = dtm.ToString("HH:mm:ss");
                                }
                                else
                                {
                                    tttCell.OriginalValue = tttCellInfo.Value;
                                }
                                // An Identity of "0" centers the text; any other value aligns it
                                // left.
                                if (v.Identity == "0")
                                {
                                    tttCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                }
                                else
                                {
                                    tttCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                                }
                                tttCell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                            }
                            tttRow1.Cells.Add(tttCell);
                            tttColIdx++;
                        }
                    }

                    // Every project row is added even if none of its entries matched a header,
                    // which yields a row with no cells.
                    ls_WordDataTable.Rows.Add(tttRow1);
                    beginRowIdx++;
                }
            }
            return ls_WordDataTable;
        }
    }
}
