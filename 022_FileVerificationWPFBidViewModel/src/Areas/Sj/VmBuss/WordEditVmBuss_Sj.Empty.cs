using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.EnvironmentUtil;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;

namespace FileVerification.WPF.Bid.ViewModel.Areas.Sj.VmBuss
{
    public partial class WordEditVmBuss_Sj : WordeEditVmBussBase
    {
    }
}
