/*
 * Holds one honor record of a bidder as state a view can bind to. Every setter returns early when
 * the new value equals the stored one; otherwise it stores the value and raises PropertyChanged
 * through RaisePropertyChanged, passing an args object taken from ArgsBiddersName. String
 * properties compare ordinally. HonorDate also rewrites recognizable dates into yyyy-MM-dd before
 * storing them. IsSelected and Visible hold per-row display state next to the record data.
 */
using System;
using System.ComponentModel;
using System.Windows;

namespace FileVerification.Model
{
    public class BiddersHonorInfo : INotifyPropertyChanged
    {
        /// <summary>
        /// Text fields start null, and setters accept any string, null included, without
        /// validation.
        /// </summary>
        private string _rowId;
        private string _bidderName;
        private string _organizationCode;
        private string _honorName;
        private string _honorProject;
        private string _honorDate;
        private string _honorDepartment;
        private bool _IsSelected;
        /// <summary>
        /// Starts as Visible, so a new record is shown until something sets it otherwise.
        /// </summary>
        private Visibility _visible = Visibility.Visible;

        public string RowId
        {
            get { return _rowId; }
            set
            {
                // Ordinal comparison is case-sensitive and treats two nulls as equal, so assigning
                // null over null raises no event while "abc" over "ABC" does.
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
        public string HonorName
        {
            get { return _honorName; }
            set
            {
                if (string.Equals(_honorName, value, StringComparison.Ordinal))
                {
                    return;
                }
                _honorName = value;
                RaisePropertyChanged(ArgsBiddersName._honorName);
            }
        }

        public string HonorProject
        {
            get { return _honorProject; }
            set
            {
                if (string.Equals(_honorProject, value, StringComparison.Ordinal))
                {
                    return;
                }
                _honorProject = value;
                RaisePropertyChanged(ArgsBiddersName._honorProject);
            }
        }
        public string HonorDate
        {
            get { return _honorDate; }
            set
            {
                // This compares against the stored, already normalized text, so assigning
                // "20190305" again after it became "2019-03-05" passes the check and raises the
                // event again.
                if (string.Equals(_honorDate, value, StringComparison.Ordinal))
                {
                    return;
                }
                DateTime date;
                // TryParse uses the current culture, so which inputs match depends on machine
                // settings. A match keeps only the date part, for example "2019/3/5 14:00" becomes
                // "2019-03-05" where that form parses.
                if (DateTime.TryParse(value, out date))
                {
                    _honorDate = date.ToString("yyyy-MM-dd");
                    RaisePropertyChanged(ArgsBiddersName._HonorDate);
                }
                else if (DateTime.TryParseExact(value, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out date))
                {
                    _honorDate = date.ToString("yyyy-MM-dd");
                    RaisePropertyChanged(ArgsBiddersName._HonorDate);
                }
                else
                {
                    // Text that neither parse accepts, including null or empty, is stored exactly
                    // as given.
                    _honorDate = value;
                    RaisePropertyChanged(ArgsBiddersName._HonorDate);
                }
            }
        }

        public string HonorDepartment
        {
            get { return _honorDepartment; }
            set
            {
                if (string.Equals(_honorDepartment, value, StringComparison.Ordinal))
                {
                    return;
                }
                _honorDepartment = value;
                RaisePropertyChanged(ArgsBiddersName._HonorDepartment);
            }
        }

        public bool IsSelected
        {
            get { return _IsSelected; }
            set
            {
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
        /// Marks the event's backing delegate field as non-serialized, so serializing a record does
        /// not try to carry its subscribers with it.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            // Copying the delegate first means an unsubscribe on another thread between the null
            // check and the call cannot leave the invoked reference null.
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, eventArgs);
            }
        }
        #endregion
    }
}
