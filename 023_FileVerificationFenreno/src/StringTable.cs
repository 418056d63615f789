// Hidden-string stand-in: the obfuscator's string table that this part's files call as
// StringTable.StringLookup.Get(n). The strings are not decoded here: Get returns null, so what
// needs one of these strings (sheet names, captions, filters) does not run until the real table
// is there.
namespace FileVerification.Fenreno
{
    internal static class StringTable
    {
        internal static class StringLookup
        {
            /// <summary>Returns null: the hidden string is not decoded.</summary>
            public static string Get(int index)
            {
                return null;
            }
        }
    }
}
