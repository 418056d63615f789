// Hidden-string stand-in: the obfuscator's string table that the environment classes call as
// StringResources.Lookup.TolDGIPoP(n). The strings are not decoded; every call returns null.
// Code that formats, splits or keys a dictionary on these strings cannot run until the real
// table is there.
namespace StringResources
{
    public static class Lookup
    {
        /// <summary>Returns null: the hidden string table is not available.</summary>
        public static string TolDGIPoP(int index)
        {
            return null;
        }
    }
}
