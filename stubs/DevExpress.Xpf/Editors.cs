// Stand-in for DevExpress.Xpf.Editors (not served): TextEdit is a WPF TextBox, ButtonEdit a TextBox
// with a button beside it that raises DefaultButtonClick. EditValue (a dependency property) follows
// the text and raises EditValueChanged when it changes; when the box lets the focus go, Validate is
// raised: a valid value is written to EditValue's binding, an invalid one is put back to the bound
// value with the error as tool tip. Masks and the edit settings are held only.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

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

    public class EditValueChangedEventArgs : RoutedEventArgs { }
    public delegate void EditValueChangedEventHandler(object sender, EditValueChangedEventArgs e);

    public class BaseEdit : ContentControl
    {
        public static readonly DependencyProperty EditValueProperty = DependencyProperty.Register(nameof(EditValue),
            typeof(object), typeof(BaseEdit), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                (d, e) => ((BaseEdit)d).EditValueChanged?.Invoke(d, new EditValueChangedEventArgs())));
        public object EditValue { get => GetValue(EditValueProperty); set => SetValue(EditValueProperty, value); }
        public event ValidationEventHandler Validate;
        public event EditValueChangedEventHandler EditValueChanged;

        /// <summary>Ends an edit: raises Validate, then writes a valid value to the binding or puts an invalid one back.</summary>
        internal bool EndEdit()
        {
            var e = new ValidationEventArgs { Value = EditValue };
            Validate?.Invoke(this, e);
            var binding = GetBindingExpression(EditValueProperty);
            ToolTip = e.IsValid ? null : e.ErrorContent;
            if (e.IsValid)
                binding?.UpdateSource();
            else
                binding?.UpdateTarget();
            return e.IsValid;
        }
    }

    public class TextEdit : BaseEdit
    {
        /// <summary>Set by the grid cell that holds the editor: answers whether the edit is refused.</summary>
        internal Func<bool> Starting;
        /// <summary>Set by the grid cell that holds the editor: told when a valid value was written.</summary>
        internal Action Ended;
        bool editing;

        public TextEdit()
        {
            var box = new TextBox();
            box.SetBinding(TextBox.TextProperty, new Binding(nameof(EditValue))
            {
                Source = this,
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
            });
            box.GotKeyboardFocus += (s, e) =>
            {
                box.IsReadOnly = Starting?.Invoke() ?? false;
                editing = !box.IsReadOnly;
            };
            box.LostKeyboardFocus += (s, e) =>
            {
                if (editing && EndEdit())
                    Ended?.Invoke();
                editing = false;
            };
            Content = Layout(box);
        }

        internal virtual UIElement Layout(TextBox box) => box;
    }

    public class ButtonEdit : TextEdit
    {
        public event RoutedEventHandler DefaultButtonClick;

        internal override UIElement Layout(TextBox box)
        {
            var button = new Button { Content = "…" };
            button.Click += (s, e) => DefaultButtonClick?.Invoke(this, e);
            DockPanel.SetDock(button, Dock.Right);
            return new DockPanel { Children = { button, box } };
        }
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
