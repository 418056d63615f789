/*
 * Shows a modal message window whose icon, foreground brush and buttons depend on a notification
 * type, and reports which button closed it. The constructor splits the message into plain and
 * coloured runs, picks the icon and buttons, and applies a brush cached per type. The click
 * handlers and the close command set Result and close the window. Static helpers move onto the UI
 * dispatcher, build and show the window, and return Result to the caller. Two more helpers wrap
 * WinForms save and open file dialogs and reject names that fail FileHelper.CheckExtension against
 * the filter.
 */
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPFBase.CustomControls;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace FileVerification.WPFBase.UserControls
{
    /// <summary>
    /// MessageBoxX.xaml 的交互逻辑
    /// </summary>
    public partial class MessageBoxX : WindowBase
    {
        /// <summary>
        /// Set by whichever button handler or close command ends the dialog; ShowMsgBox reads it
        /// after ShowDialog returns.
        /// </summary>
        public MsgBoxResult Result { get; private set; }
        /// <summary>
        /// Kept so btnOK_Click can report Yes instead of OK for the Yes-style types.
        /// </summary>
        private EnumNotifyType type;
        public MessageBoxX(EnumNotifyType type, string mes)
        {
            InitializeComponent();

            // Markup form: optional plain text, then [[start]], a colour string that
            // ColorConverter accepts (such as Red or #FF0000), [[color]], the highlighted text and
            // [[end]]. Several such segments may follow one another, and each must carry [[start]]
            // and [[color]] before its [[end]].
            if (!string.IsNullOrEmpty(mes) && mes.Contains("[[start]]"))
            {
                string text = mes;
                List<Run> run = new List<Run>();
                // Each pass handles one segment up to and including its [[end]]. Example: for
                // "a[[start]]Red[[color]]b[[end]]c" the pass yields a plain run "a" and a red run
                // "b", and the remainder "c" becomes a plain run after the loop.
                while (text.Contains("[[end]]"))
                {
                    // Clears the text so that only the inlines added below are shown.
                    txtMessage.Text = "";
                    string highLightItem = text.Substring(0, text.IndexOf("[[end]]") + "[[end]]".Length);
                    string temp = highLightItem.ToString();
                    if (!temp.StartsWith("[[start]]"))
                    {
                        // Text before [[start]] in this segment is emitted without colour.
                        string nomalText = temp.Substring(0, temp.IndexOf("[[start]]"));
                        run.Add(new Run(nomalText));
                        temp = temp.ReplaceFirst(nomalText, "");
                    }
                    temp = temp.ReplaceFirst("[[start]]", "");

                    // The colour string is whatever sits between the removed [[start]] and
                    // [[color]].
                    Color color = (Color)ColorConverter.ConvertFromString(temp.Substring(0, temp.IndexOf("[[color]]")));
                    // In the example, temp is "Red[[color]]b[[end]]": start is 3 + 9 = 12 and
                    // [[end]] is at 13, so the highlighted text is the single character "b".
                    int start = temp.IndexOf("[[color]]") + "[[color]]".Length;
                    temp = temp.Substring(start, temp.IndexOf("[[end]]") - start);

                    Run highLight = new Run(temp);
                    highLight.Foreground = new SolidColorBrush(color);
                    run.Add(highLight);

                    text = text.ReplaceFirst(highLightItem, "");
                }
                // Anything after the last [[end]] is kept as a plain trailing run.
                if (!string.IsNullOrEmpty(text))
                {
                    run.Add(new Run(text));
                }

                foreach (var item in run)
                {
                    txtMessage.Inlines.Add(item);
                }
            }
            else
            {
                // Messages without markup, including null or empty ones, go straight into Text.
                txtMessage.Text = mes;
            }

            this.type = type;
            // No and Cancel start hidden, and the switch below reveals them only for the types
            // that need them, so Error, Warning and Info show a single button.
            btnNo.Visibility = System.Windows.Visibility.Collapsed;
            btnCancel.Visibility = System.Windows.Visibility.Collapsed;

            SwitechColor(type);
            switch (type)
            {
                case EnumNotifyType.Error:
                    ficon.Source = new BitmapImage(new Uri("/FileVerification.Client;component/Images/error.png", UriKind.RelativeOrAbsolute));
                    break;
                case EnumNotifyType.Warning:
                    ficon.Source = new BitmapImage(new Uri("/FileVerification.Client;component/Images/warning.png", UriKind.RelativeOrAbsolute));
                    break;
                case EnumNotifyType.Info:
                    ficon.Source = new BitmapImage(new Uri("/FileVerification.Client;component/Images/info.png", UriKind.RelativeOrAbsolute));
                    break;
                case EnumNotifyType.Question:
                    ficon.Source = new BitmapImage(new Uri("/FileVerification.Client;component/Images/info.png", UriKind.RelativeOrAbsolute));
                    btnCancel.Visibility = System.Windows.Visibility.Visible;
                    break;
                case EnumNotifyType.YesNoCancel:
                    ficon.Source = new BitmapImage(new Uri("/FileVerification.Client;component/Images/info.png", UriKind.RelativeOrAbsolute));
                    // The OK button doubles as Yes for the three Yes-style types, which matches
                    // what btnOK_Click reports.
                    btnOK.Content = "是";
                    btnNo.Visibility = System.Windows.Visibility.Visible;
                    btnCancel.Visibility = System.Windows.Visibility.Visible;
                    break;
                case EnumNotifyType.YesNo:
                    ficon.Source = new BitmapImage(new Uri("/FileVerification.Client;component/Images/info.png", UriKind.RelativeOrAbsolute));
                    btnOK.Content = "是";
                    btnNo.Visibility = System.Windows.Visibility.Visible;
                    break;
                case EnumNotifyType.YesCancel:
                    ficon.Source = new BitmapImage(new Uri("/FileVerification.Client;component/Images/info.png", UriKind.RelativeOrAbsolute));
                    btnOK.Content = "是";
                    btnCancel.Visibility = System.Windows.Visibility.Visible;
                    break;

            }
            ficon.Stretch = Stretch.Uniform;
        }

        /// <summary>
        /// Shared by all instances, so each type's brush is looked up once, by the first window of
        /// that type, and then reused. A null result is cached too when no Brush resource is found.
        /// </summary>
        private static readonly Dictionary<string, Brush> _BrushDic = new Dictionary<string, Brush>();
        private  void SwitechColor(EnumNotifyType type)
        {
            // Keys are the type text from ToSafeString followed by _Brush, for example
            // Error_Brush.
            var key = type.ToSafeString() + "_Brush";
            if (!_BrushDic.ContainsKey(key))
            {
                var value = this.TryFindResource(key) as Brush;
                _BrushDic.Add(key, value);
            }
            this.Foreground = _BrushDic[key];
        }
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // Yes-style types report Yes and all others report OK; Question depends on OK here to
            // return true.
            Result = this.type == EnumNotifyType.YesCancel || this.type == EnumNotifyType.YesNo || this.type == EnumNotifyType.YesNoCancel ? MsgBoxResult.Yes : MsgBoxResult.OK;
            this.Close();
            e.Handled = true;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Result = MsgBoxResult.Cancel;
            this.Close();
            e.Handled = true;
        }

        private void btnNo_Click(object sender, RoutedEventArgs e)
        {
            Result = MsgBoxResult.No;
            this.Close();
            e.Handled = true;
        }

        #region static method

        /// <summary>
        /// 通知
        /// </summary>
        /// <param name="mes"></param>
        public static void Error(string mes, Window owner = null)
        {
            // The result is discarded because an Error dialog offers only one button.
            ShowMsgBox(EnumNotifyType.Error, mes, owner);
        }

        /// <summary>
        /// 信息
        /// </summary>
        /// <param name="mes"></param>
        public static MsgBoxResult Info(string mes, Window owner = null)
        {
            return ShowMsgBox(EnumNotifyType.Info, mes, owner);
        }

        /// <summary>
        /// 警告
        /// </summary>
        /// <param name="mes"></param>
        public static MsgBoxResult Warning(string mes, Window owner = null)
        {
            return ShowMsgBox(EnumNotifyType.Warning, mes, owner);
        }

        /// <summary>
        /// 提问
        /// </summary>
        /// <param name="mes"></param>
        /// <returns></returns>
        public static bool Question(string mes, Window owner = null)
        {
            // Cancel, or closing the window, gives false.
            return ShowMsgBox(EnumNotifyType.Question, mes, owner) == MsgBoxResult.OK;
        }


        /// <summary>
        /// 是、否、取消
        /// </summary>
        /// <param name="mes"></param>
        public static MsgBoxResult YesNoCancel(string mes, Window owner = null)
        {
            return ShowMsgBox(EnumNotifyType.YesNoCancel, mes, owner);
        }

        /// <summary>
        /// 是、否
        /// </summary>
        /// <param name="mes"></param>
        public static MsgBoxResult YesNo(string mes, Window owner = null)
        {
            return ShowMsgBox(EnumNotifyType.YesNo, mes, owner);
        }

        /// <summary>
        /// 是、取消
        /// </summary>
        /// <param name="mes"></param>
        public static MsgBoxResult YesCancel(string mes, Window owner = null)
        {
            return ShowMsgBox(EnumNotifyType.YesCancel, mes, owner);
        }

        /// <summary>
        /// fileName passes in the suggested name and comes back as the chosen path. It comes back
        /// empty when the user cancels or the name fails the extension check against the filter.
        /// </summary>
        public static bool ShowSaveFileDialog(string filter, ref string fileName, string initialDirectory = "")
        {
            System.Windows.Forms.SaveFileDialog sfd = new System.Windows.Forms.SaveFileDialog();
            // An empty initialDirectory leaves the dialog on its own default folder.
            if (!String.IsNullOrEmpty(initialDirectory))
            {
                sfd.InitialDirectory = initialDirectory;
            }
            sfd.Filter = filter;
            sfd.FileName = fileName;
            if (sfd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                if (!FileHelper.CheckExtension(sfd.FileName, sfd.Filter))
                {
                    fileName = "";
                    return false;
                }
                fileName = sfd.FileName;
                return true;
            }
            fileName = "";
            return false;
        }

        /// <summary>
        /// Returns the chosen path, or an empty string on cancel or a failed extension check.
        /// </summary>
        public static string ShowOpenFileDialog(string filter)
        {
            System.Windows.Forms.OpenFileDialog ofd = new System.Windows.Forms.OpenFileDialog();
            ofd.Filter = filter;
            if (ofd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                if (!FileHelper.CheckExtension(ofd.FileName, ofd.Filter))
                {
                    return string.Empty;
                }
                return ofd.FileName;
            }
            return string.Empty;
        }

        /// <summary>
        /// 显示消息框
        /// </summary>
        /// <param name="type"></param>
        /// <param name="mes"></param>
        /// <returns></returns>
        private static MsgBoxResult ShowMsgBox(EnumNotifyType type, string mes, Window owner = null)
        {
            MsgBoxResult res = MsgBoxResult.OK;
            // Invoke runs the dialog synchronously on the UI thread, so these helpers may be
            // called from worker threads and res holds the dialog's result once Invoke returns.
            Application.Current.Dispatcher.Invoke(() =>
            {

                MessageBoxX MBox = new MessageBoxX(type, mes) { Title = type.GetDescription() };
                // Without an explicit owner, the window is attached to whatever
                // ControlHelper.GetTopWindow returns.
                MBox.Owner = owner ?? ControlHelper.GetTopWindow();
                // A loading-window owner is hidden while the dialog is open and shown again after
                // it closes.
                if (MBox.Owner != null && MBox.Owner is FrmLoading)
                {
                    MBox.Owner.Visibility = Visibility.Hidden;
                }
                MBox.ShowDialog();
                if (MBox.Owner != null && MBox.Owner is FrmLoading)
                {
                    MBox.Owner.Visibility = Visibility.Visible;
                }
                res = MBox.Result;
            });

            return res;
        }

        #endregion

        #region WindowBase method

        /// <summary>
        /// 窗口关闭时执行
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void CloseCommand_Execute(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            // Closing through the window's close command counts as Cancel.
            Result = MsgBoxResult.Cancel;
            base.CloseCommand_Execute(sender, e);
        }

        #endregion

        public enum EnumNotifyType
        {
            /// <summary>
            /// ShowMsgBox uses this Description text, read through GetDescription, as the window
            /// title; every type after Warning shares one caption.
            /// </summary>
            [Description("错误")]
            Error,
            [Description("警告")]
            Warning,
            [Description("提示")]
            Info,
            [Description("提示")]
            Question,
            [Description("提示")]
            YesNoCancel,
            [Description("提示")]
            YesNo,
            [Description("提示")]
            YesCancel
        }
    }
}
