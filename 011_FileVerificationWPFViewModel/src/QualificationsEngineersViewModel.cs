/*
 * Backs a Caliburn.Micro dialog that adds one qualification row to a table of the project being
 * edited. Init stores the project and table id, fills the category list from the option tree in
 * CurrentProjectInfo.SelectList, and calls ChangedQualificationsEngineers, which loads the type
 * and level lists. ChangedQualificationsEngineersType then loads a speciality list, or switches to
 * free-text entry when no list exists. Confirm runs Check and then ConfirmSave, which builds a
 * four-entry name/value map from the selections. It warns if an identical row already exists and
 * otherwise appends a new row with one cell per table column. Every bindable property raises
 * change notification only when the new value differs from the stored one.
 */
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;

namespace FileVerification.WPF.ViewModel
{
    /// <summary>
    /// Dialog view model that derived dialogs can reuse. Init, the change handlers, ConfirmSave,
    /// Check and two Visibility properties are virtual, and the root id, project and table id are
    /// protected fields.
    /// </summary>
    public class QualificationsEngineersViewModel : BaseViewModel
    {
        /// <summary>
        /// Both services go to BaseViewModel. MessageBoxService, which Check and ConfirmSave use
        /// for warnings, is not declared in this class and is reached through the base.
        /// </summary>
        public QualificationsEngineersViewModel(IWindowManager windowManager, IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        {
        }
        #region 属性
        /// <summary>
        /// Default dialog title. The setter below compares ordinally, so only an exact character
        /// change notifies the view.
        /// </summary>
        private string _title = "选取项目经理";

        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                if (string.Equals(_title, value, StringComparison.Ordinal))
                {
                    return;
                }
                _title = value;
                NotifyOfPropertyChange(() => Title);
            }
        }

        /// <summary>
        /// 资质类别根节点id
        /// </summary>
        protected string _rootId = "3BE0016A-21C6-4A2D-88CE-9193D07E5543";

        /// <summary>
        /// Set by Init and read by ConfirmSave, which looks up the target table in its
        /// AllProjectTableList. ConfirmSave dereferences it without a null test, so Init must run
        /// before Confirm.
        /// </summary>
        protected ProjectEditInfo _projectEditInfo;
        /// <summary>
        /// 表id
        /// </summary>
        protected string _tableId;
        /// <summary>
        /// 资质类别列表
        /// </summary>
        private List<OptionInfo> _QualificationsEngineersList;

        /// <summary>
        /// Init assigns it a fresh copy of the root node's option list. object.Equals on a List
        /// compares references, so every new list instance raises a notification.
        /// </summary>
        public List<OptionInfo> QualificationsEngineersList
        {
            get
            {
                return _QualificationsEngineersList;
            }
            set
            {
                if (object.Equals(_QualificationsEngineersList, value))
                {
                    return;
                }
                _QualificationsEngineersList = value;
                NotifyOfPropertyChange(() => QualificationsEngineersList);
            }
        }
        /// <summary>
        /// 选中的资质类别
        /// </summary>
        private OptionInfo _QualificationsEngineersInfo;

        /// <summary>
        /// Init sets it to the first category, or to null when the root node has no options. While
        /// it is null, ChangedQualificationsEngineers does nothing.
        /// </summary>
        public OptionInfo QualificationsEngineersInfo
        {
            get
            {
                return _QualificationsEngineersInfo;
            }
            set
            {
                if (object.Equals(_QualificationsEngineersInfo, value))
                {
                    return;
                }
                _QualificationsEngineersInfo = value;
                NotifyOfPropertyChange(() => QualificationsEngineersInfo);
            }
        }

        /// <summary>
        /// 资质类型列表
        /// </summary>
        private List<OptionInfo> _QyTypeList;

        /// <summary>
        /// ChangedQualificationsEngineers fills it from the node whose Name equals the selected
        /// category's Value and whose PId is the root id. If no such node exists, the previous list
        /// is kept.
        /// </summary>
        public List<OptionInfo> QyTypeList
        {
            get
            {
                return _QyTypeList;
            }
            set
            {
                if (object.Equals(_QyTypeList, value))
                {
                    return;
                }
                _QyTypeList = value;
                NotifyOfPropertyChange(() => QyTypeList);
            }
        }
        /// <summary>
        /// 选中的资质类型
        /// </summary>
        private OptionInfo _QyTypeInfo;

