/*
 * Holds the settings of one verification field as a bindable object. Each tagged setting lives in
 * a private field behind a property that ignores writes of an equal value; otherwise it stores the
 * new value and raises PropertyChanged through a shared helper. Some setters also announce
 * computed properties that read them: Name refreshes HistoryKey, Type and IsCheckBox refresh
 * TypeStr, and IsRequired refreshes RequiredStr. A second block of plain auto-properties carries
 * extra data with no notification, and several of them only forward to Id or Name. Clone copies an
 * instance by a JSON round trip.
 */
using FileVerification.Common;
using System.Collections.Generic;
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;

namespace FileVerification.Model
{
	/// <summary>
	/// Change notification comes only from the tagged properties and from the aliases that forward
	/// to them. Writing a plain auto-property further down, or a backing field directly, changes
	/// the value with no event, so a view bound to it will not refresh.
	/// </summary>
	public class ValidateInfo : INotifyPropertyChanged
	{
		/// <summary>
		/// Backs Id, and through it every alias of Id further down, so all of them share this one
		/// value.
		/// </summary>
		private string id;
		/// <summary>
		/// Backs Name, which HistoryKey also reads whenever historyKey is null or empty.
		/// </summary>
		private string name;
		private string type;
		private string checkBoxType;
		private string checkBoxValueMember;
		private string checkBoxValue;
		private string isRequired;
		private string isDeletedWithEmpty;
		/// <summary>
		/// Starts as an empty string rather than null, so MaxLength reads "" on a new instance. A
		/// first assignment of null therefore counts as a change and raises PropertyChanged.
		/// </summary>
		private string maxLength = "";
		private string defaultValue;
		private string inputValid;
		private string isMultiLine;
		private string wordFieldName;
		private string xmlNodePath;
		private string xmlSaveType;
		private string commandName;
		private string commandArgs;
		private string idx;
		private string markName;
		private string pageSource;
		private string tabName;
		private string version;
		private string fileType;
		private string templateType;
		/// <summary>
		/// Held as a bool, while sibling flags such as isEnabled and isRequired are strings. The
		/// string flags that this class reads itself (IsRequired, IsCheckBox) are compared with the
		/// exact text "true".
		/// </summary>
		private bool isHide;
		private string isEnabled;
		private string fixLength;
		private string linkID;
		private string linkTextId;
		private string linkValue;
		private string isEvaluate;
		private string tenderXmlNodePath;
		private string tenderDyXmlNodePath;
		private string nameInWordTable;
		private string wordTableName;
		private string colSpan;
		private string rowSpan;
		private string identity;
		private string isShowInWordTable;
		private string typeInword;
		private string isOutPutXml;
		private string beforeNodeName;
		private string code;
		private string isCheckBox;
		/// <summary>
		/// Nullable, so null stays distinct from 0. The setter uses Nullable.Equals to keep that
		/// difference.
		/// </summary>
		private decimal? maxValue;
		private int rowHeight;
		private decimal? outUnit;
		private bool isEdtitByTable;
		private bool isEdtitByImage;
		private bool onlyAddOneImageRecord;
		private string linkWordFieldName;
		private bool isInitValueByDefaultValue;
		private bool isLinkCheckBox;
		private string zbrAttributeType;
		private string zbdlAttributeType;
		private string outputformat;
		private string typeLinkId;
		private bool isDynamicType;
		private string groupName;
		private bool isSaveHistory;
		private string syncFieldName;
		private bool isCanEditAfterSync;
		/// <summary>
		/// Raw value last written to HistoryKey. The getter never returns it unchanged: it always
		/// passes it, or Name when it is null or empty, through Helper.ExceptSpecialChar.
		/// </summary>
		private string historyKey;
		private bool isDeletedField;
		private string valueLinkId;
		private string comboxLinkValue;
		private bool comboxCanEditable;
		private string richTextFieldLinkValue;
		private bool isSplitWithNewLine;
        private bool isHtField;
		private string formatValue;
		private string formatCodes;

		[ValidateXml(Name = "id")]
		public string Id
		{
			get => id;
			// Every tagged setter has this shape: skip an equal value, store the new one, then
			// raise PropertyChanged. Listeners hear only about real changes, and a binding that
			// writes back the current value triggers no further event.
			set
			{
				// The comparison is ordinal. An identical string, including null against null,
				// returns with no event. Values that differ only in case, or null against "",
				// count as a change.
				if (string.Equals(id, value, StringComparison.Ordinal))
					return;
				id = value;
				RaisePropertyChanged(nameof(Id));
			}
		}

		[ValidateXml(Name = "name")]
		public string Name
		{
			get => name;
			set
			{
				if (string.Equals(name, value, StringComparison.Ordinal))
					return;
				name = value;
				// HistoryKey falls back to Name while historyKey is null or empty, so its value
				// can move with Name. The helper raises the names in argument order, so listeners
				// see HistoryKey before Name.
				RaisePropertyChanged(nameof(HistoryKey), nameof(Name));
			}
		}

