/*
 * Encrypts and decrypts whole files with AES in fixed-size chunks, wrapping the ciphertext in a
 * header that lets decryption check both the password and the result. EncryptFile hashes the
 * source with GetMD5 and hashes the formatted password twice with MD5Encrypt, writes both into the
 * header, then streams 1 MB chunks through AesTool.Encrypt. DecryptFile parses the same header,
 * rejects a wrong password by comparing the stored password hash, and streams the rest through
 * AesTool.Decrypt. It keeps the output only if its MD5 equals the stored source hash. Both methods
 * return elapsed whole seconds on success and a negative code otherwise.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Security.Cryptography;
using System.Runtime.CompilerServices;

namespace FileVerification.Common
{
    public class FileEncryptTool
    {
        /// <summary>
        /// Plaintext chunk size of 1,048,576 bytes; DecryptFile reads BUFFER + 16 bytes per chunk,
        /// so the two sides must change together.
        /// </summary>
        static int BUFFER = 1024 * 1024;//1M大小

        /// <summary>
        /// Public suffix for encrypted files; neither method here appends it, so callers choose
        /// dstFile themselves.
        /// </summary>
        public static string FileExt = ".lmpcdf";//文件后缀

        /// <summary>
        ///AES加密
        /// </summary>
        /// <param name="srcFile">待加密文件</param>
        /// <param name="dstFile">加密后输出文件</param>
        /// <param name="password">密码</param>
        /// <returns>成功返回加密时间（秒，), 失败返回错误码</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int EncryptFile(string srcFile, string dstFile, string password, bool overwrite = true)
        {
            DateTime t1 = DateTime.Now;
            // Error codes: -11 for a missing source, -12 for an existing destination with
            // overwrite off, and -404 for any failure while writing, which also deletes the
            // partial output.
            if (!File.Exists(srcFile))
                return -11;
            if (File.Exists(dstFile) && !overwrite)
                return -12;
            string psw = AesTool.FmtPassword(password);
            // The password is stored only as the MD5 of the hex MD5 string of the formatted
            // password; DecryptFile recomputes the same value to check it before decrypting.
            string psw_md5 = MD5Encrypt(MD5Encrypt(psw));
            // Hashes the whole source first, so the source is read twice: once for this MD5 and
            // once for encryption.
            string srcMd5 = GetMD5(srcFile);
            // FileShare.ReadWrite lets the source be opened even while another handle has it open
            // for writing.
            using (FileStream src = new FileStream(srcFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                using (FileStream dst = new FileStream(dstFile, FileMode.Create))
                {
                    try
                    {
                        // Layout: the tag bytes "<plain><cipher>", a 4-byte field count, one
                        // 4-byte length per field, the fields themselves, then the encrypted
                        // chunks; integers use BitConverter's machine byte order and text uses
                        // Encoding.Default, and DecryptFile reads them back the same way.
                        byte[] header = Encoding.Default.GetBytes("<plain><cipher>");
                        dst.Write(header, 0, header.Length);
                        byte[] bytePlain = Encoding.Default.GetBytes("<plain>");
                        byte[] byteMD5 = Encoding.Default.GetBytes(srcMd5);
                        byte[] bytePsw = new byte[0];
                        byte[] psw_md5_bytes = Encoding.Default.GetBytes(psw_md5);
                        byte[] timeBytes = Encoding.Default.GetBytes(DateTime.Now.ToString());
                        // Field order is fixed: 0 is the "<plain>" tag, 1 the source MD5, 2 an
                        // empty field, 3 the password hash and 4 the encryption time; DecryptFile
                        // indexes fields 1 and 3 by position.
                        List<byte[]> infoBytesList = new List<byte[]> { bytePlain, byteMD5, bytePsw, psw_md5_bytes, timeBytes };
                        byte[] count_bytes = System.BitConverter.GetBytes(infoBytesList.Count);
                        dst.Write(count_bytes, 0, count_bytes.Length);
                        for (int i = 0; i < infoBytesList.Count; i++)
                        {
                            byte[] bytes = System.BitConverter.GetBytes(infoBytesList[i].Length);
                            dst.Write(bytes, 0, bytes.Length);
                        }
                        for (int i = 0; i < infoBytesList.Count; i++)
                        {
                            dst.Write(infoBytesList[i], 0, infoBytesList[i].Length);
                        }
                        int bytesRead = 0;
                        byte[] buffer = new byte[BUFFER];
                        // Example: a 2,621,440-byte file gives two full 1,048,576-byte chunks and
                        // a last chunk of 524,288 bytes, and each chunk is passed to
                        // AesTool.Encrypt on its own.
                        while ((bytesRead = src.Read(buffer, 0, buffer.Length)) > 0)//一次读取一个缓冲区，直到文件读取完
                        {
                            if (bytesRead == buffer.Length)//读取到缓冲区大小
                            {
                                var enc_bytes = AesTool.Encrypt(buffer, psw);
                                dst.Write(enc_bytes, 0, enc_bytes.Length);
                            }
                            else//读取了部分缓冲区
                            {
                                // Copies only the bytes just read, so data left in the buffer from
                                // the previous chunk is not encrypted.
                                byte[] tmp = new byte[bytesRead];
                                Buffer.BlockCopy(buffer, 0, tmp, 0, bytesRead);
                                var enc_bytes = AesTool.Encrypt(tmp, psw);
                                dst.Write(enc_bytes, 0, enc_bytes.Length);
                            }
                        }
                        // Elapsed time is rounded up, so a run of 0.3 seconds returns 1.
                        return (int)Math.Ceiling((DateTime.Now - t1).TotalSeconds);
                    }
                    catch (Exception)
                    {
                    }
                }
                // Reached only after an exception, once the inner using has closed dst, so the
                // partial file can be deleted.
                try
                {
                    File.Delete(dstFile);
                }
                catch (Exception)
                {
                }
            }
            return -404;
        }

        /// <summary>
        /// AES解密
        /// </summary>
        /// <param name="srcFile">待解密文件</param>
        /// <param name="dstFile">解密后输出文件</param>
        /// <param name="password">密码</param>
        /// <returns>成功返回解密时间（秒), 失败返回错误码</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int DecryptFile(string srcFile, string dstFile, string password, bool overwrite = true)
        {
            DateTime t1 = DateTime.Now;
            // Error codes: -11 and -12 as in EncryptFile, -20 for bad header tags, -30 for fewer
            // than five header fields, -90 for a wrong password, and -404 when the output's MD5
            // does not match the stored one.
            if (!File.Exists(srcFile))
                return -11;
            if (File.Exists(dstFile) && !overwrite)
                return -12;
            string psw = AesTool.FmtPassword(password);
            string psw_md5_src = MD5Encrypt(MD5Encrypt(psw));
            List<string> infoList = new List<string>();
            using (FileStream src = new FileStream(srcFile, FileMode.Open))
            {
                try
                {
                    // 检验是否为加密文件
                    byte[] byte_plain = Encoding.Default.GetBytes("<plain>");
                    src.Read(byte_plain, 0, byte_plain.Length);
                    string str_plain = Encoding.Default.GetString(byte_plain);
                    byte[] byte_cipher = Encoding.Default.GetBytes("<cipher>");
                    src.Read(byte_cipher, 0, byte_cipher.Length);
                    string str_cipher = Encoding.Default.GetString(byte_cipher);
                    if (str_plain != "<plain>" && str_cipher != "<cipher>")
                        return -20;
                    // Reads the field count and then count 4-byte lengths; if fewer length bytes
                    // are available, no fields are read and the count check below returns -30.
                    byte[] count_bytes = new byte[4];
                    src.Read(count_bytes, 0, count_bytes.Length);
                    int count = System.BitConverter.ToInt32(count_bytes, 0);
                    byte[] lenBytes = new byte[4 * count];
                    if (src.Read(lenBytes, 0, lenBytes.Length) == lenBytes.Length)
                    {
                        for (int i = 0; i < count; i++)
                        {
                            int len = System.BitConverter.ToInt32(lenBytes, i * 4);
                            byte[] infoBytes = new byte[len];
                            src.Read(infoBytes, 0, len);
                            infoList.Add(Encoding.Default.GetString(infoBytes));
                        }
                    }
                    if (infoList.Count < 5)
                        return -30;
                    // Field 3 holds the double MD5 of the password written by EncryptFile; a
                    // mismatch returns before any output file is created.
                    if (psw_md5_src != infoList[3])
                        return -90;
                    using (FileStream dst = new FileStream(dstFile, FileMode.Create))
                    {
                        int bytesRead = 0;
                        // Each read takes BUFFER + 16 bytes, so a chunk given to AesTool.Decrypt
                        // lines up with one written by EncryptFile only when each full encrypted
                        // chunk is exactly that long.
                        byte[] buffer = new byte[BUFFER + 16];
                        while ((bytesRead = src.Read(buffer, 0, buffer.Length)) > 0)//一次读取一个缓冲区，直到文件读取完
                        {
                            if (bytesRead == buffer.Length)//读取到缓冲区大小
                            {
                                var enc_bytes = AesTool.Decrypt(buffer, psw);
                                dst.Write(enc_bytes, 0, enc_bytes.Length);
                            }
                            else//读取了部分缓冲区
                            {
                                byte[] tmp = new byte[bytesRead];
                                Buffer.BlockCopy(buffer, 0, tmp, 0, bytesRead);
                                var enc_bytes = AesTool.Decrypt(tmp, psw);
                                dst.Write(enc_bytes, 0, enc_bytes.Length);
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
            // Runs even after a swallowed exception: a partial or missing output (GetMD5 returns
            // an empty string for a missing file) fails the comparison with field 1, so the output
            // is deleted and -404 is returned.
            string md5 = GetMD5(dstFile);
            if (infoList.Count > 1 && md5 == infoList[1])
            {
                return (int)Math.Ceiling((DateTime.Now - t1).TotalSeconds);
            }
            else
            {
                try
                {
                    File.Delete(dstFile);
                }
                catch (Exception)
                {
                }
                return -404;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string[] GetMD5(List<string> files)
        {
            // One result per input path, in the same order; a missing file contributes an empty
            // string.
            string[] md5_arr = new string[files.Count];
            for (int i = 0; i < files.Count; i++)
            {
                md5_arr[i] = GetMD5(files[i]);
            }
            return md5_arr;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetMD5(string file)
        {
            string str = string.Empty;
            // A missing file yields an empty string instead of throwing.
            if (!File.Exists(file))
                return str;
            using (FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read))
            {
                HashAlgorithm instance = MD5.Create();
                byte[] buffer = instance.ComputeHash(fs);//对文本文件进行MD5加密
                // Produces 32 uppercase hex characters, the same form MD5Encrypt returns; e.g.
                // bytes 0xAB 0x01 become "AB01".
                str = BitConverter.ToString(buffer).Replace("-", "");
            }
            return str;
        }

        /// <summary>
        /// MD5加密字符
        /// </summary>
        /// <param name="s"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string MD5Encrypt(string s)
        {
            if (s != null)
            {
                try
                {
                    // Hashes the UTF-8 bytes, so a password hashes the same way regardless of the
                    // machine's code page; null input gives an empty string.
                    byte[] data = Encoding.UTF8.GetBytes(s);
                    return MD5Encrypt(data);
                }
                catch { }
            }
            return "";
        }
        /// <summary>
        /// MD5加密字符数组
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string MD5Encrypt(byte[] data)
        {
            string result = "";
            if (data != null)
            {
                try
                {
                    HashAlgorithm hashtype = MD5.Create();
                    byte[] md5bytes = hashtype.ComputeHash(data);
                    // BitConverter.ToString joins bytes as "AB-01"; removing the dashes leaves the
                    // plain uppercase hex form that DecryptFile compares against the stored
                    // password hash.
                    result = BitConverter.ToString(md5bytes).Replace("-", "");
                }
                catch { }
            }
            return result;
        }

    }
}
