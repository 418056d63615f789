/*
 * Backs a dialog that edits the rows of one technical-bid table, where each row is a chapter with
 * a title, content and optional attached files. Init finds the table by TabId in the project's
 * edit info and mirrors its TabRows into JsbList one-to-one, in the same order. Adding, deleting
 * and importing change TabRows and the per-row resource folders, then rebuild JsbList and renumber
 * generated titles through SortIdx. Each of these edits sets the project's IsNeedUpdateWord flag
 * and, while the view is showing, publishes a JsbSelectedChanged message. Confirm checks titles
 * and content, then SaveChanges saves the table, refreshes the Word templates and documents,
 * copies the rows back and closes the dialog.
 */
using FileVerification.Business.DataManager;
using FileVerification.Business.Interface;
using FileVerification.Business.Messenger;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.Bid.ViewModel.Buss;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Xml.Linq;

using Caliburn.Micro;

namespace FileVerification.WPF.Bid.ViewModel
{
    /// <summary>
    /// 技术标：主体部分
    /// </summary>
    public class JsbContentEditViewModel : BaseViewModel
    {
        /// <summary>
        /// Word document operator that SaveChanges uses to switch bookmarks directly in a document
        /// file when no Word editor view is open.
        /// </summary>
        private IWordOperate _wordOperate;
        /// <summary>
        /// Word-edit helper created in Init from the current project's template file type.
        /// SaveChanges uses it to prepare Word tables and field text, so Init must run before
        /// Confirm.
        /// </summary>
        private WordeEditVmBussBase _wordeEditBuss;
        /// <summary>
        /// 提交事件
        /// </summary>
        public IEventAggregator EventAggregator;

        /// <summary>
        /// Id of the table being edited. RefreshTable looks it up in the project's table list.
        /// </summary>
        private string _tabId;

        /// <summary>
        /// Project edit data passed to Init. It holds the table list that JsbTable comes from and
        /// receives the edited rows back in SaveChanges.
        /// </summary>
        private ProjectEditInfo _projectEditInfo;
        private ProjectTable _jsbTable;
        /// <summary>
        /// View rows that RefreshTable builds from JsbTable.TabRows in the same order. Inserts use
        /// one index for both lists, so the two must stay aligned.
        /// </summary>
        private ThreadSafeObservableCollection<SwAndJsInfo> _jsbList;
        private SwAndJsInfo _selectChapter;

        /// <summary>
        /// Maps a table name to the title prefix used for that table's generated chapter titles, in
        /// the form prefix_N_技术标其他施工组织需要的方案说明. The keys also act as protected row titles:
        /// IsVisibility and IsEnabled hide or disable a row titled with a key, and bulk delete
        /// spares the first such selected row. SortIdx, AddChapter and ImportData index this map by
        /// JsbTable.Name, so any table name not listed throws KeyNotFoundException.
        /// </summary>
        private Dictionary<string, string> commonChapter = new Dictionary<string, string>
        {
            {"J3.4.1_技术标-第三卷-第四章-优惠条件-表J3.4-1",  "（招标人）根据《评标办法》第2.3.2款规定，投标人在响应招标文件中技术标明确要求和第三章“评标办法和评标标准”中列出的优惠条件前提下，做出符合招标文件要求的以下优惠承诺为有效标。" },
            {"J3.5.1_技术标-第三卷-第五章新技术、新方法、新工艺推广应用-表J3.5-1", "（招标人）："},
            {"J4.1.1_技术标-第四卷-第一章施工组织设计-表J4.1-1", "施工组织设计文字和图表说明"},
            {"J4.1.1_1_技术标-第四卷-第一章施工组织设计-表J4.1-1", "图1"},
            {"J4.1.3_技术标-第四卷-第一章施工组织设计-表J4.1-3", "施工进度图应使用投标人自己能够理解的“网络图”（双代号或单代号）、“横道图”进行编制，除非因专业和工艺的原因（例如：路面工程）使用 “S曲线图”或“香蕉图”（斜率）编制。施工进度图一律采用A3纸张打印，必要时可附延长图标。"},
            {"J4.2.1_技术标-第四卷-第二章拟投入本合同工程的施工设备情况-表J4.2-1", "投标人可自行增加附表进行说明"},
            {"J4.1.3_1_技术标-第四卷-第三章拟配备本合同工程的主要管理和施工人员情况-表J4.3-1","投标人可自行增加附表进行说明"},
            {"J4.1.3_2_技术标-第四卷-第三章拟配备本合同工程的主要管理和施工人员情况-表J4.3-2","投标人可自行增加附表进行说明"},
            {"J4.1.3_3_技术标-第四卷-第三章拟配备本合同工程的主要管理和施工人员情况-表J4.3-3","投标人可自行增加附表进行说明"},
            {"J4.1.3_4_技术标-第四卷-第三章拟配备本合同工程的主要管理和施工人员情况-表J4.3-4","投标人可自行增加附表进行说明"},
            {"J4.4_技术标-第四卷-第四章分包计划","投标人可自行增加附表进行说明"},
            {"J4.5_技术标-第四卷-第五章负责本工程施工的项目经理简历表","投标人可列表或图表说明项目部机构设置"},
            {"J4.6_技术标-第四卷-第六章其他资料","投标人可自行增加附表进行说明"},
            {"J4.1.2_技术标-第四卷-第一章施工组织设计-表J4.1-2","说明：投标人可根据需要自行采用平面图方式进行描述，如采用平面图，文件名为：第四卷-第一章施工组织设计（平面图方式）"},
            {"J" ,"详细进度计划表现形式由投标人根据需要自行编制，其中施工进度图应使用投标人自己能够理解的“网络图”（双代号或单代号）、“横道图”进行编制，除非因专业和工艺的原因（例如：路面工程）使用“S曲线图”或“香蕉图”（斜率）编制。施工进度图一律采用A3纸张打印，必要时可附延长图标。"}
        };

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="windowManager"></param>
        /// <param name="messageBoxService"></param>
        /// <param name="wordOperate"></param>
        public JsbContentEditViewModel(IWindowManager windowManager, IMessageBoxService messageBoxService, IWordOperate wordOperate)
          : base(windowManager, messageBoxService)
        {
            // The list instance is created once here. RefreshTable later replaces its contents
            // with ResetList instead of assigning a new collection.
            _jsbList = new ThreadSafeObservableCollection<SwAndJsInfo>();
            _wordOperate = wordOperate;
            // The aggregator is resolved from the Caliburn.Micro IoC container. It carries the
            // JsbSelectedChanged messages published after edits.
            EventAggregator = IoC.Get<IEventAggregator>();
        }

