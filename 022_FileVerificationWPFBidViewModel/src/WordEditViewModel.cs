/*
 * Drives a document-editing tab. It keeps a tree and a flat list of Word template entries for the
 * current project, tracks which Word or PDF file is open, and pushes cached field, checkbox and
 * table values into the Word files. Init clears the file paths, builds a business helper for the
 * project's template type, reloads the template lists, rewrites the documents and then opens the
 * selected entry. The _isLoading flag stops WordTemplateSelectedItemChanged while code changes the
 * selection, and the actual file switch runs later on the dispatcher. Edits to the template tree
 * are written into the project's config list and persisted before both lists are rebuilt.
 */
using Caliburn.Micro;
using FileVerification.Business;
using FileVerification.Business.DataManager;
using FileVerification.Business.Interface;
using FileVerification.Business.TxFileUpdate;
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.EnvironmentUtil.BaseEnv;
using FileVerification.Model;
using FileVerification.WPF.Bid.ViewModel.Buss;
using FileVerification.WPF.Bid.ViewModel.Word;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;
using FileVerification.WPF.ViewModelBase.Interface;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;

namespace FileVerification.WPF.Bid.ViewModel
{
    /// <summary>
    /// Hosted as a tab through ITabItem (Header, TabId, TabHeaderVisibility). Init is the only
    /// method here that checks CurrentProjectInfo for null; the others expect Init to have run with
    /// a project loaded, because wordEditBuss is created only there.
    /// </summary>
    public class WordEditViewModel : BaseViewModel, ITabItem
    {
        /// <summary>
        /// The Word and PDF operators are injected and exposed read-only. Both template collections
        /// start empty and both paths start as empty strings, so the first path comparisons work on
        /// empty strings rather than null.
        /// </summary>
        public WordEditViewModel(IWindowManager windowManager,
            IMessageBoxService messageBoxService, IWordOperate wordOperate,
            IPdfOperate pdfOperate) : base(windowManager, messageBoxService)
        {
            Header = "文档编辑";
            _wordTemplateTree = new ThreadSafeObservableCollection<WordTemplateConfigInfo>();
            _wordTemplateList = new ThreadSafeObservableCollection<WordTemplateConfigInfo>();
            _wordFilePath = "";
            _pdfFilePath = "";
            DisplayName = "文档编辑";
            _wordOperate = wordOperate;
            _pdfOperate = pdfOperate;
            JsbContentEditVm = GetVM<JsbContentEditViewModel>(false);
        }

        /// <summary>
        /// Set while code changes TemplateSelectedItem or rebuilds the lists.
        /// WordTemplateSelectedItemChanged returns at once while it is true, so these programmatic
        /// changes do not queue an asynchronous document switch.
        /// </summary>
        private bool _isLoading;

        private Visibility _tabheadervisibility;

        public Visibility TabHeaderVisibility
        {
            get { return _tabheadervisibility; }
            set
            {
                if (_tabheadervisibility == value) return;
                _tabheadervisibility = value;
                OnPropertyChanged(nameof(TabHeaderVisibility));
            }
        }

        private string _tabid;
        public string TabId
        {
            get { return _tabid; }
            set
            {
                if (string.Equals(_tabid, value, StringComparison.Ordinal)) return;
                _tabid = value;
                OnPropertyChanged(nameof(TabId));
            }
        }

        private string _header;

        public string Header
        {
            get { return _header; }
            set
            {
                if (string.Equals(_header, value, StringComparison.Ordinal)) return;
                _header = value;
                OnPropertyChanged(nameof(Header));
            }
        }

        private WordEditorViewModel _eidtorVm;

        public WordEditorViewModel EidtorVm
        {
            get { return _eidtorVm; }
            set
            {
                if (Equals(_eidtorVm, value)) return;
                _eidtorVm = value;
                OnPropertyChanged(nameof(EidtorVm));
            }
        }

        /// <summary>
        /// Created in Init by VmBussFactory from the project's TemplateFileType. It fills the
        /// StaticObj caches through PrepareWordFieldText and PrepareWordTable and handles field and
        /// table clicks, so it stays null until Init has run with a project.
        /// </summary>
        private WordeEditVmBussBase wordEditBuss;

        public WordeEditVmBussBase WordEditBuss
        {
            get { return wordEditBuss; }
        }

        /// <summary>
        /// Looked up from the attached view on every access rather than stored. The as-cast gives
        /// null when the view does not implement IWordEditViewModelService; UpdateAllWord and
        /// RoloadCurrentDocument check for that before calling it.
        /// </summary>
        public IWordEditViewModelService WordEditView
        {
            get
            {
                var windows = GetView() as IWordEditViewModelService;
                return windows;
            }
        }

        private IWordOperate _wordOperate;

        public IWordOperate WordOperate
        {
            get { return _wordOperate; }
        }

        private IPdfOperate _pdfOperate;

        public IPdfOperate PdfOperate
        {
            get { return _pdfOperate; }
        }

        private ProjectInfoTextViewModel _projectInfoText;

        public ProjectInfoTextViewModel PrjInfoTextVm
        {
            get { return _projectInfoText; }
        }

        private BidderFileInfo _bidderProjectInfo;

        public BidderFileInfo BindingProjectFile
        {
            get { return _bidderProjectInfo; }
            set
            {
                if (Equals(_bidderProjectInfo, value)) return;
                _bidderProjectInfo = value;
                OnPropertyChanged(nameof(BindingProjectFile));
            }
        }

        /// <summary>
        /// Order matters. The paths are cleared first, so the later document open sees a different
        /// path and loads the file. _isLoading is raised before UpdateAllWord, so its own call to
        /// WordTemplateSelectedItemChanged is ignored, and the selected entry is opened once at the
        /// end after the flag drops. With noUpdateTable, an empty list is forwarded as editTableIds
        /// instead of null.
        /// </summary>
        public void Init(bool isWriteDoc = true, bool noUpdateTable = false)
        {
            ResetState();
            if (CurrentProjectInfo == null) return;
            BindingProjectFile = CurrentProjectInfo;
            _isLoading = true;
            wordEditBuss = VmBussFactory.CreateWordEditBuss(CurrentProjectInfo.TemplateFileType, WindowManager, MessageBoxService);
            // Cleared before the lists and documents are refreshed, so entries left over from an
            // earlier Init are not handed to the Word operator.
            StaticObj.WordTextFieldEmptyValueCache.Clear();
            LoadWordTemplateList();
            UpdateAllWord(isWriteDoc, editTableIds: noUpdateTable ? new List<string>() : null);
            // Rebuilt only after the documents are written, from the project's edit info. It
            // replaces the instance exposed as PrjInfoTextVm.
            var projectTextInfo = CurrentProjectInfo.GetEditInfo();
            _projectInfoText = VmBussFactory.CreateProjectInfoTextViewModel(CurrentProjectInfo.TemplateFileType, projectTextInfo);
            _isLoading = false;
            // LoadWordTemplateList or UpdateAllWord normally set the selection. Now that
            // _isLoading is false, this call actually queues the document open.
            if (TemplateSelectedItem != null)
            {
                WordTemplateSelectedItemChanged(TemplateSelectedItem.Idx);
            }
        }

