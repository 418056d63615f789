// Hidden-string stand-in: the obfuscator's string table that 011's files call as
// WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(n). The strings are not decoded; every
// call returns null, so what reads them cannot run as the original did.
namespace WNBvjtRvVQJlBWQusg
{
    public static class Y3l9Fw2eaJDLiRFBB6
    {
        /// <summary>Returns null (hidden string n is not decoded).</summary>
        public static string xLVWga0m0d(int n) => null;
    }
}
