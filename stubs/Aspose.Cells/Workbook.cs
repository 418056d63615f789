// Plain stand-in for Aspose.Cells (paid engine, not to use): workbooks hold no sheets and saving
// does nothing.
using System.Collections;
using System.Collections.Generic;

namespace Aspose.Cells
{
    public enum SaveFormat
    {
        Pdf,
    }

    public enum PageOrientationType
    {
        Portrait,
        Landscape,
    }

    public class PageSetup
    {
        public PageOrientationType Orientation { get; set; }
    }

    public class Worksheet
    {
        public PageSetup PageSetup { get; } = new PageSetup();
    }

    public class WorksheetCollection : IEnumerable
    {
        private readonly List<Worksheet> _sheets = new List<Worksheet>();

        public IEnumerator GetEnumerator()
        {
            return _sheets.GetEnumerator();
        }
    }

    public class Workbook
    {
        public Workbook(string file)
        {
        }

        public WorksheetCollection Worksheets { get; } = new WorksheetCollection();

        public void Save(string fileName, SaveFormat saveFormat)
        {
        }
    }
}
