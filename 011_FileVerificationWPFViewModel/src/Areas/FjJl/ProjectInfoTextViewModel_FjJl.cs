/*
 * Adds handlers to the base project-info text view model that keep paired numeric fields in step,
 * blank a chosen field, and rebuild the technical evaluation articles and their scores. Every
 * handler takes a liveUpdate flag that picks its data set: true works on
 * CurrentProjectInfo.ProjectInfoList, false on ProjectEditInfo.AllProjectNumberList. IsUseXY runs
 * the main sequence: rebuild the articles list, copy section scores into weight fields with
 * UpdateTechSummaryScore, then queue word catalog ids for reload on this view model and on
 * ProjectInfoViewModel. ReloadPrimary always queues "TechPrimaryChapterContent", whatever id it is
 * given.
 */
using Caliburn.Micro;
using FileVerification.Business;
using FileVerification.Business.DataManager;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.IDataService;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using System;
using System.Linq;
using System.Windows;
using Newtonsoft.Json;
using System.Security.Cryptography;
using System.Windows.Forms;
using FileVerification.EnvironmentUtil;
using Newtonsoft.Json.Linq;
using Zenrefen.BaseInfoCheck;
using Helper = FileVerification.Common.Helper;

namespace FileVerification.WPF.ViewModel.Areas.FjJl
{
    public class ProjectInfoTextViewModel_FjJl : ProjectInfoTextViewModel
    {
        public ProjectInfoTextViewModel_FjJl(IMessageBoxService messageBoxService, IWindowManager windowManager) : base(messageBoxService, windowManager)
        {
        }

