/*
 * Keeps this area's project info text tab in step with user edits. Init sets the tab's name and
 * ids from an optional tab parameter and loads data. SetAqwmRate copies a change between a number
 * field and its "_rate" partner. SetZgysJsnlType adds or removes the "sqwm" tech review article
 * next to "slzscore" based on a chosen value. ReLoadTechReview queues a catalog id for reload on
 * both the parent ProjectInfoViewModel and this view model. Most methods read ProjectEditInfo or
 * CurrentProjectInfo from the base class without null checks, so those must be loaded first.
 */
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FileVerification.WPF.ViewModel.Areas.RalvaDexNormalZgys
{    
    public class ProjectInfoTextViewModel_RalvaDexNormalZgys : ProjectInfoTextViewModel
    {
        public ProjectInfoTextViewModel_RalvaDexNormalZgys(IMessageBoxService messageBoxService, IWindowManager windowManager) : base(messageBoxService, windowManager)
        {
        }

        /// <summary>
        /// With no tab parameter, data loads at once and the tab name and ids stay as they are.
        /// With a parameter, the tab takes its name and id, and data loads only when the parameter
        /// says the page is shown.
        /// </summary>
        public void Init(ProjectEditInfo projectEditInfo, ProjectInfoTabParam param, bool isShowSelect)
        {
            if (param == null)
            {
                LoadData(projectEditInfo, isShowSelect);
                return;
            }
            DisplayName = param.TabName;
            TabId = param.TabId;
            // Pid and TabId both get the tab's id.
            Pid = param.TabId;

            if (param.IsShowPage)
            {
                LoadData(projectEditInfo, isShowSelect);
            }
        }

        /// <summary>
        /// Rebuilds the parent view model's tabs, then adds the id to its NeedReloadWordCatalogIds.
        /// The id also goes into this view model's own list when it has edit info. The Contains
        /// checks stop an id from being listed twice.
        /// </summary>
        public void ReLoadTechReview(string id)
        {
            var vm = GetVM<ProjectInfoViewModel>(false);
            vm.CreateTabItem(true);
            if (!vm.ProjectEditInfo.NeedReloadWordCatalogIds.Contains(id))
            {
                vm.ProjectEditInfo.NeedReloadWordCatalogIds.Add(id);
            }
            LimitVisible(null);
            if (this.ProjectEditInfo != null && !this.ProjectEditInfo.NeedReloadWordCatalogIds.Contains(id))
            {
                this.ProjectEditInfo.NeedReloadWordCatalogIds.Add(id);
            }
        }

        /// <summary>
        /// Takes the id of a changed number field and updates its partner field: a "_rate" field
        /// updates its base field, and a base field updates its "_rate" field. Ids are compared as
        /// strings, so projectInfoId is matched by its ToString value. If no field or no partner
        /// matches, nothing changes.
        /// </summary>
        public void SetAqwmRate(object projectInfoId, bool liveUpdate = false)
        {
            if (liveUpdate)
            {
                // In live mode the lookup runs over CurrentProjectInfo.ProjectInfoList, and a null
                // list skips the update.
                if (CurrentProjectInfo.ProjectInfoList != null)
                {
                    var prjInfo = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.Id == projectInfoId.ToString());
                    if (prjInfo != null)
                    {
                        if (prjInfo.WordFieldName.EndsWith("_rate"))
                        {
                            // Editing a "_rate" field writes back to its base field, found by
                            // stripping the "_rate" suffix. The base becomes the edited rate
                            // divided by 0.9, so a rate of 0.45 gives a base of 0.5, formatted
                            // as a percentage.
                            var ttRate = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == prjInfo.WordFieldName.Substring(0, prjInfo.WordFieldName.Length - "_rate".Length));
                            if (ttRate != null)
                            {
                                ttRate.Value = (prjInfo.Value.ToDecimal() / 0.9m).ToString("P");
                            }
                        }
                        else
                        {
                            // This is the reverse direction: a base value of 0.5 gives a rate of
                            // 0.45. The partner's Value is replaced with formatted text rather
                            // than a plain number.
                            var ttRate = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == prjInfo.WordFieldName + "_rate");
                            if (ttRate != null)
                            {
                                ttRate.Value = (prjInfo.Value.ToDecimal() * 0.9m).ToString("P");
                            }
                        }
                    }
                }
            }
            else
            {
                // Uses the same pairing as the live branch, but searches the edit info's full
                // number list instead.
                var prjInfo = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.Id == projectInfoId.ToString());
                if (prjInfo != null)
                {
                    if (prjInfo.WordFieldName.EndsWith("_rate"))
                    {
                        var ttRate = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == prjInfo.WordFieldName.Substring(0, prjInfo.WordFieldName.Length - "_rate".Length));
                        if (ttRate != null)
                        {
                            ttRate.Value = (prjInfo.Value.ToDecimal() / 0.9m).ToString("P");
                        }
                    }
                    else
                    {
                        var ttRate = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == prjInfo.WordFieldName + "_rate");
                        if (ttRate != null)
                        {
                            ttRate.Value = (prjInfo.Value.ToDecimal() * 0.9m).ToString("P");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Looks up the number field with this id and the "slzscore" article, and changes nothing
        /// if that article is missing. A value of exactly "10" brings in the "sqwm" article; any
        /// other value removes it.
        /// </summary>
        public void SetZgysJsnlType(object id)
        {
            if (id == null)
            {
                return;
            }
            var jsnlItem = ProjectEditInfo.AllProjectNumberList.Where(x => x.Id == id.ToString()).FirstOrDefault();
            var techArticle = ProjectEditInfo.TechArticlesList.FirstOrDefault(x => x.Name == "slzscore");

            if (techArticle != null)
            {
                if (jsnlItem.Value == "10")
                {
                    var linkArticle = ProjectEditInfo.TechArticlesList.FirstOrDefault(x => x.Name == "sqwm");
                    if (linkArticle == null)
                    {
                        linkArticle = new TechReviewArticles
                        {
                            Idx = "27443",
                            Number = "无",
                            Title = "施工过程中采用“四新技术”",
                            Level = 2,
                            Name = "sqwm",
                            FileNodeNew = "c_advanced_technology",
                            ScoreLow = "无",
                            ScoreHeight = "评审院评定",
                            TitleNum = "一、（五）①",
                            TotalMinScore = "评审院评定",
                            TotalMaxScore = "999",
                            IsCanEdit = true,
                        };
                        // Inserting at IndexOf + 1 places the new article directly after
                        // "slzscore". That parent's score fields are rewritten only when the
                        // article is newly added.
                        ProjectEditInfo.TechArticlesList.Insert(ProjectEditInfo.TechArticlesList.IndexOf(techArticle) + 1, linkArticle);
                        techArticle.ScoreLow = "无";
                        techArticle.ScoreHeight = "评审院评定";
                        techArticle.TotalMinScore = "评审院评定";
                        techArticle.TotalMaxScore = "999";
                    }
                }
                else
                {
                    var rm = ProjectEditInfo.TechArticlesList.FirstOrDefault(x => x.Name == "sqwm");
                    if (rm != null)
                    {
                        ProjectEditInfo.TechArticlesList.Remove(rm);
                    }
                    // These resets run even when there was no "sqwm" article to remove. For any
                    // value other than "10", the parent's score fields always end in this state.
                    techArticle.ScoreLow = "评审院评定";
                    techArticle.ScoreHeight = "0.000";
                    techArticle.TotalMinScore = "评审院评定";
                    techArticle.TotalMaxScore = "999";
                }
            }
        }
    }
}