        /// <summary>
        /// ChangedQualificationsEngineersType does nothing while this is null, and both Check and
        /// ConfirmSave refuse to proceed without it.
        /// </summary>
        public OptionInfo QyTypeInfo
        {
            get
            {
                return _QyTypeInfo;
            }
            set
            {
                if (object.Equals(_QyTypeInfo, value))
                {
                    return;
                }
                _QyTypeInfo = value;
                NotifyOfPropertyChange(() => QyTypeInfo);
            }
        }
        /// <summary>
        /// 类别标签文字
        /// </summary>
        private string _typeLabelText = "资质类别：";
        /// <summary>
        /// 类别标签文字
        /// </summary>
        public string TypeLabelText
        {
            // Check also reads this label, strips the full-width colon and appends a word to build
            // its warning for a missing type.
            get
            {
                return _typeLabelText;
            }

            set
            {
                if (string.Equals(_typeLabelText, value, StringComparison.Ordinal))
                {
                    return;
                }
                _typeLabelText = value;
                NotifyOfPropertyChange(() => TypeLabelText);
            }
        }
        /// <summary>
        /// "资质类型"标签文本
        /// </summary>
        private string _qyTitle = "资质专业";
        /// <summary>
        /// "资质类型"标签文本
        /// </summary>
        public string QyTitle
        {
            get
            {
                return _qyTitle;
            }
            set
            {
                if (string.Equals(_qyTitle, value, StringComparison.Ordinal))
                {
                    return;
                }
                _qyTitle = value;
                NotifyOfPropertyChange(() => QyTitle);
            }
        }
        /// <summary>
        /// "资质类型"相关Ui是否显示
        /// </summary>
        private Visibility _QyTypeVisibility;
        /// <summary>
        /// "资质类型"相关Ui是否显示
        /// </summary>
        public Visibility QyTypeVisibility
        {
            // Init collapses it, and ChangedQualificationsEngineers makes it Visible once a
            // category is selected.
            get
            {
                return _QyTypeVisibility;
            }
            set
            {
                if (_QyTypeVisibility == value)
                {
                    return;
                }
                _QyTypeVisibility = value;
                NotifyOfPropertyChange(() => QyTypeVisibility);
            }
        }
        /// <summary>
        /// 级别列表
        /// </summary>
        private List<OptionInfo> _QyLevelList;

        /// <summary>
        /// Loaded from a node found by a fixed id, not by the selected category, so every category
        /// gets the same level options.
        /// </summary>
        public List<OptionInfo> QyLevelList
        {
            get
            {
                return _QyLevelList;
            }
            set
            {
                if (object.Equals(_QyLevelList, value))
                {
                    return;
                }
                _QyLevelList = value;
                NotifyOfPropertyChange(() => QyLevelList);
            }
        }
        /// <summary>
        /// 选中级别
        /// </summary>
        private OptionInfo _QyLevelInfo;

        /// <summary>
        /// When a level is selected, ConfirmSave stores its Value; otherwise it falls back to the
        /// LevelInfo text.
        /// </summary>
        public OptionInfo QyLevelInfo
        {
            get
            {
                return _QyLevelInfo;
            }
            set
            {
                if (object.Equals(_QyLevelInfo, value))
                {
                    return;
                }
                _QyLevelInfo = value;
                NotifyOfPropertyChange(() => QyLevelInfo);
            }
        }
        /// <summary>
        /// "资质级别"相关Ui是否显示
        /// </summary>
        private Visibility _QyLevelVisibility;
        /// <summary>
        /// "资质级别"相关Ui是否显示
        /// </summary>
        public Visibility QyLevelVisibility
        {
            // Init sets it to Collapsed, and no other method of this class changes it.
            get
            {
                return _QyLevelVisibility;
            }
            set
            {
                if (_QyLevelVisibility == value)
                {
                    return;
                }
                _QyLevelVisibility = value;
                NotifyOfPropertyChange(() => QyLevelVisibility);
            }
        }
        /// <summary>
        /// 选中级别
        /// </summary>
        private int _QyLevelIdx;

        /// <summary>
        /// ChangedQualificationsEngineersType sets it to 4 on every handled type change, in both of
        /// its branches.
        /// </summary>
        public int QyLevelIdx
        {
            get
            {
                return _QyLevelIdx;
            }
            set
            {
                if (_QyLevelIdx == value)
                {
                    return;
                }
                _QyLevelIdx = value;
                NotifyOfPropertyChange(() => QyLevelIdx);
            }
        }
        /// <summary>
        /// 专业列表
        /// </summary>
        private List<OptionInfo> _SpecialitiesList;

