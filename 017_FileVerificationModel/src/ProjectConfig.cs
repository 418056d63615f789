/*
 * Holds one module's settings as a bindable object: every setter compares the incoming value with
 * the stored one, returns without effect when they match, and otherwise stores it and raises
 * PropertyChanged through RaisePropertyChanged. IsOldTool has no field of its own and is computed
 * from ToolVersion, so the ToolVersion setter announces both names. Instances are filled by
 * ProjectIndustry.GetProjectConfigFormFile, which never reads IsSelected or IsCusTemplate, so
 * those two change only through their setters.
 */
using System;
using System.ComponentModel;

namespace FileVerification.Model
{
    /// <summary>
    /// Change notification lets bound views refresh, and the early return in each setter keeps a
    /// value written back unchanged from raising a redundant event.
    /// </summary>
    public class ProjectConfig : INotifyPropertyChanged
    {
        /// <summary>
        /// 模块Id
        /// </summary>
        private string _id;
        /// <summary>
        /// 模块Id
        /// </summary>
        public string Id
        {
            get { return _id; }
            set
            {
                // Ordinal comparison is case-sensitive and culture-independent, so changing "abc"
                // to "ABC" counts as a change and notifies; null to null returns early, while null
                // to any non-null string notifies.
                if (string.Equals(this._id, value, StringComparison.Ordinal))
                {
                    return;
                }
                this._id = value;
                // The field is stored before the event fires, so handlers that read Id back see
                // the new value.
                RaisePropertyChanged(new PropertyChangedEventArgs(nameof(Id)));
            }
        }

