/*
 * Hosts one project's Word and PDF templates in an editor tab: it loads the template tree, fills
 * every Word document with the project's field, checkbox and table values, and tracks which file
 * the view shows. Init must run first because it creates WordEditBuss, which the fill, click and
 * chapter-reset paths depend on. Data flows from CurrentProjectInfo through WordEditBuss, which
 * prepares values in the StaticObj caches, then out to IWordOperate on disk or to the attached
 * view through WordEditView. Selection changes are routed through WordTemplateSelectedItemChanged,
 * and the _IsUiInitialize flag makes it return at once while selection is being set from code.
 * SetWordFileTemplateNode edits the template config list for added, renamed, deleted or reset
 * attachment chapters, then rebuilds the tree and the bookmark lists.
 */
using Caliburn.Micro;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;
using FileVerification.WPF.ViewModelBase.Interface;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using System.Threading.Tasks;
using FileVerification.Common;
using FileVerification.Business.DataManager;
using FileVerification.Model;
using FileVerification.Common.Entities;
using FileVerification.EnvironmentUtil.BaseEnv.Areas.Kc;
using FileVerification.EnvironmentUtil.BaseEnv.Areas.QuavoVel;
using FileVerification.EnvironmentUtil.BaseEnv;
using FileVerification.WPF.ViewModel.Buss;
using FileVerification.Business.Interface;
namespace FileVerification.WPF.ViewModel
{
    /// <summary>
    /// Tab view model for editing a project's documents; every member reads the project through the
    /// inherited CurrentProjectInfo.
    /// </summary>
    public class WordEditViewModel : BaseViewModel, ITabItem
    {
        #region ITabItem
        /// <summary>
        /// The header starts collapsed, and the constructor sets it to collapsed again; like the
        /// other setters here, it raises a change notice only when the value differs.
        /// </summary>
        private Visibility _TabHeaderVisibility = Visibility.Collapsed;
        public Visibility TabHeaderVisibility
        {
            get { return _TabHeaderVisibility; }
            set
            {
                if (_TabHeaderVisibility == value)
                    return;
                _TabHeaderVisibility = value;
                this.OnPropertyChanged(x => x.TabHeaderVisibility);
            }
        }

        private string _TabId;
        public string TabId
        {
            get { return _TabId; }
            set
            {
                if (_TabId == value)
                    return;
                _TabId = value;
                this.OnPropertyChanged(x => x.TabId);
            }
        }

        private string _Header;
        public string Header
        {
            get { return _Header; }
            set
            {
                if (_Header == value)
                    return;
                _Header = value;
                this.OnPropertyChanged(x => x.Header);
            }
        }
        #endregion
        private FileVerification.WPF.ViewModel.Word.WordEditorViewModel _EidtorVm;
        public FileVerification.WPF.ViewModel.Word.WordEditorViewModel EidtorVm
        {
            get { return _EidtorVm; }
            set
            {
                if (Equals(_EidtorVm, value))
                    return;
                _EidtorVm = value;
                this.OnPropertyChanged(x => x.EidtorVm);
            }
        }

        /// <summary>
        /// Resolves the attached view on each access and yields null when no view is attached or
        /// the view lacks the interface, which is why some callers use ?. on it.
        /// </summary>
        public IWordEditViewModelService WordEditView { get { return GetView() as IWordEditViewModelService; } }

        /// <summary>
        /// Chosen by the project's TemplateFileType in Init and null until then, so FieldClick,
        /// TableClick, UpdateAllWord and the dynamic-template paths need Init to have run.
        /// </summary>
        public WordeEditVmBussBase WordEditBuss;
        private IWordOperate _WordOperate;
        public IWordOperate WordOperate { get { return _WordOperate; } }
        private IPdfOperate _PdfOperate;
        /// <summary>
        /// Rebuilt on every Init from the project's edit info and handed to
        /// WordEditBuss.FieldClick, so field clicks can edit text properties.
        /// </summary>
        private ProjectInfoTextViewModel _PrjInfoTextVm;
        public ProjectInfoTextViewModel PrjInfoTextVm { get { return _PrjInfoTextVm; } }
        /// <summary>
        /// Set from CurrentProjectInfo early in Init, before the template tree loads, so bindings
        /// that read it see the current project as soon as possible.
        /// </summary>
        private BidderFileInfo _BindingProjectFile;
        public BidderFileInfo BindingProjectFile
        {
            get { return _BindingProjectFile; }
            set
            {
                if (Equals(_BindingProjectFile, value))
                    return;
                _BindingProjectFile = value;
                this.OnPropertyChanged(x => x.BindingProjectFile);
            }
        }
        private bool _IsAttachMentFileNeedSave = false;
        public bool IsAttachMentFileNeedSave
        {
            get { return _IsAttachMentFileNeedSave; }
            set
            {
                if (_IsAttachMentFileNeedSave == value)
                    return;
                _IsAttachMentFileNeedSave = value;
                this.OnPropertyChanged(x => x.IsAttachMentFileNeedSave);
            }
        }

        /// <summary>
        /// While true, WordTemplateSelectedItemChanged returns without doing anything, so code can
        /// move TemplateSelectedItem without the document being saved, switched or reopened.
        /// </summary>
        private bool _IsUiInitialize;

        /// <summary>
        /// The Word and PDF operation services come from the caller and are kept for the whole life
        /// of the view model.
        /// </summary>
        public WordEditViewModel(IWindowManager windowManager, IMessageBoxService messageBoxService, IWordOperate wordOperate, IPdfOperate pdfOperate) : base(windowManager, messageBoxService)
        {
            TabHeaderVisibility = Visibility.Collapsed;
            // Both collections are created only here; later code refills them with ResetList, so a
            // binding to the same instance stays valid.
            WordTemplateTree = new ThreadSafeObservableCollection<WordTemplateConfigInfo>();
            WordTemplateList = new ThreadSafeObservableCollection<WordTemplateConfigInfo>();
            _WordFilePath = "";
            _PdfFilePath = "";
            DisplayName = "WordEditViewModel";
            _WordOperate = wordOperate;
            _PdfOperate = pdfOperate;
        }
     
        /// <summary>
        /// Clearing both paths means the next selection sees a changed path and opens its file
        /// again.
        /// </summary>
        public override void ResetState()
        {
            WordFilePath = "";
            PdfFilePath = "";
        }

