/*
 * Decides, each time the caret or selection moves in the TXTextControl editor, whether the user
 * may type at that point, and moves a bare caret off bookmark start and end positions first. The
 * handler runs in a fixed order: it nudges the caret, applies table rules (which take priority),
 * then checks the editable and disabled bookmark ranges, then applies the template-wide override,
 * and finally publishes the result. It shares state with the rest of the class through isEditable,
 * imeMode, canEditBookmarks, isInTableBookmark, currentBookmark and the IsUpdateBehind guard. The
 * helpers below raise the edit-state event, convert screen pixels to document coordinates and
 * expose the mouse position.
 */
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPFBase.Word;
using System;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using TXTextControl;

namespace FileVerification.WPFBase.UserControls
{
    /// <summary>
    /// CusTextControl.xaml 的交互逻辑
    /// </summary>
    public partial class CusTextControl : UserControl
    {
        #region 公共方法

        /// <summary>
        /// SelectionChanged
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TextControl_SelectionChanged(object sender, EventArgs e)
        {
            // IsUpdateBehind is set while this handler inserts text itself. Returning here stops
            // that insertion's own SelectionChanged from re-entering the logic.
            if (IsUpdateBehind)
            {
                return;
            }
            baseTextControl.SetFontSizeCmoboxValue();
            // Both flags are recomputed from scratch on every call, so a value left over from an
            // earlier caret position never carries over.
            isInTableBookmark = false;
            m_bMultiSelectionChanged = false;
            // Editing is allowed by default and is only ever switched off by the branches below.
            // In the selection branch, an in-range selection that passes the bookmark check keeps
            // this true.
            bool canEdit = true;

            // currentStart tracks the caret's text position. The nudging loop below keeps it equal
            // to whatever InputPosition it moves the caret to, so the range checks afterwards test
            // the final caret spot.
            int currentStart = baseTextControl.TextControl.InputPosition.TextPosition;
            int selectionLength = baseTextControl.TextControl.Selection.Length;
            // A bare caret (no selection) gets the marker-nudging loop plus single-point rules. A
            // real selection skips the nudging and uses the range-based check in the else branch.
            if (selectionLength == 0)
            {
                // Custom bookmarks are those whose names contain "OAP_". They are later matched
                // against the bookmark under the caret with that prefix removed from both names.
                var custBookmark = AllBookmarkList
                    .Where(a => a.TargetName.Contains("OAP_"))
                    .ToList();
                #region 开始标签和结束标签处理

                int start = 0;
                var hasBookmarkBegin = true;
                // The loop ends on a break once the caret sits at an acceptable spot. It restarts
                // through continue when a marker yields no bookmark, or when the caret is stepped
                // one position past a custom marker.
                while (hasBookmarkBegin)
                {
                    // The begin-marker case comes first. When the caret sits on a bookmark's
                    // opening, the bookmark there is inspected to decide whether the caret may
                    // stay or must step forward.
                    hasBookmarkBegin = IsSectionInBookmarkBegin(out start);
                    if (hasBookmarkBegin)
                    {
                        baseTextControl.TextControl.InputPosition = new InputPosition(start);
                        var currentBookmark = baseTextControl.TextControl.DocumentTargets.GetItem();
                        // No bookmark at the marker position means only the caret is moved, and
                        // the loop tries again from there.
                        if (currentBookmark == null)
                        {
                            currentStart = start;
                            continue;
                        }

                        // Only names ending in "_s" or "_l" get the special case. If no other
                        // bookmark of the same name starts earlier, this is the first occurrence,
                        // so it is flagged Deleteable and the caret stays on it.
                        if (!String.IsNullOrEmpty(currentBookmark.TargetName)
                        && (currentBookmark.TargetName.EndsWith("_s") || currentBookmark.TargetName.EndsWith("_l")))
                        {
                            if (!AllBookmarkList.Any(d => d.TargetName.Equals(currentBookmark.TargetName) && d.Start < start))
                            {
                                currentBookmark.Deleteable = true;
                                baseTextControl.TextControl.InputPosition = new InputPosition(start);
                                currentStart = start;
                                break;
                            }
                        }
                        // Otherwise the caret is pushed two positions forward, past the begin
                        // marker. For example, a marker at 40 puts the caret at 42.
                        start = start + 2;

                        baseTextControl.TextControl.InputPosition = new InputPosition(start);
                        currentStart = start;
                        break;
                    }

                    // The probe may report false but still set start through its out parameter. In
                    // that case the caret is placed at the returned position and the loop stops.
                    if (start != 0)
                    {
                        baseTextControl.TextControl.InputPosition = new InputPosition(start);
                        currentStart = start;
                        break;
                    }

                    // The end-marker case mirrors the begin case. The uniqueness test now looks
                    // for a same-named bookmark starting after the position, and the fallback step
                    // goes backwards.
                    hasBookmarkBegin = IsSectionInBookmarkEnd(out start);
                    if (hasBookmarkBegin)
                    {
                        baseTextControl.TextControl.InputPosition = new InputPosition(start);
                        var currentBookmark = baseTextControl.TextControl.DocumentTargets.GetItem();
                        if (currentBookmark == null)
                        {
                            currentStart = start;
                            continue;
                        }

                        if (!String.IsNullOrEmpty(currentBookmark.TargetName)
                        && (currentBookmark.TargetName.EndsWith("_s") || currentBookmark.TargetName.EndsWith("_l")))
                        {
                            if (!AllBookmarkList.Any(d => d.TargetName.Equals(currentBookmark.TargetName) && d.Start > start))
                            {
                                currentBookmark.Deleteable = true;
                                baseTextControl.TextControl.InputPosition = new InputPosition(start);
                                currentStart = start;
                                break;
                            }
                        }

                        // The caret is pulled two positions back, in front of the end marker. For
                        // example, 42 becomes 40.
                        start = start - 2;

                        baseTextControl.TextControl.InputPosition = new InputPosition(start);
                        currentStart = start;
                        break;
                    }

                    if (start != 0)
                    {
                        baseTextControl.TextControl.InputPosition = new InputPosition(start);
                        currentStart = start;
                        break;
                    }

                    // This handles a position where one bookmark's end meets another's begin,
                    // using the same rules and backward step as the plain end case.
                    hasBookmarkBegin = IsSectionInBookmarkEndWithBegin(out start);
                    if (hasBookmarkBegin)
                    {
                        baseTextControl.TextControl.InputPosition = new InputPosition(start);
                        var currentBookmark = baseTextControl.TextControl.DocumentTargets.GetItem();
                        if (currentBookmark == null)
                        {
                            currentStart = start;
                            continue;
                        }

                        if (!String.IsNullOrEmpty(currentBookmark.TargetName)
                        && (currentBookmark.TargetName.EndsWith("_s") || currentBookmark.TargetName.EndsWith("_l")))
                        {
                            if (!AllBookmarkList.Any(d => d.TargetName.Equals(currentBookmark.TargetName) && d.Start > start))
                            {
                                currentBookmark.Deleteable = true;
                                baseTextControl.TextControl.InputPosition = new InputPosition(start);
                                currentStart = start;
                                break;
                            }
                        }

                        start = start - 2;

                        baseTextControl.TextControl.InputPosition = new InputPosition(start);
                        currentStart = start;
                        break;
                    }
                    if (start != 0)
                    {
                        baseTextControl.TextControl.InputPosition = new InputPosition(start);
                        currentStart = start;
                        break;
                    }

                    // No marker matched, so the bookmark covering the caret decides whether a
                    // custom "_l"/"_s" bookmark still needs the caret stepped by one. If there is
                    // none, the caret is left where it is.
                    var currentBk = baseTextControl.TextControl.DocumentTargets.GetItem();
                    if (currentBk == null)
                    {
                        break;
                    }

                    // The page that holds the bookmark's start decides which branch applies. Empty
                    // pages get the extra filler handling below.
                    var pageIndex = WordOperate.GetPageIndex(baseTextControl.TextControl, currentBk.Start);
                    if (!WordOperate.IsEmptyPage(baseTextControl.TextControl, pageIndex))
                    {
                        // On a non-empty page, a custom "_l" bookmark moves the caret one position
                        // forward and a custom "_s" bookmark moves it one position back, then the
                        // loop re-checks the new spot.
                        hasBookmarkBegin = currentBk.TargetName.EndsWith("_l");
                        if (hasBookmarkBegin && custBookmark.Any(a => currentBk.TargetName.Replace("OAP_", "") == a.TargetName.Replace("OAP_", "")))
                        {
                            baseTextControl.TextControl.InputPosition = new InputPosition(currentStart + 1);
                            currentStart += 1;
                            continue;
                        }
                        hasBookmarkBegin = currentBk.TargetName.EndsWith("_s");
                        if (hasBookmarkBegin && custBookmark.Any(a => currentBk.TargetName.Replace("OAP_", "") == a.TargetName.Replace("OAP_", "")))
                        {
                            baseTextControl.TextControl.InputPosition = new InputPosition(currentStart - 1);
                            currentStart -= 1;
                            continue;
                        }
                        // Any other bookmark on a non-empty page is an acceptable caret spot.
                        break;
                    }
                    else
                    {
                        // On an empty page only a custom "_l" bookmark is handled. Otherwise
                        // hasBookmarkBegin keeps the result of the "_l" test and is checked at the
                        // end of the loop.
                        hasBookmarkBegin = currentBk.TargetName.EndsWith("_l");
                        if (hasBookmarkBegin && custBookmark.Any(a => currentBk.TargetName.Replace("OAP_", "") == a.TargetName.Replace("OAP_", "")))
                        {
                            TXTextControl.Page page = baseTextControl.TextControl.GetPages()[pageIndex];
                            // A page of length 1 holds a single character. A "-" is written just
                            // before the page start, inside the IsUpdateBehind guard, so the write
                            // does not re-trigger this handler. The caret then steps forward as in
                            // the non-empty case.
                            if (page.Length == 1)
                            {
                                IsUpdateBehind = true;
                                baseTextControl.TextControl.InputPosition = new InputPosition(page.Start - 1);
                                baseTextControl.TextControl.Selection.Text = "-";
                                IsUpdateBehind = false;
                            }
                            baseTextControl.TextControl.InputPosition = new InputPosition(currentStart + 1);
                            currentStart += 1;
                            continue;
                        }
                    }
                    // The loop exits when the last "_l" test was false. Otherwise it runs again
                    // from the current caret position.
                    if (!hasBookmarkBegin)
                    {
                        break;
                    }
                }

                #endregion

                #region 标记已处理部分

                // Table rules take priority. Typing is allowed inside a bookmarked table once the
                // caret is past its fixed part, which is decided by the bookmark suffix.
                var currentTable = baseTextControl.TextControl.Tables.GetItem();
                bool isHasTable = false;
                if (currentTable != null && currentTable.Rows.Count > 0)
                {
                    var tableBookmark = WordOperate.GetTableBookmarkName(baseTextControl.TextControl, currentTable);
                    // Cells are 1-based. With an "_e" suffix the whole table counts from cell
                    // (1,1). With a "_b" suffix the first row is excluded and editing starts at
                    // cell (2,1). The +1 tolerates a caret one position before the cell start.
                    if (!String.IsNullOrEmpty(tableBookmark) &&
                            ((tableBookmark.EndsWith("_e") && currentTable.Cells[1, 1].Start <= currentStart + 1) ||
                            (tableBookmark.EndsWith("_b") && currentTable.Cells[2, 1].Start <= currentStart + 1)))
                    {
                        canEdit = true;
                        baseTextControl.TextControl.EditMode = EditMode.Edit;
                        // This IME restore pattern is used wherever editing is enabled. The mode
                        // saved in imeMode is restored when it differs from the current one and is
                        // not Disable. Otherwise a Disable left by a locked position is replaced
                        // with NoControl.
                        if (imeMode != baseTextControl.TextControl.ImeMode && imeMode != System.Windows.Forms.ImeMode.Disable)
                        {
                            baseTextControl.TextControl.ImeMode = imeMode;
                        }
                        else if (baseTextControl.TextControl.ImeMode == System.Windows.Forms.ImeMode.Disable)
                        {
                            baseTextControl.TextControl.ImeMode = System.Windows.Forms.ImeMode.NoControl;
                        }
                        isHasTable = true;
                    }
                    // Any bookmark name on the table marks the caret as inside a table bookmark,
                    // which locks editing in the non-table path below.
                    isInTableBookmark = !String.IsNullOrEmpty(tableBookmark);
                    if (isInTableBookmark && ProjectFile != null)
                    {
                        var noCustBmk = tableBookmark;
                        if (noCustBmk.Contains("_"))
                        {
                            // The comparison key is the text before the first underscore. For
                            // example, "T1_b" becomes "T1". Tables listed in the project's table
                            // list are exempt from the lock.
                            noCustBmk = noCustBmk.Split(new string[] { "_" }, StringSplitOptions.None)[0];
                        }
                        if (ProjectFile.ProjectTableList.Any(a => a.BookmarkName == noCustBmk))
                        {
                            isInTableBookmark = false;  //页眉，页脚，可换行表格中存在自定义标签时取消自定义标签
                        }
                    }
                }
                #endregion

                // This path is reached only when the table rule did not grant editing.
                if (!isHasTable) //表格优先
                {
                    // Without any editable-bookmark definitions, or inside a locked table
                    // bookmark, the caret is read-only and IME input is disabled.
                    if (CanEditBookmarks == null || CanEditBookmarks.Count == 0 || isInTableBookmark) //模块定义为空
                    {
                        baseTextControl.TextControl.ImeMode = System.Windows.Forms.ImeMode.Disable;
                        canEdit = false;
                        canEditBookmarks = false;
                    }
                    else
                    {
                        // Each CanEditDocumentTargets entry pairs an opening target (Key) with a
                        // closing one (Value). A caret counts as inside when Key.Start < caret <=
                        // Value.Start. For example, a range of 10..50 includes 50 but not 10. The
                        // earliest-starting match is taken.
                        var canEditRangeInfo = CanEditDocumentTargets.Where(a => a.Key.Start < currentStart && a.Value.Start >= currentStart).OrderBy(a => a.Key.Start).FirstOrDefault();
                        // A disabled range overrides an editable one only when it strictly
                        // contains the caret (both ends exclusive).
                        if (canEditRangeInfo.Key != null && !DisabledDocumentTargets.Any(d => d.Key.Start < currentStart && d.Value.Start > currentStart))
                        {
                            canEditBookmarks = true;
                            var field = baseTextControl.TextControl.ApplicationFields.GetItem();
                            // An application field at the caret covers positions Start through
                            // Start+Length-1. For example, a field at 20 with length 5 covers 20
                            // to 24.
                            if (field != null && field.Start + field.Length - 1 >= currentStart)
                            {
                                // A third field parameter of "IgnoreCanEdit" makes the field
                                // editable even inside an editable range. This path publishes the
                                // state itself and returns early, skipping the template override,
                                // drag handling and bookmark location below.
                                if ((field.Parameters != null) && (field.Parameters.Length > 2) && (field.Parameters[2] == "IgnoreCanEdit"))
                                {
                                    canEdit = true;
                                    baseTextControl.TextControl.EditMode = EditMode.Edit;
                                    if (imeMode != baseTextControl.TextControl.ImeMode && imeMode != System.Windows.Forms.ImeMode.Disable)
                                    {
                                        baseTextControl.TextControl.ImeMode = imeMode;
                                    }
                                    else if (baseTextControl.TextControl.ImeMode == System.Windows.Forms.ImeMode.Disable)
                                    {
                                        baseTextControl.TextControl.ImeMode = System.Windows.Forms.ImeMode.NoControl;
                                    }
                                    OnCanEditChanged(canEdit);
                                    isEditable = canEdit;
                                    // The caret is parked just after the field, at Start+Length.
                                    baseTextControl.TextControl.InputPosition = new InputPosition(field.Start + field.Length);
                                    return;
                                }
                                else
                                {
                                    // Before IME input is disabled, the live IME mode is stored in
                                    // imeMode unless it is already Disable. This is the only place
                                    // in this handler that saves it, and it is what the restore
                                    // pattern later brings back.
                                    if (imeMode != baseTextControl.TextControl.ImeMode && baseTextControl.TextControl.ImeMode != System.Windows.Forms.ImeMode.Disable)
                                    {
                                        imeMode = baseTextControl.TextControl.ImeMode;
                                    }
                                    baseTextControl.TextControl.ImeMode = System.Windows.Forms.ImeMode.Disable;
                                    canEdit = false;
                                }
                            }
                            else
                            {
                                canEdit = true;
                                baseTextControl.TextControl.EditMode = EditMode.Edit;
                                if (imeMode != baseTextControl.TextControl.ImeMode && imeMode != System.Windows.Forms.ImeMode.Disable)
                                {
                                    baseTextControl.TextControl.ImeMode = imeMode;
                                }
                                else if (baseTextControl.TextControl.ImeMode == System.Windows.Forms.ImeMode.Disable)
                                {
                                    baseTextControl.TextControl.ImeMode = System.Windows.Forms.ImeMode.NoControl;
                                }
                            }

                        }
                        else if (DisabledDocumentTargets.Count == 0)
                        {
                            // With no disabled ranges defined at all, a caret outside every
                            // editable range is still allowed to type.
                            canEdit = true;
                            baseTextControl.TextControl.EditMode = EditMode.Edit;
                            if (imeMode != baseTextControl.TextControl.ImeMode && imeMode != System.Windows.Forms.ImeMode.Disable)
                            {
                                baseTextControl.TextControl.ImeMode = imeMode;
                            }
                            else if (baseTextControl.TextControl.ImeMode == System.Windows.Forms.ImeMode.Disable)
                            {
                                baseTextControl.TextControl.ImeMode = System.Windows.Forms.ImeMode.NoControl;
                            }
                        }
                        else
                        {
                            // Outside every editable range, with disabled ranges defined, the
                            // caret is read-only.
                            baseTextControl.TextControl.ImeMode = System.Windows.Forms.ImeMode.Disable;
                            canEditBookmarks = false;
                            canEdit = false;
                        }
                    }
                }
            }
            else
            {
                #region 标记已处理部分

                // Selections get the same table evaluation as a bare caret.
                var currentTable = baseTextControl.TextControl.Tables.GetItem();
                bool isHasTable = false;
                if (currentTable != null && currentTable.Rows.Count > 0)
                {
                    var tableBookmark = WordOperate.GetTableBookmarkName(baseTextControl.TextControl, currentTable);
                    if (!String.IsNullOrEmpty(tableBookmark) &&
                            ((tableBookmark.EndsWith("_e") && currentTable.Cells[1, 1].Start <= currentStart + 1) ||
                            (tableBookmark.EndsWith("_b") && currentTable.Cells[2, 1].Start <= currentStart + 1)))
                    {
                        canEdit = true;
                        baseTextControl.TextControl.EditMode = EditMode.Edit;
                        if (imeMode != baseTextControl.TextControl.ImeMode && imeMode != System.Windows.Forms.ImeMode.Disable)
                        {
                            baseTextControl.TextControl.ImeMode = imeMode;
                        }
                        else if (baseTextControl.TextControl.ImeMode == System.Windows.Forms.ImeMode.Disable)
                        {
                            baseTextControl.TextControl.ImeMode = System.Windows.Forms.ImeMode.NoControl;
                        }
                        isHasTable = true;
                    }
                    isInTableBookmark = !String.IsNullOrEmpty(tableBookmark);
                    if (isInTableBookmark && ProjectFile != null)
                    {
                        var noCustBmk = tableBookmark;
                        if (noCustBmk.Contains("_"))
                        {
                            noCustBmk = noCustBmk.Split(new string[] { "_" }, StringSplitOptions.None)[0];
                        }
                        if (ProjectFile.ProjectTableList.Any(a => a.BookmarkName == noCustBmk))
                        {
                            isInTableBookmark = false;  //页眉，页脚，可换行表格中存在自定义标签时取消自定义标签
                        }
                    }
                }
                #endregion

                if (!isHasTable)
                {
                    // The range test uses the caret position (currentStart). The selection start
                    // is used only in the bookmark filter below.
                    var selectonStart = baseTextControl.TextControl.Selection.Start;
                    var canEditRangeInfo = CanEditDocumentTargets.Where(a => a.Key.Start < currentStart && a.Value.Start >= currentStart).OrderBy(a => a.Key.Start).FirstOrDefault();
                    // Inside an editable range, m_bMultiSelectionChanged records that the
                    // selection lies in an editable range, even when the checks below then lock
                    // it.
                    if (canEditRangeInfo.Key != null && !DisabledDocumentTargets.Any(d => d.Key.Start < currentStart && d.Value.Start > currentStart))
                    {
                        m_bMultiSelectionChanged = true;
                        if (CanEditBookmarks == null || CanEditBookmarks.Count == 0)
                        {
                            baseTextControl.TextControl.ImeMode = System.Windows.Forms.ImeMode.Disable;
                            canEditBookmarks = false;
                            canEdit = false;
                        }
                        else
                        {
                            // This gathers bookmarks that start at or before the selection start,
                            // share the range's opening name, and differ from the cached
                            // currentBookmark. If any of them is listed in CanEditBookmarks, the
                            // selection is locked.
                            var bookmarks = AllBookmarkList.Where(a => a.Start <= selectonStart && a.TargetName != currentBookmark.TargetName && a.TargetName == canEditRangeInfo.Key.TargetName).Select(s => s.TargetName).ToList();
                            if (bookmarks.Any(b => CanEditBookmarks.Contains(b)))
                            {
                                baseTextControl.TextControl.ImeMode = System.Windows.Forms.ImeMode.Disable;
                                canEditBookmarks = false;
                                canEdit = false;
                            }
                        }
                    }
                    else
                    {
                        // A selection outside every editable range, or touching a disabled one, is
                        // always read-only. There is no empty-DisabledDocumentTargets exception
                        // here, unlike the bare-caret case.
                        baseTextControl.TextControl.ImeMode = System.Windows.Forms.ImeMode.Disable;
                        canEditBookmarks = false;
                        canEdit = false;
                    }
                }
            }

            // Templates marked for custom editing override every earlier decision and make any
            // position editable.
            if (ProjectFile != null && ProjectFile.IsCustEditTemplate)  //Word模板允许自定义修改
            {
                canEdit = true;
                canEditBookmarks = true;
                baseTextControl.TextControl.EditMode = EditMode.Edit;
                if (imeMode != baseTextControl.TextControl.ImeMode && imeMode != System.Windows.Forms.ImeMode.Disable)
                {
                    baseTextControl.TextControl.ImeMode = imeMode;
                }
                else if (baseTextControl.TextControl.ImeMode == System.Windows.Forms.ImeMode.Disable)
                {
                    baseTextControl.TextControl.ImeMode = System.Windows.Forms.ImeMode.NoControl;
                }
            }

            // Listeners are notified only when the result differs from the previous call's.
            // isEditable is updated afterwards, so it still holds the old value at this
            // comparison.
            if (canEdit != isEditable)
            {
                OnCanEditChanged(canEdit);
            }

            // Dragging is switched off inside table bookmarks. This handler never switches it back
            // on.
            if (isInTableBookmark && baseTextControl.TextControl.AllowDrag)
            {
                baseTextControl.TextControl.AllowDrag = false;
            }

            isEditable = canEdit;

            // The bookmark-location callback fires only when the bookmark at the final caret
            // position has a different name from the cached one. The cache is then updated, so
            // repeated moves within the same bookmark raise no event.
            if (LocationBookmark != null)
            {
                DocumentTarget documentTarget = GetBookmarkByPosition(currentStart);
                if (currentBookmark?.TargetName != documentTarget?.TargetName)
                {
                    LocationBookmark(documentTarget);
                    currentBookmark = documentTarget;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnCanEditChanged(bool isEnabled)
        {
            // The template-change event is passed to LoginUpdateCheckTask.RunDelay rather than
            // raised inline. isEnabled is captured by the lambda.
            LoginUpdateCheckTask.RunDelay(() =>
            {
                baseTextControl.RaiseCanEditTemplateChange(isEnabled);
            });
        }
        /// <summary>
        /// 将指定的屏幕坐标转换为文档坐标
        /// </summary>
        /// <param name="x">横向坐标</param>
        /// <param name="y">纵向坐标</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Point GetLocation(int x, int y)
        {
            // The conversion uses the control's DPI: 1440 twips per inch divided by pixels per
            // inch, truncated to an integer. At 96 DPI the factor is 15, so x=100 with a
            // horizontal scroll of 300 gives 1800. At 144 DPI the factor is 10.
            Graphics g = this.baseTextControl.TextControl.CreateGraphics();
            int verticalOffset = this.baseTextControl.TextControl.ScrollLocation.Y;
            int horizontalOffset = this.baseTextControl.TextControl.ScrollLocation.X;
            // The scroll offset is added unscaled, so it must already be in document units. The
            // integer cast drops any fraction, so at 130 DPI the factor is 11 rather than about
            // 11.08.
            return new Point
            {
                X = x * (int)(1440f / g.DpiX) + horizontalOffset,
                Y = y * (int)(1440f / g.DpiY) + verticalOffset
            };
        }

        /// <summary>
        /// 鼠标位置
        /// </summary>
        public System.Drawing.Point MousePosition
        {
            // The getter delegates to baseTextControl.GetMousePosition each time, so every read
            // returns the current position.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => baseTextControl.GetMousePosition();
        }

        #endregion
    }
}
