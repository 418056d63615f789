/*
 * Code-behind for a chapter editor view. A tree of chapter entries drives a plain-text editor and
 * an image strip for whichever chapter is selected. An import routine turns a Word or PDF file,
 * page by page, into chunks of text plus image files, and hands the chunk list to the view model.
 * A find routine walks the editor text and then moves on to other chapters that contain the
 * keyword. Every handler reaches the view model through DataContext. The handlers share the
 * delayTask helper, the pointerplace search cursor and the pageNumberList filter. Event-aggregator
 * messages can reselect a chapter from outside the view.
 */
using Caliburn.Micro;
using FileVerification.Business;
using FileVerification.Business.Messenger;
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
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml;
using Xceed.Wpf.Toolkit;

namespace FileVerification.WPF.Bid.Views
{
    /// <summary>
    /// JsbContentEditOldView.xaml 的交互逻辑
    /// </summary>
    public partial class JsbContentEditOldView : UserControl, IHandle<MessengerObj>
    {
        /// <summary>
        /// 事件聚合接口
        /// </summary>
        IEventAggregator eventAggregator = null;

        /// <summary>
        /// 延时执行任务
        /// </summary>
        DelayTask delayTask = new DelayTask(50);

        /// <summary>
        /// Formatter for the Xceed rich text box, so its Text property reads and writes the
        /// document as plain text with no markup or formatting kept.
        /// </summary>
        public class SimpleTextFormatter : ITextFormatter
        {
            /// <summary>
            /// A TextRange over the whole FlowDocument ends with the final paragraph's line break,
            /// so that trailing newline is cut off to return only what the user typed.
            /// </summary>
            public string GetText(FlowDocument document)
            {
                //去掉末尾换行符
                return Helper.TrimEnd(new TextRange(document.ContentStart, document.ContentEnd).Text, Environment.NewLine);
            }

            /// <summary>
            /// Assigning TextRange.Text replaces the whole document with a single run of the given
            /// text.
            /// </summary>
            public void SetText(FlowDocument document, string text)
            {
                new TextRange(document.ContentStart, document.ContentEnd).Text = text;
            }
        }

        public JsbContentEditOldView()
        {
            // Built before InitializeComponent so that pageNumberList is ready before any
            // XAML-triggered handler runs. The list holds a newline and several dash variants of
            // the first-page marker, which ImportClick checks against each page's text.
            pageNumberList = new List<string>
            {
                Environment.NewLine,
                "-第1页-",
                "–第1页-",
                "--第1页-",
                "-–第1页-",
                "–第1页--"
            };//要剔除的页码

            InitializeComponent();
            // Without this formatter, the editor's Text property would not be plain text, and the
            // string searches and replacements on txtContent.Text further down would not line up
            // with what is shown.
            txtContent.TextFormatter = new SimpleTextFormatter();

            eventAggregator = IoC.Get<IEventAggregator>();
            // Handle is invoked on whatever thread publishes the message, which is why it marshals
            // its UI work through the Dispatcher.
            eventAggregator.SubscribeOnPublishedThread(this);

            // Unsubscribing on unload stops a view that has left the visual tree from reacting to
            // later chapter messages.
            Unloaded += (a, b) =>
            {
                eventAggregator.Unsubscribe(this);
            };
        }

        /// <summary>
        /// Adapter for Caliburn.Micro's asynchronous handler contract; it runs the synchronous
        /// Handle and reports completion at once.
        /// </summary>
        public System.Threading.Tasks.Task HandleAsync(MessengerObj message, System.Threading.CancellationToken cancellationToken) { Handle(message); return System.Threading.Tasks.Task.CompletedTask; }

        /// <summary>
        /// Only messages named "Sw" are acted on, and their Value is expected to be the SwAndJsInfo
        /// chapter to show. Any other message name is ignored.
        /// </summary>
        public void Handle(MessengerObj message)
        {
            if (message.Name.ToString() == "Sw")
            {
                SwAndJsInfo chapter = message.Value as SwAndJsInfo;
                // The selection is deferred through delayTask and then run on the UI thread via
                // Dispatcher.Invoke, so the tree control is only touched from the thread that owns
                // it.
                delayTask.RunDelay(() =>
                {
                    Dispatcher.Invoke(() =>
                    {
                        tvChapter.SelectObject(chapter);
                    });
                });
            }
        }

        private void TextBlock_RequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            // Marking the request handled stops the enclosing scroll viewer from jumping to a
            // TextBlock whenever it asks to be brought into view.
            e.Handled = true;
        }

        /// <summary>
        /// 选中节点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tvChapter_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Rebuilds the right-hand side for the newly selected chapter. It resets scroll
            // positions, clears the image panel and refreshes every entry's edit state and display
            // name. It then creates a new image selector bound two-way to the chapter's
            // ImageInfo.Value, wires its callback to keep the editor text in step with image
            // operations, and shows the image count.
            scrollContent.ScrollToTop();

