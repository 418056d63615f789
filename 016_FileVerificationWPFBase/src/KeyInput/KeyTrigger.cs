using System.Windows;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace FileVerification.WPFBase.KeyInput
{
    /// <summary>
    /// Fires its actions when Key is pressed on the element while exactly Modifiers are held.
    /// </summary>
    public class KeyTrigger : TriggerBase<UIElement>
    {
        public static readonly DependencyProperty KeyProperty =
            DependencyProperty.Register("Key", typeof(Key), typeof(KeyTrigger), new PropertyMetadata(Key.None));

        public static readonly DependencyProperty ModifiersProperty =
            DependencyProperty.Register("Modifiers", typeof(ModifierKeys), typeof(KeyTrigger), new PropertyMetadata(ModifierKeys.None));

        public Key Key
        {
            get { return (Key)GetValue(KeyProperty); }
            set { SetValue(KeyProperty, value); }
        }

        public ModifierKeys Modifiers
        {
            get { return (ModifierKeys)GetValue(ModifiersProperty); }
            set { SetValue(ModifiersProperty, value); }
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            // Pairs with OnDetaching, so a trigger fires only while it is attached.
            AssociatedObject.KeyDown += OnKeyDown;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.KeyDown -= OnKeyDown;
            base.OnDetaching();
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            // A held Alt reports the real key in SystemKey.
            var key = e.Key == Key.System ? e.SystemKey : e.Key;
            // The modifiers must match exactly. With Modifiers = Control, pressing Ctrl+Shift plus
            // Key does not fire.
            if (key == Key && Keyboard.Modifiers == Modifiers)
            {
                // The event is not marked handled, so the key press keeps routing to other
                // handlers.
                InvokeActions(e);
            }
        }
    }
}
