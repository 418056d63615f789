// Stand-in for Aspose.Pdf (paid, not to be used): a PDF document as a list of empty pages. Nothing
// is parsed or rendered; absorbers find nothing and devices write nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Aspose.Pdf
{
    public enum SaveFormat { Pdf, Doc, DocX, Html, Xps }
    public enum ImageFilterType { Flate, Jpeg, Jpeg2000, CCITTFax, JBIG2 }

    public class Rectangle
    {
        public Rectangle(double llx, double lly, double urx, double ury) { LLX = llx; LLY = lly; URX = urx; URY = ury; }
        public double LLX { get; set; }
        public double LLY { get; set; }
        public double URX { get; set; }
        public double URY { get; set; }
        public double Width => URX - LLX;
        public double Height => URY - LLY;
    }

    public class XImage
    {
        public int Width { get; set; }
        public int Height { get; set; }
        public ImageFilterType FilterType { get; set; }
        public string Name { get; set; }
        public void Save(Stream stream) { }
        public void Save(Stream stream, System.Drawing.Imaging.ImageFormat format) { }
    }

    public class XImageCollection : IEnumerable<XImage>
    {
        readonly List<XImage> items = new List<XImage>();
        public int Count => items.Count;
        public XImage this[int index] => items[index - 1];
        public void Add(Stream stream) => items.Add(new XImage());
        public void Delete(int index) => items.RemoveAt(index - 1);
        public IEnumerator<XImage> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
    }

    public class Resources
    {
        public XImageCollection Images { get; } = new XImageCollection();
    }

    public class ImagePlacement
    {
        public XImage Image { get; set; } = new XImage();
        public Rectangle Rectangle { get; set; } = new Rectangle(0, 0, 0, 0);
        public Page Page { get; set; }
        public void Save(Stream stream) { }
        public void Replace(Stream stream) { }
    }

    public abstract class Absorber
    {
        public virtual void Visit(Page page) { }
        public virtual void Visit(Document document) { }
    }

    public class ImagePlacementAbsorber : Absorber
    {
        public List<ImagePlacement> ImagePlacements { get; } = new List<ImagePlacement>();
    }

    public class Page
    {
        public int Number { get; internal set; }
        public Resources Resources { get; } = new Resources();
        public Annotations.AnnotationCollection Annotations { get; } = new Annotations.AnnotationCollection();
        public Rectangle Rect { get; set; } = new Rectangle(0, 0, 595, 842);
        /// <summary>
        /// Every page is blank here whatever the threshold, unlike Aspose.Pdf, which judges the
        /// page's content.
        /// </summary>
        public bool IsBlank(double fillThresholdFactor) => true;
        public void Accept(Absorber absorber) => absorber.Visit(this);
        public void Accept(Text.TextFragmentAbsorber absorber) => absorber.Visit(this);
    }

    public class PageCollection : IEnumerable<Page>
    {
        readonly List<Page> items = new List<Page>();
        void Renumber() { for (int i = 0; i < items.Count; i++) items[i].Number = i + 1; }
        public int Count => items.Count;
        public Page this[int index] => items[index - 1];
        public Page Add() { var p = new Page(); items.Add(p); Renumber(); return p; }
        public void Add(Page page) { items.Add(page); Renumber(); }
        public void Add(PageCollection pages) { items.AddRange(pages.ToList()); Renumber(); }
        public void Add(ICollection<Page> pages) { items.AddRange(pages); Renumber(); }
        public Page Insert(int pageNumber, Page page) { items.Insert(Math.Min(items.Count, Math.Max(0, pageNumber - 1)), page); Renumber(); return page; }
        public Page Insert(int pageNumber) => Insert(pageNumber, new Page());
        public void Delete(int pageNumber) { items.RemoveAt(pageNumber - 1); Renumber(); }
        public void Delete(int[] pageNumbers) { foreach (var n in pageNumbers.OrderByDescending(n => n)) Delete(n); }
        public void Delete() { items.Clear(); }
        public void Accept(Absorber absorber) { foreach (var p in items) p.Accept(absorber); }
        public void Accept(Text.TextFragmentAbsorber absorber) { foreach (var p in items) p.Accept(absorber); }
        public IEnumerator<Page> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
    }

    public class OutlineItemCollection : IEnumerable<OutlineItemCollection>
    {
        readonly List<OutlineItemCollection> items = new List<OutlineItemCollection>();
        public OutlineItemCollection(OutlineCollection parent) { }
        public string Title { get; set; }
        public object Destination { get; set; }
        public int Level { get; set; }
        public int Count => items.Count;
        public void Add(OutlineItemCollection item) => items.Add(item);
        public void Delete() { }
        public IEnumerator<OutlineItemCollection> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
    }

    public class OutlineCollection : IEnumerable<OutlineItemCollection>
    {
        readonly List<OutlineItemCollection> items = new List<OutlineItemCollection>();
        public int Count => items.Count;
        public void Add(OutlineItemCollection item) => items.Add(item);
        public void Delete() => items.Clear();
        public IEnumerator<OutlineItemCollection> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
    }

    public class Document : IDisposable
    {
        public Document() { }
        /// <summary>
        /// The file is neither opened nor checked, so a missing path gives an empty document here,
        /// where Aspose.Pdf throws.
        /// </summary>
        public Document(string fileName) { FileName = fileName; }
        public Document(Stream stream) { }
        public string FileName { get; }
        public PageCollection Pages { get; } = new PageCollection();
        public Forms.Form Form { get; } = new Forms.Form();
        public OutlineCollection Outlines { get; } = new OutlineCollection();
        public void Save() { }
        public void Save(string fileName) { }
        public void Save(string fileName, SaveFormat format) { }
        public void Save(Stream stream) { }
        public void Save(Stream stream, SaveFormat format) { }
        public void OptimizeResources() { }
        public void OptimizeResources(Optimization.OptimizationOptions options) { }
        public void Optimize() { }
        public void Dispose() { }
    }
}

