/*
 * Backs one project-information tab: it shows a filtered set of project tables taken from a shared
 * ProjectEditInfo and edits their rows in place. Init must run first, because RefreshTable and the
 * row commands read the shared table list, TabId and TempId that Init stores. The add, bulk-add,
 * delete, move and cell-clearing handlers change the shared ProjectTable objects directly. Except
 * for single-row add and cell clearing, each then sets CurrentProjectInfo.IsNeedUpdateWord and
 * rebuilds ProjectTabList through RefreshTable so the view re-reads it. The delete and move
 * commands take a JSON string naming a table and a row, while the add commands take the table id
 * itself.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using Newtonsoft.Json;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using JsonHelper = FileVerification.Common.JsonHelper;
using Caliburn.Micro;
using FileVerification.WPF.ViewModelBase.Interface;
using FileVerification.WPF.ViewModel.Buss;

namespace FileVerification.WPF.ViewModel
{
    /// <summary>
    /// 专业工业与民用建筑信息表
    /// </summary>
    public class ProjectSpecializedViewModel:BaseViewModel, ITabItem
    {
        #region tabControl
        /// <summary>
        /// The constructor assigns Collapsed to this field directly, so no change notification is
        /// raised for the initial value.
        /// </summary>
        private Visibility _TabHeaderVisibility;    
        public Visibility TabHeaderVisibility
        {
            get { return _TabHeaderVisibility; }
            set
            {
                if (_TabHeaderVisibility == value)
                    return;
                _TabHeaderVisibility = value;
                OnPropertyChanged(() => TabHeaderVisibility);
            }
        }

        /// <summary>
        /// When empty, RefreshTable shows every table under TempId; when set, it narrows the list
        /// to the one table with this Id.
        /// </summary>
        private string _TabId;
        /// <summary>
        /// id
        /// </summary>
        public string TabId
        {
            get { return _TabId; }
            set
            {
                if (string.Equals(_TabId, value, StringComparison.Ordinal))
                    return;
                _TabId = value;
                OnPropertyChanged(() => TabId);
            }
        }

        /// <summary>
        /// Private parent id, compared against each table's Pid in RefreshTable; it is only ever
        /// set by Init.
        /// </summary>
        private string _TempId;

        /// <summary>
        /// 父ID
        /// </summary>
        private string TempId
        {
            get { return _TempId; }
            set
            {
                if (string.Equals(_TempId, value, StringComparison.Ordinal))
                    return;
                _TempId = value;
                OnPropertyChanged(() => TempId);
            }
        }
        #endregion

        /// <summary>
        /// Shared edit state that owns AllProjectTableList; every table shown or edited here is an
        /// object from that list. It stays null until Init gets a non-null param.
        /// </summary>
        protected ProjectEditInfo _projectEditInfo;

        private ProjectTable _ProjectTab;

        /// <summary>
        /// The setter raises both the BaseViewModel notification and the Caliburn.Micro
        /// NotifyOfPropertyChange for the same property.
        /// </summary>
        public ProjectTable ProjectTab
        {
            get { return _ProjectTab; }
            set
            {
                if (Equals(_ProjectTab, value))
                    return;
                _ProjectTab = value;
                OnPropertyChanged(() => ProjectTab);
                NotifyOfPropertyChange(() => ProjectTab);
            }
        }
        private ThreadSafeObservableCollection<ProjectTable> _ProjectTabList;
        /// <summary>
        /// RefreshTable replaces this collection wholesale, but the ProjectTable objects inside it
        /// are the shared ones from AllProjectTableList, so row edits made through it change the
        /// shared data.
        /// </summary>
        public ThreadSafeObservableCollection<ProjectTable> ProjectTabList
        {
            get { return _ProjectTabList; }
            set
            {
                if (Equals(_ProjectTabList, value))
                    return;
                _ProjectTabList = value;
                OnPropertyChanged(() => ProjectTabList);
                NotifyOfPropertyChange(() => ProjectTabList);
            }
        }

        /// <summary>
        /// The base constructor takes the same two services in the opposite order.
        /// </summary>
        public ProjectSpecializedViewModel(IMessageBoxService messageBoxService, IWindowManager windowManager)
            : base(windowManager, messageBoxService)
        {
            _TabHeaderVisibility = Visibility.Collapsed;
        }


        /// <summary>
        /// 初始化加载
        /// </summary>
        /// <param name="param"></param>
        public void Init(ProjectEditInfo projectEditInfo,ProjectInfoTabParam param)
        {
            // A null param returns before anything is stored, leaving _projectEditInfo null, so
            // later calls that read it would throw NullReferenceException.
            if (param == null)
                return;
            _projectEditInfo = projectEditInfo;
            
            DisplayName = param.TabName;
            
            TabId = param.TabId;
            TempId = param.TempId;

            // Must come after _projectEditInfo, TabId and TempId are set, since the filter reads
            // all three.
            RefreshTable();
        }

        public void RefreshTable()
        {
            // Example: TempId "p1" and TabId "" give every table whose Pid is "p1"; TabId "t2"
            // gives only table "t2", and an empty list if that table's Pid is not "p1". String ==
            // is an ordinal, case-sensitive comparison.
            ProjectTabList = string.IsNullOrEmpty(TabId)
                ? new ThreadSafeObservableCollection<ProjectTable>(
                    _projectEditInfo.AllProjectTableList.Where(
                        a => a.Pid == TempId).ToList())
                : new ThreadSafeObservableCollection<ProjectTable>(_projectEditInfo.AllProjectTableList.Where(
                    a => a.Pid == TempId && a.Id == TabId).ToList());
        }

        /// <summary>
        /// 一对多 列表里面添加
        /// </summary>
        /// <param name="param"></param>
        public void TabPage_AddButtonClick(object param)
        {
            // Dispatch depends only on the first displayed table's Bookmark; with no tables
            // nothing happens and no refresh runs. Branches are tested top to bottom and the first
            // match wins, so sbb090 reaches the third branch whatever the template type.
            if (ProjectTabList.Count > 0)
            {
                //投标人资质
                if (ProjectTabList[0].Bookmark == "sbb030")
                    SbbOtherQualificationsViewModel(param);
                //管理人员
                else if (ProjectTabList[0].Bookmark == "sbb040")
                    SbbSgQualificationViewModel(param);
                else if (ProjectTabList[0].Bookmark == "sbb090" ||
                    ProjectTabList[0].Bookmark == "sbb091" ||
                    ProjectTabList[0].Bookmark == "sbb084" && CurrentProjectInfo.TemplateFileType == TemplateFileType.CG_ZHPB_SX ||
                    ProjectTabList[0].Bookmark == "sbb085" && CurrentProjectInfo.TemplateFileType == TemplateFileType.CG_ZHPB_SX ||
                    ProjectTabList[0].Bookmark == "sbb086" && CurrentProjectInfo.TemplateFileType == TemplateFileType.CG_ZHPB_SX)
                {
                    // Because && binds tighter than ||, each template-type test applies only to
                    // the bookmark term beside it.
                    TabPage_AddButtonClick_QualificationsEngineers(param);
                }
                else if (ProjectTabList[0].Bookmark == "sbb030" && CurrentProjectInfo.TemplateFileType == TemplateFileType.CG_ZHPB_WORD ||
                    ProjectTabList[0].Bookmark == "sbb091" && CurrentProjectInfo.TemplateFileType == TemplateFileType.ADD_MENU_WORD ||
                    ProjectTabList[0].Bookmark == "sbb091" && CurrentProjectInfo.TemplateFileType == TemplateFileType.CG_ZHPB_XML ||
                    ProjectTabList[0].Bookmark == "sbb090" && CurrentProjectInfo.TemplateFileType == TemplateFileType.CG_ZHPB_SX ||
                    ProjectTabList[0].Bookmark == "sbb030" && CurrentProjectInfo.TemplateFileType == TemplateFileType.CG_ZHPB_SX)
                {
                    TabPage_AddButtonClick_BidderQualificationsWithEngineers(param);
                }
                else if (ProjectTabList[0].Bookmark == "sbb090" ||
                    ProjectTabList[0].Bookmark == "sbb080" ||
                    ProjectTabList[0].Bookmark == "sbb100" ||
                    ProjectTabList[0].Bookmark == "sbb130" ||
                    ProjectTabList[0].Bookmark == "sbb180")
                {
                    TabPage_AddButtonClick_QualificationsEngineers(param); //增加投标人资质及业绩 
                }
                else if (ProjectTabList[0].Bookmark == "sbb220" ||
                    ProjectTabList[0].Bookmark == "sbb090" ||
                    ProjectTabList[0].Bookmark == "sbb030")
                {
                    TabPage_AddButtonClick_BidderQualificationsWithEngineers(param);
                }
                else if (ProjectTabList[0].Bookmark == "sbb090" ||
                    ProjectTabList[0].Bookmark == "sbb180" ||
                    ProjectTabList[0].Bookmark == "sbb084" ||
                    ProjectTabList[0].Bookmark == "sbb085" ||
                    ProjectTabList[0].Bookmark == "sbb086" ||
                    ProjectTabList[0].Bookmark == "sbb230")
                {
                    TabPage_AddButtonClick_QualificationsEngineers(param);
                }
                else if (ProjectTabList[0].Bookmark == "sbb090" ||
                    ProjectTabList[0].Bookmark == "sbb030" ||
                    ProjectTabList[0].Bookmark == "sbb066")
                {
                    TabPage_AddButtonClick_BidderQualificationsWithEngineers(param);
                }
                else
                {
                    // Any bookmark not matched above adds one blank row, with param taken as the
                    // table id.
                    OnProjectTabAdd(param);
                }

              
                // Runs after a modal dialog closes or a row is added, so rows the dialog added to
                // the shared tables appear in the rebuilt list.
                RefreshTable();
            }
        }


        /// <summary>
        ///  一对多 批量添加
        /// </summary>
        /// <param name="rowIndx">父Id</param>
        public void TabPage_AddBulkButtonClick(object rowIndx)
        {
            // rowIndx is the table id, looked up across all tables and not only the displayed
            // ones.
            var projectTab = _projectEditInfo.AllProjectTableList.FirstOrDefault(a => a.Id == rowIndx.ToString());
            var win = ViewModelExtensions.GetNewVM<TextEditViewModel>();

            // Help text for the editor: cells are separated by spaces and records by line breaks.
            // Missing trailing values stay empty and surplus values are ignored.
            const string txt = @"每行数据以空格分开的信息为一行。
                每行数据用回车区分为一条记录。
                如果原表格数据列大于录入的单元行数据，则后续列值默认为空。
                如果原表格数据列小于录入的单元行数据，则多出部分录入无效。";
            win.Init(projectTab.Name, txt);
            // ShowDialog returns bool?, so a closed or cancelled dialog (false or null) abandons
            // the import.
            var flag = WindowManager.ShowDialog(win);
            if (flag != true)
                return;
            var txtContent = win.TextContent;
            if (projectTab.TabRows == null)
                projectTab.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
            // Existing rows are cleared only if the user agrees; answering no appends the imported
            // rows after the old ones.
            if (projectTab.TabRows.Count() != 0 && MessageBoxService.YesNo(@"当前表格已填写数据，是否覆盖？"))
            {
                projectTab.TabRows.Clear();
            }

            // Splitting on the characters of NewLine breaks on both '\r' and '\n', so "a b\r\nc"
            // yields "a b", "" and "c". The whitespace filter then drops the empty piece and any
            // blank lines, giving two records.
            foreach (var rowtext in txtContent.Split(Environment.NewLine.ToCharArray()).Where(x=>!String.IsNullOrWhiteSpace(x)))
            {
                
                    ProjectSpecializedRowInfo projectRowInfo = new ProjectSpecializedRowInfo();
                    projectRowInfo.RowId = Guid.NewGuid().ToString();
                    ObservableDictionary<string, ProjectSpecializedInfo> tabrow =
                        new ObservableDictionary<string, ProjectSpecializedInfo>();
                    // StringSplitOptions.None keeps empty pieces, so "a  b" with two spaces gives
                    // "a", "" and "b", and the empty cell shifts every later value one column
                    // right.
                    var strs = rowtext.Split(new []{' '} ,StringSplitOptions.None);//不sort、不移除字符串两端的空字符串
                    // Index into strs that advances only when a value is consumed by an editable
                    // column.
                    var i = 0;
                    // Columns are filled in Idx order. Every column gets an entry in the row, but
                    // only non-identity, enabled, visible columns that are not hidden in the edit
                    // view take values. Example: columns A (identity), B, C (hidden) and D with
                    // the text "x y z" give B=x and D=y, and z is dropped.
                    foreach (var col in projectTab.TabColumns.OrderBy(x=>Helper.ToInt(x.Idx)).ToList())
                    {
                        var temp = new ProjectSpecializedInfo();
                        temp.Name = col.Name;
                        temp.Id = col.Id;
                        temp.WordShowIdx = col.WordShowIdx;
                        tabrow.Add(col.Id, temp);
                        //标识列的值动态生成
                        if (col.Identity == false)
                        {
                            if (col.IsEnabled && col.IsHide == false && col.IsHideInEditView == false)
                            {
                                if (i < strs.Length)
                                {
                                    temp.Value = strs[i];
                                    i++;
                                }
                               
                            }
                        }
                    }

                    projectRowInfo.TabRows = tabrow;


                    projectTab.TabRows.Add(projectRowInfo);
            }
            // Set after the loop, even if no lines produced rows, as long as the dialog was
            // confirmed.
            CurrentProjectInfo.IsNeedUpdateWord = true;
            
            RefreshTable();
        }
        /// <summary>
        /// 一对多 列表里面删除一行 根据Id
        /// </summary>
        /// <param name="param"></param>
        public void TabPage_DelButtonClick(object param)
        {
            // Nothing is parsed or removed unless the user confirms the prompt.
            if (MessageBoxService.YesNo("是否删除？"))
            {
                // param Id 子表Id
                Dictionary<string, string> hastId = null;
                try
                {
                    // param is a JSON object holding the table "tableId" and the row "rowId". Malformed
                    // JSON is swallowed and treated like a missing row; a valid object lacking
                    // either key throws KeyNotFoundException from the indexer below.
                    hastId = JsonHelper.Deserialize<Dictionary<string, string>>(param.ToString());
                }
                catch (Exception)
                {
                }
                if (hastId == null)
                {
                    MessageBoxService.Warning("删除数据异常！");
                    return;
                }

                // The table is searched only in ProjectTabList, so tables filtered out by
                // RefreshTable cannot be targeted here.
                var tiptitle = ProjectTabList.FirstOrDefault(a => a.Id == hastId["tableId"]);
                if (tiptitle == null)
                {
                    MessageBoxService.Warning("删除数据异常！");
                    return;
                }

                var delrow = tiptitle.TabRows.FirstOrDefault(a => a.RowId == hastId["rowId"]);
                if (delrow == null)
                {
                    MessageBoxService.Warning("删除数据异常！");
                    return;
                }

                // Removes the row from the shared table object; the refresh below only rebuilds
                // the displayed list.
                tiptitle.TabRows.Remove(delrow);

                CurrentProjectInfo.IsNeedUpdateWord = true;
                RefreshTable();
            }
        }

        /// <summary>
        /// 一对多 列表里面上移一行
        /// </summary>
        /// <param name="param"></param>
        public void TabPage_UpButtonClick(object param)
        {
            // Unlike delete there is no confirmation, and every failed lookup below returns
            // silently.
            Dictionary<string, string> hastId = null;
            try
            {
                // Same JSON shape as delete: "tableId" and "rowId". Bad input here returns silently
                // with no message.
                hastId = JsonHelper.Deserialize<Dictionary<string, string>>(param.ToString());
            }
            catch (Exception)
            {
            }

            if (hastId == null)
            {
                return;
            }

            var tiptitle = ProjectTabList.FirstOrDefault(a => a.Id == hastId["tableId"]);
            if (tiptitle == null)
            {
                return;
            }

            var currow = tiptitle.TabRows.FirstOrDefault(a => a.RowId == hastId["rowId"]);
            if (currow == null)
            {
                return;
            }

            // Target index of the row above. The first row gives -1 and nothing moves. Example:
            // rows [r0, r1, r2] and r2 gives index 1; after the swap the order is [r0, r2, r1].
            var delId = tiptitle.TabRows.IndexOf(currow) - 1;
            if (delId > -1)
            {
                var temp = tiptitle.TabRows[delId];
                // The swap takes two indexer assignments, so between them currow sits in the
                // collection twice; any observer of that collection sees both changes.
                tiptitle.TabRows[delId] = currow;
                tiptitle.TabRows[delId + 1] = temp;

                CurrentProjectInfo.IsNeedUpdateWord = true;
                RefreshTable();
            }
        }

        /// <summary>
        /// 一对多 列表里面下移一行
        /// </summary>
        /// <param name="param"></param>
        public void TabPage_DownButtonClick(object param)
        {
            // Same "tableId"/"rowId" JSON shape as delete and move up; malformed input is
            // swallowed and the method returns without a message.
            Dictionary<string, string> hastId = null;
            try
            {
                hastId = JsonHelper.Deserialize<Dictionary<string, string>>(param.ToString());
            }
            catch (Exception)
            {
            }

            if (hastId == null)
            {
                return;
            }

            var tiptitle = ProjectTabList.FirstOrDefault(a => a.Id == hastId["tableId"]);
            if (tiptitle == null)
            {
                return;
            }

            var currow = tiptitle.TabRows.FirstOrDefault(a => a.RowId == hastId["rowId"]);
            if (currow == null)
            {
                return;
            }

            // Target index of the row below. The last row gives Count, which fails the check, so
            // nothing moves. Example: rows [r0, r1, r2] and r0 gives index 1, leaving [r1, r0,
            // r2].
            var delId = tiptitle.TabRows.IndexOf(currow) + 1;
            if (delId < tiptitle.TabRows.Count)
            {
                var temp = tiptitle.TabRows[delId];
                tiptitle.TabRows[delId] = currow;
                tiptitle.TabRows[delId - 1] = temp;

                CurrentProjectInfo.IsNeedUpdateWord = true;
                RefreshTable();
            }
        }

        /// <summary>
        /// 一对多 列表里面添加行
        /// </summary>
        /// <param name="rowIndx"></param>
        public void OnProjectTabAdd(object rowIndx)
        {
            // Looks the table up in all tables by id, the same lookup the bulk import uses.
            var projectTab = _projectEditInfo.AllProjectTableList.FirstOrDefault(a => a.Id == rowIndx.ToString());

            if (projectTab == null)
            {
                // Uses the same warning text as the delete handler.
                MessageBoxService.Warning("删除数据异常！");
                return;
            }

            if (projectTab.TabRows == null)
                projectTab.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();

            ProjectSpecializedRowInfo projectRowInfo = new ProjectSpecializedRowInfo();
            projectRowInfo.RowId = Guid.NewGuid().ToString();
            ObservableDictionary<string, ProjectSpecializedInfo> tabrow =
                new ObservableDictionary<string, ProjectSpecializedInfo>();
            // Columns are taken in stored order, not sorted by Idx as in the bulk import. Every
            // cell keeps its default value, including identity columns.
            foreach (var col in projectTab.TabColumns)
            {
                var temp = new ProjectSpecializedInfo();
                temp.Name = col.Name;
                temp.Id = col.Id;
                temp.WordShowIdx = col.WordShowIdx;
                tabrow.Add(col.Id, temp);

            }

            projectRowInfo.TabRows = tabrow;


            projectTab.TabRows.Add(projectRowInfo);
            // No RefreshTable here; TabPage_AddButtonClick refreshes after calling this.
            CurrentProjectInfo.IsNeedUpdateWord = true;
        }

        /// <summary>
        /// 投标人资质
        /// </summary>
        /// <param name="un"></param>
        void SbbOtherQualificationsViewModel(object un)
        {
            // The four dialog helpers share one pattern: create a view model, pass the shared edit
            // info and param as a string, and show it modally. Each ignores the dialog result, and
            // the caller refreshes afterwards.
            var vm = GetNewVM<QualificationsViewModel>();
            vm.Init(_projectEditInfo, un.ToString());
            WindowManager.ShowDialog(vm);
        }

        /// <summary>
        /// 投标人资质及业绩
        /// </summary>
        /// <param name="un"></param>
        void TabPage_AddButtonClick_BidderQualificationsWithEngineers(object un)
        {
            // The factory picks the concrete view model from the current template file type.
            var vm = VmBussFactory.CreateBidderQualificationsWithEngineersViewModel(CurrentProjectInfo.TemplateFileType);
            vm.Init(_projectEditInfo, un.ToString());
            WindowManager.ShowDialog(vm);
        }

        /// <summary>
        /// 投标人资质与项目经理 
        /// </summary>
        /// <param name="un"></param>
        void TabPage_AddButtonClick_QualificationsEngineers(object un)
        {
            // Like the previous helper, the concrete view model comes from the factory and depends
            // on CurrentProjectInfo.TemplateFileType.
            var vm = VmBussFactory.CreateQualificationsEngineersViewModel(CurrentProjectInfo.TemplateFileType);
            vm.Init(_projectEditInfo, un.ToString());
            WindowManager.ShowDialog(vm);
        }

        /// <summary>
        /// 管理人员
        /// </summary>
        /// <param name="un"></param>
        void SbbSgQualificationViewModel(object un)
        {
            var vm = GetNewVM<SgQualificationViewModel>();
            vm.Init(_projectEditInfo, un.ToString());
            WindowManager.ShowDialog(vm);
        }


        /// <summary>
        /// 异表头形式保存,主要用于界面表格互相有计算关系的场景
        /// </summary>
        public virtual void TableTabSwitchSave()
        {
            
        }

        /// <summary>
        /// 处理专项施工的出并类型，改变等级时清空
        /// </summary>
        /// <param name="rowId"></param>
        /// <param name="selectItem"></param>
        public virtual void ZcjzsLevelChanged(string rowId, string selectItem)
        {
            // Looks only at the first displayed table and finds the row by RowId. The row's "col8"
            // cell is then set to an empty string.
            var thisRow=ProjectTabList.FirstOrDefault().TabRows.FirstOrDefault(x=>x.RowId==rowId);
            thisRow.TabRows["col8"].Value = "";

            // Wraps the same tables in a new collection instance and assigns it, so the setter
            // raises both notifications and bindings re-read the list, including the cleared cell.
            ProjectTabList = new ThreadSafeObservableCollection<ProjectTable>(ProjectTabList);

        }

    }
}