        /// <summary>
        /// Set to a copy of the speciality node's options, or to null when no node is found.
        /// </summary>
        public List<OptionInfo> SpecialitiesList
        {
            get
            {
                return _SpecialitiesList;
            }
            set
            {
                if (object.Equals(_SpecialitiesList, value))
                {
                    return;
                }
                _SpecialitiesList = value;
                NotifyOfPropertyChange(() => SpecialitiesList);
            }
        }
        /// <summary>
        /// 选中的专业
        /// </summary>
        private OptionInfo _SpecialitiesInfo;

        /// <summary>
        /// ConfirmSave stores this Value for the speciality entry and falls back to the ZyInfo text
        /// when it is null. Check requires it only while the speciality combo box is visible.
        /// </summary>
        public OptionInfo SpecialitiesInfo
        {
            get
            {
                return _SpecialitiesInfo;
            }
            set
            {
                if (object.Equals(_SpecialitiesInfo, value))
                {
                    return;
                }
                _SpecialitiesInfo = value;
                NotifyOfPropertyChange(() => SpecialitiesInfo);
            }
        }

        /// <summary>
        /// "注册专业"文本框内容
        /// </summary>
        private string _zyInfo;

        /// <summary>
        /// Free-text speciality, used when no speciality list exists. Check demands it be non-empty
        /// while ZyInfoVisibility is Visible.
        /// </summary>
        public string ZyInfo
        {
            get
            {
                return _zyInfo;
            }
            set
            {
                if (string.Equals(_zyInfo, value, StringComparison.Ordinal))
                {
                    return;
                }
                _zyInfo = value;
                NotifyOfPropertyChange(() => ZyInfo);
            }
        }

        /// <summary>
        /// "建筑专业"文本框内容
        /// </summary>
        private string _kczyInfo;

        public string KczyInfo
        {
            get
            {
                return _kczyInfo;
            }
            set
            {
                if (string.Equals(_kczyInfo, value, StringComparison.Ordinal))
                {
                    return;
                }
                _kczyInfo = value;
                NotifyOfPropertyChange(() => KczyInfo);
            }
        }

        /// <summary>
        /// 资质专业相关Ui是否显示
        /// </summary>
        private Visibility _SpecialitiesVisibility;

        /// <summary>
        /// Init collapses it. ChangedQualificationsEngineersType sets it Visible for any non-null
        /// type, whether or not a speciality list is found.
        /// </summary>
        public Visibility SpecialitiesVisibility
        {
            get
            {
                return _SpecialitiesVisibility;
            }
            set
            {
                if (_SpecialitiesVisibility == value)
                {
                    return;
                }
                _SpecialitiesVisibility = value;
                NotifyOfPropertyChange(() => SpecialitiesVisibility);
            }
        }
        /// <summary>
        /// 专业Ui是否显示
        /// </summary>
        protected Visibility _specialitiesComboxVisibility;

        /// <summary>
        /// Virtual, so derived dialogs can change how the combo box and text box interact.
        /// ChangedQualificationsEngineersType sets it in both branches.
        /// </summary>
        public virtual Visibility SpecialitiesComboxVisibility
        {
            get
            {
                return _specialitiesComboxVisibility;
            }
            set
            {
                if (_specialitiesComboxVisibility == value)
                {
                    return;
                }
                _specialitiesComboxVisibility = value;
                NotifyOfPropertyChange(() => SpecialitiesComboxVisibility);
                // Showing the combo box hides the free-text box, so the two are not shown together
                // by this path. Hiding the combo box does not reveal the text box, which is why
                // the no-list branch sets ZyInfoVisibility itself.
                if (value == Visibility.Visible)
                {
                    ZyInfoVisibility = Visibility.Collapsed;
                }
            }
        }
        /// <summary>
        /// "注册专业"文本框Ui是否显示
        /// </summary>
        protected Visibility _zyInfoVisibility = Visibility.Collapsed;

