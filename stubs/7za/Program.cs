// Stand-in for 7za.exe, 7-Zip's command-line archiver (not served by any package registry), which ZipHelper (014)
// starts from 7z64\ or 7z32\ beside the program. It reads only the command forms ZipHelper passes:
//   a <archive> <path>... [-p<password>] [-r]   add files and folders to a zip (updating one that exists); a path may
//                                                end in a wildcard name, as dir\* does
//   x <archive> -o<folder> [-p<password>]       extract every entry with its folders, overwriting
// As 7-Zip does, each entry is named from the folder of the path given: "dir" stores dir\..., "dir\*" stores what dir
// holds. An empty -p means no password. The archive is always a zip, written by DotNetZip. Exit codes are 7-Zip's:
// 0 done, 2 error, 7 command line not understood.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using Ionic.Zip;

namespace SevenZa
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            // Started by a path written with backslashes (7z64\7za.exe) where '/' is the separator, Mono takes the folder
            // above as the program's folder, so DotNetZip beside this exe is looked for there as well.
            AppDomain.CurrentDomain.AssemblyResolve += (s, e) => Assembly.LoadFrom(Path.Combine(
                Path.GetDirectoryName(Native(typeof(Program).Assembly.Location)), new AssemblyName(e.Name).Name + ".dll"));
            return Run(args);
        }

        private static int Run(string[] args)
        {
            string password = null, outDir = null;
            var names = new List<string>();
            for (int i = 1; i < args.Length; i++)
            {
                if (args[i].StartsWith("-p")) password = args[i].Substring(2);
                else if (args[i].StartsWith("-o")) outDir = args[i].Substring(2);
                else if (args[i] != "-r") names.Add(Native(args[i]));
            }
            if (string.IsNullOrEmpty(password)) password = null;
            if (args.Length == 0 || names.Count == 0 || (args[0] != "a" && args[0] != "x"))
            {
                Console.Error.WriteLine("usage: 7za a <archive> <path>... [-p<password>] [-r] | 7za x <archive> -o<folder> [-p<password>]");
                return 7;
            }
            try
            {
                string archive = Path.GetFullPath(names[0]);
                if (args[0] == "x")
                {
                    using (var zip = ZipFile.Read(archive, new ReadOptions { Encoding = Encoding.Default }))
                    {
                        zip.Password = password;
                        zip.ExtractAll(Path.GetFullPath(Native(outDir ?? ".")), ExtractExistingFileAction.OverwriteSilently);
                    }
                    return 0;
                }
                using (var zip = File.Exists(archive) ? ZipFile.Read(archive, new ReadOptions { Encoding = Encoding.Default }) : new ZipFile())
                {
                    zip.AlternateEncoding = Encoding.UTF8;
                    zip.AlternateEncodingUsage = ZipOption.AsNecessary;
                    zip.Password = password;
                    for (int i = 1; i < names.Count; i++)
                    {
                        string full = Path.GetFullPath(names[i]).TrimEnd(Path.DirectorySeparatorChar);
                        string pattern = Path.GetFileName(full);
                        IEnumerable<string> items = pattern.IndexOfAny(new[] { '*', '?' }) < 0 ? new[] { full }
                            : Directory.EnumerateFileSystemEntries(Path.GetDirectoryName(full), pattern);
                        foreach (string item in items)
                        {
                            if (Directory.Exists(item)) zip.UpdateDirectory(item, Path.GetFileName(item));
                            else if (File.Exists(item)) zip.UpdateFile(item, "");
                            else throw new FileNotFoundException("cannot find " + item);
                        }
                    }
                    zip.Save(archive);
                }
                return 0;
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("ERROR: " + ex.Message);
                return 2;
            }
        }

        /// <summary>Paths come in Windows form; where the separator is '/', a backslash is one.</summary>
        private static string Native(string path)
        {
            return Path.DirectorySeparatorChar == '\\' ? path : path.Replace('\\', Path.DirectorySeparatorChar);
        }
    }
}
