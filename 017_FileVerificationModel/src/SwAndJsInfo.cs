/*
 * Holds one table row's data as a WPF-bindable object that raises PropertyChanged whenever a
 * property actually changes value. Instances come from the parameterless constructor or from
 * FromTableRow, which picks three cells out of a ProjectSpecializedRowInfo by their Name. Every
 * setter compares the new value with the stored one, returns early when they match, and otherwise
 * stores it and raises a cached event argument. DisplayName and DisplayNameColor are computed from
 * NameInfo, so the NameInfo setter also raises their notifications, and the DisplayName setter
 * writes through into NameInfo.Value. ChildChapterList holds nested instances of the same type and
 * is excluded from XML serialization.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Media;
using System.Xml.Serialization;
using FileVerification.Common;

namespace FileVerification.Model
{
    /// <summary>
    /// Each instance is a node: it may hold child nodes in ChildChapterList and carries the row
    /// cells that back its name, content and image.
    /// </summary>
    public class SwAndJsInfo : INotifyPropertyChanged
    {
        /// <summary>
        /// Event arguments are created once per property and reused for every notification, so
        /// raising a change allocates nothing. The DisplayName and DisplayNameColor arguments are
        /// raised from the NameInfo setter, because neither of those properties stores its own
        /// value.
        /// </summary>
        private static readonly PropertyChangedEventArgs ArgsIdx = new PropertyChangedEventArgs(nameof(Idx));
        private static readonly PropertyChangedEventArgs ArgsParentIdx = new PropertyChangedEventArgs(nameof(ParentIdx));
        private static readonly PropertyChangedEventArgs ArgsName = new PropertyChangedEventArgs(nameof(Name));
        private static readonly PropertyChangedEventArgs ArgsContent = new PropertyChangedEventArgs(nameof(Content));
        private static readonly PropertyChangedEventArgs ArgsImageDir = new PropertyChangedEventArgs(nameof(ImageDir));
        private static readonly PropertyChangedEventArgs ArgsImages = new PropertyChangedEventArgs(nameof(Images));
        private static readonly PropertyChangedEventArgs ArgsIsNameEditing = new PropertyChangedEventArgs(nameof(IsNameEditing));
        private static readonly PropertyChangedEventArgs ArgsRowInfo = new PropertyChangedEventArgs(nameof(RowInfo));
        private static readonly PropertyChangedEventArgs ArgsNameInfo = new PropertyChangedEventArgs(nameof(NameInfo));
        private static readonly PropertyChangedEventArgs ArgsDisplayName = new PropertyChangedEventArgs(nameof(DisplayName));
        private static readonly PropertyChangedEventArgs ArgsDisplayNameColor = new PropertyChangedEventArgs(nameof(DisplayNameColor));
        private static readonly PropertyChangedEventArgs ArgsContentInfo = new PropertyChangedEventArgs(nameof(ContentInfo));
        private static readonly PropertyChangedEventArgs ArgsImageInfo = new PropertyChangedEventArgs(nameof(ImageInfo));
        private static readonly PropertyChangedEventArgs ArgsIsSelect = new PropertyChangedEventArgs(nameof(IsSelect));
        private static readonly PropertyChangedEventArgs ArgsRowIdx = new PropertyChangedEventArgs(nameof(RowIdx));
        private static readonly PropertyChangedEventArgs ArgsChildChapterList = new PropertyChangedEventArgs(nameof(ChildChapterList));

        /// <summary>
        /// Backing fields start at their defaults: null strings and references, false booleans. The
        /// constructor then sets isNameEditing to true.
        /// </summary>
        private string idx;
        private string parentIdx;
        private string name;
        private string content;
        private string imageDir;
        private string images;
        private bool isNameEditing;
        private ProjectSpecializedRowInfo rowInfo;
        private ProjectSpecializedInfo nameInfo;
        private string displayName;
        private ProjectSpecializedInfo contentInfo;
        private ProjectSpecializedInfo imageInfo;
        private bool isSelect;
        private string rowIdx;
        private ThreadSafeObservableCollection<SwAndJsInfo> childChapterList;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static SwAndJsInfo FromTableRow(ProjectSpecializedRowInfo rowInfo)
        {
            // Idx takes the row's RowId, and each of the three cells is the first TabRows element
            // whose Value has the given Name. ParentIdx, Name, Content and the other plain fields
            // stay unset. The object initializer runs after the constructor, so IsNameEditing is
            // already true, and no handlers are subscribed yet to receive these notifications.
            return new SwAndJsInfo
            {
                Idx = rowInfo.RowId,
                RowInfo = rowInfo,
                NameInfo = rowInfo.TabRows.FirstOrDefault(x => x.Value.Name == "TxtKeyName").Value,
                ContentInfo = rowInfo.TabRows.FirstOrDefault(x => x.Value.Name == "TxtContent").Value,
                ImageInfo = rowInfo.TabRows.FirstOrDefault(x => x.Value.Name == "TxtImage").Value
            };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SwAndJsInfo()
        {
            // The field defaults to false, so this assignment passes the equality check and raises
            // IsNameEditing. No handler can be attached this early, so nothing observes it.
            IsNameEditing = true;
        }
        #region Model Property: Idx
        /// <summary>
        /// idx
        /// </summary>
        public string Idx
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return idx; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // An ordinal comparison is case-sensitive and ignores culture, so "a" replacing
                // "A" counts as a change. Two nulls compare equal, so assigning null to an unset
                // field raises nothing.
                if (string.Equals(idx, value, StringComparison.Ordinal))
                    return;

                idx = value;
                OnPropertyChanged(ArgsIdx);
            }
        }
        #endregion

        #region Model Property: ParentIdx
        /// <summary>
        /// parentIdx
        /// </summary>
        public string ParentIdx
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return parentIdx; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (string.Equals(parentIdx, value, StringComparison.Ordinal))
                    return;

                parentIdx = value;
                OnPropertyChanged(ArgsParentIdx);
            }
        }
        #endregion

        #region Model Property: Name
        /// <summary>
        /// name
        /// </summary>
        public string Name
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return name; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (string.Equals(name, value, StringComparison.Ordinal))
                    return;

                name = value;
                OnPropertyChanged(ArgsName);
            }
        }
        #endregion

        #region Model Property: Content
        /// <summary>
        /// Content
        /// </summary>
        public string Content
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return content; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (string.Equals(content, value, StringComparison.Ordinal))
                    return;

                content = value;
                OnPropertyChanged(ArgsContent);
            }
        }
        #endregion

        #region Model Property: ImageDir
        /// <summary>
        /// ImageDir
        /// </summary>
        public string ImageDir
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return imageDir; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (string.Equals(imageDir, value, StringComparison.Ordinal))
                    return;

                imageDir = value;
                OnPropertyChanged(ArgsImageDir);
            }
        }
        #endregion

        #region Model Property: Images
        /// <summary>
        /// Images
        /// </summary>
        public string Images
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return images; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (string.Equals(images, value, StringComparison.Ordinal))
                    return;

                images = value;
                OnPropertyChanged(ArgsImages);
            }
        }
        #endregion

        #region Model Property: IsNameEditing
        /// <summary>
        /// IsNameEditing
        /// </summary>
        public bool IsNameEditing
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return isNameEditing; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (isNameEditing == value)
                    return;

                isNameEditing = value;
                OnPropertyChanged(ArgsIsNameEditing);
            }
        }
        #endregion

        #region Model Property: RowInfo
        /// <summary>
        /// RowInfo
        /// </summary>
        public ProjectSpecializedRowInfo RowInfo
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return rowInfo; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The static object.Equals handles null on either side and otherwise defers to the
                // type's Equals, which falls back to reference identity unless
                // ProjectSpecializedRowInfo overrides it.
                if (Equals(rowInfo, value))
                    return;

                rowInfo = value;
                OnPropertyChanged(ArgsRowInfo);
            }
        }
        #endregion

        #region Model Property: NameInfo
        /// <summary>
        /// NameInfo
        /// </summary>
        public ProjectSpecializedInfo NameInfo
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return nameInfo; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (Equals(nameInfo, value))
                    return;

                nameInfo = value;
                OnPropertyChanged(ArgsNameInfo);
                // DisplayName and DisplayNameColor are derived from NameInfo, so bindings on them
                // would keep stale values without these two extra notifications. Changes made
                // directly to NameInfo.Value elsewhere raise nothing from this class.
                OnPropertyChanged(ArgsDisplayName);
                OnPropertyChanged(ArgsDisplayNameColor);
            }
        }
        #endregion
        #region Model Property: DisplayName
        /// <summary>
        /// DisplayName
        /// </summary>
        public string DisplayName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The name cell wins only when it exists and is non-empty. For example, a NameInfo
                // whose Value is "" still shows the "Δ" placeholder.
                if (NameInfo != null && !string.IsNullOrEmpty(NameInfo.Value))
                    return NameInfo.Value;

                return "Δ";
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The argument is an ordinal comparison against the value stored in NameInfo.
                if (string.Equals(NameInfo?.Value, value, StringComparison.Ordinal))
                    return;

                // When NameInfo is null, the value lands only in displayName, and the getter keeps
                // returning "Δ". For the same reason, assigning null with no NameInfo returns
                // early above, since null equals null.
                displayName = value;
                // Writing through keeps the name cell in the row as the single source that the
                // getter reads back.
                if (NameInfo != null)
                    NameInfo.Value = value;
                // NameInfo is raised as well even though its reference is unchanged, because its
                // Value has just been replaced.
                OnPropertyChanged(ArgsDisplayName);
                OnPropertyChanged(ArgsNameInfo);
            }
        }
        #endregion

        #region Model Property: DisplayNameColor
        /// <summary>
        /// DisplayNameColor
        /// </summary>
        public Brush DisplayNameColor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // This uses the same test as DisplayName, so the orange colour always accompanies
                // the "Δ" placeholder and black accompanies a real name. There is no setter;
                // bindings refresh only through the notification raised when NameInfo is assigned.
                if (NameInfo != null && !string.IsNullOrEmpty(NameInfo.Value))
                    return Brushes.Black;

                return Brushes.Orange;
            }
        }
        #endregion
        #region Model Property: ContentInfo
        /// <summary>
        /// ContentInfo
        /// </summary>
        public ProjectSpecializedInfo ContentInfo
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return contentInfo; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Replacing the cell object raises ContentInfo, but edits to the cell's own fields
                // pass through this class unseen.
                if (Equals(contentInfo, value))
                    return;

                contentInfo = value;
                OnPropertyChanged(ArgsContentInfo);
            }
        }
        #endregion

        #region Model Property: ImageInfo
        /// <summary>
        /// ImageInfo
        /// </summary>
        public ProjectSpecializedInfo ImageInfo
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return imageInfo; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // ImageInfo follows the same rule as ContentInfo: only a different cell reference,
                // by Equals, raises a notification.
                if (Equals(imageInfo, value))
                    return;

                imageInfo = value;
                OnPropertyChanged(ArgsImageInfo);
            }
        }
        #endregion
        #region Model Property: IsSelect
        /// <summary>
        /// IsSelect
        /// </summary>
        public bool IsSelect
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return isSelect; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Like IsNameEditing, this flag starts false and raises a notification only on an
                // actual toggle.
                if (isSelect == value)
                    return;

                isSelect = value;
                OnPropertyChanged(ArgsIsSelect);
            }
        }
        #endregion

        #region Model Property: RowIdx
        /// <summary>
        /// RowIdx
        /// </summary>
        public string RowIdx
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return rowIdx; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // RowIdx is kept separately from Idx; FromTableRow fills only Idx, so RowIdx stays
                // null until assigned.
                if (string.Equals(rowIdx, value, StringComparison.Ordinal))
                    return;

                rowIdx = value;
                OnPropertyChanged(ArgsRowIdx);
            }
        }
        #endregion
        #region Model Property: ChildChapterList
        /// <summary>
        /// ChildChapterList
        /// </summary>
        [XmlIgnore]
        public ThreadSafeObservableCollection<SwAndJsInfo> ChildChapterList
        {
            // Because of XmlIgnore, XmlSerializer neither writes nor reads the children, so the
            // tree is flattened in XML output. Assigning a new collection raises ChildChapterList,
            // but adding or removing items does not; that is left to the collection's own
            // notifications.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return childChapterList; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (Equals(childChapterList, value))
                    return;

                childChapterList = value;
                OnPropertyChanged(ArgsChildChapterList);
            }
        }
        #endregion
        #region INotifyPropertyChanged Members

        /// <summary>
        /// The field target puts NonSerialized on the compiler-generated delegate field, so
        /// formatters that honour the attribute skip the subscribed handlers instead of trying to
        /// serialize them.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            // Copying the delegate to a local means a handler unsubscribing on another thread
            // between the check and the call cannot cause a NullReferenceException. Handlers run
            // synchronously on the thread that called the setter.
            var handler = PropertyChanged;

            handler?.Invoke(this, eventArgs);
        }
        #endregion
    }
}
