using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.util;
using FileVerification.Model;
using FileVerification.WPFBase.Word;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Xunit;

namespace FileVerification.Tests.WPFBase
{
    /// <summary>
    /// The merge and catalogue stages of PdfOperate.GenerateProjectToPdf, on small PDFs made here
    /// (the Word conversion before them needs the text control, the stamping after them Windows fonts).
    /// </summary>
    public class PdfOperateTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance per test, so every test gets its own folder, removed in
        /// Dispose.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "pdfop_" + Guid.NewGuid().ToString("N"));

        public PdfOperateTests() => Directory.CreateDirectory(dir);

        public void Dispose() => Directory.Delete(dir, true);

        /// <summary>
        /// Each page carries a paragraph. Each mark becomes an outline entry pointing at "page XYZ
        /// 0 800 0".
        /// </summary>
        private string MakePdf(string name, Rectangle size, int pages, params (string Title, int Page)[] marks)
        {
            var path = Path.Combine(dir, name);
            var document = new Document(size);
            var writer = PdfWriter.GetInstance(document, new FileStream(path, FileMode.Create));
            document.Open();
            for (var i = 1; i <= pages; i++)
            {
                document.NewPage();
                document.Add(new Paragraph(name + " " + i));
            }
            writer.Outlines = marks.Select(m => (INullValueDictionary<string, object>)new NullValueDictionary<string, object>
            {
                { "Title", m.Title }, { "Action", "GoTo" }, { "Page", m.Page + " XYZ 0 800 0" }
            }).ToList();
            document.Close();
            return path;
        }

        /// <summary>
        /// Invokes a private static method. args is returned because reflection writes out and ref
        /// results back into that array.
        /// </summary>
        private static object[] Call(string method, params object[] args)
        {
            typeof(PdfOperate).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, args);
            return args;
        }

        private static List<string> Outline(string path)
        {
            var reader = new PdfReader(path);
            // Each entry is reduced to "title@page", dropping the position on the page.
            var titles = SimpleBookmark.GetBookmark(reader).Select(b => b["Title"] + "@" + b["Page"].ToString().Split(' ')[0]).ToList();
            reader.Close();
            return titles;
        }

        private static WordTemplateConfigInfo Node(decimal idx, string name) =>
            new WordTemplateConfigInfo { Idx = idx, Name = name, IsBuildBookMark = true };

        [Fact]
        public void SectionsAreMergedWithTheirBookmarksShiftedByThePagesBefore()
        {
            var configs = new List<WordTemplateConfigInfo> { Node(1, "第一章"), Node(2, "第二章") };
            // Both the numbering start and the catalogue are tied to the second chapter.
            configs[1].IsPageNumberStart = true;
            configs[1].IsInsertCatalog = true;
            var first = MakePdf("a.pdf", PageSize.A4, 2, ("第一章", 1));
            var second = MakePdf("b.pdf", PageSize.A4, 3, ("第二章", 2));
            var merged = Path.Combine(dir, "merged.pdf");

            var args = Call("CreateWordIndex", configs,
                new List<PdfFileInfo> { new PdfFileInfo { FileName = first }, new PdfFileInfo { FileName = second } },
                merged, null, 0, null, null);

            var reader = new PdfReader(merged);
            Assert.Equal(5, reader.NumberOfPages);
            reader.Close();
            // The second file's bookmark on its page 2 is moved past the first file's 2 pages: 2 +
            // 2 = 4.
            Assert.Equal(new[] { "第一章@1", "第二章@4" }, Outline(merged));
            Assert.Equal(new[] { "第一章", "第二章" }, ((List<KeyValuePair<string, string>>)args[3]).Select(b => b.Key));
            // The catalogue place and the numbering start both come from the second chapter's page.
            Assert.Equal(4, args[4]);
            Assert.Equal(4, args[6]);
            // The section files are deleted once merged.
            Assert.False(File.Exists(first) || File.Exists(second));
        }

        [Fact]
        public void CatalogueIsInsertedAtItsPageAndLaterBookmarksAndDestinationsMovePastIt()
        {
            var configs = new List<WordTemplateConfigInfo> { Node(1, "第一章"), Node(2, "第二章") };
            var body = MakePdf("body.pdf", PageSize.A4, 5, ("第一章", 1), ("第二章", 4));
            var catalogue = MakePdf("catalogue.pdf", PageSize.A5, 1);
            var output = Path.Combine(dir, "out.pdf");

            // The catalogue goes in at page 2. The map is keyed by "title_page" as
            // CreateWordIndex's results are.
            Call("SetOutlines", configs, body, catalogue, output, 2,
                new Dictionary<string, string> { { "第一章_1", "1" }, { "第二章_4", "2" } });

            var reader = new PdfReader(output);
            // 5 body pages plus the 1 catalogue page.
            Assert.Equal(6, reader.NumberOfPages);
            // Page 2 is the A5 catalogue and page 3 is the A4 body, so the insert did not replace
            // a page.
            Assert.Equal(PageSize.A5.Height, reader.GetPageSize(2).Height);
            Assert.Equal(PageSize.A4.Height, reader.GetPageSize(3).Height);
            var destinations = reader.GetNamedDestination();
            // One named destination per chapter, on its page in the output (names are written in
            // the library's one-byte string form, so they are matched by page here).
            var destinationPages = destinations.Values.Select(d => ((PdfIndirectReference)((PdfArray)PdfReader.GetPdfObject(d))[0]).Number);
            Assert.Equal(new[] { reader.GetPageOrigRef(1).Number, reader.GetPageOrigRef(5).Number }.OrderBy(n => n), destinationPages.OrderBy(n => n));
            reader.Close();
            // The bookmark on page 1 is before the catalogue and stays put. The one on page 4
            // moves to 5.
            Assert.Equal(new[] { "第一章@1", "第二章@5" }, Outline(output));
            // The body and catalogue inputs are deleted after the output is written.
            Assert.False(File.Exists(body) || File.Exists(catalogue));
        }
    }
}
