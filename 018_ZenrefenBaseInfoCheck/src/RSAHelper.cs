/*
 * Encrypts a string with the embedded RSA public key using PKCS#1 v1.5 padding, splitting long
 * input into blocks and returning all ciphertext as one Base64 string.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Zenrefen.BaseInfoCheck
{
    public class RSAHelper
    {
        private static string publicKey = "<RSAKeyValue><Modulus>4y88MpEceVOhIwOc0gZH9gu09KMjmpiYg/Td/uLi6UozHV+WsjPnzaurL36NTmmxoVEPyaLlMq/YWFVmdm8rN3Ud6mvD2WkRwMx6H9THe1RhlBlUGuE2dAoPS0pE4R2T6sM4KJykcdLKbw/0grlQlU+Aw+1rD+kxaWKYWyoI+yk=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";
        #region privates
        /// <summary>
        /// 用公钥加密
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string EncryptData(string str)
        {
            using (var rsa = new RSACryptoServiceProvider(1024))
            {
                rsa.FromXmlString(publicKey);
                var buffer = Encoding.UTF8.GetBytes(str);
                // PKCS#1 v1.5 padding takes 11 bytes per block; with a 1024-bit key this gives 128
                // - 11 = 117 plaintext bytes.
                var maxBlockSize = rsa.KeySize / 8 - 11;//加密块最大长度限制

                // Length is counted in UTF-8 bytes, not characters; short input, including an
                // empty string, is encrypted as a single block.
                if (buffer.Length <= maxBlockSize)
                    return Convert.ToBase64String(rsa.Encrypt(buffer, false));

                using (MemoryStream PlaiStream = new MemoryStream(buffer))
                using (MemoryStream CrypStream = new MemoryStream())
                {
                    Byte[] Buffer = new Byte[maxBlockSize];
                    int blockSize = PlaiStream.Read(Buffer, 0, maxBlockSize);

                    // With 117-byte blocks, 300 input bytes are read as 117, 117 and 66, giving
                    // three ciphertext blocks of key length written back to back with no
                    // separator.
                    while (blockSize > 0)
                    {
                        Byte[] ToEncrypt = new Byte[blockSize];
                        Array.Copy(Buffer, 0, ToEncrypt, 0, blockSize);

                        Byte[] Cryptograph = rsa.Encrypt(ToEncrypt, false);
                        CrypStream.Write(Cryptograph, 0, Cryptograph.Length);

                        blockSize = PlaiStream.Read(Buffer, 0, maxBlockSize);
                    }

                    return Convert.ToBase64String(CrypStream.ToArray(), Base64FormattingOptions.None);
                }
            }
        }
        #endregion
    }
}
