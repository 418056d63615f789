/*
 * Backs one row of a qualification or bidder list as a bindable object, using the same
 * compare-store-notify setters: an unchanged value returns early, otherwise the field is updated
 * and PropertyChanged is raised via RaisePropertyChanged with what
 * PropertySupport.ExtractPropertyName derives. OrganizationDate alone transforms its input,
 * reformatting text that parses as a date to eight digits before storing it. Alongside the data
 * fields, Visible carries a WPF Visibility value that starts at Visible. The constructor calls
 * AssemblyUtility.CheckAssemblyRuntimeDebug first.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Runtime.CompilerServices;

namespace FileVerification.Model
{
    /// <summary>
    /// 资格要求/投标人列表 绑定数据源
    /// </summary>
    public class BiddersQualificationListInfo : INotifyPropertyChanged
    {
        /// <summary>
        /// Keeps the event's delegate field out of binary serialization, so subscribers are not
        /// serialized along with the row.
        /// </summary>
        [field: NonSerialized()]
        public event PropertyChangedEventHandler PropertyChanged;

        private string _rowid = string.Empty;

        private string _bidderName = string.Empty; //名称

        private string _orgCode = string.Empty;//组织机构代码

        private string _orgName = string.Empty;//所属组织机构

        private string _qualificationRank = string.Empty; //资质等级

        private string _organizationDate = string.Empty; //有效期

        private string _qualificationLicense = string.Empty; //资质证书号
        
        private bool _isSelected = false;

        /// <summary>
        /// Starts Visible, so a row shows its buttons until the Visible property is set to another
        /// value.
        /// </summary>
        private Visibility _vsb = Visibility.Visible;//控制菜单选择按钮的显隐载入投标人按钮显隐

        public string RowId
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._rowid;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The string == operator is also an ordinal comparison, so this check behaves like
                // the string.Equals checks in the other setters.
                if (this._rowid == value)
                {
                    return;
                }
                this._rowid = value;
                this.RaisePropertyChanged(PropertySupport.ExtractPropertyName(() => this.RowId));
            }
        }

        /// <summary>
        /// 名称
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
                if (string.Equals(this._bidderName, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._bidderName = value;
                this.RaisePropertyChanged(PropertySupport.ExtractPropertyName(() => this.BidderName));
            }
        }

        /// <summary>
        /// 组织机构代码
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
                if (string.Equals(this._orgCode, value, StringComparison.Ordinal))
                {
                    return;
                }


                this._orgCode = value;
                this.RaisePropertyChanged(PropertySupport.ExtractPropertyName(() => this.OrganizationCode));
            }
        }

        /// <summary>
        /// Holds the owning organization's name in _orgName, kept apart from BidderName.
        /// </summary>
        public string OrganizationName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._orgName;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (string.Equals(this._orgName, value, StringComparison.Ordinal))
                {
                    return;
                }


                this._orgName = value;
                this.RaisePropertyChanged(PropertySupport.ExtractPropertyName(() => this.OrganizationName));
            }
        }

        /// <summary>
        /// 资质等级
        /// </summary>
        public string QualificationRank
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._qualificationRank;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (string.Equals(this._qualificationRank, value, StringComparison.Ordinal))
                {
                    return;
                }
                this._qualificationRank = value;
                this.RaisePropertyChanged(PropertySupport.ExtractPropertyName(() => this.QualificationRank));
            }
        }

        /// <summary>
        /// 有效期
        /// </summary>
        public string OrganizationDate
        {
           [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._organizationDate;
            }

           [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Compares the raw incoming text with the stored text, which after a successful
                // parse is the reformatted form. Assigning the same unformatted date text twice
                // therefore parses again and raises the event both times.
                if (string.Equals(this._organizationDate, value, StringComparison.Ordinal))
                {
                    return;
                }

                DateTime dt;
                // TryParse uses the current culture, so which texts count as dates depends on the
                // machine's regional settings. Null or empty input fails to parse and falls
                // through to the raw store below.
                if (DateTime.TryParse(value, out dt))
                {
                    // Keeps only year, month and day as eight digits with no separators; any time
                    // part in the input is dropped.
                    this._organizationDate = dt.ToString("yyyyMMdd");
                    this.RaisePropertyChanged(PropertySupport.ExtractPropertyName(() => this.OrganizationDate));
                    return;
                }
                // Unparseable text, null included, is stored unchanged, so this property can hold
                // either the eight-digit form or arbitrary text.
                this._organizationDate = value;
                this.RaisePropertyChanged(PropertySupport.ExtractPropertyName(() => this.OrganizationDate));
            }
        }

        /// <summary>
        /// 资质证书号
        /// </summary>
        public string QualificationLicense
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._qualificationLicense;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (string.Equals(this._qualificationLicense, value, StringComparison.Ordinal))
                {
                    return;
                }
                this._qualificationLicense = value;
                this.RaisePropertyChanged(PropertySupport.ExtractPropertyName(() => this.QualificationLicense));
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
                this.RaisePropertyChanged(PropertySupport.ExtractPropertyName(() => this.IsSelected));
            }
        }

        /// <summary>
        /// 控制菜单选择按钮的显隐，是否载入投标人按钮显隐
        /// </summary>
        public Visibility Visible
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this._vsb; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Visibility is an enum, so this is a plain value comparison; setting Collapsed
                // twice raises one event.
                if (this._vsb == value)
                {
                    return;
                }
                _vsb = value;
                this.RaisePropertyChanged(PropertySupport.ExtractPropertyName(() => this.Visible));
            }
        }

        /// <summary>
        /// 引发 NotifyOfPropertyChanges 事件。
        /// </summary>
        /// <param name="eventArgs">事件参数。</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void RaisePropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            // Reads the event into a local before the null check, so an unsubscribe on another
            // thread cannot null it between the check and the call.
            var prropertyChanged = PropertyChanged;
            if (null != prropertyChanged)
            {
                prropertyChanged(this, eventArgs);
            }
        }

        /// <summary>
        /// initialized
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public BiddersQualificationListInfo()
        {
            // Runs before any property can be assigned, so no change event can fire earlier than
            // this call.
            AssemblyUtility.CheckAssemblyRuntimeDebug();
        }
    }
}
