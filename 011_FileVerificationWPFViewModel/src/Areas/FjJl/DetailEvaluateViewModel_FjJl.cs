/*
 * Handles score edits in the detailed evaluation tables for this area: each child item holds a low
 * and a high score as strings, and its parent's scores are recomputed as the sums over all
 * children. ScoreSelect applies a preset range chosen for a child of the item shown as "8", then
 * writes the new totals into the project number entries bound to the technical low and high score
 * fields. UpdateScore re-sums the parent of a directly edited child after checking that its low
 * score does not exceed its high score. Both methods mark the evaluation as changed, except when
 * UpdateScore rejects a range.
 */
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.IDataService;
using FileVerification.Common;
using System;
using System.Linq;

namespace FileVerification.WPF.ViewModel.Areas.FjJl
{
    public class DetailEvaluateViewModel_FjJl : DetailEvaluateViewModel
    {
        public DetailEvaluateViewModel_FjJl(IWindowManager windowManager, IMessageBoxService messageBoxService)
           : base(messageBoxService, windowManager)
        {
        }

        /// <summary>
        /// 评标办法得分控制
        /// </summary>
        /// <param name="param"></param>
        public void ScoreSelect(object param)
        {
            // param is expected as "range|childShowIdx", for example "5-10|8.2"; any other number
            // of parts skips the update but still marks the evaluation as changed.
            var objNameArr = param.ToString().Split(new char[] { '|' });
            if (objNameArr.Length == 2)
            {
                var techRiew = TechArticlesList.FirstOrDefault(d => d.ShowIdx == "8");
                if (techRiew != null)
                {
                    var techRiewChild = techRiew.Children.FirstOrDefault(d => d.ShowIdx == objNameArr[1]);
                    // The range must split into exactly two parts on '-'; "5-10" sets the child's
                    // low score to 5 and its high score to 10.
                    if (objNameArr[0].Split('-').Length == 2)
                    {
                        techRiewChild.ScoreLow = objNameArr[0].Split('-')[0];
                        techRiewChild.ScoreHeight = objNameArr[0].Split('-')[1];
                        decimal sumScoreLow = 0;
                        decimal sumScoreHigh = 0;
                        // Totals are taken over all children; for example, children with 5-10 and
                        // 3-6 give the parent a low of 8 and a high of 16.
                        foreach (var item in techRiew.Children)
                        {
                            sumScoreLow += Helper.ToDecimal(item.ScoreLow);
                            sumScoreHigh += Helper.ToDecimal(item.ScoreHeight);
                        }
                        techRiew.ScoreLow = sumScoreLow.ToString();
                        techRiew.ScoreHeight = sumScoreHigh.ToString();
                        // Each project number entry is matched to its validation entry by Id, and
                        // entries bound to either spelling of the low or high field name receive
                        // the parent's totals.
                        foreach (var info in ProjectEditInfo.AllProjectNumberList)
                        {
                            var valiteInfo = ProjectEditInfo.ValidateList.FirstOrDefault(v => v.Id == info.Id);
                            if (valiteInfo != null)
                            {
                                if (valiteInfo.WordFieldName == "技术标低分归零" || valiteInfo.WordFieldName == "技术标低分归")
                                {
                                    info.Value = techRiew.ScoreLow;
                                }
                                if (valiteInfo.WordFieldName == "技术标高分归零" || valiteInfo.WordFieldName == "技术标高分归")
                                {
                                    info.Value = techRiew.ScoreHeight;
                                }
                            }
                        }
                    }
                }
            }
            ProjectEditInfo.IsEvaluateValueChange = true;
        }

        public void UpdateScore(object idx)
        {
            // idx is a child ShowIdx such as "3.2", and the part before the first dot, here "3",
            // selects the parent item.
            var techList = TechArticlesList.FirstOrDefault(d => d.ShowIdx == idx.ToString().Split('.')[0]);
            if (techList != null)
            {
                var startWithPonit = techList.Children.FirstOrDefault(d => d.ShowIdx == idx.ToString());
                if (startWithPonit != null)
                {
                    if (!string.IsNullOrEmpty(startWithPonit.ScoreLow) && !string.IsNullOrEmpty(startWithPonit.ScoreHeight))
                    {
                        var sl = Helper.ToDecimal(startWithPonit.ScoreLow);
                        var sh = Helper.ToDecimal(startWithPonit.ScoreHeight);
                        // A child whose low score is above its high score is reported, and the
                        // parent totals and the change flag are left as they were.
                        if (sl > sh)
                        {
                            MessageBoxService.Warning("最低分不能大于最高分！");
                            return;
                        }
                    }
                }
                decimal sumScoreLow = 0;
                decimal sumScoreHigh = 0;
                if (techList.Children != null)
                {
                    foreach (var item in techList.Children)
                    {
                        sumScoreLow += Helper.ToDecimal(item.ScoreLow);
                        sumScoreHigh += Helper.ToDecimal(item.ScoreHeight);
                    }
                }
                techList.ScoreLow = sumScoreLow.ToString();
                techList.ScoreHeight = sumScoreHigh.ToString();

            }
            ProjectEditInfo.IsEvaluateValueChange = true;
        }
    }
}
