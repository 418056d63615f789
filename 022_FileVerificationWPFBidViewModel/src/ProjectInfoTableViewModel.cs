/*
 * Holds the table tabs of one project page. Init sets the tab's name and TabId, and picks the page
 * id used for filtering: TempId when it is set, otherwise TabId. It loads data only when
 * IsShowPage is true. LoadData rebuilds TabMiniItems from the tables whose Pid equals that page
 * id. It creates one ProjectSpecializedViewModel per kept table through VmBussFactory, then
 * selects a tab. The static ProjectFileManager.ProjectTableItemName is shared state that holds the
 * selected tab's DisplayName. It is cleared on every load and updated on load and when the
 * selection changes. Switching tabs tells the tab being left to save.
 */
using FileVerification.Business.DataManager;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Interface;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using Caliburn.Micro;
using FileVerification.WPF.Bid.ViewModel.Buss;
using System.Windows;

namespace FileVerification.WPF.Bid.ViewModel
{
    /// <summary>
    /// ProjectInfoTableViewModel
    /// </summary>
    public class ProjectInfoTableViewModel : BaseViewModel, ITabItem
    {
        public ProjectInfoTableViewModel(IMessageBoxService messageBoxService, IWindowManager windowManager)
            : base(windowManager, messageBoxService)
        {
            // Until Init runs, the page id is empty, so LoadData would keep only the tables whose
            // Pid is the empty string.
            projectPageId = string.Empty;
            isAllProjectInfoSelectedVisibility = Visibility.Collapsed;
        }

        /// <summary>
        /// TabHeaderVisibility
        /// </summary>
        private Visibility tabheaderVisibility;

        public Visibility TabHeaderVisibility
        {
            get { return this.tabheaderVisibility; }
            set
            {
                if (this.tabheaderVisibility == value)
                {
                    return;
                }
                this.tabheaderVisibility = value;
                this.OnPropertyChanged(DHOeoJovsKrtSglJZN.K7cnHpJMlGNrlu6bQ9.UZRBSjJj26);
            }
        }

        /// <summary>
        /// TabId
        /// </summary>
        private string tabId;

