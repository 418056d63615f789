// Stand-in for the Caliburn.Micro WPF platform part: shows view models in windows. The view is found by
// ViewLocator and bound by ViewModelBinder; a view that is no window is wrapped in one. The model is
// activated when shown, asked (IGuardClose) before its window closes and deactivated after.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Caliburn.Micro
{
    public interface IWindowManager
    {
        bool? ShowDialog(object rootModel, object context = null, IDictionary<string, object> settings = null);

        void ShowWindow(object rootModel, object context = null, IDictionary<string, object> configuration = null);
    }

    public class WindowManager : IWindowManager
    {
        private static readonly DependencyProperty IsDialogProperty = DependencyProperty.RegisterAttached(
            "IsDialog", typeof(bool), typeof(WindowManager), new PropertyMetadata(false));

        internal static bool IsDialog(Window window) => (bool)window.GetValue(IsDialogProperty);

        public virtual bool? ShowDialog(object rootModel, object context = null, IDictionary<string, object> settings = null)
        {
            var window = this.CreateWindow(rootModel, true, context, settings);
            return window.ShowDialog();
        }

        public virtual void ShowWindow(object rootModel, object context = null, IDictionary<string, object> configuration = null)
        {
            var window = this.CreateWindow(rootModel, false, context, configuration);
            window.Show();
        }

        protected virtual Window CreateWindow(object rootModel, bool isDialog, object context, IDictionary<string, object> settings)
        {
            var view = this.EnsureWindow(rootModel, ViewLocator.LocateForModel(rootModel, null, context), isDialog);
            ViewModelBinder.Bind(rootModel, view, context);
            if (rootModel is IHaveDisplayName && View.GetIsGenerated(view)
                && BindingOperations.GetBindingBase(view, Window.TitleProperty) == null)
            {
                view.SetBinding(Window.TitleProperty, new Binding(nameof(IHaveDisplayName.DisplayName)) { Mode = BindingMode.TwoWay });
            }
            ApplySettings(view, settings);
            view.SetValue(IsDialogProperty, isDialog);
            Conduct(rootModel, view);
            return view;
        }

        protected virtual Window EnsureWindow(object model, object view, bool isDialog)
        {
            var window = view as Window;
            if (window == null)
            {
                window = new Window
                {
                    Content = view,
                    SizeToContent = SizeToContent.WidthAndHeight,
                };
                View.SetIsGenerated(window, true);
                var owner = InferOwnerOf(window);
                if (owner != null)
                {
                    window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                    window.Owner = owner;
                }
                else
                {
                    window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                }
            }
            else if (isDialog && window.Owner == null)
            {
                var owner = InferOwnerOf(window);
                if (owner != null)
                {
                    window.Owner = owner;
                }
            }
            return window;
        }

        /// <summary>The active window of the application, if any other than the given one.</summary>
        protected virtual Window InferOwnerOf(Window window)
        {
            var application = Application.Current;
            if (application == null)
            {
                return null;
            }
            var active = application.Windows.OfType<Window>().FirstOrDefault(w => w.IsActive)
                ?? (application.MainWindow != null && application.MainWindow.IsVisible ? application.MainWindow : null);
            return active == window ? null : active;
        }

        /// <summary>Sets each named window property to the given value (e.g. "Width" = 1200, "ShowInTaskbar" = true).</summary>
        private static void ApplySettings(Window window, IDictionary<string, object> settings)
        {
            if (settings == null)
            {
                return;
            }
            var type = window.GetType();
            foreach (var pair in settings)
            {
                var property = type.GetProperty(pair.Key);
                if (property == null || !property.CanWrite)
                {
                    continue;
                }
                var value = pair.Value;
                // Converts a value of another type, where Caliburn.Micro sets the value as given,
                // so a mismatch throws there.
                if (value != null && !property.PropertyType.IsInstanceOfType(value))
                {
                    var converter = TypeDescriptor.GetConverter(property.PropertyType);
                    value = converter.CanConvertFrom(value.GetType())
                        ? converter.ConvertFrom(value)
                        : Convert.ChangeType(value, property.PropertyType, System.Globalization.CultureInfo.InvariantCulture);
                }
                property.SetValue(window, value, null);
            }
        }

        /// <summary>Activates the model now, asks it before the window closes, deactivates it after.</summary>
        private static void Conduct(object model, Window view)
        {
            (model as IActivate)?.ActivateAsync();
            // Deactivating the model never closes this window, unlike Caliburn.Micro's window
            // conductor, which closes it.
            var closingFromModel = false;
            view.Closing += async (s, e) =>
            {
                if (e.Cancel || closingFromModel || !(model is IGuardClose guard))
                {
                    return;
                }
                var canClose = guard.CanCloseAsync();
                if (canClose.IsCompleted)
                {
                    e.Cancel = !canClose.Result;
                    return;
                }
                e.Cancel = true;
                if (await canClose)
                {
                    closingFromModel = true;
                    view.Close();
                }
            };
            view.Closed += (s, e) =>
            {
                (model as IDeactivate)?.DeactivateAsync(true);
            };
        }
    }
}
