/*
 * A Caliburn.Micro view model edits a tree of scoring rows (TechReviewArticles) in a project's
 * evaluation detail. LoadData chooses between the project's two article lists and binds one to
 * TechArticlesList. The editing methods change that bound list: ScoreSelect and UpdateScore roll
 * child low and high scores up into their parent, and AddRow, AddScoreProject and DeleteRow
 * insert, remove and renumber rows within a group. Every edit path relies on LoadData having set
 * ProjectEditInfo and IsSwb first, and after a row change it publishes the same message string
 * that LoadData published.
 */
using Caliburn.Micro;
using FileVerification.Business;
using FileVerification.Business.DataManager;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Common.Messenger;
using FileVerification.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
namespace FileVerification.WPF.ViewModel.Areas.Kc
{
    /// <summary>
    /// Registers as a handler for MessengerString, but the handler does nothing with the message.
    /// </summary>
    public class DetailEvaluateViewModel_Kc : DetailEvaluateViewModel, IHandle<MessengerString>
    {
        /// <summary>
        /// Completes at once and ignores the message, so incoming MessengerString messages have no
        /// effect on this view model.
        /// </summary>
        public System.Threading.Tasks.Task HandleAsync(MessengerString message, System.Threading.CancellationToken cancellationToken) { return System.Threading.Tasks.Task.CompletedTask; }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="windowManager"></param>
        /// <param name="messageBoxService"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DetailEvaluateViewModel_Kc(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(messageBoxService, windowManager)
        {
        }
        /// <summary>
        /// 加载数据列表显示
        /// </summary>
        /// <param name="projectEditInfo"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void LoadData(ProjectEditInfo projectEditInfo, bool isSwb = false)
        {
            // IsSwb stored here decides later which message string AddRow, AddScoreProject and
            // DeleteRow publish, so it must match the list being bound.
            ProjectEditInfo = projectEditInfo;
            IsSwb = isSwb;
            if (isSwb)
            {
                //更新默认最低最高分
                EvaluateInfoManager.DetailEvaluateSpecial(ProjectEditInfo.AllProjectNumberList, ProjectEditInfo.TechArticlesListSwb);
                // DetailEvaluateSpecial runs on the chosen list before ResetList loads it into
                // TechArticlesList, so the bound rows already hold whatever that call set.
                TechArticlesList.ResetList(ProjectEditInfo.TechArticlesListSwb);
                EventAggregator.PublishOnUIThreadAsync("ProjectSwbEvaluateDetail");
            }
            else
            {
                EvaluateInfoManager.DetailEvaluateSpecial(ProjectEditInfo.AllProjectNumberList, ProjectEditInfo.TechArticlesList);
                TechArticlesList.ResetList(ProjectEditInfo.TechArticlesList);
                EventAggregator.PublishOnUIThreadAsync("ProjectDetail");
            }
            // Clearing IsValueChange on every bound row means freshly loaded rows begin unmarked,
            // so only later edits set the flag.
            if (TechArticlesList != null)
            {
                foreach (TechReviewArticles item in TechArticlesList)
                {
                    item.IsValueChange = false;
                }
            }
        }
        /// <summary>
        /// 分值下拉
        /// </summary>
        /// <param name="param"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ScoreSelect(Object param)
        {
            // The parameter is expected as "low-high|childShowIdx". For example "3-8|4.4.2" splits
            // into "3-8" and "4.4.2", and any other shape skips the whole update.
            var part = param.ToString().Split('|');
            if (part.Length == 2)
            {
                var showIdx = part[1];
                // The parent row is fixed by its ShowIdx, not taken from the parameter. Only that
                // parent's children can be changed by this method.
                var firstChildrenTech = TechArticlesList.FirstOrDefault(d => d.ShowIdx == "4.4");//获取到通用项=4.4
                if (firstChildrenTech != null)
                {
                    var SecondChildrenTet = firstChildrenTech.Children.FirstOrDefault(d => d.ShowIdx == showIdx); ;
                    // The score part must hold exactly one '-'. For "3-8" the child gets ScoreLow
                    // "3" and ScoreHeight "8", while a value such as "8" leaves the scores alone.
                    if (part[0].Split('-').Length == 2)
                    {
                        SecondChildrenTet.ScoreLow = part[0].Split('-')[0];
                        SecondChildrenTet.ScoreHeight = part[0].Split('-')[1];
                        //更新父节点分数
                        decimal low = 0;
                        decimal Height = 0;
                        // The parent totals are rebuilt from every child, not adjusted by the
                        // difference. Children at (3,8) and (2,5) give the parent "5" and "13".
                        foreach (var item in firstChildrenTech.Children)
                        {
                            low += item.ScoreLow.ToDecimal();
                            Height += item.ScoreHeight.ToDecimal();
                        }
                        firstChildrenTech.ScoreLow = low.ToString();
                        firstChildrenTech.ScoreHeight = Height.ToString();

                        // Copies the new parent totals into project number entries. Each entry is
                        // matched to ValidateList by Id, and its WordFieldName decides whether it
                        // takes the low total or the high total.
                        foreach (var info in ProjectEditInfo.AllProjectNumberList)
                        {
                            var valInfo = ProjectEditInfo.ValidateList.FirstOrDefault(v => v.Id == info.Id);
                            if (valInfo != null)
                            {
                                // The first pair of field names receives the parent's low total,
                                // and the second pair below receives the high total. Entries with
                                // any other field name are left unchanged.
                                if (valInfo.WordFieldName == "{$_Project_11_12_S3_001$}" || valInfo.WordFieldName == "{$_Project_11_12_S3_002$}")
                                {
                                    info.Value = firstChildrenTech.ScoreLow;
                                }

                                if (valInfo.WordFieldName == "{$_Project_11_12_S3_003$}" || valInfo.WordFieldName == "{$_Project_11_12_S3_004$}")
                                {
                                    info.Value = firstChildrenTech.ScoreHeight;
                                }
                            }
                        }
                    }
                }
            }

            // The change flag is set even when the parameter was malformed and nothing was
            // updated.
            ProjectEditInfo.IsEvaluateValueChange = true;
        }

