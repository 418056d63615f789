// Stand-in for the Caliburn.Micro WPF platform part: the WPF side of Caliburn.Micro.Core's
// IPlatformProvider (UI thread, view load events, closing a screen's window).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace Caliburn.Micro
{
    public class XamlPlatformProvider : IPlatformProvider
    {
        private readonly Dispatcher dispatcher;

        public XamlPlatformProvider()
        {
            this.dispatcher = Application.Current?.Dispatcher ?? Dispatcher.CurrentDispatcher;
        }

        public bool InDesignMode => System.ComponentModel.DesignerProperties.GetIsInDesignMode(new DependencyObject());

        public bool PropertyChangeNotificationsOnUIThread => true;

        public void BeginOnUIThread(System.Action action)
        {
            this.dispatcher.BeginInvoke(action);
        }

        public Task OnUIThreadAsync(Func<Task> action)
        {
            if (this.dispatcher.CheckAccess())
            {
                return action();
            }
            return this.dispatcher.InvokeAsync(action).Task.Unwrap();
        }

        public void OnUIThread(System.Action action)
        {
            if (this.dispatcher.CheckAccess())
            {
                action();
            }
            else
            {
                this.dispatcher.Invoke(action);
            }
        }

        public object GetFirstNonGeneratedView(object view) => View.GetFirstNonGeneratedView(view);

        public void ExecuteOnFirstLoad(object view, Action<object> handler)
        {
            if (!(view is FrameworkElement element))
            {
                return;
            }
            if (element.IsLoaded)
            {
                handler(element);
                return;
            }
            RoutedEventHandler loaded = null;
            loaded = (s, e) =>
            {
                element.Loaded -= loaded;
                handler(element);
            };
            element.Loaded += loaded;
        }

        public void ExecuteOnLayoutUpdated(object view, Action<object> handler)
        {
            if (!(view is FrameworkElement element))
            {
                return;
            }
            EventHandler updated = null;
            updated = (s, e) =>
            {
                element.LayoutUpdated -= updated;
                handler(element);
            };
            element.LayoutUpdated += updated;
        }

        /// <summary>Closes a screen: through its conductor when it has one, else by closing its view when that
        /// is a window (setting DialogResult when it was shown as a dialog); a view inside another window
        /// (a tab, a content control) is left open.</summary>
        public Func<CancellationToken, Task> GetViewCloseAction(object viewModel, ICollection<object> views, bool? dialogResult)
        {
            if (viewModel is IChild child && child.Parent is IConductor conductor)
            {
                return ct => conductor.CloseItemAsync(viewModel, ct);
            }
            foreach (var view in views ?? Enumerable.Empty<object>())
            {
                // Only a Window is closed here. Caliburn.Micro closes any view that has a Close
                // method, or an IsOpen property that it sets to false, such as a Popup.
                if (!(view is Window window))
                {
                    continue;
                }
                return ct =>
                {
                    if (dialogResult != null && WindowManager.IsDialog(window))
                    {
                        window.DialogResult = dialogResult;
                    }
                    else
                    {
                        window.Close();
                    }
                    return Task.CompletedTask;
                };
            }
            return ct => Task.CompletedTask;
        }
    }
}
