/*
 * Adds area-specific behaviour to the project-info tab view model: it loads the tab, then keeps
 * linked project fields consistent when one of them is edited. Each change handler works in one of
 * two modes chosen by liveUpdate. When true, it edits CurrentProjectInfo's lists and refreshes the
 * views that depend on them. When false, it edits the ProjectEditInfo working copy. The handlers
 * mirror paired percentage and coefficient fields, keep two presence fields opposite, regenerate
 * the inspection schedule table defaults and reload the primary evaluation list from the config
 * entry that matches a selected option.
 */
using Caliburn.Micro;
using FileVerification.Business.DataManager;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Common;
using Zenrefen.BaseInfoCheck;
using Helper = FileVerification.Common.Helper;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Xml.Linq;


namespace FileVerification.WPF.ViewModel.Areas.Welvovio
{
    /// <summary>
    /// 检测工程-照明灯具-页面
    /// </summary>
    public class ProjectInfoTextViewModel_Welvovio: ProjectInfoTextViewModel
    {
        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="messageBoxService"></param>
        /// <param name="windowManager"></param>
        public ProjectInfoTextViewModel_Welvovio(IMessageBoxService messageBoxService, IWindowManager windowManager) : base(messageBoxService, windowManager)
        {
  
        }

        /// <summary>
        /// 初始化tab页面信息
        /// </summary>
        /// <param name="projectEditInfo"></param>
        /// <param name="param"></param>
        /// <param name="isShowSelect"></param>
        public new void Init(ProjectEditInfo projectEditInfo, ProjectInfoTabParam param, bool isShowSelect)
        {
            // Declared with new, so this version runs only when called through this type; a call
            // through a ProjectInfoTextViewModel reference reaches the base Init. Without tab
            // parameters the data is loaded unconditionally.
            if (param == null)
            {
                LoadData(projectEditInfo, isShowSelect);
            }
            else
            {
                this.DisplayName = param.TabName;
                TabId = param.TabId;
                Pid = param.TabId;
                // The tab name and ids are set even when IsShowPage is false, but the data is
                // loaded only when it is true.
                if (param.IsShowPage)
                {
                    LoadData(projectEditInfo, isShowSelect);
                }
            }
        }

        /// <summary>
        /// 照明灯具系统方式变动联动修改检验明细表默认值
        /// </summary>
        public new void ReloadTableDefaultData(string id, bool liveUpdate = false)
        {
            // Stays null for any id other than "zmdjxtfs", so both branches then do nothing.
            ProjectTable projectTable = null;
            if (liveUpdate == true)
            {
                if (id == "zmdjxtfs")
                {
                    // Live mode looks in the open project's ProjectTableList; non-live mode looks
                    // in the working copy's AllProjectTableList.
                    projectTable = CurrentProjectInfo.ProjectTableList.FirstOrDefault(x => x.Code == "SchedulOfInspection");
                }
                if (projectTable != null)
                {
                    // Defaults are recomputed from the config XML and the open project's current
                    // field list.
                    ProjectFileManager.Instance.ReloadTableDefaultData(CurrentProjectInfo.XElementConfig, CurrentProjectInfo.ProjectInfoList, projectTable);
                    var WordEditVM = GetVM<WordEditViewModel>(false);
                    // Only this table's id is passed, so only this table is re-prepared for the
                    // Word editor. The view is then given StaticObj.WordTableCache and reloads its
                    // edit info, in that order.
                    WordEditVM.WordEditBuss.PrepareWordTable(CurrentProjectInfo, new List<string>
                            {
                                projectTable.Id
                            });
                    WordEditVM.WordEditView.UpdateTable(StaticObj.WordTableCache);
                    WordEditVM.WordEditView.ReloadEditInfo(false);
                }
            }
            else
            {
                if (id == "zmdjxtfs")
                {
                    projectTable = ProjectEditInfo.AllProjectTableList.FirstOrDefault(x => x.Code == "SchedulOfInspection");
                }
                if (projectTable != null)
                {
                    // Non-live mode recomputes the working copy's table from AllProjectNumberList
                    // and refreshes no editor view.
                    ProjectFileManager.Instance.ReloadTableDefaultData(CurrentProjectInfo.XElementConfig, ProjectEditInfo.AllProjectNumberList, projectTable);
                }
            }

        }

