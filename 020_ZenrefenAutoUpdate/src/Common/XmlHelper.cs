using System;
using System.Globalization;
using System.Xml.Linq;

namespace Zenrefen.AutoUpdate.Common
{
    /// <summary>
    /// Reads attributes of the update manifest's elements.
    /// </summary>
    public static class XmlHelper
    {
        /// <summary>
        /// The attribute's text, or null when the element has no such attribute.
        /// </summary>
        public static string GetAttributeValue(XElement element, string name)
        {
            XAttribute attribute = element.Attribute(name);
            return attribute == null ? null : attribute.Value;
        }

        /// <summary>
        /// The attribute converted to T, or T's default when it is missing or empty.
        /// </summary>
        public static T GetAttributeValue<T>(XElement element, string name)
        {
            string value = GetAttributeValue(element, name);
            if (string.IsNullOrEmpty(value))
            {
                return default(T);
            }
            return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
        }
    }
}
