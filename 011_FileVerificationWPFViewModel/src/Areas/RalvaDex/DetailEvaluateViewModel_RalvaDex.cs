/*
 * Loads a project's technical-article list into this view model, using one of two source lists
 * depending on the isSwb flag. In the "设外补" branch, the "DirectVC备案号" value picks a group of
 * cases. Each group finds a "验证报告年度" entry under the "披露方式" config element. That entry's Title
 * format string renames the first article. Both branches then publish a message through the
 * inherited EventAggregator, and every loaded article's IsValueChange flag is reset. The method
 * works on inherited state: ProjectEditInfo, IsSwb, TechArticlesList and CurrentProjectInfo.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Model;
using FileVerification.Business.DataManager;

namespace FileVerification.WPF.ViewModel.Areas.RalvaDex
{
    /// <summary>
    /// Variant of DetailEvaluateViewModel whose only override here is LoadData.
    /// </summary>
    public class DetailEvaluateViewModel_RalvaDex : DetailEvaluateViewModel
    {

        /// <summary>
        /// Passes both services to the base constructor; adds no state of its own.
        /// </summary>
        public DetailEvaluateViewModel_RalvaDex(IWindowManager windowManager, IMessageBoxService messageBoxService):base(messageBoxService,windowManager)
        {

        }

        public override void LoadData(ProjectEditInfo projectEditInfo, bool isSwb = false)
        {
            // Both properties are set before branching, so every later step in this method reads
            // the new ProjectEditInfo.
            ProjectEditInfo = projectEditInfo;
            IsSwb = isSwb;
            if (isSwb)//设外补
            {
                TechArticlesList.ResetList(ProjectEditInfo.TechArticlesListSwb);
                //处理设外补中的披露方式
                var projectProject = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == "DirectVC备案号");

                // If the project has no "DirectVC备案号" entry, no article is renamed, but the
                // toolbar call and event below still run.
                if (projectProject != null)
                {
                    var psfsConfig = CurrentProjectInfo.XElementConfig.Element("披露方式");
                    // Requires a non-empty list because only the item at index 0 is renamed.
                    if (psfsConfig != null && TechArticlesList != null && TechArticlesList.Count > 0)
                    {
                        //找披露方式
                        string swbPsfs = null;
                        XElement currPsfs;
                        // The matched Title format gets a different number of arguments per group:
                        // 1, 3, 4 and 1. Any value not listed falls through, leaving the name
                        // unchanged.
                        switch (projectProject.Value)
                        {
                            case "2008":
                            case "Psfs1B":
                            case "Psfs1C":
                                swbPsfs = ProjectEditInfo.AllProjectNumberList.Where(x => x.WordFieldName == "验证报告年度").Select(x => x.Value).FirstOrDefault();
                                // Example: a year value of "2008" selects the first "验证报告年度" child
                                // whose value attribute equals "验证报告年度2008". If none matches, the
                                // name is kept.
                                currPsfs = psfsConfig.Elements("验证报告年度").FirstOrDefault(a => a.Attribute("value") != null && a.Attribute("value").Value == "验证报告年度" + swbPsfs);
                                if (currPsfs != null)
                                {
                                    // The single argument is the "验证机构" value from
                                    // CurrentProjectInfo. It is null if that field is absent.
                                    TechArticlesList[0].Name = string.Format(currPsfs.Attribute("Title").Value,
                                        CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "验证机构").Select(x => x.Value).FirstOrDefault());
                                }
                                break;
                            case "2009":
                            case "Psfs2B":
                            case "Psfs2C":
                                swbPsfs = ProjectEditInfo.AllProjectNumberList.Where(x => x.WordFieldName == "验证报告年度").Select(x => x.Value).FirstOrDefault();
                                currPsfs = psfsConfig.Elements("验证报告年度").FirstOrDefault(a => a.Attribute("value") != null && a.Attribute("value").Value == "验证报告年度" + swbPsfs);
                                if (currPsfs != null)
                                {
                                    // Fills three placeholders from Psfs2Field1 to Psfs2Field3 of
                                    // CurrentProjectInfo, not of ProjectEditInfo.
                                    TechArticlesList[0].Name = string.Format(currPsfs.Attribute("Title").Value,
                                        CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "Psfs2Field1").Select(x => x.Value).FirstOrDefault(),
                                        CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "Psfs2Field2").Select(x => x.Value).FirstOrDefault(),
                                        CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "Psfs2Field3").Select(x => x.Value).FirstOrDefault());
                                }
                                break;
                            case "2010":
                            case "Psfs3B":
                            case "Psfs3C":
                                swbPsfs = ProjectEditInfo.AllProjectNumberList.Where(x => x.WordFieldName == "验证报告年度").Select(x => x.Value).FirstOrDefault();
                                currPsfs = psfsConfig.Elements("验证报告年度").FirstOrDefault(a => a.Attribute("value") != null && a.Attribute("value").Value == "验证报告年度" + swbPsfs);
                                if (currPsfs != null)
                                {
                                    // Same as the group above, with four fields, Psfs3Field1 to
                                    // Psfs3Field4.
                                    TechArticlesList[0].Name = string.Format(currPsfs.Attribute("Title").Value,
                                        CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "Psfs3Field1").Select(x => x.Value).FirstOrDefault(),
                                        CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "Psfs3Field2").Select(x => x.Value).FirstOrDefault(),
                                        CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "Psfs3Field3").Select(x => x.Value).FirstOrDefault(),
                                        CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "Psfs3Field4").Select(x => x.Value).FirstOrDefault());
                                }
                                break;
                            case "2013":
                            case "Psfs4B":
                            case "Psfs4C":
                                swbPsfs = ProjectEditInfo.AllProjectNumberList.Where(x => x.WordFieldName == "验证报告年度").Select(x => x.Value).FirstOrDefault();
                                // Only this group has a default: an empty or missing year becomes
                                // "2013", so it looks for "验证报告年度2013".
                                if (string.IsNullOrEmpty(swbPsfs)) swbPsfs = "2013";
                                currPsfs = psfsConfig.Elements("验证报告年度").FirstOrDefault(a => a.Attribute("value") != null && a.Attribute("value").Value == "验证报告年度" + swbPsfs);
                                if (currPsfs != null)
                                {
                                    TechArticlesList[0].Name = string.Format(currPsfs.Attribute("Title").Value,
                                        CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "Psfs4Field1").Select(x => x.Value).FirstOrDefault());
                                }
                                break;
                        }
                    }
                }

                // Runs after any renaming, whether or not a config entry matched.
                ToolBarVisible();
                // Sent without awaiting, so LoadData goes on before subscribers handle "选取年份改变".
                EventAggregator.PublishOnUIThreadAsync("选取年份改变");
            }
            else//非设外补
            {
                // Runs on the regular list before it is copied into TechArticlesList, so the list
                // shown reflects any changes this call makes.
                EvaluateInfoManager.DetailEvaluateSpecial(ProjectEditInfo.AllProjectNumberList,ProjectEditInfo.TechArticlesList);//个性化技术文章检测
                TechArticlesList.ResetList(ProjectEditInfo.TechArticlesList);
                // This branch sends "Load非设外补完成" rather than the year-change message and does not
                // call ToolBarVisible.
                EventAggregator.PublishOnUIThreadAsync("Load非设外补完成");
            }

            if (TechArticlesList != null)
            {
                foreach (var techArticlese in TechArticlesList)
                {
                    // Cleared last so every item starts as unchanged after loading, including a
                    // first item renamed above.
                    techArticlese.IsValueChange = false;
                }
            }
        }
    }
}
