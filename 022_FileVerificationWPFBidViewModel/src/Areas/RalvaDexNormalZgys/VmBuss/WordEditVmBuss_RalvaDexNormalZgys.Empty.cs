using FileVerification.Common;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.Model;
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Business;
using FileVerification.WPF.Bid.ViewModel.Areas.RalvaDexNormalZgys.VmBuss;
namespace FileVerification.WPF.Bid.ViewModel.Areas.RalvaDexNormalZgys.VmBuss
{
    public partial class WordEditVmBuss_RalvaDexNormalZgys : WordeEditVmBussBase
    {

    }
}
