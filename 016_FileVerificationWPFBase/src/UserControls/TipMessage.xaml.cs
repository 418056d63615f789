/*
 * Shows a modal message window whose text can contain colored segments. The constructor splits the
 * message into WPF Runs at "@!@" terminators. Each segment's "[|[#" prefix and the color text up
 * to "]|]" give that segment's brush. Text before a prefix and text after the last terminator
 * become uncolored Runs. Show builds and opens the window on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows;
using FileVerification.WPFBase.CustomControls;
using FileVerification.Common;
using System.Windows.Documents;

namespace FileVerification.WPFBase.UserControls
{
    /// <summary>
    /// TipMessage.xaml 的交互逻辑
    /// </summary>
    public partial class TipMessage : WindowBase
    {
        /// <summary>
        /// Private Dictionary:COLOR缓存
        /// </summary>
        static readonly Dictionary<string, Brush> _colors = new Dictionary<string, Brush>();

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="mes"></param>
        public TipMessage(string mes, int width, int height)
        {
            InitializeComponent();

            this.Width = width;
            this.Height = height;

            // Messages without the "[|[#" marker skip parsing and are shown as plain text.
            if (!string.IsNullOrEmpty(mes) && mes.Contains("[|[#"))
            {
                string tmpMesTmp = mes;
                List<Run> tmpAllRun = new List<Run>();
                // Each pass takes the message up to and including the first "@!@" and then removes
                // that chunk from tmpMesTmp, so the loop ends when no terminator remains.
                while (tmpMesTmp.Contains("@!@"))
                {
                    txtMessage.Text = "";
                    string tmpColorString = tmpMesTmp.Substring(0, tmpMesTmp.IndexOf("@!@") + "@!@".Length);
                    string tmpColorString1 = tmpColorString;
                    if (!tmpColorString1.StartsWith("[|[#"))
                    {
                        // Plain text ahead of the color prefix, as in "abc" in "abc[|[#...",
                        // becomes its own uncolored Run.
                        string tmpBeforeTip = tmpColorString1.Substring(0, tmpColorString1.IndexOf("[|[#"));
                        tmpAllRun.Add(new Run(tmpBeforeTip));
                        tmpColorString1 = tmpColorString1.ReplaceFirst(tmpBeforeTip, "");
                    }
                    string tmpCurClrStr = tmpColorString1.ReplaceFirst("[|[#", "");
                    // The text between the removed "[|[#" prefix and "]|]" is handed to
                    // ColorConverter; a value it cannot parse throws out of the constructor.
                    Color tmpColor = (Color)ColorConverter.ConvertFromString(tmpCurClrStr.Substring(0, tmpCurClrStr.IndexOf("]|]")));
                    // The text starts at the character after the "]]]" marker.
                    int tmpTipStart = tmpCurClrStr.IndexOf("]]]") + "]]]".Length;

                    tmpCurClrStr = tmpCurClrStr.Substring(tmpTipStart, tmpCurClrStr.IndexOf("@!@") - tmpTipStart);
                    Run tmpTip = new Run(tmpCurClrStr) { Foreground = new SolidColorBrush(tmpColor) };
                    tmpAllRun.Add(tmpTip);

                    tmpMesTmp = tmpMesTmp.ReplaceFirst(tmpColorString, "");
                }

                // Whatever follows the last "@!@" is kept as trailing plain text.
                if (!string.IsNullOrEmpty(tmpMesTmp))
                {
                    tmpAllRun.Add(new Run(tmpMesTmp));
                }

                foreach (Run item in tmpAllRun)
                {
                    txtMessage.Inlines.Add(item);
                }
            }
            else
            {
                txtMessage.Text = mes;
            }

            // Caps the text block to the window size passed in; mb_SizeChanged keeps the same
            // limits when the window is resized.
            txtMessage.MaxWidth = width;
            txtMessage.MaxHeight = height;
        }

        /// <summary>
        /// 显示提示信息
        /// </summary>
        /// <param name="mes">信息内容</param>
        public static void Show(string title, string mes, int width = 500, int height = 300, Window owner = null)
        {
            // Invoke runs the dialog on the UI thread and blocks the calling thread until the
            // window is closed.
            Application.Current.Dispatcher.Invoke(() =>
            {
                TipMessage tipMessage = new TipMessage(mes, width, height);
                tipMessage.Title = title;
                tipMessage.Owner = owner == null ? ControlHelper.GetTopWindow() : owner;
                // When the owner is the loading window, that window is hidden so the tip is not
                // covered by it.
                if (tipMessage.Owner != null && tipMessage.Owner is FrmLoading)
                {
                    tipMessage.Owner.Visibility = Visibility.Hidden;
                }
                tipMessage.ShowDialog();
            });
        }

        /// <summary>
        /// SizeChanged
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mb_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Keeps the text block's maximum size in step with the window's current Width and
            // Height.
            txtMessage.MaxWidth = this.Width;
            txtMessage.MaxHeight = this.Height;
        }
    }
}
