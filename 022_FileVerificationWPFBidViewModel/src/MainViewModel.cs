/*
 * Drives the main window of the bidder-file editor: it holds the bindable window state (title, tab
 * and history visibility, operation flag) and exposes the menu actions that create a project from
 * a tender data package, open, save, update, close, preview and export it. Most actions work on
 * the shared CurrentProjectInfo behind ProjectFileManager.CurrentBidderFileInfo; creation and
 * update build a new BidderFileInfo, and every early exit or failure puts the previous one back.
 * After a project is in place, ShowProject rebuilds the editor and preview tabs and the title and
 * version text, and setting OpenFilePath keeps the recent-file list and the open-file registry in
 * step through HistoryFileOp. A DispatcherTimer configured by SetSystemSave saves the open project
 * periodically and writes a backup. Long steps are passed to ShowSubBaseForm with a progress
 * caption, and dialogs come from view models fetched through GetVM or GetNewVM.
 */
using System;
using System.IO;
using System.Xml;
using System.Windows;
using System.Reflection;
using System.Xml.Linq;
using System.Windows.Controls;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Threading;
using System.Windows.Threading;
using System.ComponentModel;
using FileVerification.Model;
using FileVerification.Common;
using System.Diagnostics;
using Caliburn.Micro;
using FileVerification.WPF.ViewModelBase.Common;
using FileVerification.WPF.ViewModelBase.Interface;
using FileVerification.WPF.ViewModelBase;
using FileVerification.Business;
using FileVerification.Business.DataManager;
using DataManager = FileVerification.Business.DataManager;
using FileVerification.Common.Entities;
using FileVerification.Business.Interface;
using FileVerification.WPF.Bid.ViewModel.Common;
using ClientDLL;
using ClientDLL.Model;
using Newtonsoft.Json.Linq;
using FileVerification.WPF.Bid.ViewModel.Buss;
using FileVerification.EnvironmentUtil.BaseEnv;

namespace FileVerification.WPF.Bid.ViewModel
{
    public class MainViewModel : BaseViewModel
    {
        /// <summary>
        /// Template number and standard version shown together, e.g. "&lt;number&gt; 2.0版本";
        /// ShowProject fills it, while CloseProject and the preview branch of LoadProject clear it
        /// to an empty string.
        /// </summary>
        private string _modelVersion;
        /// <summary>
        /// 模板版本
        /// </summary>  
        public string ModelVersion
        {
            get
            {
                return _modelVersion;
            }
            set
            {
                // Each setter in this class returns early on an unchanged value, so
                // PropertyChanged is raised only for real changes; string properties compare
                // ordinally, so "White" and "white" count as different values.
                if (string.Equals(_modelVersion, value, StringComparison.Ordinal))
                {
                    return;
                }

                _modelVersion = value;
                OnPropertyChanged(nameof(ModelVersion));
            }
        }

        /// <summary>
        /// The window title starts as OutZbVersion1 filled with the entry assembly's version; the
        /// OpenFilePath setter switches between this form and OutZbVersion2, which also takes the
        /// path.
        /// </summary>
        private string _mainTitle = string.Format(Buss.MainTitleFormats.OutZbVersion1, Assembly.GetEntryAssembly().GetName().Version);
        public string MainTitle
        {
            get
            {
                return _mainTitle;
            }
            set
            {
                if (string.Equals(_mainTitle, value, StringComparison.Ordinal))
                {
                    return;
                }

                _mainTitle = value;
                OnPropertyChanged(nameof(MainTitle));
            }
        }

        private Visibility _isUnEnableVisibility = Visibility.Visible;
        public Visibility IsUnEnableVisibility
        {
            get
            {
                return _isUnEnableVisibility;
            }
            set
            {
                if (_isUnEnableVisibility == value)
                {
                    return;
                }

                _isUnEnableVisibility = value;
                OnPropertyChanged(nameof(IsUnEnableVisibility));
            }
        }

        /// <summary>
        /// Edit-mode caption: ShowProject sets it to an empty string when the project cannot switch
        /// edit mode, and otherwise to 编辑模式 or 只读模式 according to IsNormalEditType.
        /// </summary>
        private string _editType;

        public string EditType
        {
            get
            {
                return _editType;
            }
            set
            {
                if (string.Equals(_editType, value, StringComparison.Ordinal))
                {
                    return;
                }

                _editType = value;
                OnPropertyChanged(nameof(EditType));
            }
        }

        //是否可操作
        private bool _isCanOperation = true;
        /// <summary>
        /// Gates Save and the member-dialog changes, and its setter also drives the menu image and
        /// button color. The side effects run only on a real change: the field starts true while
        /// MenuImageVisibility starts Collapsed, so a constructor call with true leaves the image
        /// Collapsed, whereas false gives Collapsed plus DarkGray and a later true gives Visible
        /// plus White.
        /// </summary>
        public bool IsCanOperation
        {
            get
            {
                return _isCanOperation;
            }
            set
            {
                if (_isCanOperation == value)
                {
                    return;
                }

                _isCanOperation = value;
                OnPropertyChanged(nameof(IsCanOperation));
                if (!value)
                {
                    this.MenuImageVisibility = Visibility.Collapsed;
                    // ConsoleColor names serve as color strings: DarkGray.ToString() is "DarkGray"
                    // and White.ToString() is "White", the latter matching _buttonForeground's
                    // initial value.
                    ButtonForeground = ConsoleColor.DarkGray.ToString();
                }
                else
                {
                    this.MenuImageVisibility = Visibility.Visible;
                    ButtonForeground = ConsoleColor.White.ToString();
                }
            }
        }

        private Visibility _menuImageVisibility = Visibility.Collapsed;

        public Visibility MenuImageVisibility
        {
            get
            {
                return _menuImageVisibility;
            }
            set
            {
                if (_menuImageVisibility == value)
                {
                    return;
                }

                _menuImageVisibility = value;
                OnPropertyChanged(nameof(MenuImageVisibility));
            }
        }
        private string _buttonForeground = "White";
        public string ButtonForeground
        {
            get
            {
                return _buttonForeground;
            }
            set
            {
                if (string.Equals(_buttonForeground, value, StringComparison.Ordinal))
                {
                    return;
                }

                _buttonForeground = value;
                OnPropertyChanged(nameof(ButtonForeground));
            }
        }

        /// <summary>
        /// Path of the open project file or preview, empty when nothing is open; its setter keeps
        /// the window title and both history stores in step with it.
        /// </summary>
        private string _openFilePath = string.Empty;

        public string OpenFilePath
        {
            get
            {
                return _openFilePath;
            }
            set
            {
                if (string.Equals(_openFilePath, value, StringComparison.Ordinal))
                {
                    return;
                }
                // An empty path means no open file, so the title returns to the version-only form;
                // a non-empty path is placed into OutZbVersion2 after the version.
                if (string.IsNullOrEmpty(value))
                {
                    MainTitle = string.Format(Buss.MainTitleFormats.OutZbVersion1, Assembly.GetEntryAssembly().GetName().Version);
                }
                else
                {
                    MainTitle = string.Format(Buss.MainTitleFormats.OutZbVersion2, Assembly.GetEntryAssembly().GetName().Version,value);
                       
                }
                // HistoryFileOp runs before the field is assigned because it reads _openFilePath
                // as the previous path to remove from the open-file registry; assigning first
                // would make it remove the new path instead.
                HistoryFileOp(value);

                _openFilePath = value;
                OnPropertyChanged(nameof(OpenFilePath));


            }
        }

        /// <summary>
        /// Auto-save status text written by DTimer_Tick: 自动保存... when a save starts, then 自动保存成功 or
        /// 保存失败.
        /// </summary>
        private string _systemSaveSatet;

        public string SystemSaveSatet
        {
            get
            {
                return _systemSaveSatet;
            }
            set
            {
                if (string.Equals(_systemSaveSatet, value, StringComparison.Ordinal))
                {
                    return;
                }

                _systemSaveSatet = value;
                OnPropertyChanged(nameof(SystemSaveSatet));
            }
        }

        /// <summary>
        /// Shows the tab area: ShowProject and the preview branch of LoadProject set it Visible,
        /// and CloseProject collapses it.
        /// </summary>
        private Visibility _tabVisibleMain = Visibility.Collapsed;

        public Visibility TabVisibleMain
        {
            get
            {
                return _tabVisibleMain;
            }
            set
            {
                if (_tabVisibleMain == value)
                {
                    return;
                }

                _tabVisibleMain = value;
                OnPropertyChanged(nameof(TabVisibleMain));
            }
        }

        /// <summary>
        /// Inverse of whether the recent-file list has entries: Hidden when HistoryItem has items,
        /// Visible when it is empty. The constructor, DeleteFileHistory and HistoryFileOp set it
        /// after each refresh of the list.
        /// </summary>
        private Visibility _historyItemVisibleMain = Visibility.Collapsed;

        public Visibility HistoryItemVisibleMain
        {
            get
            {
                return _historyItemVisibleMain;
            }
            set
            {
                if (_historyItemVisibleMain == value)
                {
                    return;
                }

                _historyItemVisibleMain = value;
                OnPropertyChanged(nameof(HistoryItemVisibleMain));
            }
        }

        /// <summary>
        /// Visible only for 模板2017无标段B and 模板2017有标段B, as ShowProject decides on each load.
        /// </summary>
        private Visibility _gclqdVisibility = Visibility.Collapsed;
        public Visibility GclqdVisibility
        {
            get
            {
                return _gclqdVisibility;
            }
            set
            {
                if (_gclqdVisibility == value)
                {
                    return;
                }

                _gclqdVisibility = value;
                OnPropertyChanged(nameof(GclqdVisibility));
            }
        }

        /// <summary>
        /// Two-line caption chosen in ShowProject from the template type; the \r\n inside each
        /// caption splits it across lines.
        /// </summary>
        private string _gclqdTitle;
        public string GclqdTitle
        {
            get
            {
                return _gclqdTitle;
            }
            set
            {
                if (string.Equals(_gclqdTitle, value, StringComparison.Ordinal))
                {
                    return;
                }

                _gclqdTitle = value;
                OnPropertyChanged(nameof(GclqdTitle));
            }
        }

        private int _tabSelectPageMain;

        public int TabSelectPageMain
        {
            get
            {
                return _tabSelectPageMain;
            }
            set
            {
                if (_tabSelectPageMain == value)
                {
                    return;
                }

                _tabSelectPageMain = value;
                OnPropertyChanged(nameof(TabSelectPageMain));
            }
        }

        /// <summary>
        /// Recent-file list; the constructor, DeleteFileHistory and HistoryFileOp refill this same
        /// instance through ResetList with the list that ConfigInfoManager returns.
        /// </summary>
        private ThreadSafeObservableCollection<KeyValueItem> _historyItem = new ThreadSafeObservableCollection<KeyValueItem>();
        public ThreadSafeObservableCollection<KeyValueItem> HistoryItem
        {
            get
            {
                return _historyItem;
            }
            set
            {
                if (Object.Equals(_historyItem, value))
                {
                    return;
                }

                _historyItem = value;
                OnPropertyChanged(nameof(HistoryItem));
            }
        }

        /// <summary>
        /// Auto-save timer. DispatcherTimer raises Tick on the thread whose dispatcher created it,
        /// here the one constructing this view model; SetSystemSave sets its interval and whether
        /// it runs.
        /// </summary>
        DispatcherTimer DTimer = new DispatcherTimer();
       
        public readonly IEventAggregator _eventAggregator;

        /// <summary>
        /// Readonly, so the TabItems setter cannot swap the instance; it clears this collection and
        /// copies the new items into it, keeping existing bindings on the same object.
        /// </summary>
        private readonly BindableCollection<ITabItem> _tabItems = new BindableCollection<ITabItem>();

        public BindableCollection<ITabItem> TabItems
        {
            get
            {
                return _tabItems;
            }
            set
            {
                if (Object.Equals(_tabItems, value))
                {
                    return;
                }

                if (_tabItems != null) {
                    _tabItems.Clear();
                    _tabItems.AddRange(value);
                }
               
                OnPropertyChanged(nameof(TabItems));
            }
        }

        private IScreen _selectedTab;
        public IScreen SelectedTab
        {
            get
            {
                return _selectedTab;
            }
            set
            {
                if (Object.Equals(_selectedTab, value))
                {
                    return;
                }

                _selectedTab = value;
                OnPropertyChanged(nameof(SelectedTab));
            }
        }

        /// <summary>
        /// Word-document operations used directly here: DynamicSwitchWord in ImportZbFile_2017,
        /// UpdateChapters in UpdateDY and PreLoadTxControl in ShowProject.
        /// </summary>
        public IWordOperate _wordOperate;

        public MainViewModel(IWindowManager windowManager, IMessageBoxService messageBoxService,IEventAggregator eventAggregator, IWordOperate wordOperate) : base(windowManager, messageBoxService)
        {
            _eventAggregator = eventAggregator;
            _wordOperate = wordOperate;

            // Operation starts enabled only when the shared CurrentProjectInfo already has an open
            // path; otherwise the false value also collapses the menu image and greys the buttons.
            if (string.IsNullOrEmpty(CurrentProjectInfo.OpenFilePath))
            {
                this.IsCanOperation = false;
            }
            else {
                this.IsCanOperation = true;
            }
            // The recent-file list is read once here, and HistoryItemVisibleMain follows its
            // count.
            HistoryItem.ResetList(DataManager.ConfigInfoManager.GetHistoryFileInfo());
            if (HistoryItem.Count > 0)
            {
                this.HistoryItemVisibleMain = Visibility.Hidden;
            }
            else
            {
                this.HistoryItemVisibleMain = Visibility.Visible;
            }
            // The Tick handler is attached only here, once per instance; SetSystemSave, here and
            // on later calls, only changes the interval and starts or stops the timer.
            DTimer.Tick += DTimer_Tick;
            SetSystemSave();
            // Tabs start empty; OnViewLoaded adds the editor tab, and ShowProject or LoadProject
            // rebuild the list later.
            this.TabItems.Clear();
        }

        protected override void OnViewLoaded(object view)
        {
           
            // Getting and initialising the editor view model runs on a task started with
            // Task.Factory.StartNew, and OnViewLoaded returns without waiting; the editor appears
            // in TabItems and becomes SelectedTab once Init finishes. ShowRememberPassword below
            // may run before or after that.
            Task.Factory.StartNew(() =>
            {
                var _wordEditVm = GetVM<WordEditViewModel>();
                _wordEditVm.Init();
                TabItems.Add(_wordEditVm);
                SelectedTab = TabItems.FirstOrDefault();
            });

            GetVM<PermissionViewModel>().ShowRememberPassword();
        }

        /// <summary>
        /// Selects the first tab, which ShowProject and OnViewLoaded make the Word editor; after a
        /// preview-only load the first tab is the preview.
        /// </summary>
        public void SelectedContentTab()
        {
            this.SelectedTab = TabItems.FirstOrDefault();
        }


        /// <summary>
        /// Fires at each configured interval but does nothing unless a project file is open. The
        /// save runs on a pool thread, and the backup continuation then runs on the context
        /// captured here, the UI thread.
        /// </summary>
        private void DTimer_Tick(object sender, EventArgs e)
        {
            if (CurrentProjectInfo != null && !string.IsNullOrEmpty(CurrentProjectInfo.OpenFilePath))
            {
                SystemSaveSatet = "自动保存...";

                Task.Run(() =>
                {
                    try
                    {
                        var _wordVm = GetVM<WordEditViewModel>();
                        if (_wordVm.WordEditView != null)
                        {
                            // SaveCurrentWord touches the editor view, so it is marshalled to the
                            // UI thread with Dispatcher.Invoke; Invoke blocks the task until that
                            // save finishes, so the archive save below includes the saved page.
                            System.Windows.Application.Current.Dispatcher.Invoke(() => {
                                _wordVm.WordEditView.SaveCurrentWord();
                            });
                        }

                        // A false return sets the status to 保存失败 and writes a log line; an
                        // exception is logged by the catch below.
                        if (!DataManager.ProjectFileManager.Instance.SaveBidderFileInfo(CurrentProjectInfo))
                        {
                            SystemSaveSatet = "保存失败";
                            LogHelper.WriteLog("定时保存失败");
                            return;
                        }

                        SystemSaveSatet = "自动保存成功";
                    }
                    catch (Exception ex)
                    {
                        LogHelper.WriteLog("定时保存失败" + ex);
                        return;
                    }
                }).ContinueWith((a) => {
                    // ContinueWith without options runs after the task ends in any state, so the
                    // backup into the auto-save folder built from ConfigEnv.BidderBackUpDir and
                    // ProjectCode is attempted after a failed save too;
                    // TaskScheduler.FromCurrentSynchronizationContext puts it on the UI thread.
                    ProjectFileManager.Instance.BuckupFile(DataManager.ConfigInfoManager.GetAutoSavePath(ConfigEnv.BidderBackUpDir, CurrentProjectInfo.ProjectCode));
                }, TaskScheduler.FromCurrentSynchronizationContext());
            }
        }
       
