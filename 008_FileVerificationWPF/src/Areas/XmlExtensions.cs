using System.Xml.Linq;

namespace FileVerification.WPF.Areas
{
    /// <summary>
    /// XML helpers the region grids call.
    /// </summary>
    public static class XmlExtensions
    {
        /// <summary>
        /// The attribute's value with no check: a missing attribute (null) throws.
        /// </summary>
        public static string UnSafeValue(this XAttribute attribute)
        {
            return attribute.Value;
        }
    }
}
