// Stand-in for Aspose.Words.ConvertUtil (paid, not to be used): the unit conversions the parts call.
namespace Aspose.Words
{
    public static class ConvertUtil
    {
        /// <summary>One inch is 72 points.</summary>
        public static double InchToPoint(double inches) => inches * 72.0;
    }
}
