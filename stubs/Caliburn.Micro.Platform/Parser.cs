// Stand-in for the Caliburn.Micro WPF platform part: parses Message.Attach texts such as
// "[Event Click] = [Action Save($eventArgs, 'x')]; Cancel" into triggers with ActionMessages.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Controls;
using System.Windows.Interactivity;

namespace Caliburn.Micro
{
    public static class Parser
    {
        private static readonly Regex TriggerPlusMessage = new Regex(@"^\s*(\[[^\]]*\])\s*=\s*(.+)$");

        /// <summary>Makes the trigger for a trigger text ("[Event Name]"); null text gives the element's default trigger.</summary>
        public static Func<DependencyObject, string, System.Windows.Interactivity.TriggerBase> CreateTrigger = (target, triggerText) =>
        {
            if (triggerText == null)
            {
                return new System.Windows.Interactivity.EventTrigger(DefaultEventName(target));
            }
            var parts = triggerText.Replace("[", string.Empty).Replace("]", string.Empty)
                .Split(new char[0], StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 2 && parts[0] == "Event")
            {
                return new System.Windows.Interactivity.EventTrigger(parts[1]);
            }
            throw new FormatException("Unknown trigger: " + triggerText);
        };

        /// <summary>Makes the action for a message text ("[Action Name(args)]" or "Name(args)").</summary>
        public static Func<DependencyObject, string, System.Windows.Interactivity.TriggerAction> CreateMessage = (target, messageText) =>
        {
            var text = messageText.Trim();
            if (text.StartsWith("["))
            {
                text = text.Trim('[', ']').Trim();
                if (text.StartsWith("Action "))
                {
                    text = text.Substring("Action ".Length).Trim();
                }
            }
            var message = new ActionMessage();
            var open = text.IndexOf('(');
            if (open < 0)
            {
                message.MethodName = text;
                return message;
            }
            message.MethodName = text.Substring(0, open).Trim();
            var args = text.Substring(open + 1).TrimEnd().TrimEnd(')');
            // Splits on every comma, quoted ones too; Caliburn.Micro keeps 'a, b' as one argument.
            message.Parameters.AddRange(args.Split(',').Select(a => a.Trim()).Where(a => a.Length > 0));
            return message;
        };

        /// <summary>Parses the whole text, messages separated by ';', each with its trigger.</summary>
        public static IEnumerable<System.Windows.Interactivity.TriggerBase> Parse(DependencyObject target, string text)
        {
            var triggers = new List<System.Windows.Interactivity.TriggerBase>();
            if (string.IsNullOrWhiteSpace(text))
            {
                return triggers;
            }
            // Splits on every ';', even inside quotes; Caliburn.Micro skips separators inside
            // quotes.
            foreach (var messageText in text.Split(';').Where(m => !string.IsNullOrWhiteSpace(m)))
            {
                var match = TriggerPlusMessage.Match(messageText);
                var trigger = CreateTrigger(target, match.Success ? match.Groups[1].Value : null);
                trigger.Actions.Add(CreateMessage(target, match.Success ? match.Groups[2].Value : messageText));
                triggers.Add(trigger);
            }
            return triggers;
        }

        private static string DefaultEventName(DependencyObject target)
        {
            switch (target)
            {
                case ButtonBase _:
                case MenuItem _:
                    return "Click";
                case TextBox _:
                    return "TextChanged";
                case Selector _:
                    return "SelectionChanged";
                default:
                    return "MouseLeftButtonUp";
            }
        }
    }
}
