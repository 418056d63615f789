// Plain stand-in for Aspose.PDF (paid engine, not to use): page-to-image devices; processing writes
// nothing.
using System.IO;

namespace Aspose.Pdf.Devices
{
    public class Resolution
    {
        public Resolution(int value)
        {
            X = value;
            Y = value;
        }

        public int X { get; }
        public int Y { get; }
    }

    public class JpegDevice
    {
        public JpegDevice(Resolution resolution)
        {
            Resolution = resolution;
        }

        public Resolution Resolution { get; }

        public void Process(Page page, Stream output)
        {
        }

        public void Process(Page page, string outputFileName)
        {
        }
    }
}
