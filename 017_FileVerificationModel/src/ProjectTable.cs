/*
 * Holds one table's settings for a project document, along with its column definitions and its
 * rows, and raises PropertyChanged when a notifying property gets a new value. Each notifying
 * setter compares the old and new value first and returns early on a match, so listeners see one
 * event per real change. Rows live in an observable collection. Its change handler points every
 * row back at this table and sets IsValueChange. ToDataTable flattens columns and rows into a
 * DataTable keyed by column Id plus a row-id column, and Clone copies the table through a JSON
 * round trip. The long run of properties at the end mixes aliases that forward to core properties
 * with independent auto-properties.
 */
using FileVerification.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;

namespace FileVerification.Model
{
    /// <summary>
    /// Implements INotifyPropertyChanged so bindings can follow edits. Only setters that call
    /// NotifyOfPropertyChange raise the event, directly or through an alias that forwards to such a
    /// setter.
    /// </summary>
    public class ProjectTable : INotifyPropertyChanged
    {
        /// <summary>
        /// 是否显示选择复选框
        /// </summary>
        private bool _IsShowSelect = false;
        /// <summary>
        /// UI-state flag with no ValidateXml mapping, unlike most of the table's settings. It
        /// starts false and raises its notification only on an actual change.
        /// </summary>
        public bool IsShowSelect
        {
            get { return _IsShowSelect; }
            set
            {
                // The guard stops a repeated assignment of the same value from raising
                // PropertyChanged, so a binding that writes back the value it just read does not
                // start another round of updates.
                if (_IsShowSelect == value)
                {
                    return;
                }

                _IsShowSelect = value;

                // Each setter passes the ProjectTableNameHandler member named after its own
                // property. The notification is raised after the field is stored, so a handler
                // that reads IsShowSelect already sees the new value.
                NotifyOfPropertyChange(ProjectTableNameHandler.IsShowSelect);
            }
        }

        /// <summary>
        /// 是否禁用编辑
        /// </summary>
        private bool _IsDisabledEdit = false;
        /// <summary>
        /// Like IsShowSelect, this flag has no ValidateXml mapping and defaults to false. It is
        /// separate from IsDisabledRowEdit, which has its own mapping.
        /// </summary>
        public bool IsDisabledEdit
        {
            get { return _IsDisabledEdit; }
            set
            {
                if (_IsDisabledEdit == value)
                {
                    return;
                }

                _IsDisabledEdit = value;

                NotifyOfPropertyChange(ProjectTableNameHandler.IsDisabledEdit);
            }
        }

       

        /// <summary>
        /// Column definitions. ToDataTable turns each entry's Id into a DataTable column name, in
        /// list order. The setter raises no notification, so bindings do not see the list being
        /// replaced.
        /// </summary>
        private List<ProjectSpecializedInfo> _TabColumns;

        public List<ProjectSpecializedInfo> TabColumns
        {
            get { return _TabColumns; }
            set { _TabColumns = value; }
        }

        /// <summary>
        /// Tab行 key为列编号
        /// </summary>
      private ThreadSafeObservableCollection<ProjectSpecializedRowInfo> _TabRows;
        /// <summary>
        /// Rows of the table. Each row's own TabRows dictionary maps a column Id to a cell whose
        /// Value is read by ToDataTable.
        /// </summary>
        public ThreadSafeObservableCollection<ProjectSpecializedRowInfo> TabRows
        {
            get { return _TabRows; }
            set
            {
                // When object.Equals reports the same collection, the setter returns early, so the
                // handler below is not attached to it again.
                if (object.Equals(_TabRows, value))
                {
                    return;
                }

                _TabRows = value;

                NotifyOfPropertyChange(ProjectTableNameHandler.TabRows);

                // Assigning null clears the rows and raises the notification but attaches nothing.
                // Rows already in an assigned collection get PrjTable set only when that
                // collection next changes, because the handler is not run here.
                if (value != null)
                {
                    _TabRows.CollectionChanged += TabRows_CollectionChanged;
                }
               
            }
        }

