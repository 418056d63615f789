/*
 * Caliburn.Micro view model for the detail evaluation grid of tech review articles, bound to one
 * of two article lists chosen by an isSwb flag. LoadData stores ProjectEditInfo, runs
 * EvaluateInfoManager.DetailEvaluateSpecial on the chosen list, copies it into TechArticlesList
 * and publishes a string message. ScoreSelect and UpdateScore write child score ranges, sum them
 * into the parent row and set ProjectEditInfo.IsEvaluateValueChange. AddRow and DeleteRow edit
 * TechArticlesList within a group and publish the same message that the stored IsSwb selects. The
 * scoring and row methods read ProjectEditInfo or IsSwb, which LoadData sets.
 */
using Caliburn.Micro;
using FileVerification.Business;
using FileVerification.Business.DataManager;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Common.Messenger;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Xml.Linq;

namespace FileVerification.WPF.ViewModel.Areas.IxreRa
{
    public class DetailEvaluateViewModel_IxreRa : DetailEvaluateViewModel, IHandle<MessengerString>
    {
        /// <summary>
        /// Completes at once, so MessengerString messages are accepted but have no effect.
        /// </summary>
        public System.Threading.Tasks.Task HandleAsync(MessengerString message, System.Threading.CancellationToken cancellationToken) { return System.Threading.Tasks.Task.CompletedTask; }
        public DetailEvaluateViewModel_IxreRa(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(messageBoxService, windowManager)
        {

        }

        /// <summary>
        /// 加载数据
        /// </summary>
        /// <param name="projectEditInfo"></param>
        public override void LoadData(ProjectEditInfo projectEditInfo, bool isSwb = false)
        {
            // Kept so that AddRow and DeleteRow later publish the message that matches the list
            // loaded here.
            IsSwb = isSwb;
            this.ProjectEditInfo = projectEditInfo;

            // True uses TechArticlesListSwb with "BaoJiaNeirongSwbshezhi"; false uses
            // TechArticlesList with "BaoJiaNeirongshezhi". DetailEvaluateSpecial runs before
            // ResetList, so the grid receives the list as it stands after that call.
            if (isSwb)
            {
                EvaluateInfoManager.DetailEvaluateSpecial(ProjectEditInfo.AllProjectNumberList, ProjectEditInfo.TechArticlesListSwb);
                TechArticlesList.ResetList(ProjectEditInfo.TechArticlesListSwb);
                EventAggregator.PublishOnUIThreadAsync("BaoJiaNeirongSwbshezhi");
            }
            else {
                EvaluateInfoManager.DetailEvaluateSpecial(ProjectEditInfo.AllProjectNumberList, ProjectEditInfo.TechArticlesList);
                TechArticlesList.ResetList(ProjectEditInfo.TechArticlesList);
                EventAggregator.PublishOnUIThreadAsync("BaoJiaNeirongshezhi");
            }
            
            //打分changed值初始化
            if (TechArticlesList != null)
            {
                // Every row starts with IsValueChange false after a load.
                foreach (var item in TechArticlesList)
                {
                    item.IsValueChange = false;
                }
            }

        }

        /// <summary>
        /// 分数选择
        /// </summary>
        /// <param name="param"></param>
        public void ScoreSelect(object param)
        {
            // Expected form is "low-high|showIdx", e.g. "60-80|2.3" splits into "60-80" and "2.3".
            // Any other number of '|' parts skips all scoring, but the change flag at the end is
            // still set.
            var list = param.ToString().Split('|');
            if (list.Length == 2)
            {
                string showIdx = list[1];
                // The parent is always the row whose ShowIdx is "2", whatever prefix showIdx
                // carries.
                TechReviewArticles info = TechArticlesList.FirstOrDefault(d => d.ShowIdx == "2");
                if (info != null)
                {
                    var techInfo = info.Children.FirstOrDefault(d => d.ShowIdx == showIdx);
                    if (list[0].Split('-').Length == 2)
                    {
                        // "60-80" gives ScoreLow "60" and ScoreHeight "80". A range with more or
                        // fewer hyphens leaves every score unchanged.
                        techInfo.ScoreLow = list[0].Split('-')[0];
                        techInfo.ScoreHeight = list[0].Split('-')[1];

                        //更新上级的分数
                        decimal scoreLow = 0;
                        decimal scoreHeight = 0;
                        // The parent range is rebuilt as the sum over all children, e.g. children
                        // 60-80 and 10-15 give a parent of 70 and 95.
                        foreach (var item in info.Children)
                        {
                            scoreLow += item.ScoreLow.ToDecimal();
                            scoreHeight += item.ScoreHeight.ToDecimal();
                        }
                        info.ScoreLow = scoreLow.ToString();
                        info.ScoreHeight = scoreHeight.ToString();
                        //更新基本信息得分
                        foreach (var item in ProjectEditInfo.AllProjectNumberList)
                        {
                            // Each project number entry is matched to ValidateList by Id. Fields
                            // P1 or P7 Salecost receive the parent low sum, and P2 or P8 Salecost
                            // receive the parent high sum. Entries with no match keep their value.
                            var validInfo = ProjectEditInfo.ValidateList.FirstOrDefault(v => v.Id == item.Id);
                            if (validInfo != null)
                            {
                                //资质复查合格分数
                                if (validInfo.WordFieldName == "foreach_P1.Salecost" || validInfo.WordFieldName == "foreach_P7.Salecost")
                                {
                                    item.Value = info.ScoreLow;
                                }
                                //资质复查不合格分数
                                if (validInfo.WordFieldName == "foreach_P2.Salecost" || validInfo.WordFieldName == "foreach_P8.Salecost")
                                {
                                    item.Value = info.ScoreHeight;
                                }
                            }
                        }
                         
                    }
                }
            }

            // Runs even when the parameter did not parse or no parent row was found.
            ProjectEditInfo.IsEvaluateValueChange = true;
        }

        /// <summary>
        /// A value such as "3.2" finds the parent by ShowIdx "3" and the child by the full "3.2".
        /// If the child has both scores and low is above high, e.g. 80 and 60, a warning is shown
        /// and the method returns before the sums or the change flag are updated.
        /// </summary>
        public void UpdateScore(object idx)
        {
            string showIdx = idx.ToString();
            var info = TechArticlesList.FirstOrDefault(d => d.ShowIdx == showIdx.Split('.')[0]);
            if (info != null)
            {
                var techInfo = info.Children.FirstOrDefault(d => d.ShowIdx == showIdx);
                //小项判断分数是否合规
                if (techInfo != null)
                {
                    if (!string.IsNullOrEmpty(techInfo.ScoreLow) && !string.IsNullOrEmpty(techInfo.ScoreHeight))
                    {
                        var scoreLow = techInfo.ScoreLow.ToDecimal();
                        var scoreHeight = techInfo.ScoreHeight.ToDecimal();

                        if (scoreLow > scoreHeight)
                        {
                            MessageBoxService.Warning("最低分数大于最高分数，请重新输！");
                            return;
                        }
                    }
                }

                decimal scorelw = 0;
                decimal scoreht = 0;
                // With no children, the parent gets 0 and 0.
                if (info.Children != null)
                {
                    foreach (var item in info.Children)
                    {
                        scorelw += item.ScoreLow.ToDecimal();
                        scoreht += item.ScoreHeight.ToDecimal();
                    }
                }
                info.ScoreLow = scorelw.ToString();
                info.ScoreHeight = scoreht.ToString();
            }
            // Set even when no parent row matched the prefix.
            ProjectEditInfo.IsEvaluateValueChange = true;
        }
        public override void AddRow(object currentRow)
        {
            //双系统权限
            var unsuperuser = FormatHelper.SortIdxCompare(CurrentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion, "swb", false) && FormatHelper.SortIdxCompare("swb", CurrentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion, false);
            // unsuperuser is true only when both SortIdxCompare calls against "swb" return true,
            // one in each argument order. isShowSprmreing comes from the comparison with "tmp1.00"
            // and controls whether stage fields are copied to the new row.
            bool isShowSprmreing = FormatHelper.SortIdxCompare(CurrentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion, "tmp1.00", false);

            if (TechArticlesList == null) return;

            // A string such as "Group-Other" takes the text after the first hyphen as the group
            // name, and a blank row is added to that group.
            if (currentRow.ToString().Contains("Group"))
            {
                var group = currentRow.ToString().Split('-')[1];
                TechReviewArticles addInfo = new TechReviewArticles();

                // The new Idx is one more than the largest in the group, e.g. 0, 1, 4 gives "5".
                // An empty group gives "0".
                var currentInfoList = TechArticlesList.Where(x => x.Group == group).ToList();

                //新增的Idx
                addInfo.Idx = currentInfoList.Count() == 0 ? "0" : currentInfoList.Select(x => x.Idx.ToInt() + 1).Max().ToString();
                addInfo.TitleNum = "";
                addInfo.Group = group;
                addInfo.PSYS = "";
                addInfo.PsysMaxScore = "";
                addInfo.PsysMinScore = "";

                //允许编辑
                addInfo.IsCanEdit = true;
                // The new row goes right after the group's last row and copies its Name. An empty
                // group gets a placeholder name and the row is appended to the end of the list.
                var lv = currentInfoList.LastOrDefault();
                if (lv == null)
                {
                    addInfo.Name = "请输入审查正文中的年限作用次数";
                    TechArticlesList.Add(addInfo);
                }
                else
                {
                    addInfo.Name = lv.Name;
                    int idx = TechArticlesList.IndexOf(lv);
                    // Add is used when the anchor is the final item. Otherwise Insert places the
                    // row directly after it.
                    if (idx == TechArticlesList.Count - 1)
                    {
                        TechArticlesList.Add(addInfo);
                    }
                    else
                    {
                        TechArticlesList.Insert(idx + 1, addInfo);
                    }
                }

            }
            else
            {
                // Any parameter that is neither a "Group" string nor a RowEditData ends the method
                // without publishing.
                var current = currentRow as RowEditData<TechReviewArticles>;
                if (current == null) return;

                TechReviewArticles addInfo = new TechReviewArticles();

                var currentInfo = current.CurrentRowData;
                // The clicked row belongs to this group, so the list is never empty and Max is
                // always defined.
                var currentInfoList = TechArticlesList.Where(x => x.Group == currentInfo.Group).ToList();

                //新增的Idx
                addInfo.Idx = currentInfoList.Select(x => x.Idx.ToInt() + 1).Max().ToString();

                // TitleNum stays blank when the clicked row has none and unsuperuser holds.
                // Otherwise GetNextCode is applied to the largest numeric TitleNum among rows
                // sharing Name and PSYS.
                if (string.IsNullOrEmpty(currentInfo.TitleNum) && unsuperuser)
                {
                    addInfo.TitleNum = "";
                }
                else
                {
                    addInfo.TitleNum = currentInfoList.Where(x => x.Name == currentInfo.Name && x.PSYS == currentInfo.PSYS).Select(x => x.TitleNum.ToDecimal()).Max().ToString().GetNextCode(false);
                }
                addInfo.Group = currentInfo.Group;
                //支持评审阶段的增加
                if (isShowSprmreing)
                {
                    // When isShowSprmreing is false, PSYS is blanked and the min and max stage
                    // scores keep their defaults.
                    addInfo.PSYS = currentInfo.PSYS;
                    addInfo.PsysMaxScore = currentInfo.PsysMaxScore;
                    addInfo.PsysMinScore = currentInfo.PsysMinScore;
                }
                else
                {
                    addInfo.PSYS = "";
                }
                addInfo.Name = currentInfo.Name;


                // Unlike the group path, the row is inserted right after the clicked row, not at
                // the end of the group.
                int idx = TechArticlesList.IndexOf(currentInfo);
                if (idx == TechArticlesList.Count - 1)
                {
                    TechArticlesList.Add(addInfo);
                }
                else
                {
                    TechArticlesList.Insert(idx + 1, addInfo);
                }
            }
            // Publishing lets subscribers refresh after the list changes.
            if (!IsSwb)
            {
                EventAggregator.PublishOnUIThreadAsync("BaoJiaNeirongshezhi");
            }
            else {
                EventAggregator.PublishOnUIThreadAsync("BaoJiaNeirongSwbshezhi");
            }
        }

        /// <summary>
        /// 删除行
        /// </summary>
        public override void DeleteRow(object currentRow)
        {
            if (TechArticlesList == null) return;
            var data = currentRow as RowEditData<TechReviewArticles>;
            if (data == null) return;
            var currentInfo = data.CurrentRowData;

            // For these groups the last-row guard below does not apply, so their final row can be
            // deleted.
            bool param = false;
            if (currentInfo.Group == "Group-4" || currentInfo.Group == "Group-8" || currentInfo.Group == "Group-Qualification1" || currentInfo.Group == "Group-Qualification2" || currentInfo.Group == "Group-Other" || currentInfo.Group == "Group-MaterialCertificate" || currentInfo.Group == "Group-ProjectAchievement")
            {
                param = true;
            }
            //双系统权限
            var unsuperuser = FormatHelper.SortIdxCompare(CurrentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion, "tmp1.00", false);
            // Blocks deleting the only row with this Group, Name and PSYS when the "tmp1.00"
            // comparison holds and the group is not exempt.
            if (unsuperuser && !param && TechArticlesList.Count(x => x.Group == currentInfo.Group && x.Name == currentInfo.Name && x.PSYS == currentInfo.PSYS) == 1)
            {
                MessageBoxService.Warning("每个评审项的审查年限作用次数不能删没！");
                return;
            }

            // The row is found by Group and Idx, and the first match is removed. If nothing
            // matches, the list is unchanged but the message is still published.
            var deleteInfo = TechArticlesList.FirstOrDefault(a => a.Group == currentInfo.Group && a.Idx == currentInfo.Idx);
            if (deleteInfo != null)
                TechArticlesList.Remove(deleteInfo);

           
            if (!IsSwb)
            {
                EventAggregator.PublishOnUIThreadAsync("BaoJiaNeirongshezhi");
            }
            else
            {
                EventAggregator.PublishOnUIThreadAsync("BaoJiaNeirongSwbshezhi");
            }
        }

    }
}
