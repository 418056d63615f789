/*
 * Extends the project info text view model with a load entry point and three handlers that edit
 * the shared ProjectEditInfo lists in place. Init uses an optional tab parameter to decide whether
 * to take the tab's name and ids and whether to load data now. SetAqwmRate keeps a value field and
 * its partner field ending in "Rate" in step, with the rate being 0.9 times the value.
 * SetZgysJsnlType adds or removes a description article after the ZgysJsnl article and adjusts
 * that article's score fields to match. ReLoadTechReview queues a catalog id for reload in both
 * this model's and the ProjectInfoViewModel's edit info.
 */
using System;
using System.Linq;
using Caliburn.Micro;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModel;
using System.Collections.Generic;

using FileVerification.Business.Interface;

namespace FileVerification.WPF.ViewModel.Areas.PelterixZgys
{
    public class ProjectInfoTextViewModel_PelterixZgys : ProjectInfoTextViewModel
    {
        public ProjectInfoTextViewModel_PelterixZgys(IMessageBoxService messageBoxService, IWindowManager windowManager)
			: base(messageBoxService, windowManager)
		{
		}

		/// <summary>
		/// With no tab parameter, data loads at once. With one, the tab's name and id are applied
		/// first, with TabId also stored as Pid, and data loads only when IsShowPage is set.
		/// </summary>
		public void Init(ProjectEditInfo projectEditInfo, ProjectInfoTabParam param, bool isShowSelect)
		{
			if (param == null)
			{
				LoadData(projectEditInfo, isShowSelect);
			}
			else
			{
				DisplayName = param.TabName;
				TabId = param.TabId;
				Pid = param.TabId;
				if (param.IsShowPage)
				{
					LoadData(projectEditInfo, isShowSelect);
				}
			}
		}
		/// <summary>
		/// 重载技术内容复核表
		/// </summary>
		/// <param name="id"></param>

