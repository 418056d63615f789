// Plain stand-in for Aspose.PDF (paid engine, not to use): bookmarks (outlines) and their
// destinations hold values only; a document opened here has no bookmarks.
using System.Collections;
using System.Collections.Generic;
using Aspose.Pdf.Annotations;

namespace Aspose.Pdf
{
    public class OutlineCollection : IEnumerable<OutlineItemCollection>
    {
        private readonly List<OutlineItemCollection> _items = new List<OutlineItemCollection>();

        public int Count => _items.Count;

        public void Add(OutlineItemCollection item)
        {
            _items.Add(item);
        }

        public IEnumerator<OutlineItemCollection> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class OutlineItemCollection : IEnumerable<OutlineItemCollection>
    {
        private readonly List<OutlineItemCollection> _children = new List<OutlineItemCollection>();

        public OutlineItemCollection(OutlineCollection outlines)
        {
        }

        public string Title { get; set; }

        public IAppointment Destination { get; set; }

        public int Count => _children.Count;

        public void Add(OutlineItemCollection child)
        {
            _children.Add(child);
        }

        public IEnumerator<OutlineItemCollection> GetEnumerator()
        {
            return _children.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}

namespace Aspose.Pdf.Annotations
{
    public interface IAppointment
    {
    }

    public class XYZExplicitDestination : IAppointment
    {
        public XYZExplicitDestination(Page page, double left, double top, double zoom)
        {
            Page = page;
            Left = left;
            Top = top;
            Zoom = zoom;
        }

        public Page Page { get; }
        public double Left { get; }
        public double Top { get; }
        public double Zoom { get; }

        /// <summary>Page number, then the kind and the coordinates, separated by spaces.</summary>
        public override string ToString()
        {
            return string.Format("{0} XYZ {1} {2} {3}", Page?.Number ?? 0, Left, Top, Zoom);
        }
    }
}
