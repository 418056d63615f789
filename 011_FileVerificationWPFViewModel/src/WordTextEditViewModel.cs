/*
 * Shows a dialog for editing one text field's value, with a title that counts down the remaining
 * length and an optional list of earlier values. Init loads the name, limit, default and history
 * from a ValidateInfo and computes the first title. TextChanged rebuilds the title from
 * TextContent. Confirm writes the text into the matching ProjectInfoList item and, when history is
 * enabled, stores it. Init must run before TextChanged or Confirm, since both use the name and
 * ValidateInfo it stores.
 */
using Caliburn.Micro;
using FileVerification.Business;
using FileVerification.Business.DataManager;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using System;
using System.Linq;

namespace FileVerification.WPF.ViewModel
{
    /// <summary>
    /// 录入文本来编辑对话框
    /// </summary>
    public class WordTextEditViewModel : BaseViewModel
    {
        /// <summary>
        /// 字段Code
        /// </summary>
        public string _fieldCode;

        private string _fieldCodeRange;

        private string _name;

        private string _defaultValue;

        private ValidateInfo _validateInfo;

        private string _textContent;
        /// <summary>
        /// 默认值
        /// </summary>
        public string DefaultValue
        {
            get { return _defaultValue; }
            set
            {
                if (string.Equals(_defaultValue, value))
                    return;
                _defaultValue = value;
                OnPropertyChanged(nameof(DefaultValue));
            }
        }

        private string _title;

        /// <summary>
        /// A limit of 0 makes TextChanged always show the bare name, because the remaining count
        /// clamps to 0.
        /// </summary>
        private int _textMaxLength;

        private bool _isShowHistory;

        private ThreadSafeObservableCollection<FieldHistoryInfo> _historyList;

        private string _tooTip;

        /// <summary>
        /// 初始化 <see cref="T:WordTextEditViewModel"/> 类的新实例。
        /// </summary>
        public WordTextEditViewModel(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(
            windowManager, messageBoxService)
        {
            _historyList = new ThreadSafeObservableCollection<FieldHistoryInfo>();
        }

        public void Init(ValidateInfo validateInfo, string toolTip, string fieldCode, string fieldCodeRange,
            string content)
        {
            _validateInfo = validateInfo;
            _name = validateInfo.Name;
            TooTip = toolTip;
            _fieldCode = fieldCode;
            _fieldCodeRange = fieldCodeRange;
            TextContent = content;
            TextMaxLength = validateInfo.MaxLength.ToInt();
            DefaultValue = validateInfo.DefaultValue;
            // Mortgage templates with a limit of 5000 or more get TextMaxLength 0, so the title
            // shows no remaining count.
            if (TextMaxLength >= 5000 && CurrentProjectInfo.TemplateFileType == TemplateFileType.MortgageTemplet)
            {
                TextMaxLength = 0;
            }
            //是否显示历史记录
            IsShowHistory = validateInfo.IsSaveHistory && validateInfo.IsEnabled != BindValidateEnum.NotUse;
            //显示历史记录
            if (IsShowHistory)
            {
                // The stored entries for the field's HistoryKey replace the list's contents.
                var historyData = DataHistoryManager.GetHistoryData(validateInfo.HistoryKey);
                HistoryList.ResetList(historyData);
            }
            // Sets the initial title from the starting content.
            TextChanged(TextContent);
        }

        /// <summary>
        /// 文本内容
        /// </summary>
        public string TextContent
        {
            get { return _textContent; }
            set
            {
                if (string.Equals(_textContent, value))
                    return;
                _textContent = value;
                OnPropertyChanged(nameof(TextContent));
            }
        }

        /// <summary>
        /// 窗体标题
        /// </summary>
        public string Title
        {
            get { return _title; }
            set
            {
                if (string.Equals(_title, value))
                    return;
                _title = value;
                OnPropertyChanged(nameof(Title));
            }
        }

        public int TextMaxLength
        {
            get { return _textMaxLength; }
            set
            {
                if (_textMaxLength == value)
                    return;
                _textMaxLength = value;
                OnPropertyChanged(nameof(TextMaxLength));
            }
        }

        public bool IsShowHistory
        {
            get { return _isShowHistory; }
            set
            {
                if (_isShowHistory == value)
                    return;
                _isShowHistory = value;
                OnPropertyChanged(nameof(IsShowHistory));
            }
        }

        /// <summary>
        /// 历史数据
        /// </summary>
        public ThreadSafeObservableCollection<FieldHistoryInfo> HistoryList
        {
            get { return _historyList; }
            set
            {
                if (Equals(_historyList, value))
                    return;
                _historyList = value;
                OnPropertyChanged(nameof(HistoryList));
            }
        }

        /// <summary>
        /// 提示
        /// </summary>
        public string TooTip
        {
            get { return _tooTip; }
            set
            {
                if (string.Equals(_tooTip, value))
                    return;
                _tooTip = value;
                OnPropertyChanged(nameof(TooTip));
            }
        }

        public void TextChanged(string text)
        {
            // Remaining length is the limit minus GetTextLength of the text; with a limit of 60
            // and a length of 10, num is 50.
            var num = TextMaxLength - text.GetTextLength();

            // Text at or over the limit clamps to 0, so the title falls back to the bare name.
            if (num < 0)
                num = 0;

            if (num > 0)//如果有限制长度,30个汉字,60个英文
            {
                // Passes the name, num / 2 and num to the format; for num 50 that is 25 and 50,
                // and for num 5 integer division gives 2.
                Title = string.Format(EnumDesc.GetEnumDesc(SharedField.FileVerification.HasLimitLength), _name, num / 2, num);
            }
            else
            {
                Title = _name;
            }
        }

        /// <summary>
        /// 确认方法
        /// </summary>
        public void Confirm()
        {
            // Expects an item with the ValidateInfo's Id in ProjectInfoList; the edited text is
            // written straight into it.
            var proItem = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(a => a.Id == _validateInfo.Id);
            proItem.Value = TextContent;
            // Only non-blank values are saved to history, as JSON holding the project name and the
            // value, under the field's HistoryKey.
            if ((!string.IsNullOrWhiteSpace(proItem.Value)) && _validateInfo.IsSaveHistory && _validateInfo.IsEnabled != BindValidateEnum.NotUse)
            {
                string content = JsonHelper.Serialize(new FieldHistoryInfo()
                {
                    ProjectName = CurrentProjectInfo.ProjectName,
                    Value = proItem.Value
                });
                DataHistoryManager.SaveHistoryData(_validateInfo.HistoryKey, content);
            }
            TryCloseAsync(dialogResult: true);
        }

        /// <summary>
        /// 取消
        /// </summary>
        public void Cancel()
        {
            TryCloseAsync(dialogResult: false);
        }

        /// <summary>
        /// 设置默认值
        /// </summary>
        public void SetDefaultValue()
        {
            // The TextContent setter does not rebuild the title, so TextChanged is called
            // explicitly after restoring the default.
            TextContent = DefaultValue;
            TextChanged(TextContent);
        }
    }
}
