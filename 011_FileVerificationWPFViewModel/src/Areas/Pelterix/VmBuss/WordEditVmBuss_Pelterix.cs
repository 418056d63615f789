using Caliburn.Micro;
using FileVerification.WPF.ViewModelBase.Buss;
using System.Runtime.CompilerServices;

using FileVerification.Business.Interface;

namespace FileVerification.WPF.ViewModel.Areas.Pelterix.VmBuss {
    /// <summary>
    /// ViewModelInf 
    /// </summary>
    public partial class WordEditVmBuss_Pelterix : WordeEditVmBussBase {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="windowManager"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public WordEditVmBuss_Pelterix(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(windowManager, messageBoxService) { }
    }
}
