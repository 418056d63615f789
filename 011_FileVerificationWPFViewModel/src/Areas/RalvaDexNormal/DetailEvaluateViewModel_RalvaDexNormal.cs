/*
 * Loads the technical review articles of one project into the detail-evaluation list. The isSwb
 * flag chooses the source list: TechArticlesListSwb with toolbar and view setup, or
 * TechArticlesList after EvaluateInfoManager.DetailEvaluateSpecial processes it. Each branch then
 * publishes its own list name through the event aggregator.
 */
using Caliburn.Micro;
using FileVerification.Business;
using FileVerification.Business.DataManager;
using FileVerification.Business.Interface;
using FileVerification.Model;

namespace FileVerification.WPF.ViewModel.Areas.RalvaDexNormal
{
    public class DetailEvaluateViewModel_RalvaDexNormal : DetailEvaluateViewModel
    {

        /// <summary>
        /// The base constructor takes the two services in the reverse order.
        /// </summary>
        public DetailEvaluateViewModel_RalvaDexNormal(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(messageBoxService, windowManager)
        {

        }

        public override void LoadData(ProjectEditInfo projectEditInfo, bool isSwb = false)
        {
            ProjectEditInfo = projectEditInfo;
            IsSwb = isSwb;
            if (isSwb)
            {
                //从ProjectEditInfo.TechArticlesListSwb中获取数据
                TechArticlesList.ResetList(ProjectEditInfo.TechArticlesListSwb);
                ToolBarVisible();
                GetView();
                EventAggregator.PublishOnUIThreadAsync("SwbTechArticlesList");
            }
            else
            {
                //从ProjectEditInfo.TechArticlesList中获取数据
                EvaluateInfoManager.DetailEvaluateSpecial(ProjectEditInfo.AllProjectNumberList, ProjectEditInfo.TechArticlesList);
                TechArticlesList.ResetList(ProjectEditInfo.TechArticlesList);
                EventAggregator.PublishOnUIThreadAsync("TechArticlesList");
            }
            if (TechArticlesList != null)
            {
                // Every loaded article is reset to unchanged, so freshly loaded rows are not
                // treated as edits.
                foreach (TechReviewArticles item in this.TechArticlesList)
                {
                    item.IsValueChange = false;
                }
            }
        }
    }
}