        /// <summary>
        /// 计算总分
        /// </summary>
        /// <param name="idx"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateScore(Object idx)
        {
            var showIdx = idx.ToString();
            // The parent is found by the part of the index before the first dot. For "2.3" the
            // parent has ShowIdx "2" and the child "2.3".
            var firstChildrenTech = TechArticlesList.FirstOrDefault(d => d.ShowIdx == showIdx.Split('.')[0]);
            if (firstChildrenTech != null)
            {
                var SecondChildrenTet = firstChildrenTech.Children.FirstOrDefault(d => d.ShowIdx == showIdx);
                // A low score above the high one shows a warning and returns at once. The parent
                // totals and the change flag are then left untouched.
                if (SecondChildrenTet != null && !string.IsNullOrEmpty(SecondChildrenTet.ScoreLow) && !string.IsNullOrEmpty(SecondChildrenTet.ScoreHeight))
                {
                    var ScoreLow = SecondChildrenTet.ScoreLow.ToDecimal();
                    var ScoreHeight = SecondChildrenTet.ScoreHeight.ToDecimal();
                    if (ScoreLow > ScoreHeight)
                    {
                        this.MessageBoxService.Warning("最低分不可大于最高分。");
                        return;
                    }
                }

                //更新父节点分数
                decimal low = 0;
                decimal Height = 0;
                if (firstChildrenTech.Children != null)
                {
                    foreach (var item in firstChildrenTech.Children)
                    {
                        low += item.ScoreLow.ToDecimal();
                        Height += item.ScoreHeight.ToDecimal();
                    }
                }
                // As in ScoreSelect, the parent's totals are the sums over all its children,
                // stored back as strings.
                firstChildrenTech.ScoreLow = low.ToString();
                firstChildrenTech.ScoreHeight = Height.ToString();
            }
            ProjectEditInfo.IsEvaluateValueChange = true;
        }

