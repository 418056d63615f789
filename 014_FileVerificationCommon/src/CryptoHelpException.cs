/*
 * Message-only application exception that DecryptFile throws when a decrypted file fails its
 * marker, hash or length check.
 */
using System;
using System.Runtime.CompilerServices;

namespace FileVerification.Common
{
    /// <summary>
    /// 加解密帮助类异常
    /// </summary>
    public class CryptoHelpException : ApplicationException
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CryptoHelpException(string msg) : base(msg) { }
    }

}
