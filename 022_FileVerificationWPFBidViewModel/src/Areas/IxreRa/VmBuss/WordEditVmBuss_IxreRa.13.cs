using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.Business;
using FileVerification.Model;
using FileVerification.Common;

namespace FileVerification.WPF.Bid.ViewModel.Areas.IxreRa.VmBuss
{
    public partial class WordEditVmBuss_IxreRa : WordeEditVmBussBase
    {


    }
}
