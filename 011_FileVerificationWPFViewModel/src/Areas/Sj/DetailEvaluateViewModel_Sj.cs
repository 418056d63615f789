/*
 * Drives the review scoring table for one project. LoadData picks either the regular or the Swb
 * article list from ProjectEditInfo, passes it with the project's number list to
 * EvaluateInfoManager.DetailEvaluateSpecial, loads it into TechArticlesList and clears every row's
 * change mark. ScoreSelect and UpdateScore set a child row's score range and roll it up into the
 * parent row as the sums of all children's low and high bounds, marking ProjectEditInfo as
 * changed. AddRow and DeleteRow insert or remove rows within a Group, following version-dependent
 * rules read from CurrentProjectInfo. After loading and after each successful insert or delete, a
 * LoadLyScore or LoadSwbScore message chosen by IsSwb is published on the UI thread so listeners
 * reload the scores.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Model;
using FileVerification.Common;
using FileVerification.Common.Messenger;
using FileVerification.Business.DataManager;
using FileVerification.EnvironmentUtil;
using FileVerification.WPF.ViewModelBase;

namespace FileVerification.WPF.ViewModel.Areas.Sj
{
    /// <summary>
    /// 量业复核评分表
    /// </summary>
    public class DetailEvaluateViewModel_Sj : DetailEvaluateViewModel, IHandle<MessengerString>
    {
        /// <summary>
        /// MessengerString messages received through IHandle complete at once and have no effect on
        /// this view model.
        /// </summary>
        public System.Threading.Tasks.Task HandleAsync(MessengerString message, System.Threading.CancellationToken cancellationToken) { return System.Threading.Tasks.Task.CompletedTask; }
        public DetailEvaluateViewModel_Sj(
            IWindowManager windowManager,
            IMessageBoxService messageBoxService)
            : base(messageBoxService, windowManager)
        {

        }

        /// <summary>
        /// isSwb chooses which of ProjectEditInfo's two article lists backs the table, and it is
        /// kept in IsSwb so later row edits publish the matching reload message.
        /// </summary>
        public override void LoadData(ProjectEditInfo projectEditInfo, bool isSwb = false)
        {
            IsSwb = isSwb;
            ProjectEditInfo = projectEditInfo;
            if (isSwb)
            {
                // In both branches DetailEvaluateSpecial runs on the list before ResetList, so the
                // table is filled only after that call has processed it.
                EvaluateInfoManager.DetailEvaluateSpecial(ProjectEditInfo.AllProjectNumberList, ProjectEditInfo.TechArticlesListSwb);
                TechArticlesList.ResetList(ProjectEditInfo.TechArticlesListSwb);
                EventAggregator.PublishOnUIThreadAsync(MessengerString.LoadSwbScore);
            }
            else
            {
                EvaluateInfoManager.DetailEvaluateSpecial(ProjectEditInfo.AllProjectNumberList, ProjectEditInfo.TechArticlesList);
                TechArticlesList.ResetList(ProjectEditInfo.TechArticlesList);
                EventAggregator.PublishOnUIThreadAsync(MessengerString.LoadLyScore);
            }

            //设置编辑状态
            if (TechArticlesList != null)
            {
                // Loading is not a user edit, so every row starts with IsValueChange cleared.
                foreach (var item in TechArticlesList)
                {
                    item.IsValueChange = false;
                }
            }
        }

        /// <summary>
        /// param is expected as "low-high|showIdx". The child with that ShowIdx under the row whose
        /// ShowIdx is "1" gets the range, and that parent's range becomes the sum of all its
        /// children. For "10-20|1.2" with one sibling at 5-8, child 1.2 becomes 10/20 and the
        /// parent 15/28.
        /// </summary>
        public void ScoreSelect(object param)
        {
            var array = param.ToString().Split('|');
            // Input without exactly one '|', or whose range does not split into exactly two parts
            // on '-' (a negative bound adds a part), changes no scores, yet the change flag below
            // is still set.
            if (array.Length == 2)
            {
                var showIdx = array[1];
                var parent = TechArticlesList.FirstOrDefault(d => d.ShowIdx == "1");
                if (parent != null)
                {
                    var article = parent.Children.FirstOrDefault(d => d.ShowIdx == showIdx);
                    if (array[0].Split('-').Length == 2)
                    {
                        article.ScoreLow = array[0].Split('-')[0];
                        article.ScoreHeight = array[0].Split('-')[1];

                        decimal low = 0;
                        decimal top = 0;
                        foreach (var item in parent.Children)
                        {
                            low += item.ScoreLow.ToDecimal();
                            top += item.ScoreHeight.ToDecimal();
                        }
                        parent.ScoreLow = low.ToString();
                        parent.ScoreHeight = top.ToString();

                        // Parent totals are copied into each project number whose validation
                        // entry, matched by Id, names a tech or econ low or high score field, so
                        // those fields follow the table.
                        foreach (var info in ProjectEditInfo.AllProjectNumberList)
                        {
                            var validateInfo = ProjectEditInfo.ValidateList.FirstOrDefault(v => v.Id == info.Id);
                            if (validateInfo != null)
                            {
                                if (validateInfo.WordFieldName == "TechScoreLow" ||
                                    validateInfo.WordFieldName == "EconScoreLow")
                                {
                                    info.Value = parent.ScoreLow;
                                }

                                if (validateInfo.WordFieldName == "TechScoreHigh" ||
                                    validateInfo.WordFieldName == "EconScoreHigh")
                                {
                                    info.Value = parent.ScoreHeight;
                                }
                            }
                        }
                    }
                }
            }
            // Set on every call, even when no score was matched or changed.
            ProjectEditInfo.IsEvaluateValueChange = true;
        }

        //更新评分
        public void UpdateScore(object idx)
        {
            // idx is a child ShowIdx such as "2.3": the text before its first '.' ("2") picks the
            // parent row, and the full value picks the child.
            var showIdx = idx.ToString();

            var parent = TechArticlesList.FirstOrDefault(d => d.ShowIdx == showIdx.Split('.')[0]);//父级
            if (parent != null)
            {
                var article = parent.Children.FirstOrDefault(d => d.ShowIdx == showIdx);//子集
                // The bound check runs only when both bounds are filled. With low 30 and high 20
                // the user is warned, and the method returns before the parent totals or the
                // change flag are touched.
                if (article != null && !string.IsNullOrEmpty(article.ScoreLow) && !string.IsNullOrEmpty(article.ScoreHeight))
                {
                    var low = article.ScoreLow.ToDecimal();
                    var top = article.ScoreHeight.ToDecimal();
                    if (low > top)
                    {
                        MessageBoxService.Warning("当前评分的最低分不能大于最高分");
                        return;
                    }
                }


                // Parent bounds are rebuilt from all children rather than adjusted by a
                // difference, so earlier edits to sibling rows are included too.
                decimal low1 = 0;
                decimal top1 = 0;
                if (parent.Children != null)
                {
                    foreach (var item in parent.Children)
                    {
                        low1 += item.ScoreLow.ToDecimal();
                        top1 += item.ScoreHeight.ToDecimal();
                    }
                }
                parent.ScoreLow = low1.ToString();
                parent.ScoreHeight = top1.ToString();
            }
            // Also reached when no parent matches, so the change flag can be set without any score
            // update.
            ProjectEditInfo.IsEvaluateValueChange = true;
        }



        //增加行
        public override void AddRow(object currentRow)
        {
            // J4 only decides whether a blank TitleNum stays blank in a copied row; J5 decides
            // whether PSYS and its score limits are copied.
            var isLyBasedOnJ4 = FormatHelper.SortIdxCompare(CurrentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion, "Lw11.0.2", true) &&
                                     FormatHelper.SortIdxCompare("Lw11.0.4", CurrentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion, false);//量业11.0.2<=CurrentUpdateVersion<11.0.4 正文编写说明要求弄复制按钮
            var isLyBasedOnJ5 = FormatHelper.SortIdxCompare(CurrentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion, "Lw11.0.5", false); //量业11.0.5要求评审标准加psys列
            if (TechArticlesList == null)
                return;

            // A string such as "Add-定性4" adds a row to the group named by the text after the first
            // '-'; any other argument must be the RowEditData of an existing row.
            if (currentRow.ToString().Contains("Add-"))
            {
                string group = currentRow.ToString().Split('-')[1];

                var list = TechArticlesList.Where(x => x.Group == group).ToList();
                TechReviewArticles article = new TechReviewArticles();
                {
                    // Idx is one above the highest numeric Idx in the group, or "0" for an empty
                    // group: Idx values 0, 1 and 2 give "3".
                    article.Idx = list.Count == 0 ? "0" :  list.Select(x => x.Idx.ToInt() + 1).Max().ToString();
                    article.TitleNum = "";
                    article.Group = group;
                    article.PSYS = "";
                    article.PsysMaxScore = "";
                    article.PsysMinScore = "";
                    article.IsCanEdit = true;
                }

                // The new row takes the name of the group's last row in list order and is placed
                // right after it, which keeps the group together. An empty group gets the default
                // name and the row goes to the end.
                var first = list.LastOrDefault();
                if (first == null)
                {
                    article.Name = "新增评审";
                    TechArticlesList.Add(article);
                }
                else
                {
                    article.Name = first.Name;

                    var idx = TechArticlesList.IndexOf(first);
                    if (idx == TechArticlesList.Count - 1)
                    {
                        TechArticlesList.Add(article);
                    }
                    else
                    {
                        TechArticlesList.Insert(idx + 1, article);
                    }
                }
            }
            else
            {
                // An argument of another type returns without adding a row or publishing.
                var dataNow = currentRow as RowEditData<TechReviewArticles>;
                if (dataNow == null)
                {
                    return;
                }
                TechReviewArticles article = new TechReviewArticles();
                var dataNowCurrentRowData = dataNow.CurrentRowData;;
                var theSameGroup = TechArticlesList.Where(x => x.Group == dataNowCurrentRowData.Group).ToList();
                article.Idx = theSameGroup.Select(x => x.Idx.ToInt() + 1).Max().ToString();

                // '&' evaluates both sides but gives the same result as '&&' here. Otherwise the
                // highest numeric TitleNum among rows sharing Group, Name and PSYS is passed to
                // Helper.GetNextCode to number the copy.
                if (string.IsNullOrEmpty(dataNowCurrentRowData.TitleNum) & isLyBasedOnJ4)
                {
                    article.TitleNum = "";
                }
                else
                {
                    article.TitleNum = Helper.GetNextCode(theSameGroup.Where(x => x.Name == dataNowCurrentRowData.Name && x.PSYS == dataNowCurrentRowData.PSYS).Select(x => x.TitleNum.ToDecimal()).Max().ToString(), false);
                }

                article.Group = dataNowCurrentRowData.Group;
                // Without J5 the copy gets an empty PSYS, and its PsysMaxScore and PsysMinScore
                // are not assigned.
                if (isLyBasedOnJ5)
                {
                    article.PSYS = dataNowCurrentRowData.PSYS;
                    article.PsysMaxScore = dataNowCurrentRowData.PsysMaxScore;
                    article.PsysMinScore = dataNowCurrentRowData.PsysMinScore;
                }
                else
                {
                    article.PSYS = "";
                }

                {
                    article.Name = dataNowCurrentRowData.Name;
                }
                // The copy goes directly below the clicked row, not at the end of its group.
                var index = TechArticlesList.IndexOf(dataNowCurrentRowData);
                if (index == TechArticlesList.Count - 1)
                {
                    TechArticlesList.Add(article);
                }
                else
                {
                    TechArticlesList.Insert(index + 1, article);
                }
            }

            // IsSwb, set by LoadData, picks the reload message so listeners refresh the list that
            // was edited.
            if (!IsSwb)
            {
                EventAggregator.PublishOnUIThreadAsync(MessengerString.LoadLyScore);
            }
            else
            {
                EventAggregator.PublishOnUIThreadAsync(MessengerString.LoadSwbScore);
            }
        }

        /// <summary>
        /// Builds a copy of the given row with the next Idx in its group, an empty TitleNum, no
        /// PSYS values and the source's IsCanEdit. It inserts the copy after the highest-Idx row
        /// sharing the source's Group, Name and PSYS, then publishes the same reload message as
        /// AddRow.
        /// </summary>
        private void NewMethod(RowEditData<TechReviewArticles> rowData)
        {
            var dataNow = rowData;
            TechReviewArticles article = new TechReviewArticles();
            var dataNowCurrentRowData = dataNow.CurrentRowData;
            var theSameGroup = TechArticlesList.Where(x => x.Group == dataNowCurrentRowData.Group).ToList();
            article.Idx = theSameGroup.Select(x => x.Idx.ToInt() + 1).Max().ToString();
            article.TitleNum = "";
            article.Group = dataNowCurrentRowData.Group;
            article.Name = dataNowCurrentRowData.Name;
            article.IsCanEdit = dataNowCurrentRowData.IsCanEdit;
            var first = theSameGroup.Where(x => x.Name == dataNowCurrentRowData.Name && x.PSYS == dataNowCurrentRowData.PSYS).OrderByDescending(x => x.Idx.ToInt()).FirstOrDefault();

            var idx = TechArticlesList.IndexOf(first);
            if (idx == TechArticlesList.Count - 1)
            {
                TechArticlesList.Add(article);
            }
            else
            {
                TechArticlesList.Insert(idx + 1, article);
            }
            if (!IsSwb)
            {
                EventAggregator.PublishOnUIThreadAsync(MessengerString.LoadLyScore);
            }
            else
            {
                EventAggregator.PublishOnUIThreadAsync(MessengerString.LoadSwbScore);
            }
        }


        //删除行
        public override void DeleteRow(object currentRow)
        {
            if (TechArticlesList == null)
                return;
            // Only RowEditData rows can be deleted; a null list or any other argument returns
            // without publishing.
            var dataNow = currentRow as RowEditData<TechReviewArticles>;
            if (dataNow == null)
            {
                return;
            }
            var data = dataNow.CurrentRowData;

            var isWarnFlag = false;//是否提醒 “至少保留一项内容”提醒标志

            // A true flag exempts the row from the last-item check below, so rows of these seven
            // groups can be deleted even when no other row shares their Name and PSYS.
            if (data.Group == "定性4" || data.Group == "定性5" || data.Group == "定性9" || data.Group == "定性10" || data.Group == "定量13" || data.Group == "定量14" || data.Group == "定量15")
            {
                isWarnFlag = true;
            }
            // From the version this comparison selects, deleting the only row with a given Group,
            // Name and PSYS is refused with a warning, and nothing is published.
            if ((FormatHelper.SortIdxCompare(CurrentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion, "Lw11.0.5", false))
                 && (!isWarnFlag)
                 && TechArticlesList.Count(x => (x.Group == data.Group && x.Name == data.Name) && x.PSYS == data.PSYS) == 1)
            {
                MessageBoxService.Warning("至少保留一项内容");
                return;
            }
            // The row is looked up again by Group and Idx rather than by reference, so the first
            // row matching both is the one removed.
            var article = TechArticlesList.FirstOrDefault(a => a.Group == data.Group && a.Idx == data.Idx);
            if (article != null)
            {
                TechArticlesList.Remove(article);
            }

            // The reload message is published whether or not a matching row was found and removed.
            if (!IsSwb)
            {
                EventAggregator.PublishOnUIThreadAsync(MessengerString.LoadLyScore);
            }
            else
            {
                EventAggregator.PublishOnUIThreadAsync(MessengerString.LoadSwbScore);
            }
        }

    }
}
