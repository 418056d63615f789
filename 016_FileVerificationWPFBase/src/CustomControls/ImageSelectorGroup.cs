/*
 * Manages a set of image files stored under BaseDir, whose paths relative to BaseDir are kept in
 * ImageUris joined by '|'. Each change to ImageUris rebuilds the WrapPanel through SetControl. The
 * rebuilt panel has one ImageSelect per entry, followed by an empty ImageSelect for adding files
 * unless the group is read-only. The handlers on those selectors check file size, copy or
 * grayscale-convert the chosen file into BaseDir, and delete replaced or removed files. They then
 * rewrite ImageUris and report the action through AfterImageOperateEvent. Because they write
 * ImageUris, most successful edits end in a rebuild of the panel.
 */
namespace FileVerification.WPFBase.CustomControls
{
    using FileVerification.Business.TxFileUpdate;
    using FileVerification.Common;
    using FileVerification.WPFBase.UserControls;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;

    public class ImageSelectorGroup : UserControl
    {
        /// <summary>
        /// Optional callback. Every handler checks it for null before calling it.
        /// </summary>
        private AfterImageOperate afterImageOperate;
        /// <summary>
        /// Holds '|'-separated paths relative to BaseDir. Its change callback rebuilds the panel.
        /// </summary>
        public static readonly DependencyProperty ImageUrisProperty;
        public static readonly RoutedEvent ImageUrisChangeEvent;
        private WrapPanel panel;
        /// <summary>
        /// Read only in the constructor, where it decides whether the panel is built from ImageUris
        /// at once.
        /// </summary>
        private bool isMultiple;
        private bool isMultipleSelect;
        private bool isToGrayscale;
        private System.Windows.Media.Brush titlebarBrush;
        private double selectorWidth;
        private double selectorHeight;
        /// <summary>
        /// Subfolder under BaseDir that receives new files. SetControl can replace it with the
        /// directory part of a stored entry.
        /// </summary>
        private string parentDirName;
        private string filter;
        /// <summary>
        /// Size limit in kilobytes, compared with the file length in bytes as imageSize * 1024.
        /// </summary>
        private int imageSize;
        /// <summary>
        /// Passed negated as the last argument of ConvertImageToGrayscale.
        /// </summary>
        private bool isSetGray;
        private bool isReadOnly;
        /// <summary>
        /// Static lock shared by all groups, so rebuilds of different groups never run at the same
        /// time.
        /// </summary>
        private static object syncRoot;

        public AfterImageOperate AfterImageOperateEvent
        {
            get
            {
                return this.afterImageOperate;
            }
            set
            {
                this.afterImageOperate = value;
            }
        }

        public string ImageUris
        {
            get
            {
                return this.GetValue(ImageUrisProperty)?.ToString();
            }
            set
            {
                base.SetValue(ImageUrisProperty, value);
            }
        }

        public string BaseDir { get; private set; }

        static ImageSelectorGroup()
        {
            ImageUrisProperty = DependencyProperty.Register(nameof(ImageUris), typeof(string), typeof(ImageSelectorGroup), new PropertyMetadata(new PropertyChangedCallback(OnImageUrisChanged)));
            ImageUrisChangeEvent = EventManager.RegisterRoutedEvent("ImageUrisChange", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ImageSelectorGroup));
            syncRoot = new object();
        }

