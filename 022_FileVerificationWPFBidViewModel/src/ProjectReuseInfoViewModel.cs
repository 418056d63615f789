/*
 * Lets the user pick which values, table rows and images to reuse from an unzipped project
 * package, and saves those picks into the current project. Init builds a shared ProjectEditInfo
 * from the supplied lists and creates one tab per configured tab parameter. Each tab reloads its
 * data from that shared object when the user selects it. SaveProjectInfo copies the selected
 * entries into a second edit info and runs their validation commands. It then saves through the
 * main business object, copies the referenced images, collects the Word catalog ids to reload, and
 * can pass on to SaveProjectInfoToWord before closing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Caliburn.Micro;
using FileVerification.Business;
using FileVerification.Business.DataManager;
using FileVerification.Business.Interface;
using FileVerification.Business.ProjectReuse;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.Bid.ViewModel.Buss;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Common;
using FileVerification.WPF.ViewModelBase.Interface;
using System.Windows.Controls;
using System.Windows;

namespace FileVerification.WPF.Bid.ViewModel
{
    public class ProjectReuseInfoViewModel : BaseViewModel
    {
        private IWordOperate _wordOperate;
        /// <summary>
        /// Root of the unzipped package, set by Init; SaveProjectInfo resolves image paths against
        /// it, so Init has to run before saving.
        /// </summary>
        private string _unzipDir;

        /// <summary>
        /// Readonly, so the instance bound to the view never changes; the TabItems setter adds
        /// items into it instead of replacing it.
        /// </summary>
        private readonly BindableCollection<ITabItem> _tabItems;
        private IScreen _selectedTab;
        private ProjectEditInfo _projectEditInfo;

        public ProjectReuseInfoViewModel(IMessageBoxService messageBoxService, IWindowManager windowManager,
            IWordOperate wordOperate) : base(windowManager, messageBoxService)
        {
            _tabItems = new BindableCollection<ITabItem>();
            _wordOperate = wordOperate;
        }


        /// <summary>
        /// Must be called before the tabs or the save are used, since CreateTabItem and
        /// SaveProjectInfo read the lists attached to ProjectEditInfo here.
        /// </summary>
        public void Init(ThreadSafeObservableCollection<ProjectNumberInfo> projectInfos,
            ThreadSafeObservableCollection<ProjectTable> projectTables, string unzipDir)
        {
            _unzipDir = unzipDir;
            // The dialog works on its own edit info from GetEditInfo(false); the save later
            // requests a separate one with true as its target.
            ProjectEditInfo = CurrentProjectInfo.GetEditInfo(false);
            ProjectEditInfo.BaseDir =  _unzipDir;
            ProjectEditInfo.AllProjectNumberList = projectInfos;
            ProjectEditInfo.AllProjectTableList = projectTables;
            // Visibility is adjusted only when a number list was supplied; a null list leaves it
            // as GetEditInfo returned it.
            if (projectInfos != null)
            {
                ProjectInfoManager.SetProjectInfoVisible(ProjectEditInfo, false);
            }

            CreateTabItem();
            // Selects the first created tab, or null when the configuration yields no tabs.
            SelectedTab = TabItems.FirstOrDefault();
        }

        public BindableCollection<ITabItem> TabItems
        {
            get { return _tabItems; }
            set
            {
                if (Equals(_tabItems, value))
                {
                    return;
                }

                // Appends the given items to the existing collection, so assigning a collection
                // adds to the current tabs instead of replacing them.
                _tabItems.AddRange(value);
                NotifyOfPropertyChange(() => TabItems);
                OnPropertyChanged();
            }
        }

        public IScreen SelectedTab
        {
            get { return _selectedTab; }
            set
            {
                if (Equals(_selectedTab, value))
                {
                    return;
                }

                _selectedTab = value;
                NotifyOfPropertyChange(() => SelectedTab);
            }
        }
        public ProjectEditInfo ProjectEditInfo
        {
            get { return _projectEditInfo; }
            set
            {
                if (Equals(_projectEditInfo, value))
                {
                    return;
                }

                _projectEditInfo = value;
                OnPropertyChanged();
            }
        }

        public void CreateTabItem()
        {
            // Clearing first lets a repeated call rebuild the tabs instead of duplicating them.
            TabItems.Clear();
            IEnumerable<ProjectInfoTabParam> projectInfoTabParams =
                ProjectReuseManager.GetProjectReuseTabParam(CurrentProjectInfo.XElementConfig, ProjectEditInfo.AllProjectNumberList, ProjectEditInfo.AllProjectTableList);
            foreach (ProjectInfoTabParam infoTabParam in projectInfoTabParams)
            {
                // A tab parameter without a PageSource becomes a text tab; one with a PageSource
                // becomes a table tab initialised over the same ProjectEditInfo.
                if (string.IsNullOrEmpty(infoTabParam.PageSource))
                {
                    var options = VmBussFactory.CreateProjectInfoTextViewModel(CurrentProjectInfo.TemplateFileType, ProjectEditInfo, infoTabParam, true);
                    // Text tabs whose DisplayName contains "设计" are not added; table tabs get no
                    // such filter.
                    if(!options.DisplayName.Contains("设计"))
                        TabItems.Add(options);
                }
                else
                {
                    ProjectInfoTableViewModel projectInfoTableViewModel = GetNewVM<ProjectInfoTableViewModel>(true);
                    projectInfoTableViewModel.Init(ProjectEditInfo, infoTabParam);
                    TabItems.Add(projectInfoTableViewModel);
                }
               
            }
        }

        public void TabProject_SelectionChanged(SelectionChangedEventArgs e)
        {
            // SelectionChanged bubbles up from nested selectors such as combo boxes inside a tab;
            // comparing Source with OriginalSource keeps only changes made on the tab control
            // itself.
            if (e.Source == e.OriginalSource && SelectedTab != null)
            {
                var _type = SelectedTab.GetType();
                // IsAssignableFrom also matches subclasses of each tab type, so derived tab view
                // models reload in the same way.
                if (typeof(ProjectInfoTextViewModel).IsAssignableFrom(_type))
                {
                    (SelectedTab as ProjectInfoTextViewModel).LoadData(ProjectEditInfo, true);
                }
                else if (typeof(ProjectInfoTableViewModel).IsAssignableFrom(_type))
                {
                    (SelectedTab as ProjectInfoTableViewModel).LoadData(ProjectEditInfo,"",Visibility.Visible);
                }
            }


        }

        public void SaveProjectInfo()
        {
            // Declining the prompt returns before anything is copied or saved.
            if (!MessageBoxService.YesNo("是否保存？"))
            {
                return;
            }
            ProjectEditInfo projectEditInfoTemp = CurrentProjectInfo.GetEditInfo(true);
            // This text view model has no tab parameter and exists only to run validation commands
            // against the temporary edit info.
            ProjectInfoTextViewModel textVmTemp =
                    VmBussFactory.CreateProjectInfoTextViewModel(CurrentProjectInfo.TemplateFileType, projectEditInfoTemp, null, false);
            //基本信息
            IEnumerable<ProjectNumberInfo> projectNumberInfos = ProjectEditInfo.AllProjectNumberList.Where(x => x.IsSelected);
            // Only selected entries are copied, matched by Id; a selected entry with no matching
            // Id in the temporary list is skipped.
            foreach (ProjectNumberInfo item in projectNumberInfos)
            {
                ProjectNumberInfo projectNumberInfo =
                        projectEditInfoTemp.AllProjectNumberList.FirstOrDefault(x => x.Id == item.Id);
                if (projectNumberInfo != null)
                {
                    projectNumberInfo.Value = item.Value;
                    // Takes the first validation entry for this Id that has a non-empty
                    // CommandName.
                    string validateCommond = projectEditInfoTemp.ValidateList.Where(x => x.Id == item.Id && !string.IsNullOrEmpty(x.CommandName)).Select(x => x.CommandName).FirstOrDefault();
                   
                    if (!string.IsNullOrEmpty(validateCommond))
                    {
                        // Command names are separated by '|': for "A|B" CallMethod runs "A" and
                        // then "B", each with the entry's Id and its new value.
                        string[] vas = validateCommond.Split('|');
                        foreach (string va in vas)
                        {
                            textVmTemp.CallMethod(va, projectNumberInfo.Id, projectNumberInfo.Value);
                        }
                    }
                    
                }
            }
            // The temporary table list is replaced by the dialog's tables that have at least one
            // selected row; tables with null TabRows drop out.
            projectEditInfoTemp.AllProjectTableList.ResetList(
                ProjectEditInfo.AllProjectTableList.Where(x => x.TabRows != null && x.TabRows.Any(y => y.IsSelected)));


            Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();
            foreach (ProjectTable item in projectEditInfoTemp.AllProjectTableList)
            {
                // Iterates over a snapshot array because unselected rows are removed from
                // item.TabRows inside this loop.
                var selItemRows = item.TabRows.ToArray();
                foreach (ProjectSpecializedRowInfo item1 in selItemRows)
                {

                    if (!item1.IsSelected)
                    {
                        item.TabRows.Remove(item1);
                        continue;
                    }

                    // Only image columns with a non-empty value are scanned; one value may list
                    // several relative paths separated by '|'.
                    foreach (var item2 in item1.TabRows.Where(x => x.Value.IsImageCol() && !string.IsNullOrEmpty(x.Value.Value)).ToList())
                    {
                        foreach (string item3 in item2.Value.Value.Split('|'))
                        {
                            // For "a.png" the code checks <unzip>\a.png, then
                            // <unzip>\Images\a.png; a path found in neither place is ignored. Each
                            // key is the full source path, so a file referenced twice is recorded
                            // once.
                            string item4 = Path.Combine(_unzipDir, item3);
                            if (File.Exists(item4))
                            {
                                if (!keyValuePairs.ContainsKey(item4))
                                {
                                    keyValuePairs.Add(item4, item3);
                                }
                            }
                            else
                            {
                                item4 = Path.Combine(_unzipDir, "Images", item3);
                                if (File.Exists(item4))
                                {
                                    if (!keyValuePairs.ContainsKey(item4))
                                    {
                                        keyValuePairs.Add(item4, item3);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Collects ids that are selected, have a validation command and whose value differs
            // from the project's stored value. This runs before SaveProjectInfoReuseInfo so that
            // the comparison still sees the old values.
            IEnumerable<string> needReloadIds = ProjectEditInfo.AllProjectNumberList.Where(x => x.IsSelected && ProjectEditInfo.ValidateList.Any(y => y.Id == x.Id && !string.IsNullOrEmpty(y.CommandName)) && CurrentProjectInfo.ProjectInfoList.Any(z => z.Id == x.Id && z.Value != x.Value)).Select(x => x.Id).Distinct();
            projectEditInfoTemp.NeedReloadWordCatalogIds.AddRange(needReloadIds);
            StaticObj.MainBuss.SaveProjectReuseInfo(CurrentProjectInfo, projectEditInfoTemp);
            // Images are copied after the save, to <BaseDir>\Images\<relative path>, keeping any
            // subfolders in the relative path.
            foreach (var item in keyValuePairs)
            {
                string tmpDir = Path.Combine(CurrentProjectInfo.BaseDir, "Images", item.Value);
                FileHelper.FileCopy(item.Key, tmpDir);
            }
            // Merges the ids into the dialog's own reload list, skipping ids already present.
            foreach (var item in projectEditInfoTemp.NeedReloadWordCatalogIds)
            {
                if (!ProjectEditInfo.NeedReloadWordCatalogIds.Contains(item))
                {
                    ProjectEditInfo.NeedReloadWordCatalogIds.Add(item);
                }
            }

            // "SetInviteTenderBase" is left out of the command rerun below.
            string[] excludeMethod = new[] { "SetInviteTenderBase" };
            WordEditViewModel wordEditViewModel = GetVM<WordEditViewModel>();
            var commandNameInfoList = CurrentProjectInfo.ValidateList.Where(x => !string.IsNullOrEmpty(x.CommandName));
            // Runs every validation command of the current project again on the Word editor's text
            // view model, passing true instead of a value. Ids with no entry in ProjectInfoList
            // are skipped.
            foreach (ValidateInfo commandNameInfo in commandNameInfoList)
            {
                ProjectNumberInfo projectNumberInfo =
                    CurrentProjectInfo.ProjectInfoList.Where(x => x.Id == commandNameInfo.Id).FirstOrDefault();
                if (projectNumberInfo == null)
                {
                    continue;
                }
                string[] commandNames = commandNameInfo.CommandName.Split('|');
                foreach (string commandName in commandNames)
                {
                    if (excludeMethod.Contains(commandName))
                    {
                        continue;
                    }
                    wordEditViewModel.PrjInfoTextVm.CallMethod(commandName, projectNumberInfo.Id, true);
                    // After each command, any catalog ids it marked for reload are merged into the
                    // dialog's list without duplicates.
                    foreach (var item in wordEditViewModel.PrjInfoTextVm.ProjectEditInfo.NeedReloadWordCatalogIds)
                    {
                        if (!ProjectEditInfo.NeedReloadWordCatalogIds.Contains(item))
                        {
                            ProjectEditInfo.NeedReloadWordCatalogIds.Add(item);
                        }
                    }
                }
            }
           
            GetVM<MembersBidViewModel>().UpdateBidderInfoToXml();
            // Prompts whether to write the updated data to Word, passing SaveProjectInfoToWord as
            // the action.
            ShowSubBaseForm(() => { SaveProjectInfoToWord(); }, "数据已更新，是否保存到word?");
            // Resets the dialog's save state, flags the project as changed and closes the dialog
            // with a true result.
            ProjectEditInfo.ResetSaveState();
            CurrentProjectInfo.IsChangeed = true;
            TryCloseAsync(true);
        }

        /// <summary>
        /// Steps run in a fixed order: refresh the template config and the Word template list, save
        /// the open document, then reload only the catalogs collected in NeedReloadWordCatalogIds.
        /// An exception stops the remaining steps and is shown to the user and written to the log.
        /// </summary>
        public void SaveProjectInfoToWord()
        {
            try
            {
                ConfigInfoManager.UpdateTemplateConfigList(CurrentProjectInfo);
                ProjectFileManager.Instance.ReloadWordTemplateList(CurrentProjectInfo);
                WordEditViewModel wordEditViewModel = GetVM<WordEditViewModel>();
                wordEditViewModel.WordEditView.SaveCurrentWord();
                wordEditViewModel.LoadWordTemplateList(ProjectEditInfo.NeedReloadWordCatalogIds);
                // IsNeedUpdateWord is true, with the full-update type, only while Init and
                // ReloadEditInfo run, and is cleared once they return normally.
                CurrentProjectInfo.IsNeedUpdateWord = true;
                CurrentProjectInfo.WordUpdateType = BidderWordUpdateContentType.全部更新;
                wordEditViewModel.Init(true);
                if (wordEditViewModel.WordEditView != null) wordEditViewModel.WordEditView.ReloadEditInfo();
                CurrentProjectInfo.IsNeedUpdateWord = false;
                MessageBoxService.Info("保存成功");
            }
            catch (Exception ex)
            {
                MessageBoxService.Error("保存错误:" + ex.Message);
                LogHelper.WriteLog("保存word  " + ex.ToString());
            }
        }
    }
}
