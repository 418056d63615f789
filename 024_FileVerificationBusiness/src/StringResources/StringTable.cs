// Hidden-string stand-in: the obfuscator's string table that this part's files call as
// StringResources.StringTable.GetString(n) and StringResources.StringTable.qXxbNQTWdV(n). The
// strings are not decoded here: every member returns null, so what needs one of these strings
// (element names, XPaths, keys) does not run until the real table is there.
namespace StringResources
{
    internal static class StringTable
    {
        /// <summary>Returns null: the hidden string is not decoded.</summary>
        public static string GetString(int index)
        {
            return null;
        }

        /// <summary>Returns null: the hidden string is not decoded.</summary>
        public static string qXxbNQTWdV(int index)
        {
            return null;
        }
    }
}
