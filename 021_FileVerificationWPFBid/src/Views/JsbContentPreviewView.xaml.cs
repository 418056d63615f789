/*
 * Code-behind for a chapter preview made of a chapter tree, the rich text box txtContent and an
 * image panel. A ShowJsb message from the event aggregator selects its chapter in tvChapter after
 * a delay, with retries if the tree is not ready. Selecting a tree item resets the chapters'
 * naming state and rebuilds the image panel around an ImageSelectorGroup bound two-way to the
 * chapter's '|'-separated image list; its add and change callbacks insert or locate the file name
 * in txtContent. Double-clicks, visibility changes and text changes drive in-place chapter
 * renaming, and the find button steps through keyword matches using the shared record pointer.
 * Every delayed UI action goes through opterateTask followed by Dispatcher.Invoke.
 */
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
using Caliburn.Micro;
using FileVerification.Business.Messenger;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.Bid.ViewModel;
using FileVerification.WPFBase;
using FileVerification.WPFBase.CustomControls;

namespace FileVerification.WPF.Bid.Views
{
    /// <summary>
    /// 输入内容预览
    /// </summary>
    public partial class JsbContentPreviewView : UserControl, IHandle<MessengerObj>
    {
        /// <summary>
        /// Kept so that the Unloaded handler removes the same subscription the constructor made.
        /// </summary>
        IEventAggregator _eventAggregator;

        /// <summary>
        /// 异步任务工具
        /// </summary>
        DelayTask opterateTask = new DelayTask(50);

        public JsbContentPreviewView()
        {
            InitializeComponent();

            // 创建一个自定义的文本格式化器
            txtContent.TextFormatter = new SimpleTextFormatter();

            // The aggregator comes from Caliburn.Micro's IoC locator. SubscribeOnPublishedThread
            // runs Handle on the publishing thread, so Handle moves its tree work onto the UI
            // thread through the dispatcher.
            _eventAggregator = IoC.Get<IEventAggregator>();
            _eventAggregator.SubscribeOnPublishedThread(this);

            //界面卸载订阅
            this.Unloaded += (a, b) => { _eventAggregator.Unsubscribe(this); };
        }

        /// <summary>
        /// Plain-text formatter for the Xceed rich text box: reading returns the whole document as
        /// text, and writing replaces the whole document.
        /// </summary>
        public class SimpleTextFormatter : Xceed.Wpf.Toolkit.ITextFormatter
        {
            public string GetText(System.Windows.Documents.FlowDocument document)
            {
                // A TextRange over the whole document ends each paragraph with a newline, so the
                // trailing Environment.NewLine is trimmed to keep one-paragraph text from reading
                // back with an extra line break.
                return new System.Windows.Documents.TextRange(document.ContentStart, document.ContentEnd).Text.TrimEnd(Environment.NewLine);
            }

            public void SetText(System.Windows.Documents.FlowDocument document, string text)
            {
                // Assigning Text replaces all existing content, formatting included, with the
                // given plain text.
                new System.Windows.Documents.TextRange(document.ContentStart, document.ContentEnd).Text = text;
            }
        }

        /// <summary>
        /// 消息传递
        /// </summary>
        /// <param name="message"></param>
        public System.Threading.Tasks.Task HandleAsync(MessengerObj message, System.Threading.CancellationToken cancellationToken) { Handle(message); return System.Threading.Tasks.Task.CompletedTask; }

        /// <summary>
        /// Only messages named ShowJsb are acted on. Their Value is cast with as, so a value that
        /// is not a SwAndJsInfo reaches SelectObject as null.
        /// </summary>
        public void Handle(MessengerObj message)
        {
            if (message.Name.ToString() == "ShowJsb")
            {
                //准备加载文档

                //展示jsb目录
                var chapter = message.Value as SwAndJsInfo;
                // Shared by every retry, so the whole message gets at most three extra attempts.
                int count = 0;
                opterateTask.RunDelay(() =>
                {
                    // The delayed callback is marshalled to the UI thread because tvChapter is a
                    // WPF control.
                    Dispatcher.Invoke(() =>
                    {
                        //报错处理，目录未加载情况下，加载时间过长，尝试3次
                        bool result = tvChapter.SelectObject(chapter);
                        // While selection keeps failing, another delayed attempt is queued. count
                        // passes the test at 0, 1 and 2 and stops the loop at 3, so at most three
                        // retries are queued.
                        while (!result && count++ < 3)
                        {
                            opterateTask.RunDelay(() =>
                            {
                                Dispatcher.Invoke(() =>
                                {
                                    result = tvChapter.SelectObject(chapter);
                                });
                            });
                        }
                    });
                });
            }
        }