		public void ReLoadTechReview(string id)
		{
			ProjectInfoViewModel GetProjectInfoVM = GetVM<ProjectInfoViewModel>(false);
			// The ProjectInfoViewModel rebuilds its tab items through CreateTabItem(true) before
			// the id is added to its reload list.
			GetProjectInfoVM.CreateTabItem(true);
			//加入字典
			if (!GetProjectInfoVM.ProjectEditInfo.NeedReloadWordCatalogIds.Contains(id))
			{
				GetProjectInfoVM.ProjectEditInfo.NeedReloadWordCatalogIds.Add(id);
			}
			LimitVisible(null);
			// The id is also queued in this model's own edit info when there is one. The Contains
			// check keeps the id from being added twice if both models share the same list.
			if (ProjectEditInfo != null && !ProjectEditInfo.NeedReloadWordCatalogIds.Contains(id))
			{
				ProjectEditInfo.NeedReloadWordCatalogIds.Add(id);

			}
		}
		/// <summary>
		/// 设置安全文明生产措施费费率
		/// </summary>
		/// <param name="projectInfoId">projectInfoId</param>
		/// <param name="liveUpdate">是否是实时计算</param>
		public void SetAqwmRate(object projectInfoId,bool liveUpdate=false)
		{
			// liveUpdate picks the list to search: CurrentProjectInfo.ProjectInfoList for live
			// edits, otherwise ProjectEditInfo.AllProjectNumberList. Both branches apply the same
			// pairing rule.
			if (liveUpdate)
			{
				if (CurrentProjectInfo.ProjectInfoList != null&& CurrentProjectInfo.ProjectInfoList != null)
				{
					var prjInfo = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.Id == projectInfoId.ToString());
					if (prjInfo != null)
					{
						// Fields are paired by name: for "XRate" the partner is "X", and for "X"
						// it is "XRate". Only the partner is rewritten, and nothing changes if the
						// partner is missing.
						if (prjInfo.WordFieldName.EndsWith("Rate"))
						{
							var value = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == prjInfo.WordFieldName.Substring(0, prjInfo.WordFieldName.Length - "Rate".Length));
							if (value != null)
							{
								// The rate value is divided by 0.9 and shown as a percent, e.g.
								// 0.45 / 0.9 = 0.5, shown as 50%.
								value.Value = (Helper.ToDecimal(prjInfo.Value) / 0.9M).ToString("P");
							}
						}
						else
						{
							var rate = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == prjInfo.WordFieldName + "Rate");
							if (rate != null)
							{
								// Going from value to rate multiplies by 0.9, e.g. 0.5 * 0.9 =
								// 0.45, shown as 45%.
								rate.Value = (Helper.ToDecimal(prjInfo.Value) * 0.9M).ToString("P");
							}
						}
					}
				}
			}
			else
			{
				var prjInfo = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.Id == projectInfoId.ToString());
				if (prjInfo != null)
				{
					if (prjInfo.WordFieldName.EndsWith("Rate"))
					{
						var value = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == prjInfo.WordFieldName.Substring(0, prjInfo.WordFieldName.Length - "Rate".Length));
						if (value != null)
						{
							value.Value = (Helper.ToDecimal(prjInfo.Value) / 0.9M).ToString("P");
						}
					}
					else
					{
						var rate = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == prjInfo.WordFieldName + "Rate");
						if (rate != null)
						{
							rate.Value = (Helper.ToDecimal(prjInfo.Value) * 0.9M).ToString("P");
						}
					}
				}
			}
		}
        /// <summary>
        /// 设置承包人技术能力类型
        /// </summary>
        /// <param name="id">承包商资质条件机技术能力Id</param>
        public void SetZgysJsnlType(object id)
        {
            if (id == null)
            {
                return;
            }

            var number = ProjectEditInfo.AllProjectNumberList.Where(x => x.Id == id.ToString()).FirstOrDefault();
            var article = ProjectEditInfo.TechArticlesList.FirstOrDefault(x => x.Name == "ZgysJsnl");

            // All the article changes below are skipped when TechArticlesList has no ZgysJsnl
            // article.
            if (article != null)
            {
                // Only the exact value 预选聘承包人 adds the description article. Any other value
                // removes it.
                if (number.Value == "预选聘承包人")
                {
                    var isExit = ProjectEditInfo.TechArticlesList.FirstOrDefault(x => x.Name == "ZgysJsnlDesc");

                    // 预选聘承包人的增加描述
                    if (isExit == null)
                    {
                        isExit = new TechReviewArticles
                        {
                            Idx = "2-4-1-5",
                            Number = "2.4.1.3",
                            Title = "承包商资质条件及技术能力",
                            Level = 2,
                            Name = "ZgysJsnlDesc",
                            FileNodeNew = "文件_技术文件_施工组织设计",
                            ScoreLow = "2.4.1.3",
                            ScoreHeight = "2.4.1.5",
                            TitleNum = "2.4.0",
                            TotalMinScore = "2.4.1.5",
                            TotalMaxScore = "2.4.1.6",
                            IsCanEdit = true
                        };

                        // Inserting at the index after ZgysJsnl places the description article
                        // directly below it. When the article already exists, the check above
                        // prevents a second copy, and the score fields are left unchanged.
                        ProjectEditInfo.TechArticlesList.Insert(ProjectEditInfo.TechArticlesList.IndexOf(article) + 1, isExit);

                        article.ScoreLow = "2.4.1.3";
                        article.ScoreHeight = "2.4.1.5";
                        article.TotalMinScore = "2.4.1.5";
                        article.TotalMaxScore = "2.4.1.6";
                    }
                }
                else
                {
                    var isExit = ProjectEditInfo.TechArticlesList.FirstOrDefault(x => x.Name == "ZgysJsnlDesc");

                    if (isExit != null)
                    {
                        ProjectEditInfo.TechArticlesList.Remove(isExit);
                    }

                    // For any other choice, ZgysJsnl's ScoreLow and ScoreHeight are set back to
                    // these values. TotalMinScore and TotalMaxScore are the same in both branches.
                    article.ScoreLow = "2.4.1.5";
                    article.ScoreHeight = "2.4.1.9";
                    article.TotalMinScore = "2.4.1.5";
                    article.TotalMaxScore = "2.4.1.6";
                }
            }
        }

	}
}
