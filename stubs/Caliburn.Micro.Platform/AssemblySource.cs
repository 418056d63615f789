// Stand-in for the Caliburn.Micro WPF platform part: the assemblies searched for views and types.
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://www.caliburnproject.org", "Caliburn.Micro")]
[assembly: XmlnsPrefix("http://www.caliburnproject.org", "cal")]

namespace Caliburn.Micro
{
    using System;

    /// <summary>The assemblies that views and view models are looked up in.</summary>
    public static class AssemblySource
    {
        public static readonly IObservableCollection<Assembly> Instance = new BindableCollection<Assembly>();

        /// <summary>Returns the first type found under any of the full names, in the order given.</summary>
        public static Type FindTypeByNames(IEnumerable<string> names)
        {
            if (names == null)
            {
                return null;
            }
            foreach (var name in names)
            {
                foreach (var assembly in Instance)
                {
                    var type = assembly.GetType(name, false);
                    if (type != null)
                    {
                        return type;
                    }
                }
            }
            return null;
        }
    }
}
