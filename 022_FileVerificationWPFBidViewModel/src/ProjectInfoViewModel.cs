/*
 * Drives the project information page. It builds one tab for each tab parameter taken from the
 * current project's XML configuration, and each parameter's page source picks a text, table or
 * custom-table view model. Switching tabs or saving first takes focus away through the view and
 * stores the outgoing tab's edited values. Saving then persists the project info, backs up history
 * and pushes the changes into the Word template documents, through either the open Word editor or
 * the injected Word operator. State is shared through ProjectEditInfo, CurrentProjectInfo and
 * static caches, and Init must run first because CreateTabItem reads ProjectEditInfo.
 */
using FileVerification.Business;
using FileVerification.Business.DataManager;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.WPF.Bid.ViewModel.Buss;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Interface;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Xml.Linq;
using System.Xml.XPath;
using Caliburn.Micro;
using FileVerification.Model;
using System.Windows.Controls;
using FileVerification.WPF.ViewModelBase.Common;

namespace FileVerification.WPF.Bid.ViewModel
{
    public class ProjectInfoViewModel : BaseViewModel
    {
       /// <summary>
       /// Resolved from the IoC container rather than injected; the constructor subscribes this
       /// instance to it.
       /// </summary>
       private IEventAggregator _eventAggregator;
       /// <summary>
       /// Rewrites Word documents that are not open in the editor view during
       /// SaveProjectInfoToWord.
       /// </summary>
       private IWordOperate _wordOperate;
        public ProjectInfoViewModel(IMessageBoxService messageBoxService, IWindowManager windowManager, IWordOperate wordOperate) :
            base(windowManager, messageBoxService)
        {
            // The search button stays hidden until CreateTabItem decides from the first tab and
            // IsInWordPage.
            TabItems = new BindableCollection<ITabItem>();
            IsSearchBtnShow = Visibility.Collapsed;

            _wordOperate = wordOperate;
            _eventAggregator = IoC.Get<IEventAggregator>();
            _eventAggregator.Subscribe(this);
        }

        private BindableCollection<ITabItem> _TabItems = new BindableCollection<ITabItem>();
        public BindableCollection<ITabItem> TabItems
        {
            get { return _TabItems; }
            set
            {
                // BindableCollection does not override Equals, so this is a reference check:
                // assigning the same instance raises nothing, and a full rebuild in CreateTabItem
                // must assign a new collection for the grid to rebind.
                if (Equals(_TabItems, value))
                {
                    return;
                }
                _TabItems = value;
                OnPropertyChanged();
                //syncfusion DataGrid必须以下三者必须同时OnPropertyChanged(),NotifyOfPropertyChange并且整个ProjectInfoView.xaml.cs代码的syncfusion DataGrid 的属性都使用BindableCollection<T>动态切换数据源才有作用,但是带有订阅
                //业务逻辑的重新生成一个BindableCollection<T>值避免引用导致针对原有的BindableCollection<T>的订阅关系相互干扰
                this.NotifyOfPropertyChange(() => TabItems);
            }
        }


        /// <summary>
        /// Typed as IScreen, but the tab code casts it to ITabItem and to the concrete tab view
        /// models. The notification uses the property name as a string.
        /// </summary>
        private IScreen _SelectedTab;
        public IScreen SelectedTab
        {
            get { return _SelectedTab; }
            set
            {
                if (Equals(_SelectedTab, value)) { return; }
                _SelectedTab = value;
                this.NotifyOfPropertyChange("SelectedTab");
            }
        }

