/*
 * Holds one attachment file's details for data binding. Most setters ignore equal values and
 * otherwise raise change notifications through the base class's OnPropertyChanged. A blank path,
 * name or format records an error through SetErrorMessage. RelativePath is computed from FilePath,
 * FileName and FileFormat, so changing any of these also notifies RelativePath. FileType and
 * FileTypeStr are kept in step: text that is set is parsed into the enum, and reading the text
 * when none is set fills it in from the enum. Several later properties are plain storage with no
 * notification, and two of them forward to other properties.
 */
using FileVerification.Common;
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Linq.Expressions;
using static XAgpeP1H9bSvSTFYD6.GdT1JheOpi8imanVOW;
using System.Runtime.CompilerServices;
namespace FileVerification.Model
{
    /// <summary>
    /// 附件文件信息
    /// </summary>
    public class AttachmentFileInfo : ValidModelBase
    {
        private string _idx;
        public string Idx
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _idx;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Ordinal comparison means setting the same text, including null onto null, raises
                // no event, while a change only in letter case counts as a change.
                if (string.Equals(_idx, value, StringComparison.Ordinal))
                    return;
                _idx = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(Idx)));
            }
        }
        private string _filePath;
        public string FilePath
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _filePath;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (string.Equals(_filePath, value, StringComparison.Ordinal))
                    return;
                _filePath = value;
                // RelativePath is built from FilePath, so its listeners are told first, before
                // FilePath's own notification.
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(RelativePath)));
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(FilePath)));

                // A null, empty or whitespace value is still stored and announced before the error
                // is recorded against the field with the message from qeyiZpYrCY(214).
                if (string.IsNullOrWhiteSpace(value))
                {
                    this.SetErrorMessage(() => _filePath, qeyiZpYrCY(214));
                }

            }
        }
        private AttachmentType _fileType;
        public AttachmentType FileType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _fileType;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (_fileType == value)
                    return;
                _fileType = value;
                // FileTypeStr reads FileType when it has no text of its own, so bindings to the
                // text are told of the enum change too.
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(FileTypeStr)));
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(FileType)));
            }
        }
        private string _fileFormat;
        public string FileFormat
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _fileFormat;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (string.Equals(_fileFormat, value, StringComparison.Ordinal))
                    return;
                _fileFormat = value;
                // As with FilePath, RelativePath is notified first, and a blank format is stored
                // before the same error message is recorded for it.
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(RelativePath)));
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(FileFormat)));
                if (string.IsNullOrWhiteSpace(value))
                {
                    this.SetErrorMessage(() => _fileFormat, qeyiZpYrCY(214));
                }
            }
        }
        private string _fileName;
        public string FileName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _fileName;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (string.Equals(_fileName, value, StringComparison.Ordinal))
                    return;
                _fileName = value;
                // The file name is the middle part of RelativePath, so that property is notified
                // as well, and a blank name records the same error.
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(RelativePath)));
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(FileName)));
                if (string.IsNullOrWhiteSpace(value))
                {
                    this.SetErrorMessage(() => _fileName, qeyiZpYrCY(214));
                }
            }
        }
        private bool _canChangeFileType;
        public bool CanChangeFileType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _canChangeFileType;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The value is compared directly, so assigning the current flag raises nothing.
                if (_canChangeFileType == value)
                    return;
                _canChangeFileType = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(CanChangeFileType)));
            }
        }
        private bool _canChangeFileTypeNew;
        public bool CanChangeFileTypeNew
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _canChangeFileTypeNew;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (_canChangeFileTypeNew == value)
                    return;
                _canChangeFileTypeNew = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(CanChangeFileTypeNew)));
            }
        }
        private bool _isDelete;
        public bool IsDelete
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _isDelete;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (_isDelete == value)
                    return;
                _isDelete = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsDelete)));
            }
        }
        /// <summary>
        /// The preview text is written to the field rather than the property, so constructing the
        /// object raises no change event.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AttachmentFileInfo()
        {
            _previewText = qeyiZpYrCY(244);
        }
        private SignInfo _SignInfo;
        /// <summary>
        /// XmlSerializer skips SignInfo, so it is neither written to XML nor restored from it.
        /// </summary>
        [XmlIgnore]
        public SignInfo SignInfo
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _SignInfo;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _SignInfo = value;
            }
        }
        /// <summary>
        /// BookmarkName, FullFilePath and Operate store whatever they are given, with no equality
        /// check and no change notification.
        /// </summary>
        private string _bookmarkName;
        public string BookmarkName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _bookmarkName;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _bookmarkName = value;
            }
        }
        private string FullPath;
        public string FullFilePath
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return FullPath;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                FullPath = value;
            }
        }
        private string _operate;
        public string Operate
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _operate;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _operate = value;
            }
        }


        private bool _isPreview;
        public bool IsCanPreview
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _isPreview;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (_isPreview == value)
                    return;
                _isPreview = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsCanPreview)));
            }
        }
        private string _previewText;
        public string PreviewText
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _previewText;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (string.Equals(_previewText, value, StringComparison.Ordinal))
                    return;
                _previewText = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(PreviewText)));
            }
        }

        public string RelativePath
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // With FilePath "a", FileName "b" and FileFormat "c", this gives "a", then
                // qeyiZpYrCY(232), then "b", then qeyiZpYrCY(238), then "c". With an empty or null
                // FilePath, the first part and its separator are dropped, and a null name or
                // format is joined as empty text.
                return (string.IsNullOrEmpty(FilePath) ? "" : FilePath + qeyiZpYrCY(232)) + FileName + qeyiZpYrCY(238) + FileFormat;
            }
        }
        private string _fileTypeStr;
        public string FileTypeStr
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The enum's display name is looked up once and cached in the field. For 自定义
                // nothing is filled in, so the getter returns whatever text was set, which may be
                // null.
                if (string.IsNullOrEmpty(_fileTypeStr) && this.FileType != AttachmentType.自定义)
                {
                    _fileTypeStr = EnumHelper.GetEnumName(this.FileType);
                }
                return _fileTypeStr;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (string.Equals(_fileTypeStr, value, StringComparison.Ordinal))
                    return;
                _fileTypeStr = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(FileTypeStr)));
                // Non-empty text is parsed into the enum. A result of 自定义 leaves FileType
                // untouched, so custom text sits alongside the type that was already set.
                if (!string.IsNullOrEmpty(value))
                {
                    AttachmentType code = EnumHelper.ParseEnum<AttachmentType>(value);
                    if (code != AttachmentType.自定义)
                    {
                        // Going through the FileType setter raises FileTypeStr and FileType
                        // notifications when the type actually changes.
                        FileType = code;
                    }
                }
                // This runs for every real change of the text, including a change to null or
                // empty, after any FileType update.
                this.ValidRaisePropertyChanged(() => FileTypeStr);
            }
        }

        // Members the region parts use that this class did not hold.
        public string Code { get; set; }
        /// <summary>
        /// This forwards to FileType, so it shares FileType's equality check and notifications,
        /// unlike the auto-properties around it.
        /// </summary>
        public AttachmentType AttachmentType { get => FileType; set => FileType = value; }
        public bool IsChecked { get; set; }
        public string MasterType { get; set; }
        public string BelongToFileGuid { get; set; }
        public string DictionaryID { get; set; }
        public string IsDel { get; set; }
        public string Remarks { get; set; }
        public string FileExtension { get; set; }
        public bool IsInclude { get; set; }
        public string Type { get; set; }
        public bool IsEnable { get; set; }
        public bool IsContain { get; set; }
        public string FlagFile { get; set; }
        public bool IsReference { get; set; }
        public bool IsSelected { get; set; }
        public int IsInUse { get; set; }
        /// <summary>
        /// This reads and writes the same field as FullFilePath, so the two names always hold the
        /// same path.
        /// </summary>
        public string LocalFullPath { get => FullFilePath; set => FullFilePath = value; }
    }
}
