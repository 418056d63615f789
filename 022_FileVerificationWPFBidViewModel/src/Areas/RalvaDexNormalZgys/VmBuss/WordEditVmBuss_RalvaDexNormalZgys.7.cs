using FileVerification.Common;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.Model;
using FileVerification.Common.EntityExtention;
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.WPF.Common.View;
using FileVerification.Common.Entity;
using FileVerification.Business;
using FileVerification.Common.Cfg;
using FileVerification.WPF.Bid.ViewModel.Areas.RalvaDexNormalZgys.VmBuss;
namespace FileVerification.WPF.Bid.ViewModel.Areas.RalvaDexNormalZgys.VmBuss
{
    public partial class WordEditVmBuss_RalvaDexNormalZgys : WordeEditVmBussBase
    {

    }
}
