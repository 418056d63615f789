/*
 * Shows one local image file in a borderless, centred preview window. The Uri constructor keeps
 * only the file's local path and leaves all loading to the Loaded event. On load, the window shows
 * the URL-decoded file name, reads the image with System.Drawing, converts it with
 * Helper.BitmapImageZoom into a bitmap frame for imageViewer, and shows the file length as text
 * through ToFileSizeStr. Any exception during that work shows a message box instead. Dragging the
 * top panel moves the window, and so does dragging the image, but only while the displayed image
 * fits inside the window.
 */
namespace FileVerification.WPFBase.UserControls
{
    using FileVerification.Common;
    using System;
    using System.Drawing;
    using System.IO;
    using System.Resources;
    using System.Web;
    using System.Windows;
    using System.Windows.Input;

    /// <summary>
    ///     Interaction logic for CustImageBrowser.xaml
    /// </summary>
    public partial class CustImageBrowser : HandyControl.Controls.Window
    {
        /// <summary>
        /// Local file system path taken from the Uri; it is used for the shown name, the existence
        /// check, loading and the size lookup.
        /// </summary>
        private string _uri;
        private long _fileSize;

        public CustImageBrowser()
        {
            InitializeComponent();

            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            this.WindowStyle = WindowStyle.None;
            // WPF only accepts AllowsTransparency together with WindowStyle.None, and only before
            // the window is shown, so both are set here in the constructor.
            this.AllowsTransparency = true;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CustImageBrowser"/> class.
        /// </summary>
        /// <param name="uri">The URI.</param>
        public CustImageBrowser(Uri uri) : this()
        {
            _uri = uri.LocalPath;

            this.Loaded += (o, ex) =>
            {
                try
                {
                    // The name is filled in before the existence check, so a missing file still
                    // shows its name but no image, no size and no message.
                    txtImgName.Text = HttpUtility.UrlDecode(Path.GetFileName(_uri));
                    if (File.Exists(_uri))
                    {
                        var bi = new System.Windows.Media.Imaging.BitmapImage();
                        bi.BeginInit();
                        bi.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.OnLoad; //加载时絮叨内存，避免占用文件。
                        using (Image image = Image.FromFile(_uri))
                        {
                            // The image's own pixel width, height and horizontal DPI are passed
                            // in, and the returned bitmap replaces bi.
                            bi = Helper.BitmapImageZoom(image, image.Width, image.Height, (int)image.HorizontalResolution);
                            image.Dispose();
                        }
                        var biFrame = System.Windows.Media.Imaging.BitmapFrame.Create(bi);
                        imageViewer.ImageSource = biFrame;
                        var fileInfo = new FileInfo(_uri);
                        _fileSize = fileInfo.Length;
                        txtImgSize.Text = ToFileSizeStr(_fileSize);
                    }
                }
                catch
                {
                    // Catches every failure in the handler, including files that System.Drawing
                    // cannot decode.
                    HandyControl.Controls.MessageBox.Show("暂不支持此类图片预览！", null, MessageBoxButton.OK, MessageBoxImage.None, MessageBoxResult.None);
                }
            };
            this.Unloaded += (o, e) =>
            {
                // Drops the viewer's reference to the bitmap frame when the window leaves the
                // tree.
                imageViewer.ImageSource = null;
            };
        }

        private void OnCloseWindow(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void OnPartPanelTopMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // DragMove is only valid while the left button is down, which the check above
                // ensures.
                this.DragMove();
            }
        }

        private void OnImageViewerMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // Reads the viewer's ImageRealWidth and ImageRealHeight through
                // GetPropertyIncludePrivate.
                double item1 = imageViewer.GetPropertyIncludePrivate<double>("ImageRealWidth");
                double item2 = imageViewer.GetPropertyIncludePrivate<double>("ImageRealHeight");

                // For example, an 800x600 rendering in a 1024x768 window moves the window, while a
                // 2000-pixel-wide rendering does not.
                if (item1 > 0 && item2 > 0 && item1 <= ActualWidth && item2 <= ActualHeight)
                {
                    this.DragMove();
                }
            }
        }

        /// <summary>
        /// 转换单位（文件大小）
        /// </summary>
        /// <param name="num">数字</param>
        /// <returns>转换后的字符串</returns>
        public string ToFileSizeStr(long num)
        {
            if (num < 0) { return HandyControl.Properties.Langs.Lang.UnknownSize; }

            // Steps use binary units of 1024, so 1536 gives "1.50 KB" and 5242880 gives "5.00 MB";
            // values under 1024 are printed as whole bytes.
            if (num < 1024)
            {
                return string.Format("{0:F0} Bytes", num);
            }
            else if (num < 1048576)
            {
                return string.Format("{0:F2} KB", num / 1024.0);
            }
            else if (num < 1073741824)
            {
                return string.Format("{0:F2} MB", num / 1048576.0);
            }
            else if (num < 1099511627776)
            {
                return string.Format("{0:F2} GB", num / 1073741824.0);
            }
            else if (num < 1125899906842624)
            {
                return string.Format("{0:F2} TB", num / 1099511627776.0);
            }
            else if (num < 1152921504606847000)
            {
                return string.Format("{0:F2} PB", num / 1125899906842624.0);
            }

            // Reached for any size at or above the last bound in the ladder.
            return HandyControl.Properties.Langs.Lang.TooLarge;
        }
    }
}
