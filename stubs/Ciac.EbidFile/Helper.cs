// Stand-in for Ciac.EbidFile's file helper (not served): the SHA1 the bid packages record.
using System;
using System.IO;
using System.Security.Cryptography;

namespace Ciac.EbidFile.Helper
{
    public static class FileHelper
    {
        /// <summary>SHA1 of the file's bytes as upper-case hex.</summary>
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
