// Plain stand-in for Aspose.PDF (paid engine, not to use): documents hold no pages or fields;
// searching finds nothing; optimising and saving do nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Aspose.Pdf.Optimization;
using Aspose.Pdf.Text;

namespace Aspose.Pdf
{
    public enum SaveFormat
    {
        Pdf,
    }

    public class Document : IDisposable
    {
        public Document(string fileName)
        {
        }

        public Document(Stream input)
        {
        }

        public PageCollection Pages { get; } = new PageCollection();

        public OutlineCollection Outlines { get; } = new OutlineCollection();

        public Forms.Form Form { get; } = new Forms.Form();

        public void OptimizeResources(OptimizationOptions options)
        {
        }

        public void Save(string outputFileName)
        {
        }

        public void Save(string outputFileName, SaveFormat format)
        {
        }

        public void Dispose()
        {
        }
    }

    public class Page
    {
        public int Number { get; set; }

        public AnnotationCollection Annotations { get; } = new AnnotationCollection();
    }

    public class AnnotationCollection
    {
        public int Count { get; private set; }

        public void Clear()
        {
            Count = 0;
        }
    }

    /// <summary>
    /// Pages are numbered from 1, as the callers use them.
    /// </summary>
    public class PageCollection : IEnumerable<Page>
    {
        private readonly List<Page> _pages = new List<Page>();

        public int Count => _pages.Count;

        public Page this[int index] => _pages[index - 1];

        public void Accept(TextFragmentAbsorber visitor)
        {
        }

        public void Delete(int index)
        {
            _pages.RemoveAt(index - 1);
        }

        public void Add(PageCollection pages)
        {
            _pages.AddRange(pages);
        }

        public void Insert(int pageNumber, Page page)
        {
            _pages.Insert(pageNumber - 1, page);
        }

        public IEnumerator<Page> GetEnumerator()
        {
            return _pages.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}

namespace Aspose.Pdf.Text
{
    public class TextFragmentCollection
    {
        public int Count { get; internal set; }
    }

    public class TextFragmentAbsorber
    {
        public TextFragmentAbsorber(string phrase)
        {
            Phrase = phrase;
        }

        public string Phrase { get; }

        public TextFragmentCollection TextFragments { get; } = new TextFragmentCollection();
    }
}

namespace Aspose.Pdf.Optimization
{
    public class ImageCompressionOptions
    {
        public bool CompressImages { get; set; }
        public int ImageQuality { get; set; }
    }

    public class OptimizationOptions
    {
        public ImageCompressionOptions ImageCompressionOptions { get; } = new ImageCompressionOptions();
        public bool RemoveUnusedObjects { get; set; }
    }
}

namespace Aspose.Pdf.Forms
{
    public class Form : IEnumerable<Field>
    {
        private readonly List<Field> _fields = new List<Field>();

        public IEnumerator<Field> GetEnumerator()
        {
            return _fields.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class Field
    {
    }

    public class Signature
    {
        public string Authority { get; set; }
    }

    public class SignatureField : Field
    {
        public Signature Signature { get; set; }
    }
}

namespace Aspose.Pdf.Facades
{
    /// <summary>
    /// Tells only whether the file starts with the PDF header.
    /// </summary>
    public class PdfFileInfo : IDisposable
    {
        public PdfFileInfo(string inputFile)
        {
            var header = new byte[5];
            using (var stream = File.OpenRead(inputFile))
            {
                IsPdfFile = stream.Read(header, 0, header.Length) == header.Length
                    && System.Text.Encoding.ASCII.GetString(header) == "%PDF-";
            }
        }

        public bool IsPdfFile { get; }

        public void Close()
        {
        }

        public void Dispose()
        {
        }
    }
}