        /// <summary>
        /// Starts Collapsed. Only the no-list branch of ChangedQualificationsEngineersType makes it
        /// Visible, and setting SpecialitiesComboxVisibility to Visible collapses it again.
        /// </summary>
        public virtual Visibility ZyInfoVisibility
        {
            get
            {
                return _zyInfoVisibility;
            }
            set
            {
                if (_zyInfoVisibility == value)
                {
                    return;
                }
                _zyInfoVisibility = value;
                NotifyOfPropertyChange(() => ZyInfoVisibility);
            }
        }
        /// <summary>
        /// "注册专业"文本框是否可以编辑
        /// </summary>
        private bool _zyInfoEnabled = true;

        /// <summary>
        /// Starts true, and no method of this class changes it.
        /// </summary>
        public bool ZyInfoEnabled
        {
            get
            {
                return _zyInfoEnabled;
            }
            set
            {
                if (_zyInfoEnabled == value)
                {
                    return;
                }
                _zyInfoEnabled = value;
                NotifyOfPropertyChange(() => ZyInfoEnabled);
            }
        }
        /// <summary>
        /// "建筑专业"文本框Ui是否显示
        /// </summary>
        private Visibility _kczyInfoVisibility = Visibility.Collapsed;

        public Visibility KcZyInfoVisibility
        {
            get
            {
                return _kczyInfoVisibility;
            }
            set
            {
                if (_kczyInfoVisibility == value)
                {
                    return;
                }
                _kczyInfoVisibility = value;
                NotifyOfPropertyChange(() => KcZyInfoVisibility);
            }
        }
        /// <summary>
        /// 选中专业
        /// </summary>
        private int _SpecialitiesIdx;

        /// <summary>
        /// ChangedQualificationsEngineersType sets it to 2 in both branches, alongside QyLevelIdx.
        /// </summary>
        public int SpecialitiesIdx
        {
            get
            {
                return _SpecialitiesIdx;
            }
            set
            {
                if (_SpecialitiesIdx == value)
                {
                    return;
                }
                _SpecialitiesIdx = value;
                NotifyOfPropertyChange(() => SpecialitiesIdx);
            }
        }
        /// <summary>
        /// "级别"文本框内容
        /// </summary>
        private string _levelInfo;

        /// <summary>
        /// Free-text level, used by ConfirmSave only when QyLevelInfo is null. Check does not test
        /// it, so the stored level can be null or empty.
        /// </summary>
        public string LevelInfo
        {
            get
            {
                return _levelInfo;
            }
            set
            {
                if (string.Equals(_levelInfo, value, StringComparison.Ordinal))
                {
                    return;
                }
                _levelInfo = value;
                NotifyOfPropertyChange(() => LevelInfo);
            }
        }
        /// <summary>
        /// 级别下拉框ui是否显示
        /// </summary>
        private Visibility _levelInfoComboxVisibility = Visibility.Collapsed;

        public Visibility LevelInfoComboxVisibility
        {
            get
            {
                return _levelInfoComboxVisibility;
            }
            set
            {
                if (_levelInfoComboxVisibility == value)
                {
                    return;
                }
                _levelInfoComboxVisibility = value;
                NotifyOfPropertyChange(() => LevelInfoComboxVisibility);
                // Keeps the level text box opposite to the combo box: Visible here gives a
                // Collapsed text box, and Collapsed gives a Visible one. Both start Collapsed, and
                // the pairing takes effect only on a real change, because the guard above returns
                // early otherwise.
                LevelInfoTbVisibility = value == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
            }
        }
        /// <summary>
        /// "级别"文本框ui是否显示
        /// </summary>
        private Visibility _levelInfoTbVisibility = Visibility.Collapsed;

        public Visibility LevelInfoTbVisibility
        {
            get
            {
                return _levelInfoTbVisibility;
            }
            set
            {
                if (_levelInfoTbVisibility == value)
                {
                    return;
                }
                _levelInfoTbVisibility = value;
                NotifyOfPropertyChange(() => LevelInfoTbVisibility);
            }
        }
        #endregion

