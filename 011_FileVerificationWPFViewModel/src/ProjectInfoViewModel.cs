/*
 * Hosts the project-information tab page: it builds one child tab view model per tab parameter
 * read from the project config, and on later refreshes it keeps, updates or drops those tabs. Init
 * sets IsInWordPage and ProjectEditInfo before calling CreateTabItem, and every child tab is
 * initialised and reloaded from that shared ProjectEditInfo. Selection changes and SaveProjectInfo
 * pass the outgoing or active tab through SwitcherSave, so its data reaches StaticObj.MainBuss
 * before anything else runs. SaveProjectInfoToWord then pushes pending catalog and field changes
 * into the Word documents, through the loaded WordEditView when one exists and otherwise through
 * the injected IWordOperate on the file itself.
 */
using Caliburn.Micro;
using FileVerification.Business.DataManager;
using FileVerification.Business.TorreTec;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;
using FileVerification.WPF.ViewModelBase.Interface;
using FileVerification.WPF.ViewModel.Buss;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Collections;
using System.Xml.Linq;
using System.Xml.XPath;
using System.IO;

namespace FileVerification.WPF.ViewModel
{
    /// <summary>
    /// 项目信息标签页
    /// </summary>
    public class ProjectInfoViewModel : BaseViewModel
    {
        /// <summary>
        /// Fetched from the IoC container rather than injected; the constructor subscribes this
        /// instance to it as soon as it is created.
        /// </summary>
        private IEventAggregator eventAggregator;

        /// <summary>
        /// Used by SaveProjectInfoToWord only when no WordEditView is loaded, so that it rewrites
        /// the Word file on disk instead of the open document.
        /// </summary>
        IWordOperate WordOperate;

        /// <summary>
        /// 构造
        /// </summary>
        public ProjectInfoViewModel(IMessageBoxService messageBoxService, IWindowManager windowManager, IWordOperate wordOperate) 
            : base(windowManager, messageBoxService)
        {
            // Starts as an empty collection so that an update pass of CreateTabItem can search and
            // remove tabs without a null check; the search button stays hidden until CreateTabItem
            // decides otherwise.
            tabItems = new BindableCollection<ITabItem>();
            isSearchBtnShow = Visibility.Collapsed;
            this.WordOperate = wordOperate;
            this.eventAggregator = IoC.Get<IEventAggregator>();
            this.eventAggregator.Subscribe(this);
        }

