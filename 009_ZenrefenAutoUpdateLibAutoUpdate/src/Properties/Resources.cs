using System.Drawing;

namespace Zenrefen.AutoUpdateLib.Properties
{
    /// <summary>
    /// Resources of the library. The logo shown by VersionConfirm is missing art: a blank
    /// placeholder stands in for it.
    /// </summary>
    internal class Resources
    {
        /// <summary>VersionConfirm's logo (blank placeholder).</summary>
        internal static Bitmap eE5WpXYAm()
        {
            return new Bitmap(1, 1);
        }
    }
}