        private ProjectEditInfo _ProjectEditInfo;
        /// <summary>
        /// 控制和验证页面的数据和公共js和vb相关
        /// </summary>
        public ProjectEditInfo ProjectEditInfo
        {
            get { return _ProjectEditInfo; }
            set
            {
                if (Equals(_ProjectEditInfo, value)) { return; }
                _ProjectEditInfo = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Set from Init; it controls the search button and the widths returned by CustGridLength,
        /// and it is copied into every text tab.
        /// </summary>
        private bool _IsInWordPage;
        public bool IsInWordPage
        {
            get { return _IsInWordPage; }
            set
            {
                if (_IsInWordPage == value) { return; }
                _IsInWordPage = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Copied from a text tab after its data loads. Table and custom tabs leave it alone, so it
        /// keeps the last text tab's value.
        /// </summary>
        private int _isRequiredCount = 0;
        /// <summary>
        /// 必填数量
        /// </summary>
        public int isRequiredCount
        {
            get { return _isRequiredCount; }
            set
            {
                if (_isRequiredCount == value) { return; }
                _isRequiredCount = value;
                OnPropertyChanged();
            }
        }


        /// <summary>
        /// IsInWordPage is set before the tabs are built so that new text tabs pick it up.
        /// ProjectEditInfo is fetched next because CreateTabItem reads its AllProjectNumberList.
        /// </summary>
        public void Init(bool isInWordPage = false, bool isUpdateTab = false)
        {
            IsInWordPage = isInWordPage;
            ProjectEditInfo = CurrentProjectInfo.GetEditInfo(true);
            this.CreateTabItem(isUpdateTab);
        }
        /// <summary>
        /// 添加选项卡与固定的最好能先调整树界面控件同步顺序，然后用xml读取的顺序进行加载tab选项卡
        /// </summary>
        public void CreateTabItem(bool isUpdate = false)
        {
            // A full rebuild starts from a fresh, empty collection, so no existing tab is reused.
            // The update path keeps the current instance and refreshes the tabs that remain.
            if (!isUpdate)
                TabItems = new BindableCollection<ITabItem>();
            var tabParams = ProjectFileManager.Instance.GetProjectInfoTabParamsData(CurrentProjectInfo.XElementConfig, ProjectEditInfo.AllProjectNumberList);
            // Remembers the inner table that the selected table tab was showing, keyed by tab id,
            // so that tab can reload that table after an update. Only the selected tab is
            // recorded.
            var tabIdSelectTableIdDict = new Dictionary<string, string>();
            if (isUpdate)
            {
                if (this.SelectedTab is ProjectInfoTableViewModel)
                {
                    var tb = (ProjectInfoTableViewModel)this.SelectedTab;//含有动态切换的表格数据
                    tabIdSelectTableIdDict.Add(tb.TabId, tb.SelectedTableId);
                }
                // Tabs whose id no longer appears in the configured parameters. The query is lazy
                // over TabItems, so it is copied into a List before removing, which avoids
                // changing the collection while enumerating it.
                var needRemove = TabItems.Where(p => !tabParams.Any(t => t.TabId == p.TabId));
                if (needRemove.Count() > 0)
                {
                    foreach (var item in new List<ITabItem>(needRemove))
                    {
                        TabItems.Remove(item);
                    }
                }
            }
            // Insert position for new tabs; kept and new tabs both advance it, so the result
            // follows parameter order. Example: params A,B,C with A and C kept at 0 and 1: A gives
            // 1, B is inserted at 1, and the order becomes A,B,C.
            int maxTabIdx = 0;
            foreach (var tabItem in tabParams)
            {
                var showTab = TabItems.FirstOrDefault(x => x.TabId == tabItem.TabId);
                // Existing tabs are refreshed in place only during an update. On a full rebuild
                // the collection is empty, so every parameter reaches the creation branch.
                if (isUpdate && showTab != null)
                {
                    maxTabIdx++;
                    if (showTab is ProjectInfoTextViewModel)
                    {
                        var txtTab = (ProjectInfoTextViewModel)showTab;
                        txtTab.IsInWordPage = IsInWordPage;
                        txtTab.Init(ProjectEditInfo, tabItem);
                        txtTab.LoadData(ProjectEditInfo);
                        // When there are several text tabs, the count from the last one in
                        // parameter order wins.
                        this.isRequiredCount = txtTab.isRequiredCount;
                    }
                    else if (showTab is ProjectInfoTableViewModel)
                    {
                        string tableId;
                        // TryGetValue leaves tableId null for any tab except the previously
                        // selected table tab.
                        tabIdSelectTableIdDict.TryGetValue(tabItem.TabId, out tableId);
                        var projTable = (ProjectInfoTableViewModel)showTab;
                        projTable.Init(ProjectEditInfo, tabItem);
                        projTable.LoadData(ProjectEditInfo, tableId, Visibility.Collapsed);//动态数据不包含配置的二级目录会加载很慢，但刷新动态切换的数据不用数据，不会加载添加行，就可以把重复不用添加的行缓存机制屏蔽掉
                    }
                    else if (showTab is CustTableViewModel)
                    {
                        var custTable = (CustTableViewModel)showTab;
                        custTable.Init(ProjectEditInfo, tabItem);
                        custTable.RefreshTable();
                    }
                }
                else
                {
                    // A parameter without a page source becomes a text tab. If the tab's
                    // DisplayName is blank it is dropped and maxTabIdx does not advance.
                    if (string.IsNullOrEmpty(tabItem.PageSource))
                    {
                        var txtTab = VmBussFactory.CreateProjectInfoTextViewModel(CurrentProjectInfo.TemplateFileType, ProjectEditInfo, tabItem);
                        txtTab.IsInWordPage = IsInWordPage;
                        if (!string.IsNullOrWhiteSpace(txtTab.DisplayName))
                            Helper.InsertObjToList<ITabItem>(TabItems, maxTabIdx++, txtTab);
                    }
                    else
                    {
                        // A page source not listed here creates no tab.
                        switch (tabItem.PageSource)
                        {
                            case "ProjectInfoTable":
                            case "ProjectInfoTable1":
                            case "ProjectInfoTable2":
                                //公共和专业表格
                                var ProjectInfoTable = GetNewVM<ProjectInfoTableViewModel>(false);
                                string tableId;
                                tabIdSelectTableIdDict.TryGetValue(tabItem.TabId, out tableId);
                                ProjectInfoTable.Init(ProjectEditInfo, tabItem);
                                Helper.InsertObjToList<ITabItem>(TabItems, maxTabIdx++, ProjectInfoTable);
                                break;
                            case "TableImage":
                                var custTable = VmBussFactory.CreateCustTableViewModel(CurrentProjectInfo.TemplateFileType);
                                custTable.Init(ProjectEditInfo, tabItem);
                                Helper.InsertObjToList<ITabItem>(TabItems, maxTabIdx++, custTable);
                                break;
                        }
                    }
                }
            }
            // && binds tighter than ?:, so the button shows only in the Word page when there is at
            // least one tab and the first one is a text tab.
            IsSearchBtnShow = IsInWordPage && TabItems.Count > 0 && TabItems[0] is ProjectInfoTextViewModel ? Visibility.Visible : Visibility.Collapsed;
            if (!isUpdate)
            {
                // A full rebuild selects the first tab, or null if none was created. An update
                // keeps the current selection.
                SelectedTab = TabItems.FirstOrDefault();
            }
        }

        private Visibility _IsSearchBtnShow = Visibility.Collapsed;
        public Visibility IsSearchBtnShow
        {
            get { return _IsSearchBtnShow; }
            set
            {
                if (_IsSearchBtnShow == value) { return; }
                _IsSearchBtnShow = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 动态切换页面数据
        /// </summary>
        /// <param name="e"></param>
        public void TabProject_SelectionChanged(SelectionChangedEventArgs e)
        {
            // Handles only selection changes raised by the tab control itself, not
            // SelectionChanged events bubbling up from selectors inside the tabs.
            if (e.Source == e.OriginalSource)
                if (this.SelectedTab != null)
                {
                    if (e.RemovedItems.Count > 0)
                    {
                        this.GetView().CallMethod(BaseViewModel.ConfigEnv.SaveBtnFocused); //切换选项卡强制失去焦点，刷新字典值
                        // The tab being left is saved before the newly selected tab loads, so the
                        // new tab reads values already stored in ProjectEditInfo.
                        ITabItem oldSource = e.RemovedItems[0] as ITabItem;
                        if (oldSource != null)
                        {
                            SwitcherSave(oldSource);
                        }
                    }
                    // IsAssignableFrom also matches subclasses, such as those VmBussFactory may
                    // return for a template file type.
                    var selectedType = SelectedTab.GetType();//  这是被选中的 选项卡viewmodel
                    if (typeof(ProjectInfoTextViewModel).IsAssignableFrom(selectedType))
                    {
                        var txtTab = SelectedTab as ProjectInfoTextViewModel;
                        txtTab.LoadData(ProjectEditInfo);
                        IsSearchBtnShow = IsInWordPage ? Visibility.Visible : Visibility.Collapsed;
                        this.isRequiredCount = txtTab.isRequiredCount;
                    }
                    else if (typeof(ProjectInfoTableViewModel).IsAssignableFrom(selectedType))
                    {
                        ((ProjectInfoTableViewModel)SelectedTab).LoadData(ProjectEditInfo, "", Visibility.Collapsed);
                        // Table tabs reload with an empty table id here, unlike the update path in
                        // CreateTabItem, which passes the remembered id.
                        IsSearchBtnShow = Visibility.Collapsed;
                    }
                    else if (typeof(CustTableViewModel).IsAssignableFrom(selectedType))
                    {
                        ((CustTableViewModel)SelectedTab).RefreshTable();
                        IsSearchBtnShow = Visibility.Collapsed;
                    }
                }
        }


        /// <summary>
        /// 选项卡切换强制保存记录历史动态数据值到Im界面对应的自定义字段名称列表
        /// </summary>
        public void SwitcherSave(ITabItem tabItem)
        {
            // For a table tab, the specialised inner tab flushes its values first; the main
            // business layer then stores the values for the outer tab id.
            if (tabItem is ProjectInfoTableViewModel)
            {

                var specTable = ((ProjectInfoTableViewModel)tabItem).SelectedTab as ProjectSpecializedViewModel;
                if (specTable != null)
                {
                    specTable.TableTabSwitchSave();
                }
            }

            StaticObj.MainBuss.SwitcherSave(CurrentProjectInfo, ProjectEditInfo, tabItem.TabId);
        }

        /// <summary>
        /// 保存项目信息
        /// </summary>
        public void SaveProjectInfo(bool isShowDlg = true)
        {
            // Filled by MainBuss.SaveProjectInfo with the ids of edited project info items and
            // tables; they limit which Word content is refreshed later.
            List<string> editPrjInfoIds;
            List<string> editTableIds;

            #region 切换选项卡时保存一下当前的编辑中项目信息 + tabItem.TabId

            // Null when nothing is selected, in which case no tab values are flushed before
            // saving.
            var tabItem = this.SelectedTab as ITabItem;

            if (tabItem != null)
            {
                this.GetView().CallMethod(BaseViewModel.ConfigEnv.SaveBtnFocused);//保存前强制焦点转移，刷新字典里未点击行时的值
                SwitcherSave(tabItem);
            }

            #endregion

            StaticObj.MainBuss.SaveProjectInfo(CurrentProjectInfo, ProjectEditInfo, out editPrjInfoIds, out editTableIds);
            //每次保存word，备份历史记录
            DataHistoryManager.SaveHistoryData(CurrentProjectInfo);

            // With a dialog, the Word write goes to ShowSubBaseForm as a callback together with a
            // confirmation prompt. Without one it runs directly and shows no success message.
            if (isShowDlg)
            {
                ShowSubBaseForm(() => { this.SaveProjectInfoToWord(editPrjInfoIds, editTableIds); }, "未保存到word中，确认是否保存到word中？"); //保存到word中
            }
            else
            {
                SaveProjectInfoToWord(editPrjInfoIds, editTableIds, false); //自动保存到 word中
            }

            // These steps run whichever branch ran: the edit state is reset, file generation is
            // blocked until the catalog is refreshed, and the project is marked changed.
            ProjectEditInfo.ResetSaveState();
            ResetIsCanGenrateFile();
            CurrentProjectInfo.IsChangeed = true;
        }

        /// <summary>
        /// 清空标识，强制更新目录才能进行生成文件操作
        /// </summary>
        public void ResetIsCanGenrateFile()
        {
            // Fetches the existing generate-file view model instead of creating one, so the flag
            // is cleared on the instance the rest of the app uses.
            var generateBidderFileViewModel = GetVM<GenerateBidderFileViewModel>(false);
            generateBidderFileViewModel.IsCanGenrateFile = false;
        }


        public void SaveProjectInfoToWord(List<string> editPrjInfoIds, List<string> editTableIds, bool isShowDlg = true)
        {
            try
            {
                // The template configuration and Word template list are reloaded first because the
                // bookmark loop below reads WordTemplateConfigList.
                ConfigInfoManager.UpdateTemplateConfigList(CurrentProjectInfo);
                ProjectFileManager.Instance.ReloadWordTemplateList(CurrentProjectInfo);

                var editWordViewModel = GetVM<WordEditViewModel>(false);
                // The open document is saved before any bookmark replacement so its edits are on
                // disk first.
                bool hasOpenCurrentWord = editWordViewModel.WordEditView != null;
                if (hasOpenCurrentWord)
                {
                    editWordViewModel.WordEditView.SaveCurrentWord(); //保存
                }

                //重新刷新过则会重新更新所有关键词，对应的锚点也有了，直接跳过
                bool isReloadCatalogIds = false;
                // Bookmark replacement runs only when some catalog ids are pending; otherwise only
                // field and table values are refreshed further down.
                if (ProjectEditInfo.NeedReloadWordCatalogIds.Count > 0)
                {
                    //所有关键词
                    editWordViewModel.WordEditBuss.PrepareWordFieldText(CurrentProjectInfo, editPrjInfoIds);
                    editWordViewModel.WordEditBuss.PrepareWordTable(CurrentProjectInfo, editTableIds);
                    //获取此次修改的所有关联的word模板章节【表格+公共+专业】
                    var configInfoGroup = CurrentProjectInfo.WordTemplateConfigList.GroupBy(x => x.DocumentUrl).ToList();
                    foreach (var fileUrlKey in configInfoGroup.Select(x => x.Key).ToList())
                    {
                        var updateItems = new List<decimal>();
                        var replaceBookMarkDicts = new Dictionary<string, string>();
                        // For each config item, the first link level found in the pending ids wins
                        // (1, then 2, then 3), and the deepest template URL present is used.
                        // Example: a pending TemplateLinkId with TemplateUrl2 set and TemplateUrl3
                        // empty maps its bookmark to BaseDir plus TemplateUrl2. Dictionary.Add
                        // throws on a duplicate bookmark, which reaches the outer catch.
                        foreach (var item in CurrentProjectInfo.WordTemplateConfigList.Where(x => !string.IsNullOrEmpty(x.TemplateLinkId) || !string.IsNullOrEmpty(x.TemplateLinkId2) || !string.IsNullOrEmpty(x.TemplateLinkId3)))
                        {
                            if (!string.IsNullOrEmpty(item.TemplateLinkId) && ProjectEditInfo.NeedReloadWordCatalogIds.Contains(item.TemplateLinkId))
                            {
                                var templateUrl = item.TemplateUrl;
                                //二靠一的靠前的模板章节类型为table那种不需要被占位替换的链接
                                if (!string.IsNullOrEmpty(item.TemplateUrl3))
                                {
                                    //三靠一的靠前的模板章节类型为table那种不需要被占位替换的链接
                                    templateUrl = item.TemplateUrl3;
                                }
                                else if (!string.IsNullOrEmpty(item.TemplateUrl2))
                                {
                                    //二靠一的靠前的模板章节类型为table那种不需要被占位替换的链接
                                    templateUrl = item.TemplateUrl2;
                                }
                                replaceBookMarkDicts.Add(item.TemplateBookmark ?? item.BookMark, CurrentProjectInfo.BaseDir + templateUrl);
                                updateItems.Add(item.Idx);
                            }
                            else if (!string.IsNullOrEmpty(item.TemplateLinkId2) && ProjectEditInfo.NeedReloadWordCatalogIds.Contains(item.TemplateLinkId2))
                            {
                                var templateUrl = item.TemplateUrl2;
                                //三靠二的靠前的模板章节类型为table那种不需要被占位替换的链接
                                if (!string.IsNullOrEmpty(item.TemplateUrl3))
                                {
                                    //三靠一的靠前的模板章节类型为table那种不需要被占位替换的链接
                                    templateUrl = item.TemplateUrl3;
                                }
                                replaceBookMarkDicts.Add(item.TemplateBookmark2 ?? item.BookMark, CurrentProjectInfo.BaseDir + templateUrl);
                                updateItems.Add(item.Idx);
                            }
                            else if (!string.IsNullOrEmpty(item.TemplateLinkId3) && ProjectEditInfo.NeedReloadWordCatalogIds.Contains(item.TemplateLinkId3))
                            {
                                replaceBookMarkDicts.Add(item.TemplateBookmark3 ?? item.BookMark, CurrentProjectInfo.BaseDir + item.TemplateUrl3);
                                updateItems.Add(item.Idx);
                            }
                        }

                        //自身模板可能没有二靠一、三靠一等关联链接而内容有关联别人模板
                        var hasRelationVariables = CurrentProjectInfo.WordTemplateConfigList.Where(x => !string.IsNullOrEmpty(x.ContainEditTables)).ToList();
                        foreach (var reVar in hasRelationVariables)
                        {
                            var allIds = new List<decimal>();
                            CurrentProjectInfo.GetAllParentWordTemplateConfigInfo(allIds, reVar.Idx, true);
                            //若存在相关变量的同时，应进行正确词更新
                            if (allIds.Any(x => updateItems.Contains(x)))
                            {
                                var tableCodes = reVar.ContainEditTables.Split(',');
                                foreach (var code in tableCodes)
                                {
                                    if (string.IsNullOrEmpty(code)) continue;
                                    if (!replaceBookMarkDicts.ContainsKey(code))
                                    {
                                        replaceBookMarkDicts.Add(code, CurrentProjectInfo.BaseDir + reVar.DocumentUrl);
                                    }
                                }
                            }
                        }



                        //当前编辑的word，并且与修改目录所相关的，有可能自身目录一样相关切换，则以界面保存状态为优先
                        if (hasOpenCurrentWord)
                        {
                            // With the editor open, the replacement runs in the editor view and is
                            // saved right away. Otherwise the word operator opens BaseDir plus the
                            // document URL directly.
                            editWordViewModel.WordEditView.DynamicSwitchWord(CurrentProjectInfo.ValidateList, replaceBookMarkDicts, StaticObj.WordTextFieldValueCache
                                    , StaticObj.WordCheckBoxValueCache, StaticObj.WordTextFieldEmptyValueCache, StaticObj.WordTableCache, StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict);
                            editWordViewModel.WordEditView.SaveCurrentWord();
                        }
                        else
                        {
                            _wordOperate.DynamicSwitchWord(CurrentProjectInfo.BaseDir + fileUrlKey, CurrentProjectInfo.ValidateList, replaceBookMarkDicts,StaticObj.WordTextFieldValueCache,
                                StaticObj.WordCheckBoxValueCache, StaticObj.WordTextFieldEmptyValueCache, StaticObj.WordTableCache, StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict);
                        }
                    }

                    // Pending ids are cleared so the next save does not repeat the replacement,
                    // and the flag selects the full refresh below.
                    isReloadCatalogIds = true;
                    ProjectEditInfo.NeedReloadWordCatalogIds.Clear();
                }


                // Each pending field bookmark maps to BaseDir plus its relative path, added to the
                // shared cache or overwriting the entry already there.
                foreach (var item in ProjectEditInfo.NeedReloadFieldBookmark)
                {
                    StaticObj.WordRichTextFieldBookmarkCache.AddOrUpdate(item.Key,
                        CurrentProjectInfo.BaseDir + item.Value //1.更新整体
                        , (x, y) => y = CurrentProjectInfo.BaseDir + item.Value//2.更新局部
                        );
                }
                // Raised only around UpdateAllWord and lowered afterwards; if an exception is
                // thrown it stays true.
                CurrentProjectInfo.IsNeedUpdateWord = true;
                CurrentProjectInfo.WordUpdateType = BidderWordUpdateContentType.全部更新;
                // After bookmark replacement everything is refreshed (null id lists); otherwise
                // only the edited project info and tables are updated.
                if (isReloadCatalogIds) //2种情况：第一种createtab了，第二种没createtab
                    editWordViewModel.UpdateAllWord(true, null, null);
                else
                {
                    editWordViewModel.UpdateAllWord(true, editPrjInfoIds, editTableIds);
                }

                if (hasOpenCurrentWord)
                {
                    // Reloads the editor's edit information so it reflects the rewritten document.
                    editWordViewModel.WordEditView.ReloadEditInfo(false);
                }
                CurrentProjectInfo.IsNeedUpdateWord = false;
                if (isShowDlg)
                {
                    MessageBoxService.Info("保存成功，如要编辑标书文件请复制到标书编制文件夹");
                }
            }
            catch (Exception ex)
            {
                // The error is shown only when dialogs are enabled but is always logged. It is not
                // rethrown, so SaveProjectInfo still resets its state afterwards.
                if (isShowDlg)
                {
                    MessageBoxService.Error("出现错误：" + ex.Message);
                }
                LogHelper.WriteLog("保存时发生异常" + ex);
            }
        }

        /// <summary>
        /// 范围为绝对宽度GridLength
        /// </summary>
        /// <param name="paras"></param>
        /// <returns></returns>
        public override GridLength CustGridLength(List<object> paras)
        {
            // Expects exactly one key. Any other count, a null list or an unknown key gives a zero
            // width, and the two known keys give 40 or 0 pixels depending on IsInWordPage, in
            // opposite directions.
            if (paras != null && paras.Count == 1)
            {
                string para1 = paras[0].ToSafeString();
                switch (para1)
                {
                    case "searchbtn1":
                        //智审环境项目基本信息页面需要在左上角放搜索按钮
                        if (IsInWordPage)
                        {
                            return new GridLength(40);
                        }
                        return new GridLength(0);
                    case "indexcol":
                        //文本都使用数据库配置控制，表格由于加入导出行列全选的功能增加了列，特殊处理使用索引号05-智审界面以及填标界面的宽度需要再加40
                        return IsInWordPage ? new GridLength(0) : new GridLength(40);
                    default:
                        return new GridLength(0);
                }
            }

            return new GridLength(0);
        }

        /// <summary>
        ///  先通过Pid判断是否该表格需要被清空数据，并再对此判断是否包含存储了存在隐藏选项卡的页面控件中的表格索引
        /// </summary>
        /// <param name="prjFileInfo"></param>
        /// <param name="projectTables"></param>
        public void ClearProjectTableClearHide(BidderFileInfo prjFileInfo, IList<ProjectTable> projectTables)
        {
            //记录隐藏的关联表格
            var linkTableInfos = prjFileInfo.XElementConfig.XPathSelectElements("//TabTableParam/TabLinkParams/TabLinkParam[@LinkTableId!='']")
                .Select(x => new { id = XmlHelper.GetXmlAttributeValue(x, "TabId"), linkId = XmlHelper.GetXmlAttributeValue(x, "LinkId"), linkValue = XmlHelper.GetXmlAttributeValue(x, "LinkValue") }).ToList();
            // One entry per TabLinkParam with a non-empty LinkTableId, holding its tab id, the
            // project info id it depends on, and the value that shows the tab.
            if (linkTableInfos.Count > 0)
            {
                foreach (var item in linkTableInfos)
                {
                    // Links whose project info id is not present are skipped.
                    var prjInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(x => x.Id == item.linkId);
                    if (prjInfo == null) continue;
                    //隐藏的项目信息对应需判断的联动的下拉框的具体值
                    var hideTabIds = linkTableInfos.Where(x => x.linkId == item.linkId && x.linkValue != prjInfo.Value && (string.IsNullOrEmpty(prjInfo.Value) || !string.IsNullOrEmpty(x.linkValue) && (!prjInfo.Value.Split(',', '|').Contains(x.linkValue) && !x.linkValue.Split(',', '|').Contains(prjInfo.Value))))
                          .Select(x => x.id).ToList();


                    // A tab counts as hidden when its link value differs from the current value
                    // and either the current value is empty, or neither value contains the other
                    // as a comma- or pipe-separated element. Example: current "A|B" keeps link "A"
                    // visible but hides link "C"; an empty current value hides every entry with a
                    // non-empty link value.
                    if (hideTabIds.Count > 0)
                    {
                        // Only tables under a hidden tab whose code allows clearing are affected.
                        // Tables that are already empty are left unmarked, so visiting the same
                        // link id again changes nothing.
                        foreach (var x in projectTables.Where(x => ConfigEnv.IsTableCanClearData(x.Code) && hideTabIds.Any(y => y == x.Pid)).ToList())
                        {
                            if (x.TabRows != null && x.TabRows.Count > 0)
                            {
                                x.TabRows.Clear();
                                x.IsValueChange = true;
                            }
                        }
                    }
                }
            }
        }



        /// <summary>
        /// Forwards to the Word editor view of the existing WordEditViewModel, passing true.
        /// </summary>
        public void HideEditOrCheckInfo()
        {
           var wordEditViewModel = GetVM<WordEditViewModel>(false); 
           wordEditViewModel.WordEditView.HideEditOrCheckInfo(true);
        }
    }
}
