/*
 * Describes one selectable item by its id, parent id, name, type, parent value, link id and option
 * list, and implements INotifyPropertyChanged directly instead of through a base class. The first
 * seven properties follow one pattern: skip equal values, store the value, then raise
 * PropertyChanged through OnPropertyChanged using the nameof the property. Most of the extra
 * members at the end are plain auto-properties that raise nothing. ID, Code, SelectId, FieldCode,
 * ParentId, Title and Text are aliases that read and write Id, PId or Name, so writing one changes
 * the others and notifies under the underlying property's name.
 */
#pragma warning disable 109

namespace FileVerification.Model
{
        using System;
        using System.Linq.Expressions;
        using System.Windows;
        using FileVerification.Common;
    using System.ComponentModel;
    using System.Collections.Generic;

    public class SelectInfo : INotifyPropertyChanged
    {
        #region Property - Id

        private string id;

        [ValidateXml(Name = "id")]
        public string Id
        {
            get { return this.id; }
            set
            {
                if (string.Equals(this.id, value))
                {
                    return;
                }

                this.id = value;

                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(this.Id)));
            }
        }
        #endregion
        #region Property - PId

        private string pId;

        [ValidateXml(Name = "pId")]
        public string PId
        {
            get { return this.pId; }
            set
            {
                if (string.Equals(this.pId, value))
                {
                    return;
                }

                this.pId = value;

                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(this.PId)));
            }
        }
        #endregion
        #region Property - Name

        private string name;

        [ValidateXml(Name = "name")]
        public string Name
        {
            get { return this.name; }
            set
            {
                if (string.Equals(this.name, value))
                {
                    return;
                }

                this.name = value;

                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(this.Name)));
            }
        }
        #endregion
        #region Property - Type

        private string type;

        [ValidateXml(Name = "type")]
        public string Type
        {
            get { return this.type; }
            set
            {
                if (string.Equals(this.type, value))
                {
                    return;
                }

                this.type = value;

                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(this.Type)));
            }
        }
        #endregion
        #region Property - PValue

        private string pValue;

        [ValidateXml(Name = "pValue")]
        public string PValue
        {
            get { return this.pValue; }
            set
            {
                if (string.Equals(this.pValue, value))
                {
                    return;
                }

                this.pValue = value;

                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(this.PValue)));
            }
        }
        #endregion
        #region Property - LinkId

        private string linkId;

        [ValidateXml(Name = "linkId")]
        public string LinkId
        {
            get { return this.linkId; }
            set
            {
                if (string.Equals(this.linkId, value))
                {
                    return;
                }

                this.linkId = value;

                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(this.LinkId)));
            }
        }
        #endregion
        #region Property - OptionList

        /// <summary>
        /// OptionList has no ValidateXml attribute and no initial value, so it is null until
        /// assigned; object.Equals makes reassigning the same instance a no-op.
        /// </summary>
        private ThreadSafeObservableCollection<OptionInfo> optionList;

        public ThreadSafeObservableCollection<OptionInfo> OptionList
        {
            get { return this.optionList; }
            set
            {
                if (Equals(this.optionList, value))
                {
                    return;
                }

                this.optionList = value;

                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(this.OptionList)));
            }
        }
        #endregion

        /// <summary>
        /// The field: target applies to the event's backing delegate, so its handlers are left out
        /// by serializers that honour NonSerializedAttribute.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            // The delegate is copied to a local first, so a handler removed on another thread
            // between the null check and the call cannot make the call hit null.
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (null != handler)
            {
                handler(this, eventArgs);
            }
        }

        // Members the region parts use that this class did not hold.
        public string ID { get => Id; set => Id = value; }
        /// <summary>
        /// Code, like ID, SelectId and FieldCode, stores nothing itself: all four read and write
        /// Id. Setting Code to "x" therefore makes Id, ID, SelectId and FieldCode all "x" and
        /// raises PropertyChanged for "Id".
        /// </summary>
        public string Code { get => Id; set => Id = value; }
        /// <summary>
        /// The members that are not aliases are plain auto-properties that raise no
        /// PropertyChanged; their ints default to 0 and their strings to null.
        /// </summary>
        public int HeadIndex { get; set; }
        public int Cascadedepth { get; set; }
        public string ParentId { get => PId; set => PId = value; }
        public string CascadeItem { get; set; }
        public string ParentWordFieldName { get; set; }
        public string FormName { get; set; }
        public string ListName { get; set; }
        /// <summary>
        /// SelectList starts empty and holds nested SelectInfo items. List is a second, separate
        /// child list of the same type, so filling one leaves the other empty.
        /// </summary>
        public ThreadSafeObservableCollection<SelectInfo> SelectList { get; set; } = new ThreadSafeObservableCollection<SelectInfo>();
        public string WordFieldName { get; set; }
        public string Columns { get; set; }
        public string SelectType { get; set; }
        public string CatalogId { get; set; }
        public string ProjectInfoId { get; set; }
        public string SelectId { get => Id; set => Id = value; }
        public string FieldCode { get => Id; set => Id = value; }
        public string ValidateId { get; set; }
        public string Memo { get; set; }
        public string HeadName { get; set; }
        public string UIName { get; set; }
        public string CheckBoxType { get; set; }
        public string SelectField { get; set; }
        /// <summary>
        /// Title and Text both forward to Name, so a binding on Title hears a change only under the
        /// name "Name", not "Title".
        /// </summary>
        public string Title { get => Name; set => Name = value; }
        /// <summary>
        /// Idx, unlike ID or Title, has its own storage and is not tied to any ValidateXml
        /// property.
        /// </summary>
        public string Idx { get; set; }
        public string Stage { get; set; }
        public string Which { get; set; }
        public string tabId { get; set; }
        public string djLevel { get; set; }
        public string Text { get => Name; set => Name = value; }
        public string CommandName { get; set; }
        public string Value { get; set; }
        public string CommandSource { get; set; }
        public string ProjNumberInfo_ID { get; set; }
        /// <summary>
        /// Number is also independent and raises no change notification.
        /// </summary>
        public string Number { get; set; }
        public string NameID { get; set; }
        public string ValidateType { get; set; }
        public List<SelectInfo> List { get; set; } = new List<SelectInfo>();
    }
}