        public ImageSelectorGroup(string baseDir, bool isSetGray, bool isMultiple, double selectorWidth, double selectorHeight, string parentDirName = "", int imageSize = 0, bool isMultipleSelect = false, bool isToGrayscale = false, bool isReadOnly = false, string filter = "")
        {
            // Defaults that are kept when filter is null or empty or imageSize is 0 or less. For
            // example, imageSize 0 keeps 10, which limits files to 10240 bytes.
            this.filter = "All files(*.*)|*.*";
            this.imageSize = 10;
            if (!string.IsNullOrEmpty(filter))
            {
                this.filter = filter;
            }
            if (imageSize > 0)
            {
                this.imageSize = imageSize;
            }
            this.isSetGray = isSetGray;
            this.isReadOnly = isReadOnly;
            this.parentDirName = parentDirName;
            this.titlebarBrush = System.Windows.Application.Current.TryFindResource("TitlebarBackground") as System.Windows.Media.Brush;
            this.BaseDir = baseDir;
            this.isMultiple = isMultiple;
            this.isMultipleSelect = isMultipleSelect;
            this.isToGrayscale = isToGrayscale;
            this.selectorWidth = selectorWidth;
            this.selectorHeight = selectorHeight;
            Border border = new Border {
                BorderThickness = new Thickness(0.0),
                Padding = new Thickness(2.0, 1.0, 2.0, 1.0)
            };
            this.panel = new WrapPanel {
                HorizontalAlignment = HorizontalAlignment.Center
            };
            System.Windows.Controls.ScrollViewer viewer = new System.Windows.Controls.ScrollViewer {
                HorizontalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Disabled,
                VerticalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Auto,
                Content = this.panel
            };
            border.Child = viewer;
            base.AddChild(border);
            // A multiple group builds its selectors from the current ImageUris right away.
            // Otherwise a non-read-only group starts with a single add selector. A read-only
            // single group stays empty until ImageUris is set.
            if (this.isMultiple)
            {
                SetControl(this);
            }
            else if (!this.isReadOnly)
            {
                ImageSelect element = new ImageSelect {
                    IsReadOnly = this.isReadOnly
                };
                element.IsMultipleSelect = this.isMultipleSelect;
                element.Filter = this.filter;
                element.Tag = this;
                element.Width = this.selectorWidth;
                element.Height = this.selectorHeight;
                element.Margin = new Thickness(3.0);
                element.ImageSelected += new RoutedEventHandler(OnImageSelected);
                this.panel.Children.Add(element);
            }
        }

