/*
 * Hosts a MoonPdf viewer beside a bookmark tree read from the same PDF with iTextSharp. Setting
 * FileName drives the flow: the old document is closed, the bookmark tree is rebuilt, and the file
 * is opened either at once or, if the panel has no size yet, on the next LayoutUpdated. In the
 * deferred case the pending path is parked in moonPdfPanel.Tag. The isSuccess flag records whether
 * a document is open, and it gates page navigation from GotoPage and from the tree. The splitter
 * button and SizeChanged keep the viewer width equal to the parent width minus a margin of 210
 * (tree shown) or 20 (tree hidden).
 */
using FileVerification.Common;
using FileVerification.WPFBase.CustomControls;
using MoonPdfLib;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace FileVerification.WPFBase.UserControls
{
    /// <summary>
    /// MoonPdfPanelView.xaml 的交互逻辑
    /// </summary>
    public partial class MoonPdfPanelView : UserControl
    {
        /// <summary>
        /// 标记是否已经加载
        /// </summary>
        private bool IsLoded = false;

        /// <summary>
        /// 是否IsSuccess
        /// </summary>
        private bool isSuccessValue = false;

        /// <summary>
        /// 是否隐藏BookMark
        /// </summary>
        public static readonly DependencyProperty IsHideBookMarkProperty =
            DependencyProperty.Register("IsHideBookMark", typeof(bool), typeof(MoonPdfPanelView), new FrameworkPropertyMetadata(new PropertyChangedCallback(IsHideBookMarkChanged)));


        /// <summary>
        /// 文件名
        /// </summary>
        public static readonly DependencyProperty FileNameProperty =
            DependencyProperty.Register("FileName", typeof(string),
                typeof(MoonPdfPanelView), new FrameworkPropertyMetadata(new PropertyChangedCallback(FileNameChanged)));

        /// <summary>
        /// BookmarkTree
        /// </summary>
        private ThreadSafeObservableCollection<BookmarkViewInfo> bookmarkTree = new ThreadSafeObservableCollection<BookmarkViewInfo>();

        /// <summary>
        /// 构造函数
        /// </summary>
        public MoonPdfPanelView()
        {
            InitializeComponent();
            moonPdfPanel.MaxZoomFactor = 2.5;
            moonPdfPanel.MinZoomFactor = 0.2;
            // Removing before adding keeps a single Loaded subscription.
            this.Loaded -= MoonPdfPanelView_Loaded;
            this.Loaded += MoonPdfPanelView_Loaded;
        }

        /// <summary>
        /// 加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MoonPdfPanelView_Loaded(object sender, RoutedEventArgs e)
        {
            IsLoded = true;
        }

        /// <summary>
        /// 按钮-
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnGrdSplitter_Click(object sender, RoutedEventArgs e)
        {
            // The parent's width is preferred over the grid's own width when the parent is a
            // FrameworkElement.
            double tmpActualWidth = this.pdfGrid.ActualWidth;
            if (this.pdfGrid.Parent != null)
            {
                FrameworkElement elementParent = this.pdfGrid.Parent as FrameworkElement;
                if (elementParent != null)
                {
                    tmpActualWidth = elementParent.ActualWidth;
                }
            }

            // Toggles the tree column between hidden (0) and 190 wide. Example with a parent 1000
            // wide: showing the tree gives the viewer 790, and hiding it gives 980.
            if (this.TreeViewColumn.Width.Value == 0)
            {
                this.TreeViewColumn.Width = new GridLength(190);
                this.moonPdfPanel.Width = tmpActualWidth - 210;
            }
            else
            {
                this.TreeViewColumn.Width = new GridLength(0);
                this.moonPdfPanel.Width = tmpActualWidth - 20;
            }
        }

        /// <summary>
        /// 文件名属性
        /// </summary>
        public string FileName
        {
            get { return GetValue(FileNameProperty)?.ToString(); }
            set
            {
                this.SetValue(FileNameProperty, value);
            }
        }

        /// <summary>
        /// 是否隐藏BookMark
        /// </summary>

        public bool IsHideBookMark
        {
            // ToBool comes from FileVerification.Common and converts the stored object.
            get { return this.GetValue(IsHideBookMarkProperty).ToBool(); }
            set
            {
                this.SetValue(IsHideBookMarkProperty, value);
            }
        }

        /// <summary>
        /// 是否读取成功
        /// </summary>
        public bool isSuccess
        {
            get { return this.isSuccessValue; }
            set { this.isSuccessValue = value; }
        }
        private static void FileNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MoonPdfPanelView targetView = d as MoonPdfPanelView;
            // A null new value does nothing, so it does not even close the open document. An empty
            // string closes the document but loads nothing.
            if (e.NewValue != null)
            {
                targetView.ClosePdf();
                string tmpPath = e.NewValue.ToString();
                if (!string.IsNullOrEmpty(tmpPath))
                {
                    // Bookmarks are read from the file before the viewer opens it.
                    targetView.UpdateBookmarkData(tmpPath);
                    if (targetView.IsLoaded)
                    {
                        targetView.UpdateMoonPdfData(e.NewValue.ToString());
                    }
                    else
                    {
                        // Before the control is loaded, opening is deferred: the path waits in Tag
                        // until MoonPdfPanel_LayoutUpdated picks it up. Detaching before attaching
                        // avoids stacking handlers when FileName changes several times before
                        // layout.
                        targetView.moonPdfPanel.Tag = tmpPath;
                        targetView.moonPdfPanel.LayoutUpdated -= targetView.MoonPdfPanel_LayoutUpdated;
                        targetView.moonPdfPanel.LayoutUpdated += targetView.MoonPdfPanel_LayoutUpdated;
                    }
                }
            }

        }

        /// <summary>
        /// 是否隐藏BookMark改变
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void IsHideBookMarkChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MoonPdfPanelView targetView = d as MoonPdfPanelView;
            if (e.NewValue != null)
            {
                // Writes back the value that just arrived, then rebuilds the tree so the new
                // visibility takes effect for the current file.
                targetView.IsHideBookMark = (bool)e.NewValue;
                if (!string.IsNullOrEmpty(targetView.FileName))
                {
                    targetView.UpdateBookmarkData(targetView.FileName);
                }
            }
        }

        /// <summary>
        /// 更新MoonPdf控件
        /// </summary>
        private void UpdateMoonPdfData(string path)
        {
            // A missing file only clears isSuccess; nothing is shown to the user.
            if (File.Exists(path))
            {
                try
                {
                    FileVerification.Common.Helper.ClearMomory(false);

                    // OpenFile is called only when the panel already has a nonzero width or
                    // height. Otherwise the path is deferred through Tag and LayoutUpdated, the
                    // same way FileNameChanged does it.
                    if (this.moonPdfPanel.ActualHeight > 0 || this.moonPdfPanel.ActualWidth > 0)
                    {
                        try
                        {
                            // OpenFile failures are caught here and shown in a message box, so
                            // they never reach the outer catch and are not logged.
                            this.moonPdfPanel.OpenFile(path);
                        }
                        catch (Exception)
                        {
                            MessageBoxX.Error("抱歉，阅读失败，请检查文档是否正常？", owner: null);
                        }
                    }
                    else
                    {
                        this.moonPdfPanel.Tag = path;
                        this.moonPdfPanel.LayoutUpdated -= MoonPdfPanel_LayoutUpdated;
                        this.moonPdfPanel.LayoutUpdated += MoonPdfPanel_LayoutUpdated;
                    }


                    FileVerification.Common.Helper.ClearMomory(true);
                    isSuccess = true;
                }
                catch (Exception ex)
                {
                    isSuccess = false;
                    FileVerification.Common.LogHelper.WriteLog("Exception:" + ex.ToString());
                }
            }
            else
            {
                isSuccess = false;
            }
        }

        /// <summary>
        /// BookmarkTree
        /// </summary>
        public ThreadSafeObservableCollection<BookmarkViewInfo> BookmarkTree
        {
            get { return this.bookmarkTree; }
            set { this.bookmarkTree = value; }
        }

        /// <summary>
        /// 更新导航数据
        /// </summary>
        private void UpdateBookmarkData(string path)
        {
            // The tree is emptied and unbound first, so a file without bookmarks leaves the
            // navigation pane empty.
            this.BookmarkTree.Clear();
            this.tvNav.ItemsSource = null;
            if (!IsHideBookMark)
            {
                this.gsSplitterr.Visibility = Visibility.Visible;
                // Returns null when the PDF has no outline. An unreadable file makes GetData
                // throw, and the exception passes up to the caller.
                IList<Dictionary<string, object>> bookMarks = GetData(path);
                if (bookMarks != null && bookMarks.Count > 0)
                {
                    foreach (Dictionary<string, object> itemDic in bookMarks)
                    {
                        BookmarkViewInfo tmpItem = GetBookmarkViewInfoFromDictionary(itemDic);

                        object tmpObjDic = null;
                        itemDic.TryGetValue("Kids", out tmpObjDic);
                        if (tmpObjDic != null)
                        {
                            // Top-level items read "Kids" with TryGetValue and the recursive
                            // helper uses ContainsKey; both expect the value to be a list of
                            // dictionaries.
                            UpdateBookmarkDataRecursive(tmpItem, (List<Dictionary<string, object>>)tmpObjDic);
                        }
                        this.BookmarkTree.Add(tmpItem);
                    }

                    this.tvNav.ItemsSource = this.BookmarkTree;
                }
            }
            else
            {
                this.gsSplitterr.Visibility = Visibility.Hidden;

                TreeViewColumn.Width = new GridLength(0);
                // With bookmarks hidden, the viewer takes the full grid width instead of
                // subtracting the 20 margin used elsewhere.
                this.moonPdfPanel.Width = this.pdfGrid.ActualWidth;
            }
        }

        /// <summary>
        /// UpdateBookmarkDataRecursive
        /// </summary>
        /// <param name="bookmarkViewInfo"></param>
        /// <param name="itemsDic"></param>
        private void UpdateBookmarkDataRecursive(BookmarkViewInfo bookmarkViewInfo, List<Dictionary<string, object>> itemsDic)
        {
            // Builds depth-first: each child's own subtree is filled before the child is attached
            // to bookmarkViewInfo, keeping the outline's order at every level.
            foreach (Dictionary<string, object> itemDic in itemsDic)
            {
                BookmarkViewInfo tmpItem = GetBookmarkViewInfoFromDictionary(itemDic);
                if (itemDic.ContainsKey("Kids"))
                {
                    List<Dictionary<string, object>> tmpItemDic = (List<Dictionary<string, object>>)itemDic["Kids"];

                    UpdateBookmarkDataRecursive(tmpItem, tmpItemDic);
                }
                bookmarkViewInfo.ChildrenWithTreeView.Add(tmpItem);
            }
        }

        /// <summary>
        /// 关闭PDF
        /// </summary>
        public void ClosePdf()
        {
            // Unload runs only when a source is set and the viewer reports a current page other
            // than -1. isSuccess is cleared in every case.
            if (this.moonPdfPanel != null && this.moonPdfPanel.CurrentSource != null && this.moonPdfPanel.GetCurrentPageNumber() != -1)
            {
                this.moonPdfPanel.Unload();
            }
            isSuccess = false;
        }

        /// <summary>
        /// MoonPdfPanel_LayoutUpdated
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MoonPdfPanel_LayoutUpdated(object sender, EventArgs e)
        {
            // A null Tag means no open is pending, so layout passes that carry no work are
            // ignored.
            if (this.moonPdfPanel.Tag != null)
            {
                try
                {
                    // The handler detaches itself before opening, so each pending path is
                    // attempted on one layout pass only, even if OpenFile throws.
                    this.moonPdfPanel.LayoutUpdated -= MoonPdfPanel_LayoutUpdated;
                    this.moonPdfPanel.OpenFile(this.moonPdfPanel.Tag.ToString());
                    isSuccess = true;
                    // The pending path is cleared only after a successful open.
                    this.moonPdfPanel.Tag = null;
                    this.moonPdfPanel.Width = this.pdfGrid.ActualWidth;
                }
                catch (Exception)
                {
                    MessageBoxX.Error("抱歉，阅读失败，请检查文档是否正常？", owner: null);
                }
            }
        }

        /// <summary>
        /// 从字典转换对象
        /// </summary>
        /// <param name="bookmarkDictionary"></param>
        /// <returns></returns>
        private BookmarkViewInfo GetBookmarkViewInfoFromDictionary(Dictionary<string, object> bookmarkDictionary)
        {
            object tmpObj;
            string tmpHeader = string.Empty;
            string tmpTag = string.Empty;
            bookmarkDictionary.TryGetValue("Title", out tmpObj);
            if (tmpObj != null)
            {
                tmpHeader = tmpObj.ToString();
            }
            bookmarkDictionary.TryGetValue("Page", out tmpObj);
            if (tmpObj != null)
            {
                // iTextSharp stores a bookmark's destination as text beginning with the page
                // number, for example "5 XYZ 0 792 0"; splitting on spaces and keeping the first
                // token yields "5". A bookmark without a Page entry gets an empty tag.
                tmpTag = tmpObj.ToString().Split(' ')[0];
            }

            return new BookmarkViewInfo { Header = tmpHeader, Tag = tmpTag };
        }

        /// <summary>
        /// 获取Bookmark数据
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private IList<Dictionary<string, object>> GetData(string path)
        {
            iTextSharp.text.pdf.PdfReader tmpReader = null;
            try
            {
                // The reader is closed in the finally block whether reading the outline succeeds
                // or throws.
                tmpReader = new iTextSharp.text.pdf.PdfReader(path);
                var bookmarks = iTextSharp.text.pdf.SimpleBookmark.GetBookmark(tmpReader);
                // Each top-level outline entry is cast to a string-keyed dictionary; the result is
                // a list of roots whose nested entries sit under "Kids".
                return bookmarks == null ? null : System.Linq.Enumerable.ToList(System.Linq.Enumerable.Cast<Dictionary<string, object>>(bookmarks));
            }
            finally
            {
                if (tmpReader != null)
                {
                    tmpReader.Close();
                }
            }
        }

        /// <summary>
        /// 跳转页面
        /// </summary>
        /// <param name="pageNo"></param>
        public void GotoPage(int pageNo)
        {
            // Calls made while no document is open are ignored.
            if (isSuccess)
            {
                this.moonPdfPanel.GotoPage(pageNo);
            }
        }


        /// <summary>
        /// 切换页面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tvNav_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (tvNav.SelectedItem != null && tvNav.SelectedItem is BookmarkViewInfo)
            {
                BookmarkViewInfo itemData = tvNav.SelectedItem as BookmarkViewInfo;
                // Navigation is allowed only after a successful load.
                if (itemData.Tag != null && isSuccess)
                {
                    if (itemData.Tag != null && !string.IsNullOrEmpty(itemData.Tag.ToString()))
                    {
                        int tmpPageNo;
                        // A tag that is not a number leaves tmpPageNo at 0, and that value is what
                        // gets passed to GotoPage.
                        int.TryParse(itemData.Tag.ToString(), out tmpPageNo);
                        this.moonPdfPanel.GotoPage(tmpPageNo);
                    }
                }
            }
        }

        /// <summary>
        /// 调节大小
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            double tmpActualWidth = this.pdfGrid.ActualWidth;
            if (this.pdfGrid.Parent != null)
            {
                FrameworkElement elementParent = this.pdfGrid.Parent as FrameworkElement;
                if (elementParent != null)
                {
                    tmpActualWidth = elementParent.ActualWidth;
                }
            }
            // Same margins as btnGrdSplitter_Click, but with the tree shown the width changes only
            // when the parent is wider than 210, so the value never goes to zero or below.
            if (this.TreeViewColumn.Width.Value == 0)
            {
                this.moonPdfPanel.Width = tmpActualWidth - 20;
            }
            else
            {
                if (tmpActualWidth > 210)
                {
                    this.moonPdfPanel.Width = tmpActualWidth - 210;
                }
            }
        }
    }


    /// <summary>
    /// One node in the bookmark tree, with the title in Header and the page number text in Tag.
    /// </summary>
    public class BookmarkViewInfo
    {
        public string Header { get; set; }

        public object Tag { get; set; }

        public ThreadSafeObservableCollection<BookmarkViewInfo> ChildrenWithTreeView { get; set; }

        public BookmarkViewInfo()
        {
            // The children collection is created up front, so the recursive builder can add to it
            // without a null check.
            this.ChildrenWithTreeView = new ThreadSafeObservableCollection<BookmarkViewInfo>();
        }
    }
}
