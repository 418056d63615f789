// Hidden-string stand-in: the obfuscator's string table that MembersBidViewModel.GetEtuBaseData calls as
// DataTypeHelper.GetValue(n) (element/attribute names of the member XML it builds). The
// strings are not decoded; every call returns null, so that XML cannot be built.
namespace FileVerification.WPF.Bid.ViewModel
{
    public static class DataTypeHelper
    {
        /// <summary>Returns null (hidden string n is not decoded).</summary>
        public static string GetValue(int n) => null;
    }
}
