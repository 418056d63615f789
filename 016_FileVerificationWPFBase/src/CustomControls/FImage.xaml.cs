/*
 * A user control that shows either an image or a single character of text. Setting Source copies
 * it straight into the inner img element. A one-character IconSource is written into the Icon
 * TextBlock. A longer IconSource is treated as a file path, resolved against the application base
 * folder if it is not rooted, and loaded into img on the dispatcher at idle priority. IconSource
 * values set before the control has loaded are applied by the Loaded handler.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace FileVerification.WPFBase.CustomControls
{
    /// <summary>
    /// FImage.xaml 的交互逻辑
    /// </summary>
    public partial class FImage : UserControl
    {
        public FImage()
        {
            this.InitializeComponent();
        }


        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            // Loaded re-reads IconSource, because RefreshIcon ignores any change made before
            // IsLoaded is true.
            this.Loaded += (sender, args) => Fimg_lodaded(this);
        }


        #region 属性

        public static readonly DependencyProperty SourceProperty =
                                            DependencyProperty.Register(nameof(Source),
                                                                        typeof(ImageSource),
                                                                        typeof(FImage),
                                                                        new PropertyMetadata(Refreshimg));

        /// <summary>
        /// Every change to IconSource goes through RefreshIcon, which defers to Fimg_lodaded once
        /// the control is loaded.
        /// </summary>
        public static readonly DependencyProperty IconSourceProperty =
                                    DependencyProperty.Register(nameof(IconSource),
                                                                typeof(string),
                                                                typeof(FImage),
                                                                new PropertyMetadata(RefreshIcon));

        public ImageSource Source
        {
            get { return (ImageSource)this.GetValue(SourceProperty); }
            set { this.SetValue(SourceProperty, value); }
        }
        public string IconSource
        {
            get { return (string)this.GetValue(IconSourceProperty); }
            set { this.SetValue(IconSourceProperty, value); }
        }

        /// <summary>
        /// Gives code in this assembly access to the Icon TextBlock from the XAML.
        /// </summary>
        internal TextBlock FIcon
        {
            get { return Icon; }
        }

        #endregion

        #region 方法 

        /// <summary>
        /// 由 IconSource 触发
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void RefreshIcon(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is FImage fimg))
            {
                return;
            }
            // Before loading, do nothing; the Loaded handler from OnInitialized applies the
            // current value later.
            if (!fimg.IsLoaded)
            {
                return;
            }
            Fimg_lodaded(fimg);
        }

        /// <summary>
        /// 创建图像
        /// </summary>
        /// <param name="fimg"></param>
        private static void Fimg_lodaded(FImage fimg)
        {
            string value = fimg.IconSource;
            if (string.IsNullOrWhiteSpace(value))
            {
                return;
            }

            #region Icon-样式
            // A single character is shown as text rather than loaded from a file.
            if (value.Length == 1)
            {
                fimg.FIcon.Text = value;
                return;
            }

            #region 后台创建图像
            // The load is queued at ApplicationIdle priority, so it runs only after pending
            // higher-priority dispatcher work.
            fimg.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Any failure, such as a missing file or a bad path, is swallowed and leaves
                // img.Source unchanged.
                try
                {
                    // Stripping leading separators turns "/img/a.png" into "img/a.png", which is
                    // then treated as relative.
                    value = value.TrimStart(' ', '/', '\\');

                    if (!System.IO.Path.IsPathRooted(value))
                    {
                        value = GetPhysicalPath(value);
                    }
                    BitmapImage bmp = new BitmapImage();
                    bmp.BeginInit();
                    bmp.UriSource = new Uri(value);
                    // OnLoad reads the whole image during EndInit, so the file is not kept open
                    // afterwards.
                    bmp.CacheOption = BitmapCacheOption.OnLoad;
                    bmp.EndInit();
                    fimg.img.Source = bmp;
                }
                catch
                {
                }
            }), DispatcherPriority.ApplicationIdle);
            #endregion
            #endregion
        }

        /// 通过传入的相对路径获取到绝对的物理路径（文件路径）
        public static string GetPhysicalPath(string relativePath)
        {
            // Example: "~/img\a.png" becomes "//img\a.png", then "//img/a.png", then "/img/a.png",
            // and after the leading slash is dropped, "img/a.png", joined to the application base
            // folder.
            if (string.IsNullOrEmpty(relativePath))
            {
                return string.Empty;
            }
            else
            {
                //将传入的相对路径转成统一的路径格式
                relativePath = relativePath.Replace("~", "/")
                                           .Replace("\\", "/")
                                           .Replace("//", "/");

                //获取传入的相对路径中，是否是以 / 开始，是的话，就排除掉最开始的斜杠，
                relativePath = relativePath.StartsWith("/") ? relativePath.Substring(1, relativePath.Length - 1) : relativePath;
                //一般来说文件资料放在部署路径的下方
                return System.IO.Path.Combine(AppDomain.CurrentDomain.SetupInformation.ApplicationBase, relativePath);
            }
        }

        /// <summary>
        /// 由 Source 触发
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void Refreshimg(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is FImage fimg))
            {
                return;
            }
            // This and the IconSource loader both write img.Source, so whichever runs last wins;
            // an idle-queued IconSource load can replace a Source set just before it.
            fimg.img.Source = fimg.Source;
        }
        #endregion

    }
}
