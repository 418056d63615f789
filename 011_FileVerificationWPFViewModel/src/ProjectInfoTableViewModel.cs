/*
 * Builds and manages the child table tabs under one project-information tab. Init records the
 * tab's identity and Fxid, and loads immediately only when the page is shown. LoadData finds the
 * ProjectTable entries whose Pid equals Fxid and wraps them in ProjectSpecializedViewModel
 * children in TabMiniItems, then picks a selected child. TabProject_SelectionChanged saves the
 * child being left when the user switches tabs. Both LoadData and the selection handler write the
 * selected child's display name into the static ProjectFileManager.ProjectTableItemName, so every
 * caller of that manager sees the last value written here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FileVerification.WPF.ViewModelBase;
using Caliburn.Micro;
using FileVerification.WPF.ViewModelBase.Interface;
using FileVerification.Common;
using FileVerification.Business.Interface;
using FileVerification.Model;
using System.Windows.Controls;
using System.Windows;
using FileVerification.WPF.ViewModel.Buss;
using FileVerification.Business.DataManager;

namespace FileVerification.WPF.ViewModel
{
    public class ProjectInfoTableViewModel : BaseViewModel, ITabItem
    {
        #region κ    ࢪ   𔘭𘂁   쉀

        private Visibility _TabHeaderVisibility;
        public Visibility TabHeaderVisibility
        {
            get { return _TabHeaderVisibility; }
            set
            {
                if (_TabHeaderVisibility != value)
                {
                    _TabHeaderVisibility = value;
                    this.OnPropertyChanged(o => o.TabHeaderVisibility);
                }
            }
        }


        private string _TabId;


        public string TabId
        {
            get { return _TabId; }
            set
            {
                // Ordinal comparison means IDs that differ only in letter case still count as a
                // change and raise a notification.
                if (!string.Equals(_TabId, value, StringComparison.Ordinal))
                {
                    _TabId = value;
                    this.OnPropertyChanged(o => o.TabId);
                }
            }
        }

        /// <summary>
        /// Tab表TabId  草稿时temp开头
        /// </summary>
        private string Fxid;

        /// <summary>
        /// Tab3
        /// </summary>
        private ThreadSafeObservableCollection<ITabItem> _TabMiniItems;
        /// <summary>
        /// Tab3
        /// </summary>
        public ThreadSafeObservableCollection<ITabItem> TabMiniItems
        {
            get { return _TabMiniItems; }
            set
            {
                if (!object.Equals(_TabMiniItems, value))
                {
                    _TabMiniItems = value;
                    this.OnPropertyChanged(o => o.TabMiniItems);
                    // SelectedTableId is computed from TabMiniItems, so replacing the collection
                    // also tells bindings to re-read it.
                    this.OnPropertyChanged(o => o.SelectedTableId);
                }
            }
        }

        /// <summary>
        /// 如意报2.0项目信息表格Tab集合
        /// </summary>
        private ThreadSafeObservableCollection<ProjectTable> _ProjectTabList;
        /// <summary>
        /// 如意报2.0项目信息表格Tab集合
        /// </summary>
        public ThreadSafeObservableCollection<ProjectTable> ProjectTabList
        {
            get { return _ProjectTabList; }
            set
            {
                if (!object.Equals(_ProjectTabList, value))
                {
                    _ProjectTabList = value;
                    this.OnPropertyChanged(o => o.ProjectTabList);
                    // Raises the notification through both the base class helper and Caliburn's
                    // NotifyOfPropertyChange, so listeners on either mechanism are updated.
                    this.NotifyOfPropertyChange(() => this.ProjectTabList);
                }
            }
        }


        private IScreen _SelectedTab;
        /// <summary>
        /// Tab3
        /// </summary>
        public IScreen SelectedTab
        {
            get { return _SelectedTab; }
            set
            {
                if (!object.Equals(_SelectedTab, value))
                {
                    _SelectedTab = value;
                    this.OnPropertyChanged(o => o.TabMiniItems);
                    this.NotifyOfPropertyChange(()=>this.SelectedTab);
                }
            }
        }
 

        /// <summary>
        /// Tab3  TabIDId
        /// </summary>
        public string SelectedTableId
        {
            get
            {
                // With nothing selected this yields an empty string rather than null.
                if (this.SelectedTab == null)
                {
                    return string.Empty;
                }
                // Matches the selected child by reference and returns its TabId, or null if the
                // selected object is not in TabMiniItems.
                return this.TabMiniItems.Where(x => x == SelectedTab)
                    .Select(x => x.TabId)
                    .FirstOrDefault();
            }
        }


        private Visibility _IsAllProjectInfoSelectedVisible;
        public Visibility IsAllProjectInfoSelectedVisible
        {
            get { return _IsAllProjectInfoSelectedVisible; }
            set
            {
                if (_IsAllProjectInfoSelectedVisible != value)
                {
                    _IsAllProjectInfoSelectedVisible = value;
                    this.OnPropertyChanged(o => o.IsAllProjectInfoSelectedVisible);
                    this.NotifyOfPropertyChange(() => this.IsAllProjectInfoSelectedVisible);
                }
            }
        }
        #endregion

        #region 构造函数

        public ProjectInfoTableViewModel(IMessageBoxService messageBoxService, IWindowManager windowManager)
             : base(windowManager, messageBoxService)
        {
            // Fxid stays at this value until Init sets it, and LoadData filters child tables by
            // it.
            this.Fxid = string.Empty;
            // The select-all checkbox starts hidden; LoadData may change this through its
            // parameter.
            this.IsAllProjectInfoSelectedVisible = Visibility.Collapsed;
        }
        #endregion

        #region 方法

        /// <summary>
        /// 初始化Tab表格
        /// </summary>
        /// <param name="projectEditInfo">项目编辑信息</param>
        /// <param name="param">Tab参数</param>
        public void Init(ProjectEditInfo projectEditInfo, ProjectInfoTabParam param)
        {
            this.DisplayName = param.TabName;
            this.TabId = param.TabId;  // 注意：Tab表的TabId Name Id这三个概念，不要搞混了
            // TempId wins when present. For example, TabId "A" with TempId empty gives Fxid "A",
            // while TabId "A" with TempId "B" gives Fxid "B".
            this.Fxid = string.IsNullOrEmpty(param.TempId) ? TabId : param.TempId; // 草稿为TabId,否则为temp+TabId(FxId或TempId都是表格Id,ProjectTable.Fxid)
            // When the page is not shown, no children are built here; a later LoadData call has to
            // build them.
            if (param.IsShowPage)
            {
                this.LoadData(projectEditInfo);
            }
        }

        /// <summary>
        /// 加载数据
        /// </summary>
        /// <param name="projectEditInfo">项目编辑信息</param>
        /// <param name="selectTableId">默认应该选中的TableId</param>
        /// <param name="isAllProjectInfoSelectedVisible">是否显示项目信息全选复选框</param>
        public void LoadData(ProjectEditInfo projectEditInfo,
                             string selectTableId = "",
                             Visibility isAllProjectInfoSelectedVisible = Visibility.Collapsed)
        {
            this.IsAllProjectInfoSelectedVisible = isAllProjectInfoSelectedVisible;
            // Each load starts from a new collection, so children from an earlier load are dropped
            // rather than merged.
            this.TabMiniItems = new ThreadSafeObservableCollection<ITabItem>();
            // Cleared first so that a load which selects nothing leaves no stale table name
            // behind.
            ProjectFileManager.ProjectTableItemName = "";

            //匹配所有子节点(通过如意报2.0表格属性FXID字段)
            IEnumerable<ProjectTable> query = projectEditInfo.AllProjectTableList.Where(a => a.Pid == this.Fxid);
            this.ProjectTabList =new ThreadSafeObservableCollection<ProjectTable>(query);
            if (this.ProjectTabList != null)
            {
                int pageShowCount = 0;
                foreach (ProjectTable tableItem in ProjectTabList)
                {
                    // A table not flagged IsSamePage always gets its own child. An IsSamePage
                    // table gets one only if no child has been created yet. For example, flags
                    // [same, same, normal] create children for the first and third tables only.
                    // Since the counter counts every created child, any IsSamePage table after the
                    // first created child is skipped.
                    if (!tableItem.IsSamePage || pageShowCount <= 0)
                    {
                        pageShowCount++;

                        ProjectSpecializedViewModel psviewmodel
                            = VmBussFactory.CreateProjectSpecializedViewModel(base.CurrentProjectInfo.TemplateFileType);

                        // An IsSamePage child receives an empty TabId. That child can then never
                        // match a non-empty selectTableId below.
                        psviewmodel.Init(projectEditInfo, new ProjectInfoTabParam()
                        {
                            TabName = tableItem.Name,
                            TabId = tableItem.IsSamePage ? "" : tableItem.Id,
                            TempId = tableItem.Pid
                        });//草稿为TabId,否则为 TempId（FxId或PId都是表格Id,例如：ProjectTable.Fxid,ProjectTableOfFiles.PId)

                        this.TabMiniItems.Add(psviewmodel);

                    }
                }
                //优先选中SelectedTableId，没有则选中TabMiniItems里的第一个表格
                if (!string.IsNullOrEmpty(selectTableId))
                {
                    var item = TabMiniItems.FirstOrDefault(x => x.TabId == selectTableId);
                    if (item != null)
                    {
                        this.SelectedTab = item;
                    }
                    else
                    {
                        this.SelectedTab = TabMiniItems.FirstOrDefault();
                    }
                }
                else
                {
                    this.SelectedTab = TabMiniItems.FirstOrDefault(); //默认选中第一个Tab表格
                }

                //初始化“项目编辑-项目信息表”下的表格,根据表格编写要求清理保存
                if (SelectedTab != null)
                {
                    // IScreen in Caliburn extends IHaveDisplayName, so this cast succeeds for any
                    // non-null SelectedTab.
                    ProjectFileManager.ProjectTableItemName = (SelectedTab as IHaveDisplayName).DisplayName;
                }
            }
        }

        /// <summary>
        /// Tab表格切换时，自动保存数据
        /// </summary>
        public void TabProject_SelectionChanged(SelectionChangedEventArgs e)
        {
            // SelectionChanged is a bubbling routed event. This guard ignores events that nested
            // selectors inside the tab content raise and that only pass through here.
            if (e.Source == e.OriginalSource)
            {
                if (this.SelectedTab != null)
                {
                    // The initial selection removes nothing, so there is no outgoing child to
                    // save.
                    if (e.RemovedItems.Count > 0)
                    {
                        FrameworkElement contentForm = GetVM<ProjectInfoViewModel>().GetView() as FrameworkElement;
                        // The project info view is invoked only once it is initialized and on
                        // screen. This call runs before the outgoing child's TableTabSwitchSave.
                        if (contentForm != null && contentForm.IsInitialized && contentForm.IsVisible)
                        {
                            contentForm.CallMethod(ConfigEnv.SaveBtnFocused);
                        }

                        // Only the first removed item is saved, and items of any other type are
                        // skipped silently.
                        ProjectSpecializedViewModel removedProjectSpecializedVM = e.RemovedItems[0] as ProjectSpecializedViewModel;
                        if (removedProjectSpecializedVM != null)
                        {
                            removedProjectSpecializedVM.TableTabSwitchSave();
                        }
                    }
                    //初始化“项目编辑-项目信息表”下的表格,根据表格编写要求清理保存
                    if (SelectedTab != null)
                    {
                        // Points the shared table name at the newly selected child after the old
                        // one has been saved.
                        ProjectFileManager.ProjectTableItemName = (SelectedTab as IHaveDisplayName).DisplayName;
                    }
                }
            }
        }


        /// <summary>
        /// Returns the Id of the first table in the current project whose Pid equals tabId, or an
        /// empty string. For example, if a table with Pid "T1" has Id "X", then GetTempId("T1")
        /// returns "X". Because the null check follows the lookup, a null tabId returns an empty
        /// string even when a table has a null Pid.
        /// </summary>
        public string GetTempId(string tabId)
        {
            string pId = "";
            ProjectTable projectTable = base.CurrentProjectInfo.ProjectTableList.FirstOrDefault(x => x.Pid == tabId);
            if (tabId != null && projectTable != null)
            {
                pId = projectTable.Id;
            }
            return pId;
        }

        #endregion

    }
}
