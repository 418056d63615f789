/*
 * Holds one consortium bid entry as bindable state: a rank, a unit name, its abbreviation, an
 * organization code, a lead-unit flag and a flag for whether it can be operated. Each setter
 * compares the incoming value with its backing field and returns early when they match. Otherwise
 * it stores the value and raises PropertyChanged, with arguments that EMethodBase builds from a
 * lambda naming that property. Because the field is written before the event is raised, handlers
 * that read the property back see the new value.
 */
using System;
using System.ComponentModel;

namespace FileVerification.Model
{
    /// <summary>
    /// 联合Bid
    /// </summary>
    public class ConsortiumBid : INotifyPropertyChanged
    {

        #region property field
        private int idx;

        private string unitName;

        private string unitNameAbbreviation;

        private string organizationCode;

        private bool isLeadUnit;

        private bool canOperation;

        #endregion

        #region property

        /// <summary>
        /// 名次
        /// </summary>
        public int Idx
        {
            get { return this.idx; }
            set
            {
                // Plain int comparison, so assigning the same rank again (for example 3 over 3)
                // returns here and raises nothing.
                if (this.idx == value)
                {
                    return;
                }

                this.idx = value;
                // The lambda p => p.Idx names the property through an expression rather than a
                // string literal.
                this.OnPropertyChanged(EMethodBase<ConsortiumBid>.Instance.PropertyChangedArgs(p => p.Idx));
            }
        }
        /// <summary>
        /// 单位名称
        /// </summary>
        public string UnitName
        {
            get { return this.unitName; }
            set
            {
                // Ordinal comparison goes by character code, so "abc" replaced by "ABC" counts as
                // a change. Null equals null, but null and "" differ, so setting "" on a fresh
                // instance raises the event.
                if (string.Equals(this.unitName, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.unitName = value;
                this.OnPropertyChanged(EMethodBase<ConsortiumBid>.Instance.PropertyChangedArgs(p => p.UnitName));
            }
        }
        /// <summary>
        /// 单位名称缩写
        /// </summary>
        public string UnitNameAbbreviation
        {
            get { return this.unitNameAbbreviation; }
            set
            {
                if (string.Equals(this.unitNameAbbreviation, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.unitNameAbbreviation = value;
                this.OnPropertyChanged(EMethodBase<ConsortiumBid>.Instance.PropertyChangedArgs(p => p.UnitNameAbbreviation));
            }
        }
        /// <summary>
        /// 电子签章编码
        /// </summary>
        public string OrganizationCode
        {
            get { return this.organizationCode; }
            set
            {
                if (string.Equals(this.organizationCode, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.organizationCode = value;
                this.OnPropertyChanged(EMethodBase<ConsortiumBid>.Instance.PropertyChangedArgs(p => p.OrganizationCode));
            }
        }
        /// <summary>
        /// 是否为牵头单位
        /// </summary>
        public bool IsLeadUnit
        {
            get { return this.isLeadUnit; }
            set
            {
                // Only a real flip, false to true or true to false, gets past this check and
                // notifies.
                if (this.isLeadUnit == value)
                {
                    return;
                }

                this.isLeadUnit = value;
                this.OnPropertyChanged(EMethodBase<ConsortiumBid>.Instance.PropertyChangedArgs(p => p.IsLeadUnit));
            }
        }
        /// <summary>
        /// 是否可操作Bid
        /// </summary>
        public bool CanOperation
        {
            get { return this.canOperation; }
            set
            {
                if (this.canOperation == value)
                {
                    return;
                }

                this.canOperation = value;
                this.OnPropertyChanged(EMethodBase<ConsortiumBid>.Instance.PropertyChangedArgs(p => p.CanOperation));
            }
        }

        #endregion

        #region Event

        /// <summary>  
        /// <see cref="INotifyPropertyChanged"/> PropertyChanged  
        /// </summary>  
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>  
        /// Called when [property changed].  
        /// </summary>  
        /// <param name="eventArgs">The event arguments.</param>  
        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            // Copying the delegate into a local before the null check means a handler removed on
            // another thread between the check and the call cannot turn the call into a null
            // dereference.
            PropertyChangedEventHandler eh = this.PropertyChanged;
            if (eh != null)
            {
                // Handlers run synchronously on the setter's thread and finish before the setter
                // returns.
                eh(this, eventArgs);
            }
        }

        #endregion
    }
}
