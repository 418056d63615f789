using System.Security.Cryptography;
using System.Text;

namespace FileVerification.Common
{
    /// <summary>
    /// AES (CBC, PKCS7) of byte blocks for FileEncryptTool. A block of n bytes encrypts to the next
    /// multiple of 16 above n, so a full 1M read buffer comes out 16 bytes longer.
    /// </summary>
    public static class AesTool
    {
        /// <summary>
        /// Brings a password to the 32-character key length: longer ones are cut, shorter ones
        /// padded with '0'; null counts as empty.
        /// </summary>
        public static string FmtPassword(string password)
        {
            password = password ?? string.Empty;
            return password.Length >= 32 ? password.Substring(0, 32) : password.PadRight(32, '0');
        }

        public static byte[] Encrypt(byte[] data, string password)
        {
            using (var aes = Create(password))
            using (var encryptor = aes.CreateEncryptor())
            {
                return encryptor.TransformFinalBlock(data, 0, data.Length);
            }
        }

        public static byte[] Decrypt(byte[] data, string password)
        {
            using (var aes = Create(password))
            using (var decryptor = aes.CreateDecryptor())
            {
                return decryptor.TransformFinalBlock(data, 0, data.Length);
            }
        }

        private static Aes Create(string password)
        {
            byte[] key = new byte[32];
            byte[] pswBytes = Encoding.UTF8.GetBytes(FmtPassword(password));
            System.Array.Copy(pswBytes, key, System.Math.Min(pswBytes.Length, key.Length));
            byte[] iv = new byte[16];
            System.Array.Copy(key, iv, iv.Length);
            var aes = Aes.Create();
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            aes.Key = key;
            aes.IV = iv;
            return aes;
        }
    }
}
