/*
 * Extends the shared project-info tab view model for one area with an initialisation step and two
 * change handlers that keep related entries consistent. Init takes tab identity from an optional
 * parameter and decides whether to load data now. SetAqwmRate pairs each field with a sibling
 * whose word field name adds a trailing "x", and keeps the sibling at 0.9 times the base.
 * SetZgysJsnlType adds or removes a child scoring article under a parent article, depending on
 * whether a chosen number entry equals "1", and adjusts the parent's score limits to match.
 */
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FileVerification.WPF.ViewModel.Areas.JaltaLin
{
    public class ProjectInfoTextViewModel_JaltaLin : ProjectInfoTextViewModel
    {
        public ProjectInfoTextViewModel_JaltaLin(IMessageBoxService messageBoxService, IWindowManager windowManager) : base(messageBoxService, windowManager)
        {

        }
        /// <summary>
        /// With no tab parameter, data loads at once and the tab fields keep their current values.
        /// With a parameter, TabId and Pid both take its TabId, and data loads only when IsShowPage
        /// is set, so a tab that is not shown stays empty.
        /// </summary>
        public void Init(ProjectEditInfo projectEditInfo, ProjectInfoTabParam param, bool isShowSelect)
        {
            if (param == null)
            {
                LoadData(projectEditInfo, isShowSelect);
                return;
            }
            this.DisplayName = param.TabName;
            this.TabId = param.TabId;
            this.Pid = param.TabId;
            if (param.IsShowPage)
            {
                LoadData(projectEditInfo, isShowSelect);
            }

        }

        public void SetAqwmRate(object projectInfoId, bool liveUpdate = false)
        {//安全文明 施工安全文明措施费
            // liveUpdate chooses which list is edited: the current project's ProjectInfoList, or
            // ProjectEditInfo.AllProjectNumberList. Both branches use the same pairing logic.
            if (liveUpdate)
            {
                if (CurrentProjectInfo.ProjectInfoList != null)
                {
                    var prjInfo = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.Id == projectInfoId.ToString());
                    if (prjInfo != null)
                    {
                        // TrimEnd strips every trailing x, so a name ending in "xx" pairs with the
                        // name that has all of them removed.
                        if (prjInfo.WordFieldName.EndsWith("x"))
                        {
                            var aqwfkPrjInfo = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == prjInfo.WordFieldName.TrimEnd("x".ToCharArray()));
                            if (aqwfkPrjInfo != null)
                            {
                                // When the "x" field itself changed, the base field is recomputed
                                // from the "x" value. An "x" value of 900 gives a base of
                                // "1000.00".
                                aqwfkPrjInfo.Value = ((Helper.ToDecimal(prjInfo.Value)) / 0.9m).ToString("f2");
                            }
                        }
                        else
                        {
                            var aqwfkPrjInfo = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == prjInfo.WordFieldName + "x");
                            if (aqwfkPrjInfo != null)
                            {
                                // Going the other way, a base value of 1000 sets the x field to
                                // "900.00".
                                aqwfkPrjInfo.Value = ((Helper.ToDecimal(prjInfo.Value) * 0.9m)).ToString("f2");
                            }
                        }
                    }
                }
            }
            else
            {
                // If no entry in the number list matches the id, nothing changes.
                var prjInfo = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.Id == projectInfoId.ToString());
                if (prjInfo != null)
                {
                    if (prjInfo.WordFieldName.EndsWith("x"))
                    {
                        var aqwfkPrjInfo = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == prjInfo.WordFieldName.TrimEnd("x".ToCharArray()));
                        if (aqwfkPrjInfo != null)
                        {
                            aqwfkPrjInfo.Value = ((Helper.ToDecimal(prjInfo.Value)) / 0.9m).ToString("f2");
                        }
                    }
                    else
                    {
                        var aqwfkPrjInfo = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == prjInfo.WordFieldName + "x");
                        if (aqwfkPrjInfo != null)
                        {
                            aqwfkPrjInfo.Value = ((Helper.ToDecimal(prjInfo.Value) * 0.9m)).ToString("f2");
                        }
                    }
                }
            }
        }
        public void SetZgysJsnlType(object id)
        {
            if (id == null)
            {
                return;
            }
            // If no entry matches the id, prjNumInfo is null and nothing is changed.
            var prjNumInfo = ProjectEditInfo.AllProjectNumberList.Where(x => x.Id == id.ToString()).FirstOrDefault();
            var jsnlInfo = ProjectEditInfo.TechArticlesList.FirstOrDefault(x => x.Name == "技术标（120分）");
            // If the parent article or the matching number entry is missing, the method changes
            // nothing.
            if (jsnlInfo != null && prjNumInfo != null)
            {
                if (prjNumInfo.Value == "1")
                {
                    var p1Info = ProjectEditInfo.TechArticlesList.FirstOrDefault(x => x.Name == "三级及以下项目负责人");
                    // The child article is inserted only when it is absent, directly after the
                    // parent. The parent's score range is then reset to 1–1, with totals of 1–5.
                    // If the child already exists, the parent's limits are left untouched.
                    if (p1Info == null)
                    {
                        p1Info = new TechReviewArticles()
                        {
                            Idx = "4.1",
                            Number = "4.1",
                            Title = "三级及以下项目负责人",
                            Level = 2,
                            Name = "三级及以下项目负责人",
                            FileNodeNew = "无",
                            ScoreLow = "1",
                            ScoreHeight = "1",
                            TitleNum = "5",
                            TotalMinScore = "1",
                            TotalMaxScore = "5",
                            IsCanEdit = true
                        };
                        ProjectEditInfo.TechArticlesList.Insert(ProjectEditInfo.TechArticlesList.IndexOf(jsnlInfo) + 1, p1Info);
                        jsnlInfo.ScoreLow = "1";
                        jsnlInfo.ScoreHeight = "1";
                        jsnlInfo.TotalMinScore = "1";
                        jsnlInfo.TotalMaxScore = "5";
                    }
                }
                else
                {
                    // Any value other than "1", including an empty one, removes the child if it is
                    // present. This branch always sets the parent's range to 1–2, with totals of
                    // 1–5.
                    var p1Info = ProjectEditInfo.TechArticlesList.FirstOrDefault(x => x.Name == "三级及以下项目负责人");
                    if (p1Info != null)
                    {
                        ProjectEditInfo.TechArticlesList.Remove(p1Info);
                    }
                    jsnlInfo.ScoreLow = "1";
                    jsnlInfo.ScoreHeight = "2";
                    jsnlInfo.TotalMinScore = "1";
                    jsnlInfo.TotalMaxScore = "5";
                }
            }
        }
    }
}
