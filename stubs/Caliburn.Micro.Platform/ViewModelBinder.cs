// Stand-in for the Caliburn.Micro WPF platform part: binds a view to its view model. Sets the
// DataContext, attaches the view to the model (IViewAware) and applies the naming conventions: a button
// or menu item named like a model method calls it on Click; an element named like a model property is
// bound to it (ContentControl: View.Model or Content, TextBox/TextBlock: Text, ItemsControl:
// ItemsSource, Selector: SelectedItem to Selected…/Active…/Current…).
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Interactivity;

namespace Caliburn.Micro
{
    public static class ViewModelBinder
    {
        public static void Bind(object viewModel, DependencyObject view, object context)
        {
            if (view is FrameworkElement element)
            {
                element.DataContext = viewModel;
            }
            if (viewModel == null || view == null)
            {
                return;
            }
            // A window the framework generated around a view gets the conventions of the view it holds.
            ApplyConventions(viewModel, View.GetFirstNonGeneratedView(view) as DependencyObject ?? view);
            if (viewModel is IHaveDisplayName && view is Window window
                && window.ReadLocalValue(Window.TitleProperty) == DependencyProperty.UnsetValue
                && BindingOperations.GetBindingBase(window, Window.TitleProperty) == null)
            {
                window.SetBinding(Window.TitleProperty, new Binding(nameof(IHaveDisplayName.DisplayName)) { Mode = BindingMode.TwoWay });
            }
            (viewModel as IViewAware)?.AttachView(view, context);
        }

        private static void ApplyConventions(object viewModel, DependencyObject view)
        {
            var modelType = viewModel.GetType();
            foreach (var element in GetNamedElements(view))
            {
                var name = element.Name;
                // Only buttons and menu items get a method action, always on Click; Caliburn.Micro
                // attaches one to any element named like a method, on that element's default
                // event.
                if (element is ButtonBase || element is MenuItem)
                {
                    var method = modelType.GetMethods(BindingFlags.Public | BindingFlags.Instance).FirstOrDefault(m => m.Name == name);
                    if (method != null)
                    {
                        var trigger = new System.Windows.Interactivity.EventTrigger("Click");
                        trigger.Actions.Add(new ActionMessage { MethodName = name });
                        Interaction.GetTriggers(element).Add(trigger);
                        continue;
                    }
                }
                var property = modelType.GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
                if (property == null)
                {
                    continue;
                }
                BindProperty(element, property, modelType);
            }
        }

        private static void BindProperty(FrameworkElement element, PropertyInfo property, System.Type modelType)
        {
            switch (element)
            {
                case ButtonBase _:
                    return;
                case ContentControl contentControl:
                    var simple = property.PropertyType.IsValueType || property.PropertyType == typeof(string) || typeof(UIElement).IsAssignableFrom(property.PropertyType);
                    TrySetBinding(contentControl, simple ? ContentControl.ContentProperty : View.ModelProperty, property.Name, BindingMode.OneWay);
                    return;
                case TextBox textBox:
                    // Leaves the TextBox's default update on lost focus; Caliburn.Micro updates
                    // the property on every change.
                    TrySetBinding(textBox, TextBox.TextProperty, property.Name, property.CanWrite ? BindingMode.TwoWay : BindingMode.OneWay);
                    return;
                case TextBlock textBlock:
                    TrySetBinding(textBlock, TextBlock.TextProperty, property.Name, BindingMode.OneWay);
                    return;
                case ItemsControl itemsControl:
                    TrySetBinding(itemsControl, ItemsControl.ItemsSourceProperty, property.Name, BindingMode.OneWay);
                    if (itemsControl is Selector selector)
                    {
                        var singular = property.Name.EndsWith("ies") ? property.Name.Substring(0, property.Name.Length - 3) + "y"
                            : property.Name.EndsWith("s") ? property.Name.Substring(0, property.Name.Length - 1) : property.Name;
                        var selected = new[] { "Selected" + singular, "Active" + singular, "Current" + singular }
                            .Select(n => modelType.GetProperty(n, BindingFlags.Public | BindingFlags.Instance))
                            .FirstOrDefault(p => p != null);
                        if (selected != null)
                        {
                            TrySetBinding(selector, Selector.SelectedItemProperty, selected.Name, selected.CanWrite ? BindingMode.TwoWay : BindingMode.OneWay);
                        }
                    }
                    return;
            }
        }

        /// <summary>Binds only where the markup set neither a value nor a binding.</summary>
        private static void TrySetBinding(FrameworkElement element, DependencyProperty dp, string path, BindingMode mode)
        {
            if (element.ReadLocalValue(dp) != DependencyProperty.UnsetValue || BindingOperations.GetBindingBase(element, dp) != null)
            {
                return;
            }
            element.SetBinding(dp, new Binding(path) { Mode = mode });
        }

        /// <summary>The named elements of a view's logical tree, not entering nested user controls or windows.</summary>
        private static IEnumerable<FrameworkElement> GetNamedElements(DependencyObject root)
        {
            var queue = new Queue<DependencyObject>();
            queue.Enqueue(root);
            while (queue.Count > 0)
            {
                var current = queue.Dequeue();
                if (current != root && current is FrameworkElement named && !string.IsNullOrEmpty(named.Name))
                {
                    yield return named;
                }
                if (current != root && (current is UserControl || current is Window))
                {
                    continue;
                }
                foreach (var child in LogicalTreeHelper.GetChildren(current).OfType<DependencyObject>())
                {
                    queue.Enqueue(child);
                }
            }
        }
    }
}