		[ValidateXml(Name = "type")]
		public string Type
		{
			get => type;
			set
			{
				if (string.Equals(type, value, StringComparison.Ordinal))
					return;
				type = value;
				// TypeStr is computed from Type on each read, so bindings to it are told to read
				// it again after Type changes.
				RaisePropertyChanged(nameof(TypeStr), nameof(Type));
			}
		}
		[ValidateXml(Name = "checkBoxType")]
		public string CheckBoxType
		{
			get => checkBoxType;
			set
			{
				if (string.Equals(checkBoxType, value, StringComparison.Ordinal))
					return;
				checkBoxType = value;
				RaisePropertyChanged(nameof(CheckBoxType));
			}
		}
		[ValidateXml(Name = "checkBoxValueMember")]
		public string CheckBoxValueMember
		{
			get => checkBoxValueMember;
			set
			{
				if (string.Equals(checkBoxValueMember, value, StringComparison.Ordinal))
					return;
				checkBoxValueMember = value;
				RaisePropertyChanged(nameof(CheckBoxValueMember));
			}
		}
		
		[ValidateXml(Name = "checkBoxValue")]
		public string CheckBoxValue
		{
			get => checkBoxValue;
			set
			{
				if (string.Equals(checkBoxValue, value, StringComparison.Ordinal))
					return;
				checkBoxValue = value;
				RaisePropertyChanged(nameof(CheckBoxValue));
			}
		}
		[ValidateXml(Name = "isRequired")]
		public string IsRequired
		{
			get => isRequired;
			set
			{
				if (string.Equals(isRequired, value, StringComparison.Ordinal))
					return;
				isRequired = value;
				// RequiredStr reads IsRequired, so both are announced together, with RequiredStr
				// first.
				RaisePropertyChanged(nameof(RequiredStr), nameof(IsRequired));
			}
		}
		[ValidateXml(Name = "isDeletedWithEmpty")]
		public string IsDeletedWithEmpty
		{
			get => isDeletedWithEmpty;
			set
			{
				if (string.Equals(isDeletedWithEmpty, value, StringComparison.Ordinal))
					return;
				isDeletedWithEmpty = value;
				RaisePropertyChanged(nameof(IsDeletedWithEmpty));
			}
		}
		[ValidateXml(Name = "maxLength")]
		public string MaxLength
		{
			get => maxLength;
			set
			{
				if (string.Equals(maxLength, value, StringComparison.Ordinal))
					return;
				maxLength = value;
				RaisePropertyChanged(nameof(MaxLength));
			}
		}
		[ValidateXml(Name = "defaultValue")]
		public string DefaultValue
		{
			get => defaultValue;
			set
			{
				if (string.Equals(defaultValue, value, StringComparison.Ordinal))
					return;
				defaultValue = value;
				RaisePropertyChanged(nameof(DefaultValue));
			}
		}
		[ValidateXml(Name = "inputValid")]
		public string InputValid
		{
			get => inputValid;
			set
			{
				if (string.Equals(inputValid, value, StringComparison.Ordinal))
					return;
				inputValid = value;
				RaisePropertyChanged(nameof(InputValid));
			}
		}

		[ValidateXml(Name = "isMultiLine")]
		public string IsMultiLine
		{
			get => isMultiLine;
			set
			{
				if (string.Equals(isMultiLine, value, StringComparison.Ordinal))
					return;
				isMultiLine = value;
				RaisePropertyChanged(nameof(IsMultiLine));
			}
		}
		[ValidateXml(Name = "wordFieldName")]
		public string WordFieldName
		{
			get => wordFieldName;
			set
			{
				if (string.Equals(wordFieldName, value, StringComparison.Ordinal))
					return;
				wordFieldName = value;
				RaisePropertyChanged(nameof(WordFieldName));
			}
		}
		[ValidateXml(Name = "xmlNodePath")]
		public string XmlNodePath
		{
			get => xmlNodePath;
			set
			{
				if (string.Equals(xmlNodePath, value, StringComparison.Ordinal))
					return;
				xmlNodePath = value;
				RaisePropertyChanged(nameof(XmlNodePath));
			}
		}

		[ValidateXml(Name = "xmlSaveType")]
		public string XmlSaveType
		{
			get => xmlSaveType;
			set
			{
				if (string.Equals(xmlSaveType, value, StringComparison.Ordinal))
					return;
				xmlSaveType = value;
				RaisePropertyChanged(nameof(XmlSaveType));
			}
		}
		[ValidateXml(Name = "commandName")]
		public string CommandName
		{
			get => commandName;
			set
			{
				if (string.Equals(commandName, value, StringComparison.Ordinal))
					return;
				commandName = value;
				RaisePropertyChanged(nameof(CommandName));
			}
		}
		[ValidateXml(Name = "commandArgs")]
		public string CommandArgs
		{
			get => commandArgs;
			set
			{
				if (string.Equals(commandArgs, value, StringComparison.Ordinal))
					return;
				commandArgs = value;
				RaisePropertyChanged(nameof(CommandArgs));
			}
		}