        /// <summary>
        /// With both paths empty, the next WordTemplateSelectedItemChanged treats any Word entry as
        /// a new file and loads it.
        /// </summary>
        public override void ResetState()
        {
            WordFilePath = "";
            PdfFilePath = "";
        }

        //更新所有占位字段/表格，保存到文档
        public void UpdateAllWord(bool isWriteDoc = true, List<string> editPrjInfoIds = null,
            List<string> editTableIds = null)
        {
            // Checkbox text is rewritten first, only when the project records a CreateSoftVersion
            // and SortIdxCompare returns true for it against the fixed version string. The target
            // is the first template entry that has a DocumentUrl, combined with BaseDir through
            // Path.Combine.
            if (!string.IsNullOrEmpty(CurrentProjectInfo.CreateSoftVersion)
                && FormatHelper.SortIdxCompare("3.3.25", CurrentProjectInfo.CreateSoftVersion))
            {
                var chekboxTemplate =
                    WordTemplateList.Where(x => !string.IsNullOrEmpty(x.DocumentUrl)).Select(x => x.DocumentUrl)
                        .FirstOrDefault();
                if (!string.IsNullOrEmpty(chekboxTemplate))
                {
                    var chekboxPath = Path.Combine(CurrentProjectInfo.BaseDir, chekboxTemplate);
                    TxFileUpdateBase.ReplaceCheckBoxText(CurrentProjectInfo, chekboxPath);
                }
            }

            // Fills the shared StaticObj caches from the project. editPrjInfoIds and editTableIds
            // go to the business helper unchanged, and it decides what to prepare from them. Both
            // caches must be filled before the Word files below are written, because those calls
            // read them.
            wordEditBuss.PrepareWordFieldText(CurrentProjectInfo, editPrjInfoIds);
            wordEditBuss.PrepareWordTable(CurrentProjectInfo, editTableIds);

            if (isWriteDoc)
            {
                // Each distinct Word DocumentUrl is handled once, in parallel; GroupBy plus Key
                // removes repeats, since several entries can share one file. All workers pass the
                // same StaticObj caches to _wordOperate. The path is built by plain concatenation,
                // so BaseDir must already end with a separator, unlike the Path.Combine used for
                // the checkbox file.
                Parallel.ForEach(WordTemplateList.Where(x => FileHelper.IsWordFile(x.DocumentUrl)).Select(x => x.DocumentUrl).GroupBy(x => x).Select(x => x.Key).ToList(), doc =>
                {
                    var docPath = CurrentProjectInfo.BaseDir + doc;
                    // Rich-text bookmarks are switched first. A key is kept only if it occurs as a
                    // substring of ContainwordFieldName for some entry of this same document.
                    // Example: key 'A1' is kept for a document whose entry lists 'A1,B2' and
                    // dropped for every other document.
                    if (StaticObj.WordRichTextFieldBookmarkCache.Count > 0)
                    {
                        var richTextDict =
                            StaticObj.WordRichTextFieldBookmarkCache.Where(
                                x => WordTemplateList.Any(y => y.DocumentUrl == doc && !string.IsNullOrEmpty(y.ContainwordFieldName) && y.ContainwordFieldName.Contains(x.Key))).ToDictionary(p => p.Key,
                                p => p.Value);
                        _wordOperate.DynamicSwitchWord(docPath, CurrentProjectInfo.ValidateList, richTextDict, StaticObj.WordTextFieldValueCache, StaticObj.WordCheckBoxValueCache, StaticObj.WordTextFieldEmptyValueCache, StaticObj.WordTableCache, StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict);

                    }
                    // Runs for every Word document, whether or not a rich-text switch happened.
                    // The same caches are passed with the final flag true.
                    _wordOperate.UpdateAllWord(docPath, CurrentProjectInfo.ValidateList,
                            StaticObj.WordTextFieldValueCache, StaticObj.WordCheckBoxValueCache,
                                StaticObj.WordTextFieldEmptyValueCache, StaticObj.WordTableCache,
                            StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict, true);
                });
            }

            // The editor is then refreshed. The open file is reloaded from disk, or, when nothing
            // is open yet (as after ResetState in Init), the first tree node is selected and
            // passed on to be opened. While Init holds _isLoading, that open call returns without
            // effect.
            if (WordEditView != null)
            {
                if (!string.IsNullOrEmpty(WordFilePath))
                {
                    WordEditView.ReLoadDocument(WordFilePath);
                }
                else if (WordTemplateList.Any(x => !string.IsNullOrEmpty(x.DocumentUrl)))
                {
                    TemplateSelectedItem = WordTemplateTree.FirstOrDefault();
                    WordTemplateSelectedItemChanged(TemplateSelectedItem.Idx);
                }
            }
        }

        private WordTemplateConfigInfo _templateSelectedItem;

        /// <summary>
        /// Compared by reference. Setting it only raises the change notification;
        /// WordTemplateSelectedItemChanged is what actually opens the document.
        /// </summary>
        public WordTemplateConfigInfo TemplateSelectedItem
        {
            get { return _templateSelectedItem; }
            set
            {
                if (_templateSelectedItem == value) return;
                _templateSelectedItem = value;
                OnPropertyChanged(nameof(TemplateSelectedItem));
            }
        }

        /// <summary>
        /// Bookmarks the editor may modify in the current document: entries of that document marked
        /// IsWordCanEdit or IsCusAddFile, plus the WordFieldName of every enabled rich-text project
        /// field. A new list is built every time, so the reference check in the setter always lets
        /// the notification through.
        /// </summary>
        private List<string> _canEditBookmarks;
        public List<string> CanEditBookmarks
        {
            get { return _canEditBookmarks; }
            set
            {
                if (Equals(_canEditBookmarks, value)) return;
                _canEditBookmarks = value;
                OnPropertyChanged(nameof(CanEditBookmarks));
            }
        }

        /// <summary>
        /// Lists every non-hidden bookmark configured for the current document, without repeats.
        /// ChapterBookmarkList holds the subset that also has IsBuildBookMark set.
        /// </summary>
        private List<string> _allTemplateBookmark;
        public List<string> ConfigBookmarks
        {
            get { return _allTemplateBookmark; }
            set
            {
                if (Equals(_allTemplateBookmark, value)) return;
                _allTemplateBookmark = value;
                OnPropertyChanged(nameof(ConfigBookmarks));
            }
        }

        private List<string> _chapterBookmarkList;
        public List<string> ChapterBookmarkList
        {
            get { return _chapterBookmarkList; }
            set
            {
                if (Equals(_chapterBookmarkList, value)) return;
                _chapterBookmarkList = value;
                OnPropertyChanged(nameof(ChapterBookmarkList));
            }
        }


        /// <summary>
        /// Holds the root nodes from GetWordTemplateTreeData, starting at parent 0.
        /// WordTemplateList is filled through the ref parameter of the same call and is the list
        /// searched by bookmark, Idx and field name. Both are refreshed together with ResetList,
        /// which keeps the same collection instances the view is bound to.
        /// </summary>
        private ThreadSafeObservableCollection<WordTemplateConfigInfo> _wordTemplateTree;

        public ThreadSafeObservableCollection<WordTemplateConfigInfo> WordTemplateTree
        {
            get { return _wordTemplateTree; }
            set
            {
                if (Equals(_wordTemplateTree, value)) return;
                _wordTemplateTree = value;
                OnPropertyChanged(nameof(WordTemplateTree));
            }
        }

