// Hidden-string stand-in: the obfuscator string table some region files of this part call
// (WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(id)). No string is decoded: every id gives
// null, so what reads these strings gets no text.
namespace WNBvjtRvVQJlBWQusg
{
    internal static class Y3l9Fw2eaJDLiRFBB6
    {
        internal static string xLVWga0m0d(int id)
        {
            return null;
        }
    }
}