		[ValidateXml(Name = "idx")]
		public string Idx
		{
			get => idx;
			set
			{
				if (string.Equals(idx, value, StringComparison.Ordinal))
					return;
				idx = value;
				RaisePropertyChanged(nameof(Idx));
			}
		}
		[ValidateXml(Name = "markName")]
		public string MarkName
		{
			get => markName;
			set
			{
				if (string.Equals(markName, value, StringComparison.Ordinal))
					return;
				markName = value;
				RaisePropertyChanged(nameof(MarkName));
			}
		}

		[ValidateXml(Name = "pageSource")]
		public string PageSource
		{
			get => pageSource;
			set
			{
				if (string.Equals(pageSource, value, StringComparison.Ordinal))
					return;
				pageSource = value;
				RaisePropertyChanged(nameof(PageSource));
			}
		}
		[ValidateXml(Name = "tabName")]
		public string TabName
		{
			get => tabName;
			set
			{
				if (string.Equals(tabName, value, StringComparison.Ordinal))
					return;
				tabName = value;
				RaisePropertyChanged(nameof(TabName));
			}
		}
		[ValidateXml(Name = "version")]
		public string Version
		{
			get => version;
			set
			{
				if (string.Equals(version, value, StringComparison.Ordinal))
					return;
				version = value;
				RaisePropertyChanged(nameof(Version));
			}
		}
		[ValidateXml(Name = "fileType")]
		public string FileType
		{
			get => fileType;
			set
			{
				if (string.Equals(fileType, value, StringComparison.Ordinal))
					return;
				fileType = value;
				RaisePropertyChanged(nameof(FileType));
			}
		}
		[ValidateXml(Name = "templateType")]
		public string TemplateType
		{
			get => templateType;
			set
			{
				if (string.Equals(templateType, value, StringComparison.Ordinal))
					return;
				templateType = value;
				RaisePropertyChanged(nameof(TemplateType));
			}
		}
		/// <summary>
		/// A plain bool comparison, so setting the same value twice raises nothing.
		/// </summary>
		[ValidateXml(Name = "isHide")]
		public bool IsHide
		{
			get => isHide;
			set
			{
				if (isHide == value)
					return;
				isHide = value;
				RaisePropertyChanged(nameof(IsHide));
			}
		}
		[ValidateXml(Name = "isEnabled")]
		public string IsEnabled
		{
			get => isEnabled;
			set
			{
				if (string.Equals(isEnabled, value, StringComparison.Ordinal))
					return;
				isEnabled = value;
				RaisePropertyChanged(nameof(IsEnabled));
			}
		}
		[ValidateXml(Name = "fixLength")]
		public string FixLength
		{
			get => fixLength;
			set
			{
				if (string.Equals(fixLength, value, StringComparison.Ordinal))
					return;
				fixLength = value;
				RaisePropertyChanged(nameof(FixLength));
			}
		}
		/// <summary>
		/// LinkID is a notifying property. TableLinkID and LinkSelID further down are separate
		/// auto-properties that do not change with it.
		/// </summary>
		[ValidateXml(Name = "linkID")]
		public string LinkID
		{
			get => linkID;
			set
			{
				if (string.Equals(linkID, value, StringComparison.Ordinal))
					return;
				linkID = value;
				RaisePropertyChanged(nameof(LinkID));
			}
		}

		[ValidateXml(Name = "linkValue")]
		public string LinkValue
		{
			get => linkValue;
			set
			{
				if (string.Equals(linkValue, value, StringComparison.Ordinal))
					return;
				linkValue = value;
				RaisePropertyChanged(nameof(LinkValue));
			}
		}
		[ValidateXml(Name = "linkTextId")]
		public string LinkTextId
		{
			get => linkTextId;
			set
			{
				if (string.Equals(linkTextId, value, StringComparison.Ordinal))
					return;
				linkTextId = value;
				RaisePropertyChanged(nameof(LinkTextId));
			}
		}
		[ValidateXml(Name = "isEvaluate")]
		public string IsEvaluate
		{
			get => isEvaluate;
			set
			{
				if (string.Equals(isEvaluate, value, StringComparison.Ordinal))
					return;
				isEvaluate = value;
				RaisePropertyChanged(nameof(IsEvaluate));
			}
		}
		[ValidateXml(Name = "tenderXmlNodePath")]
		public string TenderXmlNodePath
		{
			get => tenderXmlNodePath;
			set
			{
				if (string.Equals(tenderXmlNodePath, value, StringComparison.Ordinal))
					return;
				tenderXmlNodePath = value;
				RaisePropertyChanged(nameof(TenderXmlNodePath));
			}
		}
		[ValidateXml(Name = "tenderDyXmlNodePath")]
		public string TenderDyXmlNodePath
		{
			get => tenderDyXmlNodePath;
			set
			{
				if (string.Equals(tenderDyXmlNodePath, value, StringComparison.Ordinal))
					return;
				tenderDyXmlNodePath = value;
				RaisePropertyChanged(nameof(TenderDyXmlNodePath));
			}
		}

