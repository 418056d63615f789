using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Interface;

namespace FileVerification.WPF.Bid.ViewModel
{
    /// <summary>
    /// 自定义表格组件: a "TableImage" tab of the project info page. CustTableView draws the tables
    /// of this tab through the region's ViewTool; its row buttons call Add/Delete/Up/Down here
    /// (region subclasses add their own actions).
    /// </summary>
    public class CustTableViewModel : BaseViewModel, ITabItem
    {
        private Visibility _tabHeaderVisibility;
        private string _tabId;
        private ProjectEditInfo _prjEditInfo;
        private ProjectTable _projectTable;
        private ThreadSafeObservableCollection<ProjectTable> _projectTableList;

        public CustTableViewModel(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(windowManager, messageBoxService)
        {
        }

        public Visibility TabHeaderVisibility
        {
            get { return _tabHeaderVisibility; }
            set { _tabHeaderVisibility = value; NotifyOfPropertyChange(nameof(TabHeaderVisibility)); }
        }

        public string TabId
        {
            get { return _tabId; }
            set { _tabId = value; NotifyOfPropertyChange(nameof(TabId)); }
        }

        public ProjectEditInfo PrjEditInfo
        {
            get { return _prjEditInfo; }
            private set { _prjEditInfo = value; NotifyOfPropertyChange(nameof(PrjEditInfo)); }
        }

        public ProjectTable ProjectTable
        {
            get { return _projectTable; }
            set { _projectTable = value; NotifyOfPropertyChange(nameof(ProjectTable)); }
        }

        public ThreadSafeObservableCollection<ProjectTable> ProjectTableList
        {
            get { return _projectTableList; }
            set { _projectTableList = value; NotifyOfPropertyChange(nameof(ProjectTableList)); }
        }

        /// <summary>
        /// Takes the tables whose Pid is this tab's id; the first is the current table.
        /// </summary>
        public virtual void Init(ProjectEditInfo prjEditInfo, ProjectInfoTabParam param)
        {
            PrjEditInfo = prjEditInfo;
            DisplayName = param.TabName;
            TabId = param.TabId;
            ProjectTableList = new ThreadSafeObservableCollection<ProjectTable>(prjEditInfo.AllProjectTableList.Where(s => s.Pid == TabId).ToList());
            ProjectTable = ProjectTableList.FirstOrDefault();
        }

        /// <summary>
        /// 重新刷新表格 (through the view, when it is an IRefreshView)
        /// </summary>
        public void RefreshTable(bool isScrollToBottom = false)
        {
            (GetView() as IRefreshView)?.RefreshView(isScrollToBottom);
        }

        /// <summary>
        /// 添加行: a new row with one cell per column of the table whose Id is given.
        /// </summary>
        public void Add(string tableId)
        {
            var projectTable = PrjEditInfo.AllProjectTableList.FirstOrDefault(s => s.Id == tableId);
            if (projectTable == null) return;
            if (projectTable.TabRows == null)
                projectTable.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
            var row = new ProjectSpecializedRowInfo { RowId = System.Guid.NewGuid().ToString() };
            var cols = new ObservableDictionary<string, ProjectSpecializedInfo>();
            foreach (var item in projectTable.TabColumns)
            {
                cols.Add(item.Id, new ProjectSpecializedInfo
                {
                    Name = item.Name,
                    Id = item.Id,
                    IsUpdateLinkBookMarkContent = item.IsUpdateLinkBookMarkContent,
                    LinkBookMarkName = item.LinkBookMarkName,
                    IsColumnNameNumberIncrement = item.IsColumnNameNumberIncrement,
                    IsSummaryColumn = item.IsSummaryColumn,
                    WordHorizontalAlignment = item.WordHorizontalAlignment,
                    WordShowIdx = item.WordShowIdx
                });
            }
            row.TabRows = cols;
            projectTable.TabRows.Add(row);
            RefreshTable(true);
        }

        /// <summary>
        /// 删除行; the parameter is JSON of the table id ("Id", "TableId" or "tableId") and "RowId".
        /// </summary>
        public void Delete(string param)
        {
            if (!MessageBoxService.YesNo("确定要删除吗?")) return;
            var rows = FindRows(param, out var row);
            if (row == null) return;
            rows.Remove(row);
            RefreshTable();
        }

        /// <summary>
        /// 上移 (a row already first stays put)
        /// </summary>
        public void Up(string param)
        {
            Move(param, -1);
        }

        /// <summary>
        /// 下移 (a row already last stays put)
        /// </summary>
        public void Down(string param)
        {
            Move(param, 1);
        }

        // ViewTool_Sj's and ViewTool_Kcsj's row buttons call the same actions by their own names.
        public void CommandAdd(string tableId) => Add(tableId);
        public void CommandDel(string param) => Delete(param);
        public void CommandUp(string param) => Up(param);
        public void CommandDwon(string param) => Down(param);
        public void AddBid(string tableId) => Add(tableId);
        public void DeleteBid(string param) => Delete(param);
        public void UpBid(string param) => Up(param);
        public void DownBid(string param) => Down(param);

        /// <summary>
        /// 确定/取消 of EmptyWindowView, when the table is opened in its own window: the caller
        /// reloads the document on true.
        /// </summary>
        public void Confirm()
        {
            WindowDialogResult = true;
            TryCloseAsync(true);
        }

        public void Cancel()
        {
            WindowDialogResult = false;
            TryCloseAsync(false);
        }

        private void Move(string param, int step)
        {
            var rows = FindRows(param, out var row);
            if (row == null) return;
            int index = rows.IndexOf(row);
            int newIndex = index + step;
            if (newIndex < 0 || newIndex >= rows.Count) return;
            rows[index] = rows[newIndex];
            rows[newIndex] = row;
            RefreshTable();
        }

        private ThreadSafeObservableCollection<ProjectSpecializedRowInfo> FindRows(string param, out ProjectSpecializedRowInfo row)
        {
            row = null;
            var ids = JsonHelper.Deserialize<Dictionary<string, string>>(param);
            if (ids == null) return null;
            // Pelterix writes Id/RowId, Kcsj TableId/RowId, Sj tableId/rowId.
            ids = new Dictionary<string, string>(ids, System.StringComparer.OrdinalIgnoreCase);
            var tableId = ids.ContainsKey("Id") ? ids["Id"] : ids["TableId"];
            var projectTable = PrjEditInfo.AllProjectTableList.FirstOrDefault(s => s.Id == tableId);
            if (projectTable?.TabRows == null) return null;
            row = projectTable.TabRows.FirstOrDefault(s => s.RowId == ids["RowId"]);
            return projectTable.TabRows;
        }
    }
}