        private ThreadSafeObservableCollection<WordTemplateConfigInfo> _wordTemplateList;

        public ThreadSafeObservableCollection<WordTemplateConfigInfo> WordTemplateList
        {
            get { return _wordTemplateList; }
            set
            {
                if (Equals(_wordTemplateList, value)) return;
                _wordTemplateList = value;
                OnPropertyChanged(nameof(WordTemplateList));
            }
        }

        /// <summary>
        /// Full path of the open Word file, built as BaseDir plus DocumentUrl.
        /// WordTemplateSelectedItemChanged clears it when it shows a PDF and clears PdfFilePath
        /// when it shows a Word file, so only one of them is shown.
        /// </summary>
        private string _wordFilePath;

        public string WordFilePath
        {
            get { return _wordFilePath; }
            set
            {
                if (string.Equals(_wordFilePath, value, StringComparison.Ordinal)) return;
                _wordFilePath = value;
                OnPropertyChanged(nameof(WordFilePath));
            }
        }

        private string _pdfFilePath;

        public string PdfFilePath
        {
            get { return _pdfFilePath; }
            set
            {
                if (string.Equals(_pdfFilePath, value, StringComparison.Ordinal)) return;
                _pdfFilePath = value;
                OnPropertyChanged(nameof(PdfFilePath));
            }
        }

        private JsbContentEditViewModel _jsbContentEditVm;

        public JsbContentEditViewModel JsbContentEditVm
        {
            get { return _jsbContentEditVm; }
            set
            {
                if (Equals(_jsbContentEditVm, value)) return;
                _jsbContentEditVm = value;
                OnPropertyChanged(nameof(JsbContentEditVm));
            }
        }

        private Visibility _wordeditorvisible;

        public Visibility WordEditorVisible
        {
            get { return _wordeditorvisible; }
            set
            {
                if (_wordeditorvisible == value) return;
                _wordeditorvisible = value;
                OnPropertyChanged(nameof(WordEditorVisible));
            }
        }

        /// <summary>
        /// Passes the click to the business helper together with the selected entry's document and
        /// AfterFieldClick as a callback. When the helper returns true, the follow-up runs here
        /// straight away. TemplateSelectedItem must be set, since its DocumentUrl is read without a
        /// check.
        /// </summary>
        public void FieldClick(string fieldCode, string fieldRangeText, List<string> allFieldRangeText)
        {
            if (WordEditBuss.FieldClick(CurrentProjectInfo, fieldCode, fieldRangeText,allFieldRangeText, TemplateSelectedItem.DocumentUrl, PrjInfoTextVm,WordEditView, WordOperate, AfterFieldClick))
            {
                AfterFieldClick();
            }
        }


        /// <summary>
        /// 字段点击后统一处理
        /// </summary>
        public virtual void AfterFieldClick()
        {
            // Recomputed only when rich-text bookmarks are cached, using the same filter as
            // WordTemplateSelectedItemChanged. Otherwise CanEditBookmarks keeps its previous
            // value.
            if (StaticObj.WordRichTextFieldBookmarkCache.Count > 0)
            {
                var bookmarkList =
                    CurrentProjectInfo.WordTemplateConfigList.Where(
                        x => x.DocumentUrl == TemplateSelectedItem?.DocumentUrl && (x.IsWordCanEdit || (x.IsCusAddFile == true))).Select(x=>x.BookMark).Distinct().ToList();
                var richTextFiledList =
                    CurrentProjectInfo.ProjectInfoList.Where(
                        x => x.Type == Constants.RichTextFieldType && x.IsEnabled).Select(x => x.WordFieldName);
                if (richTextFiledList.Count() > 0) bookmarkList.AddRange(richTextFiledList);
                CanEditBookmarks = bookmarkList;
            }

            // Values changed by the click are copied by Id onto the matching entries of
            // ProjectInfoViewModel's AllProjectNumberList. Changed items with no matching Id are
            // skipped.
            var prjinfoVm = GetVM<ProjectInfoViewModel>(false);
            foreach (var item in CurrentProjectInfo.ProjectInfoList.Where(x => x.IsValueChange))
            {
                var tpl = prjinfoVm.ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.Id == item.Id);
                if (tpl != null)
                {
                    tpl.Value = item.Value;
                }
            }

            var projectTextVm = GetVM<ProjectInfoTextViewModel>(false);
            // The required-field count is recomputed and visibility reapplied. ProjectNumberList
            // is then replaced by a new collection holding the same items, so bindings receive a
            // new instance.
            prjinfoVm.isRequiredCount = projectTextVm.GetisRequiredFieldsCount(prjinfoVm.ProjectEditInfo).Count();
            ProjectInfoManager.SetProjectInfoVisible(prjinfoVm.ProjectEditInfo);
            prjinfoVm.ProjectEditInfo.ProjectNumberList = new ThreadSafeObservableCollection<ProjectNumberInfo>(prjinfoVm.ProjectEditInfo.ProjectNumberList);
        }

        public void TableClick(string bookMarkName)
        {
            wordEditBuss.TableClick(CurrentProjectInfo, bookMarkName, WordEditView, WordOperate);
        }

