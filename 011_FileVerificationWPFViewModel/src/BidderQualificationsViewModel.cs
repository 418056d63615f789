/*
 * Drives a dialog where the user picks a qualification name, a category, a specialty and a level
 * through cascading combo boxes, then appends those picks as a new row to one table of the project
 * being edited. Init receives the project and a table id, fills the name list from the option set
 * whose Id equals RootId, and loads the categories of the first name. The change handlers are
 * called with the sender combo box; each reloads the next list down from
 * CurrentProjectInfo.SelectList and toggles which sections are visible. Some Visibility properties
 * come in pairs, where setting a combo box's visibility flips its text box partner.
 * BtnConfirm_Click checks the choices, and MergeTable turns them into a name-to-value row, rejects
 * a duplicate of an existing row, and maps the row onto the table's columns; Init must run first,
 * because MergeTable reads the project and table id that Init stores.
 */
namespace FileVerification.WPF.ViewModel
{
    using FileVerification.Common;
    using FileVerification.Model;
    using FileVerification.WPF.ViewModelBase;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Text;
    using System.Windows;
    using System.Windows.Controls;
    using Caliburn.Micro;
    using FileVerification.Business.Interface;

    /// <summary>
    /// 招标人资质ViewModel
    /// </summary>
    public class BidderQualificationsViewModel : BaseViewModel
    {
        #region 字段

        #region  资质名称
        /// <summary>
        ///  根Id
        /// </summary>
        private string _RootId;

        /// <summary>
        /// 页面标题
        /// </summary>
        private string _Title;


        /// <summary>
        /// 资质list集合
        /// </summary>
        private List<OptionInfo> _QualificationsList;


        /// <summary>
        /// 资质info
        /// </summary>
        private OptionInfo _QualificationsInfo;


        /// <summary>
        /// 资质类型集集合
        /// </summary>
        private List<OptionInfo> _QyTypeList;


        /// <summary>
        /// 资质类型info
        /// </summary>
        private OptionInfo _QyTypeInfo;

        /// <summary>
        /// 证书等级类型--1.资质类型
        /// </summary>
        private Visibility _QyTypeVisibility;

        /// <summary>
        /// 资质类型--资质类型--下拉
        /// </summary>
        private string _TypeInfo;

        /// <summary>
        /// 证书等级类型--2.资质类型--下拉
        /// </summary>
        private Visibility _TypeInfoComboxVisibility;

        /// <summary>
        /// 证书等级类型--3.资质类型--文本
        /// </summary>
        private Visibility _TypeInfoTbVisibility;


        /// <summary>
        /// 资质类型--等级--下拉
        /// </summary>
        private string _LevelInfo;

        /// <summary>
        /// 证书等级类型--3.资质类型--下拉
        /// </summary>
        private Visibility _LevelInfoComboxVisibility;

        /// <summary>
        /// 证书等级类型--3.资质类型--文本
        /// </summary>
        private Visibility _LevelInfoTbVisibility;


        /// <summary>
        /// 资质等级--资质等级list集合
        /// </summary>
        private List<OptionInfo> _QyLevelList;


        /// <summary>
        /// 资质等级--资质等级info
        /// </summary>
        private OptionInfo _QyLevelInfo;


        /// <summary>
        ///  资质等级--等级--显示
        /// </summary>
        private Visibility _QyLevelVisibility;

        /// <summary>
        /// 表Id
        /// </summary>
        protected string _tableId;

        /// <summary>
        /// 项目编辑信息
        /// </summary>
        protected ProjectEditInfo _projectEditInfo;

        #endregion

        #region  资质专业类别

        /// <summary>
        /// 资质专业类别--等级list集合
        /// </summary>
        private List<OptionInfo> _QySpecList;

        /// <summary>
        /// 资质专业类别--info
        /// </summary>
        private OptionInfo _QySpecInfo;

