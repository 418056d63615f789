using Caliburn.Micro;
using FileVerification.Business;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.EnvironmentUtil;
using FileVerification.IDataService;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;
using Newtonsoft.Json;

namespace FileVerification.WPF.ViewModel.Areas.RalvaDexNormal.VmBuss
{
    public partial class WordEditVmBuss_RalvaDexNormal : WordeEditVmBussBase
    {

    }
}
