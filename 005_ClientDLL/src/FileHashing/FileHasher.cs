using System;
using System.IO;
using System.Security.Cryptography;

namespace FileHashing
{
    /// <summary>
    /// Hashes files for DongleSession's check of the dongle driver file.
    /// </summary>
    internal static class FileHasher
    {
        /// <summary>
        /// MD5 of the file as 32 hex characters; an empty string when the file is missing.
        /// </summary>
        public static string HashFileMd5(string path)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                return "";
            }
            using (FileStream stream = File.OpenRead(path))
            using (MD5 md5 = MD5.Create())
            {
                return BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", "");
            }
        }
    }
}