        /// <summary>
        /// 模块名称
        /// </summary>
        private string _name;
        /// <summary>
        /// 模块名称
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
                RaisePropertyChanged(new PropertyChangedEventArgs(nameof(Name)));
            }
        }

        /// <summary>
        /// 模块配置文件路径
        /// </summary>
        private string _configPath;
        /// <summary>
        /// 模块配置文件路径
        /// </summary>
        public string ConfigPath
        {
            get { return _configPath; }
            set
            {
                if (string.Equals(_configPath, value, StringComparison.Ordinal))
                {
                    return;
                }
                // Same order as in Id: store first, then notify, so listeners never read the old
                // path.
                _configPath = value;
                RaisePropertyChanged(new PropertyChangedEventArgs(nameof(ConfigPath)));
            }
        }

        /// <summary>
        /// 模块对应的模板文件名称
        /// </summary>
        private string _templateFileName;
        /// <summary>
        /// 模块对应的模板文件名称
        /// </summary>
        public string TemplateFileName
        {
            get { return _templateFileName; }
            set
            {
                if (string.Equals(_templateFileName, value, StringComparison.Ordinal))
                {
                    return;
                }
                _templateFileName = value;
                RaisePropertyChanged(new PropertyChangedEventArgs(nameof(TemplateFileName)));
            }
        }

        /// <summary>
        /// 模块所属的行业系统
        /// </summary>
        private string _industryName;
        /// <summary>
        /// 模块所属的行业系统
        /// </summary>
        public string IndustryName
        {
            get { return _industryName; }
            set
            {
                if (string.Equals(_industryName, value, StringComparison.Ordinal))
                {
                    return;
                }
                _industryName = value;
                RaisePropertyChanged(new PropertyChangedEventArgs(nameof(IndustryName)));
            }
        }

        /// <summary>
        /// 模块配置文件对应的类型名称,用于暴露类型化的属性
        /// </summary>
        private string _configTypeName;
        /// <summary>
        /// 模块配置文件对应的类型名称,用于暴露类型化的属性
        /// </summary>
        public string ConfigTypeName
        {
            get
            {
                return _configTypeName;
            }
            set
            {
                if (string.Equals(_configTypeName, value, StringComparison.Ordinal))
                {
                    return;
                }
                // Nothing in this class uses this name; it is only stored and announced like the
                // other strings.
                _configTypeName = value;
                RaisePropertyChanged(new PropertyChangedEventArgs(nameof(ConfigTypeName)));
            }
        }

        /// <summary>
        /// 模块名称
        /// </summary>
        private string _showName;
        /// <summary>
        /// 模块名称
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
                RaisePropertyChanged(new PropertyChangedEventArgs(nameof(ShowName)));
            }
        }

        /// <summary>
        /// 模块选中菜单的高度
        /// </summary>
        private int _height;
        /// <summary>
        /// 模块选中菜单的高度
        /// </summary>
        public int Height
        {
            get { return _height; }
            set
            {
                // Plain int comparison: a new instance already holds 0, so a first assignment of 0
                // raises no event.
                if (_height == value)
                {
                    return;
                }
                _height = value;
                RaisePropertyChanged(new PropertyChangedEventArgs(nameof(Height)));
            }
        }

        /// <summary>
        /// 模块简介
        /// </summary>
        private string _moduleIntroduction;
        /// <summary>
        /// 模块简介
        /// </summary>
        public string ModuleIntroduction
        {
            get
            {
                return _moduleIntroduction;
            }

            set
            {
                if (string.Equals(_moduleIntroduction, value, StringComparison.Ordinal))
                {
                    return;
                }
                _moduleIntroduction = value;
                RaisePropertyChanged(new PropertyChangedEventArgs(nameof(ModuleIntroduction)));
            }
        }

        /// <summary>
        /// 模块是否被选中
        /// </summary>
        private bool _isSelected;
        /// <summary>
        /// 模块是否被选中
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                // A new instance starts at false, so a first assignment of false raises nothing;
                // only a flip in either direction notifies.
                if (_isSelected == value)
                {
                    return;
                }
                _isSelected = value;
                RaisePropertyChanged(new PropertyChangedEventArgs(nameof(IsSelected)));
            }
        }

        /// <summary>
        /// 模块是否选择为定制模板的形式选择文书
        /// </summary>
        private bool _isCusTemplate;
        /// <summary>
        /// 模块是否选择为定制模板的形式选择文书
        /// </summary>
        public bool IsCusTemplate
        {
            get { return _isCusTemplate; }
            set
            {
                if (_isCusTemplate == value)
                {
                    return;
                }
                _isCusTemplate = value;
                RaisePropertyChanged(new PropertyChangedEventArgs(nameof(IsCusTemplate)));
            }
        }

        /// <summary>
        /// 是否为用户自行定义的模板,用于用户自行编辑模板
        /// </summary>
        private bool _isCustEditTemplate;
        /// <summary>
        /// 是否为用户自行定义的模板,用于用户自行编辑模板
        /// </summary>
        public bool IsCustEditTemplate
        {
            get { return _isCustEditTemplate; }
            set
            {
                if (_isCustEditTemplate == value)
                {
                    return;
                }
                _isCustEditTemplate = value;
                RaisePropertyChanged(new PropertyChangedEventArgs(nameof(IsCustEditTemplate)));
            }
        }

        private decimal _toolVersion;
        /// <summary>
        /// 工具版本,用于区分新旧版本的模板
        /// </summary>
        public decimal ToolVersion
        {
            get { return _toolVersion; }
            set
            {
                // Decimal equality compares numeric value, not scale: going from 3.0M to 3.00M
                // returns here with no event, while 2.9M to 3.0M continues.
                if (_toolVersion==value)
                {
                    return;
                }
                _toolVersion = value;
                RaisePropertyChanged(new PropertyChangedEventArgs(nameof(ToolVersion)));
                // IsOldTool is derived from ToolVersion and has no setter, so it must be announced
                // here; without this line bound views would keep showing the stale old/new state.
                RaisePropertyChanged(new PropertyChangedEventArgs(nameof(IsOldTool)));
            }
        }

        /// <summary>
        /// 判断当前属性为旧版模板/简单模板/以前的模板
        /// </summary>
        public bool IsOldTool
        {
            get
            {
                // Strict less-than: 2.9M gives true, 3.0M and above give false, and a new
                // instance, whose ToolVersion is the decimal default 0, counts as old.
                return this.ToolVersion < 3.0M;
            }
        }


        /// <summary>
        /// Leaves every field at its default: strings null, Height 0, all flags false, ToolVersion
        /// 0.
        /// </summary>
        public ProjectConfig()
        {

        }


        /// <summary>
        /// The field: target puts NonSerialized on the delegate field that backs the event, so
        /// serializers that honor it skip the subscriber list instead of trying to serialize the
        /// listeners.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Protected so subclasses can announce their own properties; each call passes ready-made
        /// event args naming exactly one property.
        /// </summary>
        protected void RaisePropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            // Copying the delegate to a local first means a handler removed on another thread
            // between the null check and the call cannot cause a NullReferenceException.
            var handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, eventArgs);
            }
        }

        /// <summary>
        /// When set, a partial Welvovio document build also takes the tables with a negative fixed index
        /// (WordEditVmBuss_Welvovio); off unless a caller turns it on.
        /// </summary>
        public static bool UseStrictEAManualHf { get; set; }

    }
}
