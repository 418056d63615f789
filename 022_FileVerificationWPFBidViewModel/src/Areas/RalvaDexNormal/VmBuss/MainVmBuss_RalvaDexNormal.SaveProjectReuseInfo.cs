/*
 * Saves a project's edited reuse settings: the edited project numbers are written into the bidder
 * file info first, the Word template list is refreshed only when some catalog ids are marked for
 * reload, and the project table is saved last in every case.
 */
using FileVerification.Business.DataManager;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using System.Runtime.CompilerServices;

namespace FileVerification.WPF.Bid.ViewModel.Areas.RalvaDexNormal.VmBuss
{
    public partial class MainVmBuss_RalvaDexNormal : MainVmBussBase
    {
        #region 工程参数编辑

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SaveProjectReuseInfo(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo)
        {
            prjFileInfo.SaveEditProjectNumberInfo(projectEditInfo.AllProjectNumberList);
            if (projectEditInfo.NeedReloadWordCatalogIds.Count > 0)
            {
                // The file's template list is reloaded before the shared Word edit view model
                // loads the marked catalog ids.
                ProjectFileManager.Instance.ReloadWordTemplateList(prjFileInfo);
                WordEditViewModel wordEditViewModel = ViewModelExtensions.GetVM<WordEditViewModel>();
                wordEditViewModel.LoadWordTemplateList(projectEditInfo.NeedReloadWordCatalogIds);
            }
            // This runs whether or not any templates were reloaded.
            SaveProjectTable(prjFileInfo, projectEditInfo);
        }


        #endregion
    }
}
