using System.Linq;
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;

namespace FileVerification.WPF.Bid.ViewModel
{
    /// <summary>
    /// 文本编辑: a dialog opened from a TEXT field of the Word document; Confirm writes the text
    /// into the project info entry of the field's validate rule.
    /// </summary>
    public class WordTextEditViewModel : BaseViewModel
    {
        private ValidateInfo _validateInfo;
        private string _textContent;
        private string _title;
        private string _tooTip;
        private int _textMaxLength;

        public WordTextEditViewModel(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(windowManager, messageBoxService)
        {
        }

        public string TextContent
        {
            get { return _textContent; }
            set { _textContent = value; NotifyOfPropertyChange(nameof(TextContent)); }
        }

        public string Title
        {
            get { return _title; }
            set { _title = value; NotifyOfPropertyChange(nameof(Title)); }
        }

        public string TooTip
        {
            get { return _tooTip; }
            set { _tooTip = value; NotifyOfPropertyChange(nameof(TooTip)); }
        }

        /// <summary>
        /// The rule's MaxLength; 0 means no limit.
        /// </summary>
        public int TextMaxLength
        {
            get { return _textMaxLength; }
            set { _textMaxLength = value; NotifyOfPropertyChange(nameof(TextMaxLength)); }
        }

        /// <summary>
        /// Must run before Confirm. Confirm looks up the rule's Id from the info stored here, and
        /// with no info set that lookup throws as soon as the list holds an entry.
        /// </summary>
        public void Init(ValidateInfo validateInfo, string toolTip, string fieldCode, string fieldCodeRange, string content)
        {
            _validateInfo = validateInfo;
            Title = validateInfo.Name;
            TooTip = toolTip;
            TextMaxLength = validateInfo.MaxLength.ToInt();
            TextContent = content;
        }

        public void Confirm()
        {
            // An entry is matched by the rule's Id. When none matches, the text is dropped, yet
            // the dialog still closes with true.
            var info = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(a => a.Id == _validateInfo.Id);
            if (info != null)
            {
                info.Value = TextContent;
            }
            TryCloseAsync(true);
        }

        public void Cancel()
        {
            // Closing with false leaves the project info entry as it was.
            TryCloseAsync(false);
        }
    }
}
