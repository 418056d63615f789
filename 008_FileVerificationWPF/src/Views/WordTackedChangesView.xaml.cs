/*
 * Shows a Word document's tracked changes in a text control and steps through them one at a time,
 * optionally reporting each change's position to a caller. The first LoadFile overload resets the
 * state and loads the document. The AfterDocumentLoaded handler then colours every change red,
 * folds directly adjacent changes into one stop, builds the navigation list and enables the
 * buttons. Next and Previous select a change, update the counter and, when location linking is on,
 * pass its position to the link callback through a delayed task. The second overload instead shows
 * a document at a given scroll offset, with close and refresh buttons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Drawing;
using FileVerification.Common;
using FileVerification.WPFBase.Core;
using FileVerification.WPFBase.UserControls;

namespace FileVerification.WPF.Views {
    /// <summary>
    /// WordTackedChangesView.xaml 的交互逻辑
    /// </summary>
    public partial class WordTackedChangesView : UserControl {
        /// <summary>
        /// Static, so calls to GetGlobalIndex from every instance share this one lock, even though
        /// each instance owns its own svrTc.
        /// </summary>
        public static object _lockObj = new object();
        /// <summary>
        /// Receives the position from GetGlobalIndex, the scroll offset minus the caret's Y, and
        /// the change's trimmed text.
        /// </summary>
        private Action<int,int,string> linkAction;
        Action revertAction;
        private Action refreshAction;
        #region 字段

        private bool isCompareNewDoc = false;
        /// <summary>
        /// Maps the Number of a tracked change to the Number of the change that begins exactly
        /// where it ends. Keys are left out of trackedChanges, so Next and Previous skip them.
        /// Example: change 3 at Start 10 with Length 5, followed by change 4 at Start 15, gives {3:
        /// 4}.
        /// </summary>
        private Dictionary<int, int> deleteAndInsertDic = new Dictionary<int, int>();
        /// <summary>
        /// Navigation order used for the counter; cleared on each review-mode load and refilled in
        /// TextControl1_AfterDocumentLoaded.
        /// </summary>
        private List<TXTextControl.TrackedChange> trackedChanges = new List<TXTextControl.TrackedChange>();
        private int trackedChangesCount = 0;
        private DelayTask delayTask = new DelayTask(50);
        /// <summary>
        /// Off-screen control created once in the constructor and reloaded by every GetGlobalIndex
        /// call.
        /// </summary>
        private TXTextControl.ServerTextControl svrTc;
        #endregion

        public WordTackedChangesView() {
            InitializeComponent();
            svrTc = new TXTextControl.ServerTextControl();
            svrTc.Create();
            textControl1.AfterDocumentLoaded += TextControl1_AfterDocumentLoaded;
        }

        /// <summary>
        /// Review mode. The navigation buttons stay disabled until AfterDocumentLoaded has built
        /// the list, and the closing BtnNext_Click call moves to the first change. closeAction is
        /// kept for the close button.
        /// </summary>
        public void LoadFile(string fileName, bool isCompareNewDoc, Action<int,int,string> linkAction = null, Action closeAction = null) {
            pnlFinalButton.Visibility = Visibility.Collapsed;
            pnlButton.Visibility = Visibility.Visible;
            pnlButton.IsEnabled = false;
            this.trackedChanges.Clear();
            this.deleteAndInsertDic.Clear();
            textControl1.TextControl.Clear();
            textControl1.LoadFile(fileName);
            textControl1.HideTool();
            txCount.Text = "(" + trackedChangesCount.ToString() + ")";
            this.isCompareNewDoc = isCompareNewDoc;
            this.linkAction = linkAction;
            this.revertAction = closeAction;
            BtnNext_Click(null, null);
        }

        /// <summary>
        /// Final-view mode: shows the other button panel, restores the vertical scroll offset and
        /// keeps the close and refresh callbacks; the tracked-change lists are left as they were.
        /// </summary>
        public void LoadFile(string fileName, int scrollY, Action closeAction = null, Action refreshAction = null) {
            pnlButton.Visibility = Visibility.Collapsed;
            pnlFinalButton.Visibility = Visibility.Visible;
            textControl1.TextControl.Clear();
            textControl1.LoadFile(fileName);
            textControl1.TextControl.ScrollLocation = new System.Drawing.Point(0, scrollY);
            textControl1.HideTool();
            this.revertAction = closeAction;
            this.refreshAction = refreshAction;
        }

        private void BtnNext_Click(object sender, RoutedEventArgs e) {
            var old = textControl1.TextControl.TrackedChanges.GetItem(true);
            if (old != null) {
                // The first change of an adjacent pair is replaced by the next listed change with
                // a higher Number, and the click does nothing if there is none. With {3: 4},
                // landing on 3 selects 4.
                if (deleteAndInsertDic.ContainsKey(old.Number)) {
                    var first = this.trackedChanges.FirstOrDefault(x=>x.Number > old.Number);
                    if (first != null) {
                        old = first;
                    } else {
                        return;
                    }
                }
                textControl1.TextControl.Selection.Length = 0;
                old.ScrollTo();
                FocusExtension.SetFocus(textControl1.TextControl.Handle);
                old.Select();
                // The counter shows total/1-based position in trackedChanges. FindIndex gives -1
                // for a change not in the list, which shows as 0.
                txCount.Text = "(" + trackedChangesCount.ToString() + "/" + (this.trackedChanges.FindIndex(x => x.Number == old.Number) + 1).ToString() + ")";
                // The caret Y is read right after selecting, while ScrollLocation.Y is read only
                // when the delayed action runs.
                var inputLocationY = textControl1.TextControl.InputPosition.Location.Y;

                if (chkIsLocation.IsChecked == true && linkAction != null) {
                    delayTask.RunDelay(() => {
                        linkAction(GetGlobalIndex(old), textControl1.TextControl.ScrollLocation.Y - inputLocationY, old.Text.Trim());
                    });
                }
            }

        }

        /// <summary>
        /// 获取相对全局索引
        /// </summary>
        /// <param name="trackedChange"></param>
        /// <returns></returns>
        private int GetGlobalIndex(TXTextControl.TrackedChange trackedChange) {
            // The lock stops delayed callbacks from reloading the shared svrTc at the same time.
            lock (_lockObj) {
                using (var svrTc = new TXTextControl.ServerTextControl()) {
                    byte[] bytes;
                    // Copies the visible document, with its tracked changes, into the server
                    // control, so changes can be removed there without touching the display.
                    textControl1.TextControl.Save(out bytes, TXTextControl.BinaryStreamType.InternalUnicodeFormat);
                    this.svrTc.Clear();
                    this.svrTc.Load(bytes, TXTextControl.BinaryStreamType.InternalUnicodeFormat);
                    // Removes every change that starts before the target. The second argument is
                    // the negation of isCompareNewDoc, so the compare mode decides how each
                    // earlier change is resolved. ToList takes a snapshot before the collection is
                    // modified.
                    foreach (var insert in this.svrTc.TrackedChanges.OfType<TXTextControl.TrackedChange>().Where(x => x.Start < trackedChange.Start).ToList()) {
                        this.svrTc.TrackedChanges.Remove(insert, !isCompareNewDoc);
                    }
                    // The smallest remaining Start is taken as the target's position once earlier
                    // changes no longer shift the text; the result is 0 when no change is left.
                    return this.svrTc.TrackedChanges.OfType<TXTextControl.TrackedChange>().OrderBy(x => x.Start).Select(x => x.Start).FirstOrDefault();
                }
            }
        }

        /// <summary>
        /// 从修订模式中获取文本，
        /// 修订模式下文本段落索引会出问题所以比较困难
        /// </summary>
        /// <param name="trackedChanges"></param>
        /// <returns></returns>
        private string GetOriginalText(TXTextControl.TrackedChange trackedChanges,bool isNext =false) {
            // Walks from the paragraph holding the character before the change to the nearest
            // paragraph that is neither blank nor holds a tracked-change start. It goes forward
            // when isNext is set and backward otherwise, and returns the trimmed text, or an empty
            // string if it runs off the document.
            var start = trackedChanges.Start;
            var pragraph = textControl1.TextControl.Paragraphs.GetItem(start - 1);
            while (pragraph != null && (string.IsNullOrWhiteSpace(pragraph.Text) || textControl1.TextControl.TrackedChanges.OfType<TXTextControl.TrackedChange>().Any(x => x.Start >= pragraph.Start - 1 && x.Start <= pragraph.Start + pragraph.Length - 1))) {
                if (isNext) {
                    // Moving 2 past the paragraph's end, or 2 before its start, lands in the
                    // neighbouring paragraph.
                    pragraph = textControl1.TextControl.Paragraphs.GetItem(pragraph.Start+pragraph.Length + 2);
                } else {
                    pragraph = textControl1.TextControl.Paragraphs.GetItem(pragraph.Start - 2);
                }
            }
            if (pragraph != null) {
                return pragraph.Text.Trim();
            }
            return "";
        }

        private void BtnPrevious_Click(object sender, RoutedEventArgs e) {
            var old = textControl1.TextControl.TrackedChanges.GetItem(false);
            if (old != null) {
                if (deleteAndInsertDic.ContainsKey(old.Number)) {
                    // Mirror of BtnNext_Click: an adjacent-pair key is replaced by the listed
                    // change with the highest Number below it.
                    var first = this.trackedChanges.OrderByDescending(x=>x.Number).FirstOrDefault(x => x.Number < old.Number);
                    if (first != null) {
                        old = first;
                    } else {
                        return;
                    }
                }
                textControl1.TextControl.Selection.Length = 0;
                old.ScrollTo();
                FocusExtension.SetFocus(textControl1.TextControl.Handle);
                old.Select();
                txCount.Text = "(" + trackedChangesCount.ToString() + "/" + (this.trackedChanges.FindIndex(x => x.Number == old.Number) + 1).ToString() + ")";
                var inputLocationY = textControl1.TextControl.InputPosition.Location.Y;
                if (chkIsLocation.IsChecked == true && linkAction != null) {
                    delayTask.RunDelay(() => {
                        linkAction(GetGlobalIndex(old), textControl1.TextControl.ScrollLocation.Y - inputLocationY, old.Text.Trim());
                    });
                }
            }
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e) {
            if (revertAction != null) {
                revertAction();
            }
        }

        /// <summary>
        /// Runs after each load; both the pair map and the list are built from the document's
        /// changes in collection order.
        /// </summary>
        private void TextControl1_AfterDocumentLoaded() {
            TXTextControl.TrackedChange preTrackedChange = null;
            foreach (TXTextControl.TrackedChange item in textControl1.TextControl.TrackedChanges) {
                item.HighlightColor = Color.Red;
                if (preTrackedChange != null) {
                    // 进行删除与插入的位置判断
                    // 如果文档间隔位置为0
                    if (preTrackedChange.Start + preTrackedChange.Length == item.Start) {
                        if (!deleteAndInsertDic.ContainsKey(preTrackedChange.Number)) {
                            deleteAndInsertDic.Add(preTrackedChange.Number, item.Number);
                        }
                    }
                }
                preTrackedChange = item;
            }
            this.trackedChanges = textControl1.TextControl.TrackedChanges.OfType<TXTextControl.TrackedChange>().Where(a=>!deleteAndInsertDic.ContainsKey(a.Number)).ToList();
            this.trackedChangesCount = this.trackedChanges.Count;
            // Navigation is enabled only now that trackedChanges is filled.
            pnlButton.IsEnabled = true;
        }

        /// <summary>
        /// Refresh button of the final-view panel; refreshAction is set only by the scroll-offset
        /// overload of LoadFile.
        /// </summary>
        private void Btn_Click_1(object sender, RoutedEventArgs e) {
            if (this.refreshAction != null) {
                this.refreshAction();
            }
        }
    }
}