        /// <summary>
        /// Keeps a field and its "_Numeric" partner in step: the partner is 0.9 times the base
        /// field, and editing the partner sets the base to the partner divided by 0.9.
        /// projectInfoId must be non-null because ToString is called on it. If the edited field or
        /// its partner is not found, nothing changes.
        /// </summary>
        public void SetAqwmRate(object projectInfoId, bool liveUpdate = false)
        {
            if (liveUpdate)
            {
                var prjInfo = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.Id == projectInfoId.ToString());
                if (prjInfo != null)
                {
                    // A name ending in "_Numeric" is the scaled side, so its base partner is found
                    // by removing the suffix; any other name is treated as the base side.
                    if (prjInfo.WordFieldName.EndsWith("_Numeric"))                   {
                        var changeSecond = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == prjInfo.WordFieldName.Substring(0, prjInfo.WordFieldName.Length - "_Numeric".Length));
                        if (changeSecond != null)
                        {
                            // Example: "90" on the "_Numeric" field gives 90 / 0.9 = 100, written
                            // as "100"; "45.5" gives 50.555…, rounded by "#.##" to "50.56". A zero
                            // result is written as an empty string, because "#.##" prints no
                            // digits for zero.
                            changeSecond.Value = (Helper.ToDecimal(prjInfo.Value) / 0.9m).ToString("#.##");
                        }
                       
                    }
                    else
                    {
                        var changeSecond = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == prjInfo.WordFieldName + "_Numeric");
                        if (changeSecond != null)
                        {
                            // Example: "100" on the base field gives 100 * 0.9 = 90, written as
                            // "90" in the partner.
                            changeSecond.Value = (Helper.ToDecimal(prjInfo.Value) * 0.9m).ToString("#.##");
                        }
                      
                    }
                }
            }
            else
            {
                // Non-live branch with the same pairing and the same 0.9 factor, searched in the
                // edit copy's number list.
                var prjInfo = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.Id == projectInfoId.ToString());
                if (prjInfo != null)
                {
                    if (prjInfo.WordFieldName.EndsWith("_Numeric"))
                    {
                        var changeSecond = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == prjInfo.WordFieldName.Substring(0, prjInfo.WordFieldName.Length - "_Numeric".Length));
                        if (changeSecond != null)
                        {
                            changeSecond.Value = (Helper.ToDecimal(prjInfo.Value) / 0.9m).ToString("#.##");
                        }
                    }
                    else
                    {
                        var changeSecond = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == prjInfo.WordFieldName + "_Numeric");
                        if (changeSecond != null)
                        {
                            changeSecond.Value = (Helper.ToDecimal(prjInfo.Value) * 0.9m).ToString("#.##");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Blanks the value of the field whose Id matches; the selectValue argument is not read. An
        /// unknown id does nothing.
        /// </summary>
        public void ChangeJLLB(string id, string selectValue, bool liveUpdate = false)
        {
            if (liveUpdate)
            {
                var prj = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(p => p.Id == id);
                if (prj != null)
                {
                    // The value is cleared while isNeedValid is false, so any logic that checks
                    // this flag during the Value change sees it turned off. The flag is then set
                    // to true, not back to whatever it held before.
                    prj.isNeedValid = false;
                    prj.Value = "";
                    prj.isNeedValid = true;
                }
            }
            else
            {
                var prj = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(p => p.Id == id);
                if (prj != null)
                {
                    prj.isNeedValid = false;
                    prj.Value = "";
                    prj.isNeedValid = true;
                }
            }
        }

        /// <summary>
        /// The order matters: the articles must be rebuilt before UpdateTechSummaryScore reads
        /// their ScoreLow and ScoreHeight. The tab must be recreated before the catalog ids are
        /// queued on ProjectInfoViewModel.
        /// </summary>
        public void IsUseXY(string id, bool liveUpdate = false)
        {        
            if (liveUpdate)
            {
                // Builds a new tech articles list from the current selections, the XML config and
                // the field values. ResetList puts it into the existing list object, and
                // DetailEvaluateSpecial then works on the refreshed items.
                var newTechList = EvaluateInfoManager.ReLoadTechEvaluateInfo(
                    CurrentProjectInfo.SelectList, CurrentProjectInfo.XElementConfig, CurrentProjectInfo.ProjectInfoList);
                CurrentProjectInfo.TechArticlesList.ResetList(newTechList);
                EvaluateInfoManager.DetailEvaluateSpecial(CurrentProjectInfo.ProjectInfoList, CurrentProjectInfo.TechArticlesList);
            }

            // This block runs whenever ProjectEditInfo exists, including live mode, so in live
            // mode both data sets are rebuilt. It uses CurrentProjectInfo.XElementConfig, even for
            // the edit copy.
            if (ProjectEditInfo != null)
            {
                var newTechList = EvaluateInfoManager.ReLoadTechEvaluateInfo(
                    ProjectEditInfo.SelectList, CurrentProjectInfo.XElementConfig, ProjectEditInfo.AllProjectNumberList);
                ProjectEditInfo.TechArticlesList.ResetList(newTechList);
                EvaluateInfoManager.DetailEvaluateSpecial(ProjectEditInfo.AllProjectNumberList, ProjectEditInfo.TechArticlesList);
            }

            UpdateTechSummaryScore(liveUpdate);
            ReloadPrimary("TechPrimaryChapterContent", liveUpdate);

            // The contains check keeps the id from being queued twice, so repeated calls leave a
            // single entry.
            if (ProjectEditInfo != null && !ProjectEditInfo.NeedReloadWordCatalogIds.Contains(id))
            {
                ProjectEditInfo.NeedReloadWordCatalogIds.Add(id);
            }

            var projectInfoViewModel = GetVM<ProjectInfoViewModel>(false);
            if (liveUpdate)
            {
                projectInfoViewModel.ProjectEditInfo = ProjectEditInfo;
            }
            projectInfoViewModel.CreateTabItem(true);
            if (!projectInfoViewModel.ProjectEditInfo.NeedReloadWordCatalogIds.Contains(id))
            {
                projectInfoViewModel.ProjectEditInfo.NeedReloadWordCatalogIds.Add(id);
            }
        }

        /// <summary>
        /// 重新刷新总评分数
        /// </summary>
        /// <param name="liveUpdate"></param>
        protected void UpdateTechSummaryScore(bool liveUpdate)
        {
            // Looks up three sections by exact name, full-width colon included. For each one it
            // copies ScoreLow into one weight field and ScoreHeight into a second. A section or
            // weight field that is not found is skipped, and the other assignments still run.
            if (liveUpdate)
            {
                var articles1 = CurrentProjectInfo.TechArticlesList.FirstOrDefault(t => t.Name == "三、基本分：");
                if (articles1 != null)
                {
                    // The ids in each pair differ only in their middle letters, and the low score
                    // always goes to the first id of the pair.
                    var weight = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(p => p.Id == "TechnologyGradeScoreWeightYTJBLJDL");
                    if (weight != null)
                        weight.Value = articles1.ScoreLow;
                    weight = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(p => p.Id == "TechnologyGradeScoreWeightYTJBJCCJDL");
                    if (weight != null)
                        weight.Value = articles1.ScoreHeight;
                }
                articles1 = CurrentProjectInfo.TechArticlesList.FirstOrDefault(t => t.Name == "四、加分：");
                if (articles1 != null)
                {
                    var weight = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(p => p.Id == "TechnologyGradeScoreWeightYTJFLJDL");
                    if (weight != null)
                        weight.Value = articles1.ScoreLow;
                    weight = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(p => p.Id == "TechnologyGradeScoreWeightYTJFJCCJDL");
                    if (weight != null)
                        weight.Value = articles1.ScoreHeight;
                }
                articles1 = CurrentProjectInfo.TechArticlesList.FirstOrDefault(t => t.Name == "五、扣分：");
                if (articles1 != null)
                {
                    var weight = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(p => p.Id == "TechnologyGradeScoreWeightYTJKLJDL");
                    if (weight != null)
                        weight.Value = articles1.ScoreLow;
                    weight = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(p => p.Id == "TechnologyGradeScoreWeightYTJKJCCJDL");
                    if (weight != null)
                        weight.Value = articles1.ScoreHeight;
                }
            }
            else
            {
                // The non-live branch needs ProjectEditInfo to be non-null. Unlike the live
                // branch, it also skips a section when AllProjectNumberList is null.
                var articles1 = ProjectEditInfo.TechArticlesList.FirstOrDefault(t => t.Name == "三、基本分：");
                if (articles1 != null && ProjectEditInfo.AllProjectNumberList != null)
                {
                    var weight = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(p => p.Id == "TechnologyGradeScoreWeightYTJBLJDL");
                    if (weight != null)
                        weight.Value = articles1.ScoreLow;
                    weight = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(p => p.Id == "TechnologyGradeScoreWeightYTJBJCCJDL");
                    if (weight != null)
                        weight.Value = articles1.ScoreHeight;
                }
                articles1 = ProjectEditInfo.TechArticlesList.FirstOrDefault(t => t.Name == "四、加分：");
                if (articles1 != null && ProjectEditInfo.AllProjectNumberList != null)
                {
                    var weight = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(p => p.Id == "TechnologyGradeScoreWeightYTJFLJDL");
                    if (weight != null)
                        weight.Value = articles1.ScoreLow;
                    weight = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(p => p.Id == "TechnologyGradeScoreWeightYTJFJCCJDL");
                    if (weight != null)
                        weight.Value = articles1.ScoreHeight;
                }
                articles1 = ProjectEditInfo.TechArticlesList.FirstOrDefault(t => t.Name == "五、扣分：");
                if (articles1 != null && ProjectEditInfo.AllProjectNumberList != null)
                {
                    var weight = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(p => p.Id == "TechnologyGradeScoreWeightYTJKLJDL");
                    if (weight != null)
                        weight.Value = articles1.ScoreLow;
                    weight = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(p => p.Id == "TechnologyGradeScoreWeightYTJKJCCJDL");
                    if (weight != null)
                        weight.Value = articles1.ScoreHeight;
                }
            }
        }

        public void ReloadPrimary(string id, bool liveUpdate = false)
        {
            // The argument is overwritten here, so every caller, including IsUseXY, reloads only
            // this one catalog id.
            id = "TechPrimaryChapterContent";
            if (liveUpdate)
            {
                // Live mode hands the reload to ReRloadWordCatalog instead of queuing the id.
                ReRloadWordCatalog(id, liveUpdate);
            }
            else
            {
                // Without live mode, the tab is recreated and the catalog id is queued on
                // ProjectInfoViewModel's edit info. It is also queued on this view model's edit
                // info when that is present. The contains checks keep each list to one entry per
                // id.
                ProjectInfoViewModel projectInfoViewModel = GetVM<ProjectInfoViewModel>(false);
                projectInfoViewModel.CreateTabItem(true);
                if (!projectInfoViewModel.ProjectEditInfo.NeedReloadWordCatalogIds.Contains(id))
                {
                    projectInfoViewModel.ProjectEditInfo.NeedReloadWordCatalogIds.Add(id);
                }

                if (ProjectEditInfo != null && !ProjectEditInfo.NeedReloadWordCatalogIds.Contains(id))
                {
                    ProjectEditInfo.NeedReloadWordCatalogIds.Add(id);
                }
            }
        }
    }
}
