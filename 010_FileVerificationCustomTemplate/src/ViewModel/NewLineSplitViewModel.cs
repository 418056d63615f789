/*
 * Holds a single flag, bound to the dialog, that says whether to split at newlines. Init clears
 * it, and Confirm closes the dialog with a true result.
 */
namespace FileVerification.CustomTemplate.ViewModel
{
    using System.ComponentModel;
    using Business.Interface;
    using Caliburn.Micro;
    using Common;
    using FileVerification.WPF.ViewModelBase;

    public class NewLineSplitViewModel : BaseViewModel
    {
        /// <summary>
        /// 是否按换行符分段
        /// </summary>
        private bool _isSplitWithNewLine;

        public NewLineSplitViewModel(IWindowManager windowManager, IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        {
        }

        public bool IsSplitWithNewLine
        {
            get
            {
                return this._isSplitWithNewLine;
            }

            set
            {
                if (this._isSplitWithNewLine == value)
                {
                    return;
                }

                this._isSplitWithNewLine = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(this.IsSplitWithNewLine)));
            }
        }

        public void Init()
        {
            // Resets the flag to false each time the dialog is prepared; otherwise the value from
            // an earlier showing is kept.
            this.IsSplitWithNewLine = false;
        }

        /// <summary>
        /// 确认切分方式
        /// </summary>
        public void Confirm()
        {
            // Closes with a true dialog result without awaiting the returned task.
            this.TryCloseAsync(true);
        }
    }
}
