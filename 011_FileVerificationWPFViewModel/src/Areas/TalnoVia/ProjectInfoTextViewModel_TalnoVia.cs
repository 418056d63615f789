/*
 * A tab view model for project info text in the TalnoVia area. It edits one of two stores of
 * project fields: `CurrentProjectInfo.ProjectInfoList` when `liveUpdate` is set, and otherwise
 * `ProjectEditInfo.AllProjectNumberList` and its sibling lists. `SetAqwmRate` keeps a field and
 * its suffixed companion in a fixed 0.9 ratio. `SetZgysJsnlType` adds or removes a tech review
 * article next to a fixed second article, depending on a field value. `ReLoadTechReview` and
 * `XmFzrTypeChanage` record ids in the `NeedReloadWordCatalogIds` lists or refresh the Word view,
 * so later reloads pick up the change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Caliburn.Micro;
using FileVerification.Common;
using FileVerification.IDataService;
using FileVerification.Model;
using FileVerification.WPF.ViewModel;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Common;
using System.Windows;
using FileVerification.Business.Interface;

namespace FileVerification.WPF.ViewModel.Areas.TalnoVia
{
    /// <summary>
    /// Adds area-specific field handlers to the shared `ProjectInfoTextViewModel`; construction is
    /// passed straight to the base class.
    /// </summary>
    public class ProjectInfoTextViewModel_TalnoVia : ProjectInfoTextViewModel
    {
        public ProjectInfoTextViewModel_TalnoVia(IMessageBoxService messageBoxService, IWindowManager windowManager)
            : base(messageBoxService, windowManager)
        {
        }
        /// <summary>
        /// With no tab parameter, the data loads at once. With a parameter, the tab's identity is
        /// set first, and data loads only when the page is meant to be shown.
        /// </summary>
        public void Init(ProjectEditInfo projectEditInfo, ProjectInfoTabParam param, bool isShowSelect)
        {
            if (param == null)
            {
                LoadData(projectEditInfo, isShowSelect);
            }
            else
            {
                DisplayName = param.TabName;
                TabId = param.TabId;
                // `Pid` takes the same value as `TabId`, not a separate value from `param`.
                Pid = param.TabId;
                // When `IsShowPage` is false, the tab is named and identified but left without
                // data until something loads it later.
                if (param.IsShowPage)
                {
                    LoadData(projectEditInfo, isShowSelect);
                }
            }
        }

        /// <summary>
        /// 重新加载技术审查
        /// </summary>
        /// <param name="id"></param>
        public void ReLoadTechReview(string id)
        {
            // Fetches the parent project info view model and rebuilds its tabs before marking `id`
            // for a Word catalog reload.
            var projectInfoViewModel = GetVM<ProjectInfoViewModel>(false);
            projectInfoViewModel.CreateTabItem(true);
            // The `Contains` check keeps `id` at most once in the reload list, however often this
            // method is called.
            if (!projectInfoViewModel.ProjectEditInfo.NeedReloadWordCatalogIds.Contains(id))
                projectInfoViewModel.ProjectEditInfo.NeedReloadWordCatalogIds.Add(id);
            LimitVisible(null);
            // This view model's own `ProjectEditInfo` is marked as well when it is set. If it is
            // the same object as the parent's, the `Contains` check prevents a second entry.
            if (ProjectEditInfo != null && !ProjectEditInfo.NeedReloadWordCatalogIds.Contains(id))
            {
                ProjectEditInfo.NeedReloadWordCatalogIds.Add(id);
            }
        }
        /// <summary>
        /// Fields come in pairs: a base name, and the same name with a fixed suffix. Changing
        /// either one recomputes the other. For example, a base value of 100 sets the suffixed
        /// field to 90, and a suffixed value of 90 sets the base field to 100. Both results are
        /// written with the same format string.
        /// </summary>
        public void SetAqwmRate(object projectInfoId, bool liveUpdate = false)
        {
            // `liveUpdate` only selects the list that is searched and written. The pairing logic
            // is the same in both branches.
            if (liveUpdate)
            {
                if (base.CurrentProjectInfo.ProjectInfoList != null)
                {
                    var prjInfo = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.Id == projectInfoId.ToString());

                    if (prjInfo != null)
                    {
                        // The suffix decides the direction. A suffixed field recomputes its base
                        // partner, and a base field recomputes its suffixed partner.
                        if (prjInfo.WordFieldName.EndsWith(StringHelper.GetString(27280)))
                        {
                            // Only the suffix's length is cut from the end, so characters that
                            // belong to the base name itself are kept.
                            var yszaq = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == prjInfo.WordFieldName.Substring(0, prjInfo.WordFieldName.Length - StringHelper.GetString(27280).Length));
                            if (yszaq != null)
                            {
                                // Dividing by 0.9 reverses the multiply-by-0.9 rule used for the
                                // other direction.
                                yszaq.Value = (prjInfo.Value.ToDecimal() / 0.9m).ToString(StringHelper.GetString(28566));
                            }
                        }
                        else
                        {
                            // The partner is found by exact name match on base name plus suffix.
                            // If no such field exists, nothing changes.
                            var aqwmprj = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == prjInfo.WordFieldName + StringHelper.GetString(27280));
                            if (aqwmprj != null)
                            {
                                aqwmprj.Value = (prjInfo.Value.ToDecimal() * 0.9m).ToString(StringHelper.GetString(28566));
                            } 
                        }
                    }
                }
            }
            else
            {
                // This branch repeats the live branch against
                // `ProjectEditInfo.AllProjectNumberList`, which this method never null-checks.
                var prjInfo = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.Id == projectInfoId.ToString());
                if (prjInfo != null)
                {
                    if (prjInfo.WordFieldName.EndsWith(StringHelper.GetString(27280)))
                    {
                        var yszaq = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == prjInfo.WordFieldName.Substring(0, prjInfo.WordFieldName.Length - StringHelper.GetString(27280).Length));
                        if (yszaq != null)
                        {
                            yszaq.Value = (prjInfo.Value.ToDecimal() / 0.9m).ToString(StringHelper.GetString(28566));
                        }
                    }
                    else
                    {
                        var aqwmprj = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == prjInfo.WordFieldName + StringHelper.GetString(27280));
                        if (aqwmprj != null)
                        {
                            aqwmprj.Value = (prjInfo.Value.ToDecimal() * 0.9m).ToString(StringHelper.GetString(28566));
                        }
                    }
                }
            }


        }

        /// <summary>
        /// 设置专业技能类型
        /// </summary>
        /// <param name="id"></param>
        public void SetZgysJsnlType(object id)
        {
            // A null `id` leaves the articles untouched.
            if (id == null)
                return;
            ProjectNumberInfo projectNumberInfo = ProjectEditInfo.AllProjectNumberList.Where(x => x.Id == id.ToString()).FirstOrDefault();

            // Everything below depends on this second article. If no article has that name, the
            // value is ignored.
            TechReviewArticles secondArticleInfo = ProjectEditInfo.TechArticlesList.FirstOrDefault(x => x.Name == StringHelper.GetString(41224));

            if (secondArticleInfo != null)
            {
                if (projectNumberInfo.Value == StringHelper.GetString(6588))
                {
                    TechReviewArticles thirdArticleInfo = ProjectEditInfo.TechArticlesList.FirstOrDefault(x => x.Name == StringHelper.GetString(41160));
                    // The third article is built only when absent, so the second article's score
                    // ranges change only at the moment the third is created. Repeating the same
                    // value does nothing.
                    if (thirdArticleInfo == null)
                    {
                        thirdArticleInfo = new TechReviewArticles();
                        thirdArticleInfo.Idx = StringHelper.GetString(41142);
                        thirdArticleInfo.Number = StringHelper.GetString(26360);
                        thirdArticleInfo.Title = StringHelper.GetString(41148);
                        thirdArticleInfo.Level = 2;
                        thirdArticleInfo.Name = StringHelper.GetString(41160);
                        thirdArticleInfo.FileNodeNew = StringHelper.GetString(41180);
                        thirdArticleInfo.ScoreLow = StringHelper.GetString(26360);
                        thirdArticleInfo.ScoreHeight = StringHelper.GetString(41198);
                        thirdArticleInfo.TitleNum = StringHelper.GetString(41206);
                        thirdArticleInfo.TotalMinScore = StringHelper.GetString(41198);
                        thirdArticleInfo.TotalMaxScore = StringHelper.GetString(41216);
                        thirdArticleInfo.IsCanEdit = true;
                        // Inserting at the second article's index plus one keeps the third article
                        // directly after it in the list.
                        ProjectEditInfo.TechArticlesList.Insert(ProjectEditInfo.TechArticlesList.IndexOf(secondArticleInfo) + 1, thirdArticleInfo);
                        secondArticleInfo.ScoreLow = StringHelper.GetString(26360);
                        secondArticleInfo.ScoreHeight = StringHelper.GetString(41198);
                        secondArticleInfo.TotalMinScore = StringHelper.GetString(41198);
                        secondArticleInfo.TotalMaxScore = StringHelper.GetString(41216);
                    }
                }
                else
                {
                    // Unlike the branch above, this runs on every call: any third article is
                    // removed, and the second article's score ranges are reset each time.
                    TechReviewArticles thirdArticleInfo = ProjectEditInfo.TechArticlesList.FirstOrDefault(x => x.Name == StringHelper.GetString(41160));
                    if (thirdArticleInfo != null)
                    {
                        ProjectEditInfo.TechArticlesList.Remove(thirdArticleInfo);
                    }
                    secondArticleInfo.ScoreLow = StringHelper.GetString(41198);
                    secondArticleInfo.ScoreHeight = StringHelper.GetString(2454);
                    secondArticleInfo.TotalMinScore = StringHelper.GetString(41198);
                    secondArticleInfo.TotalMaxScore = StringHelper.GetString(41216);
                }
            }
        }

        /// <summary>
        /// 项目负责人类型变化
        /// </summary>
        /// <param name="id"></param>
        public void XmFzrTypeChanage(string id, bool liveUpdate = false)
        {
            // `liveUpdate` chooses between the current project's lists and `ProjectEditInfo`'s
            // lists. Only the live path refreshes the Word view here, and it returns before the
            // catalog reload at the end.
            if (liveUpdate)
            {
                ProjectNumberInfo prjInfo = base.CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x =>x.Id == id);
                if (prjInfo.Value == StringHelper.GetString(28580))
                {
                    ProjectNumberInfo CheckedzgdlOrdb = base.CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == StringHelper.GetString(41250));
                    if (CheckedzgdlOrdb != null)
                    {
                        // When the field value matches, the linked field gets one of two values,
                        // depending on how `ConfigUpdateVersion` compares with a fixed version
                        // string through `FormatHelper.SortIdxCompare`.
                        if (FormatHelper.SortIdxCompare(CurrentProjectInfo.UpdateVersionInfo.ConfigUpdateVersion, StringHelper.GetString(28344), true))
                        {
                            CheckedzgdlOrdb.Value = StringHelper.GetString(28614);
                        }
                        else
                        {
                            CheckedzgdlOrdb.Value = StringHelper.GetString(28646);
                        }
                    }
                    // Only tables with that code that already have rows are collected, and their
                    // rows are cleared.
                    List<ProjectTable> xmfzrperformList = base.CurrentProjectInfo.ProjectTableList.Where(x => x.Code == StringHelper.GetString(41274) && x.TabRows != null && x.TabRows.Count > 0).ToList();
                    foreach (var vm in xmfzrperformList)
                    {
                        vm.TabRows.Clear();
                    }
                }
                else
                {
                    // In the live branch this lookup reads CurrentProjectInfo, so the cleared
                    // field belongs to the current project.
                    ProjectNumberInfo Checkedzgshbfz = base.CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == StringHelper.GetString(41250));
                    if (Checkedzgshbfz != null)
                    {
                        Checkedzgshbfz.Value = "";
                    }
                }
                // Prepares Word field text for this one id, then repaints the whole Word view from
                // the shared static caches and the current validation list.
                var wordEditViewModel = this.GetVM<WordEditViewModel>(false);
                wordEditViewModel.WordEditBuss.PrepareWordFieldText(base.CurrentProjectInfo, new List<string>() { id});
                wordEditViewModel.WordEditView.UpdateAllWord(CurrentProjectInfo.ValidateList,
                                                    StaticObj.WordTextFieldValueCache,
                                                    StaticObj.WordCheckBoxValueCache,
                                                    StaticObj.WordTextFieldEmptyValueCache,
                                                    StaticObj.WordTableCache,
                                                    StaticObj.DiabledWordFields,
                                                    StaticObj.SyncCanEditWordFieldDict);
                // Returning here means `ReRloadWordCatalog` runs only for non-live changes.
                return;
            }
            else
            {
                ProjectNumberInfo prjInfo = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.Id == id);
                if (prjInfo.Value == StringHelper.GetString(28580))
                {
                    ProjectNumberInfo CheckedzgdlOrdb = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == StringHelper.GetString(41250));
                    if (CheckedzgdlOrdb != null)
                    {
                        // The version check reads `CurrentProjectInfo.UpdateVersionInfo` in this
                        // branch as well, even though the fields being changed come from
                        // `ProjectEditInfo`.
                        if (FormatHelper.SortIdxCompare(CurrentProjectInfo.UpdateVersionInfo.ConfigUpdateVersion, StringHelper.GetString(28344), true))
                        {
                            CheckedzgdlOrdb.Value = StringHelper.GetString(28614);
                        }
                        else
                        {
                            CheckedzgdlOrdb.Value = StringHelper.GetString(28646);
                        }
                    }
                    // This mirrors the live branch, but searches
                    // `ProjectEditInfo.AllProjectTableList`.
                    List<ProjectTable> xmfzrperformList = ProjectEditInfo.AllProjectTableList.Where(x => x.Code == StringHelper.GetString(41274) && x.TabRows != null && x.TabRows.Count > 0).ToList();
                    foreach (var vm in xmfzrperformList)
                    {
                        vm.TabRows.Clear();
                    }
                }
                else
                {
                    // Any other value clears the linked field to an empty string in
                    // `ProjectEditInfo`.
                    ProjectNumberInfo Checkedzgshbfz = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == StringHelper.GetString(41250));
                    if (Checkedzgshbfz != null)
                    {
                        Checkedzgshbfz.Value = "";
                    }
                }
            }
            //重新加载Word相关目录
            ReRloadWordCatalog(id, liveUpdate);
        }
    }
}
