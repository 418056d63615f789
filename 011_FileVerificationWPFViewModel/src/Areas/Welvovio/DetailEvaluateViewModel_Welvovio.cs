/*
 * Edits the detailed evaluation criteria table, a grouped list of TechReviewArticles rows.
 * LoadData takes a project's data, runs EvaluateInfoManager.DetailEvaluateSpecial over it and
 * copies its articles into TechArticlesList. AddRow and DeleteRow act on the row passed from the
 * grid. Each of the three methods then publishes a refresh event for the 评标办法 sub-table:
 * SubTableSwbPublishEvent when IsSwb is set, otherwise SubTablePublishEvent. LoadData publishes
 * only when a view is attached.
 */
using Caliburn.Micro;
using FileVerification.Business.DataManager;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using System;
using System.Linq;

namespace FileVerification.WPF.ViewModel.Areas.Welvovio
{
    public class DetailEvaluateViewModel_Welvovio : DetailEvaluateSwbTableViewModel
    {
        public DetailEvaluateViewModel_Welvovio(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(messageBoxService, windowManager)
        {
        }

        public override void LoadData(ProjectEditInfo projectEditInfo, bool isSwb = false)
        {
            this.ProjectEditInfo = projectEditInfo;
            this.IsSwb = isSwb;

            // The special processing runs on the project's own list before it is copied into
            // TechArticlesList.
            EvaluateInfoManager.DetailEvaluateSpecial(ProjectEditInfo.AllProjectNumberList, ProjectEditInfo.TechArticlesList);

            this.TechArticlesList.ResetList(ProjectEditInfo.TechArticlesList);

            // Without a view nothing is published; the list is still reset below.
            if (this.GetView() != null)
            {
                if (!IsSwb)
                {
                    EventAggregator.PublishOnUIThreadAsync(new SubTablePublishEvent() { UpdateSubControlType = SubTableSourceType.评标办法 });
                }
                else
                {
                    EventAggregator.PublishOnUIThreadAsync(new SubTableSwbPublishEvent() { UpdateSubControlType = SubTableSourceType.评标办法 });
                }
            }

            //为了再次检验的时候新数据进来之后的列表编辑状态在正确的状态，同时不要响应之前的旧编辑状态，所以重置编辑状态
            if (this.TechArticlesList != null)
            {
                foreach (var item in this.TechArticlesList)
                {
                    item.IsValueChange = false;
                }
            }
        }

        public override void AddRow(object currentRow)
        {
            if (this.TechArticlesList == null)
            {
                return;
            }

            // Calls whose argument is not a RowEditData of TechReviewArticles are ignored.
            var row = currentRow as RowEditData<TechReviewArticles>;
            if (row == null)
            {
                return;
            }

            var newTechReviewArticles = new TechReviewArticles();
            var currentInfo = row.CurrentRowData;

            var dataSource = this.TechArticlesList.Where(x => x.Group == currentInfo.Group).ToList();
            // The new Idx is one past the highest Idx in the same group, parsed with ToInt; for a
            // group with 1, 2 and 5 it is 6.
            newTechReviewArticles.Idx = dataSource.Select(x => x.Idx.ToInt() + 1).Max().ToString();
            newTechReviewArticles.Group = currentInfo.Group;
            // The new row copies Name and IsCanEdit from the clicked row and is marked
            // IsCustomAdd.
            newTechReviewArticles.Name = currentInfo.Name;
            newTechReviewArticles.IsCanEdit = currentInfo.IsCanEdit;
            newTechReviewArticles.IsCustomAdd = true;

            // Inserting at i + 1 places the new row directly below the clicked one; when that row
            // is last, it is appended.
            int i = this.TechArticlesList.IndexOf(currentInfo);
            if (i == this.TechArticlesList.Count - 1)
            {
                this.TechArticlesList.Add(newTechReviewArticles);
            }
            else
            {
                this.TechArticlesList.Insert(i + 1, newTechReviewArticles);
            }

            if (!IsSwb)
            {
                EventAggregator.PublishOnUIThreadAsync(new SubTablePublishEvent() { UpdateSubControlType = SubTableSourceType.评标办法 });
            }
            else
            {
                EventAggregator.PublishOnUIThreadAsync(new SubTableSwbPublishEvent() { UpdateSubControlType = SubTableSourceType.评标办法 });
            }
        }
         
        public override void DeleteRow(object currentRow)
        {
            if (this.TechArticlesList == null)
            {
                return;
            }
            var row = currentRow as RowEditData<TechReviewArticles>;
            if (row == null)
            {
                return;
            }
            var currentInfo = row.CurrentRowData;

            // Each Group and Name pair must keep at least one row, so its last row cannot be
            // deleted.
            if (this.TechArticlesList.Count(x => x.Group == currentInfo.Group && x.Name == currentInfo.Name) == 1)
            {
                this.MessageBoxService.Warning("至少存在一项，无法删除！");
                return;
            }

            if (!this.MessageBoxService.YesNo("是否确定删除？"))
            {
                return;
            }

            // The row to remove is matched by Group and Idx, not by reference, and the first match
            // wins.
            var del = this.TechArticlesList.FirstOrDefault(a => a.Group == currentInfo.Group && a.Idx == currentInfo.Idx);
            if (del != null)
            {
                this.TechArticlesList.Remove(del);
            }

            // The refresh event is sent even when no matching row was removed.
            if (!IsSwb)
            {
                EventAggregator.PublishOnUIThreadAsync(new SubTablePublishEvent() { UpdateSubControlType = SubTableSourceType.评标办法 });
            }
            else
            {
                EventAggregator.PublishOnUIThreadAsync(new SubTableSwbPublishEvent() { UpdateSubControlType = SubTableSourceType.评标办法 });
            }
        }
    }
}
