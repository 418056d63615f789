// Hidden-string stand-in: the obfuscator's string table that UpdateHelper and VersionConfirm
// call. The strings are not decoded and not written here: every call returns null, so what
// needs one of these strings (the update folder, the manifest's element names, the vice-version
// setting key, the confirm dialog's texts and icon) cannot run.
namespace fWa9LFangj5WstmvYp
{
    internal class cNpGbTWiJaWPI9twSK
    {
        /// <summary>Returns null: stands for the hidden string with this index.</summary>
        internal static string AYLPWUATj(int index)
        {
            return null;
        }
    }
}
