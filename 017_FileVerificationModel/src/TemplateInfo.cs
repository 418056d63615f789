/*
 * Describes one entry in the template management list: identity, names, tendering and project
 * categories, version, remark, and flags for publishing, chapter content, editability and
 * header/footer handling. Every setter ignores a value equal to the stored one and otherwise
 * raises PropertyChanged through OnPropertyChanged. DisplayName is computed from ShowName and Name
 * rather than stored, so the setters of those two also announce DisplayName to keep bound views
 * current.
 */
using System;
using System.ComponentModel;

namespace FileVerification.Model
{
    /// <summary>
    /// 模板管理数据模型
    /// </summary>
    public class TemplateInfo: INotifyPropertyChanged
    {
        #region 属性

        /// <summary>
        /// String setters in this class compare ordinally and case-sensitively, so ids differing
        /// only in letter case count as a change and raise an event.
        /// </summary>
        private string _id;
        /// <summary>
        /// 模板Id
        /// </summary>
        public string Id
        {
            get { return _id; }
            set
            {
                if (string.Equals(_id, value, StringComparison.Ordinal))
                {
                    return;
                }
                _id = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("Id"));
            }

        }

        private string _name;
        /// <summary>
        /// 模板名称(文件夹名称，不要修改)
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                if (string.Equals(_name, value, StringComparison.Ordinal))
                {
                    return;
                }
                _name = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("Name"));
                // DisplayName falls back to Name when ShowName is blank, so its value may change
                // here too.
                this.OnPropertyChanged(new PropertyChangedEventArgs("DisplayName"));
            }
        }

        private string _showName;
        /// <summary>
        /// 显示名称
        /// </summary>
        public string ShowName
        {
            get { return _showName; }
            set
            {
                if (string.Equals(_showName, value, StringComparison.Ordinal))
                {
                    return;
                }
                _showName = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("ShowName"));
                // ShowName takes precedence in DisplayName, so every change here is also reported
                // under DisplayName.
                this.OnPropertyChanged(new PropertyChangedEventArgs("DisplayName"));
            }
        }

        private string _tenderWay;
        /// <summary>
        /// 招标方式
        /// </summary>
        public string TenderWay
        {
            get { return _tenderWay; }
            set
            {
                if (string.Equals(_tenderWay, value, StringComparison.Ordinal))
                {
                    return;
                }
                _tenderWay = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("TenderWay"));
            }
        }

        private string _projectType;
        /// <summary>
        /// 项目类型
        /// </summary>
        public string ProjectType
        {
            get { return _projectType; }
            set
            {
                if (string.Equals(_projectType, value, StringComparison.Ordinal))
                {
                    return;
                }
                _projectType = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("ProjectType"));
            }
        }

        private string _version;
        /// <summary>
        /// 模板版本
        /// </summary>
        public string Version
        {
            get { return _version; }
            set
            {
                if (string.Equals(_version, value, StringComparison.Ordinal))
                {
                    return;
                }
                _version = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("Version"));
            }
        }

        private string _remark;
        /// <summary>
        /// 描述
        /// </summary>
        public string Remark
        {
            get { return _remark; }
            set
            {
                if (string.Equals(_remark, value, StringComparison.Ordinal))
                {
                    return;
                }
                _remark = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("Remark"));
            }
        }

        /// <summary>
        /// Bool setters raise an event only when the value actually flips, e.g. false to true.
        /// </summary>
        private bool _isPublish;
        /// <summary>
        /// 已经发布
        /// </summary>
        public bool IsPublish
        {
            get { return _isPublish; }
            set
            {
                if (this._isPublish == value)
                {
                    return;
                }
                this._isPublish = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("IsPublish"));
            }
        }

        private bool _hasChapter;
        /// <summary>
        /// 是否包含章节内容
        /// </summary>
        public bool HasChapter
        {
            get { return _hasChapter; }
            set
            {
                if (this._hasChapter == value)
                {
                    return;
                }
                this._hasChapter = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("HasChapter"));
            }
        }

        /// <summary>
        /// Starts true at declaration; the constructor assigns true again, which the equality check
        /// turns into a no-op with no event.
        /// </summary>
        private bool _isCanEdit = true;
        /// <summary>
        /// 是否可以被编辑 （true：平台维护的模板可以被编辑；false：工程师维护的模板不可以编辑或者已经发布的模板）
        /// </summary>
        public bool IsCanEdit
        {
            get { return _isCanEdit; }
            set
            {
                if (this._isCanEdit == value)
                {
                    return;
                }
                this._isCanEdit = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("IsCanEdit"));
            }
        }

        /// <summary>
        /// Stored and notified only; nothing in this class reads it.
        /// </summary>
        private string _headerFooterId;
        /// <summary>
        /// 当第一页为标题页的时候页眉页脚如何传递
        /// </summary>
        public string HeaderFooterId
        {
            get { return _headerFooterId; }
            set
            {
                if (string.Equals(_headerFooterId, value, StringComparison.Ordinal))
                {
                    return;
                }
                _headerFooterId = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("HeaderFooterId"));
            }
        }

        /// <summary>
        /// The explicit false equals the default for bool, so a new instance starts with no
        /// header/footer migration requested.
        /// </summary>
        private bool _isNeedAddHeaderAndFooter = false;
        /// <summary>
        /// 是否需要从自定义模板的页眉页脚迁移到Polaris标准模板（默认不需要） 
        /// </summary>
        public bool IsNeedAddHeaderAndFooter
        {
            get { return _isNeedAddHeaderAndFooter; }
            set
            {
                if (this._isNeedAddHeaderAndFooter == value)
                {
                    return;
                }
                this._isNeedAddHeaderAndFooter = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("IsNeedAddHeaderAndFooter"));
            }
        }

        /// <summary>
        /// 应答文件显示名称
        /// </summary>
        public string DisplayName
        {
            get
            {
                // Whitespace-only ShowName counts as absent: ShowName "  " with Name "Std" yields
                // "Std", ShowName "Bid A" yields "Bid A", and if both are null the result is null.
                if (!string.IsNullOrWhiteSpace(ShowName))
                {
                    return ShowName;
                }
                return Name;
            }
        }
        #endregion

        /// <summary>
        /// 空构造
        /// </summary>
        public TemplateInfo()
        {
            // Repeats the field initializer; since the value is already true, no PropertyChanged
            // is raised.
            this.IsCanEdit = true;
        }

        #region INotifyPropertyChanged 成员
        /// <summary>
        /// Keeps the event's delegate field out of binary serialization, so subscribers are not
        /// serialized with the model.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// 属性变化
        /// </summary>
        /// <param name="eventArgs"></param>
        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            // Copying the delegate first means a subscriber removing itself on another thread
            // between the null check and the call cannot cause a NullReferenceException.
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, eventArgs);
            }
        }
        #endregion
    }
}
