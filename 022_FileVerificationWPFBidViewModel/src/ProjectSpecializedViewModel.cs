/*
 * A view model for one tab of table editing. Init stores the shared ProjectEditInfo and the tab's
 * ids, and RefreshTable rebuilds ProjectTabList by filtering AllProjectTableList on TempId and, if
 * set, TabId. The button handlers add a blank row, paste rows in bulk from a text dialog, delete a
 * row, or move a row up or down. Each handler finds its table and row by id, edits that table's
 * TabRows in place and then rebuilds the shown list. Init must succeed before any handler runs,
 * because they all read _projectEditInfo. Row ids are GUIDs that also name folders under
 * CurrentProjectInfo.BaseDir for flashUrl/swfUrl columns, so removing rows also deletes those
 * folders.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Caliburn.Micro;
using FileVerification.WPF.ViewModelBase;
using FileVerification.Business.Interface;
using FileVerification.WPF.ViewModelBase.Interface;
using System.IO;
using FileVerification.Model;
using FileVerification.Common;
using FileVerification.EnvironmentUtil;
using System.Windows.Controls;

namespace FileVerification.WPF.Bid.ViewModel {
    /// <summary>
    /// 专业结构图编辑
    /// </summary>
    public class ProjectSpecializedViewModel : BaseViewModel, ITabItem
    {
        /// <summary>
        /// The constructor sets this to Collapsed, so the tab header stays hidden unless a caller
        /// changes it.
        /// </summary>
        private Visibility _tabHeaderVisibility;
        /// <summary>
        /// TAB头是否显示
        /// </summary>
        public Visibility TabHeaderVisibility
        {
            get { return _tabHeaderVisibility; }
            set
            {
                // Returning early on an unchanged value means no change notification is raised.
                if (_tabHeaderVisibility == value) return;
                _tabHeaderVisibility = value;
                OnPropertyChanged(() => TabHeaderVisibility);
            }
        }
        private string _tabId;
        public string TabId
        {
            get { return _tabId; }
            set
            {
                // Ordinal comparison; two nulls count as equal, so setting null over null raises
                // nothing.
                if (string.Equals(_tabId, value, StringComparison.Ordinal)) return;
                _tabId = value;
                OnPropertyChanged(() => TabId);
            }
        }

        /// <summary>
        /// RefreshTable uses this value as the parent id, matching it against each table's Pid.
        /// </summary>
        private string _tempId;
        public string TempId
        {
            get { return _tempId; }
            set
            {
                if (string.Equals(_tempId, value, StringComparison.Ordinal)) return;
                _tempId = value;
                OnPropertyChanged(() => TempId);
            }
        }

        /// <summary>
        /// Only Init sets this, and it has no public setter.
        /// </summary>
        private ProjectEditInfo _projectEditInfo;
        public ProjectEditInfo ProjectEditInfo
        {
            get { return _projectEditInfo; }
        }

        private ThreadSafeObservableCollection<ProjectTable> _projectTabList;
        /// <summary>
        /// 专业结构图信息列表
        /// </summary>
        public ThreadSafeObservableCollection<ProjectTable> ProjectTabList
        {
            get { return _projectTabList; }
            set {
                // RefreshTable always passes a new collection, so in that path this guard passes
                // and notifications are raised.
                if (object.Equals(_projectTabList, value))
                    return;
                _projectTabList = value;
                OnPropertyChanged(() => ProjectTabList);
                // The change is announced twice, once through OnPropertyChanged and once through
                // Caliburn's NotifyOfPropertyChange.
                base.NotifyOfPropertyChange(() => ProjectTabList);
            }
        }
        public ProjectSpecializedViewModel(IMessageBoxService messageBoxService, IWindowManager windowManager) : base(windowManager, messageBoxService)
        {
            TabHeaderVisibility = System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// 初始化方法
        /// </summary>
        /// <param name="projectEditInfo"></param>
        public void Init(ProjectEditInfo projectEditInfo, ProjectInfoTabParam param)
        {
            // On a null param nothing is stored, _projectEditInfo stays unset and no list is
            // built.
            if (param == null)
                return;
            _projectEditInfo = projectEditInfo;
            this.DisplayName = param.TabName;
            this.TabId = param.TabId;
            this.TempId = param.TempId;

            // Builds the first table list, so TabId and TempId must be assigned before this call.
            RefreshTable();
        }

        /// <summary>
        /// 重新刷新表格数据
        /// </summary>
        public void RefreshTable()
        {
            // When TabId is empty, every table whose Pid matches TempId is shown. Otherwise only
            // the single table whose Id equals TabId is kept. Either way a new collection is built,
            // so the bound view is replaced rather than edited in place.
            ProjectTabList = string.IsNullOrEmpty(TabId) ? new ThreadSafeObservableCollection<ProjectTable>(_projectEditInfo.AllProjectTableList.Where(a => a.Pid == TempId).ToList()) :
                new ThreadSafeObservableCollection<ProjectTable>(_projectEditInfo.AllProjectTableList.Where(a => a.Pid == TempId && a.Id == TabId).ToList());
        }

        /// <summary>
        /// 新增按钮单击事件
        /// </summary>
        /// <param name="param"></param>
        public virtual void TabPage_AddButtonClick(object param)
        {
            // Adding happens only while at least one table is shown; param is a table id, which
            // OnProjectTabAdd looks up among all tables, not just the shown ones.
            if (ProjectTabList.Count > 0)
            {
                OnProjectTabAdd(param);
                RefreshTable();
            }
        }

        public virtual void TabPage_AddBulkButtonClick(object rowIndx)
        {
            // rowIndx holds a table id; it is matched through ToString against table Ids.
            var currTable = _projectEditInfo.AllProjectTableList.FirstOrDefault(a => a.Id == rowIndx.ToString());

            TextEditViewModel textVM = ViewModelExtensions.GetNewVM<TextEditViewModel>(true);
            var headString = @"您可以在文本框中粘贴一列或多列值(可从Excel中剪切或复制)。
每列数据之间用空格分隔，暂不支持其中有空格的数据。
点击确定后，将清空原有数据。";
            // The dialog is titled with the table name and shows the paste instructions above the
            // text box.
            textVM.Init(currTable.Name, headString);

            // ShowDialog returns a nullable bool, so both cancel and a closed window abort here,
            // before any data changes.
            if (this.WindowManager.ShowDialog(textVM) != true)
            {
                return;
            }

            var contentStr = textVM.TextContent;
            if (currTable.TabRows == null)
            {
                currTable.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
            }

            // Existing rows are cleared only after the user confirms; if the user answers no, the
            // pasted rows are appended after the existing ones.
            if (currTable.TabRows.Count() != 0 && MessageBoxService.YesNo("原有数据将被清空，是否继续？"))
            {
                // In tables with flashUrl/swfUrl columns, each row owns a folder named
                // BaseDir\RowId, which is deleted recursively before the rows go.
                if (currTable.TabColumns.Any(x => x.Type == "flashUrl" || x.Type == "swfUrl"))
                {
                    foreach (var tabRow in currTable.TabRows)
                    {
                        var oldPath = this.CurrentProjectInfo.BaseDir + "\\" + tabRow.RowId;
                        if (Directory.Exists(oldPath))
                            Directory.Delete(oldPath, true);
                    }
                }
                currTable.TabRows.Clear();
            }

            // Splitting on each character of NewLine leaves empty pieces between '\r' and '\n';
            // the whitespace filter drops them along with blank lines. For example "a b\r\nc d"
            // splits to "a b", "", "c d" and keeps "a b" and "c d".
            List<string> addList = contentStr.Split(Environment.NewLine.ToCharArray()).Where(x => !string.IsNullOrWhiteSpace(x)).ToList();


            // Ordering by the integer value of Idx puts "10" after "2"; pasted tokens are assigned
            // in this order.
            var coln = currTable.TabColumns.OrderBy(x => FileVerification.Common.Helper.ToInt(x.Idx)).ToList();

            if (coln.Count > 0)
            {
                // When the first column is an identity column, CheckIdentityValues may strip
                // leading sequence numbers from the lines.
                if (coln[0].Identity && addList.Count > 0)
                    CheckIdentityValues(addList);
            }

            foreach (var add in addList)
            {
                ProjectSpecializedRowInfo newItem = new ProjectSpecializedRowInfo();
                newItem.RowId = Guid.NewGuid().ToString();

                ObservableDictionary<string, ProjectSpecializedInfo> vals = new ObservableDictionary<string, ProjectSpecializedInfo>();

                // The line is split on single spaces, so two spaces in a row give an empty token,
                // which still takes a column.
                var addchildren = add.Split(new char[] { ' ' });
                // index moves on only when a column takes a token. Tokens therefore fill only the
                // editable, visible, non-image, non-identity columns, in order.
                int index = 0;
                foreach (ProjectSpecializedInfo coli in coln)
                {
                    var newitem = new ProjectSpecializedInfo();
                    newitem.Name = coli.Name;
                    newitem.Id = coli.Id;
                    newitem.WordShowIdx = coli.WordShowIdx;
                    // Every column gets an entry, including columns that take no token, and those
                    // entries keep no value.
                    vals.Add(coli.Id, newitem);

                    if (!coli.Identity
                        && coli.IsEnabled
                        && !coli.IsHide
                        && !coli.IsHideInEditView
                        && !coli.IsImageCol()
                        && index < addchildren.Length)
                    {
                        var t = addchildren[index++];
                        // A four-character Date or Year token becomes January 1 of that year:
                        // "2020" parses as "2020-1-1" and is stored as "2020-01-01".
                        if ((coli.Type == "Date" || coli.Type == "Year")
                            && t.Length == 4)
                        {
                            DateTime dt;
                            // When parsing fails, the token is already used up and the cell stays
                            // empty; the loop goes on to the next column.
                            if (!DateTime.TryParse(t + "-1-1", out dt))
                                continue;
                            newitem.Value = dt.ToString("yyyy-MM-dd");
                        }
                        else
                        {
                            newitem.Value = t;
                        }
                    }
                }

                newItem.TabRows = vals;

                // The row is added to the table's own TabRows, which AllProjectTableList and the
                // shown list share.
                currTable.TabRows.Add(newItem);
            }
            RefreshTable();
        }

        /// <summary>
        /// Line numbers are stripped only when every line starts with its 1-based position and a
        /// space. ["1 a b","2 c"] becomes ["a b","c"], but ["1 a","3 b"] is left unchanged. The
        /// list is changed in place.
        /// </summary>
        private void CheckIdentityValues(List<string> _addList)
        {
            int index = 1;
            var temp = true;
            foreach (var s in _addList)
            {
                var indexString = index++;
                if (!s.StartsWith(indexString + " "))
                {
                    temp = false;
                    break;
                }
            }
            if (temp)
            {
                for (int i = 0; i < _addList.Count; i++)
                {
                    // Cuts exactly the length of the prefix: "1 " is 2 characters, and "10 " on
                    // the tenth line is 3.
                    _addList[i] = _addList[i].Substring(((i + 1) + " ").Length);
                }
            }
        }

        /// <summary>
        /// 删除按钮单击事件
        /// </summary>
        /// <param name="param"></param>
        public virtual void TabPage_DelButtonClick(object param)
        {
            // Nothing is parsed or removed unless the user confirms.
            if (MessageBoxService.YesNo("确定删除？"))
            {
                Dictionary<string, string> hastId = null;
                try
                {
                    // The parameter is expected to be JSON with "tableId" (the table) and "rowId" (the
                    // row). If it can't be parsed, the user gets a warning and nothing is deleted.
                    hastId = FileVerification.Common.JsonHelper.Deserialize<Dictionary<string, string>>(param.ToString());
                }
                catch (Exception)
                {
                }
                if (hastId == null)
                {
                    MessageBoxService.Warning("删除数据时发生错误！"); return;
                }

                // Only the tables currently in ProjectTabList are searched, so a row in a table
                // not shown here is reported as an error.
                ProjectTable table = ProjectTabList.FirstOrDefault(a => a.Id == hastId["tableId"]);
                if (table == null)
                {
                    MessageBoxService.Warning("删除数据时发生错误！"); return;
                }

                var item = table.TabRows.FirstOrDefault(a => a.RowId == hastId["rowId"]);
                if (item == null)
                {
                    MessageBoxService.Warning("删除数据时发生错误！"); return;
                }

                // The row is taken out of the collection first, then its BaseDir\RowId folder is
                // deleted if the table has flashUrl/swfUrl columns.
                table.TabRows.Remove(item);
                if (table.TabColumns.Any(x => x.Type == "flashUrl" || x.Type == "swfUrl"))
                {
                    var oldPath = this.CurrentProjectInfo.BaseDir + "\\" + item.RowId;
                    if (Directory.Exists(oldPath))
                        Directory.Delete(oldPath, true);
                }

                // Marks the project so its Word output is regenerated.
                CurrentProjectInfo.IsNeedUpdateWord = true;
                RefreshTable();
            }
        }
        /// <summary>
        /// 上移按钮单击事件 
        /// </summary>
        /// <param name="param"></param>
        public virtual void TabPage_UpButtonClick(object param)
        {
            // Same id parsing as delete, but every failure here returns silently with no warning.
            Dictionary<string, string> hastId = null;
            try
            {
                hastId = FileVerification.Common.JsonHelper.Deserialize<Dictionary<string, string>>(param.ToString());
            }
            catch (Exception)
            {
            }
            if (hastId == null)
            { return; }

            ProjectTable table = ProjectTabList.FirstOrDefault(a => a.Id == hastId["tableId"]);
            if (table == null)
            {
                return;
            }

            var item = table.TabRows.FirstOrDefault(a => a.RowId == hastId["rowId"]);
            if (item == null)
            {
                return;
            }

            // idx is the row's earlier position. For rows [A,B,C], moving B gives IndexOf 1 and
            // idx 0, so the result is [B,A,C]; the first row gives -1 and nothing moves.
            var idx = table.TabRows.IndexOf(item) - 1;
            if (idx > -1)
            {
                var temp = table.TabRows[idx];

                // The two rows are swapped by index assignment, so neither row is removed or
                // recreated.
                table.TabRows[idx] = item;
                table.TabRows[idx + 1] = temp;
                CurrentProjectInfo.IsNeedUpdateWord = true;
                RefreshTable();
            }
        }
        /// <summary>
        /// 下移按钮单击事件
        /// </summary>
        /// <param name="param"></param>
        public virtual void TabPage_DownButtonClick(object param)
        {
            Dictionary<string, string> hastId = null;
            try
            {
                hastId = FileVerification.Common.JsonHelper.Deserialize<Dictionary<string, string>>(param.ToString());
            }
            catch (Exception)
            {
            }
            if (hastId == null)
            { return; }

            ProjectTable table = ProjectTabList.FirstOrDefault(a => a.Id == hastId["tableId"]);
            if (table == null)
            {
                return;
            }

            var item = table.TabRows.FirstOrDefault(a => a.RowId == hastId["rowId"]);
            if (item == null)
            {
                return;
            }

            // For [A,B,C], moving B gives idx 2, which is less than 3, so the result is [A,C,B];
            // the last row gives idx equal to Count and nothing moves.
            var idx = table.TabRows.IndexOf(item) + 1;
            if (idx < table.TabRows.Count)
            {
                var temp = table.TabRows[idx];

                table.TabRows[idx] = item;
                table.TabRows[idx - 1] = temp;
                CurrentProjectInfo.IsNeedUpdateWord = true;
                RefreshTable();
            }
        }

        /// <summary>
        /// Builds one blank row holding an entry for each column, in TabColumns order without
        /// sorting by Idx. It does not refresh the list itself; TabPage_AddButtonClick does that
        /// afterwards.
        /// </summary>
        public void OnProjectTabAdd(object rowIndx)
        {
            var currTable = _projectEditInfo.AllProjectTableList.FirstOrDefault(a => a.Id == rowIndx.ToString());
            if (currTable == null)
            {
                MessageBoxService.Warning("添加数据时发生错误！");
                return;
            }
            if (currTable.TabRows == null)
            {
                // A table whose TabRows is null gets an empty collection before the row is added.
                currTable.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
            }

            ProjectSpecializedRowInfo newItem = new ProjectSpecializedRowInfo();
            newItem.RowId = Guid.NewGuid().ToString();
            ObservableDictionary<string, ProjectSpecializedInfo> vals = new ObservableDictionary<string, ProjectSpecializedInfo>();
            foreach (var item in currTable.TabColumns)
            {
                var newitem = new ProjectSpecializedInfo();
                newitem.Name = item.Name;
                newitem.Id = item.Id;
                newitem.WordShowIdx = item.WordShowIdx;
                // A default comes from the ValidateList entry whose Id matches the column Id; a
                // missing or empty default leaves Value unset.
                var defalut_val = CurrentProjectInfo.ValidateList.FirstOrDefault(x => x.Id == item.Id);
                if (defalut_val != null && !String.IsNullOrEmpty(defalut_val.DefaultValue))
                {
                    newitem.Value = defalut_val.DefaultValue;
                }
                vals.Add(item.Id, newitem);
            }

            newItem.TabRows = vals;

            currTable.TabRows.Add(newItem);
            // Marks the project so its Word output is regenerated, as delete and move do.
            CurrentProjectInfo.IsNeedUpdateWord = true;
        }

        /// <summary>
        /// 切换保存
        /// </summary>
        public virtual void TableTabSwitchSave()
        {
        }
    }
}
