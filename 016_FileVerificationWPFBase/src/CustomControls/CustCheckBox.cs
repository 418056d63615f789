/*
 * Shows one WPF CheckBox and maps its state to one of two strings passed to the constructor: index
 * 1 when checked and index 0 when unchecked. The CheckValue dependency property and the box are
 * kept in step in both directions. isSettingValue and isSettingCheckBox stop each side's update
 * from echoing back to the other. Only a change made through the box sets isChangedByUser, so the
 * property callback raises the bubbling CheckValueChange event for user toggles and not for values
 * set from code.
 */
namespace FileVerification.WPFBase.CustomControls
{
    using System.Windows;
    using System.Windows.Controls;

    public class CustCheckBox : UserControl
    {
        public static readonly DependencyProperty CheckValueProperty;
        public static readonly System.Windows.RoutedEvent CheckValueChangeEvent;
        /// <summary>
        /// Index 0 is the unchecked value and index 1 the checked value, so the array needs at
        /// least two entries before the box is toggled or CheckValue is set to a non-null value.
        /// </summary>
        public string[] _valueValues;
        public System.Windows.Controls.CheckBox _checkBox;

        public string CheckValue
        {
            get
            {
                return this.GetValue(CheckValueProperty)?.ToString();
            }
            set
            {
                base.SetValue(CheckValueProperty, value);
            }
        }

        static CustCheckBox()
        {
            CheckValueProperty = DependencyProperty.Register(nameof(CheckValue), typeof(string), typeof(CustCheckBox), new PropertyMetadata(new PropertyChangedCallback(OnCheckValueChanged)));
            CheckValueChangeEvent = EventManager.RegisterRoutedEvent("CheckValueChange", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(CustCheckBox));
        }

        public CustCheckBox(string[] checkValueList)
        {
            this._valueValues = checkValueList;
            Border child = new Border();
            var wrapPanel = new System.Windows.Controls.WrapPanel();
            child.Child = wrapPanel;
            base.AddChild(child);
            
            this._checkBox = new System.Windows.Controls.CheckBox();
            this._checkBox.Checked += CheckBox_Changed;
            this._checkBox.Unchecked += CheckBox_Changed;
            // The enabled state is read once here, and this class never updates it afterwards.
            this._checkBox.IsEnabled = this.IsEnabled;
            wrapPanel.Children.Add(this._checkBox);
        }

        /// <summary>
        /// Static, so one lock is shared by every instance of this control.
        /// </summary>
        private static object syncRoot = new object();
        private bool isSettingValue;
        private bool isSettingCheckBox;
        private bool isChangedByUser;

        private static void OnCheckValueChanged(DependencyObject a, DependencyPropertyChangedEventArgs b)
        {
            CustCheckBox c = a as CustCheckBox;
            lock (syncRoot)
            {
                // A null CheckValue leaves the box as it is. Otherwise only an exact match checks
                // it: with values {"N","Y"}, "Y" checks the box and both "N" and "x" uncheck it.
                if (!c.isSettingValue && c.CheckValue != null)
                {
                    c.isSettingCheckBox = true;
                    c._checkBox.IsChecked = c.CheckValue == c._valueValues[1];
                    c.isSettingCheckBox = false;
                }
                // The flag is cleared before the event is raised, so a later change from code does
                // not raise it again.
                if (c.isChangedByUser)
                {
                    c.isChangedByUser = false;
                    c.RaiseEvent(new System.Windows.RoutedEventArgs(CheckValueChangeEvent, c));
                }
            }
        }

        private void CheckBox_Changed(object a, System.Windows.RoutedEventArgs b)
        {
            // Checked and Unchecked events caused by OnCheckValueChanged setting IsChecked are
            // ignored here.
            if (!this.isSettingCheckBox)
            {
                if (!this.isChangedByUser)
                {
                    this.isChangedByUser = true;
                }
                // An indeterminate (null) IsChecked matches neither branch and leaves CheckValue
                // unchanged.
                if ((a as System.Windows.Controls.CheckBox).IsChecked == true)
                {
                    this.isSettingValue = true;
                    this.CheckValue = this._valueValues[1];
                    this.isSettingValue = false;
                }
                else if ((a as System.Windows.Controls.CheckBox).IsChecked == false)
                {
                    this.isSettingValue = true;
                    this.CheckValue = this._valueValues[0];
                    this.isSettingValue = false;
                }
            }
        }
    }
}
