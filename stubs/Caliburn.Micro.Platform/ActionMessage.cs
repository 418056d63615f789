// Stand-in for the Caliburn.Micro WPF platform part: an action that calls a method of the view model
// (the nearest DataContext, from the element it is attached to upwards, visual parent first as Caliburn
// bubbles, that has the method: an element in an item template, or a panel shown in a Frame, reaches the
// models around it) when its trigger fires.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interactivity;

namespace Caliburn.Micro
{
    public class ActionMessage : TriggerAction<FrameworkElement>
    {
        public string MethodName { get; set; }

        /// <summary>Argument texts: $eventArgs, $source, $dataContext, $view, 'text', a number, or an element name;
        /// "$this.Path" or "elementName.Path" gives the value at that property path.</summary>
        public List<string> Parameters { get; } = new List<string>();

        protected override void Invoke(object eventArgs)
        {
            var source = this.AssociatedObject;
            var target = FindTarget(source, this.MethodName, this.Parameters.Count);
            if (target == null || string.IsNullOrEmpty(this.MethodName))
            {
                return;
            }
            var method = Action.FindMethod(target.GetType(), this.MethodName, this.Parameters.Count);
            if (method == null)
            {
                throw new MissingMethodException(target.GetType().FullName, this.MethodName);
            }
            // Each parameter takes the value its text names; one without text takes the element of its name.
            var parameters = method.GetParameters();
            var args = new object[parameters.Length];
            for (var i = 0; i < parameters.Length; i++)
            {
                var text = i < this.Parameters.Count ? this.Parameters[i] : parameters[i].Name;
                args[i] = this.Evaluate(text, source, eventArgs);
            }
            Action.Invoke(target, this.MethodName, FindView(source) as DependencyObject, source, eventArgs, args);
        }

        private static object FindTarget(FrameworkElement source, string methodName, int parameterCount)
        {
            DependencyObject current = source;
            while (current != null)
            {
                var context = (current as FrameworkElement)?.DataContext;
                if (context != null && Action.FindMethod(context.GetType(), methodName, parameterCount) != null)
                {
                    return context;
                }
                current = (current is System.Windows.Media.Visual ? System.Windows.Media.VisualTreeHelper.GetParent(current) : null) ?? LogicalTreeHelper.GetParent(current);
            }
            return source?.DataContext;
        }

        private object Evaluate(string text, FrameworkElement source, object eventArgs)
        {
            var dot = text.IndexOf('.');
            if (dot > 0 && !text.StartsWith("'") && !double.TryParse(text, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out _))
            {
                var head = text.Substring(0, dot);
                object value = head.ToLowerInvariant() == "$this" ? source
                    : (FindView(source) as FrameworkElement)?.FindName(head) ?? source.FindName(head);
                foreach (var name in text.Substring(dot + 1).Split('.'))
                {
                    value = value?.GetType().GetProperty(name)?.GetValue(value);
                }
                return value;
            }
            switch (text.ToLowerInvariant())
            {
                case "$eventargs":
                    return eventArgs;
                case "$source":
                    return source;
                case "$datacontext":
                    return source.DataContext;
                case "$view":
                    return FindView(source);
                case "$this":
                    return source;
            }
            if (text.Length >= 2 && text.StartsWith("'") && text.EndsWith("'"))
            {
                return text.Substring(1, text.Length - 2);
            }
            if (double.TryParse(text, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out _))
            {
                return text;
            }
            var element = (FindView(source) as FrameworkElement)?.FindName(text) ?? source.FindName(text);
            return element == null ? null : DefaultValueOf(element);
        }

        private static object FindView(FrameworkElement source)
        {
            DependencyObject current = source;
            while (current != null)
            {
                if (current is UserControl || current is Window)
                {
                    return current;
                }
                current = LogicalTreeHelper.GetParent(current) ?? System.Windows.Media.VisualTreeHelper.GetParent(current);
            }
            return source;
        }

        private static object DefaultValueOf(object element)
        {
            switch (element)
            {
                case TextBox textBox:
                    return textBox.Text;
                case PasswordBox passwordBox:
                    return passwordBox.Password;
                case ToggleButton toggle:
                    return toggle.IsChecked;
                case Selector selector:
                    return selector.SelectedItem;
                case TextBlock textBlock:
                    return textBlock.Text;
                case FrameworkElement frameworkElement:
                    return frameworkElement.DataContext;
            }
            return element;
        }
    }
}
