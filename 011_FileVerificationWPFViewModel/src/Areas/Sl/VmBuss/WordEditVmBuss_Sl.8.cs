using Caliburn.Micro;
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.Common.FileVerification.Utilities;
using FileVerification.Cryptogram;
using FileVerification.Model;
using FileVerification.Model.Common;
using FileVerification.Utils;
using FileVerification.Utils.Net;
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
