using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Common;
using FileVerification.WPF.ViewModelBase.Interface;

namespace FileVerification.WPF.Bid.ViewModel.Areas.PelterixZgys.VmBuss
{
    /// <summary>
    /// Bookmarks of the tables and keys of the columns the person table (GetBidderSqrSituation) reads.
    /// </summary>
    public partial class WordEditVmBuss_PelterixZgys
    {
        // Table bookmarks.
        private const string bid_ProjectConstructor = "bid_ProjectConstructor";
        private const string bid_PlanProjectType = "bid_PlanProjectType";
        private const string bid_ProjectLevel = "bid_ProjectLevel";
        private const string bid_PlanProjectCategory = "bid_PlanProjectCategory";
        private const string bid_PersonPosition = "bid_PersonPosition";

        // Column keys matched between a person row and the reference tables.
        private const string bid_ProjectConstructor2 = "bid_ProjectConstructor2";
        private const string bid_PlanProjectType5 = "bid_PlanProjectType5";
        private const string bid_Company5 = "bid_Company5";
        private const string bid_PlanProjectType7 = "bid_PlanProjectType7";
        private const string bid_ProjectLevelName2 = "bid_ProjectLevelName2";
        private const string bid_PlanProjectType9 = "bid_PlanProjectType9";
        private const string bid_Company7 = "bid_Company7";
        private const string bid_PlanProjectType11 = "bid_PlanProjectType11";
        private const string bid_ProjectPosition2 = "bid_ProjectPosition2";

        // Columns shown in the detail rows.
        private const string City = "City";
        private const string Company = "Company";
        private const string Branch = "Branch";
        private const string ProjectNumber = "ProjectNumber";
        private const string Name = "Name";
        private const string Sex = "Sex";
        private const string Education = "Education";

        /// <summary>
        /// Rebuilds the Word field texts and redraws the whole document after an editor changed a value
        /// that other fields show too.
        /// </summary>
        private void RefreshAllWord(BidderFileInfo prjFileInfo, IWordEditViewModelService wordEditView)
        {
            PrepareWordFieldText(prjFileInfo);
            wordEditView.UpdateAllWord(prjFileInfo.ValidateList, StaticObj.WordTextFieldValueCache, StaticObj.WordCheckBoxValueCache,
                StaticObj.WordTextFieldEmptyValueCache, null, StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict);
        }
    }
}
