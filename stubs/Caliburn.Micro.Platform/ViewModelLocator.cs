// Stand-in for the Caliburn.Micro WPF platform part: the view-model locator's mapping settings. The
// callers only configure it; nothing here locates a view model from a view.
using System.Collections.Generic;

namespace Caliburn.Micro
{
    public static class ViewModelLocator
    {
        private static readonly List<string> DefaultNamespaces = new List<string>();

        public static TypeMappingConfiguration Configuration { get; private set; } = new TypeMappingConfiguration();

        public static void ConfigureTypeMappings(TypeMappingConfiguration config)
        {
            Configuration = config;
        }

        /// <summary>Adds a namespace in which view models are looked for.</summary>
        public static void AddDefaultTypeMapping(string viewModelNamespace)
        {
            if (!DefaultNamespaces.Contains(viewModelNamespace))
            {
                DefaultNamespaces.Add(viewModelNamespace);
            }
        }
    }
}
