/*
 * Handles three jobs for the RalvaDex Word editor. It decides whether a field can be edited by
 * checking linked validation entries against project info values. It opens the right edit dialog
 * when a table bookmark is clicked, reloading the editor only after the user confirms. It also
 * empties the rows of two fixed tables depending on whether any project info entry has the value
 * "2". The methods share nothing except the BidderFileInfo passed in and the static value cache
 * read in TableClick.
 */
using FileVerification.Business.Interface;
using FileVerification.Model;
using FileVerification.WPF.ViewModel.Buss;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;
using FileVerification.WPF.ViewModelBase.Interface;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FileVerification.WPF.ViewModel.Areas.RalvaDex.VmBuss
{
    public partial class WordEditVmBuss_RalvaDex: WordeEditVmBussBase
    {
        /// <summary>
        /// A field with no LinkID is always editable. Otherwise the method walks the validate
        /// entries whose Id equals LinkID and, for each one, looks up the project info whose Id
        /// equals that entry's SpNo.
        /// </summary>
        public override bool IsFieldCanEdit(BidderFileInfo prjFileInfo, string fieldCode,ValidateInfo validate)
        {
            #region 
            if (!String.IsNullOrEmpty(validate.LinkID)) {
                var validateInfoLink = prjFileInfo.ValidateList.Where(m => m.Id == validate.LinkID).ToList();
                foreach (var item in validateInfoLink)
                {
                    var prjval = prjFileInfo.ProjectInfoList.FirstOrDefault(m=>m.Id== item.SpNo);
                    // For "subpac_VerticalHeading" fields the first linked entry decides: the
                    // field must be exactly the prefix plus the project value, so a value of "2"
                    // allows only "subpac_VerticalHeading2". Any other field is allowed as soon as
                    // one non-empty project value appears inside LinkValue.
                    if (fieldCode.Contains("subpac_VerticalHeading"))
                    {
                        return prjval != null && fieldCode == "subpac_VerticalHeading" + prjval.Value;
                    }
                    else if (prjval != null && !string.IsNullOrEmpty(prjval.Value) && validate.LinkValue.Contains(prjval.Value))
                    {
                        return true;
                    }
                }

                
                // Reached when LinkID matches no validate entry or when no linked project value
                // matched.
                return false;
            }

            return true;
            #endregion
        }
        /// <summary>
        /// 编辑表格事件
        /// </summary>
        public override bool TableClick(BidderFileInfo prjFileInfo,string bookMarkName, FileVerification.WPF.ViewModelBase.Interface.IWordEditViewModelService wordEditView,IWordOperate wordOperate)
        {
            #region 
            // Nullable so that any branch showing no dialog ends as false through
            // GetValueOrDefault.
            bool? result = null;
            /*Word中文件表格提取的，直接弹出上传的窗口*/
            if (bookMarkName == "fileUpload")
            {
                var model = VmBussFactory.CreateAttachmentFileUploadViewModel(prjFileInfo.TemplateFileType);
                result = WindowManager.ShowDialog(model);
            }
            else
            {
                // Strips a clone suffix so cloned tables map back to their source. For example,
                // "evaluateOpinion1-clone2" becomes "evaluateOpinion1". The dash form is removed
                // before the underscore form, and only the text before the first occurrence is
                // kept.
                bookMarkName = bookMarkName.Contains("-clone") ? bookMarkName.Split(new string[] { "-clone" }, StringSplitOptions.None)[0] : bookMarkName;
                bookMarkName = bookMarkName.Contains("_clone") ? bookMarkName.Split(new string[] { "_clone" }, StringSplitOptions.None)[0] : bookMarkName;
                // Looks the table up by BookMarkId first, then by Id, then by Name; the first
                // match wins.
                var tb = prjFileInfo.TableValidateList.FirstOrDefault(m => m.BookMarkId == bookMarkName);
                if (tb == null)
                {
                    tb = prjFileInfo.TableValidateList.FirstOrDefault(m => m.Id == bookMarkName);
                }
                if (tb == null)
                {
                    tb = prjFileInfo.TableValidateList.FirstOrDefault(m => m.Name == bookMarkName);
                }
                // An unknown bookmark, or a table whose IsEnabled is the string "true", returns
                // false with no dialog and no reload.
                if (tb == null || tb.IsEnabled == "true")
                {
                    return false;
                }
        
                var tbInfo = ViewModelExtensions.GetNewVM<WordTablesViewModel>(true);
                // This edit snapshot is shared by the generic table dialogs and the custom table
                // dialog below.
                var prj = prjFileInfo.GetEditInfo(true);
                switch (bookMarkName)
                {
                    case "qualification":
                        #region 
                        tbInfo.Init(prj, "qualification", "jtqk_xm", "");
                        result = WindowManager.ShowDialog(tbInfo);
                        #endregion  
                        break;
                    case "basicSituation":
                        #region 
                        tbInfo.Init(prj, "qualification", "qualificationCondition", "");
                        result = WindowManager.ShowDialog(tbInfo);
                        #endregion
                        break;
                    case "tenderee":
                        #region 
                        var model = VmBussFactory.CreateAttachmentFileUploadViewModel(prjFileInfo.TemplateFileType);
                        result = WindowManager.ShowDialog(model);
                        #endregion
                        break;
                    case "evaluateOpinion":
                    case "evaluateOpinion1":
                    case "evaluateOpinion2":
                    case "evaluateOpinion3":
                    case "evaluateOpinion4":
                        #region 
                        var vm = ViewModelExtensions.GetVM<WordEvaluateTableViewModel>(false);
                        // The clone suffix was already removed, so this split only drops any
                        // remaining dash-separated tail before passing the name on.
                        vm.Init(bookMarkName.Split('-')[0], tb.PId, tb.Id,null);
                        result = WindowManager.ShowDialog(vm);
                        #endregion
                        break;
                    case "customTable":
                        #region 
                        var custVm = VmBussFactory.CreateCustTableViewModel(prjFileInfo.TemplateFileType);
                        custVm.Init(prj, new ProjectInfoTabParam() { TabId = "customTableId", TabName = "customTable" });
                        // The custom table opens in an empty host window with a fixed 900 by 556
                        // size.
                        result = EmptyWindowViewModel.ShowDialog(custVm, 900, 556);
                        #endregion
                        break;
                    default:
                        #region
                        //判断表格是否需要弹出编辑窗体
                        if (bookMarkName.Contains("ProjectNumber"))
                        {
                            // Each guard below shows a warning and returns true without opening a
                            // dialog, which also skips the reload. These guards test whether any
                            // project info entry is empty, not only the entry named in the
                            // message.
                            if (prjFileInfo.ProjectInfoList.Any(m=>string.IsNullOrEmpty(m.Value)))
                            {
                                MessageBoxService.Warning("请先编辑项目编号！");
                                return true;
                            }                           
                        }
                        if (bookMarkName.Contains("ProjectNumber"))
                        {
                            // This second ProjectNumber guard reads the static
                            // WordTextFieldValueCache instead of the file's project info.
                            if (StaticObj.WordTextFieldValueCache.Any(m => string.IsNullOrEmpty(m.Value)))
                            {
                                MessageBoxService.Warning("存在投标人不满足招标文件资质要求情形，不允许编辑，请检查！");
                                return true;
                            }
                        }
                        if (bookMarkName.Contains("IsSubpac"))
                        {
                            if (prjFileInfo.ProjectInfoList.Any(m=>string.IsNullOrEmpty(m.Value)))
                            {
                                MessageBoxService.Warning("请先编辑是否分包！");
                                return true;
                            }
                        }
                        if (bookMarkName.Contains("subpacName_"))
                        {
                            if (prjFileInfo.ProjectInfoList.Any(m => string.IsNullOrEmpty(m.Value)))
                            {
                                MessageBoxService.Warning("请先编辑是否分包！");
                                return true;
                            }
                        }
                        // Generic tables are opened with the matched entry's Name, PId and Id.
                        tbInfo.Init(prj, tb.Name, tb.PId, tb.Id);
                        result = WindowManager.ShowDialog(tbInfo);
                        #endregion
                        break;
                }
            }
            #endregion
            // Only a confirmed dialog triggers ReloadEditInfo; a cancelled dialog (false) or a
            // null result returns false.
            if (result == true)
            {
                wordEditView.ReloadEditInfo(false);
            }
            return result.GetValueOrDefault();
        }

        /// <summary>
        /// Mutates the table passed in, clearing its rows, and returns true when it does so.
        /// </summary>
        public override bool IsTableHide(ProjectTable tb, IList<ProjectNumberInfo> projectInfoList)
        {
            #region
            var result = false;
            /*如果是室内项目，则移出1对应*/
            if (tb.Id == "j8de8796-4c8f-4a42-9f77-8b3857543970")
            {
                // The first table is cleared unless some entry has the value "2"; an empty list
                // also clears it.
                if (projectInfoList.FirstOrDefault(m=>m.Value == "2")?.Value != "2"){
                    tb.TabRows.Clear();
                    result = true;
                }

            }
            /*如果是室内项目，则移出2对应*/
            if (tb.Id == "7189926b-22b2-4e82-a087-2c21b6174fb6")
            {
                // The second table is cleared when any entry has the value "2", so for a given
                // list only one of the two tables is cleared.
                if (projectInfoList.Any(m => m.Value == "2"))
                {
                    tb.TabRows.Clear();
                    result = true;
                }

            }
            return result;
            #endregion
        }
    }

}
