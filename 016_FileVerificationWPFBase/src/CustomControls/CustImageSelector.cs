/*
 * Extends a HandyControl image selector so that one Switch command either opens a file dialog to
 * pick an image or clears the current one, storing the cleared file's local path and raising a
 * bubbling unselected event. Previews come from SetPreviewBrush, which scales the image so its
 * longer side is at most 300 and wraps it in an ImageBrush kept in a list. On Unloaded the brushes
 * are frozen and dropped, and the DataContext local value or binding is saved and cleared. On the
 * next Loaded it is restored and the preview is rebuilt from Uri.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using HandyControl.Controls;
using HandyControl.Interactivity;
using Microsoft.Win32;
using System.Drawing;
using System.Windows.Media.Imaging;

namespace FileVerification.WPFBase.CustomControls
{
    /// <summary>
    /// カスタム画像選択コントロール
    /// </summary>
    public class CustImageSelector : ImageSelector
    {
        /// <summary>
        /// 選択解除イベント
        /// </summary>
        public static readonly RoutedEvent ImageUnselectedEvent =
            EventManager.RegisterRoutedEvent(nameof(ImageUnselected), RoutingStrategy.Bubble,
                typeof(RoutedEventHandler), typeof(ImageSelector));

        /// <summary>
        /// 選択解除イベント
        /// </summary>
        public event RoutedEventHandler ImageUnselected
        {
            add => AddHandler(ImageUnselectedEvent, value);
            remove => RemoveHandler(ImageUnselectedEvent, value);
        }

        /// <summary>
        /// 削除ファイル用
        /// </summary>
        private string strImageUnselectedPath;

        /// <summary>
        /// アンロード時のDataContextローカル値
        /// </summary>
        private object unloadedDataContext = DependencyProperty.UnsetValue;

        /// <summary>
        /// アンロード済みフラグ
        /// </summary>
        private bool isUnloaded;

        #region Public Properties

        /// <summary>
        /// 削除ファイルパス
        /// </summary>
        public string DeleteImagePath
        {
            get { return strImageUnselectedPath; }
            set { strImageUnselectedPath = value; }
        }

        /// <summary>
        /// 画像選択クエリ登録用
        /// </summary>
        public List<ImageBrush> list;

        #endregion

        #region Constructors

        /// <summary>
        /// constructor
        /// </summary>
        public CustImageSelector() : base()
        {
            list = new List<ImageBrush>();
            // Clearing first replaces any Switch binding already on the control, so the toggle
            // below is the only handler.
            CommandBindings.Clear();
            CommandBindings.Add(new CommandBinding(ControlCommands.Switch, (s, e) =>
            {
                // With no image, Switch opens the dialog; with an image, the same command clears
                // it.
                if (!HasValue)
                {
                    var ofd = new OpenFileDialog
                    {
                        RestoreDirectory = true,
                        Filter           = (string)GetValue(FilterProperty),
                        DefaultExt       = (string)GetValue(DefaultExtProperty)
                    };
                    if (ofd.ShowDialog() == true)
                    {
                        SetValue(UriPropertyKey, new Uri(ofd.FileName, UriKind.RelativeOrAbsolute));

                        SetPreviewBrush(ofd.FileName);

                        SetValue(HasValuePropertyKey, ValueBoxes.TrueBox);
                        SetCurrentValue(ToolTipProperty, System.IO.Path.GetFileName(ofd.FileName));

                        RaiseEvent(new RoutedEventArgs(ImageSelectedEvent, this));
                    }
                }
                else
                {
                    if(Uri != null)
                    {
                        // The path is only overwritten when Uri is set, so a path from an earlier
                        // unselect can remain here.
                        DeleteImagePath = Uri.LocalPath;
                    }

                    SetValue(PreviewBrushPropertyKey, null);
                    SetValue(UriPropertyKey, null);
                    SetValue(HasValuePropertyKey, ValueBoxes.FalseBox);
                    SetCurrentValue(ToolTipProperty, null);
                    RaiseEvent(new RoutedEventArgs(ImageUnselectedEvent, this));
                }
            }));

            Unloaded += (a, b) =>
            {
                // Each brush is frozen and its slot nulled before the list is emptied.
                for (int i = 0; i < list.Count; i++)
                {
                    list[i].Freeze();
                    list[i] = null;
                }
                list.Clear();

                // ReadLocalValue yields UnsetValue when no local value exists, a BindingExpression
                // when DataContext was bound, or the value itself, so Loaded can restore whichever
                // kind it was.
                unloadedDataContext = ReadLocalValue(DataContextProperty);
                isUnloaded = true;
                DataContext = null;
                SetValue(PreviewBrushPropertyKey, null);
            };

            Loaded += (a, b) =>
            {
                // The first Loaded after construction returns here because nothing has been saved
                // yet.
                if (!isUnloaded)
                {
                    return;
                }
                isUnloaded = false;

                if (unloadedDataContext == DependencyProperty.UnsetValue)
                {
                    ClearValue(DataContextProperty);
                }
                else if (unloadedDataContext is BindingExpressionBase expression)
                {
                    // Rebinding from ParentBindingBase creates a fresh expression from the
                    // original binding instead of reusing the detached one.
                    SetBinding(DataContextProperty, expression.ParentBindingBase);
                }
                else
                {
                    SetValue(DataContextProperty, unloadedDataContext);
                }
                unloadedDataContext = DependencyProperty.UnsetValue;

                // The preview brush was cleared on unload, so it is rebuilt from the Uri that is
                // still set.
                if (HasValue && Uri != null)
                {
                    SetPreviewBrush(Uri.LocalPath);
                }
            };
        }

        #endregion

        #region Public Method

        /// <summary>
        /// 画像情報登録
        /// </summary>
        /// <param name="imagePath"></param>
        public void SetPreviewBrush(string imagePath)
        {
            BitmapImage bmp = new BitmapImage();

            if(File.Exists(imagePath))
            {
                bmp.BeginInit();
                bmp.CacheOption = BitmapCacheOption.OnLoad;

                using (var image = System.Drawing.Image.FromFile(imagePath))
                {
                    //画像の幅と高さの取得
                    int width = image.Width;
                    int height = image.Height;
                    int renderTargetSize = 0;
                    renderTargetSize = Math.Max(width, height);

                    // サイズを変換
                    decimal ratio = 1.0M;
                    // Example: a 1200×800 image gives a target of 1200, so ratio is 300/1200 =
                    // 0.25 and the result is 300×200. An image of 1000×333 gives ratio 0.3 and
                    // 300×99, since the int cast truncates. An image no larger than 300 on either
                    // side keeps ratio 1.
                    if (renderTargetSize > 300)
                    {
                        ratio = 300 / (decimal)renderTargetSize;
                    }

                    bmp = FileVerification.Common.Helper.BitmapImageZoom
                        (image, (int)((decimal)width * ratio), (int)((decimal)height * ratio), 96);
                }
            }
            // The Stretch value is copied when the brush is created, so later changes to the
            // control's Stretch do not affect this brush.
            var brush = new ImageBrush(bmp)
            {
                Stretch = (Stretch)GetValue(StretchProperty)
            };

            // Every call adds a brush, so the list keeps growing across selections until Unloaded
            // empties it.
            list.Add(brush);
            SetValue(PreviewBrushPropertyKey, brush);
        }

        #endregion
    }
}
