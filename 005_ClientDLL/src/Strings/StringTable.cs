// Hidden-string stand-in: the obfuscator's string table that this part's files call as
// Strings.StringTable.Get(n) and Strings.StringTable.BUFrVKMXkW(n). The strings are not decoded
// here: every member returns null, so what needs one of these strings does not run.
namespace Strings
{
    internal static class StringTable
    {
        /// <summary>Returns null: the hidden string is not decoded.</summary>
        public static string Get(int index)
        {
            return null;
        }

        /// <summary>Returns null: the hidden string is not decoded.</summary>
        public static string BUFrVKMXkW(int index)
        {
            return null;
        }
    }
}
