// Stand-in for MoonPdfLib's MoonPdfPanel: a plain WPF control that holds the opened file, the page and
// the zoom limits; no PDF is rendered.
using System.Windows.Controls;

namespace MoonPdfLib
{
    public class MoonPdfPanel : UserControl
    {
        private int currentPage = -1;

        public double MaxZoomFactor { get; set; } = 6.0;

        public double MinZoomFactor { get; set; } = 0.15;

        /// <summary>The opened file, or null when none is open.</summary>
        public IPdfSource CurrentSource { get; private set; }

        public void OpenFile(string pdfFilename, string password = null)
        {
            this.CurrentSource = new FileSource(pdfFilename);
            this.currentPage = 1;
        }

        public void Unload()
        {
            this.CurrentSource = null;
            this.currentPage = -1;
        }

        /// <summary>The shown page (1-based), or -1 when no file is open.</summary>
        public int GetCurrentPageNumber() => this.currentPage;

        public void GotoPage(int pageNumber)
        {
            if (this.CurrentSource != null)
            {
                this.currentPage = pageNumber;
            }
        }
    }

    public interface IPdfSource
    {
    }

    public class FileSource : IPdfSource
    {
        public FileSource(string filename)
        {
            this.Filename = filename;
        }

        public string Filename { get; }
    }
}
