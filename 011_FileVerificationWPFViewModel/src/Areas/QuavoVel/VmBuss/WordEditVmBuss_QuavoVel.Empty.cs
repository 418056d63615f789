using Caliburn.Micro;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using System.Windows;
using FileVerification.WPF.ViewModelBase.Buss;
using Microsoft.Win32;
using Newtonsoft.Json;
using FileVerification.Common;
using static FileVerification.Common.Entities.Constants;
namespace FileVerification.WPF.ViewModel.Areas.QuavoVel.VmBuss
{
    public partial class WordEditVmBuss_QuavoVel: WordeEditVmBussBase
    {

    }
}
