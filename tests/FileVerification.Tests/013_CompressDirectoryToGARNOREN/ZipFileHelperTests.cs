using System.IO;
using System.IO.Compression;
using CompressDirectoryToGARNOREN;
using Xunit;

namespace FileVerification.Tests.Compress
{
    public class ZipFileHelperTests
    {
        [Fact]
        public void ReviseFolderZipsToArchiveWithoutSuffix()
        {
            string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            string dir = Path.Combine(root, "Bid_Revise");
            Directory.CreateDirectory(Path.Combine(dir, "sub"));
            File.WriteAllText(Path.Combine(dir, "sub", "a.txt"), "abc");

            // The archive is written at exactly the given path, with no extension added. Entry
            // names are relative to the zipped folder, so "Bid_Revise" is not part of them.
            ZipFileHelper.DoZipFiles(dir, Path.Combine(root, "Bid"), CompressionLevel.Optimal, false);

            using (var zip = ZipFile.OpenRead(Path.Combine(root, "Bid")))
                Assert.Contains(zip.Entries, e => e.FullName.Replace('\\', '/') == "sub/a.txt");
            Directory.Delete(root, true);
        }
    }
}
