/*
 * Holds one bidder performance record as state a view can bind to: identity fields, contract
 * details, dates, area and the people involved. Each setter returns early when the new value
 * equals the stored one. Otherwise it stores the value and raises PropertyChanged through
 * RaisePropertyChanged, passing an args object from ArgsBiddersName. ContractDate is the only
 * property that reshapes its input, turning anything the current culture can parse into
 * yyyy-MM-dd. CompletionDate and ContractSum keep their text as given. For RowId, BidderName,
 * OrganizationCode, IsSelected and Visible it raises the same ArgsBiddersName members as
 * BiddersHonorInfo.
 */
using System;
using System.ComponentModel;
using System.Windows;

namespace FileVerification.Model
{
    public class BiddersPerformanceInfo : INotifyPropertyChanged
    {
        /// <summary>
        /// All text fields start null, and the setters accept any string, null included, with no
        /// validation.
        /// </summary>
        private string _rowId;
        private string _bidderName;
        private string _organizationCode;
        private string _performanceNum;
        private string _performanceName;
        private string _performanceType;
        private string _performanceScale;
        private string _contractDate;
        private string _contractSum;
        private string _completionDate;
        private string _constructionArea;
        private string _prjManager;
        private string _fbPerson;

        private bool _IsSelected;
        /// <summary>
        /// Defaults to Visible, so a newly created record is displayed until hidden.
        /// </summary>
        private Visibility _visible = Visibility.Visible;

        public string RowId
        {
            get { return _rowId; }
            set
            {
                // Ordinal equality is case-sensitive and counts null equal to null, so only a real
                // textual change stores the value and notifies.
                if (string.Equals(_rowId, value, StringComparison.Ordinal))
                {
                    return;
                }
                _rowId = value;
                RaisePropertyChanged(ArgsBiddersName._rowId);
            }
        }
        public string BidderName
        {
            get { return _bidderName; }
            set
            {
                if (string.Equals(_bidderName, value, StringComparison.Ordinal))
                {
                    return;
                }
                _bidderName = value;
                RaisePropertyChanged(ArgsBiddersName._bidderName);
            }
        }
        public string OrganizationCode
        {
            get { return _organizationCode; }
            set
            {
                if (string.Equals(_organizationCode, value, StringComparison.Ordinal))
                {
                    return;
                }
                _organizationCode = value;
                RaisePropertyChanged(ArgsBiddersName._organizationCode);
            }
        }
        public string PerformanceNum
        {
            get { return _performanceNum; }
            set
            {
                if (string.Equals(_performanceNum, value, StringComparison.Ordinal))
                {
                    return;
                }
                _performanceNum = value;
                RaisePropertyChanged(ArgsBiddersName._performanceNum);
            }
        }
        public string PerformanceName
        {
            get { return _performanceName; }
            set
            {
                if (string.Equals(_performanceName, value, StringComparison.Ordinal))
                {
                    return;
                }
                _performanceName = value;
                RaisePropertyChanged(ArgsBiddersName._performanceName);
            }
        }

        public string PerformanceType
        {
            get { return _performanceType; }
            set
            {
                if (string.Equals(_performanceType, value, StringComparison.Ordinal))
                {
                    return;
                }
                _performanceType = value;
                RaisePropertyChanged(ArgsBiddersName._performanceType);
            }
        }
        public string PerformanceScale
        {
            get { return _performanceScale; }
            set
            {
                if (string.Equals(_performanceScale, value, StringComparison.Ordinal))
                {
                    return;
                }
                _performanceScale = value;
                RaisePropertyChanged(ArgsBiddersName._performanceScale);
            }
        }
        public string ContractDate
        {
            get { return _contractDate; }
            set
            {
                // The check compares the incoming text with the stored normalized text. Assigning
                // "2020/1/2" twice therefore stores "2020-01-02" both times and raises the event
                // twice.
                if (string.Equals(_contractDate, value, StringComparison.Ordinal))
                {
                    return;
                }
                DateTime date;
                // Only the current-culture parse is tried, with no yyyyMMdd fallback as in
                // BiddersHonorInfo.HonorDate. So "20200102" is stored unchanged unless the culture
                // parse accepts it.
                if (DateTime.TryParse(value, out date))
                {
                    // The time part is dropped: "2020-01-02 15:30" is stored as "2020-01-02".
                    _contractDate = date.ToString("yyyy-MM-dd");
                    RaisePropertyChanged(ArgsBiddersName._ContractDate);
                }
                else
                {
                    // Unparseable text, including null or empty, is stored verbatim and still
                    // raises the notification.
                    _contractDate = value;
                    RaisePropertyChanged(ArgsBiddersName._ContractDate);
                }
            }
        }
        /// <summary>
        /// The sum stays text; nothing here parses or formats it as a number, so separators or
        /// units in the input are kept.
        /// </summary>
        public string ContractSum
        {
            get { return _contractSum; }
            set
            {
                if (string.Equals(_contractSum, value, StringComparison.Ordinal))
                {
                    return;
                }
                _contractSum = value;
                RaisePropertyChanged(ArgsBiddersName._ContractSum);
            }
        }

        /// <summary>
        /// No date normalization happens here. CompletionDate can therefore hold a different format
        /// from ContractDate for the same kind of value, for example "20200102" next to
        /// "2020-01-02".
        /// </summary>
        public string CompletionDate
        {
            get { return _completionDate; }
            set
            {
                if (string.Equals(_completionDate, value, StringComparison.Ordinal))
                {
                    return;
                }
                _completionDate = value;
                RaisePropertyChanged(ArgsBiddersName._CompletionDate);
            }
        }

        public string ConstructionArea
        {
            get { return _constructionArea; }
            set
            {
                if (string.Equals(_constructionArea, value, StringComparison.Ordinal))
                {
                    return;
                }
                _constructionArea = value;
                RaisePropertyChanged(ArgsBiddersName._ConstructionArea);
            }
        }
        public string PrjManager
        {
            get { return _prjManager; }
            set
            {
                if (string.Equals(_prjManager, value, StringComparison.Ordinal))
                {
                    return;
                }
                _prjManager = value;
                RaisePropertyChanged(ArgsBiddersName._PrjManager);
            }
        }
        public string FbPerson
        {
            get { return _fbPerson; }
            set
            {
                if (string.Equals(_fbPerson, value, StringComparison.Ordinal))
                {
                    return;
                }
                _fbPerson = value;
                RaisePropertyChanged(ArgsBiddersName._FbPerson);
            }
        }

        public bool IsSelected
        {
            get { return _IsSelected; }
            set
            {
                // Plain value comparison, so the event fires only when the flag actually flips.
                if (_IsSelected == value)
                {
                    return;
                }
                _IsSelected = value;
                RaisePropertyChanged(ArgsBiddersName._IsSelected);
            }
        }

        public Visibility Visible
        {
            get { return _visible; }
            set
            {
                if (_visible == value)
                {
                    return;
                }

                _visible = value;
                RaisePropertyChanged(ArgsBiddersName._Visible);
            }
        }

        #region INotifyPropertyChanged

        /// <summary>
        /// Applies NonSerialized to the event's backing delegate field, so serializing a record
        /// leaves its subscribers out.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Sends whatever args object it receives without checking that it names a property of this
        /// class. Derived classes can call it as well.
        /// </summary>
        protected void RaisePropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            // Reading the delegate once into a local keeps a concurrent unsubscribe from turning
            // the reference null between the check and the call.
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, eventArgs);
            }
        }
        #endregion
    }
}