        /// <summary>
        /// Handles the add selector. Selected files are processed in order. The first file that
        /// fails the size or name check shows a warning, rebuilds the panel and returns. Files
        /// handled before it stay copied and listed.
        /// </summary>
        private static void OnImageSelected(object sender, RoutedEventArgs args)
        {
            ImageSelect select = sender as ImageSelect;
            if ((select != null) && (select.IsVisible && select.HasValue))
            {
                foreach (string str in select.SelectFiles)
                {
                    string fileName = Path.GetFileName(str);
                    ImageSelectorGroup tag = select.Tag as ImageSelectorGroup;
                    if (tag != null)
                    {
                        System.IO.FileInfo info = new System.IO.FileInfo(str);
                        // With imageSize 10, a 12000-byte file exceeds 10240 bytes and is
                        // rejected.
                        if (info.Length > (tag.imageSize * 0x400))
                        {
                            MessageBoxX.Warning("资料图片大小超过" + tag.imageSize.ToString() + "k，最大为" + tag.imageSize.ToString() + "k!", null);
                            SetControl(tag);
                            return;
                        }
                        // With parentDirName "photos", "a.jpg" becomes "photos\a.jpg", and that
                        // relative form is what ImageUris stores.
                        if (!string.IsNullOrEmpty(tag.parentDirName))
                        {
                            fileName = Path.Combine(tag.parentDirName, fileName);
                        }
                        string destFile = Path.Combine(tag.BaseDir, fileName);
                        // An existing file at the target is never overwritten. The whole operation
                        // stops instead.
                        if (System.IO.File.Exists(destFile))
                        {
                            MessageBoxX.Warning("文件名已存在，不能重复添加!", null);
                            SetControl(tag);
                            return;
                        }
                        // Grayscale mode creates the target folder, decodes the source, converts
                        // it with ConvertImageToGrayscale and saves the result as JPEG under the
                        // original file name. The plain copy branch does not create the folder
                        // here.
                        if (tag.isToGrayscale)
                        {
                            string directoryName = Path.GetDirectoryName(destFile);
                            if (!System.IO.Directory.Exists(directoryName))
                            {
                                System.IO.Directory.CreateDirectory(directoryName);
                            }
                            using (FileStream stream = new FileStream(str, FileMode.Open, FileAccess.Read))
                            {
                                stream.Position = 0L;
                                using (Bitmap img = new Bitmap(stream))
                                {
                                    byte[] buffer = TxFileUpdateBase.ConvertImageToGrayscale(img, 90, 0x3e800, !tag.isSetGray);
                                    img.Dispose();
                                    stream.Close();
                                    using (MemoryStream stream2 = new MemoryStream(buffer))
                                    {
                                        System.Drawing.Image.FromStream(stream2).Save(destFile, ImageFormat.Jpeg);
                                        stream2.Close();
                                        stream2.Dispose();
                                    }
                                }
                            }
                        }
                        else
                        {
                            FileHelper.FileCopy(str, destFile);
                        }
                        // Points the add selector at the stored copy, not at the source file.
                        select.SetValue(ImageSelect.UriPropertyKey, new Uri(Path.Combine(tag.BaseDir, fileName)));
                        // Setting ImageUris fires OnImageUrisChanged, so the panel is rebuilt. The
                        // new file then appears as its own entry, ahead of a fresh empty add
                        // selector.
                        if (string.IsNullOrEmpty(tag.ImageUris))
                        {
                            tag.ImageUris = fileName;
                        }
                        else
                        {
                            tag.ImageUris = tag.ImageUris + "|" + fileName;
                        }
                        if (tag.AfterImageOperateEvent != null)
                        {
                            // Add reports only NewFileName, which is the full stored path and not
                            // the source.
                            tag.AfterImageOperateEvent(new ImageOperatePara {
                                Operate = ImageOperate.Add,
                                NewFileName = destFile
                            });
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles removal from an existing entry. The entry's relative name is rebuilt from
        /// DeleteImagePath as its file name, prefixed with the name of its immediate folder when
        /// parentDirName is set. For example, "C:\base\photos\a.jpg" becomes "photos\a.jpg". The
        /// file is then deleted under BaseDir.
        /// </summary>
        private static void OnImageUnselected(object sender, RoutedEventArgs args)
        {
            ImageSelect select = sender as ImageSelect;
            if ((select != null) && select.IsVisible)
            {
                ImageSelectorGroup tag = select.Tag as ImageSelectorGroup;
                if (tag != null)
                {
                    string deleteImagePath = select.DeleteImagePath;
                    if (!string.IsNullOrEmpty(deleteImagePath))
                    {
                        string path = Path.GetFileName(deleteImagePath);
                        if (!string.IsNullOrEmpty(tag.parentDirName))
                        {
                            path = Path.Combine(new DirectoryInfo(Path.GetDirectoryName(deleteImagePath)).Name, path);
                        }
                        string fileName = Path.Combine(tag.BaseDir, path);
                        if (System.IO.File.Exists(fileName))
                        {
                            FileHelper.DeleteFile(fileName);
                        }
                        if (!(string.IsNullOrEmpty(path) || string.IsNullOrEmpty(tag.ImageUris)))
                        {
                            // Only the entry that equals the path is removed, together with its
                            // separator.
                            tag.ImageUris = ReplaceEntry(tag.ImageUris, path, null);
                            select.ToolTip = null;
                        }
                        // When the selector still has a value, the removal is reported as a Change
                        // to its first selected file. Otherwise it is reported as a Delete of the
                        // full stored path.
                        if (tag.AfterImageOperateEvent != null)
                        {
                            if (select.HasValue)
                            {
                                tag.AfterImageOperateEvent(new ImageOperatePara {
                                    Operate = ImageOperate.Change,
                                    OldFileName = deleteImagePath,
                                    NewFileName = select.SelectFiles[0]
                                });
                            }
                            else
                            {
                                tag.AfterImageOperateEvent(new ImageOperatePara {
                                    Operate = ImageOperate.Delete,
                                    OldFileName = fileName
                                });
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles replacing an existing entry with another file. Only the first selected file is
        /// used. The size check runs before anything is deleted.
        /// </summary>
        private static void OnImageReselected(object sender, RoutedEventArgs args)
        {
            ImageSelect select = sender as ImageSelect;
            if ((select != null) && select.IsVisible)
            {
                ImageSelectorGroup tag = select.Tag as ImageSelectorGroup;
                if (tag != null)
                {
                    string sourceFileName = select.SelectFiles[0];
                    System.IO.FileInfo info = new System.IO.FileInfo(sourceFileName);
                    if (info.Length > (tag.imageSize * 0x400))
                    {
                        MessageBoxX.Warning("资料图片大小超过" + tag.imageSize.ToString() + "k，最大为" + tag.imageSize.ToString() + "k!", null);
                        SetControl(tag);
                        return;
                    }
                    string path = Path.GetFileName(sourceFileName);
                    if (!string.IsNullOrEmpty(tag.parentDirName))
                    {
                        path = Path.Combine(tag.parentDirName, path);
                    }
                    string destFile = Path.Combine(tag.BaseDir, path);
                    string deleteImagePath = select.DeleteImagePath;
                    // With no DeleteImagePath nothing is copied, deleted or reported.
                    if (!string.IsNullOrEmpty(deleteImagePath))
                    {
                        string fileName = Path.GetFileName(deleteImagePath);
                        // Only file names are compared. Picking a file with the same name as the
                        // one being replaced passes this check, and the old file is deleted before
                        // the new one is written to the same place.
                        if (System.IO.File.Exists(destFile) && (info.Name != fileName))
                        {
                            MessageBoxX.Warning("文件名已存在，不能重复添加!", null);
                            SetControl(tag);
                            return;
                        }
                        if (!string.IsNullOrEmpty(tag.parentDirName))
                        {
                            // The old relative name is built the same way as in OnImageUnselected,
                            // from the name of the old file's immediate folder.
                            fileName = Path.Combine(new DirectoryInfo(Path.GetDirectoryName(deleteImagePath)).Name, fileName);
                        }
                        string oldFilePath = Path.Combine(tag.BaseDir, fileName);
                        // The old file is removed before the new one is written, so a failure in
                        // the copy or conversion leaves neither file in place.
                        if (System.IO.File.Exists(oldFilePath))
                        {
                            FileHelper.DeleteFile(oldFilePath);
                        }
                        if (tag.isToGrayscale)
                        {
                            string directoryName = Path.GetDirectoryName(destFile);
                            if (!System.IO.Directory.Exists(directoryName))
                            {
                                System.IO.Directory.CreateDirectory(directoryName);
                            }
                            using (FileStream stream = new FileStream(sourceFileName, FileMode.Open, FileAccess.Read))
                            {
                                stream.Position = 0L;
                                using (Bitmap img = new Bitmap(stream))
                                {
                                    byte[] buffer = TxFileUpdateBase.ConvertImageToGrayscale(img, 90, 0x3e800, !tag.isSetGray);
                                    img.Dispose();
                                    stream.Close();
                                    using (MemoryStream stream2 = new MemoryStream(buffer))
                                    {
                                        System.Drawing.Image.FromStream(stream2).Save(destFile, ImageFormat.Jpeg);
                                        stream2.Close();
                                        stream2.Dispose();
                                    }
                                }
                            }
                        }
                        else
                        {
                            FileHelper.FileCopy(sourceFileName, destFile);
                        }
                        if (!(string.IsNullOrEmpty(fileName) || string.IsNullOrEmpty(tag.ImageUris)))
                        {
                            // Contains is a substring test used as a quick guard. ReplaceEntry
                            // still matches whole entries only.
                            if (tag.ImageUris.Contains(fileName))
                            {
                                // The entry that equals the old relative name is swapped for the
                                // new path; other entries stay.
                                tag.ImageUris = ReplaceEntry(tag.ImageUris, fileName, path);
                            }
                            // When ImageUris changes, the rebuild replaces this selector, so the
                            // tooltip lasts only when the list stays the same.
                            select.ToolTip = destFile;
                        }
                        if (tag.AfterImageOperateEvent != null)
                        {
                            if (select.HasValue)
                            {
                                tag.AfterImageOperateEvent(new ImageOperatePara {
                                    Operate = ImageOperate.Change,
                                    OldFileName = deleteImagePath,
                                    NewFileName = select.SelectFiles[0]
                                });
                            }
                            else
                            {
                                tag.AfterImageOperateEvent(new ImageOperatePara {
                                    Operate = ImageOperate.Delete,
                                    OldFileName = oldFilePath
                                });
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reports a click on a filled entry with the local path of its Uri, and only when a
        /// callback is set and the selector has a value.
        /// </summary>
        private static void OnImageClick(object sender, RoutedEventArgs args)
        {
            ImageSelect select = sender as ImageSelect;
            if ((select != null) && select.IsVisible)
            {
                ImageSelectorGroup tag = select.Tag as ImageSelectorGroup;
                if ((tag != null) && (select.Uri != null))
                {
                    string localPath = select.Uri.LocalPath;
                    if ((tag.AfterImageOperateEvent != null) && select.HasValue)
                    {
                        tag.AfterImageOperateEvent(new ImageOperatePara {
                            Operate = ImageOperate.Clicked,
                            OldFileName = localPath
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Every change to ImageUris, from code or from the handlers above, rebuilds the panel.
        /// </summary>
        private static void OnImageUrisChanged(DependencyObject a, DependencyPropertyChangedEventArgs b)
        {
            SetControl(a as ImageSelectorGroup);
        }

        /// <summary>
        /// Splits on '|' and acts on the first entry that equals oldEntry exactly. A null newEntry
        /// removes that entry; otherwise it is replaced. For example, "a.jpg|b.jpg|c.jpg" with
        /// "b.jpg" and null gives "a.jpg|c.jpg", and with "d.jpg" gives "a.jpg|d.jpg|c.jpg". When
        /// no entry matches, the input is returned unchanged.
        /// </summary>
        private static string ReplaceEntry(string uris, string oldEntry, string newEntry)
        {
            List<string> entries = new List<string>(uris.Split(new char[] { '|' }));
            int index = entries.IndexOf(oldEntry);
            if (index < 0)
            {
                return uris;
            }
            if (newEntry == null)
            {
                entries.RemoveAt(index);
            }
            else
            {
                entries[index] = newEntry;
            }
            return string.Join("|", entries);
        }

        /// <summary>
        /// Clears the panel and adds the empty add selector first when not read-only. Each stored
        /// entry is then inserted before the last child, so the add selector stays at the end:
        /// [add] becomes [e1, add] and then [e1, e2, add].
        /// </summary>
        public static void SetControl(ImageSelectorGroup imageSelectorGroup)
        {
            lock (syncRoot)
            {
                imageSelectorGroup.panel.Children.Clear();
                if (!imageSelectorGroup.isReadOnly)
                {
                    ImageSelect element = new ImageSelect {
                        IsReadOnly = imageSelectorGroup.isReadOnly
                    };
                    element.IsMultipleSelect = imageSelectorGroup.isMultipleSelect;
                    element.Filter = imageSelectorGroup.filter;
                    element.Tag = imageSelectorGroup;
                    element.Width = imageSelectorGroup.selectorWidth;
                    element.Height = imageSelectorGroup.selectorHeight;
                    element.Margin = new Thickness(3.0);
                    // Only the add selector receives ImageSelected. Entry selectors receive the
                    // unselect, click and reselect handlers instead.
                    element.ImageSelected += new RoutedEventHandler(OnImageSelected);
                    imageSelectorGroup.panel.Children.Add(element);
                }
                if (!string.IsNullOrEmpty(imageSelectorGroup.ImageUris))
                {
                    foreach (string str in imageSelectorGroup.ImageUris.Split(new char[] { '|' }))
                    {
                        // An empty parentDirName is a substring of every entry, so this line never
                        // replaces it. A non-empty parentDirName is replaced by the directory part
                        // of the first entry that does not contain it.
                        if (!str.Contains(imageSelectorGroup.parentDirName))
                        {
                            imageSelectorGroup.parentDirName = Path.GetDirectoryName(str);
                        }
                        ImageSelect select = new ImageSelect {
                            IsReadOnly = imageSelectorGroup.isReadOnly,
                            Filter = imageSelectorGroup.filter
                        };
                        select.ImageUnselected += new RoutedEventHandler(OnImageUnselected);
                        select.ImageClick += new RoutedEventHandler(OnImageClick);
                        select.ImageReselected += new RoutedEventHandler(OnImageReselected);
                        select.Tag = imageSelectorGroup;
                        select.Width = imageSelectorGroup.selectorWidth;
                        select.Height = imageSelectorGroup.selectorHeight;
                        select.Margin = new Thickness(3.0);
                        string path = Path.Combine(imageSelectorGroup.BaseDir, str);
                        // The same path is used for the Uri, the preview and the tooltip. Only its
                        // file name is shown as the tooltip.
                        Uri uri = new Uri(path, UriKind.RelativeOrAbsolute);
                        select.SetValue(ImageSelect.UriPropertyKey, uri);
                        select.SetPreviewBrush(path);
                        // The selector is marked filled, which lets later click and reselect
                        // handling report it.
                        select.SetValue(ImageSelect.HasValuePropertyKey, true);
                        select.SetCurrentValue(FrameworkElement.ToolTipProperty, Path.GetFileName(path));
                        // Without an add selector, entries are simply appended in stored order.
                        if (!imageSelectorGroup.isReadOnly && (imageSelectorGroup.panel.Children.Count > 0))
                        {
                            imageSelectorGroup.panel.Children.Insert(imageSelectorGroup.panel.Children.Count - 1, select);
                        }
                        else
                        {
                            imageSelectorGroup.panel.Children.Add(select);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Carries the result of each action. Add fills NewFileName with the stored path. Change
        /// fills OldFileName with the replaced path and NewFileName with the chosen source. Delete
        /// fills OldFileName with the stored path. Clicked fills OldFileName with the entry's local
        /// path.
        /// </summary>
        public class ImageOperatePara
        {
            public ImageOperate Operate { get; set; }

            public string OldFileName { get; set; }

            public string NewFileName { get; set; }
        }

        public delegate void AfterImageOperate(ImageOperatePara para);

        /// <summary>
        /// Explicit values start at 1, so the default value 0 matches no named operation.
        /// </summary>
        public enum ImageOperate
        {
            Add = 1,
            Change = 2,
            Delete = 3,
            Clicked = 4
        }
    }
}
