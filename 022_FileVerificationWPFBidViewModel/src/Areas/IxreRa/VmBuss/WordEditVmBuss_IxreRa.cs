/*
 * Declares a partial view-model business class that inherits all behaviour from
 * WordeEditVmBussBase and adds only a constructor passing its two services on.
 */
using Caliburn.Micro;

using FileVerification.Business.Interface;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;

using System.Windows;
using FileVerification.Common;

using FileVerification.EnvironmentUtil;

using Newtonsoft.Json;
using System.Windows.Threading;
using FileVerification.WPF.ViewModelBase;

namespace FileVerification.WPF.Bid.ViewModel.Areas.IxreRa.VmBuss
{
    public partial class WordEditVmBuss_IxreRa : WordeEditVmBussBase
    {
        /// <summary>
        /// Forwards both injected services unchanged to the base constructor and does no other
        /// setup.
        /// </summary>
        public WordEditVmBuss_IxreRa(IWindowManager windowManager, IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        {

        }
    }
}
