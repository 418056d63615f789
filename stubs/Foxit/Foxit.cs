// Stand-in for the Foxit PDF SDK for .NET (not served by the package registry): only the members this suite calls.
// Load opens the file with PdfPig (served): pages give their text and each character's box, and bookmarks whose
// target is a page of the document (a destination or a GoTo action) give that page. A document has no signatures;
// annotations and saves change nothing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UglyToad.PdfPig;
using UglyToad.PdfPig.Outline;

namespace foxit.common
{
    public class PauseCallback
    {
    }

    public struct DateTime
    {
        public ushort year;
        public ushort month;
        public ushort day;
        public ushort hour;
        public ushort minute;
        public ushort second;
    }
}

namespace foxit.common.fxcrt
{
    public class RectF
    {
        public float left;
        public float bottom;
        public float right;
        public float top;

        public RectF()
        {
        }

        public RectF(float left, float bottom, float right, float top)
        {
            this.left = left;
            this.bottom = bottom;
            this.right = right;
            this.top = top;
        }

        public float Width()
        {
            return right - left;
        }

        public float Height()
        {
            return top - bottom;
        }
    }
}

namespace foxit.pdf.objects
{
    public class PDFObject : IDisposable
    {
        public enum Type
        {
            e_String = 3,
            e_Name = 4,
            e_Stream = 7,
            e_Reference = 9
        }

        /// <summary>The stand-in holds no object: none of the types.</summary>
        public new Type GetType()
        {
            return default;
        }

        public PDFObject GetDirectObject()
        {
            return this;
        }

        public PDFDictionary GetDict()
        {
            return new PDFDictionary();
        }

        public string GetWideString()
        {
            return string.Empty;
        }

        public string GetName()
        {
            return string.Empty;
        }

        public PDFStream GetStream()
        {
            return new PDFStream();
        }

        public void Dispose()
        {
        }
    }

    public class PDFDictionary : PDFObject
    {
        public PDFObject GetElement(string key)
        {
            return null;
        }
    }

    public class PDFStream : PDFObject
    {
        public int GetDataSize(bool is_raw_data)
        {
            return 0;
        }

        public bool GetData(bool is_raw_data, uint size, IntPtr out_buffer)
        {
            return false;
        }
    }
}

namespace foxit.pdf.actions
{
    public class Action : IDisposable
    {
        public enum Type
        {
            e_TypeUnknown = 0,
            e_TypeGoto = 1
        }

        /// <summary>0-based page the action goes to, -1 for none.</summary>
        internal readonly int PageIndex;

        internal Action(int pageIndex)
        {
            PageIndex = pageIndex;
        }

        public new Type GetType()
        {
            return PageIndex >= 0 ? Type.e_TypeGoto : Type.e_TypeUnknown;
        }

        public void Dispose()
        {
        }
    }

    public class Destination : IDisposable
    {
        private readonly int pageIndex;

        internal Destination(int pageIndex)
        {
            this.pageIndex = pageIndex;
        }

        public int GetPageIndex(PDFDoc document)
        {
            return pageIndex;
        }

        public void Dispose()
        {
        }
    }

    public class GotoAction : Action
    {
        public GotoAction(Action action) : base(action.PageIndex)
        {
        }

        public Destination GetDestination()
        {
            return PageIndex >= 0 ? new Destination(PageIndex) : null;
        }
    }
}

namespace foxit.pdf.annots
{
    public class Annot : IDisposable
    {
        public enum Type
        {
            e_UnknownType = 0,
            e_Square = 5
        }

        public void Dispose()
        {
        }
    }

    public class Square : Annot
    {
        public Square(Annot annot)
        {
        }

        public uint FillColor { get; private set; }
        public float Opacity { get; private set; }

        public void SetBorderColor(uint color)
        {
        }

        public void SetFillColor(uint fill_color)
        {
            FillColor = fill_color;
        }

        public void SetOpacity(float opacity)
        {
            Opacity = opacity;
        }
    }
}

namespace foxit.pdf.interform
{
    public class Field : IDisposable
    {
        public objects.PDFDictionary GetDict()
        {
            return new objects.PDFDictionary();
        }

        public void Dispose()
        {
        }
    }
}

namespace foxit.pdf
{
    using foxit.common;
    using foxit.common.fxcrt;
    using foxit.pdf.annots;

    public class PDFDoc : IDisposable
    {
        public enum SaveFlags
        {
            e_SaveFlagNoOriginal = 2
        }

        private PdfDocument document;

        public PDFDoc(string path)
        {
            Path = path;
        }

        public string Path { get; }

        /// <summary>Opens the file; 0 when it opens, 1 (file error) or 2 (format error) when not.</summary>
        public int Load(byte[] password)
        {
            byte[] bytes;
            try
            {
                bytes = File.ReadAllBytes(Path);
            }
            catch (Exception)
            {
                return 1;
            }

            try
            {
                var options = new ParsingOptions { Password = password == null ? null : Encoding.UTF8.GetString(password) };
                document = PdfDocument.Open(bytes, options);
                return 0;
            }
            catch (Exception)
            {
                return 2;
            }
        }

