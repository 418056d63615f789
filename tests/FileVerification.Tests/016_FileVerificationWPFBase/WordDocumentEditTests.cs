using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using FileVerification.Model;
using FileVerification.WPFBase.Word;
using TXTextControl;
using Xunit;

namespace FileVerification.Tests.WPFBase
{
    /// <summary>
    /// WordOperate's edits of a loaded .docx, as the tender and bid sides make them: the title page removed before an
    /// export, a chapter between two bookmarks switched to a template's content, and a template's table filled in.
    /// </summary>
    public class WordDocumentEditTests
    {
        static string P(string text) => "<w:p><w:r><w:t>" + text + "</w:t></w:r></w:p>";
        /// <summary>
        /// The bookmark spans nothing and sits at the start of the paragraph, just before its text.
        /// </summary>
        static string Mark(string name, string text) => "<w:p><w:bookmarkStart w:id=\"0\" w:name=\"" + name + "\"/><w:bookmarkEnd w:id=\"0\"/><w:r><w:t>" + text + "</w:t></w:r></w:p>";

        /// <summary>
        /// The smallest package the loader accepts: content types, root relationships and
        /// document.xml, written as UTF-8 without a BOM.
        /// </summary>
        static byte[] Docx(string body)
        {
            var memory = new MemoryStream();
            // The stream is left open because ToArray is read after the archive is disposed, which
            // is when its central directory gets written.
            using (var zip = new ZipArchive(memory, ZipArchiveMode.Create, true))
            {
                void Entry(string name, string content) { using (var writer = new StreamWriter(zip.CreateEntry(name).Open(), new UTF8Encoding(false))) writer.Write(content); }
                Entry("[Content_Types].xml", "<?xml version=\"1.0\"?><Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\"><Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/><Default Extension=\"xml\" ContentType=\"application/xml\"/><Override PartName=\"/word/document.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.wordprocessingml.document.main+xml\"/></Types>");
                Entry("_rels/.rels", "<?xml version=\"1.0\"?><Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument\" Target=\"word/document.xml\"/></Relationships>");
                Entry("word/document.xml", "<?xml version=\"1.0\"?><w:document xmlns:w=\"http://schemas.openxmlformats.org/wordprocessingml/2006/main\"><w:body>" + body + "</w:body></w:document>");
            }
            return memory.ToArray();
        }

        static ServerTextControl Load(byte[] data)
        {
            var document = new ServerTextControl();
            document.Load(data, BinaryStreamType.WordprocessingML);
            return document;
        }

        /// <summary>
        /// Saving and reloading makes the asserts see what the .docx would hold, not only the
        /// in-memory state.
        /// </summary>
        static ServerTextControl SavedAndLoaded(ServerTextControl document)
        {
            document.Save(out byte[] saved, BinaryStreamType.WordprocessingML);
            return Load(saved);
        }

        [Fact]
        public void ExportWithoutTitlePageRemovesOnlyThePageBeforeTheFirstBreak()
        {
            var document = Load(Docx(P("封面") + "<w:p><w:r><w:br w:type=\"page\"/></w:r></w:p>" + P("正文")));
            // Removes page 1 only, the part before the first page break.
            WordOperate.RemovePage(document, 1);
            // Trimmed because paragraph ends show as '\n' in Text.
            Assert.Equal("正文", SavedAndLoaded(document).Text.Trim('\n'));
        }

        [Fact]
        public void ChapterSwitchPutsTheTemplateBetweenItsBookmarks()
        {
            string template = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".docx");
            File.WriteAllBytes(template, Docx(P("新章节一") + P("新章节二")));
            // "chapter" marks an empty spot. "next" directly after it bounds the chapter.
            var document = Load(Docx(P("前言") + Mark("chapter", "") + Mark("next", "后记")));
            // The map goes from bookmark name to template path. The template content fills from
            // "chapter" up to the next bookmark.
            WordOperate.DynamicSwitchWord(document, new List<ValidateInfo>(), new Dictionary<string, string> { { "chapter", template } }, null, null, null, null, null, null);
            // Deleted right away, so the content must already have been copied into the document.
            File.Delete(template);

            var reloaded = SavedAndLoaded(document);
            var text = reloaded.Text;
            Assert.True(text.IndexOf("前言") < text.IndexOf("新章节一") && text.IndexOf("新章节一") < text.IndexOf("新章节二") && text.IndexOf("新章节二") < text.IndexOf("后记"), text);
            // Start is one-based, so IndexOf + 1 means "next" still sits just before its text and
            // was not pulled into the inserted content.
            Assert.Equal(text.IndexOf("后记") + 1, reloaded.DocumentTargets.Cast<DocumentTarget>().Single(t => t.Name == "next").Start);
        }

        [Fact]
        public void TemplateTableUnderItsBookmarkIsFilledAndKeptAsATable()
        {
            // The bookmark lies in the first header cell, and the second row is blank for data.
            var document = Load(Docx(P("人员表") + "<w:tbl><w:tr><w:tc>" + Mark("ryb", "姓名") + "</w:tc><w:tc>" + P("职务") + "</w:tc></w:tr>"
                + "<w:tr><w:tc>" + P("") + "</w:tc><w:tc>" + P("") + "</w:tc></w:tr></w:tbl>" + P("以上")));
            // The template editor puts its table bookmarks in as not deleteable; a dynamic table that is not to be replaced is then filled in place.
            document.DocumentTargets.Cast<DocumentTarget>().Single().Deleteable = false;
            var data = new WordDataTable { MarkName = "ryb", CellCount = 2, IsDynamicTable = true, NotRelpaceWithExist = true };
            // RowIndex 2 addresses the blank second row, and both values must land in it.
            data.Rows.Add(new Row { RowIndex = 2, Cells = new List<Cell> { new Cell("张三", 2, 1), new Cell("项目经理", 2, 2) } });

            Assert.True(WordOperate.UpdateTable(document, new List<WordDataTable> { data }));

            var table = SavedAndLoaded(document).Tables.Cast<Table>().Single();
            // Sorted by row and column, so the check does not depend on the order cells are
            // enumerated in. Single also checks that the table was not split or duplicated.
            Assert.Equal(new[] { "姓名", "职务", "张三", "项目经理" }, table.Cells.OrderBy(c => c.Row).ThenBy(c => c.Column).Select(c => c.Text));
        }
    }
}
