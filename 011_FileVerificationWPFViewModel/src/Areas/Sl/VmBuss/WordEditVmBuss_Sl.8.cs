using Caliburn.Micro;
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;
using FileVerification.WPF.ViewModelBase.Interface;
using System.Collections.Concurrent;
using System.Windows;

namespace FileVerification.WPF.ViewModel.Areas.Sl.VmBuss
{
    public partial class WordEditVmBuss_Sl : WordeEditVmBussBase
    {
    }
}
