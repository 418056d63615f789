/*
 * Handles table and field interactions in the word editing view: deciding whether a linked field
 * is editable, sending a click on a table bookmark to the matching dialog, hiding certain tables,
 * and building the price sub-total table. TableClick resolves the bookmark to an entry in the
 * file's TableValidateList, opens a dialog chosen by bookmark name, and reloads the edit view only
 * when that dialog returns true. Values in ProjectInfoList, especially ones equal to
 * FieldCodes._未设置_, decide which path or hide rule applies. GetSubTotalWordDataTable turns the
 * primary evaluation list into a WordDataTable with one header row and one row per item, using row
 * spans to merge columns.
 */
using FileVerification.Business;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModel.Buss;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;
using FileVerification.WPF.ViewModelBase.Interface;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FileVerification.WPF.ViewModel.Areas.RalvaDexNormal.VmBuss
{
    public partial class WordEditVmBuss_RalvaDexNormal : WordeEditVmBussBase
    {
        /// <summary>
        /// A field with no LinkID is always editable. With a LinkID, it is editable only if some
        /// ValidateList entry sharing that LinkID points to a project field whose non-empty value
        /// is contained in validate.LinkValue. For example, if LinkValue contains "2" and a linked
        /// field holds "2", the first match returns true.
        /// </summary>
        public override bool IsFieldCanEdit(BidderFileInfo prjFileInfo, string fieldCode, ValidateInfo validate)
        {
            if (!string.IsNullOrEmpty(validate.LinkID))
            {
                // The list is filtered on the same LinkID, so validate itself is included when it
                // is in ValidateList. ToList takes a snapshot before the loop.
                foreach (var validateInfoLink in prjFileInfo.ValidateList.Where(t => !string.IsNullOrEmpty(t.LinkID) && t.LinkID == validate.LinkID).ToList())
                {
                    var tmpProj = prjFileInfo.ProjectInfoList.FirstOrDefault(t => t.FieldID == validateInfoLink.FieldCode);
                    if (tmpProj != null && !string.IsNullOrEmpty(tmpProj.Value) && validate.LinkValue.Contains(tmpProj.Value))
                    {
                        return true;
                    }
                }
                // No linked field matched, or none had a value, so editing is refused.
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns the dialog result, with null treated as false. The warning branches return true
        /// without opening a dialog, so no reload happens in those cases.
        /// </summary>
        public override bool TableClick(BidderFileInfo prjFileInfo, string bookMarkName, IWordEditViewModelService wordEditView, IWordOperate wordOperate)
        {
            bool? showResult = null;
            // This bookmark opens the attachment upload dialog directly and skips the
            // TableValidateList lookup below.
            if (bookMarkName == FieldCodes.评标委员会成员意见表)
            {
                //上传意见文件
                var upfileRecord = VmBussFactory.CreateAttachmentFileUploadViewModel(prjFileInfo.TemplateFileType);
                showResult = WindowManager.ShowDialog(upfileRecord);
            }
            else
            {
                // Only the part before the first '^' identifies the table, so "name^suffix" is
                // matched and switched on as "name".
                bookMarkName = bookMarkName.Contains("^") ? bookMarkName.Split('^')[0] : bookMarkName;
                //文本域数据源判断
                var tableValidate = prjFileInfo.TableValidateList.FirstOrDefault(t => t.Name == bookMarkName);
                // The lookup tries Name, then PName, then Id, and the first one that finds an
                // entry wins.
                if (tableValidate == null)
                {
                    tableValidate = prjFileInfo.TableValidateList.FirstOrDefault(t => t.PName == bookMarkName);
                }
                if (tableValidate == null)
                {
                    tableValidate = prjFileInfo.TableValidateList.FirstOrDefault(t => t.Id == bookMarkName);
                }
                // IsEnabled is compared as the string "false", so any other value, null included,
                // leaves the table enabled.
                if (tableValidate == null || tableValidate.IsEnabled == "false")
                {
                    return false;
                }
                var wordView = ViewModelExtensions.GetNewVM<WordTablesViewModel>(true);
                // editInfo is shared by every wordView.Init call and by the 9001 summary table
                // below.
                var editInfo = prjFileInfo.GetEditInfo(true);
                switch (bookMarkName)
                {
                    case FieldCodes.分析评审_分析评审:
                        wordView.Init(editInfo, FieldCodes.分析评审_分析评审, FieldCodes.分析评审_评标委员会成员签字表, "");
                        showResult = WindowManager.ShowDialog(wordView);
                        break;
                    case FieldCodes.开标一览表_开标一览表:
                        wordView.Init(editInfo, FieldCodes.开标一览表_表名, FieldCodes.开标一览表_父表, "");
                        showResult = WindowManager.ShowDialog(wordView);
                        break;
                    case FieldCodes.分析评审_9100:
                        {
                            // The value of field 180400 selects the section table. Only "0" picks
                            // Id 5500. Any other value, including a missing one replaced by "暂无",
                            // picks 6400.
                            var jsbPsfs = prjFileInfo.ProjectInfoList.Where(t => t.FieldID == "180400").Select(t => t.Value).FirstOrDefault();
                            if (string.IsNullOrEmpty(jsbPsfs))
                            {
                                jsbPsfs = "暂无";
                            }
                            var sectTable = prjFileInfo.TableValidateList.FirstOrDefault(t => t.Id == (jsbPsfs == "0" ? "5500" : "6400"));
                            // If the chosen section table is missing, the click is refused before
                            // any dialog opens.
                            if (sectTable == null)
                            {
                                return false;
                            }
                            wordView.Init(editInfo, sectTable.Name, sectTable.PId, "");
                            showResult = WindowManager.ShowDialog(wordView);
                            break;
                        }
                    case FieldCodes.分析评审_TABLE_7090:
                    case FieldCodes.分析评审_TABLE_7100:
                        {
                            // Both 7090 and 7100 go to the evaluate table view, which gets the
                            // bookmark name and the PId and Id of the resolved entry.
                            var evaluateTableVM = ViewModelExtensions.GetVM<WordEvaluateTableViewModel>(false);
                            evaluateTableVM.Init(bookMarkName, tableValidate.PId, tableValidate.Id, null);
                            showResult = WindowManager.ShowDialog(evaluateTableVM);
                            break;
                        }
                    case FieldCodes.分析评审_TABLE_9001:
                        // When the 9001 field is absent, FirstOrDefault returns null, which
                        // differs from "_未设置_", so the normal table dialog opens. Only the exact
                        // "_未设置_" value switches to the summary table below.
                        if (editInfo.AllProjectNumberList.Where(m => m.FieldID == FieldCodes.分析评审_9001).Select(m => m.Value).FirstOrDefault() != "_未设置_")
                        {
                            wordView.Init(editInfo, tableValidate.Name, tableValidate.PId, tableValidate.Id);
                            showResult = WindowManager.ShowDialog(wordView);
                        }
                        else
                        {
                            //当前是 汇总表
                            CustTableViewModel tb = VmBussFactory.CreateCustTableViewModel(prjFileInfo.TemplateFileType);
                            // The tab parameter pairs the 9001 field code as TabId with the
                            // TABLE_9001 code as TabName.
                            tb.Init(editInfo, new ProjectInfoTabParam() { TabId = FieldCodes.分析评审_9001, TabName = FieldCodes.分析评审_TABLE_9001 } );
                            showResult = EmptyWindowViewModel.ShowDialog(tb, 900, 556);
                        }
                        break;
                    default:
                        // The amount check runs before the generic table dialog. If its setting
                        // field is still _未设置_, the user is warned and the dialog is skipped.
                        if (bookMarkName.Contains(FieldCodes.检查比较大写金额))
                        {
                            if (prjFileInfo.ProjectInfoList.Any(t => t.FieldID == FieldCodes.检查比较大写金额_设置 && t.Value == FieldCodes._未设置_))
                            {
                                MessageBoxService.Warning(TipMessages.检查比较大写金额_未设置);
                                return true;
                            }
                        }
                        // Only reached when the setting is configured. It warns if any cached text
                        // field whose key contains the amount code has an empty value, which
                        // blocks the dialog until that field is filled.
                        if (bookMarkName.Contains(FieldCodes.检查比较大写金额))
                        {
                            if (StaticObj.WordTextFieldValueCache.Any(t => t.Key.Contains(FieldCodes.检查比较大写金额) && string.IsNullOrEmpty(t.Value)))
                            {
                                MessageBoxService.Warning(TipMessages.检查比较大写金额_未填写);
                                return true;
                            }
                        }
                        // The bid-price and validity-period bookmarks follow the same rule: an
                        // unset setting field gives a warning and skips the dialog.
                        if (bookMarkName.Contains(FieldCodes.投标报价))
                        {
                            if (prjFileInfo.ProjectInfoList.Any(t => t.FieldID == FieldCodes.投标报价_设置 && t.Value == FieldCodes._未设置_))
                            {
                                MessageBoxService.Warning(TipMessages.投标报价_未设置);
                                return true;
                            }
                        }
                        if (bookMarkName.Contains(FieldCodes.投标有效期))
                        {
                            if (prjFileInfo.ProjectInfoList.Any(t => t.FieldID == FieldCodes.投标有效期_设置 && t.Value == FieldCodes._未设置_))
                            {
                                MessageBoxService.Warning(TipMessages.投标有效期_未设置);
                                return true;
                            }
                        }
                        // Every bookmark that passed the checks above opens the generic table
                        // dialog for its resolved Name, PId and Id.
                        wordView.Init(editInfo, tableValidate.Name, tableValidate.PId, tableValidate.Id);
                        showResult = WindowManager.ShowDialog(wordView);
                        break;
                }
            }
            // The edit view is reloaded only on a true dialog result. Cancel or close (false or
            // null) leaves it untouched.
            if (showResult == true)
            {
                wordEditView.ReloadEditInfo(false);
            }
            return showResult.GetValueOrDefault();
        }

        /// <summary>
        /// Returns true when the table should be hidden, and in that case clears tb.TabRows on the
        /// passed table itself. The two Id checks are independent, but the first returns at once
        /// when it matches.
        /// </summary>
        public override bool IsTableHide(ProjectTable tb, IList<ProjectNumberInfo> projectInfoList)
        {
            bool flag = false;
            if (tb.Id == FieldCodes.投标无效情形_SHOW_3001)
            {
                // 根据 分析评审_6076 屏蔽
                if (projectInfoList.Any(t => t.FieldID == FieldCodes.分析评审_6076 && t.Value == FieldCodes._未设置_))
                {
                    // The rows are removed before returning, so callers see an empty table as well
                    // as the true result.
                    tb.TabRows.Clear();
                    flag = true;
                    return flag;
                }
            }

            if (tb.Id == FieldCodes.常见投标无效情形_3001)
            {
                // 根据 分析评审_6072 屏蔽
                if (projectInfoList.Any(t => t.FieldID == FieldCodes.分析评审_6072 && t.Value == FieldCodes._未设置_))
                {
                    tb.TabRows.Clear();
                    flag = true;
                }
            }

            return flag;
        }

        /// <summary>
        /// Builds the sub-total table from SwbPrimaryEvaluateInfoList when isSwb is set, marked as
        /// TABLE_7100, and from PrimaryEvaluateInfoList otherwise, marked as TABLE_7090. Row 1 is
        /// the header and data rows follow from row 2.
        /// </summary>
        private WordDataTable GetSubTotalWordDataTable(BidderFileInfo item, bool isSwb = false)
        {
            var originalCollection = isSwb ? item.SwbPrimaryEvaluateInfoList : item.PrimaryEvaluateInfoList;
            var fieldCode = isSwb ? FieldCodes.分析评审_TABLE_7100 : FieldCodes.分析评审_TABLE_7090;

            var dtPrimaryEvaluateInfo = new WordDataTable() { MarkName = fieldCode };
            int iRow = 1;
            dtPrimaryEvaluateInfo.TableName = fieldCode;
            // The widths are indexed by column number minus one, so this array must keep one entry
            // for each of the five columns added below.
            var cellsWidth = new[] { 80f, 100f, 100f, 200f, 150F };

            var headers = new Dictionary<string, string>();
            headers.Add(ProductField.sortIndex, "评审因素及分值");
            // Only the non-Swb table looks at the version. When FormatHelper.SortIdxCompare
            // returns true for the current update version against "3.36" (equality counts as
            // true), the second column is keyed as content instead of price. The same choice is
            // repeated for the data rows so that the keys line up.
            bool isNewSubTotalTable = !isSwb
                && FormatHelper.SortIdxCompare(item.UpdateVersionInfo.CurrentUpdateVersion, "3.36", isEqualreturnTrue: true);
            if (isNewSubTotalTable)
            {
                headers.Add(ProductField.content, "参加评标基准价次数的价格");
            }
            else
            {
                headers.Add(ProductField.price, "参加评标基准价次数的价格");
            }

            headers.Add(ProductField.deviationValue, "偏离基准价的幅度");
            headers.Add(ProductField.score, "评标价得分");
            headers.Add(ProductField.weight, "价格分权值");
            dtPrimaryEvaluateInfo.CellCount = 5;
            var row = new Row();
            var cell = new Cell();
            int cCell = 1;
            foreach (var header in headers)
            {
                cell = new Cell();
                cell.RowIndex = iRow;
                cell.ColIndex = cCell;
                // The header cells hold the dictionary keys, which are ProductField codes, not the
                // label strings stored as values.
                cell.OriginalValue = header.Key;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                cell.Style.Width = cellsWidth[cCell - 1];
                row.Cells.Add(cell);
                cCell++;
            }

            row.IsHeader = true;
            // With five headers, cCell ends at 6, so CellCount becomes 5, the same value set
            // earlier.
            dtPrimaryEvaluateInfo.CellCount = cCell - 1;

            iRow++;
            dtPrimaryEvaluateInfo.Rows.Add(row);
            //若明细表计算产生数据 则开始装载至汇总表中
            if (originalCollection != null)
            {
                var i = 1;
                foreach (var primaryEvaluateInfo in originalCollection)
                {
                    cCell = 1;
                    row = new Row();
                    var tmpRow = iRow;

                    int col1RowSpan = 0;
                    int col4RowSpan = 0;
                    // The spans are worked out from the whole collection for each item. Only the
                    // deviation span depends on the current item.
                    if (i <= originalCollection.Count)
                    {
                        if (originalCollection.Any(t => t.TitleValue == "-1"))
                        {
                            // A "-1" TitleValue anywhere makes the span -1. It later becomes
                            // RowSpan -2, which drops the price or content cell from every row.
                            col1RowSpan = -1;
                        }
                        else
                        {
                            // For example, if three items have a TitleValue of two or more
                            // characters, this gives 4, and the cell gets RowSpan 3.
                            col1RowSpan = originalCollection.Count(t => t.TitleValue.Length >= 2) + 1;
                        }

                        if (originalCollection.Any(t => t.PSYSValue == "-1"))
                        {
                            col4RowSpan = -1;
                        }
                        else
                        {
                            // Counts the items with the same PSYSValue as this one. With two such
                            // items the result is 3, so each of their deviation cells gets RowSpan
                            // 2.
                            col4RowSpan = originalCollection.Count(t => t.PSYSValue == primaryEvaluateInfo.PSYSValue) + 1;
                        }
                    }

                    headers = new Dictionary<string, string>();
                    headers.Add(ProductField.sortIndex, primaryEvaluateInfo.TitleNum);

                    if (isNewSubTotalTable)
                    {
                        headers.Add(ProductField.content, primaryEvaluateInfo.Content);
                    }
                    else
                    {
                        headers.Add(ProductField.price, primaryEvaluateInfo.Content);
                    }

                    headers.Add(ProductField.deviationValue, primaryEvaluateInfo.PSYS);
                    headers.Add(ProductField.score, primaryEvaluateInfo.PSBZ);
                    headers.Add(ProductField.weight, primaryEvaluateInfo.FileNodeNew);
                    foreach (var header in headers)
                    {
                        cell = new Cell();
                        cell.RowIndex = tmpRow;
                        cell.ColIndex = cCell;
                        if (primaryEvaluateInfo.FieldCode == FieldCodes.分析评审_6056
                            && header.Key == ProductField.score)
                        {
                            // For the 6056 item the score cell gets that field's project value
                            // appended. If the field is absent, null adds nothing and PSBZ stays
                            // as it is.
                            cell.OriginalValue = header.Value + item.ProjectInfoList.Where(t => t.FieldID == FieldCodes.分析评审_6056).Select(t => t.Value).FirstOrDefault();
                        }
                        else
                        {
                            cell.OriginalValue = header.Value;
                        }


                        cell.Style.Width = cellsWidth[cCell - 1];
                        // cCell is increased before the skip checks, so a skipped cell still uses
                        // up its column number and the later cells keep their positions.
                        cCell++;
                        if (header.Key == ProductField.price || header.Key == ProductField.content)
                        {
                            cell.RowSpan = col1RowSpan - 1;
                            // RowSpan -2 only comes from a span of -1, and then the cell is not
                            // added to the row at all.
                            if (cell.RowSpan == -2)
                            {
                                continue;
                            }
                        }
                        if (header.Key == ProductField.deviationValue)
                        {
                            cell.RowSpan = col4RowSpan - 1;
                            if (cell.RowSpan == -2)
                            {
                                continue;
                            }
                        }
                        // The score column is left-aligned and all the others are centered.
                        cell.Style.HorizontalAlignment = header.Key == ProductField.score ? WdHorizontalAlignment.wdAlignHorizontalLeft : WdHorizontalAlignment.wdAlignHorizontalCenter;
                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        row.Cells.Add(cell);
                    }
                    // iRow moves on once per item, so the data rows are numbered 2, 3 and so on
                    // after the header.
                    iRow++;
                    i++;
                    dtPrimaryEvaluateInfo.Rows.Add(row);
                }
            }

            return dtPrimaryEvaluateInfo;
        }
    }
}
