using System.Security.Cryptography;
using FileVerification.Business.Interface;
using FileVerification.Common.Messenger;
using FileVerification.WPF.ViewModel.ViewModelBase;
using Caliburn.Micro;
using FileVerification.Common;
using FileVerification.Common.Extentions;
using DocumentFormat.OpenXml;
using FileVerification.Model;
using FileVerification.Common.Define;

namespace FileVerification.WPF.ViewModel.Areas.TalnoVia
{
    /// <summary>
    /// Variant of the primary evaluation table for this region. It adds no behaviour beyond the
    /// base view model.
    /// </summary>
    public class PrimaryEvaluateTableViewModel_TalnoVia : PrimaryEvaluateTableViewModel
    {
        public PrimaryEvaluateTableViewModel_TalnoVia(IMessageBoxService messageBoxService, IWindowManager windowMange) : base(messageBoxService, windowMange)
        {
            
        }


    }
}
