using System;

namespace FileVerification.Business.BillData
{
    /// <summary>
    /// Folders the bill helpers read split bill files from. Nothing in the suite sets them, so they
    /// start at the split folder under the application directory; callers may set them.
    /// </summary>
    public static class PathUtil
    {
        /// <summary>
        /// Prefix that per-item paths are appended to as they are; it ends with a separator.
        /// </summary>
        public static string HttpFilePath = AppDomain.CurrentDomain.BaseDirectory;
    }

    /// <summary>
    /// Split target folder of the settlement bill (BillDataXmlHelper).
    /// </summary>
    public static class Screen
    {
        public static string zstarget = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\', '/');
    }

    /// <summary>
    /// Source file and split folder of the bill that BillTreeHelper.LoadBillTree reads.
    /// </summary>
    public static class Reflection
    {
        public static string XmlPath;

        public static string QdDirPath = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\', '/');

        public static string GetXmlPath()
        {
            return XmlPath;
        }

        public static string GetQdDirPath()
        {
            return QdDirPath;
        }
    }
}
