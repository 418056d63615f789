/*
 * Shows small pop-up editors over a TX Text Control document and filters the keys typed into that
 * control. Each Show method replaces any earlier editor with a new CusEditor inside
 * editElementHost and registers HideWordEdit as its hide callback. It then binds the data context
 * and places the host on its Canvas at the given coordinates. TextControl_KeyDown runs first for
 * each key: it may stop the key or clear isKeyAccepted, and TextControl_KeyPress then drops the
 * character when isEditable or isKeyAccepted is false. Keys that get through set IsContentChanged,
 * which stores its value in isDocumentModified.
 */
using FileVerification.EnvironmentUtil;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using FileVerification.Common;
using FileVerification.WPF.ViewModelBase;
using TXTextControl;
using FileVerification.Model;

namespace FileVerification.WPFBase.UserControls
{
    /// <summary>
    /// CusTextControl.xaml 的交互逻辑
    /// </summary>
    public partial class CusTextControl
    {
        /// <summary>
        /// Reads and writes isDocumentModified directly, with no change notification. In this file,
        /// KeyDown only ever sets it to true, for Backspace, Delete and the default case when they
        /// pass their checks.
        /// </summary>
        public bool IsContentChanged
        {
            get { return isDocumentModified; }
            set { isDocumentModified = value; }
        }

        /// <summary>
        /// Shows the date editor with its top-left corner at (left, top) on the Canvas that holds
        /// editElementHost. The editor's date control gets dataContext and keyboard focus.
        /// </summary>
        public void ShowWordDateEditor(object dataContext,double left, double top)
        {
            // DisposeEditElement must run before the new editor is hosted.
            DisposeEditElement();
            // A new CusEditor is built on every call, so nothing from an earlier editor is kept.
            dpEditElement = new CusEditor();
            editElementHost.Child = dpEditElement;
            dpEditElement.HideWordEditEvent = new HideWordEditEvent(HideWordEdit);
            dpEditElement.dateTimeWordEdit.DataContext = dataContext;
            dpEditElement.dateTimeWordEdit.IsEnabled = true;

            // hostElement remembers which inner control is active, so that only that control is
            // made visible and given focus.
            hostElement = dpEditElement.dateTimeWordEdit;
            hostElement.Visibility = Visibility.Visible;
            // The position is applied to the host, not to the inner control, so the whole editor
            // moves as one.
            Canvas.SetLeft(editElementHost, left);
            Canvas.SetTop(editElementHost, top);
            editElementHost.Visibility = Visibility.Visible;
            hostElement.Focus();
        }
        /// <summary>
        /// Same sequence as ShowWordDateEditor, but it binds, shows and focuses the editor's
        /// cbWordEdit control.
        /// </summary>
        public void ShowWordComboxEditor(object dataContext,double left,double top)
        {
            DisposeEditElement();
            dpEditElement = new CusEditor();
            editElementHost.Child = dpEditElement;
            dpEditElement.HideWordEditEvent = new HideWordEditEvent(HideWordEdit);
            dpEditElement.cbWordEdit.DataContext = dataContext;
            dpEditElement.cbWordEdit.IsEnabled = true;
            hostElement = dpEditElement.cbWordEdit;
            hostElement.Visibility = Visibility.Visible;
            Canvas.SetLeft(editElementHost, left);
            Canvas.SetTop(editElementHost, top);
            editElementHost.Visibility = Visibility.Visible;
            hostElement.Focus();
        }

        /// <summary>
        /// Same sequence again, but it uses the editor's checkCbWordEdit control.
        /// </summary>
        public void ShowWordCheckComboxEditor(object dataContext, double left, double top)
        {
            DisposeEditElement();
            dpEditElement = new CusEditor();
            editElementHost.Child = dpEditElement;
            dpEditElement.HideWordEditEvent = new HideWordEditEvent(HideWordEdit);
            dpEditElement.checkCbWordEdit.DataContext = dataContext;
            dpEditElement.checkCbWordEdit.IsEnabled = true;
            hostElement = dpEditElement.checkCbWordEdit;
            hostElement.Visibility = Visibility.Visible;
            Canvas.SetLeft(editElementHost, left);
            Canvas.SetTop(editElementHost, top);
            editElementHost.Visibility = Visibility.Visible;
            hostElement.Focus();
        }

