using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.WPF.ViewModelBase;

namespace FileVerification.WPF.Bid.ViewModel
{
    /// <summary>
    /// 文本编辑: a dialog that asks for a block of text (table rows pasted as text, etc.); callers
    /// call Init, show it with ShowDialog and read TextContent when it returns true.
    /// </summary>
    public class TextEditViewModel : BaseViewModel
    {
        private string _title;
        private string _textContent;
        private string _tooTip;

        public TextEditViewModel(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(windowManager, messageBoxService)
        {
        }

        public string Title
        {
            get { return _title; }
            set { _title = value; NotifyOfPropertyChange(nameof(Title)); }
        }

        public string TextContent
        {
            get { return _textContent; }
            set { _textContent = value; NotifyOfPropertyChange(nameof(TextContent)); }
        }

        public string TooTip
        {
            get { return _tooTip; }
            set { _tooTip = value; NotifyOfPropertyChange(nameof(TooTip)); }
        }

        public void Init(string titleName, string tootip)
        {
            Title = titleName;
            TooTip = tootip;
        }

        /// <summary>
        /// Empty (or whitespace-only) content is refused with a warning; the dialog stays open.
        /// </summary>
        public void Confirm()
        {
            if (string.IsNullOrWhiteSpace(TextContent))
            {
                MessageBoxService.Warning("内容不能为空！");
                return;
            }
            TryCloseAsync(true);
        }

        public void Cancel()
        {
            TryCloseAsync(false);
        }
    }
}
