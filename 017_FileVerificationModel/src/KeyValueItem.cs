/*
 * Pairs a key string with a value string and raises PropertyChanged whenever either one is set to
 * a different string. The comparison is ordinal, so a change of case counts as a change, while
 * null replacing null does not.
 */
namespace FileVerification.Model
{
    using System.ComponentModel;
    using System;

    /// <summary>
    /// 项目数据的基本数据模型, 可扩展
    /// </summary>
    public class KeyValueItem : INotifyPropertyChanged
    {
        private string _key;
        /// <summary>
        /// 数据项的名称
        /// </summary>
        public string Key
        {
            get => _key;
            set
            {
                if (string.Equals(_key, value, StringComparison.Ordinal))
                    return;
                _key = value;
                NotifyOfPropertyChange(new PropertyChangedEventArgs(nameof(Key)));
            }
        }
        private string _val;
        /// <summary>
        /// 数据项的值
        /// </summary>
        public string Value
        {
            get => _val;
            set
            {
                if (string.Equals(_val, value, StringComparison.Ordinal))
                    return;
                _val = value;
                NotifyOfPropertyChange(new PropertyChangedEventArgs(nameof(Value)));
            }
        }

        /// <summary>
        /// 实现INotifyPropertyChanged的属性值变化通知事件
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// 通知类的客户端属性值发生了变化
        /// </summary>
        /// <param name="eventArgs">属性名称</param>
        protected void NotifyOfPropertyChange(PropertyChangedEventArgs eventArgs)
        {
            // The null-conditional call skips raising when no handler is attached. It reads the
            // delegate only once, so a handler removed between the check and the call cannot cause
            // a null dereference.
            PropertyChanged?.Invoke(this, eventArgs);
        }
    }
}