        #region override   
        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="projectEditInfo">项目编辑信息</param>
        /// <param name="tableId">表id</param>
        public virtual void Init(ProjectEditInfo projectEditInfo,string tableId)
        {
            // Stored first because ConfirmSave later needs both to locate the target table.
            _projectEditInfo = projectEditInfo;
            _tableId = tableId;

            // Hides the type, level and speciality sections, so only the category selector shows
            // until the change handlers reveal them.
            QyTypeVisibility = Visibility.Collapsed;
            QyLevelVisibility = Visibility.Collapsed;
            SpecialitiesVisibility = Visibility.Collapsed;
            //找到资质类别根节点
            SelectInfo item = CurrentProjectInfo.SelectList.FirstOrDefault(a => a.Id == _rootId);
            // If the root node is absent, the category list stays null and nothing else is loaded.
            if (item != null)
            {
                // Copies the options, so adding to or removing from the bound list leaves the
                // node's own list unchanged, and the new reference always triggers notification.
                QualificationsEngineersList = new List<OptionInfo>(item.OptionList);
                QualificationsEngineersInfo = QualificationsEngineersList.FirstOrDefault();
                // Called explicitly because assigning QualificationsEngineersInfo does not run
                // this handler. The call loads types and levels for the default category.
                ChangedQualificationsEngineers();
            }
         
        }
        /// <summary>
        ///资质类别发生改变
        /// </summary>
        public virtual void ChangedQualificationsEngineers()
        {
            // Without a selected category nothing is loaded, and the type section stays hidden.
            if (QualificationsEngineersInfo != null)
            {
                //根据资质类别，找到对应的资质类型
                SelectInfo item = CurrentProjectInfo.SelectList.FirstOrDefault(a => a.Name == QualificationsEngineersInfo.Value && a.PId == _rootId);
                if (item != null)
                {
                    QyTypeList = new List<OptionInfo>(item.OptionList);
                }
                //找到资质级别
                SelectInfo item2 = CurrentProjectInfo.SelectList.FirstOrDefault(a => a.Id == "20312D28-BFAB-43E2-A28A-FB03FD9A755E");
                if (item2 != null)
                {
                    QyLevelList = new List<OptionInfo>(item2.OptionList);
                }
                // Revealed even when no type node was found. In that case the list shown is
                // whatever was loaded before, or null.
                QyTypeVisibility = Visibility.Visible;

            }
        }
        /// <summary>
        ///资质类型发生改变
        /// </summary>
        public virtual void ChangedQualificationsEngineersType()
        {
            // Nothing happens until a type is chosen. Init never chooses one and no method here
            // calls this handler, so it runs only when called from outside this class.
            if (QyTypeInfo != null)
            {
                //根据资质类型，找到对应的专业，优先按资质类型查找，找不到时按资质类别查找
                SelectInfo item = CurrentProjectInfo.SelectList.FirstOrDefault(a => a.Name == "注册" + QyTypeInfo.Value);
                // Example: for a type whose Value is T, the code first seeks a node named 注册T. If
                // none exists, it seeks 注册 followed by the category's Value instead.
                if (item == null)
                {
                    item = CurrentProjectInfo.SelectList.FirstOrDefault(a => a.Name == "注册" + QualificationsEngineersInfo.Value);
                }
         
                SpecialitiesVisibility = Visibility.Visible;
                if (item != null)
                {
                    // A single-entry list is preselected so the user need not pick. With zero or
                    // several entries the selection is cleared, so a speciality chosen under
                    // another type does not carry over.
                    SpecialitiesList = new List<OptionInfo>(item.OptionList);
                    //专业个数为1的时候，默认选中第一个专业
                    if (SpecialitiesList != null && SpecialitiesList.Count == 1)
                    {
                        SpecialitiesInfo = SpecialitiesList.FirstOrDefault();
                    }
                    else
                    {
                        SpecialitiesInfo = null;
                    }
                    // Its setter also collapses the free-text speciality box.
                    SpecialitiesComboxVisibility = Visibility.Visible;                   
                    QyLevelIdx = 4;//默认选中甲级
                    SpecialitiesIdx = 2;//默认选中建筑工程
                }
                else
                { //没有专业的时候,使用文本输入框模式
                    QyLevelIdx = 4;//默认选中甲级
                    SpecialitiesIdx = 2;//默认选中建筑工程
                    // Clearing both the list and the selection makes ConfirmSave take the
                    // speciality value from ZyInfo.
                    SpecialitiesList = null;
                    SpecialitiesInfo = null;
                    // The combo setter does not reopen the text box when given Collapsed, so the
                    // next line shows it explicitly.
                    SpecialitiesComboxVisibility = Visibility.Collapsed;
                    ZyInfoVisibility = Visibility.Visible;
                }
              

            }
        }
        /// <summary>
        /// 级别发生了改变
        /// </summary>
        public virtual void ChangedLevel()
        {
        }

