/*
 * Loads a project's technical articles into the detail-evaluate view along one of two paths,
 * chosen by the isSwb flag. The Swb path copies the Swb article list. It may then rename the first
 * article from a TextItem template in the ImproveSetting config, keyed by the supervision project
 * value. The other path runs EvaluateInfoManager.DetailEvaluateSpecial before copying the list.
 * Each path publishes its own message through the event aggregator, and both finish by clearing
 * IsValueChange on the loaded articles.
 */
using Caliburn.Micro;
using FileVerification.Business.DataManager;
using FileVerification.Business.Interface;
using FileVerification.IDataService;
using FileVerification.Model;
using System;
using System.Linq;
using System.Xml.Linq;

namespace FileVerification.WPF.ViewModel.Areas.QuavoVel
{
    public class DetailEvaluateViewModel_QuavoVel : DetailEvaluateViewModel
    {
        public DetailEvaluateViewModel_QuavoVel(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(messageBoxService, windowManager)
        {
        }

        public override void LoadData(ProjectEditInfo projectEditInfo, bool isSwb = false)
        {
            // Both inputs are stored before branching, so everything below reads the new project
            // through the properties.
            ProjectEditInfo = projectEditInfo;
            IsSwb = isSwb;
            if (isSwb)
            {
                TechArticlesList.ResetList(ProjectEditInfo.TechArticlesListSwb);
                // Either of the two field names matches, and the first hit wins. When neither is
                // present, the first article keeps its name.
                var Special = ProjectEditInfo.ProjectNumberList.FirstOrDefault(x => x.WordFieldName == @"卫生监督项目名称" || x.WordFieldName == @"卫生监督项目");
                if (Special != null)
                {
                    var configElement = CurrentProjectInfo.XElementConfig.Element("ImproveSetting");
                    // The Count check guards the TechArticlesList[0] writes below. Without an
                    // ImproveSetting element nothing is renamed.
                    if (configElement != null && TechArticlesList != null && TechArticlesList.Count > 0)
                    {
                        switch (Special.Value)
                        {
                            case @"中医医疗":
                                var swbPsfs = ProjectEditInfo.AllProjectNumberList.Where(x => x.WordFieldName == @"水污染物处理方式").Select(x => x.Value).FirstOrDefault();
                                // The lookup name is "中医医疗" plus the treatment value. If that
                                // field is missing, swbPsfs is null and the name is just the
                                // prefix, since concatenating null adds nothing.
                                var temp21 = configElement.Elements("TextItem").FirstOrDefault(a => a.Attribute("ImproveSettingName") != null && a.Attribute("ImproveSettingName").Value == @"中医医疗" + swbPsfs);
                                if (temp21 != null)
                                {
                                    // The Key attribute is a format string whose {0} takes the
                                    // 注水后容量 value from CurrentProjectInfo.ProjectInfoList rather
                                    // than ProjectEditInfo. A missing value formats as empty.
                                    TechArticlesList[0].Name = string.Format(temp21.Attribute("Key").Value, CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == @"注水后容量").Select(x => x.Value).FirstOrDefault());
                                }
                                break;
                            case @"中医协和医院":
                                // This case reads a different field name but keeps the same "中医医疗"
                                // prefix for the lookup.
                                var swbPsfs1 = ProjectEditInfo.AllProjectNumberList.Where(x => x.WordFieldName == @"医院水污染物处理方式").Select(x => x.Value).FirstOrDefault();
                                var temp31 = configElement.Elements("TextItem").FirstOrDefault(a => a.Attribute("ImproveSettingName") != null && a.Attribute("ImproveSettingName").Value == @"中医医疗" + swbPsfs1);
                                if (temp31 != null)
                                {
                                    // The template is formatted with no arguments, so the Key text
                                    // must contain no placeholders or string.Format throws
                                    // FormatException.
                                    TechArticlesList[0].Name = string.Format(temp31.Attribute("Key").Value, new object[] { });
                                }
                                break;
                            case @"中医医疗机构（无积尘消毒损伤）":
                                var swbPsfs2 = ProjectEditInfo.AllProjectNumberList.Where(x => x.WordFieldName == @"医疗机构水污染物处理方式").Select(x => x.Value).FirstOrDefault();
                                var temp22 = configElement.Elements("TextItem").FirstOrDefault(a => a.Attribute("ImproveSettingName") != null && a.Attribute("ImproveSettingName").Value == @"中医医疗" + swbPsfs2);
                                if (temp22 != null)
                                {
                                    TechArticlesList[0].Name = string.Format(temp22.Attribute("Key").Value, new object[] { });
                                }
                                break;
                            // Any other supervision value leaves the article names as loaded.
                            default:
                                break;
                        }
                    }
                }
                ToolBarVisible();
                EventAggregator.PublishOnUIThreadAsync(@"DetailEvaluateViewModel/BindingEvaluateList_Swb");
            }
            else
            {
                // The special evaluation rules run on ProjectEditInfo.TechArticlesList itself, so
                // the view list receives the adjusted articles.
                EvaluateInfoManager.DetailEvaluateSpecial(ProjectEditInfo.AllProjectNumberList, ProjectEditInfo.TechArticlesList);
                TechArticlesList.ResetList(ProjectEditInfo.TechArticlesList);
                EventAggregator.PublishOnUIThreadAsync(@"DetailEvaluateViewModel/BindingEvaluateList");
            }
            if (TechArticlesList != null)
            {
                // Clearing the flag after loading marks the freshly loaded articles as unchanged.
                foreach (var item in TechArticlesList)
                {
                    item.IsValueChange = false;
                }
            }
        }
    }
}