        /// <summary>
        /// 增加一行
        /// </summary>
        /// <param name="currentRow"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void AddRow(Object currentRow)
        {
            //根据当前版本是否低于最新版本判断是否需要排名序号
            var wordFieldCheck = FormatHelper.SortIdxCompare(CurrentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion, AwardConstSetting.Const_2105UpdateVersion)
                  && FormatHelper.SortIdxCompare(AwardConstSetting.Const_WordField_Version, CurrentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion);
            // The version check on the lines above is true only when both SortIdxCompare calls
            // return true. It controls how a copied row's title number and per-item limits are
            // filled in.
            if (TechArticlesList == null)
            {
                return;
            }

            if (currentRow.ToString().Contains("AddNewRow"))
            {
                //新增通用项和分项
                var group = currentRow.ToString().Split('-')[1];
                TechReviewArticles newTech = new TechReviewArticles();

                var queryinfolist = TechArticlesList.Where(x => x.Group == group).ToList();

                // The new Idx is one more than the highest in the group. Idx values 1, 2 and 5
                // give "6", and a group with no rows gives "1" through DefaultIfEmpty.
                newTech.Idx = queryinfolist.Select(x => x.Idx.ToInt()).DefaultIfEmpty().Max().ToInt() + 1 + "";
                newTech.TitleNum = "";
                newTech.Group = group;
                // A row in a new group is editable, and otherwise it copies the first existing
                // row's IsCanEdit.
                newTech.IsCanEdit = queryinfolist.Count == 0 || queryinfolist.Select(x => x.IsCanEdit).FirstOrDefault();

                // The row goes straight after the group's last row in list order, so rows of one
                // group stay together. It is appended when that row is the list's last element or
                // the group has no rows yet.
                var info = queryinfolist.LastOrDefault();
                if (info == null)
                {
                    TechArticlesList.Add(newTech);
                }
                else
                {
                    //找到的最后一个对象是否是最后
                    var index = TechArticlesList.IndexOf(info);
                    if (index == TechArticlesList.Count - 1)
                    {
                        TechArticlesList.Add(newTech);
                    }
                    else
                    {
                        TechArticlesList.Insert(index + 1, newTech);
                    }
                }
            }
            else
            {
                // Any other parameter must be a row wrapper. A value that is neither this nor an
                // "AddNewRow" string returns without publishing anything.
                if (currentRow is RowEditData<TechReviewArticles> dataRow)
                {
                    // Rows in the 附加内容 group go through AddScoreProject, which copies fewer fields
                    // and publishes on its own.
                    if (dataRow.CurrentRowData.Group == "附加内容")
                    {
                        AddScoreProject(dataRow);
                        return;
                    }

                    var newTech = new TechReviewArticles();
                    var currentInfo = dataRow.CurrentRowData;
                    var queryinfolist = TechArticlesList.Where(x => x.Group == currentInfo.Group).ToList();
                    // Idx is numbered across the whole group, while the title number below is
                    // worked out only among rows with the same Name and PSYS.
                    newTech.Idx = queryinfolist.Select(x => x.Idx.ToInt()).Max().ToInt() + 1 + "";

                    //如果标题序号不为空且小于系统中某一个版本，标题序号则重新生成
                    if (string.IsNullOrEmpty(currentInfo.TitleNum) && wordFieldCheck)
                    {
                        newTech.TitleNum = "";
                    }
                    else
                    {
                        // Takes the highest TitleNum among the sibling rows as a decimal and
                        // passes its string form to GetNextCode to get the next title number.
                        newTech.TitleNum = queryinfolist.Where(x => x.Name == currentInfo.Name && x.PSYS == currentInfo.PSYS).Select(x => x.TitleNum.ToDecimal()).Max().ToString().GetNextCode(false);
                    }

                    //大类
                    newTech.Group = currentInfo.Group;
                    //评分项编号（大类里面的颗粒项）
                    newTech.Name = currentInfo.Name;
                    //p分项分类名称
                    newTech.PSYS = currentInfo.PSYS;
                    //最低分、最高分
                    newTech.ScoreLow = currentInfo.ScoreLow;
                    newTech.ScoreHeight = currentInfo.ScoreHeight;
                    //是否编辑
                    newTech.IsCanEdit = currentInfo.IsCanEdit;
                    // The per-item maximum and minimum are copied only when the version check is
                    // false. Otherwise the new row leaves them unset.
                    if (!wordFieldCheck)
                    {
                        newTech.PsysMaxScore = currentInfo.PsysMaxScore;
                        newTech.PsysMinScore = currentInfo.PsysMinScore;
                    }
                    //找到当前编号下的最后一个对象
                    var info = queryinfolist.Where(x => x.Name == currentInfo.Name && x.PSYS == currentInfo.PSYS).OrderByDescending(x => x.Idx.ToInt()).FirstOrDefault();
                    // Inserts after the sibling with the highest Idx, so the copy lands at the end
                    // of its Name/PSYS block rather than next to the clicked row.
                    var index = TechArticlesList.IndexOf(info);
                    if (index == TechArticlesList.Count - 1)
                    {
                        TechArticlesList.Add(newTech);
                    }
                    else
                    {
                        TechArticlesList.Insert(index + 1, newTech);
                    }
                }
                else
                {
                    return;
                }
            }

            // Publishes the same message that LoadData used for the active list, so whoever
            // listens for it learns about the changed rows.
            if (IsSwb)
            {
                EventAggregator.PublishOnUIThreadAsync("ProjectSwbEvaluateDetail");
            } else
            {
                EventAggregator.PublishOnUIThreadAsync("ProjectDetail");
            }           
        }

