/*
 * Holds one Word document template's settings as a bindable model: scalar settings, five
 * collections (chapters, required fields, enforced tables, options and allowed attachment types)
 * and a per-template folder on disk. Each setter compares the new value with the stored one and
 * raises PropertyChanged only when they differ, so listeners see real changes only. The
 * constructor gives every collection an empty instance, assigns a fresh GUID as the template id
 * and, unless told otherwise, creates the folder whose path BaseDir builds from that id. Order
 * matters: BaseDir caches its path on first read, so TemplateId must be set before that read.
 */
using System;
using System.ComponentModel;
using System.IO;
using FileVerification.Common;

namespace FileVerification.Model
{
    /// <summary>
    /// Word文档模板文件信息
    /// </summary>
    public class TemplateFileInfo : INotifyPropertyChanged
    {
        #region 属性

        /// <summary>
        /// Cache for BaseDir; stays null until the getter first runs or a value is assigned, and
        /// once filled it is not rebuilt when TemplateId changes later.
        /// </summary>
        private string _baseDir;
        /// <summary>
        /// 模板基础目录
        /// </summary>
        public string BaseDir
        {
            get
            {
                // Null or empty counts as unset, so assigning null or "" to BaseDir makes the next
                // read rebuild the path from the current TemplateId.
                if (string.IsNullOrEmpty(_baseDir))
                {
                    // BaseDirectory normally ends with a separator, so e.g. base "C:\App\" and id
                    // "abc" give "C:\App\Template\abc\", always with a trailing backslash.
                    _baseDir = System.AppDomain.CurrentDomain.BaseDirectory + @"Template\" + this.TemplateId + @"\";
                }
                return _baseDir;
            }
            set
            {
                // Ordinal comparison is case-sensitive: "C:\a\" and "c:\A\" count as different and
                // raise an event, while assigning null over null raises none.
                if (string.Equals(_baseDir, value, StringComparison.Ordinal))
                {
                    return;
                }
                _baseDir = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("BaseDir"));
            }
        }

