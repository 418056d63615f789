// Hidden-string stand-in: the obfuscator's string table that CheckAndGenerateUtil.cs calls.
// No string is decoded here; every call returns null.
namespace FileVerification.DataService
{
    public static class Bin2018080613140601
    {
        /// <summary>Returns null: the hidden string is not available.</summary>
        public static string OO955Q5E9GWPI870XI9T(string id) => null;
    }
}
