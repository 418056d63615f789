// Hidden-string stand-in: the obfuscator's string table that the Welvovio region calls as
// ProtectedStrings.Get(n). The strings are not decoded; every call returns null, so what reads
// them cannot run as the original did.
namespace FileVerification.WPF.Bid.ViewModel
{
    public static class ProtectedStrings
    {
        /// <summary>Returns null (hidden string n is not decoded).</summary>
        public static string Get(int n) => null;
    }
}
