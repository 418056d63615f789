/*
 * Creates or edits one template field (a ValidateInfo) in a dialog and writes the result back into
 * a field list shared with the caller. Init must run first. It stores the template, the field
 * list, the select-option lists and the option-rename dictionary, then fills the bindable
 * properties from an existing field or with defaults for a new one. While the user edits, the
 * setters of FieldType, OptionValue, LinkFieldName and IsLinkBid keep dependent properties and
 * FieldInfo in step. Confirm validates the input and maps the chosen type and yes/no choices onto
 * FieldInfo. It then copies the result into the shared list, updates the option lists, deletes
 * queued Word documents, and either closes or runs Init again for another field.
 */
using Autofac;
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModel;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;

namespace FileVerification.CustomTemplate.ViewModel
{
    /// <summary>
    /// Yes/no choices are held as the strings "是" and "否" to match YesNoList. Init converts them
    /// from ValidateInfo's "true"/"false" text or bool values, and Confirm converts them back.
    /// </summary>
    public class FieldEditViewModel : FileVerification.WPF.ViewModelBase.BaseViewModel
    {
        /// <summary>
        /// This is the working copy bound to the form, and Init always replaces it with a new
        /// ValidateInfo. The caller's object (_editInfo) and the shared field list are written only
        /// in Confirm, so closing without Confirm leaves the field list unchanged.
        /// </summary>
        ValidateInfo _FieldInfo = null;
        /// <summary>
        /// 字段信息
        /// </summary>
        public ValidateInfo FieldInfo
        {
            get { return _FieldInfo; }
            set
            {
                // Every setter in this class starts with this guard. An equal value returns before
                // the field is written or a notification is raised, so the side effects in the
                // longer setters below run only on a real change.
                if (object.Equals(this._FieldInfo, value))
                    return;
                this._FieldInfo = value;
                NotifyOfPropertyChange(() => this.FieldInfo);
            }
        }

        /// <summary>
        /// Init fills this with a leading empty entry followed by the template's chapter names.
        /// </summary>
        ThreadSafeObservableCollection<string> _ChapterList = new ThreadSafeObservableCollection<string>();
        /// <summary>
        /// 章节列表
        /// </summary>
        public ThreadSafeObservableCollection<string> ChapterList
        {
            get { return _ChapterList; }
            set
            {
                if (object.Equals(this._ChapterList, value))
                    return;
                this._ChapterList = value;
                NotifyOfPropertyChange(() => this.ChapterList);
            }
        }

        /// <summary>
        /// The FieldType setter, Init and Confirm switch on these display names. An entry renamed
        /// here without changing those case labels would fall to the setter's default branch and
        /// match no case in Confirm.
        /// </summary>
        ThreadSafeObservableCollection<string> _TypeList = new ThreadSafeObservableCollection<string>() {
            "输入框",
            "富文本",
            "数字",
            "标签",
            "下拉框",
            "复选框",
            "单选框",
            "合同金额大写",
            "即点击按钮添加新文本框"
        };
        /// <summary>
        /// 类型列表
        /// </summary>
        public ThreadSafeObservableCollection<string> TypeList
        {
            get { return _TypeList; }
            set
            {
                if (object.Equals(this._TypeList, value))
                    return;
                this._TypeList = value;
                NotifyOfPropertyChange(() => this.TypeList);
            }
        }

        /// <summary>
        /// The two values that every yes/no string property below is compared against.
        /// </summary>
        ThreadSafeObservableCollection<string> _YesNoList = new ThreadSafeObservableCollection<string>() { "是", "否" };
        /// <summary>
        /// 是否列表
        /// </summary>
        public ThreadSafeObservableCollection<string> YesNoList
        {
            get { return _YesNoList; }
            set
            {
                if (object.Equals(this._YesNoList, value))
                    return;
                this._YesNoList = value;
                NotifyOfPropertyChange(() => this.YesNoList);
            }
        }

        /// <summary>
        /// Names of all fields in the shared list, preceded by an empty entry so the reference
        /// field can be left unset, which clears ValueLinkId. Rebuilt on each Init.
        /// </summary>
        ThreadSafeObservableCollection<string> _AllFieldNames = new ThreadSafeObservableCollection<string>();
        /// <summary>
        /// 所有字段名称列表
        /// </summary>
        public ThreadSafeObservableCollection<string> AllFieldNames
        {
            get { return _AllFieldNames; }
            set
            {
                if (object.Equals(this._AllFieldNames, value))
                    return;
                this._AllFieldNames = value;
                NotifyOfPropertyChange(() => this.AllFieldNames);
            }
        }

        private string _FieldType;
        /// <summary>
        /// 字段类型
        /// </summary>
        public string FieldType
        {
            get { return _FieldType; }
            set
            {
                if (string.Equals(this._FieldType, value, StringComparison.Ordinal))
                    return;
                this._FieldType = value;
                NotifyOfPropertyChange(() => this.FieldType);

                // Word link rows are dropped on every type change, including the type change Init
                // makes, which is why Init loads them again only after assigning FieldType.
                if (RichTextFieldLinkValueList.Count > 0)
                    RichTextFieldLinkValueList.Clear();

                // Each case sets the height properties to 30, 80 or 0 for the type and chooses
                // between typed and listed default values. It also blanks FieldInfo.DefaultValue
                // so that a value entered for the old type is not kept. FieldInfo must be non-null
                // here, and Init creates it before its first FieldType assignment.
                switch (value)
                {
                    case "数字":
                        DotNumberHeight = 30;
                        OptionValueHeight = 0;
                        DefaultValueHeight = 30;
                        IsTextDefaultValue = true;
                        FieldInfo.DefaultValue = "";
                        IsJsonLinkValueVisible = true;
                        break;
                    case "标签":
                        DotNumberHeight = 0;
                        OptionValueHeight = 0;
                        DefaultValueHeight = 30;
                        IsTextDefaultValue = false;
                        // A label field takes its default from an empty entry, "是" or "否".
                        OptionDefaultValueList = new List<string>() { "", "是", "否" };
                        FieldInfo.DefaultValue = "";
                        IsJsonLinkValueVisible = true;
                        break;
                    case "下拉框":
                    case "复选框":
                    case "单选框":
                        DotNumberHeight = 0;
                        OptionValueHeight = 80;
                        DefaultValueHeight = 30;
                        IsTextDefaultValue = false;
                        // This parses OptionValue the same way as the OptionValue setter. The
                        // empty first entry allows "no default", and an empty OptionValue leaves
                        // the list empty.
                        if (string.IsNullOrEmpty(OptionValue))
                            OptionDefaultValueList = new List<string>();
                        else
                        {
                            var optionList = new List<string>() { "" };
                            // A "|" anywhere makes it the only separator. Otherwise the text is
                            // split on each character of Environment.NewLine, and the whitespace
                            // filter drops the empty pieces between them. On Windows, "A\r\nB"
                            // gives "A", "", "B" and then "A", "B", while "A|B\nC" gives "A" and
                            // "B\nC".
                            if (OptionValue.Contains("|"))
                                optionList.AddRange(OptionValue.Split('|').Where(x => !string.IsNullOrWhiteSpace(x)).ToList());
                            else
                                optionList.AddRange(OptionValue.Split(Environment.NewLine.ToCharArray(), StringSplitOptions.None).Where(x => !string.IsNullOrWhiteSpace(x)).ToList());
                            OptionDefaultValueList = optionList;
                        }
                        IsJsonLinkValueVisible = true;
                        FieldInfo.DefaultValue = "";
                        break;
                    case "合同金额大写":
                        IsTextDefaultValue = false;
                        DefaultValueHeight = 0;
                        DotNumberHeight = 0;
                        OptionValueHeight = 0;
                        FieldInfo.DefaultValue = "";
                        IsJsonLinkValueVisible = false;
                        // For "合同金额大写" the default value comes from the referenced field instead.
                        // If an option list is linked to that field, its values become the
                        // choices; otherwise the value is typed as free text.
                        if (!string.IsNullOrEmpty(FieldInfo.ValueLinkId))
                        {
                            // A ValueLinkId that matches no field in the shared list leaves the
                            // choice flag and the choice list as they were.
                            var linkInfo = this._fieldList.Where(x => x.Id == FieldInfo.ValueLinkId).FirstOrDefault();
                            if (linkInfo != null)
                            {
                                // This branch matches option lists by LinkId only, while the
                                // LinkFieldName setter also accepts a matching Type.
                                var selectModel = _selectList.Where(x => x.LinkId == linkInfo.Id).FirstOrDefault();
                                if (selectModel != null)
                                {
                                    IsWordFieldTextDefaultValue = false;
                                    WordLinkOptionDefaultValueList.ResetList(selectModel.OptionList.Select(x => x.Value));
                                }
                                else
                                {
                                    IsWordFieldTextDefaultValue = true;
                                    WordLinkOptionDefaultValueList.Clear();
                                }
                            }
                        }
                        break;
                    default:
                        IsTextDefaultValue = true;
                        DotNumberHeight = 0;
                        OptionValueHeight = 0;
                        DefaultValueHeight = 30;
                        FieldInfo.DefaultValue = "";
                        IsJsonLinkValueVisible = true;
                        break;
                }

            }
        }