        /// <summary>
        /// 环节Id
        /// </summary>
        public string TabId
        {
            get
            {
                return _tabId;
            }
            set
            {
                // Skips the change notification when the id is unchanged (ordinal comparison).
                if (string.Equals(_tabId, value))
                    return;
                _tabId = value;
                OnPropertyChanged("TabId");
            }
        }

        /// <summary>
        /// 项目信息
        /// </summary>
        public ProjectEditInfo ProjectEditInfo
        {
            // Read-only. Only Init assigns the backing field.
            get { return _projectEditInfo; }
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="projectEditInfo"></param>
        /// <param name="tabId"></param>
        /// <param name="tableName"></param>
        public void Init(ProjectEditInfo projectEditInfo, string tabId, string tableName)
        {
            // Reads CurrentProjectInfo from the base class, so the current project must already be
            // set before Init is called.
            _wordeEditBuss = VmBussFactory.CreateWordEditBuss(CurrentProjectInfo.TemplateFileType, WindowManager, MessageBoxService);
            _projectEditInfo = projectEditInfo;
            // Order matters: _projectEditInfo and TabId must both be set before RefreshTable,
            // which finds the table through them.
            TabId = tabId;
            DisplayName = tableName;
            RefreshTable();
            // Passing false only assigns the RowIdx codes. Titles are not renumbered on first
            // load.
            SortIdx(false);
        }

        /// <summary>
        /// 环节和明细
        /// </summary>
        public void RefreshTable()
        {
            // TabId must match a table in AllProjectTableList whose TabRows is set, because the
            // loop below dereferences both.
            JsbTable = _projectEditInfo.AllProjectTableList.Where(a => a.Id == TabId).FirstOrDefault();
            List<SwAndJsInfo> items = new List<SwAndJsInfo>();
            int idx = 0;
            foreach (var tabRow in JsbTable.TabRows)
            {
                var item = SwAndJsInfo.FromTableRow(tabRow);
                // Every row except the first (idx 0) gets IsNameEditing set to true.
                item.IsNameEditing = idx > 0;
                idx++;
                items.Add(item);
            }
            // Replaces the list contents in one call, then selects the first row, or null when the
            // table has no rows.
            JsbList.ResetList(items);
            SelectChapter = JsbList.FirstOrDefault();
        }

        /// <summary>
        /// Walks JsbList in order and gives each row a RowIdx of codeStr_position. When
        /// inCludeNoEmpty is true, it also renames generated titles so their numbers run 1, 2, 3 in
        /// list order. A generated title is one that contains the prefix followed by _ and a digit
        /// exactly once. Example: with prefix T, the titles T_5_a, Other, T_9_b become
        /// T_1_技术标其他施工组织需要的方案说明, Other, T_2_技术标其他施工组织需要的方案说明, with RowIdx suffixes 0, 1, 2.
        /// </summary>
        private void SortIdx(bool inCludeNoEmpty = false)
        {
            int idx = 0;
            // Takes the part of Code after the last dot and turns its underscores into dots.
            // Example: Code A.J4_1 gives J4.1, so the RowIdx values become J4.1_0, J4.1_1 and so
            // on.
            string codeStr = JsbTable.Code.Split('.').Last().Replace('_', '.');
            string codeText = commonChapter[JsbTable.Name];
            List<string> titles = new List<string>();
            // The prefix goes into the pattern unescaped, so any regex characters in it keep their
            // regex meaning; for example, a dot matches any character.
            string regText = codeText + "_\\d";
            int emptyCount = 1;
            foreach (var item in JsbList)
            {
                bool isEmpty = false;
                if (!string.IsNullOrEmpty(item.NameInfo.Value) && Regex.Matches(item.NameInfo.Value, regText, RegexOptions.IgnoreCase).Count == 1)
                    isEmpty = true;
                // Only matching titles are renamed and counted, so ordinary titles never use up a
                // number.
                if (inCludeNoEmpty & isEmpty)
                {
                    var newValue = codeText + "_" + emptyCount.ToString() + "_技术标其他施工组织需要的方案说明";
                    // Writes the title only when its number changed, leaving titles that are
                    // already correct untouched.
                    if (item.NameInfo.Value != newValue)
                        item.NameInfo.Value = newValue;
                    emptyCount++;
                }

                titles.Add(item.NameInfo.Value);

                // RowIdx counts every row, generated or not, so it always follows list position.
                item.RowIdx = codeStr + "_" + idx.ToString();
                idx++;
            }
        }

        #region WordLianDong

        /// <summary>
        /// 当前明细
        /// </summary>
        public ProjectTable JsbTable
        {
            get
            {
                return _jsbTable;
            }
            set
            {
                if (object.Equals(_jsbTable, value))
                {
                    return;
                }
                _jsbTable = value;
                OnPropertyChanged("JsbTable");
            }
        }

        /// <summary>
        /// 目录列表
        /// </summary>
        public ThreadSafeObservableCollection<SwAndJsInfo> JsbList
        {
            get
            {
                return _jsbList;
            }
            set
            {
                if (object.Equals(_jsbList, value))
                {
                    return;
                }
                _jsbList = value;
                OnPropertyChanged("JsbList");
            }
        }

        /// <summary>
        /// 目录列表
        /// </summary>
        public SwAndJsInfo SelectChapter
        {
            get
            {
                return _selectChapter;
            }
            set
            {
                if (object.Equals(_selectChapter, value))
                {
                    return;
                }
                _selectChapter = value;
                OnPropertyChanged("SelectChapter");
            }
        }

        /// <summary>
        /// 添加子任务
        /// </summary>
        public void AddChapter( string rowId)
        {    
            // Creates the row collection when the table has none, so the first chapter can be
            // added.
            if (JsbTable.TabRows == null)
                JsbTable.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();

            var currentRow = JsbTable.TabRows.FirstOrDefault(x => x.RowId == rowId);
            // Position just after the clicked row. IndexOf returns -1 when rowId is not found,
            // which gives 0; that value then only feeds the title, because the row is appended.
            int idx = JsbTable.TabRows.IndexOf(currentRow) + 1;

            var codeText = commonChapter[JsbTable.Name];
            var rInfo = new ProjectSpecializedRowInfo();
            rInfo.RowId = Guid.NewGuid().ToString();

            var tabRows = new ObservableDictionary<string, ProjectSpecializedInfo>();

            // Builds one cell per table column, keyed by column Id, copying the name, id and Word
            // display order from the column definition.
            foreach (var item in JsbTable.TabColumns)
            {
                var newItem = new ProjectSpecializedInfo();
                newItem.Name = item.Name;
                newItem.Id = item.Id;
                newItem.WordShowIdx = item.WordShowIdx;

                // Defaults come from the project's validation list, matched by column Id. A
                // non-empty DefaultValue becomes the starting value.
                var defaultValue = CurrentProjectInfo.ValidateList.FirstOrDefault(x => x.Id == item.Id);
                if (defaultValue != null)
                {
                    if (!string.IsNullOrEmpty(defaultValue.DefaultValue))
                    {
                        newItem.Value = defaultValue.DefaultValue;
                    }
                    // A column whose validation entry is named 标题 gets a generated title. The
                    // number is provisional, because SortIdx(true) below renumbers every generated
                    // title.
                    if (defaultValue.Name == "标题")
                    {
                        newItem.Value = codeText + "_" + idx + "_技术标其他施工组织需要的方案说明";
                    }
                }

                tabRows.Add(item.Id, newItem);
            }
            rInfo.TabRows = tabRows;
            var r = SwAndJsInfo.FromTableRow(rInfo);

            // Inserts right after the clicked row, at the same index in both TabRows and JsbList.
            // When that row is last or was not found, the new row is appended to both instead.
            if (currentRow != null && JsbTable.TabRows.Last() != currentRow)
            {
                JsbTable.TabRows.Insert(idx, rInfo);
                JsbList.Insert(idx, r);
            }
            else
            {
                JsbTable.TabRows.Add(rInfo);
                JsbList.Add(r);
            }

            // Renumbers generated titles and RowIdx codes to take in the new row. Example:
            // inserting after the first of T_1, T_2 gives T_1, new, T_2, which are renamed T_1,
            // T_2, T_3.
            SortIdx(true);

            // The selection message is published only while the view is loaded and visible.
            var view = GetView() as FrameworkElement;
            if (view != null && view.IsLoaded && view.IsVisible)
            {
                EventAggregator.PublishOnUIThreadAsync(new MessengerObj
                {
                    Name = "JsbSelectedChanged",
                    Value = r
                });
            }
            // Marks the project as needing a Word update.
            CurrentProjectInfo.IsNeedUpdateWord = true;
        }

        /// <summary>
        /// 删除子任务
        /// </summary>
        public void DeleteChapter( string rowId)
        {
            // The confirmation is asked before rowId is checked, so an empty rowId still shows the
            // prompt first.
            if (MessageBoxService.YesNo("删除后不可恢复，您确认删除当前明细吗？"))
            {
                if (string.IsNullOrEmpty(rowId))
                {
                    MessageBoxService.Warning("请选择您要删除的明细。");
                    return;
                }
                var deleteRow = JsbTable.TabRows.FirstOrDefault(a => a.RowId == rowId);
                if (deleteRow == null)
                {
                    MessageBoxService.Warning("请选择您要删除的明细。");
                    return;
                }
                // The row's position in JsbList is taken before removal, because it decides which
                // row is selected afterwards.
                var deleteIdx = JsbList.IndexOf(JsbList.FirstOrDefault(x => x.Idx == rowId));
                JsbTable.TabRows.Remove(deleteRow);
                // When the table has a 图片 or 文件 column, the row's folder BaseDir\Resource\<RowId>
                // is deleted with its contents, if it exists.
                if (JsbTable.TabColumns.Any(x => x.Type == "图片" || x.Type == "文件"))
                {
                    string imgDir = CurrentProjectInfo.BaseDir + "\\Resource\\" + deleteRow.RowId;
                    if (Directory.Exists(imgDir))
                        Directory.Delete(imgDir, true);
                }
                CurrentProjectInfo.IsNeedUpdateWord = true;
                // Rebuilds JsbList from TabRows, then renumbers so the remaining generated titles
                // close the gap.
                RefreshTable();
                SortIdx(true);

                var view = GetView() as FrameworkElement;
                if (view != null && view.IsLoaded && view.IsVisible)
                {
                    // Selects the row before the deleted one when the old index lies strictly
                    // between 0 and Count-1 of the shortened list; otherwise it selects the first
                    // row. Example: deleting index 3 of 6 leaves 5 rows and selects index 2, while
                    // deleting index 5 of 6 selects the first row.
                    EventAggregator.PublishOnUIThreadAsync(new MessengerObj
                    {
                        Name = "JsbSelectedChanged",
                        Value = deleteIdx > 0 && deleteIdx < JsbList.Count - 1 ? JsbList[deleteIdx - 1] : JsbList.FirstOrDefault()
                    });
                }
            }
        }

        /// <summary>
        /// 删除子任务
        /// </summary>
        public void DeleteSelectedChapter()
        {
            // Checked before the prompt, so nothing is asked when no row is ticked.
            if (!JsbList.Any(a => a.IsSelect))
            {
                MessageBoxService.Warning("请先选择您要删除的明细。");
                return;
            }
            if (MessageBoxService.YesNo("删除后不可恢复，您确认删除选中的明细吗？"))
            {
                int rowIdx = 0;
                bool isExsitOther = false;
                // JsbList itself is not changed inside this loop, so IndexOf below still returns
                // positions in the original list. RefreshTable rebuilds the list afterwards.
                foreach (var deleteItem in JsbList.Where(a => a.IsSelect).ToArray())
                {
                    // Rows flagged IsDiabledDeleted are never removed here.
                    if (deleteItem.RowInfo.IsDiabledDeleted)
                        continue;
                    // The first ticked row whose title is a commonChapter key is kept. Once
                    // isExsitOther is set, this check no longer applies to later rows.
                    if (!isExsitOther && commonChapter.Keys.Contains(deleteItem.NameInfo.Value))
                    {
                        isExsitOther = true;
                        continue;
                    }
                    int idx = JsbList.IndexOf(deleteItem);
                    // Tracks the smallest deleted position, where 0 means unset. A row at position
                    // 0 therefore leaves rowIdx at 0, and the next larger index replaces it.
                    // Example: deleting positions 5 and 2 gives 2.
                    if (rowIdx == 0 || idx < rowIdx)
                        rowIdx = idx;
                    // A JsbList row's Idx holds the row id, which maps it back to its TabRows
                    // entry.
                    var deleteRow = JsbTable.TabRows.FirstOrDefault(a => a.RowId == deleteItem.Idx);
                    if (deleteRow != null)
                    {
                        JsbTable.TabRows.Remove(deleteRow);
                        if (JsbTable.TabColumns.Any(x => x.Type == "图片" || x.Type == "文件"))
                        {
                            string imgDir = CurrentProjectInfo.BaseDir + "\\Resource\\" + deleteRow.RowId;
                            if (Directory.Exists(imgDir))
                                Directory.Delete(imgDir, true);
                        }
                    }

                }

                CurrentProjectInfo.IsNeedUpdateWord = true;
                RefreshTable();
                SortIdx(true);
                var view = GetView() as FrameworkElement;
                if (view != null && view.IsLoaded && view.IsVisible)
                {
                    // Uses the same reselection rule as DeleteChapter, based on the smallest
                    // deleted position. Example: deleting positions 2 and 5 of 8 leaves 6 rows and
                    // selects position 1.
                    EventAggregator.PublishOnUIThreadAsync(new MessengerObj
                    {
                        Name = "JsbSelectedChanged",
                        Value = rowIdx > 0 && rowIdx < JsbList.Count - 1 ? JsbList[rowIdx - 1] : JsbList.FirstOrDefault()
                    });
                }
            }
        }

        /// <summary>
        /// 导入子任务
        /// </summary>
        public void ImportData(string rowId, List<SwAndJsInfo> swAndJsInfos)
        {
            // With no target row, the import replaces the whole table. The first row is kept as
            // the target, and every other row is removed from TabRows, along with its resource
            // folder when the table has a 图片 or 文件 column.
            if (string.IsNullOrEmpty(rowId))
            {
                int rowIdx = 0;
                foreach (var deleteItem in JsbList.ToArray())
                {
                    if (rowIdx == 0)
                    {
                        // The first row of JsbList becomes the target by taking its row id.
                        rowId = deleteItem.Idx;
                        rowIdx++;
                    }
                    else
                    {
                        var deleteRow = JsbTable.TabRows.FirstOrDefault(a => a.RowId == deleteItem.Idx);
                        if (deleteRow != null)
                        {
                            JsbTable.TabRows.Remove(deleteRow);
                            if (JsbTable.TabColumns.Any(x => x.Type == "图片" || x.Type == "文件"))
                            {
                                string imgDir = CurrentProjectInfo.BaseDir + "\\Resource\\" + deleteRow.RowId;
                                if (Directory.Exists(imgDir))
                                    Directory.Delete(imgDir, true);
                            }
                        }
                        rowIdx++;
                    }
                }
            }

            // Warns and stops when rowId matches no row, which includes an empty table.
            var selectRow = JsbTable.TabRows.FirstOrDefault(x => x.RowId == rowId);
            if (selectRow == null)
            {
                MessageBoxService.Warning("请选择一项明细数据。");
                return;
            }
            // New rows go right after the target. isLast is fixed here: if the target was last,
            // every new row is appended in import order; otherwise each is inserted at a rising
            // position, which also keeps import order.
            var startIdx = JsbTable.TabRows.IndexOf(selectRow) + 1;
            bool isLast = startIdx == JsbTable.TabRows.Count;

            int idx = 0;
            foreach (var swAndJsInfo in swAndJsInfos)
            {
                // The first imported item overwrites the target row's own 内容 and 文件 cells instead
                // of creating a new row.
                if (idx == 0)
                {
                    // Each !@#! marker in the imported content is replaced with
                    // Environment.NewLine.
                    selectRow.TabRows.FirstOrDefault(x => x.Value.Name == "内容").Value.Value = swAndJsInfo.Content.Replace("!@#!", Environment.NewLine);
                    var file = selectRow.TabRows.FirstOrDefault(x => x.Value.Name == "文件");
                    if (!string.IsNullOrEmpty(swAndJsInfo.Images))
                    {
                        List<string> files = new List<string>();
                        // Images is a |-separated list of source paths. Each file is copied into
                        // BaseDir\Resource\<RowId> under its file name, and the cell stores
                        // RowId|fileName entries joined by <ch0x0>. Example: a\x.png|b\y.jpg for
                        // row R gives R|x.png<ch0x0>R|y.jpg.
                        foreach (var srcfile in swAndJsInfo.Images.Split('|'))
                        {                            
                            string resDir = CurrentProjectInfo.BaseDir + "\\Resource\\" + selectRow.RowId;
                            if (!Directory.Exists(resDir))
                                Directory.CreateDirectory(resDir);
                            string filePath = Path.Combine(resDir, Path.GetFileName(srcfile));
                            FileHelper.FileCopy(srcfile, filePath);
                            files.Add(selectRow.RowId + "|" + Path.GetFileName(srcfile));
                        }
                        file.Value.Value = string.Join("<ch0x0>", files);
                    }
                    else if (file.Value != null && !string.IsNullOrEmpty(file.Value.Value))
                    {
                        // When no images are imported, the target row's existing attachments are
                        // cleared: its resource folder is deleted and the cell emptied.
                        var resDir = CurrentProjectInfo.BaseDir + "\\Resource\\" + selectRow.RowId;
                        if (Directory.Exists(resDir))
                            Directory.Delete(resDir, true);
                        file.Value.Value = string.Empty;
                    }
                }
                else
                {
                    // Every later item becomes a new row with column defaults, a generated title,
                    // the imported content, and files copied under the new row's own resource
                    // folder.
                    var codeText = commonChapter[JsbTable.Name];
                    var rInfo = new ProjectSpecializedRowInfo();
                    rInfo.RowId = Guid.NewGuid().ToString();

                    var tabRows = new ObservableDictionary<string, ProjectSpecializedInfo>();

                    foreach (var item in JsbTable.TabColumns)
                    {
                        var newItem = new ProjectSpecializedInfo();
                        newItem.Name = item.Name;
                        newItem.Id = item.Id;
                        newItem.WordShowIdx = item.WordShowIdx;

                        var defaultValue = CurrentProjectInfo.ValidateList.FirstOrDefault(x => x.Id == item.Id);
                        if (defaultValue != null && !string.IsNullOrEmpty(defaultValue.DefaultValue))
                        {
                            newItem.Value = defaultValue.DefaultValue;
                        }
                        // The title column is found here by column name, while AddChapter checks
                        // the validation entry's name instead.
                        if (item.Name == "标题")
                        {
                            // Numbered by insert position. When isLast is true, startIdx is not
                            // advanced, so every appended row gets the same number until
                            // SortIdx(true) renumbers them.
                            newItem.Value = codeText + "_" + startIdx + "_技术标其他施工组织需要的方案说明";
                        }
                        if (item.Name == "内容")
                        {
                            newItem.Value = swAndJsInfo.Content.Replace("!@#!", Environment.NewLine);
                        }
                        else if (item.Name == "文件" && !string.IsNullOrEmpty(swAndJsInfo.Images))
                        {
                            List<string> files = new List<string>();
                            foreach (var srcfile in swAndJsInfo.Images.Split('|'))
                            {
                                string resDir = CurrentProjectInfo.BaseDir + "\\Resource\\" + rInfo.RowId;
                                if (!Directory.Exists(resDir))
                                    Directory.CreateDirectory(resDir);
                                string filePath = Path.Combine(resDir, Path.GetFileName(srcfile));
                                FileHelper.FileCopy(srcfile, filePath);
                                files.Add(rInfo.RowId + "|" + Path.GetFileName(srcfile));
                            }
                            newItem.Value = string.Join("<ch0x0>", files);
                        }

                        tabRows.Add(item.Id, newItem);
                    }
                    rInfo.TabRows = tabRows;
                    var r = SwAndJsInfo.FromTableRow(rInfo);

                    if (!isLast)
                    {
                        JsbTable.TabRows.Insert(startIdx, rInfo);
                        JsbList.Insert(startIdx, r);
                        startIdx++;
                    }
                    else
                    {
                        JsbTable.TabRows.Add(rInfo);
                        JsbList.Add(r);
                    }

                }

                idx++;
            }

            CurrentProjectInfo.IsNeedUpdateWord = true;


            // Rebuilding JsbList from TabRows also brings it back into line after a whole-table
            // import removed rows only from TabRows. The titles are then renumbered.
            RefreshTable();
            SortIdx(true);

            // Clearing first makes the setter raise a change even when the target row compares
            // equal to the current selection.
            SelectChapter = null;

            // Reselects the target row by id. The published message carries this row, or null if
            // none is found.
            SelectChapter = JsbList.FirstOrDefault(x => x.Idx == rowId);
            var view = GetView() as FrameworkElement;
            if (view != null && view.IsLoaded && view.IsVisible)
            {
                EventAggregator.PublishOnUIThreadAsync(new MessengerObj
                {
                    Name = "JsbSelectedChanged",
                    Value = SelectChapter
                });
            }
        }
        #endregion

        /// <summary>
        /// 确认
        /// </summary>
        public void Confirm()
        {
            // Every row needs a non-empty title before anything is saved.
            if (JsbList.Any(x => string.IsNullOrEmpty(x.NameInfo.Value)))
            {
                MessageBoxService.Warning("存在表格标题为空的行，请给表格设置标题。");
                return;
            }

            foreach (var item in JsbList)
            {
                if (!string.IsNullOrEmpty(item.ContentInfo.Value))
                {
                    // Removes every <w:body> tag and everything from the closing
                    // </w:body></w:document> to the end of that line, since .* does not cross line
                    // breaks without Singleline. The trimmed text is written back to the row even
                    // if a later row fails the check.
                    string regexStr = "</w:body></w:document>.*";
                    item.ContentInfo.Value = Regex.Replace(item.ContentInfo.Value.Replace("<w:body>", string.Empty), regexStr, "", RegexOptions.Compiled);
                    XElement tooxml = new XElement("Invalid");
                    // The content is set as an attribute value of a scratch element, and that
                    // element's XML text is parsed. A parse failure stops the save with a warning.
                    tooxml.SetAttributeValue("xml", item.ContentInfo.Value);
                    try
                    {
                        var content = XDocument.Parse(tooxml.ToString());
                    }
                    catch (Exception)
                    {
                        MessageBoxService.Warning("明细内容无效");
                        return;
                    }
                }
            }

            // Hands SaveChanges to the base class's ShowSubBaseForm together with a please-wait
            // message. SaveChanges closes the dialog when it finishes.
            ShowSubBaseForm(SaveChanges, "正在更新，请稍等");
        }

        /// <summary>
        /// 取消
        /// </summary>
        public void Cancel()
        {
            // Prompts only when the table reports changed values. Cancel keeps the dialog open,
            // Yes runs Confirm (whose SaveChanges closes the dialog), and No falls through and
            // closes with a false result.
            if (JsbTable.IsValueChange)
            {
                var result = MessageBoxService.YesNoCancel("您编辑的明细项信息已更改，继续操作前请保存项目信息。是否保存当前项目信息？");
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
            WindowDialogResult = false;
            TryCloseAsync(false);
        }

        /// <summary>
        /// paras[0] is a row id. Returns Collapsed for a row flagged IsDiabledDeleted or titled
        /// with a commonChapter key, and Visible otherwise, including when no parameter is given.
        /// </summary>
        public override System.Windows.Visibility IsVisibility(List<object> paras)
        {
            if (paras != null && paras.Count > 0)
            {
                var idx = paras[0].ToString();
                var row = JsbList.FirstOrDefault(x => x.Idx == idx);

                if (row.RowInfo.IsDiabledDeleted || (!string.IsNullOrEmpty(row.NameInfo.Value) && commonChapter.Keys.Contains(row.NameInfo.Value)))
                {
                    return System.Windows.Visibility.Collapsed;
                }
            }
            return System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// Same rule as IsVisibility, returning false where that method returns Collapsed.
        /// </summary>
        public override bool IsEnabled(List<object> paras)
        {
            if (paras != null && paras.Count > 0)
            {
                var idx = paras[0].ToString();
                var row = JsbList.FirstOrDefault(x => x.Idx == idx);

                if (row.RowInfo.IsDiabledDeleted || (!string.IsNullOrEmpty(row.NameInfo.Value) && commonChapter.Keys.Contains(row.NameInfo.Value)))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 保存和切换所有Word到当前环节
        /// </summary>
        void SaveChanges()
        {
            // Runs the whole save synchronously on the application's UI dispatcher.
            System.Windows.Application.Current.Dispatcher.Invoke(new System.Action(() =>
            {
                // The property view model's edit info holds the project numbers and the Word
                // reload sets used below.
                var projectPropertyVm = GetVM<ProjectInfoViewModel>();

                //切换智能编辑
                StaticObj.MainBuss.SwitcherSave(CurrentProjectInfo, _projectEditInfo, JsbTable.Pid);

                //第一步：保存当前编辑的设置
                StaticObj.MainBuss.SaveProjectTable(CurrentProjectInfo, _projectEditInfo, new List<ProjectTable>() { JsbTable });
                //更新修改的项目编号等
                foreach (var item in _projectEditInfo.AllProjectNumberList.Where(a => a.IsValueChange))
                {
                    // Changed project numbers are copied into both the property view model and the
                    // current project's info list, each only where an entry with the same Id
                    // exists.
                    var prjItem = projectPropertyVm.ProjectEditInfo.AllProjectNumberList.FirstOrDefault(a => a.Id == item.Id);
                    if (prjItem != null)
                        prjItem.Value = item.Value;
                    prjItem = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(a => a.Id == item.Id);
                    if (prjItem != null)
                        prjItem.Value = item.Value;
                }

                // Template configuration and the Word template list are reloaded before the
                // bookmark maps below are built from WordTemplateConfigList.
                ConfigInfoManager.UpdateTemplateConfigList(CurrentProjectInfo);
                ProjectFileManager.Instance.ReloadWordTemplateList(CurrentProjectInfo);

                //第二步：收集信息  
                var mainVm = GetVM<WordEditViewModel>();
                // Whether a Word editor view is open decides whether documents are switched inside
                // that view or on the files through _wordOperate.
                bool isCurrentOpen = mainVm.WordEditView != null;

                if (isCurrentOpen)
                {
                    // The open document is saved before any bookmark switching.
                    mainVm.WordEditView.SaveCurrentWord();
                }

                bool IsWholeWord = false;
                // Bookmarks are reloaded only when some catalog ids are marked for reload.
                // Afterwards the set is cleared and the whole-document preparation path below is
                // taken.
                if (projectPropertyVm.ProjectEditInfo.NeedReloadWordCatalogIds.Count > 0)
                {

                    // Runs once per distinct document URL. The bookmark map is built from the
                    // whole config list on every pass, and only the closed-document branch uses
                    // fileUrl.
                    foreach (var fileUrl in CurrentProjectInfo.WordTemplateConfigList.GroupBy(a => a.DocumentUrl).Select(a => a.Key).ToList())
                    {
                        Dictionary<string, string> bookMarkFiles = new Dictionary<string, string>();
                        List<decimal> updateItems = new List<decimal>();

                        foreach (var item in CurrentProjectInfo.WordTemplateConfigList.Where(a => !string.IsNullOrEmpty(a.TemplateLinkId) || !string.IsNullOrEmpty(a.TemplateLinkId2) || !string.IsNullOrEmpty(a.TemplateLinkId3)))
                        {
                            // A config is matched by its first, then second, then third link id,
                            // and only the first match counts. The source prefers the
                            // highest-numbered non-empty URL, e.g. TemplateUrl3 over TemplateUrl2
                            // over TemplateUrl for the first link. A null link bookmark falls back
                            // to BookMark. Dictionary.Add throws if two configs yield the same
                            // bookmark.
                            if (!string.IsNullOrEmpty(item.TemplateLinkId) && projectPropertyVm.ProjectEditInfo.NeedReloadWordCatalogIds.Contains(item.TemplateLinkId))
                            {
                                var url = item.TemplateUrl;
                                if (!string.IsNullOrEmpty(item.TemplateUrl3))
                                    url = item.TemplateUrl3;
                                else if (!string.IsNullOrEmpty(item.TemplateUrl2))
                                    url = item.TemplateUrl2;
                                bookMarkFiles.Add(item.TemplateBookmark ?? item.BookMark, CurrentProjectInfo.BaseDir + url);
                                updateItems.Add(item.Idx);
                            }
                            else if (!string.IsNullOrEmpty(item.TemplateLinkId2) && projectPropertyVm.ProjectEditInfo.NeedReloadWordCatalogIds.Contains(item.TemplateLinkId2))
                            {
                                var url = item.TemplateUrl2;
                                if (!string.IsNullOrEmpty(item.TemplateUrl3))
                                    url = item.TemplateUrl3;
                                bookMarkFiles.Add(item.TemplateBookmark2 ?? item.BookMark, CurrentProjectInfo.BaseDir + url);
                                updateItems.Add(item.Idx);
                            }
                            else if (!string.IsNullOrEmpty(item.TemplateLinkId3) && projectPropertyVm.ProjectEditInfo.NeedReloadWordCatalogIds.Contains(item.TemplateLinkId3))
                            {
                                bookMarkFiles.Add(item.TemplateBookmark3 ?? item.BookMark, CurrentProjectInfo.BaseDir + item.TemplateUrl3);
                                updateItems.Add(item.Idx);
                            }
                        }

                        // For configs that list edit tables, each comma-separated table key is
                        // pointed at the config's own document. This happens when any id returned
                        // by GetAllParentWordTemplateConfigInfo is among the updated ones. Empty
                        // keys and keys already mapped are skipped.
                        foreach (var item in CurrentProjectInfo.WordTemplateConfigList.Where(a => !string.IsNullOrEmpty(a.ContainEditTables)).ToList())
                        {
                            List<decimal> ids = new List<decimal>();
                            CurrentProjectInfo.GetAllParentWordTemplateConfigInfo(ids, item.Idx, true);
                            if (ids.Any(x => updateItems.Contains(x)))
                            {
                                foreach (var key in item.ContainEditTables.Split(','))
                                {
                                    if (!string.IsNullOrEmpty(key) && !bookMarkFiles.ContainsKey(key))
                                        bookMarkFiles.Add(key, CurrentProjectInfo.BaseDir + item.DocumentUrl);
                                }
                            }
                        }

                        // With the editor open, the map is applied in the view and the document
                        // saved. Otherwise, the file at BaseDir plus fileUrl is switched directly.
                        if (isCurrentOpen)
                        {
                            mainVm.WordEditView.DynamicSwitchWord(CurrentProjectInfo.ValidateList, bookMarkFiles, StaticObj.WordTextFieldValueCache, StaticObj.WordCheckBoxValueCache, StaticObj.WordTextFieldEmptyValueCache, StaticObj.WordTableCache, StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict, false, false);
                            mainVm.WordEditView.SaveCurrentWord();
                        }
                        else
                        {
                            _wordOperate.DynamicSwitchWord(CurrentProjectInfo.BaseDir + fileUrl, CurrentProjectInfo.ValidateList, bookMarkFiles, StaticObj.WordTextFieldValueCache, StaticObj.WordCheckBoxValueCache, StaticObj.WordTextFieldEmptyValueCache, StaticObj.WordTableCache, StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict, false, false);
                        }
                    }

                    IsWholeWord = true;
                    projectPropertyVm.ProjectEditInfo.NeedReloadWordCatalogIds.Clear();
                }

                foreach (var item in projectPropertyVm.ProjectEditInfo.NeedReloadFieldBookmark)
                {
                    // Rich-text field bookmarks are cached with BaseDir prefixed to each path,
                    // adding or overwriting each key.
                    StaticObj.WordRichTextFieldBookmarkCache.AddOrUpdate(item.Key, CurrentProjectInfo.BaseDir + item.Value, (x, y) => y = CurrentProjectInfo.BaseDir + item.Value);
                }

                // After a bookmark reload, all Word tables and field text are prepared. Otherwise
                // only this table is prepared, and field text is prepared with an empty list.
                if (IsWholeWord)
                {
                    _wordeEditBuss.PrepareWordTable(CurrentProjectInfo);
                    _wordeEditBuss.PrepareWordFieldText(CurrentProjectInfo);
                }
                else
                {
                    _wordeEditBuss.PrepareWordTable(CurrentProjectInfo, new List<string>() { JsbTable.Id });
                    _wordeEditBuss.PrepareWordFieldText(CurrentProjectInfo, new List<string>());
                }
                // Writes the edited rows back into the matching table of _projectEditInfo. A null
                // or empty row list is mirrored as such, equal hash codes share one collection,
                // and otherwise a JSON round trip stores an independent copy.
                var 編制目錄Table = _projectEditInfo.AllProjectTableList.FirstOrDefault(a => a.Id == JsbTable.Id);
                if (編制目錄Table != null)
                {
                    編制目錄Table.IsUnion = JsbTable.IsUnion;

                    if (JsbTable.TabRows == null)
                    {
                        編制目錄Table.TabRows = null;
                    }
                    else if (JsbTable.TabRows.Count == 0)
                    {
                        編制目錄Table.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                    }
                    else if (編制目錄Table.GetHashCode() == JsbTable.GetHashCode())
                    {
                        編制目錄Table.TabRows = JsbTable.TabRows;
                    }
                    else
                    {
                        var json = JsonHelper.Serialize(JsbTable.TabRows);
                        編制目錄Table.TabRows = JsonHelper.Deserialize<ThreadSafeObservableCollection<ProjectSpecializedRowInfo>>(json);
                    }
                }


                try
                {
                    // Any exception while updating all Word documents is shown as an error, and
                    // the dialog still closes with a true result.
                    mainVm.WordEditView.UpdateAllWord(CurrentProjectInfo.ValidateList, StaticObj.WordTextFieldValueCache, StaticObj.WordCheckBoxValueCache, StaticObj.WordTextFieldEmptyValueCache, StaticObj.WordTableCache, StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict);
                }
                catch (Exception exp)
                {
                    MessageBoxService.Error(exp.Message);
                }
                if (isCurrentOpen)
                    mainVm.WordEditView.ReloadEditInfo(false);
                WindowDialogResult = true;
                TryCloseAsync(true);
            }));
        }

    }
}
