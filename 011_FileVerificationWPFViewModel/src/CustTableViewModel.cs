/*
 * A tab view model that lists and edits the rows of the project tables belonging to one tab. Init
 * must run first: it stores the shared ProjectEditInfo, takes the tab's name and id, and selects
 * the tables whose Pid equals that id. The row commands find a table by id in
 * PrjEditInfo.AllProjectTableList, which is every table and not just this tab's, then change that
 * table's TabRows in place and ask the view to redraw through IRefreshView. Confirm and Cancel end
 * the dialog, saving through SaveCallBack on the UI dispatcher or closing with a false result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using FileVerification.WPF.ViewModelBase;
using FileVerification.Model;
using System.Windows;
using FileVerification.Common;
using FileVerification.WPF.ViewModelBase.Common;
using FileVerification.Business.Interface;

namespace FileVerification.WPF.ViewModel
{
    /// <summary>
    /// 自定义表格组件
    /// </summary>
    public class CustTableViewModel : BaseViewModel, ViewModelBase.Interface.ITabItem
    {
        public CustTableViewModel(IWindowManager windowManager, IMessageBoxService messageBoxService) :base(windowManager, messageBoxService)
        { 
        }

        /// <summary>
        /// 标题栏可见性 
        /// </summary>
        private Visibility _tabHeaderVisibility;
        public Visibility TabHeaderVisibility
        {
            get { return _tabHeaderVisibility; }
            set
            {
                // Returning early on an equal value means rebinding the same visibility raises no
                // PropertyChanged event.
                if (this._tabHeaderVisibility == value) return;
                this._tabHeaderVisibility = value;
                this.OnPropertyChanged(() => this.TabHeaderVisibility);
            }
        }

        /// <summary>
        /// 标题Id 
        /// </summary>
        private string _tabId;
        public string TabId
        {
            get { return _tabId; }
            set
            {
                // The comparison is ordinal, so "Tab1" and "tab1" count as different ids and both
                // raise a change.
                if (string.Equals(this._tabId, value, StringComparison.Ordinal)) return;
                this._tabId = value;
                this.OnPropertyChanged(() => this.TabId);
            }
        }
        private ProjectEditInfo _prjEditInfo;
        /// <summary>
        /// Only Init assigns this, and every row command and SaveCallBack dereference it, so they
        /// depend on Init having run.
        /// </summary>
        public ProjectEditInfo PrjEditInfo
        {
            get { return _prjEditInfo; }
            private set
            {
                if (object.Equals(this._prjEditInfo, value)) return;
                this._prjEditInfo = value;
                this.OnPropertyChanged(() => this.PrjEditInfo);
            }
        }

        private ProjectTable _projectTable;
        public ProjectTable ProjectTable
        {
            get { return _projectTable; }
            set
            {
                if (object.Equals(this._projectTable, value)) return;
                this._projectTable = value;
                this.OnPropertyChanged(() => this.ProjectTable);
            }
        }

        public virtual void Init(ProjectEditInfo prjEditInfo, ProjectInfoTabParam param)
        {
            PrjEditInfo = prjEditInfo;
            this.DisplayName = param.TabName;

            this.TabId = param.TabId;

            // The tab id matches a table's Pid. For example, TabId "t1" keeps only tables with Pid
            // "t1". If none match, the list is empty and ProjectTable becomes null.
            var list = prjEditInfo.AllProjectTableList.Where(s => s.Pid == this.TabId).ToList();


            ProjectTableList = new ThreadSafeObservableCollection<ProjectTable>(list);
            // This selects the first table of the tab, or null when the tab owns no tables.
            this.ProjectTable = ProjectTableList.FirstOrDefault();
        }

        private ThreadSafeObservableCollection<ProjectTable> _projectTableList;

        public ThreadSafeObservableCollection<ProjectTable> ProjectTableList
        {
            get { return _projectTableList; }
            set
            {
                if (object.Equals(this._projectTableList, value)) return;
                this._projectTableList = value;
                this.OnPropertyChanged(() => this.ProjectTableList);
            }
        }

        /// <summary>
        /// 表格中增加行
        /// </summary>
        public void AddRow(string rowIndx)
        {
            // Despite its name, rowIndx is matched against a table Id. An unknown id makes the
            // call do nothing.
            var projectTable = PrjEditInfo.AllProjectTableList.FirstOrDefault(s => s.Id == rowIndx);
            if (projectTable == null)
                return;
            // Row collections are created lazily, so a table that has never had a row can still
            // take one here.
            if (projectTable.TabRows == null)
            {
                projectTable.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
            }
            var provinceRowInfo = new ProjectSpecializedRowInfo();
            // A fresh GUID string identifies the row. DeleteRow, UpRow and OnProjectTabDown later
            // find it by this value under the "trid" key.
            provinceRowInfo.RowId = System.Guid.NewGuid().ToString();
            var cols = new ObservableDictionary<string, ProjectSpecializedInfo>();

            // This builds one cell per column, keyed by the column Id. Each cell copies the
            // column's display and Word settings, so a new row takes the layout its table has when
            // the row is created.
            foreach (var item in projectTable.TabColumns)
            {
                var cl = new ProjectSpecializedInfo();
                cl.Name = item.Name;
                cl.Id = item.Id;
                cl.IsUpdateLinkBookMarkContent = item.IsUpdateLinkBookMarkContent;
                cl.LinkBookMarkName = item.LinkBookMarkName;
                cl.IsColumnNameNumberIncrement = item.IsColumnNameNumberIncrement;
                cl.IsSummaryColumn = item.IsSummaryColumn;
                cl.WordHorizontalAlignment = item.WordHorizontalAlignment;
                cl.WordShowIdx = item.WordShowIdx;
                cols.Add(item.Id, cl);
            }
            provinceRowInfo.TabRows = cols;
            projectTable.TabRows.Add(provinceRowInfo);
            // Passing true scrolls to the bottom, because the new row is appended at the end of
            // TabRows.
            RefreshTable(true);
            ExecuteDesignChanges(true);
        }

        /// <summary>
        /// 重新刷新表格
        /// </summary>
        /// <param name="isScrollToBottom"></param>
        public void RefreshTable(bool isScrollToBottom = false)
        {
            // Nothing happens when no view is attached yet or the view does not implement
            // IRefreshView.
            IRefreshView instance = this.GetView() as IRefreshView;
            if (instance != null) { instance.RefreshView(isScrollToBottom); }
        }

        /// <summary>
        /// 删除行
        /// </summary>
        /// <param name="rowIndexs"></param>
        public void DeleteRow(string rowIndexs)
        {
            // The user confirms before anything is parsed or looked up. Answering no leaves the
            // table untouched.
            var myresult = MessageBoxService.YesNo("确定要删除吗?");
            if (myresult == false)
            {
                return;
            }
            // The argument is a JSON object such as {"rowIndexs":"tableId","trid":"rowId"}. Both
            // keys must be present, because the Dictionary indexer throws KeyNotFoundException for
            // a missing key.
            var hastId = JsonHelper.Deserialize<Dictionary<string, string>>(rowIndexs);
            if (hastId == null)
                return;

            var projectTable = PrjEditInfo.AllProjectTableList.FirstOrDefault(s => s.Id == hastId["rowIndexs"]);

            if (projectTable == null)
                return;
            var oSpecializedRowInfo = projectTable.TabRows.FirstOrDefault(s => s.RowId == hastId["trid"]);
            if (oSpecializedRowInfo == null)
                return;
            projectTable.TabRows.Remove(oSpecializedRowInfo);
            RefreshTable();
            ExecuteDesignChanges(true);
        }
        /// <summary>
        /// 上移
        /// </summary>
        /// <param name="rowIndexs"></param>
        public void UpRow(string rowIndexs)
        {
            var hastId = JsonHelper.Deserialize<Dictionary<string, string>>(rowIndexs);
            if (hastId == null)
                return;
            var projectTable = PrjEditInfo.AllProjectTableList.FirstOrDefault(s => s.Id == hastId["rowIndexs"]);

            if (projectTable == null)
                return;
            var oSpecializedRowInfo = projectTable.TabRows.FirstOrDefault(s => s.RowId == hastId["trid"]);
            if (oSpecializedRowInfo == null)
                return;
            // This swaps the row with the one above it. For example, with rows [A,B,C], moving C
            // gives index 2 and newindex 1, which yields [A,C,B]. For the top row newindex is -1,
            // so no swap, refresh or design update happens.
            int index = projectTable.TabRows.IndexOf(oSpecializedRowInfo);
            int newindex = index - 1;
            if (newindex > -1)
            {
                var sp = projectTable.TabRows[newindex];
                projectTable.TabRows[newindex] = oSpecializedRowInfo;
                projectTable.TabRows[newindex + 1] = sp;
                RefreshTable();
                ExecuteDesignChanges(true);
            }
        }

        /// <summary>
        /// 下移
        /// </summary>
        /// <param name="rowIndexs"></param>
        public void OnProjectTabDown(string rowIndexs)
        {
            var hastId = JsonHelper.Deserialize<Dictionary<string, string>>(rowIndexs);
            if (hastId == null)
                return;
            var projectTable = PrjEditInfo.AllProjectTableList.FirstOrDefault(s => s.Id == hastId["rowIndexs"]);

            if (projectTable == null)
                return;
            var oSpecializedRowInfo = projectTable.TabRows.FirstOrDefault(s => s.RowId == hastId["trid"]);
            if (oSpecializedRowInfo == null)
                return;
            // This swaps the row with the one below it. For example, with [A,B,C], moving A gives
            // index 0 and newindex 1, which yields [B,A,C]. For the last row newindex equals
            // Count, so nothing changes.
            int index = projectTable.TabRows.IndexOf(oSpecializedRowInfo);
            int newindex = index + 1;
            if (newindex < projectTable.TabRows.Count)
            {
                var sp = projectTable.TabRows[newindex];
                projectTable.TabRows[newindex] = oSpecializedRowInfo;
                projectTable.TabRows[newindex - 1] = sp;
                RefreshTable();
                ExecuteDesignChanges(true);
            }
        }

        private void ExecuteDesignChanges(bool isAdd = false)
        {
            var vm = this.GetVM<MainViewModel>(false);
        }

        public virtual void Confirm()
        {
            // SaveCallBack is handed to ShowSubBaseForm together with a waiting message shown
            // while the save runs.
            var actionMy = new BaseViewModel.ActionMyNo(this.SaveCallBack);
            ShowSubBaseForm(actionMy, "正在保存数据,请稍后...");

        }
        public void Cancel()
        {

            // Only this tab's tables are checked for IsValueChange. Cancel on the prompt keeps the
            // dialog open, and Yes saves through Confirm, which closes with true. No, or having no
            // changes, closes with false.
            if (ProjectTableList.Any(x => x.IsValueChange))
            {
                var result = MessageBoxService.YesNoCancel("表格内容存在变更，是否保存当前更改?");
                if (result == MsgBoxResult.Cancel)
                {
                    return;
                }
                else if (result == MsgBoxResult.Yes)
                {
                    Confirm();
                    return;
                }
            }
            
            WindowDialogResult = false;
            TryCloseAsync(false);
        }


        /// <summary>
        /// 保存回调函数
        /// </summary>
        private void SaveCallBack()
        {
            // Invoke runs the block synchronously on the UI thread. The block touches the Word
            // view and closes the window, which both need that thread.
            Application.Current.Dispatcher.Invoke(() =>
            {
                List<string> setWardFieldColumnIdList;
                List<string> pdfFiledNameList;
                var bll = StaticObj.MainBuss;
                // The save runs first because it fills setWardFieldColumnIdList, which the Word
                // field text step below consumes.
                bll.SaveProjectInfo(CurrentProjectInfo, PrjEditInfo, out setWardFieldColumnIdList, out pdfFiledNameList);
                var wvm = this.GetVM<WordEditViewModel>(false);

                // Word tables are rebuilt only for this tab's table ids. Then field text is
                // rebuilt for the column ids the save reported, and finally UpdateAllWord pushes
                // the shared caches into the document.
                wvm.WordEditBuss.PrepareWordTable(CurrentProjectInfo, ProjectTableList.Select(x => x.Id).ToList());
                wvm.WordEditBuss.PrepareWordFieldText(CurrentProjectInfo, setWardFieldColumnIdList);

                wvm.WordEditView.UpdateAllWord(CurrentProjectInfo.ValidateList, StaticObj.WordTextFieldValueCache, 
                    StaticObj.WordCheckBoxValueCache, StaticObj.WordTextFieldEmptyValueCache, StaticObj.WordTableCache,
                    StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict);

                // The dialog result is set before closing, so whoever opened the dialog reads true
                // after a successful save.
                WindowDialogResult = true;
                TryCloseAsync(true);
            });
        }

        /// <summary>
        /// Loading text shown while a region table saves (CustTableViewModel_QuavoVel).
        /// </summary>
        public const string HEIGHT = "保存中... ...";

        /// <summary>
        /// Property of a table cell (ProjectSpecializedInfo) that Sl's ViewTool binds its text boxes to.
        /// </summary>
        public const string ItemKey = "Value";
    }
}
