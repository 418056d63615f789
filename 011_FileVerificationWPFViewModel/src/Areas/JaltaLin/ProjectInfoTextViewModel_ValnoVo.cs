/*
 * A project-info tab model that adds tab initialisation from optional tab parameters to its base
 * class, queues a word catalog id for reload, and keeps paired number rows and a scoring article
 * in step with edited values. Init either loads data at once or first copies tab name and id from
 * the parameters. SetAqwmRate finds the edited row by id and rewrites the value of its partner
 * row, the one whose WordFieldName differs only by the "（万元）" suffix. SetZgysJsnlType adds or
 * removes a second copy of one fixed tech review article, depending on whether the chosen row's
 * value is "1".
 */
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using System;
using System.Linq;

namespace FileVerification.WPF.ViewModel.Areas.JaltaLin
{
    public class ProjectInfoTextViewModel_ValnoVo : ProjectInfoTextViewModel
    {
        public ProjectInfoTextViewModel_ValnoVo(IMessageBoxService messageBoxService, IWindowManager windowManager)
            : base(messageBoxService, windowManager)
        {
        }

        /// <summary>
        /// 初始化方法
        /// </summary>
        /// <param name="projectEditInfo"></param>
        /// <param name="param"></param>
        /// <param name="isShowSelect"></param>
        public void Init(ProjectEditInfo projectEditInfo, ProjectInfoTabParam param, bool isShowSelect)
        {
            //首次加载TabItem走到此处（参数为null）
            if (param == null)
            {
                // No tab parameters means data is loaded straight away and nothing else is set
                // from the parameters.
                LoadData(projectEditInfo, isShowSelect);
                return;
            }
            else
            {
                //重新加载TabItem走到此处（参数有效）
                DisplayName = param.TabName;
                // TabId and Pid both receive param.TabId.
                TabId = param.TabId;
                Pid = param.TabId;
                // When IsShowPage is false, only the name and ids are updated and no data is
                // loaded.
                if (param.IsShowPage)
                {
                    LoadData(projectEditInfo, isShowSelect);
                }
            }
        }

        public void ReLoadTechReview(string id)
        {
            // The tabs on the parent project view model are recreated before the id is queued on
            // its edit info.
            var projectVM = this.GetVM<ProjectInfoViewModel>(false);
            projectVM.CreateTabItem(true);

            // The Contains check keeps each id at most once in the reload list.
            if (!projectVM.ProjectEditInfo.NeedReloadWordCatalogIds.Contains(id))
            {
                projectVM.ProjectEditInfo.NeedReloadWordCatalogIds.Add(id);
            }

            this.LimitVisible(null);

            // The id is also queued on this tab's own edit info, but only when that info exists.
            if (ProjectEditInfo != null && !ProjectEditInfo.NeedReloadWordCatalogIds.Contains(id))
            {
                ProjectEditInfo.NeedReloadWordCatalogIds.Add(id);
            }
        }

