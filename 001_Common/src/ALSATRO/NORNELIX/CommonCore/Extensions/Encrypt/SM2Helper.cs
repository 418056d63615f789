/*
 * Wraps SM2 encryption and decryption on the SM2P256V1 curve, with keys held as hex strings.
 * GenerateKeyPair emits the public point and private scalar as uppercase hex. Every encrypt method
 * rebuilds a public key from that hex and calls GmUtil.Sm2Encrypt, and every decrypt method
 * rebuilds a private key and calls GmUtil.Sm2Decrypt. The variants differ only in how plaintext
 * and ciphertext travel: raw bytes, ASCII hex bytes, hex strings or UTF-8 text. No state is
 * shared, but encrypt and decrypt calls must agree on the format.
 */
using Org.BouncyCastle.Asn1.GM;
using Org.BouncyCastle.Asn1.X9;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Math.EC;
using Org.BouncyCastle.Utilities.Encoders;
using System.Text;

namespace ALSATRO.NORNELIX.CommonCore.Extensions.Encrypt
{
    public class SM2Helper
    {
        /// <summary>
        /// 生成SM2密钥对(Hex格式)
        /// </summary>
        /// <returns></returns>
        public static string GenerateKeyPair(out string publicKey, out string privateKey)
        {
            var gm1 = GmUtil.GenerateKeyPair();
            var ecPriv = (ECPrivateKeyParameters)gm1.Private;
            var ecPub = (ECPublicKeyParameters)gm1.Public;
            BigInteger privateKeyD = ecPriv.D;
            ECPoint ecpoint = ecPub.Q;
            // The hex bytes are ASCII, so Encoding.Default turns them into hex text; upper-casing
            // does no harm because Hex.Decode accepts either case, and DecodePoint in the encrypt
            // methods reads this encoding back.
            publicKey = Encoding.Default.GetString(Hex.Encode(ecpoint.GetEncoded())).ToUpper();
            // ToByteArray is signed two's complement, so a D whose top bit is set gains a leading
            // 00 byte (33 bytes, 66 hex digits) and a small D gives fewer bytes; the decrypt
            // methods read it with BigInteger(1, ...), so that byte does not change the value.
            privateKey = Encoding.Default.GetString(Hex.Encode(privateKeyD.ToByteArray())).ToUpper();
            // The keys come back through the out parameters; the returned text joins labels and
            // keys with no separator.
            return "公钥: " + publicKey + "私钥: " + privateKey;
        }

        /// <summary>
        /// SM2 按公钥加密
        /// </summary>
        /// <param name="data">加密内容</param>
        /// <param name="publicKey">公钥</param>
        /// <returns></returns>
        public static byte[] Sm2Encrypt_Byte(byte[] data, string publicKey)
        {
            var pubKey = Hex.Decode(publicKey);
            X9ECParameters ecParam = GMNamedCurves.GetByName("SM2P256V1");
            // DecodePoint throws if the bytes are not a valid point on this curve, and Hex.Decode
            // above fails first on input that is not hex.
            ECPublicKeyParameters pubKeys = new ECPublicKeyParameters(ecParam.Curve.DecodePoint(pubKey),
                 new ECDomainParameters(ecParam));
            return GmUtil.Sm2Encrypt(data, pubKeys);
        }
        /// <summary>
        /// SM2 按公钥加密  -hex 返回的是 Byte[]
        /// <para> 在某些情况  hex 格式 会方便很多  内部已处理和原始加密函数是一致的 </para>
        /// </summary>
        /// <param name="data">加密内容 (hex格式)</param>
        /// <param name="publicKey">公钥</param>
        /// <returns></returns>
        public static byte[] Sm2Encrypt_HexByte(byte[] data, string publicKey)
        {
            var pubKey = Hex.Decode(publicKey);
            X9ECParameters ecParam = GMNamedCurves.GetByName("SM2P256V1");
            ECPublicKeyParameters pubKeys = new ECPublicKeyParameters(ecParam.Curve.DecodePoint(pubKey),
                new ECDomainParameters(ecParam));

            // The data is encrypted as given; only the ciphertext becomes ASCII hex bytes, the
            // form Sm2Decrypt_HexByte decodes before decrypting.
            return Hex.Encode(GmUtil.Sm2Encrypt(data, pubKeys));
        }
        /// <summary>
        /// SM2 按公钥加密  -返回的是字符串格式
        /// <para> 在某些情况下 整体接口如果是 string类型的参数 可以用这个 </para>
        /// </summary>
        /// <param name="data">加密内容</param>
        /// <param name="publicKey">公钥</param>
        /// <returns></returns>
        public static string Sm2EncryptByte_ToStr(byte[] data, string publicKey)
        {
            var pubKey = Hex.Decode(publicKey);
            X9ECParameters ecParam = GMNamedCurves.GetByName("SM2P256V1");
            ECPublicKeyParameters pubKeys = new ECPublicKeyParameters(ecParam.Curve.DecodePoint(pubKey),
                new ECDomainParameters(ecParam));
            byte[] data1 = GmUtil.Sm2Encrypt(data, pubKeys);

            // The hex string returned here is what Sm2Decrypt_Str and Sm2Decrypt_Byte_ByStr
            // decode.
            return Encoding.Default.GetString(Hex.Encode(data1));
        }

