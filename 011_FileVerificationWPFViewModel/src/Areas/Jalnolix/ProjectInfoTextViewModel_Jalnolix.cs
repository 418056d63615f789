/*
 * Extends the base project-info view model with two field-driven updates that both branch on
 * liveUpdate: when true they work on CurrentProjectInfo.ProjectInfoList and its evaluation lists,
 * and when false on the ProjectEditInfo copy. SetAqwmRate writes 0.9 times one numeric field into
 * a paired field. PbbfChange reads the value of a chosen field and uses it to select RecordSet
 * entries in the project's XML config, rebuilding up to four evaluation lists from them. In the
 * live path the rebuilt CurrentProjectInfo lists are then copied into ProjectEditInfo, which is
 * handed to the ProjectInfoViewModel.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Caliburn.Micro;
using Ciac;
using FileVerification.Business;
using FileVerification.Business.DataManager;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.DataService;
using FileVerification.Model;
using Zenrefen.BaseInfoCheck;
using Helper = FileVerification.Common.Helper;
using Newtonsoft.Json;
using System.Runtime.CompilerServices;

namespace FileVerification.WPF.ViewModel.Areas.Jalnolix
{
    /// <summary>
    /// Adds no state of its own; every method reads and writes the CurrentProjectInfo and
    /// ProjectEditInfo members inherited from the base class.
    /// </summary>
    public class ProjectInfoTextViewModel_Jalnolix : ProjectInfoTextViewModel
    {
        /// <summary>
        /// Only forwards both services to the base constructor.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ProjectInfoTextViewModel_Jalnolix(IMessageBoxService messageBoxService, IWindowManager windowManager) : base(messageBoxService, windowManager)
        {
        }

        /// <summary>
        /// Looks up the source field by Id, picks its paired target by a fixed name map, and
        /// overwrites the target's Value; nothing happens if either field is missing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetAqwmRate(object projectInfoId, bool liveUpdate = false)
		{
			// Both branches do the same lookup and arithmetic and differ only in which list is
			// searched.
			if (liveUpdate)
			{
				// A null list in live mode leaves everything unchanged, with no exception.
				if (base.CurrentProjectInfo.ProjectInfoList != null)
				{
					// The Id is compared with projectInfoId.ToString(), but the switch below uses
					// an "as string" cast, so a non-string argument can still find a source field
					// here while matching no case.
					ProjectNumberInfo projectNumberInfo = base.CurrentProjectInfo.ProjectInfoList.FirstOrDefault((ProjectNumberInfo x) => x.Id == projectInfoId.ToString());
					if (projectNumberInfo != null)
					{
						string rateLowWordFieldName = null;
						// Only these four source ids have a target, each mapping its m2x suffix to
						// m3x, for example JsgfField_m21 to JsgfField_m31.
						switch (projectInfoId as string)
						{
							case "JsgfField_m20":
								rateLowWordFieldName = "JsgfField_m30";
								break;
							case "JsgfField_m21":
								rateLowWordFieldName = "JsgfField_m31";
								break;
							case "JsgfField_m22":
								rateLowWordFieldName = "JsgfField_m32";
								break;
							case "JsgfField_m23":
								rateLowWordFieldName = "JsgfField_m33";
								break;
						}
						// The target is found by WordFieldName, not by Id as the source is.
						ProjectNumberInfo projectNumberInfo2 = base.CurrentProjectInfo.ProjectInfoList.FirstOrDefault((ProjectNumberInfo x) => x.WordFieldName == rateLowWordFieldName);
						if (projectNumberInfo2 != null)
						{
							// Worked example: a source Value of 50 gives 50 * 0.9 = 45, which is
							// formatted with "G0" and stored as the target's string Value.
							projectNumberInfo2.Value = (Helper.ToDecimal(projectNumberInfo.Value) * 0.9m).ToString("G0");
						}
					}
				}
			}
			else
			{
				// ProjectEditInfo is dereferenced without a null check on this path, unlike in
				// PbbfChange.
				ProjectNumberInfo projectNumberInfo3 = ProjectEditInfo.AllProjectNumberList.FirstOrDefault((ProjectNumberInfo x) => x.Id == projectInfoId.ToString());
				if (projectNumberInfo3 != null)
				{
					string rateLowWordFieldName2 = null;
					switch (projectInfoId as string)
					{
						case "JsgfField_m20":
							rateLowWordFieldName2 = "JsgfField_m30";
							break;
						case "JsgfField_m21":
							rateLowWordFieldName2 = "JsgfField_m31";
							break;
						case "JsgfField_m22":
							rateLowWordFieldName2 = "JsgfField_m32";
							break;
						case "JsgfField_m23":
							rateLowWordFieldName2 = "JsgfField_m33";
							break;
					}
					ProjectNumberInfo projectNumberInfo4 = ProjectEditInfo.AllProjectNumberList.FirstOrDefault((ProjectNumberInfo x) => x.WordFieldName == rateLowWordFieldName2);
					if (projectNumberInfo4 != null)
					{
						projectNumberInfo4.Value = (Helper.ToDecimal(projectNumberInfo3.Value) * 0.9m).ToString("G0");
					}
				}
			}
		}

        /// <summary>
        /// The selected field's Value acts as a suffix. Config records whose FromTable equals one
        /// of four prefixes plus that suffix pick which evaluation list is rebuilt, and OrderField
        /// is passed on when present.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PbbfChange(string pbbfId, bool liveUpdate = false)
        {
            // A missing RecordSet element leaves recordEles null, so the method ends after the
            // value check without changing anything.
            var el = base.CurrentProjectInfo.XElementConfig.Element("RecordSet");
            var recordEles = el?.Elements("Record");
            var pbbf = liveUpdate
                ? base.CurrentProjectInfo.ProjectInfoList?.FirstOrDefault(x => x.Id == pbbfId)?.Value
                : ProjectEditInfo?.AllProjectNumberList?.FirstOrDefault(x => x.Id == pbbfId)?.Value;
            // Returns when the field, its Value or (in edit mode) ProjectEditInfo or its list is
            // absent.
            if (pbbf == null)
            {
                return;
            }

            if (recordEles != null)
            {
                if (liveUpdate)
                {
                    foreach (var recordEle in recordEles)
                    {
                        // Worked example: for pbbf "2", FromTable "PrimaryEvaluate2" selects this
                        // branch while "PrimaryEvaluateSwb2" falls through to the Swb branch,
                        // because the comparison is exact equality.
                        if (recordEle.Attribute("FromTable")!=null && recordEle.Attribute("FromTable").Value == "PrimaryEvaluate" + pbbf)
                        {
                            // The list is replaced with an empty collection before loading, so the
                            // load starts from nothing. If several records match the same prefix,
                            // the last one processed wins.
                            base.CurrentProjectInfo.PrimaryEvaluateInfoList = new ThreadSafeObservableCollection<PrimaryEvaluateInfo>();
                            // The loader receives the whole CurrentProjectInfo and the optional
                            // OrderField, with null meaning the attribute was absent.
                            EvaluateInfoManager.LoadPrimaryEvaluateInfo(base.CurrentProjectInfo, recordEle.Attribute("OrderField")!=null? recordEle.Attribute("OrderField").Value : null);
                        }
                        else if (recordEle.Attribute("FromTable") != null && recordEle.Attribute("FromTable").Value == "TechEvaluate" + pbbf)
                        {
                            base.CurrentProjectInfo.TechArticlesList = new ThreadSafeObservableCollection<TechReviewArticles>();
                            EvaluateInfoManager.LoadTechEvaluateInfo(base.CurrentProjectInfo, recordEle.Attribute("OrderField") != null ? recordEle.Attribute("OrderField").Value : null);
                        }
                        else if (recordEle.Attribute("FromTable") != null && recordEle.Attribute("FromTable").Value == "PrimaryEvaluateSwb" + pbbf)
                        {
                            base.CurrentProjectInfo.SwbPrimaryEvaluateInfoList = new ThreadSafeObservableCollection<PrimaryEvaluateInfo>();
                            EvaluateInfoManager.LoadPrimarySwbEvaluateInfo(base.CurrentProjectInfo, recordEle.Attribute("OrderField") != null ? recordEle.Attribute("OrderField").Value : null);
                        }
                        else if (recordEle.Attribute("FromTable") != null && recordEle.Attribute("FromTable").Value == "TechEvaluateSwb" + pbbf)
                        {
                            base.CurrentProjectInfo.TechArticlesListSwb = new ThreadSafeObservableCollection<TechReviewArticles>();
                            EvaluateInfoManager.LoadTechSwbEvaluateInfo(base.CurrentProjectInfo, recordEle.Attribute("OrderField") != null ? recordEle.Attribute("OrderField").Value : null);
                        }

                    }

                    // Runs after all records are processed, so the copies reflect every list
                    // rebuilt above. Lists with no matching record are copied unchanged.
                    if (ProjectEditInfo != null)
                    {
                        // The serialize and deserialize round trip gives ProjectEditInfo new item
                        // objects rather than references to the items in CurrentProjectInfo's
                        // lists.
                        ProjectEditInfo.PrimaryEvaluateInfoList.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<PrimaryEvaluateInfo>>(JsonHelper.Serialize(CurrentProjectInfo.PrimaryEvaluateInfoList)));
                        ProjectEditInfo.TechArticlesList.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<TechReviewArticles>>(JsonHelper.Serialize(CurrentProjectInfo.TechArticlesList)));
                        ProjectEditInfo.SwbPrimaryEvaluateInfoList.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<PrimaryEvaluateInfo>>(JsonHelper.Serialize(CurrentProjectInfo.SwbPrimaryEvaluateInfoList)));
                        ProjectEditInfo.TechArticlesListSwb.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<TechReviewArticles>>(JsonHelper.Serialize(CurrentProjectInfo.TechArticlesListSwb)));
                    }

                    // Publishes the updated ProjectEditInfo to the ProjectInfoViewModel. This line
                    // is reached even when ProjectEditInfo is null.
                    base.GetVM<ProjectInfoViewModel>(false).ProjectEditInfo = ProjectEditInfo;
                }
                else
                {
                    // Edit mode rebuilds only ProjectEditInfo's lists, leaving CurrentProjectInfo
                    // untouched. Items are built from the shared XML config and the edit copy's
                    // field list.
                    foreach (var recordEle in recordEles)
                    {
                        if (recordEle.Attribute("FromTable") != null && recordEle.Attribute("FromTable").Value == "PrimaryEvaluate" + pbbf)
                        {
                            ProjectEditInfo.PrimaryEvaluateInfoList.ResetList(EvaluateInfoManager.GetPrimaryEvaluateInfo(CurrentProjectInfo.XElementConfig,
                                recordEle.Attribute("OrderField") != null
                                    ? recordEle.Attribute("OrderField").Value
                                    : null, ProjectEditInfo.AllProjectNumberList));
                        }
                        else if (recordEle.Attribute("FromTable") != null && recordEle.Attribute("FromTable").Value == "TechEvaluate" + pbbf)
                        {
                            ProjectEditInfo.TechArticlesList.ResetList(EvaluateInfoManager.GetTechEvaluateInfo(CurrentProjectInfo.XElementConfig,
                                recordEle.Attribute("OrderField") != null
                                    ? recordEle.Attribute("OrderField").Value
                                    : null, ProjectEditInfo.AllProjectNumberList));
                        }
                        else if (recordEle.Attribute("FromTable") != null && recordEle.Attribute("FromTable").Value == "PrimaryEvaluateSwb" + pbbf)
                        {
                            // Fills the Swb list with the same builder as the non-Swb primary
                            // list; only the record that matched and its OrderField differ.
                            ProjectEditInfo.SwbPrimaryEvaluateInfoList.ResetList(EvaluateInfoManager.GetPrimaryEvaluateInfo(CurrentProjectInfo.XElementConfig,
                                recordEle.Attribute("OrderField") != null
                                    ? recordEle.Attribute("OrderField").Value
                                    : null, ProjectEditInfo.AllProjectNumberList));
                        }
                        else if (recordEle.Attribute("FromTable") != null && recordEle.Attribute("FromTable").Value == "TechEvaluateSwb" + pbbf)
                        {
                            // As above, the Swb technical list uses GetTechEvaluateInfo, the same
                            // builder as the non-Swb technical list.
                            ProjectEditInfo.TechArticlesListSwb.ResetList(EvaluateInfoManager.GetTechEvaluateInfo(CurrentProjectInfo.XElementConfig,
                                recordEle.Attribute("OrderField") != null
                                    ? recordEle.Attribute("OrderField").Value
                                    : null, ProjectEditInfo.AllProjectNumberList));
                        }

                    }
                }

            }
        }
    }
}