        /// <summary>
        /// 资质专业类别--显示或隐藏
        /// </summary>
        private Visibility _QySpecVisibility;

        /// <summary>
        /// 资质专业类别--下拉控件显示
        /// </summary>
        private Visibility _SpecComboxVisibility;

        #endregion
        #endregion

        #region  构造函数

        /// <summary>
        /// Both services go to BaseViewModel; the warnings in BtnConfirm_Click and the duplicate
        /// error in MergeTable are shown through the MessageBoxService it exposes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public BidderQualificationsViewModel(IWindowManager windowManager, IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        {
            // RootId is the Id of the option set that lists the qualification names; Init matches
            // it against each SelectList entry's Id, and category sets are found as entries whose
            // PId equals it. The field is written directly, so no change notification is raised
            // during construction.
            this._RootId = "9132D685-3E9A-0001-8AA8-20A841AFC2D0";
            this._Title = "招标人资质";
        }

        #endregion

        #region  定义属性
        /// <summary>
        /// 根Id
        /// </summary>
        protected string RootId
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _RootId;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Ordinal comparison, so a value that differs only in letter case counts as a
                // change and notifies; an equal value returns before the field is touched.
                if (string.Equals(_RootId, value, StringComparison.Ordinal))
                {
                    return;
                }

                _RootId = value;
                this.OnPropertyChanged(t => t.RootId);
            }
        }
        /// <summary>
        /// 页面标题
        /// </summary>
        public string Title
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _Title;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (string.Equals(_Title, value, StringComparison.Ordinal))
                {
                    return;
                }

                _Title = value;
                this.OnPropertyChanged(t => t.Title);
            }
        }


        /// <summary>
        /// 资质名称集合--list
        /// </summary>
        public List<OptionInfo> QualificationsList
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _QualificationsList;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // object.Equals on a List compares references, so each new List built by Init and
                // the change handlers raises a notification even when its items match the old
                // list's items.
                if (object.Equals(_QualificationsList, value))
                {
                    return;
                }

                _QualificationsList = value;
                this.OnPropertyChanged(m => m.QualificationsList);
            }
        }

        /// <summary>
        /// 资质名称--info
        /// </summary>
        public OptionInfo QualificationsInfo
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _QualificationsInfo;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Equality here follows whatever Equals OptionInfo defines; setting null over null
                // returns early without a notification.
                if (object.Equals(_QualificationsInfo, value))
                {
                    return;
                }
                _QualificationsInfo = value;
                this.OnPropertyChanged(m => m.QualificationsInfo);
            }
        }

        /// <summary>
        /// 资质类别集合--list
        /// </summary>
        public List<OptionInfo> QyTypeList
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _QyTypeList;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (object.Equals(_QyTypeList, value))
                {
                    return;
                }

                _QyTypeList = value;
                this.OnPropertyChanged(m => m.QyTypeList);
            }
        }

        /// <summary>
        /// 资质类别--info
        /// </summary>
        public OptionInfo QyTypeInfo
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _QyTypeInfo;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (object.Equals(_QyTypeInfo, value))
                {
                    return;
                }
                _QyTypeInfo = value;
                // QyTypeInfo is the selected category that BtnConfirm_Click and MergeTable read,
                // while ChangeQyType works from the combo box's SelectedValue instead.
                this.OnPropertyChanged(m => m.QyTypeInfo);
            }
        }

        /// <summary>
        /// 证书等级类型--1.资质类型--显示或隐藏
        /// </summary>
        public Visibility QyTypeVisibility
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _QyTypeVisibility;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (_QyTypeVisibility == value)
                {
                    return;
                }

                _QyTypeVisibility = value;
                this.OnPropertyChanged(m => m.QyTypeVisibility);
            }
        }


        /// <summary>
        /// 证书等级类型--2.资质类型--下拉
        /// </summary>
        public string TypeInfo
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _TypeInfo;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (string.Equals(_TypeInfo, value, StringComparison.Ordinal))
                {
                    return;
                }
                _TypeInfo = value;
                this.OnPropertyChanged(m => m.TypeInfo);
            }
        }

        /// <summary>
        /// 证书等级类型--下拉--显示或隐藏
        /// </summary>
        public Visibility TypeInfoComboxVisibility
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _TypeInfoComboxVisibility;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (_TypeInfoComboxVisibility == value)
                {
                    return;
                }

                _TypeInfoComboxVisibility = value;
                this.OnPropertyChanged(m => m.TypeInfoComboxVisibility);

                // Keeps the category combo box and its text box mutually exclusive: Visible here
                // makes the text box Collapsed, and Collapsed or Hidden here makes it Visible. The
                // partner is recomputed only when this value actually changes, because the
                // equality check above returns first.
                TypeInfoTbVisibility = value == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;

            }
        }

        /// <summary>
        /// 证书等级类型--3.资质类型--文本--显示或隐藏
        /// </summary>
        public Visibility TypeInfoTbVisibility
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _TypeInfoTbVisibility;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (_TypeInfoTbVisibility == value)
                {
                    return;
                }
                _TypeInfoTbVisibility = value;
                this.OnPropertyChanged(m => m.TypeInfoTbVisibility);
            }
        }

        /// <summary>
        /// 证书等级类型---3资质类型--下拉赋值
        /// </summary>
        public string LevelInfo
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _LevelInfo;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (string.Equals(_LevelInfo, value, StringComparison.Ordinal))
                {
                    return;
                }
                _LevelInfo = value;
                this.OnPropertyChanged(m => m.LevelInfo);
            }
        }

        /// <summary>
        /// 证书等级类型--3.资质类型--下拉--显示或隐藏
        /// </summary>
        public Visibility LevelInfoComboxVisibility
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _LevelInfoComboxVisibility;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (_LevelInfoComboxVisibility == value)
                {
                    return;
                }

                _LevelInfoComboxVisibility = value;
                this.OnPropertyChanged(m => m.LevelInfoComboxVisibility);

                // Same pairing as for the category inputs: the level text box is shown exactly
                // when this combo box is not Visible, and only recomputed on a real change.
                LevelInfoTbVisibility = value == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        /// <summary>
        /// 证书等级类型--3.资质类型--文本框--显示或隐藏
        /// </summary>
        public Visibility LevelInfoTbVisibility
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _LevelInfoTbVisibility;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (_LevelInfoTbVisibility == value)
                {
                    return;
                }

                _LevelInfoTbVisibility = value;
                this.OnPropertyChanged(m => m.LevelInfoTbVisibility);
            }
        }

        /// <summary>
        /// 证书等级类型--资质类型--等级固化
        /// </summary>
        public List<OptionInfo> QyLevelList
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _QyLevelList;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (object.Equals(_QyLevelList, value))
                {
                    return;
                }

                _QyLevelList = value;
                this.OnPropertyChanged(m => m.QyLevelList);
            }
        }


        /// <summary>
        /// 证书等级类型--资质类型--等级
        /// </summary>
        public OptionInfo QyLevelInfo
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _QyLevelInfo;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (object.Equals(_QyLevelInfo, value))
                {
                    return;
                }
                _QyLevelInfo = value;
                // ChangeQyType clears this for every category except 其它, and BtnConfirm_Click
                // requires it before MergeTable runs.
                this.OnPropertyChanged(m => m.QyLevelInfo);
            }
        }

        /// <summary>
        /// 证书等级类型--资质类型--等级--显示或隐藏
        /// </summary>
        public Visibility QyLevelVisibility
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _QyLevelVisibility;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (_QyLevelVisibility == value)
                {
                    return;
                }

                _QyLevelVisibility = value;
                this.OnPropertyChanged(m => m.QyLevelVisibility);
            }
        }

        #region  专业类别属性
        /// <summary>
        /// 证书等级类型--资质类型--专业类别--list
        /// </summary>
        public List<OptionInfo> QySpecList
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _QySpecList;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (object.Equals(_QySpecList, value))
                {
                    return;
                }

                _QySpecList = value;
                this.OnPropertyChanged(m => m.QySpecList);
            }
        }

        /// <summary>
        /// 证书等级类型--资质类型--专业类别--选中
        /// </summary>
        public OptionInfo QySpecInfo
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _QySpecInfo;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (object.Equals(_QySpecInfo, value))
                {
                    return;
                }
                _QySpecInfo = value;
                // ChangeQySpec reads LevelId from this selection to find the level list, and the
                // default branch of ChangeQyType clears it.
                this.OnPropertyChanged(m => m.QySpecInfo);
            }
        }

        /// <summary>
        /// 证书等级类型--资质类型--专业类别--显示或隐藏
        /// </summary>
        public Visibility QySpecVisibility
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _QySpecVisibility;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (_QySpecVisibility == value)
                {
                    return;
                }

                _QySpecVisibility = value;
                this.OnPropertyChanged(m => m.QySpecVisibility);
            }
        }

        /// <summary>
        /// 证书等级类型--资质类型--专业类别--下拉控件
        /// </summary>
        public Visibility SpecComboxVisibility
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _SpecComboxVisibility;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (_SpecComboxVisibility == value)
                {
                    return;
                }

                _SpecComboxVisibility = value;
                this.OnPropertyChanged(m => m.SpecComboxVisibility);
            }
        }
        #endregion
        #endregion

        #region  页面控件事件

        /// <summary>
        /// Closes without a dialog result and without calling MergeTable, so the table is left
        /// unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void BtnClose_Click()
        {
            this.TryCloseAsync();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void BtnConfirm_Click()
        {
            // Checks run in dialog order: name, then category, then specialty, then level. Only the
            // first missing choice is reported, and the dialog stays open. The specialty choice is
            // checked only for the four categories that store one.
            if (this.QualificationsInfo == null)
            {
                this.MessageBoxService.Warning("请选择资质名称");
                return;
            }
            if (this.QyTypeInfo == null)
            {
                this.MessageBoxService.Warning("请选择资质类别");
                return;
            }
            // QyTypeInfo cannot be null here because of the check above. Example: category 其它 with
            // no specialty passes this check, while 公路 with no specialty stops here.
            if (this.QySpecInfo == null && new[] { "企业", "房建市政", "公路", "水利" }.Contains(this.QyTypeInfo.Value))
            {
                this.MessageBoxService.Warning("请选择资质专业类别");
                return;
            }
            if (this.QyLevelInfo == null)
            {
                this.MessageBoxService.Warning("请选择资质等级");
                return;
            }
            // The row is written into the table first; the dialog is then closed with a true
            // result.
            this.MergeTable();
            this.TryCloseAsync(true);
        }

        #endregion

        #region  处理本地缓存数据

        /// <summary>
        /// 初始化数据
        /// </summary>
        /// <param name="projectEditInfo"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void Init(ProjectEditInfo projectEditInfo, string tableId)
        {
            // Stored for MergeTable, which looks the table up by this id in AllProjectTableList
            // when the user confirms.
            this._projectEditInfo = projectEditInfo;
            this._tableId = tableId;

            // Every cascading section starts collapsed; only the category section is reopened
            // below, and only when a name list with at least one entry exists.
            this.QyTypeVisibility = Visibility.Collapsed;
            this.QySpecVisibility = Visibility.Collapsed;
            this.SpecComboxVisibility = Visibility.Collapsed;
            this.QyLevelVisibility = Visibility.Collapsed;

            // If no entry has the root Id, every section stays collapsed and QualificationsList
            // keeps whatever it held before.
            SelectInfo QualificationsRoot = base.CurrentProjectInfo.SelectList.FirstOrDefault(a => a.Id == this.RootId);
            if (QualificationsRoot != null)
            {
                // A new List is built from OptionList, so the dialog's list object is separate
                // from the one held by the SelectInfo.
                this.QualificationsList = new List<OptionInfo>(QualificationsRoot.OptionList);
                // The first name is preselected so that its categories can be loaded at once; an
                // empty option list leaves QualificationsInfo null and skips that step.
                this.QualificationsInfo = this.QualificationsList.FirstOrDefault();
                if (this.QualificationsInfo != null)
                {
                    // Categories live in the entry whose Name equals the chosen name's Value and
                    // whose PId is RootId; a name with Value A is matched to the entry named A
                    // under the root.
                    SelectInfo QyTypeInfo = base.CurrentProjectInfo.SelectList.FirstOrDefault(a => a.Name == this.QualificationsInfo.Value && a.PId == this.RootId);
                    if (QyTypeInfo != null)
                    {
                        this.QyTypeList = new List<OptionInfo>(QyTypeInfo.OptionList);
                    }
                    // The category section is shown even when no category entry matched, in which
                    // case QyTypeList keeps whatever it held before.
                    this.QyTypeVisibility = Visibility.Visible;
                    this.TypeInfoComboxVisibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// 联动事件
        /// </summary>
        /// <param name="obj"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ChangedQualifications(object obj)
        {
            // The sender is passed in; anything other than a ComboBox is ignored.
            ComboBox QualificationsCb = obj as ComboBox;
            if (QualificationsCb != null)
            {
                //联动事件
                if (QualificationsCb.SelectedValue != null)
                {

                    // Same name-to-category lookup as in Init, but keyed on the combo box's
                    // SelectedValue turned into a string.
                    SelectInfo QyTypeInfo = base.CurrentProjectInfo.SelectList.FirstOrDefault(a => a.Name == QualificationsCb.SelectedValue.ToString() && a.PId == this.RootId);
                    this.QyTypeVisibility = Visibility.Visible;
                    // When the chosen name has categories, the category combo box is shown and the
                    // level section stays hidden until a category, and for most categories a
                    // specialty, leads to a level list.
                    if (QyTypeInfo != null)
                    {
                        this.QyTypeList = new List<OptionInfo>(QyTypeInfo.OptionList);
                        this.TypeInfoComboxVisibility = Visibility.Visible;
                        this.LevelInfoTbVisibility = Visibility.Collapsed;
                        this.QyLevelVisibility = Visibility.Collapsed;
                    }
                    else
                    {
                        // A name with no category entry goes straight to the level section;
                        // collapsing both combo boxes makes their setters show the matching text
                        // boxes instead.
                        this.QyLevelVisibility = Visibility.Visible;
                        this.TypeInfoComboxVisibility = Visibility.Collapsed;
                        this.LevelInfoComboxVisibility = Visibility.Collapsed;
                    }

                }
                else
                {
                    // Clearing the name hides the three lower sections and drops their option
                    // lists.
                    this.QyTypeVisibility = Visibility.Collapsed;
                    this.QyLevelVisibility = Visibility.Collapsed;
                    this.QySpecVisibility = Visibility.Collapsed;
                    this.QyTypeList = null;
                    this.QyLevelList = null;
                    this.QySpecList = null;
                }

            }
        }

        /// <summary>
        /// 资质类型联动事件
        /// </summary>
        /// <param name="obj"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ChangeQyType(object obj)
        {
            var QyTypeCb = obj as ComboBox;
            if (QyTypeCb != null && QyTypeCb.SelectedValue != null)
            {
                // The handler does nothing when no selection is present.
                switch (QyTypeCb.SelectedValue.ToString())
                {
                    // Each of the four categories that carry a specialty loads its specialty list
                    // from a fixed SelectInfo Id; the same four values are checked in
                    // BtnConfirm_Click and written as their own column by MergeTable.
                    case "企业":
                        SelectInfo qyQySpeInfo = base.CurrentProjectInfo.SelectList.FirstOrDefault(a => a.Id == "1f8d0d90-2161-41f0-ab61-5639c8191ce0");
                        this.QySpecList = new List<OptionInfo>(qyQySpeInfo.OptionList);
                        break;
                    case "房建市政":
                        qyQySpeInfo = base.CurrentProjectInfo.SelectList.FirstOrDefault(a => a.Id == "b76592d0-9913-4394-af2a-fbae8d421182");
                        this.QySpecList = new List<OptionInfo>(qyQySpeInfo.OptionList);
                        break;
                    case "公路":
                        qyQySpeInfo = base.CurrentProjectInfo.SelectList.FirstOrDefault(a => a.Id == "277299e2-f0fc-4616-b705-3de57a61f519");
                        this.QySpecList = new List<OptionInfo>(qyQySpeInfo.OptionList);
                        break;
                    case "水利":
                        qyQySpeInfo = base.CurrentProjectInfo.SelectList.FirstOrDefault(a => a.Id == "4f079939-3c65-4d87-aa8e-921dffca9305");
                        this.QySpecList = new List<OptionInfo>(qyQySpeInfo.OptionList);
                        break;
                    case "其它":
                        // This category has no specialty step: its level list comes from a fixed
                        // Id, and the level section and combo box are shown at once.
                        SelectInfo qyQyLevelInfo = base.CurrentProjectInfo.SelectList.FirstOrDefault(a => a.Id == "231c93f4-85fb-49ba-8772-655eace83ebd");
                        if (qyQyLevelInfo != null)
                        {
                            this.QyLevelList = new List<OptionInfo>(qyQyLevelInfo.OptionList);
                        }
                        this.QyLevelVisibility = Visibility.Visible;
                        this.LevelInfoComboxVisibility = Visibility.Visible;
                        break;
                    default:
                        // Any category value outside the listed cases clears both the specialty
                        // list and its selection.
                        this.QySpecList = null;
                        this.QySpecInfo = null;
                        break;
                }
                // The specialty section is made visible after every branch, including 其它 and the
                // default branch, where no new specialty list is loaded.
                this.SpecComboxVisibility = Visibility.Visible;
                this.QySpecVisibility = Visibility.Visible;

                // Levels depend on the specialty, so for any category except 其它 the old level list
                // and choice are dropped, and ChangeQySpec reloads them once a specialty is
                // picked. Example: switching from 其它 to 公路 clears QyLevelInfo, so confirming
                // without new picks shows a warning.
                if (QyTypeCb.SelectedValue.ToString() != "其它")
                {
                    this.QyLevelList = null;
                    this.QyLevelInfo = null;
                }
            }
        }

        /// <summary>
        /// 资质专业类别选中事件
        /// </summary>
        /// <param name="obj"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ChangeQySpec(object obj)
        {
            // Only acts when called with a ComboBox.
            ComboBox SpecCb = obj as ComboBox;
            if (SpecCb != null)
            {
                // Both the combo box selection and QySpecInfo must be set. The level set is found
                // through QySpecInfo.LevelId, not the combo box value, so QySpecInfo must already
                // hold the new specialty when this runs.
                if (SpecCb.SelectedValue != null && this.QySpecInfo != null)
                {
                    string levelId = this.QySpecInfo.LevelId;
                    SelectInfo QyLevelInfo = base.CurrentProjectInfo.SelectList.FirstOrDefault(a => a.Id == levelId);
                    // If no entry has that LevelId, QyLevelList keeps its earlier value while the
                    // level section is still shown.
                    if (QyLevelInfo != null)
                    {
                        this.QyLevelList = new List<OptionInfo>(QyLevelInfo.OptionList);
                    }
                    this.QyLevelVisibility = Visibility.Visible;
                    this.LevelInfoComboxVisibility = Visibility.Visible;
                }
                else
                {
                    // With no specialty chosen, the level section is hidden and its option list
                    // dropped.
                    this.QyLevelVisibility = Visibility.Collapsed;
                    this.QyLevelList = null;
                }
            }
        }

        /// <summary>
        /// 组装加写入数据
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MergeTable()
        {
            // Uses the table id stored by Init; when the project has no table with that id,
            // nothing is written and no message is shown.
            var table = this._projectEditInfo.AllProjectTableList.FirstOrDefault(a => a.Id == this._tableId);
            if (table == null)
            {
                return;
            }

            // A table without rows gets an empty collection, so the duplicate check and the Add at
            // the end have a collection to work on.
            if (table.TabRows == null)
            {
                table.TabRows =
                    new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
            }

            // Each new row gets a fresh GUID string as its RowId.
            var x = new ProjectSpecializedRowInfo();
            x.RowId = Guid.NewGuid().ToString();
            var newDictionary = new ObservableDictionary<string, ProjectSpecializedInfo>();
            // Maps a column name to the chosen value. The specialty is stored under the category's
            // own name: category 水利 with specialty S adds the pair 水利 mapped to S, next to the
            // name, category and level pairs.
            Dictionary<string, string> row = new Dictionary<string, string>();
            row.Add("资质名称", this.QualificationsInfo.Value);
            if (this.QyTypeInfo != null)
            {
                row.Add("资质类别", QyTypeInfo.Value);
                switch (QyTypeInfo.Value)
                {
                    case "企业":
                        row.Add("企业", this.QySpecInfo.Value);
                        break;
                    case "房建市政":
                        row.Add("房建市政", this.QySpecInfo.Value);
                        break;
                    case "公路":
                        row.Add("公路", this.QySpecInfo.Value);
                        break;
                    case "水利":
                        row.Add("水利", this.QySpecInfo.Value);
                        break;
                    default:
                        break;
                }
                // The level pair is added for every category, after the specialty pair when there
                // is one.
                row.Add("资质等级", this.QyLevelInfo.Value);
            }

            // A row counts as a duplicate when every pair in row is found among that existing
            // row's cells by Name and Value; extra cells in the existing row do not matter.
            // Example: with name A, category 其它 and level L, an existing row holding those three
            // cells plus any others matches, and nothing is added.
            if (table.TabRows != null && table.TabRows.Count > 0 && table.TabRows.Any(r => row.All(y => r.TabRows.Values.Any(z => z.Name == y.Key && z.Value == y.Value))))
            {
                // The error lists each pair as key:value followed by a bar, then asks the user to
                // choose other values.
                StringBuilder str = new StringBuilder();
                str.Append("当前填写以下数据已存在：");
                foreach (var y in row)
                {
                    str.Append(y.Key + ":" + y.Value + "|");
                }
                str.Append("，请选择其他的对比数据");
                this.MessageBoxService.Error(str.ToString());
                return;
            }

            // Cells are built from the table's columns, not from row: a column whose Name matches
            // a key gets that value, other columns' cells keep Value unset, and keys with no
            // matching column are not written.
            foreach (var i in table.TabColumns)
            {
                ProjectSpecializedInfo pInfo = new ProjectSpecializedInfo();
                pInfo.Name = i.Name;
                pInfo.Id = i.Id;
                pInfo.WordShowIdx = i.WordShowIdx;
                if (row.ContainsKey(i.Name))
                {
                    pInfo.Value = row[i.Name];
                }

                // Cells are keyed by column Id; if two columns share an Id, the first column's
                // cell is kept.
                if (!newDictionary.ContainsKey(i.Id))
                {
                    newDictionary.Add(i.Id, pInfo);
                }
            }
            // The row joins the table only after all of its cells are built.
            x.TabRows = newDictionary;
            table.TabRows.Add(x);
        }

        #endregion
    }
}