namespace Aspose.Pdf.Annotations
{
    public class XYZExplicitDestination
    {
        public XYZExplicitDestination(Page page, double left, double top, double zoom) { Page = page; Left = left; Top = top; Zoom = zoom; }
        public Page Page { get; }
        public double Left { get; }
        public double Top { get; }
        public double Zoom { get; }
        public override string ToString() => $"{Page?.Number} XYZ {Left} {Top} {Zoom}";
    }

    public class Annotation { }

    public class AnnotationCollection : IEnumerable<Annotation>
    {
        readonly List<Annotation> items = new List<Annotation>();
        public int Count => items.Count;
        public void Clear() => items.Clear();
        public void Delete(int index) => items.RemoveAt(index - 1);
        public IEnumerator<Annotation> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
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
        public bool RemoveUnusedObjects { get; set; }
        public ImageCompressionOptions ImageCompressionOptions { get; } = new ImageCompressionOptions();
        /// <summary>
        /// This returns options with every flag off, unlike Aspose.Pdf, where All() turns every
        /// optimization on.
        /// </summary>
        public static OptimizationOptions All() => new OptimizationOptions();
    }
}

namespace Aspose.Pdf.Forms
{
    public class Signature
    {
        public string Authority { get; set; }
        public string Reason { get; set; }
        public string Location { get; set; }
        public DateTime Date { get; set; }
    }

    public class Field
    {
        public string Name { get; set; }
    }

    public class SignatureField : Field
    {
        public Signature Signature { get; set; }
    }

    public class Form : IEnumerable<Field>
    {
        readonly List<Field> items = new List<Field>();
        public int Count => items.Count;
        public Field[] Fields => items.ToArray();
        public IEnumerator<Field> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
    }
}

namespace Aspose.Pdf.Devices
{
    public class Resolution
    {
        public Resolution(int value) { X = value; Y = value; }
        public Resolution(int x, int y) { X = x; Y = y; }
        public int X { get; }
        public int Y { get; }
    }

    public class JpegDevice
    {
        public JpegDevice() { }
        public JpegDevice(Resolution resolution) { Resolution = resolution; }
        public JpegDevice(Resolution resolution, int quality) { Resolution = resolution; Quality = quality; }
        public JpegDevice(int width, int height, Resolution resolution) { Resolution = resolution; }
        public Resolution Resolution { get; }
        public int Quality { get; }
        public void Process(Page page, Stream output) { }
        public void Process(Page page, string outputFileName) { }
    }
}

namespace Aspose.Pdf.Text
{
    public class Position
    {
        /// <summary>
        /// The y indent is dropped and there is no YIndent, unlike Aspose.Pdf, which keeps both.
        /// </summary>
        public Position(double xIndent, double yIndent) { XIndent = xIndent; }
        public double XIndent { get; set; }
    }

    public class Font
    {
        public string FontName { get; set; }
    }

    public static class FontRepository
    {
        public static Font FindFont(string fontName) => new Font { FontName = fontName };
    }

    public class TextState
    {
        public Font Font { get; set; }
        public float FontSize { get; set; }
    }

    public class TextFragment
    {
        public TextFragment() { }
        public TextFragment(string text) { Text = text; }
        public string Text { get; set; } = "";
        public Position Position { get; set; } = new Position(0, 0);
        public Position BaselinePosition { get; set; } = new Position(0, 0);
        public TextState TextState { get; } = new TextState();
        public Page Page { get; set; }
        public Rectangle Rectangle { get; set; } = new Rectangle(0, 0, 0, 0);
    }

    public class TextFragmentCollection : IEnumerable<TextFragment>
    {
        readonly List<TextFragment> items = new List<TextFragment>();
        public int Count => items.Count;
        public TextFragment this[int index] => items[index - 1];
        public void Add(TextFragment fragment) => items.Add(fragment);
        public IEnumerator<TextFragment> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
    }

    public class TextFragmentAbsorber : Absorber
    {
        public TextFragmentAbsorber() { }
        public TextFragmentAbsorber(string phrase) { }
        public TextFragmentCollection TextFragments { get; } = new TextFragmentCollection();
    }

    public class TextAbsorber : Absorber
    {
        public string Text { get; private set; } = "";
    }

    public class TextBuilder
    {
        public TextBuilder(Page page) { Page = page; }
        public Page Page { get; }
        public void AppendText(TextFragment textFragment) { }
    }
}

namespace Aspose.Pdf.Facades
{
    public class PdfFileInfo : IDisposable
    {
        public PdfFileInfo(string inputFile) { InputFile = inputFile; }
        public string InputFile { get; }
        /// <summary>True when the file starts with the PDF header; nothing else is read.</summary>
        public bool IsPdfFile
        {
            get
            {
                try
                {
                    using (var fs = File.OpenRead(InputFile))
                    {
                        var head = new byte[5];
                        return fs.Read(head, 0, 5) == 5 && System.Text.Encoding.ASCII.GetString(head) == "%PDF-";
                    }
                }
                catch (IOException) { return false; }
                catch (UnauthorizedAccessException) { return false; }
            }
        }
        public void Close() { }
        public void Dispose() { }
    }
}
