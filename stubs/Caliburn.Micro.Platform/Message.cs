// Stand-in for the Caliburn.Micro WPF platform part: the Message.Attach attached property, which adds
// the triggers parsed from its text to the element (e.g. cal:Message.Attach="[Event Click] = [Action Save]").
using System.Windows;
using System.Windows.Interactivity;

namespace Caliburn.Micro
{
    public static class Message
    {
        public static readonly DependencyProperty AttachProperty = DependencyProperty.RegisterAttached(
            "Attach", typeof(string), typeof(Message), new PropertyMetadata(null, OnAttachChanged));

        private static readonly DependencyProperty MessageTriggersProperty = DependencyProperty.RegisterAttached(
            "MessageTriggers", typeof(System.Windows.Interactivity.TriggerBase[]), typeof(Message), new PropertyMetadata(null));

        public static string GetAttach(DependencyObject d) => (string)d.GetValue(AttachProperty);

        public static void SetAttach(DependencyObject d, string value) => d.SetValue(AttachProperty, value);

        private static void OnAttachChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var triggers = Interaction.GetTriggers(d);
            if (d.GetValue(MessageTriggersProperty) is System.Windows.Interactivity.TriggerBase[] old)
            {
                foreach (var trigger in old)
                {
                    triggers.Remove(trigger);
                }
            }
            var parsed = new System.Collections.Generic.List<System.Windows.Interactivity.TriggerBase>(Parser.Parse(d, (string)e.NewValue));
            foreach (var trigger in parsed)
            {
                triggers.Add(trigger);
            }
            d.SetValue(MessageTriggersProperty, parsed.ToArray());
        }
    }
}
