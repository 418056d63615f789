// Stand-in for iTextSharp.text.pdf.parser (text extraction, missing from the served LGPL port):
// Vector and LineSegment do their plain maths; PdfReaderContentParser reads the page with PdfPig (served)
// and hands the listener each letter in the order it is drawn, with its baseline and its box's top and
// bottom as ascent and descent lines.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using PigDocument = UglyToad.PdfPig.PdfDocument;
using UglyToad.PdfPig.Content;

namespace iTextSharp.text.pdf.parser
{
    public class Vector
    {
        public const int I1 = 0;
        public const int I2 = 1;
        public const int I3 = 2;

        private readonly float[] vals = new float[3];

        public Vector(float x, float y, float z)
        {
            vals[I1] = x;
            vals[I2] = y;
            vals[I3] = z;
        }

        public float this[int index] => vals[index];

        public Vector Subtract(Vector v) => new Vector(vals[I1] - v.vals[I1], vals[I2] - v.vals[I2], vals[I3] - v.vals[I3]);

        public Vector Cross(Vector v) => new Vector(
            vals[I2] * v.vals[I3] - vals[I3] * v.vals[I2],
            vals[I3] * v.vals[I1] - vals[I1] * v.vals[I3],
            vals[I1] * v.vals[I2] - vals[I2] * v.vals[I1]);

        public float Dot(Vector v) => vals[I1] * v.vals[I1] + vals[I2] * v.vals[I2] + vals[I3] * v.vals[I3];

        public float Length => (float)Math.Sqrt(Dot(this));

        public Vector Normalize()
        {
            var l = Length;
            return new Vector(vals[I1] / l, vals[I2] / l, vals[I3] / l);
        }

        public override string ToString() => vals[I1] + "," + vals[I2] + "," + vals[I3];
    }

    public class LineSegment
    {
        private readonly Vector startPoint;
        private readonly Vector endPoint;

        public LineSegment(Vector startPoint, Vector endPoint)
        {
            this.startPoint = startPoint;
            this.endPoint = endPoint;
        }

        public Vector GetStartPoint() => startPoint;

        public Vector GetEndPoint() => endPoint;
    }

    public class TextRenderInfo
    {
        private readonly string text;
        private readonly LineSegment baseline;
        private readonly LineSegment ascentLine;
        private readonly LineSegment descentLine;
        private readonly float singleSpaceWidth;

        internal TextRenderInfo(Letter letter, float singleSpaceWidth)
        {
            text = letter.Value;
            baseline = new LineSegment(Point(letter.StartBaseLine), Point(letter.EndBaseLine));
            ascentLine = new LineSegment(Point(letter.GlyphRectangle.TopLeft), Point(letter.GlyphRectangle.TopRight));
            descentLine = new LineSegment(Point(letter.GlyphRectangle.BottomLeft), Point(letter.GlyphRectangle.BottomRight));
            this.singleSpaceWidth = singleSpaceWidth;
        }

        private static Vector Point(UglyToad.PdfPig.Core.PdfPoint point) => new Vector((float)point.X, (float)point.Y, 1);

        public string GetText() => text;

        public LineSegment GetBaseline() => baseline;

        public LineSegment GetAscentLine() => ascentLine;

        public LineSegment GetDescentLine() => descentLine;

        public float GetSingleSpaceWidth() => singleSpaceWidth;
    }

    public interface IRenderListener
    {
        void RenderText(TextRenderInfo renderInfo);
    }

    public class LocationTextExtractionStrategy : IRenderListener
    {
        public virtual void RenderText(TextRenderInfo renderInfo)
        {
        }
    }

    public class PdfReaderContentParser
    {
        // The reader's file opened with PdfPig, once for each reader.
        private static readonly ConditionalWeakTable<PdfReader, PigDocument> Documents = new ConditionalWeakTable<PdfReader, PigDocument>();

        private readonly PdfReader reader;

        public PdfReaderContentParser(PdfReader reader)
        {
            this.reader = reader;
        }

        /// <summary>
        /// Hands the listener each letter of the 1-based page; a page the document doesn't have gives none.
        /// A letter's single space width is that of a space drawn on the page in the same font and size, else 0.
        /// </summary>
        public E ProcessContent<E>(int pageNumber, E renderListener) where E : IRenderListener
        {
            var document = Documents.GetValue(reader, Open);
            if (pageNumber < 1 || pageNumber > document.NumberOfPages)
            {
                return renderListener;
            }

            var letters = document.GetPage(pageNumber).Letters;
            var spaceWidths = new Dictionary<(string, double), float>();
            foreach (var space in letters.Where(l => l.Value == " "))
            {
                spaceWidths[(space.FontName, space.PointSize)] = (float)space.Width;
            }

            foreach (var letter in letters)
            {
                spaceWidths.TryGetValue((letter.FontName, letter.PointSize), out var spaceWidth);
                renderListener.RenderText(new TextRenderInfo(letter, spaceWidth));
            }

            return renderListener;
        }

        private static PigDocument Open(PdfReader reader)
        {
            var file = reader.SafeFile;
            try
            {
                file.ReOpen();
                file.Seek(0);
                var bytes = new byte[file.Length];
                file.ReadFully(bytes);
                return PigDocument.Open(bytes);
            }
            finally
            {
                file.Close();
            }
        }
    }
}
