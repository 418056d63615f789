/*
 * Loads a project's evaluation articles into the view model's list, taking them from one of two
 * sources depending on a flag. When the flag is set, the first article's name may be replaced by a
 * template from the project's XML configuration. That template is found through a key built from a
 * field chosen by the project type. Otherwise the articles first pass through
 * EvaluateInfoManager.DetailEvaluateSpecial. Each path publishes its own grid message, and both
 * end by clearing the change flag on every article.
 */
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using System;
using System.Linq;
using System.Xml.Linq;
using FileVerification.EnvironmentUtil;
using System.Xml.XPath;
using System.Collections.Concurrent;
using System.Windows;
using FileVerification.Business.DataManager;
using FileVerification.Business;
using Zenrefen.BaseInfoCheck;
using Ciac.EbidFile;

namespace FileVerification.WPF.ViewModel.Areas.Sl
{
    public class DetailEvaluateViewModel_Sl : DetailEvaluateViewModel
    {
        public DetailEvaluateViewModel_Sl(IWindowManager windowManager, IMessageBoxService messageBoxService)
           : base(messageBoxService, windowManager)
        {

        }
        public override void LoadData(ProjectEditInfo projectEditInfo, bool isSwb = false)
        {
            // Stored first because the following steps read the ProjectEditInfo property rather
            // than the parameter.
            ProjectEditInfo = projectEditInfo;
            IsSwb = isSwb;
            if (isSwb)
            {
                TechArticlesList.ResetList(ProjectEditInfo.TechArticlesListSwb);
                // The renaming switch runs only when an entry named 文件编号 or 文件编号lq exists; its
                // Value selects the case.
                var t = ProjectEditInfo.ProjectNumberList.FirstOrDefault(a => a.WordFieldName == "文件编号" || a.WordFieldName == "文件编号lq");
                if (t != null)
                {
                    XElement map = this.CurrentProjectInfo.XElementConfig.Element("TechReviewRuleByWord");
                    // The Count check here guards the TechArticlesList[0] writes below.
                    if (map != null && this.TechArticlesList != null && this.TechArticlesList.Count > 0)
                    {


                        switch (t.Value)
                        {
                            case ProjectType.水土保持方案:
                                // Each case builds the key as "审批事项" plus a different field (事项名称,
                                // 事项名称lq or 单体编号); a missing field gives null, leaving just the
                                // prefix.
                                var swbPsfs = ProjectEditInfo.AllProjectNumberList.Where(x => x.WordFieldName == "事项名称").Select(x => x.Value).FirstOrDefault(); ;
                                var e = map.Elements("Specail").FirstOrDefault(a => a.Attribute("LuqiaoName") != null && a.Attribute("LuqiaoName").Value == "审批事项" + swbPsfs);
                                if (e != null)
                                {

                                    // Only this case fills a format placeholder, using the 文件编号
                                    // value from CurrentProjectInfo.ProjectInfoList; with no
                                    // matching Specail element the name stays unchanged.
                                    TechArticlesList[0].Name = string.Format(e.Attribute("Name").Value, this.CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "文件编号").Select(x => x.Value).FirstOrDefault());
                                }
                                break;
                            case ProjectType.初步设计:
                                swbPsfs = ProjectEditInfo.AllProjectNumberList.Where(x => x.WordFieldName == "事项名称lq").Select(x => x.Value).FirstOrDefault(); ;
                                e = map.Elements("Specail").FirstOrDefault(a => a.Attribute("LuqiaoName") != null && a.Attribute("LuqiaoName").Value == "审批事项" + swbPsfs);
                                if (e != null)
                                {

                                    TechArticlesList[0].Name = string.Format(e.Attribute("Name").Value);
                                }
                                break;
                            case ProjectType.施工图设计:
                                swbPsfs = ProjectEditInfo.AllProjectNumberList.Where(x => x.WordFieldName == "单体编号").Select(x => x.Value).FirstOrDefault(); ;
                                e = map.Elements("Specail").FirstOrDefault(a => a.Attribute("LuqiaoName") != null && a.Attribute("LuqiaoName").Value == "审批事项" + swbPsfs);
                                if (e != null)
                                {
                                    TechArticlesList[0].Name = string.Format(e.Attribute("Name").Value);
                                }
                                break;
                        }

                    }
                }

                ToolBarVisible();
                EventAggregator.PublishOnUIThreadAsync("SlGridDetaileEvaluateShow_SL");
            }
            else
            {
                // Runs before ResetList, so the list is filled after DetailEvaluateSpecial has
                // processed the articles with AllProjectNumberList.
                EvaluateInfoManager.DetailEvaluateSpecial(ProjectEditInfo.AllProjectNumberList, ProjectEditInfo.TechArticlesList);
                TechArticlesList.ResetList(ProjectEditInfo.TechArticlesList);

                EventAggregator.PublishOnUIThreadAsync("DetailEvaluateViewModel_GridDetaileEvaluateShow");
            }

            if (TechArticlesList != null)
            {

                // Clearing IsValueChange here means every article starts unmarked, whichever
                // branch filled the list.
                foreach (var item in this.TechArticlesList)
                {
                    item.IsValueChange = false;
                }

            }
        }
    }
}