        /// <summary>
        /// Marking the request handled stops it from bubbling up to the enclosing ScrollViewer, so
        /// selecting or focusing an element does not scroll the view sideways.
        /// </summary>
        private void RequestBringIntoViewEventHandler(object sender, RequestBringIntoViewEventArgs e)
        {
            //处理滚动标志，界面加载时，会出现左右滚动条。
            e.Handled = true;
        }

        /// <summary>
        /// Every selection change clears the previous image editor. An editor is built only when
        /// the new item is a SwAndJsInfo, so any other item leaves the panel empty.
        /// </summary>
        private void TreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            //文本展示
            scrollContent.ScrollToTop();

            //图片展示
            pnlImage.Children.Clear();

            //图片加载
            if (e.NewValue != null)
            {
                var swAndJsInfo = e.NewValue as SwAndJsInfo;
                if (swAndJsInfo != null)
                {
                    //图片加载，预留按钮宽度
                    var jsbViewModel = this.DataContext as JsbContentPreviewViewModel;

                    //目录
                    int k = 0;
                    // The first entry of JsbList leaves name-editing mode, every later entry is
                    // put into it, and each DisplayName is reset to its Name.
                    foreach (var item in jsbViewModel.JsbList)
                    {
                        item.IsNameEditing = k > 0;
                        k++;
                        item.DisplayName = item.Name;
                    }

                    {
                        // ImageUris follows the chapter's ImageInfo.Value in both directions, so
                        // images added or changed in the editor update that '|'-separated string,
                        // and the image count is computed from it.
                        Binding bind = new Binding();
                        bind.Source = swAndJsInfo.ImageInfo;
                        bind.Path = new PropertyPath("Value");
                        bind.Mode = BindingMode.TwoWay;

                        // Example: a panel 500 wide gives 440 by 308, while a panel 230 wide gives
                        // 170, which is raised to the 200 floor, so 200 by 140.
                        double imageWitch = this.scrollImage.ActualWidth - 60;
                        if (imageWitch < 200)
                        {
                            imageWitch = 200;
                        }

                        //图片高度为70%的宽度
                        double imageHeight = imageWitch * 0.7;

                        //商务标图片标编码判断
                        string pbbfStr = jsbViewModel.CurrentProjectInfo.TemplateFileType == TemplateFileType.Others
                            ? "FJ" + "9999"
                            : "JSB" + "9999";

                        //是否存在报价比备封面
                        bool existBAbfm = jsbViewModel.CurrentProjectInfo.ProjectInfoList.Any(
                                x => x.WordFieldName == "ht33BAbfm" && !string.IsNullOrEmpty(x.Value) && x.Value.Contains(pbbfStr));

                        //图片编辑器
                        var imageSelectorGroup = new ImageSelectorGroup(swAndJsInfo.ImageDir, existBAbfm, true, imageWitch, imageHeight, swAndJsInfo.Idx, 250, true, true, true, "");
                        // The editor was built with existBAbfm set when any ProjectInfoList entry
                        // named ht33BAbfm has a value containing FJ9999 for Others templates, or
                        // JSB9999 for the rest. This callback runs after each image operation and
                        // rewrites the count text whatever the operation was.
                        imageSelectorGroup.AfterImageOperateEvent = (o) =>
                        {
                            if (o.Operate == ImageSelectorGroup.ImageOperate.Add)
                            {
                                // The caret is captured before any text is inserted, because the
                                // insertion position is decided from it.
                                TextPointer caret = txtContent.CaretPosition; //光标

                                //图片名字
                                string name = Path.GetFileName(o.NewFileName);

                                //图片序号  inputPath
                                string caption = name;

                                //在文档末尾插入下标
                                if (!string.IsNullOrEmpty(txtContent.Text) && !txtContent.Text.EndsWith(Environment.NewLine))
                                {
                                    // Starts the caption on its own line when existing text does
                                    // not already end with a newline.
                                    caption = Environment.NewLine + caption;
                                }

                                //插入文槽判断
                                if (txtContent.Document.ContentStart.GetOffsetToPosition(caret) > 0)
                                {
                                    // Reached when the caret lies after the document start, so the
                                    // caption goes in exactly at the caret.
                                    caret.InsertTextInRun(caption);//不会触发改变事件
                                }
                                else
                                {
                                    // A caret at offset 0 appends the caption to the end rather
                                    // than putting it before the existing text.
                                    txtContent.AppendText(caption);
                                }
                                // Selects the first occurrence of the file name. The search walks
                                // every context position and matches only text within a single
                                // run, then hands focus back to the image editor.
                                if (!string.IsNullOrEmpty(txtContent.Text) && txtContent.Text.Contains(name))
                                {
                                    for (TextPointer position = txtContent.Document.ContentStart; position.CompareTo(txtContent.Document.ContentEnd) <= 0; position = position.GetNextContextPosition(LogicalDirection.Forward))
                                    {
                                        // The loop condition lets ContentEnd itself through.
                                        // Stopping here avoids calling GetNextContextPosition at
                                        // the end, where it returns null.
                                        if (position.CompareTo(txtContent.Document.ContentEnd) == 0)
                                        {
                                            break;
                                        }

                                        // GetTextInRun gives the text from this pointer to the end
                                        // of its run. At element boundaries it is empty, so
                                        // IndexOf returns -1 there.
                                        int index = position.GetTextInRun(LogicalDirection.Forward).IndexOf(name);
                                        if (index >= 0)
                                        {
                                            // Inside a run each character is one symbol, so the
                                            // IndexOf result works directly as a pointer offset.
                                            TextPointer selectionStart = position.GetPositionAtOffset(index);
                                            if (selectionStart != null)
                                            {
                                                TextPointer selectionEnd = selectionStart.GetPositionAtOffset(name.Length);
                                                txtContent.Focus();
                                                txtContent.CaretPosition = selectionStart;//放置光标进行定位
                                                txtContent.Selection.Select(selectionStart, selectionEnd);
                                                txtContent.SelectionBrush = new SolidColorBrush(Colors.Blue);
                                                break;
                                            }
                                        }
                                    }
                                    imageSelectorGroup.Focus();
                                }
                            }
                            //修改图片
                            else if (o.Operate == ImageSelectorGroup.ImageOperate.Change)
                            {
                                //修改名字
                                string oldName = Path.GetFileName(o.OldFileName);

                                //放置光标
                                if (!string.IsNullOrEmpty(txtContent.Text) && txtContent.Text.Contains(oldName))
                                {
                                    // A change inserts no text. The first occurrence of the old
                                    // file name is only located and selected, using the same
                                    // run-by-run scan as the add branch.
                                    for (TextPointer position = txtContent.Document.ContentStart; position.CompareTo(txtContent.Document.ContentEnd) <= 0; position = position.GetNextContextPosition(LogicalDirection.Forward))
                                    {
                                        if (position.CompareTo(txtContent.Document.ContentEnd) == 0)
                                        {
                                            break;
                                        }

                                        int index = position.GetTextInRun(LogicalDirection.Forward).IndexOf(oldName);
                                        if (index >= 0)
                                        {
                                            TextPointer selectionStart = position.GetPositionAtOffset(index);
                                            if (selectionStart != null)
                                            {
                                                TextPointer selectionEnd = selectionStart.GetPositionAtOffset(oldName.Length);
                                                txtContent.Focus();
                                                txtContent.CaretPosition = selectionStart;//放置光标进行定位
                                                txtContent.Selection.Select(selectionStart, selectionEnd);
                                                txtContent.SelectionBrush = new SolidColorBrush(Colors.Blue);
                                                break;
                                            }
                                        }
                                    }
                                    imageSelectorGroup.Focus();
                                }
                            }

                            //交互界面更新图片数量
                            txtImageCount.Text = "图片数量：" + (string.IsNullOrEmpty(swAndJsInfo.ImageInfo.Value) ? 0 : swAndJsInfo.ImageInfo.Value.Split('|').Count()).ToString() + " 个";
                        };
                        imageSelectorGroup.SetBinding(ImageSelectorGroup.ImageUrisProperty, bind);


                        // The count is the number of '|'-separated entries in ImageInfo.Value. For
                        // example, "a.jpg|b.jpg" gives 2 and an empty value gives 0.
                        pnlImage.Children.Add(imageSelectorGroup);

                        //图片数量标题
                        this.txtImageCount.Text = "图片数量：" + (string.IsNullOrEmpty(swAndJsInfo.ImageInfo.Value) ? 0 : swAndJsInfo.ImageInfo.Value.Split('|').Count()).ToString() + " 个";
                        // Each newly built editor starts scrolled to its top.
                        scrollImage.ScrollToTop();
                    }
                }
            }
        }

