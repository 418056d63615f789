#region

using System.Runtime.CompilerServices;
using System.Windows;
using Caliburn.Micro;
using FileVerification.Business;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.EnvironmentUtil;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;

#endregion

namespace FileVerification.WPF.ViewModel.Areas.RalvaDex.VmBuss
{
    public partial class WordEditVmBuss_RalvaDex : WordeEditVmBussBase
    {
        /// <summary>
        /// Area-specific business class for RalvaDex; all editing behaviour comes from
        /// WordeEditVmBussBase, and this constructor only passes the window manager and message-box
        /// service through to it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public WordEditVmBuss_RalvaDex(IWindowManager windowManager,
            IMessageBoxService messageBoxService) : base(windowManager, messageBoxService)
        {
        }


    }
}