		[ValidateXml(Name = "nameInWordTable")]
		public string NameInWordTable
		{
			get => nameInWordTable;
			set
			{
				if (string.Equals(nameInWordTable, value, StringComparison.Ordinal))
					return;
				nameInWordTable = value;
				RaisePropertyChanged(nameof(NameInWordTable));
			}
		}
		[ValidateXml(Name = "wordTableName")]
		public string WordTableName
		{
			get => wordTableName;
			set
			{
				if (string.Equals(wordTableName, value, StringComparison.Ordinal))
					return;
				wordTableName = value;
				RaisePropertyChanged(nameof(WordTableName));
			}
		}
		[ValidateXml(Name = "colSpan")]
		public string ColSpan
		{
			get => colSpan;
			set
			{
				if (string.Equals(colSpan, value, StringComparison.Ordinal))
					return;
				colSpan = value;
				RaisePropertyChanged(nameof(ColSpan));
			}
		}
		[ValidateXml(Name = "rowSpan")]
		public string RowSpan
		{
			get => rowSpan;
			set
			{
				if (string.Equals(rowSpan, value, StringComparison.Ordinal))
					return;
				rowSpan = value;
				RaisePropertyChanged(nameof(RowSpan));
			}
		}
		/// <summary>
		/// A single notifying string. IdentityList further down is a separate list that setting
		/// Identity does not touch.
		/// </summary>
		[ValidateXml(Name = "identity")]
		public string Identity
		{
			get => identity;
			set
			{
				if (string.Equals(identity, value, StringComparison.Ordinal))
					return;
				identity = value;
				RaisePropertyChanged(nameof(Identity));
			}
		}
		[ValidateXml(Name = "isShowInWordTable")]
		public string IsShowInWordTable
		{
			get => isShowInWordTable;
			set
			{
				if (string.Equals(isShowInWordTable, value, StringComparison.Ordinal))
					return;
				isShowInWordTable = value;
				RaisePropertyChanged(nameof(IsShowInWordTable));
			}
		}

		/// <summary>
		/// The tag spells typeInWord with a capital W, while the property and field spell
		/// TypeInword. The tag string is independent of the property name, so renaming either one
		/// leaves the other unchanged.
		/// </summary>
		[ValidateXml(Name = "typeInWord")]
		public string TypeInword
		{
			get => typeInword;
			set
			{
				if (string.Equals(typeInword, value, StringComparison.Ordinal))
					return;
				typeInword = value;
				RaisePropertyChanged(nameof(TypeInword));
			}
		}

		[ValidateXml(Name = "isOutPutXml")]
		public string IsOutPutXml
		{
			get => isOutPutXml;
			set
			{
				if (string.Equals(isOutPutXml, value, StringComparison.Ordinal))
					return;
				isOutPutXml = value;
				RaisePropertyChanged(nameof(IsOutPutXml));
			}
		}

		[ValidateXml(Name = "beforeNodeName")]
		public string BeforeNodeName
		{
			get => beforeNodeName;
			set
			{
				if (string.Equals(beforeNodeName, value, StringComparison.Ordinal))
					return;
				beforeNodeName = value;
				RaisePropertyChanged(nameof(BeforeNodeName));
			}
		}

		[ValidateXml(Name = "code")]
		public string Code
		{
			get => code;
			set
			{
				if (string.Equals(code, value, StringComparison.Ordinal))
					return;
				code = value;
				RaisePropertyChanged(nameof(Code));
			}
		}

		[ValidateXml(Name = "isCheckBox")]
		public string IsCheckBox
		{
			get => isCheckBox;
			set
			{
				if (string.Equals(isCheckBox, value, StringComparison.Ordinal))
					return;
				isCheckBox = value;
				// IsCheckBox feeds TypeStr's fallback branch, so a change here can change the
				// label while Type stays the same. For example, with Type "Foo", changing
				// IsCheckBox from "false" to "true" moves TypeStr from the last fallback label to
				// the one before it.
				RaisePropertyChanged(nameof(TypeStr), nameof(IsCheckBox));
			}
		}
		[ValidateXml(Name = "maxValue")]
		public decimal? MaxValue
		{
			get => maxValue;
			set
			{
				// Nullable.Equals treats two nulls as equal and null against 0 as different, so
				// clearing 0 to null raises the event. Decimals that differ only in scale, such as
				// 1.0 and 1.00, compare equal and raise nothing.
				if (Nullable.Equals(maxValue, value))
					return;
				maxValue = value;
				RaisePropertyChanged(nameof(MaxValue));
			}
		}
		[ValidateXml(Name = "rowHeight")]
		public int RowHeight
		{
			get => rowHeight;
			set
			{
				// Defaults to 0 until assigned. Equal integers raise nothing.
				if (rowHeight == value)
					return;
				rowHeight = value;
				RaisePropertyChanged(nameof(RowHeight));
			}
		}
		[ValidateXml(Name = "outUnit")]
		public decimal? OutUnit
		{
			get => outUnit;
			set
			{
				if (Nullable.Equals(outUnit, value))
					return;
				outUnit = value;
				RaisePropertyChanged(nameof(OutUnit));
			}
		}
		[ValidateXml(Name = "isEdtitByTable")]
		public bool IsEdtitByTable
		{
			get => isEdtitByTable;
			set
			{
				if (isEdtitByTable == value)
					return;
				isEdtitByTable = value;
				RaisePropertyChanged(nameof(IsEdtitByTable));
			}
		}
		[ValidateXml(Name = "isEdtitByImage")]
		public bool IsEdtitByImage
		{
			get => isEdtitByImage;
			set
			{
				if (isEdtitByImage == value)
					return;
				isEdtitByImage = value;
				RaisePropertyChanged(nameof(IsEdtitByImage));
			}
		}
		[ValidateXml(Name = "onlyAddOneImageRecord")]
		public bool OnlyAddOneImageRecord
		{
			get => onlyAddOneImageRecord;
			set
			{
				if (onlyAddOneImageRecord == value)
					return;
				onlyAddOneImageRecord = value;
				RaisePropertyChanged(nameof(OnlyAddOneImageRecord));
			}
		}
		[ValidateXml(Name = "linkWordFieldName")]
		public string LinkWordFieldName
		{
			get => linkWordFieldName;
			set
			{
				if (string.Equals(linkWordFieldName, value, StringComparison.Ordinal))
					return;
				linkWordFieldName = value;
				RaisePropertyChanged(nameof(LinkWordFieldName));
			}
		}

