/*
 * Holds the id, name, header and footer text, and last-row positions of a header and footer pair,
 * each as a string property. Every setter stores a new value only when it differs ordinally from
 * the current one, then reports the change through NotifyOfPropertyChange from ValidModelBase.
 */
namespace FileVerification.Model
{
    using System;
    /// <summary>
    /// 描述头和脚的数据模型
    /// </summary>
    public class HeaderFooterInfo : ValidModelBase
    {
        private string _hfId;
        /// <summary>
        /// 公共信息的唯一编号
        /// </summary>
        public string HfId
        {
            get => _hfId;
            set
            {
                // Ordinal comparison is case-sensitive and treats two nulls as equal. Setting "a"
                // over "A" stores the value and notifies, but setting null over null returns with
                // no notification.
                if (string.Equals(_hfId, value, StringComparison.Ordinal))
                    return;
                // The field is written before the notification, so handlers that read the property
                // during the change event see the new value.
                _hfId = value;
                // The lambda names the property as an expression rather than a string literal, so
                // renaming the property also changes the name passed here.
                NotifyOfPropertyChange(() => HfId);
            }
        }
        private string _hfName;
        /// <summary>
        /// 头或脚的名称
        /// </summary>
        public string HfName
        {
            get => _hfName;
            set
            {
                if (string.Equals(_hfName, value, StringComparison.Ordinal))
                    return;
                _hfName = value;
                NotifyOfPropertyChange(() => HfName);
            }
        }
        private string _headerText;
        /// <summary>
        /// 头文字
        /// </summary>
        public string HText
        {
            get => _headerText;
            set
            {
                if (string.Equals(_headerText, value, StringComparison.Ordinal))
                    return;
                _headerText = value;
                NotifyOfPropertyChange(() => HText);
            }
        }
        private string _footerText;
        /// <summary>
        /// 页脚文字
        /// </summary>
        public string FText
        {
            get => _footerText;
            set
            {
                if (string.Equals(_footerText, value, StringComparison.Ordinal))
                    return;
                _footerText = value;
                NotifyOfPropertyChange(() => FText);
            }
        }

        private string _headerLastRowPosition;
        /// <summary>
        /// 头文字最后一行文字的位置(Default/Normal/Right)
        /// </summary>
        public string HLastRowPosition
        {
            get => _headerLastRowPosition;
            set
            {
                // Any string is stored; the Default/Normal/Right values named in the summary are
                // not checked by this setter.
                if (string.Equals(_headerLastRowPosition, value, StringComparison.Ordinal))
                    return;
                _headerLastRowPosition = value;
                NotifyOfPropertyChange(() => HLastRowPosition);
            }
        }
        private string _footerLastRowPosition;
        /// <summary>
        /// 页脚文字最后一行文字的位置(Default/Normal/Right)
        /// </summary>
        public string FLastRowPosition
        {
            get => _footerLastRowPosition;
            set
            {
                // The same early return as the other setters applies here: assigning an identical
                // string, such as "Right" over "Right", raises no change notification.
                if (string.Equals(_footerLastRowPosition, value, StringComparison.Ordinal))
                    return;
                _footerLastRowPosition = value;
                NotifyOfPropertyChange(() => FLastRowPosition);
            }
        }
    }
}
