// Stand-in for the Caliburn.Micro WPF platform part: finds and creates the view for a view model by
// naming convention (…ViewModel -> …View, in the same namespace, in the namespace with the view-model
// sub-namespace replaced by the views one, or in a namespace added with AddDefaultTypeMapping).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Caliburn.Micro
{
    public static class ViewLocator
    {
        private static readonly List<string> DefaultNamespaces = new List<string>();
        private static TypeMappingConfiguration configuration = new TypeMappingConfiguration();

        /// <summary>Finds the view type for a model type: (modelType, displayLocation, context) -> view type or null.</summary>
        public static Func<Type, DependencyObject, object, Type> LocateTypeForModelType = DefaultLocateTypeForModelType;

        /// <summary>Creates an instance of a view type.</summary>
        public static Func<Type, UIElement> GetOrCreateViewType = DefaultGetOrCreateViewType;

        /// <summary>Finds and creates the view for a model type.</summary>
        public static Func<Type, DependencyObject, object, UIElement> LocateForModelType = (modelType, displayLocation, context) =>
        {
            var viewType = LocateTypeForModelType(modelType, displayLocation, context);
            return viewType == null
                ? new TextBlock { Text = "Cannot find view for " + modelType + "." }
                : GetOrCreateViewType(viewType);
        };

        /// <summary>Finds the view for a model: its cached view when that stands nowhere, else a new one.</summary>
        public static Func<object, DependencyObject, object, UIElement> LocateForModel = (model, displayLocation, context) =>
        {
            if (model is IViewAware viewAware && viewAware.GetView(context) is UIElement cached
                && !(cached is Window) && LogicalTreeHelper.GetParent(cached) == null && VisualTreeHelper.GetParent(cached) == null)
            {
                return cached;
            }
            return LocateForModelType(model.GetType(), displayLocation, context);
        };

        public static void ConfigureTypeMappings(TypeMappingConfiguration config)
        {
            configuration = config;
        }

        /// <summary>Adds a namespace in which views are looked for.</summary>
        public static void AddDefaultTypeMapping(string viewNamespace)
        {
            if (!DefaultNamespaces.Contains(viewNamespace))
            {
                DefaultNamespaces.Add(viewNamespace);
            }
        }

        private static Type DefaultLocateTypeForModelType(Type modelType, DependencyObject displayLocation, object context)
        {
            var name = modelType.Name;
            var tick = name.IndexOf('`');
            if (tick > 0)
            {
                name = name.Substring(0, tick);
            }
            string viewName;
            if (name.EndsWith("ViewModel"))
            {
                viewName = name.Substring(0, name.Length - "ViewModel".Length) + "View";
            }
            else if (name.EndsWith("Model"))
            {
                viewName = name.Substring(0, name.Length - "Model".Length) + "View";
            }
            else
            {
                return null;
            }

            var ns = modelType.Namespace ?? string.Empty;
            var names = new List<string>();
            foreach (var pair in new[]
            {
                Tuple.Create(configuration.DefaultSubNamespaceForViewModels, configuration.DefaultSubNamespaceForViews),
                Tuple.Create("ViewModels", "Views"),
                Tuple.Create("ViewModel", "Views"),
            })
            {
                if (string.IsNullOrEmpty(pair.Item1) || string.IsNullOrEmpty(pair.Item2))
                {
                    continue;
                }
                var mapped = ("." + ns + ".").Replace("." + pair.Item1 + ".", "." + pair.Item2 + ".").Trim('.');
                names.Add(Join(mapped, viewName));
            }
            names.Add(Join(ns, viewName));
            names.AddRange(DefaultNamespaces.Select(n => Join(n, viewName)));
            return AssemblySource.FindTypeByNames(names.Distinct());
        }

        private static string Join(string ns, string name) => string.IsNullOrEmpty(ns) ? name : ns + "." + name;

        private static UIElement DefaultGetOrCreateViewType(Type viewType)
        {
            if (viewType.IsInterface || viewType.IsAbstract || !typeof(UIElement).IsAssignableFrom(viewType))
            {
                return new TextBlock { Text = "Cannot create " + viewType.FullName + "." };
            }
            var view = (UIElement)Activator.CreateInstance(viewType);
            // A XAML view whose constructor does not load its markup gets it loaded here; the generated
            // InitializeComponent loads only once.
            var initialize = viewType.GetMethod("InitializeComponent", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, Type.EmptyTypes, null);
            initialize?.Invoke(view, null);
            return view;
        }
    }
}