		[ValidateXml(Name = "isInitValueByDefaultValue")]
		public bool IsInitValueByDefaultValue
		{
			get => isInitValueByDefaultValue;
			set
			{
				if (isInitValueByDefaultValue == value)
					return;
				isInitValueByDefaultValue = value;
				RaisePropertyChanged(nameof(IsInitValueByDefaultValue));
			}
		}
		[ValidateXml(Name = "isLinkCheckBox")]
		public bool IsLinkCheckBox
		{
			get => isLinkCheckBox;
			set
			{
				if (isLinkCheckBox == value)
					return;
				isLinkCheckBox = value;
				RaisePropertyChanged(nameof(IsLinkCheckBox));
			}
		}
		[ValidateXml(Name = "zbrAttributeType")]
		public string ZbrAttributeType
		{
			get => zbrAttributeType;
			set
			{
				if (string.Equals(zbrAttributeType, value, StringComparison.Ordinal))
					return;
				zbrAttributeType = value;
				RaisePropertyChanged(nameof(ZbrAttributeType));
			}
		}
		[ValidateXml(Name = "zbdlAttributeType")]
		public string ZbdlAttributeType
		{
			get => zbdlAttributeType;
			set
			{
				if (string.Equals(zbdlAttributeType, value, StringComparison.Ordinal))
					return;
				zbdlAttributeType = value;
				RaisePropertyChanged(nameof(ZbdlAttributeType));
			}
		}
		[ValidateXml(Name = "outputformat")]
		public string OutputFormat
		{
			get => outputformat;
			set
			{
				if (string.Equals(outputformat, value, StringComparison.Ordinal))
					return;
				outputformat = value;
				RaisePropertyChanged(nameof(OutputFormat));
			}
		}
		[ValidateXml(Name = "typeLinkId")]
		public string TypeLinkId
		{
			get => typeLinkId;
			set
			{
				if (string.Equals(typeLinkId, value, StringComparison.Ordinal))
					return;
				typeLinkId = value;
				RaisePropertyChanged(nameof(TypeLinkId));
			}
		}

