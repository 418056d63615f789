// Stand-in for the Foxit PDF SDK for .NET (not served by the package registry): only the members this suite calls.
// There is no PDF engine behind it: a document has no text, no bookmarks and no signatures; annotations
// and saves change nothing. Members hold their values and do nothing more.
using System;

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
            e_InvalidType = 0,
            e_Boolean = 1,
            e_Number = 2,
            e_String = 3,
            e_Name = 4,
            e_Array = 5,
            e_Dictionary = 6,
            e_Stream = 7,
            e_Null = 8,
            e_Reference = 9
        }

        public new Type GetType()
        {
            return Type.e_Null;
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

        public new Type GetType()
        {
            return Type.e_TypeUnknown;
        }

        public void Dispose()
        {
        }
    }

    public class Destination : IDisposable
    {
        public int GetPageIndex(PDFDoc document)
        {
            return -1;
        }

        public void Dispose()
        {
        }
    }

    public class GotoAction : Action
    {
        public GotoAction(Action action)
        {
        }

        public Destination GetDestination()
        {
            return null;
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

        public uint BorderColor { get; private set; }
        public uint FillColor { get; private set; }
        public float Opacity { get; private set; }

        public void SetBorderColor(uint color)
        {
            BorderColor = color;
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
            e_SaveFlagNormal = 0,
            e_SaveFlagIncremental = 1,
            e_SaveFlagNoOriginal = 2
        }

        public PDFDoc(string path)
        {
            Path = path;
        }

        public string Path { get; }

        public int Load(byte[] password)
        {
            return 0;
        }

        public PDFPage GetPage(int index)
        {
            return new PDFPage();
        }

        public Bookmark GetRootBookmark()
        {
            return new Bookmark();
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

    public class TextPage : IDisposable
    {
        public enum Flags
        {
            e_ParseTextNormal = 0
        }

        public TextPage(PDFPage page, int flags)
        {
        }

        public int GetCharCount()
        {
            return 0;
        }

        public string GetChars(int start, int count)
        {
            return string.Empty;
        }

        public TextPageCharInfo GetCharInfo(int char_index)
        {
            return new TextPageCharInfo();
        }

        public void Dispose()
        {
        }
    }

    public class Bookmark : IDisposable
    {
        public bool IsEmpty()
        {
            return true;
        }

        public string GetTitle()
        {
            return string.Empty;
        }

        public bool HasChild()
        {
            return false;
        }

        public Bookmark GetFirstChild()
        {
            return null;
        }

        public Bookmark GetNextSibling()
        {
            return null;
        }

        public actions.Action GetAction()
        {
            return null;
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