        /// <summary>
        /// SM2 按公钥加密  -返回的是字符串格式
        /// <para> 在某些情况下 整体接口如果是 string类型的参数 可以用这个 </para>
        /// </summary>
        /// <param name="data">加密内容</param>
        /// <param name="publicKey">公钥</param>
        /// <returns></returns>
        public static string Sm2Encrypt_Str(string data, string publicKey)
        {
            var pubKey = Hex.Decode(publicKey);
            X9ECParameters ecParam = GMNamedCurves.GetByName("SM2P256V1");
            ECPublicKeyParameters pubKeys = new ECPublicKeyParameters(ecParam.Curve.DecodePoint(pubKey),
                new ECDomainParameters(ecParam));
            // The text is encoded as UTF-8, so Sm2Decrypt_Str, which decodes the plaintext as
            // UTF-8, gets the same string back.
            byte[] data1 = GmUtil.Sm2Encrypt(Encoding.UTF8.GetBytes(data), pubKeys);

            return Encoding.Default.GetString(Hex.Encode(data1));
        }


        /// <summary>
        /// SM2 按私钥解密
        /// </summary>
        /// <param name="data">解密内容</param>
        /// <param name="privateKey">私钥</param>
        /// <returns></returns>
        public static byte[] Sm2Decrypt_Byte(byte[] data, string privateKey)
        {
            var priKey = Hex.Decode(privateKey);
            // BigInteger(1, ...) reads the bytes as a positive magnitude, so private key hex with
            // or without a leading 00 byte gives the same scalar.
            ECPrivateKeyParameters priKeys = new ECPrivateKeyParameters(new BigInteger(1, priKey),
                new ECDomainParameters(GMNamedCurves.GetByName("SM2P256V1")));
            return GmUtil.Sm2Decrypt(data, priKeys);
        }
        /// <summary>
        /// SM2 按私钥解密  - hex格式的 字节数据
        /// </summary>
        /// <param name="data">解密内容</param>
        /// <param name="privateKey">私钥</param>
        /// <returns></returns>
        public static byte[] Sm2Decrypt_HexByte(byte[] data, string privateKey)
        {
            var priKey = Hex.Decode(privateKey);
            ECPrivateKeyParameters priKeys = new ECPrivateKeyParameters(new BigInteger(1, priKey),
                new ECDomainParameters(GMNamedCurves.GetByName("SM2P256V1")));
            // The data must be ASCII hex, as Sm2Encrypt_HexByte returns, and is turned back into
            // raw ciphertext before decryption.
            return GmUtil.Sm2Decrypt(Hex.Decode(data), priKeys);
        }
        /// <summary>
        /// SM2 按私钥解密  如果传入的加密数据是字符串格式的时候 可以用此方法
        /// </summary>
        /// <param name="data">解密内容</param>
        /// <param name="privateKey">私钥</param>
        /// <returns></returns>
        public static string Sm2Decrypt_Str(string data, string privateKey)
        {
            var priKey = Hex.Decode(privateKey);
            ECPrivateKeyParameters priKeys = new ECPrivateKeyParameters(new BigInteger(1, priKey),
                    new ECDomainParameters(GMNamedCurves.GetByName("SM2P256V1")));
            byte[] ss = GmUtil.Sm2Decrypt(Hex.Decode(data), priKeys);
            return Encoding.UTF8.GetString(ss);
        }
        /// <summary>
        /// SM2 按私钥解密 如果传入的加密数据是字符串格式的时候 可以用此方法
        /// </summary>
        /// <param name="data">解密内容</param>
        /// <param name="privateKey">私钥</param>
        /// <returns></returns>
        public static byte[] Sm2Decrypt_Byte_ByStr(string data, string privateKey)
        {
            var priKey = Hex.Decode(privateKey);
            ECPrivateKeyParameters priKeys = new ECPrivateKeyParameters(new BigInteger(1, priKey),
                    new ECDomainParameters(GMNamedCurves.GetByName("SM2P256V1")));
            // Same as Sm2Decrypt_Str, but returns the plaintext bytes without decoding them as
            // UTF-8.
            return GmUtil.Sm2Decrypt(Hex.Decode(data), priKeys);
        }
    }

}
