/*
 * Backs a dialog where the user picks a qualification, then its type and level, and appends them
 * as one row to a project table. Init stores the project and target table id and fills the
 * qualification list from the shared CurrentProjectInfo.SelectList. ChangedQualifications and
 * ChangeQyType take the sending ComboBox and reload the dependent type and level lists, or switch
 * the type and level inputs to free text when the chosen qualification has no type list.
 * BtnConfirm_Click checks the visible selections and calls AddSpecialEqupment, which maps the
 * values onto the table's columns and rejects a row equal to an existing one. Init must run before
 * confirming, because the add step reads the fields Init sets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Caliburn.Micro;
using FileVerification.WPF.ViewModelBase;
using FileVerification.Model;
using System.Windows;
using FileVerification.Common;
using System.Windows.Controls;
using FileVerification.Business.Interface;

namespace FileVerification.WPF.ViewModel
{
   public class QualificationsViewModel : BaseViewModel
    {
        /// <summary>
        /// Set only by Init; AddSpecialEqupment searches its AllProjectTableList for the table to
        /// append to.
        /// </summary>
        private ProjectEditInfo _projectEditInfo;

        /// <summary>
        /// Id of the target table inside _projectEditInfo; if no table has this id, the add step
        /// does nothing.
        /// </summary>
        private string _tableId;

        #region 资质
        /// <summary>
        /// 资质列表
        /// </summary>
        private List<OptionInfo> qualificationsList;
        /// <summary>
        /// 资质列表
        /// </summary>
        public List<OptionInfo> QualificationsList
        {
            get { return qualificationsList; }
            set
            {
                // Lists compare by reference here, so assigning a new list with the same items
                // still raises a change notification.
                if (Equals(qualificationsList, value))
                {
                    return;
                }

                qualificationsList = value;
                OnPropertyChanged(() => QualificationsList);
            }
        }
       
        /// <summary>
        /// Selected qualification; null means none is chosen, and confirm rejects that.
        /// </summary>
        private OptionInfo qualificationsInfo;

        public OptionInfo QualificationsInfo
        {
            get { return qualificationsInfo; }
            set
            {
                if (Equals(qualificationsInfo, value))
                {
                    return;
                }

                qualificationsInfo = value;
                OnPropertyChanged(() => QualificationsInfo);
            }
        }

        /// <summary>
        /// 资质类型列表
        /// </summary>
        private List<OptionInfo> qyTypeList;
        /// <summary>
        /// 资质类型列表
        /// </summary>
        public List<OptionInfo> QyTypeList
        {
            get { return qyTypeList; }
            set
            {
                if (Equals(qyTypeList, value))
                {
                    return;
                }

                qyTypeList = value;
                OnPropertyChanged(() => QyTypeList);
            }
        }

        /// <summary>
        /// Selected type. Its LevelId names the SelectInfo that holds the level options (see
        /// ChangeQyType), and a null value selects the free-text branch in AddSpecialEqupment.
        /// </summary>
        private OptionInfo qyTypeInfo;

        public OptionInfo QyTypeInfo
        {
            get { return qyTypeInfo; }
            set
            {
                if (Equals(qyTypeInfo, value))
                {
                    return;
                }

                qyTypeInfo = value;
                OnPropertyChanged(() => QyTypeInfo);
            }
        }
        #endregion

        #region 资质类型
        /// <summary>
        /// Starts as Visibility.Visible, the enum's zero value, until Init collapses it.
        /// </summary>
        private Visibility qyTypeVisibility;

        public Visibility QyTypeVisibility
        {
            get
            {
                return qyTypeVisibility;
            }
            set
            {
                if (qyTypeVisibility == value)
                    return;
                qyTypeVisibility = value;
                OnPropertyChanged(() => QyTypeVisibility);
            }
        }

        /// <summary>
        /// Free-text type, written to the row only when QyTypeInfo is null; confirm never checks
        /// it.
        /// </summary>
        private string typeInfo;

        public string TypeInfo
        {
            get
            {
                return typeInfo;
            }
            set
            {
                if (string.Equals(typeInfo, value, StringComparison.Ordinal))
                    return;
                typeInfo = value;
                OnPropertyChanged(() => TypeInfo);
            }
        }
        /// <summary>
        /// Starts as Visibility.Visible, the enum's zero value, which matches TypeInfoTbVisibility
        /// starting Collapsed.
        /// </summary>
        private Visibility typeInfoComboxVisibility;

        public Visibility TypeInfoComboxVisibility
        {
            get
            {
                return typeInfoComboxVisibility;
            }
            set
            {
                if (typeInfoComboxVisibility == value)
                    return;
                typeInfoComboxVisibility = value;
                OnPropertyChanged(() => TypeInfoComboxVisibility);
                // Keeps the combo and text box exclusive: Visible gives the text box Collapsed,
                // while Collapsed or Hidden gives it Visible. Setting TypeInfoTbVisibility
                // directly does not change the combo.
                TypeInfoTbVisibility = (value == Visibility.Visible) ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        private Visibility typeInfoTbVisibility = Visibility.Collapsed;

        public Visibility TypeInfoTbVisibility
        {
            get
            {
                return typeInfoTbVisibility;
            }
            set
            {
                if (typeInfoTbVisibility == value)
                    return;
                typeInfoTbVisibility = value;
                OnPropertyChanged(() => TypeInfoTbVisibility);
            }
        }
        #endregion

        #region 资质等级
        private string levelInfo;

        public string LevelInfo
        {
            get
            {
                return levelInfo;
            }
            set
            {
                if (string.Equals(levelInfo, value, StringComparison.Ordinal))
                    return;
                levelInfo = value;
                OnPropertyChanged(() => LevelInfo);
            }
        }
        private Visibility levelInfoComboxVisibility;

        public Visibility LevelInfoComboxVisibility
        {
            get
            {
                return levelInfoComboxVisibility;
            }
            set
            {
                if (levelInfoComboxVisibility == value)
                    return;
                levelInfoComboxVisibility = value;
                OnPropertyChanged(() => LevelInfoComboxVisibility);
                // Same pairing as for the type inputs: a Visible level combo hides the level text
                // box, and any other value shows it.
                LevelInfoTbVisibility = (value == Visibility.Visible) ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        private Visibility levelInfoTbVisibility= Visibility.Collapsed;

        public Visibility LevelInfoTbVisibility
        {
            get
            {
                return levelInfoTbVisibility;
            }
            set
            {
                if (levelInfoTbVisibility == value)
                    return;
                levelInfoTbVisibility = value;
                OnPropertyChanged(() => LevelInfoTbVisibility);
            }
        }

        /// <summary>
        /// 资质等级列表
        /// </summary>
        private List<OptionInfo> qyLevelList;
        /// <summary>
        /// 资质等级列表
        /// </summary>
        public List<OptionInfo> QyLevelList
        {
            get { return qyLevelList; }
            set
            {
                if (Equals(qyLevelList, value))
                {
                    return;
                }

                qyLevelList = value;
                OnPropertyChanged(() => QyLevelList);
            }
        }

        private OptionInfo qyLevelInfo;

        public OptionInfo QyLevelInfo
        {
            get { return qyLevelInfo; }
            set
            {
                if (Equals(qyLevelInfo, value))
                {
                    return;
                }

                qyLevelInfo = value;
                OnPropertyChanged(() => QyLevelInfo);
            }
        }
        #endregion

        #region 资质等级下拉控件
        /// <summary>
        /// Set apart from the combo/text choice: in free-text mode it is Visible while the level
        /// combo is Collapsed.
        /// </summary>
        private Visibility qyLevelVisibility;

        public Visibility QyLevelVisibility
        {
            get
            {
                return qyLevelVisibility;
            }
            set
            {
                if (qyLevelVisibility == value)
                    return;
                qyLevelVisibility = value;
                OnPropertyChanged(() => QyLevelVisibility);
            }
        }
        #endregion
        #region 构造函数
        public QualificationsViewModel(IWindowManager windowManager, IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        {
            // The combo fields default to Visible, so each combo/text pair starts with the combo
            // showing and its text box collapsed.
            LevelInfoTbVisibility = TypeInfoTbVisibility = Visibility.Collapsed;
        }

        
        #endregion

        #region 事件方法
        /// <summary>
        /// 关闭
        /// </summary>
        public void BtnClose_Click()
        {
            // Closes without a dialog result, unlike confirm.
            TryCloseAsync();
        }

        /// <summary>
        /// 确认按钮
        /// </summary>
        public void BtnConfirm_Click()
        {
            if (QualificationsInfo == null)
            {
                MessageBoxService.Warning("请选择资质！");
                return;
            }
            // Type and level are required only while their combo is showing; in free-text mode
            // TypeInfo and LevelInfo may be empty or null and still pass.
            if (TypeInfoComboxVisibility == Visibility.Visible)
            {
                if (QyTypeInfo == null)
                {
                    MessageBoxService.Warning("请选择资质类型！");
                    return;
                }
            }
            if (LevelInfoComboxVisibility == Visibility.Visible)
            {
                if(QyLevelInfo==null)
                {
                    MessageBoxService.Warning("请选择资质等级！");
                    return;
                }
            }
           
            // The dialog closes with result true after this call whether or not a row was added,
            // since the add step only shows a message box on a duplicate and returns.
            AddSpecialEqupment();
            TryCloseAsync(true);
        }

       
        #endregion

        #region 自定义方法
        /// <summary>
        /// 展示资质
        /// </summary>
        public void Init(ProjectEditInfo projectEditInfo,string tableId)
        {
            _projectEditInfo = projectEditInfo;
            _tableId = tableId;
            // Both dependent rows start hidden; only the type row is revealed below, once a first
            // qualification exists. Levels stay hidden until ChangeQyType runs.
            QyTypeVisibility = Visibility.Collapsed;
            QyLevelVisibility = Visibility.Collapsed;
            // Top-level options sit under the SelectInfo whose Id is "资质名称"; if there is none, the
            // lists are left untouched.
            SelectInfo selInfo = CurrentProjectInfo.SelectList.FirstOrDefault(a => a.Id == "资质名称");
            if(selInfo!=null)
            {
                // Copying into a new list keeps the added "全部" entry out of the shared SelectList
                // option list; the OptionInfo items themselves are the same objects.
                this.qualificationsList = new List<OptionInfo>(selInfo.OptionList);
                if (_projectEditInfo.IsZgjProject)
                {
                    // Adds the "全部" option with Idx 999 only for IsZgjProject projects; the Any
                    // check prevents a second copy when the options already contain it.
                    if (!this.QualificationsList.Any(x => x.Value == "全部"))
                    {
                        this.QualificationsList.Add(new OptionInfo() { Idx = 999, Value = "全部" });
                    }
                }
                this.QualificationsInfo = this.QualificationsList.FirstOrDefault();
                if(this.QualificationsInfo!=null)
                {
                    // The child SelectInfo whose Name equals the chosen Value and whose PId is
                    // "资质名称" holds that qualification's types; if none matches, QyTypeList keeps
                    // its previous value.
                    SelectInfo selectInfo = CurrentProjectInfo.SelectList.FirstOrDefault(a => a.Name == QualificationsInfo.Value && a.PId == "资质名称");
                    if (selectInfo != null)
                    {
                        this.QyTypeList = new List<OptionInfo>(selectInfo.OptionList);
                    }
                    QyTypeVisibility=Visibility.Visible;
                    TypeInfoComboxVisibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Handler for the qualification combo; obj must be the ComboBox itself, and anything else
        /// is ignored.
        /// </summary>
        public void ChangedQualifications(object obj)
        {
            ComboBox combox = obj as ComboBox;
            if (combox != null)
            {
                if (combox.SelectedValue != null)
                {
                    // SelectedValue is matched by its ToString() against child SelectInfo names,
                    // the same lookup Init uses.
                    SelectInfo selInfo = CurrentProjectInfo.SelectList.FirstOrDefault(a => a.Name == combox.SelectedValue.ToString() && a.PId == "资质名称");
                    this.QyTypeVisibility = Visibility.Visible;
                    if (selInfo!=null)
                    {
                        this.QyTypeList = new List<OptionInfo>(selInfo.OptionList);
                        this.TypeInfoComboxVisibility = Visibility.Visible;
                        // The level text box and level row are hidden until a type is chosen in
                        // ChangeQyType.
                        this.LevelInfoTbVisibility = Visibility.Collapsed;
                        this.QyLevelVisibility = Visibility.Collapsed;
                    }
                    else
                    {
                        // No type list: collapsing both combos makes their setters show the type
                        // and level text boxes, and the level row is made visible to hold its text
                        // box. Nulling QyTypeInfo sends AddSpecialEqupment to the free-text
                        // values.
                        this.QyLevelVisibility = Visibility.Visible;
                        this.TypeInfoComboxVisibility = Visibility.Collapsed;
                        this.LevelInfoComboxVisibility = Visibility.Collapsed;
                        this.QyTypeInfo = null;
                        this.QyLevelInfo = null;
                    }
                }
                else
                {
                    // A cleared selection hides both dependent rows and drops their option lists.
                    this.QyTypeVisibility = System.Windows.Visibility.Collapsed;
                    this.QyLevelVisibility = System.Windows.Visibility.Collapsed;
                    this.QyTypeList = null;
                    this.QyLevelList = null;
                }
            }
        }

        /// <summary>
        /// Handler for the type combo. It reads the bound QyTypeInfo rather than the combo's value,
        /// so it relies on QyTypeInfo already holding the new selection; QyTypeInfo.LevelId is
        /// matched against SelectInfo.Id.
        /// </summary>
        public void ChangeQyType(object obj)
        {
            ComboBox combox = obj as ComboBox;
            if (combox != null)
            {
                if (combox.SelectedValue != null&&this.QyTypeInfo!=null)
                {
                    string levelId = this.QyTypeInfo.LevelId;
                    SelectInfo selInfo = CurrentProjectInfo.SelectList.FirstOrDefault(a => a.Id == levelId);
                    if (selInfo!=null)
                    {
                        this.QyLevelList = new List<OptionInfo>(selInfo.OptionList);
                    }
                    // The level row and combo are shown whether or not a level list was found.
                    this.QyLevelVisibility = Visibility.Visible;
                    this.LevelInfoComboxVisibility = Visibility.Visible;
                }
                else
                {
                    this.QyLevelVisibility = Visibility.Collapsed;
                    this.QyLevelList = null;
                }
            }
        }

        /// <summary>
        /// 添加资质信息
        /// </summary>
        void AddSpecialEqupment()
        {
            // No matching table means a silent return, with no row and no message.
            ProjectTable curTable = _projectEditInfo.AllProjectTableList.FirstOrDefault(a => a.Id == _tableId);
            if (curTable == null) return;

            if (curTable.TabRows == null) { curTable.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>(); }
            ProjectSpecializedRowInfo spRow = new ProjectSpecializedRowInfo();
            // A fresh GUID gives each row its own RowId even when its values equal another row's.
            spRow.RowId = Guid.NewGuid().ToString();

            ObservableDictionary<string, ProjectSpecializedInfo> dicNoDelSpInfos = new ObservableDictionary<string, ProjectSpecializedInfo>();

            // Column name to value map for the new row. Each value is written under two names:
            // qualification under "资质" and "营业执照使用的资质名称", type under "资质类别" and "标书", level under
            // "资质等级" and "证书". Qualification X, type A and level B give six entries: X, X, A, B,
            // A, B.
            Dictionary<string, string> row = new Dictionary<string, string>();
            row.Add("资质", QualificationsInfo.Value);
            row.Add("营业执照使用的资质名称", QualificationsInfo.Value);
            // The branch depends on QyTypeInfo, not on which control is visible. Switching to
            // free text clears any type and level picked earlier.
            if (QyTypeInfo != null)
            {
                row.Add("资质类别", QyTypeInfo.Value);
                row.Add("资质等级", QyLevelInfo.Value);
                row.Add("标书", QyTypeInfo.Value);
                row.Add("证书", QyLevelInfo.Value);
            }
            else
            {
                row.Add("资质类别", TypeInfo);
                row.Add("资质等级", LevelInfo);
                row.Add("标书", TypeInfo);
                row.Add("证书", LevelInfo);
            }
            // An existing row matches when, for every map entry, some cell in it has that Name and
            // Value. A map key naming no column of the table can never match, so such a table
            // never reports duplicates. A row holding X, X, A, B, A, B under those six columns
            // blocks adding X/A/B again.
            if (curTable.TabRows != null && curTable.TabRows.Count > 0 && curTable.TabRows.Any(x => row.All(y => x.TabRows.Values.Any(z => z.Name == y.Key && z.Value == y.Value))))
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("你确实添加相同的信息！\n");
                foreach (var item in row)
                {
                    sb.Append(item.Key + "=" + item.Value + "\n");
                }
                sb.Append("请重新添加！");
                MessageBoxService.Error(sb.ToString());
                return;
            }
            // One cell per table column, keyed by column Id in column order. Columns not named in
            // the map get a cell with Value unset, and map entries with no matching column are
            // dropped.
            foreach (var tinfo in curTable.TabColumns)
            {
                ProjectSpecializedInfo spinfo = new ProjectSpecializedInfo();
                spinfo.Name = tinfo.Name;
                spinfo.Id = tinfo.Id;
                spinfo.WordShowIdx = tinfo.WordShowIdx;
                if (row.ContainsKey(tinfo.Name))
                {
                    spinfo.Value = row[tinfo.Name];
                }
                dicNoDelSpInfos.Add(tinfo.Id, spinfo);
            }
            spRow.TabRows = dicNoDelSpInfos;
            // The row is appended only after the duplicate check passed and every column cell was
            // built.
            curTable.TabRows.Add( spRow);
        }

        #endregion
    }
}
