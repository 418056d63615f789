using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using FileVerification.WPFBase.Word;
using Xunit;

namespace FileVerification.Tests.WPFBase
{
    /// <summary>A project's Word document passes through the text control without being destroyed.</summary>
    public class WordDocumentKeptTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "wordkept_" + Guid.NewGuid().ToString("N"));

        public WordDocumentKeptTests() => Directory.CreateDirectory(dir);

        public void Dispose() => Directory.Delete(dir, true);

        private string MakeDocx(string text)
        {
            var path = Path.Combine(dir, "doc.docx");
            using (var zip = ZipFile.Open(path, ZipArchiveMode.Create))
            using (var writer = new StreamWriter(zip.CreateEntry("word/document.xml").Open(), Encoding.UTF8))
                writer.Write("<w:document xmlns:w=\"http://schemas.openxmlformats.org/wordprocessingml/2006/main\"><w:body><w:p><w:r><w:t>"
                    + text + "</w:t></w:r></w:p></w:body></w:document>");
            return path;
        }

        [Fact]
        public void Saving_without_track_changes_keeps_an_unchanged_document_byte_for_byte()
        {
            var path = MakeDocx("Tender notice");
            var target = Path.Combine(dir, "copy.docx");

            WordOperate.SaveCurrentDocWithoutTrackChange(path, target);

            Assert.Equal(File.ReadAllBytes(path), File.ReadAllBytes(target));
        }
    }
}
