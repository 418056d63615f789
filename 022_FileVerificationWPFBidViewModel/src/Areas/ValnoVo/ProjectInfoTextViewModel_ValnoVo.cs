/*
 * Loads the project-info text tab and responds to a change of the unit level field. Init loads
 * data straight away when no tab parameter is given. Otherwise it takes the tab name and Id from
 * the parameter and loads only if the page is to be shown. ZcjzsLevelChanged reads the level and
 * the primaryBusinessCategory entry, then sets a supplier type on both that entry and its
 * ValidateInfo.
 */
using FileVerification.Business.Interface;
using FileVerification.EnvironmentUtil;
using FileVerification.Model;
using FileVerification.WPF.Bid.ViewModel;
using System.Linq;
using System;
using FileVerification.WPF.ViewModelBase.Buss;
using System.ComponentModel;
using Caliburn.Micro;

namespace FileVerification.WPF.Bid.ViewModel.Areas.ValnoVo
{
    public class ProjectInfoTextViewModel_ValnoVo : ProjectInfoTextViewModel
    {
        public ProjectInfoTextViewModel_ValnoVo(
            IMessageBoxService messageBoxService,
            IWindowManager windowManager) :
            base(messageBoxService, windowManager)
        {
        }

        public void Init(ProjectEditInfo projectEditInfo, ProjectInfoTabParam param
            , bool isShowSelect)
        {
            if (param == null)
            {
                LoadData(projectEditInfo, isShowSelect);
                return;
            }

            DisplayName = param.TabName;
            TabId = param.TabId;
            // TabId and Pid both take the tab's Id.
            Pid = param.TabId;
            if (param.IsShowPage)
                LoadData(projectEditInfo, isShowSelect);
        }


        public void ZcjzsLevelChanged(string id, bool liveUpdate = false)
        {
            // liveUpdate selects the source: true works on CurrentProjectInfo's lists, false on
            // ProjectEditInfo's lists and then rebuilds the project info tabs.
            if (liveUpdate)
            {
                var djCode = "petitiveUnitLevel";
                string zyCode = "primaryBusinessCategory";
                ProjectNumberInfo petitiveUnit = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == djCode);
                ProjectNumberInfo zyInfo = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == zyCode);
                // The ValidateInfo is found through the category entry's Id, so both get the same
                // Type. Only the two level values tested below change it; any other level leaves
                // the Type as it was.
                var validateInfo = CurrentProjectInfo.ValidateList.FirstOrDefault(x => x.Id == zyInfo.Id);
                //supper
                if (petitiveUnit.Value == "1 特级")        //supper
                {
                    zyInfo.Type = "王牌供应商";
                    validateInfo.Type = "王牌供应商";
                }
                //reject
                if (petitiveUnit.Value == "8 禁入库")      //reject
                {
                    zyInfo.Type = "禁入供应商";
                    validateInfo.Type = "禁入供应商";
                }
            }


            else
            {
                var djCode = "petitiveUnitLevel";
                string zyCode = "primaryBusinessCategory";
                ProjectNumberInfo petitiveUnit = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == djCode);
                ProjectNumberInfo zyInfo = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == zyCode);
                var validateInfo = ProjectEditInfo.ValidateList.FirstOrDefault(x => x.Id == zyInfo.Id);

                //supper
                if (petitiveUnit.Value == "1 特级")
                {
                    zyInfo.Type = "王牌供应商";
                    validateInfo.Type = "王牌供应商";
                }
                //reject
                if (petitiveUnit.Value == "8 禁入库")
                {
                    zyInfo.Type = "禁入供应商";
                    validateInfo.Type = "禁入供应商";
                }


                // Tab items are rebuilt only on this path, after the Type has been updated.
                GetVM<ProjectInfoViewModel>(false).CreateTabItem();
            }
        }
    }
}