        /// <summary>
        /// isWriteDoc false skips writing values into the Word files on disk; noUpdateTable true
        /// passes an empty table-id list rather than null to PrepareWordTable, and what that filter
        /// means is decided by the business object.
        /// </summary>
        public void Init(bool isWriteDoc = true, bool noUpdateTable = false)
        {
            // Runs before the null check, so even with no current project both file paths are
            // cleared.
            ResetState();
            if (CurrentProjectInfo == null)
            {
                return;
            }
            //尽早给当前陈述ID赋值，否则可能会出现，明明已经赋值了不可编辑属性，点击不可编辑时，居然可以编辑的问题
            BindingProjectFile = CurrentProjectInfo;
            // Set before the template list loads, because LoadWordTemplateList assigns
            // TemplateSelectedItem, and no document should open until the texts and tables below
            // are ready.
            _IsUiInitialize = true;
            // A new business object is made on each Init, so a project whose template type changed
            // gets the matching logic.
            WordEditBuss = VmBussFactory.CreateWordEditBuss(CurrentProjectInfo.TemplateFileType, WindowManager, MessageBoxService);
            // The empty-value cache is cleared before UpdateAllWord so values left from an earlier
            // project do not carry over.
            StaticObj.WordTextFieldEmptyValueCache.Clear();
            //先加载word模板
            LoadWordTemplateList();
            //再更新页面上的所有内容
            UpdateAllWord(isWriteDoc, null, noUpdateTable ? new List<string>() : null);
            //加载text文本属性
            var editInfo = CurrentProjectInfo.GetEditInfo(false);
            // The parent argument is passed as null here.
            _PrjInfoTextVm = VmBussFactory.CreateProjectInfoTextViewModel(CurrentProjectInfo.TemplateFileType, editInfo, null);
            _IsUiInitialize = false;
            // Selection handling was blocked while loading, so it is run once by hand to open the
            // first selected node; with an empty tree nothing opens.
            if (TemplateSelectedItem != null)
            {
                WordTemplateSelectedItemChanged(TemplateSelectedItem.Idx);
            }
        }

        /// <summary>
        /// Two steps: WordEditBuss fills the StaticObj caches (optionally limited to the given
        /// project-info and table ids), then, if isWriteDoc, every Word document is written on disk
        /// and the open document is reloaded so the view shows the new values.
        /// </summary>
        public void UpdateAllWord(bool isWriteDoc = true, List<string> projectInfoIds = null, List<string> tableIds = null)
        {
            WordEditBuss.PrepareWordFieldText(CurrentProjectInfo, projectInfoIds);
            WordEditBuss.PrepareWordTable(CurrentProjectInfo, tableIds);
            if (isWriteDoc)
            {
                // GroupBy on DocumentUrl gives each Word file once, so a file shared by many
                // template nodes is written a single time; for example nodes A, B and C on
                // doc1.docx and D on doc2.docx give two parallel iterations.
                Parallel.ForEach(WordTemplateList.Where(x => FileHelper.IsWordFile(x.DocumentUrl)).GroupBy(x => x.DocumentUrl).Select(x => x.Key).ToList(), doc =>
                {
                    var fullDoc = CurrentProjectInfo.BaseDir + doc;
                    if (StaticObj.WordRichTextFieldBookmarkCache.Count > 0)
                    {
                        // Keeps only rich-text entries whose key occurs as a substring of
                        // ContainwordFieldName on some node of this same document; for example key
                        // "Intro" matches a node whose ContainwordFieldName is "Intro,Scope".
                        var bookMarkContent = StaticObj.WordRichTextFieldBookmarkCache.Where(x => WordTemplateList.Any(y => y.DocumentUrl == doc && !string.IsNullOrEmpty(y.ContainwordFieldName) && y.ContainwordFieldName.Contains(x.Key))).ToDictionary(p => p.Key, p => p.Value);
                        _WordOperate.DynamicSwitchWord(fullDoc, CurrentProjectInfo.ValidateList, bookMarkContent, null, null, null, null, null, null);
                        // The rich-text cache is shared by every parallel iteration and is cleared
                        // once all documents have been processed.
                    }
                    // Writes the cached field, checkbox, empty-value and table values plus the
                    // disabled and sync-editable field sets into the file; the caches are only
                    // read here, not replaced.
                    _WordOperate.UpdateAllWord(fullDoc, CurrentProjectInfo.ValidateList, StaticObj.WordTextFieldValueCache, StaticObj.WordCheckBoxValueCache, StaticObj.WordTextFieldEmptyValueCache, StaticObj.WordTableCache, StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict, true);
                });
                // Parallel.ForEach returns only after every iteration has finished, so the cache
                // is cleared after all documents have used it.
                StaticObj.WordRichTextFieldBookmarkCache.Clear();
            }
            // The view reloads only when a Word file is open; when a PDF is shown, WordFilePath is
            // empty and nothing happens.
            if (!string.IsNullOrEmpty(WordFilePath))
            {
                WordEditView?.ReLoadDocument(WordFilePath);
            }
        }
        /// <summary>
        /// Reloads the open Word file in the view without first writing cached values to disk,
        /// unlike UpdateAllWord.
        /// </summary>
        public void RoloadCurrentDocument()
        {
            if (!string.IsNullOrEmpty(WordFilePath))
            {
                WordEditView?.ReLoadDocument(WordFilePath);
            }
        }

        private WordTemplateConfigInfo _TemplateSelectedItem;
        /// <summary>
        /// Marks the new item as selected but does not clear IsSelected on the old one; the setter
        /// does not call WordTemplateSelectedItemChanged itself.
        /// </summary>
        public WordTemplateConfigInfo TemplateSelectedItem
        {
            get { return _TemplateSelectedItem; }
            set
            {
                if (value != _TemplateSelectedItem)
                {
                    _TemplateSelectedItem = value;
                    if (value != null)
                    {
                        value.IsSelected = true;
                    }
                    this.OnPropertyChanged(x => x.TemplateSelectedItem);
                    // WordEditorVisible is computed from the selected item, so its notice is
                    // raised here, where that input changes.
                    this.OnPropertyChanged(x => x.WordEditorVisible);
                }
            }
        }

