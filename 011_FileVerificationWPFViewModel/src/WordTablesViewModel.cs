/*
 * Builds a tabbed dialog of table editors for the tables under one parent id, and on confirm
 * pushes the edits into the project and the Word document. Init picks the tables and creates one
 * editor tab per table, with tables flagged IsSamePage sharing a single tab. Init records the tab
 * order and the selected list, and Confirm and Cancel both read them, so Init must run first.
 * Leaving a tab triggers a save on the editor being left. Confirm saves the tables and rebuilds
 * the Word tables and field text. It then copies the changed values into the
 * ProjectInfoViewModel's edit data, refreshes the Word view and closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Caliburn.Micro;
using FileVerification.Business;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModel.Buss;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;
using FileVerification.WPF.ViewModelBase.Interface;

namespace FileVerification.WPF.ViewModel
{
    /// <summary>
    /// 录入器功能
    /// </summary>
    public class WordTablesViewModel : BaseViewModel
    {
        private string _title;

        public string Title
        {
            get { return _title; }
            set
            {
                if (string.Equals(_title, value))
                    return;
                _title = value;
                OnPropertyChanged(nameof(Title));
            }
        }

        private readonly IWordOperate _wordOperate;

        private string _validateId;

        private string _tabId;

        private WordeEditVmBussBase _wordeEditBuss;

        private List<string> _orderTableIds;

        private List<ProjectTable> _selectProjectTableList;

        private ProjectEditInfo _ProjectEditInfo;

        /// <summary>
        /// 初始化 <see cref="WordTablesViewModel"/> 类的新实例。
        /// </summary>
        public WordTablesViewModel(IWindowManager windowManager, IMessageBoxService messageBoxService,
            IWordOperate wordOperate) : base(windowManager, messageBoxService)
        {
            _orderTableIds = new List<string>();
            _tabItems = new BindableCollection<ITabItem>();
            _wordOperate = wordOperate;
            // The edit business object is chosen by CurrentProjectInfo.TemplateFileType at
            // construction time, so a template type set later does not change it.
            _wordeEditBuss = VmBussFactory.CreateWordEditBuss(CurrentProjectInfo.TemplateFileType, WindowManager,
                MessageBoxService);
        }

        private readonly BindableCollection<ITabItem> _tabItems;

        public void Init(ProjectEditInfo projectEditInfo, string title, string pId, string tableId = "")
        {
            _validateId = pId;
            _tabId = tableId;
            Title = title;
            _ProjectEditInfo = projectEditInfo;
            // An empty tableId selects every table whose Pid matches; a non-empty one also
            // requires the Id to match, giving at most the tables with that Id.
            if (string.IsNullOrEmpty(_tabId))
                _selectProjectTableList = projectEditInfo.AllProjectTableList.Where(a => a.Pid == _validateId).ToList();
            else
                _selectProjectTableList = projectEditInfo.AllProjectTableList.Where(a => a.Pid == _validateId && a.Id == _tabId).ToList();

            _tabItems.Clear();
            _orderTableIds.Clear();
            // Once set, dupFormPage makes every later IsSamePage table skip tab creation, so all
            // such tables share the first one's tab. Example: tables [A(same), B(same), C] give
            // tabs A and C, and _orderTableIds becomes [A.Id, C.Id].
            bool dupFormPage = false;
            int defSelIndex = 0;
            int index = 0;

            foreach (var projectTable in _selectProjectTableList)
            {
                if (!projectTable.IsSamePage || !dupFormPage)
                {
                    if (projectTable.IsSamePage)
                    {
                        dupFormPage = projectTable.IsSamePage;
                    }
                    ProjectSpecializedViewModel specializedForm = VmBussFactory.CreateProjectSpecializedViewModel(CurrentProjectInfo.TemplateFileType);
                    // A shared-page tab gets an empty TabId; other tabs get the requested tableId,
                    // which may itself be empty.
                    specializedForm.Init(projectEditInfo, new ProjectInfoTabParam() { TabName = projectTable.Name, TabId = projectTable.IsSamePage ? "" : tableId, TempId = _validateId });
                    TabItems.Add(specializedForm);
                    _orderTableIds.Add(projectTable.Id);
                    if (!string.IsNullOrEmpty(_tabId) && projectTable.Id == _tabId)
                    {
                        // index counts only created tabs, so defSelIndex is a position in
                        // TabItems, not in _selectProjectTableList.
                        defSelIndex = index;
                    }
                    index++;
                }
            }
            // Init expects at least one matching table, since TabItems[0] must exist when nothing
            // else is chosen.
            SelectedTab = TabItems[defSelIndex];
        }

        public BindableCollection<ITabItem> TabItems
        {
            get { return _tabItems; }
            set
            {
                // The setter copies items into the existing readonly collection instead of
                // replacing it, so anything bound to that instance keeps seeing the contents.
                if (Equals(_tabItems, value)) return;
                _tabItems.Clear();
                _tabItems.AddRange(value);
                OnPropertyChanged(nameof(TabItems));
            }
        }

        private IScreen _selectedTab;

        public IScreen SelectedTab
        {
            get { return _selectedTab; }
            set
            {
                if (Equals(_selectedTab, value))
                    return;
                _selectedTab = value;
                OnPropertyChanged(nameof(SelectedTab));
            }
        }

        public void TabProject_SelectionChanged(SelectionChangedEventArgs e)
        {
            // Only handles the event raised by the tab control itself, not SelectionChanged events
            // bubbling up from selectors inside a tab.
            if (e.Source != e.OriginalSource)
                return;
            if (SelectedTab != null && e.RemovedItems.Count > 0)
            {
                var p = GetView() as FrameworkElement;
                if (p != null && p.IsInitialized == true && p.IsVisible == true)
                {
                    // The focus call on a loaded, visible view runs before the save on the tab
                    // being left.
                    p.CallMethod(ConfigEnv.SaveBtnFocused);
                }
                // RemovedItems[0] is the tab being left, so that editor saves its table on every
                // switch.
                var proSpecializedVm = e.RemovedItems[0] as ProjectSpecializedViewModel;
                proSpecializedVm?.TableTabSwitchSave();
            }
        }

        /// <summary>
        /// 确定
        /// </summary>
        public void Confirm()
        {
            ShowSubBaseForm(UpdateFiledAndWord, @"正在更新，请稍后......");
        }

        private void UpdateFiledAndWord()
        {
            // Dispatcher.Invoke runs the whole update on the UI thread and blocks the caller until
            // it finishes, since it touches view models and the Word view.
            Application.Current.Dispatcher.Invoke(new System.Action(() =>
            {
                var allModifyRes = StaticObj.MainBuss.SaveProjectTable(CurrentProjectInfo, _ProjectEditInfo, _selectProjectTableList);

                // Tables are prepared in _orderTableIds order, so one id stands for each
                // shared-page group.
                _wordeEditBuss.PrepareWordTable(CurrentProjectInfo, _orderTableIds);
                _wordeEditBuss.PrepareWordFieldText(CurrentProjectInfo, allModifyRes);

                var proVm = GetVM<ProjectInfoViewModel>(false);
                // Changed project values are copied by Id into the ProjectInfoViewModel's data;
                // ids not found there are skipped.
                foreach (var item in CurrentProjectInfo.ProjectInfoList.Where(x => x.IsValueChange))
                {
                    var proItem = proVm.ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.Id == item.Id);
                    if (proItem == null) continue;
                    proItem.Value = item.Value;
                }

                foreach (var table in _selectProjectTableList.Where(x => x.IsValueChange))
                {
                    var proItem = proVm.ProjectEditInfo.AllProjectTableList.FirstOrDefault(x => x.Id == table.Id);
                    if (proItem == null) continue;
                    proItem.IsUnion = table.IsUnion;
                    // A null source clears the target, and an empty one gets a fresh empty
                    // collection instead of sharing the source instance.
                    if (table.TabRows == null)
                        proItem.TabRows = null;
                    else if (table.TabRows.Count == 0)
                        proItem.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                    else if (proItem.GetHashCode() == table.GetHashCode())//同一个，如果是上一步的操作是同一界面同个Tab后退上一步，如果表格相同会使用缓存项，导致tab缓存失效，这边修正下缓存引用
                        proItem.TabRows = table.TabRows;
                    else
                    {
                        // A JSON round trip gives the target its own copies of the rows, so later
                        // edits in this dialog do not change it.
                        var jsonStr = JsonHelper.Serialize(table.TabRows);
                        proItem.TabRows = JsonHelper.Deserialize<ThreadSafeObservableCollection<ProjectSpecializedRowInfo>>(jsonStr);
                    }
                }
                var wordEditView = GetVM<WordEditViewModel>(false).WordEditView;
                wordEditView.UpdateAllWord(CurrentProjectInfo.ValidateList, StaticObj.WordTextFieldValueCache,
                    StaticObj.WordCheckBoxValueCache, StaticObj.WordTextFieldEmptyValueCache, StaticObj.WordTableCache, StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict);//根据系统配置的保留空白项进行抹参
                // The dialog closes with true only after the Word view update has run.
                TryCloseAsync(dialogResult: true);
            }));
        }

        /// <summary>
        /// 取消
        /// </summary>
        public void Cancel()
        {
            // Unchanged tables close at once with false. Otherwise Cancel keeps the dialog open,
            // Yes hands off to Confirm, which closes it, and No closes without saving.
            if (_selectProjectTableList.Any(a => a.IsValueChange))
            {
                var msgRes = MessageBoxService.YesNoCancel(SharedField.WordTables.Hasmodify);
                if (msgRes == MsgBoxResult.Cancel) return;//取消
                if (MsgBoxResult.Yes == msgRes)
                {
                    Confirm();
                    return;
                }
            }

            TryCloseAsync(dialogResult: false);
        }

    }
}
