/*
 * An area-specific detail evaluation view model that adds nothing to its base. It only passes both
 * services on, message box service first.
 */
using Caliburn.Micro;
using FileVerification.Business.Interface;

namespace FileVerification.WPF.ViewModel.Areas.Pelleno
{
    public class DetailEvaluateViewModel_Pelleno:DetailEvaluateViewModel
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="windowManager"></param>
        /// <param name="messageBoxService"></param>
        public DetailEvaluateViewModel_Pelleno(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(messageBoxService, windowManager) { }
    }
}
