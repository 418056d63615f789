/*
 * Encrypts UTF-8 text with DES to Base64, and decrypts it back, as string extension methods. Both
 * directions use the same fixed 8-byte IV. Both fall back to the default key when the given key is
 * empty or not exactly eight characters. On any exception, each method returns its input
 * unchanged.
 */
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace Cryptography
{
    /// <summary>
    /// DES加解密算法
    /// </summary>
    internal static class DesCipher
    {
        /// <summary>
        /// Used as the IV in both directions, so text encrypted here decrypts only with this same
        /// array.
        /// </summary>
        private static byte[] key64 = { 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08 };//定义DES算法向量 8个字节
        /// <summary>
        /// The key used whenever the caller's key is empty or not eight characters long.
        /// </summary>
        private static string KEY_64 = "CHANGEME";

        public static string Encrypt(this string decryptString)
        {
            return decryptString.EncryptWithKey(string.Empty);
        }

        public static string EncryptWithKey(this string decryptString, string key)
        {
            try
            {
                if (string.IsNullOrEmpty(key))
                {
                    key = KEY_64;
                }
                else if (key.Length != 8)
                {
                    key = KEY_64;
                }
                // DES needs exactly 8 key bytes. A key of eight non-ASCII characters encodes to
                // more bytes, so the encryptor throws and the catch returns the plaintext.
                byte[] rgbKey = Encoding.UTF8.GetBytes(key.Substring(0, 8));
                byte[] rgbIV = key64;
                byte[] inputByteArray = Encoding.UTF8.GetBytes(decryptString);
                using (DESCryptoServiceProvider dCSP = new DESCryptoServiceProvider())
                {
                    using (MemoryStream mStream = new MemoryStream())
                    {
                        // The provider's default CBC mode with PKCS7 padding rounds output up to
                        // whole 8-byte blocks. For example, a 5-byte input becomes 8 bytes, which
                        // is 12 Base64 characters.
                        CryptoStream cStream = new CryptoStream(mStream, dCSP.CreateEncryptor(rgbKey, rgbIV), CryptoStreamMode.Write);
                        cStream.Write(inputByteArray, 0, inputByteArray.Length);
                        // Writes the padded last block; without this call the final block would be
                        // missing from the stream.
                        cStream.FlushFinalBlock();
                        return Convert.ToBase64String(mStream.ToArray());
                    }
                }
            }
            catch
            {
                return decryptString;
            }
        }
        public static string Decrypt(this string encryptString)
        {
            return encryptString.DecryptWithKey(string.Empty);
        }

        public static string DecryptWithKey(this string encryptString, string key)
        {
            try
            {
                if (string.IsNullOrEmpty(key))
                {
                    key = KEY_64;
                }
                else if (key.Length != 8)
                {
                    key = KEY_64;
                }
                byte[] rgbKey = Encoding.UTF8.GetBytes(key);
                byte[] rgbIV = key64;
                // Text that is not Base64 throws FormatException here, so decrypting plain text
                // returns it unchanged through the catch.
                byte[] inputByteArray = Convert.FromBase64String(encryptString);
                using (DESCryptoServiceProvider dCSP = new DESCryptoServiceProvider())
                {
                    using (MemoryStream mStream = new MemoryStream())
                    {
                        CryptoStream cStream = new CryptoStream(mStream, dCSP.CreateDecryptor(rgbKey, rgbIV), CryptoStreamMode.Write);
                        cStream.Write(inputByteArray, 0, inputByteArray.Length);
                        cStream.FlushFinalBlock();
                        // Assumes the plaintext was UTF-8, which matches what EncryptWithKey
                        // writes.
                        return Encoding.UTF8.GetString(mStream.ToArray());
                    }
                }
            }
            catch
            {
                return encryptString;
            }
        }
    }
}