        /// <summary>
        /// Without dynamicTemplateIds, this only rebuilds the lists and selects the first root.
        /// With ids, it also swaps template documents into the editor: each config entry linked
        /// through one of its three link ids maps a bookmark to a template file, and edit tables
        /// under swapped entries are added as well.
        /// </summary>
        public void LoadWordTemplateList(List<string> dynamicTemplateIds = null)
        {
            var newWordTemplateList = new List<WordTemplateConfigInfo>();
            WordTemplateTree.ResetList(
                ConfigInfoManager.GetWordTemplateTreeData(CurrentProjectInfo.WordTemplateConfigList, 0,
                    ref newWordTemplateList));
            WordTemplateList.ResetList(newWordTemplateList);
            if (dynamicTemplateIds != null && dynamicTemplateIds.Count > 0)
            {
                var updateItems = new List<decimal>();
                var path = CurrentProjectInfo.BaseDir;
                var docDict = new Dictionary<string, string>();
                // Each config entry is taken once. Its link ids are tested in the order 1, 2, 3,
                // and the first match decides the URL and bookmark. Entries whose three URLs are
                // all null are skipped.
                foreach (var t in CurrentProjectInfo.WordTemplateConfigList.Where(x => dynamicTemplateIds.Any(y => y == x.TemplateLinkId || y == x.TemplateLinkId2 || y == x.TemplateLinkId3)))
                {
                    if (t.TemplateUrl == null && t.TemplateUrl2 == null && t.TemplateUrl3 == null)
                        continue;
                    if (dynamicTemplateIds.Contains(t.TemplateLinkId))
                    {
                        // A match on link id 1 uses the highest-numbered non-empty URL. Example:
                        // TemplateUrl 'a.docx', TemplateUrl2 'b.docx' and an empty TemplateUrl3
                        // give 'b.docx', stored under TemplateBookmark or, when that is null,
                        // BookMark. Dictionary.Add throws if two entries produce the same key.
                        var tempUrl = t.TemplateUrl;
                        if (!string.IsNullOrEmpty(t.TemplateUrl3))
                            tempUrl = t.TemplateUrl3;
                        else if (!string.IsNullOrEmpty(t.TemplateUrl2))
                            tempUrl = t.TemplateUrl2;
                        docDict.Add((t.TemplateBookmark ?? t.BookMark), path + tempUrl);
                        updateItems.Add(t.Idx);
                    }
                    else if (dynamicTemplateIds.Contains(t.TemplateLinkId2))
                    {
                        // A match on link id 2 can fall back only to TemplateUrl3; TemplateUrl is
                        // not considered here. As above, the URL is appended to BaseDir as it
                        // stands.
                        var tempUrl = t.TemplateUrl2;
                        if (!string.IsNullOrEmpty(t.TemplateUrl3))
                            tempUrl = t.TemplateUrl3;
                        docDict.Add((t.TemplateBookmark2 ?? t.BookMark), path + tempUrl);
                        updateItems.Add(t.Idx);
                    }
                    else if (dynamicTemplateIds.Contains(t.TemplateLinkId3))
                    {
                        docDict.Add((t.TemplateBookmark3 ?? t.BookMark), path + t.TemplateUrl3);
                        updateItems.Add(t.Idx);
                    }
                }

                // Entries with edit tables whose parent chain, as gathered by
                // GetAllParentWordTemplateConfigInfo, contains a swapped entry send each listed
                // table key to their own document. Existing keys are skipped, so a table never
                // replaces a swapped bookmark. Empty parts are ignored: 'T1,,T2' adds T1 and T2.
                foreach (var item in CurrentProjectInfo.WordTemplateConfigList.Where(x => !string.IsNullOrEmpty(x.ContainEditTables)).ToList())
                {
                    var parents = new List<decimal>();
                    CurrentProjectInfo.GetAllParentWordTemplateConfigInfo(parents, item.Idx, true);
                    var isExitsts = parents.Any(x => updateItems.Contains(x));
                    if (isExitsts)
                    {
                        foreach (var key in item.ContainEditTables.Split(','))
                        {
                            if (!string.IsNullOrEmpty(key) && !docDict.ContainsKey(key))
                            {
                                docDict.Add(key, CurrentProjectInfo.BaseDir + item.DocumentUrl);
                            }
                        }
                    }
                }
                // Both caches are refreshed with no id filter before the view gets the map,
                // because DynamicSwitchWord reads them together with docDict.
                wordEditBuss.PrepareWordFieldText(CurrentProjectInfo);
                wordEditBuss.PrepareWordTable(CurrentProjectInfo);
                WordEditView.DynamicSwitchWord(CurrentProjectInfo.ValidateList, docDict,
                    StaticObj.WordTextFieldValueCache, StaticObj.WordCheckBoxValueCache,
                    StaticObj.WordTextFieldEmptyValueCache, StaticObj.WordTableCache, StaticObj.DiabledWordFields,
                    StaticObj.SyncCanEditWordFieldDict);
            }
            else
            {
                // No dynamic ids, so the first root is selected. This does not open it; only
                // WordTemplateSelectedItemChanged does that.
                TemplateSelectedItem = WordTemplateTree.FirstOrDefault();
            }
        }

