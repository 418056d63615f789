/*
 * Holds the settings and current value of one configured item of a project table as a bindable
 * model built on ValidModelBase. Most string and bool setters return early when the new value
 * equals the stored one and otherwise call OnPropertyChanged. The ValidateXml attribute on each of
 * those properties ties it to an attribute name such as "id" or "defaultValue". Value and Type
 * also call ValidRaisePropertyChanged, and when their text really changed and PrjTable is set,
 * they flag the owning table through IsValueChange. A later block adds plain auto-properties and
 * aliases (Key, Content, ContentValue, ParentId, NodeValidateName) that read and write the
 * notifying properties, and ColDef projects Key and Identity into a small ColumnDefinition.
 */
using FileVerification.Common;
using System;
using System.Xml.Serialization;

namespace FileVerification.Model
{
    /// <summary>
    /// OnPropertyChanged and ValidRaisePropertyChanged are not declared here; every notifying
    /// setter below relies on them coming from ValidModelBase.
    /// </summary>
    public class ProjectSpecializedInfo : ValidModelBase
    {
        private string _id;
        [ValidateXml(Name = "id")]
        public string Id
        {
            get { return _id; }
            set
            {
                // string.Equals compares ordinally and treats two nulls as equal, so assigning the
                // same text, or null over null, returns before OnPropertyChanged and raises
                // nothing; the same guard opens each string setter below.
                if (string.Equals( _id , value))
                    return;
                _id = value;
                // The property is passed as a lambda rather than a name string, so a rename of Id
                // through refactoring keeps this notification in step.
                OnPropertyChanged(() => Id);
            }
        }
        /// <summary>
        /// Pid and Value carry no ValidateXml attribute, unlike Id and Name, though Pid notifies
        /// the same way; ParentId further down reads and writes it.
        /// </summary>
        private string _pid;
        public string Pid
        {
            get { return _pid; }
            set
            {
                if (string.Equals(_pid, value))
                    return;
                _pid = value;
                OnPropertyChanged(() => Pid);
            }
        }
        private string _name;
        [ValidateXml(Name = "name")]
        public string Name
        {
            get { return _name; }
            set
            {
                if (string.Equals(_name, value))
                    return;
                _name = value;
                OnPropertyChanged(() => Name);
            }
        }
        private string _fixLength;
        [ValidateXml(Name = "fixLength")]
        public string FixLength
        {
            get { return _fixLength; }
            set
            {
                if (string.Equals(_fixLength, value))
                    return;
                _fixLength = value;
                OnPropertyChanged(() => FixLength);
            }
        }
        private string _value;
        /// <summary>
        /// The item's current content; Content and ContentValue below are aliases for it, so writes
        /// through them take this same path.
        /// </summary>
        public string Value
        {
            get { return _value; }
            set
            {
                if (string.Equals(_value, value))
                    return;
                // OldValue is only refreshed when the value really differs, so afterwards it holds
                // the text this write replaced; setting "a" twice leaves OldValue on whatever
                // preceded the first "a".
                OldValue = this._value;
                _value = value;
                OnPropertyChanged(() => Value);
                // Listeners get the ordinary change from OnPropertyChanged first and the
                // validation-side call second, both naming Value.
                ValidRaisePropertyChanged(() => Value);
                // Null and empty text count as equal here: going from null to "" passes the
                // string.Equals guard and raises both notifications, but "" != "" is false, so
                // IsValueChange is left alone; going from "5" to "6" with PrjTable set flags the
                // table, and nothing here ever sets the flag back to false.
                if ((OldValue ?? "") != (_value ?? "") && PrjTable != null)
                {
                    PrjTable.IsValueChange = true;
                }
            }
        }
        private string _oldValue;
        /// <summary>
        /// XmlIgnore keeps this out of XmlSerializer output; the setter stores with no equality
        /// check or notification, so any caller can overwrite it silently between Value writes.
        /// </summary>
        [XmlIgnore]
        public string OldValue
        {
            get { return _oldValue; }
            set { _oldValue = value; }
        }
        /// <summary>
        /// 宽度数值
        /// </summary>
        private string _width;
        [ValidateXml(Name = "width")]
        public string Width
        {
            get { return _width; }
            set
            {
                if (string.Equals(_width, value))
                    return;
                _width = value;
                OnPropertyChanged(() => Width);
            }
        }
        /// <summary>
        /// 是否是唯一值用于判断文件是否重复的
        /// </summary>
        private bool _identity;
        /// <summary>
        /// ColDef below reads this flag as IsKey.
        /// </summary>
        [ValidateXml(Name = "identity")]
        public bool Identity
        {
            get { return _identity; }
            set
            {
                if (_identity == value)
                    return;
                _identity = value;
                OnPropertyChanged(() => Identity);
            }
        }
        /// <summary>
        /// 类型
        /// </summary>
        private string _type;
        [ValidateXml(Name = "type")]
        public string Type
        {
            get { return _type; }
            set
            {
                if (string.Equals(_type, value))
                    return;
                // Type keeps its previous value only in the local oldTp, whereas Value exposes its
                // previous value through OldValue.
                var oldTp = _type;
                _type = value;
                OnPropertyChanged(() => Type);
                ValidRaisePropertyChanged(() => Type);
                // Same null-versus-empty rule as Value: switching between null and "" notifies but
                // does not flag PrjTable. IsImageCol also reads this property.
                if ((oldTp ?? "") != (_type ?? "") && PrjTable != null)
                {
                    PrjTable.IsValueChange = true;
                }
            }
        }
        /// <summary>
        /// 选择框类型
        /// </summary>
        private string _checkBoxType;
        [ValidateXml(Name = "checkBoxType")]
        public string CheckBoxType
        {
            get { return _checkBoxType; }
            set
            {
                if (string.Equals(_checkBoxType, value))
                    return;
                _checkBoxType = value;
                OnPropertyChanged(() => CheckBoxType);
            }
        }