        /// <summary>
        /// Runs on every add, remove, replace, move or reset of the collection the handler was
        /// attached to.
        /// </summary>
        private void TabRows_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Sets the back-reference on every row, not only on the new ones, so a row moved in
            // from another table also points here. On an empty collection the loop is skipped.
            if (_TabRows != null &&_TabRows.Count>0)
            {
                foreach (var t in _TabRows)
                {
                    t.PrjTable=this;
                }
            }

            // Set even when the change left the collection empty, as after a Clear. Because of the
            // setter's equality guard, the IsValueChange notification fires only if the flag was
            // false before, so a run of edits raises it once.
            IsValueChange = true;
        }

        /// <summary>
        /// Id
        /// </summary>
        private string _Id;
        /// <summary>
        /// The ValidateXml Name gives the attribute name paired with this property. Id is also the
        /// value behind the ID, ProjectTableId, TableId and TableID aliases.
        /// </summary>
        [ValidateXml(Name = "id")]
        public string Id
        {
            get { return _Id; }
            set
            {
                // string.Equals is an ordinal, case-sensitive comparison that treats two nulls as
                // equal. Setting null on a null Id raises nothing, while a change in letter case
                // alone does raise a notification.
                if (string.Equals(_Id, value))
                {
                    return;
                }

                _Id = value;

                NotifyOfPropertyChange(ProjectTableNameHandler.Id);
            }
        }

        /// <summary>
        /// Pid
        /// </summary>
       
        private string _Pid;
        [ValidateXml(Name = "pId")]
        public string Pid
        {
            get { return _Pid; }
            set
            {
                if (string.Equals(_Pid, value))
                {
                    return;
                }

                _Pid = value;

                NotifyOfPropertyChange(ProjectTableNameHandler.Pid);
            }
        }

        /// <summary>
        /// 表名
        /// </summary>
      
       private string _Name;
        /// <summary>
        /// TableName and TabName read and write this same field, so a change made through either
        /// one raises the Name notification.
        /// </summary>
        [ValidateXml(Name = "name")]
        public string Name
        {
            get { return _Name; }
            set
            {
                if (string.Equals(_Name, value))
                {
                    return;
                }

                _Name = value;

                NotifyOfPropertyChange(ProjectTableNameHandler.Name);
            }
        }

        /// <summary>
        /// XML位置
        /// </summary>
        private string _XmlNodePath;
        [ValidateXml(Name = "xmlNodePath")]
        public string XmlNodePath
        {
            get { return _XmlNodePath; }
            set
            {
                if (string.Equals(_XmlNodePath, value))
                {
                    return;
                }

                _XmlNodePath = value;

                NotifyOfPropertyChange(ProjectTableNameHandler.XmlNodePath);
            }
        }

        /// <summary>
        /// Word书签
        /// </summary>
       
        private string _Bookmark;
        /// <summary>
        /// BookmarkName reads and writes this same field.
        /// </summary>
        [ValidateXml(Name = "bookMark")]
        public string Bookmark
        {
            get { return _Bookmark; }
            set
            {
                if (string.Equals(_Bookmark, value))
                {
                    return;
                }

                _Bookmark = value;

                NotifyOfPropertyChange(ProjectTableNameHandler.Bookmark);
            }
        }

        /// <summary>
        /// 允许增加行
        /// </summary>
        private bool _IsCanAdd;
        [ValidateXml(Name = "isCanAdd")]
        public bool IsCanAdd
        {
            get { return _IsCanAdd; }
            set
            {
                if (_IsCanAdd == value)
                {
                    return;
                }

                _IsCanAdd = value;

                NotifyOfPropertyChange(ProjectTableNameHandler.IsCanAdd);
            }
        }

        /// <summary>
        /// 允许删除行
        /// </summary>

        private bool _IsCanDelete;
        [ValidateXml(Name = "isCanDelete")]
        public bool IsCanDelete
        {
            get { return _IsCanDelete; }
            set
            {
                if (_IsCanDelete == value)
                {
                    return;
                }

                _IsCanDelete = value;

                NotifyOfPropertyChange(ProjectTableNameHandler.IsCanDelete);
            }
        }

        /// <summary>
        /// 是否允许显示该表数据
        /// </summary>
      
