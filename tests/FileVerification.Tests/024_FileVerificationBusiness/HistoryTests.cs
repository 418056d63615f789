using System;
using System.IO;
using FileVerification.Business;
using FileVerification.Business.DataManager;
using FileVerification.Common;
using Xunit;

namespace FileVerification.Tests.Business
{
    public class HistoryTests
    {
        public HistoryTests()
        {
            // The programs build the data services once at start, before any manager is used.
            DataServiceIoc.InitDataService();
        }

        [Fact]
        public void FileGenerationLogIsEncryptedAndAppended()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);

            DataHistoryManager.AddFileGenHistory(dir, "first");
            // The second call appends to the same log rather than replacing it.
            DataHistoryManager.AddFileGenHistory(dir, "second");

            string log = Path.Combine(dir, FileConstant.Cg_Filename);
            // The log on disk is encrypted; reading it back needs Cg_Encrypt.
            Assert.DoesNotContain("first", File.ReadAllText(log));
            string plain = Path.Combine(dir, "plain.txt");
            FileEncryptTool.DecryptFile(log, plain, FileConstant.Cg_Encrypt);
            // Every entry is written with a leading newline, so the decrypted log starts with one.
            Assert.Equal(Environment.NewLine + "first" + Environment.NewLine + "second", File.ReadAllText(plain));
        }
    }
}
