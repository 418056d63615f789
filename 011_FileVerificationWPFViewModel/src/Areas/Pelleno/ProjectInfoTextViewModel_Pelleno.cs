/*
 * Keeps paired numeric project entries in step and reloads evaluation tables when a selection
 * entry changes, working either on the live project (CurrentProjectInfo) or on the edit copy
 * (ProjectEditInfo). SetAqwmRate finds an entry by id and rewrites its partner, whose
 * WordFieldName differs only by a trailing underscore, at a fixed 0.9 ratio. PbbfChange reads the
 * selected entry's value as a table-name suffix and scans the TableInfo elements of the project's
 * XML config. It reloads every evaluation list whose TableName matches. In live mode it fills
 * CurrentProjectInfo first, then copies the lists into ProjectEditInfo and passes ProjectEditInfo
 * to ProjectInfoViewModel; otherwise it refills only ProjectEditInfo.
 */
using Caliburn.Micro;
using FileVerification.Business.DataManager;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using Zenrefen.BaseInfoCheck;
using System;
using System.Linq;
using System.Windows;
using System.Xml.Linq;

namespace FileVerification.WPF.ViewModel.Areas.Pelleno
{
    /// <summary>
    /// Adds the two update methods to ProjectInfoTextViewModel; the constructor only hands the
    /// message box and window services to the base class.
    /// </summary>
    public class ProjectInfoTextViewModel_Pelleno : ProjectInfoTextViewModel
    {
        public ProjectInfoTextViewModel_Pelleno(IMessageBoxService messageBoxService, IWindowManager windowManager) : base(messageBoxService, windowManager)
        {
        }

