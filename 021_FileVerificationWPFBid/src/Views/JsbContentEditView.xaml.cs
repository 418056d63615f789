/*
 * Backs a WPF editing view in which a tree of chapters (tvChapter) drives a plain-text rich text
 * box (txtContent) and a panel of chapter images. Selecting a chapter rebuilds an
 * ImageSelectorGroup that is bound two-way to the chapter's pipe-separated ImageInfo.Value. Its
 * callback keeps image file names in the text in step with added, changed, deleted and clicked
 * images. Import reads a zip package (SwAndJsInfo.json plus images), a PDF or a Word file, turns
 * the pages into text with "<br>" breaks and image-name placeholders, and hands the resulting
 * SwAndJsInfo list to the view model's ImportData; export writes the selected chapter back into
 * the same zip layout. The shared tvDelayTask defers UI work, and lastSearchTextPointer carries
 * the keyword search position from one click to the next.
 */
using FileVerification.Business;
using FileVerification.Business.Messenger;
using FileVerification.Business.TxFileUpdate;
using FileVerification.Common;
using static FileVerification.Common.Entities.CustomDelegate;
using FileVerification.Model;
using FileVerification.WPF.Bid.Common;
using FileVerification.WPF.Bid.ViewModel;
using FileVerification.WPFBase;
using FileVerification.WPFBase.CustomControls;
using FileVerification.WPFBase.UserControls;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml;
using UserControl = System.Windows.Controls.UserControl;
using OpenFileDialog = System.Windows.Forms.OpenFileDialog;
using SaveFileDialog = System.Windows.Forms.SaveFileDialog;
using DialogResult = System.Windows.Forms.DialogResult;


namespace FileVerification.WPF.Bid.Views
{
    /// <summary>
    /// JsbContentEditView.xaml 的交互逻辑
    /// </summary>
    public partial class JsbContentEditView : UserControl, Caliburn.Micro.IHandle<MessengerObj>
    {
        /// <summary>
        /// Resolved from the Caliburn.Micro IoC container in the constructor; this view stays
        /// subscribed until its Unloaded event fires.
        /// </summary>
        Caliburn.Micro.IEventAggregator _events;

        #region 滚动延时处理
        /// <summary>
        /// Constructed with 50 in the constructor. The message handler, the name text box and the
        /// chapter text box all route deferred UI work through its RunDelay and then marshal back
        /// with Dispatcher.Invoke.
        /// </summary>
        DelayTask tvDelayTask = null;
        #endregion

        #region 要替换的字符
        /// <summary>
        /// Tokens that the import strips a leading "&lt;div style=...&gt; &lt;/...&gt;" wrapper
        /// from. Each entry is appended unescaped to a regex, which works because none of them
        /// contain regex metacharacters.
        /// </summary>
        List<string> ReplaceCharList { get; set; }
        #endregion

        /// <summary>
        /// Subscription happens only here and unsubscription only on Unloaded, so an instance that
        /// is unloaded and then loaded again no longer receives messages.
        /// </summary>
        public JsbContentEditView()
        {
            // Created before InitializeComponent so that it exists before any handler that uses it
            // can run.
            tvDelayTask = new DelayTask(50);
            this.ReplaceCharList = new List<string>() { Environment.NewLine, "&nbsp;", "&emsp;", "&ensp;", "&ndash;", "&mdash;" };
            InitializeComponent();
            // With this formatter, txtContent.Text reads and writes the document as plain text.
            // Every Contains, Replace and EndsWith call on txtContent.Text below therefore works
            // on that plain string and not on formatted content.
            this.txtContent.TextFormatter = new SimpleTextFormatter();
            _events = Caliburn.Micro.IoC.Get<Caliburn.Micro.IEventAggregator>();
            // SubscribeOnPublishedThread delivers Handle on the publisher's thread, which is why
            // the handler goes through Dispatcher.Invoke before touching tvChapter.
            Caliburn.Micro.EventAggregatorExtensions.SubscribeOnPublishedThread(_events, this);
            // Unsubscribing on Unloaded stops the aggregator from delivering navigation messages
            // to a view that has been removed from the tree.
            Unloaded += (a,b) =>
            {
                _events.Unsubscribe(this);
            };
        }
        /// <summary>
        /// SimpleTextFormatter
        /// </summary>
        public class SimpleTextFormatter : Xceed.Wpf.Toolkit.ITextFormatter
        {
            /// <summary>
            /// 获取文本
            /// </summary>
            /// <param name="document">文档</param>
            /// <returns>文本</returns>
            public string GetText(FlowDocument document)
            {
                // A TextRange over a FlowDocument ends with a paragraph break. Trimming
                // Environment.NewLine from the end makes Text report only what the user typed, so
                // checks such as EndsWith(Environment.NewLine) behave as expected.
                return Helper.TrimEnd(new TextRange(document.ContentStart, document.ContentEnd).Text, Environment.NewLine);
            }
            /// <summary>
            /// 设置文本
            /// </summary>
            /// <param name="document">文档</param>
            /// <param name="text">文本</param>
            public void SetText(FlowDocument document, string text)
            {
                // Assigning TextRange.Text replaces the whole document with a single run of plain
                // text, so any formatting is lost whenever txtContent.Text is set.
                new TextRange(document.ContentStart, document.ContentEnd).Text = text;
            }
        }

        #region UI事件响应
        #region 消息处理
        /// <summary>
        /// Adapts the asynchronous handler interface to the synchronous Handle method and reports
        /// completion at once, without awaiting the deferred selection work.
        /// </summary>
        public System.Threading.Tasks.Task HandleAsync(MessengerObj message, System.Threading.CancellationToken cancellationToken) { Handle(message); return System.Threading.Tasks.Task.CompletedTask; }