        private bool _IsRowDisplay;
        [ValidateXml(Name = "isRowDisplay")]
        public bool IsRowDisplay
        {
            get { return _IsRowDisplay; }
            set
            {
                if (_IsRowDisplay== value)
                {
                    return;
                }

                _IsRowDisplay = value;

                NotifyOfPropertyChange(ProjectTableNameHandler.IsRowDisplay);
            }
        }

        /// <summary>
        /// 链接表书签
        /// </summary>

        private string _LinkBookMark;
        [ValidateXml(Name = "linkBookMark")]
        public string LinkBookMark
        {
            get { return _LinkBookMark; }
            set
            {
                if (string.Equals(_LinkBookMark, value))
                {
                    return;
                }

                _LinkBookMark = value;

                NotifyOfPropertyChange(ProjectTableNameHandler.LinkBookMark);
            }
        }

        /// <summary>
        /// 隐藏标题
        /// </summary>

        private bool _IsHideTitleInLinkTable;
        [ValidateXml(Name = "isHideTitleInLinkTable")]
        public bool IsHideTitleInLinkTable
        {
            get { return _IsHideTitleInLinkTable; }
            set
            {
                if (_IsHideTitleInLinkTable == value)
                {
                    return;
                }

                _IsHideTitleInLinkTable = value;

                NotifyOfPropertyChange(ProjectTableNameHandler.IsHideTitleInLinkTable);
            }
        }

        /// <summary>
        /// 布尔值或
        /// </summary>
      
        private bool _IsOr;
        [ValidateXml(Name = "isOr")]
        public bool IsOr
        {
            get { return _IsOr; }
            set
            {
                if (_IsOr== value)
                {
                    return;
                }

                _IsOr = value;

                NotifyOfPropertyChange(ProjectTableNameHandler.IsOr);
            }
        }

        /// <summary>
        /// 是否默认数据 为打开默认表格使用
        /// </summary>
        private bool _IsDefaultData;
        /// <summary>
        /// No ValidateXml mapping. Like the other notifying flags, it raises its event only when
        /// the value flips.
        /// </summary>
        public bool IsDefaultData
        {
            get { return _IsDefaultData; }
            set
            {
                if (_IsDefaultData == value)
                {
                    return;
                }

                _IsDefaultData = value;

                NotifyOfPropertyChange(ProjectTableNameHandler.IsDefaultData);
            }
        }

        /// <summary>
        /// 添加的行数
        /// </summary>
        private int _AddRowNumber;
        /// <summary>
        /// Plain int, default 0. The setter applies no range check, so a negative value is stored
        /// as given.
        /// </summary>
        [ValidateXml(Name = "addRowNumber")]
        public int AddRowNumber
        {
            get { return _AddRowNumber; }
            set
            {
                if (_AddRowNumber== value)
                {
                    return;
                }

                _AddRowNumber = value;

                NotifyOfPropertyChange(ProjectTableNameHandler.AddRowNumber);
            }
        }

        /// <summary>
        /// 联合
        /// </summary>
        private bool _IsUnion;
        /// <summary>
        /// No ValidateXml mapping, unlike IsSamePage and IsOr around it.
        /// </summary>
        public bool IsUnion
        {
            get { return _IsUnion; }
            set
            {
                if (_IsUnion== value)
                {
                    return;
                }

                _IsUnion = value;

                NotifyOfPropertyChange(ProjectTableNameHandler.IsUnion);
            }
        }

        /// <summary>
        /// 同页
        /// </summary>

        private bool _IsSamePage;
        [ValidateXml(Name = "isSamePage")]
        public bool IsSamePage
        {
            get { return _IsSamePage; }
            set
            {
                if (_IsSamePage == value)
                {
                    return;
                }

                _IsSamePage = value;

                NotifyOfPropertyChange(ProjectTableNameHandler.IsSamePage);
            }
        }

        /// <summary>
        /// 值改变
        /// </summary>
        private bool _IsValueChange;
       /// <summary>
       /// Marked IsNotInXml and given no ValidateXml mapping. TabRows_CollectionChanged sets it to
       /// true, and nothing in this class sets it back to false.
       /// </summary>
       [ColumnMapping(IsNotInXml = true)]
        public bool IsValueChange
        {
            get { return _IsValueChange; }
            set
            {
                if (_IsValueChange == value)
                {
                    return;
                }

                _IsValueChange = value;

                NotifyOfPropertyChange(ProjectTableNameHandler.IsValueChange);
            }
        }