            //image loading begin
            this.pnlImage.Children.Clear();
            if (e.NewValue != null)
            {
                // A selection that is not a SwAndJsInfo, or a cleared selection, leaves the image
                // panel empty.
                SwAndJsInfo swAndJsInfo = e.NewValue as SwAndJsInfo;
                if (swAndJsInfo != null)
                {
                    var vm = this.DataContext as JsbContentEditOldViewModel;

                    // trueIndex only separates the first list entry from the rest.
                    int trueIndex = 0;

                    //设置编辑模式
                    foreach (var item in vm.JsbList)
                    {
                        // The first entry in JsbList is always left out of name editing, and every
                        // other entry is switched into it. DisplayName is reset from
                        // NameInfo.Value, so any display text not written back to NameInfo is
                        // replaced.
                        item.IsNameEditing = trueIndex == 0 ? false : true;
                        trueIndex++;

                        //更新显示名称
                        item.DisplayName = item.NameInfo.Value;
                    }

                    // The selector works on ImageInfo.Value through this binding. Image add,
                    // change and remove operations in the selector therefore write back into the
                    // chapter model, and the count text further down reads that same value.
                    Binding imageBinding = new Binding();
                    imageBinding.Source = swAndJsInfo.ImageInfo;
                    imageBinding.Path = new PropertyPath("Value");
                    imageBinding.Mode = BindingMode.TwoWay;

                    // The image width follows the visible scroll area minus a 60-pixel margin,
                    // with 200 as the minimum. For example, an ActualWidth of 300 gives 240 wide
                    // and 168 high, while an ActualWidth of 200 gives 140, which is raised to 200
                    // with height 140.
                    double width = scrollImage.ActualWidth - 60;
                    if (width < 200)
                    {
                        width = 200;
                    }
                    double height = width * 0.7;

                    // Picks which marker string to look for in the project name: one for bz3
                    // templates and another for all other template types.
                    string pbbfStr = vm.CurrentProjectInfo.TemplateFileType == TemplateFileType.bz3 ? "编标指导" : "编标说明";

                    // True only when some project field with the project-name code has a non-empty
                    // value containing that marker string. The result is passed to the selector's
                    // constructor.
                    bool isBzOrBbsm = vm.CurrentProjectInfo.ProjectInfoList.Any(x => { return x.WordFieldName == ET001005Config.ProjNameCode && !string.IsNullOrEmpty(x.Value) && x.Value.Contains(pbbfStr); });

                    ImageSelectorGroup imageSelectorGroup = new ImageSelectorGroup(
                         vm.ProjectEditInfo.BaseDir + @"Image\", isBzOrBbsm, true, width, height, swAndJsInfo.Idx, 250, true, true, false);

                    // Callback raised by the selector after each image operation. Image file names
                    // in the editor text stand in for the images themselves, so each operation
                    // edits, highlights or removes the matching name in the text.
                    imageSelectorGroup.AfterImageOperateEvent = o =>
                    {
                        // ImageOperatePara: OldFileName, NewFileName, Operate[Add=1,Update=2,Remove=3]

                        if (o.Operate == ImageSelectorGroup.ImageOperate.Add)
                        {
                            // For an added image, only the file name (not the directory) is
                            // written into the text.
                            var cp = txtContent.CaretPosition;
                            string fileName = Path.GetFileName(o.NewFileName);

                            string strNew = fileName;
                            // Prefixing a newline keeps the image name on its own line when the
                            // text does not already end with one. Empty text gets the bare name.
                            if (!string.IsNullOrEmpty(txtContent.Text) && !txtContent.Text.EndsWith(Environment.NewLine))
                            {
                                strNew = Environment.NewLine + strNew;
                            }

                            // A caret offset above zero means the caret is somewhere inside the
                            // document, so the name goes at the caret. A caret at the very start
                            // falls back to appending at the end, so the name does not end up in
                            // front of existing text.
                            if (txtContent.Document.ContentStart.GetOffsetToPosition(cp) > 0)
                            {
                                cp.InsertTextInRun(strNew);
                            }
                            else
                            {
                                txtContent.AppendText(strNew);
                            }

                            // Walks the document's context positions until one whose following run
                            // text contains the file name, then selects that span in blue. A name
                            // split across two runs is not found this way, and only its first
                            // occurrence in the document is highlighted.
                            if (!string.IsNullOrEmpty(txtContent.Text) && txtContent.Text.Contains(fileName))
                            {
                                for (var pointer = txtContent.Document.ContentStart;
                                                 pointer.CompareTo(txtContent.Document.ContentEnd) <= 0;
                                                 pointer = pointer.GetNextContextPosition(LogicalDirection.Forward))
                                {
                                    // ContentEnd has no run after it, so the loop stops there
                                    // rather than reading past the document.
                                    if (pointer.CompareTo(txtContent.Document.ContentEnd) == 0)
                                    {
                                        //匹配居然匹配到末尾，返回
                                        break;
                                    }
                                    // GetTextInRun returns only the text from the pointer to the
                                    // end of the current run. The index found is therefore an
                                    // offset within that run.
                                    int index = pointer.GetTextInRun(LogicalDirection.Forward).IndexOf(fileName);

                                    if (index >= 0)
                                    {
                                        // Moves the pointer to the start of the match. Because the
                                        // pointer variable is also the loop variable, the break
                                        // right after it is needed to stop walking from the match
                                        // position.
                                        pointer = pointer.GetPositionAtOffset(index);

                                        if (pointer != null)
                                        {
                                            // The end of the selection is the match start plus the
                                            // name length. For "005.jpg" this is 7 positions past
                                            // the start.
                                            var textRangeEnd = pointer.GetPositionAtOffset(fileName.Length);
                                            this.txtContent.Focus();
                                            this.txtContent.CaretPosition = pointer;
                                            this.txtContent.Selection.Select(pointer, textRangeEnd);
                                            this.txtContent.SelectionBrush = new SolidColorBrush(Colors.Blue);
                                            break;
                                        }
                                    }
                                }

                                // Focus goes back to the image selector after the highlight, so
                                // further image operations still reach it, while the editor
                                // selection stays visible.
                                imageSelectorGroup.Focus();
                            }
                        }
                        else if (o.Operate == ImageSelectorGroup.ImageOperate.Change)
                        {
                            // A changed image swaps the old file name for the new one in the text.
                            // If the old name is not present, the new name is inserted the same
                            // way an added image is.
                            string fileNameOld = Path.GetFileName(o.OldFileName);
                            string fileNameNew = Path.GetFileName(o.NewFileName);

                            if (!string.IsNullOrEmpty(txtContent.Text) && txtContent.Text.Contains(fileNameOld))
                            {
                                // String.Replace changes every occurrence of the old name, not
                                // just the first one.
                                txtContent.Text = txtContent.Text.Replace(fileNameOld, fileNameNew);
                            }
                            else
                            {
                                var cp = txtContent.CaretPosition;
                                var strNew = fileNameNew;
                                if (!string.IsNullOrEmpty(txtContent.Text) && !txtContent.Text.EndsWith(Environment.NewLine))
                                {
                                    strNew = Environment.NewLine + strNew;
                                }

                                if (txtContent.Document.ContentStart.GetOffsetToPosition(cp) > 0)
                                {
                                    cp.InsertTextInRun(strNew);
                                }
                                else
                                {
                                    txtContent.AppendText(strNew);
                                }
                            }

                            // The new name is then highlighted with the same run-by-run walk used
                            // for added images.
                            if (!string.IsNullOrEmpty(txtContent.Text) && txtContent.Text.Contains(fileNameNew))
                            {
                                for (var pointer = txtContent.Document.ContentStart;
                                                 pointer.CompareTo(txtContent.Document.ContentEnd) <= 0;
                                                 pointer = pointer.GetNextContextPosition(LogicalDirection.Forward))
                                {
                                    if (pointer.CompareTo(txtContent.Document.ContentEnd) == 0)
                                    {
                                        //匹配居然匹配到末尾，返回
                                        break;
                                    }
                                    int index = pointer.GetTextInRun(LogicalDirection.Forward).IndexOf(fileNameNew);

                                    if (index >= 0)
                                    {
                                        pointer = pointer.GetPositionAtOffset(index);

                                        if (pointer != null)
                                        {
                                            var textRangeEnd = pointer.GetPositionAtOffset(fileNameNew.Length);
                                            this.txtContent.Focus();
                                            this.txtContent.CaretPosition = pointer;
                                            this.txtContent.Selection.Select(pointer, textRangeEnd);
                                            this.txtContent.SelectionBrush = new SolidColorBrush(Colors.Blue);
                                            break;
                                        }
                                    }
                                }

                                imageSelectorGroup.Focus();
                            }
                        }
                        else if (o.Operate == ImageSelectorGroup.ImageOperate.Delete)
                        {
                            // Removing an image deletes its name from the text. The name together
                            // with its following newline is removed when that pair exists, so no
                            // blank line is left behind; otherwise the bare name is removed.
                            string fileName = Path.GetFileName(o.OldFileName);

                            if (!string.IsNullOrEmpty(txtContent.Text) && txtContent.Text.Contains(fileName))
                            {
                                string strText = fileName + Environment.NewLine;

                                // Both branches use String.Replace, so every occurrence of the
                                // chosen string is deleted.
                                if (txtContent.Text.Contains(strText))
                                {
                                    txtContent.Text = txtContent.Text.Replace(strText, "");
                                }
                                else
                                {
                                    txtContent.Text = txtContent.Text.Replace(fileName, "");
                                }
                            }
                        }
                        else if (o.Operate == ImageSelectorGroup.ImageOperate.Clicked)
                        {
                            // A click on an image only highlights its name in the text if present;
                            // the text itself is left unchanged.
                            string fileName = Path.GetFileName(o.OldFileName);
                            if (!string.IsNullOrEmpty(txtContent.Text) && txtContent.Text.Contains(fileName))
                            {
                                for (var pointer = txtContent.Document.ContentStart;
                                                 pointer.CompareTo(txtContent.Document.ContentEnd) <= 0;
                                                 pointer = pointer.GetNextContextPosition(LogicalDirection.Forward))
                                {
                                    if (pointer.CompareTo(txtContent.Document.ContentEnd) == 0)
                                    {
                                        //匹配居然匹配到末尾，返回
                                        break;
                                    }
                                    int index = pointer.GetTextInRun(LogicalDirection.Forward).IndexOf(fileName);

                                    if (index >= 0)
                                    {
                                        pointer = pointer.GetPositionAtOffset(index);

                                        if (pointer != null)
                                        {
                                            var textRangeEnd = pointer.GetPositionAtOffset(fileName.Length);
                                            this.txtContent.Focus();
                                            this.txtContent.CaretPosition = pointer;
                                            this.txtContent.Selection.Select(pointer, textRangeEnd);
                                            this.txtContent.SelectionBrush = new SolidColorBrush(Colors.Blue);
                                            break;
                                        }
                                    }
                                }

                                imageSelectorGroup.Focus();
                            }
                        }

                        // The count is the number of '|'-separated entries in ImageInfo.Value. For
                        // example, "a.jpg|b.jpg" gives 2, and an empty or null value gives 0.
                        txtImageCount.Text = "图片数" + (string.IsNullOrEmpty(swAndJsInfo.ImageInfo.Value) ? 0 : swAndJsInfo.ImageInfo.Value.Split('|').Count());
                    };

                    // The binding is attached after the callback is set and before the control is
                    // added to the panel.
                    imageSelectorGroup.SetBinding(ImageSelectorGroup.ImageUrisProperty, imageBinding);

                    this.pnlImage.Children.Add(imageSelectorGroup);

                    // Initial count for the newly selected chapter; the callback above refreshes
                    // it after each image operation.
                    txtImageCount.Text = "图片数" + (string.IsNullOrEmpty(swAndJsInfo.ImageInfo.Value) ? 0 : swAndJsInfo.ImageInfo.Value.Split('|').Count());

                    scrollImage.ScrollToTop();
                }
            }
        }