        /// <summary>
        /// Handles shortcut and editing keys before the text control acts on them. Setting
        /// e.Handled stops the key. Any key that is not stopped here reaches TextControl_KeyPress,
        /// which also checks isKeyAccepted.
        /// </summary>
        private void TextControl_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Runs on every key, including keys that are stopped further down.
            baseTextControl.SetFontSizeCmoboxValue();
            // Reset for each key, so a Backspace refused earlier does not block later keys.
            isKeyAccepted = true;
            switch (e.KeyCode)
            {
                // Ctrl+A selects the whole document. IsUpdateBehind is true only while SelectAll
                // runs and is set back to false before the key is marked handled. A plain A with
                // no modifiers breaks out here and never reaches the default case.
                case System.Windows.Forms.Keys.A: if (e.Control && !e.Alt && !e.Shift)
                    {

                        IsUpdateBehind = true;
                        TextControl.SelectAll();
                        IsUpdateBehind = false;
                        e.Handled = true;
                        return;

                    }
                    break;
                // Ctrl+S is stopped with no action, so the text control never receives it.
                case System.Windows.Forms.Keys.S: if (e.Control && !e.Alt && !e.Shift)
                    {
                        e.Handled = true;
                        return;
                    }
                    break;
                case System.Windows.Forms.Keys.F: if (e.Control && !e.Alt && !e.Shift)
                    {
                        TextControl.Find();
                        e.Handled = true;
                        return;
                    }
                    break;
                // Ctrl+C copies even when the document cannot be edited. If Copy throws, the empty
                // catch swallows the exception and e.Handled stays false.
                case System.Windows.Forms.Keys.C:
                    if (e.Control && !e.Alt && !e.Shift)
                    {
                        try
                        {
                            TextControl.Copy();
                            e.Handled = true;
                        }
                        catch { }
                        return;
                    }
                    break;
                // Ctrl+X cuts only when the control is editable and focused, and only when the
                // selection does not touch a bookmark.
                case System.Windows.Forms.Keys.X:
                    if (e.Control && !e.Alt && !e.Shift)
                    {
                        try
                        {
                            if (isEditable && TextControl.Focused)
                            {
                                if (ProjectFile != null)
                                {
                                    var start = baseTextControl.TextControl.Selection.Start;
                                    var end = start + baseTextControl.TextControl.Selection.Length;
                                    // The test counts touching as overlap. For example, a bookmark
                                    // with Start 10 and Length 5 ends at 15, and a caret at 15
                                    // with Length 0 gives 15>=15 and 10<=15, so the cut is
                                    // refused.
                                    if (AllBookmarkList.Any(b => b.Start + b.Length >= start && b.Start <= end))
                                    {
                                        e.Handled = true;

                                        return;
                                    }
                                    else
                                    {
                                        // With no bookmark in the selection, the table around the
                                        // caret is checked next, if there is one.
                                        var currentTable= baseTextControl.TextControl.Tables.GetItem();
                                        if (currentTable!=null && currentTable.Cells.Count>0)
                                        {
                                            // Cells are indexed from 1. The range runs from the
                                            // Start of cell (1,1) to the Start of the bottom-right
                                            // cell, and any bookmark touching that range refuses
                                            // the cut.
                                            start = currentTable.Cells[1, 1].Start;
                                            end = currentTable.Cells[currentTable.Rows.Count, currentTable.Columns.Count].Start;
                                            if (AllBookmarkList.Any(b => b.Start + b.Length >= start && b.Start <= end))
                                            {
                                                e.Handled = true;
                                                return;
                                            }
                                            else
                                            {
                                                TextControl.Cut();
                                                e.Handled = true;
                                                return;
                                            }
                                        }else
                                        {
                                            TextControl.Cut();
                                            e.Handled = true;
                                            return;
                                        }
                                        
                                    }
                                }
                                else
                                {
                                    TextControl.Cut();
                                    e.Handled = true;
                                    return;
                                }

                            }
                            else
                            {
                                // When the control is not editable or not focused, Ctrl+X is
                                // simply stopped.
                                e.Handled = true;
                                return;
                            }
                        }
                        catch { }
                        // Reached after an exception in the try block. The key is left with
                        // whatever Handled value it had.
                        return;
                    }
                    break;
                case System.Windows.Forms.Keys.V:
                    if (e.Control && !e.Alt && !e.Shift)
                    {
                        // Ctrl+V is stopped whenever the control is not editable or does not have
                        // focus.
                        if (!isEditable || !TextControl.Focused)
                        {
                            e.Handled = true;
                            return;
                        }
                        // ok stays true unless the checks below find that the caret is inside a
                        // chapter whose IsHtChapter is true.
                        var ok = true;
                        if (ViewModel!=null && ViewModel.CurrentProjectInfo!=null)
                        {
                            // The chapter check runs only for the 建设工程 edition. That edition is
                            // detected either from the project's Industry attribute or from the
                            // ProjectFile's IndustryName tag.
                            if (XmlHelper.GetXmlAttributeValue(ViewModel.CurrentProjectInfo.XElementConfig, NodeDefine.Industry).ParseEnum<IndustryEdition>() == IndustryEdition.建设工程 || (ProjectFile!=null && ProjectFile.IndustryName == NodeDefine.建设工程Tag))
                            {
                                // The bookmark at the selection start is matched by TargetName to
                                // a WordTemplateConfigList entry. When no bookmark is found, the
                                // name is null, and FirstOrDefault looks for an entry whose
                                // Bookmark is null.
                                var bookmak = GetBookmarkByPosition(TextControl.Selection.Start)?.TargetName;
                                var currentTemplate= ViewModel.CurrentProjectInfo.WordTemplateConfigList.FirstOrDefault(t => t.Bookmark == bookmak);
                                if (currentTemplate!=null)
                                {
                                    var isHt = currentTemplate.IsHtChapter;
                                    if (isHt == true)
                                    {
                                        ok = false;
                                    }
                                }
                            }
                        }
                        // The paste is always done through PasteWithoutBookmark, never through the
                        // control's own paste, and the key is then marked handled. What the ok
                        // flag changes is decided inside PasteWithoutBookmark.
                        baseTextControl.PasteWithoutBookmark(ok);
                        e.Handled = true;
                        return;
                    }
                    break;
                case System.Windows.Forms.Keys.Back:
                    if (!isEditable || !TextControl.Focused)
                    {
                        e.Handled = true;
                        return;
                    }
                    // Backspace checks only the caret position, not the selection. It is refused
                    // when the caret lies anywhere from a bookmark's Start up to and including its
                    // end.
                    var currentStart = baseTextControl.TextControl.InputPosition.TextPosition;
                    if (AllBookmarkList.Any(b => b.Start + b.Length >= currentStart && b.Start <= currentStart))
                    {
                        e.Handled = true;
                        // Clearing this flag makes KeyPress drop the backspace character that
                        // follows this KeyDown.
                        isKeyAccepted = false;
                        return;
                    }
                    else
                    {
                        IsContentChanged = true;
                        isKeyAccepted = true;
                        return;
                    }
                case System.Windows.Forms.Keys.Delete:
                    if (!isEditable || !TextControl.Focused)
                    {
                        e.Handled = true;
                        return;
                    }
                    // Delete checks the whole selection against bookmarks with the same inclusive
                    // test as Ctrl+X. Without a ProjectFile there is no bookmark check, and the
                    // delete is allowed.
                    if (ProjectFile != null)
                    {
                        var start = baseTextControl.TextControl.Selection.Start;
                        var end = start + baseTextControl.TextControl.Selection.Length;
                        if (AllBookmarkList.Any(b => b.Start + b.Length >= start && b.Start <= end))
                        {
                            e.Handled = true;
                            return;
                        }
                        else
                        {
                            IsContentChanged = true;
                            return;
                        }
                    }
                    else
                    {
                        IsContentChanged = true;
                        return;
                    }
                // Page and arrow keys leave the switch without an isEditable check, so the caret
                // can still move in a read-only document.
                case System.Windows.Forms.Keys.Prior: break;
                case System.Windows.Forms.Keys.Next: break;
                case System.Windows.Forms.Keys.Left:
                case System.Windows.Forms.Keys.Up:
                case System.Windows.Forms.Keys.Right:
                case System.Windows.Forms.Keys.Down: break;
                // Ordinary keys are stopped when editing is not allowed. Otherwise the content is
                // marked as changed, and the key goes on to KeyPress.
                default://正常文字的输入
                    if (!isEditable || !TextControl.Focused)
                    {
                        e.Handled = true;
                        return;

                    }
                    else
                    {
                        IsContentChanged = true;
                    }
                    break;
            }
        }

        /// <summary>
        /// Drops the typed character when editing is not allowed or when KeyDown cleared isKeyAccepted
        /// for Backspace over a bookmark.
        /// </summary>
        private void TextControl_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            baseTextControl.SetFontSizeCmoboxValue();
            // This check also covers letters such as A, S, F, C, X and V typed without modifiers.
            // Those keys leave their cases in KeyDown without the isEditable test that the default
            // case applies.
            if (!isEditable || !isKeyAccepted)
            {
                e.Handled = true;
            }
        }
    }
}
