/*
 * Builds the shared table cache that the Word editor reads, and handles clicks on tables in the
 * document. PrepareWordTable empties StaticObj.WordTableCache and refills it from the project's
 * tables: all of them when no ids are given, otherwise only the listed ones. IsTableHide sets each
 * normal table's hide flag as it is added. TableClick turns a clicked bookmark into a table
 * validation rule, opens the matching dialog, and calls ReloadEditInfo when that dialog returns
 * true. IsFieldCanEdit decides whether a field can be edited from a linked condition in the
 * project's validation list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModel.Buss;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;
using FileVerification.WPF.ViewModelBase.Interface;
using Newtonsoft.Json;

namespace FileVerification.WPF.ViewModel.Areas.FjJl.VmBuss
{
    public partial class WordEditVmBuss_FjJl : WordeEditVmBussBase
    {
        /// <summary>
        /// A null or empty tableIds rebuilds every table. A non-empty list rebuilds only the tables
        /// whose Id appears in it.
        /// </summary>
        public override void PrepareWordTable(BidderFileInfo prjFileInfo, List<string> tableIds = null)
        {
            // The cache is cleared before the null check, so a null prjFileInfo leaves the cache
            // empty. In the partial branch, the cache afterwards holds only the requested tables.
            StaticObj.WordTableCache.Clear();

            if (prjFileInfo == null)
            {
                return;
            }

            #region 表格预加载数据

            if (tableIds == null || tableIds.Count == 0)
            {
                string DetailEvaluateFileTableName = "资格评审";
                List<ProjectTable> DetailEvaluateTableList = new List<ProjectTable>();
                foreach (ProjectTable tb in prjFileInfo.ProjectTableList)
                {
                    // Tables bookmarked "资格评审" go into a local list and are never added to the
                    // cache as normal tables.
                    if (tb.Bookmark == DetailEvaluateFileTableName)
                    {
                        DetailEvaluateTableList.Add(tb);
                    }
                    else
                    {
                        var nTable = GetNormalTable(tb, prjFileInfo);
                        if (nTable != null)
                        {
                            // IsTableHide can also clear the table's rows, so the flag is computed
                            // on the source ProjectTable before the built table is cached.
                            nTable.IsHideTable = IsTableHide(tb, prjFileInfo.ProjectInfoList);
                            StaticObj.WordTableCache.Add(nTable);
                        }
                    }
                }

                // The attachment table is added without a null check, unlike the optional tables
                // that follow it.
                WordDataTable atTable = GetAttachFileTable(prjFileInfo);
                StaticObj.WordTableCache.Add(atTable);

                // Each optional table is appended only when its builder returns non-null, always
                // after the normal tables and in this fixed order.
                var fzgc = GetFZGCTable(prjFileInfo);

                if (fzgc != null)
                {
                    StaticObj.WordTableCache.Add(fzgc);
                }

                var fzgc_ZXYJ = GetFZGC_ZXYJTable(prjFileInfo);

                if (fzgc_ZXYJ != null)
                {
                    StaticObj.WordTableCache.Add(fzgc_ZXYJ);
                }

                var gcyj = GetFZGC_JLDGTable(prjFileInfo);
                if (gcyj != null)
                {
                    StaticObj.WordTableCache.Add(gcyj);
                }
                var dtable = GetDetailEvaluateTable(prjFileInfo);

                if (dtable != null)
                {
                    // FirstOrDefault followed by Remove drops only the first cached table headed
                    // "详细评审". The rebuilt detail table then takes its place, at the end of the
                    // cache.
                    var evalTable = StaticObj.WordTableCache.FirstOrDefault(t =>
                                                                                t.HeadText == "详细评审");
                    if (evalTable != null)
                    {
                        StaticObj.WordTableCache.Remove(evalTable);
                    }

                    StaticObj.WordTableCache.Add(dtable);
                }
            }
            else
            {
                // The filter walks ProjectTableList, so the results keep the project's table
                // order. Repeating an id in tableIds does not repeat a table.
                foreach (ProjectTable t in prjFileInfo.ProjectTableList.Where(j => tableIds.Any(x => x == j.Id)))
                {
                    // The detail table is rebuilt by its own builder, together with the FZGC
                    // table. The continue then skips the normal-table path for it.
                    if (t.Name == "详细评审")
                    {
                        var dtable = GetDetailEvaluateTable(prjFileInfo);

                        if (dtable != null)
                        {
                            var evalTable = StaticObj.WordTableCache.FirstOrDefault(table => table.HeadText == "详细评审");
                            if (evalTable != null)
                            {
                                StaticObj.WordTableCache.Remove(evalTable);
                            }

                            StaticObj.WordTableCache.Add(dtable);
                        }

                        var fzgc = GetFZGCTable(prjFileInfo);

                        if (fzgc != null)
                        {
                            StaticObj.WordTableCache.Add(fzgc);
                        }
                        continue;
                    }
                    var nTable = GetNormalTable(t, prjFileInfo);
                    if (nTable != null)
                    {
                        nTable.IsHideTable = IsTableHide(t, prjFileInfo.ProjectInfoList);
                        StaticObj.WordTableCache.Add(nTable);
                    }
                }
            }
            #endregion

        }

        #region 表格高亮效果处理方法
        /// <summary>
        /// 字段是否可编辑：存在限制填写条件时，仅在满足条件时可编辑
        /// </summary>
        /// <param name="prjFileInfo"></param>
        /// <param name="fieldCode"></param>
        /// <param name="validate"></param>
        /// <returns></returns>
        public override bool IsFieldCanEdit(BidderFileInfo prjFileInfo, string fieldCode, ValidateInfo validate)
        {
            //限制填写条件处理
            if (!string.IsNullOrEmpty(validate.LinkID))
            {
                // Every validation entry whose Id equals LinkID is checked. The first linked field
                // that has a value contained in LinkValue grants editing. For example, a linked
                // field with value "1" and a LinkValue containing "1" returns true. If there are
                // no matching entries or no matching values, the method returns false.
                var val = prjFileInfo.ValidateList.Where(j => j.Id == validate.LinkID).ToList();

                foreach (var validateInfoLink in val)
                {
                    var num = prjFileInfo.ProjectInfoList.FirstOrDefault(j => j.Id == validateInfoLink.FieldID);

                    if (num != null && !string.IsNullOrEmpty(num.Value))
                    {
                        if (validate.LinkValue.Contains(num.Value))
                        {
                            return true;//满足限制填写条件
                        }
                    }
                }

                return false;
            }
            
            // A field with no LinkID has no condition and is always editable.
            return true;
        }
        #endregion

       /// <summary>
        /// 表格点击事件
        /// </summary>
        /// <param name="prjFileInfo"></param>
        /// <param name="bookMarkName"></param>
        /// <param name="wordEditView"></param>
        /// <param name="wordOperate"></param>
        /// <returns>True-正常打开表格编辑页面，更新；False-未打开表格编辑页面（可能是没有表格验证规则或者验证规则表格不允许编辑）</returns> 
        public override bool TableClick(BidderFileInfo prjFileInfo, string bookMarkName, IWordEditViewModelService wordEditView, IWordOperate wordOperate)
        {
            #region 找到预处理bookmark

            // The bookmark is normalised in two steps. "岗位评审表" is mapped to "详细评审", and anything
            // from the first "@@@" onward is dropped, so "X@@@2" becomes "X".
            bookMarkName = bookMarkName == "岗位评审表" ? "详细评审" : bookMarkName;
            bookMarkName = bookMarkName.Contains("@@@") ? bookMarkName.Split(new[] { "@@@" }, StringSplitOptions.None)[0] : bookMarkName;
            #endregion

            #region 打开编辑表格窗口

            // The rule is searched by Bookmark, then CaptionName, then Caption. The first field
            // that yields a match wins.
            var tableValidateInfo = prjFileInfo.TableValidateList.FirstOrDefault(ruleTable => ruleTable.Bookmark == bookMarkName);

            if (tableValidateInfo == null)
            {
                tableValidateInfo = prjFileInfo.TableValidateList.FirstOrDefault(ruleTable => ruleTable.CaptionName == bookMarkName);
            }

            if (tableValidateInfo == null)
            {
                tableValidateInfo = prjFileInfo.TableValidateList.FirstOrDefault(ruleTable => ruleTable.Caption == bookMarkName);
            }

            // When no rule exists, or the rule has IsEnabled "0", the method returns false without
            // opening a dialog.
            if (tableValidateInfo == null || tableValidateInfo.IsEnabled == "0")
            {
                return false;
            }

            #region 资格评审

            bool? result;

            // One table view is created up front and shared by the cases that use the generic
            // table dialog.
            var tableView = ViewModelExtensions.GetNewVM<WordTablesViewModel>();
            var prj = prjFileInfo.GetEditInfo();

            switch (bookMarkName)
            {
                case "资格评审":
                    // These two bookmarks open the table dialog with a fixed name and PId instead
                    // of values taken from the rule.
                    tableView.Init(prj, "资格性评审汇总表", "8-6", "");
                    result =
                        WindowManager.ShowDialog(tableView);
                    break;
                case "通用表头":
                    tableView.Init(prj, "通用表头", "1-1", "");
                    result =
                        WindowManager.ShowDialog(tableView);
                    break;
                case "附件上传":

                    // The attachment upload view model is chosen by the project's
                    // TemplateFileType.
                    var attachmentViewModel = VmBussFactory.CreateAttachmentFileUploadViewModel(prjFileInfo.TemplateFileType);
                    result = WindowManager.ShowDialog(attachmentViewModel);
                    break;
                case "岗位评审表":
                case "详细评审":
                    // The evaluation dialog is initialised with the bookmark plus the rule's PId
                    // and Id.
                    var wordEvaluateTableViewModel = ViewModelExtensions.GetVM<WordEvaluateTableViewModel>();
                    wordEvaluateTableViewModel.Init(bookMarkName, tableValidateInfo.PId, tableValidateInfo.Id);
                    result = WindowManager.ShowDialog(wordEvaluateTableViewModel);
                    break;
                default:
                    // Each guard below shows a warning and returns true without opening a dialog,
                    // so no reload follows.
                    if (bookMarkName.Contains("byx"))
                    {
                        if (prjFileInfo.ProjectInfoList.Any(j => j.Name == "royvatqjpvme02"))
                        {
                            MessageBoxService.Warning("您已删除乙方，无法新增考核分先生~");
                            return true;
                        }
                    }

                    if (bookMarkName.Contains("bemy"))
                    {
                        if (prjFileInfo.ProjectInfoList.Any(j => j.Name == "bemye01"))
                        {
                            MessageBoxService.Warning("您无法编辑河北并未中标，请在您中标的情况下编辑考核分紧急！");
                            return true;
                        }
                    }

                    if (bookMarkName.Contains("bemy"))
                    {
                        // This guard looks at the text-field value cache rather than at the
                        // project info list.
                        if (StaticObj.WordTextFieldValueCache.Any(j => j.Key == "bsjb04selectname"))
                        {
                            MessageBoxService.Warning("您已经选择了乙方，无法对中标类型修改~");
                            return true;
                        }
                    }

                    // Any other bookmark opens the generic table dialog with the rule's own Name,
                    // PId and Id.
                    tableView.Init(prj, tableValidateInfo.Name, tableValidateInfo.PId, tableValidateInfo.Id);
                    result =
                        WindowManager.ShowDialog(tableView);
                    break;
            }
            #endregion
            #endregion

            // ShowDialog returns bool?. Only true reloads the edit info, and null or false make
            // the method return false.
            if (result == true)
            {
                wordEditView.ReloadEditInfo(false);
            }

            return result == true;
        }

        /// <summary>
        /// 当前表格是否隐藏
        /// </summary>
        /// <param name="tb"></param>
        /// <param name="projectInfoList"></param>
        /// <returns></returns>
        public override bool IsTableHide(ProjectTable tb, IList<ProjectNumberInfo> projectInfoList)
        {
            var result = false;

            // Only this one table id can be hidden. Its visibility depends on the value of one
            // specific project info entry.
            if (tb.Id == "yhpyvntlobm")
            {
                var n02 =
                    projectInfoList.FirstOrDefault(j => j.Id == "yhpyvntlob02");
                if (n02.Value != "邢台能源招投标中心")
                {
                    // The rows are cleared on the ProjectTable instance that was passed in, so the
                    // project's own table loses its rows as well as being flagged hidden.
                    tb.TabRows.Clear();

                    result = true;
                }
            }

            return result;
        }
    }
}
