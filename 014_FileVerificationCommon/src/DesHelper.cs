/*
 * Holds two separate schemes. The string methods use DES with an 8-character key, falling back to
 * a built-in key, and a fixed IV, and return Base64. Any exception makes them hand back the input
 * unchanged. The file methods use Rijndael with a 256-bit key derived from the password and a
 * random salt. The output file holds a clear 16-byte IV and 16-byte salt, then ciphertext of an
 * 8-byte original length, an 8-byte marker, the file content and the 32-byte SHA-256 of that
 * content. DecryptFile reads that layout back in the same order and throws CryptoHelpException if
 * the marker, hash or length check fails.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;

namespace FileVerification.Common
{
    /// <summary>
    ///  des加密解密方法
    /// </summary>
    public static class DesHelper
    {
        /// <summary>
        /// Used as the IV for every DES call, so the same text and key always give the same
        /// ciphertext.
        /// </summary>
        private static byte[] Keys = { 0x33, 0x63, 0x37, 0x62, 0xA1, 0xA7, 0xA4, 0xBF };
        /// <summary>
        /// Fallback key, taken whenever the caller's key is null, empty or not 8 characters long;
        /// its UTF-8 bytes become the DES key.
        /// </summary>
        private static string DesKey = "qazwxd!@";

        #region 加密
        /// <summary>
        /// DES加密方法(使用默认密钥)
        /// </summary>
        /// <param name="decryptString"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string EncryptDES(this string decryptString)
        {
            // string.Empty makes the keyed overload fall back to DesKey.
            return EncryptDES(decryptString, string.Empty);
        }

        /// <summary>
        /// DES解密方法(使用默认密钥)
        /// </summary>
        /// <param name="decryptString"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string DecryptDES(this string decryptString)
        {
            // string.Empty makes the keyed overload fall back to DesKey, matching the default
            // EncryptDES.
            return DecryptDES(decryptString, string.Empty);
        }


        /// <summary>
        /// DES加密方法
        /// </summary>
        /// <param name="encryptString">加密的内容</param>
        /// <param name="encryptKey">加密的密钥(长度必须是8位)</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string EncryptDES(this string encryptString, string encryptKey)
        {
            // Any exception, for example from a null input, lands in the catch, which returns the
            // original text instead of raising an error.
            try
            {
                if (string.IsNullOrEmpty(encryptKey))
                {
                    encryptKey = DesKey;
                }
                else
                {
                    // The length is checked in characters, but DES needs 8 bytes. An 8-character
                    // key containing non-ASCII characters encodes to more bytes, so
                    // CreateEncryptor throws and the catch returns the input unchanged.
                    if (encryptKey.Length != 8)
                    {
                        encryptKey = DesKey;
                    }
                }
                byte[] rgbKey = Encoding.UTF8.GetBytes(encryptKey);
                byte[] rgbIV = Keys;
                byte[] inputByteArray = Encoding.UTF8.GetBytes(encryptString);
                using (DESCryptoServiceProvider dCSP = new DESCryptoServiceProvider())
                using (MemoryStream mStream = new MemoryStream())
                {
                    CryptoStream cStream = new CryptoStream(mStream, dCSP.CreateEncryptor(rgbKey, rgbIV), CryptoStreamMode.Write);
                    cStream.Write(inputByteArray, 0, inputByteArray.Length);
                    // FlushFinalBlock pads and writes the last block; without it ToArray would
                    // miss that block. With the default PKCS7 padding, a 5-byte UTF-8 input
                    // becomes one 8-byte block, which Base64 turns into 12 characters.
                    cStream.FlushFinalBlock();
                    return Convert.ToBase64String(mStream.ToArray());
                }
            }
            catch (Exception)
            {

                return encryptString;
            }

        }
        #endregion

        #region 解密

        /// <summary>
        /// DES解密方法
        /// </summary>
        /// <param name="decryptString"></param>
        /// <param name="decryptKey"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string DecryptDES(this string decryptString, string decryptKey)
        {
            // If the input is not Base64 or the final block fails its padding check, the catch
            // returns the ciphertext unchanged.
            try
            {
                if (string.IsNullOrEmpty(decryptKey))
                {
                    decryptKey = DesKey;
                }
                else
                {
                    if (decryptKey.Length != 8)
                    {
                        decryptKey = DesKey;
                    }

                }
                byte[] rgbKey = Encoding.UTF8.GetBytes(decryptKey);
                byte[] rgbIV = Keys;
                // The input must be the Base64 form that EncryptDES produces.
                byte[] inputByteArray = Convert.FromBase64String(decryptString);
                using (DESCryptoServiceProvider dCSP = new DESCryptoServiceProvider())
                using (MemoryStream mStream = new MemoryStream())
                {
                    CryptoStream cStream = new CryptoStream(mStream, dCSP.CreateDecryptor(rgbKey, rgbIV), CryptoStreamMode.Write);
                    cStream.Write(inputByteArray, 0, inputByteArray.Length);
                    cStream.FlushFinalBlock();
                    var bytes = mStream.ToArray();
                    // Decodes as UTF-8, mirroring the encoding EncryptDES used.
                    return Encoding.UTF8.GetString(bytes, 0, bytes.Length);
                }
            }
            catch (Exception)
            {

                return decryptString;
            }

        }
        #endregion

        #region 加解密文件

        /// <summary>
        /// Compares byte by byte. Arrays of different length are unequal, and the loop stops at the
        /// first mismatch.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool ArraysEqual(Byte[] a, Byte[] b)
        {
            if (a.Length == b.Length)
            {
                for (int i = 0; i < a.Length; i++)
                {
                    if (a[i] != b[i])
                        return false;
                }
                return true;
            }
            return false;
        }
        /// <summary>
        /// Derives a 32-byte key from the password and salt with 1000 SHA256 rounds, so the same
        /// password and salt always rebuild the same key. That is why the salt is stored in the
        /// file. The IV is not set here; callers assign it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static SymmetricAlgorithm CreateRijndael(string password, byte[] salt)
        {
            PasswordDeriveBytes pdb = new PasswordDeriveBytes(password, salt, "SHA256", 1000);
            SymmetricAlgorithm sma = Rijndael.Create();
            sma.KeySize = 256;
            sma.Key = pdb.GetBytes(256 / 8);
            sma.Padding = PaddingMode.PKCS7;
            return sma;
        }

        /// <summary>
        /// Fills a new buffer from the shared RandomGenerator.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Byte[] GenerateRandomBytes(Int32 byteCount)
        {
            var buffer = new Byte[byteCount];
            RandomGenerator.GetBytes(buffer);
            return buffer;
        }
        /// <summary>
        /// 加密文件
        /// </summary>
        /// <param name="inFile">输入文件</param>
        /// <param name="outFile">输出文件</param>
        /// <param name="password">密码</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void EncryptFile(string inFile, string outFile, string password)
        {
            // FileMode.Create truncates any existing output file.
            using (var sourceStream = File.OpenRead(inFile))
            using (var destStream = File.Open(outFile, FileMode.Create, FileAccess.Write))
            {
                long fileLen = sourceStream.Length;
                int bufferLen = (int)fileLen;
                //字节缓冲区
                Byte[] buffer = new Byte[4096 * 32];

                int read = -1;
                //记录原文件流的长度，将原文件长度也作为加密数据的一部分存储
                int fileOffset = 0;
                // A fresh IV and salt on each call mean that encrypting the same file twice gives
                // different output.
                Byte[] iv = GenerateRandomBytes(16);
                Byte[] salt = GenerateRandomBytes(16);

                var sma = CreateRijndael(password, salt);
                sma.IV = iv;

                // Written in clear ahead of the CryptoStream; DecryptFile reads them back at these
                // fixed 16-byte offsets.
                destStream.Write(iv, 0, iv.Length);
                destStream.Write(salt, 0, salt.Length);

                //使用cryptoStream，原文和密文的转换只用调用cryptoStream.Write()方法，岂不快哉？
                var sha256 = SHA256.Create();
                //将CryptoStream和stream析构掉
                using (var cryptoStream = new CryptoStream(destStream, sma.CreateEncryptor(), CryptoStreamMode.Write))
                using (var hashStream = new CryptoStream(Stream.Null, sha256, CryptoStreamMode.Write))
                {
                    // The length and the marker go in as 16 encrypted bytes; BinaryWriter writes
                    // both little-endian.
                    var bw = new BinaryWriter(cryptoStream);
                    //向cryptoStream写入原文件长度
                    bw.Write(fileLen);
                    // This marker must equal the constant checked in DecryptFile.
                    bw.Write(18158797384510146255UL);
                    // Every chunk goes both to the ciphertext and to the hash, so the hash covers
                    // only the file content, not the header.
                    while ((read = sourceStream.Read(buffer, 0, buffer.Length)) != 0)
                    {
                        cryptoStream.Write(buffer, 0, read);
                        hashStream.Write(buffer, 0, read); //写入hash
                        fileOffset += read;
                    }

                    // Closing hashStream finalizes the SHA-256; sha256.Hash is not available until
                    // then.
                    hashStream.Flush();
                    hashStream.Close();

                    var hash = sha256.Hash;
                    // The hash sits inside the encrypted data after the content, so the plaintext
                    // is 16 + length + 32 bytes. A 100-byte file gives 148 bytes, padded to 160,
                    // plus the 32-byte header, for a 192-byte output.
                    cryptoStream.Write(hash, 0, hash.Length);

                    cryptoStream.Flush();
                    // Closing cryptoStream writes the final padded block and closes destStream
                    // with it; the later Close calls have no further effect.
                    cryptoStream.Close();
                }

                sourceStream.Close();
                destStream.Close();
            }//end using
        }
        /// <summary>
        /// 解密文件
        /// </summary>
        /// <param name="inFile">输入文件</param>
        /// <param name="outFile">输出文件</param>
        /// <param name="password">密码</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void DecryptFile(string inFile, string outFile, string password)
        {

            using (var sourceStream = File.OpenRead(inFile))
            using (FileStream destStream = File.OpenWrite(outFile))
            {
                int bufferLen = (int)sourceStream.Length;
                byte[] buffer = new byte[4096 * 32]; //128KB

                int read = -1;
                //加密后的文件流包括：加密数据和iv等明文数据，将这些明文长度也作为解密数据的一部分
                int fileOffset = 0;
                //解密得到的原文字节数
                int decryptedLen = 0;

                // Reads the IV, then the salt, in the order EncryptFile wrote them.
                byte[] iv = new byte[16];
                sourceStream.Read(iv, 0, 16);
                byte[] salt = new byte[16];
                sourceStream.Read(salt, 0, 16);

                // A wrong password builds a different key, so the decrypted marker will not match
                // and the check below throws.
                var sma = CreateRijndael(password, salt);
                sma.IV = iv;

                fileOffset = 16 + 16;

                long fileLen = -1;
                var sha256 = SHA256.Create();
                using (CryptoStream cryptoStream = new CryptoStream(sourceStream, sma.CreateDecryptor(), CryptoStreamMode.Read))
                using (CryptoStream hashStream = new CryptoStream(Stream.Null, sha256, CryptoStreamMode.Write))
                {
                    var br = new BinaryReader(cryptoStream);
                    // This stored length, not the file size, decides how many content bytes are
                    // copied out.
                    fileLen = br.ReadInt64();  //从解密后的流读取原文长度
                    var flags = br.ReadUInt64();
                    if (18158797384510146255UL != flags)
                        throw new CryptoHelpException("解密流不完整!!!");
                    //防止文件流较大,将解密分块
                    long n = fileLen / 4096 / 32;
                    // Content is copied as n full 131072-byte buffers plus a remainder. For
                    // fileLen 300000 that is n = 2 (262144 bytes) and last = 37856.
                    long last = fileLen % (4096 * 32);
                    // Reading an exact count instead of reading to the end keeps the trailing
                    // 32-byte hash out of the output file.
                    for (int i = 0; i < n; i++)
                    {
                        read = cryptoStream.Read(buffer, 0, buffer.Length);
                        destStream.Write(buffer, 0, read);
                        hashStream.Write(buffer, 0, read);

                        fileOffset += read;
                        decryptedLen += read;
                    }
                    //写入剩余字节
                    if (last > 0)
                    {
                        // The count is limited to last so that the hash bytes that follow are not
                        // consumed.
                        read = cryptoStream.Read(buffer, 0, (int)last);
                        destStream.Write(buffer, 0, read);

                        hashStream.Write(buffer, 0, read);

                        fileOffset += read;
                        decryptedLen += read;
                    }

                    // Closing hashStream finalizes the hash. destStream is closed here, before the
                    // hash check, so the output file already exists when a mismatch throws.
                    hashStream.Flush();
                    hashStream.Close();
                    destStream.Flush();
                    destStream.Close();

                    //获得hash
                    byte[] hash = sha256.Hash;
                    // HashSize is given in bits, so 256 / 8 = 32 bytes are read after the content.
                    var dataHash = new byte[sha256.HashSize / 8];
                    read = cryptoStream.Read(dataHash, 0, dataHash.Length);
                    // A short read or a different hash means the content or stored hash does not
                    // match.
                    if (dataHash.Length != read || (!ArraysEqual(dataHash, hash)))
                        throw new CryptoHelpException("解密流不完整!!!");
                }//end using
                //读取修改过的原文件长度和解密后的字节长度进行比较
                if (decryptedLen != fileLen)
                    throw new CryptoHelpException("解密流不完整!!!");
            }//end using
        }
        #endregion

        /// <summary>
        /// Shared generator that GenerateRandomBytes uses for every IV and salt.
        /// </summary>
        private static RandomNumberGenerator RandomGenerator = new RNGCryptoServiceProvider();
    }

}
