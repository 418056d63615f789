/*
 * Keeps the validation info for one Word editable field shown as a combo box, and passes each edit
 * of a field on to the rest of the program. Each edit goes first into the shared
 * StaticObj.WordTextFieldValueCache, where a new code is added and an existing code has its entry
 * overwritten with the new contents. The same edit then goes to the service given to Init,
 * together with the base view model's CurrentProjectInfo. Init must run before any update, because
 * the service is stored only there.
 */
using FileVerification.Business.Interface;
using FileVerification.Model;
using FileVerification.WPF.Bid.ViewModel.Word;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Common;
using FileVerification.WPF.ViewModelBase.Interface;

namespace FileVerification.WPF.Bid.ViewModel.Word
{
    /// <summary>
    ///     Word可编辑域 ComboxViewModel
    /// </summary>
    public class WordEditComboxViewModel : BaseViewModel
    {
        private ValidateInfo _professionValidateInfo;

        /// <summary>
        /// Null until Init runs, and UpdateWordFieldText calls through it with no null check.
        /// </summary>
        private IWordEditViewModelService _wordEditView;

        /// <summary>
        /// ctor.
        /// </summary>
        public WordEditComboxViewModel(Caliburn.Micro.IWindowManager windowManager, IMessageBoxService messageBoxService) : base(windowManager, messageBoxService)
        {
        }


        ///<summary>
        /// 文件属性列表
        ///</summary>
        public ValidateInfo ProfessionValidateInfo
        {
            set
            {
                // Assigning the value already held raises no change notification.
                if (Equals(_professionValidateInfo, value))
                    return;
                _professionValidateInfo = value;
                OnPropertyChanged(CmNotify.ProfessionValidateInfo);
            }
            get { return _professionValidateInfo; }
        }

        /// <summary>
        ///     初始化
        /// </summary>
        public void Init(ValidateInfo professionValidateInfo, IWordEditViewModelService wordEditView)
        {
            ProfessionValidateInfo = professionValidateInfo;
            _wordEditView = wordEditView;
        }


        /// <summary>
        ///     更新可编辑域值
        /// </summary>
        /// <param name="fieldCode">
        ///     可编辑域关联属性编码
        /// </param>
        /// <param name="fieldContents"> 可编辑域内容</param>
        public void UpdateWordFieldText(string fieldCode, string fieldContents)
        {
            //update cache.
            StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldCode, fieldContents, (x, y) => y = fieldContents);

            // This runs after the cache write, so the service sees the cache already holding the
            // new contents for fieldCode.
            _wordEditView.UpdateWordFieldText(CurrentProjectInfo, fieldCode, fieldContents);
        }
    }
}