		/// <summary>
		/// 动态表格
		/// </summary>
		[ValidateXml(Name = "isDynamicType")]
		public bool IsDynamicType
		{
			get => isDynamicType;
			set
			{
				if (isDynamicType == value)
					return;
				isDynamicType = value;
				RaisePropertyChanged(nameof(IsDynamicType));
			}
		}
		/// <summary>
		/// 报价分组表名
		/// </summary>
		[ValidateXml(Name = "GroupName")]
		public string GroupName
		{
			// The tag above uses Pascal case for GroupName, as IsSaveHistory and HistoryKey do,
			// while most other tags use camelCase. The tag keeps whatever spelling is written
			// there, whatever the property is called.
			get => groupName;
			set
			{
				if (string.Equals(groupName, value, StringComparison.Ordinal))
					return;
				groupName = value;
				RaisePropertyChanged(nameof(GroupName));
			}
		}
		/// <summary>
		/// 自动保存记录
		/// </summary>
		[ValidateXml(Name = "IsSaveHistory")]
		public bool IsSaveHistory
		{
			get => isSaveHistory;
			set
			{
				if (isSaveHistory == value)
					return;
				isSaveHistory = value;
				RaisePropertyChanged(nameof(IsSaveHistory));
			}
		}
		/// <summary>
		/// 切换模式下防止编辑
		/// </summary>
		[ValidateXml(Name = "syncFieldName")]
		public string SyncFieldName
		{
			get => syncFieldName;
			set
			{
				if (string.Equals(syncFieldName, value, StringComparison.Ordinal))
					return;
				syncFieldName = value;
				RaisePropertyChanged(nameof(SyncFieldName));
			}
		}
		/// <summary>
		/// 可否修改字段
		/// </summary>
		[ValidateXml(Name = "isCanEditAfterSync")]
		public bool IsCanEditAfterSync
		{
			get => isCanEditAfterSync;
			set
			{
				if (isCanEditAfterSync == value)
					return;
				isCanEditAfterSync = value;
				RaisePropertyChanged(nameof(IsCanEditAfterSync));
			}
		}
		/// <summary>
		/// 同步的key的具体值
		/// </summary>
		[ValidateXml(Name = "HistoryKey")]
		public string HistoryKey
		{
			// A null or empty historyKey falls back to Name. Either way the result goes through
			// Helper.ExceptSpecialChar, so the getter may not return the text last set. After
			// HistoryKey is set to "", the getter follows Name again, and each later Name change
			// is announced as a HistoryKey change too.
			get
			{
				if (string.IsNullOrEmpty(historyKey))
					return Helper.ExceptSpecialChar(Name);
				else
					return Helper.ExceptSpecialChar(historyKey);
			}
			set
			{
				// Compares against the raw stored text, not the processed getter result. Writing
				// back a value read from the getter can still count as a change if
				// ExceptSpecialChar had altered it.
				if (string.Equals(historyKey, value, StringComparison.Ordinal))
					return;
				historyKey = value;
				RaisePropertyChanged(nameof(HistoryKey));
			}
		}
		/// <summary>
		/// 是否删除标记
		/// </summary>
		[ValidateXml(Name = "isDeletedField")]
		public bool IsDeletedField
		{
			get => isDeletedField;
			set
			{
				if (isDeletedField == value)
					return;
				isDeletedField = value;
				RaisePropertyChanged(nameof(IsDeletedField));
			}
		}
		/// <summary>
		/// 待办字段
		/// </summary>
		[ValidateXml(Name = "valueLinkId")]
		public string ValueLinkId
		{
			get => valueLinkId;
			set
			{
				if (string.Equals(valueLinkId, value, StringComparison.Ordinal))
					return;
				valueLinkId = value;
				RaisePropertyChanged(nameof(ValueLinkId));
			}
		}
		/// <summary>
		/// 下拉框绑定链接值为comboxLinkValue
		/// </summary>
		[ValidateXml(Name = "comboxLinkValue")]
		public string ComboxLinkValue
		{
			get => comboxLinkValue;
			set
			{
				if (string.Equals(comboxLinkValue, value, StringComparison.Ordinal))
					return;
				comboxLinkValue = value;
				RaisePropertyChanged(nameof(ComboxLinkValue));
			}
		}
		/// <summary>
		/// 下拉框可否编辑
		/// </summary>
		[ValidateXml(Name = "comboxCanEditable")]
		public bool ComboxCanEditable
		{
			get => comboxCanEditable;
			set
			{
				if (comboxCanEditable == value)
					return;
				comboxCanEditable = value;
				RaisePropertyChanged(nameof(ComboxCanEditable));
			}
		}
		/// <summary>
		/// 联动字段的联动值
		/// </summary>
		[ValidateXml(Name = "richTextFieldLinkValue")]
		public string RichTextFieldLinkValue
		{
			get => richTextFieldLinkValue;
			set
			{
				if (string.Equals(richTextFieldLinkValue, value, StringComparison.Ordinal))
					return;
				richTextFieldLinkValue = value;
				RaisePropertyChanged(nameof(RichTextFieldLinkValue));
			}
		}
		/// <summary>
		/// 富文本折行多于
		/// </summary>
		[ValidateXml(Name = "isSplitWithNewLine")]
		public bool IsSplitWithNewLine
		{
			get => isSplitWithNewLine;
			set
			{
				if (isSplitWithNewLine == value)
					return;
				isSplitWithNewLine = value;
				RaisePropertyChanged(nameof(IsSplitWithNewLine));
			}
		}
        /// <summary>
        /// 富文本折行处理
        /// </summary>
        [ValidateXml(Name = "isHtField")]
        public bool IsHtField
        {
            get => isHtField;
            set
            {
                if (isHtField == value)
                    return;
                isHtField = value;
                RaisePropertyChanged(nameof(IsHtField));
            }
        }

		[ValidateXml(Name = "formatValue")]
		public string FormatValue
		{
			get => formatValue;
			set
			{
				if (string.Equals(formatValue, value, StringComparison.Ordinal))
					return;
				formatValue = value;
				RaisePropertyChanged(nameof(FormatValue));
			}
		}

		[ValidateXml(Name = "formatCodes")]
		public string FormatCodes
		{
			get => formatCodes;
			set
			{
				if (string.Equals(formatCodes, value, StringComparison.Ordinal))
					return;
				formatCodes = value;
				RaisePropertyChanged(nameof(FormatCodes));
			}
		}

