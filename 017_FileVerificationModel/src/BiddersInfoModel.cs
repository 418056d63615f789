/*
 * Defines a bidder's project record that raises PropertyChanged whenever a property takes a new
 * value, so bound views follow edits, plus two plain holder classes for a table and its columns.
 * Every setter of BiddersProjectInfo except ContractDate goes through SetProperty, which raises no
 * event when the new value equals the old one. ContractDate rewrites parseable dates into a fixed
 * Chinese date format before storing them. The table classes raise no notifications and store
 * exactly what is assigned.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using FileVerification.Common;

namespace FileVerification.Model
{
    public class BiddersProjectInfo : INotifyPropertyChanged
    {
        #region 字段区域

        private string _reserved;
        private string _rowId;
        private string _bidderName;
        private string _organizationCode;
        private string _projectNum;
        private string _projectName;
        private string _projectScale;
        private string _contractDate;
        private string _contractSum;
        private string _completionDate;
        private string _constructionArea;
        private string _prjManager;
        private string _fbPerson;
        private bool _isSelected;
        private System.Windows.Visibility _visible;
      
        #endregion

        #region 属性区域

        public string RowId
        { get => _rowId; set => SetProperty(ref _rowId, value); }

        public string BidderName
        { get => _bidderName; set => SetProperty(ref _bidderName, value); }

        public string OrganizationCode
        { get => _organizationCode; set => SetProperty(ref _organizationCode, value); }

        public string ProjectNum
        { get => _projectNum; set => SetProperty(ref _projectNum, value); }

        public string ProjectName
        { get => _projectName; set => SetProperty(ref _projectName, value); }

        public string ProjectScale
        { get => _projectScale; set => SetProperty(ref _projectScale, value); }

        public string ContractDate
        {
            get => _contractDate;
            set
            {
                // Compares the incoming raw text with the stored text, which may already be
                // reformatted, so a different spelling of the same date is reformatted again and
                // still raises the event.
                if (string.Equals(_contractDate, value, StringComparison.Ordinal)) return;
                // Text that DateTime.TryParse accepts under the current culture is stored
                // reformatted, e.g. "2021-03-05" becomes "2021年3月5日" and any time part is dropped;
                // null or unparseable text is stored unchanged.
                _contractDate = DateTime.TryParse(value, out DateTime t) ? t.ToString("yyyy年M月d日") : value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(ContractDate)));
            }
        }

        public string ContractSum
        { get => _contractSum; set => SetProperty(ref _contractSum, value); }

        public string CompletionDate
        { get => _completionDate; set => SetProperty(ref _completionDate, value); }

        public string ConstructionArea
        { get => _constructionArea; set => SetProperty(ref _constructionArea, value); }

        public string PrjManager
        { get => _prjManager; set => SetProperty(ref _prjManager, value); }

        public string FbPerson
        { get => _fbPerson; set => SetProperty(ref _fbPerson, value); }

        public bool IsSelected
        { get => _isSelected; set => SetProperty(ref _isSelected, value); }

        public System.Windows.Visibility Visible
        { get => _visible; set => SetProperty(ref _visible, value); }

        #endregion

        public BiddersProjectInfo()
        {
        }

        /// <summary>
        /// Keeps subscribed handlers out of the event's backing field when the object is
        /// serialized.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            PropertyChanged?.Invoke(this, eventArgs);
        }

        private void SetProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            // Uses the type's default equality, so for strings an identical value assigns nothing
            // and raises no event.
            if (EqualityComparer<T>.Default.Equals(field, value)) return;
            field = value;
            // Raised after the field is written, so handlers read the new value; propertyName is
            // filled in from the calling property by CallerMemberName.
            OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// Has no change notification: replacing TableId or the whole column collection raises nothing.
    /// </summary>
    public class BiddersInfoTable
    {
        private string _tableId;
        private ThreadSafeObservableCollection<BiddersInfoTableColumn> _bidTabColumn;

        /// <summary>
        /// 招标文件表格Id
        /// </summary>
        public string TableId 
        { get => _tableId; set => _tableId = value; }

        /// <summary>
        /// 列
        /// </summary>
        public ThreadSafeObservableCollection<BiddersInfoTableColumn> BidTabColumn 
        { get => _bidTabColumn; set => _bidTabColumn = value; }

        public BiddersInfoTable() { }
       
    }

    public class BiddersInfoTableColumn
    {
        private string _columnId;
        private string _columnName;

        /// <summary>
        /// 列ID
        /// </summary>
        public string ColumnId 
        {get=>_columnId;set => _columnId = value; }

        /// <summary>
        /// 列名称
        /// </summary>
        public string ColumnName 
        { get => _columnName; set => _columnName = value; }

        public BiddersInfoTableColumn() { }

    }
}
