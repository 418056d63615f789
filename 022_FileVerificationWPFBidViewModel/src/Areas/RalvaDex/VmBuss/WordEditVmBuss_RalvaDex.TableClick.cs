/*
 * Turns a bookmark clicked in the Word edit view into the matching edit or upload dialog, and
 * builds one five-column Word table from project data. TableClick strips suffixes from the
 * bookmark name and finds its TableValidate entry by WordMark, then Name, then Id. It then picks a
 * dialog by the untrimmed name and, when the dialog returns true, reloads the view's edit info.
 * GetBidderXyqkSituation writes a fixed header row and then one row per source row, keeping only
 * cells whose permitted column name is one of the five headers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.Bid.ViewModel.Buss;
using FileVerification.WPF.ViewModelBase;

namespace FileVerification.WPF.Bid.ViewModel.Areas.RalvaDex.VmBuss
{

    public partial class WordEditVmBuss_RalvaDex : ViewModelBase.Buss.WordeEditVmBussBase
    {

        /// <summary>
        /// Returns true only when the chosen dialog returned true; every early exit returns false
        /// without reloading the view.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool TableClick(BidderFileInfo prjFileInfo, string bookMarkName, ViewModelBase.Interface.IWordEditViewModelService wordEditView, Business.Interface.IWordOperate wordOperate)
        {
            // Anything from the first "..." onward is dropped, so "附件...2" becomes "附件".
            if (bookMarkName.Contains("..."))
            {
                bookMarkName = bookMarkName.Split(new string[] { "..." }, StringSplitOptions.None)[0];
            }
            // Anything from the first "上传" onward is dropped, so "附件上传1" becomes "附件". The switch
            // below compares against the name as it was before this trim.
            var switchName = bookMarkName;
            bookMarkName = bookMarkName.Contains("上传") ? bookMarkName.Split(new string[] { "上传" }, StringSplitOptions.None)[0] : bookMarkName;
            // Lookup falls back in a fixed order: WordMark first, then Name, then Id, keeping the
            // first match of the first field that matches; validate stays null if none match.
            var validate = prjFileInfo.TableValidateList.FirstOrDefault(e => e.WordMark == bookMarkName);
            if (validate == null)
            {
                validate = prjFileInfo.TableValidateList.FirstOrDefault(e => e.Name == bookMarkName);
            }
            if (validate == null)
            {
                validate = prjFileInfo.TableValidateList.FirstOrDefault(e => e.Id == bookMarkName);
            }
            // This view model is created before the switch even on branches that never show it.
            var frm = ViewModelExtensions.GetNewVM<WordTablesViewModel>(true);
            var editInfo = prjFileInfo.GetEditInfo(true);
            bool? reslut = null;
            // The switch uses switchName, so a case label such as "上传资料文件清单" matches only the full
            // name, while validate was looked up with the trimmed one.
            switch (switchName)
            {
                case "上传资料文件清单":
                    var attview = VmBussFactory.CreateAttachmentFileUploadViewModel(prjFileInfo.TemplateFileType);
                    reslut = WindowManager.ShowDialog(attview);
                    break;
                // The upload dialog opens only when project info "1" equals "对小企业用户" and info "2"
                // exists with a value other than "否"; every other combination returns false.
                case "完整性承诺书编辑":
                    if (prjFileInfo.ProjectInfoList.Where(e => e.Id == "1").Select(e => e.Value).FirstOrDefault() == "对小企业用户")
                    {
                        var project = prjFileInfo.ProjectInfoList.FirstOrDefault(e => e.Id == "2");
                        if (project != null && project.Value != "否")
                        {
                            attview = VmBussFactory.CreateAttachmentFileUploadViewModel(prjFileInfo.TemplateFileType);
                            reslut = WindowManager.ShowDialog(attview);
                            // This break leaves the switch rather than the if, so control reaches
                            // the reload check below.
                            break;
                        }
                        return false;
                    }
                    return false;
                // Mirror of the case above: here the upload dialog opens only when info "2" exists
                // and equals "否".
                case "完整性承诺书语音文件编辑":

                    if (prjFileInfo.ProjectInfoList.Where(e => e.Id == "1").Select(e => e.Value).FirstOrDefault() == "对小企业用户")
                    {
                        var project = prjFileInfo.ProjectInfoList.FirstOrDefault(e => e.Id == "2");
                        if (project != null && project.Value == "否")
                        {
                            attview = VmBussFactory.CreateAttachmentFileUploadViewModel(prjFileInfo.TemplateFileType);
                            reslut = WindowManager.ShowDialog(attview);
                            break;
                        }
                        return false;
                    }
                    return false;
                case "UNREADABLE_BOOKMARK":
                case "投标承诺书附件录入上传":
                    // A missing validate entry or one marked "否" in IsEnabled returns false before
                    // any dialog is built.
                    if (validate == null || validate.IsEnabled == "否")
                    {
                        return false;
                    }
                    // The title is fixed instead of taken from validate.Name, and the Id argument
                    // is empty, unlike the default branch.
                    frm.Init(editInfo, "投标承诺书附件录入上传", validate.PId, "", 1);
                    reslut = WindowManager.ShowDialog(frm);
                    break;
                default:
                    if (validate == null || validate.IsEnabled == "否")
                    {
                        return false;
                    }
                    // Entries whose PId is "开标不唱标内容_录入" open a content editor in a 1500 by 1000
                    // window instead of the table dialog.
                    if (validate.PId == "开标不唱标内容_录入")
                    {
                        // The project table with validate's Id is looked up in the edit info;
                        // fewer than 2 rows selects JsbContentEditViewModel, 2 or more selects
                        // JsbContentEditOldViewModel.
                        if (editInfo.AllProjectTableList.Where(e => e.Id == validate.Id).FirstOrDefault().TabRows.Count < 2)
                        {
                            JsbContentEditViewModel frm11 = ViewModelExtensions.GetVM<JsbContentEditViewModel>(false);
                            frm11.Init(editInfo, validate.Id, validate.Name);
                            reslut = EmptyWindowViewModel.ShowDialog(frm11, 1500, 1000);
                        }
                        else
                        {
                            JsbContentEditOldViewModel vm = ViewModelExtensions.GetVM<JsbContentEditOldViewModel>(false);
                            vm.Init(editInfo, validate.Id, validate.Name);
                            reslut = EmptyWindowViewModel.ShowDialog(vm, 1500, 1000);
                        }

                    }
                    else
                    {
                        frm.Init(editInfo, validate.Name, validate.PId, validate.Id, 0);
                        reslut = WindowManager.ShowDialog(frm);
                    }
                    break;
            }

            // A null result counts as not confirmed, the same as false.
            if (reslut == true)
            {
                wordEditView.ReloadEditInfo(false);
            }
            return reslut == true;
        }




        /// <summary>
        /// Returns null when prjTable is null; otherwise the returned table always holds the header
        /// row plus one row per entry of prjTable.TabRows.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private WordDataTable GetBidderXyqkSituation(ProjectTable prjTable, TableValidate validate, IList<ValidateInfo> permissions)
        {
            if (prjTable == null)
            {
                return null;
            }
            WordDataTable table = new WordDataTable();
            table.MarkName = prjTable.Name;
            // A non-empty WordMark on validate overrides the table name as the bookmark that the
            // table is written to.
            if (!string.IsNullOrEmpty(validate.WordMark))
            {
                table.MarkName = validate.WordMark;
            }
            // Rows are numbered from 1; when IsUpdateTableTitle is "是" the header moves to row 2,
            // and data rows then start at 3 instead of 2.
            int rowIndex = 1;
            if (validate.IsUpdateTableTitle == "是")
            {
                rowIndex = 2;
            }
            table.TableName = prjTable.Name;
            Row row = new Row();
            Cell cell = new Cell();
            int colIndex = 1;

            // Keys and values are the same here, so the ContainsValue check below compares
            // permission names against these header texts.
            var colList = new Dictionary<string, string>();
            colList.Add("主体", "主体");
            colList.Add("备注", "备注");
            colList.Add("开标一览", "开标一览");
            colList.Add("唱标", "唱标");
            colList.Add("下浮率(%)", "下浮率(%)");

            // Widths line up with the dictionary's insertion order, so for example "备注" gets 400
            // and "下浮率(%)" gets 200.
            float[] cols = new[] { 100f, 400f, 300, 200, 200f };
            int colindex = 0;
            foreach (var col in colList)
            {
                cell = new Cell();
                cell.RowIndex = rowIndex;
                cell.ColIndex = colIndex;
                cell.OriginalValue = col.Key;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                cell.Style.Width = cols[colindex++];
                row.Cells.Add(cell);
                colIndex++;
            }
            // After five headers colIndex is 6, so CellCount is 5.
            table.CellCount = colIndex - 1;
            table.Rows.Add(row);
            rowIndex++;
            if (prjTable.TabRows != null && prjTable.TabRows.Count > 0)
            {
                foreach (var trow in prjTable.TabRows)
                {
                    colIndex = 1;
                    row = new Row();
                    // colIndex advances only for kept cells, so skipped cells leave no gap and
                    // later cells shift left.
                    foreach (var kv in trow.TabRows)
                    {
                        var cellInfo = kv.Value;
                        // A cell is kept only when a permission shares its Id and that
                        // permission's Name is one of the five headers.
                        var validatecol = permissions.FirstOrDefault(e => e.Id == cellInfo.Id);
                        if (validatecol != null)
                        {
                            if (!colList.ContainsValue(validatecol.Name))
                            {
                                continue;
                            }
                            cell = new Cell();
                            cell.RowIndex = rowIndex;
                            cell.ColIndex = colIndex;
                            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                            // "单选" cells are written as 是 or 否 and centred; a null value becomes
                            // 否.
                            if (validatecol.TypeInword == "单选")
                            {
                                if (cellInfo.Value != null)
                                {
                                    if (cellInfo.Value.ToLower() == YesOrNo.是.ToString() || cellInfo.Value == YesOrNo.否.ToString())
                                    {
                                        cell.OriginalValue = YesOrNo.是.ToString();
                                    }
                                    else
                                    {
                                        cell.OriginalValue = YesOrNo.否.ToString();
                                    }
                                }
                                else
                                {
                                    cell.OriginalValue = YesOrNo.否.ToString();
                                }
                                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                            }
                            else
                            {
                                DateTime dateTime;
                                // Date types are matched case-insensitively against the DataType
                                // names, and a value is reformatted only if it parses; otherwise
                                // the raw text is copied.
                                if (validatecol.Type.ToLower() == Area2To1.DataType.Date.ToString().ToLower() && !string.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out dateTime))
                                {
                                    // "yyyy.MM.dd" writes the full year, month and day separated
                                    // by dots.
                                    cell.OriginalValue = dateTime.ToString("yyyy.MM.dd");
                                }
                                else if (validatecol.Type.ToLower() == Area2To1.DataType.ChineseDate.ToString().ToLower() && !string.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out dateTime))
                                {
                                    cell.OriginalValue = dateTime.ToString("yyyy年MM月dd日");
                                }
                                else if (validatecol.Type.ToLower() == Area2To1.DataType.ShortChineseDate.ToString().ToLower() && !string.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out dateTime))
                                {
                                    // "yy" keeps only the last two digits of the year.
                                    cell.OriginalValue = dateTime.ToString("yy年MM月dd日");
                                }
                                else
                                {
                                    cell.OriginalValue = cellInfo.Value;
                                }
                                // Cells whose permission has Identity "是" are centred, all others
                                // left-aligned.
                                if (validatecol.Identity == "是")
                                {
                                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                }
                                else
                                {
                                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                                }
                                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                            }
                            row.Cells.Add(cell);
                            colIndex++;
                        }
                    }
                    // A row is added even when every cell was skipped, so an empty row still takes
                    // up a row number.
                    table.Rows.Add(row);
                    rowIndex++;
                }
            }
            return table;
        }


    }
}
