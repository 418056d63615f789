using System;
using System.IO;
using System.Reflection;
using FileVerification.Common.Entities;

namespace Zenrefen.BPT
{
    /// <summary>
    /// The bid program's BPT folder beside the exe, set up by AppBootstrapper at start: assemblies that
    /// the program folder lacks are loaded from BPT, and BPT's data folder is made.
    /// </summary>
    public static class BPTDependency
    {
        public static Assembly ResolveAssembly(object sender, ResolveEventArgs args)
        {
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BPT", new AssemblyName(args.Name).Name + ".dll");
            return File.Exists(file) ? Assembly.LoadFrom(file) : null;
        }

        public static void InvokeApp()
        {
            Directory.CreateDirectory(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Constants.BIDDER_BASEDATA_FILE_DIR));
        }
    }
}
