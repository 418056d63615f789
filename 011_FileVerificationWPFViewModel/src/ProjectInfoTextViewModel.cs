/*
 * Drives one tab of project-information entry: Init or LoadData build a filtered ProjectEditInfo
 * from a parent edit info and bind it back to this view model, and LimitVisible then applies field
 * visibility and may clear linked tables. Selecting a field fills Remark, DefaultValue and the
 * history list, which ApplayHistoryValue and SetDefaultValue then write into that same field. The
 * linkage methods (combo links, bidder-file checkboxes, price to Chinese amount, contractor table
 * row, project scale, day count) are reached by name through CallMethod with a field id and value.
 * Most take a liveUpdate flag: true works on CurrentProjectInfo.ProjectInfoList and its tables,
 * false on the tab's ProjectEditInfo.AllProjectNumberList and AllProjectTableList. Catalog and
 * table reloads are coordinated with ProjectInfoViewModel and WordEditViewModel, fetched through
 * GetVM.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Collections.Generic;
using Caliburn.Micro;
using Newtonsoft.Json.Linq;
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.Model;
using FileVerification.Business;
using FileVerification.Business.DataManager;
using System.Windows;
using FileVerification.WPF.ViewModelBase.Interface;
using FileVerification.WPF.ViewModelBase.Common;
using FileVerification.Business.Interface;
using FileVerification.WPF.ViewModelBase;

namespace FileVerification.WPF.ViewModel
{
    /// <summary>
    /// 录入信息
    /// </summary>
    public class ProjectInfoTextViewModel : BaseViewModel, ITabItem
    {
        /// <summary>
        /// 显示Tab头
        /// </summary>
        private Visibility _tabHeaderVisibility = Visibility.Hidden;
        /// <summary>
        /// tab头是否显示
        /// </summary>
        public Visibility TabHeaderVisibility
        {
            get { return _tabHeaderVisibility; }
            set
            {
                // Equal values return early, so the binding gets no change notification when the
                // header visibility is set to what it already is; the other simple setters below
                // follow the same guard-then-notify pattern.
                if (_tabHeaderVisibility == value)
                    return;

                _tabHeaderVisibility = value;
                this.OnPropertyChanged(m => m.TabHeaderVisibility);
            }
        }

        /// <summary>
        /// Tab Id
        /// </summary>
        public string Pid;

        /// <summary>
        /// 控件Tab Id
        /// </summary>
        private string _TabId;
        /// <summary>
        /// 控件Tab Id
        /// </summary>
        public string TabId
        {
            get { return _TabId; }
            set
            {
                // Ordinal comparison treats two nulls as equal and compares case-sensitively, so
                // only a real change of id raises the notification.
                if (string.Equals(_TabId, value, StringComparison.Ordinal))
                    return;

                _TabId = value;
                this.OnPropertyChanged(m => m.TabId);
            }
        }

        /// <summary>
        /// 光标是否在返回word界面上
        /// </summary>
        private bool _isInWordPage = false;
        /// <summary>
        /// 光标是否在返回word界面上
        /// </summary>
        public bool IsInWordPage
        {
            get { return _isInWordPage; }
            set
            {
                // Read in ProjectInfoFieldSelect: only when this is true does selecting a field
                // move the Word view to that field's bookmark.
                if (_isInWordPage == value)
                    return;

                _isInWordPage = value;
                this.OnPropertyChanged(m => m.IsInWordPage);
            }
        }

        /// <summary>
        /// 项目信息Id列表
        /// </summary>
        private List<string> ProjectInfoIds;

        /// <summary>
        /// 默认分组名称
        /// </summary>
        private string _selectValue;

        /// <summary>
        /// 当前选定的项目信息项
        /// </summary>
        private ProjectNumberInfo _txtValue;

        /// <summary>
        /// 录入信息构造函数
        /// </summary>
        public ProjectInfoTextViewModel(IMessageBoxService messageBoxService, IWindowManager windowManager)
            : base(windowManager, messageBoxService)
        {
            // The select-all flag starts true with its checkbox collapsed; LoadData makes the
            // checkbox visible only in selection mode.
            _tabHeaderVisibility = Visibility.Hidden;
            Pid = string.Empty;
            _selectValue = "";
            _isAllProjectInfoSelectedVisible = Visibility.Collapsed;
            _isAllProjectInfoSelected = true;
            // Created up front so ProjectInfoFieldSelect and ProjectInfoFieldUnSelect can Clear or
            // ResetList it with no null check.
            _historyList = new ThreadSafeObservableCollection<FieldHistoryInfo>();
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="projectEditInfo"></param>
        /// <param name="param"></param>
        /// <param name="isShowSelect">是否过滤已选定字段</param>
        public virtual void Init(ProjectEditInfo projectEditInfo, ProjectInfoTabParam param, bool isShowSelect)
        {
            // A null param means the tab is keyed by Pid only: the id list and group name are
            // reset so LoadData takes the Pid-based path, and data is loaded at once.
            if (param == null)
            {
                ProjectInfoIds = null;
                _selectValue = "";
                LoadData(projectEditInfo, isShowSelect);
                return;
            }
            // With a param, the id list and default group name are what LoadData later passes to
            // NewCurrentEditInfo, so they must be set before any load.
            ProjectInfoIds = param.ProjectInfoIds;
            _selectValue = param.DefalultGroupName;
            DisplayName = param.TabName;
            TabId = param.TabId;
            // Pid gets the same value as TabId because LoadData reads Pid, not TabId, as the key
            // when there is no id list.
            Pid = param.TabId;
            // When IsShowPage is false nothing is loaded here, so ProjectEditInfo stays as it was
            // until LoadData is called later.
            if (param.IsShowPage)
                LoadData(projectEditInfo, isShowSelect);
        }

        /// <summary>
        /// 录入信息对象
        /// </summary>
        private ProjectEditInfo _projectEditInfo;
        /// <summary>
        /// 录入信息对象
        /// </summary>
        public ProjectEditInfo ProjectEditInfo
        {
            get { return _projectEditInfo; }
            set
            {
                // Equals falls back to reference equality unless ProjectEditInfo overrides it;
                // when the value differs, the setter raises both this base class's
                // OnPropertyChanged and Caliburn's NotifyOfPropertyChange.
                if (Equals(_projectEditInfo, value))
                    return;

                _projectEditInfo = value;
                this.OnPropertyChanged(m => m.ProjectEditInfo);
                NotifyOfPropertyChange(() => ProjectEditInfo);
            }
        }


        /// <summary>
        /// 是否可见/*全选*/控件
        /// </summary>
        private Visibility _isAllProjectInfoSelectedVisible;
        /// <summary>
        /// 是否可见/*全选*/控件
        /// </summary>
        public Visibility IsAllProjectInfoSelectedVisible
        {
            get { return _isAllProjectInfoSelectedVisible; }
            set
            {
                if (_isAllProjectInfoSelectedVisible == value)
                    return;

                _isAllProjectInfoSelectedVisible = value;
                this.OnPropertyChanged(m => m.IsAllProjectInfoSelectedVisible);
                NotifyOfPropertyChange(() => IsAllProjectInfoSelectedVisible);

            }
        }
        /// <summary>
        /// 是否选择/*全选*/
        /// </summary>
        private bool _isAllProjectInfoSelected;
        /// <summary>
        /// 是否选择/*全选*/
        /// </summary>
        public bool IsAllProjectInfoSelected
        {
            get { return _isAllProjectInfoSelected; }
            set
            {
                if (_isAllProjectInfoSelected == value)
                    return;

                // The field is stored before SetProjectInfoSelect runs, so the flag already holds
                // the new state while every item's IsSelected is being rewritten.
                _isAllProjectInfoSelected = value;
                this.OnPropertyChanged(m => m.IsAllProjectInfoSelected);
                // Toggling select-all pushes the same value onto every item, hidden ones included.
                SetProjectInfoSelect(value);
                NotifyOfPropertyChange(() => IsAllProjectInfoSelected);
            }
        }
        /// <summary>
        /// 是否显示选定控件
        /// </summary>
        private bool _isShowSelect = false;
        /// <summary>
        /// 是否显示选定控件
        /// </summary>
        public bool IsShowSelect
        {
            get { return _isShowSelect; }
            set
            {
                if (_isShowSelect == value)
                    return;

                _isShowSelect = value;
                this.OnPropertyChanged(m => m.IsShowSelect);
            }
        }
        /// <summary>
        /// 是否禁用编辑控件
        /// </summary>
        private bool _isDisabledEdit = false;
        /// <summary>
        /// 是否禁用编辑控件
        /// </summary>
        public bool IsDisabledEdit
        {
            get { return _isDisabledEdit; }
            set
            {
                if (_isDisabledEdit == value)
                    return;

                _isDisabledEdit = value;
                this.OnPropertyChanged(m => m.IsDisabledEdit);
            }
        }
        /// <summary>
        /// 获取是否全部选中
        /// </summary>
        public void GetProjectInfoSelect()
        {
            // Only visible items count: the flag is true when no visible item is unselected. A
            // list whose items are all hidden, or an empty list, also yields true, because Any
            // over nothing is false.
            if (ProjectEditInfo.ProjectNumberList != null)
            {
                // Writing the field directly instead of the property skips SetProjectInfoSelect,
                // so deriving the flag from the items never writes back onto the items.
                _isAllProjectInfoSelected = !ProjectEditInfo.ProjectNumberList.Any(x => !x.IsHide && x.IsSelected == false);
                NotifyOfPropertyChange(() => IsAllProjectInfoSelected);
            }
        }

        /// <summary>
        /// 搜索框内容
        /// </summary>
        private string _searchName;
        /// <summary>
        /// 搜索框内容
        /// </summary>
        public string SearchName
        {
            get { return _searchName; }
            set
            {
                if (string.Equals(_searchName, value, StringComparison.Ordinal))
                    return;

                _searchName = value;
                this.OnPropertyChanged(m => m.SearchName);
                NotifyOfPropertyChange(() => SearchName);
            }
        }

        /// <summary>
        /// 全部选中/*全选*/
        /// </summary>
        /// <param name="isAllSelect"></param>
        public void SetProjectInfoSelect(bool isAllSelect)
        {
            // Sets IsSelected on every item, hidden ones too, whereas GetProjectInfoSelect ignores
            // hidden items when it derives the flag.
            if (ProjectEditInfo != null && ProjectEditInfo.ProjectNumberList != null)
                foreach (ProjectNumberInfo item in (ProjectEditInfo.ProjectNumberList ?? new ThreadSafeObservableCollection<ProjectNumberInfo>()))
                {
                    item.IsSelected = isAllSelect;
                }
        }

        /// <summary>
        /// 备注
        /// </summary>
        private string _remark;
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            get { return _remark; }
            set
            {
                if (string.Equals(_remark, value, StringComparison.Ordinal))
                    return;

                _remark = value;
                this.OnPropertyChanged(m => m.Remark);
            }
        }
        /// <summary>
        /// 默认值（为空时禁用还原默认值按钮）
        /// </summary>
        private string _defaultValue;
        /// <summary>
        /// 默认值（为空时禁用还原默认值按钮）
        /// </summary>
        public string DefaultValue
        {
            get { return _defaultValue; }
            set
            {
                if (string.Equals(_defaultValue, value, StringComparison.Ordinal))
                    return;

                _defaultValue = value;
                this.OnPropertyChanged(m => m.DefaultValue);
            }
        }
        /// <summary>
        /// 是否显示历史记录（为否时历史记录列表清空并禁用）
        /// </summary>
        private bool _isShowHistory = false;
        /// <summary>
        /// 是否显示历史记录（为否时历史记录列表清空并禁用）
        /// </summary>
        public bool IsShowHistory
        {
            get { return _isShowHistory; }
            set
            {
                if (_isShowHistory == value)
                    return;

                _isShowHistory = value;
                this.OnPropertyChanged(m => m.IsShowHistory);
            }
        }
        /// <summary>
        /// 历史记录列表
        /// </summary>
        private ThreadSafeObservableCollection<FieldHistoryInfo> _historyList;
        /// <summary>
        /// 历史记录列表
        /// </summary>
        public ThreadSafeObservableCollection<FieldHistoryInfo> HistoryList
        {
            get { return _historyList; }
            set
            {
                if (Equals(_historyList, value))
                    return;

                _historyList = value;
                this.OnPropertyChanged(m => m.HistoryList);
            }
        }

        /// <summary>
        /// 加载录入信息
        /// </summary>
        /// <param name="projectEditInfo"></param>
        /// <param name="isShowSelect">是否过滤已选定字段</param>
        public void LoadData(ProjectEditInfo projectEditInfo, bool isShowSelect = false)
        {
            // Pid is read once so the Pid-based lookup uses the key as it stood when this load
            // began.
            var _tempPid = Pid;
            // Selection mode is sticky: once IsShowSelect is true, a later call with false
            // (SearchByName passes false) keeps it true.
            IsShowSelect = IsShowSelect ? IsShowSelect : isShowSelect;
            // Unlike IsShowSelect, this follows the argument on every call, so a search in
            // selection mode turns this flag off while the edit info's own IsDisabledEdit below
            // still follows the sticky IsShowSelect.
            IsDisabledEdit = isShowSelect;

            IsAllProjectInfoSelectedVisible = isShowSelect ? Visibility.Visible : Visibility.Collapsed;
            ProjectEditInfo _projectInfo;
            // Without an id list the filtered edit info is built from the tab key and the search
            // text; with one, from the ids, the default group name and the search text.
            if (ProjectInfoIds == null)
                _projectInfo = projectEditInfo.NewCurrentEditInfo(_tempPid, SearchName);
            else
                _projectInfo = projectEditInfo.NewCurrentEditInfo(ProjectInfoIds, _selectValue, SearchName);
            // Gives the edit info a reference back to this view model, and it copies the sticky
            // selection mode into both of its own flags.
            _projectInfo.TextViewModel = this;
            _projectInfo.IsShowSelect = IsShowSelect;
            _projectInfo.IsDisabledEdit = IsShowSelect;
            ProjectEditInfo = _projectInfo;
            // A null id only applies visibility: no Hide rules are read, no table rows are cleared
            // and no tabs are rebuilt.
            LimitVisible(null);
        }
        /// <summary>
        /// 通过字段名查找
        /// </summary>
        public void SearchByName(string keyWord)
        {
            // SearchName must be set first because LoadData passes it into NewCurrentEditInfo.
            SearchName = keyWord;
            // Rebuilds from ProjectEditInfo.Parent, passing false for isShowSelect; because
            // selection mode is sticky in LoadData, an active selection mode survives the search.
            LoadData(ProjectEditInfo.Parent, false);
        }


        /// <summary>
        /// 限制可见
        /// </summary>
        public void LimitVisible(object id = null)
        {
            // A non-null id names the field whose value just changed; its Hide rules in the XML
            // config may clear the tables linked to it.
            if (id != null)
            {
                // The id is compared as a string via ToSafeString; a field not found in
                // AllProjectNumberList skips the clearing step and only visibility is reapplied.
                ProjectNumberInfo prjInfo = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.Id == id.ToSafeString());
                if (prjInfo != null)
                {
                    // Each //Hide/Item element whose id attribute matches yields a pair: the tab
                    // it governs (hideTabId) and the value that keeps that tab (linkValue).
                    var hideTabId = (from x in CurrentProjectInfo.XElementConfig.XPathSelectElements("//Hide/Item[@id='" + id + "']") select new { id = x.GetXmlAttributeValue("hideTabId"), linkValue = x.GetXmlAttributeValue("linkValue") }).ToList();
                    // A rule's tab is cleared when its linkValue differs from the field value and
                    // either the field is empty, or linkValue is non-empty and neither value,
                    // split on ',' or '|', contains the other. Example: field "A|B" with rule "B"
                    // keeps its tab, rule "C" clears it, and rule "" never clears while the field
                    // has a value.
                    if (hideTabId.Count > 0)
                    {
                        //取消选择时，清空对应的tab标签
                        var tabIds = hideTabId.Where(x => x.linkValue != prjInfo.Value && (string.IsNullOrEmpty(prjInfo.Value) || (!string.IsNullOrEmpty(x.linkValue) && (!prjInfo.Value.Split(',', '|').Contains(x.linkValue) && !x.linkValue.Split(',', '|').Contains(prjInfo.Value)))))
                            .Select(x => x.id).ToList();
                        if (tabIds.Count > 0)
                        {
                            // Only tables whose Code passes ConfigEnv.IsTableCanClearData and
                            // whose Pid is one of the chosen tab ids are touched; ToList takes a
                            // snapshot before any rows are cleared.
                            foreach (var tab in ProjectEditInfo.AllProjectTableList.Where(x => ConfigEnv.IsTableCanClearData(x.Code) && tabIds.Any(y => y == x.Pid)).ToList())
                            {
                                // Tables that are already empty are not marked as changed; only
                                // tables that lost rows get IsValueChange set.
                                if (tab.TabRows != null && tab.TabRows.Count > 0)
                                {
                                    tab.TabRows.Clear();
                                    tab.IsValueChange = true;
                                }
                            }
                        }
                        // The tab strip is rebuilt whenever the field has any Hide rule, even if
                        // no table was cleared.
                        GetVM<ProjectInfoViewModel>(false).CreateTabItem(true);
                    }
                }
            }

            // The second argument is true only when a specific field triggered this call.
            ProjectInfoManager.SetProjectInfoVisible(ProjectEditInfo, id != null);
            // Assigns a fresh collection holding the same items, so the property ends up with a
            // new instance after visibility is applied.
            ProjectEditInfo.ProjectNumberList = new ThreadSafeObservableCollection<ProjectNumberInfo>(ProjectEditInfo.ProjectNumberList);
        }

        /// <summary>
        /// 设置补充标段
        /// </summary>
        /// <param name="id"></param>
        public void SetIsSupplementTender(string id)
        {
            // True only when a field with this id exists and its value is exactly "是"; any other
            // value, or a missing id, sets it to false.
            ProjectEditInfo.IsSupplementTender = ProjectEditInfo.AllProjectNumberList.Any(x => x.Id == id && x.Value == "是");
        }

        /// <summary>
        /// 选定相应的项目信息项
        /// </summary>
        /// <param name="id"></param>
        public void ProjectInfoFieldSelect(string id)
        {
            // The selected field is kept in _txtValue so that ApplayHistoryValue and
            // SetDefaultValue later write into it; an unknown id leaves it null, and the
            // null-conditional reads then set Remark and DefaultValue to null.
            _txtValue = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.Id == id);
            Remark = _txtValue?.Remark;
            DefaultValue = _txtValue?.DefaultValue;
            // The rule comes from CurrentProjectInfo.ValidateList, not from the tab's edit info; a
            // field with no rule gets no history and no Word location.
            ValidateInfo validateInfo = CurrentProjectInfo.ValidateList.FirstOrDefault(x => x.Id == id);
            if (validateInfo != null)
            {
                // IsEnabled is compared as a string, so null or any text other than "false" counts
                // as enabled; history shows only when IsSaveHistory is also set.
                IsShowHistory = validateInfo.IsSaveHistory && validateInfo.IsEnabled != "false";
                if (IsShowHistory)
                    HistoryList.ResetList(DataHistoryManager.GetHistoryData(validateInfo.HistoryKey));
                else HistoryList.Clear();
                if (IsInWordPage)
                {
                    // Dispatcher.Invoke runs the locate call on the UI thread and waits for it,
                    // since the Word view belongs to that thread.
                    var vm = GetVM<WordEditViewModel>(false);
                    System.Windows.Application.Current.Dispatcher.Invoke(() =>
                    {
                        vm.LocateTextField(_txtValue.WordFieldName);
                    });
                }
            }
            else
            {
                IsShowHistory = false;
                HistoryList.Clear();
            }
        }

        /// <summary>
        /// 取消选定相应的项目信息项
        /// </summary>
        public void ProjectInfoFieldUnSelect()
        {
            // With _txtValue cleared, ApplayHistoryValue and SetDefaultValue do nothing until
            // another field is selected.
            _txtValue = null;
            Remark = "";
            DefaultValue = "";
            IsShowHistory = false;
            HistoryList.Clear();
        }
        /// <summary>
        /// 应用历史值
        /// </summary>
        /// <param name="value"></param>
        public void ApplayHistoryValue(string value)
        {
            // Writes only into the field chosen by the last ProjectInfoFieldSelect; with no
            // selection the value is dropped.
            if (_txtValue != null)
                _txtValue.Value = value;
        }
        /// <summary>
        /// 设置默认值
        /// </summary>
        public void SetDefaultValue()
        {
            // An empty or null default returns early, so restoring a default never blanks the
            // field.
            if (string.IsNullOrEmpty(DefaultValue))
                return;
            if (_txtValue != null)
                _txtValue.Value = DefaultValue;
        }

        /// <summary>
        /// 改变下拉框联动信息
        /// </summary>
        /// <param name="id">本身id</param>
        /// <param name="value">当前值</param>
        public void SetComboxLinkValue(string id, string value)
        {
            // An unknown source id does nothing; an empty value falls back to the source field's
            // current value, and a null value is then turned into "" so the key lookups below get
            // a string.
            var targetItem = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.Id == id);
            if (targetItem != null)
            {
                if (string.IsNullOrEmpty(value))
                    value = targetItem.Value;

                if (value == null)
                    value = "";

                // Dependents are the fields whose ValueLinkId points at this source and that carry
                // either a combo link map or a rich-text link list.
                foreach (var linkInfo in ProjectEditInfo.AllProjectNumberList.Where(x => x.ValueLinkId == id && (!string.IsNullOrEmpty(x.ComboxLinkValue) || !string.IsNullOrEmpty(x.RichTextFieldLinkValue))))
                {
                    // Rich-text dependents take a document instead of a value: the entry whose
                    // LinkValue equals the source value wins; with no match and a non-empty value,
                    // the LINKVALUE_UNCHECK entry is used. With an empty value and no exact match
                    // the field is left alone.
                    if (linkInfo.Type == Constants.RichTextFieldType)
                    {
                        if (!string.IsNullOrEmpty(linkInfo.RichTextFieldLinkValue))
                        {
                            List<RichTextFieldValueInfo> richList = JsonHelper.DeserializeList<RichTextFieldValueInfo>(linkInfo.RichTextFieldLinkValue);
                            var defaultValue = richList.Where(x => x.LinkValue == value).FirstOrDefault();
                            if (defaultValue == null && !string.IsNullOrEmpty(value))
                                defaultValue = richList.Where(x => x.LinkValue == Constants.LINKVALUE_UNCHECK).FirstOrDefault();
                            // Entries flagged IsNotDocument change nothing; otherwise the document
                            // url and edit flag are applied and the bookmark is queued in
                            // NeedReloadFieldBookmark under the field's Word name.
                            if (defaultValue != null && !defaultValue.IsNotDocument)
                            {
                                linkInfo.SelectDocumentUrl = defaultValue.DocumentUrl;
                                linkInfo.IsEnabled = defaultValue.IsCanEdit;
                                ProjectEditInfo.NeedReloadFieldBookmark.AddOrUpdate(linkInfo.WordFieldName, linkInfo.SelectDocumentUrl);
                            }
                        }
                        // Rich-text dependents skip the JSON-object path below in every case.
                        continue;
                    }
                    // ComboxLinkValue is a JSON object from source value to default text. A source
                    // value that is not a key falls back to the LINKVALUE_UNCHECK key; an empty
                    // value is used as is. Example: value "B" with no "B" key uses the
                    // LINKVALUE_UNCHECK entry if present, otherwise the field is left alone.
                    JObject linkValues = JObject.Parse(linkInfo.ComboxLinkValue);
                    var linkKey = value;
                    if (!linkValues.ContainsKey(linkKey) && !string.IsNullOrEmpty(linkKey))
                        linkKey = Constants.LINKVALUE_UNCHECK;

                    if (linkValues.ContainsKey(linkKey))
                    {
                        linkInfo.LinkDefaultValue = linkValues[linkKey].ToString();
                        linkInfo.Value = linkInfo.LinkDefaultValue;
                        // The returned flag decides whether the field's own commands run;
                        // DefaultValue records the value as it stands after this call, so a later
                        // SetDefaultValue restores that value.
                        var isMerge = ProjectEditInfo.SetProjectNumberInfoIncludeProjectNumber(this, linkInfo, ProjectEditInfo.ValidateList, true);
                        linkInfo.DefaultValue = linkInfo.Value;
                        if (!isMerge)
                        {
                            // Command names come from the field's rule in
                            // CurrentProjectInfo.ValidateList, separated by '|'; each is invoked
                            // by name with the field's id and new value, which lets a change
                            // cascade through further linked fields.
                            string methodName = CurrentProjectInfo.ValidateList.Where(x => x.Id == linkInfo.Id && !string.IsNullOrEmpty(x.CommandName)).Select(x => x.CommandName).FirstOrDefault();
                            if (!string.IsNullOrEmpty(methodName))
                            {
                                foreach (var _methodName in methodName.Split('|'))
                                {
                                    this.CallMethod(_methodName, linkInfo.Id, linkInfo.Value);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 改变超链接联动信息
        /// </summary>
        /// <param name="id"></param>
        public void SetLinkFieldValue(string id)
        {
            // Re-applies the linked value for one field; an unknown id does nothing and the call's
            // result is not used.
            var targetItem = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.Id == id);
            if (targetItem != null)
            {
                ProjectEditInfo.SetProjectNumberInfoIncludeProjectNumber(this, targetItem, ProjectEditInfo.ValidateList);
            }
        }
        /// <summary>
        /// 设置联合体投标附件
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="liveUpdate"></param>
        public void SetRejectBidderFile(object obj, bool liveUpdate = false)
        {
            // Picks the first field whose Word name is any of the seven source codes and the first
            // whose name is any of the seven target codes; they are not paired by position in the
            // lists.
            if (obj == null)
                return;
            var sourceCodes = new List<string> { Constants.BIDDERFILEDOC1_NOT_JOIN, Constants.BIDDERFILEDOC2_NOT_JOIN, Constants.BIDDERFILEDOC3_NOT_JOIN, Constants.BIDDERFILEDOC4_NOT_JOIN,
                    Constants.BIDDERFILEDOC5_NOT_JOIN, Constants.BIDDERFILEDOC6_NOT_JOIN, Constants.BIDDERFILEDOC7_NOT_JOIN };
            var targetCodes = new List<string> { Constants.BIDDERFILEDOC1, Constants.BIDDERFILEDOC2, Constants.BIDDERFILEDOC3, Constants.BIDDERFILEDOC4, Constants.BIDDERFILEDOC5, Constants.BIDDERFILEDOC6, Constants.BIDDERFILEDOC7 };
            // The live path reads CurrentProjectInfo.ProjectInfoList and the other reads
            // ProjectEditInfo.AllProjectNumberList; the two branches do the same work, and a
            // missing list, source or target does nothing.
            if (liveUpdate)
            {
                var prjInfoList = CurrentProjectInfo.ProjectInfoList;
                if (prjInfoList == null)
                    return;
                var source = prjInfoList.FirstOrDefault(t => sourceCodes.Contains(t.WordFieldName));
                if (source != null)
                {
                    var target = prjInfoList.FirstOrDefault(t => targetCodes.Contains(t.WordFieldName));
                    if (target != null)
                    {
                        var isSjgs = source.Value == Constants.ISNOT;//商家公示 是否
                        // Inverts the source: a source equal to Constants.ISNOT sets the target to
                        // Constants.IS, and any other source value sets it to Constants.ISNOT.
                        target.Value = isSjgs ? Constants.IS : Constants.ISNOT;
                        // The SUFFIX and WINNERSUFFIX checkbox keys always get opposite marks. The
                        // update lambda assigns to its parameter and returns that assignment, so
                        // an existing entry receives the same mark a new one would.
                        StaticObj.WordCheckBoxValueCache.AddOrUpdate(target.WordFieldName + Constants.SUFFIX, isSjgs ? Constants.WORD_UNCHECK : Constants.WORD_CHECK, (x, y) => y = isSjgs ? Constants.WORD_UNCHECK : Constants.WORD_CHECK);
                        StaticObj.WordCheckBoxValueCache.AddOrUpdate(target.WordFieldName + Constants.WINNERSUFFIX, isSjgs ? Constants.WORD_CHECK : Constants.WORD_UNCHECK, (x, y) => y = isSjgs ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                    }
                }
            }
            else
            {
                var prjInfoList = ProjectEditInfo.AllProjectNumberList;
                if (prjInfoList == null)
                    return;
                var source = prjInfoList.FirstOrDefault(t => sourceCodes.Contains(t.WordFieldName));
                if (source != null)
                {
                    var target = prjInfoList.FirstOrDefault(t => targetCodes.Contains(t.WordFieldName));
                    if (target != null)
                    {
                        var isSjgs = source.Value == Constants.ISNOT;//商家公示 是否
                        target.Value = isSjgs ? Constants.IS : Constants.ISNOT;
                        StaticObj.WordCheckBoxValueCache.AddOrUpdate(target.WordFieldName + Constants.SUFFIX, isSjgs ? Constants.WORD_UNCHECK : Constants.WORD_CHECK, (x, y) => y = isSjgs ? Constants.WORD_UNCHECK : Constants.WORD_CHECK);
                        StaticObj.WordCheckBoxValueCache.AddOrUpdate(target.WordFieldName + Constants.WINNERSUFFIX, isSjgs ? Constants.WORD_CHECK : Constants.WORD_UNCHECK, (x, y) => y = isSjgs ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                    }

                }
            }
        }
        /// <summary>
        /// “工程量清单总报价小写”转换到“工程量清单总报价大写”
        /// </summary>
        /// <param name="liveUpdate">是否更新到ProjectInfoList</param>
        public void JlCostQuotedPriceConvert(object textId, bool liveUpdate = false)
        {
            // Writes the Chinese capital-amount form of a numeric field into the field named by
            // its rule's LinkTextId. OutUnit scales first, defaulting to 1: value "12.5" with
            // OutUnit "10000" gives 125000 before MoneyToChinese.
            if (textId == null)
                return;
            if (liveUpdate)
            {
                var prjInfo = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(a => a.Id == textId.ToString());
                if (prjInfo != null)
                {
                    var validateInfo = CurrentProjectInfo.ValidateList.Where(v => v.Id == textId.ToString()).FirstOrDefault();
                    string errStr = string.Empty;
                    var priceBig = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(a => a.Id == validateInfo.LinkTextId);
                    // A blank or whitespace value clears the linked field to ""; text that is not
                    // a number makes Convert.ToDecimal throw a FormatException.
                    if ((prjInfo.Value ?? "").Trim().Length > 0)
                    {
                        decimal UnitValue = validateInfo.OutUnit == null ? 1 : Convert.ToDecimal(validateInfo.OutUnit);
                        errStr = Helper.MoneyToChinese(Convert.ToString(Convert.ToDecimal(prjInfo.Value) * UnitValue));
                        if (priceBig != null)
                            priceBig.Value = errStr;
                    }
                    else if (priceBig != null)
                        priceBig.Value = errStr;
                }
            }
            else
            {
                // The same conversion on the tab's edit copy, with the rule taken from
                // ProjectEditInfo.ValidateList instead of CurrentProjectInfo.
                var prjInfo = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(a => a.Id == textId.ToString());
                if (prjInfo != null)
                {
                    var validateInfo = ProjectEditInfo.ValidateList.Where(v => v.Id == textId.ToString()).FirstOrDefault();
                    string errStr = string.Empty;
                    var priceBig = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(a => a.Id == validateInfo.LinkTextId);
                    if ((prjInfo.Value ?? "").Trim().Length > 0)
                    {
                        decimal UnitValue = validateInfo.OutUnit == null ? 1 : Convert.ToDecimal(validateInfo.OutUnit);
                        errStr = Helper.MoneyToChinese(Convert.ToString(Convert.ToDecimal(prjInfo.Value) * UnitValue));
                        if (priceBig != null)
                            priceBig.Value = errStr;
                    }
                    else if (priceBig != null)
                        priceBig.Value = errStr;
                }
            }
        }
        /// <summary>
        /// 重载目录
        /// </summary>
        /// <param name="id"></param>
        /// <param name="liveUpdate">是否及时更新</param>
        public virtual void ReRloadWordCatalog(string id, bool liveUpdate = false)
        {
            // Visibility is applied first without a field id; the live path then reloads the Word
            // templates and the view before LimitVisible(id) applies this field's Hide rules.
            LimitVisible(null);
            if (liveUpdate)
            {
                ProjectFileManager.Instance.ReloadWordTemplateList(CurrentProjectInfo);
                WordEditViewModel wordVM = GetVM<WordEditViewModel>(false);
                wordVM.LoadWordTemplateList(new List<string> { id });
                if (wordVM.WordEditView != null)
                    wordVM.WordEditView.ReloadEditInfo(false);
            }
            // With the id, LimitVisible may clear linked tables and rebuild tabs; CreateTabItem
            // then runs again so the tab strip matches the final visibility.
            LimitVisible(id);
            var projEditVM = GetVM<ProjectInfoViewModel>(false);
            projEditVM.CreateTabItem(true);
            // The main view model's edit info and this tab's may be different objects, so the id
            // is queued in each, and the Contains checks keep either list free of duplicates.
            if (!projEditVM.ProjectEditInfo.NeedReloadWordCatalogIds.Contains(id))
            {
                projEditVM.ProjectEditInfo.NeedReloadWordCatalogIds.Add(id);
            }
            if (ProjectEditInfo != null && !ProjectEditInfo.NeedReloadWordCatalogIds.Contains(id))
            {
                ProjectEditInfo.NeedReloadWordCatalogIds.Add(id);
            }
        }
        /// <summary>
        /// 重载word页面中配置的表
        /// </summary>
        /// <param name="id">字段id</param>
        public virtual void ReRloadWordTable(string id, bool liveUpdate = false)
        {
            // Does nothing unless the call is live and the main view model has edit info.
            var vm = GetVM<ProjectInfoViewModel>(false);
            if (vm.ProjectEditInfo != null && liveUpdate)
            {
                var combox = vm.CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.Id == id);
                // TemplateTableId lists table pids separated by '|'; empty segments are dropped.
                // The tables are prepared first and StaticObj.WordTableCache is then pushed into
                // the Word view.
                if (!string.IsNullOrEmpty(combox.TemplateTableId))
                {
                    var pids = combox.TemplateTableId.Split('|').Where(x => !string.IsNullOrEmpty(x)).ToList();
                    var wordVM = GetVM<WordEditViewModel>(false);
                    wordVM.WordEditBuss.PrepareWordTable(CurrentProjectInfo, pids);
                    wordVM.WordEditView.UpdateTable(StaticObj.WordTableCache);
                }
            }
        }

        /// <summary>
        /// 设置总承包类型
        /// </summary>
        /// <param name="id"></param>
        /// <param name="liveUpdate">是否实时更新（后台）</param>
        public void SetTbbzjType(object id, bool liveUpdate = false)
        {
            // && binds tighter than ||, so the ☑ form is chosen for InteriorDecoration outside the
            // two listed versions, or for GuangzhouFoshan outside its one listed version; every
            // other case uses the √ form.
            string _value = CurrentProjectInfo.TemplateFileType == TemplateFileType.InteriorDecoration
                && CurrentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion != "v3.2.4.0"
                && CurrentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion != "v3.2.5.0"
                || (CurrentProjectInfo.TemplateFileType == TemplateFileType.GuangzhouFoshan
                    && CurrentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion != "v2.2.4.4") ? "☑ 承担全部专业工程 □ 承担部分专业工程" : "√ 承担全部专业工程 □ 承担部分专业工程";//模板版本低于sq20210317_01时恒显示全部选项
            if (liveUpdate)
            {
                ProjectSpecializedRowInfo tbbzjTableRowInfo = null;
                // The contractor table is found by Name; if it is absent nothing happens, and a
                // null row list is replaced with an empty one before any search.
                ProjectTable tabDataInfo = CurrentProjectInfo.ProjectTableList.FirstOrDefault(x => x.Name == MarkName.ContractorClassification);
                if (tabDataInfo != null)
                {
                    if (tabDataInfo.TabRows == null)
                        tabDataInfo.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                    // When the field reads "总承包", the row holding a 部分 marker cell (either ☑ or √
                    // form) is updated, or a new row is added if there is none.
                    if (CurrentProjectInfo.ProjectInfoList.Where(t => t.Id == id.ToSafeString()).Select(a => a.Value).FirstOrDefault() == "总承包")
                    {
                        if (tabDataInfo.TabRows.Any(x => x.TabRows.Any(y => y.Value.Value == "√ 承担部分专业工程" || y.Value.Value == "☑ 承担部分专业工程")))
                        {
                            tbbzjTableRowInfo = tabDataInfo.TabRows.FirstOrDefault(x => x.TabRows.Any(y => y.Value.Value == "√ 承担部分专业工程" || y.Value.Value == "☑ 承担部分专业工程"));
                        }
                        else
                        {
                            // A new row gets one cell per column: "序号" gets VALUE_NULLORENMPTYSTR,
                            // "是否承担" gets the text chosen above, and every other column gets
                            // Constants.IS; the table is marked changed and the method returns.
                            tbbzjTableRowInfo = new ProjectSpecializedRowInfo();
                            tbbzjTableRowInfo.RowId = Guid.NewGuid().ToString();
                            var tabRowDic = new ObservableDictionary<string, ProjectSpecializedInfo>();

                            foreach (var tabcell in tabDataInfo.TabColumns)
                            {
                                var cell = new ProjectSpecializedInfo();
                                cell.Type = tabcell.Type;
                                cell.Name = tabcell.Name;
                                cell.Id = tabcell.Id;
                                cell.WordShowIdx = tabcell.WordShowIdx;
                                cell.WordHorizontalAlignment = tabcell.WordHorizontalAlignment;
                                cell.Value = tabcell.Name == "序号" ? Constants.VALUE_NULLORENMPTYSTR : tabcell.Name == "是否承担" ? _value : Constants.IS;
                                tabRowDic.Add(tabcell.Id, cell);
                            }
                            tbbzjTableRowInfo.TabRows = tabRowDic;
                            tabDataInfo.TabRows.Add(tbbzjTableRowInfo);
                            tabDataInfo.IsValueChange = true;
                            return;

                        }
                        if (tbbzjTableRowInfo != null)
                        {
                            var bfold = tbbzjTableRowInfo.TabRows.FirstOrDefault(x => x.Value.Value == "√ 承担部分专业工程" || x.Value.Value == "☑ 承担部分专业工程");
                            // An existing marker cell whose text differs from the chosen text is
                            // overwritten in place.
                            if (bfold.Value.Value != _value)
                            {
                                bfold.Value.Value = _value;
                                return;
                            }
                        }
                    }
                    else if (tabDataInfo.TabRows.Any(x => x.TabRows.Any(y => y.Value.Value == "√ 承担部分专业工程" || y.Value.Value == "☑ 承担部分专业工程")))
                    {
                        var exstRecord = tabDataInfo.TabRows.FirstOrDefault(x => x.TabRows.Any(y => y.Value.Value == "√ 承担部分专业工程" || y.Value.Value == "☑ 承担部分专业工程"));
                        if (exstRecord != null)
                        {
                            tabDataInfo.TabRows.Remove(exstRecord);
                            tabDataInfo.IsValueChange = true;
                            return;
                        }
                    }
                }

            }
            else
            {
                ProjectSpecializedRowInfo tbbzjTableRowInfo = null;
                // The non-live path works on the tab's copy of the table and fields, with the same
                // add, update and remove rules as the live path.
                ProjectTable tabDataInfo = ProjectEditInfo.AllProjectTableList.FirstOrDefault(x => x.Name == MarkName.ContractorClassification);
                if (tabDataInfo != null)
                {
                    if (tabDataInfo.TabRows == null)
                        tabDataInfo.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                    if (ProjectEditInfo.AllProjectNumberList.Where(t => t.Id == id.ToSafeString()).Select(a => a.Value).FirstOrDefault() == "总承包")
                    {
                        if (!tabDataInfo.TabRows.Any(x => x.TabRows.Any(y => y.Value.Value == "√ 承担部分专业工程" || y.Value.Value == "☑ 承担部分专业工程")))
                        {
                            tbbzjTableRowInfo = new ProjectSpecializedRowInfo();
                            tbbzjTableRowInfo.RowId = Guid.NewGuid().ToString();
                            var tabRowDic = new ObservableDictionary<string, ProjectSpecializedInfo>();

                            foreach (var tabcell in tabDataInfo.TabColumns)
                            {
                                var cell = new ProjectSpecializedInfo();
                                cell.Type = tabcell.Type;
                                cell.Name = tabcell.Name;
                                cell.Id = tabcell.Id;
                                cell.WordShowIdx = tabcell.WordShowIdx;
                                cell.WordHorizontalAlignment = tabcell.WordHorizontalAlignment;
                                cell.Value = tabcell.Name == "序号" ? Constants.VALUE_NULLORENMPTYSTR : tabcell.Name == "是否承担" ? _value : Constants.IS;
                                tabRowDic.Add(tabcell.Id, cell);
                            }
                            tbbzjTableRowInfo.TabRows = tabRowDic;
                            tabDataInfo.TabRows.Add(tbbzjTableRowInfo);
                            tabDataInfo.IsValueChange = true;
                            return;
                        }
                        else
                        {
                            var exstRecord = tabDataInfo.TabRows.FirstOrDefault(x => x.TabRows.Any(y => y.Value.Value == "√ 承担部分专业工程" || y.Value.Value == "☑ 承担部分专业工程"));
                            if (exstRecord != null)
                            {
                                var bfold = exstRecord.TabRows.FirstOrDefault(x => x.Value.Value == "√ 承担部分专业工程" || x.Value.Value == "☑ 承担部分专业工程");
                                if (bfold.Value.Value != _value)
                                {
                                    bfold.Value.Value = _value;
                                    return;
                                }
                            }
                        }

                    }
                    else if (tabDataInfo.TabRows.Any(x => x.TabRows.Any(y => y.Value.Value == "√ 承担部分专业工程" || y.Value.Value == "☑ 承担部分专业工程")))
                    {
                        var exstRecord = tabDataInfo.TabRows.FirstOrDefault(x => x.TabRows.Any(y => y.Value.Value == "√ 承担部分专业工程" || y.Value.Value == "☑ 承担部分专业工程"));
                        if (exstRecord != null)
                        {
                            tabDataInfo.TabRows.Remove(exstRecord);
                            tabDataInfo.IsValueChange = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 建设规模联动计算
        /// </summary>
        /// <param name="liveUpdate"></param>
        public void SetPrjScale(bool liveUpdate = false)
        {
            // Each template type writes a scale band, via Get_Yhjfjd, into its own target field; a
            // value that decimal.TryParse cannot read becomes 0 and so maps to the lowest band.
            if (liveUpdate)
            {
                if (CurrentProjectInfo.TemplateTypeStr == TemplateName.ZSTemplate)
                {
                    var prjInfoList = CurrentProjectInfo.ProjectInfoList;
                    var scale = prjInfoList.FirstOrDefault(t => t.WordFieldName == Constants.BIDDER_PRJ_SCALE);//建设规模
                    var isMotorway = prjInfoList.FirstOrDefault(t => t.WordFieldName == Constants.REPORT_IS_MOTORWAY);//是否高速
                    // For ZS templates the road length is used when the motorway field reads "是";
                    // otherwise the daily output is used, and a blank source leaves the scale
                    // unchanged.
                    if (isMotorway != null && isMotorway.Value == "是")
                    {
                        var roadLen = prjInfoList.FirstOrDefault(t => t.WordFieldName == Constants.ROADLENGTH_01);
                        if (roadLen != null && !string.IsNullOrEmpty(roadLen.Value))
                        {
                            decimal prjDailyOut = 0;
                            decimal.TryParse(roadLen.Value, out prjDailyOut);
                            scale.Value = Get_Yhjfjd(prjDailyOut);
                        }
                    }
                    else
                    {
                        var dailySca = prjInfoList.FirstOrDefault(t => t.WordFieldName == Constants.REPORT_PRJ_DAILYOUT);
                        if (dailySca != null && !string.IsNullOrEmpty(dailySca.Value))
                        {
                            decimal prjDailyOut = 0;
                            decimal.TryParse(dailySca.Value, out prjDailyOut);
                            scale.Value = Get_Yhjfjd(prjDailyOut);
                        }
                    }
                }
                if (CurrentProjectInfo.TemplateTypeStr == TemplateName.SWTemplate)
                {
                    var prjInfoList = CurrentProjectInfo.ProjectInfoList;
                    var scale = prjInfoList.FirstOrDefault(t => t.WordFieldName == Constants.REPORT_SW_BLDSCALE);
                    var operAmStr = prjInfoList.FirstOrDefault(t => t.WordFieldName == Constants.REPORT_SGS_OPERAM);
                    // For SW templates the operating amount is used when it has a value; only when
                    // it is blank does the daily output decide.
                    if (operAmStr != null && !string.IsNullOrEmpty(operAmStr.Value))
                    {
                        decimal operAmDec = 0;
                        decimal.TryParse(operAmStr.Value, out operAmDec);
                        scale.Value = Get_Yhjfjd(operAmDec);
                    }
                    else
                    {
                        var dailySca = prjInfoList.FirstOrDefault(t => t.WordFieldName == Constants.REPORT_SW_DAILYOUT);
                        if (dailySca != null && !string.IsNullOrEmpty(dailySca.Value))
                        {
                            decimal prjDailyOut = 0;
                            decimal.TryParse(dailySca.Value, out prjDailyOut);
                            scale.Value = Get_Yhjfjd(prjDailyOut);
                        }
                    }
                }
                if (CurrentProjectInfo.TemplateTypeStr == TemplateName.SBtemplate)
                {
                    // SB and JL templates compute the band only while their flag field reads "是",
                    // and write it into the bid-open tender field rather than a scale field.
                    if (CurrentProjectInfo.ProjectInfoList.Any(x => x.WordFieldName == Constants.IS_BIDOPENTENDER && x.Value == "是"))
                    {
                        var prjInfoList = CurrentProjectInfo.ProjectInfoList;
                        var bidOpeTendRecord = prjInfoList.FirstOrDefault(x => x.WordFieldName == Constants.BIDOPENTENDER);
                        var dailySca = prjInfoList.FirstOrDefault(t => t.WordFieldName == Constants.PRJ_DAILY_OUTPVALUE);
                        if (dailySca != null && !string.IsNullOrEmpty(dailySca.Value))
                        {
                            decimal prjDailyOut = 0;
                            decimal.TryParse(dailySca.Value, out prjDailyOut);
                            bidOpeTendRecord.Value = Get_Yhjfjd(prjDailyOut);
                        }
                    }
                }
                if (CurrentProjectInfo.TemplateTypeStr == TemplateName.JLTemplate)
                {
                    if (CurrentProjectInfo.ProjectInfoList.Any(x => x.WordFieldName == Constants.JL_IS_BIDOPENTENDER && x.Value == "是"))
                    {
                        var prjInfoList = CurrentProjectInfo.ProjectInfoList;
                        var bidOpeTendRecord = prjInfoList.FirstOrDefault(x => x.WordFieldName == Constants.JL_BIDOPENTENDER);
                        var dailySca = prjInfoList.FirstOrDefault(t => t.WordFieldName == Constants.JL_PRJ_DAILY_OUTPVALUE);
                        if (dailySca != null && !string.IsNullOrEmpty(dailySca.Value))
                        {
                            decimal prjDailyOut = 0;
                            decimal.TryParse(dailySca.Value, out prjDailyOut);
                            bidOpeTendRecord.Value = Get_Yhjfjd(prjDailyOut);
                        }
                    }
                }
            }

            else
            {
                // Same band rules on the tab's edit copy, keyed by ProjectEditInfo.TemplateTypeStr
                // instead of CurrentProjectInfo's.
                if (ProjectEditInfo.TemplateTypeStr == TemplateName.ZSTemplate)
                {
                    var prjInfoList = ProjectEditInfo.AllProjectNumberList;
                    var scale = prjInfoList.FirstOrDefault(t => t.WordFieldName == Constants.BIDDER_PRJ_SCALE);//建设规模
                    var isMotorway = prjInfoList.FirstOrDefault(t => t.WordFieldName == Constants.REPORT_IS_MOTORWAY);//是否高速
                    if (isMotorway != null && isMotorway.Value == "是")
                    {
                        var roadLen = prjInfoList.FirstOrDefault(t => t.WordFieldName == Constants.ROADLENGTH_01);
                        if (roadLen != null && !string.IsNullOrEmpty(roadLen.Value))
                        {
                            decimal prjDailyOut = 0;
                            decimal.TryParse(roadLen.Value, out prjDailyOut);
                            scale.Value = Get_Yhjfjd(prjDailyOut);
                        }
                    }
                    else
                    {
                        var dailySca = prjInfoList.FirstOrDefault(t => t.WordFieldName == Constants.REPORT_PRJ_DAILYOUT);
                        if (dailySca != null && !string.IsNullOrEmpty(dailySca.Value))
                        {
                            decimal prjDailyOut = 0;
                            decimal.TryParse(dailySca.Value, out prjDailyOut);
                            scale.Value = Get_Yhjfjd(prjDailyOut);
                        }
                    }
                }
                if (ProjectEditInfo.TemplateTypeStr == TemplateName.SWTemplate)
                {
                    var prjInfoList = ProjectEditInfo.AllProjectNumberList;
                    var scale = prjInfoList.FirstOrDefault(t => t.WordFieldName == Constants.REPORT_SW_BLDSCALE);
                    var operAmStr = prjInfoList.FirstOrDefault(t => t.WordFieldName == Constants.REPORT_SGS_OPERAM);
                    if (operAmStr != null && !string.IsNullOrEmpty(operAmStr.Value))
                    {
                        decimal operAmDec = 0;
                        decimal.TryParse(operAmStr.Value, out operAmDec);
                        scale.Value = Get_Yhjfjd(operAmDec);
                    }
                    else
                    {
                        var dailySca = prjInfoList.FirstOrDefault(t => t.WordFieldName == Constants.REPORT_SW_DAILYOUT);
                        if (dailySca != null && !string.IsNullOrEmpty(dailySca.Value))
                        {
                            decimal prjDailyOut = 0;
                            decimal.TryParse(dailySca.Value, out prjDailyOut);
                            scale.Value = Get_Yhjfjd(prjDailyOut);
                        }
                    }
                }
                if (ProjectEditInfo.TemplateTypeStr == TemplateName.SBtemplate)
                {
                    if (ProjectEditInfo.AllProjectNumberList.Any(x => x.WordFieldName == Constants.IS_BIDOPENTENDER && x.Value == "是"))
                    {
                        var prjInfoList = ProjectEditInfo.AllProjectNumberList;
                        var bidOpeTendRecord = prjInfoList.FirstOrDefault(x => x.WordFieldName == Constants.BIDOPENTENDER);
                        var dailySca = prjInfoList.FirstOrDefault(t => t.WordFieldName == Constants.PRJ_DAILY_OUTPVALUE);
                        if (dailySca != null && !string.IsNullOrEmpty(dailySca.Value))
                        {
                            decimal prjDailyOut = 0;
                            decimal.TryParse(dailySca.Value, out prjDailyOut);
                            bidOpeTendRecord.Value = Get_Yhjfjd(prjDailyOut);
                        }
                    }
                }
                if (ProjectEditInfo.TemplateTypeStr == TemplateName.JLTemplate)
                {
                    if (ProjectEditInfo.AllProjectNumberList.Any(x => x.WordFieldName == Constants.JL_IS_BIDOPENTENDER && x.Value == "是"))
                    {
                        var prjInfoList = ProjectEditInfo.AllProjectNumberList;
                        var bidOpeTendRecord = prjInfoList.FirstOrDefault(x => x.WordFieldName == Constants.JL_BIDOPENTENDER);
                        var dailySca = prjInfoList.FirstOrDefault(t => t.WordFieldName == Constants.JL_PRJ_DAILY_OUTPVALUE);
                        if (dailySca != null && !string.IsNullOrEmpty(dailySca.Value))
                        {
                            decimal prjDailyOut = 0;
                            decimal.TryParse(dailySca.Value, out prjDailyOut);
                            bidOpeTendRecord.Value = Get_Yhjfjd(prjDailyOut);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 获取因函件分局的建设规模总和
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        private string Get_Yhjfjd(decimal input)
        {
            var _value = "";
            // Bands: up to 400, above 400 to 800, above 800 and below 2000, 2000 to below 5000,
            // and 5000 or more. Every decimal falls in one band, so the empty start value is
            // always replaced. Example: 800 gives "大型", 2000 gives "近10亿", and a negative input
            // gives "中型".
            if (input <= 400)
            {
                _value = "中型";
            }
            else if (input > 400 && input <= 800)
            {
                _value = "大型";
            }
            else if (input > 800 && input < 2000)
            {
                _value = "特大型";
            }
            else if (input >= 2000 && input < 5000)
            {
                _value = "近10亿";
            }
            else if (input >= 5000)
            {
                _value = "近30亿";
            }
            return _value;
        }

        #region 计算工期
        /// <summary>
        /// 设置计划天数
        /// </summary>
        /// <param name="liveUpdate"></param>
        public void CalcSgDate(bool liveUpdate = false)
        {
            // Only the first rule whose '|'-separated CommandArgs has a segment containing "$$" is
            // used, and it is searched in CurrentProjectInfo.ValidateList in both modes.
            ValidateInfo commandSourceInfo = CurrentProjectInfo.ValidateList.FirstOrDefault(x => !string.IsNullOrEmpty(x.CommandArgs) && x.CommandArgs.Split('|').Any(y => y.Contains("$$")));
            if (commandSourceInfo != null)
            {
                // That segment, with "$$" removed, must split on ',' into exactly two ids, begin
                // then end; for example "$$a1,a2" gives a1 and a2, and any other count does
                // nothing.
                var ids = commandSourceInfo.CommandArgs.Split('|').First(x => x.Contains("$$")).Replace("$$", "").Split(',');
                if (ids.Length == 2)
                {
                    var beginDateId = ids[0];
                    var endDateId = ids[1];
                    if (liveUpdate)
                    {
                        var beginDateInfo = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.Id == beginDateId);
                        var endDateInfo = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.Id == endDateId);
                        var calcDaysInfo = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.Id == commandSourceInfo.Id);
                        // All three fields must exist and both dates be non-empty, otherwise the
                        // day count is left as is.
                        if (beginDateInfo != null && !string.IsNullOrEmpty(beginDateInfo.Value)
                            && endDateInfo != null && !string.IsNullOrEmpty(endDateInfo.Value) && calcDaysInfo != null)
                        {
                            // The count includes both ends: span.Days counts whole days, so an end
                            // equal to the begin gives 1 and an end one day later gives 2.
                            var span = endDateInfo.Value.ToDateTime().Subtract(beginDateInfo.Value.ToDateTime());
                            calcDaysInfo.Value = (span.Days + 1).ToString();
                        }
                    }
                    else
                    {
                        var beginDateInfo = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.Id == beginDateId);
                        var endDateInfo = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.Id == endDateId);
                        var calcDaysInfo = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.Id == commandSourceInfo.Id);
                        if (beginDateInfo != null && !string.IsNullOrEmpty(beginDateInfo.Value)
                            && endDateInfo != null && !string.IsNullOrEmpty(endDateInfo.Value) && calcDaysInfo != null)
                        {
                            var span = endDateInfo.Value.ToDateTime().Subtract(beginDateInfo.Value.ToDateTime());
                            calcDaysInfo.Value = (span.Days + 1).ToString();
                        }
                    }
                }
            }
        }
        #endregion 计算工期

    }
}
