using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Zenrefen.AutoUpdateLib
{
    /// <summary>
    /// Helpers for programs kept up to date by the updater.
    /// </summary>
    public class AutoUpdateHelper
    {
        /// <summary>
        /// AssemblyResolve handler: loads a library the runtime did not find from the program
        /// folder or any folder below it (where updates put service libraries); null when none is there.
        /// </summary>
        public static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            string fileName = new AssemblyName(args.Name).Name + ".dll";
            string path = Directory.EnumerateFiles(AppDomain.CurrentDomain.BaseDirectory, fileName, SearchOption.AllDirectories).FirstOrDefault();
            return path == null ? null : Assembly.LoadFrom(path);
        }
    }
}
