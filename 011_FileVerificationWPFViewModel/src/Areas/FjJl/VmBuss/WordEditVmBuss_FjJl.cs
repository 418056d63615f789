/*
 * Declares a partial subclass of WordeEditVmBussBase whose only member here is a constructor.
 */
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;
using System.Windows;

namespace FileVerification.WPF.ViewModel.Areas.FjJl.VmBuss
{
    public partial class WordEditVmBuss_FjJl : WordeEditVmBussBase
    {
        /// <summary>
        /// Hands both services unchanged to the base constructor, without storing or checking them
        /// in this class.
        /// </summary>
        public WordEditVmBuss_FjJl(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(windowManager, messageBoxService)
        {
        }

    }
}