        /// <summary>
        /// 版本限定
        /// </summary>
      
        private string _IsEnabled;
        /// <summary>
        /// Holds text, not a bool, so callers compare string values. The equality guard treats null
        /// and empty as different values.
        /// </summary>
        [ValidateXml(Name = "isEnabled")]
        public string IsEnabled
        {
            get { return _IsEnabled; }
            set
            {
                if (string.Equals(_IsEnabled, value))
                {
                    return;
                }

                _IsEnabled = value;

                NotifyOfPropertyChange(ProjectTableNameHandler.IsEnabled);
            }
        }

        /// <summary>
        /// 编码
        /// </summary>
       
        private string _Code;
        /// <summary>
        /// IdCode and TableCode forward to this property.
        /// </summary>
        [ValidateXml(Name = "code")]
        public string Code
        {
            get { return _Code; }
            set
            {
                if (string.Equals(_Code, value))
                {
                    return;
                }

                _Code = value;
                NotifyOfPropertyChange(ProjectTableNameHandler.Code);
            }
        }

        /// <summary>
        /// Word标记
        /// </summary>

        private string _WordMark;
        /// <summary>
        /// Mark, MarkName and TableMark forward to this property.
        /// </summary>
        [ValidateXml(Name = "wordMark")]
        public string WordMark
        {
            get { return _WordMark; }
            set
            {
                if (string.Equals(_WordMark, value))
                {
                    return;
                }

                _WordMark = value;
                NotifyOfPropertyChange(ProjectTableNameHandler.WordMark);
            }
        }

        /// <summary>
        /// 是否必填
        /// </summary>

        private string _IsRequired;
        /// <summary>
        /// Also a string rather than a bool, with the same ordinal comparison in its setter.
        /// </summary>
        [ValidateXml(Name = "isRequired")]
        public string IsRequired
        {
            get { return _IsRequired; }
            set
            {
                if (string.Equals(_IsRequired, value))
                {
                    return;
                }

                _IsRequired = value;

                NotifyOfPropertyChange(ProjectTableNameHandler.IsRequired);
            }
        }

        /// <summary>
        /// 允许复用
        /// </summary>
        private bool _IsCanReuse;
        [ValidateXml(Name = "isCanReuse")]
        public bool IsCanReuse
        {
            get { return _IsCanReuse; }
            set
            {
                if (_IsCanReuse == value)
                {
                    return;
                }

                _IsCanReuse = value;

                NotifyOfPropertyChange(ProjectTableNameHandler.IsCanReuse);
            }
        }

        /// <summary>
        /// 允许上下移动
        /// </summary>
        private bool _IsCanUpAndDown;
        [ValidateXml(Name = "isCanUpAndDown")]
        public bool IsCanUpAndDown
        {
            get { return _IsCanUpAndDown; }
            set
            {
                if (_IsCanUpAndDown== value)
                {
                    return;
                }

                _IsCanUpAndDown = value;

                NotifyOfPropertyChange(ProjectTableNameHandler.IsCanUpAndDown);
            }
        }

        /// <summary>
        /// 同步字段名
        /// </summary>

        private string _SyncFieldName;
        [ValidateXml(Name = "syncFieldName")]
        public string SyncFieldName
        {
            get { return _SyncFieldName; }
            set
            {
                if (string.Equals(_SyncFieldName, value))
                {
                    return;
                }

                _SyncFieldName = value;

                NotifyOfPropertyChange(ProjectTableNameHandler.SyncFieldName);
            }
        }

        /// <summary>
        /// 不需要检查为空
        /// </summary>
      
        private bool _IsNoNeedCheckEmpty;
        [ValidateXml(Name = "isNoNeedCheckEmpty")]
        public bool IsNoNeedCheckEmpty
        {
            get { return _IsNoNeedCheckEmpty; }
            set
            {
                if (_IsNoNeedCheckEmpty == value)
                {
                    return;
                }

                _IsNoNeedCheckEmpty = value;

                NotifyOfPropertyChange( ProjectTableNameHandler.IsNoNeedCheckEmpty);
            }
        }


