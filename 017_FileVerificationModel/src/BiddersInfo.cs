/*
 * Holds one bidder's identity and legal-representative details as bindable properties. Each setter
 * compares the incoming value with its backing field and returns early when they match; otherwise
 * it stores the value and raises PropertyChanged through RaisePropertyChanged, passing what
 * PropertySupport.ExtractPropertyName produces from a lambda over the same property. Strings are
 * compared ordinally, so a change of case alone counts as a change, and the two flags use plain
 * equality. String fields start empty rather than null and the flags start false, so a new
 * instance reads empty values until something assigns them. The constructor calls
 * AssemblyUtility.CheckAssemblyRuntimeDebug before any property can be set.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace FileVerification.Model
{
    //投标人对象模型
    public class BiddersInfo : INotifyPropertyChanged
    {
        private string _rowid = string.Empty; //对应TZXSXB00.ID

        private string _orgCode = string.Empty; //对应TZXSXB00.ORGANIZATION_CODE

        private string _bidderName = string.Empty; //对应TZXSXB00.ORGANIZATION_NAME

        /// <summary>
        /// Kept as text rather than bool, so whatever flag text the source supplies is stored as it
        /// comes; no conversion happens in this class.
        /// </summary>
        private string _isZxqy = string.Empty; //是否是资信企业

        /// <summary>
        /// Starts unselected; IsSelected reads and writes this flag with no link to any other
        /// field.
        /// </summary>
        private bool _isSelected = false;

        /// <summary>
        /// Has no explicit initializer, which still leaves it false like _isSelected.
        /// </summary>
        private bool _isLeadUnit;//是否是联合体主任企业

        private string _shortName = string.Empty; //对应TZXSXB00.ORGANIZATION_SHORTNAME

        private string _address = string.Empty; //对应TZXSXB00.ORGANIZATION_ADDRESS

        private string _legalPersonName = string.Empty; //对应法定代表人姓名

        private string _legalIdCardType = string.Empty; //对应法定代表人身份证类型

        private string _idCardNum = string.Empty; //对应法定代表人身份证号码

        /// <summary>
        /// Excludes the event's backing delegate field from binary serialization, so subscribed
        /// handlers are not carried along if the model is serialized.
        /// </summary>
        [field: NonSerialized()]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 行数据ID值
        /// </summary>
        public string RowId
        {
            // NoInlining, used on every accessor and method here, stops the JIT from inlining the
            // accessor into its callers.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._rowid;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Ordinal comparison: assigning the text already held returns here with no event.
                // Null equals null, but assigning null over the initial empty string counts as a
                // change, stores null and raises the event.
                if (string.Equals(this._rowid, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._rowid = value;
                // The lambda only names RowId for ExtractPropertyName. The event is raised after
                // the field is written, so handlers that read RowId see the new value.
                this.RaisePropertyChanged(PropertySupport.ExtractPropertyName(() => this.RowId));
            }
        }

        /// <summary>
        /// 是否是联合体主任企业
        /// </summary>
        public bool IsLeadUnit
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._isLeadUnit;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Plain bool equality: setting true twice raises one event, because the second
                // assignment returns here.
                if (this._isLeadUnit == value)
                {
                    return;
                }

                this._isLeadUnit = value;
                this.RaisePropertyChanged(PropertySupport.ExtractPropertyName(() => this.IsLeadUnit));
            }
        }

        /// <summary>
        /// 投标人名称
        /// </summary>
        public string BidderName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._bidderName;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Case-sensitive, so changing "abc" to "ABC" stores the new text and raises the
                // event.
                if (string.Equals(this._bidderName, value, StringComparison.Ordinal))
                {
                    return;
                }
                
                this._bidderName = value;
                this.RaisePropertyChanged(PropertySupport.ExtractPropertyName(() => this.BidderName));
            }
        }

        /// <summary>
        /// 投标人组织机构代码
        /// </summary>
        public string OrganizationCode
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._orgCode;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (string.Equals(this._orgCode,value,StringComparison.Ordinal))
                {
                    return;
                }

                this._orgCode = value;
                // The name raised is that of the public property OrganizationCode, not the field
                // _orgCode, which is what bindings listen for.
                this.RaisePropertyChanged(PropertySupport.ExtractPropertyName(() => this.OrganizationCode));
            }
        }

        /// <summary>
        /// 投标人简称
        /// </summary>
        public string BidderShortName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._shortName;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (string.Equals(this._shortName, value, StringComparison.Ordinal))
                {
                    return;
                }
                
                this._shortName = value;
                // Notifies under BidderShortName, the property's public name, even though the
                // backing field is _shortName.
                this.RaisePropertyChanged(PropertySupport.ExtractPropertyName(() => this.BidderShortName));
            }
        }

        /// <summary>
        /// 投标人地址
        /// </summary>
        public string BidderAddress
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._address;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (string.Equals(this._address, value, StringComparison.Ordinal))
                {
                    return;
                }
                
                this._address = value;
                this.RaisePropertyChanged(PropertySupport.ExtractPropertyName(() => this.BidderAddress));
            }
        }

        /// <summary>
        /// 法定代表人姓名
        /// </summary>
        public string LegalPerson
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._legalPersonName;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (string.Equals(this._legalPersonName, value, StringComparison.Ordinal))
                {
                    return;
                }
                
                this._legalPersonName = value;
                this.RaisePropertyChanged(PropertySupport.ExtractPropertyName(() => this.LegalPerson));
            }
        }

        /// <summary>
        /// 法定代表人身份证件类型
        /// </summary>
        public string LegalIDCardType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._legalIdCardType;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (string.Equals(this._legalIdCardType, value, StringComparison.Ordinal))
                {
                    return;
                }
                
                this._legalIdCardType = value;
                this.RaisePropertyChanged(PropertySupport.ExtractPropertyName(() => this.LegalIDCardType));
            }
        }

        /// <summary>
        /// 法定代表人身份证件号码
        /// </summary>
        public string IDCardNum
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._idCardNum;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (string.Equals(this._idCardNum, value, StringComparison.Ordinal))
                {
                    return;
                }
                
                this._idCardNum = value;
                this.RaisePropertyChanged(PropertySupport.ExtractPropertyName(() => this.IDCardNum));
            }
        }

        /// <summary>
        /// 是否是资信企业
        /// </summary>
        public string IsZxqy
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._isZxqy;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (string.Equals(this._isZxqy, value, StringComparison.Ordinal))
                {
                    return;
                }
                
                this._isZxqy = value;
                this.RaisePropertyChanged(PropertySupport.ExtractPropertyName(() => this.IsZxqy));
            }
        }


        /// <summary>
        /// 是否选中
        /// </summary>
        public bool IsSelected
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._isSelected;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (this._isSelected == value)
                {
                    return;
                }

                this._isSelected = value;
                // Raised only on a real flip, so a selection handler never sees two events for one
                // state.
                this.RaisePropertyChanged(PropertySupport.ExtractPropertyName(() => this.IsSelected));
            }
        }

        /// <summary>
        /// 引发 NotifyOfPropertyChanges 事件。
        /// </summary>
        /// <param name="eventArgs">事件参数。</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void RaisePropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            // Copies the delegate to a local first, so a handler that unsubscribes on another
            // thread between the null check and the call cannot leave a null to invoke.
            var prropertyChanged = PropertyChanged;
            if (null != prropertyChanged)
            {
                // Handlers run synchronously on the caller's thread, inside the setter that
                // triggered them.
                prropertyChanged(this, eventArgs);
            }
        }

        /// <summary>
        /// initialized
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public BiddersInfo()
        {
            // Runs on every construction; object-initializer assignments and their change events
            // happen only after this returns.
            AssemblyUtility.CheckAssemblyRuntimeDebug();
        }
    }
}
