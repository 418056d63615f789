/*
 * Hosts a TX Text Control document inside a WPF user control and manages its loading,
 * bookmark-based edit ranges and in-place field editors. Setting FileName either loads the file at
 * once or defers the load to the control's Loaded event. LoadFile detaches the text control's
 * event handlers around the actual load and picks tracked-change mode from ProjectFile.
 * CanEditBookmarks and ConfigBookmarks are matched against the document's current bookmarks and
 * turned into begin/end DocumentTarget pairs, stored in CanEditDocumentTargets and
 * DisabledDocumentTargets, so those pairs only reflect bookmarks present when the lists are
 * resolved. ShowWordTextBox and ShowWordTimeEditor place a newly created CusEditor over the
 * document, and HideWordEdit removes it through a delayed action.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using TXTextControl;
using FileVerification.Common;
using System.Windows.Forms;
using System.Drawing;
using System.Windows.Interop;
using FileVerification.WPFBase.CustomControls;
using FileVerification.WPF.ViewModelBase;
using FileVerification.Model;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace FileVerification.WPFBase.UserControls
{
    /// <summary>
    /// CusTextControl.xaml 的交互逻辑
    /// </summary>
    public partial class CusTextControl : System.Windows.Controls.UserControl
    {
        #region 依赖属性

        /// <summary>
        /// 当前小节列表
        /// </summary>
        public List<string> CanEditBookmarks
        {
            // Names of editable sections; each entry is matched against bookmarks named entry plus
            // "_D_begin" and "_D_end" when the property changes.
            get { return (List<string>)GetValue(CanEditBookmarksProperty); }
            set { SetValue(CanEditBookmarksProperty, value); }
        }

        /// <summary>
        /// Configured section names; entries not also in CanEditBookmarks are matched against
        /// "_N_begin"/"_N_end" bookmarks and become disabled ranges.
        /// </summary>
        public List<string> ConfigBookmarks
        {
            get { return (List<string>)GetValue(ConfigBookmarksProperty); }
            set { SetValue(ConfigBookmarksProperty, value); }
        }

        public WordTemplateConfigInfo WordTemplateInfo
        {
            get { return GetValue(WordTemplateInfoProperty) as WordTemplateConfigInfo; }
            set { SetValue(WordTemplateInfoProperty, value); }
        }

        public BidderFileInfo ProjectFile
        {
            get { return GetValue(ProjectFileProperty) as BidderFileInfo; }
            set { SetValue(ProjectFileProperty, value); }
        }

        /// <summary>
        /// Exposes the suggestRibbonOriginRanges field directly, so callers share the same
        /// dictionary instance rather than a copy.
        /// </summary>
        public Dictionary<string, BookmarkRange> BookmarkRangeList { get => suggestRibbonOriginRanges; set => suggestRibbonOriginRanges = value; }

        /// <summary>
        /// 文件名称
        /// </summary>
        public string FileName
        {
            get { return GetValue(FileNameProperty)?.ToString(); }
            set { SetValue(FileNameProperty, value); }
        }

        /// <summary>
        /// 所有表格书签
        /// </summary>
        public List<string> TableBookmarkList
        {
            get { return (List<string>)GetValue(TableBookmarkListProperty); }
            set { SetValue(TableBookmarkListProperty, value); }
        }

        public List<string> ChapterBookmarkList
        {
            get { return (List<string>)GetValue(ChapterBookmarkListProperty); }
            set { SetValue(ChapterBookmarkListProperty, value); }
        }
        /// <summary>
        /// 是否已文件已加载到文本控件
        /// </summary>
       public bool IsDocumentLoaded { get => isDocumentLoaded; set => isDocumentLoaded = value; }

        #endregion

        #region 依赖项属性值发生变化

        /// <summary>
        /// A null or empty new value is ignored, so clearing FileName never unloads the current
        /// document. Removing the Loaded handler before adding it keeps a single subscription when
        /// FileName changes several times before the control is loaded, and because the handler
        /// reads openFileName, only the latest name is loaded.
        /// </summary>
        private static void OnFileNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CusTextControl view = d as CusTextControl;
            if (e.NewValue != null && !string.IsNullOrEmpty(e.NewValue.ToString()))
            {
                view.openFileName = e.NewValue.ToString();
                if (view.IsControlLoaded)
                {
                    view.LoadFile(view.openFileName);
                }
                else
                {
                    view.Loaded -= Gridview_Loaded;
                    view.Loaded += Gridview_Loaded;
                }
            }
        }

        /// <summary>
        /// Rebuilds both range lists from scratch whenever a new list instance is assigned.
        /// Example: item "0203_A" with "0203_A_D_begin" present but no "0203_A_D_end" uses as its
        /// end the first bookmark, in collection order, whose name starts with "02" and whose first
        /// "_" segment exceeds 203, such as "0204_B_D_begin". Items need at least two characters,
        /// and bookmarks sharing the prefix need a numeric first segment, because Convert.ToInt32
        /// throws on anything else. An empty list clears both lists and disables nothing.
        /// </summary>
        private static void OnCanEditBookmarksChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CusTextControl view = d as CusTextControl;
            if (e.NewValue != null && e.NewValue != e.OldValue)
            {
                view.CanEditDocumentTargets.Clear();
                view.DisabledDocumentTargets.Clear();
                var canEditBookmarks = e.NewValue as List<string>;
                if (canEditBookmarks.Count > 0)
                {
                    foreach (var item in canEditBookmarks)
                    {
                        var beginBookmark = view.AllBookmarkList.FirstOrDefault(x => x.Name == $"{item}_D_begin");
                        var endBookmark = view.AllBookmarkList.FirstOrDefault(x => x.Name == $"{item}_D_end");
                        //小节开始标是存在的，结束标签如果不存在，则要创建默认的结束标签
                        if (beginBookmark != null)
                        {
                            // Without a same-level bookmark numbered higher, no end is found and
                            // the section gets no editable range.
                            if (endBookmark == null)
                            {
                                //寻找跟当前章节属于同一级别的下一个章节 
                                endBookmark = view.AllBookmarkList.Where(x => x.Name.StartsWith($"{item.Substring(0, 2)}")
                                   && Convert.ToInt32(x.Name.Split('_')[0]) > Convert.ToInt32(item.Split('_')[0])).FirstOrDefault();
                            }
                            if (endBookmark != null)
                            {
                                view.CanEditDocumentTargets.Add(new KeyValuePair<DocumentTarget, DocumentTarget>(beginBookmark, endBookmark));
                            }
                        }
                        //小节结束标签存在，开始标签不存在，则往前查找上一个跟当前小节属于同一级别的小节作为开始标签
                        else if (endBookmark != null)
                        {
                            // The begin fallback sorts by document position, descending, so the
                            // nearest lower-numbered same-level bookmark before the others is
                            // chosen rather than the first one in collection order.
                            if (beginBookmark == null)
                            {
                                beginBookmark = view.AllBookmarkList.Where(x => x.Name.StartsWith($"{item.Substring(0, 2)}") &&
                                         Convert.ToInt32(x.Name.Split('_')[0]) < Convert.ToInt32(item.Split('_')[0]))
                                         .OrderByDescending(x => x.Start)
                                         .FirstOrDefault();
                            }

                            if (beginBookmark != null)
                            {
                                view.CanEditDocumentTargets.Add(new KeyValuePair<DocumentTarget, DocumentTarget>(beginBookmark, endBookmark));
                            }
                        }
                      

                    }
                    //禁用编辑文档目标转到数组结构
                    if (view.ConfigBookmarks != null)
                    {
                        // Disabled ranges need both "_N_" bookmarks; a section missing either one
                        // is skipped silently.
                        foreach (var targetName in view.ConfigBookmarks.Where(x => !canEditBookmarks.Contains(x)))
                        {
                            var beginBookmark = view.AllBookmarkList.FirstOrDefault(x => x.Name == $"{targetName}_N_begin");
                            var endBookmark = view.AllBookmarkList.FirstOrDefault(x => x.Name == $"{targetName}_N_end");
                            if (beginBookmark != null && endBookmark != null)
                            {
                                view.DisabledDocumentTargets.Add(new KeyValuePair<DocumentTarget, DocumentTarget>(beginBookmark, endBookmark));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only the disabled list is rebuilt here; editable ranges stay as they are. Nothing is
        /// disabled while CanEditBookmarks is null, but an empty CanEditBookmarks list makes every
        /// configured section with both "_N_" bookmarks a disabled range.
        /// </summary>
        private static void OnConfigBookmarksChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var wordView = d as CusTextControl;
            if (e.NewValue != null && e.NewValue != e.OldValue)
            {
                wordView.DisabledDocumentTargets.Clear();
                var configBMS = e.NewValue as List<string>;
                if (configBMS.Count > 0 && wordView.CanEditBookmarks != null)
                {
                    //配置的文档目标中，如果没有包含在可编辑列表里面，则添加到禁用文档目标集合
                    foreach (var targetName in configBMS.Where(x => !wordView.CanEditBookmarks.Contains(x)))
                    {
                        var beginBookmark = wordView.AllBookmarkList.FirstOrDefault(x => x.Name == $"{targetName}_N_begin");
                        var endBookmark = wordView.AllBookmarkList.FirstOrDefault(x => x.Name == $"{targetName}_N_end");
                        if (beginBookmark != null && endBookmark != null)
                        {
                            wordView.DisabledDocumentTargets.Add(new KeyValuePair<DocumentTarget, DocumentTarget>(beginBookmark, endBookmark));
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Static handler attached by OnFileNameChanged; the sender is the control whose FileName
        /// was set before it was loaded.
        /// </summary>
        private static void Gridview_Loaded(object sender, RoutedEventArgs e)
        {
            var wordView = sender as CusTextControl;
            // Loaded is raised again each time the control re-enters the tree, so the file is
            // loaded once and later edits are kept.
            wordView.Loaded -= Gridview_Loaded;
            wordView.LoadFile(wordView.openFileName);
        }
        #endregion
        #region 属性
        /// <summary>
        /// 是否可以删除域
        /// </summary>
        public bool IsCanDeleleteField { get => isCanDeleleteField; set => isCanDeleleteField = value; }

        /// <summary>
        /// 添加文件后的之后事件
        /// </summary>
        public AfterFileOperate AfterAddFileEvent { get => afterFileOperate; set => afterFileOperate = value; }

        public LocationBookmark LocationBookmark { get => locationBookmark; set => locationBookmark = value; }

        public BaseViewModel ViewModel => this.DataContext as BaseViewModel;

        /// <summary>
        /// A disposed text control yields an empty list; otherwise the result is a lazy query over
        /// the live ApplicationFields collection, re-read on every enumeration.
        /// </summary>
        public IEnumerable<ApplicationField> AllFieldList
        {
            get
            {
                if (baseTextControl.TextControl.IsDisposed)
                {
                    return new List<ApplicationField>();
                }
                return baseTextControl.TextControl.ApplicationFields.OfType<ApplicationField>().Where(x => x != null);
            }
        }

        /// <summary>
        /// Same disposal guard as AllFieldList; every lookup in the range-building methods
        /// re-enumerates the live DocumentTargets through this property.
        /// </summary>
        public IEnumerable<DocumentTarget> AllBookmarkList
        {
            get
            {
                if (baseTextControl.TextControl.IsDisposed)
                {
                    return new List<DocumentTarget>();
                }
                return baseTextControl.TextControl.DocumentTargets.OfType<DocumentTarget>();
            }
        }

        /// <summary>
        /// Each pair holds the begin and end DocumentTarget of one editable section, in the order
        /// the sections appear in CanEditBookmarks.
        /// </summary>
        protected List<KeyValuePair<DocumentTarget, DocumentTarget>> CanEditDocumentTargets { get => bookmarkModifys; set => bookmarkModifys = value; }

        protected List<KeyValuePair<DocumentTarget, DocumentTarget>> DisabledDocumentTargets { get => bookmarkDeletes; set => bookmarkDeletes = value; }

        #endregion

        #region 项目暴露属性
        /// <summary>
        /// 控件对象
        /// </summary>
        public TextControl TextControl => this.baseTextControl.TextControl;

        #endregion

        #region 方法

        public void HideTool()
        {
            baseTextControl.HideTool();
        }

        /// <summary>
        /// IsDocumentLoaded stays false until TextControl_DocumentLoaded sets it. All handlers are
        /// detached before the load and attached again after it, so events raised while loading do
        /// not reach them and repeated calls still leave exactly one subscription of each.
        /// </summary>
        public void LoadFile(string fileName)
        {
            IsDocumentLoaded = false;
            baseTextControl.TextControl.InputPositionChanged -= TextControl_InputPositionChanged;
            baseTextControl.TextControl.InputPositionChanged -= TextControl_SelectionChanged;
            ((System.Windows.Forms.Control)baseTextControl.TextControl).KeyPress -= TextControl_KeyPress;
            ((System.Windows.Forms.Control)baseTextControl.TextControl).KeyDown -= TextControl_KeyDown;
            baseTextControl.TextControl.TableCreated -= TextControl_TableCreated;
            baseTextControl.TextControl.Changed -= TextControl_Changed;
            SetLoadingState(false);
            openFileName = fileName;
            // Clearing currentBookmark stops a bookmark found in the previous document from being
            // used in the new one.
            currentBookmark = null;
            baseTextControl.LoadFile(fileName);
            baseTextControl.TextControl.InputPositionChanged += TextControl_InputPositionChanged;
            baseTextControl.TextControl.InputPositionChanged += TextControl_SelectionChanged;
            ((System.Windows.Forms.Control)baseTextControl.TextControl).KeyDown += TextControl_KeyDown;
            ((System.Windows.Forms.Control)baseTextControl.TextControl).KeyPress += TextControl_KeyPress;
            baseTextControl.TextControl.TableCreated += TextControl_TableCreated;
            baseTextControl.TextControl.Changed += TextControl_Changed;
            // Tracked changes are switched on only for this exact IndustryName; a null ProjectFile
            // or any other name turns them off.
            if (ProjectFile != null && ProjectFile.IndustryName == "TRACKED_CHANGE_INDUSTRY")
            {
                baseTextControl.SetTrackedChangeEnabled(true);
                return;
            }
            baseTextControl.SetTrackedChangeEnabled(false);
        }

        /// <summary>
        /// Any edit marks the content as changed and re-syncs the font-size combo box with the
        /// current selection.
        /// </summary>
        private void TextControl_Changed(object sender, EventArgs e)
        {
            IsContentChanged = true;
            baseTextControl.SetFontSizeCmoboxValue();
        }

        /// <summary>
        /// New tables get fixed row height, padding, 2-wide black borders on every side and centred
        /// text. The styling is skipped while isInTableBookmark is set, while NavigateToBookmark
        /// has IsUpdateBehind set, and for tables with no cells.
        /// </summary>
        private void TextControl_TableCreated(object sender, TableEventArgs e)
        {
            if (!isInTableBookmark && !IsUpdateBehind && e.Table.Cells.Count > 0)
            {
                foreach (TableRow row in e.Table.Rows)
                {
                    row.MinimumHeight = 500;
                    row.CellFormat.TopTextDistance = 85;
                    row.CellFormat.BottomTextDistance = 0;
                    row.CellFormat.LeftTextDistance = 50;
                    row.CellFormat.RightTextDistance = 50;
                    row.CellFormat.TopBorderWidth = 2;
                    row.CellFormat.TopBorderColor = System.Drawing.Color.Black;
                    row.CellFormat.RightBorderWidth = 2;
                    row.CellFormat.RightBorderColor = System.Drawing.Color.Black;
                    row.CellFormat.BottomBorderWidth = 2;
                    row.CellFormat.BottomBorderColor = System.Drawing.Color.Black;
                    row.CellFormat.LeftBorderWidth = 2;
                    row.CellFormat.LeftBorderColor = System.Drawing.Color.Black;
                    row.CellFormat.VerticalAlignment = TXTextControl.VerticalAlignment.Center;
                }
            }
        }

        /// <summary>
        /// OnDocumentLoaded is queued on the control's dispatcher instead of running inline, while
        /// AfterDocumentLoaded is invoked at once, so subscribers to AfterDocumentLoaded run before
        /// the queued call.
        /// </summary>
        private void TextControl_DocumentLoaded(object sender, EventArgs e)
        {
            IsDocumentLoaded = true;
            ReLoadElement();
            this.Dispatcher.BeginInvoke(new Action(OnDocumentLoaded));
            AfterDocumentLoaded?.Invoke();
        }

        /// <summary>
        /// Builds the same pairs as the two change callbacks, but from the current property values,
        /// with the same "_D_" fallbacks and "_N_" rules. Unlike OnCanEditBookmarksChanged, it
        /// leaves both lists empty when CanEditBookmarks is null.
        /// </summary>
        private void InitDocumentTargets()
        {
            CanEditDocumentTargets.Clear();
            DisabledDocumentTargets.Clear();
            if (CanEditBookmarks != null && CanEditBookmarks.Count > 0)
            {
                foreach (var item in CanEditBookmarks)
                {
                    var beginBookmark = AllBookmarkList.FirstOrDefault(x => x.Name == $"{item}_D_begin");
                    var endBookmark = AllBookmarkList.FirstOrDefault(x => x.Name == $"{item}_D_end");
                    if (beginBookmark != null)
                    {
                        if (endBookmark == null)
                        {
                            endBookmark = AllBookmarkList.Where(x => x.Name.StartsWith($"{item.Substring(0, 2)}")
                               && Convert.ToInt32(x.Name.Split('_')[0]) > Convert.ToInt32(item.Split('_')[0])).FirstOrDefault();
                        }
                        if (endBookmark != null)
                        {
                            CanEditDocumentTargets.Add(new KeyValuePair<DocumentTarget, DocumentTarget>(beginBookmark, endBookmark));
                        }
                    }
                    else if (endBookmark != null)
                    {
                        if (beginBookmark == null)
                        {
                            beginBookmark = AllBookmarkList.Where(x => x.Name.StartsWith($"{item.Substring(0, 2)}") &&
                                     Convert.ToInt32(x.Name.Split('_')[0]) < Convert.ToInt32(item.Split('_')[0]))
                                     .OrderByDescending(x => x.Start)
                                     .FirstOrDefault();
                        }
                        if (beginBookmark != null)
                        {
                            CanEditDocumentTargets.Add(new KeyValuePair<DocumentTarget, DocumentTarget>(beginBookmark, endBookmark));
                        }
                    }
                }
                if (ConfigBookmarks != null)
                {
                    foreach (var targetName in ConfigBookmarks.Where(x => !CanEditBookmarks.Contains(x)))
                    {
                        var beginBookmark = AllBookmarkList.FirstOrDefault(x => x.Name == $"{targetName}_N_begin");
                        var endBookmark = AllBookmarkList.FirstOrDefault(x => x.Name == $"{targetName}_N_end");
                        if (beginBookmark != null && endBookmark != null)
                        {
                            DisabledDocumentTargets.Add(new KeyValuePair<DocumentTarget, DocumentTarget>(beginBookmark, endBookmark));
                        }
                    }
                }
            }
        }

        public void ReLoadElement()
        {
            baseTextControl.TextControl.Refresh();
        }

        public void SaveFile(string fileName)
        {
            baseTextControl.SaveFile(fileName);
        }

        /// <summary>
        /// An exact name match wins; otherwise the first bookmark whose name starts with the given
        /// text is used. When neither is found, the caret, the scroll position and currentBookmark
        /// stay unchanged.
        /// </summary>
        public void NavigateToBookmark(string bookmarkName)
        {
            var bookmark = AllBookmarkList.FirstOrDefault(x => x.Name == bookmarkName);
            if (bookmark == null)
            {
                bookmark = AllBookmarkList.FirstOrDefault(x => x.Name != null && x.Name.StartsWith(bookmarkName));
            }
            if (bookmark != null)
            {
                currentBookmark = bookmark;
                // IsUpdateBehind is raised while the caret and scroll move, so handlers that check
                // it, such as TextControl_TableCreated, skip their work during navigation.
                IsUpdateBehind = true;
                baseTextControl.TextControl.InputPosition = new InputPosition(bookmark.Start);
                // The view is first scrolled to 600 above the caret's Y location, and ScrollTo
                // then brings the bookmark itself into view.
                baseTextControl.TextControl.ScrollLocation = new System.Drawing.Point(0, baseTextControl.TextControl.InputPosition.Location.Y - 600);
                bookmark.ScrollTo();
                IsUpdateBehind = false;
            }
        }

        private void txtWordEdit_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Enter raises a LostFocus routed event on the box without moving keyboard focus, so
            // the LostFocus handlers, such as txtWordEdit_LostFocus, run just as when the user
            // leaves the box.
            if (e.Key == Key.Return)
            {
                (sender as FieldTextBox).RaiseEvent(new RoutedEventArgs(UIElement.LostFocusEvent));
            }
        }

        private void txtWordEdit_LostFocus(object sender, RoutedEventArgs e)
        {
            HideWordEdit();
        }

        /// <summary>
        /// The child is detached from the host before disposal, and the field is nulled so a second
        /// call does nothing.
        /// </summary>
        private void DisposeEditElement()
        {
            if (dpEditElement != null)
            {
                dpEditElement.Child = null;
                dpEditElement.Dispose();
                dpEditElement = null;
            }
        }

        /// <summary>
        /// Each call disposes the previous editor and creates a new CusEditor, so no state from an
        /// earlier edit carries over. The host is placed on its Canvas at the given left and top,
        /// and focus moves to the text box.
        /// </summary>
        public void ShowWordTextBox(object dataContext, double left, double top)
        {
            DisposeEditElement();
            dpEditElement = new CusEditor();
            editElementHost.Child = dpEditElement;
            dpEditElement.HideWordEditEvent = new HideWordEditEvent(HideWordEdit);
            dpEditElement.txtWordEdit.DataContext = dataContext;
            dpEditElement.txtWordEdit.IsEnabled = true;
            hostElement = dpEditElement.txtWordEdit;
            hostElement.Visibility = Visibility.Visible;
            Canvas.SetLeft(editElementHost, left);
            Canvas.SetTop(editElementHost, top);
            editElementHost.Visibility = Visibility.Visible;
            dpEditElement.txtWordEdit.Focus();
        }

        public bool IsWordEditShow()
        {
            // True only after one of the Show methods has set hostElement and while the host is
            // still visible.
            return hostElement != null && editElementHost.Visibility == Visibility.Visible;
        }

        public void HideWordEdit()
        {
            if (hostElement != null && editElementHost.Visibility == Visibility.Visible)
            {
                // Hiding goes through updateDelayTask instead of running immediately; calls made
                // while the editor is already hidden, or was never shown, do nothing.
                updateDelayTask.RunDelay(new Action(HideEditElement));
            }
        }

        /// <summary>
        /// Same sequence as ShowWordTextBox, but binds and focuses the editor's time control.
        /// </summary>
        public void ShowWordTimeEditor(object dataContext, double left, double top)
        {
            DisposeEditElement();
            dpEditElement = new CusEditor();
            editElementHost.Child = dpEditElement;
            dpEditElement.HideWordEditEvent = new HideWordEditEvent(HideWordEdit);
            dpEditElement.timeWordEdit.DataContext = dataContext;
            dpEditElement.timeWordEdit.IsEnabled = true;
            hostElement = dpEditElement.timeWordEdit;
            hostElement.Visibility = Visibility.Visible;
            Canvas.SetLeft(editElementHost, left);
            Canvas.SetTop(editElementHost, top);
            editElementHost.Visibility = Visibility.Visible;
            hostElement.Focus();
        }

        #endregion
    }
}
