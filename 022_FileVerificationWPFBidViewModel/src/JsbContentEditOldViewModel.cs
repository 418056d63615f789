/*
 * Edits the chapter rows of one project table in a dialog and writes them back to the project and
 * its Word documents. Init picks the table whose Id matches the tab id, RefreshTable turns its
 * rows into SwAndJsInfo items in JsbList, and UpdateList renumbers chapter names and sets row
 * indexes. AddChapter, DeleteChapter, DeleteSelectedChapter and ImportData change
 * JsbTable.TabRows, create or delete per-row upload folders, flag the project for a Word update
 * and publish a tree message when the view is shown. Confirm checks names and images, then passes
 * currentProjectRefresh to ShowSubBaseForm; SaveToConfig saves the table, switches Word templates
 * when needed and copies the rows into ProjectInfoViewModel.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows;

using Caliburn.Micro;

using System.Text.RegularExpressions;

using System.Linq;

using FileVerification.Business.DataManager;
using FileVerification.Business.Interface;
using FileVerification.Business.Messenger;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.Bid.ViewModel.Buss;

namespace FileVerification.WPF.Bid.ViewModel
{
    /// <summary>
    /// Holds one table (JsbTable) and a parallel display list (JsbList). Both must stay in the same
    /// row order, because AddChapter and ImportData use an index from TabRows to insert into
    /// JsbList too. Edits are kept in memory until Confirm leads to SaveToConfig.
    /// </summary>
    public class JsbContentEditOldViewModel : WPF.ViewModelBase.BaseViewModel
    {
        /// <summary>
        /// Word helper used by SaveToConfig to switch templates directly in a document file when no
        /// Word edit view is open.
        /// </summary>
        private IWordOperate _wordOperate;

        /// <summary>
        /// Business helper created in Init from the project's template file type. SaveToConfig uses
        /// it to prepare Word tables and field text, so Init must run before Confirm.
        /// </summary>
        private WPF.ViewModelBase.Buss.WordeEditVmBussBase _bidTableVmBuss;

        /// <summary>
        /// Resolved from the IoC container in the constructor. The add, delete and import methods
        /// publish SCHEMA_TREE_ADD_TABLE messages through it.
        /// </summary>
        public IEventAggregator EventAggregator;


        /// <summary>
        /// Builds an empty display list and the table-name-to-title map. It stores the Word helper
        /// and resolves the event aggregator. No table is loaded until Init is called.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public JsbContentEditOldViewModel(IWindowManager windowManager,
            IMessageBoxService messageBoxService,
            IWordOperate wordOperate)
            : base(windowManager, messageBoxService)
        {
            JsbList = new ThreadSafeObservableCollection<SwAndJsInfo>();
            // Maps a table name (JsbTable.Name) to the title prefix used in chapter names, such as
            // "title    3    ". UpdateList, AddChapter and ImportData look up JsbTable.Name with
            // the indexer, so a table whose name is not a key throws KeyNotFoundException. The
            // keys also act as protected chapter names: IsVisibility, IsEnabled and
            // DeleteSelectedChapter treat a row whose name equals a key as special.
            _g_dic_titleName_byJsbTableName = new Dictionary<string, string>()
            {
                {"首页评估记录",Common.StaticClass.Word.sl_n_pinggujilu},
                {"设计报审情况",Common.StaticClass.Word.sl_n_bishen},
                {"项目投标注册证书使用情况",Common.StaticClass.Word.sl_n_jiaojichengnuo},
                {"保证金缴纳情况",Common.StaticClass.Word.sl_n_baozhengjinjunafun},
                {"企业商务资信",Common.StaticClass.Word.sl_n_qiyeshangwuzixin},
                {"企业近三年业绩情况",Common.StaticClass.Word.sl_n_yejilan},
                {"业绩融合上传及查询记录",Common.StaticClass.Word.sl_n_guanlichaxun},
                {"人员业绩融合上传及查询记录",Common.StaticClass.Word.sl_n_rengyjilan},
                {"计价情况",Common.StaticClass.Word.sl_n_jijiazilan},
                {"现场勘查记录",Common.StaticClass.Word.sl_n_kanchajilu},
                {"投标文件内容自查表",Common.StaticClass.Word.sl_n_neirongzicha},
                {"政府指导价、政府定价的建设项目评估",Common.StaticClass.Word.sl_n_zhidao},
                {"最低投标价自查情况",Common.StaticClass.Word.sl_n_zujidijialanfa},
                {"计价自查情况",Common.StaticClass.Word.sl_n_jijiazicha},
                {"相关证书标准验证结果",Common.StaticClass.Word.sl_n_biaozhun},
                {"人员自查",Common.StaticClass.Word.sl_n_renyuanzicha},
                {"投标报价",Common.StaticClass.Word.sl_n_toubaobiao},
                {"人员简历",Common.StaticClass.Word.sl_n_jianli},
                {"工程项目业绩",Common.StaticClass.Word.sl_n_yeji},
                {"其他业绩",Common.StaticClass.Word.sl_n_qitayeji},
                {"资质情况",Common.StaticClass.Word.sl_n_zizhizilan},
                {"项目经理自查",Common.StaticClass.Word.sl_n_shenbaozigezhizilan},
                {"拟投入的主要施工、检测设备情况",Common.StaticClass.Word.sl_n_jiancesheibei}
            };

            // The Word helper is only read in SaveToConfig, on the branch where no Word edit view
            // exists.
            _wordOperate = wordOperate;
            // Resolved from the container, not injected, so a container with IEventAggregator
            // registered must be set up before this view model is created.
            EventAggregator = IoC.Get<IEventAggregator>();
        }

        #region 实体对象属性

        /// <summary>
        /// Id of the project table shown here. Action_Exists_TabId compares it to ProjectTable.Id
        /// when RefreshTable selects JsbTable.
        /// </summary>
        private string _tabId;

        /// <summary>
        ///     视图Id
        /// </summary>
        public string TabId
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _tabId; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // An ordinal comparison skips the notification when the same id is set again; null
                // and null count as equal.
                if (string.Equals(_tabId, value, StringComparison.Ordinal))
                {
                    return;
                }

                _tabId = value;
                OnPropertyChanged(StaticClass.NotifyCode.TabId);
            }
        }

        /// <summary>
        /// Set only by Init. RefreshTable reads AllProjectTableList from it, so RefreshTable before
        /// Init throws on a null reference.
        /// </summary>
        private ProjectEditInfo _projectEditInfo;

        /// <summary>
        /// 项目编辑信息
        /// </summary>
        public ProjectEditInfo ProjectEditInfo
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _projectEditInfo; }
        }


        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="projectEditInfo"></param>
        /// <param name="tabId"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Init(ProjectEditInfo projectEditInfo, string tabId, string tableName)
        {
            // Order matters here. The business helper comes first, then the edit info and TabId,
            // because RefreshTable reads both. UpdateList needs JsbTable, which RefreshTable sets.
            // UpdateList is called without auto-sort here, so opening the dialog only assigns
            // RowIdx values and leaves the names as they are.
            _bidTableVmBuss = VmBussFactory.CreateWordEditBuss(CurrentProjectInfo.TemplateFileType, WindowManager, MessageBoxService);
            _projectEditInfo = projectEditInfo;
            TabId = tabId;
            DisplayName = tableName;
            RefreshTable();
            UpdateList();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RefreshTable()
        {
            // Picks the first table whose Id equals TabId. If none matches, JsbTable becomes null
            // and the loop below throws.
            JsbTable = _projectEditInfo.AllProjectTableList.Where(Action_Exists_TabId).FirstOrDefault();

            // Rebuilds the whole display list from the table rows, so any JsbList item made
            // earlier is replaced by a new object.
            var ls = new List<SwAndJsInfo>();
            int i = 0;
            foreach (var xx in JsbTable.TabRows)
            {
                var thejsBaseInfo = SwAndJsInfo.FromTableRow(xx);
                // Only the first row gets IsNameEditing false; every later row gets true. For
                // three rows the flags are false, true, true.
                thejsBaseInfo.IsNameEditing = i > 0;
                i++;
                ls.Add(thejsBaseInfo);
            }
            // ResetList swaps the contents of the existing collection instead of replacing
            // JsbList, so bindings to the collection stay attached.
            JsbList.ResetList(ls);
            // Selects the first chapter, or null when the table has no rows.
            SelectChapter = JsbList.FirstOrDefault();
        }

        /// <summary>
        /// Walks JsbList in order and gives each item a RowIdx of the form tableCode_position. With
        /// isAutoSort it also renumbers matching chapter names from 1. Example: JsbTable.Code
        /// "a/b/3_2" gives tableCode "3.2", so rows get RowIdx "3.2_0", "3.2_1", and so on. The
        /// list variable is filled but not read afterward.
        /// </summary>
        private void UpdateList(bool isAutoSort = false)
        {
            int k = 0;
            // Takes the part after the last '/' and turns underscores into dots. A code with no
            // '/' is used whole.
            var tableCode = JsbTable.Code.Split('/').LastOrDefault().Replace('_', '.');
            var title = _g_dic_titleName_byJsbTableName[JsbTable.Name];
            List<string> list = new List<string>();
            // Matches a chapter name of the form title, two to four whitespace characters, a
            // number starting with 1-9, two to four whitespace characters. Only names that match
            // exactly once are renumbered.
            var regexStr = title + @"\s{2,4}[1-9][0-9]*\s{2,4}";
            // Counts only names that match the pattern. Names that don't match keep their text and
            // do not use up a number.
            var reindex = 1;
            foreach (var item in JsbList)
            {
                bool isNeedSort = false;
                if (!string.IsNullOrEmpty(item.NameInfo.Value) &&
                    Regex.Matches(item.NameInfo.Value, regexStr, RegexOptions.IgnoreCase).Count == 1)
                {
                    isNeedSort = true;
                }
                // Example with title T and names "T    7    ", "Other", "T    2    ": the first
                // becomes "T    1    ", "Other" stays, and the third becomes "T    2    ". Each
                // renamed item still gets its RowIdx from its position k: 0, 1, 2.
                if (isAutoSort && isNeedSort)
                {
                    string name = title + "    " + reindex.ToString() + "    ";
                    // Writes only when the text differs, which avoids a change notification for
                    // names already in place.
                    if (item.NameInfo.Value != name)
                    {
                        item.NameInfo.Value = name;
                    }
                    reindex++;
                }
                list.Add(item.NameInfo.Value);
                // k counts every row, matching or not, so RowIdx follows the list position and not
                // the chapter number.
                item.RowIdx = $"{tableCode}_{k}";
                k++;
            }
        }


        /// <summary>
        ///     当前表格模型
        /// </summary>
        public ProjectTable JsbTable
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return JsbTable1; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Equals with the current value skips the notification. Setting the same table
                // again does nothing.
                if (Equals(JsbTable1, value))
                {
                    return;
                }

                JsbTable1 = value;
                OnPropertyChanged(StaticClass.NotifyCode.Table);
            }
        }

        /// <summary>
        ///     结果列表
        /// </summary>
        public ThreadSafeObservableCollection<SwAndJsInfo> JsbList
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return JsbList1; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Replacing the collection raises the List notification. RefreshTable does not use
                // this setter; it calls ResetList on the existing collection.
                if (Equals(JsbList1, value))
                {
                    return;
                }

                JsbList1 = value;
                OnPropertyChanged(StaticClass.NotifyCode.List);
            }
        }

        /// <summary>
        ///     选择的章节
        /// </summary>
        public SwAndJsInfo SelectChapter
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _selectChapter; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Setting an object that Equals the current one does nothing. ImportData sets null
                // first so that the next assignment always notifies.
                if (Equals(_selectChapter, value))
                {
                    return;
                }

                _selectChapter = value;
                OnPropertyChanged(StaticClass.NotifyCode.SelectChapter);
            }
        }
        #endregion

        #region 实体对象操作
        /// <summary>
        ///     新增章节
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddChapter(string rowId)
        {
            // A table with no row collection gets an empty one, so the lookup and insert below
            // work on a fresh table.
            if (JsbTable.TabRows == null)
            {
                JsbTable.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
            }
            // If rowId matches no row, index is -1, reindex becomes 0, and the new row is appended
            // at the end.
            var oldSelectChapterItem = JsbTable.TabRows.FirstOrDefault(x => x.RowId == rowId);
            var index = JsbTable.TabRows.IndexOf(oldSelectChapterItem);

            #region 新行
            var title = _g_dic_titleName_byJsbTableName[JsbTable.Name];
            // The new name gets the number index+1, taken from the clicked row's position.
            // Example: clicking the row at index 2 gives "title    3    ". UpdateList(true) later
            // renumbers all matching names, so this number is provisional.
            var reindex = index + 1;
            ProjectSpecializedRowInfo thetableRow = new ProjectSpecializedRowInfo();
            thetableRow.RowId = Guid.NewGuid().ToString();
            var tabRows = new ObservableDictionary<string, ProjectSpecializedInfo>();
            // Creates one cell per table column, keyed by column Id, with that column's name, Id
            // and Word display index.
            foreach (var item in JsbTable.TabColumns)
            {
                var tabRow = new ProjectSpecializedInfo();
                tabRow.Name = item.Name;
                tabRow.Id = item.Id;
                tabRow.WordShowIdx = item.WordShowIdx;
                // A ValidateList entry with the same Id supplies the default value. A column whose
                // validation name is the chapter-name field gets the generated title instead,
                // which overrides any default.
                var validata = CurrentProjectInfo.ValidateList.FirstOrDefault(x => x.Id == item.Id);
                if (validata != null)
                {
                    if (!string.IsNullOrEmpty(validata.DefaultValue))
                    {
                        tabRow.Value = validata.DefaultValue;
                    }
                    if (validata.Name == "章节名称")
                    {
                        tabRow.Value = title + "    " + reindex.ToString() + "    ";
                    }
                }
                tabRows.Add(item.Id, tabRow);
            }
            thetableRow.TabRows = tabRows;

            var newJsbItem = SwAndJsInfo.FromTableRow(thetableRow);
            #endregion
            // The new row goes right after the clicked row, unless no row matched or the clicked
            // row is last; in those cases it is appended. The same index is used for TabRows and
            // JsbList, which relies on both lists having the same order.
            if (oldSelectChapterItem != null && JsbTable.TabRows.Last() != oldSelectChapterItem)//不选中，新增的不存在，在没有选中的下面新增，在记录的的位置插入
            {
                JsbTable.TabRows.Insert(index + 1, thetableRow);
                JsbList.Insert(index + 1, newJsbItem);

            }
            else//选中新增，则在尾部增加
            {
                JsbTable.TabRows.Add(thetableRow);
                JsbList.Add(newJsbItem);
            }

            // Renumbers all chapter names and RowIdx values after the insert, so the new row and
            // the rows after it get their final numbers.
            UpdateList(true);

            // The tree message is published only when the view is a loaded and visible
            // FrameworkElement, so a hidden dialog does not change the schema tree.
            var ownerView = GetView() as FrameworkElement;
            if (ownerView != null && ownerView.IsLoaded && ownerView.IsVisible)
            {
                EventAggregator.PublishOnUIThreadAsync(new MessengerObj
                {
                    Name = StaticClass.MessengerCode.SCHEMA_TREE_ADD_TABLE,
                    Value = newJsbItem,
                });
            }

            // Marks the project so that the Word document is updated later. The table rows are
            // changed only in memory here.
            CurrentProjectInfo.IsNeedUpdateWord = true;

        }

        /// <summary>
        ///     删除章节
        /// </summary>
        /// <param name="rowId">当前章节模型</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DeleteChapter(string rowId)
        {
            // The confirmation dialog comes first. An empty or unknown rowId only shows a warning
            // after the user has agreed to delete.
            string rowId1 = rowId;
            if (MessageBoxService.YesNo(StaticClass.WindowMessage.DeleteOperate))
            {
                if (string.IsNullOrEmpty(rowId1))
                {
                    MessageBoxService.Warning(StaticClass.WindowMessage.Content);
                    return;
                }
                var item = JsbTable.TabRows.FirstOrDefault(a => a.RowId == rowId1);
                if (item == null)
                {
                    MessageBoxService.Warning(StaticClass.WindowMessage.Content);
                    return;
                }
                // The position is read before the removal, so it is the deleted row's old index in
                // JsbList. It is -1 if no list item has that Idx.
                var tabJsbIndex = JsbList.IndexOf(JsbList.FirstOrDefault(x => x.Idx == rowId1));
                // Only TabRows is changed directly; RefreshTable below rebuilds JsbList from it.
                JsbTable.TabRows.Remove(item);
                // The row's upload folder, BaseDir plus the upload path plus "/" plus RowId, is
                // deleted with its contents, but only when the table has an image or file column.
                if (JsbTable.TabColumns.Any(x => x.Type == StaticClass.ValidState.ImageType ||
                    x.Type == StaticClass.ValidState.FileType))
                {
                    var comparePath = CurrentProjectInfo.BaseDir + StaticClass.PathInfo.BidImageFileUploadPath + "/" + item.RowId;
                    if (Directory.Exists(comparePath))
                    {
                        Directory.Delete(comparePath, true);
                    }
                }

                CurrentProjectInfo.IsNeedUpdateWord = true;

                RefreshTable();
                UpdateList(true);
                var ownerView = GetView() as FrameworkElement;
                if (ownerView != null && ownerView.IsLoaded && ownerView.IsVisible)
                {
                    EventAggregator.PublishOnUIThreadAsync(new MessengerObj
                    {
                        Name = StaticClass.MessengerCode.SCHEMA_TREE_ADD_TABLE,
                        Value = tabJsbIndex > 0 && tabJsbIndex < JsbList.Count - 1 ? JsbList[tabJsbIndex - 1] : JsbList.FirstOrDefault(),
                    });
                }

            }
        }

        /// <summary>
        ///     删除选中的章节
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DeleteSelectedChapter()
        {
            // Shows a reminder and stops when nothing is checked; no confirmation dialog is shown
            // in that case.
            if (!JsbList.Any(x => x.IsSelect))
            {
                MessageBoxService.Warning(StaticClass.WindowMessage.DeleteRemind);
                return;
            }
            if (MessageBoxService.YesNo(StaticClass.WindowMessage.DeleteOperate))
            {
                // tabJsbIndex keeps the smallest index among deleted items. A value of 0 counts as
                // unset, so any later item replaces it.
                int tabJsbIndex = 0;
                bool hasHavallDel = false;
                // Uses a snapshot array because TabRows changes inside the loop. JsbList itself is
                // not changed until RefreshTable runs.
                var items = JsbList.Where(x => x.IsSelect).ToArray();
                for (int i = 0; i < items.Length; i++)
                {
                    var deleteItem = items[i];
                    // Rows flagged as not deletable are skipped without counting toward anything.
                    if (deleteItem.RowInfo.IsDiabledDeleted)
                    {
                        continue;
                    }
                    // The first checked item whose name equals a table-name key is kept and sets
                    // hasHavallDel. Later checked items with such a name are deleted like any
                    // other row.
                    if (!hasHavallDel && _g_dic_titleName_byJsbTableName.Keys.Contains(deleteItem.NameInfo.Value))
                    {
                        hasHavallDel = true;
                        continue;
                    }
                    var bbb = JsbList.IndexOf(deleteItem);
                    if (tabJsbIndex == 0 || bbb < tabJsbIndex)
                    {
                        tabJsbIndex = bbb;
                    }

                    // Matches the table row by the item's Idx, which equals the row's RowId. A
                    // checked item with no matching row is ignored.
                    var originRow = JsbTable.TabRows.FirstOrDefault(a => a.RowId == deleteItem.Idx);
                    if (originRow != null)
                    {
                        JsbTable.TabRows.Remove(originRow);
                        if (JsbTable.TabColumns.Any(x => x.Type == StaticClass.ValidState.ImageType ||
                        x.Type == StaticClass.ValidState.FileType))
                        {
                            var comparePath = CurrentProjectInfo.BaseDir + StaticClass.PathInfo.BidImageFileUploadPath + "/" + originRow.RowId;
                            if (Directory.Exists(comparePath))
                            {
                                Directory.Delete(comparePath, true);
                            }
                        }
                    }

                }

                CurrentProjectInfo.IsNeedUpdateWord = true;

                // The list is rebuilt and renumbered once after all removals, not after each one.
                RefreshTable();
                UpdateList(true);
                var ownerView = GetView() as FrameworkElement;
                if (ownerView != null && ownerView.IsLoaded && ownerView.IsVisible)
                {
                    EventAggregator.PublishOnUIThreadAsync(new MessengerObj
                    {
                        Name = StaticClass.MessengerCode.SCHEMA_TREE_ADD_TABLE,
                        Value = tabJsbIndex > 0 && tabJsbIndex < JsbList.Count - 1 ? JsbList[tabJsbIndex - 1] : JsbList.FirstOrDefault(),
                    });
                }

            }
        }

        /// <summary>
        ///     导入数据源内容
        /// </summary>
        /// <param name="rowId">当前章节模型</param>
        /// <param name="swAndJsInfos">数据源</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ImportData(string rowId, List<SwAndJsInfo> swAndJsInfos)
        {
            // With an empty rowId, the first list row becomes the import target and all other rows
            // are removed together with their upload folders. The import then replaces the whole
            // table's content.
            string rowId1 = rowId;
            if (string.IsNullOrEmpty(rowId1))
            {
                int firstCnt = 0;
                var items = JsbList.ToArray();
                for (int i = 0; i < items.Length; i++)
                {
                    var deleteItem = items[i];

                    // firstCnt only marks the first pass. That row's Idx becomes rowId1 and the
                    // row is kept.
                    if (firstCnt == 0)
                    {
                        rowId1 = deleteItem.Idx;
                        firstCnt++;
                        continue;
                    }

                    var originRow = JsbTable.TabRows.FirstOrDefault(a => a.RowId == deleteItem.Idx);
                    if (originRow != null)
                    {
                        JsbTable.TabRows.Remove(originRow);
                        if (JsbTable.TabColumns.Any(x => x.Type == StaticClass.ValidState.ImageType ||
                           x.Type == StaticClass.ValidState.FileType))
                        {
                            var comparePath = CurrentProjectInfo.BaseDir + StaticClass.PathInfo.BidImageFileUploadPath + "/" + originRow.RowId;
                            if (Directory.Exists(comparePath))
                            {
                                Directory.Delete(comparePath, true);
                            }
                        }
                    }

                }
            }




            // The target row must exist; otherwise a warning is shown and nothing is imported.
            // When the table is empty and rowId is empty, rowId1 stays empty and this returns.
            var oldSelectChapterItem = JsbTable.TabRows.FirstOrDefault(x => x.RowId == rowId1);
            if (oldSelectChapterItem == null)
            {
                MessageBoxService.Warning(StaticClass.WindowMessage.Content);
                return;
            }
            // index is the slot right after the target. isCountEnd is true when the target is the
            // last row, and then every new row is appended instead of inserted.
            var index = JsbTable.TabRows.IndexOf(oldSelectChapterItem) + 1;

            bool isCountEnd = index == JsbTable.TabRows.Count;

            #region 新行
            int importIdx = 0;
            foreach (var item in swAndJsInfos)
            {
                // The first imported item overwrites the target row in place; each later item
                // becomes a new row.
                if (importIdx == 0)
                {
                    var tabRowContent = oldSelectChapterItem.TabRows.FirstOrDefault(x => x.Value.Name == "章节内容");
                    // Each "↑" in imported content becomes a line break.
                    tabRowContent.Value.Value = item.Content.Replace("↑", Environment.NewLine);
                    var tabRowsImage = oldSelectChapterItem.TabRows.FirstOrDefault(x => x.Value.Name == "章节附件");
                    // Image paths are split on '|'. Each file is copied into the target row's
                    // upload folder, and the value stores "RowId/filename" entries joined with
                    // '|'. Two sources with the same file name map to the same destination name.
                    if (!string.IsNullOrEmpty(item.Images))
                    {
                        var newImagePathList = new List<string>();
                        foreach (var imagepath in item.Images.Split('|'))
                        {
                            var comparePath = CurrentProjectInfo.BaseDir + StaticClass.PathInfo.BidImageFileUploadPath + "/" + oldSelectChapterItem.RowId;
                            if (!System.IO.Directory.Exists(comparePath))
                            {
                                System.IO.Directory.CreateDirectory(comparePath);
                            }
                            var newImagePath = Path.Combine(comparePath, Path.GetFileName(imagepath));
                            FileHelper.FileCopy(imagepath, newImagePath);
                            newImagePathList.Add(oldSelectChapterItem.RowId + "/" + Path.GetFileName(imagepath));
                        }
                        tabRowsImage.Value.Value = String.Join("|", newImagePathList);
                    }
                    else if (!string.IsNullOrEmpty(tabRowsImage.Value.Value))
                    {
                        var comparePath = CurrentProjectInfo.BaseDir + StaticClass.PathInfo.BidImageFileUploadPath + "/" + oldSelectChapterItem.RowId;
                        if (Directory.Exists(comparePath))
                        {
                            Directory.Delete(comparePath, true);
                        }
                        tabRowsImage.Value.Value = "";
                    }
                    importIdx++;
                    continue;
                }


                var title = _g_dic_titleName_byJsbTableName[JsbTable.Name];
                // New rows are named with the current index; UpdateList(true) below renumbers
                // them, so the number here is only a starting value.
                var reindex = index;
                ProjectSpecializedRowInfo thetableRow = new ProjectSpecializedRowInfo();
                thetableRow.RowId = Guid.NewGuid().ToString();
                var tabRows = new ObservableDictionary<string, ProjectSpecializedInfo>();
                foreach (var xxx in JsbTable.TabColumns)
                {
                    var tabRow = new ProjectSpecializedInfo();
                    tabRow.Name = xxx.Name;
                    tabRow.Id = xxx.Id;
                    tabRow.WordShowIdx = xxx.WordShowIdx;
                    var validata = CurrentProjectInfo.ValidateList.FirstOrDefault(aa => aa.Id == xxx.Id);
                    if (validata != null)
                    {
                        if (!string.IsNullOrEmpty(validata.DefaultValue))
                        {
                            tabRow.Value = validata.DefaultValue;
                        }
                    }
                    // Checked by column name, not by validation name as in AddChapter, so the
                    // generated title replaces any default from ValidateList.
                    if (xxx.Name == "章节名称")
                    {
                        tabRow.Value = title + "    " + reindex.ToString() + "    ";
                    }
                    if (xxx.Name == "章节内容")
                    {
                        tabRow.Value = item.Content.Replace("↑", Environment.NewLine);
                    }
                    else if (xxx.Name == "章节附件" && !string.IsNullOrEmpty(item.Images))
                    {
                        var newImagePathList = new List<string>();
                        foreach (var imagepath in item.Images.Split('|'))
                        {
                            var comparePath = CurrentProjectInfo.BaseDir + StaticClass.PathInfo.BidImageFileUploadPath + "/" + thetableRow.RowId;
                            if (!System.IO.Directory.Exists(comparePath))
                            {
                                System.IO.Directory.CreateDirectory(comparePath);
                            }
                            var newImagePath = Path.Combine(comparePath, Path.GetFileName(imagepath));
                            FileHelper.FileCopy(imagepath, newImagePath);
                            newImagePathList.Add(thetableRow.RowId + "/" + Path.GetFileName(imagepath));
                        }
                        tabRow.Value = String.Join("|", newImagePathList);
                    }
                    tabRows.Add(xxx.Id, tabRow);
                }
                thetableRow.TabRows = tabRows;

                var newJsbItem = SwAndJsInfo.FromTableRow(thetableRow);
                #endregion

                if (isCountEnd)//末尾则直接添加
                {
                    JsbTable.TabRows.Add(thetableRow);
                    JsbList.Add(newJsbItem);
                }
                else
                {
                    // index moves forward after each insert, so imported rows keep their source
                    // order after the target. Example: target at 1, so index starts at 2; items 2
                    // and 3 go to positions 2 and 3.
                    JsbTable.TabRows.Insert(index, thetableRow);
                    JsbList.Insert(index, newJsbItem);
                    index++;

                }
            }

            CurrentProjectInfo.IsNeedUpdateWord = true;
            // RefreshTable makes new list items, so the selection is cleared and then reset to the
            // item whose Idx equals the target RowId. The null step makes sure the setter notifies
            // even if the new item Equals the old one.
            RefreshTable();
            UpdateList(true);
            SelectChapter = null;
            SelectChapter = JsbList.FirstOrDefault(a => a.Idx == rowId1);

            var ownerView = GetView() as FrameworkElement;
            if (ownerView != null && ownerView.IsLoaded && ownerView.IsVisible)
            {
                // The tree is sent the reselected target chapter, and only while the view is
                // shown.
                EventAggregator.PublishOnUIThreadAsync(new MessengerObj
                {
                    Name = StaticClass.MessengerCode.SCHEMA_TREE_ADD_TABLE,
                    Value = SelectChapter,
                });
            }

        }

        /// <summary>
        ///     确认按钮
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Confirm()
        {
            // Any chapter with an empty name blocks saving with a warning.
            if (JsbList.Any(x => string.IsNullOrEmpty(x.NameInfo.Value)))
            {
                MessageBoxService.Warning(StaticClass.WindowMessage.JsbNameEmpty);
                return;
            }
            // An image counts as present when its file name appears anywhere in the chapter's
            // content text. Images not found are listed per row with the row's RowIdx and name.
            var imageItems = JsbList.Where(x => !string.IsNullOrEmpty(x.ImageInfo.Value)).ToList();
            if (imageItems.Count > 0)
            {
                var imageTipMsg = "";
                foreach (var item in imageItems)
                {
                    var ss = item.ImageInfo.Value.Split('|');
                    var notExitImageName = new List<string>();
                    foreach (var image in ss)
                    {
                        var imageName = Path.GetFileName(image);
                        if (!item.ContentInfo.Value.Contains(imageName))
                        {
                            notExitImageName.Add(imageName);
                        }
                    }
                    if (notExitImageName.Count > 0)
                    {
                        imageTipMsg = imageTipMsg + "序号" + item.RowIdx + item.NameInfo.Value + "的" +
                            String.Join("、", notExitImageName) + "在员工端图片管理中不存在" + Environment.NewLine;
                    }
                }
                if (!string.IsNullOrEmpty(imageTipMsg))
                {
                    // TrimEnd here takes a string argument, the newline. The user can still
                    // continue past the image list by answering yes; no stops the save.
                    imageTipMsg = imageTipMsg.TrimEnd(Environment.NewLine);
                    if (!MessageBoxService.YesNo(imageTipMsg + StaticClass.WindowMessage.CanNotRetuenImageBack))
                    {
                        return;
                    }
                }
            }
            // Saving is passed on as the currentProjectRefresh callback, together with the
            // dialog's display name.
            ShowSubBaseForm(currentProjectRefresh, this.DisplayName);
        }

        /// <summary>
        ///     取消当前界面
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Cancel()
        {
            // Without unsaved changes the dialog closes at once. With changes, Cancel keeps it
            // open and Yes goes through Confirm, which handles the save and close itself.
            if (JsbTable.IsValueChange)
            {
                var result = MessageBoxService.YesNoCancel(StaticClass.WindowMessage.ConfirmQuit);
                if (result == MsgBoxResult.Cancel)
                {
                    return;
                }
                if (MsgBoxResult.Yes == result)
                {
                    Confirm();
                    return;
                }
            }
            // No falls through to here and closes with a false result, discarding the in-memory
            // edits.
            WindowDialogResult = false;
            TryCloseAsync(false);
        }

        /// <summary>
        /// 编辑表格指定行的可见性
        /// </summary>
        /// <param name="paras">条件集合</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override Visibility IsVisibility(List<object> paras)
        {
            // paras[0] is the row's Idx. A row is hidden when it is flagged as not deletable or
            // its name equals a table-name key. An Idx with no matching item makes itemJudge null
            // and throws.
            if (paras != null && paras.Count > 0)
            {
                SwAndJsInfo itemJudge;
                string rowIndex = paras[0].ToString();
                itemJudge = JsbList.FirstOrDefault(a => a.Idx == rowIndex);
                if (itemJudge.RowInfo.IsDiabledDeleted ||
                    (!string.IsNullOrEmpty(itemJudge.NameInfo.Value) &&
                    _g_dic_titleName_byJsbTableName.Keys.Contains(itemJudge.NameInfo.Value)))
                {
                    return Visibility.Collapsed;
                }
            }
            return Visibility.Visible;
        }

        /// <summary>
        /// 编辑表格指定行的可用性
        /// </summary>
        /// <param name="paras">条件集合</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool IsEnabled(List<object> paras)
        {
            // Uses the same rule as IsVisibility, so a row that is hidden is also disabled.
            if (paras != null && paras.Count > 0)
            {
                SwAndJsInfo itemJudge;
                string rowIndex = paras[0].ToString();
                itemJudge = JsbList.FirstOrDefault(a => a.Idx == rowIndex);
                if (itemJudge.RowInfo.IsDiabledDeleted ||
                    (!string.IsNullOrEmpty(itemJudge.NameInfo.Value) &&
                    _g_dic_titleName_byJsbTableName.Keys.Contains(itemJudge.NameInfo.Value)))
                {
                    return false;
                }
            }
            return true;
        }

        #endregion

        #region  回调方法
        /// <summary>
        /// Predicate used by RefreshTable to find the table for the current TabId.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool Action_Exists_TabId(ProjectTable a)
        {
            return a.Id == TabId;
        }

        /// <summary>
        /// Runs SaveToConfig on the application dispatcher and waits for it, because SaveToConfig
        /// touches view models and Word edit views that belong to the UI thread.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void currentProjectRefresh()
        {
            Application.Current.Dispatcher.Invoke(new System.Action(SaveToConfig));
        }

        /// <summary>
        /// Save steps run in this order: switcher and table saving, copying changed project
        /// numbers, config and template reload, saving the open Word document, optional template
        /// switching, bookmark cache update, Word table and field preparation, copying rows back to
        /// ProjectInfoViewModel, a full Word update, and closing with a true result.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SaveToConfig()
        {
            ProjectInfoViewModel pvm = GetVM<ProjectInfoViewModel>(false);
            WPF.ViewModelBase.Common.StaticObj.MainBuss.SwitcherSave(CurrentProjectInfo, _projectEditInfo, JsbTable.Pid);

            WPF.ViewModelBase.Common.StaticObj.MainBuss.SaveProjectTable(CurrentProjectInfo, _projectEditInfo, new List<ProjectTable> { JsbTable });

            // Only numbers flagged as changed are copied. Each is written both to
            // ProjectInfoViewModel's edit info and to CurrentProjectInfo's list, matched by Id; a
            // missing Id is skipped.
            foreach (var xxx in _projectEditInfo.AllProjectNumberList.Where(x => x.IsValueChange))
            {
                var yyy = pvm.ProjectEditInfo.AllProjectNumberList.FirstOrDefault(a => a.Id == xxx.Id);
                if (yyy != null)
                {
                    yyy.Value = xxx.Value;
                }

                yyy = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(a => a.Id == xxx.Id);
                if (yyy != null)
                {
                    yyy.Value = xxx.Value;
                }
            }
            ConfigInfoManager.UpdateTemplateConfigList(CurrentProjectInfo);

            ProjectFileManager.Instance.ReloadWordTemplateList(CurrentProjectInfo);

            // ishave_jsbedit decides, here and below, whether Word is changed through the open
            // edit view or through _wordOperate on the file.
            WordEditViewModel wordvm = GetVM<WordEditViewModel>(false);
            bool ishave_jsbedit = wordvm.WordEditView != null;

            if (ishave_jsbedit)
            {
                // The current document is saved before any template switch, so edits in the open
                // view are on disk first.
                wordvm.WordEditView.SaveCurrentWord();
            }

            bool isHasSwitch = false;
            // Template switching runs only when ProjectInfoViewModel has catalog ids queued for
            // reload; the queue is cleared afterward.
            if (pvm.ProjectEditInfo.NeedReloadWordCatalogIds.Count > 0)
            {
                // Loops once per distinct DocumentUrl. The bookmark map is built from the whole
                // config list each pass, and FileName is read only on the _wordOperate branch.
                foreach (var FileName in CurrentProjectInfo.WordTemplateConfigList.GroupBy(a => a.DocumentUrl).Select(a => a.Key).ToList())
                {
                    var tempIdx = new Dictionary<string, string>();
                    List<decimal> updateItems = new List<decimal>();
                    foreach (var item in CurrentProjectInfo.WordTemplateConfigList.Where(x => !string.IsNullOrEmpty(x.TemplateLinkId) || !string.IsNullOrEmpty(x.TemplateLinkId2) || !string.IsNullOrEmpty(x.TemplateLinkId3)))
                    {
                        // The first link id found in the queue wins. For link 1 the path is
                        // TemplateUrl3, else TemplateUrl2, else TemplateUrl; for link 2 it is
                        // TemplateUrl3, else TemplateUrl2; for link 3 it is TemplateUrl3. The
                        // bookmark key falls back to BookMark, and Dictionary.Add throws if two
                        // configs give the same key in one pass.
                        if (!string.IsNullOrEmpty(item.TemplateLinkId) && pvm.ProjectEditInfo.NeedReloadWordCatalogIds.Contains(item.TemplateLinkId))
                        {
                            var tempPath = item.TemplateUrl;
                            if (!string.IsNullOrEmpty(item.TemplateUrl3))
                            {
                                tempPath = item.TemplateUrl3;
                            }
                            else if (!string.IsNullOrEmpty(item.TemplateUrl2))
                            {
                                tempPath = item.TemplateUrl2;
                            }
                            tempIdx.Add(item.TemplateBookmark ?? item.BookMark, CurrentProjectInfo.BaseDir + tempPath);
                            updateItems.Add(item.Idx);
                        }
                        else if (!string.IsNullOrEmpty(item.TemplateLinkId2) && pvm.ProjectEditInfo.NeedReloadWordCatalogIds.Contains(item.TemplateLinkId2))
                        {
                            var tempPath = item.TemplateUrl2;
                            if (!string.IsNullOrEmpty(item.TemplateUrl3))
                            {
                                tempPath = item.TemplateUrl3;
                            }
                            tempIdx.Add(item.TemplateBookmark2 ?? item.BookMark, CurrentProjectInfo.BaseDir + tempPath);
                            updateItems.Add(item.Idx);
                        }
                        else if (!string.IsNullOrEmpty(item.TemplateLinkId3) && pvm.ProjectEditInfo.NeedReloadWordCatalogIds.Contains(item.TemplateLinkId3))
                        {
                            tempIdx.Add(item.TemplateBookmark3 ?? item.BookMark, CurrentProjectInfo.BaseDir + item.TemplateUrl3);
                            updateItems.Add(item.Idx);
                        }
                    }
                    //需要更新的字段包含来自另外文档的模板的
                    foreach (var item in CurrentProjectInfo.WordTemplateConfigList.Where(x => !string.IsNullOrEmpty(x.ContainEditTables)).ToList())
                    {
                        List<decimal> parentIds = new List<decimal>();
                        // Collects the ancestor config ids of this entry. If any ancestor was
                        // switched above, each comma-separated table field it contains is pointed
                        // at this entry's own document, unless the field is already mapped.
                        CurrentProjectInfo.GetAllParentWordTemplateConfigInfo(parentIds, item.Idx, true);
                        if (parentIds.Any(x => updateItems.Contains(x)))
                        {
                            foreach (var editField in item.ContainEditTables.Split(','))
                            {
                                if (!string.IsNullOrEmpty(editField) && !tempIdx.ContainsKey(editField))
                                {
                                    tempIdx.Add(editField, CurrentProjectInfo.BaseDir + item.DocumentUrl);
                                }
                            }
                        }
                    }
                    if (ishave_jsbedit)
                    {
                        // The open edit view switches its own document with the map and the shared
                        // caches, and is saved right after the switch.
                        wordvm.WordEditView.DynamicSwitchWord(CurrentProjectInfo.ValidateList,
                                      tempIdx,
                                      WPF.ViewModelBase.Common.StaticObj.WordTextFieldValueCache,
                                      WPF.ViewModelBase.Common.StaticObj.WordCheckBoxValueCache,
                                      WPF.ViewModelBase.Common.StaticObj.WordTextFieldEmptyValueCache,
                                      WPF.ViewModelBase.Common.StaticObj.WordTableCache,
                                      WPF.ViewModelBase.Common.StaticObj.DiabledWordFields,
                                      WPF.ViewModelBase.Common.StaticObj.SyncCanEditWordFieldDict, false);

                        //切换后需要立刻保存
                        wordvm.WordEditView.SaveCurrentWord();
                    }
                    else
                    {
                        // Without an open view, the document file under BaseDir is switched
                        // directly.
                        _wordOperate.DynamicSwitchWord(CurrentProjectInfo.BaseDir + FileName,
                               CurrentProjectInfo.ValidateList,
                               tempIdx,
                                WPF.ViewModelBase.Common.StaticObj.WordTextFieldValueCache,
                                WPF.ViewModelBase.Common.StaticObj.WordCheckBoxValueCache,
                                WPF.ViewModelBase.Common.StaticObj.WordTextFieldEmptyValueCache,
                                WPF.ViewModelBase.Common.StaticObj.WordTableCache,
                                WPF.ViewModelBase.Common.StaticObj.DiabledWordFields,
                                WPF.ViewModelBase.Common.StaticObj.SyncCanEditWordFieldDict, false);
                    }

                }
                isHasSwitch = true;
                pvm.ProjectEditInfo.NeedReloadWordCatalogIds.Clear();
            }

            foreach (var item in pvm.ProjectEditInfo.NeedReloadFieldBookmark)
            {
                // Each queued rich-text bookmark maps to BaseDir plus its path; an existing entry
                // is overwritten with the same value.
                WPF.ViewModelBase.Common.StaticObj.WordRichTextFieldBookmarkCache.AddOrUpdate(item.Key, CurrentProjectInfo.BaseDir + item.Value, (x, y) => y = CurrentProjectInfo.BaseDir + item.Value);
            }

            // After a template switch every Word table and field is prepared again. Otherwise only
            // this table is prepared, and an empty field list is passed.
            if (isHasSwitch)
            {
                _bidTableVmBuss.PrepareWordTable(CurrentProjectInfo);
                _bidTableVmBuss.PrepareWordFieldText(CurrentProjectInfo);
            }
            else
            {
                _bidTableVmBuss.PrepareWordTable(CurrentProjectInfo, new List<string>() { JsbTable.Id });
                _bidTableVmBuss.PrepareWordFieldText(CurrentProjectInfo, new List<string>());
            }



            //因为能执行该保存的条件就是保证编辑的是最新的数据，所以可以直接修改
            var oldTab = pvm.ProjectEditInfo.AllProjectTableList.FirstOrDefault(a => a.Id == JsbTable.Id);
            // A null row collection stays null and an empty one becomes a new empty collection. A
            // table with the same hash code shares the row collection; any other table gets a deep
            // copy through a JSON round trip, so later edits here don't change it.
            if (oldTab != null)
            {
                oldTab.IsUnion = JsbTable.IsUnion;
                if (JsbTable.TabRows == null)
                {
                    oldTab.TabRows = null;
                }
                else if (JsbTable.TabRows.Count == 0)
                {
                    oldTab.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                }
                else if (oldTab.GetHashCode() == JsbTable.GetHashCode())
                {
                    oldTab.TabRows = JsbTable.TabRows;
                }
                else
                {
                    var urses = JsonHelper.Serialize(JsbTable.TabRows);
                    oldTab.TabRows = JsonHelper.Deserialize<ThreadSafeObservableCollection<ProjectSpecializedRowInfo>>(urses);
                }
            }
            try
            {
                // This updates wordvm.WordEditView only when an edit view exists. Any exception is
                // shown as a message and the dialog still closes.
                if (ishave_jsbedit)
                {
                    // UpdateAllWord pushes the validation list and shared caches into the open
                    // document.
                    wordvm.WordEditView.UpdateAllWord(CurrentProjectInfo.ValidateList,
                        WPF.ViewModelBase.Common.StaticObj.WordTextFieldValueCache,
                        WPF.ViewModelBase.Common.StaticObj.WordCheckBoxValueCache,
                        WPF.ViewModelBase.Common.StaticObj.WordTextFieldEmptyValueCache,
                        WPF.ViewModelBase.Common.StaticObj.WordTableCache,
                        WPF.ViewModelBase.Common.StaticObj.DiabledWordFields,
                        WPF.ViewModelBase.Common.StaticObj.SyncCanEditWordFieldDict);
                }
            }
            catch (Exception ep)
            {
                MessageBoxService.Error(ep.Message);
            }


            if (ishave_jsbedit)
            {
                // Reloads the edit view's information without a full reload flag; this runs even
                // after an UpdateAllWord error.
                wordvm.WordEditView.ReloadEditInfo(false);
            }




            // The dialog closes with a true result after every save path, including one that
            // showed an error.
            WindowDialogResult = true;
            TryCloseAsync(true);
        }
        #endregion

        /// <summary>
        /// Backing field for JsbTable. It is assigned only through the property, so every change
        /// notifies.
        /// </summary>
        private ProjectTable JsbTable1;

        /// <summary>
        /// Backing field for JsbList. It is set once in the constructor, and RefreshTable refills
        /// it in place.
        /// </summary>
        private ThreadSafeObservableCollection<SwAndJsInfo> JsbList1;

        private SwAndJsInfo _selectChapter;

        /// <summary>
        /// Title lookup built in the constructor; it is never changed afterward.
        /// </summary>
        private Dictionary<string, string> _g_dic_titleName_byJsbTableName;

    }
}