        /// <summary>
        /// 生活杂物比率
        /// </summary>
        /// <param name="projectInfoId">编辑对象id</param>
        /// <param name="liveUpdate">是否实时更新</param>
        public void SetAqwmRate(object projectInfoId, bool liveUpdate = false)
        {
            // Both branches apply one rule to different lists: a field whose WordFieldName ends in
            // "%" is paired with the field of the same name without it, and editing either one
            // rewrites the other.
            if (liveUpdate == true)
            {
                if (CurrentProjectInfo.ProjectInfoList != null)
                {
                    // projectInfoId must not be null, since ToString is called on it.
                    ProjectNumberInfo prjInfo = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.Id == projectInfoId.ToString());
                    if (prjInfo != null)
                    {
                        // Editing the percent field sets the coefficient to percent / 0.9,
                        // formatted by "#0.00" to two decimals. For example, 0.45 gives "0.50".
                        if (prjInfo.WordFieldName.EndsWith("%"))
                        {
                            // TrimEnd strips every trailing "%" character, not just one.
                            var temp = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == prjInfo.WordFieldName.TrimEnd("%".ToCharArray()));
                            if (temp != null)
                            {
                                //百分比转换为系数的时候，保持精准一点数据，尽量不要导致为0
                                temp.Value = (Helper.ToDecimal(prjInfo.Value) / 0.9M).ToString("#0.00");
                            }
                        }
                        else
                        {
                            // Editing the coefficient sets the percent field to coefficient × 0.9;
                            // 1.00 gives "0.90". Rounding can drift on a round trip: percent 0.10
                            // gives coefficient "0.11", and 0.11 × 0.9 = 0.099 gives back "0.10".
                            var temp = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == prjInfo.WordFieldName + "%");
                            if (temp != null)
                            {
                                temp.Value = (Helper.ToDecimal(prjInfo.Value) * 0.9M).ToString("#0.00");
                            }
                        }
                    }
                }
            }
            else
            {
                // Same pairing as the live branch, applied to the working copy's
                // AllProjectNumberList.
                ProjectNumberInfo prjInfo = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.Id == projectInfoId.ToString());
                if (prjInfo != null)
                {
                    if (prjInfo.WordFieldName.EndsWith("%"))
                    {
                        var temp = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == prjInfo.WordFieldName.TrimEnd("%".ToCharArray()));
                        if (temp != null)
                        {
                            //百分比转换为系数的时候，保持精准一点数据，尽量不要导致为0
                            temp.Value = (Helper.ToDecimal(prjInfo.Value) / 0.9M).ToString("#0.00");
                        }
                    }
                    else
                    {
                        var temp = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == prjInfo.WordFieldName + "%");
                        if (temp != null)
                        {
                            temp.Value = (Helper.ToDecimal(prjInfo.Value) * 0.9M).ToString("#0.00");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 生活杂物方式变动联动修改检验明细表默认值
        /// </summary>
        public void SetClsbCgfs(string id, bool liveUpdate = false)
        {
            // The fields "aqwmcgfsb" and "AqfaewbCgfs" are kept opposite. Whichever one id names,
            // the other becomes "无" when the edited value is "有", and "有" for any other value,
            // empty included.
            if (liveUpdate == true)
            {
                var item1 = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.Id == id);
                var prjAqfaewm = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.Id == "aqwmcgfsb");
                var prjAqfadxtl = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.Id == "AqfaewbCgfs");
                // If either field is missing nothing changes. When an id branch runs, item1 is
                // that same found field, so it is not null there.
                if (prjAqfaewm != null && prjAqfadxtl != null)
                {
                    if (id == "aqwmcgfsb")
                    {
                        if (item1.Value == "有")
                        {
                            prjAqfadxtl.Value = "无";
                        }
                        else
                        {
                            prjAqfadxtl.Value = "有";
                        }
                        // The partner's id, not the edited id, is passed on, so the catalog reload
                        // covers the field that was just rewritten.
                        ReRloadWordCatalog(prjAqfadxtl.Id, liveUpdate);
                    }
                    if (id == "AqfaewbCgfs")
                    {
                        if (item1.Value == "有")
                        {
                            prjAqfaewm.Value = "无";
                        }
                        else
                        {
                            prjAqfaewm.Value = "有";
                        }
                        ReRloadWordCatalog(prjAqfaewm.Id, liveUpdate);
                    }
                }
            }
            else
            {
                // Same toggling as the live branch, applied to the working copy's
                // AllProjectNumberList.
                var item1 = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.Id == id);
                var prjAqfaewm = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.Id == "aqwmcgfsb");
                var prjAqfadxtl = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.Id == "AqfaewbCgfs");
                if (prjAqfaewm != null && prjAqfadxtl != null)
                {
                    if (id == "aqwmcgfsb")
                    {
                        if (item1.Value == "有")
                        {
                            prjAqfadxtl.Value = "无";
                        }
                        else
                        {
                            prjAqfadxtl.Value = "有";
                        }
                        ReRloadWordCatalog(prjAqfadxtl.Id, liveUpdate);
                    }
                    if (id == "AqfaewbCgfs")
                    {
                        if (item1.Value == "有")
                        {
                            prjAqfaewm.Value = "无";
                        }
                        else
                        {
                            prjAqfaewm.Value = "有";
                        }
                        ReRloadWordCatalog(prjAqfaewm.Id, liveUpdate);
                    }
                }
            }
        }

        public void PbbfChange(string pbbfId, bool liveUpdate = false)
        {
            // The choice is read before the null check below, so a missing ProjectInfoList element
            // only skips the reload, while a missing pbbfId throws.
            var config = CurrentProjectInfo.XElementConfig.Element("ProjectInfoList");
            var ItemElements = config?.Elements("Item");
            // This reads the choice from the open project in live mode and from the working copy
            // otherwise. It throws if pbbfId is not in the list.
            string pbbfValue = (liveUpdate == true ? (IEnumerable<ProjectNumberInfo>)CurrentProjectInfo.ProjectInfoList : ProjectEditInfo.AllProjectNumberList).FirstOrDefault(x => x.Id == pbbfId).Value;
            if (ItemElements != null)
            {
                if (liveUpdate == true)
                {
                    foreach (var item in ItemElements)
                    {
                        // "防护板" selects the config Item with code "pbbf" and "贯通式" the one with
                        // code "tabbf". Any other value matches no Item, so no evaluation list is
                        // rebuilt; in live mode the copy and hand-off below still run. A missing
                        // tableCode attribute is passed as null.
                        if (pbbfValue == "防护板")
                        {
                            if (item.Attribute("code") != null && item.Attribute("code").Value == "pbbf")
                            {
                                // A new empty collection is assigned before loading, so each
                                // matching Item's load starts from an empty list.
                                CurrentProjectInfo.PrimaryEvaluateInfoList = new ThreadSafeObservableCollection<PrimaryEvaluateInfo>();
                                EvaluateInfoManager.LoadPrimaryEvaluateInfo(CurrentProjectInfo, item.Attribute("tableCode") != null ? item.Attribute("tableCode").Value : null);//重新载入主表测评
                            }
                        }
                        else if (pbbfValue == "贯通式")
                        {
                            if (item.Attribute("code") != null && item.Attribute("code").Value == "tabbf")
                            {
                                CurrentProjectInfo.PrimaryEvaluateInfoList = new ThreadSafeObservableCollection<PrimaryEvaluateInfo>();
                                EvaluateInfoManager.LoadPrimaryEvaluateInfo(CurrentProjectInfo, item.Attribute("tableCode") != null ? item.Attribute("tableCode").Value : null);//重新载入主表测评
                            }
                        }
                    }
                    // Serialising and deserialising through JSON gives the working copy its own
                    // object instances for all three lists. As a result, later edits on one side
                    // don't alter the other.
                    if (ProjectEditInfo != null)
                    {
                        ProjectEditInfo.PrimaryEvaluateInfoList.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<PrimaryEvaluateInfo>>(JsonHelper.Serialize(CurrentProjectInfo.PrimaryEvaluateInfoList)));
                        ProjectEditInfo.TechArticlesList.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<TechReviewArticles>>(JsonHelper.Serialize(CurrentProjectInfo.TechArticlesList)));
                        ProjectEditInfo.SwbPrimaryEvaluateInfoList.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<PrimaryEvaluateInfo>>(JsonHelper.Serialize(CurrentProjectInfo.SwbPrimaryEvaluateInfoList)));
                    }
                    // Handing ProjectEditInfo to the project info view model passes on the
                    // refreshed lists. The return stops the non-live loop from also running.
                    var VM = GetVM<ProjectInfoViewModel>(false);
                    VM.ProjectEditInfo = ProjectEditInfo;
                    return;
                }
                // Non-live mode builds the list with GetPrimaryEvaluateInfo from the working
                // copy's field values and resets only ProjectEditInfo.PrimaryEvaluateInfoList;
                // CurrentProjectInfo's lists are not assigned here.
                foreach (var item in ItemElements)
                {
                    if (pbbfValue == "防护板")
                    {
                        if (item.Attribute("code") != null && item.Attribute("code").Value == "pbbf")
                        {
                            ProjectEditInfo.PrimaryEvaluateInfoList.ResetList(EvaluateInfoManager.GetPrimaryEvaluateInfo(CurrentProjectInfo.XElementConfig, item.Attribute("tableCode") != null ? item.Attribute("tableCode").Value : null, ProjectEditInfo.AllProjectNumberList));//重新载入主表测评
                        }
                    }
                    else if (pbbfValue == "贯通式")
                    {
                        if (item.Attribute("code") != null && item.Attribute("code").Value == "tabbf")
                        {
                            ProjectEditInfo.PrimaryEvaluateInfoList.ResetList(EvaluateInfoManager.GetPrimaryEvaluateInfo(CurrentProjectInfo.XElementConfig, item.Attribute("tableCode") != null ? item.Attribute("tableCode").Value : null, ProjectEditInfo.AllProjectNumberList));//重新载入主表测评
                        }
                    }
                }
            }
        }
    }
}