        private string _OptionValue;
        /// <summary>
        /// 选项（回车 ，|检测）
        /// </summary>
        public string OptionValue
        {
            get { return _OptionValue; }
            set
            {
                if (string.Equals(this._OptionValue, value, StringComparison.Ordinal))
                    return;
                this._OptionValue = value;
                NotifyOfPropertyChange(() => this.OptionValue);

                // Rebuilds the default-value choices on every change, with an empty first entry.
                // An empty value gives a list holding only that entry.
                var optionList = new List<string>() { "" };
                if (_OptionValue.Contains("|"))
                    optionList.AddRange(_OptionValue.Split('|').Where(x => !string.IsNullOrWhiteSpace(x)).ToList());
                else
                    optionList.AddRange(_OptionValue.Split(Environment.NewLine.ToCharArray(), StringSplitOptions.None).Where(x => !string.IsNullOrWhiteSpace(x)).ToList());
                OptionDefaultValueList = optionList;
            }
        }

        /// <summary>
        /// Decimal places for the number type. A value of 0 makes Confirm save the field as
        /// "Number"; any other value saves it as "Decimal" with the count written into InputValid.
        /// Starts at 2 when the view model is built, and Init sets it only for existing number
        /// fields.
        /// </summary>
        private int _DotNumber = 2;
        /// <summary>
        /// 小数点后保留数量或大写输入框是否显示数字
        /// </summary>
        public int DotNumber
        {
            get { return _DotNumber; }
            set
            {
                if (this._DotNumber == value)
                    return;
                this._DotNumber = value;
                NotifyOfPropertyChange(() => this.DotNumber);
            }
        }

        /// <summary>
        /// Inverted relative to ValidateInfo.IsEnabled: "是" here is saved as IsEnabled "false".
        /// </summary>
        private string _IsDisabled = "否";
        /// <summary>
        /// 是否不可编辑
        /// </summary>
        public string IsDisabled
        {
            get { return _IsDisabled; }
            set
            {
                if (string.Equals(this._IsDisabled, value, StringComparison.Ordinal))
                    return;
                this._IsDisabled = value;
                NotifyOfPropertyChange(() => this.IsDisabled);
            }
        }

        private string _IsRequired = "否";
        /// <summary>
        /// 是否必填
        /// </summary>
        public string IsRequired
        {
            get { return _IsRequired; }
            set
            {
                if (string.Equals(this._IsRequired, value, StringComparison.Ordinal))
                    return;
                this._IsRequired = value;
                NotifyOfPropertyChange(() => this.IsRequired);
            }
        }

        /// <summary>
        /// Confirm saves this as the text "true" or "false" in IsDeletedWithEmpty; IsRequired is
        /// saved the same way.
        /// </summary>
        private string _IsDeletedWithEmpty = "否";
        /// <summary>
        /// 字段输入内容为空时移除字段
        /// </summary>
        public string IsDeletedWithEmpty
        {
            get { return _IsDeletedWithEmpty; }
            set
            {
                if (string.Equals(this._IsDeletedWithEmpty, value, StringComparison.Ordinal))
                    return;
                this._IsDeletedWithEmpty = value;
                NotifyOfPropertyChange(() => this.IsDeletedWithEmpty);
            }
        }

        /// <summary>
        /// Saved as a bool in IsDeletedField. This choice replaces the value that the type switch
        /// in Confirm sets.
        /// </summary>
        private string _IsDeletedField = "否";
        /// <summary>
        /// 字段输入内容为空时移除表格列
        /// </summary>
        public string IsDeletedField
        {
            get { return _IsDeletedField; }
            set
            {
                if (string.Equals(this._IsDeletedField, value, StringComparison.Ordinal))
                    return;
                this._IsDeletedField = value;
                NotifyOfPropertyChange(() => this.IsDeletedField);
            }
        }

        /// <summary>
        /// Init sets "是" for every new field, so this initial "否" applies only until the first
        /// Init.
        /// </summary>
        private string _IsSaveHistory = "否";
        /// <summary>
        /// 是否保存历史值
        /// </summary>
        public string IsSaveHistory
        {
            get { return _IsSaveHistory; }
            set
            {
                if (string.Equals(this._IsSaveHistory, value, StringComparison.Ordinal))
                    return;
                this._IsSaveHistory = value;
                NotifyOfPropertyChange(() => this.IsSaveHistory);
            }
        }

        private string _IsCanEditAfterSync = "否";
        /// <summary>
        /// 公共字段同步后可否再编辑
        /// </summary>
        public string IsCanEditAfterSync
        {
            get { return _IsCanEditAfterSync; }
            set
            {
                if (string.Equals(this._IsCanEditAfterSync, value, StringComparison.Ordinal))
                    return;
                this._IsCanEditAfterSync = value;
                NotifyOfPropertyChange(() => this.IsCanEditAfterSync);
            }
        }

        private string _IsSplitWithNewLine = "否";
        /// <summary>
        /// 是否回车分割
        /// </summary>
        public string IsSplitWithNewLine
        {
            get { return _IsSplitWithNewLine; }
            set
            {
                if (string.Equals(this._IsSplitWithNewLine, value, StringComparison.Ordinal))
                    return;
                this._IsSplitWithNewLine = value;
                NotifyOfPropertyChange(() => this.IsSplitWithNewLine);
            }
        }

