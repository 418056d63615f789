/*
 * Compresses text into a Base64 string with LZ4 and back. CompressStr UTF-8 encodes the text,
 * wraps it with LZ4Codec.Wrap and Base64-encodes the result, and DecompressStr reverses each step.
 */
using LZ4;
using Newtonsoft.Json;
using System;
using System.Text;
using System.Runtime.CompilerServices;

namespace FileVerification.Common
{
    public class Lz4Lib
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string CompressStr(string text)
        {
            // 压缩文本
            var compressed = Convert.ToBase64String(LZ4.LZ4Codec.Wrap(Encoding.UTF8.GetBytes(text)));
            return compressed;
        }

        /// <summary>
        /// Input that is not valid Base64 throws FormatException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string DecompressStr(string compressed)
        {
            // 解压文本
            var text = Encoding.UTF8.GetString(LZ4.LZ4Codec.Unwrap(Convert.FromBase64String(compressed)));
            return text;
        }
    }
}