        /// <summary>
        /// 是否是隐藏项目
        /// </summary>
        private bool _isHide;
        [ValidateXml(Name = "isHide")]
        public bool IsHide
        {
            get { return _isHide; }
            set
            {
                if (_isHide == value)
                    return;
                _isHide = value;
                OnPropertyChanged(() => IsHide);
            }
        }
        /// <summary>
        ///编辑界面是否隐藏
        /// </summary>
        private bool _isHideInEditView;
        [ValidateXml(Name = "isHideInEditView")]
        public bool IsHideInEditView
        {
            get { return _isHideInEditView; }
            set
            {
                if (_isHideInEditView == value)
                    return;
                _isHideInEditView = value;
                OnPropertyChanged(() => IsHideInEditView);
            }
        }
        private bool _isShowInWordTable;
        [ValidateXml(Name = "isShowInWordTable")]
        public bool IsShowInWordTable
        {
            get { return _isShowInWordTable; }
            set
            {
                if (_isShowInWordTable == value)
                    return;
                _isShowInWordTable = value;
                OnPropertyChanged(() => IsShowInWordTable);
            }
        }
        /// <summary>
        /// 是否可用
        /// </summary>
        private bool _isEnabled = true;
        /// <summary>
        /// The field starts as true, so a new instance is enabled before any setter runs; disabling
        /// requires setting false explicitly.
        /// </summary>
        [ValidateXml(Name = "isEnabled")]
        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                if (_isEnabled == value)
                    return;
                _isEnabled = value;
                OnPropertyChanged(() => IsEnabled);
            }
        }
        /// <summary>
        /// 合并数量
        /// </summary>
        private string _colSpan;
        /// <summary>
        /// From ColSpan down to IsSummaryColumn, the eight setters only store the value and raise
        /// no OnPropertyChanged, so listeners for changes miss writes to these properties.
        /// </summary>
        [ValidateXml(Name = "colSpan")]
        public string ColSpan
        {
            get { return _colSpan; }
            set { _colSpan = value; }
        }
        /// <summary>
        /// 默认数据
        /// </summary>
        private object _defaultData;
        /// <summary>
        /// Typed as object, unlike the string properties around it, and its ValidateXml name is
        /// "defaultValue" rather than the property name.
        /// </summary>
        [ValidateXml(Name = "defaultValue")]
        public object DefaultData
        {
            get { return _defaultData; }
            set { _defaultData = value; }
        }
        /// <summary>
        /// 数据 XML 地址
        /// </summary>
        private string _xmlNodePath;
        [ValidateXml(Name = "xmlNodePath")]
        public string XmlNodePath
        {
            get { return _xmlNodePath; }
            set { _xmlNodePath = value; }
        }
        /// <summary>
        /// 是否更新链接的书签内容
        /// </summary>
        private bool _isUpdateLinkBookMarkContent;
        [ValidateXml(Name = "isUpdateLinkBookMarkContent")]
        public bool IsUpdateLinkBookMarkContent
        {
            get { return _isUpdateLinkBookMarkContent; }
            set { _isUpdateLinkBookMarkContent = value; }
        }
        /// <summary>
        /// 链接书签名称
        /// </summary>
        private string _linkBookMarkName;
        [ValidateXml(Name = "linkBookMarkName")]
        public string LinkBookMarkName
        {
            get { return _linkBookMarkName; }
            set { _linkBookMarkName = value; }
        }
        /// <summary>
        /// 链接 项目数据表格 列ID,如果是-1，则将数据附加到最后一行
        /// </summary>
        private string _linkColId;
        /// <summary>
        /// Held as text, so the -1 marker arrives as the string "-1"; nothing in this class parses
        /// or checks it.
        /// </summary>
        [ValidateXml(Name = "linkColId")]
        public string LinkColId
        {
            get { return _linkColId; }
            set { _linkColId = value; }
        }
        private bool _colIsColumnNameNumberIncrement;
        [ValidateXml(Name = "isColumnNameNumberIncrement")]
        public bool IsColumnNameNumberIncrement
        {
            get { return _colIsColumnNameNumberIncrement; }
            set { _colIsColumnNameNumberIncrement = value; }
        }
        /// <summary>
        /// 是否求和列
        /// </summary>
        private bool _isSummaryColumn;
        [ValidateXml(Name = "isSummaryColumn")]
        public bool IsSummaryColumn
        {
            get { return _isSummaryColumn; }
            set { _isSummaryColumn = value; }
        }

        /// <summary>
        /// Idx has its own storage and is independent of Id, Index and GenerateIdx; changing one
        /// leaves the others as they were.
        /// </summary>
        private string _idx;
        /// <summary>
        /// 标识ID
        /// </summary>
        [ValidateXml(Name = "idx")]
        public string Idx
        {
            get { return _idx; }
            set
            {
                if (string.Equals(_idx, value))
                    return;
                _idx = value;
                OnPropertyChanged(() => Idx);
            }
        }

        /// <summary>
        /// Back-reference to the owning table, kept out of XmlSerializer output by XmlIgnore. Value
        /// and Type flag a table only through this reference, so changes made while it is null are
        /// never reported to any table, even after it is set. The setter raises no notification.
        /// </summary>
        private ProjectTable _prjTable;
        /// <summary>
        /// 标识所属项目表格
        /// </summary>
        [XmlIgnore]
        public ProjectTable PrjTable
        {
            get { return _prjTable; }
            set { _prjTable = value; }
        }
        private string _colWordHorizontalAlignment;
        /// <summary>
        /// 单元格里面的文本在水平方向上的对齐方式
        /// </summary>
        [ValidateXml(Name = "wordHorizontalAlignment")]
        public string WordHorizontalAlignment
        {
            get { return _colWordHorizontalAlignment; }
            set
            {
                if (string.Equals(_colWordHorizontalAlignment, value))
                    return;
                _colWordHorizontalAlignment = value;
                OnPropertyChanged(() => WordHorizontalAlignment);
            }
        }
        private string _colCommandName;
        /// <summary>
        /// 下拉框列的命令名
        /// </summary>
        [ValidateXml(Name = "commandName")]
        public string CommandName
        {
            get { return _colCommandName; }
            set
            {
                if (string.Equals(_colCommandName, value))
                    return;
                _colCommandName = value;
                OnPropertyChanged(() => CommandName);
            }
        }
        /// <summary>
        ///输入校验方式
        /// </summary>
        private string _colInputValid;
        [ValidateXml(Name = "inputValid")]
        public string InputValid
        {
            get { return _colInputValid; }
            set
            {
                if (string.Equals(_colInputValid, value))
                    return;
                _colInputValid = value;
                OnPropertyChanged(() => InputValid);
            }
        }
        /// <summary>
        /// 最大长度
        /// </summary>
        private string _colMaxLength;
        /// <summary>
        /// MaxLength, CheckMaxLength and IsRequired are stored as strings; no conversion to a
        /// number or bool happens in this class.
        /// </summary>
        [ValidateXml(Name = "maxLength")]
        public string MaxLength
        {
            get { return _colMaxLength; }
            set
            {
                if (string.Equals(_colMaxLength, value))
                    return;
                _colMaxLength = value;
                OnPropertyChanged(() => MaxLength);
            }
        }
        /// <summary>
        /// 是否检查最大长度
        /// </summary>
        private string _colCheckMaxLength;
        [ValidateXml(Name = "checkMaxLength")]
        public string CheckMaxLength
        {
            get { return _colCheckMaxLength; }
            set
            {
                if (string.Equals(_colCheckMaxLength, value))
                    return;
                _colCheckMaxLength = value;
                OnPropertyChanged(() => CheckMaxLength);
            }
        }


        /// <summary>
        /// 文本换行则用次字段替换
        /// </summary>
        private string _colNewLineReplace;
        [ValidateXml(Name = "newLineReplace")]
        public string NewLineReplace
        {
            get { return _colNewLineReplace; }
            set
            {
                if (string.Equals(_colNewLineReplace, value))
                    return;
                _colNewLineReplace = value;
                OnPropertyChanged(() => NewLineReplace);
            }
        }
        /// <summary>
        /// 是否是下拉列表必选列
        /// </summary>
        private string _colIsRequired;
        [ValidateXml(Name = "isRequired")]
        public string IsRequired
        {
            get { return _colIsRequired; }
            set
            {
                if (string.Equals(_colIsRequired, value))
                    return;
                _colIsRequired = value;
                OnPropertyChanged(() => IsRequired);
            }
        }
        /// <summary>
        /// 同步的字段名
        /// </summary>
        private string _colSyncFieldName;
        [ValidateXml(Name = "syncFieldName")]
        public string SyncFieldName
        {
            get { return _colSyncFieldName; }
            set
            {
                if (string.Equals(_colSyncFieldName, value))
                    return;
                _colSyncFieldName = value;
                OnPropertyChanged(() => SyncFieldName);
            }
        }
        /// <summary>
        /// An int that reads as 0 until set, and its setter compares with == instead of
        /// string.Equals.
        /// </summary>
        private int _colWordShowIdx;
        /// <summary>
        /// 列显示的顺序
        /// </summary>
        [ValidateXml(Name = "wordShowIdx")]
        public int WordShowIdx
        {
            get { return _colWordShowIdx; }
            set
            {
                if (_colWordShowIdx == value)
                    return;
                _colWordShowIdx = value;
                OnPropertyChanged(() => WordShowIdx);
            }
        }

        private bool _isDefaultDataDisabled;
        /// <summary>
        /// 是否是默认数据禁用
        /// </summary>
        [ValidateXml(Name = "isDefaultDataDisabled")]
        public bool IsDefaultDataDisabled
        {
            get { return _isDefaultDataDisabled; }
            set
            {
                if (_isDefaultDataDisabled == value)
                    return;
                _isDefaultDataDisabled = value;
                OnPropertyChanged(() => IsDefaultDataDisabled);
            }
        }
        /// <summary>
        /// 格式化
        /// </summary>
        private string _colFormatValue;
        [ValidateXml(Name = "formatValue")]
        public string FormatValue
        {
            get { return _colFormatValue; }
            set
            {
                if (string.Equals(_colFormatValue, value))
                    return;
                _colFormatValue = value;
                OnPropertyChanged(() => FormatValue);
            }
        }
        /// <summary>
        /// 格式代码
        /// </summary>
        private string _colFormatCodes;
        [ValidateXml(Name = "formatCodes")]
        public string FormatCodes
        {
            get { return _colFormatCodes; }
            set
            {
                if (string.Equals(_colFormatCodes, value))
                    return;
                _colFormatCodes = value;
                OnPropertyChanged(() => FormatCodes);
            }
        }

        /// <summary>
        /// 生成列编号
        /// </summary>
        private string _colGenerateId;
        /// <summary>
        /// The backing field is named _colGenerateId while the property and its XML name use Idx;
        /// both hold the same single stored text.
        /// </summary>
        [ValidateXml(Name = "generateIdx")]
        public string GenerateIdx
        {
            get { return _colGenerateId; }
            set
            {
                if (string.Equals(_colGenerateId, value))
                    return;
                _colGenerateId = value;
                OnPropertyChanged(() => GenerateIdx);
            }
        }

        /// <summary>
        /// 默认数据是否可编辑
        /// </summary>
        private bool _isEditWithDefault;
        [ValidateXml(Name = "isEditWithDefault")]
        public bool IsEditWithDefault
        {
            get { return _isEditWithDefault; }
            set
            {
                if (_isEditWithDefault == value)
                    return;
                _isEditWithDefault = value;
                OnPropertyChanged(() => IsEditWithDefault);
            }
        }

        /// <summary>
        /// 头列链接
        /// </summary>
        private string _linkHeaderId;
        [ValidateXml(Name = "linkHeaderId")]
        public string LinkHeaderId
        {
            get { return _linkHeaderId; }
            set
            {
                if (string.Equals(_linkHeaderId, value))
                    return;
                _linkHeaderId = value;
                OnPropertyChanged(() => LinkHeaderId);
            }
        }
        /// <summary>
        /// 显示名称
        /// </summary>
        private string _colDisplayName;
        /// <summary>
        /// 显示名称
        /// </summary>
        [ValidateXml(Name = "displayName")]
        public string DisplayName
        {
            get { return _colDisplayName; }
            set
            {
                if (string.Equals(_colDisplayName, value))
                    return;
                _colDisplayName = value;
                OnPropertyChanged(() => DisplayName);
            }
        }

        private bool _comboxCanEditable;
        /// <summary>
        /// 下拉框是否可以编辑
        /// </summary>
        [ValidateXml(Name = "comboxCanEditable")]
        public bool ComboxCanEditable
        {
            get { return _comboxCanEditable; }
            set
            {
                if (_comboxCanEditable == value)
                    return;
                _comboxCanEditable = value;
                OnPropertyChanged(() => ComboxCanEditable);
            }
        }

        /// <summary>
        /// 判断是否是图片类型列:图片类型
        /// </summary>
        /// <returns></returns>
        public bool IsImageCol()
        {
            // Uses ordinal, case-sensitive == on Type, so "picture" or a null Type gives false;
            // only the two exact texts "Picture" and "ISignetMark" return true.
            return Type == ("Picture") || Type == ("ISignetMark");
        }

        public ProjectSpecializedInfo()
        {
            // IsEnabled already starts true from its field initializer, so this assignment meets
            // the equality check in the setter and raises no notification.
            IsEnabled = true;
        }

        // Members the region parts use that this class did not hold.
        public string CellColumnNumber { get; set; }
        /// <summary>
        /// Like CellColumnNumber above, this and the auto-properties that follow, apart from the
        /// forwarding ones, are plain stored values with no ValidateXml attribute and no change
        /// notification.
        /// </summary>
        public string CellRowNumber { get; set; }
        /// <summary>
        /// Key forwards to Id, so writing Key runs Id's equality check and raises the notification
        /// for Id, not for Key; ColDef reads Key.
        /// </summary>
        public string Key { get => Id; set => Id = value; }
        public string ValidId { get; set; }
        public int ColumnNum { get; set; }
        public int Index { get; set; }
        public int ColumnOrderIndex { get; set; }
        public string RelateXmlNodePath { get; set; }
        public string Code { get; set; }
        public bool IsCustomizeColumn { get; set; }
        public string propertyId { get; set; }
        public int DisplayIndex { get; set; }
        public string MarkName { get; set; }
        public string Align { get; set; }
        public string RelateUI { get; set; }
        public int Section { get; set; }
        public int SectionIndex { get; set; }
        public string ValidateId { get; set; }
        public string CellMark { get; set; }
        public string WordMark { get; set; }
        public string SerialNumber { get; set; }
        public string GMT_MODIFIED { get; set; }
        public string ProjectId { get; set; }
        public string ColumnName { get; set; }
        public string Group { get; set; }
        public string SpecializedInfoID { get; set; }
        public string CbzjKey { get; set; }
        public bool IsUse { get; set; }
        public string validfilterId { get; set; }
        public int Sort { get; set; }
        public string AllValue { get; set; }
        public string Position { get; set; }
        public int Row { get; set; }
        public string NameInWordTable { get; set; }
        public string TabName { get; set; }
        public string ColName { get; set; }
        public string ColCode { get; set; }
        public string Validate { get; set; }
        public string Which { get; set; }
        public string IsAppear { get; set; }
        public string TableCode { get; set; }
        public string WordFieldName { get; set; }
        public string ClieckSourceType { get; set; }
        public int ColIndex { get; set; }
        public string Mark { get; set; }
        public string Title { get; set; }
        public string ExcelVersion { get; set; }
        public string ColumnId { get; set; }
        public int RowIndex { get; set; }
        /// <summary>
        /// IsHidden is its own stored flag, and neither reads nor writes IsHide or
        /// IsHideInEditView; IsShow likewise stands apart from IsShowInWordTable.
        /// </summary>
        public bool IsHidden { get; set; }
        public bool IsDefault { get; set; }
        public string XmlName { get; set; }
        public bool IsShow { get; set; }
        public int ColumnIndex { get; set; }
        public int SortIndex { get; set; }
        public XlStyle Style { get; set; }
        public string WordTypeMark { get; set; }
        /// <summary>
        /// Content and ContentValue both forward to Value, so a write through either updates
        /// OldValue, raises Value's notifications and can flag PrjTable, just as setting Value
        /// does.
        /// </summary>
        public string Content { get => Value; set => Value = value; }
        public string ContentValue { get => Value; set => Value = value; }
        public int SortIdx { get; set; }
        public string Number { get; set; }
        public string Indenty { get; set; }
        /// <summary>
        /// ParentId forwards to Pid, and NodeValidateName further down forwards to Name; each write
        /// keeps the equality check and notification of the property it wraps.
        /// </summary>
        public string ParentId { get => Pid; set => Pid = value; }
        public string EntityName { get; set; }
        public string EntityValue { get; set; }
        public string CategoryName { get; set; }
        public string NodeValidateName { get => Name; set => Name = value; }

        /// <summary>
        /// The cell's column as the project-table save reads it: KeyValue and KeyForSave are the column
        /// Key, IsKey is Identity (the column whose value is carried over).
        /// </summary>
        [XmlIgnore]
        [Newtonsoft.Json.JsonIgnore]
        public ColumnDefinition ColDef => new ColumnDefinition { KeyValue = Key, KeyForSave = Key, IsKey = Identity };

        /// <summary>
        /// A plain holder: ColDef builds a new one from Key and Identity on every read, so setting
        /// KeyValue, KeyForSave or IsKey on it changes neither property. The XmlIgnore and
        /// JsonIgnore attributes keep ColDef itself out of XmlSerializer and Newtonsoft.Json
        /// output.
        /// </summary>
        public class ColumnDefinition
        {
            public string KeyValue { get; set; }
            public string KeyForSave { get; set; }
            public bool IsKey { get; set; }
        }
        /// <summary>Whether the column is read from Excel (the Sj tables leave out "No" columns).</summary>
        public string ExcelRead { get; set; }
    }
}