        public string TabId
        {
            get { return this.tabId; }
            set
            {
                // Uses an ordinal comparison, so ids that differ only in case count as different.
                if (string.Equals(this.tabId, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.tabId = value;

                this.OnPropertyChanged(DHOeoJovsKrtSglJZN.K7cnHpJMlGNrlu6bQ9.hw1B9olbjC);
            }
        }

        /// <summary>
        ///  TabItems
        /// </summary>
        private ThreadSafeObservableCollection<ITabItem> tabMiniItems;

        public ThreadSafeObservableCollection<ITabItem> TabMiniItems
        {
            get { return this.tabMiniItems; }
            set
            {
                if (Equals(this.tabMiniItems, value))
                {
                    return;
                }
                this.tabMiniItems = value;

                // Raises two notifications, and the first of them is also raised by the
                // SelectedTab setter.
                this.OnPropertyChanged(DHOeoJovsKrtSglJZN.K7cnHpJMlGNrlu6bQ9.aRHBhPPG8P);
                this.OnPropertyChanged(DHOeoJovsKrtSglJZN.K7cnHpJMlGNrlu6bQ9.MVWBKriwoo);
            }
        }

        /// <summary>
        /// ProjectTabList
        /// </summary>
        private ThreadSafeObservableCollection<ProjectTable> projectTabList;

        public ThreadSafeObservableCollection<ProjectTable> ProjectTabList
        {
            get { return this.projectTabList; }
            set
            {
                if (Equals(this.projectTabList, value))
                {
                    return;
                }

                this.projectTabList = value;

                // Raises notifications through both OnPropertyChanged and Caliburn's
                // NotifyOfPropertyChange.
                this.OnPropertyChanged(DHOeoJovsKrtSglJZN.K7cnHpJMlGNrlu6bQ9.SZ1Bf1J079);

                this.NotifyOfPropertyChange(() => this.ProjectTabList);
            }
        }

        /// <summary>
        /// SelectedTab
        /// </summary>
        private IScreen selectedTab;

        public IScreen SelectedTab
        {
            get { return this.selectedTab; }
            set
            {
                if (Equals(this.selectedTab, value))
                {
                    return;
                }
                this.selectedTab = value;

                this.OnPropertyChanged(DHOeoJovsKrtSglJZN.K7cnHpJMlGNrlu6bQ9.aRHBhPPG8P);

                this.NotifyOfPropertyChange(TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(7420));
            }
        }

        /// <summary>
        /// SelectedTableId
        /// </summary>
        public string SelectedTableId
        {
            get
            {
                if (this.SelectedTab == null)
                {
                    return string.Empty;
                }

                // The == compares references, so a selected tab that is not in TabMiniItems yields
                // null rather than an empty string.
                return TabMiniItems.Where(a => a == this.SelectedTab).Select(x => x.TabId).FirstOrDefault();
            }
        }

        private Visibility isAllProjectInfoSelectedVisibility;

        public Visibility IsAllProjectInfoSelectedVisible
        {
            get { return this.isAllProjectInfoSelectedVisibility; }
            set
            {
                if (isAllProjectInfoSelectedVisibility == value)
                {
                    return;
                }

                this.isAllProjectInfoSelectedVisibility = value;

                this.OnPropertyChanged(DHOeoJovsKrtSglJZN.K7cnHpJMlGNrlu6bQ9.X0IyzKPPUw);

                this.NotifyOfPropertyChange(() => this.IsAllProjectInfoSelectedVisible);
            }
        }

        /// <summary>
        /// tableId
        /// </summary>
        private string projectPageId;

        /// <summary>
        /// Init
        /// </summary>
        public void Init(ProjectEditInfo projectEditInfo, ProjectInfoTabParam param)
        {
            this.DisplayName = param.TabName;
            TabId = param.TabId;
            // For example, TempId "" and TabId "T1" give the page id "T1", while TempId "P9" gives
            // "P9" whatever TabId is.
            this.projectPageId = string.IsNullOrEmpty(param.TempId) ? TabId : param.TempId;
            if (param.IsShowPage)
            {
                this.LoadData(projectEditInfo);
            }
        }

        /// <summary>
        /// LoadData
        /// </summary>
        public void LoadData(ProjectEditInfo projectEditInfo, string selectTableId = "", Visibility isAllProjectInfoSelectedVisible=Visibility.Collapsed)
        {
            this.IsAllProjectInfoSelectedVisible = isAllProjectInfoSelectedVisible;

            // Replacing the collection with a new instance means repeated loads never pile up
            // tabs, and the setter always notifies because the new instance differs from the old
            // one.
            TabMiniItems = new ThreadSafeObservableCollection<ITabItem>();

            // Cleared first, so the shared name stays empty if no tab ends up selected.
            ProjectFileManager.ProjectTableItemName = "";

            IEnumerable<ProjectTable> paging = projectEditInfo.AllProjectTableList.Where(a => a.Pid == this.projectPageId);

            this.ProjectTabList = new ThreadSafeObservableCollection<ProjectTable>(paging);

            if (this.ProjectTabList != null)
            {
                int i = 0;
                foreach (ProjectTable projpage in this.ProjectTabList)
                {
                    // i counts the tabs added so far, so an IsSamePage table gets a tab only when
                    // it comes first. For tables [A same, B, C same], A and B get tabs and C is
                    // skipped. For [B, A same], only B gets a tab.
                    if (projpage.IsSamePage && i > 0)
                    {
                        continue;
                    }

                    i++;
                    // The template file type of the current project decides which specialized view
                    // model the factory builds for each tab.
                    var pageType = this.CurrentProjectInfo.TemplateFileType;
                    ProjectSpecializedViewModel vmRe = VmBussFactory.CreateProjectSpecializedViewModel(pageType);

                    // The tab name is just Name when Remark is empty, otherwise Name plus a
                    // looked-up separator plus Remark. Same-page tables get an empty TabId.
                    ProjectInfoTabParam model = new ProjectInfoTabParam()
                    {
                        TabName =
                            string.IsNullOrEmpty(projpage.Remark) ? projpage.Name : projpage.Name + TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(10946) + projpage.Remark,
                        TabId = projpage.IsSamePage ? "" : projpage.Id,
                        TempId = projpage.Pid
                    };

                    vmRe.Init(projectEditInfo, model);
                    this.TabMiniItems.Add(vmRe);
                }

                if (!string.IsNullOrEmpty(selectTableId))
                {
                    // A selectTableId that matches no tab leaves SelectedTab as it was.
                    ITabItem item = this.TabMiniItems.FirstOrDefault(x => x.TabId == selectTableId);
                    if (item != null)
                    {
                        this.SelectedTab = item;
                    }
                }
                else
                {
                    // With no tabs, this sets SelectedTab to null, and the shared name stays
                    // empty.
                    this.SelectedTab = this.TabMiniItems.FirstOrDefault();
                }

                if (this.SelectedTab != null)
                {
                    ProjectFileManager.ProjectTableItemName = this.SelectedTab.DisplayName;
                }
            }
        }

        /// <summary>
        /// TabProject_SelectionChanged
        /// </summary>
        public void TabProject_SelectionChanged(SelectionChangedEventArgs e)
        {
            // Acts only on events raised by this tab control itself, so selection changes bubbling
            // up from nested selectors are ignored.
            if (e.Source == e.OriginalSource)
            {
                if (this.SelectedTab != null)
                {
                    // RemovedItems is empty when nothing was selected before, and then there is no
                    // previous tab to save.
                    if (e.RemovedItems.Count > 0)
                    {
                        // Calls the view method named by ConfigEnv.SaveBtnFocused before the tab
                        // being left saves.
                        this.GetVM<ProjectInfoViewModel>().GetView().CallMethod(ConfigEnv.SaveBtnFocused);

                        // The as-cast gives null for tabs of other types, and then the save is
                        // skipped.
                        ProjectSpecializedViewModel spec = e.RemovedItems[0] as ProjectSpecializedViewModel;

                        if (spec != null)
                        {
                            spec.TableTabSwitchSave();
                        }
                    }

                    if (this.SelectedTab != null)
                    {
                        // Records the newly selected tab's DisplayName in the shared static.
                        ProjectFileManager.ProjectTableItemName = this.SelectedTab.DisplayName;
                    }
                }
            }
        }
    }
}