        /// <summary>
        /// Ignored while _isLoading, and the flag is tested at call time. Otherwise the work is
        /// posted with BeginInvoke, so it runs later on the UI thread and reads
        /// TemplateSelectedItem and both paths as they are then. The target entry is looked up by
        /// Idx in the full config list, not in WordTemplateList.
        /// </summary>
        public void WordTemplateSelectedItemChanged(decimal templateIdx)
        {
            if (_isLoading) return;
            Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
            {
                var templateItem = CurrentProjectInfo.WordTemplateConfigList.FirstOrDefault(x => x.Idx == templateIdx);
                if (templateItem != null)
                {
                    // The current Word file is saved before the editor moves to another file. A
                    // file counts as the same when WordFilePath ends with the selected entry's
                    // DocumentUrl.
                    if (!string.IsNullOrEmpty(WordFilePath) && TemplateSelectedItem != null && !WordFilePath.EndsWith(TemplateSelectedItem.DocumentUrl))
                        WordEditView.SaveCurrentWord();
                    WordEditorVisible = Visibility.Visible;
                    // Word entries clear the PDF path. Every other entry clears the Word path and
                    // is shown as a PDF.
                    if (FileHelper.IsWordFile(templateItem.DocumentUrl))
                    {
                        if (!string.IsNullOrEmpty(PdfFilePath))
                            PdfFilePath = "";
                        var wordPath = CurrentProjectInfo.BaseDir +
                                        templateItem.DocumentUrl;
                        // For a new file, the three bookmark lists are refreshed before
                        // WordFilePath changes, so they already match the document when the view
                        // reacts to the path. For the same file, the editor only scrolls to the
                        // entry's bookmark.
                        if (wordPath != WordFilePath)
                        {
                            var wordFields =
                                CurrentProjectInfo.WordTemplateConfigList.Where(x =>x.DocumentUrl == templateItem.DocumentUrl && (x.IsWordCanEdit || (x.IsCusAddFile == true))).Select(x => x.BookMark).Distinct().ToList();
                            var richTextFiledList =
                                CurrentProjectInfo.ProjectInfoList.Where(
                                    x =>
                                        x.Type == Constants.RichTextFieldType && x.IsEnabled)
                                    .Select(x => x.WordFieldName);
                            if (richTextFiledList.Count() > 0) wordFields.AddRange(richTextFiledList);
                            CanEditBookmarks = wordFields;
                            ConfigBookmarks =
                               CurrentProjectInfo.WordTemplateConfigList.Where(
                                   x => !x.IsHide && x.DocumentUrl == templateItem.DocumentUrl).Select(x => x.BookMark).Distinct().ToList();
                            ChapterBookmarkList =
                                    CurrentProjectInfo.WordTemplateConfigList.Where(
                                        x => !x.IsHide && x.DocumentUrl == templateItem.DocumentUrl && (x.IsBuildBookMark == true)).Select(x => x.BookMark).Distinct().ToList();
                            WordFilePath = wordPath;
                        }
                        else
                        {
                            if (WordEditView != null)
                            {
                                WordEditView.NavigateToBookmark(templateItem.BookMark);
                            }
                        }
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(WordFilePath))
                            WordFilePath = "";
                        // Reassigned only when the current PDF path does not already end with the
                        // entry's DocumentUrl, so the same PDF is not set again.
                        if (!PdfFilePath.EndsWith(templateItem.DocumentUrl))
                            PdfFilePath = CurrentProjectInfo.BaseDir + templateItem.DocumentUrl;
                    }
                }
            }));
        }

        /// <summary>
        /// Opens the view's search and then switches the main window to its content tab.
        /// WordEditView is used without a null check, so a view must be attached.
        /// </summary>
        public void ShowWordSearch()
        {
            WordEditView.ShowWordSearch();
            GetVM<MainViewModel>(false).SelectedContentTab();
        }

        /// <summary>
        /// When no list is given, every entry in WordTemplateList is exported. The footer flag
        /// comes from BaseEnv.IsGenPDFFooter, and the other two flags are false.
        /// </summary>
        public void GenerateProjectPdf(string pdfFileName, IList<WordTemplateConfigInfo> wordTemplateConfigs = null)
        {
            _pdfOperate.GenerateProjectToPdf(CurrentProjectInfo,
                wordTemplateConfigs ?? WordTemplateList, pdfFileName, false, BaseEnv.IsGenPDFFooter,false);
        }

        /// <summary>
        /// Resolves the field to a template entry, opens that entry's file without going through
        /// the asynchronous switch, then asks the view to locate the field. The main view switches
        /// to the content tab even when no entry is found or the entry is not a Word file.
        /// </summary>
        public void LocateTextField(string wordFieldName)
        {
            WordTemplateConfigInfo item = null;
            if (!string.IsNullOrEmpty(wordFieldName))
            {
                // The marker form carries 'idx|parentIdx' in its first two pipe-separated parts.
                // Example: '5.12|5|' followed by the marker gives searIdx 5.12 and searParentIdx
                // 5. A part that fails TryParse leaves 0. At least one '|' is required, because
                // part 1 is read by index.
                if (wordFieldName.Contains("#其他章节分支"))
                {
                    decimal searIdx = 0;
                    decimal searParentIdx = 0;
                    decimal.TryParse(wordFieldName.Split('|')[0], out searIdx);
                    decimal.TryParse(wordFieldName.Split('|')[1], out searParentIdx);
                    if (TemplateSelectedItem != null && TemplateSelectedItem.Idx == searIdx && TemplateSelectedItem.ParentIdx == searParentIdx)
                    {
                        item = TemplateSelectedItem;
                    }
                    else
                    {
                        item =
                            WordTemplateList.FirstOrDefault(t => t.Idx == searIdx && t.ParentIdx == searParentIdx);
                    }
                }
                else if ((TemplateSelectedItem != null && !string.IsNullOrEmpty(TemplateSelectedItem.ContainwordFieldName) &&
                         TemplateSelectedItem.ContainwordFieldName.Contains(wordFieldName)) ||
                         TemplateSelectedItem?.Name == wordFieldName)
                {
                    // The selected entry is preferred when its ContainwordFieldName contains the
                    // name as a substring or its Name equals it. The substring test means a short
                    // name can match inside a longer listed code.
                    item = TemplateSelectedItem;
                }
                else
                {
                    // Otherwise the first entry in WordTemplateList is taken, by list order, using
                    // the same substring or Name rule.
                    item =
                        WordTemplateList.FirstOrDefault(x => (!string.IsNullOrEmpty(x.ContainwordFieldName) && x.ContainwordFieldName.Contains(wordFieldName)) ||
                                                           x.Name == wordFieldName);
                }
            }
            if (item != null && FileHelper.IsWordFile(item.DocumentUrl))
            {
                var filePath = CurrentProjectInfo.BaseDir +
                               item.DocumentUrl;
                // A different file is saved over first. Then the selection and path are set under
                // _isLoading, so the view loads the file from the WordFilePath change alone and no
                // second switch is queued.
                if (filePath != WordFilePath)
                {
                    if (!string.IsNullOrEmpty(WordFilePath) && !WordFilePath.EndsWith(item.DocumentUrl))
                        WordEditView.SaveCurrentWord();
                    _isLoading = true;
                    TemplateSelectedItem = item;
                    WordFilePath = filePath;
                    _isLoading = false;
                }
                else if (TemplateSelectedItem != item)
                {
                    _isLoading = true;
                    TemplateSelectedItem = item;
                    _isLoading = false;
                }
                // Table fields provide fallback bookmarks in the order WordMark, Bookmark, Name,
                // with empty ones dropped. When the name is not a table code, null is passed.
                string[] bookmarks = null;
                var field = CurrentProjectInfo.ProjectTableList.Where(x => x.Code == wordFieldName).Select(x =>
                {
                    return new[] { x.WordMark, x.Bookmark, x.Name };
                }).FirstOrDefault();
                if (field != null)
                {
                    bookmarks = field.Where(x=> !string.IsNullOrEmpty(x)).ToArray();
                }
                WordEditView.LocateTextField(wordFieldName,bookmarks);
            }
            GetVM<MainViewModel>(false).SelectedContentTab();
        }

        /// <summary>
        /// Matches an entry's own bookmark, or that bookmark with either of the two fixed suffixes
        /// appended. The selection is made under _isLoading, so no document is opened.
        /// </summary>
        public void SetSelectBookmark(string bookmarkName)
        {
            var item = WordTemplateList.FirstOrDefault(x =>
                      x.BookMark == bookmarkName || bookmarkName == x.BookMark + "行标题" || bookmarkName == x.BookMark + "节标题"
                   );
            if (item != null)
            {
                _isLoading = true;
                TemplateSelectedItem = item;
                _isLoading = false;
            }
        }

        /// <summary>
        /// 设置Word模板目录树
        /// </summary>
        /// <param name="para"></param>
        public void SetWordFileTemplateNode(WordFilePara para)
        {
            //插入新模板
            switch (para.Operate)
            {
                // Adds a custom attachment entry. The steps below choose its parent, its new Idx,
                // and the position 'index' after which it is inserted into the config list.
                case WordFileOperate.Add:
                    WordTemplateConfigInfo parentConfig = null;
                    var idx = Decimal.Zero;
                    var index = 0;
                    // The parent is first sought by ParentBookmark in WordTemplateList, then by
                    // each BeforeBookmark in turn. Attachments cannot be parents, so an attachment
                    // match is dropped and the fallback below runs instead.
                    if (!string.IsNullOrEmpty(para.ParentBookmark))
                    {
                        parentConfig =
                       WordTemplateList.FirstOrDefault(x => x.BookMark == para.ParentBookmark);
                        if (parentConfig == null)
                        {
                            foreach (var beforeItem in para.BeforeBookmark)
                            {
                                parentConfig =
                                    WordTemplateList.FirstOrDefault(x => x.BookMark == beforeItem);
                                if (parentConfig != null)
                                    break;
                            }
                        }
                        if (parentConfig?.IsAttachment == true)
                        {
                            parentConfig = null;

                        }
                        if (parentConfig != null)
                        {
                            index = CurrentProjectInfo.WordTemplateConfigList.IndexOf(parentConfig);
                            //是否有同级
                            var sameLevel =
                           WordTemplateList.FirstOrDefault(
                               x => x.ParentIdx == parentConfig.Idx && para.BeforeBookmark.Any(y => y == x.BookMark));
                            // If one of the parent's children is listed in BeforeBookmark, the
                            // entry goes after that child rather than right after the parent. The
                            // candidate text depends on whether Idx already has a dot. Examples:
                            // parent 3 with no such child yields '3.11'; a child 3.11 yields
                            // '3.11.2'. Helper.ToDecimal parses these strings.
                            if (sameLevel != null)
                            {
                                index = CurrentProjectInfo.WordTemplateConfigList.IndexOf(sameLevel);
                                if (sameLevel.Idx.ToString().Contains("."))
                                {
                                    idx = Helper.ToDecimal(sameLevel.Idx + ".2");
                                }
                                else
                                {
                                    idx = Helper.ToDecimal(sameLevel.Idx + ".11");
                                }
                            }
                            else
                            {
                                if (parentConfig.Idx.ToString().Contains("."))
                                {
                                    idx = Helper.ToDecimal(parentConfig.Idx + ".1");
                                }
                                else
                                {
                                    idx = Helper.ToDecimal(parentConfig.Idx + ".11");
                                }

                            }
                            // While the candidate is taken, it is advanced. Next to an attachment
                            // it moves on with GetDecimalNextNu. Next to any other entry, the last
                            // dot is removed from its text and a trailing dot is added before
                            // advancing.
                            while (CurrentProjectInfo.WordTemplateConfigList.Any(x =>
                                            x.Idx == idx))
                            {
                                //取最大一级的Idx
                                if (CurrentProjectInfo.WordTemplateConfigList.First(x => x.Idx == idx).IsAttachment ==
                                    true)
                                {
                                    idx = Helper.GetDecimalNextNu(Helper.ToDecimal(idx.ToString()), 1);
                                }
                                else
                                {
                                    idx = Helper.GetDecimalNextNu(
                                        Helper.ToDecimal(Helper.ReplaceLast(idx.ToString(), ".", "") + "."), 1);
                                }
                            }

                        }
                    }
                    // Fallback: find a reference entry and place the new entry right after it. The
                    // search order is ParentBookmark in the full config list (skipped if hidden),
                    // then a visible BeforeBookmark entry, then the selected entry.
                    if (parentConfig == null)
                    {
                        var currentItem =
                        CurrentProjectInfo.WordTemplateConfigList.FirstOrDefault(
                            x => x.BookMark == para.ParentBookmark);
                        if (currentItem == null || currentItem.IsHide)
                        {
                            foreach (var beforeItem in para.BeforeBookmark)
                            {
                                currentItem =
                                WordTemplateList.FirstOrDefault(
                                    x => x.BookMark == beforeItem && !x.IsHide);
                                if (currentItem != null)
                                    break;
                            }
                        }
                        // The selected entry is used here, so it must be set. If ParentBookmark
                        // starts with its bookmark, an Idx is read from the bookmark text:
                        // 'BOOKMARK_5_12' becomes 5.12. The last child of the selected entry with
                        // Idx up to that value then becomes the reference. A result of 0 keeps the
                        // selected entry.
                        if (currentItem == null)
                            {
                                currentItem = TemplateSelectedItem;
                                if (!string.IsNullOrEmpty(para.ParentBookmark) && para.ParentBookmark.StartsWith(currentItem.BookMark))
                                {
                                    //从追加的章节里添加
                                    var idxTemp = Helper.ToDecimal(Helper.ReplaceFirst(para.ParentBookmark, "BOOKMARK_", "").Replace("_", "."));
                                    if (idxTemp != 0)
                                    {
                                        var siblingConfig = CurrentProjectInfo.WordTemplateConfigList.Where(x => x.ParentIdx == currentItem.Idx && x.Idx <= idxTemp).LastOrDefault();
                                        if (siblingConfig != null)
                                            currentItem = siblingConfig;
                                    }
                                   
                                }
                            }
                        // A hidden or attachment reference cannot be the parent, so its own parent
                        // from WordTemplateList is used. The Idx is still derived from the
                        // reference itself when it is an attachment.
                        parentConfig = currentItem.IsAttachment == true || currentItem.IsHide == true ? WordTemplateList.FirstOrDefault(x => x.Idx == currentItem.ParentIdx) :currentItem;
                         if (currentItem.IsAttachment == true)
                        {
                            // The Idx text gets a digit appended, or '.0' when there is no dot:
                            // 2.5 gives '2.51' and 2 gives '2.0'. If the parsed value equals the
                            // reference Idx, as '2.0' may, the last printed digit is raised by
                            // one, so '2.0' becomes '2.1'.
                            if (currentItem.Idx.ToString().Contains("."))
                            {
                                 idx = Helper.ToDecimal(currentItem.Idx + "1");
                            }
                            else
                            {
                                 idx = Helper.ToDecimal(currentItem.Idx + ".0");
                            }
                            if(idx == currentItem.Idx)
                            {
                                var strTemp = idx.ToString();
                                idx = Helper.ToDecimal(strTemp.Substring(0, strTemp.Length - 1) + (Helper.ToInt(strTemp.Last().ToString()) + 1).ToString());
                            }
                                index = CurrentProjectInfo.WordTemplateConfigList.IndexOf(currentItem);
                             }
                         else {
                            if (parentConfig.Idx.ToString().Contains("."))
                            {
                                 idx = Helper.ToDecimal(parentConfig.Idx + "1");
                            }
                            else
                            {
                                 idx = Helper.ToDecimal(parentConfig.Idx + ".0");
                            }
                            if (idx == parentConfig.Idx)
                            {
                                var strTemp = idx.ToString();
                                idx = Helper.ToDecimal(strTemp.Substring(0, strTemp.Length - 1) + (Helper.ToInt(strTemp.Last().ToString()) + 1).ToString());
                            }
                            index = CurrentProjectInfo.WordTemplateConfigList.IndexOf(currentItem);
                            }
                        // Remaining clashes are resolved by
                        // ConfigInfoManager.GetNextTemplateConfigIdx until no config entry has
                        // this Idx.
                        while (CurrentProjectInfo.WordTemplateConfigList.Any(x =>
                                x.Idx == idx))
                        {
                            idx = ConfigInfoManager.GetNextTemplateConfigIdx(CurrentProjectInfo.WordTemplateConfigList, idx);
                        }

                    }
                    // The new entry reuses the parent's DocumentUrl, so it lives inside the
                    // parent's Word file. It is flagged as an imported, importable custom
                    // attachment.
                    var configInfo = new WordTemplateConfigInfo
                    {
                        Idx = idx,
                        ParentIdx = parentConfig.Idx,
                        Name = para.FileName,
                        DocumentUrl = parentConfig.DocumentUrl,
                        IsAttachment = true,
                        BookMark =para.BookmarkName,
                        IsImported = true,
                        IsCusAddFile = true,
                        IsCanImport = true
                    };
                    // Inserted right after position index, or appended when index is the last
                    // position. IndexOf returns -1 for an entry missing from the config list, and
                    // that inserts at the front.
                    if (index == CurrentProjectInfo.WordTemplateConfigList.Count - 1)
                    {
                        CurrentProjectInfo.WordTemplateConfigList.Add(configInfo);
                    }
                    else
                    {
                        CurrentProjectInfo.WordTemplateConfigList.Insert(index + 1, configInfo);
                    }

                    // The list is persisted and reloaded. Both lists are then rebuilt under
                    // _isLoading, and the new entry is selected by bookmark without being opened.
                    ConfigInfoManager.UpdateTemplateConfigList(CurrentProjectInfo);
                    ProjectFileManager.Instance.ReloadWordTemplateList(CurrentProjectInfo);
                    _isLoading = true;
                    var newWordTemplateList = new List<WordTemplateConfigInfo>();
                    WordTemplateTree.ResetList(
                        ConfigInfoManager.GetWordTemplateTreeData(CurrentProjectInfo.WordTemplateConfigList, 0,
                            ref newWordTemplateList));
                    WordTemplateList.ResetList(newWordTemplateList);
                    TemplateSelectedItem =
                        WordTemplateList.FirstOrDefault(x =>
                            x.BookMark == para.BookmarkName);
                    _isLoading = false;
                    break;

                // Renames the first WordTemplateList entry with OldBookmarkName and the first such
                // config entry, then persists. The tree is not rebuilt. Nothing changes when
                // WordTemplateList has no match.
                case WordFileOperate.Change:
                    var rename =
               WordTemplateList.FirstOrDefault(
                   x => x.BookMark == para.OldBookmarkName);
                    if (rename != null)
                    {
                        rename.Name = para.FileName;
                        rename.BookMark = para.BookmarkName;
                        var rename2 =
              CurrentProjectInfo.WordTemplateConfigList.FirstOrDefault(
                  x =>
                      x.BookMark == para.OldBookmarkName);
                        if (rename2 != null)
                        {
                            rename2.Name = para.FileName;
                            rename2.BookMark = para.BookmarkName;
                        }
                        ConfigInfoManager.UpdateTemplateConfigList(CurrentProjectInfo);
                        ProjectFileManager.Instance.ReloadWordTemplateList(CurrentProjectInfo);
                    }
                    break;

                // Removes only the first config entry with OldBookmarkName, persists, and rebuilds
                // the lists under _isLoading.
                case WordFileOperate.Delete:
                    var del =
               CurrentProjectInfo.WordTemplateConfigList.FirstOrDefault(
                   x => x.BookMark == para.OldBookmarkName);
                    if (del != null)
                    {
                        CurrentProjectInfo.WordTemplateConfigList.Remove(del);
                        ConfigInfoManager.UpdateTemplateConfigList(CurrentProjectInfo);
                        ProjectFileManager.Instance.ReloadWordTemplateList(CurrentProjectInfo);
                        _isLoading = true;
                        var remainTemplateList = new List<WordTemplateConfigInfo>();
                        WordTemplateTree.ResetList(
                            ConfigInfoManager.GetWordTemplateTreeData(CurrentProjectInfo.WordTemplateConfigList, 0,
                                ref remainTemplateList));
                        WordTemplateList.ResetList(remainTemplateList);
                        // The new selection is the sibling with the highest Idx not above the
                        // deleted one, or else the deleted entry's parent. Example: deleting 3.13
                        // among siblings 3.11, 3.12 and 3.15 selects 3.12. Deleting 3.11 among
                        // those selects parent 3.
                        TemplateSelectedItem = WordTemplateList.OrderByDescending(x => x.Idx).Where(x => x.ParentIdx == del.ParentIdx && x.Idx <= del.Idx).FirstOrDefault() ??
                                               WordTemplateList.FirstOrDefault(x => x.Idx == del.ParentIdx);
                        _isLoading = false;
                    }
                    break;
                // ResetChapter (the editor's 重置章节) reloads one chapter from the unzipped bid
                // template. The current field and table values are refilled into it, but only for
                // tables whose codes are listed in the chapter's ContainwordFieldName. Nothing
                // happens if the template file does not exist.
                case WordFileOperate.ResetChapter:
                    var chapter = CurrentProjectInfo.WordTemplateConfigList.Where(x => x.BookMark == para.BookmarkName).FirstOrDefault();
                    if (chapter != null)
                    {
                        var textJsonDict = new Dictionary<string, string>();
                        // The template archive is unpacked through MainBuss, using the Path
                        // attribute of the project's XML config. The returned string is joined to
                        // DocumentUrl with no separator added.
                        var url = $@"{(StaticObj.MainBuss.UnZipBidTemplateFile(CurrentProjectInfo,CurrentProjectInfo.XElementConfig.GetXmlAttributeValue("Path")))}{chapter.DocumentUrl}";
                        if (File.Exists(url))
                        {
                            textJsonDict.Add(para.BookmarkName, url);
                            wordEditBuss.PrepareWordFieldText(CurrentProjectInfo);
                            // Tables are chosen by exact code match against the comma-split
                            // ContainwordFieldName, with duplicates removed. A null value is
                            // treated as an empty string.
                            var tables = CurrentProjectInfo.TableValidateList.Where(x => (chapter.ContainwordFieldName ?? string.Empty).Split(',').Distinct().Contains(x.Code)).Select(x => x.Id).ToList();
                            wordEditBuss.PrepareWordTable(CurrentProjectInfo, tables);
                            // The chapter is swapped in with the table cache passed as null. The
                            // view's UpdateAllWord then writes fields and the prepared tables into
                            // the open document.
                            WordEditView.DynamicSwitchWord(CurrentProjectInfo.ValidateList, textJsonDict,
                                                StaticObj.WordTextFieldValueCache, StaticObj.WordCheckBoxValueCache,
                                                    StaticObj.WordTextFieldEmptyValueCache, null,
                                                StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict,isEstable:true);
                            WordEditView.UpdateAllWord(CurrentProjectInfo.ValidateList,
                                    StaticObj.WordTextFieldValueCache, StaticObj.WordCheckBoxValueCache,
                                        StaticObj.WordTextFieldEmptyValueCache, StaticObj.WordTableCache,
                                    StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict);
                        }
                        
                    }
                    break;
            }
            // After any operation, the three bookmark lists are rebuilt for the selected entry's
            // document, using the same filters as WordTemplateSelectedItemChanged.
            if (TemplateSelectedItem != null)
            {
                var bookmarkList =
                    CurrentProjectInfo.WordTemplateConfigList.Where(
                        x => x.DocumentUrl == TemplateSelectedItem.DocumentUrl && (x.IsWordCanEdit || (x.IsCusAddFile == true))).Select(x => x.BookMark).Distinct().ToList();
                var richTextFiledList =
                    CurrentProjectInfo.ProjectInfoList.Where(
                        x =>
                            x.Type == Constants.RichTextFieldType && x.IsEnabled)
                        .Select(x => x.WordFieldName);
                if (richTextFiledList.Count() > 0) bookmarkList.AddRange(richTextFiledList);
                CanEditBookmarks = bookmarkList;
                ConfigBookmarks =
                    CurrentProjectInfo.WordTemplateConfigList.Where(
                        x => !x.IsHide && x.DocumentUrl == TemplateSelectedItem.DocumentUrl).Select(x => x.BookMark).Distinct().ToList();
                ChapterBookmarkList =
                        CurrentProjectInfo.WordTemplateConfigList.Where(
                            x => !x.IsHide && x.DocumentUrl == TemplateSelectedItem.DocumentUrl && (x.IsBuildBookMark == true)).Select(x => x.BookMark).Distinct().ToList();
            }
        }

        /// <summary>
        /// Replaces the whole template tree after confirmation. Each referenced document file and
        /// each custom attachment folder (named by its bookmark under BaseDir) is deleted, skipping
        /// those not on disk. The config list is then rebuilt from copies of the bundled blank
        /// template: one entry, or two when isSplit is true.
        /// </summary>
        public void BidderContentSplit(bool isSplit)
        {
            if (!MessageBoxService.YesNo("执行此操作后将清空投标文件重新生成，请确认执行！"))
                return;
            //删除之前的Word文件
            var fileNames = CurrentProjectInfo.WordTemplateConfigList.Select(x => x.DocumentUrl).Distinct().ToList();
            if (fileNames != null)
            {
                foreach (var fileName in fileNames)
                {
                    var configFilePath = $"{CurrentProjectInfo.BaseDir}{fileName}";
                    if (File.Exists(configFilePath))
                    {
                        File.Delete(configFilePath);
                    }
                }
            }
            var fileDirs = CurrentProjectInfo.WordTemplateConfigList.Where(x => x.IsAttachment == true && x.IsCusAddFile == true).Select(x => x.BookMark).Distinct().ToList();
            if (fileDirs != null)
            {
                foreach (var fileName in fileDirs)
                {
                    var configDir = $"{CurrentProjectInfo.BaseDir}{fileName}";
                    if (Directory.Exists(configDir))
                    {
                        Directory.Delete(configDir, true);
                    }
                }
            }
            //设置目录树
            var idx = CurrentProjectInfo.WordTemplateConfigList.Count() == 0 ? 1 : CurrentProjectInfo.WordTemplateConfigList.Max(x => x.Idx) + 1;
            // The new Idx was computed just above from the old list, before this clear; it
            // continues after the old maximum, and an empty list starts at 1. Example: maximum 7
            // gives 8 and 'BOOKMARK_8', and the split case adds 9 and 'BOOKMARK_9'. Maximum 6.5
            // gives 7.5 and 'BOOKMARK_7_5' when the culture prints a dot.
            CurrentProjectInfo.WordTemplateConfigList.Clear();
            if (!isSplit)
            {
                // Each document is a copy of the bundled template saved under a fresh GUID name in
                // 'N' format, 32 hex digits, so every copy gets its own file name.
                var name = Guid.NewGuid().ToString("N");
                File.Copy(AppDomain.CurrentDomain.BaseDirectory + @"\Config\投标书模板.docx",
                    CurrentProjectInfo.BaseDir + name + ".docx");
                var configInfo = new WordTemplateConfigInfo
                {
                    Idx = idx,
                    ParentIdx = 0,
                    Name = "投标模板",
                    DocumentUrl = name + ".docx",
                    IsSplitBuild = true,
                    BookMark = @"BOOKMARK_" + ((decimal)(double)idx).ToString().Replace(".", "_"),
                    IsWordCanEdit = true
                };
                CurrentProjectInfo.WordTemplateConfigList.Insert(0, configInfo);
                ConfigInfoManager.UpdateTemplateConfigList(CurrentProjectInfo);
                ProjectFileManager.Instance.ReloadWordTemplateList(CurrentProjectInfo);
                // WordFilePath points at the new file. The lists are rebuilt under _isLoading, so
                // selecting the new root does not queue a second load.
                WordFilePath = CurrentProjectInfo.BaseDir + configInfo.DocumentUrl;
                _isLoading = true;
                var newWordTemplateList = new List<WordTemplateConfigInfo>();
                newWordTemplateList.Clear();
                WordTemplateTree.ResetList(
                    ConfigInfoManager.GetWordTemplateTreeData(CurrentProjectInfo.WordTemplateConfigList, 0,
                        ref newWordTemplateList));
                WordTemplateList.ResetList(newWordTemplateList);
                TemplateSelectedItem =
                    WordTemplateList.FirstOrDefault(x =>
                        x.BookMark == configInfo.BookMark);
                _isLoading = false;
            }
            else
            {
                var name = Guid.NewGuid().ToString("N");
                File.Copy(AppDomain.CurrentDomain.BaseDirectory + @"\Config\投标书模板.docx",
                    CurrentProjectInfo.BaseDir + name + ".docx");
                var configInfo = new WordTemplateConfigInfo
                {
                    Idx = idx,
                    ParentIdx = 0,
                    Name = "批复文本",
                    DocumentUrl = name + ".docx",
                    IsSplitBuild = true,
                    IsCusAddFile = true,
                    BookMark = @"BOOKMARK_" + ((decimal)(double)idx).ToString().Replace(".", "_"),
                    IsWordCanEdit = true
                };
                // Inserted at positions 0 and 1, so the tree shows them in that order. Both are
                // marked IsCusAddFile, unlike the single entry in the other branch.
                CurrentProjectInfo.WordTemplateConfigList.Insert(0, configInfo);
                var name2 = Guid.NewGuid().ToString("N");
                File.Copy(AppDomain.CurrentDomain.BaseDirectory + @"\Config\投标书模板.docx",
                    CurrentProjectInfo.BaseDir + name2 + ".docx");
                var configInfo2 = new WordTemplateConfigInfo
                {
                    Idx = idx + 1,
                    ParentIdx = 0,
                    Name = "投标同意声明",
                    DocumentUrl = name2 + ".docx",
                    IsSplitBuild = true,
                    IsCusAddFile = true,
                    BookMark = @"BOOKMARK_" + ((decimal)(double)(idx + 1)).ToString().Replace(".", "_"),
                    IsWordCanEdit = true
                };
                CurrentProjectInfo.WordTemplateConfigList.Insert(1, configInfo2);
                WordFilePath = CurrentProjectInfo.BaseDir + configInfo.DocumentUrl;
                ConfigInfoManager.UpdateTemplateConfigList(CurrentProjectInfo);
                ProjectFileManager.Instance.ReloadWordTemplateList(CurrentProjectInfo);
                _isLoading = true;
                var newWordTemplateList = new List<WordTemplateConfigInfo>();
                newWordTemplateList.Clear();
                WordTemplateTree.ResetList(
                    ConfigInfoManager.GetWordTemplateTreeData(CurrentProjectInfo.WordTemplateConfigList, 0,
                        ref newWordTemplateList));
                WordTemplateList.ResetList(newWordTemplateList);
                TemplateSelectedItem =
                    WordTemplateList.FirstOrDefault(x =>
                        x.BookMark == configInfo.BookMark);
                _isLoading = false;
            }
            // Set after either branch, so the rebuilt tree is treated as an unsaved project
            // change.
            CurrentProjectInfo.IsChangeed = true;
        }

        /// <summary>
        /// Reloads the open Word file in the view. Does nothing when no file is open or no view is
        /// attached.
        /// </summary>
        public void RoloadCurrentDocument()
        {
            if (!string.IsNullOrEmpty(WordFilePath) && WordEditView != null)
            {
                WordEditView.ReLoadDocument(WordFilePath);
            }
        }

        /// <summary>
        /// Colours a tree entry. Importable entries are red when mandatory and not imported, or
        /// when imported with IsImportBillFxzb set and IsImportBillFxzbed not true; other imported
        /// ones are green and optional unimported ones orange. Non-importable entries that are
        /// neither editable nor marked IsNeedWrite get a fixed hex colour. Everything else is
        /// black, including an empty parameter list or a first item of another type.
        /// </summary>
        public override Brush CustBrush(List<object> paras)
        {
            if (paras == null || paras.Count == 0)
                return new SolidColorBrush(Colors.Black);
            var item = paras[0] as WordTemplateConfigInfo;
            if (item == null) return new SolidColorBrush(Colors.Black);
            if (item.IsCanImport == true)
            {
                if (item.IsMustImport == true)
                {
                    if (item.IsImported == true)
                    {
                        if (item.IsImportBillFxzb == true && item.IsImportBillFxzbed != true)
                        {
                            return new SolidColorBrush(Colors.Red);
                        }
                        return new SolidColorBrush(Colors.Green);
                    }
                    return new SolidColorBrush(Colors.Red);
                }
                return new SolidColorBrush(item.IsImported == true ? Colors.Green : Colors.Orange);
            }
            if (!item.IsWordEditabled && item.IsNeedWrite != true)
            {
                return new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ffff99"));
            }
            return new SolidColorBrush(Colors.Black);
        }
    }
}