        /// <summary>
        /// Once FieldType has been set, this is 80 for the three option types and 0 for all others.
        /// </summary>
        private int _OptionValueHeight = 30;
        /// <summary>
        /// 选项高度
        /// </summary>
        public int OptionValueHeight
        {
            get { return _OptionValueHeight; }
            set
            {
                if (this._OptionValueHeight == value)
                    return;
                this._OptionValueHeight = value;
                NotifyOfPropertyChange(() => this.OptionValueHeight);
            }
        }

        /// <summary>
        /// 30 only for the number type; the FieldType setter sets 0 for every other type.
        /// </summary>
        private int _DotNumberHeight = 30;
        /// <summary>
        /// 小数点后保留数量或大小输入框是否显示数字高度
        /// </summary>
        public int DotNumberHeight
        {
            get { return _DotNumberHeight; }
            set
            {
                if (this._DotNumberHeight == value)
                    return;
                this._DotNumberHeight = value;
                NotifyOfPropertyChange(() => this.DotNumberHeight);
            }
        }

        /// <summary>
        /// 30 except for "合同金额大写", where the FieldType setter sets 0. Init's edit path sets it back
        /// to 30 for that type after assigning FieldType.
        /// </summary>
        private int _DefaultValueHeight = 30;
        /// <summary>
        /// 默认值高度
        /// </summary>
        public int DefaultValueHeight
        {
            get { return _DefaultValueHeight; }
            set
            {
                if (this._DefaultValueHeight == value)
                    return;
                this._DefaultValueHeight = value;
                NotifyOfPropertyChange(() => this.DefaultValueHeight);
            }
        }

        /// <summary>
        /// True when the default value is typed, false when it is picked from
        /// OptionDefaultValueList.
        /// </summary>
        bool _IsTextDefaultValue = true;
        /// <summary>
        /// 是否文本框输入
        /// </summary>
        public bool IsTextDefaultValue
        {
            get { return _IsTextDefaultValue; }
            set
            {
                if (this._IsTextDefaultValue == value)
                    return;
                this._IsTextDefaultValue = value;
                NotifyOfPropertyChange(() => this.IsTextDefaultValue);
            }
        }

        /// <summary>
        /// Choices for the default value, rebuilt by the FieldType and OptionValue setters and in
        /// Init. A List does not override Equals, so the guard compares references, and a new list
        /// must be assigned each time for a notification to be raised.
        /// </summary>
        List<string> _OptionDefaultValueList;
        /// <summary>
        /// 选择项列表
        /// </summary>
        public List<string> OptionDefaultValueList
        {
            get { return _OptionDefaultValueList; }
            set
            {
                if (object.Equals(this._OptionDefaultValueList, value))
                    return;
                this._OptionDefaultValueList = value;
                NotifyOfPropertyChange(() => this.OptionDefaultValueList);
            }
        }

        /// <summary>
        /// When true, Confirm calls Init again for another new field instead of closing.
        /// </summary>
        bool _IsCreateAgain = false;
        /// <summary>
        /// 是否继续创建
        /// </summary>
        public bool IsCreateAgain
        {
            get { return _IsCreateAgain; }
            set
            {
                if (this._IsCreateAgain == value)
                    return;
                this._IsCreateAgain = value;
                NotifyOfPropertyChange(() => this.IsCreateAgain);
            }
        }

