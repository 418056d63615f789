/*
 * Restricts a WPF text box's content in two ways: by a regular expression and by a maximum encoded
 * byte length. On every text change, Rgex runs first, then Limit. Each compares the new text with
 * the last value it accepted, kept in rgexText and value. Rejected text is either restored to that
 * accepted value or cut to the longest prefix that fits. The write-back goes through
 * LoseTextAndCaretIndex, which defers it on the dispatcher. The key handlers keep lastCaretIndex
 * and IsHolding up to date so that a restore puts the caret back where the user expects.
 */
using FileVerification.WPFBase.CustomControls;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ComboBox = System.Windows.Controls.ComboBox;
using TextBox = System.Windows.Controls.TextBox;

namespace FileVerification.WPFBase.CustomControls
{
    public class FieldTextBox : TextBox
    {
        #region 光标位置
        /// <summary>
        /// Caret position to restore after a rejected edit; updated on selection changes, arrow
        /// keys and each accepted edit.
        /// </summary>
        private int lastCaretIndex;
        #endregion

        #region 限制大小
        /// <summary>
        /// Last text that passed the byte-length check in Limit; an incoming text equal to it is
        /// skipped.
        /// </summary>
        private string value;
        /// <summary>
        /// True from a key-down with no modifier keys until the matching key-up; while set, Limit
        /// reverts over-long text instead of truncating it.
        /// </summary>
        private bool IsHolding;
        #endregion

        #region 正则
        /// <summary>
        /// Last text that matched ValidRegex; invalid input is reverted to this.
        /// </summary>
        private string rgexText = "";
        public static readonly DependencyProperty ValidRegexProperty = DependencyProperty.Register("ValidRegex", typeof(string), typeof(FieldTextBox));
        public string ValidRegex
        {
            get
            {
                return ((string)this.GetValue(ValidRegexProperty))?.ToString();
            }
            set
            {
                base.SetValue(ValidRegexProperty, value);
            }
        }
        #endregion

        #region 语言转换
        public CultureInfo Culture
        {
            get { return (CultureInfo)this.GetValue(CultureProperty); }
            set { this.SetValue(CultureProperty, value); }
        }

        public static readonly DependencyProperty CultureProperty =
            DependencyProperty.Register("Culture", typeof(CultureInfo), typeof(FieldTextBox), new FrameworkPropertyMetadata(CultureInfo.CurrentUICulture, OnCultureChanged));
        /// <summary>
        /// The default is CurrentUICulture. The instance hook does nothing here and is meant for
        /// subclasses.
        /// </summary>
        private static void OnCultureChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((FieldTextBox)d).OnCultureChanged(e);
        }
        /// <summary>
        /// Culture属性变更后的处理函数
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnCultureChanged(DependencyPropertyChangedEventArgs e)
        {
        }
        #endregion

        #region 限制字符串长度
        [Category("Common")]
        public string EncodingName
        {
            get { return (string)GetValue(EncodingNameProperty); }
            set { SetValue(EncodingNameProperty, value); }
        }

        // Using a DependencyProperty as the backing store for EncodingName.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty EncodingNameProperty =
            DependencyProperty.Register("EncodingName", typeof(string), typeof(FieldTextBox), new FrameworkPropertyMetadata(string.Empty));
        [Category("Common")]
        public int MaxByteLength
        {
            get { return (int)GetValue(MaxByteLengthProperty); }
            set { SetValue(MaxByteLengthProperty, value); }
        }

        // Using a DependencyProperty as the backing store for MaxByteLength.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty MaxByteLengthProperty =
            DependencyProperty.Register("MaxByteLength", typeof(int), typeof(FieldTextBox), new FrameworkPropertyMetadata(0, OnMaxByteLengthChanged, CoerceMaxByteLength));

