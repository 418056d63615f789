using System.IO.Compression;

namespace Common
{
    /// <summary>
    /// 压缩包解压
    /// </summary>
    public static class ZipHelper
    {
        /// <summary>
        /// 把压缩包解压到目录（已有文件覆盖）；指向目录外的条目不解压
        /// </summary>
        public static void ExtractZip(string zipFilePath, string targetDirectory)
        {
            // The trailing separator makes the prefix check exact. With target "C:\out", an entry
            // resolving to "C:\out2\a.txt" does not start with "C:\out\".
            string basePath = Path.GetFullPath(targetDirectory).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(basePath);
            using (ZipArchive archive = ZipFile.OpenRead(zipFilePath))
            {
                foreach (ZipArchiveEntry entry in archive.Entries)
                {
                    // GetFullPath resolves ".." segments, so an entry such as "../x.txt" lands
                    // outside basePath and is caught by the check below.
                    string fullPath = Path.GetFullPath(Path.Combine(basePath, entry.FullName.Replace('\\', '/')));
                    // Entries outside the target are skipped without an error.
                    if (!fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }
                    // An empty Name marks a directory entry, whose FullName ends in a separator.
                    if (string.IsNullOrEmpty(entry.Name))
                    {
                        Directory.CreateDirectory(fullPath);
                        continue;
                    }
                    // Zip archives need not contain directory entries, so the parent folder is
                    // created for every file. Existing files are overwritten.
                    Directory.CreateDirectory(Path.GetDirectoryName(fullPath));
                    entry.ExtractToFile(fullPath, true);
                }
            }
        }
    }
}