        /// <summary>
        /// 专业发生了改变
        /// </summary>
        public virtual void ChangedSpecialitie()
        {

        }

        /// <summary>
        /// 行业类型发生了改变
        /// </summary>
        public virtual void ChangedIndustry()
        {
        }

        #region 所属行业

        /// <summary>
        /// Starts Collapsed, and no method of this class changes it.
        /// </summary>
        private Visibility _IndustryVisibility = Visibility.Collapsed;

        public Visibility IndustryVisibility
        {
            get
            {
                return _IndustryVisibility;
            }
            set
            {
                if (_IndustryVisibility == value)
                {
                    return;
                }
                _IndustryVisibility = value;
                NotifyOfPropertyChange(() => IndustryVisibility);
            }
        }

        /// <summary>
        /// 选中专业
        /// </summary>
        private int _IndustryIdx = 0;

        public int IndustryIdx
        {
            get
            {
                return _IndustryIdx;
            }
            set
            {
                if (_IndustryIdx == value)
                {
                    return;
                }
                _IndustryIdx = value;
                NotifyOfPropertyChange(() => IndustryIdx);
            }
        }

        /// <summary>
        /// 工程类型列表
        /// </summary>
        private List<OptionInfo> _IndustryList;

        public List<OptionInfo> IndustryList
        {
            get
            {
                return _IndustryList;
            }
            set
            {
                if (object.Equals(_IndustryList, value))
                {
                    return;
                }
                _IndustryList = value;
                NotifyOfPropertyChange(() => IndustryList);
            }
        }

        /// <summary>
        /// 选中的工程类型
        /// </summary>
        private OptionInfo _IndustryInfo;

        public OptionInfo IndustryInfo
        {
            get
            {
                return _IndustryInfo;
            }
            set
            {
                if (object.Equals(_IndustryInfo, value))
                {
                    return;
                }
                _IndustryInfo = value;
                NotifyOfPropertyChange(() => IndustryInfo);
            }
        }
        /// <summary>
        /// "所属行业"文本框内容
        /// </summary>
        private string _IndustryTitle = "所属行业：";

        public string IndustryTitle
        {
            get
            {
                return _IndustryTitle;
            }
            set
            {
                if (string.Equals(_IndustryTitle, value, StringComparison.Ordinal))
                {
                    return;
                }
                _IndustryTitle = value;
                NotifyOfPropertyChange(() => IndustryTitle);
            }
        }