        /// <summary>
        /// The field: target puts NonSerialized on the event's backing delegate field. Formatters
        /// that honor that attribute then leave the subscriber list out when they serialize an
        /// instance.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// This overload does the actual raising. The string overload builds one
		/// PropertyChangedEventArgs per name and calls here.
		/// </summary>
		protected void RaisePropertyChanged(PropertyChangedEventArgs eventArgs)
		{
			// Copies the delegate to a local before the null check. A handler removed on another
			// thread between the check and the call then cannot cause a null dereference.
			var eventHandler = PropertyChanged;
			eventHandler?.Invoke(this, eventArgs);
		}
		/// <summary>
		/// Read-only label for Type, computed on each read and never stored. It raises no event of
		/// its own; the Type and IsCheckBox setters announce it.
		/// </summary>
		public string TypeStr
		{
			get
			{
				// A null Type matches no case label and drops to default, where it is treated like
				// any unrecognised type.
				switch (Type)
				{
					case "TextBox":
					// TextBox and TextBlock share one label.
					case "TextBlock":
						return "文本";
					case "AreaName":
						return "区域名称";
					case "CheckBox":
						return "复选框";
					case "ComboBox":
						return "下拉框";
					case "Table":
						return "表格";
					case "RichText":
						return "表格";
					case "DateTimePicker":
						return "日期控件";
					default:
						{
							// StdSelectTextBox is tested inside the default branch, before
							// IsCheckBox. For that type the IsCheckBox value has no effect on the
							// label.
							if(Type== "StdSelectTextBox")
							{
								return "标准选择文本框";
							}
							else if (IsCheckBox=="true")
							{
								// Reached only when IsCheckBox is exactly "true". The comparison
								// is case-sensitive, so "True" or "1" falls through to the last
								// label.
								return "待办文本框";
							}
							else
							{
								return "普通文本框";
							}
						}
						
				}
			}
		}
		public string RequiredStr
		{
			get
			{
				// Only the exact lowercase string "true" gives the first label. Null, "", "True"
				// and "1" all give the second.
				return IsRequired=="true"?"是":"否";
			}
		}

        /// <summary>
        /// Raises one event per name, in the order passed. A null array throws
        /// ArgumentNullException, and a call with no names raises nothing.
        /// </summary>
        private void RaisePropertyChanged(params string[] propertyNames)
        {
            if (propertyNames == null)
                throw new ArgumentNullException();
            foreach (var propertyname in propertyNames)
                RaisePropertyChanged(new PropertyChangedEventArgs(propertyname));
        }

        /// <summary>
        /// NoInlining stops the JIT from inlining Clone into its callers, so it stays a separate
        /// frame in stack traces.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ValidateInfo Clone()
        {
            // Serializes this instance to JSON text and reads it back into a new ValidateInfo. The
            // copy holds only what JsonHelper writes and reads back. Because it is a newly built
            // object, no handler of the original's PropertyChanged is attached to it.
            return JsonHelper.Deserialize<ValidateInfo>(JsonHelper.Serialize(this));
        }

