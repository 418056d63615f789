// Stand-in for iTextSharp.text.pdf.parser (text extraction, missing from the served LGPL port):
// Vector and LineSegment do their plain maths; PdfReaderContentParser hands the strategy no text.
using System;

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

        public TextRenderInfo(string text, LineSegment baseline, LineSegment ascentLine, LineSegment descentLine, float singleSpaceWidth)
        {
            this.text = text;
            this.baseline = baseline;
            this.ascentLine = ascentLine;
            this.descentLine = descentLine;
            this.singleSpaceWidth = singleSpaceWidth;
        }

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

        public virtual string GetResultantText() => string.Empty;
    }

    public class PdfReaderContentParser
    {
        private readonly PdfReader reader;

        public PdfReaderContentParser(PdfReader reader)
        {
            this.reader = reader;
        }

        /// <summary>Reads no page content: the listener is handed back without any text.</summary>
        public E ProcessContent<E>(int pageNumber, E renderListener) where E : IRenderListener => renderListener;
    }
}