        private List<string> _CanEditBookmarks;
        /// <summary>
        /// Equals on List is reference equality, so assigning a new list raises a notice even if
        /// its contents match the old one; this and the two lists below are refilled as new lists
        /// each time.
        /// </summary>
        public List<string> CanEditBookmarks
        {
            get { return _CanEditBookmarks; }
            set
            {
                if (Equals(_CanEditBookmarks, value))
                    return;
                _CanEditBookmarks = value;
                this.OnPropertyChanged(x => x.CanEditBookmarks);
            }
        }
        private List<string> _ConfigBookmarks;
        public List<string> ConfigBookmarks
        {
            get { return _ConfigBookmarks; }
            set
            {
                if (Equals(_ConfigBookmarks, value))
                    return;
                _ConfigBookmarks = value;
                this.OnPropertyChanged(x => x.ConfigBookmarks);
            }
        }
        private List<string> _ChapterBookmarkList;
        public List<string> ChapterBookmarkList
        {
            get { return _ChapterBookmarkList; }
            set
            {
                if (Equals(_ChapterBookmarkList, value))
                    return;
                _ChapterBookmarkList = value;
                this.OnPropertyChanged(x => x.ChapterBookmarkList);
            }
        }

        private ThreadSafeObservableCollection<WordTemplateConfigInfo> _WordTemplateTree;
        /// <summary>
        /// Holds the root nodes returned by GetWordTemplateTreeData, while WordTemplateList holds
        /// the flat list that the same call fills through its ref argument.
        /// </summary>
        public ThreadSafeObservableCollection<WordTemplateConfigInfo> WordTemplateTree
        {
            get { return _WordTemplateTree; }
            set
            {
                if (Equals(_WordTemplateTree, value))
                    return;
                _WordTemplateTree = value;
                this.OnPropertyChanged(x => x.WordTemplateTree);
            }
        }
 
        private ThreadSafeObservableCollection<WordTemplateConfigInfo> _WordTemplateList;
        public ThreadSafeObservableCollection<WordTemplateConfigInfo> WordTemplateList
        {
            get { return _WordTemplateList; }
            set
            {
                if (Equals(_WordTemplateList, value))
                    return;
                _WordTemplateList = value;
                this.OnPropertyChanged(x => x.WordTemplateList);
            }
        }
        private string _WordFilePath;
        public string WordFilePath
        {
            get { return _WordFilePath; }
            set
            {
                if (_WordFilePath == value)
                    return;
                _WordFilePath = value;
                this.OnPropertyChanged(x => x.WordFilePath);
            }
        }
        private string _PdfFilePath;
        public string PdfFilePath
        {
            get { return _PdfFilePath; }
            set
            {
                if (_PdfFilePath == value)
                    return;
                _PdfFilePath = value;
                this.OnPropertyChanged(x => x.PdfFilePath);
            }
        }
        /// <summary>
        /// Visible only when the selected node points at a Word file; a PDF node or no selection
        /// collapses the Word editor.
        /// </summary>
        public Visibility WordEditorVisible
        {
            get
            {
                if (TemplateSelectedItem != null && FileHelper.IsWordFile(TemplateSelectedItem.DocumentUrl))
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Collapsed;
                }
            }
        }
 
        /// <summary>
        /// TemplateSelectedItem must be set, since its DocumentUrl is read directly;
        /// AfterFieldClick is handed to the business call as a callback and is also run at once
        /// when that call returns true.
        /// </summary>
        public void FieldClick(string fieldCode, string fieldRangeText,List<string> allFieldRangeText)
        {
            if (WordEditBuss.FieldClick(CurrentProjectInfo, fieldCode, fieldRangeText, allFieldRangeText, TemplateSelectedItem.DocumentUrl, _PrjInfoTextVm, WordEditView, _WordOperate, AfterFieldClick))
            {
                AfterFieldClick();
            }
        }
   
