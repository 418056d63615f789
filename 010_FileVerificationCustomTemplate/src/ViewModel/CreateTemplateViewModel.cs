/*
 * View model for a tabbed window that builds a new product template. The constructor creates the
 * tab collection and calls CreateTabItem, which makes five child screens that share the
 * TemplateFileInfo read from the base-info screen. TabProject_SelectionChanged checks the tab
 * being left before it lets the selection move, using _currentTab, which the SelectedTab setter
 * keeps in step. Confirm checks the tabs again with their first argument set to true and merges
 * the field selections into the table list. It then closes this window and opens a
 * TemplateEditViewModel dialog that saves the template once its view has loaded.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Interface;

namespace FileVerification.CustomTemplate.ViewModel
{
    public class CreateTemplateViewModel : BaseViewModel
    {
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        public CreateTemplateViewModel(IWindowManager windowManager,
            IMessageBoxService messageBoxService) : base(windowManager, messageBoxService)
        {
            // TabItems must exist before CreateTabItem runs, because that method clears it and
            // inserts into it.
            TabItems = new BindableCollection<ITabItem>();
            Title = "创建产品模板";
            CreateTabItem();
        }

        private string title;
        /// <summary>
        /// 标题
        /// </summary>
        public string Title
        {
            get { return title; }
            set
            {
                if (Equals(title, value)) return;
                title = value;
                NotifyOfPropertyChange(() => Title);
            }
        }

        private TemplateInfo templateInfo;

        /// <summary>
        /// 方案模板
        /// </summary>
        public TemplateInfo TemplateInfo
        {
            get { return templateInfo; }
            set
            {
                if (Equals(templateInfo, value)) return;
                templateInfo = value;
                NotifyOfPropertyChange(() => TemplateInfo);
            }
        }

        /// <summary>
        /// 投标方式
        /// </summary>
        private List<string> _tenderWayList;
        public List<string> TenderWayList
        {
            get { return _tenderWayList; }
            set
            {
                if (Equals(_tenderWayList, value)) return;
                _tenderWayList = value;
                NotifyOfPropertyChange(() => TenderWayList);
            }
        }

        /// <summary>
        /// 项目类型
        /// </summary>
        private List<string> _projectTypeList;
        public List<string> ProjectTypeList
        {
            get { return _projectTypeList; }
            set
            {
                if (Equals(_projectTypeList, value)) return;
                _projectTypeList = value;
                NotifyOfPropertyChange(() => ProjectTypeList);
            }
        }

        /// <summary>
        /// 保存检查
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        public void Confirm()
        {
            // The checks run in a fixed order: base info, chapters, attached file types. The first
            // one that fails moves the selection to its tab and stops the save, so later tabs are
            // not checked.
            if (!TemplateBaseInfoVm.Confirm(true, false))
            {
                SelectedTab = TemplateBaseInfoVm;
                return;
            }
            if (!ChapterListViewModel.Confirm(true))
            {
                SelectedTab = ChapterListViewModel;
                return;
            }
            //投标文件格式
            if (!AttachFileTypeViewModel.Confirm(true))
            {
                SelectedTab = AttachFileTypeViewModel;
                return;
            }
            //大纲目录
            FieldListViewModel.Confirm(true);
            //检查列表
            TableListViewModel.SelectList.AddRange(FieldListViewModel.SelectList
                .Where(x => !TableListViewModel.SelectList.Any(y => y.Id == x.Id)));
            TableListViewModel.Confirm(true);

            // The edit view model is fully set up before this window closes, because the callback
            // below and the dialog both use it after that.
            var templateEditVm = GetNewVM<TemplateEditViewModel>();
            templateEditVm.Init(TemplateBaseInfoVm.TemplateInfo, _curTemplateFileInfo);
            // AfterViewLoaded runs once the edit view exists, so InitTemplateWord can reach
            // TemplateEditView before the template file is saved.
            templateEditVm.AfterViewLoaded = () =>
            {
                templateEditVm.TemplateEditView.InitTemplateWord(_curTemplateFileInfo);
                //保存模板
                templateEditVm.SaveTemplateFile(false, "");
            };
            //关闭当前窗体
            TryCloseAsync(true);
            // This callback reloads the template list and then shows the edit dialog through the
            // application dispatcher. That keeps the dialog on the UI thread even if
            // ShowSubBaseForm runs the callback on another thread.
            ShowSubBaseForm(() =>
            {
                GetVM<TemplateListViewModel>().ReLoadTemplateList();
                Application.Current.Dispatcher.Invoke(() => WindowManager.ShowDialog(templateEditVm));
            }, "编辑产品模板");
        }
        /// <summary>
        /// 取消
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        public void Cancel()
        {
            // Closes with false and does nothing else, so the child screens' changes are not
            // confirmed or saved.
            TryCloseAsync(false);
        }

        #region 标签

        private BindableCollection<ITabItem> tabItems;
        public BindableCollection<ITabItem> TabItems
        {
            get
            {
                return tabItems;
            }
            set
            {
                if (Equals(tabItems, value))
                {
                    return;
                }
                tabItems = value;
                NotifyOfPropertyChange(() => TabItems);
                NotifyOfPropertyChange(() => TabItems);
            }
        }

        private IScreen _selectedTab;
        public IScreen SelectedTab
        {
            get { return _selectedTab; }
            set
            {
                if (Equals(_selectedTab, value))
                {
                    return;
                }
                // _currentTab is updated together with the selection, because
                // TabProject_SelectionChanged compares against it to find the tab being left.
                _currentTab = value;
                _selectedTab = value;
                this.NotifyOfPropertyChange(() => SelectedTab);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        public void CreateTabItem()
        {
            // Clearing first means a repeat call replaces the five tabs with new child screens
            // instead of adding more.
            TabItems.Clear();
            var i = 0;
            //基本信息
            TemplateBaseInfoVm = GetNewVM<TemplateBaseInfoViewModel>();
            // Each child screen gets a ButtonRowHeight of 0 while it is hosted as a tab. This
            // window's Confirm and Cancel drive the saving instead.
            TemplateBaseInfoVm.ButtonRowHeight = 0;
            TabItems.InsertObjToList(i++, TemplateBaseInfoVm);
            ChapterListViewModel = GetNewVM<ChapterListViewModel>();
            // The TemplateFileInfo is read right after the base-info screen is created. The other
            // four tabs are initialised with it, and Confirm later passes it to the edit view
            // model.
            _curTemplateFileInfo = TemplateBaseInfoVm.TemplateFileInfo;
            ChapterListViewModel.ButtonRowHeight = 0;
            ChapterListViewModel.Init(_curTemplateFileInfo);
            TabItems.InsertObjToList(i++, ChapterListViewModel);
            //目录
            FieldListViewModel = GetNewVM<FieldListViewModel>();
            FieldListViewModel.ButtonRowHeight = 0;
            FieldListViewModel.Init(_curTemplateFileInfo);
            TabItems.InsertObjToList(i++, FieldListViewModel);
            //检查列表
            TableListViewModel = GetNewVM<TableListViewModel>();
            TableListViewModel.ButtonRowHeight = 0;
            TableListViewModel.Init(_curTemplateFileInfo);
            TabItems.InsertObjToList(i++, TableListViewModel);
            //投标文件
            AttachFileTypeViewModel = GetNewVM<AttachFileTypeViewModel>();
            AttachFileTypeViewModel.ButtonRowHeight = 0;
            AttachFileTypeViewModel.Init(_curTemplateFileInfo);
            TabItems.InsertObjToList(i++, AttachFileTypeViewModel);
        }


        /// <summary>
        /// _currentTab records the tab the user is leaving, and SelectionChanged checks it before
        /// switching.
        /// </summary>
        private IScreen _currentTab;
        private TemplateBaseInfoViewModel TemplateBaseInfoVm;
        private ChapterListViewModel ChapterListViewModel;
        private FieldListViewModel FieldListViewModel;
        private TableListViewModel TableListViewModel;
        private AttachFileTypeViewModel AttachFileTypeViewModel;
        private TemplateFileInfo _curTemplateFileInfo;

        /// <summary>
        /// While this flag is set, further SelectionChanged calls do nothing. This covers calls
        /// caused by resetting SelectedTab inside the handler.
        /// </summary>
        private bool isTabBusy;

        /// <summary>
        /// 标签改变事件
        /// </summary>
        /// <param name="currentVm"></param>
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        public void TabProject_SelectionChanged(object currentVm)
        {
            // Selecting the current tab again skips all checks.
            if (_currentTab == currentVm) return;
            if (!isTabBusy)
            {
                try
                {
                    isTabBusy = true;
                    // Only the tab being left is checked, here with the first argument set to
                    // false. If base info, chapters or attached file types fail, the selection is
                    // forced back and the requested tab is not shown.
                    if (_currentTab == TemplateBaseInfoVm)
                    {
                        if (!TemplateBaseInfoVm.Confirm(false, false))
                        {
                            SelectedTab = TemplateBaseInfoVm;
                            return;
                        }
                    }
                    else if (_currentTab == ChapterListViewModel)
                    {
                        if (!ChapterListViewModel.Confirm(false))
                        {
                            SelectedTab = ChapterListViewModel;
                            return;
                        }
                    }
                    else if (_currentTab == FieldListViewModel)
                    {
                        FieldListViewModel.Confirm(false);
                    }
                    else if (_currentTab == TableListViewModel)
                    {
                        TableListViewModel.Confirm(false);
                    }
                    else if (_currentTab == AttachFileTypeViewModel)
                    {
                        if (!AttachFileTypeViewModel.Confirm(false))
                        {
                            SelectedTab = AttachFileTypeViewModel;
                            return;
                        }
                    }
                    // If currentVm is not an ITabItem, the as cast gives null and SelectedTab
                    // becomes null.
                    SelectedTab = currentVm as ITabItem;
                    if (SelectedTab == FieldListViewModel)
                    {
                        // Each time the field list is entered, it is initialised again from the
                        // shared template file info.
                        FieldListViewModel.Init(_curTemplateFileInfo);
                    }

                }
                finally
                {
                    // The flag is cleared in finally, so it is reset even after the early returns
                    // or an exception from a Confirm call.
                    isTabBusy = false;
                }
            }
        }

        #endregion
    }
}
