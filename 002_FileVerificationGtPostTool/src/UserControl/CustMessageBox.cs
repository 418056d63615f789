/*
 * Shows modal WPF message boxes and wraps the Windows Forms open and save file dialogs. The static
 * helpers all go through ShowMessage, which builds the box on the UI thread, picks an owner,
 * blocks on ShowDialog and returns the Result set by whichever button handler closed the box. The
 * constructor fills the message, optionally split into coloured runs, and picks icon glyph, OK
 * caption and visible buttons from the notify type. Foreground brushes are looked up once per
 * resource key and kept in a static cache shared by all boxes.
 */
using FileVerification.Common;
using FileVerification.WPFBase;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace FileVerification.GtPostTool.UserControl
{
    /// <summary>
    /// 自定义消息框，文件的保存和打开采用forms的对话框实现
    /// </summary>
    public partial class CustMessageBox
    {
        /// <summary>
        /// The value picks the icon glyph, which of No and Cancel appear, whether OK reads as yes,
        /// and the title, which ShowMessage takes from the Description text through GetDescription.
        /// </summary>
        public enum EnumNotifyType
        {
            [Description("错误")]
            Error = 0,

            [Description("警告")]
            Warning = 1,

            [Description("提示")]
            Info = 2,

            [Description("提示")]
            Question = 3,

            [Description("提示")]
            YesNoCancel = 4,

            [Description("提示")]
            YesNo = 5,

            [Description("提示")]
            YesCancel = 6,
        }

        public MsgBoxResult Result { get; private set; }

        /// <summary>
        /// Kept from the constructor so btnOK_Click can tell yes-style boxes from plain ones.
        /// </summary>
        EnumNotifyType _type;

        //brushes cache parts    
        private static readonly Dictionary<string, Brush> imagesCache
            = new Dictionary<string, Brush>();

        public CustMessageBox(EnumNotifyType type, string mes)
        {
            InitializeComponent();

            // A message with this marker is built as Inlines instead of plain text; the marker is
            // removed before parsing.
            if (mes.Contains("<customize/>"))
            {
                string myString = mes.Replace("<customize/>", "");
                List<Run> ldmeds = new List<Run>();

                #region 格式化颜色

                // Each pass takes the text up to and including the first closing tag as one
                // segment, e.g. 'A<customize colorX>B</customize>C' gives a plain run 'A' and a
                // run 'B' painted with X, and 'C' is added after the loop.
                while (myString.Contains("</customize>"))
                {
                    txtMessage.Text = "";
                    string segment =
                        myString.Substring(0,
                            myString.IndexOf("</customize>") + "</customize>".Length);
                    string sutstr = segment;
                    // Text before the opening tag becomes an uncoloured run and is cut from the
                    // segment so the tag parsing below starts at the tag.
                    if (!sutstr.StartsWith("<customize color"))
                    {
                        var temdsstr = sutstr.Substring(0, sutstr.IndexOf("<customize color"));
                        ldmeds.Add(new Run(temdsstr));
                        sutstr = sutstr.ReplaceFirst(temdsstr, ""); 
                    }

                    sutstr = sutstr.ReplaceFirst("<customize color", "");
                    // What lies between the tag name and the next '>' goes to ColorConverter; the
                    // run text is what lies between that '>' and the closing tag.
                    var color = (Color)ColorConverter.ConvertFromString(sutstr.Substring(0, sutstr.IndexOf(">")));
                    int stidx = sutstr.IndexOf(">") + 1;
                    sutstr = sutstr.Substring(stidx, sutstr.IndexOf("</customize>") - stidx);
                    var sc = new Run(sutstr);
                    sc.Foreground = new SolidColorBrush(color);
                    ldmeds.Add(sc);
                    // Cutting the consumed segment from the remaining text is what moves the loop
                    // on; without it the same closing tag would be found again forever.
                    myString = myString.ReplaceFirst(segment, "");
                }

                // Text after the last closing tag becomes a final uncoloured run; an empty tail
                // adds nothing.
                if (!string.IsNullOrEmpty(myString))
                {
                    ldmeds.Add(new Run(myString));
                }

                foreach (var VARIABLE in ldmeds)
                {
                    txtMessage.Inlines.Add(VARIABLE);
                }

                #endregion;
            }
            else
            {
                txtMessage.Text = mes;
            }

            _type = type;
            // No and Cancel start hidden and the switch shows only those a type needs; OK stays
            // visible for every type.
            btnNo.Visibility = Visibility.Collapsed;
            btnCancel.Visibility = Visibility.Collapsed;
            this.LoadIcon(type);
            // The four choice types share one glyph, and the three yes-style types change the OK
            // caption to 是.
            switch (type)
            {
                case EnumNotifyType.Error:
                    this.ficon.Text = "\xe611";
                    break;
                case EnumNotifyType.Warning:
                    this.ficon.Text = "\xe706";
                    break;
                case EnumNotifyType.Info:
                    this.ficon.Text = "\xe613";
                    break;
                // Question keeps the OK caption and adds Cancel, so Question() is true only when
                // OK is clicked.
                case EnumNotifyType.Question:
                    this.ficon.Text = "\xe668";
                    btnCancel.Visibility = Visibility.Visible;
                    break;
                case EnumNotifyType.YesNoCancel:
                    this.ficon.Text = "\xe668";
                    this.btnOK.Content = "是";
                    btnNo.Visibility = Visibility.Visible;
                    btnCancel.Visibility = Visibility.Visible;
                    break;
                case EnumNotifyType.YesNo:
                    this.ficon.Text = "\xe668";
                    this.btnOK.Content = "是";
                    btnNo.Visibility = Visibility.Visible;
                    break;
                case EnumNotifyType.YesCancel:
                    this.ficon.Text = "\xe668";
                    this.btnOK.Content = "是";
                    btnCancel.Visibility = Visibility.Visible;
                    break;
            }
        }

        /// <summary>
        /// The key joins the type's string form with the TITLE_FOREGROUND suffix; TryFindResource
        /// runs only the first time a key is seen, and a key that finds no Brush is cached as null,
        /// which then becomes the Foreground.
        /// </summary>
        [MethodImpl( MethodImplOptions.NoInlining)]
        private void LoadIcon(EnumNotifyType e)
        {
          
            var key = e.ToSafeString() + "TITLE_FOREGROUND";
            if (!imagesCache.ContainsKey(key))
            {
                var brush = TryFindResource(key) as Brush;
                imagesCache.Add(key, brush);
            }
            this.Foreground = imagesCache[key];
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // OK counts as Yes for the three yes-style types and as OK otherwise, matching the
            // caption set in the constructor.
            Result = _type == EnumNotifyType.YesCancel || _type == EnumNotifyType.YesNo || _type == EnumNotifyType.YesNoCancel ? MsgBoxResult.Yes : MsgBoxResult.OK;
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

        /// <summary>
        /// 错误
        /// </summary>
        public static void Error(string mes, Window owner = null)
        {
            // The result is dropped; Error and Warning only wait for the box to close.
            ShowMessage(EnumNotifyType.Error, mes, owner);
        }

        /// <summary>
        /// 消息
        /// </summary>
        public static MsgBoxResult Info(string mes, Window owner = null)
        {
            return ShowMessage(EnumNotifyType.Info, mes, owner);
        }

        /// <summary>
        /// 警告
        /// </summary>
        public static void Warning(string mes, Window owner = null)
        {
            ShowMessage(EnumNotifyType.Warning, mes, owner);
        }

        /// <summary>
        /// 选择框是
        /// </summary>
        public static bool Question(string mes, Window owner = null)
        {
            return ShowMessage(EnumNotifyType.Question, mes, owner) == MsgBoxResult.OK;
        }

        /// <summary>
        /// 选择框是否取消
        /// </summary>
        public static MsgBoxResult YesNoCancel(string mes, Window owner = null)
        {
            return ShowMessage(EnumNotifyType.YesNoCancel, mes, owner);
        }

        /// <summary>
        /// 选择框是否
        /// </summary>
        public static MsgBoxResult YesNo(string mes, Window owner = null)
        {
            return ShowMessage(EnumNotifyType.YesNo, mes, owner);
        }

        /// <summary>
        /// 选择框是取消
        /// </summary>
        public static MsgBoxResult YesCancel(string mes, Window owner = null)
        {
            return ShowMessage(EnumNotifyType.YesCancel, mes, owner);
        }

        /// <summary>
        /// 保存弹出框
        /// </summary>
        public static bool ShowSaveFileDialog(string filter, ref string fileName, string initialDirectory = "")
        {
            // fileName is both the suggested name passed in and the output; it becomes an empty
            // string on cancel or when FileHelper.CheckExtension rejects the chosen name against
            // the filter.
            System.Windows.Forms.SaveFileDialog dialog = new System.Windows.Forms.SaveFileDialog();
            if (!string.IsNullOrEmpty(initialDirectory))
            {
                dialog.InitialDirectory = initialDirectory;
            }

            dialog.Filter = filter;
            dialog.FileName = fileName;
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                if (!FileHelper.CheckExtension(dialog.FileName, dialog.Filter))
                {
                    fileName = "";
                    return false;
                }

                fileName = dialog.FileName;
                return true;
            }
            else
            {
                fileName = "";
                return false;
            }
        }

        /// <param name="filter">筛选</param>
        public static string ShowOpenFileDialog(string filter)
        {
            System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog();
            dialog.Filter = filter;
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // A chosen file that fails the extension check is reported like a cancel, with an
                // empty string.
                if (!FileHelper.CheckExtension(dialog.FileName, dialog.Filter))
                {
                    return string.Empty;
                }

                return dialog.FileName;
            }
            else
            {
                return string.Empty;
            }
        }

        private static MsgBoxResult ShowMessage(EnumNotifyType type, string mes, Window owner = null)
        {
            MsgBoxResult res = MsgBoxResult.OK;
            // Invoke runs the lambda synchronously on the UI thread, so callers on a worker thread
            // still get the button result; ShowDialog blocks until a handler closes the box.
            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                var msgBox = new CustMessageBox(type, mes){Title = type.GetDescription()};
                // Without an explicit owner the top window from ControlHelper is used; a loading
                // window chosen as owner is hidden before the box opens and is not shown again
                // here.
                msgBox.Owner = owner ?? ControlHelper.GetTopWindow();
                if (msgBox.Owner != null && msgBox.Owner is WPFBase.UserControls.FrmLoading)
                {
                    msgBox.Owner.Visibility = Visibility.Hidden;
                }
                msgBox.ShowDialog();
                res = msgBox.Result;
            });
            return res;
        }
    }
}
