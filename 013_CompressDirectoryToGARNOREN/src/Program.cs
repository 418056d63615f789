/*
 * Zips each "_Revise" subdirectory of the program's base directory into an archive beside it,
 * prints success and waits for a key press.
 */
using System;
using System.IO;
using System.IO.Compression;

namespace CompressDirectoryToGARNOREN
{
    class Program
    {
        static void Main(string[] args)
        {
            string baseDir = AppDomain.CurrentDomain.BaseDirectory;
            DirectoryInfo directoryInfo = new DirectoryInfo(baseDir);
            var directories = directoryInfo.GetDirectories();
            if (directories != null && directories.Length > 0)
            {
                for (int i = 0; i < directories.Length; i++)
                {
                    DirectoryInfo dir = directories[i];
                    if (dir.Name.EndsWith("_Revise"))
                    {
                        // The archive path is the folder's full path minus the suffix. For
                        // example, "D:\app\Data_Revise" becomes the file "D:\app\Data" with no
                        // .zip extension, holding the folder's contents but not the folder itself.
                        ZipFileHelper.DoZipFiles(dir.FullName, dir.FullName.Substring(0, dir.FullName.Length - "_Revise".Length), CompressionLevel.Optimal, false);
                    }
                }
            }

            Console.WriteLine("success");
            Console.ReadKey();
        }
    }
}