        private static void OnMaxByteLengthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((FieldTextBox)d).OnMaxByteLengthChanged(e);
        }
        /// <summary>
        /// 属性MaxByteLength属性变更时的处理
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnMaxByteLengthChanged(DependencyPropertyChangedEventArgs e)
        {
            // Caps the character count at four times the byte limit; the exact byte cut happens in
            // Limit. A limit of 0 yields MaxLength 0, which a TextBox treats as no limit.
            MaxLength = 4 * (int)e.NewValue;
        }

        /// <summary>
        /// Clamps negative limits to 0, so any negative value means "no byte limit".
        /// </summary>
        private static object CoerceMaxByteLength(DependencyObject d, object baseValue)
        {
            var val = (int)baseValue;
            return val < 0 ? 0 : val;
        }
        #endregion

        #region 重写方法
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
        }
        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
        }
        protected override void OnSelectionChanged(RoutedEventArgs e)
        {
            lastCaretIndex = this.CaretIndex;
            base.OnSelectionChanged(e);
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            if (!this.IsKeyboardFocusWithin)
                return;
            if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                IsHolding = true;
            }
            // Predicts the caret after the arrow move, clamped to 0..Text.Length; for example,
            // caret 0 with Left stays 0.
            if (e.Key == Key.Left)
            {
                lastCaretIndex = (this.CaretIndex - 1 < 0 ? 0 : this.CaretIndex - 1);
            }
            else if (e.Key == Key.Right)
            {
                lastCaretIndex = (this.CaretIndex + 1 > this.Text.Length ? this.Text.Length : this.CaretIndex + 1);
            }
            base.OnPreviewKeyDown(e);
        }
        protected override void OnPreviewKeyUp(KeyEventArgs e)
        {
            if (this.IsKeyboardFocusWithin)
                IsHolding = false;
            base.OnPreviewKeyUp(e);
        }
        /// <summary>
        /// Order matters: the regex check runs before the length check, and both compare against
        /// their own last accepted text.
        /// </summary>
        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            Rgex();
            Limit();
            base.OnTextChanged(e);
        }
        protected override void OnGotFocus(RoutedEventArgs e)
        {
            base.OnGotFocus(e);
        }
        #endregion

        #region 方法
        /// <summary>
        /// 正则处理
        /// </summary>
        void Rgex()
        {
            if (!string.IsNullOrWhiteSpace(this.ValidRegex))
            {
                var pattern = this.ValidRegex;
                string text = this.Text;
                // Unchanged since the last match; this also stops the deferred restore from
                // re-running the check.
                if (text == rgexText)
                    return;
                Regex regex = new Regex(pattern);
                if (string.IsNullOrEmpty(text))
                    return;
                // A trailing dot is tested as "x.0" (for example "12." becomes "12.0"), so a
                // decimal pattern does not reject a number while it is still being typed.
                if (text.EndsWith("."))
                {
                    text = text + 0;
                }
                if (!regex.IsMatch(text))
                {
                    // When the rejected edit left the caret at the start, it is put at the end of
                    // the restored text instead.
                    if (this.SelectionStart == 0)
                    {
                        lastCaretIndex = rgexText.Length;
                    }
                    LoseTextAndCaretIndex(rgexText, lastCaretIndex);
                }
                else
                {
                    rgexText = this.Text;
                }
            }
        }

        /// <summary>
        /// 限制数据长度
        /// </summary>
        void Limit()
        {
            string text = this.Text;
            if (value == text)
                return;
            var max = MaxByteLength;
            // A byte limit of 0 accepts everything but still records the text and caret for later
            // restores.
            if (max == 0)
            {
                value = text;
                lastCaretIndex = this.CaretIndex;
                return;
            }
            // An empty EncodingName falls back to Encoding.Default; an unknown name makes
            // Encoding.GetEncoding throw.
            Encoding encoding = string.IsNullOrEmpty(EncodingName) ? Encoding.Default : Encoding.GetEncoding(EncodingName);
            if (encoding.GetBytes(text).Length > max)
            {
                // A plain keystroke that overflows is undone. Other changes reach the else branch
                // and are truncated.
                if (this.IsHolding)
                {
                    // 如果是按住键盘不放字符串过长则不更新文本框内容
                    this.LoseTextAndCaretIndex(value, lastCaretIndex, null);
                }
                else
                {
                    // 不是按住键盘不放，则按情况截取字符串，要求插入位置在截取后的字符串中
                    var max_right_index = text.Length;
                    var min_left_index = 0;
                    int max_str_length = 0;
                    while (min_left_index <= max_right_index)
                    {
                        // Binary search over prefix lengths, with mid rounded up. For "abcdef"
                        // with a max of 4 in a one-byte encoding: mid=3 (3 bytes, kept), then
                        // mid=5 (too long), then mid=4 (exactly 4), which gives "abcd".
                        int mid = (min_left_index + max_right_index) / 2 + (min_left_index + max_right_index) % 2;
                        string _text = text.Substring(0, mid);
                        var length = encoding.GetBytes(_text).Length;
                        if (length > max)
                        {
                            max_right_index = mid - 1;
                        }
                        else if (length < max)
                        {
                            min_left_index = mid + 1;
                            max_str_length = mid;
                        }
                        else
                        {
                            max_str_length = mid;
                            break;
                        }
                    }

                    string str = text.Substring(0, max_str_length);
                    // Updating value before the write-back makes the resulting OnTextChanged
                    // return early on value == text.
                    value = str;
                    lastCaretIndex = text.Length;
                    LoseTextAndCaretIndex(value, lastCaretIndex, null);
                }
            }
            else
            {
                value = text;
                lastCaretIndex = this.CaretIndex;
            }
        }
        /// <summary>
        /// 刷新文本框中的数据，并且设置光标的位置，避免光标跳动到错误的位置
        /// </summary>
        void LoseTextAndCaretIndex(string text, int caretIndex, Action finishAction = null)
        {
            // Deferred through the dispatcher so that Text is not reassigned inside the running
            // TextChanged handler. The reassignment raises OnTextChanged again, which the equality
            // checks in Rgex and Limit absorb.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.Text = text;
                this.CaretIndex = caretIndex;
                if (finishAction != null)
                    finishAction();
            }));
        }
        #endregion
    }
}
