/*
 * Shows a single image slot with add, replace and delete buttons, for use inside a larger form.
 * Add and replace open a file dialog and store the chosen path as the read-only Uri. They then
 * build a downscaled preview through SetPreviewBrush, set HasValue and raise a bubbling routed
 * event. Delete clears these and raises ImageUnselected. DeleteImagePath keeps the path that a
 * replace or delete removed, so handlers can act on the old file. HasValue sets which buttons are
 * shown: add when empty, replace and delete when filled. Preview bitmaps are kept in list and
 * released when the control unloads.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;


namespace FileVerification.WPFBase.UserControls
{
    /// <summary>
    /// ImageSelect.xaml 的交互逻辑
    /// </summary>
    public partial class ImageSelect : UserControl
    {
        public ImageSelect()
        {
            InitializeComponent();
            this.Unloaded += ImageSelect_Unloaded;
        }

        /// <summary>
        /// The four routed events bubble, so a parent can handle them for every ImageSelect it
        /// contains. ImageSelected comes from add, ImageReselected from replace, ImageUnselected
        /// from delete and ImageClick from a single click on the image.
        /// </summary>
        public static readonly RoutedEvent ImageSelectedEvent =
          EventManager.RegisterRoutedEvent("ImageSelected", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ImageSelect));

        public event RoutedEventHandler ImageSelected { add => AddHandler(ImageSelectedEvent, value); remove => RemoveHandler(ImageSelectedEvent, value); }

        public static readonly RoutedEvent ImageUnselectedEvent =
            EventManager.RegisterRoutedEvent("ImageUnselected", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ImageSelect));

        public event RoutedEventHandler ImageUnselected { add => AddHandler(ImageUnselectedEvent, value); remove => RemoveHandler(ImageUnselectedEvent, value); }

        public static readonly RoutedEvent ImageReselectedEvent =
          EventManager.RegisterRoutedEvent("ImageReselected", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ImageSelect));

        public event RoutedEventHandler ImageReselected { add => AddHandler(ImageReselectedEvent, value); remove => RemoveHandler(ImageReselectedEvent, value); }

        public static readonly RoutedEvent ImageClickEvent =
             EventManager.RegisterRoutedEvent("ImageClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ImageSelect));

        public event RoutedEventHandler ImageClick { add => AddHandler(ImageClickEvent, value); remove => RemoveHandler(ImageClickEvent, value); }


        /// <summary>
        /// Outside code can only read Uri through UriProperty. The CLR setter writes through the
        /// key, so code holding the instance can still assign it.
        /// </summary>
        public static readonly DependencyPropertyKey UriPropertyKey =
            DependencyProperty.RegisterReadOnly(
                "Uri",
                typeof(Uri),
                typeof(ImageSelect),
                new PropertyMetadata(null));
        public static readonly DependencyProperty UriProperty = UriPropertyKey.DependencyProperty;

        public Uri Uri
        {
            get => (Uri)GetValue(UriProperty);
            set => SetValue(UriPropertyKey, value);
        }

        public static readonly DependencyPropertyKey PreviewBrushPropertyKey =
                DependencyProperty.RegisterReadOnly(
                "PreviewBrush",
                typeof(Brush),
                typeof(ImageSelect),
                new PropertyMetadata(null));

        public static readonly DependencyProperty PreviewBrushProperty = PreviewBrushPropertyKey.DependencyProperty;

        #region DefaultExt
        public static readonly DependencyProperty DefaultExtProperty =
            DependencyProperty.Register("DefaultExt", typeof(string), typeof(ImageSelect),
                new PropertyMetadata(".png"));

        public string DefaultExt
        {
            get { return (string)GetValue(DefaultExtProperty); }
            set { SetValue(DefaultExtProperty, value); }
        }
        #endregion

        #region Filter
        public static readonly DependencyProperty FilterProperty =
            DependencyProperty.Register("Filter", typeof(string), typeof(ImageSelect),
                new PropertyMetadata("图片|*.png;*.jpg;*.jpeg;*.bmp;*.gif"));

        public string Filter
        {
            get { return (string)GetValue(FilterProperty); }
            set { SetValue(FilterProperty, value); }
        }
        #endregion


        #region HasValue(bool)
        /// <summary>
        /// Read by every button-visibility refresh. When true, add is hidden and replace and delete
        /// are shown.
        /// </summary>
        public static readonly DependencyPropertyKey HasValuePropertyKey =
            DependencyProperty.RegisterReadOnly("HasValue", typeof(bool), typeof(ImageSelect),
                new PropertyMetadata(false));

        public static readonly DependencyProperty HasValueProperty = HasValuePropertyKey.DependencyProperty;

        public bool HasValue
        {
            get => (bool)GetValue(HasValueProperty);
            set => SetValue(HasValueProperty, value);
        }
        #endregion

        #region IsMultipleSelect
        /// <summary>
        /// Passed to the dialog's Multiselect. The extra files are exposed only through
        /// SelectFiles.
        /// </summary>
        public static DependencyProperty IsMultipleSelectProperty =
            DependencyProperty.Register("IsMultipleSelect", typeof(bool), typeof(ImageSelect),
                new PropertyMetadata(false));
        public bool IsMultipleSelect
        {
            get { return (bool)GetValue(IsMultipleSelectProperty); }
            set { this.SetValue(IsMultipleSelectProperty, value); }
        }
        #endregion
        #region IsReadOnly
        /// <summary>
        /// Checked only in SetPreviewBrush. There it hides all three buttons with Hidden, which
        /// keeps their layout space, instead of Collapsed.
        /// </summary>
        public static DependencyProperty IsReadOnlyProperty =
            DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(ImageSelect),
                new PropertyMetadata(false));
        public bool IsReadOnly
        {
            get { return (bool)GetValue(IsReadOnlyProperty); }
            set { this.SetValue(IsReadOnlyProperty, value); }
        }
        #endregion

        #region 多图文件
        /// <summary>
        /// Every file chosen in the last accepted dialog. Uri, the preview and the name check use
        /// only the first one, FileName.
        /// </summary>
        public string[] SelectFiles { get; set; }
        #endregion


        #region 图片资源
        /// <summary>
        /// Every preview bitmap created by SetPreviewBrush, including those replaced later, is held
        /// here until Unloaded clears the list.
        /// </summary>
        public List<BitmapImage> list = new List<BitmapImage>();
        #endregion

        #region Unloaded
        /// <summary>
        /// Detaches the image and DataContext, then freezes and drops each cached preview before
        /// clearing the list.
        /// </summary>
        private void ImageSelect_Unloaded(object sender, RoutedEventArgs e)
        {
            this.DataContext = null;
            this.ivImg.Source = null;
            for (int i = 0; i < list.Count; i++)
            {
                list[i].Freeze();
                list[i] = null;
            }
            list.Clear();
        }
        #endregion
        #region  选中删除的图片
        /// <summary>
        /// Empty after an add, and after a replace when no image was present before. It holds the
        /// previous Uri's LocalPath after a replace of an existing image or after a delete.
        /// </summary>
        public string DeleteImagePath { get; set; }
        #endregion
        #region add
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            // Reset first so an earlier delete's path does not carry into this add.
            DeleteImagePath = "";
            var o = new Microsoft.Win32.OpenFileDialog
            {
                RestoreDirectory = true,
                Filter = Filter,
                DefaultExt = DefaultExt,
                Multiselect = IsMultipleSelect
            };
            bool? ok = o.ShowDialog();
            if (ok == true)
            {
                // Only the first file's name without its extension is checked: "photo.png" counts
                // 5 characters, and 51 or more rejects the whole selection.
                if (System.IO.Path.GetFileNameWithoutExtension(o.FileName).Length > 50)
                {
                    MessageBoxX.Warning("图片名字长度限制在50以内，请重新拷贝后添加!");
                    return;
                }
                // Uri must be set before SetPreviewBrush, which reads Uri.LocalPath to fill
                // txtName.
                this.SetValue(UriPropertyKey, new Uri(o.FileName, UriKind.RelativeOrAbsolute));
                SetPreviewBrush(o.FileName);
                this.SetValue(HasValuePropertyKey, true);
                this.SetCurrentValue(ToolTipProperty, o.FileName);
                this.SelectFiles = o.FileNames;
                this.RaiseEvent(new RoutedEventArgs(ImageSelectedEvent, this));
            }
            // This refresh also runs when the dialog is cancelled, restoring the buttons from the
            // current HasValue. UrlDecode turns escapes such as %20 back into spaces in the shown
            // name.
            txtName.Text = HasValue ? System.Web.HttpUtility.UrlDecode(System.IO.Path.GetFileName(Uri.LocalPath)) : "";
            btnAdd.Visibility = HasValue ? Visibility.Collapsed : Visibility.Visible;
            btnReplace.Visibility = HasValue ? Visibility.Visible : Visibility.Collapsed;
            btnDel.Visibility = HasValue ? Visibility.Visible : Visibility.Collapsed;
        }
        #endregion
        #region replace
        private void btnReplace_Click(object sender, RoutedEventArgs e)
        {
            DeleteImagePath = "";
            Microsoft.Win32.OpenFileDialog o = new Microsoft.Win32.OpenFileDialog
            {
                RestoreDirectory = true,
                Filter = Filter,
                DefaultExt = DefaultExt,
                Multiselect = IsMultipleSelect
            };
            bool? ok = o.ShowDialog();
            if (ok == true)
            {
                if (System.IO.Path.GetFileNameWithoutExtension(o.FileName).Length > 50)
                {
                    MessageBoxX.Warning("图片名字长度限制在50以内，请重新拷贝后添加!");
                    return;
                }
                // The old path is captured before Uri is overwritten, so handlers of
                // ImageReselected can find the file being replaced.
                if (Uri != null)
                {
                    DeleteImagePath = Uri.LocalPath;
                }
                this.SetValue(UriPropertyKey, new Uri(o.FileName, UriKind.RelativeOrAbsolute));
                SetPreviewBrush(o.FileName);
                this.SetValue(HasValuePropertyKey, true);
                this.SetCurrentValue(ToolTipProperty, o.FileName);
                this.SelectFiles = o.FileNames;
                // ImageReselected is raised only when an image existed before the replace.
                // Replacing into an empty slot updates the control but raises no event.
                if (!string.IsNullOrEmpty(DeleteImagePath))
                {
                    this.RaiseEvent(new RoutedEventArgs(ImageReselectedEvent, this));
                }

            }
            txtName.Text = HasValue ? System.Web.HttpUtility.UrlDecode(System.IO.Path.GetFileName(Uri.LocalPath)) : "";
            btnAdd.Visibility = HasValue ? Visibility.Collapsed : Visibility.Visible;
            btnReplace.Visibility = HasValue ? Visibility.Visible : Visibility.Collapsed;
            btnDel.Visibility = HasValue ? Visibility.Visible : Visibility.Collapsed;
        }
        #endregion
        #region del
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            if (Uri != null)
            {
                // Recorded before Uri is cleared so ImageUnselected handlers can still get the
                // removed path.
                DeleteImagePath = Uri.LocalPath;
            }
            this.SetValue(PreviewBrushPropertyKey, null);
            ivImg.Source = null;
            this.SetValue(UriPropertyKey, null);
            this.SetValue(HasValuePropertyKey, false);
            this.SetCurrentValue(ToolTipProperty, null);
            txtName.Text = "";
            btnAdd.Visibility = Visibility.Visible;
            btnReplace.Visibility = Visibility.Collapsed;
            btnDel.Visibility = Visibility.Collapsed;
            this.RaiseEvent(new RoutedEventArgs(ImageUnselectedEvent, this));
        }
        #endregion
        #region  SetPreviewBrush
        /// <summary>
        /// Scales the image so its longer side is at most 300 pixels while keeping the aspect
        /// ratio. For example, 1200×800 gives a ratio of 0.25 and a 300×200 preview, while 200×100
        /// stays at ratio 1. Decimal math keeps the ratio exact, and the int casts truncate:
        /// 1000×333 gives 300×99. The method then sets HasValue and refreshes the name and buttons.
        /// </summary>
        public void SetPreviewBrush(string imagePath)
        {
            BitmapImage bimage = new BitmapImage();
            // When the file does not exist, no preview is built, yet HasValue is still set to true
            // and the name and buttons are refreshed.
            if (System.IO.File.Exists(imagePath))
            {
                bimage.BeginInit();
                bimage.CacheOption = BitmapCacheOption.OnLoad;
                using (var originalImage = System.Drawing.Image.FromFile(imagePath))
                {
                    var originalImageW = originalImage.Width;
                    var originalImageH = originalImage.Height;

                    var originalImageMax = originalImageW > originalImageH ? originalImageW : originalImageH;
                    decimal ratio = 1;
                    var previewMax = 300;
                    // Only images larger than 300 are scaled. Smaller ones keep a ratio of 1, so
                    // they are never enlarged.
                    if (originalImageMax > previewMax)
                    {
                        ratio = (decimal)previewMax / originalImageMax;
                    }
                    var width = (int)((decimal)originalImageW * ratio);
                    var height = (int)((decimal)originalImageH * ratio);
                    // The BitmapImage started above is replaced by the helper's result, which is
                    // what becomes the image source.
                    bimage = Common.Helper.BitmapImageZoom(originalImage, width, height, 96);
                    originalImage.Dispose();
                }
                ivImg.Source = bimage;
                // Kept so Unloaded can release it. Repeated replaces add one entry each.
                list.Add(bimage);
            }
            this.SetValue(HasValuePropertyKey, true);
            txtName.Text = HasValue ? System.Web.HttpUtility.UrlDecode(System.IO.Path.GetFileName(Uri.LocalPath)) : "";
            // Read-only mode overrides HasValue and hides every button, leaving the image
            // view-only.
            if (IsReadOnly)
            {
                btnAdd.Visibility = Visibility.Hidden;
                btnReplace.Visibility = Visibility.Hidden;
                btnDel.Visibility = Visibility.Hidden;
            }
            else
            {
                btnAdd.Visibility = HasValue ? Visibility.Collapsed : Visibility.Visible;
                btnReplace.Visibility = HasValue ? Visibility.Visible : Visibility.Collapsed;
                btnDel.Visibility = HasValue ? Visibility.Visible : Visibility.Collapsed;
            }

        }
        #endregion
        #region ivImg_MouseLeftButtonDown
        private void ivImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Clicks on an empty slot do nothing.
            if (Uri != null)
            {
                // WPF reports the first press of a double-click with ClickCount 1, so ImageClick
                // is raised before the browser window opens.
                if (e.ClickCount == 2)
                {
                    // The browser opens modally on the same Uri, titled with the decoded file
                    // name.
                    Window imgBrowser = new CustImageBrowser(Uri)
                    {
                        Title = System.Web.HttpUtility.UrlDecode(System.IO.Path.GetFileName(Uri.LocalPath))
                    };
                    imgBrowser.ShowDialog();
                }
                else
                {
                    this.RaiseEvent(new RoutedEventArgs(ImageClickEvent, this));
                }

            }

        }
        #endregion 

    }
}
