/*
 * Lets the user pick one custom option, or choose all of them, in a dialog. Init turns a list of
 * option records into combo box entries, preceded by an empty entry. It then selects that empty
 * entry and clears IsSelectAll. OptionTypeComboxContent holds the chosen text and IsSelectAll the
 * all-selected state until Confirm closes the dialog with a true result.
 */
namespace FileVerification.CustomTemplate.ViewModel
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using Business.Interface;
    using Caliburn.Micro;
    using Common;
    using FileVerification.Common;
    using FileVerification.WPF.ViewModelBase;

    public class OptionSelectViewModel : BaseViewModel
    {
        /// <summary>
        /// 选项列表
        /// </summary>
        private ThreadSafeObservableCollection<string> _optionTypeList;

        /// <summary>
        /// 选项combox的值
        /// </summary>
        private string _optionTypeComboxContent;

        /// <summary>
        /// 是否全部选中
        /// </summary>
        private bool _isSelectAll;

        public OptionSelectViewModel(IWindowManager windowManager, IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        {
            // Starts with an empty collection so bindings have a list before Init runs.
            this._optionTypeList = new ThreadSafeObservableCollection<string>();
        }

        public ThreadSafeObservableCollection<string> OptionTypeList
        {
            get
            {
                return this._optionTypeList;
            }

            set
            {
                if (object.Equals(this._optionTypeList, value))
                {
                    return;
                }

                this._optionTypeList = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(this.OptionTypeList)));
            }
        }

        public string OptionTypeComboxContent
        {
            get
            {
                return this._optionTypeComboxContent;
            }

            set
            {
                if (string.Equals(this._optionTypeComboxContent, value))
                {
                    return;
                }

                this._optionTypeComboxContent = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(this.OptionTypeComboxContent)));
            }
        }

        public bool IsSelectAll
        {
            get
            {
                return this._isSelectAll;
            }

            set
            {
                if (this._isSelectAll == value)
                {
                    return;
                }

                this._isSelectAll = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(this.IsSelectAll)));
            }
        }

        /// <summary>
        /// 初始化绑定内容
        /// </summary>
        /// <param name="optionList">自定义选项的字典列表</param>
        public void Init(IList<FileVerification.Model.OptionInfo> optionList)
        {
            // An empty string leads the list, followed by each option's Value in the given order.
            // For example, options valued A and B give the entries "", A, B. optionList must not
            // be null, since Select throws on a null source.
            var info = new List<string> { string.Empty };
            info.AddRange(optionList.Select(x => x.Value));
            this.OptionTypeList.ResetList(info);
            // This selects the leading empty entry. Because the field starts as null, the first
            // Init still raises a change notification.
            this.OptionTypeComboxContent = this.OptionTypeList.FirstOrDefault();
            this.IsSelectAll = false;
        }

        /// <summary>
        /// 确认选项
        /// </summary>
        public void Confirm()
        {
            // Closes with a true dialog result without awaiting the returned task.
            this.TryCloseAsync(true);
        }
    }
}
