/*
 * A view model for project text fields used by the Pelterix area. Setzjpbwyh maps a selected line
 * name to a source and a target field in AllProjectNumberList and sets the target to the opposite
 * yes/no value of the source. isQuavovelPelterix reads the value of the quavovel_GCGS_zdfhxb_xg
 * field and reloads the primary evaluation list from the PBBFPath config elements whose Type
 * matches that value. In live mode it rebuilds the list on CurrentProjectInfo, copies it into
 * ProjectEditInfo, and hands that to ProjectInfoViewModel. Otherwise it resets ProjectEditInfo
 * directly and recreates the tabs.
 */
using System;
using System.Linq;
using Caliburn.Micro;

using FileVerification.Common;
using FileVerification.Model;
using FileVerification.Business;
using FileVerification.Business.Interface;
using System.Xml.Linq;
using FileVerification.Business.DataManager;

namespace FileVerification.WPF.ViewModel.Areas.Pelterix
{
    /// <summary>
    /// 项目概述/地址/工程编号
    /// </summary>
    public class ProjectInfoTextViewModel_Pelterix : ProjectInfoTextViewModel
    {
        public ProjectInfoTextViewModel_Pelterix(IMessageBoxService messageBoxService, IWindowManager windowManager)
            : base(messageBoxService, windowManager)
        {
        }

        public void Setzjpbwyh(object obj, bool liveUpdate = false)
        {
            if (obj == null)
                return;

            // A non-string obj becomes null here and matches none of the line names.
            string temp = obj as string;

            string sourcCode = "", targetCode = "";
            // Each of the three known line names selects one source/target pair of WordFieldName
            // codes.
            if (temp == "玉溪-厂区铅浴淬火线")
            {
                sourcCode = "zjpbwyh_01";
                targetCode = "zjpbwyh";
            }
            else if (temp == "玉溪-厂区链板淬火线")
            {
                sourcCode = "zjpbwyh_03";
                targetCode = "zjpbwyh_02";
            }
            else if (temp == "玉溪-齿轮平锻生产线")
            {
                sourcCode = "zjpbwyh_05";
                targetCode = "zjpbwyh_04";
            }
            // Without a number list there is nothing to update, so the method returns.
            var dataSource = ProjectEditInfo.AllProjectNumberList;

            if (dataSource == null)
                return;

            //找出废号对应的替换号，并且替换替换号对应的值
            var fhValue = dataSource.FirstOrDefault(o => o.WordFieldName == sourcCode);
            // The target is changed only when both the source and the target fields exist in the
            // list.
            if (fhValue != null)
            {
                var thValue = dataSource.FirstOrDefault(o => o.WordFieldName == targetCode);
                if (thValue != null)
                {
                    //废号为"非"时替换号为"是"，否则为"非"
                    bool n = fhValue.Value == "非";
                    thValue.Value = n ? "是" : "非";
                }
            }
        }

        /// <summary>
        /// 是否玉溪工程
        /// </summary>
        /// <param name="pbbfId"></param>
        public void isQuavovelPelterix(string pbbfId, bool liveUpdate = false)
        {
            // Without a PBBFNewPaths element, elements stays null and no list is reloaded.
            var parent = CurrentProjectInfo.XElementConfig.Element("PBBFNewPaths");
            var elements = parent?.Elements("PBBFPath");
            // FirstOrDefault is dereferenced at once, so this throws when the quavovel_GCGS_zdfhxb_xg
            // field is absent.
            string QuavovelIsChecked = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => { return x.WordFieldName == "quavovel_GCGS_zdfhxb_xg"; }).Value;
            //选中替换工程编号
            if (elements != null)
            {
                // The two branches differ in which object they rebuild. The live path goes through
                // CurrentProjectInfo and EvaluateInfoManager.LoadPrimaryEvaluateInfo, while the
                // other builds the list with GetPrimaryEvaluateInfo from the current number list.
                if (liveUpdate)
                {
                    foreach (var ele in elements)
                    {
                        // Every matching PBBFPath element triggers a load, so with several matches
                        // the last one processed decides the result. A missing Code attribute
                        // passes null.
                        if (ele.Attribute("Type") != null && ele.Attribute("Type").Value == "替换为是" && QuavovelIsChecked == "是")
                        {
                            // An empty collection is assigned before each load.
                            CurrentProjectInfo.PrimaryEvaluateInfoList = new ThreadSafeObservableCollection<PrimaryEvaluateInfo>();
                            EvaluateInfoManager.LoadPrimaryEvaluateInfo(CurrentProjectInfo, ele.Attribute("Code") != null ? ele.Attribute("Code").Value : null);
                        }

                        if (ele.Attribute("Type") != null && ele.Attribute("Type").Value == "替换为非" && QuavovelIsChecked == "非")
                        {
                            CurrentProjectInfo.PrimaryEvaluateInfoList = new ThreadSafeObservableCollection<PrimaryEvaluateInfo>();
                            EvaluateInfoManager.LoadPrimaryEvaluateInfo(CurrentProjectInfo, ele.Attribute("Code") != null ? ele.Attribute("Code").Value : null);
                        }
                    }

                    // This copy runs even when no element matched, so ProjectEditInfo then
                    // receives CurrentProjectInfo's existing list through a JSON round trip.
                    if (ProjectEditInfo != null)
                    {
                        //更新editinfo.primaryEvaluateList
                        ProjectEditInfo.PrimaryEvaluateInfoList.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<PrimaryEvaluateInfo>>(JsonHelper.Serialize(CurrentProjectInfo.PrimaryEvaluateInfoList)));
                    }

                    // ProjectEditInfo is pushed to ProjectInfoViewModel only after the list copy
                    // above.
                    GetVM<ProjectInfoViewModel>(false).ProjectEditInfo = ProjectEditInfo;
                }//非实时更新
                else
                {
                    // The non-live path never touches CurrentProjectInfo.PrimaryEvaluateInfoList.
                    foreach (var ele in elements)
                    {
                        if (ele.Attribute("Type") != null && ele.Attribute("Type").Value == "替换为是" && QuavovelIsChecked == "是")
                        {
                            ProjectEditInfo.PrimaryEvaluateInfoList.ResetList(EvaluateInfoManager.GetPrimaryEvaluateInfo(CurrentProjectInfo.XElementConfig, ele.Attribute("Code") != null ? ele.Attribute("Code").Value : null, ProjectEditInfo.AllProjectNumberList));
                        }

                        if (ele.Attribute("Type") != null && ele.Attribute("Type").Value == "替换为非" && QuavovelIsChecked == "非")
                        {
                            ProjectEditInfo.PrimaryEvaluateInfoList.ResetList(EvaluateInfoManager.GetPrimaryEvaluateInfo(CurrentProjectInfo.XElementConfig, ele.Attribute("Code") != null ? ele.Attribute("Code").Value : null, ProjectEditInfo.AllProjectNumberList));
                        }
                    }

                    //重新生成自己的tab
                    GetVM<ProjectInfoViewModel>(false).CreateTabItem(true);
                }
            }
        }
    }


}
