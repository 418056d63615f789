// Stand-in for Aspose.Cells (paid, not to be used): the workbook members the parts call. No
// spreadsheet is read or converted; Save writes nothing.
namespace Aspose.Cells
{
    public enum SaveFormat { Xlsx, Xls, Pdf, Csv }
    public enum PageOrientationType { Portrait, Landscape }

    public class PageSetup
    {
        public PageOrientationType Orientation { get; set; }
    }

    public class Worksheet
    {
        public string Name { get; set; }
        public PageSetup PageSetup { get; } = new PageSetup();
    }

    public class WorksheetCollection : System.Collections.Generic.List<Worksheet> { }

    public class Workbook : System.IDisposable
    {
        public Workbook() { }
        public Workbook(string fileName) { FileName = fileName; }
        public string FileName { get; set; }
        public WorksheetCollection Worksheets { get; } = new WorksheetCollection();
        public void Save(string fileName, SaveFormat format) { }
        public void Dispose() { }
    }
}