        /// <summary>
        /// Once a field edit finishes, pushes the changed values into the project-info tab so both
        /// tabs show the same numbers.
        /// </summary>
        public virtual void AfterFieldClick()
        {
            // A non-empty rich-text cache means a rich-text field was edited, so the editable
            // bookmark list and tree are rebuilt to include it.
            if (StaticObj.WordRichTextFieldBookmarkCache.Count > 0)
            {
                ReloadCanEditBookmarks();
            }
            var vm = ViewModelExtensions.GetVM<ProjectInfoViewModel>(false);
            // Copies only items flagged IsValueChange, matched by Id; an Id missing from the other
            // view model's list is skipped.
            foreach (var item in CurrentProjectInfo.ProjectInfoList.Where(x => x.IsValueChange))
            {
                var find = vm.ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.Id == item.Id);
                if (find != null)
                {
                    find.Value = item.Value;
                }
            }
            ProjectInfoManager.SetProjectInfoVisible(vm.ProjectEditInfo, false);
            // A new collection instance holding the same items is assigned, so bindings to
            // ProjectNumberList receive a different object after the visibility update.
            vm.ProjectEditInfo.ProjectNumberList = new ThreadSafeObservableCollection<ProjectNumberInfo>(vm.ProjectEditInfo.ProjectNumberList);
        }

        /// <summary>
        /// Passes straight to the business object, and its bool result goes back to the caller
        /// unchanged.
        /// </summary>
        public bool TableClick(string bookMarkName)
        {
            return WordEditBuss.TableClick(CurrentProjectInfo, bookMarkName,WordEditView, _WordOperate);
        }
     
        /// <summary>
        /// Rebuilds the tree and flat list from the project's config list; with dynamic template
        /// ids it also swaps linked template files into their bookmarks, and without them it
        /// selects the first root node.
        /// </summary>
        public void LoadWordTemplateList(List<string> dynamicTemplateIds = null)
        {
            var data = new List<WordTemplateConfigInfo>();
            // GetWordTemplateTreeData returns the roots starting at parent index 0 and fills data
            // with the flat node list used for WordTemplateList.
            WordTemplateTree.ResetList(ConfigInfoManager.GetWordTemplateTreeData(CurrentProjectInfo.WordTemplateConfigList, 0, ref data));
            WordTemplateList.ResetList(data);
            // The current selection is kept when dynamic ids are given; the first-root selection
            // happens only in the else branch.
            if (dynamicTemplateIds != null && dynamicTemplateIds.Count > 0)
            {
                var basedir = CurrentProjectInfo.BaseDir;
                var tbs = new Dictionary<string, string>();
                var updateItems = new List<decimal>();
                // Only configs with at least one linked template URL are considered, and each
                // matched config adds one bookmark-to-file pair.
                foreach (var item in CurrentProjectInfo.WordTemplateConfigList.Where(x => x.TemplateUrl != null || x.TemplateUrl2 != null || x.TemplateUrl3 != null))
                {
                    if (dynamicTemplateIds.Any(y => y == item.TemplateLinkId || y == item.TemplateLinkId2 || y == item.TemplateLinkId3))
                    {
                        // Link id 1 wins over 2 and 3; its file is the furthest URL that is set,
                        // so TemplateUrl "a.docx", TemplateUrl2 "b.docx" and no TemplateUrl3
                        // resolve to b.docx.
                        if (dynamicTemplateIds.Contains(item.TemplateLinkId))
                        {
                            var tempUrl = item.TemplateUrl;
                            //目前一个附件仅支持关联三个表的切换
                            if (!string.IsNullOrEmpty(item.TemplateUrl3))
                            {
                                tempUrl = item.TemplateUrl3;
                            }
                            else if (!string.IsNullOrEmpty(item.TemplateUrl2))
                            {
                                tempUrl = item.TemplateUrl2;
                            }
                            // Falls back to the node's own bookmark when no template bookmark is
                            // set; Dictionary.Add needs each key to be new here, or it throws
                            // ArgumentException.
                            tbs.Add(item.TemplateBookmark ?? item.BookMark, basedir + tempUrl);
                            updateItems.Add(item.Idx);
                        }
                        else if (dynamicTemplateIds.Contains(item.TemplateLinkId2))
                        {
                            // Matching the second link id ignores TemplateUrl and uses
                            // TemplateUrl3 when set, else TemplateUrl2.
                            var tempUrl = item.TemplateUrl2;
                            if (!string.IsNullOrEmpty(item.TemplateUrl3))
                            {
                                tempUrl = item.TemplateUrl3;
                            }
                            tbs.Add(item.TemplateBookmark2 ?? item.BookMark, basedir + tempUrl);
                            updateItems.Add(item.Idx);
                        }
                        else if (dynamicTemplateIds.Contains(item.TemplateLinkId3))
                        {
                            // The third link id always uses TemplateUrl3 and the third template
                            // bookmark.
                            tbs.Add(item.TemplateBookmark3 ?? item.BookMark, basedir + item.TemplateUrl3);
                            updateItems.Add(item.Idx);
                        }
                    }
                }
                //非隐藏模板内容编辑完成后，所在模板打开时需要编辑的内容重新初始化，会导致再次加载动态模板内容加载不出来，如果动态模板有扩展的空间位置(非隐藏模板)，先要重新设置
                foreach (var item in CurrentProjectInfo.WordTemplateConfigList.Where(x => !string.IsNullOrEmpty(x.ContainEditTables)).ToList())
                {
                    var parentItems = new List<decimal>();
                    // Collects the ancestor indexes of this node so a switch above it can be
                    // detected.
                    CurrentProjectInfo.GetAllParentWordTemplateConfigInfo(parentItems, item.Idx, true);
                    // Only nodes under a switched node get their edit tables re-added, so
                    // unrelated tables keep what they have.
                    if (parentItems.Any(x => updateItems.Contains(x)))
                    {
                        foreach (var bookmark in item.ContainEditTables.Split(','))
                        {
                            // Empty parts from a trailing comma are skipped, and bookmarks already
                            // mapped by the dynamic switch keep that mapping.
                            if (!string.IsNullOrEmpty(bookmark) && !tbs.ContainsKey(bookmark))
                            {
                                var tempUrl = item.DocumentUrl;
                                tbs.Add(bookmark, basedir + tempUrl);
                            }
                        }
                    }
                }
                // Caches are refilled for the whole project before the switch, so the inserted
                // content gets current field and table values.
                WordEditBuss.PrepareWordFieldText(CurrentProjectInfo);
                WordEditBuss.PrepareWordTable(CurrentProjectInfo);
                // The switch runs in the view on the open document, not on disk through
                // IWordOperate.
                WordEditView.DynamicSwitchWord(CurrentProjectInfo.ValidateList, tbs, StaticObj.WordTextFieldValueCache, StaticObj.WordCheckBoxValueCache, StaticObj.WordTextFieldEmptyValueCache, StaticObj.WordTableCache, StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict);
            }
            else
            {
                // FirstOrDefault gives null for an empty tree, which leaves nothing selected.
                TemplateSelectedItem = WordTemplateTree.FirstOrDefault();
            }
        }
     
        /// <summary>
        /// Only the flag check runs at once; the rest is queued to the UI dispatcher and runs
        /// later, reading whatever selection and paths exist at that time.
        /// </summary>
        public void WordTemplateSelectedItemChanged(decimal templateIdx)
        {
            // A call made while the flag is true is dropped, not deferred.
            if (_IsUiInitialize)
            {
                return;
            }
            // BeginInvoke returns without waiting, so callers cannot rely on WordFilePath having
            // changed when this method returns.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
            {
                //目标Word文件
                var templateItem = CurrentProjectInfo.WordTemplateConfigList.FirstOrDefault(x => x.Idx == templateIdx);
                if (templateItem != null)
                {
                    //如果页面跳转了，保存文档修改
                    if (!string.IsNullOrEmpty(WordFilePath) && TemplateSelectedItem != null && !WordFilePath.EndsWith(TemplateSelectedItem.DocumentUrl))
                    {
                        // Saves before the path changes, while the view still holds the old
                        // document; EndsWith works because every path is BaseDir plus a
                        // DocumentUrl.
                        WordEditView.SaveCurrentWord();
                    }
                    // The Word branch clears any PDF path and the PDF branch clears any Word path,
                    // so at most one file is shown.
                    if (FileHelper.IsWordFile(templateItem.DocumentUrl))
                    {
                        //防止PDF那个文件显示AXControl，导致模板树不能选择
                        if (!string.IsNullOrEmpty(PdfFilePath))
                        {
                            PdfFilePath = "";
                        }
                        var path = CurrentProjectInfo.BaseDir + templateItem.DocumentUrl;
                        // Only a different file is opened; a node in the already open file just
                        // navigates to its bookmark.
                        if (path != WordFilePath)
                        {
                            // Editable bookmarks are the visible nodes of this document marked
                            // editable or added by the user, plus every enabled rich-text project
                            // field.
                            var canEditBookmarks = CurrentProjectInfo.WordTemplateConfigList.Where(x => !x.IsHide && x.DocumentUrl == templateItem.DocumentUrl && (x.IsWordCanEdit || (x.IsCusAddFile == true))).Select(x => x.BookMark).Distinct().ToList();
                            //并且加上富文本字段，因为从项目信息富文本中点击后，只是设置了这个值，点击模板树时需要把ProjectInfoList的富文本字段加上
                            var projectNumberBookmarks = CurrentProjectInfo.ProjectInfoList.Where(x => x.Type == Constants.RichTextFieldType && x.IsEnabled).Select(x => x.WordFieldName);
                            if (projectNumberBookmarks.Count() > 0)
                            {
                                canEditBookmarks.AddRange(projectNumberBookmarks);
                            }
                            // The lists are assigned before WordFilePath, so they are already in
                            // place when the path change notice is raised.
                            CanEditBookmarks = canEditBookmarks;
                            ConfigBookmarks = CurrentProjectInfo.WordTemplateConfigList.Where(x => !x.IsHide && x.DocumentUrl == templateItem.DocumentUrl).Select(x => x.BookMark).Distinct().ToList();
                            ChapterBookmarkList = CurrentProjectInfo.WordTemplateConfigList.Where(x => !x.IsHide && x.DocumentUrl == templateItem.DocumentUrl && x.IsBuildBookMark == true).Select(x => x.BookMark).Distinct().ToList();
                            WordFilePath = path;
                        }
                        else
                        {
                            // Navigation is skipped when no view is attached.
                            if (WordEditView != null)
                            {
                                WordEditView.NavigateToBookmark(templateItem.BookMark);
                            }
                        }
                    }
                    else
                    {
                        // PdfFilePath starts as "" and is reset to "", so EndsWith below runs on a
                        // non-null string; an empty path never ends with a non-empty URL and gets
                        // set.
                        if (!string.IsNullOrEmpty(WordFilePath))
                        {
                            WordFilePath = "";
                        }
                        if (!PdfFilePath.EndsWith(templateItem.DocumentUrl))
                        {
                            PdfFilePath = CurrentProjectInfo.BaseDir + templateItem.DocumentUrl;
                        }
                    }
                }
            }), null);
        }

        /// <summary>
        /// These display helpers call WordEditView without a null check and need an attached view.
        /// </summary>
        public void ShowWordSearch()
        {
            WordEditView.ShowWordSearch();
        }

        public void ShowWordCompare(string fileName,string bookmark, bool isCompareNewDoc,bool isStartWithNextPage = false)
        {
            WordEditView.ShowWordCompare(fileName, bookmark, isCompareNewDoc, isStartWithNextPage);
        }

        public void ShowWordFinal()
        {
            WordEditView.ShowWordFinal(true);
        }

        /// <summary>
        /// Builds one project PDF from the full flat template list, with footer and field-color
        /// options read from BaseEnv.
        /// </summary>
        public void GenerateProjectPdf(string pdfFileName)
        {
            _PdfOperate.GenerateProjectToPdf(CurrentProjectInfo, WordTemplateList, pdfFileName, false, BaseEnv.IsGenPDFFooter, BaseEnv.IsKeepFieldColor);
        }

        /// <summary>
        /// Finds the template node holding a field, selects it and opens its Word file when needed,
        /// then asks the view to go to the field or its table marks.
        /// </summary>
        public void LocateTextField(string wordFieldName)
        {
            WordTemplateConfigInfo findItem = null;
            if (!string.IsNullOrEmpty(wordFieldName))
            {
                // Search hits are encoded as '|' separated parts with the node Idx first and
                // ParentIdx second; "3|1|searchWord" gives Idx 3 and ParentIdx 1.
                if (wordFieldName.Contains("searchWord"))
                {
                    decimal searIdx = 0;
                    decimal searParentIdx = 0;
                    // A part that fails to parse leaves its value at 0; the string needs at least
                    // two parts or the [1] index throws.
                    decimal.TryParse(wordFieldName.Split('|')[0], out searIdx);
                    decimal.TryParse(wordFieldName.Split('|')[1], out searParentIdx);
                    
                    // The current selection is reused when it already is the hit node, so the tree
                    // selection is not reassigned.
                    if(TemplateSelectedItem != null && TemplateSelectedItem.Idx == searIdx && TemplateSelectedItem.ParentIdx == searParentIdx)
                    {
                        findItem = TemplateSelectedItem;
                    }
                    else
                    {
                        findItem = WordTemplateList.Where(t => t.Idx == searIdx && t.ParentIdx == searParentIdx).FirstOrDefault();
                    }    
                }
                else if (TemplateSelectedItem != null && (!string.IsNullOrEmpty(TemplateSelectedItem.ContainwordFieldName) && TemplateSelectedItem.ContainwordFieldName.Contains(wordFieldName) || TemplateSelectedItem.Name == wordFieldName))
                {
                    //第一个tab无法切换ContainwordFieldName会包含wordFieldName
                    findItem = TemplateSelectedItem;
                }
                else
                {
                    // && binds tighter than ||, so a node matches when its non-empty
                    // ContainwordFieldName contains the name or its Name equals it exactly.
                    findItem = WordTemplateList.FirstOrDefault(x => !string.IsNullOrEmpty(x.ContainwordFieldName) && x.ContainwordFieldName.Contains(wordFieldName) || x.Name == wordFieldName);
                }
            }
            // PDF nodes and unmatched names do nothing, since only a Word file can be navigated to
            // a field.
            if (findItem != null && FileHelper.IsWordFile(findItem.DocumentUrl))
            {
                //目标Word文件
                var newPath = CurrentProjectInfo.BaseDir + findItem.DocumentUrl;
                //选中
                //如果当前讲要打开的文件不是目标文件
                if (newPath != WordFilePath)
                {
                    //如果页面跳转了，保存文档修改
                    if (!string.IsNullOrEmpty(WordFilePath) && !WordFilePath.EndsWith(findItem.DocumentUrl))
                    {
                        // The save happens only when the target lies in another document and a
                        // file is already open.
                        WordEditView.SaveCurrentWord();
                    }
                    // Selection is changed from code with the flag set, so the queued handler does
                    // not open the file a second time.
                    _IsUiInitialize = true;
                    TemplateSelectedItem = findItem;
                    //模板树无法自动选择节点
                    WordFilePath = newPath;
                    _IsUiInitialize = false;
                }
                else //判断模板树的选中节点
                {
                    // Same file already open: only the tree selection is corrected, without
                    // reloading.
                    if (TemplateSelectedItem != findItem)
                    {
                        _IsUiInitialize = true;
                        TemplateSelectedItem = findItem;
                        _IsUiInitialize = false;
                    }
                }
                // Takes the first project table whose Code equals the field and gathers its word
                // mark, bookmark and name; tableMarks stays null when no table matches.
                var tableMarks = CurrentProjectInfo.ProjectTableList.Where(x => x.Code == wordFieldName).Select(x => new string[] { x.WordMark, x.Bookmark, x.Name }).FirstOrDefault();
                if (tableMarks != null)
                {
                    // Empty marks are dropped so the view receives only usable names.
                    tableMarks = tableMarks.Where(x => !string.IsNullOrEmpty(x)).ToArray();
                }
                // Template types with a code relation map locate the first mapped word code
                // instead of the raw field name.
                if (CurrentByTemplateType().ContainsKey(wordFieldName))
                {
                    WordEditView.LocateTextField(CurrentByTemplateType()[wordFieldName][0], tableMarks);
                }
                else
                {
                    WordEditView.LocateTextField(wordFieldName, tableMarks);
                }
            }
        }
        /// <summary>
        /// Returns the shared relation map for the two template-type pairs handled here; every
        /// other type gets a new empty map.
        /// </summary>
        public Dictionary<string, List<string>> CurrentByTemplateType()
        {
            var dict = new Dictionary<string, List<string>>();
            switch (CurrentProjectInfo.TemplateFileType)
            {
                case Common.TemplateFileType.KC_1_1:
                case Common.TemplateFileType.交通机电资格预审文件及附录附件:
                    dict = Env_Kc.wordCodeRelationDic;
                    break;
                case Common.TemplateFileType.QuavoVel:
                case Common.TemplateFileType.银离类项目资格预审文件及附录附件:
                    dict = Env_QuavoVel.wordCodeRelationDic;
                    break;
            }
            return dict;
        }

        /// <summary>
        /// Also accepts the "Start" and "End" variants of a node's bookmark, so "Att1End" selects
        /// the node whose bookmark is "Att1".
        /// </summary>
        public void SetSelectBookmark(string bookmarkName)
        {
            var templateItem = WordTemplateList.FirstOrDefault(x => x.BookMark == bookmarkName || bookmarkName == x.BookMark + "Start" || bookmarkName == x.BookMark + "End");
            if (templateItem != null)
            {
                _IsUiInitialize = true;
                TemplateSelectedItem = templateItem;
                _IsUiInitialize = false;
            }
        }

        /// <summary>
        /// Applies an attachment chapter change to the project's template config list, saves and
        /// reloads it, and finally refreshes the three bookmark lists for whatever node is
        /// selected.
        /// </summary>
        public void SetWordFileTemplateNode(WordFilePara para)
        {
            switch (para.Operate)
            {
                case WordFileOperate.Add:
                    WordTemplateConfigInfo parentConfig = null;
                    decimal idx = 0;
                    var beforeIndex = 0;
                    //如果有父节点，找出来
                    if (!string.IsNullOrEmpty(para.ParentBookmark))
                    {
                        // The parent is looked up by bookmark, then by the first BeforeBookmark
                        // entry found; an attachment is never used as the parent.
                        parentConfig = WordTemplateList.FirstOrDefault(x => x.BookMark == para.ParentBookmark);
                        if (parentConfig == null)
                        {
                            foreach (var beforeItem in para.BeforeBookmark)
                            {
                                parentConfig = WordTemplateList.FirstOrDefault(x => x.BookMark == beforeItem);
                                if (parentConfig != null) break;
                            }
                        }
                        if (parentConfig?.IsAttachment == true)
                        {
                            parentConfig = null;
                        }
                        if (parentConfig != null)
                        {
                            // The new entry goes right after the parent, or right after a sibling
                            // named in BeforeBookmark when one exists.
                            beforeIndex = CurrentProjectInfo.WordTemplateConfigList.IndexOf(parentConfig);
                            //找到页面上存在要插入书签的前一个节点位置的书签
                            var lastSameParentItem = WordTemplateList.FirstOrDefault(x => x.ParentIdx == parentConfig.Idx && para.BeforeBookmark.Any(y => y == x.BookMark));
                            // The new Idx appends ".1" to the sibling's Idx, so a sibling with Idx
                            // 2 gives 2.1.
                            if (lastSameParentItem != null)
                            {
                                beforeIndex = CurrentProjectInfo.WordTemplateConfigList.IndexOf(lastSameParentItem);
                                if (lastSameParentItem.Idx.ToString().Contains("."))
                                {
                                    idx = (lastSameParentItem.Idx + ".1").ToDecimal();
                                }
                                else
                                {
                                    idx = (lastSameParentItem.Idx + ".1").ToDecimal();
                                }
                            }
                            else
                            {
                                if (parentConfig.Idx.ToString().Contains("."))
                                {
                                    idx = (parentConfig.Idx + ".1").ToDecimal();
                                }
                                else
                                {
                                    idx = (parentConfig.Idx + ".1").ToDecimal();
                                }
                            }
                            // Steps the candidate Idx onward until no config uses it, so the new
                            // node never shares an Idx with another node.
                            while (CurrentProjectInfo.WordTemplateConfigList.Any(x => x.Idx == idx))
                            {
                                if (CurrentProjectInfo.WordTemplateConfigList.First(x => x.Idx == idx).IsAttachment == true)
                                {
                                    idx = Helper.GetDecimalNextNu(idx.ToString().ToDecimal(), 1);
                                }
                                else
                                {
                                    // A clash with a non-attachment node first rewrites the Idx
                                    // string through Helper before stepping, unlike the attachment
                                    // case above.
                                    idx = Helper.GetDecimalNextNu((Helper.ReplaceLast(idx.ToString(), ".", "0") + "0").ToDecimal(), 1);
                                }
                            }
                        }
                    }
                    // Without a usable parent, the position is taken from the node that
                    // ParentBookmark or BeforeBookmark names, or else from the current selection.
                    if (parentConfig == null)
                    {
                        // This first lookup searches the full config list, including nodes that
                        // are not in the flat tree list.
                        var currentItem = CurrentProjectInfo.WordTemplateConfigList.FirstOrDefault(x => x.BookMark == para.ParentBookmark);
                        if (currentItem == null)
                        {
                            foreach (var beforeItem in para.BeforeBookmark)
                            {
                                currentItem = WordTemplateList.FirstOrDefault(x => x.BookMark == beforeItem);
                                if (currentItem != null) break;
                            }
                        }
                        if (currentItem == null)
                        {
                            // The selection is the last fallback and must be set here, or
                            // currentItem.BookMark throws.
                            currentItem = TemplateSelectedItem;
                            if (!string.IsNullOrEmpty(para.ParentBookmark) && para.ParentBookmark.StartsWith(currentItem.BookMark))
                            {
                                // A ParentBookmark that begins with the selected bookmark has that
                                // prefix removed and "_Start" turned into "0", and the rest is
                                // read as an Idx.
                                decimal idxTemp = (para.ParentBookmark.ReplaceFirst(currentItem.BookMark, "").Replace("_Start", "0")).ToDecimal();
                                if (idxTemp != 0)
                                {
                                    // Picks the last child of the selected node, in list order,
                                    // whose Idx is at or below that parsed value, to place the new
                                    // entry after it.
                                    var tmpItem = CurrentProjectInfo.WordTemplateConfigList.Where(t => t.ParentIdx == currentItem.Idx && t.Idx <= idxTemp).LastOrDefault();
                                    if (tmpItem != null)
                                    {
                                        currentItem = tmpItem;
                                    }
                                }
                            }
                        }
                        // Attachments and hidden nodes cannot hold children, so their own parent
                        // becomes the parent; any other node is the parent itself.
                        parentConfig = currentItem.IsAttachment == true || currentItem.IsHide ? WordTemplateList.FirstOrDefault(x => x.Idx == currentItem.ParentIdx) : currentItem;
                        //如果是一个附件节点新增，那么在这个父节点的后面一位，如果idx超过了本父节点前面所有的idx，那么直接加1
                        if (currentItem.IsAttachment == true)
                        {
                            // An Idx that already has a decimal point gets only "." appended; a
                            // whole one gets ".1", so Idx 3 gives 3.1.
                            if (currentItem.Idx.ToString().Contains("."))
                            {
                                idx = (currentItem.Idx + ".").ToDecimal();
                            }
                            else
                            {
                                idx = (currentItem.Idx + ".1").ToDecimal();
                            }
                            // When appending left the value unchanged, the last digit is raised by
                            // one; for Idx 1.2 the string "1.2" becomes "1." plus 3, giving 1.3.
                            if (idx == currentItem.Idx)
                            {
                                var lastIdxStr = idx.ToString();
                                idx = (lastIdxStr.Substring(0, lastIdxStr.Length - 1) + (lastIdxStr.Last().ToString().ToInt() + 1)).ToDecimal();
                            }
                            // In both branches the new node is placed right after currentItem in
                            // the config list.
                            beforeIndex = CurrentProjectInfo.WordTemplateConfigList.IndexOf(currentItem);
                        }
                        else
                        {
                            if (parentConfig.Idx.ToString().Contains("."))
                            {
                                idx = (parentConfig.Idx + ".").ToDecimal();
                            }
                            else
                            {
                                idx = (parentConfig.Idx + ".1").ToDecimal();
                            }
                            if (idx == parentConfig.Idx)
                            {
                                var lastIdxStr = idx.ToString();
                                idx = (lastIdxStr.Substring(0, lastIdxStr.Length - 1) + (lastIdxStr.Last().ToString().ToInt() + 1)).ToDecimal();
                            }
                            beforeIndex = CurrentProjectInfo.WordTemplateConfigList.IndexOf(currentItem);
                        }
                        // A remaining clash is settled by ConfigInfoManager, which chooses the
                        // next free Idx.
                        if (CurrentProjectInfo.WordTemplateConfigList.Any(x => x.Idx == idx))
                        {
                            idx = ConfigInfoManager.GetNextTemplateConfigIdx(CurrentProjectInfo.WordTemplateConfigList, idx);
                        }
                    }
                    // The new node takes its parent's document, so it lives in the same Word file,
                    // and is flagged as a user-added, imported attachment.
                    var configInfo = new WordTemplateConfigInfo();
                    configInfo.Idx = idx;
                    configInfo.ParentIdx = parentConfig.Idx;
                    configInfo.Name = para.FileName;
                    configInfo.DocumentUrl = parentConfig.DocumentUrl;
                    configInfo.IsAttachment = true;
                    configInfo.BookMark = para.BookmarkName;
                    configInfo.IsImported = true;
                    configInfo.IsCusAddFile = true;
                    configInfo.IsCanImport = true;
                    //如果在最后一位，直接添加
                    if (beforeIndex == CurrentProjectInfo.WordTemplateConfigList.Count - 1)
                    {
                        // Add and Insert at Count agree here; the separate branch only spells out
                        // the append case.
                        CurrentProjectInfo.WordTemplateConfigList.Add(configInfo);
                    }
                    else//插入到匹配到的前面一格
                    {
                        CurrentProjectInfo.WordTemplateConfigList.Insert(beforeIndex + 1, configInfo);
                    }
                    // The config change is saved and the manager's list reloaded before the tree
                    // is rebuilt, so all three see the same config.
                    ConfigInfoManager.UpdateTemplateConfigList(CurrentProjectInfo);
                    ProjectFileManager.Instance.ReloadWordTemplateList(CurrentProjectInfo);
                    // The rebuild and reselection run with the flag set, so reselecting the new
                    // node does not switch documents.
                    _IsUiInitialize = true;
                    var data = new List<WordTemplateConfigInfo>();
                    WordTemplateTree.ResetList(ConfigInfoManager.GetWordTemplateTreeData(CurrentProjectInfo.WordTemplateConfigList, 0, ref data));
                    WordTemplateList.ResetList(data);
                    // The new node is found by its bookmark; the tree items are new objects after
                    // ResetList.
                    TemplateSelectedItem = WordTemplateList.FirstOrDefault(x => x.BookMark == para.BookmarkName);
                    _IsUiInitialize = false;
                    break;
                case WordFileOperate.Change:
                    //修改
                    var currentConfig = WordTemplateList.FirstOrDefault(x => x.BookMark == para.OldBookmarkName);
                    // The renamed node in the flat list and its entry in the config list are
                    // looked up separately and both updated by old bookmark.
                    if (currentConfig != null)
                    {
                        currentConfig.Name = para.FileName;
                        currentConfig.BookMark = para.BookmarkName;
                        var changingItem = CurrentProjectInfo.WordTemplateConfigList.FirstOrDefault(x => x.BookMark == para.OldBookmarkName);
                        if (changingItem != null)
                        {
                            changingItem.Name = para.FileName;
                            changingItem.BookMark = para.BookmarkName;
                        }
                        // A rename leaves the tree untouched; only the stored list is saved and
                        // reloaded.
                        ConfigInfoManager.UpdateTemplateConfigList(CurrentProjectInfo);
                        ProjectFileManager.Instance.ReloadWordTemplateList(CurrentProjectInfo);
                    }
                    break;
                case WordFileOperate.Delete:
                    // Only the first entry with the old bookmark is removed; nodes under it stay
                    // in the config list.
                    var removingconfig = CurrentProjectInfo.WordTemplateConfigList.FirstOrDefault(x => x.BookMark == para.OldBookmarkName);
                    if (removingconfig != null)
                    {
                        CurrentProjectInfo.WordTemplateConfigList.Remove(removingconfig);
                        ConfigInfoManager.UpdateTemplateConfigList(CurrentProjectInfo);
                        ProjectFileManager.Instance.ReloadWordTemplateList(CurrentProjectInfo);
                        _IsUiInitialize = true;
                        var treeData = new List<WordTemplateConfigInfo>();
                        WordTemplateTree.ResetList(ConfigInfoManager.GetWordTemplateTreeData(CurrentProjectInfo.WordTemplateConfigList, 0, ref treeData));
                        WordTemplateList.ResetList(treeData);
                        // Selects the nearest remaining sibling at or before the removed Idx; with
                        // siblings 1.1, 1.2 and 1.3, deleting 1.2 selects 1.1.
                        var endItem = WordTemplateList.Where(x => x.ParentIdx == removingconfig.ParentIdx && x.Idx <= removingconfig.Idx).OrderByDescending(x => x.Idx).FirstOrDefault();
                        if (endItem == null)
                        {
                            // With no earlier sibling left, the removed node's parent is selected.
                            endItem = WordTemplateList.FirstOrDefault(x => x.Idx == removingconfig.ParentIdx);
                        }
                        TemplateSelectedItem = endItem;
                        _IsUiInitialize = false;
                    }
                    break;
                // ResetChapter (the editor's 重置章节) reloads the chapter from the unzipped template
                // and fills the current field and table values in again, as the bid side does.
                case WordFileOperate.ResetChapter:
                    var chapter = CurrentProjectInfo.WordTemplateConfigList.FirstOrDefault(x => x.BookMark == para.BookmarkName);
                    // The chapter file is read from the unzipped bid template directory; url stays
                    // null when the bookmark has no config.
                    var url = chapter == null ? null : StaticObj.MainBuss.UnZipBidTemplateFile(CurrentProjectInfo, CurrentProjectInfo.XElementConfig.GetXmlAttributeValue("Path")) + chapter.DocumentUrl;
                    // A missing template file leaves the chapter unchanged.
                    if (url != null && System.IO.File.Exists(url))
                    {
                        WordEditBuss.PrepareWordFieldText(CurrentProjectInfo);
                        // Tables are refilled only for those whose Code appears in the chapter's
                        // comma-separated field list.
                        WordEditBuss.PrepareWordTable(CurrentProjectInfo, CurrentProjectInfo.TableValidateList.Where(x => chapter.ContainwordFieldName.Split(',').Contains(x.Code)).Select(x => x.Id).ToList());
                        // The chapter content is swapped in first without table values, and the
                        // following UpdateAllWord fills fields and tables into the fresh content.
                        WordEditView.DynamicSwitchWord(CurrentProjectInfo.ValidateList, new Dictionary<string, string> { { para.BookmarkName, url } }, StaticObj.WordTextFieldValueCache, StaticObj.WordCheckBoxValueCache,
                            StaticObj.WordTextFieldEmptyValueCache, null, StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict, isEstable: true);
                        WordEditView.UpdateAllWord(CurrentProjectInfo.ValidateList, StaticObj.WordTextFieldValueCache, StaticObj.WordCheckBoxValueCache,
                            StaticObj.WordTextFieldEmptyValueCache, StaticObj.WordTableCache, StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict);
                    }
                    break;
            }
            // Same three lists as on a document switch, recomputed because the config list or
            // selection may have changed above.
            if (TemplateSelectedItem != null)
            {
                var canEditBookmarks = CurrentProjectInfo.WordTemplateConfigList.Where(x => !x.IsHide && x.DocumentUrl == TemplateSelectedItem.DocumentUrl && (x.IsWordCanEdit || (x.IsCusAddFile == true))).Select(x => x.BookMark).Distinct().ToList();
                //并且加上富文本字段，因为从项目信息富文本中点击后，只是设置了这个值，点击模板树时需要把ProjectInfoList的富文本字段加上
                var projectNumberBookmarks = CurrentProjectInfo.ProjectInfoList.Where(x => x.Type == Constants.RichTextFieldType && x.IsEnabled).Select(x => x.WordFieldName);
                if (projectNumberBookmarks.Count() > 0)
                {
                    canEditBookmarks.AddRange(projectNumberBookmarks);
                }
                CanEditBookmarks = canEditBookmarks;
                ConfigBookmarks = CurrentProjectInfo.WordTemplateConfigList.Where(x => !x.IsHide && x.DocumentUrl == TemplateSelectedItem.DocumentUrl).Select(x => x.BookMark).Distinct().ToList();
                ChapterBookmarkList = CurrentProjectInfo.WordTemplateConfigList.Where(x => !x.IsHide && x.DocumentUrl == TemplateSelectedItem.DocumentUrl && x.IsBuildBookMark == true).Select(x => x.BookMark).Distinct().ToList();
            }
        }

        /// <summary>
        /// Unlike the selection handler, hidden nodes are not filtered here, and a null selection
        /// compares DocumentUrl against null.
        /// </summary>
        public void ReloadCanEditBookmarks()
        {
            var canEditBookmarks = CurrentProjectInfo.WordTemplateConfigList.Where(x => x.DocumentUrl == TemplateSelectedItem?.DocumentUrl && (x.IsWordCanEdit || (x.IsCusAddFile == true))).Select(x => x.BookMark).Distinct().ToList();
            //并且加上富文本字段，因为从项目信息富文本中点击后，只是设置了这个值，点击模板树时需要把ProjectInfoList的富文本字段加上
            var projectNumberBookmarks = CurrentProjectInfo.ProjectInfoList.Where(x => x.Type == Constants.RichTextFieldType && x.IsEnabled).Select(x => x.WordFieldName);
            if (projectNumberBookmarks.Count() > 0)
            {
                canEditBookmarks.AddRange(projectNumberBookmarks);
            }
            CanEditBookmarks = canEditBookmarks;
            // The tree is rebuilt as well, so nodes reflect the config list after a rich-text
            // edit.
            var data = new List<WordTemplateConfigInfo>();
            WordTemplateTree.ResetList(ConfigInfoManager.GetWordTemplateTreeData(CurrentProjectInfo.WordTemplateConfigList, 0, ref data));
            WordTemplateList.ResetList(data);
        }
    }
}
