/*
 * Backs a window for creating or editing one column definition of a project table, working on a
 * copy in ColumnInfo plus display properties such as FieldType, OptionValue, Align, IsRequired and
 * IsEnabled. Init must run first. It stores the caller's column list, the SelectInfo list and the
 * column to edit. It then either copies that column into the properties, translating stored codes
 * to display values, or prepares a new column with the next Id. The FieldType and OptionValue
 * setters keep the layout heights, the default-value mode and OptionDefaultValueList in step with
 * the chosen type and the option text. Confirm validates, maps display values back to stored
 * codes, writes to the shared lists or the edited column, and then either closes or calls Init
 * again for another new column, while Cancel closes without writing.
 */
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FileVerification.CustomTemplate.ViewModel
{
    public class TableColumnEditViewModel : BaseViewModel
    {
        /// <summary>
        /// Working copy of the column being created or edited; Init replaces it with a fresh object
        /// each time, so edits stay off the caller's column until Confirm copies them back.
        /// </summary>
        private ProjectSpecializedInfo _columnInfo;
        /// <summary>
        /// Field types offered to the user; each entry is one of the cases that the FieldType
        /// setter and Confirm switch on.
        /// </summary>
        private ThreadSafeObservableCollection<string> _typeList = new ThreadSafeObservableCollection<string>
        {
             "Char","Date","Int","Decimal","Select"
        };

        public TableColumnEditViewModel(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(windowManager, messageBoxService)
        {
        }

        /// <summary>
        /// 列的信息
        /// </summary>
        public ProjectSpecializedInfo ColumnInfo
        {
            get
            {
                return _columnInfo;
            }
            set
            {
                if (Equals(_columnInfo, value))
                {
                    return;
                }

                _columnInfo = value;
                this.NotifyOfPropertyChange(nameof(ColumnInfo));
            }
        }
        /// <summary>
        /// Display strings for yes/no choices; IsRequired and IsEnabled hold one of these, and Init
        /// and Confirm convert between them and the stored "1"/"0" and bool values.
        /// </summary>
        private ThreadSafeObservableCollection<string> _yesNoList = new ThreadSafeObservableCollection<string>
        {
             "是","否"
        };
        /// <summary>
        /// 类型列表
        /// </summary>
        public ThreadSafeObservableCollection<string> TypeList
        {
            get
            {
                return _typeList;
            }
            set
            {
                if (Equals(_typeList, value))
                {
                    return;
                }

                _typeList = value;
                this.NotifyOfPropertyChange(nameof(TypeList));
            }
        }
        /// <summary>
        /// 是否列表
        /// </summary>
        public ThreadSafeObservableCollection<string> YesNoList
        {
            get
            {
                return _yesNoList;
            }
            set
            {
                if (Equals(_yesNoList, value))
                {
                    return;
                }

                _yesNoList = value;
                this.NotifyOfPropertyChange(nameof(YesNoList));
            }
        }
        /// <summary>
        /// Display strings for horizontal alignment; Init maps stored left, center and right to
        /// these, and Confirm maps them back, treating anything else as left.
        /// </summary>
        private ThreadSafeObservableCollection<string> _alignList = new ThreadSafeObservableCollection<string>
        {
            "居左", "居中", "居右"
        };
        /// <summary>
        /// 对齐列表
        /// </summary>
        public ThreadSafeObservableCollection<string> AlignList
        {
            get
            {
                return _alignList;
            }
            set
            {
                if (Equals(_alignList, value))
                {
                    return;
                }

                _alignList = value;
                this.NotifyOfPropertyChange(nameof(AlignList));
            }
        }
        private string _fieldType;
        /// <summary>
        /// 字段类型
        /// </summary>
        public string FieldType
        {
            get
            {
                return _fieldType;
            }
            set
            {
                // Because of this guard, the switch below only runs when the type actually
                // changes; assigning the current type again leaves the heights and the
                // default-value list as they are.
                if (string.Equals(_fieldType, value, StringComparison.Ordinal))
                {
                    return;
                }

                _fieldType = value;
                this.NotifyOfPropertyChange(nameof(FieldType));
                // Each type sets the layout heights and whether the default value is typed in
                // (IsTextDefaultValue true) or picked from OptionDefaultValueList.
                switch (value)
                {
                    case "Int":
                        {
                            DotNumberHeight = 30;
                            OptionValueHeight = 0;
                            IsTextDefaultValue = true;
                            break;
                        }

                    // Decimal switches to a fixed pick list of blank, 是 and 否 and does not touch
                    // DotNumberHeight or OptionValueHeight, so they keep the values set for the
                    // previous type.
                    case "Decimal":
                        {
                            IsTextDefaultValue = false;
                            OptionDefaultValueList = new List<string>() { "", "是", "否" };
                            break;
                        }

                    // Option and Select are handled alike; the choice list is rebuilt from the
                    // option text already entered, so switching back to Select restores choices
                    // that match that text.
                    case "Option":
                    case "Select":
                        {
                            DotNumberHeight = 0;
                            OptionValueHeight = 80;
                            IsTextDefaultValue = false;
                            if (string.IsNullOrEmpty(OptionValue))
                            {
                                OptionDefaultValueList = new List<string>();
                            }
                            else
                            {
                                // Options are split on '|' when the text contains one, otherwise
                                // on line breaks; the OptionValue setter, Confirm and
                                // SelectNewValue apply the same rule.
                                if (OptionValue.Contains("|"))
                                {
                                    OptionDefaultValueList = OptionValue.Split('|').Where(x => !string.IsNullOrWhiteSpace(x)).ToList();
                                }
                                else
                                {
                                    // Splitting on each character of Environment.NewLine leaves an
                                    // empty entry between carriage return and line feed; the
                                    // whitespace filter drops it, so "A\r\nB" gives [A, B].
                                    OptionDefaultValueList = OptionValue.Split(Environment.NewLine.ToCharArray(), StringSplitOptions.None).Where(x => !string.IsNullOrWhiteSpace(x)).ToList();
                                }
                            }
                            break;
                        }

                    // Char, Date and any other value use a free-text default and set both heights
                    // to 0.
                    default:
                        {
                            IsTextDefaultValue = true;
                            DotNumberHeight = 0;
                            OptionValueHeight = 0;
                            break;
                        }
                }

            }
        }
        private string _optionValue;
        /// <summary>
        /// 选项值
        /// </summary>
        public string OptionValue
        {
            get
            {
                return _optionValue;
            }
            set
            {
                if (string.Equals(_optionValue, value, StringComparison.Ordinal))
                {
                    return;
                }

                _optionValue = value;
                this.NotifyOfPropertyChange(nameof(OptionValue));
                // Every change re-derives OptionDefaultValueList from the text, so the selectable
                // defaults follow what the user types; a '|' anywhere makes the whole text split
                // on '|', so "A|B\r\nC" gives [A, B\r\nC].
                if (_optionValue.Contains("|"))
                {
                    OptionDefaultValueList = _optionValue.Split('|').Where(x => !string.IsNullOrWhiteSpace(x)).ToList();
                }
                else
                {
                    OptionDefaultValueList = _optionValue.Split(Environment.NewLine.ToCharArray(), StringSplitOptions.None).Where(x => !string.IsNullOrWhiteSpace(x)).ToList();
                }
            }
        }
        /// <summary>
        /// Starts at 居左, which Confirm stores as left.
        /// </summary>
        private string _align = "居左";
        /// <summary>
        /// 水平对齐
        /// </summary>
        public string Align
        {
            get
            {
                return _align;
            }
            set
            {
                if (string.Equals(_align, value, StringComparison.Ordinal))
                {
                    return;
                }

                _align = value;
                this.NotifyOfPropertyChange(nameof(Align));
            }
        }
        /// <summary>
        /// Decimal places for the Int type; Confirm stores Int with 0 places as Int and any other
        /// count as Decimal. Create mode does not reset it, so a new column switched to Int saves
        /// as Decimal with 2 places unless the user changes this.
        /// </summary>
        private int _dotNumber = 2;
        /// <summary>
        /// 位数
        /// </summary>
        public int DotNumber
        {
            get
            {
                return _dotNumber;
            }
            set
            {
                if (_dotNumber == value)
                {
                    return;
                }

                _dotNumber = value;
                this.NotifyOfPropertyChange(nameof(DotNumber));
            }
        }
        /// <summary>
        /// Display value 是 or 否; Confirm stores 是 as "1" and anything else as "0".
        /// </summary>
        private string _isRequired = "否";
        /// <summary>
        /// 是否必填
        /// </summary>
        public string IsRequired
        {
            get
            {
                return _isRequired;
            }
            set
            {
                if (string.Equals(_isRequired, value, StringComparison.Ordinal))
                {
                    return;
                }

                _isRequired = value;
                this.NotifyOfPropertyChange(nameof(IsRequired));
            }
        }
        /// <summary>
        /// Display value 是 or 否; Confirm stores a bool that is true only for 是. Init sets 是 for a
        /// new column.
        /// </summary>
        private string _isEnabled = "否";
        /// <summary>
        /// 是否编辑
        /// </summary>
        public string IsEnabled
        {
            get
            {
                return _isEnabled;
            }
            set
            {
                if (string.Equals(_isEnabled, value, StringComparison.Ordinal))
                {
                    return;
                }

                _isEnabled = value;
                this.NotifyOfPropertyChange(nameof(IsEnabled));
            }
        }
        /// <summary>
        /// Height switched by FieldType: 80 for Option and Select, 0 for Int and the default
        /// branch; it is 30 until a type is first set.
        /// </summary>
        private int _optionValueHeight = 30;
        /// <summary>
        /// 选项值高度
        /// </summary>
        public int OptionValueHeight
        {
            get
            {
                return _optionValueHeight;
            }
            set
            {
                if (_optionValueHeight == value)
                {
                    return;
                }

                _optionValueHeight = value;
                this.NotifyOfPropertyChange(nameof(OptionValueHeight));
            }
        }
        /// <summary>
        /// Height switched by FieldType: 30 for Int, 0 for Option, Select and the default branch.
        /// </summary>
        private int _dotNumberHeight = 30;
        /// <summary>
        /// 小数位数高度
        /// </summary>
        public int DotNumberHeight
        {
            get
            {
                return _dotNumberHeight;
            }
            set
            {
                if (_dotNumberHeight == value)
                {
                    return;
                }

                _dotNumberHeight = value;
                this.NotifyOfPropertyChange(nameof(DotNumberHeight));
            }
        }
        /// <summary>
        /// True when the default value is entered as text, false when it is chosen from
        /// OptionDefaultValueList; Init also sets it directly right after setting FieldType.
        /// </summary>
        private bool _isTextDefaultValue = true;
        /// <summary>
        /// 内容框默认值
        /// </summary>
        public bool IsTextDefaultValue
        {
            get
            {
                return _isTextDefaultValue;
            }
            set
            {
                if (_isTextDefaultValue == value)
                {
                    return;
                }

                _isTextDefaultValue = value;
                this.NotifyOfPropertyChange(nameof(IsTextDefaultValue));
            }
        }

        /// <summary>
        /// Choices for the default value. Every assignment in this class passes a new list, so the
        /// reference check in the setter lets each one through and raises a notification.
        /// </summary>
        private List<string> _optionDefaultValueList;
        /// <summary>
        /// 选项值
        /// </summary>
        public List<string> OptionDefaultValueList
        {
            get
            {
                return _optionDefaultValueList;
            }
            set
            {
                if (Equals(_optionDefaultValueList, value))
                {
                    return;
                }

                _optionDefaultValueList = value;
                this.NotifyOfPropertyChange(nameof(OptionDefaultValueList));
            }
        }
        /// <summary>
        /// When true, Confirm runs Init again in create mode instead of closing, so several columns
        /// can be added in one session.
        /// </summary>
        private bool _isCreateAgain;
        /// <summary>
        /// The caller's column being edited, or null in create mode; Confirm writes straight into
        /// it when it is set.
        /// </summary>
        private ProjectSpecializedInfo _editInfo;
        /// <summary>
        /// 连续新建
        /// </summary>
        public bool IsCreateAgain
        {
            get
            {
                return _isCreateAgain;
            }
            set
            {
                if (_isCreateAgain == value)
                {
                    return;
                }

                _isCreateAgain = value;
                this.NotifyOfPropertyChange(nameof(IsCreateAgain));
            }
        }
        /// <summary>
        /// Kept only so Confirm can pass it back into Init for the next new column.
        /// </summary>
        private TemplateFileInfo _templateFileInfo;
        /// <summary>
        /// The caller's list of the table's columns; it is used for Id generation and the name
        /// check, and Confirm extends it in create mode.
        /// </summary>
        private List<ProjectSpecializedInfo> _columnList;
        /// <summary>
        /// The caller's SelectInfo entries, shared across columns; each links to a column through
        /// LinkId, and Confirm replaces the entry for this column.
        /// </summary>
        private ThreadSafeObservableCollection<SelectInfo> _selectList;
        /// <summary>
        /// Its Id prefixes the first column Id when the table has no columns yet.
        /// </summary>
        private ProjectTable _table;
        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="templateFileInfo"></param>
        /// <param name="table"></param>
        /// <param name="columnList"></param>
        /// <param name="selectList"></param>
        /// <param name="editInfo"></param>
        /// <param name="isCreateAgain"></param>
        public void Init(TemplateFileInfo templateFileInfo, ProjectTable table, List<ProjectSpecializedInfo> columnList, ThreadSafeObservableCollection<SelectInfo> selectList, ProjectSpecializedInfo editInfo = null, bool isCreateAgain = false)
        {
            // Init sets the shared lists and a new ColumnInfo, so it must run before Confirm;
            // Confirm also calls it to start the next column.
            IsCreateAgain = isCreateAgain;
            _templateFileInfo = templateFileInfo;
            _columnList = columnList;
            _editInfo = editInfo;
            _table = table;
            _selectList = selectList;
            ColumnInfo = new ProjectSpecializedInfo();
            if (editInfo != null)
            {
                // Reset before FieldType is set, so the Select branch of the FieldType setter
                // builds its choice list from empty text rather than from the previous column's
                // options.
                OptionValue = "";
                switch (editInfo.Type)
                {
                    // Stored DateTime is shown as Date, so saving such a column writes it back as
                    // Date.
                    case "DateTime":
                    case "Date":
                        {
                            FieldType = "Date";
                            IsTextDefaultValue = true;
                            break;
                        }

                    case "Char":
                        {
                            FieldType = "Char";
                            IsTextDefaultValue = true;
                            break;
                        }

                    case "Int":
                        {
                            FieldType = "Int";
                            DotNumber = 0;
                            IsTextDefaultValue = true;
                            break;
                        }

                    // A stored "Decimal" column is shown as the "Int" field type with decimal
                    // places, because Confirm saves "Int" with a nonzero DotNumber as "Decimal".
                    // InputValid must contain "(-" and a later ")". Reading starts two
                    // characters past where "(-" begins and stops at the next ")".
                    // The number read is the text just after "(-".
                    case "Decimal":
                        {
                            FieldType = "Int";
                            IsTextDefaultValue = true;
                            int index = editInfo.InputValid.IndexOf("(-");
                            string value = editInfo.InputValid.Substring(index + 2, editInfo.InputValid.Length - index - 2);
                            DotNumber = Helper.ToInt(value.Substring(0, value.IndexOf(")")));
                            break;
                        }

                    // Y is the code Confirm writes for the Decimal field type, so it maps back to
                    // Decimal with the yes/no default list.
                    case "Y":
                        {
                            FieldType = "Decimal";
                            IsTextDefaultValue = false;
                            OptionDefaultValueList = new List<string>() { "", "是", "否" };
                            break;
                        }

                    // Any other stored type is treated as a Select column whose Type is a
                    // generated name. Its options come from the SelectInfo whose LinkId equals the
                    // column Id; if none is found, the option text stays empty.
                    default:
                        {
                            FieldType = "Select";
                            IsTextDefaultValue = false;
                            var selectInfo = _selectList.Where(x => x.LinkId == editInfo.Id).FirstOrDefault();
                            if (selectInfo != null)
                            {
                                // The separator is chosen so that splitting the text again gives
                                // back the same values: values that contain line breaks are joined
                                // with '|', others with line breaks, so A and B become "A\r\nB" on
                                // Windows.
                                if (selectInfo.OptionList.Any(x => x.Value.Contains(Environment.NewLine)))
                                {
                                    OptionValue = string.Join("|", selectInfo.OptionList.Select(x => x.Value));
                                }
                                else
                                {
                                    OptionValue = string.Join(Environment.NewLine, selectInfo.OptionList.Select(x => x.Value));
                                }
                                // Set after OptionValue, so the final choice list is the stored
                                // values as they are, replacing the filtered list the OptionValue
                                // setter just built.
                                OptionDefaultValueList = selectInfo.OptionList.Select(x => x.Value).ToList();
                            }
                            break;
                        }
                }
                // Stored IsRequired "1" shows as 是; any other value, including null, shows as 否.
                IsRequired = editInfo.IsRequired == "1" ? "是" : "否";
                IsEnabled = editInfo.IsEnabled ? "是" : "否";
                // Fields are copied one by one into the fresh ColumnInfo, so edits made before
                // Confirm do not alter the caller's column and Cancel leaves it untouched.
                ColumnInfo.Id = editInfo.Id;
                ColumnInfo.Identity = editInfo.Identity;
                ColumnInfo.WordShowIdx = editInfo.WordShowIdx;
                ColumnInfo.Name = editInfo.Name;
                ColumnInfo.SyncFieldName = editInfo.SyncFieldName;
                ColumnInfo.IsRequired = editInfo.IsRequired;
                ColumnInfo.Width = "100";
                // Stored alignment codes map to display strings; null or unknown codes fall back
                // to 居左.
                switch (editInfo.WordHorizontalAlignment)
                {
                    case "left":
                        {
                            Align = "居左";
                            break;
                        }

                    case "center":
                        {
                            Align = "居中";
                            break;
                        }

                    case "right":
                        {
                            Align = "居右";
                            break;
                        }

                    default:
                        {
                            Align = "居左";
                            break;
                        }
                }
                ColumnInfo.WordHorizontalAlignment = editInfo.WordHorizontalAlignment;
                ColumnInfo.IsEnabled = editInfo.IsEnabled;
                ColumnInfo.MaxLength = editInfo.MaxLength;
                ColumnInfo.Type = editInfo.Type;
                ColumnInfo.InputValid = editInfo.InputValid;
                // This replaces the 100 set above, so an edited column keeps its stored width.
                ColumnInfo.Width = editInfo.Width;
            }
            else
            {
                // Create mode: the defaults give an editable, not required, left-aligned Char
                // column.
                OptionValue = "";
                IsRequired = "否";
                IsEnabled = "是";
                FieldType = "Char";
                Align = "居左";
                IsTextDefaultValue = true;
                // The first column gets the table Id followed by 0001, so table T01 gives T010001.
                if (_columnList.Count == 0)
                {
                    ColumnInfo.Id = table.Id + "0001";
                }
                else
                {
                    // The largest existing Id is picked by length first and then by descending
                    // string order, so T010010 beats T010009 and a longer Id beats any shorter
                    // one; Helper.GetNextId derives the new Id from it.
                    ColumnInfo.Id = Helper.GetNextId(_columnList.Select(x => x.Id).OrderByDescending(p => p.Length).ThenByDescending(x => x).FirstOrDefault());
                }
                ColumnInfo.Width = "100";
            }
        }
        /// <summary>
        /// 确认
        /// </summary>
        public void Confirm()
        {
            // Checks run in order, and each one stops at the first failure with a warning, leaving
            // ColumnInfo and the shared lists unchanged.
            if (string.IsNullOrEmpty(ColumnInfo.Name))
            {
                MessageBoxService.Warning("请输入列名！");
                return;
            }
            if (FieldType == "Select")
            {
                if (string.IsNullOrEmpty(OptionValue))
                {
                    MessageBoxService.Warning("请先输入选项值！");
                    return;
                }
                else
                {
                    List<string> items;
                    if (OptionValue.Contains("|"))
                    {
                        items = OptionValue.Split('|').Where(x => !string.IsNullOrWhiteSpace(x)).ToList();
                    }
                    else
                    {
                        items = OptionValue.Split(Environment.NewLine.ToCharArray(), StringSplitOptions.None).Where(x => !string.IsNullOrWhiteSpace(x)).ToList();
                    }
                    // Finds the first option text that occurs more than once, comparing exactly:
                    // "A|B|A" reports A, while "A| A" passes because the leading space makes the
                    // two differ.
                    var name = items.GroupBy(x => x).Where(x => x.Count() > 1).Select(x => x.Key).FirstOrDefault();
                    if (!string.IsNullOrEmpty(name))
                    {
                        MessageBoxService.Warning("当前选项值有重复：" + name + ",请先修改！");
                        return;
                    }
                }
            }
            // Another column with the same name blocks saving; the Id check leaves out the column
            // itself, so an edited column can keep its name.
            if (_columnList.Any(x => x.Id != ColumnInfo.Id && x.Name == ColumnInfo.Name))
            {
                MessageBoxService.Warning("列名已存在！请使用其他列名。");
                return;
            }
            // Maps the field type shown to the stored Type and InputValid; Init reverses these
            // mappings when the column is edited again.
            switch (FieldType)
            {
                case "Int":
                    {
                        // Int with 0 decimal places stores Int with "(--)"; with DotNumber 3 it
                        // stores Decimal with "(-3)", which Init reads back as 3.
                        if (DotNumber == 0)
                        {
                            ColumnInfo.Type = "Int";
                            ColumnInfo.InputValid = "(--)";
                        }
                        else
                        {
                            ColumnInfo.Type = "Decimal";
                            ColumnInfo.InputValid = "(-" + DotNumber.ToString() + ")";
                        }
                        break;
                    }

                case "Char":
                    {
                        ColumnInfo.Type = "Char";
                        ColumnInfo.InputValid = "";
                        break;
                    }

                case "Date":
                    {
                        ColumnInfo.Type = "Date";
                        ColumnInfo.InputValid = "";
                        break;
                    }

                case "Decimal":
                    {
                        ColumnInfo.Type = "Y";
                        ColumnInfo.InputValid = "";
                        break;
                    }

                case "Select":
                    {
                        // The stored Type for a Select column is built from
                        // PinyinHelper.GetFirstPinyin of the column name and made unique among the
                        // SelectInfo types before the entry is rebuilt.
                        var type = ExtractTypeName(PinyinHelper.GetFirstPinyin(ColumnInfo.Name), "");
                        var select = SelectNewValue(ColumnInfo.Name, ColumnInfo.Id, type);
                        ColumnInfo.Type = type;
                        ColumnInfo.InputValid = "";
                        // SelectNewValue has already removed the entry that was linked to this
                        // column Id, so the new entry takes its place.
                        _selectList.Add(select);
                        break;
                    }
            }
            // Display choices go back to stored codes: 是 becomes "1" or true, and alignment
            // becomes left for anything other than 居右 or 居中.
            ColumnInfo.IsRequired = IsRequired == "是" ? "1" : "0";
            ColumnInfo.IsEnabled = IsEnabled == "是" ? true : false;
            ColumnInfo.WordHorizontalAlignment = Align == "居右" ? "right" : (Align == "居中") ? "center" : "left";
            if (_editInfo == null)
            {
                // Create mode adds a separate object built from ColumnInfo, so the added column is
                // not the working copy the window keeps editing.
                _columnList.Add(new ProjectSpecializedInfo
                {
                    Id = ColumnInfo.Id,
                    Identity = ColumnInfo.Identity,
                    Name = ColumnInfo.Name,
                    SyncFieldName = ColumnInfo.SyncFieldName,
                    IsRequired = ColumnInfo.IsRequired,
                    MaxLength = ColumnInfo.MaxLength,
                    Type = ColumnInfo.Type,
                    InputValid = ColumnInfo.InputValid,
                    WordHorizontalAlignment = ColumnInfo.WordHorizontalAlignment,
                    Width = ColumnInfo.Width,
                    IsEnabled = ColumnInfo.IsEnabled
                });
            }
            else
            {
                // Edit mode writes back into the caller's object; Id and WordShowIdx are not
                // copied and keep their values.
                _editInfo.Width = ColumnInfo.Width;
                _editInfo.Name = ColumnInfo.Name;
                _editInfo.SyncFieldName = ColumnInfo.SyncFieldName;
                _editInfo.Identity = ColumnInfo.Identity;
                _editInfo.IsRequired = ColumnInfo.IsRequired;
                _editInfo.MaxLength = ColumnInfo.MaxLength;
                _editInfo.Type = ColumnInfo.Type;
                _editInfo.InputValid = ColumnInfo.InputValid;
                _editInfo.WordHorizontalAlignment = ColumnInfo.WordHorizontalAlignment;
                _editInfo.IsEnabled = ColumnInfo.IsEnabled;
            }
            if (!IsCreateAgain)
            {
                // Closing passes true while Cancel passes false, so the caller can tell a saved
                // column from a cancelled one.
                TryCloseAsync(true);
            }
            else
            {
                // Calling Init again with no edit column switches to create mode even after an
                // edit, and the new Id is computed from the list that now includes the column just
                // saved.
                Init(_templateFileInfo, _table, _columnList, _selectList, null, IsCreateAgain);
            }
        }
        /// <summary>
        /// 取消
        /// </summary>
        public void Cancel()
        {
            // Closes with false and writes nothing, since all edits were made on ColumnInfo and on
            // this view model's own properties.
            TryCloseAsync(false);
        }

        /// <summary>
        /// 获取新的SelectInfo
        /// </summary>
        /// <param name="name"></param>
        /// <param name="id"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        SelectInfo SelectNewValue(string name, string id, string type)
        {
            // The entry already linked to this column is removed first, so the rebuilt entry
            // replaces it rather than sitting beside it.
            var info = _selectList.Where(x => x.LinkId == id).FirstOrDefault();
            if (info != null)
            {
                _selectList.Remove(info);
            }
            SelectInfo selectInfo = new SelectInfo()
            {
                Id = (_selectList.Select(x => Helper.ToLong(x.Id) + 1L).OrderByDescending(x => x).FirstOrDefault()).ToString(),
                Name = name,
                Type = type,
                LinkId = id,
                OptionList = new ThreadSafeObservableCollection<OptionInfo>()
            };
            // Options are numbered from 1 in the order they appear in the text, after
            // whitespace-only entries are dropped.
            var idx = 1;
            List<string> items;
            if (OptionValue.Contains("|"))
            {
                items = OptionValue.Split('|').Where(x => !string.IsNullOrWhiteSpace(x)).ToList();
            }
            else
            {
                items = OptionValue.Split(Environment.NewLine.ToCharArray(), StringSplitOptions.None).Where(x => !string.IsNullOrWhiteSpace(x)).ToList();
            }
            foreach (var item in items)
            {
                selectInfo.OptionList.Add(new OptionInfo()
                {
                    Value = item,
                    Idx = idx++
                });
            }
            return selectInfo;
        }
        /// <summary>
        /// 类型名重复时给名字追加数字
        /// </summary>
        /// <param name="typeName"></param>
        /// <param name="old"></param>
        /// <returns></returns>
        string ExtractTypeName(string typeName, string old = "")
        {
            // Returns the name when no SelectInfo uses it as Type; otherwise it builds a longer
            // candidate and recurses until one is free.
            var selectInfo = _selectList.Where(x => x.Type == typeName).FirstOrDefault();
            if (selectInfo == null)
            {
                return typeName;
            }
            // The current candidate is kept to pass as old, so the next call can take off the
            // suffix this call added.
            var findFirst = typeName;
            if (string.IsNullOrEmpty(old))
            {
                // On the first clash 1 is appended, since adding an int to a string concatenates:
                // ZT becomes ZT1.
                typeName = typeName + 1;
            }
            else
            {
                // On later clashes, Helper.ReplaceFirst removes the previous candidate from the
                // current one, and the rest is read as a number; that number plus 1 is appended to
                // the current candidate.
                typeName = typeName + (Helper.ToInt(Helper.ReplaceFirst(typeName, old, "")) + 1);
            }
            return ExtractTypeName(typeName, findFirst);
        }
    }
}
