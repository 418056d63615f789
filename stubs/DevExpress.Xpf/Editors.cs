// Stand-in for DevExpress.Xpf.Editors (not served): text editors as plain WPF controls. Members hold
// values only.
using System.Windows;
using System.Windows.Controls;

namespace DevExpress.Xpf.Editors
{
    public enum MaskType { None, Simple, RegEx, Numeric, DateTime }

    public class ValidationEventArgs : RoutedEventArgs
    {
        public object Value { get; set; }
        public bool IsValid { get; set; } = true;
        public object ErrorContent { get; set; }
    }
    public delegate void ValidationEventHandler(object sender, ValidationEventArgs e);

    public class EditValueChangedEventArgs : RoutedEventArgs
    {
        public object OldValue { get; set; }
        public object NewValue { get; set; }
    }
    public delegate void EditValueChangedEventHandler(object sender, EditValueChangedEventArgs e);

    public class BaseEdit : Control
    {
        public object EditValue { get; set; }
        public bool IsReadOnly { get; set; }
        public event ValidationEventHandler Validate;
        public event EditValueChangedEventHandler EditValueChanged;
    }

    public class TextEdit : BaseEdit
    {
        public string Text { get => EditValue as string; set => EditValue = value; }
        public MaskType MaskType { get; set; }
        public string Mask { get; set; }
        public void SelectAll() { }
    }

    public class ButtonEdit : TextEdit
    {
        public event RoutedEventHandler DefaultButtonClick;
    }
}

namespace DevExpress.Xpf.Editors.Settings
{
    public enum EditSettingsHorizontalAlignment { Default, Left, Right, Center, Stretch }

    public class BaseEditSettings : DependencyObject
    {
        public EditSettingsHorizontalAlignment HorizontalContentAlignment { get; set; }
    }

    public class TextEditSettings : BaseEditSettings
    {
        public bool AcceptsReturn { get; set; }
        public bool MaskUseAsDisplayFormat { get; set; }
        public int MaxLength { get; set; }
        public TextWrapping TextWrapping { get; set; }
        public MaskType MaskType { get; set; }
        public string Mask { get; set; }
    }
}
