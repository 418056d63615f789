// Stand-in for Microsoft.Office.Interop.Excel (not served): the COM interfaces the parts name. No
// implementation ships here; an instance only comes from Excel through COM.
namespace Microsoft.Office.Interop.Excel
{
    public interface Application
    {
        Workbooks Workbooks { get; }
        Sheets Worksheets { get; }
    }

    public interface Workbooks
    {
        Workbook this[object Index] { get; }
    }

    public interface Workbook
    {
        void RefreshAll();
    }

    public interface Sheets
    {
        object this[object Index] { get; }
    }

    public interface Worksheet
    {
        Range Range { get; }
    }

    public interface Range
    {
        Range this[object Cell1] { get; }
        object Value { get; set; }
    }
}
