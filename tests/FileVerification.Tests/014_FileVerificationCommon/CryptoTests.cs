using System.IO;
using FileVerification.Common;
using Xunit;

namespace FileVerification.Tests.CommonHelpers
{
    public class CryptoTests
    {
        [Fact]
        public void DesTextRoundTripsAndWrongKeyGivesInputBack()
        {
            // The key is 8 characters, the length the text methods use as given.
            string cipher = "招标文件 A-01".EncryptDES("k3y!k3y!");
            Assert.NotEqual("招标文件 A-01", cipher);
            Assert.Equal("招标文件 A-01", cipher.DecryptDES("k3y!k3y!"));
            // A wrong key does not throw. The result just differs from the plain text.
            Assert.NotEqual("招标文件 A-01", cipher.DecryptDES("other!!!"));
            // A key that is not 8 characters long falls back to the built-in key.
            Assert.Equal("abc".EncryptDES(), "abc".EncryptDES("short"));
        }

        [Fact]
        public void DesFileRoundTripsAndWrongPasswordThrows()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            string src = Path.Combine(dir, "a.txt"), enc = Path.Combine(dir, "a.enc"), dec = Path.Combine(dir, "a.out");
            // The text ends in a multi-byte character, so a lost or cut final block fails the byte
            // comparison.
            File.WriteAllText(src, new string('x', 200000) + "尾");

            DesHelper.EncryptFile(src, enc, "pw");
            DesHelper.DecryptFile(enc, dec, "pw");
            Assert.Equal(File.ReadAllBytes(src), File.ReadAllBytes(dec));
            // Unlike the text methods, the file decrypt throws on a wrong password.
            Assert.ThrowsAny<System.Exception>(() => DesHelper.DecryptFile(enc, Path.Combine(dir, "b.out"), "wrong"));
            Directory.Delete(dir, true);
        }

        [Fact]
        public void FileEncryptToolRoundTripsAndRefusesWrongPassword()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            string src = Path.Combine(dir, "a.pdf"), enc = src + FileEncryptTool.FileExt, dec = Path.Combine(dir, "b.pdf");
            // 1 MiB + 77 bytes, so the data does not end on a round size. Seed 1 makes the bytes
            // the same on every run.
            byte[] data = new byte[1024 * 1024 + 77];
            new System.Random(1).NextBytes(data);
            File.WriteAllBytes(src, data);

            Assert.True(FileEncryptTool.EncryptFile(src, enc, "密码1") >= 0);
            Assert.True(FileEncryptTool.DecryptFile(enc, dec, "密码1") >= 0);
            Assert.Equal(data, File.ReadAllBytes(dec));
            // Failures come back as codes: -90 for a wrong password, -11 for a missing source
            // file. Success is zero or more.
            Assert.Equal(-90, FileEncryptTool.DecryptFile(enc, Path.Combine(dir, "c.pdf"), "密码2"));
            Assert.Equal(-11, FileEncryptTool.EncryptFile(Path.Combine(dir, "none"), enc, "密码1"));
            Directory.Delete(dir, true);
        }
    }
}