        /// <summary>
        /// 不显示表头
        /// </summary>
       
        private bool _IsHideHeader;
        [ValidateXml(Name = "isHideHeader")]
        public bool IsHideHeader
        {
            get { return _IsHideHeader; }
            set
            {
                if (_IsHideHeader == value)
                {
                    return;
                }

                _IsHideHeader = value;

                NotifyOfPropertyChange(ProjectTableNameHandler.IsHideHeader);
            }
        }

        /// <summary>
        /// 需招投标信息xml位置
        /// </summary>
        private string _TenderXmlNodePath;
        [ValidateXml(Name = "tenderXmlNodePath")]
        public string TenderXmlNodePath
        {
            get { return _TenderXmlNodePath; }
            set
            {
                if (string.Equals(_TenderXmlNodePath, value))
                {
                    return;
                }

                _TenderXmlNodePath = value;

                NotifyOfPropertyChange(ProjectTableNameHandler.TenderXmlNodePath);
            }
        }

        /// <summary>
        /// 招投标动态信息xml位置
        /// </summary>
       
        private string _TenderDyXmlNodePath;
        [ValidateXml(Name = "tenderDyXmlNodePath")]
        public string TenderDyXmlNodePath
        {
            get { return _TenderDyXmlNodePath; }
            set
            {
                if (string.Equals(_TenderDyXmlNodePath, value))
                {
                    return;
                }

                _TenderDyXmlNodePath = value;

                NotifyOfPropertyChange(ProjectTableNameHandler.TenderDyXmlNodePath);
            }
        }

        /// <summary>
        /// 禁用行内编辑
        /// </summary>
      
       private bool _IsDisabledRowEdit;
        [ValidateXml(Name = "isDisabledRowEdit")]
        public bool IsDisabledRowEdit
        {
            get { return _IsDisabledRowEdit; }
            set
            {
                if (_IsDisabledRowEdit == value)
                {
                    return;
                }

                _IsDisabledRowEdit = value;

                NotifyOfPropertyChange(ProjectTableNameHandler.IsDisabledRowEdit);
            }
        }

        /// <summary>
        /// Word是否需要编辑
        /// </summary>
     
       private bool _IsWordNeedEdit;
        [ValidateXml(Name = "isWordNeedEdit")]
        public bool IsWordNeedEdit
        {
            get { return _IsWordNeedEdit; }
            set
            {
                if (_IsWordNeedEdit == value)
                {
                    return;
                }

                _IsWordNeedEdit = value;

                NotifyOfPropertyChange(ProjectTableNameHandler.IsWordNeedEdit);
            }
        }

        /// <summary>
        /// 备注
        /// </summary>
      
        private string _Remark;
        [ValidateXml(Name = "remark")]
        public string Remark
        {
            get { return _Remark; }
            set
            {
                if (string.Equals(_Remark, value))
                {
                    return;
                }

                _Remark = value;

                NotifyOfPropertyChange(ProjectTableNameHandler.Remark);
            }
        }

        /// <summary>
        /// 节点有值时模板打印pdf显示有值
        /// </summary>

        private bool _IsNodeShowPDFWithEmpty;
        [ValidateXml(Name = "isNodeShowPDFWithEmpty")]
        public bool IsNodeShowPDFWithEmpty
        {
            get { return _IsNodeShowPDFWithEmpty; }
            set
            {
                if (_IsNodeShowPDFWithEmpty == value)
                {
                    return;
                }

                _IsNodeShowPDFWithEmpty = value;

                NotifyOfPropertyChange(ProjectTableNameHandler.IsNodeShowPDFWithEmpty);
            }
        }

