using Caliburn.Micro;

using FileVerification.Business.Interface;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.EBider;
using FileVerification.WPF.ViewModelBase.Buss;

using FileVerification.Model.CLM;
using System.Windows;
using FileVerification.Common;
using FileVerification.WPF.ViewModelBase.CLM;
using FileVerification.Bider.ClientDocUtil.Iwork;

using FileVerification.EnvironmentUtil;

using Newtonsoft.Json;
using FileVerification.WPF.Bid.ViewModel.Util.BidActive;
using Selrivik.EbidFile.VmService.VmSynWord;
using Selrivik.EbidFile.VmService.VmSynWord.Impl;
using Selrivik.EbidFile.VmService.JjvbA2016VmService;
using Selrivik.EbidFile.VmService.JjvbA2016VmService.Impl;
using FileVerification.WPF.ViewModelBase.DocCommon;
using Selrivik.EbidFile.VmService.VmHelper;
using Selrivik.EbidFile.VmService.VmHelper.Impl;
using Selrivik.EbidFile.VmService.VmBmPcr;
using Selrivik.EbidFile.VmService.VmBmPcr.Impl;
using Selrivik.EbidFile.VmService.ApiService;
using FileVerification.WPF.Bid.ViewModel.Base;
using FileVerification.Bider.Util.Buss;
using FileVerification.BidProcessBuss.DataService;
using System.Windows.Threading;
using FileVerification.WPF.ViewModelBase;
using FileVerification.BidProcessBuss;

namespace FileVerification.WPF.Bid.ViewModel.Areas.IxreRa.VmBuss
{
    public partial class WordEditVmBuss_IxreRa : WordeEditVmBussBase
    {
        /// <summary>
        /// Adds no behaviour of its own: every editing operation comes from WordeEditVmBussBase.
        /// The window manager and message-box service are handed straight to the base constructor,
        /// which must receive both. Because the class is partial, members declared in other parts
        /// of this class also belong to this handler.
        /// </summary>
        public WordEditVmBuss_IxreRa(IWindowManager windowManager, IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        {

        }
    }
}
