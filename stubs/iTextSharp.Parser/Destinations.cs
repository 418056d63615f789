// Stand-in for three iText 5 members that the served LGPL port (4.1.6 line) lacks, called by
// FileVerification.WPFBase.Word.PdfOperate; each does its work with the port's own API.
using System.Reflection;

namespace iTextSharp.text.pdf
{
    public static class PdfDestinationExtensions
    {
        /// <summary>
        /// Turns GoToR link actions whose destination name this document itself holds into local
        /// GoTo actions, so that the links keep working once the pages are copied.
        /// </summary>
        public static void MakeRemoteNamedDestinationsLocal(this PdfReader reader)
        {
            var names = reader.GetNamedDestination();
            if (names.Count == 0)
            {
                return;
            }

            for (var k = 1; k <= reader.NumberOfPages; k++)
            {
                var annots = PdfReader.GetPdfObject(reader.GetPageN(k).Get(PdfName.Annots)) as PdfArray;
                if (annots == null)
                {
                    continue;
                }

                for (var an = 0; an < annots.Size; an++)
                {
                    var annot = PdfReader.GetPdfObject(annots[an]) as PdfDictionary;
                    var action = annot == null ? null : PdfReader.GetPdfObject(annot.Get(PdfName.A)) as PdfDictionary;
                    if (action == null || !PdfName.Gotor.Equals(PdfReader.GetPdfObject(action.Get(PdfName.S))))
                    {
                        continue;
                    }

                    var d = PdfReader.GetPdfObject(action.Get(PdfName.D));
                    string name = null;
                    if (d != null && d.IsName())
                    {
                        name = PdfName.DecodeName(d.ToString());
                    }
                    else if (d != null && d.IsString())
                    {
                        name = ((PdfString)d).ToUnicodeString();
                    }

                    if (name != null && names.ContainsKey(name))
                    {
                        action.Remove(PdfName.F);
                        action.Remove(PdfName.Newwindow);
                        action.Put(PdfName.S, PdfName.Goto);
                    }
                }
            }
        }

        /// <summary>
        /// Adds a named destination on the given page of the copy; it is written into the
        /// document's name tree when the document closes. The port's LocalDestination asks the
        /// writer for its current page, which for a copy is the page after the last one added
        /// and makes the close fail; the copy's page counter is set to the destination's page
        /// for the call and put back after it.
        /// </summary>
        public static void AddNamedDestination(this PdfCopy copy, string name, int page, PdfDestination dest)
        {
            dest.AddPage(copy.GetPageReference(page));
            var counter = typeof(PdfWriter).GetField("currentPageNumber", BindingFlags.NonPublic | BindingFlags.Instance);
            var current = counter.GetValue(copy);
            counter.SetValue(copy, page);
            try
            {
                copy.DirectContent.LocalDestination(name, dest);
            }
            finally
            {
                counter.SetValue(copy, current);
            }
        }

        /// <summary>
        /// True while nothing has been written on the current page. The port keeps the
        /// document's own page-empty flag internal; a copy adds no content through the
        /// document, so that flag stays set and the direct content decides.
        /// </summary>
        public static bool IsPageEmpty(this PdfWriter writer)
        {
            return writer.DirectContent.InternalBuffer.Size == 0 && writer.DirectContentUnder.InternalBuffer.Size == 0;
        }
    }
}
