using Org.BouncyCastle.Asn1.GM;
using Org.BouncyCastle.Asn1.X9;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Security;
using System;

namespace ALSATRO.NORNELIX.CommonCore.Extensions.Encrypt
{
    /// <summary>
    /// SM2 primitives over BouncyCastle on the SM2P256V1 curve, used by SM2Helper.
    /// Ciphertext is laid out C1C3C2 (GM/T 0003); BouncyCastle's engine gives C1C2C3, so the two parts are swapped.
    /// </summary>
    public static class GmUtil
    {
        /// <summary>
        /// C3 is the SM3 digest, which is always 32 bytes whatever the curve.
        /// </summary>
        private const int C3Length = 32;

        private static ECDomainParameters Domain()
        {
            X9ECParameters ecParam = GMNamedCurves.GetByName("SM2P256V1");
            return new ECDomainParameters(ecParam);
        }

        public static AsymmetricCipherKeyPair GenerateKeyPair()
        {
            ECKeyPairGenerator generator = new ECKeyPairGenerator();
            generator.Init(new ECKeyGenerationParameters(Domain(), new SecureRandom()));
            return generator.GenerateKeyPair();
        }

        public static byte[] Sm2Encrypt(byte[] data, AsymmetricKeyParameter publicKey)
        {
            SM2Engine engine = new SM2Engine();
            engine.Init(true, new ParametersWithRandom(publicKey, new SecureRandom()));
            byte[] c1c2c3 = engine.ProcessBlock(data, 0, data.Length);
            // C1 is whatever remains after the plaintext and the digest. On SM2P256V1 it is 65
            // bytes, so 10 bytes of data give 65 + 10 + 32 = 107 bytes of ciphertext.
            int c1Length = c1c2c3.Length - data.Length - C3Length;
            byte[] result = new byte[c1c2c3.Length];
            Array.Copy(c1c2c3, 0, result, 0, c1Length);
            Array.Copy(c1c2c3, c1Length + data.Length, result, c1Length, C3Length);
            Array.Copy(c1c2c3, c1Length, result, c1Length + C3Length, data.Length);
            return result;
        }

        public static byte[] Sm2Decrypt(byte[] data, AsymmetricKeyParameter privateKey)
        {
            // Any key that is not an EC private key throws InvalidCastException here.
            ECPrivateKeyParameters key = (ECPrivateKeyParameters)privateKey;
            // This is the size of an uncompressed point: (256 + 7) / 8 * 2 + 1 = 65, a prefix byte
            // plus two 32-byte coordinates. The split below assumes C1 takes this form.
            int c1Length = (key.Parameters.Curve.FieldSize + 7) / 8 * 2 + 1;
            // Input shorter than C1 plus C3 (97 bytes on this curve) makes this negative, and the
            // copies below throw.
            int c2Length = data.Length - c1Length - C3Length;
            byte[] c1c2c3 = new byte[data.Length];
            Array.Copy(data, 0, c1c2c3, 0, c1Length);
            Array.Copy(data, c1Length + C3Length, c1c2c3, c1Length, c2Length);
            Array.Copy(data, c1Length, c1c2c3, c1Length + c2Length, C3Length);
            SM2Engine engine = new SM2Engine();
            engine.Init(false, privateKey);
            return engine.ProcessBlock(c1c2c3, 0, c1c2c3.Length);
        }
    }
}
