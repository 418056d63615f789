/*
 * Backs an evaluation detail grid whose rows are TechReviewArticles, with ProjectEditInfo as the
 * state that all methods share. LoadData must run first: it stores ProjectEditInfo, chooses one of
 * its two article lists by isSwb, and copies that list into TechArticlesList. ScoreSelect and
 * UpdateScore turn child score ranges into low and high totals on a parent row, and ScoreSelect
 * also writes those totals into matching project number entries. AddRow and DeleteRow add or
 * remove rows within a group, then publish "97" or "99" depending on IsSwb.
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
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
namespace FileVerification.WPF.ViewModel.Areas.KcSj
{
    public class DetailEvaluateViewModel_KcSj : DetailEvaluateViewModel, IHandle<MessengerString>
    {
        /// <summary>
        /// Returns a completed task and does not use the message.
        /// </summary>
        public System.Threading.Tasks.Task HandleAsync(MessengerString message, System.Threading.CancellationToken cancellationToken) { return System.Threading.Tasks.Task.CompletedTask; }
        /// <summary>
        /// The base constructor takes the message box service first, so the two arguments are
        /// passed in the reverse of this constructor's order.
        /// </summary>
        public DetailEvaluateViewModel_KcSj(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(messageBoxService, windowManager)
        {
        }
        public override void LoadData(ProjectEditInfo projectEditInfo, bool isSwb = false)
        {
            // IsSwb is stored here because AddRow and DeleteRow read it later to choose the string
            // they publish.
            IsSwb = isSwb;
            ProjectEditInfo = projectEditInfo;
            if (isSwb)
            {
                // DetailEvaluateSpecial is given the project number list and the selected article
                // list before ResetList copies that list into TechArticlesList.
                EvaluateInfoManager.DetailEvaluateSpecial(ProjectEditInfo.AllProjectNumberList, ProjectEditInfo.TechArticlesListSwb);
                this.TechArticlesList.ResetList(this.ProjectEditInfo.TechArticlesListSwb);
                // Only the isSwb branch publishes on load.
                EventAggregator.PublishOnUIThreadAsync("99");
            }
            else if (!IsSwb)
            {
                EvaluateInfoManager.DetailEvaluateSpecial(ProjectEditInfo.AllProjectNumberList, ProjectEditInfo.TechArticlesList);
                this.TechArticlesList.ResetList(this.ProjectEditInfo.TechArticlesList);
            }
            // Each loaded row has IsValueChange cleared, so the state just loaded counts as
            // unchanged.
            if (this.TechArticlesList != null)
            {
                foreach (var item in this.TechArticlesList)
                {
                    item.IsValueChange = false;
                }
            }
        }
        /// <summary>
        /// 评分选择
        /// </summary>
        /// <param name="param"></param>
        public void ScoreSelect(object param)
        {
            //计算所有项中评分及数据变化
            string[] objectValue = param.ToString().Split('|');
            // The parameter is split on '|'; for example "10-20|4.4.1" gives the range "10-20" and
            // the child index "4.4.1". Any other number of parts skips all scoring, but the change
            // flag is still set at the end.
            if (objectValue.Length == 2)
            {
                var showIdx = objectValue[1];
                //父节点
                var techArticlesParent = TechArticlesList.FirstOrDefault(d => d.ShowIdx == "4.4");
                // Only the top-level row "4.4" is handled here, and its child is matched by the
                // full ShowIdx from the parameter.
                if (techArticlesParent != null)
                {
                    //子节点
                    var techArticles = techArticlesParent.Children.FirstOrDefault(d => d.ShowIdx == showIdx);
                    //评分条件解析
                    if (objectValue[0].Split('-').Length == 2)
                    {
                        // A range of "10-20" stores ScoreLow "10" and ScoreHeight "20". A range
                        // with no '-' or with more than one leaves the scores unchanged.
                        techArticles.ScoreLow = objectValue[0].Split('-')[0];
                        techArticles.ScoreHeight = objectValue[0].Split('-')[1];
                        //计算子节点评分合计
                        decimal temp, temp1;
                        temp = 0;
                        temp1 = 0;
                        // The totals are recomputed over all children rather than adjusted by the
                        // changed child. For example, children 10-20 and 5-8 give the parent 15
                        // and 28.
                        foreach (var item in techArticlesParent.Children)
                        {
                            temp += item.ScoreLow.ToDecimal();
                            temp1 += item.ScoreHeight.ToDecimal();
                        }
                        techArticlesParent.ScoreLow = temp.ToString();
                        techArticlesParent.ScoreHeight = temp1.ToString();
                        //更新所有子节点数据
                        foreach (var item in ProjectEditInfo.AllProjectNumberList)
                        {
                            // Each project number entry is matched to its ValidateInfo by Id. Its
                            // WordFieldName then decides whether it receives the parent's low
                            // total or its high total, and entries with no match are left
                            // unchanged.
                            ValidateInfo valideInfo = ProjectEditInfo.ValidateList.FirstOrDefault(v => v.Id == item.Id);
                            if (valideInfo != null)
                            {
                                if (valideInfo.WordFieldName == SelectVariable.Enum_Index_4_4_1_1 || valideInfo.WordFieldName == SelectVariable.Enum_Index_4_4_2_1)
                                {
                                    item.Value = techArticlesParent.ScoreLow;
                                }
                                if (valideInfo.WordFieldName == SelectVariable.Enum_Index_4_4_1_2 || valideInfo.WordFieldName == SelectVariable.Enum_Index_4_4_2_2)
                                {
                                    item.Value = techArticlesParent.ScoreHeight;
                                }
                            }
                        }
                    }
                }
            }
            // The flag is set even when the parameter did not parse.
            ProjectEditInfo.IsEvaluateValueChange = true;
        }

        /// <summary>
        /// 更新评分区间合计
        /// </summary>
        /// <param name="idx"></param>
        public void UpdateScore(object idx)
        {
            // idx is a child ShowIdx such as "4.4.1".
            var showIdx = idx.ToString();
            // The parent is the top-level row whose ShowIdx equals the text before the first dot,
            // so "4.4.1" looks up "4".
            var techArticlesParent = TechArticlesList.FirstOrDefault(d => d.ShowIdx == showIdx.Split('.')[0]);
            if (techArticlesParent != null)
            {
                //校验子节点评分区间
                var techArticles = techArticlesParent.Children.FirstOrDefault(d => d.ShowIdx == showIdx);
                // Validation runs only when the child exists and both bounds are non-empty. A low
                // of 30 with a high of 20 shows a warning and returns before the totals are
                // recomputed or the change flag is set.
                if (techArticles != null && !string.IsNullOrEmpty(techArticles.ScoreLow) && !string.IsNullOrEmpty(techArticles.ScoreHeight))
                {
                    decimal itemLow = techArticles.ScoreLow.ToDecimal();
                    decimal itemHeight = techArticles.ScoreHeight.ToDecimal();
                    if (itemLow > itemHeight)
                    {
                        MessageBoxService.Warning("区间低分值不能大于区间高分值");
                        return;
                    }
                }
                //计算子节点评分合计
                decimal temp, temp1;
                temp = 0;
                temp1 = 0;
                // If the parent has no Children, both totals are written as "0".
                if (techArticlesParent.Children != null)
                {
                    foreach (var item in techArticlesParent.Children)
                    {
                        temp += item.ScoreLow.ToDecimal();
                        temp1 += item.ScoreHeight.ToDecimal();
                    }
                }
                techArticlesParent.ScoreLow = temp.ToString();
                techArticlesParent.ScoreHeight = temp1.ToString();
            }
            ProjectEditInfo.IsEvaluateValueChange = true;
        }

        public override void AddRow(object currentRow)
        {
            var old = CurrentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion.SortIdxCompare("2.9.5.12", false);
            if (TechArticlesList == null) { return; }
            // A string parameter containing "Group" is split on '-', and its second part is the
            // group name. Any other parameter must be a RowEditData.
            if (currentRow.ToString().Contains("Group"))
            {
                //当前选择分组
                string group = currentRow.ToString().Split('-')[1];
                var techArticlesNew = new TechReviewArticles();
                List<TechReviewArticles> techReviewArticles = TechArticlesList.Where(x => x.Group == group).ToList();
                // The new Idx is one more than the highest integer Idx in the group, so Idx values
                // 1, 2 and 5 give 6. A group with no rows starts at "1".
                techArticlesNew.Idx = techReviewArticles.Count == 0 ? "1" : techReviewArticles.Select(x => x.Idx.ToInt() + 1).Max().ToString();
                techArticlesNew.TitleNum = "";
                techArticlesNew.Group = group;
                techArticlesNew.PSYS = "";
                techArticlesNew.PsysMaxScore = "";
                techArticlesNew.PsysMinScore = "";
                techArticlesNew.IsCanEdit = true;
                //获取分组项
                TechReviewArticles techItem = techReviewArticles.LastOrDefault();
                // With no existing row in the group, the new row gets a fixed name and goes to the
                // end of the list. Otherwise it copies the Name of the group's last row in list
                // order and is placed right after that row.
                if (techItem == null)
                {
                    techArticlesNew.Name = "例数异常";
                    TechArticlesList.Add(techArticlesNew);
                }
                else
                {
                    techArticlesNew.Name = techItem.Name;
                    int index = TechArticlesList.IndexOf(techItem);
                    // Add for the last position and Insert at index + 1 otherwise both place the
                    // new row directly after techItem.
                    if (index == TechArticlesList.Count - 1)
                    {
                        TechArticlesList.Add(techArticlesNew);
                    }
                    else
                    {
                        TechArticlesList.Insert(index + 1, techArticlesNew);
                    }
                }
            }
            else
            {
                // A parameter that is not a RowEditData returns without adding a row or
                // publishing.
                RowEditData<TechReviewArticles> rowEditData = currentRow as RowEditData<TechReviewArticles>;
                if (rowEditData == null)
                {
                    return;
                }
                var techArticlesNew = new TechReviewArticles();
                TechReviewArticles techItem = rowEditData.CurrentRowData;
                List<TechReviewArticles> techReviewArticles = TechArticlesList.Where(x => x.Group == techItem.Group).ToList();
                techArticlesNew.Idx = techReviewArticles.Select(x => x.Idx.ToInt() + 1).Max().ToString();
                // With old set and no TitleNum on the clicked row, the new row's TitleNum stays
                // empty.
                if (string.IsNullOrEmpty(techItem.TitleNum) && old)
                {
                    techArticlesNew.TitleNum = "";
                }
                else
                {
                    // The highest TitleNum, read as a decimal, among rows with the same Name and
                    // PSYS is passed to GetNextCode to give the new row's TitleNum.
                    techArticlesNew.TitleNum = techReviewArticles.Where(x => x.Name == techItem.Name && x.PSYS == techItem.PSYS).Select(x => x.TitleNum.ToDecimal()).Max().ToString().GetNextCode(false);
                }
                techArticlesNew.Group = techItem.Group;
                // PSYS and its score bounds are copied from the clicked row, so the new row joins
                // the same group and PSYS as that row.
                techArticlesNew.PSYS = techItem.PSYS;
                techArticlesNew.PsysMaxScore = techItem.PsysMaxScore;
                techArticlesNew.PsysMinScore = techItem.PsysMinScore;
                techArticlesNew.Name = rowEditData.CurrentRowData.Name;
                int index = TechArticlesList.IndexOf(techItem);
                if (index == TechArticlesList.Count - 1)
                {
                    TechArticlesList.Add(techArticlesNew);
                }
                else
                {
                    TechArticlesList.Insert(index + 1, techArticlesNew);
                }
            }
            // "97" is published when IsSwb is false and "99" when it is true, matching the article
            // list that LoadData chose.
            if (!IsSwb)
            {
                EventAggregator.PublishOnUIThreadAsync("97");
            }
            else
            {
                EventAggregator.PublishOnUIThreadAsync("99");
            }
        }

        public override void DeleteRow(object currentRow)
        {
            if (TechArticlesList == null) { return; }
            RowEditData<TechReviewArticles> rowEditData = currentRow as RowEditData<TechReviewArticles>;
            if (rowEditData == null)
            {
                return;
            }
            TechReviewArticles techItem = rowEditData.CurrentRowData;
            // Rows in Group3 and Group4 are checked further when old is set: the last remaining
            // row with the same Group, Name and PSYS cannot be deleted and shows a warning
            // instead.
            if (techItem.Group == "Group3" || techItem.Group == "Group4")
            {
                var old = CurrentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion.SortIdxCompare("2.9.5.15", false);
                if (old)
                {
                    if (techItem.Group == "Group3" || techItem.Group == "Group4")
                    {
                        var count = TechArticlesList.Count(x => x.Group == techItem.Group && x.Name == techItem.Name && x.PSYS == techItem.PSYS);
                        if (count == 1)
                        {
                            MessageBoxService.Warning("区间数量不能全为空");
                            return;
                        }
                    }
                }
            }
            // The row is found again by Group and Idx rather than by reference, and only the first
            // match is removed.
            var deleteItem = TechArticlesList.FirstOrDefault(a => a.Group == techItem.Group && a.Idx == techItem.Idx);
            if (deleteItem != null)
            {
                TechArticlesList.Remove(deleteItem);
            }
            // The same IsSwb-dependent message as in AddRow is published after a deletion, and
            // also when no row matched.
            if (!IsSwb)
            {
                EventAggregator.PublishOnUIThreadAsync("97");
            }
            else
            {
                EventAggregator.PublishOnUIThreadAsync("99");
            }
        }
    }
}
