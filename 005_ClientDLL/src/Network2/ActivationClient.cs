using System;
using System.Security.Cryptography;
using System.Text;

namespace Network2
{
    /// <summary>
    /// Checks the signature the licence server issued for an activation record
    /// (ActivationStore.VerifyActivation).
    /// </summary>
    internal static class ActivationClient
    {
        /// <summary>
        /// True only when signature (Base64) is a valid RSA/SHA1 signature of data under
        /// publicKey (an RSA key in XML form). Any malformed input gives false.
        /// </summary>
        public static bool VerifySignature(string data, string signature, string publicKey)
        {
            try
            {
                using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
                {
                    rsa.FromXmlString(publicKey);
                    return rsa.VerifyData(Encoding.UTF8.GetBytes(data), new SHA1CryptoServiceProvider(), Convert.FromBase64String(signature));
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
