using System;
using FileVerification.Business.DataManager;
using FileVerification.WPF.ViewModelBase;

namespace FileVerification.WPF.Bid.ViewModel.Areas.Pelterix
{
    /// <summary>
    /// Hands the word edit screen's business object and the open bid file to a refresh, after an inline
    /// editor changed a value.
    /// </summary>
    public static class PubHelper
    {
        /// <summary>Does nothing when the screen's business object or the open file is not of the given types.</summary>
        public static void RefreshNavigationTreeNode<TFile, TBuss>(Action<TBuss, TFile> refresh)
            where TFile : class
            where TBuss : class
        {
            var buss = ViewModelExtensions.GetVM<WordEditViewModel>(false)?.WordEditBuss as TBuss;
            var file = ProjectFileManager.CurrentBidderFileInfo as TFile;
            if (buss != null && file != null)
            {
                refresh(buss, file);
            }
        }
    }
}
