// Stand-in for TX Text Control (document engine, not served): what a text holder loaded, and how it is saved.
// There is no layout engine. The text and its bookmarks (w:bookmarkStart names, at their places in the text) are
// read from a .docx's word/document.xml (text formats are taken as they are); a document that was loaded and not
// changed is saved back byte for byte in its own format; a save as PDF writes a PDF holding the text through the
// served iText port; a changed document is saved as a plain .docx holding the text and bookmarks (Word formats)
// or as its text (the other formats).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace TXTextControl
{
    internal sealed class DocumentContent
    {
        enum Kind { Word, Text, Internal, Pdf }

        byte[] loadedBytes;
        string loadedText;
        Kind loadedKind;

        /// <summary>The loaded document's bookmarks: each name and its place (0-based) in the text.</summary>
        public List<KeyValuePair<string, int>> Targets { get; } = new List<KeyValuePair<string, int>>();

        static Kind KindOf(string streamType)
        {
            switch (streamType)
            {
                case "AdobePDF": return Kind.Pdf;
                case "MSWord": case "OpenXMLFormat": case "WordprocessingML": case "WordProcessingML": return Kind.Word;
                case "RichTextFormat": case "HTMLFormat": case "PlainText": case "PlainAnsiText": return Kind.Text;
                default: return Kind.Internal;
            }
        }

        /// <summary>Takes what was loaded and returns its text.</summary>
        public string Load(byte[] data, Enum streamType)
        {
            loadedBytes = data ?? new byte[0];
            loadedKind = KindOf(streamType.ToString());
            Targets.Clear();
            return loadedText = Read(loadedBytes, Targets);
        }

        /// <summary>Loads a file, or, for the text formats, the string itself when it names no file.</summary>
        public string Load(string data, StreamType streamType) =>
            File.Exists(data) ? Load(File.ReadAllBytes(data), streamType)
            : Load(KindOf(streamType.ToString()) == Kind.Text ? Encoding.UTF8.GetBytes(data ?? "") : null, streamType);

        public string Load(Stream stream, StreamType streamType)
        {
            var memory = new MemoryStream();
            stream.CopyTo(memory);
            return Load(memory.ToArray(), streamType);
        }

        public void Forget() { loadedBytes = null; Targets.Clear(); }

        /// <summary>The document in the given format; targets are the holder's bookmarks (the loaded ones when not given).</summary>
        public byte[] Save(string text, Enum streamType, IEnumerable<DocumentTarget> targets = null)
        {
            var kind = KindOf(streamType.ToString());
            if (kind == Kind.Pdf) return PdfOf(text);
            var marks = targets?.Select(t => new KeyValuePair<string, int>(t.Name, t.Start - 1)).ToList() ?? Targets;
            if (loadedBytes != null && kind == loadedKind && text == loadedText && marks.SequenceEqual(Targets)) return loadedBytes;
            return kind == Kind.Word ? DocxOf(text, marks) : Encoding.UTF8.GetBytes(text ?? "");
        }

        public static string TextOf(byte[] data) => Read(data, null);

        /// <summary>The text of a document, one line a paragraph; its bookmarks go into targets when given.</summary>
        static string Read(byte[] data, List<KeyValuePair<string, int>> targets)
        {
            if (data.Length > 1 && data[0] == 'P' && data[1] == 'K')
            {
                using (var zip = new ZipArchive(new MemoryStream(data), ZipArchiveMode.Read))
                {
                    var entry = zip.GetEntry("word/document.xml");
                    if (entry == null) return "";
                    using (var s = entry.Open())
                    {
                        XNamespace w = "http://schemas.openxmlformats.org/wordprocessingml/2006/main";
                        var text = new StringBuilder();
                        var first = true;
                        foreach (var element in XDocument.Load(s).Descendants())
                        {
                            if (element.Name == w + "p") { if (!first) text.Append('\n'); first = false; }
                            else if (element.Name == w + "t") text.Append(element.Value);
                            else if (element.Name == w + "bookmarkStart") targets?.Add(new KeyValuePair<string, int>((string)element.Attribute(w + "name"), text.Length));
                        }
                        return text.ToString();
                    }
                }
            }
            // A binary Word document (OLE) or a PDF holds no text this stand-in can read.
            if (data.Length > 3 && ((data[0] == 0xD0 && data[1] == 0xCF) || (data[0] == '%' && data[1] == 'P')))
                return "";
            return Encoding.UTF8.GetString(data).TrimStart('\uFEFF');
        }

        static byte[] DocxOf(string text, List<KeyValuePair<string, int>> targets)
        {
            XNamespace w = "http://schemas.openxmlformats.org/wordprocessingml/2006/main";
            XElement Run(string part) => part.TrimEnd('\r').Length == 0 ? null : new XElement(w + "r", new XElement(w + "t", new XAttribute(XNamespace.Xml + "space", "preserve"), part.TrimEnd('\r')));
            var body = new XElement(w + "body");
            int lineStart = 0, id = 0;
            foreach (var line in (text ?? "").Split('\n'))
            {
                // Each bookmark goes in at its place in its paragraph, as an empty range.
                var paragraph = new XElement(w + "p");
                var done = 0;
                foreach (var target in targets.Where(t => t.Value >= lineStart && t.Value <= lineStart + line.Length).OrderBy(t => t.Value))
                {
                    paragraph.Add(Run(line.Substring(done, target.Value - lineStart - done)),
                        new XElement(w + "bookmarkStart", new XAttribute(w + "id", id), new XAttribute(w + "name", target.Key ?? "")),
                        new XElement(w + "bookmarkEnd", new XAttribute(w + "id", id++)));
                    done = target.Value - lineStart;
                }
                paragraph.Add(Run(line.Substring(done)));
                body.Add(paragraph);
                lineStart += line.Length + 1;
            }
            var memory = new MemoryStream();
            using (var zip = new ZipArchive(memory, ZipArchiveMode.Create, true))
            {
                Write(zip, "[Content_Types].xml", "<?xml version=\"1.0\" encoding=\"UTF-8\"?><Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\">"
                    + "<Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/><Default Extension=\"xml\" ContentType=\"application/xml\"/>"
                    + "<Override PartName=\"/word/document.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.wordprocessingml.document.main+xml\"/></Types>");
                Write(zip, "_rels/.rels", "<?xml version=\"1.0\" encoding=\"UTF-8\"?><Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\">"
                    + "<Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument\" Target=\"word/document.xml\"/></Relationships>");
                Write(zip, "word/document.xml", new XDocument(new XElement(w + "document", new XAttribute(XNamespace.Xmlns + "w", w), body)).ToString());
            }
            return memory.ToArray();
        }

        static void Write(ZipArchive zip, string name, string content)
        {
            using (var writer = new StreamWriter(zip.CreateEntry(name).Open(), new UTF8Encoding(false)))
                writer.Write(content);
        }

        static byte[] PdfOf(string text)
        {
            var memory = new MemoryStream();
            var document = new iTextSharp.text.Document();
            var writer = iTextSharp.text.pdf.PdfWriter.GetInstance(document, memory);
            document.Open();
            writer.PageEmpty = false;
            // SimSun where the system has it (Windows), so Chinese text shows; the built-in font otherwise.
            var simSun = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Fonts), "simsun.ttc");
            var font = File.Exists(simSun)
                ? new iTextSharp.text.Font(iTextSharp.text.pdf.BaseFont.CreateFont(simSun + ",0", iTextSharp.text.pdf.BaseFont.IDENTITY_H, true))
                : new iTextSharp.text.Font();
            foreach (var line in (text ?? "").Split('\n'))
                document.Add(new iTextSharp.text.Paragraph(line.TrimEnd('\r'), font));
            document.Close();
            return memory.ToArray();
        }
    }
}