        /// <summary>
        /// 目录双击修改名字
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Txt_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only a double-click starts renaming, and only for the selected chapter when the view
            // model's IsEnabled accepts that chapter's Idx. This handler never turns editing off.
            if (e.ClickCount == 2)
            {
                //有权限编辑，或启用编辑模式
                var vm = this.DataContext as JsbContentPreviewViewModel;
                if (vm.SelectChapter != null)
                {
                    if (vm.IsEnabled(new List<object>() { vm.SelectChapter.Idx }))
                    {
                        vm.SelectChapter.IsNameEditing = true;
                    }
                }
            }
        }

        /// <summary>
        /// Becoming visible with text starts editing focus. Becoming hidden writes the box's text
        /// into the DisplayName of whichever chapter is currently selected.
        /// </summary>
        private void TextBox_IsVisibleChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            //对TextBox的IS KeyBoard Foucs 设置为True，用于更改名称时直接聚焦
            var textBox = sender as TextBox;
            var value = e.NewValue;
            if (value is bool && (bool)value)
            {
                if (!string.IsNullOrEmpty(textBox.Text))
                {
                    // Focus is requested after the DelayTask delay through the dispatcher, not
                    // during the visibility change itself.
                    opterateTask.RunDelay(() =>
                    {
                        Dispatcher.Invoke(() =>
                        {
                            textBox.Focus();
                        });
                    });
                }
            }
            else//目录文字失去焦点时
            {
                var vm = this.DataContext as JsbContentPreviewViewModel;
                if (vm.SelectChapter != null)
                {
                    vm.SelectChapter.DisplayName = textBox.Text;//改变目录名称
                }
            }
        }

        /// <summary>
        /// TextBox改变文本后重新定位样式
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TxtChapterName_TextChanged(object sender, RoutedEventArgs e)
        {
            // The box's Tag carries the chapter Idx as text. After the delay, the chapter with
            // that Idx becomes SelectChapter, or null if none matches.
            var textBox = sender as TextBox;
            var vm = this.DataContext as JsbContentPreviewViewModel;
            string idx = textBox.Tag.ToSafeString();
            //打开加载的节点
            opterateTask.RunDelay(() =>
            {
                Dispatcher.Invoke(() =>
                {
                    vm.SelectChapter = vm.JsbList.FirstOrDefault(x => x.Idx == idx);

                });
            });
        }

        /// <summary>
        /// 查找关键字
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnFind_Click(object sender, RoutedEventArgs e)
        {
            string text = txtKeyWord.Text;

            // Repeated clicks with the same keyword carry on after the previous match because the
            // selection still equals it. A changed keyword or a moved selection restarts from the
            // caret.
            if (!(txtContent.Selection.Text == text))
            {
                record = null;
            }
            // Regex.Escape makes the keyword match literally, so characters such as '.' or '('
            // count only as themselves.
            int number = Regex.Matches(txtContent.Text, Regex.Escape(text)).Count;

            FindAndHighlight(text, number);
        }

        /// <summary>
        /// End of the last match found, or null to start from the caret. It is shared by
        /// BtnFind_Click and FindAndHighlight across clicks.
        /// </summary>
        TextPointer record = null;
        private void FindAndHighlight(string toFind, int flag)
        {
            // Recursion stops here unless a match exists somewhere; the wrap-around below
            // calls itself at most once more.
            if (!string.IsNullOrEmpty(txtContent.Text) && txtContent.Text.Contains(toFind))
            {
                bool isHighlight = false;

                // After a reset, the search begins where the user left the caret.
                if (record == null)
                {
                    record = txtContent.CaretPosition;
                }
                // Remembered so the wrap-around check knows whether this pass already began at the
                // document start.
                TextPointer searchStart = record;

                //查找
                for (TextPointer position = record; position.CompareTo(txtContent.Document.ContentEnd) <= 0; position = position.GetNextContextPosition(LogicalDirection.Forward))
                {
                    if (position.CompareTo(txtContent.Document.ContentEnd) == 0)
                    {
                        break;
                    }

                    int index = position.GetTextInRun(LogicalDirection.Forward).IndexOf(toFind);
                    if (index >= 0)
                    {
                        TextPointer selectionStart = position.GetPositionAtOffset(index);
                        if (selectionStart != null)
                        {
                            TextPointer selectionEnd = selectionStart.GetPositionAtOffset(toFind.Length);
                            txtContent.Focus();
                            txtContent.CaretPosition = selectionStart;//放置光标进行定位
                            txtContent.Selection.Select(selectionStart, selectionEnd);
                            txtContent.SelectionBrush = new SolidColorBrush(Colors.Blue);
                            // The next search continues from here. For example, in "ab ab" the
                            // first click selects the first "ab" and the second click starts after
                            // it.
                            record = selectionEnd;
                            isHighlight = true;
                            break;
                        }
                    }
                }

                // Nothing matched from the last position to the end, so the search wraps to the
                // document start and tries again, unless it already began there.
                if (isHighlight == false && searchStart.CompareTo(this.txtContent.Document.ContentStart) != 0)
                {
                    // Example: if the only match lies before record, the first pass finds nothing
                    // and this call restarts at ContentStart and selects it. If that pass also
                    // fails, searchStart equals ContentStart and the recursion ends.
                    record = this.txtContent.Document.ContentStart;
                    FindAndHighlight(toFind, flag);
                }
            }
        }
    }
}