        /// <summary>
        /// 转换成DataTable
        /// </summary>
        public DataTable ToDataTable()
        {
            // Builds a fresh DataTable on every call, so later edits to the rows do not reach a
            // table already returned.
            DataTable table = new DataTable();

            // With no columns defined, the table comes back with no columns and no rows, even if
            // TabRows holds data.
            if (this.TabColumns != null && this.TabColumns.Count > 0)
            {
                foreach (var col in TabColumns)
                {
                    DataColumn column = new DataColumn();
                    column.ColumnName = col.Id;
                    // DataTable column names must be unique, so Add throws DuplicateNameException
                    // when two column entries share an Id. By default the check ignores case.
                    table.Columns.Add(column);
                }

                //增加行ID列
                var rowIdColumn = new DataColumn();
                rowIdColumn.ColumnName = ModelConstDefines.TabXmlColumnRowId;
                // The row-id column is added after all defined columns, so it is always last. A
                // column entry whose Id equals TabXmlColumnRowId collides with it on Add.
                table.Columns.Add(rowIdColumn);

                if (this.TabRows!=null &&this.TabRows.Count>0)
                {
                    foreach (var row in this.TabRows)
                    {
                        var newrow = table.NewRow();

                        // Walks the DataTable's columns rather than the row's dictionary. A cell
                        // whose key matches no column is dropped, and a column with no cell in the
                        // row stays DBNull. Example: columns A and B, with a row holding only A,
                        // gives A = that cell's Value, B = DBNull, and the last column = RowId.
                        foreach (DataColumn col in table.Columns)
                        {
                            // The string == is an ordinal match, so only the exact
                            // TabXmlColumnRowId name is filled from RowId.
                            if (col.ColumnName == ModelConstDefines.TabXmlColumnRowId)
                            {
                                newrow[col] = row.RowId;
                            }
                            else if (row.TabRows != null && row.TabRows.ContainsKey(col.ColumnName))
                            {
                                // ContainsKey is checked first, so a missing key leaves the cell
                                // empty instead of throwing KeyNotFoundException from the indexer.
                                newrow[col] = row.TabRows[col.ColumnName].Value;

                            }
                        }

                        // Rows are added in TabRows order, so DataTable row i comes from
                        // TabRows[i].
                        table.Rows.Add(newrow);
                    }
                }
            }

            return table;
        }

        /// <summary>
        /// 克隆
        /// </summary>
      
        public ProjectTable Clone()
        {
            // Builds the copy from JSON text produced by JsonHelper, so members that JsonHelper
            // does not write keep their defaults in the copy.
            string serialize = JsonHelper.Serialize(this);
            // The result is a new object, so handlers subscribed to this table's PropertyChanged
            // are not attached to it.
            return JsonHelper.Deserialize<ProjectTable>(serialize);
        }

        /// <summary>
        /// NonSerialized on the event's backing field leaves subscribers out of formatter-based
        /// serialization of the object.
        /// </summary>
        [field: NonSerialized()]

        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyOfPropertyChange(PropertyChangedEventArgs eventArgs)
        {
            // Copies the delegate to a local first, so an unsubscribe on another thread between
            // the null check and the call cannot leave a null to invoke.
            PropertyChangedEventHandler handler = PropertyChanged;
            // With no subscribers nothing happens. Otherwise the handlers run synchronously on the
            // calling thread.
            if (handler != null) handler(this, eventArgs);
        }