        bool _IsLinkBid = false;
        /// <summary>
        /// 是否标段
        /// </summary>
        public bool IsLinkBid
        {
            get { return _IsLinkBid; }
            set
            {
                if (this._IsLinkBid == value)
                    return;
                this._IsLinkBid = value;
                NotifyOfPropertyChange(() => this.IsLinkBid);
                // Checking builds one XML package with a FIELD element named after the current
                // WordFieldName and stores it as both tender paths; unchecking clears both. The
                // text captures WordFieldName at the moment of checking, and FieldInfo must be
                // non-null.
                if (_IsLinkBid)
                {
                    FieldInfo.TenderXmlNodePath = @"<?xml version=""1.0"" encoding=""UTF-8""?><XmlPackage xmlns:dt=""uuid:C2F41010-65B3-11d1-A29F-00AA00C14882""><FIELD Name=""" + FieldInfo.WordFieldName + @""" /></XmlPackage>";
                    FieldInfo.TenderDyXmlNodePath = FieldInfo.TenderXmlNodePath;
                }
                else
                {
                    FieldInfo.TenderXmlNodePath = "";
                    FieldInfo.TenderDyXmlNodePath = "";
                }
            }
        }

        /// <summary>
        /// Init sets this to 0 for bid templates and 30 otherwise.
        /// </summary>
        int _LinkBidHeight = 30;
        /// <summary>
        /// 标段高度
        /// </summary>
        public int LinkBidHeight
        {
            get { return _LinkBidHeight; }
            set
            {
                if (this._LinkBidHeight == value)
                    return;
                this._LinkBidHeight = value;
                NotifyOfPropertyChange(() => this.LinkBidHeight);
            }
        }

        int _SyncFieldHeight = 30;
        /// <summary>
        /// 公共字段高度
        /// </summary>
        public int SyncFieldHeight
        {
            get { return _SyncFieldHeight; }
            set
            {
                if (this._SyncFieldHeight == value)
                    return;
                this._SyncFieldHeight = value;
                NotifyOfPropertyChange(() => this.SyncFieldHeight);
            }
        }

        /// <summary>
        /// Init sets this to 30 for new fields and for existing "Text" fields, and 0 for every
        /// other existing field.
        /// </summary>
        int _IsSplitWithNewLineHeight = 30;
        /// <summary>
        /// 是否回车分割输入框高度
        /// </summary>
        public int IsSplitWithNewLineHeight
        {
            get { return _IsSplitWithNewLineHeight; }
            set
            {
                if (this._IsSplitWithNewLineHeight == value)
                    return;
                this._IsSplitWithNewLineHeight = value;
                NotifyOfPropertyChange(() => this.IsSplitWithNewLineHeight);
            }
        }

        /// <summary>
        /// False only for "合同金额大写", set by the FieldType setter and by Init.
        /// </summary>
        bool _IsJsonLinkValueVisible = true;
        /// <summary>
        /// Word参数值是否可见
        /// </summary>
        public bool IsJsonLinkValueVisible
        {
            get { return _IsJsonLinkValueVisible; }
            set
            {
                if (this._IsJsonLinkValueVisible == value)
                    return;
                this._IsJsonLinkValueVisible = value;
                NotifyOfPropertyChange(() => this.IsJsonLinkValueVisible);
            }
        }

        string _LinkFieldName;
        /// <summary>
        /// 参考字段
        /// </summary>
        public string LinkFieldName
        {
            get { return _LinkFieldName; }
            set
            {
                if (string.Equals(this._LinkFieldName, value, StringComparison.Ordinal))
                    return;
                this._LinkFieldName = value;
                NotifyOfPropertyChange(() => this.LinkFieldName);
                // The chosen name is looked up by Name in the shared list, and that field's Id is
                // stored in ValueLinkId. An empty or null name clears ValueLinkId, and a name with
                // no match leaves it unchanged.
                if (!string.IsNullOrEmpty(_LinkFieldName))
                {
                    var linkInfo = this._fieldList.Where(x => x.Name == value).FirstOrDefault();
                    if (linkInfo != null)
                    {
                        FieldInfo.ValueLinkId = linkInfo.Id;
                        if (FieldType == "合同金额大写")
                        {
                            // Here an option list matches either by LinkId or by sharing the
                            // referenced field's Type, and the first match wins.
                            var selectModel = _selectList.Where(x => x.LinkId == linkInfo.Id || x.Type == linkInfo.Type).FirstOrDefault();
                            if (selectModel != null)
                            {
                                IsWordFieldTextDefaultValue = false;
                                WordLinkOptionDefaultValueList.ResetList(selectModel.OptionList.Select(x => x.Value));
                            }
                            else
                            {
                                IsWordFieldTextDefaultValue = true;
                                WordLinkOptionDefaultValueList.Clear();
                            }
                        }
                    }
                }
                else
                    FieldInfo.ValueLinkId = "";
            }
        }

        /// <summary>
        /// Rows that pair a link value with a Word document under the template's BaseDir. For
        /// "合同金额大写", Confirm serializes them to JSON in RichTextFieldLinkValue and Init reads them
        /// back.
        /// </summary>
        ThreadSafeObservableCollection<RichTextFieldValueInfo> _RichTextFieldLinkValueList = new ThreadSafeObservableCollection<RichTextFieldValueInfo>();
        /// <summary>
        /// 富文本字段链数据对应Word数据列表
        /// </summary>
        public ThreadSafeObservableCollection<RichTextFieldValueInfo> RichTextFieldLinkValueList
        {
            get { return _RichTextFieldLinkValueList; }
            set
            {
                if (object.Equals(this._RichTextFieldLinkValueList, value))
                    return;
                this._RichTextFieldLinkValueList = value;
                NotifyOfPropertyChange(() => this.RichTextFieldLinkValueList);
            }
        }

        /// <summary>
        /// The template being edited. Its BaseDir prefixes every DocumentUrl, and IsBidTemplate
        /// affects the Id format and LinkBidHeight.
        /// </summary>
        TemplateFileInfo _templateFileInfo;
        /// <summary>
        /// Shared with the caller. Confirm adds or updates entries here, and Id and Name lookups
        /// throughout read from it.
        /// </summary>
        ThreadSafeObservableCollection<ValidateInfo> _fieldList;
        /// <summary>
        /// Shared option lists. Confirm removes this field's lists through CreateSelectInfo and
        /// adds the new one.
        /// </summary>
        ThreadSafeObservableCollection<SelectInfo> _selectList;
        /// <summary>
        /// Shared map from "WordFieldName「」old option value" keys to the key for the value now at
        /// that option's position, filled by CreateSelectInfo.
        /// </summary>
        Dictionary<string, string> _selectValueChangeDic;
        /// <summary>
        /// Holds the caller's field when editing and null when creating. Confirm writes into it,
        /// and after a create it refers to the newly added entry.
        /// </summary>
        ValidateInfo _editInfo;
        /// <summary>
        /// Id of the field after which a new field is inserted.
        /// </summary>
        string _currentId = null;
        /// <summary>
        /// Documents of removed Word rows, deleted from disk only when Confirm saves the field.
        /// </summary>
        List<string> _deletedDocumentPaths = new List<string>();

        public FieldEditViewModel(Caliburn.Micro.IWindowManager windowManager, IMessageBoxService messageBoxService) : base(windowManager, messageBoxService)
        {

        }

        /// <summary>
        /// 初始
        /// </summary>
        /// <param name="templateFileInfo">模板信息</param>
        /// <param name="fieldList">字段列表</param>
        /// <param name="selectList">选择项列表</param>
        /// <param name="selectValueChangeDic">选项值变更记录</param>
        /// <param name="currentId">当前操作字段标识</param>
        /// <param name="editInfo">编辑字段时的字段信息</param>
        /// <param name="isCreateAgain">是否继续创建</param>
        public void Init(TemplateFileInfo templateFileInfo, ThreadSafeObservableCollection<ValidateInfo> fieldList, ThreadSafeObservableCollection<SelectInfo> selectList, Dictionary<string, string> selectValueChangeDic, string currentId, ValidateInfo editInfo = null, bool isCreateAgain = false)
        {
            _currentId = currentId;
            // Paths queued by an earlier session that was never confirmed are dropped here, so
            // those files stay on disk.
            _deletedDocumentPaths.Clear();
            IsCreateAgain = isCreateAgain;
            _templateFileInfo = templateFileInfo;
            // Bid templates get 0 and others 30. This call precedes the new FieldInfo below, so
            // the IsLinkBid setter, if it runs, works on the previous object.
            LinkBidHeight = _templateFileInfo.IsBidTemplate ? 0 : 30;
            IsLinkBid = false;
            //重置章节列表
            var chapterList = new List<string>() { "" };
            // Top-level chapters (ParentIdx 0) sort by Idx and others by ParentIdx. For example, a
            // child with ParentIdx 1 sorts next to the chapter with Idx 1, and because OrderBy is
            // stable, ties keep the template's order.
            chapterList.AddRange(templateFileInfo.ChapterList.OrderBy(x => x.ParentIdx == 0 ? x.Idx : x.ParentIdx).Select(x => x.Name));
            ChapterList.ResetList(chapterList);


            _fieldList = fieldList;
            var allFieldNames = new List<string>() { "" };
            allFieldNames.AddRange(fieldList.Select(x => x.Name));
            AllFieldNames.ResetList(allFieldNames);

            _editInfo = editInfo;

            _selectList = selectList;
            _selectValueChangeDic = selectValueChangeDic;
            // Cleared before any FieldType assignment so that the option-type branch of the
            // FieldType setter starts from an empty choice list.
            OptionValue = "";
            IsJsonLinkValueVisible = true;
            //重置选择项列表
            OptionDefaultValueList = new List<string>();
            //默认初始化
            FieldInfo = new ValidateInfo();
            if (editInfo != null)
            {
                // Existing fields get 0 here, and only the "Text" case below sets it back to 30.
                IsSplitWithNewLineHeight = 0;
                //编辑初始化
                switch (editInfo.Type)
                {
                    // Maps the stored Type back to a display type. The FieldType setter then sets
                    // heights and flags, and the explicit assignments that follow in each case
                    // override the setter where they differ.
                    case "RichText":
                    case "MultilineText":
                        FieldType = "富文本";
                        IsTextDefaultValue = true;
                        DefaultValueHeight = 30;
                        break;
                    case "zzbiaoduan":
                        FieldType = "即点击按钮添加新文本框";
                        IsTextDefaultValue = true;
                        DefaultValueHeight = 30;
                        break;
                    case "BdText":
                        FieldType = "合同金额大写";
                        DefaultValueHeight = 30;
                        IsJsonLinkValueVisible = false;
                        IsTextDefaultValue = false;
                        // Loaded only after FieldType is assigned, because that setter clears
                        // RichTextFieldLinkValueList.
                        if (!string.IsNullOrEmpty(editInfo.RichTextFieldLinkValue))
                            RichTextFieldLinkValueList.ResetList(JsonHelper.DeserializeList<RichTextFieldValueInfo>(editInfo.RichTextFieldLinkValue));
                        break;
                    case "Text":
                        FieldType = "输入框";
                        IsTextDefaultValue = true;
                        DefaultValueHeight = 30;
                        IsSplitWithNewLineHeight = 30;
                        break;
                    case "Number":
                        FieldType = "数字";
                        DotNumber = 0;
                        IsTextDefaultValue = true;
                        DefaultValueHeight = 30;
                        break;
                    case "Decimal":
                        FieldType = "数字";
                        IsTextDefaultValue = true;
                        //获取保留多少小数
                        int indexOf = editInfo.InputValid.IndexOf("00“");
                        if (indexOf >= 0)
                        {
                            string dotText = editInfo.InputValid.Substring((indexOf + 3), (editInfo.InputValid.Length - indexOf - 3));
                            DotNumber = Helper.ToInt(dotText.Substring(0, dotText.IndexOf("”")));
                        }
                        else
                            DotNumber = Helper.ToInt(editInfo.InputValid.Replace("填写数字内容小数点后需要保留", "").Replace("位小数", ""));
                        DefaultValueHeight = 30;
                        break;
                    case "Boolean":
                        FieldType = "标签";
                        IsTextDefaultValue = false;
                        OptionDefaultValueList = new List<string>() { "", "是", "否" };
                        DefaultValueHeight = 30;
                        break;
                    default:
                        // Reverses Confirm's encoding: "Select" is written for "复选框", IsCheckBox
                        // "true" with a generated type for "下拉框", and neither for "单选框". "Boolean"
                        // also carries IsCheckBox "true" but is matched by its own case above.
                        if (editInfo.Type == "Select")
                            FieldType = "复选框";
                        else if (editInfo.IsCheckBox == "true")
                            FieldType = "下拉框";
                        else
                            FieldType = "单选框";

                        IsTextDefaultValue = false;
                        DefaultValueHeight = 30;
                        // The option list is found by LinkId or by a matching Type, and the first
                        // match wins.
                        var selectModel = _selectList.Where(x => x.LinkId == editInfo.Id || x.Type == editInfo.Type).FirstOrDefault();
                        if (selectModel != null)
                        {
                            // If any option contains a line break, the options are joined with
                            // "|", so that later parsing, which then splits only on "|", keeps
                            // that option whole.
                            if (selectModel.OptionList.Any(x => x.Value.Contains(Environment.NewLine)))
                                OptionValue = string.Join("|", selectModel.OptionList.Select(x => x.Value));
                            else
                                OptionValue = string.Join(Environment.NewLine, selectModel.OptionList.Select(x => x.Value));
                            // Rebuilds the choices from the stored values without filtering,
                            // replacing the list the OptionValue setter just built.
                            var optionList = new List<string>() { "" };
                            optionList.AddRange(selectModel.OptionList.Select(x => x.Value).ToList());
                            OptionDefaultValueList = optionList;
                        }
                        break;
                }
                // A missing IsEnabled counts as editable ("否"), and a missing IsRequired or
                // IsDeletedWithEmpty counts as "否"; comparisons ignore case.
                IsDisabled = editInfo.IsEnabled?.ToLower() != "false" ? "否" : "是";
                IsRequired = editInfo.IsRequired?.ToLower() == "true" ? "是" : "否";
                IsDeletedWithEmpty = editInfo.IsDeletedWithEmpty?.ToLower() == "true" ? "是" : "否";
                IsDeletedField = editInfo.IsDeletedField ? "是" : "否";
                IsSaveHistory = editInfo.IsSaveHistory ? "是" : "否";
                IsCanEditAfterSync = editInfo.IsCanEditAfterSync ? "是" : "否";
                IsSplitWithNewLine = editInfo.IsSplitWithNewLine ? "是" : "否";
                // This runs the LinkFieldName setter, which may overwrite or clear
                // FieldInfo.ValueLinkId. The ValueLinkId copy below restores the stored Id
                // afterwards.
                LinkFieldName = this._fieldList.Where(x => x.Id == editInfo.ValueLinkId).Select(x => x.Name).FirstOrDefault();


                FieldInfo.Id = editInfo.Id;
                FieldInfo.Name = editInfo.Name;
                FieldInfo.GroupName = editInfo.GroupName;
                FieldInfo.IsRequired = editInfo.IsRequired;
                FieldInfo.IsDeletedWithEmpty = editInfo.IsDeletedWithEmpty;
                FieldInfo.IsDeletedField = editInfo.IsDeletedField;
                FieldInfo.WordFieldName = editInfo.WordFieldName;
                FieldInfo.IsEnabled = editInfo.IsEnabled;
                FieldInfo.MaxLength = editInfo.MaxLength;
                FieldInfo.Type = editInfo.Type;
                FieldInfo.InputValid = editInfo.InputValid;
                // Copied after the type switch because the FieldType setter blanks DefaultValue.
                FieldInfo.DefaultValue = editInfo.DefaultValue;
                FieldInfo.TenderDyXmlNodePath = editInfo.TenderDyXmlNodePath;
                FieldInfo.TenderXmlNodePath = editInfo.TenderXmlNodePath;
                FieldInfo.IsSaveHistory = editInfo.IsSaveHistory;
                FieldInfo.SyncFieldName = editInfo.SyncFieldName;
                FieldInfo.IsCanEditAfterSync = editInfo.IsCanEditAfterSync;
                FieldInfo.IsSplitWithNewLine = editInfo.IsSplitWithNewLine;
                FieldInfo.IsCheckBox = editInfo.IsCheckBox;
                FieldInfo.CheckBoxType = editInfo.CheckBoxType;
                FieldInfo.CheckBoxValueMember = editInfo.CheckBoxValueMember;
                FieldInfo.IsDeletedField = editInfo.IsDeletedField;
                FieldInfo.ValueLinkId = editInfo.ValueLinkId;
                FieldInfo.ComboxLinkValue = editInfo.ComboxLinkValue;
                FieldInfo.RichTextFieldLinkValue = editInfo.RichTextFieldLinkValue;

                // Writes the backing field directly so the IsLinkBid setter does not rebuild or
                // clear the tender paths just copied. No change notification is raised.
                this._IsLinkBid = !string.IsNullOrEmpty(FieldInfo.TenderXmlNodePath);
            }
            else
            {
                #region 新建
                OptionValue = "";
                IsDisabled = "否";
                IsRequired = "否";
                IsDeletedWithEmpty = "否";
                IsDeletedField = "否";
                FieldType = "输入框";
                IsSplitWithNewLine = "否";
                IsSplitWithNewLineHeight = 30;
                // New fields save history by default.
                IsSaveHistory = "是";
                IsTextDefaultValue = true;
                LinkFieldName = "";
                IsWordFieldTextDefaultValue = true;
                RichTextFieldLinkValueList.Clear();
                #region 处理相关列数据 及key字段
                // Ids need no user input. An empty list gets a timestamp, with milliseconds (17
                // digits) for bid templates and 14 digits otherwise. Otherwise Helper.GetNextId is
                // applied to the largest existing Id.
                if (_fieldList.Count == 0)
                {
                    if (_templateFileInfo.IsBidTemplate)
                        FieldInfo.Id = DateTime.Now.ToString("yyyyMMddHHmmssfff");
                    else
                        FieldInfo.Id = DateTime.Now.ToString("yyyyMMddHHmmss");
                }
                else
                    FieldInfo.Id = Helper.GetNextId(_fieldList.Select(x => x.Id).OrderByDescending(x => x.Length).ThenByDescending(x => x).FirstOrDefault());
                #endregion
                // Takes the last 8 characters of the Id, so the Id must have at least 8; a
                // 14-digit timestamp Id contributes its last 8 digits.
                FieldInfo.WordFieldName = PinyinHelper.GetFirstPinyin(templateFileInfo.TemplateName) + FieldInfo.Id.Substring(FieldInfo.Id.Length - 8);
                #endregion
            }
        }

        /// <summary>
        /// 确认
        /// </summary>
        public void Confirm()
        {
            // Checks stop at the first problem with a warning, and nothing is written to
            // FieldInfo, the shared lists or disk until every check passes.
            if (string.IsNullOrEmpty(FieldInfo.Name))
            {
                MessageBoxService.Warning("重要程度必填");
                return;
            }
            // The three option types need a non-empty OptionValue, parsed with the same "|" or
            // newline rule as the setters.
            if (FieldType == "复选框" || FieldType == "下拉框" || FieldType == "单选框")
            {
                if (string.IsNullOrEmpty(OptionValue))
                {
                    MessageBoxService.Warning("选项内容格式必填，选项内容不能为空，两个选项内容之间以“|”或回车分隔");
                    return;
                }
                List<string> optionList;
                if (OptionValue.Contains("|"))
                    optionList = OptionValue.Split('|').Where(x => !string.IsNullOrWhiteSpace(x)).ToList();
                else
                    optionList = OptionValue.Split(Environment.NewLine.ToCharArray(), StringSplitOptions.None).Where(x => !string.IsNullOrWhiteSpace(x)).ToList();

                // Groups identical pieces by ordinal equality, so "A|B|A" reports "A", while "A"
                // and " A" count as different options.
                string duplicateOption = optionList.GroupBy(x => x).Where(x => x.Count() > 1).Select(x => x.Key).FirstOrDefault();
                if (!string.IsNullOrEmpty(duplicateOption))
                {
                    MessageBoxService.Warning("【选项内容格式】存在。，选项内容【" + duplicateOption + "】重复了");
                    return;
                }
            }
            #region 判断格式
            // The name must be unique among other fields, with the current field excluded by Id so
            // an edit saved under its own name passes. The next check compares LinkFieldName with
            // the name, so a field cannot reference itself.
            if (_fieldList.Any(a => a.Id != FieldInfo.Id && a.Name == FieldInfo.Name))
                MessageBoxService.Warning("重要程度不能重复");
            else if (LinkFieldName == FieldInfo.Name)
                MessageBoxService.Warning("参考字段不能是当前设置字段");
            else if (RichTextFieldLinkValueList.Count > 0 && RichTextFieldLinkValueList.Any(a => !a.IsNotDocument && (string.IsNullOrEmpty(a.DocumentUrl) || !File.Exists(_templateFileInfo.BaseDir + a.DocumentUrl))))
            {
                // Each row not flagged IsNotDocument needs a DocumentUrl whose file exists at
                // BaseDir joined to DocumentUrl by plain concatenation. A row from
                // AddWordLinkValue has a file only after EditWordLinkValue has copied one there.
                MessageBoxService.Warning("【字段关联Word对应数据】内容对应的Word文件路径维护错误");
                return;
            }
            else if (RichTextFieldLinkValueList.Count > 0 && RichTextFieldLinkValueList.Select(x => x.LinkValue).Distinct().Count() < RichTextFieldLinkValueList.Count)
            {
                // Link values must be distinct; for example, rows with values "1", "2", "1" give 2
                // distinct values out of 3 rows and fail.
                MessageBoxService.Warning("【字段关联Word对应数据】中“对应值”有重复的，关联富文本字段的值不能重复");
                return;
            }
            #endregion
            else
            {
                #region 处理类型
                // Type-specific outputs are cleared first so that a field whose type changed does
                // not keep values from its old type.
                FieldInfo.CheckBoxType = "";
                FieldInfo.CheckBoxValueMember = "";
                FieldInfo.IsDeletedField = false;
                FieldInfo.RichTextFieldLinkValue = "";
                FieldInfo.IsCheckBox = string.Empty;
                switch (FieldType)
                {
                    case "数字":
                        // With DotNumber 3 this produces Type "Decimal" and InputValid
                        // "填写数字内容小数点后需要保留3位小数", which Init parses back to 3.
                        if (DotNumber == 0)
                        {
                            FieldInfo.Type = "Number";
                            FieldInfo.InputValid = "填写数字内容";
                        }
                        else
                        {
                            FieldInfo.Type = "Decimal";
                            FieldInfo.InputValid = "填写数字内容小数点后需要保留" + DotNumber.ToString() + "位小数";
                        }
                        break;
                    case "输入框":
                        FieldInfo.Type = "Text";
                        FieldInfo.InputValid = "";
                        break;
                    case "即点击按钮添加新文本框":
                        FieldInfo.Type = "zzbiaoduan";
                        FieldInfo.IsDeletedField = true;
                        FieldInfo.IsHide = true;
                        FieldInfo.InputValid = "";
                        break;
                    case "合同金额大写":
                        FieldInfo.Type = "BdText";
                        FieldInfo.IsDeletedField = true;
                        FieldInfo.IsHide = true;
                        // With no rows, RichTextFieldLinkValue stays empty, as cleared above.
                        if (RichTextFieldLinkValueList.Count > 0)
                            FieldInfo.RichTextFieldLinkValue = JsonHelper.Serialize(RichTextFieldLinkValueList);
                        FieldInfo.InputValid = "";
                        break;
                    case "富文本":
                        FieldInfo.Type = "MultilineText";
                        FieldInfo.InputValid = "";
                        break;
                    case "标签":
                        FieldInfo.Type = "Boolean";
                        FieldInfo.IsCheckBox = "true";
                        FieldInfo.InputValid = "";
                        break;
                    // For the three option types the option-list type name is generated before
                    // CreateSelectInfo removes this field's earlier lists, so those lists' names
                    // still count as taken.
                    case "下拉框":
                        FieldInfo.IsCheckBox = "true";
                        FieldInfo.InputValid = "";
                        string typeName = OptionValueChangeIDx(PinyinHelper.GetFirstPinyin(FieldInfo.Name), "");
                        SelectInfo selectInfo = CreateSelectInfo(FieldInfo, typeName);
                        FieldInfo.Type = typeName;
                        // CreateSelectInfo has already removed the lists linked to this field's
                        // Id, so after this Add the Id links to the single new list.
                        _selectList.Add(selectInfo);
                        break;
                    case "复选框":
                        typeName = OptionValueChangeIDx(PinyinHelper.GetFirstPinyin(FieldInfo.Name), "");
                        selectInfo = CreateSelectInfo(FieldInfo, typeName);
                        // Only the checkbox type stores "Select" as Type and keeps the generated
                        // name in CheckBoxType; the other two option types store the generated
                        // name as Type.
                        FieldInfo.Type = "Select";
                        FieldInfo.InputValid = "";
                        FieldInfo.CheckBoxType = typeName;
                        FieldInfo.CheckBoxValueMember = "Checkbox";
                        _selectList.Add(selectInfo);
                        break;
                    case "单选框":
                        typeName = OptionValueChangeIDx(PinyinHelper.GetFirstPinyin(FieldInfo.Name), "");
                        selectInfo = CreateSelectInfo(FieldInfo, typeName);
                        FieldInfo.Type = typeName;
                        FieldInfo.InputValid = "";
                        FieldInfo.IsCheckBox = string.Empty;
                        _selectList.Add(selectInfo);
                        break;
                }
                #endregion
                #region 处理否

                // Converts the yes/no strings back into ValidateInfo's forms. IsDeletedField set
                // here replaces the value set in the type switch above.
                FieldInfo.IsRequired = IsRequired == "是" ? "true" : "false";
                FieldInfo.IsDeletedWithEmpty = IsDeletedWithEmpty == "是" ? "true" : "false";
                FieldInfo.IsDeletedField = IsDeletedField == "是" ? true : false;
                FieldInfo.IsEnabled = IsDisabled == "否" ? "true" : "false";
                FieldInfo.IsCanEditAfterSync = IsCanEditAfterSync == "是";
                FieldInfo.IsSplitWithNewLine = IsSplitWithNewLine == "是";
                FieldInfo.IsSaveHistory = IsSaveHistory == "是";

                #endregion
                #region 处理字段list
                // A new field is built as a separate object and placed in the shared list. An
                // edited field is updated in place in the caller's object and keeps its Id.
                if (_editInfo == null)
                {
                    _editInfo = new ValidateInfo();
                    _editInfo.Id = FieldInfo.Id;
                    _editInfo.Name = FieldInfo.Name;
                    _editInfo.GroupName = FieldInfo.GroupName;
                    _editInfo.IsRequired = FieldInfo.IsRequired;
                    _editInfo.IsDeletedWithEmpty = FieldInfo.IsDeletedWithEmpty;
                    _editInfo.IsDeletedField = FieldInfo.IsDeletedField;
                    _editInfo.SyncFieldName = FieldInfo.SyncFieldName;
                    _editInfo.IsCanEditAfterSync = FieldInfo.IsCanEditAfterSync;
                    _editInfo.IsSplitWithNewLine = FieldInfo.IsSplitWithNewLine;
                    _editInfo.IsCheckBox = FieldInfo.IsCheckBox;
                    _editInfo.CheckBoxType = FieldInfo.CheckBoxType;
                    _editInfo.CheckBoxValueMember = FieldInfo.CheckBoxValueMember;
                    _editInfo.IsSaveHistory = FieldInfo.IsSaveHistory;
                    _editInfo.WordFieldName = FieldInfo.WordFieldName;
                    _editInfo.IsEnabled = FieldInfo.IsEnabled;
                    _editInfo.MaxLength = FieldInfo.MaxLength;
                    _editInfo.Type = FieldInfo.Type;
                    _editInfo.InputValid = FieldInfo.InputValid;
                    _editInfo.DefaultValue = FieldInfo.DefaultValue;
                    _editInfo.TenderXmlNodePath = FieldInfo.TenderXmlNodePath;
                    _editInfo.TenderDyXmlNodePath = FieldInfo.TenderDyXmlNodePath;
                    _editInfo.IsHide = FieldInfo.IsHide;
                    _editInfo.ValueLinkId = FieldInfo.ValueLinkId;
                    _editInfo.ComboxLinkValue = FieldInfo.ComboxLinkValue;
                    _editInfo.RichTextFieldLinkValue = FieldInfo.RichTextFieldLinkValue;

                    // A new field goes directly after the field with _currentId, or at the end
                    // when _currentId is empty or not found. For example, with Ids a, b, c and
                    // _currentId b, the new field lands between b and c.
                    var insertIndex = -1;
                    if (!string.IsNullOrEmpty(_currentId))
                        insertIndex = _fieldList.ToList().FindIndex(a => a.Id == _currentId);
                    if (insertIndex == -1 || insertIndex >= _fieldList.Count)
                        _fieldList.Add(_editInfo);
                    else
                        _fieldList.Insert(insertIndex + 1, _editInfo);
                }
                else
                {
                    _editInfo.Name = FieldInfo.Name;
                    _editInfo.GroupName = FieldInfo.GroupName;
                    _editInfo.IsRequired = FieldInfo.IsRequired;
                    _editInfo.IsDeletedWithEmpty = FieldInfo.IsDeletedWithEmpty;
                    _editInfo.IsDeletedField = FieldInfo.IsDeletedField;
                    _editInfo.SyncFieldName = FieldInfo.SyncFieldName;
                    _editInfo.IsCanEditAfterSync = FieldInfo.IsCanEditAfterSync;
                    _editInfo.IsSplitWithNewLine = FieldInfo.IsSplitWithNewLine;
                    _editInfo.IsCheckBox = FieldInfo.IsCheckBox;
                    _editInfo.CheckBoxType = FieldInfo.CheckBoxType;
                    _editInfo.CheckBoxValueMember = FieldInfo.CheckBoxValueMember;
                    _editInfo.IsSaveHistory = FieldInfo.IsSaveHistory;
                    _editInfo.WordFieldName = FieldInfo.WordFieldName;
                    _editInfo.IsEnabled = FieldInfo.IsEnabled;
                    _editInfo.MaxLength = FieldInfo.MaxLength;
                    _editInfo.Type = FieldInfo.Type;
                    _editInfo.InputValid = FieldInfo.InputValid;
                    _editInfo.DefaultValue = FieldInfo.DefaultValue;
                    _editInfo.TenderXmlNodePath = FieldInfo.TenderXmlNodePath;
                    _editInfo.TenderDyXmlNodePath = FieldInfo.TenderDyXmlNodePath;
                    _editInfo.IsHide = FieldInfo.IsHide;
                    _editInfo.ValueLinkId = FieldInfo.ValueLinkId;
                    _editInfo.ComboxLinkValue = FieldInfo.ComboxLinkValue;
                    _editInfo.RichTextFieldLinkValue = FieldInfo.RichTextFieldLinkValue;
                }
                #endregion
                // Queued documents are deleted only here, after validation passed and the field
                // was written, so a cancelled session deletes none of them.
                foreach (var deletedPath in _deletedDocumentPaths)
                {
                    if (File.Exists(deletedPath))
                        File.Delete(deletedPath);
                }
                _deletedDocumentPaths.Clear();
                #region 处理界面
                // True becomes the dialog result on close. Create-again passes the saved field's
                // Id as currentId and no edit info, so the next field is inserted after this one.
                if (!IsCreateAgain)
                    TryCloseAsync(true);
                else
                    Init(_templateFileInfo, _fieldList, _selectList, _selectValueChangeDic, _editInfo.Id, null, IsCreateAgain);
                #endregion
            }
        }

        /// <summary>
        /// 取消
        /// </summary>
        public void Cancel()
        {
            // Closes with a false dialog result. FieldInfo changes are dropped, but documents
            // already copied by EditWordLinkValue stay on disk.
            TryCloseAsync(false);
        }

        /// <summary>
        /// Chooses between free text and the referenced field's options for the "合同金额大写" default;
        /// set by the FieldType and LinkFieldName setters.
        /// </summary>
        bool _IsWordFieldTextDefaultValue = false;
        /// <summary>
        /// 是否WordField输入 用于合同金额大写时
        /// </summary>
        public bool IsWordFieldTextDefaultValue
        {
            get { return _IsWordFieldTextDefaultValue; }
            set
            {
                if (this._IsWordFieldTextDefaultValue == value)
                    return;
                this._IsWordFieldTextDefaultValue = value;
                NotifyOfPropertyChange(() => this.IsWordFieldTextDefaultValue);
            }
        }
        /// <summary>
        /// Values of the referenced field's options. The setters refill this collection with
        /// ResetList or Clear instead of assigning a new one.
        /// </summary>
        ThreadSafeObservableCollection<string> _WordLinkOptionDefaultValueList = new ThreadSafeObservableCollection<string>();
        /// <summary>
        /// WordField 表论列表 用于合同金额大写时
        /// </summary>
        public ThreadSafeObservableCollection<string> WordLinkOptionDefaultValueList
        {
            get { return _WordLinkOptionDefaultValueList; }
            set
            {
                if (object.Equals(this._WordLinkOptionDefaultValueList, value))
                    return;
                this._WordLinkOptionDefaultValueList = value;
                NotifyOfPropertyChange(() => this.WordLinkOptionDefaultValueList);
            }
        }

        /// <summary>
        /// 添加Word对应数据
        /// </summary>
        public void AddWordLinkValue()
        {
            // Rows can only be added once a reference field has been chosen.
            if (string.IsNullOrEmpty(LinkFieldName))
            {
                MessageBoxService.Warning("请先选择参考字段");
                return;
            }
            var linkValue = new RichTextFieldValueInfo();
            // Each row gets a file name made from a new GUID plus ".zip". No file is created here,
            // so Confirm rejects the row until EditWordLinkValue writes one or the row is flagged
            // IsNotDocument.
            linkValue.DocumentUrl = System.Guid.NewGuid().ToString() + ".zip";
            RichTextFieldLinkValueList.Add(linkValue);
        }

        /// <summary>
        /// 编辑Word字段链数据
        /// </summary>
        public void EditWordLinkValue(string documentUrl)
        {
            // Rows are matched by DocumentUrl, which the GUID names from AddWordLinkValue keep
            // distinct for rows added here.
            var linkValue = RichTextFieldLinkValueList.FirstOrDefault(x => x.DocumentUrl == documentUrl);
            if (linkValue != null)
            {
                var fullPath = _templateFileInfo.BaseDir + linkValue.DocumentUrl;
                var editViewModel = GetNewVM<RichTextFieldEditViewModel>(true);
                // The editor receives every other field (this one is excluded by Id), the
                // template, the working FieldInfo, the option lists and the target path.
                editViewModel.Init(_fieldList.Where(z => z.Id != FieldInfo.Id).ToList(), _templateFileInfo, FieldInfo, _selectList, fullPath);
                var result = base.WindowManager.ShowDialog(editViewModel);
                // Only a true dialog result writes anything. The row stores the editor's field
                // names, and the editor's file is copied over the row's path, overwriting an older
                // copy. This happens at once, not at Confirm.
                if (result == true)
                {
                    linkValue.ContainWordFieldNames = editViewModel.ContainWordFieldNames;
                    File.Copy(editViewModel.WordFilePath, fullPath, true);
                }
            }
        }

        /// <summary>
        /// 删除链接Word数据
        /// </summary>
        public void DeleteWordLinkValue(string documentUrl)
        {
            var linkValue = RichTextFieldLinkValueList.FirstOrDefault(x => x.DocumentUrl== documentUrl);
            if (linkValue != null)
            {
                // The file is only queued here and Confirm deletes it, so removing a row and then
                // cancelling keeps the file.
                var fullPath = _templateFileInfo.BaseDir + linkValue.DocumentUrl;
                _deletedDocumentPaths.Add(fullPath);
                RichTextFieldLinkValueList.Remove(linkValue);
            }
        }

        #region private

        /// <summary>
        /// Replaces this field's option lists with one new list and records in
        /// _selectValueChangeDic which new value now sits at each old option position.
        /// </summary>
        private SelectInfo CreateSelectInfo(ValidateInfo fieldInfo, string typeName)
        {
            Dictionary<int, string> idxKeyDic = new Dictionary<int, string>();
            var oldSelectList = _selectList.Where(x => x.LinkId == fieldInfo.Id).ToList();
            if (oldSelectList.Count > 0)
            {
                foreach (var oldSelect in oldSelectList.ToArray())
                {
                    foreach (var option in oldSelect.OptionList)
                    {
                        // Keys join WordFieldName, the separator "「」" and the option value. A key
                        // already present keeps its current mapping unless the loop below
                        // overwrites it.
                        string key = fieldInfo.WordFieldName + "「」" + option.Value;
                        if (!_selectValueChangeDic.ContainsKey(key))
                            _selectValueChangeDic.Add(key, key);
                        // When several old lists link to this field, only the first key for each
                        // Idx is kept.
                        if (!idxKeyDic.ContainsKey(option.Idx))
                            idxKeyDic.Add(option.Idx, key);
                    }
                    // Removing here does not disturb the loop, which walks a copy taken with
                    // ToList rather than _selectList itself.
                    _selectList.Remove(oldSelect);
                }
            }
            var selectInfo = new SelectInfo();
            // Each Id is converted with Helper.ToLong and increased by one, and the largest result
            // is taken, or 0 when _selectList is empty. For example, Ids "3" and "12" give 4 and
            // 13, so the new Id is "13".
            selectInfo.Id = (_selectList.Select(x => x.Id).OrderByDescending(x => x).Select(x => Helper.ToLong(x) + 1).OrderByDescending(x => x).FirstOrDefault()).ToString();
            selectInfo.Name = fieldInfo.Name;
            selectInfo.LinkId = fieldInfo.Id;
            selectInfo.Type = typeName;
            selectInfo.OptionList = new ThreadSafeObservableCollection<OptionInfo>();
            // Option positions start at 1.
            var idx = 1;

            List<string> optionList;
            // Parsed with the same "|" or newline rule as the setters, so Idx follows the order of
            // the non-blank pieces.
            if (OptionValue.Contains("|"))
                optionList = OptionValue.Split('|').Where(x => !string.IsNullOrWhiteSpace(x)).ToList();
            else
                optionList = OptionValue.Split(Environment.NewLine.ToCharArray(), StringSplitOptions.None).Where(x => !string.IsNullOrWhiteSpace(x)).ToList();

            foreach (var optionValue in optionList)
            {
                var currentIdx = idx++;
                selectInfo.OptionList.Add(new OptionInfo { Value = optionValue, Idx = currentIdx });
                // Matching is by position. With old options A (1) and B (2), WordFieldName w and
                // new text "A|C", the key "w「」B" maps to "w「」C" and "w「」A" maps to itself. Old
                // positions beyond the new count keep the mapping they had.
                if (idxKeyDic.ContainsKey(currentIdx))
                {
                    var key = idxKeyDic[currentIdx];
                    if (_selectValueChangeDic.ContainsKey(key))
                    {
                        var newKey = fieldInfo.WordFieldName + "「」" + optionValue;
                        _selectValueChangeDic[key] = newKey;
                    }
                }
            }
            return selectInfo;
        }

        /// <summary>
        /// Returns typeName when no option list uses it as Type; otherwise builds a longer
        /// candidate and checks again. The first retry appends "1", so abc becomes abc1. Later
        /// retries append one plus the number that Helper.ToInt reads from Helper.ReplaceFirst
        /// applied to the candidate and the name tried before it.
        /// </summary>
        private string OptionValueChangeIDx(string typeName, string previousName = "")
        {
            var selectInfo = _selectList.Where(x => x.Type == typeName).FirstOrDefault();
            if (selectInfo == null)
                return typeName;
            else
            {
                string baseName = typeName;
                if (string.IsNullOrEmpty(previousName))
                    typeName = typeName + "1";
                else
                    typeName = typeName + (Helper.ToInt(Helper.ReplaceFirst(typeName, previousName, "")) + 1);
                // The recursion ends at the first candidate that no option list uses as its Type.
                return OptionValueChangeIDx(typeName, baseName);
            }
        }
        #endregion
    }
}
