// Stand-in for the Caliburn.Micro WPF platform part: View attached properties. View.Model on a
// ContentControl shows the located, bound view of the model as its content.
using System.Windows;
using System.Windows.Controls;

namespace Caliburn.Micro
{
    public static class View
    {
        public static readonly DependencyProperty ModelProperty = DependencyProperty.RegisterAttached(
            "Model", typeof(object), typeof(View), new PropertyMetadata(null, OnModelChanged));

        public static readonly DependencyProperty ContextProperty = DependencyProperty.RegisterAttached(
            "Context", typeof(object), typeof(View), new PropertyMetadata(null, OnContextChanged));

        /// <summary>Marks a window the framework made to host a view that is no window itself.</summary>
        public static readonly DependencyProperty IsGeneratedProperty = DependencyProperty.RegisterAttached(
            "IsGenerated", typeof(bool), typeof(View), new PropertyMetadata(false));

        public static object GetModel(DependencyObject d) => d.GetValue(ModelProperty);

        public static void SetModel(DependencyObject d, object value) => d.SetValue(ModelProperty, value);

        public static object GetContext(DependencyObject d) => d.GetValue(ContextProperty);

        public static void SetContext(DependencyObject d, object value) => d.SetValue(ContextProperty, value);

        public static bool GetIsGenerated(DependencyObject d) => (bool)d.GetValue(IsGeneratedProperty);

        public static void SetIsGenerated(DependencyObject d, bool value) => d.SetValue(IsGeneratedProperty, value);

        /// <summary>Returns the view itself, or the content of a window the framework generated for it.</summary>
        public static object GetFirstNonGeneratedView(object view)
        {
            if (view is DependencyObject d && GetIsGenerated(d) && view is ContentControl host)
            {
                return host.Content;
            }
            return view;
        }

        private static void OnModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue == e.NewValue)
            {
                return;
            }
            Show(d, e.NewValue, GetContext(d));
        }

        private static void OnContextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var model = GetModel(d);
            if (model != null && e.OldValue != e.NewValue)
            {
                Show(d, model, e.NewValue);
            }
        }

        private static void Show(DependencyObject host, object model, object context)
        {
            var contentControl = host as ContentControl;
            if (contentControl == null)
            {
                return;
            }
            if (model == null)
            {
                contentControl.Content = null;
                return;
            }
            var view = ViewLocator.LocateForModel(model, host, context);
            ViewModelBinder.Bind(model, view, context);
            contentControl.Content = view;
        }
    }
}
