/*
 * Defines a constructor for this KcSj word-edit business class that only hands the window manager
 * and message box service to WordeEditVmBussBase.
 */
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.WPF.ViewModelBase.Buss;
using System.Runtime.CompilerServices;

namespace FileVerification.WPF.ViewModel.Areas.KcSj.VmBuss
{
    public partial class WordEditVmBuss_KcSj : WordeEditVmBussBase
    {
        /// <summary>
        /// The JIT never inlines this constructor, so it keeps its own stack frame.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public WordEditVmBuss_KcSj(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(windowManager, messageBoxService)
        {
        }
    }
}
