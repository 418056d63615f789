/*
 * Backs one data-bound row that holds Content and ContentInFxzb side by side, with IsMatch and
 * ForeGroundColor kept as plain strings. Each setter compares against the stored value and raises
 * PropertyChanged only on a real change, so a bound view updates once per change. Nothing here is
 * computed: ForeGroundColor is not derived from IsMatch, so changing IsMatch leaves the color as
 * it was, and the code filling a row sets both itself.
 */
using System;
using System.ComponentModel;

namespace FileVerification.Model
{
    public class CheckBillFileDataInfo : INotifyPropertyChanged
    {
        /// <summary>
        /// All string fields start null; this class gives no defaults.
        /// </summary>
        private string _name;

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                // Equals(object, object) treats two nulls as equal, so setting null on a null
                // field raises nothing.
                if (Equals(_name, value))
                {
                    return;
                }
                _name = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(Name)));
            }
        }

        private string _checkBillRelationName;

        public string CheckBillRelationName
        {
            get
            {
                return _checkBillRelationName;
            }
            set
            {
                if (Equals(_checkBillRelationName, value))
                {
                    return;
                }
                _checkBillRelationName = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(CheckBillRelationName)));
            }
        }

        /// <summary>
        /// Starts false, the bool default, until a caller sets it.
        /// </summary>
        private bool _isCheckBillOfBeforeImporting;

        public bool IsCheckBillOfBeforeImporting
        {
            get
            {
                return _isCheckBillOfBeforeImporting;
            }
            set
            {
                // A bool is compared with == directly, with the same early return as the string
                // setters.
                if (_isCheckBillOfBeforeImporting == value)
                {
                    return;
                }
                _isCheckBillOfBeforeImporting = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsCheckBillOfBeforeImporting)));
            }
        }

        private string _content;

        public string Content
        {
            get
            {
                return _content;
            }
            set
            {
                if (Equals(_content, value))
                {
                    return;
                }
                _content = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(Content)));
            }
        }

        private string _contentInFxzb;

        public string ContentInFxzb
        {
            get
            {
                return _contentInFxzb;
            }
            set
            {
                if (Equals(_contentInFxzb, value))
                {
                    return;
                }
                _contentInFxzb = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(ContentInFxzb)));
            }
        }

        /// <summary>
        /// A string rather than a bool, so any text is accepted and no value is checked here.
        /// </summary>
        private string _isMatch;

        public string IsMatch
        {
            get
            {
                return _isMatch;
            }
            set
            {
                if (Equals(_isMatch, value))
                {
                    return;
                }
                _isMatch = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsMatch)));
            }
        }

        /// <summary>
        /// Stored as text, not a Brush; a binding to a Brush property needs a color name or hex
        /// value the Brush converter accepts, e.g. "Red" or "#FF0000".
        /// </summary>
        private string _foreGroundColor;

        public string ForeGroundColor
        {
            get
            {
                return _foreGroundColor;
            }
            set
            {
                if (Equals(_foreGroundColor, value))
                {
                    return;
                }
                _foreGroundColor = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(ForeGroundColor)));
            }
        }

        /// <summary>
        /// Keeps subscribers out of binary serialization of the row.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            // The local copy keeps an unsubscribe on another thread between the test and the call
            // from causing a NullReferenceException.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, eventArgs);
            }
        }
    }
}
