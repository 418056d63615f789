using FileVerification.Model;

namespace FileVerification.WPF.Bid.ViewModel.Areas.Pelterix.VmBuss
{
    public partial class WordEditVmBuss_Pelterix
    {
        /// <summary>
        /// Rebuilds the Word field texts of the bid file after an inline editor changed a value.
        /// </summary>
        public void RefreshWord1006(BidderFileInfo prjFileInfo)
        {
            PrepareWordFieldText(prjFileInfo);
        }
    }
}