		// Members the region parts use that this class did not hold.
		public string ColumnName { get; set; }
		/// <summary>
		/// Forwards to Id, so a change here raises PropertyChanged under the name Id, not
		/// FieldCode. FieldCode, ID, DictionaryID, FieldID and Key all read and write that same
		/// value.
		/// </summary>
		public string FieldCode { get => Id; set => Id = value; }
		public string TableId { get; set; }
		public string RowNumber { get; set; }
		public string ColNumber { get; set; }
		public string CellColumnNumber { get; set; }
		public string CellRowNumber { get; set; }
		/// <summary>
		/// WordFieldName2 through WordFieldName4 are plain auto-properties with no change event.
		/// They are independent of the notifying WordFieldName.
		/// </summary>
		public string WordFieldName2 { get; set; }
		public string WordFieldName3 { get; set; }
		public string WordFieldName4 { get; set; }
		public string EnglishName { get; set; }
		public string MainId { get; set; }
		public string ParentId { get; set; }
		/// <summary>
		/// CellIndex, like Width, Height, State and TableColIndex, is an int that reads 0 until it
		/// is set.
		/// </summary>
		public int CellIndex { get; set; }
		/// <summary>
		/// ID is an alias of Id. ValidateID and ValidateId, by contrast, are two separate
		/// auto-properties that hold independent values.
		/// </summary>
		public string ID { get => Id; set => Id = value; }
		public string SParentCode { get; set; }
		public string IsLockInTableMain { get; set; }
		public string ShowInTableFileName { get; set; }
		/// <summary>
		/// Starts as an empty list on each new instance, so it can be enumerated without a null
		/// check unless null is assigned later.
		/// </summary>
		public List<string> IdentityList { get; set; } = new List<string>();
		public string FormName { get; set; }
		/// <summary>
		/// Forwards to Name, so a write passes through the Name setter and raises HistoryKey and
		/// Name, never FieldName itself.
		/// </summary>
		public string FieldName { get => Name; set => Name = value; }
		public string DictionaryID { get => Id; set => Id = value; }
		public string SourceWordFieldCode { get; set; }
		public ProjectNumberInfo ProjectNumberInfo { get; set; }
		public string XmlFlag { get; set; }
		public string Mark { get; set; }
		public string XmlID { get; set; }
		public int Width { get; set; }
		public int Height { get; set; }
		/// <summary>
		/// An independent bool, not tied to IsRequired or RequiredStr. Setting one leaves the
		/// others unchanged.
		/// </summary>
		public bool Required { get; set; }
		public string Parent { get; set; }
		public string SourceColName { get; set; }
		public string CatalogId { get; set; }
		public string ProjectInfoId { get; set; }
		public string FieldID { get => Id; set => Id = value; }
		public string ItemKey { get; set; }
		public string RelateUI { get; set; }
		public string AssetInfoText1 { get; set; }
		public string Markvalue { get; set; }
		public string TableLinkID { get; set; }
		/// <summary>
		/// Empty per instance, like IdentityList. Replacing the list raises no PropertyChanged.
		/// </summary>
		public List<string> AreaList { get; set; } = new List<string>();
		public string UniqueId { get; set; }
		public string ValidateID { get; set; }
		public string TableName { get; set; }
		public string IdNumber { get; set; }
		public string Bookmark { get; set; }
		public string Target { get; set; }
		public int State { get; set; }
		public string Title { get; set; }
		public string XmlGroup { get; set; }
		public string GMT_CREATE { get; set; }
		public string ProjectId { get; set; }
		public string COMPANY_CODE { get; set; }
		public string FILEREPLYNO { get; set; }
		public string DataConfigId { get; set; }
		public string SpNo { get; set; }
		public string Key { get => Id; set => Id = value; }
		public string Field { get; set; }
		public string Group { get; set; }
		public string SelType { get; set; }
		public string DataId { get; set; }
		public int TableColIndex { get; set; }
		public string ValidateKey { get; set; }
		public string AuxKey { get; set; }
		public string DBID { get; set; }
		public string SourceFieldCode { get; set; }
		public string LinkType { get; set; }
		public string ValidateId { get; set; }
		public string ColName { get; set; }
		public string Number { get; set; }
		public bool IsTerminalValue { get; set; }
		public string TerminalationValue { get; set; }
		public bool IsChange { get; set; }
		public bool IsValueChange { get; set; }
		public bool IsValueValueChanged { get; set; }
		public string InputValue { get; set; }
		public string FieldLink { get; set; }
		public string LieName { get; set; }
		public string LinkSelID { get; set; }
		public string WorkBook { get; set; }
		public string WorkBookCode { get; set; }
		public string NameOrigial { get; set; }
		public string NodeName { get; set; }
		public string ValidateCode { get; set; }
		public string TableColumn { get; set; }
		/// <summary>
		/// Nested ValidateInfo entries, empty by default. Clone carries them only as far as
		/// JsonHelper serializes them.
		/// </summary>
		public List<ValidateInfo> SubValidate { get; set; } = new List<ValidateInfo>();
		public string Which { get; set; }
		public string ProjectTableId { get; set; }
		/// <summary>
		/// Each instance starts with its own empty ThreadSafeObservableCollection of SelectInfo.
		/// Replacing the whole collection raises no PropertyChanged, because this is an
		/// auto-property.
		/// </summary>
		public ThreadSafeObservableCollection<SelectInfo> SelectInfos { get; set; } = new ThreadSafeObservableCollection<SelectInfo>();
		public string Fill { get; set; }
		public string CellMark { get; set; }
		public string ParentTableName { get; set; }
		public string MappingID { get; set; }
		public string FindKey { get; set; }
		public string ColumnsId { get; set; }
		public string ValidateTag { get; set; }
		public bool IsValidate { get; set; }
		public string PassValidate { get; set; }
		public string ValidateMessage { get; set; }
		public string BookmarkName { get; set; }
		public string SpecializedId { get; set; }
		public string CodePath { get; set; }
		public string XmlName { get; set; }
		public string SelectorId { get; set; }
		public string ProjNumberInfo_Name { get; set; }
		/// <summary>
		/// Separate from the string IsEnabled; setting either one does not update the other.
		/// </summary>
		public bool IsDisabled { get; set; }
		public string ProjectNumber { get; set; }
		public string Tag { get; set; }
		public string TableBookmark { get; set; }
		/// <summary>
		/// Starts as an empty dictionary per instance. The usual Dictionary rules hold: Add with a
		/// duplicate key throws, and a null key is rejected.
		/// </summary>
		public Dictionary<string, string> IDValueDic { get; set; } = new Dictionary<string, string>();
		public string NameID { get; set; }
		public string ParentPId { get; set; }
		public string WordSelectInfoCode { get; set; }
		public string RegexTextFunction { get; set; }
		public string RuleContext { get; set; }
		public string ConditionFunction { get; set; }
		public string Comments { get; set; }
		public string CommandSource { get; set; }
		public string SelectMember { get; set; }
		public string MapName { get; set; }
		/// <summary>
		/// A plain auto-property with no event, distinct from DefaultValue, LinkValue and
		/// InputValue.
		/// </summary>
		public string Value { get; set; }
		/// <summary>Name of the project field whose value a bound table cell shows (FjJl bid tables).</summary>
		public string BindingTextBoxTag { get; set; }
	}
}
