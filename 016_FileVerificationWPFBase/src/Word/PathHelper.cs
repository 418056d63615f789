namespace FileVerification.WPFBase.Word
{
    /// <summary>
    /// Paths of the files PdfOperate stamps on the PDF.
    /// </summary>
    public static class PathHelper
    {
        /// <summary>
        /// Fixed watermark of tender-side framework files (Images/WaterMark/ZbCheck.png of this assembly).
        /// </summary>
        public const string WaterMarkZbCheckImageName = "pack://application:,,,/FileVerification.WPFBase;component/Images/WaterMark/ZbCheck.png";
    }
}
