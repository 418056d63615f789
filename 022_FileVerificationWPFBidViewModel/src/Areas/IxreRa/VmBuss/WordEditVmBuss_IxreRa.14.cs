using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;

namespace FileVerification.WPF.Bid.ViewModel.Areas.IxreRa.VmBuss
{
    public partial class WordEditVmBuss_IxreRa : WordeEditVmBussBase
    {
    }
}
