/*
 * Backs one project-info tab: it keeps a filtered copy of the project's edit data for the tab,
 * along with the selection, search, required-field and history state that the view binds to.
 * LoadData derives ProjectEditInfo from a parent edit info, using Pid and SearchName, then counts
 * empty required fields and refreshes visibility through LimitVisible. Field-level methods keep
 * the selected field in _selectedProjectNumberInfo for the history and default-value actions.
 * SetComboxLinkValue pushes a field's value into the fields that depend on it and can invoke other
 * methods on this class by name. Methods with a liveUpdate flag read from CurrentProjectInfo when
 * it is true, and from ProjectEditInfo otherwise.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Caliburn.Micro;
using FileVerification.Business.DataManager;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Interface;
using Newtonsoft.Json;
using FileVerification.WPF.ViewModelBase.Common;
using Newtonsoft.Json.Linq;
using System.Windows.Media.Animation;
using System.Xml.XPath;

namespace FileVerification.WPF.Bid.ViewModel
{
    /// <summary>
    /// Exposed to a tab host through ITabItem. Most setters skip unchanged values and raise
    /// OnPropertyChanged with a ParentPropertys name; some also raise Caliburn's
    /// NotifyOfPropertyChange.
    /// </summary>
    public class ProjectInfoTextViewModel : BaseViewModel, ITabItem
    {
        private Visibility _tabHeaderVisibility = Visibility.Hidden;

        public Visibility TabHeaderVisibility
        {
            get { return _tabHeaderVisibility; }
            set
            {
                if (_tabHeaderVisibility != value)
                {
                    _tabHeaderVisibility = value;
                    OnPropertyChanged(ParentPropertys.TabHeaderVisibility);
                }
            }
        }

        private string _tabId;
        public string TabId
        {
            get { return _tabId; }
            set
            {
                if (!string.Equals(_tabId, value, StringComparison.Ordinal))
                {
                    _tabId = value;
                    OnPropertyChanged(ParentPropertys.TabId);
                }
            }
        }

        /// <summary>
        /// LoadData passes this to NewCurrentEditInfo, together with SearchName, to pick the tab's
        /// fields. It starts empty.
        /// </summary>
        public string Pid = string.Empty;

        private bool _isInWordPage;

        public bool IsInWordPage
        {
            get { return _isInWordPage; }
            set
            {
                if (_isInWordPage != value)
                {
                    _isInWordPage = value;
                    OnPropertyChanged(ParentPropertys.IsInWordPage);
                }
            }
        }

        public ProjectInfoTextViewModel(IMessageBoxService messageBoxService, IWindowManager windowManager) : base(windowManager, messageBoxService)
        {
        }

        /// <summary>
        /// A null param returns before anything is assigned, so ProjectEditInfo also stays unset in
        /// that case.
        /// </summary>
        public void Init(ProjectEditInfo projectEditInfo, ProjectInfoTabParam param)
        {
            if (param == null)
            {
                return;
            }
            DisplayName = param.TabName;
            TabId = param.TabId;
            ProjectEditInfo = projectEditInfo;
        }

        private ProjectEditInfo _projectEditInfo;
        public ProjectEditInfo ProjectEditInfo
        {
            get { return _projectEditInfo; }
            set
            {
                if (!Equals(_projectEditInfo, value))
                {
                    _projectEditInfo = value;
                    OnPropertyChanged(ParentPropertys.ProjectEditInfo);
                    // Raises both notification mechanisms so listeners of either one see the new
                    // edit info.
                    NotifyOfPropertyChange(() => ProjectEditInfo);
                }
            }
        }

        private Visibility _isAllProjectInfoSelectedVisible = Visibility.Collapsed;
        public Visibility IsAllProjectInfoSelectedVisible
        {
            get { return _isAllProjectInfoSelectedVisible; }
            set
            {
                if (_isAllProjectInfoSelectedVisible != value)
                {
                    _isAllProjectInfoSelectedVisible = value;
                    OnPropertyChanged(ParentPropertys.IsAllProjectInfoSelectedVisible);
                    NotifyOfPropertyChange(() => IsAllProjectInfoSelectedVisible);
                }
            }
        }

        /// <summary>
        /// 是否全选招标文件列表排序右侧值
        /// </summary>
        private bool _isAllProjectInfoSelected = true;
        public bool IsAllProjectInfoSelected
        {
            get { return _isAllProjectInfoSelected; }
            set
            {
                if (_isAllProjectInfoSelected != value)
                {
                    _isAllProjectInfoSelected = value;
                    OnPropertyChanged(ParentPropertys.IsAllProjectInfoSelected);
                    // A change here is pushed down to every item in ProjectNumberList through
                    // SetProjectInfoSelect.
                    SetProjectInfoSelect(value);
                    NotifyOfPropertyChange(() => IsAllProjectInfoSelected);
                }
            }
        }

        private bool _isShowSelect;
        public bool IsShowSelect
        {
            get { return _isShowSelect; }
            set
            {
                if (_isShowSelect != value)
                {
                    _isShowSelect = value;
                    OnPropertyChanged(ParentPropertys.IsShowSelect);
                }
            }
        }

        private bool _isDisabledEdit;
        public bool IsDisabledEdit
        {
            get { return _isDisabledEdit; }
            set
            {
                if (_isDisabledEdit != value)
                {
                    _isDisabledEdit = value;
                    OnPropertyChanged(ParentPropertys.IsDisabledEdit);
                }
            }
        }

        /// <summary>
        /// Recomputes the select-all flag from the items without pushing it back down to them.
        /// </summary>
        public void GetProjectInfoSelect()
        {
            if (ProjectEditInfo.ProjectNumberList != null)
            {
                // The flag is true when no visible item is unselected, and an empty list also
                // gives true. Example: one visible selected item and one hidden unselected item
                // give true. The backing field is written directly because the property setter
                // would call SetProjectInfoSelect and overwrite every item's choice.
                _isAllProjectInfoSelected = !ProjectEditInfo.ProjectNumberList.Any(x => !x.IsHide && !x.IsSelected);
                NotifyOfPropertyChange(() => IsAllProjectInfoSelected);
            }
        }

        private string _searchName;
        public string SearchName
        {
            get { return _searchName; }
            set
            {
                if (!string.Equals(_searchName, value, StringComparison.Ordinal))
                {
                    _searchName = value;
                    OnPropertyChanged(ParentPropertys.SearchName);
                    NotifyOfPropertyChange(() => SearchName);
                }
            }
        }

        public void SetProjectInfoSelect(bool isAllSelect)
        {
            if (ProjectEditInfo.ProjectNumberList != null)
            {
                foreach (ProjectNumberInfo info in ProjectEditInfo.ProjectNumberList)
                {
                    // Hidden items are set too, even though GetProjectInfoSelect ignores them when
                    // it computes the flag.
                    info.IsSelected = isAllSelect;
                }
            }
        }

        private string _remark;
        public string Remark
        {
            get { return _remark; }
            set
            {
                if (!string.Equals(_remark, value, StringComparison.Ordinal))
                {
                    _remark = value;
                    OnPropertyChanged(ParentPropertys.Remark);
                }
            }
        }

        private string _defaultValue;
        public string DefaultValue
        {
            get { return _defaultValue; }
            set
            {
                if (!string.Equals(_defaultValue, value, StringComparison.Ordinal))
                {
                    _defaultValue = value;
                    OnPropertyChanged(ParentPropertys.DefaultValue);
                }
            }
        }

        private bool _isShowHistory;
        public bool IsShowHistory
        {
            get { return _isShowHistory; }
            set
            {
                if (_isShowHistory != value)
                {
                    _isShowHistory = value;
                    OnPropertyChanged(ParentPropertys.IsShowHistory);
                }
            }
        }

        private ThreadSafeObservableCollection<FieldHistoryInfo> _historyList = new ThreadSafeObservableCollection<FieldHistoryInfo>();
        public ThreadSafeObservableCollection<FieldHistoryInfo> HistoryList
        {
            get { return _historyList; }
            set
            {
                if (!Equals(_historyList, value))
                {
                    _historyList = value;
                    OnPropertyChanged(ParentPropertys.HistoryList);
                }
            }
        }

        private int _isRequiredCount;
        /// <summary>
        /// Number of enabled, visible required fields that are still blank. LoadData and
        /// ProjectInfoFieldUnSelect recompute it.
        /// </summary>
        public int isRequiredCount
        {
            get { return _isRequiredCount; }
            set
            {
                if (_isRequiredCount != value)
                {
                    _isRequiredCount = value;
                    OnPropertyChanged(ParentPropertys.isRequiredCount);
                }
            }
        }

        /// <summary>
        /// Set by ProjectInfoFieldSelect and cleared by ProjectInfoFieldUnSelect.
        /// ApplayHistoryValue and SetDefaultValue write to this field.
        /// </summary>
        private ProjectNumberInfo _selectedProjectNumberInfo;

        public void LoadData(ProjectEditInfo projectEditInfo, bool isShowSelect = false)
        {
            string pid = Pid;
            // IsShowSelect only ever turns on here: once it is true, a later call with false
            // leaves it true.
            IsShowSelect = IsShowSelect ? IsShowSelect : isShowSelect;
            // IsDisabledEdit and the select-all visibility follow this call's argument, but
            // currentEditInfo.IsDisabledEdit follows the sticky IsShowSelect. Example: after a
            // call with true, SearchByName calls with false, so IsDisabledEdit becomes false while
            // currentEditInfo.IsDisabledEdit stays true.
            IsDisabledEdit = isShowSelect;
            IsAllProjectInfoSelectedVisible = isShowSelect ? Visibility.Visible : Visibility.Collapsed;
            // The filtered edit info is built from the passed-in data. SearchByName passes
            // ProjectEditInfo.Parent, so each search filters the full data rather than the
            // previous result.
            ProjectEditInfo currentEditInfo = projectEditInfo.NewCurrentEditInfo(pid, SearchName);
            currentEditInfo.TextViewModel = this;
            currentEditInfo.IsShowSelect = IsShowSelect;
            currentEditInfo.IsDisabledEdit = IsShowSelect;
            ProjectEditInfo = currentEditInfo;
            // Counts against the passed-in (unfiltered) edit info, not the filtered
            // currentEditInfo.
            isRequiredCount = GetisRequiredFieldsCount(projectEditInfo).Count();
            // With a null id, LimitVisible only refreshes visibility and skips the link rules.
            LimitVisible(null);
        }

        public List<ProjectNumberInfo> GetisRequiredFieldsCount(ProjectEditInfo projectEditInfo)
        {
            // This is a deferred query, so it is re-run inside Any for each candidate field. It
            // keeps validation entries that have a Word field name and whose IsRequired equals the
            // compared literal.
            var isRequiredFields = projectEditInfo.ValidateList
                .Where(x => !string.IsNullOrEmpty(x.WordFieldName))
                .Where(y => y.IsRequired == "");
            // A field counts when its value is null, empty or whitespace, it is enabled and not
            // hidden, and a kept validation entry shares its WordFieldName. Example: three such
            // fields with one valued "  " counts as 1 if only that one matches a validation entry.
            return projectEditInfo.AllProjectNumberList
                .Where(x => string.IsNullOrWhiteSpace(x.Value) && x.IsEnabled && !x.IsHide && isRequiredFields.Any(y => y.WordFieldName == x.WordFieldName))
                .ToList();
        }

        /// <summary>
        /// Stores the keyword and reloads from the parent data, always with selection mode off.
        /// </summary>
        public void SearchByName(string keyWord)
        {
            SearchName = keyWord;
            LoadData(ProjectEditInfo.Parent, false);
        }

        public void LimitVisible(object id)
        {
            // A null id skips all link handling, and only the visibility pass and list refresh at
            // the end run.
            if (id != null)
            {
                // The id is compared as its ToSafeString form, because callers pass it as an
                // object.
                var prjInfo = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.Id == TypeExtension.ToSafeString(id));
                if (prjInfo != null)
                {
                    // Each configuration element selected for this id yields a pair: a tab id and
                    // the field value that links to that tab.
                    var linkList = CurrentProjectInfo.XElementConfig.XPathSelectElements("" + id.ToString() + "")
                        .Select(x => new
                        {
                            id = XmlHelper.GetXmlAttributeValue(x, ""),
                            linkValue = XmlHelper.GetXmlAttributeValue(x, "")
                        }).ToList();
                    if (linkList.Count > 0)
                    {
                        // A linked tab is hidden when its linkValue differs from the field value
                        // and either the field is empty, or linkValue is non-empty and neither
                        // side's comma- or pipe-separated list contains the other. Example: value
                        // "A,B" with linkValue "B" stays shown, linkValue "C" is hidden, and value
                        // "A" with an empty linkValue stays shown.
                        List<string> hideTabIds = linkList
                            .Where(x => x.linkValue != prjInfo.Value
                                        && (string.IsNullOrEmpty(prjInfo.Value)
                                            || !string.IsNullOrEmpty(x.linkValue)
                                            && !prjInfo.Value.Split(',', '|').Contains(x.linkValue)
                                            && !x.linkValue.Split(',', '|').Contains(prjInfo.Value)))
                            .Select(x => x.id)
                            .ToList();
                        if (hideTabIds.Count > 0)
                        {
                            // Only tables whose Code allows clearing and whose Pid belongs to a
                            // hidden tab lose their rows. Those tables are flagged IsValueChange
                            // so the cleared state is picked up as a change.
                            foreach (var table in ProjectEditInfo.AllProjectTableList.Where(x => ConfigEnv.IsTableCanClearData(x.Code) && hideTabIds.Any(y => y == x.Pid)).ToList())
                            {
                                if (table.TabRows != null && table.TabRows.Count > 0)
                                {
                                    table.TabRows.Clear();
                                    table.IsValueChange = true;
                                }
                            }
                        }
                        // Tab items are rebuilt whenever link entries exist, even if nothing ended
                        // up hidden.
                        GetVM<ProjectInfoViewModel>().CreateTabItem(true);
                    }
                }
            }
            // The second argument tells the manager whether this pass was triggered by a specific
            // field.
            ProjectInfoManager.SetProjectInfoVisible(ProjectEditInfo, id != null);
            // Assigns a new collection built from the same items, so anything observing the
            // property sees a new instance after visibility changes.
            ProjectEditInfo.ProjectNumberList = new ThreadSafeObservableCollection<ProjectNumberInfo>(ProjectEditInfo.ProjectNumberList);
        }

        /// <summary>
        /// 联合体标书左侧tab点击执行事件
        /// </summary>
        /// <param name="id"></param>
        public void LeftOpenConsortiumBidLink(string id,bool liveUpdate = false)
        {
            //联合体标书控制投标保证金（包括联合体投标人保证金）是否统计
            if (liveUpdate)
            {
                // The live path works on CurrentProjectInfo's tables and fields. The other path
                // below uses the tab's full edit lists.
                if (CurrentProjectInfo.ProjectTableList != null)
                {
                    // If no field has this id the value is null, and every matched table is then
                    // marked as not a consortium table.
                    string isUnionValue = CurrentProjectInfo.ProjectInfoList.Where(x => x.Id == id).Select(x => x.Value).FirstOrDefault();

                    // Only the four tables with these exact names are affected.
                    foreach (var pt in CurrentProjectInfo.ProjectTableList.Where(x => x.Name == "投标人投标保证金一览表" || x.Name == "投标保证金一览表" || x.Name ==
                        "开标一览表" || x.Name == "开标暨投标报价一览表"))
                    {
                        // A table is flagged IsUnion only if it allows added rows and the field
                        // equals the compared literal. Both outcomes set IsValueChange, so every
                        // matched table is marked changed.
                        if (pt.AddRowNumber > 0 && isUnionValue == "是")
                        {
                            pt.IsUnion = true;
                            pt.IsValueChange = true;
                        }
                        else
                        {
                            pt.IsUnion = false;
                            pt.IsValueChange = true;
                        }
                    }

                }
            }
            else
            {
                if (ProjectEditInfo.AllProjectTableList != null)
                {
                    string isUnionValue = ProjectEditInfo.AllProjectNumberList.Where(x => x.Id == id).Select(x => x.Value).FirstOrDefault();

                    foreach (var pt in ProjectEditInfo.AllProjectTableList.Where(x => x.Name == "投标人投标保证金一览表" || x.Name == "投标保证金一览表" || x.Name ==
                        "开标一览表" || x.Name == "开标暨投标报价一览表"))
                    {
                        if (pt.AddRowNumber > 0 && isUnionValue == "是")
                        {
                            pt.IsUnion = true;
                            pt.IsValueChange = true;
                        }
                        else
                        {
                            pt.IsUnion = false;
                            pt.IsValueChange = true;
                        }
                    }
                }

            }




        }

        /// <summary>
        /// 通过配置的JS 调用
        /// </summary>
        /// <param name="id"></param>
        public void ReRloadWordCatalog(string id,bool liveUpdate=false)
        {
            // Visibility is first refreshed with no link rules, and the id's link rules are
            // applied after any Word reload.
            LimitVisible(null);

            if (liveUpdate)
            {
                // On the live path the template list is reloaded first, so the Word editor can
                // load templates for this id and refresh its edit info.
                ProjectFileManager.Instance.ReloadWordTemplateList(CurrentProjectInfo);
                WordEditViewModel wordVM = GetVM<WordEditViewModel>();
                wordVM.LoadWordTemplateList(new List<string> { id });
                if (wordVM.WordEditView != null) wordVM.WordEditView.ReloadEditInfo();
            }

            LimitVisible(id);
            // Tab items are rebuilt again here, even when LimitVisible(id) has already rebuilt
            // them.
            GetVM<ProjectInfoViewModel>().CreateTabItem(true);

            // Each id is queued only once for a later Word catalog reload.
            if (ProjectEditInfo != null && !ProjectEditInfo.NeedReloadWordCatalogIds.Contains(id))
            {
                ProjectEditInfo.NeedReloadWordCatalogIds.Add(id);
            }
        }

        public void ProjectInfoFieldSelect(string id)
        {
            // An unknown id leaves the selection null, and Remark and DefaultValue become null.
            _selectedProjectNumberInfo = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.Id == id);
            Remark = _selectedProjectNumberInfo?.Remark;
            DefaultValue = _selectedProjectNumberInfo?.DefaultValue;
            // Validation is looked up in CurrentProjectInfo's list, not in the tab's
            // ProjectEditInfo.
            ValidateInfo validateInfo = CurrentProjectInfo.ValidateList.FirstOrDefault(x => x.Id == id);
            if (validateInfo != null)
            {
                // History is shown only when the entry saves history and its IsEnabled differs
                // from the compared literal.
                IsShowHistory = validateInfo.IsSaveHistory && validateInfo.IsEnabled != "";
                if (IsShowHistory)
                {
                    // ResetList replaces the list contents with the stored history for this
                    // entry's HistoryKey.
                    HistoryList.ResetList(DataHistoryManager.GetHistoryData(validateInfo.HistoryKey));
                }
                else
                {
                    HistoryList.Clear();
                }
                if (IsInWordPage)
                {
                    WordEditViewModel vm = GetVM<WordEditViewModel>();
                    // Dispatcher.Invoke runs the locate call on the UI thread and waits for it to
                    // finish.
                    Application.Current.Dispatcher.Invoke(() => vm.LocateTextField(_selectedProjectNumberInfo.WordFieldName));
                }
            }
            else
            {
                IsShowHistory = false;
                HistoryList.Clear();
            }
        }

        /// <summary>
        /// Called when focus leaves a field: the required-field count is recomputed after a
        /// possible edit and copied to ProjectInfoViewModel so both counts agree.
        /// </summary>
        public void ProjectInfoFieldUnSelect()
        {
            isRequiredCount = GetisRequiredFieldsCount(ProjectEditInfo).Count();
            GetVM<ProjectInfoViewModel>().isRequiredCount = isRequiredCount;
            _selectedProjectNumberInfo = null;
            Remark = "";
            DefaultValue = "";
            IsShowHistory = false;
            HistoryList.Clear();
        }

        /// <summary>
        /// Does nothing when no field is selected.
        /// </summary>
        public void ApplayHistoryValue(string value)
        {
            if (_selectedProjectNumberInfo != null)
            {
                _selectedProjectNumberInfo.Value = value;
            }
        }

        public void SetDefaultValue()
        {
            // An empty default is not applied, so an existing value is not wiped.
            if (_selectedProjectNumberInfo != null && !string.IsNullOrEmpty(DefaultValue))
            {
                _selectedProjectNumberInfo.Value = DefaultValue;
            }
        }

        public void SetComboxLinkValue(string id, string value)
        {
            ProjectNumberInfo projectNumberInfo = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.Id == id);
            if (projectNumberInfo == null)
            {
                return;
            }
            // An empty value falls back to the field's own current value, and a null value becomes
            // an empty string for the lookups below.
            if (string.IsNullOrEmpty(value))
            {
                value = projectNumberInfo.Value;
            }
            if (value == null)
            {
                value = "";
            }

            // Visits every field whose ValueLinkId points at this id and that has either a combo
            // or a rich-text link configuration.
            foreach (var linkInfo in ProjectEditInfo.AllProjectNumberList.Where(x => x.ValueLinkId == id && (!string.IsNullOrEmpty(x.ComboxLinkValue) || !string.IsNullOrEmpty(x.RichTextFieldLinkValue))))
            {
                if (linkInfo.Type == Constants.RichTextFieldType)
                {
                    if (!string.IsNullOrEmpty(linkInfo.RichTextFieldLinkValue))
                    {
                        // The rich-text link configuration is a JSON list of value entries. An
                        // exact LinkValue match wins, and a non-empty value with no match falls
                        // back to the entry with the compared literal.
                        List<RichTextFieldValueInfo> valueInfos = JsonHelper.DeserializeList<RichTextFieldValueInfo>(linkInfo.RichTextFieldLinkValue);
                        RichTextFieldValueInfo valueInfo = valueInfos.Where(x => x.LinkValue == value).FirstOrDefault();
                        if (valueInfo == null && !string.IsNullOrEmpty(value))
                        {
                            valueInfo = valueInfos.Where(x => x.LinkValue == "").FirstOrDefault();
                        }
                        // Entries flagged IsNotDocument are skipped. Otherwise the document URL
                        // and editability are applied, and the bookmark is queued to reload with
                        // that URL.
                        if (valueInfo != null && !valueInfo.IsNotDocument)
                        {
                            linkInfo.SelectDocumentUrl = valueInfo.DocumentUrl;
                            linkInfo.IsEnabled = valueInfo.IsCanEdit;
                            Helper.AddOrUpdate(ProjectEditInfo.NeedReloadFieldBookmark, linkInfo.WordFieldName, linkInfo.SelectDocumentUrl);
                        }
                    }
                }
                else
                {
                    // The combo link configuration is a JSON object keyed by the driving field's
                    // value.
                    JObject linkValues = JObject.Parse(linkInfo.ComboxLinkValue);
                    // An unknown value is replaced with the fallback key for this field only, so
                    // later fields in this loop still look up the original value.
                    string linkKey = value;
                    if (!linkValues.ContainsKey(value) && !string.IsNullOrEmpty(value))
                    {
                        linkKey = "";
                    }
                    if (linkValues.ContainsKey(linkKey))
                    {
                        // The linked value becomes both the field's value and its LinkDefaultValue
                        // before the include step runs.
                        linkInfo.LinkDefaultValue = linkValues[linkKey].ToString();
                        linkInfo.Value = linkInfo.LinkDefaultValue;
                        bool isInclude = ProjectEditInfo.SetProjectNumberInfoIncludeProjectNumber(this, linkInfo, ProjectEditInfo.ValidateList, true);
                        // DefaultValue is captured after SetProjectNumberInfoIncludeProjectNumber,
                        // so it holds whatever value that call left.
                        linkInfo.DefaultValue = linkInfo.Value;
                        if (!isInclude)
                        {
                            // When the include step returns false, the field's configured command
                            // names are looked up in CurrentProjectInfo's validation list.
                            string commandNames = CurrentProjectInfo.ValidateList
                                .Where(x => x.Id == linkInfo.Id && !string.IsNullOrEmpty(x.CommandName))
                                .Select(x => x.CommandName)
                                .FirstOrDefault();
                            if (!string.IsNullOrEmpty(commandNames))
                            {
                                // Command names are pipe-separated, and each one is called on this
                                // view model by name with the field id and its new value. Example:
                                // "A|B" produces two calls, A(id, value) and then B(id, value).
                                foreach (string commandName in commandNames.Split('|'))
                                {
                                    TypeExtension.CallMethod(this, commandName, new object[] { linkInfo.Id, linkInfo.Value });
                                }
                            }
                        }
                    }
                }
            }
        }

        public void SetLinkFieldValue(string id)
        {
            // An unknown id is ignored. Otherwise the include step runs with false as its last
            // flag, where SetComboxLinkValue passes true.
            ProjectNumberInfo projectNumberInfo = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.Id == id);
            if (projectNumberInfo != null)
            {
                ProjectEditInfo.SetProjectNumberInfoIncludeProjectNumber(this, projectNumberInfo, ProjectEditInfo.ValidateList, false);
            }
        }

        /// <summary>
        /// 通过配置的JS 调用
        /// </summary>
        /// <param name="textId"></param>
        public void JlCostQuotedPriceConvert(object textId,bool liveUpdate=false)
        {
            // A null id is a no-op, because the id is used as text in every lookup below.
            if (textId == null)
            {
                return;
            }


            // The live path reads CurrentProjectInfo's lists, and the other path reads the tab's
            // full edit lists. Both write the Chinese amount text into the field named by the
            // validation entry's LinkTextId.
            if (liveUpdate)
            {
                var validateList = CurrentProjectInfo.ValidateList;
                var projectInfoList = CurrentProjectInfo.ProjectInfoList;
                var project = projectInfoList.FirstOrDefault(a =>a.Id ==textId.ToString());
                if (project != null)
                {
                    var vInfo = validateList.Where(v => v.Id == textId.ToString()).FirstOrDefault();
                    string moneyText = string.Empty;
                    

                    decimal amount;
                    // Only a non-blank value that decimal.TryParse accepts in the current culture
                    // is converted.
                    if (( project.Value??"").Trim().Length>0 && decimal.TryParse(project.Value, out amount))
                    {


                        // OutUnit scales the amount and defaults to 1 when unset. Example: a value
                        // of 12.5 with an OutUnit of 10000 sends "125000" to MoneyToChinese.
                        decimal unit =  !vInfo.OutUnit.HasValue ? decimal.One : Convert.ToDecimal(vInfo.OutUnit);
                         moneyText = Helper.MoneyToChinese(Convert.ToString(amount * unit));
                       var  VInfo = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(a =>a.Id == vInfo.LinkTextId);
                        if (VInfo!=null)
                        {
                            VInfo.Value = moneyText;
                        }
                    }
                    else
                    {
                       // A blank or unparsable value clears the linked text field to an empty
                       // string.
                       var  VInfo = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(a =>a.Id == vInfo.LinkTextId);
                        if (VInfo!=null)
                        {
                            VInfo.Value = moneyText;
                        }
                    }
                }
            }
            else
            {
                var validateList = ProjectEditInfo.ValidateList;
                var projectInfoList = ProjectEditInfo.AllProjectNumberList;
                var project = projectInfoList.FirstOrDefault(a => a.Id == textId.ToString());
                if (project != null)
                {
                    var vInfo = validateList.Where(v => v.Id == textId.ToString()).FirstOrDefault();
                    string moneyText = string.Empty;
                    decimal amount;
                    // Same rule as the live path: the value must be non-blank and parse as a
                    // decimal.
                    if ((project.Value ?? "").Trim().Length > 0 && decimal.TryParse(project.Value, out amount))
                    {
                        // A missing OutUnit means the amount is used unscaled.
                        decimal unit = vInfo.OutUnit == null ? decimal.One : Convert.ToDecimal(vInfo.OutUnit);
                        moneyText = Helper.MoneyToChinese(Convert.ToString(amount * unit));
                        var VInfo = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(a=> a.Id == vInfo.LinkTextId);
                        if (VInfo!=null)
                        {
                            VInfo.Value = moneyText;
                        }

                    }
                    else
                    {
                        // Clears the linked text field when there is no usable amount.
                        var VInfo = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(a => a.Id == vInfo.LinkTextId);
                        if (VInfo!=null)
                        {
                            VInfo.Value = moneyText;
                        }
                    }

                }
            }

        }

        /// <summary>
        /// 重写projectInfoTable
        /// </summary>
        /// <param name="id"></param>
        public virtual void ReRloadWordTable(string id, bool liveUpdate = false)
        {
           // Virtual so a derived view model can redraw tables differently. This version only acts
           // when liveUpdate is true and ProjectInfoViewModel has edit data.
           var vm =   GetVM<ProjectInfoViewModel>();
           
            if (vm.ProjectEditInfo != null && liveUpdate)
            {
                
             var rowInfo = vm.CurrentProjectInfo.ProjectInfoList.FirstOrDefault(a => a.Id == id);
             // Only fields with a TemplateTableId trigger a redraw. That template's table is
             // prepared and then pushed to the Word view from StaticObj.WordTableCache.
             if (!string.IsNullOrEmpty(rowInfo.TemplateTableId))
                {
                    string template = rowInfo.TemplateTableId;
                    WordEditViewModel wordVM = GetVM<WordEditViewModel>();
                    wordVM.WordEditBuss.PrepareWordTable(CurrentProjectInfo, new List<string> { template });
                    if (wordVM.WordEditView != null) wordVM.WordEditView.UpdateTable(StaticObj.WordTableCache);

                }
            }
        }
    }
}
