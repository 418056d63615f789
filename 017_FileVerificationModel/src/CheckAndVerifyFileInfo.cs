/*
 * Backs one row of a WPF check list. Each settable property raises PropertyChanged only when its
 * value really changes, so bound views refresh without redundant updates. CheckContentColor is a
 * computed brush derived from CheckResult, which is why setting CheckResult also raises a change
 * for CheckContentColor. A new row starts with a fixed Idx label and the not-checked result, so it
 * shows red until a result is assigned.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;

namespace FileVerification.Model
{
    public class CheckAndVerifyFileInfo : INotifyPropertyChanged
    {
        /// <summary>
        /// Starts with a fixed label rather than null, so a new row has an Idx before anything is
        /// assigned.
        /// </summary>
        private string _idx = "合同条款签章";

        public string Idx
        {
            get
            {
                return _idx;
            }
            set
            {
                // Equals(object, object) handles null on either side, so assigning null to a null
                // field raises no event.
                if (Equals(_idx, value))
                {
                    return;
                }
                _idx = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(Idx)));
            }
        }

        private string _checkContent;

        public string CheckContent
        {
            get
            {
                return _checkContent;
            }
            set
            {
                if (Equals(_checkContent, value))
                {
                    return;
                }
                _checkContent = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(CheckContent)));
            }
        }


        /// <summary>
        /// Starts at the not-checked value, which CheckContentColor maps to red.
        /// </summary>
        private string _checkResult = "未检查";

        public string CheckResult
        {
            get
            {
                return _checkResult;
            }
            set
            {
                if (Equals(_checkResult, value))
                {
                    return;
                }
                _checkResult = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(CheckResult)));
                // CheckContentColor has no setter or backing field, so this second notification is
                // the only way bindings learn that its brush changed.
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(CheckContentColor)));
            }
        }

        private string _errorInfo;

        public string ErrorInfo
        {
            get
            {
                return _errorInfo;
            }
            set
            {
                if (Equals(_errorInfo, value))
                {
                    return;
                }
                _errorInfo = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(ErrorInfo)));
            }
        }

        private string _wordFieldName;

        public string WordFieldName
        {
            get
            {
                return _wordFieldName;
            }
            set
            {
                if (Equals(_wordFieldName, value))
                {
                    return;
                }
                _wordFieldName = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(WordFieldName)));
            }
        }

        /// <summary>
        /// Defaults to Visibility.Visible, the enum's zero value, so the element shows until it is
        /// set otherwise.
        /// </summary>
        private Visibility _isVisibilityLocation;

        public Visibility IsVisibilityLocation
        {
            get
            {
                return _isVisibilityLocation;
            }
            set
            {
                if (_isVisibilityLocation == value)
                {
                    return;
                }
                _isVisibilityLocation = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsVisibilityLocation)));
            }
        }


        public Brush CheckContentColor
        {
            get
            {
                // Exact, case-sensitive string match: "未检查" gives red, "正常" gives green, and null
                // or any other text gives black.
                switch (CheckResult)
                {
                    case "未检查":
                        return Brushes.Red;
                    case "正常":
                        return Brushes.Green;
                    default:
                        return Brushes.Black;
                }
            }
        }

        /// <summary>
        /// The field: target applies NonSerialized to the event's delegate field, so binary
        /// serialization of a row skips its subscribers.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            // Copying to a local before the null test keeps a handler removed on another thread
            // between the test and the call from causing a NullReferenceException.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, eventArgs);
            }
        }
    }
}
