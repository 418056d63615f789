using FileVerification.WPF.ViewModelBase.Buss;

namespace FileVerification.WPF.Bid.ViewModel.Areas.FjJl.VmBuss
{
    public partial class WordEditVmBuss_FjJl : WordeEditVmBussBase
    {
    }
}