        /// <summary>
        /// Filled with a new GUID string by the constructor, and that value becomes the folder name
        /// inside BaseDir.
        /// </summary>
        private string _templateId;
        /// <summary>
        /// 模板Id
        /// </summary>
        public string TemplateId
        {
            get { return this._templateId; }
            set
            {
                if (string.Equals(this._templateId, value, StringComparison.Ordinal))
                {
                    return;
                }
                // Changing the id after BaseDir has been read leaves the cached folder path
                // pointing at the old id.
                this._templateId = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("TemplateId"));
                // A second notification goes out under the name DisplayName for any listener bound
                // to that name.
                this.OnPropertyChanged(new PropertyChangedEventArgs("DisplayName"));
            }
        }

        private string _templateName;
        /// <summary>
        /// 项目模板名称
        /// </summary>
        public string TemplateName
        {
            get { return this._templateName; }
            set
            {
                if (string.Equals(this._templateName, value, StringComparison.Ordinal))
                {
                    return;
                }
                this._templateName = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("TemplateName"));
            }
        }

        private string _templateShowName;
        /// <summary>
        /// 显示名称
        /// </summary>
        public string TemplateShowName
        {
            get { return this._templateShowName; }
            set
            {
                if (string.Equals(this._templateShowName, value, StringComparison.Ordinal))
                {
                    return;
                }
                this._templateShowName = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("TemplateShowName"));
            }
        }

        /// <summary>
        /// Per its summary, true marks an engineer-maintained project template whose file is to be
        /// saved; within this class the flag only stores the value and notifies.
        /// </summary>
        private bool _isNeedSave;
        /// <summary>
        /// 是否需要保存文件（true：工程师维护的项目模板）
        /// </summary>
        public bool IsNeedSave
        {
            get { return this._isNeedSave; }
            set
            {
                if (this._isNeedSave == value)
                {
                    return;
                }
                this._isNeedSave = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("IsNeedSave"));
            }
        }

        private bool _isBidTemplate;
        /// <summary>
        /// 是否是投标商维护的模板（投标文件专用）[默认为否]
        /// </summary>
        public bool IsBidTemplate
        {
            get { return this._isBidTemplate; }
            set
            {
                if (this._isBidTemplate == value)
                {
                    return;
                }
                this._isBidTemplate = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("IsBidTemplate"));
            }
        }

        private bool _isNeedInitialize;
        /// <summary>
        /// 是否需要初始化
        /// </summary>
        public bool IsNeedInitialize
        {
            get { return this._isNeedInitialize; }
            set
            {
                if (this._isNeedInitialize == value)
                {
                    return;
                }
                this._isNeedInitialize = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("IsNeedInitialize"));
            }
        }

        /// <summary>
        /// Collection setters use object.Equals, which is true for the same instance, so
        /// reassigning the current list raises no event; adding or removing items inside a list
        /// never passes through this setter.
        /// </summary>
        private ThreadSafeObservableCollection<WordTemplateConfigInfo> _chapterList;
        /// <summary>
        /// 模板章节列表
        /// </summary>
        public ThreadSafeObservableCollection<WordTemplateConfigInfo> ChapterList
        {
            get { return this._chapterList; }
            set
            {
                if (object.Equals(this._chapterList, value))
                {
                    return;
                }
                this._chapterList = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("ChapterList"));
            }
        }

        private ThreadSafeObservableCollection<ValidateInfo> _fieldList;
        /// <summary>
        /// 必填字段列表
        /// </summary>
        public ThreadSafeObservableCollection<ValidateInfo> FieldList
        {
            get { return this._fieldList; }
            set
            {
                if (object.Equals(this._fieldList, value))
                {
                    return;
                }
                this._fieldList = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("FieldList"));
            }
        }

        private ThreadSafeObservableCollection<ProjectTable> _tableList;
        /// <summary>
        /// 强制使用的Table列表
        /// </summary>
        public ThreadSafeObservableCollection<ProjectTable> TableList
        {
            get { return this._tableList; }
            set
            {
                if (object.Equals(this._tableList, value))
                {
                    return;
                }
                this._tableList = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("TableList"));
            }
        }

        private ThreadSafeObservableCollection<SelectInfo> _selectInfos;
        /// <summary>
        /// 可选项列表
        /// </summary>
        public ThreadSafeObservableCollection<SelectInfo> SelectInfos
        {
            get { return this._selectInfos; }
            set
            {
                if (object.Equals(this._selectInfos, value))
                {
                    return;
                }
                this._selectInfos = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("SelectInfos"));
            }
        }

        private ThreadSafeObservableCollection<AttachmentFileInfo> _attachFileTypeList;
        /// <summary>
        /// 支持的附件类型列表
        /// </summary>
        public ThreadSafeObservableCollection<AttachmentFileInfo> AttachFileTypeList
        {
            get { return this._attachFileTypeList; }
            set
            {
                if (object.Equals(this._attachFileTypeList, value))
                {
                    return;
                }
                this._attachFileTypeList = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("AttachFileTypeList"));
            }
        }

        /// <summary>
        /// Under the ordinal check null and "" are different values, so switching between them
        /// raises an event.
        /// </summary>
        private string _waterMark;
        /// <summary>
        /// 自定义水印
        /// </summary>
        public string WaterMark
        {
            get { return this._waterMark; }
            set
            {
                if (string.Equals(this._waterMark, value, StringComparison.Ordinal))
                {
                    return;
                }
                this._waterMark = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("WaterMark"));
            }
        }

        #endregion

        /// <summary>
        ///  构造函数    Constructor.    
        /// </summary>
        /// <param name="isCreateBaseDir">是否创建模板对应的文件目录（如果已经存在则跳过，主要用于上传时候创建目录使用）</param>
        public TemplateFileInfo(bool isCreateBaseDir = true)
        {
            // The five collections start empty rather than null, so callers can add items without
            // null checks; no one can have subscribed yet, so these setters' events reach no
            // listener.
            this.ChapterList = new ThreadSafeObservableCollection<WordTemplateConfigInfo>();
            this.FieldList = new ThreadSafeObservableCollection<ValidateInfo>();
            this.TableList = new ThreadSafeObservableCollection<ProjectTable>();
            this.SelectInfos = new ThreadSafeObservableCollection<SelectInfo>();
            this.AttachFileTypeList = new ThreadSafeObservableCollection<AttachmentFileInfo>();
            // Must come before BaseDir is first read below, since that read caches a path built
            // from this id.
            this.TemplateId = Guid.NewGuid().ToString();
            if (isCreateBaseDir)
            {
                // Reading BaseDir here fills its cache; with isCreateBaseDir false the path is
                // built only on a later read.
                if (!Directory.Exists(this.BaseDir))
                {
                    // CreateDirectory also creates missing parent folders, such as the Template
                    // folder on first use; I/O or permission failures surface as exceptions from
                    // the constructor.
                    Directory.CreateDirectory(this.BaseDir);
                }
            }
        }

        #region INotifyPropertyChanged 成员

        /// <summary>
        /// Keeps the event's delegate field out of binary serialization, so subscribers are not
        /// serialized along with the model.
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