        /// <summary>The page at the 0-based index; throws when the document is not loaded or has no such page.</summary>
        public PDFPage GetPage(int index)
        {
            if (document == null)
            {
                throw new InvalidOperationException("The document is not loaded.");
            }

            return new PDFPage(document.GetPage(index + 1));
        }

        /// <summary>The outline's root; a document that is not loaded or has no outline has a root without children.</summary>
        public Bookmark GetRootBookmark()
        {
            Bookmarks bookmarks = null;
            document?.TryGetBookmarks(out bookmarks);
            return new Bookmark(null, -1, bookmarks?.Roots ?? new BookmarkNode[0]);
        }

        public int GetSignatureCount()
        {
            return 0;
        }

        public Signature GetSignature(int index)
        {
            return new Signature();
        }

        public bool SaveAs(string file_path, int save_flags)
        {
            return true;
        }

        public void Dispose()
        {
        }
    }

    public class PDFPage : IDisposable
    {
        public enum ParseFlags
        {
            e_ParsePageNormal = 0
        }

        internal readonly UglyToad.PdfPig.Content.Page Page;

        internal PDFPage(UglyToad.PdfPig.Content.Page page)
        {
            Page = page;
        }

        public int StartParse(int flags, PauseCallback pause, bool is_reparse)
        {
            return 0;
        }

        public Annot AddAnnot(Annot.Type type, RectF rect)
        {
            return new Annot();
        }

        public void Dispose()
        {
        }
    }

    public class TextPageCharInfo
    {
        public RectF char_outbox = new RectF();
    }

    /// <summary>
    /// A page's text in the order it is drawn, "\r\n" where a letter leaves the line of the one before;
    /// character i of the text has the box of GetCharInfo(i) (an empty box for the line breaks).
    /// </summary>
    public class TextPage : IDisposable
    {
        public enum Flags
        {
            e_ParseTextNormal = 0
        }

        private readonly StringBuilder text = new StringBuilder();
        private readonly List<TextPageCharInfo> chars = new List<TextPageCharInfo>();

        public TextPage(PDFPage page, int flags)
        {
            UglyToad.PdfPig.Content.Letter previous = null;
            foreach (var letter in page.Page.Letters)
            {
                if (previous != null && Math.Abs(letter.StartBaseLine.Y - previous.StartBaseLine.Y) > letter.PointSize / 2)
                {
                    text.Append("\r\n");
                    chars.Add(new TextPageCharInfo());
                    chars.Add(new TextPageCharInfo());
                }

                var box = letter.GlyphRectangle;
                foreach (var c in letter.Value)
                {
                    text.Append(c);
                    chars.Add(new TextPageCharInfo { char_outbox = new RectF((float)box.Left, (float)box.Bottom, (float)box.Right, (float)box.Top) });
                }

                previous = letter;
            }
        }

        public int GetCharCount()
        {
            return text.Length;
        }

        public string GetChars(int start, int count)
        {
            return text.ToString(start, Math.Min(count, text.Length - start));
        }

        public TextPageCharInfo GetCharInfo(int char_index)
        {
            return chars[char_index];
        }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// One outline entry: entry <c>index</c> of the entries on its level (-1 for the root), with its children.
    /// Past the last entry of a level it is empty.
    /// </summary>
    public class Bookmark : IDisposable
    {
        private readonly IReadOnlyList<BookmarkNode> level;
        private readonly int index;
        private readonly IReadOnlyList<BookmarkNode> children;

        internal Bookmark(IReadOnlyList<BookmarkNode> level, int index, IReadOnlyList<BookmarkNode> rootChildren = null)
        {
            this.level = level;
            this.index = index;
            children = rootChildren ?? Node?.Children ?? new BookmarkNode[0];
        }

        private BookmarkNode Node => index >= 0 && index < level.Count ? level[index] : null;

        public bool IsEmpty()
        {
            return index >= 0 && Node == null;
        }

        public string GetTitle()
        {
            return Node?.Title ?? string.Empty;
        }

        public bool HasChild()
        {
            return children.Count > 0;
        }

        public Bookmark GetFirstChild()
        {
            return new Bookmark(children, 0);
        }

        public Bookmark GetNextSibling()
        {
            return index < 0 ? null : new Bookmark(level, index + 1);
        }

        /// <summary>A GoTo action to the entry's page where it targets a page of the document, else an action of no known type.</summary>
        public actions.Action GetAction()
        {
            return new actions.Action(Node is DocumentBookmarkNode node ? node.PageNumber - 1 : -1);
        }

        public void Dispose()
        {
        }
    }

    public class Signature : interform.Field
    {
        public enum States
        {
            e_StateUnknown = 0,
            e_StateVerifyNoChange = 0x0080
        }

        public int StartVerify(IntPtr client_data, PauseCallback pause)
        {
            return 0;
        }

        public uint GetState()
        {
            return (uint)States.e_StateUnknown;
        }

        public foxit.common.DateTime GetSignTime()
        {
            return new foxit.common.DateTime();
        }

        public string GetCertificateInfo(string key)
        {
            return string.Empty;
        }
    }
}
