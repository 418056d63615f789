/*
 * Holds each text chunk's position in the direction-based coordinates that
 * LocationTextExtractionStrategyEx sorts by, plus a TextInfoEx that turns matched chunks into a
 * corner pair and text. The TextChunkEx constructor derives the ordering fields from the start and
 * end points, so Clone re-runs it rather than copying them. CompareTo orders chunks by direction,
 * then line, then position along the line.
 */
using iTextSharp.text.pdf.parser;
using System;
namespace FileVerification.WPFBase.Word
{
    public class TextChunkEx : IComparable, ICloneable
    {
        private LineSegment _ascentLine;

        public LineSegment AscentLine
        {
            get { return _ascentLine; }
            set { _ascentLine = value; }
        }

        private LineSegment _decentLine;

        public LineSegment DecentLine
        {
            get { return _decentLine; }
            set { _decentLine = value; }
        }

        private iTextSharp.text.pdf.parser.Vector _orientationVector;

        public iTextSharp.text.pdf.parser.Vector OrientationVector
        {
            get { return _orientationVector; }
            set { _orientationVector = value; }
        }

        private string _text;

        public string Text
        {
            get { return _text; }
            set { _text = value; }
        }

        private float _charSpaceWidth;

        public float CharSpaceWidth
        {
            get { return _charSpaceWidth; }
            set { _charSpaceWidth = value; }
        }

        private float _distParallelStart;

        public float DistParallelStart
        {
            get { return _distParallelStart; }
            set { _distParallelStart = value; }
        }

        private float _distParallelEnd;

        public float DistParallelEnd
        {
            get { return _distParallelEnd; }
            set { _distParallelEnd = value; }
        }

        private int _distPerpendicular;

        public int DistPerpendicular
        {
            get { return _distPerpendicular; }
            set { _distPerpendicular = value; }
        }

        private int _orientationMagnitude;

        public int OrientationMagnitude
        {
            get { return _orientationMagnitude; }
            set { _orientationMagnitude = value; }
        }

        private iTextSharp.text.pdf.parser.Vector _startLocation;

        public iTextSharp.text.pdf.parser.Vector StartLocation
        {
            get { return _startLocation; }
            set { _startLocation = value; }
        }

        private iTextSharp.text.pdf.parser.Vector _endLocation;

        public iTextSharp.text.pdf.parser.Vector EndLocation
        {
            get { return _endLocation; }
            set { _endLocation = value; }
        }

        public TextChunkEx(string txt, Vector startLoc, Vector endLoc, float charSpaceWidth, LineSegment ascentLine, LineSegment decentLine)
        {
            Text = txt;
            StartLocation = startLoc;
            EndLocation = endLoc;
            CharSpaceWidth = charSpaceWidth;
            AscentLine = ascentLine;
            DecentLine = decentLine;
            // Example for a baseline from (10,700,1) to (50,700,1): orientation (1,0,0), magnitude
            // atan2(0,1)*1000 = 0; start minus (0,0,1) is (10,700,0), whose cross with (1,0,0) has
            // third component -700, so higher lines get smaller DistPerpendicular;
            // DistParallelStart is 10, DistParallelEnd 50.
            OrientationVector = EndLocation.Subtract(StartLocation).Normalize();
            // The angle in radians is scaled by 1000 and truncated, so directions are compared in
            // steps of a thousandth of a radian; an upward baseline gives 1570.
            OrientationMagnitude = (int)(Math.Atan2(OrientationVector[1], OrientationVector[0]) * 1000);
            iTextSharp.text.pdf.parser.Vector origin = new Vector(0, 0, 1);
            // The int cast truncates, so chunks whose baselines differ by less than one unit can
            // share a line value and are then ordered by DistParallelStart.
            DistPerpendicular = (int)(StartLocation.Subtract(origin)).Cross(OrientationVector)[Vector.I3];
            DistParallelStart = OrientationVector.Dot(StartLocation);
            DistParallelEnd = OrientationVector.Dot(EndLocation);
        }

        public object Clone()
        {
            // Passes the same Vector and LineSegment references, not copies.
            return new TextChunkEx(Text, StartLocation, EndLocation, CharSpaceWidth, AscentLine, DecentLine);
        }

        /// <summary>
        /// Orders ascending by OrientationMagnitude, then DistPerpendicular, then
        /// DistParallelStart; null or non-TextChunkEx arguments throw, and distinct chunks never
        /// compare as 0 because equal starts return 1.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj == null)
                throw new Exception("Object cannot be null");

            TextChunkEx rhs = obj as TextChunkEx;
            if (rhs != null)
            {
                if (object.ReferenceEquals(this, rhs))
                {
                    return 0;
                }

                int angleComp = OrientationMagnitude - rhs.OrientationMagnitude;
                if (angleComp != 0)
                    return angleComp;

                int distPerpComp = DistPerpendicular - rhs.DistPerpendicular;
                if (distPerpComp != 0)
                    return distPerpComp;

                if (DistParallelStart < rhs.DistParallelStart)
                    return -1;
                return 1;
            }
            else
            {
                throw new Exception("Object cannot be casted");
            }
        }
    }

    /// <summary>
    /// The parameterless constructor leaves TopLeft and Text null, so AppendText's null-coalescing
    /// takes TopLeft from the first chunk appended, and appending to a null Text yields just the
    /// chunk text.
    /// </summary>
    public class TextInfoEx
    {
        private iTextSharp.text.pdf.parser.Vector _topLeft;

        public iTextSharp.text.pdf.parser.Vector TopLeft
        {
            get { return _topLeft; }
            set { _topLeft = value; }
        }

        private iTextSharp.text.pdf.parser.Vector _bottomRight;

        public iTextSharp.text.pdf.parser.Vector BottomRight
        {
            get { return _bottomRight; }
            set { _bottomRight = value; }
        }

        private string _text;

        public string Text
        {
            get { return _text; }
            set { _text = value; }
        }

        public TextInfoEx()
        {

        }

        /// <summary>
        /// For a left-to-right baseline the ascent line's start and the descent line's end are the
        /// top-left and bottom-right corners.
        /// </summary>
        public TextInfoEx(TextChunkEx initialXTextChunk)
        {
            TopLeft = initialXTextChunk.AscentLine.GetStartPoint();
            BottomRight = initialXTextChunk.DecentLine.GetEndPoint();
            Text = initialXTextChunk.Text;
        }

        /// <summary>
        /// The top-left corner stays that of the first chunk and the bottom-right moves to the
        /// added chunk, so the area covers all the text accumulated.
        /// </summary>
        public void AppendText(TextChunkEx additionalXTextChunk)
        {
            BottomRight = additionalXTextChunk.DecentLine.GetEndPoint();
            TopLeft = TopLeft ?? additionalXTextChunk.AscentLine.GetStartPoint();
            Text += additionalXTextChunk.Text;
        }
    }

}
