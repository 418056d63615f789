/*
 * Finds windows and elements in the WPF trees and strips event handlers through reflection.
 * GetTopWindow asks User32 for the foreground window handle and, when one exists, picks a window
 * from the application's own open windows, preferring a focused or active one. The two ClearEvent
 * overloads read private handler stores, one for Component events kept in an EventHandlerList and
 * one for routed events kept in a UIElement's handler store, and detach the handlers they find.
 * The remaining extensions walk content, decorator, items and panel children downward, or visual
 * parents upward, to collect or locate elements of a given type.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using FileVerification.WPFBase.UserControls;

namespace FileVerification.WPFBase
{
    public static class ControlHelper
    {
        [DllImport("User32.dll", ExactSpelling = true, CharSet = CharSet.Auto)]
        private static extern IntPtr GetForegroundWindow();

        /// <summary>
        /// Serializes the scan over Application.Current.Windows among callers of
        /// GetNativeForegroundWindow.
        /// </summary>
        private static object _locker = new object();

        /// <summary>
        /// Returns the first visible, undisposed window that is focused or active. Failing that, it
        /// returns the first FrmLoading among the visible ones, then the last visible one, or null
        /// if none is visible. For windows A (hidden), B and C with none active, it returns C
        /// unless B or C is a FrmLoading.
        /// </summary>
        private static Window GetNativeForegroundWindow(IntPtr foregroundWindowHwnd)
        {
            try
            {
                List<Window> ws = new List<Window>();
                lock (_locker)
                {
                    // ToArray takes a snapshot so the loop does not enumerate the live window
                    // collection.
                    var windows = Application.Current.Windows.OfType<Window>().ToArray();
                    foreach (var window in windows)
                    {
                        var changedPresentation = PresentationSource.FromVisual(window);
                        // Skip windows that are disposed or not visible
                        if (changedPresentation == null || changedPresentation.IsDisposed || !window.IsVisible)
                            continue;
                        if (window.IsFocused || window.IsActive)
                            return window;
                        else
                            ws.Add(window);
                    }
                    //遍历未找到时
                    Window w = ws.FirstOrDefault(x => x is UserControls.FrmLoading);
                    return w != null ? w : ws.Count == 0 ? null : ws[ws.Count - 1];
                }
            }
            catch
            {
                // Any exception during the scan falls back to the application's main window.
                return Application.Current.MainWindow;
            }
        }

        public static Window GetTopWindow()
        {
            var foregroundWindowHwnd = GetForegroundWindow();
            // A zero handle means no window currently has the foreground, so the main window is
            // used without scanning.
            if (foregroundWindowHwnd == IntPtr.Zero)
            {
                return Application.Current.MainWindow;
            }
            return GetNativeForegroundWindow(foregroundWindowHwnd);
        }

        /// <summary>
        /// Removes every handler of a Component event by reaching its private handler list. A null
        /// control or empty name returns at once. Nothing happens when the Events property, the key
        /// field, the event or any stored delegate cannot be found.
        /// </summary>
        public static void ClearEvent(this Component control, string eventname)
        {
            if (control == null)
                return;
            if (string.IsNullOrEmpty(eventname))
                return;

            const BindingFlags staticBinding = BindingFlags.Static | BindingFlags.NonPublic;

            const BindingFlags multicastFlags = BindingFlags.NonPublic
                | BindingFlags.Public
                | BindingFlags.Instance
                | BindingFlags.Static;

            Type controlType = control.GetType();
            Delegate eventDelegate = null;
            EventInfo eventInfo = null;

            // GetField with these flags sees only fields declared on the type inspected, so a key
            // declared by a base class is found only when the loop reaches that base.
            for (; controlType != null; controlType = controlType.BaseType)
            {
                var f1 = controlType.GetProperty("Events", multicastFlags);
                if (f1 != null)
                {
                    var eventHandlerList = (EventHandlerList)f1.GetValue(control, null);
                    // The key field name is tried in two forms: for "Click" it looks for
                    // EventClick, then ClickEvent.
                    FieldInfo eventKeyField = controlType.GetField("Event" + eventname, staticBinding);
                    if (eventKeyField == null)
                    {
                        eventKeyField = controlType.GetField(eventname + "Event", staticBinding);
                    }
                    if (eventKeyField != null)
                    {
                        // The key is a static field, so GetValue ignores the instance passed to
                        // it, and the key indexes the EventHandlerList to get the combined
                        // delegate.
                        eventDelegate = eventHandlerList[eventKeyField.GetValue(control)];
                        eventInfo = controlType.GetEvent(eventname);
                    }
                    // Stops at the first level where both the delegate and the event metadata were
                    // found; otherwise the search continues into the next base type.
                    if (eventDelegate != null && eventInfo != null)
                        break;
                }
            }

            if (eventDelegate != null && eventInfo != null)
            {
                // Each entry of the invocation list is detached in turn through the public event
                // accessor, which empties the event.
                foreach (var handler in eventDelegate.GetInvocationList())
                    eventInfo.RemoveEventHandler(control, handler);
            }
        }

        /// <summary>
        /// Reads the element's non-public EventHandlersStore; a null store ends the call with
        /// nothing removed.
        /// </summary>
        public static void ClearEvent(this UIElement element, RoutedEvent routedEvent)
        {
            if (element == null)
                return;
            if (routedEvent == null)
                return;
            Object o = typeof(UIElement).GetProperty("EventHandlersStore", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(element, null);
            if (o == null)
                return;
            // GetRoutedEventHandlers returns only the handlers registered for this routed event,
            // so handlers for other events on the same element stay attached.
            MethodInfo miGetRoutedEventHandlers = o.GetType().GetMethod("GetRoutedEventHandlers", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            RoutedEventHandlerInfo[] handlers = (RoutedEventHandlerInfo[])miGetRoutedEventHandlers.Invoke(o, new Object[] { routedEvent });
            if (handlers != null)
            {
                foreach (RoutedEventHandlerInfo handler in handlers)
                    element.RemoveHandler(routedEvent, handler.Handler);
            }
        }


        /// <summary>
        /// 查找该控件内所有指定类型控件
        /// </summary>
        public static List<T> FindChildControls<T>(this UIElement parent) where T : UIElement
        {
            // Searches depth-first through ContentControl.Content, Decorator.Child,
            // ItemsControl.Items and Panel.Children, adding each match before its own descendants.
            // A null parent, or content that is not a UIElement, yields an empty list, which ends
            // the recursion. For a StackPanel holding a Border around a Button,
            // FindChildControls<Button> finds the Button through the Decorator branch.
            List<T> list = new List<T>();
            if (parent == null)
                return list;
            //when ContentControl
            if (parent is ContentControl && (parent as ContentControl).Content is T)
            {
                list.Add((parent as ContentControl).Content as T);
            }
            if (parent is ContentControl)
            {
                list.AddRange(FindChildControls<T>((parent as ContentControl).Content as UIElement));
            }

            if (parent is Decorator && (parent as Decorator).Child is T)
            {
                list.Add((parent as Decorator).Child as T);
            }
            if (parent is Decorator)
            {
                list.AddRange(FindChildControls<T>((parent as Decorator).Child as UIElement));
            }
            //When parent type use ItemsControl
            if (parent is ItemsControl)
            {
                // Items that are plain data objects rather than UIElements are neither added nor
                // searched.
                foreach (var item in (parent as ItemsControl).Items)
                {
                    if (item is T)
                        list.Add(item as T);
                    if (item is UIElement)
                        list.AddRange(FindChildControls<T>(item as UIElement));
                }
            }
            //When parent type use Panel
            if (parent is Panel)
            {
                foreach (UIElement item in (parent as Panel).Children)
                {
                    if (item is T)
                        list.Add(item as T);
                    list.AddRange(FindChildControls<T>(item as UIElement));
                }
            }
            return list;
        }

        /// <summary>
        /// 找到父元素
        /// </summary>
        public static T FindVisualParent<T>(this DependencyObject reference) where T : class
        {
            // Recurses up the visual tree and returns the nearest ancestor assignable to T, never
            // reference itself, or null once the root is passed.
            var parent = VisualTreeHelper.GetParent(reference);
            if (parent == null)
                return null;
            if (parent is T)
                return parent as T;
            return FindVisualParent<T>(parent);
        }

        /// <summary>
        /// 所有子元素
        /// </summary>
        public static List<T> FindVisualChildren<T>(DependencyObject reference) where T : UIElement
        {
            List<T> list = new List<T>();
            // Pre-order depth-first walk: each matching child is added before the matches inside
            // it, and the reference itself is never included.
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(reference); i++)
            {
                var child = VisualTreeHelper.GetChild(reference, i);
                if (child != null && child is T)
                {
                    list.Add(child as T);
                }
                list.AddRange(FindVisualChildren<T>(child));
            }
            return list;
        }

        public static T GetParent<T>(this DependencyObject child) where T : DependencyObject
        {
            // Iterative form of the same upward search: the loop stops at the first ancestor that
            // casts to T or when the visual parent becomes null.
            T parent = null;
            var dependencyObject = VisualTreeHelper.GetParent(child);
            while (dependencyObject != null && parent == null)
            {
                parent = dependencyObject as T;
                dependencyObject = VisualTreeHelper.GetParent(dependencyObject);
            }
            return parent;
        }

        public static Window GetVisibleWindow(this DependencyObject child)
        {
            // Tries the window hosting the element first. If that window is missing or not
            // Visible, it climbs visual parents and returns the first Window whose Visibility is
            // Visible, or null.
            var window = Window.GetWindow(child);
            if (window != null && window.Visibility == Visibility.Visible)
                return window;
            var dependencyObject = VisualTreeHelper.GetParent(child);
            Window w = null;
            while (dependencyObject != null && w == null)
            {
                w = dependencyObject as Window;
                // A hidden or collapsed Window is discarded so the loop keeps climbing.
                if (w != null && w.Visibility != Visibility.Visible)
                    w = null;
                dependencyObject = VisualTreeHelper.GetParent(dependencyObject);
            }
            return w;
        }
    }
}