        /// <summary>
        /// With the editor view loaded, checking is shown inside the editor; otherwise a
        /// verification view model runs CheckAndVerifyFileData(true) under a progress form and is
        /// then shown as a dialog. GenerateBidderFile calls this when the user chooses to force
        /// generation.
        /// </summary>
        public void CheckFile()
        {
            var _wordVm = GetVM<WordEditViewModel>();
            if (_wordVm.WordEditView != null)
            {
                SelectedContentTab();
                _wordVm.WordEditView.ShowCheckInfo();
            }
            else
            {
                CheckAndVerifyFileViewModel _checkVm = null;
                // _checkVm is assigned inside the delegate and read after ShowSubBaseForm returns,
                // so ShowDialog depends on the delegate having completed by then; the captured
                // results in Save, QuickPreview and SaveProjectWithProgress rely on the same.
                ShowSubBaseForm(delegate()
                {
                    _checkVm = GetVM<CheckAndVerifyFileViewModel>();
                    _checkVm.Init();                    
                    _checkVm.CheckAndVerifyFileData(true);
                }, "正在校验...."
                );
                WindowManager.ShowDialog(_checkVm);
            }
        }

        /// <summary>
        /// Returns true only when a user is logged in, the server call succeeds and the returned
        /// data grants AuthorityCode_Tb; each false path shows its own warning first.
        /// </summary>
        public bool CheckPermission()
        {
            //验证权限
            if (string.IsNullOrEmpty(LoginUserName))
            {
                // Not logged in: the warning is followed by the permission dialog, and this call
                // still returns false, so the caller's action stops and has to be started again
                // after logging in.
                MessageBoxService.Warning("请先登录！");
                Permission();
                return false;
            }
            else
            {
                try
                {
                    // A failed result shows the server's message, or 验证权限错误！ when that message is
                    // empty.
                    HttpResult _hr = AuthorityHlp.VerifyAuthority(Constants.AuthorityCode_Tb);
                    if (!_hr.success)
                    {
                        MessageBoxService.Warning(string.IsNullOrEmpty(_hr.message)?"验证权限错误！": _hr.message);
                        return false;
                    }

                    // The data must be a Dictionary<string, object>; any other type makes the cast
                    // throw into the catch below. The grant holds when the key exists and its
                    // value, through ToSafeString and lower-casing, reads "true": True and TRUE
                    // pass, while "1" or "yes" fail.
                    Dictionary<string, object> _result = (Dictionary<string, object>)_hr.data;
                    if (!_result.ContainsKey(Constants.AuthorityCode_Tb) || _result[Constants.AuthorityCode_Tb].ToSafeString().ToLower() != "true")
                    {
                        MessageBoxService.Warning("您没有权限执行此功能！");
                        return false;
                    }
                }
                catch (Exception _ex)
                {
                    MessageBoxService.Warning("验证权限错误");
                    LogHelper.WriteLog("验证权限错误：" + _ex);

                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// 生成投标文件
        /// </summary>
        public void GenerateBidderFile()
        {
            //验证权限
            if (CurrentProjectInfo.TemplateFileType != TemplateFileType.模板2017无标段B && !CheckPermission())
            {
                return;
            }

            // Template 模板2017无标段B skips the permission check above; every other type needs
            // CheckPermission to pass. The current Word page is saved first so generation works on
            // the latest text.
            var _wordVm = GetVM<WordEditViewModel>();
            if (_wordVm.WordEditView != null)
            {
                _wordVm.WordEditView.SaveCurrentWord();
            }

            var _vm = GetVM<GenerateBidderFileViewModel>();
            // When the generator view model allows neither normal nor forced generation, the user
            // is asked; Cancel ends here, otherwise CheckFile runs and generation proceeds only if
            // IsCanGenrateFile is true afterwards.
            if (!_vm.IsCanGenrateFile && !_vm.IsCanForceGenrate)
            {
                if (MsgBoxResult.Cancel == MessageBoxService.Warning("校验不通过,点击强制生成将生成不通过的文件,是否强制生成？"))
                {
                    return;                  
                }
                CheckFile();
                if (!_vm.IsCanGenrateFile)
                {
                    return;
                }
            }

            // For every type but 模板三xml the bidder-info dialog must be confirmed with true before
            // the generator dialog opens; 模板三xml goes straight to the generator.
            if (_vm.CurrentProjectInfo.TemplateFileType != TemplateFileType.模板三xml)
            {
                var _vvm = GetVM<BidderInfoCheckViewModel>();
                _vvm.Init();
                if (WindowManager.ShowDialog(_vvm) == true)
                {
                    _vm.Init();                    
                    WindowManager.ShowDialog(_vm);
                }
            }
            else
            {
                _vm.Init();
                WindowManager.ShowDialog(_vm);
            }
        }

        public void SetSystemSave()
        {
            // Stopping first makes a new interval take effect and leaves the timer stopped when
            // auto-save is turned off. GetAutoSaveTime is taken as minutes: a value of 10 gives
            // TimeSpan(0, 10, 0), a save every ten minutes.
            DTimer.Stop();
            var _vm = GetVM<SetParameterViewModel>();
            DTimer.Interval = new TimeSpan(0, _vm.GetAutoSaveTime(), 0);
            if (_vm.GetIsCanAutoSaveTime())
            {
                DTimer.Start();            
            }
        }

        public void OpenHistoryFile(string path)
        {
            // Any answer but Cancel opens the file, including No, which AskSaveFile also returns
            // when saving failed.
            if (MsgBoxResult.Cancel != AskSaveFile())
            {
                LoadProject(path);
            }
        }

        /// <summary>
        /// 主界面删除目录
        /// </summary>
        /// <param name="filePath"></param>
        public void DeleteFileHistory(string filePath)
        {
            // ConfigInfoManager returns the list left after deleting the entry, and the visible
            // list is replaced with it.
            List<KeyValueItem> hisItem = DataManager.ConfigInfoManager.DeleteFileHistory(filePath);
            HistoryItem.ResetList(hisItem);

            if (HistoryItem.Count > 0)
            {
                this.HistoryItemVisibleMain = Visibility.Hidden;
            }
            else
            {
                this.HistoryItemVisibleMain = Visibility.Visible;
            }

            // The path is also dropped from the BiddingDocumentHistory registry that LoadProject
            // checks to refuse files already open, so a removed entry no longer blocks opening
            // that file.
            if (!string.IsNullOrEmpty(filePath))
            {
                DataManager.DataHistoryManager.RemoveData(DataHistoryType.BiddingDocumentHistory.ToString(), filePath);
            }
        }

        /// <summary>
        /// Returns Cancel only when the user cancels, Yes only after a successful save, and No in
        /// every other case: no open project, nothing changed, the user declined, or the save
        /// returned false. OpenFile, OpenHistoryFile, CreateFile and UpdateDY continue on anything
        /// but Cancel; CloseProject also treats No as discard.
        /// </summary>
        public MsgBoxResult AskSaveFile()
        {
            if (CurrentProjectInfo != null && !string.IsNullOrEmpty(CurrentProjectInfo.OpenFilePath))
            {
                var _vm = GetVM<WordEditViewModel>();

                bool _isEditInfoChange = false;
                if (_vm.WordEditView != null)
                {
                    _isEditInfoChange = _vm.WordEditView.IsEditInfoNeedSave();
                }

                // Three signals count as unsaved: edit info flagged by the editor view, changed
                // values on CurrentProjectInfo, and changed Word content; the first and the last
                // are checked only when the editor view exists.
                if (_isEditInfoChange || CurrentProjectInfo.IsValueChange() || (_vm.WordEditView != null && _vm.WordEditView.IsContentChanged()))
                {
                    MsgBoxResult msg = MessageBoxService.YesNoCancel("当前文件已编辑过,是否保存？");
                    if (msg == MsgBoxResult.Yes)
                    {
                        if (_vm.WordEditView != null)
                        {
                            // Edit info is written only when it was flagged, while the Word page
                            // is written whenever the view exists, both before the project archive
                            // is saved.
                            if (_isEditInfoChange)
                            {
                                _vm.WordEditView.SaveEditInfo();
                            }
                            _vm.WordEditView.SaveCurrentWord();
                        }

                        if (ProjectFileManager.Instance.SaveBidderFileInfo(CurrentProjectInfo))
                        {
                            return MsgBoxResult.Yes;
                        }
                        else
                        {
                            return MsgBoxResult.No;
                        }
                    }
                    else if (msg == MsgBoxResult.Cancel)
                    {
                        return msg;
                    }
                }
            }

            return MsgBoxResult.No;
        }

        /// <summary>
        /// Returns whether AutoSaveOp saved the project. Failures are also shown through the error
        /// box in AutoSaveOp.
        /// </summary>
        private bool SaveProjectWithProgress()
        {
            // The flag is cleared before every run so a success from an earlier call cannot be
            // returned; AutoSaveOp sets it to true only after SaveBidderFileInfo returns true.
            _isAutoSaveOpSuccess = false;
            ShowSubBaseForm(AutoSaveOp, "保存...."
            );
            return _isAutoSaveOpSuccess;
        }

        public void CreateFile()
        {
            // Creates a project from a tender data package chosen by the user after offering to
            // save the open one; an empty path from the dialog means it was cancelled.
            if (MsgBoxResult.Cancel == AskSaveFile())
            {
                return;
            }

            //选择zbdata文件
            string dataFilePath = MessageBoxService.ShowOpenFileDialog("选择招标文件数据(*.rar,*.zip,*.zbTx,*.zbdata,*.jlTx,*.jldata,*.fjZFgys,*.fjZgysdata,*.fjKcdata,*.fjSjWc)|*.rar;*.zip;*.zbTx;*.zbdata;*.jlTx;*.jldata;*.fjZFgys;*.fjZgysdata;*.fjKcdata;*.fjSjWc");
            if (!string.IsNullOrEmpty(dataFilePath))
            {
                CreateFile_op(dataFilePath);
            }
        }

        private void CreateFile_op(string dataFilePath)
        {
            // Builds a new project from a tender package: copy and unpack it, find the tender XML,
            // derive the template type and version, copy the matching bidder template, then ask
            // for members and a save path before creating the file. Every early exit and the catch
            // put this previous BidderFileInfo back, so the open project survives a failed or
            // cancelled creation.
            BidderFileInfo _prePF = ProjectFileManager.CurrentBidderFileInfo;
            // Replacing the current project here means every CurrentProjectInfo read below refers
            // to the new, empty project, including the BaseDir the package is unpacked into.
            ProjectFileManager.CurrentBidderFileInfo = new BidderFileInfo(false);

            // The package is copied and unpacked into the project's tender-data folder, where
            // ProjectFileUtils.GetZbPdfFile reads it and the saved archive carries it. Copying
            // with overwrite true lets the same package be imported again.
            string _baseDir = CurrentProjectInfo.BaseDir + ProjectFileUtils.ZbDataDirName + "\\";
            // CreateDirectory does nothing when the folder already exists.
            Directory.CreateDirectory(_baseDir);

            try
            {
                string _newFilePath = _baseDir + Path.GetFileName(dataFilePath);
                File.Copy(dataFilePath, _newFilePath, true);
                // The package is unpacked from its copy; a false result from UnZipFiles stops
                // creation with an error and the earlier project restored.
                if (!ZipHelper.UnZipFiles(_baseDir + Path.GetFileName(dataFilePath), _baseDir))
                {
                    MessageBoxService.Error("打开数据文件发生错误！");
                    ProjectFileManager.CurrentBidderFileInfo = _prePF;
                    return;
                }
                // The whole path is upper-cased and matched with EndsWith, so the extension
                // constants are compared against upper-case text and a file name in any case still
                // matches.
                string _fileExt = dataFilePath.ToUpper();
                // The TbDataFileExt package is handled entirely by ImportZbFile_2017; its
                // CustomError throws reach the catch below, which restores the earlier project.
                if (_fileExt.EndsWith(Constants.TbDataFileExt))
                {
                    ImportZbFile_2017(_baseDir);                    
                }
                else
                {
                    // Each area's GetZbXmlFile locates the tender XML in the unpacked folder. The
                    // chain is tested in order and the first matching extension wins; a package
                    // matching none falls back to the nested FjZipTempName archive and its
                    // 分段信息.xml.
                    XmlDocument _tenderXml = new XmlDocument();
                    if (_fileExt.EndsWith(Constants.RalvaDexTxFileExt))
                    {
                        _tenderXml.Load(FileVerification.WPF.Bid.ViewModel.Areas.RalvaDex.VmBuss.MainVmBuss_RalvaDex.GetZbXmlFile(_baseDir));
                    }
                    else if (_fileExt.EndsWith(Constants.FjJlTxFileExt))
                    {
                        _tenderXml.Load(FileVerification.WPF.Bid.ViewModel.Areas.FjJl.VmBuss.MainVmBuss_FjJl.GetZbXmlFile(_baseDir));
                    }
                    else if (_fileExt.EndsWith(Constants.WelvovioTxFileExt))
                    {
                        _tenderXml.Load(FileVerification.WPF.Bid.ViewModel.Areas.Welvovio.VmBuss.MainVmBuss_Welvovio.GetZbXmlFile(_baseDir));
                    }
                    else if (_fileExt.EndsWith(Constants.JaltaLinFileExt))
                    {
                        _tenderXml.Load(FileVerification.WPF.Bid.ViewModel.Areas.JaltaLin.VmBuss.MainVmBuss_JaltaLin.GetZbXmlFile(_baseDir));
                    }
                    else if (_fileExt.EndsWith(Constants.FjKcFileExt))
                    {
                        _tenderXml.Load(FileVerification.WPF.Bid.ViewModel.Areas.Kc.VmBuss.MainVmBuss_Kc.GetZbXmlFile(_baseDir));
                    }
                    else if (_fileExt.EndsWith(Constants.FjSjXzFileExt))
                    {
                        _tenderXml.Load(FileVerification.WPF.Bid.ViewModel.Areas.IxreRa.VmBuss.MainVmBuss_IxreRa.GetZbXmlFile(_baseDir));
                    }
                    else if (_fileExt.EndsWith(Constants.FjKcSjFileExt))
                    {
                        _tenderXml.Load(FileVerification.WPF.Bid.ViewModel.Areas.KcSj.VmBuss.MainVmBuss_KcSj.GetZbXmlFile(_baseDir));
                    }
                    else if (_fileExt.EndsWith(Constants.Pelterix_ZBTxFileExt))
                    {
                        _tenderXml.Load(FileVerification.WPF.Bid.ViewModel.Areas.Pelterix.VmBuss.MainVmBuss_Pelterix.GetZbXmlFile(_baseDir));
                    }
                    else if (_fileExt.EndsWith(Constants.FjPelterixZgysFileExt))
                    {
                        _tenderXml.Load(FileVerification.WPF.Bid.ViewModel.Areas.PelterixZgys.VmBuss.MainVmBuss_PelterixZgys.GetZbXmlFile(_baseDir));
                    }
                    else if (File.Exists(_baseDir + Constants.FjZipTempName))
                    {
                        if (!ZipHelper.UnZipFiles(_baseDir + Constants.FjZipTempName, _baseDir))
                        {
                            MessageBoxService.Error("打开数据文件发生错误！");
                            ProjectFileManager.CurrentBidderFileInfo = _prePF;
                            return;
                        }
                        _tenderXml.Load(_baseDir + "分段信息.xml");
                    }
                    // If no branch loaded a document, DocumentElement is null and these reads
                    // throw, which ends in the generic program-exception message with the earlier
                    // project restored.
                    string _stdTemplateVeriSion = _tenderXml.DocumentElement.GetAttribute("标准版本号");
                    string _exampleTemplateVeriSion = _tenderXml.DocumentElement.GetAttribute("示范版本号");
                    string _scheme = _tenderXml.DocumentElement.GetAttribute("方案");
                    string _customCode = _tenderXml.DocumentElement.GetAttribute("厂家");

                    // When no standard version is given, the template type is derived from 类型 and
                    // 来源, and for 不合并 also from the part of 厂家 after its "-". A combination
                    // not listed here leaves the value empty, which ends in the "模板类型错误" warning.
                    if (string.IsNullOrEmpty(_stdTemplateVeriSion))
                    {
                        string _sourceInfo = _tenderXml.DocumentElement.GetAttribute("来源");
                        string _type = _tenderXml.DocumentElement.GetAttribute("类型");
                        string _mergeTypeStr = _tenderXml.DocumentElement.GetAttribute("合并类型");
                        if (_type == "不合并")
                        {
                            // The part of 厂家 after the first '-', with closing brackets trimmed,
                            // is the case key: "案例二（不合并-无标段A）" gives "无标段A", which maps to
                            // 模板2017无标段A when 来源 contains 招标投标方案. Without a '-', IndexOf returns
                            // -1 and the whole string is used.
                            var _key = _customCode.Substring(_customCode.IndexOf('-') + 1).TrimEnd('）', ')');
                            // Only the 不合并 branch tests 来源 with Contains; the other types below
                            // need an exact 来源 value, and 设计 tests the whole 厂家 string first.
                            if (_sourceInfo.Contains("招标投标方案"))
                            {
                                switch (_key)
                                {
                                    case "无标段A":
                                        _stdTemplateVeriSion = TemplateFileType.模板2017无标段A.ToString();
                                        break;
                                    case "无标段B":
                                        _stdTemplateVeriSion = TemplateFileType.模板2017无标段B.ToString();
                                        break;
                                    case "有标段A":
                                        _stdTemplateVeriSion = TemplateFileType.模板2017有标段A.ToString();
                                        break;
                                    case "有标段C":
                                        _stdTemplateVeriSion = TemplateFileType.模板2017有标段C.ToString();
                                        break;
                                    case "单文件":
                                        _stdTemplateVeriSion = TemplateFileType.模板2017单文件.ToString();
                                        break;
                                    case "有标段B":
                                        _stdTemplateVeriSion = TemplateFileType.模板2017有标段B.ToString();
                                        break;
                                }
                            }
                            else if (_sourceInfo.Contains("进场备案"))
                            {
                                switch (_key)
                                {
                                    case "无标段A":
                                        _stdTemplateVeriSion = TemplateFileType.模板2017进场备案无标段A.ToString();
                                        break;
                                    case "有标段A":
                                        _stdTemplateVeriSion = TemplateFileType.模板2017进场备案有标段A.ToString();
                                        break;
                                    case "有标段C":
                                        _stdTemplateVeriSion = TemplateFileType.模板2017进场备案有标段C.ToString();
                                        break;
                                    case "单文件":
                                        _stdTemplateVeriSion = TemplateFileType.模板2017进场备案单文件.ToString();
                                        break;
                                }
                            }
                        }
                        else if (_type == "施工劳务")
                        {
                            if (_sourceInfo == "不合并-无标段")
                            {
                                _stdTemplateVeriSion = TemplateFileType.模板2017施工劳务.ToString();
                            }
                        }
                        else if (_type == "物资设备")
                        {
                            if (_sourceInfo == "招标投标方案" || _sourceInfo == "不合并-无标段")
                            {
                                _stdTemplateVeriSion = TemplateFileType.模板2017物资设备.ToString();
                            }
                        }
                        else if (_type == "勘察")
                        {
                            if (_sourceInfo == "招标投标方案" || _sourceInfo == "不合并-无标段")
                            {
                                _stdTemplateVeriSion = TemplateFileType.模板2017勘察.ToString();
                            }
                        }
                        else if (_type == "设计")
                        {
                            // The exact 厂家 value wins over 来源 here, so that package maps to 模板2023
                            // whatever 来源 says.
                            if (_customCode == "案例二（不合并-无标段A）")
                            {
                                _stdTemplateVeriSion = TemplateFileType.模板2023.ToString();
                            }
                            else if (_sourceInfo == "招标投标方案" || _sourceInfo == "案例五（不合并-无标段B）")
                            {
                                _stdTemplateVeriSion = TemplateFileType.模板2017设计A.ToString();
                            }
                        }
                        else if (_type == "设计施工联合体")
                        {
                            if (_sourceInfo == "招标投标方案" || _sourceInfo == "不合并-无标段")
                            {
                                _stdTemplateVeriSion = TemplateFileType.模板2017设计施工联合体.ToString();
                            }
                        }
                        else if (_type == "施工采购联合体")
                        {
                            if (_sourceInfo == "招标投标方案" || _sourceInfo == "不合并-无标段")
                            {
                                _stdTemplateVeriSion = TemplateFileType.模板2017施工采购联合体模式1.ToString();
                            }
                            else if (_sourceInfo == "进场备案" || _sourceInfo == "联合体模式3")
                            {
                                _stdTemplateVeriSion = TemplateFileType.模板2017施工采购联合体模式3.ToString();
                            }
                        }
                    }
                    // An empty result means neither 标准版本号 nor the derivation above gave a type.
                    if (string.IsNullOrEmpty(_stdTemplateVeriSion))
                    {
                        MessageBoxService.Warning("模板类型错误");
                        ProjectFileManager.CurrentBidderFileInfo = _prePF;
                        return;
                    }
                    // Enum.Parse accepts a TemplateFileType member name or a numeric value, so a
                    // 标准版本号 given directly in the XML must be one of those; any other text throws
                    // ArgumentException and is reported as a program exception.
                    CurrentProjectInfo.TemplateFileType = (TemplateFileType)Enum.Parse(typeof(TemplateFileType), _stdTemplateVeriSion);

                    ProjectFileUtils.GetZbPdfFile(CurrentProjectInfo);

                    CurrentProjectInfo.ZbDocument = _tenderXml;

                    // The version comes from the lower-cased 方案 attribute. When 帮助 occurs, the
                    // text from four characters after the first 版本 up to the last 帮助 is converted;
                    // otherwise the words 版本, 们, 模板 and xml are removed and the rest converted, so
                    // "模板XML2.0" becomes "模板xml2.0" and then "2.0".
                    string _stdVerionStr = _scheme.ToLower();
                    decimal _stdVersion = 0;
                    int _startIndex = _stdVerionStr.IndexOf("版本") + 4;
                    int _endIndex = _stdVerionStr.LastIndexOf("帮助");
                    if (_startIndex > -1 && _endIndex > -1)
                    {
                        _stdVersion = _stdVerionStr.Substring(_startIndex, _endIndex - _startIndex).ToDecimal();
                    }
                    else
                    {
                        _stdVersion = _stdVerionStr.Replace("版本", "").Replace("们", "").Replace("模板", "").Replace("xml", "").ToDecimal();
                    }

                    // The business object for the derived type is created before the template copy
                    // that runs on it; decimal.ToString keeps the parsed scale, so 2.0 is passed
                    // as "2.0".
                    StaticObj.MainBuss = VmBussFactory.CreateBidderMainBuss(CurrentProjectInfo.TemplateFileType, WindowManager, MessageBoxService);
                    StaticObj.MainBuss.CopyBidderTemplateFile(CurrentProjectInfo, _stdVersion.ToString());

                    // Except for 模板三xml, the package version must equal 标准版本号 in the project
                    // config after the copy; a mismatch throws CustomError, whose message the
                    // catch shows before restoring.
                    if (CurrentProjectInfo.TemplateFileType != TemplateFileType.模板三xml)
                    {
                        string _configVersion = XmlHelper.GetXmlAttributeValue(CurrentProjectInfo.XElementConfig, "标准版本号");
                        if (_stdVersion != _configVersion.ToDecimal())
                        {
                            throw new CustomError("当前模板" + CurrentProjectInfo.TemplateFileType + _stdVersion.ToString() + "，暂不支持打开此版本的文件");
                        }
                    }

                    // Consortium acceptance comes from the root attribute, then from three fixed
                    // XML paths tried in order. If all are empty, 模板2017施工采购联合体模式1 defaults to 是,
                    // and 模板2023 gets 是 whenever the root attribute was empty, even when one of
                    // the paths gave another answer.
                    string _isAcceptConsortiumStr = _tenderXml.DocumentElement.GetAttribute("是否接受联合体投标");
                    if (string.IsNullOrEmpty(_isAcceptConsortiumStr))
                    {
                        var _joinWoryTeamNode = _tenderXml.SelectSingleNode("投标文件格式/XXXX项目/第二篇   资格审查/第三章  资格审查资料表/投标人名称/是否欢迎联合体投标");
                        if (_joinWoryTeamNode != null)
                        {
                            _isAcceptConsortiumStr = _joinWoryTeamNode.InnerText;
                        }
                        else
                        {
                            _joinWoryTeamNode = _tenderXml.SelectSingleNode("投标文件格式/XXXX项目/第一篇   招标公告/第一章  招标公告（适用于未进行过资格预审的）/1.2 投标人资质条件、能力和信誉/1.2.2 是否接受联合体投标=");
                            if (_joinWoryTeamNode != null)
                            {
                                _isAcceptConsortiumStr = _joinWoryTeamNode.InnerText;
                            }
                            else
                            {
                                _joinWoryTeamNode = _tenderXml.SelectSingleNode("投标文件格式/XXXX项目/第一篇   招标公告/第二章  投标邀请书（适用于邀请招标）/是否接受联合体投标");
                                if (_joinWoryTeamNode != null)
                                {
                                    _isAcceptConsortiumStr = _joinWoryTeamNode.InnerText;
                                }
                            }
                        }
                        if (string.IsNullOrEmpty(_isAcceptConsortiumStr) && CurrentProjectInfo.TemplateFileType == TemplateFileType.模板2017施工采购联合体模式1)
                        {
                            _isAcceptConsortiumStr = "是";
                        }
                        //2023最新情况
                        if (CurrentProjectInfo.TemplateFileType == TemplateFileType.模板2023)
                        {
                            _isAcceptConsortiumStr = "是";
                        }
                    }
                    // Only the exact text 是 counts as accepting; empty or any other text gives
                    // false.
                    CurrentProjectInfo.IsAcceptConsortium = _isAcceptConsortiumStr == "是";

                    var _vm = GetVM<MembersBidViewModel>();
                    _vm.Init();
                    // Cancelling the member dialog or the later create dialog restores the
                    // previous project.
                    if (WindowManager.ShowDialog(_vm) == true)
                    {
                        // A fresh instance from GetNewVM is loaded with the version string before
                        // its dialog is shown.
                        var _createFileVm = GetNewVM<CreateFileViewModel>();
                        _createFileVm.LoadbiddersInfoData(_stdVersion.ToString());
                        if (WindowManager.ShowDialog(_createFileVm) == true)
                        {
                            ShowSubBaseForm(delegate()
                            {
                                CurrentProjectInfo.IsEditTypeVisible = _createFileVm.IsEditTypeVisible == Visibility.Visible;
                                // When the user changed the edit mode and the choice was offered,
                                // the template is copied again in the new mode and the member data
                                // saved with SaveData(true).
                                if (CurrentProjectInfo.IsNormalEditType != _createFileVm.IsNormalEditType && _createFileVm.IsEditTypeVisible == Visibility.Visible)
                                {
                                    CurrentProjectInfo.IsNormalEditType = _createFileVm.IsNormalEditType;
                                    StaticObj.MainBuss.CopyBidderTemplateFile(CurrentProjectInfo, _stdVersion.ToString());
                                    _vm.SaveData(true);
                                }
                               // Inside the progress step the file is created at the chosen path,
                               // the business object recreated, tender data imported,
                               // ShowProject(true) builds the window as for a new file, and then
                               // project info and the whole archive are saved.
                               ProjectFileManager.Instance.CreateBidderFile(_createFileVm.FileSavePath);
                               StaticObj.MainBuss = VmBussFactory.CreateBidderMainBuss(CurrentProjectInfo.TemplateFileType, WindowManager, MessageBoxService);
                               StaticObj.MainBuss.ImportTenderData(_tenderXml, CurrentProjectInfo);
                               ShowProject(true);
                               GetVM<ProjectInfoViewModel>().SaveProjectInfo(false);
                                ProjectFileManager.Instance.SaveBidderFileInfo(CurrentProjectInfo);
                            }, "正在创建文件...."
                            );
                        }
                        else
                        {
                            //取消引用指向
                            ProjectFileManager.CurrentBidderFileInfo = _prePF;
                        }
                    }
                    else
                    {
                        //取消引用指向
                        ProjectFileManager.CurrentBidderFileInfo = _prePF;
                    }
                }
            }
            catch (Exception _ex)
            {
                // CustomError messages are shown as they are; any other exception is shown with a
                // prefix and its stack trace logged. In both cases the earlier project is put
                // back.
                if (_ex is CustomError)
                {
                    MessageBoxService.Error(_ex.Message);
                }
                else
                {
                    MessageBoxService.Error("发生程序异常：" + _ex.Message);
                    LogHelper.WriteLog("发生程序异常：" + _ex.StackTrace);
                }
                //取消引用指向
                ProjectFileManager.CurrentBidderFileInfo = _prePF;
            }
        }

        private void ImportZbFile_2017(string _baseDir)
        {
            // Handles the TbDataFileExt package: it needs data.zip inside, takes the tender XML
            // from the 投标文件格式*.xml类型 folder, copies the data into the new project and asks for a
            // save path ending in TbDataFileExt. Exceptions propagate to CreateFile_op, which
            // restores the earlier project.
            CurrentProjectInfo.TemplateFileType = TemplateFileType.模板三xml;

            string zipDataPath = _baseDir + "data.zip";
            if (!File.Exists(zipDataPath))
            {
                // Without data.zip the package cannot be read; CreateFile_op's catch shows this
                // CustomError text.
                throw new CustomError("文件数据错误，未找到data.zip");
            }
            ZipHelper.UnZipFiles(zipDataPath, _baseDir + "data\\", true);
            // The first folder named like 投标文件格式*.xml类型 is taken, then the first 投标文件格式*.xml file
            // inside it. UpdateDY derives TemplateFileName from the same kind of folder and
            // refuses an update whose name differs from the open project's.
            string _zbFormatFilePath = Directory.GetDirectories(_baseDir, "投标文件格式*.xml类型").FirstOrDefault();
            string _zbFile = Directory.EnumerateFiles(_zbFormatFilePath, "投标文件格式*.xml").FirstOrDefault();
            CurrentProjectInfo.TemplateFileName = Helper.ReplaceLast(Path.GetFileName(_zbFormatFilePath), "类型", "");
               

            //获取招标文件
            XmlDocument _tenderXml = new XmlDocument();
            _tenderXml.Load(_zbFile);
            // The unpacked data is copied into the project folder before GetConfigXml reads the
            // project's config, and consortium bids are set off for this type.
            FileHelper.CopyDirectory(_baseDir + "data\\", CurrentProjectInfo.BaseDir,false);

            CurrentProjectInfo.XElementConfig = DataManager.ConfigInfoManager.GetConfigXml(CurrentProjectInfo);
            CurrentProjectInfo.ZbDocument = _tenderXml;
            CurrentProjectInfo.IsAcceptConsortium = false;

            string fileName = "";
            MessageBoxService.ShowSaveFileDialog(Constants.TbOpenFilter, ref fileName, "");
            if (Path.GetExtension(fileName).ToUpper() != Constants.TbDataFileExt)
            {
                throw new CustomError("只支持生成zbTx后缀的文件");
            }
            if (!string.IsNullOrEmpty(fileName))
            {
                ShowSubBaseForm(delegate()
                {
                    ProjectFileManager.Instance.CreateBidderFile(fileName);
                    StaticObj.MainBuss = VmBussFactory.CreateBidderMainBuss(CurrentProjectInfo.TemplateFileType, WindowManager, MessageBoxService);
                    StaticObj.MainBuss.ImportTenderData(_tenderXml, CurrentProjectInfo);
                    
                    //投标模板替换
                    foreach (string _key in CurrentProjectInfo.WordTemplateConfigList.GroupBy(x => x.DocumentUrl).Select(x => x.Key).ToList())
                    {
                        // For each distinct DocumentUrl a bookmark-to-file map is built and passed
                        // with the caches to DynamicSwitchWord. A linked item maps to the
                        // highest-numbered non-empty template URL from its link level up,
                        // TemplateUrl3 over TemplateUrl2 over TemplateUrl, keyed by the matching
                        // TemplateBookmark or by BookMark when that is null. Dictionary.Add throws
                        // ArgumentException if two items give the same key.
                        Dictionary<string, string> _dic = new Dictionary<string, string>();
                        List<decimal> _updateItems = new List<decimal>();
                        foreach (var _item in CurrentProjectInfo.WordTemplateConfigList.Where(x => !string.IsNullOrEmpty(x.TemplateLinkId) || !string.IsNullOrEmpty(x.TemplateLinkId2) || !string.IsNullOrEmpty(x.TemplateLinkId3)))
                        {
                            if (!string.IsNullOrEmpty(_item.TemplateLinkId))
                            {
                                var _url = _item.TemplateUrl;
                                if (!string.IsNullOrEmpty(_item.TemplateUrl3))
                                {
                                    _url = _item.TemplateUrl3;
                                }
                                else if (!string.IsNullOrEmpty(_item.TemplateUrl2))
                                {
                                    _url = _item.TemplateUrl2;
                                }
                                _dic.Add(_item.TemplateBookmark ?? _item.BookMark, CurrentProjectInfo.BaseDir + _url);
                                _updateItems.Add(_item.Idx);
                            }
                            else if (!string.IsNullOrEmpty(_item.TemplateLinkId2))
                            {
                                var _url = _item.TemplateUrl2;
                                if (!string.IsNullOrEmpty(_item.TemplateUrl3))
                                {
                                    _url = _item.TemplateUrl3;
                                }
                                _dic.Add(_item.TemplateBookmark2 ?? _item.BookMark, CurrentProjectInfo.BaseDir + _url);
                                _updateItems.Add(_item.Idx);
                            }
                            else if (!string.IsNullOrEmpty(_item.TemplateLinkId3))
                            {
                                _dic.Add(_item.TemplateBookmark3 ?? _item.BookMark, CurrentProjectInfo.BaseDir + _item.TemplateUrl3);
                                _updateItems.Add(_item.Idx);
                            }
                        }

                        // Items carrying ContainEditTables are added when one of the ancestors
                        // collected by GetAllParentWordTemplateConfigInfo was mapped above. The
                        // comma list is split and each non-empty name not yet a key points at the
                        // item's own document: "表1,,表2" adds 表1 and 表2.
                        foreach (var _item in  CurrentProjectInfo.WordTemplateConfigList.Where(x=>!string.IsNullOrEmpty(x.ContainEditTables)).ToList())
                        {
                            List<decimal> _parents = new List<decimal>();
                            CurrentProjectInfo.GetAllParentWordTemplateConfigInfo(_parents, _item.Idx, true);
                            if (_parents.Any(x => _updateItems.Contains(x)))
                            {
                                foreach (var _key1 in _item.ContainEditTables.Split(','))
                                {
                                    if (!string.IsNullOrEmpty(_key1) && !_dic.ContainsKey(_key1))
                                    {
                                        _dic.Add(_key1, CurrentProjectInfo.BaseDir + _item.DocumentUrl);
                                    }
                                }
                            }
                        }

                        //覆盖模板
                        _wordOperate.DynamicSwitchWord(CurrentProjectInfo.BaseDir + _key,
                            CurrentProjectInfo.ValidateList,
                            _dic,
                            StaticObj.WordTextFieldValueCache,
                            StaticObj.WordCheckBoxValueCache,
                            StaticObj.WordTextFieldEmptyValueCache,
                            StaticObj.WordTableCache,
                            StaticObj.DiabledWordFields,
                            StaticObj.SyncCanEditWordFieldDict,
                            false,
                            false);
                    }


                    // After every document is switched, the window is built as for a new file and
                    // the archive saved.
                    ShowProject(true);
                    ProjectFileManager.Instance.SaveBidderFileInfo(CurrentProjectInfo);

                }, "正在创建文件...."
                    );
            }
        }

        public void Save()
        {
            // Runs only while operation is enabled. Editor info and the current Word page are
            // saved, then the archive; an exception from the archive save becomes the error text,
            // while a false return shows 保存失败： with no detail.
            if (IsCanOperation)
            {
                bool _isSuccess = false;
                string _error = "";
                ShowSubBaseForm(delegate()
                {
                    var _vm = GetVM<WordEditViewModel>();
                    if (_vm.WordEditView != null)
                    {
                        _vm.WordEditView.SaveEditInfo();
                        _vm.WordEditView.SaveCurrentWord();
                    }
                    try
                    {
                        _isSuccess = ProjectFileManager.Instance.SaveBidderFileInfo(CurrentProjectInfo);
                    }
                    catch (Exception _ex)
                    {
                        _error = _ex.Message;
                    }
                }, "正在保存...."
                );

                if (_isSuccess)
                {
                    MessageBoxService.Info("保存成功");
                }
                else
                {
                    MessageBoxService.Error("保存失败：" + _error);
                }
            }
        }

        public void SaveAs()
        {
            // Save As checks the extension case-insensitively, saves the current project to the
            // chosen path and reopens it through LoadProject, so the window afterwards shows the
            // project read back from the new file.
            string fileName = "";
            MessageBoxService.ShowSaveFileDialog(Constants.TbOpenFilter, ref fileName, "");
            if (!string.IsNullOrEmpty(fileName))
            {
                if (!fileName.EndsWith(Constants.TbDataFileExt, StringComparison.OrdinalIgnoreCase))
                {
                    MessageBoxService.Warning("只支持生成zbTx后缀的文件");
                    return;
                }
                var _vm = GetVM<WordEditViewModel>();
                if (_vm.WordEditView != null)
                {
                    _vm.WordEditView.SaveEditInfo();
                    _vm.WordEditView.SaveCurrentWord();
                }

                ProjectFileManager.Instance.SaveBidderFileInfo(CurrentProjectInfo, fileName);
                LoadProject(fileName);
            }
        }

        public void UpdateDY()
        {
            // Updates the open project from a newer tender package. A new BidderFileInfo is built
            // and checked against the open project first, and only after all checks does it
            // replace the current project, so early returns leave the open one untouched and
            // failures after the swap are rolled back in the catch.
            if (MsgBoxResult.Cancel == AskSaveFile())
            {
                return;
            }
            string _extFilter;
            // The file filter offered depends on the open project's template type; types not
            // listed get a broad default filter.
            switch (CurrentProjectInfo.TemplateFileType)
            {
                case TemplateFileType.模板2017无标段A:
                case TemplateFileType.模板2017无标段B:
                case TemplateFileType.模板2017单文件:
                case TemplateFileType.模板2017有标段A:
                case TemplateFileType.模板2017有标段C:
                case TemplateFileType.模板2017有标段B:
                    _extFilter = "选择招标文件数据(*.rar,*.zip,*.zbTx,*.zbDy)|*.rar;*.zip;*.zbTx;*.zbDy";
                    break;
                case TemplateFileType.模板2017进场备案无标段A:
                case TemplateFileType.模板2017进场备案有标段A:
                case TemplateFileType.模板2017进场备案有标段C:
                case TemplateFileType.模板2017进场备案单文件:
                    _extFilter = "选择招标文件数据(*.rar,*.zip,*.kcTxTx,*.kcTxDy)|*.rar;*.zip;*.kcTxTx;*.kcTxDy";
                    break;
                case TemplateFileType.模板2017施工劳务:
                    _extFilter = "选择设计阶段数据(*.rar,*.zip,*.sjXzTx,*.sjXzDy)|*.rar;*.zip;*.sjXzTx;*.sjXzDy";
                    break;
                case TemplateFileType.模板2017物资设备:
                    _extFilter = "选择招标文件数据(*.rar,*.zip,*.ralvaDexTx,*.ralvaDexDy)|*.rar;*.zip;*.ralvaDexTx;*.ralvaDexDy";
                    break;
                case TemplateFileType.模板2017勘察:
                    _extFilter = "选择招标文件数据(*.rar,*.zip,*.fjJlTx,*.fjJlDy)|*.rar;*.zip;*.fjJlTx;*.fjJlDy";
                    break;
                case TemplateFileType.模板2017设计A:
                    _extFilter = "选择招标文件数据(*.rar,*.zip,*.ralvaDexTx,*.zbTx,*.fjZb大洋,*.zb大洋,*.wzsbTx,*.wzsbDy)|*.rar;*.zip;*.ralvaDexTx;*.zbTx;*.fjZb大洋;*.zb大洋;*.wzsbTx;*.wzsbDy";
                    break;
                case TemplateFileType.模板2023:
                    _extFilter = "选择招标文件数据(*.rar,*.zip,*.ralvaDexTx,*.zbTx,*.fjZb大洋,*.zb大洋,*.wzsbTx,*.wzsbDy)|*.rar;*.zip;*.ralvaDexTx;*.zbTx;*.fjZb大洋;*.zb大洋;*.wzsbTx;*.wzsbDy";
                    break;
                case TemplateFileType.模板2017设计施工联合体:
                    _extFilter = "选择招标文件数据(*.rar,*.zip,*.kcsjTx,*.kcsjDy)|*.rar;*.zip;*.kcsjTx;*.kcsjDy";
                    break;    
                case TemplateFileType.模板2017施工采购联合体模式1:
                    _extFilter = "选择招标文件数据(*.rar,*.zip,*.pelterixTx,*.pelterixDy)|*.rar;*.zip;*.pelterixTx;*.pelterixDy";
                    break;
                case TemplateFileType.模板2017施工采购联合体模式3:
                    _extFilter = "选择招标文件数据(*.rar,*.zip,*.pelterixZgysTx,*.pelterixZgysDy)|*.rar;*.zip;*.pelterixZgysTx;*.pelterixZgysDy";
                    break;
                default:
                    _extFilter = "选择招标文件数据(*.rar,*.zip,*.zbTx,*.zbDy,*.ralvaDexTx,*.zbTx,*.fjZb大洋,*.zb大洋)|*.rar;*.zip;*.zbTx;*.zbDy;*.ralvaDexTx;*.zbTx;*.fjZb大洋;*.zb大洋";
                    break;

            }
            string dataFilePath = MessageBoxService.ShowOpenFileDialog(_extFilter);
            if (!string.IsNullOrEmpty(dataFilePath))
            {
                // _importStr is the open file's path: the new project is created at it and finally
                // saved to it, replacing the old file after the backup below.
                string _importStr = CurrentProjectInfo.OpenFilePath;

                // The open project is saved before anything changes, so the backup copy made
                // further down holds the latest edits.
                ProjectFileManager.Instance.SaveBidderFileInfo(CurrentProjectInfo);
                BidderFileInfo _prePF = ProjectFileManager.CurrentBidderFileInfo;
                BidderFileInfo _newPrjFile;

                _newPrjFile = new BidderFileInfo(false);
                // Until the swap further down, CurrentProjectInfo still means the open project,
                // while everything for the update goes into _newPrjFile and its own folder.
                string _baseDir = _newPrjFile.BaseDir + ProjectFileUtils.ZbDataDirName + "\\";
                Directory.CreateDirectory(_baseDir);

                try
                {
                    string _newFilePath = _baseDir + Path.GetFileName(dataFilePath);
                    File.Copy(dataFilePath, _newFilePath, true);
                    if (!ZipHelper.UnZipFiles(_baseDir + Path.GetFileName(dataFilePath), _baseDir))
                    {
                        MessageBoxService.Error("打开数据文件发生错误！");
                        return;
                    }
                    string _fileExt = dataFilePath.ToUpper();
                    string _oldFilePath = _importStr;

                    XmlDocument _tenderXml = new XmlDocument();
                    if (_fileExt.EndsWith(Constants.TbDataFileExt))
                    {
                        // This branch checks only that the template name matches the open project;
                        // the project-code, template-type and version checks of the other branch
                        // do not run here.
                        _newPrjFile.TemplateFileType = TemplateFileType.模板三xml;
                        
                        string zipDataPath = _baseDir + "data.zip";
                        if (!File.Exists(zipDataPath))
                        {
                            MessageBoxService.Error("文件数据错误，未找到data.zip");
                            return;
                        }
                        ZipHelper.UnZipFiles(zipDataPath, _baseDir + "data\\", true);
                        string _zbFormatFilePath = Directory.GetDirectories(_baseDir, "投标文件格式*.xml类型").FirstOrDefault();
                        string _zbFile = Directory.EnumerateFiles(_zbFormatFilePath, "投标文件格式*.xml").FirstOrDefault();
                        _newPrjFile.TemplateFileName = Helper.ReplaceLast(Path.GetFileName(_zbFormatFilePath), "类型", "");

                        if (CurrentProjectInfo.TemplateFileName != _newPrjFile.TemplateFileName)
                        {
                            MessageBoxService.Error("大洋包模板与当前配置的模板不匹配模板无法更新，请检查是否用了标准模板");
                            return;
                        }

                        //获取招标文件
                        _tenderXml.Load(_zbFile);

                        FileHelper.CopyDirectory(_baseDir + "data\\", _newPrjFile.BaseDir,false);

                        _newPrjFile.XElementConfig = DataManager.ConfigInfoManager.GetConfigXml(_newPrjFile);
                       
                        _newPrjFile.ZbDocument = _tenderXml;
                        

                        _newPrjFile.IsAcceptConsortium = false;                       
                    }
                    else {
                        // The extension chain mirrors CreateFile_op's but tests FjKcTxFileExt
                        // where that method tests FjKcFileExt; an unmatched package again falls
                        // back to FjZipTempName.
                        if (_fileExt.EndsWith(Constants.RalvaDexTxFileExt))
                        {
                            _tenderXml.Load(FileVerification.WPF.Bid.ViewModel.Areas.RalvaDex.VmBuss.MainVmBuss_RalvaDex.GetZbXmlFile(_baseDir));
                        }
                        else if (_fileExt.EndsWith(Constants.FjJlTxFileExt))
                        {
                            _tenderXml.Load(FileVerification.WPF.Bid.ViewModel.Areas.FjJl.VmBuss.MainVmBuss_FjJl.GetZbXmlFile(_baseDir));
                        }
                        else if (_fileExt.EndsWith(Constants.JaltaLinFileExt))
                        {
                            _tenderXml.Load(FileVerification.WPF.Bid.ViewModel.Areas.JaltaLin.VmBuss.MainVmBuss_JaltaLin.GetZbXmlFile(_baseDir));
                        }
                        else if (_fileExt.EndsWith(Constants.FjKcTxFileExt))
                        {
                            _tenderXml.Load(FileVerification.WPF.Bid.ViewModel.Areas.Kc.VmBuss.MainVmBuss_Kc.GetZbXmlFile(_baseDir));
                        }
                        else if (_fileExt.EndsWith(Constants.FjKcSjFileExt))
                        {
                            _tenderXml.Load(FileVerification.WPF.Bid.ViewModel.Areas.KcSj.VmBuss.MainVmBuss_KcSj.GetZbXmlFile(_baseDir));
                        }
                        else if (_fileExt.EndsWith(Constants.FjSjXzFileExt))
                        {
                            _tenderXml.Load(FileVerification.WPF.Bid.ViewModel.Areas.IxreRa.VmBuss.MainVmBuss_IxreRa.GetZbXmlFile(_baseDir));
                        }
                        else if (_fileExt.EndsWith(Constants.WelvovioTxFileExt))
                        {
                            _tenderXml.Load(FileVerification.WPF.Bid.ViewModel.Areas.Welvovio.VmBuss.MainVmBuss_Welvovio.GetZbXmlFile(_baseDir));
                        }
                        else if (_fileExt.EndsWith(Constants.Pelterix_ZBTxFileExt))
                        {
                            _tenderXml.Load(FileVerification.WPF.Bid.ViewModel.Areas.Pelterix.VmBuss.MainVmBuss_Pelterix.GetZbXmlFile(_baseDir));
                        }
                        else if (_fileExt.EndsWith(Constants.FjPelterixZgysFileExt))
                        {
                            _tenderXml.Load(FileVerification.WPF.Bid.ViewModel.Areas.PelterixZgys.VmBuss.MainVmBuss_PelterixZgys.GetZbXmlFile(_baseDir));
                        }
                        else if (File.Exists(_baseDir + Constants.FjZipTempName))
                        {
                            if (!ZipHelper.UnZipFiles(_baseDir + Constants.FjZipTempName, _baseDir))
                            {
                                MessageBoxService.Error("打开数据文件发生错误！");
                                return;
                            }
                            _tenderXml.Load(_baseDir + "分段信息.xml");
                        }
                        string _stdTemplateVeriSion = _tenderXml.DocumentElement.GetAttribute("标准版本号");
                        string _exampleTemplateVeriSion = _tenderXml.DocumentElement.GetAttribute("示范版本号");
                        string _scheme = _tenderXml.DocumentElement.GetAttribute("方案");
                        string _customCode = _tenderXml.DocumentElement.GetAttribute("厂家");

                        // The package must belong to the same project: BaseEnv.GetProjectCode of
                        // its XML must equal the open project's ProjectCode.
                        if (BaseEnv.GetProjectCode(_tenderXml) != CurrentProjectInfo.ProjectCode)
                        {
                            MessageBoxService.Warning("与当前打开的不为同一个项目，不可更新！");
                            return;
                        }

                        // The template type is derived from 类型, 来源 and 厂家 in the same way as in
                        // CreateFile_op.
                        if (string.IsNullOrEmpty(_stdTemplateVeriSion))
                        {
                            string _sourceInfo = _tenderXml.DocumentElement.GetAttribute("来源");
                            string _type = _tenderXml.DocumentElement.GetAttribute("类型");
                            string _mergeTypeStr = _tenderXml.DocumentElement.GetAttribute("合并类型");
                            
                            if (_type == "不合并" )
                            {
                                var _key = _customCode.Substring(_customCode.IndexOf('-') + 1).TrimEnd('）', ')');
                                if (_sourceInfo.Contains("招标投标方案"))
                                {
                                    switch (_key)
                                    {
                                        case "无标段A":
                                            _stdTemplateVeriSion = TemplateFileType.模板2017无标段A.ToString();
                                            break;
                                        case "无标段B":
                                            _stdTemplateVeriSion = TemplateFileType.模板2017无标段B.ToString();
                                            break;
                                        case "有标段A":
                                            _stdTemplateVeriSion = TemplateFileType.模板2017有标段A.ToString();
                                            break;
                                        case "有标段C":
                                            _stdTemplateVeriSion = TemplateFileType.模板2017有标段C.ToString();
                                            break;
                                        case "单文件":
                                            _stdTemplateVeriSion = TemplateFileType.模板2017单文件.ToString();
                                            break;
                                        case "有标段B":
                                            _stdTemplateVeriSion = TemplateFileType.模板2017有标段B.ToString();
                                            break;
                                    }
                                }
                                else if (_sourceInfo.Contains("进场备案"))
                                {
                                    switch (_key)
                                    {
                                        case "无标段A":
                                            _stdTemplateVeriSion = TemplateFileType.模板2017进场备案无标段A.ToString();
                                            break;
                                        case "有标段A":
                                            _stdTemplateVeriSion = TemplateFileType.模板2017进场备案有标段A.ToString();
                                            break;
                                        case "有标段C":
                                            _stdTemplateVeriSion = TemplateFileType.模板2017进场备案有标段C.ToString();
                                            break;
                                        case "单文件":
                                            _stdTemplateVeriSion = TemplateFileType.模板2017进场备案单文件.ToString();
                                            break;
                                    }
                                }
                            }
                            else if (_type == "施工劳务")
                            {
                                if (_sourceInfo == "不合并-无标段")
                                {
                                    _stdTemplateVeriSion = TemplateFileType.模板2017施工劳务.ToString();
                                }
                            }
                            else if (_type == "物资设备")
                            {
                                if (_sourceInfo == "招标投标方案" || _sourceInfo == "不合并-无标段")
                                {
                                    _stdTemplateVeriSion = TemplateFileType.模板2017物资设备.ToString();
                                }
                            }
                            else if (_type == "设计")
                            {
                                if (_customCode == "案例二（不合并-无标段A）")
                                {
                                    _stdTemplateVeriSion = TemplateFileType.模板2023.ToString();
                                }
                                else if (_sourceInfo == "招标投标方案" || _sourceInfo == "案例五（不合并-无标段B）")
                                {
                                    _stdTemplateVeriSion = TemplateFileType.模板2017设计A.ToString();
                                }
                            }
                            else if (_type == "勘察")
                            {
                                if (_sourceInfo == "招标投标方案" || _sourceInfo == "不合并-无标段")
                                {
                                    _stdTemplateVeriSion = TemplateFileType.模板2017勘察.ToString();
                                }
                            }
                            else if (_type == "设计施工联合体")
                            {
                                if (_sourceInfo == "招标投标方案" || _sourceInfo == "不合并-无标段")
                                {
                                    _stdTemplateVeriSion = TemplateFileType.模板2017设计施工联合体.ToString();
                                }
                            }
                            else if (_type == "施工采购联合体")
                            {
                                if (_sourceInfo == "招标投标方案" || _sourceInfo == "不合并-无标段")
                                {
                                    _stdTemplateVeriSion = TemplateFileType.模板2017施工采购联合体模式1.ToString();
                                }
                                else if (_sourceInfo == "进场备案" || _sourceInfo == "联合体模式3")
                                {
                                    _stdTemplateVeriSion = TemplateFileType.模板2017施工采购联合体模式3.ToString();
                                }
                            }
                        }
                        if (string.IsNullOrEmpty(_stdTemplateVeriSion))
                        {
                            MessageBoxService.Warning("模板类型错误");
                            return;
                        }
                        _newPrjFile.TemplateFileType = (TemplateFileType)Enum.Parse(typeof(TemplateFileType), _stdTemplateVeriSion);

                        _newPrjFile.ZbDocument = _tenderXml;

                        // The derived type must equal the open project's type, so this branch
                        // never changes the template type.
                        if (_newPrjFile.TemplateFileType != CurrentProjectInfo.TemplateFileType)
                        {
                            MessageBoxService.Warning("与当前打开的不为同一个模板，不可更新！");
                            return;
                        }

                        ProjectFileUtils.GetZbPdfFile(_newPrjFile);

                        string _stdVerionStr = _scheme.ToLower();
                        decimal _stdVersion = 0;
                        int _startIndex = _stdVerionStr.IndexOf("版本") + 4;
                        int _endIndex = _stdVerionStr.LastIndexOf("帮助");
                        if (_startIndex > -1 && _endIndex > -1)
                        {
                            _stdVersion = _stdVerionStr.Substring(_startIndex, _endIndex - _startIndex).ToDecimal();
                        }
                        else
                        {
                            _stdVersion = _stdVerionStr.Replace("版本", "").Replace("们", "").Replace("模板", "").Replace("xml", "").ToDecimal();
                        }

                        // The business object for the package replaces StaticObj.MainBuss before
                        // the template is copied into the new project folder.
                        StaticObj.MainBuss = VmBussFactory.CreateBidderMainBuss(_newPrjFile.TemplateFileType, WindowManager, MessageBoxService);
                        StaticObj.MainBuss.CopyBidderTemplateFile(_newPrjFile, _stdVersion.ToString());

                        var _configItem = XmlHelper.GetXmlAttributeValue(_newPrjFile.XElementConfig, "标准版本号");
                        // For types other than 模板三xml, a true result from
                        // FormatHelper.SortIdxCompare for the package version against the new
                        // config's 标准版本号 refuses the update with CustomError. It is thrown before
                        // the swap, so the catch only shows the message.
                        if (CurrentProjectInfo.TemplateFileType != TemplateFileType.模板三xml && FormatHelper.SortIdxCompare(_stdVersion.ToString(), _configItem, false))
                        {
                            throw new CustomError("当前模板"+ CurrentProjectInfo.TemplateFileType + _stdVersion.ToString() + "，暂不支持更新此版本的文件");
                        }

                        // BeforeUpdateDY gets the still-open project and the version before any
                        // data moves to the new project.
                        StaticObj.MainBuss.BeforeUpdateDY(CurrentProjectInfo, _stdVersion.ToString());
                    }


                    // Consortium acceptance is resolved as in CreateFile_op but without the 模板2023
                    // override; the result is applied to the new project inside the progress step.
                    string _lstAttribute = _tenderXml.DocumentElement.GetAttribute("是否接受联合体投标");
                    if (string.IsNullOrEmpty(_lstAttribute))
                    {
                        var _joinWoryTeamNode = _tenderXml.SelectSingleNode("投标文件格式/XXXX项目/第二篇   资格审查/第三章  资格审查资料表/投标人名称/是否欢迎联合体投标");
                        if (_joinWoryTeamNode != null)
                        {
                            _lstAttribute = _joinWoryTeamNode.InnerText;
                        }
                        else
                        {
                            _joinWoryTeamNode = _tenderXml.SelectSingleNode("投标文件格式/XXXX项目/第一篇   招标公告/第一章  招标公告（适用于未进行过资格预审的）/1.2 投标人资质条件、能力和信誉/1.2.2 是否接受联合体投标=");
                            if (_joinWoryTeamNode != null)
                            {
                                _lstAttribute = _joinWoryTeamNode.InnerText;
                            }
                            else
                            {
                                _joinWoryTeamNode = _tenderXml.SelectSingleNode("投标文件格式/XXXX项目/第一篇   招标公告/第二章  投标邀请书（适用于邀请招标）/是否接受联合体投标");
                                if (_joinWoryTeamNode != null)
                                {
                                    _lstAttribute = _joinWoryTeamNode.InnerText;
                                }
                            }
                        }
                        if (string.IsNullOrEmpty(_lstAttribute) && CurrentProjectInfo.TemplateFileType == TemplateFileType.模板2017施工采购联合体模式1)
                        {
                            _lstAttribute = "是";
                        }
                    }
                 
                    //备份原文件
                    File.Copy(CurrentProjectInfo.OpenFilePath, Path.GetDirectoryName(CurrentProjectInfo.OpenFilePath) + "\\" + Path.GetFileNameWithoutExtension(CurrentProjectInfo.OpenFilePath) + "_更新文件备份" + DateTime.Now.ToString("yyyyMMdd_HH.mm.ss") + Path.GetExtension(CurrentProjectInfo.OpenFilePath), true);
                   
                    // The backup just written sits next to the open file as
                    // <name>_更新文件备份<yyyyMMdd_HH.mm.ss><ext>, overwriting a copy with the same
                    // timestamp. _oldBaseDir keeps the open project's folder, which
                    // MainBuss.UpdateDY reads and which is recorded as DyOldDir.
                    string _oldBaseDir = CurrentProjectInfo.BaseDir;

                    // Maps each linked clause of the old project to its document: the key joins
                    // bookmark, template URL and UpdateVersion with '|', e.g. "B1|t.docx|3", and
                    // the value is the old document's full path. The indexer overwrites a repeated
                    // key, so the last item wins instead of throwing.
                    Dictionary<string, string> beforeUpdateBookamrks = new Dictionary<string, string>();

                    foreach (string _key in CurrentProjectInfo.WordTemplateConfigList.GroupBy(x => x.DocumentUrl).Select(x => x.Key).ToList())
                    {
                        foreach (var _item in CurrentProjectInfo.WordTemplateConfigList.Where(x => !string.IsNullOrEmpty(x.TemplateLinkId) || !string.IsNullOrEmpty(x.TemplateLinkId2)))
                        {
                            if (!string.IsNullOrEmpty(_item.TemplateLinkId))
                            {
                                var key = (_item.TemplateBookmark ?? _item.BookMark) + "|" + _item.TemplateUrl + "|" + _item.UpdateVersion;
                                var value = CurrentProjectInfo.BaseDir + _item.DocumentUrl;

                                beforeUpdateBookamrks[key] = value;
                            }
                            else if (!string.IsNullOrEmpty(_item.TemplateLinkId2))
                            {
                                var key = (_item.TemplateBookmark2 ?? _item.BookMark) + "|" + _item.TemplateUrl2 + "|" + _item.UpdateVersion;
                                var value = CurrentProjectInfo.BaseDir + _item.DocumentUrl;

                                beforeUpdateBookamrks[key] = value;
                            }
                        }
                    }

                    // From here CurrentProjectInfo is the new project, created at the old file's
                    // path; any failure from now on is rolled back in the catch.
                    ProjectFileManager.CurrentBidderFileInfo = _newPrjFile;
                    ProjectFileManager.Instance.CreateBidderFile(_oldFilePath);
                    StaticObj.MainBuss = VmBussFactory.CreateBidderMainBuss(_newPrjFile.TemplateFileType, WindowManager, MessageBoxService);

                    ShowSubBaseForm(delegate()
                    {
                        _newPrjFile.IsAcceptConsortium = _lstAttribute == "是";
                        // UpdateDY moves data over from the old folder inside the progress step;
                        // the remaining work touches views and runs through Dispatcher.Invoke on
                        // the UI thread.
                        StaticObj.MainBuss.UpdateDY(_newPrjFile, _oldBaseDir);

                        System.Windows.Application.Current.Dispatcher.Invoke(() =>
                        {
                            // LoadData and ReloadWordTemplateList run on the new project before
                            // the tender import and ShowProject(true), which rebuilds the tabs as
                            // for a new file.
                            StaticObj.MainBuss.LoadData(CurrentProjectInfo, false);
                            ProjectFileManager.Instance.ReloadWordTemplateList(CurrentProjectInfo);
                            _newPrjFile.IsAcceptConsortium = _lstAttribute == "是";
                            StaticObj.MainBuss.ImportTenderData(_tenderXml, _newPrjFile);
                            ShowProject(true);
                            GetVM<ProjectInfoViewModel>().SaveProjectInfo(false);

                            //标记原来的文件目录
                            _newPrjFile.DyOldDir = _oldBaseDir;

                            //定义需要更新的书签信息
                            var updateBookmarkInfos = new List<WordUpdateInfo>();
                            // A clause counts as carried over when the new project yields the same
                            // key and the old path ends with the same DocumentUrl. Matches are
                            // grouped by old and new document path: two unchanged clauses in
                            // d.docx give one WordUpdateInfo from the old d.docx to the new one
                            // with both bookmarks. Only first- and second-level template links are
                            // compared.
                            foreach (string _item12 in _newPrjFile.WordTemplateConfigList.GroupBy(x => x.DocumentUrl).Select(x => x.Key).ToList())
                            {
                                foreach (var _item in _newPrjFile.WordTemplateConfigList.Where(x => !string.IsNullOrEmpty(x.TemplateLinkId) || !string.IsNullOrEmpty(x.TemplateLinkId2)))
                                {
                                    if (!string.IsNullOrEmpty(_item.TemplateLinkId))
                                    {
                                        var key = (_item.TemplateBookmark ?? _item.BookMark) + "|" + _item.TemplateUrl + "|" + _item.UpdateVersion;
                                        var value = _newPrjFile.BaseDir + _item.DocumentUrl;

                                        if (beforeUpdateBookamrks.ContainsKey(key) && beforeUpdateBookamrks[key].EndsWith(_item.DocumentUrl))
                                        {
                                            var updateBookmarkInfo = updateBookmarkInfos.FirstOrDefault(x => x.SourcePath == beforeUpdateBookamrks[key] && x.TargetPath == value);

                                            if (updateBookmarkInfo == null)
                                            {
                                                updateBookmarkInfo = new WordUpdateInfo { SourcePath = beforeUpdateBookamrks[key], TargetPath = value, UpdateBookmarks = new List<string>() };
                                                updateBookmarkInfos.Add(updateBookmarkInfo);
                                            }

                                            updateBookmarkInfo.UpdateBookmarks.Add(_item.TemplateBookmark ?? _item.BookMark);
                                        }
                                    }
                                    else if (!string.IsNullOrEmpty(_item.TemplateLinkId2))
                                    {
                                        var key = (_item.TemplateBookmark2 ?? _item.BookMark) + "|" + _item.TemplateUrl2 + "|" + _item.UpdateVersion;
                                        var value = _newPrjFile.BaseDir + _item.DocumentUrl;

                                        if (beforeUpdateBookamrks.ContainsKey(key) && beforeUpdateBookamrks[key].EndsWith(_item.DocumentUrl))
                                        {
                                            var updateBookmarkInfo = updateBookmarkInfos.FirstOrDefault(x => x.SourcePath == beforeUpdateBookamrks[key] && x.TargetPath == value);

                                            if (updateBookmarkInfo == null)
                                            {
                                                updateBookmarkInfo = new WordUpdateInfo { SourcePath = beforeUpdateBookamrks[key], TargetPath = value, UpdateBookmarks = new List<string>() };
                                                updateBookmarkInfos.Add(updateBookmarkInfo);
                                            }

                                            updateBookmarkInfo.UpdateBookmarks.Add(_item.TemplateBookmark2 ?? _item.BookMark);
                                        }
                                    }
                                }
                            }

                            //如果存在修改过的条款，则将条款内的修改更新到新文本中
                            if (updateBookmarkInfos.Count > 0)
                            {
                                // UpdateChapters receives a snapshot of the validation list and
                                // the grouped clauses, and then every Word page is refreshed with
                                // UpdateAllWord(true).
                                var validates = _newPrjFile.ValidateList.ToList();
                                _wordOperate.UpdateChapters(validates, updateBookmarkInfos);
                               
                                GetVM<WordEditViewModel>().UpdateAllWord(true);
                            }

                            // AfterUpdateDY runs last in the UI step, whether or not any clause
                            // was carried over.
                            StaticObj.MainBuss.AfterUpdateDY(_newPrjFile);
                        });
                    }, "正在创建文件...."
                    );
                    // The updated project is saved to the original path, whose earlier content was
                    // kept as the backup, and success is reported.
                    ProjectFileManager.Instance.SaveBidderFileInfo(_newPrjFile, _importStr);
                    MessageBoxService.Info("更新大洋投标文件成功!");
                }
                catch (Exception _ex)
                {
                    // Rollback applies only when the swap happened: the previous project and a
                    // business object for its type return, and since CreateBidderFile was already
                    // given its path, the previous project is saved again; a failure of that save
                    // is only logged.
                    if (ProjectFileManager.CurrentBidderFileInfo != _prePF)
                    {
                        //取消引用指向
                        ProjectFileManager.CurrentBidderFileInfo = _prePF;
                        StaticObj.MainBuss = VmBussFactory.CreateBidderMainBuss(_prePF.TemplateFileType, WindowManager, MessageBoxService);
                        try
                        {
                            ProjectFileManager.Instance.SaveBidderFileInfo(_prePF);
                        }
                        catch (Exception _saveEx)
                        {
                            LogHelper.WriteLog("恢复原文件失败：" + _saveEx);
                        }
                    }
                    if (_ex is CustomError)
                    {
                        MessageBoxService.Error(_ex.Message);
                    }
                    else
                    {
                        MessageBoxService.Error("发生程序异常：" + _ex.Message);
                        LogHelper.WriteLog("发生程序异常：" + _ex.StackTrace);
                    }
                }
            }
        }

        public void ShowProject(bool isNewFile)
        {
            // Rebuilds the main window for CurrentProjectInfo; isNewFile is true after creation,
            // update or member changes and false when opening an existing file. ConfigEnv is
            // switched to the template type first, because the timer backup, OpenBack and
            // ExitSystem read its BidderBackUpDir.
            ConfigEnv = BaseEnv.GetEnv(CurrentProjectInfo.TemplateFileType);

            bool _isHasUpdateOnce = false;
            // OpenBidderProject sets UpdateType; for any value but NoUpdate, UpdateFile applies
            // the template update and reports whether it did.
            if (CurrentProjectInfo.UpdateType != UpdateType.NoUpdate)
            {
                _isHasUpdateOnce = StaticObj.MainBuss.UpdateFile(CurrentProjectInfo);
            }

            StaticObj.MainBuss.LoadData(CurrentProjectInfo, isNewFile);

            DataManager.ProjectFileManager.Instance.ReloadWordTemplateList(CurrentProjectInfo);
            // Tabs are cleared and refilled in a fixed order, editor first and preview second,
            // which SelectedContentTab relies on.
            this.TabItems.Clear();

            var _wordVm = GetVM<WordEditViewModel>();
            // With the editor view already loaded its panels are hidden; otherwise the text
            // control is preloaded before Init.
            if (_wordVm.WordEditView != null)
            {
                _wordVm.WordEditView.HideEditOrCheckInfo(true);
            }
            else
            {
                _wordOperate.PreLoadTxControl();
            }

            // The first flag is true for a new or updated project; the second is true exactly when
            // an existing file opens without an update.
            _wordVm.Init(isNewFile || _isHasUpdateOnce, !isNewFile && !_isHasUpdateOnce);

            var _confirmVm = GetVM<ProjectInfoViewModel>();
            if (_isHasUpdateOnce || isNewFile)
            {
                _confirmVm.Init(_confirmVm.IsInWordPage);
            }

            if (_isHasUpdateOnce)
            {
                // After an update, commands tied to project info are replayed for every entry
                // whose Value differs from DefaultValue. The entry's CommandName is split on '|'
                // and each part except Export is called with the entry's Id and Value:
                // "A|Export|B" calls A and then B.
                string[] _commandNames = new string[] { "Export" };

                foreach (var _item in CurrentProjectInfo.ProjectInfoList.Where(x => x.DefaultValue != x.Value))
                {
                    var _commandName = CurrentProjectInfo.ValidateList.Where(x => x.Id == _item.Id && !string.IsNullOrEmpty(x.CommandName)).Select(x => x.CommandName).FirstOrDefault();

                    if (!string.IsNullOrEmpty(_commandName))
                    {
                        foreach (var _cmdVal in _commandName.Split('|'))
                        {
                           
                                if (!_commandNames.Contains(_cmdVal))
                                {
                                    _wordVm.PrjInfoTextVm.CallMethod(_cmdVal, new object[] { _item.Id, _item.Value });
                                }
                            
                        }
                    }
                }

                _confirmVm.SaveProjectInfo(false);
                
                StaticObj.MainBuss.AfterUpdate(CurrentProjectInfo);

                // The bundled versions become the project's current ones, so the version info no
                // longer reports the update just applied.
                CurrentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion = CurrentProjectInfo.UpdateVersionInfo.ConfigUpdateVersion;
                CurrentProjectInfo.UpdateVersionInfo.CurrentRichUpdateVersion = CurrentProjectInfo.UpdateVersionInfo.ConfigRichUpdateVersion;
            }
           
            this.TabItems.Add(_wordVm);

            // A fresh preview view model is created on each load and added after the editor.
            var _pdfVm = GetNewVM<OutputFilePreviewViewModel_Zb>(true);
            _pdfVm.Init("");
            this.TabItems.Add(_pdfVm);

            SelectedTab = TabItems.FirstOrDefault();
            IsCanOperation = true;

            // The model number comes from 备标投标器模板号, falling back to 备标模板号; the version gets 版本
            // appended unless already present, so "2.0" shows as "2.0版本" and ModelVersion reads
            // "<number> 2.0版本".
            string _modelNo = XmlHelper.GetXmlAttributeValue(CurrentProjectInfo.XElementConfig, "备标投标器模板号");
            if(string.IsNullOrEmpty(_modelNo))
            {
                _modelNo = XmlHelper.GetXmlAttributeValue(CurrentProjectInfo.XElementConfig, "备标模板号");
            }
            string _stdVersion = XmlHelper.GetXmlAttributeValue(CurrentProjectInfo.XElementConfig, "标准版本号");
            if (string.IsNullOrEmpty(_stdVersion))
            {
                _stdVersion= XmlHelper.GetXmlAttributeValue(CurrentProjectInfo.XElementConfig, "标准版本号");
            }
            if (!string.IsNullOrEmpty(_stdVersion) && !_stdVersion.Contains("版本"))
            {
                _stdVersion = _stdVersion + "版本";
            }

            var _vm = GetVM<GenerateBidderFileViewModel>();
            // Generation is reset on every load, so GenerateBidderFile asks for a check again
            // before generating.
            _vm.IsCanGenrateFile = false;

            ModelVersion = _modelNo + " " + _stdVersion;
            EditType = (!CurrentProjectInfo.IsEditTypeVisible ? "" : (CurrentProjectInfo.IsNormalEditType ? "编辑模式" : "只读模式"));

            // Setting the path updates the title, the recent-file list and the open registry; an
            // unchanged path makes the setter return early.
            OpenFilePath = CurrentProjectInfo.OpenFilePath;
            GclqdVisibility = CurrentProjectInfo.TemplateFileType == TemplateFileType.模板2017无标段B||CurrentProjectInfo.TemplateFileType==TemplateFileType.模板2017有标段B  ? Visibility.Visible : Visibility.Collapsed;
            // 模板2017单文件 gets the tender-letter summary caption, 模板2017无标段B the summary with 暂估价,
            // and every other type the summary with 限价.
            GclqdTitle = CurrentProjectInfo.TemplateFileType == TemplateFileType.模板2017单文件 ? "投标函汇总表\r\n(写最高限价及报价)" : (CurrentProjectInfo.TemplateFileType == TemplateFileType.模板2017无标段B ? "投标报价汇总表\r\n(写最高暂估价及报价)" : "投标报价汇总表\r\n(写最高限价及报价)");
            TabVisibleMain = Visibility.Visible;
        }

        public void CloseProject()
        {
            // Closes after AskSaveFile: Cancel keeps everything, No replaces the project with a
            // fresh BidderFileInfo, and Yes keeps the saved project object. Clearing OpenFilePath
            // resets the title and removes the file from the open registry through HistoryFileOp.
            var _msg = AskSaveFile();
            if (MsgBoxResult.Cancel == _msg)
            {
                return;
            }
            else if (_msg == MsgBoxResult.No)
            {
                ProjectFileManager.CurrentBidderFileInfo = new BidderFileInfo();
            }
            IsCanOperation = false;
            TabVisibleMain = Visibility.Collapsed;
            ModelVersion = "";
            OpenFilePath = "";
        }

        public void OpenBack()
        {
            // Opens Explorer on the auto-save folder for the project code, or for an empty code
            // when no project object exists.
            Process.Start("explorer", DataManager.ConfigInfoManager.GetAutoSavePath(ConfigEnv.BidderBackUpDir, CurrentProjectInfo == null ? "" : CurrentProjectInfo.ProjectCode));
        }

        public void ParameterSetting()
        {
            // Shows the parameter dialog; the auto-save interval chosen there takes effect when
            // SetSystemSave runs.
            var _vm = GetVM<SetParameterViewModel>();
            WindowManager.ShowDialog(_vm);
        }

        public void OpenMemberBid()
        {
            // The member dialog is always shown, but changes apply only with operation enabled, a
            // true dialog result, at least one selected bidder and a Yes: the file is saved, the
            // members confirmed and the window rebuilt as for a new file.
            var _vm = GetVM<MembersBidViewModel>();
            _vm.Init();
            var _dResult = WindowManager.ShowDialog(_vm);
            if (IsCanOperation)
            {
                if (_dResult == true)
                {
                    if (_vm.BiddersInfoList.Any(x => x.IsSelected) && MessageBoxService.YesNo("是否保存更改？"))
                    {
                        ProjectFileManager.Instance.SaveBidderFileInfo(CurrentProjectInfo);
                        _vm.AffirmData();
                        ShowProject(true);
                        MessageBoxService.Info("投标单位已修改，请检查相关信息！");                
                    }
                }
            }
        }

        public void OpenFile()
        {
            if (MsgBoxResult.Cancel == AskSaveFile())
            {
                return;
            }
            // The filter shows and matches TbOpenFileExt only, formatted into both the description
            // and the pattern.
            string _filter = string.Format("投标文件数据(*{0})|*{0}", Constants.TbOpenFileExt);
            string dataFilePath = MessageBoxService.ShowOpenFileDialog(_filter);
            if (!string.IsNullOrEmpty(dataFilePath))
            {

                LoadProject(dataFilePath);
            }
        }

        public void LoadProject(string filePath)
        {
            // Opens a path by its extension: tender packages start project creation, Dy packages
            // open a read-only preview, .EXE hands the path to an external program, and anything
            // else is read as a project archive. A path already in the open registry is refused,
            // which includes the file open here, since setting OpenFilePath registers it.
            if (!File.Exists(filePath))
            {
                MessageBoxService.Warning("文件不存在，无法打开！");
                return;           
            }
            if (DataHistoryManager.GetData(DataHistoryType.BiddingDocumentHistory.ToString()).Contains(filePath))
            {
                MessageBoxService.Warning("项目正在打开，无法打开！");
                return;
            }
            string _fileFlag = Path.GetExtension(filePath).ToUpper();//取出文件的扩展名(也就是俗称的后缀)

            // Tender-package extensions go to CreateFile_op without a save prompt; OpenFile and
            // OpenHistoryFile run AskSaveFile before calling this.
            if (_fileFlag == Constants.RalvaDexTxFileExt2 || _fileFlag == Constants.TbDataFileExt2 || _fileFlag == Constants.FjZFgysFileExt2 || _fileFlag == Constants.FjKcFileExt2 || _fileFlag == Constants.FjSjXzFileExt2 || _fileFlag == Constants.Pelterix_ZBTxFileExt2 || _fileFlag == Constants.FjSjXzFileExt2 || _fileFlag == Constants.FjPelterixZgysFileExt2 || _fileFlag == Constants.FjJlTxFileExt2 || _fileFlag == Constants.FjKcSjFileExt2 || _fileFlag == Constants.WelvovioTxFileExt2)
            {
                CreateFile_op(filePath);
            }
            else if (_fileFlag == Constants.RalvaDexTxFileExtDy || _fileFlag == Constants.JaltaLinDyFileExt || _fileFlag == Constants.FjKcDyFileExt || _fileFlag == Constants.FjSjXzDyFileExt || _fileFlag == Constants.Pelterix_ZBTxDyFileExt || _fileFlag == Constants.FjPelterixZgysDyFileExt || _fileFlag == Constants.FjJlTxDyFileExt || _fileFlag == Constants.FjPelterixZgysFileExt2 || _fileFlag == Constants.FjJlZFgysDyFileExt || _fileFlag == Constants.FjJlTxFileExt2 || _fileFlag == Constants.FjKcSjDyFileExt || _fileFlag == Constants.FjKcSjFileExt2 || _fileFlag == Constants.ClsbTxDyFileExt)
            {
                // Preview mode disables operations and shows a single preview tab;
                // CurrentProjectInfo is left as it was.
                IsCanOperation = false;
                ModelVersion = "";
                OpenFilePath = filePath;
                TabVisibleMain = Visibility.Visible;
                _tabItems.Clear();
                ShowSubBaseForm(delegate()
                {
                    var _vm = GetVM<OutputFilePreviewViewModel>(true);
                    _vm.Init(filePath);
                    this.TabItems.Add(_vm);
                    SelectedTab = TabItems.FirstOrDefault();
                }, "正在加载....");

            }
            else if(_fileFlag == ".EXE"){
                // The external program is the AttachmentPath setting under the application folder,
                // started through the shell with the runas verb, which asks Windows for elevation.
                // Its argument joins the file path and this process's id between fixed delimiters;
                // the archive branch below later kills the process named in
                // StartParameter.LinkProcessId.
                ProcessStartInfo _psi = new ProcessStartInfo();
                _psi.UseShellExecute = true;
                string _exeFile = AppDomain.CurrentDomain.BaseDirectory+ System.Configuration.ConfigurationManager.AppSettings["AttachmentPath"];
                _psi.WorkingDirectory = Path.GetDirectoryName(_exeFile);
                _psi.FileName = Path.GetFileName(_exeFile);
                _psi.Arguments = "11" + filePath + "}" + Process.GetCurrentProcess().Id + "11";
                _psi.Verb = "runas";
                Process.Start(_psi);

                (this.GetView() as Window).ShowInTaskbar = false;
                ShowSubBaseForm(delegate()
                {
                    // About five seconds, 50 sleeps of 100 ms, pumping events between them while
                    // the progress form is shown.
                    for (int i=0;i<50 ;i++)
                    {
                        Thread.Sleep(100);
                        EnvironmentTool.DoEvents();
                    }
                }, "正在加载...."
                );
            }
            else
            {
                ShowSubBaseForm(delegate()
                {
                    try
                    {
                        // OpenBidderProject returns null only when unzipping fails; a template
                        // mismatch arrives as CustomError. The loaded project becomes current
                        // before ShowProject(false) builds the window.
                        var _tempPf = OpenBidderProject(filePath);
                        if (_tempPf == null)
                        {
                            MessageBoxService.Error("打开项目失败,项目文件格式有误");
                            return;
                        }
                        ProjectFileManager.CurrentBidderFileInfo = _tempPf;

                        ShowProject(false);

                        OpenFilePath = filePath;

                        // A linked process id from the start parameters is killed once and the
                        // parameters cleared, so later opens do not repeat it.
                        if (BaseEnv.StartParameter != null && BaseEnv.StartParameter.LinkProcessId != 0)
                        {
                            Process _prcess = EnvironmentTool.GetProcById(BaseEnv.StartParameter.LinkProcessId);
                            if (_prcess != null)
                            {
                                _prcess.Kill();
                            }
                            BaseEnv.StartParameter = null;
                        }
                    }
                    catch (Exception _ex)
                    {
                        // On failure the message is shown and CloseProject runs, offering to save
                        // whatever project is current at that point, which is the newly loaded one
                        // when the swap above already happened.
                        if (_ex is CustomError)
                        {
                            MessageBoxService.Error(_ex.Message);
                        }
                        else
                        {
                            MessageBoxService.Error("打开项目异常：" + _ex.Message);
                        }
                        CloseProject();
                        return;
                    }
                }, "正在加载...."
                );
            }
        }

        public void OpenBidAttachment()
        {
            // The attachment dialog comes from the factory for the open project's template type.
            var _vm = VmBussFactory.CreateAttachmentFileUploadViewModel(CurrentProjectInfo.TemplateFileType);
            WindowManager.ShowDialog(_vm);
        }

        public void OpenBidPro()
        {
            // With the editor loaded, the project info panel opens inside it; otherwise a fresh
            // ProjectInfoViewModel is shown as a dialog.
            var _vm = GetVM<WordEditViewModel>();
            if (_vm.WordEditView != null)
            {
                SelectedContentTab();
                _vm.WordEditView.ShowEditInfo();
            }
            else
            {
                var _proinfo = GetNewVM<ProjectInfoViewModel>(true);
                _proinfo.Init();
                WindowManager.ShowDialog(_proinfo);
            }
        }

        public void WordSearch()
        {
            var _wordVm = GetVM<WordEditViewModel>();
            _wordVm.ShowWordSearch();
        }

        public void ShowProjectReuse()
        {
            try
            {
                // A false result with error text shows that text as a warning, and false without
                // text returns silently. Any exception from reading or the dialog ends in one
                // generic warning.
                if (StaticObj.MainBuss.ReadProjectDataFormFile(out ThreadSafeObservableCollection<ProjectNumberInfo> _prjectNumberInfoList, out ThreadSafeObservableCollection<ProjectTable> _projectTables, out string _tempPath, out string _error) == false)
                {
                    if (!string.IsNullOrEmpty(_error))
                    {
                    MessageBoxService.Warning(_error);
                    }
                    return;
                }
                    var _viewModel = GetVM<ProjectReuseInfoViewModel>(true);
                _viewModel.Init(_prjectNumberInfoList, _projectTables,_tempPath);          
                WindowManager.ShowDialog(_viewModel);
                // The temporary folder named by _tempPath is deleted after the reuse dialog
                // closes.
                FileHelper.DeleteFileByDirectory(new DirectoryInfo(_tempPath));
            }
            catch
            {
                MessageBoxService.Warning("重用项目信息功能出失败");
            }
        }

        private void HistoryFileOp(string path)
        {
            // Called from the OpenFilePath setter before the new value is stored, so _openFilePath
            // is still the previous path. Opening A and then B leaves only B in the registry;
            // setting an empty path removes the previous one and leaves the recent-file list as it
            // is.
            if (!string.IsNullOrEmpty(path))
            {
                // The path also goes to the recent-file list, which ConfigInfoManager returns
                // updated, and the list is now non-empty, so HistoryItemVisibleMain becomes
                // Hidden.
                List<KeyValueItem> hisItem = DataManager.ConfigInfoManager.AddOpenFileHistory(path);
                HistoryItem.ResetList(hisItem);

                this.HistoryItemVisibleMain = Visibility.Hidden;

                if (!string.IsNullOrEmpty(_openFilePath))
                {
                    DataManager.DataHistoryManager.RemoveData(DataHistoryType.BiddingDocumentHistory.ToString(), _openFilePath);
                }
                DataManager.DataHistoryManager.AddData(DataHistoryType.BiddingDocumentHistory.ToString(), path);
            }
            else
            {
                if (!string.IsNullOrEmpty(_openFilePath))
                {
                    DataManager.DataHistoryManager.RemoveData(DataHistoryType.BiddingDocumentHistory.ToString(), _openFilePath);
                }
            }
        }

        public void ExitSystem(CancelEventArgs e)
        {
            // Window-closing handler: unsaved changes are offered for saving, an unchanged project
            // asks for confirmation, and with no open project _askRes stays Yes and the program
            // exits directly. Only Yes exits; any other result sets e.Cancel.
            MsgBoxResult _askRes = MsgBoxResult.Yes;

            if (CurrentProjectInfo != null && !string.IsNullOrEmpty(CurrentProjectInfo.OpenFilePath))
            {
                var _vm = GetVM<WordEditViewModel>();

                bool _isEditInfoChange = false;
                if (_vm.WordEditView != null)
                {
                    _isEditInfoChange = _vm.WordEditView.IsEditInfoNeedSave();
                }

                if (_isEditInfoChange || CurrentProjectInfo.IsValueChange() || (_vm.WordEditView != null && _vm.WordEditView.IsContentChanged()))
                {
                    // Here No means discard and exit, so it is turned into Yes; Cancel stays
                    // Cancel and aborts the exit.
                    _askRes = MessageBoxService.YesNoCancel("当前文件已编辑过,是否保存？");
                    if (_askRes == MsgBoxResult.Yes)
                    {
                        if (_vm.WordEditView != null)
                        {
                            if (_isEditInfoChange)
                            {
                                _vm.WordEditView.SaveEditInfo();
                            }
                            _vm.WordEditView.SaveCurrentWord();
                        }
                        // A failed save returns false, which cancels the exit. AutoSaveOp reports
                        // that failure with an error box.
                        if (SaveProjectWithProgress())
                        {
                            // A successful save exits; a failed save maps to No and cancels the
                            // exit.
                            _askRes = MsgBoxResult.Yes;
                        }
                        else
                        {
                            _askRes = MsgBoxResult.No;
                        }
                    }
                    else if (_askRes == MsgBoxResult.No)
                    {
                        _askRes = MsgBoxResult.Yes;
                    }
                    else if (_askRes == MsgBoxResult.Cancel)
                    {
                        _askRes = MsgBoxResult.Cancel;
                    }
                }
                else
                {
                    _askRes = MessageBoxService.YesNoMsgResult("确定退出软件？");
                }
            }
            if (_askRes == MsgBoxResult.Yes)
            {
                // Before shutdown the user is logged out if one is logged in, clearing
                // OpenFilePath drops the file from the open registry, and unused files in the
                // backup folder are cleared.
                if (!string.IsNullOrEmpty(LoginUserName))
                {
                    AuthorityHlp.Logout();
                }
                this.OpenFilePath = "";
                FileManager.ClearUnuseFiles(ConfigEnv.BidderBackUpDir);
                System.Windows.Application.Current.Shutdown(0);
            }
            else
            {
                e.Cancel = true;
            }
        }

        public void QuickPreview()
        {
            // Saves, renders PDFs into the temp folder under a progress form and shows them in the
            // preview dialog. A failed save before the preview is reported but rendering still
            // goes on; only a rendering failure keeps the dialog closed.
            List<WordTemplateConfigInfo> _tempPaths = new List<WordTemplateConfigInfo>();
            bool isSucess = false;
            ShowSubBaseForm(delegate()
            {
                var _vm = GetVM<WordEditViewModel>();
                if (_vm.WordEditView != null)
                {
                    _vm.WordEditView.SaveEditInfo();
                    try
                    {
                        _vm.WordEditView.SaveCurrentWord();
                    }
                    catch (Exception _ex)
                    {
                        MessageBoxService.Error("预览前保存失败：" + (_ex.InnerException == null ? _ex.Message : _ex.InnerException.Message));
                    } 
                }
                try
                {
                    List<WordTemplateConfigInfo> _items = _vm.WordTemplateList.Where(x => x.IsSplitBuild).ToList();
                    // With fewer than two split items the whole project becomes one PDF named 预览;
                    // otherwise each split item together with the descendants FindChilds adds
                    // forms its own PDF, numbered from 1 in list order.
                    if (_items.Count < 2)
                    {
                        string _tempPath = Path.GetTempPath() + "\\" + Guid.NewGuid().ToString() + ".pdf";
                        _vm.GenerateProjectPdf(_tempPath);
                        _tempPaths.Add(new WordTemplateConfigInfo { Idx = 1, Name = "预览", DocumentUrl = _tempPath });
                    }
                    else
                    {
                        int _i = 1;
                        foreach (var _tempConfig in _items)
                        {
                            string _tempPath = Path.GetTempPath() + "\\" + Guid.NewGuid().ToString() + ".pdf";
                            List<WordTemplateConfigInfo> _buildItems = new List<WordTemplateConfigInfo> { _tempConfig };
                            _tempConfig.FindChilds(_vm.WordTemplateList, ref _buildItems);

                            _vm.GenerateProjectPdf(_tempPath, _buildItems);
                            _tempPaths.Add(new WordTemplateConfigInfo { Idx = _i++, Name = _tempConfig.Name, DocumentUrl = _tempPath });
                        }
                    }
                   
                    isSucess = true;
                }
                catch (Exception _ex)
                {
                    LogHelper.WriteLog("全文预览写入文件失败：" + _ex);
                    MessageBoxService.Error("全文预览写入文件失败：" + (_ex.InnerException == null ? _ex.Message : _ex.InnerException.Message));
                    isSucess = false;
                }
            }, "正在生成pdf...."
        );
            if (isSucess)
            {
                var _pdfVm = GetVM<PDFPreviewViewModel>();
                _pdfVm.SetPdfPath("预览", _tempPaths,true);
                WindowManager.ShowDialog(_pdfVm);
            }
        }

        public void ExportWord()
        {
            // Cancel aborts; Yes keeps the special formatting and No exports without it. The
            // export runs only when the editor view exists; without it the progress form finishes
            // with nothing exported.
            var _result = MessageBoxService.YesNoEx("当前部分操作(如添加附件，表格行列拆分合并，添加书签等操作)可能会影响Word导出的效果，" + Environment.NewLine + "如果可接受无专用格式可能影响的导出效果，点是，其他均点否。\r\n是否保持专用格式导出？");
            if (_result == MsgBoxResult.Cancel)
            {
                return;
            }

            string fileName = base.CurrentProjectInfo.ProjectName;
            MessageBoxService.ShowSaveFileDialog("word文件(*.docx)|*.docx", ref fileName, "");

            if (!string.IsNullOrEmpty(fileName))
            {
                bool _isKeepStyle = _result == MsgBoxResult.Yes ? true : false;
                ShowSubBaseForm(delegate()
                {
                    var _wordVm = GetVM<WordEditViewModel>();
                    if (_wordVm.WordEditView != null)
                    {
                        _wordVm.WordEditView.SaveEditInfo();
                        _wordVm.WordEditView.SaveCurrentWord();

                        _wordVm.WordEditView.ExportWord(CurrentProjectInfo, _isKeepStyle, fileName, true);
                    }
                },
                "正在导出Word...."
                );
            }
        }

        public void EncryFileCopy()
        {
            // Files a chosen package into the template subfolder of a fixed ProgramData folder
            // under a name built from its XML. The package is unpacked to a temporary folder, and
            // by extension constant its first XML under data gives the document number, name and
            // configuration code; the original file is then copied, not the unpacked content.
            System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();
            openFileDialog.Filter = "*(*.vcfw)|*.vcfw";
            if (System.Windows.Forms.DialogResult.OK == openFileDialog.ShowDialog())
            {
                if (!FileHelper.CheckExtension(openFileDialog.FileName, openFileDialog.Filter))
                {
                    MessageBoxService.Warning("选择文件失败，请选择Word文件！");
                    return;
                }

                // The fixed base folder must already exist; only its template subfolder is created
                // on demand.
                if (!Directory.Exists("C:\\ProgramData\\厂家编号"))
                {
                    MessageBoxService.Error("未找到默认路径：ProgramData\\厂家编号");
                    return;
                }

                string _savePath = "C:\\ProgramData\\厂家编号\\template\\";
                if (!Directory.Exists(_savePath))
                {
                    Directory.CreateDirectory(_savePath);
                }

                string _biddingDocNo = "";
                string _biddingDocName = "";
                string _biddingDocProConfigCode = "";
                string _biddingDocProConfigName = "";
                string _manufacturerNo = "";
                string _fileExt = Path.GetExtension(openFileDialog.FileName).ToUpper();

                // A GUID-named temporary folder keeps each unpacking separate; if unpacking fails,
                // every value stays empty and the checks below report the failure.
                var _tempFileName = System.IO.Path.GetTempPath() + "\\" + Guid.NewGuid().ToString();
                if (ZipHelper.UnZipFiles(openFileDialog.FileName, _tempFileName))
                {
                    switch (_fileExt)
                    {
                        case Constants.RalvaDexTxFileExtDy:
                            var _ralvadexFile = Directory.GetFiles(_tempFileName + "//data", "*.xml").FirstOrDefault();
                            if (_ralvadexFile != null)
                            {
                                XmlDocument _ralvadexXML = new XmlDocument();
                                _ralvadexXML.Load(_ralvadexFile);

                                _biddingDocNo = _ralvadexXML.SelectSingleNode("投标文件格式/新版编号").InnerText;
                                _biddingDocName = _ralvadexXML.SelectSingleNode("投标文件格式/名称").InnerText;
                                // When 是否分包 is "1", the suffix _分包 is added and the XML from the
                                // data//分包 folder is read instead, if one is found there.
                                if (_ralvadexXML.SelectSingleNode("投标文件格式/是否分包")?.InnerText == "1")
                                {
                                    _biddingDocProConfigName = "_分包";
                                    _ralvadexFile = Directory.GetFiles(_tempFileName + "//data//分包", "*.xml").FirstOrDefault();
                                    if (!string.IsNullOrEmpty(_ralvadexFile))
                                    {
                                        _ralvadexXML = new XmlDocument();
                                        _ralvadexXML.Load(_ralvadexFile);
                                    }
                                }
                                // The configuration code is the single child's 章名 when the clause
                                // node has exactly one child, otherwise the 节名 beside the first
                                // 通用条款/节; the other cases repeat this with their own root path.
                                XmlNode _substantiveClauseNode = _ralvadexXML.SelectSingleNode("投标文件格式/XXXX项目/第八篇  投标文件格式/正文/示范条款");
                                if (_substantiveClauseNode.HasChildNodes && _substantiveClauseNode.ChildNodes.Count == 1)
                                {
                                    _biddingDocProConfigCode = _substantiveClauseNode.SelectSingleNode("章名").InnerText;
                                }
                                else
                                {
                                    XmlNode _substantiveClauseNode1 = _substantiveClauseNode.SelectSingleNode("通用条款/节");
                                    if (_substantiveClauseNode1 != null)
                                    {
                                        _biddingDocProConfigCode = _substantiveClauseNode1.ParentNode.SelectSingleNode("节名").InnerText;
                                    }
                                }
                            }
                            break;
                        case Constants.JaltaLinDyFileExt:
                            var _fjkcFile = Directory.GetFiles(_tempFileName + "//data", "*.xml").FirstOrDefault();
                            if (_fjkcFile != null)
                            {
                                XmlDocument _fjkcXML = new XmlDocument();
                                _fjkcXML.Load(_fjkcFile);

                                _biddingDocNo = _fjkcXML.SelectSingleNode("投标文件格式/新版编号").InnerText;
                                _biddingDocName = _fjkcXML.SelectSingleNode("投标文件格式/名称").InnerText;
                                XmlNode _substantiveClauseNode = _fjkcXML.SelectSingleNode("投标文件格式/详细评审/示范条款");
                                if (_substantiveClauseNode.HasChildNodes && _substantiveClauseNode.ChildNodes.Count == 1)
                                {
                                    _biddingDocProConfigCode = _substantiveClauseNode.SelectSingleNode("章名").InnerText;
                                }
                                else
                                {
                                    XmlNode _substantiveClauseNode1 = _substantiveClauseNode.SelectSingleNode("通用条款/节");
                                    if (_substantiveClauseNode1 != null)
                                    {
                                        _biddingDocProConfigCode = _substantiveClauseNode1.ParentNode.SelectSingleNode("节名").InnerText;
                                    }
                                }
                            }
                            break;
                        case Constants.FjKcDyFileExt:
                            var _fjsjFile = Directory.GetFiles(_tempFileName + "//data", "*.xml").FirstOrDefault();
                            if (_fjsjFile != null)
                            {
                                XmlDocument _fjsjXML = new XmlDocument();
                                _fjsjXML.Load(_fjsjFile);

                                _biddingDocNo = _fjsjXML.SelectSingleNode("投标文件格式/新版编号").InnerText;
                                _biddingDocName = _fjsjXML.SelectSingleNode("投标文件格式/名称").InnerText;
                                XmlNode _substantiveClauseNode = _fjsjXML.SelectSingleNode("投标文件格式/详细评审/示范条款");
                                if (_substantiveClauseNode.HasChildNodes && _substantiveClauseNode.ChildNodes.Count == 1)
                                {
                                    _biddingDocProConfigCode = _substantiveClauseNode.SelectSingleNode("章名").InnerText;
                                }
                                else
                                {
                                    XmlNode _substantiveClauseNode1 = _substantiveClauseNode.SelectSingleNode("通用条款/节");
                                    if (_substantiveClauseNode1 != null)
                                    {
                                        _biddingDocProConfigCode = _substantiveClauseNode1.ParentNode.SelectSingleNode("节名").InnerText;
                                    }
                                }
                            }
                            break;
                        case Constants.Pelterix_ZBTxDyFileExt:
                            var _fjjlFile7 = Directory.GetFiles(_tempFileName + "//data", "*.xml").FirstOrDefault();
                            if (_fjjlFile7 != null)
                            {
                                XmlDocument _fjjlFile7XML = new XmlDocument();
                                _fjjlFile7XML.Load(_fjjlFile7);

                                _biddingDocNo = _fjjlFile7XML.SelectSingleNode("投标文件格式/新版编号").InnerText;
                                _biddingDocName = _fjjlFile7XML.SelectSingleNode("投标文件格式/名称").InnerText;
                                XmlNode _substantiveClauseNode = _fjjlFile7XML.SelectSingleNode("投标文件格式/第二篇  投标文件格式/正文");
                                if (_substantiveClauseNode.HasChildNodes && _substantiveClauseNode.ChildNodes.Count == 1)
                                {
                                    _biddingDocProConfigCode = _substantiveClauseNode.SelectSingleNode("章名").InnerText;
                                }
                                else
                                {
                                    XmlNode _substantiveClauseNode1 = _substantiveClauseNode.SelectSingleNode("通用条款/节");
                                    if (_substantiveClauseNode1 != null)
                                    {
                                        _biddingDocProConfigCode = _substantiveClauseNode1.ParentNode.SelectSingleNode("节名").InnerText;
                                    }
                                }
                            }
                            break;
                        case Constants.FjJlTxDyFileExt:
                            var _fjjlFile6 = Directory.GetFiles(_tempFileName + "//data", "*.xml").FirstOrDefault();
                            if (_fjjlFile6 != null)
                            {
                                XmlDocument _fjjlFile6XML = new XmlDocument();
                                _fjjlFile6XML.Load(_fjjlFile6);

                                _biddingDocNo = _fjjlFile6XML.SelectSingleNode("投标文件格式/新版编号").InnerText;
                                _biddingDocName = _fjjlFile6XML.SelectSingleNode("投标文件格式/名称").InnerText;
                                XmlNode _substantiveClauseNode = _fjjlFile6XML.SelectSingleNode("投标文件格式/第二篇  投标文件格式/正文");
                                if (_substantiveClauseNode.HasChildNodes && _substantiveClauseNode.ChildNodes.Count == 1)
                                {
                                    _biddingDocProConfigCode = _substantiveClauseNode.SelectSingleNode("章名").InnerText;
                                }
                                else
                                {
                                    XmlNode _substantiveClauseNode1 = _substantiveClauseNode.SelectSingleNode("通用条款/节");
                                    if (_substantiveClauseNode1 != null)
                                    {
                                        _biddingDocProConfigCode = _substantiveClauseNode1.ParentNode.SelectSingleNode("节名").InnerText;
                                    }
                                }
                            }
                            break;
                        case Constants.FjSjXzDyFileExt:
                            var _fjzgjFile = Directory.GetFiles(_tempFileName + "//data", "*.xml").FirstOrDefault();
                            if (_fjzgjFile != null)
                            {
                                XmlDocument _fjzgjXML = new XmlDocument();
                                _fjzgjXML.Load(_fjzgjFile);

                                _biddingDocNo = _fjzgjXML.SelectSingleNode("投标文件格式/新版编号").InnerText;
                                _biddingDocName = _fjzgjXML.SelectSingleNode("投标文件格式/名称").InnerText;
                                XmlNode _substantiveClauseNode = _fjzgjXML.SelectSingleNode("投标文件格式/第二篇  投标文件格式/正文");
                                if (_substantiveClauseNode.HasChildNodes && _substantiveClauseNode.ChildNodes.Count == 1)
                                {
                                    _biddingDocProConfigCode = _substantiveClauseNode.SelectSingleNode("章名").InnerText;
                                }
                                else
                                {
                                    XmlNode _substantiveClauseNode1 = _substantiveClauseNode.SelectSingleNode("通用条款/节");
                                    if (_substantiveClauseNode1 == null)
                                    {
                                        // This case also accepts 专用条款/节 when no 通用条款/节 exists.
                                        _substantiveClauseNode1 = _substantiveClauseNode.SelectSingleNode("专用条款/节");
                                    }
                                    if (_substantiveClauseNode1 != null)
                                    {
                                        _biddingDocProConfigCode = _substantiveClauseNode1.ParentNode.SelectSingleNode("节名").InnerText;
                                    }
                                }
                            }
                            break;
                        case Constants.FjJlZFgysDyFileExt:
                            var _fjjlFile2 = Directory.GetFiles(_tempFileName + "//data", "*.xml").FirstOrDefault();
                            if (_fjjlFile2 != null)
                            {
                                XmlDocument _fjjlFile2XML = new XmlDocument();
                                _fjjlFile2XML.Load(_fjjlFile2);

                                _biddingDocNo = _fjjlFile2XML.SelectSingleNode("投标文件格式/新版编号").InnerText;
                                _biddingDocName = _fjjlFile2XML.SelectSingleNode("投标文件格式/名称").InnerText;
                                // Only this case reads 厂家编号, which switches the file name to the
                                // manufacturer form and lifts the number and name requirements.
                                _manufacturerNo = _fjjlFile2XML.SelectSingleNode("投标文件格式/厂家编号")?.InnerText;
                                XmlNode _substantiveClauseNode = _fjjlFile2XML.SelectSingleNode("投标文件格式/第二篇  投标文件格式/正文");
                                if (_substantiveClauseNode.HasChildNodes && _substantiveClauseNode.ChildNodes.Count == 1)
                                {
                                    _biddingDocProConfigCode = _substantiveClauseNode.SelectSingleNode("章名").InnerText;
                                }
                                else
                                {
                                    XmlNode _substantiveClauseNode1 = _substantiveClauseNode.SelectSingleNode("通用条款/节");
                                    if (_substantiveClauseNode1 != null)
                                    {
                                        _biddingDocProConfigCode = _substantiveClauseNode1.ParentNode.SelectSingleNode("节名").InnerText;
                                    }
                                }
                            }
                            break;
                        case Constants.ClsbTxDyFileExt:
                            var _fjjlFile3 = Directory.GetFiles(_tempFileName + "//data", "*.xml").FirstOrDefault();
                            if (_fjjlFile3 != null)
                            {
                                XmlDocument _fjjlFile3XML = new XmlDocument();
                                _fjjlFile3XML.Load(_fjjlFile3);

                                _biddingDocNo = _fjjlFile3XML.SelectSingleNode("投标文件格式/新版编号").InnerText;
                                _biddingDocName = _fjjlFile3XML.SelectSingleNode("投标文件格式/名称").InnerText;
                                if (_fjjlFile3XML.SelectSingleNode("投标文件格式/是否分包")?.InnerText == "1")
                                {
                                    _biddingDocProConfigName = "_分包";
                                    _fjjlFile3 = Directory.GetFiles(_tempFileName + "//data//分包", "*.xml").FirstOrDefault();
                                    if (!string.IsNullOrEmpty(_fjjlFile3))
                                    {
                                        _fjjlFile3XML = new XmlDocument();
                                        _fjjlFile3XML.Load(_fjjlFile3);
                                    }
                                }
                                XmlNode _substantiveClauseNode = _fjjlFile3XML.SelectSingleNode("投标文件格式/第二篇  投标文件格式/正文");
                                if (_substantiveClauseNode.HasChildNodes && _substantiveClauseNode.ChildNodes.Count == 1)
                                {
                                    _biddingDocProConfigCode = _substantiveClauseNode.SelectSingleNode("章名").InnerText;
                                }
                                else
                                {
                                    XmlNode _substantiveClauseNode1 = _substantiveClauseNode.SelectSingleNode("通用条款/节");
                                    if (_substantiveClauseNode1 != null)
                                    {
                                        _biddingDocProConfigCode = _substantiveClauseNode1.ParentNode.SelectSingleNode("节名").InnerText;
                                    }
                                }
                            }
                            break;
                        case Constants.FjKcSjDyFileExt:
                            var _fjjlFile5 = Directory.GetFiles(_tempFileName + "//data", "*.xml").FirstOrDefault();
                            if (_fjjlFile5 != null)
                            {
                                XmlDocument _fjjlFile5XML = new XmlDocument();
                                _fjjlFile5XML.Load(_fjjlFile5);

                                _biddingDocNo = _fjjlFile5XML.SelectSingleNode("投标文件格式/新版编号").InnerText;
                                _biddingDocName = _fjjlFile5XML.SelectSingleNode("投标文件格式/名称").InnerText;
                                XmlNode _substantiveClauseNode = _fjjlFile5XML.SelectSingleNode("投标文件格式/详细评审/第一篇投标文件格式");
                                if (_substantiveClauseNode.HasChildNodes && _substantiveClauseNode.ChildNodes.Count == 1)
                                {
                                    _biddingDocProConfigCode = _substantiveClauseNode.SelectSingleNode("章名").InnerText;
                                }
                                else
                                {
                                    XmlNode _substantiveClauseNode1 = _substantiveClauseNode.SelectSingleNode("通用条款/节");
                                    if (_substantiveClauseNode1 != null)
                                    {
                                        _biddingDocProConfigCode = _substantiveClauseNode1.ParentNode.SelectSingleNode("节名").InnerText;
                                    }
                                }
                            }
                            break;
                    }
                }

                // Number and name are required only without 厂家编号; the configuration code is
                // required in both cases.
                if (string.IsNullOrEmpty(_manufacturerNo))
                {
                    if (string.IsNullOrEmpty(_biddingDocNo))
                    {
                        MessageBoxService.Error("获取投标文档编号失败!");
                        return;
                    }

                    if (string.IsNullOrEmpty(_biddingDocName))
                    {
                        MessageBoxService.Error("获取投标文档名称失败!");
                        return;
                    }
                }

                if (string.IsNullOrEmpty(_biddingDocProConfigCode))
                {
                    MessageBoxService.Error("获取投标文档配置编号失败!");
                    return;
                }

                // Two name forms: "(编号)名称-代码<suffix><ext>" without a manufacturer number and
                // "(厂家编号)代码<suffix><ext>" with one. With number N1, name X, code C, suffix _分包 and
                // extension .EXT the first form gives "(N1)X-C_分包.EXT"; the extension is the
                // upper-cased one.
                string _tempSavePath = string.IsNullOrEmpty(_manufacturerNo) ? string.Format(@"{0}\({1}){2}-{3}{4}{5}", _savePath, _biddingDocNo, _biddingDocName, _biddingDocProConfigCode, _biddingDocProConfigName, _fileExt) : string.Format(@"{0}\({1}){2}{3}{4}", _savePath, _manufacturerNo, _biddingDocProConfigCode, _biddingDocProConfigName, _fileExt);

                // An existing file of that name is overwritten only after a Yes.
                if (File.Exists(_tempSavePath) && MsgBoxResult.Yes != MessageBoxService.YesNoEx("有同名的文件存在， 是否覆盖保存？"))
                {
                    return;
                }
                File.Copy(openFileDialog.FileName, _tempSavePath, true);

                if (MsgBoxResult.Yes == MessageBoxService.YesNoEx("生成文件成功，文件名为:" + Path.GetFileName(_tempSavePath) + "\r\n文件已保存至文件夹:" + _savePath + "，是否打开？"))
                {
                    Process.Start(_savePath);
                }

            }
        }

        public void OtherProcessStart()
        {
            // Handles start parameters handed over from another process: an Open request loads its
            // file directly, without a save prompt.
            var _pary = BaseEnv.StartParameter;
            //加载文件
            if (_pary.StartType == StartType.Open)
            {
                LoadProject(_pary.FilePath);
            }
        }

        /// <summary>
        /// Logged-in user name: CheckPermission requires it and ExitSystem logs out when it is set;
        /// nothing in this class assigns it.
        /// </summary>
        private string _loginUserName;

        public string LoginUserName
        {
            get
            {
                return _loginUserName;
            }
            set
            {
                if (string.Equals(_loginUserName, value, StringComparison.Ordinal))
                {
                    return;
                }

                _loginUserName = value;
                OnPropertyChanged(nameof(LoginUserName));
            }
        }

        public void Login() {
            // Shows the login dialog.
            var _vm = GetVM<LoginViewModel>();
            WindowManager.ShowDialog(_vm);
        }

        public void Permission()
        {
            // The permission dialog is initialised before showing; CheckPermission opens it for a
            // user who is not logged in.
            var _vm = GetVM<PermissionViewModel>();
            _vm.Init();
            WindowManager.ShowDialog(_vm);
        }

        /// <summary>
        /// 打开项目
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public BidderFileInfo OpenBidderProject(string filePath)
        {
            // Unpacks the archive into a new project folder, reads FileInfo.xml and config.xml,
            // then compares the file's versions with the bundled template's to set UpdateType.
            // Returns null only when unzipping fails; an absent bundled template zip throws
            // CustomError.
            BidderFileInfo _pf = new BidderFileInfo(false);
            string _baseDir = _pf.BaseDir;
            if (ZipHelper.UnZipFiles(filePath, _baseDir))
            {
                //打开的文件
                _pf.OpenFilePath = filePath;

                // The creating version and the edit mode as BaseDataWriteService.SaveDataToXml writes them.
                XElement _config = XElement.Load(_baseDir + "FileInfo.xml");

                string _strSoftVer = XmlHelper.GetXmlAttributeValue(_config, "CreateSoftVersion");
                if (!string.IsNullOrEmpty(_strSoftVer))
                {
                    _pf.CreateSoftVersion = _strSoftVer;
                }
                // The running application's version is recorded as current, while the creating
                // version is kept only when the file states one.
                _pf.CurrentSoftVersion = Assembly.GetEntryAssembly().GetName().Version.ToString();
               
                _pf.IsNormalEditType = XmlHelper.GetXmlAttributeValue(_config, "保留书签并编辑").ToBool();
                _pf.IsEditTypeVisible = XmlHelper.GetXmlAttributeValue(_config, "是否可以切换编辑方式").ToBool();

                // config.xml supplies 模板号, read as an integer and cast to TemplateFileType, plus
                // the custom type text and the self-edited flag, which counts only for the exact
                // text "true".
                XElement _conifgDataFromConfig = XElement.Load(_baseDir + "config.xml");

                _pf.XElementConfig = _conifgDataFromConfig;

                //2.3将config中的值赋值于PF。
                _pf.TemplateFileType = (TemplateFileType)XmlHelper.GetXmlAttributeValue(_conifgDataFromConfig, "模板号").ToInt();
                _pf.TemplateTypeStr = XmlHelper.GetXmlAttributeValue(_conifgDataFromConfig, "自定义模板类型");
                _pf.IsCustEditTemplate = XmlHelper.GetXmlAttributeValue(_conifgDataFromConfig, "是否客户自编辑模板") == "true";
                // The template name is 备标投标器模板号 when present, otherwise 投标文件格式 followed by
                // 自定义模板类型; for types other than 模板三xml that name must exist as a zip in
                // Config\TemplateFiles under the application folder.
                if (!string.IsNullOrEmpty(XmlHelper.GetXmlAttributeValue(_conifgDataFromConfig, "备标投标器模板号")))
                {
                    _pf.TemplateFileName = XmlHelper.GetXmlAttributeValue(_conifgDataFromConfig, "备标投标器模板号");
                }
                else
                {
                    _pf.TemplateFileName = "投标文件格式" + _pf.TemplateTypeStr;
                }

                if (_pf.TemplateFileType != TemplateFileType.模板三xml)
                {
                    if (!File.Exists(AppDomain.CurrentDomain.BaseDirectory + "\\Config\\TemplateFiles\\" + _pf.TemplateFileName + ".zip"))
                    {
                        throw new CustomError("模板文件不匹配：" + _pf.TemplateFileName);
                    }
                }
               
                ProjectFileUtils.GetZbPdfFile(_pf);

                //是否能升级
                string _attr = XmlHelper.GetXmlAttributeValue(_conifgDataFromConfig, "标准版本号");
                // File-side versions: standard, 示范 and 更新版本號; TryParse leaves 0 when an attribute
                // is absent or not a number.
                decimal _version;
                decimal.TryParse(_attr, out _version);

                decimal _dyVersion = 0;
                decimal.TryParse(XmlHelper.GetXmlAttributeValue(_conifgDataFromConfig, "示范版本号"), out _dyVersion);

                decimal _stdDyVersion = 0;
                decimal.TryParse(XmlHelper.GetXmlAttributeValue(_conifgDataFromConfig, "更新版本號"), out _stdDyVersion);

                StaticObj.MainBuss = VmBussFactory.CreateBidderMainBuss(_pf.TemplateFileType, WindowManager, MessageBoxService);
                // The bundled template for the file's version is unpacked, and its config.xml
                // supplies the versions to compare against.
                XElement _configTmp = XElement.Load(Path.Combine(StaticObj.MainBuss.UnZipBidTemplateFile(_pf, _attr), "config.xml"));
                // Bundled-side versions from the template config, parsed the same way, with 0 for
                // absent values.
                decimal _stdVersion = 0;
                string _stdVerionStr = XmlHelper.GetXmlAttributeValue(_configTmp, "标准版本号");
                decimal.TryParse(_stdVerionStr, out _stdVersion);

                decimal _newDyVersion = 0;
                decimal.TryParse(XmlHelper.GetXmlAttributeValue(_configTmp, "示范版本号"), out _newDyVersion);

                decimal _stdNewDyVersion = 0;
                decimal.TryParse(XmlHelper.GetXmlAttributeValue(_configTmp, "更新版本號"), out _stdNewDyVersion);

             
                
                //升级条件：ecTemplate或者stdTemplate版本更高
                bool _isCanUpdateStd = (_stdVersion > _version || (_stdVersion == _version && _newDyVersion > _dyVersion));
                // Std update: bundled 标准版本号 higher, or equal with a higher 示范版本号. Ec update: equal
                // standard with a higher 更新版本號. File 2.0/3/1 against bundled 2.0/3/2 gives only
                // Ec, so VersionUpdate; bundled 2.1 gives only Std, so BehindUpdate. When both
                // hold, Ec is checked first and VersionUpdate wins.
                bool _isCanUpdateEc = (_stdVersion == _version && _stdNewDyVersion > _stdDyVersion);

            

                // Both sides of each version pair are stored; ShowProject copies the bundled
                // values into the current ones after applying an update.
                _pf.UpdateVersionInfo.ConfigUpdateVersion = _stdVerionStr;
                _pf.UpdateVersionInfo.CurrentUpdateVersion = _attr;

                _pf.UpdateVersionInfo.ConfigRichUpdateVersion = _newDyVersion;
                _pf.UpdateVersionInfo.CurrentRichUpdateVersion = _dyVersion;

                _pf.UpdateVersionInfo.ConfigMustUpdateVersion = _stdNewDyVersion;
                _pf.UpdateVersionInfo.CurrentMustUpdateVersion = _stdDyVersion;

                // Customer-edited templates never update. For an update the data is cleared before
                // reading and the template list reloaded; otherwise the file data is read as it
                // is.
                if (!_pf.IsCustEditTemplate && (_isCanUpdateStd || _isCanUpdateEc))
                {
                    _pf.ClearData();

                    DataManager.ProjectFileManager.Instance.ReadBidderData(_pf);
                    DataManager.ProjectFileManager.Instance.ReloadWordTemplateList(_pf);
                    _pf.UpdateType = _isCanUpdateEc ? UpdateType.VersionUpdate : UpdateType.BehindUpdate;
                    return _pf;
                }
                else
                {
                    DataManager.ProjectFileManager.Instance.ReadBidderData(_pf);
                    _pf.UpdateType = UpdateType.NoUpdate;
                    return _pf;
                }
            }
            return null;
        }

        /// <summary>
        /// Result flag shared between SaveProjectWithProgress, which resets it, and AutoSaveOp,
        /// which sets it.
        /// </summary>
        private bool _isAutoSaveOpSuccess;

        private void AutoSaveOp()
        {
            // Runs inside the progress form started by SaveProjectWithProgress; a false save shows
            // an error and leaves the flag false.
            if (!DataManager.ProjectFileManager.Instance.SaveBidderFileInfo(CurrentProjectInfo))
            {
                MessageBoxService.Error("保存备份信息发生错误，文件保存失败");
                return;
            }
            _isAutoSaveOpSuccess = true;
        }
    }
}
