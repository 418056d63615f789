/*
 * Backs one tab of a WPF editor that shows a tree of PrimaryEvaluateInfo rows in either a normal
 * mode or a Swb mode, chosen by IsSwb. Init names the tab and resets the rows. LoadData then fills
 * them from CurrentProjectInfo's list for the chosen mode. For the MP_1014_JKF template, LoadData
 * also writes remark and file-node text onto a few fixed rows, built from project field values and
 * XML config templates. After loading, change flags are cleared, IsShowFuncArea is recomputed over
 * the row tree, and a mode-specific string message is published when a view is attached. SaveData
 * later writes the rows into ProjectEditInfo's list for the same mode when IsNeedSave reports
 * edits or a row-count difference.
 */
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.IDataService;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Interface;
using System;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using System.Xml.XPath;

namespace FileVerification.WPF.ViewModel
{
    /// <summary>
    /// Implements ITabItem, so tab-hosting code reads TabId and TabHeaderVisibility. The rows
    /// collection is created once in the constructor. Init and LoadData then call ResetList on that
    /// same instance instead of assigning a new collection.
    /// </summary>
    public class PrimaryEvaluateTableViewModel : BaseViewModel, ITabItem
    {
        #region Properties...
        /// <summary>
        /// Starts collapsed, and the constructor sets it collapsed again; nothing else in this
        /// class changes it.
        /// </summary>
        private Visibility _tabHeaderVisibility = Visibility.Collapsed;

        public Visibility TabHeaderVisibility
        {
            get { return _tabHeaderVisibility; }
            set
            {
                if (_tabHeaderVisibility == value) return;
                _tabHeaderVisibility = value;
                OnPropertyChanged(nameof(TabHeaderVisibility));
            }
        }

        private string _tabId;
        public string TabId
        {
            get { return _tabId; }
            set
            {
                // Ordinal comparison, so ids that differ only in letter case count as different
                // and raise a change notification.
                if (string.Equals(_tabId, value, StringComparison.Ordinal)) return;
                _tabId = value;
                OnPropertyChanged(nameof(TabId));
            }
        }

        /// <summary>
        /// Public field filled in the constructor from the IoC container; LoadData publishes its
        /// mode-specific messages through it.
        /// </summary>
        public IEventAggregator EventAggregator;

        private bool _isSwb;
        public bool IsSwb
        {
            get { return _isSwb; }
            set
            {
                if (_isSwb == value) return;
                _isSwb = value;
                OnPropertyChanged(nameof(IsSwb));
                // IsNeedSave is raised as well because it compares against a different stored list
                // depending on this flag.
                OnPropertyChanged(nameof(IsNeedSave));
            }
        }

        private ThreadSafeObservableCollection<ProjectNumberInfo> _projectNumberList;

        public ThreadSafeObservableCollection<ProjectNumberInfo> ProjectNumberList
        {
            get { return _projectNumberList; }
            set
            {
                if (object.Equals(_projectNumberList, value)) return;
                _projectNumberList = value;
                OnPropertyChanged(nameof(ProjectNumberList));
            }
        }


        private ProjectEditInfo _projectEditInfo;//编辑父窗口传递过来的数据

        public ProjectEditInfo ProjectEditInfo
        {
            get { return _projectEditInfo; }
            set
            {
                if (object.Equals(_projectEditInfo, value)) return;
                _projectEditInfo = value;
                OnPropertyChanged(nameof(ProjectEditInfo));
            }
        }
        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="windowManager"></param>
        /// <param name="messageBoxService"></param>
        public PrimaryEvaluateTableViewModel(IMessageBoxService messageBoxService, IWindowManager windowManager)
            : base(windowManager, messageBoxService)
        {
            this.TabHeaderVisibility = Visibility.Collapsed;
            // Creating the collection here lets Init and LoadData call ResetList on it without a
            // null check.
            this._primaryEvaluateInfoList = new ThreadSafeObservableCollection<PrimaryEvaluateInfo>();
            // Resolved through Caliburn.Micro's static IoC locator, so the container must be set
            // up before this view model is constructed.
            this.EventAggregator = IoC.Get<IEventAggregator>();
        }

