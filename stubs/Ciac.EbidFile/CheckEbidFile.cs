// Stand-in for Ciac.EbidFile's bid-file checker and file helper (not served). The checker holds the
// file, kind and work folder it is handed and checks nothing: ErrMsg stays empty. SHA1File gives the
// file's SHA-1 as hex, which the callers write into the generation record.
using System;
using System.IO;
using System.Security.Cryptography;

namespace Ciac.EbidFile
{
    public class CheckEbidFile
    {
        public string FilePath { get; private set; }

        public int FileType { get; private set; }

        public string WorkDir { get; private set; }

        public string ErrMsg { get; set; }

        public void Initialize(string filePath, int fileType, string workDir)
        {
            FilePath = filePath;
            FileType = fileType;
            WorkDir = workDir;
        }

        /// <summary>Stand-in: checks nothing.</summary>
        public void FileVerify()
        {
        }

        /// <summary>Stand-in: unpacks and checks nothing.</summary>
        public void FileUnPack(string packagePath)
        {
        }
    }
}

namespace Ciac.EbidFile.Helper
{
    public static class FileHelper
    {
        public static string SHA1File(string filePath)
        {
            using (var stream = File.OpenRead(filePath))
            using (var sha1 = SHA1.Create())
            {
                return BitConverter.ToString(sha1.ComputeHash(stream)).Replace("-", "");
            }
        }
    }
}