        /// <summary>
        /// aqwm 参数的自动变更
        /// </summary>
        /// <param name="projectInfoId"></param>
        /// <param name="liveUpdate"></param>
        public void SetAqwmRate(object projectInfoId, bool liveUpdate = false)
        {
            // liveUpdate picks the list to work on: CurrentProjectInfo.ProjectInfoList when true,
            // ProjectEditInfo.AllProjectNumberList when false; the pairing logic is the same in
            // both branches.
            if (liveUpdate)
            {
                if (CurrentProjectInfo.ProjectInfoList != null)
                {
                    // The id is compared through ToString(), so any object whose text equals an
                    // entry's Id matches; if no entry matches, nothing changes.
                    var prjInfo = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.Id == projectInfoId.ToString());
                    if (prjInfo != null)
                    {
                        // An entry ending in "_" sets its base partner to its own value divided by
                        // 0.9, e.g. "X_" = 9 gives "X" = "10.00". TrimEnd strips every trailing
                        // underscore, so "X__" also pairs with "X".
                        if (prjInfo.WordFieldName.EndsWith("_"))
                        {
                            var relatedInfo = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == prjInfo.WordFieldName.TrimEnd("_".ToCharArray()));
                            if (relatedInfo != null)
                            {
                                // ToString("f2") always writes two decimals, so 10 / 0.9 = 11.111…
                                // is stored as "11.11" in the current culture's format.
                                relatedInfo.Value = (prjInfo.Value.ToDecimal() / 0.9M).ToString("f2");
                            }
                        }
                        else
                        {
                            // An entry without the underscore sets the "_" partner to its value
                            // times 0.9, e.g. "X" = 10 gives "X_" = "9.00". Only the first entry
                            // with that name is updated.
                            var relatedInfo = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == prjInfo.WordFieldName + "_");
                            if (relatedInfo != null)
                            {
                                relatedInfo.Value = (prjInfo.Value.ToDecimal() * 0.9M).ToString("f2");
                            }
                        }
                    }
                }
            }
            else
            {
                // Same pairing as the live branch, but on the edit copy's number list, which is
                // not null-checked here.
                var prjInfo = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.Id == projectInfoId.ToString());
                if (prjInfo != null)
                {
                    if (prjInfo.WordFieldName.EndsWith("_"))
                    {
                        var relatedInfo = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == prjInfo.WordFieldName.TrimEnd("_".ToCharArray()));
                        if (relatedInfo != null)
                        {
                            relatedInfo.Value = (prjInfo.Value.ToDecimal() / 0.9M).ToString("f2");
                        }
                    }
                    else
                    {
                        var relatedInfo = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == prjInfo.WordFieldName + "_");
                        if (relatedInfo != null)
                        {
                            relatedInfo.Value = (prjInfo.Value.ToDecimal() * 0.9M).ToString("f2");
                        }
                    }
                }
            }
        }


        /// <summary>
        /// 配比单改变
        /// </summary>
        /// <param name="pbbfId"></param>
        /// <param name="liveUpdate"></param>
        public void PbbfChange(string pbbfId, bool liveUpdate = false)
        {
            // If the config has no ProjectInfoDataModel element, ele is null and no table is
            // reloaded.
            var projectxelement = CurrentProjectInfo.XElementConfig.Element("ProjectInfoDataModel");
            var ele = projectxelement?.Elements("TableInfo");
            // The entry with pbbfId must exist in ProjectEditInfo.AllProjectNumberList, because
            // its Value is read at once. That value becomes a suffix, so a value of "2" makes only
            // tables such as "PrimaryEValuationInfo2" match.
            var tableSource = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.Id == pbbfId).Value;
            if (ele != null)
            {
                if (liveUpdate)
                {
                    foreach (XElement xElement in ele)
                    {
                        // Six TableName prefixes feed three lists. Each Info/CheckInfo pair
                        // targets the same list, so when both exist for one suffix, the element
                        // that comes later in the config is loaded last and wins.
                        if (xElement.Attribute("TableName") != null && xElement.Attribute("TableName").Value == "PrimaryEValuationInfo" + tableSource)
                        {
                            // The list is replaced with an empty collection before the loader
                            // receives CurrentProjectInfo, so rows from the previously selected
                            // table do not stay in the new object. A missing TableHead attribute
                            // is passed as null.
                            CurrentProjectInfo.PrimaryEvaluateInfoList = new ThreadSafeObservableCollection<PrimaryEvaluateInfo>();

                            FileVerification.Business.DataManager.EvaluateInfoManager.LoadPrimaryEvaluateInfo(CurrentProjectInfo, xElement.Attribute("TableHead") != null ? xElement.Attribute("TableHead").Value : null);
                        }
                        else if (xElement.Attribute("TableName") != null && xElement.Attribute("TableName").Value == "TechReviewInfo" + tableSource)
                        {
                            // Technical review articles are reset the same way before loading.
                            CurrentProjectInfo.TechArticlesList = new ThreadSafeObservableCollection<TechReviewArticles>();

                            FileVerification.Business.DataManager.EvaluateInfoManager.LoadTechEvaluateInfo(CurrentProjectInfo, xElement.Attribute("TableHead") != null ? xElement.Attribute("TableHead").Value : null);
                        }
                        else if (xElement.Attribute("TableName") != null && xElement.Attribute("TableName").Value == "PrimarySwbEValuationInfo" + tableSource)
                        {
                            // In live mode the Swb list has its own loader,
                            // LoadPrimarySwbEvaluateInfo; the non-live branch fills the same list
                            // with GetPrimaryEvaluateInfo.
                            CurrentProjectInfo.SwbPrimaryEvaluateInfoList = new ThreadSafeObservableCollection<PrimaryEvaluateInfo>();

                            FileVerification.Business.DataManager.EvaluateInfoManager.LoadPrimarySwbEvaluateInfo(CurrentProjectInfo, xElement.Attribute("TableHead") != null ? xElement.Attribute("TableHead").Value : null);
                        }
                        else if (xElement.Attribute("TableName") != null && xElement.Attribute("TableName").Value == "PrimaryEValuationCheckInfo" + tableSource)
                        {
                            CurrentProjectInfo.PrimaryEvaluateInfoList = new ThreadSafeObservableCollection<PrimaryEvaluateInfo>();

                            FileVerification.Business.DataManager.EvaluateInfoManager.LoadPrimaryEvaluateInfo(CurrentProjectInfo, xElement.Attribute("TableHead") != null ? xElement.Attribute("TableHead").Value : null);
                        }
                        else if (xElement.Attribute("TableName") != null && xElement.Attribute("TableName").Value == "TechPrimaryEValuationInfo" + tableSource)
                        {
                            CurrentProjectInfo.TechArticlesList = new ThreadSafeObservableCollection<TechReviewArticles>();

                            FileVerification.Business.DataManager.EvaluateInfoManager.LoadTechEvaluateInfo(CurrentProjectInfo, xElement.Attribute("TableHead") != null ? xElement.Attribute("TableHead").Value : null);
                        }
                        else if (xElement.Attribute("TableName") != null && xElement.Attribute("TableName").Value == "PrimarySwbEValuationCheckInfo" + tableSource)
                        {
                            CurrentProjectInfo.SwbPrimaryEvaluateInfoList = new ThreadSafeObservableCollection<PrimaryEvaluateInfo>();

                            FileVerification.Business.DataManager.EvaluateInfoManager.LoadPrimarySwbEvaluateInfo(CurrentProjectInfo, xElement.Attribute("TableHead") != null ? xElement.Attribute("TableHead").Value : null);
                        }
                    }
                    // The JSON serialize/deserialize round trip builds new objects, so
                    // ProjectEditInfo gets separate copies and edits there do not change
                    // CurrentProjectInfo's lists.
                    if (ProjectEditInfo != null)
                    {
                        // All three lists are copied, including those no matching table reloaded,
                        // so the edit copy always mirrors the live project afterward.
                        ProjectEditInfo.PrimaryEvaluateInfoList.ResetList(
                            JsonHelper.Deserialize<ThreadSafeObservableCollection<PrimaryEvaluateInfo>>(JsonHelper.Serialize(CurrentProjectInfo.PrimaryEvaluateInfoList)));
                        ProjectEditInfo.TechArticlesList.ResetList(
                            JsonHelper.Deserialize<ThreadSafeObservableCollection<TechReviewArticles>>(JsonHelper.Serialize(CurrentProjectInfo.TechArticlesList)));
                        ProjectEditInfo.SwbPrimaryEvaluateInfoList.ResetList(
                            JsonHelper.Deserialize<ThreadSafeObservableCollection<PrimaryEvaluateInfo>>(JsonHelper.Serialize(CurrentProjectInfo.SwbPrimaryEvaluateInfoList)));
                    }
                    // After its lists are refilled, the same ProjectEditInfo instance is assigned
                    // to the ProjectInfoViewModel returned by GetVM.
                    GetVM<ProjectInfoViewModel>().ProjectEditInfo = ProjectEditInfo;
                }
                else
                {
                    // The non-live branch never touches CurrentProjectInfo. Each list is rebuilt
                    // from the config, the TableHead and the edit copy's number list, then loaded
                    // into ProjectEditInfo through ResetList. ProjectInfoViewModel is not updated.
                    foreach (XElement xElement in ele)
                    {
                        if (xElement.Attribute("TableName") != null && xElement.Attribute("TableName").Value == "PrimaryEValuationInfo" + tableSource)
                        {
                            ProjectEditInfo.PrimaryEvaluateInfoList.ResetList(
                                                   FileVerification.Business.DataManager.EvaluateInfoManager.GetPrimaryEvaluateInfo(CurrentProjectInfo.XElementConfig, xElement.Attribute("TableHead") != null ? xElement.Attribute("TableHead").Value : null, ProjectEditInfo.AllProjectNumberList));
                        }
                        else if (xElement.Attribute("TableName") != null && xElement.Attribute("TableName").Value == "TechReviewInfo" + tableSource)
                        {
                            ProjectEditInfo.TechArticlesList.ResetList(FileVerification.Business.DataManager.EvaluateInfoManager.GetTechEvaluateInfo(CurrentProjectInfo.XElementConfig, xElement.Attribute("TableHead") != null ? xElement.Attribute("TableHead").Value : null, ProjectEditInfo.AllProjectNumberList));
                        }
                        else if (xElement.Attribute("TableName") != null && xElement.Attribute("TableName").Value == "PrimarySwbEValuationInfo" + tableSource)
                        {
                            // The Swb list is filled by GetPrimaryEvaluateInfo, the same getter
                            // that fills the primary list, with the same arguments.
                            ProjectEditInfo.SwbPrimaryEvaluateInfoList.ResetList(FileVerification.Business.DataManager.EvaluateInfoManager.GetPrimaryEvaluateInfo(CurrentProjectInfo.XElementConfig, xElement.Attribute("TableHead") != null ? xElement.Attribute("TableHead").Value : null, ProjectEditInfo.AllProjectNumberList));
                        }

                        else if (xElement.Attribute("TableName") != null && xElement.Attribute("TableName").Value == "PrimaryEValuationCheckInfo" + tableSource)
                        {
                            // The check-table variant refills the primary list; if the plain table
                            // also matched, whichever element comes later replaces the earlier
                            // result.
                            ProjectEditInfo.PrimaryEvaluateInfoList.ResetList(
                                                   FileVerification.Business.DataManager.EvaluateInfoManager.GetPrimaryEvaluateInfo(CurrentProjectInfo.XElementConfig, xElement.Attribute("TableHead") != null ? xElement.Attribute("TableHead").Value : null, ProjectEditInfo.AllProjectNumberList));
                        }
                        else if (xElement.Attribute("TableName") != null && xElement.Attribute("TableName").Value == "TechPrimaryEValuationInfo" + tableSource)
                        {
                            ProjectEditInfo.TechArticlesList.ResetList(FileVerification.Business.DataManager.EvaluateInfoManager.GetTechEvaluateInfo(CurrentProjectInfo.XElementConfig, xElement.Attribute("TableHead") != null ? xElement.Attribute("TableHead").Value : null, ProjectEditInfo.AllProjectNumberList));
                        }
                        else if (xElement.Attribute("TableName") != null && xElement.Attribute("TableName").Value == "PrimarySwbEValuationCheckInfo" + tableSource)
                        {
                            // The Swb check table feeds the same Swb list, and the later match
                            // again overrides the earlier one.
                            ProjectEditInfo.SwbPrimaryEvaluateInfoList.ResetList(FileVerification.Business.DataManager.EvaluateInfoManager.GetPrimaryEvaluateInfo(CurrentProjectInfo.XElementConfig, xElement.Attribute("TableHead") != null ? xElement.Attribute("TableHead").Value : null, ProjectEditInfo.AllProjectNumberList));
                        }
                    }
                }
            }
        }
    }
}