        #region chapter operate

        /// <summary>
        /// 添加叶子节点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnAddLeaf_Click(object sender, RoutedEventArgs e)
        {
            // The button's Tag carries the row identifier passed to the view model; a null Tag is
            // passed on as null.
            var btnAdd = sender as FButton;

            (this.DataContext as JsbContentEditOldViewModel).AddChapter(btnAdd.Tag?.ToString());
        }

        /// <summary>
        /// 删除节点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnAddNoLeaf_Click(object sender, RoutedEventArgs e)
        {
            // This handler calls DeleteChapter with the button's Tag as the row identifier.
            var btnAdd = sender as FButton;

            (this.DataContext as JsbContentEditOldViewModel).DeleteChapter(btnAdd.Tag?.ToString());
        }

        /// <summary>
        /// 进入编辑名称
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBlock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only a double click enters name editing, and only when a chapter is selected and the
            // view model's IsEnabled check accepts its Idx.
            if (e.ClickCount == 2)
            {
                var vm = this.DataContext as JsbContentEditOldViewModel;
                if (vm.SelectChapter != null)
                {
                    if(! vm.IsEnabled(new List<Object> { vm.SelectChapter.Idx }))
                    {
                        return;
                    }
                    vm.SelectChapter.IsNameEditing = true;
                }
            }
        }

        //是进入编辑模式后自动获取焦点
        private void TextBox_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Bound to the name TextBox's IsEnabled changes. Becoming enabled means editing has
            // started, and becoming disabled means editing has ended.
            var textBox = sender as System.Windows.Controls.TextBox;
            var newValue = e.NewValue;
            if (newValue is bool && (bool)newValue)
            {
                // Focus is requested only for a non-empty TextBox. It is deferred through
                // delayTask and the Dispatcher so that it happens after the enabling change is
                // complete.
                if (!string.IsNullOrEmpty(textBox.Text))
                {
                    delayTask.RunDelay(() =>
                    {
                        Dispatcher.Invoke(() =>
                        {
                            textBox.Focus();
                        });
                    });
                }
            }
            else
            {
                // On leaving edit mode, the typed text is copied to the DisplayName of the view
                // model's SelectChapter, not to the item the TextBox itself belongs to.
                var vm = this.DataContext as JsbContentEditOldViewModel;
                if (vm.SelectChapter != null)
                {
                    vm.SelectChapter.DisplayName = textBox.Text;
                }
            }
        }
        /// <summary>
        /// Focusing a chapter's name box makes that chapter the selected one, which in turn drives
        /// the tree selection logic above.
        /// </summary>
        private void TextBox_GotFocus_1(object sender, RoutedEventArgs e)
        {
            var textBox = sender as System.Windows.Controls.TextBox;

            var vm = this.DataContext as JsbContentEditOldViewModel;

            // The TextBox Tag holds the chapter Idx, converted with ToSafeString before it is
            // compared.
            var idx = textBox.Tag.ToSafeString();
            delayTask.RunDelay(() =>
            {
                Dispatcher.Invoke(() =>
                {
                    // The first JsbList entry with a matching Idx becomes SelectChapter, or null
                    // when none matches.
                    vm.SelectChapter = vm.JsbList.FirstOrDefault(x => x.Idx == idx);
                });
            });
        }
        #endregion

        #region content operate

        /// <summary>
        /// 从word中导入文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnImportFile_Click(object sender, RoutedEventArgs e)
        {
            var btnSw = sender as FButton;

            // The Tag of the clicked button is passed as the row id, so a single row can be
            // imported into.
            ImportClick(btnSw?.Tag.ToString());
        }

        /// <summary>
        /// 导入文件
        /// </summary>
        /// <param name="rowId">行id</param>
        private void ImportClick(string rowId)
        {
            // Lets the user pick a file, checks its extension against the dialog filter, and then
            // runs the import under a cancellable progress form. Word and PDF pages are turned
            // into text with image-name placeholders plus greyscale JPEG files. Text is
            // accumulated until it passes 20000 by Helper.GetTextLength, then cut into chunks that
            // each carry the images named in them. The chunk list goes to the view model for
            // rowId.
            System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();
            openFileDialog.Title = "导入文件";
            openFileDialog.Filter = "所有文件（*.*）|*.*|word文件（*.docx）|*.docx|Pdf文件（*.pdf）|*.pdf";
            // FilterIndex is 1-based, so 2 preselects the .docx entry of the filter.
            openFileDialog.FilterIndex = 2;
            openFileDialog.RestoreDirectory = true;
            if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string filePath = openFileDialog.FileName;

                // The extension is checked against the same filter string that the dialog shows.
                if (!FileHelper.CheckExtension(filePath, openFileDialog.Filter))
                {
                    MessageBoxX.Warning("请导入格式正确的文件!", null);
                    return;
                }

                // The progress form exposes IsCancel, which every loop below polls so the user can
                // stop between pages and images.
                SubBaseForm subBaseForm = new SubBaseForm("正在扫描导入文件", true);
                DelegateHasParmAndNonReturn delegateHasParmAndNonReturn = new DelegateHasParmAndNonReturn(p =>
                {
                    // The whole import runs inside Dispatcher.Invoke, so it executes on the UI
                    // thread; the delegate itself is started by HasParmAndNonReturnMethod further
                    // down.
                    Dispatcher.Invoke(() =>
                    {
                        var vm = this.DataContext as JsbContentEditOldViewModel;
                        string directory = AppDomain.CurrentDomain.BaseDirectory;
                        string name = @"Image\";
                        // A new GUID folder under the application's Image directory holds this
                        // import's extracted images, so names like 001.jpg from different imports
                        // do not collide.
                        string filePath_ = directory + name + Guid.NewGuid().ToString();
                        int imageCount = 0;
                        string contentNext = "";
                        List<string> imgPath = new List<string>();
                        List<SwAndJsInfo> resultList = new List<SwAndJsInfo>();

                        // Both branches below leave their results in contentNext (text carried
                        // over to the next page), imgPath (saved images not yet assigned to a
                        // chunk) and resultList (completed chunks).
                        if (FileHelper.IsPdfFile(filePath))
                        {
                            using (Aspose.Pdf.Document doc = new Aspose.Pdf.Document(filePath))
                            {
                                // imgIndexCount numbers the saved images across the whole
                                // document, starting at 1.
                                var imgIndexCount = 1;
                                var totalCount = doc.Pages.Count;
                                foreach (Aspose.Pdf.Page page in doc.Pages)
                                {
                                    // A cancel request stops the page loop. Any chunks built so
                                    // far are dropped, because the code after the loops returns
                                    // without importing.
                                    if (subBaseForm.IsCancel)
                                    {
                                        break;
                                    }

                                    var pageImageCount = 0;

                                    subBaseForm.SetDisplayText(string.Concat("开始获取第", page.Number, "/", totalCount, "页的图片"));
                                    // tmpIndex keeps this page's first image number, so the
                                    // placement loop below can hand out the same names to the
                                    // page's images.
                                    var tmpIndex = imgIndexCount;
                                    foreach (Aspose.Pdf.XImage image in page.Resources.Images)
                                    {
                                        if (subBaseForm.IsCancel)
                                        {
                                            break;
                                        }

                                        // Small JPEG images (under 50 pixels in either direction)
                                        // are skipped. The placement loop applies the identical
                                        // test, so both loops count the same kept images and their
                                        // numbers stay paired.
                                        if (image.FilterType == Aspose.Pdf.ImageFilterType.Jpeg && (image.Width < 50 || image.Height < 50))
                                        {
                                            //过滤掉某些图片
                                            continue;
                                        }
                                        pageImageCount++;

                                        // More than 100 kept images on one page, or more than 250
                                        // in the whole file, aborts the import with an exception
                                        // carrying a message for the user.
                                        if (pageImageCount > 100)
                                        {
                                            throw new Exception("第" + page.Number + "页图片数量超过100，不允许导入,请检查该页！");
                                        }

                                        imageCount = imageCount + 1;
                                        if (imageCount > 250)
                                        {
                                            throw new Exception("图片数量超过250，不允许导入");
                                        }

                                        // Names are zero-padded to three digits and placed under
                                        // an Image subfolder. For example, imgIndexCount 7 gives
                                        // Image\007.jpg inside the import folder, and that
                                        // relative name is what appears in the text.
                                        var fileName = @"Image\" + imgIndexCount.ToString().PadLeft(3, '0') + ".jpg";
                                        string path = System.IO.Path.Combine(filePath_, fileName);
                                        imgIndexCount++;
                                        string dir = System.IO.Path.GetDirectoryName(path);
                                        if (!System.IO.Directory.Exists(dir))
                                        {
                                            System.IO.Directory.CreateDirectory(dir);
                                        }

                                        using (MemoryStream ms = new MemoryStream())
                                        {
                                            ms.Position = 0; ;

                                            image.Save(ms);

                                            using (System.Drawing.Bitmap tmpBitmap = new System.Drawing.Bitmap(System.Drawing.Image.FromStream(ms)))
                                            {
                                                // Each image is decoded from its saved stream,
                                                // passed through ConvertImageToGrayscale, and
                                                // written to disk as JPEG at the computed path. The
                                                // full path is then recorded in imgPath.
                                                using (MemoryStream newms = new MemoryStream(FileVerification.Business.TxFileUpdate.TxFileUpdateBase.ConvertImageToGrayscale(tmpBitmap, 90, 256000, false)))
                                                {
                                                    System.Drawing.Image newstream = System.Drawing.Image.FromStream(newms);

                                                    newstream.Save(path, System.Drawing.Imaging.ImageFormat.Jpeg);

                                                    newms.Close();
                                                    newms.Dispose();
                                                }
                                            }


                                        }
                                        
                                        imgPath.Add(path);
                                    }

                                    // A forced collection after each page's images releases the
                                    // bitmaps and streams created for them before the next page.
                                    System.GC.Collect();

                                    //在图片位置写入图片文件名
                                    Aspose.Pdf.ImagePlacementAbsorber placementAbsorber = new Aspose.Pdf.ImagePlacementAbsorber();
                                    // Writes each kept image's name as text at the top-left of its
                                    // placement, so the text extracted below contains the image
                                    // name where the image sits. The n-th kept placement on a page
                                    // is named after the n-th kept image saved for that page.
                                    page.Accept(placementAbsorber);
                                    foreach (Aspose.Pdf.ImagePlacement imagePlacement in placementAbsorber.ImagePlacements)
                                    {
                                        if (subBaseForm.IsCancel)
                                        {
                                            break;
                                        }

                                        if (imagePlacement.Image.FilterType == Aspose.Pdf.ImageFilterType.Jpeg && (imagePlacement.Image.Width < 50 || imagePlacement.Image.Height < 50))
                                        {
                                            //过滤掉某些图片
                                            continue;
                                        }

                                        //获取图片的坐标
                                        double imagex = imagePlacement.Rectangle.LLX;
                                        double imagey = imagePlacement.Rectangle.URY;
                                        var placementName = @"Image\" + tmpIndex.ToString().PadLeft(3, '0') + ".jpg";
                                        tmpIndex++;
                                        //实例化文本对象
                                        Aspose.Pdf.Text.TextFragment textFragment1 = new Aspose.Pdf.Text.TextFragment(placementName);
                                        textFragment1.Position = new Aspose.Pdf.Text.Position(imagex, imagey);
                                        textFragment1.TextState.Font = Aspose.Pdf.Text.FontRepository.FindFont("FangSong_GB2312");
                                        new Aspose.Pdf.Text.TextBuilder(page).AppendText(textFragment1);
                                    }

                                    // Text is extracted after the names are added, so the result
                                    // includes them.
                                    Aspose.Pdf.Text.TextAbsorber absorber = new Aspose.Pdf.Text.TextAbsorber();
                                    page.Accept(absorber);

                                    var pdfText = absorber.Text.TrimStart();
                                    if (!string.IsNullOrEmpty(pdfText))
                                    {
                                        //剔除word域码
                                        string dmPattern = @"[←].*?[>]";
                                        // Removes every span from a '←' up to the next '>',
                                        // non-greedy, which is the field-code cleanup that the
                                        // comment above refers to.
                                        pdfText = System.Text.RegularExpressions.Regex.Replace(pdfText, dmPattern, "", System.Text.RegularExpressions.RegexOptions.Compiled);


                                    }

                                    //不为空就是到分段页码的整章了
                                    if (pdfText.Contains(Environment.NewLine))
                                    {
                                        // Splitting on both newline characters leaves empty
                                        // entries between "\r" and "\n". The last entry is
                                        // therefore the text after the final newline, which is
                                        // dropped when it is a single page marker made of dashes,
                                        // a page number and the page word.
                                        var pdfTextList = pdfText.Split(Environment.NewLine.ToCharArray());
                                        if (Regex.IsMatch(Helper.TrimAll(pdfTextList.Last()), @"^-第\d+页-$"))
                                        {
                                            pdfText = Helper.TrimEnd(pdfText, Environment.NewLine + pdfTextList.Last());
                                        }
                                    }

                                    // Each pageNumberList entry is applied as a regex anchored to
                                    // the whole string, with the entry itself as the replacement
                                    // text.
                                    foreach (var item in pageNumberList)
                                    {
                                        var pattern = @"^" + item + "$";
                                        var replacement = item;
                                        pdfText = System.Text.RegularExpressions.Regex.Replace(pdfText, pattern, replacement);
                                    }

                                    //替换缩进,方便后面替换成txtextensiontools中编辑器缩进
                                    if (!string.IsNullOrEmpty(pdfText))
                                    {
                                        // Any existing IndentChar is removed first so that,
                                        // afterwards, it appears only where the page had a line
                                        // break. Then "\r\n" and any lone "\r" each become one
                                        // IndentChar. For example, "A\r\nB\rC" becomes A, B and C
                                        // separated by IndentChar.
                                        pdfText = pdfText.Replace(FlowDocumentKey.IndentChar, string.Empty)
                                                         .Replace(Environment.NewLine, FlowDocumentKey.IndentChar)
                                                         .Replace("\r", FlowDocumentKey.IndentChar);

                                    }

                                    // The carried text is made to end with a break marker, so the
                                    // previous page's last line and this page's first line do not
                                    // run together.
                                    if (contentNext != null && !contentNext.EndsWith(FlowDocumentKey.IndentChar))
                                    {
                                        contentNext = contentNext + FlowDocumentKey.IndentChar;
                                    }
                                    //将下一段落的缩进前换行符和当前页最后内容拼接
                                    string content = string.IsNullOrWhiteSpace(pdfText) ? contentNext : string.IsNullOrWhiteSpace(contentNext) ? pdfText : contentNext + pdfText;

                                    // The chunk threshold is 20000 as measured by
                                    // Helper.GetTextLength. Below it the page text only grows the
                                    // carry. At or above it, one chunk is cut off the front and
                                    // the rest is carried.
                                    if (Helper.GetTextLength(content) > 20000)
                                    {
                                        if (!string.IsNullOrEmpty(content))
                                        {
                                            StringBuilder contentHtml = new StringBuilder();
                                            contentHtml.Append("<p>");
                                            contentHtml.Append(content);
                                            contentHtml.Append("</p>");

                                            // The text is written into a detached XML element, and
                                            // any failure is turned into a generic import error.
                                            // This check runs before any chunk is built from the
                                            // text.
                                            XmlNode node = new XmlDocument().CreateElement(XmlDefine.ImportFromWord_HtmlNode);
                                            try
                                            {
                                                XmlHelper.WriteNodeValue(node, content);
                                            }
                                            catch (Exception)
                                            {
                                                throw new Exception("导入过程错误");
                                            }
                                        }


                                        if (subBaseForm.IsCancel)
                                        {
                                            break;
                                        }

                                        // The chunk is added to the result list at once and filled
                                        // in below.
                                        SwAndJsInfo obj = new SwAndJsInfo();
                                        resultList.Add(obj);


                                        int trueLength = content.Length;

                                        // Shortens the cut point 100 characters at a time until
                                        // the prefix measures at most 20000. If GetTextLength
                                        // counted one per character, 20350 characters would step
                                        // through 20250, 20150 and 20050 to 19950, leaving a
                                        // 400-character carry.
                                        for (; Helper.GetTextLength(content.Substring(0, trueLength)) > 20000; trueLength = trueLength - 100) ;

                                        string content2 = content.Substring(0, trueLength);
                                        string nextContent = content.Substring(trueLength, content.Length - trueLength);

                                        // Splits on the characters '^', '<' and '>' to get the
                                        // last piece before the cut and the first piece after it.
                                        string content2LastText = content2.Split("^<>^".ToCharArray()).LastOrDefault();
                                        string nextContentFirstText = nextContent.Split("^<>^".ToCharArray()).FirstOrDefault();
                                        if (!string.IsNullOrEmpty(content2LastText) && !string.IsNullOrWhiteSpace(nextContentFirstText))
                                        {
                                            string imgJoin = content2LastText + nextContentFirstText;
                                            // If the two pieces joined form exactly the name of an
                                            // image saved in this import (for example "Image\0"
                                            // and "05.jpg" forming Image\005.jpg), the cut fell
                                            // inside that name. The second part is then moved back
                                            // into this chunk so the name stays whole.
                                            if (imgJoin.EndsWith(".jpg") && imgPath.Contains(System.IO.Path.Combine(filePath_, imgJoin)))
                                            {
                                                //被截断的图片名称合并到前一段
                                                content2 = content2 + nextContentFirstText;
                                                nextContent = Helper.ReplaceFirst(nextContent, nextContentFirstText, "");
                                            }
                                        }

                                        obj.Content = content2;

                                        contentNext = nextContent;

                                        //将图片合并到下一个分割段落
                                        if (imgPath.Count > 0)
                                        {
                                            // Every image whose file name appears in the chunk
                                            // moves from imgPath into the chunk's Images, joined
                                            // with '|'. Images whose names are still in the carry
                                            // stay for the next chunk.
                                            List<string> images = new List<string>();
                                            foreach (string item in imgPath.ToArray())
                                            {
                                                string imageName = Path.GetFileName(item);
                                                if (obj.Content.Contains(imageName))
                                                {
                                                    images.Add(item);
                                                    imgPath.Remove(item);
                                                }
                                            }
                                            obj.Images = string.Join("|", images);
                                        }
                                    }
                                    else
                                    {
                                        // Pages under the threshold only accumulate. Their images
                                        // stay in imgPath until a later chunk or the final chunk
                                        // names them.
                                        contentNext = content;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Word branch: the document is stripped of headers and footers, then
                            // split into single pages. Each supported image on a page is saved and
                            // its name is written into the page text as a new paragraph.
                            Aspose.Words.Document doc = new Aspose.Words.Document(filePath);
                            Aspose.Words.Layout.LayoutCollector lc = new Aspose.Words.Layout.LayoutCollector(doc);
                            //去除页眉页角
                            List<int> paraIndexList = new List<int>();
                            // Each top-level node of the document is handled as a Section.
                            foreach (Aspose.Words.Node node in doc)
                            {
                                Aspose.Words.Section section = (Aspose.Words.Section)node;
                                // All header and footer content is cleared from each section
                                // before pages are extracted, so page text is taken without it.
                                if (section.HeadersFooters.Count > 0) //设置区页眉页脚
                                {
                                    section.HeadersFooters.Clear();
                                }
                                section.HeadersFooters[Aspose.Words.HeaderFooterType.FooterPrimary]?.Remove();
                                //获取跨域段落
                                var children = section.GetChildNodes(Aspose.Words.NodeType.Paragraph, true);
                                foreach (Aspose.Words.Paragraph para in children)
                                {
                                    // Records, for each paragraph that runs over a page boundary,
                                    // the page indexes from its first page up to (but not
                                    // including) its last, each only once.
                                    var startPageIndexParagraph = lc.GetStartPageIndex(para);
                                    var endPageIndexParagraph = lc.GetEndPageIndex(para);
                                    if (startPageIndexParagraph != endPageIndexParagraph)
                                    {
                                        for (int j = startPageIndexParagraph; j < endPageIndexParagraph; j++)
                                        {
                                            if (!paraIndexList.Contains(j))
                                            {
                                                paraIndexList.Add(j);
                                            }
                                        }
                                    }
                                }
                            }

                            // fileIndex numbers saved images across the whole Word document,
                            // starting at 1, the same way imgIndexCount does for PDF.
                            int fileIndex = 1;

                            var totalCount = doc.PageCount;
                            for (int i = 0; i < totalCount; i++)
                            {
                                if (subBaseForm.IsCancel)
                                {
                                    break;
                                }

                                // Pages are extracted one at a time, and all text, image and limit
                                // handling below works on that single-page copy.
                                Aspose.Words.Document subDoc = doc.ExtractPages(i, 1);
                                Aspose.Words.DocumentBuilder builder = new Aspose.Words.DocumentBuilder(subDoc);

                                var pageImageCount = 0;
                                subBaseForm.SetDisplayText(string.Concat("开始获取第", (i + 1), "/", totalCount + 1, "页的图片"));
                                foreach (Aspose.Words.Drawing.Shape shape in subDoc.GetChildNodes(Aspose.Words.NodeType.Shape, true))
                                {
                                    if (subBaseForm.IsCancel)
                                    {
                                        break;
                                    }

                                    // Only shapes holding JPEG, PNG or BMP images are handled.
                                    // Limits are counted and an index is taken before conversion,
                                    // so an image that then fails inside the try block still
                                    // counts toward the 100 and 250 limits and uses up its number.
                                    if (shape.HasImage && (shape.ImageData.ImageType == Aspose.Words.Drawing.ImageType.Jpeg || shape.ImageData.ImageType == Aspose.Words.Drawing.ImageType.Png || shape.ImageData.ImageType == Aspose.Words.Drawing.ImageType.Bmp))
                                    {
                                        pageImageCount++;

                                        if (pageImageCount > 100)
                                        {
                                            throw new Exception("第" + (i + 1) + "页图片数量超过100，不允许导入,请检查该页！");
                                        }

                                        imageCount = imageCount + 1;
                                        if (imageCount > 250)
                                        {
                                            throw new Exception("图片数量超过250，不允许导入");
                                        }

                                        var fileName = @"Image\" + fileIndex.ToString().PadLeft(3, '0') + ".jpg";
                                        string path = System.IO.Path.Combine(filePath_, fileName);
                                        fileIndex++;
                                        string dir = System.IO.Path.GetDirectoryName(path);
                                        if (!System.IO.Directory.Exists(dir))
                                        {
                                            System.IO.Directory.CreateDirectory(dir);
                                        }

                                        using (MemoryStream ms = new MemoryStream())
                                        {
                                            ms.Position = 0;
                                            // Any failure while decoding, converting or saving an
                                            // image is swallowed. That image is then neither added
                                            // to imgPath nor written into the text.
                                            shape.ImageData.Save(ms);
                                            try
                                            {
                                                using (System.Drawing.Bitmap tmpBitmap = new System.Drawing.Bitmap(System.Drawing.Image.FromStream(ms)))
                                                {
                                                    using (MemoryStream newms = new MemoryStream(FileVerification.Business.TxFileUpdate.TxFileUpdateBase.ConvertImageToGrayscale(tmpBitmap, 90, 256000, false)))
                                                    {
                                                        System.Drawing.Image newstream = System.Drawing.Image.FromStream(newms);

                                                        newstream.Save(path, System.Drawing.Imaging.ImageFormat.Jpeg);

                                                        newms.Close();
                                                        newms.Dispose();
                                                    }
                                                }

                                                // The path is recorded only after the file was
                                                // written. The name is then placed in a new
                                                // paragraph at the shape's position, so the page
                                                // text carries the image name where the image was.
                                                imgPath.Add(path);
                                                builder.MoveTo(shape);
                                                builder.InsertParagraph().AppendChild(new Aspose.Words.Run(subDoc, fileName));
                                            }
                                            catch
                                            {

                                            }
                                        }


                                    }
                                }

                                System.GC.Collect();

                                // The single page is exported as plain text and then goes through
                                // the same field-code, page-marker and line-break handling as the
                                // PDF branch.
                                string pdfText = subDoc.ToString(Aspose.Words.SaveFormat.Text).TrimStart();
                                if (!string.IsNullOrEmpty(pdfText))
                                {
                                    //剔除word域码
                                    string dmPattern = @"[←].*?[>]";
                                    pdfText = System.Text.RegularExpressions.Regex.Replace(pdfText, dmPattern, "", System.Text.RegularExpressions.RegexOptions.Compiled);


                                }

                                foreach (var item in pageNumberList)//去掉\n，剔除页码
                                {
                                    var pattern = @"^" + item + "$";
                                    var replacement = item;
                                    pdfText = System.Text.RegularExpressions.Regex.Replace(pdfText, pattern, replacement);

                                }

                                //替换缩进,方便后面替换成txtextensiontools中编辑器缩进
                                if (!string.IsNullOrEmpty(pdfText))
                                {
                                    pdfText = pdfText.Replace(FlowDocumentKey.IndentChar, string.Empty)
                                                     .Replace(Environment.NewLine, FlowDocumentKey.IndentChar)
                                                     .Replace("\r", FlowDocumentKey.IndentChar);

                                }


                                // Unlike the PDF branch, an extra break marker is added only when
                                // the carry ends with an image name or with a break marker
                                // already. In the second case it ends with two markers.
                                if (contentNext != null)
                                {
                                    if (contentNext.EndsWith(".jpg") || contentNext.EndsWith(FlowDocumentKey.IndentChar))
                                    {
                                        contentNext = contentNext + FlowDocumentKey.IndentChar;
                                    }
                                }


                                //将下一段落的缩进前换行符和当前页最后内容拼接
                                string content = string.IsNullOrWhiteSpace(pdfText) ? contentNext : string.IsNullOrWhiteSpace(contentNext) ? pdfText : contentNext + pdfText;

                                // The same threshold, validation, cutting, name-repair and
                                // image-assignment steps as in the PDF branch.
                                if (Helper.GetTextLength(content) > 20000)
                                {
                                    if (!string.IsNullOrEmpty(content))
                                    {
                                        StringBuilder contentHtml = new StringBuilder();
                                        contentHtml.Append("<p>");
                                        contentHtml.Append(content);
                                        contentHtml.Append("</p>");

                                        XmlNode node = new XmlDocument().CreateElement(XmlDefine.ImportFromWord_HtmlNode);
                                        try
                                        {
                                            XmlHelper.WriteNodeValue(node, content);
                                        }
                                        catch (Exception)
                                        {
                                            throw new Exception("导入过程错误");
                                        }
                                    }

                                    SwAndJsInfo obj = new SwAndJsInfo();
                                    resultList.Add(obj);


                                    int trueLength = content.Length;

                                    for (; Helper.GetTextLength(content.Substring(0, trueLength)) > 20000; trueLength = trueLength - 100) ;

                                    string content2 = content.Substring(0, trueLength);
                                    string nextContent = content.Substring(trueLength, content.Length - trueLength);

                                    string content2LastText = content2.Split("^<>^".ToCharArray()).LastOrDefault();
                                    string nextContentFirstText = nextContent.Split("^<>^".ToCharArray()).FirstOrDefault();
                                    if (!string.IsNullOrEmpty(content2LastText) && !string.IsNullOrWhiteSpace(nextContentFirstText))
                                    {
                                        string imgJoin = content2LastText + nextContentFirstText;
                                        if (imgJoin.EndsWith(".jpg") && imgPath.Contains(System.IO.Path.Combine(filePath_, imgJoin)))
                                        {
                                            //被截断的图片名称合并到前一段
                                            content2 = content2 + nextContentFirstText;
                                            nextContent = Helper.ReplaceFirst(nextContent, nextContentFirstText, "");
                                        }
                                    }


                                    obj.Content = content2;

                                    contentNext = nextContent;

                                    //将图片合并到下一个分割段落
                                    if (imgPath.Count > 0)
                                    {
                                        List<string> images = new List<string>();
                                        foreach (string item in imgPath.ToArray())
                                        {
                                            string imageName = System.IO.Path.GetFileName(item);
                                            if (obj.Content.Contains(imageName))
                                            {
                                                images.Add(item);
                                                imgPath.Remove(item);
                                            }
                                        }
                                        obj.Images = string.Join("|", images);
                                    }
                                }
                                else
                                {
                                    // Under the threshold, the accumulated text is carried, and it
                                    // is still checked through the same XML write, with the same
                                    // error on failure.
                                    contentNext = content;

                                    if (!string.IsNullOrEmpty(contentNext))
                                    {
                                        StringBuilder contentHtml = new StringBuilder();
                                        contentHtml.Append("<p>");
                                        contentHtml.Append(content);
                                        contentHtml.Append("</p>");

                                        XmlNode node = new XmlDocument().CreateElement(XmlDefine.ImportFromWord_HtmlNode);
                                        try
                                        {
                                            XmlHelper.WriteNodeValue(node, contentNext);
                                        }
                                        catch (Exception)
                                        {
                                            throw new Exception("导入过程错误");
                                        }
                                    }
                                }
                            }
                        }

                        // A cancel request anywhere above ends the import with nothing handed to
                        // the view model.
                        if (subBaseForm.IsCancel)
                        {
                            return;
                        }

                        // Whatever is still carried becomes the final chunk, with the images whose
                        // names appear in it. When no saved image is left unassigned, its Images
                        // is left unset. Images whose names are in no chunk are not attached to
                        // any chunk.
                        SwAndJsInfo lastObj = new SwAndJsInfo();
                        lastObj.Content = contentNext;
                        if (imgPath.Count > 0)
                        {
                            List<string> images = new List<string>();
                            foreach (string item in imgPath.ToArray())
                            {
                                string imageName = Path.GetFileName(item);
                                if (lastObj.Content.Contains(imageName))
                                {
                                    images.Add(item);
                                    imgPath.Remove(item);
                                }
                            }
                            lastObj.Images = string.Join("|", images.ToArray());
                        }

                        resultList.Add(lastObj);

                        if (subBaseForm.IsCancel)
                        {
                            return;
                        }

                        // An empty rowId comes from the import-all button, and a non-empty one
                        // from a single row's button. How it is applied is up to ImportData.
                        vm.ImportData(rowId, resultList);
                    });
                });

                // Starts the progress form running the delegate above; the null arguments are the
                // parameters for that call.
                subBaseForm.HasParmAndNonReturnMethod(delegateHasParmAndNonReturn, null, null);
            }
        }

        //剔除目录和默认页码
        List<string> pageNumberList;

        /// <summary>
        /// 选择所有
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            // Applies the select-all box state to every entry except the first one in JsbList,
            // which is left alone to match the editing rules above.
            var vm = this.DataContext as JsbContentEditOldViewModel;
            var trueIndex = 0;
            foreach (var item in vm.JsbList)
            {
                if (trueIndex > 0)
                {
                    item.IsSelect = chbSelectAll.IsChecked.Value;
                }
                trueIndex++;
            }
        }

        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            // Same loop as the select-all handler. Whichever checkbox raised the event, the state
            // copied is always chbSelectAll's.
            var vm = this.DataContext as JsbContentEditOldViewModel;
            var trueIndex = 0;
            foreach (var item in vm.JsbList)
            {
                if (trueIndex > 0)
                {
                    item.IsSelect = chbSelectAll.IsChecked.Value;
                }
                trueIndex++;
            }
        }

        /// <summary>
        /// 全部导入
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnAllImportFile_Click(object sender, RoutedEventArgs e)
        {
            var vm = this.DataContext as JsbContentEditOldViewModel;
            // A confirmation is asked only when there is more than one entry or the first entry
            // already has content. Declining cancels the import.
            if (vm.JsbList.Count > 1 || !string.IsNullOrEmpty(vm.JsbList[0].ContentInfo.Value))
            {
                if (!FileVerification.WPF.Bid.Common.StaticService.MessageBoxService.YesNo("全部导入会清空所有编辑过的数据并导入选择文件的数据，确认导入？"))
                {
                    return;
                }
            }

            // An empty row id marks a whole-document import for ImportData.
            ImportClick("");
        }

        /// <summary>
        /// 显示使用说明
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            // Shows the usage text in a 600 by 400 tip window.
            TipMessage.Show("使用说明 - 递归导入", Common.Message.ImportFromWord_UsageInstructions, 600, 400, null);
        }
        #endregion

        #region 搜索

        /// <summary>
        /// Search cursor shared by successive finds. It holds the end of the last match, so the
        /// next find continues after it, and null makes the next search start at the caret.
        /// </summary>
        private TextPointer pointerplace; //当前焦点的位置.(插入点)

        /// <summary>
        /// 查找
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnFind_Click(object sender, RoutedEventArgs e)
        {
            // If the current selection is not the keyword, the last match is no longer what is
            // selected, so the cursor is reset and the search restarts from the caret.
            string keyWord = txtKeyWord.Text;

            //确保光标位置处于当前选中文本
            if (this.txtContent.Selection.Text != keyWord)
            {
                pointerplace = null;
            }

            //获取查找出现次数
            int count = Regex.Matches(txtContent.Text, Regex.Escape(keyWord)).Count;

            // The occurrence count is found with an escaped regex, so characters such as '.' in
            // the keyword are matched literally.
            SearchText(keyWord, count);
        }

        /// <summary>
        /// 查找
        /// </summary>
        /// <param name="keyWord">关键词</param>
        /// <param name="count">出现次数</param>
        private void SearchText(string keyWord, int count)
        {
            // Looks for the keyword from pointerplace to the end of the current chapter's text and
            // selects the first hit. When nothing is found there, it switches to another chapter
            // containing the keyword and searches that one from its start.
            bool isFind = false;
            bool searchChapterNeedToBreak = false;//查章节是否要打断

            // The run-by-run walk is entered only when the plain text contains the keyword, so
            // pointerplace stays unchanged for a chapter without it.
            if (!string.IsNullOrEmpty(this.txtContent.Text) && this.txtContent.Text.Contains(keyWord))
            {
                if (pointerplace == null)
                {
                    //开始搜索当前章节    
                    pointerplace = this.txtContent.CaretPosition;
                }

                // Same run-by-run walk as the image-name highlight, so a keyword split across two
                // runs is not matched.
                for (var pointer = pointerplace;
                pointer.CompareTo(txtContent.Document.ContentEnd) <= 0;
                pointer = pointer.GetNextContextPosition(LogicalDirection.Forward))
                {
                    if (pointer.CompareTo(txtContent.Document.ContentEnd) == 0)
                    {
                        //匹配居然匹配到末尾，返回
                        break;
                    }

                    int index = pointer.GetTextInRun(LogicalDirection.Forward).IndexOf(keyWord);
                    if (index >= 0)
                    {
                        pointer = pointer.GetPositionAtOffset(index);

                        if (pointer != null)
                        {
                            var textRangeEnd = pointer.GetPositionAtOffset(keyWord.Length);
                            this.txtContent.Focus();
                            this.txtContent.CaretPosition = pointer;
                            this.txtContent.Selection.Select(pointer, textRangeEnd);
                            this.txtContent.SelectionBrush = new SolidColorBrush(Colors.Blue);

                            // Storing the match end means pressing Find again continues past this
                            // hit instead of finding it again.
                            pointerplace = textRangeEnd;

                            isFind = true;
                            searchChapterNeedToBreak = true;
                            break;
                        }
                    }
                }
            }

            if (!isFind)
            {
                var vm = this.DataContext as JsbContentEditOldViewModel;
                // Candidate chapters are those whose content contains the keyword. Those with a
                // RowIdx after the current chapter's come first, then the rest, each group ordered
                // by RowIdx. For example, with the current chapter at 3 and matches at 1, 5 and 7,
                // the order is 5, 7, 1.
                var chapterShow = vm.JsbList.Where(x => x.ContentInfo.Value.Contains(keyWord)).OrderBy(x => Helper.ToDecimal(x.RowIdx) > Helper.ToDecimal(vm.SelectChapter.RowIdx) ? 0 : 1).ThenBy(x => x.RowIdx);
                var chapterNext = chapterShow.FirstOrDefault();
                if (chapterNext != null)
                {
                    vm.SelectChapter = chapterNext;

                    // Changing SelectChapter rebuilds the editor for the new chapter. The
                    // follow-up search is therefore deferred and run on the UI thread, starting
                    // from the new document's start.
                    delayTask.RunDelay(() =>
                    {
                        Dispatcher.Invoke(() =>
                        {
                            //搜索到下一节时索引位置指向开始标签
                            pointerplace = txtContent.Document.ContentStart;
                            SearchText(keyWord, count);
                        });
                    });
                }
                else
                {
                    // searchChapterNeedToBreak is set only together with isFind, so inside this
                    // not-found branch it is still false.
                    if (searchChapterNeedToBreak)
                    {
                        pointerplace = txtContent.Document.ContentStart;
                        SearchText(keyWord, count);
                    }
                }
            }
        }

        #endregion

        #region function

        /// <summary>
        /// Returns, for each &lt;img ...&gt; tag in the string, the text between "img" and the
        /// first closing '&gt;', matched case-insensitively. For example, &lt;img src="a.jpg"&gt;
        /// gives  src="a.jpg" with its leading space.
        /// </summary>
        private static List<string> DataMatchKeyword(string str)
        {
            List<string> retList = new List<string>();
            // [\s\S]*? matches any characters including newlines, but lazily, so each match stops
            // at the first '>' after the tag name.
            Regex reg = new Regex(@"\<img([\s\S]*?)\>", RegexOptions.IgnoreCase);
            foreach (Match m in reg.Matches(str))
            {
                string substr = m.Groups[1].Value;
                retList.Add(substr);
            }
            return retList;
        }

        #endregion
    }
}