        /// <summary>
        /// 标签集合
        /// </summary>
        private BindableCollection<ITabItem> tabItems;
        /// <summary>
        /// CreateTabItem replaces the whole collection when it is not updating; the equality guard
        /// skips notification when the same instance is assigned again.
        /// </summary>
        public BindableCollection<ITabItem> TabItems
        {
            get { return tabItems; }
            set
            {
                if (Equals(tabItems, value)) return;
                tabItems = value;
                OnPropertyChanged();
                NotifyOfPropertyChange(() => TabItems);
            }
        }
        /// <summary>
        /// 当前选中项
        /// </summary>
        private IScreen selectedTab;
        /// <summary>
        /// Holds the active child tab. CreateTabItem compares it by reference against TabItems to
        /// recover LastSelectTabId, and IsEvaluateNeedSave and SaveProjectInfo check its concrete
        /// type.
        /// </summary>
        public IScreen SelectedTab
        {
            get { return selectedTab; }
            set
            {
                if (Equals(selectedTab, value)) return;
                selectedTab = value;
                OnPropertyChanged();
                NotifyOfPropertyChange("SelectedTab");
            }
        }
        /// <summary>
        /// 当前项目
        /// </summary>
        private ProjectEditInfo projectEditInfo;
        /// <summary>
        /// Shared edit state handed to each child tab's Init and LoadData; Init always reloads it,
        /// while CreateTabItem loads it only if it is still null.
        /// </summary>
        public ProjectEditInfo ProjectEditInfo
        {
            get { return projectEditInfo; }
            set
            {
                if (Equals(projectEditInfo, value)) return;
                projectEditInfo = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 是否词语编辑页直接进入
        /// </summary>
        private bool isInWordPage = false;
        /// <summary>
        /// Copied onto each text tab when it is created or refreshed, and also one of the
        /// conditions for showing the search button.
        /// </summary>
        public bool IsInWordPage
        {
            get { return isInWordPage; }
            set
            {
                if (isInWordPage == value) return;
                isInWordPage = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// 开始初始化
        /// </summary>
        public void Init(bool isInWordPage = false, bool isUpdateTab = false)
        {
            // Order matters here: the flag and ProjectEditInfo must be set before CreateTabItem
            // runs, because new text tabs copy IsInWordPage and every tab is initialised with
            // ProjectEditInfo.
            IsInWordPage = isInWordPage;
            //当前项目信息
            ProjectEditInfo = CurrentProjectInfo.GetEditInfo(true);
            CreateTabItem(isUpdateTab);
        }
        private string lastSelectTabId;
        /// <summary>
        /// Set during an update pass to the TabId of the tab that was selected before the refresh,
        /// and left unchanged when nothing is selected. The ordinal comparison avoids a change
        /// notification when the id is identical.
        /// </summary>
        public string LastSelectTabId
        {
            get { return lastSelectTabId; }
            set
            {
                if (string.Equals(lastSelectTabId, value, StringComparison.Ordinal)) return;
                lastSelectTabId = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 根据Config创建标签
        /// </summary>
        public void CreateTabItem(bool isUpdate = false)
        {
            // A full rebuild replaces the collection, so every tab below is created anew and
            // tabInsertIndex simply appends them in config order. With isUpdate the existing tabs
            // stay in place and are reused.
            if (!isUpdate)
            {
                TabItems = new BindableCollection<ITabItem>();
            }
            // Guard for callers that run CreateTabItem without calling Init first.
            if (ProjectEditInfo == null)
            {
                ProjectEditInfo = CurrentProjectInfo.GetEditInfo(true);
            }
            //获取标签参数
            List<ProjectInfoTabParam> tabParams = ProjectFileManager.Instance.GetProjectInfoTabParamsData(CurrentProjectInfo.XElementConfig, ProjectEditInfo.AllProjectNumberList);

            //保存已被删除的标签的子选中项ID
            Dictionary<string, string> dicTabId = new Dictionary<string, string>();
            // dicTabId maps a table tab's TabId to its selected sub-table id so that the same
            // table can be reselected after the refresh. It holds at most one entry, for the tab
            // that is selected at that moment.
            if (isUpdate)
            {
                //记录上次选中的标签ID
                if (SelectedTab != null)
                {
                    // The reference comparison finds the ITabItem that is the selected IScreen; if
                    // that screen is no longer in TabItems, the result is null.
                    LastSelectTabId = TabItems.Where(x => (object)x == (object)SelectedTab).Select(x => x.TabId).FirstOrDefault();
                }

                //保存当前选中的子菜单
                if (SelectedTab is ProjectInfoTableViewModel)
                {
                    ProjectInfoTableViewModel projectSelectedTab = (ProjectInfoTableViewModel)SelectedTab;
                    // Captured before any tab is removed; it is read back below only when this tab
                    // is still present in the new parameters.
                    dicTabId.Add(projectSelectedTab.TabId, projectSelectedTab.SelectedTableId);
                }

                //删除多余标签
                IEnumerable<ITabItem> tabItems = TabItems.Where(p => !tabParams.Any(t => t.TabId == p.TabId));
                // Tabs whose TabId no longer appears in the fresh parameters are dropped. The lazy
                // query is first copied into a list, because removing items from TabItems while a
                // query over it is being enumerated would break the enumeration.
                if (tabItems.Count() > 0)
                {
                    foreach (ITabItem item in new List<ITabItem>(tabItems))
                    {
                        TabItems.Remove(item);
                    }
                }
            }


            // Position for the next insert. Kept tabs and inserted tabs each advance it by one, so
            // tabs end up in parameter order. Example: the params are A, B, C and only B remains
            // after removals; A is inserted at 0 giving [A,B], B moves the index to 2, and C is
            // inserted at 2 giving [A,B,C].
            int tabInsertIndex = 0;
            foreach (ProjectInfoTabParam tabItem in tabParams)
            {
                //如果已被加载则不再重加载
                ITabItem containTabItem = TabItems.FirstOrDefault(x => x.TabId == tabItem.TabId);
                // An existing tab on an update pass is never recreated; only its data is
                // refreshed, so its view and state are kept. The type checks run in order and the
                // first match wins.
                if (isUpdate && containTabItem != null)
                {
                    tabInsertIndex++;
                    //文本
                    if (containTabItem is ProjectInfoTextViewModel)
                    {
                        ProjectInfoTextViewModel textContainTabItem = (ProjectInfoTextViewModel)containTabItem;
                        textContainTabItem.IsInWordPage = this.IsInWordPage;
                        // The text tab is re-initialised from the current parameter and then
                        // reloaded, in that order, so LoadData sees the new settings.
                        textContainTabItem.Init(ProjectEditInfo, tabItem, false);
                        textContainTabItem.LoadData(ProjectEditInfo, false);
                        continue;
                    }
                    //表格（除专业篇页外）
                    if (containTabItem is ProjectInfoTableViewModel)
                    {
                        string selectTableId = "";
                        // TryGetValue leaves selectTableId null when this tab was not the selected
                        // one, and that null is what LoadData receives.
                        dicTabId.TryGetValue(tabItem.TabId, out selectTableId);
                        ProjectInfoTableViewModel tableContainTabItem = (ProjectInfoTableViewModel)containTabItem;
                        tableContainTabItem.Init(ProjectEditInfo, tabItem);
                        tableContainTabItem.LoadData(ProjectEditInfo, selectTableId, Visibility.Collapsed);
                        continue;
                    }
                    //评标表
                    if (containTabItem is PrimaryEvaluateTableViewModel)
                    {
                        PrimaryEvaluateTableViewModel tableContainTabItem = (PrimaryEvaluateTableViewModel)containTabItem;
                        // IsSwb was fixed when the tab was created, so the tab's stored flag is
                        // passed back to LoadData.
                        tableContainTabItem.LoadData(this.ProjectEditInfo, tableContainTabItem.IsSwb);
                        continue;
                    }
                    //编制辅助表（暂只有主观）
                    if (containTabItem is DetailEvaluateViewModel)
                    {
                        DetailEvaluateViewModel tableContainTabItem = (DetailEvaluateViewModel)containTabItem;
                        tableContainTabItem.LoadData(ProjectEditInfo, tableContainTabItem.IsSwb);
                        continue;
                    }
                    //编制辅助表（暂只有商务）
                    if (containTabItem is DetailEvaluateSwbTableViewModel)
                    {
                        DetailEvaluateSwbTableViewModel tableContainTabItem = (DetailEvaluateSwbTableViewModel)containTabItem;
                        tableContainTabItem.LoadData(ProjectEditInfo, tableContainTabItem.IsSwb);
                        continue;
                    }
                    //评分标准表
                    if (containTabItem is CustTableViewModel)
                    {
                        CustTableViewModel tableContainTabItem = (CustTableViewModel)containTabItem;
                        tableContainTabItem.Init(ProjectEditInfo, tabItem);
                        tableContainTabItem.RefreshTable(false);
                        continue;
                    }
                    // Any other kind of kept tab is left as it is.
                    continue;
                }

                //pageSource属性不为空时,将pageSource相关的处理页放到TabItem中
                if (string.IsNullOrEmpty(tabItem.PageSource))
                {
                    //默认生成子TabItem
                    ProjectInfoTextViewModel textTabItem = VmBussFactory.CreateProjectInfoTextViewModel(CurrentProjectInfo.TemplateFileType, this.ProjectEditInfo, tabItem, false);
                    // A text tab built by the factory for the current template type. It is
                    // inserted only when its DisplayName is not blank; otherwise it is discarded
                    // and tabInsertIndex does not move.
                    textTabItem.IsInWordPage = this.IsInWordPage;
                    if (!string.IsNullOrWhiteSpace(textTabItem.DisplayName))
                    {
                        Helper.InsertObjToList(TabItems, tabInsertIndex++, textTabItem);
                    }

                    continue;
                }
                // The tab kind is chosen by PageSource. An unknown value creates no tab and does
                // not advance tabInsertIndex.
                string tabPageSource = tabItem.PageSource;
                switch (tabPageSource)
                {
                    case "ProjectSpecializedViewModel":
                        {
                            // This kind is created through GetNewVM, while the other kinds come
                            // from VmBussFactory keyed by TemplateFileType.
                            ProjectInfoTableViewModel tabTableItem = GetNewVM<ProjectInfoTableViewModel>();
                            string selectTableId = "";
                            dicTabId.TryGetValue(tabItem.TabId, out selectTableId);
                            tabTableItem.Init(ProjectEditInfo, tabItem);
                            Helper.InsertObjToList(TabItems, tabInsertIndex++, tabTableItem);
                            break;
                        }
                    case "PrimaryEvaluateViewModel":
                    case "PrimaryEvaluateSwbViewModel":
                        {
                            PrimaryEvaluateTableViewModel tabTableItem = VmBussFactory.CreatePrimaryEvaluateViewModel(CurrentProjectInfo.TemplateFileType);
                            // Both page sources share one view model, and the Swb flag depends on
                            // which source name matched.
                            tabTableItem.IsSwb = (tabItem.PageSource == "PrimaryEvaluateSwbViewModel");
                            tabTableItem.Init(ProjectEditInfo, tabItem);
                            Helper.InsertObjToList(TabItems, tabInsertIndex++, tabTableItem);
                            break;
                        }
                    case "DetailEvaluateViewModel":
                        {
                            DetailEvaluateViewModel tabTableItem = VmBussFactory.CreateDetailEvaluateViewModel(CurrentProjectInfo.TemplateFileType);
                            // Here the flag comes from MarkName rather than PageSource: only the
                            // mark name "商务编辑辅助表" sets it.
                            tabTableItem.IsSwb = (tabItem.MarkName == "商务编辑辅助表");
                            tabTableItem.Init(tabItem);
                            Helper.InsertObjToList(TabItems, tabInsertIndex++, tabTableItem);
                            break;
                        }
                    case "DetailEvaluateSwbViewModel":
                        {
                            DetailEvaluateViewModel tabTableItem = VmBussFactory.CreateDetailSwbEvaluateViewModel(CurrentProjectInfo.TemplateFileType);
                            // For this page source the flag is always true, even though the
                            // instance is held as a DetailEvaluateViewModel.
                            tabTableItem.IsSwb = true;
                            tabTableItem.Init(tabItem);
                            Helper.InsertObjToList(TabItems, tabInsertIndex++, tabTableItem);
                            break;
                        }
                    case "CustTableViewModel":
                        {
                            CustTableViewModel tabTableItem = VmBussFactory.CreateCustTableViewModel(CurrentProjectInfo.TemplateFileType);

                            tabTableItem.Init(this.ProjectEditInfo, tabItem);
                            Helper.InsertObjToList(TabItems, tabInsertIndex++, tabTableItem);
                            break;
                        }
                }
            }
            //查找窗口是否显示
            IsSearchBtnShow = IsInWordPage && TabItems.Count > 0 && TabItems[0] is ProjectInfoTextViewModel ? Visibility.Visible : Visibility.Collapsed;
            // Only a full rebuild selects the first tab, which is null when no tab was created; an
            // update keeps the current selection. The search button, set just above, shows only in
            // Word-page mode when the first tab is a text tab.
            if (!isUpdate)
            {
                this.SelectedTab = TabItems.FirstOrDefault();
            }

            // The hook receives this view model only after TabItems and the selection are settled.
            StaticObj.UnusualBuss.BeforeLoadQuickEditTabItem(CurrentProjectInfo, this);
        }

        /// <summary>
        /// 查找按钮显示状态
        /// </summary>
        private Visibility isSearchBtnShow = Visibility.Collapsed;
        /// <summary>
        /// Recomputed by CreateTabItem and on each handled selection change; it can become Visible
        /// only for text tabs in Word-page mode.
        /// </summary>
        public Visibility IsSearchBtnShow
        {
            get { return isSearchBtnShow; }
            set
            {
                    if (isSearchBtnShow == value) return;
                    isSearchBtnShow = value;
                    OnPropertyChanged();
            }
        }

        /// <summary>
        /// 页签选中状态改变事件
        /// </summary>
        /// <param name="e"></param>
        public void TabProject_SelectionChanged(SelectionChangedEventArgs e)
        {
            // Source equals OriginalSource only for events raised by this tab control itself, so
            // selection events bubbling up from selectors nested inside a child tab are ignored.
            // Nothing happens while no tab is selected.
            if (e.Source == e.OriginalSource && SelectedTab != null)
            {
                // When a tab is being deselected, the view method named by
                // ConfigEnv.SaveBtnFocused is called first, but only if the view is initialised
                // and visible. The deselected tab is then saved through SwitcherSave before the
                // new tab is reloaded.
                if (e.RemovedItems.Count > 0)
                {
                    FrameworkElement view = GetView() as FrameworkElement;
                    if (view != null && view.IsInitialized && view.IsVisible)
                    {
                        view.CallMethod(ConfigEnv.SaveBtnFocused);
                    }

                    ITabItem tabRo = e.RemovedItems[0] as ITabItem;
                    if (tabRo != null)
                    {
                        //存储选中项
                        SwitcherSave(tabRo);
                    }
                }
                // The checks run in this order and use IsAssignableFrom, so a subclass is handled
                // by the first base type it matches. Each branch reloads the newly selected tab
                // from the shared ProjectEditInfo and sets the search button.
                var type = SelectedTab.GetType();
                //评估测算 表项评审 分包测算
                if (typeof(ProjectInfoTextViewModel).IsAssignableFrom(type))
                {
                    ProjectInfoTextViewModel txt = SelectedTab as ProjectInfoTextViewModel;
                    txt.LimitVisible();
                    txt.LoadData(ProjectEditInfo, false);
                    IsSearchBtnShow = this.IsInWordPage ? Visibility.Visible : Visibility.Collapsed;
                }
                //专业篇
                else if (typeof(ProjectInfoTableViewModel).IsAssignableFrom(type))
                {
                    (SelectedTab as ProjectInfoTableViewModel).LoadData(ProjectEditInfo, "", System.Windows.Visibility.Collapsed);
                    IsSearchBtnShow = Visibility.Collapsed;
                }
                //编标辅助表
                else if (typeof(DetailEvaluateViewModel).IsAssignableFrom(type))
                {
                    DetailEvaluateViewModel tab = SelectedTab as DetailEvaluateViewModel;
                    tab.LoadData(ProjectEditInfo, tab.IsSwb);
                    IsSearchBtnShow = Visibility.Collapsed;
                }
                //评标表
                else if (typeof(PrimaryEvaluateTableViewModel).IsAssignableFrom(type))
                {
                    PrimaryEvaluateTableViewModel tab = SelectedTab as PrimaryEvaluateTableViewModel;
                    tab.LoadData(ProjectEditInfo, tab.IsSwb);
                    IsSearchBtnShow = Visibility.Collapsed;
                }
                //ProjectEditInfo 评分标准
                else if (typeof(CustTableViewModel).IsAssignableFrom(type))
                {
                    (this.SelectedTab as CustTableViewModel).RefreshTable(false);
                    IsSearchBtnShow = Visibility.Collapsed;
                }
            }
        }


        /// <summary>
        /// 切换到另一页时
        /// </summary>
        /// <param name="tabItem"></param>
        public void SwitcherSave(ITabItem tabItem)
        {
            //如果不做保存操作的话,切换后数据将恢复到切换前
            //专业篇 存储TAB选中项
            if (tabItem is ProjectInfoTableViewModel)
            {
                // The type-specific saves run first. The common StaticObj.MainBuss.SwitcherSave at
                // the end runs for every tab type, keyed by TabId. For a table tab, only its
                // selected inner tab is saved, and only when that inner tab is a
                // ProjectSpecializedViewModel.
                ProjectSpecializedViewModel tabSelectItem = ((ProjectInfoTableViewModel)tabItem).SelectedTab as ProjectSpecializedViewModel;
                if (tabSelectItem != null)
                {
                    tabSelectItem.TableTabSwitchSave();
                }

            }
            //评标表
            else if (tabItem is PrimaryEvaluateTableViewModel)
            {
                PrimaryEvaluateTableViewModel tab = (PrimaryEvaluateTableViewModel)tabItem;
                if (tab != null)
                {
                    tab.SaveData();
                }
            }
            //编标辅助表
            else if (tabItem is DetailEvaluateViewModel)
            {
                DetailEvaluateViewModel tab = (DetailEvaluateViewModel)tabItem;
                if (tab != null)
                {
                    tab.SaveData();
                }
            }

            //所有标签都用这个存储
            StaticObj.MainBuss.SwitcherSave(CurrentProjectInfo, ProjectEditInfo, tabItem.TabId);
        }

        /// <summary>
        /// 评估内容是否被改变，不允许切为评审待初筛状态
        /// </summary>
        public bool IsEvaluateNeedSave
        {
            get
            {
               // True only when the selected tab is an evaluation table or a detail evaluation tab
               // that reports IsNeedSave; any other selection, including none, gives false.
               return ( SelectedTab is PrimaryEvaluateTableViewModel && ((PrimaryEvaluateTableViewModel)SelectedTab).IsNeedSave )
                || ( SelectedTab is DetailEvaluateViewModel && ((DetailEvaluateViewModel)SelectedTab).IsNeedSave );
            }
        }

        /// <summary>
        /// 保存项目
        /// </summary>
        public void SaveProjectInfo(bool isShowDlg = true)
        {
            // The active tab is saved first so that its edits are in ProjectEditInfo before
            // MainBuss.SaveProjectInfo writes the project and the history data is stored.
            ITabItem tabItem = SelectedTab as ITabItem;
            if (tabItem != null)
            {
                //如果不做保存操作的话,切换后数据将恢复到切换前
                SwitcherSave(tabItem);
            }
            List<string> dicBookmarkText, dicBookmarkEmptyText;

            StaticObj.MainBuss.SaveProjectInfo(this.CurrentProjectInfo, this.ProjectEditInfo, out dicBookmarkText, out dicBookmarkEmptyText);
            //保存历史数据
            DataHistoryManager.SaveHistoryData(CurrentProjectInfo);

            // With a dialog, the Word update is left to ConfirmSaveToWord, passed as the callback,
            // which then shows result messages; without a dialog the update runs at once and stays
            // silent.
            if (isShowDlg)
            {
                ShowSubBaseForm(ConfirmSaveToWord, "计价文件明细HTML整理完成,是否立即刷新Word文件以获得最新标书?");
            }
            else
            {
                SaveProjectInfoToWord(false);
            }

            // These resets run whether or not the Word update has happened yet: the edit save
            // state is reset, IsCanGenrateFile is cleared, and the project is marked as changed.
            ProjectEditInfo.ResetSaveState();
            ResetIsCanGenrateFile();
            CurrentProjectInfo.IsChangeed = true;
        }

        public void ResetIsCanGenrateFile()
        {
            // Fetches the GenerateTenderFileViewModel through GetVM and clears its
            // IsCanGenrateFile flag; SaveProjectInfo calls this after every save.
            GenerateTenderFileViewModel vm = GetVM<GenerateTenderFileViewModel>();
            vm.IsCanGenrateFile = false;
        }

        /// <summary>
        /// 保存项目到word
        /// </summary>
        public void SaveProjectInfoToWord(bool isShowDlg = true)
        {
            // Any exception from the config update or the Word operations is caught. It is always
            // logged, shown only when isShowDlg is true, and the remaining steps are skipped,
            // including the step that clears IsNeedUpdateWord.
            try
            {
                // The template config list is refreshed first so that the grouping below sees
                // current DocumentUrl and link values.
                ConfigInfoManager.UpdateTemplateConfigList(CurrentProjectInfo);
                WordEditViewModel vm = GetVM<WordEditViewModel>();
                // Whether an editor view exists decides each later branch: with a view,
                // replacements go through it and the open document is saved; without one, files
                // are rewritten through IWordOperate. Unsaved editor content is saved before any
                // replacement.
                bool isWordLoaded = vm.WordEditView != null;
                if (isWordLoaded)
                {
                    vm.WordEditView.SaveCurrentWord();
                }
                // This whole step is skipped when no catalog ids are pending.
                // NeedReloadWordCatalogIds is cleared only after every document has been
                // processed.
                if (ProjectEditInfo.NeedReloadWordCatalogIds.Count > 0)
                {
                    // Loops once per distinct document path. Each document gets only the
                    // bookmarks of its own configs, and documents with nothing to replace are
                    // skipped.
                    foreach (var docPath in CurrentProjectInfo.WordTemplateConfigList.GroupBy(x => x.DocumentUrl).Select(x => x.Key).ToList())
                    {
                        // Holds the Idx values of the configs replaced in this document; below
                        // they decide which table configs must also be refreshed.
                        List<decimal> updateItems = new List<decimal>();
                        Dictionary<string, string> dicBookmarkText = new Dictionary<string, string>();
                        foreach (var item in CurrentProjectInfo.WordTemplateConfigList.Where(x => x.DocumentUrl == docPath && (!string.IsNullOrEmpty(x.TemplateLinkId) || !string.IsNullOrEmpty(x.TemplateLinkId2) || !string.IsNullOrEmpty(x.TemplateLinkId3))))
                        {
                            // For each config only the first matching link is used, checked in the
                            // order 1, 2, 3. The file is the highest-numbered non-empty
                            // TemplateUrl at or above the matched level, and the bookmark is that
                            // level's TemplateBookmark, or BookMark when it is null. Example: link
                            // 1 matches, TemplateUrl2 is set and TemplateUrl3 is empty, so the
                            // file is BaseDir + TemplateUrl2.
                            if (!string.IsNullOrEmpty(item.TemplateLinkId) && ProjectEditInfo.NeedReloadWordCatalogIds.Contains(item.TemplateLinkId))
                            {
                                string url = item.TemplateUrl;
                                if (!string.IsNullOrEmpty(item.TemplateUrl3))
                                {
                                    url = item.TemplateUrl3;
                                }
                                else if (!string.IsNullOrEmpty(item.TemplateUrl2))
                                {
                                    url = item.TemplateUrl2;
                                }
                                // Dictionary.Add throws on a repeated bookmark, and the catch
                                // below then reports the whole update as failed.
                                dicBookmarkText.Add(item.TemplateBookmark ?? item.BookMark, CurrentProjectInfo.BaseDir + url);
                                updateItems.Add(item.Idx);
                            }
                            else if (!string.IsNullOrEmpty(item.TemplateLinkId2) && ProjectEditInfo.NeedReloadWordCatalogIds.Contains(item.TemplateLinkId2))
                            {
                                string url = item.TemplateUrl2;
                                if (!string.IsNullOrEmpty(item.TemplateUrl3))
                                {
                                    url = item.TemplateUrl3;
                                }
                                dicBookmarkText.Add(item.TemplateBookmark2 ?? item.BookMark, CurrentProjectInfo.BaseDir + url);
                                updateItems.Add(item.Idx);
                            }
                            else if (!string.IsNullOrEmpty(item.TemplateLinkId3) && ProjectEditInfo.NeedReloadWordCatalogIds.Contains(item.TemplateLinkId3))
                            {
                                dicBookmarkText.Add(item.TemplateBookmark3 ?? item.BookMark, CurrentProjectInfo.BaseDir + item.TemplateUrl3);
                                updateItems.Add(item.Idx);
                            }
                        }

                        //还有可能Word中包含编辑表格数据的信息，且与编辑数据联动，联动也是需要重新替换的
                        foreach (var tableConfigInfo in CurrentProjectInfo.WordTemplateConfigList.Where(x => x.DocumentUrl == docPath && !string.IsNullOrEmpty(x.ContainEditTables)).ToList())
                        {
                            // GetAllParentWordTemplateConfigInfo fills parentIndex for this
                            // config's Idx. If any collected Idx was replaced above, each
                            // comma-separated bookmark in ContainEditTables is mapped to the
                            // config's own document, so linked table content is replaced as well.
                            // Empty entries and bookmarks that are already mapped are skipped.
                            List<decimal> parentIndex = new List<decimal>();
                            CurrentProjectInfo.GetAllParentWordTemplateConfigInfo(parentIndex, tableConfigInfo.Idx, true);
                            if (parentIndex.Any(x => updateItems.Contains(x)))
                            {
                                foreach (string bookMark in tableConfigInfo.ContainEditTables.Split(','))
                                {
                                    if (!string.IsNullOrEmpty(bookMark) && !dicBookmarkText.ContainsKey(bookMark))
                                    {
                                        dicBookmarkText.Add(bookMark, CurrentProjectInfo.BaseDir + tableConfigInfo.DocumentUrl);
                                    }
                                }
                            }
                        }
                        // A document with no bookmarks to replace is left untouched.
                        if (dicBookmarkText.Count == 0)
                        {
                            continue;
                        }
                        // With a loaded view the replacement acts on the open document, which is
                        // saved straight after; otherwise the file at BaseDir + docPath is changed
                        // directly. Both paths receive the same shared StaticObj caches.
                        if (isWordLoaded)
                        {
                            vm.WordEditView.DynamicSwitchWord(CurrentProjectInfo.ValidateList, dicBookmarkText, StaticObj.WordTextFieldValueCache,
                        StaticObj.WordCheckBoxValueCache, StaticObj.WordTextFieldEmptyValueCache,
                        StaticObj.WordTableCache, StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict);
                            vm.WordEditView.SaveCurrentWord();
                        }
                        else
                        {
                            WordOperate.DynamicSwitchWord(CurrentProjectInfo.BaseDir + docPath, CurrentProjectInfo.ValidateList, dicBookmarkText, StaticObj.WordTextFieldValueCache,
                        StaticObj.WordCheckBoxValueCache, StaticObj.WordTextFieldEmptyValueCache,
                        StaticObj.WordTableCache, StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict);
                        }

                    }

                    ProjectEditInfo.NeedReloadWordCatalogIds.Clear();
                }

                // Each rich-text field bookmark is stored in the cache with its full path under
                // BaseDir, replacing any older entry for the same key. NeedReloadFieldBookmark
                // itself is not cleared here.
                foreach (var item in ProjectEditInfo.NeedReloadFieldBookmark)
                {
                    StaticObj.WordRichTextFieldBookmarkCache.AddOrUpdate(item.Key, CurrentProjectInfo.BaseDir + item.Value, (x, y) => y = CurrentProjectInfo.BaseDir + item.Value);
                }

                // IsNeedUpdateWord is raised only around UpdateAllWord and the view reload and
                // lowered afterwards; WordUpdateType is set to CatalogField before the update.
                this.CurrentProjectInfo.IsNeedUpdateWord = true;
                this.CurrentProjectInfo.WordUpdateType = BidderWordUpdateContentType.CatalogField;
                vm.UpdateAllWord(true);
                if (isWordLoaded)
                {
                    vm.WordEditView.ReloadEditInfo(false);
                }
                this.CurrentProjectInfo.IsNeedUpdateWord = false;
                if (isShowDlg)
                {
                    base.MessageBoxService.Info("计价文件明细HTML整理完成,最新标书更新完毕");
                }
            }
            catch (Exception ex)
            {
                if (isShowDlg)
                {
                    base.MessageBoxService.Error("计价文件明细HTML整理完成,最新标书更新失败.原因如下：\n" + ex.Message);
                }
                LogHelper.WriteLog(("计价文件明细HTML整理完成,最新标书更新失败" + ex.ToString()));
            }
        }

        /// <summary>
        /// htChapter加入TemplateList，塞替换项
        /// </summary>
        public void LoadHtChapter(bool isReadOldData)
        {
            // This only runs when some config has IsHtChapter and the file HTSavedData.xml exists
            // under BaseDir's 技经数据 folder. For non-custom templates of type 货物服务类 or 评标定标分析表 it
            // returns before changing anything.
            var htChapter = CurrentProjectInfo.WordTemplateConfigList.FirstOrDefault(x => x.IsHtChapter == true);
            List<string> containwordFieldName = null;
            if (htChapter != null && File.Exists(CurrentProjectInfo.BaseDir + @"\技经数据\HTSavedData.xml"))
            {
                if (!CurrentProjectInfo.IsCustEditTemplate)
                {
                    if (CurrentProjectInfo.TemplateFileType == TemplateFileType.货物服务类 || CurrentProjectInfo.TemplateFileType == TemplateFileType.评标定标分析表)
                    {
                        return;
                    }
                }
                // HtDataConvert outputs containwordFieldName, which is later appended to the
                // chapter's ContainwordFieldName; LoadHtProjectInfos then loads the project infos
                // that are scanned next.
                TorreTecManager.HtDataConvert(CurrentProjectInfo, out containwordFieldName);
                TorreTecManager.LoadHtProjectInfos(CurrentProjectInfo);
                // For each IsHtField entry: if its Id is in ValidateList with IsEnabled other than
                // "Disable", its Word field is added to DiabledWordFields; otherwise a non-blank
                // DefaultValue is stored in SyncCanEditWordFieldDict.
                foreach (var prj in CurrentProjectInfo.ProjectInfoList.Where(x => x.IsHtField))
                {
                    if (CurrentProjectInfo.ValidateList.Any(x => x.Id == prj.Id && x.IsEnabled != "Disable"))
                    {
                        StaticObj.DiabledWordFields.Add(prj.WordFieldName);
                    }
                    else if (!string.IsNullOrWhiteSpace(prj.DefaultValue))
                    {
                        Helper.AddOrUpdate(StaticObj.SyncCanEditWordFieldDict, prj.WordFieldName, prj.DefaultValue);
                    }
                }
                Dictionary<string, string> dicBookmarkText = new Dictionary<string, string>();
                // The chapter's bookmark is replaced with the generated document under 技经数据\中间文件.
                // This method works only through vm.WordEditView and has no IWordOperate branch.
                dicBookmarkText.Add(htChapter.BookMark, CurrentProjectInfo.BaseDir + @"\技经数据\中间文件\海投明细.doc");
                WordEditViewModel vm = GetVM<WordEditViewModel>();
                vm.WordEditBuss.PrepareWordFieldText(CurrentProjectInfo);
                vm.WordEditView.DynamicSwitchWord(CurrentProjectInfo.ValidateList, dicBookmarkText, StaticObj.WordTextFieldValueCache,
                StaticObj.WordCheckBoxValueCache, StaticObj.WordTextFieldEmptyValueCache,
                null, StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict, false, false, htChapter);
                vm.WordEditView.SaveCurrentWord();
                // After the switch the chapter is marked editable, and the field names from
                // HtDataConvert are joined with ';' and appended, with no leading separator when
                // ContainwordFieldName was empty. Example: existing "A" plus new [B, C] gives
                // "A;B;C".
                htChapter.IsWordCanEdit = true;
                if (string.IsNullOrEmpty(htChapter.ContainwordFieldName))
                {
                    htChapter.ContainwordFieldName = string.Join(";", containwordFieldName);
                }
                else { htChapter.ContainwordFieldName += ";" + string.Join(";", containwordFieldName); }
                vm.ReloadCanEditBookmarks();
                vm.WordEditView.ReloadEditInfo(false);
                //将技经数据中文件夹及文件去掉，否则导出用户会误解
                var files = CurrentProjectInfo.WordTemplateConfigList.Where(x => x.ParentIdx == htChapter.Idx).ToList();
                // The chapter's child configs, those whose ParentIdx equals its Idx, are removed
                // from the in-memory list. When the TemplateFileList element with isWordList="Y"
                // exists, their WordTemplateConfig elements matched by ID are also removed from
                // the XML config.
                var xconfter = CurrentProjectInfo.XElementConfig.Elements("TemplateFileList").FirstOrDefault(t => XmlHelper.GetXmlAttributeValue(t, "isWordList") == "Y");
                foreach (var file in files)
                {
                    CurrentProjectInfo.WordTemplateConfigList.Remove(file);
                    if (xconfter != null)
                    {
                        xconfter.XPathSelectElement("./WordTemplateConfig[@ID='" + file.Idx.ToString() + "']").Remove();
                    }
                }
                // The config is written first and the template list is then reloaded in this
                // order, so the Word view's template list no longer shows the removed children.
                ConfigInfoManager.UpdateTemplateConfigList(CurrentProjectInfo);
                ProjectFileManager.Instance.ReloadWordTemplateList(CurrentProjectInfo);
                vm.LoadWordTemplateList();
            }
        }

        /// <summary>
        /// Hides the Word editor's edit or check info only when the editor view exists; without one
        /// it does nothing.
        /// </summary>
        public void HideWithMainWindow()
        {
            WordEditViewModel vm = GetVM<WordEditViewModel>();
            if (vm.WordEditView != null)
            {
                vm.WordEditView.HideEditOrCheckInfo(true);
            }
        }


        #region 自定义的确认框

        /// <summary>
        /// The callback that SaveProjectInfo passes to ShowSubBaseForm; it runs the Word update
        /// with result dialogs turned on.
        /// </summary>
        private void ConfirmSaveToWord()
        {
            SaveProjectInfoToWord(true);
        }
        #endregion
    }
}
