/*
 * A bindable row model. It holds a string-keyed dictionary of ProjectSpecializedInfo entries and
 * raises PropertyChanged when its selection, id, hide or delete-disabled flags change. Any change
 * to the dictionary pushes the row's ProjectTable into every entry and sets that table's
 * IsValueChange flag, and assigning PrjTable pushes the new table to the entries in the same way.
 * The event's subscriber list is kept in one delegate field, which lock-free accessors update so
 * that concurrent subscribe and unsubscribe calls are not lost.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Xml.Serialization;
using FileVerification.Common;

namespace FileVerification.Model
{
    public class  ProjectSpecializedRowInfo: INotifyPropertyChanged
    {
        private bool _isSelected;
        private ObservableDictionary<string, ProjectSpecializedInfo> _tabRows;
        private string _rowId;
        private string _headerRowId;
        private bool _isHideInEdit = false;
        private ProjectTable _prjTable;
        private bool _isDiabledDeleted = false;
        /// <summary>
        /// Subscribers live in this delegate field instead of a compiler-generated event field.
        /// NonSerialized keeps them out of runtime serialization, and the custom add and remove
        /// accessors below are the only writers.
        /// </summary>
        [NonSerialized]
        private PropertyChangedEventHandler _propertyChanged;
        public bool IsSelected
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _isSelected; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Assigning the current value returns early, so bindings get no redundant
                // notification.
                if (_isSelected == value) return;
                _isSelected = value;
               OnPropertyChanged(new PropertyChangedEventArgs("IsSelected"));
            }
        }

       public ObservableDictionary<string, ProjectSpecializedInfo>  TabRows
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                
                return _tabRows;  }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { if (Equals(_tabRows, value)) return;
                _tabRows = value;
                OnPropertyChanged(new PropertyChangedEventArgs("TabRows"));
                // A dictionary given through this setter gets the change handler attached.
                if (value != null) _tabRows.CollectionChanged += TabRows_CollectionChanged;
            }
        }
       [MethodImpl(MethodImplOptions.NoInlining)]
       public ProjectSpecializedRowInfo()
       {
              // The dictionary is created and subscribed here, so TabRows is non-null for rows
              // built by this constructor. The PrjTable setter relies on this when it reads
              // TabRows.Count.
              _tabRows = new ObservableDictionary<string, ProjectSpecializedInfo>();
              _tabRows.CollectionChanged += TabRows_CollectionChanged;
        
        }

       [MethodImpl(MethodImplOptions.NoInlining)]
       private void TabRows_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
       {
           // Every add, remove or replace reassigns the table to all entries, not only the changed
           // one. For example, adding a fourth entry to three sets PrjTable on all four. With no
           // table, entries receive null and nothing is flagged.
           if (_tabRows.Count > 0)
           {
               foreach (KeyValuePair<string, ProjectSpecializedInfo> info in (Dictionary<string, ProjectSpecializedInfo>)_tabRows)
               {
                   info.Value.PrjTable = PrjTable;

               }
           }
           if(PrjTable!=null)
                PrjTable.IsValueChange=true;
       }

        public string RowId
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _headerRowId; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Ordinal comparison makes the check case-sensitive, and null compared with null
                // also returns early.
                if (string.Equals(_headerRowId, value, StringComparison.Ordinal)) return;
                _headerRowId = value;
               OnPropertyChanged(new PropertyChangedEventArgs("RowId"));
            }
        }

        public bool IsHideInEditView
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _isHideInEdit; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (_isHideInEdit == value) return;
                _isHideInEdit = value;
               OnPropertyChanged(new PropertyChangedEventArgs("IsHideInEditView"));
            }
        }

        /// <summary>
        /// XmlSerializer skips this property, so a deserialized row holds no table and its entries
        /// get one only when this setter runs.
        /// </summary>
        [XmlIgnore]
        public ProjectTable PrjTable
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _prjTable; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // There is no equality check and no notification here, so each assignment, even of
                // the same table, is pushed to every entry again.
                _prjTable = value;
                if (TabRows.Count > 0)
                {
                    foreach (KeyValuePair<string, ProjectSpecializedInfo> item in (Dictionary<string, ProjectSpecializedInfo>)TabRows)
                    {
                        item.Value.PrjTable = _prjTable;

                    }
                }
            }
        }

        public bool IsDiabledDeleted
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _isDiabledDeleted; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (_isDiabledDeleted == value) return;
                _isDiabledDeleted = value;
               OnPropertyChanged(new PropertyChangedEventArgs("IsDiabledDeleted"));
            }
        }



        #region INotifyPropertyChanged implementation
        public event PropertyChangedEventHandler PropertyChanged
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                // Optimistic update. The current list is read and combined with the new handler,
                // then CompareExchange publishes the result only if the field still holds the list
                // that was read. If another thread changed the field in between, the loop retries
                // with the list it found.
                var handler = _propertyChanged;
                PropertyChangedEventHandler assumed;
                do
                {
                    assumed = handler;
                    var newHandler = (PropertyChangedEventHandler)Delegate.Combine(assumed, value);
                    handler = Interlocked.CompareExchange(ref _propertyChanged, newHandler, assumed);
                } while (handler != assumed);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                var handler = _propertyChanged;
                PropertyChangedEventHandler assumed;
                do
                {
                    assumed = handler;
                    // Delegate.Remove drops the last matching occurrence. Removing a handler that
                    // was never added leaves the list as it is.
                    var newHandler = (PropertyChangedEventHandler)Delegate.Remove(assumed, value);
                    handler = Interlocked.CompareExchange(ref _propertyChanged, newHandler, assumed);
                } while (handler != assumed);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            // Copying the field into a local means a concurrent unsubscribe between the null check
            // and the call cannot make the call hit null.
            var handler = _propertyChanged;
            if (handler != null) handler(this, eventArgs);
        }
        #endregion

        // Members the region parts use that this class did not hold.
        public string Id { get; set; }
        /// <summary>
        /// These auto-properties raise no PropertyChanged and do not set the table's IsValueChange,
        /// so changing them updates neither bindings nor the table's change flag.
        /// </summary>
        public string RowState { get; set; }
        public bool IsDefault { get; set; }
        public bool IsEdited { get; set; }
        public string TableCode { get; set; }
        public bool IsRepeat { get; set; }
        public string Value { get; set; }
        public string InnerId { get; set; }
        public string Code { get; set; }
        public int IsHeBing { get; set; }
        public int RowIndex { get; set; }
        public string bjbh { get; set; }
        public string bdmc { get; set; }
        public bool IsColRepeat { get; set; }
        public string OriginalValue { get; set; }
        public string RowName { get; set; }
        public string TabRowKey { get; set; }
        public string SpRowId { get; set; }
        public string ItemValue { get; set; }
        public string ItemValue2 { get; set; }
        public string ItemValue3 { get; set; }
        public string ItemValue4 { get; set; }
        public string ItemValue5 { get; set; }
        public string ItemValue6 { get; set; }
        public string ItemValue7 { get; set; }
        public string ItemValue8 { get; set; }
        public string ItemValue9 { get; set; }
        public string ItemValue10 { get; set; }
        public string ItemValue11 { get; set; }
        public string ItemValue12 { get; set; }
        public string Column07 { get; set; }
        public string BMDC { get; set; }
        public string BJBH { get; set; }
        public string ZhuanyeId { get; set; }
    }
}