        /// <summary>
        /// 增加一行附加项目
        /// </summary>
        /// <param name="dataRow"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddScoreProject(RowEditData<TechReviewArticles> dataRow)
        {
            var newTech = new TechReviewArticles();
            var currentInfo = dataRow.CurrentRowData;
            var queryinfolist = TechArticlesList.Where(x => x.Group == currentInfo.Group).ToList();
            // The Idx rule matches AddRow's row branch. No title number is assigned here.
            newTech.Idx = queryinfolist.Select(x => x.Idx.ToInt()).Max().ToInt() + 1 + "";
            newTech.TitleNum = "";
            newTech.Group = currentInfo.Group;
            newTech.Name = currentInfo.Name;
            //是否编辑
            newTech.IsCanEdit = currentInfo.IsCanEdit;
            //找到当前编号下的最后一个对象
            var info = queryinfolist.Where(x => x.Name == currentInfo.Name && x.PSYS == currentInfo.PSYS).OrderByDescending(x => x.Idx.ToInt()).FirstOrDefault();
            // Placement matches AddRow: straight after the last sibling, or at the end of the list
            // when that sibling is the final element.
            var index = TechArticlesList.IndexOf(info);
            if (index == TechArticlesList.Count - 1)
            {
                TechArticlesList.Add(newTech);
            }
            else
            {
                TechArticlesList.Insert(index + 1, newTech);
            }
            if (IsSwb)
            {
                EventAggregator.PublishOnUIThreadAsync("ProjectSwbEvaluateDetail");
            }
            else
            {
                EventAggregator.PublishOnUIThreadAsync("ProjectDetail");
            }
        }

        /// <summary>
        /// 减少一行
        /// </summary>
        /// <param name="currentRow"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void DeleteRow(Object currentRow)
        {
            if (TechArticlesList == null)
            {
                return;
            }

            if (currentRow is RowEditData<TechReviewArticles> dataRow)
            {
                var currentInfo = dataRow.CurrentRowData;
                // Three rules keep a last row from being removed. When both version checks pass, a
                // row that is the only one with its Group and Name is kept. The next branch
                // applies outside the 辅助项 group and lets the 采购管理配置项 item go down to zero rows.
                // The last branch keeps the only row with its Group, Name and PSYS.
                if (FormatHelper.SortIdxCompare(CurrentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion, AwardConstSetting.Const_2105UpdateVersion) && FormatHelper.SortIdxCompare(AwardConstSetting.Const_WordField_Version, CurrentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion) )
                {
                    if (TechArticlesList.Count(x => x.Group == currentInfo.Group && x.Name == currentInfo.Name) == 1) {

                        this.MessageBoxService.Warning("必须最少保留一行对象数据");
                        return;
                    }
                }
                else if (FormatHelper.SortIdxCompare(CurrentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion, AwardConstSetting.Const_2015_UpdateVersion)  &&  currentInfo.Group != "辅助项" )
                {
                    if (TechArticlesList.Count(x => x.Group == currentInfo.Group && x.Name == currentInfo.Name && x.PSYS == currentInfo.PSYS) == 1 && currentInfo.Name != "采购管理配置项")
                    {
                        this.MessageBoxService.Warning("只有采购管理配置可以为一行对象数据");
                        return;
                    }
                }
                else
                {
                    if (TechArticlesList.Count(x => x.Group == currentInfo.Group && x.Name == currentInfo.Name && x.PSYS == currentInfo.PSYS) == 1)
                    {
                        this.MessageBoxService.Warning("只有采购管理配置可以为一行对象数据");
                        return;
                    }
                }


                //删除、重新排序idx
                var removeinfo = TechArticlesList.FirstOrDefault(a => a.Group == currentInfo.Group && a.Idx == currentInfo.Idx);
                // The row is removed by matching Group and Idx, not by reference, which relies on
                // Idx values being unique within a group.
                if (removeinfo != null)
                {
                    TechArticlesList.Remove(removeinfo);
                }

                // Renumbers the remaining group rows from 1 in their old Idx order. Idx 1, 2, 3
                // with 2 deleted become 1 and 2.
                var idx = 1;
                var needResetTitle = currentInfo.Group == "通用项";
                // OrderBy reads and sorts the whole sequence before the loop starts, so rewriting
                // Idx inside the loop does not disturb the order being walked.
                foreach (var item in TechArticlesList.Where(x => x.Group == currentInfo.Group).OrderBy(x => x.Idx.ToInt()))
                {
                    item.Idx = idx++ + "";
                    if (needResetTitle)
                    {
                        // Only the 通用项 group has its title numbers reset to the new Idx. Other
                        // groups keep their existing TitleNum.
                        item.TitleNum = item.Idx;
                    }

                }
            }
            else
            {
                return;
            }
            if (IsSwb)
            {
                EventAggregator.PublishOnUIThreadAsync("ProjectSwbEvaluateDetail");
            }
            else
            {
                EventAggregator.PublishOnUIThreadAsync("ProjectDetail");
            }
        }
    }
}
