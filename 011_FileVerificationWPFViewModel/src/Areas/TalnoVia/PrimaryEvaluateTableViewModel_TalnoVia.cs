/*
 * Declares a variant of PrimaryEvaluateTableViewModel that adds no behavior of its own. Its
 * constructor only forwards the message box and window manager services to the base class.
 */
using System.Security.Cryptography;
using FileVerification.Business.Interface;
using FileVerification.Common.Messenger;
using Caliburn.Micro;
using FileVerification.Common;
using FileVerification.Model;

namespace FileVerification.WPF.ViewModel.Areas.TalnoVia
{
    public class PrimaryEvaluateTableViewModel_TalnoVia : PrimaryEvaluateTableViewModel
    {
        public PrimaryEvaluateTableViewModel_TalnoVia(IMessageBoxService messageBoxService, IWindowManager windowMange) : base(messageBoxService, windowMange)
        {
            
        }


    }
}
