/*
 * Builds and runs a dialog for reusing project information, where a user picks project number
 * values and table rows to carry into the current project. Init takes a working edit copy from
 * CurrentProjectInfo, attaches the full number and table lists to it, and fills TabItems with a
 * text or table view model for each tab parameter. Switching tabs reloads the chosen tab from that
 * shared ProjectEditInfo. SaveProjectInfo copies only the selected entries into a second edit
 * copy, runs their configured commands, saves, and gathers the Word catalog ids to reload. It then
 * offers to sync the report through SaveProjectInfoToWord and closes.
 */
using Caliburn.Micro;
using FileVerification.Business;
using FileVerification.Business.DataManager;
using FileVerification.Business.Interface;
using FileVerification.Business.ProjectReuse;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModel.Buss;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Common;
using FileVerification.WPF.ViewModelBase.Interface;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace FileVerification.WPF.ViewModel
{
    /// <summary>
    /// 项目信息复用视图模型
    /// </summary>
    public class ProjectReuseInfoViewModel : BaseViewModel
    {
        #region 1、Fields

        /// <summary>
        /// Used by no method in this class; it is only stored by the constructor.
        /// </summary>
        private readonly IWordOperate _wordOperate;
        /// <summary>
        /// Created once in the constructor and never replaced, so views bound to TabItems keep the
        /// same collection instance.
        /// </summary>
        private readonly BindableCollection<ITabItem> _tabItems;
        private IScreen _selectedTab = null;
        /// <summary>
        /// The working edit copy that every tab view model is given, so values and row selections
        /// made in any tab meet here before saving.
        /// </summary>
        private ProjectEditInfo _projectEditInfo;
        #endregion

        #region 2、Constructors
        public ProjectReuseInfoViewModel(
            IMessageBoxService messageBoxService,
            IWindowManager windowManager,
            IWordOperate wordOperate)
            : base(windowManager, messageBoxService)
        {
            // The collection is readonly, so the TabItems setter appends to it instead of swapping
            // it.
            _tabItems = new BindableCollection<ITabItem>();
            this._wordOperate = wordOperate;
        }

        #endregion

        #region 4、Methods

        /// <summary>
        /// 窗体加载时执行的方法
        /// </summary>
        public void Init(ThreadSafeObservableCollection<ProjectNumberInfo> projectInfos, ThreadSafeObservableCollection<ProjectTable> projectTables)
        {
            // GetEditInfo(false) gives the copy edited in this dialog; the save path asks for a
            // separate copy with true.
            ProjectEditInfo = CurrentProjectInfo.GetEditInfo(false);
            ProjectEditInfo.AllProjectNumberList = projectInfos;
            ProjectEditInfo.AllProjectTableList = projectTables;

            // The visibility change is skipped when no number list was passed in.
            if (projectInfos != null)
            {
                ProjectInfoManager.SetProjectInfoVisible(ProjectEditInfo, false);
            }

            // The tabs must be built after both lists are attached, since CreateTabItem reads them
            // from ProjectEditInfo.
            CreateTabItem();
            //默认选中第一个标签页
            SelectedTab = TabItems.FirstOrDefault();
        }

       

        /// <summary>使运行项目栏 绑定</summary>
        /// <value>The tab items.</value>
        public BindableCollection<ITabItem> TabItems
        {
            get { return _tabItems; }

            set
            {
                // Assigning a different collection adds its items to the existing ones without
                // clearing them first, so assigning twice duplicates tabs.
                if (!Equals(_tabItems, value))
                {
                    _tabItems.AddRange(value);
                    NotifyOfPropertyChange(() => TabItems);
                    OnPropertyChanged(StaticObj.PropName.Items);
                }
            }
        }

        /// <summary>当前Tab项</summary>
        public IScreen SelectedTab
        {
            get { return _selectedTab; }

            set
            {
                if (!Equals(_selectedTab, value))
                {
                    _selectedTab = value;
                    NotifyOfPropertyChange("SelectedTab");
                }
            }
        }

        public ProjectEditInfo ProjectEditInfo
        {
            get => _projectEditInfo;
            set
            {
                if (!Equals(_projectEditInfo, value))
                {
                    _projectEditInfo = value;
                    OnPropertyChanged(StaticObj.PropName.ProjectEditInfo);
                }
            }
        }

        /// <summary>
        /// 创建标签页
        /// </summary>
        public void CreateTabItem()
        {
            // Clearing first lets this be called again without tabs piling up.
            TabItems.Clear();

            var paramList = ProjectReuseManager.GetProjectReuseTabParam(CurrentProjectInfo.XElementConfig,
                ProjectEditInfo.AllProjectNumberList, ProjectEditInfo.AllProjectTableList);

            foreach (ProjectInfoTabParam tabParam in paramList)
            {
                // A tab parameter with no PageSource becomes a text tab, and one with a PageSource
                // becomes a table tab.
                if (string.IsNullOrEmpty(tabParam.PageSource))
                {
                    ProjectInfoTextViewModel vm = VmBussFactory.CreateProjectInfoTextViewModel(CurrentProjectInfo.TemplateFileType, ProjectEditInfo,
                        tabParam, true);
                    // A text tab whose display name contains the NullWordNumber marker is dropped
                    // and never shown.
                    if (vm.DisplayName.Contains(StaticObj.NullWordNumber))
                    {
                        continue;
                    }

                    TabItems.Add(vm);
                }
                else
                {
                    ProjectInfoTableViewModel vm = GetNewVM<ProjectInfoTableViewModel>(true);

                    vm.Init(ProjectEditInfo, tabParam);
                    TabItems.Add(vm);
                }
            }

            // 处理编写项目特殊的初始化方法
            StaticObj.UnusualBuss.BeforeLoadQuickEditTabItem(CurrentProjectInfo, this);
        }

        /// <summary>
        /// 标签项切换时事件
        /// </summary>
        /// <param name="e"></param>
        public void TabProject_SelectionChanged(SelectionChangedEventArgs e)
        {
            // Comparing Source with OriginalSource skips SelectionChanged events that bubble up
            // from controls nested inside a tab, such as lists or combo boxes, so only the tab
            // strip itself triggers a reload.
            if (e.Source == e.OriginalSource && SelectedTab != null)
            {
                // Each tab kind has its own LoadData signature, so the call is chosen by the
                // runtime type; tabs of any other type are left as they are.
                Type t = SelectedTab.GetType();
                if (typeof(ProjectInfoTextViewModel).IsAssignableFrom(t))
                {
                    (SelectedTab as ProjectInfoTextViewModel).LoadData(ProjectEditInfo, true);
                }
                else if (typeof(ProjectInfoTableViewModel).IsAssignableFrom(t))
                {
                    (SelectedTab as ProjectInfoTableViewModel).LoadData(ProjectEditInfo, "", Visibility.Visible);
                }
                else if (typeof(DetailEvaluateViewModel).IsAssignableFrom(t))
                {
                    (SelectedTab as DetailEvaluateViewModel).LoadData(ProjectEditInfo, false);
                }
            }
        }

        /// <summary>
        /// 保存项目信息
        /// </summary>
        public void SaveProjectInfo()
        {
            if (!MessageBoxService.YesNo("是否确认保存文档信息？"))
            {
                return;
            }

            // A separate edit copy receives the chosen values, so ProjectEditInfo, which holds the
            // user's selections, is not used as the save target.
            var prjInfo = CurrentProjectInfo.GetEditInfo(true);

            // 保存值到projectinfo及运行时对象
            ProjectInfoTextViewModel prjInfoTextVM =  VmBussFactory.CreateProjectInfoTextViewModel(CurrentProjectInfo.TemplateFileType, prjInfo, null, false);

            // The view model gets no tab parameter, and it is used here only to run the named
            // commands against prjInfo.
            prjInfoTextVM.ProjectEditInfo = prjInfo;

            // 遍历所有项目信息
            foreach (var item in ProjectEditInfo.AllProjectNumberList.Where(x => x.IsSelected))
            {
                // Entries selected in the dialog but missing from the saved copy's list are
                // skipped.
                var node = prjInfo.AllProjectNumberList.FirstOrDefault(x => x.Id == item.Id);
                if (node != null)
                {
                    node.Value = item.Value;
                    // 根据项目编号查询标签页项目对象，如果存在，则调用项目信息对象的保存方法
                    string commandName = prjInfo.ValidateList.Where(x => x.Id == item.Id && !string.IsNullOrEmpty(x.CommandName)).Select(x => x.CommandName).FirstOrDefault();
                    if (!string.IsNullOrEmpty(commandName))
                    {
                        foreach (var command in commandName.Split('|'))
                        {
                            prjInfoTextVM.CallMethod(command, node.Id, node.Value);
                        }
                    }

                }
            }

            // Only tables with at least one selected row are kept; tables whose TabRows is null
            // are left out here.
            prjInfo.AllProjectTableList.ResetList(ProjectEditInfo.AllProjectTableList.Where(x => x.TabRows != null && x.TabRows.Any(y => y.IsSelected)));

            // 移除标记为不保存的行,保留选中的行
            foreach (var item in prjInfo.AllProjectTableList)
            {
                // Rows are removed while iterating over an array snapshot, since removing from
                // TabRows while enumerating it directly would throw.
                foreach (var row in item.TabRows.ToArray())
                {
                    if (!row.IsSelected)
                    {
                        item.TabRows.Remove(row);
                        continue;
                    }
                }
            }

            // This runs before SaveProjectReuseInfo, so an id is added only if it is selected, has
            // a command, and its new value differs from the value CurrentProjectInfo still holds.
            var allTabIds = ProjectEditInfo.AllProjectNumberList
                .Where(x => x.IsSelected
                    && ProjectEditInfo.ValidateList.Any(y => y.Id == x.Id && !string.IsNullOrEmpty(y.CommandName))
                    && CurrentProjectInfo.ProjectInfoList.Any(z => z.Id == x.Id && z.Value != x.Value))
                .Select(x => x.Id).Distinct();
            prjInfo.NeedReloadWordCatalogIds.AddRange(allTabIds);

            // 保存到项目文件
            StaticObj.MainBuss.SaveProjectReuseInfo(CurrentProjectInfo, prjInfo);

            // The ids are merged into ProjectEditInfo without duplicates, because
            // SaveProjectInfoToWord reloads Word catalogs from that list.
            foreach (var id in prjInfo.NeedReloadWordCatalogIds)
            {
                if (!ProjectEditInfo.NeedReloadWordCatalogIds.Contains(id))
                {
                    ProjectEditInfo.NeedReloadWordCatalogIds.Add(id);
                }
            }

            // 处理外观检查呈现特殊方法
            var excuteNameList = new string[] { "RecordProjectCheckDateToLog" };
            // Commands are re-run for every validate entry with a command in the current project,
            // not just the selected ones, and each is passed true as its value.
            WordEditViewModel wordEditVM = GetVM<WordEditViewModel>();
            foreach (var commandNameInfo in CurrentProjectInfo.ValidateList.Where(x=>!string.IsNullOrEmpty(x.CommandName)))
            {
                ProjectNumberInfo item = CurrentProjectInfo.ProjectInfoList.Where(x => x.Id == commandNameInfo.Id).FirstOrDefault();
                // Validate entries with no matching project info item have no id to run against
                // and are skipped.
                if (item == null)
                {
                    continue;
                }
                foreach (var commandName in commandNameInfo.CommandName.Split('|'))
                {
                    //此处添加 处理指令
                    if (!excuteNameList.Contains(commandName))
                    {
                        // Running a command can add reload ids to the Word editor's own edit info,
                        // so those ids are merged back after each call.
                        wordEditVM.PrjInfoTextVm.CallMethod(commandName, item.Id, true);
                        foreach (var ids in wordEditVM.PrjInfoTextVm.ProjectEditInfo.NeedReloadWordCatalogIds)
                        {
                            if (!ProjectEditInfo.NeedReloadWordCatalogIds.Contains(ids))
                            {
                                ProjectEditInfo.NeedReloadWordCatalogIds.Add(ids);
                            }
                        }
                    }
                }
            }
            // The sync to Word runs only through this confirmation; after it, the edit state is
            // reset and the dialog closes either way.
            ShowSubBaseForm(delegate ()
            {
                SaveProjectInfoToWord();
            }, "是否将保存的项目信息同步到报告中？");

            //重置编辑状态
            ProjectEditInfo.ResetSaveState();
            CurrentProjectInfo.IsChangeed = true;
            TryCloseAsync(true);
        }

        /// <summary>
        /// 保存项目信息到Word
        /// </summary>
        public void SaveProjectInfoToWord()
        {
            // All failures are caught, shown to the user, and logged, so a failed sync does not
            // abort the close in SaveProjectInfo.
            try
            {
                ConfigInfoManager.UpdateTemplateConfigList(CurrentProjectInfo);
                // The template config and list are refreshed first, so the Word editor reloads
                // from the updated templates.
                ProjectFileManager.Instance.ReloadWordTemplateList(CurrentProjectInfo);

                var wordEditViewModel = GetVM<WordEditViewModel>();
                // The open document is saved before its catalogs are reloaded, so unsaved edits in
                // it are not lost.
                wordEditViewModel.WordEditView.SaveCurrentWord();
                wordEditViewModel.LoadWordTemplateList(ProjectEditInfo.NeedReloadWordCatalogIds);
                // IsNeedUpdateWord is set only around the Word editor's Init and cleared after the
                // project info view model is refreshed, so those calls can see that a basic
                // project info update is under way.
                CurrentProjectInfo.IsNeedUpdateWord = true;
                CurrentProjectInfo.WordUpdateType = BidderWordUpdateContentType.项目基本信息;
                wordEditViewModel.Init(true, false);
                wordEditViewModel.WordEditView?.ReloadEditInfo();
                var vmProjectInfo = GetVM<ProjectInfoViewModel>();
                vmProjectInfo.Init(vmProjectInfo.IsInWordPage, false);
                CurrentProjectInfo.IsNeedUpdateWord = false;
                MessageBoxService.Info("保存信息成功！");
            }
            catch (Exception ex)
            {
                // Only the message text goes into the dialog, and the full exception goes into the
                // log.
                MessageBoxService.Error("保存信息到Word时发生错误：" + ex.Message);
                LogHelper.WriteLog("保存信息到Word时发生错误：" + ex);
            }
        }
        #endregion
    }
}
