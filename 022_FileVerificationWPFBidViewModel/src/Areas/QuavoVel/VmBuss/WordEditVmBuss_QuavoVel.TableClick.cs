/*
 * Turns a clicked table bookmark into the matching editor dialog, and builds a Word table model
 * for one project table with a fixed five-column header. TableClick cuts the bookmark name down
 * and uses it to find a TableValidate entry. It then picks an upload dialog, a generic table
 * dialog or a dedicated content editor, and reloads the edit view only when that dialog returns
 * true. GetSpecializedTableData places only the row fields whose validation name matches a header,
 * and formats dates and yes/no values as it goes.
 */
using FileVerification.Business;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.Bid.ViewModel.Buss;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Interface;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace FileVerification.WPF.Bid.ViewModel.Areas.QuavoVel.VmBuss
{
    public partial class WordEditVmBuss_QuavoVel : WordeEditVmBussBase
    {
        /// <summary>
        /// Returns true only when the shown dialog returns true. A dialog result of false or null,
        /// and every early exit, gives false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool TableClick(BidderFileInfo prjFileInfo, string bookMarkName, IWordEditViewModelService wordEditView, IWordOperate wordOperate)
        {
            // Both cuts keep the text before the first separator, so "Tab_2##3" becomes "Tab_2"
            // and then "Tab". The switch compares this cut name too, so case labels must equal
            // that prefix.
            if (bookMarkName.Contains("##"))
            {
                bookMarkName = bookMarkName.Split(new string[] { "##" }, StringSplitOptions.None)[0];
            }
            bookMarkName = bookMarkName.Contains("_") ? bookMarkName.Split(new string[] { "_" }, StringSplitOptions.None)[0] : bookMarkName;
            // Lookup falls back from WordMark to Name to Id, and the first match wins.
            // validateTable may still be null here, and each branch that needs it checks for that
            // itself.
            var validateTable = prjFileInfo.TableValidateList.FirstOrDefault(p => p.WordMark == bookMarkName);
            if (validateTable == null)
            {
                validateTable = prjFileInfo.TableValidateList.FirstOrDefault(p => p.Name == bookMarkName);
            }
            if (validateTable == null)
            {
                validateTable = prjFileInfo.TableValidateList.FirstOrDefault(p => p.Id == bookMarkName);
            }
            // Created before the switch, although only the 供应商基本信息/附件 branch and the default
            // branch show it.
            var genTableVM = ViewModelExtensions.GetNewVM<WordTablesViewModel>(true);
            var editInfo = prjFileInfo.GetEditInfo(true);
            // Stays null on the branches that return early, so the GetValueOrDefault at the end
            // would give false.
            bool? dialogResult = null;
            switch (bookMarkName)
            {
                // Opens the upload dialog without looking at validateTable, so it works even when
                // no entry matched.
                case BidWordMarkName.管理局及厂家:
                    var attachmentFileUploadVm = VmBussFactory.CreateAttachmentFileUploadViewModel(prjFileInfo.TemplateFileType);
                    dialogResult = base.WindowManager.ShowDialog(attachmentFileUploadVm);

                    break;
                case BidWordMarkName.合格供应商:
                    // The upload dialog opens only if the RequirementsOfCert item equals "是", and
                    // the item with Id "Proj_Supplier_CurFactory_Cert" exists with any other
                    // value. If that item is missing, the method returns false. The break inside
                    // the if leaves the switch.
                    if (prjFileInfo.ProjectInfoList.Where(p => p.ValidateIdentity == BidWordMarkName.RequirementsOfCert).Select(p => p.Value).FirstOrDefault() == "是")
                    {
                        var isCurFactoryCert = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.Id == "Proj_Supplier_CurFactory_Cert");
                        if (isCurFactoryCert != null && isCurFactoryCert.Value != "是")
                        {
                            var attachmentFileUploadVm2 = VmBussFactory.CreateAttachmentFileUploadViewModel(prjFileInfo.TemplateFileType);
                            dialogResult = base.WindowManager.ShowDialog(attachmentFileUploadVm2);
                            break;
                        }
                        return false;
                    }
                    return false;
                case BidWordMarkName.生命周期安全文件:
                    // Works like the 合格供应商 case, but here the IsSafetyProofreadingOrAttestation
                    // item must equal "是" rather than differ from it.
                    if (prjFileInfo.ProjectInfoList.Where(p => p.ValidateIdentity == BidWordMarkName.SafetyRequirements).Select(p => p.Value).FirstOrDefault() == "是")
                    {
                        var isCurFactoryCert = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.ValidateIdentity == BidWordMarkName.IsSafetyProofreadingOrAttestation);
                        if (isCurFactoryCert != null && isCurFactoryCert.Value == "是")
                        {
                            var attachmentFileUploadVm3 = VmBussFactory.CreateAttachmentFileUploadViewModel(prjFileInfo.TemplateFileType);
                            dialogResult = base.WindowManager.ShowDialog(attachmentFileUploadVm3);
                            break;
                        }
                        return false;
                    }
                    return false;
                case BidWordMarkName.供应商基本信息:
                case BidWordMarkName.附件:
                    // IsEnabled is compared as the string "false", so null or any other text
                    // counts as enabled.
                    if (validateTable == null || validateTable.IsEnabled == "false")
                    {
                        return false;
                    }
                    // Both labels open the editor as ProjEditTable.供应商基本信息 with an empty id and a
                    // final argument of 1. The default branch passes the entry's own name and id,
                    // and 0.
                    genTableVM.Init(editInfo, ProjEditTable.供应商基本信息, validateTable.PId, "", 1);
                    dialogResult = base.WindowManager.ShowDialog(genTableVM);
                    break;
                default:
                    if (validateTable == null || validateTable.IsEnabled == "false")
                    {
                        return false;
                    }
                    // Entries whose PId equals TemplateFileName.技规偏离 open JsbContentEditViewModel
                    // in a 1500 by 1000 window instead of the generic table dialog.
                    if (validateTable.PId == TemplateFileName.技规偏离)
                    {
                        var jsbContentEditView = ViewModelExtensions.GetVM<JsbContentEditViewModel>(false);
                        jsbContentEditView.Init(editInfo, validateTable.Id, validateTable.Name);
                        dialogResult = EmptyWindowViewModel.ShowDialog(jsbContentEditView, 1500, 1000);
                        break;
                    }
                    genTableVM.Init(editInfo, validateTable.Name, validateTable.PId, validateTable.Id, 0);
                    dialogResult = base.WindowManager.ShowDialog(genTableVM);
                    break;
            }
            // Reloading only on true leaves the view as it was when the dialog is cancelled.
            if (dialogResult == true)
            {
                wordEditView.ReloadEditInfo(false);
            }
            return dialogResult.GetValueOrDefault();
        }

        /// <summary>
        /// Returns null when prjTable is null. validateTable is used without a check, so it must
        /// not be null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private WordDataTable GetSpecializedTableData(ProjectTable prjTable, TableValidate validateTable, IList<ValidateInfo> validateVarItemList)
        {
            if (prjTable == null)
            {
                return null;
            }
            WordDataTable wdTable = new WordDataTable();
            wdTable.MarkName = prjTable.Name;
            // The bookmark is WordMark when that is set, and otherwise the table name.
            if (!string.IsNullOrEmpty(validateTable.WordMark))
            {
                wdTable.MarkName = validateTable.WordMark;
            }
            // Row numbers start at 1. When IsUpdateTableTitle is "true", the header moves to row
            // 2.
            int rIndex = 1;
            if (validateTable.IsUpdateTableTitle == "true")
            {
                rIndex = 2;
            }
            wdTable.TableName = prjTable.Name;
            var rw = new Row();
            var clInfo = new Cell();
            int cIndex = 1;
            // Keys and values are the same header texts. Data cells are kept only when their
            // validation Name equals one of these values.
            var headerList = new Dictionary<string, string>();
            headerList.Add("序号", "序号");
            headerList.Add("特殊项目内容", "特殊项目内容");
            headerList.Add("特殊项目要求", "特殊项目要求");
            headerList.Add("是否偏离", "是否偏离");
            headerList.Add("偏离说明及响应", "偏离说明及响应");
            // Widths are paired with headers by position, so this array needs at least as many
            // entries as headerList.
            var colStyle = new float[] { 100f, 400f, 300f, 200f, 200f };
            int cStyleIndex = 0;
            foreach (var kv in headerList)
            {
                clInfo = new Cell();
                clInfo.RowIndex = rIndex;
                clInfo.ColIndex = cIndex;
                clInfo.OriginalValue = kv.Key;
                clInfo.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                clInfo.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                clInfo.Style.Width = colStyle[cStyleIndex++];
                rw.Cells.Add(clInfo);
                cIndex++;
            }
            // After five headers cIndex is 6, so CellCount is 5.
            wdTable.CellCount = cIndex - 1;
            wdTable.Rows.Add(rw);
            rIndex++;
            // A null or empty TabRows gives a table with only the header row.
            if (prjTable.TabRows != null && prjTable.TabRows.Count > 0)
            {
                foreach (var prjRow in prjTable.TabRows)
                {
                    cIndex = 1;
                    rw = new Row();
                    // ColIndex grows only for kept cells, so cells follow the row's own entry
                    // order, not header order. For example, three entries with one unmatched give
                    // two cells, at columns 1 and 2.
                    foreach (var kv in prjRow.TabRows)
                    {
                        var cellInfo = kv.Value;
                        var itemInfo = validateVarItemList.FirstOrDefault(p => p.EnglishName == cellInfo.Key);
                        if (itemInfo != null && headerList.ContainsValue(itemInfo.Name))
                        {
                            clInfo = new Cell();
                            clInfo.RowIndex = rIndex;
                            clInfo.ColIndex = cIndex;
                            clInfo.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                            // "true" in any case, or exactly "是，请说明", becomes YesOrNo.是. Anything
                            // else, null included, becomes YesOrNo.否.
                            if (itemInfo.TypeInword == "boolorstring")
                            {
                                clInfo.OriginalValue = (cellInfo.Value != null && (cellInfo.Value.ToLower() == "true" || cellInfo.Value == "是，请说明")) ? YesOrNo.是.ToString() : YesOrNo.否.ToString();
                                clInfo.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                            }
                            else
                            {
                                // The three date types are told apart by Type in lower case. An
                                // empty or unparsable value falls through to the raw text.
                                if (itemInfo.Type.ToLower() == "datetimeshortchinese" && !string.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out var tmpDate))
                                {
                                    clInfo.OriginalValue = tmpDate.ToString(WordDateTimeFormat.Fmt_yyyyMMdd);
                                }
                                else if (itemInfo.Type.ToLower() == "datetimemonthchinese" && !string.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out tmpDate))
                                {
                                    clInfo.OriginalValue = tmpDate.ToString(WordDateTimeFormat.Fmt_yyyyMM);
                                }
                                else if (itemInfo.Type.ToLower() == "datetimeyearchinese" && !string.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out tmpDate))
                                {
                                    clInfo.OriginalValue = tmpDate.ToString(WordDateTimeFormat.Fmt_yyyy);
                                }
                                else
                                {
                                    clInfo.OriginalValue = cellInfo.Value;
                                }
                                // Only the exact string "true" in Identity centres the cell.
                                // Anything else is left-aligned.
                                if (itemInfo.Identity == "true")
                                {
                                    clInfo.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                }
                                else
                                {
                                    clInfo.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                                }
                                clInfo.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                            }
                            rw.Cells.Add(clInfo);
                            cIndex++;
                        }
                    }
                    // The row is added even when none of its fields matched, so it can have no
                    // cells.
                    wdTable.Rows.Add(rw);
                    rIndex++;
                }
            }
            return wdTable;
        }
    }


}
