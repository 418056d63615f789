/*
 * Edits a two-level list of technical review articles for a project and keeps each parent row's
 * score totals in step with its children's score ranges. LoadData stores the isSwb flag and the
 * project data, then fills TechArticlesList from one of two article sets. The other methods read
 * that state, so LoadData has to run before them. The score methods sum child bounds onto the
 * parent row and mark the project's evaluate values as changed. AddRow and DeleteRow insert or
 * remove rows inside a group and renumber Idx, then publish the change notice that matches the
 * stored flag.
 */
using Caliburn.Micro;
using FileVerification.Business.DataManager;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Common.Messenger;
using FileVerification.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace FileVerification.WPF.ViewModel.Areas.Pelterix
{
    public class DetailEvaluateViewModel_Pelterix : DetailEvaluateViewModel, IHandle<MessengerString>
    {
        /// <summary>
        /// Incoming string messages are accepted but not acted on; the handler returns an already
        /// completed task.
        /// </summary>
        public System.Threading.Tasks.Task HandleAsync(MessengerString message, System.Threading.CancellationToken cancellationToken) { return System.Threading.Tasks.Task.CompletedTask; }
        public DetailEvaluateViewModel_Pelterix(IWindowManager windowManager, IMessageBoxService messageBoxService)
            : base(messageBoxService, windowManager)
        {
        }

        /// <summary>
        /// The flag and the project data are stored first because AddRow, DeleteRow and the score
        /// methods later read IsSwb and ProjectEditInfo.
        /// </summary>
        public override void LoadData(ProjectEditInfo projectEditInfo, bool isSwb = false)
        {
            IsSwb = isSwb;
            ProjectEditInfo = projectEditInfo;
            // The flag chooses both the article set that is evaluated and displayed and which
            // change constant is published, so the two branches stay parallel.
            if (isSwb)
            {
                EvaluateInfoManager.DetailEvaluateSpecial(ProjectEditInfo.AllProjectNumberList, ProjectEditInfo.TechArticlesListSwb);
                TechArticlesList.ResetList(ProjectEditInfo.TechArticlesListSwb);
                // The change notice goes out only when the default attached view is loaded and
                // visible; with no view, nothing is published.
                var view = GetView(null) as FrameworkElement;
                if (view != null && view.IsLoaded && view.IsVisible)
                {
                    EventAggregator.PublishOnUIThreadAsync(GlobalConstant.EVALUATE_TYPESWB_CHANGE);
                }
            }
            else
            {
                EvaluateInfoManager.DetailEvaluateSpecial(ProjectEditInfo.AllProjectNumberList, ProjectEditInfo.TechArticlesList);
                TechArticlesList.ResetList(ProjectEditInfo.TechArticlesList);
                var view = GetView(null) as FrameworkElement;
                if (view != null && view.IsLoaded && view.IsVisible)
                {
                    EventAggregator.PublishOnUIThreadAsync(GlobalConstant.EVALUATE_TYPE_CHANGE);
                }
            }
        }

        /// <summary>
        /// The parameter is read as "low-high|childShowIdx". For example, "3-5|2.1" sets child 2.1
        /// to ScoreLow "3" and ScoreHeight "5", then re-totals its parent.
        /// </summary>
        public void ScoreSelect(object param)
        {
            var val = param.ToString().Split('|');
            if (val.Length == 2)
            {
                var showIdx = val[1];
                // Only the top-level row carrying this fixed ShowIdx is searched, so this
                // selection always updates children of that one row.
                var item = TechArticlesList.FirstOrDefault(d => d.ShowIdx == "ͨð");
                if (item != null)
                {
                    var model = item.Children.FirstOrDefault(d => d.ShowIdx == showIdx);

                    // The range must split on '-' into exactly two parts; otherwise no score is
                    // written, yet the change flag below is still set.
                    if (val[0].Split('-').Length == 2)
                    {
                        model.ScoreLow = val[0].Split('-')[0];
                        model.ScoreHeight = val[0].Split('-')[1];
                        decimal scoreLow = 0, scoreHeight = 0;
                        // The parent totals are recomputed from every child rather than adjusted
                        // by a difference. For example, children 3–5 and 2–4 give the parent "5"
                        // and "9".
                        foreach (var item1 in item.Children)
                        {
                            scoreLow += item1.ScoreLow.ToDecimal();
                            scoreHeight += item1.ScoreHeight.ToDecimal();
                        }

                        item.ScoreLow = scoreLow.ToString();
                        item.ScoreHeight = scoreHeight.ToString();

                        // The new parent totals are copied into the project number entries whose
                        // matching validation record carries one of the listed field names.
                        foreach (var info in ProjectEditInfo.AllProjectNumberList)
                        {
                            var vali = ProjectEditInfo.ValidateList.FirstOrDefault(v => v.Id == info.Id);
                            if (vali != null)
                            {
                                if (vali.WordFieldName == "ƻƻСƻ" || vali.WordFieldName == "ƻƻ")
                                {
                                    info.Value = item.ScoreLow;
                                }
                                if (vali.WordFieldName == "ƻƻСƻ" || vali.WordFieldName == "ƻƻ")
                                {
                                    info.Value = item.ScoreHeight;
                                }
                            }
                        }
                    }
                }
            }
            // This is set whenever the method runs, even when the parameter did not match the
            // expected form.
            ProjectEditInfo.IsEvaluateValueChange = true;
        }

        public void UpdateScore(object idx)
        {
            var showIdx = idx.ToString();
            // The parent is found from the part of the index before the first dot, so "2.1" looks
            // for parent "2" and then for child "2.1" beneath it.
            var item = TechArticlesList.FirstOrDefault(d => d.ShowIdx == showIdx.Split('.')[0]);
            if (item != null)
            {
                var model = item.Children.FirstOrDefault(d => d.ShowIdx == showIdx);
                // A child whose low bound is above its high bound raises a warning and returns
                // before totals or the change flag are touched. A child missing either bound skips
                // this check.
                if (model != null && !string.IsNullOrEmpty(model.ScoreLow) && !string.IsNullOrEmpty(model.ScoreHeight))
                {
                    var low = model.ScoreLow.ToDecimal();
                    var hight = model.ScoreHeight.ToDecimal();
                    if (low > hight)
                    {
                        MessageBoxService.Warning("£");
                        return;
                    }
                }
                decimal scoreLow = 0, scoreHeight = 0;
                // Children whose bounds are empty still take part in the sum through ToDecimal.
                if (item.Children != null)
                {
                    foreach (var item1 in item.Children)
                    {
                        scoreLow += item1.ScoreLow.ToDecimal();
                        scoreHeight += item1.ScoreHeight.ToDecimal();
                    }
                }
                item.ScoreLow = scoreLow.ToString();
                item.ScoreHeight = scoreHeight.ToString();
            }
            ProjectEditInfo.IsEvaluateValueChange = true;
        }

        public override void AddRow(object currentRow)
        {
            if (TechArticlesList == null)
            {
                return;
            }
            // A string parameter containing the marker text adds an empty row to a group. The
            // group name is taken after the first '-', so "marker-G" targets group "G".
            if (currentRow.ToString().Contains("׷¼"))
            {
                var group = currentRow.ToString().Split('-')[1];
                var currList = TechArticlesList.Where(x => x.Group == group).ToList();
                TechReviewArticles newInfo = new TechReviewArticles()
                {
                    Idx = currList.Select(x => x.Idx.ToInt() + 1).DefaultIfEmpty(1).Max().ToString(),
                    TitleNum = "",
                    Group = group,
                    Name = "ָ±",
                    IsCanEdit = currList.Count == 0 || currList.Select(x => x.IsCanEdit).FirstOrDefault(),
                };
                // The new row goes directly after the group's last row, or at the end of the list
                // when the group is empty or its last row is the final item.
                var current = currList.LastOrDefault();
                if (current == null)
                {
                    TechArticlesList.Add(newInfo);
                }
                else
                {
                    int index = TechArticlesList.IndexOf(current);
                    if (index == TechArticlesList.Count - 1)
                    {
                        TechArticlesList.Add(newInfo);
                    }
                    else
                    {
                        TechArticlesList.Insert(index + 1, newInfo);
                    }
                }
            }
            else
            {
                // Any other parameter must be row-edit data. The new row copies the current row's
                // group, name and PSYS bounds and is inserted right after that row.
                var param = currentRow as RowEditData<TechReviewArticles>;
                if (param == null)
                {
                    return;
                }
                TechReviewArticles newInfo = new TechReviewArticles();
                var currentInfo = param.CurrentRowData;
                var currList = TechArticlesList.Where(x => x.Group == currentInfo.Group).ToList();
                newInfo.Idx = currList.Max(x => x.Idx.ToInt() + 1).ToString();
                newInfo.Group = currentInfo.Group;
                newInfo.Name = currentInfo.Name;
                // The title number is derived from the highest numeric TitleNum among rows that
                // share the current row's Name and PSYS.
                newInfo.TitleNum = currList.Where(x => x.Name == currentInfo.Name && x.PSYS == currentInfo.PSYS).Max(x => x.TitleNum.ToDecimal()).ToString().GetNextCode(false);
                newInfo.PSYS = currentInfo.PSYS;
                newInfo.PsysMaxScore = currentInfo.PsysMaxScore;
                newInfo.PsysMinScore = currentInfo.PsysMinScore;
                int index = TechArticlesList.IndexOf(currentInfo);
                if (index == TechArticlesList.Count - 1)
                {
                    TechArticlesList.Add(newInfo);
                }
                else
                {
                    TechArticlesList.Insert(index + 1, newInfo);
                }
            }

            // The published constant follows the flag stored by LoadData, so the view refreshes
            // the matching article set.
            if (!IsSwb)
            {
                EventAggregator.PublishOnUIThreadAsync(GlobalConstant.EVALUATE_TYPE_CHANGE);
            }
            else
            {
                EventAggregator.PublishOnUIThreadAsync(GlobalConstant.EVALUATE_TYPESWB_CHANGE);
            }
        }

        public override void DeleteRow(object currentRow)
        {
            if (TechArticlesList == null)
            {
                return;
            }
            var param = currentRow as RowEditData<TechReviewArticles>;
            if (param == null)
            {
                return;
            }
            var currentInfo = param.CurrentRowData;
            bool isgzcltd = false;
            // Rows in these groups may be deleted even when they are the last of their kind. Other
            // groups must keep at least one row for each Group, Name and PSYS combination.
            if (currentInfo.Group == "¹"
                || currentInfo.Group == "Ų"
                || currentInfo.Group == "")
            {
                isgzcltd = true;
            }
            if (!isgzcltd && TechArticlesList.Count(x => x.Group == currentInfo.Group && x.Name == currentInfo.Name && x.PSYS == currentInfo.PSYS) == 1)
            {
                MessageBoxService.Warning("Ҫ");
                return;
            }

            // The row to remove is looked up by Group and Idx rather than by reference.
            var currentItem = TechArticlesList.FirstOrDefault(a => a.Group == currentInfo.Group && a.Idx == currentInfo.Idx);

            if (currentItem != null)
            {
                TechArticlesList.Remove(currentItem);
            }

            int index = 1;

            bool isvert = currentInfo.Group == "¹";

            // The group's remaining rows are renumbered from 1 in their old Idx order. For
            // example, deleting Idx 2 from 1, 2, 3 leaves 1, 2.
            foreach (var item in TechArticlesList.Where(x => x.Group == currentInfo.Group).OrderBy(x => x.Idx.ToInt()))
            {
                item.Idx = (index++).ToString();
                // For this one group, TitleNum is kept equal to the renumbered Idx.
                if (isvert)
                {
                    item.TitleNum = item.Idx;
                }
            }

            if (!IsSwb)
            {
                EventAggregator.PublishOnUIThreadAsync(GlobalConstant.EVALUATE_TYPE_CHANGE);
            }
            else
            {
                EventAggregator.PublishOnUIThreadAsync(GlobalConstant.EVALUATE_TYPESWB_CHANGE);
            }
        }
    }
}