        /// <summary>
        /// 初始化方法
        /// </summary>
        public void Init(ProjectEditInfo projectEditInfo, ProjectInfoTabParam param)
        {
            this.DisplayName = param.TabName;
            this.TabId = param.TabId;
            // Resets the rows to an empty collection before deciding whether to load, so a page
            // with IsShowPage false starts with no rows from an earlier project.
            this.PrimaryEvaluateInfoList.ResetList(new ThreadSafeObservableCollection<PrimaryEvaluateInfo>());
            // Init always loads in normal mode, because LoadData's isSwb defaults to false; the
            // Swb rows need a separate LoadData(projectEditInfo, true) call.
            if (param.IsShowPage)
                this.LoadData(projectEditInfo);
        }
      
        /// <summary>
        /// 判断是否需要保存
        /// </summary>
        public bool IsNeedSave
        {
            get
            {
                // True when any top-level row reports IsValueChange, or when the row count differs
                // from CurrentProjectInfo's stored list for the current mode. Example: in normal
                // mode with no flagged row, 5 rows against 4 stored gives true, while 4 against 4
                // gives false.
                return IsSwb
                    ? this.PrimaryEvaluateInfoList.Any(x => x.IsValueChange)
                    || (this.PrimaryEvaluateInfoList.Count != this.CurrentProjectInfo.SwbPrimaryEvaluateInfoList.Count)
                    : this.PrimaryEvaluateInfoList.Any(x => x.IsValueChange)
                    || (this.PrimaryEvaluateInfoList.Count != this.CurrentProjectInfo.PrimaryEvaluateInfoList.Count);
            }
        }
        /// <summary>
        /// 保存
        /// </summary>
        public virtual void SaveData()
        {
            // Writes nothing when IsNeedSave is false. The inner if/else belongs to the IsSwb
            // test, so only the list for the current mode in ProjectEditInfo is passed the rows;
            // the other list is left as it was.
            if (this.IsNeedSave)
                if (IsSwb)
                {
                    this.ProjectEditInfo.SwbPrimaryEvaluateInfoList.ResetList(this.PrimaryEvaluateInfoList);
                }
                else
                {
                    this.ProjectEditInfo.PrimaryEvaluateInfoList.ResetList(this.PrimaryEvaluateInfoList);
                }
        } 
        /// <summary>
        /// 加载数据
        /// </summary>
        public virtual void LoadData(ProjectEditInfo projectEditInfo, bool isSwb = false)
        {
            // ProjectEditInfo is stored first because SaveData writes into it. IsSwb is set next
            // so that IsNeedSave, raised by that setter, compares against the right stored list.
            this.ProjectEditInfo = projectEditInfo;
            this.IsSwb = isSwb;
            // Normal mode passes the stored rows to ResetList as they are. If the stored list is
            // null, the rows already in the collection (empty after Init) stay in place.
            if (!isSwb)
            {
                if (this.CurrentProjectInfo.PrimaryEvaluateInfoList != null)
                {
                    this.PrimaryEvaluateInfoList.ResetList(this.CurrentProjectInfo.PrimaryEvaluateInfoList);
                    // Only the MP_1014_JKF template gets computed remark text. The value of field
                    // MP_5.5-1.4 selects which four field names supply b1Key, b2Key, b3Key and
                    // factory. Each case group fills the same four roles from different field
                    // names.
                    if (this.CurrentProjectInfo.TemplateFileType == TemplateFileType.MP_1014_JKF)
                    {
                        string b1Key = string.Empty;
                        string b2Key = string.Empty;
                        string b3Key = string.Empty;
                        string factory = string.Empty;
                        var projectNumberInfo = this.CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "MP_5.5-1.4");
                        // If the MP_5.5-1.4 field is missing or its value matches no case, all
                        // four keys keep their empty initial values, and the rows below receive
                        // empty text.
                        if (projectNumberInfo != null)
                        {
                            var st = projectNumberInfo.Value;
                            switch (st)
                            {
                                case "1#宿舍1":
                                case "1#宿舍2":
                                    // If a named field is absent, FirstOrDefault on the selected
                                    // values gives null for that key, not an empty string.
                                    b1Key = this.CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "MP_6.26-1.9")
                                        .Select(x => x.Value).FirstOrDefault();
                                    b2Key = this.CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "MP_2.50")
                                        .Select(x => x.Value).FirstOrDefault();
                                    b3Key = this.CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "MP_4.23")
                                        .Select(x => x.Value).FirstOrDefault();
                                    factory = this.CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "MP_2.86-c11")
                                        .Select(x => x.Value).FirstOrDefault();
                                    break;
                                case "2#宿舍1":
                                case "2#宿舍2":
                                    b1Key = this.CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "MP_6.26-1.12")
                                        .Select(x => x.Value).FirstOrDefault();
                                    b2Key = this.CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "MP_2.94")
                                        .Select(x => x.Value).FirstOrDefault();
                                    b3Key = this.CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "MP_4.29")
                                        .Select(x => x.Value).FirstOrDefault();
                                    factory = this.CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "MP_1.5-c12")
                                        .Select(x => x.Value).FirstOrDefault();
                                    break;
                                case "3#宿舍1":
                                case "3#宿舍2":
                                    b1Key = this.CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "MP_6.26-1.15")
                                        .Select(x => x.Value).FirstOrDefault();
                                    b2Key = this.CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "MP_2.146")
                                        .Select(x => x.Value).FirstOrDefault();
                                    b3Key = this.CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "MP_4.38")
                                        .Select(x => x.Value).FirstOrDefault();
                                    factory = this.CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "MP_1.5_c13")
                                        .Select(x => x.Value).FirstOrDefault();
                                    break;
                                case "食堂辅楼":
                                    b1Key = this.CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "MP_6.26-1.17")
                                        .Select(x => x.Value).FirstOrDefault();
                                    b2Key = this.CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "MP_2.166")
                                        .Select(x => x.Value).FirstOrDefault();
                                    b3Key = this.CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "MP_4.43")
                                        .Select(x => x.Value).FirstOrDefault();
                                    factory = this.CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "MP_1.5_c14")
                                        .Select(x => x.Value).FirstOrDefault();
                                    break;
                            }
                        }
                        var sBZ = "";
                        // The XPath is evaluated relative to XElementConfig. When that element is
                        // absent, sBZ stays empty and row MP_6.26-1.16 receives an empty remark.
                        var xport = this.CurrentProjectInfo.XElementConfig.XPathSelectElement("appconfig/StaffDriverApp");
                        if (xport != null)
                        {
                            // The attribute value is used as a format template and receives five
                            // arguments. The first four are each WORD_CHECK or WORD_UNCHECK,
                            // depending on whether b3Key equals the string tested for that
                            // position, and the fifth is factory. Example: b3Key equal to the
                            // first tested string gives check, uncheck, uncheck, uncheck; a b3Key
                            // matching none of the four gives four unchecks.
                            sBZ = string.Format(XmlHelper.GetXmlAttributeValue(xport, "SPF板材"), b3Key == "是" ? Constants.WORD_CHECK : Constants.WORD_UNCHECK, b3Key == "否" ? Constants.WORD_CHECK : Constants.WORD_UNCHECK,
                            b3Key == "无阻火圈" ? Constants.WORD_CHECK : Constants.WORD_UNCHECK, b3Key == "厂家未提供" ? Constants.WORD_CHECK : Constants.WORD_UNCHECK, factory);
                        }
                        // Row MP_6.26-1.10 receives b1Key as PSBZ and b2Key as FileNodeNew, and
                        // row MP_6.26-1.16 receives the formatted text. Any row not found is
                        // skipped without error.
                        if (PrimaryEvaluateInfoList != null)
                        {
                            var b1 = this.PrimaryEvaluateInfoList.FirstOrDefault(x => x.FieldCode == "MP_6.26-1.10");
                            if (b1 != null)
                            {
                                b1.PSBZ = b1Key;
                                b1.FileNodeNew = b2Key;
                            }
                            var sBZA = this.PrimaryEvaluateInfoList.FirstOrDefault(x => x.FieldCode == "MP_6.26-1.16");
                            if (sBZA != null)
                            {
                                sBZA.PSBZ = sBZ;
                            }
                        }
                    }
                }

            }
            else
            {
                // In Swb mode for MP_1014_JKF, the MP_5.5-1.4 value again picks the source fields.
                // Each case reads five values from field names that share that case's range
                // segment: 1-3, 4-6, 7-9 or 10-14.
                if (this.CurrentProjectInfo.TemplateFileType == TemplateFileType.MP_1014_JKF)
                {
                    var psbz4 = "";
                    var psbz5 = "";
                    var psbzA = "";
                    var psbz = "";
                    var fileNode = "";
                    var projectNumberInfo = this.CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "MP_5.5-1.4");
                    if (projectNumberInfo != null)
                    {
                        var st = projectNumberInfo.Value;
                        switch (st)
                        {
                            case "1#宿舍1":
                            case "1#宿舍2":
                                psbz4 = this.CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "MP_4/1-3/3").Select(x => x.Value).FirstOrDefault();
                                psbz5 = this.CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "MP_5/1-3/3").Select(x => x.Value).FirstOrDefault();
                                psbzA = this.CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "MP_A/1-3/20").Select(x => x.Value).FirstOrDefault();
                                psbz = this.CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "MP_B1/1-3/21").Select(x => x.Value).FirstOrDefault();
                                fileNode = this.CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "MP_B2/1-3/22").Select(x => x.Value).FirstOrDefault();
                                break;
                            case "2#宿舍1":
                            case "2#宿舍2":
                                psbz4 = this.CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "MP_4/4-6/3").Select(x => x.Value).FirstOrDefault();
                                psbz5 = this.CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "MP_5/4-6/3").Select(x => x.Value).FirstOrDefault();
                                psbzA = this.CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "MP_A/4-6/20").Select(x => x.Value).FirstOrDefault();
                                psbz = this.CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "MP_B1/4-6/21").Select(x => x.Value).FirstOrDefault();
                                fileNode = this.CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "MP_B2/4-6/22").Select(x => x.Value).FirstOrDefault();
                                break;
                            case "3#宿舍1":
                            case "3#宿舍2":
                                psbz4 = this.CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "MP_4/7-9/3").Select(x => x.Value).FirstOrDefault();
                                psbz5 = this.CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "MP_5/7-9/3").Select(x => x.Value).FirstOrDefault();
                                psbzA = this.CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "MP_A/7-9/20").Select(x => x.Value).FirstOrDefault();
                                psbz = this.CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "MP_B1/7-9/21").Select(x => x.Value).FirstOrDefault();
                                fileNode = this.CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "MP_B2/7-9/22").Select(x => x.Value).FirstOrDefault();
                                break;
                            case "食堂辅楼":
                                // This case reads no MP_A field, so psbzA keeps its empty initial
                                // value, and the MP_5/1-3/15 template below receives an empty
                                // argument.
                                psbz4 = this.CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "MP_4/10-14/3").Select(x => x.Value).FirstOrDefault();
                                psbz5 = this.CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "MP_5/10-14/3").Select(x => x.Value).FirstOrDefault();
                                psbz = this.CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "MP_B1/10-14/21").Select(x => x.Value).FirstOrDefault();
                                fileNode = this.CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "MP_B2/10-14/22").Select(x => x.Value).FirstOrDefault();
                                break;
                        }
                    }
                    // Takes the first RoofApp element under appconfig whose ProjectType attribute
                    // equals MP_1014_JKF. Elements without that attribute are skipped by the null
                    // check before Value is read.
                    var xport = this.CurrentProjectInfo.XElementConfig.Element("appconfig").Elements("RoofApp").FirstOrDefault(a => a.Attribute("ProjectType") != null && a.Attribute("ProjectType").Value == "MP_1014_JKF");
                    // Rows are loaded only when both the config element and the stored Swb list
                    // exist. Otherwise the collection keeps its earlier contents and no remarks
                    // are filled.
                    if (xport != null && this.CurrentProjectInfo.SwbPrimaryEvaluateInfoList != null)
                    {
                        // The stored Swb list goes through a JSON serialize and deserialize round
                        // trip, and the rebuilt collection is what ResetList receives.
                        this.PrimaryEvaluateInfoList.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<PrimaryEvaluateInfo>>(JsonHelper.Serialize(this.CurrentProjectInfo.SwbPrimaryEvaluateInfoList)));
                        // The remark values below are written onto the copy just loaded into
                        // PrimaryEvaluateInfoList, so they reach the stored list only on save.
                        var sBZ = this.PrimaryEvaluateInfoList.FirstOrDefault(x => x.FieldCode == "MP_4/1-3/14");
                        if (sBZ != null)
                        {
                            // Finds the From_1 element whose FieldCode matches this row and reads
                            // its template attribute, which receives psbz4 and psbz5. When no
                            // element matches, value is null and the row's remark is left as
                            // loaded.
                            var value = xport.Elements("From_1").Where(a => a.Attribute("FieldCode") != null && a.Attribute("FieldCode").Value == "MP_4/1-3/14").Select(x => x.Attribute("SPF板材").Value).FirstOrDefault();
                            if (value != null) sBZ.PSBZ = string.Format(value, psbz4, psbz5);
                        }
                        var c1 = this.PrimaryEvaluateInfoList.FirstOrDefault(x => x.FieldCode == "MP_5/1-3/15");
                        if (c1 != null)
                        {
                            // Same lookup for code MP_5/1-3/15, but its template receives only
                            // psbzA.
                            var value = xport.Elements("From_1").Where(a => a.Attribute("FieldCode") != null && a.Attribute("FieldCode").Value == "MP_5/1-3/15").Select(x => x.Attribute("SPF板材").Value).FirstOrDefault();
                            if (value != null) c1.PSBZ = string.Format(value, psbzA);
                        }
                        // This row takes psbz and fileNode directly, with no template formatting.
                        var b21 = this.PrimaryEvaluateInfoList.FirstOrDefault(x => x.FieldCode == "MP_B1/1-3/22");
                        if (b21 != null)
                        {
                            b21.PSBZ = psbz;
                            b21.FileNodeNew = fileNode;
                        }
                    }
                }
                else
                {
                    // Other templates load the Swb rows through the same JSON round trip and get
                    // no computed remarks.
                    if (this.CurrentProjectInfo.SwbPrimaryEvaluateInfoList != null)
                    {
                        this.PrimaryEvaluateInfoList.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<PrimaryEvaluateInfo>>(JsonHelper.Serialize(this.CurrentProjectInfo.SwbPrimaryEvaluateInfoList)));
                    }
                }
            }
            // Clears IsValueChange on every top-level row after loading, so the values written
            // above do not count as edits. IsNeedSave therefore starts false unless the row count
            // differs from the stored list. Child rows' flags are not touched here.
            if (this.PrimaryEvaluateInfoList != null)
                foreach (var x in this.PrimaryEvaluateInfoList)
                {
                    x.IsValueChange = false;
                }

            // Recomputed after every load, because the enabled state can differ between the normal
            // and Swb row sets.
            this.ToolBarVisible();


            // Messages are published only while a view is attached, and the message text differs
            // by mode. PublishOnUIThreadAsync is not awaited, so LoadData returns before handlers
            // run.
            if (this.GetView() != null)
            {
                if (isSwb)
                {
                    this.EventAggregator.PublishOnUIThreadAsync("EnableSwbTipsSearchWarningTableProperty");
                }
                else
                {
                    this.EventAggregator.PublishOnUIThreadAsync("EnableTipsSearchWarningTableProperty");
                }
            }
        }
        /// <summary>
        /// Sets IsShowFuncArea to false first, then to true as soon as any top-level row or one of
        /// its descendants is enabled. An empty or null list leaves it false.
        /// </summary>
        protected void ToolBarVisible()
        {
            this.IsShowFuncArea = false;
            if (this.PrimaryEvaluateInfoList != null)
                foreach (var item in this.PrimaryEvaluateInfoList)
                {
                    if (ViewHasFuncArea(item))
                    {
                        this.IsShowFuncArea = true;
                        break;
                    }
                }
        }

       

        /// <summary>
        /// Depth-first search: an enabled row returns true at once, otherwise each child is
        /// searched recursively and the first hit ends the search. Example: a disabled row with a
        /// disabled child whose own child is enabled returns true from the third level.
        /// </summary>
        private bool ViewHasFuncArea(PrimaryEvaluateInfo a)
        {
            if (a.IsEnabled)
                return true;
            else
            {
                if (a.Children != null && a.Children.Count > 0)
                    foreach (var r in a.Children)
                    {
                        if (ViewHasFuncArea(r))
                            return true;
                    }
            }
            return false;
        }

        public FileVerification.IDataService.IPrimaryEvaluateService PrimaryEvaluateService
        {
            get
            {
                return this._primaryEvaluateService;
            }

            set
            {
                if (object.Equals(this._primaryEvaluateService, value))
                {
                    return;
                }

                this._primaryEvaluateService = value;
                this.OnPropertyChanged(nameof(PrimaryEvaluateService));
            }
        }

        private FileVerification.Common.ThreadSafeObservableCollection<FileVerification.Model.PrimaryEvaluateInfo> _primaryEvaluateInfoList;

        public FileVerification.Common.ThreadSafeObservableCollection<FileVerification.Model.PrimaryEvaluateInfo> PrimaryEvaluateInfoList
        {
            get
            {
                return this._primaryEvaluateInfoList;
            }

            set
            {
                if (object.Equals(this._primaryEvaluateInfoList, value))
                {
                    return;
                }

                this._primaryEvaluateInfoList = value;
                // IsNeedSave is raised too because it reads this list. The list change itself is
                // raised through both OnPropertyChanged and Caliburn.Micro's
                // NotifyOfPropertyChange.
                this.OnPropertyChanged(nameof(IsNeedSave));
                this.OnPropertyChanged(nameof(PrimaryEvaluateInfoList));
                this.NotifyOfPropertyChange(() => PrimaryEvaluateInfoList);
            }
        }


        private IPrimaryEvaluateService _primaryEvaluateService;
        private Boolean _isShowFuncArea;

        public Boolean IsShowFuncArea
        {
            get
            {
                return this._isShowFuncArea;
            }

            set
            {
                if (_isShowFuncArea == value)
                {
                    return;
                }

                // Set by ToolBarVisible after each load, and raised through both notification
                // helpers like the rows list.
                this._isShowFuncArea = value;
                this.OnPropertyChanged(nameof(IsShowFuncArea));
                this.NotifyOfPropertyChange(() => IsShowFuncArea);
            }
        }

        /// <summary>
        /// The row-editing hooks are empty and virtual here, so derived tab view models supply
        /// their behaviour. The object parameters carry whatever the view passes in.
        /// </summary>
        public virtual void AddRow(object obj)
        {

        }
        public virtual void AddChildRow(object idx)
        {

        }

        public virtual void DeleteRow(object obj)
        {

        }

        public virtual void ExcuteHandle(object idx)
        {
        }
    }
}