        // Members the region parts use that this class did not hold.
        public string ID { get => Id; set => Id = value; }
        /// <summary>
        /// ExcelSheetIndex and the other auto-properties keep their own values and raise no
        /// PropertyChanged. Only the aliases that forward to a notifying property, such as ID
        /// above, raise that property's notification.
        /// </summary>
        public int ExcelSheetIndex { get; set; }
        public bool IsSpecialized { get; set; }
        public int IndexNo { get; set; }
        /// <summary>
        /// Setting TableName changes Name, so it raises the Name notification and is also seen
        /// through TabName.
        /// </summary>
        public string TableName { get => Name; set => Name = value; }
        public string FileName { get; set; }
        public string format { get; set; }
        public string CatalogId { get; set; }
        public bool IsEnable { get; set; }
        public bool IsSpecializedTable { get; set; }
        public string Identity { get; set; }
        public string TypeId { get; set; }
        public bool IsSpecialTable { get; set; }
        public string UseTable { get; set; }
        /// <summary>
        /// Mark, MarkName and TableMark all read and write WordMark, so a write through any one of
        /// them is visible through the others.
        /// </summary>
        public string Mark { get => WordMark; set => WordMark = value; }
        public string TableName_En { get; set; }
        public string OldTableName_En { get; set; }
        /// <summary>
        /// ProjectTableId, TableId and TableID, like ID, are other names for Id.
        /// </summary>
        public string ProjectTableId { get => Id; set => Id = value; }
        public string WordFieldName { get; set; }
        public string SpecialType { get; set; }
        public string NumInFile { get; set; }
        public string TableType { get; set; }
        public string TableId { get => Id; set => Id = value; }
        public int IndexOrder { get; set; }
        public string TableID { get => Id; set => Id = value; }
        public string Area { get; set; }
        /// <summary>
        /// A const string whose value is its own name. Being const, it belongs to the type and not
        /// to any instance.
        /// </summary>
        public const string ContentFieldJD = "ContentFieldJD";
        public string ViewModelName { get; set; }
        public string BelongTable { get; set; }
        /// <summary>
        /// IdCode and TableCode both forward to Code and raise its notification.
        /// </summary>
        public string IdCode { get => Code; set => Code = value; }
        public string BookmarkName { get => Bookmark; set => Bookmark = value; }
        /// <summary>
        /// TabId is a separate string, unlike TableId, which forwards to Id.
        /// </summary>
        public string TabId { get; set; }
        public string ValidId { get; set; }
        public string TableIdentity { get; set; }
        public string TemplateTableId { get; set; }
        public string ModuleName { get; set; }
        public string ProjectId { get; set; }
        public string TabSourceTable { get; set; }
        public int TabType { get; set; }
        public string DetailEva { get; set; }
        public string XmlName { get; set; }
        public string TableValidateId { get; set; }
        /// <summary>
        /// TabID is an int kept apart from both TabId and Id.
        /// </summary>
        public int TabID { get; set; }
        public string MarkName { get => WordMark; set => WordMark = value; }
        public string Table { get; set; }
        public string Idx { get; set; }
        public bool IsVisible { get; set; }
        public string TabName { get => Name; set => Name = value; }
        public string Group { get; set; }
        public string CanShow { get; set; }
        public string CodeTableName { get; set; }
        public string TableCode { get => Code; set => Code = value; }
        public string ClassName { get; set; }
        public bool IsExit { get; set; }
        public string CodeIdentity { get; set; }
        public string LinkID { get; set; }
        public string Ids { get; set; }
        public string TabTitle { get; set; }
        public int EndRowCount { get; set; }
        public string TableMark { get => WordMark; set => WordMark = value; }
        public string WordTableName { get; set; }
        public string CheckPointCode { get; set; }
        public string Fid { get; set; }
        /// <summary>
        /// IsFixedIndex is an int, not a bool.
        /// </summary>
        public int IsFixedIndex { get; set; }
        public int TableIndex { get; set; }
        /// <summary>
        /// Starts as an empty list, so reading it on a new instance never gives null. It holds
        /// nested ProjectTable objects.
        /// </summary>
        public List<ProjectTable> DetailTable { get; set; } = new List<ProjectTable>();
        /// <summary>
        /// Const strings whose values equal their own names.
        /// </summary>
        public const string 构建商务报价文件保证体系框图Id = "构建商务报价文件保证体系框图Id";
        public const string 构建安全生产保证体系框图Id = "构建安全生产保证体系框图Id";
        public const string 构建质量保证体系框图Id = "构建质量保证体系框图Id";
        public const string 项目安全生产保证体系框图Id = "项目安全生产保证体系框图Id";
        public const string 项目质量保证体系框图Id = "项目质量保证体系框图Id";
        /// <summary>
        /// Description of the table; the Sj bid tables are found by its Grapher (the table's
        /// chapter-and-title text).
        /// </summary>
        public TableDescInfo DescInfo { get; set; } = new TableDescInfo();
    }

    /// <summary>Description of a project table.</summary>
    public class TableDescInfo
    {
        /// <summary>
        /// The only member of the type. It starts as null.
        /// </summary>
        public string Grapher { get; set; }
    }
}