        public void Handle(MessengerObj message)
        {
            // JBT_NAV_TO_OTHER_TX is the only message name this view reacts to; all other messages
            // are ignored.
            if (message.Name.ToString() == "JBT_NAV_TO_OTHER_TX")
            {
                // The cast is done with "as", so a value that is not a SwAndJsInfo reaches
                // SelectObject as null.
                var chapter = message.Value as SwAndJsInfo;
                var count = 0;
                // The first selection attempt is deferred, presumably so the tree has its items
                // before SelectObject searches them.
                tvDelayTask.RunDelay(() =>
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        var result = tvChapter.SelectObject(chapter);
                        // Retry counter trace: count++ < 3 passes for count 0, 1 and 2 and fails
                        // at 3, so at most three further deferred attempts are scheduled. Because
                        // result is captured by the closures, the loop stops early only if a retry
                        // has already set it to true by the time the condition is checked again.
                        while (!result && count++ < 3)
                        {
                            tvDelayTask.RunDelay(() =>
                            {
                                this.Dispatcher.Invoke(() =>
                                {
                                    result = tvChapter.SelectObject(chapter);
                                });
                            });
                        }
                    });
                });
            }
        }
        #endregion

        /// <summary>
        /// Marking RequestBringIntoView handled keeps the event from reaching the tree's
        /// ScrollViewer. Without it, selecting or focusing an item would scroll the tree to bring
        /// that item fully into view.
        /// </summary>
        private void TreeViewItem_RequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            e.Handled = true;
        }
        #region 择章
        /// <summary>
        /// Runs on every chapter selection change. It resets the scroll positions, throws away the
        /// previous image selector and builds a new one for the selected SwAndJsInfo, so the panel
        /// only ever holds the current chapter's selector.
        /// </summary>
        private void tvChapter_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            scrollContent.ScrollToTop();
            // Cleared even when the new selection is null or not a SwAndJsInfo, so the image panel
            // is empty in those cases.
            pnlImage.Children.Clear();
            if (e.NewValue != null)
            {
                var swAndJsInfo = e.NewValue as SwAndJsInfo;
                if (swAndJsInfo == null)
                    return;
                var vm = this.DataContext as JsbContentEditViewModel;                
                var idx = 0;
                // The first entry of JsbList gets IsNameEditing false and every later entry gets
                // true; each DisplayName is then reset from NameInfo.Value, overwriting any
                // uncommitted name typed into DisplayName.
                foreach (var item in vm.JsbList)
                {
                    item.IsNameEditing = idx > 0;
                    idx++;
                    item.DisplayName = item.NameInfo.Value;
                }

                // The two-way binding to ImageInfo.Value lets the selector write its image list
                // straight back into the chapter's pipe-separated string, which the count at the
                // end of the callback re-reads.
                Binding imageSource = new Binding();
                imageSource.Source = swAndJsInfo.ImageInfo;
                imageSource.Path = new PropertyPath("Value");
                imageSource.Mode = System.Windows.Data.BindingMode.TwoWay;

                // Image slot width is the image scroll area width minus 60, with a floor of 200,
                // and the height is 0.7 times the width. For example, an ActualWidth of 500 gives
                // 440 × 308, while an ActualWidth of 150 gives 90, which is raised to 200 × 140.
                var imageSourceWidth = scrollImage.ActualWidth - 60;
                if (imageSourceWidth < 200)
                    imageSourceWidth = 200;
                var imageSourceHeight = imageSourceWidth * 0.7d;
                // The marker tag depends on the template type. hasrPbbfContent is true only when
                // the project field PBBFBID_PBBFZJX5DBSW has a non-empty value containing that
                // tag. The same test is repeated in ImportData, where it decides how images are
                // converted.
                var pbbfStr = vm.CurrentProjectInfo.TemplateFileType == TemplateFileType.PbbfFileST ? "<PBBFCONTENT></PBBFCONTENT>" : "<BBFCONTENT></BBFCONTENT>";
                var hasrPbbfContent = vm.CurrentProjectInfo.ProjectInfoList.Any(x => x.WordFieldName == "PBBFBID_PBBFZJX5DBSW" && !string.IsNullOrEmpty(x.Value) && x.Value.Contains(pbbfStr));
                // The selector works on files under ProjectEditInfo.BaseDir\ChapterImages\,
                // whereas export copies images from CurrentProjectInfo.BaseDir\ChapterImages\.
                var imageSelectorGroup = new ImageSelectorGroup(vm.ProjectEditInfo.BaseDir + @"\ChapterImages\", hasrPbbfContent, true, imageSourceWidth, imageSourceHeight, swAndJsInfo.Idx);
                // The callback runs after each image operation. It mirrors the operation in
                // txtContent, where each image is represented by its bare file name, and then
                // refreshes the image count label.
                imageSelectorGroup.AfterImageOperateEvent = o =>
                {
                    if (o.Operate == ImageSelectorGroup.ImageOperate.Add)
                    {
                        // Add: the new file name goes in at the caret, or is appended at the end
                        // when the caret is at offset 0 from ContentStart. A line break is put in
                        // front when the existing text does not already end with one. That test
                        // looks at the end of the whole text, not at the caret position.
                        var cursor = this.txtContent.CaretPosition;
                        var insertText = Path.GetFileName(o.NewFileName);
                        var insertTextTmp = insertText;
                        //如果前端标签已经存在，则不需要
                        if (!string.IsNullOrEmpty(this.txtContent.Text) && !this.txtContent.Text.EndsWith(Environment.NewLine))
                        {
                            insertTextTmp = Environment.NewLine + insertTextTmp;
                        }
                        // An offset of 0 means the caret sits at the very start of the document.
                        // In that case the name is appended at the end of the text rather than
                        // inserted before all existing content.
                        if(this.txtContent.Document.ContentStart.GetOffsetToPosition(cursor) > 0)
                        {
                            cursor.InsertTextInRun(insertTextTmp);
                        }
                        else
                        {
                            this.txtContent.AppendText(insertTextTmp);
                        }
                        //选择并聚焦文件名
                        if (!string.IsNullOrEmpty(this.txtContent.Text) && this.txtContent.Text.Contains(insertText))
                        {
                            // Walks the document run by run. GetTextInRun only returns text up to
                            // the next element boundary, so a name split across two runs is not
                            // found. The explicit ContentEnd check stops the loop before
                            // GetNextContextPosition would return null.
                            for (var textPointer = this.txtContent.Document.ContentStart; textPointer.CompareTo(this.txtContent.Document.ContentEnd) <= 0; textPointer = textPointer.GetNextContextPosition(LogicalDirection.Forward))
                            {
                                if (textPointer.CompareTo(this.txtContent.Document.ContentEnd) == 0)
                                    break;
                                var i = textPointer.GetTextInRun(LogicalDirection.Forward).IndexOf(insertText);
                                if (i >= 0)
                                {
                                    // GetPositionAtOffset(i) counts symbols from the start of this
                                    // run, and i is the character index within the run's text, so
                                    // the two line up. The resulting pointer and the one
                                    // name-length further on bound the selection.
                                    textPointer = textPointer.GetPositionAtOffset(i);
                                    if (textPointer != null)
                                    {
                                        TextPointer tp0 = textPointer.GetPositionAtOffset(insertText.Length);
                                        this.txtContent.Focus();
                                        this.txtContent.CaretPosition = textPointer;
                                        this.txtContent.Selection.Select(textPointer, tp0);
                                        this.txtContent.SelectionBrush = new SolidColorBrush(Colors.Blue);
                                        break;
                                    }
                                }
                            }
                            // Focus is handed back to the image selector once the name in the text
                            // has been selected and highlighted in blue.
                            imageSelectorGroup.Focus();
                        }
                    }
                    else if (o.Operate == ImageSelectorGroup.ImageOperate.Change)
                    {
                        // Change: when the old file name is present in the text, every occurrence
                        // of it is replaced with the new name. Setting Text rewrites the whole
                        // document through SimpleTextFormatter.SetText.
                        var oldFileName = Path.GetFileName(o.OldFileName);
                        var newFileName = Path.GetFileName(o.NewFileName);
                        if (!string.IsNullOrEmpty(this.txtContent.Text) && this.txtContent.Text.Contains(oldFileName))
                        {
                            this.txtContent.Text = this.txtContent.Text.Replace(oldFileName, newFileName);
                        }
                        else
                        {
                            // The old name is not in the text, so the new name is inserted the
                            // same way as an added image: at the caret, or appended when the caret
                            // is at the start, with a leading line break when needed.
                            var cursor = this.txtContent.CaretPosition;
                            var insertText = newFileName;
                            if (!string.IsNullOrEmpty(this.txtContent.Text) && !this.txtContent.Text.EndsWith(Environment.NewLine))
                            {
                                insertText = Environment.NewLine + insertText;
                            }
                            if (this.txtContent.Document.ContentStart.GetOffsetToPosition(cursor) > 0)
                            {
                                cursor.InsertTextInRun(insertText);
                            }
                            else
                            {
                                this.txtContent.AppendText(insertText);
                            }
                        }

                        //选择并聚焦文件名
                        if (!string.IsNullOrEmpty(this.txtContent.Text) && this.txtContent.Text.Contains(newFileName))
                        {
                            for (var textPointer = this.txtContent.Document.ContentStart; textPointer.CompareTo(this.txtContent.Document.ContentEnd) <= 0; textPointer = textPointer.GetNextContextPosition(LogicalDirection.Forward))
                            {
                                if (textPointer.CompareTo(this.txtContent.Document.ContentEnd) == 0)
                                    break;
                                var i = textPointer.GetTextInRun(LogicalDirection.Forward).IndexOf(newFileName);
                                if (i >= 0)
                                {
                                    textPointer = textPointer.GetPositionAtOffset(i);
                                    if (textPointer != null)
                                    {
                                        TextPointer tp0 = textPointer.GetPositionAtOffset(newFileName.Length);
                                        this.txtContent.Focus();
                                        this.txtContent.CaretPosition = textPointer;
                                        this.txtContent.Selection.Select(textPointer, tp0);
                                        this.txtContent.SelectionBrush = new SolidColorBrush(Colors.Blue);
                                        break;
                                    }
                                }
                            }
                            imageSelectorGroup.Focus();
                        }
                    }
                    //处理替换原图片
                    else if (o.Operate == ImageSelectorGroup.ImageOperate.Delete)//处理替换原图片
                    {
                        // Delete: when the name is followed by a line break, that form is removed
                        // so the whole line disappears; otherwise the bare name is removed.
                        // Replace removes every occurrence. For example, "a.jpeg\r\nb.jpeg"
                        // becomes "b.jpeg" after a.jpeg is deleted.
                        var fileName = Path.GetFileName(o.OldFileName);
                        if (!string.IsNullOrEmpty(this.txtContent.Text) && this.txtContent.Text.Contains(fileName))
                        {
                            var imageTagStr = fileName + Environment.NewLine;
                            if (this.txtContent.Text.Contains(imageTagStr))
                            {
                                this.txtContent.Text = this.txtContent.Text.Replace(imageTagStr, "");
                            }
                            else
                            {
                                this.txtContent.Text = this.txtContent.Text.Replace(fileName, "");
                            }
                        }
                    }
                    //处理定位
                    else if (o.Operate == ImageSelectorGroup.ImageOperate.Clicked)//处理定位
                    {
                        // Clicked: the text is not changed; the first occurrence of the clicked
                        // image's name is only located and selected so the user can see where the
                        // image is placed.
                        var fileName = Path.GetFileName(o.OldFileName);
                        if (!string.IsNullOrEmpty(this.txtContent.Text) && this.txtContent.Text.Contains(fileName))
                        {
                            for (var textPointer = this.txtContent.Document.ContentStart; textPointer.CompareTo(this.txtContent.Document.ContentEnd) <= 0; textPointer = textPointer.GetNextContextPosition(LogicalDirection.Forward))
                            {
                                if (textPointer.CompareTo(this.txtContent.Document.ContentEnd) == 0)
                                    break;
                                var i = textPointer.GetTextInRun(LogicalDirection.Forward).IndexOf(fileName);
                                if (i >= 0)
                                {
                                    textPointer = textPointer.GetPositionAtOffset(i);
                                    if (textPointer != null)
                                    {
                                        TextPointer tp0 = textPointer.GetPositionAtOffset(fileName.Length);
                                        this.txtContent.Focus();
                                        this.txtContent.CaretPosition = textPointer;
                                        this.txtContent.Selection.Select(textPointer, tp0);
                                        this.txtContent.SelectionBrush = new SolidColorBrush(Colors.Blue);
                                        break;
                                    }
                                }
                            }
                            imageSelectorGroup.Focus();
                        }
                    }
                    // The count is the number of '|'-separated entries in ImageInfo.Value, shown
                    // inside 【】. For example, "x.jpeg|y.jpeg" shows 【2】 and an empty value shows
                    // 【0】. It is recomputed after every operation because the binding may have
                    // changed the value.
                    this.txtImageCount.Text = "【" + (string.IsNullOrEmpty(swAndJsInfo.ImageInfo.Value) ? 0 : swAndJsInfo.ImageInfo.Value.Split('|').Count()).ToString() + "】";
                };

                // The binding is attached after the callback is assigned and before the control is
                // added to the panel.
                imageSelectorGroup.SetBinding(ImageSelectorGroup.ImageUrisProperty, imageSource);

                pnlImage.Children.Add(imageSelectorGroup);

                // Shows the count for the newly selected chapter right away, because the callback
                // only updates it after an image operation.
                this.txtImageCount.Text = "【" + (string.IsNullOrEmpty(swAndJsInfo.ImageInfo.Value) ? 0 : swAndJsInfo.ImageInfo.Value.Split('|').Count()).ToString() + "】";

                scrollImage.ScrollToTop();
            }
        }
        #endregion
        #region 添加章节
        /// <summary>
        /// The button's Tag carries the chapter identifier given to AddChapter; a null Tag passes
        /// null.
        /// </summary>
        private void fButton_Add_Click(object sender, RoutedEventArgs e)
        {
            var btn = sender as FButton;
            (this.DataContext as JsbContentEditViewModel).AddChapter(btn.Tag?.ToString());
        }
        #endregion

        #region 删除章节
        /// <summary>
        /// Same pattern as adding: the button's Tag is the identifier handed to DeleteChapter.
        /// </summary>
        private void FButton_Del_Click(object sender, RoutedEventArgs e)
        {
            var btn = sender as FButton;
            (this.DataContext as JsbContentEditViewModel).DeleteChapter(btn.Tag?.ToString());
        }
        #endregion

        #region 双击编辑名称
        /// <summary>
        /// Only a double click (ClickCount 2) on the selected chapter switches it into name
        /// editing, and only when the view model's IsEnabled accepts the chapter's Idx.
        /// </summary>
        private void TxtName_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount == 2)
            {
                var vm = this.DataContext as JsbContentEditViewModel;
                if (vm.SelectChapter != null)
                {
                    if (vm.IsEnabled(new List<object>() { vm.SelectChapter.Idx }))
                    {
                        vm.SelectChapter.IsNameEditing = true;
                    }
                }
            }
        }
        #endregion
        #region 章节名称
        /// <summary>
        /// Visibility of the name text box acts as the start and end of an edit. Becoming visible
        /// with non-empty text moves focus into the box after a delay. Becoming hidden copies the
        /// box's text into the selected chapter's DisplayName.
        /// </summary>
        private void TextBoxReportName_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var textBox = sender as TextBox;
            var newValue = e.NewValue;
            if (newValue is bool && (bool)newValue)
            {
                if (!string.IsNullOrEmpty(textBox.Text))
                {
                    // Focus is deferred through tvDelayTask and then dispatched to the UI thread
                    // instead of being set directly inside the visibility change.
                    tvDelayTask.RunDelay(() =>
                     {
                         this.Dispatcher.Invoke(() =>
                         {
                             textBox.Focus();
                         });
                     });
                }
            }
            else
            {
                // This branch runs for any change whose new value is not true, which is how the
                // edited name gets committed when the box hides.
                var vm = this.DataContext as JsbContentEditViewModel;
                if (vm.SelectChapter != null)
                {
                    vm.SelectChapter.DisplayName = textBox.Text;
                }
            }
        }
        #endregion
        #region 显示图片
        /// <summary>
        /// The sender is cast to TextBox, and its Tag holds the chapter Idx as text. When the box
        /// gets focus, the matching chapter is made the selected one after a delay; FirstOrDefault
        /// yields null when no Idx matches, which clears SelectChapter.
        /// </summary>
        private void fTextBlock_GotFocus(object sender, RoutedEventArgs e)
        {
            var tb = sender as TextBox;
            var vm = this.DataContext as JsbContentEditViewModel;
            // ToSafeString converts the Tag for comparison with the string Idx values in JsbList.
            var idx = FileVerification.Common.TypeExtension.ToSafeString(tb.Tag);
            tvDelayTask.RunDelay(() =>
            {
                this.Dispatcher.Invoke(() =>
                {
                    vm.SelectChapter = vm.JsbList.FirstOrDefault(x => x.Idx == idx);
                });
            });
        }
        #endregion

        #region 导入按钮
        /// <summary>
        /// 导入按钮
        /// </summary>
        /// <param name="sender">发出者</param>
        /// <param name="e">路由事件参数</param>
        private void BtnImportFile_Click(object sender, RoutedEventArgs e)
        {
            FButton fButton = sender as FButton;
            // The button's Tag is the row identifier that ImportData forwards to the view model
            // together with the parsed chapters.
            this.ImportData(fButton?.Tag.ToString());
        }

        /// <summary>
        /// 导入数据
        /// </summary>
        /// <param name="rowId">行编号</param>
        private void ImportData(string rowId)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Title = "打开文件";
            // Four filter entries. The zip and docx entries are both labelled as Word files, and
            // the last entry accepts any extension.
            dialog.Filter = "word文件(*.zip)|*.zip|word文件(*.docx)|*.docx|pdf文件(*.pdf)|*.pdf|所有文件(*.*)|*.*";
            // FilterIndex is 1-based, so 2 preselects the "*.docx" entry.
            dialog.FilterIndex = 2;
            dialog.RestoreDirectory = true;
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                var fileName = dialog.FileName;
                // The chosen file must pass FileHelper.CheckExtension against the same filter
                // string, otherwise a warning is shown and nothing is imported.
                if (!FileHelper.CheckExtension(fileName, dialog.Filter))
                {
                    MessageBoxX.Warning("文件不支持，请重新选择文件");
                    return;
                }
                // The SubBaseForm shows progress text and exposes IsCancel, which the page and
                // image loops poll so the user can stop a long import.
                SubBaseForm subwindow = new SubBaseForm("文件导入中,请稍等...", true);
                // The whole import runs inside Dispatcher.Invoke, so it runs on the UI thread
                // whichever thread SubBaseForm uses to invoke the delegate. Exceptions thrown for
                // oversized documents or invalid characters leave this delegate.
                DelegateHasParmAndNonReturn d = new DelegateHasParmAndNonReturn((o) =>
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        var vm = this.DataContext as JsbContentEditViewModel;
                        // Same marker test as on chapter selection. Here it decides the last
                        // argument of every grayscale conversion, and whether zip images are
                        // converted at all.
                        var pbbfStr = vm.CurrentProjectInfo.TemplateFileType == TemplateFileType.PbbfFileST ? "<PBBFCONTENT></PBBFCONTENT>" : "<BBFCONTENT></BBFCONTENT>";
                        var hasrPbbfContent = vm.CurrentProjectInfo.ProjectInfoList.Any(x => x.WordFieldName == "PBBFBID_PBBFZJX5DBSW" && !string.IsNullOrEmpty(x.Value) && x.Value.Contains(pbbfStr));
                        var tempDir = "";

                        // Zip packages take the first path. Any other extension is treated as PDF
                        // when FileHelper.IsPdfFile says so, and otherwise is opened as a Word
                        // document.
                        if (fileName.ToUpper().EndsWith(".ZIP"))
                        {
                            // Each import gets its own GUID-named folder under JbtTempFileDir in
                            // the application directory, so concurrent or repeated imports do not
                            // overwrite each other's images.
                            tempDir = AppDomain.CurrentDomain.BaseDirectory + @"JbtTempFileDir\" + Guid.NewGuid().ToString();
                            if (ZipHelper.UnZipFiles(fileName, tempDir, false))
                            {
                                // Reads the same SwAndJsInfo.json file name that export writes, so
                                // an exported chapter zip can be imported again.
                                var jsons = JsonHelper.ConvertToObjectFromFile<List<SwAndJsInfo>>(Path.Combine(tempDir, "SwAndJsInfo.json"));
                                foreach (var item in jsons)
                                {
                                    if (!string.IsNullOrEmpty(item.Images))
                                    {
                                        var newImageList = new List<string>();
                                        // Each pipe-separated image entry is resolved against the
                                        // extraction folder. Entries that resolve outside it, such
                                        // as "..\x.jpeg", are skipped, so Images ends up holding
                                        // only absolute paths inside tempDir.
                                        foreach (var itemImg in item.Images.Split('|'))
                                        {
                                            var imgFileName = Path.Combine(tempDir, itemImg);
                                            if (!IsPathInsideDirectory(tempDir, imgFileName))
                                            {
                                                continue;
                                            }
                                            newImageList.Add(imgFileName);
                                            // When the marker is present, each extracted image is
                                            // re-encoded through ConvertImageToGrayscale with its
                                            // last argument false and written back over the same
                                            // file as JPEG.
                                            if (hasrPbbfContent)
                                            {
                                                using (var fs = new FileStream(imgFileName, FileMode.Open))
                                                {
                                                    fs.Position = 0;
                                                    using (var srcBitmap = new System.Drawing.Bitmap(fs))
                                                    {
                                                        var grayImageBytes = TxFileUpdateBase.ConvertImageToGrayscale(srcBitmap, 90, 256000, false);
                                                        // The bitmap and the file stream are released before
                                                        // Save, because the Bitmap keeps the file open and
                                                        // saving back to the same path would otherwise fail.
                                                        srcBitmap.Dispose();
                                                        fs.Close();
                                                        using (var ms = new MemoryStream(grayImageBytes))
                                                        {
                                                            var img = System.Drawing.Image.FromStream(ms);
                                                            img.Save(imgFileName, System.Drawing.Imaging.ImageFormat.Jpeg);
                                                            ms.Close();
                                                            ms.Dispose();
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        // Replaces the relative names with the absolute paths of
                                        // the entries that were kept, and that string is what
                                        // vm.ImportData receives.
                                        item.Images = string.Join("|", newImageList.ToArray());
                                    }
                                }
                                // Every chapter in the package is passed to the view model
                                // together with the row identifier from the caller.
                                vm.ImportData(rowId, jsons);
                            }
                            else
                            {
                                MessageBoxX.Error("文件解压失败!");
                            }
                        }
                        else
                        {
                            tempDir = AppDomain.CurrentDomain.BaseDirectory + @"JbtTempFileDir\" + Guid.NewGuid().ToString();
                            // Shared across all pages: imageIndex is the total count of images
                            // (limited to 500 in the Word path), pageContent collects the text of
                            // all pages, imgList holds every saved image path, and jsons receives
                            // the single resulting chapter.
                            var imageIndex = 0;
                            var pageContent = "";
                            var imgList = new List<string>();
                            var jsons = new List<SwAndJsInfo>();
                            if (FileHelper.IsPdfFile(fileName))
                            {
                                using (Aspose.Pdf.Document pdfDocument = new Aspose.Pdf.Document(fileName))
                                {
                                    //无效验性文档提取图片较慢，需判断页数是否过多
                                    Aspose.Pdf.ImagePlacementAbsorber imageinfo = new Aspose.Pdf.ImagePlacementAbsorber();
                                    // A first pass over every page counts image placements, so a
                                    // document with more than 500 is rejected before any image is
                                    // extracted.
                                    pdfDocument.Pages.Accept(imageinfo);
                                    if (imageinfo.ImagePlacements.Count > 500)
                                    {
                                        throw new Exception("文档过大,章节中的图片数量超过500张，无法导入!");
                                    }

                                    // pageGuid numbers saved image files across the whole
                                    // document, starting at 1. imageIdx starts at the same value
                                    // for each page, so the placeholders written in the second
                                    // loop name the files saved in the first loop, as long as both
                                    // loops accept the same images in the same order.
                                    var pageGuid = 1;
                                    var pageCount = pdfDocument.Pages.Count;
                                    SwAndJsInfo swAndJsInfo;
                                    foreach (Aspose.Pdf.Page pdfPage in pdfDocument.Pages)
                                    {
                                        if (subwindow.IsCancel) break;

                                        var imgIdx = 0;
                                        subwindow.SetDisplayText($"正在识别第 {pdfPage.Number}/{pageCount} 页");

                                        var imageIdx = pageGuid;
                                        foreach (Aspose.Pdf.XImage image in pdfPage.Resources.Images)
                                        {
                                            if (subwindow.IsCancel) break;

                                            // Because && binds tighter than ||, an image is kept
                                            // when it is not Flate-encoded, or when it is at least
                                            // 50 × 50. For example, a 40 × 40 Flate image is
                                            // skipped, while a 40 × 40 image with another filter
                                            // is kept.
                                            if (image.FilterType != Aspose.Pdf.ImageFilterType.Flate || image.Width >= 50 && image.Height >= 50)
                                            {
                                                imgIdx++;
                                                // More than 100 accepted images on one page aborts
                                                // the import with an exception that names the page
                                                // number.
                                                if (imgIdx > 100)
                                                {
                                                    throw new Exception("文档过大,第" + pdfPage.Number + "页图片数量超过100张，无法导入!");
                                                }
                                                imageIndex++;

                                                // File names are zero-padded to three digits, so 3
                                                // becomes "JBTIMAGES\003.jpeg". Numbers above 999
                                                // simply grow to four digits.
                                                var tempPDFFileName = Path.Combine(tempDir, @"JBTIMAGES\" + pageGuid.ToString().PadLeft(3, '0') + ".jpeg");
                                                pageGuid++;

                                                var imgDir = Path.GetDirectoryName(tempPDFFileName);
                                                if (!Directory.Exists(imgDir))
                                                {
                                                    Directory.CreateDirectory(imgDir);
                                                }
                                                using (var ms = new MemoryStream())
                                                {
                                                    ms.Position = 0;
                                                    image.Save(ms);
                                                    using (var srcBitmap = new System.Drawing.Bitmap(System.Drawing.Image.FromStream(ms)))
                                                    {
                                                        // In the PDF path the last conversion argument is
                                                        // true when the marker is absent, whereas zip images
                                                        // are converted with false and only when the marker
                                                        // is present.
                                                        using (var mss = new MemoryStream(TxFileUpdateBase.ConvertImageToGrayscale(srcBitmap, 90, 256000, !hasrPbbfContent)))
                                                        {
                                                            var img = System.Drawing.Image.FromStream(mss);
                                                            img.Save(tempPDFFileName, System.Drawing.Imaging.ImageFormat.Jpeg);
                                                            mss.Close();
                                                            mss.Dispose();
                                                        }
                                                    }
                                                    imgList.Add(tempPDFFileName);
                                                }
                                            }
                                        }
                                        // Forces a collection after each page's images, so the
                                        // bitmaps and streams from one page are reclaimed before
                                        // the next page is processed.
                                        System.GC.Collect();
                                        Aspose.Pdf.ImagePlacementAbsorber absorber = new Aspose.Pdf.ImagePlacementAbsorber();
                                        pdfPage.Accept(absorber);
                                        var imgIdx2 = 0;
                                        // Second pass over where the images sit on the page. This
                                        // counter counts every placement, including those the size
                                        // filter skips, so its 100 limit can trip on a page where
                                        // the first loop accepted fewer.
                                        foreach (Aspose.Pdf.ImagePlacement image in absorber.ImagePlacements)
                                        {
                                            if (subwindow.IsCancel) break;

                                            imgIdx2++;
                                            if (imgIdx2 > 100)
                                            {
                                                throw new Exception("文档过大,第" + pdfPage.Number + "页图片数量超过100张，无法导入!");
                                            }
                                            if (image.Image.FilterType != Aspose.Pdf.ImageFilterType.Flate || image.Image.Width >= 50 && image.Image.Height >= 50)
                                            {
                                                // LLX and URY are the lower-left x and upper-right y
                                                // of the image's rectangle. The placeholder text is
                                                // drawn there in SimSun and becomes part of the
                                                // page, so the text extraction below picks up the
                                                // file name at the image's position.
                                                var left = image.Rectangle.LLX;
                                                var y = image.Rectangle.URY;

                                                var tempPDFFileName = @"JBTIMAGES\" + imageIdx.ToString().PadLeft(3, '0') + ".jpeg";
                                                imageIdx++;

                                                //迭代方式插入图片                                                    
                                                //--2021-12-23 直接插入图片PDF转换字符边框不正确，故使用图片占位符方式处理.
                                                Aspose.Pdf.Text.TextFragment textFragment = new Aspose.Pdf.Text.TextFragment(tempPDFFileName);
                                                textFragment.Position = new Aspose.Pdf.Text.Position(left, y);
                                                textFragment.TextState.Font = Aspose.Pdf.Text.FontRepository.FindFont("SimSun");
                                                Aspose.Pdf.Text.TextBuilder tb = new Aspose.Pdf.Text.TextBuilder(pdfPage);
                                                tb.AppendText(textFragment);
                                            }
                                        }

                                        Aspose.Pdf.Text.TextAbsorber textAbsorber = new Aspose.Pdf.Text.TextAbsorber();
                                        pdfPage.Accept(textAbsorber);
                                        // Page text is extracted after the placeholders are drawn.
                                        // Leading whitespace is trimmed, and then every
                                        // digits/digits sequence anywhere in the page, such as
                                        // "3/12", is removed.
                                        var content = textAbsorber.Text.TrimStart();
                                        if (!string.IsNullOrEmpty(content))
                                        {
                                            var pattern = @"(?i)\d+/\d+";
                                            content = Regex.Replace(content, pattern, "", RegexOptions.Compiled);
                                        }

                                        // Splitting on the characters of Environment.NewLine
                                        // separates "\r" and "\n" individually. The last entry is
                                        // therefore whatever follows the final "\n"; when it
                                        // matches "第N页，共M页" after TrimAll, that trailing line is
                                        // cut off, so "text\r\n第2页，共5页" becomes "text".
                                        if (content.Contains(Environment.NewLine))
                                        {
                                            var lines = content.Split(Environment.NewLine.ToCharArray());
                                            if (Regex.IsMatch(Helper.TrimAll(lines.Last()), @"第\d+页，共\d+页"))
                                            {
                                                content = Helper.TrimEnd(content, Environment.NewLine + lines.Last());
                                            }
                                        }
                                        // Because ^ anchors only at the start of the whole string,
                                        // each token's regex strips at most one leading div
                                        // wrapper and keeps the token. For example, "<div style=x>
                                        // </div>&nbsp;abc" becomes "&nbsp;abc".
                                        foreach (var item in ReplaceCharList)
                                        {
                                            var pattern = @"^(\<div){1}\sstyle=\S+(\>\s+\<\/){1}\S+(\>){1}" + item;
                                            var replace = item;
                                            content = Regex.Replace(content, pattern, replace);
                                        }
                                        if (!string.IsNullOrEmpty(content))
                                        {
                                            // The stored content uses "<br>" as its line break.
                                            // Both newlines and "&ensp;" become "<br>".
                                            content = content.Replace("<div/>", string.Empty).Replace(Environment.NewLine, "<br>").Replace("&ensp;", "<br>");
                                        }
                                        // Pages are joined with "<br>". Because the initial empty
                                        // pageContent also gets "<br>", page 1 with content "A"
                                        // yields "<br>A", and page 2 with "B" then gives
                                        // "<br>A<br>B". A blank page leaves pageContent unchanged.
                                        if (pageContent != null && !pageContent.EndsWith("<br>"))
                                        {
                                            pageContent += "<br>";
                                        }
                                        pageContent = string.IsNullOrWhiteSpace(content) ? pageContent : string.IsNullOrWhiteSpace(pageContent) ? content : (pageContent + content);

                                    }
                                    // Cancelling after the page loop discards everything collected
                                    // and imports nothing.
                                    if (subwindow.IsCancel) return;
                                    // The whole PDF becomes one SwAndJsInfo. An extracted image is
                                    // attached only when its file name, such as "003.jpeg",
                                    // appears in the collected text, meaning its placeholder
                                    // survived extraction; attached paths are removed from imgList
                                    // and joined with '|'.
                                    swAndJsInfo = new SwAndJsInfo();
                                    swAndJsInfo.Content = pageContent;
                                    if (imgList.Count > 0)
                                    {
                                        var imgItemList = new List<string>();
                                        foreach (var item in imgList.ToArray())
                                        {
                                            var imageName = Path.GetFileName(item);
                                            if (swAndJsInfo.Content.Contains(imageName))
                                            {
                                                imgItemList.Add(item);
                                                imgList.Remove(item);
                                            }
                                        }
                                        swAndJsInfo.Images = string.Join("|", imgItemList);
                                    }
                                    jsons.Add(swAndJsInfo);
                                }
                            }
                            else
                            {
                                //打开文件
                                Aspose.Words.Document doc = new Aspose.Words.Document(fileName);
                                // LayoutCollector maps each paragraph to the pages it starts and
                                // ends on. pageIdxLst gathers the pages that a paragraph runs
                                // past, so no "<br>" is added after them later and the split
                                // paragraph reads as one.
                                Aspose.Words.Layout.LayoutCollector lc = new Aspose.Words.Layout.LayoutCollector(doc);
                                List<int> pageIdxLst = new List<int>();
                                foreach (Aspose.Words.Node item in doc)
                                {
                                    // Each top-level node of the document is cast to a Section.
                                    Aspose.Words.Section section = (Aspose.Words.Section)item;
                                    // 删除页眉页脚相关
                                    if (section.HeadersFooters.Count > 0)
                                    {
                                        // Headers and footers are removed from every section
                                        // before pages are extracted, so their text does not
                                        // repeat on every page of the imported content.
                                        section.HeadersFooters.Clear();
                                    }
                                    section.HeadersFooters[Aspose.Words.HeaderFooterType.FooterPrimary]?.Remove();

                                    //---------2021-12-15 处理图片占页处理ex----------
                                    var withinPageParagraphs = section.GetChildNodes(Aspose.Words.NodeType.Paragraph, true);
                                    foreach (Aspose.Words.Paragraph par in withinPageParagraphs)
                                    {
                                        var paragraphStartPageIndex = lc.GetStartPageIndex(par);
                                        var paragraphEndPageIndex = lc.GetEndPageIndex(par);

                                        // If a paragraph does not start and end on the same page, it will be page-spanning.
                                        if (paragraphStartPageIndex != paragraphEndPageIndex)
                                        {
                                            // The page indices here are 1-based. A paragraph
                                            // starting on page 3 and ending on page 5 adds 3 and
                                            // 4, but not 5, because the paragraph ends there.
                                            for (int spanningPageIndex = paragraphStartPageIndex; spanningPageIndex < paragraphEndPageIndex; spanningPageIndex++)
                                            {
                                                if (!pageIdxLst.Contains(spanningPageIndex))
                                                {
                                                    pageIdxLst.Add(spanningPageIndex);
                                                }
                                            }
                                        }
                                    }
                                }

                                // Image file numbers run across the whole Word document, starting
                                // at 1, like pageGuid in the PDF path.
                                var imageIdx = 1;

                                var pageCount = doc.PageCount;
                                for (int pageIdx = 0; pageIdx < pageCount; pageIdx++)
                                {
                                    if (subwindow.IsCancel) break;

                                    // ExtractPages takes a 0-based page index, so each iteration
                                    // works on a standalone copy of one page. Placeholders
                                    // inserted into that copy do not touch doc.
                                    Aspose.Words.Document srcDoc = doc.ExtractPages(pageIdx, 1);
                                    Aspose.Words.DocumentBuilder builder = new Aspose.Words.DocumentBuilder(srcDoc);

                                    subwindow.SetDisplayText($"正在识别第 {pageIdx+1}/{pageCount} 页");

                                    //---------2021-12-09 添加导入图片----------

                                    var imgIdx = 0;
                                    // Only shapes with JPEG, PNG or BMP image data are exported;
                                    // any other image type is left in place without a file or a
                                    // placeholder.
                                    foreach (Aspose.Words.Drawing.Shape run in srcDoc.GetChildNodes(Aspose.Words.NodeType.Shape, true))
                                    {
                                        if (subwindow.IsCancel) break;
                                        if (run.HasImage)
                                        {
                                            if (run.ImageData.ImageType == Aspose.Words.Drawing.ImageType.Jpeg || run.ImageData.ImageType == Aspose.Words.Drawing.ImageType.Png || run.ImageData.ImageType == Aspose.Words.Drawing.ImageType.Bmp)
                                            {
                                                imgIdx++;
                                                // Two limits apply as images are accepted: more than
                                                // 100 on the current page, or more than 500 in the
                                                // whole document, aborts the import with an
                                                // exception.
                                                if (imgIdx > 100)
                                                {
                                                    throw new Exception("文档过大,第" + (pageIdx + 1) + "页图片数量超过100张，无法导入!");
                                                }

                                                imageIndex++;
                                                if (imageIndex > 500)
                                                {
                                                    throw new Exception("文档过大,章节中的图片数量超过500张，无法导入!");
                                                }

                                                // The same relative name serves as the file path
                                                // under tempDir and as the placeholder text inserted
                                                // into the page, which is what later links the text
                                                // to the image file.
                                                var relativeFileName = @"JBTIMAGES\" + imageIdx.ToString().PadLeft(3, '0') + ".jpeg";
                                                var tempWordFileName = Path.Combine(tempDir, relativeFileName);
                                                // The counter advances before conversion, so an
                                                // image whose conversion fails leaves a gap: if 003
                                                // fails, the next image is saved as 004.
                                                imageIdx++;

                                                var imgDir = Path.GetDirectoryName(tempWordFileName);
                                                if (!Directory.Exists(imgDir))
                                                {
                                                    Directory.CreateDirectory(imgDir);
                                                }
                                                using (var ms = new MemoryStream())
                                                {
                                                    ms.Position = 0;
                                                    run.ImageData.Save(ms);
                                                    // Any failure while decoding, converting, saving or
                                                    // inserting the placeholder skips just that image; a
                                                    // file already saved is still listed in imgList if
                                                    // the failure came after it was added.
                                                    try
                                                    {
                                                        using (var srcBitmap = new System.Drawing.Bitmap(System.Drawing.Image.FromStream(ms)))
                                                        {
                                                            using (var mss = new MemoryStream(TxFileUpdateBase.ConvertImageToGrayscale(srcBitmap, 90, 256000, hasrPbbfContent == false)))
                                                            {
                                                                var img = System.Drawing.Image.FromStream(mss);
                                                                img.Save(tempWordFileName, System.Drawing.Imaging.ImageFormat.Jpeg);
                                                                mss.Close();
                                                                mss.Dispose();
                                                            }
                                                        }
                                                        imgList.Add(tempWordFileName);
                                                        
                                                        // The builder is moved to the image shape, and the
                                                        // placeholder run goes into a newly inserted
                                                        // paragraph, so the plain-text export of the page
                                                        // shows the file name on its own line where the
                                                        // image was.
                                                        builder.MoveTo(run);
                                                        // 当<图片+字符>同行排版时占位符<图片占位符,原文件路径:>出现左右排布
                                                        builder.InsertParagraph().AppendChild(new Aspose.Words.Run(srcDoc, relativeFileName));
                                                    }
                                                    catch
                                                    {
                                                        continue;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    System.GC.Collect();
                                    // The page copy, now holding the placeholders, is rendered as
                                    // plain text and cleaned the same way as PDF pages: leading
                                    // whitespace trimmed and digits/digits sequences removed.
                                    var content = srcDoc.ToString(Aspose.Words.SaveFormat.Text).TrimStart();
                                    if (!string.IsNullOrEmpty(content))
                                    {
                                        var pattern = @"(?i)\d+/\d+";
                                        content = Regex.Replace(content, pattern, "", RegexOptions.Compiled);
                                    }
                                    foreach (var item in ReplaceCharList)
                                    {
                                        var pattern = @"^(\<div){1}\sstyle=\S+(\>\s+\<\/){1}\S+(\>){1}" + item;
                                        var replace = item;
                                        content = Regex.Replace(content, pattern, replace);
                                    }
                                    if (!string.IsNullOrEmpty(content))
                                    {
                                        content = content.Replace("<div/>", string.Empty).Replace(Environment.NewLine, "<br>").Replace("&ensp;", "<br>");
                                    }
                                    // pageIdx is 0-based while pageIdxLst holds 1-based pages. A
                                    // page with no paragraph continuing onto the next one ends
                                    // with "<br>", while for a paragraph spanning pages 3–4 page 3
                                    // gets no break, so its halves join.
                                    if (!pageIdxLst.Contains(pageIdx + 1))
                                    {
                                        content = content + "<br>";
                                    }
                                    if (pageContent != null)
                                    {
                                        // When the text collected so far ends with an image name,
                                        // "<br>" is appended so the next page's text does not run
                                        // into that file name.
                                        if (pageContent.EndsWith(@"jpeg") || pageContent.EndsWith("jpg"))
                                        {
                                            pageContent = pageContent + "<br>";
                                        }
                                    }

                                    // Unlike the PDF path, no "<br>" is put in front of the first
                                    // page, so for page 1 with content "A<br>" the result is
                                    // exactly "A<br>".
                                    pageContent = string.IsNullOrWhiteSpace(content) ? pageContent : string.IsNullOrWhiteSpace(pageContent) ? content : (pageContent + content);
                                    //校验内容能否写入XML节点
                                    if (!string.IsNullOrEmpty(pageContent))
                                    {
                                        try
                                        {
                                            // Writing the accumulated text into a throwaway XML
                                            // element tests whether it contains characters that
                                            // XML cannot hold. Any exception there is turned into
                                            // the "invalid characters" import error, checked again
                                            // after every page.
                                            XmlHelper.WriteNodeValue(new XmlDocument().CreateElement("Content"), pageContent);
                                        }
                                        catch (Exception)
                                        {
                                            throw new Exception("文档内容包含无效字符，无法导入!");
                                        }
                                    }
                                }
                                if (subwindow.IsCancel) return;
                                // As in the PDF path, the whole Word document becomes one chapter,
                                // and only images whose file names appear in the collected content
                                // are attached.
                                var swAndJsInfo = new SwAndJsInfo();
                                swAndJsInfo.Content = pageContent;
                                if (imgList.Count > 0)
                                {
                                    var imgItemList = new List<string>();
                                    foreach (var item in imgList.ToArray())
                                    {
                                        var imageName = Path.GetFileName(item);
                                        if (swAndJsInfo.Content.Contains(imageName))
                                        {
                                            imgItemList.Add(item);
                                            imgList.Remove(item);
                                        }
                                    }
                                    swAndJsInfo.Images = string.Join("|", imgItemList);
                                }
                                jsons.Add(swAndJsInfo);
                            }
                            if (subwindow.IsCancel) return;
                            // Both the PDF and the Word path hand exactly one chapter to the view
                            // model along with the caller's row identifier.
                            vm.ImportData(rowId, jsons);
                        }
                    });
                });
                // Runs the import delegate under the progress window with null arguments; the
                // delegate reads everything it needs from the surrounding variables.
                subwindow.HasParmAndNonReturnMethod(d, null, null);
            }
        }
        /// <summary>
        /// 判断路径是否位于指定目录内
        /// </summary>
        /// <param name="baseDir">目录</param>
        /// <param name="path">路径</param>
        /// <returns>是否位于目录内</returns>
        private static bool IsPathInsideDirectory(string baseDir, string path)
        {
            // The base folder is normalised to its full path with exactly one trailing separator.
            // This ensures that "C:\t\abc" does not accept "C:\t\abcd\x.jpeg", while
            // "C:\t\abc\x.jpeg" passes.
            var root = Path.GetFullPath(baseDir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            // The comparison ignores case to match Windows path rules. The candidate is also
            // resolved with GetFullPath, so ".." segments are collapsed before the prefix check.
            return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }
        #endregion
        #endregion

        #region 文本搜索
        /// <summary>
        /// Holds the end of the last match, so each Find click continues after the previous hit
        /// instead of finding the same text again.
        /// </summary>
        TextPointer lastSearchTextPointer = null;
        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            var searchKeyWord = this.txtKeyWord.Text;
            // 点击或者选中情况
            if (this.txtContent.Selection.Text != searchKeyWord)
            {
                lastSearchTextPointer = null;
            }
            // The keyword is escaped and matched literally when counting matches, while the
            // search itself uses plain IndexOf.
            var matchCount = Regex.Matches(this.txtContent.Text, Regex.Escape(searchKeyWord)).Count;
            SearchVoice(searchKeyWord, matchCount);
        }

        /// <summary>
        /// 从当前位置开始搜索文本内容
        /// </summary>
        private void SearchVoice(string searchKeyWord, int matchCount)
        {
            // Nothing happens unless the keyword occurs somewhere in the plain text.
            if (!string.IsNullOrEmpty(this.txtContent.Text) && this.txtContent.Text.Contains(searchKeyWord))
            {
                bool isSearchToEnd = false;
                if (lastSearchTextPointer == null)
                {
                    lastSearchTextPointer = this.txtContent.CaretPosition;
                }

                // Scans forward run by run from the saved position or the caret. The first hit is
                // selected and highlighted, and its end is stored as the starting point for the
                // next click.
                for (var textPointer = lastSearchTextPointer; textPointer.CompareTo(this.txtContent.Document.ContentEnd) <= 0; textPointer = textPointer.GetNextContextPosition(LogicalDirection.Forward))
                {
                    if (textPointer.CompareTo(this.txtContent.Document.ContentEnd) == 0)
                        break;
                    var i = textPointer.GetTextInRun(LogicalDirection.Forward).IndexOf(searchKeyWord);
                    if (i >= 0)
                    {
                        textPointer = textPointer.GetPositionAtOffset(i);
                        if (textPointer != null)
                        {
                            TextPointer tp0 = textPointer.GetPositionAtOffset(searchKeyWord.Length);
                            this.txtContent.Focus();
                            this.txtContent.CaretPosition = textPointer;
                            this.txtContent.Selection.Select(textPointer, tp0);
                            this.txtContent.SelectionBrush = new SolidColorBrush(Colors.Blue);
                            lastSearchTextPointer = tp0;
                            isSearchToEnd = true;
                            break;
                        }
                    }
                }

                // When nothing is found after the current position, the search restarts once from
                // ContentStart. If it already started there, it stops, which prevents endless
                // recursion when the keyword exists only split across runs.
                if (!isSearchToEnd)
                {
                    if (lastSearchTextPointer.CompareTo(this.txtContent.Document.ContentStart) == 0)
                        return;
                    lastSearchTextPointer = this.txtContent.Document.ContentStart;
                    // Wraparound example: with the last match at the end of the text, the next
                    // click finds nothing beyond it, resets to ContentStart, and selects the first
                    // occurrence.
                    SearchVoice(searchKeyWord, matchCount);
                    return;
                }
            }
        }
        #endregion


        #region 新增事件
        /// <summary>
        /// 清空所有
        /// </summary>
        /// <param name="sender">发出者</param>
        /// <param name="e">路由参数事件</param>
        private void Jbt_BtnDeleteAll_Click(object sender, RoutedEventArgs e)
        {
            var vm = this.DataContext as JsbContentEditViewModel;
            // Confirmation is asked only when there is more than one chapter or the first chapter
            // already has content; a single empty chapter goes straight to the file dialog.
            if ((vm.JsbList.Count > 1) || !string.IsNullOrEmpty(vm.JsbList[0].ContentInfo.Value))
            {
                if (!StaticService.MessageBoxService.YesNo("该操作将清空标签全文内容，确定清空么？"))
                {
                    return;
                }
            }
            // Passes an empty row identifier to ImportData, so the file picked in the dialog goes
            // to vm.ImportData with that empty identifier.
            this.ImportData("");
        }

        /// <summary>
        /// 草稿新增
        /// </summary>
        /// <param name="sender">发出者</param>
        /// <param name="e">路由参数事件</param>
        private void JbtDraftNew_Click(object sender, RoutedEventArgs e)
        {
            // The draft action only shows a message and changes nothing.
            FileVerification.WPFBase.UserControls.TipMessage.Show("", "该功能暂时屏蔽！");
        }

        /// <summary>
        /// 导出按钮
        /// </summary>
        /// <param name="sender">发出者</param>
        /// <param name="e">路由事件参数</param>
        private void Jbt_BtnExport_Click(object sender, RoutedEventArgs e)
        {
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Filter = "ZIP文件(*.zip)|*.zip";
            var vm = this.DataContext as JsbContentEditViewModel;
            // The suggested zip name is the selected chapter's display name.
            dialog.FileName = vm.SelectChapter.DisplayName;
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                // Export builds the package in its own GUID-named temporary folder before zipping
                // it to the chosen path.
                var tempDir = AppDomain.CurrentDomain.BaseDirectory + @"JbtTempFileDir\" + Guid.NewGuid().ToString();
                Directory.CreateDirectory(tempDir);
                var jsons = new List<SwAndJsInfo>();
                var json = new SwAndJsInfo();
                json.Content = vm.SelectChapter.ContentInfo.Value;
                if (!string.IsNullOrEmpty(vm.SelectChapter.ImageInfo.Value))
                {
                    // Each image entry is copied from the project's ChapterImages folder to the
                    // same relative path inside the temporary folder, creating subfolders such as
                    // JBTIMAGES as needed.
                    foreach (var item in vm.SelectChapter.ImageInfo.Value.Split('|'))
                    {
                        var srcFileName = $"{vm.CurrentProjectInfo.BaseDir}" + @"\ChapterImages\" + item;
                        var distFileName = Path.Combine(tempDir, item);
                        var distDir = Path.GetDirectoryName(distFileName);
                        if (!Directory.Exists(distDir))
                        {
                            Directory.CreateDirectory(distDir);
                        }
                        FileHelper.FileCopy(srcFileName, distFileName);
                    }
                    // Images keeps the original relative names. On import they are resolved
                    // against the extraction folder, which gives the round trip with the zip
                    // branch of ImportData.
                    json.Images = vm.SelectChapter.ImageInfo.Value;
                }
                jsons.Add(json);
                var jsonFileName = Path.Combine(tempDir, @"SwAndJsInfo.json");
                // The JSON file is a list holding just the selected chapter, in the same
                // SwAndJsInfo.json layout that the zip import reads.
                JsonHelper.SerializeToFile(jsons, jsonFileName);
                ZipHelper.ZipFiles(tempDir, dialog.FileName, true);
                FileVerification.WPFBase.UserControls.MessageBoxX.Info("导出文件成功!");
            }
        }
        #endregion

        #region 自定义粘贴
        /// <summary>
        /// 自定义粘贴
        /// </summary>
        /// <param name="sender">发出者</param>
        /// <param name="e">路由参数事件</param>
        private void CustomCommandBinding_Executed_1(object sender, ExecutedRoutedEventArgs e)
        {

            // Only text is pasted; any other clipboard content is ignored, so the custom paste
            // inserts plain text and never formatting or images.
            if (Clipboard.ContainsText())
            {
                //获取剪贴板内容
                string s = Clipboard.GetText();
                //判断剪贴板内容是否为空，为空则不进行操作
                if (!string.IsNullOrEmpty(s))
                {
                    //将剪贴板内容赋值为当前选中内容
                    this.txtContent.Selection.Text = s;
                    //获取粘贴后的光标位置，将光标放置到粘贴文本的末尾
                    this.txtContent.Selection.Select(this.txtContent.Selection.End, this.txtContent.Selection.End);
                }
            }
        }
        #endregion
    }
}
