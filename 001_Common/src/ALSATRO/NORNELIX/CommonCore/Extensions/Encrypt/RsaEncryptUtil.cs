using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Encodings;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Security;
using System;

namespace ALSATRO.NORNELIX.CommonCore.Extensions.Encrypt
{
    /// <summary>
    /// RSA helper used by OceanBaseDbHelper to read the database password from settings.
    /// </summary>
    public static class RsaEncryptUtil
    {
        /// <summary>
        /// Decrypts base64 data that was encrypted with the private key, using the base64 public key
        /// (X.509 SubjectPublicKeyInfo), PKCS#1 padding.
        /// </summary>
        public static byte[] DecryptByPublicKey(string data, string publicKey)
        {
            AsymmetricKeyParameter key = PublicKeyFactory.CreateKey(Convert.FromBase64String(publicKey));
            IAsymmetricBlockCipher cipher = new Pkcs1Encoding(new RsaEngine());
            cipher.Init(false, key);
            byte[] input = Convert.FromBase64String(data);
            int blockSize = cipher.GetInputBlockSize();
            using (var output = new System.IO.MemoryStream())
            {
                for (int offset = 0; offset < input.Length; offset += blockSize)
                {
                    byte[] block = cipher.ProcessBlock(input, offset, Math.Min(blockSize, input.Length - offset));
                    output.Write(block, 0, block.Length);
                }
                return output.ToArray();
            }
        }
    }
}
