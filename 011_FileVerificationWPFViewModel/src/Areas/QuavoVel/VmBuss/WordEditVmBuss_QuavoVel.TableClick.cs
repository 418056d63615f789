/*
 * Handles a click on a bookmarked table in this area's Word editing view by choosing which dialog
 * to open and whether the editor reloads afterwards, and decides whether certain body tables are
 * hidden. TableClick deals with the upload bookmark on its own path. Any other bookmark is first
 * resolved to an entry in the file's TableValidateList, and the bookmark text then selects one of
 * several dialogs. A dialog result of true triggers ReloadEditInfo(false) on the edit view.
 * IsTableHide empties the rows of three particular tables unless the project type entry equals the
 * aggregate-production value.
 */
using FileVerification.Model;
using FileVerification.Model.MetaData;
using FileVerification.WPF.ViewModel.Buss;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Common;
using FileVerification.WPF.ViewModelBase.Interface;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FileVerification.WPF.ViewModel.Areas.QuavoVel.VmBuss
{
    public partial class WordEditVmBuss_QuavoVel : ViewModelBase.Buss.WordeEditVmBussBase
    {
        /// <summary>
        /// Returns true when a dialog was confirmed, or when a default-branch warning stopped the
        /// click. Returns false when no enabled table matches or the dialog was not confirmed.
        /// </summary>
        public override bool TableClick(BidderFileInfo prjFileInfo, string bookMarkName, IWordEditViewModelService wordEditView, FileVerification.Business.Interface.IWordOperate wordOperate)
        {
            //***树形表格***
            //树形表格  
            string tree8SetItemId = "L-614"; //树形表格  循环项目 --> 当日上岗人员遵法守纪考核表

            if (bookMarkName == "ui-save-files")//上传标书文档
            {
                var vm = VmBussFactory.CreateAttachmentFileUploadViewModel(prjFileInfo.TemplateFileType);
                var result = WindowManager.ShowDialog(vm, null, null);
                // ShowDialog yields a nullable bool, so a null result is treated the same as
                // false: no reload and a false return.
                if (result ?? false)
                    wordEditView.ReloadEditInfo(false);
                return result ?? false;
            }
            else
            {
                if (bookMarkName.Contains("描述填充"))
                {
                    // Keeps only the text before the first marker, so "ABC描述填充XYZ" becomes "ABC".
                    // This trimmed text is used both for the lookup and for the switch below.
                    bookMarkName = bookMarkName.Split(new string[] { "描述填充" }, StringSplitOptions.None)[0];
                }

                // Lookup order is the exact name, then the name plus "员", then the name plus
                // "-描述填充". The first hit in list order wins.
                var classPlanEvalTabelItem = prjFileInfo.TableValidateList.FirstOrDefault(t => t.Name == bookMarkName);
                if (classPlanEvalTabelItem == null)
                {
                    classPlanEvalTabelItem = prjFileInfo.TableValidateList.FirstOrDefault(t => t.Name == bookMarkName + "员"); // 书签以字段结尾
                }

                if (classPlanEvalTabelItem == null)
                {
                    classPlanEvalTabelItem = prjFileInfo.TableValidateList.FirstOrDefault(t => t.Name == bookMarkName + "-描述填充"); // 书签以字段结尾

                }
                // IsEnabled is a string, and only the exact value "否" disables the table. Any
                // other value, including null, counts as enabled.
                if (classPlanEvalTabelItem == null || classPlanEvalTabelItem.IsEnabled == "否")
                {
                    return false;

                }

                //编辑标书宿主
                var vmEditBiddingModal = ViewModelExtensions.GetNewVM<WordTablesViewModel>(true);
                // This single edit info object is shared by every Init call in the switch below.
                var editInfo = prjFileInfo.GetEditInfo(true);

                bool? result = null;

                // Dispatch uses the trimmed bookmark text rather than the matched item's Name. A
                // match found through a suffix still routes on the bare bookmark.
                switch (bookMarkName)
                {
                    case QuavoVelConstants.BookMarkName_AllCountTable:
                        {
                            // The summary table takes its id from the local tree8SetItemId instead
                            // of from the matched item.
                            vmEditBiddingModal.Init(editInfo,QuavoVelConstants.CheckAllCore, tree8SetItemId, "");
                            result = WindowManager.ShowDialog(vmEditBiddingModal, null, null);
                            break;
                        }
                    case QuavoVelConstants.BookMarkName_EssentialTable:
                        {
                            vmEditBiddingModal.Init(editInfo, QuavoVelConstants.EssentialTableName, QuavoVelConstants.EssentialTableId, "");
                            result = WindowManager.ShowDialog(vmEditBiddingModal, null, null);
                            break;
                        }

                    case QuavoVelConstants.BookMarkName_ClassDescTable://班组特点描述

                    case QuavoVelConstants.BookMarkName_ClassMangTable:   //班组及管理模式

                    case QuavoVelConstants.StandardClass_Table: //机电专业

                    // These four bookmarks share one branch that opens the evaluation-table dialog
                    // in place of the tables view.
                    case "当日上岗人员遵法守纪考核表":


                        {
                            //**【自动填充】无需填报表格（单表）****start
                            //班组特点描述
                            //班组及管理模式
                            var tableEvalVm = ViewModelExtensions.GetVM<WordEvaluateTableViewModel>(false);
                            // Split('-')[0] keeps the text before the first hyphen; a name without
                            // a hyphen passes through unchanged. Both ids come from the matched
                            // item.
                            tableEvalVm.Init(bookMarkName.Split('-')[0], classPlanEvalTabelItem.PId, classPlanEvalTabelItem.Id, null);
                            result = WindowManager.ShowDialog(tableEvalVm, null, null);
                            break;
                        }
                    case "项目部情况":
                        {
                            var vmCust = VmBussFactory.CreateCustTableViewModel(prjFileInfo.TemplateFileType);
                            vmCust.Init(editInfo, new ProjectInfoTabParam { TabId = "L-44", TabName = "项目部情况" });
                            // Unlike the other branches, this dialog is shown through
                            // EmptyWindowViewModel with an explicit 900 by 556 size.
                            result = EmptyWindowViewModel.ShowDialog(vmCust, 900, 556);
                            break;
                        }
                    default:
                        {
                            // The checks run in order, and the first one that fires shows its
                            // warning and returns true without opening a dialog or reloading. Key
                            // A is checked twice: once against project info and once against the
                            // cached text field values.
                            if (bookMarkName.Contains(BookMarkKey_A))
                            {
                                if (prjFileInfo.ProjectInfoList.Any(IsProjectInfoCheckA))
                                {
                                    MessageBoxService.Warning(WarningMessage_A1);
                                    return true;
                                }
                            }
                            if (bookMarkName.Contains(BookMarkKey_A))
                            {
                                if (StaticObj.WordTextFieldValueCache.Any(IsTextFieldCheckA))
                                {
                                    MessageBoxService.Warning(WarningMessage_A2);
                                    return true;
                                }
                            }
                            if (bookMarkName.Contains(BookMarkKey_B))
                            {
                                if (prjFileInfo.ProjectInfoList.Any(IsProjectInfoCheckB))
                                {
                                    MessageBoxService.Warning(WarningMessage_B);
                                    return true;
                                }
                            }
                            if (bookMarkName.Contains(BookMarkKey_C))
                            {
                                if (prjFileInfo.ProjectInfoList.Any(IsProjectInfoCheckC))
                                {
                                    MessageBoxService.Warning(WarningMessage_C);
                                    return true;
                                }
                            }
                            // The fallback passes the matched item's Name, which may still carry
                            // the "员" or "-描述填充" suffix added during the lookup.
                            vmEditBiddingModal.Init(editInfo, classPlanEvalTabelItem.Name, classPlanEvalTabelItem.PId, classPlanEvalTabelItem.Id);
                            result = WindowManager.ShowDialog(vmEditBiddingModal, null, null);
                            break;
                        }
                }
                // Common exit for every switch branch; only a confirmed dialog reloads the editor.
                if (result ?? false)
                    wordEditView.ReloadEditInfo(false);
                return result ?? false;
            }
           
            
        }

        /// <summary>
        /// Clears the rows of the table it is given in place, so the caller sees the emptied table
        /// as well as the returned flag.
        /// </summary>
        public override bool IsTableHide(ProjectTable tb, IList<ProjectNumberInfo> projectInfoList)
        {
            bool result = false;
            if (tb.Id == QuavoVelConstants.CorpusTable_AggregateRockAttr)//骨料岩石特性
            {
                // The project type is read from the first entry whose Key equals XMLX. Any value
                // other than "骨料生产" hides the table.
                if (projectInfoList.FirstOrDefault(t => t.Key == QuavoVelConstants.XMLX).Value != "骨料生产")
                {
                    tb.TabRows.Clear();
                    result = true;
                }
            }
            if (tb.Id == QuavoVelConstants.CorpusTable_TunStoneAttr)//料场围岩特性
            {
                if (projectInfoList.FirstOrDefault(t => t.Key == QuavoVelConstants.XMLX).Value != "骨料生产")
                {
                    tb.TabRows.Clear();
                    result = true;
                }
            }
            if (tb.Id == QuavoVelConstants.CorpusTable_TunFaceAttr)//工作面围岩特性
            {
                if (projectInfoList.FirstOrDefault(t => t.Key == QuavoVelConstants.XMLX).Value != "骨料生产")
                {
                    tb.TabRows.Clear();
                    result = true;
                }
            }

            // The result is true only when one of the three listed ids matched and its rows were
            // cleared; every other table returns false untouched.
            return result;
        }
    }
}