        /// <summary>
        /// 根据当前行的值，换算并设置对应行的内容
        /// </summary>
        /// <param name="liveUpdate"></param>
        public void SetAqwmRate(object projectInfoId, bool liveUpdate = false)
        {
            // liveUpdate selects which list is searched: CurrentProjectInfo.ProjectInfoList when
            // true, ProjectEditInfo.AllProjectNumberList when false. Both branches apply the same
            // pairing rule.
            if (liveUpdate)
            {
                if (CurrentProjectInfo.ProjectInfoList != null)
                {
                    var prjInfo = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.Id == projectInfoId.ToString());

                    if (prjInfo != null)
                    {
                        // TrimEnd with a char array strips any trailing run of the four suffix
                        // characters, not exactly one copy of the suffix.
                        if (prjInfo.WordFieldName.EndsWith("（万元）"))
                        {
                            var prjInfo2 = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == prjInfo.WordFieldName.TrimEnd("（万元）".ToCharArray()));
                            if (prjInfo2 != null)
                            {
                                // A suffixed row is divided by 0.9 to give its partner's value,
                                // formatted to two decimals. For example, 9 gives "10.00".
                                prjInfo2.Value = (Helper.ToDecimal(prjInfo.Value) / 0.9M).ToString("0.00");
                            }
                        }
                        else
                        {
                            var prjInfo2 = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == prjInfo.WordFieldName + "（万元）");
                            if (prjInfo2 != null)
                            {
                                // An unsuffixed row is multiplied by 0.9 to give its partner's
                                // value. For example, 10 gives "9.00".
                                prjInfo2.Value = (Helper.ToDecimal(prjInfo.Value) * 0.9M).ToString("0.00");
                            }
                        }
                    }
                }
            }
            else
            {
                // Unlike the live branch, the list here is not checked for null.
                var prjInfo = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.Id == projectInfoId.ToString());

                if (prjInfo != null)
                {
                    if (prjInfo.WordFieldName.EndsWith("（万元）"))
                    {
                        var prjInfo2 = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == prjInfo.WordFieldName.TrimEnd("（万元）".ToCharArray()));
                        if (prjInfo2 != null)
                        {
                            prjInfo2.Value = (Helper.ToDecimal(prjInfo.Value) / 0.9M).ToString("0.00");
                        }
                    }
                    else
                    {
                        var prjInfo2 = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == prjInfo.WordFieldName + "（万元）");
                        if (prjInfo2 != null)
                        {
                            prjInfo2.Value = (Helper.ToDecimal(prjInfo.Value) * 0.9M).ToString("0.00");
                        }
                    }
                }
            }
        }

        public void SetZgysJsnlType(object id)
        {
            // A null id leaves everything unchanged.
            if (id == null) return;
            var prjInfo = ProjectEditInfo.AllProjectNumberList.Where(x => x.Id == id.ToString()).FirstOrDefault();

            var JsnlArticles = ProjectEditInfo.TechArticlesList.FirstOrDefault(x => x.Name == "安全文明施工措施费（元）");

            // If the article named "安全文明施工措施费（元）" is missing, the flag has no effect.
            if (JsnlArticles != null)
            {
                // A value of "1" makes sure the second article exists. The lookup by name below
                // means it is created at most once.
                if (prjInfo.Value == "1")
                {
                    var JsnlArticles2 = ProjectEditInfo.TechArticlesList.FirstOrDefault(x => x.Name == "安全文明施工措施费（元）2");
                    if (JsnlArticles2 == null)
                    {
                        JsnlArticles2 = new TechReviewArticles();
                        JsnlArticles2.Idx = "技术一次--2";
                        JsnlArticles2.Number = "2";
                        JsnlArticles2.Title = "安全文明施工措施费";
                        JsnlArticles2.Level = 2;
                        JsnlArticles2.Name = "安全文明施工措施费（元）2";
                        JsnlArticles2.FileNodeNew = "1级诉求::2级技术评价::3级技术内容评价::4级建设方量化比选::5级建设方量化比选::6级专项措施费::A11002编辑器.措施费.安全、文明施工措施费.安全文明施工措施费（元）";
                        JsnlArticles2.ScoreLow = "2";
                        JsnlArticles2.ScoreHeight = "2.23";
                        JsnlArticles2.TitleNum = "技术一次--2";
                        JsnlArticles2.TotalMinScore = "2.23";
                        JsnlArticles2.TotalMaxScore = "2.23";
                        JsnlArticles2.IsCanEdit = true;
                        // The new article is placed directly after the main article in the list.
                        ProjectEditInfo.TechArticlesList.Insert(ProjectEditInfo.TechArticlesList.IndexOf(JsnlArticles) + 1, JsnlArticles2);
                        // The main article's score bounds change only when the second article is
                        // newly created.
                        JsnlArticles.ScoreLow = "2";
                        JsnlArticles.ScoreHeight = "2.23";
                        JsnlArticles.TotalMinScore = "2.23";
                        JsnlArticles.TotalMaxScore = "2.23";
                    }
                }
                else
                {
                    // Any value other than "1" removes the second article if it is present. The
                    // main article's scores are reset whether or not a second article was there.
                    var JsnlArticles2 = ProjectEditInfo.TechArticlesList.FirstOrDefault(x => x.Name == "安全文明施工措施费（元）2");
                    if (JsnlArticles2 != null)
                    {
                        ProjectEditInfo.TechArticlesList.Remove(JsnlArticles2);
                    }
                    JsnlArticles.ScoreLow = "2.23";
                    JsnlArticles.ScoreHeight = "0";
                    JsnlArticles.TotalMinScore = "2.23";
                    JsnlArticles.TotalMaxScore = "2.23";
                }
            }
        }
    }
}
