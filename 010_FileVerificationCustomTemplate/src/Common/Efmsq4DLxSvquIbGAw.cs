// Hidden-string stand-in: the obfuscator's string table that Property.cs and TemplateEditView call.
// The strings are not decoded; every lookup returns null.
namespace Ralr0uhuZ15EX1dLVX
{
    internal static class Efmsq4DLxSvquIbGAw
    {
        internal static string A8YXRoA4bK(int id) => null;
    }
}
