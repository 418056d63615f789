/*
 * Shows one project's tables as editable tabs, then saves the edits and pushes them into the Word
 * documents. Init filters the project's tables, builds one specialised view model per visible
 * table and selects a tab. Leaving a tab saves the tab that was left. Confirm runs WaitConfirmOk
 * behind a waiting form, and Cancel may route to it. WaitConfirmOk saves through
 * StaticObj.MainBuss, copies changed numbers and tables back into ProjectInfoViewModel, rebuilds
 * linked Word documents when catalog ids are pending, refreshes the caches and the open Word view,
 * then closes the dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.Bid.ViewModel.Buss;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;
using FileVerification.WPF.ViewModelBase.Interface;

namespace FileVerification.WPF.Bid.ViewModel
{
    public class WordTablesViewModel : BaseViewModel
    {
        /// <summary>
        /// Backing field for Title; the setter compares with ordinal equality so that assigning the
        /// same text raises no change notification.
        /// </summary>
        string _title;
        IWordOperate _wordOperate;
        string _pId;
        /// <summary>
        /// Optional single table id from Init. When set, only that table is loaded, and it is also
        /// passed to SwitcherSave.
        /// </summary>
        string _tabId;
        /// <summary>
        /// Word-preparation helper created for the project's template file type; WaitConfirmOk uses
        /// it to rebuild table and field caches after saving.
        /// </summary>
        WordeEditVmBussBase _wordEditVmBess;
        /// <summary>
        /// Ids of the tables that got a tab, in tab order. When no dynamic switch happened, they
        /// limit which tables PrepareWordTable rebuilds.
        /// </summary>
        List<string> _editTableIds = new List<string>();
        /// <summary>
        /// Stays null until Init runs, so Cancel and Confirm rely on Init having been called first.
        /// </summary>
        List<ProjectTable> _allTableTabInOneProject = null;
        ProjectEditInfo _projectEditInfo;

        public string Title
        {
            get { return _title; }
            set
            {
                if (string.Equals(_title, value, StringComparison.Ordinal))
                {
                    return;
                }

                _title = value;
                OnPropertyChanged("Title");
            }
        }

        public WordTablesViewModel(IWindowManager windowManager, IMessageBoxService messageBoxService, IWordOperate wordOperate)
            : base(windowManager, messageBoxService)
        {
            _wordOperate = wordOperate;
            // CurrentProjectInfo is read during construction, so the base class must already have
            // a current project here.
            this._wordEditVmBess = VmBussFactory.CreateWordEditBuss(this.CurrentProjectInfo.TemplateFileType, base.WindowManager, base.MessageBoxService);
        }

        /// <summary>
        /// selectItemIdx is a tab index, not an index into the table list, because tables skipped
        /// as IsSamePage do not count. If it is out of range, the first tab is selected instead.
        /// </summary>
        public void Init(ProjectEditInfo projectEditInfo, string title, string pId, string tableId = "", int selectItemIdx = 0)
        {
            _projectEditInfo = projectEditInfo;
            _pId = pId;
            _tabId = tableId;

            Title = title;
            if (string.IsNullOrEmpty(_tabId))
            {
                // With no table id, every table of the project whose Pid matches is taken, in list
                // order.
                _allTableTabInOneProject = projectEditInfo.AllProjectTableList.Where(a => a.Pid == _pId).ToList();
            }
            else
            {
                // With a table id, the filter also matches Id, so normally at most one table
                // remains.
                _allTableTabInOneProject = projectEditInfo.AllProjectTableList.Where(a => a.Pid == _pId && a.Id == _tabId).ToList();
            }

            TabItems.Clear();
            _editTableIds.Clear();
            // Only the first IsSamePage table gets a tab, and later ones are skipped. Example:
            // A(false), B(true), C(true), D(false) gives tabs A, B and D at indices 0, 1 and 2.
            bool hadShowOne = false;
            int i = 0;
            foreach (var item in _allTableTabInOneProject)
            {
                if (item.IsSamePage && hadShowOne)
                {
                    continue;
                }
                if (item.IsSamePage)
                {
                    hadShowOne = item.IsSamePage;
                }

                var projectSpecializedViewModel = VmBussFactory.CreateProjectSpecializedViewModel(this.CurrentProjectInfo.TemplateFileType);

                // The tab name is the table name, plus "-" and the remark when a remark is
                // present. TempId carries the project id.
                projectSpecializedViewModel.Init(projectEditInfo, new ProjectInfoTabParam()
                {
                    TabName = string.IsNullOrEmpty(item.Remark) ? item.Name : item.Name + "-" + item.Remark,
                    TabId = item.Id,
                    TempId = _pId
                });
                TabItems.Add(projectSpecializedViewModel);

                _editTableIds.Add(item.Id);

                // When a table id was given, the selection moves to that table's tab, whatever
                // index the caller passed.
                if (!string.IsNullOrEmpty(_tabId) && item.Id == _tabId)
                {
                    selectItemIdx = i;
                }

                // Headers show only when more than one table was loaded. A lone table instead
                // appends its remark to the dialog title, for example "Title-Remark".
                if (_allTableTabInOneProject.Count > 1)
                {
                    projectSpecializedViewModel.TabHeaderVisibility = Visibility.Visible;
                }
                else if (!string.IsNullOrEmpty(item.Remark))
                {
                    Title = Title + "-" + item.Remark;
                }
                // i counts only tables that produced a tab, so it stays aligned with TabItems.
                i++;
            }

            if (TabItems.Count > selectItemIdx)
            {
                SelectedTab = TabItems[selectItemIdx];
            }
            else
            {
                SelectedTab = TabItems[0];
            }
        }

        BindableCollection<ITabItem> _tabItems = new BindableCollection<ITabItem>();

        public BindableCollection<ITabItem> TabItems
        {
            get { return _tabItems; }
            set
            {
                // Assigning the same collection does nothing. Otherwise the existing collection
                // keeps its identity and its contents are replaced, so bindings to the original
                // instance keep working.
                if (Equals(_tabItems, value))
                {
                    return;
                }

                if (_tabItems != null)
                {
                    _tabItems.Clear();
                    _tabItems.AddRange(value);
                }

                OnPropertyChanged("TabItems");
            }
        }

        IScreen _selectedTab;

        public IScreen SelectedTab
        {
            get { return _selectedTab; }
            set
            {
                if (!Equals(_selectedTab, value))
                {
                    _selectedTab = value;
                    OnPropertyChanged("SelectedTab");
                }
            }
        }

        public void TabProject_SelectionChanged(SelectionChangedEventArgs e)
        {
            // Reacts only to the tab control's own event, not to selection events bubbling up from
            // controls inside a tab. It also needs a tab being left (RemovedItems non-empty), so
            // the first selection does nothing.
            if (e.Source == e.OriginalSource && SelectedTab != null && e.RemovedItems.Count > 0)
            {
                // Focus moves to the save button through a method on the view before the tab that
                // was left is saved.
                this.GetView().CallMethod(ConfigEnv.SaveBtnFocused);

                var firstItemProjectSpecializedViewModel = e.RemovedItems[0] as ProjectSpecializedViewModel;
                if (firstItemProjectSpecializedViewModel != null)
                {
                    firstItemProjectSpecializedViewModel.TableTabSwitchSave();
                }
            }
        }

        public void Confirm()
        {
            // The waiting form shows a processing message while WaitConfirmOk runs.
            ShowSubBaseForm(WaitConfirmOk, "正在处理表格...请稍后！");
        }

        public void Cancel()
        {
            // The prompt appears only when a loaded table has IsValueChange set. Cancel keeps the
            // dialog open, Yes saves through Confirm, and No falls through and closes without
            // saving.
            if (_allTableTabInOneProject.Any(a => a.IsValueChange))
            {
                var result = MessageBoxService.YesNoCancel("是否保存当前表单？");
                if (result == MsgBoxResult.Cancel)
                {
                    return;
                }
                else if (MsgBoxResult.Yes == result)
                {
                    Confirm();
                    return;
                }
            }

            TryCloseAsync(false);
        }

        void WaitConfirmOk()
        {
            // All the work runs through the WPF dispatcher, because it touches view models and the
            // Word view.
            Application.Current.Dispatcher.Invoke(() =>
            {
                // ProjectInfoViewModel holds the edit state shared with the main window. Changed
                // values are copied into it, and its NeedReload collections decide what is
                // rebuilt.
                var projectInfoVm = this.GetVM<ProjectInfoViewModel>(false);

                var curTabItemSpecializedViewModel = SelectedTab as ProjectSpecializedViewModel;
                if (curTabItemSpecializedViewModel != null)
                {
                    // The selected tab never triggers a selection change, so it is saved here,
                    // before MainBuss persists the data.
                    curTabItemSpecializedViewModel.TableTabSwitchSave();
                }
                //更新数据
                StaticObj.MainBuss.SwitcherSave(CurrentProjectInfo, _projectEditInfo, _tabId);
                // changeIds comes back from SaveProjectTable; it later limits the field-text
                // rebuild when no dynamic switch happened.
                var changeIds = StaticObj.MainBuss.SaveProjectTable(CurrentProjectInfo, _projectEditInfo, _allTableTabInOneProject);
                //更新工程编辑信息值
                foreach (var item in _projectEditInfo.AllProjectNumberList.Where(x => x.IsValueChange).ToList())
                {
                    // Each changed number is written into both the main edit info and
                    // CurrentProjectInfo.ProjectInfoList, matched by Id; an id missing from either
                    // list is skipped.
                    var n = projectInfoVm.ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.Id == item.Id);
                    if (n != null)
                    {
                        n.Value = item.Value;
                    }

                    n = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.Id == item.Id);

                    if (n != null)
                    { n.Value = item.Value; }
                }

                FileVerification.Business.DataManager.ConfigInfoManager.UpdateTemplateConfigList(CurrentProjectInfo);

                //重新加载模板
                FileVerification.Business.DataManager.ProjectFileManager.Instance.ReloadWordTemplateList(CurrentProjectInfo);

                WordEditViewModel wordEditVm = this.GetVM<WordEditViewModel>(false);
                // The Word view counts as loaded only if its view exists. When it is not loaded,
                // documents are changed through _wordOperate instead.
                bool isHadLoadWordEdit = wordEditVm.WordEditView != null;
                if (isHadLoadWordEdit)
                {
                    wordEditVm.WordEditView.SaveCurrentWord();
                }

                bool hadDynamicSwitch = false;
                //判断是否需要动态重新加载Word
                if (projectInfoVm.ProjectEditInfo.NeedReloadWordCatalogIds.Count > 0)
                {
                    // One pass for each distinct DocumentUrl. updateDics is rebuilt from the whole
                    // config list on every pass, and the pass's URL is used only on the
                    // _wordOperate branch.
                    foreach (var item in CurrentProjectInfo.WordTemplateConfigList.GroupBy(x => x.DocumentUrl).Select(x => x.Key).ToList())
                    {
                        //所有属于联动文档的单元格
                        Dictionary<string, string> updateDics = new Dictionary<string, string>();
                        var updateItems = new List<Decimal>();
                        // The link ids are checked in order 1, 2, 3, and only the first one found
                        // in NeedReloadWordCatalogIds counts for a config.
                        foreach (var wordTempleate in CurrentProjectInfo.WordTemplateConfigList.Where(x => !string.IsNullOrEmpty(x.TemplateLinkId) || !String.IsNullOrEmpty(x.TemplateLinkId2) || !string.IsNullOrEmpty(x.TemplateLinkId3)))
                        {
                            if (!string.IsNullOrEmpty(wordTempleate.TemplateLinkId) && projectInfoVm.ProjectEditInfo.NeedReloadWordCatalogIds.Contains(wordTempleate.TemplateLinkId))
                            {
                                string docUrl = wordTempleate.TemplateUrl;
                                // For link 1, the document is chosen from TemplateUrl3, then
                                // TemplateUrl2, then TemplateUrl. Link 2 prefers TemplateUrl3 over
                                // TemplateUrl2, and link 3 uses TemplateUrl3.
                                if (!string.IsNullOrEmpty(wordTempleate.TemplateUrl3))
                                {
                                    docUrl = wordTempleate.TemplateUrl3;
                                }
                                else if (!string.IsNullOrEmpty(wordTempleate.TemplateUrl2))
                                {
                                    docUrl = wordTempleate.TemplateUrl2;
                                }

                                // The key is the link-specific template bookmark, or BookMark when
                                // that is null. Dictionary.Add throws if two matching configs give
                                // the same key.
                                updateDics.Add(wordTempleate.TemplateBookmark ?? wordTempleate.BookMark, this.CurrentProjectInfo.BaseDir + docUrl);

                                // The Idx of each matched config is recorded so that configs
                                // nested under it can be found below.
                                updateItems.Add(wordTempleate.Idx);
                            }
                            else if (!string.IsNullOrEmpty(wordTempleate.TemplateLinkId2) && projectInfoVm.ProjectEditInfo.NeedReloadWordCatalogIds.Contains(wordTempleate.TemplateLinkId2))
                            {
                                string docUrl = wordTempleate.TemplateUrl2;
                                if (!string.IsNullOrEmpty(wordTempleate.TemplateUrl3))
                                {
                                    docUrl = wordTempleate.TemplateUrl3;
                                }

                                updateDics.Add(wordTempleate.TemplateBookmark2 ?? wordTempleate.BookMark, this.CurrentProjectInfo.BaseDir + docUrl);

                                updateItems.Add(wordTempleate.Idx);
                            }
                            else if (!string.IsNullOrEmpty(wordTempleate.TemplateLinkId3) && projectInfoVm.ProjectEditInfo.NeedReloadWordCatalogIds.Contains(wordTempleate.TemplateLinkId3))
                            {
                                updateDics.Add(wordTempleate.TemplateBookmark3 ?? wordTempleate.BookMark, this.CurrentProjectInfo.BaseDir + wordTempleate.TemplateUrl3);
                                updateItems.Add(wordTempleate.Idx);
                            }
                        }

                        //所有包含要更新内容的单元格
                        foreach (var wordTempleate in CurrentProjectInfo.WordTemplateConfigList.Where(x => !string.IsNullOrEmpty(x.ContainEditTables)).ToList())
                        {
                            var parentWTCs = new List<Decimal>();
                            // Collects the Idx values of this config's parents. If any parent was
                            // matched above, this config's embedded tables are reloaded as well.
                            CurrentProjectInfo.GetAllParentWordTemplateConfigInfo(parentWTCs, wordTempleate.Idx, true);
                            if (parentWTCs.Any(x => updateItems.Contains(x)))
                            {
                                // ContainEditTables is a comma list of table ids. Empty entries
                                // and ids already in updateDics are skipped, so "T1,,T2" adds T1
                                // and T2 mapped to this config's DocumentUrl.
                                var editTableIds = wordTempleate.ContainEditTables.Split(',');
                                foreach (var tableId in editTableIds)
                                {
                                    if (!string.IsNullOrEmpty(tableId) && !updateDics.ContainsKey(tableId))
                                    {
                                        updateDics.Add(tableId, CurrentProjectInfo.BaseDir + wordTempleate.DocumentUrl);
                                    }
                                } 
                            }
                        }

                        if (isHadLoadWordEdit)
                        {
                            wordEditVm.WordEditView.DynamicSwitchWord(CurrentProjectInfo.ValidateList, updateDics, StaticObj.WordTextFieldValueCache, StaticObj.WordCheckBoxValueCache, StaticObj.WordTextFieldEmptyValueCache, StaticObj.WordTableCache, StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict, loadFromWebServer: false);

                            // The open document is saved after every switch, so the next pass
                            // works on the saved content.
                            wordEditVm.WordEditView.SaveCurrentWord();
                        }
                        else
                        {
                            _wordOperate.DynamicSwitchWord(CurrentProjectInfo.BaseDir + item, CurrentProjectInfo.ValidateList, updateDics, StaticObj.WordTextFieldValueCache, StaticObj.WordCheckBoxValueCache, StaticObj.WordTextFieldEmptyValueCache, StaticObj.WordTableCache, StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict);
                        }
                    }

                    hadDynamicSwitch = true;
                    // The pending catalog ids are cleared only after every document pass, so a
                    // throw above leaves them set for the next confirm.
                    projectInfoVm.ProjectEditInfo.NeedReloadWordCatalogIds.Clear();
                }

                foreach (var item in projectInfoVm.ProjectEditInfo.NeedReloadFieldBookmark)
                {
                    // The add path and the update path store the same value, BaseDir plus the
                    // bookmark's path, so the cache always ends with the current path.
                    StaticObj.WordRichTextFieldBookmarkCache.AddOrUpdate(item.Key, CurrentProjectInfo.BaseDir + item.Value, (x, y) => { y = this.CurrentProjectInfo.BaseDir + item.Value; return y; });
                }

                //更新数值到Word
                //重新加载表格
                if (hadDynamicSwitch)
                {
                    //将模板中的word全部重新加载
                    _wordEditVmBess.PrepareWordTable(CurrentProjectInfo, null);
                    // After a dynamic switch, null is passed instead of the edited ids, because
                    // whole documents may have changed.
                    _wordEditVmBess.PrepareWordFieldText(CurrentProjectInfo, null);
                }
                else
                {
                    _wordEditVmBess.PrepareWordTable(CurrentProjectInfo, _editTableIds);
                    // Without a switch, only the tables shown here and the fields SaveProjectTable
                    // reported are prepared.
                    _wordEditVmBess.PrepareWordFieldText(CurrentProjectInfo, changeIds);
                }

                foreach (var table in _allTableTabInOneProject.Where(x => x.IsValueChange))
                {
                    var t = projectInfoVm.ProjectEditInfo.AllProjectTableList.FirstOrDefault(x => x.Id == table.Id);
                    if (t != null)
                    {
                        t.IsUnion = table.IsUnion;
                        // Changed tables are copied back by Id. A null TabRows stays null, and an
                        // empty one becomes a new empty collection.
                        if (table.TabRows == null)
                        {
                            t.TabRows = null;
                        }
                        else if (table.TabRows.Count == 0)
                        {
                            t.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                        }
                        else if (t.GetHashCode() == table.GetHashCode())
                        {
                            // When the hash codes match, the same rows collection is assigned.
                            // Otherwise a JSON round trip makes an independent copy of the rows.
                            t.TabRows = table.TabRows;
                        }
                        else
                        {
                            var tr = JsonHelper.Serialize(table.TabRows);
                            t.TabRows = JsonHelper.Deserialize<ThreadSafeObservableCollection<ProjectSpecializedRowInfo>>(tr);
                        }
                    }
                }

                if (isHadLoadWordEdit)
                {
                    try
                    {
                        //重点更新了值到Word里面
                        wordEditVm.WordEditView.UpdateAllWord(CurrentProjectInfo.ValidateList, StaticObj.WordTextFieldValueCache, StaticObj.WordCheckBoxValueCache, StaticObj.WordTextFieldEmptyValueCache, StaticObj.WordTableCache, StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict);
                    }
                    catch (Exception ex)
                    {
                        // A failure while updating the open document is shown to the user, and the
                        // steps after it still run.
                        MessageBoxService.Error(ex.Message);
                    }
                }


                if (isHadLoadWordEdit)
                {
                    // The edit info is reloaded only when the Word view exists; afterwards the
                    // dialog closes with a true result.
                    wordEditVm.WordEditView.ReloadEditInfo(false);
                }

                TryCloseAsync(true);
            });
        }
    }
}
