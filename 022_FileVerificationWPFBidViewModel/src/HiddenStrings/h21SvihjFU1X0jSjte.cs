// Hidden-string stand-in: the obfuscator's string table that 022's files call as
// TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(n). The strings are not decoded; every
// call returns null, so what reads them cannot run as the original did.
namespace TMVdXtQUptdlDBnOwt
{
    public static class h21SvihjFU1X0jSjte
    {
        /// <summary>Returns null (hidden string n is not decoded).</summary>
        public static string U7g81HHksh(int n) => null;
    }
}
