 /*
  * Presents a titled, labelled list of key/value choices with one selected item, for use as a
  * dialog. Init fills the title, label and list and preselects the first entry. Confirm closes the
  * screen with true. Each property setter raises a change notification only when the value
  * actually changes, so rebinding the same value causes no UI update.
  */
 using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;

namespace FileVerification.WPF.ViewModel
{
    public class TypeSelectViewModel : BaseViewModel
    {
        #region PrivateVar
        private ThreadSafeObservableCollection<KeyValueItem> _typeList;
        private KeyValueItem _selectItem;
        private string _title;
        private string _typeLabel;
        #endregion

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="windowManager"></param>
        /// <param name="messageBoxService"></param>
        public TypeSelectViewModel(IWindowManager windowManager,
             IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        {
            // The collection is created once here, so Init refills this same instance through
            // ResetList instead of replacing it, and bindings to TypeList keep pointing at the
            // same object.
            TypeList = new ThreadSafeObservableCollection<KeyValueItem>();
        }
        #endregion

        #region 公开方法
        /// <summary>
        /// 初始化
        /// </summary>
        public void Init(string title, string typeLabel, IList<KeyValueItem> types)
        {
            Title = title;
            TypeLabel = typeLabel;
            TypeList.ResetList(types);
            // FirstOrDefault yields null for an empty types list, which leaves SelectItem null and
            // nothing selected; for a list of three items, the first one becomes the selection.
            SelectItem = TypeList.FirstOrDefault();
        }
        #endregion

        #region public entity
        /// <summary>
        /// 类型列表
        /// </summary>
        public ThreadSafeObservableCollection<KeyValueItem> TypeList
        {
            get { return _typeList; }
            set
            {
                // Assigning the instance already held returns early without notifying.
                if (Equals(_typeList, value)) return;
                _typeList = value;
                OnPropertyChanged(() => TypeList);
            }
        }

        /// <summary>
        /// 选择类型
        /// </summary>
        public KeyValueItem SelectItem
        {
            get { return _selectItem; }
            set
            {
                if (Equals(_selectItem, value)) return;
                _selectItem = value;
                OnPropertyChanged(() => SelectItem);
            }
        }

        /// <summary>
        /// 标题
        /// </summary>
        public string Title
        {
            get { return _title; }
            set
            {
                // Ordinal comparison notifies only when the text differs by character; assigning
                // null over null counts as equal and is skipped.
                if (string.Equals(_title, value, StringComparison.Ordinal)) return;
                _title = value;
                OnPropertyChanged(() => Title);
            }
        }

        /// <summary>
        /// 类型标题
        /// </summary>
        public string TypeLabel
        {
            get { return _typeLabel; }
            set
            {
                if (string.Equals(_typeLabel, value, StringComparison.Ordinal)) return;
                _typeLabel = value;
                OnPropertyChanged(() => TypeLabel);
            }
        }
        #endregion

        #region public void
        public void Confirm()
        {
            // True is passed to TryCloseAsync, and its task is not awaited; no method in this
            // class closes with false.
            TryCloseAsync(true);
        }
        #endregion
    }
}