        #endregion
        /// <summary>
        /// 保存项目经理
        /// </summary>
        public virtual void ConfirmSave()
        {
            // && binds tighter than ||, so this reads: category missing, or type missing, or combo
            // box visible with no speciality chosen. These repeat Check's first three tests but
            // return silently, without a warning.
            if (QualificationsEngineersInfo == null || QyTypeInfo == null || SpecialitiesComboxVisibility == Visibility.Visible && SpecialitiesInfo == null)
            {
                return;
            }
            
            // A table id with no matching table leaves the project unchanged and shows no message.
            ProjectTable projectTable = _projectEditInfo.AllProjectTableList.FirstOrDefault(a => a.Id == _tableId);
            if (projectTable == null)
            {
                return;
            }
            // Creates the row collection on first use, so the duplicate test and the Add below
            // have a collection to work with.
            if (projectTable.TabRows == null)
            {
                projectTable.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
            }
            //插入一行数据
            ProjectSpecializedRowInfo projectSpecializedRowInfo = new ProjectSpecializedRowInfo();

            // Each new row gets a fresh GUID string as its id.
            projectSpecializedRowInfo.RowId = Guid.NewGuid().ToString();

            // Cells for the new row are gathered here and attached only if the row turns out not
            // to be a duplicate.
            ObservableDictionary<string, ProjectSpecializedInfo> tabInfos = new ObservableDictionary<string, ProjectSpecializedInfo>();

            //资质类别，资质类型，资质级别，资质专业
            Dictionary<string, string> Dirow = new Dictionary<string, string>();
            string levelInfo = "资质类别";
            // These four keys must equal the Names of the table's columns, because the fill loop
            // below copies a value only into a column whose Name matches a key.
            Dirow.Add(levelInfo, QualificationsEngineersInfo.Value);
            Dirow.Add("资质类型", QyTypeInfo.Value);
            if (QyLevelInfo != null)
            {
                Dirow.Add("资质级别", QyLevelInfo.Value);
            }
            else
            {
                // Falls back to the free-text level; if nothing was entered, the entry is null.
                Dirow.Add("资质级别", LevelInfo);
            }
            // Same preference as the level: a chosen speciality wins over the ZyInfo text.
            if (SpecialitiesInfo != null)
            {
                Dirow.Add("资质专业", SpecialitiesInfo.Value);
            }
            else
            {
                Dirow.Add("资质专业", ZyInfo);
            }

            // A row counts as a duplicate when, for each of the four entries, some cell in that
            // row has an equal Name and a Value equal under ==. Example: entries 资质类别=A, 资质类型=B,
            // 资质级别=C, 资质专业=D match an existing row holding those four name/value pairs, even if
            // that row has extra columns.
            if (projectTable.TabRows != null && projectTable.TabRows.Count > 0 &&
                   projectTable.TabRows.Any(x => Dirow.All(y => x.TabRows.Values.Any(z => z.Name == y.Key && z.Value == y.Value))
                  == true))
            {
                // Builds the warning from non-empty entries only, in the map's enumeration order.
                // For example, A and B with an empty level and speciality give
                // 资质类型：资质类别(A)，资质类型(B)， followed by 已存在资质中. No row is added in this branch.
                StringBuilder wan = new StringBuilder();
                wan.Append("资质类型：");
                foreach (var kv in Dirow)
                {
                    if (!string.IsNullOrEmpty(kv.Value))
                    {
                        wan.Append(kv.Key + "(" + kv.Value + ")，");
                    }
                }
                wan.Append("已存在资质中");
                MessageBoxService.Warning(wan.ToString());
            }
            else
            {
                // Builds one cell per table column, keyed by column Id, copying Name, Id and
                // WordShowIdx. Columns whose Name is not one of the four keys get a cell with no
                // value assigned.
                foreach (var item in projectTable.TabColumns)
                {
                    ProjectSpecializedInfo tableColumnInfo = new ProjectSpecializedInfo();

                    tableColumnInfo.Name = item.Name;
                    tableColumnInfo.Id = item.Id;
                    tableColumnInfo.WordShowIdx = item.WordShowIdx;
                    if (Dirow.ContainsKey(item.Name))
                    {
                        tableColumnInfo.Value = Dirow[item.Name];
                    }
                    tabInfos.Add(item.Id, tableColumnInfo);
                }
                projectSpecializedRowInfo.TabRows = tabInfos;

                // Appending to the table's TabRows is the step that puts the new row into the
                // edited project.
                projectTable.TabRows.Add(projectSpecializedRowInfo);
            }
           
        }
        //检查
        public virtual bool Check()
        {
            // Check warns about the first missing input and returns false, stopping Confirm before
            // anything is saved. The order of the tests decides which message the user sees.
            if (QualificationsEngineersInfo == null)
            {
                MessageBoxService.Warning("请选择资质类别");
                return false;
            }
            if (QyTypeInfo == null)
            {
              
                // The message is built from the label text, so a derived dialog that changes
                // TypeLabelText also changes this warning.
                MessageBoxService.Warning("请选择" + TypeLabelText.Replace("：","").Replace("：","")+ "类型");
                return false;
            }
            if (SpecialitiesComboxVisibility == Visibility.Visible && SpecialitiesInfo == null)
            {
                MessageBoxService.Warning("请选择专业");
                return false;
            }
            // The free-text speciality is required only while its text box is shown, which is the
            // no-list branch of ChangedQualificationsEngineersType.
            if (ZyInfoVisibility == Visibility.Visible && string.IsNullOrEmpty(ZyInfo))
            {
                MessageBoxService.Warning("请输入注册专业");
                return false;
            }
            return true;
        }

        #endregion
        #region 事件
        /// <summary>
        /// 取消
        /// </summary>
        public void Cancel()
        {
            // Closes without a result, and nothing is saved.
            TryCloseAsync();
        }
        /// <summary>
        /// 确定
        /// </summary>
        public void Confirm()
        {
            // Validation runs first, so the silent guards at the top of ConfirmSave are normally
            // already satisfied.
            if (Check() == false)
            {
                return;
            }
            ConfirmSave();
            // Closes with true after ConfirmSave returns, including when ConfirmSave only warned
            // about a duplicate and added no row.
            TryCloseAsync(true);
        }
        #endregion

    }
}
