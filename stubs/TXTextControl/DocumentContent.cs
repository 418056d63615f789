// Stand-in for TX Text Control (document engine, not served): what a text holder loaded, and how it is saved.
// There is no layout engine. The text, its bookmarks (w:bookmarkStart names) and its fields (Word fields, simple
// or complex: the instruction's first word is the type name, the rest the parameters, the result is the field's
// text), its page breaks ('\f') and its tables (each cell's row, column and place) are read at their places from a
// .docx's word/document.xml (text formats are taken as they are); a document that was loaded and not changed is saved
// back byte for byte in its own format; a save as PDF writes a PDF holding the text (a page break starts a new page)
// through the served iText port; a changed document is saved as a plain .docx holding the text, page breaks, tables,
// bookmarks and application fields (Word formats; each field a complex Word field whose name, ID, format and
// Editable ride on its begin mark in a namespace Word ignores) or as its text (the other formats).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace TXTextControl
{
    internal sealed class DocumentContent
    {
        enum Kind { Word, Text, Internal, Pdf }

        byte[] loadedBytes;
        string loadedText;
        Kind loadedKind;
        List<string> loadedFields = new List<string>();
        static readonly XNamespace w = "http://schemas.openxmlformats.org/wordprocessingml/2006/main";
        /// <summary>Where a field's name, ID, format and Editable are kept (Word ignores it, see mc:Ignorable).</summary>
        static readonly XNamespace fieldData = "urn:stand-in:application-field";

        /// <summary>The loaded document's bookmarks: each name and its place (0-based) in the text.</summary>
        public List<KeyValuePair<string, int>> Targets { get; } = new List<KeyValuePair<string, int>>();

        /// <summary>The loaded document's fields at their places, for the holder to take in.</summary>
        public List<ApplicationField> Fields { get; } = new List<ApplicationField>();

        /// <summary>The loaded document's tables, their cells at their places, for the holder to take in.</summary>
        public List<Table> Tables { get; } = new List<Table>();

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
            Fields.Clear();
            Tables.Clear();
            loadedText = Read(loadedBytes, Targets, Fields, Tables);
            loadedFields = Fields.Select(Key).ToList();
            return loadedText;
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

        public void Forget() { loadedBytes = null; Targets.Clear(); Fields.Clear(); Tables.Clear(); }

        /// <summary>The document in the given format; targets are the holder's bookmarks (the loaded ones when not given),
        /// fields its application fields, tables its tables.</summary>
        public byte[] Save(string text, Enum streamType, IEnumerable<DocumentTarget> targets = null, IEnumerable<ApplicationField> fields = null, IEnumerable<Table> tables = null)
        {
            var kind = KindOf(streamType.ToString());
            if (kind == Kind.Pdf) return PdfOf(text);
            var marks = targets?.Select(t => new KeyValuePair<string, int>(t.Name, t.Start - 1)).ToList() ?? Targets;
            var fieldList = fields?.ToList() ?? new List<ApplicationField>();
            if (loadedBytes != null && kind == loadedKind && text == loadedText && marks.SequenceEqual(Targets) && fieldList.Select(Key).SequenceEqual(loadedFields)) return loadedBytes;
            return kind == Kind.Word ? DocxOf(text, marks, fieldList, tables?.ToList() ?? new List<Table>()) : Encoding.UTF8.GetBytes(text ?? "");
        }

        /// <summary>What is saved of a field besides its text, to tell whether the loaded fields were changed.</summary>
        static string Key(ApplicationField field) =>
            string.Join("\u0001", field.Start, field.Length, field.TypeName, field.Name, field.ID, (int)field.Format, field.Editable, string.Join("\u0002", field.Parameters ?? new string[0]));

        public static string TextOf(byte[] data) => Read(data, null);

        /// <summary>The text of a document, one line a paragraph; its bookmarks, fields and tables go into targets, fields and tables when given.</summary>
        static string Read(byte[] data, List<KeyValuePair<string, int>> targets, List<ApplicationField> fields = null, List<Table> tables = null)
        {
            if (data.Length > 1 && data[0] == 'P' && data[1] == 'K')
            {
                using (var zip = new ZipArchive(new MemoryStream(data), ZipArchiveMode.Read))
                {
                    var entry = zip.GetEntry("word/document.xml");
                    if (entry == null) return "";
                    using (var s = entry.Open())
                    {
                        var text = new StringBuilder();
                        var first = true;
                        var found = new List<ApplicationField>();
                        // Complex fields not ended yet: each one's begin mark, instruction, and where its result starts (-1 while in the instruction).
                        var open = new Stack<(XElement Begin, StringBuilder Instruction, int Start)>();
                        // Where each paragraph's text starts and ends.
                        var paragraphs = new Dictionary<XElement, (int Start, int End)>();
                        XElement last = null;
                        var document = XDocument.Load(s);
                        foreach (var element in document.Descendants())
                        {
                            var fieldChar = (string)element.Attribute(w + "fldCharType");
                            if (element.Name == w + "p")
                            {
                                if (last != null) paragraphs[last] = (paragraphs[last].Start, text.Length);
                                if (!first) text.Append('\n');
                                first = false;
                                paragraphs[last = element] = (text.Length, text.Length);
                            }
                            else if (element.Name == w + "t") { if (!open.Any(o => o.Start < 0)) text.Append(element.Value); }
                            else if (element.Name == w + "br" && (string)element.Attribute(w + "type") == "page") { if (!open.Any(o => o.Start < 0)) text.Append('\f'); }
                            else if (element.Name == w + "bookmarkStart") targets?.Add(new KeyValuePair<string, int>((string)element.Attribute(w + "name"), text.Length));
                            else if (element.Name == w + "fldSimple")
                                found.Add(FieldOf(element, (string)element.Attribute(w + "instr"), string.Concat(element.Descendants(w + "t").Select(t => t.Value)), text.Length));
                            else if (element.Name == w + "instrText" && open.Count > 0 && open.Peek().Start < 0) open.Peek().Instruction.Append(element.Value);
                            else if (fieldChar == "begin") open.Push((element, new StringBuilder(), -1));
                            else if (fieldChar == "separate" && open.Count > 0) { var o = open.Pop(); open.Push((o.Begin, o.Instruction, text.Length)); }
                            else if (fieldChar == "end" && open.Count > 0)
                            {
                                var o = open.Pop();
                                var start = o.Start < 0 ? text.Length : o.Start;
                                found.Add(FieldOf(o.Begin, o.Instruction.ToString(), text.ToString(start, text.Length - start), start));
                            }
                        }
                        fields?.AddRange(found.OrderBy(f => f.Start));
                        if (last != null) paragraphs[last] = (paragraphs[last].Start, text.Length);
                        // A cell runs from the start of its first paragraph to the end of its last.
                        foreach (var tbl in tables == null ? Enumerable.Empty<XElement>() : document.Descendants(w + "tbl"))
                        {
                            var table = new Table { ID = tables.Count + 10 };
                            var rows = tbl.Elements(w + "tr").ToList();
                            for (var r = 0; r < rows.Count; r++)
                            {
                                table.Rows.items.Add(new TableRow { Row = r + 1 });
                                var cells = rows[r].Elements(w + "tc").ToList();
                                for (var c = 0; c < cells.Count; c++)
                                {
                                    var inCell = cells[c].Descendants(w + "p").Where(paragraphs.ContainsKey).ToList();
                                    if (inCell.Count == 0) continue;
                                    int start = paragraphs[inCell[0]].Start, end = paragraphs[inCell[inCell.Count - 1]].End;
                                    table.Cells.items.Add(new TableCell { Row = r + 1, Column = c + 1, Start = start + 1, length = end - start });
                                }
                            }
                            var columns = rows.Select(row => row.Elements(w + "tc").Count()).DefaultIfEmpty(0).Max();
                            for (var c = 1; c <= columns; c++) table.Columns.items.Add(new TableColumn { Column = c });
                            tables.Add(table);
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

        /// <summary>A field read from a Word field: the instruction's first word is its type name, the rest (quoted or not) its parameters.</summary>
        static ApplicationField FieldOf(XElement begin, string instruction, string result, int start)
        {
            var words = Regex.Matches(instruction ?? "", @"""((?:\\[""\\]|[^""])*)""|[^\s""]+").Cast<Match>()
                .Select(m => m.Groups[1].Success ? Regex.Replace(m.Groups[1].Value, @"\\([""\\])", "$1") : m.Value).ToList();
            var format = (int?)begin.Attribute(fieldData + "format");
            return new ApplicationField(format.HasValue ? (ApplicationFieldFormat)format.Value : ApplicationFieldFormat.MSWord, words.FirstOrDefault() ?? "", result, words.Skip(1).ToArray())
            {
                Name = (string)begin.Attribute(fieldData + "name"), ID = (int?)begin.Attribute(fieldData + "id") ?? 0,
                Editable = (string)begin.Attribute(fieldData + "editable") != "0", Start = start + 1
            };
        }

        static string Quoted(string word) => "\"" + (word ?? "").Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";

        static byte[] DocxOf(string text, List<KeyValuePair<string, int>> targets, List<ApplicationField> fields, List<Table> tables)
        {
            // A part of a line: its text runs, with a page break run for each '\f'.
            IEnumerable<XElement> Run(string part) => part.TrimEnd('\r').Split('\f').SelectMany((piece, i) => new[]
            {
                i == 0 ? null : new XElement(w + "r", new XElement(w + "br", new XAttribute(w + "type", "page"))),
                piece.Length == 0 ? null : new XElement(w + "r", new XElement(w + "t", new XAttribute(XNamespace.Xml + "space", "preserve"), piece)),
            }).Where(run => run != null);
            XElement Mark(string type, params object[] data) => new XElement(w + "r", new XElement(w + "fldChar", new XAttribute(w + "fldCharType", type), data));
            // What goes in at each place, in this order: ends of fields (inner ones first), bookmarks (as empty
            // ranges), starts of fields (outer ones first), empty fields.
            text = text ?? "";
            var marks = new List<(int Place, int Order, int Rank, XElement[] Parts)>();
            var id = 0;
            foreach (var target in targets)
                marks.Add((target.Value, 1, 0, new[] { new XElement(w + "bookmarkStart", new XAttribute(w + "id", id), new XAttribute(w + "name", target.Key ?? "")), new XElement(w + "bookmarkEnd", new XAttribute(w + "id", id++)) }));
            foreach (var field in fields)
            {
                int start = Math.Max(0, Math.Min(field.Start - 1, text.Length)), end = Math.Max(start, Math.Min(start + field.Length, text.Length));
                var type = string.IsNullOrEmpty(field.TypeName) || field.TypeName.Any(c => char.IsWhiteSpace(c) || c == '"') ? Quoted(field.TypeName) : field.TypeName;
                var begin = new[] { Mark("begin", field.Name == null ? null : new XAttribute(fieldData + "name", field.Name), field.ID == 0 ? null : new XAttribute(fieldData + "id", field.ID),
                        new XAttribute(fieldData + "format", (int)field.Format), field.Editable ? null : new XAttribute(fieldData + "editable", "0")),
                    new XElement(w + "r", new XElement(w + "instrText", new XAttribute(XNamespace.Xml + "space", "preserve"), " " + string.Join(" ", new[] { type }.Concat((field.Parameters ?? new string[0]).Select(Quoted))) + " ")),
                    Mark("separate") };
                if (end > start) { marks.Add((start, 2, -end, begin)); marks.Add((end, 0, -start, new[] { Mark("end") })); }
                else marks.Add((start, 3, 0, begin.Concat(new[] { Mark("end") }).ToArray()));
            }
            var paragraphs = new List<(int Start, XElement Paragraph)>();
            var lineStart = 0;
            foreach (var line in text.Split('\n'))
            {
                var paragraph = new XElement(w + "p");
                var done = 0;
                foreach (var mark in marks.Where(m => m.Place >= lineStart && m.Place <= lineStart + line.Length).OrderBy(m => m.Place).ThenBy(m => m.Order).ThenBy(m => m.Rank))
                {
                    paragraph.Add(Run(line.Substring(done, mark.Place - lineStart - done)), mark.Parts);
                    done = mark.Place - lineStart;
                }
                paragraph.Add(Run(line.Substring(done)));
                paragraphs.Add((lineStart, paragraph));
                lineStart += line.Length + 1;
            }
            // The paragraphs of each outermost table go into its cells (a nested table's stay paragraphs of its cell).
            var spans = tables.Where(t => t.Cells.Count > 0).Select(t => (Table: t, Start: t.Cells.Min(c => c.Start - 1), End: t.Cells.Max(c => c.Start - 1 + c.Length))).ToList();
            spans = spans.Where(t => !spans.Any(o => o.Table != t.Table && o.Start <= t.Start && t.End <= o.End && (o.Start < t.Start || t.End < o.End || spans.IndexOf(o) < spans.IndexOf(t)))).ToList();
            var body = new XElement(w + "body");
            for (var i = 0; i < paragraphs.Count;)
            {
                var span = spans.FirstOrDefault(t => t.Start <= paragraphs[i].Start && paragraphs[i].Start <= t.End);
                if (span.Table == null) { body.Add(paragraphs[i++].Paragraph); continue; }
                body.Add(new XElement(w + "tbl", new XElement(w + "tblGrid", span.Table.Columns.Select(c => new XElement(w + "gridCol"))),
                    span.Table.Cells.GroupBy(c => c.Row).OrderBy(row => row.Key).Select(row => new XElement(w + "tr", row.OrderBy(c => c.Column).Select(c => new XElement(w + "tc",
                        paragraphs.Where(p => c.Start - 1 <= p.Start && p.Start <= c.Start - 1 + c.Length).Select(p => p.Paragraph).DefaultIfEmpty(new XElement(w + "p"))))))));
                while (i < paragraphs.Count && paragraphs[i].Start <= span.End) i++;
            }
            var memory = new MemoryStream();
            using (var zip = new ZipArchive(memory, ZipArchiveMode.Create, true))
            {
                Write(zip, "[Content_Types].xml", "<?xml version=\"1.0\" encoding=\"UTF-8\"?><Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\">"
                    + "<Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/><Default Extension=\"xml\" ContentType=\"application/xml\"/>"
                    + "<Override PartName=\"/word/document.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.wordprocessingml.document.main+xml\"/></Types>");
                Write(zip, "_rels/.rels", "<?xml version=\"1.0\" encoding=\"UTF-8\"?><Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\">"
                    + "<Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument\" Target=\"word/document.xml\"/></Relationships>");
                XNamespace mc = "http://schemas.openxmlformats.org/markup-compatibility/2006";
                Write(zip, "word/document.xml", new XDocument(new XElement(w + "document", new XAttribute(XNamespace.Xmlns + "w", w), new XAttribute(XNamespace.Xmlns + "mc", mc),
                    new XAttribute(XNamespace.Xmlns + "f", fieldData), new XAttribute(mc + "Ignorable", "f"), body)).ToString());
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
            {
                var pieces = line.TrimEnd('\r').Split('\f');
                for (var i = 0; i < pieces.Length; i++)
                {
                    if (i > 0) document.NewPage();
                    document.Add(new iTextSharp.text.Paragraph(pieces[i], font));
                }
            }
            document.Close();
            return memory.ToArray();
        }
    }
}
