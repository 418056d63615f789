using Caliburn.Micro;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using System.Windows;
using FileVerification.WPF.ViewModelBase.Buss;
using Microsoft.Win32;
using Newtonsoft.Json;
using FileVerification.WPF.ViewModelBase.VmInternalMsg;
using FileVerification.Common;
using FileVerification.Common.Business;
using static FileVerification.Common.Entities.Constants;
using FileVerification.Common.Model;
using static FileVerification.Common.Business.WordCustomPropertyHelper;
using Microsoft.Office.Core;
namespace FileVerification.WPF.ViewModel.Areas.QuavoVel.VmBuss
{
    public partial class WordEditVmBuss_QuavoVel: WordeEditVmBussBase
    {

    }
}
