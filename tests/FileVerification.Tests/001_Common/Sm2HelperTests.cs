using System;
using ALSATRO.NORNELIX.CommonCore.Extensions.Encrypt;
using Xunit;

namespace FileVerification.Tests.CommonLib
{
    public class Sm2HelperTests
    {
        [Fact]
        public void TextEncryptedWithPublicKeyDecryptsOnlyWithItsPrivateKey()
        {
            SM2Helper.GenerateKeyPair(out string publicKey, out string privateKey);
            SM2Helper.GenerateKeyPair(out _, out string otherPrivateKey);

            string cipher = SM2Helper.Sm2Encrypt_Str("投标文件 abc", publicKey);

            Assert.Equal("投标文件 abc", SM2Helper.Sm2Decrypt_Str(cipher, privateKey));
            Assert.ThrowsAny<Exception>(() => SM2Helper.Sm2Decrypt_Str(cipher, otherPrivateKey));
        }

        [Fact]
        public void HexByteFormRoundTripsAndMatchesStringForm()
        {
            SM2Helper.GenerateKeyPair(out string publicKey, out string privateKey);
            byte[] data = { 1, 2, 3, 250 };

            byte[] hexCipher = SM2Helper.Sm2Encrypt_HexByte(data, publicKey);

            Assert.Equal(data, SM2Helper.Sm2Decrypt_HexByte(hexCipher, privateKey));
            Assert.Equal(data, SM2Helper.Sm2Decrypt_Byte_ByStr(System.Text.Encoding.ASCII.GetString(hexCipher), privateKey));
        }
    }
}
