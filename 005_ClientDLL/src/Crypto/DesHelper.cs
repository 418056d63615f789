/*
 * Encrypts text with DES into an uppercase hex string, and decrypts such hex back into text. The
 * URL and hex wrappers use the defaultKey set once in the static constructor, while the
 * two-argument methods take any key. The ASCII bytes of the key string serve as both the DES key
 * and the IV, so the key must yield a length DES accepts.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Web;

namespace Crypto
{
    internal class DesHelper
    {
        private static string defaultKey;

        //加密
        public static string EncryptForUrl(string text)
        {
            string data = EncryptToHex(text, defaultKey);
            return HttpUtility.UrlEncode(data, Encoding.UTF8);
        }

        //解密
        public static string DecryptHex(string text)
        {
            return DecryptFromHex(text, defaultKey);
        }

        /// <summary>
        /// Each ciphertext byte becomes two uppercase hex digits, e.g. 10 becomes "0A", so the
        /// output is twice the ciphertext length. FlushFinalBlock must run before ToArray so that
        /// the padded last block is written.
        /// </summary>
        public static string EncryptToHex(string text, string key)
        {
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            byte[] inputBytes = Encoding.GetEncoding("gb2312").GetBytes(text);
            des.Key = Encoding.ASCII.GetBytes(key);
            des.IV = Encoding.ASCII.GetBytes(key);
            MemoryStream memoryStream = new MemoryStream();
            CryptoStream cryptoStream = new CryptoStream(memoryStream, des.CreateEncryptor(), CryptoStreamMode.Write);
            cryptoStream.Write(inputBytes, 0, inputBytes.Length);
            cryptoStream.FlushFinalBlock();
            StringBuilder builder = new StringBuilder();
            byte[] outputBytes = memoryStream.ToArray();
            foreach (byte b in outputBytes)
            {
                builder.AppendFormat("{0:X2}", b);
            }
            return builder.ToString();
        }

         //解密
        public static string DecryptFromHex(string text, string key)
        {
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            // Reads the hex two digits at a time. With an odd length the last digit is dropped,
            // e.g. a length of 5 gives 2 bytes.
            byte[] inputBytes = new byte[text.Length / 2];
            for (int i = 0; i < text.Length / 2; i++)
            {
                int value = Convert.ToInt32(text.Substring(i * 2, 2), 16);
                inputBytes[i] = (byte)value;
            }
            des.Key = Encoding.ASCII.GetBytes(key);
            des.IV = Encoding.ASCII.GetBytes(key);
            MemoryStream memoryStream = new MemoryStream();
            CryptoStream cryptoStream = new CryptoStream(memoryStream, des.CreateDecryptor(), CryptoStreamMode.Write);
            cryptoStream.Write(inputBytes, 0, inputBytes.Length);
            cryptoStream.FlushFinalBlock();
            return Encoding.UTF8.GetString(memoryStream.ToArray());
        }

        static DesHelper()
        {
            defaultKey = "89j4ojop";
        }
    }
}
