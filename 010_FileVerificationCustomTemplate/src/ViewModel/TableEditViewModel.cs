/*
 * Backs a dialog that creates a new table definition or edits an existing one in a template's
 * table list. Init must run before the view is used: it either deep-copies the table being edited
 * or builds a new table with a generated Id and Code. The column commands open a
 * TableColumnEditViewModel on the working copy's columns and the shared option list, then rebuild
 * Selects and raise RefreshTable. Confirm validates the copy and writes it back into the list,
 * either by inserting it or by copying its fields onto the original. Option-list removals are
 * queued and applied only there, so Cancel leaves the shared lists untouched.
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
    public class TableEditViewModel : BaseViewModel
    {
        /// <summary>
        /// Sets the dialog defaults before Init runs: every yes/no choice starts on "否" and the
        /// link row height starts at 30.
        /// </summary>
        public TableEditViewModel(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(windowManager, messageBoxService)
        {
            _YesNoList = new ThreadSafeObservableCollection<string>
            {
                "是",
                "否"
            };

            _IsRequired = "否";
            _IsHideHeader = "否";
            _IsDisabledRowEdit = "否";
            _IsBidLinkHeight = 30;
        }

        /// <summary>
        /// Holds the two choices that the yes/no string properties below take, "是" and "否".
        /// </summary>
        private ThreadSafeObservableCollection<string> _YesNoList;
        public ThreadSafeObservableCollection<string> YesNoList
        {
            get => _YesNoList;
            set
            {
                if (Equals(_YesNoList, value))
                {
                    return;
                }

                _YesNoList = value;
                NotifyOfPropertyChange(() => YesNoList);
            }
        }

        /// <summary>
        /// For an existing table, edits go to a JSON round-trip copy, so the caller's table only
        /// changes when Confirm copies the fields back. For a new table, the Id comes from the list
        /// and the Code comes from the template name. Calling Init again clears any option removals
        /// queued by an earlier session.
        /// </summary>
        public void Init(TemplateFileInfo templateFileInfo, ThreadSafeObservableCollection<ProjectTable> tableList, ThreadSafeObservableCollection<SelectInfo> selectList, string currentId, ProjectTable editTable = null)
        {
            if (templateFileInfo.IsBidTemplate)
            {
                // Bid templates get a height of 0 and all other templates get 30; the value is
                // exposed for the view through IsBidLinkHeight.
                this.IsBidLinkHeight = 0;
            }
            else
            {
                this.IsBidLinkHeight = 30;
            }

            // Assigned through the field, not the IsLinkBid property, so the property's setter
            // does not rewrite TableInfo's node paths while loading.
            this._IsLinkBid = false;
            this.currentId = currentId;
            this.templateFileInfo = templateFileInfo;
            this._TableList = tableList;
            this._editTable = editTable;
            this._SelectList = selectList;
            this._removedSelects.Clear();
            // Maps each option-list Type to its option values; ToDictionary throws if two entries
            // share a Type.
            Selects = _SelectList.ToDictionary(x => x.Type, y => y.OptionList.Select(o => o.Value).ToList());

            if (this._editTable != null)
            {
                string jsonStr = JsonHelper.Serialize(_editTable);
                this.TableInfo = JsonHelper.Deserialize<ProjectTable>(jsonStr);
                IsHideHeader = TableInfo.IsHideHeader ? "是" : "否";
                IsDisabledRowEdit = TableInfo.IsDisabledRowEdit ? "是" : "否";
                IsRequired = TableInfo.IsRequired == "1" ? "是" : "否";
                if (!string.IsNullOrEmpty(TableInfo.TenderXmlNodePath))
                {
                    // A stored TenderXmlNodePath marks the table as linked. Setting the field
                    // keeps the saved path instead of regenerating it.
                    _IsLinkBid = true;
                }

                return;
            }

            TableInfo = new ProjectTable();

            if (_TableList.Count == 0)
            {
                if (templateFileInfo.IsBidTemplate)
                {
                    TableInfo.Id = DateTime.Now.ToString("yy) + \"表格\"");
                }
                else
                {
                    TableInfo.Id = DateTime.Now.ToString("yyyy) + \"表格\"");
                }
            }
            else
            {
                // Takes the longest Id and breaks ties by descending string order. With "T9" and
                // "T10", length picks "T10", where plain string order would pick "T9". The chosen
                // Id goes to Helper.GetNextId.
                TableInfo.Id = Helper.GetNextId(_TableList.Select(x => x.Id).OrderByDescending(x => x.Length).ThenByDescending(x => x).FirstOrDefault());
            }

            // The Code is the template name's pinyin initials followed by the last eight
            // characters of the Id.
            TableInfo.Code = PinyinHelper.GetFirstPinyin(templateFileInfo.TemplateName) + TableInfo.Id.Substring(TableInfo.Id.Length - 8);
            TableInfo.TabColumns = new List<ProjectSpecializedInfo>();
            TableInfo.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();

            IsHideHeader = "否";
            IsDisabledRowEdit = "否";
            IsRequired = "否";
        }

        private TemplateFileInfo templateFileInfo;
        private ThreadSafeObservableCollection<SelectInfo> _SelectList;
        /// <summary>
        /// Option lists whose columns were deleted in this session; they leave _SelectList only on
        /// Confirm.
        /// </summary>
        private List<SelectInfo> _removedSelects = new List<SelectInfo>();
        private ProjectTable _editTable;
        private ThreadSafeObservableCollection<ProjectTable> _TableList;

        private ProjectTable _TableInfo;
        public ProjectTable TableInfo
        {
            get { return _TableInfo; }
            set
            {
                if (Equals(_TableInfo, value))
                {
                    return;
                }

                _TableInfo = value;
                this.NotifyOfPropertyChange(() => this.TableInfo);
            }
        }

        private bool _RefreshTable;
        /// <summary>
        /// Set to true after column changes so the view can redraw the table; the setter notifies
        /// only when the value changes.
        /// </summary>
        public bool RefreshTable
        {
            get => _RefreshTable;
            set
            {
                if (_RefreshTable == value)
                {
                    return;
                }

                _RefreshTable = value;
                NotifyOfPropertyChange(() => RefreshTable);
            }
        }

        private Dictionary<string, List<string>> _Selects;
        /// <summary>
        /// Column type to allowed values, rebuilt from _SelectList after every column dialog so the
        /// view sees options the dialog added or changed.
        /// </summary>
        public Dictionary<string, List<string>> Selects
        {
            get => _Selects;
            set
            {
                if (Equals(_Selects, value))
                {
                    return;
                }

                _Selects = value;
                NotifyOfPropertyChange(() => Selects);
            }
        }

        private string _IsHideHeader;
        /// <summary>
        /// This flag and the two below are kept as the strings "是"/"否" for the view's YesNoList,
        /// and Confirm converts them to model values.
        /// </summary>
        public string IsHideHeader
        {
            get => _IsHideHeader;
            set
            {
                if (string.Equals(_IsHideHeader, value))
                {
                    return;
                }

                _IsHideHeader = value;
                NotifyOfPropertyChange(() => IsHideHeader);
            }
        }

        private string _IsDisabledRowEdit;
        public string IsDisabledRowEdit
        {
            get => _IsDisabledRowEdit;
            set
            {
                if (string.Equals(_IsDisabledRowEdit, value))
                {
                    return;
                }

                _IsDisabledRowEdit = value;
                NotifyOfPropertyChange(() => IsDisabledRowEdit);
            }
        }

        private string _IsRequired;
        public string IsRequired
        {
            get => _IsRequired;
            set
            {
                if (string.Equals(_IsRequired, value))
                {
                    return;
                }

                _IsRequired = value;
                NotifyOfPropertyChange(() => IsRequired);
            }
        }

        public void AddColumn()
        {
            // The column dialog works on the working copy's TabColumns and the shared _SelectList,
            // so its changes show up here once ShowDialog returns.
            var vm = GetVM<TableColumnEditViewModel>();
            vm.Init(templateFileInfo, TableInfo, TableInfo.TabColumns, _SelectList);
            WindowManager.ShowDialog(vm);
            Selects = _SelectList.ToDictionary(x => x.Type, y => y.OptionList.Select(o => o.Value).ToList());
            RefreshTable = true;
        }

        public void EditColumn(string id)
        {
            // Does nothing when no column has the given Id.
            var columnInfo = TableInfo.TabColumns.FirstOrDefault(x => x.Id == id);

            if (columnInfo != null)
            {
                var vm = GetVM<TableColumnEditViewModel>();
                vm.Init(templateFileInfo, TableInfo, TableInfo.TabColumns, _SelectList, columnInfo);
                WindowManager.ShowDialog(vm);
                Selects = _SelectList.ToDictionary(x => x.Type, y => y.OptionList.Select(o => o.Value).ToList());
                RefreshTable = true;
            }
        }

        public void DeleteColumn(string id)
        {
            var columnInfo = TableInfo.TabColumns.FirstOrDefault(x => x.Id == id);
            if (columnInfo != null)
            {
                if (MessageBoxService.YesNoEx("确定删除" + columnInfo.Name + "列吗？") == MsgBoxResult.Yes)
                {
                    TableInfo.TabColumns.Remove(columnInfo);
                    // The option list linked to the removed column is dropped on confirm.
                    var select = _SelectList.FirstOrDefault(x => x.LinkId == columnInfo.Id);
                    if (select != null)
                    {
                        _removedSelects.Add(select);
                    }
                    // Row cells are keyed by column Id, so removing the key drops that column's
                    // value from every row.
                    if (TableInfo.TabRows.Count > 0)
                    {
                        foreach (var row in TableInfo.TabRows)
                        {
                            if (row.TabRows.ContainsKey(columnInfo.Id))
                            {
                                row.TabRows.Remove(columnInfo.Id);
                            }
                        }
                    }
                    RefreshTable = true;
                }
            }
        }

        public void Confirm()
        {
            // Checks run in order and stop at the first failure: empty name, a name already used
            // by a table with a different Id, then no columns. Excluding the same Id lets an
            // edited table keep its own name.
            if (string.IsNullOrEmpty(TableInfo.Name))
            {
                MessageBoxService.Warning("请输入名称！");
                return;
            }

            if (_TableList.Any(x => x.Id != TableInfo.Id && x.Name == TableInfo.Name))
            {
                MessageBoxService.Warning("名称重复！");
                return;
            }

            if (TableInfo.TabColumns == null || TableInfo.TabColumns.Count == 0)
            {
                MessageBoxService.Warning("请添加列！");
                return;
            }

            // Bookmark and WordMark get the same uniquified name built from the table name.
            TableInfo.Bookmark = makeUnique("Template_" + TableInfo.Name);
            TableInfo.WordMark = TableInfo.Bookmark;
            // Converts the "是"/"否" selections back to the model: two booleans, and IsRequired as
            // "1" or "0".
            TableInfo.IsHideHeader = IsHideHeader == "是";
            if (IsDisabledRowEdit == "是")
            {
                TableInfo.IsDisabledRowEdit = true;
            }
            else
            {
                TableInfo.IsDisabledRowEdit = false;
            }
            if (IsRequired == "是")
            {
                TableInfo.IsRequired = "1";
            }
            else
            {
                TableInfo.IsRequired = "0";
            }

            // A new table is placed right after the table whose Id is currentId. For example, with
            // [A, B, C] and currentId B, index is 1 and the table is inserted at 2, between B and
            // C. If currentId is empty or not found, the table is appended.
            if (_editTable == null)
            {
                _editTable = TableInfo;

                int index = -1;
                if (!String.IsNullOrEmpty(currentId))
                {
                    index = _TableList.ToList().FindIndex(x => x.Id == currentId);
                }
                if (index == -1 || index >= _TableList.Count)
                {
                    _TableList.Add(_editTable);

                }
                else
                {
                    _TableList.Insert(index + 1, _editTable);
                }
            }
            else
            {
                // Editing copies the working copy's fields onto the original object, so references
                // other code holds to it stay valid; the column and row collections are handed
                // over by reference.
                _editTable.Name = TableInfo.Name;
                _editTable.IsHideHeader = TableInfo.IsHideHeader;
                _editTable.IsDisabledEdit = TableInfo.IsDisabledEdit;
                _editTable.SyncFieldName = TableInfo.SyncFieldName;
                _editTable.Bookmark = TableInfo.Bookmark;
                _editTable.WordMark = TableInfo.WordMark;
                _editTable.Code = TableInfo.Code;
                _editTable.TabColumns = TableInfo.TabColumns;
                _editTable.TabRows = TableInfo.TabRows;
                _editTable.TenderDyXmlNodePath = TableInfo.TenderDyXmlNodePath;
                _editTable.TenderXmlNodePath = TableInfo.TenderXmlNodePath;
                _editTable.IsDisabledRowEdit = TableInfo.IsDisabledRowEdit;
                _editTable.IsRequired = TableInfo.IsRequired;
            }
            // Queued removals are applied only here, so a cancelled session leaves the shared
            // option list as it was.
            foreach (var removedSelect in _removedSelects)
            {
                _SelectList.Remove(removedSelect);
            }
            _removedSelects.Clear();
            TryCloseAsync(true);

        }

        /// <summary>
        /// Cleans the text with Helper.ExceptSpecialChar and appends "_1" while any table's Name
        /// equals the result. The recursion cleans the text again each time, so repeated clashes
        /// give "_1_1" and so on.
        /// </summary>
        private string makeUnique(string bookmark)
        {
            string str = Helper.ExceptSpecialChar(bookmark);
            if (_TableList.Any(x => x.Name == str))
            {
                str += "_1";
                return makeUnique(str);
            }

            return str;
        }

        private string currentId;

        private int _IsBidLinkHeight;
        public int IsBidLinkHeight
        {
            get => _IsBidLinkHeight;
            set
            {
                if (_IsBidLinkHeight == value)
                {
                    return;
                }

                _IsBidLinkHeight = value;
                NotifyOfPropertyChange(() => IsBidLinkHeight);
            }
        }


        /// <summary>
        /// Turning the link on builds both node paths from a fixed prefix, the table Code and a
        /// trailing backslash. Turning it off clears both paths.
        /// </summary>
        private bool _IsLinkBid;
        public bool IsLinkBid
        {
            get => _IsLinkBid;
            set
            {
                if (_IsLinkBid == value)
                {
                    return;
                }

                _IsLinkBid = value;
                NotifyOfPropertyChange(() => IsLinkBid);

                if (_IsLinkBid)
                {
                    TableInfo.TenderXmlNodePath = "txpft1NGyy" + TableInfo.Code + "\\";
                    TableInfo.TenderDyXmlNodePath = TableInfo.TenderXmlNodePath;
                }
                else
                {
                    TableInfo.TenderXmlNodePath = "";
                    TableInfo.TenderDyXmlNodePath = "";
                }
            }
        }



        /// <summary>
        /// Closes with false and leaves the caller's table and the shared option list unchanged.
        /// </summary>
        public void Cancel()
        {
            TryCloseAsync(false);
        }
    }
}
